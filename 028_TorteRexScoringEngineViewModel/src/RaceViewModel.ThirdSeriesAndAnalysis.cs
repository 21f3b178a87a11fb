/*
 * Recomputes the live standings for the third series, builds a driver's analysis history, posts
 * race announcements, and plays a test of the start audio, all on the shared race view model. The
 * standings update refreshes each entry's live data, ranks the results, refreshes points, re-sorts
 * by position and then updates position-change indicators; aggregate series also rebuild the
 * manufacturer standings from those entries' event results. The analysis loader follows a chain of
 * lookups from event registrations to race entries, races, rounds and classes, and then loads
 * practice sessions within the event's time range. Announcement checks keep the last text posted
 * for each kind, so the same message is not posted twice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.Logging;
using TorteRex.Alvedor.Broadcasting;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using System.Text.Json;
using TorteRex.SharedResources;
using TorteRex.DeviceCenter.RMonitor.Module;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase,
        IScoringEngineViewModel,
        IScoringEnginePersistentViewModel,
        IDataErrorInfo
    {
        #region Persistent processing

        /// <summary>
        /// Standings update for the third series: the series type picks one of two near-identical
        /// pipelines, and any exception is logged instead of being thrown.
        /// </summary>
        private void UpdateThirdSeriesEventEstimatedPositions()
        {
            // Nothing here is rethrown. If one step fails, entries that were already refreshed
            // keep their new values and the rest keep their old ones.
            try
            {
                //select the race class sorting type based on sort or finish sort.  If finish, if the race is complete then use it.
                var thirdRaceClassSortingType = IsUsingFinishRaceClassSorting && (_currentRaceSelectionRaceViewModel?.IsComplete ?? false) ? FinishRaceClassSortingType : RaceClassSortingType;

                // If no series is selected, or its type is neither Event nor SeriesAggregate,
                // neither branch runs and the update does nothing.
                if (_thirdSeriesEstimatedPositionSeries?.Type == SeriesType.Event)
                {
                    // An empty or missing list ends the update early, because ranking and sorting
                    // would have nothing to work on.
                    if (ThirdSeriesEstimatedPositionViewModels == null ||
                        ThirdSeriesEstimatedPositionViewModels.Count == 0)
                        return;

                    foreach (var thirdSeriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        // Every entry gets the same inputs. _rounds.ToList() builds a new list for
                        // each entry.
                        thirdSeriesEstimatedPositionViewModel.RefreshLiveData(_thirdSeriesEstimatedPositionSeries,
                            _thirdSeriesEventViewModels, _thirdSeriesEvent, ScoringEngineGlobal.SelectedTrack,
                            ScoringEngineGlobal.SelectedEvent, _rounds.ToList(),
                            _currentRaceSelectionRaceViewModel?.Race,
                            _qualifyingThirdSeriesPositionPointViewModels,
                            _finalResultThirdSeriesPositionPointViewModels,
                            thirdRaceClassSortingType,
                            _eventRoundTypePointRule,
                            _eventRoundTypePositionPoints);
                    }

                    // Ranking runs only after every entry's live data has been refreshed, so the
                    // ranks are based on all the current totals, and the tie breaker comes from
                    // the series.
                    SeriesHelper.RankSeriesResultViewModels(ThirdSeriesEstimatedPositionViewModels
                            .Select(x => x.SeriesResultViewModel)
                            .ToList(),
                        _thirdSeriesEstimatedPositionSeries.TieBreakerRule);

                    foreach (var thirdSeriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        // Points are refreshed after ranking and before the sort, so the sort and
                        // the display read values from this pass.
                        thirdSeriesEstimatedPositionViewModel.RefreshPoints();
                    }

                    // A sorted copy is made first so the helper can reorder the bound collection
                    // to match it.
                    var tempSortedThirdSeriesEstimatedPositionViewModels =
                        ThirdSeriesEstimatedPositionViewModels
                            .OrderBy(x => x.Position)
                            .ToList();

                    // The helper's return value is assigned back to the property, so the property
                    // holds whatever collection the helper returns.
                    ThirdSeriesEstimatedPositionViewModels = SeriesHelper
                            .SortSeriesEstimatedPositionViewModelsInPlace(
                                tempSortedThirdSeriesEstimatedPositionViewModels,
                                ThirdSeriesEstimatedPositionViewModels);

                    foreach (var seriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        // Position change indicators are refreshed last, after the new positions
                        // and order are known.
                        seriesEstimatedPositionViewModel.RefreshPositionChange();
                    }
                }
                else if (_thirdSeriesEstimatedPositionSeries?.Type == SeriesType.SeriesAggregate &&
                         ThirdSeriesEstimatedPositionViewModels != null &&
                         ThirdSeriesEstimatedPositionViewModels.Count != 0)
                {
                    //refresh live data
                    foreach (var seriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        // This is the same refresh as in the Event branch. The aggregate branch
                        // puts its empty-list guard in the branch condition instead of returning
                        // early.
                        seriesEstimatedPositionViewModel.RefreshLiveData(_thirdSeriesEstimatedPositionSeries,
                            _thirdSeriesEventViewModels, _thirdSeriesEvent, ScoringEngineGlobal.SelectedTrack,
                            ScoringEngineGlobal.SelectedEvent, _rounds.ToList(),
                            _currentRaceSelectionRaceViewModel?.Race,
                            _qualifyingThirdSeriesPositionPointViewModels,
                            _finalResultThirdSeriesPositionPointViewModels,
                            thirdRaceClassSortingType,
                            _eventRoundTypePointRule,
                            _eventRoundTypePositionPoints);
                    }

                    //rank results
                    SeriesHelper.RankSeriesResultViewModels(ThirdSeriesEstimatedPositionViewModels
                            .Select(x => x.SeriesResultViewModel)
                            .ToList(),
                            _thirdSeriesEstimatedPositionSeries.TieBreakerRule);

                    // raw points could be calculated different than computed due to discard method
                    foreach (var seriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        // The order after ranking matters here: a discard method can make raw
                        // points differ from computed points, so points are read again after
                        // ranking.
                        seriesEstimatedPositionViewModel.RefreshPoints();
                    }

                    //sort view models
                    var tempSortedThirdSeriesEstimatedPositionViewModels =
                        ThirdSeriesEstimatedPositionViewModels
                            .OrderBy(x => x.Position)
                            .ToList();

                    // The sorted list is reconciled into the bound collection, and the result is
                    // reassigned, as in the Event branch.
                    ThirdSeriesEstimatedPositionViewModels =
                        SeriesHelper.SortSeriesEstimatedPositionViewModelsInPlace(
                            tempSortedThirdSeriesEstimatedPositionViewModels,
                            ThirdSeriesEstimatedPositionViewModels);

                    foreach (var seriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
                    {
                        //compose position change indicator
                        seriesEstimatedPositionViewModel.RefreshPositionChange();
                    }

                    //manufacturer results
                    if (ThirdSeriesManufacturerEstimatedPositionViewModels != null &&
                        ThirdSeriesManufacturerEstimatedPositionViewModels.Count != 0)
                    {
                        //load data into series manufacturer results
                        long startEventOrderNumber = 1;
                        // Every manufacturer receives all event results flattened from every
                        // driver entry, together with the same starting event order number of 1.
                        foreach (var seriesManufacturerResultViewModel in ThirdSeriesManufacturerEstimatedPositionViewModels)
                        {
                            // SelectMany flattens each entry's per-event results into one list,
                            // which is rebuilt for each manufacturer.
                            seriesManufacturerResultViewModel.RefreshLiveData(
                                ThirdSeriesEstimatedPositionViewModels
                                    .Select(x => x.SeriesResultViewModel)
                                    .SelectMany(x => x.SeriesEventResultViewModels)
                                    .ToList(), startEventOrderNumber);
                        }

                        // The list was checked to be non-empty just above, so Max has at least one
                        // element and cannot throw on an empty sequence.
                        var tempLargestFinish =
                            ThirdSeriesManufacturerEstimatedPositionViewModels
                                .Max(x =>
                                    x.GetLargestPositionFinish());

                        //calculate points / tie breakers
                        foreach (var seriesManufacturerResultViewModel in ThirdSeriesManufacturerEstimatedPositionViewModels)
                        {
                            // Every manufacturer computes its tie breakers against the same
                            // largest finish found across all manufacturers, limited to the
                            // configured race classes.
                            seriesManufacturerResultViewModel.CalculateTieBreakers(tempLargestFinish,
                                _thirdSeriesManufacturerRaceClassesToUse);
                        }

                        //rank results
                        var tempSortedThirdSeriesManufacturerEstimatedPositionViewModels =
                            ThirdSeriesManufacturerEstimatedPositionViewModels
                                .OrderByDescending(x => x.Points)
                                .ThenByDescending(x => x.PositionCountList)
                                .ThenBy(x => x.BestFinishSumInLastEvent)
                                .ToList();

                        // Positions are handed out from 1 in sorted order, and ties never share a
                        // position. For example, manufacturers with 50, 50 and 40 points and equal
                        // tie breakers get positions 1, 2 and 3 in the order the sort leaves them.
                        long tempPositionCounter = 1;
                        foreach (var seriesManufacturerResultViewModel in tempSortedThirdSeriesManufacturerEstimatedPositionViewModels
                                     .Select(x => x.SeriesManufacturerResultViewModel)
                                     .ToArray())
                        {
                            // Position is set on the inner manufacturer result, not on the
                            // wrapping estimated-position view model.
                            seriesManufacturerResultViewModel.Position = tempPositionCounter;
                            ++tempPositionCounter;
                        }

                        //sort view models
                        ThirdSeriesManufacturerEstimatedPositionViewModels =
                            SeriesHelper.SortSeriesManufacturerEstimatedPositionViewModelsInPlace(
                                tempSortedThirdSeriesManufacturerEstimatedPositionViewModels,
                                ThirdSeriesManufacturerEstimatedPositionViewModels);

                        //refresh list that position won't be visible but refresh in case one was added or removed
                        foreach (var seriesManufacturerEstimatedPositionViewModel in ThirdSeriesManufacturerEstimatedPositionViewModels)
                        {
                            // Points and position change are refreshed after the reorder so the
                            // bound rows show this pass's values.
                            seriesManufacturerEstimatedPositionViewModel.RefreshPoints();
                            seriesManufacturerEstimatedPositionViewModel.RefreshPositionChange();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors go to the error log with the method name, and the UI keeps whatever state
                // was reached before the failure.
                Logger.LogAndSend(nameof(UpdateThirdSeriesEventEstimatedPositions), exception.ToString(), @"ErrorLog.txt");
            }
        }

        #endregion

        #region Analysis

        /// <summary>
        /// Builds the selected driver's race entries and practice sessions for the selected event,
        /// and marks the rows that belong to the selected race's class.
        /// </summary>
        private void LoadAnalysisSelectedDriver(Driver driver)
        {
            // Any missing driver, event, round or race leaves the existing analysis collections as
            // they are.
            if (driver == null)
                return;

            if (ScoringEngineGlobal.SelectedEvent == null)
                return;

            if (ScoringEngineGlobal.SelectedRound == null)
                return;

            if (ScoringEngineGlobal.SelectedRace == null)
                return;

            var tempAnalysisRaceEntryViewModels = new List<AnalysisRaceEntryViewModel>();
            var tempAnalysisPracticeSessionViewModels = new List<AnalysisPracticeSessionViewModel>();

            // Registrations are matched by event and driver. Each of the next lookups uses the IDs
            // from the previous one: registrations give race entries, entries give races, and
            // races give rounds.
            var tempEventRegistrations =
                ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventLIDDriverLID(
                    ScoringEngineGlobal.SelectedEvent.LID, driver.LID);

            var tempRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventRegistrationLIDList(
                tempEventRegistrations
                    .Select(x => x.LID)
                    .ToList());

            var tempRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceLIDList(
                tempRaceEntries
                    .Select(x => x.RaceLID)
                    .ToList());

            var tempRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByRoundLIDList(
                tempRaces
                    .Select(x => x.RoundLID)
                    .ToList());

            var tempRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(
                ScoringEngineGlobal.SelectedEvent.LID);

            // A race entry is dropped if its race, its round, or its class from this event cannot
            // be found, so every row built here has all three.
            foreach (var raceEntry in tempRaceEntries)
            {
                var tempRace = tempRaces
                    .Where(x => x.LID == raceEntry.RaceLID)
                    .FirstOrDefault();

                if (tempRace == null)
                    continue;

                var tempRound = tempRounds.Where(x => x.LID == tempRace.RoundLID).FirstOrDefault();

                if (tempRound == null)
                    continue;

                var tempRaceClass = tempRaceClasses
                    .Where(x => x.LID == tempRace.RaceClassLID)
                    .FirstOrDefault();

                if (tempRaceClass == null)
                    continue;

                // Rows are highlighted "Yellow" when their class matches the class of the selected
                // race, and "White" otherwise.
                string tempHighlightType = "White";

                if (tempRaceClass != null)
                    if (tempRaceClass.LID == ScoringEngineGlobal.SelectedRace.RaceClassLID)
                        tempHighlightType = "Yellow";

                tempAnalysisRaceEntryViewModels
                    .Add(new AnalysisRaceEntryViewModel(
                        tempHighlightType,
                        tempRound,
                        tempRace,
                        tempRaceClass,
                        raceEntry));
            }

            // Race entry rows are ordered from the highest round order number down.
            tempAnalysisRaceEntryViewModels = tempAnalysisRaceEntryViewModels
                .OrderByDescending(x => x.RoundOrderNumber)
                .ToList();

            // Practice sessions are limited to the selected track and this driver, with start
            // times between the event's local start and end, converted to UTC microseconds.
            var tempPracticeSessions =
                ScoringEngineGlobal.DataManager.GetPracticeSessionsByTrackLIDDriverLIDStartMicrosecondsUTCRange(
                    ScoringEngineGlobal.SelectedTrack.LID, driver.LID,
                    ScoringEngineGlobal.SelectedEvent.StartDateTime.ConvertDateTimeLocalToMicrosecondsUTC(),
                    ScoringEngineGlobal.SelectedEvent.EndDateTime.ConvertDateTimeLocalToMicrosecondsUTC());

            foreach (var practiceSession in tempPracticeSessions)
            {
                // Unlike race entries, a practice session is kept even when its class is not
                // found. In that case the class is passed as null and the row stays "White".
                var tempRaceClass = tempRaceClasses
                    .Where(x => x.LID == practiceSession.RaceClassLID)
                    .FirstOrDefault();

                string tempHighlightType = "White";

                if (tempRaceClass != null)
                    if (tempRaceClass.LID == ScoringEngineGlobal.SelectedRace.RaceClassLID)
                        tempHighlightType = "Yellow";

                tempAnalysisPracticeSessionViewModels
                    .Add(new AnalysisPracticeSessionViewModel(
                        tempHighlightType,
                        practiceSession, tempRaceClass));
            }

            // Practice rows are ordered with the latest start time first.
            tempAnalysisPracticeSessionViewModels = tempAnalysisPracticeSessionViewModels
                .OrderByDescending(x => x.StartMicrosecondsUTC)
                .ToList();

            // Both collections are replaced with new instances rather than changed in place, and
            // they are assigned only after all the lists are complete.
            AnalysisRaceEntryViewModels =
                new ObservableCollection<AnalysisRaceEntryViewModel>(
                    tempAnalysisRaceEntryViewModels);

            AnalysisPracticeSessionViewModels =
                new ObservableCollection<AnalysisPracticeSessionViewModel>(
                    tempAnalysisPracticeSessionViewModels);
        }

        #endregion

        #region Race Announcements

        /// <summary>
        /// Resetting the stored texts lets the next check announce the current holeshot, leader or
        /// fast lap again, even if they have not changed.
        /// </summary>
        private void ClearRaceAnnouncements()
        {
            RaceAnnouncementViewModels.Clear();
            
            _lastLeadChangeAnnouncement = string.Empty;
            _lastFastLapAnnouncement = string.Empty;
            _lastHoleshotAnnouncement = string.Empty;
        }

        public void AddRaceAnnouncement(long microsecondsUTC, string message)
        {
            // The UTC microsecond timestamp is converted to local time once, and that value is
            // used for both the stored time text and the appended message time.
            var tempTimeWithTimeZone = microsecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal();
            // The "T" format is the culture's long time pattern, which is kept separately from the
            // message text.
            string tempTimeString = tempTimeWithTimeZone.ToString("T");
            // The message ends with a 12-hour time. For example, a local time of 14:05:09 gives
            // "... at: 2:05:09 PM".
            message = $"{message} at: {tempTimeWithTimeZone.ToString("h:mm:ss tt")}";

            var tempRaceAnnouncementViewModel = new RaceAnnouncementViewModel(this, microsecondsUTC, tempTimeString, message);
            
            // Invoke runs the add on the application's dispatcher thread and blocks the caller
            // until it is done, so the bound collection is changed on that thread.
            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                RaceAnnouncementViewModels.Add(tempRaceAnnouncementViewModel);
            });
        }

        /// <summary>
        /// Each check builds a text and posts it only when it differs from the stored text for that
        /// check, so calling this again with unchanged data posts nothing new.
        /// </summary>
        private void LookForRaceAnnouncements()
        {
            //check holeshot data
            var tempHoleshotRaceEntryLiveViewModel = _raceEntryLiveViewModels
                .Where(x => x.HoleShotTime != null)
                .OrderBy(x => x.HoleShotTime)
                .FirstOrDefault();

            if (tempHoleshotRaceEntryLiveViewModel != null)
            {
                // The text includes the holeshot time, so a different time for the same driver
                // counts as a new announcement.
                if (_lastHoleshotAnnouncement !=
                    $"#{tempHoleshotRaceEntryLiveViewModel.PermanentNumber} {tempHoleshotRaceEntryLiveViewModel.DriverName} holeshot {tempHoleshotRaceEntryLiveViewModel.HoleShotTime}")
                {
                    _lastHoleshotAnnouncement =
                        $"#{tempHoleshotRaceEntryLiveViewModel.PermanentNumber} {tempHoleshotRaceEntryLiveViewModel.DriverName} holeshot {tempHoleshotRaceEntryLiveViewModel.HoleShotTime}";

                    // The announcement is stamped with the current time, not with the holeshot
                    // time.
                    AddRaceAnnouncement(TimeHelper.MicrosecondsUTCNow, _lastHoleshotAnnouncement);
                }
            }

            //check lead change data
            if (SortingType == SortingType.DurationThenGap ||
                SortingType == SortingType.PointsThenDurationThenGap ||
                SortingType == SortingType.PointsThenFewestPenalty)
            {
                var tempLeaderRaceEntryLiveViewModels = _raceEntryLiveViewModels
                    .Where(x => x.Position == 1)
                    .ToList();

                // Exactly one entry must be in position 1. If none is, or if two share position 1,
                // nothing is announced.
                if (tempLeaderRaceEntryLiveViewModels.Count == 1)
                {
                    var tempLeaderRaceEntryLiveViewModel = tempLeaderRaceEntryLiveViewModels.First();

                    // The leader text does not include any timing, so the same driver keeps the
                    // lead without a new announcement.
                    if (_lastLeadChangeAnnouncement !=
                        $"#{tempLeaderRaceEntryLiveViewModel.PermanentNumber} {tempLeaderRaceEntryLiveViewModel.DriverName} new leader")
                    {
                        _lastLeadChangeAnnouncement =
                            $"#{tempLeaderRaceEntryLiveViewModel.PermanentNumber} {tempLeaderRaceEntryLiveViewModel.DriverName} new leader";

                        AddRaceAnnouncement(TimeHelper.MicrosecondsUTCNow, _lastLeadChangeAnnouncement);
                    }
                }
            }

            //check fast lap change data
            if (SortingType == SortingType.FastestLap)
            {
                // For fastest-lap sorting, the first entry flagged as having the race's fastest
                // lap is used.
                var tempFastLapRaceEntryLiveViewModel = _raceEntryLiveViewModels
                    .Where(x => x.IsFastestLapInRace == true)
                    .FirstOrDefault();

                // With no flagged entry, no fast lap announcement is made.
                if (tempFastLapRaceEntryLiveViewModel != null)
                {
                    // The text includes the lap time, so a faster lap by the same driver produces
                    // a new announcement.
                    if (_lastLeadChangeAnnouncement !=
                        $"#{tempFastLapRaceEntryLiveViewModel.PermanentNumber} {tempFastLapRaceEntryLiveViewModel.DriverName} new fastest lap of {tempFastLapRaceEntryLiveViewModel.FastestLap}")
                    {
                        _lastLeadChangeAnnouncement =
                            $"#{tempFastLapRaceEntryLiveViewModel.PermanentNumber} {tempFastLapRaceEntryLiveViewModel.DriverName} new fastest lap of {tempFastLapRaceEntryLiveViewModel.FastestLap}";

                        AddRaceAnnouncement(TimeHelper.MicrosecondsUTCNow, _lastLeadChangeAnnouncement);
                    }
                }
            }
        }

        #endregion

        #region Audio Playback

        /// <summary>
        /// Plays the countdown using the current event race class settings, then optionally the
        /// start sound, so the start audio can be heard without starting a race.
        /// </summary>
        private async Task TestStartAudioAsync()
        {
            // The countdown is awaited first, so the start-of-race sound cannot play until the
            // tones and any start delay have finished.
            await PlayCountdownToStartRaceTonesAsync(
                _eventRaceClassSetting.CountdownAudioType,
                _eventRaceClassSetting.CountdownTicks,
                _eventRaceClassSetting.CountdownTickDelaySeconds,
                _eventRaceClassSetting.IsStartDelayRandom,
                _eventRaceClassSetting.StartDelayRandomFromSeconds,
                _eventRaceClassSetting.StartDelayRandomToSeconds,
                _eventRaceClassSetting.StartDelaySeconds);

            // The start-of-race sound plays only when the global setting for it is enabled.
            if (ScoringEngineGlobal.RaceSoundsStartOfTheRace)
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsStartOfTheRace);
        }

        #endregion
    }
}
