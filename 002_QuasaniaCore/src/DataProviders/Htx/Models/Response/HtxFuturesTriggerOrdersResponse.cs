using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Htx.Models.Response
{
    /// <summary>
    /// 트리거 주문 클래스
    /// </summary>
    public class HtxFutureStopOrder
    {
        /// <summary>
        /// 주문 ID
        /// </summary>
        [JsonProperty("order_id")]
        public string OrderId { get; set; } = default!;

        /// <summary>
        /// 계약 코드
        /// </summary>
        [JsonProperty("contract_code")]
        public string ContractCode { get; set; } = default!;

        /// <summary>
        /// 트리거 유형: gte(≥), lte(≤)
        /// </summary>
        [JsonProperty("trigger_type")]
        public string TriggerType { get; set; } = default!;

        /// <summary>
        /// 트리거 가격
        /// </summary>
        [JsonProperty("trigger_price")]
        public decimal TriggerPrice { get; set; } = default!;

        /// <summary>
        /// 주문가
        /// </summary>
        [JsonProperty("order_price")]
        public decimal OrderPrice { get; set; } = default!;

        /// <summary>
        /// 주문 출처
        /// </summary>
        [JsonProperty("order_source")]
        public string OrderSource { get; set; } = default!;

        /// <summary>
        /// 주문가 유형
        /// </summary>
        [JsonProperty("order_price_type")]
        public string OrderPriceType { get; set; } = default!;

        /// <summary>
        /// 수량
        /// </summary>
        [JsonProperty("volume")]
        public decimal Volume { get; set; } = default!;

        /// <summary>
        /// 포지션방향: buy: 매수, sell : 매도。
        /// </summary>
        [JsonProperty("direction")]
        public string Direction { get; set; } = default!;

        /// <summary>
        /// 오프셋: open: 오픈 포지션, close : 포지션 청산
        /// </summary>
        [JsonProperty("offset")]
        public string Offset { get; set; } = default!;

        /// <summary>
        /// 주문 상태
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; } = default!;

        /// <summary>
        /// 예약 생성 시각
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; } = default!;

    }


    /// <summary>
    /// Data 컨테이너 클래스
    /// </summary>
    public class HtxFutureStopOrdersData
    {
        /// <summary>
        /// 주문 조회 결과
        /// </summary>
        [JsonProperty("orders")]
        public List<HtxFutureStopOrder> Orders { get; set; } = default!;

        /// <summary>
        /// 전체 페이지 수
        /// </summary>
        [JsonProperty("total_page")]
        public int TotalPage { get; set; } = default!;

        /// <summary>
        /// 현재 페이지
        /// </summary>
        [JsonProperty("current_page")]
        public int CurrentPage { get; set; } = default!;

        /// <summary>
        /// 전체 건수
        /// </summary>
        [JsonProperty("total_size")]
        public int TotalSize { get; set; } = default!;
    }

    /// <summary>
    /// HTX 선물 트리거 주문 응답 클래스
    /// </summary>
    public class HtxFutureStopOrdersResponse
    {
        /// <summary>
        /// 성공 여부
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; } = default!;

        /// <summary>
        /// Data 컨테이너
        /// </summary>
        [JsonProperty("data")]
        public HtxFutureStopOrdersData Data { get; set; } = default!;

        /// <summary>
        /// 타임스탬프
        /// </summary>
        [JsonProperty("ts")]
        public long Timestamp { get; set; } = default!;

    }
}
