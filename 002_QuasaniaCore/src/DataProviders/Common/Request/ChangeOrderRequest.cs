using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Request
{
    /// <summary>
    /// Changes a working order: Order carries the new prices and quantity, OldOrder the order as
    /// it was.
    /// </summary>
    public class ChangeOrderRequest : IRequest
    {
        public Order Order { get; set; }
        public Order OldOrder { get; set; }
    }
}
