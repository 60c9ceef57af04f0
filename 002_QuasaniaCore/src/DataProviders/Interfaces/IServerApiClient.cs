/*
 * Contract for a server-API client: it holds a token, server name, message and timestamp offset,
 * and its async calls cover tokens, versions, licensing, logout, authentication and orders, plus
 * Disconnect.
 */
using System;
using System.Threading.Tasks;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Interfaces
{
    public interface IServerApiClient
    {
        TimeSpan TimestampOffset { get; set; }

        string ServerName { get; set; }
        string Message { get; set; }
        string Token { get; set; }

        Task<IResponse> TestConnection(IRequest request);
        /// <summary>
        /// GetToken has two overloads, one with no arguments and one taking a user name, password
        /// and machine id, and both report only a bool.
        /// </summary>
        Task<bool> GetToken();
        Task<bool> GetToken(string userName, string password, string machineId);
        Task<IResponse> GetVersion();
        Task<IResponse> GetUpdaterVersion();
        Task<IResponse> GetExtensionVersion();
        Task<IResponse> GetLicense(string productCode);
        Task<IResponse> Logout(string sessionGuid);
        Task<IResponse> Authenticate();
        /// <summary>
        /// Takes the platform's own Order from Quasania.Core.Market, not an exchange-specific request.
        /// </summary>
        Task<IResponse> SendOrder(Order request);
        void Disconnect();
    }
}
