using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.DataServerApi;
using Quasania.Core.DataProviders.ServerApi;
using Quasania.Core.DataProviders.ServerApi.Models.Response;
using Quasania.Core.Helpers;
using Quasania.Core.UI.Windows;
using Quasania.Model.Model;

namespace Quasania
{
    /// <summary>
    /// The program's link to the terminal server and the data server: their addresses, sign-in
    /// (the stored user or the sign-in bar), the version and update check, the licence query,
    /// candle downloads and logout.
    /// </summary>
    public static class ServerSession
    {
        /// <summary>
        /// Sent as the client's API key until sign-in; the real application key is not known from
        /// the tree.
        /// </summary>
        private const string ApplicationKey = "Quasania";

        /// <summary>The product whose licence is asked for.</summary>
        private const string ProductCode = "Quasania";

        private static DataServerClient _dataServerClient;
        private static string _updateFile;

        public static bool IsSignedIn { get; private set; }

        /// <summary>
        /// The start argument "--server URL" points the terminal server's client at URL and the data
        /// server's at URL + "api/" (the stand-in serves both); without it the addresses in the code
        /// stay. Then makes the terminal server's client.
        /// </summary>
        public static void Configure(string[] args)
        {
            var index = Array.IndexOf(args, "--server");
            if (index >= 0 && index + 1 < args.Length)
            {
                var url = args[index + 1].TrimEnd('/') + "/";
                ServerEndpoints.BaseUrl = url;
                DataServerEndpoints.BaseUrl = url + "api/";
            }
            Session.Instance.ServerApiClient = new ServerClient(Configuration());
        }

        /// <summary>The user stored with Remember me, or null.</summary>
        public static User StoredUser()
        {
            using var context = Session.Instance.DbContextFactory.GetContext();
            return context.Users.FirstOrDefault(a => a.RememberMe);
        }

        /// <summary>
        /// Signs in; on success stores the user when asked, offers a newer version and asks for the
        /// licence. Returns the text for the sign-in bar.
        /// </summary>
        public static async Task<string> SignIn(string login, string password, bool rememberMe)
        {
            var client = Session.Instance.ServerApiClient;
            if (!await client.GetToken(login, password, SystemHelper.GetMachineID()))
            {
                LogController.Print("Sign-in failed: " + client.Message);
                return "Sign-in failed: " + client.Message;
            }
            IsSignedIn = true;
            LogController.Print("Signed in as " + login + ".");
            if (rememberMe)
            {
                StoreUser(login, password);
            }

            if (await client.GetVersion() is VersionResponse version && Version.TryParse(version.Version, out var serverVersion)
                && serverVersion > typeof(ServerSession).Assembly.GetName().Version)
            {
                if (CheckUpdaterWindow.Show($"Quasania {serverVersion} is available. Download it now?", DownloadUpdate, version.Url) && _updateFile != null)
                {
                    Process.Start(new ProcessStartInfo(_updateFile) { UseShellExecute = true });
                }
            }

            // Only the server's OK passes the licence check.
            var licence = await client.GetLicense(ProductCode) as CommonResponse;
            LogController.Print(licence?.Status == "OK"
                ? "Licence: granted."
                : "Licence: refused (" + (licence?.Reason ?? client.Message) + ").");
            return "Signed in as " + login + ".";
        }

        /// <summary>
        /// Downloads the candles of a series from the data server into the application data folder;
        /// returns the text for the panel.
        /// </summary>
        public static async Task<string> DownloadCandles(string provider, string type, string symbol, string timeFrame, string from, string to)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QUASANIA", "DataServer", symbol);
            _dataServerClient ??= new DataServerClient(Configuration());
            try
            {
                var answer = await _dataServerClient.GetCandles(provider, null, type, symbol, timeFrame, from, to, folder);
                return answer.Result
                    ? $"Saved {answer.MinDate} to {answer.MaxDate} in {folder}."
                    : "Download failed: " + answer.Error;
            }
            catch (QuasaniaException e)
            {
                return "Download failed: " + e.Message;
            }
        }

        /// <summary>Ends the server session when the program closes.</summary>
        public static void Logout()
        {
            if (IsSignedIn)
            {
                // On a pool thread: the client's awaits would otherwise wait for the closing UI thread.
                Task.Run(() => Session.Instance.ServerApiClient.Logout(Session.Instance.SessionGuid)).Wait(TimeSpan.FromSeconds(5));
            }
        }

        private static ClientConfiguration Configuration()
        {
            return new ClientConfiguration { ApiKey = ApplicationKey, UserName = string.Empty, Password = string.Empty, ServerName = "Quasania" };
        }

        private static void StoreUser(string login, string password)
        {
            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                var user = context.Users.FirstOrDefault() ?? context.Users.Add(new User()).Entity;
                user.Login = login;
                user.Password = password;
                user.RememberMe = true;
                context.SaveChanges();
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// The update offer's download (on a pool thread): saves the file, which is opened once the
        /// offer ends with the download (not after Cancel).
        /// </summary>
        private static void DownloadUpdate(string url)
        {
            try
            {
                using var http = new HttpClient();
                var file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
                File.WriteAllBytes(file, http.GetByteArrayAsync(url).GetAwaiter().GetResult());
                _updateFile = file;
            }
            catch (Exception e)
            {
                LogController.Print("The update could not be downloaded: " + e.Message);
            }
        }
    }
}
