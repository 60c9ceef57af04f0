namespace Quasania.Core.DataProviders.Kucoin.Enums
{
    /// <summary>
    /// The rate-limit group of a REST request, passed in the processor's receive-window slot;
    /// KuCoin has no receive window, so the processor does not read it.
    /// </summary>
    public enum RateLimiteTypeRest
    {
        Others
    }
}
