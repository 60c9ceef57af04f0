namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// The action of a pushed message: a full snapshot or an incremental update.
    /// </summary>
    public static class BitGetMessageAction
    {
        public const string SNAPSHOT = "snapshot";
        public const string UPDATE = "update";
    }
}
