namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The asset valuation reply's data; nothing reads its fields.
/// </summary>
public class HtxAssetValuation
{
}
