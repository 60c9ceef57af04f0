// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its callers in Quasania.Core (IBWrapper), not from the library: the extra options of a request,
// which IBWrapper never sets.
namespace IBApi
{
    public class TagValue
    {
    }
}
