/*
 * Rebuilds the second-series estimated-position data for the current race. It first clears every
 * cached second-series collection. It then returns with empty lists when no round or race is
 * selected, when the tab is hidden or when no series resolves. Otherwise it loads the series
 * events and the qualifying and final point tables. For a driver or manufacturer series, it
 * overlays freshly generated per-event results onto the stored live results, removes the selected
 * event's result and recomputes totals. It then wraps the selected race class's entries and links
 * them to live race entries and event estimates before running
 * UpdateSecondSeriesEventEstimatedPositions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Private Members

        /// <summary>
        /// The attach steps near the end only find partners already held in
        /// _raceEntryLiveViewModels and _raceEFPViewModels, so those lists must be filled before
        /// this runs. An entry with no partner is simply left unattached.
        /// </summary>
        private void LoadSecondSeriesEventEstimatedPositionData()
        {
            // Every field and property is reset before any check, so each early return below
            // leaves empty collections rather than data from a previously selected round, race or
            // series.
            SecondSeriesEstimatedPositionSeries = null;
            _secondSeriesEventViewModels = [];
            _secondSeriesEvent = null;
            _qualifyingSecondSeriesPositionPointViewModels = [];
            _finalResultSecondSeriesPositionPointViewModels = [];
            SecondSeriesEstimatedPositionViewModels = [];
            _secondSeriesManufacturerRaceClassesToUse = [];
            SecondSeriesManufacturerEstimatedPositionViewModels = [];

            // Without a round and a selected race there is no round type or race class to resolve
            // the second series from.
            if (_currentRound == null || _currentRaceSelectionRaceViewModel == null)
            {
                // Each early exit assigns a new empty list to the property the view binds to.
                SecondSeriesEstimatedPositionViewModels = [];
                return;
            }

            // Visibility is recomputed before it is read, so the gate reflects the current round
            // and race rather than a stale value.
            UpdateIsEstimatedPositionSecondSeriesTabVisible();
            if (!IsEstimatedPositionSecondSeriesTabVisible)
            {
                SecondSeriesEstimatedPositionViewModels = [];
                return;
            }

            // The series is resolved from the user name, the selected event's LID (0 when no event
            // is selected), the round type and the race class; a null result means no second
            // series applies here.
            SecondSeriesEstimatedPositionSeries = AccountOverrideHelper.GetSecondSeriesForSeriesEstimatedPosition(
                ScoringEngineGlobal.UserName,
                ScoringEngineGlobal.SelectedEvent?.LID ?? 0,
                _currentRound?.Type,
                _currentRaceSelectionRaceViewModel?.RaceClassLID
                );

            if (SecondSeriesEstimatedPositionSeries == null)
            {
                SecondSeriesEstimatedPositionViewModels = [];
                return;
            }

            // The series event view models are kept for the per-event lookups further down.
            // _secondSeriesEvent is the series entry whose EventLID equals the selected event, or
            // null when that event is not part of this series.
            _secondSeriesEventViewModels = SeriesHelper.LoadSeriesEventViewModels(_secondSeriesEstimatedPositionSeries.LID);
            List<SeriesEvent> seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsSeriesLID(_secondSeriesEstimatedPositionSeries.LID);
            _secondSeriesEvent = seriesEvents.Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID).FirstOrDefault();

            // Both point tables are loaded by point type and ordered by position, then stored in
            // fields; this method does not read them again after storing them.
            _qualifyingSecondSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(
                ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_secondSeriesEstimatedPositionSeries.LID, SeriesPointType.QualifyingResult)
                );
            _finalResultSecondSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(
                ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_secondSeriesEstimatedPositionSeries.LID, SeriesPointType.FinalResult)
                );

            // Only Driver and Manufacturer series get branches; any other type falls through to
            // the final update call with all lists still empty from the reset at the top.
            if (_secondSeriesEstimatedPositionSeries.Type == SeriesType.Driver)
            {
                #region Driver

                // Stored results are loaded and filtered to active ones, so inactive entries never
                // reach the merge, the totals or the estimate rows.
                List<SeriesResultViewModel> liveSecondSeriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_secondSeriesEstimatedPositionSeries.LID);
                liveSecondSeriesResultViewModels = [.. liveSecondSeriesResultViewModels.Where(x => x.IsActive)];

                // A fresh set of results is generated from the series, its positions and points
                // are refreshed, and each generated result's totals are then computed with the
                // series' participation and attendance settings.
                List<SeriesResultViewModel> generatedSecondSeriesResultViewModels = SeriesHelper.GenerateSeriesResultViewModels(_secondSeriesEstimatedPositionSeries, true);
                SeriesHelper.RefreshSeriesResultViewModelPositionsAndPoints(_secondSeriesEstimatedPositionSeries, true, generatedSecondSeriesResultViewModels);

                foreach (SeriesResultViewModel generatedSecondSeriesResultViewModel in generatedSecondSeriesResultViewModels.ToArray())
                {
                    generatedSecondSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(
                        _secondSeriesEstimatedPositionSeries.ParticipationPoints,
                        _secondSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                        _secondSeriesEstimatedPositionSeries.AttendancePoints
                        );
                }

                // Each live result is paired with the generated result for the same driver and
                // race class. For example, the live row for driver 12 in class 4 takes its figures
                // from the generated row for driver 12 in class 4. A live result with no generated
                // twin keeps its stored event results untouched.
                foreach (SeriesResultViewModel secondSeriesResultViewModel in liveSecondSeriesResultViewModels.ToArray())
                {
                    SeriesResultViewModel generatedSecondSeriesResultViewModel = generatedSecondSeriesResultViewModels
                        .Where(x => x.DriverLID == secondSeriesResultViewModel.DriverLID && x.RaceClassLID == secondSeriesResultViewModel.RaceClassLID)
                        .FirstOrDefault();
                    if (generatedSecondSeriesResultViewModel == null)
                    {
                        continue;
                    }

                    // The loop runs over a copy, and each stored event result is matched to the
                    // generated one for the same event. Events the generator did not produce are
                    // skipped and keep their stored values.
                    foreach (SeriesEventResultViewModel secondSeriesEventResultViewModel in secondSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        SeriesEventResultViewModel generatedSeriesEventResultViewModel = generatedSecondSeriesResultViewModel.SeriesEventResultViewModels
                            .Where(x => x.EventLID == secondSeriesEventResultViewModel.EventLID)
                            .FirstOrDefault();

                        if (generatedSeriesEventResultViewModel == null)
                        {
                            continue;
                        }

                        // The result values are copied first. Then the live SeriesEvent is
                        // attached, found through the series event view models and null when no
                        // view model has that event. Then the in-memory multi-main figures are
                        // copied.
                        secondSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);

                        SeriesEvent liveSecondSeriesEvent = _secondSeriesEventViewModels
                            .Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID)
                            .FirstOrDefault()?.GetSeriesEvent();

                        secondSeriesEventResultViewModel.RefreshSeriesEvent(liveSecondSeriesEvent);

                        // Copies the main count, then race ID, race LID, position and points for
                        // the single, double and triple main in that order.
                        secondSeriesEventResultViewModel.SetMultiMainInMemoryProperties(
                            generatedSeriesEventResultViewModel.MultiMainCount,
                            generatedSeriesEventResultViewModel.SingleMainRaceID,
                            generatedSeriesEventResultViewModel.SingleMainRaceLID,
                            generatedSeriesEventResultViewModel.SingleMainPosition,
                            generatedSeriesEventResultViewModel.SingleMainPoints,
                            generatedSeriesEventResultViewModel.DoubleMainRaceID,
                            generatedSeriesEventResultViewModel.DoubleMainRaceLID,
                            generatedSeriesEventResultViewModel.DoubleMainPosition,
                            generatedSeriesEventResultViewModel.DoubleMainPoints,
                            generatedSeriesEventResultViewModel.TripleMainRaceID,
                            generatedSeriesEventResultViewModel.TripleMainRaceLID,
                            generatedSeriesEventResultViewModel.TripleMainPosition,
                            generatedSeriesEventResultViewModel.TripleMainPoints
                            );
                    }
                }

                // The selected event's result is removed from every active live result, across all
                // race classes, and totals are recalculated without it. For example, a driver with
                // results for three events, one of them the selected event, is left with two, and
                // the recalculated totals cover those two only.
                foreach (SeriesResultViewModel secondSeriesResultViewModel in liveSecondSeriesResultViewModels)
                {
                    SeriesEventResultViewModel seriesEventResultViewModel = secondSeriesResultViewModel.SeriesEventResultViewModels
                        .Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID)
                        .FirstOrDefault();
                    if (seriesEventResultViewModel != null)
                    {
                        secondSeriesResultViewModel.SeriesEventResultViewModels.Remove(seriesEventResultViewModel);
                        secondSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(
                            _secondSeriesEstimatedPositionSeries.ParticipationPoints,
                            _secondSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                            _secondSeriesEstimatedPositionSeries.AttendancePoints
                            );
                    }
                }

                // Only results in the selected race's class are kept; the class comes from
                // ScoringEngineGlobal.SelectedRace, not from _currentRaceSelectionRaceViewModel.
                // Drivers for those results are then fetched in one call.
                liveSecondSeriesResultViewModels = [.. liveSecondSeriesResultViewModels.Where(x => x.RaceClassLID == ScoringEngineGlobal.SelectedRace?.RaceClassLID)];
                List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(liveSecondSeriesResultViewModels.Select(x => x.DriverLID).ToList());
                List<SeriesEstimatedPositionViewModel> seriesEstimatedPositionViewModels = [];
                foreach (SeriesResultViewModel secondSeriesResultViewModel in liveSecondSeriesResultViewModels)
                {
                    // A result whose driver is not in the fetched list is passed to the
                    // constructor with a null driver.
                    Driver secondSeriesDriver = drivers.Where(x => x.LID == secondSeriesResultViewModel.DriverLID).FirstOrDefault();

                    SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel = new(
                        secondSeriesResultViewModel,
                        secondSeriesDriver
                        );
                    seriesEstimatedPositionViewModels.Add(secondSeriesEstimatedPositionViewModel);
                }
                // The property gets a new list holding the same view model objects as the local
                // list, so the attach loops below, which walk the local list, affect the displayed
                // rows.
                SecondSeriesEstimatedPositionViewModels = [.. seriesEstimatedPositionViewModels];

                // The estimate update runs before the stamping loop, so
                // StampStartingPositionAndPriorPoints sees the state that update leaves behind;
                // swapping the two would stamp from the state before the update.
                UpdateSecondSeriesEventEstimatedPositions();

                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in SecondSeriesEstimatedPositionViewModels)
                {
                    secondSeriesEstimatedPositionViewModel.StampStartingPositionAndPriorPoints();
                }

                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in seriesEstimatedPositionViewModels)
                {
                    // The first live race entry with the same driver and race class is attached;
                    // with no match the row keeps no live entry.
                    RaceEntryLiveViewModel raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(
                        x => x.DriverLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.RaceClassLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID
                        ).FirstOrDefault();
                    if (raceEntryLiveViewModel != null)
                    {
                        secondSeriesEstimatedPositionViewModel.AttachRaceEntryLiveViewModel(raceEntryLiveViewModel);
                    }
                }

                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in seriesEstimatedPositionViewModels)
                {
                    // Event estimate rows are matched on the driver and their registration race
                    // class; the first match is attached, and none means no link.
                    EventEstimatedPositionViewModel eventEstimatedPositionViewModel = _raceEFPViewModels.Where(
                        x => x.DriverLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.EventRegistrationRaceClassLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID
                        ).FirstOrDefault();
                    if (eventEstimatedPositionViewModel != null)
                    {
                        secondSeriesEstimatedPositionViewModel.AttachEventEstimatedPositionViewModel(eventEstimatedPositionViewModel);
                    }
                }

                #endregion
            }
            else if (_secondSeriesEstimatedPositionSeries.Type == SeriesType.Manufacturer)
            {
                #region Manufacturer

                // Loads active stored results exactly as the driver branch does; only the
                // generation call below differs, passing false where the driver branch passes
                // true.
                List<SeriesResultViewModel> liveSecondSeriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_secondSeriesEstimatedPositionSeries.LID);
                liveSecondSeriesResultViewModels = [.. liveSecondSeriesResultViewModels.Where(x => x.IsActive)];

                List<SeriesResultViewModel> generatedSecondSeriesResultViewModels = SeriesHelper.GenerateSeriesResultViewModels(_secondSeriesEstimatedPositionSeries, false);
                SeriesHelper.RefreshSeriesResultViewModelPositionsAndPoints(_secondSeriesEstimatedPositionSeries, true, generatedSecondSeriesResultViewModels);

                foreach (SeriesResultViewModel generatedSecondSeriesResultViewModel in generatedSecondSeriesResultViewModels.ToArray())
                {
                    generatedSecondSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(
                        _secondSeriesEstimatedPositionSeries.ParticipationPoints,
                        _secondSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                        _secondSeriesEstimatedPositionSeries.AttendancePoints
                        );
                }

                // Same merge as in the driver branch: stored event results take their result, live
                // series event and multi-main figures from the generated twin for the same driver,
                // class and event.
                foreach (SeriesResultViewModel secondSeriesResultViewModel in liveSecondSeriesResultViewModels.ToArray())
                {
                    SeriesResultViewModel generatedSecondSeriesResultViewModel = generatedSecondSeriesResultViewModels
                        .Where(x => x.DriverLID == secondSeriesResultViewModel.DriverLID && x.RaceClassLID == secondSeriesResultViewModel.RaceClassLID)
                        .FirstOrDefault();
                    if (generatedSecondSeriesResultViewModel == null)
                    {
                        continue;
                    }

                    foreach (SeriesEventResultViewModel secondSeriesEventResultViewModel in secondSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        SeriesEventResultViewModel generatedSeriesEventResultViewModel = generatedSecondSeriesResultViewModel.SeriesEventResultViewModels
                            .Where(x => x.EventLID == secondSeriesEventResultViewModel.EventLID)
                            .FirstOrDefault();
                        if (generatedSeriesEventResultViewModel == null)
                        {
                            continue;
                        }

                        secondSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);

                        SeriesEvent liveSecondSeriesEvent = _secondSeriesEventViewModels
                            .Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID)
                            .FirstOrDefault()?.GetSeriesEvent();

                        secondSeriesEventResultViewModel.RefreshSeriesEvent(liveSecondSeriesEvent);

                        secondSeriesEventResultViewModel.SetMultiMainInMemoryProperties(
                            generatedSeriesEventResultViewModel.MultiMainCount,
                            generatedSeriesEventResultViewModel.SingleMainRaceID,
                            generatedSeriesEventResultViewModel.SingleMainRaceLID,
                            generatedSeriesEventResultViewModel.SingleMainPosition,
                            generatedSeriesEventResultViewModel.SingleMainPoints,
                            generatedSeriesEventResultViewModel.DoubleMainRaceID,
                            generatedSeriesEventResultViewModel.DoubleMainRaceLID,
                            generatedSeriesEventResultViewModel.DoubleMainPosition,
                            generatedSeriesEventResultViewModel.DoubleMainPoints,
                            generatedSeriesEventResultViewModel.TripleMainRaceID,
                            generatedSeriesEventResultViewModel.TripleMainRaceLID,
                            generatedSeriesEventResultViewModel.TripleMainPosition,
                            generatedSeriesEventResultViewModel.TripleMainPoints
                            );
                    }
                }

                // Distinct classes of the active live results are fetched in one call and stored;
                // they decide which classes feed the manufacturer results.
                List<long> raceClassLIDs = [.. liveSecondSeriesResultViewModels.Where(x => x.IsActive).Select(x => x.RaceClassLID).Distinct()];
                _secondSeriesManufacturerRaceClassesToUse = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

                long getFromPosition = 1;
                // Manufacturer results are generated here, before any current-event removal, so
                // they are built from the live results with the selected event's results still
                // present.
                List<SeriesManufacturerResultViewModel> generatedSecondSeriesManufacturerResultViewModels =
                    SeriesHelper.GenerateSeriesManufacturerResultViewModels(liveSecondSeriesResultViewModels, _secondSeriesManufacturerRaceClassesToUse, getFromPosition);

                List<SeriesManufacturerEstimatedPositionViewModel> seriesManufacturerEstimatedPositionViewModels = [];
                foreach (SeriesManufacturerResultViewModel generatedSecondSeriesManufacturerResultViewModel in generatedSecondSeriesManufacturerResultViewModels)
                {
                    SeriesManufacturerEstimatedPositionViewModel secondSeriesManufacturerEstimatedPositionViewModel = new(generatedSecondSeriesManufacturerResultViewModel);
                    seriesManufacturerEstimatedPositionViewModels.Add(secondSeriesManufacturerEstimatedPositionViewModel);
                }
                // Manufacturer rows are published, estimates are updated, and each row is stamped
                // with the selected event's LID, which is null when no event is selected.
                SecondSeriesManufacturerEstimatedPositionViewModels = [.. seriesManufacturerEstimatedPositionViewModels];

                UpdateSecondSeriesEventEstimatedPositions();

                foreach (SeriesManufacturerEstimatedPositionViewModel secondSeriesManufacturerEstimatedPositionViewModel in SecondSeriesManufacturerEstimatedPositionViewModels)
                {
                    secondSeriesManufacturerEstimatedPositionViewModel.StampStartingPositionAndPriorPoints(ScoringEngineGlobal.SelectedEvent?.LID);
                }

                // Unlike the driver branch, the selected event's result is removed only from the
                // selected race class's results, and only after the manufacturer results were
                // generated; other classes keep that event in their totals.
                var seriesResultViewModels = liveSecondSeriesResultViewModels.Where(x => x.RaceClassLID == ScoringEngineGlobal.SelectedRace?.RaceClassLID).ToList();
                foreach (SeriesResultViewModel secondSeriesResultViewModel in seriesResultViewModels)
                {
                    SeriesEventResultViewModel seriesEventResultViewModel = secondSeriesResultViewModel.SeriesEventResultViewModels
                        .Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID)
                        .FirstOrDefault();
                    if (seriesEventResultViewModel != null)
                    {
                        secondSeriesResultViewModel.SeriesEventResultViewModels.Remove(seriesEventResultViewModel);
                        secondSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(
                            _secondSeriesEstimatedPositionSeries.ParticipationPoints,
                            _secondSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                            _secondSeriesEstimatedPositionSeries.AttendancePoints
                            );
                    }
                }
                // Driver rows for the selected class are built as in the driver branch, with a
                // null driver where the lookup finds none.
                var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(seriesResultViewModels.Select(x => x.DriverLID).ToList());
                List<SeriesEstimatedPositionViewModel> viewModels = [];
                foreach (var liveSecondSeriesResultViewModel in seriesResultViewModels)
                {
                    Driver secondSeriesDriver = drivers.Where(x => x.LID == liveSecondSeriesResultViewModel.DriverLID).FirstOrDefault();

                    SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel = new(
                        liveSecondSeriesResultViewModel,
                        secondSeriesDriver
                        );
                    viewModels.Add(secondSeriesEstimatedPositionViewModel);
                }
                SecondSeriesEstimatedPositionViewModels = [.. viewModels];

                // The update runs again after the driver rows exist, so in this branch it runs
                // once with only manufacturer rows and once with both, ahead of the stamping loop.
                UpdateSecondSeriesEventEstimatedPositions();

                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in SecondSeriesEstimatedPositionViewModels)
                {
                    secondSeriesEstimatedPositionViewModel.StampStartingPositionAndPriorPoints();
                }

                // Links each driver row to its live race entry and then to its event estimate,
                // matching on driver and race class as in the driver branch.
                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in viewModels)
                {
                    RaceEntryLiveViewModel raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(
                        x => x.DriverLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.RaceClassLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID
                        ).FirstOrDefault();
                    if (raceEntryLiveViewModel != null)
                    {
                        secondSeriesEstimatedPositionViewModel.AttachRaceEntryLiveViewModel(raceEntryLiveViewModel);
                    }
                }

                foreach (SeriesEstimatedPositionViewModel secondSeriesEstimatedPositionViewModel in viewModels)
                {
                    EventEstimatedPositionViewModel eventEstimatedPositionViewModel = _raceEFPViewModels.Where(
                        x => x.DriverLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.EventRegistrationRaceClassLID == secondSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID
                        ).FirstOrDefault();
                    if (eventEstimatedPositionViewModel != null)
                    {
                        secondSeriesEstimatedPositionViewModel.AttachEventEstimatedPositionViewModel(eventEstimatedPositionViewModel);
                    }
                }

                #endregion
            }

            // This update runs after either branch and also when the series type matched neither,
            // in which case it sees only the lists cleared at the top.
            UpdateSecondSeriesEventEstimatedPositions();
        }
        #endregion
    }
}
