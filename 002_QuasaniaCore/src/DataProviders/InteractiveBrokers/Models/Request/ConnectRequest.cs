/*
 * Empty data contract; only its IRequest type marks a connect request.
 */
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.InteractiveBrokers.Models.Request
{
    [DataContract]
    public class ConnectRequest : IRequest
    {
    }
}
