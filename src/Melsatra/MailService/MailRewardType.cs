namespace Melsatra.MailService
{
	/// <summary>
	/// Reward kinds a server mail can carry; games add their own kinds in a subclass.
	/// </summary>
	public class MailRewardType
	{
		public const string RewardCoin = "coin";
		public const string RewardGem = "gem";
		public const string RewardGemNoAds = "gem_no_ads";
		public const string RewardToken = "token";
		public const string RewardLearning = "learning";
		public const string RewardTrader = "trader";
		public const string RewardPlayerCustom = "ps";
		public const string RewardDecoration = "deco";
		public const string RewardJailTrader = "jail_trader";
	}
}
