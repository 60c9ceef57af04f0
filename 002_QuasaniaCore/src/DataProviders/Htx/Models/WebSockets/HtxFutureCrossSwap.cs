/*
 * Describes one per-contract margin entry inside the cross_swap, cross_future and isolated_swap
 * lists of HtxFutureAccountUpdate. All properties are nullable with NullValueHandling.Ignore, so
 * any key an entry lacks or sends as null stays null. Null values are also omitted if the object
 * is serialized again.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    public class HtxFutureCrossSwap
    {
        private string _symbol;
        private string _contractCode;
        private string _marginMode;
        private decimal? _marginAvailable;
        /// <summary>
        /// Nullable int, so an entry without "lever_rate" gives null rather than a leverage of 0.
        /// </summary>
        private int? _leverRate;
        /// <summary>
        /// ContractType and BusinessType are kept as raw strings, so matching them needs the exact
        /// spelling the server sends.
        /// </summary>
        private string _contractType;
        private string _businessType;
        /// <summary>
        /// Read together with MarginAvailable. Both are null when absent, so check HasValue on each
        /// before combining them.
        /// </summary>
        private decimal? _crossMaxAvailable;

        [JsonProperty("symbol", NullValueHandling = NullValueHandling.Ignore)]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        [JsonProperty("contract_code", NullValueHandling = NullValueHandling.Ignore)]
        public string ContractCode
        {
            get { return _contractCode; }
            set { _contractCode = value; }
        }

        [JsonProperty("margin_mode", NullValueHandling = NullValueHandling.Ignore)]
        public string MarginMode
        {
            get { return _marginMode; }
            set { _marginMode = value; }
        }

        [JsonProperty("margin_available", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? MarginAvailable
        {
            get { return _marginAvailable; }
            set { _marginAvailable = value; }
        }

        [JsonProperty("lever_rate", NullValueHandling = NullValueHandling.Ignore)]
        public int? LeverRate
        {
            get { return _leverRate; }
            set { _leverRate = value; }
        }

        [JsonProperty("contract_type", NullValueHandling = NullValueHandling.Ignore)]
        public string ContractType
        {
            get { return _contractType; }
            set { _contractType = value; }
        }

        [JsonProperty("business_type", NullValueHandling = NullValueHandling.Ignore)]
        public string BusinessType
        {
            get { return _businessType; }
            set { _businessType = value; }
        }

        [JsonProperty("cross_max_available", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CrossMaxAvailable
        {
            get { return _crossMaxAvailable; }
            set { _crossMaxAvailable = value; }
        }
    }
}
