/*
 * Connects to a DxFeed data service and answers instrument and historical candle queries through
 * one lazily created client. Connect casts the options, reports each status step to the session
 * and asks the client for a token with the user name and password. The query methods pass requests
 * to that same client and unwrap the typed response. They return an empty sequence when the
 * response is null or of another type. Disconnect reports the status change, closes the client and
 * empties the product multiplier table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DxFeed.Models;
using Quasania.Core.DataProviders.DxFeed.Models.Request;
using Quasania.Core.DataProviders.DxFeed.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.DxFeed
{
    public class DxFeed : ConnectionBase, IDataProvider
    {
        /// <summary>
        /// Static, so one value is shared by every DxFeed connection in the process.
        /// </summary>
        static string serverAddress;
        public static string ServerAddress { get => serverAddress; set => serverAddress = value; }

        /// <summary>
        /// Backing field for Client; it stays null until Client is first read.
        /// </summary>
        IDataProviderClient client;
        /// <summary>
        /// Created on first access with the keys of this connection's options and then reused, so
        /// keys changed after that point do not reach the existing client.
        /// </summary>
        public override IDataProviderClient Client
        {
            get
            {
                if (client == null)
                {
                    // Options must be a DxFeedConnectionOptions here, or the cast throws.
                    var options = (DxFeedConnectionOptions)Options;
                    client = new DxFeedClient(new ClientConfiguration
                    {
                        ApiKey = options.ApiKey,
                        UserName = options.UserName,
                        Password = options.Password
                    }, null, true);
                }

                return client;
            }
        }

        /// <summary>
        /// These are fixed capability answers: only local paper trading is reported as supported,
        /// and depth is fixed at 50 levels.
        /// </summary>
        public override bool IsFullSearchSupported { get => false; }

        public override bool IsLocalPaperSupported { get => true; }

        public override bool IsServerPaperSupported { get => false; }

        public override bool IsBrokerSupported { get => false; }

        public override int Levels { get => 50; }

        /// <summary>
        /// Set again on every Connect call from Options; it supplies the credentials for the token
        /// request.
        /// </summary>
        DxFeedConnectionOptions connectionOptions;
        public override async Task<bool> Connect()
        {
            try
            {
                // A failed cast here, or a failing first status change, skips the inner try and
                // reaches the outer catch, which logs and rethrows.
                connectionOptions = (DxFeedConnectionOptions)Options;

                // Status moves to Connecting before the attempt and to Connected on success; both
                // failure paths move it back to Disconnected.
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);

                try
                {
                    // Reading Client builds the client on first use, so the same user name and
                    // password go into both the client configuration and this token request.
                    var result = await Client.Connect(new GetTokenRequest() { Login = connectionOptions.UserName, Password = connectionOptions.Password });
                    if (result)
                    {
                        Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);
                        IsConnected = true;
                        LogController.Print("Ping", true);
                    }
                    else
                    {
                        Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);

                        IsConnected = false;
                        OnPropertyChanged(nameof(IsConnected));

                        // Client.Message is read after the failed attempt, so the dialog and the
                        // log show whatever text the client left there.
                        MessageBoxWindow.Show("Error connecting to the server. " + Client.Message, "");
                        LogController.Print("Error connecting. " + Client.Message);
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception from the client is handled like a false result: status returns
                    // to Disconnected and false is returned, so it never reaches the outer catch.
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
                    IsConnected = false;
                    OnPropertyChanged(nameof(IsConnected));
                    MessageBoxWindow.Show("DLL Import Exception. " + Client.Message, "");
                    LogController.Print("Error connecting. " + ex.Message);

                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // Only failures outside the inner try arrive here, and they are rethrown, so the
                // caller must handle them.
                LogController.Print(ex);
                throw;
            }
        }

        public async Task<IEnumerable<object>> GetInstruments()
        {
            var response = await Client.GetInstruments(new GetInstrumentsRequest());

            // The as cast gives null for any other response type, and ?? turns that, or a null
            // Instruments list, into an empty sequence, so callers never receive null.
            return (response as InstrumentsResponse)?.Instruments ?? Enumerable.Empty<DxFeedInstrument>();
        }

        /// <summary>
        /// Same unwrapping as GetInstruments, but the caller's request is passed through unchanged.
        /// </summary>
        public async Task<IEnumerable<object>> FindInstruments(IRequest request)
        {
            var response = await Client.GetInstruments(request);

            return (response as InstrumentsResponse)?.Instruments ?? Enumerable.Empty<DxFeedInstrument>();
        }

        public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
        {
            var response = await Client.GetHistoricalData(request);

            // A null or differently typed response, or null Candles, yields an empty sequence
            // rather than null.
            return (response as HistoricalDataResponse)?.Candles ?? Enumerable.Empty<IHistoricalCandle>();
        }

        public override async Task<bool> Disconnect()
        {
            try
            {
                // The session and client are only touched while connected, so a second Disconnect
                // reports no further status change; the multipliers are cleared either way.
                if (this.IsConnected)
                {
                    IsConnected = false;
                    Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connected, ConnectionStatus.Disconnected, Id);
                    Client?.Disconnect();
                }
                ProductMultipliers.Clear();
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure in the status change or the client call is logged and reported as
                // false instead of being thrown.
                LogController.Print(ex);
                return false;
            }
        }

        public override IInstrumentManager CreateInstrumentManager()
        {
            return new DxFeedInstrumentManager(this);
        }

        /// <summary>
        /// Emptied on every Disconnect call, whether or not the provider was connected.
        /// </summary>
        public Dictionary<string, double?> ProductMultipliers = new();

        /// <summary>
        /// A new list is built on each call, so callers may change it without affecting later
        /// calls. Several entries share Value 1, so only Name, which differs for every entry, tells
        /// them apart.
        /// </summary>
        public override List<DataSeriesValue> GetDataFormats()
        {
            return new List<DataSeriesValue>
            {
                new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.Numeric,
                    Name="Contract"
                },
                new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.DateTime,
                    Name="Last Trade Date/Time"
                },
                new DataSeriesValue()
                {
                    Value=13,
                    Type= DataSeriesType.DateTime,
                    Name="Expiration Date"
                },
                new DataSeriesValue()
                {
                    Value=12,
                    Type= DataSeriesType.DateTime,
                    Name="Quote Date/Time"
                },
                new DataSeriesValue()
                {
                    Value=61,
                    Type= DataSeriesType.DateTime,
                    Name="Strike"
                },
                 new DataSeriesValue()
                {
                    Value=63,
                    Type= DataSeriesType.DateTime,
                    Name="Put/Call"
                },
                new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.Double,
                    Name="Last"
                },new DataSeriesValue()
                {
                    Value=4,
                    Type= DataSeriesType.Double,
                    Name="Ask"
                },new DataSeriesValue()
                {
                    Value=14,
                    Type= DataSeriesType.Double,
                    Name="Ask size"
                },new DataSeriesValue()
                {
                    Value=20,
                    Type= DataSeriesType.Double,
                    Name="Bid"
                },new DataSeriesValue()
                {
                    Value=25,
                    Type= DataSeriesType.Double,
                    Name="Bid size"
                },
                  new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.Long,
                    Name="Volume"
                }, new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.Integer,
                    Name="Open Interest"
                }, new DataSeriesValue()
                {
                    Value=1,
                    Type= DataSeriesType.Boolean,
                    Name="Trade Through Exempt"
                }

            };
        }

        /// <summary>
        /// Records DxFeedInstrument as the instrument type, the same type used for the empty
        /// fallbacks of the instrument queries.
        /// </summary>
        public DxFeed() : base()
        {
            InstrumentType = typeof(DxFeedInstrument);
        }
    }
}
