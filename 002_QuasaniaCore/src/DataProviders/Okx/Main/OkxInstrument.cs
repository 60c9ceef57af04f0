/*
 * Holds the metadata of one exchange instrument as read from JSON by Newtonsoft.Json. Each public
 * property wraps a private field, and the JsonProperty names map the wire's camel-case keys onto
 * those properties. Properties with no JsonProperty attribute fall back to Newtonsoft's default
 * matching by property name. Tick, lot, minimum size and contract values go through
 * StringToDoubleConverter, while the order limits and times stay as raw strings. ReadOnly and
 * Category attributes lock and group the properties for a property-grid style display, and
 * ToString yields the symbol.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;
using Quasania.Core.DataProviders.Okx.Enums;

namespace Quasania.Core.DataProviders.Okx.Main
{
    /// <summary>
    /// There is no constructor, so every field starts at its default: null for strings, arrays and
    /// nullable doubles, 0 for Notional and CtVal, and the enum's zero value for Type.
    /// </summary>
    public class OkxInstrument
    {
        private MarketType _Type;                  // Supported types: SPOT, SWAP, FUTURES, OPTION      
        private string _Symbol;                    // eg BTC-USDT, ...      
        private string _BaseCcy;                   // eg BTC, ..
        private double _Notional;
        private string _QuoteCcy;                  // eg USDT, ...
        private double? _TickSz;                   // eg 5, ...
        private double? _LotSz;                    // eg 0.01, ...
        private double? _MinSz;                    // eg 0.1, ...
        private String _State;                     // live, suspend, expired
        private String _InstFamily;                
        private String _CtType;                    // linear, inverse,
        private double _CtVal;                     // eg 100, ... Contract value
        private double? _CtMult;                   // eg 1, ... Contract multiplier
        private String _CtValCcy;                  // eg BTC, ... Contract value currency
        private String _Lever;                     // eg 1, ...
        private String _ListTime;                  // listing time in milliseconds
        private String _ExpTime;                   // expiration time in milliseconds
        private String _SettleCcy;                 // eg BTC, ...
        private String _OpenType;                  // eg fix_price, ...
        private String _RuleType;                  // eg spot, ...
        private String _MaxLmtSz;                  // eg 1000, ... Max limit order size
        private String _MaxMktSz;                  // eg 1000, ... Max market order size
        private String _MaxStopSz;                 // eg 1000, ... Max stop order size
        private String _MaxTriggerSz;              // eg 1000, ... Max trigger order size
        private String _MaxTwapSz;                 // eg 1000, ... Max TWAP order size
        private String _MaxIcebergSz;              // eg 1000, ... Max iceberg order size
        private String _MaxLmtAmt;                 // eg 1000, ... Max limit order amount
        private String _MaxMktAmt;                 // eg 1000, ... Max market order amount
        private Models.Filter[] _Filters;              // Filter array



        /// <summary>
        /// XmlIgnore keeps Type and Symbol out of XML serialization even though JSON still fills
        /// them; the other properties carry no such exclusion. The instType text is read into the
        /// MarketType enum, so it must correspond to one of that enum's members.
        /// </summary>
        [XmlIgnore]
        [ReadOnly(true)]
        [Category("Main")]
        [JsonProperty("instType")]
        public MarketType Type { get => _Type; set => _Type = value; }


        [XmlIgnore]
        [ReadOnly(true)]
        [Category("Main")]
        [JsonProperty("instId")]
        public string Symbol { get => _Symbol; set => _Symbol = value; }

        /// <summary>
        /// There is no JsonProperty here, so Newtonsoft matches the key by the property name
        /// itself, for example baseCcy.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        public string BaseCcy { get => _BaseCcy; set => _BaseCcy = value; }

        /// <summary>
        /// This property is not nullable and has no converter, so an instrument whose JSON lacks
        /// the key reads as 0 rather than as unknown.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        public double Notional { get => _Notional; set => _Notional = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        public string QuoteCcy { get => _QuoteCcy; set => _QuoteCcy = value; }

        /// <summary>
        /// The property is nullable, so a missing tickSz leaves null, and callers can tell an
        /// absent value from a zero one. The value goes through StringToDoubleConverter instead of
        /// default number handling.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("tickSz")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? TickSz { get => _TickSz; set => _TickSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("lotSz")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? LotSz { get => _LotSz; set => _LotSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("minSz")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? MinSz { get => _MinSz; set => _MinSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("state")]
        public String State { get => _State; set => _State = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("instFamily")]
        public String InstFamily { get => _InstFamily; set => _InstFamily = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("ctType")]
        public String CtType { get => _CtType; set => _CtType = value; }

        /// <summary>
        /// Unlike CtMult, this is not nullable, so a missing ctVal leaves 0. Any size computed by
        /// multiplying a contract count by it then comes out as 0, for example 5 contracts times 0
        /// is 0.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("ctVal")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double CtVal { get => _CtVal; set => _CtVal = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("ctMult")]
        [JsonConverter(typeof(StringToDoubleConverter))]
        public double? CtMult { get => _CtMult; set => _CtMult = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("ctValCcy")]
        public String CtValCcy { get => _CtValCcy; set => _CtValCcy = value; }

        /// <summary>
        /// The leverage is kept as text with no conversion, so it must be parsed before any
        /// arithmetic.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("lever")]
        public String Lever { get => _Lever; set => _Lever = value; }

        /// <summary>
        /// The listing and expiry times stay as raw strings. Callers must parse the millisecond
        /// count themselves before comparing or converting them to dates.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("listTime")]
        public String ListTime { get => _ListTime; set => _ListTime = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("expTime")]
        public String ExpTime { get => _ExpTime; set => _ExpTime = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("settleCcy")]
        public String SettleCcy { get => _SettleCcy; set => _SettleCcy = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("openType")]
        public String OpenType { get => _OpenType; set => _OpenType = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("ruleType")]
        public String RuleType { get => _RuleType; set => _RuleType = value; }

        /// <summary>
        /// All the max size and amount limits from here on are kept as strings with no converter.
        /// They must be parsed before any numeric comparison, because comparing them as strings
        /// orders "900" after "1000".
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxLmtSz")]
        public String MaxLmtSz { get => _MaxLmtSz; set => _MaxLmtSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxMktSz")]
        public String MaxMktSz { get => _MaxMktSz; set => _MaxMktSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxStopSz")]
        public String MaxStopSz { get => _MaxStopSz; set => _MaxStopSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxTriggerSz")]
        public String MaxTriggerSz { get => _MaxTriggerSz; set => _MaxTriggerSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxTwapSz")]
        public String MaxTwapSz { get => _MaxTwapSz; set => _MaxTwapSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxIcebergSz")]
        public String MaxIcebergSz { get => _MaxIcebergSz; set => _MaxIcebergSz = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxLmtAmt")]
        public String MaxLmtAmt { get => _MaxLmtAmt; set => _MaxLmtAmt = value; }

        [ReadOnly(true)]
        [Category("Provider specific")]
        [JsonProperty("maxMktAmt")]
        public String MaxMktAmt { get => _MaxMktAmt; set => _MaxMktAmt = value; }

        /// <summary>
        /// Filters has no JsonProperty, so it is matched by name from a filters key, and it stays
        /// null when that key is absent.
        /// </summary>
        [ReadOnly(true)]
        [Category("Provider specific")]
        public Models.Filter[] Filters { get => _Filters; set => _Filters = value; }

        /// <summary>
        /// The method returns the instrument id held in Symbol, and it returns null while Symbol
        /// has not been set.
        /// </summary>
        public override string ToString()
        {
            return _Symbol;
        }




    }
}
