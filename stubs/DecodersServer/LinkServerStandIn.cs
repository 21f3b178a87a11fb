// Stand-in for the MYLAPS X2 link server (X2 Link Manager) that 018 dials at ws://ip:23456. Each
// client gets a welcome with a fresh token and must authenticate with the user and
// sha256hex(sha256hex(password) + token); a wrong user or hash is answered authenticated:false and
// the client gets nothing else. Authenticated clients get the server ping, timestamp replies and
// the GPS, CAN and geotrigger messages a test gives, for the types they subscribed to.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TorteRex.Stubs.DecodersServer
{
    public sealed class LinkServerStandIn : IDisposable
    {
        #region Variables
        public const int Port = 23456;

        private readonly string _username;
        private readonly string _password;
        private readonly ConcurrentDictionary<int, Client> _clients = new ConcurrentDictionary<int, Client>();
        private readonly CancellationTokenSource _stopping = new CancellationTokenSource();
        private WebApplication _app;
        private int _lastClientID;
        private int _refusedLogins;
        #endregion

        #region Constructors
        public LinkServerStandIn(string username, string password, int port = Port)
        {
            this._username = username;
            this._password = password;

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            // Kestrel listens on the loopback address only, so only clients on the same machine
            // can connect, while the X2 link server is dialed at its network address.
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            builder.Logging.ClearProviders();
            this._app = builder.Build();
            this._app.UseWebSockets();
            this._app.Run(this.Serve);
            this._app.StartAsync().GetAwaiter().GetResult();
        }
        #endregion

        #region Properties
        public int RefusedLogins => this._refusedLogins;
        public int AuthenticatedClients => this._clients.Values.Count(x => x.IsAuthenticated);
        #endregion

        #region Public
        /// <summary>
        /// The hash a client must send: sha256hex(sha256hex(password) + token), lowercase hex.
        /// </summary>
        public static string ComputeHash(string password, string token)
        {
            string hashedPassword = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(hashedPassword + token)));
        }

        public bool WaitUntil(Func<LinkServerStandIn, bool> condition, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (!condition(this))
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                Thread.Sleep(20);
            }

            return true;
        }

        /// <summary>
        /// A GPS position of a RaceLink (transponder) heard by a BaseLink; time in microseconds UTC.
        /// </summary>
        public void SendGPS(int baseLinkID, int transponderID, long microsecondsUTC, double latitude, double longitude, int kph)
        {
            this.Broadcast("gps", new JsonObject()
            {
                ["clientid"] = baseLinkID,
                ["msg"] = 8,
                ["gps"] = new JsonObject() { ["time"] = microsecondsUTC, ["id"] = transponderID, ["lat"] = latitude, ["lon"] = longitude, ["kph"] = kph }
            });
        }

        public void SendCAN(int baseLinkID, int transponderID, long microsecondsUTC, int canID, int[] data)
        {
            this.Broadcast("can", new JsonObject()
            {
                ["clientid"] = baseLinkID,
                ["msg"] = 12,
                ["can"] = new JsonObject() { ["time"] = microsecondsUTC, ["id"] = transponderID, ["canid"] = canID, ["data"] = new JsonArray(data.Select(x => (JsonNode)x).ToArray()), ["rtr"] = false }
            });
        }

        /// <summary>
        /// A RaceLink crossing a geo-line.
        /// </summary>
        public void SendGeotrigger(int geolineID, int transponderID, long microsecondsUTC)
        {
            this.Broadcast("geotrigger", new JsonObject()
            {
                ["msg"] = 11,
                ["geotrigger"] = new JsonObject() { ["id"] = transponderID, ["geoline"] = geolineID, ["time"] = microsecondsUTC }
            });
        }

        public void Dispose()
        {
            this._stopping.Cancel();
            if (this._app != null)
            {
                this._app.StopAsync().GetAwaiter().GetResult();
                this._app.DisposeAsync().AsTask().GetAwaiter().GetResult();
                this._app = null;
            }
        }
        #endregion

        #region Private
        private async Task Serve(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }

            Client client = new Client()
            {
                ID = Interlocked.Increment(ref this._lastClientID),
                Token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16)),
                Socket = await context.WebSockets.AcceptWebSocketAsync()
            };
            this._clients[client.ID] = client;

            try
            {
                this.Send(client, new JsonObject()
                {
                    ["clientid"] = client.ID,
                    ["msg"] = 14,
                    ["welcome"] = new JsonObject() { ["clientid"] = client.ID, ["expirationdate"] = DateTime.UtcNow.AddYears(1).ToString("yyyy-MM-dd"), ["expirationdaysleft"] = 365, ["protocolversion"] = 1, ["token"] = client.Token }
                });

                byte[] buffer = new byte[32768];
                List<byte> message = new List<byte>();
                while (client.Socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = await client.Socket.ReceiveAsync(buffer, this._stopping.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    message.AddRange(buffer.Take(result.Count));
                    if (result.EndOfMessage)
                    {
                        this.OnMessage(client, JsonNode.Parse(Encoding.UTF8.GetString(message.ToArray())) as JsonObject);
                        message.Clear();
                    }
                }
            }
            catch (Exception ex) when (ex is WebSocketException || ex is OperationCanceledException)
            {
            }
            finally
            {
                this._clients.TryRemove(client.ID, out _);
            }
        }

        private void OnMessage(Client client, JsonObject message)
        {
            if (message == null)
            {
                return;
            }

            if (message["authenticate"] is JsonObject authenticate)
            {
                string user = (string)authenticate["user"];
                string hash = (string)authenticate["hash"];
                client.IsAuthenticated = user == this._username && hash == ComputeHash(this._password, client.Token);
                if (!client.IsAuthenticated)
                {
                    Interlocked.Increment(ref this._refusedLogins);
                }

                this.Send(client, new JsonObject()
                {
                    ["clientid"] = client.ID,
                    ["msg"] = 22,
                    ["authenticate"] = new JsonObject() { ["admin"] = client.IsAuthenticated ? "true" : "false", ["authenticated"] = client.IsAuthenticated }
                });

                if (client.IsAuthenticated)
                {
                    this.Send(client, new JsonObject() { ["clientid"] = client.ID, ["msg"] = 37, ["server"] = "ping" });
                }
            }
            else if (message["subscribe"] is JsonArray subscribe)
            {
                foreach (JsonNode type in subscribe)
                {
                    client.Subscriptions[(string)type] = true;
                }
            }
            else if (message["timestamp"] != null && client.IsAuthenticated)
            {
                this.Send(client, new JsonObject()
                {
                    ["clientid"] = client.ID,
                    ["msg"] = 29,
                    ["timestamp"] = new JsonObject() { ["user"] = 0, ["time"] = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10 }
                });
            }
        }

        private void Broadcast(string type, JsonObject message)
        {
            foreach (Client client in this._clients.Values.Where(x => x.IsAuthenticated && x.Subscriptions.ContainsKey(type)))
            {
                this.Send(client, message);
            }
        }

        private void Send(Client client, JsonObject message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToJsonString());
            lock (client)
            {
                client.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        private sealed class Client
        {
            public int ID;
            public string Token;
            public WebSocket Socket;
            public volatile bool IsAuthenticated;
            public readonly ConcurrentDictionary<string, bool> Subscriptions = new ConcurrentDictionary<string, bool>();
        }
        #endregion
    }
}
