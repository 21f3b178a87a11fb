/*
 * Prepares the schedule-seeding form for creating or editing a round of the selected event. Load
 * fills the pickers (rounds to duplicate, completed events, active series and race classes),
 * resets defaults, and calls the helpers that choose a default round type and decide which option
 * groups are shown. The whole file reads _selectedRound to tell edit from create. When a round is
 * being edited, only rounds with a lower order number count as prior rounds, and classes already
 * used in that round are left out. RoundTypeRefresh resets the seeding controls for the current
 * round type, running SetHeatOptionVisibility before PresentHeatOptions because the latter reads
 * the flags the former sets.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Utility Methods

        /// <summary>
        /// Rebuilds the whole form state from the selected event and _selectedRound. It is null
        /// when creating a round and set when editing one.
        /// </summary>
        private void Load()
        {
            // Every later step reads SelectedEvent.LID or its settings, so nothing is loaded
            // without a selected event.
            if (ScoringEngineGlobal.SelectedEvent == null) return;

            // Re-raises the "new round allowed" properties so bindings re-read them for the newly
            // loaded event.
            NotifyPropertyChanged("IsNewPracticeRoundAllowed");
            NotifyPropertyChanged("IsNewSeedingRoundAllowed");
            NotifyPropertyChanged("IsNewQualifyingRoundAllowed");
            NotifyPropertyChanged("IsNewSuperPoleRoundAllowed");
            NotifyPropertyChanged("IsNewLastChanceQualifierRoundAllowed");
            NotifyPropertyChanged("IsNewMainRoundAllowed");

            // Late registrations go to the back only for events that carry an online registration
            // event ID. Other events get false.
            this.IsLateRegistrationSortedToTheBack = ScoringEngineGlobal.SelectedEvent?.OnlineRegistrationEventID != null;

            // The prior-round counts are stored first. PresentHeatOptions later picks UseRoundType
            // from these counts.
            SetActualRoundTypeCounts();
            SetDefaultRoundType();

            SetUseLastBestCounts();

            // Every active round of the event is offered as a source to duplicate, in the order
            // the data manager returns them by order number.
            DuplicateRounds = new ObservableCollection<Round>(ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID));

            // Remove currently viewed round from choices if duplicating an existing round.
            if (_selectedRound != null)
            {
                // Matches on LID, so the round being edited is dropped even if the list holds a
                // different object for it.
                Round duplicateRoundToRemove = DuplicateRounds.Where(x => x.LID == _selectedRound.LID).FirstOrDefault();
                if (duplicateRoundToRemove != null)
                {
                    DuplicateRounds.Remove(duplicateRoundToRemove);
                }
            }

            // Preselects the last round in the list, or null when no other round exists.
            DuplicateRound = DuplicateRounds.LastOrDefault();

            // Completed events are listed newest first by start time, and the newest is
            // preselected.
            CompletedEvents = new ObservableCollection<Event>(ScoringEngineGlobal.DataManager.GetEventsActiveCompleted().OrderByDescending(x => x.StartDateTime));
            CompletedEventSelection = CompletedEvents.FirstOrDefault();

            // Series are fetched with no name filter for a date range that starts and ends now.
            // They are ordered by latest start date, and the first is preselected.
            ActiveSeriesSelections = new ObservableCollection<Series>(ScoringEngineGlobal.DataManager.GetSeriesByNameDuringDate(null, DateTime.Now, DateTime.Now).OrderByDescending(x => x.StartDate));
            ActiveSeriesSelection = ActiveSeriesSelections.FirstOrDefault();

            // Heat ordering and grouping go back to fixed defaults: lowest to highest, top drivers
            // together, grouping off, one group.
            this.HeatOrderingType = HeatOrderingType.LowestToHighest;

            this.HeatGroupingType = HeatGroupingType.TopDriversGroupedTogether;
            this.IsUsingHeatGrouping = false;
            this.HeatGroupingCount = 1;

            // Select-all is cleared before the class list is replaced. For a new round it is set
            // to true only once the new list exists.
            this.IsClassesSelectAllChecked = false;

            // Add all available seeding race classes to choose from.
            // Also we want to remove race classes already used in the current round IF editing a round.
            SeedingRaceClassViewModels = GetAvailableSeedingRaceClassViewModelsForRound(_selectedRound);

            // If creating this round check all the rounds as selected by default.
            if (_selectedRound == null)
            {
                // For a new round every offered class starts selected. When editing, the
                // select-all box stays unchecked.
                IsClassesSelectAllChecked = true;
            }

            // With a fresh class list, option visibility is recomputed, the preview list is
            // emptied with no selection, and the preview is rebuilt.
            UpdateSeedingOptionsVisibility();
            PreviewSeedingRaceClassViewModels = new ObservableCollection<SeedingRaceClassViewModel>();
            SelectedPreviewSeedingRaceClassViewModel = null;
            UpdateSeedingPreview();

            UpdateOtherOptionsVisibility();

            // Conditions for forcing this off.
            if (ScoringEngineGlobal.SelectedEvent.TransponderRentalDistributionType == TransponderRentalDistributionType.AutomaticallyAssignTransponderRentalsByRound)
            {
                // Events that hand out transponder rentals automatically by round turn off manual
                // rental assignment here. Otherwise the plan decides whether it starts on.
                AssignTransponderRentals = false;
            }
            else
            {
                AssignTransponderRentals = PlanTypeHelper.IsTransponderRentalRoundAssignmentsAllowed();
            }

            // The rental assignment mode always starts as ByAnyAvailable, whichever branch ran
            // above.
            AssignTransponderRentalsType = AssignTransponderRentalsType.ByAnyAvailable;
        }

        /// <summary>
        /// Counts practice, seeding and qualifying rounds among the rounds that come before the one
        /// being edited, or among all active rounds when creating.
        /// </summary>
        private void SetActualRoundTypeCounts()
        {
            // Take all the rounds that are before the selected round by order number, that way we do not use rounds
            // past the current round to figure out the round types that are allowed. Otherwise, the current round could
            // be a point in time where it shows forward rounds only because they already exist.

            List<Round> priorRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            if (_selectedRound != null)
            {
                priorRounds = priorRounds.Where(x => x.OrderNumber < _selectedRound.OrderNumber).ToList();
            }

            // Example: rounds 1 practice, 2 qualifying and 3 qualifying, with round 3 being
            // edited. Rounds 1 and 2 remain, giving one practice round, zero seeding rounds and
            // one qualifying round.
            _actualTotalNumberOfPracticeRounds = priorRounds.Where(x => x.Type == RoundType.PracticeRound).Count();
            _actualTotalNumberOfSeedingRounds = priorRounds.Where(x => x.Type == RoundType.SeedingRound).Count();
            _actualTotalNumberOfQualifyingRounds = priorRounds.Where(x => x.Type == RoundType.QualifyingRound).Count();
        }

        /// <summary>
        /// Chooses the starting RoundType. An edited round keeps its own type. A new round in a
        /// qualifying-style event is based on the last round type used, then stepped down Main,
        /// Qualifying, Seeding, Practice until the event allows that type.
        /// </summary>
        private void SetDefaultRoundType()
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return;
            }

            if (_selectedRound != null)
            {
                this.RoundType = _selectedRound.Type;
            }
            else
            {
                // Stays null for events other than Qualifying, QualifyingImport and SuperPole. In
                // that case the method returns and RoundType is left unchanged.
                RoundType? roundType = null;

                if (ScoringEngineGlobal.LastRoundType == null)
                {
                    // With no last round type recorded, a qualifying-style event starts from a
                    // qualifying round.
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Qualifying
                        || ScoringEngineGlobal.SelectedEvent.Type == EventType.QualifyingImport
                        || ScoringEngineGlobal.SelectedEvent.Type == EventType.SuperPole)
                    {
                        roundType = RoundType.QualifyingRound;
                    }
                }
                else
                {
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Qualifying
                        || ScoringEngineGlobal.SelectedEvent.Type == EventType.QualifyingImport
                        || ScoringEngineGlobal.SelectedEvent.Type == EventType.SuperPole)
                    {
                        // After a super pole, last chance qualifier or main round, a new round
                        // starts again from qualifying. After a practice, seeding or qualifying
                        // round, that same type is reused.
                        if (ScoringEngineGlobal.LastRoundType == RoundType.SuperPoleRound
                            || ScoringEngineGlobal.LastRoundType == RoundType.LastChanceQualifierRound
                            || ScoringEngineGlobal.LastRoundType == RoundType.MainRound)
                        {
                            roundType = RoundType.QualifyingRound;
                        }
                        else
                        {
                            roundType = ScoringEngineGlobal.LastRoundType.Value;
                        }
                    }
                }

                // Only the three qualifying-style event types reach a candidate type, so all other
                // events stop here.
                if (roundType == null)
                {
                    return;
                }

                // Each block below tries its type. If the event allows it, RoundType is set and
                // the method returns; if not, the candidate drops to the next lower type, so a
                // refused qualifying round falls through to seeding and then practice.
                if (roundType == RoundType.MainRound)
                {
                    // Availability is judged from the event type, its
                    // qualifying-rounds-to-complete setting and the schedule's current rounds. A
                    // null list is passed when the schedule has no rounds collection.
                    if (EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.MainRound))
                    {
                        this.RoundType = RoundType.MainRound;
                        return;
                    }
                    roundType = RoundType.QualifyingRound;
                }

                if (roundType == RoundType.QualifyingRound)
                {
                    if (EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.QualifyingRound))
                    {
                        this.RoundType = RoundType.QualifyingRound;
                        return;
                    }
                    roundType = RoundType.SeedingRound;
                }

                if (roundType == RoundType.SeedingRound)
                {
                    if (EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.SeedingRound))
                    {
                        this.RoundType = RoundType.SeedingRound;
                        return;
                    }
                    roundType = RoundType.PracticeRound;
                }

                // If even a practice round is refused, no branch assigns RoundType and it keeps
                // its previous value.
                if (roundType == RoundType.PracticeRound)
                {
                    if (EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.PracticeRound))
                    {
                        this.RoundType = RoundType.PracticeRound;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one selectable view model per event race class that has an event race class
        /// setting. When a round is given, classes already used by that round's registrations or
        /// races are skipped.
        /// </summary>
        private ObservableCollection<SeedingRaceClassViewModel> GetAvailableSeedingRaceClassViewModelsForRound(Round round)
        {
            // Add all available seeding race classes to choose from.
            // Also we want to remove race classes already used in the current round IF editing a round.
            ObservableCollection<SeedingRaceClassViewModel> availableSeedingRaceClassViewModels = new ObservableCollection<SeedingRaceClassViewModel>();

            // Get all available classes in this event.
            List<RaceClass> availableRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);

            // Get EventRaceClassSettings for this event.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

            // Get race classes already in use for this round dependent on the edit mode.
            List<long> usedRaceClassLIDs = new List<long>();
            // Only an existing round can have used classes. For a null round, the exclusion list
            // stays empty and every class with a setting is offered.
            if (round != null)
            {
                // Get race classes for registrations.
                List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredInRoundFilterRaceClass(round.LID);
                // Classes come from two sources: registrations in the round filtered by race
                // class, and the round's active races. Both are added, then de-duplicated.
                usedRaceClassLIDs.AddRange(eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList());

                // Get race classes used in races for this round.
                List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(round.LID);
                usedRaceClassLIDs.AddRange(races.Select(x => x.RaceClassLID).Distinct().ToList());

                // Union.
                usedRaceClassLIDs = usedRaceClassLIDs.Select(x => x).Distinct().ToList();
            }

            // Remove the class if already in a race for this round that is within which an edit is occurring.
            foreach (RaceClass raceClass in availableRaceClasses)
            {
                // Example: classes with LIDs 1, 2 and 3, races for class 2 and registrations for
                // classes 2 and 3. The used list is {2, 3}, so only class 1 is offered, provided
                // it has a setting.
                if (!usedRaceClassLIDs.Contains(raceClass.LID))
                {
                    // Find the event race class setting for this race class.
                    EventRaceClassSetting eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();

                    // Do not proceed if an event race class setting was not found for this race class.
                    if (eventRaceClassSetting == null)
                    {
                        // A class with no setting for this event is skipped quietly, because
                        // SeedingRaceClassViewModel is built from both the class and its setting.
                        continue;
                    }

                    // Create the view model for this race class now from what was found.
                    SeedingRaceClassViewModel svm = new SeedingRaceClassViewModel(this, raceClass, eventRaceClassSetting);
                    // Offered classes keep the order GetRaceClassesInEventInOrder returned them
                    // in.
                    availableSeedingRaceClassViewModels.Add(svm);
                }
            }

            // Returns an empty collection, never null, when the event has no eligible classes.
            return availableSeedingRaceClassViewModels;
        }

        /// <summary>
        /// Sets every class in the current list selected or cleared at once. It then refreshes
        /// option visibility, the preview and the other options, because all three depend on which
        /// classes are selected.
        /// </summary>
        private void UpdateClassSelection(bool isClassesSelectAllChecked)
        {
            foreach (SeedingRaceClassViewModel svm in _seedingRaceClassViewModels)
            {
                svm.SetIsSelected(isClassesSelectAllChecked);
            }

            UpdateSeedingOptionsVisibility();
            UpdateSeedingPreview();
            UpdateOtherOptionsVisibility();
        }

        /// <summary>
        /// Seeding options show only when the class list exists, is not empty and has at least one
        /// selected class.
        /// </summary>
        private void UpdateSeedingOptionsVisibility()
        {
            if (_seedingRaceClassViewModels == null
                || (_seedingRaceClassViewModels.Count == 0)
                || (_seedingRaceClassViewModels.Any(x => x.IsSelected) == false))
            {
                IsSeedingOptionsVisible = false;
            }
            else
            {
                IsSeedingOptionsVisible = true;
            }
        }

        /// <summary>
        /// Resets the seeding controls whenever the round type or seeding source changes. In every
        /// listed case, options tied to prior results show only for SeedingFromType.PriorResults
        /// and import options only for ImportFile.
        /// </summary>
        private void RoundTypeRefresh()
        {
            switch (_roundType)
            {
                // Practice, seeding, and qualifying are near identical.
                case RoundType.PracticeRound:
                case RoundType.SeedingRound:
                case RoundType.QualifyingRound:
                    // Heat-style rounds use the heat option group, so main seeding and main race
                    // order splitting are hidden.
                    this.IsSeedingHeatOptionsVisible = _seedingFromType == SeedingFromType.PriorResults ? true : false;
                    this.IsSeedingMainOptionsVisible = false;
                    this.IsSeedingImportOptionsVisible = _seedingFromType == SeedingFromType.ImportFile ? true : false;
                    this.IsMainRaceOrderSplittingVisible = false;
                    this.IsSuperPoleMainSeedingOptionsVisible = false;
                    this.IsLastChanceQualifierMainSeedingOptionsVisible = false;

                    // SetHeatOptionVisibility must run first, because PresentHeatOptions reads
                    // IsFirstRound and the copy-allowed flags it sets.
                    SetHeatOptionVisibility();
                    PresentHeatOptions();

                    this.HeatOrderingType = HeatOrderingType.LowestToHighest;
                    this.HeatGroupingType = HeatGroupingType.TopDriversGroupedTogether;
                    this.IsUsingHeatGrouping = false;
                    this.HeatGroupingCount = 1;

                    // Both driver-count displays are recomputed for the new round type.
                    // KeepSameCarNumbers returns to the event's default each time.
                    this.IsDriversPerRaceVisible = DetermineIfDriverPerRaceDisplayIsVisible();
                    this.IsDriversAllowedIntoRoundVisible = DetermineIfDriversAllowedIntoRoundIsVisible();

                    this.KeepSameCarNumbers = ScoringEngineGlobal.SelectedEvent.IsKeepSameCarNumbersByDefault;
                    break;

                // Super pole and last chance qualifier are near identical.
                case RoundType.SuperPoleRound:
                case RoundType.LastChanceQualifierRound:
                    this.IsSeedingHeatOptionsVisible = false;
                    this.IsSeedingMainOptionsVisible = _seedingFromType == SeedingFromType.PriorResults ? true : false;
                    this.IsSeedingImportOptionsVisible = _seedingFromType == SeedingFromType.ImportFile ? true : false;
                    this.IsMainRaceOrderSplittingVisible = true;
                    this.IsSuperPoleMainSeedingOptionsVisible = false;
                    this.IsLastChanceQualifierMainSeedingOptionsVisible = false;

                    // The tie-breaker rule is captured before PresentMainSeedingTypeOptions runs
                    // and written back afterwards, so the current rule survives whatever that call
                    // sets.
                    SetMainOptionVisibility();
                    MainSeedingTieBreakerRule mainSeedingTieBreakerRule = this.MainSeedingTieBreakerRule;
                    PresentMainSeedingTypeOptions(this.MainSeedingType);
                    this.MainSeedingTieBreakerRule = mainSeedingTieBreakerRule;

                    this.HeatOrderingType = HeatOrderingType.LowestToHighest;
                    // Super pole and last chance qualifier rounds default to spreading top drivers
                    // across races. The other round types group them together.
                    this.HeatGroupingType = HeatGroupingType.TopDriversSpreadAcrossRaces;
                    this.IsUsingHeatGrouping = false;
                    this.HeatGroupingCount = 1;

                    this.IsDriversPerRaceVisible = DetermineIfDriverPerRaceDisplayIsVisible();
                    this.IsDriversAllowedIntoRoundVisible = DetermineIfDriversAllowedIntoRoundIsVisible();

                    this.KeepSameCarNumbers = ScoringEngineGlobal.SelectedEvent.IsKeepSameCarNumbersByDefault;

                    break;

                // Main round.
                case RoundType.MainRound:
                    this.IsSeedingHeatOptionsVisible = false;
                    this.IsSeedingMainOptionsVisible = _seedingFromType == SeedingFromType.PriorResults ? true : false;
                    this.IsSeedingImportOptionsVisible = _seedingFromType == SeedingFromType.ImportFile ? true : false;
                    this.IsMainRaceOrderSplittingVisible = true;
                    // In a main round, super pole and last chance qualifier seeding options show
                    // only when seeding from prior results and the event uses that feature.
                    this.IsSuperPoleMainSeedingOptionsVisible = _seedingFromType == SeedingFromType.PriorResults ? ScoringEngineGlobal.SelectedEvent.IsUsingSuperPole : false;
                    this.IsLastChanceQualifierMainSeedingOptionsVisible = _seedingFromType == SeedingFromType.PriorResults ? ScoringEngineGlobal.SelectedEvent.IsUsingLastChanceQualifier : false;

                    SetMainOptionVisibility();
                    mainSeedingTieBreakerRule = this.MainSeedingTieBreakerRule;
                    PresentMainSeedingTypeOptions(this.MainSeedingType);
                    this.MainSeedingTieBreakerRule = mainSeedingTieBreakerRule;

                    this.HeatOrderingType = HeatOrderingType.LowestToHighest;
                    this.HeatGroupingType = HeatGroupingType.TopDriversGroupedTogether;
                    this.IsUsingHeatGrouping = false;
                    this.HeatGroupingCount = 1;

                    this.IsDriversPerRaceVisible = DetermineIfDriverPerRaceDisplayIsVisible();
                    this.IsDriversAllowedIntoRoundVisible = DetermineIfDriversAllowedIntoRoundIsVisible();

                    this.KeepSameCarNumbers = ScoringEngineGlobal.SelectedEvent.IsKeepSameCarNumbersByDefault;

                    break;

                // Unlisted round types change none of the controls, but the last-best counts and
                // the preview below are still refreshed.
                default:
                    break;
            }

            SetUseLastBestCounts();
            UpdateSeedingPreview();
        }

        /// <summary>
        /// Sets flags from the same prior-round set as SetActualRoundTypeCounts. An edited round
        /// looks only at rounds ordered before it; a new round looks at all active rounds.
        /// </summary>
        private void SetHeatOptionVisibility()
        {
            List<Round> priorRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            if (_selectedRound != null)
            {
                priorRounds = priorRounds.Where(x => x.OrderNumber < _selectedRound.OrderNumber).ToList();
            }

            IsPracticeRounds = priorRounds.Count(x => x.Type == RoundType.PracticeRound) > 0;
            IsSeedingRounds = priorRounds.Count(x => x.Type == RoundType.SeedingRound) > 0;
            IsQualifyingRounds = priorRounds.Count(x => x.Type == RoundType.QualifyingRound) > 0;

            // The round counts as first when no earlier rounds exist. Points-based seeding
            // additionally needs the event's main seeding type to be Standings or
            // RandomSeedingWithSeedingPosition.
            IsFirstRound = priorRounds.Count == 0;
            IsPointsRounds = priorRounds.Count > 0 && (ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.Standings || ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.RandomSeedingWithSeedingPosition);
            // Copy-style seeding is blocked when classes are combined into a single race.
            // CopyOtherRound also needs at least one earlier qualifying round.
            IsNotFirstRoundAndCopyRoundAllowed = !IsFirstRound && this.ClassRaceCreationType != ClassRaceCreationType.SingleRaceWithCombinedClasses;
            IsQualifyingRoundsAndCopyRoundsAllowed = IsQualifyingRounds && this.ClassRaceCreationType != ClassRaceCreationType.SingleRaceWithCombinedClasses;
        }

        /// <summary>
        /// Picks the heat seeding type and the round type whose results are used. It reapplies the
        /// last heat seeding type when the current round allows it and otherwise falls back to
        /// PresentDefaultHeatOption.
        /// </summary>
        private void PresentHeatOptions()
        {
            // An empty schedule clears the remembered heat seeding type, so a previous choice is
            // not carried into a first round.
            if (_scheduleViewModel.Rounds == null || _scheduleViewModel.Rounds.Count == 0)
            {
                ScoringEngineGlobal.LastHeatSeedingType = null;
            }

            // Seeding from a file always forces HeatSeedingType.ImportFile, whatever was chosen
            // last.
            if (this.SeedingFromType == SeedingFromType.ImportFile)
            {
                this.HeatSeedingType = HeatSeedingType.ImportFile;
            }
            else if (ScoringEngineGlobal.LastHeatSeedingType != null)
            {
                switch (ScoringEngineGlobal.LastHeatSeedingType.Value)
                {
                    case HeatSeedingType.HighestToLowest:
                    case HeatSeedingType.LowestToHighest:
                    case HeatSeedingType.RandomOrder:
                    case HeatSeedingType.TopHalfToQualifyingResultsOrder:
                    case HeatSeedingType.TopHalfToPointsByEvent:
                    case HeatSeedingType.TopHalfToPointsByClass:
                    case HeatSeedingType.TopHalfToPointsByRace:
                    case HeatSeedingType.TopHalfToPointsBySeeding:
                    case HeatSeedingType.BracketStyle:
                    case HeatSeedingType.ContinueSeeding:
                    case HeatSeedingType.WorldChampionshipFormat:
                    case HeatSeedingType.ProFormat:
                    case HeatSeedingType.TopHalfToPointsBySeries:
                    case HeatSeedingType.ProFormatReversed:
                        // Ordering and points-based types are reused only after the first round,
                        // since a first round has no prior results to seed from.
                        this.HeatSeedingType = !this.IsFirstRound ? ScoringEngineGlobal.LastHeatSeedingType.Value : PresentDefaultHeatOption();
                        break;
                    case HeatSeedingType.SwapDriver:
                    case HeatSeedingType.CopyPreviousRound:
                    case HeatSeedingType.CopyQualifyingResults:
                    case HeatSeedingType.CopyPracticeRound:
                        // Copy and swap types need an earlier round and a schedule that does not
                        // combine classes into one race.
                        this.HeatSeedingType = this.IsNotFirstRoundAndCopyRoundAllowed ? ScoringEngineGlobal.LastHeatSeedingType.Value : PresentDefaultHeatOption();
                        break;
                    case HeatSeedingType.CopyOtherRound:
                        // CopyOtherRound is kept only when a prior qualifying round exists and
                        // copying is allowed.
                        this.HeatSeedingType = this.IsQualifyingRoundsAndCopyRoundsAllowed ? ScoringEngineGlobal.LastHeatSeedingType.Value : PresentDefaultHeatOption();
                        break;
                    default:
                        this.HeatSeedingType = PresentDefaultHeatOption();
                        break;
                }
            }
            else
            {
                this.HeatSeedingType = PresentDefaultHeatOption();
            }

            // Results are taken from the highest prior round type that exists: qualifying, then
            // seeding, then practice. Example: two practice rounds, one seeding round and no
            // qualifying rounds give SeedingRound.
            if (_actualTotalNumberOfQualifyingRounds > 0)
            {
                this.UseRoundType = RoundType.QualifyingRound;
            }
            else if (_actualTotalNumberOfSeedingRounds > 0)
            {
                this.UseRoundType = RoundType.SeedingRound;
            }
            else if (_actualTotalNumberOfPracticeRounds > 0)
            {
                this.UseRoundType = RoundType.PracticeRound;
            }
            else
            {
                // With no prior practice, seeding or qualifying round, UseRoundType defaults to
                // QualifyingRound.
                this.UseRoundType = RoundType.QualifyingRound;
            }
        }

        #endregion
    }
}
