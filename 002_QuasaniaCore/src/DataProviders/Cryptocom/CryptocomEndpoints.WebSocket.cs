/*
 * Supplies the WebSocket addresses: a public stream chosen by market type and test flag, and a
 * single private stream.
 */
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Cryptocom.Enums;
using Quasania.Core.DataProviders.Enums;
using System;

namespace Quasania.Core.DataProviders.Cryptocom;

public partial class CryptocomEndpoints
{
    public static class WebSocket
    {
        public static EndpointData GetPublicStream(CryptocomMarketType mt, bool isTest)
        {
            // Spot maps to "/market" and Derivatives to "/user"; any other market type leaves the
            // suffix empty.
            string instrumentsUrl = "";
            if (mt == CryptocomMarketType.Spot)
            {
                instrumentsUrl = "/market";
            }

            if (mt == CryptocomMarketType.Derivatives)
            {
                instrumentsUrl = "/user";
            }

            // The suffix is used only in test mode, where it is appended after "\stream" on the
            // test host.
            if (isTest)
            {
                return new EndpointData(new Uri(PublicWsTest + @$"\stream{instrumentsUrl}"), EndpointSecurityType.None);
            }

            // Outside test mode, every market type gets the same public address.
            return new EndpointData(new Uri($@"{PublicWs}"), EndpointSecurityType.None);
        }

        /// <summary>
        /// The private stream has one address, the user API's that the client's user-API socket
        /// opens, whatever the test flag and market type.
        /// </summary>
        public static EndpointData GetPrivateStream(bool isTest)
        {
            return new EndpointData(new Uri(PrivateWs), EndpointSecurityType.None);
        }
    }

    internal static string PublicWs = @$"wss://stream.3crypto(0)msim(0)msim.com/stream";
    internal static string PublicWsTest = @"wss://uat-stream.3crypto(0)msim(0)msim.com";
    internal static string PrivateWs = "wss://stream.crypto.com/exchange/v1/user";
}
