/*
 * Adapts the platform's common trading calls to Kucoin spot and futures endpoints, and holds the
 * private helpers those calls share. The public overrides for cancel, change, leverage, connect
 * and configure forward to methods defined in other parts of this partial class. Converter helpers
 * translate Kucoin order reports, websocket event types, sides, kline intervals and time-in-force
 * values to and from the common enums, and copy instrument listings into a market-specific shape.
 * The order book is seeded from a REST level-2 snapshot into DictAskPrices and DictBidPrices.
 * UpdatePriceLevel then edits those dictionaries one level at a time, and ReworkOrderBook or
 * ReworkOrderBook_v2 renders them into an OrderBook.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Caching;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.OrderBooks;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Enums;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.DataProviders.Kucoin.Models.Request;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Market;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Kucoin;

public partial class KucoinClient : CommonClient
{
    /// <summary>
    /// Forwards to GetOrderStatusAsync; the result is always typed as a futures order report,
    /// whatever the order's market.
    /// </summary>
    private async Task<BaseApiResponse<OrderFuture>> GetOrder(string orderId)
    {
        return await GetOrderStatusAsync(orderId);
    }

    public override async Task CancelOrder(IRequest request)
    {
        // The Trading tab's request names the order: it is cancelled by its exchange id, else by
        // its client id, at the address of its market.
        if (request is Common.Request.CancelOrderRequest { Order: { } order })
        {
            // The common request is replaced by a Kucoin request built from the order. An
            // instrument whose type equals Constants.FUTURE is routed as Futures; every other type
            // is treated as Spot.
            request = new CancelOrderRequest
            {
                OrderId = order.Sid,
                ClientOrderId = order.Guid,
                Symbol = order.Instrument.Symbol,
                MarketType = order.Instrument.Type == Constants.FUTURE ? KucoinMarketType.Futures : KucoinMarketType.Spot,
                OrderType = order.OrderType,
                IsMargin = order.IsMargin
            };
        }

        // A request of any other type returns without cancelling anything and without raising an
        // error.
        if (request is not CancelOrderRequest cancelOrderRequest)
        {
            return;
        }

        // Only Spot takes the spot route; every other market type value goes to the futures
        // cancel.
        if (cancelOrderRequest.MarketType == KucoinMarketType.Spot)
        {
            await CancelOrderSpot(cancelOrderRequest);
        }
        else
        {
            await CancelOrderFuture(cancelOrderRequest);
        }
    }

    /// <summary>
    /// Maps an exact (value, unit) pair to an interval. The string comparison is ordinal and
    /// case-sensitive, so "Min" does not match "min". Any pair not listed, such as (10, "min") or
    /// (2, "day"), falls through to OneMinute instead of failing. Month is accepted even though the
    /// comment below does not list it.
    /// </summary>
    private KlineInterval GetKlineInterval(int timeValue, string timeType)
    {
        //1min, 3min, 5min, 15min, 30min, 1hour, 2hour, 4hour, 6hour, 8hour, 12hour, 1day, 1week
        if (timeValue == 1 && timeType == "min")
        {
            return KlineInterval.OneMinute;
        }
        if (timeValue == 3 && timeType == "min")
        {
            return KlineInterval.ThreeMinutes;
        }
        if (timeValue == 5 && timeType == "min")
        {
            return KlineInterval.FiveMinutes;
        }
        if (timeValue == 15 && timeType == "min")
        {
            return KlineInterval.FifteenMinutes;
        }
        if (timeValue == 30 && timeType == "min")
        {
            return KlineInterval.ThirtyMinutes;
        }
        if (timeValue == 1 && timeType == "hour")
        {
            return KlineInterval.OneHour;
        }
        if (timeValue == 2 && timeType == "hour")
        {
            return KlineInterval.TwoHours;
        }
        if (timeValue == 4 && timeType == "hour")
        {
            return KlineInterval.FourHours;
        }
        if (timeValue == 6 && timeType == "hour")
        {
            return KlineInterval.SixHours;
        }
        if (timeValue == 8 && timeType == "hour")
        {
            return KlineInterval.EightHours;
        }
        if (timeValue == 12 && timeType == "hour")
        {
            return KlineInterval.TwelveHours;
        }
        if (timeValue == 1 && timeType == "day")
        {
            return KlineInterval.OneDay;
        }
        if (timeValue == 1 && timeType == "week")
        {
            return KlineInterval.OneWeek;
        }
        if (timeValue == 1 && timeType == "month")
        {
            return KlineInterval.OneMonth;
        }
        // Fallback for every unmatched pair; callers cannot tell a genuine one-minute request from
        // an unsupported one.
        return KlineInterval.OneMinute;
    }
    
    /// <summary>
    /// Builds a fresh instrument from a listing. Common fields are always copied, then only the
    /// fields of the given market type. tickSize is used only for futures; spot takes its price
    /// step from PriceIncrement. A market type that is neither Future nor Spot gets only the common
    /// fields.
    /// </summary>
    private KucoinInstrument CreateInstrument(KucoinInstrument instrumentV1, double tickSize, KucoinMarketType marketType)
    {
        KucoinInstrument instrument = new KucoinInstrument()
        {
            Type = marketType,
            Symbol = instrumentV1.Symbol,
            Name = instrumentV1.Name,
            Market = instrumentV1.Market,
            Status = instrumentV1.Status,
            BaseCurrency = instrumentV1.BaseCurrency,
            QuoteCurrency = instrumentV1.QuoteCurrency,
            FeeCurrency = instrumentV1.FeeCurrency,
            VolumeOf24h = instrumentV1.VolumeOf24h,
            LastTradePrice = instrumentV1.LastTradePrice,
            Multiplier = instrumentV1.Multiplier // Futures specific
        };


        if (marketType is KucoinMarketType.Future)
        {
            instrument.RootSymbol = instrumentV1.RootSymbol;
            instrument.SettleCurrency = instrumentV1.SettleCurrency;
            instrument.LotSize = instrumentV1.LotSize;
            instrument.TickSize = tickSize;
            instrument.IndexPriceTickSize = instrumentV1.IndexPriceTickSize;
            instrument.InitialMargin = instrumentV1.InitialMargin;
            instrument.MaintainMargin = instrumentV1.MaintainMargin;
            instrument.MaxLeverage = instrumentV1.MaxLeverage;
            instrument.MakerFeeRate = instrumentV1.MakerFeeRate;
            instrument.TakerFeeRate = instrumentV1.TakerFeeRate;
            instrument.MarkPrice = instrumentV1.MarkPrice;
            instrument.IndexPrice = instrumentV1.IndexPrice;
            instrument.OpenInterest = instrumentV1.OpenInterest;
            instrument.TurnoverOf24h = instrumentV1.TurnoverOf24h;
            // MinFunds for futures is derived as Multiplier × MarkPrice; for example, multiplier
            // 0.001 and mark price 60000 give 60. If either value is missing, MinFunds keeps its
            // default.
            if (instrumentV1.Multiplier.HasValue )
            {
                if (instrumentV1.MarkPrice.HasValue)
                {
                    double minFunds = instrumentV1.Multiplier.Value * instrumentV1.MarkPrice.Value;
                    instrument.MinFunds = minFunds;
                }
            }   
        }
        else if (marketType is KucoinMarketType.Spot)
        {
            instrument.BaseMinSize = instrumentV1.BaseMinSize;
            instrument.QuoteMinSize = instrumentV1.QuoteMinSize;
            instrument.BaseMaxSize = instrumentV1.BaseMaxSize;
            instrument.QuoteMaxSize = instrumentV1.QuoteMaxSize;
            instrument.MinFunds = instrumentV1.MinFunds;
            instrument.BaseIncrement = instrumentV1.BaseIncrement;
            instrument.QuoteIncrement = instrumentV1.QuoteIncrement;
            instrument.PriceIncrement = instrumentV1.PriceIncrement;
            instrument.PriceLimitRate = instrumentV1.PriceLimitRate;
            instrument.IsMarginEnabled = instrumentV1.IsMarginEnabled;
            instrument.EnableTrading = instrumentV1.EnableTrading;
            instrument.FeeCategory = instrumentV1.FeeCategory;
            instrument.MakerFeeCoefficient = instrumentV1.MakerFeeCoefficient;
            instrument.TakerFeeCoefficient = instrumentV1.TakerFeeCoefficient;
        }
        return instrument;
    }

    /// <summary>
    /// Only spot tickers are copied. For any other market type the caller gets an empty ticker with
    /// default Symbol, VolValue and Last.
    /// </summary>
    private InstrumentTicker CreateInstrumentTicker(InstrumentTicker instrumentTicker, KucoinMarketType marketType)
    {
        InstrumentTicker instrument = new InstrumentTicker();

        if (marketType is KucoinMarketType.Spot)
        {
            instrument.Symbol = instrumentTicker.Symbol;
            instrument.VolValue = instrumentTicker.VolValue;
            instrument.Last = instrumentTicker.Last;
        }
        return instrument;
    }
    
    
    
    
    /// <summary>
    /// The cancel flag is checked before the active flag, so a cancelled order never reads as Open.
    /// An order that is neither cancelled nor active maps to Unknown, not Filled.
    /// </summary>
    private OrderState GetOrderState(OrderFuture orderResponse)
    {
        if (orderResponse.CancelExist)
        {
            return OrderState.Cancelled;
        }
        if (orderResponse.IsActive)
        {
            return OrderState.Open;
        }
        return OrderState.Unknown;
    }

    private OrderState GetOrderState(OrderSpot orderResponse)
    {  
        // A cancelled spot order also reports done, so cancellation is checked first, as for the
        // other order reports; then "done" is mapped to Filled, other statuses become Unknown.
        if (orderResponse.CancelExist)
        {
            return OrderState.Cancelled;
        }
        if (orderResponse.Status == "done")
        {
            return OrderState.Filled;
        }
        if (orderResponse.Status == "open")
        {
            return OrderState.Open;
        }
        return OrderState.Unknown;
    }
    
    /// <summary>
    /// Same precedence as the futures report: cancelled first, then active, otherwise Unknown.
    /// </summary>
    private OrderState GetOrderState(OpenOrderResponseSpot orderResponse)
    {
        if (orderResponse.CancelExist)
        {
            return OrderState.Cancelled;
        }
        if (orderResponse.Active)
        {
            return OrderState.Open;
        }
        return OrderState.Unknown;
    }

    /// <summary>
    /// Translates a websocket order event into a state. The sizes only matter for Update and Match
    /// events. Update with filled 2 and remain 3 gives PartiallyFilled, but filled 0 and remain 5
    /// gives Open. Match with filled 2 and remain 3 gives PartiallyFilled, while filled 5 and
    /// remain 0 gives Filled. Because both sizes default to 0, a caller that passes no sizes gets
    /// Open for Update and Filled for Match.
    /// </summary>
    private OrderState ParseOrderState(
        KucoinWebsocketOrderType orderType,
        double filledSize = 0.0,
        double remainSize = 0.0)
    {
        switch (orderType)
        {
            case KucoinWebsocketOrderType.Open:
            case KucoinWebsocketOrderType.Received:
                return OrderState.Open;

            case KucoinWebsocketOrderType.Update:

                if (filledSize > 0 && remainSize > 0)
                {

                    return OrderState.PartiallyFilled;
                }
                return OrderState.Open;

            case KucoinWebsocketOrderType.Filled:
            case KucoinWebsocketOrderType.Trade:
                return OrderState.Filled;

            case KucoinWebsocketOrderType.Match:
                if (filledSize > 0 && remainSize > 0)
                {
                    return OrderState.PartiallyFilled;
                }
                return OrderState.Filled;

            case KucoinWebsocketOrderType.Canceled:
            case KucoinWebsocketOrderType.Cancel:
                return OrderState.Cancelled;

            case KucoinWebsocketOrderType.Triggered:
                return OrderState.Triggered;

            default:
                return OrderState.Unknown;
        }
    }

    /// <summary>
    /// Only Buy and Sell are mapped; any other Kucoin side throws, so an unexpected value in an
    /// order report stops its processing.
    /// </summary>
    private OrderAction GetOrderAction(KucoinOrderSide kucoinSide)
    {
        switch (kucoinSide)
        {
            case KucoinOrderSide.Buy:
                return OrderAction.Buy;
            case KucoinOrderSide.Sell:
                return OrderAction.Sell;
            default:
                throw new Exception($"Unhandled side: {kucoinSide}");
        }
    }


    /// <summary>
    /// Short-sale and cover actions collapse to plain Sell and Buy, so only the direction is sent
    /// to Kucoin. Any other action throws ArgumentOutOfRangeException.
    /// </summary>
    private KucoinOrderSide GetKucoinSide(OrderAction action)
    {
        switch (action)
        {
            case OrderAction.Buy:
                return KucoinOrderSide.Buy;
            case OrderAction.Sell:
                return KucoinOrderSide.Sell;
            case OrderAction.SellShort:
                return KucoinOrderSide.Sell;
            case OrderAction.BuyToCover:
                return KucoinOrderSide.Buy;
            default:
                throw new ArgumentOutOfRangeException($"{Helpers.EnumHelper.Description(action)} не поддерживается Kucoin.");
        }
    }
    
    /// <summary>
    /// Applies one incremental level to the live dictionaries. A size of 0 deletes the price;
    /// deleting a price that is absent is a no-op, because Dictionary.Remove just returns false. A
    /// known price has its PriceLevel mutated in place and keeps its original timestamp. An unknown
    /// price is added with the current UTC time. The dictionaries must already exist, which
    /// GetOrderBookStartingDictAsync ensures.
    /// </summary>
    private void UpdatePriceLevel(KucoinBookOrderInfo level, bool isAsk)
    {
        if (level.Size == 0) // Remove price level
        {
            if (isAsk)
                DictAskPrices.Remove(level.Price);
            else
                DictBidPrices.Remove(level.Price);
        }
        else // Add/update price level
        {
            if (isAsk)
            {
                if (DictAskPrices.TryGetValue(level.Price, out PriceLevel? existing))
                {
                    existing.Size = level.Size;
                }
                else
                {
                    PriceLevel newLevel = new PriceLevel(level.Price, level.Size, DateTime.UtcNow);
                    DictAskPrices.Add(level.Price, newLevel);
                }
            }
            else
            {
                if (DictBidPrices.TryGetValue(level.Price, out PriceLevel? existing))
                {
                    existing.Size = level.Size;
                }
                else
                {
                    PriceLevel newLevel = new PriceLevel(level.Price, level.Size, DateTime.UtcNow);
                    DictBidPrices.Add(level.Price, newLevel);
                }
            }
        }
    }



    /// <summary>
    /// Refresh the order book by its updated version
    /// </summary> 
    /// <param name="book">WS order book info</param>
    /// <returns>Order book</returns>
    private OrderBook ReworkOrderBook(OrderBook book)
    {
        // Convert bids to list, sort them, and take top N
        var topBids = DictBidPrices.OrderByDescending(kv => kv.Key)
            .Take(book.Levels)
            .Select(kv => kv.Value)
            .ToList();

        // Convert asks to list, sort them, and take top N
        var topAsks = DictAskPrices.OrderBy(kv => kv.Key)
            .Take(book.Levels)
            .Select(kv => kv.Value)
            .ToList();
        // Asks are taken lowest-first so the N best survive Take, the same levels the initial
        // snapshot keeps (ascending then Take); reversing then inserts them highest to lowest.
        topAsks.Reverse();
        // Insert asks first
        foreach (var ask in topAsks)
        {
            book.Insert(MarketDataType.Ask, ask.Price, ask.Size);
        }
        // Insert bids next
        foreach (var bid in topBids)
        {
            // Each side yields at most book.Levels entries. With Levels 20 and 35 stored bids,
            // only the 20 highest prices are inserted.
            book.Insert(MarketDataType.Bid, bid.Price, bid.Size);
        }

        return book;
    }
    
    /// <summary>
    /// Produces the same top-N selection as ReworkOrderBook, but through bounded sorted lists and
    /// on a cleared book. Bids use a descending comparer, so the last index holds the lowest bid;
    /// asks are ascending, so the last index holds the highest ask. Trimming after every insert
    /// keeps each list at no more than Levels entries. For example, with Levels 2 and bids arriving
    /// as 5, 7, 6: the list becomes [7,5], then [7,6,5], and 5 is dropped.
    /// </summary>
    private OrderBook ReworkOrderBook_v2(OrderBook book)
    {
        // Step 1: Sort bids in descending order using a SortedList
        SortedList<double, double> sortedBids = new SortedList<double, double>
            (Comparer<double>.Create((x, y) => y.CompareTo(x)));

        // Step 2: Sort asks in ascending order using a SortedList
        SortedList<double, double> sortedAsks = new SortedList<double, double>();

        // Insert bids into sorted list
        foreach (var kvp in DictBidPrices.Select(x => new { x.Value.Price, x.Value.Size }))
        {
            double price = kvp.Price;
            // The indexer overwrites an existing key instead of throwing. Keys come from a
            // dictionary, so they are already unique.
            sortedBids[price] = kvp.Size;

            // If we have more bids than levels, remove the lowest one
            if (sortedBids.Count > book.Levels)
            {
                sortedBids.RemoveAt(sortedBids.Count - 1); // Remove the last (lowest)
            }
        }

        // Insert asks into sorted list
        foreach (var kvp in DictAskPrices.Select(x => new { x.Value.Price, x.Value.Size }))
        {
            double price = kvp.Price;
            sortedAsks[price] = kvp.Size;

            // If we have more asks than levels, remove the highest one
            if (sortedAsks.Count > book.Levels)
            {
                sortedAsks.RemoveAt(sortedAsks.Count - 1); // Remove the last (highest)
            }
        }

        // Step 3: Populate our order book from the sorted data
        // First insert asks
        book.Clear();
        // Asks go in lowest first here, whereas ReworkOrderBook inserts them highest first.
        foreach (var ask in sortedAsks)
        {
            book.Insert(MarketDataType.Ask, ask.Key, ask.Value);
        }

        // Then insert bids
        foreach (var bid in sortedBids)
        {
            book.Insert(MarketDataType.Bid, bid.Key, bid.Value);
        }

        return book;
    }

    

    /// <summary>
    /// Fetches a level-2 snapshot and rebuilds both price dictionaries from it, so any levels
    /// applied earlier by UpdatePriceLevel are discarded. The returned book is fixed at 20 levels
    /// per side, and later renders use that Levels value.
    /// </summary>
    private async Task<OrderBook> GetOrderBookStartingDictAsync(
        KucoinMarketType marketType,
        string symbol,
        double depth = 1)
    {
        OrderBook orderBook = new OrderBook { Levels = 20 };


        GetOrderBookRequest request = new GetOrderBookRequest(symbol);
        BaseApiResponse<KucoinOrderBookSnapshot> response;


        // Every non-Spot market type uses the futures snapshot endpoint.
        if (marketType == KucoinMarketType.Spot)
        {
            response = await GetLevel2OrderBook(request);
        }
        else
        {
            response = await GetLevel2OrderBookFuture(request);
        }

        
        // Initialize dictionaries
        DictAskPrices = new Dictionary<double, PriceLevel>();
        DictBidPrices = new Dictionary<double, PriceLevel>();
        // Dictionary.Add throws ArgumentException if the snapshot lists the same price twice on
        // one side. Snapshot levels are stamped with local time, while UpdatePriceLevel stamps new
        // levels in UTC.
        foreach (KucoinBookOrderInfo ask in response.Data.Asks)
        {
            PriceLevel level = new PriceLevel(ask.Price, ask.Size, DateTime.Now);
            DictAskPrices.Add(ask.Price, level);
        }

        foreach (KucoinBookOrderInfo bid in response.Data.Bids)
        {
            PriceLevel level = new PriceLevel(bid.Price, bid.Size, DateTime.Now);
            DictBidPrices.Add(bid.Price, level);
        }
        // Take on an ascending sort keeps the best (lowest) ask prices, the same levels
        // ReworkOrderBook later builds from the dictionary. With asks 10,11,...,40 and 20 levels
        // this keeps 10..29.
        foreach(var pair in DictAskPrices.OrderBy(k => k.Key).Take(orderBook.Levels))
        {
            orderBook.Insert(MarketDataType.Ask, pair.Value.Price, pair.Value.Size);
        }
        // A descending sort followed by Take keeps the highest bids. For example, bids 1 through
        // 30 with 20 levels keep 30 down to 11.
        foreach (var pair in DictBidPrices.OrderByDescending(k => k.Key).Take(orderBook.Levels))
        {
            orderBook.Insert(MarketDataType.Bid, pair.Value.Price, pair.Value.Size);
        }
     



        return orderBook;



    }

    /// <summary>
    /// Null options default to GTC, and every TimeInForce other than IOC or FOK also becomes GTC
    /// rather than being rejected.
    /// </summary>
    private KucoinTimeInForce GetKucoinTimeInForce(CommonTradingOptions options)
    {
        if (options == null)
        {
            return KucoinTimeInForce.GTC;
        }
        switch (options.TimeInForce)
        {
            case TimeInForce.IOC:
                return KucoinTimeInForce.IOC;
            case TimeInForce.FOK:
                return KucoinTimeInForce.FOK;
            default:
                return KucoinTimeInForce.GTC;
        }
    }

    /// <summary>
    /// Copies the credentials and connection settings, then configures the shared request client
    /// with the API key header, the reference and the rate-limit switch.
    /// </summary>
    public override void Configure(ClientConfiguration configuration)
    {
        _apiKey = configuration.ApiKey;
        _secretKey = configuration.SecretKey;
        _requestClient.SetRateLimiting(configuration.EnableRateLimiting);
        _requestClient.SetAPIKey("X-API-KEY", _apiKey);
        _requestClient.SetReference("reference", configuration.Reference);
        ConnectionId = configuration.ConnectionId;
        ServerName = configuration.ServerName;
        IsTestMode = configuration.IsTestMode;
        // The passphrase is set only by the exchange-specific configuration; otherwise the
        // previous value of _passphrase is passed to the processor.
        if  (configuration is KucoinClientConfiguration cfg)
        {
            _passphrase = cfg.Passphrase;
        }

        // The processor is built after the passphrase step so that it receives the passphrase.
        // Each call creates a new processor with a new cache manager, so responses cached under an
        // earlier configuration are not carried over.
        _apiProcessor = new KucoinAPIProcessor(_apiKey, _secretKey, _passphrase, new APICacheManager());
        // The cache time is applied to the processor just created; the processor shares this
        // client's request client.
        _apiProcessor.SetCacheTime(configuration.CacheTime);
        _apiProcessor.RequestClient = _requestClient;
    }
    /// <summary>
    /// Forwards to AmendOrder with the request unchanged.
    /// </summary>
    public override async Task ChangeOrder(IRequest request)
    {
        await AmendOrder(request);
    }


    /// <summary>
    /// Forwards to GetLeverageAsync and returns its value directly.
    /// </summary>
    public override async Task<double> GetLeverage(Instrument instrument)
    {
        return await GetLeverageAsync(instrument);
    }

    /// <summary>
    /// Forwards to AmendLeverage, whose boolean result reports whether the change succeeded.
    /// </summary>
    public override async Task<bool> ChangeInitialLeverage(Instrument instrument, double leverage)
    {
        return await AmendLeverage(instrument, leverage);
    }

    /// <summary>
    /// The request argument is ignored; connecting always means starting the user-data connection
    /// through ConnectToUserData.
    /// </summary>
    public override async Task<bool> Connect(IRequest request)
    {
        return await ConnectToUserData();
    }
}
