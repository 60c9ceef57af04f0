namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// A series that gets a new empty slot each time the primary series gets a new bar.
    /// </summary>
    internal interface IBarSlot
    {
        int Count { get; }

        void AddSlot();
    }
}
