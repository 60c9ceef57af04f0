using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DxFeed.Models.Request;

/// <summary>
///     Запрос GET - получение инструментов
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class GetInstrumentsRequest : IRequest
{
}
