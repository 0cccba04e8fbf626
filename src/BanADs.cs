/// <summary>
/// Remote config keys that switch the ads off.
/// </summary>
public class BanADs
{
	public const string AD_USE_US = "AD_USE_US";
}
