/*
 * Carries one incremental order book update from the websocket feed. It can hold a single Change
 * tied to Sequence, a Changes block of asks and bids with its own SequenceStart and SequenceEnd,
 * or both; which are filled depends on the payload. Every property ignores JSON nulls, so missing
 * fields keep their defaults: zero, null or default(DateTime).
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using Quasania.Core.DataProviders.Kucoin.Converter;
using Quasania.Core.DataProviders.Common.Converters;

namespace Quasania.Core.DataProviders.Kucoin.Models.WebSokcets
{
    [DataContract]
    public class KucoinIncrementOrderBookInfo
    {
        private long sequence;
        /// <summary>
        /// A single level change; stays null when the payload has no change field.
        /// </summary>
        private KucoinIncrementFutureBookOrderInfo change;
        private DateTime timeStamp;
        private long sequenceEnd;
        private long sequenceStart;
        private KucoinOrderBookInfo changes;


        /// <summary>
        /// Sequence 
        /// </summary>
        [JsonProperty("sequence", NullValueHandling = NullValueHandling.Ignore)]
        public long Sequence
        {
            get => sequence;
            set => sequence = value;
        }

        /// <summary>
        /// Change 
        /// </summary>
        [JsonProperty("change", NullValueHandling = NullValueHandling.Ignore)]
        public KucoinIncrementFutureBookOrderInfo Change
        {
            get => change;
            set => change = value;
        }



        /// <summary>
        /// UnixTimeConverter turns the numeric timestamp into a DateTime; when the field is null or
        /// absent, TimeStamp stays default(DateTime).
        /// </summary>
        [JsonProperty("timestamp", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime TimeStamp
        {
            get => timeStamp;
            set => timeStamp = value;
        }


        /// <summary>
        /// SequenceStart and SequenceEnd are separate from Sequence; nothing in this type checks
        /// them against each other.
        /// </summary>
        [JsonProperty("sequenceEnd", NullValueHandling = NullValueHandling.Ignore)]
        public long SequenceEnd
        {
            get => sequenceEnd;
            set => sequenceEnd = value;
        }


        [JsonProperty("sequenceStart", NullValueHandling = NullValueHandling.Ignore)]
        public long SequenceStart
        {
            get => sequenceStart;
            set => sequenceStart = value;
        }

        /// <summary>
        /// Reuses the asks and bids list shape for a batch of changes; stays null when the payload
        /// has no changes field.
        /// </summary>
        [JsonProperty("changes", NullValueHandling = NullValueHandling.Ignore)]
        public KucoinOrderBookInfo Changes
        {
            get => changes;
            set => changes = value;
        }


    }
}
