using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    //Query parameters
    //Parameter	    Type	            Required	Description
    //instrument    name	    string	    true	    e.g.BTCUSD – PERP,ETHUSD – PERP, etc.
    //timeframe	    string	    false	    "1m", "5m", "15m", "30m", "1h", "4h", "6h", "12h", "1D", "7D", "14D", "1M" (default: 1m)
    //start_ts	    int	        false	    start timestamp
    //end_ts	    int	        false	    end timestamp
    //count	        int	        false	    number of klines records to return
    //Example API Request
    //{
    //  "id" :1,
    //  "method" :"public/get-candlestick",
    //  "params" :{"instrument_name":"BTCUSD-PERP","timeframe":"1m"},
    //  "nonce" :1732520046528
    // }
    [DataContract]
    public class GetKlinesCandlesticksRequest : IRequest
    {
        /// <summary>
        /// DataMember orders skip 2, which only matters to a serializer that honours DataContract.
        /// </summary>
        [DataMember(Order = 1)]
        [JsonProperty("instrument_name")]
        public string Symbol { get; set; }
        /// <summary>
        /// Written by enum member name, so the names must match the timeframe strings above.
        /// </summary>
        [DataMember(Order = 3)]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("timeframe")]
        public KlineInterval Interval { get; set; }
        /// <summary>
        /// Written as an epoch timestamp by EpochTimeConverter; a null Start is passed through that
        /// converter rather than dropped.
        /// </summary>
        [DataMember(Order = 4)]
        [JsonProperty("start_ts")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime? Start { get; set; }
        [DataMember(Order = 5)]
        [JsonProperty("end_ts")]
        [JsonConverter(typeof(EpochTimeConverter))]
        public DateTime? End { get; set; }
        /// <summary>
        /// Has no null handling, so an unset count goes out as null instead of being left out.
        /// </summary>
        [DataMember(Order = 6)]
        [JsonProperty("count")]
        public int? Limit { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft still writes it as "IsTestMode" unless something else
        /// excludes it.
        /// </summary>
        public bool IsTestMode { get; set; }
    }
}
