/*
 * Lifecycle states; RealTime and Realtime differ only in case but are distinct values, as are
 * Configure and Configured.
 */
namespace Quasania.Core.Enums
{
    public enum State
    {
        Undefined,
        SetDefaults,
        Configured,
        Historical,
        Finalized,
        Calculated,
        Playback,
        RealTime,
        Configure,
        DataLoaded,
        Active,
        Created,
        Realtime,
        Execution,
        Backtest
    }
}
