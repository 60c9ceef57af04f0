using Quasania.Core.Helpers;

namespace Quasania.Core.DataProviders.Htx.Enums;

public static class HtxKlineIntervalExtensions
{
    /// <summary>
    /// The period text of a channel or request, e.g. "60min" for Hour1.
    /// </summary>
    public static string ToWireString(KlineInterval interval)
    {
        return EnumHelper.GetEnumMemberAttrValue(interval);
    }
}
