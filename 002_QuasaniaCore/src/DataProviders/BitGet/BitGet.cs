/*
 * Connects a BitGet exchange client to the application's connection framework. The constructor
 * installs a BitGetClient and the instrument type. Connect builds a client configuration from the
 * connection options, configures the client, runs its connect call on the thread pool, and reports
 * each status change to the session. The instrument, ticker and historical-data queries forward to
 * the current Client. Each returns the response's payload only when the response has the expected
 * type, and an empty sequence otherwise.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.BitGet
{
    /// <summary>
    /// Server paper and broker support are false until a Connect call with BitGet options sets them
    /// from the connection type. Local paper trading is reported as supported in every case.
    /// </summary>
    public class BitGet : ConnectionBase, IDataProvider
    {
        public override bool IsServerPaperSupported => _isServerSupported;
        public override bool IsBrokerSupported => _isBrokerSupported;
        public override bool IsLocalPaperSupported => true;

        /// <summary>
        /// Written only in Connect, and also copied into the client configuration's IsTestMode, so
        /// demo connections configure the client in test mode.
        /// </summary>
        private bool _isServerSupported;
        private bool _isBrokerSupported;

        private IDataProviderClient _client;
        /// <summary>
        /// Every method here reads the current value, so a client assigned through the setter is
        /// the one Connect configures and every query uses.
        /// </summary>
        public override IDataProviderClient Client
        {
            get { return _client; }
            set { _client = value; }
        }
   
        public BitGet()
        {
            Client = new BitGetClient();
            // InstrumentType is set to the concrete instrument model that goes with this
            // provider's client.
            InstrumentType = typeof(BitGetInstrument);
        }
     
        /// <summary>
        /// The field is never reassigned in the shown code, so Levels always returns its starting
        /// value.
        /// </summary>
        private int _maximumLevels = 74;
        public override int Levels
        {
            get { return _maximumLevels; }
        }

        /// <summary>
        /// Provides data series configuration
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
   
            // A new list is built on each call. The same Value appears under several Types, for
            // example 1 under Bid, Server, Volume, PaperOpen and MarketDepth, so an entry is
            // identified by its Type and Name together, not by Value alone.
            return new List<DataSeriesValue>
            {
                // bid 
                new DataSeriesValue { Value = 1, Type = DataSeriesType.Bid, Name = "bg-bid" },
                // bid size
                new DataSeriesValue { Value = 13, Type = DataSeriesType.Bid,  Name = "bg-bid-size" },
                // ask
                new DataSeriesValue { Value = 12, Type = DataSeriesType.Bid, Name = "bg-ask" },
                // ask size
                new DataSeriesValue { Value = 61, Type = DataSeriesType.Bid,  Name = "bg-ask-size" },
                // last
                new DataSeriesValue { Value = 63, Type = DataSeriesType.Bid,  Name = "bg-last" },
                // open
                new DataSeriesValue { Value = 1, Type = DataSeriesType.Server, Name = "bg-open-candle" },
                // low
                new DataSeriesValue { Value = 20, Type = DataSeriesType.Server,  Name = "bg-low-candle" },
                // high
                new DataSeriesValue { Value = 25, Type = DataSeriesType.Server,  Name = "bg-high-candle" },
                // volume
                new DataSeriesValue { Value = 1, Type = DataSeriesType.Volume, Name = "bg-volume-candle" },
                // volume
                new DataSeriesValue { Value = 13, Type = DataSeriesType.Volume, Name = "bg-volume-last" },
                // paper open
                new DataSeriesValue { Value = 1, Type = DataSeriesType.PaperOpen, Name = "bg-open-paper" },
                // market depth
                new DataSeriesValue { Value = 1, Type = DataSeriesType.MarketDepth, Name = "bg-market-dept" }
            };
        }

        public override async Task<bool> Connect()
        {
            // Only ConnectionId is set here. If Options is not a BitGetConnectionOptions, the
            // client is configured with no credentials and IsTestMode keeps its default.
            var config = new BitGetClientConfiguration()
            {
                ConnectionId = Id
            };

            if (Options is BitGetConnectionOptions options)
            {
                // Demo turns on server-side paper trading and Broker turns on broker trading. Any
                // other connection type leaves both false. When Options is not a
                // BitGetConnectionOptions, both flags keep the values from any earlier Connect.
                _isServerSupported = options.ConnectionType == ConnectionType.Demo;
                _isBrokerSupported = options.ConnectionType == ConnectionType.Broker;

                config.ConnectionId = this.Id;
                config.ApiKey = options.APIKey;
                config.SecretKey = options.APISecret;
                config.Passphrase = options.APIPassphrase;
                config.IsTestMode = _isServerSupported;
            }

            try
            {
                // Disconnected to Connecting is reported before configuring; success then reports
                // Connecting to Connected and both failure paths Connecting to Disconnected.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, this.Id);
                Client.Configure(config);
                // ConnectClient returns Task<bool>, and Task.Run unwraps it, so awaiting gives a
                // plain bool.
                var result = await Task.Run(() => ConnectClient());
                if (result == true)
                {
                    // Default instruments are checked before IsConnected is set. If that check
                    // throws, the catch block reports Disconnected and IsConnected keeps its
                    // earlier value.
                    await CheckDefaultInstruments();
                    IsConnected = true;
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, this.Id);
                    LogController.Print("BITGET LIBRARY: ", true);
                    return true;
                }

                else
                {
                    // On failure Connecting to Disconnected is reported, and "Connections" is raised
                    // so bound views refresh. The catch block repeats the same steps, so both failure
                    // paths leave the same state.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, this.Id);
                    OnPropertyChanged("Connections");
                    LogController.Print("BITGET LIBRARY FAILURE: " + Client.Message, true);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, this.Id);
                OnPropertyChanged("Connections");
                LogController.Print("BITGET LIBRARY FAILURE: " + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Only a thin wrapper over Client.Connect so Connect can hand it to Task.Run.
        /// </summary>
        private Task<bool> ConnectClient()
        {
            return Client.Connect();
        }

        public override IInstrumentManager CreateInstrumentManager()
        {
            // Each call builds a new manager bound to this provider.
            return new BitGetInstrumentManager(this);
        }

        /// <summary>
        /// Returns instruments available at the exchange
        /// </summary>
		public async Task<IEnumerable<object>> GetInstruments()
        {
            
                // No try block here, so an exception from the client reaches the caller instead of
                // becoming an empty result.
                var response = await Client.GetInstruments();
                if (response is BitGetInstrumentResponse instResponse)
                {
                    return instResponse.Instruments;
                }

                // A null response also ends up here, because an is-pattern test is false for null.
                return Enumerable.Empty<BitGetInstrument>();
            
        }

        public async Task<IEnumerable<object>> GetTickers()
        {

            // As with instruments, exceptions from the client reach the caller, and a response of
            // any other type gives an empty sequence.
            var response = await Client.GetTickers();
            if (response is BitGetInstrumentTickersResponse instResponse)
            {
                return instResponse.InstrumentTickers;
            }

            return Enumerable.Empty<BitGetInstrumentTicker>();

        }

		public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
          
            // The request is passed to the client unchanged. Any validation or translation of it
            // happens in the client.
            var response = await Client.GetHistoricalData(request);

            if (response is HistoricalDataResponse dataResponse)
            {
                return dataResponse.Candles;
            }

            return Enumerable.Empty<IHistoricalCandle>();
          
        }


    }
}
