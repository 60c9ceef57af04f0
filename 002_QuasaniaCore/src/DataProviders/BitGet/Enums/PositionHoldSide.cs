namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Side of a futures position ("long", "short").
    /// </summary>
    public enum PositionHoldSide
    {
        Long,
        Short
    }
}
