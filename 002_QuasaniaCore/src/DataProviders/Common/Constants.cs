namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Names and values the provider clients share: instrument type codes, response types and
    /// the headers of signed REST requests.
    /// </summary>
    public static class Constants
    {
        #region Instrument types

        public const string SPOT = Quasania.Model.Const.InstrumentType.SPOT;
        public const string FUTURE = Quasania.Model.Const.InstrumentType.FUTURE;
        public const string FUTURES = "FUTURES";
        public const string STOCK = "STOCK";

        #endregion

        #region Signed request headers

        public const string HeaderKeyApiKey = "X-BAPI-API-KEY";
        public const string HeaderKeySign = "X-BAPI-SIGN";
        public const string HeaderKeyTimestamp = "X-BAPI-TIMESTAMP";
        public const string HeaderKeyRecvWindow = "X-BAPI-RECV-WINDOW";

        #endregion

        public const string JsonMedia = "application/json";

        /// <summary>
        /// The TLS version the exchanges' websockets are opened with.
        /// </summary>
        public static System.Security.Authentication.SslProtocols GetSecureProtocol()
        {
            return System.Security.Authentication.SslProtocols.Tls12;
        }

        /// <summary>
        /// The formats an API processor reads an answer in.
        /// </summary>
        public static class ResponseTypes
        {
            public const string Json = "json";
            public const string Csv = "csv";
        }
    }
}
