namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Texts of the data server's processor: its error messages and the separator of its cache
    /// keys (reply type, separator, address).
    /// </summary>
    public static class DataProvidersConstants
    {
        public const string CacheMessageForUri = "|";

        public const string ErrorHandleResponseAsyncCannotDeserializeTheResponse = "Cannot deserialize the response";

        public const string ErrorHandleResponseAsyncCannotDeserializeTheResponseDuringErrorHandling = "Cannot deserialize the error response";

        public const string ErrorQuasaniaApiExceptionFactoryRequestReturnError = "The request returned an error";
    }
}
