using System.Windows.Media;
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
        /// <summary>
        /// Parameters go in through the setter handed to AddIndicator, not onto the returned
        /// object. A null options is passed on as is.
        /// </summary>
        public WilliamsR WilliamsR(ISeries<double> input, int period, ScriptOptions options = null)
        {
            return AddIndicator(new WilliamsR(), input, options, indicator => indicator.Period = period);
        }

        /// <summary>
        /// The same cycle parameters as HmaCycleAdaptiveOnPrice, with entryWindowFraction in place
        /// of lengthMultiplier.
        /// </summary>
        public HmaCycleOscillatorAdaptive HmaCycleOscillatorAdaptive(ISeries<double> input, int minCycle, int maxCycle, int preSmooth, double entryWindowFraction, ScriptOptions options = null)
        {
            return AddIndicator(new HmaCycleOscillatorAdaptive(), input, options, indicator =>
            {
                indicator.MinCycle = minCycle;
                indicator.MaxCycle = maxCycle;
                indicator.PreSmooth = preSmooth;
                indicator.EntryWindowFraction = entryWindowFraction;
            });
        }

        /// <summary>
        /// Each argument is copied to the property of the same name. A new indicator property needs
        /// a parameter here before a strategy can set it.
        /// </summary>
        public HmaCycleAdaptiveOnPrice HmaCycleAdaptiveOnPrice(ISeries<double> input, int minCycle, int maxCycle, int preSmooth, double lengthMultiplier, ScriptOptions options = null)
        {
            return AddIndicator(new HmaCycleAdaptiveOnPrice(), input, options, indicator =>
            {
                indicator.MinCycle = minCycle;
                indicator.MaxCycle = maxCycle;
                indicator.PreSmooth = preSmooth;
                indicator.LengthMultiplier = lengthMultiplier;
            });
        }

        public QQE QQE(ISeries<double> input, int rsiPeriod, int rsiAveragingPeriod, QQE.RSIAveraginMethod myRSIAveraginMethod, int aTRPeriod, double volatilityMultiplier, ScriptOptions options = null)
        {
            return AddIndicator(new QQE(), input, options, indicator =>
            {
                indicator.RsiPeriod = rsiPeriod;
                indicator.RsiAveragingPeriod = rsiAveragingPeriod;
                indicator.MyRSIAveraginMethod = myRSIAveraginMethod;
                indicator.ATRPeriod = aTRPeriod;
                indicator.VolatilityMultiplier = volatilityMultiplier;
            });
        }

        public VolatillitySwitch VolatillitySwitch(ISeries<double> input, int lookBack, ScriptOptions options = null)
        {
            return AddIndicator(new VolatillitySwitch(), input, options, indicator => indicator.LookBack = lookBack);
        }

        /// <summary>
        /// Colors and opacityPct are set as given; no range check happens here.
        /// </summary>
        public FvgBoxes FvgBoxes(ISeries<double> input, double minGapPct, double maxGapPct, FvgBoxes.FvgLifeMode lifeMode, int barsLife, Color boxColorUp, Color boxColorDown, int opacityPct, ScriptOptions options = null)
        {
            return AddIndicator(new FvgBoxes(), input, options, indicator =>
            {
                indicator.MinGapPct = minGapPct;
                indicator.MaxGapPct = maxGapPct;
                indicator.LifeMode = lifeMode;
                indicator.BarsLife = barsLife;
                indicator.BoxColorUp = boxColorUp;
                indicator.BoxColorDown = boxColorDown;
                indicator.OpacityPct = opacityPct;
            });
        }
    }
}
