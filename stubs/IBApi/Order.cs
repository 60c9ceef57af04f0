// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its caller in Quasania.Core (InteractiveBrokersClient), not from the library: an order as TWS
// takes it (Action BUY/SELL, OrderType MKT/LMT/STP/STP LMT/MIT, Tif DAY/GTC).
namespace IBApi
{
    public class Order
    {
        public string Action { get; set; }
        public string OrderType { get; set; }
        public decimal TotalQuantity { get; set; }
        public double LmtPrice { get; set; }
        public double AuxPrice { get; set; }
        public string Tif { get; set; }
        public string OrderRef { get; set; }
    }
}
