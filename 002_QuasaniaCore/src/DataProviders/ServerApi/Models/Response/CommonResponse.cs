/*
 * A generic reply that holds a status and a reason string, each left null when the payload lacks
 * it. Orders 1 and 2 place Status before Reason when a DataContractSerializer writes it, and
 * neither value is checked or parsed here.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class CommonResponse : IResponse
    {
        private string _status;

        private string _reason;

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

        [DataMember(Order = 2)]
        public string Reason
        {
            get
            {
                return this._reason;
            }

            set
            {
                this._reason = value;
            }
        }
    }
}
