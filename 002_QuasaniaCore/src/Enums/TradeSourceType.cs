/*
 * Trade source, either Total, Historical or RealTime, each with a display Description.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum TradeSourceType
    {
        [Description("Total")]
        Total,

        [Description("Historical")]
        Historical,

        [Description("RealTime")]
        RealTime
    }
}
