/*
 * Holds the candle query that DataServerEndpoints turns into a query string. The DataMember names
 * and Order values set each key and its position. All values are strings passed through as given,
 * including the dates. Null properties are left out of the URL.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi.Models.Request
{
    [DataContract]
    public class GetCandlesRequest : IRequest
    {
        [DataMember(Order = 1, Name = "provider")]
        public string Provider { get; set; }
        
        [DataMember(Order = 2, Name = "net")]
        public string Net { get; set; }
        
        [DataMember(Order = 3, Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// A null or empty Symbol makes the endpoint omit the whole query string.
        /// </summary>
        [DataMember(Order = 4, Name = "symbol")]
        public string Symbol { get; set; }
        
        [DataMember(Order = 5, Name = "timeFrame")]
        public string TimeFrame { get; set; }
        
        [DataMember(Order = 6, Name = "dateStart")]
        public string DateStart { get; set; }

        [DataMember(Order = 7, Name = "dateEnd")]
        public string DateEnd { get; set; }
    }
}
