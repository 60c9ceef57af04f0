using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// The answer of a server call that did not reach the server; the client's Message tells why.
    /// </summary>
    public class EmptyResponse : IResponse
    {
    }
}
