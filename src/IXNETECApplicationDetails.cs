/*
 * Serializable configuration holders for third-party SDK keys, grouped per platform in PluginInfo.
 * IXNETECApplicationDetails adds these groups to the base application details. Its shortcut
 * properties and DefaultAdZoneKey read every value from AndroidPluginInfo.
 */
using Melsatra;

[System.Serializable]
public class FlurryInfo {
	public string AppKey;
}

[System.Serializable]
public class AdColonyInfo
{
	public string AppId;
	public string SecretKey;
	public string ZoneID;
}

[System.Serializable]
public class AdjustInfo
{
	public string AppToken;
}

[System.Serializable]
public class OneSignalInfo
{
	public string AppId;
	public string GoogleProjectId;
}

[System.Serializable]
public class IronSourceInfo
{
	public string AppId;
	public IronSourceZoneInfo[] ZoneInfo;
}

[System.Serializable]
public class IronSourceZoneInfo
{
	public string Name;
	public string ZoneID;
}

[System.Serializable]
public class PluginInfo
{
	public AdColonyInfo AdColonyInfo;
	public AdjustInfo AdjustInfo;
	public OneSignalInfo OneSignalInfo;
	public IronSourceInfo IronSourceInfo;
}

[System.Serializable]

public class IXNETECApplicationDetails : Melsatra.ApplicationDetails
{
	public string AndroidIapKey;
	public PluginInfo IosPluginInfo;
	public PluginInfo AndroidPluginInfo;
	public PluginInfo AmazonPluginInfo;

	/// <summary>
	/// Hides the base property. The cast throws InvalidCastException if the current details are not
	/// a IXNETECApplicationDetails.
	/// </summary>
	public static new IXNETECApplicationDetails CurrentDetails
	{
		get
		{
			return ((IXNETECApplicationDetails) ApplicationDetails.CurrentDetails);
		}
	}

	/// <summary>
	/// All four shortcut properties read AndroidPluginInfo, whatever the platform. A null
	/// AndroidPluginInfo throws NullReferenceException.
	/// </summary>
	public AdColonyInfo AdcolonyInfo
	{
		get
		{
			return AndroidPluginInfo.AdColonyInfo;
		}
	}

	public AdjustInfo AdjustInfo
	{
		get
		{
			return AndroidPluginInfo.AdjustInfo;
		}
	}

	public OneSignalInfo OneSignalInfo
	{
		get
		{
			return AndroidPluginInfo.OneSignalInfo;
		}
	}

	public IronSourceInfo IronSourceInfo
	{
		get
		{
			return AndroidPluginInfo.IronSourceInfo;
		}
	}

	public string DefaultAdZoneKey
	{
		get
		{
			// Returns the first IronSource zone's ZoneID, or an empty string when the zone array
			// is empty. A null IronSourceInfo or ZoneInfo throws.
			if (IronSourceInfo.ZoneInfo.Length > 0)
			{
				return IronSourceInfo.ZoneInfo[0].ZoneID;
			}
			return string.Empty;
		}
	}
}
