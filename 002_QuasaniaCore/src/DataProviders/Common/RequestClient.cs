/*
 * Settings methods fill one shared header dictionary and two switches, the offset and rate
 * limiting. Each request, plain or signed, goes through Send. Send waits at the rate gate when
 * limiting is on, copies the client headers and then lays per-request headers over them. Signed
 * calls build their per-request headers from one fresh GetTimestamp value and Sign. Settings are
 * read at send time, so changing them affects later requests only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The REST transport of the clients: plain requests with the headers a client set once (API
    /// key, receive window, reference), signed requests (HMAC-SHA256 over timestamp, key, receive
    /// window and query, sent with the X-BAPI headers), a timestamp offset to the server clock and
    /// optional rate limiting.
    /// </summary>
    public class RequestClient
    {
        #region Fields

        /// <summary>Requests allowed per rate window while rate limiting is on.</summary>
        public const int RequestsPerWindow = 10;

        /// <summary>
        /// With RequestsPerWindow at 10, at most 10 sends start within any one-second span.
        /// </summary>
        public static readonly TimeSpan RateWindow = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Used for every send; this class never disposes it.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Keyed by header name, so setting the same name again replaces its value rather than
        /// adding a second one.
        /// </summary>
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        /// <summary>
        /// Start times of recent sends, oldest at the front; read and changed only while _rateLock
        /// is held.
        /// </summary>
        private readonly Queue<DateTime> _sentTimes = new Queue<DateTime>();
        /// <summary>
        /// A one-slot gate, so concurrent sends check and update _sentTimes one at a time.
        /// </summary>
        private readonly SemaphoreSlim _rateLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Added to the local UTC clock in GetTimestamp; if the server runs 250 ms ahead, an offset
        /// of +250 ms aligns them.
        /// </summary>
        private TimeSpan _timestampOffset;
        private bool _rateLimiting;

        #endregion

        /// <summary>
        /// Creates its own HttpClient.
        /// </summary>
        public RequestClient()
            : this(new HttpClient())
        {
        }

        public RequestClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        #region Settings

        /// <summary>Sends the key under the given header with every request.</summary>
        public void SetAPIKey(string header, string value)
        {
            _headers[header] = value;
        }

        /// <summary>
        /// Stored as invariant text, so 5000 becomes "5000".
        /// </summary>
        public void SetRecWindow(string header, int receiveWindow)
        {
            _headers[header] = receiveWindow.ToString(CultureInfo.InvariantCulture);
        }

        public void SetReference(string header, string reference)
        {
            // A null or empty reference removes the header, so later requests stop sending it.
            if (string.IsNullOrEmpty(reference))
            {
                _headers.Remove(header);
                return;
            }
            _headers[header] = reference;
        }

        public void SetTimestampOffset(TimeSpan offset)
        {
            _timestampOffset = offset;
        }

        public void SetRateLimiting(bool enabled)
        {
            _rateLimiting = enabled;
        }

        #endregion

        #region Plain requests

        /// <summary>
        /// Plain requests add no signature: only the client headers plus any given headers are
        /// sent.
        /// </summary>
        public Task<HttpResponseMessage> GetRequest(Uri uri, Dictionary<string, string> headers = null)
        {
            return Send(HttpMethod.Get, uri, null, headers);
        }

        public Task<HttpResponseMessage> DeleteRequest(Uri uri, Dictionary<string, string> headers = null)
        {
            return Send(HttpMethod.Delete, uri, null, headers);
        }

        public Task<HttpResponseMessage> PostRequest(Uri uri, HttpContent content = null, Dictionary<string, string> headers = null)
        {
            return Send(HttpMethod.Post, uri, content, headers);
        }

        public Task<HttpResponseMessage> PutRequest(Uri uri, HttpContent content = null, Dictionary<string, string> headers = null)
        {
            return Send(HttpMethod.Put, uri, content, headers);
        }

        /// <summary>
        /// Unlike PostRequest and PutRequest, this method takes headers before content.
        /// </summary>
        public Task<HttpResponseMessage> PatchRequest(Uri uri, Dictionary<string, string> headers = null, HttpContent content = null)
        {
            return Send(HttpMethod.Patch, uri, content, headers);
        }

        #endregion

        #region Signed requests

        /// <summary>
        /// The query is only used in the signature. It is not appended to uri here, and signed
        /// requests send no body.
        /// </summary>
        public Task<HttpResponseMessage> SignedGetRequest(Uri uri, string apiKey, string secretKey, string query, int receiveWindow = 5000)
        {
            return Send(HttpMethod.Get, uri, null, SignHeaders(apiKey, secretKey, query, receiveWindow));
        }

        public Task<HttpResponseMessage> SignedDeleteRequest(Uri uri, string apiKey, string secretKey, string query, int receiveWindow = 5000)
        {
            return Send(HttpMethod.Delete, uri, null, SignHeaders(apiKey, secretKey, query, receiveWindow));
        }

        public Task<HttpResponseMessage> SignedPostRequest(Uri uri, string apiKey, string secretKey, string query, int receiveWindow = 5000)
        {
            return Send(HttpMethod.Post, uri, null, SignHeaders(apiKey, secretKey, query, receiveWindow));
        }

        public Task<HttpResponseMessage> SignedPutRequest(Uri uri, string apiKey, string secretKey, string query, int receiveWindow = 5000)
        {
            return Send(HttpMethod.Put, uri, null, SignHeaders(apiKey, secretKey, query, receiveWindow));
        }

        /// <summary>
        /// Milliseconds since the Unix epoch on the server's clock (local clock plus offset).
        /// </summary>
        public long GetTimestamp()
        {
            // If the local clock reads T ms and the offset is -300 ms, the result is T - 300.
            return (DateTimeOffset.UtcNow + _timestampOffset).ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Lower-case hex HMAC-SHA256 of timestamp + API key + receive window + query (without its
        /// leading '?').
        /// </summary>
        public static string Sign(string secretKey, long timestamp, string apiKey, int receiveWindow, string query)
        {
            // With timestamp 1000, key "k", window 5000 and query "?a=1", the payload is
            // "1000k5000a=1". A null query counts as empty, and a null secret gives an empty HMAC
            // key.
            var payload = timestamp.ToString(CultureInfo.InvariantCulture) + apiKey
                          + receiveWindow.ToString(CultureInfo.InvariantCulture) + (query ?? string.Empty).TrimStart('?');
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey ?? string.Empty));
            // Convert.ToHexString yields upper-case digits, so the result is lowered.
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))).ToLowerInvariant();
        }

        private Dictionary<string, string> SignHeaders(string apiKey, string secretKey, string query, int receiveWindow)
        {
            // One timestamp feeds both the header and the signature, so the two always match.
            var timestamp = GetTimestamp();
            return new Dictionary<string, string>
            {
                { Constants.HeaderKeyApiKey, apiKey },
                { Constants.HeaderKeyTimestamp, timestamp.ToString(CultureInfo.InvariantCulture) },
                { Constants.HeaderKeyRecvWindow, receiveWindow.ToString(CultureInfo.InvariantCulture) },
                { Constants.HeaderKeySign, Sign(secretKey, timestamp, apiKey, receiveWindow, query) }
            };
        }

        #endregion

        #region Sending

        private async Task<HttpResponseMessage> Send(HttpMethod method, Uri uri, HttpContent content, Dictionary<string, string> headers)
        {
            // Waiting happens before the message is built; a delayed request takes its headers,
            // and a signed one its timestamp, from before the wait.
            if (_rateLimiting)
            {
                await WaitForRateWindow().ConfigureAwait(false);
            }

            // Disposing the message also disposes the content passed in, so a caller cannot reuse
            // that content after the call.
            using var message = new HttpRequestMessage(method, uri) { Content = content };
            foreach (var header in _headers)
            {
                // TryAddWithoutValidation skips format checks; a name that belongs to content
                // headers is refused here without an error.
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (headers != null)
            {
                // Per-request headers win over the ones set once for the client; a content header
                // (Content-Type) goes with the body.
                foreach (var header in headers)
                {
                    // When there is no content, Content- headers are dropped.
                    if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        content?.Headers.Remove(header.Key);
                        content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        continue;
                    }
                    // Removing first makes the value replace the client's value instead of being
                    // appended to it.
                    message.Headers.Remove(header.Key);
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            // The response is returned undisposed; the caller owns it.
            return await _httpClient.SendAsync(message).ConfigureAwait(false);
        }

        /// <summary>
        /// Lets at most RequestsPerWindow requests start within any RateWindow; a further request
        /// waits until the oldest of them leaves the window.
        /// </summary>
        private async Task WaitForRateWindow()
        {
            await _rateLock.WaitAsync().ConfigureAwait(false);
            try
            {
                var now = DateTime.UtcNow;
                // Drops starts at least RateWindow old: at 1.2 s, an entry from 0.1 s goes and one
                // from 0.3 s stays.
                while (_sentTimes.Count > 0 && now - _sentTimes.Peek() >= RateWindow)
                {
                    _sentTimes.Dequeue();
                }
                if (_sentTimes.Count >= RequestsPerWindow)
                {
                    // With 10 starts kept and the oldest 700 ms ago, the wait is 300 ms.
                    // Dequeueing it leaves 9, so the new entry brings the count back to 10.
                    var wait = RateWindow - (now - _sentTimes.Dequeue());
                    if (wait > TimeSpan.Zero)
                    {
                        await Task.Delay(wait).ConfigureAwait(false);
                    }
                }
                // Taken after any delay, so the entry records the real start time.
                _sentTimes.Enqueue(DateTime.UtcNow);
            }
            finally
            {
                // Releasing in finally keeps an exception from leaving the gate closed for every
                // later request.
                _rateLock.Release();
            }
        }

        #endregion
    }
}
