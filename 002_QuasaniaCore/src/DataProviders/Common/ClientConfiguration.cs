using System;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// What a client needs to connect: keys or credentials, the connection it belongs to, test
    /// mode, the REST cache lifetime and whether requests are rate limited.
    /// </summary>
    public class ClientConfiguration
    {
        public int ConnectionId { get; set; }

        public string ApiKey { get; set; }

        public string SecretKey { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsTestMode { get; set; }

        public string ServerName { get; set; }

        /// <summary>Sent as a header by the clients that take one (broker id, paper flag).</summary>
        public string Reference { get; set; }

        /// <summary>How long a cacheable REST answer is reused.</summary>
        public TimeSpan CacheTime { get; set; }

        public bool EnableRateLimiting { get; set; } = true;

        /// <summary>Added to the local clock when requests are time-stamped.</summary>
        public TimeSpan TimestampOffset { get; set; }
    }
}
