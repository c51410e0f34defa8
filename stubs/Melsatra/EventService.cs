// Stand-in for the Melsatra event service, which asks the game server for the active server
// events and the server's clock. There is no game server here: no event is ever active, and
// the server time is this machine's clock.
using System;
using System.Collections.Generic;

namespace Melsatra.EventService
{
	public class ServerEventInfo
	{
		public int EventId;
		public bool Iap;
	}

	public class EventService
	{
		public static readonly EventService Instance = new EventService();

		/// <summary>
		/// Always calls back at once, with an empty list.
		/// </summary>
		public void GetActiveEventInfo(Action<List<ServerEventInfo>> callback, bool useCache)
		{
			Console.Error.WriteLine("EventService stand-in: no game server, no active events");
			callback(new List<ServerEventInfo>());
		}

		/// <summary>
		/// Unix time in seconds (UTC), from this machine's clock.
		/// </summary>
		public long GetNowServerTime()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
