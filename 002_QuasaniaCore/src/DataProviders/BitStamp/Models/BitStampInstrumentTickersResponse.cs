/*
 * Wraps a list of ticker entries as an IResponse for data-contract serialization.
 * InstrumentTickers is the only DataMember, with Order 1, and stays null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.Models
{
    [DataContract]
    public class BitStampInstrumentTickersResponse : IResponse
    {
        private List<BitStampInstrumentTicker> instrumentTickers;

        [DataMember(Order = 1)]
        public List<BitStampInstrumentTicker> InstrumentTickers
        {
            get => this.instrumentTickers;
            set => this.instrumentTickers = value;
        }
    }
}
