/*
 * Creates a RaceVision settings database in a new temp folder, changes a service setting and a
 * timing column setting, then opens the same file again with a second DataManager. It checks that
 * both changes survive the second EnsureCreated and EnsureSettingsCreated, and that an untouched
 * setting keeps its seeded value.
 */
using System;
using System.IO;
using TorteRex.RaceVision.Model;
using TorteRex.RaceVision.Model.Enums;
using TorteRex.RaceVision.Model.Helpers;
using Xunit;

namespace TorteRex.Tests.RaceVision
{
    public class RaceVisionModelTests
    {
        [Fact]
        public void SettingsChangedByTheUserSurviveAnotherStart()
        {
            string directoryName = Path.Combine(Path.GetTempPath(), "rv-model-" + Guid.NewGuid().ToString("N"));

            try
            {
                // EnsureCreated returns true here for the new folder and again below for the file
                // that already exists.
                Assert.True(DatabaseHelper.EnsureCreated(directoryName, "RaceVision.db"));
                DataManager dataManager = new DataManager(directoryName, "RaceVision.db");
                Assert.False(dataManager.IsDatabaseVersionOutOfDate());
                Assert.True(DatabaseHelper.EnsureUpdated(dataManager));
                DatabaseHelper.EnsureSettingsCreated(dataManager);

                ServiceSetting serviceSetting = dataManager.GetServiceSetting();
                serviceSetting.IPAddress = "127.0.0.1";
                dataManager.UpdateServiceSetting(serviceSetting);
                TimingColumnSetting timingColumnSetting = dataManager.GetTimingColumnSetting();
                timingColumnSetting.SpeedVisible = true;
                dataManager.UpdateTimingColumnSetting(timingColumnSetting);
                // The pool is cleared before the second DataManager opens the file and before the
                // folder is deleted, so no pooled connection keeps it open.
                dataManager.ClearSqliteConnectionPool();

                // A second start opens the same file and seeds only what is missing.
                Assert.True(DatabaseHelper.EnsureCreated(directoryName, "RaceVision.db"));
                DataManager secondDataManager = new DataManager(directoryName, "RaceVision.db");
                DatabaseHelper.EnsureSettingsCreated(secondDataManager);

                Assert.Equal("127.0.0.1", secondDataManager.GetServiceSetting().IPAddress);
                Assert.True(secondDataManager.GetTimingColumnSetting().SpeedVisible);
                // The practice display mode was never changed, so Cards shows that the seeded
                // value is still there after the second seeding.
                Assert.Equal(PracticeDisplayMode.Cards, secondDataManager.GetPracticeSetting().PracticeDisplayMode);
                secondDataManager.ClearSqliteConnectionPool();
            }
            finally
            {
                // Recursive delete removes the Database file together with the folder.
                Directory.Delete(directoryName, true);
            }
        }
    }
}
