/*
 * Response contract wrapping a list of IBInstrument; the list stays null unless set, and with no
 * Name given it serializes as "Instruments".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.InteractiveBrokers.Models.Response
{
    [DataContract]
    public class InstrumentsResponse : IResponse
    {
        private List<IBInstrument> _instruments;
        [DataMember(Order = 1)]
        public List<IBInstrument> Instruments { get => _instruments; set => _instruments = value; }
    }
}
