/*
 * Request contract carrying an instrument type and symbol as a search query; the DataMember names
 * make them serialize as lowercase "type" then "symbol".
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.InteractiveBrokers.Models.Request
{
    [DataContract]
    public class FindInstrumentsRequest : IRequest
    {
        private string _type;
        private string _symbol;
        [DataMember(Order = 1, Name = "type")]
        public string Type { get => _type; set => _type = value; }
        [DataMember(Order = 2, Name = "symbol")]
        public string Symbol { get => _symbol; set => _symbol = value; }
    }
}
