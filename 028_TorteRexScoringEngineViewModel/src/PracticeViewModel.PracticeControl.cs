/*
 * Runs the practice side of the scoring screen: turning practice on and off, controlled practice
 * with its countdown, on-track rounds alternating with switch periods between groups, and choosing
 * which live camera scene to show. Mode changes flow through
 * SwitchControlledPracticeModeAutoPrintSession, which flips _practiceMode and then calls
 * ResetControlledPracticeTimer to restart the countdown for the new mode. Each method that closes
 * practice sessions first saves pending decoder records, then finishes every live session in one
 * database context before removing it from the display. The remaining methods raise
 * property-changed notifications so bound views re-read timing columns, colors, zoom and
 * event-dependent values.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.Reporting.Rdlc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.EntityFrameworkCore;
using System.Threading;
using System.Threading.Tasks;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Toggles between the on-track round and the switch period that follows it, with
        /// announcements and sounds depending on global settings. Ending a switch can also print a
        /// report and close every live session before the next group starts. The
        /// _isProcessingSwitch flag makes a call that arrives while a switch is still running
        /// return at once, and the finally block clears the flag even when a step throws.
        /// </summary>
        private void SwitchControlledPracticeModeAutoPrintSession()
        {
            if (_isProcessingSwitch)
            {
                return;
            }
            
            try
            {
                _isProcessingSwitch = true;
                
                
                // Round ending: the drivers on track are told to leave. The wording depends on the
                // software edition, and an edition not listed in the switch gets no announcement.
                if (_practiceMode == PracticeMode.RoundMode)
                {
                    _practiceMode = PracticeMode.SwitchMode;
                    if (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced)
                    {
                        switch (ScoringEngineGlobal.SoftwareEdition)
                        {
                            case SoftwareEdition.Basketball:
                                // Basketball and Motocross use the same wording, as do Drift,
                                // Motorsport, Triathlon and Drag.
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} your practice session has expired, please leave the stand", DisplayHelper.DriverDisplay(true, true, false)));
                                break;
                            case SoftwareEdition.Drone:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} your practice session has expired, please land your quads", DisplayHelper.DriverDisplay(true, true, false)));
                                break;
                            case SoftwareEdition.Drift:
                            case SoftwareEdition.Motorsport:
                            case SoftwareEdition.Triathlon:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} your practice session has expired, please exit the track", DisplayHelper.DriverDisplay(true, true, false)));
                                break;
                            case SoftwareEdition.Motocross:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} your practice session has expired, please leave the stand", DisplayHelper.DriverDisplay(true, true, false)));
                                break;
                            case SoftwareEdition.Drag:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} your practice session has expired, please exit the track", DisplayHelper.DriverDisplay(true, true, false)));
                                break;
                        }
                    }
                    if (ScoringEngineGlobal.PracticeSoundsControlledPracticeFinish)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeFinish);
                    }
                }
                else if (_practiceMode == PracticeMode.SwitchMode)
                {
                    // Switch ending: the next group is told to start. Printing and session closing
                    // only happen on this branch.
                    _practiceMode = PracticeMode.RoundMode;
                    if (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("New {0} begin practice", DisplayHelper.DriverDisplay(false, true, false)));
                    }
                    if (ScoringEngineGlobal.PracticeSoundsControlledPracticeStart)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeStart);
                    }

                    if (ScoringEngineGlobal.IsCompletedControlledPracticeSessionAutoPrinting)
                    {
                        // The report window reaches back one full round plus one switch period.
                        // Example: a SessionLengthSeconds of 600 and a SessionSwitchLengthSeconds
                        // of 120 print the sessions from 12 minutes ago up to now.
                        long trackLID = ScoringEngineGlobal.SelectedTrack.LID;
                        RdlcReportingManager.PrintReport(ReportHelper.GetPracticeSessionRangeData(
                            trackLID, DateTime.Now.AddSeconds(-1 * _practiceSetting.SessionLengthSeconds).AddSeconds(-1 * _practiceSetting.SessionSwitchLengthSeconds), DateTime.Now,
                            ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations), ScoringEngineGlobal.PrimaryPrinter,
                            ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                    }

                    if (IsClosePracticeSessionsWhenSwitchEnds)
                    {
                        // Pending decoder records are saved before sessions are finished, so
                        // passings still held in memory are stored with the session they belong
                        // to.
                        DecoderHelper.SaveRecordsToDatabase();
                        
                        using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                        {
                            // Every session is finished against the same context, and one
                            // SaveChanges then writes all of them together. A ToArray snapshot is
                            // iterated because the live collection is changed further down.
                            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in PracticeSessionLiveViewModels.ToArray())
                            {
                                practiceSessionLiveViewModel.PracticeSessionFinish(dbContext);
                            }
                            dbContext.SaveChanges();
                        }
                        
                        // The edit flyout is closed before each session is removed, so it never
                        // stays open on a session that is no longer listed. Removing items from
                        // the snapshot, not the ObservableCollection being enumerated, avoids a
                        // modified-collection exception.
                        foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in PracticeSessionLiveViewModels.ToArray())
                        {
                            CheckEditSessionForSessionClosing(practiceSessionLiveViewModel);
                            PracticeSessionLiveViewModels.Remove(practiceSessionLiveViewModel);
                        }
                        BroadcastAllPracticeData();
                    }
                }

                // Runs for both directions, so the timer label and the countdown always match the
                // mode that was just set.
                NotifyPropertyChanged("TimerTypeText");
                ResetControlledPracticeTimer();
            }
            catch (Exception exc)
            {
                ScoringEngineGlobal.ShowErrorMessage("SwitchControlledPracticeModeAutoPrintSession Error", exc.ToString());
                Logging.Logger.LogAndSend("SwitchControlledPracticeModeAutoPrintSession Error", exc.ToString());
            }
            finally
            {
                _isProcessingSwitch = false;
            }
        }

        /// <summary>
        /// Restarts the countdown for the current mode: SessionLengthSeconds for a round and
        /// SessionSwitchLengthSeconds for a switch. Example: 300 seconds gives a timeout five
        /// minutes from now and a remaining time of 0:05:00. The length is cast to int for the
        /// TimeSpan, so any fraction of a second is dropped. If the mode is neither value, the
        /// timeout and remaining time are left unchanged, but the notifications and broadcasts are
        /// still sent.
        /// </summary>
        private void ResetControlledPracticeTimer()
        {
            if (_practiceMode == PracticeMode.RoundMode)
            {
                _secondsRemainingTimeOut = DateTime.Now.AddSeconds(_practiceSetting.SessionLengthSeconds);
                _secondsRemaining = new TimeSpan(0, 0, (int)_practiceSetting.SessionLengthSeconds);
            }
            else if (_practiceMode == PracticeMode.SwitchMode)
            {
                _secondsRemainingTimeOut = DateTime.Now.AddSeconds(_practiceSetting.SessionSwitchLengthSeconds);
                _secondsRemaining = new TimeSpan(0, 0, (int)_practiceSetting.SessionSwitchLengthSeconds);
            }
            NotifyPropertyChanged("Timer");
            // _lastSecondsRemaining is set to the fresh value, so it does not keep the figure from
            // the previous mode.
            _lastSecondsRemaining = _secondsRemaining;

            BroadcastClockData();
            DeviceCenterBroadcastPracticeTimeSync();
        }

        /// <summary>
        /// Starts, or resumes, controlled practice from whatever time is left in _secondsRemaining.
        /// It does not reset the countdown. Example: with 3:20 left, the timeout becomes now plus
        /// 200 seconds. It refuses to start until practice itself is running.
        /// </summary>
        private void StartControlledPractice()
        {
            if (!ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Controlled Practice Start", "Controlled practice can not start until practice is turned on");
                return;
            }
            _secondsRemainingTimeOut = DateTime.Now.AddSeconds(_secondsRemaining.TotalSeconds);
            IsControlledPracticeRunning = true;

            _lastSecondsRemaining = _secondsRemaining;

            if (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Controlled practice has started");
            }
            if (ScoringEngineGlobal.PracticeSoundsControlledPracticeStart)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeStart);
            }

            // Live data, device state and clock are all broadcast, so external displays see the
            // new running state and the new timeout.
            BroadcastAllPracticeData();
            DeviceCenterBroadcastLivePracticeState();
            BroadcastClockData();
            DeviceCenterBroadcastPracticeTimeSync();
        }

        /// <summary>
        /// Stops controlled practice and closes every live session the same way the end of a switch
        /// does: records are saved, sessions are finished in one context and then written in one
        /// SaveChanges. The list is then cleared. _secondsRemaining is not touched here, so a later
        /// start continues from the time that was left.
        /// </summary>
        private void StopControlledPractice()
        {
            IsControlledPracticeRunning = false;

            if (ScoringEngineGlobal.IsPracticeControlledPracticeChangesAnnounced)
            {
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Controlled practice has stopped");
            }
            if (ScoringEngineGlobal.PracticeSoundsControlledPracticeFinish)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeFinish);
            }

            DecoderHelper.SaveRecordsToDatabase();
            
            using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in PracticeSessionLiveViewModels.ToArray())
                {
                    practiceSessionLiveViewModel.PracticeSessionFinish(dbContext);
                }
                dbContext.SaveChanges();
            }
            
            // Clear is used here, not Remove one by one, so CheckEditSessionForSessionClosing is
            // not called for these sessions.
            PracticeSessionLiveViewModels.Clear();
            BroadcastAllPracticeData();
            DeviceCenterBroadcastLivePracticeState();
            BroadcastClockData();
            DeviceCenterBroadcastPracticeTimeSync();
        }

        private void RefreshIsFullScreen()
        {
            NotifyPropertyChanged("IsFullScreen");
        }

        /// <summary>
        /// Maps the global zoom setting to a scale factor of 0.5 plus 0.05 per step, the same on
        /// both axes. Example: zoom 0 gives 0.5, zoom 10 gives 1.0 and zoom 20 gives 1.5.
        /// </summary>
        private void UpdateDisplayZoom()
        {
            ScaleX = 0.5f + (0.05f * ScoringEngineGlobal.DisplayZoom);
            ScaleY = 0.5f + (0.05f * ScoringEngineGlobal.DisplayZoom);
        }

        /// <summary>
        /// Turns practice on only when a track is selected and no race is running; in any other
        /// case it shows an error and returns before any state changes. The work is wrapped in
        /// OnWaitingRequest and OnAvailableRequest. Because neither is inside a finally block, an
        /// exception thrown between them would skip OnAvailableRequest.
        /// </summary>
        private void TurnOnPractice()
        {
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice ON Error", "Practice can not be turned ON without a track first being selected");
                return;
            }
            if (ScoringEngineGlobal.IsRaceRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Practice ON Error", "Practice can not be turned ON while a Race is running");
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            ScoringEngineGlobal.IsPracticeRunning = true;

            NotifyPropertyChanged("IsPracticeRunning");

            // The broadcast mode is set to Practice before the live event state goes out, so
            // receivers get the practice state.
            ScoringEngineGlobal.BroadcastWorker.SetBroadcastMode(Broadcasting.Objects.Enums.BroadcastMode.Practice);

            ServiceHelper.BroadcastLiveEventStateResponse();

            if (ScoringEngineGlobal.BroadcastIsAutoStart && !ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
            {
                LiveDataHelper.StartLiveData(false);
            }
            // The null-conditional compare is false when the worker is null, so this second live
            // data feed only auto-starts when its worker exists and is not already broadcasting.
            if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart)
            {
                if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting == false)
                {
                    AlvedorLiveDataHelper.StartLiveData(false);
                }
            }

            // Decoder practice mode starts only after broadcasting is set up.
            ScoringEngineGlobal.DecoderManager.StartPractice();

            CheckForBroadcastStart();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Turns practice off and stops the decoder's practice mode. If controlled practice is
        /// running, StopControlledPractice is called, which finishes and clears every live session.
        /// Broadcasting then stops completely when there is no selected event, or the event has no
        /// ID; otherwise it falls back to Idle mode.
        /// </summary>
        private void TurnOffPractice()
        {
            ScoringEngineGlobal.IsPracticeRunning = false;

            NotifyPropertyChanged("IsPracticeRunning");

            ScoringEngineGlobal.DecoderManager.StopPractice();

            if (IsControlledPracticeRunning)
            {
                StopControlledPractice();
            }

            if ((ScoringEngineGlobal.SelectedEvent == null) || 
                (ScoringEngineGlobal.SelectedEvent.ID == null))
            {
                ScoringEngineGlobal.BroadcastWorker.BroadcastStop();
            }
            else
            { 
                ScoringEngineGlobal.BroadcastWorker.SetBroadcastMode(Broadcasting.Objects.Enums.BroadcastMode.Idle);
            }

            ServiceHelper.BroadcastLiveEventStateResponse();
        }

        /// <summary>
        /// Asks every live session to re-read its display box types. Unlike the other loops here,
        /// this one walks the live collection directly rather than a snapshot.
        /// </summary>
        private void RefreshDisplayBoxTypes()
        {
            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in _practiceSessionLiveViewModels)
            {
                practiceSessionLiveViewModel.RefreshDisplayBoxTypes();
            }
        }

        private void RefreshCameraSwitchTriggerType()
        {
            foreach (PracticeCameraSwitchSettingViewModel practiceCameraSwitchSettingViewModel in _practiceCameraSwitchSettingViewModels.ToArray())
            {
                practiceCameraSwitchSettingViewModel.RefreshCameraSwitchTriggerType();
            }
        }

        /// <summary>
        /// Picks which camera scene the trigger file should name, based on the drivers in practice.
        /// Nothing happens unless practice is running and camera switching is on. Each driver is
        /// followed for FollowDriverSeconds before the camera moves on to the next one, and while a
        /// driver is followed, that driver's position picks the scene.
        /// </summary>
        private void CheckCamerasSceneSwitchingTriggerFile(ObservableCollection<PracticeSessionLiveViewModel> practiceSessionLiveViewModels)
        {
            if (!IsPracticeRunning)
            {
                return;
            }
            if (!IsCameraSwitching)
            {
                return;
            }

            // quit if no-one is in the track
            if (practiceSessionLiveViewModels == null ||
                practiceSessionLiveViewModels.Count == 0)
            {
                // With nobody on track, the idle camera is written and the rotation state is
                // reset. The next driver to appear is then picked at once, because the stored
                // session LID is null.
                UpdateCamerasTriggerFile(TriggerFileFolder, IdleCamera);
                _camerasLastFollowDriverChange = DateTime.Now;
                _camerasLastFollowDriverPracticeSessionLID = null;
                return;
            }

            // check the time since last change
            DateTime timeNow = DateTime.Now;
            TimeSpan timeSinceLast = timeNow.Subtract(_camerasLastFollowDriverChange);

            // standard scenario
            if (timeSinceLast.TotalSeconds > FollowDriverSeconds || _camerasLastFollowDriverPracticeSessionLID == null)
            {
                // Finds the first session, in collection order, whose LID is greater than the last
                // followed one. When no driver was followed, the null check makes this match
                // nothing. Either way it falls back to the first session, which makes the rotation
                // wrap around. Example: with LIDs 5, 8 and 12 and 12 last followed, no LID is
                // greater, so 5 is chosen.
                var currentFollowing = practiceSessionLiveViewModels.Where(x=>x.PracticeSessionLID > _camerasLastFollowDriverPracticeSessionLID.GetValueOrDefault() && _camerasLastFollowDriverPracticeSessionLID != null).FirstOrDefault();
                if (currentFollowing == null)
                {
                    currentFollowing = practiceSessionLiveViewModels[0];
                }
                if (currentFollowing == null) return;
                try
                {
                    _camerasLastFollowDriverPracticeSessionLID = currentFollowing.PracticeSessionLID;
                    // Focus is set on exactly one session and cleared on all the others, so the
                    // follow branch below finds a single focused driver. Any exception here is
                    // swallowed and the change time is still updated.
                    currentFollowing.IsCameraFocus = true;
                    foreach (var practiceSessionLiveViewModel in practiceSessionLiveViewModels.Where(x => x.PracticeSessionLID != currentFollowing.PracticeSessionLID))
                    {
                        practiceSessionLiveViewModel.IsCameraFocus = false;
                    }
                }
                catch { }
                _camerasLastFollowDriverChange = DateTime.Now;
                return;
            }

            // keep following the focused driver
            else
            {
                // If the focused driver has left the list, the stored LID is cleared so that the
                // next call starts a new rotation without waiting for the follow period.
                var currentFollowing = practiceSessionLiveViewModels.Where(x => x.IsCameraFocus).FirstOrDefault();
                if (currentFollowing == null)
                {
                    _camerasLastFollowDriverPracticeSessionLID = null;
                    return;
                }

                switch (CameraSwitchTriggerType)
                {
                    // Each setting except the last matches an inclusive range from FromPercent to
                    // ToPercent; the last matches anything at or above FromPercent. Every matching
                    // setting makes its own write call. Example: with ranges 0–95 and 95–105 and a
                    // last setting from 105, 110% matches only the last setting, while exactly 95%
                    // matches the first two.
                    case CameraSwitchTriggerType.ByPercentageFromAverage:
                        foreach (PracticeCameraSwitchSettingViewModel practiceCameraSwitchSettingViewModel in _practiceCameraSwitchSettingViewModels)
                        {
                            if (practiceCameraSwitchSettingViewModel != _practiceCameraSwitchSettingViewModels.LastOrDefault())
                            {
                                if (practiceCameraSwitchSettingViewModel.FromPercent <= currentFollowing.CameraPercentOfAverage && currentFollowing.CameraPercentOfAverage <= practiceCameraSwitchSettingViewModel.ToPercent)
                                {
                                    UpdateCamerasTriggerFile(TriggerFileFolder, practiceCameraSwitchSettingViewModel.CameraName);
                                }
                            }
                            else
                            { 
                                if (practiceCameraSwitchSettingViewModel.FromPercent <= currentFollowing.CameraPercentOfAverage)
                                {
                                    UpdateCamerasTriggerFile(TriggerFileFolder, practiceCameraSwitchSettingViewModel.CameraName);
                                }
                            }
                        }
                        break;
                    case CameraSwitchTriggerType.BySectorNumber:
                        // Uses the first setting whose SectorNumber equals the followed driver's
                        // sector order number. No match leaves the current scene as it is.
                        var practiceCameraSwitchSettingViewModelBySectorNumber = _practiceCameraSwitchSettingViewModels.Where(x => x.SectorNumber == currentFollowing.SectorOrderNumber).FirstOrDefault();
                        if (practiceCameraSwitchSettingViewModelBySectorNumber != null)
                        {
                            UpdateCamerasTriggerFile(TriggerFileFolder, practiceCameraSwitchSettingViewModelBySectorNumber.CameraName);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Writes the scene name to a fixed text file in the trigger folder, on a background task
        /// so the caller does not wait on disk input and output. A scene equal to the last one
        /// written is skipped. _camerasLastSceneName is only updated after a successful write, so
        /// when the folder is missing or the write fails, the same scene is tried again on the next
        /// call.
        /// </summary>
        private void UpdateCamerasTriggerFile(string camerasTriggerFolder, string sceneName)
        {
            if (sceneName == _camerasLastSceneName) return;

            Task.Run(() =>
            {
                try
                {
                    string filePath = System.IO.Path.Combine(camerasTriggerFolder, @"TorteRexCamera.txt");

                    string directoryPath = System.IO.Path.GetDirectoryName(filePath);
                    if (!System.IO.Directory.Exists(directoryPath)) return;

                    // The false argument overwrites the file, so it only ever holds the newest
                    // scene name.
                    using (var writer = new System.IO.StreamWriter(filePath, false))
                    {
                        writer.WriteLine(sceneName);
                    }
                    _camerasLastSceneName = sceneName;
                }
                catch { }
            });
        }

        /// <summary>
        /// Filters the edit-session driver list by case-insensitive prefixes of first name, last
        /// name and nickname. The filters add up, and a blank field is ignored. Example: "jo" and
        /// "sm" match John Smith but not Joe Brown. With all three fields blank the full list is
        /// shown. Drivers with no nickname are dropped only when a nickname filter is given.
        /// </summary>
        private void SearchDriversForEditSession()
        {
            var filteredDrivers = _editSessionDrivers;
            if (!string.IsNullOrWhiteSpace(_editSessionFirstName))
            {
                filteredDrivers = filteredDrivers.Where(x => x.FirstName.ToUpper().StartsWith(_editSessionFirstName.ToUpper())).ToList();
            }
            if (!string.IsNullOrWhiteSpace(_editSessionLastName))
            {
                filteredDrivers = filteredDrivers.Where(x => x.LastName.ToUpper().StartsWith(_editSessionLastName.ToUpper())).ToList();
            }
            if (!string.IsNullOrWhiteSpace(_editSessionNickName))
            {
                filteredDrivers = filteredDrivers.Where(x => x.NickName != null && x.NickName.ToUpper().StartsWith(_editSessionNickName.ToUpper())).ToList();
            }

            EditSessionFilteredDrivers = new ObservableCollection<Driver>(filteredDrivers);
        }

        /// <summary>
        /// Closes the edit flyout only when it is visible and showing the session that is being
        /// closed; edits to other sessions are left open.
        /// </summary>
        private void CheckEditSessionForSessionClosing(PracticeSessionLiveViewModel practiceSessionLiveViewModel)
        {
            if (EditSessionPracticeSessionLiveViewModel == practiceSessionLiveViewModel && IsEditSessionFlyoutVisible)
            {
                EditSessionPracticeSessionLiveViewModel = null;
                IsEditSessionFlyoutVisible = false;
            }
        }

        /// <summary>
        /// Iterates a snapshot, so the live collection can change while sessions refresh without
        /// breaking the loop.
        /// </summary>
        private void RefreshPracticeSessions()
        {
            var sessionCache = _practiceSessionLiveViewModels.ToArray();
            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in sessionCache)
            {
                practiceSessionLiveViewModel.Refresh();
            }
        }

        /// <summary>
        /// Raises change notifications for every column's visibility and order properties, so the
        /// bound timing grid re-reads them after the settings change.
        /// </summary>
        private void RefreshTimingColumnSettings()
        {
            NotifyPropertyChanged("QueueStartCheckboxVisible");
            NotifyPropertyChanged("QueueStartCheckboxOrderNumber");
            NotifyPropertyChanged("PositionOrderNumber");
            NotifyPropertyChanged("TransPaceVisible");
            NotifyPropertyChanged("TransPaceOrderNumber");
            NotifyPropertyChanged("CarNumberOrderNumber");
            NotifyPropertyChanged("PermanentCarNumberOrderNumber");
            NotifyPropertyChanged("DriverPictureVisible");
            NotifyPropertyChanged("DriverPictureOrderNumber");
            NotifyPropertyChanged("ManufacturerVisible");
            NotifyPropertyChanged("ManufacturerOrderNumber");
            NotifyPropertyChanged("ChassisManufacturerVisible");
            NotifyPropertyChanged("ChassisManufacturerOrderNumber");
            NotifyPropertyChanged("CountryFlagVisible");
            NotifyPropertyChanged("CountryFlagOrderNumber");
            NotifyPropertyChanged("GroupingsVisible");
            NotifyPropertyChanged("GroupingsOrderNumber");
            NotifyPropertyChanged("DriverNameVisible");
            NotifyPropertyChanged("DriverNameOrderNumber");
            NotifyPropertyChanged("DialInTimeVisible");
            NotifyPropertyChanged("DialInTimeOrderNumber");
            NotifyPropertyChanged("ReactionTimeVisible");
            NotifyPropertyChanged("ReactionTimeOrderNumber");
            NotifyPropertyChanged("SixtyFootTimeVisible");
            NotifyPropertyChanged("SixtyFootTimeOrderNumber");
            NotifyPropertyChanged("MidElapsedTimeVisible");
            NotifyPropertyChanged("MidElapsedTimeOrderNumber");
            NotifyPropertyChanged("FinalElapsedTimeVisible");
            NotifyPropertyChanged("FinalElapsedTimeOrderNumber");
            NotifyPropertyChanged("HoleShotTimeVisible");
            NotifyPropertyChanged("HoleShotTimeOrderNumber");
            NotifyPropertyChanged("LapsVisible");
            NotifyPropertyChanged("LapsButtonsVisible");
            NotifyPropertyChanged("LapsOrderNumber");
            NotifyPropertyChanged("AdjustmentLapsVisible");
            NotifyPropertyChanged("AdjustmentLapsButtonsVisible");
            NotifyPropertyChanged("AdjustmentLapsOrderNumber");
            NotifyPropertyChanged("AdjustmentTimeVisible");
            NotifyPropertyChanged("AdjustmentTimeOrderNumber");
            NotifyPropertyChanged("LapTimeVisible");
            NotifyPropertyChanged("LapTimeOrderNumber");
            NotifyPropertyChanged("SpeedVisible");
            NotifyPropertyChanged("SpeedOrderNumber");
            NotifyPropertyChanged("GPSSpeedVisible");
            NotifyPropertyChanged("GPSSpeedOrderNumber");
            NotifyPropertyChanged("RaceLineVisible");
            NotifyPropertyChanged("RaceLineOrderNumber");
            NotifyPropertyChanged("Sector1Visible");
            NotifyPropertyChanged("Sector1OrderNumber");
            NotifyPropertyChanged("Sector2Visible");
            NotifyPropertyChanged("Sector2OrderNumber");
            NotifyPropertyChanged("Sector3Visible");
            NotifyPropertyChanged("Sector3OrderNumber");
            NotifyPropertyChanged("Sector4Visible");
            NotifyPropertyChanged("Sector4OrderNumber");
            NotifyPropertyChanged("Sector5Visible");
            NotifyPropertyChanged("Sector5OrderNumber");
            NotifyPropertyChanged("Sector6Visible");
            NotifyPropertyChanged("Sector6OrderNumber");
            NotifyPropertyChanged("Sector7Visible");
            NotifyPropertyChanged("Sector7OrderNumber");
            NotifyPropertyChanged("Sector8Visible");
            NotifyPropertyChanged("Sector8OrderNumber");
            NotifyPropertyChanged("Sector9Visible");
            NotifyPropertyChanged("Sector9OrderNumber");
            NotifyPropertyChanged("Sector10Visible");
            NotifyPropertyChanged("Sector10OrderNumber");
            NotifyPropertyChanged("Sector11Visible");
            NotifyPropertyChanged("Sector11OrderNumber");
            NotifyPropertyChanged("Sector12Visible");
            NotifyPropertyChanged("Sector12OrderNumber");
            NotifyPropertyChanged("Sector13Visible");
            NotifyPropertyChanged("Sector13OrderNumber");
            NotifyPropertyChanged("Sector14Visible");
            NotifyPropertyChanged("Sector14OrderNumber");
            NotifyPropertyChanged("Sector15Visible");
            NotifyPropertyChanged("Sector15OrderNumber");
            NotifyPropertyChanged("Sector16Visible");
            NotifyPropertyChanged("Sector16OrderNumber");
            NotifyPropertyChanged("Sector17Visible");
            NotifyPropertyChanged("Sector17OrderNumber");
            NotifyPropertyChanged("Sector18Visible");
            NotifyPropertyChanged("Sector18OrderNumber");
            NotifyPropertyChanged("Sector19Visible");
            NotifyPropertyChanged("Sector19OrderNumber");
            NotifyPropertyChanged("Sector20Visible");
            NotifyPropertyChanged("Sector20OrderNumber");
            NotifyPropertyChanged("JokerLaneVisible");
            NotifyPropertyChanged("JokerLaneOrderNumber");
            NotifyPropertyChanged("PitTimeVisible");
            NotifyPropertyChanged("PitTimeOrderNumber");
            NotifyPropertyChanged("PitLastVisible");
            NotifyPropertyChanged("PitLastOrderNumber");
            NotifyPropertyChanged("PaceVisible");
            NotifyPropertyChanged("PaceOrderNumber");
            NotifyPropertyChanged("BehindLeadVisible");
            NotifyPropertyChanged("BehindLeadOrderNumber");
            NotifyPropertyChanged("BehindNextVisible");
            NotifyPropertyChanged("BehindNextOrderNumber");
            NotifyPropertyChanged("TimeVisible");
            NotifyPropertyChanged("TimeOrderNumber");
            NotifyPropertyChanged("ClockUpVisible");
            NotifyPropertyChanged("ClockUpOrderNumber");
            NotifyPropertyChanged("AverageVisible");
            NotifyPropertyChanged("AverageOrderNumber");
            NotifyPropertyChanged("FastVisible");
            NotifyPropertyChanged("FastOrderNumber");
            NotifyPropertyChanged("Top3ConsecutiveVisible");
            NotifyPropertyChanged("Top3ConsecutiveOrderNumber");
            NotifyPropertyChanged("TransponderInfoVisible");
            NotifyPropertyChanged("TransponderInfoOrderNumber");
            NotifyPropertyChanged("Top5AverageVisible");
            NotifyPropertyChanged("Top5AverageOrderNumber");
            NotifyPropertyChanged("Top10AverageVisible");
            NotifyPropertyChanged("Top10AverageOrderNumber");
            NotifyPropertyChanged("Top15AverageVisible");
            NotifyPropertyChanged("Top15AverageOrderNumber");
            NotifyPropertyChanged("SectorOrderNumberVisible");
            NotifyPropertyChanged("SectorOrderNumberOrderNumber");
            NotifyPropertyChanged("SplitOrderNumberVisible");
            NotifyPropertyChanged("SplitOrderNumberOrderNumber");
            NotifyPropertyChanged("SectorTimeSinceLastLapVisible");
            NotifyPropertyChanged("SectorTimeSinceLastLapOrderNumber");
            NotifyPropertyChanged("DetailsClassVisible");
            NotifyPropertyChanged("DetailsPersonalBestVisible");
            NotifyPropertyChanged("DetailsLapsVisible");

            // Personal bests are only reloaded when that detail is shown, which saves a query per
            // session when it is hidden.
            if (ScoringEngineGlobal.DetailsPersonalBestVisible)
            {
                foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in _practiceSessionLiveViewModels.ToArray())
                {
                    practiceSessionLiveViewModel.RefreshPersonalBest();
                }
            }
        }

        private void RefreshTimingColorSettings()
        {
            NotifyPropertyChanged("ColorLapCrossed");
            NotifyPropertyChanged("ColorInvalidLap");
        }

        /// <summary>
        /// Re-reads the permanent car number flags for the newly selected event. Each session gets
        /// a general refresh first and then its event-specific refresh.
        /// </summary>
        private void ChangeSelectedEvent()
        {
            NotifyPropertyChanged("IsPermanentCarNumbersEnabled");
            NotifyPropertyChanged("IsUsingPermanentCarNumbers");

            RefreshPracticeSessions();

            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in PracticeSessionLiveViewModels.ToArray())
            {
                practiceSessionLiveViewModel.RefreshForEventChange();
            }
        }
    }
}
