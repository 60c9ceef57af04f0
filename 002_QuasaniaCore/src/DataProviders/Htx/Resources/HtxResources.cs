namespace Quasania.Core.DataProviders.Htx.Resources;

/// <summary>
/// Texts the instrument list compares with: a listed swap contract's status, an online spot
/// symbol's state, and the media type of JSON bodies.
/// </summary>
public static class HtxResources
{
    public const string TRADING_TAG = "1";
    public const string ONLINE_TAG = "online";
    public const string APPLICATION_JSON_TAG = "application/json";
}
