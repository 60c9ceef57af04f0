/*
 * Holds the contract details of one instrument as plain settable properties, with no logic of its
 * own. Each property carries a Category attribute, so a property grid shows it under "Main" or
 * "Provider specific". Every Main property is marked XmlIgnore, so XmlSerializer writes and reads
 * only the provider-specific ones. InstrumentsResponse carries lists of these objects, and nothing
 * here checks or links the values, so any combination a caller sets is kept as is.
 */
using System;
using System.Xml.Serialization;

namespace Quasania.Core.DataProviders.InteractiveBrokers.Models
{
    /// <summary>
    /// Serializable makes binary and data-contract serialization work on the backing fields, which
    /// XmlIgnore does not affect, so the Main values are still included there.
    /// </summary>
    [Serializable]
    public class IBInstrument
    {
        /// <summary>
        /// Because of XmlIgnore, after an XmlSerializer round trip ConId reads 0, MinTick reads 0.0
        /// and the Main strings read null, so a caller that needs them must set them again.
        /// </summary>
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public int ConId { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string Type { get; set; }

        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string Symbol { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string LocalSymbol { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string LongName { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string Exchange { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string Currency { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string Multiplier { get; set; }

        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public double MinTick { get; set; }
        [System.ComponentModel.Category("Main")]
        [XmlIgnore]
        public string TradingHours { get; set; }

        /// <summary>
        /// From here on no property has XmlIgnore, so these are the ones XmlSerializer writes;
        /// unset value types serialize as 0 or false.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public string MarketName { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public int PriceMagnifier { get; set; }


        [System.ComponentModel.Category("Provider specific")]
        public string OrderTypes { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string ValidExchanges { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public int UnderConId { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string ContractMonth { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string Industry { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string Category { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string Subcategory { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string TimeZoneId { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string LiquidHours { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string EvRule { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public double EvMultiplier { get; set; }


        [System.ComponentModel.Category("Provider specific")]
        public int MdSizeMultiplier { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public int AggGroup { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string UnderSymbol { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string UnderSecType { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string MarketRuleIds { get; set; }
        /// <summary>
        /// Date and time values such as this one, Maturity and IssueDate are kept as strings, so no
        /// format is checked or parsed here.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public string RealExpirationDate { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string LastTradeTime { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string StockType { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string Cusip { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string Ratings { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string DescAppend { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string BondType { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string CouponType { get; set; }
        /// <summary>
        /// Callable, Putable, Convertible and NextOptionPartial are plain bools, so an unset value
        /// cannot be told apart from false.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public bool Callable { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public bool Putable { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public double Coupon { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public bool Convertible { get; set; }


        [System.ComponentModel.Category("Provider specific")]
        public string Maturity { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string IssueDate { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string NextOptionDate { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string NextOptionType { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public bool NextOptionPartial { get; set; }


        [System.ComponentModel.Category("Provider specific")]
        public string Notes { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string LastTradeDateOrContractMonth { get; set; }
        /// <summary>
        /// Strike defaults to 0.0, which cannot be told apart from a real strike of zero; Right
        /// likewise stays null until set.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public double Strike { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string Right { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string PrimaryExch { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string TradingClass { get; set; }
        /// <summary>
        /// IncludeExpired is only a stored flag; nothing in this class acts on it.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public bool IncludeExpired { get; set; }

        /// <summary>
        /// SecIdType and SecId are separate strings; nothing here ties one to the other.
        /// </summary>
        [System.ComponentModel.Category("Provider specific")]
        public string SecIdType { get; set; }
        [System.ComponentModel.Category("Provider specific")]
        public string SecId { get; set; }

        [System.ComponentModel.Category("Provider specific")]
        public string ComboLegsDescription { get; set; }
    }
}
