/*
 * Holds the reply to an order submission: a status and a reason. It has the same shape as
 * CommonResponse but is a separate type, so a change to one does not carry over to the other. Both
 * strings stay null if absent.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class SendOrderResponse : IResponse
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
