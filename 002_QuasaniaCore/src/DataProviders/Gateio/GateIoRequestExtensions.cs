using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// The query of a request as the client's REST helpers send it, and the settle currency of
    /// the USDT futures, as the pieces read them from IRequest.
    /// </summary>
    public static class GateIoRequestExtensions
    {
        extension(IRequest request)
        {
            /// <summary>The request's JSON names and values as a query string; none for no request.</summary>
            public string Parameters => request == null ? null : BaseEndpoints.GenerateQueryStringFromData(request);

            public static string USDT => Constants.Settle;
        }
    }
}
