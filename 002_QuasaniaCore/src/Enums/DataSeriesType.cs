using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Numbers don't follow declaration order. Minute is 0 and so the default; Tick is 6. Keep the
    /// explicit values when adding members.
    /// </summary>
    public enum DataSeriesType
    {
        [Description("Tick")]
        Tick = 6,

        [Description("Second")]
        Second = 5,

        [Description("Minute")]
        Minute = 0,

        [Description("Hour")]
        Hour = 1,

        [Description("Day")]
        Day = 2,

        [Description("Week")]
        Week = 3,

        [Description("Month")]
        Month = 4,
    }
}
