/*
 * These tests call the TWS callback methods on IBWrapper as the API would and check the events it
 * raises and the text it keeps in Message. Contract details, bars, errors, depth rows, order
 * statuses, positions and account values each become the program's own types. One test converts
 * received contracts with an InteractiveBrokersInstrumentManager created without its constructor,
 * and SecTypeClient exposes the protected GetProviderMarketType so that program types can be
 * turned back into TWS security types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IBApi;
using IBSampleApp;
using Quasania.Chart.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.InteractiveBrokers;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Tests
{
    /// <summary>
    /// The TWS API's callbacks as IBWrapper hands them on to InteractiveBrokersClient, called the
    /// way the API calls them. The client itself holds trading options with a WPF type and does
    /// not run here; TWS is not here either (the IBApi stand-in connects to nothing).
    /// </summary>
    public class InteractiveBrokersTests
    {
        [Fact]
        public async Task Connect_RefusedByTheSocketGivesFalseAndTheErrorAsMessage()
        {
            var wrapper = new IBWrapper();

            // With no TWS listening, Connect returns false instead of throwing.
            Assert.False(await wrapper.Connect("localhost", 7497, 0));
            // The text has no separator between "ErrorCode" and the number, and the request id is
            // -1 because no request was involved.
            Assert.StartsWith("RequestId:-1;ErrorCode502;Message:Couldn't connect", wrapper.Message);
        }

        [Fact]
        public void ContractDetails_BecomeInstrumentsOfTheRequestWithTheProgramsTypeName()
        {
            var wrapper = new IBWrapper();
            var found = new List<(int, IBInstrument)>();
            var ended = new List<int>();
            wrapper.ContractReceived += (reqId, instrument) => found.Add((reqId, instrument));
            wrapper.ContractsEnded += ended.Add;

            // Two contracts arrive under request 3, and the end comes once after them.
            wrapper.contractDetails(3, new ContractDetails
            {
                Contract = new Contract { ConId = 265598, Symbol = "AAPL", SecType = "STK", Exchange = "SMART", PrimaryExch = "NASDAQ", Currency = "USD", LocalSymbol = "AAPL" },
                LongName = "APPLE INC",
                MinTick = 0.01,
                TradingHours = "20240102:0400-20240102:2000",
                TimeZoneId = "US/Eastern"
            });
            wrapper.contractDetails(3, new ContractDetails
            {
                Contract = new Contract { ConId = 495512563, Symbol = "MES", SecType = "FUT", Exchange = "CME", Currency = "USD", LocalSymbol = "MESH4", Multiplier = "5", LastTradeDateOrContractMonth = "20240315" },
                MinTick = 0.25
            });
            wrapper.contractDetailsEnd(3);

            // Each instrument carries its request id, and the end event fires once.
            Assert.Equal(new[] { 3, 3 }, found.Select(a => a.Item1));
            Assert.Equal(new[] { 3 }, ended);
            var stock = found[0].Item2;
            // SecType "STK" becomes the program's type name "STOCK", and the details fields are
            // copied as given.
            Assert.Equal((265598, "STOCK", "AAPL", "APPLE INC", "SMART", "NASDAQ", "USD", 0.01), (stock.ConId, stock.Type, stock.Symbol, stock.LongName, stock.Exchange, stock.PrimaryExch, stock.Currency, stock.MinTick));
            Assert.Equal(("20240102:0400-20240102:2000", "US/Eastern"), (stock.TradingHours, stock.TimeZoneId));
            var future = found[1].Item2;
            // "FUT" becomes "FUTURE", and the multiplier stays text, "5".
            Assert.Equal(("FUTURE", "MESH4", "5", "20240315"), (future.Type, future.LocalSymbol, future.Multiplier, future.LastTradeDateOrContractMonth));
        }

        [Fact]
        public async Task FuturesAndForex_GoThroughTheTypeTablesBothWaysWithAFractionalMultiplier()
        {
            var wrapper = new IBWrapper();
            var found = new List<object>();
            wrapper.ContractReceived += (reqId, instrument) => found.Add(instrument);
            wrapper.contractDetails(4, new ContractDetails { Contract = new Contract { ConId = 1, Symbol = "ZN", SecType = "FUT", Exchange = "CBOT", Currency = "USD", Multiplier = "12.5" }, MinTick = 0.015625 });
            wrapper.contractDetails(4, new ContractDetails { Contract = new Contract { ConId = 2, Symbol = "EUR", SecType = "CASH", Exchange = "IDEALPRO", Currency = "USD" }, MinTick = 0.00005 });

            // Stored as the list's types (the default type Future is in the table), sent as TWS's.
            var manager = (InteractiveBrokersInstrumentManager)RuntimeHelpers.GetUninitializedObject(typeof(InteractiveBrokersInstrumentManager));
            typeof(InteractiveBrokersInstrumentManager).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(manager, RuntimeHelpers.GetUninitializedObject(typeof(InteractiveBrokers)));
            // "Future" is the default type, and the empty list is the third argument.
            var instruments = await manager.ConvertToInstruments(found, "Future", new List<string>());
            // The text "12.5" becomes the multiplier 12.5, while forex has no multiplier and is
            // read here as 1 through ??.
            Assert.Equal(new[] { ("FUTURE", 12.5), ("FOREX", 1d) }, instruments.Select(a => (a.Type, a.Multiplier ?? 1d)));
            var client = ClientsWithoutWpf.Create<SecTypeClient>();
            // The program types map back to TWS's "FUT" and "CASH".
            Assert.Equal(new[] { "FUT", "CASH" }, instruments.Select(a => client.SecType(a.Type)));
        }

        private sealed class SecTypeClient : InteractiveBrokersClient
        {
            /// <summary>
            /// GetProviderMarketType is protected, so this subclass exposes it for the test.
            /// </summary>
            public object SecType(string type) => GetProviderMarketType(type);
        }

        [Fact]
        public void HistoricalBars_BecomeCandlesFromEpochSecondsOrDate()
        {
            var wrapper = new IBWrapper();
            var candles = new List<IHistoricalCandle>();
            var ended = new List<int>();
            wrapper.BarReceived += (reqId, candle) => candles.Add(candle);
            wrapper.BarsEnded += ended.Add;

            // A bar time made only of digits is Unix seconds: 1704205800 is 14:30 UTC. The decimal
            // volume and WAP become double Volume and VWAP.
            wrapper.historicalData(5, new Bar("1704205800", 185.5, 186.1, 185.2, 185.9, 1200.5m, 310, 185.7m));
            // An eight-digit date with no time becomes midnight UTC of that day.
            wrapper.historicalData(5, new Bar("20240103", 184.2, 185.0, 182.0, 184.3, 58000m, 9000, 183.6m));
            wrapper.historicalDataEnd(5, "20240102 09:30:00", "20240103 16:00:00");

            Assert.Equal(new[] { 5 }, ended);
            Assert.Equal(new DateTime(2024, 1, 2, 14, 30, 0, DateTimeKind.Utc), candles[0].Time);
            Assert.Equal((185.5, 186.1, 185.2, 185.9, 1200.5, 185.7, 310), (candles[0].Open, candles[0].High, candles[0].Low, candles[0].Close, candles[0].Volume, candles[0].VWAP, candles[0].Count));
            Assert.Equal(new DateTime(2024, 1, 3, 0, 0, 0, DateTimeKind.Utc), candles[1].Time);
            Assert.Equal(DateTimeKind.Utc, candles[1].Time.Kind);
        }

        [Fact]
        public void Error_BecomesTheMessageWithItsCodeAndNoticesAreNoErrors()
        {
            var wrapper = new IBWrapper();
            var errors = new List<ErrorMessage>();
            wrapper.ErrorReceived += errors.Add;

            // An empty advanced-reject JSON adds nothing to the message.
            wrapper.error(7, 200, "No security definition has been found for the request", "");
            Assert.Equal("RequestId:7;ErrorCode200;Message:No security definition has been found for the request", wrapper.Message);

            // A notice of a working data farm changes nothing.
            wrapper.error(-1, 2104, "Market data farm connection is OK:usfarm", "");
            Assert.Equal("RequestId:7;ErrorCode200;Message:No security definition has been found for the request", wrapper.Message);

            // A non-empty reject JSON is appended after ";AdvancedOrderRejectJson:".
            wrapper.error(12, 201, "Order rejected - reason:", "{\"rejectReason\":\"margin\"}");
            Assert.Equal("RequestId:12;ErrorCode201;Message:Order rejected - reason:;AdvancedOrderRejectJson:{\"rejectReason\":\"margin\"}", wrapper.Message);
            Assert.Equal(new[] { (7, 200), (12, 201) }, errors.Select(e => (e.RequestId, e.ErrorCode)));
        }

        [Fact]
        public void DepthRows_AreInsertedUpdatedAndDeletedByPositionIntoTheWholeBook()
        {
            var wrapper = new IBWrapper();
            var books = new List<OrderBookResult>();
            wrapper.DepthReceived += (reqId, book) => books.Add(book);
            // The stand-in socket answers the subscription with "not connected"; the book is kept.
            wrapper.SubscribeDepth(4, new Contract { Symbol = "AAPL" }, 10);

            // The arguments are request, row position, operation (0 insert, 1 update, 2 delete),
            // side (1 bid, 0 ask), price and size.
            wrapper.updateMktDepth(4, 0, 0, 1, 100.0, 5m);   // bid row 0
            wrapper.updateMktDepth(4, 0, 0, 1, 100.5, 2m);   // a better bid pushes it to row 1
            wrapper.updateMktDepth(4, 0, 0, 0, 101.0, 3m);   // ask row 0
            wrapper.updateMktDepth(4, 1, 1, 1, 99.5, 4m);    // row 1 changes price
            wrapper.updateMktDepth(4, 0, 2, 1, 100.5, 0m);   // row 0 goes
            wrapper.updateMktDepth(9, 0, 0, 1, 1.0, 1m);     // no such subscription

            // Each of the five rows for request 4 raises one event, and request 9 raises none.
            Assert.Equal(5, books.Count);
            var last = books.Last();
            // Each event carries the whole book, not just the changed row.
            Assert.True(last.IsNewBook);
            // Bid trace: [100] becomes [100.5, 100] when the better bid is inserted at row 0, then
            // [100.5, 99.5] when row 1 is updated, then [99.5] when row 0 is deleted.
            Assert.Equal(new[] { (99.5, 4d) }, last.Bids.Values.Select(l => (l.Price, l.Size)));
            Assert.Equal(new[] { (101d, 3d) }, last.Asks.Values.Select(l => (l.Price, l.Size)));
        }

        [Fact]
        public void OrderStatuses_BecomeTheProgramsOrderStates()
        {
            var wrapper = new IBWrapper();
            var states = new List<(int, OrderState, double, double)>();
            wrapper.OrderStatusReceived += (id, state, filled, price) => states.Add((id, state, filled, price));

            // PreSubmitted becomes Working, with no fill.
            wrapper.orderStatus(21, "PreSubmitted", 0m, 10m, 0, 1, 0, 0, 0, "", 0);
            // Submitted with 4 filled becomes PartiallyFilled at the average fill price, 50.25.
            wrapper.orderStatus(21, "Submitted", 4m, 6m, 50.25, 1, 0, 50.25, 0, "", 0);
            // The reported price is the average fill, 50.3, not the last fill, 50.34.
            wrapper.orderStatus(21, "Filled", 10m, 0m, 50.3, 1, 0, 50.34, 0, "", 0);
            // ApiCancelled becomes Cancelled and Inactive becomes Rejected.
            wrapper.orderStatus(22, "ApiCancelled", 0m, 1m, 0, 2, 0, 0, 0, "", 0);
            wrapper.orderStatus(23, "Inactive", 0m, 1m, 0, 3, 0, 0, 0, "", 0);

            Assert.Equal(new[]
            {
                (21, OrderState.Working, 0d, 0d),
                (21, OrderState.PartiallyFilled, 4d, 50.25),
                (21, OrderState.Filled, 10d, 50.3),
                (22, OrderState.Cancelled, 0d, 0d),
                (23, OrderState.Rejected, 0d, 0d)
            }, states);
        }

        [Fact]
        public void PositionsAndAccountValues_BecomePositionsAssetsAndProfit()
        {
            var wrapper = new IBWrapper();
            var positions = new List<Position>();
            var assets = new List<Asset>();
            var accounts = new List<AccountChangedResponse>();
            wrapper.PositionReceived += positions.Add;
            wrapper.AssetReceived += assets.Add;
            wrapper.AccountReceived += accounts.Add;

            // A future's average cost is per contract: price times multiplier.
            wrapper.position("DU123", new Contract { ConId = 495512563, Symbol = "MES", SecType = "FUT", Multiplier = "5" }, -2m, 23950.0);
            // A zero position is Flat.
            wrapper.position("DU123", new Contract { ConId = 265598, Symbol = "AAPL", SecType = "STK" }, 0m, 0);
            // Only the USD CashBalance becomes an asset; the BASE one is not passed on.
            wrapper.updateAccountValue("CashBalance", "1520.75", "USD", "DU123");
            wrapper.updateAccountValue("CashBalance", "900", "BASE", "DU123");
            // Each PnL value raises an account event holding both figures: first (0, −35.5), then
            // realized 12 with the unrealized −35.5 kept.
            wrapper.updateAccountValue("UnrealizedPnL", "-35.5", "BASE", "DU123");
            wrapper.updateAccountValue("RealizedPnL", "12", "BASE", "DU123");
            // AccountCode raises no event.
            wrapper.updateAccountValue("AccountCode", "DU123", "", "DU123");

            Assert.Equal(("MES", "495512563", "FUTURE", "DU123"), (positions[0].Instrument.Symbol, positions[0].Instrument.DpId, positions[0].Instrument.Type, positions[0].SubAccount));
            Assert.Equal((MarketPosition.Short, 2d, 4790d), (positions[0].MarketPosition, positions[0].Quantity, positions[0].AverageEntryPrice));
            Assert.Equal(("STOCK", MarketPosition.Flat), (positions[1].Instrument.Type, positions[1].MarketPosition));
            Assert.Equal(new[] { ("USD", 1520.75, "DU123") }, assets.Select(a => (a.AssetName, a.Balance, a.SubAccount)));
            Assert.Equal(new (double?, double?)[] { (0d, -35.5), (12d, -35.5) }, accounts.Select(a => (a.Realized, a.Unrealized)));
        }
    }
}
