/*
 * Lists order states; only the first nine carry a Description, which EnumHelper.Description
 * returns as display text, while the others display their own names.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    /// <summary>
    /// Where an order is in its life, from submission to fill or cancel.
    /// </summary>
    public enum OrderState
    {
        [Description("Unknown")]
        Unknown,

        [Description("Submitted")]
        Submitted,

        [Description("Working")]
        Working,

        [Description("Partially filled")]
        PartiallyFilled,

        [Description("Filled")]
        Filled,

        [Description("Cancelled")]
        Cancelled,

        [Description("Rejected")]
        Rejected,

        [Description("Pending new")]
        PendingNew,

        [Description("Pending cancel")]
        PendingCancel,

        /// <summary>
        /// From here on no Description exists, so PartFilled displays as "PartFilled", not
        /// "Partially filled".
        /// </summary>
        None,
        New,
        Open,
        Active,
        Pending,
        PendingSubmit,
        Placed,
        Processing,
        Triggered,
        Execute,
        Executed,
        PartFilled,
        /// <summary>
        /// UNKNOWN differs from Unknown (0) only in case; they are separate values.
        /// </summary>
        UNKNOWN,
        SUBMITTED,
        PENDING,
        PARTIAL,
        FILLED
    }
}
