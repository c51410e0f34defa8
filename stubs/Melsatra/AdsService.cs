// Stand-in for the Melsatra ads service, which wraps the ad network. There is no ad network
// here: no ad is ever available.
namespace Melsatra.AdsService
{
	public interface IAdsService
	{
		bool HasAds(string zoneKey);
	}

	public class AdsService : IAdsService
	{
		public bool HasAds(string zoneKey)
		{
			return false;
		}
	}
}
