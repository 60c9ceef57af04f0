namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Reduce-only flag of a futures order; YES is 0 and NO 1, as the clients cast them.
    /// </summary>
    public enum BitGetReduceOnly
    {
        YES = 0,
        NO = 1
    }
}
