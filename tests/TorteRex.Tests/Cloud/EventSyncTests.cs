using System.Reflection;
using TorteRex.Cloud;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.Stubs.CloudServers;
using TorteRex.Tests.ScoringEngineRules;
using Xunit;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;

namespace TorteRex.Tests.Cloud
{
    /// <summary>
    /// An event as a new user makes it: two classes, each with its event class setting, four drivers
    /// (two a class) and a qualifying round, one heat a class. Its syncs go out through
    /// ScoringEngineGlobal's own worker launch and handlers against the stand-ins.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class EventSyncTests : ScoringEngineDatabaseFixture
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

        private readonly Event _event;
        private readonly List<EventRegistration> _registrations;
        private readonly List<Race> _races = new List<Race>();

        public EventSyncTests()
        {
            RaceClass buggy = this.CreateRaceClass("2WD Buggy");
            RaceClass truck = this.DataManager.CreateRaceClass(true, "Stadium Truck", "ST", "#00FF00", null, 12, null, null);
            (this._event, _) = this.CreateEventWithDrivers(buggy, "Ada", "Ben");
            foreach (string firstName in new[] { "Cal", "Dee" })
            {
                Driver driver = this.DataManager.CreateDriver(null, null, firstName, "Lane", null, firstName + " Lane", null, null, 0);
                this.DataManager.CreateEventRegistration(this._event.LID, truck.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, true, null, null, null, null,
                    false, false, false, null, null, null, null, null, "#000000", "#FFFFFF", null, null, null, null, null, null);
            }
            this._registrations = this.DataManager.GetEventRegistrationsForEvent(this._event.LID);

            // Qualifying: Ada 10 laps (3 laps best 61.2 s), Ben 10 (62.5), Cal 9 (66.0), Dee 9 (64.4).
            Round qualifying = this.DataManager.CreateRound(true, this._event.LID, RoundType.Qualifying, 1, 1, true);
            decimal[] top3 = { 61.2m, 62.5m, 66.0m, 64.4m };
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                int order = 1;
                foreach (RaceClass raceClass in new[] { buggy, truck })
                {
                    context.EventRaceClassSettings.Add(new EventRaceClassSetting { EventLID = this._event.LID, RaceClassLID = raceClass.LID, OrderNumber = order });
                    Race race = new Race { IsActive = true, IsComplete = true, RoundLID = qualifying.LID, RaceClassLID = raceClass.LID, OrderNumber = order, Name = "Heat " + order };
                    context.Races.Add(race);
                    context.SaveChanges();
                    this._races.Add(race);
                    int slot = 1;
                    foreach (EventRegistration registration in this._registrations.Where(x => x.RaceClassLID == raceClass.LID))
                    {
                        int i = this._registrations.IndexOf(registration);
                        context.RaceEntries.Add(new RaceEntry
                        {
                            RaceLID = race.LID, EventRegistrationLID = registration.LID, OrderNumber = slot, CarNumber = slot,
                            CompletedLaps = 10 - i / 2, CompletedTime = 200m + top3[i], FastestLap = top3[i] / 3, Top3Consecutive = top3[i],
                            FinalPositionOverall = slot, FinalPositionInClass = slot
                        });
                        slot++;
                    }
                    order++;
                }
                context.SaveChanges();
            }
        }

        private static void SetGlobal(string fieldName, object value)
        {
            typeof(ScoringEngineGlobal).GetField(fieldName, Private)!.SetValue(null, value);
        }

        [Fact]
        public async Task ResyncedEventReachesTheCloudWithEachRowOnce()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            CloudWorker worker = new CloudWorker(TorteRex.Cloud.Objects.Enums.SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 0) { CloudURI = server.BaseAddress };
            SetGlobal("_cloudWorker", worker);
            CloudHelper.ResyncEventItems(this.DataManager, this._event.LID);

            // StartBackgroundThreads at sync speed 10; a race start and stop toggle IsOffForRacing.
            typeof(ScoringEngineGlobal).GetMethod("LaunchCloudWorkerThread", Private)!.Invoke(null, new object[] { 10 });
            Task loop = (Task)typeof(ScoringEngineGlobal).GetField("_cloudWorkerTask", Private)!.GetValue(null)!;
            try
            {
                DateTime deadline = DateTime.UtcNow + Timeout;
                while (!server.Records.ContainsKey("Race") && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }
                worker.IsOffForRacing = true;
                worker.IsOffForRacing = false;
                while ((this.DataManager.GetCloudSyncsCount() > 0 || worker.CloudStatus != TorteRex.Cloud.Objects.Enums.CloudStatus.Completed) && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }

                Assert.Equal(0, this.DataManager.GetCloudSyncsCount());
                Assert.Single(server.Records["Track"]);
                Assert.Equal(2, server.Records["RaceClass"].Count);
                Assert.Equal(4, server.Records["Driver"].Count);
                Assert.Single(server.Records["Event"]);
                Assert.Single(server.Records["Round"]);
                Assert.Equal(2, server.Records["Race"].Count);
                Assert.Equal(2, server.Records["RaceResult"].Count);
                Assert.Single(server.Records["Lineup"]);
                Assert.Equal(2, server.Records["TopQualifyingList"].Single().Value["classes"]!.AsArray().Count);
                Assert.All(this.DataManager.GetRacesByRaceLIDList(this._races.Select(x => x.LID).ToList()), x => Assert.Contains(x.ID!.Value, server.Records["Race"].Keys));
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
            }
        }
    }
}
