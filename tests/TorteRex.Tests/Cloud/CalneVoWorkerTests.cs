using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Win32;
using TorteRex.Stubs.CloudServers;
using Xunit;

namespace TorteRex.Tests.Cloud
{
    public class CalneVoWorkerTests
    {
        [Fact]
        public void RaceList_FetchesTheChaptersRacesFromTheService()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            server.AddRace(1, "Spring Open", 7, new DateTime(2026, 4, 1));
            server.AddRace(2, "Summer Cup", 7, new DateTime(2026, 7, 1));
            server.AddRace(3, "Other Chapter Race", 8, new DateTime(2026, 7, 1));
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;

            worker.APIKey = "key-7";
            RaceListResponse response = worker.SendRaceListRequest(new RaceListRequest { data = new RaceListRequestData() }, 1, 25);

            Assert.True(worker.IsAPIKeyVerified);
            Assert.True(response.status);
            Assert.Equal(new[] { "Spring Open", "Summer Cup" }, response.data.Select(x => x.name));
            Assert.All(response.data, x => Assert.Equal(7, x.chapterId));
        }

        [Fact]
        public void UnknownApiKey_IsNotVerified()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;

            worker.APIKey = "key-8";

            Assert.False(worker.IsAPIKeyVerified);
        }
    }
}
