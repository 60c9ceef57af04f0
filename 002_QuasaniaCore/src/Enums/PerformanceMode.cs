/*
 * Performance is computed after a run or at runtime; AfterRun is the default.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum PerformanceMode
    {
        [Description("After run")]
        AfterRun,

        [Description("Runtime")]
        Runtime
    }
}
