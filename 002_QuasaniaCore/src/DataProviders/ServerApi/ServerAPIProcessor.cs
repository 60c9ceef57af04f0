/*
 * Turns endpoint descriptions into HTTP calls through a RequestClient, and turns the replies into
 * typed results or QuasaniaException subtypes. Each Process method first builds a cache key from
 * the result type name and the absolute URI. It returns a cached object when both the processor
 * and the endpoint allow caching; otherwise it picks a plain or signed call from the endpoint's
 * security type. ReadResponse then sends successful replies either to JSON parsing, which
 * refreshes the cache entry, or to zip extraction into a folder, and maps failures to exceptions
 * through HandleException. The RequestClient property must be set before any request is sent, and
 * SetCacheTime sets the lifetime passed with each newly cached result.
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

namespace Quasania.Core.DataProviders.ServerApi;

public class ServerAPIProcessor : IAPIProcessor
{
    private readonly string apiKey;
    private readonly string secretKey;
    private readonly IAPICacheManager cache;
    /// <summary>
    /// True exactly when a cache was given to the constructor; FindItem relies on this, since cache
    /// stays null otherwise.
    /// </summary>
    private readonly bool useCache;
    /// <summary>
    /// Zero until SetCacheTime is called; ReadJson passes it to the cache with each entry it adds.
    /// </summary>
    private TimeSpan cacheTime;
    /// <summary>
    /// Null until the RequestClient property is assigned, and every request path calls through it.
    /// </summary>
    private RequestClient requestClient;
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// A null apiCache leaves caching off for the life of the object.
    /// </summary>
    public ServerAPIProcessor(string apiKey, string secretKey, IAPICacheManager apiCache)
    {
        this.apiKey = apiKey;
        this.secretKey = secretKey;
        if (apiCache != null)
        {
            cache = apiCache;
            useCache = true;
        }
    }

    public void SetCacheTime(TimeSpan time)
    {
        // Only later ReadJson calls see the new value.
        cacheTime = time;
    }

    /// <summary>
    /// Chooses by responseType and status. A 2xx JSON reply is parsed and cached, and a 2xx zip
    /// reply is extracted, except 204, which counts as a failure for zip. Failures throw: JSON
    /// error bodies are parsed, and zip failures get a fixed message. A responseType other than
    /// json or zip reaches the final throw whether or not the call succeeded; for example, a 200
    /// with "xml" goes to HandleException with 200, which yields a plain QuasaniaException.
    /// </summary>
    private async Task<y> ReadResponse<y>(HttpResponseMessage response, string endpoint, string cacheKey, string responseType = "json", object[] args = null) where y : class
    {
        if (response.IsSuccessStatusCode && !(responseType == "zip" && (int)response.StatusCode == 204))
        {
            if (responseType == "json")
            {
                return await ReadJson<y>(response, endpoint, cacheKey);
            }
            else if (responseType == "zip")
            {
                return await ReadZip<y>(response, endpoint, cacheKey, args);
            }
        }
        else
        {
            if (responseType == "json")
            {
                var temp = await response.Content.ReadAsStringAsync();
                // The error body is read as a QuasaniaError; a body that parses to null gives a
                // QuasaniaException with no error details.
                var demo = JsonConvert.DeserializeObject<QuasaniaError>(temp);
                if (demo == null)
                {
                    throw new QuasaniaException("Undefined error", null);
                }
                // Tags the parsed error with the endpoint text so the exception shows which call
                // failed.
                demo.RequestMessage = endpoint;
                throw HandleException(response.StatusCode, demo);
            }
            else if (responseType == "zip")
            {
                QuasaniaError quasaniaError;
                // A 204 is below 400, so HandleException returns the generic Unknown error
                // exception carrying this message.
                if ((int)response.StatusCode == 204)
                {
                    quasaniaError = new QuasaniaError { Message = "Data found but not in the right interval.Please try `hourly` interval.", RequestMessage = endpoint };
                    throw HandleException(response.StatusCode, quasaniaError);
                }
                quasaniaError = new QuasaniaError { Message = "Data not available.Please enter correct data inputs.", RequestMessage = endpoint };
                throw HandleException(response.StatusCode, quasaniaError);
            }
        }
        var error = new QuasaniaError { RequestMessage = endpoint, Message = $"Unsupported response type: {responseType}" };
        throw HandleException(response.StatusCode, error);
    }

    /// <summary>
    /// Deserializes the whole body as y. Parse errors become a QuasaniaException holding the parser
    /// message. A body that yields null, such as the literal null, throws before anything is
    /// cached.
    /// </summary>
    private async Task<y> ReadJson<y>(HttpResponseMessage response, string endpoint, string cacheKey) where y : class
    {
        var temp = await response.Content.ReadAsStringAsync();
        y rdata;
        try
        {
            rdata = JsonConvert.DeserializeObject<y>(temp);
        }
        catch (Exception e)
        {
            throw new QuasaniaException($"Error parsing response of service: {endpoint} with message:{e.Message} ", new QuasaniaError { RequestMessage = endpoint, Message = e.Message });
        }
        if (rdata == null)
        {
            throw new Exception("Error no cache");
        }
        // Removing before adding replaces any older entry under the same key, so the newest reply
        // wins.
        if (cache != null)
        {
            if (cache.Contains(cacheKey))
            {
                cache.Remove(cacheKey);
            }
            cache.Add(rdata, cacheKey, cacheTime);
        }
        return rdata;
    }

    /// <summary>
    /// Handles only CandlesResponse, whose args must start with a folder path string. The body is
    /// saved to a temp file and opened as a zip, and each entry is written to the folder under its
    /// own name, replacing any file of that name. Failures do not throw; they come back as Result
    /// false with Error set. Any other y gets null, since the CandlesResponse cannot be cast to it.
    /// Nothing here touches the cache.
    /// </summary>
    private async Task<y> ReadZip<y>(HttpResponseMessage response, string endpoint, string cacheKey, object[] args = null) where y : class
    {
        var tempFile = Path.GetTempFileName();
        var csvTmpFile = Path.GetTempFileName();
        var obj = new CandlesResponse();
        try
        {
            if (typeof(y) == typeof(CandlesResponse))
            {
                // A null args gives no folder, while an empty array throws here and ends in the
                // catch below.
                var folderPath = args != null ? args[0] as string : null;
                if (folderPath != null)
                {
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    using (var fl = new FileStream(tempFile, FileMode.Create))
                    {
                        // Copying leaves the stream at its end; ZipArchive in read mode seeks to
                        // the central directory itself, which a file stream allows.
                        await response.Content.CopyToAsync(fl);
                        using (var zip = new ZipArchive(fl, ZipArchiveMode.Read))
                        {
                            var fileNames = zip.Entries.Select(x => x.Name).OrderBy(x => x).ToList();

                            // Entry names are compared as strings, so names a.csv and c.csv give
                            // MinDate a.csv and MaxDate c.csv; an archive with no entries leaves
                            // both null.
                            obj.MinDate = fileNames.Min(x => x);
                            obj.MaxDate = fileNames.Max(x => x);

                            foreach (var entry in zip.Entries)
                            {
                                using (var zippedStream = entry.Open())
                                using (var csvOutFile = File.Create(Path.Combine(folderPath, entry.Name)))
                                    zippedStream.CopyTo(csvOutFile);
                            }
                        }
                    }
                    obj.Result = true;
                }
                else
                {
                    obj.Result = false;
                    obj.Error = "missing folder path, data zip";
                }
            }
            else
            {
                obj.Result = false;
                obj.Error = "Unsupported object, please use candles response";
            }
        }
        catch (Exception e)
        {
            obj.Result = false;
            obj.Error = e.Message;
        }
        finally
        {
            // Runs whether extraction succeeded or not, so both temp files are removed in either
            // case.
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
            if (File.Exists(csvTmpFile))
            {
                File.Delete(csvTmpFile);
            }
        }
        return obj as y;
    }

    /// <summary>
    /// Maps a status to an exception type. 408 gives a timeout exception, any other 4xx a bad
    /// request exception, anything below 400 a generic Unknown error exception, and 500 or above a
    /// server exception. For example, 404 lands in the bad request branch and 503 in the server
    /// branch.
    /// </summary>
    private QuasaniaException HandleException(HttpStatusCode code, QuasaniaError error)
    {
        if (code == HttpStatusCode.RequestTimeout)
        {
            return new QuasaniaTimeoutException(error);
        }
        if ((int)code >= 400 && (int)code <= 499)
        {
            return new QuasaniaBadRequestException(error);
        }
        if ((int)code < 500)
        {
            return new QuasaniaException("Unknown error", error);
        }
        return new QuasaniaServerException(error);
    }

    /// <summary>
    /// Reads the cache only when the key exists, so a miss returns false with rdata null. Callers
    /// reach it only when useCache is true, which keeps cache non-null.
    /// </summary>
    private bool FindItem<y>(string tag, out y rdata) where y : class
    {
        rdata = default(y);
        var exists = cache.Contains(tag);
        var obj = exists ? cache.Get<y>(tag) : default(y);
        rdata = obj;
        return exists;
    }

    public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = "json", object[] args = null) where T : class
    {
        // The key pairs the result type name with the absolute URI, query included, so the same
        // URI read as two different types is cached separately.
        var cacheKey = typeof(T).Name + "|" + endpoint.Uri.AbsoluteUri;
        // A hit skips the network entirely; caching needs both the processor flag and the endpoint
        // flag.
        if (useCache && endpoint.UseCache && FindItem<T>(cacheKey, out var rdata))
        {
            return rdata;
        }
        HttpResponseMessage response;
        try
        {
            switch (endpoint.SecurityType)
            {
                case EndpointSecurityType.None:
                case EndpointSecurityType.ApiKey:
                case EndpointSecurityType.Token:
                case EndpointSecurityType.Strong:
                case EndpointSecurityType.ConditionalStrong:
                    response = await requestClient.GetRequest(endpoint.Uri);
                    break;
                case EndpointSecurityType.Signed:
                    // Signed calls receive the stored keys, the URI query and receiveWindow.
                    response = await requestClient.SignedGetRequest(endpoint.Uri, apiKey, secretKey, endpoint.Uri.Query, receiveWindow);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
            // Transport failures and an unknown security type alike are reported as bad request
            // exceptions carrying the original message.
            var er = new QuasaniaError { RequestMessage = endpoint.ToString(), Message = e.Message };
            throw HandleException(HttpStatusCode.BadRequest, er);
        }
        return await ReadResponse<T>(response, endpoint.ToString(), cacheKey, responseType, args);
    }

    public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
    {
        var cacheKey = typeof(T).Name + "|" + endpoint.Uri.AbsoluteUri;
        if (useCache && endpoint.UseCache && FindItem<T>(cacheKey, out var rdata))
        {
            return rdata;
        }
        HttpResponseMessage response;
        // Only Signed and ApiKey endpoints can be deleted; any other type throws
        // ArgumentOutOfRangeException directly, without the wrapping done for GET.
        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.Signed:
                response = await requestClient.SignedDeleteRequest(endpoint.Uri, apiKey, secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
                response = await requestClient.DeleteRequest(endpoint.Uri);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return await ReadResponse<T>(response, endpoint.ToString(), cacheKey, "json", null);
    }

    public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        var cacheKey = typeof(T).Name + "|" + endpoint.Uri.AbsoluteUri;
        if (useCache && endpoint.UseCache && FindItem<T>(cacheKey, out var rdata))
        {
            return rdata;
        }
        HttpResponseMessage response ;
        // POST accepts Signed, ApiKey, Token and the terminal server's Strong and ConditionalStrong
        // (the key or token header the client set). The signed call does not send content, only
        // the signed query.
        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.Signed:
                response = await requestClient.SignedPostRequest(endpoint.Uri, apiKey, secretKey, endpoint.Uri.Query, receiveWindow);
                break;
            case EndpointSecurityType.ApiKey:
            case EndpointSecurityType.Token:
            case EndpointSecurityType.Strong:
            case EndpointSecurityType.ConditionalStrong:
                response = await requestClient.PostRequest(endpoint.Uri, content);
                break;
            case EndpointSecurityType.None:
            default:
                throw new ArgumentOutOfRangeException();
        }
       
        return await ReadResponse<T>(response, endpoint.ToString(), cacheKey, "json", null);
    }

    public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
    {
        var cacheKey = typeof(T).Name + "|" + endpoint.Uri.AbsoluteUri;
        if (useCache && endpoint.UseCache && FindItem<T>(cacheKey, out var rdata))
        {
            return rdata;
        }
        HttpResponseMessage response;
        // PUT is sent only for ApiKey endpoints; None, Signed and every other type throw.
        switch (endpoint.SecurityType)
        {
            case EndpointSecurityType.ApiKey:
                response = await requestClient.PutRequest(endpoint.Uri);
                break;
            case EndpointSecurityType.None:
            case EndpointSecurityType.Signed:
            default:
                throw new ArgumentOutOfRangeException();
        }
        // The defaults of ReadResponse apply, so the reply is read as JSON.
        return await ReadResponse<T>(response, endpoint.ToString(), cacheKey);
    }

    /// <summary>
    /// Setting it replaces the client used by all later requests from this processor.
    /// </summary>
    public RequestClient RequestClient
    {
        get { return requestClient; }
        set { requestClient = value; }
    }

    public Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
        // Returns an already faulted task, so awaiting it throws NotSupportedException instead of
        // the call itself throwing.
        return Task.FromException<T>(new NotSupportedException("implement"));
    }
}
