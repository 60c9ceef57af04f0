// Stand-in for the Interactive Brokers TWS API (IBApi), which no registry here serves. Written from
// its caller in Quasania.Core (IBSampleApp.ErrorMessage), not from the library.
namespace IBApi
{
    public static class Util
    {
        public static bool StringIsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
