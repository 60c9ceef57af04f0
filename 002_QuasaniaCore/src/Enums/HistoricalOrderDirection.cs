/*
 * Unknown is 99 and hidden from property grids by Browsable(false).
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum HistoricalOrderDirection
    {
        BreakOut = 0,
        PullBack = 1,
        Equal = 2,
        [Browsable(false)]
        Unknown = 99
    }
}
