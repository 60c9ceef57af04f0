namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The KuCoin client's names: its sub-accounts (the keys of the client's SubAccounts), the
    /// account types of its balance messages and the values of its book types.
    /// </summary>
    public static partial class Constants
    {
        /// <summary>Orders per page when the client pages through order lists.</summary>
        public const int DefaultPageSize = 500;

        public static class Kucoin
        {
            /// <summary>The side of a futures book change that is an ask.</summary>
            public const string Ask = "sell";

            public static class Subaccounts
            {
                public static class Spot
                {
                    public const string DataProviderID = "Spot";
                }

                public static class Margin
                {
                    public const string DataProviderID = "Margin";
                }

                public static class Futures
                {
                    public const string DataProviderID = "Future";
                }
            }

            /// <summary>Account types as the exchange names them in accounts and balance events.</summary>
            public static class AccountTypes
            {
                public const string Trade = "trade";
                public const string Margin = "margin";
            }

            public static class HeaderAttrs
            {
                public const string recWindow = HeaderKeyRecvWindow;
            }
        }
    }
}
