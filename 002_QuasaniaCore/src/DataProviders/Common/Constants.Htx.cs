namespace Quasania.Core.DataProviders.Common
{
    public static partial class Constants
    {
        #region Htx

        /// <summary>
        /// The HTX sub-accounts: spot (also the spot account's type, which the account map holds),
        /// cross margin and the USDT-margined futures account.
        /// </summary>
        public const string Cash = "spot";
        public const string SpotMargin = "cross-margin";
        public const string PositionsCategory = "futures";
        public const string SubAccountSpot = Cash;
        public const string SubAccountMarginCross = SpotMargin;
        public const string SubAccountFutureCross = PositionsCategory;

        /// <summary>The type of HTX's cross-margin account in its account list.</summary>
        public const string SubAccountCrossMargin = "super-margin";

        /// <summary>Balance types of HTX's account pushes that the spot handler skips.</summary>
        public const string AccountTypeFrozen = "frozen";
        public const string AccountTypeMargin = "loan";

        /// <summary>The state of an HTX spot symbol that trades.</summary>
        public const string SymbolOrderStateOnline = "online";

        #endregion
    }
}
