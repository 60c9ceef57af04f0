using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.Core.ViewModels;
using Quasania.DB.DAL.Repositories.Instruments;
using Quasania.Model.Model;

namespace Quasania
{
    /// <summary>
    /// The trading tabs of the main window: the configured connections with their status, the
    /// chosen connection's stored instruments and trading options, the orders the connected
    /// clients report, and the chosen connection's sub-accounts with their assets and positions.
    /// </summary>
    public class TradingViewModel : ViewModelBase
    {
        #region Fields

        private readonly HashSet<IDataProviderClient> _subscribedClients = new HashSet<IDataProviderClient>();
        private readonly Dictionary<string, IDataProviderClient> _orderClients = new Dictionary<string, IDataProviderClient>();
        private ConnectionItem _selectedConnection;
        private Instrument _selectedInstrument;
        private ITradingOptions _tradingOptions;
        private int? _leverage;
        private List<object> _assets = new List<object>();
        private List<Position> _positions = new List<Position>();
        private string _accountProfit;

        #endregion

        public TradingViewModel()
        {
            DataProviders = Session.Instance.GetDataProviders();
            Connections = new ObservableCollection<ConnectionItem>(Session.Instance.ConfiguredConnections.Select(a => new ConnectionItem(a)));
            Session.Instance.ConnectionStatusChange += (sender, e) => OnUi(() =>
            {
                var item = Connections.FirstOrDefault(a => a.Connection.Id == e.ConnectionId);
                if (item != null)
                {
                    item.Status = e.NewStatus;
                }
            });

            if (OrderColumns.Columns.Count == 0)
            {
                OrderColumns.Columns = new ObservableCollection<GridColumnInfo>(new[]
                {
                    ("Instrument.Symbol", "Instrument"), ("OrderAction", "Action"), ("OrderType", "Type"),
                    ("OrderState", "State"), ("Quantity", "Quantity"), ("LimitPrice", "Limit price"),
                    ("StopPrice", "Stop price"), ("FillPrice", "Fill price"), ("Guid", "Id"), ("Sid", "Exchange id")
                }.Select(a => new GridColumnInfo { Name = a.Item1, Caption = a.Item2 }));
            }
        }

        #region Properties

        /// <summary>The seeded data providers a connection can be added for.</summary>
        public List<DataProvider> DataProviders { get; }

        public DataProvider SelectedDataProvider { get; set; }

        public ConnectionType[] ConnectionTypes { get; } = Enum.GetValues<ConnectionType>();

        /// <summary>Set on a new connection's options that have SetConnectionType.</summary>
        public ConnectionType SelectedConnectionType { get; set; }

        public ObservableCollection<ConnectionItem> Connections { get; }

        /// <summary>The connection the three tabs show (its instruments, orders' client, account).</summary>
        public ConnectionItem SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                _selectedConnection = value;
                OnPropertyChanged();
                LoadInstruments();
                RefreshAccount();
            }
        }

        /// <summary>The stored instruments of the selected connection.</summary>
        public ObservableCollection<Instrument> Instruments { get; } = new ObservableCollection<Instrument>();

        public Instrument SelectedInstrument
        {
            get => _selectedInstrument;
            set
            {
                _selectedInstrument = value;
                OnPropertyChanged();
                TradingOptions = null;
                _ = PrepareTradingOptions();
            }
        }

        /// <summary>The client's trading options for the selected instrument of a connected connection.</summary>
        public ITradingOptions TradingOptions
        {
            get => _tradingOptions;
            private set
            {
                _tradingOptions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>The orders the connected clients reported, by their Guid.</summary>
        public ObservableCollection<Order> Orders { get; } = new ObservableCollection<Order>();

        public Order SelectedOrder { get; set; }

        /// <summary>The column layout of the order list (view code "Orders").</summary>
        public GridColumnCustomization OrderColumns { get; } = SystemOptions.Instance.ViewOptions["Orders"];

        /// <summary>The assets of the selected connection's sub-accounts.</summary>
        public List<object> Assets
        {
            get => _assets;
            private set
            {
                _assets = value;
                OnPropertyChanged();
            }
        }

        /// <summary>The positions of the selected connection's sub-accounts.</summary>
        public List<Position> Positions
        {
            get => _positions;
            private set
            {
                _positions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>The realized and unrealized profit of the last AccountChanged.</summary>
        public string AccountProfit
        {
            get => _accountProfit;
            private set
            {
                _accountProfit = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Connections

        /// <summary>Stores the new connection's options and lists it.</summary>
        public void AddConnection(ConnectionOptionsBase options)
        {
            var connection = Session.Instance.AddConnection(options);
            if (connection != null)
            {
                var item = new ConnectionItem(connection);
                Connections.Add(item);
                SelectedConnection = item;
                LogController.Print("Connection " + connection.Name + " added.");
            }
        }

        /// <summary>Connects; the client's orders and account changes are followed.</summary>
        public async Task Connect(ConnectionBase connection)
        {
            // Followed before connecting: the open orders and positions come while it connects.
            var client = connection.Client;
            if (_subscribedClients.Add(client))
            {
                client.OrderStatusChanged += (sender, e) => OnUi(() => UpdateOrder(client, (e as OrderStatusChangedResponse)?.Order));
                client.OrderRemoved += (sender, guid) => OnUi(() => Orders.Remove(Orders.FirstOrDefault(a => a.Guid == guid)));
                client.PositionChanged += (sender, e) => OnUi(RefreshAccount);
                client.AssetChanged += (sender, e) => OnUi(RefreshAccount);
                client.AccountChanged += (sender, e) => OnUi(() =>
                {
                    if (e is AccountChangedResponse account)
                    {
                        AccountProfit = $"Realized {account.Realized}, unrealized {account.Unrealized}";
                    }
                    RefreshAccount();
                });
            }

            if (!await connection.Connect())
            {
                return;
            }
            LoadInstruments();
            RefreshAccount();
            await PrepareTradingOptions();
        }

        /// <summary>Lists the stored instruments of the selected connection.</summary>
        public void LoadInstruments()
        {
            Instruments.Clear();
            if (SelectedConnection == null)
            {
                return;
            }

            var connectionId = SelectedConnection.Connection.Id;
            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                foreach (var instrument in new InstrumentRepository(context).FindBy(a => a.ConnectionId == connectionId).OrderBy(a => a.Symbol).ToList())
                {
                    Instruments.Add(instrument);
                }
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        #endregion

        #region Orders

        /// <summary>
        /// A limit buy of the selected instrument at its last price, made with the client's
        /// trading options for the instrument (and its leverage); null without a connected
        /// connection and an instrument.
        /// </summary>
        public async Task<Order> NewOrder()
        {
            var connection = SelectedConnection?.Connection;
            var instrument = SelectedInstrument;
            if (connection == null || !connection.IsConnected || instrument == null)
            {
                LogController.Print("New order: connect a connection and choose one of its instruments.");
                return null;
            }

            await PrepareTradingOptions();
            if (TradingOptions == null)
            {
                return null;
            }

            var client = connection.Client;
            return new Order
            {
                Guid = client.GetOrderId(instrument),
                Instrument = instrument,
                OrderType = OrderType.Limit,
                OrderAction = OrderAction.Buy,
                QntType = client.QntTypes.FirstOrDefault(),
                TimeInForce = TradingOptions.TimeInForce,
                LimitPrice = client.GetLastPrice(instrument),
                IsMargin = (TradingOptions as CommonTradingOptions)?.Margin ?? false,
                OrderInitDate = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Submits the order with the trading options; a leverage changed in the options is changed
        /// at the client first.
        /// </summary>
        /// <summary>
        /// Makes the client's trading options for the selected instrument (InitTradingOptions reads
        /// the leverage where the client has it) once the connection is connected.
        /// </summary>
        private async Task PrepareTradingOptions()
        {
            var connection = SelectedConnection?.Connection;
            var instrument = SelectedInstrument;
            if (connection?.IsConnected != true || instrument == null || TradingOptions != null)
            {
                return;
            }

            try
            {
                var options = connection.Client.CreateTradingOptions();
                await connection.Client.InitTradingOptions(instrument, options);
                if (instrument == SelectedInstrument)
                {
                    _leverage = (options as CommonTradingOptions)?.Leverage;
                    TradingOptions = options;
                }
            }
            catch (Exception ex)
            {
                LogController.Print("Trading options of " + instrument.Symbol + ": " + ex.Message);
            }
        }

        public async Task SubmitOrder(Order order)
        {
            var client = SelectedConnection.Connection.Client;
            if (TradingOptions is CommonTradingOptions options && options.Leverage != _leverage)
            {
                if (await client.ChangeInitialLeverage(order.Instrument, options.Leverage))
                {
                    _leverage = options.Leverage;
                }
            }
            _orderClients[order.Guid] = client;
            await client.SubmitOrder(new SubmitOrderRequest { Order = order, TradingOptions = TradingOptions });
        }

        public Task ChangeOrder(Order oldOrder, Order order)
        {
            return _orderClients[oldOrder.Guid].ChangeOrder(new ChangeOrderRequest { Order = order, OldOrder = oldOrder });
        }

        public Task CancelOrder(Order order)
        {
            return _orderClients[order.Guid].CancelOrder(new CancelOrderRequest { Order = order });
        }

        private void UpdateOrder(IDataProviderClient client, Order order)
        {
            if (order?.Guid == null)
            {
                return;
            }

            _orderClients[order.Guid] = client;
            var listed = Orders.FirstOrDefault(a => a.Guid == order.Guid);
            if (listed == null)
            {
                Orders.Add(order);
            }
            else
            {
                Orders[Orders.IndexOf(listed)] = order;
            }
        }

        #endregion

        #region Account

        /// <summary>Reads the selected connection's sub-accounts again.</summary>
        private void RefreshAccount()
        {
            var subAccounts = SelectedConnection?.Connection.Client?.SubAccounts ?? new Dictionary<string, SubAccount>();
            Assets = subAccounts.SelectMany(s => s.Value.Assets.Select(a => (object)new { SubAccount = s.Key, a.AssetName, a.Balance })).ToList();
            Positions = subAccounts.Values.SelectMany(s => s.Positions).ToList();
        }

        #endregion

        /// <summary>The clients raise their events on other threads; the lists change on the UI thread.</summary>
        private static void OnUi(Action action)
        {
            Application.Current.Dispatcher.InvokeAsync(action);
        }
    }
}
