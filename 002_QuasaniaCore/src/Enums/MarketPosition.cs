using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Long is 0, so an unset position reads Long, not Flat. LONG and SHORT are other names of
    /// Long and Short.
    /// </summary>
    public enum MarketPosition
    {
        [Description("Long")]
        Long,
        [Description("Short")]
        Short,
        [Description("Flat")]
        Flat,

        LONG = Long,
        SHORT = Short
    }
}
