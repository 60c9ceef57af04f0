using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.GateIo.Models.Response
{
    /// <summary>The account the API key belongs to.</summary>
    public class AccountDetailsResponse
    {
        /// <summary>The user id; the private futures channels are subscribed under it.</summary>
        [JsonProperty("user_id")]
        public long UserId { get; set; }
    }
}
