// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its caller in Quasania.Core (IBWrapper), not from the library: one historical bar. Time is the
// text TWS sends: epoch seconds for intraday bars asked with formatDate 2, "yyyyMMdd" for daily bars.
namespace IBApi
{
    public class Bar
    {
        public Bar(string time, double open, double high, double low, double close, decimal volume, int count, decimal wap)
        {
            Time = time;
            Open = open;
            High = high;
            Low = low;
            Close = close;
            Volume = volume;
            Count = count;
            WAP = wap;
        }

        public string Time { get; }
        public double Open { get; }
        public double High { get; }
        public double Low { get; }
        public double Close { get; }
        public decimal Volume { get; }
        public int Count { get; }
        public decimal WAP { get; }
    }
}
