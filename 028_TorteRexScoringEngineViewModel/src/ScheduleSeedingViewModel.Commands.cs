/*
 * Holds the commands behind the round-creation and seeding screen, plus the refresh and
 * default-setup helpers they rely on. Each command is created on first read as a CommandStub whose
 * OnExecuting event is wired to a private handler. The race handlers edit the shared
 * _seedingRaceViewModels list and then call RefreshSeedingRaceViewModels, which re-filters that
 * list for the selected class, decides whether drivers-per-race can be edited, and raises change
 * notifications for the derived totals. The generate handler validates the visible seeding
 * options, creates a round if none is selected, seeds it and refreshes the schedule. Initialize
 * sets the field defaults.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Rebuilds the per-class race view from the full race list and recomputes
        /// IsDriversPerRaceEnabled. If either the full list or the selected class is null, the
        /// method does nothing at all, including raising no notifications.
        /// </summary>
        public void RefreshSeedingRaceViewModels()
        {
            if (_seedingRaceViewModels != null && _selectedPreviewSeedingRaceClassViewModel != null)
            {
                // Filters by the selected class's RaceClassLID into a new collection, so the
                // result is a snapshot. Later edits to _seedingRaceViewModels appear here only
                // after another call to this method.
                SeedingRaceViewModelsForRaceClass = new ObservableCollection<SeedingRaceViewModel>(_seedingRaceViewModels.Where(x => x.RaceClassLID == _selectedPreviewSeedingRaceClassViewModel.RaceClassLID));

                // With no selected event, the per-race driver count is never editable, whatever
                // the round type.
                if (ScoringEngineGlobal.SelectedEvent == null || SelectedPreviewSeedingRaceClassViewModel == null)
                {
                    IsDriversPerRaceEnabled = false;
                }
                else if (_roundType == RoundType.Tune || _roundType == RoundType.TimeTrial || _roundType == RoundType.Practice)
                {
                    if (_heatSeedingType == HeatSeedingType.SeedingFromEventRegistrationOrder)
                    {
                        IsDriversPerRaceEnabled = false;
                    }
                    else
                    {
                        IsDriversPerRaceEnabled = true;
                    }
                }
                else if (_roundType == RoundType.SuperPole || _roundType == RoundType.LCQ)
                {
                    IsDriversPerRaceEnabled = false;
                }
                else
                {
                    // Every other round type is treated by main type, and only GlobalMainAndLCQ
                    // enables editing. If EventRaceClassSetting is null, no branch runs and the
                    // flag keeps its previous value.
                    if (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting != null)
                        switch (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting.MainType)
                        {
                            case MainType.GlobalMainAndLCQ:
                                {
                                    IsDriversPerRaceEnabled = true;
                                    break;
                                }
                            case MainType.SingleMainPerHeatWay:
                            case MainType.ConsolationBracketMain:
                            case MainType.SingleMain:
                            default:
                                {
                                    IsDriversPerRaceEnabled = false;
                                    break;
                                }
                        }
                }

                // These notifications are raised on every successful refresh, even when the flag
                // did not change, because the totals depend on the race list that was just
                // rebuilt.
                NotifyPropertyChanged(nameof(DriversInRaces));
                NotifyPropertyChanged(nameof(DriversInRacesColor));
                NotifyPropertyChanged(nameof(TotalRegisteredDrivers));
                NotifyPropertyChanged(nameof(TotalRaces));
                NotifyPropertyChanged(nameof(TotalRacesAllClasses));
            }
        }

        public ICommand OpenTemplatesFolderCommand
        {
            get
            {
                if (_openTemplatesFolderCommand == null)
                {
                    _openTemplatesFolderCommand = new CommandStub();
                    _openTemplatesFolderCommand.OnExecuting += openTemplatesFolderCommand_OnExecuting;
                }
                return _openTemplatesFolderCommand;
            }
        }
        /// <summary>
        /// The path is built from the process working directory, so it points to the right
        /// "Imports" folder only while that directory is unchanged. This is why the import dialog
        /// handler restores it.
        /// </summary>
        private void openTemplatesFolderCommand_OnExecuting(object parameter)
        {
            Process.Start("explorer.exe", Path.Combine(Environment.CurrentDirectory, "Imports"));
        }

        public ICommand SeedingImportOpenDialog
        {
            get
            {
                if (_seedingImportOpenDialog == null)
                {
                    _seedingImportOpenDialog = new CommandStub();
                    _seedingImportOpenDialog.OnExecuting += seedingImportOpenDialog_OnExecuting;
                }
                return _seedingImportOpenDialog;
            }
        }
        /// <summary>
        /// The working directory is saved first and restored afterwards, because a Win32
        /// OpenFileDialog can change the process working directory when the user browses. If the
        /// dialog is cancelled, SeedingImportFilePath keeps its old value.
        /// </summary>
        private void seedingImportOpenDialog_OnExecuting(object parameter)
        {
            string current = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = string.Empty;
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = "Import files|*.csv; *.txt";
            if (openFileDialog.ShowDialog() == true)
            {
                SeedingImportFilePath = openFileDialog.FileName;
            }

            Environment.CurrentDirectory = current;
        }

        public ICommand SeedingImportReloadCommand
        {
            get
            {
                if (_seedingImportReloadCommand == null)
                {
                    _seedingImportReloadCommand = new CommandStub();
                    _seedingImportReloadCommand.OnExecuting += seedingImportReloadCommand_OnExecuting;
                }
                return _seedingImportReloadCommand;
            }
        }
        /// <summary>
        /// Rebuilds the preview from the current settings and import path without asking for a new
        /// file.
        /// </summary>
        private void seedingImportReloadCommand_OnExecuting(object parameter)
        {
            UpdateSeedingPreview();
        }

        public ICommand SelectedRaceClassUpArrowCommand
        {
            get
            {
                if (_selectedRaceClassUpArrowCommand == null)
                {
                    _selectedRaceClassUpArrowCommand = new CommandStub();
                    _selectedRaceClassUpArrowCommand.OnExecuting += selectedRaceClassUpArrowCommand_OnExecuting;
                }
                return _selectedRaceClassUpArrowCommand;
            }
        }
        /// <summary>
        /// Moves the selection one class up. IndexOf returns 0 for the top item and -1 for a
        /// selection that is not in the list, and both fail the &gt; 0 test, so the selection
        /// stays. Example: with the selection at index 2, it moves to index 1.
        /// </summary>
        private void selectedRaceClassUpArrowCommand_OnExecuting(object parameter)
        {
            if (PreviewSeedingRaceClassViewModels.Count > 0 && PreviewSeedingRaceClassViewModels.IndexOf(_selectedPreviewSeedingRaceClassViewModel) > 0)
            {
                SelectedPreviewSeedingRaceClassViewModel = PreviewSeedingRaceClassViewModels[PreviewSeedingRaceClassViewModels.IndexOf(_selectedPreviewSeedingRaceClassViewModel) - 1];
            }
        }

        public ICommand SelectedRaceClassDownArrowCommand
        {
            get
            {
                if (_selectedRaceClassDownArrowCommand == null)
                {
                    _selectedRaceClassDownArrowCommand = new CommandStub();
                    _selectedRaceClassDownArrowCommand.OnExecuting += selectedRaceClassDownArrowCommand_OnExecuting;
                }
                return _selectedRaceClassDownArrowCommand;
            }
        }
        /// <summary>
        /// Moves the selection one class down, and does nothing when the last item is already
        /// selected. A selection that is not in the list gives IndexOf -1, so -1 + 1 = 0 selects
        /// the first class. Example: with 3 classes and index 1 selected, the new selection is
        /// index 2.
        /// </summary>
        private void selectedRaceClassDownArrowCommand_OnExecuting(object parameter)
        {
            if (PreviewSeedingRaceClassViewModels.Count > 0 && _selectedPreviewSeedingRaceClassViewModel != PreviewSeedingRaceClassViewModels[PreviewSeedingRaceClassViewModels.Count - 1])
            {
                SelectedPreviewSeedingRaceClassViewModel = PreviewSeedingRaceClassViewModels[PreviewSeedingRaceClassViewModels.IndexOf(_selectedPreviewSeedingRaceClassViewModel) + 1];
            }
        }

        public ICommand AddRaceCommand
        {
            get
            {
                if (_addRaceCommand == null)
                {
                    _addRaceCommand = new CommandStub();
                    _addRaceCommand.OnExecuting += addRaceCommand_OnExecuting;
                }
                return _addRaceCommand;
            }
        }
        /// <summary>
        /// Appends one race for the selected class. The race's order number is the class's current
        /// race count plus one, and its kind follows the round type and the class's MainType. The
        /// method ends with a refresh whenever it gets past the null guard.
        /// </summary>
        private void addRaceCommand_OnExecuting(object parameter)
        {
            if (_seedingRaceViewModels == null)
            {
                return;
            }

            // Where(...).ToList() never returns null, so the null-conditional checks below always
            // see a list. The last element is the most recently appended race for this class, in
            // list order.
            List<SeedingRaceViewModel> lastExtraRaceViewModels = _seedingRaceViewModels.Where(x => x.RaceClassLID == SelectedPreviewSeedingRaceClassViewModel.RaceClassLID).ToList();

            // The last race's letter, ladder fraction and odd flag are the inputs used to derive
            // the next main's letter or ladder step.
            string lastLetter = lastExtraRaceViewModels?.LongCount() > 0 ? lastExtraRaceViewModels[lastExtraRaceViewModels.Count - 1].MainLetter : null;
            long? lastLadderFraction = lastExtraRaceViewModels?.LongCount() > 0 ? lastExtraRaceViewModels[lastExtraRaceViewModels.Count - 1].MainLadderFraction : null;
            bool? lastLadderIsOdd = lastExtraRaceViewModels?.LongCount() > 0 ? lastExtraRaceViewModels[lastExtraRaceViewModels.Count - 1].MainLadderIsOdd : null;

            // This branch handles the first race of a class. Rounds other than mains get a
            // Standard race with order number 1.
            if (lastExtraRaceViewModels is null || lastExtraRaceViewModels.Count == 0)
            {
                if (_roundType != RoundType.Mains)
                {
                    _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.Standard, null, null, null, null, null, null, null, null, null, null, null, null, null, 1, 0));
                    RefreshSeedingRaceViewModels();
                    return;
                }
                switch (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting?.MainType)
                {
                    // ConsolationBracketMain and SingleMain add nothing here. A null
                    // EventRaceClassSetting makes the switch value null, which goes to default and
                    // also adds nothing, though the refresh still runs.
                    case MainType.ConsolationBracketMain:
                    case MainType.SingleMain:
                        {
                            break;
                        }
                    case MainType.GlobalMainAndLCQ:
                        {
                            // The first global main always starts at letter "A".
                            _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.GlobalMain, "A", null, null, null, null, null, null, null, null, null, null, null, null, 1, 0));
                            break;
                        }
                    case MainType.SingleMainPerHeatWay:
                        {
                            // The first ladder race starts with fraction 1 and the odd flag set to
                            // false.
                            _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.Ladder, null, 1, false, null, null, null, null, null, null, null, null, null, null, 1, 0));
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                RefreshSeedingRaceViewModels();
                return;
            }

            // Example: when the class already has 3 races, the new race gets order number 4.
            long roundOrderNumber = lastExtraRaceViewModels.LongCount() + 1;

            if (_roundType != RoundType.Mains)
            {
                _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.Standard, null, null, null, null, null, null, null, null, null, null, null, null, null, roundOrderNumber, 0));
                RefreshSeedingRaceViewModels();
                return;
            }
            switch (SelectedPreviewSeedingRaceClassViewModel.EventRaceClassSetting?.MainType)
            {
                case MainType.ConsolationBracketMain:
                case MainType.SingleMain:
                    {
                        break;
                    }
                case MainType.GlobalMainAndLCQ:
                    {
                        // The next letter is derived from the last race's letter, so mains
                        // continue in sequence from whatever letter was added last.
                        string nextLetter = RaceHelper.GetNextMainLetterAlphabetically(lastLetter);
                        _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.GlobalMain, nextLetter, null, null, null, null, null, null, null, null, null, null, null, null, roundOrderNumber, 0));
                        break;
                    }
                case MainType.SingleMainPerHeatWay:
                    {
                        // This requires the last race to carry a ladder fraction and an odd flag,
                        // because .Value on a null nullable throws InvalidOperationException. The
                        // helper returns the next pair through its out parameters.
                        long ladderFraction = 0;
                        bool isOdd = false;
                        RaceHelper.GetNextMainLadderFractionAddIsOdd(lastLadderFraction.Value, lastLadderIsOdd.Value, out ladderFraction, out isOdd);
                        _seedingRaceViewModels.Add(new SeedingRaceViewModel(this, null, null, null, SelectedPreviewSeedingRaceClassViewModel.RaceClassLID, RaceType.Ladder, null, ladderFraction, isOdd, null, null, null, null, null, null, null, null, null, null, roundOrderNumber, 0));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            RefreshSeedingRaceViewModels();
        }

        public ICommand RemoveLastRaceCommand
        {
            get
            {
                if (_removeLastRaceCommand == null)
                {
                    _removeLastRaceCommand = new CommandStub();
                    _removeLastRaceCommand.OnExecuting += removeLastRaceCommand_OnExecuting;
                }
                return _removeLastRaceCommand;
            }
        }
        /// <summary>
        /// Removes the last race of the selected class but always keeps at least one. Example: with
        /// 2 races, one is removed; with 1 race, nothing happens. The race is removed from the full
        /// list by reference, and the refresh rebuilds the filtered view.
        /// </summary>
        private void removeLastRaceCommand_OnExecuting(object parameter)
        {
            if (SeedingRaceViewModelsForRaceClass.Count > 1)
            {
                SeedingRaceViewModel seedingRaceViewModels = SeedingRaceViewModelsForRaceClass[SeedingRaceViewModelsForRaceClass.Count - 1];

                _seedingRaceViewModels.Remove(seedingRaceViewModels);

                RefreshSeedingRaceViewModels();
            }
        }

        public ICommand DeleteEventRegistrationCommand
        {
            get
            {
                if (_deleteEventRegistrationCommand == null)
                {
                    _deleteEventRegistrationCommand = new CommandStub();
                    _deleteEventRegistrationCommand.OnExecuting += deleteEventRegistrationCommand_OnExecuting;
                }
                return _deleteEventRegistrationCommand;
            }
        }
        /// <summary>
        /// Un-registers the driver in the selected row after a yes/no confirmation. The row must
        /// have both a registration and a driver name, otherwise nothing happens. The registration
        /// is marked as not registered and saved, the matching row is removed from the full seeding
        /// list by LID, the race counts and preview are adjusted, and the event's entry list is
        /// queued for upload.
        /// </summary>
        private void deleteEventRegistrationCommand_OnExecuting(object parameter)
        {
            EventRegistration eventRegistration = EventSeedingViewModelsRaceClassFilteredSelected?.EventRegistration;

            if (eventRegistration is null)
            {
                return;
            }

            string driverName = EventSeedingViewModelsRaceClassFilteredSelected?.DriverName;

            if (driverName is null)
            {
                return;
            }

            bool isDelete = ScoringEngineGlobal.ShowYesNoWarningMessage("Delete Event Registration", $"Are you sure you want to un-register {driverName} from the event?  This driver will not be added to future rounds.");

            if (isDelete)
            {
                eventRegistration.IsRegistered = false;
                ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);

                EventSeedingViewModel eventSeedingViewModel = _eventSeedingViewModels.Where(x => x.EventRegistration.LID == eventRegistration.LID).FirstOrDefault();

                if (eventSeedingViewModel != null)
                    _eventSeedingViewModels.Remove(eventSeedingViewModel);

                if (ClassRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses)
                {
                    // In combined-class mode, the first race in the list is treated as the single
                    // race that holds every driver, so its count drops by one.
                    _seedingRaceViewModels[0].DriversInRace--;
                }

                if (_roundType == RoundType.Mains)
                {
                    // In mains rounds, the selected class's preview is rebuilt so that the
                    // un-registered driver is left out.
                    RefreshMainsRoundPreviewRaceClass(_selectedPreviewSeedingRaceClassViewModel.RaceClassLID);
                }

                // This is called after the full seeding list has changed, so the class-filtered
                // preview is built from the list without the removed row.
                ApplyRaceClassFilterToPreview();

                if (ScoringEngineGlobal.SelectedEvent != null)
                {
                    CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                }

                RefreshSeedingRaceViewModels();
            }
        }

        public ICommand GenerateCommand
        {
            get
            {
                if (_generateCommand == null)
                {
                    _generateCommand = new CommandStub();
                    _generateCommand.OnExecuting += generateCommand_OnExecuting;
                }
                return _generateCommand;
            }
        }
        /// <summary>
        /// Runs each visible option check through ValidateProperty, where any non-empty string is
        /// an error. The first error is shown and the command stops before entering the busy state.
        /// After that, the command creates the round if needed, seeds it, refreshes the schedule,
        /// selects the round, and optionally prints and archives it.
        /// </summary>
        private void generateCommand_OnExecuting(object parameter)
        {
            if (IsSeedingOptionsVisible && IsUseLastRoundsCountVisible && ValidateProperty("UseLastRoundsCount") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("UseLastRoundsCount"));
                return;
            }

            if (IsSeedingOptionsVisible && IsUseBestRoundsCountVisible && ValidateProperty("UseBestRoundsCount") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("UseBestRoundsCount"));
                return;
            }

            if (IsSeedingOptionsVisible && ValidateProperty("CreateRoundMainBestNumberRoundsCount") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("CreateRoundMainBestNumberRoundsCount"));
                return;
            }

            if (IsSeedingOptionsVisible && IsSeedLCQResultsUsed && ValidateProperty("TopLCQPositionsCount") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("TopLCQPositionsCount"));
                return;
            }

            if (IsSeedingOptionsVisible && IsSeedLCQResultsUsed && ValidateProperty("InsertLCQResultsAtPosition") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("InsertLCQResultsAtPosition"));
                return;
            }

            if (IsSeedingOptionsVisible && IsSeedStartingPositionUsed && ValidateProperty("SeedStartingFromPosition") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("SeedStartingFromPosition"));
                return;
            }

            if (IsSeedingOptionsVisible && IsDriverLimitUsed && ValidateProperty("DriverLimitCount") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Generate Round", ValidateProperty("DriverLimitCount"));
                return;
            }

            // From here on, every exit must call OnAvailableRequest, which the early return after
            // CheckIfRacesCanBeGenerated does.
            ScoringEngineGlobal.OnWaitingRequest();

            if (!CheckIfRacesCanBeGenerated(_roundType))
            {
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // With no existing round selected, a new round is created and added to the schedule
            // before seeding.
            if (_selectedRound == null)
            {
                _selectedRound = CreateRound();

                _scheduleViewModel.Rounds.Add(_selectedRound);

                // When the new round has the type counted by the last/best window, both counts
                // grow by one so that the new round falls inside them. Example: a
                // UseLastRoundsCount of 2 becomes 3.
                if (_selectedRound.Type == _useRoundType)
                {
                    _useLastRoundsCount += 1;
                    NotifyPropertyChanged(nameof(UseLastRoundsCount));

                    _useBestRoundsCount += 1;
                    NotifyPropertyChanged(nameof(UseBestRoundsCount));
                }
            }

            SeedRound(_selectedRound);

            // The round type and heat seeding type are kept globally, so that they can be used the
            // next time rounds are created.
            ScoringEngineGlobal.LastRoundType = RoundType;
            ScoringEngineGlobal.LastHeatSeedingType = HeatSeedingType;

            EventHelper.NumberRoundTypeOrderNumbers(ScoringEngineGlobal.SelectedEvent.LID);

            _scheduleViewModel.Reload();
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
            _scheduleViewModel.HideCreateRound();

            // The timing screen is switched only when the generated round is not already the
            // selected one.
            if (_scheduleViewModel.RoundSelected != _selectedRound)
            {
                SwitchRoundOnTimingScreen();
            }

            // The round is looked up by LID in the reloaded Rounds list rather than by reference,
            // so the selection points at the entry that is now in that list.
            _scheduleViewModel.RoundSelected = _scheduleViewModel.Rounds.Where(x => x.LID == _selectedRound.LID).FirstOrDefault();

            ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

            CloudHelper.QueueLineup(_scheduleViewModel.RoundSelected.LID);

            // The busy state is released before printing and archiving, so those two steps run
            // after the screen is available again.
            ScoringEngineGlobal.OnAvailableRequest();

            if (ScoringEngineGlobal.IsLineupCreationAutoPrinting)
            {
                Print();
            }

            if (ScoringEngineGlobal.IsLineupArchived)
            {
                Archive();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new CommandStub();
                    _cancelCommand.OnExecuting += cancelCommand_OnExecuting;
                }
                return _cancelCommand;
            }
        }
        /// <summary>
        /// Hides the create-round panel without seeding or saving anything, wrapped in the
        /// waiting/available pair.
        /// </summary>
        private void cancelCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            _scheduleViewModel.HideCreateRound();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Sets the screen's default options. Values that come from the event are copied only when
        /// an event is selected; otherwise those fields keep their current values. Combined-class
        /// single races are allowed for every event type except ScalePerformance. The SuperPole and
        /// LCQ seeding type and tie-breaker both start from the event's main seeding settings.
        /// </summary>
        private void Initialize()
        {
            _isClassesVisible = true;
            _classRaceCreationType = ClassRaceCreationType.RacesPerClass;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _isSingleRaceWithCombinedClassesAllowed = ScoringEngineGlobal.SelectedEvent.Type != EventType.ScalePerformance;
            }

            _classRaceCreationGroupingType = ClassRaceCreationGroupingType.GroupByEventClassOrder;
            _seedingRaceClassViewModels = new ObservableCollection<SeedingRaceClassViewModel>();
            _seedingFromType = SeedingFromType.PriorResults;
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _mainSeedingType = ScoringEngineGlobal.SelectedEvent.MainSeedingType;
            }
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _mainSeedingTieBreakerRule = ScoringEngineGlobal.SelectedEvent.MainSeedingTieBreakerRule;
            }

            // The optional limits start off, each with a starting count ready for when the user
            // turns it on.
            _isSeedStartingPositionUsed = false;
            _seedStartingFromPosition = 1;

            _isDriverWestRegionLimitUsed = false;
            _driverWestRegionLimitCount = 20;

            _isDriverEastRegionLimitUsed = false;
            _driverEastRegionLimitCount = 20;

            _isDriverLimitUsed = false;
            _driverLimitCount = 5;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _superPoleMainSeedingType = ScoringEngineGlobal.SelectedEvent.MainSeedingType;
            }
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _superPoleMainSeedingTieBreakerRule = ScoringEngineGlobal.SelectedEvent.MainSeedingTieBreakerRule;
            }

            _isSeedSuperPoleResultsUsed = false;
            _topSuperPolePositionsCount = 1;
            _insertSuperPoleResultsAtPosition = 2;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _lastChanceQualifierMainSeedingType = ScoringEngineGlobal.SelectedEvent.MainSeedingType;
            }
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _lastChanceQualifierMainSeedingTieBreakerRule = ScoringEngineGlobal.SelectedEvent.MainSeedingTieBreakerRule;
            }

            _isSeedLCQResultsUsed = false;
            _topLCQPositionsCount = 1;
            _insertLCQResultsAtPosition = 2;

            // Both seeding lists start empty: the full list and the class-filtered view bound to
            // the screen.
            _eventSeedingViewModels = new List<EventSeedingViewModel>();
            _eventSeedingViewModelsRaceClassFiltered = new ObservableCollection<EventSeedingViewModel>();

            _keepSameCarNumbers = false;
            _keepSameFPVFrequencies = true;
        }
    }
}
