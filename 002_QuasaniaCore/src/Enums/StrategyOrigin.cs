/*
 * Strategy origin, either Chart (0) or Portfolio (1), each with a display Description.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum StrategyOrigin
    {
        [Description("Chart")]
        Chart = 0,

        [Description("Portfolio")]
        Portfolio = 1
    }
}
