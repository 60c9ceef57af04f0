// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library. The system properties are
// kept in this process only; nothing reads them, since the stand-in endpoint connects to nothing.
using System.Collections.Concurrent;

namespace DxFeed.Graal.Net
{
    public static class SystemProperty
    {
        private static readonly ConcurrentDictionary<string, string> Properties = new();

        public static void SetProperty(string key, string value)
        {
            Properties[key] = value;
        }
    }
}
