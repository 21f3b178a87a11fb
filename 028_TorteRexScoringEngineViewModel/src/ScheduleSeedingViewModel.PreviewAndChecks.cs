/*
 * Builds the seeding preview for a new schedule round and checks that the round can be generated.
 * UpdateSeedingPreview collects the selected race classes and picks a preview class. It then calls
 * one of three preview builders, chosen by round type. Each builder fills _eventSeedingViewModels,
 * from prior results or an import file, and turns them into _seedingRaceViewModels through
 * SeedingHelper. The CheckIfRacesCanBeGenerated methods compare those two lists before a round is
 * created. CreateRound then inserts the new round ahead of any existing mains round.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using EventSeedingViewModel = TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventSeedingViewModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Rebuilds the preview from the current option fields, doing nothing while the view is
        /// hidden. Hides the preview when no class is selected.
        /// </summary>
        private void UpdateSeedingPreview()
        {
            if (!IsVisible)
            {
                return;
            }

            if (SeedingRaceClassViewModels == null
                || SeedingRaceClassViewModels.Count == 0
                || !SeedingRaceClassViewModels.Any(x => x.IsSelected == true))
            {
                IsSeedingPreviewVisible = false;
                return;
            }

            // A fresh collection replaces the old one rather than being cleared, so the preview
            // list is swapped as a whole. Only classes whose IsSelected equals true are copied.
            PreviewSeedingRaceClassViewModels = new ObservableCollection<SeedingRaceClassViewModel>();
            foreach (var seedingRaceClassViewModel in _seedingRaceClassViewModels.Where(x => x.IsSelected == true))
            {
                PreviewSeedingRaceClassViewModels.Add(seedingRaceClassViewModel);
            }

            // The preview opens on the first selected class. The per-class filter built later is
            // keyed on this selection.
            SelectedPreviewSeedingRaceClassViewModel = PreviewSeedingRaceClassViewModels[0];
            var raceClassLIDs = PreviewSeedingRaceClassViewModels.Select(x => x.RaceClassLID).ToList();

            // Puts the application into its waiting state. Every return after this point calls
            // OnAvailableRequest, so the two calls stay paired.
            ScoringEngineGlobal.OnWaitingRequest();

            // Clears the filtered list before rebuilding it. If the method leaves early because no
            // event is selected, no list from an earlier preview stays on screen.
            EventSeedingViewModelsRaceClassFiltered = null;
            if (ScoringEngineGlobal.SelectedEvent == null
                || _selectedPreviewSeedingRaceClassViewModel == null)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // Heat-style rounds, SuperPole and LCQ rounds, and mains rounds each use their own
            // builder. A RoundType not listed here rebuilds nothing, but the waiting state is
            // still released below.
            switch (RoundType)
            {
                case Model.Enums.RoundType.PreQualifier:
                case Model.Enums.RoundType.QualifyingRound:
                case Model.Enums.RoundType.QualifyingRoundSeeding:
                case Model.Enums.RoundType.UntimedHeat:
                    {
                        DisplayCreateHeatRoundPreview(raceClassLIDs);
                    }
                    break;
                case Model.Enums.RoundType.LastChanceQualifier:
                case Model.Enums.RoundType.SuperPole:
                    {
                        DisplayCreateSuperPoleLastChanceQualifierPreview(raceClassLIDs);
                    }
                    break;
                case Model.Enums.RoundType.MainsRound:
                    {
                        DisplayCreateMainsRoundPreview(raceClassLIDs);
                    }
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Builds the preview for heat-style rounds from heat seeding settings. Region, driver and
        /// starting-position limits apply only when their "used" flag is on.
        /// </summary>
        private void DisplayCreateHeatRoundPreview(List<long> raceClassLIDs)
        {
            // Each optional limit collapses to null when its checkbox flag is off. For example,
            // with _isDriverLimitUsed false, driverLimitCount is null even if _driverLimitCount
            // holds 20.
            var seedStartingFromPosition = !_isSeedStartingPositionUsed ? (int?)null : _seedStartingFromPosition;
            var driverWestRegionLimitCount = !_isDriverWestRegionLimitUsed ? (int?)null : _driverWestRegionLimitCount;
            var driverEastRegionLimitCount = !_isDriverEastRegionLimitUsed ? (int?)null : _driverEastRegionLimitCount;
            var driverLimitCount = !_isDriverLimitUsed ? (int?)null : _driverLimitCount;

            // Seeding comes either from earlier results, with round, event and series selections,
            // or from the import file path. For any other SeedingFromType, _eventSeedingViewModels
            // keeps its previous contents.
            if (_seedingFromType == SeedingFromType.PriorResults)
            {
                _eventSeedingViewModels = SeedingHelper.GenerateEventSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _selectedRound?.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    raceClassLIDs,
                    _heatSeedingType,
                    _isLateRegistrationSortedToTheBack,
                    _useRoundType,
                    _useLastRoundsCount,
                    _useBestRoundsCount,
                    _completedEventSelection?.LID,
                    _activeSeriesSelection?.LID,
                    _isSeedingInverted,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount);
            }
            else if (_seedingFromType == SeedingFromType.ImportFile)
            {
                _eventSeedingViewModels = SeedingHelper.ImportEventHeatSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    _seedingImportFilePath,
                    _heatSeedingType,
                    _isSeedingInverted,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount);
            }

            // The class filter works on the newly produced seeding list, so it must run after the
            // assignment above.
            ApplyRaceClassFilterToPreview();
            // Races are built from the full, unfiltered seeding list across every selected class,
            // not only the previewed class.
            _seedingRaceViewModels = SeedingHelper.GenerateSeedingRaceViewModels(this,
                _heatSeedingType,
                _classRaceCreationType,
                _eventSeedingViewModels,
                ScoringEngineGlobal.SelectedEvent.LID,
                _roundType);

            // In this builder, visibility depends on whether any race was produced. The other two
            // builders always show the preview.
            IsSeedingPreviewVisible = _seedingRaceViewModels.Count > 0;
            RefreshSeedingRaceViewModels();
        }

        /// <summary>
        /// Builds the preview for SuperPole and Last Chance Qualifier rounds, using main seeding
        /// type and tie-breaker settings instead of heat seeding.
        /// </summary>
        private void DisplayCreateSuperPoleLastChanceQualifierPreview(List<long> raceClassLIDs)
        {
            var seedStartingFromPosition = !_isSeedStartingPositionUsed ? (int?)null : _seedStartingFromPosition;
            var driverWestRegionLimitCount = !_isDriverWestRegionLimitUsed ? (int?)null : _driverWestRegionLimitCount;
            var driverEastRegionLimitCount = !_isDriverEastRegionLimitUsed ? (int?)null : _driverEastRegionLimitCount;
            var driverLimitCount = !_isDriverLimitUsed ? (int?)null : _driverLimitCount;
            // SuperPole settings win when both SuperPole and LCQ flags are set. With both on,
            // _topSuperPolePositionsCount 5 and _topLCQPositionsCount 3, the count passed on is 5.
            // With neither flag on, both values stay null.
            int? seedingResultsFromRoundPositionCount = null;
            if (_isSeedSuperPoleResultsUsed)
            {
                seedingResultsFromRoundPositionCount = _topSuperPolePositionsCount;
            }
            else if (_isSeedLCQResultsUsed)
            {
                seedingResultsFromRoundPositionCount = _topLCQPositionsCount;
            }
            int? seedingResultsFromRoundAtPosition = null;
            if (_isSeedSuperPoleResultsUsed)
            {
                seedingResultsFromRoundAtPosition = _insertSuperPoleResultsAtPosition;
            }
            else if (_isSeedLCQResultsUsed)
            {
                seedingResultsFromRoundAtPosition = _insertLCQResultsAtPosition;
            }

            if (_seedingFromType == SeedingFromType.PriorResults)
            {
                // Unlike the mains preview, the four SuperPole and LCQ seeding-type and
                // tie-breaker arguments are passed as null here. The results-from-round count and
                // insert position are still passed.
                _eventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    raceClassLIDs,
                    _mainSeedingType,
                    _isLateRegistrationSortedToTheBack,
                    _useBestRoundsCount,
                    null,
                    _useRoundType,
                    _mainSeedingTieBreakerRule,
                    _completedEventSelection?.LID,
                    _activeSeriesSelection?.LID,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount,
                    seedingResultsFromRoundPositionCount,
                    seedingResultsFromRoundAtPosition,
                    null,
                    null,
                    null,
                    null,
                    true);
            }
            else if (_seedingFromType == SeedingFromType.ImportFile)
            {
                // The import path takes no race class list, round, event or series selection. The
                // file and the limit values drive it.
                _eventSeedingViewModels = SeedingHelper.ImportEventMainSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    _seedingImportFilePath,
                    _mainSeedingType,
                    _useBestRoundsCount,
                    null,
                    _useRoundType,
                    _mainSeedingTieBreakerRule,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount,
                    seedingResultsFromRoundPositionCount,
                    seedingResultsFromRoundAtPosition);
            }

            ApplyRaceClassFilterToPreview();
            // Races are generated with the current _roundType, so the helper sees SuperPole or
            // LastChanceQualifier.
            _seedingRaceViewModels = SeedingHelper.GenerateSeedingRaceViewModels(this,
                _heatSeedingType,
                _classRaceCreationType,
                _eventSeedingViewModels,
                ScoringEngineGlobal.SelectedEvent.LID,
                _roundType);
            RefreshSeedingRaceViewModels();
            IsSeedingPreviewVisible = true;
        }

        /// <summary>
        /// Builds the mains preview. It matches the SuperPole and LCQ builder, but also passes the
        /// SuperPole and LCQ main seeding types and tie-breaker rules.
        /// </summary>
        private void DisplayCreateMainsRoundPreview(List<long> raceClassLIDs)
        {
            var seedStartingFromPosition = !_isSeedStartingPositionUsed ? (int?)null : _seedStartingFromPosition;
            var driverWestRegionLimitCount = !_isDriverWestRegionLimitUsed ? (int?)null : _driverWestRegionLimitCount;
            var driverEastRegionLimitCount = !_isDriverEastRegionLimitUsed ? (int?)null : _driverEastRegionLimitCount;
            var driverLimitCount = !_isDriverLimitUsed ? (int?)null : _driverLimitCount;
            int? seedingResultsFromRoundPositionCount = null;
            if (_isSeedSuperPoleResultsUsed)
            {
                seedingResultsFromRoundPositionCount = _topSuperPolePositionsCount;
            }
            else if (_isSeedLCQResultsUsed)
            {
                seedingResultsFromRoundPositionCount = _topLCQPositionsCount;
            }
            int? seedingResultsFromRoundAtPosition = null;
            if (_isSeedSuperPoleResultsUsed)
            {
                seedingResultsFromRoundAtPosition = _insertSuperPoleResultsAtPosition;
            }
            else if (_isSeedLCQResultsUsed)
            {
                seedingResultsFromRoundAtPosition = _insertLCQResultsAtPosition;
            }

            if (_seedingFromType == SeedingFromType.PriorResults)
            {
                // The four extra arguments pass the seeding type and tie-breaker rule for
                // SuperPole and LCQ results separately from the main rule.
                _eventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    raceClassLIDs,
                    _mainSeedingType,
                    _isLateRegistrationSortedToTheBack,
                    _useBestRoundsCount,
                    null,
                    _useRoundType,
                    _mainSeedingTieBreakerRule,
                    _completedEventSelection?.LID,
                    _activeSeriesSelection?.LID,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount,
                    seedingResultsFromRoundPositionCount,
                    seedingResultsFromRoundAtPosition,
                    _superPoleMainSeedingType,
                    _superPoleMainSeedingTieBreakerRule,
                    _lastChanceQualifierMainSeedingType,
                    _lastChanceQualifierMainSeedingTieBreakerRule,
                    true);
            }
            else if (_seedingFromType == SeedingFromType.ImportFile)
            {
                _eventSeedingViewModels = SeedingHelper.ImportEventMainSeedingViewModels(ScoringEngineGlobal.SelectedEvent.LID,
                    _classRaceCreationType,
                    _classRaceCreationGroupingType,
                    _seedingImportFilePath,
                    _mainSeedingType,
                    _useBestRoundsCount,
                    null,
                    _useRoundType,
                    _mainSeedingTieBreakerRule,
                    seedStartingFromPosition,
                    driverWestRegionLimitCount,
                    driverEastRegionLimitCount,
                    driverLimitCount,
                    seedingResultsFromRoundPositionCount,
                    seedingResultsFromRoundAtPosition);
            }

            ApplyRaceClassFilterToPreview();
            // The round type is fixed to MainsRound here instead of being read from _roundType.
            _seedingRaceViewModels = SeedingHelper.GenerateSeedingRaceViewModels(this,
                _heatSeedingType,
                _classRaceCreationType,
                _eventSeedingViewModels,
                ScoringEngineGlobal.SelectedEvent.LID,
                Model.Enums.RoundType.MainsRound);
            RefreshSeedingRaceViewModels();
            IsSeedingPreviewVisible = true;
        }

        /// <summary>
        /// Rebuilds the mains races for a single class while keeping the other classes' races.
        /// Every class is regenerated from _eventSeedingViewModels, the result is cut down to this
        /// class, and this class's old entries are swapped out.
        /// </summary>
        private void RefreshMainsRoundPreviewRaceClass(long raceClassLID)
        {
            var seedingRaceViewModelsTemp = SeedingHelper.GenerateSeedingRaceViewModels(this,
                _heatSeedingType,
                _classRaceCreationType,
                _eventSeedingViewModels,
                ScoringEngineGlobal.SelectedEvent.LID,
                Model.Enums.RoundType.MainsRound);
            seedingRaceViewModelsTemp = seedingRaceViewModelsTemp.Where(x => x.RaceClassLID == raceClassLID).ToList();

            // The matching entries are copied to an array first, so removing them does not change
            // the collection being looped over.
            foreach (var seedingRaceViewModel in _seedingRaceViewModels.Where(x => x.RaceClassLID == raceClassLID).ToList().ToArray())
            {
                _seedingRaceViewModels.Remove(seedingRaceViewModel);
            }

            // The new races are appended, so this class's races move to the end of
            // _seedingRaceViewModels after the other classes' races.
            foreach (var x in seedingRaceViewModelsTemp.ToArray())
            {
                _seedingRaceViewModels.Add(x);
            }

            RefreshSeedingRaceViewModels();
        }

        /// <summary>
        /// Decides whether the drivers-per-race display shows. It shows only for RacesPerClass
        /// creation. Outside a mains round it is always shown. In a mains round it shows only when
        /// the previewed class has a setting whose main type is not TopQualifierTimeLimit.
        /// </summary>
        private bool DetermineIfDriverPerRaceDisplayIsVisible()
        {
            if (ClassRaceCreationType != ClassRaceCreationType.RacesPerClass)
            {
                return false;
            }

            if (RoundType != Model.Enums.RoundType.MainsRound)
            {
                return true;
            }

            if (SelectedPreviewSeedingRaceClassViewModel == null)
            {
                return false;
            }

            if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting == null)
            {
                return false;
            }

            if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting.MainType != MainType.TopQualifierTimeLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts as the mirror of the method above for mains rounds with a class setting. This
        /// option shows exactly when the main type is TopQualifierTimeLimit. Outside mains rounds
        /// it is always hidden, and so is the per-race display in non-RacesPerClass modes.
        /// </summary>
        private bool DetermineIfDriversAllowedIntoRoundIsVisible()
        {
            if (ClassRaceCreationType != ClassRaceCreationType.RacesPerClass)
            {
                return false;
            }

            if (RoundType != Model.Enums.RoundType.MainsRound)
            {
                return false;
            }

            if (SelectedPreviewSeedingRaceClassViewModel == null)
            {
                return false;
            }

            if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting == null)
            {
                return false;
            }

            if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting.MainType == MainType.TopQualifierTimeLimit)
            {
                return true;
            }

            return false;
        }

        private void ApplyRaceClassFilterToPreview()
        {
            // Fills the filtered list only when a preview class and a seeding list both exist.
            // Otherwise the property keeps its value, which UpdateSeedingPreview has already set
            // to null.
            if (_selectedPreviewSeedingRaceClassViewModel != null && _eventSeedingViewModels != null)
            {
                EventSeedingViewModelsRaceClassFiltered =
                    new ObservableCollection<EventSeedingViewModel>(_eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == _selectedPreviewSeedingRaceClassViewModel.RaceClassLID));
            }
        }

        /// <summary>
        /// Other options show only when a class is selected and at least one of the car number, FPV
        /// frequency or transponder rental options is visible.
        /// </summary>
        private void UpdateOtherOptionsVisibility()
        {
            if (_seedingRaceClassViewModels == null
                || _seedingRaceClassViewModels.Count == 0
                || !_seedingRaceClassViewModels.Any(x => x.IsSelected == true))
            {
                IsOtherOptionsVisible = false;
                return;
            }

            if (!IsKeepSameCarNumbersVisible
                && !IsKeepSameFPVFrequenciesVisible
                && !IsTransponderRentalsVisible)
            {
                IsOtherOptionsVisible = false;
                return;
            }

            IsOtherOptionsVisible = true;
        }

        /// <summary>
        /// Sends the check to the matching creation mode. Any ClassRaceCreationType not handled
        /// here returns false and blocks generation.
        /// </summary>
        private bool CheckIfRacesCanBeGenerated(RoundType roundType)
        {
            switch (_classRaceCreationType)
            {
                case ClassRaceCreationType.RacesPerClass:
                    return CheckIfRacesCanBeGeneratedRacesPerClass(roundType);
                case ClassRaceCreationType.SingleRaceWithCombinedClasses:
                    return CheckIfRacesCanBeGeneratedSingleRaceWithCombinedClasses();
            }

            return false;
        }

        /// <summary>
        /// Returns true when there are no races, because there is nothing to compare. Otherwise
        /// each class's seeded driver count must equal the sum of DriversInRace over that class's
        /// races.
        /// </summary>
        private bool CheckIfRacesCanBeGeneratedRacesPerClass(RoundType roundType)
        {
            if (_seedingRaceViewModels == null
                || _seedingRaceViewModels.Count == 0)
            {
                return true;
            }

            string message = string.Empty;
            // This loop runs over every class, selected or not. An unselected class with no races
            // and no seeding entries compares 0 with 0 and passes.
            foreach (var seedingRaceClassViewModel in _seedingRaceClassViewModels)
            {
                // SuperPole, LCQ and mains rounds are always checked. Other rounds are checked
                // unless heat seeding is GroupWisePositionAcross.
                if (roundType == Model.Enums.RoundType.SuperPole
                    || roundType == Model.Enums.RoundType.LastChanceQualifier
                    || roundType == Model.Enums.RoundType.MainsRound
                    || _heatSeedingType != HeatSeedingType.GroupWisePositionAcross)
                {
                    // Mains classes using TopQualifierTimeLimit are skipped, so their race sizes
                    // are not tied to the seeded count.
                    if (roundType == Model.Enums.RoundType.MainsRound
                        && seedingRaceClassViewModel.EventRaceClassSetting.MainType == MainType.TopQualifierTimeLimit)
                    {
                        continue;
                    }

                    var driversInRace = _seedingRaceViewModels.Where(x => x.RaceClassLID == seedingRaceClassViewModel.RaceClassLID).Sum(x => x.DriversInRace);
                    long driversAvailable = 0;
                    if (_eventSeedingViewModels != null
                        && _eventSeedingViewModels.Count != 0)
                    {
                        driversAvailable = _eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == seedingRaceClassViewModel.RaceClassLID).ToList().Count;
                    }

                    // For example, 12 seeded drivers in a class whose races hold 6 and 4 gives 12
                    // against 10, and a line is added for that class. All mismatches are gathered
                    // into one error message.
                    if (driversAvailable != driversInRace)
                    {
                        message += $"The number of {DisplayHelper.DriverDisplay(false, true, false)} available ({driversAvailable}) does not equal the number of {DisplayHelper.DriverDisplay(false, true, false)} assigned to races ({driversInRace}) in the {seedingRaceClassViewModel.Name} class.{Environment.NewLine}";
                    }
                }
            }

            if (message != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Drivers Per Race Check", message + Environment.NewLine + "The round can not be generated.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a single combined-classes race in two stages. First it looks for duplicate
        /// drivers, which can continue after confirmation if the plan type allows it. Then it
        /// checks the total driver count and that all selected classes share one main type.
        /// </summary>
        private bool CheckIfRacesCanBeGeneratedSingleRaceWithCombinedClasses()
        {
            if (_seedingRaceViewModels == null
                || _seedingRaceViewModels.Count == 0)
            {
                return true;
            }

            string message = string.Empty;
            // A driver LID that appears more than once, for example a driver registered in two of
            // the combined classes, gets one line naming the driver.
            foreach (var distinctDriverLID in _eventSeedingViewModels.Select(x => x.DriverLID).Distinct().ToList())
            {
                if (_eventSeedingViewModels.Where(x => x.DriverLID == distinctDriverLID).Count() > 1)
                {
                    message += $"{_eventSeedingViewModels.Where(x => x.DriverLID == distinctDriverLID)?.FirstOrDefault()?.DriverName} will be in the same race multiple times.{Environment.NewLine}";
                }
            }

            if (message != string.Empty)
            {
                // When the plan type allows the same driver twice in one race, the user may accept
                // the duplicates and go on. Otherwise the duplicates are a hard error.
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Merge Issue", message + "Would you like to continue?") == false)
                    {
                        return false;
                    }
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage("Merge Error", message);
                    return false;
                }
            }

            // The message is reset so that accepted duplicate warnings do not flow into the count
            // and main-type error below.
            message = string.Empty;
            // Only the first race is compared, since this mode produces one race. For example, 18
            // seeded entries against 16 drivers in that race adds a line.
            if (_eventSeedingViewModels.Count != _seedingRaceViewModels[0].DriversInRace)
            {
                message += $"The number of drivers available ({_eventSeedingViewModels.Count}) does not equal the number of drivers assigned to the race ({_seedingRaceViewModels[0].DriversInRace}).{Environment.NewLine}";
            }

            // Each selected class that differs from another selected class adds the same sentence,
            // so a mismatch can produce several identical lines.
            foreach (var seedingRaceClassViewModel in _seedingRaceClassViewModels.Where(x => x.IsSelected == true))
            {
                if (_seedingRaceClassViewModels.Where(x => x.IsSelected == true && x.EventRaceClassSetting.MainType != seedingRaceClassViewModel.EventRaceClassSetting.MainType).Any())
                {
                    message += $"The Main types are not all the same for all the classes selected.{Environment.NewLine}";
                }
            }

            if (message != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Drivers Per Race Check", message + Environment.NewLine + "The combined classes race can not be generated.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the round in the data store with order and type-order numbers. It places the
        /// round before any existing mains round and shifts the mains round back by one.
        /// </summary>
        private Round CreateRound()
        {
            // Starts from the OrderNumber of the last round in the list, or 0 when there are no
            // rounds.
            var orderNumber = _scheduleViewModel.Rounds.Count == 0 ? 0 : _scheduleViewModel.Rounds[_scheduleViewModel.Rounds.Count - 1].OrderNumber;
            if (_scheduleViewModel.Rounds.Where(x => x.Type == Model.Enums.RoundType.MainsRound).Any())
            {
                // With a mains round present, the number is lowered by one so the new round takes
                // its slot. For rounds ordered 1, 2, 3 with the mains last at 3, the value becomes
                // 2, and the new round is created with order 3.
                orderNumber--;
            }
            // The type order is one past the highest existing number for this round type, as
            // returned by GetMaxTypeOrderNumber.
            var typeOrderNumber = GetMaxTypeOrderNumber(_roundType);
            var createdRound = ScoringEngineGlobal.DataManager.CreateRound(true,
                ScoringEngineGlobal.SelectedEvent.LID,
                _roundType,
                orderNumber + 1,
                typeOrderNumber + 1);

            // Do we need to move the main round to the end
            var mainsRound = _scheduleViewModel.Rounds.Where(x => x.Type == Model.Enums.RoundType.MainsRound).FirstOrDefault();
            // The mains round, if any, is moved up by one and saved. In the example above it goes
            // from 3 to 4, which keeps it after the new round.
            if (mainsRound != null)
            {
                mainsRound.OrderNumber += 1;
                ScoringEngineGlobal.DataManager.UpdateRound(mainsRound);
            }

            return createdRound;
        }
    }
}
