using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.DxFeed.Models.Request;

/// <summary>
///     Запрос GET - получение токена
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class GetTokenRequest : IRequest
{
    /// <summary>
    ///     Логин
    /// </summary>
    [DataMember(Order = 1, Name = "login")]
    public string? Login { get; set; }

    /// <summary>
    ///     Пароль
    /// </summary>
    [DataMember(Order = 2, Name = "password")]
    public string? Password { get; set; }
}
