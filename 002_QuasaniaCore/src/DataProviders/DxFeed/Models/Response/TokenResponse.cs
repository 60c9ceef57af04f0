using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DxFeed.Models.Response;

/// <summary>
///     Ответ Token
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class TokenResponse : IResponse
{
    /// <summary>
    ///     Статус запроса
    /// </summary>
    [DataMember(Order = 1)]
    public string? Status { get; set; }

    /// <summary>
    ///     Причина отказа
    /// </summary>
    [DataMember(Order = 2)]
    public string? Reason { get; set; }

    /// <summary>
    ///     Токен авторизации
    /// </summary>
    [DataMember(Order = 2)]
    public string? Token { get; set; }
}
