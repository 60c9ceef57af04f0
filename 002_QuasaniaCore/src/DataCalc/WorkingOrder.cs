using Quasania.Core.Market;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// An order waiting for its price in a backtest.
    /// </summary>
    internal class WorkingOrder
    {
        public WorkingOrder(Order order, int submitBar, string signalName)
        {
            Order = order;
            SubmitBar = submitBar;
            SignalName = signalName;
        }

        public Order Order { get; }

        /// <summary>
        /// The primary bar it was submitted on; it can fill from the next one.
        /// </summary>
        public int SubmitBar { get; }

        /// <summary>
        /// Its OCO group; empty for none.
        /// </summary>
        public string SignalName { get; }

        /// <summary>
        /// For a stop-limit order: its stop was reached, so it now waits as a limit order.
        /// </summary>
        public bool Triggered { get; set; }
    }
}
