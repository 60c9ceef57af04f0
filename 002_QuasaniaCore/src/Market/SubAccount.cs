using System.Collections.Generic;

namespace Quasania.Core.Market
{
    /// <summary>
    /// One account of a connection (spot, futures, ...) with its assets, keyed by asset name, and
    /// its positions.
    /// </summary>
    public class SubAccount
    {
        private readonly Dictionary<string, Asset> _assets = new Dictionary<string, Asset>();
        private readonly Dictionary<string, Position> _positions = new Dictionary<string, Position>();

        public string Name { get; set; }

        public IEnumerable<Asset> Assets => _assets.Values;

        public IEnumerable<Position> Positions => _positions.Values;

        public bool ContainsAsset(string assetName)
        {
            return _assets.ContainsKey(assetName);
        }

        public void AddAsset(Asset asset)
        {
            _assets[asset.AssetName] = asset;
        }

        /// <summary>Returns null when the asset is not held.</summary>
        public Asset GetAsset(string assetName)
        {
            return _assets.TryGetValue(assetName, out var asset) ? asset : null;
        }

        public bool ContainsPosition(string symbol)
        {
            return _positions.ContainsKey(symbol);
        }

        /// <summary>Positions are keyed by their instrument's symbol.</summary>
        public void AddPosition(Position position)
        {
            _positions[position.Instrument.Symbol] = position;
        }

        /// <summary>Returns null when no position of the symbol is held.</summary>
        public Position GetPosition(string symbol)
        {
            return _positions.TryGetValue(symbol, out var position) ? position : null;
        }

        public void RemovePosition(string symbol)
        {
            _positions.Remove(symbol);
        }

        public void Clear()
        {
            _assets.Clear();
            _positions.Clear();
        }
    }
}
