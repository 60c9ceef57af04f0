using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Htx.Models.Response
{
    /// <summary>
    /// Reply to a margin order. Success reads false when the key is missing. Data is null when the
    /// data key is absent or null, despite default!, so read Code or Success before touching Data.
    /// </summary>
    public class HtxMarginOrderResponse
    {
        /// <summary>
        /// 마진거래 주문 응답 코드
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; } = default!;

        /// <summary>
        /// 마진거래 주문 응답 성공여부
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }

        /// <summary>
        /// 마진거래 주문 실패시 오류 메시지
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; } = default!;

        /// <summary>
        ///마진거래 주문 데이터
        /// </summary>
        [JsonProperty("data")]
        public HtxMarginOrderData Data { get; set; } = default!;
    }

    /// <summary>
    /// The key is the hyphenated "order-id", unlike the underscore keys of the futures models.
    /// Changing it to match them stops OrderId from binding, and it would then read zero.
    /// </summary>
    public class HtxMarginOrderData
    {
        /// <summary>
        /// 마진거래 주문 아이디
        /// </summary>
        [JsonProperty("order-id")]
        public long OrderId { get; set; } = default!;
    }
}
