// Stand-in for the TorteRex cloud REST API (POST {base}/{noun}/{verb}, JSON envelope
// {state, data, error}). It stores what is pushed (batch records with ids counted up, files, series,
// SMS, RVA publishes, status updates) and hands it back; sign-in, subscription and product-activation
// calls are always refused.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace TorteRex.Stubs.CloudServers
{
    public class CloudApiStandIn : StandInServer
    {
        public const string RefusedMessage = "Sign-in, subscriptions and product activation are not available on this server.";

        private static readonly string[] RefusedEndpoints = { "account/authenticate", "account/authenticateBasic", "account/validateAccountSubscriptionType", "account/productActivate" };

        private long _lastID;

        /// <summary>Every batch record stored, by record type ("Track", "Driver", ...), with the id it got.</summary>
        public ConcurrentDictionary<string, ConcurrentDictionary<long, JsonNode>> Records { get; } = new();
        public ConcurrentDictionary<string, string> Files { get; } = new();
        public ConcurrentQueue<JsonObject> Posts { get; } = new();
        public int SMSCredits { get; set; } = 100;
        public JsonObject CurrentVersion { get; set; } = new JsonObject { ["major"] = 1, ["minor"] = 0, ["build"] = 0, ["revision"] = 0, ["download_url"] = "" };

        protected override void Map(WebApplication app)
        {
            app.MapPost("/{noun}/{verb}", async (HttpContext context, string noun, string verb) =>
            {
                JsonObject body = await ReadBody(context);
                string endpoint = noun + "/" + verb;
                Posts.Enqueue(new JsonObject { ["endpoint"] = endpoint, ["body"] = body.DeepClone() });

                if (RefusedEndpoints.Contains(endpoint))
                {
                    await WriteJson(context, 403, Envelope(0, null, 403, RefusedMessage));
                    return;
                }

                JsonNode data;
                switch (endpoint)
                {
                    case "ping/get":
                    case "account/statusUpdate":
                    case "rva/publish":
                    case "cloud/pushGPSTrackerMap":
                    case "cloud/pushSeriesResults":
                        data = new JsonObject();
                        break;
                    case "cloud/batch":
                        data = new JsonObject { ["items"] = StoreBatch(body["items"] as JsonArray) };
                        break;
                    case "cloud/pushFileToS3":
                        Files[(string)body["file_name"] ?? string.Empty] = (string)body["file_contents"];
                        data = new JsonObject();
                        break;
                    case "cloud/pushSeries":
                        data = new JsonObject { ["gid"] = Store("Series", body["series"]) };
                        break;
                    case "torteRexVersion/getCurrent":
                        data = CurrentVersion.DeepClone();
                        break;
                    case "notification/getSMSCredits":
                        data = new JsonObject { ["credits"] = SMSCredits };
                        break;
                    case "notification/sendSMS":
                        if (SMSCredits <= 0)
                        {
                            await WriteJson(context, 200, Envelope(0, null, 402, "No SMS credits left."));
                            return;
                        }
                        SMSCredits -= 1;
                        data = new JsonObject { ["used_credits"] = 1, ["remaining_credits"] = SMSCredits };
                        break;
                    default:
                        await WriteJson(context, 404, Envelope(0, null, 404, "Unknown endpoint " + endpoint));
                        return;
                }

                await WriteJson(context, 200, Envelope(1, data, 0, null));
            });
        }

        private JsonArray StoreBatch(JsonArray items)
        {
            JsonArray results = new JsonArray();
            foreach (JsonNode item in items ?? new JsonArray())
            {
                string type = (string)item["type"];
                long gid = Store(type, item["data"]);
                results.Add(new JsonObject { ["sid"] = (long)item["sid"], ["state"] = 1, ["type"] = type, ["gid"] = gid });
            }
            return results;
        }

        /// <summary>A record that already carries its cloud id keeps it; a new one gets the next id.</summary>
        private long Store(string type, JsonNode record)
        {
            long? id = record?["id"]?.GetValueKind() == System.Text.Json.JsonValueKind.Number ? (long)record["id"] : null;
            long gid = id > 0 ? id.Value : Interlocked.Increment(ref _lastID);
            Records.GetOrAdd(type, _ => new ConcurrentDictionary<long, JsonNode>())[gid] = record?.DeepClone();
            return gid;
        }

        private static JsonObject Envelope(int state, JsonNode data, int code, string message)
        {
            return new JsonObject { ["state"] = state, ["data"] = data, ["error"] = message == null ? null : new JsonObject { ["code"] = code, ["message"] = message } };
        }
    }
}
