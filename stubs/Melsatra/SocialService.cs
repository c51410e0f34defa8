// Stand-in for the Melsatra social service, which wraps Game Center / Google Play Games
// (sign-in, achievements, leaderboards) and the native share sheet. None of them exists here:
// sign-in is refused, the player is never signed in, and showing or sharing only logs.
using System;
using System.Collections.Generic;

namespace Melsatra.SocialService
{
	public interface ISocialService
	{
		void Init(Dictionary<string, float> achievementProgress, Action<bool> cb);
		void ShowAchievement();
		void SubmitAchievement(string achievementId, float percent);
		void ShowLeaderboard(string leaderboardId);
		void SubmitScore(string leaderboardId, long score, Action<bool, int> cb);
		void SignOut();
		void SignIn(Action<bool> cb);
		bool CanInitAtBegin();
		void ShareMedia(string message, string imagePath = null);
	}

	public class SocialService : ISocialService
	{
		public void Init(Dictionary<string, float> achievementProgress, Action<bool> cb)
		{
			Console.Error.WriteLine("SocialService stand-in: no game service, not signed in");
			cb(false);
		}

		public void ShowAchievement()
		{
			Console.Error.WriteLine("SocialService stand-in: no game service, achievements not shown");
		}

		public void SubmitAchievement(string achievementId, float percent)
		{
			Console.Error.WriteLine("SocialService stand-in: achievement " + achievementId + " not sent");
		}

		public void ShowLeaderboard(string leaderboardId)
		{
			Console.Error.WriteLine("SocialService stand-in: no game service, leaderboard " + leaderboardId + " not shown");
		}

		public void SubmitScore(string leaderboardId, long score, Action<bool, int> cb)
		{
			Console.Error.WriteLine("SocialService stand-in: score " + score + " not sent");
			cb(false, 0);
		}

		public void SignOut()
		{
		}

		public void SignIn(Action<bool> cb)
		{
			Console.Error.WriteLine("SocialService stand-in: sign-in refused");
			cb(false);
		}

		public bool CanInitAtBegin()
		{
			return false;
		}

		public void ShareMedia(string message, string imagePath = null)
		{
			Console.Error.WriteLine("SocialService stand-in: no share sheet, not shared: " + message);
		}
	}
}
