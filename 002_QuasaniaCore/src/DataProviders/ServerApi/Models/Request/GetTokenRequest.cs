/*
 * Bundles the credentials and client identity sent when asking for a token: login, password,
 * machine and session identifiers. Each is a plain string with no checks, written under a
 * camelCase wire name in the sequence its DataMember order sets.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Request
{
    [DataContract]
    public class GetTokenRequest : IRequest
    {
        private string _login;

        private string _password;

        private string _machineId;

        private string _sessionGuid;

        /// <summary>
        /// Orders 1 to 4 fix the sequence a DataContractSerializer writes these members in. A null
        /// member is still written by that serializer, but the Json.NET settings in ServerEndpoints
        /// drop it.
        /// </summary>
        [DataMember(Order = 1, Name = "login")]
        public string Login
        {
            get
            {
                return this._login;
            }

            set
            {
                this._login = value;
            }
        }

        [DataMember(Order = 2, Name = "password")]
        public string Password
        {
            get
            {
                return this._password;
            }

            set
            {
                this._password = value;
            }
        }

        [DataMember(Order = 3, Name = "machineId")]
        public string MachineId
        {
            get
            {
                return this._machineId;
            }

            set
            {
                this._machineId = value;
            }
        }

        [DataMember(Order = 4, Name = "sessionGuid")]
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
