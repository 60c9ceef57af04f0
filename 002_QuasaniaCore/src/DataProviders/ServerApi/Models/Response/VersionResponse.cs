/*
 * Holds the reply to a version check: a status, a version string and a URL, all kept as plain
 * strings in the sequence set by Orders 1 to 3. The version is not parsed and the URL is not
 * validated as a Uri, so comparing or using them is left to whatever code reads them.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class VersionResponse : IResponse
    {
        private string _status;

        private string _version;

        private string _url;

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
        public string Version
        {
            get
            {
                return this._version;
            }

            set
            {
                this._version = value;
            }
        }

        [DataMember(Order = 3)]
        public string Url
        {
            get
            {
                return this._url;
            }

            set
            {
                this._url = value;
            }
        }
    }
}
