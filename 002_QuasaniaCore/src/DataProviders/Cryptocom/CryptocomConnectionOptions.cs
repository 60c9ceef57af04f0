/*
 * Holds the API key, the API secret and the connection type as connection options, each with a
 * display name, group and order. Both credentials are nullable and start as null.
 */
using System.ComponentModel.DataAnnotations;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Enums;

namespace Quasania.Core.DataProviders.Cryptocom
{
	public class CryptocomConnectionOptions : Common.ConnectionOptionsBase
	{
		private string? _apiKey = null;
		private string? _apiSecret = null;
		private ConnectionType _connectionType;

		[CustomConnectionOption]
		[Display(Name = "API Key", GroupName = "Credential", Order = 0)]
		public string? APIKey { get => _apiKey; set => _apiKey = value; }

		[CustomConnectionOption]
		[Display(Name = "API Secret", GroupName = "Credential", Order = 1)]
		public string? APISecret { get => _apiSecret; set => _apiSecret = value; }


		/// <summary>
		/// The private setter means outside code can change this value only through
		/// SetConnectionType.
		/// </summary>
		[CustomConnectionOption]
		[Display(Name = "Connection type", GroupName = "Connection", Order = 0)]
		public ConnectionType ConnectionType { get => _connectionType; private set => _connectionType = value; }

		public void SetConnectionType(ConnectionType connectionType)
		{
			ConnectionType = connectionType;
		}
	}
}
