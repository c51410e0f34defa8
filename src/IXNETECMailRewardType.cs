/*
 * Adds two string constants for reward kinds to the base mail reward type.
 */
using Melsatra.MailService;

namespace IXNETEC
{
	public class IXNETECMailRewardType : MailRewardType
	{
		public const string RewardKey = "key";
		public const string RewardEvent = "event";
	}

}
