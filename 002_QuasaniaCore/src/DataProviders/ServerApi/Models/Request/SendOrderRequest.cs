/*
 * Describes one order to send to the server: identifiers, instrument, timing, prices, quantity and
 * state, most of them free strings whose values are not checked here. Every property is a plain
 * get/set over its own field, so the object can be filled in any order and holds whatever the
 * caller last set. No member sets an Order, so a DataContractSerializer writes them alphabetically
 * by wire name. Wire names match the camelCase property names except OrderFillDate, which is sent
 * as fillDate.
 */
using System;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.ServerApi.Models.Request
{
    [DataContract]
    public class SendOrderRequest : IRequest
    {
        private string _providerId;

        private string _localId;

        private string _symbol;

        private string _type;

        private string _exchange;

        /// <summary>
        /// The date fields are value types, so an unset date is DateTime.MinValue rather than null.
        /// It is still serialized, because Json.NET's NullValueHandling.Ignore cannot drop it.
        /// </summary>
        private DateTime _initDate;

        private string _timeInForce;

        private DateTime _orderFillDate;

        private string _name;

        private string _comment;

        private string _oco;

        /// <summary>
        /// The double fields default to 0 and _isMargin defaults to false. An unset price or
        /// quantity therefore still goes out as 0 instead of being left out of the payload.
        /// </summary>
        private double _limitPrice;

        private double _stopPrice;

        private double _fillPrice;

        private double _quantity;

        private string _orderAction;

        private bool _isMargin;

        private string _orderState;

        private string _orderType;

        /// <summary>
        /// A string left null is written as nil by a DataContractSerializer. Under the Json.NET
        /// settings in ServerEndpoints, which ignore nulls, it is left out entirely.
        /// </summary>
        [DataMember(Name = "providerId")]
        public string ProviderId
        {
            get
            {
                return this._providerId;
            }

            set
            {
                this._providerId = value;
            }
        }

        [DataMember(Name = "localId")]
        public string LocalId
        {
            get
            {
                return this._localId;
            }

            set
            {
                this._localId = value;
            }
        }

        [DataMember(Name = "symbol")]
        public string Symbol
        {
            get
            {
                return this._symbol;
            }

            set
            {
                this._symbol = value;
            }
        }

        [DataMember(Name = "type")]
        public string Type
        {
            get
            {
                return this._type;
            }

            set
            {
                this._type = value;
            }
        }

        [DataMember(Name = "exchange")]
        public string Exchange
        {
            get
            {
                return this._exchange;
            }

            set
            {
                this._exchange = value;
            }
        }

        [DataMember(Name = "initDate")]
        public DateTime InitDate
        {
            get
            {
                return this._initDate;
            }

            set
            {
                this._initDate = value;
            }
        }

        [DataMember(Name = "timeInForce")]
        public string TimeInForce
        {
            get
            {
                return this._timeInForce;
            }

            set
            {
                this._timeInForce = value;
            }
        }

        /// <summary>
        /// The wire name is fillDate, so anything reading the payload must look for that key and
        /// not orderFillDate.
        /// </summary>
        [DataMember(Name = "fillDate")]
        public DateTime OrderFillDate
        {
            get
            {
                return this._orderFillDate;
            }

            set
            {
                this._orderFillDate = value;
            }
        }

        [DataMember(Name = "name")]
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        [DataMember(Name = "comment")]
        public string Comment
        {
            get
            {
                return this._comment;
            }

            set
            {
                this._comment = value;
            }
        }

        /// <summary>
        /// This value is sent as an opaque string under the key oco, and this class gives it no
        /// structure.
        /// </summary>
        [DataMember(Name = "oco")]
        public string Oco
        {
            get
            {
                return this._oco;
            }

            set
            {
                this._oco = value;
            }
        }

        /// <summary>
        /// LimitPrice, StopPrice and FillPrice are doubles, and the FloatParseHandling.Double
        /// setting in ServerEndpoints keeps them as doubles when such JSON is read back.
        /// </summary>
        [DataMember(Name = "limitPrice")]
        public double LimitPrice
        {
            get
            {
                return this._limitPrice;
            }

            set
            {
                this._limitPrice = value;
            }
        }

        [DataMember(Name = "stopPrice")]
        public double StopPrice
        {
            get
            {
                return this._stopPrice;
            }

            set
            {
                this._stopPrice = value;
            }
        }

        [DataMember(Name = "fillPrice")]
        public double FillPrice
        {
            get
            {
                return this._fillPrice;
            }

            set
            {
                this._fillPrice = value;
            }
        }

        /// <summary>
        /// Quantity is a double, so fractional amounts pass through unchanged, and no sign or range
        /// is enforced.
        /// </summary>
        [DataMember(Name = "quantity")]
        public double Quantity
        {
            get
            {
                return this._quantity;
            }

            set
            {
                this._quantity = value;
            }
        }

        [DataMember(Name = "orderAction")]
        public string OrderAction
        {
            get
            {
                return this._orderAction;
            }

            set
            {
                this._orderAction = value;
            }
        }

        /// <summary>
        /// Because it is a bool, IsMargin defaults to false and is always serialized.
        /// </summary>
        [DataMember(Name = "isMargin")]
        public bool IsMargin
        {
            get
            {
                return this._isMargin;
            }

            set
            {
                this._isMargin = value;
            }
        }

        /// <summary>
        /// OrderState and OrderType are free strings separate from Type and OrderAction, and this
        /// class does not keep them consistent with one another.
        /// </summary>
        [DataMember(Name = "orderState")]
        public string OrderState
        {
            get
            {
                return this._orderState;
            }

            set
            {
                this._orderState = value;
            }
        }

        [DataMember(Name = "orderType")]
        public string OrderType
        {
            get
            {
                return this._orderType;
            }

            set
            {
                this._orderType = value;
            }
        }
    }
}
