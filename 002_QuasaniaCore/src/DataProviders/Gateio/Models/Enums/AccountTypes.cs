using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.GateIo.Models.Enums
{
    /// <summary>The client's sub-accounts by kind, under the names the client creates them with.</summary>
    public static class AccountTypes
    {
        public const string Spot = Constants.SpotAccountVersion2;
        public const string Futures = Constants.FuturesAccountVersion2;
    }
}
