/*
 * Builds a live estimate of series standings for the series tied to the current round and race
 * class. The load method resets and fills the private series fields, merges stored series results
 * with freshly generated ones, and removes the selected event's result from each driver. It then
 * wraps the drivers of the selected race class in estimated-position rows and links them to live
 * race entries and event estimated-position rows. The update method reads those same fields, so it
 * only produces rows after a load. Each update refreshes live data, ranks, refreshes points,
 * reorders and refreshes position changes.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Every early return leaves FirstSeriesEstimatedPositionViewModels as a new empty
        /// collection, so bound views show no rows rather than rows from an earlier race.
        /// </summary>
        private void LoadFirstSeriesEventEstimatedPositionData()
        {
            // All shared series fields are cleared first, so a later early return cannot leave
            // data from a previously loaded series or race behind.
            FirstSeriesEstimatedPositionSeries = null;
            _firstSeriesEventViewModels = new List<SeriesEventViewModel>();
            _firstSeriesEvent = null;
            _qualifyingFirstSeriesPositionPointViewModels = new List<SeriesPointTypePositionPointViewModel>();
            _finalResultFirstSeriesPositionPointViewModels = new List<SeriesPointTypePositionPointViewModel>();
            FirstSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();

            if (_currentRound == null || _currentRaceSelectionRaceViewModel == null)
            {
                FirstSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
                return;
            }

            // Refreshes the tab visibility flag before reading it; when the tab is hidden no
            // series data is loaded at all.
            UpdateIsEstimatedPositionFirstSeriesTabVisible();
            if (!IsEstimatedPositionFirstSeriesTabVisible)
            {
                FirstSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
                return;
            }

            // The series is chosen from the user name, the selected event's LID (0 when no event
            // is selected), the round type and the race class; a null result means no series
            // applies.
            FirstSeriesEstimatedPositionSeries = AccountOverrideHelper.GetFirstSeriesForSeriesEstimatedPosition(
                ScoringEngineGlobal.UserName!,
                ScoringEngineGlobal.SelectedEvent?.LID ?? 0,
                _currentRound?.Type,
                _currentRaceSelectionRaceViewModel?.RaceClassLID
            );

            if (FirstSeriesEstimatedPositionSeries == null)
            {
                FirstSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>();
                return;
            }

            _firstSeriesEventViewModels = SeriesHelper.LoadSeriesEventViewModels(_firstSeriesEstimatedPositionSeries.LID);

            var firstSeriesEvents = (ScoringEngineGlobal.DataManager!.GetSeriesEventsSeriesLID(_firstSeriesEstimatedPositionSeries.LID));

            // Null when the selected event is not one of this series' events; it is still passed
            // on to RefreshLiveData as is.
            _firstSeriesEvent = firstSeriesEvents.Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID).FirstOrDefault();
            // Position-to-points tables for qualifying and final results, ordered by position, are
            // loaded once here and reused on every update.
            _qualifyingFirstSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager!.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_firstSeriesEstimatedPositionSeries.LID, SeriesPointType.Qualifying));
            _finalResultFirstSeriesPositionPointViewModels = SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager!.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_firstSeriesEstimatedPositionSeries.LID, SeriesPointType.FinalResult));

            var firstSeriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_firstSeriesEstimatedPositionSeries.LID);
            // Only active stored results are kept, so inactive drivers never get an
            // estimated-position row.
            firstSeriesResultViewModels = firstSeriesResultViewModels.Where(x => x.IsActive).ToList();


            var generatedFirstSeriesResultViewModels = SeriesHelper.GenerateSeriesResultViewModels(_firstSeriesEstimatedPositionSeries, true);
            SeriesHelper.RefreshSeriesResultViewModelPositionsAndPoints(_firstSeriesEstimatedPositionSeries, true, generatedFirstSeriesResultViewModels);


            foreach (var generatedFirstSeriesResultViewModel in generatedFirstSeriesResultViewModels.ToArray())
            {
                // Totals of the generated results are recalculated with the series' participation
                // and attendance point settings before they are copied into the stored results
                // below.
                generatedFirstSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_firstSeriesEstimatedPositionSeries.ParticipationPoints, _firstSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents, _firstSeriesEstimatedPositionSeries.AttendancePoints);
            }


            // For each stored result, the generated result for the same driver and race class is
            // found. Each stored event result then takes the generated result, its series event
            // and its multi-main data. Drivers or events with no generated match keep their stored
            // values.
            foreach (var firstSeriesResultViewModel in firstSeriesResultViewModels.ToArray())
            {
                var generatedFirstSeriesResultViewModel = generatedFirstSeriesResultViewModels.Where(x => x.DriverLID == firstSeriesResultViewModel.DriverLID && x.RaceClassLID == firstSeriesResultViewModel.RaceClassLID).FirstOrDefault();

                if (generatedFirstSeriesResultViewModel != null)
                {
                    var firstSeriesEventResultViewModels = firstSeriesResultViewModel.SeriesEventResultViewModels.ToArray();
                    foreach (var firstSeriesEventResultViewModel in firstSeriesEventResultViewModels)
                    {
                        var generatedSeriesEventResultViewModel = generatedFirstSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == firstSeriesEventResultViewModel.EventLID).FirstOrDefault();

                        if (generatedSeriesEventResultViewModel != null)
                        {
                            firstSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);

                            // The series event is looked up among the event view models loaded
                            // above; First requires a match for every event that has a generated
                            // result.
                            var firstSeriesSeriesEvent = _firstSeriesEventViewModels.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID).First();

                            var seriesEvent = firstSeriesSeriesEvent?.GetSeriesEvent();
                            firstSeriesEventResultViewModel.RefreshSeriesEvent(seriesEvent);


                            firstSeriesEventResultViewModel.SetMultiMainInMemoryProperties(generatedSeriesEventResultViewModel.MultiMainCount, generatedSeriesEventResultViewModel.SingleMainRaceID, generatedSeriesEventResultViewModel.SingleMainRaceLID, generatedSeriesEventResultViewModel.SingleMainPosition, generatedSeriesEventResultViewModel.SingleMainPoints, generatedSeriesEventResultViewModel.DoubleMainRaceID, generatedSeriesEventResultViewModel.DoubleMainRaceLID, generatedSeriesEventResultViewModel.DoubleMainPosition, generatedSeriesEventResultViewModel.DoubleMainPoints, generatedSeriesEventResultViewModel.TripleMainRaceID, generatedSeriesEventResultViewModel.TripleMainRaceLID, generatedSeriesEventResultViewModel.TripleMainPosition, generatedSeriesEventResultViewModel.TripleMainPoints);
                        }
                    }
                }
            }

            // The selected event's result is removed and totals are recalculated without it. For
            // example, a driver with results for events A, B and the selected C keeps only the A
            // and B results in the new totals. Drivers with no result for the selected event keep
            // their totals unchanged.
            foreach (var firstSeriesResultViewModel in firstSeriesResultViewModels)
            {
                var firstSeriesSeriesEventResult = firstSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == ScoringEngineGlobal.SelectedEvent?.LID).FirstOrDefault();

                if (firstSeriesSeriesEventResult != null)
                {
                    firstSeriesResultViewModel.SeriesEventResultViewModels.Remove(firstSeriesSeriesEventResult);
                    firstSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_firstSeriesEstimatedPositionSeries.ParticipationPoints, _firstSeriesEstimatedPositionSeries.AttendancePointsAfterNumberOfEvents, _firstSeriesEstimatedPositionSeries.AttendancePoints);
                }
            }

            // The race class filter comes after the merge and recalculation, so those steps cover
            // every class while only the selected race's class gets rows.
            firstSeriesResultViewModels = firstSeriesResultViewModels.Where(x => x.RaceClassLID == ScoringEngineGlobal.SelectedRace?.RaceClassLID).ToList();

            // Drivers are fetched in one call; a driver not found is passed to the row as null.
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(firstSeriesResultViewModels.Select(x => x.DriverLID).ToList());
            var seriesEstimatedPositionViewModels = new List<SeriesEstimatedPositionViewModel>();
            foreach (var firstSeriesResultViewModel in firstSeriesResultViewModels)
            {
                var driver = drivers.Where(x => x.LID == firstSeriesResultViewModel.DriverLID).FirstOrDefault();

                var seriesEstimatedPositionViewModel = new SeriesEstimatedPositionViewModel(firstSeriesResultViewModel, driver);
                seriesEstimatedPositionViewModels.Add(seriesEstimatedPositionViewModel);
            }

            FirstSeriesEstimatedPositionViewModels = new ObservableCollection<SeriesEstimatedPositionViewModel>(seriesEstimatedPositionViewModels);
            // The first update runs before any live entry is attached, so the stamp below records
            // each driver's position and points as they stand without live race data.
            UpdateFirstSeriesEventEstimatedPositions();

            foreach (var seriesEstimatedPositionViewModel in FirstSeriesEstimatedPositionViewModels)
            {
                seriesEstimatedPositionViewModel.StampStartingPositionAndPriorPoints();
            }

            // Drivers are linked to the live race entry with the same driver and race class;
            // drivers not in this race stay unattached.
            foreach (var firstSeriesEstimatedPositionViewModel in seriesEstimatedPositionViewModels)
            {
                var raceEntryLiveViewModel = _raceEntryLiveViewModels!.Where(x => x.DriverLID == firstSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.RaceClassLID == firstSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID).FirstOrDefault();

                if (raceEntryLiveViewModel != null)
                {
                    firstSeriesEstimatedPositionViewModel.AttachRaceEntryLiveViewModel(raceEntryLiveViewModel);
                }
            }

            foreach (var firstSeriesEstimatedPositionViewModel in seriesEstimatedPositionViewModels)
            {
                // Event estimated-position rows are matched on EventRegistrationRaceClassLID
                // rather than RaceClassLID.
                var eventEstimatedPositionViewModel = _raceEFPViewModels!.Where(x => x.DriverLID == firstSeriesEstimatedPositionViewModel.SeriesResultViewModel.DriverLID && x.EventRegistrationRaceClassLID == firstSeriesEstimatedPositionViewModel.SeriesResultViewModel.RaceClassLID).FirstOrDefault();

                if (eventEstimatedPositionViewModel != null)
                {
                    firstSeriesEstimatedPositionViewModel.AttachEventEstimatedPositionViewModel(eventEstimatedPositionViewModel);
                }
            }

            // The second update runs with live entries and event rows attached, so positions and
            // points now include live data.
            UpdateFirstSeriesEventEstimatedPositions();
        }

        /// <summary>
        /// The order of passes matters: live data must be refreshed before ranking, ranking covers
        /// all rows together before points are refreshed, and position changes are refreshed after
        /// the collection is reordered.
        /// </summary>
        private void UpdateFirstSeriesEventEstimatedPositions()
        {
            try
            {
                // An empty or null collection is left as is, so calls made before a load or for a
                // hidden tab do nothing.
                if (FirstSeriesEstimatedPositionViewModels == null || FirstSeriesEstimatedPositionViewModels.Count == 0)
                {
                    return;
                }

                foreach (var firstSeriesEstimatedPositionViewModel in FirstSeriesEstimatedPositionViewModels)
                {

                    // Each row is refreshed with the same series, event, track, round, race, point
                    // table and sorting inputs; a new copy of the rounds list is made for every
                    // row.
                    firstSeriesEstimatedPositionViewModel.RefreshLiveData(_firstSeriesEstimatedPositionSeries, _firstSeriesEventViewModels, _firstSeriesEvent, ScoringEngineGlobal.SelectedTrack, ScoringEngineGlobal.SelectedEvent, _rounds.ToList(), _currentRaceSelectionRaceViewModel?.Race, _qualifyingFirstSeriesPositionPointViewModels, _finalResultFirstSeriesPositionPointViewModels, RaceClassSortingType, _eventRoundTypePointRule, _eventRoundTypePositionPoints);
                }

                // Ranking is done once over all rows with the series tie-breaker rule, because one
                // driver's position depends on the others' totals.
                SeriesHelper.RankSeriesResultViewModels(FirstSeriesEstimatedPositionViewModels.Select(x => x.SeriesResultViewModel).ToList(), _firstSeriesEstimatedPositionSeries.TieBreakerRule);

                foreach (var firstSeriesEstimatedPositionViewModel in FirstSeriesEstimatedPositionViewModels)
                {
                    firstSeriesEstimatedPositionViewModel.RefreshPoints();
                }

                // OrderBy is stable, so rows with equal positions keep their current relative
                // order.
                var firstOrderedFirstSeriesEstimatedPositionViewModels = FirstSeriesEstimatedPositionViewModels.OrderBy(x => x.Position).ToList();
                // The helper takes the sorted list and the current collection, and its return
                // value replaces FirstSeriesEstimatedPositionViewModels.
                FirstSeriesEstimatedPositionViewModels = SeriesHelper.SortSeriesEstimatedPositionViewModelsInPlace(firstOrderedFirstSeriesEstimatedPositionViewModels, FirstSeriesEstimatedPositionViewModels);

                foreach (var firstSeriesEstimatedPositionViewModel in FirstSeriesEstimatedPositionViewModels)
                {
                    firstSeriesEstimatedPositionViewModel.RefreshPositionChange();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller still receives the
                // exception.
                Logger.LogAndSend($"UpdateFirstSeriesEventEstimatedPositions", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }
    }
}
