namespace Quasania.Core.DataProviders.Kucoin
{
    /// <summary>
    /// Values the KuCoin client shares between its depth subscriptions.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// The depth of the REST snapshot a new depth listener gets first, the levels of the
        /// snapshot book.
        /// </summary>
        public const int SnapshotLimit = 400;
    }
}
