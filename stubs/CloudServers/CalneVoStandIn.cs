// Stand-in for CalneVo's web service (POST {base}/{noun}/{verb}?query with a JSON body carrying
// apiKey/vendorKey; replies {status, statusDescription, data}). Chapters and races are the ones
// added to it; slot assignments and regional results posted to it are stored.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace TorteRex.Stubs.CloudServers
{
    public class CalneVoStandIn : StandInServer
    {
        /// <summary>apiKey to (chapterId, chapterName).</summary>
        public ConcurrentDictionary<string, (int ChapterId, string ChapterName)> Chapters { get; } = new();
        public ConcurrentDictionary<int, JsonObject> Races { get; } = new();
        public ConcurrentQueue<JsonObject> AssignedSlots { get; } = new();
        public ConcurrentQueue<JsonObject> RegionalResults { get; } = new();

        public void AddRace(int id, string name, int chapterId, DateTime startDate)
        {
            Races[id] = new JsonObject { ["id"] = id, ["name"] = name, ["chapterId"] = chapterId, ["startDate"] = startDate, ["status"] = "open" };
        }

        protected override void Map(WebApplication app)
        {
            app.MapPost("/{noun}/{verb}", async (HttpContext context, string noun, string verb) =>
            {
                JsonObject body = await ReadBody(context);
                IQueryCollection query = context.Request.Query;

                if (!Chapters.TryGetValue((string)body["apiKey"] ?? string.Empty, out var chapter))
                {
                    await WriteJson(context, 200, Reply(false, "Invalid API key.", null));
                    return;
                }

                switch (noun + "/" + verb)
                {
                    case "chapter/findChapterFromApiKey":
                        await WriteJson(context, 200, new JsonObject { ["status"] = true, ["chapterId"] = chapter.ChapterId, ["chapterName"] = chapter.ChapterName });
                        return;
                    case "race/list":
                        int? id = (int?)body["data"]?["id"];
                        string name = (string)body["data"]?["name"];
                        int page = int.TryParse(query["currentPage"], out int p) && p > 0 ? p : 1;
                        int pageSize = int.TryParse(query["pageSize"], out int s) && s > 0 ? s : 25;
                        JsonArray races = new JsonArray(Races.Values
                            .Where(r => (int)r["chapterId"] == chapter.ChapterId)
                            .Where(r => id == null || (int)r["id"] == id)
                            .Where(r => string.IsNullOrEmpty(name) || ((string)r["name"]).Contains(name, StringComparison.OrdinalIgnoreCase))
                            .OrderBy(r => (int)r["id"]).Skip((page - 1) * pageSize).Take(pageSize)
                            .Select(r => (JsonNode)r.DeepClone()).ToArray());
                        await WriteJson(context, 200, Reply(true, null, races));
                        return;
                    case "race/view":
                        if (!int.TryParse(query["id"], out int viewID) || !Races.TryGetValue(viewID, out JsonObject race) || (int)race["chapterId"] != chapter.ChapterId)
                        {
                            await WriteJson(context, 200, Reply(false, "Race not found.", null));
                            return;
                        }
                        await WriteJson(context, 200, Reply(true, null, race.DeepClone()));
                        return;
                    case "race/assignSlot":
                        AssignedSlots.Enqueue(new JsonObject { ["id"] = query["id"].ToString(), ["cycle"] = query["cycle"].ToString(), ["heat"] = query["heat"].ToString(), ["slot"] = query["slot"].ToString(), ["data"] = body["data"]?.DeepClone() });
                        await WriteJson(context, 200, Reply(true, null, new JsonObject { ["score"] = (int?)(double?)body["data"]?["score"] }));
                        return;
                    case "race/captureRegionalRaceResult":
                        RegionalResults.Enqueue(new JsonObject { ["id"] = query["id"].ToString(), ["data"] = body["data"]?.DeepClone() });
                        await WriteJson(context, 200, Reply(true, null, null));
                        return;
                    default:
                        await WriteJson(context, 404, Reply(false, "Unknown method " + noun + "/" + verb, null));
                        return;
                }
            });
        }

        private static JsonObject Reply(bool status, string statusDescription, JsonNode data)
        {
            return new JsonObject { ["status"] = status, ["statusDescription"] = statusDescription, ["data"] = data };
        }
    }
}
