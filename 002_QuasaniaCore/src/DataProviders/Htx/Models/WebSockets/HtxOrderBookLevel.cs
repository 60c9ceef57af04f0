using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    /// <summary>
    /// Represents a single level in the order book (price and size)
    /// </summary>
    public class HtxOrderBookLevel
    {
        /// <summary>
        /// Filled by HtxOrderBookLevelListConverter from a [price, size] array, not from named JSON
        /// keys.
        /// </summary>
        private double _price;
        private double _size;

        /// <summary>
        /// Price level
        /// </summary>
        public double Price
        {
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        /// Size/volume at this price level
        /// </summary>
        public double Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }
}
