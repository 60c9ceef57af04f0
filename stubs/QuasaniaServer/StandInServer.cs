// Stand-in for the terminal server and the data server (see Program.cs): answers each path that
// ServerEndpoints and DataServerEndpoints build, in the shapes of the clients' response models.
// No accounts: any login and password get a token; there is no subscription and no licence, so
// the licence query always refuses.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json;

namespace QuasaniaServer
{
    public class StandInServer
    {
        private readonly string _version;
        private readonly string _updateUrl;
        private readonly CandleFile _candles;

        /// <summary>The tokens given at sign-in and the login each belongs to.</summary>
        private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();

        public StandInServer(string version, string updateUrl, CandleFile candles)
        {
            _version = version;
            _updateUrl = updateUrl;
            _candles = candles;
        }

        public void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery}");
            try
            {
                switch (request.Url.AbsolutePath)
                {
                    case "/api/Authorization/Token":
                    case "/api/Authorization/VallaNex":
                        SignIn(context);
                        break;
                    case "/api/Data/GetFabrikamVersion":
                    case "/api/Data/GetFabrikamUpdaterVersion":
                    case "/api/Data/GetExtensionVersion":
                        Reply(context, 200, new { Status = "OK", Version = _version, Url = _updateUrl });
                        break;
                    case "/api/Data/GetLicense":
                        Reply(context, 200, new { Status = "ERROR", Reason = "No licence for product " + request.QueryString["productGuid"] });
                        break;
                    case "/api/Data/Authenticate":
                        Reply(context, 200, new { Status = TokenOf(request, "LwtApiKey", "Token ") != null ? "OK" : "ERROR" });
                        break;
                    case "/api/Data/Logout":
                        var token = TokenOf(request, "LwtApiKey", "Token ");
                        if (token != null)
                        {
                            _tokens.TryRemove(token, out _);
                        }
                        Reply(context, 200, new { Status = "OK" });
                        break;
                    case "/api/Data/Order":
                        Console.WriteLine("Order reported: " + ReadBody(request));
                        Reply(context, 200, new { Status = "OK" });
                        break;
                    case "/api/Data/VallaNex/Candles":
                        Candles(context);
                        break;
                    default:
                        Reply(context, 404, new { Message = "No such path: " + request.Url.AbsolutePath });
                        break;
                }
            }
            catch (Exception e)
            {
                Reply(context, 500, new { Message = e.Message });
            }
        }

        private void SignIn(HttpListenerContext context)
        {
            using var body = JsonDocument.Parse(ReadBody(context.Request));
            var login = body.RootElement.TryGetProperty("login", out var value) ? value.GetString() : null;
            var password = body.RootElement.TryGetProperty("password", out value) ? value.GetString() : null;
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                Reply(context, 200, new { Status = "ERROR", Reason = "Login and password are required" });
                return;
            }
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = login;
            Reply(context, 200, new { Status = "OK", Token = token, IsSubscribe = false, IsAdmin = false, License = (string)null });
        }

        /// <summary>
        /// The signed-in user's candles of the request's symbol and time range, as a zip with one
        /// CSV file a day (yyyyMMdd.csv, the rows as the file holds them).
        /// </summary>
        private void Candles(HttpListenerContext context)
        {
            if (TokenOf(context.Request, "Authorization", "Bearer ") == null)
            {
                Reply(context, 401, new { Message = "Sign in first" });
                return;
            }
            var query = context.Request.QueryString;
            var zip = _candles.Zip(query["symbol"], query["dateStart"], query["dateEnd"]);
            if (zip == null)
            {
                Reply(context, 404, new { Message = "No candles of " + query["symbol"] + " in that time range" });
                return;
            }
            context.Response.ContentType = "application/zip";
            context.Response.OutputStream.Write(zip);
            context.Response.Close();
        }

        /// <summary>A token this server gave, read from the header the client sends it in; else null.</summary>
        private string TokenOf(HttpListenerRequest request, string header, string prefix)
        {
            var value = request.Headers[header];
            var token = value != null && value.StartsWith(prefix) ? value.Substring(prefix.Length) : null;
            return token != null && _tokens.ContainsKey(token) ? token : null;
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        private static void Reply(HttpListenerContext context, int status, object answer)
        {
            var bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }
}
