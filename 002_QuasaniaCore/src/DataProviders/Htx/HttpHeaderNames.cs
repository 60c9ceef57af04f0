namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// The headers the client sets once on its request client. HTX signs in the query, so neither
/// is needed by the exchange; their names are not known from the tree: the key goes under HTX's
/// own name for it and the broker reference under the reference header of CommonClient.
/// </summary>
public static class HttpHeaderNames
{
    public const string ApiKey = HtxApiConstants.AccessKeyId;
    public const string HtxBrokersId = "Referer";
}
