/*
 * Client for the data server API that requests candle data and unpacks it into a local folder. The
 * constructor checks the configuration and builds a RequestClient that carries the timestamp
 * offset, rate limiting and an Authorization header. It passes that RequestClient to the API
 * processor, either one it creates or one the caller supplies. GetCandles replaces the header with
 * the session's token, builds the endpoint URL through DataServerEndpoints and hands it to the
 * processor. The API key field is static, so every instance shares the key of the most recently
 * constructed client.
 */
using System;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.DataServerApi.Models.Request;
using Quasania.Core.DataProviders.DataServerApi.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Utility;

namespace Quasania.Core.DataProviders.DataServerApi
{
    public class DataServerClient : IDataServerApiClient
    {
        private static string _apiKey;
        private readonly RequestClient _requestClient;
        /// <summary>
        /// Changing the offset through the property also updates the RequestClient. Assigning the
        /// field directly would leave the two out of step.
        /// </summary>
        private TimeSpan _timestampOffset;
        private readonly IAPIProcessor _apiProcessor;
        private bool _isTestMode;
        private string _token;
        private string _message;
        private string _serverName;

        public TimeSpan TimestampOffset
        {
            get => _timestampOffset;
            set
            {
                _timestampOffset = value;
                _requestClient.SetTimestampOffset(_timestampOffset);
            }
        }
        public bool IsTestMode { get => _isTestMode; set => _isTestMode = value; }
        public string Token { get => _token; set => _token = value; }
        public string Message { get => _message; set => _message = value; }
        public string ServerName { get => _serverName; set => _serverName = value; }

        public DataServerClient(ClientConfiguration configuration, IAPIProcessor apiProcessor = null, bool isTestMode = false)
        {
            // Configuration and ApiKey are checked before any state is set, so a bad configuration
            // fails without a half-built client.
            Guard.AgainstNull(configuration, nameof(configuration));
            Guard.AgainstNullOrEmpty(configuration.ApiKey, nameof(configuration.ApiKey));

            _requestClient = new RequestClient();

            _apiKey = configuration.ApiKey;
            var secretKey = configuration.SecretKey;

            _requestClient.SetTimestampOffset(configuration.TimestampOffset);
            _requestClient.SetRateLimiting(configuration.EnableRateLimiting);
            _requestClient.SetAPIKey("Authorization", "Bearer " + _apiKey);
            ServerName = configuration.ServerName;
            IsTestMode = isTestMode;

            // CacheTime from the configuration is applied only to the processor built here. A
            // supplied processor keeps its own cache settings.
            if (apiProcessor == null)
            {
                _apiProcessor = new DataServerAPIProcessor(_apiKey, secretKey, new APICacheManager());
                _apiProcessor.SetCacheTime(configuration.CacheTime);
            }
            else
            {
                _apiProcessor = apiProcessor;
            }
            // The processor and this client share one RequestClient, so header changes made later,
            // as in GetCandles, reach every request the processor sends.
            _apiProcessor.RequestClient = _requestClient;
        }
        public Task<IResponse> TestConnection(IRequest request)
        {
            return null;
        }
        public async Task<CandlesResponse> GetCandles(string provider, string net, string type, string symbol, string timeFrame, string dateStart, string dateEnd, string path)
        {
            // This overwrites the API-key header set in the constructor with the token of the
            // session's server client on every call. That token must already be set.
            _requestClient.SetAPIKey("Authorization", "Bearer " + Quasania.Core.Classes.Session.Instance.ServerApiClient.Token);
            
            var request = new GetCandlesRequest
            {
                Provider = provider,
                Net = net,
                Type = type,
                Symbol = symbol,
                TimeFrame = timeFrame,
                DateStart = dateStart,
                DateEnd = dateEnd
            };

            // The answer is a zip of CSV files: the processor's "raw" reply unpacks it into path.
            var response = await _apiProcessor.ProcessGetRequest<CandlesResponse>(DataServerEndpoints.Data.Candles(request), 5000, "raw", path);

            return response;
        }
        public void Disconnect()
        {
        }
    }
}
