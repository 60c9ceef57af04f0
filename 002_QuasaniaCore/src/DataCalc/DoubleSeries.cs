/*
 * Exposes one price of the primary bar series of a DataCalcContext as a read-only ISeries<double>.
 * The price is looked up again on every read, so a change of PriceType or of the context's bars
 * shows at once. With no context or no bar series, Count is 0 and every index reads NaN.
 */
using Quasania.Chart.Interfaces;
using Quasania.Core.Enums;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// One price of the run's primary bars (Close unless chosen otherwise) as a script's input.
    /// </summary>
    public class DoubleSeries : ISeries<double>
    {
        private readonly DataCalcContext _dataCalcContext;

        public DoubleSeries(DataCalcContext dataCalcContext)
        {
            _dataCalcContext = dataCalcContext;
        }

        public PriceType PriceType { get; set; } = PriceType.Close;

        public string Name => PriceType.ToString();

        public int Count => PriceSeries?.Count ?? 0;

        public double this[int barsAgo] => PriceSeries == null ? double.NaN : PriceSeries[barsAgo];

        private Series<double> PriceSeries
        {
            get
            {
                if (_dataCalcContext == null || _dataCalcContext.BarSeries.Count == 0)
                {
                    return null;
                }

                BarSeries bars = _dataCalcContext.BarSeries[0];
                switch (PriceType)
                {
                    case PriceType.Open:
                        return bars.Open;
                    case PriceType.High:
                        return bars.High;
                    case PriceType.Low:
                        return bars.Low;
                    // Any PriceType besides Open, High and Low, Close included, reads the closes.
                    default:
                        return bars.Close;
                }
            }
        }

        public DoubleSeries Clone()
        {
            // The copy shares this context and so reads the same bars.
            return new DoubleSeries(_dataCalcContext) { PriceType = PriceType };
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
