// Stand-in for the server mail of the Melsatra mail service, which fetches the player's mail from
// the game server. It sits here, not in stubs/, because it hands out this framework's
// MailRewardInfo, read with its MiniJSON, which the stubs project cannot see. There is no game
// server here: the mail is what mails.json in the save folder (Application.persistentDataPath)
// lists, a JSON list of mails, each a list of rewards such as
// {"RewardType": "coin", "RewardValue": 1000}. Taking the mail removes the file, so each mail is
// handed out once; without the file there is none.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melsatra.MailService.MiniJSON;
using UnityEngine;

namespace Melsatra.MailService
{
	public class MailService
	{
		public static readonly MailService Instance = new MailService();

		/// <summary>
		/// One reward of a server mail: its kind ("coin", "trader", ...) and its amount or id.
		/// </summary>
		public class MailRewardInfo
		{
			public string RewardType;
			public long RewardValue;
		}

		/// <summary>
		/// The rewards of every mail in mails.json, which is then removed.
		/// </summary>
		public MailRewardInfo[] TakeMailRewards()
		{
			var file = Path.Combine(Application.persistentDataPath, "mails.json");
			if (!File.Exists(file))
			{
				return new MailRewardInfo[0];
			}
			var mails = (List<object>)Json.Deserialize(File.ReadAllText(file));
			File.Delete(file);
			return mails.Cast<List<object>>().SelectMany(mail => mail.Cast<Dictionary<string, object>>())
				.Select(reward => new MailRewardInfo { RewardType = (string)reward["RewardType"], RewardValue = (long)reward["RewardValue"] }).ToArray();
		}
	}
}
