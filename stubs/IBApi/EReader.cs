// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper), not from the library. The reader hands the messages that
// TWS sent to the wrapper; the stand-in socket connects to nothing, so there are none to hand on.
namespace IBApi
{
    public class EReader
    {
        public EReader(EClientSocket clientSocket, EReaderSignal signal)
        {
        }

        public void Start()
        {
        }

        public void processMsgs()
        {
        }
    }
}
