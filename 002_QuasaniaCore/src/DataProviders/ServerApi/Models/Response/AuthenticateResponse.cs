/*
 * Reads the server's reply to an authenticate call, which carries only a status string. With no
 * Name given, its key is derived from the property name.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class AuthenticateResponse : IResponse
    {
        private string _status;

        [DataMember(Order = 1)]
        public string Status
        {
            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
            }
        }
    }
}
