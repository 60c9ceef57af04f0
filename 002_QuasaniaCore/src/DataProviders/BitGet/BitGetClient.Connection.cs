/*
 * Opens a connection to BitGet and syncs existing orders. ConnectAsync reads the instrument lists
 * from the database and takes the symbols of the list that IsOwnInstrumentList accepts. It then
 * awaits a fixed sequence: RefetchBitgetOrders, TransactionsGetAsync with those symbols,
 * GetInstrumentsInternal and GetAccount. After that it connects the positions and spot margin
 * websockets on _UserDataClient. TransactionsGetAsync fetches five order sets in turn, then passes
 * each one it accepts to the handler for its kind.
 */
using Newtonsoft.Json;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.UI.Windows;
using Quasania.DB.DAL.Repositories.Instruments;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        public async Task<bool> ConnectAsync()
        {
            try
            {
                var instrumentLists = new List<Quasania.Model.Model.InstrumentList>();

                using (var context = Session.Instance.DbContextFactory.GetContext())
                {
                    // ToList runs inside the using block, so the rows are in memory before the
                    // context is disposed.
                    instrumentLists = new InstrumentListRepository(context).GetAll().Result.ToList();
                }

                // A connection without an instrument list of its own (a new one) has no default
                // symbols.
                var instruments = instrumentLists.FirstOrDefault(this.IsOwnInstrumentList)?.InstrumentInstrumentLists.Select(il => il.Instrument.Symbol).ToList() ?? new List<string>();

                // The order and position collections are reset and the user data stream opened,
                // then open orders are synced into local transactions.
                await this.RefetchBitgetOrders();
                await this.TransactionsGetAsync(instruments);
                await this.GetInstrumentsInternal(null);
                await this.GetAccount();

                // One timestamp is taken so both websocket calls send the same Unix seconds value.
                // Each also sends a signature built from that value, "GET" and "/user/verify".
                var seconds = DateTimeOffset.UtcNow;

                this._UserDataClient.ConnectToPositionsWebSocket(this._userDataWsResult, this._UserDataMessagesHandler, false, seconds.ToUnixTimeSeconds(), this.GetSignature(seconds.ToUnixTimeSeconds(), "GET", "/user/verify", string.Empty));
                this._UserDataClient.ConnectToSpotMarginOrdersWebSocket(this._userDataWsResult, this._UserDataMessagesHandler, false, seconds.ToUnixTimeSeconds(), this.GetSignature(seconds.ToUnixTimeSeconds(), "GET", "/user/verify", string.Empty), instruments);

                // True is returned only after every awaited step and both websocket calls finish
                // without throwing.
                return true;
            }
            catch (BitGetException)
            {
                // C# requires this more specific catch to come before the general one. Its log
                // leaves out the exception text, while the general handler adds ex.Message.
                ShowConnectFailure();
                LogController.Print("Could not connect to the exchange", true);

                return false;
            }
            catch (Exception ex)
            {
                ShowConnectFailure();
                LogController.Print($"Failed to connect to Bitget. Error message: {ex.Message}", true);

                return false;
            }
        }

        /// <summary>
        /// The message box of a failed connect; apart from ConnectAsync, so its steps run without
        /// the WPF window loaded.
        /// </summary>
        private static void ShowConnectFailure()
        {
            MessageBoxWindow.Show("Could not connect to the exchange", "");
        }

        public async Task TransactionsGetAsync(List<string> instruments)
        {
            // The five fetches are awaited one after another. Any exception ends the method before
            // any order is handled and reaches the caller; from ConnectAsync that leads to false.
            BitGetResponseWrapper<List<GetSpotOrdersResponseItem>> spotOrders = await this.GetAllSpotOrders();
            BitGetResponseWrapper<GetSpotPriceTriggeredOrderResponseWrapper> spotPriceTriggeredOrders = await this.GetSpotPriceTriggeredOrders();
            BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesOrdersResponseItem>> futuresOrders = await this.GetFuturesOrders(null);
            BitGetResponseWrapper<GetFuturesOrdersResponseWrapper<GetFuturesPriceTriggeredOrdersResponseItem>> futuresPriceTriggeredOrders = await this.GetFuturesPriceTriggeredOrders();
            List<SpotMarginOrderResponseItem> spotMarginOrders = await this.GetSpotMarginOrders(instruments);

            if (spotOrders is not null && spotOrders.Data.Any())
            {
                foreach (var transaction in spotOrders.Data)
                {
                    // A spot order is handled if its ClientOid contains the marker or does not
                    // parse as a Guid. For example, "isolated_priceTriggerOrder_7" is handled,
                    // while "3f2504e0-4f89-11d3-9a0c-0305e82c3301" is skipped.
                    if (transaction.ClientOid.Contains("isolated_priceTriggerOrder") || !Guid.TryParse(transaction.ClientOid, out _))
                    {
                        await this.HandleOrdersSpot(transaction, "spot");
                    }
                }
            }

            // Price-triggered spot orders have no ClientOid filter, so every item in OrderList
            // goes to the handler.
            if (spotPriceTriggeredOrders is not null && spotPriceTriggeredOrders.Data.OrderList.Any())
            {
                foreach (var transaction in spotPriceTriggeredOrders.Data.OrderList)
                {
                    await this.HandleOrdersSpotPrice(transaction, "spot");
                }
            }

            // EntrustedList can be null even when the wrapper is not, so it is checked separately
            // before Any.
            if (futuresOrders is not null && futuresOrders.Data.EntrustedList is not null && futuresOrders.Data.EntrustedList.Any())
            {
                foreach (var transaction in futuresOrders.Data.EntrustedList)
                {
                    await this.HandleOrdersFutures(transaction, BitGetConst.FUTURE);
                }
            }

            if (futuresPriceTriggeredOrders is not null && futuresPriceTriggeredOrders.Data.EntrustedList is not null && futuresPriceTriggeredOrders.Data.EntrustedList.Any())
            {
                foreach (var transaction in futuresPriceTriggeredOrders.Data.EntrustedList)
                {
                    await this.HandleOrdersFuturesPrice(transaction, BitGetConst.FUTURE);
                }
            }

            foreach (var transaction in spotMarginOrders)
            {
                // Unlike the spot rule above, margin orders need both conditions: the ClientOid
                // must contain the marker and must not parse as a Guid.
                if (transaction.ClientOid.Contains("isolated_priceTriggerOrder") && !Guid.TryParse(transaction.ClientOid, out _))
                {
                    await this.HandleOrdersMargin(transaction, "spot");
                }
            }
        }
    }
}
