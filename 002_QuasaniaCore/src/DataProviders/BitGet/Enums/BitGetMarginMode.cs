namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Margin mode of a futures account.
    /// </summary>
    public enum BitGetMarginMode
    {
        crossed,
        isolated
    }
}
