// Stand-in only (not the game's code): the game's server, as a plain local HttpListener on 127.0.0.1.
// It answers the server-setting request (a GET of StaticParam.ServerAPI) with the JSON ServerSetting
// reads: this machine's current time and plain default values (a test may set another). The gift-code
// post (StaticParam.GiftCodeAPI) is answered from the table GiftCodes.json beside this file: a listed
// code with its entry, once per device (the form's "device"; then Status -1), an unlisted one with
// Status 0. The trigger post (StaticParam.TriggerAPI) is accepted. Other paths answer 404.
using System;
using System.Collections.Generic;
using System.IO;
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

        // Paths of the gift-code and trigger posts under the base URL.
        public const string GiftCodePath = "giftcode";
        public const string TriggerPath = "trigger";

        // The codes each device has used, by device id.
        static readonly Dictionary<string, HashSet<string>> usedCodes = new Dictionary<string, HashSet<string>>();

        public static void Reset()
        {
            OfferedVersion = Version;
            ForceUpdate = false;
            Time = null;
            lock (usedCodes) usedCodes.Clear();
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
                string path = context.Request.Url.AbsolutePath, json;
                if (path == "/") json = SettingJson(Time ?? DateTime.Now);
                else if (path == "/" + GiftCodePath) json = GiftCodeJson(context.Request);
                else if (path == "/" + TriggerPath) json = "{}";
                else
                {
                    response.StatusCode = 404;
                    return;
                }
                var body = Encoding.UTF8.GetBytes(json);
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

        // The table's entry for the posted code (Status, Data as GiftCodeRewardData has them).
        static string GiftCodeJson(HttpListenerRequest request)
        {
            string form;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
            var fields = System.Web.HttpUtility.ParseQueryString(form);
            string code = fields["code"] ?? "", device = fields["device"] ?? "";
            var table = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "GiftCodes.json")));
            var entry = table[code];
            if (entry == null) return "{\"Status\":0}";
            lock (usedCodes)
            {
                if (!usedCodes.ContainsKey(device)) usedCodes[device] = new HashSet<string>();
                if (!usedCodes[device].Add(code)) return "{\"Status\":-1}";
            }
            return entry.ToString(Newtonsoft.Json.Formatting.None);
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
