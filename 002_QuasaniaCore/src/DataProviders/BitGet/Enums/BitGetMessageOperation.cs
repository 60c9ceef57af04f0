namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// The op of a request sent on a stream.
    /// </summary>
    public static class BitGetMessageOperation
    {
        public const string SUBSCRIBE = "subscribe";
        public const string LOGIN = "login";
    }
}
