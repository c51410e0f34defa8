using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Melsatra
{
	/// <summary>
	/// The application's settings asset. It is loaded once from application_details.json in the
	/// streaming assets; its "$type" names the game's own subclass.
	/// </summary>
	public class ApplicationDetails
	{
		public const string FileName = "application_details.json";

		private static ApplicationDetails _currentDetails;

		public string ApplicationVersion;
		public bool EnableCheat;
		public LeaderboardInfo LeaderboardInfo;

		public static ApplicationDetails CurrentDetails
		{
			get
			{
				if (_currentDetails == null)
				{
					var json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, FileName));
					_currentDetails = JsonConvert.DeserializeObject<ApplicationDetails>(json,
						new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
				}
				return _currentDetails;
			}
		}
	}

	[System.Serializable]
	public class LeaderboardInfo
	{
		/// <summary>
		/// Leaderboard id by world map id.
		/// </summary>
		public Dictionary<int, string> LeaderboardIds;

		/// <summary>
		/// Null when the world map has no leaderboard.
		/// </summary>
		public string GetLeaderboardId(int worldMapId)
		{
			string id;
			return LeaderboardIds != null && LeaderboardIds.TryGetValue(worldMapId, out id) ? id : null;
		}
	}
}
