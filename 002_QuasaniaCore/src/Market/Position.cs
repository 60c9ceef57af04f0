using System;
using Quasania.Core.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.Market
{
    /// <summary>
    /// An open position of one instrument in one sub-account. A new position is flat until a
    /// provider sets its side.
    /// </summary>
    public class Position
    {
        public Instrument Instrument { get; set; }
        public string SubAccount { get; set; }
        public double Quantity { get; set; }
        public double AverageEntryPrice { get; set; }
        public MarketPosition MarketPosition { get; set; } = MarketPosition.Flat;
        public double Unrealized { get; set; }

        /// <summary>The instrument's last price as the provider reported it with the position.</summary>
        public double Price { get; set; }
        public DateTime EntryDate { get; set; }
        public double AveragePrice { get; set; }
        public double LiquidationPrice { get; set; }
        public double BreakEvenPrice { get; set; }

        /// <summary>The position's value in the quote currency as the provider set it.</summary>
        public double Value { get; private set; }

        public void SetValue(double value)
        {
            Value = value;
        }
    }
}
