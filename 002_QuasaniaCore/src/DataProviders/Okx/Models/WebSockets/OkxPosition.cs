/*
 * Holds one position record as read through Json.NET, with each public property bound to a JSON
 * key by its JsonProperty attribute. Most values are stored as raw text. Four numeric keys (avgPx,
 * last, pos, upl) go through StringToDoubleConverter into doubles, and cTime goes through
 * EpochTimeConverter into a DateTime. The closeOrderAlgo key is read into a list of the nested
 * CloseOrderAlgo objects. No constructor or validation is present, so any key missing from the
 * payload leaves its field at the CLR default, and callers must handle those defaults themselves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets
{
    /// <summary>
    /// Plain mutable data holder: every property is a get/set pair over a private field with no
    /// checks. Json.NET fills it through the setters, and other code can overwrite any value the
    /// same way, so an instance only reflects the last assignment to each property.
    /// </summary>
    public class OkxPosition
    {
        /// <summary>
        /// The backing fields take their type from the property that wraps them. A string field
        /// keeps the payload text exactly as sent, so arithmetic on it needs parsing by the caller.
        /// </summary>
        private string adl;
        private string availPos;
        /// <summary>
        /// Double rather than string because the AvgPx property carries StringToDoubleConverter. It
        /// stays 0 when the avgPx key is absent, which cannot be told apart from a real zero.
        /// </summary>
        private double avgPx;
        /// <summary>
        /// Filled through EpochTimeConverter. With no constructor, an absent cTime key leaves
        /// DateTime.MinValue here.
        /// </summary>
        private DateTime cTime;
        private string ccy;
        private string deltaBS;
        private string deltaPA;
        private string gammaBS;
        private string gammaPA;
        private string imr;
        private string instId;
        private string instType;
        private string interest;
        private string idxPx;
        /// <summary>
        /// Double through the converter on Last. Like the other converted numerics it defaults to 0
        /// when the key is missing.
        /// </summary>
        private double last;
        private string lever;
        private string liab;
        private string liabCcy;
        private string liqPx;
        private string markPx;
        private string margin;
        private string mgnMode;
        private string mgnRatio;
        private string mmr;
        private string notionalUsd;
        private string optVal;
        /// <summary>
        /// Stored as a string even though cTime is converted, so pTime is not comparable as a
        /// DateTime without separate parsing.
        /// </summary>
        private string pTime;
        private string pendingCloseOrdLiabVal;
        /// <summary>
        /// One of the four doubles produced by StringToDoubleConverter. A missing pos key reads as
        /// 0, the same as an explicit zero.
        /// </summary>
        private double pos;
        private string baseBorrowed;
        private string baseInterest;
        private string quoteBorrowed;
        private string quoteInterest;
        private string posCcy;
        private string posId;
        private string posSide;
        private string spotInUseAmt;
        private string clSpotInUseAmt;
        private string maxSpotInUseAmt;
        private string bizRefId;
        private string bizRefType;
        private string spotInUseCcy;
        private string thetaBS;
        private string thetaPA;
        private string tradeId;
        /// <summary>
        /// Kept as text, unlike cTime. Code that orders records by this value must parse it first
        /// or it will compare strings character by character.
        /// </summary>
        private string uTime;
        /// <summary>
        /// Converted to double, so code that sums upl across positions can use it directly. Default
        /// 0 when absent.
        /// </summary>
        private double upl;
        private string uplLastPx;
        private string uplRatio;
        private string uplRatioLastPx;
        private string vegaBS;
        private string vegaPA;
        private string realizedPnl;
        private string pnl;
        private string fee;
        private string fundingFee;
        private string liqPenalty;
        private string nonSettleAvgPx;
        private string settledPnl;
        /// <summary>
        /// Null until the closeOrderAlgo key is present in the payload, because no initializer
        /// creates an empty list. Iterating it without a null check can throw
        /// NullReferenceException.
        /// </summary>
        private List<CloseOrderAlgo> closeOrderAlgo;

        /// <summary>
        /// NullValueHandling.Ignore here, and on every string property below, makes Json.NET leave
        /// this key out when serializing an instance whose value is null, instead of writing "adl":
        /// null.
        /// </summary>
        [JsonProperty("adl", NullValueHandling = NullValueHandling.Ignore)]
        public string Adl
        {
            get { return adl; }
            set { adl = value; }
        }

        [JsonProperty("availPos", NullValueHandling = NullValueHandling.Ignore)]
        public string AvailPos
        {
            get { return availPos; }
            set { availPos = value; }
        }

        /// <summary>
        /// The attribute pair binds the avgPx key and routes its value through
        /// StringToDoubleConverter in both directions. Because a double is never null,
        /// NullValueHandling.Ignore never drops this property on output, so an unset value is
        /// written as 0.
        /// </summary>
        [JsonProperty("avgPx", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
        public double AvgPx
        {
            get { return avgPx; }
            set { avgPx = value; }
        }

        /// <summary>
        /// EpochTimeConverter turns the cTime payload value into a DateTime on read and handles the
        /// reverse on write. Being a value type, the property is always emitted when serializing,
        /// even at DateTime.MinValue.
        /// </summary>
        [JsonProperty("cTime", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(EpochTimeConverter))]
        public DateTime CTime
        {
            get { return cTime; }
            set { cTime = value; }
        }

        [JsonProperty("ccy", NullValueHandling = NullValueHandling.Ignore)]
        public string Ccy
        {
            get { return ccy; }
            set { ccy = value; }
        }

        [JsonProperty("deltaBS", NullValueHandling = NullValueHandling.Ignore)]
        public string DeltaBS
        {
            get { return deltaBS; }
            set { deltaBS = value; }
        }

        [JsonProperty("deltaPA", NullValueHandling = NullValueHandling.Ignore)]
        public string DeltaPA
        {
            get { return deltaPA; }
            set { deltaPA = value; }
        }

        [JsonProperty("gammaBS", NullValueHandling = NullValueHandling.Ignore)]
        public string GammaBS
        {
            get { return gammaBS; }
            set { gammaBS = value; }
        }

        [JsonProperty("gammaPA", NullValueHandling = NullValueHandling.Ignore)]
        public string GammaPA
        {
            get { return gammaPA; }
            set { gammaPA = value; }
        }

        [JsonProperty("imr", NullValueHandling = NullValueHandling.Ignore)]
        public string Imr
        {
            get { return imr; }
            set { imr = value; }
        }

        [JsonProperty("instId", NullValueHandling = NullValueHandling.Ignore)]
        public string InstId
        {
            get { return instId; }
            set { instId = value; }
        }

        [JsonProperty("instType", NullValueHandling = NullValueHandling.Ignore)]
        public string InstType
        {
            get { return instType; }
            set { instType = value; }
        }

        [JsonProperty("interest", NullValueHandling = NullValueHandling.Ignore)]
        public string Interest
        {
            get { return interest; }
            set { interest = value; }
        }

        [JsonProperty("idxPx", NullValueHandling = NullValueHandling.Ignore)]
        public string IdxPx
        {
            get { return idxPx; }
            set { idxPx = value; }
        }

        /// <summary>
        /// Same converter arrangement as AvgPx, applied to the last key.
        /// </summary>
        [JsonProperty("last", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
        public double Last
        {
            get { return last; }
            set { last = value; }
        }

        [JsonProperty("lever", NullValueHandling = NullValueHandling.Ignore)]
        public string Lever
        {
            get { return lever; }
            set { lever = value; }
        }

        [JsonProperty("liab", NullValueHandling = NullValueHandling.Ignore)]
        public string Liab
        {
            get { return liab; }
            set { liab = value; }
        }

        [JsonProperty("liabCcy", NullValueHandling = NullValueHandling.Ignore)]
        public string LiabCcy
        {
            get { return liabCcy; }
            set { liabCcy = value; }
        }

        [JsonProperty("liqPx", NullValueHandling = NullValueHandling.Ignore)]
        public string LiqPx
        {
            get { return liqPx; }
            set { liqPx = value; }
        }

        [JsonProperty("markPx", NullValueHandling = NullValueHandling.Ignore)]
        public string MarkPx
        {
            get { return markPx; }
            set { markPx = value; }
        }

        [JsonProperty("margin", NullValueHandling = NullValueHandling.Ignore)]
        public string Margin
        {
            get { return margin; }
            set { margin = value; }
        }

        [JsonProperty("mgnMode", NullValueHandling = NullValueHandling.Ignore)]
        public string MgnMode
        {
            get { return mgnMode; }
            set { mgnMode = value; }
        }

        [JsonProperty("mgnRatio", NullValueHandling = NullValueHandling.Ignore)]
        public string MgnRatio
        {
            get { return mgnRatio; }
            set { mgnRatio = value; }
        }

        [JsonProperty("mmr", NullValueHandling = NullValueHandling.Ignore)]
        public string Mmr
        {
            get { return mmr; }
            set { mmr = value; }
        }

        [JsonProperty("notionalUsd", NullValueHandling = NullValueHandling.Ignore)]
        public string NotionalUsd
        {
            get { return notionalUsd; }
            set { notionalUsd = value; }
        }

        [JsonProperty("optVal", NullValueHandling = NullValueHandling.Ignore)]
        public string OptVal
        {
            get { return optVal; }
            set { optVal = value; }
        }

        /// <summary>
        /// A plain string binding with no converter, so the pTime value passes through unchanged.
        /// </summary>
        [JsonProperty("pTime", NullValueHandling = NullValueHandling.Ignore)]
        public string PTime
        {
            get { return pTime; }
            set { pTime = value; }
        }

        [JsonProperty("pendingCloseOrdLiabVal", NullValueHandling = NullValueHandling.Ignore)]
        public string PendingCloseOrdLiabVal
        {
            get { return pendingCloseOrdLiabVal; }
            set { pendingCloseOrdLiabVal = value; }
        }

        /// <summary>
        /// StringToDoubleConverter again. Removing the converter would leave Json.NET to read the
        /// pos value into a double with its own rules instead.
        /// </summary>
        [JsonProperty("pos", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
        public double Pos
        {
            get { return pos; }
            set { pos = value; }
        }

        [JsonProperty("baseBorrowed", NullValueHandling = NullValueHandling.Ignore)]
        public string BaseBorrowed
        {
            get { return baseBorrowed; }
            set { baseBorrowed = value; }
        }

        [JsonProperty("baseInterest", NullValueHandling = NullValueHandling.Ignore)]
        public string BaseInterest
        {
            get { return baseInterest; }
            set { baseInterest = value; }
        }

        [JsonProperty("quoteBorrowed", NullValueHandling = NullValueHandling.Ignore)]
        public string QuoteBorrowed
        {
            get { return quoteBorrowed; }
            set { quoteBorrowed = value; }
        }

        [JsonProperty("quoteInterest", NullValueHandling = NullValueHandling.Ignore)]
        public string QuoteInterest
        {
            get { return quoteInterest; }
            set { quoteInterest = value; }
        }

        [JsonProperty("posCcy", NullValueHandling = NullValueHandling.Ignore)]
        public string PosCcy
        {
            get { return posCcy; }
            set { posCcy = value; }
        }

        [JsonProperty("posId", NullValueHandling = NullValueHandling.Ignore)]
        public string PosId
        {
            get { return posId; }
            set { posId = value; }
        }

        [JsonProperty("posSide", NullValueHandling = NullValueHandling.Ignore)]
        public string PosSide
        {
            get { return posSide; }
            set { posSide = value; }
        }

        [JsonProperty("spotInUseAmt", NullValueHandling = NullValueHandling.Ignore)]
        public string SpotInUseAmt
        {
            get { return spotInUseAmt; }
            set { spotInUseAmt = value; }
        }

        [JsonProperty("clSpotInUseAmt", NullValueHandling = NullValueHandling.Ignore)]
        public string ClSpotInUseAmt
        {
            get { return clSpotInUseAmt; }
            set { clSpotInUseAmt = value; }
        }

        [JsonProperty("maxSpotInUseAmt", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxSpotInUseAmt
        {
            get { return maxSpotInUseAmt; }
            set { maxSpotInUseAmt = value; }
        }

        [JsonProperty("bizRefId", NullValueHandling = NullValueHandling.Ignore)]
        public string BizRefId
        {
            get { return bizRefId; }
            set { bizRefId = value; }
        }

        [JsonProperty("bizRefType", NullValueHandling = NullValueHandling.Ignore)]
        public string BizRefType
        {
            get { return bizRefType; }
            set { bizRefType = value; }
        }

        [JsonProperty("spotInUseCcy", NullValueHandling = NullValueHandling.Ignore)]
        public string SpotInUseCcy
        {
            get { return spotInUseCcy; }
            set { spotInUseCcy = value; }
        }

        [JsonProperty("thetaBS", NullValueHandling = NullValueHandling.Ignore)]
        public string ThetaBS
        {
            get { return thetaBS; }
            set { thetaBS = value; }
        }

        [JsonProperty("thetaPA", NullValueHandling = NullValueHandling.Ignore)]
        public string ThetaPA
        {
            get { return thetaPA; }
            set { thetaPA = value; }
        }

        [JsonProperty("tradeId", NullValueHandling = NullValueHandling.Ignore)]
        public string TradeId
        {
            get { return tradeId; }
            set { tradeId = value; }
        }

        /// <summary>
        /// A plain string binding, kept as text like PTime, while CTime is converted.
        /// </summary>
        [JsonProperty("uTime", NullValueHandling = NullValueHandling.Ignore)]
        public string UTime
        {
            get { return uTime; }
            set { uTime = value; }
        }

        /// <summary>
        /// The fourth and last property bound through StringToDoubleConverter.
        /// </summary>
        [JsonProperty("upl", NullValueHandling = NullValueHandling.Ignore), JsonConverter(typeof(StringToDoubleConverter))]
        public double Upl
        {
            get { return upl; }
            set { upl = value; }
        }

        /// <summary>
        /// Plain string bindings from here to SettledPnl, each read and written unchanged and
        /// omitted on output when null.
        /// </summary>
        [JsonProperty("uplLastPx", NullValueHandling = NullValueHandling.Ignore)]
        public string UplLastPx
        {
            get { return uplLastPx; }
            set { uplLastPx = value; }
        }

        [JsonProperty("uplRatio", NullValueHandling = NullValueHandling.Ignore)]
        public string UplRatio
        {
            get { return uplRatio; }
            set { uplRatio = value; }
        }

        [JsonProperty("uplRatioLastPx", NullValueHandling = NullValueHandling.Ignore)]
        public string UplRatioLastPx
        {
            get { return uplRatioLastPx; }
            set { uplRatioLastPx = value; }
        }

        [JsonProperty("vegaBS", NullValueHandling = NullValueHandling.Ignore)]
        public string VegaBS
        {
            get { return vegaBS; }
            set { vegaBS = value; }
        }

        [JsonProperty("vegaPA", NullValueHandling = NullValueHandling.Ignore)]
        public string VegaPA
        {
            get { return vegaPA; }
            set { vegaPA = value; }
        }

        [JsonProperty("realizedPnl", NullValueHandling = NullValueHandling.Ignore)]
        public string RealizedPnl
        {
            get { return realizedPnl; }
            set { realizedPnl = value; }
        }

        [JsonProperty("pnl", NullValueHandling = NullValueHandling.Ignore)]
        public string Pnl
        {
            get { return pnl; }
            set { pnl = value; }
        }

        [JsonProperty("fee", NullValueHandling = NullValueHandling.Ignore)]
        public string Fee
        {
            get { return fee; }
            set { fee = value; }
        }

        [JsonProperty("fundingFee", NullValueHandling = NullValueHandling.Ignore)]
        public string FundingFee
        {
            get { return fundingFee; }
            set { fundingFee = value; }
        }

        [JsonProperty("liqPenalty", NullValueHandling = NullValueHandling.Ignore)]
        public string LiqPenalty
        {
            get { return liqPenalty; }
            set { liqPenalty = value; }
        }

        [JsonProperty("nonSettleAvgPx", NullValueHandling = NullValueHandling.Ignore)]
        public string NonSettleAvgPx
        {
            get { return nonSettleAvgPx; }
            set { nonSettleAvgPx = value; }
        }

        [JsonProperty("settledPnl", NullValueHandling = NullValueHandling.Ignore)]
        public string SettledPnl
        {
            get { return settledPnl; }
            set { settledPnl = value; }
        }

        /// <summary>
        /// Binds the closeOrderAlgo array to a List of the nested type, with one element per array
        /// entry in payload order. When the key is absent or null, the list stays null rather than
        /// empty, and a null list is skipped when serializing.
        /// </summary>
        [JsonProperty("closeOrderAlgo", NullValueHandling = NullValueHandling.Ignore)]
        public List<CloseOrderAlgo> СloseOrderAlgo
        {
            get { return closeOrderAlgo; }
            set { closeOrderAlgo = value; }
        }


        /// <summary>
        /// Nested type for the elements of the closeOrderAlgo array. It follows the same pattern as
        /// the outer class: string fields behind get/set properties, each bound by name and left
        /// out on output when null.
        /// </summary>
        public class CloseOrderAlgo
        {
            /// <summary>
            /// All six fields are strings, so trigger prices and closeFraction reach callers as
            /// unparsed text. A caller comparing them as numbers must convert them first.
            /// </summary>
            private string algoId;
            private string slTriggerPx;
            private string slTriggerPxType;
            private string tpTriggerPx;
            private string tpTriggerPxType;
            /// <summary>
            /// Text only. No check here keeps the value in any numeric range.
            /// </summary>
            private string closeFraction;

            [JsonProperty("algoId", NullValueHandling = NullValueHandling.Ignore)]
            public string AlgoId
            {
                get { return algoId; }
                set { algoId = value; }
            }

            [JsonProperty("slTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
            public string SlTriggerPx
            {
                get { return slTriggerPx; }
                set { slTriggerPx = value; }
            }

            [JsonProperty("slTriggerPxType", NullValueHandling = NullValueHandling.Ignore)]
            public string SlTriggerPxType
            {
                get { return slTriggerPxType; }
                set { slTriggerPxType = value; }
            }

            [JsonProperty("tpTriggerPx", NullValueHandling = NullValueHandling.Ignore)]
            public string TpTriggerPx
            {
                get { return tpTriggerPx; }
                set { tpTriggerPx = value; }
            }

            [JsonProperty("tpTriggerPxType", NullValueHandling = NullValueHandling.Ignore)]
            public string TpTriggerPxType
            {
                get { return tpTriggerPxType; }
                set { tpTriggerPxType = value; }
            }

            /// <summary>
            /// The last binding of the nested type. Adding a new key means adding a field and a
            /// property with its own JsonProperty attribute in this same pattern.
            /// </summary>
            [JsonProperty("closeFraction", NullValueHandling = NullValueHandling.Ignore)]
            public string CloseFraction
            {
                get { return closeFraction; }
                set { closeFraction = value; }
            }
        }
    }
}
