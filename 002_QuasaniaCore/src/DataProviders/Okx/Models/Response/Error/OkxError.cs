/*
 * Holds the code and message from an OKX error response. ToString gives, for code 1 and message x,
 * "1,Message:x", and it leaves out RequestMessage.
 */
namespace Quasania.Core.DataProviders.Okx.Models.Response.Error
{
    public class OkxError
    {
        public int Code { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "msg")]
        public string Message { get; set; } = null!;
        public string RequestMessage { get; set; } = null!;

        public override string ToString()
        {
            return $"{Code},Message:{Message}";
        }
    }
}
