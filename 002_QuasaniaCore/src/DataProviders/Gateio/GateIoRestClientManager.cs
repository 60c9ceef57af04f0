namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>
    /// The REST calls the client routes its account, order and leverage queries through, one
    /// strategy per query.
    /// </summary>
    public class GateIoRestClientManager
    {
        public IGetServerTimeMethodStrategy GetServerTimeMethodStrategy { get; set; }

        public IGetSpotPriceTriggeredOrdersMethodStrategy GetSpotPriceTriggeredOrders { get; set; }

        public IGetFutureOrdersMethodStrategy GetFutureOrdersMethodStrategy { get; set; }

        public IGetFuturePriceTriggeredOrdersMethodStrategy GetFuturePriceTriggeredOrders { get; set; }

        public IGetPositionsMethodStrategy GetPositionsMethodStrategy { get; set; }

        public IGetLeverageMethodStrategy GetLeverageMethodStrategy { get; set; }

        public IChangeInitialLeverageMethodStrategy ChangeInitialLeverageMethodStrategy { get; set; }
    }
}
