namespace Quasania.Model.Const
{
    /// <summary>
    /// The instrument types, as compared with an instrument's upper-cased Type.
    /// </summary>
    public static class InstrumentType
    {
        public const string SPOT = "SPOT";

        public const string FUTURE = "FUTURE";

        public const string MARGIN = "MARGIN";
    }
}
