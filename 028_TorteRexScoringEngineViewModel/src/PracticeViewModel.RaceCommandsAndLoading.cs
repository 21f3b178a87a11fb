/*
 * Runs the drag race lanes of a practice session and loads the view model's data. The left lane is
 * the live entry with ManualNumber 1 and the right lane is the one with ManualNumber 2. The
 * command handlers change the IsDragRaceStarted and IsDragRaceFinished flags, tell the global
 * DecoderManager about the race, refresh the result display and broadcast the practice data.
 * Initialize sets defaults and empty collections, and the Load methods then fill them from
 * ScoringEngineGlobal.DataManager. ConnectEvents and DisconnectEvents attach and detach the same
 * handlers to the shared global sources.
 */
using TorteRex.Decoder.Manager;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.Alvedor.Broadcasting;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Swaps the car numbers of the two lanes. Both entries are looked up before either is
        /// renumbered, so the second lookup cannot pick up the entry the first update just changed.
        /// If only one lane is occupied, that entry simply moves to the other number.
        /// </summary>
        private void switchRaceEntriesCommand_OnExecuting(object parameter)
        {
            var practiceSessionLiveViewModel1 = PracticeSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault();
            var practiceSessionLiveViewModel2 = PracticeSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault();

            if (practiceSessionLiveViewModel1 != null)
            {
                practiceSessionLiveViewModel1.UpdateCarNumber(2);
            }
            if (practiceSessionLiveViewModel2 != null)
            {
                practiceSessionLiveViewModel2.UpdateCarNumber(1);
            }

            // Raised for the whole collection so that bindings re-read it after both entries have
            // changed.
            NotifyPropertyChanged("PracticeSessionLiveViewModels");
        }

        /// <summary>
        /// The command is created on first access and the same instance is returned after that, so
        /// the handler is attached only once. Every command property below follows this pattern.
        /// </summary>
        public ICommand ToggleDisqualifyLeftLaneCommand
        {
            get
            {
                if (_toggleDisqualifyLeftLaneCommand == null)
                {
                    _toggleDisqualifyLeftLaneCommand = new CommandStub();
                    _toggleDisqualifyLeftLaneCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleDisqualifyLeftLaneCommand_OnExecuting);
                }

                return _toggleDisqualifyLeftLaneCommand;
            }
        }

        /// <summary>
        /// Flips disqualification for the left lane, so pressing it twice restores the original
        /// state. With no entry on ManualNumber 1 it does nothing.
        /// </summary>
        private void toggleDisqualifyLeftLaneCommand_OnExecuting(object parameter)
        {
            var practiceSessionLiveViewModel = _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault();
            if (practiceSessionLiveViewModel == null)
            {
                return;
            }

            practiceSessionLiveViewModel.IsDisqualified = !practiceSessionLiveViewModel.IsDisqualified;
        }

        public ICommand ToggleDisqualifyRightLaneCommand
        {
            get
            {
                if (_toggleDisqualifyRightLaneCommand == null)
                {
                    _toggleDisqualifyRightLaneCommand = new CommandStub();
                    _toggleDisqualifyRightLaneCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleDisqualifyRightLaneCommand_OnExecuting);
                }

                return _toggleDisqualifyRightLaneCommand;
            }
        }

        /// <summary>
        /// Same as the left-lane toggle, but for the entry on ManualNumber 2.
        /// </summary>
        private void toggleDisqualifyRightLaneCommand_OnExecuting(object parameter)
        {
            var practiceSessionLiveViewModel = _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault();
            if (practiceSessionLiveViewModel == null)
            {
                return;
            }

            practiceSessionLiveViewModel.IsDisqualified = !practiceSessionLiveViewModel.IsDisqualified;
        }

        public ICommand StartRaceCommand
        {
            get
            {
                if (_startRaceCommand == null)
                {
                    _startRaceCommand = new CommandStub();
                    _startRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(startRaceCommand_OnExecuting);
                }

                return _startRaceCommand;
            }
        }

        /// <summary>
        /// The flags are set before the decoder starts and before positions and visibility are
        /// recomputed, so those updates see the started, unfinished state. The broadcast comes last
        /// so that it carries all of these changes.
        /// </summary>
        private void startRaceCommand_OnExecuting(object parameter)
        {
            IsDragRaceStarted = true;
            IsDragRaceFinished = false;

            ScoringEngineGlobal.DecoderManager.StartRace();

            UpdateDragRacePositionsAndTimeDifferences();
            UpdateDragRaceResultVisibility();

            BroadcastAllPracticeData();
        }

        public ICommand FalseStartCommand
        {
            get
            {
                if (_falseStartCommand == null)
                {
                    _falseStartCommand = new CommandStub();
                    _falseStartCommand.OnExecuting += new CommandStub.ExecutingEventHandler(falseStartCommand_OnExecuting);
                }

                return _falseStartCommand;
            }
        }

        /// <summary>
        /// Clears both flags and tells the decoder to treat the start as false. Unlike a normal
        /// start, positions are not recalculated here; only result visibility is refreshed before
        /// the broadcast.
        /// </summary>
        private void falseStartCommand_OnExecuting(object parameter)
        {
            IsDragRaceStarted = false;
            IsDragRaceFinished = false;

            ScoringEngineGlobal.DecoderManager.FalseStartRace();

            UpdateDragRaceResultVisibility();

            BroadcastAllPracticeData();
        }

        public ICommand FinishRaceCommand
        {
            get
            {
                if (_finishRaceCommand == null)
                {
                    _finishRaceCommand = new CommandStub();
                    _finishRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(finishRaceCommand_OnExecuting);
                }

                return _finishRaceCommand;
            }
        }

        /// <summary>
        /// Marks the race as both started and finished, and gives each lane a final Update(null).
        /// It then refreshes visibility and broadcasts. Receipt printing and SMS run on a
        /// background task, and the decoder is told to complete the race without waiting for that
        /// task.
        /// </summary>
        private void finishRaceCommand_OnExecuting(object parameter)
        {
            IsDragRaceStarted = true;
            IsDragRaceFinished = true;

            foreach (var practiceSessionLiveViewModel in _practiceSessionLiveViewModels)
            {
                practiceSessionLiveViewModel.Update(null);
            }

            UpdateDragRaceResultVisibility();

            BroadcastAllPracticeData();

            // The task is not awaited. It reads _practiceSessionLiveViewModels when it runs, so it
            // sees the collection as it is at that later moment.
            Task.Run(() =>
            {
                if (ScoringEngineGlobal.IsReceiptPracticeSessionAutoPrinting)
                {
                    // An empty lane gives a null PracticeSessionLID through the ?. operator, and
                    // that null is passed on as is.
                    var reportData = Helpers.ReportHelper.GetDragRacePracticeSessionsReportData(
                        _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault()?.PracticeSessionLID,
                        _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault()?.PracticeSessionLID,
                        ScoringEngineGlobal.DragRaceResultFirstRowDisplayType);

                    // Printing is not supported on other platforms so only execute on Windows
                    if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                    {
                        // Prints one copy on the configured receipt printer at the 80 mm receipt
                        // page size.
                        RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.ReceiptPrinter, TorteRex.Reporting.Objects.Enums.PageSize.Receipt_80_Millimeter, 1, ScoringEngineGlobal.IsUsingMinimumInk);
                    }
                }

                // Checked separately from the print setting, so either one, both or neither can
                // run after a finish.
                if (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionFinish)
                {
                    Helpers.SMSHelper.SendDragRacePracticeSession(_practiceSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault()?.PracticeSessionLID,
                        _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault()?.PracticeSessionLID);
                }
            });

            ScoringEngineGlobal.DecoderManager.CompleteRace();
        }

        public ICommand CloseResultsCommand
        {
            get
            {
                if (_closeResultsCommand == null)
                {
                    _closeResultsCommand = new CommandStub();
                    _closeResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(closeResultsCommand_OnExecuting);
                }

                return _closeResultsCommand;
            }
        }

        /// <summary>
        /// Flags every lane entry for closing instead of removing it from the collection. Both race
        /// flags are reset, so the screen returns to its pre-race state. The decoder is not called.
        /// </summary>
        private void closeResultsCommand_OnExecuting(object parameter)
        {
            foreach (var practiceSessionLiveViewModel in _practiceSessionLiveViewModels)
            {
                practiceSessionLiveViewModel.IsMarkedForClosing = true;
            }

            IsDragRaceStarted = false;
            IsDragRaceFinished = false;

            UpdateDragRaceResultVisibility();
            BroadcastAllPracticeData();
        }

        public ICommand PrintResultsCommand
        {
            get
            {
                if (_printResultsCommand == null)
                {
                    _printResultsCommand = new CommandStub();
                    _printResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(printResultsCommand_OnExecuting);
                }

                return _printResultsCommand;
            }
        }

        /// <summary>
        /// This runs on the calling thread between the waiting and available requests. If report
        /// building or printing throws, OnAvailableRequest is still reached.
        /// </summary>
        private void printResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
            // Builds the same report data as the automatic print after a finish. Lane 1 comes
            // first, lane 2 second, and a null ID stands for an empty lane.
            var reportData = Helpers.ReportHelper.GetDragRacePracticeSessionsReportData(
                _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault()?.PracticeSessionLID,
                _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault()?.PracticeSessionLID,
                ScoringEngineGlobal.DragRaceResultFirstRowDisplayType);
            RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.ReceiptPrinter, TorteRex.Reporting.Objects.Enums.PageSize.Receipt_80_Millimeter, 1, ScoringEngineGlobal.IsUsingMinimumInk);
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        public ICommand SMSResultsCommand
        {
            get
            {
                if (_smsResultsCommand == null)
                {
                    _smsResultsCommand = new CommandStub();
                    _smsResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(smsResultsCommand_OnExecuting);
                }

                return _smsResultsCommand;
            }
        }

        /// <summary>
        /// This works like printing: the waiting and available requests bracket the send, and an
        /// exception from the send still reaches OnAvailableRequest.
        /// </summary>
        private void smsResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
            Helpers.SMSHelper.SendDragRacePracticeSession(_practiceSessionLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault()?.PracticeSessionLID,
                _practiceSessionLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault()?.PracticeSessionLID);
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Keeps adjacent camera ranges contiguous: when an item's FromPercent changes, the
        /// previous item's ToPercent takes the same value. For example, with ranges 0–30, 30–70 and
        /// 70–100, changing the middle From to 40 makes the first range 0–40. The first item has no
        /// predecessor, so nothing else changes.
        /// </summary>
        public void CameraFromPercentChanged(PracticeCameraSwitchSettingViewModel practiceCameraSwitchSettingViewModel)
        {
            var index = _practiceCameraSwitchSettingViewModels.IndexOf(practiceCameraSwitchSettingViewModel);

            if (index != 0)
            {
                _practiceCameraSwitchSettingViewModels[index - 1].ToPercent = practiceCameraSwitchSettingViewModel.FromPercent;
            }
        }

        /// <summary>
        /// The mirror of CameraFromPercentChanged: the next item's FromPercent follows this item's
        /// ToPercent. In the 0–30, 30–70, 70–100 example, changing the middle To to 60 makes the
        /// last range 60–100. The last item has no successor.
        /// </summary>
        public void CameraToPercentChanged(PracticeCameraSwitchSettingViewModel practiceCameraSwitchSettingViewModel)
        {
            var index = _practiceCameraSwitchSettingViewModels.IndexOf(practiceCameraSwitchSettingViewModel);

            if (index < (_practiceCameraSwitchSettingViewModels.Count - 1))
            {
                _practiceCameraSwitchSettingViewModels[index + 1].FromPercent = practiceCameraSwitchSettingViewModel.ToPercent;
            }
        }

        /// <summary>
        /// Puts the view model into its default state before any data is loaded. Collections are
        /// created empty so that later code and bindings can read them before the Load methods fill
        /// them.
        /// </summary>
        private void Initialize()
        {
            _practiceSetting = new PracticeSetting();
            _practiceCameraSetting = new PracticeCameraSetting();

            _practiceCameraSwitchSettingViewModels = new ObservableCollection<PracticeCameraSwitchSettingViewModel>();
            _practiceSessionLiveViewModels = new ObservableCollection<PracticeSessionLiveViewModel>();

            // Writes the shared global flag, so this also tells other code reading
            // ScoringEngineGlobal that practice is not running.
            ScoringEngineGlobal.IsPracticeRunning = false;
            _isControlledPracticeRunning = false;
            // The backing fields are assigned directly, which raises no notification, so the
            // dependent properties are notified by hand here and after the mode is set.
            NotifyPropertyChanged("IsControlledPracticeRunning");

            _practiceEventFilterType = PracticeEventFilterType.Anyone;
            _practiceMembershipFilterType = PracticeMembershipFilterType.Anyone;
            _isPrivatePractice = false;
            _practiceMode = PracticeMode.RoundMode;
            NotifyPropertyChanged("TimerTypeText");

            IsSettingsFlyoutVisible = true;
            IsTimerFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;

            _isHeartbeatProcessing = false;
            _isProcessingSwitch = false;
            _lastDriverData = new Dictionary<string, string>();

            UpdateDisplayZoom();

            // Each report range covers the whole current day, from midnight to one second before
            // the next midnight. For example, today 00:00:00 through today 23:59:59.
            PracticeReportStartPCDateTime = DateTime.Today;
            PracticeReportEndPCDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            PracticeReportSortType = PracticeReportSortType.ByOrderAddedAscending;

            PracticeSessionsReportStartPCDateTime = DateTime.Today;
            PracticeSessionsReportEndPCDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);

            SpeedTrapReportStartPCDateTime = DateTime.Today;
            SpeedTrapReportEndPCDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);

            // Sets up the edit-session defaults. The driver and race class lists start empty until
            // LoadDrivers and LoadRaceClasses run.
            _editSessionIsAddUpdateTransponder = true;
            _editSessionDrivers = new List<TorteRex.ScoringEngine.Model.Driver>();
            _editSessionFilteredDrivers = new ObservableCollection<TorteRex.ScoringEngine.Model.Driver>();
            _editSessionRaceClasses = new System.Collections.ObjectModel.ObservableCollection<RaceClass>();
        }

        /// <summary>
        /// Subscribes to global, broadcast, decoder and device-center events. Every subscription
        /// here has a matching removal in DisconnectEvents, and any new one needs one too.
        /// Otherwise the handler stays attached to the long-lived global objects, which keeps this
        /// view model alive and reacting to events.
        /// </summary>
        private void ConnectEvents()
        {
            ScoringEngineGlobal.HeartbeatTimerElapsed += ScoringEngineGlobal_HeartbeatTimerElapsed;
            ScoringEngineGlobal.AfterTrackChange += ScoringEngineGlobal_AfterTrackChange;
            ScoringEngineGlobal.AfterEventChange += ScoringEngineGlobal_AfterEventChange;
            ScoringEngineGlobal.DriverRaceClassTransponderAdded += ScoringEngineGlobal_DriverRaceClassTransponderAdded;
            ScoringEngineGlobal.KeyPressed += ScoringEngineGlobal_KeyPressed;
            ScoringEngineGlobal.SettingsChange += ScoringEngineGlobal_SettingsChange;
            ScoringEngineGlobal.TimingColumnSettingsChange += ScoringEngineGlobal_TimingColumnSettingsChange;
            ScoringEngineGlobal.TimingColorSettingsChange += ScoringEngineGlobal_TimingColorSettingsChange;
            ScoringEngineGlobal.DisplayZoomChanged += ScoringEngineGlobal_DisplayZoomChanged;

            ScoringEngineGlobal.BroadcastWorker.StatusChanged += BroadcastWorker_StatusChanged;

            ScoringEngineGlobal.DecoderManager.DecoderChanged += DecoderManager_DecoderChanged;
            ScoringEngineGlobal.DecoderManager.CANReceived += DecoderManager_CANReceived;
            ScoringEngineGlobal.DecoderManager.GPSReceived += DecoderManager_GPSReceived;
            ScoringEngineGlobal.DecoderManager.PassingReceived += DecoderManager_PassingReceived;
            ScoringEngineGlobal.DecoderManager.DecoderSettingChanged += DecoderManager_DecoderSettingChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceLineStatusChanged += DecoderManager_DragRaceLineStatusChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceStartFailure += DecoderManager_DragRaceStartFailure;
            ScoringEngineGlobal.DecoderManager.DragRaceFinished += DecoderManager_DragRaceFinished;
            ScoringEngineGlobal.DecoderManager.LightInfoReceived += DecoderManager_LightInfoReceived;

            // Live-practice requests from the device center are handled only when this instance is
            // not a child. The ?. check skips the hookup when there is no manager or no service
            // module.
            if (ScoringEngineGlobal.IsChild == false)
            {
                if (ScoringEngineGlobal.DeviceCenterManager?.ServiceModule != null)
                {
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeSessionRequest += ServerWorker_LivePracticeSessionRequest;
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeStateRequest += ServerWorker_LivePracticeStateRequest;
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeTimeSyncRequest += ServerWorker_LivePracticeTimeSyncRequest;
                }
            }
        }

        /// <summary>
        /// Removes exactly the handlers ConnectEvents added, under the same child and
        /// service-module conditions, so the two stay symmetric.
        /// </summary>
        private void DisconnectEvents()
        {
            ScoringEngineGlobal.HeartbeatTimerElapsed -= ScoringEngineGlobal_HeartbeatTimerElapsed;
            ScoringEngineGlobal.AfterTrackChange -= ScoringEngineGlobal_AfterTrackChange;
            ScoringEngineGlobal.AfterEventChange -= ScoringEngineGlobal_AfterEventChange;
            ScoringEngineGlobal.DriverRaceClassTransponderAdded -= ScoringEngineGlobal_DriverRaceClassTransponderAdded;
            ScoringEngineGlobal.KeyPressed -= ScoringEngineGlobal_KeyPressed;
            ScoringEngineGlobal.SettingsChange -= ScoringEngineGlobal_SettingsChange;
            ScoringEngineGlobal.TimingColumnSettingsChange -= ScoringEngineGlobal_TimingColumnSettingsChange;
            ScoringEngineGlobal.TimingColorSettingsChange -= ScoringEngineGlobal_TimingColorSettingsChange;
            ScoringEngineGlobal.DisplayZoomChanged -= ScoringEngineGlobal_DisplayZoomChanged;

            ScoringEngineGlobal.BroadcastWorker.StatusChanged -= BroadcastWorker_StatusChanged;

            ScoringEngineGlobal.DecoderManager.DecoderChanged -= DecoderManager_DecoderChanged;
            ScoringEngineGlobal.DecoderManager.CANReceived -= DecoderManager_CANReceived;
            ScoringEngineGlobal.DecoderManager.GPSReceived -= DecoderManager_GPSReceived;
            ScoringEngineGlobal.DecoderManager.PassingReceived -= DecoderManager_PassingReceived;
            ScoringEngineGlobal.DecoderManager.DecoderSettingChanged -= DecoderManager_DecoderSettingChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceLineStatusChanged -= DecoderManager_DragRaceLineStatusChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceStartFailure -= DecoderManager_DragRaceStartFailure;
            ScoringEngineGlobal.DecoderManager.DragRaceFinished -= DecoderManager_DragRaceFinished;
            ScoringEngineGlobal.DecoderManager.LightInfoReceived -= DecoderManager_LightInfoReceived;

            if (ScoringEngineGlobal.IsChild == false)
            {
                if (ScoringEngineGlobal.DeviceCenterManager?.ServiceModule != null)
                {
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeSessionRequest -= ServerWorker_LivePracticeSessionRequest;
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeStateRequest -= ServerWorker_LivePracticeStateRequest;
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LivePracticeTimeSyncRequest -= ServerWorker_LivePracticeTimeSyncRequest;
                }
            }
        }

        /// <summary>
        /// Rebuilds the race class list with an "(All)" entry of LID 0 in front of the active
        /// classes. The current filter is remembered by LID and selected again after the reload.
        /// With no filter, LID 0 selects "(All)". If the filtered class is no longer active, the
        /// lookup finds nothing and the filter becomes null.
        /// </summary>
        private void LoadRaceClasses()
        {
            var raceClassFilterLID = _raceClassFilter == null ? 0 : _raceClassFilter.LID;

            var raceClasses = new List<RaceClass>();
            raceClasses.Add(new RaceClass { LID = 0, Name = "(All)", Color = "Transparent" });
            raceClasses.AddRange(ScoringEngineGlobal.DataManager.GetRaceClassesActive());

            RaceClasses = new ObservableCollection<RaceClass>(raceClasses);
            RaceClassFilter = raceClasses.Where(x => x.LID == raceClassFilterLID).FirstOrDefault();

            // Both report selections are reset to "(All)" on every reload, whatever was chosen
            // before.
            PracticeReportSelectedRaceClass = raceClasses[0];
            SpeedTrapReportSelectedRaceClass = raceClasses[0];

            // The edit-session list comes from a second query and leaves out the "(All)" entry, so
            // only real classes can be assigned.
            EditSessionRaceClasses = new ObservableCollection<RaceClass>(ScoringEngineGlobal.DataManager.GetRaceClassesActive());
        }

        private void LoadDrivers()
        {
            // Replaces the full driver list only. The filtered list shown for editing is not
            // rebuilt here.
            _editSessionDrivers = ScoringEngineGlobal.DataManager.GetDriversActive();
        }

        private void LoadPractice()
        {
            // Practice is shown only when a track is selected, but the settings are loaded either
            // way.
            PracticeVisible = ScoringEngineGlobal.SelectedTrack == null ? false : true;

            LoadTrackSettings();
        }

        private void LoadTrackSettings()
        {
            LoadPracticeSettings();
        }

        /// <summary>
        /// Replaces the settings model and then raises notifications for the properties that read
        /// from it, so bindings show the new values. The session timer is then reset to the full
        /// session length.
        /// </summary>
        private void LoadPracticeSettings()
        {
            // load model
            _practiceSetting = ScoringEngineGlobal.DataManager.GetPracticeSetting();

            // initialize
            NotifyPropertyChanged("LapMode");
            NotifyPropertyChanged("MinimumLapTimeSeconds");
            NotifyPropertyChanged("MaximumLapTimeSeconds");
            NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
            NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");
            NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
            NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
            NotifyPropertyChanged("PaceTimeMinutes");
            NotifyPropertyChanged("ExceededTimeMinutes");
            NotifyPropertyChanged("IsRunningControlledPractice");
            NotifyPropertyChanged("SessionLengthSeconds");
            NotifyPropertyChanged("SessionSwitchLengthSeconds");
            NotifyPropertyChanged("IsClosePracticeSessionsWhenSwitchEnds");
            NotifyPropertyChanged("ColorLapCrossed");
            NotifyPropertyChanged("ColorInvalidLap");
            NotifyPropertyChanged("ColorExceededTime");
            NotifyPropertyChanged("PracticeDisplayMode");
            NotifyPropertyChanged("RowsDisplayed");
            NotifyPropertyChanged("DisplayBox1Type");
            NotifyPropertyChanged("DisplayBox2Type");
            NotifyPropertyChanged("DisplayBox3Type");
            NotifyPropertyChanged("IsDriverIdleClose");
            NotifyPropertyChanged("DriverIdleCloseSeconds");

            // The timeout uses the length truncated to whole seconds, while the remaining time
            // uses the full value. If SessionLengthSeconds has a fractional part, such as 90.5,
            // the timeout is now plus 90 s while the remaining time is 00:01:30.5.
            _secondsRemainingTimeOut = DateTime.Now.AddSeconds((int)_practiceSetting.SessionLengthSeconds);
            _secondsRemaining = TimeSpan.FromSeconds(_practiceSetting.SessionLengthSeconds);
            NotifyPropertyChanged("Timer");
            // Starting the last value equal to the current one means the two compare equal until
            // the timer changes.
            _lastSecondsRemaining = _secondsRemaining;

            // load model
            _practiceCameraSetting = ScoringEngineGlobal.DataManager.GetPracticeCameraSetting();

            // initialize
            LoadPracticeCameraSwitchSettings(_practiceCameraSetting);
        }

        /// <summary>
        /// Builds one view model per stored camera switch setting, in the order the data manager
        /// returns them. The first boolean is false only for the first item and the second is false
        /// only for the last. For example, three settings give (false,true), (true,true) and
        /// (true,false), and a single setting gives (false,false). A null camera setting leaves the
        /// existing collection in place.
        /// </summary>
        private void LoadPracticeCameraSwitchSettings(PracticeCameraSetting practiceCameraSetting)
        {
            if (practiceCameraSetting == null)
            {
                return;
            }

            // A new collection is assigned through the property, so bindings pick up the
            // replacement. An empty settings list leaves it empty.
            PracticeCameraSwitchSettingViewModels = new ObservableCollection<PracticeCameraSwitchSettingViewModel>();

            var practiceCameraSwitchSettings = ScoringEngineGlobal.DataManager.GetPracticeCameraSwitchSettingsByPracticeCameraSettingLID(practiceCameraSetting.LID);

            for (var i = 0; i < practiceCameraSwitchSettings.Count; i++)
            {
                if (i == 0)
                {
                    if (practiceCameraSwitchSettings.Count == 1)
                    {
                        // only camera switch setting
                        var practiceCameraSwitchSettingViewModel = new PracticeCameraSwitchSettingViewModel(this, practiceCameraSwitchSettings[i], false, false);
                        PracticeCameraSwitchSettingViewModels.Add(practiceCameraSwitchSettingViewModel);
                    }
                    else
                    {
                        // first camera switch setting
                        var practiceCameraSwitchSettingViewModel = new PracticeCameraSwitchSettingViewModel(this, practiceCameraSwitchSettings[i], false, true);
                        PracticeCameraSwitchSettingViewModels.Add(practiceCameraSwitchSettingViewModel);
                    }
                }
                else
                {
                    if (i == (practiceCameraSwitchSettings.Count - 1))
                    {
                        // last camera switch setting
                        var practiceCameraSwitchSettingViewModel = new PracticeCameraSwitchSettingViewModel(this, practiceCameraSwitchSettings[i], true, false);
                        PracticeCameraSwitchSettingViewModels.Add(practiceCameraSwitchSettingViewModel);
                    }
                    else
                    {
                        // middle camera switch setting
                        var practiceCameraSwitchSettingViewModel = new PracticeCameraSwitchSettingViewModel(this, practiceCameraSwitchSettings[i], true, true);
                        PracticeCameraSwitchSettingViewModels.Add(practiceCameraSwitchSettingViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a car number for a new live entry. First it tries the OrderNumber of the
        /// selected event's FPV entry whose Frequency matches the video frequency, if that number
        /// is not already in use. Otherwise it returns the smallest positive number not in use;
        /// with "1", "2" and "4" taken it returns 3. Numbers are compared as strings, so a Number
        /// such as "01" does not count as 1.
        /// </summary>
        private long GenerateCarNumber(long? videoFrequency)
        {
            var eventLID = ScoringEngineGlobal.SelectedEvent?.LID;

            if (videoFrequency != null &&
                eventLID != null)
            {
                var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID.Value);
                // When several entries share a frequency, only the first is tried. If its order
                // number is taken, the code falls back to the smallest free number and does not
                // try the others.
                var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == videoFrequency).FirstOrDefault();
                if (eventFPVFrequency != null && _practiceSessionLiveViewModels.Where(x => x.Number == eventFPVFrequency.OrderNumber.ToString()).Any() == false)
                {
                    return eventFPVFrequency.OrderNumber;
                }
            }

            var testRaceCarNumber = 1L;

            // This loop always ends, because the collection is finite and each pass tests a new
            // number, so an unused number is found within Count + 1 tries.
            while (true)
            {
                if (_practiceSessionLiveViewModels.Any(x => x.Number == testRaceCarNumber.ToString()) == false)
                {
                    return testRaceCarNumber;
                }

                testRaceCarNumber++;
            }
        }
    }
}
