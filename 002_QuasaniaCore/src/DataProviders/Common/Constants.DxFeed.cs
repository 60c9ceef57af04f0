namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The dxFeed client's names: the exchange codes that choose a depth book's order source and
    /// the Nasdaq primary-book symbol suffix, and the feed's system properties.
    /// </summary>
    public static partial class Constants
    {
        #region dxFeed exchanges

        public const string GLOBEX = "GLOBEX";
        public const string NYSE_LIFFE = "NYSE_LIFFE";
        public const string CBOT = "CBOT";
        public const string CME = "CME";
        public const string NASDAQ = "NASDAQ";
        public const string Q = "Q";
        public const string BX = "BX";
        public const string PSX = "PSX";
        public const string ARCA = "ARCA";
        public const string TSE = "TSE";

        /// <summary>dxFeed's regional suffix of the Nasdaq book, appended to a Nasdaq symbol.</summary>
        public const string PRIMARY_BOOK = "&Q";

        #endregion

        #region dxFeed system properties

        /// <summary>
        /// The property names and values the client sets before its first endpoint; the tree does
        /// not state them, and the feed stand-in keeps them without use.
        /// </summary>
        public const string Protocol = "dxfeed.protocol";
        public const string PROTOCOL = "qtp";
        public const string PublishConnectionsOnMBean = "dxfeed.publishConnections";
        public const string True = "true";

        #endregion
    }
}
