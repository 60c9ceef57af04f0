/*
 * Event data that reports one kind of change for a whole list of orders, so a single event can
 * cover several orders at once.
 */
using System;
using System.Collections.Generic;
using Quasania.Core.Enums;
using Quasania.Core.Market;

namespace Quasania.Core.Classes
{
    public class OrderChangeEventArgs : EventArgs
    {
        private List<Order> _orders;

        private OrderChangeAction _changeAction;

        public List<Order> Orders
        {
            get
            {
                return _orders;
            }
            set
            {
                _orders = value;
            }
        }

        public OrderChangeAction ChangeAction
        {
            get
            {
                return _changeAction;
            }
            set
            {
                _changeAction = value;
            }
        }

        /// <summary>
        /// The list is stored as the same reference that was passed, not copied, so later changes
        /// made to it by the sender are visible to handlers.
        /// </summary>
        public OrderChangeEventArgs(List<Order> orders, OrderChangeAction changeAction)
        {
            Orders = orders;
            ChangeAction = changeAction;
        }
    }
}
