/*
 * Holds the one value a license query sends: the product code, which a data-contract serializer
 * writes under the wire name productGuid rather than ProductCode.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Request
{
    [DataContract]
    public class GetLicenseRequest : IRequest
    {
        private string _productCode;

        [DataMember(Order = 1, Name = "productGuid")]
        public string ProductCode
        {
            get
            {
                return this._productCode;
            }

            set
            {
                this._productCode = value;
            }
        }
    }
}
