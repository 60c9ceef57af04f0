using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

// ReSharper disable StringLiteralTypo

namespace Quasania.Core.DataProviders.DxFeed.Models;


/// <summary>
///     Данные аутентификации
/// </summary>
[DataContract]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class Credentials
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
