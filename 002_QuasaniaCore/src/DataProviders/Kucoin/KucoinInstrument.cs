/*
 * Holds one instrument's metadata as Newtonsoft reads it from JSON, with each JsonProperty mapping
 * a lowercase key to a property; keys absent from the payload leave their nullable properties
 * null. Type is excluded from both JSON and XML, and Symbol from XML, so the code that builds an
 * instance must fill Type itself. Category and ReadOnly attributes group the properties for
 * property-grid display, and ToString makes the symbol the text shown wherever the instance is
 * listed.
 */
using Quasania.Core.DataProviders.Kucoin.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Quasania.Core.DataProviders.Common.Converters;
using System.ComponentModel;
using Newtonsoft.Json.Converters;
using System.Xml.Serialization;

namespace Quasania.Core.DataProviders.Kucoin
{

	[Serializable]
	public class KucoinInstrument : IKucoinInstrument
	{
		/// <summary>
		/// Ignored by both serializers, so it is never read from a payload; unless assigned by the
		/// caller it keeps the enum's default value.
		/// </summary>
		[XmlIgnore]
		[JsonIgnore]
		[Category("Main")]
		[ReadOnly(true)]
		public KucoinMarketType Type { get; set; }

		/// <summary>
		/// Having no JsonProperty, Newtonsoft matches this to a "symbol" key by case-insensitive
		/// name when reading and writes it as "Symbol"; XmlIgnore keeps it out of XML output.
		/// </summary>
		[XmlIgnore]
		[Category("Main")]
		[ReadOnly(true)]
		public string Symbol { get; set; }


		[JsonProperty("name")]
		[Category("Provider specific")]
		public string Name { get; set; }

		[JsonProperty("rootSymbol")]
		[Category("Provider specific")]
		public string RootSymbol { get; set; }

		[JsonProperty("market")]
		[Category("Provider specific")]
		public string Market { get; set; }

		[JsonProperty("baseCurrency")]
		[Category("Provider specific")]
		public string BaseCurrency { get; set; }

		[JsonProperty("quoteCurrency")]
		[Category("Provider specific")]
		public string QuoteCurrency { get; set; }

		[JsonProperty("settleCurrency")]
		[Category("Provider specific")]
		public string SettleCurrency { get; set; }

		[JsonProperty("feeCurrency")]
		[Category("Provider specific")]
		public string FeeCurrency { get; set; }

		//Minimum order quantity
		[JsonProperty("baseMinSize")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? BaseMinSize { get; set; }

		/// <summary>
		/// Unlike BaseMinSize, these size limits stay raw strings, so any numeric comparison needs
		/// the caller to parse them first.
		/// </summary>
		[JsonProperty("quoteMinSize")]
		[Category("Provider specific")]
		public string QuoteMinSize { get; set; }

		[JsonProperty("baseMaxSize")]
		[Category("Provider specific")]
		public string BaseMaxSize { get; set; }

		[JsonProperty("quoteMaxSize")]
		[Category("Provider specific")]
		public string QuoteMaxSize { get; set; }

		/// <summary>
		/// Fields carrying StringToDoubleConverter go through that converter, while the plain
		/// double? fields further down use Newtonsoft's default number handling.
		/// </summary>
		[JsonProperty("lotSize")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? LotSize { get; set; }

		//Minimum order amount
		[JsonProperty("minFunds")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? MinFunds { get; set; }

		[JsonProperty("baseIncrement")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? BaseIncrement { get; set; }

		[JsonProperty("quoteIncrement")]
		[Category("Provider specific")]
		public string QuoteIncrement { get; set; }

		[JsonProperty("priceIncrement")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? PriceIncrement { get; set; }

		[JsonProperty("tickSize")]
		[JsonConverter(typeof(StringToDoubleConverter))]
		[Category("Provider specific")]
		public double? TickSize { get; set; }

		[JsonProperty("indexPriceTickSize")]
		[Category("Provider specific")]
		public string IndexPriceTickSize { get; set; }

		/// <summary>
		/// Nullable so that a flag missing from the payload (null) stays distinct from an explicit
		/// false.
		/// </summary>
		[JsonProperty("isMarginEnabled")]
		[Category("Provider specific")]
		public bool? IsMarginEnabled { get; set; }

		[JsonProperty("enableTrading")]
		[Category("Provider specific")]
		public bool? EnableTrading { get; set; }
		
		[JsonProperty("maxLeverage")]
		[Category("Provider specific")]
		public double? MaxLeverage { get; set; }

		[JsonProperty("initialMargin")]
		[Category("Provider specific")]
		public double? InitialMargin { get; set; }
		
		[JsonProperty("maintainMargin")]
		[Category("Provider specific")]
		public double? MaintainMargin { get; set; }


		[JsonProperty("feeCategory")]
		[Category("Provider specific")]
		public int? FeeCategory { get; set; }

		[JsonProperty("makerFeeRate")]
		[Category("Provider specific")]
		public double? MakerFeeRate { get; set; }

		[JsonProperty("takerFeeRate")]
		[Category("Provider specific")]
		public double? TakerFeeRate { get; set; }

		[JsonProperty("makerFeeCoefficient")]
		[Category("Provider specific")]
		public string MakerFeeCoefficient { get; set; }

		[JsonProperty("takerFeeCoefficient")]
		[Category("Provider specific")]
		public string TakerFeeCoefficient { get; set; }

		[JsonProperty("status")]
		[Category("Provider specific")]
		public string Status { get; set; }



		/// <summary>
		/// Has no Category attribute, so it is not grouped under "Provider specific" with its
		/// neighbours.
		/// </summary>
		[JsonProperty("markPrice")]
		public double? MarkPrice { get; set; }

		[JsonProperty("indexPrice")]
		[Category("Provider specific")]
		public double? IndexPrice { get; set; }


		[JsonProperty("lastTradePrice")]
		[Category("Provider specific")]
		public double? LastTradePrice { get; set; }

		[JsonProperty("turnoverOf24h")]
		[Category("Provider specific")]
		public double? TurnoverOf24h { get; set; }

		[JsonProperty("volumeOf24h")]
		[Category("Provider specific")]
		public double? VolumeOf24h { get; set; }

		[JsonProperty("openInterest")]
		[Category("Provider specific")]
		public double? OpenInterest { get; set; }

		[JsonProperty("multiplier")]
		[Category("Provider specific")]
		public double? Multiplier { get; set; }

		[JsonProperty("priceLimitRate")]
		[Category("Provider specific")]
		public string PriceLimitRate { get; set; }


		[JsonProperty("st")]
		[Category("Provider specific")]
		public bool? ST { get; set; }

		[JsonProperty("callauctionIsEnabled")]
		[Category("Provider specific")]
		public bool? CallauctionIsEnabled { get; set; }

		/// <summary>
		/// The date fields keep the raw long values from the payload; nothing here converts them to
		/// DateTime.
		/// </summary>
		[JsonProperty("firstOpenDate")]
		[Category("Provider specific")]
		public long? FirstOpenDate { get; set; }

		[JsonProperty("expireDate")]
		[Category("Provider specific")]
		public long? ExpireDate { get; set; }

		[JsonProperty("settleDate")]
		[Category("Provider specific")]
		public long? SettleDate { get; set; }

		[JsonProperty("marketStage")]
		[Category("Provider specific")]
		public string MarketStage { get; set; }

		/// <summary>
		/// Null when the key is absent; an empty JSON array gives an empty list.
		/// </summary>
		[JsonProperty("sourceExchanges")]
		[Category("Provider specific")]
		public List<string> SourceExchanges { get; set; }

		/// <summary>
		/// Interpolating a null Symbol yields an empty string rather than null.
		/// </summary>
		public override string ToString()
		{
			return $"{Symbol}";
		}
	}
}
