/*
 * Simulates order fills for one strategy on the bars of a backtest. Submit records each order
 * together with the bar it was submitted on. ProcessBar tries every waiting order from an earlier
 * bar against the current primary bar's open, high and low, and fills those it reaches in
 * submission order. Fill passes each fill to ApplyFill as a signed quantity, and ApplyFill moves
 * the one open position and has CloseTrade record the part that closes. Each change is reported
 * back through the strategy's OnOrderUpdate and OnExecutionUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// Fills a strategy's orders on the bars of a backtest, keeps its position and builds its
    /// closed trades.
    /// </summary>
    internal class OrderSimulator
    {
        private readonly StrategyBase _strategy;
        /// <summary>
        /// Orders still waiting, in submission order; an order leaves this list when it is filled
        /// or cancelled.
        /// </summary>
        private readonly List<WorkingOrder> _workingOrders = new List<WorkingOrder>();

        // The open position, signed: above 0 long, below 0 short.
        private double _position;
        /// <summary>
        /// Size-weighted entry price of the open position; it means something only while _position
        /// is not 0.
        /// </summary>
        private double _averagePrice;
        /// <summary>
        /// Entry time, bar and name come from the fill that opened the position; adding to the
        /// position leaves them as they are.
        /// </summary>
        private DateTime _entryTime;
        private int _entryBar;
        private string _entryName;
        /// <summary>
        /// Highest high and lowest low seen while the position is open. Both start at the entry
        /// fill price.
        /// </summary>
        private double _maxHigh;
        private double _minLow;

        public OrderSimulator(StrategyBase strategy)
        {
            _strategy = strategy;
        }

        /// <summary>
        /// Every order ever submitted. Filled and cancelled orders stay in this list.
        /// </summary>
        public List<Order> Orders { get; } = new List<Order>();

        public List<ITrade> Trades { get; } = new List<ITrade>();

        /// <summary>
        /// Assumes the context holds at least one bar series.
        /// </summary>
        private BarSeries PrimaryBars => _strategy.DataCalcContext.BarSeries[0];

        public Order Submit(int element, OrderAction orderAction, OrderType orderType, double quantity, double limitPrice, double stopPrice,
                            string signalName, string orderName, QntType qntType)
        {
            // The order is neither recorded nor kept waiting.
            if (quantity <= 0)
            {
                return null;
            }

            // Before the first bar, while CurrentBar is -1, OrderInitDate is left at its default.
            Order order = new Order
            {
                Name = orderName,
                Guid = Guid.NewGuid().ToString("N"),
                OrderAction = orderAction,
                OrderType = orderType,
                Quantity = quantity,
                LimitPrice = limitPrice,
                StopPrice = stopPrice,
                QntType = qntType,
                OrderState = OrderState.Working,
                OrderInitDate = _strategy.CurrentBar >= 0 ? PrimaryBars.Time[0] : default
            };

            Orders.Add(order);
            // The submit bar is kept so ProcessBar skips the order on that same bar. As a result,
            // an order can fill from the next bar on.
            _workingOrders.Add(new WorkingOrder(order, _strategy.CurrentBar, signalName));
            return order;
        }

        public void Cancel(Order order, bool sendUpdate)
        {
            // The lookup is by reference. An order already filled or cancelled is not found, so
            // nothing changes.
            WorkingOrder working = _workingOrders.FirstOrDefault(w => w.Order == order);
            if (working == null)
            {
                return;
            }

            _workingOrders.Remove(working);
            order.OrderState = OrderState.Cancelled;
            if (sendUpdate)
            {
                _strategy.OnOrderUpdate(order);
            }
        }

        /// <summary>
        /// Fills the orders submitted before the current primary bar that its prices reach, in the
        /// order they were submitted, then follows the open position's price range.
        /// </summary>
        public void ProcessBar()
        {
            BarSeries bars = PrimaryBars;
            int bar = bars.CurrentBar;
            double open = bars.Open[0];
            double high = bars.High[0];
            double low = bars.Low[0];

            // Taken before the fills, so a position opened on this bar keeps its fill price as its
            // range and ignores the rest of this bar.
            bool heldBefore = _position != 0;

            // The loop runs over a copy because Fill removes entries and cancels OCO siblings
            // while it runs.
            foreach (WorkingOrder working in _workingOrders.Where(w => w.SubmitBar < bar).ToList())
            {
                // Skips an order that a sibling's fill cancelled earlier in this same loop.
                if (!_workingOrders.Contains(working))
                {
                    continue;
                }

                double? fillPrice = GetFillPrice(working, open, high, low);
                if (fillPrice.HasValue)
                {
                    Fill(working, fillPrice.Value, bars.Time[0], bar);
                }
            }

            // The range widens only if a position was open at the bar's start and one is still
            // open after the fills.
            if (heldBefore && _position != 0)
            {
                _maxHigh = Math.Max(_maxHigh, high);
                _minLow = Math.Min(_minLow, low);
            }
        }

        private static double? GetFillPrice(WorkingOrder working, double open, double high, double low)
        {
            Order order = working.Order;
            bool isBuy = order.OrderAction is OrderAction.Buy or OrderAction.BuyToCover or OrderAction.CloseShort;

            switch (order.OrderType)
            {
                case OrderType.Market:
                    // Filled at the open of the first bar after submission.
                    return open;

                case OrderType.Limit:
                    return GetLimitFill(isBuy, order.LimitPrice, open, high, low);

                case OrderType.MIT:
                    // Touching the price turns it into a market order: filled like a limit at it.
                    return GetLimitFill(isBuy, order.LimitPrice > 0 ? order.LimitPrice : order.StopPrice, open, high, low);

                case OrderType.StopMarket:
                case OrderType.Stop:
                    return GetStopFill(isBuy, order.StopPrice, open, high, low);

                // Triggered is kept on the waiting order, so after the trigger bar the order is
                // handled only as a limit order.
                case OrderType.StopLimit:
                    if (!working.Triggered)
                    {
                        double? trigger = GetStopFill(isBuy, order.StopPrice, open, high, low);
                        if (!trigger.HasValue)
                        {
                            return null;
                        }

                        working.Triggered = true;
                        // Filled at the trigger when that is within the limit; otherwise it
                        // waits as a limit order from the next bar on.
                        bool withinLimit = isBuy ? trigger.Value <= order.LimitPrice : trigger.Value >= order.LimitPrice;
                        // Example: a buy with stop 101 and limit 102 on a bar opening at 103
                        // triggers at 103, which is above 102. Nothing is filled, and from the
                        // next bar it waits as a buy limit at 102.
                        return withinLimit ? trigger : null;
                    }

                    return GetLimitFill(isBuy, order.LimitPrice, open, high, low);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Fills at the better of the open and the price, so an open through the limit fills at the
        /// open. Example: a buy limit at 100 fills at 98 when the bar opens at 98, and at 100 when
        /// it opens at 101 and trades down to 99.
        /// </summary>
        private static double? GetLimitFill(bool isBuy, double price, double open, double high, double low)
        {
            if (isBuy)
            {
                return low <= price ? Math.Min(open, price) : null;
            }

            return high >= price ? Math.Max(open, price) : null;
        }

        /// <summary>
        /// Fills at the worse of the open and the price. Example: a buy stop at 105 on a bar
        /// opening at 107 fills at 107.
        /// </summary>
        private static double? GetStopFill(bool isBuy, double price, double open, double high, double low)
        {
            if (isBuy)
            {
                return high >= price ? Math.Max(open, price) : null;
            }

            return low <= price ? Math.Min(open, price) : null;
        }

        private void Fill(WorkingOrder working, double price, DateTime time, int bar)
        {
            Order order = working.Order;
            // Removed before any callback, so the OCO cancel below cannot reach it and it cannot
            // fill twice.
            _workingOrders.Remove(working);

            bool isBuy = order.OrderAction is OrderAction.Buy or OrderAction.BuyToCover or OrderAction.CloseShort;
            // CloseShort is both a buy and an exit.
            bool isExit = order.OrderAction is OrderAction.Sell or OrderAction.BuyToCover or OrderAction.CloseLong or OrderAction.CloseShort;
            double quantity = order.Quantity;

            if (isExit)
            {
                // An exit only closes: it needs a position on the other side and is cut to its size.
                bool matches = order.OrderAction is OrderAction.Sell or OrderAction.CloseLong ? _position > 0 : _position < 0;
                // An exit with no position on its side is cancelled and reported, and it is not
                // filled.
                if (!matches)
                {
                    order.OrderState = OrderState.Cancelled;
                    _strategy.OnOrderUpdate(order);
                    return;
                }

                // Example: a Sell for 5 against a long of 3 fills 3, and order.Quantity is
                // rewritten to 3.
                quantity = Math.Min(quantity, Math.Abs(_position));
            }

            order.Quantity = quantity;
            order.FillPrice = price;
            order.OrderFillDate = time;
            order.OrderState = OrderState.Filled;

            ApplyFill(order, isBuy ? quantity : -quantity, price, time, bar);

            if (!string.IsNullOrEmpty(working.SignalName))
            {
                // Each OCO sibling still waiting is cancelled and reported before the filled
                // order's own updates are sent.
                foreach (WorkingOrder sibling in _workingOrders.Where(w => w.SignalName == working.SignalName).ToList())
                {
                    Cancel(sibling.Order, true);
                }
            }

            // By now LastPosition already shows this fill.
            _strategy.OnOrderUpdate(order);
            _strategy.OnExecutionUpdate(order);
        }

        /// <summary>
        /// Moves the position by a signed quantity: adding to it averages the entry price, going
        /// against it closes a trade for the part closed, and what is left over opens the other
        /// side.
        /// </summary>
        private void ApplyFill(Order order, double signedQuantity, double price, DateTime time, int bar)
        {
            // A fill against the position first closes up to its size. Example: short 3 and a Buy
            // of 5 at 90 closes a trade for 3, and the remaining 2 open a long at 90 with fresh
            // entry data.
            if (_position != 0 && Math.Sign(signedQuantity) != Math.Sign(_position))
            {
                double closed = Math.Min(Math.Abs(signedQuantity), Math.Abs(_position));
                CloseTrade(order, closed, price, time, bar);
                _position += Math.Sign(signedQuantity) * closed;
                signedQuantity -= Math.Sign(signedQuantity) * closed;
            }

            if (signedQuantity != 0)
            {
                if (_position == 0)
                {
                    _averagePrice = price;
                    _entryTime = time;
                    _entryBar = bar;
                    _entryName = order.Name;
                    _maxHigh = price;
                    _minLow = price;
                }
                else
                {
                    // Example: long 2 at 100 plus a buy of 1 at 103 gives (200 + 103) / 3 = 101.
                    _averagePrice = (_averagePrice * Math.Abs(_position) + price * Math.Abs(signedQuantity))
                                    / (Math.Abs(_position) + Math.Abs(signedQuantity));
                }

                _position += signedQuantity;
            }

            // LastPosition mirrors the signed position as an unsigned quantity and a side. Its
            // AverageEntryPrice is 0 when flat.
            Position position = _strategy.LastPosition;
            position.Quantity = Math.Abs(_position);
            position.AverageEntryPrice = _position == 0 ? 0 : _averagePrice;
            position.MarketPosition = _position > 0 ? MarketPosition.Long : _position < 0 ? MarketPosition.Short : MarketPosition.Flat;
        }

        private void CloseTrade(Order order, double quantity, double price, DateTime time, int bar)
        {
            // ApplyFill calls this before it changes _position, so the sign still gives the side
            // being closed.
            bool isLong = _position > 0;
            // The exit price is folded into the range, so a trade always spans at least its entry
            // and exit prices.
            double maxHigh = Math.Max(_maxHigh, price);
            double minLow = Math.Min(_minLow, price);

            // Records only the quantity closed. Later partial closes of the same position reuse
            // the same entry bar, time and average price. Example: short at 50, exit at 47 for 2
            // gives a Profit of 6. For a long at 100 whose highest high was 108, Mfe for 2 is 16.
            Trade trade = new Trade
            {
                Guid = Guid.NewGuid().ToString("N"),
                TradeNumber = Trades.Count + 1,
                Strategy = _strategy.Name,
                StrategyId = _strategy.Guid.ToString(),
                Instrument = _strategy.DataSeriesSeriesParams?.Instrument,
                MarketPosition = isLong ? MarketPosition.Long : MarketPosition.Short,
                EntryBar = _entryBar,
                EntryTime = _entryTime,
                EntryPrice = _averagePrice,
                EntryQuantity = quantity,
                EntryName = _entryName,
                ExitBar = bar,
                ExitTime = time,
                ExitPrice = price,
                ExitQuantity = quantity,
                ExitName = order.Name,
                IsClosed = true,
                Profit = (isLong ? price - _averagePrice : _averagePrice - price) * quantity,
                MaxHighPriceWhileOpen = maxHigh,
                MinLowPriceWhileOpen = minLow,
                Mae = (isLong ? minLow - _averagePrice : _averagePrice - maxHigh) * quantity,
                Mfe = (isLong ? maxHigh - _averagePrice : _averagePrice - minLow) * quantity
            };

            // TradeNumber is counted from this list, so numbers run 1, 2, 3 in closing order.
            Trades.Add(trade);
        }
    }
}
