/*
 * Resets the race view model to an empty, no-race state, attaches and detaches its handlers on the
 * shared global event sources, and loads the settings shown on the first screen. Initialize clears
 * collections, disables every race-control command and picks the starting view from the software
 * edition and plan type. ConnectEvents and DisconnectEvents are mirror images with identical
 * guards, so a handler added by one is removed by the other only while IsChild and the
 * null-checked workers stay the same between the two calls. LoadInitialScreen then replaces the
 * default race and camera settings with stored ones and builds the camera-switch view models.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using TorteRex.Decoder.FlagtronicsTrackDirector;
using TorteRex.Decoder.MYLAPSX2LinkServer;
using TorteRex.Decoder.MYLAPSX2Server;
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.DeviceCenter.RaceLight.Module;
using TorteRex.DeviceCenter.RIDE.Module;
using TorteRex.DeviceCenter.RMonitor.Module;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.DeviceCenter.LorreFen.Module;
using TorteRex.DeviceCenter.Web.Module;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Initialize
        /// <summary>
        /// Puts every field and flag into its "no race loaded" state. The only inputs read are the
        /// global time-table worker, the software edition and the plan type, so calling it again
        /// gives the same layout apart from the two timestamps taken from the current UTC clock.
        /// </summary>
        private void Initialize()
        {
            // Caches the same global worker whose TimerSyncChange event is subscribed in
            // ConnectEvents.
            TimeTableWorker = ScoringEngineGlobal.TimeTableWorker;

            IsTimeUntilStartVisible = false;

            // Resets the shared flag state to Unknown, stamped with the current UTC time in
            // microseconds, before any race is loaded.
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.Unknown, TimeHelper.MicrosecondsUTCNow, false);

            // The caution bindings are refreshed because the flag state was just reset.
            NotifyPropertyChanged(nameof(IsInCaution));

            // This property is named by a string literal rather than nameof, so renaming
            // TotalCautionMicroseconds will not be caught by the compiler and the binding would
            // silently stop updating.
            NotifyPropertyChanged("TotalCautionMicroseconds");

            // These are backing-field assignments, so no property-change notification is raised
            // for any of these collections here.
            _raceTimelineRecordLiveViewModels = [];
            _raceTimeRemaining = TimeSpan.Zero;
            _lastRaceTimeRemaining = TimeSpan.Zero;
            _lapsLeft = 0;
            _rounds = [];
            _raceSelectionRaceViewModels = [];
            _raceBrowserRaceBrowserRaceViewModels = [];

            _filteredRaceTimelineRecordLiveViewModels = [];

            // A fresh default class setting is always present, while the main setting is left
            // null, so code reading _eventRaceClassMainSetting must handle null until one is
            // loaded.
            _eventRaceClassSetting = new EventRaceClassSetting();

            _eventRaceClassMainSetting = null;

            _raceSplitSettingLiveViewModels = [];

            // Placeholder defaults only; LoadRaceSettings later replaces both with the stored
            // settings.
            _raceSetting = new RaceSetting();
            _raceCameraSetting = new RaceCameraSetting();
            _raceCameraSwitchSettingViewModels = [];

            _raceEntryLiveViewModels = [];
            _raceEntryLineupViewModels = [];

            _raceAnnouncementViewModels = [];
            ClearRaceAnnouncements();

            // Every race-control command below starts disabled, so nothing can be started,
            // false-started, finished or flagged until a race is loaded and the flags are turned
            // back on.
            IsStartEnabled = false;

            // Yellow is the default flag used when a race is started.
            StartRaceFlagType = FlagType.Yellow;

            IsStartQueuedStaggeredStartsEnabled = false;
            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;

            IsStartNextRaceEnabled = false;
            IsFalseStartNextRaceEnabled = false;

            IsCautionFlagsEnabled = false;

            IsLightsEnabled = false;

            IsSettingsFlyoutTabsEnabled = false;

            UpdateDragRaceResultVisibility();

            _refreshRoundsRacesOnceFinished = false;

            // All three start paths (start race, start next race, start queued staggered starts)
            // get a new object constructed with false.
            _decoderTimeReceivedForStartRaceEvent = new(false);
            _decoderTimeReceivedForStartNextRaceEvent = new(false);
            _decoderTimeReceivedForStartQueuedStaggeredStartsEvent = new(false);

            // The tripped markers are cleared so that forced-start, start-on-first-passing and
            // first-two-laps checks can fire again for the next race.
            _isForcedStartTripped = false;

            _isStartOnFirstPassingTripped = false;

            _isFirstTwoLapsBrokenCheckDone = false;

            // Cached driver and series-points data are emptied so nothing from a previous race
            // carries over.
            _lastDriverData = [];
            _lastSeriesPointsData = [];

            _isRaceCompleteButtonsVisible = false;

            // IsLiveRaceView and IsDragRaceView are exact opposites: Drag_Race or Speed_Run gives
            // false/true, and every other edition gives true/false, so exactly one of the two
            // views is active.
            IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != Model.Enums.SoftwareEdition.Drag_Race && ScoringEngineGlobal.SoftwareEdition != Model.Enums.SoftwareEdition.Speed_Run;
            // Both bump-up views start hidden regardless of edition.
            IsBumpUpsView = false;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.Drag_Race || ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.Speed_Run;

            // Every staging, sixty-foot, mid and speed-trap line for both lanes starts disabled
            // and disconnected; start and finish lines have only a connected flag here, and those
            // start false too.
            IsLeftLaneStagingLineEnabled = false;
            IsLeftLaneStagingLineConnected = false;
            IsLeftLaneStartLineConnected = false;
            IsLeftLaneSixtyFootLineEnabled = false;
            IsLeftLaneSixtyFootLineConnected = false;
            IsLeftLaneMidLineEnabled = false;
            IsLeftLaneMidLineConnected = false;
            IsLeftLaneSpeedTrapLineEnabled = false;
            IsLeftLaneSpeedTrapLineConnected = false;
            IsLeftLaneFinishLineConnected = false;

            IsRightLaneStagingLineEnabled = false;
            IsRightLaneStagingLineConnected = false;
            IsRightLaneStartLineConnected = false;
            IsRightLaneSixtyFootLineEnabled = false;
            IsRightLaneSixtyFootLineConnected = false;
            IsRightLaneMidLineEnabled = false;
            IsRightLaneMidLineConnected = false;
            IsRightLaneSpeedTrapLineEnabled = false;
            IsRightLaneSpeedTrapLineConnected = false;
            IsRightLaneFinishLineConnected = false;

            // Cleared together with the last callout identifier so the next remaining-time
            // comparison and callout start from zero.
            _lastRaceTimeRemaining = TimeSpan.Zero;
            _lastRaceLIDCallout = 0;
            // Seeded with the current time rather than 0, so any elapsed time measured from it
            // starts at initialization and not at the epoch.
            _lastTopDriversAnnouncedMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            _isAllDriversFinishedAnnounced = false;

            // The race state returns to NoRaceLoaded.
            _raceState = RaceState.NoRaceLoaded;

            _isDriversFlyoutVisible = false;

            _raceEntryFlyoutSortingType = RaceEntryFlyoutSortingType.DriverName;

            // Runs after the sorting type is set to DriverName.
            RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();

            // If race-class timing is not available for the plan, tab 1 is selected; otherwise tab
            // 0. For example, a plan without race-class timing opens on the second tab.
            _tabIndex = !PlanTypeHelper.IsRaceClassTimingAvailable() ? 1 : 0;

            _raceBrowserAnnounceType = RaceBrowserAnnounceType.Marshalls;

            _lapSplitType = LapSplitType.Laps;
            _lapSplitFilter = LapSplitFilter.IsValid;

            // The timeline, lap/split and estimated-position filters are reset to their widest
            // defaults: all splits, laps only where valid, the top 100 positions, and the round
            // filter hidden with All and a count of 1.
            _raceTimelineFilterType = RaceTimelineFilterType.AllSplits;

            _estimatedPositionTopCount = 100;

            _isEstimatedPositionRoundFilterVisible = false;
            _estimatedPostionRoundFilterType = EstimatedPostionRoundFilterType.All;
            _estimatedPostionRoundFilterRoundCount = 1;

            _raceDriverViewModels = [];

            // The manual adjustment editor starts with no field selected and both numeric inputs
            // at zero.
            _adjustmentFieldType = AdjustmentFieldType.Unknown;
            _adjustmentLongNumber = 0;
            _adjustmentDecimalNumber = 0;

            // The zoom is applied last, after every view flag above has been set.
            UpdateDisplayZoom();
        }
        #endregion Initialize

        #region ConnectEvents
        /// <summary>
        /// Subscribes this view model to the global, decoder, broadcast, client, service and
        /// device-center events. DecoderManager and TimeTableWorker are dereferenced without a null
        /// check, so both must exist before this runs. Each += adds another delegate, so calling
        /// this twice without DisconnectEvents in between makes every unconditional handler run
        /// twice per event.
        /// </summary>
        private void ConnectEvents()
        {
            // Decoder events cover passings (normal, resent and two out-of-order kinds), time,
            // CAN, GPS, photocell, light info and drag-race line, start-failure and finish
            // signals.
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived += DecoderManager_ResendPassingReceived;

            ScoringEngineGlobal.HeartbeatTimerElapsed += ScoringEngineGlobal_HeartbeatTimerElapsed;

            ScoringEngineGlobal.EventNumberColorChange += ScoringEngineGlobal_EventNumberColorChange;

            ScoringEngineGlobal.EventTimeTableChange += ScoringEngineGlobal_EventTimeTableChange;
            ScoringEngineGlobal.EventFrequenciesChange += ScoringEngineGlobal_EventFrequenciesChange;
            ScoringEngineGlobal.DriverRaceClassTransponderAdded += ScoringEngineGlobal_DriverRaceClassTransponderAdded;
            ScoringEngineGlobal.EventDriverRaceClassTransponderRentalAdded += ScoringEngineGlobal_EventDriverRaceClassTransponderRentalAdded;
            ScoringEngineGlobal.RefreshTranspondersEventFPVFrequencies += ScoringEngineGlobal_RefreshTranspondersEventFPVFrequencies;

            ScoringEngineGlobal.AfterEventChange += ScoringEngineGlobal_AfterEventChange;

            ScoringEngineGlobal.DecoderManager.DecoderChanged += DecoderManager_DecoderChanged;
            ScoringEngineGlobal.DecoderManager.StatusChanged += DecoderManager_StatusChanged;

            ScoringEngineGlobal.DecoderManager.CANReceived += DecoderManager_CANReceived;
            ScoringEngineGlobal.DecoderManager.GPSReceived += DecoderManager_GPSReceived;
            ScoringEngineGlobal.DecoderManager.PassingReceived += DecoderManager_PassingReceived;
            ScoringEngineGlobal.DecoderManager.PassingOutOfOrderMicrosecondsUTCReceived += DecoderManager_PassingOutOfOrderMicrosecondsUTCReceived;
            ScoringEngineGlobal.DecoderManager.PassingOutOfOrderPassingNumberReceived += DecoderManager_PassingOutOfOrderPassingNumberReceived;
            ScoringEngineGlobal.DecoderManager.TimeReceived += DecoderManager_TimeReceived;
            ScoringEngineGlobal.DecoderManager.DragRaceLineStatusChanged += DecoderManager_DragRaceLineStatusChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceStartFailure += DecoderManager_DragRaceStartFailure;
            ScoringEngineGlobal.DecoderManager.DragRaceFinished += DecoderManager_DragRaceFinished;
            ScoringEngineGlobal.DecoderManager.LightInfoReceived += DecoderManager_LightInfoReceived;
            ScoringEngineGlobal.DecoderManager.PhotocellReceived += DecoderManager_PhotocellReceived;

            // The MYLAPS X2 server status is only watched when that server object exists.
            if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server != null)
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.StatusChanged += DecoderManager_MYLAPSX2Server_StatusChanged;

            ScoringEngineGlobal.KeyPressed += ScoringEngineGlobal_KeyPressed;

            ScoringEngineGlobal.EventRaceClassSettingChange += ScoringEngineGlobal_EventRaceClassSettingChange;
            ScoringEngineGlobal.EventRaceClassMainSettingChange += ScoringEngineGlobal_EventRaceClassMainSettingChange;

            ScoringEngineGlobal.RaceEditChange += ScoringEngineGlobal_RaceEditChange;

            ScoringEngineGlobal.RoundRaceAddRemoveChange += ScoringEngineGlobal_RoundRaceAddRemoveChange;

            ScoringEngineGlobal.SettingsChange += ScoringEngineGlobal_SettingsChange;
            ScoringEngineGlobal.TimingColumnSettingsChange += ScoringEngineGlobal_TimingColumnSettingsChange;
            ScoringEngineGlobal.TimingColorSettingsChange += ScoringEngineGlobal_TimingColorSettingsChange;

            ScoringEngineGlobal.PracticeRunningChange += ScoringEngineGlobal_PracticeRunningChange;

            // Force events let another component change, start or finish the race held by this
            // view model.
            ScoringEngineGlobal.ForceRaceChange += ScoringEngineGlobal_ForceRaceChange;
            ScoringEngineGlobal.ForceRaceStart += ScoringEngineGlobal_ForceRaceStart;
            ScoringEngineGlobal.ForceRaceFinish += ScoringEngineGlobal_ForceRaceFinish;

            ScoringEngineGlobal.FlagTypeChange += ScoringEngineGlobal_FlagTypeChange;

            ScoringEngineGlobal.LightTypeChange += ScoringEngineGlobal_LightTypeChange;

            ScoringEngineGlobal.TimeTableWorker.TimerSyncChange += TimeTableWorker_TimerSyncChange;

            ScoringEngineGlobal.DisplayZoomChanged += ScoringEngineGlobal_DisplayZoomChanged;

            ScoringEngineGlobal.DecoderConfigurationChange += ScoringEngineGlobal_DecoderConfigurationChange;

            ScoringEngineGlobal.DecoderSectorsChange += ScoringEngineGlobal_DecoderSectorsChange;
            ScoringEngineGlobal.DecoderSegmentsChange += ScoringEngineGlobal_DecoderSegmentsChange;

            ScoringEngineGlobal.SeriesEventsChange += ScoringEngineGlobal_SeriesEventsChange;

            // The broadcast worker is optional; its status is only tracked when it exists.
            if (ScoringEngineGlobal.BroadcastWorker != null)
                ScoringEngineGlobal.BroadcastWorker.StatusChanged += BroadcastWorker_StatusChanged;

            #region ClientWorker
            // A child instance takes 14 forced requests from its client worker, covering flags,
            // race change, start, false start, finish, next-race start and false start,
            // transponder assignment and removal, queued staggered starts and bump-ups. A
            // non-child never subscribes to these.
            if (ScoringEngineGlobal.IsChild && ScoringEngineGlobal.ClientWorker != null)
            {
                ScoringEngineGlobal.ClientWorker.ChildForceFlagAddRequest += ClientWorker_ChildForceFlagAddRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFlagChangeRequest += ClientWorker_ChildForceFlagChangeRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFlagRemoveRequest += ClientWorker_ChildForceFlagRemoveRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceChangeRequest += ClientWorker_ChildForceRaceChangeRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceStartRequest += ClientWorker_ChildForceRaceStartRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceFalseStartRequest += ClientWorker_ChildForceRaceFalseStartRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceFinishRequest += ClientWorker_ChildForceRaceFinishRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceStartNextRaceRequest += ClientWorker_ChildForceStartNextRaceRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFalseStartNextRaceRequest += ClientWorker_ChildForceFalseStartNextRaceRequest;

                ScoringEngineGlobal.ClientWorker.ChildSetTransponderToLiveRaceEntryRequest += ClientWorker_ChildSetTransponderToLiveRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildStartQueuedStaggeredStartsRequest += ClientWorker_ChildStartQueuedStaggeredStartsRequest;

                ScoringEngineGlobal.ClientWorker.ChildRemoveTransponderFromLiveRaceEntryRequest += ClientWorker_ChildRemoveTransponderFromLiveRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildSetBumpUpToRaceEntryRequest += ClientWorker_ChildSetBumpUpToRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceBumpUpFinishRequest += ClientWorker_ChildForceBumpUpFinishRequest;
            }
            #endregion ClientWorker

            #region ServerWorker
            // Only a non-child instance answers service requests. The null-conditional check skips
            // all 8 subscriptions when either DeviceCenterManager or its ServiceModule is null.
            if (!ScoringEngineGlobal.IsChild)
            {
                if (ScoringEngineGlobal.DeviceCenterManager?.ServiceModule != null)
                {
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.FalseStartRaceRequest += ServerWorker_FalseStartRaceRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.FinishRaceRequest += ServerWorker_FinishRaceRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveEstimatedPositionRequest += ServerWorker_LiveEstimatedPositionRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceEntryRequest += ServerWorker_LiveRaceEntryRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceStateRequest += ServerWorker_LiveRaceStateRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceTimeSyncRequest += ServerWorker_LiveRaceTimeSyncRequest;

                    // This handler uses the ServiceModule_ prefix while its neighbours use
                    // ServerWorker_, so search for both when tracing service requests.
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.ManualPassingRequest += ServiceModule_ManualPassingRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.StartRaceRequest += ServerWorker_StartRaceRequest;
                }
            }
            #endregion ServerWorker

            #region DeviceCenterManager
            // The refresh request is subscribed whether or not the instance is a child, as long as
            // a device-center manager exists.
            if (ScoringEngineGlobal.DeviceCenterManager != null)
            {
                ScoringEngineGlobal.DeviceCenterManager.RefreshRequested += DeviceCenterManager_RefreshRequested;
            }
            #endregion DeviceCenterManager
        }
        #endregion ConnectEvents

        #region DisconnectEvents
        /// <summary>
        /// Removes exactly the handlers ConnectEvents adds, using the same guards. Each guard is
        /// checked again at this call, so if IsChild, ClientWorker, BroadcastWorker, the X2 server
        /// or the service module changed since connecting, the matching handlers stay attached.
        /// Removing a handler that was never added does nothing.
        /// </summary>
        private void DisconnectEvents()
        {
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived -= DecoderManager_ResendPassingReceived;

            ScoringEngineGlobal.HeartbeatTimerElapsed -= ScoringEngineGlobal_HeartbeatTimerElapsed;

            ScoringEngineGlobal.EventNumberColorChange -= ScoringEngineGlobal_EventNumberColorChange;

            ScoringEngineGlobal.EventTimeTableChange -= ScoringEngineGlobal_EventTimeTableChange;
            ScoringEngineGlobal.EventFrequenciesChange -= ScoringEngineGlobal_EventFrequenciesChange;
            ScoringEngineGlobal.DriverRaceClassTransponderAdded -= ScoringEngineGlobal_DriverRaceClassTransponderAdded;
            ScoringEngineGlobal.EventDriverRaceClassTransponderRentalAdded -= ScoringEngineGlobal_EventDriverRaceClassTransponderRentalAdded;
            ScoringEngineGlobal.RefreshTranspondersEventFPVFrequencies -= ScoringEngineGlobal_RefreshTranspondersEventFPVFrequencies;

            ScoringEngineGlobal.AfterEventChange -= ScoringEngineGlobal_AfterEventChange;

            ScoringEngineGlobal.DecoderManager.DecoderChanged -= DecoderManager_DecoderChanged;
            ScoringEngineGlobal.DecoderManager.StatusChanged -= DecoderManager_StatusChanged;

            ScoringEngineGlobal.DecoderManager.CANReceived -= DecoderManager_CANReceived;
            ScoringEngineGlobal.DecoderManager.GPSReceived -= DecoderManager_GPSReceived;
            ScoringEngineGlobal.DecoderManager.PassingReceived -= DecoderManager_PassingReceived;
            ScoringEngineGlobal.DecoderManager.PassingOutOfOrderMicrosecondsUTCReceived -= DecoderManager_PassingOutOfOrderMicrosecondsUTCReceived;
            ScoringEngineGlobal.DecoderManager.PassingOutOfOrderPassingNumberReceived -= DecoderManager_PassingOutOfOrderPassingNumberReceived;
            ScoringEngineGlobal.DecoderManager.TimeReceived -= DecoderManager_TimeReceived;
            ScoringEngineGlobal.DecoderManager.DragRaceLineStatusChanged -= DecoderManager_DragRaceLineStatusChanged;
            ScoringEngineGlobal.DecoderManager.DragRaceStartFailure -= DecoderManager_DragRaceStartFailure;
            ScoringEngineGlobal.DecoderManager.DragRaceFinished -= DecoderManager_DragRaceFinished;
            ScoringEngineGlobal.DecoderManager.LightInfoReceived -= DecoderManager_LightInfoReceived;
            ScoringEngineGlobal.DecoderManager.PhotocellReceived -= DecoderManager_PhotocellReceived;

            // Without this null check, detaching from a missing X2 server would throw before the
            // remaining handlers are removed.
            if (ScoringEngineGlobal.DecoderManager.MYLAPSX2Server != null)
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server.StatusChanged -= DecoderManager_MYLAPSX2Server_StatusChanged;

            ScoringEngineGlobal.KeyPressed -= ScoringEngineGlobal_KeyPressed;

            ScoringEngineGlobal.EventRaceClassSettingChange -= ScoringEngineGlobal_EventRaceClassSettingChange;
            ScoringEngineGlobal.EventRaceClassMainSettingChange -= ScoringEngineGlobal_EventRaceClassMainSettingChange;

            ScoringEngineGlobal.RaceEditChange -= ScoringEngineGlobal_RaceEditChange;

            ScoringEngineGlobal.RoundRaceAddRemoveChange -= ScoringEngineGlobal_RoundRaceAddRemoveChange;

            ScoringEngineGlobal.SettingsChange -= ScoringEngineGlobal_SettingsChange;
            ScoringEngineGlobal.TimingColumnSettingsChange -= ScoringEngineGlobal_TimingColumnSettingsChange;
            ScoringEngineGlobal.TimingColorSettingsChange -= ScoringEngineGlobal_TimingColorSettingsChange;

            ScoringEngineGlobal.PracticeRunningChange -= ScoringEngineGlobal_PracticeRunningChange;

            ScoringEngineGlobal.ForceRaceChange -= ScoringEngineGlobal_ForceRaceChange;
            ScoringEngineGlobal.ForceRaceStart -= ScoringEngineGlobal_ForceRaceStart;
            ScoringEngineGlobal.ForceRaceFinish -= ScoringEngineGlobal_ForceRaceFinish;

            ScoringEngineGlobal.FlagTypeChange -= ScoringEngineGlobal_FlagTypeChange;

            ScoringEngineGlobal.LightTypeChange -= ScoringEngineGlobal_LightTypeChange;

            ScoringEngineGlobal.TimeTableWorker.TimerSyncChange -= TimeTableWorker_TimerSyncChange;

            ScoringEngineGlobal.DisplayZoomChanged -= ScoringEngineGlobal_DisplayZoomChanged;

            ScoringEngineGlobal.DecoderConfigurationChange -= ScoringEngineGlobal_DecoderConfigurationChange;

            ScoringEngineGlobal.DecoderSectorsChange -= ScoringEngineGlobal_DecoderSectorsChange;
            ScoringEngineGlobal.DecoderSegmentsChange -= ScoringEngineGlobal_DecoderSegmentsChange;

            ScoringEngineGlobal.SeriesEventsChange -= ScoringEngineGlobal_SeriesEventsChange;

            if (ScoringEngineGlobal.BroadcastWorker != null)
                ScoringEngineGlobal.BroadcastWorker.StatusChanged -= BroadcastWorker_StatusChanged;

            #region ClientWorker
            // Mirrors the 14 child-only subscriptions; the guard must match the one in
            // ConnectEvents for removal to happen.
            if (ScoringEngineGlobal.IsChild && ScoringEngineGlobal.ClientWorker != null)
            {
                ScoringEngineGlobal.ClientWorker.ChildForceFlagAddRequest -= ClientWorker_ChildForceFlagAddRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFlagChangeRequest -= ClientWorker_ChildForceFlagChangeRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFlagRemoveRequest -= ClientWorker_ChildForceFlagRemoveRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceChangeRequest -= ClientWorker_ChildForceRaceChangeRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceStartRequest -= ClientWorker_ChildForceRaceStartRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceFalseStartRequest -= ClientWorker_ChildForceRaceFalseStartRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceRaceFinishRequest -= ClientWorker_ChildForceRaceFinishRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceStartNextRaceRequest -= ClientWorker_ChildForceStartNextRaceRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceFalseStartNextRaceRequest -= ClientWorker_ChildForceFalseStartNextRaceRequest;

                ScoringEngineGlobal.ClientWorker.ChildSetTransponderToLiveRaceEntryRequest -= ClientWorker_ChildSetTransponderToLiveRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildStartQueuedStaggeredStartsRequest -= ClientWorker_ChildStartQueuedStaggeredStartsRequest;

                ScoringEngineGlobal.ClientWorker.ChildRemoveTransponderFromLiveRaceEntryRequest -= ClientWorker_ChildRemoveTransponderFromLiveRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildSetBumpUpToRaceEntryRequest -= ClientWorker_ChildSetBumpUpToRaceEntryRequest;

                ScoringEngineGlobal.ClientWorker.ChildForceBumpUpFinishRequest -= ClientWorker_ChildForceBumpUpFinishRequest;
            }
            #endregion ClientWorker

            #region ServerWorker
            // Mirrors the 8 service-module subscriptions for a non-child instance.
            if (!ScoringEngineGlobal.IsChild)
            {
                if (ScoringEngineGlobal.DeviceCenterManager?.ServiceModule != null)
                {
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.FalseStartRaceRequest -= ServerWorker_FalseStartRaceRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.FinishRaceRequest -= ServerWorker_FinishRaceRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveEstimatedPositionRequest -= ServerWorker_LiveEstimatedPositionRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceEntryRequest -= ServerWorker_LiveRaceEntryRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceStateRequest -= ServerWorker_LiveRaceStateRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.LiveRaceTimeSyncRequest -= ServerWorker_LiveRaceTimeSyncRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.ManualPassingRequest -= ServiceModule_ManualPassingRequest;

                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule.StartRaceRequest -= ServerWorker_StartRaceRequest;
                }
            }
            #endregion ServerWorker

            #region DeviceCenterManager
            // The device-center refresh handler is detached under the same null guard used when it
            // was attached.
            if (ScoringEngineGlobal.DeviceCenterManager != null)
            {
                ScoringEngineGlobal.DeviceCenterManager.RefreshRequested -= DeviceCenterManager_RefreshRequested;
            }
            #endregion DeviceCenterManager
        }
        #endregion DisconnectEvents

        #region LoadInitialScreen
        /// <summary>
        /// Shows the race area only when an event is selected. It then loads race, event, report
        /// and general settings in that order, and finally calls StartStopRaceBroadcasting.
        /// </summary>
        private void LoadInitialScreen()
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                RaceVisible = false;
            }
            else
            {
                RaceVisible = true;
            }

            // All four settings groups load even when no event is selected; only the race area's
            // visibility depends on SelectedEvent.
            LoadRaceSettings();
            LoadEventSettings();
            LoadReportSettings();
            LoadSettings();

            // Called last, after all four settings groups have been loaded.
            StartStopRaceBroadcasting();
        }

        /// <summary>
        /// Overwrites the default race and camera settings from Initialize with the stored ones.
        /// Each refresh step runs right after the setting it depends on has been replaced.
        /// </summary>
        private void LoadRaceSettings()
        {
            _raceSetting = ScoringEngineGlobal.DataManager.GetRaceSetting();

            // Runs immediately after _raceSetting is replaced, before the camera setting is read.
            RefreshRaceSettings();

            _raceCameraSetting = ScoringEngineGlobal.DataManager.GetRaceCameraSetting();

            // The field just loaded is passed in; if it is null the method returns early and the
            // switch list is left as it was.
            LoadRaceCameraSwitchSettings(_raceCameraSetting);

            // Column and margin refreshes come after both setting objects are in place.
            RefreshTimingColumnSettings();

            RefreshRaceEntryLiveLeftDetailMargins();
        }

        /// <summary>
        /// Adds one view model per stored camera switch for the given camera setting. Entries are
        /// appended; the collection is not cleared here. The two boolean arguments depend only on
        /// position: the first is true whenever another entry comes before it, and the second
        /// whenever one comes after it.
        /// </summary>
        private void LoadRaceCameraSwitchSettings(RaceCameraSetting raceCameraSetting)
        {
            if (raceCameraSetting == null)
                return;

            // With zero switch settings the loop does not run and nothing is added.
            var raceCameraSwitchSettings = ScoringEngineGlobal.DataManager.GetRaceCameraSwitchSettingsByRaceCameraSettingLID(raceCameraSetting.LID);

            for (int i = 0; i < raceCameraSwitchSettings.Count; i++)
            {
                // With 3 entries the flags are (false,true), (true,true), (true,false); with 2
                // entries they are (false,true), (true,false).
                if (i == 0)
                {
                    // A single entry has neighbours on neither side, so both flags are false.
                    if (raceCameraSwitchSettings.Count == 1)
                    {
                        RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSettings[i], false, false);
                        RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);
                    }
                    else
                    {
                        RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSettings[i], false, true);
                        RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);
                    }
                }
                else if (i == raceCameraSwitchSettings.Count - 1)
                {
                    RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSettings[i], true, false);
                    RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);
                }
                else
                {
                    RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSettings[i], true, true);
                    RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);
                }
            }
        }
        #endregion LoadInitialScreen        
    }
}
