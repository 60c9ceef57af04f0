using Newtonsoft.Json;
using Quasania.Core.DataProviders.Htx.Converter;
using System.Collections.Generic;
using Quasania.Core.DataProviders.Htx.WebSockets;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    /// <summary>
    /// Depth snapshot for one side pair. Each side keeps the order the exchange sends; this type
    /// does no sorting or merging.
    /// </summary>
    public class HtxDepthTick
    {
        /// <summary>
        /// Both lists are filled only through HtxOrderBookLevelListConverter. Without it, the
        /// [price, size] arrays would not bind to HtxOrderBookLevel objects.
        /// </summary>
        private List<HtxOrderBookLevel> _asks;
        private List<HtxOrderBookLevel> _bids;

        /// <summary>
        /// Ask levels. HTX sends arrays like [price, size]; converted to <see cref="HtxOrderBookLevel"/> by converter.
        /// </summary>
        [JsonProperty("asks")]
        [JsonConverter(typeof(HtxOrderBookLevelListConverter))]
        public List<HtxOrderBookLevel> Asks
        {
            get { return _asks; }
            set { _asks = value; }
        }

        /// <summary>
        /// Bid levels. HTX sends arrays like [price, size]; converted to <see cref="HtxOrderBookLevel"/> by converter.
        /// </summary>
        [JsonProperty("bids")]
        [JsonConverter(typeof(HtxOrderBookLevelListConverter))]
        public List<HtxOrderBookLevel> Bids
        {
            get { return _bids; }
            set { _bids = value; }
        }
    }
}
