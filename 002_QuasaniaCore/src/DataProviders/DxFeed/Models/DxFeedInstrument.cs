using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Quasania.Core.DataProviders.DxFeed.Models;


/// <summary>
///     Инструмент
/// </summary>
[Serializable]
[SuppressMessage("ReSharper", "CheckNamespace")]
public class DxFeedInstrument : IDxFeedInstrument
{
    /// <summary>
    ///     Тип
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Type { get; set; }

    /// <summary>
    ///     Символ
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Symbol { get; set; }

    /// <summary>
    ///     Локальный символ
    /// </summary>
    [Category("Main")]
    public string? LocalSymbol { get; set; }
    
    /// <summary>
    ///     Описание
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Description { get; set; }

    /// <summary>
    ///     Страна
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Country { get; set; }

    /// <summary>
    ///     Биржи
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Exchanges { get; set; }

    /// <summary>
    ///     Множитель
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public double? Multiplier { get; set; }

    /// <summary>
    ///     Шаги цены
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? PriceIncrements { get; set; }

    /// <summary>
    ///     Часы работы
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? TradingHours { get; set; }
    
    /// <summary>
    ///     Валюта
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Currency { get; set; }

    /// <summary>
    ///     Класс
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    public string? Product { get; set; }

    /// <summary>
    ///     Локальное описание
    /// </summary>
    [Category("Provider specific")]
    public string? LocalDescription { get; set; }

    /// <summary>
    ///     Раздел рынка
    /// </summary>
    [Category("Provider specific")]
    public string? Opol { get; set; }

    /// <summary>
    ///     Данные торгового места
    /// </summary>
    [Category("Provider specific")]
    public string? ExchangeData { get; set; }

    /// <summary>
    ///     Базовая валюта
    /// </summary>
    [Category("Provider specific")]
    public string? BaseCurrency { get; set; }
    
    /// <summary>
    ///     Cfi
    /// </summary>
    [Category("Provider specific")]
    public string? Cfi { get; set; }

    /// <summary>
    ///     Isin
    /// </summary>
    [Category("Provider specific")]
    public string? Isin { get; set; }

    /// <summary>
    ///     Уникальный идентификатор иностранной (зарубежной) ценной
    ///     бумаги на территории Великобритании и Ирландии,
    ///     используемый для клиринга.
    /// </summary>
    [Category("Provider specific")]
    public string? Sedol { get; set; }

    /// <summary>
    ///     Cusip
    /// </summary>
    [Category("Provider specific")]
    public string? Cusip { get; set; }

    /// <summary>
    ///     Код Industry Classification Benchmark.
    /// </summary>
    [Category("Provider specific")]
    public Double? Icb { get; set; }

    /// <summary>
    ///     sicCode - Код Standard Industrial Classification.
    /// </summary>
    [Category("Provider specific")]
    public Double? Sic { get; set; }
    
    /// <summary>
    ///     Базовый инструмент
    /// </summary>
    [Category("Provider specific")]
    public string? Underlying { get; set; }

    /// <summary>
    ///     Коэффициент пересчета
    /// </summary>
    [Category("Provider specific")]
    public Double? Spc { get; set; }

    /// <summary>
    ///     Дополнительный инструмент
    /// </summary>
    [Category("Provider specific")]
    public string? AdditionalUnderlying { get; set; }

    /// <summary>
    ///     Месяц и год погашения
    /// </summary>
    [Category("Provider specific")]
    public string? Mmy { get; set; }

    /// <summary>
    ///     Дата истечения срока действия
    /// </summary>
    [Category("Provider specific")]
    public DateTime? Expiration { get; set; }

    /// <summary>
    ///     Последняя дата сделки
    /// </summary>
    [Category("Provider specific")]
    public DateTime? LastTrade { get; set; }

    /// <summary>
    ///     Страйковая цена
    /// </summary>
    [Category("Provider specific")]
    public Double? Strike { get; set; }

    /// <summary>
    ///     Стиль исполнения
    /// </summary>
    [Category("Provider specific")]
    public string? ExpirationStyle { get; set; }

    /// <summary>
    ///     Вид исполнения
    /// </summary>
    [Category("Provider specific")]
    public string? SettlementStyle { get; set; }

    /// <summary>
    ///     Дата вступления в силу первого купона
    /// </summary>
    [Category("Provider specific")]
    public DateTime? FirstInterestDate { get; set; }
    
    /// <summary>
    ///     Процентная ставка
    /// </summary>
    [Category("Provider specific")]
    public Double? InterestRate { get; set; }

    /// <summary>
    ///     Дата выпуска
    /// </summary>
    [Category("Provider specific")]
    public DateTime? IssueDate { get; set; }
}
