namespace Quasania.Core.DataProviders.Cryptocom;

/// <summary>
/// The instrument type name the client reports as supported.
/// </summary>
public static class ProviderTypeNames
{
    public const string Cryptocom = "Cryptocom";
}
