/*
 * Drives the race screen's periodic heartbeat and reacts to changes in global event data. Each
 * heartbeat first starts a background task that announces time remaining and runs at most one JSON
 * clock update at a time. It then runs the main tick on the UI dispatcher: queued timing records,
 * throttled race recalculation, forced actions, race-state changes for time and lap races, spoken
 * top-driver announcements, per-entry ticks and broadcasts on several cadences. Flags for race
 * finish, closing and a tick already in progress make overlapping heartbeats return early. The
 * remaining handlers refresh entry colours, transponders, frequencies, the time table or the whole
 * screen when the matching global data changes.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine.Enums;
using System.Data.Common;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TorteRex.Decoder.Manager;
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.DeviceCenter.RMonitor.Module;
using TorteRex.Alvedor.Broadcasting.Enums;
using TorteRex.Alvedor.Broadcasting.Interfaces;
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Channels;
using System.Windows.Controls;
using System.ComponentModel;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region "GlobalManager Events"

        /// <summary>
        /// Guards only _isHeartbeatClockProcessing, so that the check-and-set of that flag and its
        /// reset are atomic between concurrent heartbeat tasks; the dispatcher-side flags are not
        /// taken under it.
        /// </summary>
        private readonly object _heartbeatClockProcessingLock = new object();

        /// <summary>
        /// The announcement and clock broadcast go to the thread pool before any early-return
        /// guard. They still run while a race finish is processing, while closing, or while a
        /// previous tick is still busy on the dispatcher.
        /// </summary>
        private void ScoringEngineGlobal_HeartbeatTimerElapsed(object? sender, EventArgs e)
        {
            // Use a separate thread to start a clock broadcast handler, so it won't lag on locks
            Task.Run(() =>
            {
                // Called by every heartbeat task, outside the lock, so it is not limited to one at
                // a time the way the clock update below is.
                AnnounceTimeRemaining();

                bool isClockUpdateStarted = false;
                // Test-and-set under the lock: when two heartbeats overlap, only the first sees
                // the flag clear and runs the clock update; the other skips it rather than
                // queueing behind it.
                lock (_heartbeatClockProcessingLock)
                {
                    if (!_isHeartbeatClockProcessing)
                    {
                        _isHeartbeatClockProcessing = true;
                        isClockUpdateStarted = true;
                    }
                }

                // Only the task that set the flag runs the update and later clears it, so a task
                // that skipped never resets another task's flag.
                if (isClockUpdateStarted)
                {
                    try
                    {
                        AlvedorBroadcastJSONClockUpdate();
                    }
                    finally
                    {
                        // Reset in finally, so a clock update that throws doesn't block later ones.
                        lock (_heartbeatClockProcessingLock)
                        {
                            _isHeartbeatClockProcessing = false;
                        }
                    }
                }
            });

            // These three guards are read on the heartbeat thread without a lock. A race finish in
            // progress, an earlier tick still running on the dispatcher, or the view model closing
            // each make this heartbeat skip the dispatcher work entirely; nothing is queued for
            // later.
            if (_isProcessingRaceFinish)
            {
                return;
            }

            if (_isHeartbeatProcessing)
            {
                return;
            }

            if (_isClosing)
            {
                return;
            }

            // Invoke is synchronous, so the heartbeat thread waits here until the tick finishes;
            // Background priority lets input and rendering run first. Everything below touches
            // UI-bound state and runs on the dispatcher.
            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                try
                {
                    // Set inside the dispatcher call and cleared in the finally block, so the
                    // guard above stays true for the whole tick, including the early return when
                    // no race is selected.
                    _isHeartbeatProcessing = true;

                    // Keyboard state is polled once per tick. Manual passing clicks are enabled
                    // only while F7 is held during Racing, the staggered-start wait or the
                    // post-timer wait; releasing F7, or any other state, turns them off on the
                    // next tick.
                    if (Keyboard.IsKeyDown(Key.F7))
                    {
                        if (_raceState == RaceState.Racing
                            || _raceState == RaceState.StaggeredStartAwaitingAllToPassLoop
                            || _raceState == RaceState.RaceTimerFinishedWaitingForDrivers
                           )
                        {
                            IsManualPassingClickingEnabled = true;
                        }
                        else
                        {
                            IsManualPassingClickingEnabled = false;
                        }
                    }
                    else
                    {
                        IsManualPassingClickingEnabled = false;
                    }

                    // The time table advances and queued timing records are processed before any
                    // recalculation or race-state check, so the checks below see this tick's
                    // passings.
                    ScoringEngineGlobal.TimeTableWorker?.Tick();
                    ProcessTimingRecordViewModelQueue();

                    // Out-of-order passings, by timestamp or by passing number, request a full
                    // recalculation, but the request is throttled. It fires only if no last
                    // recalculation time is recorded, or if the last one is older than the
                    // configured limit in milliseconds. Inside that window the flags stay set, so
                    // the request is deferred to a later tick rather than lost.
                    if (_isLiveRaceMicrosecondsUTCOutOfOrderTriggered
                            || _isLiveRacePassingNumberOutOfOrderTriggered
                        )
                    {
                        if (!_lastLiveRaceOutOfOrderRecalculateRaceDateTime.HasValue
                                || DateTime.Now.Subtract(_lastLiveRaceOutOfOrderRecalculateRaceDateTime.Value) > TimeSpan.FromMilliseconds(ScoringEngineGlobal.LiveRecalculationOutOfOrderTriggerLimitMilliseconds))
                        {
                            if (_isLiveRaceMicrosecondsUTCOutOfOrderTriggered)
                            {
                                Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Out of order MicrosecondsUTC passing record recalculation triggered"), "ErrorLog.txt");
                            }


                            if (_isLiveRacePassingNumberOutOfOrderTriggered)
                            {
                                Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Out of order PassingNumber passing record recalculation triggered"), "ErrorLog.txt");
                            }


                            // Only the request flag is set here; the recalculation itself runs in
                            // the next block within this same tick.
                            Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: ScoringEngineGlobal_HeartbeatTimerElapsed"), "WorkerLog.txt");
                            _isRecalculateRaceTriggered = true;

                            // Both flags are cleared together, so a timestamp trigger and a
                            // passing-number trigger in the same window produce one recalculation.
                            _isLiveRaceMicrosecondsUTCOutOfOrderTriggered = false;
                            _isLiveRacePassingNumberOutOfOrderTriggered = false;
                        }
                    }


                    // The flag is cleared before recalculating, so a request raised while
                    // RecalculateRace runs is handled on a later tick. The waiting and available
                    // notifications bracket the recalculation on the UI thread.
                    if (_isRecalculateRaceTriggered == true)
                    {
                        _isRecalculateRaceTriggered = false;

                        Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Starting"), "WorkerLog.txt");

                        ScoringEngineGlobal.OnWaitingRequest();
                        RecalculateRace();
                        ScoringEngineGlobal.OnAvailableRequest();

                        Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Complete"), "WorkerLog.txt");
                    }

                    // Forced actions run after any recalculation and before the no-race check, so
                    // they are processed even when no round or race is selected.
                    ProcessForcedActionItems();

                    // With no current round or selected race there is nothing to time. The tick
                    // ends here and skips entry ticks, live-data reconnection and all broadcasts;
                    // the finally block still runs on this return.
                    if (_currentRound == null || _currentRaceSelectionRaceViewModel == null)
                    {
                        _lastTickDateTime = DateTime.Now;
                        _isHeartbeatProcessing = false;
                        return;
                    }

                    // Race timing runs only while a race is running and not in bump-up selection,
                    // and only once the selected race has a start time. Until then, time, laps,
                    // state changes and announcements are not updated.
                    if (IsRaceRunning && _raceState != RaceState.BumpUpSelection)
                    {
                        // Read once, so that every check in this block uses the same start value.
                        long? startMicrosecondsUTC = _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC;

                        if (startMicrosecondsUTC.HasValue)
                        {
                            // ToArray snapshots the entries, so changes to the list during the
                            // loop do not break enumeration.
                            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                            {
                                raceEntryLiveViewModel.DetermineIfBroken();
                            }

                            CheckForAllDriversFinished();

                            // Remaining time is computed once per tick and cached in
                            // _raceTimeRemaining; the time-race check below compares against this
                            // cached value, and the bound properties are re-read through the
                            // change notifications.
                            _raceTimeRemaining = CalculateRaceTimeRemaining();
                            NotifyPropertyChanged(nameof(TimeElapsed));
                            NotifyPropertyChanged(nameof(TimeLeft));
                            NotifyPropertyChanged(nameof(TotalCautionMicroseconds));


                            // LapsLeft is raised only when the value changes. In a lap race that
                            // change also pushes clock data and a time sync at once, instead of
                            // waiting for the 15-second cycle at the end of the tick.
                            long lapsLeft = CalculateLapsLeft();
                            if (_lapsLeft != lapsLeft)
                            {
                                _lapsLeft = lapsLeft;

                                NotifyPropertyChanged(nameof(LapsLeft));

                                if (LengthType == LengthType.Laps)
                                {
                                    BroadcastClockData();
                                    DeviceCenterBroadcastLiveRaceTimeSync();
                                }
                            }


                            // A time race moves to RaceTimerFinishedWaitingForDrivers once
                            // remaining time reaches zero or below. The change only leaves Racing
                            // or the staggered-start wait, so the expiry event and end-of-race
                            // sound fire once and not on every later tick.
                            if (LengthType == LengthType.Time)
                            {
                                if (_raceTimeRemaining <= TimeSpan.Zero)
                                {
                                    if (_raceState == RaceState.StaggeredStartAwaitingAllToPassLoop
                                            || _raceState == RaceState.Racing)
                                    {
                                        _raceState = RaceState.RaceTimerFinishedWaitingForDrivers;

                                        ScoringEngineGlobal.OnRaceTimerExpired();
                                        if (ScoringEngineGlobal.RaceSoundsEndOfTheRace)
                                        {
                                            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsEndOfTheRace);
                                        }
                                        UpdateRaceState();
                                    }
                                }
                            }


                            // A lap race tracks laps left in both directions. If laps left is
                            // above zero while waiting, the race returns to Racing. At zero or
                            // below, Racing moves to waiting and fires the expiry event and sound
                            // once. Unlike the time race, this does not move out of the
                            // staggered-start state.
                            if (LengthType == LengthType.Laps)
                            {
                                if (_lapsLeft > 0)
                                {
                                    if (_raceState == RaceState.RaceTimerFinishedWaitingForDrivers)
                                    {
                                        _raceState = RaceState.Racing;
                                        UpdateRaceState();
                                    }
                                }
                                else
                                {
                                    if (_raceState == RaceState.Racing)
                                    {
                                        _raceState = RaceState.RaceTimerFinishedWaitingForDrivers;

                                        ScoringEngineGlobal.OnRaceTimerExpired();
                                        if (ScoringEngineGlobal.RaceSoundsEndOfTheRace)
                                        {
                                            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsEndOfTheRace);
                                        }
                                        UpdateRaceState();
                                    }
                                }
                            }


                            // Announcement spacing leaves out caution time, because the caution
                            // microseconds since the last announcement are subtracted from the raw
                            // gap. For example, a 90,000,000 microsecond gap with 30,000,000 of
                            // caution gives 60,000,000 / 1000 = 60,000 ms. With a 45-second
                            // interval setting, an announcement is then due.
                            long totalCautionMicroseconds = TimingEngineManager.CalculateTotalCautionMicroseconds(_lastTopDriversAnnouncedMicrosecondsUTC,_raceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToArray().ToList(), TimeHelper.MicrosecondsUTCNow);
                            TimeSpan announceIntervalDifference = TimeSpan.FromMilliseconds(((TimeHelper.MicrosecondsUTCNow - _lastTopDriversAnnouncedMicrosecondsUTC) - totalCautionMicroseconds) / 1000.0);

                            // Elapsed race time for the announcement subtracts total caution only
                            // while the clock is paused under caution; otherwise it is plain wall
                            // time since the race start.
                            TimeSpan raceClosedDifference = TimeSpan.Zero;

                            if (IsClockPausedUnderCaution)
                            {
                                raceClosedDifference = TimeSpan.FromMilliseconds(((TimeHelper.MicrosecondsUTCNow - (_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC!.Value)) - TotalCautionMicroseconds) / 1000.0);
                            }
                            else
                            {
                                raceClosedDifference = TimeSpan.FromMilliseconds(((TimeHelper.MicrosecondsUTCNow - (_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC!.Value))) / 1000.0);
                            }

                            // An announcement needs the feature enabled, more than 25 seconds of
                            // race time, the configured interval passed since the last one, at
                            // least one entry, and a Racing or staggered-start state.
                            if (ScoringEngineGlobal.IsRaceTopDriversAnnounced)
                            {
                                if (raceClosedDifference > TimeSpan.FromSeconds(25))
                                {
                                    if (announceIntervalDifference > TimeSpan.FromSeconds(ScoringEngineGlobal.RaceTopDriversAnnouncedIntervalSeconds))
                                    {
                                        if (_raceEntryLiveViewModels != null)
                                        {
                                            if (_raceEntryLiveViewModels.Count > 0)
                                            {
                                                if (_raceState == RaceState.StaggeredStartAwaitingAllToPassLoop
                                                        || _raceState == RaceState.Racing)
                                                {
                                                    // The timestamp is set before the text is built, so
                                                    // the next interval is measured from this moment.
                                                    _lastTopDriversAnnouncedMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

                                                    //"After ## minutes, the top 5 are {good driver}, {good driver}, {good driver}, {good driver} and {good driver}.
                                                    StringBuilder stringBuilder = new StringBuilder();
                                                    stringBuilder.Append("After ");

                                                    // Uses the TimeSpan Minutes and Seconds components;
                                                    // a part that is zero is left out, and a part above
                                                    // one gets a plural s. For 125 seconds this appends
                                                    // "2 minute", "s" and a comma, then "5 second" and
                                                    // "s".
                                                    if (raceClosedDifference.Minutes > 0)
                                                    {
                                                        stringBuilder.Append(raceClosedDifference.Minutes.ToString() + " minute");
                                                        if (raceClosedDifference.Minutes > 1)
                                                        {
                                                            stringBuilder.Append("s");
                                                        }

                                                        stringBuilder.Append(",");
                                                    }

                                                    if (raceClosedDifference.Seconds > 0)
                                                    {
                                                        stringBuilder.Append(raceClosedDifference.Seconds.ToString() + " second");
                                                        if (raceClosedDifference.Seconds > 1)
                                                        {
                                                            stringBuilder.Append("s");
                                                        }
                                                    }

                                                    stringBuilder.Append($", the top {DisplayHelper.DriverDisplay(false,true,false)} are ");

                                                    // Positions 1 through the configured count are
                                                    // looked up one at a time. A position with no entry
                                                    // is skipped silently, so fewer drivers than the
                                                    // count may be read out.
                                                    for (int i = 1; i <= ScoringEngineGlobal.RaceTopDriversAnnouncedCount; i++)
                                                    {
                                                        // Scans all entries for the position; if two entries
                                                        // share a position, the first in list order is used.
                                                        RaceEntryLiveViewModel? raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.Position == i).FirstOrDefault();

                                                        if (raceEntryLiveViewModel != null)
                                                        {
                                                            // The joining " and " goes in only for the entry at
                                                            // the last configured position; if that position has
                                                            // no entry, none is added.
                                                            if (i == ScoringEngineGlobal.RaceTopDriversAnnouncedCount)
                                                            {
                                                                stringBuilder.Append(" and ");
                                                            }

                                                            // Do 0 (Car) - With Car Number
                                                            // Do 1 (Driver) - With Phonetic Name
                                                            if (ScoringEngineGlobal.RaceTopDriversAnnouncedTypeID == 1)
                                                            {
                                                                stringBuilder.Append($"{raceEntryLiveViewModel.Driver.PhoneticName}, ");
                                                            }
                                                            else
                                                            {
                                                                string carNumber;
                                                                // With permanent car numbers the permanent number
                                                                // string is read; otherwise the per-race car number
                                                                // is converted to text.
                                                                if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
                                                                {
                                                                    carNumber = raceEntryLiveViewModel.PermanentNumber;
                                                                }
                                                                else
                                                                {
                                                                    carNumber = raceEntryLiveViewModel.CarNumber.ToString();
                                                                }

                                                                stringBuilder.Append($"{DisplayHelper.VehicleTypeDisplay(false, false)} {carNumber}, ");
                                                            }


                                                            if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithPace)
                                                            {
                                                                // Pace speaks the lap count the pace covers, then
                                                                // converts the float pace seconds into a TimeSpan
                                                                // for the spoken lap time.
                                                                stringBuilder.Append(" with a " + raceEntryLiveViewModel.SortPaceLaps + " lap " + TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((float)raceEntryLiveViewModel.SortPaceTotalTimeSeconds), false) + " pace");
                                                            }

                                                            if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapCount)
                                                            {
                                                                // Lap count is spoken only from one lap up: exactly
                                                                // 1 reads "with 1 lap", more reads the number with
                                                                // "laps", and zero or fewer adds nothing.
                                                                if (raceEntryLiveViewModel.SortLaps == 1)
                                                                {
                                                                    stringBuilder.Append(" with 1 lap");
                                                                }
                                                                else if (raceEntryLiveViewModel.SortLaps > 1)
                                                                {
                                                                    stringBuilder.Append(" with " + raceEntryLiveViewModel.SortLaps + " laps");
                                                                }
                                                            }


                                                            if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapsLeft)
                                                            {
                                                                // Laps left comes from the lap length in a lap race,
                                                                // or from the lap limit in a time race that has one;
                                                                // otherwise it stays 0 and nothing is said. For a
                                                                // 20-lap race, an entry on 18 laps gives "with 2
                                                                // laps left", one on 19 gives "with 1 lap left", and
                                                                // one on 20 or more gives nothing.
                                                                long lapsLeftToAnnounce = 0;
                                                                if (LengthType == LengthType.Laps)
                                                                {
                                                                    lapsLeftToAnnounce = LengthLaps - raceEntryLiveViewModel.SortLaps;
                                                                }
                                                                else if (LengthType == LengthType.Time)
                                                                {
                                                                    if (IsLapLimit)
                                                                    {
                                                                        lapsLeftToAnnounce = LapLimitCount - raceEntryLiveViewModel.SortLaps;
                                                                    }
                                                                }

                                                                if (lapsLeftToAnnounce > 1)
                                                                {
                                                                    stringBuilder.Append(" with " + lapsLeftToAnnounce + " laps left");
                                                                }
                                                                else if (lapsLeftToAnnounce == 1)
                                                                {
                                                                    stringBuilder.Append(" with 1 lap left");
                                                                }
                                                            }

                                                            stringBuilder.Append(", ");
                                                        }
                                                    }

                                                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(stringBuilder.ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // Entry ticks and the camera trigger check run on every tick whether or not a
                    // race is running, provided a round and race are selected.
                    if (RaceEntryLiveViewModels != null)
                    {
                        foreach (var raceEntryLiveViewModel in RaceEntryLiveViewModels.ToArray())
                        {
                            raceEntryLiveViewModel.Tick();
                        }

                        CheckCamerasSceneSwitchingTriggerFile(_raceEntryLiveViewModels);
                    }

                    // Unknown passings are ticked on every tick as well; unlike the entries above,
                    // this list is enumerated directly without a snapshot.
                    if (UnknownDecoderPassingRecordViewModels != null)
                    {
                        foreach (var unknownDecoderPassingRecordViewModel in UnknownDecoderPassingRecordViewModels)
                        {
                            unknownDecoderPassingRecordViewModel.Tick();
                        }
                    }

                    // Live-data reconnection is rate limited by
                    // HEARTBEAT_LIVE_DATA_RECONNECT_ATTEMPT_DELAY_SECONDS. The timestamp is set
                    // only when a start is actually attempted, so while nothing needs restarting
                    // the check is evaluated again on every tick. A worker that is not
                    // broadcasting is restarted only if its auto-start option is on and a race is
                    // running.
                    if (!_lastHeartbeatLiveDataReconnectAttempt.HasValue
                            || DateTime.Now.Subtract(_lastHeartbeatLiveDataReconnectAttempt.Value) > TimeSpan.FromSeconds(HEARTBEAT_LIVE_DATA_RECONNECT_ATTEMPT_DELAY_SECONDS))
                    {
                        if (ScoringEngineGlobal.BroadcastWorker.BroadcastStatus != Broadcasting.Objects.Enums.BroadcastStatus.Broadcasting)
                        {
                            if (ScoringEngineGlobal.BroadcastIsAutoStart && ScoringEngineGlobal.IsRaceRunning)
                            {
                                TorteRex.ScoringEngine.ViewModel.Helpers.LiveDataHelper.StartLiveData(false);
                                _lastHeartbeatLiveDataReconnectAttempt = DateTime.Now;
                            }
                        }

                        // The null-conditional makes a missing worker compare as not broadcasting,
                        // so with auto-start on, a live-data start is still attempted.
                        if (ScoringEngineGlobal.AlvedorBroadcastWorker?.AlvedorBroadcastStatus != AlvedorBroadcastStatus.Broadcasting)
                        {
                            if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart && ScoringEngineGlobal.IsRaceRunning)
                            {
                                TorteRex.ScoringEngine.ViewModel.Helpers.AlvedorLiveDataHelper.StartLiveData(false);
                                _lastHeartbeatLiveDataReconnectAttempt = DateTime.Now;
                            }
                        }
                    }

                    // Driver, estimated-position and series-points changes go out at most about
                    // once per second; outside a running race only estimated positions are sent.
                    // The timestamp is reset whichever branch ran.
                    if (DateTime.Now.Subtract(_broadcastLastSecondUpdateSent).TotalSeconds > 1)
                    {
                        if (IsRaceRunning && _raceState != RaceState.BumpUpSelection)
                        {
                            BroadcastDriverDataChanges();
                            BroadcastEstimatedPositionDataDriverChanges();
                            BroadcastSeriesPointsDataChanges();
                        }
                        else
                        {
                            BroadcastEstimatedPositionDataDriverChanges();
                        }

                        _broadcastLastSecondUpdateSent = DateTime.Now;
                    }

                    // The JSON update and the device-center updates run on every tick without
                    // throttling, after the per-second broadcasts.
                    AlvedorBroadcastJSONUpdate();

                    DeviceCenterRIDEUpdateRace();
                    DeviceCenterMultiLoopTimingModuleUpdateHeartbeatProperties();
                    DeviceCenterRMonitorModuleUpdateHeartbeatProperties();
                    DeviceCenterLorreFenUpdateRace();

                    // Clock data and the time sync go out every 15 seconds, with clock data only
                    // during a running race; lap races also send both whenever laps left changes.
                    if (DateTime.Now.Subtract(_broadcastLastDateTimeSent).TotalSeconds > 15)
                    { 
                        if (IsRaceRunning && _raceState != RaceState.BumpUpSelection)
                        {
                            BroadcastClockData();
                        }

                        DeviceCenterBroadcastLiveRaceTimeSync();

                        _broadcastLastDateTimeSent = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the tick is shown and logged. The finally block still
                    // clears the in-progress flag, so one failing tick does not stop later
                    // heartbeats.
                    ScoringEngineGlobal.ShowErrorMessage("Race Timer Error", ex.ToString());
                    Logger.LogAndSend("_raceTimer_Tick Error", ex.ToString(), "ErrorLog.txt");
                }
                finally
                {
                    // Records the tick end time and releases the guard on every path, including
                    // the early return and exceptions.
                    _lastTickDateTime = DateTime.Now;
                    _isHeartbeatProcessing = false;
                }
            }, DispatcherPriority.Background);
        }

        private void ScoringEngineGlobal_EventTimeTableChange(object? sender, EventArgs e)
        {
            // Takes the new global time table worker and hides the time-until-start display.
            TimeTableWorker = ScoringEngineGlobal.TimeTableWorker;
            IsTimeUntilStartVisible = false;
        }

        private void ScoringEngineGlobal_EventNumberColorChange(object sender, EventArgs e)
        {
            // A null or empty race browser list ends the handler before any lookup. Otherwise
            // colours are loaded once for the selected event and matched by car number to each
            // live entry and each browser entry; an entry with no match is passed null. All driver
            // data and race information are then rebroadcast.
            if (_raceBrowserRaceEntryViewModels == null)
            {
                return;
            }

            if (_raceBrowserRaceEntryViewModels.Count == 0)
            {
                return;
            }

            var eventNumberColors = ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(ScoringEngineGlobal.SelectedEvent.LID);

            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                EventNumberColor? eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntryLiveViewModel.CarNumber).FirstOrDefault();
                
                raceEntryLiveViewModel.RefreshEventNumberColor(eventNumberColor);
            }

            foreach (var raceBrowserRaceEntryViewModel in _raceBrowserRaceEntryViewModels)
            {
                EventNumberColor? eventNumberColor = eventNumberColors.Where(x => x.Number == raceBrowserRaceEntryViewModel.CarNumber).FirstOrDefault();
                raceBrowserRaceEntryViewModel.RefreshEventNumberColor(eventNumberColor);
            }

            BroadcastAllDriverData();
            DeviceCenterBroadcastAllRaceInformation();
        }

        private void ScoringEngineGlobal_EventFrequenciesChange(object? sender, EventArgs e)
        {
            // Each live entry reloads its frequency from the database; a snapshot is iterated so
            // the list can change meanwhile.
            foreach (var raceEntry in _raceEntryLiveViewModels.ToArray())
            {
                raceEntry.RefreshEventFPVFrequencyFromDatabase();
            }
        }

        private void ScoringEngineGlobal_DriverRaceClassTransponderAdded(object? sender, EventArgs e)
        {
            // The event arguments are cast to the transponder-added type, so other argument types
            // throw. The first live entry matching both driver LID and race class receives the
            // transponder; with no match the handler returns. The add runs synchronously on the UI
            // dispatcher.
            DriverRaceClassTransponderAddedArguments arguments = (DriverRaceClassTransponderAddedArguments)e;
            DriverRaceClassTransponder driverRaceClassTransponder = arguments.DriverRaceClassTransponder;


            RaceEntryLiveViewModel? raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.Driver?.LID == driverRaceClassTransponder.DriverLID
                                                                                                    && x.RaceClassLID == driverRaceClassTransponder.RaceClassLID
                                                                                            )
                                                                                        .FirstOrDefault();

            if (raceEntryLiveViewModel == null)
            {
                return;
            }

            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                raceEntryLiveViewModel.AddTransponderOrFPVFrequency(driverRaceClassTransponder.Type, driverRaceClassTransponder.TransponderNumber, driverRaceClassTransponder.CarID, null, false, null, null);
            });
        }

        private void ScoringEngineGlobal_EventDriverRaceClassTransponderRentalAdded(object sender, EventArgs e)
        {
            EventDriverRaceClassTransponderRentalAddedArguments arguments = (EventDriverRaceClassTransponderRentalAddedArguments)e;
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental = arguments.EventDriverRaceClassTransponderRental;

            // Rentals for an event other than the selected one are ignored, as are rentals for
            // drivers with no matching entry in the same race class.
            if (ScoringEngineGlobal.SelectedEvent?.LID != eventDriverRaceClassTransponderRental.EventLID)
            {
                return;
            }

            RaceEntryLiveViewModel? raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.Driver?.LID == eventDriverRaceClassTransponderRental.DriverLID
                                                                                                    && x.RaceClassLID == eventDriverRaceClassTransponderRental.RaceClassLID
                                                                                            )
                                                                                        .FirstOrDefault();

            if (raceEntryLiveViewModel == null)
            {
                return;
            }

            // The rental is added with car ID 0, the rental flag set, and the rental's colour and
            // number; unlike the transponder handler above, this call is not dispatched to the UI
            // thread.
            raceEntryLiveViewModel.AddTransponderOrFPVFrequency(eventDriverRaceClassTransponderRental.Type, eventDriverRaceClassTransponderRental.TransponderNumber, 0, null, true, eventDriverRaceClassTransponderRental.Color, eventDriverRaceClassTransponderRental.Number);
        }
                
        private void ScoringEngineGlobal_RefreshTranspondersEventFPVFrequencies(object? sender, EventArgs e)
        {
            // The refresh is skipped entirely while a race is running; a request raised during a
            // race is dropped, not deferred.
            if(IsRaceRunning)
            {
                return;
            }

            foreach (var raceEntry in _raceEntryLiveViewModels.ToArray())
            {
                raceEntry.RefreshTransponderEventFPVFrequencies();
            }
        }

        private void ScoringEngineGlobal_AfterEventChange(object? sender, EventArgs e)
        {
            // A change of event reloads the initial screen.
            LoadInitialScreen();
        }

        #endregion
    }
}
