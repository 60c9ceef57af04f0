/*
 * Holds login credentials, serialized with the keys "login" and "password" in that order.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi.Models.Request
{
    [DataContract]
    public class GetTokenRequest : IRequest
    {
        [DataMember(Order = 1, Name = "login")]
        public string Login { get; set; }

        [DataMember(Order = 2, Name = "password")]
        public string Password { get; set; }
    }
}
