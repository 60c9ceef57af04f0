/*
 * Holds the reply to a token request: status and reason, the token itself, two account flags and a
 * license string. Absent strings stay null and absent flags stay false, so a missing IsAdmin reads
 * the same as an explicit false.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class TokenResponse : IResponse
    {
        private string _status;

        private string _reason;

        private string _token;

        private bool _isSubscribe;

        private bool _isAdmin;

        private string _license;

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

        /// <summary>
        /// Token shares Order 2 with Reason. A DataContractSerializer breaks such ties
        /// alphabetically, so Reason is written before Token.
        /// </summary>
        [DataMember(Order = 2)]
        public string Token
        {
            get
            {
                return this._token;
            }

            set
            {
                this._token = value;
            }
        }

        /// <summary>
        /// The full written sequence is Status, Reason, Token, IsSubscribe, IsAdmin, License.
        /// </summary>
        [DataMember(Order = 3)]
        public bool IsSubscribe
        {
            get
            {
                return this._isSubscribe;
            }

            set
            {
                this._isSubscribe = value;
            }
        }

        [DataMember(Order = 4)]
        public bool IsAdmin
        {
            get
            {
                return this._isAdmin;
            }

            set
            {
                this._isAdmin = value;
            }
        }

        /// <summary>
        /// License comes back as a raw string, and nothing here parses or validates it.
        /// </summary>
        [DataMember(Order = 5)]
        public string License
        {
            get
            {
                return this._license;
            }

            set
            {
                this._license = value;
            }
        }
    }
}
