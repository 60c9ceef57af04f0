/*
 * Implements a market-data and trading connection backed by GateIoClient. Connect builds a client
 * configuration from GateConnectionOptions, runs the client's connect on a thread-pool task and
 * checks default instruments. It reports each status transition through Session and the log. The
 * query methods pass requests to the client and unwrap typed responses, falling back to an empty
 * sequence. The demo and broker flags are set only inside Connect, so the support properties
 * reflect the options only after a connection attempt.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.GateIo;
using Quasania.Core.DataProviders.GateIo.Models;
using Quasania.Core.DataProviders.Interfaces;
using System.ComponentModel.DataAnnotations;
using Quasania.Core.DataProviders.GateIo.Models.Response;
using Quasania.Core.Attributes;
using Quasania.Core.Classes;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Response;

namespace Quasania.Core.DataProviders.Gate
{
    public class Gate : ConnectionBase, IDataProvider
    {
        /// <summary>
        /// Stays false until Connect sees a Demo connection type, so IsServerPaperSupported reads
        /// false before the first attempt.
        /// </summary>
        private bool _isTest = false;
        private bool _isBroker = false;
        private IDataProviderClient _client;
        /// <summary>
        /// Default returned by Levels; the public setter can overwrite it at any time.
        /// </summary>
        private int _level = 240;


        public override bool IsServerPaperSupported => _isTest;

        public override bool IsBrokerSupported => _isBroker;

        public override bool IsLocalPaperSupported => true;

        public override int Levels { get => _level; set => _level = value; }



        public override IDataProviderClient Client { get => _client; set => _client = value; }

        /// <summary>
        /// Client has a public setter, so the GateIoClient created here can be replaced before
        /// Connect is called.
        /// </summary>
        public Gate()
        {
            InstrumentType = typeof(GateIoInstrument);
            Client = new GateIoClient();
        }

        /// <summary>
        /// Builds a new list on every call; Value is read according to Type, e.g. TimeFrame 240 is
        /// named PeriodHour4 (240 minutes), while Tick 150 counts ticks.
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
            return new List<DataSeriesValue>()
            {
                new DataSeriesValue() { Value = 1, Type = DataSeriesType.TimeFrame, Name = "PeriodMinute1" },
                new DataSeriesValue() { Value = 5, Type = DataSeriesType.TimeFrame, Name = "PeriodMinute5" },
                new DataSeriesValue() { Value = 15, Type = DataSeriesType.TimeFrame, Name = "PeriodMinute15" },
                new DataSeriesValue() { Value = 240, Type = DataSeriesType.TimeFrame, Name = "PeriodHour4" },
                new DataSeriesValue() { Value = 1, Type = DataSeriesType.Tick, Name = "Tick1" },
                new DataSeriesValue() { Value = 15, Type = DataSeriesType.Tick, Name = "Tick15" },
                new DataSeriesValue() { Value = 150, Type = DataSeriesType.Tick, Name = "Tick150" },
                new DataSeriesValue() { Value = 1, Type = DataSeriesType.Range, Name = "Range 1" },
                new DataSeriesValue() { Value = 1, Type = DataSeriesType.Renko, Name = "Renko 1" },
                new DataSeriesValue() { Value = 1000, Type = DataSeriesType.VolumeBar, Name = "Volume 1000" },
            };
        }

        public override async Task<bool> Connect()
        {
            // ConnectionId is set up front so the client still gets it when no matching options
            // are present.
            var configuration = new ClientConfiguration()
            {
                ConnectionId = Id
            };

            // When Options is null or of another type, the configuration carries no keys and
            // default test mode, and the flags keep their previous values.
            var options = Options as GateConnectionOptions;

            if (options is not null)
            {
                // Demo enables test mode and Broker enables broker support; any other connection
                // type leaves both false.
                _isTest = options.ConnectionType == Core.DataProviders.Enums.ConnectionType.Demo;
                _isBroker = options.ConnectionType == Core.DataProviders.Enums.ConnectionType.Broker;

                configuration.ConnectionId = Id;
                configuration.ApiKey = options.APIKey;
                configuration.SecretKey = options.APISecret;
                configuration.IsTestMode = _isTest;
            }

            try
            {
                // The status moves from Disconnected to Connecting before configuring; success
                // moves it to Connected and each failure path back to Disconnected.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);
                Client.Configure(configuration);

                // The client's connect runs on the thread pool and its bool result is awaited.
                var result = await Task.Run(Connectt);
                if (result)
                {
                    // Runs before IsConnected is set, so an exception here goes to the catch and
                    // the connection is reported Disconnected even though the client connected.
                    await CheckDefaultInstruments();

                    IsConnected = true;
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);

                    LogController.Print("Фида от Gate.Io успешно установлено", true);

                    return true;
                }
                else
                {
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                    // IsConnected is not changed here; the notification only lets bindings re-read
                    // it.
                    OnPropertyChanged("IsConnected");

                    // Client.Message is expected to hold the reason for the failed connect.
                    LogController.Print("Фид от Gate.Io не установлен из-за ошибки: " + Client.Message, true);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from Configure, the client connect or the instrument check ends
                // here; it returns false instead of rethrowing.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                OnPropertyChanged("IsConnected");

                LogController.Print("Фид от Gate.Io не установлен из-за ошибки: " + ex.Message, true);

                return false;
            }
        }

        public override IInstrumentManager CreateInstrumentManager()
        {
            return new GateIoInstrumentManager(this);
        }

        /// <summary>
        /// Only a GateIoInstrumentsResponse yields data; any other response type, including an
        /// error response, gives an empty sequence.
        /// </summary>
        public async Task<IEnumerable<object>> GetInstruments()
        {
            var requestResult = await Client.GetInstruments();

            if (requestResult is GateIoInstrumentsResponse response)
                return response.Instruments;

            return Enumerable.Empty<GateIoInstrument>();
        }


        public async Task<IEnumerable<object>> GetTickers()
        {
            var requestResult = await Client.GetTickers();

            if (requestResult is GateIoInstrumentTickersResponse response)
                return response.InstrumentTickers;

            return Enumerable.Empty<GateIoInstrumentTicker>();
        }

        /// <summary>
        /// Same unwrap pattern: candles come only from a HistoricalDataResponse, otherwise an empty
        /// sequence.
        /// </summary>
        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            var result = await Client.GetHistoricalData(request);

            if (result is HistoricalDataResponse response)
                return response.Candles;

            return Enumerable.Empty<IHistoricalCandle>();
        }

        #region Support

        /// <summary>
        /// Wraps Client.Connect so Task.Run can take it as a method group.
        /// </summary>
        private Task<bool> Connectt()
        {
            return Client.Connect();
        }

        #endregion
    }

    public class GateConnectionOptions : ConnectionOptionsBase
    {
        /// <summary>
        /// Plain backing fields; Connect copies these values into the client configuration.
        /// </summary>
        private string _apiKey;
        private string _apiSecret;
        private ConnectionType _connectionType;

        [CustomConnectionOption]
        [Display(Name = "API Key", GroupName = "Credential", Order = 0)]
        public string APIKey
        {
            get => _apiKey;
            set => _apiKey = value;
        }

        [CustomConnectionOption]
        [Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
        public string APISecret
        {
            get => _apiSecret;
            set => _apiSecret = value;
        }

        [CustomConnectionOption]
        [Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
        public ConnectionType ConnectionType { get => _connectionType; private set => _connectionType = value; }

        /// <summary>
        /// The property setter is private, so this is the only way for outside code to change the
        /// type that Connect later reads.
        /// </summary>
        public void SetConnectionType(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }
    }
}
