/*
 * Connects to Interactive Brokers and serves instrument lookups and historical candles through an
 * IDataProviderClient. Connect turns the connection options into a client configuration, sets the
 * paper and broker support flags, and reports each status change through Session. It then runs the
 * client's connect on the thread pool. The request methods pass the request to the client and
 * unwrap the typed response, returning an empty sequence when the response has a different type.
 * Data requests assume Connect has already configured the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.InteractiveBrokers.Models;
using Quasania.Core.DataProviders.InteractiveBrokers.Models.Request;
using Quasania.Core.DataProviders.InteractiveBrokers.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    public class InteractiveBrokers : ConnectionBase, IDataProvider
    {
        private static string _header = "Interactive Brokers. Connected: {0}. Account: {1}";
        private static string _noconnection = "No connection";

        private IDataProviderClient _client;
        public override IDataProviderClient Client
        {
            get
            {
                return _client;
            }
            set
            {
                _client = value;
            }
        }


        /// <summary>
        /// Local paper trading and full search are never supported. Server paper and broker support
        /// stay false until Connect sets them from the connection type.
        /// </summary>
        public override bool IsLocalPaperSupported => false;

        public override bool IsFullSearchSupported => false;

        private bool _isServerPaperSupported = false;
        public override bool IsServerPaperSupported => _isServerPaperSupported;

        private bool _isBrokerSupported = false;
        public override bool IsBrokerSupported => _isBrokerSupported;

        private InteractiveBrokersConnectionOptions _options;

        /// <summary>
        /// Builds a new list on every call. Value 1 appears under several types, so an entry is
        /// identified by its Type and Value together, not by Value alone.
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
            return new List<DataSeriesValue>
            {
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.StockLocalEU, Name = "Local EU Stocks"},
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.StockUS, Name = "US Stocks (SMART)" },
                new DataSeriesValue{ Value = 13, Type = DataSeriesType.StockUS, Name = "Pink Sheets (Outside RTH)" },
                new DataSeriesValue{ Value = 12, Type = DataSeriesType.StockUS, Name = "OTC Markets (Inside RTH)" },
                new DataSeriesValue{ Value = 61, Type = DataSeriesType.StockUS, Name = "Alpha" },
                new DataSeriesValue{ Value = 63, Type = DataSeriesType.StockUS, Name = "Beta" },
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.FutureUS, Name = "US Futures" },
                new DataSeriesValue{ Value = 4, Type = DataSeriesType.FutureUS, Name = "SMARTROUTED" },
                new DataSeriesValue{ Value = 14, Type = DataSeriesType.FutureUS, Name = "CBOT" },
                new DataSeriesValue{ Value = 20, Type = DataSeriesType.FutureUS, Name = "COMEX" },
                new DataSeriesValue{ Value = 25, Type = DataSeriesType.FutureUS, Name = "CME Globex" },
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.IndexUS, Name = "US Indices" },
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.CFD, Name = "CFD Markets" },
                new DataSeriesValue{ Value = 1, Type = DataSeriesType.Forex, Name = "CFD Markets" },
            };
        }

        public InteractiveBrokers()
        {
            InstrumentType = typeof(IBInstrument);

            // The client is created here but gets its host, port and ids only when Connect calls
            // Configure.
            Client = new InteractiveBrokersClient(null);
        }

        public override async Task<bool> Connect()
        {
            // A non-null Options of another type throws InvalidCastException here. If Options is
            // null, the cast succeeds, the block below is skipped, and the configuration carries
            // only ConnectionId.
            _options = (InteractiveBrokersConnectionOptions)Options;

            IBClientConfiguration configuration = new()
            {
                ConnectionId = Id
            };

            if (Options is InteractiveBrokersConnectionOptions options)
            {
                // Server gives server paper true, broker false and IsTestMode true. App gives
                // broker true and IsTestMode false. Any other type leaves both flags false.
                _isServerPaperSupported = options.ConnectionType == IBConnectionType.Server;
                _isBrokerSupported = options.ConnectionType == IBConnectionType.App;
                configuration.IsTestMode = _isServerPaperSupported;
                configuration.Host = options.Host;
                configuration.Port = options.Port;
                configuration.ClientId = options.ClientId;
            }

            try
            {
                // Connecting is announced before the client is configured, so observers see the
                // change even if configuration or connecting then fails.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);

                Client.Configure(configuration);

                // Task.Run unwraps the Task<bool> from ConnectClient, so this awaits the client's
                // actual connect result, not just the thread-pool start.
                if (await Task.Run(ConnectClient))
                {
                    // IsConnected is set only on this path; the failure paths leave it as it was.
                    IsConnected = true;
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);

                    LogController.Print($"Connection status: ", true);

                    return true;
                }
                else
                {
                    // On failure the status is moved to Disconnected, and ClientMessage is raised so
                    // a bound view can show Client.Message.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                    OnPropertyChanged("ClientMessage");

                    LogController.Print($"Connection status: {Client.Message}", true);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception from Configure or from connecting leads to the same
                // Connecting-to-Disconnected change as a false result. The log then shows the
                // exception message instead of Client.Message.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
                OnPropertyChanged("ClientMessage");
                LogController.Print($"Connection status: {ex.Message}", true);

                return false;
            }
        }

        public async Task<IEnumerable<object>> GetInstruments()
        {
            // Returns an empty sequence without calling the client.
            return Enumerable.Empty<IBInstrument>();
        }

        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            InstrumentsResponse response = null;

            // The as cast turns a null result or a different response type into null, so the
            // caller gets an empty sequence instead of an exception.
            response = await Client
                .GetInstruments(request) as InstrumentsResponse;

            return response != null
                ? response.Instruments
                : Enumerable.Empty<IBInstrument>();
        }

        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            HistoricalDataResponse response = null;

            // The same fallback applies to historical data: any response other than
            // HistoricalDataResponse yields no candles.
            response = await Client
                .GetHistoricalData(request) as HistoricalDataResponse;

            return response != null
                ? response.Candles
                : Enumerable.Empty<IHistoricalCandle>();
        }

        public override IInstrumentManager CreateInstrumentManager()
        {
            // The manager is given this provider, so it works through this connection's client.
            return new InteractiveBrokersInstrumentManager(this);
        }

        public Task<IEnumerable<object>> GetTickers()
        {
            throw new NotImplementedException();
        }

        private Task<bool> ConnectClient()
        {
            // A new ConnectRequest with its default values is sent on each attempt. The host and
            // port come from the earlier Configure call.
            return Client.Connect(new ConnectRequest());
        }
    }
}
