/*
 * Connects to BitStamp's public and private websocket streams through websocket-sharp, subscribes
 * channels on them, and routes each incoming JSON message to a caller-supplied handler chosen by
 * its event name. Every connect method goes through ConnectToWebSocket. It wires the open,
 * message, close, error and log handlers, registers the socket in ActiveWebSockets under its Id
 * and in AllSockets, and then connects. Only after that can Subscribe look the socket up by Id and
 * send "bts:subscribe" frames on it. Each socket that opens gets its own 60-second heartbeat
 * timer, kept in a shared list guarded by a lock. Dispose stops every timer and closes every
 * socket in AllSockets, while CloseWebSocketInstance unregisters and closes a single socket by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Request;
using Quasania.Core.DataProviders.BitStamp.WebSockets.Response;
using Quasania.Core.DataProviders.Utility;
using WebSocketSharp;

namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    /// <summary>
    /// Opens BitStamp streams. Each connection gets its own socket, registered by Id, with a
    /// heartbeat timer started once the socket opens.
    /// </summary>
    public class DisposableBitStampWebSocketClient : AbstractBitStampWebSocketClient, IDisposable, IDisposableWebSocketClient
    {
        /// <summary>
        /// Points at the timer created by the most recent AssignKeepAlive call. Each new socket
        /// open replaces it, so earlier timers are reachable only through _keepAliveTimers.
        /// </summary>
        private System.Timers.Timer _keepAliveTimer;
        /// <summary>
        /// Every heartbeat timer started, one per socket open, so Dispose can stop all of them. It
        /// is always accessed under a lock on the list itself, because timers are added from socket
        /// open handlers while other calls may be running.
        /// </summary>
        private readonly List<System.Timers.Timer> _keepAliveTimers = new List<System.Timers.Timer>();
        private readonly string _secretKey;
        private readonly string _apiKey;
        private Guid _userDataSocketId;

        /// <summary>
        /// The currency pair of each "live_trades_" entry is appended to "private-my_trades_" and
        /// to "private-my_orders_". The user-data socket therefore sends two subscribe messages per
        /// distinct pair. A pair that appears more than once is subscribed once.
        /// </summary>
        List<string> channelarray = new List<string>()
        {
            "trade_usdtusd", "live_trades_usdtusd", "live_orders_usdtusd", "diff_order_book_usdtusd", "order_book_usdtusd",
            "trade_usdcusd", "live_trades_usdcusd", "live_orders_usdcusd", "diff_order_book_usdcusd", "order_book_usdcusd",
            "trade_usdtusdc", "live_trades_usdtusdc", "live_orders_usdtusdc", "diff_order_book_usdtusdc", "order_book_usdtusdc",
            "trade_daiusd", "live_trades_daiusd", "live_orders_daiusd", "diff_order_book_daiusd", "order_book_daiusd",
            "trade_manausd", "live_trades_manausd", "live_orders_manausd", "diff_order_book_manausd", "order_book_manausd",
            "trade_dogeusd", "live_trades_dogeusd", "live_orders_dogeusd", "diff_order_book_dogeusd", "order_book_dogeusd",
            "trade_rlyusd", "live_trades_rlyusd", "live_orders_rlyusd", "diff_order_book_rlyusd", "order_book_rlyusd",
            "trade_btcusd", "live_trades_btcusd", "live_orders_btcusd", "diff_order_book_btcusd", "order_book_btcusd",
            "trade_etcusd", "live_trades_etcusd", "live_orders_etcusd", "diff_order_book_etcusd", "order_book_etcusd",
            "trade_xrpusd", "live_trades_xrpusd", "live_orders_xrpusd", "diff_order_book_xrpusd", "order_book_xrpusd",
            "trade_bchusd", "live_trades_bchusd", "live_orders_bchusd", "diff_order_book_bchusd", "order_book_bchusd",
            "trade_maticusd", "live_trades_maticusd", "live_orders_maticusd", "diff_order_book_maticusd", "order_book_maticusd",
            "trade_ltcusd", "live_trades_ltcusd", "live_orders_ltcusd", "diff_order_book_ltcusd", "order_book_ltcusd",
            "trade_linkusd", "live_trades_linkusd", "live_orders_linkusd", "diff_order_book_linkusd", "order_book_linkusd",
            "trade_uniusd", "live_trades_uniusd", "live_orders_uniusd", "diff_order_book_uniusd", "order_book_uniusd",
            "trade_kncusd", "live_trades_kncusd", "live_orders_kncusd", "diff_order_book_kncusd", "order_book_kncusd",
            "trade_ftmusd", "live_trades_ftmusd", "live_orders_ftmusd", "diff_order_book_ftmusd", "order_book_ftmusd",
            "trade_aaveusd", "live_trades_aaveusd", "live_orders_aaveusd", "diff_order_book_aaveusd", "order_book_aaveusd",
            "trade_xlmusd", "live_trades_xlmusd", "live_orders_xlmusd", "diff_order_book_xlmusd", "order_book_xlmusd",
            "trade_grtusd", "live_trades_grtusd", "live_orders_grtusd", "diff_order_book_grtusd", "order_book_grtusd",
            "trade_algousd", "live_trades_algousd", "live_orders_algousd", "diff_order_book_algousd", "order_book_algousd",
            "trade_enjusd", "live_trades_enjusd", "live_orders_enjusd", "diff_order_book_enjusd", "order_book_enjusd",
            "trade_sandusd", "live_trades_sandusd", "live_orders_sandusd", "diff_order_book_sandusd", "order_book_sandusd",
            "trade_compusd", "live_trades_compusd", "live_orders_compusd", "diff_order_book_compusd", "order_book_compusd",
            "trade_sushiusd", "live_trades_sushiusd", "live_orders_sushiusd", "diff_order_book_sushiusd", "order_book_sushiusd",
            "trade_yfiusd", "live_trades_yfiusd", "live_orders_yfiusd", "diff_order_book_yfiusd", "order_book_yfiusd",
            "trade_zrxusd", "live_trades_zrxusd", "live_orders_zrxusd", "diff_order_book_zrxusd", "order_book_zrxusd",
            "trade_snxusd", "live_trades_snxusd", "live_orders_snxusd", "diff_order_book_snxusd", "order_book_snxusd",
            "trade_audiousd", "live_trades_audiousd", "live_orders_audiousd", "diff_order_book_audiousd", "order_book_audiousd",
            "trade_batusd", "live_trades_batusd", "live_orders_batusd", "diff_order_book_batusd", "order_book_batusd",
            "trade_crvusd", "live_trades_crvusd", "live_orders_crvusd", "diff_order_book_crvusd", "order_book_crvusd",
            "trade_magicusd", "live_trades_magicusd", "live_orders_magicusd", "diff_order_book_magicusd", "order_book_magicusd",
            "trade_apeusd", "live_trades_apeusd", "live_orders_apeusd", "diff_order_book_apeusd", "order_book_apeusd",
            "trade_galausd", "live_trades_galausd", "live_orders_galausd", "diff_order_book_galausd", "order_book_galausd",
            "trade_sklusd", "live_trades_sklusd", "live_orders_sklusd", "diff_order_book_sklusd", "order_book_sklusd",
            "trade_imxusd", "live_trades_imxusd", "live_orders_imxusd", "diff_order_book_imxusd", "order_book_imxusd",
            "trade_enausd", "live_trades_enausd", "live_orders_enausd", "diff_order_book_enausd", "order_book_enausd",
            "trade_1inchusd", "live_trades_1inchusd", "live_orders_1inchusd", "diff_order_book_1inchusd", "order_book_1inchusd",
            "trade_shibusd", "live_trades_shibusd", "live_orders_shibusd", "diff_order_book_shibusd", "order_book_shibusd",
            "trade_grteur", "live_trades_grteur", "live_orders_grteur", "diff_order_book_grteur", "order_book_grteur",
            "trade_mkreur", "live_trades_mkreur", "live_orders_mkreur", "diff_order_book_mkreur", "order_book_mkreur",
            "trade_skleur", "live_trades_skleur", "live_orders_skleur", "diff_order_book_skleur", "order_book_skleur",
            "trade_paxgeur", "live_trades_paxgeur", "live_orders_paxgeur", "diff_order_book_paxgeur", "order_book_paxgeur",
            "trade_algoeur", "live_trades_algoeur", "live_orders_algoeur", "diff_order_book_algoeur", "order_book_algoeur",
            "trade_csmeur", "live_trades_csmeur", "live_orders_csmeur", "diff_order_book_csmeur", "order_book_csmeur",
            "trade_saneur", "live_trades_saneur", "live_orders_saneur", "diff_order_book_saneur", "order_book_saneur",
            "trade_fetheur", "live_trades_fetheur", "live_orders_fetheur", "diff_order_book_fetheur", "order_book_fetheur",
            "trade_xlmeur", "live_trades_xlmeur", "live_orders_xlmeur", "diff_order_book_xlmeur", "order_book_xlmeur",
            "trade_flreur", "live_trades_flreur", "live_orders_flreur", "diff_order_book_flreur", "order_book_flreur",
            "trade_axseur", "live_trades_axseur", "live_orders_axseur", "diff_order_book_axseur", "order_book_axseur",
            "trade_stxeur", "live_trades_stxeur", "live_orders_stxeur", "diff_order_book_stxeur", "order_book_stxeur",
            "trade_xauteur", "live_trades_xauteur", "live_orders_xauteur", "diff_order_book_xauteur", "order_book_xauteur",
            "trade_ftmeur", "live_trades_ftmeur", "live_orders_ftmeur", "diff_order_book_ftmeur", "order_book_ftmeur",
            "trade_enjeur", "live_trades_enjeur", "live_orders_enjeur", "diff_order_book_enjeur", "order_book_enjeur",
            "trade_yfieur", "live_trades_yfieur", "live_orders_yfieur", "diff_order_book_yfieur", "order_book_yfieur",
            "trade_aaveeur", "live_trades_aaveeur", "live_orders_aaveeur", "diff_order_book_aaveeur", "order_book_aaveeur",
            "trade_uleur", "live_trades_uleur", "live_orders_uleur", "diff_order_book_uleur", "order_book_uleur",
            "trade_yfdaieur", "live_trades_yfdaieur", "live_orders_yfdaieur", "diff_order_book_yfdaieur", "order_book_yfdaieur",
            "trade_sushieur", "live_trades_sushieur", "live_orders_sushieur", "diff_order_book_sushieur", "order_book_sushieur",
            "trade_tryusdt", "live_trades_tryusdt", "live_orders_tryusdt", "diff_order_book_tryusdt", "order_book_tryusdt",
            "trade_aaveusdt", "live_trades_aaveusdt", "live_orders_aaveusdt", "diff_order_book_aaveusdt", "order_book_aaveusdt",
            "trade_enjusdt", "live_trades_enjusdt", "live_orders_enjusdt", "diff_order_book_enjusdt", "order_book_enjusdt",
            "trade_linkusdt", "live_trades_linkusdt", "live_orders_linkusdt", "diff_order_book_linkusdt", "order_book_linkusdt",
            "trade_uniusdt", "live_trades_uniusdt", "live_orders_uniusdt", "diff_order_book_uniusdt", "order_book_uniusdt",
            "trade_daiusdt", "live_trades_daiusdt", "live_orders_daiusdt", "diff_order_book_daiusdt", "order_book_daiusdt",
            "trade_mkrusdt", "live_trades_mkrusdt", "live_orders_mkrusdt", "diff_order_book_mkrusdt", "order_book_mkrusdt",
            "trade_sklusdt", "live_trades_sklusdt", "live_orders_sklusdt", "diff_order_book_sklusdt", "order_book_sklusdt",
            "trade_zrxusdt", "live_trades_zrxusdt", "live_orders_zrxusdt", "diff_order_book_zrxusdt", "order_book_zrxusdt",
            "trade_compusdt", "live_trades_compusdt", "live_orders_compusdt", "diff_order_book_compusdt", "order_book_compusdt",
            "trade_grtusdt", "live_trades_grtusdt", "live_orders_grtusdt", "diff_order_book_grtusdt", "order_book_grtusdt",
            "trade_stxusdt", "live_trades_stxusdt", "live_orders_stxusdt", "diff_order_book_stxusdt", "order_book_stxusdt",
            "trade_imxusdt", "live_trades_imxusdt", "live_orders_imxusdt", "diff_order_book_imxusdt", "order_book_imxusdt",
            "trade_btcusdt", "live_trades_btcusdt", "live_orders_btcusdt", "diff_order_book_btcusdt", "order_book_btcusdt",
            "trade_ltcusdt", "live_trades_ltcusdt", "live_orders_ltcusdt", "diff_order_book_ltcusdt", "order_book_ltcusdt",
            "trade_audiousdt", "live_trades_audiousdt", "live_orders_audiousdt", "diff_order_book_audiousdt", "order_book_audiousdt",
            "trade_algousdt", "live_trades_algousdt", "live_orders_algousdt", "diff_order_book_algousdt", "order_book_algousdt",
            "trade_dogeusdt", "live_trades_dogeusdt", "live_orders_dogeusdt", "diff_order_book_dogeusdt", "order_book_dogeusdt",
            "trade_xlmusdt", "live_trades_xlmusdt", "live_orders_xlmusdt", "diff_order_book_xlmusdt", "order_book_xlmusdt",
            "trade_maticusdt", "live_trades_maticusdt", "live_orders_maticusdt", "diff_order_book_maticusdt", "order_book_maticusdt",
            "trade_sandusdt", "live_trades_sandusdt", "live_orders_sandusdt", "diff_order_book_sandusdt", "order_book_sandusdt",
            "trade_manausdt", "live_trades_manausdt", "live_orders_manausdt", "diff_order_book_manausdt", "order_book_manausdt",
            "trade_vgxusdt", "live_trades_vgxusdt", "live_orders_vgxusdt", "diff_order_book_vgxusdt", "order_book_vgxusdt",
            "trade_algousdc", "live_trades_algousdc", "live_orders_algousdc", "diff_order_book_algousdc", "order_book_algousdc",
            "trade_amldusdc", "live_trades_amldusdc", "live_orders_amldusdc", "diff_order_book_amldusdc", "order_book_amldusdc",
            "trade_ampusdc", "live_trades_ampusdc", "live_orders_ampusdc", "diff_order_book_ampusdc", "order_book_ampusdc",
            "trade_dogeusdc", "live_trades_dogeusdc", "live_orders_dogeusdc", "diff_order_book_dogeusdc", "order_book_dogeusdc",
            "trade_xlmusdc", "live_trades_xlmusdc", "live_orders_xlmusdc", "diff_order_book_xlmusdc", "order_book_xlmusdc",
            "trade_agustusdc", "live_trades_agustusdc", "live_orders_agustusdc", "diff_order_book_agustusdc", "order_book_agustusdc",
            "trade_superusdc", "live_trades_superusdc", "live_orders_superusdc", "diff_order_book_superusdc", "order_book_superusdc",
            "trade_imxusdc", "live_trades_imxusdc", "live_orders_imxusdc", "diff_order_book_imxusdc", "order_book_imxusdc",
            "trade_maticusdc", "live_trades_maticusdc", "live_orders_maticusdc", "diff_order_book_maticusdc", "order_book_maticusdc",
            "trade_bzrxusdc", "live_trades_bzrxusdc", "live_orders_bzrxusdc", "diff_order_book_bzrxusdc", "order_book_bzrxusdc",
            "trade_paxgusdc", "live_trades_paxgusdc", "live_orders_paxgusdc", "diff_order_book_paxgusdc", "order_book_paxgusdc",
            "trade_maticusdt", "live_trades_maticusdt", "live_orders_maticusdt", "diff_order_book_maticusdt", "order_book_maticusdt",
            "trade_ethusdt", "live_trades_ethusdt", "live_orders_ethusdt", "diff_order_book_ethusdt", "order_book_ethusdt",
            "trade_algopax", "live_trades_algopax", "live_orders_algopax", "diff_order_book_algopax", "order_book_algopax",
            "trade_algoust", "live_trades_algoust", "live_orders_algoust", "diff_order_book_algoust", "order_book_algoust",
            "obo_pax_nc", "live_orders_paxnc", "live_trades_paxnc", "diff_order_book_paxnc", "order_book_paxnc",
            "trade_btcpax", "live_trades_btcpax", "live_orders_btcpax", "diff_order_book_btcpax", "order_book_btcpax",
            "trade_ampbtc", "live_trades_ampbtc", "live_orders_ampbtc", "diff_order_book_ampbtc", "order_book_ampbtc",
            "trade_qntbtc", "live_trades_qntbtc", "live_orders_qntbtc", "diff_order_book_qntbtc", "order_book_qntbtc",
            "trade_ethpax", "live_trades_ethpax", "live_orders_ethpax", "diff_order_book_ethpax", "order_book_ethpax",
            "trade_ethbtc", "live_trades_ethbtc", "live_orders_ethbtc", "diff_order_book_ethbtc", "order_book_ethbtc",
            "trade_pyuscad", "live_trades_pyuscad", "live_orders_pyuscad", "diff_order_book_pyuscad", "order_book_pyuscad",
            "trade_btcusdp", "live_trades_btcusdp", "live_orders_btcusdp", "diff_order_book_btcusdp", "order_book_btcusdp",
            "trade_ethusdp", "live_trades_ethusdp", "live_orders_ethusdp", "diff_order_book_ethusdp", "order_book_ethusdp",
            "trade_btcusd", "live_trades_btcusd", "live_orders_btcusd", "diff_order_book_btcusd", "order_book_btcusd",
            "trade_btceur", "live_trades_btceur", "live_orders_btceur", "diff_order_book_btceur", "order_book_btceur",
            "trade_btcgbp", "live_trades_btcgbp", "live_orders_btcgbp", "diff_order_book_btcgbp", "order_book_btcgbp",
            "trade_ethusd", "live_trades_ethusd", "live_orders_ethusd", "diff_order_book_ethusd", "order_book_ethusd",
            "trade_etheur", "live_trades_etheur", "live_orders_etheur", "diff_order_book_etheur", "order_book_etheur",
            "trade_ethgbp", "live_trades_ethgbp", "live_orders_ethgbp", "diff_order_book_ethgbp", "order_book_ethgbp",
            "trade_xrpusd", "live_trades_xrpusd", "live_orders_xrpusd", "diff_order_book_xrpusd", "order_book_xrpusd",
            "trade_xrpeur", "live_trades_xrpeur", "live_orders_xrpeur", "diff_order_book_xrpeur", "order_book_xrpeur",
            "trade_xrpgbp", "live_trades_xrpgbp", "live_orders_xrpgbp", "diff_order_book_xrpgbp", "order_book_xrpgbp",
            "trade_xrpbtc", "live_trades_xrpbtc", "live_orders_xrpbtc", "diff_order_book_xrpbtc", "order_book_xrpbtc",
            "trade_ltcusd", "live_trades_ltcusd", "live_orders_ltcusd", "diff_order_book_ltcusd", "order_book_ltcusd",
            "trade_ltceur", "live_trades_ltceur", "live_orders_ltceur", "diff_order_book_ltceur", "order_book_ltceur",
            "trade_ltcgbp", "live_trades_ltcgbp", "live_orders_ltcgbp", "diff_order_book_ltcgbp", "order_book_ltcgbp",
            "trade_ltcbtc", "live_trades_ltcbtc", "live_orders_ltcbtc", "diff_order_book_ltcbtc", "order_book_ltcbtc",
            "trade_bchusd", "live_trades_bchusd", "live_orders_bchusd", "diff_order_book_bchusd", "order_book_bchusd",
            "trade_bcheur", "live_trades_bcheur", "live_orders_bcheur", "diff_order_book_bcheur", "order_book_bcheur",
            "trade_bchgbp", "live_trades_bchgbp", "live_orders_bchgbp", "diff_order_book_bchgbp", "order_book_bchgbp",
            "trade_bchbtc", "live_trades_bchbtc", "live_orders_bchbtc", "diff_order_book_bchbtc", "order_book_bchbtc",
            "trade_bsvusd", "live_trades_bsvusd", "live_orders_bsvusd", "diff_order_book_bsvusd", "order_book_bsvusd",
            "trade_bsveur", "live_trades_bsveur", "live_orders_bsveur", "diff_order_book_bsveur", "order_book_bsveur",
            "trade_bsvbtc", "live_trades_bsvbtc", "live_orders_bsvbtc", "diff_order_book_bsvbtc", "order_book_bsvbtc",
            "trade_linkusd", "live_trades_linkusd", "live_orders_linkusd", "diff_order_book_linkusd", "order_book_linkusd",
            "trade_linkeur", "live_trades_linkeur", "live_orders_linkeur", "diff_order_book_linkeur", "order_book_linkeur",
            "trade_linkgbp", "live_trades_linkgbp", "live_orders_linkgbp", "diff_order_book_linkgbp", "order_book_linkgbp",
            "trade_linkbtc", "live_trades_linkbtc", "live_orders_linkbtc", "diff_order_book_linkbtc", "order_book_linkbtc",
            "trade_omgusd", "live_trades_omgusd", "live_orders_omgusd", "diff_order_book_omgusd", "order_book_omgusd",
            "trade_omgeur", "live_trades_omgeur", "live_orders_omgeur", "diff_order_book_omgeur", "order_book_omgeur",
            "trade_omgbtc", "live_trades_omgbtc", "live_orders_omgbtc", "diff_order_book_omgbtc", "order_book_omgbtc",
            "trade_xlmusd", "live_trades_xlmusd", "live_orders_xlmusd", "diff_order_book_xlmusd", "order_book_xlmusd",
            "trade_xlmeur", "live_trades_xlmeur", "live_orders_xlmeur", "diff_order_book_xlmeur", "order_book_xlmeur",
            "trade_xlmgbp", "live_trades_xlmgbp", "live_orders_xlmgbp", "diff_order_book_xlmgbp", "order_book_xlmgbp",
            "trade_xlmbtc", "live_trades_xlmbtc", "live_orders_xlmbtc", "diff_order_book_xlmbtc", "order_book_xlmbtc",
            "trade_zrxeur", "live_trades_zrxeur", "live_orders_zrxeur", "diff_order_book_zrxeur", "order_book_zrxeur",
            "trade_zrxbtc", "live_trades_zrxbtc", "live_orders_zrxbtc", "diff_order_book_zrxbtc", "order_book_zrxbtc",
            "trade_grtusd", "live_trades_grtusd", "live_orders_grtusd", "diff_order_book_grtusd", "order_book_grtusd",
            "trade_grteur", "live_trades_grteur", "live_orders_grteur", "diff_order_book_grteur", "order_book_grteur",
            "trade_grtgbp", "live_trades_grtgbp", "live_orders_grtgbp", "diff_order_book_grtgbp", "order_book_grtgbp",
            "trade_grtbtc", "live_trades_grtbtc", "live_orders_grtbtc", "diff_order_book_grtbtc", "order_book_grtbtc",
            "trade_linketh", "live_trades_linketh", "live_orders_linketh", "diff_order_book_linketh", "order_book_linketh",
            "trade_snxweth", "live_trades_snxweth", "live_orders_snxweth", "diff_order_book_snxweth", "order_book_snxweth",
            "trade_paxgusd", "live_trades_paxgusd", "live_orders_paxgusd", "diff_order_book_paxgusd", "order_book_paxgusd",
            "trade_paxgeur", "live_trades_paxgeur", "live_orders_paxgeur", "diff_order_book_paxgeur", "order_book_paxgeur",
            "trade_daiusd", "live_trades_daiusd", "live_orders_daiusd", "diff_order_book_daiusd", "order_book_daiusd",
            "trade_mkrusd", "live_trades_mkrusd", "live_orders_mkrusd", "diff_order_book_mkrusd", "order_book_mkrusd",
            "trade_batusd", "live_trades_batusd", "live_orders_batusd", "diff_order_book_batusd", "order_book_batusd",
            "trade_batbtc", "live_trades_batbtc", "live_orders_batbtc", "diff_order_book_batbtc", "order_book_batbtc",
            "trade_bateth", "live_trades_bateth", "live_orders_bateth", "diff_order_book_bateth", "order_book_bateth",
            "trade_ctsiusd", "live_trades_ctsiusd", "live_orders_ctsiusd", "diff_order_book_ctsiusd", "order_book_ctsiusd",
            "trade_ctsieur", "live_trades_ctsieur", "live_orders_ctsieur", "diff_order_book_ctsieur", "order_book_ctsieur",
            "trade_ctsibtc", "live_trades_ctsibtc", "live_orders_ctsibtc", "diff_order_book_ctsibtc", "order_book_ctsibtc",
            "trade_rbneth", "live_trades_rbneth", "live_orders_rbneth", "diff_order_book_rbneth", "order_book_rbneth",
            "trade_eurtusd", "live_trades_eurtusd", "live_orders_eurtusd", "diff_order_book_eurtusd", "order_book_eurtusd",
            "trade_mkreth", "live_trades_mkreth", "live_orders_mkreth", "diff_order_book_mkreth", "order_book_mkreth",
            "trade_rgteur", "live_trades_rgteur", "live_orders_rgteur", "diff_order_book_rgteur", "order_book_rgteur",
            "trade_umausd", "live_trades_umausd", "live_orders_umausd", "diff_order_book_umausd", "order_book_umausd",
            "trade_goldeur", "live_trades_goldeur", "live_orders_goldeur", "diff_order_book_goldeur", "order_book_goldeur",
            "trade_rgteth", "live_trades_rgteth", "live_orders_rgteth", "diff_order_book_rgteth", "order_book_rgteth",
            "trade_stbeur", "live_trades_stbeur", "live_orders_stbeur", "diff_order_book_stbeur", "order_book_stbeur",
            "trade_stbgbp", "live_trades_stbgbp", "live_orders_stbgbp", "diff_order_book_stbgbp", "order_book_stbgbp",
            "trade_stbbtc", "live_trades_stbbtc", "live_orders_stbbtc", "diff_order_book_stbbtc", "order_book_stbbtc",
            "trade_alpheur", "live_trades_alpheur", "live_orders_alpheur", "diff_order_book_alpheur", "order_book_alpheur",
            "trade_alphbtc", "live_trades_alphbtc", "live_orders_alphbtc", "diff_order_book_alphbtc", "order_book_alphbtc",
            "trade_amplusd", "live_trades_amplusd", "live_orders_amplusd", "diff_order_book_amplusd", "order_book_amplusd",
            "trade_ampeur", "live_trades_ampeur", "live_orders_ampeur", "diff_order_book_ampeur", "order_book_ampeur",
            "trade_ampgbp", "live_trades_ampgbp", "live_orders_ampgbp", "diff_order_book_ampgbp", "order_book_ampgbp",
            "trade_ampbtc", "live_trades_ampbtc", "live_orders_ampbtc", "diff_order_book_ampbtc", "order_book_ampbtc",
            "trade_ampeth", "live_trades_ampeth", "live_orders_ampeth", "diff_order_book_ampeth", "order_book_ampeth",
            "trade_crvusd", "live_trades_crvusd", "live_orders_crvusd", "diff_order_book_crvusd", "order_book_crvusd",
            "trade_ocnusd", "live_trades_ocnusd", "live_orders_ocnusd", "diff_order_book_ocnusd", "order_book_ocnusd",
            "trade_raiusd", "live_trades_raiusd", "live_orders_raiusd", "diff_order_book_raiusd", "order_book_raiusd",
            "trade_gusdusd", "live_trades_gusdusd", "live_orders_gusdusd", "diff_order_book_gusdusd", "order_book_gusdusd",
            "trade_foxusd", "live_trades_foxusd", "live_orders_foxusd", "diff_order_book_foxusd", "order_book_foxusd",
            "trade_rulerusd", "live_trades_rulerusd", "live_orders_rulerusd", "diff_order_book_rulerusd", "order_book_rulerusd",
            "trade_gtceth", "live_trades_gtceth", "live_orders_gtceth", "diff_order_book_gtceth", "order_book_gtceth",
            "trade_skleth", "live_trades_skleth", "live_orders_skleth", "diff_order_book_skleth", "order_book_skleth",
            "trade_paxgbtc", "live_trades_paxgbtc", "live_orders_paxgbtc", "diff_order_book_paxgbtc", "order_book_paxgbtc",
            "trade_cqtusd", "live_trades_cqtusd", "live_orders_cqtusd", "diff_order_book_cqtusd", "order_book_cqtusd",
            "trade_ageurpaxg", "live_trades_ageurpaxg", "live_orders_ageurpaxg", "diff_order_book_ageurpaxg", "order_book_ageurpaxg",
            "trade_fetusd", "live_trades_fetusd", "live_orders_fetusd", "diff_order_book_fetusd", "order_book_fetusd",
            "trade_repv2eur", "live_trades_repv2eur", "live_orders_repv2eur", "diff_order_book_repv2eur", "order_book_repv2eur",
            "trade_algobtc", "live_trades_algobtc", "live_orders_algobtc", "diff_order_book_algobtc", "order_book_algobtc",
            "trade_algoeur", "live_trades_algoeur", "live_orders_algoeur", "diff_order_book_algoeur", "order_book_algoeur",
            "trade_rbneur", "live_trades_rbneur", "live_orders_rbneur", "diff_order_book_rbneur", "order_book_rbneur",
            "trade_axsbtc", "live_trades_axsbtc", "live_orders_axsbtc", "diff_order_book_axsbtc", "order_book_axsbtc",
            "trade_ftmbtc", "live_trades_ftmbtc", "live_orders_ftmbtc", "diff_order_book_ftmbtc", "order_book_ftmbtc",
            "trade_gtceur", "live_trades_gtceur", "live_orders_gtceur", "diff_order_book_gtceur", "order_book_gtceur",
            "trade_mcusd", "live_trades_mcusd", "live_orders_mcusd", "diff_order_book_mcusd", "order_book_mcusd",
            "trade_pleurusd", "live_trades_pleurusd", "live_orders_pleurusd", "diff_order_book_pleurusd", "order_book_pleurusd",
            "trade_zeneurusd", "live_trades_zeneurusd", "live_orders_zeneurusd", "diff_order_book_zeneurusd", "order_book_zeneurusd",
            "trade_ageurusd", "live_trades_ageurusd", "live_orders_ageurusd", "diff_order_book_ageurusd", "order_book_ageurusd",
            "trade_susdeur", "live_trades_susdeur", "live_orders_susdeur", "diff_order_book_susdeur", "order_book_susdeur",
            "trade_omneur", "live_trades_omneur", "live_orders_omneur", "diff_order_book_omneur", "order_book_omneur"
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposableBitStampWebSocketClient" /> class.
        /// </summary>
        /// <param name="client">An <see cref="BitStampClient" /> instance.</param>
        /// <param name="secretKey">The secret key; not used.</param>
        /// <param name="apiKey">The API key; not used.</param>
        public DisposableBitStampWebSocketClient(BitStampClient client, string secretKey, string apiKey) : base(client)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Launches a new <see cref="WebSocket" /> instance to receive user data events.
        /// </summary>
        /// <param name="messageEventHandler">The event handler that will handle messages.</param>
        /// <param name="isTestMode">True is test mode, false if production.</param>
        /// <returns>The guid of the created <see cref="WebSocket" /> instance.</returns>
        public Guid ConnectToUserDataWebSocket(UserDataWebSocketMessages messageEventHandler, bool isTestMode, long timestamp, string token, string userId)
        {
            // ConnectToWebSocket registers and connects the socket before returning. The subscribe
            // messages below depend on that, because Subscribe looks the socket up by this Id.
            var userDataSocketId = this.ConnectToWebSocket(BitStampEndpoints.GetPrivateStream(isTestMode).Uri, messageEventHandler);

            // An exception from a lookup or send leaves the loop at the failing pair. The socket
            // stays registered and connected, so Dispose still closes it through AllSockets even
            // though its Id is never returned to the caller.
            try
            {
                // Keeps only entries starting with "live_trades_" and strips that prefix to get
                // the pair, so "live_trades_btcusd" yields "btcusd". The row whose first entry is
                // "obo_pax_nc" still contributes "paxnc" through its "live_trades_paxnc" entry.
                // Distinct drops repeats such as "btcusd" and "xrpusd", which appear in several
                // rows, so each pair produces exactly two sends.
                foreach (var channel in channelarray.Where(c => c.StartsWith("live_trades_")).Select(c => c.Substring("live_trades_".Length)).Distinct())
                {
                    // Subscribe appends userId to the channel name and sends token as the auth
                    // value. For example, with userId "42" this pair becomes
                    // "private-my_trades_<pair>-42".
                    this.Subscribe(userDataSocketId, "private-my_trades_" + channel, [userId, token], true);
                    // Sent right after the trades subscription for the same pair, with the same
                    // user suffix and the same auth value. The result is, for example,
                    // "private-my_orders_btcusd-42".
                    this.Subscribe(userDataSocketId, "private-my_orders_" + channel, [userId, token], true);
                }
            }
            catch (Exception e)
            {
                // Writes the exception to the console only, not through LogController, so it does
                // not reach the log that the other handlers in this class write to.
                Console.WriteLine(e);
                // Rethrowing keeps the original stack. Subscriptions already sent before the
                // failure are not undone.
                throw;
            }
            
            // The returned Id is the key that callers pass to Subscribe and CloseWebSocketInstance
            // for this socket.
            return userDataSocketId;
        }

        public void Subscribe(Guid websocketId, string channelName, List<string> @params, bool isAuthenticated = false)
        {
            // Throws KeyNotFoundException when the Id is unknown or the socket was already removed
            // by CloseWebSocketInstance.
            var socket = ActiveWebSockets[websocketId];

            // isAuthenticated defaults to false, so callers that omit it take the public path.
            if (!isAuthenticated)
            {
                // Only Channel is set on the Data object on this path; Auth is not assigned.
                var bsMarketRequest = new BitStampWebSocketRequestPayload()
                {
                    Event = "bts:subscribe",
                    Data = new Data()
                    {
                        Channel = channelName,
                    }
                };
                // Public subscriptions send only the channel name, and @params is not read on this
                // path.
                socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(bsMarketRequest));
            }
            else
            {
                // The channel becomes the name, a dash and @params[0]. With
                // "private-my_orders_btcusd" and userId "42" it is "private-my_orders_btcusd-42".
                // A null userId concatenates as an empty string, giving
                // "private-my_orders_btcusd-".
                var bsMarketRequest = new BitStampWebSocketRequestPayload()
                {
                    Event = "bts:subscribe",
                    Data = new Data()
                    {
                        Channel = channelName + "-" + @params[0],
                        Auth = @params[1]
                    }
                };
                // Serialization and sending work the same as on the public path; only the Data
                // contents differ.
                socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(bsMarketRequest));
            }
        }

        /// <summary>
        /// Disposes the <see cref="WebSocket" /> instances opened.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional is needed because no timer exists until some socket has opened.
            // This timer is also held in _keepAliveTimers, so the loop below reaches it as well.
            _keepAliveTimer?.Dispose();
            // Takes the same lock that AssignKeepAlive uses, so no timer can be added while the
            // list is being walked and cleared.
            lock (_keepAliveTimers)
            {
                foreach (var timer in _keepAliveTimers) timer.Dispose();
                // Emptying the list means a later Dispose call finds no timers there to dispose
                // again.
                _keepAliveTimers.Clear();
            }

            // ToList copies AllSockets first, so the loop walks a fixed snapshot even if the
            // collection changes while sockets close. Sockets stay in AllSockets and
            // ActiveWebSockets afterwards; only their connections are closed.
            foreach (var socket in this.AllSockets.ToList()) socket.Close();
        }

        /// <summary>
        /// Creates a heartbeat timer for one socket and adds it to the shared list. It is called
        /// from each OnOpen event, so a socket that opens again gets a further timer while the
        /// earlier one keeps running.
        /// </summary>
        private void AssignKeepAlive(BitStampWebSocket socket)
        {
            // The interval is 60 s. System.Timers.Timer repeats by default, so a heartbeat is sent
            // every minute until the timer is disposed.
            _keepAliveTimer = new System.Timers.Timer(TimeSpan.FromSeconds(60).TotalMilliseconds);
            // The timer is registered under the lock before Start, so Dispose can reach it even if
            // Dispose runs before the first tick.
            lock (_keepAliveTimers) _keepAliveTimers.Add(_keepAliveTimer);
            // The handler captures the socket parameter, not the field. Each timer therefore keeps
            // sending to its own socket after _keepAliveTimer has moved on to a newer one.
            _keepAliveTimer.Elapsed += (sender, args) =>
            {
                // When the socket is not alive the tick is skipped, but the timer keeps running
                // and checks again on the next tick.
                if (socket == null || !socket.IsAlive || socket == null)
                {
                    // Returning here leaves the timer enabled. The check repeats once a minute
                    // until Dispose stops the timer.
                    return;
                }

                // Elapsed runs on a thread-pool thread. Exceptions are logged and not rethrown, so
                // one failed send does not stop later ticks.
                try
                {
                    // The heartbeat frame carries only the event name; Data is left unset.
                    var bsMarketRequest = new BitStampWebSocketRequestPayload()
                    {
                        Event = "bts:heartbeat"
                    };
                    // Sent as a JSON text frame through the captured socket, never through a
                    // lookup by Id, so it does not depend on ActiveWebSockets.
                    socket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(bsMarketRequest));
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, without the stack trace, and the timer
                    // keeps its schedule.
                    LogController.Print("Keep Alive - Socket Exception - " + ex.Message, saveToFile: true);
                }
            };
            // Start arms the timer. The first heartbeat goes out one full interval, 60 s, after
            // the socket opened, not at once.
            _keepAliveTimer.Start();
        }

        /// <summary>
        /// Called from both the close handler and the error handler. Its body is empty, so those
        /// handlers do nothing beyond their log lines.
        /// </summary>
        private void CloseUserData()
        {
        }

        /// <summary>
        /// Builds one socket for the given URI, wires its open, message, close, error and log
        /// handlers, registers it, applies the SSL protocols, connects and returns its Id. Public
        /// and private streams share this path. Which messages reach the caller depends only on
        /// which handlers are set on the UserDataWebSocketMessages passed in.
        /// </summary>
        private Guid ConnectToWebSocket(Uri uri, UserDataWebSocketMessages userDataWebSocketMessages)
        {
            // The socket is created from the absolute URI string of the endpoint.
            var socket = new BitStampWebSocket(uri.AbsoluteUri);
            // Trace lets every log entry reach the Output delegate set below, where the actual
            // filtering happens.
            socket.Log.Level = LogLevel.Trace;
            // The heartbeat starts only after the handshake completes, so no heartbeat is sent on
            // a socket that never opened.
            socket.OnOpen += (sender, e) =>
            {
                this.AssignKeepAlive(socket);
            };

            // Runs once per received message. The caller's handlers are invoked inside it, on the
            // same call.
            socket.OnMessage += (sender, e) =>
            {
                // The first pass reads only the envelope (Event, Channel). Each known event is
                // then deserialized again into its typed wrapper. Events not listed below are
                // ignored.
                var baseResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<object>>(e.Data);

                // A message whose Event matches none of the cases, including a null Event, falls
                // through the switch untouched.
                switch (baseResponse.Event)
                {
                    // Subscription acknowledgements, connection notices and pongs carry nothing to
                    // forward.
                    case "bts:subscription_succeeded":
                    case "pusher:connection_established":
                    case "pusher:pong":
                        // No handler is called and nothing is logged for these events.
                        break;
                    // Handlers are optional, and a null handler drops the message.
                    case "trade":
                        // The whole message is parsed a second time, now with TradesResponseItem
                        // as the payload type. The object payload from the first parse is
                        // discarded.
                        BitStampWebSocketResponseWrapper<TradesResponseItem> tradesItem =
                            Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<TradesResponseItem>>(e.Data);

                        // The handler is read from the object each time a message arrives, so a
                        // handler assigned after connecting still receives later messages.
                        var th = userDataWebSocketMessages.TradeMessageHandler;
                        th?.Invoke(tradesItem);
                        break;

                    case "data":
                        // Only "data" messages from diff_order_book channels reach the depth
                        // handler. Other "data" messages are dropped. A null Channel here would
                        // throw.
                        if (baseResponse.Channel.Contains("diff_order_book"))
                        {
                            // For a channel such as "diff_order_book_btcusd" the substring
                            // matches, so the payload is parsed as BitStampDepthResponse and
                            // passed on. Contains also matches any other channel name that merely
                            // includes "diff_order_book".
                            var depthItem = Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<Models.Response.BitStampDepthResponse>>(e.Data);
                            // This handler is read at message time, like the trade handler. A
                            // socket opened by ConnectToTradesWebSocket has no depth handler, so
                            // its depth data stops here.
                            var dmh = userDataWebSocketMessages.DepthMessageHandler;
                            dmh?.Invoke(depthItem);
                        }
                        // Both branches end here, and a dropped data message leaves no log entry.
                        break;

                    // Order created, changed and deleted messages share the BitStampOrderMessage
                    // payload and differ only in which handler receives them.
                    case "order_created":
                        // Parsed into the shared order payload and given only to the created
                        // handler.
                        var loadedOrderCreatedObject = Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>(e.Data);

                        var orderCreated = userDataWebSocketMessages.OrderCreatedMessageHandler;
                        // Handlers receive the whole wrapper, so they can read Event and Channel
                        // as well as the order data.
                        orderCreated?.Invoke(loadedOrderCreatedObject);
                        break;
                    case "order_changed":
                        // The same parse as for order_created; only the target handler differs.
                        var loadedOrderChangedObject = Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>(e.Data);
                        
                        var orderChanged = userDataWebSocketMessages.OrderChangedMessageHandler;
                        orderChanged?.Invoke(loadedOrderChangedObject);
                        break;

                    case "order_deleted":
                        // Parsed once more into the same payload type, for the deleted handler.
                        var loadedOrderDeletedObject = Newtonsoft.Json.JsonConvert.DeserializeObject<BitStampWebSocketResponseWrapper<BitStampOrderMessage>>(e.Data);
                        
                        var orderDeleted = userDataWebSocketMessages.OrderDeletedMessageHandler;
                        orderDeleted?.Invoke(loadedOrderDeletedObject);
                        break;
                }
            };

            // Runs whenever the socket closes, including closes started by Dispose or
            // CloseWebSocketInstance. It does not remove the socket from ActiveWebSockets or
            // AllSockets.
            socket.OnClose += (sender, e) =>
            {
                // Logs the Id so the closed socket can be matched to the one returned at connect
                // time.
                var verb = $"The BistStamp websocket instance was closed {socket.Id}, reason: {e.Reason}, code: {e.Code}";

                // Logged with saveToFile set, like the other log calls in this class.
                LogController.Print(verb, saveToFile: true);
                // Has no effect, because CloseUserData is empty.
                this.CloseUserData();
            };

            // Runs when websocket-sharp reports an error on this socket. It only logs; the socket
            // stays registered under its Id.
            socket.OnError += (sender, e) =>
            {
                // The log line combines the error text with the message of the exception carried
                // by the event, prefixed by the socket Id.
                var verb = $"The BistStamp websocket instance errored {socket.Id}: {e.Message}, exception {e.Exception.Message}";

                LogController.Print(verb, saveToFile: true);
                CloseUserData();
            };

            // The log level is Trace, but only error-level entries or messages mentioning a
            // certificate are written out.
            socket.Log.Output = (data, s) =>
            {
                // An entry passes when its level is Error or its text contains "certificate".
                // string.Contains(string) compares ordinally, so "Certificate" with a capital
                // letter below Error level is not kept.
                if (data.Level == LogLevel.Error || data.Message.Contains("certificate"))
                {
                    
                    // Written with the "Error! : " prefix whatever the entry's actual level,
                    // including the certificate entries let through by the test above.
                    LogController.Print($"Error! : {data.Message}", saveToFile: true);
                }
            };

            // The socket is registered before Connect so that Subscribe can find it by Id as soon
            // as this method returns.
            if (!ActiveWebSockets.ContainsKey(socket.Id)) ActiveWebSockets.Add(socket.Id, socket);

            // Added to AllSockets even when the Id was already in ActiveWebSockets, and nothing in
            // this class removes it. Dispose therefore closes every socket this client has
            // created.
            this.AllSockets.Add(socket);
            // SSL settings must be set before Connect to apply to the handshake.
            socket.SslConfiguration.EnabledSslProtocols = SupportedProtocols;
            // websocket-sharp's Connect is synchronous and returns once the connection attempt
            // finishes.
            socket.Connect();

            // The Id is the same key used in ActiveWebSockets and printed in the close and error
            // log lines.
            return socket.Id;
        }

        /// <summary>
        /// Subscribes to the trade websocket stream that provides real time information about the order books and the executed trades.
        /// </summary>
        /// <param name="messageEventHandler">Event handler that will be called when a message is received</param>
        /// <param name="symbol">The symbol to subscribe to</param>
        /// <param name="isTestMode">True is test mode, false if production.</param>
        /// <returns>The guid of the created <see cref="WebSocket" /> instance.</returns>
        public Guid ConnectToTradesWebSocket(WebSocketMessageHandler<BitStampWebSocketResponseWrapper<TradesResponseItem>> messageEventHandler, string symbol, bool isTestMode)
        {
            // Rejects a null or empty symbol before any socket is created.
            Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
            // A fresh handler set with only TradeMessageHandler filled in. Depth and order
            // messages on this socket meet null handlers and are dropped.
            var userDataWebSocketMessages = new UserDataWebSocketMessages();
            userDataWebSocketMessages.TradeMessageHandler = messageEventHandler;
            // Opens on the public stream, whereas the user-data socket uses the private one.
            var userDataSocketId = this.ConnectToWebSocket(BitStampEndpoints.GetPublicStream(isTestMode).Uri, userDataWebSocketMessages);
            // Subscribes the public channel "live_trades_<symbol>". Only the trade handler is set
            // on this socket.
            this.Subscribe(userDataSocketId, "live_trades_" + symbol?? "", [symbol ?? ""], isAuthenticated: false);

            // The symbol is appended as given, so "btcusd" subscribes "live_trades_btcusd".
            // Lowercase is what the channel list in this class uses.
            return userDataSocketId;
        }

        /// <summary>
        /// Subscribes to the depth stream that provides real time information about the order-book depth.
        /// </summary>
        /// <param name="messageEventHandler">Event handler that will be called when a message is received</param>
        /// <param name="symbol">The symbol to subscribe to</param>
        /// <param name="isTestMode">True is test mode, false if production.</param>
        /// <returns>The guid of the created <see cref="WebSocket" /> instance.</returns>
        public Guid ConnectToDepthWebSocket(UserDataWebSocketMessages messageEventHandler, string symbol, bool isTestMode)
        {
            // The same guard as for trades: no socket is opened for a null or empty symbol.
            Guard.AgainstNullOrEmpty(symbol, nameof(symbol));
            // The caller's handler set is used as given. Its DepthMessageHandler receives
            // diff_order_book data, and any trade or order handlers on it would also receive
            // matching events from this socket.
            var userDataSocketId = this.ConnectToWebSocket(BitStampEndpoints.GetPublicStream(isTestMode).Uri, messageEventHandler);
            // An empty @params is fine here because the unauthenticated path never reads it.
            this.Subscribe(userDataSocketId, "diff_order_book_" + symbol, [], isAuthenticated: false);
            // The symbol "btcusd" gives the channel "diff_order_book_btcusd", whose incoming
            // "data" events then pass the Contains check in the message handler.
            return userDataSocketId;
        }

        /// <summary>
        /// Closes an opened websocket instance and removes it from the list.
        /// </summary>
        /// <param name="id">The stream ID of the socket to close.</param>
        /// <param name="fromError">Gets a value indicating whether the socket should be removed in case of an error.</param>
        /// <exception cref="Exception">Thrown when the websocket instance doesn't exist.</exception>
        public void CloseWebSocketInstance(Guid id, bool fromError = false)
        {
            // Unknown Ids throw, so a second close for the same Id fails.
            if (this.ActiveWebSockets.ContainsKey(id))
            {
                // The socket is read before removal so that it can still be closed below.
                var socket = this.ActiveWebSockets[id];
                // The socket is removed from ActiveWebSockets only. It stays in AllSockets, and
                // later Subscribe calls with this Id throw.
                this.ActiveWebSockets.Remove(id);

                // On the error path the socket is not closed here, only unregistered.
                if (!fromError)
                {
                    // Closes with websocket-sharp's ProtocolError status rather than a normal
                    // closure. The socket's OnClose handler then logs that reason and code.
                    socket.Close(WebSocketSharp.CloseStatusCode.ProtocolError);
                }
            }
            else
            {
                // The message carries the Id, and no socket state changes on this path.
                throw new Exception("No such WebSocket instance: " + id.ToString());
            }
        }
    }
}
