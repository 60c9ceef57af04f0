using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.GateIo.Enums;

namespace Quasania.Core.DataProviders.GateIo.Models.Request
{
    /// <summary>
    /// DepthData Request
    /// </summary>
    public class DepthDataRequest : IRequest
    {
        /// <summary>
        /// Symbol
        /// </summary>
        [DataMember(Order = 1, Name = "symbol")]
        public  string Symbol { get; set; }

        /// <summary>
        /// Types for the market type.
        /// </summary>
        [DataMember(Order = 2, Name = "market_type")]
        public  GateIoMarketType MarketType { get; set; }

        /// <summary>
        /// Levels of data to return.
        /// </summary>
        [DataMember(Order = 3, Name = "levels")]
        public int Levels { get; set; }
    }
}
