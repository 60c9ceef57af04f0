/*
 * Holds the description of one BitStamp instrument as plain get/set properties over private
 * fields, with no constructor, checks or derived values. The Category attributes group the
 * properties as "Main" or "Provider specific", and ReadOnly(true) marks them read-only for
 * designers such as a property grid. These attributes do not stop code from calling the setters,
 * so whatever fills the object can set every field. String fields stay null until assigned, even
 * where they are declared non-nullable.
 */
using System.ComponentModel;
using Quasania.Core.DataProviders.BitStamp.Enums;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.BitStamp.Models
{
    public class BitStampInstrument : IBitStampInstrument
    {
        private BitStampMarketType type;
        private string symbol;
        private string status;
        private string baseAsset;
        private int baseAssetPrecision;
        private string quoteAsset;
        private int quotePrecision;
        /// <summary>
        /// Null when no filters were supplied, so readers must check before iterating.
        /// </summary>
        private Filter[]? filters;
        private double minOrderIncrement;
        private double minLotSize;
        private double notional;
        private string? exchangeMarketSymbol;

        [Category("Main"), ReadOnly(true)]
        public BitStampMarketType Type
        {
            get => this.type;
            set => this.type = value;
        }

        [Category("Main"), ReadOnly(true)]
        public string Symbol
        {
            get => this.symbol;
            set => this.symbol = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public string Status
        {
            get => this.status;
            set => this.status = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public string BaseAsset
        {
            get => this.baseAsset;
            set => this.baseAsset = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public int BaseAssetPrecision
        {
            get => this.baseAssetPrecision;
            set => this.baseAssetPrecision = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public string QuoteAsset
        {
            get => this.quoteAsset;
            set => this.quoteAsset = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public int QuotePrecision
        {
            get => this.quotePrecision;
            set => this.quotePrecision = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public Filter[]? Filters
        {
            get => this.filters;
            set => this.filters = value;
        }

        /// <summary>
        /// TickSize is stored in the minOrderIncrement field; both names refer to the same single
        /// value, and nothing ties it to the precision fields.
        /// </summary>
        [Category("Provider specific"), ReadOnly(true)]
        public double TickSize
        {
            get => this.minOrderIncrement;
            set => this.minOrderIncrement = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public double MinLotSize
        {
            get => this.minLotSize;
            set => this.minLotSize = value;
        }

        [Category("Provider specific"), ReadOnly(true)]
        public double Notional
        {
            get => this.notional;
            set => this.notional = value;
        }

        /// <summary>
        /// Kept apart from Symbol and may be null, so code that needs an exchange-side name should
        /// not assume it mirrors Symbol.
        /// </summary>
        [Category("Provider specific"), ReadOnly(true)]
        public string? ExchangeMarketSymbol
        {
            get => this.exchangeMarketSymbol;
            set => this.exchangeMarketSymbol = value;
        }
    }
}
