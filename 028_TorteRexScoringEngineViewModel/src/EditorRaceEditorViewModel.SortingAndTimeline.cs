/*
 * Works out the race settings that apply to a race, and keeps the editor's race-entry flyout list
 * and race timeline up to date for the selected race. Each LoadRaceSettings method uses the same
 * lookup: the race's own value wins unless the caller forces the class setting, and otherwise the
 * round type picks the matching per-round field of the event race class setting. The flyout
 * methods rebuild the sort descriptions of one shared collection view source while keeping the
 * selected entry. The timeline methods build a time-ordered list of records and recompute the
 * total caution time whenever that list or its start record changes.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Returns the lap limit in effect for the race. For example, a Qualifying race with a
        /// StartType but no LapLimitCount resolves to QualifyingLapLimitCount. A race with
        /// StartType and LapLimitCount 20 resolves to 20, unless isForcingEventRaceClassSetting is
        /// true, in which case the class's qualifying limit is used anyway.
        /// </summary>
        private long LoadRaceSettingsLapLimitCount(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            // When forcing, values stored on the race are ignored even if they are present, so the
            // result always comes from the class setting.
            if (isForcingEventRaceClassSetting == false)
            {
                // The race's own value counts only if the race also has a StartType. A race whose
                // StartType is null falls through to the class setting even when LapLimitCount
                // holds a value.
                if (race.StartType.HasValue == true)
                {
                    if (race.LapLimitCount.HasValue == true)
                    {
                        return race.LapLimitCount.Value;
                    }
                }
            }

            // Each round type has its own field on the class setting. Any RoundType without a case
            // here throws NotImplementedException, so a new round type needs a case in this method
            // and in every sibling LoadRaceSettings method.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeLapLimitCount;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingLapLimitCount;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingLapLimitCount;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleLapLimitCount;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierLapLimitCount;

                case RoundType.Main:
                    return eventRaceClassSetting.MainLapLimitCount;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether laps may still be counted after the time limit runs out. It uses the
        /// same override rule as the lap limit: the race's value applies only when the race has a
        /// StartType and the caller is not forcing the class setting.
        /// </summary>
        private bool LoadRaceSettingsIsAllowLapsAfterTimeExpires(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.IsAllowLapsAfterTimeExpires.HasValue == true)
                    {
                        return race.IsAllowLapsAfterTimeExpires.Value;
                    }
                }
            }

            // Falls back to the class setting's per-round flag. Unknown round types throw here as
            // well.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires;

                case RoundType.Seeding:
                    return eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires;

                case RoundType.Main:
                    return eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves how many laps are allowed after the time expires, using the same
        /// race-then-class lookup. The value is returned whatever the companion
        /// IsAllowLapsAfterTimeExpires flag resolves to, because the two are looked up separately.
        /// </summary>
        private long LoadRaceSettingsAllowLapsAfterTimeExpiresCount(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.AllowLapsAfterTimeExpiresCount.HasValue == true)
                    {
                        return race.AllowLapsAfterTimeExpiresCount.Value;
                    }
                }
            }

            // For example, a Main round whose race has no own count yields
            // MainAllowLapsAfterTimeExpiresCount.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount;

                case RoundType.Main:
                    return eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether the remaining cars get a final lap after the leader finishes. The
        /// race's nullable flag wins only when the race has a StartType and forcing is off.
        /// </summary>
        private bool LoadRaceSettingsIsFinalLapAfterLeaderFinishes(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.IsFinalLapAfterLeaderFinishes.HasValue == true)
                    {
                        return race.IsFinalLapAfterLeaderFinishes.Value;
                    }
                }
            }

            // Per-round fallback. An unmapped round type throws NotImplementedException.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes;

                case RoundType.Seeding:
                    return eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes;

                case RoundType.Main:
                    return eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the class sorting type used for the race. The race value overrides the class
        /// setting under the same StartType and forcing conditions as the other lookups.
        /// </summary>
        private RaceClassSortingType LoadRaceSettingsRaceClassSortingType(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.RaceClassSortingType.HasValue == true)
                    {
                        return race.RaceClassSortingType.Value;
                    }
                }
            }

            // LastChanceQualifier, for example, maps to LastChanceQualifierRaceClassSortingType.
            // Any round type not listed throws.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeRaceClassSortingType;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingRaceClassSortingType;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingRaceClassSortingType;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleRaceClassSortingType;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierRaceClassSortingType;

                case RoundType.Main:
                    return eventRaceClassSetting.MainRaceClassSortingType;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether a separate finish class sorting applies. FinishRaceClassSortingType is
        /// resolved independently by the next method.
        /// </summary>
        private bool LoadRaceSettingsIsUsingFinishRaceClassSorting(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.IsUsingFinishRaceClassSorting.HasValue == true)
                    {
                        return race.IsUsingFinishRaceClassSorting.Value;
                    }
                }
            }

            // Falls back per round type, like the other lookups.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting;

                case RoundType.Seeding:
                    return eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting;

                case RoundType.Main:
                    return eventRaceClassSetting.IsMainUsingFinishRaceClassSorting;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the class sorting type for the finish. The race value wins only if the race has
        /// a StartType and the caller does not force the class setting.
        /// </summary>
        private RaceClassSortingType LoadRaceSettingsFinishRaceClassSortingType(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.FinishRaceClassSortingType.HasValue == true)
                    {
                        return race.FinishRaceClassSortingType.Value;
                    }
                }
            }

            // Per-round fallback into the class setting's finish class sorting fields.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeFinishRaceClassSortingType;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingFinishRaceClassSortingType;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingFinishRaceClassSortingType;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleFinishRaceClassSortingType;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType;

                case RoundType.Main:
                    return eventRaceClassSetting.MainFinishRaceClassSortingType;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the general sorting type for the race by the shared lookup rule: race value
        /// first when allowed, then the per-round class field.
        /// </summary>
        private SortingType LoadRaceSettingsSortingType(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.SortingType.HasValue == true)
                    {
                        return race.SortingType.Value;
                    }
                }
            }

            // Seeding, for example, yields SeedingSortingType when the race has no own value or
            // forcing is on.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeSortingType;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingSortingType;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingSortingType;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleSortingType;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierSortingType;

                case RoundType.Main:
                    return eventRaceClassSetting.MainSortingType;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether a separate finish sorting is in use. FinishSortingType is resolved on
        /// its own by the next method.
        /// </summary>
        private bool LoadRaceSettingsIsUsingFinishSorting(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.IsUsingFinishSorting.HasValue == true)
                    {
                        return race.IsUsingFinishSorting.Value;
                    }
                }
            }

            // Per-round fallback. Round types outside these six throw.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.IsPracticeUsingFinishSorting;

                case RoundType.Seeding:
                    return eventRaceClassSetting.IsSeedingUsingFinishSorting;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.IsQualifyingUsingFinishSorting;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.IsSuperPoleUsingFinishSorting;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting;

                case RoundType.Main:
                    return eventRaceClassSetting.IsMainUsingFinishSorting;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the finish sorting type, the last of the paired sorting settings, using the
        /// same race-then-class lookup.
        /// </summary>
        private SortingType LoadRaceSettingsFinishSortingType(Model.Round round, Model.Race race, Model.EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            if (isForcingEventRaceClassSetting == false)
            {
                if (race.StartType.HasValue == true)
                {
                    if (race.FinishSortingType.HasValue == true)
                    {
                        return race.FinishSortingType.Value;
                    }
                }
            }

            // SuperPole, for example, maps to SuperPoleFinishSortingType.
            switch (round.Type)
            {
                case RoundType.FreePractice:
                    return eventRaceClassSetting.PracticeFinishSortingType;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingFinishSortingType;

                case RoundType.Qualifying:
                    return eventRaceClassSetting.QualifyingFinishSortingType;

                case RoundType.SuperPole:
                    return eventRaceClassSetting.SuperPoleFinishSortingType;

                case RoundType.LastChanceQualifier:
                    return eventRaceClassSetting.LastChanceQualifierFinishSortingType;

                case RoundType.Main:
                    return eventRaceClassSetting.MainFinishSortingType;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Re-sorts the existing flyout view after RaceEntryFlyoutSortingType changes, without
        /// replacing its source collection.
        /// </summary>
        private void ChangeSortingForEditorRaceEntryViewModelsFlyoutCollectionViewSource()
        {
            // Signals a wait state to the rest of the application. It is paired with
            // OnAvailableRequest at the end of the method.
            ScoringEngineGlobal.OnWaitingRequest();

            // The selected entry is captured first so the same entry can be selected again once
            // the view has been re-sorted.
            var selectedEditorRaceEntryViewModel = SelectedEditorRaceEntryViewModel;

            // Old descriptions are cleared so they don't add up: each call leaves exactly the set
            // for the current sorting type.
            EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Clear();

            switch (RaceEntryFlyoutSortingType)
            {
                case RaceEntryFlyoutSortingType.PositonOverall:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.FinalPositionOverall), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.PositionInClass:
                    // Class order number goes first, so entries are grouped by class and then
                    // ordered by their position within that class.
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.EventRaceClassSettingsOrderNumber), ListSortDirection.Ascending));
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.FinalPositionInClass), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.DriverName:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.DriverName), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.CarNumber:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.CarNumber), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.PermanentNumber:
                    // Sorts on SortPermanentNumber rather than a raw permanent number property.
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.SortPermanentNumber), ListSortDirection.Ascending));
                    break;

                default:
                    // Any other sorting type sorts by the path ".", which compares the entry
                    // objects themselves.
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(".", ListSortDirection.Ascending));
                    break;
            }

            // Refresh applies the new descriptions to the view right away.
            EditorRaceEntryViewModelsFlyoutCollectionViewSource.View.Refresh();

            // Reassigns the entry captured before the re-sort, so the selection is still the same
            // entry afterwards.
            SelectedEditorRaceEntryViewModel = selectedEditorRaceEntryViewModel;

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Does the same work as
        /// ChangeSortingForEditorRaceEntryViewModelsFlyoutCollectionViewSource, but first points
        /// the view source at the current EditorRaceEntryViewModels. Use it when that collection
        /// may have been replaced.
        /// </summary>
        private void RefreshEditorRaceEntryViewModelsFlyoutCollectionViewSource()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            var selectedEditorRaceEntryViewModel = SelectedEditorRaceEntryViewModel;

            // Source is assigned before the sort descriptions are rebuilt, so the sorting for the
            // current type applies to the collection being shown.
            EditorRaceEntryViewModelsFlyoutCollectionViewSource.Source = EditorRaceEntryViewModels;

            // From here the sorting steps match the other flyout method, so a change to the sort
            // rules must be made in both methods.
            EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Clear();

            switch (RaceEntryFlyoutSortingType)
            {
                case RaceEntryFlyoutSortingType.PositonOverall:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.FinalPositionOverall), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.PositionInClass:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.EventRaceClassSettingsOrderNumber), ListSortDirection.Ascending));
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.FinalPositionInClass), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.DriverName:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.DriverName), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.CarNumber:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.CarNumber), ListSortDirection.Ascending));
                    break;

                case RaceEntryFlyoutSortingType.PermanentNumber:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(nameof(EditorRaceEntryViewModel.SortPermanentNumber), ListSortDirection.Ascending));
                    break;

                default:
                    EditorRaceEntryViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(".", ListSortDirection.Ascending));
                    break;
            }

            // The view is refreshed before the saved selection is put back, so the reselection
            // applies to the re-sorted view.
            EditorRaceEntryViewModelsFlyoutCollectionViewSource.View.Refresh();

            SelectedEditorRaceEntryViewModel = selectedEditorRaceEntryViewModel;

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Picks the default adjustment mode for a field. AddSubtract is preferred when the field
        /// allows it, then Override. If the field allows neither, AdjustmentType keeps its previous
        /// value.
        /// </summary>
        private void SetDefaultAdjustmentType(AdjustmentFieldType adjustmentFieldType)
        {
            if (AdjustmentHelper.IsAddSubtractAllowed(adjustmentFieldType) == true)
            {
                this.AdjustmentType = AdjustmentType.AddSubtract;
                return;
            }

            if (AdjustmentHelper.IsOverrideAllowed(adjustmentFieldType) == true)
            {
                this.AdjustmentType = AdjustmentType.Override;
                return;
            }
        }

        /// <summary>
        /// Rebuilds the timeline for the selected race from stored timeline records plus the race's
        /// own start and end times, orders it by time and recomputes the caution total.
        /// </summary>
        private void LoadRaceTimelineRecordViewModels()
        {
            // Clearing comes first, so the timeline is left empty when no race is selected.
            EditorRaceTimelineRecordViewModels.Clear();

            // No race loaded means nothing to show. The caution total is not recomputed on this
            // path.
            if (_selectedEditorRaceViewModel?.Race == null)
            {
                return;
            }

            // One stored record can produce zero, one or two view models. It produces a flag entry
            // when FlagType is set, a light entry when both LightType and LaneNumber are set, and
            // nothing when neither holds.
            foreach (var raceTimelineRecord in ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(_selectedEditorRaceViewModel.Race.LID))
            {
                if (raceTimelineRecord.FlagType.HasValue == true)
                {
                    var editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, raceTimelineRecord.FlagType.Value, raceTimelineRecord.MicrosecondsUTC);
                    EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);
                }

                // A light without a lane number, or a lane without a light, is skipped.
                if (raceTimelineRecord.LightType.HasValue == true && raceTimelineRecord.LaneNumber.HasValue == true)
                {
                    var editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, raceTimelineRecord.LightType.Value, raceTimelineRecord.LaneNumber.Value, raceTimelineRecord.MicrosecondsUTC);
                    EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);
                }
            }

            // Race start and finish are not stored as timeline records. They are added as entries
            // labelled "Race Start" and "Race Finish", built from the race's own start and end
            // times.
            if (_selectedEditorRaceViewModel.Race.StartMicrosecondsUTC.HasValue == true)
            {
                var editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, TimelineRecordType.RaceStart, _selectedEditorRaceViewModel.Race.StartMicrosecondsUTC.Value, true, null, null, null, null, null, null, null, null, false, "Race Start");
                EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);
            }

            if (_selectedEditorRaceViewModel.Race.EndMicrosecondsUTC.HasValue == true)
            {
                var editorRaceTimelineRecordViewModel = new EditorRaceTimelineRecordViewModel(this, TimelineRecordType.RaceFinish, _selectedEditorRaceViewModel.Race.EndMicrosecondsUTC.Value, true, null, null, null, null, null, null, null, null, false, "Race Finish");
                EditorRaceTimelineRecordViewModels.Add(editorRaceTimelineRecordViewModel);
            }

            // A new ordered collection replaces the property's value, so bindings see a different
            // instance. OrderBy is stable: entries with equal times keep their insertion order, so
            // stored records come before start or finish entries at the same microsecond.
            EditorRaceTimelineRecordViewModels = new ObservableCollection<EditorRaceTimelineRecordViewModel>(EditorRaceTimelineRecordViewModels.OrderBy(x => x.MicrosecondsUTC));

            // The caution total is computed from the fully built, time-ordered list.
            AssignTotalCautionSeconds();
        }

        /// <summary>
        /// Moves the "Race Start" entry to a new time and recomputes the caution total. A null
        /// time, or a timeline without a start entry, leaves everything unchanged.
        /// </summary>
        private void AdjustInitialRaceTimelineRecordViewModel(long? microsecondsUTC)
        {
            if (microsecondsUTC.HasValue == false)
            {
                return;
            }

            // Only the first RaceStart entry is taken. LoadRaceTimelineRecordViewModels adds at
            // most one.
            var editorRaceTimelineRecordViewModel = EditorRaceTimelineRecordViewModels.Where(x => x.TimelineRecordType == TimelineRecordType.RaceStart).FirstOrDefault();
            if (editorRaceTimelineRecordViewModel == null)
            {
                return;
            }

            // Only this entry's time is updated in place. No other entries change.
            editorRaceTimelineRecordViewModel.MicrosecondsUTC = microsecondsUTC.Value;

            AssignTotalCautionSeconds();
        }

        /// <summary>
        /// Stores the total caution time, in microseconds, that the timing engine computes from the
        /// current timeline between _startMicrosecondsUTC and _endMicrosecondsUTC.
        /// </summary>
        private void AssignTotalCautionSeconds()
        {
            // Start and end come from the view model's fields, not from the timeline entries. The
            // entries are copied into a new list of the base RaceTimelineRecordViewModel type,
            // which is the type the timing engine's calculation takes.
            TotalCautionMicroseconds = TimingEngineManager.CalculateTotalCautionMicroseconds(_startMicrosecondsUTC, EditorRaceTimelineRecordViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), _endMicrosecondsUTC);
        }
    }
}
