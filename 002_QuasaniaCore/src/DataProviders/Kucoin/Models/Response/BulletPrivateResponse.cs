/*
 * Wraps a code string and a data block carrying a token plus a list of instance servers; Data
 * stays null when the field is absent.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

public class BulletPrivateResponse
{
    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("data")]
    public BulletPrivateData Data { get; set; }
}

public class BulletPrivateData
{
    [JsonProperty("token")]
    public string Token { get; set; }

    [JsonProperty("instanceServers")]
    public List<InstanceServer> InstanceServers { get; set; }
}
