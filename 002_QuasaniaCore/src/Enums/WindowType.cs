namespace Quasania.Core.Enums
{
    /// <summary>
    /// Values 3 to 5 are unnamed; OrderBook, AdminPanel and Executor keep fixed numbers.
    /// </summary>
    public enum WindowType
    {
        Chart,
        Validator,
        Optimizer,
        OrderBook = 6,
        AdminPanel = 7,
        Executor = 8
    }
}
