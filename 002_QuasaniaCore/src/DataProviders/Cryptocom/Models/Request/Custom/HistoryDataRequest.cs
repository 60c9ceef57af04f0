using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom
{
    /// <summary>
    /// Candles of a symbol: the interval text, the number of bars and the retriever name.
    /// </summary>
    public class HistoryDataRequest : IRequest
    {
        public string Symbol { get; set; }

        public string BarsPeriodType { get; set; }

        public int? BarsCount { get; set; }

        public string TimeHistoryRetriever { get; set; }
    }
}
