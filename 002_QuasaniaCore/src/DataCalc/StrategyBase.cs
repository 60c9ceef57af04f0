using System.Collections.Generic;
using System.Xml.Serialization;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// A strategy: a script that submits orders, is told of their updates and fills, and keeps
    /// its position and closed trades.
    /// </summary>
    public class StrategyBase : ScriptBase
    {
        private OrderSimulator _orderSimulator;

        public StrategyBase()
        {
            _orderSimulator = new OrderSimulator(this);
        }

        /// <summary>
        /// The data series the strategy runs on, as chosen in its settings.
        /// </summary>
        public DataSeriesParams DataSeriesSeriesParams { get; set; }

        /// <summary>
        /// The strategy's position; Flat until the first fill. It already reflects a fill when
        /// OnOrderUpdate and OnExecutionUpdate are called for it.
        /// </summary>
        [XmlIgnore]
        public Position LastPosition { get; } = new Position { MarketPosition = MarketPosition.Flat };

        /// <summary>
        /// Every order the strategy submitted, in order.
        /// </summary>
        [XmlIgnore]
        public List<Order> Orders => _orderSimulator.Orders;

        /// <summary>
        /// Closed trades, in the order they closed.
        /// </summary>
        [XmlIgnore]
        public List<ITrade> Trades => _orderSimulator.Trades;

        internal OrderSimulator OrderSimulator => _orderSimulator;

        /// <summary>
        /// A new run starts flat, with no orders or trades.
        /// </summary>
        internal override void ResetRun()
        {
            base.ResetRun();
            _orderSimulator = new OrderSimulator(this);
            LastPosition.MarketPosition = MarketPosition.Flat;
            LastPosition.Quantity = 0;
            LastPosition.AverageEntryPrice = 0;
        }

        /// <summary>
        /// Called when an order changes state (filled, cancelled, rejected).
        /// </summary>
        public virtual void OnOrderUpdate(Order order)
        {
        }

        /// <summary>
        /// Called for each fill, after OnOrderUpdate.
        /// </summary>
        public virtual void OnExecutionUpdate(Order order)
        {
        }

        /// <summary>
        /// Submits an order on data series Element (0 is the primary one). It can fill from the
        /// next bar on: a market order at that bar's open, a limit order once the price reaches
        /// limitPrice, a stop order once it reaches stopPrice. Sell, BuyToCover, CloseLong and CloseShort only close the
        /// position. Orders sharing a non-empty signalName are one OCO group: a fill of one cancels
        /// the others. dataSource and tradingOptions are for live trading through a connection; a
        /// backtest does not use them. Returns null for a quantity of 0 or less.
        /// </summary>
        public Order SubmitOrder(int Element, OrderAction orderAction, OrderType orderType, double quantity, double limitPrice, double stopPrice,
                                 string signalName, string orderName, ISeries<double> dataSource = null, QntType qntType = QntType.Contract,
                                 ITradingOptions tradingOptions = null)
        {
            return _orderSimulator.Submit(Element, orderAction, orderType, quantity, limitPrice, stopPrice, signalName, orderName, qntType);
        }

        /// <summary>
        /// Cancels a working order; with sendUpdate OnOrderUpdate is called for the cancellation.
        /// An order that is no longer working is left as it is.
        /// </summary>
        public void CancelOrder(Order order, bool sendUpdate = true)
        {
            _orderSimulator.Cancel(order, sendUpdate);
        }
    }
}
