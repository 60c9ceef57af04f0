using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Values are explicit; Unknown is 99 and hidden from property grids.
    /// </summary>
    public enum OrderType
    {
        Limit = 0,
        Market = 1,
        MIT = 2,
        StopLimit = 3,
        StopMarket = 4,
        [Browsable(false)]
        Unknown = 99
    }
}
