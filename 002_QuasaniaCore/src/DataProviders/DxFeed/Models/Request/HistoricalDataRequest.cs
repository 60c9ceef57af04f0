using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

// ReSharper disable StringLiteralTypo

namespace Quasania.Core.DataProviders.DxFeed.Models.Request;

/// <summary>
///     Запрос исторических данных
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class HistoricalDataRequest : IRequest
{
    /// <summary>
    ///     Записи
    /// </summary>
    [DataMember(Order = 1, Name = "records")]
    public string? Records { get; set; }

    /// <summary>
    ///     Инструменты
    /// </summary>
    [DataMember(Name = "symbols", Order = 2)]
    public string? Symbols { get; set; }

    /// <summary>
    ///     Дата начала выборки
    /// </summary>
    [DataMember(Name = "start", Order = 3)]
    public string? StartDate { get; set; }

    /// <summary>
    ///     Дата окончания выборки
    /// </summary>
    [DataMember(Name = "stop", Order = 4)]
    public string? EndDate { get; set; }
}
