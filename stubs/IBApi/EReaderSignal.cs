// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper), not from the library: the signal by which the socket
// tells the reader loop that messages wait.
namespace IBApi
{
    public interface EReaderSignal
    {
        void issueSignal();

        void waitForSignal();
    }
}
