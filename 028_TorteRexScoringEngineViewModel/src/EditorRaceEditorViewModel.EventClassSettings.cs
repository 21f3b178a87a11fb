/*
 * Resolves the race-class sorting and finish-sorting settings shown in the race editor for the
 * selected race, taking each one from the race itself when it carries a value and otherwise from
 * the event's per-class settings for the selected round's type. LoadEditorEventRaceClassSetting
 * reads shared editor state (_selectedRound, _selectedEvent and _selectedEditorRaceViewModel) and
 * writes six view-model properties in a fixed order. Each property is settled on its own, so one
 * race can mix stored values with event defaults. When neither source applies, a fixed default is
 * used: PointsNetTimeTotal for race-class sorting types, ByProgram for sorting types and false for
 * the two flags.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Race Event Raceclass Properties
        /// <summary>
        /// Called with the round, event and race already selected; it returns early without
        /// touching any property when the round or the race is missing, so the previous values stay
        /// in place.
        /// </summary>
        private void LoadEditorEventRaceClassSetting()
        {
            // The round type chooses which per-round field of the event setting is read, so
            // nothing can be resolved without a round.
            if (_selectedRound == null)
                return;

            // The null-conditional covers both a missing race view model and a view model with no
            // Race; past this line Race is known to be non-null.
            if (_selectedEditorRaceViewModel?.Race == null)
                return;

            // A non-null value on the race is taken as an explicit choice for this race and wins
            // over the event setting; the cast unwraps the nullable value only after the null
            // check.
            if (_selectedEditorRaceViewModel.Race.RaceClassSortingType != null)
                RaceClassSortingType = (RaceClassSortingType)_selectedEditorRaceViewModel.Race.RaceClassSortingType;
            else
            {
                // The lookup key is the selected event's LID plus the race's class LID, so races
                // of different classes in the same event can fall back to different settings.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    // Example: with no value on the race, a Qualifying round and a setting found,
                    // RaceClassSortingType becomes QualifyingRaceClassSortingType; a Main round
                    // would take MainRaceClassSortingType instead.
                    switch (_selectedRound.Type)
                    {
                        case RoundType.Practice:
                            RaceClassSortingType = eventRaceClassSetting.PracticeRaceClassSortingType;
                            break;
                        case RoundType.Seeding:
                            RaceClassSortingType = eventRaceClassSetting.SeedingRaceClassSortingType;
                            break;
                        case RoundType.Qualifying:
                            RaceClassSortingType = eventRaceClassSetting.QualifyingRaceClassSortingType;
                            break;
                        case RoundType.SuperPole:
                            RaceClassSortingType = eventRaceClassSetting.SuperPoleRaceClassSortingType;
                            break;
                        case RoundType.LastChanceQualifier:
                            RaceClassSortingType = eventRaceClassSetting.LastChanceQualifierRaceClassSortingType;
                            break;
                        case RoundType.Main:
                            RaceClassSortingType = eventRaceClassSetting.MainRaceClassSortingType;
                            break;
                        // A round type outside the six handled here gets the same default as a
                        // missing event setting.
                        default:
                            RaceClassSortingType = RaceClassSortingType.PointsNetTimeTotal;
                            break;
                    }
                }
                else
                {
                    // No setting stored for this event and class, so the built-in default applies.
                    RaceClassSortingType = RaceClassSortingType.PointsNetTimeTotal;
                }
            }

            // Settled independently of RaceClassSortingType, so a race can store this flag while
            // its sorting type still comes from the event setting.
            if (_selectedEditorRaceViewModel.Race.IsUsingFinishRaceClassSorting != null)
                IsUsingFinishRaceClassSorting = (bool)_selectedEditorRaceViewModel.Race.IsUsingFinishRaceClassSorting;
            else
            {
                // The lookup runs again here and only when this flag has no value on the race, so
                // a race that stores every value never queries the data manager.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    switch (_selectedRound.Type)
                    {
                        case RoundType.Practice:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting;
                            break;
                        case RoundType.Seeding:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting;
                            break;
                        case RoundType.Qualifying:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting;
                            break;
                        case RoundType.SuperPole:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting;
                            break;
                        case RoundType.LastChanceQualifier:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting;
                            break;
                        case RoundType.Main:
                            IsUsingFinishRaceClassSorting = eventRaceClassSetting.IsMainUsingFinishRaceClassSorting;
                            break;
                        // Unknown round types turn the finish race-class sorting off.
                        default:
                            IsUsingFinishRaceClassSorting = false;
                            break;
                    }
                }
                else
                {
                    // Without an event setting the flag is off, matching the default for unknown
                    // round types.
                    IsUsingFinishRaceClassSorting = false;
                }
            }

            // Same pattern for the finish race-class sorting type: a value stored on the race
            // wins, otherwise the event setting or the default is used.
            if (_selectedEditorRaceViewModel.Race.FinishRaceClassSortingType != null)
                FinishRaceClassSortingType = (RaceClassSortingType)_selectedEditorRaceViewModel.Race.FinishRaceClassSortingType;
            else
            {
                // Only reached when the race has no FinishRaceClassSortingType of its own.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    switch (_selectedRound.Type)
                    {
                        // The fallback reads the same per-round race-class sorting fields as
                        // RaceClassSortingType, so when the race stores neither value both
                        // properties start out equal, for example both
                        // QualifyingRaceClassSortingType in a Qualifying round.
                        case RoundType.Practice:
                            FinishRaceClassSortingType = eventRaceClassSetting.PracticeRaceClassSortingType;
                            break;
                        case RoundType.Seeding:
                            FinishRaceClassSortingType = eventRaceClassSetting.SeedingRaceClassSortingType;
                            break;
                        case RoundType.Qualifying:
                            FinishRaceClassSortingType = eventRaceClassSetting.QualifyingRaceClassSortingType;
                            break;
                        case RoundType.SuperPole:
                            FinishRaceClassSortingType = eventRaceClassSetting.SuperPoleRaceClassSortingType;
                            break;
                        case RoundType.LastChanceQualifier:
                            FinishRaceClassSortingType = eventRaceClassSetting.LastChanceQualifierRaceClassSortingType;
                            break;
                        case RoundType.Main:
                            FinishRaceClassSortingType = eventRaceClassSetting.MainRaceClassSortingType;
                            break;
                        default:
                            FinishRaceClassSortingType = RaceClassSortingType.PointsNetTimeTotal;
                            break;
                    }
                }
                else
                {
                    // Same PointsNetTimeTotal default as RaceClassSortingType when no event
                    // setting exists.
                    FinishRaceClassSortingType = RaceClassSortingType.PointsNetTimeTotal;
                }
            }

            // The second group handles the plain sorting type, which uses the SortingType enum and
            // falls back to ByProgram rather than PointsNetTimeTotal.
            if (_selectedEditorRaceViewModel.Race.SortingType != null)
                SortingType = (SortingType)_selectedEditorRaceViewModel.Race.SortingType;
            else
            {
                // Same event and class key as the earlier lookups, so all fallbacks in one call
                // read the same setting record.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    // Example: a Seeding round with a setting found and no value on the race gives
                    // SeedingSortingType.
                    switch (_selectedRound.Type)
                    {
                        case RoundType.Practice:
                            SortingType = eventRaceClassSetting.PracticeSortingType;
                            break;
                        case RoundType.Seeding:
                            SortingType = eventRaceClassSetting.SeedingSortingType;
                            break;
                        case RoundType.Qualifying:
                            SortingType = eventRaceClassSetting.QualifyingSortingType;
                            break;
                        case RoundType.SuperPole:
                            SortingType = eventRaceClassSetting.SuperPoleSortingType;
                            break;
                        case RoundType.LastChanceQualifier:
                            SortingType = eventRaceClassSetting.LastChanceQualifierSortingType;
                            break;
                        case RoundType.Main:
                            SortingType = eventRaceClassSetting.MainSortingType;
                            break;
                        default:
                            // Round types not listed fall back to ByProgram.
                            SortingType = SortingType.ByProgram;
                            break;
                    }
                }
                else
                {
                    // No event setting for this class, so ByProgram applies.
                    SortingType = SortingType.ByProgram;
                }
            }

            // The finish-sorting flag is resolved the same way as IsUsingFinishRaceClassSorting,
            // but from the plain sorting fields of the event setting.
            if (_selectedEditorRaceViewModel.Race.IsUsingFinishSorting != null)
                IsUsingFinishSorting = (bool)_selectedEditorRaceViewModel.Race.IsUsingFinishSorting;
            else
            {
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    switch (_selectedRound.Type)
                    {
                        case RoundType.Practice:
                            IsUsingFinishSorting = eventRaceClassSetting.IsPracticeUsingFinishSorting;
                            break;
                        case RoundType.Seeding:
                            IsUsingFinishSorting = eventRaceClassSetting.IsSeedingUsingFinishSorting;
                            break;
                        case RoundType.Qualifying:
                            IsUsingFinishSorting = eventRaceClassSetting.IsQualifyingUsingFinishSorting;
                            break;
                        case RoundType.SuperPole:
                            IsUsingFinishSorting = eventRaceClassSetting.IsSuperPoleUsingFinishSorting;
                            break;
                        case RoundType.LastChanceQualifier:
                            IsUsingFinishSorting = eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting;
                            break;
                        case RoundType.Main:
                            IsUsingFinishSorting = eventRaceClassSetting.IsMainUsingFinishSorting;
                            break;
                        default:
                            // Unknown round types leave finish sorting off.
                            IsUsingFinishSorting = false;
                            break;
                    }
                }
                else
                {
                    // Without an event setting, finish sorting stays off.
                    IsUsingFinishSorting = false;
                }
            }

            // Last property resolved; a stored FinishSortingType on the race is used as is.
            if (_selectedEditorRaceViewModel.Race.FinishSortingType != null)
                FinishSortingType = (SortingType)_selectedEditorRaceViewModel.Race.FinishSortingType;
            else
            {
                // Only reached when the race has no FinishSortingType of its own.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_selectedEvent.LID, _selectedEditorRaceViewModel.Race.RaceClassLID);
                if (eventRaceClassSetting != null)
                {
                    switch (_selectedRound.Type)
                    {
                        // The fallback reads the same per-round fields as SortingType, so with
                        // nothing stored on the race both properties start with the same value,
                        // for example MainSortingType in a Main round.
                        case RoundType.Practice:
                            FinishSortingType = eventRaceClassSetting.PracticeSortingType;
                            break;
                        case RoundType.Seeding:
                            FinishSortingType = eventRaceClassSetting.SeedingSortingType;
                            break;
                        case RoundType.Qualifying:
                            FinishSortingType = eventRaceClassSetting.QualifyingSortingType;
                            break;
                        case RoundType.SuperPole:
                            FinishSortingType = eventRaceClassSetting.SuperPoleSortingType;
                            break;
                        case RoundType.LastChanceQualifier:
                            FinishSortingType = eventRaceClassSetting.LastChanceQualifierSortingType;
                            break;
                        case RoundType.Main:
                            FinishSortingType = eventRaceClassSetting.MainSortingType;
                            break;
                        default:
                            // Same ByProgram default as SortingType for round types not listed.
                            FinishSortingType = SortingType.ByProgram;
                            break;
                    }
                }
                else
                {
                    // Without an event setting the finish sorting type is ByProgram, the same
                    // default as SortingType.
                    FinishSortingType = SortingType.ByProgram;
                }
            }
        }
        #endregion
    }
}
