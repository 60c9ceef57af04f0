/*
 * Checks the terminal server client and the data server client against an HttpListener on a free
 * loopback port, with both static base addresses pointed at it. Each test starts Answer before
 * making a client call. Answer waits for the next request, records its method, path with query,
 * headers and body in a Received, and replies with the given status, content type and bytes; the
 * test then awaits it to check what the client sent. One Answer serves one request, so each client
 * call needs its own Answer started first. Because Session and the base addresses are shared, the
 * class runs in the "Settings database" collection, and Dispose closes the listener and clears
 * Session.ServerApiClient.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.DataServerApi;
using Quasania.Core.DataProviders.ServerApi;
using Quasania.Core.DataProviders.ServerApi.Models.Response;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using Quasania.DB.DAL;
using Quasania.Model.Model;

namespace Quasania.Tests
{
    /// <summary>
    /// The terminal server's and the data server's clients against a listener on 127.0.0.1 that
    /// both base addresses point at (Session and the addresses are shared, so the class runs with
    /// the other users of Session, one at a time).
    /// </summary>
    [Collection("Settings database")]
    public class ServerTests : IDisposable
    {
        private readonly HttpListener _listener;

        public ServerTests()
        {
            // Binding to port 0 makes the system pick a free port; the probe is stopped so that
            // the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener prefixes must end in a slash.
            var prefix = $"http://127.0.0.1:{port}/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            ServerEndpoints.BaseUrl = prefix;
            // The data server client's paths start under "api/" of the same listener.
            DataServerEndpoints.BaseUrl = prefix + "api/";
        }

        public void Dispose()
        {
            _listener.Close();
            // Undoes the ServerApiClient that the candles test installs on the shared Session.
            Session.Instance.ServerApiClient = null;
        }

        [Fact]
        public async Task SignIn_StoresTheTokenAndSessionFlagsWhichLaterCallsAndLogoutCarry()
        {
            var client = NewServerClient();
            // Answer is started before the call so that the listener is already waiting when the
            // request arrives.
            var serving = Answer(new { Status = "OK", Token = "token-1", IsSubscribe = true, IsAdmin = true, License = "pro" });
            Assert.True(await client.GetToken("anna", "secret", "machine-1"));
            var signIn = await serving;

            Assert.Equal("POST /api/Authorization/Token", signIn.Method + " " + signIn.Path);
            // Before sign-in the header carries the configured application key.
            Assert.Equal("Token app-key", signIn.Headers["LwtApiKey"]);
            var body = JObject.Parse(signIn.Body);
            Assert.Equal("anna", (string)body["login"]);
            Assert.Equal("secret", (string)body["password"]);
            Assert.Equal("machine-1", (string)body["machineId"]);
            // The body also carries the session's own guid.
            Assert.Equal(Session.Instance.SessionGuid, (string)body["sessionGuid"]);
            Assert.Equal("token-1", client.Token);
            Assert.True(Session.Instance.IsSubscribe);
            Assert.True(Session.Instance.IsAdmin);
            Assert.Equal("pro", Session.Instance.License);

            serving = Answer(new { Status = "OK" });
            // After sign-in the token from the answer replaces the application key in the header,
            // as the logout request shows.
            var logout = Assert.IsType<CommonResponse>(await client.Logout(Session.Instance.SessionGuid));
            var request = await serving;
            Assert.Equal("GET /api/Data/Logout?sessionGuid=" + Session.Instance.SessionGuid, request.Method + " " + request.Path);
            Assert.Equal("Token token-1", request.Headers["LwtApiKey"]);
            Assert.Equal("OK", logout.Status);
        }

        [Fact]
        public async Task SignIn_RefusedOrFailedGivesTheClientsFailureMessageAndNoToken()
        {
            var client = NewServerClient();
            // A refusal comes back with status 200 and a Reason, which the client copies to
            // Message, leaving Token null.
            var serving = Answer(new { Status = "ERROR", Reason = "Wrong login or password" });
            Assert.False(await client.GetToken("anna", "wrong", "machine-1"));
            await serving;
            Assert.Equal("Wrong login or password", client.Message);
            Assert.Null(client.Token);

            // An error status is read as an error body and thrown by the processor: the client
            // reports the server as unavailable.
            serving = Answer(new { Message = "Unauthorized" }, 401);
            Assert.False(await client.GetToken("anna", "wrong", "machine-1"));
            await serving;
            Assert.Equal("QUASANIA Server unavaiable", client.Message);
            Assert.Null(client.Token);
        }

        [Fact]
        public async Task VersionAndLicence_ComeBackAsAnsweredARefusedLicenceStaysRefused()
        {
            var client = NewServerClient();
            var serving = Answer(new { Status = "OK", Version = "2.1.0", Url = "http://127.0.0.1/setup.exe" });
            var version = Assert.IsType<VersionResponse>(await client.GetVersion());
            // Awaiting the served task gives the request the client made, checked here by its path
            // only.
            Assert.Equal("/api/Data/GetFabrikamVersion", (await serving).Path);
            Assert.Equal("2.1.0", version.Version);
            Assert.Equal("http://127.0.0.1/setup.exe", version.Url);

            serving = Answer(new { Status = "ERROR", Reason = "No licence" });
            // A refused licence comes back as a CommonResponse holding the server's status and
            // reason; it does not throw.
            var licence = Assert.IsType<CommonResponse>(await client.GetLicense("Quasania"));
            Assert.Equal("/api/Data/GetLicense?productGuid=Quasania", (await serving).Path);
            Assert.Equal("ERROR", licence.Status);
            Assert.Equal("No licence", licence.Reason);

            // No server: an empty answer and the client's message, never a licence.
            _listener.Stop();
            // With the listener stopped the call fails to connect, and the client returns an
            // EmptyResponse with a message of its own.
            Assert.IsType<EmptyResponse>(await client.GetLicense("Quasania"));
            Assert.Equal("Server unavailable", client.Message);
        }

        [Fact]
        public async Task SendOrder_ReachesTheServerWithTheOrdersValuesAndExchange()
        {
            // SendOrder needs the Session database and a configured connection whose Id matches
            // the order instrument's ConnectionId; the exchange sent is that connection's data
            // provider name.
            var folder = Path.Combine(Path.GetTempPath(), "quasania-server-" + Guid.NewGuid().ToString("N"));
            var factory = new DbContextFactory(Path.Combine(folder, "Quasania.db"));
            using (var context = factory.GetContext())
            {
                context.Database.Migrate();
            }
            Session.Instance.DbContextFactory = factory;
            var connection = Session.CreateConnection(new Connection
            {
                Id = 9001,
                Name = "Feed",
                DataProvider = new DataProvider { Code = "TestFeed", Name = "Test feed" },
                Options = new List<ConnectionOption>()
            });
            Session.Instance.ConfiguredConnections.Add(connection);
            try
            {
                var client = NewServerClient();
                // Setting the token directly skips the sign-in round trip.
                client.Token = "token-2";
                var order = new Order
                {
                    Guid = "local-1",
                    RealGuid = "exchange-9",
                    Name = "Entry",
                    Instrument = new Instrument { Symbol = "BTCUSDT", Type = "SPOT", ConnectionId = 9001 },
                    OrderType = OrderType.Limit,
                    OrderAction = OrderAction.Buy,
                    OrderState = OrderState.Working,
                    TimeInForce = TimeInForce.GTC,
                    Quantity = 2,
                    LimitPrice = 42000.5,
                    OrderInitDate = new DateTime(2024, 1, 2, 10, 0, 0, DateTimeKind.Utc)
                };

                var serving = Answer(new { Status = "OK" });
                var answer = Assert.IsType<SendOrderResponse>(await client.SendOrder(order));
                var request = await serving;

                Assert.Equal("OK", answer.Status);
                Assert.Equal("POST /api/Data/Order", request.Method + " " + request.Path);
                var body = JObject.Parse(request.Body);
                // RealGuid is sent as providerId and Guid as localId; the enum values are sent by
                // name.
                Assert.Equal("exchange-9", (string)body["providerId"]);
                Assert.Equal("local-1", (string)body["localId"]);
                Assert.Equal("Entry", (string)body["name"]);
                Assert.Equal("BTCUSDT", (string)body["symbol"]);
                Assert.Equal("SPOT", (string)body["type"]);
                Assert.Equal("Test feed", (string)body["exchange"]);
                Assert.Equal("Limit", (string)body["orderType"]);
                Assert.Equal("Buy", (string)body["orderAction"]);
                Assert.Equal("Working", (string)body["orderState"]);
                Assert.Equal("GTC", (string)body["timeInForce"]);
                Assert.Equal(2, (double)body["quantity"]);
                Assert.Equal(42000.5, (double)body["limitPrice"]);
                // The UTC time given to the order comes back unchanged from the body.
                Assert.Equal(order.OrderInitDate, (DateTime)body["initDate"]);
                // Unset values (no stop, no fill) are left out.
                Assert.Null(body["stopPrice"]);
                Assert.Null(body["fillDate"]);
            }
            finally
            {
                Session.Instance.ConfiguredConnections.Remove(connection);
                // Pooled SQLite connections are cleared so the temp database can be deleted.
                SqliteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task GetCandles_UnpacksTheServersDailyFilesWithTheSignedInToken()
        {
            // The data server client takes its bearer token from the ServerApiClient on Session,
            // which is why "token-7" appears in the Authorization header.
            Session.Instance.ServerApiClient = NewServerClient();
            Session.Instance.ServerApiClient.Token = "token-7";
            var client = new DataServerClient(new ClientConfiguration { ApiKey = "app-key" });
            var folder = Path.Combine(Path.GetTempPath(), "quasania-candles-" + Guid.NewGuid().ToString("N"));
            // Two daily files, keyed by file name, that Zip packs into the reply.
            var days = new Dictionary<string, string>
            {
                ["20240102.csv"] = "BTCUSDT;2024-01-02 10:00:00;42000;42100;41900;42050;12.5\n",
                ["20240101.csv"] = "BTCUSDT;2024-01-01 23:00:00;41000;41500;40900;42000;3\n"
            };
            try
            {
                var serving = Answer(200, "application/zip", Zip(days));
                // The last argument is the folder the archive is unpacked into.
                var answer = await client.GetCandles("Okx", null, "SPOT", "BTCUSDT", "1h", "2024-01-01", "2024-01-03", folder);
                var request = await serving;

                Assert.Equal("/api/Data/VallaNex/Candles?provider=Okx&type=SPOT&symbol=BTCUSDT&timeFrame=1h&dateStart=2024-01-01&dateEnd=2024-01-03", request.Path);
                Assert.Equal("Bearer token-7", request.Headers["Authorization"]);
                Assert.True(answer.Result);
                // MinDate and MaxDate hold the earlier and the later file name, not parsed dates.
                Assert.Equal("20240101.csv", answer.MinDate);
                Assert.Equal("20240102.csv", answer.MaxDate);
                foreach (var day in days)
                {
                    // Each unpacked file matches the text that was packed.
                    Assert.Equal(day.Value, File.ReadAllText(Path.Combine(folder, day.Key)));
                }

                // No candles in that range: the processor's not-found error.
                serving = Answer(new { Message = "No candles" }, 404);
                var error = await Assert.ThrowsAsync<QuasaniaBadRequestException>(() =>
                    client.GetCandles("Okx", null, "SPOT", "BTCUSDT", "1h", "2020-01-01", "2020-01-02", folder));
                await serving;
                // The 404 is turned into the processor's fixed message; the server's own Message
                // text is not used.
                Assert.Equal("Requested data was not found", error.Message);
            }
            finally
            {
                // The folder exists only if an answer was unpacked into it.
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        private static ServerClient NewServerClient()
        {
            // The application key set here is what the sign-in header carries.
            return new ServerClient(new ClientConfiguration { ApiKey = "app-key", UserName = string.Empty, Password = string.Empty });
        }

        private static byte[] Zip(Dictionary<string, string> files)
        {
            using var stream = new MemoryStream();
            // The archive is disposed before ToArray so that its directory is written into the
            // bytes; ToArray still works on a closed MemoryStream.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    // Each entry's writer is disposed before the next entry is created, since an
                    // archive being created allows only one open entry at a time.
                    using var writer = new StreamWriter(zip.CreateEntry(file.Key).Open());
                    writer.Write(file.Value);
                }
            }
            return stream.ToArray();
        }

        private Task<Received> Answer(object json, int status = 200)
        {
            // Serialises the object to JSON and sends it with the given status.
            return Answer(status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json)));
        }

        /// <summary>
        /// Answers the next request with the given reply and returns what it received; a request
        /// that does not come within ten seconds fails the test.
        /// </summary>
        private async Task<Received> Answer(int status, string contentType, byte[] reply)
        {
            // WaitAsync throws a TimeoutException if no request arrives within ten seconds, which
            // fails the awaiting test.
            var context = await _listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
            using var reader = new StreamReader(context.Request.InputStream);
            // The headers are copied into a new collection so that they can still be read after
            // the response is closed.
            var received = new Received(context.Request.HttpMethod, context.Request.Url.PathAndQuery,
                new NameValueCollection(context.Request.Headers), await reader.ReadToEndAsync());
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            await context.Response.OutputStream.WriteAsync(reply);
            // Closing the response sends it to the client.
            context.Response.Close();
            return received;
        }

        /// <summary>
        /// Holds one request as the listener received it, for the tests to assert on.
        /// </summary>
        private record Received(string Method, string Path, NameValueCollection Headers, string Body);
    }
}
