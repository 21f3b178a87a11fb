/*
 * Imports newly added rounds for an event from CalneVo view models into the local scoring data. It
 * first checks the plan's registration limit. It then runs several steps in order: set up the
 * event's race-class settings if they are missing, match or create video frequencies, and match,
 * create or refresh each driver with their beacon, car information and event registration. Only
 * after that does it create the rounds, races and race entries whose order numbers are not already
 * present. The driver and frequency steps write local LIDs back onto the passed-in view models,
 * and the later race-entry step reads them from there, so the steps must stay in this order.
 */
using TorteRex.Cloud;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        #region AddRounds

        /// <summary>
        /// Returns true only after every new round and its races and entries have been created. It
        /// returns false on a null event, an exceeded plan limit, no new rounds, a duplicate-pilot
        /// conflict, or any exception. The frequency and driver view models are changed in place:
        /// EventFPVFrequencyLID, DriverLID and EventRegistrationLID are filled in on them.
        /// </summary>
        public static bool AddRoundsToCalneVoEvent(Event trackEvent, List<CalneVoDriverViewModel> mutliGPDriverViewModels, List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels, RaceClass raceClass, List<CalneVoRoundViewModel> calneVoRoundViewModels)
        {
            // A null event ends the method with no message shown to the user.
            if (trackEvent is null)
                return false;

            // Registrations are loaded for this event only. They feed both the plan-limit count
            // and the registration lookup further down, so registrations created later in this
            // call are not in this list.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(trackEvent.LID);
            // These are the drivers behind the event's existing registrations, regardless of race
            // class.
            var driversInEvent = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());

            #region Plan Limitations

            // The projected total adds three numbers: event drivers with no CalneVo pilot ID,
            // event drivers that have one, and incoming view models whose PilotID matches no event
            // driver. For example, 3 drivers without an ID, 5 with one and 2 new pilots give 10,
            // which fails if the plan's per-event limit is below 10.
            var numberOfNewEventRegistrations = driversInEvent.Where(x => !x.CalneVoPilotID.HasValue).Count();
            var numberOfImportedDrivers = driversInEvent.Where(x => x.CalneVoPilotID.HasValue).Count();
            var numberNewlyRegisteredDrivers = mutliGPDriverViewModels.Where(x => !driversInEvent.Select(y => y.CalneVoPilotID).Contains(x.PilotID)).Count();
            // This check runs before anything is written, so exceeding the limit leaves the
            // database untouched.
            if (numberOfNewEventRegistrations + numberOfImportedDrivers + numberNewlyRegisteredDrivers > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                PlanTypeHelper.ShowImportNotAllowedBecauseOfEventRegistrationLimitDialog();
                return false;
            }

            #endregion

            // Every driver and driver profile is loaded, not just this event's. That lets an
            // incoming pilot be matched to a driver record that exists from other events.
            var drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfiles();
            // Active rounds for the event are read before any round is created. Later, incoming
            // rounds are compared against this snapshot by OrderNumber alone.
            var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(trackEvent.LID);

            #region Import

            // Any exception from the steps below is caught at the end. Nothing in this method
            // undoes records already created before the failure.
            try
            {
                #region Event RaceClass Setting

                // The event's setting for this race class is created only once. When a setting
                // already exists, the whole block is skipped, and the main and split settings are
                // not touched either.
                var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(trackEvent.LID, raceClass.LID);
                if (eventRaceClassSetting is null)
                {
                    // Event-level values are copied from the race class's own default setting. The
                    // split settings are read ordered by sector number, so they are copied in that
                    // order.
                    var raceClassDefaultSetting = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettingByRaceClassLID(raceClass.LID);
                    var raceClassDefaultSplitSettings = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(raceClassDefaultSetting.LID);

                    // Values that depend on the plan type come from PlanTypeHelper rather than
                    // from the class defaults.
                    var defaultLengthType = PlanTypeHelper.GetDefaultLengthType();
                    var defaultLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
                    var defaultLastChanceQualifierLengthSeconds = PlanTypeHelper.GetDefaultLastChanceQualifierLengthSeconds();
                    var defaultStartType = PlanTypeHelper.GetDefaultStartType();
                    var defaultMainRoundStartType = PlanTypeHelper.GetDefaultMainRoundStartType();
                    var defaultRaceClassSortingType = PlanTypeHelper.GetDefaultRaceClassSortingType();
                    var defaultSortingType = PlanTypeHelper.GetDefaultSortingType();
                    var defaultLastChanceQualifierSortingType = PlanTypeHelper.GetDefaultLastChanceQualifierSortingType();
                    var defaultMainType = PlanTypeHelper.GetDefaultMainType();
                    // In the create call below, the per-round-type groups of arguments reuse these
                    // same default start, length and sorting types. The group that uses the
                    // last-chance-qualifier length and sorting defaults, and the group that uses
                    // the main-round start type, are the only ones that differ in those choices.
                    var bracketNumberOfDriversPerRace = PlanTypeHelper.GetDefaultBracketNumberOfDriversPerRace();

                    //race class
                    eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(
                                trackEvent.LID,
                                raceClass.LID,
                                1,

                                raceClassDefaultSetting.CountdownAudioType,
                                raceClassDefaultSetting.CountdownTicks,
                                raceClassDefaultSetting.CountdownTickDelaySeconds,
                                raceClassDefaultSetting.IsStartDelayRandom,
                                raceClassDefaultSetting.StartDelayRandomFromSeconds,
                                raceClassDefaultSetting.StartDelayRandomToSeconds,
                                raceClassDefaultSetting.StartDelaySeconds,
                                raceClassDefaultSetting.LapMode,
                                raceClassDefaultSetting.MinimumLapTimeSeconds,
                                raceClassDefaultSetting.MaximumLapTimeSeconds,
                                raceClassDefaultSetting.HeadsUpFirstLapType,
                                raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                                raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated,
                                raceClassDefaultSetting.IsClockPausedUnderCaution,
                                raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag,
                                raceClassDefaultSetting.IsPassingAllowedDuringRedFlag,
                                raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics,
                                raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics,
                                raceClassDefaultSetting.IsCautionLapsAllowedInStatistics,
                                raceClassDefaultSetting.IsBrokenDetectionEnabled,
                                raceClassDefaultSetting.BrokenAfterMultiplier,
                                raceClassDefaultSetting.IsAutoCompleteEnabled,
                                raceClassDefaultSetting.IsAutoIsDidNotStart,
                                raceClassDefaultSetting.IsAutoIsDidNotFinish,

                                defaultStartType,
                                true,
                                true,
                                defaultLengthType,
                                10,
                                defaultLengthSeconds,
                                50,
                                false,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultSortingType,
                                false,
                                defaultSortingType,

                                defaultStartType,
                                true,
                                false,
                                defaultLengthType,
                                10,
                                defaultLengthSeconds,
                                50,
                                false,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultSortingType,
                                false,
                                defaultSortingType,

                                defaultStartType,
                                true,
                                false,
                                defaultLengthType,
                                10,
                                defaultLengthSeconds,
                                50,
                                false,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultSortingType,
                                false,
                                defaultSortingType,

                                defaultStartType,
                                true,
                                false,
                                defaultLengthType,
                                10,
                                defaultLengthSeconds,
                                50,
                                false,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultSortingType,
                                false,
                                defaultSortingType,

                                defaultStartType,
                                false,
                                false,
                                defaultLengthType,
                                5,
                                defaultLastChanceQualifierLengthSeconds,
                                50,
                                true,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultLastChanceQualifierSortingType,
                                false,
                                defaultLastChanceQualifierSortingType,

                                defaultMainRoundStartType,
                                true,
                                false,
                                defaultLengthType,
                                false,
                                5,
                                false,
                                2,
                                true,
                                defaultRaceClassSortingType,
                                false,
                                defaultRaceClassSortingType,
                                defaultSortingType,
                                false,
                                defaultSortingType,

                                defaultMainType,
                                MainLadderFinalSeedingOrder.QualifierFinishingPosition,
                                1,
                                10,
                                defaultLengthSeconds,
                                50,
                                0,
                                BumpUpsType.SingleMain,
                                BracketType.Standard,
                                4,
                                bracketNumberOfDriversPerRace,

                                raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced,
                                raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds,
                                raceClassDefaultSetting.StaggeredStartCalloutAudioType,
                                raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds,
                                raceClassDefaultSetting.StaggeredFirstPassingAudioType,
                                raceClassDefaultSetting.SplitEnforcementType,
                                raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot,
                                raceClassDefaultSetting.IsJokerLaneCountedImmediately,
                                raceClassDefaultSetting.JokerLaneMaximumCountsPerLap,
                                raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds,
                                raceClassDefaultSetting.IsInvalidAfterJokerLane,
                                raceClassDefaultSetting.InvalidAfterJokerLaneCount,
                                raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap,
                                raceClassDefaultSetting.PitLaneMinimumTimeSeconds,
                                raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds,
                                raceClassDefaultSetting.IsSpeedTrapMaximumEnabled,
                                raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH,
                                raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled,
                                raceClassDefaultSetting.GPSSpeedDisqualifyKPH);

                    // This value comes from the same default-length getter used above, and it is
                    // passed to each of the three main settings below.
                    var defaultPassThroughVirtualSplitMinimumPassingOverlapSeconds = PlanTypeHelper.GetDefaultLengthSeconds();

                    // Three main settings are created for the new class setting. The first is
                    // identified by the string "A" with a null number. The next two have a null
                    // string and the numbers 1 and 2.
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, "A", null, 0, 10, defaultPassThroughVirtualSplitMinimumPassingOverlapSeconds, 50, 0, BumpUpsType.SingleMain, null);
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 1, 0, 10, defaultPassThroughVirtualSplitMinimumPassingOverlapSeconds, 50, 0, BumpUpsType.SingleMain, null);
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 2, 0, 10, defaultPassThroughVirtualSplitMinimumPassingOverlapSeconds, 50, 0, BumpUpsType.SingleMain, null);

                    // Each default split setting becomes an event split setting with the same
                    // sector number and minimum lap-to-sector times. No defaults means no split
                    // settings.
                    foreach (var raceClassDefaultSplitSetting in raceClassDefaultSplitSettings)
                        ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(eventRaceClassSetting.LID, raceClassDefaultSplitSetting.SectorNumber, raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds, raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds);
                }
                #endregion

                #region EventFPVFrequencies

                // The event's existing frequencies are loaded once, and this same list is extended
                // as new ones are created. That way, later view models in the loop see earlier
                // additions.
                var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(trackEvent.LID);
                // Pole positions for new frequencies continue from the current count. For example,
                // with 4 existing frequencies, the next two new ones get 5 and 6.
                var maximumPolePosition = eventFPVFrequencies.Count;
                // Grid positions can be any value from 1 to 9. Each new frequency takes the lowest
                // one not yet used by a frequency in the list.
                var availableGridPositions = new List<long>() { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

                foreach (var calneVoEventFPVFrequencyViewModel in calneVoEventFPVFrequencyViewModels)
                {
                    // A match is by frequency value only. Band, channel and color on the view
                    // model are ignored when the frequency already exists.
                    var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == calneVoEventFPVFrequencyViewModel.Frequency).FirstOrDefault();
                    if (eventFPVFrequency is not null)
                    {
                        // The existing record's LID is linked to the view model, and no new row is
                        // created.
                        calneVoEventFPVFrequencyViewModel.EventFPVFrequencyLID = eventFPVFrequency.LID;
                        continue;
                    }

                    maximumPolePosition += 1;
                    // If positions 1, 2, 3 and 4 are taken, the next new frequency gets 5. Once
                    // all nine are used, FirstOrDefault on the long list yields 0, so 0 is stored
                    // rather than null.
                    long? gridPosition = availableGridPositions.Where(x => !eventFPVFrequencies.Select(y => y.GridPosition).Contains(x)).FirstOrDefault();
                    eventFPVFrequency = ScoringEngineGlobal.DataManager.CreateEventFPVFrequency(trackEvent.LID, calneVoEventFPVFrequencyViewModel.Band, calneVoEventFPVFrequencyViewModel.Channel, calneVoEventFPVFrequencyViewModel.Frequency, PolarityType.Normal, maximumPolePosition, calneVoEventFPVFrequencyViewModel.Color, gridPosition, null);
                    // Adding the new record keeps the "used grid positions" check correct for the
                    // next view model in the loop.
                    eventFPVFrequencies.Add(eventFPVFrequency);
                    calneVoEventFPVFrequencyViewModel.EventFPVFrequencyLID = eventFPVFrequency.LID;
                }
                #endregion

                #region TimingBeacons

                // All beacon-type transponders are loaded once, and matches are found in memory
                // below. Beacons created in this loop are not added back to this list.
                var driverRaceClassTimingBeacons = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.Beacon);
                // Car information is loaded for every known driver, not just this event's.
                var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(drivers.Select(x => x.LID).ToList());

                foreach (var calneVoDriverViewModel in mutliGPDriverViewModels)
                {
                    #region Driver

                    // Matching uses the DriverLID already on the view model. A view model without
                    // a matching local driver gets a new driver below.
                    var driver = drivers.Where(x => x.LID == calneVoDriverViewModel.DriverLID).FirstOrDefault();
                    var driverProfile = driverProfiles.Where(x => x.DriverLID == calneVoDriverViewModel.DriverLID).FirstOrDefault();

                    if (driver is null)
                    {
                        // A new driver gets the pilot ID and names from the view model, with the
                        // nickname passed twice. Its LID is written back onto the view model so
                        // the later steps use it.
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(null, calneVoDriverViewModel.PilotID, calneVoDriverViewModel.FirstName, calneVoDriverViewModel.LastName, calneVoDriverViewModel.NickName, calneVoDriverViewModel.NickName, null, null, 0);
                        calneVoDriverViewModel.DriverLID = driver.LID;

                        // The profile and membership for a new driver share one context and one
                        // SaveChanges, so they are committed together.
                        using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, dbContext);
                            // The new profile is added to the in-memory list because the
                            // registration step reads Hometown and Sponsors from it.
                            driverProfiles.Add(driverProfile);
                            ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.Academy, false, false, false, null, "", "", "", null, "", null, "", "", "", "", "", null, dbContext);
                            dbContext.SaveChanges();
                        }
                    }
                    else if (driver.CalneVoPilotID != calneVoDriverViewModel.PilotID || !driver.IsActive || driver.FirstName != calneVoDriverViewModel.FirstName || driver.LastName != calneVoDriverViewModel.LastName || driver.NickName != calneVoDriverViewModel.NickName || driver.PhoneticName != calneVoDriverViewModel.NickName)
                    {
                        // This branch runs when the pilot ID, active flag or any name differs,
                        // including when the phonetic name differs from the nickname. The driver
                        // is reactivated and its names are overwritten.
                        driver.CalneVoPilotID = calneVoDriverViewModel.PilotID;
                        driver.IsActive = true;
                        driver.FirstName = calneVoDriverViewModel.FirstName;
                        driver.LastName = calneVoDriverViewModel.LastName;
                        driver.NickName = calneVoDriverViewModel.NickName;
                        // An existing phonetic name is kept. The nickname fills it only when it is
                        // blank or whitespace. So a custom phonetic name makes the condition above
                        // true on every import, but the name itself survives.
                        driver.PhoneticName = string.IsNullOrWhiteSpace(driver.PhoneticName) ? calneVoDriverViewModel.NickName : driver.PhoneticName;
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                    }

                    #endregion Driver

                    #region Scannable IDs

                    // Scannable IDs are imported only when the global CalneVo transponder flag is
                    // on. Otherwise the existing beacons are left as they are.
                    if (ScoringEngineGlobal.CalneVoIsImportingTransponders)
                    {
                        if (calneVoDriverViewModel.ScannableID.HasValue)
                        {
                            // An existing beacon with the same driver, race class and number means
                            // nothing changes for this pilot.
                            var driverRaceClassTimingBeacon = driverRaceClassTimingBeacons.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.TransponderNumber == calneVoDriverViewModel.ScannableID).FirstOrDefault();
                            if (driverRaceClassTimingBeacon is null)
                            {
                                // When the number is new, every other beacon this driver has for
                                // the class is demoted from primary. The new one is created as
                                // primary, so at most one beacon per driver and class ends up
                                // primary here.
                                var otherDriverRaceClassTransponders = driverRaceClassTimingBeacons.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList();
                                using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                                {
                                    foreach (var otherDriverRaceClassTransponder in otherDriverRaceClassTransponders)
                                    {
                                        otherDriverRaceClassTransponder.IsPrimary = false;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(otherDriverRaceClassTransponder, dbContext);
                                    }

                                    ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.Beacon, true, calneVoDriverViewModel.ScannableID.Value, 0, dbContext);
                                    // The demotions and the new beacon are saved in one
                                    // SaveChanges on the shared context.
                                    dbContext.SaveChanges();
                                }
                            }
                        }
                    }

                    #endregion Scannable IDs

                    #region DriverRaceClassCarInformation

                    // Car information is matched by driver and race class. When none exists, a
                    // record with default primary and secondary color strings and empty details is
                    // created, so the registration below always has one to copy from.
                    var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                    if (driverRaceClassCarInformation is null)
                        driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID, null, "#000000", "#FFFFFF", null, null, null, null);

                    #endregion DriverRaceClassCarInformation

                    #region EventRegistration

                    // Registrations are matched by event, driver and race class. A driver already
                    // registered in another class of this event gets a separate registration for
                    // this class.
                    var eventRegistration = eventRegistrations.Where(x => x.EventLID == trackEvent.LID && x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                    if (eventRegistration is null)
                    {
                        // A new registration takes its team name from the driver, its car number,
                        // colors, manufacturers and model from the car information, and its
                        // hometown and sponsors from the profile. The current local time is
                        // stamped on it.
                        eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(trackEvent.LID, raceClass.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null, null, null, driver.TeamName, driverRaceClassCarInformation.PermanentNumber, driverRaceClassCarInformation.PrimaryColor, driverRaceClassCarInformation.SecondaryColor, driverRaceClassCarInformation.GlobalManufacturerID, driverRaceClassCarInformation.GlobalChassisManufacturerID, driverRaceClassCarInformation.ModelName, driverRaceClassCarInformation.ModelYear, driverProfile.Hometown, driverProfile.Sponsors);
                    }
                    else if (!eventRegistration.IsRegistered)
                    {
                        // A matching registration that is not marked registered is switched back
                        // on and saved. Registrations already marked registered are left
                        // unchanged.
                        eventRegistration.IsRegistered = true;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                    }

                    // Race entries later find their registration through this LID on the driver
                    // view model.
                    calneVoDriverViewModel.EventRegistrationLID = eventRegistration.LID;

                    #endregion EventRegistration
                }

                #endregion TimingBeacons

                #region CalneVoRounds

                // Incoming rounds whose OrderNumber matches an existing active round are skipped.
                // For example, if rounds 1 and 2 already exist and rounds 1 to 4 arrive, only 3
                // and 4 are imported. A null round list gives no rounds.
                var roundsAdded = new List<CalneVoRoundViewModel>();
                if (calneVoRoundViewModels is not null)
                    foreach (var calneVoRoundViewModel in calneVoRoundViewModels)
                    {
                        var matchingRound = rounds.Where(x => x.OrderNumber == calneVoRoundViewModel.OrderNumber).FirstOrDefault();
                        if (matchingRound is null)
                            roundsAdded.Add(calneVoRoundViewModel);
                    }

                // At this point the frequency, driver, beacon and registration records from the
                // steps above have already been written. Returning here does not remove them.
                if (roundsAdded.Count == 0)
                {
                    ScoringEngineGlobal.ShowInformationMessage("Add Rounds To CalneVo Event Error", "No new rounds were found.");
                    return false;
                }

                // Duplicate checking only covers the rounds being added. The error text describes
                // a failure as a pilot appearing in more than one heat of the same round, and
                // nothing is created for any round when it fails.
                if (!IsRoundsNotContainDuplicateDrivers(roundsAdded))
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add Rounds To CalneVo Event Error", "In the rounds being imported, pilots are found in multiple heats in the same round.  TorteRex only support pilots running once per round at this time.");
                    return false;
                }

                if (roundsAdded is not null)
                    foreach (var calneVoRoundViewModel in roundsAdded)
                    {
                        // Each new round is created active, using the view model's round type,
                        // order number and type order number.
                        var round = ScoringEngineGlobal.DataManager.CreateRound(true, trackEvent.LID, calneVoRoundViewModel.RoundType, calneVoRoundViewModel.OrderNumber, calneVoRoundViewModel.TypeOrderNumber, false);

                        #region Grids

                        // Previous entries are looked up from the newly created round's LID. They
                        // serve only as the baseline for flagging frequency changes below.
                        var previousRoundRaceEntries = RoundHelper.GetLastRoundRaceEntries(round.LID);

                        #endregion Grids

                        #region CalneVoRaceViewModel

                        // A round with no race view models is still created, just with no races.
                        if (calneVoRoundViewModel.CalneVoRaceViewModels is not null)
                            foreach (var calneVoRaceViewModel in calneVoRoundViewModel.CalneVoRaceViewModels)
                            {
                                // Each race takes its type, race class LID, order number and class
                                // order and total numbers from the view model. It is linked to the
                                // round just created, and nearly everything else is left null or
                                // at fixed values.
                                var race = ScoringEngineGlobal.DataManager.CreateRace
                                     (true, null, null, null, false, true, 1, 1, StagingRowOrderType.None, calneVoRaceViewModel.Type, 
                                     null, null, 1, null,
                                     null, null, null, null, null, null, null, null, null, null, 
                                     round.LID, calneVoRaceViewModel.RaceClassLID, calneVoRaceViewModel.OrderNumber, calneVoRaceViewModel.RaceClassOrderNumber, calneVoRaceViewModel.RaceClassTotalNumber, 
                                     false, false, null, null, null, null, null, null,
                                     null, null, null, null, null, null, null, null, null, null, 
                                     null, null, null, null, null, null, null, null, null, null, 
                                     null, null, null, null, null, null, null, null, null, null, 
                                     null, null, null, null, null, null, null, null, null, null, 
                                     null, null, null, null
                                     , false, null, null, null, null, null);

                                if (calneVoRaceViewModel.CalneVoRaceEntryViewModels is not null)
                                {
                                    // One context is used per race. All of that race's entries are
                                    // committed by the single SaveChanges after the loop.
                                    using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                                    {
                                        foreach (var calneVoRaceEntryViewModel in calneVoRaceViewModel.CalneVoRaceEntryViewModels)
                                        {
                                            // Entries whose driver view model never received a
                                            // registration LID are skipped silently, so no entry
                                            // is created for them.
                                            if (!calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID.HasValue)
                                                continue;

                                            // Previous entries are matched to this pilot by event
                                            // registration LID.
                                            var previousRaceEntry = previousRoundRaceEntries.Where(x => x.EventRegistrationLID == calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID).FirstOrDefault();

                                            // The change flag is set only when a previous entry
                                            // exists, the new frequency is known, and the two
                                            // differ. For example, a previous 5800 and a new 5740
                                            // set it to true. No previous entry, or a null new
                                            // frequency, leaves it false.
                                            var isEventFPVFrequencyChanged = false;
                                            if (previousRaceEntry is not null)
                                                if (calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency is not null)
                                                    isEventFPVFrequencyChanged = previousRaceEntry.VideoFrequency != calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency;

                                            // Each entry stores the race LID, registration LID,
                                            // entry order and car number, the change flag and the
                                            // frequency. The remaining values are null or zero.
                                            ScoringEngineGlobal.DataManager.CreateRaceEntry
                                               (
                                               race.LID,
                                               calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID.Value,
                                               calneVoRaceEntryViewModel.OrderNumber,

                                               calneVoRaceEntryViewModel.CarNumber,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               isEventFPVFrequencyChanged,
                                               calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency,
                                               null,
                                               null,
                                               null,

                                               false,
                                               null,
                                               false,
                                               false,
                                               false,
                                               false,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,

                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,

                                               0,
                                               0,
                                               0,
                                               0,
                                               0,
                                               0,

                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               0,
                                               null,
                                               null,
                                               null,
                                               null,
                                               null,
                                               0,
                                               decimal.Zero,

                                               dbContext
                                               );
                                        }

                                        // This commits every entry created for the current race.
                                        // Races saved earlier stay saved if a later race fails.
                                        dbContext.SaveChanges();
                                    }
                                }
                            }

                        #endregion CalneVoRaceViewModel
                    }

                #endregion CalneVoRounds

                // Reaching here means every new round, race and entry was created.
                return true;
            }
            catch (Exception ex)
            {
                // OnAvailableRequest is called before the error is shown, on every failure that
                // reaches this handler.
                ScoringEngineGlobal.OnAvailableRequest();
                // The full exception text, including the stack trace, is shown to the user in the
                // error dialog.
                ScoringEngineGlobal.ShowErrorMessage("AddRoundsToCalneVoEvent Error", "An error occurred while importing added rounds:" + Environment.NewLine + ex.ToString());
                // The same exception text is logged and sent under ErrorLog.txt before the method
                // returns false.
                TorteRex.Logging.Logger.LogAndSend("AddRoundsToCalneVoEvent Error", ex.ToString(), "ErrorLog.txt");
                return false;
            }

            #endregion Import
        }

        #endregion AddRounds
    }
}
