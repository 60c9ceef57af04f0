using Quasania.Core.DataCalc;

namespace Quasania.Custom.Indicators
{
    /// <summary>
    /// Base class of the custom indicators. The methods that make indicators (EMA(...), ...) are
    /// the generated wrappers at the end of each indicator's file.
    /// </summary>
    public partial class Indicator : IndicatorBase
    {
    }
}
