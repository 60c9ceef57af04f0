/*
 * Maps a candlestick reply that nests its content under a "data" key. Callers deserialize the
 * wrapper and then read Data.OHLC. Data, Pair, Market and OHLC can all be null, so every level
 * must be checked before reading the candle items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    public class BitStampCandleStickResponseWrapper
    {
        private BitStampCandleStickResponse? data;

        [JsonProperty("data")]
        public BitStampCandleStickResponse? Data
        {
            get => data;
            set => this.data = value;
        }
    }

    public class BitStampCandleStickResponse
    {
        private string? pair;
        private string? market;
        private List<BitStampCandleStickResponseItem>? oHLC;

        [JsonProperty("pair")]
        public string? Pair
        {
            get => this.pair;
            set => this.pair = value;
        }

        [JsonProperty("market")]
        public string? Market
        {
            get => this.market;
            set => this.market = value;
        }

        [JsonProperty("ohlc")]
        public List<BitStampCandleStickResponseItem>? OHLC
        {
            get => this.oHLC;
            set => this.oHLC = value;
        }
    }
}
