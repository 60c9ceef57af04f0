using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// OKX's list reply: the shared envelope, whose error text OKX sends as "msg" (as OkxError reads
/// it), kept in Message.
/// </summary>
public class BaseCollectionResponse<T> : Quasania.Core.DataProviders.BaseCollectionResponse<T>
    where T : class
{
    [JsonProperty("msg")]
    private string Msg
    {
        set => Message = value;
    }
}
