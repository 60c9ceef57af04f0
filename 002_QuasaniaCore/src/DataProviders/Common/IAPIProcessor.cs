using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Sends an endpoint's request through a RequestClient with the security the endpoint asks
    /// for and turns the answer into T, reusing cached answers where the endpoint allows it.
    /// </summary>
    public interface IAPIProcessor
    {
        RequestClient RequestClient { get; set; }

        void SetCacheTime(TimeSpan time);

        Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", params object[] args) where T : class;

        Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, params object[] args) where T : class;

        Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class;

        Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, params object[] args) where T : class;

        Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, params object[] args) where T : class;
    }
}
