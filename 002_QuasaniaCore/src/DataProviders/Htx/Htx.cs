/*
 * Adapts the HTX exchange to the application's data provider interface and hands all network work
 * to the client held in the Client property. Connect must run first. It copies the key, secret and
 * spot-margin settings from the connection options into a client configuration, records whether
 * the connection type is server paper or broker, connects the client, checks default instruments
 * and reports each status transition to the session. The data methods then forward requests to
 * that same client and unwrap its typed responses, returning empty sequences when a response has
 * another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Htx.Models;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Htx
{
    /// <summary>
    /// Represents the HTX (Huobi) cryptocurrency exchange data provider.
    /// </summary>
    public class Htx : ConnectionBase, IDataProvider
    {
        #region Private Fields

        private string _clientId;
        private string _config;

        private IDataProviderClient _streamClient;

        private bool _isTestMode;
        private bool _isSpot;

        private IDataProviderClient _client;

        #endregion

        #region Public Properties

        public override bool IsLocalPaperSupported => true;
        /// <summary>
        /// False until Connect has run with ServerPaper options, because _isTestMode is only
        /// assigned there.
        /// </summary>
        public override bool IsServerPaperSupported => _isTestMode;
        /// <summary>
        /// Likewise false until Connect runs with Broker options. One connection type can set at
        /// most one of this flag and the server paper flag.
        /// </summary>
        public override bool IsBrokerSupported => _isSpot;

        public override int Levels => 74;

        #endregion

        /// <inheritdoc/>
        public override IDataProviderClient Client
        {
            get { return _client; }
            set { _client = value; }
        }

        private string _name = "Htx";

        /// <summary>
        /// Initializes a new instance of the <see cref="Htx"/> class.
        /// </summary>
        public Htx()
        {
            InstrumentType = typeof(HtxInstrument);
            // Creates a default client so Client is not null before Connect. The setter lets
            // callers substitute another client, which Connect then configures.
            Client = new HtxClient(null);
        }

        /// <inheritdoc/>
        public override async Task<bool> Connect()
        {
            // ConnectionId ties the client configuration to this provider's Id, the same Id passed
            // with every status change below.
            var config = new HtxClientConfiguration
            {
                ConnectionId = Id
            };
            // Missing or wrong-typed options throw here, outside the try block, so the exception
            // reaches the caller and no Connecting status is ever reported.
            if (Options is HtxConnectionOptions htxConnectionOptions)
            {
                // Both flags are recomputed on every call, so reconnecting with a different
                // connection type updates the paper and broker support properties. Any type other
                // than ServerPaper leaves IsTestMode false in the configuration.
                _isTestMode = htxConnectionOptions.ConnectionType == ConnectionType.ServerPaper;
                _isSpot = htxConnectionOptions.ConnectionType == ConnectionType.Broker;

                config.ApiKey = htxConnectionOptions.APIKey;
                config.SecretKey = htxConnectionOptions.APISecret;
                config.ConnectSpotMargin = htxConnectionOptions.ConnectSpotMargin;
                config.IsTestMode = _isTestMode;
            }
            else
            {
                throw new Exception("The connection options are missing.");
            }

            try
            {
                // Reports the Disconnected to Connecting transition before any client work, so
                // both failure paths below report the reverse Connecting to Disconnected
                // transition and success Connecting to Connected.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);

                Client.Configure(config);

                // The client's Connect runs on a thread-pool thread through Task.Run. Its boolean
                // result chooses between the failure path and instrument setup.
                var clientConnected = await Task.Run(async () => await Client.Connect());

                if (!clientConnected)
                {
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                    // Raises a change notification for IsConnected without assigning it, so bound
                    // views re-read the current value after the failed attempt.
                    OnPropertyChanged(nameof(IsConnected));
                    // Only this path shows a message box, using the client's own Message. The
                    // exception path below only logs.
                    Core.UI.Windows.MessageBoxWindow.Show("Data provider client connection error: " + Client.Message, "");
                    Controllers.LogController.Print("Htx client connection error: " + Client.Message, true);
                    return false;
                }

                // Runs before IsConnected is set. If instrument checking throws, the catch reports
                // Connecting to Disconnected and IsConnected keeps its earlier value.
                await CheckDefaultInstruments();

                IsConnected = true;
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);

                if (IsConnected)
                    Controllers.LogController.Print("Htx client connected.", true);

                return true;
            }
            catch (Exception ex)
            {
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                OnPropertyChanged(nameof(IsConnected));
                Controllers.LogController.Print("Htx client connection error: " + ex.Message, true);
                return false;
            }
        }

        /// <inheritdoc/>
        public override IInstrumentManager CreateInstrumentManager()
        {
            return new HtxInstrumentManager(this);
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            return Enumerable.Empty<IHistoricalCandle>();
        }

        /// <inheritdoc/>
        public override List<DataSeriesValue> GetDataFormats()
        {
            // Value 1 repeats under the Candle, Spot, Quote, ClosedPositions and OpenedPositions
            // types, so an entry is identified by its Type and Value together, not by Value alone.
            return
            [
                new DataSeriesValue
                {
                    Value = 1,
                    Type = DataSeriesType.Candle,
                    Name = "1-minute candles"
                },
                new DataSeriesValue
                {
                    Value = 12,
                    Type = DataSeriesType.Candle,
                    Name = "1-hour candles"
                },
                new DataSeriesValue
                {
                    Value = 61,
                    Type = DataSeriesType.Candle,
                    Name = "1-day candles"
                },
                new DataSeriesValue
                {
                    Value = 63,
                    Type = DataSeriesType.Candle,
                    Name = "Monthly (30-days) candles"
                },

                new DataSeriesValue
                {
                    Value = 1,
                    Type = DataSeriesType.Spot,
                    Name = "1-sec raw trades"
                },
                new DataSeriesValue
                {
                    Value = 14,
                    Type = DataSeriesType.Spot,
                    Name = "24-hour tickers"
                },

                new DataSeriesValue
                {
                    Value = 1,
                    Type = DataSeriesType.Quote,
                    Name = "Full quote book"
                },

                new DataSeriesValue
                {
                    Value = 1,
                    Type = DataSeriesType.ClosedPositions,
                    Name = "1-sec raw trades"
                },
                new DataSeriesValue
                {
                    Value = 1,
                    Type = DataSeriesType.OpenedPositions,
                    Name = "1-sec raw trades"
                }
            ];
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            var response = await Client.GetHistoricalData(request);

            // Any response that is not a HistoricalDataResponse, including a null one, yields an
            // empty sequence, so a failed request looks the same as a range with no candles.
            return response is HistoricalDataResponse historicalDataResponse ? historicalDataResponse.Candles : Enumerable.Empty<IHistoricalCandle>();
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<object>> GetInstruments()
        {
            var response = await Client.GetInstruments();

            // The pattern match requires the runtime response to be a collection response of
            // HtxInstrument. Anything else, null included, gives an empty sequence.
            return response is BaseCollectionResponse<HtxInstrument> collectionResponse ? collectionResponse.Data : Enumerable.Empty<HtxInstrument>();
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<object>> GetTickers()
        {
            var response = await Client.GetTickers();

            // Generic classes are invariant, so only a BaseCollectionResponse<object> or a
            // subclass of it matches here. A collection response built over another element type
            // falls to the empty sequence.
            return response is BaseCollectionResponse<object> collectionResponse ? collectionResponse.Data : Enumerable.Empty<object>();
        }
    }
}
