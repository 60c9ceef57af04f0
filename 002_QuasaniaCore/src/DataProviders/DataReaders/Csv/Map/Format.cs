namespace Quasania.Core.DataProviders.DataReaders.Csv.Map
{
    /// <summary>
    /// Date formats of the candle CSV columns: DateTime1 with fractional seconds (event times),
    /// DateTime2 to the whole second (bar times).
    /// </summary>
    public static class Format
    {
        public const string DateTime1 = "yyyy-MM-dd HH:mm:ss.fffffff";

        public const string DateTime2 = "yyyy-MM-dd HH:mm:ss";
    }
}
