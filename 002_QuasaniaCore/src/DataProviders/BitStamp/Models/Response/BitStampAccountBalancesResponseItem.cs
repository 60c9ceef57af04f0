/*
 * Maps one currency entry of an account-balances JSON reply. Newtonsoft.Json matches each property
 * to the lower-case JSON key in its JsonProperty attribute.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    public class BitStampAccountBalancesResponseItem
    {
        private string currency;
        private double total;
        private double available;
        private double reserved;

        [JsonProperty("currency")]
        public string Currency
        {
            get => this.currency;
            set => this.currency = value;
        }

        /// <summary>
        /// Total, Available and Reserved are read through StringToDoubleConverter instead of the
        /// default number handling, so that converter's rules decide how each JSON value becomes a
        /// double.
        /// </summary>
        [JsonProperty("total"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Total
        {
            get => this.total;
            set => this.total = value;
        }
        
        [JsonProperty("available"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Available
        {
            get => this.available;
            set => this.available = value;
        }
        
        [JsonProperty("reserved"), JsonConverter(typeof(StringToDoubleConverter))]
        public double Reserved
        {
            get => this.reserved;
            set => this.reserved = value;
        }
    }
}
