/*
 * Decides which seeding controls the schedule seeding view shows, and which defaults they take,
 * for heat rounds and for main rounds. For heats, a default seeding type is picked from the round
 * context. That type, or a file import, then becomes a fixed set of visibility and usage flags.
 * For mains, the event's active rounds are scanned to see which source round types exist, and the
 * chosen main type sets its own flags. Choosing a main type also narrows the tie-breaker rule to
 * one that fits, resets the main order splitting and refreshes the seeding preview. All of these
 * steps read and write shared class state: _seedingFromType, _roundType, _selectedRound, the
 * actual round totals and ScoringEngineGlobal.SelectedEvent.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// ScheduleSeedingViewModel - View Model for ScheduleSeedingView
    /// </summary>
    public partial class ScheduleSeedingViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Sets both the last-rounds count and the best-rounds count to the actual number of rounds
        /// of the source round type held in UseRoundType, so by default every such round is
        /// counted. For example, with UseRoundType Qualifying and an actual qualifying total of 4,
        /// both counts become 4.
        /// </summary>
        private void SetUseLastBestCounts()
        {
            // Only Practice, Seeding and Qualifying have cases; any other UseRoundType value
            // leaves both counts as they were before the call.
            switch (UseRoundType)
            {
                case RoundType.Practice:
                    UseLastRoundsCount = _actualTotalNumberOfPracticeRounds;
                    UseBestRoundsCount = _actualTotalNumberOfPracticeRounds;
                    break;
                case RoundType.Seeding:
                    UseLastRoundsCount = _actualTotalNumberOfSeedingRounds;
                    UseBestRoundsCount = _actualTotalNumberOfSeedingRounds;
                    break;
                case RoundType.Qualifying:
                    UseLastRoundsCount = _actualTotalNumberOfQualifyingRounds;
                    UseBestRoundsCount = _actualTotalNumberOfQualifyingRounds;
                    break;
            }

            // This test reads the _roundType field rather than UseRoundType, so it runs after the
            // switch whatever source type was chosen. For Racing only the best count is replaced,
            // and the last count keeps the switch's value: 4 qualifying rounds and a configured
            // best of 2 give last 4 and best 2.
            if (_roundType == RoundType.Racing)
            {
                // SelectedEvent is dereferenced without a null check, so an event must be selected
                // before a Racing round reaches this line.
                UseBestRoundsCount = (int)ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds;
            }

            // Notifications are raised after every assignment, including the Racing override, so
            // bindings read the final values of both counts.
            NotifyPropertyChanged("UseLastRoundsCount");
            NotifyPropertyChanged("UseBestRoundsCount");
        }

        /// <summary>
        /// Returns the heat seeding type offered by default. The checks are ordered, so a first
        /// round gets the echelon type whatever the qualifying and class settings are.
        /// </summary>
        private HeatSeedingType PresentDefaultHeatOption()
        {
            if (IsFirstRound)
            {
                // Reached only for the first round; none of the later flags are consulted in that
                // case.
                return HeatSeedingType.NA_TimeQualified_Echelon;
            }
            else if (!IsQualifyingRounds)
            {
                // Reached when this is not the first round and IsQualifyingRounds is false.
                return HeatSeedingType.Top16_TimeQualified_4Heat;
            }
            else
            {
                // With qualifying rounds available, the default depends on how class races are
                // created: RacesPerClass gets the class-based pill type, and any other creation
                // type gets the time-qualified three-heat type.
                if (ClassRaceCreationType == ClassRaceCreationType.RacesPerClass)
                {
                    return HeatSeedingType.FieldedPills_Class;
                }
                else
                {
                    return HeatSeedingType.FieldedPills_TimeQualified_3Heat;
                }
            }
        }

        /// <summary>
        /// Turns a heat seeding type into the visibility and usage flags the view binds to. Every
        /// branch assigns the same thirteen flags, so the result does not depend on an earlier
        /// call. The exception is a type with no case, which assigns nothing and keeps the previous
        /// flags.
        /// </summary>
        private void PresentHeatSeedingTypeOptions(HeatSeedingType heatSeedingType)
        {
            // Importing from a file overrides the heat type entirely. No round-count,
            // duplicate-round or source-event pickers are shown; only inverted seeding, heat
            // grouping and driver limit stay visible, and heat ordering is hidden.
            if (_seedingFromType == SeedingFromType.ImportFile)
            {
                IsRegistrationSortingVisible = false;
                IsDuplicateRoundVisible = false;
                IsUseLastRoundsCountVisible = false;
                IsUseBestRoundsCountVisible = false;
                IsCompletedEventSelectionVisible = false;
                IsActiveSeriesSelectionVisible = false;
                IsSeedLCQResultsUsed = false;

                IsSeedingInvertedVisible = true;
                IsHeatOrderingVisible = false;
                IsHeatGroupingVisible = true;
                IsDriverLimitVisible = true;
                IsSeedStartingPositionUsed = false;
                IsDriverLimitUsed = false;
            }
            else
            {
                // Cases are grouped by which extra picker the type needs. The three Used flags
                // (LCQ results, starting position, driver limit) are cleared in every branch,
                // including the import branch above.
                switch (heatSeedingType)
                {
                    // Top-N pill types and the half A/half B types show only the last-rounds count
                    // picker, along with the four common arrangement controls: inverted seeding,
                    // heat ordering, heat grouping and driver limit.
                    case HeatSeedingType.Top22_4pHeat_3pRep:
                    case HeatSeedingType.Top22_4pHeat_4pRep:
                    case HeatSeedingType.Top20_4pHeat_4pRep:
                    case HeatSeedingType.Top24_4pHeat_4pRep:
                    case HeatSeedingType.Top28_4pHeat_4pRep:
                    case HeatSeedingType.Top32_4pHeat_4pRep:
                    case HeatSeedingType.Top16_3pHeat_4pRep:
                    case HeatSeedingType.Top16_TimeQualified_4Heat:
                    case HeatSeedingType.Top16_TimeQualified_4Heat_ByPilotsPerHeat:
                    case HeatSeedingType.HalfA_HalfB:
                    case HeatSeedingType.HalfA_HalfB_Flip:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = true;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // These time-qualified pill types show the best-rounds count picker instead of
                    // the last-rounds count picker; the rest matches the group above.
                    case HeatSeedingType.FieldedPills_TimeQualified_3Heat:
                    case HeatSeedingType.FieldedPills_TimeQualified_Pcnt:
                    case HeatSeedingType.FieldedPills_TimeQualified_4Heat_ByPilotsPerHeat:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = true;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // The NA types show only the duplicate-round option and hide every arrangement
                    // control. PresentDefaultHeatOption returns one of them for a first round, so
                    // a first round opens with this reduced set.
                    case HeatSeedingType.NA_TimeQualified_Echelon:
                    case HeatSeedingType.NA_ClassBased:
                    case HeatSeedingType.NA_Manual:
                    case HeatSeedingType.NA_ImportFile:
                    case HeatSeedingType.NA_Copied:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = true;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsHeatGroupingVisible = false;
                        IsDriverLimitVisible = false;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // Registration-based seeding hides the arrangement controls and every picker
                    // except registration sorting.
                    case HeatSeedingType.FieldedPills_ByRegistrationForOnlineEvents:
                        // Because of the null-conditional operator, a missing selected event and
                        // an event without an online registration ID both hide registration
                        // sorting, instead of throwing.
                        IsRegistrationSortingVisible = ScoringEngineGlobal.SelectedEvent?.OnlineRegistrationEventID != null;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsHeatGroupingVisible = false;
                        IsDriverLimitVisible = false;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // These types need no count or source picker, only the four common arrangement
                    // controls.
                    case HeatSeedingType.FieldedPills_TimeQualified_Even:
                    case HeatSeedingType.RaceCount_TimeQualified_Echelon:
                    case HeatSeedingType.IntegratedHeatSeeding_All_Phase1:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // Equal-rounds finish-position seeding shows the completed-event selection, so
                    // results can come from an earlier finished event.
                    case HeatSeedingType.FieldedPills_FinishPosition_AmongHeatsWithEqualRounds:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = true;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // The fewer-rounds variant shows the active-series selection instead of the
                    // completed-event selection.
                    case HeatSeedingType.FieldedPills_FinishPosition_AmongHeatsWithFewerRounds:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = true;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // These in-race eligibility types and the inverted Phase1 type get the same
                    // flags as the even, echelon and Phase1 group above.
                    case HeatSeedingType.FieldedPills_TimeQualified_4Heat_ByInRaceEligibilityCriteria:
                    case HeatSeedingType.FieldedPills_TimeQualified_4Heat_ByInRaceEligibilityCriteria_Inverted:
                    case HeatSeedingType.IntegratedHeatSeeding_All_Phase1_Inverted:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = true;
                        IsHeatOrderingVisible = true;
                        IsHeatGroupingVisible = true;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Works out which source round types exist for seeding a main, and which point-settings
        /// panels apply to the event's current main seeding type.
        /// </summary>
        private void SetMainOptionVisibility()
        {
            // Starts from the active rounds the data manager returns for the selected event.
            // SelectedEvent is dereferenced directly, so it must be set.
            List<Round> eventRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            // When a round is selected, only rounds strictly earlier in order are considered. For
            // example, active rounds with order numbers 1, 2 and 3 and a selected round at 3 leave
            // rounds 1 and 2. With no selected round, every active round is used.
            if (_selectedRound != null)
            {
                eventRounds = eventRounds.Where(x => x.OrderNumber < _selectedRound.OrderNumber).ToList();
            }

            // Each of the two flags is true when at least one remaining round has that type; an
            // empty list gives false for both.
            IsPracticeRounds = eventRounds.Count(x => x.Type == RoundType.Practice) > 0;

            IsSeedingRounds = eventRounds.Count(x => x.Type == RoundType.Seeding) > 0;

            // Qualifying is marked as available on every call, without looking at the rounds. This
            // affects PresentDefaultHeatOption, which reads IsQualifyingRounds.
            IsQualifyingRounds = true;

            // Each point-settings panel needs two things: the plan permission from PlanTypeHelper,
            // and the event's stored main seeding type being the matching points method. Either
            // one failing hides the panel.
            IsMainSeedingQualPointSettingsAvailable = PlanTypeHelper.IsMainSeedingTypeQualPointsAllowed() && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.QualifyingScore_MethodPointsBasedOnQualifyingFinishes;

            IsMainSeedingRacePointSettingsAvailable = PlanTypeHelper.IsMainSeedingTypeRacePointsAllowed() && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.RaceScore;
        }

        /// <summary>
        /// Sets the view flags for a main seeding type, then runs follow-up steps that happen on
        /// every call whatever the type or import source. Those steps force the source type to
        /// Qualifying, fit the tie-breakers, reset the order splitting, set heat grouping and
        /// refresh the preview.
        /// </summary>
        private void PresentMainSeedingTypeOptions(MainSeedingType mainSeedingType)
        {
            // From an import file, only the driver limit control is shown; the inverted, ordering
            // and grouping controls are hidden.
            if (_seedingFromType == SeedingFromType.ImportFile)
            {
                IsRegistrationSortingVisible = false;
                IsDuplicateRoundVisible = false;
                IsUseLastRoundsCountVisible = false;
                IsUseBestRoundsCountVisible = false;
                IsCompletedEventSelectionVisible = false;
                IsActiveSeriesSelectionVisible = false;
                IsSeedLCQResultsUsed = false;

                IsSeedingInvertedVisible = false;
                IsHeatOrderingVisible = false;
                IsHeatGroupingVisible = false;
                IsDriverLimitVisible = true;
                IsSeedStartingPositionUsed = false;
                IsDriverLimitUsed = false;
            }
            else
            {
                // Unlike the heat method, these cases never assign IsHeatGroupingVisible, which is
                // decided after the switch from the round type. A type with no case here, such as
                // RaceScore, leaves every earlier flag untouched.
                switch (mainSeedingType)
                {
                    // Qualifying-score methods show the best-rounds count picker. Every other main
                    // type hides both count pickers.
                    case MainSeedingType.QualifyingScore_MethodKingOfQuals:
                    case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop1:
                    case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop2:
                    case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop3:
                    case MainSeedingType.QualifyingScore_AtLeastOneCombined_MethodKingOfQuals:
                    case MainSeedingType.QualifyingScore_MethodPointsBasedOnQualifyingFinishes:
                    case MainSeedingType.QualifyingScore_PointsForPosition:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = true;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // Seeding-round order uses no picker; only the driver limit control stays
                    // visible.
                    case MainSeedingType.SeedingScore_OrderBasedOnSeedingRound:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // As with the heat registration type, the null-conditional operator hides
                    // registration sorting when there is no selected event or no online
                    // registration ID.
                    case MainSeedingType.RegistrationForOnlineEvents:
                        IsRegistrationSortingVisible = ScoringEngineGlobal.SelectedEvent?.OnlineRegistrationEventID != null;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // Equal-rounds finish position shows the completed-event selection, and the
                    // fewer-rounds case below shows the active-series selection.
                    case MainSeedingType.FinishPosition_AmongHeatsWithEqualRounds:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = true;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    case MainSeedingType.FinishPosition_AmongHeatsWithFewerRounds:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = true;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                    // The experimental integrated type shows only the driver limit control, like
                    // the seeding-round case.
                    case MainSeedingType.OrderBasedOnOtherRound_Experimental_IntegratedHeatSeeding_All:
                        IsRegistrationSortingVisible = false;
                        IsDuplicateRoundVisible = false;
                        IsUseLastRoundsCountVisible = false;
                        IsUseBestRoundsCountVisible = false;
                        IsCompletedEventSelectionVisible = false;
                        IsActiveSeriesSelectionVisible = false;
                        IsSeedLCQResultsUsed = false;

                        IsSeedingInvertedVisible = false;
                        IsHeatOrderingVisible = false;
                        IsDriverLimitVisible = true;
                        IsSeedStartingPositionUsed = false;
                        IsDriverLimitUsed = false;
                        break;
                }
            }

            // The source round type is forced to Qualifying on every call, overriding any earlier
            // choice of practice or seeding rounds.
            UseRoundType = RoundType.Qualifying;

            // Tie-breaker visibility and the current rule are fitted to the type before the
            // preview is rebuilt, so the preview uses a rule that is valid for that type.
            PresentRelevantMainSeedingTieBreakerRules(mainSeedingType);

            // Main order splitting is reset to the plan default each time, so changing the main
            // type discards a splitting the user chose earlier.
            MainOrderSplitting = PlanTypeHelper.GetDefaultMainOrderSplitting();

            // Heat grouping is shown only for finale and consolation finale rounds. This also
            // replaces whatever the import-file branch or any case assigned above.
            if (_roundType == RoundType.Finale || _roundType == RoundType.ConsolationFinale)
            {
                IsHeatGroupingVisible = true;
            }
            else
            {
                IsHeatGroupingVisible = false;
            }

            // The preview is refreshed last, so it reflects every flag, round type, rule and
            // splitting assigned before it.
            UpdateSeedingPreview();
        }

        /// <summary>
        /// Shows the tie-breaker group that fits the main seeding type and keeps
        /// MainSeedingTieBreakerRule inside that group. A rule that is already allowed is kept;
        /// anything else is replaced by the group's default. Each assignment is guarded, so the
        /// setter runs only when the value really changes. A type with no case leaves both the
        /// visibility flags and the rule unchanged.
        /// </summary>
        private void PresentRelevantMainSeedingTieBreakerRules(MainSeedingType mainSeedingType)
        {
            switch (mainSeedingType)
            {
                // All King of Quals variants show the combined-time tie-breakers and accept only
                // NumberOfBestCombinedTimeRounds.
                case MainSeedingType.QualifyingScore_MethodKingOfQuals:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
                case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop1:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
                case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop2:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
                case MainSeedingType.QualifyingScore_MethodKingOfQualsDrop3:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
                case MainSeedingType.QualifyingScore_AtLeastOneCombined_MethodKingOfQuals:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
                // Points based on qualifying finishes is the only type that shows the
                // qualifying-points tie-breakers.
                case MainSeedingType.QualifyingScore_MethodPointsBasedOnQualifyingFinishes:
                    IsEventMainQualPointsTieBreakersVisible = true;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    // Any of these nine rules is kept. For example, a current RandomOrder stays,
                    // while a current RankingPills falls back to NumberOfFinalizeQualifyEvents.
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfFinalizeQualifyEvents &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfLastQualifyEvents &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.Last2QualifyEvents &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestQualifyEvents &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RandomOrder &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RandomOrder_ShuffleFinales &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfLastDistinctQualifyEventRounds &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.AlphabeticalOrder &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.OrderBasedOnOtherRound)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfFinalizeQualifyEvents;
                    }
                    break;
                // Types that show no tie-breaker group are pinned to
                // NumberOfBestChronologicalWinningRounds, which overwrites any other rule.
                case MainSeedingType.QualifyingScore_PointsForPosition:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds;
                    }
                    break;
                case MainSeedingType.SeedingScore_OrderBasedOnSeedingRound:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds;
                    }
                    break;
                // Race score shows the race-points group with its pill-number, heat-number and
                // fastest-heat options. This case does not assign
                // IsEventOnlineRegistrationDateTieBreakersVisible, so that flag keeps the value it
                // had before the call.
                case MainSeedingType.RaceScore:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = true;
                    IsEventRacePointsPillNumberTieBreakerVisible = true;
                    IsEventRacePointsHeatNumberTieBreakerVisible = true;
                    IsEventRacePointsFastestHeatTieBreakerVisible = true;
                    // Seven race-points rules are accepted. Any other current rule, such as
                    // NumberOfBestCombinedTimeRounds carried over from a King of Quals type,
                    // becomes RankingPills.
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RankingPills &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.AverageRankingPills &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RankingHeatRace &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.AverageHeatRace &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.AverageHeatRaceMedianResult &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.FastestPilotInAHeat &&
                        MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.FastestLastPilotvsHeat100)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RankingPills;
                    }
                    break;
                // Both finish-position types hide every tie-breaker group and pin the rule, like
                // the seeding-round case above.
                case MainSeedingType.FinishPosition_AmongHeatsWithEqualRounds:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds;
                    }
                    break;
                case MainSeedingType.FinishPosition_AmongHeatsWithFewerRounds:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds;
                    }
                    break;
                // Online registration shows the registration-date tie-breakers, while the stored
                // rule is still pinned to NumberOfBestChronologicalWinningRounds.
                case MainSeedingType.RegistrationForOnlineEvents:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = false;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = true;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestChronologicalWinningRounds;
                    }
                    break;
                // The experimental integrated type gets the same tie-breaker handling as King of
                // Quals: combined-time tie-breakers are shown and the rule is held at
                // NumberOfBestCombinedTimeRounds.
                case MainSeedingType.OrderBasedOnOtherRound_Experimental_IntegratedHeatSeeding_All:
                    IsEventMainQualPointsTieBreakersVisible = false;
                    IsEventMainCombinedTimeTieBreakersVisible = true;
                    IsEventRacePointsTieBreakersVisible = false;
                    IsEventRacePointsPillNumberTieBreakerVisible = false;
                    IsEventRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventOnlineRegistrationDateTieBreakersVisible = false;
                    if (MainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds)
                    {
                        MainSeedingTieBreakerRule = MainSeedingTieBreakerRule.NumberOfBestCombinedTimeRounds;
                    }
                    break;
            }
        }
    }
}
