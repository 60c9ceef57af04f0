using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// The sub-accounts that the REST balance update fills: the same ones Configure creates.
/// </summary>
public static class HtxConstants
{
    public const string Spot = Constants.Cash;
    public const string CrossMargin = Constants.SpotMargin;
}
