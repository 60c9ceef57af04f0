/*
 * Describes one tradable instrument as a flat property bag whose attributes group its members for
 * a property-grid style display, with no logic of its own.
 */
using System.ComponentModel;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Cryptocom.Models.Shared;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.Cryptocom.Models
{
    /// <summary>
    /// Implements ICryptocomInstrument; every member is a plain auto-property, so the values are
    /// set directly by whatever fills the instance.
    /// </summary>
    public class CryptocomInstrument : ICryptocomInstrument
    {
        #region Properties

        /// <summary>
        /// Category puts this member under a "Main" heading while the rest sit under "Provider
        /// specific"; ReadOnly(true) only changes how a designer presents the value and does not
        /// stop code from calling the setter.
        /// </summary>
        [Category("Main")]
        [ReadOnly(true)]
        public CryptocomMarketType Type { get; set; }
        [Category("Main")]
        [ReadOnly(true)]
        public string? Symbol { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public string? Status { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public string? BaseAsset { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public int BaseAssetPrecision { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public string? QuoteAsset { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public int QuotePrecision { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public Filter[]? Filters { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public double TickSize { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public double MinLotSize { get; set; }
        [Category("Provider specific")]
        [ReadOnly(true)]
        public double Notional { get; set; }


        #endregion
    }
}
