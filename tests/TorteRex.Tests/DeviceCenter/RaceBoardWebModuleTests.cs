/*
 * Builds a SQLite scoring database in a fresh temp folder holding one active and one inactive
 * driver, starts the RaceBoard Web module on a free port, and checks over HTTP that the Index page
 * lists only the active driver and that gps.js carries the service address given to the worker.
 * The database is created and filled before the worker starts. The finally block clears SQLite's
 * pooled connections before it removes the folder.
 */
using System.Net;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;
using TorteRex.ScoringEngine.Model;
using Xunit;

namespace TorteRex.Tests.DeviceCenter
{
    /// <summary>
    /// One collection: the Service module's hub reaches its worker through a static (HubHelper),
    /// so two service modules may not run at once.
    /// </summary>
    [Collection("DeviceCenter")]
    public class RaceBoardWebModuleTests
    {
        [Fact]
        public void IndexPageListsActiveDriversOfDatabase()
        {
            // A GUID in the folder name gives each run its own database folder.
            string directoryName = Path.Combine(Path.GetTempPath(), "TorteRexRaceBoardWeb" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directoryName);
            try
            {
                // An empty file is written first; EnsureCreated below gives it the schema.
                File.WriteAllBytes(Path.Combine(directoryName, "Test.db"), new byte[0]);
                DataManager dataManager = new DataManager(directoryName, "Test.db");
                using (ScoringEngineDbContext dbContext = dataManager.CreateScoringEngineDBContext())
                {
                    dbContext.Database.EnsureCreated();
                }
                dataManager.CreateDriver(null, null, "Ada", "Lovelace", "", "", "", null, 0);
                // The returned driver is kept so it can be switched off below; the driver created
                // before it stays active.
                Driver retired = dataManager.CreateDriver(null, null, "Charles", "Babbage", "", "", "", null, 0);
                using (ScoringEngineDbContext dbContext = dataManager.CreateScoringEngineDBContext())
                {
                    // The driver comes from an earlier call, so Update attaches it to this new
                    // context and saves the changed IsActive.
                    retired.IsActive = false;
                    dbContext.Drivers.Update(retired);
                    dbContext.SaveChanges();
                }

                int port = RunningDeviceCenter.FreePort();
                using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
                RaceBoardWebModuleWorker raceBoardWebModuleWorker = new RaceBoardWebModuleWorker(deviceCenter.Manager, dataManager, "127.0.0.1", 54999);
                raceBoardWebModuleWorker.PortNumber = port;
                deviceCenter.Start(raceBoardWebModuleWorker);
                Assert.True(RunningDeviceCenter.WaitForListener(port));

                using HttpClient httpClient = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}"), Timeout = TimeSpan.FromSeconds(30) };
                HttpResponseMessage response = httpClient.GetAsync("/Index").Result;
                string page = response.Content.ReadAsStringAsync().Result;
                // The page body is the assertion message, so a failed status shows what the server
                // sent.
                Assert.True(response.StatusCode == HttpStatusCode.OK, page);
                Assert.Contains("<title>RaceBoard Web Home - TorteRex RaceBoard Web</title>", page);
                Assert.Contains("Ada Lovelace", page);
                Assert.DoesNotContain("Babbage", page);

                // The address and port given to the worker, 54999, are written into the served
                // script; nothing listens on that port in this test.
                Assert.Contains("ws://127.0.0.1:54999/InternalHub", httpClient.GetStringAsync("/js/gps.js").Result);
            }
            finally
            {
                // Pooled connections can keep the database file open, so they are cleared before
                // the folder is deleted; a delete that still fails with an IOException is ignored.
                Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
                try { Directory.Delete(directoryName, true); } catch (IOException) { }
            }
        }
    }
}
