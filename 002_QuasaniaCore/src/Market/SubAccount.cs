using System.Collections.Generic;

namespace Quasania.Core.Market
{
    /// <summary>
    /// One account of a connection (spot, futures, ...) with its assets, keyed by asset name.
    /// </summary>
    public class SubAccount
    {
        private readonly Dictionary<string, Asset> _assets = new Dictionary<string, Asset>();

        public string Name { get; set; }

        public IEnumerable<Asset> Assets => _assets.Values;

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

        public void Clear()
        {
            _assets.Clear();
        }
    }
}
