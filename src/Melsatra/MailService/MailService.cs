namespace Melsatra.MailService
{
	public class MailService
	{
		/// <summary>
		/// One reward of a server mail: a MailRewardType kind and its amount or id.
		/// </summary>
		public class MailRewardInfo
		{
			public string RewardType;
			public long RewardValue;
		}
	}
}
