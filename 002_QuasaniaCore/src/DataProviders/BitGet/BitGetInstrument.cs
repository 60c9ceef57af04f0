/*
 * A data holder for one BitGet trading instrument: its market type, symbol, status, base and quote
 * asset with their precisions, filters, and three numeric limits. Each is a get/set property over
 * a private field, with no validation. The attributes only shape how a property grid shows the
 * object: CategoryAttribute puts Type and Symbol under "Main" and everything else under "Provider
 * specific". ReadOnly(true) blocks editing in that grid, while code can still assign through the
 * public setters.
 */
using Newtonsoft.Json;
using System;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.BitGet
{
    public class BitGetInstrument: IBitGetInstrument
    {
        private BitGetMarketType _type;
        private string _symbol;
        private string _status;
        private string _baseAsset;
        /// <summary>
        /// The precision fields are plain ints that stay 0 until set, and nothing in this class
        /// ties them to the asset strings.
        /// </summary>
        private int _baseAssetPrecision;
        private string _quoteAsset;
        private int _quotePrecision;
        /// <summary>
        /// _filters starts as null and stays null until it is assigned, so readers must expect a
        /// null array, not an empty one.
        /// </summary>
        private Filter[] _filters;
        /// <summary>
        /// TickSize, MinLotSize and Notional are doubles, so values parsed from decimal text may
        /// carry binary rounding, and this class neither rounds nor checks them.
        /// </summary>
        private double _tickSize;
        private double _minLotSize;
        private double _notional;

        /// <summary>
        /// Type and Symbol are the only properties placed in the "Main" category.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Main")]
        [System.ComponentModel.ReadOnly(true)]
        public BitGetMarketType Type
        {
            get => _type;
            set => _type = value;
        }

        [System.ComponentModel.CategoryAttribute("Main")]
        [System.ComponentModel.ReadOnly(true)]
        public string Symbol
        {
            get => _symbol;
            set => _symbol = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public string Status
        {
            get => _status;
            set => _status = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public string BaseAsset
        {
            get => _baseAsset;
            set => _baseAsset = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public int BaseAssetPrecision
        {
            get => _baseAssetPrecision;
            set => _baseAssetPrecision = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public string QuoteAsset
        {
            get => _quoteAsset;
            set => _quoteAsset = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public int QuotePrecision
        {
            get => _quotePrecision;
            set => _quotePrecision = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public Filter[] Filters
        {
            get => _filters;
            set => _filters = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public double TickSize
        {
            get => _tickSize;
            set => _tickSize = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public double MinLotSize
        {
            get => _minLotSize;
            set => _minLotSize = value;
        }

        [System.ComponentModel.CategoryAttribute("Provider specific")]
        [System.ComponentModel.ReadOnly(true)]
        public double Notional
        {
            get => _notional;
            set => _notional = value;
        }
    }
}
