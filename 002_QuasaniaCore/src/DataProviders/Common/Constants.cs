namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Names and values the provider clients share: instrument type codes, response types and
    /// the headers of signed REST requests.
    /// </summary>
    public static partial class Constants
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

        #region Gate

        public const string Category_spot = Quasania.Model.Const.InstrumentType.SPOT;
        public const string Category_futures = Quasania.Model.Const.InstrumentType.FUTURE;
        public const string Market_type_must = "Market type must be spot or futures: ";
        public const string Not_supported = " is not supported.";
        public const string Invalid_Instruments_Type = "Invalid instrument type: ";
        public const char DotChar = '.';

        /// <summary>The sub-accounts of a unified (version 2) exchange account.</summary>
        public const string MainAccountVersion2 = "Main";
        public const string SpotAccountVersion2 = "Spot";
        public const string FuturesAccountVersion2 = "Futures";

        /// <summary>Candles asked per request: Gate answers at most 1000 points per call.</summary>
        public const int Min_candles = 1000;

        /// <summary>The settle currency of the USDT-margined futures, as Gate's paths name it.</summary>
        public const string Settle = "usdt";

        /// <summary>The receive window passed with Gate's amend requests.</summary>
        public const int ResultKey = 5000;

        #endregion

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
