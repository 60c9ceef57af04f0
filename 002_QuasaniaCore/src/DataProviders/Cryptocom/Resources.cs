namespace Quasania.Core.DataProviders.Cryptocom;

/// <summary>
/// Texts of the client's messages.
/// </summary>
internal static class Resources
{
    public const string SRTradingError = "Trading error";
}
