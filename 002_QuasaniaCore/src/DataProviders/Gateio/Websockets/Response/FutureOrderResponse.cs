/*
 * Deserialisation target for a futures order update, mapping snake_case and short JSON keys to
 * properties with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Websockets.Response
{
    public class FutureOrderResponse
    {
        [JsonProperty("contract")]
        public string Contract { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// CreateTime and CreateTimeMs come from separate keys; nothing here derives one from the
        /// other, and FinishTime and FinishTimeMs are handled the same way.
        /// </summary>
        [JsonProperty("create_time")]
        public long CreateTime { get; set; }

        [JsonProperty("create_time_ms")]
        public long CreateTimeMs { get; set; }

        [JsonProperty("fill_price")]
        public double FillPrice { get; set; }

        [JsonProperty("finish_as")]
        public string FinishAs { get; set; }

        [JsonProperty("iceberg")]
        public int Iceberg { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("is_reduce_only")]
        public bool IsReduceOnly { get; set; }

        /// <summary>
        /// StringEnumConverter reads the status by enum member name; a string that matches no
        /// FuturePriceTriggeredOrderStatus member makes deserialisation throw.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FuturePriceTriggeredOrderStatus Status { get; set; }

        [JsonProperty("is_close")]
        public bool IsClose { get; set; }

        [JsonProperty("is_liq")]
        public bool IsLiq { get; set; }

        /// <summary>
        /// Left and Size are int, so a JSON number outside the Int32 range fails to deserialise.
        /// </summary>
        [JsonProperty("left")]
        public int Left { get; set; }

        /// <summary>
        /// Stored as float, which keeps only about seven significant digits; TkFr is the same.
        /// </summary>
        [JsonProperty("mkfr")]
        public float MkFr { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("refu")]
        public int Refu { get; set; }

        [JsonProperty("size")]
        public int Size { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("tif")]
        public string Tif { get; set; }

        [JsonProperty("finish_time")]
        public long FinishTime { get; set; }
        
        [JsonProperty("finish_time_ms")]
        public long FinishTimeMs { get; set; }

        [JsonProperty("tkfr")]
        public float TkFr { get; set; }
    }
}
