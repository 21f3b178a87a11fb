/*
 * Tests CloudWorker against CloudApiStandIn, which keeps posted records by type and cloud id. The
 * batch test plays the host's side of the handshake: the worker raises RequestBatch, the handler
 * answers through SupplyBatch, and on BatchComplete the handler takes the results and calls
 * SignalBatchCompleteProcessingDone. The test then checks that the rows come back with their sids
 * and with consecutive cloud ids. The other tests make single calls on the test thread: a track
 * record sync that keeps a known id, a refused sign-in, a sign-in to an address with nothing
 * listening, and an update check.
 */
using System.Collections.Concurrent;
using TorteRex.Cloud;
using TorteRex.Cloud.Objects.Enums;
using TorteRex.Cloud.Objects.EventArguments;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.Cloud.Objects.Methods.AccountAuthenticate;
using TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;
using TorteRex.Stubs.CloudServers;
using Xunit;

namespace TorteRex.Tests.Cloud
{
    public class CloudWorkerTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        [Fact]
        public async Task BatchSync_SendsRows_AndStandInStoresThemWithCountedIds()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            CloudWorker worker = new CloudWorker(SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000);
            worker.CloudURI = server.BaseAddress;
            worker.SyncSpeed = 5;

            // Answered the way ScoringEngineGlobal does: the queued rows until a completed batch clears them.
            bool isCompleted = false;
            // The answer is supplied from a pool task rather than from inside the RequestBatch
            // handler itself.
            worker.RequestBatch += (sender, e) => Task.Run(() =>
            {
                // Volatile.Read pairs with the Volatile.Write in BatchComplete, which runs on
                // another thread, so a request made after the first completion sees the flag and
                // gets an empty list.
                List<CloudBatchRequestItem> items = !Volatile.Read(ref isCompleted)
                    ? new List<CloudBatchRequestItem>
                    {
                        new CloudBatchRequestItem { sid = 11, type = "Track", data = new Track { name = "Oval", is_active = 1 } },
                        new CloudBatchRequestItem { sid = 12, type = "Track", data = new Track { name = "Infield", is_active = 1 } },
                    }
                    : new List<CloudBatchRequestItem>();
                worker.SupplyBatch(items.Count, items, string.Empty);
            });
            // Lets the test thread wait, with a timeout, for the first completed batch.
            BlockingCollection<List<CloudBatchResponseDataItem>> completed = new();
            worker.BatchComplete += (sender, e) =>
            {
                // The flag is set before the results are handed over, so every later request is
                // answered with no rows and nothing is sent twice.
                Volatile.Write(ref isCompleted, true);
                completed.Add(((CloudBatchCompleteEventArgs)e).CloudBatchResponseDataItems);
                // Hands control back to the worker once the results are taken.
                worker.SignalBatchCompleteProcessingDone();
            };

            Task loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            try
            {
                Assert.True(completed.TryTake(out List<CloudBatchResponseDataItem> results, Timeout));

                // The results keep the order of the supplied rows, sid 11 then sid 12, and each
                // has state 1.
                Assert.Equal(new long[] { 11, 12 }, results.Select(x => x.sid));
                Assert.All(results, x => Assert.Equal(1, x.state));
                Assert.Equal(results[0].gid + 1, results[1].gid);
                Assert.Equal("Oval", (string)server.Records["Track"][results[0].gid]["name"]);
                Assert.Equal("Infield", (string)server.Records["Track"][results[1].gid]["name"]);
                // A successful batch also marks the API as verified.
                Assert.True(worker.IsAPIVerified);
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
            }
        }

        [Fact]
        public void ForceTrackRecordSync_KeepsTheCloudIdOfAKnownRecord()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            // The worker is not started; ForceTrackRecordSync returns the cloud id once its
            // request is done.
            CloudWorker worker = new CloudWorker("TorteRex RaceVision", 300000, 0) { CloudURI = server.BaseAddress };

            long? newID = worker.ForceTrackRecordSync(new Track { name = "New" });
            long? knownID = worker.ForceTrackRecordSync(new Track { id = 500, name = "Renamed" });

            Assert.NotNull(newID);
            Assert.Equal(500, knownID);
            Assert.Equal("Renamed", (string)server.Records["Track"][500]["name"]);
        }

        [Fact]
        public void AccountSignIn_IsRefused_WithTheServersMessage()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            CloudWorker worker = new CloudWorker(SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000) { CloudURI = server.BaseAddress };

            CloudResponse<AccountAuthenticateResponse> response = worker.SendAccountAuthenticateRequest(new AccountAuthenticateRequest { username = "track", password = "secret", product = "TorteRex SE" });

            // LaunchWindowViewModel shows error.message when state is not 1.
            Assert.NotNull(response);
            // A refusal is an answer with a state other than 1 and no data, not a null; null is
            // kept for a server that does not answer, as the next test shows.
            Assert.NotEqual(1, response.state);
            Assert.Equal(CloudApiStandIn.RefusedMessage, response.error.message);
            Assert.Null(response.data);
        }

        [Fact]
        public void ServerDown_ReturnsNoResponse_AndSetsTheErrorStatus()
        {
            // Started and then disposed, to get an address with nothing listening.
            CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            string address = server.BaseAddress;
            server.Dispose();
            CloudWorker worker = new CloudWorker(SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000) { CloudURI = address };
            // Interlocked keeps the count correct whichever thread raises StatusChanged.
            int statusChanges = 0;
            worker.StatusChanged += (sender, e) => Interlocked.Increment(ref statusChanges);

            CloudResponse<AccountAuthenticateResponse> response = worker.SendAccountAuthenticateRequest(new AccountAuthenticateRequest { username = "track", password = "secret" });

            // LaunchWindowViewModel: a null response means "No valid login response was returned".
            Assert.Null(response);
            Assert.Equal(CloudStatus.Error, worker.CloudStatus);
            Assert.Contains("Unable to reach the TorteRex cloud", worker.ErrorMessage);
            // One failed request raises StatusChanged exactly once.
            Assert.Equal(1, statusChanges);
        }

        [Fact]
        public void RequestUpdateCheck_ReportsTheCurrentVersion()
        {
            using CloudApiStandIn server = new CloudApiStandIn();
            server.Start();
            server.CurrentVersion["major"] = 3;
            server.CurrentVersion["download_url"] = "http://127.0.0.1/setup.exe";
            CloudWorker worker = new CloudWorker("TorteRex RaceVision", 300000, 0) { CloudURI = server.BaseAddress };
            BlockingCollection<VersionCheckEventArgs> received = new();
            worker.VersionCheckReceived += (sender, e) => received.Add((VersionCheckEventArgs)e);

            // The answer comes through VersionCheckReceived, which is waited for with a timeout
            // rather than expected before this call returns.
            worker.RequestUpdateCheck();

            Assert.True(received.TryTake(out VersionCheckEventArgs args, Timeout));
            Assert.Equal(3, args.TorteRexVersionGetCurrentResponse.major);
            Assert.Equal("http://127.0.0.1/setup.exe", args.TorteRexVersionGetCurrentResponse.download_url);
            // The check also records when it was made.
            Assert.NotNull(worker.LastVersionCheckDateTime);
        }
    }
}
