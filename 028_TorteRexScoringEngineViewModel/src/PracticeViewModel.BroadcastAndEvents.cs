/*
 * Handles the practice screen's live-data broadcasting and its reactions to global, broadcast and
 * decoder events. Decoder handlers check each CAN, GPS or passing record and put it on
 * _timingRecordViewModelQueue. The heartbeat handler, run on the UI dispatcher, drains that queue,
 * ticks every live session, finishes and removes closing sessions, and counts down a controlled
 * practice with spoken warnings. It also limits how often broadcasts go out: driver-data deltas
 * after more than one second, clock and time sync after more than fifteen. Broadcast methods read
 * state on the caller's thread and hand the sending to Task.Run. Driver deltas are found by
 * comparing each new snapshot with _lastDriverData.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    using TorteRex.Broadcasting.Objects.Methods;
    using TorteRex.Decoder.Objects.EventArguments;
    using TorteRex.ScoringEngine.Model;
    using TorteRex.ScoringEngine.Model.Enums;
    using TorteRex.ScoringEngine.ViewModel.Enums;
    using TorteRex.ScoringEngine.ViewModel.EventArguments;
    using TorteRex.ScoringEngine.ViewModel.Helpers;
    using TorteRex.ScoringEngine.ViewModel.Interfaces;
    using TorteRex.ScoringEngine.ViewModel.TextToSpeech;
    using TorteRex.TimingEngine;
    using TorteRex.TimingEngine.ViewModels;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// Represents a practice view model, enabling TorteRex global properties
    /// to be available for databinding to WPF controls
    /// </summary>
    public partial class PracticeViewModel : ViewModelBase, 
        IScoringEngineViewModel, 
        IScoringEnginePersistentViewModel, 
        IDataErrorInfo
    {
        #region Private Methods

        /// <summary>
        /// Adds up the pixel widths of the columns left of the detail area, counting optional
        /// columns only when they are shown. Example: with only the mandatory parts, the result is
        /// COLUMN_WIDTH_POSITION + 50 + 5.
        /// </summary>
        private int CalculateLeftDetailMargin()
        {
            int leftMarginWidth = 0;
            if (QueueStartCheckboxVisible)
            {
                // A fixed 50 is added for the queue-start checkbox column.
                leftMarginWidth += 50;
            }

            leftMarginWidth += COLUMN_WIDTH_POSITION;

            if (TransPaceVisible)
            {
                leftMarginWidth += COLUMN_WIDTH_TRANS_PACE;
            }

            // This 50 is always added, after the position and trans-pace columns.
            leftMarginWidth += 50;

            // With no selected event, the null-conditional falls back to false, so no
            // permanent-number width is added.
            if (ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false)
            {
                leftMarginWidth += COLUMN_WIDTH_PERMANENT_NUMBER;
            }

            if (DriverPictureVisible)
            {
                leftMarginWidth += COLUMN_WIDTH_PIC;
            }

            if (ManufacturerVisible)
            {
                leftMarginWidth += 40;
            }

            if (ChassisManufacturerVisible)
            {
                leftMarginWidth += 40;
            }

            if (CountryFlagVisible)
            {
                leftMarginWidth += COLUMN_WIDTH_FLAG;
            }

            if (GroupingsVisible)
            {
                leftMarginWidth += COLUMN_WIDTH_GP;
            }

            // A fixed 5 is added after every column has been counted.
            leftMarginWidth += 5;

            return leftMarginWidth;
        }

        /// <summary>
        /// Makes each live session recompute its own left margin. The loop runs over a ToArray
        /// copy, so changes to the live list during the loop cannot break the enumeration. A null
        /// list does nothing.
        /// </summary>
        private void RefreshRaceEntryLiveLeftDetailMargins()
        {
            if (_practiceSessionLiveViewModels != null)
            {
                foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
                {
                    psvm.RefreshLeftDetailMargin();
                }
            }
        }

        /// <summary>
        /// Gives each call a new list of the live sessions cast to PracticeSessionViewModel.
        /// Positions are assigned first, then time and lap differences.
        /// </summary>
        public void UpdateDragRacePositionsAndTimeDifferences()
        {
            TimingEngineManager.SortAndAssignPracticeSessionViewModelPositions(_practiceSessionLiveViewModels.Cast<PracticeSessionViewModel>().ToList());

            TimingEngineManager.AssignPracticeSessionViewModelTimeLapDifferences(_practiceSessionLiveViewModels.Cast<PracticeSessionViewModel>().ToList());
        }

        /// <summary>
        /// Runs only when the broadcast status is Starting, and then pushes a full snapshot: race
        /// data, clock, every driver entry (not a delta), the device center state, and the full
        /// session list (isDelta false). The first three return early unless the worker is
        /// broadcasting and practice is running.
        /// </summary>
        private void CheckForBroadcastStart()
        {
            if (ScoringEngineGlobal.BroadcastWorker.BroadcastStatus == TorteRex.Broadcasting.Objects.Enums.BroadcastStatus.Starting)
            {
                BroadcastAllPracticeData();

                BroadcastClockData();

                BroadcastAllDriverData();

                DeviceCenterBroadcastLivePracticeState();
                DeviceCenterBroadcastLivePracticeSession(false);
            }
        }

        /// <summary>
        /// Builds the sector and segment lists as "number~name" entries sorted by number and joined
        /// by '/'. Example: sectors 2 "S2" and 1 "S1" give "1~S1/2~S2". Series names are taken in
        /// collection order with no number. An empty collection gives an empty string.
        /// </summary>
        private void BroadcastAllPracticeData()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return;
            if (!ScoringEngineGlobal.IsPracticeRunning) return;

            string sectorNames = string.Empty;
            foreach (TrackDecoderSector tds in ScoringEngineGlobal.TrackDecoderSectors.OrderBy(x => x.Number))
            {
                sectorNames += (tds.Number.ToString() + "~" + tds.Name + "/");
            }

            // Skipping the trim when nothing was added matters, because Last() on an empty string
            // throws.
            if (!string.IsNullOrWhiteSpace(sectorNames))
            {
                if (sectorNames.Last() == '/')
                {
                    sectorNames = sectorNames.Substring(0, sectorNames.Length - 1);
                }
            }

            string segmentNames = string.Empty;
            foreach (TrackDecoderSegment tds in ScoringEngineGlobal.TrackDecoderSegments.OrderBy(x => x.Number))
            {
                segmentNames += (tds.Number.ToString() + "~" + tds.Name + "/");
            }

            if (!string.IsNullOrWhiteSpace(segmentNames))
            {
                if (segmentNames.Last() == '/')
                {
                    segmentNames = segmentNames.Substring(0, segmentNames.Length - 1);
                }
            }

            string seriesNames = string.Empty;
            foreach (Series series in ScoringEngineGlobal.SelectedEventSeries)
            {
                seriesNames += (series.Name + "/");
            }

            if (!string.IsNullOrWhiteSpace(seriesNames))
            {
                if (seriesNames.Last() == '/')
                {
                    seriesNames = seriesNames.Substring(0, seriesNames.Length - 1);
                }
            }

            // The three strings are finished before the task starts, so only the race-data build
            // and send run on the thread pool.
            Task.Run(() => BroadcastGeneralData(sectorNames, segmentNames, seriesNames));
        }

        /// <summary>
        /// Sends the practice as the broadcast's race data: the event, the lines the decoders use,
        /// the number of sessions, the session length while a controlled practice runs, and the
        /// sector, segment and series names built by BroadcastAllPracticeData.
        /// </summary>
        private void BroadcastGeneralData(string sectorNames, string segmentNames, string seriesNames)
        {
            RaceData raceData = new RaceData();
            // The class name is a fixed label, since practice has no real class and the class IDs
            // stay empty.
            raceData.classNames = LiveDataHelper.ConvertStringToBroadcastingString(IsPrivatePractice ? "Private Practice" : "Practice");
            raceData.classIDs = string.Empty;
            raceData.classLIDs = string.Empty;
            raceData.raceStatus = "onTrack";
            // A running controlled practice is sent as time-based, with its length in seconds.
            // Example: SessionLengthSeconds 600 gives "T" and "600". Otherwise the type is
            // lap-based ("L") with length "0".
            raceData.lengthType = IsControlledPracticeRunning ? "T" : "L";
            raceData.raceLength = IsControlledPracticeRunning ? SessionLengthSeconds.ToString() : "0";
            raceData.raceNumber = "0";
            raceData.totalRaces = "0";
            raceData.roundNumber = "0";
            raceData.roundType = "practice";
            raceData.TQ = string.Empty;
            raceData.TorteRexVersion = ScoringEngineGlobal.VersionNumberWithRevision;
            raceData.eventName = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.Name;
            // Both event dates use a sortable 24-hour format. They are empty when no event is
            // selected.
            raceData.eventStartDate = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.StartDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            raceData.eventEndDate = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.EndDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            raceData.sectorCount = ScoringEngineGlobal.DecoderManager.SectorCount.ToString();
            raceData.segmentCount = ScoringEngineGlobal.DecoderManager.SegmentCount.ToString();
            raceData.isPitInUsed = ScoringEngineGlobal.DecoderManager.IsPitLaneInUsed ? "1" : "0";
            raceData.isPitOutUsed = ScoringEngineGlobal.DecoderManager.IsPitLaneOutUsed ? "1" : "0";
            raceData.isSpeedTrapUsed = ScoringEngineGlobal.DecoderManager.IsSpeedTrapUsed ? "1" : "0";
            raceData.isJokerLaneUsed = ScoringEngineGlobal.DecoderManager.IsJokerLaneUsed ? "1" : "0";
            // The flag is "1" only when a track is selected and its length in meters is not zero.
            raceData.isRaceLineLengthUsed = ScoringEngineGlobal.SelectedTrack == null ? "0" : ScoringEngineGlobal.SelectedTrack.LengthMeters == 0 ? "0" : "1";
            // Counts every live session, private ones included, even though private sessions get
            // no driver entries.
            raceData.numberOfDriversInRace = _practiceSessionLiveViewModels == null ? "0" : _practiceSessionLiveViewModels.Count().ToString();
            // A null settings list makes the lifted comparison false, so the flag is "0". More
            // than one camera setting is needed for "1".
            raceData.autoCamSwitchingEnabled = IsCameraSwitching && PracticeCameraSwitchSettingViewModels?.Count > 1 ? "1" : "0";
            raceData.startType = ((int)StartType).ToString();
            raceData.lapLimit = IsLapLimit ? LapLimitCount.ToString() : "0";
            raceData.gpsRefreshIntervalMilliseconds = ScoringEngineGlobal.GPSUpdateMilliseconds.ToString();
            raceData.sectorNames = sectorNames;
            raceData.segmentNames = segmentNames;
            raceData.seriesNames = seriesNames;

            ScoringEngineGlobal.BroadcastWorker.SendRaceData(raceData);
        }

        /// <summary>
        /// Without a controlled practice, the clock is sent with empty times and a green flag. In a
        /// controlled practice, the elapsed time is the full length minus the remaining time.
        /// SessionMode uses SessionLengthSeconds, any other mode uses SessionSwitchLengthSeconds.
        /// Example: 600 s and 450 s remaining give TimeElapsed "150" and Remaining "450". The
        /// values are read inside the task, so they reflect the moment the task runs.
        /// </summary>
        private void BroadcastClockData()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return;
            if (!ScoringEngineGlobal.IsPracticeRunning) return;

            Task.Run
            (
                () =>
                {
                    ClockData clockData = new ClockData();
                    if (!IsControlledPracticeRunning)
                    {
                        clockData.TimeElapsed = string.Empty;
                        clockData.Remaining = string.Empty;
                        clockData.FlagType = ((int)global::TorteRex.TimingEngine.Enums.FlagType.Green).ToString();
                        clockData.CautionTimeElapsed = string.Empty;
                        clockData.FlagType = ((int)global::TorteRex.TimingEngine.Enums.FlagType.Green).ToString();
                    }
                    else
                    {
                        if (_practiceMode == PracticeMode.SessionMode)
                        {
                            clockData.TimeElapsed = TimeSpan.FromSeconds(SessionLengthSeconds).Subtract(_secondsRemaining).TotalSeconds.ToString();
                        } 
                        else
                        {
                            clockData.TimeElapsed = TimeSpan.FromSeconds(SessionSwitchLengthSeconds).Subtract(_secondsRemaining).TotalSeconds.ToString();
                        }
                        clockData.Remaining = _secondsRemaining.TotalSeconds.ToString();
                        clockData.FlagType = ((int)global::TorteRex.TimingEngine.Enums.FlagType.Green).ToString();
                        clockData.CautionTimeElapsed = string.Empty;
                    }

                    ScoringEngineGlobal.BroadcastWorker.SendClockData(clockData);
                }
            );
        }

        /// <summary>
        /// Sends every driver key at once. It starts from a null-filled template sized by the live
        /// session count and copies in each value of the new snapshot, turning null into an empty
        /// string. Template keys missing from the snapshot stay null. The snapshot then becomes the
        /// baseline for later deltas.
        /// </summary>
        private void BroadcastAllDriverData()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return;
            if (!ScoringEngineGlobal.IsPracticeRunning) return;

            Task.Run
            (
                () =>
                {
                    Dictionary<string, string> driverData = BroadcastGetNewDriverData();
                    Dictionary<string, string> deltaDriverData = LiveDataHelper.GenerateNullDriverDataDictionary(_practiceSessionLiveViewModels == null ? 0 : _practiceSessionLiveViewModels.Count());

                    foreach (string key in driverData.Keys)
                    {
                        string val = driverData[key];
                        if (val is null)
                        {
                            deltaDriverData[key] = string.Empty;
                        }
                        else
                        {
                            deltaDriverData[key] = val;
                        }
                    }

                    ScoringEngineGlobal.BroadcastWorker.SendDriverData(deltaDriverData);
                    _lastDriverData = driverData;
                }
            );
        }

        /// <summary>
        /// Sends only what changed since _lastDriverData. Each key of the previous snapshot is
        /// compared with the new value. Changed values are copied, and a value that became null is
        /// sent as an empty string. Unchanged keys stay null. Example: last p1 "A", new p1 "B"
        /// gives p1 "B"; last p2 "C", new p2 null gives p2 "".
        /// </summary>
        private void BroadcastDriverDataChanges()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return;
            if (!ScoringEngineGlobal.IsPracticeRunning) return;

            Task.Run
            (
                () =>
                {
                    Dictionary<string, string> driverData = BroadcastGetNewDriverData();
                    Dictionary<string, string> deltaDriverData = LiveDataHelper.GenerateNullDriverDataDictionary(_practiceSessionLiveViewModels == null ? 0 : _practiceSessionLiveViewModels.Count());

                    foreach (string key in _lastDriverData.Keys)
                    {
                        string lastVal = _lastDriverData[key];
                        string val = driverData.ContainsKey(key) ? driverData[key] : null;

                        if (!object.Equals(lastVal, val))
                        {
                            if (val is null)
                            {
                                deltaDriverData[key] = string.Empty;
                            }
                            else
                            {
                                deltaDriverData[key] = val;
                            }
                        }
                    }

                    // Nothing is sent when every delta value is still null. The baseline is
                    // replaced in either case.
                    if (BroadcastAreThereAnyChangesCheck(deltaDriverData))
                    {
                        ScoringEngineGlobal.BroadcastWorker.SendDriverData(deltaDriverData);
                    }
                    
                    _lastDriverData = driverData;
                }
            );
        }

        /// <summary>
        /// Builds the full driver snapshot from a null-filled template. The template is returned
        /// unchanged when not broadcasting, when practice is not running, or when there are no live
        /// sessions. Each non-private session gets key "p" plus its 1-based index in the live list,
        /// so the third session is "p3". Private sessions leave their slot null.
        /// </summary>
        private Dictionary<string, string> BroadcastGetNewDriverData()
        {
            Dictionary<string, string> driverData = LiveDataHelper.GenerateNullDriverDataDictionary(_practiceSessionLiveViewModels == null ? 0 : _practiceSessionLiveViewModels.Count());
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return driverData;
            if (!ScoringEngineGlobal.IsPracticeRunning) return driverData;
            if (_practiceSessionLiveViewModels == null) return driverData;
            if (_practiceSessionLiveViewModels.Count == 0) return driverData;

            foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
            {
                if (!psvm.IsPrivate)
                {
                    int position = _practiceSessionLiveViewModels.IndexOf(psvm) + 1;
                    string driverDetailKey = string.Format("p{0}", position);
                    driverData[driverDetailKey] = LiveDataHelper.ConvertDriverDataDetailToStringPipeDelimited(psvm.GetDriverDataDetail(position));
                }
            }

            // Lap lists are added only when the plan allows it. They are keyed by car number
            // rather than position, so car 7 is "n7l".
            if (PlanTypeHelper.IsBroadcastLapsAllowed())
            {
                foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
                {
                    if (!psvm.IsPrivate)
                    {
                        string broadcastLapKey = string.Format("n{0}l", psvm.Number);
                        driverData[broadcastLapKey] = LiveDataHelper.ConvertPracticeLapLiveViewModelsToStringPipeDelimited(psvm.PracticeLapLiveViewModels);
                    }
                }
            }

            return driverData;
        }

        /// <summary>
        /// Returns true as soon as any delta value is not null. It returns false while not
        /// broadcasting or not running, even if values exist.
        /// </summary>
        private bool BroadcastAreThereAnyChangesCheck(Dictionary<string, string> deltaDriverData)
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) return false;
            if (!ScoringEngineGlobal.IsPracticeRunning) return false;

            foreach (string key in deltaDriverData.Keys)
            {
                string val = deltaDriverData[key];
                if (val != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the practice session list to the device center on the thread pool, either as a
        /// delta or in full. The live collection itself is passed and read when the task runs.
        /// </summary>
        private void DeviceCenterBroadcastLivePracticeSession(bool isDelta)
        {
            Task.Run
            (
                () =>
                {
                    ServiceHelper.BroadcastLivePracticeSessionResponse(isDelta, _practiceSessionLiveViewModels);
                }
            );
        }

        /// <summary>
        /// Sends the device center the live practice state on the thread pool. Unlike the other
        /// broadcasts, it has no broadcasting or running check.
        /// </summary>
        private void DeviceCenterBroadcastLivePracticeState()
        {
            Task.Run
            (
                () =>
                {
                    ServiceHelper.BroadcastLivePracticeStateResponse();
                }
            );
        }

        /// <summary>
        /// Sends the controlled flag, the practice mode and the remaining time for device clock
        /// sync, only while practice is running.
        /// </summary>
        private void DeviceCenterBroadcastPracticeTimeSync()
        {
            if (!ScoringEngineGlobal.IsPracticeRunning) return;

            Task.Run
            (
                () =>
                {
                    ServiceHelper.BroadcastLivePracticeTimeSyncResponse(IsControlledPracticeRunning, _practiceMode, _secondsRemaining);
                }
            );
        }

        #endregion

        #region Event Processing

        /// <summary>
        /// Event handlers are detached before a child promotion and attached again afterwards by
        /// the matching handler below.
        /// </summary>
        private void ScoringEngineGlobal_BeforeChildPromotion(object sender, EventArgs e)
        {
            DisconnectEvents();
        }

        private void ScoringEngineGlobal_AfterChildPromotion(object sender, EventArgs e)
        {
            ConnectEvents();
        }

        /// <summary>
        /// Skips the heartbeat during a switch, while a previous heartbeat is still being
        /// processed, or while closing. Work runs through Dispatcher.Invoke, so the timer's thread
        /// waits until the UI thread finishes. _isHeartbeatProcessing is set inside and cleared in
        /// finally, so one failed tick does not block later ones.
        /// </summary>
        private void ScoringEngineGlobal_HeartbeatTimerElapsed(object sender, EventArgs e)
        {
            if (_isProcessingSwitch) return;
            if (_isHeartbeatProcessing) return;
            if (_isClosing) return;

            ScoringEngineGlobal.App.Dispatcher.Invoke
            (
                () =>
                {
                    try
                    {
                        _isHeartbeatProcessing = true;

                        // Queued decoder records are applied before the sessions tick.
                        ProcessTimingRecordViewModelQueue();

                        foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
                        {
                            psvm.Tick();
                        }

                        CheckCamerasSceneSwitchingTriggerFile(_practiceSessionLiveViewModels);

                        // Pending decoder records are saved first. Then every session marked for
                        // closing is finished in one shared context, with a single SaveChanges
                        // after the loop.
                        if (_practiceSessionLiveViewModels.Where(x => x.IsMarkedForClosing).Any())
                        {
                            DecoderHelper.SaveRecordsToDatabase();

                            using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                            {
                                foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
                                {
                                    if (psvm.IsMarkedForClosing)
                                    {
                                        CheckEditSessionForSessionClosing(psvm);

                                        psvm.PracticeSessionFinish(dbContext);
                                    }
                                }

                                dbContext.SaveChanges();
                            }
                        }

                        // Removal is a separate pass driven by IsClosingComplete. Each removal
                        // notifies the binding, resends race data with the new driver count, and
                        // sends a device center delta.
                        foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels.ToArray())
                        {
                            if ( psvm.IsClosingComplete)
                            {
                                _practiceSessionLiveViewModels.Remove(psvm);
                                NotifyPropertyChanged("PracticeSessionLiveViewModels");

                                BroadcastAllPracticeData();
                                DeviceCenterBroadcastLivePracticeSession(true);
                            }
                        }

                        if (IsControlledPracticeRunning)
                        {
                            // The remaining time comes from a fixed deadline and the wall clock,
                            // not from counting ticks, so missed heartbeats do not slow the
                            // countdown. After the deadline it goes negative.
                            _secondsRemaining = _secondsRemainingTimeOut.Subtract(DateTime.Now);

                            NotifyPropertyChanged("Timer");

                            // The minute warning fires on the tick where the seconds part drops
                            // from at least 1 to 0, while minutes remain and announcing is on
                            // within the configured starting minute. Example: last 5:01.1, now
                            // 5:00.2 gives "5 minutes left" when the starting minute is at least
                            // 5. The previous value's minutes are spoken.
                            if ( (_lastSecondsRemaining.Minutes > 0) && (_lastSecondsRemaining.Seconds >= 1) && (1 > _secondsRemaining.Seconds) &&
                                ScoringEngineGlobal.IsPracticeControlledPracticeMinutesRemainingAnnounced && (ScoringEngineGlobal.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute >= _secondsRemaining.Minutes))
                            {
                                // One minute gets singular wording. SessionMode speaks time left
                                // and SwitchMode speaks when the next practice starts; any other
                                // mode speaks nothing.
                                if (_lastSecondsRemaining.Minutes == 1)
                                {
                                    if (_practiceMode == PracticeMode.SessionMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("1 minute left");
                                    } 
                                    else if (_practiceMode == PracticeMode.SwitchMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Next practice starts in 1 minute");
                                    }
                                }
                                else
                                {
                                    if (_practiceMode == PracticeMode.SessionMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(_lastSecondsRemaining.Minutes.ToString() + " minutes left");
                                    }
                                    else if (_practiceMode == PracticeMode.SwitchMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Next practice starts in " + _lastSecondsRemaining.Minutes.ToString() + " minutes");
                                    }
                                }
                            }

                            // A warning is detected as a crossing: the previous value was at or
                            // above the threshold and the current one is below it, so each warning
                            // fires once. The 46, 31 and 16 thresholds are spoken as 45, 30 and
                            // 15, because anything below 46 s shows at most 45 whole seconds. The
                            // else-if chain allows at most one warning per tick.
                            if (ScoringEngineGlobal.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals)
                            {
                                if ((_lastSecondsRemaining >= TimeSpan.FromSeconds(46)) && (TimeSpan.FromSeconds(46) > _secondsRemaining))
                                {
                                    if (_practiceMode == PracticeMode.SessionMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("45 seconds left");
                                    }
                                    else if (_practiceMode == PracticeMode.SwitchMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Next practice starts in 45 seconds");
                                    }
                                }
                                else if ((_lastSecondsRemaining >= TimeSpan.FromSeconds(31)) && (TimeSpan.FromSeconds(31) > _secondsRemaining))
                                {
                                    if (_practiceMode == PracticeMode.SessionMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("30 seconds left");
                                    }
                                    else if (_practiceMode == PracticeMode.SwitchMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Next practice starts in 30 seconds");
                                    }
                                }
                                else if ((_lastSecondsRemaining >= TimeSpan.FromSeconds(16)) && (TimeSpan.FromSeconds(16) > _secondsRemaining))
                                {
                                    if (_practiceMode == PracticeMode.SessionMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("15 seconds left");
                                    }
                                    else if (_practiceMode == PracticeMode.SwitchMode)
                                    {
                                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Next practice starts in 15 seconds");
                                    }
                                }
                            }

                            // Stored only after the checks above, since every crossing test
                            // compares the previous value with the current one.
                            _lastSecondsRemaining = _secondsRemaining;

                            // Once the remaining time reaches zero or below,
                            // SwitchControlledPracticeModeAutoPrintSession is called.
                            if (_secondsRemaining <= TimeSpan.Zero)
                            {
                                SwitchControlledPracticeModeAutoPrintSession();
                            }
                        }

                        // The timestamps are updated when the broadcast tasks are queued, not when
                        // they finish. Driver deltas wait more than one second; clock and time
                        // sync wait more than 15.
                        if (DateTime.Now.Subtract(_broadcastLastSecondUpdateSent).TotalSeconds > 1)
                        {
                            BroadcastDriverDataChanges();
                            _broadcastLastSecondUpdateSent = DateTime.Now;
                        }

                        if (DateTime.Now.Subtract(_broadcastLastDateTimeSent).TotalSeconds > 15)
                        {
                            BroadcastClockData();

                            DeviceCenterBroadcastPracticeTimeSync();

                            _broadcastLastDateTimeSent = DateTime.Now;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are shown and logged rather than rethrown, so the heartbeat keeps
                        // running on later ticks.
                        ScoringEngineGlobal.ShowErrorMessage("Practice Timer Error", ex.ToString());
                        Logging.Logger.LogAndSend("_raceTimer_Tick Error", ex.ToString(), "ErrorLog.txt");
                    }
                    finally
                    {
                        _isHeartbeatProcessing = false;
                    }
                },
                System.Windows.Threading.DispatcherPriority.Normal
            );
        }

        private void ScoringEngineGlobal_AfterTrackChange(object sender, EventArgs e)
        {
            // A track change reloads the whole practice.
            LoadPractice();
        }

        private void ScoringEngineGlobal_AfterEventChange(object sender, EventArgs e)
        {
            ChangeSelectedEvent();
        }

        /// <summary>
        /// When a transponder is assigned, each live session with no driver (DriverLID 0) looks up
        /// driver information by its own transponder and car. Only a session whose transponder
        /// number and car ID both match the added record is refreshed with it. The lookup runs for
        /// every unassigned session, before the match check.
        /// </summary>
        private void ScoringEngineGlobal_DriverRaceClassTransponderAdded(object sender, EventArgs e)
        {
            DriverRaceClassTransponderAddedArguments args = (DriverRaceClassTransponderAddedArguments)e;
            DriverRaceClassTransponder driverRaceClassTransponder = args.DriverRaceClassTransponder;

            foreach (PracticeSessionLiveViewModel psvm in _practiceSessionLiveViewModels)
            {
                if (psvm.DriverLID == 0)
                {
                    (EventRegistration EventRegistration, DriverMembership DriverMembership, Driver Driver, RaceClass RaceClass) driverInformation =
                        TransponderHelper.FindDriverInformationByTransponder(ScoringEngineGlobal.SelectedEvent?.LID, psvm.TransponderType, psvm.TransponderNumber, psvm.CarID, null);

                    if (psvm.TransponderNumber == driverRaceClassTransponder.TransponderNumber)
                    {
                        if (psvm.CarID == driverRaceClassTransponder.CarID)
                        {
                            psvm.RefreshPracticeSessionInformation(driverInformation.EventRegistration, driverInformation.Driver, driverInformation.RaceClass);
                        }
                    }
                }
            }
        }

        private void ScoringEngineGlobal_KeyPressed(object sender, EventArgs e)
        {
            if (!_isVisible)
            {
                return;
            }

            KeyEventArgs args = (KeyEventArgs)e;
        }

        /// <summary>
        /// Reloads the practice sessions and raises change notifications for the three display
        /// settings that bindings read.
        /// </summary>
        private void ScoringEngineGlobal_SettingsChange(object sender, EventArgs e)
        {
            RefreshPracticeSessions();

            NotifyPropertyChanged("DragLaneType");
            NotifyPropertyChanged("DriverDisplayType");
            NotifyPropertyChanged("MeasurementUnitType");
        }

        private void ScoringEngineGlobal_TimingColumnSettingsChange(object sender, EventArgs e)
        {
            if (!_isVisible)
            {
                RefreshTimingColumnSettings();

                RefreshRaceEntryLiveLeftDetailMargins();
            }
        }

        private void ScoringEngineGlobal_TimingColorSettingsChange(object sender, EventArgs e)
        {
            if (!_isVisible)
            {
                RefreshTimingColorSettings();
            }
        }

        private void ScoringEngineGlobal_DisplayZoomChanged(object sender, EventArgs e)
        {
            UpdateDisplayZoom();
        }

        /// <summary>
        /// Any status change calls CheckForBroadcastStart, which acts only on the Starting status.
        /// </summary>
        private void BroadcastWorker_StatusChanged(object sender, EventArgs e)
        {
            CheckForBroadcastStart();
        }

        private void DecoderManager_DecoderChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("IsCalraTiaPrimary");
        }

        /// <summary>
        /// CAN, GPS and passing records are dropped when no track is selected, practice is not
        /// running, or a controlled practice is in SwitchMode. Otherwise each valid record is
        /// queued for the heartbeat to process. Exceptions are logged and then rethrown to the
        /// event's raiser.
        /// </summary>
        private void DecoderManager_CANReceived(object sender, EventArgs e)
        {
            try
            {
                if (ScoringEngineGlobal.SelectedTrack == null) return;
                if (!ScoringEngineGlobal.IsPracticeRunning) return;
                if (IsControlledPracticeRunning && PracticeMode == PracticeMode.SwitchMode) return;

                CANRecordViewModelArguments args = (CANRecordViewModelArguments)e;

                if (!TimingEngineHelper.IsCANRecordViewModelArgumentsValid(args)) return;

                _timingRecordViewModelQueue.Enqueue(args.CANRecordViewModel);
            }
            catch (Exception ex)
            {
                Logging.Logger.LogAndSend("DecoderManager_PassingReceived Error", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }

        private void DecoderManager_GPSReceived(object sender, EventArgs e)
        {
            try
            {
                if (ScoringEngineGlobal.SelectedTrack == null) return;
                if (!ScoringEngineGlobal.IsPracticeRunning) return;
                if (IsControlledPracticeRunning && PracticeMode == PracticeMode.SwitchMode) return;

                GPSRecordViewModelArguments args = (GPSRecordViewModelArguments)e;

                if (!TimingEngineHelper.IsGPSRecordViewModelArgumentsValid(args)) return;

                _timingRecordViewModelQueue.Enqueue(args.GPSRecordViewModel);
            }
            catch (Exception ex)
            {
                Logging.Logger.LogAndSend("DecoderManager_PassingReceived Error", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }

        private void DecoderManager_PassingReceived(object sender, EventArgs e)
        {
            try
            {
                if (ScoringEngineGlobal.SelectedTrack == null) return;
                if (!ScoringEngineGlobal.IsPracticeRunning) return;
                if (IsControlledPracticeRunning && PracticeMode == PracticeMode.SwitchMode) return;

                PassingRecordViewModelArguments args = (PassingRecordViewModelArguments)e;
                if (!TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(args)) return;

                // Passings are also checked by DecoderHelper's filter after conversion to a
                // PassingRecord, and filtered ones are not queued.
                if (DecoderHelper.IsPassingRecordFiltered(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(args.PassingRecordViewModel))) return;

                _timingRecordViewModelQueue.Enqueue(args.PassingRecordViewModel);

                // When auto-start is on, a queued passing starts live data if the worker is not
                // broadcasting yet.
                if (ScoringEngineGlobal.BroadcastIsAutoStart)
                {
                    if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
                    {
                        LiveDataHelper.StartLiveData(false);
                    }
                }
                if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart)
                {
                    // A null Alvedor worker makes the comparison false, so live data is not
                    // started.
                    if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting == false)
                    {
                        AlvedorLiveDataHelper.StartLiveData(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.LogAndSend("DecoderManager_PassingReceived Error", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }

        private void DecoderManager_DecoderSettingChanged(object sender, EventArgs e)
        {
            // A decoder setting change reloads the practice sessions.
            RefreshPracticeSessions();
        }

        #endregion
    }
}
