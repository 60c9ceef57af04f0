using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

// ReSharper disable StringLiteralTypo

namespace Quasania.Core.DataProviders.DxFeed.Models.Response;

/// <summary>
///     Ответ списка инструментов
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class InstrumentsResponse : IResponse
{
    /// <summary>
    ///     Список инструментов
    /// </summary>
    [DataMember(Order = 1)]
    public List<DxFeedInstrument>? Instruments { get; set; }
}
