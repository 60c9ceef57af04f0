using System;

namespace Quasania.Core.DataProviders.Common.WebSockets
{
    /// <summary>
    /// A request sent on a websocket, waiting for the answer that carries its request id. The
    /// socket fills Code and Message when the answer comes; its Assignment is then subscribed
    /// when the code is 0. Id is the socket's id, Channel the name the caller files it under.
    /// </summary>
    public class IncomeWebSocketMessageAssignment
    {
        public IncomeWebSocketMessageAssignment(Guid id, long requestId)
        {
            Id = id;
            RequestId = requestId;
        }

        public Guid Id { get; }

        public long RequestId { get; }

        public string Channel { get; private set; }

        public int? Code { get; set; }

        public string Message { get; set; }

        public Assignment State { get; } = new Assignment();

        public void SetChannel(string channel)
        {
            Channel = channel;
        }

        /// <summary>
        /// Whether the answer has come and accepted the request.
        /// </summary>
        public class Assignment
        {
            public bool IsSubscribed { get; set; }
        }
    }
}
