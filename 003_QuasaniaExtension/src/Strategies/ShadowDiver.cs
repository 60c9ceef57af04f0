/*
 * A trading strategy that keeps an EMA of bar highs and, while flat, looks for a three-bar pattern
 * in which closes stay on one side of the average while wicks reach across it, then places a
 * stop-market entry a few ticks beyond the current bar. OnBarUpdate runs entry handling once
 * enough bars exist, and a pending entry is cancelled after KeepOrderBars bars. When an entry
 * fills, ManageOrders derives percentage stop and target prices from the fill price and submits
 * both exits, and a fill of either exit cancels the other. Fills reach ManageOrders through
 * OnExecutionUpdate on historical data and through OnOrderUpdate in real time, so the two
 * callbacks do not both process fills in the same state. The order references and the
 * pending-entry flag and counter are state shared between the bar handler and these fill handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using Quasania.Chart.Controls;
using Quasania.Chart.Enums;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Custom;
using Quasania.Custom.Indicators;

namespace Quasania.Extension.Strategies
{
	public class ShadowDiver : StrategyExtension
	{

		#region Varaibles
		/// <summary>
		/// SystemVersion is appended to StrategyName in SetDefaults, so the displayed name becomes
		/// "Shadow Diver V1.0".
		/// </summary>
		private const string SystemVersion = " V1.0";
		private const string StrategyName = "Shadow Diver";
		private const string StrategyGuid = "4CA54DCF-5BB7-4BAE-A0A4-1FA08CCB8688";
		private const string Setup = "Setup";
		private const string EntrySettings = "Entry Settings";
		private const string ExitSettings = "Exit Settings";
		private const string Filters = "Filters";
		private const string DataSeries = "Data series";
		private const string GlobalSettings = "Global Settings";

		/// <summary>
		/// Built in AddIndicators when data loads; both signal methods and BelowMaExit compare
		/// prices against it at offsets 0 to 2.
		/// </summary>
		private Indicator _ma;
        /// <summary>
        /// The flag is true while a stop entry is treated as pending, and the counter counts bars
        /// since it was placed. Both are reset on data load, on an entry fill, on a market-close
        /// fill, or when the bar limit is reached.
        /// </summary>
        private bool _entryOrderPlaced;
        private int _entryOrderPlacedCount;
        

        // references to all trading orders
        private Order _entryOrder;
        /// <summary>
        /// Set only by PlaceStopMarketScaleInOrder; a market-close fill cancels it.
        /// </summary>
        private Order _scaleInOrder;
        private Order _exitProfitOrder;
        private Order _exitStopOrder;
        private Order _exitMarketOrder;
        /// <summary>
        /// These names are how ManageOrders tells which order filled, so the name given at submit
        /// time must match the names checked there.
        /// </summary>
        private const string EnterLongName = "Enter Long";
        private const string EnterShortName = "Enter Short";
        private const string ScaleInLongName = "Scale In Long";
        private const string ScaleInShortName = "Scale In Short";
        private const string ExitLongStopName = "Stop Long";
        private const string ExitShortStopName = "Stop Short";
        private const string ExitLongProfitName = "Target-Long";
        private const string ExitShortProfitName = "Target-Short";
        private const string MarketCloseLong = "Exit Long Market";
        private const string MarketCloseShort = "Exit Short Market";
        /// <summary>
        /// Computed in ManageOrders from the entry fill price before the exit orders that read them
        /// are submitted.
        /// </summary>
        private double _stop;
        private double _profit;
        #endregion

        #region Properties
        //Entry
        [QuasaniaPropertyAttribute]
        [Category(EntrySettings)]
        [Display(Name = "Position Size ", Order = 51, GroupName = EntrySettings)]
        public double PosSize { get; set; }

        /// <summary>
        /// EMA length, which also sets the warm-up in OnBarUpdate.
        /// </summary>
        [QuasaniaPropertyAttribute]
        [Category(EntrySettings)]
        [Display(Name = "Period", Order = 53, GroupName = EntrySettings)]
        public int PeriodFast { get; set; }

        [QuasaniaPropertyAttribute]
        [Category(EntrySettings)]
        [Display(Name = "Entry Offset", Order = 54, GroupName = EntrySettings)]
        public int EntryOffset { get; set; }

        /// <summary>
        /// Number of bars a stop entry may wait unfilled before EntryHandler cancels it.
        /// </summary>
        [QuasaniaPropertyAttribute]
        [Category(EntrySettings)]
        [Display(Name = "Keep Order Bars", Order = 55, GroupName = EntrySettings)]
        public int KeepOrderBars { get; set; }

        //Exit
        [QuasaniaPropertyAttribute]
        [Category(ExitSettings)]
        [Display(Name = "Stop Loss %", GroupName = ExitSettings, Order = 61)]
        public double StopLoss { get; set; }
        /// <summary>
        /// Both exits are percentages of the entry fill price, not ticks.
        /// </summary>
        [QuasaniaPropertyAttribute]
        [Category(ExitSettings)]
        [Display(Name = "Profit Target %", GroupName = ExitSettings, Order = 62)]
        public double ProfitTarget { get; set; } 
		#endregion

		/// <summary>
		/// SetDefaults sets identity and default parameters, and DataLoaded builds the indicator
		/// and clears pending-entry tracking before any bar is processed.
		/// </summary>
		public override void OnStateChanged()
		{
			if (State == State.SetDefaults)
			{
				SetDefaults();
				SetParameters();
			}

			else if (State == State.DataLoaded)
			{
				ClearDebug();
                AddIndicators();
                _entryOrderPlaced = false;
                _entryOrderPlacedCount = 0;
			}
		}

		private void SetDefaults()
		{
			IsAutoscale = true;
			Name = StrategyName + SystemVersion;
			Guid = new Guid(StrategyGuid);
			Version = SystemVersion;
		}

		private void SetParameters()
		{
			// With ProfitTarget and StopLoss at 1, exits sit 1% away from the fill price.
			PeriodFast = 15;
            EntryOffset = 1;
            PosSize = 1;
            KeepOrderBars = 1;
            ProfitTarget = 1;
            StopLoss = 1;
		}

        private void AddIndicators()
        {
            ScriptOptions opt = new ScriptOptions
            {
                ShowPlots = true,
                ShowPanes = false
            };
            // The average is taken over bar highs rather than closes.
            _ma = EMA(High, PeriodFast);
        }
        public override void OnBarUpdate()
		{
			// This is a warm-up. With PeriodFast 15, bars 0 through 44 are skipped and the first
			// evaluation happens at bar 45, which also guarantees that the [1] and [2] lookbacks
			// exist.
			if (CurrentBar < PeriodFast * 3)
				return;

			EntryHandler();
			ExitModule();
		}

        private void EntryHandler()
        {
	        // Entries are sought only while flat, so the pending-bar counter does not advance
	        // while a position is open.
	        if (LastPosition.MarketPosition != MarketPosition.Flat)
		        return;

            if (_entryOrderPlaced)
            {
                // The counter rises once per bar while an entry is pending. With KeepOrderBars 3
                // and an order placed on bar 100, it reaches 3 on bar 103 and the order is
                // cancelled. A new signal on that same bar can still place a fresh order below.
                _entryOrderPlacedCount++;
                if (_entryOrderPlacedCount >= KeepOrderBars)
                {
                    _entryOrderPlaced = false;
                    _entryOrderPlacedCount = 0;
                    if(_entryOrder != null)
                    	CancelOrder(_entryOrder);
                }
            }
            
            if(LongEntrySignal())
	        {
                // The stop sits EntryOffset ticks above the current high; for example, a high of
                // 100.00 with a 0.25 tick and an offset of 1 gives 100.25.
                PlaceStopMarketEntryOrder(true, High[0] + EntryOffset * TickSize);
		        _entryOrderPlaced = true;
	        }
	        else if (ShortEntrySignal())
	        {
                PlaceStopMarketEntryOrder(false, Low[0] - EntryOffset * TickSize);
                _entryOrderPlaced = true;
            }			
		}

		/// <summary>
		/// Closes must be above the EMA on all three bars, and the current bar must open above it
		/// yet trade below it. The prior bar's low must also be under the EMA, while the low two
		/// bars back stayed above it, so price has dipped into the average for two bars while still
		/// closing above it.
		/// </summary>
		private bool LongEntrySignal()
		{
			return
				Close[0] > _ma[0] && Close[1] > _ma[1] && Close[2] > _ma[2]
				&& Open[0] > _ma[0] && Low[0] < _ma[0]
				&& Low[1] < _ma[1] && Low[2] > _ma[2];
		}

		/// <summary>
		/// Mirror of the long pattern: closes stay below the EMA while the highs of the last two
		/// bars poke above it after a bar whose high stayed below.
		/// </summary>
		private bool ShortEntrySignal()
		{
			return
				Close[0] < _ma[0] && Close[1] < _ma[1] && Close[2] < _ma[2]
				&& Open[0] < _ma[0] && High[0] > _ma[0]
				&& High[1] > _ma[1] && High[2] < _ma[2];
		}

        private void ExitModule()
        {
        }

		/// <summary>
		/// Closes the open position at market once a bar closes on the opposite side of the EMA
		/// from the position's direction.
		/// </summary>
		private void BelowMaExit()
		{
			if (LastPosition.MarketPosition == MarketPosition.Flat)
				return;

			if (LastPosition.MarketPosition == MarketPosition.Long)
			{
				 if (Close[0] < _ma[0])
				 {
					 PlaceMarketExitOrder(true);
				 }
			}
			if (LastPosition.MarketPosition == MarketPosition.Short)
			{
				 if (Close[0] > _ma[0])
				 {
					 PlaceMarketExitOrder(false);
				 }
			}

		}

		/// <summary>
		/// Draws an up arrow at the low for a long bar, or a down arrow at the high otherwise; the
		/// tag includes CurrentBar, so each bar has its own tag.
		/// </summary>
		private void MarkBar(bool longBar, Brush brush)
        {
	        if (longBar)
		        Draw.Arrow(this, ArrowDirection.Up, CurrentBar + "Tag1", 0, Low[0], ArrowConnector.None, brush);
	        if (!longBar)
		        Draw.Arrow(this, ArrowDirection.Down, CurrentBar + "Tag1", 0, High[0], ArrowConnector.None, brush);
        }

        private void ClosePositions()
        {
	        if (LastPosition.MarketPosition == MarketPosition.Long)
		        PlaceMarketExitOrder(true);

	        if (LastPosition.MarketPosition == MarketPosition.Short)
		        PlaceMarketExitOrder(false);
        }

        

        private void PlaceStopMarketScaleInOrder(bool isLong, double price)
        {
            if (isLong)
            {
                _scaleInOrder = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize,0,
                    price, "", ScaleInLongName);
            }

            if (!isLong)
            {
                _scaleInOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize, 0,
                    price, "", ScaleInShortName);
            }
        }

        /// <summary>
        /// Any earlier pending entry is cancelled before its reference is overwritten, so only the
        /// newest entry is tracked, and resetting the counter gives the new order the full
        /// KeepOrderBars window.
        /// </summary>
        private void PlaceStopMarketEntryOrder(bool isLong, double price)
        {
            if (_entryOrderPlaced && _entryOrder != null)
            {
                CancelOrder(_entryOrder);
                _entryOrderPlacedCount = 0;
            }
            if (isLong)
            {
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize, 0, price, "", EnterLongName);
            }

            if (!isLong)
            {
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize,0,
                    price, "", EnterShortName);
            }
        }

        private void PlaceStopLimitOrder(bool isLong, double price, double triggerPrice)
        {
            if (isLong)
            {
                _entryOrder = SubmitOrder(0, OrderAction.Buy, OrderType.StopMarket, PosSize, price, triggerPrice, "", EnterLongName);
            }

            if (!isLong)
            {
                _entryOrder = SubmitOrder(0, OrderAction.SellShort, OrderType.StopMarket, PosSize, price, triggerPrice,
                    "", EnterShortName);
            }

        }

        /// <summary>
        /// The exit size is the current position quantity, and the order name lets ManageOrders
        /// cancel the protective orders once it fills.
        /// </summary>
        private void PlaceMarketExitOrder(bool isLong)
        {
	        if (isLong)
	        {
		         _exitMarketOrder = SubmitOrder(0, OrderAction.Sell, OrderType.Market, LastPosition.Quantity, 0, 0, "", MarketCloseLong);
	        }
	        else if (!isLong)
	        {
		        _exitMarketOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.Market, LastPosition.Quantity, 0, 0, "",
			        MarketCloseShort);
	        }
        }

        /// <summary>
        /// Reads _stop, so ManageOrders must set that value first. The size comes from
        /// LastPosition.Quantity, while the target uses PosSize.
        /// </summary>
        private void PlaceStopExitOrder(bool isStopLong)
        {
            if (isStopLong)
            {
                 _exitStopOrder = SubmitOrder(0, OrderAction.Sell,OrderType.StopMarket,LastPosition.Quantity, 0,_stop,"",ExitLongStopName);
            }
            if (!isStopLong)
            {
                _exitStopOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.StopMarket, LastPosition.Quantity,0, _stop, "",ExitShortStopName);
            }
        }

        private void PlaceProfitExitOrder(bool isProfitOrderLong)
        {
            if (isProfitOrderLong)
            {
                     _exitProfitOrder = SubmitOrder(0, OrderAction.Sell,OrderType.Limit,PosSize, _profit,0,"",ExitLongProfitName);
            }
            if (!isProfitOrderLong)
            {
                _exitProfitOrder = SubmitOrder(0, OrderAction.BuyToCover, OrderType.Limit,PosSize, _profit, 0,"",ExitShortProfitName);
            }
        }

        /// <summary>
        /// Acts only on filled orders, and only in real time.
        /// </summary>
        public override void OnOrderUpdate(Order order)
        {
	        if (order.OrderState != OrderState.Filled)
		        return;
	        if(State == State.Realtime)
		        ManageOrders(order);
        }

        /// <summary>
        /// Logs every execution update, but only filled orders in the historical state reach
        /// ManageOrders.
        /// </summary>
        public override void OnExecutionUpdate(Order order)
        {
	        Print("On execution update: " + order.Name + " Qnt: " + order.Quantity + " Price: " + order.FillPrice + " Guid: " +order.Guid+" State: " + order.OrderState);
	        if (order.OrderState != OrderState.Filled)
		        return;
	        
	        Print("On execution update order filled");
	        if(State == State.Historical)
		        ManageOrders(order);
        }

        private void ManageOrders(Order order)
        {
	        
	        if (order.Name == EnterLongName || order.Name == EnterShortName)
            {
                _entryOrderPlaced = false;
                _entryOrderPlacedCount = 0;

                if (order.Name == EnterLongName)
                {
                    // A long fill at 200 with both settings at 1 gives a target of 202 and a stop
                    // of 198; a short fill at 200 gives a target of 198 and a stop of 202.
                    _profit = order.FillPrice + ProfitTarget / 100 * order.FillPrice;
                    _stop = order.FillPrice - StopLoss / 100 * order.FillPrice;
                    PlaceStopExitOrder(true);
                    PlaceProfitExitOrder(true);
                }
                if (order.Name == EnterShortName)
                {
                    _profit = order.FillPrice - ProfitTarget / 100 * order.FillPrice;
                    _stop = order.FillPrice + StopLoss / 100 * order.FillPrice;
                    PlaceStopExitOrder(false);
                    PlaceProfitExitOrder(false);
                }
            }

            // When the stop fills, the target is cancelled so it is not left working without a
            // position.
            if(order.Name == ExitLongStopName || order.Name == ExitShortStopName)
            {
	            // cancel previous active profit order
	            if (_exitProfitOrder != null)
		            CancelOrder(_exitProfitOrder);

                if (_exitProfitOrder != null)
	                CancelOrder(_exitProfitOrder);

            }

            if (order.Name == ExitLongProfitName || order.Name == ExitShortProfitName)
            {
	            // cancel previous active stop order
	            if (_exitStopOrder != null)
		            CancelOrder(_exitStopOrder);
                    
                if (_exitStopOrder != null)
	                CancelOrder(_exitStopOrder);
            }

            // A market close cancels the stop, the target and any scale-in order, then clears the
            // pending-entry tracking so EntryHandler starts fresh.
            if (order.Name == MarketCloseLong || order.Name == MarketCloseShort)
            {
	            if (_exitStopOrder != null)
		            CancelOrder(_exitStopOrder);
                    
	            if (_exitProfitOrder != null)
		            CancelOrder(_exitProfitOrder);

	            if (_scaleInOrder != null)
					CancelOrder(_scaleInOrder);
				
	            _entryOrderPlaced = false;
                _entryOrderPlacedCount = 0;

            }

        }

        /// <summary>
        /// Prefixes the text with the current bar's timestamp, with no separator.
        /// </summary>
        private void LogMe(string text)
        {
	        Print(DateTime[0].ToString() + text);
        }
        
    }
}
