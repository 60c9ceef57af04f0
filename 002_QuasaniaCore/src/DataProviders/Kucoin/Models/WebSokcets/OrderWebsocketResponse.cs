using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Kucoin.Enums;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets;

/// <summary>
/// Deserialized from private order events on the socket. The numeric fields arrive as strings and
/// go through StringToDoubleConverter, so each is null when the field is absent. Non-nullable
/// enum fields fall back to their default member when missing, since NullValueHandling.Ignore
/// leaves the property untouched.
/// </summary>
public class OrderWebsocketResponse : IWebSocketResponse
{
    /// <summary>
    /// Символ торговой пары
    /// </summary>
    [JsonProperty("symbol")]
    public string Symbol { get; set; }

    /// <summary>
    /// Тип ордера
    /// </summary>
    [JsonProperty("orderType", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderType OrderType { get; set; }

    /// <summary>
    /// Тип торговли отдельно для cross и isolated маржи
    /// </summary>
    [JsonProperty("tradeType", NullValueHandling = NullValueHandling.Ignore)]
    public string? TradeType { get; set; }

    /// <summary>
    /// Направление ордера: "buy" или "sell"
    /// </summary>
    [JsonProperty("side")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinOrderSide Side { get; set; }

    /// <summary>
    /// Отмененный объем ордера (заполняется после отмены)
    /// </summary>
    [JsonProperty("canceledSize", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? CanceledSize { get; set; }

    /// <summary>
    /// Уникальный идентификатор ордера, созданного системой Kucoin
    /// </summary>
    [JsonProperty("orderId")]
    public string OrderId { get; set; }

    /// <summary>
    /// Тип ликвидности - taker или maker
    /// </summary>
    [JsonProperty("liquidity", NullValueHandling = NullValueHandling.Ignore)]
    public string Liquidity { get; set; }

    /// <summary>
    /// Режим маржи для аккаунта: "isolated" или "cross"
    /// </summary>
    [JsonProperty("marginMode", NullValueHandling = NullValueHandling.Ignore)]
    public string? MarginMode { get; set; }

    /// <summary>
    /// Тип события ордера: open, match, filled, canceled, update
    /// </summary>
    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    public KucoinWebsocketOrderType Type { get; set; }

    /// <summary>
    /// Тип комиссии: taker_fee или maker_fee
    /// </summary>
    [JsonProperty("feeType", NullValueHandling = NullValueHandling.Ignore)]
    public string FeeType { get; set; }
    /// <summary>
    /// Время размещения ордера - unix timestamp в наносекундах
    /// </summary>
    [JsonProperty("orderTime")]
    public long OrderTime { get; set; }

    /// <summary>
    /// Объем ордера
    /// </summary>
    [JsonProperty("size")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Size { get; set; }

    /// <summary>
    /// Исполненный объем ордера
    /// </summary>
    [JsonProperty("filledSize", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? FilledSize { get; set; }

    /// <summary>
    /// Цена ордера
    /// </summary>
    [JsonProperty("price")]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? Price { get; set; }

    /// <summary>
    /// Цена матчинга
    /// </summary>
    [JsonProperty("matchPrice", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? MatchPrice { get; set; }

    /// <summary>
    /// Объем матчинга
    /// </summary>
    [JsonProperty("matchSize", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? MatchSize { get; set; }

    /// <summary>
    /// Оставшийся объем ордера
    /// </summary>
    [JsonProperty("remainSize", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double? RemainSize { get; set; }

    /// <summary>
    /// Идентификатор сделки
    /// </summary>
    [JsonProperty("tradeId", NullValueHandling = NullValueHandling.Ignore)]
    public string TradeId { get; set; }

    /// <summary>
    /// Идентификатор ордера, предоставленный клиентом при размещении.
    /// </summary>
    [JsonProperty("clientOid", NullValueHandling = NullValueHandling.Ignore)]
    public string? ClientOid { get; set; }

    /// <summary>
    /// Предыдущий объем ордера.
    /// </summary>
    [JsonProperty("oldSize", NullValueHandling = NullValueHandling.Ignore)]
    public string? OldSize { get; set; }

    /// <summary>
    /// Статус ордера
    /// </summary>
    [JsonProperty("status")]
    [JsonConverter(typeof(StringEnumConverter))]
    public OrderStatus Status { get; set; }

    /// <summary>
    /// Время события
    /// </summary>
    [JsonProperty("ts")]
    public long Timestamp { get; set; }

    /// <summary>
    /// Идентификатор пользователя Kucoin
    /// </summary>
    [JsonProperty("userId", NullValueHandling = NullValueHandling.Ignore)]
    public string UserId { get; set; }

    /// <summary>
    /// Оставшиеся средства в ордере
    /// </summary>
    [JsonProperty("remainFunds", NullValueHandling = NullValueHandling.Ignore)]
    public string RemainFunds { get; set; }
}
