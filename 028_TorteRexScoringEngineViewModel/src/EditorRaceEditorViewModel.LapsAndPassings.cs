/*
 * Builds the display collections for the selected race entry in the race editor: the lap, sector,
 * segment, pit stop, speed trap or joker lane list chosen by the current split type and filter,
 * the entry's adjustments, and the raw passing records in a time window. Each method replaces its
 * target collection with a new one through the property setter instead of editing the existing
 * collection. With no entry selected, the collections are reset to empty. Passing records come
 * from several data manager lookups, are merged and sorted by time, and are then flagged by
 * whether they fall inside the race's start and end times.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private Methods
        /// <summary>
        /// Rebuilds only the collection that matches _lapSplitType and leaves the other five as
        /// they were, so switching the split type has to call this again. A filter value that a
        /// branch has no case for leaves that branch's collection unchanged.
        /// </summary>
        private void LoadEditorRaceLapSplitViewModels()
        {
            // With no entry selected, all six collections are replaced with empty ones so the view
            // does not keep showing the previous entry's data.
            if (this._selectedEditorRaceEntryViewModel == null)
            {
                this.EditorRaceLapViewModels = new();
                this.EditorRaceSectorViewModels = new();
                this.EditorRaceSegmentViewModels = new();
                this.RacePitStopViewModels = new();
                this.RaceSpeedTrapViewModels = new();
                this.RaceJokerLaneViewModels = new();
                return;
            }

            // The switch has no default, so a split type with no case here changes nothing.
            switch (this._lapSplitType)
            {
                case LapSplitType.Laps:
                    switch (this._lapSplitFilter)
                    {
                        // IsValid keeps only items whose IsValid flag is true, and All keeps every
                        // item. IsBreakout exists only for laps.
                        case LapSplitFilter.IsValid:
                            // Cast<EditorRaceLapViewModel> throws InvalidCastException if any item
                            // in the entry's list is not that type, so the entry must hold editor
                            // lap view models.
                            this.EditorRaceLapViewModels = new ObservableCollection<EditorRaceLapViewModel>(this._selectedEditorRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).Cast<EditorRaceLapViewModel>());
                            break;
                        case LapSplitFilter.IsBreakout:
                            this.EditorRaceLapViewModels = new ObservableCollection<EditorRaceLapViewModel>(this._selectedEditorRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsBreakout).Cast<EditorRaceLapViewModel>());
                            break;
                        case LapSplitFilter.All:
                            this.EditorRaceLapViewModels = new ObservableCollection<EditorRaceLapViewModel>(this._selectedEditorRaceEntryViewModel.RaceLapViewModels.Cast<EditorRaceLapViewModel>());
                            break;
                    }
                    // This loop reads the backing field. It sees the collection just assigned only
                    // if the EditorRaceLapViewModels setter stores its value in
                    // _editorRaceLapViewModels. Each lap in the filtered list gets the entry's
                    // FastestLap.
                    foreach (var item in this._editorRaceLapViewModels)
                    {
                        item.CheckForBadLapMarkFastestLap(this._selectedEditorRaceEntryViewModel.FastestLap);
                    }

                    break;
                // Sectors, segments, pit stops, speed traps and joker lanes support only the
                // IsValid and All filters.
                case LapSplitType.Sectors:
                    switch (this._lapSplitFilter)
                    {
                        case LapSplitFilter.IsValid:
                            this.EditorRaceSectorViewModels = new ObservableCollection<EditorRaceSectorViewModel>(this._selectedEditorRaceEntryViewModel.RaceSectorViewModels.Where(x => x.IsValid).Cast<EditorRaceSectorViewModel>());
                            break;
                        case LapSplitFilter.All:
                            this.EditorRaceSectorViewModels = new ObservableCollection<EditorRaceSectorViewModel>(this._selectedEditorRaceEntryViewModel.RaceSectorViewModels.Cast<EditorRaceSectorViewModel>());
                            break;
                    }
                    break;
                case LapSplitType.Segments:
                    switch (this._lapSplitFilter)
                    {
                        case LapSplitFilter.IsValid:
                            this.EditorRaceSegmentViewModels = new ObservableCollection<EditorRaceSegmentViewModel>(this._selectedEditorRaceEntryViewModel.RaceSegmentViewModels.Where(x => x.IsValid).Cast<EditorRaceSegmentViewModel>());
                            break;
                        case LapSplitFilter.All:
                            this.EditorRaceSegmentViewModels = new ObservableCollection<EditorRaceSegmentViewModel>(this._selectedEditorRaceEntryViewModel.RaceSegmentViewModels.Cast<EditorRaceSegmentViewModel>());
                            break;
                    }
                    break;
                case LapSplitType.PitStops:
                    switch (this._lapSplitFilter)
                    {
                        case LapSplitFilter.IsValid:
                            this.RacePitStopViewModels = new ObservableCollection<RacePitStopViewModel>(this._selectedEditorRaceEntryViewModel.RacePitStopViewModels.Where(x => x.IsValid));
                            break;
                        case LapSplitFilter.All:
                            this.RacePitStopViewModels = new ObservableCollection<RacePitStopViewModel>(this._selectedEditorRaceEntryViewModel.RacePitStopViewModels);
                            break;
                    }
                    break;
                case LapSplitType.SpeedTraps:
                    switch (this._lapSplitFilter)
                    {
                        case LapSplitFilter.IsValid:
                            this.RaceSpeedTrapViewModels = new ObservableCollection<RaceSpeedTrapViewModel>(this._selectedEditorRaceEntryViewModel.RaceSpeedTrapViewModels.Where(x => x.IsValid));
                            break;
                        case LapSplitFilter.All:
                            this.RaceSpeedTrapViewModels = new ObservableCollection<RaceSpeedTrapViewModel>(this._selectedEditorRaceEntryViewModel.RaceSpeedTrapViewModels);
                            break;
                    }
                    break;

                case LapSplitType.JokerLanes:
                    switch (this._lapSplitFilter)
                    {
                        case LapSplitFilter.IsValid:
                            this.RaceJokerLaneViewModels = new ObservableCollection<RaceJokerLaneViewModel>(this._selectedEditorRaceEntryViewModel.RaceJokerLaneViewModels.Where(x => x.IsValid));
                            break;
                        case LapSplitFilter.All:
                            this.RaceJokerLaneViewModels = new ObservableCollection<RaceJokerLaneViewModel>(this._selectedEditorRaceEntryViewModel.RaceJokerLaneViewModels);
                            break;
                    }
                    break;
            }

        }

        /// <summary>
        /// Adjustments are not filtered: the entry's whole list is copied into a new collection, or
        /// an empty one is used when no entry is selected.
        /// </summary>
        private void LoadEditorRaceAdjustmentViewModels()
        {
            if (this._selectedEditorRaceEntryViewModel == null)
            {
                this.RaceAdjustmentViewModels = new();
                return;
            }

            this.RaceAdjustmentViewModels = new ObservableCollection<RaceAdjustmentViewModel>(this._selectedEditorRaceEntryViewModel.RaceAdjustmentViewModels);
        }

        private void LoadPassingRecords()
        {
            // All four conditions must hold: an entry is selected, the selected race has a Race,
            // and both window bounds are set. The pattern "is not { } from" unwraps each nullable
            // bound into a local. If any of these is missing, the list is cleared.
            if (this._selectedEditorRaceEntryViewModel == null || this._selectedEditorRaceViewModel?.Race == null || this._passingRecordViewModelsFromMicrosecondsUTC is not { } from || this._passingRecordViewModelsToMicrosecondsUTC is not { } to)
            {
                this.PassingRecordViewModels = [];
                return;
            }

            var passingRecords = new List<PassingRecord>();
            if (this._selectedEditorRaceEntryViewModel?.RaceTransponderViewModels != null)
            {
                // Each transponder on the entry gets its own lookup by transponder number and car
                // ID within the window. The video frequency argument is null here.
                foreach (var raceTransponderViewModel in this._selectedEditorRaceEntryViewModel.RaceTransponderViewModels)
                {
                    passingRecords.AddRange(ScoringEngineGlobal.DataManager.GetPassingRecordsByTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(raceTransponderViewModel.TransponderNumber, raceTransponderViewModel.CarID, null, from, to));
                }
            }
            // Only an entry that has a video frequency adds the records matched by that frequency.
            if (this._selectedEditorRaceEntryViewModel.Frequency is { } frequency)
            {
                passingRecords.AddRange(ScoringEngineGlobal.DataManager.GetPassingRecordsByVideoFrequencyWithinMicrosecondsUTCRange(this._selectedEditorRaceEntryViewModel.Frequency.Value, from, to));
            }
            // Only wall starts add a lane-number lookup, and the entry's ManualNumber is used as
            // the lane. A null ManualNumber becomes 0.
            if (this.StartType == StartType.Wall)
            {
                passingRecords.AddRange(ScoringEngineGlobal.DataManager.GetPassingRecordsByLaneNumberWithinMicrosecondsUTCRange(this._selectedEditorRaceEntryViewModel.ManualNumber.GetValueOrDefault(), from, to));
            }

            // The manual-number lookup runs for every entry, whatever the start type. A null
            // ManualNumber is queried as 0.
            passingRecords.AddRange(ScoringEngineGlobal.DataManager.GetPassingRecordsByManualNumberWithinMicrosecondsUTCRange(this._selectedEditorRaceEntryViewModel.ManualNumber.GetValueOrDefault(), from, to));

            // The lookups append in sequence, so the merged list is grouped by source. Sorting by
            // MicrosecondsUTC puts it in time order. OrderBy is stable, so records with the same
            // timestamp keep the order in which the lookups added them.
            passingRecords = passingRecords.OrderBy(x => x.MicrosecondsUTC).ToList();
            var passingRecordViewModels = new List<PassingRecordViewModel>();
            foreach (var passingRecord in passingRecords)
            {
                var passingRecordViewModel = TimingEngineHelper.ConvertPassingRecordToPassingRecordViewModel(passingRecord);
                // Both ends of the range are included. For example, with Start 1,000,000 and End
                // 5,000,000, a passing at 5,000,000 is valid, and one at 5,000,001 is not. The
                // lap, sector and segment flags all use this same test.
                passingRecordViewModel.IsValidLap = this.StartMicrosecondsUTC <= passingRecord.MicrosecondsUTC && passingRecord.MicrosecondsUTC <= this.EndMicrosecondsUTC;
                passingRecordViewModel.IsValidSector = this.StartMicrosecondsUTC <= passingRecord.MicrosecondsUTC && passingRecord.MicrosecondsUTC <= this.EndMicrosecondsUTC;
                passingRecordViewModel.IsValidSegment = this.StartMicrosecondsUTC <= passingRecord.MicrosecondsUTC && passingRecord.MicrosecondsUTC <= this.EndMicrosecondsUTC;
                passingRecordViewModels.Add(passingRecordViewModel);
            }

            // A new collection is assigned instead of the existing one being changed, so listeners
            // see a single property change rather than one per record.
            this.PassingRecordViewModels = new ObservableCollection<PassingRecordViewModel>(passingRecordViewModels);
        }

        #endregion
    }
}
