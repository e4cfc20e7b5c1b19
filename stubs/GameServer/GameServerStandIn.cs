// Stand-in only (not the game's code): the game's server, as a plain local HttpListener on 127.0.0.1.
// It answers the server-setting request (a GET of StaticParam.ServerAPI) with the JSON ServerSetting
// reads: this machine's current time and plain default values (a test may set another). Other paths
// answer 404.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public static class GameServerStandIn
    {
        // The version the server offers: never newer than the game's, so no update is asked for.
        public const string Version = "1.0";
        public const string Message = "Welcome!";

        // Stand-in only, for tests: another answer (a newer version, a forced update, a server
        // time); Reset (Play.Boot calls it) goes back to the plain answer.
        public static string OfferedVersion = Version;
        public static bool ForceUpdate;
        public static DateTime? Time;

        public static void Reset()
        {
            OfferedVersion = Version;
            ForceUpdate = false;
            Time = null;
        }

        static HttpListener listener;
        static string baseUrl;

        // Starts the server once and returns its base URL, e.g. http://127.0.0.1:41234/; point
        // StaticParam.ServerAPI at it.
        public static string Start()
        {
            lock (typeof(GameServerStandIn))
            {
                if (listener != null) return baseUrl;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                baseUrl = "http://127.0.0.1:" + port + "/";
                listener = new HttpListener();
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                var running = listener;
                new Thread(() => Serve(running)) { IsBackground = true, Name = "GameServerStandIn" }.Start();
                return baseUrl;
            }
        }


        static void Serve(HttpListener running)
        {
            while (running.IsListening)
            {
                HttpListenerContext context;
                try { context = running.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                Answer(context);
            }
        }

        static void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                if (context.Request.Url.AbsolutePath != "/")
                {
                    response.StatusCode = 404;
                    return;
                }
                var body = Encoding.UTF8.GetBytes(SettingJson(Time ?? DateTime.Now));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (HttpListenerException)
            {
            }
            finally
            {
                try { response.Close(); } catch (HttpListenerException) { } catch (ObjectDisposedException) { }
            }
        }

        // Field names as ServerSetting has them (ShopSeting and Minimode spelled so); times in a
        // form DateTime.Parse reads in any culture.
        static string SettingJson(DateTime now)
        {
            const string format = "yyyy-MM-dd HH:mm:ss";
            string time = now.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
            string weekLater = now.AddDays(7).ToString(format, System.Globalization.CultureInfo.InvariantCulture);
            var json = new Newtonsoft.Json.Linq.JObject
            {
                ["Time"] = time,
                ["Version"] = OfferedVersion,
                ["ForceUpdate"] = ForceUpdate,
                ["Message"] = Message,
                ["AppAndroidID"] = "",
                ["AppIosID"] = "",
                ["ShopSeting"] = new Newtonsoft.Json.Linq.JObject
                {
                    ["GemSalePackOpenTime"] = time,
                    ["GemSalePackEndTime"] = weekLater,
                    ["LimitedPackOpenTime"] = time,
                    ["LimitedPackEndTime"] = weekLater,
                    ["PackTimeSetting"] = new Newtonsoft.Json.Linq.JArray()
                },
                ["Minimode"] = new Newtonsoft.Json.Linq.JObject
                {
                    ["Open"] = false,
                    ["OpenTime"] = time,
                    ["EndTime"] = weekLater
                }
            };
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
