// Base of the in-process stand-in servers (cloud API, CalneVo web service, live-data socket.io):
// a Kestrel host on 127.0.0.1 with a free port; BaseAddress is what the worker's URI setting gets.
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TorteRex.Stubs.CloudServers
{
    public abstract class StandInServer : IDisposable
    {
        private WebApplication _app;

        public string BaseAddress { get; private set; }

        public void Start()
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, 0));
            builder.Logging.ClearProviders();
            _app = builder.Build();
            Map(_app);
            _app.StartAsync().GetAwaiter().GetResult();
            BaseAddress = _app.Urls.First().TrimEnd('/');
        }

        protected abstract void Map(WebApplication app);

        protected static async Task<JsonObject> ReadBody(HttpContext context)
        {
            using StreamReader reader = new StreamReader(context.Request.Body);
            string text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
        }

        protected static Task WriteJson(HttpContext context, int statusCode, JsonNode body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(body.ToJsonString());
        }

        public void Dispose()
        {
            if (_app != null)
            {
                _app.StopAsync().GetAwaiter().GetResult();
                _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
                _app = null;
            }
        }
    }
}
