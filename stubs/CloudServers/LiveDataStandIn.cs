// Stand-in for the live-data (FenteTo) socket.io server that 017 BroadcastWorker feeds: a minimal
// socket.io v4 server (Engine.IO 4, WebSocket transport only) at /socket.io/ that answers the
// handshake, namespace connect and pings, and stores every event a client emits.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace TorteRex.Stubs.CloudServers
{
    public class LiveDataStandIn : StandInServer
    {
        private long _lastSid;

        /// <summary>Query strings of the connections opened, e.g. "userType=TorteRex".</summary>
        public ConcurrentQueue<string> Connections { get; } = new();
        /// <summary>Emitted events in arrival order: name and first argument (JSON text).</summary>
        public BlockingCollection<(string Event, JsonNode Data)> Received { get; } = new();

        protected override void Map(WebApplication app)
        {
            app.UseWebSockets();
            app.Use(async (HttpContext context, Func<Task> next) =>
            {
                if (!context.Request.Path.StartsWithSegments("/socket.io") || !context.WebSockets.IsWebSocketRequest)
                {
                    await next();
                    return;
                }

                Connections.Enqueue(context.Request.QueryString.Value?.TrimStart('?'));
                using WebSocket webSocket = await context.WebSockets.AcceptWebSocketAsync();
                string sid = Interlocked.Increment(ref _lastSid).ToString();
                // Only WebSocket is served, so no upgrades are listed; a socket.io v4 server also
                // serves HTTP long-polling, where its clients start by default.
                await Send(webSocket, "0{\"sid\":\"" + sid + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":20000,\"maxPayload\":1000000}");

                string packet;
                while ((packet = await Receive(webSocket)) != null)
                {
                    // This stub answers pings and never sends any; under Engine.IO 4 the server
                    // pings every pingInterval and drops clients that miss the pong.
                    if (packet == "2")
                    {
                        await Send(webSocket, "3");
                    }
                    else if (packet.StartsWith("40"))
                    {
                        // The namespace is ignored; socket.io echoes a custom one in this reply.
                        await Send(webSocket, "40{\"sid\":\"" + sid + "\"}");
                    }
                    else if (packet.StartsWith("42"))
                    {
                        JsonArray eventPacket = JsonNode.Parse(packet.Substring(2)) as JsonArray;
                        Received.Add(((string)eventPacket[0], eventPacket.Count > 1 ? eventPacket[1]?.DeepClone() : null));
                    }
                    else if (packet.StartsWith("41") || packet == "1")
                    {
                        break;
                    }
                }

                if (webSocket.State == WebSocketState.Open || webSocket.State == WebSocketState.CloseReceived)
                {
                    await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                }
            });
        }

        private static Task Send(WebSocket webSocket, string text)
        {
            return webSocket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        private static async Task<string> Receive(WebSocket webSocket)
        {
            byte[] buffer = new byte[8192];
            using MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result;
                try
                {
                    result = await webSocket.ReceiveAsync(buffer, CancellationToken.None);
                }
                catch (WebSocketException)
                {
                    return null;
                }
                if (result.MessageType == WebSocketMessageType.Close)
                    return null;
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                    return Encoding.UTF8.GetString(message.ToArray());
            }
        }
    }
}
