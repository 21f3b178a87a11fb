/*
 * Builds the estimated-standings data for the third series tab of the race screen. It first clears
 * every third-series collection, and it stops with them empty when there is no current round or
 * race selection, the tab is hidden, or no series is found for the user, event, round type and
 * class. Otherwise it loads the series events and the qualifying and final-result point tables,
 * then branches on the series type. A driver series merges freshly generated results into the
 * stored active results, removes the selected event's result, and wraps the rows for the selected
 * race's class in estimated-position view models. A manufacturer series does the same merge
 * without removing that event, builds manufacturer rows across all active classes, and also builds
 * the driver rows. Driver rows are then linked to matching live race entries and event
 * registrations, and UpdateThirdSeriesEventEstimatedPositions runs after each collection is
 * assigned and again at the end.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase,
    IScoringEngineViewModel,
    IScoringEnginePersistentViewModel,
    IDataErrorInfo
{
    /// <summary>
    /// Rebuilds all third-series estimated-position state from scratch, so it can be called again
    /// whenever the round, race selection or selected event changes. The fields it fills are read
    /// by UpdateThirdSeriesEventEstimatedPositions, which it calls after each collection is
    /// assigned.
    /// </summary>
    private void LoadThirdSeriesEventEstimatedPositionData()
    {
        #region initialize base properties

        // Every field is reset before any check, so each early return below leaves empty lists, a
        // null series event and a null series, never data left over from an earlier load.
        ThirdSeriesEstimatedPositionSeries = null;
        _thirdSeriesEventViewModels = new List<SeriesEventViewModel>();
        _thirdSeriesEvent = null;
        _qualifyingThirdSeriesPositionPointViewModels = new List<SeriesPointTypePositionPointViewModel>();
        _finalResultThirdSeriesPositionPointViewModels = new List<SeriesPointTypePositionPointViewModel>();
        ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
        _thirdSeriesManufacturerRaceClassesToUse = new List<RaceClass>();
        ThirdSeriesManufacturerEstimatedPositionViewModels = new ObservableCollection<SeriesManufacturerEstimatedPositionViewModel>();

        #endregion

        // Without a current round or a selected race there is no round type or race class to look
        // the series up by, so the tab stays empty.
        if (_currentRound == null ||
            _currentRaceSelectionRaceViewModel == null)
        {
            ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
            return;
        }

        // The visibility flag is recomputed here, before it is read, so the check below does not
        // act on a value set for a different round or race.
        UpdateIsEstimatedPositionThirdSeriesTabVisible();

        if (!IsEstimatedPositionThirdSeriesTabVisible)
        {
            ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
            return;
        }

        // The series is chosen from the user name, the selected event's LID (0 when no event is
        // selected), the round type and the selected race's class. A null result means no third
        // series applies, and the tab stays empty.
        ThirdSeriesEstimatedPositionSeries = AccountOverrideHelper.GetThirdSeriesForSeriesEstimatedPosition(ScoringEngineGlobal.UserName,
                                                                             ScoringEngineGlobal.SelectedEvent?.LID ?? 0,
                                                                             _currentRound?.Type,
                                                                             _currentRaceSelectionRaceViewModel?.RaceClassLID);

        if (ThirdSeriesEstimatedPositionSeries == null)
        {
            ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
            return;
        }

        // From here on the series is read through the backing field. The series event view models
        // loaded here are searched by EventLID later, when stored event results are refreshed from
        // generated ones.
        _thirdSeriesEventViewModels = SeriesHelper.LoadSeriesEventViewModels(_thirdSeriesEstimatedPositionSeries.LID);
        var loadLinkedSeriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsSeriesLID(_thirdSeriesEstimatedPositionSeries.LID);
        // Picks the series event linked to the selected event. It stays null when none of the
        // linked series events has that EventLID.
        _thirdSeriesEvent = loadLinkedSeriesEvents.Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID).FirstOrDefault();

        // Both point tables are requested in position order for this series, one for qualifying
        // points and one for final-result points.
        _qualifyingThirdSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_thirdSeriesEstimatedPositionSeries.LID, SeriesPointType.Qualifying));
        _finalResultThirdSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_thirdSeriesEstimatedPositionSeries.LID, SeriesPointType.FinalResult));

        // Only the Driver and Manufacturer types build rows. For any other type both collections
        // stay empty, and only the final update call runs.
        if (_thirdSeriesEstimatedPositionSeries.Type == SeriesType.Driver)
        {
            List<SeriesResultViewModel> currentSeriesOverallResultViewModels;


            #region setup current driver race series result view model(s)

            // The stored series results are the rows shown in the tab. Inactive rows are dropped,
            // so an unselected driver never gets an estimated position.
            currentSeriesOverallResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_thirdSeriesEstimatedPositionSeries.LID);

            // remove unselected
            currentSeriesOverallResultViewModels = currentSeriesOverallResultViewModels.Where(x => x.IsActive).ToList();

            // A second, freshly computed set of results is generated with the driver flag set, and
            // its positions and points are refreshed. It is used only as a source of values to
            // copy into the stored rows.
            var generatedDriverSeriesOverallResultViewModels = SeriesHelper.GenerateSeriesResultViewModels(_thirdSeriesEstimatedPositionSeries, true);
            SeriesHelper.RefreshSeriesResultViewModelPositionsAndPoints(_thirdSeriesEstimatedPositionSeries, true, generatedDriverSeriesOverallResultViewModels);

            // Totals are calculated on every generated row with the series' participation and
            // attendance settings, before any of its event results are copied.
            foreach (var thirdSeriesResultViewModel in generatedDriverSeriesOverallResultViewModels.ToArray())
            {
                thirdSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_thirdSeriesEstimatedPositionSeries.ParticipationPoints,
                                                                                                       _thirdSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                                                                                                       _thirdSeriesEstimatedPositionSeries.AttendancePoints);
            }

            // Merges the generated values into the stored rows. Rows are paired on both DriverLID
            // and RaceClassLID, so a driver entered in two classes is matched once per class. For
            // example, stored driver 7 in class 3 pairs only with generated driver 7 in class 3.
            foreach (var thirdSeriesResultViewModel in currentSeriesOverallResultViewModels.ToArray())
            {
                var generatedSeriesResultViewModel = generatedDriverSeriesOverallResultViewModels.Where(x => x.DriverLID == thirdSeriesResultViewModel.DriverLID &&
                                                                                                             x.RaceClassLID == thirdSeriesResultViewModel.RaceClassLID).FirstOrDefault();

                // A stored row with no generated counterpart keeps its stored values untouched.
                if (generatedSeriesResultViewModel != null)
                {
                    // Event results are paired by EventLID. A stored event that has no generated
                    // match keeps its old result.
                    foreach (var thirdSeriesEventResultViewModel in thirdSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        var generatedSeriesEventResultViewModel = generatedSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == thirdSeriesEventResultViewModel.EventLID).FirstOrDefault();

                        if (generatedSeriesEventResultViewModel != null)
                        {
                            // Copies the generated result, re-links the series event for that
                            // EventLID, and copies the single, double and triple main race IDs,
                            // LIDs, positions and points along with the main count.
                            thirdSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);
                            var thirdSeriesEvent = _thirdSeriesEventViewModels.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID)
                                                                         .First()
                                                                         ?.GetSeriesEvent();
                            thirdSeriesEventResultViewModel.RefreshSeriesEvent(thirdSeriesEvent);
                            thirdSeriesEventResultViewModel.SetMultiMainInMemoryProperties(generatedSeriesEventResultViewModel.MultiMainCount,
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
                                                                                           generatedSeriesEventResultViewModel.TripleMainPoints);
                        }
                    }
                }
            }

            // Removes the selected event's result from each stored row and recalculates its
            // totals. For example, a row with results for events A, B and the selected event C is
            // recalculated over A and B only, so its totals are the points held before this event.
            foreach (var thirdSeriesResultViewModel in currentSeriesOverallResultViewModels)
            {
                var thirdSeriesEventResultViewModel = thirdSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID)
                                                                                                            .FirstOrDefault();

                if (thirdSeriesEventResultViewModel != null)
                {
                    thirdSeriesResultViewModel.SeriesEventResultViewModels.Remove(thirdSeriesEventResultViewModel);
                    // Totals are recalculated only for rows that actually lost an event result.
                    // Other rows keep the totals they were loaded with.
                    thirdSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_thirdSeriesEstimatedPositionSeries.ParticipationPoints,
                                                                                                           _thirdSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                                                                                                           _thirdSeriesEstimatedPositionSeries.AttendancePoints);
                }
            }

            // The selected event's result is removed above for rows in every class, but only rows
            // in the selected race's class are kept for display. The class comes from
            // SelectedRace, not from the race selection checked at the top.
            currentSeriesOverallResultViewModels = currentSeriesOverallResultViewModels.Where(x => x.RaceClassLID == ScoringEngineGlobal.SelectedRace?.RaceClassLID).ToList();

            #endregion

            // Drivers are fetched in a single call for all remaining rows. A row whose driver is
            // not returned is still shown, with a null driver passed in.
            var liveDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(currentSeriesOverallResultViewModels.Select(x => x.DriverLID)
                                                                                    .ToList());
            var thirdSeriesEstimatedPositionViewModels = new List<SeriesEstimatedPositionViewModel>();

            foreach (var thirdSeriesResultViewModel in currentSeriesOverallResultViewModels)
            {
                var driver = liveDrivers.Where(x => x.LID == thirdSeriesResultViewModel.DriverLID)
                                        .FirstOrDefault();
                var thirdSeriesEstimatedPositionViewModel = new SeriesEstimatedPositionViewModel(thirdSeriesResultViewModel, driver);
                thirdSeriesEstimatedPositionViewModels.Add(thirdSeriesEstimatedPositionViewModel);
            }

            // The collection is assigned before the update call, because
            // UpdateThirdSeriesEventEstimatedPositions works on these properties and not on the
            // local list.
            ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>(thirdSeriesEstimatedPositionViewModels);
            UpdateThirdSeriesEventEstimatedPositions();

            // Starting positions and prior points are stamped after the update, so they capture
            // the state that call leaves the rows in.
            foreach (var thirdSeriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
            {

                thirdSeriesEstimatedPositionViewModel.StampStartingPositionAndPriorPoints();
            }

            #region attach any current race in event view model

            // This loop walks the local list, which holds the same view models as the observable
            // collection, so attaching here also affects the rows shown in the tab.
            foreach (var thirdSeriesEstimatedPositionViewModel in thirdSeriesEstimatedPositionViewModels)
            {
                // A race entry matches on both driver and race class. The first match wins, and
                // drivers without an entry in the current race stay unattached.
                var currentRaceEntry = _raceEntryLiveViewModels.Where(x => x.DriverLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID &&
                                                                           x.RaceClassLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID)
                                                               .FirstOrDefault();

                if (currentRaceEntry != null)
                {
                    thirdSeriesEstimatedPositionViewModel.AttachRaceEntryLiveViewModel(currentRaceEntry);
                }
            }

            #endregion

            #region attach any current event registration

            foreach (var thirdSeriesEstimatedPositionViewModel in thirdSeriesEstimatedPositionViewModels)
            {
                // A registration matches on the driver and the registration's race class. Rows
                // with no matching registration are left without one.
                var eventEstimatedPositionViewModel = _raceEFPViewModels.Where(x => x.DriverLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID &&
                                                                                    x.EventRegistrationRaceClassLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID)
                                                              .FirstOrDefault();

                if (eventEstimatedPositionViewModel != null)
                {
                    thirdSeriesEstimatedPositionViewModel.AttachEventEstimatedPositionViewModel(eventEstimatedPositionViewModel);
                }
            }

            #endregion
        }
        else if (_thirdSeriesEstimatedPositionSeries.Type == SeriesType.Manufacturer)
        {
            #region setup current Series Manufacturer Result View Models with current round events and then attach current info

            // Manufacturer series: the stored driver results still drive everything, but the
            // manufacturer rows are built from them for all active classes, not only the selected
            // race's class.
            List<SeriesResultViewModel> currentSeriesResultViewModels;


            #region setup current Series Result view models

            // As in the driver branch, only active stored results are kept.
            currentSeriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_thirdSeriesEstimatedPositionSeries.LID);

            // remove unselected
            currentSeriesResultViewModels = currentSeriesResultViewModels.Where(x => x.IsActive).ToList();

            // Results are generated with the driver flag off, while positions and points are still
            // refreshed with true. Unlike the driver branch, the selected event's result is not
            // removed from the stored rows afterwards.
            var generatedDriverSeriesResultViewModels = SeriesHelper.GenerateSeriesResultViewModels(_thirdSeriesEstimatedPositionSeries,
                                                                                                    false);
            SeriesHelper.RefreshSeriesResultViewModelPositionsAndPoints(_thirdSeriesEstimatedPositionSeries, true, generatedDriverSeriesResultViewModels);

            foreach (var thirdSeriesResultViewModel in generatedDriverSeriesResultViewModels.ToArray())
            {
                thirdSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_thirdSeriesEstimatedPositionSeries.ParticipationPoints,
                                                                                                       _thirdSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents,
                                                                                                       _thirdSeriesEstimatedPositionSeries.AttendancePoints);
            }

            // Uses the same pairing rules as the driver branch: rows pair on DriverLID and
            // RaceClassLID, event results pair on EventLID, and unmatched items keep their stored
            // values.
            foreach (var thirdSeriesResultViewModel in currentSeriesResultViewModels.ToArray())
            {
                var generatedSeriesResultViewModel = generatedDriverSeriesResultViewModels.Where(x => x.DriverLID == thirdSeriesResultViewModel.DriverLID &&
                                                                                                      x.RaceClassLID == thirdSeriesResultViewModel.RaceClassLID).FirstOrDefault();

                if (generatedSeriesResultViewModel != null)
                {
                    foreach (var thirdSeriesEventResultViewModel in thirdSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        var generatedSeriesEventResultViewModel = generatedSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == thirdSeriesEventResultViewModel.EventLID).FirstOrDefault();

                        if (generatedSeriesEventResultViewModel != null)
                        {
                            thirdSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);
                            var thirdSeriesEvent = _thirdSeriesEventViewModels.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID)
                                                                         .First()
                                                                         ?.GetSeriesEvent();
                            thirdSeriesEventResultViewModel.RefreshSeriesEvent(thirdSeriesEvent);
                            thirdSeriesEventResultViewModel.SetMultiMainInMemoryProperties(generatedSeriesEventResultViewModel.MultiMainCount,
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
                                                                                           generatedSeriesEventResultViewModel.TripleMainPoints);
                        }
                    }
                }
            }

            #endregion

            #region build the current model

            #region setup current series manufacturer result view models and then attach the race info

            var liveThirdSeriesManufacturerResultViewModels = new List<SeriesManufacturerResultViewModel>();

            // Collects each race class that appears in the active results once. For example, rows
            // in classes 3, 3 and 5 give the list [3, 5]. Those classes are then loaded and kept
            // in a field for later use.
            var raceClassLIDList = currentSeriesResultViewModels.Where(x => x.IsActive)
                                                                .Select(x => x.RaceClassLID)
                                                                .Distinct()
                                                                .ToList();

            _thirdSeriesManufacturerRaceClassesToUse = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDList);

            // The manufacturer results are generated for round 1, which is held in this local
            // value.
            long round = 1;

            // Manufacturer rows are built from the merged driver results for all the collected
            // classes, and each row is then wrapped in its own estimated-position view model.
            liveThirdSeriesManufacturerResultViewModels = SeriesHelper.GenerateSeriesManufacturerResultViewModels(currentSeriesResultViewModels, _thirdSeriesManufacturerRaceClassesToUse, round);
            
            var thirdSeriesManufacturerEstimatedPositionViewModels = new List<SeriesManufacturerEstimatedPositionViewModel>();

            foreach (var thirdSeriesManufacturerResultViewModel in liveThirdSeriesManufacturerResultViewModels)
            {
                var thirdSeriesManufacturerEstimatedPositionViewModel = new SeriesManufacturerEstimatedPositionViewModel(thirdSeriesManufacturerResultViewModel);
               thirdSeriesManufacturerEstimatedPositionViewModels.Add(thirdSeriesManufacturerEstimatedPositionViewModel);
            }
            
            // The manufacturer collection is assigned and the update run before stamping, in the
            // same order used for the driver rows.
            ThirdSeriesManufacturerEstimatedPositionViewModels = new ObservableCollection<SeriesManufacturerEstimatedPositionViewModel>(thirdSeriesManufacturerEstimatedPositionViewModels);
            UpdateThirdSeriesEventEstimatedPositions();

            foreach (var thirdSeriesManufacturerEstimatedPositionViewModel in ThirdSeriesManufacturerEstimatedPositionViewModels)
            {
                // The manufacturer stamp is given the selected event's LID, which is null when no
                // event is selected. The driver-row stamp further down takes no argument.
                thirdSeriesManufacturerEstimatedPositionViewModel.StampStartingPositionAndPriorPoints(ScoringEngineGlobal.SelectedEvent?.LID);
            }

            #endregion

            #region Add Driver Info to Series Result View Models

            // The driver rows in this branch are limited to the selected race's class, while the
            // manufacturer rows above cover all active classes.
            var liveSeriesOverallResultViewModels = currentSeriesResultViewModels.Where(x => x.RaceClassLID == ScoringEngineGlobal.SelectedRace?.RaceClassLID)
                                                                                 .ToList();
            var liveDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(liveSeriesOverallResultViewModels.Select(x => x.DriverLID)
                                                                                                                        .ToList());
            var thirdSeriesEstimatedPositionViewModels = new List<SeriesEstimatedPositionViewModel>();

            foreach (var liveThirdSeriesResultViewModel in liveSeriesOverallResultViewModels)
            {
                var driver = liveDrivers.Where(x => x.LID == liveThirdSeriesResultViewModel.DriverLID)
                                        .FirstOrDefault();
                var thirdSeriesEstimatedPositionViewModel = new SeriesEstimatedPositionViewModel(liveThirdSeriesResultViewModel, driver);
                thirdSeriesEstimatedPositionViewModels.Add(thirdSeriesEstimatedPositionViewModel);
            }

            // Each assignment is followed by an update, so the manufacturer branch runs
            // UpdateThirdSeriesEventEstimatedPositions three times in all, counting the final
            // call.
            ThirdSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>(thirdSeriesEstimatedPositionViewModels);
            UpdateThirdSeriesEventEstimatedPositions();
            foreach (var thirdSeriesEstimatedPositionViewModel in ThirdSeriesEstimatedPositionViewModels)
            {
                thirdSeriesEstimatedPositionViewModel.StampStartingPositionAndPriorPoints();
            }

            #endregion

            #endregion

            #region attach any current race in event view model

            // Attaches live race entries to the driver rows, using the same driver and race-class
            // matching as the driver branch.
            foreach (var thirdSeriesEstimatedPositionViewModel in thirdSeriesEstimatedPositionViewModels)
            {
                var currentRaceEntry = _raceEntryLiveViewModels.Where(x => x.DriverLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID &&
                                                                           x.RaceClassLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID)
                                                               .FirstOrDefault();

                if (currentRaceEntry != null)
                {
                    thirdSeriesEstimatedPositionViewModel.AttachRaceEntryLiveViewModel(currentRaceEntry);
                }
            }

            #endregion

            #region attach any current event registration

            // Attaches event registrations to the driver rows, using the same driver and
            // registration-class matching as the driver branch.
            foreach (var thirdSeriesEstimatedPositionViewModel in thirdSeriesEstimatedPositionViewModels)
            {
                var eventEstimatedPositionViewModel = _raceEFPViewModels.Where(x => x.DriverLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID &&
                                                                                    x.EventRegistrationRaceClassLID == thirdSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID)
                                                              .FirstOrDefault();

                if (eventEstimatedPositionViewModel != null)
                {
                    thirdSeriesEstimatedPositionViewModel.AttachEventEstimatedPositionViewModel(eventEstimatedPositionViewModel);
                }
            }

            #endregion 

            #endregion
        }

        // Runs for every series type that gets past the early returns, including types with no
        // branch, where it sees only the empty collections from the reset.
        UpdateThirdSeriesEventEstimatedPositions();
    }
}
