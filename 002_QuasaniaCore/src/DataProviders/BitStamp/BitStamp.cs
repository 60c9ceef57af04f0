/*
 * Connects to the BitStamp exchange through a BitStampClient and exposes its instruments, tickers
 * and historical candles as a data provider. Connect reads the connection options to pick the
 * trading mode and fill a ClientConfiguration. It then reports each connection-status transition
 * to Session and logs the outcome. The query methods await the client, cast the response to its
 * expected type and fall back to an empty sequence, so callers never receive null.
 */
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.Models;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using O.AI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace Quasania.Core.DataProviders.BitStamp;

public class BitStamp : ConnectionBase, IDataProvider {
    #region variables
    /// <summary>
    /// Both mode flags are written only in Connect, and only when Options is a
    /// BitStampConnectionOptions. Until then they stay false.
    /// </summary>
    private bool isServerPaperSupported;
    private bool isBrokerSupported;
    public override bool IsServerPaperSupported => isServerPaperSupported;
    public override bool IsBrokerSupported => isBrokerSupported;
    /// <summary>
    /// Support paper trading
    /// </summary>
    /// <returns></returns>
    public override bool IsLocalPaperSupported => true;
    public override int Levels => 74;
    #endregion


     /// <summary>
     /// Client and InstrumentType must be set here, because Connect and the query methods use
     /// Client without a null check.
     /// </summary>
     public BitStamp() : base() {
        Client = new BitStampClient();
        InstrumentType = typeof(BitStampInstrument);
    }

    /// <summary>
    /// A new list is built on each call. Value 1 appears for Scalar, Candle and L2 alike, so only
    /// the pair of Value and Type identifies a format.
    /// </summary>
    public override List<DataSeriesValue> GetDataFormats() {
        return new List<DataSeriesValue>
            {
                new DataSeriesValue { Value = 1, Type = DataSeriesType.Scalar, Name = t8.Ͳ61(O.ͰW.ͰCOe) },
                new DataSeriesValue { Value = 13, Type = DataSeriesType.Scalar, Name = t8.Ͳ61(O.Ͱp3.ͰCOe) },
                new DataSeriesValue { Value = 12, Type = DataSeriesType.Scalar, Name = t8.Ͳ61(O.Ͱp4.ͰCOe) },
                new DataSeriesValue { Value = 61, Type = DataSeriesType.Scalar, Name = t8.Ͳ61(O.Ͱp5.ͰCOe) },
                new DataSeriesValue { Value = 63, Type = DataSeriesType.Scalar, Name = t8.Ͳ61(O.Ͱp6.ͰCOe) },
                new DataSeriesValue { Value = 1, Type = DataSeriesType.Candle, Name = t8.Ͳ61(O.Ͱp7.ͰCOe) },
                new DataSeriesValue { Value = 4, Type = DataSeriesType.Candle, Name = t8.Ͳ61(O.Ͱp8.ͰCOe) },
                new DataSeriesValue { Value = 14, Type = DataSeriesType.Candle, Name = t8.Ͳ61(O.Ͱp9.ͰCOe) },
                new DataSeriesValue { Value = 20, Type = DataSeriesType.Candle, Name = t8.Ͳ61(O.Ͱp10.ͰCOe) },
                new DataSeriesValue { Value = 25, Type = DataSeriesType.Candle, Name = t8.Ͳ61(O.Ͱp11.ͰCOe) },
                new DataSeriesValue { Value = 1, Type = DataSeriesType.L2, Name = t8.Ͳ61(O.Ͱp12.ͰCOe) },
                new DataSeriesValue { Value = 13, Type = DataSeriesType.L2, Name = t8.Ͳ61(O.Ͱp13.ͰCOe) },
            };
    }

    public override async Task<bool> Connect() {
        try {
            // ConnectionId is always set. If Options has another type, the API keys stay unset and
            // the mode flags keep their earlier values.
            ClientConfiguration configuration = new ClientConfiguration { ConnectionId = Id };
            if (Options is BitStampConnectionOptions options) {
                // A single ConnectionType drives both flags, so at most one of them is true. Test
                // mode follows server paper.
                isServerPaperSupported = options.ConnectionType == ConnectionType.ServerPaper;
                isBrokerSupported = options.ConnectionType == ConnectionType.Broker;
                configuration.ConnectionId = Id;
                configuration.ApiKey = options.APIKey;
                configuration.SecretKey = options.APISecret;
                configuration.IsTestMode = isServerPaperSupported;
            }

            // Connecting is reported before Configure. Each failure path below reports Connecting
            // to Disconnected, so listeners always see a transition that closes.
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Disconnected/* disconnected */, ConnectionStatus.Connecting, Id);
            Client.Configure(configuration);
            //connect
            if (!await Task.Run(() => Client.Connect())) {
                Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
                OnPropertyChanged(t8.Ͳ61(O.Ͱl.ͱD3));
                LogController.Print(t8.Ͳ61(O.Ͱl.Ͱ0) + Client.Message, true);
                return false;
            }

            // Default instruments are checked before IsConnected is set. If this throws, the catch
            // block reports a disconnect and IsConnected is left as it was.
            await CheckDefaultInstruments();

            IsConnected = true;
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Connected, Id);
            LogController.Print(t8.Ͳ61(O.Ͱl.ͱD4), true);
            return true;
        }
        catch (Exception ex) {
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connecting, ConnectionStatus.Disconnected, Id);
            OnPropertyChanged(t8.Ͳ61(O.Ͱl.ͱD3));
            LogController.Print(t8.Ͳ61(O.Ͱl.Ͱf28) + ex.Message, true);
            return false;
        }
    }

    public override IInstrumentManager CreateInstrumentManager() {
        return new BitStampInstrumentManager(this);
    }

    /// <summary>
    /// If the client returns null or another response type, the `as` cast yields null and an empty
    /// sequence is returned. Exceptions propagate unchanged.
    /// </summary>
    public async Task<IEnumerable<object>> GetInstruments() {
        try {
            var response = await Client.GetInstruments() as BitStampInstrumentResponse;
            return response?.Instruments ?? Enumerable.Empty<BitStampInstrument>();
        }
        catch (System.Exception) {
            throw;
        }
    }

    public async Task<IEnumerable<object>> GetTickers() {
        try {
            var response = await Client.GetTickers() as BitStampInstrumentTickersResponse;
            return response?.InstrumentTickers ?? Enumerable.Empty<BitStampInstrumentTicker>();
        }
        catch (Exception) {
            throw;
        }
    }

    /// <summary>
    /// Uses the same cast-or-empty pattern as GetInstruments. The request is passed to the client
    /// without being checked here.
    /// </summary>
    public async Task<IEnumerable<IHistoricalCandle>> GetHistoricalData(IRequest request) {
        try {
            var response = await Client.GetHistoricalData(request) as HistoricalDataResponse;
            return response?.Candles ?? Enumerable.Empty<IHistoricalCandle>();
        }
        catch (System.Exception) {
            throw;
        }
    }
}
