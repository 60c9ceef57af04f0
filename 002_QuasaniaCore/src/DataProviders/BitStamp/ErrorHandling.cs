using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.BitStamp.Models;

namespace Quasania.Core.DataProviders.BitStamp
{
    /// <summary>
    /// The answer handling of BitStampApiProcessor: a failed status becomes a BitStampException
    /// with the request and the exchange's text, a successful body is read into the model.
    /// </summary>
    public static class ErrorHandling
    {
        public static Task CheckError(HttpResponseMessage response, string requestString, string responseString)
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new BitStampException($"{requestString}: {(int)response.StatusCode} {responseString}");
            }

            return Task.CompletedTask;
        }

        public static T DeserializeResponse<T>(string responseString) where T : class
        {
            return JsonConvert.DeserializeObject<T>(responseString);
        }
    }
}
