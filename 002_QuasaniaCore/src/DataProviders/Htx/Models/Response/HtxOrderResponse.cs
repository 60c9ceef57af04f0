/*
 * Holds an order reply in one of two JSON shapes: one with hyphenated "err-code"/"err-msg" next to
 * status and ts, the other with underscored "err_code"/"err_msg" next to code, message and
 * success. The setter-only properties copy non-empty underscored values into ErrorCode and
 * ErrorMessage, so callers read one error pair whatever the shape.
 */
using Newtonsoft.Json;
using WebSocketSharp;
using Quasania.Core.DataProviders.Htx.Converter;

namespace Quasania.Core.DataProviders.Htx.Models.Response
{
    /// <summary>
    /// Data is parsed by HtxOrderDataConverter, not by default binding.
    /// </summary>
    public class HtxOrderResponse
    {
        /// <summary>
        /// 상태 코드
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; } = default!;

        /// <summary>
        /// 데이터 본문
        /// </summary>
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(HtxOrderDataConverter))]
        public HtxOrderData? Data { get; set; }

        /// <summary>
        /// 에러 코드
        /// </summary>
        [JsonProperty("err-code", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorCode { get; set; } = default!;

        /// <summary>
        /// 에러 코드
        /// </summary>
        [JsonProperty("err_code", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorCodeFuture
        {
            // With no getter, Json.NET only writes this property while reading JSON and skips it
            // when serializing, so err_code is never emitted.
            set
            {
                // NullValueHandling.Ignore skips a JSON null, and this empty check keeps "" from
                // wiping a code already read from "err-code"; if both keys are non-empty, the one
                // that appears later in the JSON wins.
                if(!value.IsNullOrEmpty())
                {
                    this.ErrorCode = value;
                }

            }
        }

        /// <summary>
        /// 에러 메시지
        /// </summary>
        [JsonProperty("err-msg", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; } = default!;

        /// <summary>
        /// 에러 메시지
        /// </summary>
        [JsonProperty("err_msg", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorMessageFuture
        {
            set
            {
                // Same guard as for err_code, applied to the message.
                if (!value.IsNullOrEmpty())
                {
                    this.ErrorMessage = value;
                }

            }
        }


        /// <summary>
        /// 타임스탬프
        /// </summary>
        [JsonProperty("ts", NullValueHandling = NullValueHandling.Ignore)]
        public long? Timestamp { get; set; }

        /// <summary>
        /// 선물 오류코드
        /// </summary>
        [JsonProperty("code", NullValueHandling = NullValueHandling.Ignore)]
        public long? Code { get; set; }

        /// <summary>
        /// 선물 메시지
        /// </summary>
        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; } = default!;

        /// <summary>
        /// 성공 여부
        /// </summary>
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool Success { get; set; }
    }
}
