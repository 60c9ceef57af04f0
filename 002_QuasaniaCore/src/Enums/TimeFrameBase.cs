/*
 * Time frame basis, either Days or a custom range; Days is 0, the default.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum TimeFrameBase
    {
        [Description("Days")]
        Days,

        [Description("Custom Range")]
        CustomRange,
    }
}
