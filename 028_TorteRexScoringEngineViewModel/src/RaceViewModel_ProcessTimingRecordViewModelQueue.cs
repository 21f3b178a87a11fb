/*
 * Feeds queued timing records into the live race. GPS fixes go to the race entries whose
 * transponder matches. Passing records are matched to race entries and either checked in or added
 * as laps, depending on race state; a passing that no entry claims becomes a timeline record and
 * may become an unknown-transponder entry. After the queue is drained, entries are re-sorted,
 * broadcast to the device center, and lap sounds and announcements fire once per flagged entry.
 * RecalculateRace rebuilds the live race from stored records in time order through the same
 * per-record methods, with sound, announcer and notifications switched off. Helpers cover
 * drag-race result visibility, ICalraTia start settings, the left detail margin and duplicate
 * transponders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.Concurrent;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel
    {
        /// <summary>
        /// Drains the queue and then does the post-processing once for the whole batch. LapsLeft is
        /// captured before any record is processed so that a change can be detected afterwards.
        /// isLapCounterIncluded records whether any passing in this batch counted a lap, and is
        /// handed to the device center broadcast.
        /// </summary>
        private void ProcessTimingRecordViewModelQueue()
        {
            if (_timingRecordViewModelQueue == null)
            {
                return;
            }

            // An empty queue returns early, so the sorting, broadcasts and announcements below
            // only run when at least one record was waiting.
            if (_timingRecordViewModelQueue.Count == 0)
            {
                return;
            }

            //Used later to check if laps went up
            Int64 currentLapsLeft = LapsLeft;
            Boolean isLapCounterIncluded = false;

            // TryDequeue keeps taking records until the queue reports empty, so records added
            // while this loop runs are also handled in this pass.
            while (_timingRecordViewModelQueue.TryDequeue(out var timingRecordViewModel))
            {
                // GPS records neither count laps nor trip a start-on-first-passing, so they are
                // handled here and the loop moves on.
                if (timingRecordViewModel is GPSRecordViewModel gpsRecordViewModel)
                {
                    ProcessGPSRecordViewModel(gpsRecordViewModel);

                    continue; //Next item in the queue
                }

                // A record that is neither a GPS record nor a passing record is dropped without
                // any processing.
                PassingRecordViewModel passingRecordViewModel = timingRecordViewModel as PassingRecordViewModel;

                if (passingRecordViewModel == null)
                {
                    continue; //Next item in the queue
                }

                // Once true the flag stays true, so a later non-lap passing cannot clear it. For
                // example, a batch of lap, sector, sector ends with true.
                if (isLapCounterIncluded == false)
                {
                    isLapCounterIncluded = passingRecordViewModel.IsLapCounter;
                }

                //The first passing record will be the start when using Start On First Passing
                if (StartType == StartType.StartOnFirstPassing
                    && _isStartOnFirstPassingTripped == false)
                {
                    // Runs before the passing is processed, so this passing is scored against the
                    // moved start. If the race is not running, TriggerStartOnFirstPassing leaves
                    // the tripped flag false, so a later passing can still trip it.
                    TriggerStartOnFirstPassing(passingRecordViewModel.MicrosecondsUTC);
                }

                // false marks live processing, which lets lap passings flag their entries for lap
                // sounds below.
                ProcessPassingRecordViewModel(passingRecordViewModel, false);
            }

            //Make sure the race entries are sorted
            SortAndAssignAndRefreshRaceEntryLiveViewModels(true);

            //Broadcasting information for device center
            DeviceCenterBroadcastLiveRaceEntries(true, null, isLapCounterIncluded);

            // The estimated-position broadcast is sent here and again at the end of the method,
            // after announcements have been looked for.
            DeviceCenterBroadcastLiveEstimatedPosition(true); //Always do this (since we are in Live mode)

            //Get the new laps left
            Int64 newLapsLeft = CalculateLapsLeft();

            //Check if a lap has been counted
            Boolean isNewLap = currentLapsLeft != newLapsLeft;

            //Trigger all necessary messages for the Live race entries
            foreach (RaceEntryLiveViewModel raceEntryLiveviewModel in _raceEntryLiveViewModels.Where(x => x.IsLapSoundsAnnouncementQueueTriggered == true).ToArray())
            {
                // Only the first flagged entry gets the new laps-left value, and only if LapsLeft
                // changed; every other entry gets null. Example: LapsLeft 5 before and 4 after,
                // with three flagged entries, means the first announces 4 and the other two
                // announce no count. The first entry is taken in list order after the sort above.
                raceEntryLiveviewModel.PlayAndAnnounceLapInformation(isNewLap == true ? newLapsLeft : null);
                // Clearing the flag stops the entry from being announced again on the next queue
                // pass unless a new lap passing sets it.
                raceEntryLiveviewModel.IsLapSoundsAnnouncementQueueTriggered = false;

                //Set isNewLap to false so the lap count is only announced for the first driver to get a passing record
                if (isNewLap)
                {
                    isNewLap = false;
                }
            }

            // Race announcements are only looked for while the global race-running flag is set.
            if (ScoringEngineGlobal.IsRaceRunning)
            {
                LookForRaceAnnouncements();
            }

            //Broadcasting information for device center once at the end
            DeviceCenterBroadcastLiveEstimatedPosition(true);
        }

        /// <summary>
        /// Moves the race start to the passing's timestamp and sets the tripped flag, so later
        /// passings in the same race skip this. When the race is not running nothing changes and
        /// the flag stays false.
        /// </summary>
        private void TriggerStartOnFirstPassing(Int64 microsecondsUTC)
        {
            if (IsRaceRunning == false)
            {
                return;
            }

            _isStartOnFirstPassingTripped = true;

            TimelineMoveRaceStart(microsecondsUTC);
        }

        /// <summary>
        /// Rebuilds every live entry from stored GPS and passing records after the start time, with
        /// stored edits applied. It does nothing without a start time or when the race is not
        /// running. The cleanup in finally runs even if the replay throws.
        /// </summary>
        private void RecalculateRace()
        {
            if (StartMicrosecondsUTC == null)
            {
                return;
            }

            if (IsRaceRunning == false)
            {
                return;
            }

            // ProcessPassingRecordViewModel reads this flag to keep unmatched replayed passings
            // from creating unknown-transponder entries; finally clears it.
            _isRecalculatingRace = true;

            // Scroll lock is forced on while records are re-added and the previous value is
            // restored in finally.
            Boolean currentTimelineScrollLock = IsTimeLineScrollLock;
            IsTimeLineScrollLock = true;

            // The race and each entry are suspended so that each replayed record does not raise
            // its own UI updates. They resume at the end of finally, after the final sort and
            // broadcasts.
            SuspendNotifications();

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels)
            {
                raceEntryLiveViewModel.SuspendNotifications();
            }

            try
            {
                //Save any live records to the database just in case they are out of date
                DecoderHelper.SaveRecordsToDatabase();

                //Clear in case all passing records were deleted, should only be for laptimer related records
                _raceTimelineRecordLiveViewModels = _raceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType != TimelineRecordType.Passing 
                    && x.TimelineRecordType != TimelineRecordType.GPS 
                    && x.TimelineRecordType != TimelineRecordType.EdgeCalibration
                    && x.TimelineRecordType != TimelineRecordType.AbortAndProtestAndProtestResolved
                    ).ToList();

                // The filtered timeline view is refreshed so it no longer shows the passing, GPS,
                // edge calibration and abort/protest records just removed.
                RefreshFilteredRaceTimelineRecordLiveViewModels();

                //Setup
                List<GPSRecordViewModel> gpsRecordViewModels = new List<GPSRecordViewModel>();

                // GPS records are only replayed when GPS speed disqualification is enabled;
                // otherwise the list stays empty and only passings are replayed.
                if (IsGPSSpeedDisqualifyEnabled)
                {
                    gpsRecordViewModels = ScoringEngineGlobal.DataManager.GetGPSRecordsAfterMicrosecondsUTC(StartMicrosecondsUTC.Value).ConvertGPSRecordsToGPSRecordViewModels();
                }

                // Stored passings after the start are filtered by the decoder manager before
                // conversion, so only records it lets through are replayed.
                List<PassingRecordViewModel> decoderPassingRecordViewModels =
                    DecoderHelper.GetDecoderManagerFilteredPassingRecords(ScoringEngineGlobal.DataManager
                        .GetPassingRecordsAfterMicrosecondsUTC(StartMicrosecondsUTC.Value))
                        .ConvertPassingRecordsToPassingRecordViewModels()
                        ;

                //Setup the passing revord edits
                List<PassingRecordEditViewModel> passingRecordEditViewModels = new List<PassingRecordEditViewModel>();

                // Lap, sector and segment edits are gathered from every entry into one list; the
                // boolean argument is true only for laps. The list is then applied to the decoder
                // passings before replay, so the rebuilt results include the edits.
                foreach (RaceEntryViewModel raceEntryViewModel in _raceEntryLiveViewModels.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels())
                {
                    List<PassingRecordEditViewModel> passingRecordLapEditViewModels = raceEntryViewModel.ConvertRaceEntryViewModelEditedRaceLapsToPassingRecordEditViewModels(true);
                    passingRecordEditViewModels.AddRange(passingRecordLapEditViewModels);

                    List<PassingRecordEditViewModel> passingRecordSectorEditViewModels = raceEntryViewModel.ConvertRaceEntryViewModelEditedRaceSectorsToPassingRecordEditViewModels(false);
                    passingRecordEditViewModels.AddRange(passingRecordSectorEditViewModels);

                    List<PassingRecordEditViewModel> passingRecordSegmentEditViewModels = raceEntryViewModel.ConvertRaceEntryViewModelEditedRaceSegmentsToPassingRecordEditViewModels(false);
                    passingRecordEditViewModels.AddRange(passingRecordSegmentEditViewModels);
                }

                //Update the passing records with edits
                TimingEngineManager.UpdatePassingRecordsWithEdits(decoderPassingRecordViewModels, passingRecordEditViewModels, true);

                //Clear IsForcedStartTripped
                _isForcedStartTripped = false;

                //Clear the live entries
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Each entry's live result and laps are cleared before the replay, so that no
                    // record is counted twice.
                    raceEntryLiveViewModel.ClearLiveRaceResult();
                    raceEntryLiveViewModel.Clear();
                    raceEntryLiveViewModel.RefreshIsQueueStaggeredStartCheckboxVisible(); //Since we cleared the race, this should be refreshed after
                    raceEntryLiveViewModel.NotifyRaceLapLiveViewModelLists();
                }

                // The current sound and announcer settings are saved and switched off, so
                // replaying many passings does not play lap sounds or announcements. They are
                // restored after the replay.
                Boolean isSoundEnabledChecked = ScoringEngineGlobal.IsSoundEnabled;
                Boolean isAnnouncerEnabledChecked = ScoringEngineGlobal.IsAnnouncerEnabled;
                ScoringEngineGlobal.IsSoundEnabled = false;
                ScoringEngineGlobal.IsAnnouncerEnabled = false;

                //Tell view model to update lap records
                List<TimingRecordViewModel> timingRecordViewModels = new List<TimingRecordViewModel>();
                // GPS and passing records are merged into one list and replayed in MicrosecondsUTC
                // order, so statistics build up as they did live. A GPS fix and a passing
                // interleave by timestamp.
                timingRecordViewModels.AddRange(gpsRecordViewModels.Cast<TimingRecordViewModel>());
                timingRecordViewModels.AddRange(decoderPassingRecordViewModels.Cast<TimingRecordViewModel>());

                //Add records by microseconds UTC to properly calculate statistics
                foreach (TimingRecordViewModel timingRecordViewModel in timingRecordViewModels.OrderBy(x => x.MicrosecondsUTC).ToList())
                {
                    // Each record is dispatched as in the live queue, but passings are processed
                    // with isRecalculating true, so no lap sound flags are set.
                    GPSRecordViewModel gpsRecordViewModel = timingRecordViewModel as GPSRecordViewModel;

                    if (gpsRecordViewModel != null)
                    {
                        ProcessGPSRecordViewModel(gpsRecordViewModel);
                        continue;
                    }

                    PassingRecordViewModel passingRecordViewModel = timingRecordViewModel as PassingRecordViewModel;

                    if (passingRecordViewModel == null)
                    {
                        continue;
                    }

                    ProcessPassingRecordViewModel(passingRecordViewModel, true);
                }

                // One sort after the whole replay rather than per batch.
                SortAndAssignAndRefreshRaceEntryLiveViewModels(true);

                //Broadcast after recalculate
                DeviceCenterBroadcastLiveRaceState();
                // false is passed as the lap-counter argument because this broadcast does not
                // follow a live lap.
                DeviceCenterBroadcastLiveRaceEntries(true, null, false);
                DeviceCenterBroadcastLiveEstimatedPosition(true);

                //Update statistics
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Statistics are refreshed once per entry after all records are in, instead of
                    // after each record.
                    raceEntryLiveViewModel.RefreshStatistics();
                }

                CheckForAllDriversFinished();

                ScoringEngineGlobal.IsSoundEnabled = isSoundEnabledChecked;
                ScoringEngineGlobal.IsAnnouncerEnabled = isAnnouncerEnabledChecked;
                // Resetting this flag lets the all-drivers-finished announcement happen again
                // after the rebuild.
                _isAllDriversFinishedAnnounced = false;
            }
            finally
            {
                _lastLiveRaceOutOfOrderRecalculateRaceDateTime = DateTime.Now; //Makes sure it doesnt need to recalculate all those right away if this just took a while to recalculate
                _isRecalculatingRace = false;

                // These steps are in finally, so entries are re-sorted, refreshed and fully
                // broadcast even when the replay throws, before notifications resume.
                SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
                RefreshAllRaceEntryRacingItems(_raceEntryLiveViewModels);

                DeviceCenterBroadcastAllRaceInformation();
                BroadcastAllRaceData();

                IsTimeLineScrollLock = currentTimelineScrollLock;

                // Notifications resume last, so the UI sees the finished state rather than each
                // intermediate step.
                ResumeNotifications();

                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels)
                {
                    raceEntryLiveViewModel.ResumeNotifications();
                }
            }
        }

        /// <summary>
        /// Hands a GPS fix to every entry whose transponder matches; there can be more than one.
        /// The entries are read from an array copy.
        /// </summary>
        private void ProcessGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel)
        {
            if (gpsRecordViewModel == null)
            {
                return;
            }

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray().Where(x => x.IsGPSRecordMatch(gpsRecordViewModel.TransponderNumber)))
            {
                // Only the listed states accept GPS records; in any other state the fix is ignored
                // for that entry.
                switch (_raceState)
                {
                    case RaceState.Practice:
                    case RaceState.TrackRecords:
                    case RaceState.Announcing:
                    case RaceState.Staging:
                    case RaceState.RaceStarted:
                        raceEntryLiveViewModel.AddGPSRecordViewModel(gpsRecordViewModel);
                        break;
                }
            }
        }

        /// <summary>
        /// Passes a passing to every matching entry and updates positions, sectors, race state and
        /// lap-sound flags. A passing no entry claims becomes a timeline record, and when live and
        /// not forced it can become an unknown-transponder entry.
        /// </summary>
        private void ProcessPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel, Boolean isRecalculating)
        {
            if (passingRecordViewModel == null)
            {
                return;
            }

            //No longer do anything with another passing record if the race is finished
            if (this.RaceState == RaceState.RaceFinished)
            {
                return;
            }

            // Passings are ignored entirely once the race is finished or during bump-up selection;
            // they get neither a timeline record nor an unknown entry.
            if (RaceState == RaceState.BumpUpSelection)
            {
                return;
            }

            //Post processing of passing record
            Boolean isPassingRecordTracked = false;

            //Add a timeline record so we know what has happened in the race during a playback
            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel;

            // An entry matches on manual number, transponder type and number, car ID, video
            // frequency or lane, depending on what the entry holds. Matching entries are iterated
            // from an array copy.
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray().Where(x => x.IsPassingRecordMatch(passingRecordViewModel.ManualNumber,  passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber)))
            {
                // Practice and track records only check the driver in, while announcing, staging
                // and a started race add the passing to the entry. In any other state neither
                // happens, but the steps below still run and the record still counts as tracked.
                switch (_raceState)
                {
                    case RaceState.Practice:
                    case RaceState.TrackRecords:
                        raceEntryLiveViewModel.CheckIn(passingRecordViewModel);
                        break;
                    case RaceState.Announcing:
                    case RaceState.Staging:
                    case RaceState.RaceStarted:
                        //Notes:
                        //Each race entry live view model handles if they are in the active race

                        raceEntryLiveViewModel.AddPassingRecordViewModel(passingRecordViewModel);
                        break;

                }

                //Only use sorting if this was a lap
                if (passingRecordViewModel.IsLapCounter == true)
                {
                    // Positions are reassigned first; the entry's overall change since its last
                    // lap and its last lap position are updated after that.
                    SortAndAssignRaceEntryViewModelPositions();
                    raceEntryLiveViewModel.UpdateFinalPositionOverallChangeSinceLastLap();
                    raceEntryLiveViewModel.UpdateLastRaceLapViewModelPosition();
                }

                //Check sector
                if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter)
                {
                    // Sector order numbers that differ before and after the passing mean a sector
                    // boundary was crossed, so the last sector's time difference is updated.
                    raceEntryLiveViewModel.UpdateLastRaceSectorViewModelPositionTimeDifference();
                }

                // Race state is re-evaluated after every matched passing, not once per batch.
                UpdateRaceState();

                // During a rebuild lap sounds are never queued, so replayed laps stay silent even
                // apart from the global sound switch.
                if (isRecalculating == false)
                {
                    if (passingRecordViewModel.IsLapCounter)
                    {
                        raceEntryLiveViewModel.IsLapSoundsAnnouncementQueueTriggered = true; //We only want to trigger the lap sounds once per lap so trigger this and then let the views handle it once through this
                    }
                }
                
                //Indicate that this RequestPassing record was used somewhere
                isPassingRecordTracked = true;
            }

            // A passing that matched at least one entry creates no timeline record here.
            if (isPassingRecordTracked == true)
            {
                return;
            }

            // An unmatched passing is shown on the timeline as "?" with black and white colours.
            // Its transponder number is given as text, or null when there is none.
            raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(this,
                        TimelineHelper.ConvertLapTypeToTimelineRecordType(passingRecordViewModel.Type),
                        passingRecordViewModel.MicrosecondsUTC,
                        passingRecordViewModel.IsStartTrigger,
                        passingRecordViewModel.IsLapCounter,
                        "?", "#000000", "#FFFFFF",
                        passingRecordViewModel.ManualNumber,
                        passingRecordViewModel.TransponderType,
                        passingRecordViewModel.TransponderNumber, 
                        passingRecordViewModel.CarID,
                        passingRecordViewModel.VideoFrequency,
                        passingRecordViewModel.LaneNumber,
                        false,
                        (passingRecordViewModel.TransponderNumber != null ? passingRecordViewModel.TransponderNumber.ToString() : null),
                        null,
                        null,
                        passingRecordViewModel.DecoderOrderNumber,
                        passingRecordViewModel.SectorOrderNumberAfter,
                        null);

            AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

            //Stop here if recalculating, only a decoder record should trigger an unknown driver to the Live Race view
            if (_isRecalculatingRace == true)
            {
                return;
            }

            // Forced passings are added to the timeline but never produce an unknown-transponder
            // entry.
            if (passingRecordViewModel.IsForced == true)
            {
                return;
            }

            // true lets a repeat passing be appended to an existing unknown entry rather than
            // ignored.
            CheckCreateUnknownDecoderPassingRecordViewModel(passingRecordViewModel, true);
        }

        /// <summary>
        /// Adds the passing to the unknown-transponder list or to an existing unknown entry.
        /// Nothing happens during practice, when the global flag type is None, or when the passing
        /// has no transponder number, car ID or video frequency.
        /// </summary>
        public void CheckCreateUnknownDecoderPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel, Boolean isAllowedToAddToExisting)
        {
            //Check if this is a practice session, do no add this to the unknown list if it is
            if (ScoringEngineGlobal.IsPracticeRunning == true)
            {
                return;
            }

            // With none of these three identifiers there is nothing to match a later passing
            // against.
            if (passingRecordViewModel.TransponderNumber == null && passingRecordViewModel.CarID == null && passingRecordViewModel.VideoFrequency == null)
            {
                return;
            }

            if (ScoringEngineGlobal.FlagType == FlagType.None)
            {
                return;
            }

            // Matching ignores the manual number, because null is passed for it, and the first
            // match wins. When adding to existing entries is not allowed, a match still prevents a
            // second entry for the same transponder.
            foreach (UnknownDecoderPassingRecordViewModel unknownDecoderPassingRecordViewModel in _unknownDecoderPassingRecordViewModels)
            {
                if (unknownDecoderPassingRecordViewModel.IsPassingRecordMatch(null, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber))
                {
                    if (isAllowedToAddToExisting == true)
                    {
                        unknownDecoderPassingRecordViewModel.AddPassingRecord(passingRecordViewModel);
                    }
                    return;
                }
            }

            // A new entry shows the unknown-transponder panel and notifies the bound list of the
            // change.
            IsUnknownTranspondersVisible = true;
            _unknownDecoderPassingRecordViewModels.Add(new UnknownDecoderPassingRecordViewModel(this, passingRecordViewModel));
            NotifyPropertyChanged(nameof(UnknownDecoderPassingRecordViewModels));
        }

        /// <summary>
        /// Sends the selected start mode, cast to Int32, to the first ICalraTia decoder. Nothing is
        /// sent when no mode is selected or no such decoder exists.
        /// </summary>
        public void SetUpdatedCalraTiaStartMode()
        {
            if (CalraTiaStartMode == null) 
            {
                //Notes:
                //Only applies to TorteRex

                return;
            }

            TorteRex.Decoder.Objects.Interfaces.ICalraTia calraTia = ScoringEngineGlobal.DecoderManager.GetDecodersOfType<TorteRex.Decoder.Objects.Interfaces.ICalraTia>().FirstOrDefault();

            if (calraTia == null)
            {
                return;
            }

            calraTia.SetStartMode((Int32)CalraTiaStartMode);
        }

        /// <summary>
        /// Sends the start delay range as "from,to"; for example, 2 and 5 become "2,5". Only the
        /// first ICalraTia decoder is updated, and nothing happens without one.
        /// </summary>
        public void SetUpdatedCalraTiaStartDelay()
        {
            TorteRex.Decoder.Objects.Interfaces.ICalraTia calraTia = ScoringEngineGlobal.DecoderManager.GetDecodersOfType<TorteRex.Decoder.Objects.Interfaces.ICalraTia>().FirstOrDefault();

            if (calraTia == null)
            {
                return;
            }

            calraTia.SetStartDelay($"{CalraTiaStartDelayFrom},{CalraTiaStartDelayTo}");
        }

        /// <summary>
        /// Checks run in order and the first that applies sets the result. It is hidden outside a
        /// simple drag race and with no race selected. It is shown for a completed selection or a
        /// finished drag race, and hidden when the race is not running. After that the two racers
        /// decide it.
        /// </summary>
        public void UpdateDragRaceResultVisibility()
        {
            if (StartType != StartType.SimpleDragRace)
            {
                IsDragRaceResultVisible = false;
                return;
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                IsDragRaceResultVisible = false;
                return;
            }

            if (_currentRaceSelectionRaceViewModel.IsComplete)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            if (_isDragRaceFinished == true)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            if (IsRaceRunning == false)
            {
                IsDragRaceResultVisible = false;
                return;
            }

            // The entries with manual numbers 1 and 2 are the two racers compared below;
            // FirstOrDefault takes the first entry if several share a number.
            RaceEntryLiveViewModel raceEntryLiveViewModelManual1 = _raceEntryLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault();
            RaceEntryLiveViewModel raceEntryLiveViewModelManual2 = _raceEntryLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault();

            // No racer hides the result and exactly one racer shows it, so both entries are
            // non-null for the checks that follow.
            if (raceEntryLiveViewModelManual1 == null && raceEntryLiveViewModelManual2 == null)
            {
                IsDragRaceResultVisible = false;
                return;
            }
            else if ((raceEntryLiveViewModelManual1 == null && raceEntryLiveViewModelManual2 != null)
                || (raceEntryLiveViewModelManual1 != null && raceEntryLiveViewModelManual2 == null))
            {
                //This is technically before both racers have started, but we don't know if the second racer is there yet
                IsDragRaceResultVisible = true;
                return;
            }

            // A disqualification of either racer shows the result at once.
            if (raceEntryLiveViewModelManual1.IsDisqualified || raceEntryLiveViewModelManual2.IsDisqualified)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // A false start shows the result when the other racer has a positive reaction time or
            // also false-started. For example, racer 1 false-starts while racer 2's reaction time
            // is still 0: this check does not apply, and the result stays hidden unless all
            // entries are complete.
            if ((raceEntryLiveViewModelManual1.IsFalseStart == true && raceEntryLiveViewModelManual2.ReactionTime > 0)
                || raceEntryLiveViewModelManual1.ReactionTime > 0 && raceEntryLiveViewModelManual2.IsFalseStart == true
                || raceEntryLiveViewModelManual1.IsFalseStart == true && raceEntryLiveViewModelManual2.IsFalseStart == true)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            // The result shows once every entry is complete; All is also true for an empty list.
            if (_raceEntryLiveViewModels.All(x => x.IsComplete) == true)
            {
                IsDragRaceResultVisible = true;
                return;
            }

            IsDragRaceResultVisible = false;
        }

        /// <summary>
        /// Adds up the widths of the optional columns to the left of the live race details. For
        /// example, a live view with only the queue checkbox visible and no permanent numbers gives
        /// 50 + COLUMN_WIDTH_POSITION + 50 + 5. Every other view returns 0.
        /// </summary>
        private Int32 CalculateLeftDetailMargin()
        {
            if (IsLiveRaceView)
            {
                Int32 totalMarginSize = 0;

                if (QueueStartCheckboxVisible)
                {
                    totalMarginSize = totalMarginSize + 50;
                }

                totalMarginSize = totalMarginSize + COLUMN_WIDTH_POSITION;

                if (TransPaceVisible)
                {
                    totalMarginSize = totalMarginSize + COLUMN_WIDTH_TRANS_PACE;
                }

                // A fixed 50 is always added, whichever columns are visible.
                totalMarginSize = totalMarginSize + 50;

                //Permanent number
                if (ScoringEngineGlobal.SelectedEvent != null && ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers == true)
                {
                    totalMarginSize = totalMarginSize + COLUMN_WIDTH_PERMANENT_NUMBER; ;
                }

                if (DriverPictureVisible)
                {
                    totalMarginSize = totalMarginSize + COLUMN_WIDTH_PIC;
                }

                if (ManufacturerVisible)
                {
                    totalMarginSize = totalMarginSize + 40;
                }

                if (ChassisManufacturerVisible)
                {
                    totalMarginSize = totalMarginSize + 40;
                }

                if (CountryFlagVisible)
                {
                    totalMarginSize = totalMarginSize + COLUMN_WIDTH_FLAG;
                }

                if (GroupingsVisible)
                {
                    totalMarginSize = totalMarginSize + COLUMN_WIDTH_GP;
                }

                // 5 more is added to the total after all the columns.
                totalMarginSize = totalMarginSize + 5;

                return totalMarginSize;
            }

            if (IsBumpUpsView)
            {
                return 0;
            }

            if (IsLadderMainBumpUpsView)
            {
                return 0;
            }

            return 0;
        }

        private void CheckForTransponderConflicts()
        {
            // The check is skipped inside a child race, for a missing race selection, and once the
            // selection is complete.
            if (ScoringEngineGlobal.IsChild)
            { 
                return; //Do not run this inside a child race
            }

            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            if (_currentRaceSelectionRaceViewModel.IsComplete)
            {
                return;
            }

            List<RaceTransponderLiveViewModel> uniqueRaceTransponders = new List<RaceTransponderLiveViewModel>();
            List<RaceTransponderLiveViewModel> duplicateRaceTransponders = new List<RaceTransponderLiveViewModel>();

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                // Transponders are compared by type, number and car ID. The first occurrence goes
                // to the unique list and each later one to the duplicate list. Example: entries A,
                // B and C all using 1234 give unique A and duplicates B and C.
                foreach (RaceTransponderLiveViewModel raceTransponderLiveViewModel in raceEntryLiveViewModel.RaceTransponderLiveViewModels)
                {
                    //Skip rental check
                    if (uniqueRaceTransponders.Where(x => x.Type == raceTransponderLiveViewModel.Type
                        && x.TransponderNumber == raceTransponderLiveViewModel.TransponderNumber
                        && x.CarID == raceTransponderLiveViewModel.CarID
                        ).Any())
                    {
                        duplicateRaceTransponders.Add(raceTransponderLiveViewModel);
                        continue;
                    }

                    uniqueRaceTransponders.Add(raceTransponderLiveViewModel);
                }
            }

            // With no duplicates no message is built or shown.
            if (duplicateRaceTransponders.Count == 0)
            {
                return;
            }

            //Find the guilty race transponders and their owners
            List<String> conflictStrings = new List<String>();

            // Each duplicate pass rescans every entry and lists any transponder equal to a
            // duplicate, including the first owner held in the unique list. With A, B and C above,
            // two passes yield six lines, and Distinct below cuts them to three when the driver
            // names differ.
            foreach (RaceTransponderLiveViewModel duplicateRaceTransponderLiveViewModel in duplicateRaceTransponders)
            {
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    foreach (RaceTransponderLiveViewModel raceTransponderLiveViewModel in raceEntryLiveViewModel.RaceTransponderLiveViewModels)
                    {
                        //Skip rental check
                        if (duplicateRaceTransponders.Where(x => x.Type == raceTransponderLiveViewModel.Type
                            && x.TransponderNumber == raceTransponderLiveViewModel.TransponderNumber
                            && x.CarID == raceTransponderLiveViewModel.CarID
                            ).Any())
                        {
                            //Check for rental number
                            String transponderRentalDisplay = String.Empty;

                            // A rental suffix is added when the entry's rental transponder number
                            // equals this transponder.
                            if (raceEntryLiveViewModel.TransponderRentalTransponderNumber == raceTransponderLiveViewModel.TransponderNumber)
                            {
                                transponderRentalDisplay = string.Format(" ({0})", DisplayHelper.TransponderRentalDisplay(raceEntryLiveViewModel.TransponderRentalColor, raceEntryLiveViewModel.TransponderRentalNumber));
                            }

                            // Each line ends with a newline, so the joined text shows one
                            // transponder and driver per line.
                            conflictStrings.Add(string.Format("{0}{1} - {2}" + Environment.NewLine, 
                                DisplayHelper.DriverTransponderDisplay(raceTransponderLiveViewModel.TransponderNumber, raceTransponderLiveViewModel.CarID), 
                                transponderRentalDisplay,
                                raceEntryLiveViewModel.DriverName
                                ));
                        }
                    }
                }
            }

            //Remove duplicated conflict strings for display
            conflictStrings = conflictStrings.Distinct().ToList();

            //Generate full string for display
            String conflicts = String.Empty;

            // The distinct lines are joined in the order they were first found.
            foreach (String conflictString in conflictStrings)
            {
                conflicts = conflicts + conflictString;
            }

            // The error message only appears when at least one conflict line has text.
            if (String.IsNullOrWhiteSpace(conflicts) == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("Transponder Duplicates", String.Format("The following transponders are being used by multiple {0} in this race.\n\n{1}\nRemove transponders that match and add new unique transponders before starting the race to avoid scoring issues", DisplayHelper.DriverDisplay(false, true, false), conflicts));
            }
        }
    }
}
