using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Common.Request
{
    /// <summary>
    /// Live trades of one instrument.
    /// </summary>
    public class LiveDataRequest : IRequest
    {
        public Instrument Instrument { get; set; }

        /// <summary>Where the live series starts (dxFeed: the window its client computes).</summary>
        public DateTime StartDate { get; set; }

        /// <summary>The bar size, a count of PeriodType (e.g. 1 and "MINUTE").</summary>
        public int Period { get; set; }

        public string PeriodType { get; set; }
    }
}
