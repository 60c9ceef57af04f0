// Stand-in for the terminal server and the data server that Quasania's ServerClient and
// DataServerClient call (the real servers cannot be had here). Written from those clients, the
// paths ServerEndpoints and DataServerEndpoints build and the response models they read; it
// answers both on one address: http://127.0.0.1:PORT/ is the terminal server's base and
// http://127.0.0.1:PORT/api/ the data server's.
//
//   dotnet run --project stubs/QuasaniaServer -- --port 5031 --version 1.0.0 --candles candles.csv
//
// --version is the version it answers, --candles the CSV file the candles are read from,
// --update-url (optional) the address its version answer names for the download.
using System.Net;

namespace QuasaniaServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }
            var port = options.TryGetValue("port", out var text) ? int.Parse(text) : 5031;
            var server = new StandInServer(
                options.GetValueOrDefault("version", "1.0.0"),
                options.GetValueOrDefault("update-url", string.Empty),
                new CandleFile(options.GetValueOrDefault("candles")));

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Quasania stand-in server on http://127.0.0.1:{port}/ (data server: http://127.0.0.1:{port}/api/)");
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => server.Answer(context));
            }
        }
    }
}
