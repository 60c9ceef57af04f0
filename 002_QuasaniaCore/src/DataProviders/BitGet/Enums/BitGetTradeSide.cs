namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Whether a futures order in hedge mode opens or closes a position.
    /// </summary>
    public enum BitGetTradeSide
    {
        open,
        close
    }
}
