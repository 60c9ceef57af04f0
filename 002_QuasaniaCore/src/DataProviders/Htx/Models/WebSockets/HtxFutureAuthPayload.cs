/*
 * Carries the fields of an HTX futures WebSocket authentication message. The attributes are
 * written fully qualified, as the file imports no namespaces. The caller fills every value,
 * including the signature and a timestamp kept as a string, and this class computes nothing
 * itself.
 */
namespace Quasania.Core.DataProviders.Htx.Models.WebSockets
{
    public class HtxFutureAuthPayload
    {
        private string _op;
        private string _type;
        private string _accessKeyId;
        private string _signatureMethod;
        private string _signatureVersion;
        private string _timestamp;
        private string _signature;

        /// <summary>
        /// Only "op" and "type" are dropped when null. The five credential keys below are always
        /// written and appear as null if left unset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("op", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Operation
        {
            get { return _op; }
            set { _op = value; }
        }

        [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [Newtonsoft.Json.JsonProperty("accessKeyId")]
        public string AccessKeyId
        {
            get { return _accessKeyId; }
            set { _accessKeyId = value; }
        }

        [Newtonsoft.Json.JsonProperty("signatureMethod")]
        public string SignatureMethod
        {
            get { return _signatureMethod; }
            set { _signatureMethod = value; }
        }

        [Newtonsoft.Json.JsonProperty("signatureVersion")]
        public string SignatureVersion
        {
            get { return _signatureVersion; }
            set { _signatureVersion = value; }
        }

        /// <summary>
        /// A string, so Newtonsoft writes it as given with no date formatting; its format is
        /// entirely up to the caller.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timestamp")]
        public string Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        [Newtonsoft.Json.JsonProperty("signature")]
        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }
    }
}
