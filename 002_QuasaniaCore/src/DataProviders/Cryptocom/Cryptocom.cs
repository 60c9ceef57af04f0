/*
 * Connects the platform to the exchange through a swappable client and exposes instrument, ticker
 * and historical candle lookups. The constructor installs a CryptocomClient and sets
 * CryptocomInstrument as the instrument type. Connect reads CryptocomConnectionOptions to choose
 * between server paper (Demo) and broker support, configures and connects the client, checks
 * default instruments, and reports each status transition to the Session singleton. The support
 * flags are set only inside Connect, so IsServerPaperSupported and IsBrokerSupported read false
 * until a Connect with these options has run. Each lookup awaits the client and returns the typed
 * collection only when the response has the expected type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Cryptocom.Models;
using Quasania.Core.DataProviders.Cryptocom.Models.Response;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom;

public class Cryptocom : ConnectionBase, IDataProvider
{
    /// <summary>
    /// True only when the options' ConnectionType is Demo; it backs IsServerPaperSupported and is
    /// also sent to the client as IsTestMode.
    /// </summary>
    private bool isServer;
    private bool isBroker;
    /// <summary>
    /// Backing store for Client; the public setter can replace it, and Connect and every lookup use
    /// whatever client was assigned last.
    /// </summary>
    private IDataProviderClient client;

    public override bool IsServerPaperSupported => this.isServer;

    public override bool IsBrokerSupported => this.isBroker;

    public override bool IsLocalPaperSupported => true;

    public override int Levels => 74;

    public override IDataProviderClient Client
    {
        get => this.client;
        set => this.client = value;
    }

    public Cryptocom()
    {
        this.InstrumentType = typeof(CryptocomInstrument);
        this.Client = new CryptocomClient();
    }

    /// <summary>
    /// Builds a new list on each call, grouped by DataSeriesType; the Tick type has two entries
    /// both named "Tick size" (values 1 and 4), so names are not unique within a type.
    /// </summary>
    public override List<DataSeriesValue> GetDataFormats()
    {
        return new List<DataSeriesValue>()
        {
            new DataSeriesValue()
            {
                Value = 1,
                Type = DataSeriesType.Currency,
                Name = "Integer digits"
            },
            new DataSeriesValue()
            {
                Value = 12,
                Type = DataSeriesType.Currency,
                Name = "Fractional digits"
            },
            new DataSeriesValue()
            {
                Value = 61,
                Type = DataSeriesType.Currency,
                Name = "Safe price range, +%"
            },
            new DataSeriesValue()
            {
                Value = 63,
                Type = DataSeriesType.Currency,
                Name = "Safe price range, -%"
            },
            new DataSeriesValue()
            {
                Value = 1,
                Type = DataSeriesType.Volume,
                Name = "Integer digits"
            },
            new DataSeriesValue()
            {
                Value = 4,
                Type = DataSeriesType.Volume,
                Name = "Fractional digits"
            },
            new DataSeriesValue()
            {
                Value = 14,
                Type = DataSeriesType.Volume,
                Name = "Trading volume step"
            },
            new DataSeriesValue()
            {
                Value = 25,
                Type = DataSeriesType.Volume,
                Name = "Minimum trading quantity"
            },
            new DataSeriesValue()
            {
                Value = 1,
                Type = DataSeriesType.Time,
                Name = "Funding frequency, H"
            },
            new DataSeriesValue()
            {
                Value = 1,
                Type = DataSeriesType.Tick,
                Name = "Tick size"
            },
            new DataSeriesValue()
            {
                Value = 4,
                Type = DataSeriesType.Tick,
                Name = "Tick size"
            },
            new DataSeriesValue()
            {
                Value = 1,
                Type = DataSeriesType.Contract,
                Name = "Value of 1 contract"
            }
        };
    }

    public override async Task<bool> Connect()
    {
        // ConnectionId is filled here so the configuration carries it even when Options is not
        // CryptocomConnectionOptions, in which case no API key or secret is assigned.
        var clientConfiguration = new ClientConfiguration
        {
            ConnectionId = this.Id
        };

        if (this.Options is CryptocomConnectionOptions options)
        {
            // Demo and Broker exclude each other; any other ConnectionType leaves both flags
            // false, so only local paper support (always true) remains.
            this.isServer = options.ConnectionType == ConnectionType.Demo;
            this.isBroker = options.ConnectionType == ConnectionType.Broker;

            clientConfiguration.ConnectionId = this.Id;
            clientConfiguration.ApiKey = options.APIKey;
            clientConfiguration.SecretKey = options.APISecret;
            clientConfiguration.IsTestMode = this.isServer;
        }

        try
        {
            // The status goes to Connecting before the client is configured, so every later path
            // must report Connected or Disconnected, or the session stays stuck in Connecting.
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected, ConnectionStatus.Connecting, this.Id);
            this.Client.Configure(clientConfiguration);

            // The client's Connect runs on the thread pool, and its awaited boolean picks the
            // success or failure branch.
            if (await Task.Run(
                    async () => await this.Client.Connect()
                )
            )
            {
                // Default instruments are checked before IsConnected is set and Connected is
                // reported; if this check throws, the catch below reports Disconnected instead.
                await this.CheckDefaultInstruments();

                this.IsConnected = true;
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, this.Id);
                LogController.Print("Cryptocom Exchange", true);

                return true;
            }
            else
            {
                Session.Instance.ConnectionStatusChanged(
                    ConnectionStatus.Connecting,
                    ConnectionStatus.Disconnected,
                    this.Id);

                // IsConnected is not assigned on this path; the notification only prompts
                // observers to read its current value again.
                this.OnPropertyChanged("IsConnected");
                // Client.Message supplies the client's own reason for the failed connect.
                LogController.Print("Cryptocom Exchange " + this.Client.Message, true);

                return false;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from Configure, the client's Connect or the instrument check all end
            // here, so Connect returns false rather than throwing.
            Session.Instance.ConnectionStatusChanged(
                ConnectionStatus.Connecting,
                ConnectionStatus.Disconnected,
                this.Id);

            this.OnPropertyChanged("IsConnected");
            LogController.Print("Cryptocom Exchange " + ex.Message, true);

            return false;
        }
    }

    public override IInstrumentManager CreateInstrumentManager()
    {
        return new CryptocomInstrumentManager(this);
    }

    public async Task<IEnumerable<object>> GetInstruments()
    {
        var response = await this.Client.GetInstruments();

        // Any other response type, including null, falls through to an empty sequence.
        if (response is InstrumentsResponse instruments)
        {
            return instruments.Instruments;
        }

        return Enumerable.Empty<CryptocomWebSocketResponse>();
    }

    public async Task<IEnumerable<object>> GetTickers()
    {
        var response = await this.Client.GetTickers();

        // The client's ticker list is returned as is; a response of any other type gives an empty
        // result.
        if (response is InstrumentTickersResponse instruments)
        {
            return instruments.InstrumentTickers;
        }

        return Enumerable.Empty<InstrumentTicker>();
    }

    public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request)
    {
        // The request is passed to the client unchanged; only a HistoricalDataResponse yields
        // candles, and anything else gives an empty sequence.
        var response = await this.Client.GetHistoricalData(request);

        if (response is HistoricalDataResponse historicalData)
        {
            return historicalData.Candles;
        }

        return Enumerable.Empty<IHistoricalCandle>();
    }
}
