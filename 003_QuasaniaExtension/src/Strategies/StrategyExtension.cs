/*
 * Gives a strategy base class methods that build indicators by forwarding to a shared
 * IndicatorExtension helper. Each indicator has two overloads: one reads the strategy's own Input
 * series and the other takes an explicit series. Both overloads first push the strategy's current
 * data-calc context into the helper and then pass every argument through unchanged. The
 * constructor creates the helper through InitExtension, so it exists before any indicator method
 * runs.
 */
using Quasania.Extension.Indicators;
using Quasania.Custom.Strategies;


namespace Quasania.Extension.Strategies
{
    public class StrategyExtension : Strategy
    {

        /// <summary>
        /// Helper shared by every indicator method here; InitExtension assigns it, and each call to
        /// InitExtension replaces it with a new instance.
        /// </summary>
        protected IndicatorExtension indicatorExtension;

        /// <summary>
        /// Overload without a series: it hands this.Input to the helper, so the indicator is
        /// computed on the strategy's default input.
        /// </summary>
        public HmaCycleAdaptiveOnPrice HmaCycleAdaptiveOnPrice(int minCycle, int maxCycle, int preSmooth, double lengthMultiplier, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            // The context is set on every call rather than once at construction, so the helper
            // always works with the context this strategy reports at the moment of the call.
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.HmaCycleAdaptiveOnPrice(this.Input, minCycle, maxCycle, preSmooth, lengthMultiplier, options);
        }

        /// <summary>
        /// Explicit-series overload: input and all settings go to the helper unchanged, including a
        /// null options value when the caller omits it.
        /// </summary>
        public HmaCycleAdaptiveOnPrice HmaCycleAdaptiveOnPrice(Quasania.Chart.Interfaces.ISeries<double> input, int minCycle, int maxCycle, int preSmooth, double lengthMultiplier, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.HmaCycleAdaptiveOnPrice(input, minCycle, maxCycle, preSmooth, lengthMultiplier, options);
        }

        /// <summary>
        /// The life mode, bar count, two colours and opacity are passed straight through; no range
        /// checks happen here, so validation is left to the helper.
        /// </summary>
        public FvgBoxes FvgBoxes(double minGapPct, double maxGapPct, FvgBoxes.FvgLifeMode lifeMode, int barsLife, System.Windows.Media.Color boxColorUp, System.Windows.Media.Color boxColorDown, int opacityPct, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.FvgBoxes(this.Input, minGapPct, maxGapPct, lifeMode, barsLife, boxColorUp, boxColorDown, opacityPct, options);
        }

        public FvgBoxes FvgBoxes(Quasania.Chart.Interfaces.ISeries<double> input, double minGapPct, double maxGapPct, FvgBoxes.FvgLifeMode lifeMode, int barsLife, System.Windows.Media.Color boxColorUp, System.Windows.Media.Color boxColorDown, int opacityPct, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.FvgBoxes(input, minGapPct, maxGapPct, lifeMode, barsLife, boxColorUp, boxColorDown, opacityPct, options);
        }

        /// <summary>
        /// Same two-overload pattern as above, for the adaptive oscillator.
        /// </summary>
        public HmaCycleOscillatorAdaptive HmaCycleOscillatorAdaptive(int minCycle, int maxCycle, int preSmooth, double entryWindowFraction, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.HmaCycleOscillatorAdaptive(this.Input, minCycle, maxCycle, preSmooth, entryWindowFraction, options);
        }

        public HmaCycleOscillatorAdaptive HmaCycleOscillatorAdaptive(Quasania.Chart.Interfaces.ISeries<double> input, int minCycle, int maxCycle, int preSmooth, double entryWindowFraction, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.HmaCycleOscillatorAdaptive(input, minCycle, maxCycle, preSmooth, entryWindowFraction, options);
        }

        /// <summary>
        /// The averaging-method enum is declared on the QQE type itself and passed through as
        /// given.
        /// </summary>
        public QQE QQE(int rsiPeriod, int rsiAveragingPeriod, QQE.RSIAveraginMethod myRSIAveraginMethod, int aTRPeriod, double volatilityMultiplier, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.QQE(this.Input, rsiPeriod, rsiAveragingPeriod, myRSIAveraginMethod, aTRPeriod, volatilityMultiplier, options);
        }

        public QQE QQE(Quasania.Chart.Interfaces.ISeries<double> input, int rsiPeriod, int rsiAveragingPeriod, QQE.RSIAveraginMethod myRSIAveraginMethod, int aTRPeriod, double volatilityMultiplier, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.QQE(input, rsiPeriod, rsiAveragingPeriod, myRSIAveraginMethod, aTRPeriod, volatilityMultiplier, options);
        }

        /// <summary>
        /// Only a look-back length and options are needed here.
        /// </summary>
        public VolatillitySwitch VolatillitySwitch(int lookBack, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.VolatillitySwitch(this.Input, lookBack, options);
        }

        public VolatillitySwitch VolatillitySwitch(Quasania.Chart.Interfaces.ISeries<double> input, int lookBack, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.VolatillitySwitch(input, lookBack, options);
        }

        /// <summary>
        /// Last pair of forwarding overloads; a new indicator follows the same two-step pattern:
        /// set the context, then delegate.
        /// </summary>
        public WilliamsR WilliamsR(int period, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.WilliamsR(this.Input, period, options);
        }

        public WilliamsR WilliamsR(Quasania.Chart.Interfaces.ISeries<double> input, int period, Quasania.Core.DataCalc.ScriptOptions options = null)
        {
            indicatorExtension.SetDataCalcContext(GetDataCalcContext());
            return indicatorExtension.WilliamsR(input, period, options);
        }

        /// <summary>
        /// Creating the helper here keeps indicatorExtension non-null; without it, every forwarding
        /// method would throw a NullReferenceException on its first line.
        /// </summary>
        public StrategyExtension()
        {
            InitExtension();            
        }

        /// <summary>
        /// Public, so it can be called again to rebuild the helper; indicators created through the
        /// old instance stay with that instance.
        /// </summary>
        public void InitExtension()
        {
            // Parent links the helper back to this strategy.
            indicatorExtension = new IndicatorExtension
            {
                Parent = this
            };


        }


    }
}
