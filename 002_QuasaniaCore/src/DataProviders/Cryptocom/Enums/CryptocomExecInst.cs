namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// Execution instruction of a new order, sent by its name.
    /// </summary>
    public enum CryptocomExecInst
    {
        POST_ONLY,
        REDUCE_ONLY
    }
}
