/*
 * Sends authenticated calls to a remote server and returns typed responses. The constructor checks
 * a ClientConfiguration and builds one RequestClient with a timestamp offset, rate limiting and an
 * API-key header. It then gives that client to an IAPIProcessor, which is a caching
 * ServerAPIProcessor when none is passed in. Most request methods build a request model, ask the
 * processor for a typed GET or POST result from a ServerEndpoints route, and turn any thrown
 * exception into a Message text plus an EmptyResponse or false. A successful GetToken replaces the
 * API key in the header with the returned token, so later calls send the token, and login state is
 * written to the Session singleton.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.ServerApi.Models.Request;
using Quasania.Core.DataProviders.ServerApi.Models.Response;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Utility;

namespace Quasania.Core.DataProviders.ServerApi
{
    /// <summary>
    /// Holds the credentials, the shared RequestClient and the processor. The processor's
    /// RequestClient is set to this same instance, so header and rate-limit changes made here apply
    /// to every request the processor sends.
    /// </summary>
    public class ServerClient : IServerApiClient
    {
        #region Private fields
        /// <summary>
        /// These fields are static, so every ServerClient in the process shares them. Constructing
        /// another instance replaces the key, email and password that the parameterless GetToken of
        /// all instances uses.
        /// </summary>
        private static string _apiKey;
        private static string _email;
        private static string _password;
        private RequestClient _requestClient;
        /// <summary>
        /// The TimestampOffset setter keeps this field in step with the RequestClient. The
        /// constructor sets the RequestClient's offset straight from the configuration and never
        /// assigns this field, so it stays TimeSpan.Zero until the property is set.
        /// </summary>
        private TimeSpan _timestampOffset;
        private readonly IAPIProcessor _apiProcessor;
        private bool _isTestMode;
        #endregion

        #region Public properties

        public TimeSpan TimestampOffset
        {
            get { return _timestampOffset; }
            set
            {
                // Passes the new offset on to the RequestClient so requests built afterwards use
                // it. The getter only returns the last value set through this property.
                _timestampOffset = value;
                _requestClient.SetTimestampOffset(_timestampOffset);
            }
        }

        public bool IsTestMode
        {
            get { return _isTestMode; }
            set { _isTestMode = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Api server message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Name of server
        /// </summary>
        public string ServerName { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// ApiKey must be non-empty, but Password and UserName are only checked for null, so empty
        /// strings get through. SecretKey is not checked and is only used by a processor created
        /// here.
        /// </summary>
        public ServerClient(ClientConfiguration configuration, IAPIProcessor apiProcessor = null, bool isTestMode = false)
        {
            Guard.AgainstNull(configuration, nameof(configuration));
            Guard.AgainstNullOrEmpty(configuration.ApiKey, nameof(configuration.ApiKey));
            Guard.AgainstNull(configuration.Password, nameof(configuration.Password));
            Guard.AgainstNull(configuration.UserName, nameof(configuration.UserName));

            _requestClient = new RequestClient();

            _apiKey = configuration.ApiKey;
            _email = configuration.UserName; ;
            _password = configuration.Password;
            var secretKey = configuration.SecretKey;

            // The RequestClient is fully configured before it is attached to the processor at the
            // end. Its first header carries the API key until a successful GetToken replaces it.
            _requestClient.SetTimestampOffset(configuration.TimestampOffset);
            _requestClient.SetRateLimiting(configuration.EnableRateLimiting);
            _requestClient.SetAPIKey("LwtApiKey", "Token " + _apiKey);

            ServerName = configuration.ServerName;
            IsTestMode = isTestMode;


            // A processor passed in is used as it is, without a cache time. Otherwise a
            // ServerAPIProcessor with a new APICacheManager is created and given the configured
            // CacheTime.
            if (apiProcessor == null)
            {
                _apiProcessor = new ServerAPIProcessor(_apiKey, secretKey, new Quasania.Core.DataProviders.Common.Caching.APICacheManager());
                _apiProcessor.SetCacheTime(configuration.CacheTime);
            }
            else
            {
                _apiProcessor = apiProcessor;
            }
            // Attaches the shared RequestClient to whichever processor is in use, replacing any
            // client a passed-in processor already had.
            _apiProcessor.RequestClient = _requestClient;
        }
        #endregion

        #region Methods

        public Task<IResponse> TestConnection(IRequest request)
        {
            return null;
        }


        /// <summary>
        /// Token aquisition with username / password
        /// </summary>
        /// <param name="userName">User login</param>
        /// <param name="password">password</param>
        /// <returns>Success</returns>
        public async Task<bool> GetToken(string userName, string password, string machineId)
        {
            // A new session guid is made before each login attempt and sent with it. Logout later
            // sends this same Session.Instance guid back.
            Session.Instance.NewGuid();
            var request = new GetTokenRequest
            {
                Login = userName,
                Password = password,
                MachineId = machineId,
                SessionGuid = Session.Instance.SessionGuid
            };
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            // Resets the header to the API key before posting, so a token from an earlier login is
            // not sent with the token request.
            _requestClient.SetAPIKey("LwtApiKey", "Token " + _apiKey);
            TokenResponse tokenResponse;
            try
            {
                // Any exception, including a network failure, gives false with a fixed Message,
                // and the exception detail is dropped.
                tokenResponse = await _apiProcessor.ProcessPostRequest<TokenResponse>(ServerEndpoints.Authorization.Token(), HttpMethods.Post, content);
            }
            catch (Exception e)
            {
                Message = "QUASANIA Server unavaiable";
                return false;
            }

            // Only the exact, case-sensitive status "OK" counts as success. Any other status
            // returns false and puts the server's Reason in Message.
            if (tokenResponse.Status == "OK")
            {
                Token = tokenResponse.Token;
                Session.Instance.IsSubscribe = tokenResponse.IsSubscribe;
                Session.Instance.IsAdmin = tokenResponse.IsAdmin;
                Session.Instance.License = tokenResponse.License;
                // From here on, every request through the shared RequestClient carries the token
                // instead of the API key.
                _requestClient.SetAPIKey("LwtApiKey", "Token " + Token);
                return true;

            }
            Message = tokenResponse.Reason;
            return false;
        }


        /// <summary>
        /// Get Version
        /// </summary>
        /// <returns>VersionQuasania terminal</returns>
        public async Task<IResponse> GetVersion()
        {
            // The request model is passed to the route builder, and the GET itself sends no body.
            // A thrown exception gives an EmptyResponse rather than null, so callers can check the
            // response type instead of catching.
            var request = new GetVersionRequest();
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            VersionResponse response;
            try
            {
                response = await _apiProcessor.ProcessGetRequest<VersionResponse>(ServerEndpoints.Data.GetVersion(request), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "Server unavailable";
                return new EmptyResponse();
            }

            return response;
        }

        public async Task<IResponse> GetExtensionVersion()
        {
            var request = new GetVersionRequest();            
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            VersionResponse response;
            try
            {
                // Same flow as GetVersion, but against the extension route.
                response = await _apiProcessor.ProcessGetRequest<VersionResponse>(ServerEndpoints.Data.GetExtensionVersion(request), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "Server unavailable";
                return new EmptyResponse();
            }

            return response;
        }

        public async Task<IResponse> GetUpdaterVersion()
        {
            var request = new GetVersionRequest();
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            VersionResponse response;
            try
            {
                // Same flow again, against the updater route, with its own failure Message.
                response = await _apiProcessor.ProcessGetRequest<VersionResponse>(ServerEndpoints.Data.GetUpdaterVersion(request), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "Updater unavailable";
                return new EmptyResponse();
            }

            return response;
        }

        /// <summary>
        /// Uses the stored configuration credentials and a different header name and prefix. Unlike
        /// the overload above, it does not catch exceptions, make a session guid or update Session,
        /// so any failure reaches the caller.
        /// </summary>
        public async Task<bool> GetToken()
        {
            var request = new GetTokenRequest
            {
                Login = _email,
                Password = _password,
            };
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            _requestClient.SetAPIKey("Api-Key", "QuasaniaV2Client  ApiKey " + _apiKey);
            var tokenResponse = await _apiProcessor.ProcessPostRequest<TokenResponse>(ServerEndpoints.Authorization.Token(), HttpMethods.Post, content);

            if (tokenResponse.Status == "OK")
            {
                Token = tokenResponse.Token;
                _requestClient.SetAPIKey("Api-Key", "QuasaniaV2Client  ApiKey " + Token);
                return true;

            }
            Message = tokenResponse.Reason;
            return false;
        }

        public async Task<IResponse> GetLicense(string productCode)
        {
            var request = new GetLicenseRequest();            
            // The product code goes into the request model that the route builder receives.
            // Failures map to EmptyResponse, as in the other methods.
            request.ProductCode =productCode;
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            CommonResponse response;
            try
            {
                response = await _apiProcessor.ProcessGetRequest<CommonResponse>(ServerEndpoints.Data.GetLicense(request), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "Server unavailable";
                return new EmptyResponse();
            }

            return response;
        }

        public async Task<IResponse> Logout(string sessionGuid)
        {
            var request = new LogoutRequest();
            // The guid sent is the one held in Session.Instance, which the three-argument GetToken
            // last generated.
            request.SessionGuid = Session.Instance.SessionGuid;
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            CommonResponse response;
            try
            {
                // Turns rate limiting off on the shared RequestClient before the call and does not
                // turn it back on. Later requests through this client therefore also run without
                // throttling.
                _apiProcessor.RequestClient.SetRateLimiting(false);
                response = await _apiProcessor.ProcessGetRequest<CommonResponse>(ServerEndpoints.Data.Logout(request), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "Server unavailable";
                return new EmptyResponse();
            }

            return response;
        }

        /// <summary>
        /// Checks APIkey / Token
        /// </summary>
        /// <returns>Authenticate response</returns>
        public async Task<IResponse> Authenticate()
        {
           // Sends whatever header is set at the time. Before a successful GetToken that is the
           // API key; after it, the token.
           AuthenticateResponse autorizeResponse;
            try
            {
               autorizeResponse = await _apiProcessor.ProcessGetRequest<AuthenticateResponse>(ServerEndpoints.Data.Authenticate(), HttpMethods.Get);
            }
            catch (Exception)
            {
                Message = "QUASANIA Server unavaiable";
                return new EmptyResponse();
            }
            
            return autorizeResponse;           
        }
        #endregion

        #region Order        
        public async Task<IResponse> SendOrder(Market.Order order)
        {
            // ProviderId carries the server-side RealGuid and LocalId the local Guid. Exchange
            // comes from the Session connection that matches the instrument's ConnectionId.
            var request = new SendOrderRequest
            {
                ProviderId = order.RealGuid, //Server Id
                LocalId = order.Guid,
                InitDate = order.OrderInitDate,
                TimeInForce = order.TimeInForce.ToString(),
                OrderFillDate = order.OrderFillDate == null? DateTime.MinValue: (DateTime)order.OrderFillDate,
                Name = order.Name,
                Comment = order.Comment,
                Oco = order.Oco,
                LimitPrice = order.LimitPrice,
                StopPrice = order.StopPrice,
                FillPrice = order.FillPrice,
                Quantity = order.Quantity,
                OrderAction = order.OrderAction.ToString(),
                IsMargin = order.IsMargin,
                OrderState =order.OrderState.ToString(),
                OrderType =order.OrderType.ToString(),
                Symbol = order.Instrument.Symbol,
                Type = order.Instrument.Type, 
                Exchange = Session.Instance.GetConnection(order.Instrument.ConnectionId).DataProvider,
            };
            
            // Any property equal to its type's default, such as 0 for a number or false for a
            // bool, is left out of the body rather than sent, and so are nulls.
            var jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, jsonSettings), Encoding.UTF8, "application/json");
            SendOrderResponse response;
            try
            {
                // Posts the JSON body to the route built from the same request. An exception gives
                // an EmptyResponse with a fixed Message, as in the other calls.
                response = await _apiProcessor.ProcessPostRequest<SendOrderResponse>(ServerEndpoints.Data.SendOrder(request), HttpMethods.Post, content);
            }
            catch (Exception)
            {
                Message = "Server unavailable";
                return new EmptyResponse();
            }

            return response;
        }




        #endregion
        #region Internal methods
        public void Disconnect()
        {

        }

        #endregion
    }
}
