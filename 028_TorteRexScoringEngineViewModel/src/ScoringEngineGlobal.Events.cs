/*
 * Acts as a process-wide event hub that view models and views subscribe to instead of holding
 * references to each other. Each raiser builds an arguments object where there is data to send and
 * raises a static event with a null sender, skipping the call when nobody is subscribed. Several
 * raisers also update shared static state before raising: the current view type, the flag and
 * light types, and the race-running flag, which also toggles syncing by CloudWorker and
 * CalneVoWorker. Race change, start and false start are forwarded to child workstations through
 * ServiceHelper. Message prompts run on App.Dispatcher. The private helpers build the DataManager,
 * load settings and the last selection at login, and carry out a pending force close on each
 * heartbeat.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.Cloud;
using TorteRex.Broadcasting;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    #region Static Class

    public static partial class ScoringEngineGlobal
    {
        #region View Navigation

        /// <summary>
        /// Raises WaitingRequest, then ViewNavigation, then AvailableRequest, all synchronously on
        /// the caller's thread. Subscribers to the first and last events therefore see a matching
        /// start and end around every navigation, even when ViewNavigation has no subscribers. The
        /// options object is passed through untouched, and only the handler for the target view
        /// gives it meaning.
        /// </summary>
        public static void OnViewNavigation(ScoringEngineViewType scoringEngineViewType, object? viewNavigationOptions = null)
        {
            OnWaitingRequest();

            // Stored before the event is raised so that any handler reading the current view type
            // during ViewNavigation already sees the new value.
            _currentScoringEngineViewType = scoringEngineViewType;

            var viewNavigationArguments = new ViewNavigationArguments();
            viewNavigationArguments.ScoringEngineViewType = scoringEngineViewType;
            viewNavigationArguments.ViewNavigationOptions = viewNavigationOptions;

            // The initializer `null!` only silences nullable warnings; the event is still null
            // until someone subscribes, so each raiser in this class checks it before invoking.
            if (ViewNavigation != null)
            {
                // The event is declared as a plain EventHandler, so handlers must cast the
                // EventArgs to ViewNavigationArguments to read the view type and options. The
                // sender is null because the class is static.
                ViewNavigation(null, viewNavigationArguments);
            }

            OnAvailableRequest();
        }

        public static event EventHandler ReportNavigation = null!;

        /// <summary>
        /// Carries a single flag telling subscribers whether the reports overlay should be shown or
        /// hidden.
        /// </summary>
        public static void OnReportNavigation(bool showReportsOverlay)
        {
            var reportNavigationArguments = new ReportNavigationArguments();
            reportNavigationArguments.ShowReportsOverlay = showReportsOverlay;

            if (ReportNavigation != null)
            {
                ReportNavigation(null, reportNavigationArguments);
            }
        }

        public static event EventHandler DisplayZoomChanged = null!;

        /// <summary>
        /// Private, so only code inside ScoringEngineGlobal can raise it. It carries no data, and
        /// handlers read the zoom state themselves.
        /// </summary>
        private static void OnDisplayZoomChanged()
        {
            if (DisplayZoomChanged != null)
            {
                DisplayZoomChanged(null, EventArgs.Empty);
            }
        }

        public static event EventHandler WaitingRequest = null!;

        public static void OnWaitingRequest()
        {
            if (WaitingRequest != null)
            {
                WaitingRequest(null, EventArgs.Empty);
            }
        }

        public static event EventHandler AvailableRequest = null!;

        public static void OnAvailableRequest()
        {
            if (AvailableRequest != null)
            {
                AvailableRequest(null, EventArgs.Empty);
            }
        }

        public static event EventHandler InformationMessageRequest = null!;

        /// <summary>
        /// Builds the title and message into ModalMessageArguments and raises the event through
        /// App.Dispatcher.Invoke at Send priority. The handler therefore runs on the dispatcher
        /// thread and the caller blocks until it returns, which lets worker threads request a
        /// message too. If no handler is attached the message is silently dropped. This method is
        /// also the fallback path used by LoadTorteRexSettings and EnforceForceClose.
        /// </summary>
        public static void ShowInformationMessage(string title, string message)
        {
            if (InformationMessageRequest != null)
            {
                var modalMessageArguments = new ModalMessageArguments();
                modalMessageArguments.Title = title;
                modalMessageArguments.Message = message;

                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    InformationMessageRequest(null, modalMessageArguments);
                }));
            }
        }

        public static event EventHandler WarningMessageRequest = null!;

        /// <summary>
        /// Same dispatch path as ShowInformationMessage; only the event raised differs, so the view
        /// can choose the warning styling.
        /// </summary>
        public static void ShowWarningMessage(string title, string message)
        {
            if (WarningMessageRequest != null)
            {
                var modalMessageArguments = new ModalMessageArguments();
                modalMessageArguments.Title = title;
                modalMessageArguments.Message = message;

                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    WarningMessageRequest(null, modalMessageArguments);
                }));
            }
        }

        public static event EventHandler ErrorMessageRequest = null!;

        /// <summary>
        /// Same dispatch path as ShowInformationMessage, raising ErrorMessageRequest instead.
        /// LoadTorteRexSettings uses it when the printer list cannot be read.
        /// </summary>
        public static void ShowErrorMessage(string title, string message)
        {
            if (ErrorMessageRequest != null)
            {
                var modalMessageArguments = new ModalMessageArguments();
                modalMessageArguments.Title = title;
                modalMessageArguments.Message = message;

                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    ErrorMessageRequest(null, modalMessageArguments);
                }));
            }
        }

        /// <summary>
        /// Shows a modal Yes/No MessageBox with a question icon and returns true only for Yes. The
        /// dialog is owned by _mainWindowView when it is set, otherwise by App.MainWindow. While
        /// _isShowingModalWindow is set, a second call returns false without asking, so a refused
        /// prompt looks the same to the caller as a No answer.
        /// </summary>
        public static bool ShowYesNoQuestionMessage(string title, string message)
        {
            if (!_isShowingModalWindow)
            {
                _isShowingModalWindow = true;

                // Starts as Cancel so that any result other than Yes or No falls through the
                // switch to the final `return false`.
                var messageBoxResult = MessageBoxResult.Cancel;

                // Invoke is synchronous, so messageBoxResult is assigned by the closure before
                // execution continues to the switch below.
                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    var messageBoxButton = MessageBoxButton.YesNo;
                    var messageBoxImage = MessageBoxImage.Question;
                    messageBoxResult = MessageBox.Show(_mainWindowView != null ? _mainWindowView : App.MainWindow, message, title, messageBoxButton, messageBoxImage);
                }));

                // Cleared only after the dialog has closed, because Invoke does not return until
                // MessageBox.Show does.
                _isShowingModalWindow = false;

                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        return true;
                    case MessageBoxResult.No:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Identical to ShowYesNoQuestionMessage except for the warning icon. The same modal guard
        /// applies and returns false when another prompt is open.
        /// </summary>
        public static bool ShowYesNoWarningMessage(string title, string message)
        {
            if (!_isShowingModalWindow)
            {
                _isShowingModalWindow = true;

                var messageBoxResult = MessageBoxResult.Cancel;

                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    var messageBoxButton = MessageBoxButton.YesNo;
                    var messageBoxImage = MessageBoxImage.Warning;
                    messageBoxResult = MessageBox.Show(_mainWindowView != null ? _mainWindowView : App.MainWindow, message, title, messageBoxButton, messageBoxImage);
                }));

                _isShowingModalWindow = false;

                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        return true;
                    case MessageBoxResult.No:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Three-way variant: Yes gives true, No gives false, and Cancel or any other result, such
        /// as closing the box with Escape, gives null. When another modal is already showing, it
        /// returns false rather than null, so callers cannot tell that case apart from an answer of
        /// No.
        /// </summary>
        public static bool? ShowYesNoCancelQuestionMessage(string title, string message)
        {
            if (!_isShowingModalWindow)
            {
                _isShowingModalWindow = true;

                var messageBoxResult = MessageBoxResult.Cancel;

                App.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate ()
                {
                    var messageBoxButton = MessageBoxButton.YesNoCancel;
                    var messageBoxImage = MessageBoxImage.Question;
                    messageBoxResult = MessageBox.Show(_mainWindowView != null ? _mainWindowView : App.MainWindow, message, title, messageBoxButton, messageBoxImage);
                }));

                _isShowingModalWindow = false;

                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        return true;
                    case MessageBoxResult.No:
                        return false;
                    case MessageBoxResult.Cancel:
                        return null;
                    default:
                        return null;
                }
            }

            return false;
        }

        #endregion

        #region Web

        public static event EventHandler OpenBrowser = null!;

        /// <summary>
        /// The URL is passed unchanged in OpenBrowserEventArgs; opening it is left to the
        /// subscriber.
        /// </summary>
        public static void OnOpenBrowser(string url)
        {
            var openBrowserEventArgs = new OpenBrowserEventArgs { URL = url };
            if (OpenBrowser != null)
            {
                OpenBrowser(null, openBrowserEventArgs);
            }
        }

        #endregion

        #region Heartbeat

        public static event EventHandler HeartbeatTimerElapsed = null!;

        /// <summary>
        /// Runs the pending force-close check first, then ticks WeatherWorker if one exists, then
        /// notifies subscribers. The TickAsync result is not awaited, so the heartbeat carries on
        /// without waiting for the weather update.
        /// </summary>
        public static void OnHeartbeatTimerElapsed()
        {
            EnforceForceClose();
            WeatherWorker?.TickAsync();

            if (HeartbeatTimerElapsed != null)
            {
                HeartbeatTimerElapsed(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Settings

        public static event EventHandler CultureChange = null!;

        /// <summary>
        /// Carries no data; the raisers in this settings region only announce that something
        /// changed, and each subscriber decides what to re-read.
        /// </summary>
        public static void OnCultureChange()
        {
            if (CultureChange != null)
            {
                CultureChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler SoundEffectsChange = null!;

        public static void OnSoundEffectsChange()
        {
            if (SoundEffectsChange != null)
            {
                SoundEffectsChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler AnnouncerChange = null!;

        public static void OnAnnouncerChange()
        {
            if (AnnouncerChange != null)
            {
                AnnouncerChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler SettingsChange = null!;

        /// <summary>
        /// General notification, separate from the narrower culture, sound, announcer and
        /// timing-column or timing-color events, so subscribers only react to the kind of change
        /// they care about.
        /// </summary>
        public static void OnSettingsChange()
        {
            if (SettingsChange != null)
            {
                SettingsChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler TimingColumnSettingsChange = null!;

        public static void OnTimingColumnSettingsChange()
        {
            if (TimingColumnSettingsChange != null)
            {
                TimingColumnSettingsChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler TimingColorSettingsChange = null!;

        public static void OnTimingColorSettingsChange()
        {
            if (TimingColorSettingsChange != null)
            {
                TimingColorSettingsChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Track

        public static event EventHandler BeforeTrackChange = null!;

        /// <summary>
        /// Neither track raiser changes the selected track itself. The caller makes the change
        /// between OnBeforeTrackChange and OnAfterTrackChange so subscribers can release old state
        /// and load new state.
        /// </summary>
        public static void OnBeforeTrackChange()
        {
            if (BeforeTrackChange != null)
            {
                BeforeTrackChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler AfterTrackChange = null!;

        public static void OnAfterTrackChange()
        {
            if (AfterTrackChange != null)
            {
                AfterTrackChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Event

        public static event EventHandler RefreshEventSettings = null!;

        public static void OnRefreshEventSettings()
        {
            if (RefreshEventSettings != null)
            {
                RefreshEventSettings(null, EventArgs.Empty);
            }
        }

        public static event EventHandler BeforeEventChange = null!;

        /// <summary>
        /// Paired with OnAfterEventChange in the same way as the track pair. Neither raiser changes
        /// the selected event; the caller does that between the two calls.
        /// </summary>
        public static void OnBeforeEventChange()
        {
            if (BeforeEventChange != null)
            {
                BeforeEventChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler AfterEventChange = null!;

        public static void OnAfterEventChange()
        {
            if (AfterEventChange != null)
            {
                AfterEventChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler EventTimeTableChange = null!;

        /// <summary>
        /// Like the other raisers in this region, it sends EventArgs.Empty; subscribers must fetch
        /// the changed timetable, number colors or frequencies themselves.
        /// </summary>
        public static void OnEventTimeTableChange()
        {
            if (EventTimeTableChange != null)
            {
                EventTimeTableChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler EventNumberColorChange = null!;

        public static void OnEventNumberColorChange()
        {
            if (EventNumberColorChange != null)
            {
                EventNumberColorChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler EventFrequenciesChange = null!;

        public static void OnEventFrequenciesChange()
        {
            if (EventFrequenciesChange != null)
            {
                EventFrequenciesChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Transponders 

        public static event EventHandler DriverRaceClassTransponderAdded = null!;

        /// <summary>
        /// Sends the newly added DriverRaceClassTransponder object itself, so handlers can add it
        /// to their lists without querying the database again.
        /// </summary>
        public static void OnDriverRaceClassTransponderAdded(DriverRaceClassTransponder driverRaceClassTransponder)
        {
            var driverRaceClassTransponderAddedArguments = new DriverRaceClassTransponderAddedArguments { DriverRaceClassTransponder = driverRaceClassTransponder };
            if (DriverRaceClassTransponderAdded != null)
            {
                DriverRaceClassTransponderAdded(null, driverRaceClassTransponderAddedArguments);
            }
        }

        public static event EventHandler EventDriverRaceClassTransponderRentalAdded = null!;

        /// <summary>
        /// Sends the new rental record inside EventDriverRaceClassTransponderRentalAddedArguments,
        /// following the same pattern as the transponder-added event above.
        /// </summary>
        public static void OnEventDriverRaceClassTransponderRentalAdded(EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental)
        {
            var eventDriverRaceClassTransponderRentalAddedArguments = new EventDriverRaceClassTransponderRentalAddedArguments { EventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRental };
            if (EventDriverRaceClassTransponderRentalAdded != null)
            {
                EventDriverRaceClassTransponderRentalAdded(null, eventDriverRaceClassTransponderRentalAddedArguments);
            }
        }

        public static event EventHandler RefreshTranspondersEventFPVFrequencies = null!;

        public static void OnRefreshTranspondersEventFPVFrequencies()
        {
            if (RefreshTranspondersEventFPVFrequencies != null)
            {
                RefreshTranspondersEventFPVFrequencies(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Practice

        public static event EventHandler PracticeRunningChange = null!;

        /// <summary>
        /// Wraps the new state in ChangeStatusMessageArguments.IsOn. Unlike OnRaceRunningChange, it
        /// stores nothing and does not touch the cloud workers.
        /// </summary>
        public static void OnPracticeRunningChange(bool isOn)
        {
            var changeStatusMessageArguments = new ChangeStatusMessageArguments();
            changeStatusMessageArguments.IsOn = isOn;

            if (PracticeRunningChange != null)
            {
                PracticeRunningChange(null, changeStatusMessageArguments);
            }
        }

        #endregion

        #region EventRaceClassSetting

        public static event EventHandler EventRaceClassSettingChange = null!;

        /// <summary>
        /// Only the local ID of the changed setting is sent, not the setting object, so handlers
        /// compare it with the setting they display.
        /// </summary>
        public static void OnEventRaceClassSettingChange(long eventRaceClassSettingLID)
        {
            var eventRaceClassSettingChangeArguments = new EventRaceClassSettingChangeArguments();
            eventRaceClassSettingChangeArguments.EventRaceClassSettingLID = eventRaceClassSettingLID;

            if (EventRaceClassSettingChange != null)
            {
                EventRaceClassSettingChange(null, eventRaceClassSettingChangeArguments);
            }
        }

        #endregion

        #region EventRaceClassMainSetting

        public static event EventHandler EventRaceClassMainSettingChange = null!;

        /// <summary>
        /// Same pattern as OnEventRaceClassSettingChange, carrying only
        /// EventRaceClassMainSettingLID.
        /// </summary>
        public static void OnEventRaceClassMainSettingChange(long eventRaceClassMainSettingLID)
        {
            var eventRaceClassMainSettingChangeArguments = new EventRaceClassMainSettingChangeArguments();
            eventRaceClassMainSettingChangeArguments.EventRaceClassMainSettingLID = eventRaceClassMainSettingLID;

            if (EventRaceClassMainSettingChange != null)
            {
                EventRaceClassMainSettingChange(null, eventRaceClassMainSettingChangeArguments);
            }
        }

        #endregion

        #region Round / Race

        public static event EventHandler RaceEditChange = null!;

        /// <summary>
        /// Sends only the race's local ID, so handlers can ignore edits to races they are not
        /// showing.
        /// </summary>
        public static void OnRaceEditChange(long raceLID)
        {
            var raceEditChangeArguments = new RaceEditChangeArguments();
            raceEditChangeArguments.RaceLID = raceLID;

            if (RaceEditChange != null)
            {
                RaceEditChange(null, raceEditChangeArguments);
            }
        }

        public static event EventHandler RoundRaceAddRemoveChange = null!;

        public static void OnRoundRaceAddRemoveChange()
        {
            if (RoundRaceAddRemoveChange != null)
            {
                RoundRaceAddRemoveChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler ForceRaceChange = null!;

        /// <summary>
        /// Asks subscribers to switch to the given round and race. The ChangeInSameThread flag is
        /// passed through for handlers to choose how they switch. Unlike OnRaceChange, this is not
        /// forwarded to child workstations.
        /// </summary>
        public static void OnForceRaceChange(long roundLID, long raceLID, bool changeInSameThread)
        {
            var raceChangeArguments = new RaceChangeArguments();
            raceChangeArguments.RoundLID = roundLID;
            raceChangeArguments.RaceLID = raceLID;
            raceChangeArguments.ChangeInSameThread = changeInSameThread;

            if (ForceRaceChange != null)
            {
                ForceRaceChange(null, raceChangeArguments);
            }
        }

        public static event EventHandler RaceChange = null!;

        /// <summary>
        /// Forwards the current selection to child workstations before notifying local subscribers.
        /// It sends the OrderNumber values of the selected round and race rather than their LIDs,
        /// and it skips forwarding when either selection is null.
        /// </summary>
        public static void OnRaceChange()
        {
            if (SelectedRound != null && SelectedRace != null)
            {
                ServiceHelper.SendChildForceRaceChangeRequest(SelectedRound.OrderNumber, SelectedRace.OrderNumber);
            }

            if (RaceChange != null)
            {
                RaceChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler RaceFinishedLoading = null!;

        /// <summary>
        /// The early return is equivalent to the null checks used by the other raisers.
        /// </summary>
        public static void OnRaceFinishedLoading()
        {
            if (RaceFinishedLoading == null)
            {
                return;
            }

            RaceFinishedLoading(null, EventArgs.Empty);
        }

        #endregion

        #region Race Timer

        public static event EventHandler ForceRaceStart = null!;

        /// <summary>
        /// Not forwarded to child workstations, unlike OnRaceStart.
        /// </summary>
        public static void OnForceRaceStart()
        {
            if (ForceRaceStart == null)
            {
                return;
            }

            ForceRaceStart(null, EventArgs.Empty);
        }

        public static event EventHandler RaceStart = null!;

        /// <summary>
        /// Forwards the start time, in microseconds UTC, to child workstations even when there are
        /// no local subscribers. Local handlers receive EventArgs.Empty, so the timestamp reaches
        /// only the children through this method.
        /// </summary>
        public static void OnRaceStart(long startMicrosecondsUTC)
        {
            ServiceHelper.SendChildForceRaceStartRequest(startMicrosecondsUTC);

            if (RaceStart == null)
            {
                return;
            }

            RaceStart(null, EventArgs.Empty);
        }

        public static event EventHandler RaceFalseStart = null!;

        /// <summary>
        /// As with the race start, children are told first, and local subscribers are raised only
        /// if any are attached.
        /// </summary>
        public static void OnRaceFalseStart()
        {
            ServiceHelper.SendChildForceRaceFalseStartRequest();

            if (RaceFalseStart == null)
            {
                return;
            }

            RaceFalseStart(null, EventArgs.Empty);
        }

        public static event EventHandler ForceRaceFinish = null!;

        /// <summary>
        /// Raised locally only; no child request is sent, unlike the start and false-start raisers.
        /// </summary>
        public static void OnForceRaceFinish()
        {
            if (ForceRaceFinish == null)
            {
                return;
            }

            ForceRaceFinish(null, EventArgs.Empty);
        }

        public static event EventHandler RaceFinish = null!;

        /// <summary>
        /// Raised locally only, with no data and no forwarding to children.
        /// </summary>
        public static void OnRaceFinish()
        {
            if (RaceFinish == null)
            {
                return;
            }

            RaceFinish(null, EventArgs.Empty);
        }

        #endregion

        #region Timing

        #region Decoder Timing

        #region Flag

        public static event EventHandler FlagTypeChange = null!;

        /// <summary>
        /// Swaps _flagType before raising so that the arguments carry the transition. For example,
        /// going from flag A to flag B gives PriorFlagType A and FlagType B. The stored value
        /// changes even when there are no subscribers, and repeating the same flag gives
        /// PriorFlagType equal to FlagType. IsAddingTimelineRecord is only passed through for
        /// handlers.
        /// </summary>
        public static void OnFlagTypeChange(FlagType flagType, long microsecondsUTC, bool isAddingTimelineRecord)
        {
            var previousFlagType = _flagType;
            _flagType = flagType;

            var flagTypeChangeArguments = new FlagTypeChangeArguments
            {
                PriorFlagType = previousFlagType,
                FlagType = flagType,
                MicrosecondsUTC = microsecondsUTC,
                IsAddingTimelineRecord = isAddingTimelineRecord
            };

            if (FlagTypeChange != null)
            {
                FlagTypeChange(null, flagTypeChangeArguments);
            }
        }

        #endregion

        #region Light

        public static event EventHandler LightTypeChange = null!;

        /// <summary>
        /// _lightType is a single value shared by all lanes, so PriorLightType is the last light
        /// set on any lane. For example, if lane 1 is set to A and then lane 2 to B, lane 2's
        /// change reports a prior value of A. LaneNumber and IsAdd are only passed through.
        /// </summary>
        public static void OnLightTypeChange(LightType lightType, long laneNumber, long microsecondsUTC, bool isAdd)
        {
            var previousLightType = _lightType;
            _lightType = lightType;

            var lightTypeChangeArguments = new LightTypeChangeArguments
            {
                PriorLightType = previousLightType,
                LightType = lightType,
                LaneNumber = laneNumber,
                MicrosecondsUTC = microsecondsUTC,
                IsAdd = isAdd
            };

            if (LightTypeChange != null)
            {
                LightTypeChange(null, lightTypeChangeArguments);
            }
        }

        #endregion

        #endregion

        public static event EventHandler RaceRunningChange = null!;

        public static void OnRaceRunningChange(bool isOn)
        {
            // Stored first so that any handler reading the race-running state during
            // RaceRunningChange sees the new value. EnforceForceClose also uses this state to
            // defer closing.
            _isRaceRunning = isOn;

            // When a race starts, Cloud syncing pauses unless IsSyncingDuringRacing is set.
            // CalneVo always pauses. Both resume when the race stops.
            if (isOn)
            {
                // IsSyncingDuringRacing is read only at race start; changing it mid-race has no
                // effect until the next start.
                if (!IsSyncingDuringRacing)
                {
                    CloudWorker.IsOffForRacing = true;
                }

                CalneVoWorker.IsOffForRacing = true;
            }
            else
            {
                // Cleared on every stop regardless of IsSyncingDuringRacing, so stopping never
                // leaves either worker paused.
                CloudWorker.IsOffForRacing = false;
                CalneVoWorker.IsOffForRacing = false;
            }

            if (RaceRunningChange != null)
            {
                RaceRunningChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler RaceAllDriversFinished = null!;

        /// <summary>
        /// Plain notification; it neither changes _isRaceRunning nor finishes the race itself.
        /// </summary>
        public static void OnRaceAllDriversFinished()
        {
            if (RaceAllDriversFinished != null)
            {
                RaceAllDriversFinished(null, EventArgs.Empty);
            }
        }

        public static event EventHandler RaceTimerExpired = null!;

        /// <summary>
        /// Plain notification; whether an expired timer ends the race is decided by its
        /// subscribers.
        /// </summary>
        public static void OnRaceTimerExpired()
        {
            if (RaceTimerExpired != null)
            {
                RaceTimerExpired(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Decoder Settings

        public static event EventHandler DecoderConfigurationChange = null!;

        /// <summary>
        /// This raiser and the sector and segment raisers below carry no data. The reloaded
        /// _trackDecoderSectors and _trackDecoderSegments bags are filled elsewhere in the class.
        /// </summary>
        public static void OnDecoderConfigurationChange()
        {
            if (DecoderConfigurationChange != null)
            {
                DecoderConfigurationChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler DecoderSectorsChange = null!;

        public static void OnDecoderSectorsChange()
        {
            if (DecoderSectorsChange != null)
            {
                DecoderSectorsChange(null, EventArgs.Empty);
            }
        }

        public static event EventHandler DecoderSegmentsChange = null!;

        public static void OnDecoderSegmentsChange()
        {
            if (DecoderSegmentsChange != null)
            {
                DecoderSegmentsChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region EventSeries

        public static event EventHandler SeriesEventsChange = null!;

        public static void OnSeriesEventsChange()
        {
            if (SeriesEventsChange != null)
            {
                SeriesEventsChange(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces _dataManager with a new DataManager for the given directory and database file;
        /// any previous instance is simply dropped.
        /// </summary>
        private static void ConfigureDatabaseConnection(string directoryName, string databaseFileName)
        {
            _dataManager = new DataManager(directoryName, databaseFileName);
        }

        /// <summary>
        /// Resets the window chrome flags, then loads the account, the workstation and every
        /// settings record, using `!` on each because the lookups are expected to return a row. The
        /// track decoder bags start empty, and transponder rentals are loaded up front. The login
        /// type then decides whether to restore the last track, event, round and race or to clear
        /// them. The method ends by dropping saved printers that are no longer installed.
        /// </summary>
        private static void LoadTorteRexSettings(long accountID, long workstationID, LoginLoadType loginLoadType)
        {
            _isFullScreen = false;
            _showTitleMenus = true;
            _showTopMenus = true;

            _account = DataManager.GetAccount(accountID)!;
            _workStation = DataManager.GetWorkstation(workstationID)!;
            _announcerSetting = DataManager.GetAnnouncerSetting()!;
            _archiveSetting = DataManager.GetArchiveSetting()!;
            _broadcastSetting = DataManager.GetBroadcastSetting()!;
            _dataSetting = DataManager.GetDataSetting()!;
            _deviceCenterSetting = DataManager.GetDeviceCenterSetting()!;
            _alvedorBroadcastSetting = DataManager.GetAlvedorBroadcastSetting()!;
            _flagSetting = DataManager.GetFlagSetting()!;
            _flagtronicsSetting = DataManager.GetFlagtronicsSetting()!;
            _generalSetting = DataManager.GetGeneralSetting()!;
            _lightSetting = DataManager.GetLightSetting()!;
            _calneVoSetting = DataManager.GetCalneVoSetting()!;
            _printerSetting = DataManager.GetPrinterSetting()!;
            _reportSetting = DataManager.GetReportSetting()!;
            _smsSetting = DataManager.GetSMSSetting()!;
            _soundSetting = DataManager.GetSoundSetting()!;
            _timingColorSetting = DataManager.GetTimingColorSetting()!;
            _timingColumnSetting = DataManager.GetTimingColumnSetting()!;
            _x2Setting = DataManager.GetX2Setting()!;
            
            // Empty by default. They are refilled below only when the last track is restored, so
            // other login types leave no decoder filters, sectors or segments loaded.
            _trackDecoderPassingFilters = new ConcurrentBag<TrackDecoderPassingFilter>();
            _trackDecoderSectors = new ConcurrentBag<TrackDecoderSector>();
            _trackDecoderSegments = new ConcurrentBag<TrackDecoderSegment>();

            _transponderRentals = new ConcurrentBag<TransponderRental>(DataManager.GetTransponderRentals());

            switch (loginLoadType)
            {
                case LoginLoadType.LoadLastRace:

                    if (_generalSetting.LastTrackLID != null)
                    {
                        _selectedTrack = DataManager.GetTrack((long)_generalSetting.LastTrackLID);
                        // If GetTrack returns null, the lookups fall back to LID 0 instead of
                        // throwing. The three bags are rebuilt from the track's stored records.
                        _trackDecoderPassingFilters = new ConcurrentBag<TrackDecoderPassingFilter>(DataManager.GetTrackDecoderPassingFiltersByTrackLID(SelectedTrack?.LID ?? 0));
                        _trackDecoderSectors = new ConcurrentBag<TrackDecoderSector>(DataManager.GetTrackDecoderSectorsByTrackLID(SelectedTrack?.LID ?? 0));
                        _trackDecoderSegments = new ConcurrentBag<TrackDecoderSegment>(DataManager.GetTrackDecoderSegmentsByTrackLID(SelectedTrack?.LID ?? 0));
                    }

                    if (_generalSetting.LastEventLID != null)
                    {
                        _selectedEvent = DataManager.GetEvent((long)_generalSetting.LastEventLID);
                        RefreshSelectedEventSeries();
                    }

                    // The event is kept only if it has not ended or this workstation is a child.
                    // EndDateTime is compared with DateTime.Today, which is midnight, so an event
                    // ending at any time today still qualifies, while one ending yesterday at
                    // 23:59 does not.
                    if (_selectedEvent != null && (_selectedEvent.EndDateTime >= DateTime.Today || _isChild))
                    {
                        if (_generalSetting.LastRoundLID != null)
                        {
                            _selectedRound = DataManager.GetRound((long)_generalSetting.LastRoundLID);
                        }

                        if (_generalSetting.LastRaceLID != null)
                        {
                            // The race class is derived from the restored race's RaceClassLID, so
                            // it stays null when the race lookup finds nothing.
                            _selectedRace = DataManager.GetRace((long)_generalSetting.LastRaceLID);

                            if (_selectedRace != null)
                            {
                                _selectedRaceClass = DataManager.GetRaceClass(_selectedRace.RaceClassLID);
                            }
                        }

                        // Returning here keeps the restored event, round and race. It also skips
                        // the reset and the printer check below, so saved printers are not
                        // validated on this path.
                        return;
                    }
                    else
                    {
                        // An ended event falls through to the reset after the switch, which clears
                        // the selection and refreshes the event series again.
                        RefreshSelectedEventSeries();
                    }

                    break;
                case LoginLoadType.LoadNothing:

                    // Clearing the stored IDs and saving them means a later LoadLastRace login has
                    // nothing to restore.
                    _generalSetting.LastTrackLID = null;
                    _generalSetting.LastEventLID = null;
                    _generalSetting.LastRoundLID = null;
                    _generalSetting.LastRaceLID = null;
                    DataManager.UpdateGeneralSetting(_generalSetting);

                    break;
            }

            // Reached on every path except the early return above. It clears the selected event,
            // round and race, while _selectedTrack keeps whatever value it already had.
            _selectedEvent = null;

            RefreshSelectedEventSeries();

            _selectedRound = null;
            _selectedRace = null;

            var installedPrinters = new List<string>();
            try
            {
                // PrinterSettings.InstalledPrinters is only supported on Windows, so on other
                // platforms the list stays empty.
                if (OperatingSystem.IsWindows())
                {
                    foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                    {
                        installedPrinters.Add(printer);
                    }
                }
            }
            catch
            {
                // After this error the list is empty, so both checks below clear the saved primary
                // and secondary printers.
                ShowErrorMessage("Printer Listing Error", "TorteRex was unable to get a list of printers.  Make sure the Print Spooler service is running in Windows.  Contact TorteRex support for further assistance.");
            }

            // A printer name absent from the installed list is cleared and saved. For example,
            // with printers A and B installed and a saved primary of C, PrimaryPrinter becomes
            // null. A setting that is already null never matches a name, so it is written again as
            // null.
            if (!installedPrinters.Where(x => x == _printerSetting.PrimaryPrinter).Any())
            {
                _printerSetting.PrimaryPrinter = null;
                DataManager.UpdatePrinterSetting(_printerSetting);
            }

            // Checked independently of the primary printer, so either setting can be cleared on
            // its own and each clear is saved separately.
            if (!installedPrinters.Where(x => x == _printerSetting.SecondaryPrinter).Any())
            {
                _printerSetting.SecondaryPrinter = null;
                DataManager.UpdatePrinterSetting(_printerSetting);
            }
        }

        /// <summary>
        /// Called from each heartbeat. It does nothing until _isForceCloseTriggered is set, and it
        /// waits while a race is running, leaving the flag set so a later heartbeat after the race
        /// can retry. Once it proceeds, it stops practice, shows the optional message and raises
        /// the closing request.
        /// </summary>
        private static void EnforceForceClose()
        {
            if (!_isForceCloseTriggered)
            {
                return;
            }

            if (IsRaceRunning)
            {
                return;
            }

            // Cleared before any of the closing steps so that later heartbeats cannot run them a
            // second time.
            _isForceCloseTriggered = false;

            if (IsPracticeRunning)
            {
                PracticeViewModel.IsPracticeRunning = false;
            }

            // A null, empty or whitespace message closes without showing anything.
            if (!string.IsNullOrWhiteSpace(_forceCloseMessage))
            {
                ShowInformationMessage("Force Close", _forceCloseMessage);
            }

            // OnClosingRequest runs on the dispatcher thread, and the heartbeat waits for it to
            // return.
            App.Dispatcher.Invoke(new Action(delegate ()
            {
                OnClosingRequest();
            }));
        }
        #endregion
    }
    #endregion
}
