/*
 * Recomputes the live estimated standings of a second series while a race is running. Each entry
 * view model pulls in live data, the entries are ranked by the series tie-breaker rule, their
 * points are refreshed, and the collection is reordered by position before each entry computes its
 * position change. A manufacturer series first runs that same driver-level pass, then feeds the
 * resulting event results into the manufacturer rows, which get tie-breakers, a descending sort,
 * sequential positions and their own refresh. Any exception is logged rather than thrown.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Windows;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel;
public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    #region Methods

    #region Second Series Methods

    private void UpdateSecondSeriesEventEstimatedPositions()
    {
        try
        {
            // The finish sorting type is used only when finish sorting is enabled and the selected
            // race is complete; a null race selection counts as not complete.
            var raceClassSortingTypeToUse = IsUsingFinishRaceClassSorting && (CurrentRaceSelectionRaceViewModel?.IsComplete ?? false)
                ? FinishRaceClassSortingType
                : RaceClassSortingType;

            // A null series, or a series of any other type, makes the method do nothing.
            if (_secondSeriesEstimatedPositionSeries?.Type == SeriesType.Driver)
            {
                // A null or empty list ends the update early, since there is nothing to rank.
                if (SecondSeriesEstimatedPositionViewModels == null || SecondSeriesEstimatedPositionViewModels.Count == 0) return;

                foreach (var x in SecondSeriesEstimatedPositionViewModels)
                    x.RefreshLiveData(_secondSeriesEstimatedPositionSeries, _secondSeriesEventViewModels, _secondSeriesEvent, ScoringEngineGlobal.SelectedTrack, ScoringEngineGlobal.SelectedEvent, _rounds.ToList(), _currentRaceSelectionRaceViewModel?.Race, _qualifyingSecondSeriesPositionPointViewModels, _finalResultSecondSeriesPositionPointViewModels, raceClassSortingTypeToUse, _eventRoundTypePointRule, _eventRoundTypePositionPoints);

                // Ranking runs only after every entry has refreshed its live data, so all entries
                // are compared on current figures.
                SeriesHelper.RankSeriesResultViewModels(SecondSeriesEstimatedPositionViewModels.Select(x => x.SeriesResultViewModel).ToList(), _secondSeriesEstimatedPositionSeries.TieBreakerRule);
                foreach (var x in SecondSeriesEstimatedPositionViewModels) x.RefreshPoints();

                var sortedList = SecondSeriesEstimatedPositionViewModels.OrderBy(x => x.Position).ToList();

                // The helper receives the sorted list together with the current collection, and
                // its return value replaces the property.
                SecondSeriesEstimatedPositionViewModels = SeriesHelper.SortSeriesEstimatedPositionViewModelsInPlace(sortedList, SecondSeriesEstimatedPositionViewModels);

                #region Refresh Position Change

                // Position change is refreshed last, after the collection has been put into its
                // new order.
                foreach (var estimatedPositionViewModel in SecondSeriesEstimatedPositionViewModels)
                    estimatedPositionViewModel.RefreshPositionChange();

                #endregion
            }
            else if (_secondSeriesEstimatedPositionSeries?.Type == SeriesType.Manufacturer)
            {
                // The manufacturer branch first repeats the driver-level pass, because the
                // manufacturer rows are built from these entries' event results.
                if (SecondSeriesEstimatedPositionViewModels is null || SecondSeriesEstimatedPositionViewModels.Count == 0) return;

                foreach (var x in SecondSeriesEstimatedPositionViewModels)
                    x.RefreshLiveData(_secondSeriesEstimatedPositionSeries, _secondSeriesEventViewModels, _secondSeriesEvent, ScoringEngineGlobal.SelectedTrack, ScoringEngineGlobal.SelectedEvent, _rounds.ToList(), _currentRaceSelectionRaceViewModel?.Race, _qualifyingSecondSeriesPositionPointViewModels, _finalResultSecondSeriesPositionPointViewModels, raceClassSortingTypeToUse, _eventRoundTypePointRule, _eventRoundTypePositionPoints);

                SeriesHelper.RankSeriesResultViewModels(SecondSeriesEstimatedPositionViewModels.Select(x => x.SeriesResultViewModel).ToList(), _secondSeriesEstimatedPositionSeries.TieBreakerRule);
                foreach (var x in SecondSeriesEstimatedPositionViewModels) x.RefreshPoints();

                var sortedList = SecondSeriesEstimatedPositionViewModels.OrderBy(x => x.Position).ToList();

                SecondSeriesEstimatedPositionViewModels = SeriesHelper.SortSeriesEstimatedPositionViewModelsInPlace(sortedList, SecondSeriesEstimatedPositionViewModels);

                #region Refresh Position Change

                foreach (var estimatedPositionViewModel in SecondSeriesEstimatedPositionViewModels)
                    estimatedPositionViewModel.RefreshPositionChange();

                #endregion

                // Without manufacturer rows the method stops here, after the driver-level
                // standings have been updated.
                if (SecondSeriesManufacturerEstimatedPositionViewModels == null || SecondSeriesManufacturerEstimatedPositionViewModels.Count == 0) return;

                long raceOrderToUse = 1;
                // Every manufacturer row receives the same flattened list of all entries' event
                // results, with the race order fixed at 1.
                foreach (var x in SecondSeriesManufacturerEstimatedPositionViewModels) x.RefreshLiveData(SecondSeriesEstimatedPositionViewModels.Select(x => x.SeriesResultViewModel).SelectMany(x => x.SeriesEventResultViewModels).ToList(), raceOrderToUse);
                // A single largest finishing position across all manufacturers is shared by every
                // tie-breaker calculation; the check above guarantees that Max has rows to work
                // on.
                var highestPositionFinish = SecondSeriesManufacturerEstimatedPositionViewModels.Max(x => x.GetLargestPositionFinish());
                foreach (var x in SecondSeriesManufacturerEstimatedPositionViewModels) x.CalculateTieBreakers(highestPositionFinish, _secondSeriesManufacturerRaceClassesToUse);

                // Rows are ordered by more points first, then by the larger PositionCountList,
                // then by the smaller BestFinishSumInLastEvent.
                var sortedSeriesManufacturerEstimatedPositionViewModels = SecondSeriesManufacturerEstimatedPositionViewModels.OrderByDescending(x => x.Points).ThenByDescending(x => x.PositionCountList).ThenBy(x => x.BestFinishSumInLastEvent).ToList();

                // Positions are handed out as 1, 2, 3 in sorted order, so places are never shared;
                // two rows equal on every key still get, for example, 2 and 3, following the
                // stable LINQ ordering.
                long count2 = 1;
                foreach (var x in sortedSeriesManufacturerEstimatedPositionViewModels.Select(x => x.SeriesManufacturerResultViewModel).ToArray())
                {
                    x.Position = count2;
                    count2++;
                }

                SecondSeriesManufacturerEstimatedPositionViewModels = SeriesHelper.SortSeriesManufacturerEstimatedPositionViewModelsInPlace(sortedSeriesManufacturerEstimatedPositionViewModels, SecondSeriesManufacturerEstimatedPositionViewModels);

                foreach (var x in SecondSeriesManufacturerEstimatedPositionViewModels)
                {
                    // Points and position change are refreshed only after positions have been
                    // assigned and the collection has been reordered.
                    x.RefreshPoints();
                    x.RefreshPositionChange();
                }
            }
        }
        catch (Exception ex)
        {
            // The method name is used as the log source, and the exception is swallowed, so the
            // caller continues.
            Logger.LogAndSend("UpdateSecondSeriesEventEstimatedPositions", ex.ToString(), "ErrorLog.txt");
        }
    }

    #endregion

    #endregion
}
