using Quasania.Core.DataCalc;
using Quasania.Custom.Indicators;

namespace Quasania.Custom.Strategies
{
    /// <summary>
    /// Base class of the custom strategies. The indicator methods (EMA(...), ATR(...), ...) are
    /// the generated wrappers at the end of each indicator's file: each hands this strategy's
    /// context to a helper indicator, which makes the indicator in it.
    /// </summary>
    public partial class Strategy : StrategyBase
    {
        private readonly Indicator _indicator;

        public Strategy()
        {
            _indicator = new Indicator
            {
                Parent = this
            };
        }
    }
}
