/*
 * Connects to the Kucoin data source through an IDataProviderClient that the constructor creates
 * unconfigured. Connect builds a KucoinClientConfiguration from KucoinConnectionOptions and
 * reports the status changes through Session. It runs the client's Connect off the calling thread
 * and checks default instruments before marking the connection live. The data methods pass
 * requests to that same client and unwrap its typed responses, falling back to empty sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.DataProviders.Kucoin.Models;
using Quasania.Core.DataProviders.Kucoin.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Kucoin
{
    public class Kucoin : Common.ConnectionBase, IDataProvider
    {
        public override bool IsLocalPaperSupported => false;
        /// <summary>
        /// This is false until Connect runs with KucoinConnectionOptions whose ConnectionType is
        /// Client.
        /// </summary>
        public override bool IsServerPaperSupported => this._isTest;
        /// <summary>
        /// This is true only after Connect runs with ConnectionType Broker.
        /// </summary>
        public override bool IsBrokerSupported => this._isBroeker;
        public override int Levels => 1;

        private string _aPIKey;
        private string _secretKey;

        private IDataProviderClient _client;

        /// <summary>
        /// Connect also passes this flag to the client as IsTestMode.
        /// </summary>
        private bool _isTest = false;
        private KucoinConnectionOptions _options;
        private bool _isBroeker = false;

        /// <summary>
        /// The name the connection's log lines start with.
        /// </summary>
        private string ClassName => GetType().Name;
        public override IDataProviderClient Client
        {
            get { return _client; }
            set { _client = value; }
        }

        public Kucoin()
        {
            InstrumentType = typeof(KucoinInstrument);
            // The client starts without keys; Connect supplies them through Configure before
            // calling the client's Connect.
            Client = new KucoinClient(null);
        }

        /// <summary>
        /// Value codes repeat across types, for example 1 for Price, Date, Side, Type and Status,
        /// so a format is identified by its Type and Value together.
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
            return new List<DataSeriesValue>
            {
                new DataSeriesValue { Value = 1,Type = DataSeriesType.Float,Name = "Price"},
                new DataSeriesValue { Value = 13,Type = DataSeriesType.Float,Name= "Size"},
                new DataSeriesValue { Value = 12,Type = DataSeriesType.Float,Name= "Volume"},
                new DataSeriesValue { Value= 61,Type =DataSeriesType.Float,Name = "Bid"},
                new DataSeriesValue { Value= 63,Type =DataSeriesType.Float,Name = "Ask"},

                new DataSeriesValue { Value= 1,Type =DataSeriesType.Date,Name = "Date"},
                new DataSeriesValue { Value= 4,Type =DataSeriesType.Date,Name = "Time"},
                new DataSeriesValue { Value= 14,Type =DataSeriesType.Date,Name = "Date & Time"},
                new DataSeriesValue { Value= 20,Type =DataSeriesType.Date,Name = "Time Unix"},
                new DataSeriesValue { Value= 22,Type =DataSeriesType.Date,Name = "DateTime Unix"},
                new DataSeriesValue { Value= 25,Type =DataSeriesType.Date,Name = "DateTimeMs Unix"},
                
                new DataSeriesValue { Value= 1,Type =DataSeriesType.Side,Name = "Side"},
                
                new DataSeriesValue { Value= 1,Type =DataSeriesType.Type,Name = "Type"},
                
                new DataSeriesValue { Value= 1,Type =DataSeriesType.Status,Name = "Status"},
                
            };
        }
        public override async Task<bool> Connect()
        {
            try
            {
                var config = new KucoinClientConfiguration
                {
                    ConnectionId = Id,
                };
                // With any other options type this throws before any status change, and the outer
                // catch rethrows it, so the caller sees an exception instead of false.
                if (Options is KucoinConnectionOptions option)
                {
                    // Both flags are reassigned on each Connect. Any connection type other than
                    // Client or Broker leaves both false.
                    _isTest = option.ConnectionType == ConnectionType.Client;
                    _isBroeker = option.ConnectionType == ConnectionType.Broker;
                    config.ApiKey = option.APIKey;
                    config.SecretKey = option.APISecret;
                    config.Passphrase = option.APIPassphrase;
                    config.IsTestMode = _isTest;
                }
                else
                {
                    throw new Exception("Failed configure Kucoin connection");
                }
                try
                {
                    // Reports the change from Disconnected to Connecting; success reports Connected
                    // and the failure paths report the change back to Disconnected.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);
                    Client.Configure(config);
                    // Client.Connect runs on the thread pool so a blocking connect does not hold
                    // the caller while it is awaited.
                    if (await Task.Run(() => Client.Connect(null)))
                    {
                        // Default instruments are checked before IsConnected is set and before
                        // Connected is reported. If the check throws, the catch below reports
                        // Disconnected and returns false.
                        await CheckDefaultInstruments();
                        IsConnected = true;
                        Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);
                        if (IsConnected)
                            LogController.Print(ClassName + " IsConnected: ", true);
                        return true;
                    }
                    else
                    {
                        Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
                        OnPropertyChanged("OptionsWindow");
                        // Only this path, where the client returns false, shows the client's
                        // Message to the user. The exception path only logs it.
                        MessageBoxWindow.Show("Failed connect:\n" + Client.Message, "");
                        LogController.Print("Connection failed:" + Client.Message, true);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from Configure, the client's Connect or the instrument check end
                    // here as a false result, unlike the options error above, which propagates.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
                    OnPropertyChanged("OptionsWindow");
                    LogController.Print("Connection failed:" + ex.Message, true);
                    return false;
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// This returns an empty sequence for any request; the request is not read.
        /// </summary>
        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            try
            {
                return Enumerable.Empty<IHistoricalCandle>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            try
            {
                // Any response other than HistoricalDataResponse yields an empty sequence instead
                // of an error.
                var res = await Client.GetHistoricalData(request);
                if (res is HistoricalDataResponse response)
                {
                    return response.Candles;
                }
                return Enumerable.Empty<IHistoricalCandle>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<object>> GetInstruments()
        {
            try
            {
                // Null is passed as the request, and only an InstrumentsResponse yields
                // instruments.
                var res = await Client.GetInstruments(null);
                if (res is InstrumentsResponse response)
                {
                    return response.Instruments;
                }
                return Enumerable.Empty<KucoinInstrument>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<IEnumerable<object>> GetTickers()
        {
            try
            {
                // Only an InstrumentTickersResponse yields tickers; anything else gives an empty
                // sequence.
                var res = await Client.GetTickers(null);
                if (res is InstrumentTickersResponse response)
                {
                    return response.InstrumentTickers;
                }
                return Enumerable.Empty<InstrumentTicker>();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override Interfaces.IInstrumentManager CreateInstrumentManager()
        {
            // The manager receives this connection, so it shares the client configured by Connect.
            return new KucoinInstrumentManager(this);
        }
    }
}
