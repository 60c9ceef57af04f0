namespace Quasania.Core.Enums
{
    /// <summary>
    /// Values 3 to 5 are unnamed; OrderBook, AdminPanel and Executor keep fixed numbers. Main and
    /// Playback are the main window and the playback window of a saved workspace.
    /// </summary>
    public enum WindowType
    {
        Chart,
        Validator,
        Optimizer,
        OrderBook = 6,
        AdminPanel = 7,
        Executor = 8,
        Main = 9,
        Playback = 10
    }
}
