/*
 * Holds one symbol's last price and traded volume, tagged with its market type. The properties are
 * plain and mutable with no validation, so values are exactly what the caller or deserializer
 * sets. Symbol is null until assigned.
 */
using Quasania.Core.DataProviders.BitStamp.Enums;

namespace Quasania.Core.DataProviders.BitStamp.Models
{
    public class BitStampInstrumentTicker
    {
        private string symbol;
        private double lastPrice;
        private double volume;
        private BitStampMarketType marketType;

        public string Symbol
        {
            get => this.symbol;
            set => this.symbol = value;
        }

        public double LastPrice
        {
            get => this.lastPrice;
            set => this.lastPrice = value;
        }

        public double Volume
        {
            get => this.volume;
            set => this.volume = value;
        }

        public BitStampMarketType MarketType
        {
            get => this.marketType;
            set => this.marketType = value;
        }
    }
}
