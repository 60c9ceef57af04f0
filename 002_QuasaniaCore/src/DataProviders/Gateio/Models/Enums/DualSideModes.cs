namespace Quasania.Core.DataProviders.GateIo.Models.Enums
{
    /// <summary>The position modes in a futures position's "mode" field.</summary>
    public static class DualSideModes
    {
        public const string Single = "single";
        public const string Long = "dual_long";
        public const string Short = "dual_short";
    }
}
