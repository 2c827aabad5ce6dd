/// <summary>
/// Amazon status for Android Marketplaces.  If the marketplace is Amazon, this will be active.
/// </summary>
public class AmazonStatus
{
    /// <summary>
    /// Always reports inactive as written.
    /// </summary>
    public static EAmazonStatus Get()
    {
        return EAmazonStatus.INACTIVE;
    }

    public static bool Is(EAmazonStatus eAmazonValue)
    {
        return Get() == eAmazonValue;
    }
}
