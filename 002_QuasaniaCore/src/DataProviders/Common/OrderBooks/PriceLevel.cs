using System;

namespace Quasania.Core.DataProviders.Common.OrderBooks
{
    /// <summary>
    /// One price of a book side: its size, the size shown by the exchange (iceberg orders hide
    /// the rest), the number of orders and when the level appeared.
    /// </summary>
    public class PriceLevel
    {
        public PriceLevel()
        {
        }

        public PriceLevel(double price, double size, DateTime time)
        {
            Price = price;
            Size = size;
            Time = time;
        }

        public double Price { get; set; }
        public double Size { get; set; }
        public DateTime Time { get; set; }
        public double PrivateQuantity { get; set; }
        public double DisplayQuantity { get; set; }
        public int NumberOffersLevel { get; set; }
    }
}
