/*
 * Brings one local race into line with an imported CalneVo event, working in a fixed order: a
 * registration-limit check, the class settings, the video frequencies, the pilots and finally the
 * race entries. Each stage writes database keys back onto the incoming view models:
 * EventFPVFrequencyLID, DriverLID and EventRegistrationLID. The final stage reads
 * EventRegistrationLID through each race entry's driver view model, so pilots must be processed
 * before entries. All persistence goes through ScoringEngineGlobal.DataManager. Some steps open
 * their own ScoringEngineDbContext and call SaveChanges once for that group of writes. Any
 * exception after the limit check is reported to the user, logged, and turned into a false result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.PortableExecutable;
using System.ServiceModel.Syndication;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows;
using TorteRex.Broadcasting;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using Color = System.Drawing.Color;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        /// <summary>
        /// Refreshes one race from a CalneVo import. It creates the event's class settings if they
        /// are missing, adds any missing video frequencies, creates or updates pilots, then
        /// replaces the race's entries. It returns false when nothing can proceed: no event, the
        /// registration limit is exceeded, the round or race is not found, the race is complete, or
        /// a pilot is duplicated.
        /// </summary>
        public static bool RefreshRaceFromCalneVoEvent(Event trackEvent, List<CalneVoDriverViewModel> mutliGPDriverViewModels, List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels, RaceClass raceClass, List<CalneVoRoundViewModel> calneVoRoundViewModels, long roundOrderNumber, long raceOrderNumber)
        {
            // A null event stops the method before any DataManager query runs, so none of the list
            // lookups below ever see a null event key.
            if (trackEvent == null)
                return false;

            // These registrations serve two purposes: they supply the driver keys for the limit
            // count below, and they are the lookup list used when the pilot loop decides whether
            // to create or re-enable a registration. The cast assumes the DataManager returns a
            // List instance.
            List<EventRegistration> eventRegistrations = (List<EventRegistration>)ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(trackEvent.LID);

            // Drivers attached to the event's registrations. This list is used only to count how
            // many drivers the event already has before the import adds more.
            List<Driver> driversInEvent = (List<Driver>)ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());

            // Counts drivers with no CalneVo pilot ID. Together with the next line, this splits
            // every driver in driversInEvent into exactly one of two counts, so their sum equals
            // driversInEvent.Count.
            long oclCount = driversInEvent.Where(x => x.CalneVoPilotID == null).Count();
            long mgpCount = driversInEvent.Where(x => x.CalneVoPilotID != null).Count();
            // Counts incoming pilots whose PilotID matches no existing driver's CalneVoPilotID, so
            // only pilots new to the event add to the total. Example: 3 drivers without an ID, 5
            // with IDs, and 7 imported pilots of which 5 are already present gives 3 + 5 + 2 = 10.
            long totalCount = mutliGPDriverViewModels.Where(x => driversInEvent.Select(y => y.CalneVoPilotID).Contains(x.PilotID) == false).Count();
            // The comparison is strictly greater-than, so an import that reaches the limit exactly
            // is allowed. With the numbers above and a limit of 10 the import goes ahead, while a
            // limit of 9 shows the dialog and stops. Nothing has been written to the database at
            // this point.
            if (oclCount + mgpCount + totalCount > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                // The dialog is shown before returning false. A caller receiving false cannot tell
                // this case apart from the other false results without the dialog.
                PlanTypeHelper.ShowImportNotAllowedBecauseOfEventRegistrationLimitDialog();
                return false;
            }

            // All drivers and driver profiles are loaded once, and the pilot loop searches these
            // in-memory lists instead of querying per pilot. New profiles are appended to
            // driverProfiles so that later steps in the same iteration can read them.
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfiles();

            // Active rounds of the event, loaded before the try block. They are matched later only
            // by OrderNumber against the requested imported round.
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(trackEvent.LID);

            // Everything from here to the final return runs inside this try. An exception at any
            // step skips the remaining steps and goes to the catch at the end, which reports and
            // logs it.
            try
            {
                // Class settings are looked up per event and race class. When a row already
                // exists, the whole creation block is skipped and the existing settings are left
                // as they are.
                EventRaceClassSetting? eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(trackEvent.LID, raceClass.LID);
                if (eventRaceClassSetting == null)
                {
                    //create brackets based on default setting

                    RaceClassDefaultSetting? raceClassDefaultSetting = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettingByRaceClassLID(raceClass.LID);

                    // The split settings belonging to the class default are read in sector-number
                    // order. The loop that copies them further down therefore creates them in the
                    // same order. This read, like the CreateEventRaceClassSetting call, needs a
                    // default setting to exist for the class.
                    List<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettings = (List<RaceClassDefaultSplitSetting>)ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(raceClassDefaultSetting.LID);


                    // The length type and both length values come from PlanTypeHelper. They are
                    // read once here and reused in several argument groups of the creation call
                    // below.
                    LengthType defaultLengthType = PlanTypeHelper.GetDefaultLengthType();
                    long defaultLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
                    long defaultqualifierLengthSeconds = PlanTypeHelper.GetDefaultLastChanceQualifierLengthSeconds();

                    // Two different start types are read here. The main-ladder start type fills
                    // several argument groups, while the final-main start type is used only in the
                    // sixth group of the creation call.
                    StartType defaultMainLadderStartType = PlanTypeHelper.GetDefaultStartType();
                    StartType defaultFinalMainStartType = PlanTypeHelper.GetDefaultMainRoundStartType();
                    RaceClassSortingType defaultRaceClassSortingType = PlanTypeHelper.GetDefaultRaceClassSortingType();
                    SortingType defaultSortingType = PlanTypeHelper.GetDefaultSortingType();
                    SortingType defaultLastChanceQualifierSortingType = PlanTypeHelper.GetDefaultLastChanceQualifierSortingType();

                    // The main type and the bracket size per race are used once each, near the end
                    // of the argument list.
                    MainType defaultMainType = PlanTypeHelper.GetDefaultMainType();
                    long bracketNumberOfDriversPerRace = PlanTypeHelper.GetDefaultBracketNumberOfDriversPerRace();


                    // The arguments are positional. The timing, caution, statistics, joker-lane,
                    // pit-lane and speed values are copied from the class default setting. In
                    // between, the same pattern repeats six times: a start type, two flags, the
                    // length type, a count, a length, and the sorting types. The fourth group uses
                    // the qualifier length and the fifth uses a fixed 1200 with the qualifier
                    // sorting type. Inserting or moving a single value shifts every later
                    // parameter.
                    eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(trackEvent.LID,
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
                                                                                          defaultMainLadderStartType,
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
                                                                                          defaultMainLadderStartType,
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
                                                                                          defaultMainLadderStartType,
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
                                                                                          defaultMainLadderStartType,
                                                                                          false,
                                                                                          false,
                                                                                          defaultLengthType,
                                                                                          5,
                                                                                          defaultqualifierLengthSeconds,
                                                                                          50,
                                                                                          true,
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
                                                                                          defaultMainLadderStartType,
                                                                                          false,
                                                                                          false,
                                                                                          defaultLengthType,
                                                                                          5,
                                                                                          1200,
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
                                                                                          defaultFinalMainStartType,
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
                                                                                          TorteRex.ScoringEngine.Model.Enums.MainLadderFinalSeedingOrder.FirstMain,
                                                                                          1,
                                                                                          10,
                                                                                          defaultLengthSeconds,
                                                                                          50,
                                                                                          0,
                                                                                          BumpUpsType.SelectedBumpUpsOnPurpose,
                                                                                          BracketType.SplitByLap,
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
                                                                                          raceClassDefaultSetting.GPSSpeedDisqualifyKPH
                                                                                          );


                    //create default round/race/main for CalneVo
                    long defaultMainLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
                    
                    // Three main settings are created for the new class setting, and all of them
                    // pass 1 as the second argument. This first one carries the name "A" with a
                    // null number, while the next two have a null name and the numbers 1 and 2.
                    // All three share the default length, 10, 50, 0 and the same bump-up type.
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                                                      1,
                                                                                                      "A",
                                                                                                      null,
                                                                                                      0,
                                                                                                      10,
                                                                                                      defaultMainLengthSeconds,
                                                                                                      50,
                                                                                                      0,
                                                                                                      BumpUpsType.SelectedBumpUpsOnPurpose
                                                                                                      );

                    // Second main setting: the name is null and the number is 1. The remaining
                    // values are the same as for "A".
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                                                      1,
                                                                                                      null,
                                                                                                      1,
                                                                                                      0,
                                                                                                      10,
                                                                                                      defaultMainLengthSeconds,
                                                                                                      50,
                                                                                                      0,
                                                                                                      BumpUpsType.SelectedBumpUpsOnPurpose
                                                                                                      );

                    // Third main setting: the name is null and the number is 2. It is built
                    // exactly like the one above apart from the number.
                    ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID,
                                                                                                      1,
                                                                                                      null,
                                                                                                      2,
                                                                                                      0,
                                                                                                      10,
                                                                                                      defaultMainLengthSeconds,
                                                                                                      50,
                                                                                                      0,
                                                                                                      BumpUpsType.SelectedBumpUpsOnPurpose
                                                                                                      );




                    //create split settings
                    foreach (RaceClassDefaultSplitSetting raceClassDefaultSplitSetting in raceClassDefaultSplitSettings)
                    {
                        // One event split setting is created per default sector, copying its
                        // sector number and its first-lap and regular minimum lap-to-sector times.
                        // An empty default list creates no split settings.
                        ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(eventRaceClassSetting.LID,
                                                                                                        raceClassDefaultSplitSetting.SectorNumber,
                                                                                                        raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds,
                                                                                                        raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds);

                    }
                    
                }

                // The event's existing frequencies are loaded into a list that keeps growing
                // inside the loop. Because of this, a later imported item with the same frequency
                // reuses the record created for an earlier one instead of adding a duplicate.
                List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(trackEvent.LID);
                // This count is the starting point for the number passed to
                // CreateEventFPVFrequency for each new frequency, and it is incremented once per
                // creation. Example: 4 existing frequencies and 2 new ones produce the values 5
                // and 6.
                int eventFPVFrequencyMaxGridPosition = eventFPVFrequencies.Count;
                // Candidate grid slots 1 to 9, searched in order for the first one that no
                // frequency of the event uses yet.
                List<long> potentialSearchSlots = new List<long> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
                foreach (CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel in calneVoEventFPVFrequencyViewModels)
                {
                    // Matching is by the Frequency value only. When an existing record matches,
                    // its band, channel and color are neither compared nor changed.
                    EventFPVFrequency? existingEventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == calneVoEventFPVFrequencyViewModel.Frequency).FirstOrDefault();
                    if (existingEventFPVFrequency != null)
                    {
                        // The existing record's key is written onto the view model so the imported
                        // item points at it. The continue skips creation, so the position counter
                        // only advances for frequencies that are actually new.
                        calneVoEventFPVFrequencyViewModel.EventFPVFrequencyLID = existingEventFPVFrequency.LID;
                        continue;
                    }
                    eventFPVFrequencyMaxGridPosition++;

                    // The chosen slot is the lowest value from 1 to 9 that is not yet a
                    // GridPosition. Example: occupied positions 1, 2 and 4 give 3. When all nine
                    // are taken, FirstOrDefault over long values yields 0, and the nullable result
                    // becomes 0 rather than null.
                    long? newGridPosition = potentialSearchSlots.Where(x => eventFPVFrequencies.Select(y => y.GridPosition).Contains(x) == false).FirstOrDefault();

                    // New frequencies are stored with polarity Unknown. The band, channel,
                    // frequency and color come from the imported item, along with the counter
                    // value and the chosen grid slot.
                    EventFPVFrequency? newEventFPVFrequency = ScoringEngineGlobal.DataManager.CreateEventFPVFrequency(trackEvent.LID, calneVoEventFPVFrequencyViewModel.Band, calneVoEventFPVFrequencyViewModel.Channel, calneVoEventFPVFrequencyViewModel.Frequency, PolarityType.Unknown, eventFPVFrequencyMaxGridPosition, calneVoEventFPVFrequencyViewModel.Color, newGridPosition);
                    // Adding the new record to the list marks its grid slot as used and makes its
                    // frequency matchable for the imported items that follow.
                    eventFPVFrequencies.Add(newEventFPVFrequency);

                    // The key is written back so the imported frequency item refers to the record
                    // just created.
                    calneVoEventFPVFrequencyViewModel.EventFPVFrequencyLID = newEventFPVFrequency.LID;
                }

                //create driver - general, non event specific
                List<DriverRaceClassTransponder> driverRaceClassTransponders = (List<DriverRaceClassTransponder>)ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.UHFRC);
                // Car information for every known driver is loaded once. The pilot loop only
                // creates a record when none exists for the driver and this race class. Records
                // created inside the loop are not added to this list.
                List<DriverRaceClassCarInformation> driverRaceClassCarInformations = (List<DriverRaceClassCarInformation>)ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(drivers.Select(x => x.LID).ToList());
                // Each imported pilot goes through the same steps in order: ensure the driver
                // exists, optionally add a transponder, ensure car information exists, then ensure
                // an active registration. The registration key written at the end is what the
                // race-entry stage uses.
                foreach (CalneVoDriverViewModel calneVoDriverViewModel in mutliGPDriverViewModels)
                {

                    // The driver is found by the DriverLID already on the view model. A view model
                    // whose DriverLID matches no loaded driver gets a brand-new driver in the
                    // branch below.
                    Driver? driver = drivers.Where(x => x.LID == calneVoDriverViewModel.DriverLID).FirstOrDefault();

                    // The profile is looked up by the same DriverLID. It may be null here even for
                    // an existing driver, and it is only filled in by the creation branch.
                    DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == calneVoDriverViewModel.DriverLID).FirstOrDefault();

                    if (driver == null)
                    {
                        // New drivers take the pilot ID and names from the import. NickName is
                        // passed in two positions, which keeps the new record consistent with the
                        // update check below, where PhoneticName is compared against NickName.
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(null, calneVoDriverViewModel.PilotID, calneVoDriverViewModel.FirstName, calneVoDriverViewModel.LastName, calneVoDriverViewModel.NickName, calneVoDriverViewModel.NickName, null, null, 0);
                        // Writing the new key back makes DriverLID valid on the view model. The
                        // car-information and registration lookups below then use driver.LID.
                        calneVoDriverViewModel.DriverLID = driver.LID;

                        // The profile and membership of the new driver share one context and are
                        // saved together by a single SaveChanges call.
                        using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            // The profile is created almost entirely empty. It is added to the
                            // in-memory list so the registration step further down can read
                            // Hometown and Sponsors from it.
                            driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, scoringEngineDbContext);
                            driverProfiles.Add(driverProfile);

                            //create driver membership
                            ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.Unknown, false, false, false, null, String.Empty, String.Empty, String.Empty, null, String.Empty, null, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, null, scoringEngineDbContext);

                            // Without this call the profile and membership added to the context
                            // would not be persisted before the context is disposed.
                            scoringEngineDbContext.SaveChanges();
                        }
                    }
                    else if ((driver.CalneVoPilotID != calneVoDriverViewModel.PilotID) || (driver.IsActive == false) || (driver.FirstName != calneVoDriverViewModel.FirstName) || (driver.LastName != calneVoDriverViewModel.LastName) || (driver.NickName != calneVoDriverViewModel.NickName) || (driver.PhoneticName != calneVoDriverViewModel.NickName))
                    {
                        // The update runs when any compared field differs, when the driver is
                        // inactive, or when PhoneticName differs from NickName. An inactive driver
                        // is therefore reactivated, and its names are overwritten with the
                        // imported ones.
                        driver.CalneVoPilotID = calneVoDriverViewModel.PilotID;
                        driver.IsActive = true;
                        driver.FirstName = calneVoDriverViewModel.FirstName;
                        driver.LastName = calneVoDriverViewModel.LastName;
                        driver.NickName = calneVoDriverViewModel.NickName;
                        // An existing phonetic name is kept; only a blank one takes the nickname.
                        // Because the check above compares PhoneticName with NickName, a driver
                        // with their own phonetic name enters this branch on every refresh, but
                        // that value is not changed.
                        driver.PhoneticName = String.IsNullOrWhiteSpace(driver.PhoneticName) ? calneVoDriverViewModel.NickName : driver.PhoneticName;

                        // The update is written only when the condition above found a difference,
                        // so unchanged drivers cause no write.
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                    }


                    // Transponder import is controlled by a global setting. When the setting is
                    // off, existing transponders are left untouched and no scanned ID is stored.
                    if (ScoringEngineGlobal.CalneVoIsImportingTransponders)
                    {
                        // Pilots without a scannable ID are skipped, which also makes
                        // ScannableID.Value safe to read further down.
                        if (calneVoDriverViewModel.ScannableID != null)
                        {
                            // A transponder counts as already known only when the driver, the race
                            // class and the number all match, and only the UHFRC transponders
                            // loaded earlier are searched.
                            DriverRaceClassTransponder? existingScannableTransponder = driverRaceClassTransponders.Where(x => (x.DriverLID == driver.LID) && (x.RaceClassLID == raceClass.LID) && (x.TransponderNumber == calneVoDriverViewModel.ScannableID)).FirstOrDefault();
                            // Existing transponders are never deleted. A new number only demotes
                            // the old ones, so a driver can end up with several transponders of
                            // which just the new one is primary.
                            if (existingScannableTransponder == null)
                            {
                                // Every transponder this driver has in this class loses its
                                // primary flag before the new one is added. This keeps a single
                                // primary transponder among the ones loaded earlier.
                                List<DriverRaceClassTransponder> driverRaceClassTranspondersToPrimaryDisable = driverRaceClassTransponders.Where(x => (x.DriverLID == driver.LID) && (x.RaceClassLID == raceClass.LID)).ToList();
                                using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                                {
                                    foreach (DriverRaceClassTransponder driverRaceClassTransponderToPrimaryDisable in driverRaceClassTranspondersToPrimaryDisable)
                                    {
                                        driverRaceClassTransponderToPrimaryDisable.IsPrimary = false;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponderToPrimaryDisable, scoringEngineDbContext);
                                    }

                                    // The new transponder is created as a primary UHFRC
                                    // transponder for the driver and class. It is saved in the
                                    // same context and transaction as the demotions above.
                                    ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.UHFRC, true, calneVoDriverViewModel.ScannableID.Value, 0, scoringEngineDbContext);


                                    // The demotions and the new transponder are saved together
                                    // here, so the old transponders are not left without a primary
                                    // on their own.
                                    scoringEngineDbContext.SaveChanges();
                                }


                            }

                       

                        }

                     
                    }

                    // Car information is looked up per driver and race class. It supplies the
                    // number, colors, manufacturers and model that are copied into a new
                    // registration.
                    DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                    if (driverRaceClassCarInformation == null)
                    {
                        // When no record exists, one is created with black as the primary and
                        // white as the secondary hex color. Every other car field is left null.
                        driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID, null, "#000000", "#FFFFFF", null, null, null, null);
                    }


                    //create event regisration
                    EventRegistration? eventRegistration = eventRegistrations.Where(x => (x.EventLID == trackEvent.LID) && (x.DriverLID == driver.LID) && (x.RaceClassLID == raceClass.LID)).FirstOrDefault();
                    // Only a missing registration for this event, driver and class is created. An
                    // existing one is re-enabled if needed and otherwise left as it is.
                    if (eventRegistration == null)
                    {
                        // The registration copies the team name from the driver, the car details
                        // from the car information and the hometown and sponsors from the profile,
                        // and it takes its timestamp from DateTime.Now. A profile must be present
                        // at this point; the creation branch above provides one for new drivers.
                        eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(trackEvent.LID,
                                                                    raceClass.LID,
                                                                    driver.LID,
                                                                    false,
                                                                    null,
                                                                    false,
                                                                    true,
                                                                    null,
                                                                    DateTime.Now,
                                                                    false,
                                                                    false,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    false,
                                                                    false,
                                                                    false,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    driver.TeamName,
                                                                    driverRaceClassCarInformation.PermanentNumber,
                                                                    driverRaceClassCarInformation.PrimaryColor,
                                                                    driverRaceClassCarInformation.SecondaryColor,
                                                                    driverRaceClassCarInformation.GlobalManufacturerID,
                                                                    driverRaceClassCarInformation.GlobalChassisManufacturerID,
                                                                    driverRaceClassCarInformation.ModelName,
                                                                    driverRaceClassCarInformation.ModelYear,                                                                    
                                                                    driverProfile!.Hometown,
                                                                    driverProfile.Sponsors,
                                                                    null
                                                                    );
                    }
                    else if (eventRegistration.IsRegistered == false)
                    {
                        // A registration that exists but is switched off is marked registered
                        // again instead of a duplicate being created.
                        eventRegistration.IsRegistered = true;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                    }
                    // This key is the one the race-entry stage reads through each entry's driver
                    // view model. Pilots that are never processed here keep a null key, and their
                    // entries are skipped later.
                    calneVoDriverViewModel.EventRegistrationLID = eventRegistration.LID;

                }



                // With no imported rounds the race stage is skipped entirely, and the method
                // returns true after settings, frequencies and pilots have been synchronized.
                if (calneVoRoundViewModels != null)
                {
                    // The requested round is picked by roundOrderNumber. If it is missing, the
                    // method returns false, but the pilot and frequency changes made above remain
                    // in place.
                    CalneVoRoundViewModel? calneVoRoundViewModel = calneVoRoundViewModels.Where(x => x.OrderNumber == roundOrderNumber).FirstOrDefault();
                    if (calneVoRoundViewModel == null)
                        return false;

                    // The local round is matched by the same OrderNumber. The imported round
                    // numbering must therefore line up with the active local rounds.
                    Round? round = rounds.Where(x => x.OrderNumber == calneVoRoundViewModel.OrderNumber).FirstOrDefault();
                    if (round == null)
                        return false;

                    // These entries come from RoundHelper.GetLastRoundRaceEntries and are read
                    // before any deletion. They are the baseline for deciding whether a pilot's
                    // video frequency changed.
                    List<RaceEntry> raceEntries = RoundHelper.GetLastRoundRaceEntries(round.LID);

                    //get calnevo race
                    if (calneVoRoundViewModel.CalneVoRaceViewModels == null)
                        return false;

                    // The race inside the imported round is picked by raceOrderNumber, just as the
                    // round was picked by its order number.
                    CalneVoRaceViewModel? calneVoRaceViewModel = calneVoRoundViewModel.CalneVoRaceViewModels.Where(x => x.OrderNumber == raceOrderNumber).FirstOrDefault();
                    if (calneVoRaceViewModel == null)
                        return false;

                    //get race
                    Race? race = ScoringEngineGlobal.DataManager.GetRaceActiveByRoundLIDRaceOrderNumber(round.LID, raceOrderNumber);
                    // Only an active local race with that order number in the round can be
                    // refreshed.
                    if (race == null)
                        return false;

                    // A completed race is never rewritten, and its entries remain untouched.
                    if (race.IsComplete)
                        return false;

                    //check for duplicate pilots
                    if (calneVoRaceViewModel.CalneVoRaceEntryViewModels != null)
                    {
                        // The duplicate check finishes before anything is deleted, so a failure
                        // leaves the race's current entries intact. Example: pilot IDs 12, 40, 12
                        // stop at the third entry.
                        List<long> checkedPilotIDList = new List<long>();
                        foreach (CalneVoRaceEntryViewModel calneVoRaceEntryViewModel in calneVoRaceViewModel.CalneVoRaceEntryViewModels)
                        {
                            // Each pilot ID is compared against those seen so far in the race. Any
                            // repeat ends the refresh with an error message.
                            if (checkedPilotIDList.Where(x => x == calneVoRaceEntryViewModel.PilotID).Any())
                            {
                                ScoringEngineGlobal.ShowErrorMessage("RefreshRaceFromCalneVoEvent Error", "In the race being refreshed from CalneVo, the same pilot is in the race multiple times.  The refresh can not continue.");
                                return false;
                            }
                            checkedPilotIDList.Add(calneVoRaceEntryViewModel.PilotID);
                        }
                    }


                    //remove existing race entries
                    List<RaceEntry> existingRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(race.LID);
                    // All current entries of the race are removed before the new ones are created.
                    // If the imported race has no entry list, the race is left with no entries.
                    ScoringEngineGlobal.DataManager.BulkDeleteRaceEntries(existingRaceEntries);

                    //create new race entries
                    if (calneVoRaceViewModel.CalneVoRaceEntryViewModels != null)
                    {

                        // All new entries share one context and are saved together by a single
                        // SaveChanges call after the loop.
                        using (ScoringEngineDbContext raceEntryDBContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            foreach (CalneVoRaceEntryViewModel calneVoRaceEntryViewModel in calneVoRaceViewModel.CalneVoRaceEntryViewModels)
                            {

                                // Entries whose driver has no registration key are skipped
                                // silently, so the new entry list can be shorter than the imported
                                // one.
                                if (calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID != null)
                                {
                                    // The earlier entry of the same registration is taken from the
                                    // baseline read before the deletion. This allows the old and
                                    // new video frequencies to be compared.
                                    RaceEntry? raceEntry = raceEntries.Where(x => x.EventRegistrationLID == calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID).FirstOrDefault();
                                    // The flag stays false unless an earlier entry exists, the
                                    // import carries a frequency, and the two differ. Example:
                                    // 5800 before and 5740 now sets it to true, while a pilot with
                                    // no earlier entry leaves it false.
                                    bool hasFPVBeenUpdated = false;
                                    if(raceEntry != null)
                                    {
                                        if(calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency != null)
                                        {
                                            // The null-conditional operator lets an entry without
                                            // a frequency view model fall through with no change
                                            // flagged.
                                            hasFPVBeenUpdated = raceEntry.VideoFrequency != calneVoRaceEntryViewModel.CalneVoEventFPVFrequencyViewModel?.Frequency;
                                        }
                                        
                                    }

                                    // The new entry takes its order number, car number, change
                                    // flag and frequency from the import. Every result, timing and
                                    // penalty field starts out null or zero.
                                    ScoringEngineGlobal.DataManager.CreateRaceEntry(race.LID,
                                                                                      calneVoRaceEntryViewModel.CalneVoDriverViewModel.EventRegistrationLID.Value,
                                                                                      calneVoRaceEntryViewModel.OrderNumber,
                                                                                      calneVoRaceEntryViewModel.CarNumber,
                                                                                      null,
                                                                                      null,
                                                                                      null,
                                                                                      null,
                                                                                      null,
                                                                                      null,
                                                                                      hasFPVBeenUpdated,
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
                                                                                      decimal.Zero,
                                                                                      0,
                                                                                      decimal.Zero,
                                                                                      decimal.Zero,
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
                                                                                      raceEntryDBContext
                                                                                      );
                                }
                            }

                            // Nothing is written until this call, so an exception while building
                            // the entries leaves none of them saved by this context.
                            raceEntryDBContext.SaveChanges();
                        }

                      
                    }
                }

                // True is returned both after the race entries are rebuilt and when the round list
                // was null.
                return true;
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is placed in the message
                // shown to the user.
                ScoringEngineGlobal.ShowErrorMessage("RefreshRaceFromCalneVoEvent Error", String.Format("An error occurred while refreshing race:{0}{1}", Environment.NewLine, ex.ToString()));
                // The same exception text is also passed to the logger under the ErrorLog.txt file
                // name.
                TorteRex.Logging.Logger.LogAndSend("RefreshRaceFromCalneVoEvent Error", ex.ToString(), "ErrorLog.txt");
                // Returning false here lets the caller handle an exception the same way as the
                // other false results.
                return false;
            }
        }





    }
}
