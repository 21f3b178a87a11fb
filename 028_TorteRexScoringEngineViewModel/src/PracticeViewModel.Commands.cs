/*
 * Turns the practice screen's user actions into lazily created CommandStub commands whose
 * OnExecuting handlers change this view model's state, and decides whether the drag race result
 * panel is shown. The seven flyout toggles are mutually exclusive: each handler flips its own
 * visibility flag and clears the other seven flags, the edit session flyout included. Timer,
 * column, color, camera and report commands pass the work to methods on this class or to
 * ScoringEngineGlobal, which supplies the selected track and event, the data manager and the
 * report view model. The edit session commands read EditSessionPracticeSessionLiveViewModel and
 * the EditSession* properties, write transponder records through the data manager, and then update
 * the live session. The two add lane commands append a new live session and then rebroadcast the
 * list.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using Point3D = MathNet.Spatial.Euclidean.Point3D;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase
    {  
        /// <summary>
        /// Works out IsDragRaceResultVisible by checks in a fixed order, and the first one that
        /// matches wins. A finished race shows the result, and a race that has not started hides
        /// it. Otherwise the lane one and lane two entries decide: a missing lane, a
        /// disqualification, a false start against a lane that has reacted, or every session being
        /// complete shows it, and anything else hides it.
        /// </summary>
        public void UpdateDragRaceResultVisibility()
        {
            // Finishing is checked first, so a finished race shows its result whatever the lane
            // entries hold.
            if(IsDragRaceFinished)
            {
                IsDragRaceResultVisible = true;
                return;
            }
            else if(!IsDragRaceStarted)
            {
                IsDragRaceResultVisible = false;
                return;
            }
            else
            {
                if(IsDragRaceFinished)
                {
                    IsDragRaceResultVisible = false;
                    return;
                }
            }

            // Lanes are matched by ManualNumber 1 and 2. FirstOrDefault takes the first entry per
            // lane, so any later entry with the same number is ignored here, and a lane with no
            // entry yields null.
            var practiceSessionLiveViewModelLaneOne = _practiceSessionLiveViewModels
                .Where(x => x.ManualNumber == 1)
                .FirstOrDefault();
            var practiceSessionLiveViewModelLaneTwo = _practiceSessionLiveViewModels
                .Where(x => x.ManualNumber == 2)
                .FirstOrDefault();

            // With neither lane occupied there is nothing to show, so the panel stays hidden.
            if (practiceSessionLiveViewModelLaneOne == null && practiceSessionLiveViewModelLaneTwo == null)
            {
                IsDragRaceResultVisible = false;
                return;
            }

            // && binds tighter than ||, so this is true when exactly one lane has an entry. A
            // started single-lane run shows its result at once, and this early return keeps the
            // checks below from ever reaching a null lane.
            if(practiceSessionLiveViewModelLaneOne == null && practiceSessionLiveViewModelLaneTwo != null || practiceSessionLiveViewModelLaneOne != null && practiceSessionLiveViewModelLaneTwo == null)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // A disqualification in either lane settles the race, so the result shows without
            // waiting for completion.
            if (practiceSessionLiveViewModelLaneOne.IsDisqualified || practiceSessionLiveViewModelLaneTwo.IsDisqualified)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // A false start settles the race only once the other lane has reacted. For example,
            // lane one with IsFalseStart true and lane two with ReactionTime 0.21 shows the
            // result. If lane two's ReactionTime is still 0, this check fails and the completion
            // check below decides.
            if (
                practiceSessionLiveViewModelLaneOne.IsFalseStart && practiceSessionLiveViewModelLaneTwo.ReactionTime > 0
                ||
                practiceSessionLiveViewModelLaneOne.ReactionTime > 0 && practiceSessionLiveViewModelLaneTwo.IsFalseStart
            )
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // All runs over the whole collection, not just the two lane entries, so one incomplete
            // extra entry keeps the panel hidden. All on an empty list would be true, but that
            // case has already returned above.
            if(_practiceSessionLiveViewModels.All(x => x.IsComplete))
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // Started, with both lanes present, no disqualification, no settled false start and
            // not everything complete: the result stays hidden.
            IsDragRaceResultVisible = false;
        }

        //Flyout Commands
        //--------------------------------------------------------------------------------------------
        public ICommand SettingsFlyoutToggleCommand
        {
            // The command is built on first read and its handler is attached in the same step, so
            // the handler is subscribed once per view model. Every command property below follows
            // this pattern.
            get
            {
                if (_settingsFlyoutToggleCommand == null)
                {
                    _settingsFlyoutToggleCommand = new CommandStub();
                    _settingsFlyoutToggleCommand.OnExecuting += settingsFlyoutToggleCommand_OnExecuting;
                }
                return _settingsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Flips the settings flyout and clears the other seven flags, so after this runs at most
        /// one flyout flag is true. Opening any flyout also closes the edit session flyout.
        /// </summary>
        private void settingsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = !IsSettingsFlyoutVisible;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand TimerFlyoutToggleCommand
        {
            get
            {
                if (_timerFlyoutToggleCommand == null)
                {
                    _timerFlyoutToggleCommand = new CommandStub();
                    _timerFlyoutToggleCommand.OnExecuting += timerFlyoutToggleCommand_OnExecuting;
                }
                return _timerFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Same exclusive toggle as the settings flyout, applied to the timer flyout.
        /// </summary>
        private void timerFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = !IsTimerFlyoutVisible;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand DisplayFlyoutToggleCommand
        {
            get
            {
                if (_displayFlyoutToggleCommand == null)
                {
                    _displayFlyoutToggleCommand = new CommandStub();
                    _displayFlyoutToggleCommand.OnExecuting += displayFlyoutToggleCommand_OnExecuting;
                }
                return _displayFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Exclusive toggle for the display flyout; pressing it a second time closes it, because
        /// only its own flag is negated.
        /// </summary>
        private void displayFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = !IsDisplayFlyoutVisible;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand ColumnsFlyoutToggleCommand
        {
            get
            {
                if (_columnsFlyoutToggleCommand == null)
                {
                    _columnsFlyoutToggleCommand = new CommandStub();
                    _columnsFlyoutToggleCommand.OnExecuting += columnsFlyoutToggleCommand_OnExecuting;
                }
                return _columnsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Exclusive toggle for the columns flyout.
        /// </summary>
        private void columnsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = !IsColumnsFlyoutVisible;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand ColorsFlyoutToggleCommand
        {
            get
            {
                if (_colorsFlyoutToggleCommand == null)
                {
                    _colorsFlyoutToggleCommand = new CommandStub();
                    _colorsFlyoutToggleCommand.OnExecuting += colorsFlyoutToggleCommand_OnExecuting;
                }
                return _colorsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Exclusive toggle for the colors flyout.
        /// </summary>
        private void colorsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = !IsColorsFlyoutVisible;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand CamerasFlyoutToggleCommand
        {
            get
            {
                if (_camerasFlyoutToggleCommand == null)
                {
                    _camerasFlyoutToggleCommand = new CommandStub();
                    _camerasFlyoutToggleCommand.OnExecuting += camerasFlyoutToggleCommand_OnExecuting;
                }
                return _camerasFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Exclusive toggle for the cameras flyout.
        /// </summary>
        private void camerasFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = !IsCamerasFlyoutVisible;
            IsReportsFlyoutVisible = false;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand ReportsFlyoutToggleCommand
        {
            get
            {
                if (_reportsFlyoutToggleCommand == null)
                {
                    _reportsFlyoutToggleCommand = new CommandStub();
                    _reportsFlyoutToggleCommand.OnExecuting += reportsFlyoutToggleCommand_OnExecuting;
                }
                return _reportsFlyoutToggleCommand;
            }
        }
        /// <summary>
        /// Exclusive toggle for the reports flyout; like the others, it also closes the edit
        /// session flyout.
        /// </summary>
        private void reportsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsTimerFlyoutVisible = false;
            IsDisplayFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsReportsFlyoutVisible = !IsReportsFlyoutVisible;
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand StartPracticeTimerCommand
        {
            get
            {
                if (_startPracticeTimerCommand == null)
                {
                    _startPracticeTimerCommand = new CommandStub();
                    _startPracticeTimerCommand.OnExecuting += startPracticeTimerCommand_OnExecuting;
                }
                return _startPracticeTimerCommand;
            }
        }
        /// <summary>
        /// Ignores the command parameter and starts the controlled practice timer through this
        /// class.
        /// </summary>
        private void startPracticeTimerCommand_OnExecuting(object parameter)
        {
            StartControlledPractice();
        }
        
        public ICommand StopPracticeTimerCommand
        {
            get
            {
                if (_stopPracticeTimerCommand == null)
                {
                    _stopPracticeTimerCommand = new CommandStub();
                    _stopPracticeTimerCommand.OnExecuting += stopPracticeTimerCommand_OnExecuting;
                }
                return _stopPracticeTimerCommand;
            }
        }
        /// <summary>
        /// Stops the controlled practice timer; the parameter is unused.
        /// </summary>
        private void stopPracticeTimerCommand_OnExecuting(object parameter)
        {
            StopControlledPractice();
        }

        public ICommand ResetPracticeTimerCommand
        {
            get
            {
                if (_resetPracticeTimerCommand == null)
                {
                    _resetPracticeTimerCommand = new CommandStub();
                    _resetPracticeTimerCommand.OnExecuting += resetPracticeTimerCommand_OnExecuting;
                }
                return _resetPracticeTimerCommand;
            }
        }
        /// <summary>
        /// Resets the controlled practice timer; the parameter is unused.
        /// </summary>
        private void resetPracticeTimerCommand_OnExecuting(object parameter)
        {
            ResetControlledPracticeTimer();
        }
       
        public ICommand SwitchPracticeTimerCommand
        {
            get
            {
                if (_switchPracticeTimerCommand == null)
                {
                    _switchPracticeTimerCommand = new CommandStub();
                    _switchPracticeTimerCommand.OnExecuting += switchPracticeTimerCommand_OnExecuting;
                }
                return _switchPracticeTimerCommand;
            }
        }
        /// <summary>
        /// Passes the switch request to SwitchControlledPracticeModeAutoPrintSession.
        /// </summary>
        private void switchPracticeTimerCommand_OnExecuting(object parameter)
        {
            SwitchControlledPracticeModeAutoPrintSession();
        }

        public ICommand ResetColumnOrderCommand
        {
            get
            {
                if (_resetColumnOrderCommand == null)
                {
                    _resetColumnOrderCommand = new CommandStub();
                    _resetColumnOrderCommand.OnExecuting += resetColumnOrderCommand_OnExecuting;
                }
                return _resetColumnOrderCommand;
            }
        }
        /// <summary>
        /// The global order is reset first, so the refresh that follows reads the reset values. In
        /// the other order the view would show the old column order.
        /// </summary>
        private void resetColumnOrderCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ResetTimingColumnSettingsOrder();

            RefreshTimingColumnSettings();
        }

        public ICommand ResetColorsBackToDefaultCommand
        {
            get
            {
                if (_resetColorsBackToDefaultCommand == null)
                {
                    _resetColorsBackToDefaultCommand = new CommandStub();
                    _resetColorsBackToDefaultCommand.OnExecuting += resetColorsBackToDefaultCommand_OnExecuting;
                }
                return _resetColorsBackToDefaultCommand;
            }
        }
        /// <summary>
        /// The same reset-then-refresh order as the column reset, applied to the timing colors.
        /// </summary>
        private void resetColorsBackToDefaultCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ResetTimingColorSettings();

            RefreshTimingColorSettings();
        }

        public ICommand CamerasTriggerFolderCommand
        {
            get
            {
                if (_camerasTriggerFolderCommand == null)
                {
                    _camerasTriggerFolderCommand = new CommandStub();
                    _camerasTriggerFolderCommand.OnExecuting += camerasTriggerFolderCommand_OnExecuting;
                }
                return _camerasTriggerFolderCommand;
            }
        }
        /// <summary>
        /// Lets the user pick TriggerFileFolder with the Windows Forms folder browser.
        /// </summary>
        private void camerasTriggerFolderCommand_OnExecuting(object parameter)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

            // The dialog opens at the current folder when one is set. A null, empty or whitespace
            // value starts it at the user's desktop instead.
            if (!string.IsNullOrWhiteSpace(TriggerFileFolder))
            {
                folderBrowserDialog.SelectedPath = TriggerFileFolder;
            }
            else
            {
                folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // Only an OK result changes TriggerFileFolder, so cancelling leaves the previous
            // folder in place.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TriggerFileFolder = folderBrowserDialog.SelectedPath;
            }
        }

        public ICommand AddPracticeCameraSwitchCommand
        {
            get
            {
                if (_addPracticeCameraSwitchCommand == null)
                {
                    _addPracticeCameraSwitchCommand = new CommandStub();
                    _addPracticeCameraSwitchCommand.OnExecuting += addPracticeCameraSwitchCommand_OnExecuting;
                }
                return _addPracticeCameraSwitchCommand;
            }
        }
        /// <summary>
        /// Appends a camera switch row. It first creates a stored setting under the current camera
        /// setting, with sequence Count + 1 (with two rows the new one gets 3) and the literal
        /// values shown. It then enables ToPercent on the row that was last until now, and wraps
        /// the new setting in a view model added at the end.
        /// </summary>
        private void addPracticeCameraSwitchCommand_OnExecuting(object parameter)
        {
            // Without a current camera setting there is no LID to attach a switch to, so nothing
            // is created.
            if (_practiceCameraSetting == null)
                return;

            var practiceCameraSetting = ScoringEngineGlobal.DataManager.CreatePracticeCameraSwitchSetting
            (
                _practiceCameraSetting.LID,
                _practiceCameraSwitchSettingViewModels.Count + 1,
                "NextCamera",
                100,
                100,
                1
            );

            // This row is still the previous last row, because the new view model is added only
            // below. Now that it is no longer last, its ToPercent becomes editable.
            _practiceCameraSwitchSettingViewModels[_practiceCameraSwitchSettingViewModels.Count - 1].IsToPercentEnabled = true;

            var practiceCameraSettingViewModel = new PracticeCameraSwitchSettingViewModel(this, practiceCameraSetting, true, false);

            PracticeCameraSwitchSettingViewModels.Add(practiceCameraSettingViewModel);
        }

        public ICommand DeletePracticeCameraSwitchCommand
        {
            get
            {
                if (_deletePracticeCameraSwitchCommand == null)
                {
                    _deletePracticeCameraSwitchCommand = new CommandStub();
                    _deletePracticeCameraSwitchCommand.OnExecuting += deletePracticeCameraSwitchCommand_OnExecuting;
                }
                return _deletePracticeCameraSwitchCommand;
            }
        }
        /// <summary>
        /// Removes the last camera switch row, both from the store and from the list, and hands the
        /// end position to the row before it. A list with one row is left unchanged, so at least
        /// one row always remains.
        /// </summary>
        private void deletePracticeCameraSwitchCommand_OnExecuting(object parameter)
        {
            if (_practiceCameraSwitchSettingViewModels.Count == 1)
                return;

            var practiceCameraSwitchSettingViewModel = _practiceCameraSwitchSettingViewModels[_practiceCameraSwitchSettingViewModels.Count - 1];
            var practiceCameraSettingSetting = practiceCameraSwitchSettingViewModel.GetPracticeCameraSwitchSetting();

            // The stored setting is deleted before the view model is removed, while the row is
            // still at hand to supply it.
            ScoringEngineGlobal.DataManager.DeletePracticeCameraSwitchSetting(practiceCameraSettingSetting);

            _practiceCameraSwitchSettingViewModels.Remove(practiceCameraSwitchSettingViewModel);
            // The new last row is given ToPercent 100 and locked, reversing what the add command
            // does. For example, deleting row 3 of 3 leaves row 2 at 100 and not editable.
            _practiceCameraSwitchSettingViewModels[_practiceCameraSwitchSettingViewModels.Count - 1].ToPercent = 100;
            _practiceCameraSwitchSettingViewModels[_practiceCameraSwitchSettingViewModels.Count - 1].IsToPercentEnabled = false;
        }

        public ICommand ViewPracticeReportCommand
        {
            get
            {
                if (_viewPracticeReportCommand == null)
                {
                    _viewPracticeReportCommand = new CommandStub();
                    _viewPracticeReportCommand.OnExecuting += viewPracticeReportCommand_OnExecuting;
                }
                return _viewPracticeReportCommand;
            }
        }
        /// <summary>
        /// Opens the practice report for the selected track, using this view model's report date
        /// range and sort type. With no track selected, it does nothing.
        /// </summary>
        private void viewPracticeReportCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedTrack == null)
                return;

            // A selected race class whose LID is 0 is passed as null rather than 0. Any other
            // class passes its LID.
            ScoringEngineGlobal.ReportViewModel.DisplayPracticeReport(ScoringEngineGlobal.SelectedTrack.LID, _practiceReportStartPCDateTime, _practiceReportEndPCDateTime, _practiceReportSelectedRaceClass.LID == 0 ? null : (long?)_practiceReportSelectedRaceClass.LID, _practiceReportSortType);
        }

        public ICommand ViewPracticeSessionsReportCommand
        {
            get
            {
                if (_viewPracticeSessionsReportCommand == null)
                {
                    _viewPracticeSessionsReportCommand = new CommandStub();
                    _viewPracticeSessionsReportCommand.OnExecuting += viewPracticeSessionsReportCommand_OnExecuting;
                }
                return _viewPracticeSessionsReportCommand;
            }
        }
        /// <summary>
        /// Opens the practice sessions range report for the selected track. It uses its own start
        /// and end fields, separate from the practice report range.
        /// </summary>
        private void viewPracticeSessionsReportCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedTrack == null)
                return;

            ScoringEngineGlobal.ReportViewModel.DisplayPracticeSessionRangeReport(ScoringEngineGlobal.SelectedTrack.LID, _practiceSessionsReportStartPCDateTime, _practiceSessionsReportEndPCDateTime);
        }

        public ICommand ViewSpeedTrapReportCommand
        {
            get
            {
                if (_viewSpeedTrapReportCommand == null)
                {
                    _viewSpeedTrapReportCommand = new CommandStub();
                    _viewSpeedTrapReportCommand.OnExecuting += viewSpeedTrapReportCommand_OnExecuting;
                }
                return _viewSpeedTrapReportCommand;
            }
        }
        /// <summary>
        /// Opens the speed trap report with its own date range. It reuses the practice report's
        /// selected race class, again sending LID 0 as null.
        /// </summary>
        private void viewSpeedTrapReportCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.SelectedTrack == null)
                return;

            ScoringEngineGlobal.ReportViewModel.DisplaySpeedTrapReport(ScoringEngineGlobal.SelectedTrack.LID, _speedTrapReportStartPCDateTime, _speedTrapReportEndPCDateTime, _practiceReportSelectedRaceClass.LID == 0 ? null : (long?)_practiceReportSelectedRaceClass.LID);
        }
        
        //--------------------------------------------------------------------------------------------


        //Update Session Flyout Commands
        //--------------------------------------------------------------------------------------------
        public ICommand ClearUpdateSessionCommand
        {
            get
            {
                if (_clearUpdateSessionCommand == null)
                {
                    _clearUpdateSessionCommand = new CommandStub();
                    _clearUpdateSessionCommand.OnExecuting += clearUpdateSessionCommand_OnExecuting;
                }
                return _clearUpdateSessionCommand;
            }
        }

        /// <summary>
        /// Clears the race class, name fields and selected driver in the edit session form. It does
        /// not close the flyout and does not touch EditSessionPracticeSessionLiveViewModel.
        /// </summary>
        private void clearUpdateSessionCommand_OnExecuting(object parameter)
        {
            EditSessionSelectedRaceClass = null;

            EditSessionFirstName = null;
            EditSessionLastName = null;
            EditSessionNickName = null;

            EditSessionSelectedDriver = null;
        }

        public ICommand UpdateSessionCommand
        {
            get
            {
                if (_updateSessionCommand == null)
                {
                    _updateSessionCommand = new CommandStub();
                    _updateSessionCommand.OnExecuting += updateSessionCommand_OnExecuting;
                }
                return _updateSessionCommand;
            }
        }
        /// <summary>
        /// Saves the edit session. When the session has a transponder type, number and car ID, the
        /// add/update transponder option is on, and a driver and race class are selected, it first
        /// records the transponder against that driver and class. In every case it then pushes the
        /// driver and class into the live session and closes the flyout.
        /// </summary>
        private void updateSessionCommand_OnExecuting(object parameter)
        {
            // The ?. operators make a null edit session fail this guard instead of throwing here.
            // Every value read inside the block has been checked for null by this condition.
            if (EditSessionPracticeSessionLiveViewModel?.TransponderType != null && EditSessionPracticeSessionLiveViewModel?.TransponderNumber != null && EditSessionPracticeSessionLiveViewModel?.CarID != null && EditSessionIsAddUpdateTransponder && EditSessionSelectedDriver != null && EditSessionSelectedRaceClass != null)
            {
                // A rental number and a rental color together mark a rented transponder; otherwise
                // the else branch treats it as the driver's own.
                if (EditSessionPracticeSessionLiveViewModel?.TransponderRentalNumber != null && EditSessionPracticeSessionLiveViewModel?.TransponderRentalColor != null)
                {
                    // Rentals are written only for RandomPerDriver distribution. For any other
                    // distribution type, or when no event is selected, a rented transponder
                    // records nothing, and the code goes straight on to the session update.
                    if (ScoringEngineGlobal.SelectedEvent?.TransponderRentalDistributionType == TransponderRentalDistributionType.RandomPerDriver)
                    {
                        // The event's rentals of this transponder type are read first. After that,
                        // the helper marks the driver's rentals for this class and type as not in
                        // use, so the match below is the one left marked in use.
                        var transponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDType(ScoringEngineGlobal.SelectedEvent.LID, EditSessionPracticeSessionLiveViewModel.TransponderType.Value);

                        TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(ScoringEngineGlobal.SelectedEvent.LID, EditSessionSelectedDriver.LID, EditSessionSelectedRaceClass.LID, EditSessionPracticeSessionLiveViewModel.TransponderType.Value);

                        //update or add
                        var eventDriverRaceClassTransponderRental = transponderRentals.Where(x => x.TransponderNumber == EditSessionPracticeSessionLiveViewModel.TransponderNumber).FirstOrDefault();
                        // An existing rental with the same transponder number is reused and
                        // flagged InUse. Otherwise a new rental is created with the session's
                        // type, color, rental number and transponder number.
                        if (eventDriverRaceClassTransponderRental != null)
                        {
                            eventDriverRaceClassTransponderRental.InUse = true;
                            ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRental);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental
                                                                                    (
                                                                                        ScoringEngineGlobal.SelectedEvent.LID,
                                                                                        EditSessionSelectedDriver.LID,
                                                                                        EditSessionSelectedRaceClass.LID,
                                                                                        EditSessionPracticeSessionLiveViewModel.TransponderType.Value,
                                                                                        EditSessionPracticeSessionLiveViewModel.TransponderRentalColor.Value,
                                                                                        EditSessionPracticeSessionLiveViewModel.TransponderRentalNumber.Value,
                                                                                        EditSessionPracticeSessionLiveViewModel.TransponderNumber.Value,
                                                                                        true, false, false, null
                                                                                    );
                        }
                    }
                }
                else if (EditSessionPracticeSessionLiveViewModel?.TransponderRentalNumber == null || EditSessionPracticeSessionLiveViewModel?.TransponderRentalColor == null)
                {
                    // For an owned transponder, the driver's transponders for this class and type
                    // are read. The helper then clears the primary flag on all of them, before the
                    // matching one is made primary.
                    var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(EditSessionSelectedDriver.LID, EditSessionSelectedRaceClass.LID, EditSessionPracticeSessionLiveViewModel.TransponderType.Value);

                    TransponderHelper.SetAllDriverRaceClassTranspondersToNotBePrimary(EditSessionSelectedDriver.LID, EditSessionSelectedRaceClass.LID, EditSessionPracticeSessionLiveViewModel.TransponderType.Value);

                    //update or add
                    var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.TransponderNumber == EditSessionPracticeSessionLiveViewModel.TransponderNumber).FirstOrDefault();
                    // A matching transponder number is flagged primary and saved. With no match, a
                    // new record is created as primary, carrying the session's car ID.
                    if (driverRaceClassTransponder != null)
                    {
                        driverRaceClassTransponder.IsPrimary = true;
                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);
                    }
                    else
                    {
                        ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder
                                                                (
                                                                    EditSessionSelectedDriver.LID,
                                                                    EditSessionSelectedRaceClass.LID,
                                                                    EditSessionPracticeSessionLiveViewModel.TransponderType.Value,
                                                                    true,
                                                                    EditSessionPracticeSessionLiveViewModel.TransponderNumber.Value,
                                                                    EditSessionPracticeSessionLiveViewModel.CarID.Value
                                                                );
                    }
                }
            }

            // This runs whether or not the guard above passed, so the driver and class selection
            // always reaches the live session.
            EditSessionPracticeSessionLiveViewModel.UpdateFromEditSession(EditSessionSelectedDriver, EditSessionSelectedRaceClass);

            // The flyout closes only after the session has been updated.
            IsEditSessionFlyoutVisible = false;
        }

        public ICommand CancelUpdateSessionCommand
        {
            get
            {
                if (_cancelUpdateSessionCommand == null)
                {
                    _cancelUpdateSessionCommand = new CommandStub();
                    _cancelUpdateSessionCommand.OnExecuting += cancelUpdateSessionCommand_OnExecuting;
                }
                return _cancelUpdateSessionCommand;
            }
        }
        /// <summary>
        /// Drops the edited session reference without saving anything and closes the flyout.
        /// </summary>
        private void cancelUpdateSessionCommand_OnExecuting(object parameter)
        {
            EditSessionPracticeSessionLiveViewModel = null;
            IsEditSessionFlyoutVisible = false;
        }
        //--------------------------------------------------------------------------------------------

        
        
        //Practice Commands
        //--------------------------------------------------------------------------------------------
        public ICommand AddLeftLaneDriverCommand
        {
            get
            {
                if (_addLeftLaneDriverCommand == null)
                {
                    _addLeftLaneDriverCommand = new CommandStub();
                    _addLeftLaneDriverCommand.OnExecuting += addLeftLaneDriverCommand_OnExecuting;
                }
                return _addLeftLaneDriverCommand;
            }
        }
        /// <summary>
        /// Adds a lane entry with no transponder or car values. Its start time is the current UTC
        /// time in microseconds. It is built with 1 where the right lane command passes 2.
        /// </summary>
        private void addLeftLaneDriverCommand_OnExecuting(object parameter)
        {
            var practiceSessionLiveViewModel = new PracticeSessionLiveViewModel
            (
                this, 
                (TransponderType?)null, 
                (long?)null, 
                (long?)null, 
                (long?)null, 
                TimeHelper.MicrosecondsUTCNow, 
                null, 
                null,
                null,
                1, 
                1
            );

            // The new entry is appended to the end of the shared live session list.
            PracticeSessionLiveViewModels.Add(practiceSessionLiveViewModel);

            // The change notification for the whole collection property is raised explicitly after
            // the Add.
            NotifyPropertyChanged("PracticeSessionLiveViewModels");

            // Both broadcasts run after the Add, so they include the new entry.
            TriggerBroadcastRefresh();
            DeviceCenterBroadcastLivePracticeSession(true);
        }

        public ICommand AddRightLaneDriverCommand
        {
            get
            {
                if (_addRightLaneDriverCommand == null)
                {
                    _addRightLaneDriverCommand = new CommandStub();
                    _addRightLaneDriverCommand.OnExecuting += addRightLaneDriverCommand_OnExecuting;
                }
                return _addRightLaneDriverCommand;
            }
        }
        /// <summary>
        /// Same as the left lane command, except that it passes 2 instead of 1 in the lane position
        /// of the constructor.
        /// </summary>
        private void addRightLaneDriverCommand_OnExecuting(object parameter)
        {
            var practiceSessionLiveViewModel = new PracticeSessionLiveViewModel
            (
                this, 
                (TransponderType?)null, 
                (long?)null, 
                (long?)null, 
                (long?)null, 
                TimeHelper.MicrosecondsUTCNow, 
                null,
                null,
                null, 
                2, 
                1
            );

            PracticeSessionLiveViewModels.Add(practiceSessionLiveViewModel);

            // Raises the collection property change after the Add, as the left lane command does.
            NotifyPropertyChanged("PracticeSessionLiveViewModels");

            // The broadcast refresh and the live session push happen after the Add, so the new
            // entry is included.
            TriggerBroadcastRefresh();
            DeviceCenterBroadcastLivePracticeSession(true);
        }

        public ICommand SwitchRaceEntriesCommand
        {
            get
            {
                // Built and subscribed on first read, like every command above.
                if (_switchRaceEntriesCommand == null)
                {
                    _switchRaceEntriesCommand = new CommandStub();
                    _switchRaceEntriesCommand.OnExecuting += switchRaceEntriesCommand_OnExecuting;
                }
                return _switchRaceEntriesCommand;
            }
        }
        //--------------------------------------------------------------------------------------------
    }
}
