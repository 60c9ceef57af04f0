using System;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.Market
{
    /// <summary>
    /// An order as the strategies place it and the providers submit, track and report it.
    /// Guid is the terminal's own id; Sid is the id the exchange gave it.
    /// </summary>
    public class Order : ICloneable
    {
        #region Properties

        public string Name { get; set; }
        public Instrument Instrument { get; set; }
        public string Guid { get; set; }
        public string RealGuid { get; set; }
        public string Sid { get; set; }
        public long RealId { get; set; }
        public string ClientOrderId { get; set; }
        public OrderType OrderType { get; set; }
        public OrderAction OrderAction { get; set; }
        public OrderState OrderState { get; set; }
        public AccountType AccountType { get; set; }
        public QntType QntType { get; set; }
        public TimeInForce TimeInForce { get; set; }
        public double Quantity { get; set; }
        public double QuoteQuantity { get; set; }
        public double LimitPrice { get; set; }
        public double StopPrice { get; set; }
        public double FillPrice { get; set; }
        public bool IsMargin { get; set; }
        public object Tag { get; set; }
        public DateTime OrderInitDate { get; set; }
        /// <summary>Null until the order is filled.</summary>
        public DateTime? OrderFillDate { get; set; }
        public string Comment { get; set; }

        /// <summary>The group of one-cancels-other orders the order belongs to.</summary>
        public string Oco { get; set; }

        /// <summary>The terminal id the order had before a change replaced it.</summary>
        public string PrevGuid { get; set; }
        public bool ReduceOnly { get; set; }
        public bool PostOnly { get; set; }

        /// <summary>The size filled so far, in base currency.</summary>
        public double AccumulatedFillQuantity { get; set; }
        public HistoricalOrderDirection HistoricalOrderDirection { get; set; }

        #endregion

        /// <summary>
        /// A shallow copy: the copy shares the instrument and tag with the original, so a change
        /// request can edit prices and quantity on the copy without touching the tracked order.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
