/*
 * A candle field to pick; Unset is 0, so a default value selects none.
 */
namespace Quasania.Core.Enums
{
    public enum CandleProperty
    {
        Unset,
        Open,
        High,
        Low,
        Close,
        DateTime,
        Volume
    }
}
