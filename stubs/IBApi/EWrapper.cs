// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper, ErrorMessage), not from the library. EWrapper holds only
// the callbacks that IBWrapper handles; the TWS API calls them on its reader thread.
namespace IBApi
{
    public interface EWrapper
    {
        void error(int id, int errorCode, string errorMsg, string advancedOrderRejectJson);

        void nextValidId(int orderId);

        void managedAccounts(string accountsList);

        void contractDetails(int reqId, ContractDetails contractDetails);

        void contractDetailsEnd(int reqId);

        void historicalData(int reqId, Bar bar);

        void historicalDataEnd(int reqId, string start, string end);

        void realtimeBar(int reqId, long date, double open, double high, double low, double close, decimal volume, decimal WAP, int count);

        void updateMktDepth(int tickerId, int position, int operation, int side, double price, decimal size);

        void orderStatus(int orderId, string status, decimal filled, decimal remaining, double avgFillPrice, int permId, int parentId, double lastFillPrice, int clientId, string whyHeld, double mktCapPrice);

        void position(string account, Contract contract, decimal pos, double avgCost);

        void updateAccountValue(string key, string value, string currency, string accountName);
    }
}
