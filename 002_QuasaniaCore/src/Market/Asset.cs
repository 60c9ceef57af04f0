namespace Quasania.Core.Market
{
    /// <summary>
    /// A balance of one coin or currency inside a sub-account.
    /// </summary>
    public class Asset
    {
        public string AssetName { get; set; }
        public double Balance { get; set; }
        public string SubAccount { get; set; }
    }
}
