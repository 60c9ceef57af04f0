/*
 * Response model for a data-contract serializer: a required Status, then an optional Reason, in
 * that member order.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Response
{
    [DataContract]
    public class LicenseResponse : IResponse
    {

        [DataMember(Order = 1)]
        public string Status { get; set; } = null!;

        [DataMember(Order = 2)]
        public string? Reason { get; set; }

    }
}
