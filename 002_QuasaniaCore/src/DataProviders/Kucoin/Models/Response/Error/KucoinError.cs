namespace Quasania.Core.DataProviders.Kucoin.Models.Response.Error
{
    /// <summary>
    /// Error payload from the exchange: its code and its msg.
    /// </summary>
    public class KucoinError
    {
        public int Code { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "msg")]
        public string Message { get; set; }

        public string RequestMessage { get; set; }

        public override string ToString()
        {
            return $"{Code},Message:{Message}";
        }
    }
}
