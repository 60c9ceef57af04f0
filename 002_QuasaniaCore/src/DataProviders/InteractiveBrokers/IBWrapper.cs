/*
 * Callbacks that come from processMsgs run on the background thread Connect starts, not on the
 * caller's thread. Connect must come first: it starts the socket's reader loop and waits on
 * _connecting, which nextValidId completes with true and a request-less error with false. Request
 * ids and order ids come from two counters, the order counter seeded by TWS in nextValidId. Depth
 * books are created by SubscribeDepth, changed row by row in updateMktDepth and dropped by
 * UnsubscribeDepth. Realized and unrealized profit are kept between account updates so each
 * AccountReceived carries both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using IBApi;
using IBSampleApp;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Model.Model;
using HistoricalCandle = Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes.Candle;
using LiveCandle = Quasania.Chart.Classes.Candle;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    /// <summary>
    /// The receiver of the TWS API's callbacks for InteractiveBrokersClient. It holds the API's
    /// socket and turns what TWS sends into the program's instruments, candles, order states,
    /// positions and balances, raised as events with the id of the request or order they answer.
    /// Errors become ErrorMessages; notices (codes from 2100 on, such as "market data farm
    /// connection is OK") are not errors and are dropped.
    /// </summary>
    public class IBWrapper : EWrapper
    {
        #region Fields

        /// <summary>The id of errors that belong to no request, such as a refused connection.</summary>
        private const int NoRequestId = -1;
        /// <summary>
        /// Compared with &gt;=, so code 2100 itself already counts as a notice and is dropped.
        /// </summary>
        private const int FirstNoticeCode = 2100;
        /// <summary>
        /// Operation codes of updateMktDepth: 0 inserts a row, 1 replaces it, any other value
        /// deletes it; side 1 is bids, and every other side value goes to asks.
        /// </summary>
        private const int DepthInsert = 0;
        private const int DepthUpdate = 1;
        private const int DepthBidSide = 1;

        /// <summary>
        /// How long Connect waits for nextValidId after the socket opens before giving up and
        /// disconnecting.
        /// </summary>
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Shared by the socket and the EReader: the reader is signalled when messages are queued,
        /// and the thread in Connect waits on it before draining them.
        /// </summary>
        private readonly EReaderMonitorSignal _signal = new EReaderMonitorSignal();

        /// <summary>The rows of each depth subscription: [0] asks, [1] bids, best first.</summary>
        private readonly ConcurrentDictionary<int, List<PriceLevel>[]> _books = new ConcurrentDictionary<int, List<PriceLevel>[]>();

        /// <summary>
        /// Replaced on each Connect; TrySetResult lets a second completion pass without throwing.
        /// </summary>
        private TaskCompletionSource<bool> _connecting;
        /// <summary>
        /// Both counters are advanced with Interlocked, so ids can be drawn from any thread without
        /// duplicates.
        /// </summary>
        private int _nextRequestId;
        private int _nextOrderId;
        /// <summary>
        /// Last seen BASE realized and unrealized profit; each account update replaces one of them
        /// and reports both.
        /// </summary>
        private double _realized;
        private double _unrealized;

        #endregion

        public IBWrapper()
        {
            // The socket reports to this wrapper and uses _signal, so the EReader built in Connect
            // must share the same signal.
            Socket = new EClientSocket(this, _signal);
        }

        #region Properties and events

        /// <summary>
        /// Exposed so the client sends its requests through the same connection whose answers
        /// arrive here.
        /// </summary>
        public EClientSocket Socket { get; }

        /// <summary>The last error, as ErrorMessage writes it.</summary>
        public string Message { get; private set; }

        /// <summary>The accounts of the signed-in user, as TWS lists them on connecting.</summary>
        public List<string> Accounts { get; private set; } = new List<string>();

        public event Action<ErrorMessage> ErrorReceived;
        /// <summary>
        /// Each event carries the request or order id that TWS echoes, so listeners match answers
        /// to their own requests.
        /// </summary>
        public event Action<int, IBInstrument> ContractReceived;
        public event Action<int> ContractsEnded;
        public event Action<int, IHistoricalCandle> BarReceived;
        public event Action<int> BarsEnded;
        public event Action<int, ICandle> RealtimeBarReceived;
        public event Action<int, OrderBookResult> DepthReceived;

        /// <summary>Order id, state, filled quantity and average fill price.</summary>
        public event Action<int, OrderState, double, double> OrderStatusReceived;
        public event Action<Position> PositionReceived;
        public event Action<Asset> AssetReceived;
        public event Action<AccountChangedResponse> AccountReceived;

        #endregion

        #region Requests

        /// <summary>
        /// Connects to TWS or IB Gateway and waits for the first valid order id, which TWS sends
        /// once the connection is ready. False, with Message telling why, when the socket does not
        /// connect, TWS refuses the connection or does not answer in time.
        /// </summary>
        public async Task<bool> Connect(string host, int port, int clientId)
        {
            // RunContinuationsAsynchronously keeps the rest of Connect from running inline on the
            // reader thread when a callback completes the task.
            _connecting = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Socket.eConnect(host, port, clientId);
            // A socket that did not open returns false at once, without starting a reader thread.
            if (!Socket.IsConnected())
            {
                return false;
            }

            var reader = new EReader(Socket, _signal);
            reader.Start();
            // Each signal drains the queued messages, which invokes this wrapper's callbacks on
            // this thread; IsBackground keeps the thread from holding the process alive.
            new Thread(() =>
            {
                while (Socket.IsConnected())
                {
                    _signal.waitForSignal();
                    reader.processMsgs();
                }
            }) { IsBackground = true }.Start();

            // If the delay finishes first, the socket is closed and false returned; a nextValidId
            // arriving later only completes a task nobody awaits.
            if (await Task.WhenAny(_connecting.Task, Task.Delay(ConnectTimeout)) != _connecting.Task)
            {
                Message = $"No answer from TWS at {host}:{port}";
                Socket.eDisconnect();
                return false;
            }
            // The task has completed by now, so Result does not block; it is false when a
            // request-less error came before the first order id.
            return _connecting.Task.Result;
        }

        public void Disconnect()
        {
            // Closing the socket lets the reader loop in Connect end once it next checks
            // IsConnected.
            Socket.eDisconnect();
        }

        public int NextRequestId()
        {
            // Incremented before it is returned, so the first request id is 1.
            return Interlocked.Increment(ref _nextRequestId);
        }

        public int NextOrderId()
        {
            // Returns the value before the increment: after nextValidId(100), calls return 100,
            // 101, 102.
            return Interlocked.Increment(ref _nextOrderId) - 1;
        }

        public void SubscribeDepth(int reqId, Contract contract, int rows)
        {
            // The book exists before the request goes out, so updateMktDepth, which ignores
            // unknown ids, does not drop the first rows.
            _books[reqId] = new[] { new List<PriceLevel>(), new List<PriceLevel>() };
            // false and null: no smart-depth aggregation and no extra options.
            Socket.reqMktDepth(reqId, contract, rows, false, null);
        }

        public void UnsubscribeDepth(int reqId)
        {
            // Removing first makes rows still in flight for this id fall out at the TryGetValue
            // check.
            _books.TryRemove(reqId, out _);
            Socket.cancelMktDepth(reqId, false);
        }

        #endregion

        #region EWrapper

        public void error(int id, int errorCode, string errorMsg, string advancedOrderRejectJson)
        {
            // Notices stop here, so Message and ErrorReceived keep the last real error.
            if (errorCode >= FirstNoticeCode)
            {
                return;
            }

            var error = new ErrorMessage(id, errorCode, errorMsg, advancedOrderRejectJson);
            Message = error.ToString();
            // Request-bound errors leave the connect wait alone; both kinds reach ErrorReceived.
            if (id == NoRequestId)
            {
                _connecting?.TrySetResult(false);
            }
            ErrorReceived?.Invoke(error);
        }

        public void nextValidId(int orderId)
        {
            // Each time TWS sends a valid id, the order counter restarts from it.
            _nextOrderId = orderId;
            _connecting?.TrySetResult(true);
        }

        public void managedAccounts(string accountsList)
        {
            // A comma list such as "A, B," becomes two entries; blank parts and surrounding spaces
            // are dropped.
            Accounts = new List<string>(accountsList.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }

        public void contractDetails(int reqId, ContractDetails contractDetails)
        {
            var contract = contractDetails.Contract;
            // All fields are copied in one object per callback; only the security type is renamed,
            // through ProgramType.
            ContractReceived?.Invoke(reqId, new IBInstrument
            {
                ConId = contract.ConId,
                Type = ProgramType(contract.SecType),
                Symbol = contract.Symbol,
                LocalSymbol = contract.LocalSymbol,
                LongName = contractDetails.LongName,
                Exchange = contract.Exchange,
                Currency = contract.Currency,
                Multiplier = contract.Multiplier,
                MinTick = contractDetails.MinTick,
                TradingHours = contractDetails.TradingHours,
                MarketName = contractDetails.MarketName,
                PriceMagnifier = contractDetails.PriceMagnifier,
                OrderTypes = contractDetails.OrderTypes,
                ValidExchanges = contractDetails.ValidExchanges,
                UnderConId = contractDetails.UnderConId,
                ContractMonth = contractDetails.ContractMonth,
                Industry = contractDetails.Industry,
                Category = contractDetails.Category,
                Subcategory = contractDetails.Subcategory,
                TimeZoneId = contractDetails.TimeZoneId,
                LiquidHours = contractDetails.LiquidHours,
                EvRule = contractDetails.EvRule,
                EvMultiplier = contractDetails.EvMultiplier,
                MdSizeMultiplier = contractDetails.MdSizeMultiplier,
                AggGroup = contractDetails.AggGroup,
                UnderSymbol = contractDetails.UnderSymbol,
                UnderSecType = contractDetails.UnderSecType,
                MarketRuleIds = contractDetails.MarketRuleIds,
                RealExpirationDate = contractDetails.RealExpirationDate,
                LastTradeTime = contractDetails.LastTradeTime,
                StockType = contractDetails.StockType,
                Cusip = contractDetails.Cusip,
                Ratings = contractDetails.Ratings,
                DescAppend = contractDetails.DescAppend,
                BondType = contractDetails.BondType,
                CouponType = contractDetails.CouponType,
                Callable = contractDetails.Callable,
                Putable = contractDetails.Putable,
                Coupon = contractDetails.Coupon,
                Convertible = contractDetails.Convertible,
                Maturity = contractDetails.Maturity,
                IssueDate = contractDetails.IssueDate,
                NextOptionDate = contractDetails.NextOptionDate,
                NextOptionType = contractDetails.NextOptionType,
                NextOptionPartial = contractDetails.NextOptionPartial,
                Notes = contractDetails.Notes,
                LastTradeDateOrContractMonth = contract.LastTradeDateOrContractMonth,
                Strike = contract.Strike,
                Right = contract.Right,
                PrimaryExch = contract.PrimaryExch,
                TradingClass = contract.TradingClass,
                IncludeExpired = contract.IncludeExpired,
                SecIdType = contract.SecIdType,
                SecId = contract.SecId,
                ComboLegsDescription = contract.ComboLegsDescription
            });
        }

        public void contractDetailsEnd(int reqId)
        {
            // Marks the end of the instruments for this request id, after which no more
            // ContractReceived events follow for it.
            ContractsEnded?.Invoke(reqId);
        }

        /// <summary>
        /// Bars are asked with formatDate 2: intraday bars carry their start in epoch seconds,
        /// daily and longer bars their date as yyyyMMdd.
        /// </summary>
        public void historicalData(int reqId, Bar bar)
        {
            // Length 8 selects the yyyyMMdd form, read as midnight UTC; any other text is parsed
            // as whole epoch seconds, and long.Parse throws on text that is not.
            var time = bar.Time.Length == 8
                ? DateTime.ParseExact(bar.Time, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal)
                : DateTimeOffset.FromUnixTimeSeconds(long.Parse(bar.Time, CultureInfo.InvariantCulture)).UtcDateTime;

            // Volume and WAP arrive as decimal and are narrowed to double for the candle.
            BarReceived?.Invoke(reqId, new HistoricalCandle
            {
                Time = time,
                Open = bar.Open,
                High = bar.High,
                Low = bar.Low,
                Close = bar.Close,
                Volume = (double)bar.Volume,
                VWAP = (double)bar.WAP,
                Count = bar.Count
            });
        }

        public void historicalDataEnd(int reqId, string start, string end)
        {
            // start and end are ignored; listeners get only the request id.
            BarsEnded?.Invoke(reqId);
        }

        public void realtimeBar(int reqId, long date, double open, double high, double low, double close, decimal volume, decimal WAP, int count)
        {
            // date is epoch seconds, turned into a UTC time; volume is narrowed from decimal to
            // double.
            RealtimeBarReceived?.Invoke(reqId, new LiveCandle(DateTimeOffset.FromUnixTimeSeconds(date).UtcDateTime, open, high, low, close, (double)volume));
        }

        /// <summary>
        /// TWS sends depth by row: insert, update or delete the row at a position of one side.
        /// Each change hands on the whole book of the subscription.
        /// </summary>
        public void updateMktDepth(int tickerId, int position, int operation, int side, double price, decimal size)
        {
            // Rows for a request that was never subscribed, or already unsubscribed, are ignored.
            if (!_books.TryGetValue(tickerId, out var book))
            {
                return;
            }

            // IsNewBook is set on every update because the result always carries the whole book,
            // not a delta.
            var result = new OrderBookResult { IsNewBook = true };
            // The lock keeps a row change and the snapshot below from interleaving with another
            // update of the same book.
            lock (book)
            {
                var rows = book[side == DepthBidSide ? 1 : 0];
                var level = new PriceLevel(price, (double)size, DateTime.UtcNow);
                if (operation == DepthInsert)
                {
                    // Inserting past the end becomes an append: position 5 on a side with 3 rows
                    // adds a fourth row at index 3.
                    rows.Insert(Math.Min(position, rows.Count), level);
                }
                else if (operation == DepthUpdate && position < rows.Count)
                {
                    rows[position] = level;
                }
                else if (operation == DepthUpdate)
                {
                    // An update beyond the last row is appended instead of dropped.
                    rows.Add(level);
                }
                else if (position < rows.Count)
                {
                    // Any other operation is a delete, done only when the row exists.
                    rows.RemoveAt(position);
                }

                // Keyed by price, so two rows at one price leave only the later one in the result.
                book[0].ForEach(a => result.Asks[a.Price] = a);
                book[1].ForEach(b => result.Bids[b.Price] = b);
            }
            // Raised outside the lock, so a slow listener does not hold the book.
            DepthReceived?.Invoke(tickerId, result);
        }

        public void orderStatus(int orderId, string status, decimal filled, decimal remaining, double avgFillPrice, int permId, int parentId,
            double lastFillPrice, int clientId, string whyHeld, double mktCapPrice)
        {
            // PreSubmitted and Submitted split on the filled amount: Submitted with 3 filled is
            // PartiallyFilled, with 0 it is Working; unknown texts become Unknown rather than
            // failing.
            var state = status switch
            {
                "ApiPending" or "PendingSubmit" => OrderState.PendingSubmit,
                "PendingCancel" => OrderState.PendingCancel,
                "PreSubmitted" or "Submitted" => filled > 0 ? OrderState.PartiallyFilled : OrderState.Working,
                "Filled" => OrderState.Filled,
                "ApiCancelled" or "Cancelled" => OrderState.Cancelled,
                "Inactive" => OrderState.Rejected,
                _ => OrderState.Unknown
            };
            OrderStatusReceived?.Invoke(orderId, state, (double)filled, avgFillPrice);
        }

        /// <summary>
        /// TWS gives a future's average cost per contract (price times multiplier); the position
        /// keeps the price.
        /// </summary>
        public void position(string account, Contract contract, decimal pos, double avgCost)
        {
            var quantity = (double)pos;
            // A missing, unparsable or non-positive multiplier counts as 1, so a stock keeps
            // avgCost as is; a future with avgCost 250000 and multiplier 50 gets price 5000.
            var multiplier = double.TryParse(contract.Multiplier, NumberStyles.Float, CultureInfo.InvariantCulture, out var m) && m > 0 ? m : 1;
            PositionReceived?.Invoke(new Position
            {
                Instrument = new Instrument
                {
                    DpId = contract.ConId.ToString(CultureInfo.InvariantCulture),
                    Symbol = contract.Symbol,
                    LocalSymbol = contract.LocalSymbol,
                    Exchange = contract.Exchange,
                    Currency = contract.Currency,
                    Type = ProgramType(contract.SecType)
                },
                SubAccount = account,
                Quantity = Math.Abs(quantity),
                AverageEntryPrice = avgCost / multiplier,
                MarketPosition = quantity > 0 ? MarketPosition.Long : quantity < 0 ? MarketPosition.Short : MarketPosition.Flat
            });
        }

        /// <summary>
        /// A cash balance per currency is an asset; the realized and unrealized profit in the
        /// account's base currency ("BASE") are the account's values.
        /// </summary>
        public void updateAccountValue(string key, string value, string currency, string accountName)
        {
            // Values that do not parse as numbers are skipped before any key is looked at.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var amount))
            {
                return;
            }

            // CashBalance of each real currency becomes an asset; the BASE entry of that key is
            // skipped.
            if (key == "CashBalance" && currency != "BASE")
            {
                AssetReceived?.Invoke(new Asset { AssetName = currency, Balance = amount, SubAccount = accountName });
            }
            else if (currency == "BASE" && (key == "RealizedPnL" || key == "UnrealizedPnL"))
            {
                if (key == "RealizedPnL")
                {
                    // Each key replaces only its half; the other keeps its last value, so an event
                    // before both are seen carries 0 for the missing one.
                    _realized = amount;
                }
                else
                {
                    _unrealized = amount;
                }
                AccountReceived?.Invoke(new AccountChangedResponse { Realized = _realized, Unrealized = _unrealized });
            }
        }

        #endregion

        /// <summary>The program's name of a security type, e.g. STOCK for STK; others as TWS names them.</summary>
        private static string ProgramType(string secType)
        {
            // An unmapped type passes through unchanged; null is looked up as "" so TryGetValue
            // does not throw, and null is returned.
            return InteractiveBrokersInstrumentManager.ReverseTypeConvertTable.TryGetValue(secType ?? "", out var type) ? type : secType;
        }
    }
}
