// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper), not from the library. TWS / IB Gateway, the host program
// the API talks to, is not here: this socket connects to nothing. eConnect reports that through the
// wrapper's error callback (code 502, as the API does when TWS cannot be reached) and every request
// reports "not connected" (code 504), so the callers run their error paths.
using System.Collections.Generic;

namespace IBApi
{
    public class EClientSocket
    {
        /// <summary>The id the API uses for messages that belong to no request.</summary>
        private const int NoValidId = -1;
        private const int ConnectFail = 502;
        private const int NotConnected = 504;

        private readonly EWrapper _wrapper;

        public EClientSocket(EWrapper wrapper, EReaderSignal eReaderSignal)
        {
            _wrapper = wrapper;
        }

        public void eConnect(string host, int port, int clientId)
        {
            _wrapper.error(NoValidId, ConnectFail,
                $"Couldn't connect to TWS or IB Gateway at {host}:{port}: the TWS API of this build is a stand-in that connects to nothing.", "");
        }

        public bool IsConnected()
        {
            return false;
        }

        public void eDisconnect()
        {
        }

        public void reqContractDetails(int reqId, Contract contract)
        {
            ReportNotConnected(reqId);
        }

        public void reqHistoricalData(int tickerId, Contract contract, string endDateTime, string durationStr, string barSizeSetting,
            string whatToShow, int useRTH, int formatDate, bool keepUpToDate, List<TagValue> chartOptions)
        {
            ReportNotConnected(tickerId);
        }

        public void reqRealTimeBars(int tickerId, Contract contract, int barSize, string whatToShow, bool useRTH, List<TagValue> realTimeBarsOptions)
        {
            ReportNotConnected(tickerId);
        }

        public void cancelRealTimeBars(int tickerId)
        {
            ReportNotConnected(tickerId);
        }

        public void reqMktDepth(int tickerId, Contract contract, int numRows, bool isSmartDepth, List<TagValue> mktDepthOptions)
        {
            ReportNotConnected(tickerId);
        }

        public void cancelMktDepth(int tickerId, bool isSmartDepth)
        {
            ReportNotConnected(tickerId);
        }

        public void placeOrder(int id, Contract contract, Order order)
        {
            ReportNotConnected(id);
        }

        public void cancelOrder(int orderId, string manualOrderCancelTime)
        {
            ReportNotConnected(orderId);
        }

        public void reqPositions()
        {
            ReportNotConnected(NoValidId);
        }

        public void reqAccountUpdates(bool subscribe, string acctCode)
        {
            ReportNotConnected(NoValidId);
        }

        private void ReportNotConnected(int id)
        {
            _wrapper.error(id, NotConnected, "Not connected", "");
        }
    }
}
