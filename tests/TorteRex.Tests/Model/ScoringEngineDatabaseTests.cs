/*
 * Builds a fresh ScoringEngine database file in a per-test temporary folder and checks what
 * DataManager stores and reads back from it: events and registrations, version flags, upgrade
 * error reports, bulk deletes, cloud-sync queues and practice display settings. Each test starts
 * from CreateDatabaseAsLaunchWindowDoes, which creates the schema and seeds the account,
 * workstation and settings rows, then returns a DataManager opened anew on the file. Tests end
 * with ClearSqliteConnectionPool so pooled connections let go of the file, and Dispose clears
 * every pool and deletes the folder. The last test compares the EF model's create script with
 * Schema.sql in the model project and uses no database file.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using TorteRex.Logging;
using TorteRex.Logging.EventArguments;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.TimingEngine.Enums;
using Xunit;

namespace TorteRex.Tests.Model
{
    /// <summary>
    /// A new ScoringEngine database made as the launch window makes it: EnsureCreated in a folder,
    /// a DataManager on the file, the account and workstation rows, the settings, and the version
    /// checks that decide whether an upgrade runs.
    /// </summary>
    public sealed class ScoringEngineDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, and a new GUID per instance gives
        /// each test its own folder, so tests never share a database file.
        /// </summary>
        private readonly string _directoryName = Path.Combine(Path.GetTempPath(), "torterex-model-" + Guid.NewGuid().ToString("N"));
        private const string DATABASE_FILE_NAME = "tester-7.db";

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open; clearing every pool first
            // lets the recursive delete remove it.
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(this._directoryName))
            {
                Directory.Delete(this._directoryName, true);
            }
        }

        /// <summary>
        /// Follows the launch window's order: schema first, then the account and workstation rows,
        /// then the settings EnsureSettingsCreated writes through the first manager. That manager's
        /// pool is cleared before a second DataManager is returned, so each test reads the file as
        /// a later launch would.
        /// </summary>
        private DataManager CreateDatabaseAsLaunchWindowDoes()
        {
            // EnsureCreated's result is asserted so a failed schema creation stops the test here
            // rather than in a later query.
            Assert.True(DatabaseHelper.EnsureCreated(this._directoryName, DATABASE_FILE_NAME, SoftwareEdition.RC, false, DriverDisplayType.Driver));

            DataManager dataManager = new DataManager(this._directoryName, DATABASE_FILE_NAME);
            dataManager.CreateAccount(41, "tester", null, null, null, null, null, null, null, "KEY", null, null, null);
            dataManager.CreateWorkstation(7, "bench", "00-11-22-33-44-55");
            DatabaseHelper.EnsureSettingsCreated(dataManager, SoftwareEdition.RC, false, DriverDisplayType.Driver);
            dataManager.ClearSqliteConnectionPool();

            return new DataManager(this._directoryName, DATABASE_FILE_NAME);
        }

        [Fact]
        public void NewDatabaseKeepsAnEventWithTwoDriversInARaceClass()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            // A just-created database should need no upgrade and must not look newer than the
            // software.
            Assert.False(dataManager.IsDatabaseVersionNewerThanSoftware());
            Assert.False(dataManager.IsDatabaseVersionOutOfDate());
            Assert.NotNull(dataManager.GetGeneralSetting());
            Assert.NotNull(dataManager.GetDeviceCenterSetting());
            Assert.Single(dataManager.GetAccounts());

            Track track = dataManager.CreateTrack(true, "Home Raceway", "America/Chicago", null, new DateTime(2026, 1, 1), 400m);
            // Class categories come with the cloud's global tables, as CloudHelper.UpdateGlobalTables writes them.
            dataManager.CreateGlobalRaceClassCategory(12, true, "Off-Road", SoftwareEdition.RC, 1);
            // The 12 here is the category LID written on the line above, so the class refers to a
            // category that exists.
            RaceClass raceClass = dataManager.CreateRaceClass(true, "2WD Buggy", "2WD", "#FF0000", null, 12, null, null);
            Driver first = dataManager.CreateDriver(null, null, "Ada", "Lane", null, "Ada Lane", null, null, 0);
            Driver second = dataManager.CreateDriver(null, null, "Ben", "Mora", null, "Ben Mora", null, null, 0);
            // The event is tied to the track made above through track.LID and runs within one day.
            Event trackEvent = dataManager.CreateEvent(null, null, false, null, null, track.LID, "Club Night", new DateTime(2026, 5, 2, 9, 0, 0), new DateTime(2026, 5, 2, 18, 0, 0),
                EventType.QualifyToMain, MainSeedingType.Results, 2, 3, MainSeedingTieBreakerRule.NextBestResult, false, false, CombinedClassesTieBreakerRule.OffRoad,
                LetterDoubleMainResultTieBreakerRule.Olympic, LetterTripleMainResultTieBreakerRule.IFMARandROAR, BracketLastMainResultTieBreakerRule.SingleRace, false,
                OnlineRegistrationSyncType.PreRegistration, false, false, false, false, false, TransponderRentalDistributionType.PerRace, false, false, false, null);
            foreach (Driver driver in new[] { first, second })
            {
                // Both registrations use the same race class, which the Assert.All below relies
                // on.
                dataManager.CreateEventRegistration(trackEvent.LID, raceClass.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, true, null, null, null, null,
                    false, false, false, null, null, null, null, null, "#000000", "#FFFFFF", null, null, null, null, null, null);
            }
            // Releasing pooled connections before building a second DataManager makes the reads
            // below show that the rows reached the file and were not only held by the first
            // manager.
            dataManager.ClearSqliteConnectionPool();

            DataManager reopened = new DataManager(this._directoryName, DATABASE_FILE_NAME);
            Assert.Equal("Club Night", reopened.GetEvent(trackEvent.LID).Name);
            List<EventRegistration> registrations = reopened.GetEventRegistrationsForEvent(trackEvent.LID);
            Assert.Equal(2, registrations.Count);
            Assert.All(registrations, registration => Assert.Equal(raceClass.LID, registration.RaceClassLID));
            Assert.Equal("2WD Buggy", reopened.GetRaceClass(raceClass.LID).Name);
            // The drivers' first names are sorted before comparing, so the check does not depend
            // on the order GetDriversByEventRegistrationLIDList returns them in.
            Assert.Equal(new[] { "Ada", "Ben" }, reopened.GetDriversByEventRegistrationLIDList(registrations.Select(r => r.LID).ToList()).Select(d => d.FirstName).OrderBy(n => n));
            reopened.ClearSqliteConnectionPool();
        }

        /// <summary>
        /// The stored version is written straight into SystemVersion and both flags are read back;
        /// the first and last rows hold only while DataManager.DATABASE_VERSION is above 326 and
        /// below 328.
        /// </summary>
        [Theory]
        [InlineData(326, true, false)]
        [InlineData(DataManager.DATABASE_VERSION, false, false)]
        [InlineData(328, false, true)]
        public void VersionChecksCompareTheStoredVersionWithTheSoftware(long storedVersion, bool outOfDate, bool newerThanSoftware)
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            // storedVersion is a long, so the concatenation puts a plain number into the SQL text.
            dataManager.ExecuteSQLCommand("UPDATE [SystemVersion] SET [Database] = " + storedVersion + ";");

            // Reading the version back first shows the UPDATE took effect, so a wrong flag below
            // points at the comparison and not at the write.
            Assert.Equal(storedVersion, dataManager.GetSystemVersion().Database);
            Assert.Equal(outOfDate, dataManager.IsDatabaseVersionOutOfDate());
            Assert.Equal(newerThanSoftware, dataManager.IsDatabaseVersionNewerThanSoftware());
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void AFailedUpgradeStepReportsItsDatabase()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            List<string> reports = new List<string>();
            // Logger's send event is static and shared, so the handler keeps only messages with
            // this step's subject; the lock guards the list against adds from more than one
            // thread.
            EventHandler onSend = (sender, e) =>
            {
                if (e is LoggerSendRequestArguments arguments && arguments.Subject == "Upgrade Database Version 88 to Version 89 Error")
                {
                    lock (reports)
                    {
                        reports.Add(arguments.Message);
                    }
                }
            };
            Logger.LoggerSendRequest += onSend;
            try
            {
                // The step's script is not bundled, so the step fails and reports.
                Assert.False(DatabaseHelper.UpgradeDatabaseVersion88ToVersion89(dataManager));
                // Assert.Single fails if the step reports twice or not at all, and the report must
                // name the database file it was upgrading.
                Assert.Contains("Database File Name: " + DATABASE_FILE_NAME, Assert.Single(reports));
            }
            finally
            {
                // Unsubscribing in finally keeps the static event from holding this handler after
                // the test, even when an assertion above throws.
                Logger.LoggerSendRequest -= onSend;
                dataManager.ClearSqliteConnectionPool();
            }
        }

        [Fact]
        public void BulkDeleteRemovesOnlyTheRowsItNames()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            dataManager.CreateGlobalRaceClassCategory(12, true, "Off-Road", SoftwareEdition.RC, 1);
            RaceClass raceClass = dataManager.CreateRaceClass(true, "Stock Truck", "ST", "#00FF00", null, 12, null, null);
            Driver driver = dataManager.CreateDriver(null, null, "Cy", "Dorn", null, "Cy Dorn", null, null, 0);
            // Three transponders for one driver and class; only 1001 gets true for the fifth
            // argument.
            foreach (long transponderNumber in new long[] { 1001, 1002, 1003 })
            {
                dataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.Decoder, transponderNumber == 1001, transponderNumber, 0);
            }

            List<DriverRaceClassTransponder> all = dataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(driver.LID, raceClass.LID);
            // Every row except 1002 is passed, so a delete that removed too much leaves no row and
            // one that removed too little leaves more than one.
            dataManager.BulkDeleteDriverRaceClassTransponders(all.Where(t => t.TransponderNumber != 1002).ToList());

            DriverRaceClassTransponder left = Assert.Single(dataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(driver.LID, raceClass.LID));
            Assert.Equal(1002, left.TransponderNumber);
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void CloudSyncBatchesTakeParentsFirstAndOldestFirst()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            // Five sync rows of different types in this insert order: Event 1, Driver 7,
            // RaceResults 3, Track 2, Class 4.
            dataManager.CreateCloudSync(CloudSyncType.Event, 1);
            dataManager.CreateCloudSync(CloudSyncType.Driver, 7);
            dataManager.CreateCloudSync(CloudSyncType.RaceResults, 3);
            dataManager.CreateCloudSync(CloudSyncType.Track, 2);
            dataManager.CreateCloudSync(CloudSyncType.Class, 4);

            Assert.Equal(5, dataManager.GetCloudSyncsCount());
            // Tracks, classes and drivers share one queue that holds 7, 2 and 4 in insert order; a
            // top-N of 2 keeps 7 and 2 and cuts the class row, while the Event and RaceResults
            // rows land one each in the other two queues.
            Assert.Equal(new long[] { 7, 2 }, dataManager.GetCloudSyncsTracksRaceClassesDriversTopN(2).Select(c => c.RowLID));
            Assert.Equal(new long[] { 1 }, dataManager.GetCloudSyncsDecodersEventsTopN(10).Select(c => c.RowLID));
            Assert.Equal(new long[] { 3 }, dataManager.GetCloudSyncsLineupsRaceResultsLeaderboardsMultiMainResultsFinalResultsTopN(10).Select(c => c.RowLID));
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void NewRCDatabaseHasTimingColumnSettings()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            // The RC edition comes from the SoftwareEdition.RC passed to both EnsureCreated and
            // EnsureSettingsCreated during setup.
            Assert.NotNull(dataManager.GetTimingColumnSetting());
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void PracticeDisplayBoxesReadBackAsChosen()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            PracticeSetting practiceSetting = dataManager.GetPracticeSetting();
            practiceSetting.DisplayBox1Type = DisplayBoxType.Sector4;
            practiceSetting.DisplayBox2Type = DisplayBoxType.Top2Consecutive;
            dataManager.UpdatePracticeSetting(practiceSetting);

            // The second GetPracticeSetting call reads back the values UpdatePracticeSetting
            // wrote.
            PracticeSetting stored = dataManager.GetPracticeSetting();
            // Comparing the ToString results makes a mismatch show as enum names, not bare
            // numbers.
            Assert.Equal(new[] { "Sector4", "Top2Consecutive" }, new[] { stored.DisplayBox1Type.ToString(), stored.DisplayBox2Type.ToString() });
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void PracticeDisplayBoxesKeepSectorTenAndElevenApart()
        {
            DataManager dataManager = this.CreateDatabaseAsLaunchWindowDoes();
            PracticeSetting practiceSetting = dataManager.GetPracticeSetting();
            // Sector10 and Sector11 are neighbouring values, so the test fails if storing maps one
            // onto the other.
            practiceSetting.DisplayBox1Type = DisplayBoxType.Sector10;
            practiceSetting.DisplayBox2Type = DisplayBoxType.Sector11;
            dataManager.UpdatePracticeSetting(practiceSetting);

            PracticeSetting stored = dataManager.GetPracticeSetting();
            Assert.Equal(new[] { "Sector10", "Sector11" }, new[] { stored.DisplayBox1Type.ToString(), stored.DisplayBox2Type.ToString() });
            dataManager.ClearSqliteConnectionPool();
        }

        [Fact]
        public void TemplateSchemaIsTheModelsCreateScript()
        {
            // Five parent steps lead from the test output folder (bin, configuration and framework
            // folders under the test project) back to the repository root, where the model
            // project's Schema.sql lies.
            string schemaPath = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "033_TorteRexScoringEngineModel", "Database", "Schema.sql");
            // The script is generated through an in-memory connection, so the test folder's
            // database file plays no part here.
            DataManager dataManager = new DataManager(this._directoryName, DATABASE_FILE_NAME);
            using SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
            using ScoringEngineDbContext context = new ScoringEngineDbContext(dataManager, connection);

            string createScript = context.Database.GenerateCreateScript();

            // On a change of the model, Schema.sql is this script: copy it from the message.
            Assert.True(File.ReadAllText(schemaPath).ReplaceLineEndings() == createScript.ReplaceLineEndings(), "Schema.sql differs from the EF model's create script:\n" + createScript);
        }
    }
}
