/*
 * Wraps a list of instruments as an IResponse for data-contract serialization. Only Instruments is
 * a DataMember, with Order 1, and the list stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.Models
{
    [DataContract]
    public class BitStampInstrumentResponse : IResponse
    {
        private List<BitStampInstrument> instruments;

        [DataMember(Order = 1)]
        public List<BitStampInstrument> Instruments
        {
            get => this.instruments;
            set => this.instruments = value;
        }
    }
}
