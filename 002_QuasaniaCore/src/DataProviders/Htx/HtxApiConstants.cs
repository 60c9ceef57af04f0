namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// Names and values of HTX's signature parameters (signature version 2, HMAC-SHA256).
/// </summary>
public static class HtxApiConstants
{
    public const string AccessKeyId = "AccessKeyId";
    public const string SignatureMethod = "SignatureMethod";
    public const string SignatureMethodHmac = "HmacSHA256";
    public const string SignatureVersion = "SignatureVersion";
    public const string SignatureVersionNumber = "2";
    public const string TimeStamp = "Timestamp";
    public const string TimeStampFormat = "yyyy-MM-ddTHH:mm:ss";
    public const string Signature = "Signature";
}
