/*
 * Deserializes the exchange's reply to a WebSocket token request into the token, its validity and
 * the user id.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.BitStamp.Models.Response;

/// <summary>
/// https://www.bitstamp.net/websocket/v2/
/// </summary>
public class BitStampWebSocketTokenResponse
{
    [JsonProperty("token")]
    public string Token { get; set; }

    /// <summary>
    /// Lifetime of the token, in seconds.
    /// </summary>
    [JsonProperty("valid_sec")]
    public int ValidSec { get; set; }

    [JsonProperty("user_id")]
    public int UserId { get; set; }
}
