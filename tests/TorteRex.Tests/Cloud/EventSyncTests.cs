/*
 * Runs the Scoring Engine's cloud and CalneVo sync paths on a seeded event. The constructor writes
 * the event data to the fixture's database. The tests then swap ScoringEngineGlobal's private
 * static fields by reflection, launch its private worker threads the same way, and poll until the
 * queues drain. The first test checks that a resynced event arrives with one cloud record per row.
 * The CalneVo tests check how additional rounds are converted, how an existing driver is
 * registered into a new class, and which slots and regional results reach CalneVoStandIn. Every
 * replaced field is put back in finally, since the static fields outlive each test.
 */
using System.Reflection;
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Win32;
using TorteRex.Cloud;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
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
    /// ScoringEngineGlobal's own worker launches and handlers against the stand-ins.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class EventSyncTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Bounds each polling loop and each wait on a worker task.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Private static members of ScoringEngineGlobal are looked up by name; a renamed member
        /// gives null, and the ! lets that surface as a NullReferenceException at first use.
        /// </summary>
        private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

        private readonly Event _event;
        private readonly List<EventRegistration> _registrations;
        private readonly List<Race> _races = new List<Race>();

        public EventSyncTests()
        {
            RaceClass buggy = this.CreateRaceClass("2WD Buggy");
            RaceClass truck = this.DataManager.CreateRaceClass(true, "Stadium Truck", "ST", "#00FF00", null, 12, null, null);
            (this._event, _) = this.CreateEventWithDrivers(buggy, "Ada", "Ben");
            // Cal and Dee are registered in the truck class, so the index arithmetic below assumes
            // GetEventRegistrationsForEvent lists Ada, Ben, Cal, Dee in that order.
            foreach (string firstName in new[] { "Cal", "Dee" })
            {
                Driver driver = this.DataManager.CreateDriver(null, null, firstName, "Lane", null, firstName + " Lane", null, null, 0);
                this.DataManager.CreateEventRegistration(this._event.LID, truck.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, true, null, null, null, null,
                    false, false, false, null, null, null, null, null, "#000000", "#FFFFFF", null, null, null, null, null, null);
            }
            this._registrations = this.DataManager.GetEventRegistrationsForEvent(this._event.LID);

            // Qualifying: Ada 10 laps (3 laps best 61.2 s), Ben 10 (62.5), Cal 9 (66.0), Dee 9 (64.4).
            Round qualifying = this.DataManager.CreateRound(true, this._event.LID, RoundType.Qualifying, 1, 1, true);
            // Indexed by a registration's position in the whole list: 0 Ada, 1 Ben, 2 Cal, 3 Dee.
            decimal[] top3 = { 61.2m, 62.5m, 66.0m, 64.4m };
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // order numbers both the class setting and the heat: 1 for buggy and 2 for truck.
                int order = 1;
                foreach (RaceClass raceClass in new[] { buggy, truck })
                {
                    context.EventRaceClassSettings.Add(new EventRaceClassSetting { EventLID = this._event.LID, RaceClassLID = raceClass.LID, OrderNumber = order });
                    Race race = new Race { IsActive = true, IsComplete = true, RoundLID = qualifying.LID, RaceClassLID = raceClass.LID, OrderNumber = order, Name = "Heat " + order };
                    context.Races.Add(race);
                    // Saved before its entries are added, so the race has the LID that
                    // RaceEntry.RaceLID needs.
                    context.SaveChanges();
                    this._races.Add(race);
                    // slot restarts at 1 for each class and gives the order number, the car number
                    // and both final positions.
                    int slot = 1;
                    foreach (EventRegistration registration in this._registrations.Where(x => x.RaceClassLID == raceClass.LID))
                    {
                        // i is the index in the whole list, not within the class. For Cal, i = 2:
                        // CompletedLaps 10 - 2/2 = 9, CompletedTime 200 + 66.0 = 266.0, FastestLap
                        // 66.0 / 3 = 22.0.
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

        private readonly Dictionary<string, object> _replacedGlobals = new Dictionary<string, object>();

        /// <summary>Sets a field the way LoadApplication/LoadTorteRex set it; RestoreGlobals puts the old value back.</summary>
        private void SetGlobal(string fieldName, object value)
        {
            // Fails at GetValue if no private static field has this name.
            FieldInfo field = typeof(ScoringEngineGlobal).GetField(fieldName, Private)!;
            // TryAdd keeps only the first old value, so setting the same field twice still
            // restores the value from before the test.
            this._replacedGlobals.TryAdd(fieldName, field.GetValue(null));
            field.SetValue(null, value);
        }

        private void RestoreGlobals()
        {
            // Called in each test's finally, so the static fields go back even when an assertion
            // or the sync fails.
            foreach (KeyValuePair<string, object> replaced in this._replacedGlobals)
            {
                typeof(ScoringEngineGlobal).GetField(replaced.Key, Private)!.SetValue(null, replaced.Value);
            }
        }

        [Fact]
        public async Task ResyncedEventReachesTheCloudWithEachRowOnce()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            CloudWorker worker = new CloudWorker(TorteRex.Cloud.Objects.Enums.SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000) { CloudURI = server.BaseAddress };
            this.SetGlobal("_cloudWorker", worker);
            CloudHelper.ResyncEventItems(this.DataManager, this._event.LID);

            // StartBackgroundThreads at sync speed 10; a race start and stop toggle IsOffForRacing.
            typeof(ScoringEngineGlobal).GetMethod("LaunchCloudWorkerThread", Private)!.Invoke(null, new object[] { 10 });
            Task loop = (Task)typeof(ScoringEngineGlobal).GetField("_cloudWorkerTask", Private)!.GetValue(null)!;
            try
            {
                // One deadline covers both polling loops, so together they take at most Timeout.
                DateTime deadline = DateTime.UtcNow + Timeout;
                while (!server.Records.ContainsKey("Race") && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }
                worker.IsOffForRacing = true;
                worker.IsOffForRacing = false;
                // Then waits until the local sync queue is empty and the worker reports Completed.
                // Both loops end quietly at the deadline, and the asserts below show what is
                // missing.
                while ((this.DataManager.GetCloudSyncsCount() > 0 || worker.CloudStatus != TorteRex.Cloud.Objects.Enums.CloudStatus.Completed) && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }

                Assert.Equal(0, this.DataManager.GetCloudSyncsCount());
                // The counts follow the seeded data: 2 classes, 4 drivers, 1 qualifying round and
                // 2 heats, so a row sent twice would raise a count.
                Assert.Single(server.Records["Track"]);
                Assert.Equal(2, server.Records["RaceClass"].Count);
                Assert.Equal(4, server.Records["Driver"].Count);
                Assert.Single(server.Records["Event"]);
                Assert.Single(server.Records["Round"]);
                Assert.Equal(2, server.Records["Race"].Count);
                Assert.Equal(2, server.Records["RaceResult"].Count);
                Assert.Single(server.Records["Lineup"]);
                // The one top-qualifying list holds an entry for each of the two classes.
                Assert.Equal(2, server.Records["TopQualifyingList"].Single().Value["classes"]!.AsArray().Count);
                Assert.All(this.DataManager.GetRacesByRaceLIDList(this._races.Select(x => x.LID).ToList()), x => Assert.Contains(x.ID!.Value, server.Records["Race"].Keys));
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
                this.RestoreGlobals();
            }
        }

        [Fact]
        public void AdditionalRoundsWithAnEmptyHeatStillGiveTheirPilots()
        {
            // Heat 1 leaves entries unset; the conversion has to pass over it and still return
            // Heat 2's pilot.
            List<GetAdditionalRoundsResponseDataRound> rounds = new List<GetAdditionalRoundsResponseDataRound>
            {
                new GetAdditionalRoundsResponseDataRound
                {
                    heats = new List<GetAdditionalRoundsResponseDataRoundHeat>
                    {
                        new GetAdditionalRoundsResponseDataRoundHeat { name = "Heat 1" },
                        new GetAdditionalRoundsResponseDataRoundHeat { name = "Heat 2", entries = new List<GetAdditionalRoundsResponseDataRoundHeatEntry>
                        {
                            new GetAdditionalRoundsResponseDataRoundHeatEntry { pilotId = 600, userName = "Eve", firstName = "Eve", lastName = "Lane" }
                        } }
                    }
                }
            };

            Assert.Equal(new[] { "Eve" }, CalneVoHelper.ConvertGetAdditionalRoundsResponseDataRoundsToCalneVoDriverViewModels(null!, rounds).Select(x => x.NickName));
        }

        [Fact]
        public void AnExistingDriverWithoutAProfileIsRegisteredFromCalneVo()
        {
            // A third class, with no class setting in the event, is the target.
            RaceClass open = this.DataManager.CreateRaceClass(true, "Open", "OP", "#0000FF", null, 12, null, null);
            // The pilot's DriverLID is Ada's, who is already registered in the buggy class.
            CalneVoDriverViewModel pilot = new CalneVoDriverViewModel(null!, new GetAdditionalRoundsResponseDataRoundHeatEntry { pilotId = 500, userName = "Ada", firstName = "Ada", lastName = "Lane" })
            {
                DriverLID = this._registrations[0].DriverLID
            };

            CalneVoHelper.AddPilotsToCalneVoEvent(this._event, new List<CalneVoDriverViewModel> { pilot }, open);

            // The registration the helper reports through EventRegistrationLID must now be in
            // Open; Single fails if that id is not in the event.
            Assert.Equal(open.LID, this.DataManager.GetEventRegistrationsForEvent(this._event.LID).Single(x => x.LID == pilot.EventRegistrationLID).RaceClassLID);
        }

        [Fact]
        public async Task CalneVoRoundSlotsAndRankedRegionalResultsReachCalneVo()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");

            // The event as the cloud sync left it (cloud ids) and imported from CalneVo race 2; a
            // CalneVo round, typed as the import types it, whose one heat has all four pilots in
            // slots 1 to 4. The qualifying round's slots are deleted unsent.
            Round calneVoRound = this.DataManager.CreateRound(true, this._event.LID, CalneVoHelper.ConvertCalneVoRoundTypeToModelRoundType(2), 2, 1, true);
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                Event trackEvent = context.Events.Single(x => x.LID == this._event.LID);
                // Cloud ids as the sync would leave them: heats 701 and 702, event 900, the new
                // heat 700 and drivers 100 to 103. CalneVo pilots 500 to 503 follow registration
                // order, so Ada is 500 and Dee is 503.
                context.Races.Single(x => x.LID == this._races[0].LID).ID = 701;
                context.Races.Single(x => x.LID == this._races[1].LID).ID = 702;
                (trackEvent.ID, trackEvent.CalneVoRaceID, trackEvent.CalneVoRaceType, trackEvent.BestNumberOfQualifyingRounds) = (900, 2, CalneVoRaceType.Standard, 1);
                // The CalneVo heat takes the first registration's class, yet all four pilots are
                // entered in it below.
                Race heat = new Race { ID = 700, IsActive = true, IsComplete = true, RoundLID = calneVoRound.LID, RaceClassLID = this._registrations[0].RaceClassLID, OrderNumber = 1, Name = "Heat 1" };
                context.Races.Add(heat);
                context.SaveChanges();
                for (int i = 0; i < 4; i++)
                {
                    Driver driver = context.Drivers.Single(x => x.LID == this._registrations[i].DriverLID);
                    (driver.ID, driver.CalneVoPilotID) = (100 + i, 500 + i);
                    context.RaceEntries.Add(new RaceEntry { RaceLID = heat.LID, EventRegistrationLID = this._registrations[i].LID, OrderNumber = i + 1, CarNumber = i + 1, CompletedLaps = 5, CompletedTime = 100m + i });
                }
                context.SaveChanges();
            }

            // LoadTorteRex's account, plan and CalneVo setting, then the CalneVo screen's re-sync
            // and StartBackgroundThreads' CalneVo worker launch.
            this.SetGlobal("_account", this.DataManager.GetAccount(41));
            this.SetGlobal("_planType", PlanType.FPVBasic);
            CalneVoSetting calneVoSetting = this.DataManager.GetCalneVoSetting()!;
            (calneVoSetting.APIKey, calneVoSetting.IsIntegrationOn) = ("key-7", true);
            this.SetGlobal("_calneVoSetting", calneVoSetting);
            CalneVoWorker worker = new CalneVoWorker { CalneVoAPIURI = server.BaseAddress };
            this.SetGlobal("_calneVoWorker", worker);
            // Queues the event's CalneVo syncs, which the loop below waits to see drained.
            CalneVoHelper.QueueEventToCalneVo(this._event.LID);
            typeof(ScoringEngineGlobal).GetMethod("LaunchCalneVoWorkerThread", Private)!.Invoke(null, new object[] { 5 });
            Task loop = (Task)typeof(ScoringEngineGlobal).GetField("_calneVoWorkerTask", Private)!.GetValue(null)!;
            try
            {
                DateTime deadline = DateTime.UtcNow + Timeout;
                // There is no status check here: an empty queue is taken as done, and a queue
                // still full at the deadline shows up in the slot assertion.
                while (this.DataManager.GetCalneVoSyncsCount() > 0 && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }

                // Each slot is written as id/cycle/heat/slot:pilotId and the list is sorted, so
                // call order does not matter. Id 2 is the CalneVo race id set above, and slots 1
                // to 4 of heat 1, cycle 1 hold pilots 500 to 503.
                Assert.Equal(new[] { "2/1/1/1:500", "2/1/1/2:501", "2/1/1/3:502", "2/1/1/4:503" },
                    server.AssignedSlots.Select(x => $"{x["id"]}/{x["cycle"]}/{x["heat"]}/{x["slot"]}:{x["data"]!["pilotId"]}").OrderBy(x => x));

                // The results screen's Report Final Results to CalneVo.
                try
                {
                    // Runs on the test thread after the worker has drained the slot queue.
                    CalneVoHelper.ReportFinalResults(this._event.LID);
                }
                catch (FileNotFoundException)
                {
                    // Its closing message box needs WPF, which does not load here.
                }
            }
            finally
            {
                // The worker is shut down and the fields are restored whether or not the report
                // threw, before the regional result is read.
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
                this.RestoreGlobals();
            }

            // Per class by the fastest 3 consecutive laps: Ada 61.2, Ben 62.5; Dee 64.4, Cal 66.0.
            Assert.True(server.RegionalResults.TryDequeue(out var regionalResult));
            Assert.Equal("2", (string)regionalResult["id"]!);
            // Each entry reads orderNumber:pilotId:totalLaps:totalTime, with the place counted
            // within its class. Dee's 64.4 beats Cal's 66.0, so Dee (503) is 1 and Cal (502) is 2
            // in the truck class.
            Assert.Equal(new[] { "1:500:3:61.2", "2:501:3:62.5", "1:503:3:64.4", "2:502:3:66.0" },
                regionalResult["data"]!["results"]!.AsArray().Select(x => $"{x!["orderNumber"]}:{x["pilotId"]}:{x["totalLaps"]}:{x["totalTime"]}"));
        }
    }
}
