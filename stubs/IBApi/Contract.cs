// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper, InteractiveBrokersClient, GetKlinesCandlesticksRequest),
// not from the library: the fields that identify an instrument to TWS.
namespace IBApi
{
    public class Contract
    {
        public int ConId { get; set; }
        public string Symbol { get; set; }
        public string SecType { get; set; }
        public string LastTradeDateOrContractMonth { get; set; }
        public double Strike { get; set; }
        public string Right { get; set; }
        public string Multiplier { get; set; }
        public string Exchange { get; set; }
        public string PrimaryExch { get; set; }
        public string Currency { get; set; }
        public string LocalSymbol { get; set; }
        public string TradingClass { get; set; }
        public bool IncludeExpired { get; set; }
        public string SecIdType { get; set; }
        public string SecId { get; set; }
        public string ComboLegsDescription { get; set; }
    }
}
