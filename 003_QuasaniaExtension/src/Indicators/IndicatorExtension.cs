using Quasania.Chart.Interfaces;
using Quasania.Core.DataCalc;
using Quasania.Custom.Indicators;

namespace Quasania.Extension.Indicators
{
    /// <summary>
    /// Makes the extension indicators for a strategy: StrategyExtension hands it the strategy's
    /// context before each call, and the indicator is made and set up in that context.
    /// </summary>
    public class IndicatorExtension : Indicator
    {
        public WilliamsR WilliamsR(ISeries<double> input, int period, ScriptOptions options = null)
        {
            return AddIndicator(new WilliamsR(), input, options, indicator => indicator.Period = period);
        }
    }
}
