/*
 * Event argument types: one carries an Order, the other a pair of realized and unrealized values.
 */
using System;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.ExchangeMockUp
{
    public class ExchangeOrderStatusEventArgs : EventArgs
    {
        Order order;
        public Order Order { get => order; set => order = value; }
        public ExchangeOrderStatusEventArgs(Order order)
        {
            Order = order;
        }
    }

    public class AccountEventArgs : EventArgs
    {
        double realized;
        double unrealized;
        public double Realized { get => realized; set => realized = value; }
        public double Unrealized { get => unrealized; set => unrealized = value; }

        /// <summary>
        /// Both values are stored exactly as given, with no sign or range check, and stay settable
        /// afterwards.
        /// </summary>
        public AccountEventArgs(double realized, double unrealized)
        {
            Realized = realized;
            Unrealized = unrealized;
        }
    }
}
