namespace Melsatra.MailService
{
	/// <summary>
	/// Reward kinds a server mail can carry; games add their own kinds in a subclass.
	/// </summary>
	public class MailRewardType
	{
	}
}
