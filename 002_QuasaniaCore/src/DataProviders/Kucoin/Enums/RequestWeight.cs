namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    /// <summary>
    /// Request weights, passed in the processor's receive-window slot; the processor does not
    /// read them.
    /// </summary>
    public static class RequestWeight
    {
        public const int None = 0;
    }
}
