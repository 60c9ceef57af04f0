/*
 * Carries the session identifier for a logout. ServerEndpoints.Data.Logout turns it into a query
 * string such as sessionGuid=abc, and if no value is set that string is empty.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Request
{
    [DataContract]
    public class LogoutRequest : IRequest
    {
        private string _sessionGuid;

        [DataMember(Order = 1, Name = "sessionGuid")]
        public string SessionGuid
        {
            get
            {
                return this._sessionGuid;
            }

            set
            {
                this._sessionGuid = value;
            }
        }
    }
}
