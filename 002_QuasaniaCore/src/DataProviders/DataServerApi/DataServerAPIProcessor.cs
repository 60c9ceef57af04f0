/*
 * Sends HTTP requests for endpoint descriptions through a RequestClient and turns the replies into
 * typed results or typed Quasania exceptions. Each public Process method builds a cache key from
 * the result type and the URI. When caching is on and the endpoint asks for it, a cached object is
 * returned. Otherwise the method sends a plain or signed request, chosen by the endpoint's
 * security type, and passes the reply to HandleResponseAsync. Successful JSON is deserialized and
 * stored in the cache. Raw replies are read as zip archives of candle files and unpacked to a
 * folder the caller names. RequestClient must be assigned before any request is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.DataServerApi.Models.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DataServerApi
{
    /// <summary>
    /// One instance holds one key pair and at most one cache, and every request made through it
    /// shares them.
    /// </summary>
    public class DataServerAPIProcessor : IAPIProcessor
    {
        /// <summary>
        /// The application's API key
        /// </summary>
        private readonly string _apiKey;
        /// <summary>
        /// The application's secret key
        /// </summary>
        private readonly string _secretKey;

        /// <summary>
        /// The date that ticks are based off
        /// </summary>
        private static readonly DateTime _unitEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Every read of _apiCache is guarded by _caching, so a processor built without a cache
        /// never touches this null field.
        /// </summary>
        private readonly IAPICacheManager _apiCache;
        /// <summary>
        /// Readonly and set only in the constructor, so caching cannot be switched on or off after
        /// construction.
        /// </summary>
        private readonly bool _caching;

        /// <summary>
        /// The default cache time
        /// </summary>
        private TimeSpan _cacheTime;

        /// <summary>
        /// Null until the RequestClient property is assigned; every Process method dereferences it.
        /// </summary>
        private RequestClient _requestClient;

        /// <summary>
        /// The keys are stored as given and are only sent on Signed requests; passing a null cache
        /// leaves caching off for the life of the object.
        /// </summary>
        public DataServerAPIProcessor(
            string apiKey,
            string secretKey,
            IAPICacheManager apiCache)
        {
            _apiKey = apiKey;
            _secretKey = secretKey;

            if (apiCache != null)
            {
                _apiCache = apiCache;
                _caching = true;
            }

        }

        /// <summary>
        /// Affects only entries added afterwards; until this is called, new entries are added with
        /// TimeSpan.Zero.
        /// </summary>
        public void SetCacheTime(TimeSpan time)
        {
            _cacheTime = time;
        }

        #region Private Async
        /// <summary>
        /// A successful reply goes to the JSON or raw handler. A failure, or a success with any
        /// other responseType, falls through to the error branches. For example, a 200 reply with
        /// responseType "csv" reaches the last branch, and the factory maps 200 to a plain
        /// QuasaniaException.
        /// </summary>
        private async Task<T> HandleResponseAsync<T>(
            HttpResponseMessage response,
            string message,
            string cacheMessage,
            string responseType = "json",
            object[] args = null)
            where T : class
        {
            if (response.IsSuccessStatusCode)
            {
                if (responseType == "json")
                    return await HandleJsonResponseAsync<T>(response, message, cacheMessage);

                if (responseType == "raw")
                    return await HandleRawResponseAsync<T>(response, message, cacheMessage, args);
            }

            if (responseType == "json")
            {
                // The error body is expected to be JSON shaped like QuasaniaError; an empty body
                // deserializes to null and hits the throw below.
                var error = JsonConvert.DeserializeObject<QuasaniaError>(await response.Content.ReadAsStringAsync());
                if (error == null)
                    throw new QuasaniaException(DataProvidersConstants.ErrorHandleResponseAsyncCannotDeserializeTheResponseDuringErrorHandling, null);

                error.RequestMessage = message;
                throw QuasaniaApiExceptionFactory(response.StatusCode, error);
            }

            if (responseType == "raw")
            {
                // Only a 404 gets its own message; every other failed raw download shares the
                // generic one, and the status code still selects the exception type.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    var notFoundError = new QuasaniaError
                    {
                        Message = "Requested data was not found",
                        RequestMessage = message
                    };
                    throw QuasaniaApiExceptionFactory(response.StatusCode, notFoundError);
                }

                var rawError = new QuasaniaError
                {
                    Message = "Error while downloading data",
                    RequestMessage = message
                };
                throw QuasaniaApiExceptionFactory(response.StatusCode, rawError);
            }

            var typeError = new QuasaniaError
            {
                RequestMessage = message,
                Message = "Unsupported response type: " + responseType
            };
            throw QuasaniaApiExceptionFactory(response.StatusCode, typeError);
        }
        /// <summary>
        /// The csvImport parameter carries the HTTP reply whatever its content; the whole body is
        /// read as a string before parsing.
        /// </summary>
        private async Task<T> HandleJsonResponseAsync<T>(
            HttpResponseMessage csvImport,
            string requestMessage,
            string cacheMessage)
            where T : class
        {
            var content = await csvImport.Content.ReadAsStringAsync();

            T result;
            try
            {
                result = JsonConvert.DeserializeObject<T>(content);
            }
            catch (Exception e)
            {
                // Parse failures are rethrown as QuasaniaException carrying the request text, so
                // callers see which endpoint produced the bad body.
                throw new QuasaniaException($"Error while loading response from '{requestMessage}' - {e.Message}",
                    new QuasaniaError
                    {
                        RequestMessage = requestMessage,
                        Message = e.Message
                    });
            }

            // A body of literal null deserializes without error but yields null; it is rejected
            // here so callers never receive a null result from the JSON path.
            if (result == null)
            {
                throw new Exception(DataProvidersConstants.ErrorHandleResponseAsyncCannotDeserializeTheResponse);
            }

            // Results are stored whenever a cache exists, even when the endpoint had UseCache off.
            // Removing the old entry first makes the new result replace any earlier one under the
            // same key.
            if (_caching)
            {
                if (_apiCache.Contains(cacheMessage))
                {
                    _apiCache.Remove(cacheMessage);
                }

                _apiCache.Add(result, cacheMessage, _cacheTime);
            }
            return result;
        }
        /// <summary>
        /// Failures here are recorded in CandlesResponse.Error with Result false instead of being
        /// thrown. For any T other than CandlesResponse, the final "as T" returns null.
        /// </summary>
        private async Task<T> HandleRawResponseAsync<T>(
            HttpResponseMessage raw,
            string message,
            string cacheMessage,
            object[] args = null)
            where T : class
        {
            // GetTempFileName creates an empty file for each path; the finally block deletes both.
            var zipPath = Path.GetTempFileName();
            var outputDir = Path.GetTempFileName();

            var response = new CandlesResponse();

            try
            {
                if (typeof(T) == typeof(CandlesResponse))
                {
                    // args[0] must be a string folder path; a missing or non-string first argument
                    // yields the "Missing download path" result.
                    if (args != null && args[0] is string downloadPath)
                    {
                        if (!Directory.Exists(downloadPath))
                        {
                            Directory.CreateDirectory(downloadPath);
                        }

                        // These using declarations end at the close of this if block, so the
                        // streams are closed before the finally block deletes the temporary file.
                        using var zipFs = new FileStream(zipPath, FileMode.Create);
                        await raw.Content.CopyToAsync(zipFs);

                        // The archive is read back through the same stream it was just written to.
                        using var zip = new ZipArchive(zipFs, ZipArchiveMode.Read);
                        // MinDate and MaxDate are entry names compared as strings, so entries
                        // a.csv, c.csv and b.csv give "a.csv" and "c.csv". An empty archive gives
                        // null for both and still reports Result true.
                        List<string> sortList = zip.Entries.Select(f => f.Name).OrderBy(x => x).ToList();
                        response.MinDate = sortList.Min(x => x);
                        response.MaxDate = sortList.Max(x => x);

                        foreach (var entry in zip.Entries)
                        {
                            using var zipStream = entry.Open();
                            // entry.Name drops any folder part, and File.Create overwrites, so two
                            // entries with the same file name in different folders leave only the
                            // last one extracted.
                            using var outputFileStrem = File.Create(Path.Combine(downloadPath, entry.Name));
                            zipStream.CopyTo(outputFileStrem);
                        }

                        response.Result = true;
                    }
                    else
                    {
                        response.Result = false;
                        response.Error = "Missing download path paramiter";
                    }
                }
                else
                {
                    response.Result = false;
                    response.Error = "Response was not of type candle";
                }

            }
            catch (Exception e)
            {
                response.Result = false;
                response.Error = e.Message;
            }
            finally
            {
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }

                if (File.Exists(outputDir))
                {
                    File.Delete(outputDir);
                }
            }

            return response as T;
        }
        #endregion

        #region Private
        /// <summary>
        /// Maps an HTTP status to an exception type, using the first matching arm.
        /// </summary>
        private QuasaniaException QuasaniaApiExceptionFactory(HttpStatusCode statusCode, QuasaniaError error)
        {
            switch ((int)statusCode)
            {
                // 408 must come before the 4xx range, or timeouts would become bad-request
                // exceptions.
                case 408:
                    return new QuasaniaTimeoutException(error);

                // For example 404 and 429 both map to QuasaniaBadRequestException.
                case >= 400 and <= 499:
                    return new QuasaniaBadRequestException(error);

                // Reached only for codes below 400, such as a 200 reply with an unsupported
                // response type.
                case < 500:
                    return new QuasaniaException(DataProvidersConstants.ErrorQuasaniaApiExceptionFactoryRequestReturnError, error);

                // 500 and above, e.g. 503, map to QuasaniaServerException.
                default:
                    return new QuasaniaServerException(error);
            }
        }

        /// <summary>
        /// Returns whether the key is present and sets response from Get&lt;T&gt;; callers reach
        /// this only when _caching is true.
        /// </summary>
        private bool TryGetCachedResponse<T>(string key, out T response)
            where T : class
        {
            response = default;
            var inCache = _apiCache.Contains(key);
            T result = inCache ? _apiCache.Get<T>(key) : default;
            response = result;
            return inCache;
        }

        /// <summary>
        /// Decompresses a gzip file into a new file, replacing any existing target. The streams are
        /// disposed in reverse order, so the gzip stream flushes before the files close.
        /// </summary>
        private static void DecompressGZipFile(string filePathToDecompress, string decompressedFilePath)
        {
            using var sourceStream = new FileStream(filePathToDecompress, FileMode.Open);
            using var targetStream = File.Create(decompressedFilePath);
            using var unzipper = new GZipStream(sourceStream, CompressionMode.Decompress);
            unzipper.CopyTo(targetStream);
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// For get request
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="receiveWindow"></param>
        /// <param name="responseType">Json, csv, raw</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task<T> ProcessGetRequest<T>(
            EndpointData endpoint,
            int receiveWindow = 5000,
            string responseType = "json",
            object[] args = null)
            where T : class
        {
            // The key combines the type name with the full absolute URI, query included. The same
            // URI fetched as two result types gives two entries, and different query values give
            // different entries.
            var cacheMessage = typeof(T).Name + DataProvidersConstants.CacheMessageForUri + endpoint.Uri.AbsoluteUri;

            // we only cache if the caller wants it
            if (_caching && endpoint.UseCache && TryGetCachedResponse(cacheMessage, out T apiResult))
            {
                return apiResult;
            }

            HttpResponseMessage response;
            try
            {
                // ApiKey, Token, None and Private endpoints are all sent unsigned; only Signed
                // adds the key pair, the URI query and receiveWindow.
                switch (endpoint.SecurityType)
                {
                    case EndpointSecurityType.ApiKey:
                    case EndpointSecurityType.Token:
                    case EndpointSecurityType.None:
                    case EndpointSecurityType.Private:
                        response = await _requestClient.GetRequest(endpoint.Uri);
                        break;

                    case EndpointSecurityType.Signed:
                        response = await _requestClient.SignedGetRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                var error = new QuasaniaError
                {
                    RequestMessage = endpoint.ToString(),
                    Message = ex.Message
                };

                throw QuasaniaApiExceptionFactory(HttpStatusCode.BadRequest, error);
            }

            return await HandleResponseAsync<T>(response, endpoint.ToString(), cacheMessage, responseType, args);
        }

        /// <summary>
        /// For delete request
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="receiveWindow"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task<T> ProcessDeleteRequest<T>(
            EndpointData endpoint,
            int receiveWindow = 5000,
            object[] args = null)
            where T : class
        {
            // Unlike GET, sending is not wrapped in a try, so client exceptions reach the caller
            // as they are; the reply is always handled as JSON.
            var cacheMessage = typeof(T).Name + DataProvidersConstants.CacheMessageForUri + endpoint.Uri.AbsoluteUri;

            if (_caching && endpoint.UseCache && TryGetCachedResponse(cacheMessage, out T apiResult))
            {
                return apiResult;
            }

            HttpResponseMessage response;
            // Only ApiKey and Signed endpoints can be deleted; every other security type throws
            // ArgumentOutOfRangeException.
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.ApiKey:
                    response = await _requestClient.DeleteRequest(endpoint.Uri);
                    break;

                case EndpointSecurityType.Signed:
                    response = await _requestClient.SignedDeleteRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return await HandleResponseAsync<T>(response, endpoint.ToString(), cacheMessage, "json", null);
        }

        /// <summary>
        /// For post request
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="receiveWindow"></param>
        /// <param name="args"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public async Task<T> ProcessPostRequest<T>(
            EndpointData endpoint,
            int receiveWindow = 5000,
            HttpContent content = null,
            object[] args = null)
            where T : class
        {
            var cacheMessage = typeof(T).Name + DataProvidersConstants.CacheMessageForUri + endpoint.Uri.AbsoluteUri;

            if (_caching && endpoint.UseCache && TryGetCachedResponse(cacheMessage, out T apiResult))
            {
                return apiResult;
            }

            HttpResponseMessage response;
            // None and any type not listed below throw. Only ApiKey and Token requests carry the
            // content argument; the signed call sends the URI query, keys and receiveWindow.
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                    throw new ArgumentOutOfRangeException();

                case EndpointSecurityType.ApiKey:
                case EndpointSecurityType.Token:
                    response = await _requestClient.PostRequest(endpoint.Uri, content);
                    break;

                case EndpointSecurityType.Signed:
                    response = await _requestClient.SignedPostRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return await HandleResponseAsync<T>(response, endpoint.ToString(), cacheMessage, "json", null);
        }

        /// <summary>
        /// For put request
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="content"></param>
        /// <param name="receiveWindow"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task<T> ProcessPutRequest<T>(
            EndpointData endpoint,
            HttpContent content = null,
            int receiveWindow = 5000,
            object[] args = null)
            where T : class
        {
            var cacheMessage = typeof(T).Name + DataProvidersConstants.CacheMessageForUri + endpoint.Uri.AbsoluteUri;

            if (_caching && endpoint.UseCache && TryGetCachedResponse(cacheMessage, out T apiResult))
            {
                return apiResult;
            }

            HttpResponseMessage response;
            // Only ApiKey endpoints are accepted, and PutRequest receives just the URI.
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.Signed:
                    throw new ArgumentOutOfRangeException();

                case EndpointSecurityType.ApiKey:
                    response = await _requestClient.PutRequest(endpoint.Uri);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return await HandleResponseAsync<T>(response, endpoint.ToString(), cacheMessage, "json", null);
        }

        /// <summary>
        /// Must be assigned before any Process method is called; a new value is used by all later
        /// requests.
        /// </summary>
        public RequestClient RequestClient { get => _requestClient; set => _requestClient = value; }

        /// <summary>
        /// Because the method is async, the NotSupportedException is stored in the returned task
        /// and surfaces when the caller awaits it.
        /// </summary>
        public async Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
        {
            throw new NotSupportedException("ProcessPatchRequest is not supported");
        }
        #endregion
    }
}
