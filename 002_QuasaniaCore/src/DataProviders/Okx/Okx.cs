/*
 * Connects to Okx through a client object, then returns its historical candles, instruments and
 * tickers. Connect reads the connection options into a client configuration and sets the paper and
 * broker flags. It reports Disconnected to Connecting and then to Connected or back to
 * Disconnected, and only then do the flags reflect the chosen mode. The data methods cast each
 * client response to an expected response type and fall back to an empty sequence when the cast
 * fails.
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
using Quasania.Core.DataProviders.Okx.Main;
using Quasania.Core.DataProviders.Okx.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.UI.Windows;

namespace Quasania.Core.DataProviders.Okx;

public class Okx : ConnectionBase, IDataProvider
{
    private string _providerName = "Okx";
    private string _apiKey;
    private string _apiSecret;
    private IDataProviderClient _dataProviderClient;
    private bool _isServerPaper;
    private bool _isBroker;
    private IDataProviderClient _client;

    public override bool IsLocalPaperSupported => true;
    /// <summary>
    /// Stays false until Connect has run with Paper as the connection type.
    /// </summary>
    public override bool IsServerPaperSupported => _isServerPaper;
    /// <summary>
    /// Set in Connect only when the connection type is Real, so it is false before Connect and in
    /// every other mode.
    /// </summary>
    public override bool IsBrokerSupported => _isBroker;
    public override int Levels => 10;
    public override IDataProviderClient Client { get => _client; set => _client = value; }

    public Okx()
    {
        InstrumentType = typeof(OkxInstrument);
        // The client is only created here; Connect must call Configure on it before it is used.
        Client = new OkxClient();
    }

    public override async Task<bool> Connect()
    {
        var clientConfiguration = new OkxClientConfiguration
        {
            ConnectionId = Id
        };

        // The cast yields null if Options is unset or of another type. The exception below is
        // thrown outside the try block, so it reaches the caller before any status change is
        // reported.
        var connectionOptions = Options as OkxConnectionOptions;

        if (connectionOptions == null)
        {
            throw new Exception("Connection configuration is missing");
        }

        // A connection type other than Paper or Real leaves both flags false, and paper mode also
        // turns on the client's test mode.
        _isServerPaper = (TradingMode)connectionOptions.ConnectionType == TradingMode.Paper;
        _isBroker = (TradingMode)connectionOptions.ConnectionType == TradingMode.Real;

        clientConfiguration.ApiKey = connectionOptions.APIKey;
        clientConfiguration.SecretKey = connectionOptions.APISecret;
        clientConfiguration.Passphrase = connectionOptions.APIPassphrase;
        clientConfiguration.IsTestMode = _isServerPaper;

        try
        {
            // Connecting is reported before Configure runs, so an exception from Configure lands
            // in the catch block and is reported back to Disconnected.
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, Id);
            Client.Configure(clientConfiguration);
            if (await Task.Run(ConnectClient))
            {
                // Awaited before IsConnected is set, so a failure here goes to the catch path and
                // the connection is never marked connected.
                await CheckDefaultInstruments();
                IsConnected = true;
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);
                if (IsConnected)
                {
                    LogController.Print("Okx connected", true);
                }
                return true;
            }
            
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
            // IsConnected is not changed here; the notification only prompts bindings to refresh
            // after the failed attempt.
            OnPropertyChanged(nameof(IsConnected));
            // Only this path, where the client reports no connection without throwing, shows a
            // message box; the exception path below only logs.
            MessageBoxWindow.Show("Client did not connected. " + Client.Message, "");
            LogController.Print("Client did not connected. " + Client.Message, true);
            return false;
        }
        catch (Exception ex)
        {
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
            OnPropertyChanged(nameof(IsConnected));
            LogController.Print("Client did not connected. " + ex.Message, true);
            return false;
        }
    }

    public override IInstrumentManager CreateInstrumentManager()
    {
        return new OkxInstrumentManager(this);
    }

    public Task<IEnumerable<object>> FindInstruments(IRequest request)
    {
        // Ignores the request and always completes with an empty sequence.
        return Task.FromResult<IEnumerable<object>>(Enumerable.Empty<IHistoricalCandle>());
    }

    public override List<DataSeriesValue> GetDataFormats()
    {
        // Several entries share Value 1, so an entry is identified by its Type and Value together;
        // the values are passed on unchanged.
        return new List<DataSeriesValue>
        {
            new()
            {
                Value = 1, Type = DataSeriesType.IntPeriod, Name = "1 second",
            },
            new()
            {
                Value = 13, Type = DataSeriesType.IntPeriod, Name = "30 seconds",
            },
            new()
            {
                Value = 12, Type = DataSeriesType.IntPeriod, Name = "15 seconds",
            },
            new()
            {
                Value = 61, Type = DataSeriesType.IntPeriod, Name = "5 Min",
            },
            new()
            {
                Value = 63, Type = DataSeriesType.IntPeriod, Name = "15 Min",
            },
            new()
            {
                Value = 1, Type = DataSeriesType.StringPeriod, Name = "1 Minute",
            },
            new()
            {
                Value = 4, Type = DataSeriesType.StringPeriod, Name = "5 Minute",
            },
            new()
            {
                Value = 14, Type = DataSeriesType.StringPeriod, Name = "15 Minute",
            },
            new()
            {
                Value = 20, Type = DataSeriesType.StringPeriod, Name = "30 Minute",
            },
            new()
            {
                Value = 25, Type = DataSeriesType.StringPeriod, Name = "1 Hour",
            },
            new()
            {
                Value = 1, Type = DataSeriesType.Day, Name = "1 Day",
            },
            new()
            {
                Value = 1, Type = DataSeriesType.Week, Name = "1 Week",
            },
            new()
            {
                Value = 1, Type = DataSeriesType.Month, Name = "1 Month",
            },
        };
    }

    public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
    {
        // If the response is null or not a HistoricalDataResponse, the cast gives null and an
        // empty sequence is returned instead.
        return (await Client.GetHistoricalData(request) as HistoricalDataResponse)?.Candles ??
               Enumerable.Empty<IHistoricalCandle>();
    }

    public async Task<IEnumerable<object>> GetInstruments()
    {
        // A response of any other collection type gives null, so an empty sequence comes back
        // rather than an exception.
        return (await Client.GetInstruments() as BaseCollectionResponse<OkxInstrument>)?.Data ??
               Enumerable.Empty<OkxInstrument>();
    }

    public async Task<IEnumerable<object>> GetTickers()
    {
        return (await Client.GetTickers() as BaseCollectionResponse<InstrumentTickersResponse>)?.Data ??
               Enumerable.Empty<InstrumentTickersResponse>();
    }

    private Task<bool> ConnectClient()
    {
        // Returns the client's own connection task, which Connect runs through Task.Run so the
        // attempt starts on the thread pool.
        return Client.Connect();
    }
}
