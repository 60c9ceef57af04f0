/*
 * Data-contract response holding a list of BitGet instruments, exposed as an IResponse.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitGet.Models;

[DataContract]
class BitGetInstrumentResponse : IResponse
{
    [DataMember(Order = 1)]
    public List<BitGetInstrument> Instruments { get; set; }
}
