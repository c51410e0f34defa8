// Stand-in for the Melsatra event service, which asks the game server for the active server
// events and the server's clock. There is no game server here: the active events are the ones
// listed in events.txt in the save folder (Application.persistentDataPath), one a line as "ID",
// or "ID iap" for an IAP event; without the file no event is active. The server time is this
// machine's clock.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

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
		/// Always calls back at once, with the events events.txt lists now.
		/// </summary>
		public void GetActiveEventInfo(Action<List<ServerEventInfo>> callback, bool useCache)
		{
			var events = new List<ServerEventInfo>();
			var file = Path.Combine(Application.persistentDataPath, "events.txt");
			foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
			{
				var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length > 0)
				{
					events.Add(new ServerEventInfo { EventId = int.Parse(words[0]), Iap = words.Length > 1 && words[1] == "iap" });
				}
			}
			callback(events);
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
