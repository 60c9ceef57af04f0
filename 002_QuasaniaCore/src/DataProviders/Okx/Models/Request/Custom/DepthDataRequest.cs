/*
 * Carries the symbol, market type and number of depth levels for a depth-data request. The
 * DataMember attributes give each property a wire name and a position.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Okx.Enums;

namespace Quasania.Core.DataProviders.Okx.Models.Request.Custom
{
    public class DepthDataRequest : IRequest
    {
        [DataMember(Name = "symbol", Order = 1)] 
        public string Symbol { get; set; } = null!;

        [DataMember(Name = "market_type", Order = 2)]
        public MarketType MarketType { get; set; }

        [DataMember(Name = "levels", Order = 3)]
        public int Levels { get; set; }
    }
}
