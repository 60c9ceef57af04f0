/*
 * Holds a symbol with its last price and volume, and has no behaviour.
 */
namespace Quasania.Core.DataProviders.Cryptocom.Models
{
    public class InstrumentTicker
    {
        public string? Symbol { get; set; }
        public double LastPrice { get; set; }
        public double Volume { get; set; }
    }
}
