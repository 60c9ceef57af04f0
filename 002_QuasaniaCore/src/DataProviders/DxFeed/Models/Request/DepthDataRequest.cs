using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

// ReSharper disable StringLiteralTypo

namespace Quasania.Core.DataProviders.DxFeed.Models.Request;

/// <summary>
///     Запрос данных по стакану
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class DepthDataRequest : IRequest
{
    /// <summary>
    ///     Символ
    /// </summary>
    [DataMember(Order = 1, Name = "symbol")]
    public string? Symbol { get; set; }

    /// <summary>
    ///     Раздел рынка
    /// </summary>
    [DataMember(Order = 2, Name = "opol")]
    public string? Opol { get; set; }

    /// <summary>
    ///     Категория рынка (type)
    /// </summary>
    [DataMember(Order = 3, Name = "market_type")]
    public Bybit.Enums.MarketType MarketType { get; set; }

    /// <summary>
    ///     Количество строк в стакане
    /// </summary>
    [DataMember(Order = 4, Name = "levels")]
    public int Levels { get; set; }
}
