using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// The account's profit changed: realized and unrealized totals.
    /// </summary>
    public class AccountChangedResponse : IResponse
    {
        public double? Realized { get; set; }
        public double? Unrealized { get; set; }
    }
}
