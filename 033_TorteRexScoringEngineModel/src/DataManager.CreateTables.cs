using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.Logging;
using TorteRex.Reporting.Objects;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {

        /// <summary>
        /// Creates the account.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="address">The address.</param>
        /// <param name="city">The city.</param>
        /// <param name="stateID">The state ID.</param>
        /// <param name="zipCode">The zip code.</param>
        /// <param name="countryID">The country ID.</param>
        /// <param name="contactEmail">The contact email.</param>
        /// <param name="trackPortalWebAddress">The track portal web address.</param>
        /// <param name="registrationKey">The registration key.</param>
        /// <param name="fullPasswordHash">The full password hash.</param>
        /// <param name="logoLastUpdated">The logo last updated.</param>
        /// <param name="logo">The logo.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public Account CreateAccount(long ID, string name, string address, string city, long? stateID, string zipCode, long? countryID, string contactEmail, string trackPortalWebAddress, string registrationKey, string fullPasswordHash, DateTime? logoLastUpdated, byte[] logo = null, ScoringEngineDbContext? transactionDbContext = null)
        {
            // A state ID of 0 is stored as null, so 0 never reaches the database as a state
            // reference. Any other value, including a negative one, passes through unchanged. The
            // country ID gets no such mapping, so a country ID of 0 is stored as 0.
            if (stateID == 0) {
                stateID = null;
            }

            // The ID is taken from the caller rather than generated here, so the caller is
            // responsible for its uniqueness. Strings, the logo bytes and the timestamp are stored
            // as given, with no trimming or null checks.
            Account account = new Account() {
                ID = ID,
                Name = name,
                Address = address,
                City = city,
                StateID = stateID,
                ZipCode = zipCode,
                CountryID = countryID,
                ContactEmail = contactEmail,
                TrackPortalWebAddress = trackPortalWebAddress,
                RegistrationKey = registrationKey,
                FullPasswordHash = fullPasswordHash,
                LogoLastUpdated = logoLastUpdated,
                Logo = logo
            };

            // When the caller supplies a transaction context, the account is only added to it and
            // nothing is written here. The caller must call SaveChanges and commit on that
            // context, and any failure surfaces there rather than in this method. Until then,
            // database-generated values on the returned object are not filled in.
            if (transactionDbContext != null) {

                transactionDbContext.Accounts.Add(account);

            } else {

                // With no transaction context, a short-lived context is created, the account is
                // saved at once, and the context is disposed. The returned object is then no
                // longer tracked by any context. An exception from SaveChanges, such as a
                // duplicate ID, propagates to the caller and nothing is saved.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.Accounts.Add(account);
                    dbContext.SaveChanges();
                }
            }
            return account;
        }

        /// <summary>
        /// Creates the announcer setting.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <param name="volume">The volume.</param>
        /// <param name="voice">The voice.</param>
        /// <param name="rate">The rate.</param>
        /// <param name="isPracticeControlledPracticeChangesAnnounced">if set to <c>true</c> [is practice controlled practice changes announced].</param>
        /// <param name="isPracticeControlledPracticeMinutesRemainingAnnounced">if set to <c>true</c> [is practice controlled practice minutes remaining announced].</param>
        /// <param name="practiceControlledPracticeMinutesRemainingAnnouncedStartingAtMinute">The practice controlled practice minutes remaining announced at minute.</param>
        /// <param name="isPracticeControlledPracticeAnnounceFifteenSecondIntervals">if set to <c>true</c> [is practice controlled practice announce fifteen second intervals].</param>
        /// <param name="isPracticeDriverCheckInAnnounced">if set to <c>true</c> [is practice driver check in announced].</param>
        /// <param name="practiceDriverCheckInType">Type of the practice driver check in.</param>
        /// <param name="isPracticeDriverAnnouncedEachLap">if set to <c>true</c> [is practice driver announced each lap].</param>
        /// <param name="practiceDriverAnnouncedEachLapType">Type of the practice driver announced each lap.</param>
        /// <param name="isPracticePracticeTimesAnnounced">if set to <c>true</c> [is practice practice times announced].</param>
        /// <param name="isPracticeOnlyTenthOfSecondAnnounced">if set to <c>true</c> [is practice only tenth of second announced].</param>
        /// <param name="isPracticeAnnounceSpeedTrap">if set to <c>true</c> [is practice announce speed trap].</param>
        /// <param name="isPracticeAnnounceJokerLane">if set to <c>true</c> [is practice announce joker lane].</param>
        /// <param name="practiceJokerLaneAnnouncementType">Type of the practice joker lane announcement.</param>
        /// <param name="isPracticeDriverAnnouncedOnFinish">if set to <c>true</c> [is practice driver announced on finish].</param>
        /// <param name="practiceDriverAnnouncedOnFinishType">Type of the practice driver announced on finish.</param>
        /// <param name="isRaceInformationAnnounced">if set to <c>true</c> [is race information announced].</param>
        /// <param name="raceInformationAnnouncementType">Type of the race information announcement.</param>
        /// <param name="isRaceInformationRaceOrderAnnounced">if set to <c>true</c> [is race information race order announced].</param>
        /// <param name="raceInformationRaceOrderAnnouncedType">Type of the race information race order announced.</param>
        /// <param name="isRaceDriverCheckInAnnounced">if set to <c>true</c> [is race driver check in announced].</param>
        /// <param name="raceDriverCheckInType">Type of the race driver check in.</param>
        /// <param name="isRaceStartInitialCountdownTimeAnnounced">if set to <c>true</c> [is race start initial countdown time announced].</param>
        /// <param name="isRaceStartCountdownMinutesAnnounced">if set to <c>true</c> [is race start countdown minutes announced].</param>
        /// <param name="raceStartCountdownMinutesAnnouncedStart">The race start countdown minutes announced start.</param>
        /// <param name="isRaceStartCountdownAnnounceFifteenSecondIntervals">if set to <c>true</c> [is race start countdown announce fifteen second intervals].</param>
        /// <param name="isRaceStartCountdownSecondsAnnounced">if set to <c>true</c> [is race start countdown seconds announced].</param>
        /// <param name="raceStartCountdownSecondsAnnouncedStart">The race start countdown seconds announced start.</param>
        /// <param name="raceStartCountdownSecondsAnnouncedFinish">The race start countdown seconds announced finish.</param>
        /// <param name="isRaceStartCountdownAnnounceLessThanFiveSeconds">if set to <c>true</c> [is race start countdown announce less than five seconds].</param>
        /// <param name="isRaceUnknownTransponderAnnouncedEachLap">if set to <c>true</c> [is race unknown transponder announced each lap].</param>
        /// <param name="isRaceDriverAnnouncedEachLap">if set to <c>true</c> [is race driver announced each lap].</param>
        /// <param name="raceDriverAnnouncedEachLapType">Type of the race driver announced each lap.</param>
        /// <param name="isRaceDriverAnnouncedEachLapWhenLapInvalid">if set to <c>true</c> [is race driver announced each lap when lap invalid].</param>
        /// <param name="isRaceLapTimeAnnouncedEachLap">if set to <c>true</c> [is race lap time announced each lap].</param>
        /// <param name="raceLapTimeAnnouncedEachLapType">Type of the race lap time announced each lap.</param>
        /// <param name="isRaceDriverFinalLapsAnnounced">if set to <c>true</c> [is race driver final laps announced].</param>
        /// <param name="raceDriverFinalLapsAnnouncedStartingLap">The race driver final laps announced starting lap.</param>
        /// <param name="isRaceLapPositionAnnouncedEachLap">if set to <c>true</c> [is race lap position announced each lap].</param>
        /// <param name="isRaceAnnounceSpeedTrap">if set to <c>true</c> [is race announce speed trap].</param>
        /// <param name="isRaceAnnounceJokerLane">if set to <c>true</c> [is race announce joker lane].</param>
        /// <param name="raceJokerLaneAnnouncementType">Type of the race joker lane announcement.</param>
        /// <param name="isRaceTopDriversAnnounced">if set to <c>true</c> [is race top drivers announced].</param>
        /// <param name="raceTopDriversAnnouncedCount">The race top drivers announced count.</param>
        /// <param name="raceTopDriversAnnouncedType">Type of the race top drivers announced.</param>
        /// <param name="raceTopDriversAnnouncedIntervalSeconds">The race top drivers announced interval seconds.</param>
        /// <param name="isRaceTopDriversAnnouncedWithPace">if set to <c>true</c> [is race top drivers announced with pace].</param>
        /// <param name="isRaceTopDriversAnnouncedWithLapCount">if set to <c>true</c> [is race top drivers announced with lap count].</param>
        /// <param name="isRaceTopDriversAnnouncedWithLapsLeft">if set to <c>true</c> [is race top drivers announced with laps left].</param>
        /// <param name="isRaceLapTrafficAnnounced">if set to <c>true</c> [is race lap traffic announced].</param>
        /// <param name="raceLapTrafficAnnouncedType">Type of the race lap traffic announced.</param>
        /// <param name="isRaceOverallFinalLapsAnnounced">if set to <c>true</c> [is race overall final laps announced].</param>
        /// <param name="raceOverallFinalLapsAnnouncedStartingLap">The race overall final laps announced starting lap.</param>
        /// <param name="isRaceClockMinutesRemainingAnnounced">if set to <c>true</c> [is race clock minutes remaining announced].</param>
        /// <param name="raceClockMinutesRemainingAnnouncedStartingAtMinute">The race clock minutes remaining announced at minute.</param>
        /// <param name="isRaceClockAnnounceFifteenSecondIntervals">if set to <c>true</c> [is race clock announce fifteen second intervals].</param>
        /// <param name="isRaceFinishCountdownSecondsAnnounced">if set to <c>true</c> [is race finish countdown seconds announced].</param>
        /// <param name="raceFinishCountdownSecondsAnnouncedStart">The race finish countdown seconds announced start.</param>
        /// <param name="isRaceDriverAnnouncedOnFinish">if set to <c>true</c> [is race driver announced on finish].</param>
        /// <param name="raceDriverAnnouncedOnFinishType">Type of the race driver announced on finish.</param>
        /// <param name="isRaceFinishingTimesAnnounced">if set to <c>true</c> [is race finishing times announced].</param>
        /// <param name="isRaceDriversFinishedAnnounced">if set to <c>true</c> [is race drivers finished announced].</param>
        /// <param name="isRaceCompleteAnnounced">if set to <c>true</c> [is race complete announced].</param>
        /// <param name="isCustomAnnouncement1Announced">if set to <c>true</c> [is custom announcement1 announced].</param>
        /// <param name="customAnnouncement1">The custom announcement1.</param>
        /// <param name="isCustomAnnouncement2Announced">if set to <c>true</c> [is custom announcement2 announced].</param>
        /// <param name="customAnnouncement2">The custom announcement2.</param>
        /// <param name="isCustomAnnouncement3Announced">if set to <c>true</c> [is custom announcement3 announced].</param>
        /// <param name="customAnnouncement3">The custom announcement3.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public AnnouncerSetting CreateAnnouncerSetting(bool isEnabled, long volume, string voice, long rate, bool isPracticeControlledPracticeChangesAnnounced, bool isPracticeControlledPracticeMinutesRemainingAnnounced, long practiceControlledPracticeMinutesRemainingAnnouncedStartingAtMinute, bool isPracticeControlledPracticeAnnounceFifteenSecondIntervals, bool isPracticeDriverCheckInAnnounced, PracticeDriverCheckInType practiceDriverCheckInType, bool isPracticeDriverAnnouncedEachLap, PracticeDriverAnnouncedEachLapType practiceDriverAnnouncedEachLapType, bool isPracticePracticeTimesAnnounced, bool isPracticeOnlyTenthOfSecondAnnounced, bool isPracticeAnnounceSpeedTrap, bool isPracticeAnnounceJokerLane, JokerLaneAnnouncementType practiceJokerLaneAnnouncementType, bool isPracticeDriverAnnouncedOnFinish, long practiceDriverAnnouncedOnFinishTypeID, bool isRaceInformationAnnounced, RaceInformationAnnouncementType raceInformationAnnouncementType, bool isRaceInformationRaceOrderAnnounced, RaceInformationRaceOrderAnnouncedType raceInformationRaceOrderAnnouncedType, bool isRaceDriverCheckInAnnounced, RaceDriverCheckInType raceDriverCheckInType, bool isRaceStartInitialCountdownTimeAnnounced, bool isRaceStartCountdownMinutesAnnounced, long raceStartCountdownMinutesAnnouncedStart, bool isRaceStartCountdownAnnounceFifteenSecondIntervals, bool isRaceStartCountdownSecondsAnnounced, long raceStartCountdownSecondsAnnouncedStart, long raceStartCountdownSecondsAnnouncedFinish, bool isRaceStartCountdownAnnounceLessThanFiveSeconds, bool isRaceUnknownTransponderAnnouncedEachLap, bool isRaceDriverAnnouncedEachLap, long raceDriverAnnouncedEachLapTypeID, bool isRaceDriverAnnouncedEachLapWhenLapInvalid, bool isRaceLapTimeAnnouncedEachLap, long raceLapTimeAnnouncedEachLapTypeID, bool isRaceDriverFinalLapsAnnounced, long raceDriverFinalLapsAnnouncedStartingLap, bool isRaceLapPositionAnnouncedEachLap, bool isRaceAnnounceSpeedTrap, bool isRaceAnnounceJokerLane, JokerLaneAnnouncementType raceJokerLaneAnnouncementType, bool isRaceTopDriversAnnounced, long raceTopDriversAnnouncedCount, long raceTopDriversAnnouncedTypeID, long raceTopDriversAnnouncedIntervalSeconds, bool isRaceTopDriversAnnouncedWithPace, bool isRaceTopDriversAnnouncedWithLapCount, bool isRaceTopDriversAnnouncedWithLapsLeft, bool isRaceLapTrafficAnnounced, RaceLapTrafficAnnouncedType raceLapTrafficAnnouncedType, bool isRaceOverallFinalLapsAnnounced, long raceOverallFinalLapsAnnouncedStartingLap, bool isRaceClockMinutesRemainingAnnounced, long raceClockMinutesRemainingAnnouncedStartingAtMinute, bool isRaceClockAnnounceFifteenSecondIntervals, bool isRaceFinishCountdownSecondsAnnounced, long raceFinishCountdownSecondsAnnouncedStart, bool isRaceDriverAnnouncedOnFinish, long raceDriverAnnouncedOnFinishTypeID, bool isRaceFinishingTimesAnnounced, bool isRaceDriversFinishedAnnounced, bool isRaceCompleteAnnounced, bool isCustomAnnouncement1Announced, string customAnnouncement1, bool isCustomAnnouncement2Announced, string customAnnouncement2, bool isCustomAnnouncement3Announced, string customAnnouncement3, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Values are copied through without validation. Minute, second, lap and count settings
            // accept any long, including zero or negative values, and a start and finish pair is
            // not checked for order. Some announcement kinds arrive as enums, while others are raw
            // long type IDs that are not checked against any list.
            AnnouncerSetting announcerSetting = new AnnouncerSetting() {

                IsEnabled = isEnabled,
                Volume = volume,
                Voice = voice,
                Rate = rate,
                IsPracticeControlledPracticeChangesAnnounced = isPracticeControlledPracticeChangesAnnounced,
                IsPracticeControlledPracticeMinutesRemainingAnnounced = isPracticeControlledPracticeMinutesRemainingAnnounced,
                PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute = practiceControlledPracticeMinutesRemainingAnnouncedStartingAtMinute,
                IsPracticeControlledPracticeAnnounceFifteenSecondIntervals = isPracticeControlledPracticeAnnounceFifteenSecondIntervals,
                IsPracticeDriverCheckInAnnounced = isPracticeDriverCheckInAnnounced,
                PracticeDriverCheckInType = practiceDriverCheckInType,
                IsPracticeDriverAnnouncedEachLap = isPracticeDriverAnnouncedEachLap,
                PracticeDriverAnnouncedEachLapType = practiceDriverAnnouncedEachLapType,
                IsPracticePracticeTimesAnnounced = isPracticePracticeTimesAnnounced,
                IsPracticeOnlyTenthOfSecondAnnounced = isPracticeOnlyTenthOfSecondAnnounced,
                IsPracticeAnnounceSpeedTrap = isPracticeAnnounceSpeedTrap,
                IsPracticeAnnounceJokerLane = isPracticeAnnounceJokerLane,
                PracticeJokerLaneAnnouncementType = practiceJokerLaneAnnouncementType,
                IsPracticeDriverAnnouncedOnFinish = isPracticeDriverAnnouncedOnFinish,
                PracticeDriverAnnouncedOnFinishTypeID = practiceDriverAnnouncedOnFinishTypeID,
                IsRaceInformationAnnounced = isRaceInformationAnnounced,
                RaceInformationAnnouncementType = raceInformationAnnouncementType,
                IsRaceInformationRaceOrderAnnounced = isRaceInformationRaceOrderAnnounced,
                RaceInformationRaceOrderAnnouncedType = raceInformationRaceOrderAnnouncedType,
                IsRaceDriverCheckInAnnounced = isRaceDriverCheckInAnnounced,
                RaceDriverCheckInType = raceDriverCheckInType,
                IsRaceStartInitialCountdownTimeAnnounced = isRaceStartInitialCountdownTimeAnnounced,
                IsRaceStartCountdownMinutesAnnounced = isRaceStartCountdownMinutesAnnounced,
                RaceStartCountdownMinutesAnnouncedStart = raceStartCountdownMinutesAnnouncedStart,
                IsRaceStartCountdownAnnounceFifteenSecondIntervals = isRaceStartCountdownAnnounceFifteenSecondIntervals,
                IsRaceStartCountdownSecondsAnnounced = isRaceStartCountdownSecondsAnnounced,
                RaceStartCountdownSecondsAnnouncedStart = raceStartCountdownSecondsAnnouncedStart,
                RaceStartCountdownSecondsAnnouncedFinish = raceStartCountdownSecondsAnnouncedFinish,
                IsRaceStartCountdownAnnounceLessThanFiveSeconds = isRaceStartCountdownAnnounceLessThanFiveSeconds,
                IsRaceUnknownTransponderAnnouncedEachLap = isRaceUnknownTransponderAnnouncedEachLap,
                IsRaceDriverAnnouncedEachLap = isRaceDriverAnnouncedEachLap,
                RaceDriverAnnouncedEachLapTypeID = raceDriverAnnouncedEachLapTypeID,
                IsRaceDriverAnnouncedEachLapWhenLapInvalid = isRaceDriverAnnouncedEachLapWhenLapInvalid,
                IsRaceLapTimeAnnouncedEachLap = isRaceLapTimeAnnouncedEachLap,
                RaceLapTimeAnnouncedEachLapTypeID = raceLapTimeAnnouncedEachLapTypeID,
                IsRaceDriverFinalLapsAnnounced = isRaceDriverFinalLapsAnnounced,
                RaceDriverFinalLapsAnnouncedStartingLap = raceDriverFinalLapsAnnouncedStartingLap,
                IsRaceLapPositionAnnouncedEachLap = isRaceLapPositionAnnouncedEachLap,
                IsRaceAnnounceSpeedTrap = isRaceAnnounceSpeedTrap,
                IsRaceAnnounceJokerLane = isRaceAnnounceJokerLane,
                RaceJokerLaneAnnouncementType = raceJokerLaneAnnouncementType,
                IsRaceTopDriversAnnounced = isRaceTopDriversAnnounced,
                RaceTopDriversAnnouncedCount = raceTopDriversAnnouncedCount,
                RaceTopDriversAnnouncedTypeID = raceTopDriversAnnouncedTypeID,
                RaceTopDriversAnnouncedIntervalSeconds = raceTopDriversAnnouncedIntervalSeconds,
                IsRaceTopDriversAnnouncedWithPace = isRaceTopDriversAnnouncedWithPace,
                IsRaceTopDriversAnnouncedWithLapCount = isRaceTopDriversAnnouncedWithLapCount,
                IsRaceTopDriversAnnouncedWithLapsLeft = isRaceTopDriversAnnouncedWithLapsLeft,
                IsRaceLapTrafficAnnounced = isRaceLapTrafficAnnounced,
                RaceLapTrafficAnnouncedType = raceLapTrafficAnnouncedType,
                IsRaceOverallFinalLapsAnnounced = isRaceOverallFinalLapsAnnounced,
                RaceOverallFinalLapsAnnouncedStartingLap = raceOverallFinalLapsAnnouncedStartingLap,
                IsRaceClockMinutesRemainingAnnounced = isRaceClockMinutesRemainingAnnounced,
                RaceClockMinutesRemainingAnnouncedStartingAtMinute = raceClockMinutesRemainingAnnouncedStartingAtMinute,
                IsRaceClockAnnounceFifteenSecondIntervals = isRaceClockAnnounceFifteenSecondIntervals,
                IsRaceFinishCountdownSecondsAnnounced = isRaceFinishCountdownSecondsAnnounced,
                RaceFinishCountdownSecondsAnnouncedStart = raceFinishCountdownSecondsAnnouncedStart,
                IsRaceDriverAnnouncedOnFinish = isRaceDriverAnnouncedOnFinish,
                RaceDriverAnnouncedOnFinishTypeID = raceDriverAnnouncedOnFinishTypeID,
                IsRaceFinishingTimesAnnounced = isRaceFinishingTimesAnnounced,
                IsRaceDriversFinishedAnnounced = isRaceDriversFinishedAnnounced,
                IsRaceCompleteAnnounced = isRaceCompleteAnnounced,
                IsCustomAnnouncement1Announced = isCustomAnnouncement1Announced,
                CustomAnnouncement1 = customAnnouncement1,
                IsCustomAnnouncement2Announced = isCustomAnnouncement2Announced,
                CustomAnnouncement2 = customAnnouncement2,
                IsCustomAnnouncement3Announced = isCustomAnnouncement3Announced,
                CustomAnnouncement3 = customAnnouncement3
            };

            // Inside a caller's transaction the setting is only added to that context. It is
            // written when the caller calls SaveChanges and commits, so any key generated by the
            // database is not set on the returned object until then.
            if (transactionDbContext != null) {

                transactionDbContext.AnnouncerSettings.Add(announcerSetting);

            } else {

                // Without a transaction context, the setting is saved immediately on a private
                // context, and that context is disposed before the method returns. The returned
                // object is therefore detached, and later changes to it need a context to attach
                // it to.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.AnnouncerSettings.Add(announcerSetting);
                    dbContext.SaveChanges();
                }
            }
            return announcerSetting;
        }

        /// <summary>
        /// Creates the archive setting.
        /// </summary>
        /// <param name="isPracticeDriverSessionArchived">if set to <c>true</c> [is practice driver session archived].</param>
        /// <param name="isControlledPracticeSessionArchived">if set to <c>true</c> [is controlled practice session archived].</param>
        /// <param name="isLineupArchived">if set to <c>true</c> [is lineup archived].</param>
        /// <param name="isRaceResultArchived">if set to <c>true</c> [is race result archived].</param>
        /// <param name="isRaceResultEditorArchived">if set to <c>true</c> [is race result editor archived].</param>
        /// <param name="isPDFCreated">if set to <c>true</c> [is PDF created].</param>
        /// <param name="pdfFolder">The PDF folder.</param>
        /// <param name="isPNGCreated">if set to <c>true</c> [is PNG created].</param>
        /// <param name="pngFolder">The PNG folder.</param>
        /// <param name="isExcelCreated">if set to <c>true</c> [is excel created].</param>
        /// <param name="excelFolder">The excel folder.</param>
        /// <param name="isWordCreated">if set to <c>true</c> [is word created].</param>
        /// <param name="wordFolder">The word folder.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public ArchiveSetting CreateArchiveSetting(bool isPracticeDriverSessionArchived, bool isControlledPracticeSessionArchived, bool isLineupArchived, bool isRaceResultArchived, bool isRaceResultEditorArchived, bool isPDFCreated, string pdfFolder, bool isPNGCreated, string pngFolder, bool isExcelCreated, string excelFolder, bool isWordCreated, string wordFolder, ScoringEngineDbContext? transactionDbContext = null)
        {
            // Folder paths are stored as given. They are not checked for existence or emptiness,
            // and a folder is kept even when its matching create flag is false.
            ArchiveSetting archiveSetting = new ArchiveSetting() {

                IsPracticeDriverSessionArchived = isPracticeDriverSessionArchived,
                IsControlledPracticeSessionArchived = isControlledPracticeSessionArchived,
                IsLineupArchived = isLineupArchived,
                IsRaceResultArchived = isRaceResultArchived,
                IsRaceResultEditorArchived = isRaceResultEditorArchived,
                IsPDFCreated = isPDFCreated,
                PDFFolder = pdfFolder,
                IsPNGCreated = isPNGCreated,
                PNGFolder = pngFolder,
                IsExcelCreated = isExcelCreated,
                ExcelFolder = excelFolder,
                IsWordCreated = isWordCreated,
                WordFolder = wordFolder
            };

            // With a caller's context the setting is only queued for insertion, and the caller
            // decides when it is saved. With no context it is saved at once below.
            if (transactionDbContext != null) {

                transactionDbContext.ArchiveSettings.Add(archiveSetting);

            } else {

                // A standalone save uses its own context, disposed after SaveChanges, so the
                // returned setting is detached. Save errors propagate to the caller.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.ArchiveSettings.Add(archiveSetting);
                    dbContext.SaveChanges();
                }
            }
            return archiveSetting;
        }

        /// <summary>
        /// Creates the broadcast setting.
        /// </summary>
        /// <param name="isAutoStart">if set to <c>true</c> [is automatic start].</param>
        /// <param name="isSyncingDuringRacing">if set to <c>true</c> [is syncing during racing].</param>
        /// <param name="gpsUpdateMilliseconds">The GPS update milliseconds.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public BroadcastSetting CreateBroadcastSetting(bool isAutoStart, bool isSyncingDuringRacing, long gpsUpdateMilliseconds, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The GPS update interval is stored in milliseconds exactly as passed. Zero or
            // negative values are not rejected here.
            BroadcastSetting broadcastSetting = new BroadcastSetting() {

                IsAutoStart = isAutoStart,
                IsSyncingDuringRacing = isSyncingDuringRacing,
                GPSUpdateMilliseconds = gpsUpdateMilliseconds
            };

            // With a caller's context the setting is only added there, and the caller must save
            // and commit it. Otherwise it is saved immediately below.
            if (transactionDbContext != null) {

                transactionDbContext.BroadcastSettings.Add(broadcastSetting);

            } else {

                // A standalone save uses a private context that is disposed afterwards, so the
                // returned object is not tracked. Any save exception propagates.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.BroadcastSettings.Add(broadcastSetting);
                    dbContext.SaveChanges();
                }
            }
            return broadcastSetting;
        }

        /// <summary>
        /// Creates the country.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="abbreviation">The abbreviation.</param>
        /// <param name="abbreviationThreeLetter">The abbreviation three letter.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="latitude">The latitude.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public Country CreateCountry(long ID, string name, string abbreviation, string abbreviationThreeLetter, decimal? longitude, decimal? latitude, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The ID is supplied by the caller, so inserting a country whose ID already exists
            // fails when the context is saved. Longitude and latitude are nullable and stored
            // without range checks.
            Country country = new Country() {

                ID = ID,
                Name = name,
                Abbreviation = abbreviation,
                AbbreviationThreeLetter = abbreviationThreeLetter,
                Longitude = longitude,
                Latitude = latitude
            };

            // Within a caller's transaction the country is only added to that context. The
            // caller's SaveChanges performs the insert, and it is also where a duplicate ID fails.
            if (transactionDbContext != null) {

                transactionDbContext.Countries.Add(country);

            } else {

                // Without a transaction, the country is inserted at once in its own context, which
                // is disposed afterwards. The returned object is detached, and a failing insert
                // throws to the caller.
                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.Countries.Add(country);
                    dbContext.SaveChanges();
                }
            }
            return country;
        }

        /// <summary>
        /// Creates the data setting.
        /// </summary>
        /// <param name="databaseBackupFilePath">The database backup file path.</param>
        /// <param name="transactionDBContext">The transaction database context.</param>
        /// <returns></returns>
        public DataSetting CreateDataSetting(string databaseBackupFilePath, ScoringEngineDbContext? transactionDbContext = null)
        {
            // The backup path is stored as given. It is not checked for existence or emptiness
            // here.
            DataSetting dataSetting = new DataSetting() {

                DatabaseBackupFilePath = databaseBackupFilePath
            };

            // With a caller's context the setting is only queued, and the caller must save and
            // commit it. Otherwise it is saved immediately on a private context that is then
            // disposed.
            if (transactionDbContext != null) {

                transactionDbContext.DataSettings.Add(dataSetting);

            } else {

                using (ScoringEngineDbContext dbContext = CreateScoringEngineDBContext()) {

                    dbContext.DataSettings.Add(dataSetting);
                    dbContext.SaveChanges();
                }
            }
            return dataSetting;
        }
    }
}
