/*
 * Connects the application to Binance as a market data provider. Connect builds a
 * BinanceClientConfiguration from the connection options, hands it to the BinanceClient, and
 * connects. The data methods then ask that same client for instruments, historical candles and
 * tickers, and unwrap the typed response each call returns. The connection type chosen in the
 * options sets the paper-trading and broker flags that the overridden properties expose, and the
 * paper flag also switches the client into test mode. Instrument management goes to a
 * BinanceInstrumentManager bound to this provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Common;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Binance.Models;
using Quasania.Core.DataProviders.Binance.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Binance
{
    public class Binance : ConnectionBase, IDataProvider
    {
        /// <summary>
        /// The constructor creates this client, and Connect configures and connects it. A client
        /// assigned later would not have been configured by this class.
        /// </summary>
        public override IDataProviderClient Client { get; set; }


        /// <summary>
        /// Reports the enum value of the one-second resolution, cast to int.
        /// </summary>
        public override int Levels => (int)Resolution.Resolution1Second;

        public override bool IsLocalPaperSupported => true;


        /// <summary>
        /// Stays false until Connect finds BinanceConnectionOptions. After that it is true only for
        /// server paper trading, and the same value is passed to the client as IsTestMode.
        /// </summary>
        bool _isServerPaperSupported = false;
        public override bool IsServerPaperSupported
        {
            get
            {
                return _isServerPaperSupported;
            }
        }


        /// <summary>
        /// Stays false until Connect finds BinanceConnectionOptions. After that it is true only
        /// when the chosen connection type is Broker.
        /// </summary>
        bool _isBrokerSupported = false;
        public override bool IsBrokerSupported
        {
            get
            {
                return _isBrokerSupported;
            }
        }




        string _reference = "ws://" + "XweR6qzuh7qH";

        public Binance()
        {
            // Records which concrete instrument type this provider works with.
            InstrumentType = typeof(BinanceInstrument);

            Client = new BinanceClient();
        }



        /// <summary>
        /// Each entry pairs a resolution with a series type. The Renko, footprint and line entries
        /// all use the one-minute value and the same name, so only Type tells them apart.
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
            return new List<DataSeriesValue>()
            {
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Second, Type = Enums.DataSeriesType.Action, Name = "Resolution1Second" },
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Second, Type = Enums.DataSeriesType.Action, Name = "Scattering 1” ESF"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution3Second, Type = Enums.DataSeriesType.Action, Name = "Scattering 3” ESF"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution30Second, Type = Enums.DataSeriesType.Action, Name = "Scattering 30” ESF"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution5Minute, Type = Enums.DataSeriesType.Action, Name = "Scattering 5’EMF"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Minute, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 1'"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution4Minute, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 4'"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution15Minute, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 15'"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution30Minute, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 30'"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Hour, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 1H"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution4Hour, Type = Enums.DataSeriesType.ActionBar, Name = "Cluster bars 4H"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Minute, Type = Enums.DataSeriesType.Renko, Name = "Fixed range"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Minute, Type = Enums.DataSeriesType.Footprint, Name = "Fixed range"},
                new DataSeriesValue() { Value = (double)Resolution.Resolution1Minute, Type = Enums.DataSeriesType.Line, Name = "Fixed range"},
            };
        }




        public override async Task<bool> Connect()
        {
            var config = new BinanceClientConfiguration()
            {
                ConnectionId = Id
            };

            // If Options is not BinanceConnectionOptions, the config carries only the connection
            // id, and both flags keep their previous values.
            if (Options is BinanceConnectionOptions options)
            {
                _isServerPaperSupported = options.ConnectionType == BinanceConnectionType.ServerPaperTrading;
                _isBrokerSupported = options.ConnectionType == BinanceConnectionType.Broker;

                config.ApiKey = options.APIKey;
                config.SecretKey = options.APISecret;
                config.WebsoketApiKey = options.APIKeyWebsocket;
                config.WebSocketPrivateKey = options.PrivateKeyWebsocket;

                config.Reference = _reference;
                config.IsTestMode = _isServerPaperSupported;
                config.EnableMargin = options.MarginEnable;
                config.EnableFutures = options.FuturesEnable;
            }

            try
            {
                // Moves the status from Connect to Processing. Both failure paths below move it
                // back.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connect, ConnectionStatus.Processing, Id);

                // Runs before connecting, so the client already holds the keys, test mode and
                // margin/futures switches when Connect starts.
                Client.Configure(config);

                // Task.Run moves the client's connect onto the thread pool, so any synchronous
                // work it does before its first await does not block the caller.
                var isConnected = await Task.Run(ConnectionProcess);

                if (isConnected)
                {
                    // The default instruments are checked before IsConnected is set, so the flag
                    // turns true only after this completes. If the check throws, the catch below
                    // reports a failure instead.
                    await CheckDefaultInstruments();

                    IsConnected = true;

                    if (IsConnected)
                    {
                        LogController.Print(Resources.MessageConnected, true);
                    }

                    return true;
                }
                else
                {
                    // Rolls the status back to Connect and raises a change for IsConnected so
                    // bound views refresh. The client's own message is then shown to the user and
                    // written to the log.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Processing, ConnectionStatus.Connect, Id);

                    OnPropertyChanged(nameof(IsConnected));


                    MessageBoxWindow.Show($"{Resources.MessageFailedToConnectMarketDataProvider}{Client.Message}", "");


                    LogController.Print($"{Resources.MessageFailedToConnectMarketDataProvider}{Client.Message}", true);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Applies the same rollback as a refused connection, but the exception message is
                // only logged, with no message box.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Processing, ConnectionStatus.Connect, Id);

                OnPropertyChanged(nameof(IsConnected));


                LogController.Print($"{Resources.MessageFailedToConnectMarketDataProvider}{ex.Message}", true);

                return false;
            }
        }




        private Task<bool> ConnectionProcess()
        {
            return Client.Connect();
        }




        /// <summary>
        /// Any response other than InstrumentsResponse, including null, yields an empty sequence
        /// rather than null.
        /// </summary>
        public async Task<IEnumerable<object>> GetInstruments()
        {
            var response = await Client.GetInstruments();

            if (response is InstrumentsResponse res)
            {
                return res.Instruments;
            }

            return Enumerable.Empty<BinanceInstrument>();
        }



        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            return Enumerable.Empty<BinanceInstrument>();
        }


        /// <summary>
        /// The request goes to the client unchanged. Any response that is not a
        /// HistoricalDataResponse gives an empty candle sequence.
        /// </summary>
        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            var response = await Client.GetHistoricalData(request);

            if (response is HistoricalDataResponse hisResponse)
            {
                return hisResponse.Candles;
            }

            return Enumerable.Empty<IHistoricalCandle>();
        }





        /// <summary>
        /// Any response that is not an InstrumentTickersResponse gives an empty sequence, so
        /// callers never receive null here.
        /// </summary>
        public async Task<IEnumerable<object>> GetTickers()
        {
            var res = await Client.GetTickers();

            if (res is InstrumentTickersResponse intTres)
            {
                return (intTres).InstrumentTickers;
            }

            return Enumerable.Empty<InstrumentTicker>();
        }


        /// <summary>
        /// Each call returns a new manager bound to this provider instance.
        /// </summary>
        public override IInstrumentManager CreateInstrumentManager()
        {
            return new BinanceInstrumentManager(this);
        }
    }
}
