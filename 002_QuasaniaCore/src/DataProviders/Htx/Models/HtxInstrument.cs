using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Quasania.Core.DataProviders.Htx.Enums;

namespace Quasania.Core.DataProviders.Htx.Models;

/// <summary>
/// Represents a contract detail record for Huobi futures instruments.
/// </summary>
[Serializable]
public class HtxInstrument
{
    /// <summary>
    /// Gets or sets the type of contract.
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    [ReadOnly(true)]
    public MarketType Type { get; set; }

    /// <summary>
    /// Gets or sets the type of symbol.
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    [ReadOnly(true)]
    public string Symbol { get; set; }

    /// <summary>
    /// XmlIgnore keeps Type, Symbol and ExchangeSymbol out of XML serialization, so a round trip
    /// through XmlSerializer loses them.
    /// </summary>
    [XmlIgnore]
    [Category("Main")]
    [ReadOnly(true)]
    public string ExchangeSymbol { get; set; }

    /// <summary>
    /// Category and ReadOnly group these properties in a property grid and block editing there;
    /// they do not stop code from setting values.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Status { get; set; } // "ok"

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Tags { get; set; } // "etp", "activities", etc.

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string State { get; set; } // "online", "offline", etc.

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Tm { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public int? Fp { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public int? Tpp { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Sp { get; set; }

    /// <summary>
    /// Typed as object, so the runtime type is not fixed here; check it before casting. The same
    /// holds for Cd.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public object D { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Bcdn { get; set; } // Trading base currency (e.g., "BTC")

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? Toa { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? Tca { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? Voa { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? Vca { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Qcdn { get; set; } // Quote currency (e.g., "USD")

    [Category("Provider specific")]
    [ReadOnly(true)]
    public decimal? Elr { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Qc { get; set; } // Quote currency code (e.g., "USD")

    [Category("Provider specific")]
    [ReadOnly(true)]
    public int? Tap { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public int? Ttp { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Sn { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? W { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public bool? Te { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public bool? Ve { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public bool? Dl { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Bc { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public bool? We { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public object Cd { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public bool? Ce { get; set; }

    [Category("Provider specific")]
    [ReadOnly(true)]
    public long? Tet { get; set; }

    /// <summary>
    /// Non-nullable, unlike the fields above: an unset minimum reads as 0 and cannot be told apart
    /// from a real zero.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public double Minoa { get; set; } // Minimum order amount

    [Category("Provider specific")]
    [ReadOnly(true)]
    public double Minov { get; set; } // Minimum order value

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string ContractCode { get; set; } // Huobi future contract code

    [Category("Provider specific")]
    [ReadOnly(true)]
    public decimal ContractSize { get; set; } // Contract size (BTC for BTC contracts, coins for others)

    [Category("Provider specific")]
    [ReadOnly(true)]
    public decimal PriceTick { get; set; } // Minimum price fluctuation

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string DeliveryDate { get; set; } // Settlement delivery date

    /// <summary>
    /// Dates and times stay as text; this class does no parsing or time-zone conversion.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public string DeliveryTime { get; set; } // Settlement delivery time (UTC+08)

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string CreateDate { get; set; } // Listing date

    /// <summary>
    /// An unset value reads as 0, which the status codes above treat as delisted.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public int ContractStatus { get; set; } // Contract status (1: Listed, 0: Delisted)

    /// <summary>
    /// Elements are untyped; check each element's runtime type before use.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public List<object> Adjust { get; set; } // List of due settlement adjustment coefficients

    [Category("Provider specific")]
    [ReadOnly(true)]
    public List<object> PriceEstimated { get; set; } // Estimated settlement price

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string SettlementDate { get; set; } // Settlement time

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string SupportMarginMode { get; set; } // Margin type (cross, isolated or both)

    /// <summary>
    /// An unset value reads as 0, the pre-open code.
    /// </summary>
    [Category("Provider specific")]
    [ReadOnly(true)]
    public int OpenType { get; set; } // Contract type (1: standard contract, 0: pre-open contract)

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string BusinessType { get; set; } // Business type ('swap': USDT-margined)

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string Pair { get; set; } // Contract pairs

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string ContractType { get; set; } // Contract type (e.g., "swap" for perpetual swap)

    [Category("Provider specific")]
    [ReadOnly(true)]
    public string TradePartition { get; set; } // Trade partition (e.g., "usdt" for USDT-M contracts)
    
    /// <summary>
    /// Display text with four fields only; null strings print as empty. For example, Symbol
    /// "btcusdt" and Status "ok" give "... Symbol: btcusdt ... Status: ok".
    /// </summary>
    public override string ToString()
    {
        return $"Type: {this.Type} Symbol: {this.Symbol} ExchangeSymbol: {this.ExchangeSymbol} Status: {this.Status}";
    }
}
