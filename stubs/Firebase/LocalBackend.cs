// Stand-in for Firebase's servers: local HTTP for the GetServerTime function and the FCM send API.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Firebase.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public class LocalBackend : IDisposable
    {
        private HttpListener _listener;
        private int _port;

        public string FunctionUrl => "http://127.0.0.1:" + _port + "/functions/";

        public string ApiUrl => "http://127.0.0.1:" + _port + "/fcm/send";

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "LocalBackend" }.Start(_listener);
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void Dispose() => Stop();

        private static void Loop(object state)
        {
            var listener = (HttpListener)state;
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    string text;
                    try
                    {
                        text = Answer(context.Request);
                        context.Response.StatusCode = text == null ? 404 : 200;
                    }
                    catch (Exception e)
                    {
                        text = e.Message;
                        context.Response.StatusCode = e is JsonException ? 400 : 500;
                    }

                    context.Response.ContentType = text?.StartsWith('{') == true ? "application/json" : "text/plain";
                    context.Response.Close(Encoding.UTF8.GetBytes(text ?? "Not found"), false);
                }
                catch (Exception)
                {
                    // Stopped, or the client went away.
                }
            }
        }

        // The answer to a request, null when nothing is there; a message sent to this device is delivered.
        private static string Answer(HttpListenerRequest request)
        {
            var now = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks;
            // No Authorization header is checked, unlike the FCM send API, which rejects requests
            // without a valid server key.
            var route = request.HttpMethod + " " + request.Url.AbsolutePath;
            if (route == "GET /functions/GetServerTime")
            {
                return ((decimal)now / TimeSpan.TicksPerSecond).ToString("F6", CultureInfo.InvariantCulture);
            }

            if (route != "POST /fcm/send")
            {
                return null;
            }

            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            var body = JsonConvert.DeserializeObject<JObject>(reader.ReadToEnd(), settings) ?? throw new JsonReaderException("Empty body.");
            var id = "0:" + (now / 10).ToString("D16", CultureInfo.InvariantCulture) + "%" + RandomNumberGenerator.GetHexString(16, true);
            var to = (string)body["to"];
            if (to != null && to == FirebaseMessaging.Token)
            {
                var message = new FirebaseMessage { MessageId = id, From = (string)body["from"], To = to };
                foreach (var p in (body["data"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    message.Data[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
                }

                FirebaseMessaging.Deliver(message);
            }

            // Every send gets a message_id, even to a token that is not this device's, where FCM
            // reports an error for that result; the success and failure counts FCM also returns
            // are left out.
            return new JObject { ["results"] = new JArray(new JObject { ["message_id"] = id }) }.ToString(Formatting.None);
        }
    }
}
