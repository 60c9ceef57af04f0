using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

// ReSharper disable StringLiteralTypo

namespace Quasania.Core.DataProviders.DxFeed.Models.Request;

/// <summary>
///     Запрос поиска инструментов
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class FindInstrumentsRequest : IRequest
{
    /// <summary>
    ///     Тип
    /// </summary>
    [DataMember(Name = "TYPE", Order = 1)]
    public string? Type { get; set; }

    /// <summary>
    ///     Символ
    /// </summary>
    [DataMember(Name = "SYMBOL", Order = 2)]
    public string? Symbol { get; set; }
}
