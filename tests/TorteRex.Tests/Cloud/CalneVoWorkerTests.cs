/*
 * Exercises CalneVoWorker against an in-process CalneVoStandIn server. Each test starts the
 * server, registers chapter 7 under an API key, points CalneVoAPIURI at the server's BaseAddress
 * and sets APIKey. The race list and race view tests call the request methods directly. The batch
 * tests run worker.Start on a long-running task and answer RequestBatch by calling SupplyBatch
 * from another thread. They acknowledge BatchComplete with SignalBatchCompleteProcessingDone and
 * end with Shutdown followed by a wait on the loop task.
 */
using System.Collections.Concurrent;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.CalneVo.Objects.EventArguments;
using TorteRex.CalneVo.Objects.Methods.CalneVoBatch;
using TorteRex.CalneVo.Objects.Methods.Race.AssignSlot;
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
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
            // Race 3 belongs to chapter 8, so the chapter-7 key must not see it; the assertions
            // below expect only races 1 and 2, in that order.
            server.AddRace(3, "Other Chapter Race", 8, new DateTime(2026, 7, 1));
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;

            worker.APIKey = "key-7";
            RaceListResponse response = worker.SendRaceListRequest(new RaceListRequest { data = new RaceListRequestData() }, 1, 25);

            // Verification follows from setting APIKey to a key the server has in Chapters;
            // compare UnknownApiKey_IsNotVerified, where the key is absent.
            Assert.True(worker.IsAPIKeyVerified);
            Assert.True(response.status);
            Assert.Equal(new[] { "Spring Open", "Summer Cup" }, response.data.Select(x => x.name));
            Assert.All(response.data, x => Assert.Equal(7, x.chapterId));
        }

        [Fact]
        public void RaceView_ReadsARaceWithNoStartDate()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            server.AddRace(1, "Spring Open", 7, new DateTime(2026, 4, 1));
            // Races[1] holds the race's fields by name; nulling startDate checks that the view
            // response still reads with that field null.
            server.Races[1]["startDate"] = null;
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;

            worker.APIKey = "key-7";
            RaceViewResponse response = worker.SendRaceViewRequest(new RaceViewRequest(), 1);

            Assert.True(response.status);
            Assert.Equal("Spring Open", response.data.name);
        }

        [Fact]
        public void UnknownApiKey_IsNotVerified()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;

            // "key-8" is not a key in Chapters, so the server matches no chapter for it.
            worker.APIKey = "key-8";

            Assert.False(worker.IsAPIKeyVerified);
        }

        [Fact]
        public async Task BatchSync_PublishesAnAssignedSlot()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            CalneVoWorker worker = new CalneVoWorker();
            worker.CalneVoAPIURI = server.BaseAddress;
            worker.APIKey = "key-7";

            // Answered the way ScoringEngineGlobal does: the queued rows until a completed batch clears them.
            bool isCompleted = false;
            // The handler answers on a thread-pool task rather than inline, and reads isCompleted
            // with Volatile because the BatchComplete handler sets it from another thread. Before
            // the first completed batch it supplies one assign-slot item with LID 31; after that
            // it supplies an empty list.
            worker.RequestBatch += (sender, e) => Task.Run(() =>
            {
                List<CalneVoBatchRequestItem> items = !Volatile.Read(ref isCompleted)
                    ? new List<CalneVoBatchRequestItem>
                    {
                        new CalneVoBatchRequestItem
                        {
                            LID = 31,
                            CalneVoSyncType = CalneVoSyncType.AssignSlotAndScore,
                            parameters = new Dictionary<string, string> { { "id", "2" }, { "cycle", "1" }, { "heat", "3" }, { "slot", "4" } },
                            data = new AssignSlotRequest { data = new AssignSlotRequestData { pilotId = 900, totalLaps = 5, totalTime = 95.5 } },
                        },
                    }
                    : new List<CalneVoBatchRequestItem>();
                // Passing items.Count keeps the count argument equal to the list's length,
                // including 0 for an empty batch.
                worker.SupplyBatch(items.Count, items);
            });
            // A BlockingCollection lets the test thread wait, with a timeout, for results
            // delivered on another thread.
            BlockingCollection<List<CalneVoBatchResponseItem>> completed = new();
            worker.BatchComplete += (sender, e) =>
            {
                Volatile.Write(ref isCompleted, true);
                completed.Add(((CalneVoBatchCompleteEventArgs)e).CalneVoBatchResponseItems);
                // Acknowledges the batch to the worker only after the results have been recorded
                // for the test.
                worker.SignalBatchCompleteProcessingDone();
            };
            // IsOn is set before the loop starts, so syncing is enabled from the first pass.
            worker.IsOn = true;

            // Start is the worker's loop and is expected to return after Shutdown, hence a
            // LongRunning task that the finally block waits on.
            Task loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            try
            {
                Assert.True(completed.TryTake(out List<CalneVoBatchResponseItem> results, TimeSpan.FromSeconds(20)));

                CalneVoBatchResponseItem result = Assert.Single(results);
                Assert.Equal(31, result.LID);
                // If the item comes back as an error, its ErrorMessage becomes the failure text.
                Assert.False(result.IsError, result.ErrorMessage);
                System.Text.Json.Nodes.JsonObject slot = server.AssignedSlots.First();
                // The server stores the slot's id, cycle, heat and slot as strings, matching the
                // item's parameters dictionary, and the request body under "data".
                Assert.Equal(("2", "1", "3", "4"), ((string)slot["id"], (string)slot["cycle"], (string)slot["heat"], (string)slot["slot"]));
                Assert.Equal(900, (int)slot["data"]["pilotId"]);
            }
            finally
            {
                // Shutdown and the wait run even when an assertion fails, so the loop stops before
                // the using block disposes the server.
                worker.Shutdown();
                await loop.WaitAsync(TimeSpan.FromSeconds(20));
            }
        }

        [Fact]
        public async Task BatchSync_RestartedWorkerDoesNotSendThePreviousBatchAgain()
        {
            using CalneVoStandIn server = new CalneVoStandIn();
            server.Start();
            server.Chapters["key-7"] = (7, "Seven Hills FPV");
            CalneVoWorker worker = new CalneVoWorker { CalneVoAPIURI = server.BaseAddress };
            worker.APIKey = "key-7";

            // The host has one slot to send; every later request finds nothing left.
            int requestCount = 0;
            // Each call waits 100 ms. Only the call that takes requestCount to 1 gets the item;
            // every later call, including those after the restart, gets an empty list.
            worker.RequestBatch += (sender, e) => Task.Run(async () =>
            {
                await Task.Delay(100);
                List<CalneVoBatchRequestItem> items = Interlocked.Increment(ref requestCount) > 1 ? new List<CalneVoBatchRequestItem>() : new List<CalneVoBatchRequestItem>
                {
                    new CalneVoBatchRequestItem
                    {
                        LID = 31,
                        CalneVoSyncType = CalneVoSyncType.AssignSlotAndScore,
                        parameters = new Dictionary<string, string> { { "id", "2" }, { "cycle", "1" }, { "heat", "3" }, { "slot", "4" } },
                        data = new AssignSlotRequest { data = new AssignSlotRequestData { pilotId = 900, totalLaps = 5, totalTime = 95.5 } },
                    },
                };
                worker.SupplyBatch(items.Count, items);
            });
            // Semaphores count each event, so the test thread can await them with a timeout.
            SemaphoreSlim completed = new SemaphoreSlim(0);
            worker.BatchComplete += (sender, e) =>
            {
                worker.SignalBatchCompleteProcessingDone();
                completed.Release();
            };
            SemaphoreSlim offReported = new SemaphoreSlim(0);
            worker.SyncStatusChanged += (sender, e) =>
            {
                // Releases on every status change that leaves the worker Off, not only the first.
                if (worker.CalneVoStatus == CalneVoStatus.Off)
                    offReported.Release();
            };
            // IsOn is not set yet; the test waits until the running worker reports Off before
            // enabling syncing.
            Task loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            // Syncing is turned on while the worker runs; the slot is published, then the worker
            // pauses before its next request.
            Assert.True(await offReported.WaitAsync(TimeSpan.FromSeconds(20)));
            worker.IsOn = true;
            Assert.True(await completed.WaitAsync(TimeSpan.FromSeconds(20)));

            // As StopBackgroundThreads and StartBackgroundThreads do with the same worker.
            worker.Shutdown();
            // Waiting for the first loop to finish before starting the second keeps two Start
            // calls from running at once on the same worker.
            await loop.WaitAsync(TimeSpan.FromSeconds(20));
            loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            try
            {
                // Passes once the restarted worker has made a second batch request and is back to
                // Idle; requestCount above 1 proves a request happened after the first one.
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref requestCount) > 1 && worker.CalneVoStatus == CalneVoStatus.Idle, TimeSpan.FromSeconds(20)));
                // One assigned slot means nothing from the first batch was posted again after the
                // restart.
                Assert.Single(server.AssignedSlots);
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(TimeSpan.FromSeconds(20));
            }
        }
    }
}
