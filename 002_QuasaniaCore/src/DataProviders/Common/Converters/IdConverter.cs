namespace Quasania.Core.DataProviders.Common.Converters
{
    /// <summary>
    /// Marks the ids the terminal gives its own orders, so they can be told from ids given by
    /// the exchange or other programs.
    /// </summary>
    public static class IdConverter
    {
        public const string CLORDID = "QCL";
    }
}
