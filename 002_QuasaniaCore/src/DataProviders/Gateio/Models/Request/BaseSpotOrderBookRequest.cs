/*
 * Request parameters for a spot order book query that name the pair and a limit through DataMember
 * attributes rather than Json.NET ones.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    public class BaseSpotOrderBookRequest : IRequest
    {
        [DataMember(Name = "symbol", Order = 1)]
        public string Symbol { get; set; } = null!; // Currency pair

        [DataMember(Name = "limit", Order = 1)]
        public int Limit { get; set; }
    }
}
