// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its caller in Quasania.Core (IBWrapper, which copies them into IBInstrument), not from the
// library: what TWS tells of a contract in answer to a contract search.
namespace IBApi
{
    public class ContractDetails
    {
        public Contract Contract { get; set; } = new Contract();
        public string MarketName { get; set; }
        public double MinTick { get; set; }
        public int PriceMagnifier { get; set; }
        public string OrderTypes { get; set; }
        public string ValidExchanges { get; set; }
        public int UnderConId { get; set; }
        public string LongName { get; set; }
        public string ContractMonth { get; set; }
        public string Industry { get; set; }
        public string Category { get; set; }
        public string Subcategory { get; set; }
        public string TimeZoneId { get; set; }
        public string TradingHours { get; set; }
        public string LiquidHours { get; set; }
        public string EvRule { get; set; }
        public double EvMultiplier { get; set; }
        public int MdSizeMultiplier { get; set; }
        public int AggGroup { get; set; }
        public string UnderSymbol { get; set; }
        public string UnderSecType { get; set; }
        public string MarketRuleIds { get; set; }
        public string RealExpirationDate { get; set; }
        public string LastTradeTime { get; set; }
        public string StockType { get; set; }
        public string Cusip { get; set; }
        public string Ratings { get; set; }
        public string DescAppend { get; set; }
        public string BondType { get; set; }
        public string CouponType { get; set; }
        public bool Callable { get; set; }
        public bool Putable { get; set; }
        public double Coupon { get; set; }
        public bool Convertible { get; set; }
        public string Maturity { get; set; }
        public string IssueDate { get; set; }
        public string NextOptionDate { get; set; }
        public string NextOptionType { get; set; }
        public bool NextOptionPartial { get; set; }
        public string Notes { get; set; }
    }
}
