/*
 * Holds per-instrument ticker data (symbol, last price and volume value), with ResponseTicker
 * wrapping a list of tickers.
 */
using System;

namespace Quasania.Core.DataProviders.Kucoin.Models
{
    [Serializable]
    public class InstrumentTicker
    {
        public string Symbol { get; set; }


        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null for Last is skipped, so Last keeps its
        /// default of zero.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double Last { get; set; }


        public double VolValue { get; set; }
    }


    public class ResponseTicker
    {
        public System.Collections.Generic.List<InstrumentTicker> Ticker { get; set; }
    }


}
