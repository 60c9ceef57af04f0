namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The terminal's own settings that the provider clients share.
    /// </summary>
    public static partial class AppConstants
    {
        /// <summary>The depth, in levels per side, that a depth request asks for.</summary>
        public const int OrderBookLevels = 50;
    }
}
