/*
 * Works out the effective scoring settings of the race selected in the editor and pushes them to
 * the bound view. LoadRaceIsOfficialSettingsNotes fills the view model's backing fields: each
 * per-race value comes from the Race when it is set, and otherwise from the event's setting for
 * that race class. LoadRaceSettingsWithCurrentEventClassSettings overwrites the same scoring
 * fields from the class setting alone and then recalculates the race. Start, length and lap-limit
 * values come from helpers that choose the class-setting value matching the selected round's type.
 * Both loaders write fields directly and then call NotifySettings so the view picks up every
 * change at once.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Rebuilds the editor's settings from the selected race, falling back to the event class
        /// setting for every value the race leaves null. It reads _selectedEvent, _selectedRound
        /// and _selectedEditorRaceViewModel, so those must already point at the event, round and
        /// race being edited.
        /// </summary>
        private void LoadRaceIsOfficialSettingsNotes()
        {
            // With no selected race there is nothing to load, and the existing field values and
            // bindings are left untouched.
            if (_selectedEditorRaceViewModel?.Race == null) return;
            // The class setting is looked up by the selected event and the race's class. It is the
            // source of every fallback value below.
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
            // The per-main setting is found by the race's main letter or ladder fraction under the
            // class setting. When no class setting was found, 0 is passed as the parent id. The
            // length helpers use this result only for main rounds.
            EventRaceClassMainSetting eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetterOrLadderFraction(eventRaceClassSetting?.LID ?? 0, _selectedEditorRaceViewModel.Race.MainLetter, _selectedEditorRaceViewModel.Race.MainLadderFraction);
            // Split settings are always taken from the race itself and never fall back to the
            // class setting.
            List<RaceSplitSetting> raceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(_selectedEditorRaceViewModel.Race.LID);
            ObservableCollection<EditorRaceSplitSettingViewModel> editorRaceSplitSettingViewModels = new ObservableCollection<EditorRaceSplitSettingViewModel>();
            // Each stored split becomes its own row view model, with the editor as its parent. The
            // rows keep the order the data manager returned the splits in.
            foreach (RaceSplitSetting raceSplitSetting in raceSplitSettings)
            {
                EditorRaceSplitSettingViewModel editorRaceSplitSettingViewModel = new EditorRaceSplitSettingViewModel(this, raceSplitSetting.SectorNumber, raceSplitSetting.FirstLapMinimumLapToSectorTimeSeconds, raceSplitSetting.MinimumLapToSectorTimeSeconds);
                editorRaceSplitSettingViewModels.Add(editorRaceSplitSettingViewModel);
            }
            // The official flag, timestamp and signature are copied as-is with no fallback,
            // because they describe this race rather than a class default.
            _isOfficial = _selectedEditorRaceViewModel.Race.IsOfficial;
            _officialUTCDateTime = _selectedEditorRaceViewModel.Race.OfficialUTCDateTime;
            _officialSignature = _selectedEditorRaceViewModel.Race.OfficialSignature;
            // The null-coalescing pattern from here on means a null race value inherits the class
            // default. For example, a race with MinimumLapTimeSeconds null and a class value of 5
            // shows 5, while a race value of 8 shows 8.
            _lapMode = _selectedEditorRaceViewModel.Race.LapMode ?? eventRaceClassSetting.LapMode;
            _minimumLapTimeSeconds = _selectedEditorRaceViewModel.Race.MinimumLapTimeSeconds ?? eventRaceClassSetting.MinimumLapTimeSeconds;
            _maximumLapTimeSeconds = _selectedEditorRaceViewModel.Race.MaximumLapTimeSeconds ?? eventRaceClassSetting.MaximumLapTimeSeconds;
            _headsUpFirstLapType = _selectedEditorRaceViewModel.Race.HeadsUpFirstLapType ?? eventRaceClassSetting.HeadsUpFirstLapType;
            _headsUpFirstLapAlternativeMinimumLapTimeSeconds = _selectedEditorRaceViewModel.Race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds ?? eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            _isHeadsUpHoleShotTimeCalculated = _selectedEditorRaceViewModel.Race.IsHeadsUpHoleShotTimeCalculated ?? eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;
            _isClockPausedUnderCaution = _selectedEditorRaceViewModel.Race.IsClockPausedUnderCaution ?? eventRaceClassSetting.IsClockPausedUnderCaution;
            _isPassingAllowedDuringYellowFlag = _selectedEditorRaceViewModel.Race.IsPassingAllowedDuringYellowFlag ?? eventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
            _isPassingAllowedDuringRedFlag = _selectedEditorRaceViewModel.Race.IsPassingAllowedDuringRedFlag ?? eventRaceClassSetting.IsPassingAllowedDuringRedFlag;
            _isStaggeredStartFirstLapAllowedInStatistics = _selectedEditorRaceViewModel.Race.IsStaggeredStartFirstLapAllowedInStatistics ?? eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            _isHeadsUpFirstLapAllowedInStatistics = _selectedEditorRaceViewModel.Race.IsHeadsUpFirstLapAllowedInStatistics ?? eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
            _isCautionLapsAllowedInStatistics = _selectedEditorRaceViewModel.Race.IsCautionLapsAllowedInStatistics ?? eventRaceClassSetting.IsCautionLapsAllowedInStatistics;
            _isAutoCompleteEnabled = _selectedEditorRaceViewModel.Race.IsAutoCompleteEnabled ?? eventRaceClassSetting.IsAutoCompleteEnabled;
            _isAutoIsDidNotStart = _selectedEditorRaceViewModel.Race.IsAutoIsDidNotStart ?? eventRaceClassSetting.IsAutoIsDidNotStart;
            _isAutoIsDidNotFinish = _selectedEditorRaceViewModel.Race.IsAutoIsDidNotFinish ?? eventRaceClassSetting.IsAutoIsDidNotFinish;

            // Start, length, lap-limit and sorting values depend on the round type, so they go
            // through helpers. Passing false lets a stored race override win when the helper
            // accepts it.
            _startType = LoadRaceSettingsStartType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _isForcedStart = LoadRaceSettingsIsForcedStart(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _lengthType = LoadRaceSettingsLengthType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _lengthSeconds = LoadRaceSettingsLengthSeconds(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, eventRaceClassMainSetting, false);
            _lengthLaps = LoadRaceSettingsLengthLaps(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, eventRaceClassMainSetting, false);
            _isLapLimit = LoadRaceSettingsIsLapLimit(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _lapLimitCount = LoadRaceSettingsLapLimitCount(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _isAllowLapsAfterTimeExpires = LoadRaceSettingsIsAllowLapsAfterTimeExpires(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _allowLapsAfterTimeExpiresCount = LoadRaceSettingsAllowLapsAfterTimeExpiresCount(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _isFinalLapAfterLeaderFinishes = LoadRaceSettingsIsFinalLapAfterLeaderFinishes(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _raceClassSortingType = LoadRaceSettingsRaceClassSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _isUsingFinishRaceClassSorting = LoadRaceSettingsIsUsingFinishRaceClassSorting(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _finishRaceClassSortingType = LoadRaceSettingsFinishRaceClassSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _sortingType = LoadRaceSettingsSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _isUsingFinishSorting = LoadRaceSettingsIsUsingFinishSorting(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);
            _finishSortingType = LoadRaceSettingsFinishSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, false);

            // Split enforcement and holeshot counting fall back the same way as the lap settings
            // above.
            _splitEnforcementType = _selectedEditorRaceViewModel.Race.SplitEnforcementType ?? eventRaceClassSetting.SplitEnforcementType;
            _isOnlyCountSectorsAfterHoleshot = _selectedEditorRaceViewModel.Race.IsOnlyCountSectorsAfterHoleshot ?? eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot;
            // The freshly built collection replaces the old one as a whole. Bindings see the new
            // rows only after the EditorRaceSplitSettingViewModels notification inside
            // NotifySettings.
            _editorRaceSplitSettingViewModels = editorRaceSplitSettingViewModels;

            _isJokerLaneCountedImmediately = _selectedEditorRaceViewModel.Race.IsJokerLaneCountedImmediately ?? eventRaceClassSetting.IsJokerLaneCountedImmediately;
            _jokerLaneMaximumCountsPerLap = _selectedEditorRaceViewModel.Race.JokerLaneMaximumCountsPerLap ?? eventRaceClassSetting.JokerLaneMaximumCountsPerLap;
            _jokerLaneMinimumLapTimeSeconds = _selectedEditorRaceViewModel.Race.JokerLaneMinimumLapTimeSeconds ?? eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds;
            _isInvalidAfterJokerLane = _selectedEditorRaceViewModel.Race.IsInvalidAfterJokerLane ?? eventRaceClassSetting.IsInvalidAfterJokerLane;
            _invalidAfterJokerLaneCount = _selectedEditorRaceViewModel.Race.InvalidAfterJokerLaneCount ?? eventRaceClassSetting.InvalidAfterJokerLaneCount;
            _allowJokerLaneLapAsFastestLap = _selectedEditorRaceViewModel.Race.AllowJokerLaneLapAsFastestLap ?? eventRaceClassSetting.AllowJokerLaneLapAsFastestLap;

            _pitLaneMinimumTimeSeconds = _selectedEditorRaceViewModel.Race.PitLaneMinimumTimeSeconds ?? eventRaceClassSetting.PitLaneMinimumTimeSeconds;
            _pitLaneFinishLineTimeoutSeconds = _selectedEditorRaceViewModel.Race.PitLaneFinishLineTimeoutSeconds ?? eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds;

            _isSpeedTrapMaximumEnabled = _selectedEditorRaceViewModel.Race.IsSpeedTrapMaximumEnabled ?? eventRaceClassSetting.IsSpeedTrapMaximumEnabled;
            _speedTrapMaximumSpeedKPH = _selectedEditorRaceViewModel.Race.SpeedTrapMaximumSpeedKPH ?? eventRaceClassSetting.SpeedTrapMaximumSpeedKPH;
            _isGPSSpeedDisqualifyEnabled = _selectedEditorRaceViewModel.Race.IsGPSSpeedDisqualifyEnabled ?? eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled;
            _gpsSpeedDisqualifyKPH = _selectedEditorRaceViewModel.Race.GPSSpeedDisqualifyKPH ?? eventRaceClassSetting.GPSSpeedDisqualifyKPH;
            // Notes has no class-level default, so a null stays null.
            _notes = _selectedEditorRaceViewModel.Race.Notes;

            // Every assignment above went to a backing field, which raises no change events. This
            // single call is what refreshes the view, so any new setting loaded here also needs a
            // matching name in NotifySettings.
            NotifySettings();
        }

        /// <summary>
        /// Discards the race's own scoring values and reloads them from the event class setting,
        /// then recalculates the race. The official fields, notes and split rows are not assigned
        /// here, so they keep whatever the last load put in them.
        /// </summary>
        private void LoadRaceSettingsWithCurrentEventClassSettings()
        {
            // Same guard as the full load: with no selected race, nothing changes and no
            // recalculation happens.
            if (_selectedEditorRaceViewModel?.Race == null) return;
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
            EventRaceClassMainSetting eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetterOrLadderFraction(eventRaceClassSetting?.LID ?? 0, _selectedEditorRaceViewModel.Race.MainLetter, _selectedEditorRaceViewModel.Race.MainLadderFraction);

            // Unlike the full load, these fields take the class value directly, whatever the race
            // has stored.
            _lapMode = eventRaceClassSetting.LapMode;
            _minimumLapTimeSeconds = eventRaceClassSetting.MinimumLapTimeSeconds;
            _maximumLapTimeSeconds = eventRaceClassSetting.MaximumLapTimeSeconds;
            _headsUpFirstLapType = eventRaceClassSetting.HeadsUpFirstLapType;
            _headsUpFirstLapAlternativeMinimumLapTimeSeconds = eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            _isHeadsUpHoleShotTimeCalculated = eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;
            _isClockPausedUnderCaution = eventRaceClassSetting.IsClockPausedUnderCaution;
            _isPassingAllowedDuringYellowFlag = eventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
            _isPassingAllowedDuringRedFlag = eventRaceClassSetting.IsPassingAllowedDuringRedFlag;
            _isStaggeredStartFirstLapAllowedInStatistics = eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            _isHeadsUpFirstLapAllowedInStatistics = eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
            _isCautionLapsAllowedInStatistics = eventRaceClassSetting.IsCautionLapsAllowedInStatistics;
            _isAutoCompleteEnabled = eventRaceClassSetting.IsAutoCompleteEnabled;
            _isAutoIsDidNotStart = eventRaceClassSetting.IsAutoIsDidNotStart;
            _isAutoIsDidNotFinish = eventRaceClassSetting.IsAutoIsDidNotFinish;

            // Passing true makes each helper skip the race's own value and go straight to the
            // class value for the current round type.
            _startType = LoadRaceSettingsStartType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _isForcedStart = LoadRaceSettingsIsForcedStart(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _lengthType = LoadRaceSettingsLengthType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _lengthSeconds = LoadRaceSettingsLengthSeconds(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, eventRaceClassMainSetting, true);
            _lengthLaps = LoadRaceSettingsLengthLaps(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, eventRaceClassMainSetting, true);
            _isLapLimit = LoadRaceSettingsIsLapLimit(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _lapLimitCount = LoadRaceSettingsLapLimitCount(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _isAllowLapsAfterTimeExpires = LoadRaceSettingsIsAllowLapsAfterTimeExpires(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _allowLapsAfterTimeExpiresCount = LoadRaceSettingsAllowLapsAfterTimeExpiresCount(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _isFinalLapAfterLeaderFinishes = LoadRaceSettingsIsFinalLapAfterLeaderFinishes(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _raceClassSortingType = LoadRaceSettingsRaceClassSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _isUsingFinishRaceClassSorting = LoadRaceSettingsIsUsingFinishRaceClassSorting(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _finishRaceClassSortingType = LoadRaceSettingsFinishRaceClassSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _sortingType = LoadRaceSettingsSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _isUsingFinishSorting = LoadRaceSettingsIsUsingFinishSorting(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);
            _finishSortingType = LoadRaceSettingsFinishSortingType(_selectedRound, _selectedEditorRaceViewModel.Race, eventRaceClassSetting, true);

            // Only the enforcement mode and holeshot flag are reset. The split rows built by the
            // full load stay as they were.
            _splitEnforcementType = eventRaceClassSetting.SplitEnforcementType;
            _isOnlyCountSectorsAfterHoleshot = eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot;

            _isJokerLaneCountedImmediately = eventRaceClassSetting.IsJokerLaneCountedImmediately;
            _jokerLaneMaximumCountsPerLap = eventRaceClassSetting.JokerLaneMaximumCountsPerLap;
            _jokerLaneMinimumLapTimeSeconds = eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds;
            _isInvalidAfterJokerLane = eventRaceClassSetting.IsInvalidAfterJokerLane;
            _invalidAfterJokerLaneCount = eventRaceClassSetting.InvalidAfterJokerLaneCount;
            _allowJokerLaneLapAsFastestLap = eventRaceClassSetting.AllowJokerLaneLapAsFastestLap;

            _pitLaneMinimumTimeSeconds = eventRaceClassSetting.PitLaneMinimumTimeSeconds;
            _pitLaneFinishLineTimeoutSeconds = eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds;

            _isSpeedTrapMaximumEnabled = eventRaceClassSetting.IsSpeedTrapMaximumEnabled;
            _speedTrapMaximumSpeedKPH = eventRaceClassSetting.SpeedTrapMaximumSpeedKPH;
            _isGPSSpeedDisqualifyEnabled = eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled;
            _gpsSpeedDisqualifyKPH = eventRaceClassSetting.GPSSpeedDisqualifyKPH;

            // Bindings are refreshed before the recalculation, so the view shows the reloaded
            // values while the race is recalculated.
            NotifySettings();
            // The recalculation runs after every field is reset, so it works from the class values
            // rather than the race's old overrides.
            RecalculateRace();
        }

        /// <summary>
        /// Raises a change event for every settings property, so bound controls re-read all values
        /// after fields were set without going through their setters. It is public, so any caller
        /// can force a full refresh.
        /// </summary>
        public void NotifySettings()
        {
            // These strings must match the property names exactly. A misspelt or missing entry
            // means that control keeps showing its old value after a load.
            NotifyPropertyChanged("IsOfficial");
            NotifyPropertyChanged("OfficialUTCDateTime");
            NotifyPropertyChanged("OfficialSignature");
            NotifyPropertyChanged("LapMode");
            NotifyPropertyChanged("MinimumLapTimeSeconds");
            NotifyPropertyChanged("MaximumLapTimeSeconds");
            NotifyPropertyChanged("HeadsUpFirstLapType");
            NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");
            NotifyPropertyChanged("IsClockPausedUnderCaution");
            NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");
            NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");
            NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");
            NotifyPropertyChanged("IsAutoCompleteEnabled");
            NotifyPropertyChanged("IsAutoIsDidNotStart");
            NotifyPropertyChanged("IsAutoIsDidNotFinish");
            NotifyPropertyChanged("StartType");
            NotifyPropertyChanged("IsForcedStart");
            NotifyPropertyChanged("LengthType");
            NotifyPropertyChanged("LengthSeconds");
            NotifyPropertyChanged("LengthLaps");
            NotifyPropertyChanged("IsLapLimit");
            NotifyPropertyChanged("LapLimitCount");
            NotifyPropertyChanged("IsAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("AllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("RaceClassSortingType");
            NotifyPropertyChanged("IsUsingFinishRaceClassSorting");
            NotifyPropertyChanged("FinishRaceClassSortingType");
            NotifyPropertyChanged("SortingType");
            NotifyPropertyChanged("IsUsingFinishSorting");
            NotifyPropertyChanged("FinishSortingType");
            NotifyPropertyChanged("SplitEnforcementType");
            NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");
            // The split row collection is notified as a whole, since the loader swaps in a new
            // instance instead of changing the existing one.
            NotifyPropertyChanged("EditorRaceSplitSettingViewModels");
            NotifyPropertyChanged("IsJokerLaneCountedImmediately");
            NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");
            NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsInvalidAfterJokerLane");
            NotifyPropertyChanged("InvalidAfterJokerLaneCount");
            NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");
            NotifyPropertyChanged("PitLaneMinimumTimeSeconds");
            NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");
            NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
            NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");
            NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
            NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
            NotifyPropertyChanged("Notes");
        }

        /// <summary>
        /// Resolves the start type. A race value wins unless the caller forces the class setting;
        /// otherwise the class setting supplies one start type per round type.
        /// </summary>
        private StartType LoadRaceSettingsStartType(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            // When not forcing and the race has a start type, that stored value is returned and
            // the round type is never consulted.
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.StartType != null) return race.StartType.Value;
            // The round type picks which class-level column applies. For example, a qualifying
            // round returns QualifyingStartType.
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.PracticeStartType;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.SeedingStartType;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.QualifyingStartType;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.SuperPoleStartType;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.LastChanceQualifierStartType;
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassSetting.MainStartType;
                // Any round type not listed above throws, so a new round type needs a case here
                // and in each sibling helper before a race of that type can load.
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether the start is forced, with the same race-first, round-type-fallback
        /// order as the start type.
        /// </summary>
        private bool LoadRaceSettingsIsForcedStart(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            // A stored race value only counts when the race also has a start type. For example, a
            // race with StartType null and IsForcedStart true still gets the class value for its
            // round, such as IsMainForcedStart for a main.
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.IsForcedStart != null) return race.IsForcedStart.Value;
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.IsPracticeForcedStart;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.IsSeedingForcedStart;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.IsQualifyingForcedStart;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.IsSuperPoleForcedStart;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.IsLastChanceQualifierForcedStart;
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassSetting.IsMainForcedStart;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether the race is measured by time or by laps, using the same override and
        /// fallback rules as the start helpers.
        /// </summary>
        private LengthType LoadRaceSettingsLengthType(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            // Here too the race's length type is honoured only alongside a stored start type. The
            // race's start type works as the marker that all its start and length values were
            // overridden.
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.LengthType != null) return race.LengthType.Value;
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.PracticeLengthType;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.SeedingLengthType;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.QualifyingLengthType;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.SuperPoleLengthType;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.LastChanceQualifierLengthType;
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassSetting.MainLengthType;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the race length in seconds. Main rounds can take a length that differs per
        /// main, while every other round type uses a single class column.
        /// </summary>
        private long LoadRaceSettingsLengthSeconds(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, EventRaceClassMainSetting eventRaceClassMainSetting, bool isForcingEventRaceClassSetting)
        {
            // For example, not forcing, with a start type set and LengthSeconds 300 on the race,
            // returns 300 whatever the round type.
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.LengthSeconds != null) return race.LengthSeconds.Value;
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.PracticeLengthSeconds;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.SeedingLengthSeconds;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.QualifyingLengthSeconds;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.SuperPoleLengthSeconds;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                // A main takes its length from the setting matched by main letter or ladder
                // fraction. When no such setting exists, it uses the class-wide default main
                // length instead.
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassMainSetting?.MainLengthSeconds ?? eventRaceClassSetting.MainDefaultMainLengthSeconds;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves the race length in laps, mirroring the seconds helper, including the per-main
        /// lookup for main rounds.
        /// </summary>
        private long LoadRaceSettingsLengthLaps(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, EventRaceClassMainSetting eventRaceClassMainSetting, bool isForcingEventRaceClassSetting)
        {
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.LengthLaps != null) return race.LengthLaps.Value;
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.PracticeLengthLaps;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.SeedingLengthLaps;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.QualifyingLengthLaps;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.SuperPoleLengthLaps;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.LastChanceQualifierLengthLaps;
                // If the letter or ladder-fraction lookup returned nothing, every main of the
                // class gets MainDefaultMainLengthLaps.
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassMainSetting?.MainLengthLaps ?? eventRaceClassSetting.MainDefaultMainLengthLaps;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Resolves whether a lap limit applies, with the race value winning only when not forcing
        /// and the race has a stored start type.
        /// </summary>
        private bool LoadRaceSettingsIsLapLimit(Round round, Race race, EventRaceClassSetting eventRaceClassSetting, bool isForcingEventRaceClassSetting)
        {
            // In a forced reload this line is skipped, so the lap-limit flag always comes from the
            // class column for the current round type.
            if (!isForcingEventRaceClassSetting && race.StartType != null && race.IsLapLimit != null) return race.IsLapLimit.Value;
            switch (round.Type)
            {
                case ScoringEngine.Model.Enums.RoundType.Practice: return eventRaceClassSetting.IsPracticeLapLimit;
                case ScoringEngine.Model.Enums.RoundType.Seeding: return eventRaceClassSetting.IsSeedingLapLimit;
                case ScoringEngine.Model.Enums.RoundType.Qualifying: return eventRaceClassSetting.IsQualifyingLapLimit;
                case ScoringEngine.Model.Enums.RoundType.SuperPole: return eventRaceClassSetting.IsSuperPoleLapLimit;
                case ScoringEngine.Model.Enums.RoundType.LastChanceQualifier: return eventRaceClassSetting.IsLastChanceQualifierLapLimit;
                case ScoringEngine.Model.Enums.RoundType.Main: return eventRaceClassSetting.IsMainLapLimit;
                default: throw new NotImplementedException();
            }
        }
    }
}
