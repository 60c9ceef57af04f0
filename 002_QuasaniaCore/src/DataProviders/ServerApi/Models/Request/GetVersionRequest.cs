/*
 * A data contract with no members that marks a version query, so it serializes to an empty object.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Request
{
    [DataContract]
    public class GetVersionRequest : IRequest
    {
    }
}
