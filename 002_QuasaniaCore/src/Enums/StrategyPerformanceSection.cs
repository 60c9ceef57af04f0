/*
 * Sections of a strategy performance view; the Descriptions are display captions, with Trades and
 * Orders shown with a ($) suffix.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum StrategyPerformanceSection
    {
        [Description("Summary")]
        Summary,

        [Description("Chart")]
        Chart,

        [Description("Analysis")]
        Analysis,

        [Description("Trades ($)")]
        Trades,

        [Description("Orders ($)")]
        Orders
    }
}
