namespace Quasania.Core.Enums
{
    /// <summary>
    /// Values follow declaration order, so inserting a member renumbers every one after it.
    /// </summary>
    public enum PresetType
    {
        Chart,
        ValidatorInstrumentList,
        OptimizerTest,
        OptimizerStrategy,
        Strategy,
        Indicator,
        Executor,
        InstrumentList,
        // The files a workspace's playback window replays.
        Playback
    }
}
