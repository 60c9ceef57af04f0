/*
 * Account kinds; only the first four members carry a display Description, and FUTURES is a value
 * separate from Futures, not an alias of it.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum AccountType
    {
        [Description("Local paper")]
        LocalPaper,

        [Description("Server paper")]
        ServerPaper,

        [Description("Broker")]
        Broker,

        [Description("Playback")]
        Playback,

        Spot,
        Futures,
        FUTURES,
        COIN_M_FUTURES,
        CommodityFutures,
        Cash,
        Cross,
        Swap,
        Exchange,
        Demo,
        Real,
        Htx,
        Margin,
        Options
    }
}
