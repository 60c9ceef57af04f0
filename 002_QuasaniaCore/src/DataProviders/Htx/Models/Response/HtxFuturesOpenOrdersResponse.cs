using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.Htx.Models.Response
{
    /// <summary>
    /// 선물 주문 클래스
    /// </summary>
    public class HtxFutureOrder
    {
        /// <summary>
        /// 심볼
        /// </summary>
        [JsonProperty("symbol")]
        public string Symbol { get; set; } = default!;

        /// <summary>
        /// 계약 코드
        /// </summary>
        [JsonProperty("contract_code")]
        public string ContractCode { get; set; } = default!;

        /// <summary>
        /// 수량
        /// </summary>
        [JsonProperty("volume")]
        public decimal Volume { get; set; } = default!;

        /// <summary>
        ///가격
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; } = default!;

        /// <summary>
        /// 주문가 유형
        /// </summary>
        [JsonProperty("order_price_type")]
        public string OrderPriceType { get; set; } = default!;

        /// <summary>
        /// 주문 유형
        /// </summary>
        [JsonProperty("order_type")]
        public int OrderType { get; set; } = default!;

        /// <summary>
        /// 주문 방향
        /// </summary>
        [JsonProperty("direction")]
        public string Direction { get; set; } = default!;

        /// <summary>
        /// 주문 오프셋
        /// </summary>
        [JsonProperty("offset")]
        public string Offset { get; set; } = default!;

        /// <summary>
        /// 레버리지 배율
        /// </summary>
        [JsonProperty("lever_rate")]
        public int LeverageRate { get; set; } = default!;

        /// <summary>
        /// 주문 ID int64 타입
        /// </summary>
        [JsonProperty("order_id")]
        public long OrderId { get; set; } = default!;

        /// <summary>
        /// 주문 ID 문자열
        /// </summary>
        [JsonProperty("order_id_str")]
        public string OrderIdStr { get; set; } = default!;

        /// <summary>
        /// 클라이언트 주문 ID
        /// </summary>
        [JsonProperty("client_order_id")]
        public long? ClientOrderId { get; set; }

        /// <summary>
        /// 생성 시각
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; set; } = default!;

        /// <summary>
        /// 체결량
        /// </summary>
        [JsonProperty("trade_volume")]
        public decimal TradeVolume { get; set; } = default!;

        /// <summary>
        /// 체결액
        /// </summary>
        [JsonProperty("trade_turnover")]
        public decimal TradeTurnover { get; set; } = default!;

        /// <summary>
        ///수수료
        /// </summary>
        [JsonProperty("fee")]
        public decimal Fee { get; set; } = default!;

        /// <summary>
        /// 평균 체결 가격
        /// </summary>
        [JsonProperty("trade_avg_price")]
        public decimal? TradeAveragePrice { get; set; }

        /// <summary>
        /// 증거금
        /// </summary>
        [JsonProperty("margin_frozen")]
        public decimal MarginFrozen { get; set; } = default!;

        /// <summary>
        /// 보증금 통화
        /// </summary>
        [JsonProperty("margin_asset")]
        public string MarginAsset { get; set; } = default!;

        /// <summary>
        /// 이익
        /// </summary>
        [JsonProperty("profit")]
        public decimal Profit { get; set; } = default!;

        /// <summary>
        /// 주문 상태
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; } = default!;

        /// <summary>
        /// 주문 출처
        /// </summary>
        [JsonProperty("order_source")]
        public string OrderSource { get; set; } = default!;

        /// <summary>
        /// 수수료 통화
        /// </summary>
        [JsonProperty("fee_asset")]
        public string FeeAsset { get; set; } = default!;

        /// <summary>
        /// 강제청산 유형
        /// </summary>
        [JsonProperty("liquidation_type")]
        public string LiquidationType { get; set; } = default!;

        /// <summary>
        /// 취소 시각, 밀리초
        /// </summary>
        [JsonProperty("canceled_at")]
        public long? CanceledAt { get; set; }

        /// <summary>
        /// 마진 모드: isolated(분리), cross(교차)
        /// </summary>
        [JsonProperty("margin_mode")]
        public string MarginMode { get; set; } = default!;

        /// <summary>
        /// 마진 계좌
        /// </summary>
        [JsonProperty("margin_account")]
        public string MarginAccount { get; set; } = default!;

        /// <summary>
        /// 스톱로스 트리거 주문int, 1： 스톱로스 트리거，0： 스톱로스 트리거 아님
        /// </summary>
        [JsonProperty("is_tpsl")]
        public int IsTpsl { get; set; } = default!;

        /// <summary>
        /// 실수익
        /// </summary>
        [JsonProperty("real_profit")]
        public decimal RealProfit { get; set; } = default!;

        /// <summary>
        /// 업데이트 시간
        /// </summary>
        [JsonProperty("update_time")]
        public long UpdateTime { get; set; } = default!;

        /// <summary>
        /// 감소 전용 주문 여부
        /// </summary>
        [JsonProperty("reduce_only")]
        public int ReduceOnly { get; set; } = default!;
    }

    /// <summary>
    /// Envelope for the futures open-orders reply. Status is kept as the raw string the exchange
    /// sends. Data, and Orders inside it, are marked default! only to silence nullability warnings:
    /// Newtonsoft leaves them null when the key is absent or null, so check them before use.
    /// TotalPage, CurrentPage and TotalSize come straight from the reply and are never checked
    /// against the number of orders held. In HtxFutureOrder, ClientOrderId, TradeAveragePrice and
    /// CanceledAt are nullable, so a JSON null there reads as null. The other numeric fields are
    /// plain value types. A JSON null in one of them makes Newtonsoft throw instead of reading
    /// zero, and a missing key leaves zero. Any field that may come back null must therefore become
    /// nullable before it is read. OrderId and OrderIdStr are both bound, and nothing here checks
    /// that they agree.
    /// </summary>
    public class HtxFutureOpenOrdersResponse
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
        public HtxFutureOpenOrdersData Data { get; set; } = default!;

        /// <summary>
        /// 타임스탬프
        /// </summary>
        [JsonProperty("ts")]
        public long Timestamp { get; set; } = default!;

    }


    /// <summary>
    /// Data 컨테이너 클래스
    /// </summary>
    public class HtxFutureOpenOrdersData
    {
        /// <summary>
        /// 주문 조회 결과
        /// </summary>
        [JsonProperty("orders")]
        public List<HtxFutureOrder> Orders { get; set; } = default!;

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
}
