/*
 * Holds the outcome of a candle request: a success flag, error text, and the earliest and latest
 * dates as strings. The members have no Name, so their property names are used as keys.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi.Models.Response
{
    [DataContract]
    public class CandlesResponse : IResponse
    {
        [DataMember(Order = 1)]
        public bool Result { get; set; }

        [DataMember(Order = 2)]
        public string Error { get; set; }

        [DataMember(Order = 3)]
        public string MinDate { get; set; }
        [DataMember(Order = 4)]
        public string MaxDate { get; set; }
    }
}
