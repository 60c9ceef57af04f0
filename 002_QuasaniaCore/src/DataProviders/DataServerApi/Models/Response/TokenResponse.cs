/*
 * Holds the reply to a token request: a status, a reason and the token string. The members have no
 * Name, so their property names are used as keys.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi.Models.Response
{
    [DataContract]
    public class TokenResponse : IResponse
    {
        [DataMember(Order = 1)]
        public string Status { get; set; }

        [DataMember(Order = 2)]
        public string Reason { get; set; }

        [DataMember(Order = 2)]
        public string Token { get; set; }
    }
}
