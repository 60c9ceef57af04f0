namespace Quasania.Chart.Interfaces
{
    /// <summary>
    /// A read-only series of per-bar values indexed by bars ago: [0] is the current bar, [1] the
    /// one before it.
    /// </summary>
    public interface ISeries<T>
    {
        T this[int barsAgo] { get; }

        /// <summary>
        /// Number of bars the series holds.
        /// </summary>
        int Count { get; }
    }
}
