/*
 * Sends HTTP requests for DxFeed endpoints through a settable RequestClient and turns the
 * responses into typed results. The GET, POST, PUT and DELETE methods build a cache key from the
 * result type name and the absolute URI. They return a cached object when both the processor and
 * the endpoint allow caching, and otherwise pick a plain or signed call by the endpoint's security
 * type. CreateResult then reads a successful body as JSON or as gzip-compressed CSV, or turns a
 * failed status into a QuasaniaException subtype through GetHandleException. RequestClient must be
 * set before any request, and SetCacheTime sets the lifetime used for cache entries added after
 * it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DataReaders.Csv;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.MapHeaders;
using Quasania.Core.DataProviders.DxFeed.Models;
using Quasania.Core.DataProviders.DxFeed.Models.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.DxFeed
{
  public class DxFeedAPIProcessor : IAPIProcessor
  {
    private readonly string _apiKey;
    private readonly string _secretKey;
    private readonly IAPICacheManager _cacheManager;
    /// <summary>
    /// True only when a cache manager was given to the constructor. The Process methods check it
    /// before GetCache, which calls _cacheManager without a null check.
    /// </summary>
    private readonly bool _useCache;
    /// <summary>
    /// Stays TimeSpan.Zero until SetCacheTime is called; ReadAsJson passes it to the cache manager
    /// with each new entry.
    /// </summary>
    private TimeSpan _cacheTime;

    /// <summary>
    /// Null until the RequestClient property is set; every request path dereferences it.
    /// </summary>
    private RequestClient _requestClient;

    /// <summary>
    /// A null apiCache leaves _cacheManager null and _useCache false, so no request ever reads from
    /// or writes to a cache.
    /// </summary>
    public DxFeedAPIProcessor(string apiKey, string secretKey, IAPICacheManager apiCache)
    {
      _apiKey = apiKey;
      _secretKey = secretKey;

      if (apiCache != null)
      {
        _cacheManager = apiCache;
        _useCache = true;
      }
    }


    public void SetCacheTime(TimeSpan time)
    {
      _cacheTime = time;
    }

    /// <summary>
    /// A successful status goes to the JSON or CSV reader; a failure, or a success with an unknown
    /// responseType, falls through to the error branches. For example, status 200 with responseType
    /// "xml" reaches unexpectedErr, and GetHandleException maps 200 to a plain "unexpected
    /// response" exception because it is below 400. The key is only used by the JSON reader for
    /// caching.
    /// </summary>
    private async Task<T> CreateResult<T>(HttpResponseMessage response, string requestMessage, string key, string responseType = Constants.ResponseTypes.Json) where T : class
    {
      if (response.IsSuccessStatusCode)
      {
        if (responseType == Constants.ResponseTypes.Json)
          return await ReadAsJson<T>(response, requestMessage, key);
        if (responseType == Constants.ResponseTypes.Csv)
          return await ReadAsCsv<T>(response, requestMessage, key);
      }

      HttpResponseMessage errorResponse = response;

      if (responseType == Constants.ResponseTypes.Json)
      {
        // The JSON error body must deserialize into QuasaniaError. If it gives null, a plain
        // QuasaniaException without details is thrown and the status code is not mapped.
        string errString = await errorResponse.Content.ReadAsStringAsync();
        QuasaniaError err = JsonConvert.DeserializeObject<QuasaniaError>(errString);
        if (err == null)
        {
          throw new QuasaniaException("could not deserialize error content", null);
        }

        err.RequestMessage = requestMessage;
        throw GetHandleException(response.StatusCode, err);
      }

      if (responseType == Constants.ResponseTypes.Csv)
      {
        // CSV error bodies are not read. Only 502 and 403 get their own messages, and every other
        // status gets a generic one, all mapped by status code.
        if (errorResponse.StatusCode == HttpStatusCode.BadGateway)
        {
          var err1 = new QuasaniaError { Message = "Bad gateway", RequestMessage = requestMessage };
          throw GetHandleException(response.StatusCode, err1);
        }

        if (errorResponse.StatusCode == HttpStatusCode.Forbidden)
        {
          var err1 = new QuasaniaError { Message = "You don`t have permissions for this endpoint", RequestMessage = requestMessage };
          throw GetHandleException(response.StatusCode, err1);
        }

        var err2 = new QuasaniaError { Message = "could not create result", RequestMessage = requestMessage };
        throw GetHandleException(response.StatusCode, err2);
      }

      var unexpectedErr = new QuasaniaError { RequestMessage = requestMessage, Message = $"Unexpected response type: {responseType}" };
      throw GetHandleException(response.StatusCode, unexpectedErr);
    }

    /// <summary>
    /// The body is saved to one temp file and gunzipped into a second, and then the CSV is parsed
    /// according to T. If T is neither InstrumentsResponse nor HistoricalDataResponse, result stays
    /// null and the "could not deserialize" exception is thrown after cleanup.
    /// </summary>
    private async Task<T> ReadAsCsv<T>(HttpResponseMessage response, string requestMessage, string key) where T : class
    {
      string tmpBin = Path.GetTempFileName();
      string tmpCsv = Path.GetTempFileName();
      T result = default(T);

      try
      {
        using (FileStream fs = new FileStream(tmpBin, FileMode.Create))
        {
          await response.Content.CopyToAsync(fs);
        }
        Decompress(tmpBin, tmpCsv);
        Type type = typeof(T);
        if (type == typeof(InstrumentsResponse))
        {
          InstrumentsResponse resp = new InstrumentsResponse
          {
            Instruments = new()
          };
          resp.Instruments.AddRange(Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.InstrumentsDataReader.Read(tmpCsv));
          result = resp as T;
        }
        else if (type == typeof(HistoricalDataResponse))
        {
          // Rows are read from the decompressed file with a comma separator.
          Candle[] candles = CsvDataReader<Candle, CandleMapHeader>.Read(tmpCsv, true, ",");

          // A single row whose Volume, Open, High, Low and Close are all empty counts as no data,
          // so the response gets an empty Candles list instead of one blank candle.
          if (candles.Length == 1)
          {
            if (!candles[0].Volume.HasValue)
            {
              if (!candles[0].Open.HasValue)
              {
                if (!candles[0].High.HasValue)
                {
                  if (!candles[0].Low.HasValue)
                  {
                    if (!candles[0].Close.HasValue)
                    {
                      candles = new Candle[] { };
                    }
                  }
                }
              }
            }
          }

          HistoricalDataResponse resp = new HistoricalDataResponse
          {
            Candles = new()
          };
          resp.Candles.AddRange(candles);
          result = resp as T;
        }
        
      }
      catch (Exception ex)
      {
        // Any failure while copying, decompressing or parsing is rewrapped with the original as
        // the inner exception. The finally block still removes both temp files.
        throw new Exception("Error during response deserialization: " + ex.Message, ex);
      }
      finally
      {
        if (File.Exists(tmpBin))
          File.Delete(tmpBin);

        if (File.Exists(tmpCsv))
          File.Delete(tmpCsv);
      }

      if (result == null)
      {
        throw new Exception($"could not deserialize content");
      }

      return result;
    }

    /// <summary>
    /// A body that fails to parse becomes a QuasaniaException that carries the request message. A
    /// body that parses to null, such as the literal "null", becomes a plain Exception instead.
    /// </summary>
    private async Task<T> ReadAsJson<T>(HttpResponseMessage response, string requestMessage, string key) where T : class
    {
      string json = await response.Content.ReadAsStringAsync();

      T result;
      try
      {
        result = JsonConvert.DeserializeObject<T>(json);
      }
      catch (Exception ex)
      {
        throw new QuasaniaException("could not deserialize content with message: " + requestMessage + "; with error: " + ex.Message, new QuasaniaError()
        {
          RequestMessage = requestMessage,
          Message = ex.Message
        });
      }

      if (result == null)
      {
        throw new Exception($"could not deserialize content");
      }

      if (_cacheManager != null)
      {
        // An existing entry is removed first, so Add always stores the fresh result with the
        // current _cacheTime.
        if (_cacheManager.Contains(key))
          _cacheManager.Remove(key);

        _cacheManager.Add(result, key, _cacheTime);
      }

      return result;
    }

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The input must be gzip data; otherwise GZipStream throws while copying, and ReadAsCsv wraps
    /// that error.
    /// </summary>
    private static void Decompress(string inputPath, string outputPath)
    {
      using (FileStream fileStreamIn = new FileStream(inputPath, FileMode.Open))
      using (FileStream fileStreamOut = File.Create(outputPath))
      using (GZipStream gzipStream = new GZipStream(fileStreamIn, CompressionMode.Decompress))
      {
        gzipStream.CopyTo(fileStreamOut);
      }
    }

    /// <summary>
    /// 408 is checked before the 400–499 range, which also contains it. For example, 408 gives a
    /// timeout exception, 404 a bad-request exception, 302 a generic "unexpected response", and 503
    /// a server exception.
    /// </summary>
    private QuasaniaException GetHandleException(HttpStatusCode statusCode, QuasaniaError err)
    {
      if (statusCode == HttpStatusCode.RequestTimeout)
        return new QuasaniaTimeoutException(err);

      int code = (int)statusCode;
      if (code is >= 400 and <= 499)
        return new QuasaniaBadRequestException(err);

      if (code < 500)
        return new QuasaniaException("unexpected response", err);

      return new QuasaniaServerException(err);
    }

    /// <summary>
    /// Contains decides the return value; result is the cached object when the key exists and null
    /// otherwise.
    /// </summary>
    private bool GetCache<T>(string key, out T result) where T : class
    {
      result = default(T);
      bool ok = _cacheManager.Contains(key);

      result = ok ? _cacheManager.Get<T>(key) : default;

      return ok;
    }

    /// <summary>
    /// Only GET lets the caller choose responseType, so only GET can return CSV-based results such
    /// as HistoricalDataResponse.
    /// </summary>
    public async Task<T> ProcessGetRequest<T>(EndpointData endpoint, int receiveWindow = 5000, string responseType = Constants.ResponseTypes.Json, object[] args = null) where T : class
    {


      // For example, T = InstrumentsResponse gives "InstrumentsResponse/" followed by the full URI
      // with its query. The same URI therefore caches separately for each result type.
      string cacheKey = typeof(T).Name + "/" + endpoint.Uri.AbsoluteUri;

      if (_useCache && endpoint.UseCache && GetCache(cacheKey, out T result))
      {
        return result;
      }

      HttpResponseMessage response;
      try
      {
        switch (endpoint.SecurityType)
        { 
          // None, Token, ApiKey and BasicAuth endpoints all go through the same unsigned GET here;
          // the feed's credential is the authorization header the client set on the request client.
          case EndpointSecurityType.None:
          case EndpointSecurityType.Token:
          case EndpointSecurityType.ApiKey:
          case EndpointSecurityType.BasicAuth:
            response = await RequestClient.GetRequest(endpoint.Uri);

            break;


          case EndpointSecurityType.Signed:
            // The signed call gets the credentials, the URI's query string and receiveWindow
            // alongside the URI.
            response = await RequestClient.SignedGetRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);

            

            break;


          default:
            throw new ArgumentOutOfRangeException();
        }

      }
      catch (QuasaniaException ex)
      {
        // A QuasaniaException from the request client is rewrapped as a plain Exception whose
        // message is the error detail. The original stays available as the inner exception.
        throw new Exception($"{ex.ErrorDetails?.Message ?? ex.Message}", ex);
      }
      catch (Exception ex)
      {
        QuasaniaError err = new QuasaniaError
        {
          RequestMessage = endpoint.ToString(),
          Message = $"{ex.Message}"
        };
        throw GetHandleException(HttpStatusCode.BadRequest, err);
      }

      try
      {
        T content = await CreateResult<T>(response, endpoint.ToString(), cacheKey, responseType);
        return content;
      }
      catch (QuasaniaException ex)
      {
        // Errors from CreateResult follow the same two rules as request failures: Quasania errors
        // become plain exceptions, and anything else becomes a bad-request exception.
        throw new Exception($"{ex.ErrorDetails?.Message ?? ex.Message}", ex);
      }
      catch (Exception ex)
      {
        QuasaniaError err = new QuasaniaError
        {
          RequestMessage = endpoint.ToString(),
          Message = $"{ex.Message}"
        };
        throw GetHandleException(HttpStatusCode.BadRequest, err);
      }

    }

    /// <summary>
    /// Only Signed and ApiKey endpoints are sent. Any other security type throws
    /// ArgumentOutOfRangeException before a request is made, and the body is read as JSON.
    /// </summary>
    public async Task<T> ProcessDeleteRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
    {


      string cacheKey = typeof(T).Name + "/" + endpoint.Uri.AbsoluteUri;

      if (_useCache && endpoint.UseCache && GetCache(cacheKey, out T result))
      {
        return result;
      }

      HttpResponseMessage response = endpoint.SecurityType switch
      {
        EndpointSecurityType.Signed => await RequestClient.SignedDeleteRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow),
        EndpointSecurityType.ApiKey => await RequestClient.DeleteRequest(endpoint.Uri),
        EndpointSecurityType.None => throw new ArgumentOutOfRangeException(),
        _ => throw new ArgumentOutOfRangeException()
      };

      T content = await CreateResult<T>(response, endpoint.ToString(), cacheKey);

      return content;
    }

    public async Task<T> ProcessPostRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {


      string cacheKey = typeof(T).Name + "/" + endpoint.Uri.AbsoluteUri;

      if (_useCache && endpoint.UseCache && GetCache(cacheKey, out T result))
      {
        return result;
      }

      // POST accepts only ApiKey, BasicAuth (the sign-in) and Signed endpoints. The response is
      // always read as JSON.
      HttpResponseMessage response = endpoint.SecurityType switch
      {
        EndpointSecurityType.ApiKey or EndpointSecurityType.BasicAuth => await RequestClient.PostRequest(endpoint.Uri, content),
        EndpointSecurityType.Signed => await RequestClient.SignedPostRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow),
        EndpointSecurityType.None => throw new ArgumentOutOfRangeException(),
        _ => throw new ArgumentOutOfRangeException()
      };

      T resContent = await CreateResult<T>(response, endpoint.ToString(), cacheKey);

      

      return resContent;
    }

    /// <summary>
    /// This overload sends no body and accepts only ApiKey endpoints. Signed and None throw before
    /// any request is made.
    /// </summary>
    public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, int receiveWindow = 5000, object[] args = null) where T : class
    {

      string cacheKey = typeof(T).Name + "/" + endpoint.Uri.AbsoluteUri;

      if (_useCache && endpoint.UseCache && GetCache(cacheKey, out T result))
      {
        return result;
      }

      HttpResponseMessage response = endpoint.SecurityType switch
      {
        EndpointSecurityType.ApiKey => await RequestClient.PutRequest(endpoint.Uri),
        EndpointSecurityType.None or EndpointSecurityType.Signed => throw new ArgumentOutOfRangeException(),
        _ => throw new ArgumentOutOfRangeException()
      };

      T content = await CreateResult<T>(response, endpoint.ToString(), cacheKey);


      return content;
    }

    /// <summary>
    /// Must be assigned before any Process method runs, because the request paths use it without a
    /// null check.
    /// </summary>
    public RequestClient RequestClient
    {
      get { return _requestClient; }
      set { _requestClient = value; }
    }

    /// <summary>
    /// Passing HttpContent as the second argument selects this overload over the one without
    /// content. Here Signed endpoints are also allowed, and the content is forwarded only on the
    /// ApiKey path.
    /// </summary>
    public async Task<T> ProcessPutRequest<T>(EndpointData endpoint, HttpContent content = null, int receiveWindow = 5000, object[] args = null) where T : class
    {


      string cacheKey = typeof(T).Name + "/" + endpoint.Uri.AbsoluteUri;

      if (_useCache && endpoint.UseCache && GetCache(cacheKey, out T result))
      {
        return result;
      }

      HttpResponseMessage response;

      switch (endpoint.SecurityType)
      {
        case EndpointSecurityType.None:
          throw new ArgumentOutOfRangeException();

        case EndpointSecurityType.Signed:
          response = await RequestClient.SignedPutRequest(endpoint.Uri, _apiKey, _secretKey, endpoint.Uri.Query, receiveWindow);
          break;

        case EndpointSecurityType.ApiKey:
          response = await RequestClient.PutRequest(endpoint.Uri, content);
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }


      T resContent = await CreateResult<T>(response, endpoint.ToString(), cacheKey);

      return resContent;
    }

    public async Task<T> ProcessPatchRequest<T>(EndpointData endpoint, int receiveWindow = 5000, HttpContent content = null, object[] args = null) where T : class
    {
      throw new NotImplementedException();
    }
  }
}
