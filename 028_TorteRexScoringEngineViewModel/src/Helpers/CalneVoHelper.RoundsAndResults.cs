/*
 * Imports further CalneVo rounds into the selected event, reports finished results back to
 * CalneVo, and links CalneVo entries to local drivers. Every method reads shared state from
 * ScoringEngineGlobal: the selected event, the DataManager store, the CalneVoWorker that sends
 * requests, and the message and busy-state hooks. Importing runs a fixed chain: guards, the race
 * list lookup, the next round number, the additional rounds request, conversion into driver,
 * frequency and round view models, an optional raise of the event's qualifying target, and then
 * the insert. Reporting builds one request from the qualifying seeding and the bracket final
 * results and sends it in a single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Windows;

using model = TorteRex.ScoringEngine.Model;

using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

using TorteRex.ScoringEngine.Model.Enums;

using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using TorteRex.CalneVo.Objects.Methods.Race.CaptureRegionalRaceResult;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        /// <summary>
        /// Imports the next rounds from CalneVo into the selected event for one class. Does nothing
        /// without a class, a selected event, a CalneVo race ID or a class setting for that event.
        /// If isShowingInfo is false, the success message is suppressed but errors are still shown.
        /// </summary>
        public static void GetNextZippyQRoundForCurrentEvent(model.RaceClass raceClass, bool isShowingInfo = true)
        {
            // A null worker does not stop the import here, because the null-conditional yields
            // null rather than false. Only a worker that reports an unverified key stops here.
            if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("CalneVo Add Missing Rounds Error", "You have not provided a valid CalneVo API Key.");
                return;
            }
            // These guards return silently with no message. The class must have a setting in the
            // selected event before anything is fetched.
            if (raceClass == null) { return; }
            if (ScoringEngineGlobal.SelectedEvent == null) { return; }
            if (ScoringEngineGlobal.SelectedEvent.CalneVoRaceID == null) { return; }
            if (ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, raceClass.LID) == null) { return; }

            // The active rounds are loaded in order. Once any main round exists, no more CalneVo
            // rounds are imported for the event, and no message says so.
            List<model.Round> programRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            if (programRounds.Where(x => x.Type == RoundType.Main).Any()) { return; }

            try
            {
                // The busy state set here is cleared by the finally block on every exit from the
                // try, including the early return and the catch.
                ScoringEngineGlobal.OnWaitingRequest();

                RaceListRequest raceListRequest = new RaceListRequest() { data = new RaceListRequestData() };
                // The race ID was checked for null above, so .Value is safe to read here. It is
                // narrowed to int for the request.
                raceListRequest.data.id = (int)ScoringEngineGlobal.SelectedEvent.CalneVoRaceID.Value;
                RaceListResponse raceListResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceListRequest(raceListRequest, 1, 1);
                // A null response, null data or an empty array all count as failure. The user is
                // asked to check the login.
                if (raceListResponse == null || raceListResponse.data == null || raceListResponse.data.Length == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo Add Missing Rounds Error", "TorteRex was unable to retrieve the CalneVo event at this time.  Verify you are logged in and try again.");
                    return;
                }

                // Only the first race in the list is used to build the event view model.
                CalneVoEventViewModel calneVoEventViewModel = new CalneVoEventViewModel(raceListResponse.data[0]);

                // The next CalneVo round number follows all local practice, open and qualifying
                // rounds. For example, 2 practice rounds and 3 qualifying rounds give 6.
                int roundOrderNumber =
                    programRounds.Where(x => x.Type == RoundType.Practice || x.Type == RoundType.Open || x.Type == RoundType.Qualifying).Count() + 1;

                var calneVoAdditionalRounds = new GetAdditionalRoundsRequest();
                // The request body is empty. The race ID and the next round number are passed as
                // separate arguments.
                var calneVoAdditionalRoundsResponse = ScoringEngineGlobal.CalneVoWorker.SendGetAdditionalRoundsRequest(calneVoAdditionalRounds,
                                                                                                                    (int)ScoringEngineGlobal.SelectedEvent.CalneVoRaceID.Value,
                                                                                                                    roundOrderNumber);
                // If the response or any nested level is missing, the null-conditional chain
                // passes null instead of a rounds list. The same raw rounds feed the driver,
                // frequency and round conversions.
                List<CalneVoDriverViewModel> calneVoDriverViewModels = ConvertGetAdditionalRoundsResponseDataRoundsToCalneVoDriverViewModels(calneVoEventViewModel,
                                                                                                                                              calneVoAdditionalRoundsResponse?.data?.rounds?.ToList());
                List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels =
                    ConvertGetAdditionalRoundsResponseDataRoundsToCalneVoEventFPVFrequencyViewModels(calneVoAdditionalRoundsResponse?.data?.rounds?.ToList());

                // The event, the local program rounds, the class, the matched drivers and the
                // frequencies are combined with the raw rounds to build the round view models that
                // will be inserted.
                List<CalneVoRoundViewModel> calneVoRoundViewModels = ConvertRaceViewResponseDataScheduleRoundsToCalneVoRoundViewModels(calneVoEventViewModel,
                                                                                                                                       programRounds.ToList(),
                                                                                                                                       raceClass,
                                                                                                                                       calneVoDriverViewModels,
                                                                                                                                       calneVoEventFPVFrequencyViewModels,
                                                                                                                                       calneVoAdditionalRoundsResponse?.data?.rounds?.ToList());

                // Example: the event needs 4 qualifying rounds, has 3 locally and imports 2 more.
                // 3 + 2 = 5 is more than 4, so the target becomes 5 and is saved. This applies
                // only to Zippy qualifier regional events, and the target is only ever raised
                // here, never lowered.
                if ((programRounds.Count(x => x.Type == RoundType.Qualifying) + calneVoRoundViewModels.Count(x => x.RoundType == RoundType.Qualifying)) >
                ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete &&
                ScoringEngineGlobal.SelectedEvent.Type == EventType.CalneVoZippyQualifierRegional)
                {
                    ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete = programRounds.Count(x => x.Type == RoundType.Qualifying) + calneVoRoundViewModels.Count(x => x.RoundType == RoundType.Qualifying);
                    ScoringEngineGlobal.DataManager.UpdateEvent(ScoringEngineGlobal.SelectedEvent, null);
                }

                // The success message depends on the insert returning true. A false result shows
                // nothing from this method.
                if (AddRoundsToCalneVoEvent(ScoringEngineGlobal.SelectedEvent,
                                            calneVoDriverViewModels,
                                            calneVoEventFPVFrequencyViewModels,
                                            raceClass,
                                            calneVoRoundViewModels))
                {
                    if (isShowingInfo)
                    {
                        ScoringEngineGlobal.ShowInformationMessage("CalneVo Add Missing Rounds", $"{calneVoRoundViewModels.Count} round(s) from CalneVo have been imported into the event.");
                    }
                }
                // The round and race change notification is raised whether or not the insert
                // succeeded, as long as no exception was thrown.
                ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user and also logged to ErrorLog.txt.
                ScoringEngineGlobal.ShowErrorMessage("CalneVo Add Missing Rounds Error", "An error occurred while importing added rounds:" + Environment.NewLine + ex.ToString());
                TorteRex.Logging.Logger.LogAndSend("CalneVo Add Missing Rounds Error",
                                                   ex.ToString(),
                                                   "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }
            finally
            {
                // This runs after the returns in both the try and the catch, so the busy state is
                // cleared even on the paths that already cleared it.
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Sends qualifying standings and final bracket positions for an active event to CalneVo.
        /// Returns silently if the event is missing or inactive, and shows any exception as an
        /// error.
        /// </summary>
        public static void ReportFinalResults(long eventLID)
        {
            // The request is built up in two separate lists: per-pilot qualifying results and
            // bracket positions.
            CaptureRegionalRaceResultRequest captureRegionalRaceResultRequest = new CaptureRegionalRaceResultRequest();
            captureRegionalRaceResultRequest.data = new CaptureRegionalRaceResultData();

            try
            {
                var modelEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
                if (modelEvent == null) return;
                if (!modelEvent.IsActive) return;
                // The CalneVo race ID is set both in the request body and, later, as the send
                // argument.
                captureRegionalRaceResultRequest.data.raceId = (int)modelEvent.CalneVoRaceID;
                captureRegionalRaceResultRequest.data.results = new List<CaptureRegionalRaceResultResult>();
                captureRegionalRaceResultRequest.data.bracketResults = new List<CaptureRegionalRaceResultBracketResult>();


                // Qualifying results are built only for Standard CalneVo races. Bracket results
                // below are sent for every race type.
                if (modelEvent.CalneVoRaceType == CalneVoRaceType.Standard)
                {
                    // Class order, the active qualifying rounds and their races are loaded once.
                    // Each round is then checked against this race list.
                    var raceClassLIDsInOrder = ScoringEngineGlobal.DataManager.GetRaceClassLIDsInEventLIDsInOrder(eventLID);
                    var modelRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, RoundType.Qualifying);

                    List<long> qualifyRoundLIDs = modelRounds.Select(x => x.LID).ToList();

                    List<model.Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(qualifyRoundLIDs);

                    DisplayHelper.MainSeedingTieBreakerRuleDisplay(modelEvent.MainSeedingTieBreakerRule);
                    // This counts the qualifying rounds in which at least one class has finished
                    // all of its races. Example: rounds 1 and 2 are fully complete for one class,
                    // and every class still has an open race in round 3, which gives 2. A round
                    // with no races adds nothing.
                    long maxRoundsForRaceClass = 0;

                    foreach (model.Round modelRound in modelRounds)
                    {
                        List<model.Race> raceRaces = modelRaces.Where(x => x.RoundLID == modelRound.LID).ToList();
                        List<long> raceRaceClassLIDs = raceRaces.Select(x => x.RaceClassLID).Distinct().ToList();

                        bool doesRaceClassHaveRaces = false;
                        foreach (long raceClassLIDForRound in raceRaceClassLIDs)
                        {
                            if (!raceRaces.Where(x => x.RaceClassLID == raceClassLIDForRound).Any(x => !x.IsComplete))
                            {
                                doesRaceClassHaveRaces = true;
                                break;
                            }
                        }

                        if (doesRaceClassHaveRaces)
                        {
                            maxRoundsForRaceClass++;
                        }
                    }

                    // If no qualifying round is complete, the method returns before the request is
                    // sent. Bracket results are not sent either, and no message is shown.
                    if (maxRoundsForRaceClass == 0) { return; }

                    // The number of counted rounds is capped by the completed rounds. Example:
                    // best-of 4 with 3 completed rounds uses 3.
                    long roundsToUse = modelEvent.BestNumberOfQualifyingRounds;
                    if (roundsToUse > maxRoundsForRaceClass) { roundsToUse = maxRoundsForRaceClass; }

                    // The seeding screen's main seeding by the fastest 3 consecutive laps: its
                    // totals are the counted rounds' best 3 laps, sorted per class.
                    List<EventSeedingViewModel> eventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID,
                                                                                                                          ClassRaceCreationType.Standard,
                                                                                                                          ClassRaceCreationGroupingType.ClassByGroup,
                                                                                                                          raceClassLIDsInOrder,
                                                                                                                          MainSeedingType.Top3Consecutive,
                                                                                                                          false,
                                                                                                                          roundsToUse,
                                                                                                                          maxRoundsForRaceClass,
                                                                                                                          RoundType.Qualifying,
                                                                                                                          MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess,
                                                                                                                          null,
                                                                                                                          null);

                    List<model.RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDsInOrder);
                    // Classes are put in the order of the event class settings. A setting whose
                    // class is not in the loaded list is skipped, and a class with no setting is
                    // left out of the results.
                    List<model.RaceClass> orderdRaceClasses = new List<model.RaceClass>();
                    List<model.EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
                    foreach (model.EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
                    {
                        var raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault();
                        if (raceClass != null)
                        {
                            orderdRaceClasses.Add(raceClass);
                        }
                    }
                    foreach (model.RaceClass raceClass in orderdRaceClasses)
                    {
                        var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();
                        // Within a class, pilots are sent in seeding order and ranked 1..n by it.
                        int orderNumber = 0;
                        // Pilots keep the order of the seeding list within the class.
                        foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels.Where(x => x.RaceClassLID == raceClass.LID).ToList())
                        {
                            CaptureRegionalRaceResultResult captureRegionalRaceResultResult = new CaptureRegionalRaceResultResult();
                            // The counter resets for each class, so different classes each start
                            // again at order 1 in the same results list.
                            captureRegionalRaceResultResult.orderNumber = ++orderNumber;
                            // Pilot ID 0 is sent when the seed has no local driver or the driver
                            // has no CalneVo pilot ID.
                            captureRegionalRaceResultResult.pilotId = eventSeedingViewModel.DriverID != null && eventSeedingViewModel.DriverCalneVoPilotID != null ? (int)eventSeedingViewModel.DriverCalneVoPilotID : 0;

                            // -1 (not worked out) or decimal.MaxValue (no such laps) means no
                            // value. The best available measure is reported: 3
                            // consecutive laps, then 2, then the single fastest lap. totalLaps
                            // tells CalneVo which measure totalTime holds, and 0/0 means no valid
                            // lap.
                            if (eventSeedingViewModel.SortFastestTop3Consecutive != -1 && eventSeedingViewModel.SortFastestTop3Consecutive != decimal.MaxValue)
                            {
                                captureRegionalRaceResultResult.totalLaps = 3;
                                captureRegionalRaceResultResult.totalTime = (double)eventSeedingViewModel.SortFastestTop3Consecutive;
                            }
                            else if (eventSeedingViewModel.SortFastestTop2Consecutive != -1)
                            {
                                captureRegionalRaceResultResult.totalLaps = 2;
                                captureRegionalRaceResultResult.totalTime = (double)eventSeedingViewModel.SortFastestTop2Consecutive;
                            }
                            else if (eventSeedingViewModel.SortFastestLap != -1)
                            {
                                captureRegionalRaceResultResult.totalLaps = 1;
                                captureRegionalRaceResultResult.totalTime = (double)eventSeedingViewModel.SortFastestLap;
                            }
                            else
                            {
                                captureRegionalRaceResultResult.totalLaps = 0;
                                captureRegionalRaceResultResult.totalTime = 0;
                            }

                            // The tie breaker is always sent as an empty string.
                            captureRegionalRaceResultResult.tieBreaker = string.Empty;

                            captureRegionalRaceResultResult.roundResults = new List<CaptureRegionalRaceResultRoundResult>();

                            // One round result is sent for each round in the pilot's seeding
                            // entry. The round number is the round's position among rounds of its
                            // type. isUsed marks whether that round counted toward the pilot's
                            // seeding.
                            foreach (EventMainSeedingRoundResultViewModel eventMainSeedingroundResultViewModel in eventSeedingViewModel.EventMainSeedingRoundResultViewModels)
                            {
                                CaptureRegionalRaceResultRoundResult captureRegionalRaceResultRoundResult = new CaptureRegionalRaceResultRoundResult();
                                captureRegionalRaceResultRoundResult.roundNumber = (int)eventMainSeedingroundResultViewModel.Round.TypeOrderNumber;
                                captureRegionalRaceResultRoundResult.isUsed = eventMainSeedingroundResultViewModel.IsBestRound;
                                // The per-round fallback uses the same order as the overall value:
                                // 3 consecutive laps, then 2, then the fastest lap, then 0/0. Here
                                // only -1 counts as no value.
                                if (eventMainSeedingroundResultViewModel.Top3Consecutive != -1)
                                {
                                    captureRegionalRaceResultRoundResult.totalLaps = 3;
                                    captureRegionalRaceResultRoundResult.totalTime = (double)eventMainSeedingroundResultViewModel.Top3Consecutive;
                                }
                                else if (eventMainSeedingroundResultViewModel.Top2Consecutive != -1)
                                {
                                    captureRegionalRaceResultRoundResult.totalLaps = 2;
                                    captureRegionalRaceResultRoundResult.totalTime = (double)eventMainSeedingroundResultViewModel.Top2Consecutive;
                                }
                                else if (eventMainSeedingroundResultViewModel.FastestLap != -1)
                                {
                                    captureRegionalRaceResultRoundResult.totalLaps = 1;
                                    captureRegionalRaceResultRoundResult.totalTime = (double)eventMainSeedingroundResultViewModel.FastestLap;
                                }
                                else
                                {
                                    captureRegionalRaceResultRoundResult.totalLaps = 0;
                                    captureRegionalRaceResultRoundResult.totalTime = 0;
                                }

                                captureRegionalRaceResultResult.roundResults.Add(captureRegionalRaceResultRoundResult);
                            }

                            // A pilot's result is added only after all of its round results are
                            // filled in.
                            captureRegionalRaceResultRequest.data.results.Add(captureRegionalRaceResultResult);
                        }
                    }
                }

                // Bracket standings are taken from the generated final results. Pilots without a
                // CalneVo pilot ID are sent as 0.
                var finalResults = EventHelper.GenerateFinalResultsForEvent(eventLID, true);

                // One bracket entry is sent for each final result, and the bracket order number is
                // the final position.
                foreach (var result in finalResults)
                {
                    CaptureRegionalRaceResultBracketResult captureRegionalRaceResultBracketResult = new CaptureRegionalRaceResultBracketResult();
                    captureRegionalRaceResultBracketResult.orderNumber = (int)result.Position;
                    captureRegionalRaceResultBracketResult.pilotId = result.DriverCalneVoPilotID != null ? (int)result.DriverCalneVoPilotID : 0;

                    captureRegionalRaceResultRequest.data.bracketResults.Add(captureRegionalRaceResultBracketResult);
                }

                var captureRegionalRaceResultResponse = ScoringEngineGlobal.CalneVoWorker.SendCaptureRegionalRaceResultRequest(captureRegionalRaceResultRequest,
                                                                                                                               (int)modelEvent.CalneVoRaceID);
                // Only a response whose status is true counts as success. A null response falls
                // into the error branch, and its description is null.
                if (captureRegionalRaceResultResponse?.status == true)
                {
                    ScoringEngineGlobal.ShowInformationMessage("Report Final Results to CalneVo", "Final results reported successfully.");
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo Error", captureRegionalRaceResultResponse?.statusDescription);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user but, unlike the import method, are not logged.
                ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo Error", ex.ToString());
            }
        }

        /// <summary>
        /// Builds a view model for each CalneVo entry and links each one to a local driver when one
        /// matches. A null entry list gives an empty result.
        /// </summary>
        public static List<CalneVoDriverViewModel> ConvertRaceViewResponseDataEntriesToCalneVoDriverViewModels(CalneVoEventViewModel calneVoEventViewModel, List<RaceViewResponseDataEntry> raceViewResponseDataEntries)
        {
            List<CalneVoDriverViewModel> calneVoDriverViewModels = new List<CalneVoDriverViewModel>();
            if (raceViewResponseDataEntries == null) { return calneVoDriverViewModels; }

            // All drivers are loaded once. The list is then changed locally, so a driver that has
            // been matched cannot match again.
            List<model.Driver> drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            foreach (RaceViewResponseDataEntry raceViewResponseDataEntry in raceViewResponseDataEntries)
            {
                CalneVoDriverViewModel calneVoDriverViewModel = new CalneVoDriverViewModel(calneVoEventViewModel, raceViewResponseDataEntry);
                // The first match is by CalneVo pilot ID, and this pass does not check whether the
                // driver is active.
                model.Driver driver = drivers.Where(x => x.CalneVoPilotID == calneVoDriverViewModel.PilotID).FirstOrDefault();
                if (driver == null)
                {
                    // The second pass looks only at active drivers. It compares the first and last
                    // names case-insensitively, or the nickname when the entry has one. Names that
                    // are null on both sides compare equal, so a driver with no names matches an
                    // entry with no names.
                    driver = drivers.Where(x => x.IsActive &&
                                               ((x.FirstName?.ToUpper() == calneVoDriverViewModel.FirstName?.ToUpper() && x.LastName?.ToUpper() == calneVoDriverViewModel.LastName?.ToUpper()) ||
                                               (x.IsActive && calneVoDriverViewModel.NickName != null && x.NickName?.ToUpper() == calneVoDriverViewModel.NickName?.ToUpper())))
                                        .FirstOrDefault();
                }
                if (driver == null)
                {
                    // The third pass uses the same name and nickname rules without the active
                    // check, so inactive drivers can still be linked.
                    driver = drivers.Where(x => (x.FirstName?.ToUpper() == calneVoDriverViewModel.FirstName?.ToUpper() && x.LastName?.ToUpper() == calneVoDriverViewModel.LastName?.ToUpper()) ||
                                                (calneVoDriverViewModel.NickName != null && x.NickName?.ToUpper() == calneVoDriverViewModel.NickName?.ToUpper()))
                                            .FirstOrDefault();
                }

                // With no match, the entry is marked as a new driver with no local ID.
                if (driver is null)
                {
                    calneVoDriverViewModel.IsNewDriver = true;
                    calneVoDriverViewModel.DriverLID = null;
                }
                else
                {
                    calneVoDriverViewModel.IsNewDriver = false;
                    calneVoDriverViewModel.DriverLID = driver.LID;
                    // Removing the matched driver stops a later entry with the same name from
                    // linking to it. That entry then matches another driver or becomes new.
                    drivers.Remove(driver);
                }

                calneVoDriverViewModels.Add(calneVoDriverViewModel);
            }

            return calneVoDriverViewModels;
        }
    }
}
