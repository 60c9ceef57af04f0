namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    /// <summary>
    /// The API version of a request, passed in the processor's receive-window slot; the processor
    /// does not read it.
    /// </summary>
    public enum KucoinAPIVersion
    {
        Default
    }
}
