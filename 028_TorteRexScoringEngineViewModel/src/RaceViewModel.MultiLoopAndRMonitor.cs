/*
 * Pushes live race state from this race view model to three optional timing outputs reached
 * through ScoringEngineGlobal.DeviceCenterManager: a multi-loop timing module, a RIDE module and
 * an RMonitor module. Each sender reads the race's entries, flags, clock and the selected event,
 * round or track, turns them into the argument shapes its module expects and hands them over.
 * Every sender returns without sending while practice is running, when ScoringEngineGlobal.IsChild
 * is set, or when its target module is null. The passing and flag senders also return while the
 * race is being recalculated. Exceptions are caught and logged to ErrorLog.txt and never rethrown,
 * so a failed send does not interrupt scoring.
 */
using TorteRex.DeviceCenter.MultiLoopTiming.Module.Data;
using TorteRex.DeviceCenter.Objects.Data;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Forwards one line crossing to the multi-loop timing module, adding the decoder short
        /// name, the crossing source, the current track status and a transponder position letter
        /// taken from the passing record.
        /// </summary>
        public void DeviceCenterMultiLoopTimingModuleQueueLineCrossingMessage(long? passingNumber, string competitionNumber, long uniqueIdentifier, PassingRecordViewModel passingRecordViewModel, decimal elapsedTimeMilliseconds)
        {
            // Checked before the try block, so crossings replayed during a race recalculation are
            // never forwarded again.
            if (this._isRecalculatingRace)
            {
                return;
            }

            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                var decoderShortName = string.Empty;

                // Takes the first decoder whose OrderNumber matches the passing record; when none
                // matches, decoderShortName stays empty and the message is still queued.
                var decoder = ScoringEngineGlobal.DecoderManager.Decoders.Where(x => x.OrderNumber == passingRecordViewModel.DecoderOrderNumber).FirstOrDefault();

                if (decoder is not null)
                {
                    decoderShortName = decoder.ShortName;
                }

                // Both conversions go through MultiLoopHelper; the track status comes from the
                // race's current FlagType, not from the passing record.
                var lineCrossingSource = MultiLoopHelper.ConvertPassingRecordTypeToSource(passingRecordViewModel.Type);
                var trackStatus = MultiLoopHelper.ConvertFlagTypeToTrackStatus(this.FlagType);
                // The position stays "T" unless the record has no pit lane before the crossing and
                // does have one after it; only that combination yields "P".
                var transponderPosition = "T";

                if (passingRecordViewModel.PitLaneOrderNumberBefore.HasValue == false)
                {
                    if (passingRecordViewModel.PitLaneOrderNumberAfter.HasValue)
                    {
                        transponderPosition = "P";
                    }
                }

                // A null passing number is sent as 0, and the elapsed milliseconds are floored to
                // a whole number, so 1234.9 becomes 1234.
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueLineCrossingMessage(passingNumber.GetValueOrDefault(), competitionNumber, uniqueIdentifier, decoderShortName, lineCrossingSource, (long)Math.Floor(elapsedTimeMilliseconds), trackStatus, transponderPosition);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueLineCrossingMessage Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Queues a summary of the race's flag state for the multi-loop timing module, built from
        /// the live timeline records, the remaining laps and the current leader.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueFlagInformation(TimingEngine.Enums.FlagType flagType)
        {
            if (this._isRecalculatingRace)
            {
                return;
            }

            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                var trackStatus = MultiLoopHelper.ConvertFlagTypeToTrackStatus(FlagType);
                // The count of laps already run, for example LengthLaps 20 with LapsLeft 5 gives
                // 15; the same value is passed in two argument slots of the queued message.
                var passingNumber = LengthLaps - LapsLeft;
                // Each of the three calls snapshots the live timeline with ToArray, casts it to
                // RaceTimelineRecordViewModel and asks the timing engine for the time spent under
                // one flag type between the race's start and end; the returned value is multiplied
                // by 1000 before sending.
                var edtmGreenFlag = TimingEngineManager.CalculateMicrosecondsByFlagType(StartMicrosecondsUTC, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), EndMicrosecondsUTC, TimingEngine.Enums.FlagType.Green) * 1000;
                var edtmYellowFlag = TimingEngineManager.CalculateMicrosecondsByFlagType(StartMicrosecondsUTC, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), EndMicrosecondsUTC, TimingEngine.Enums.FlagType.Yellow) * 1000;
                var edtmRedFlag = TimingEngineManager.CalculateMicrosecondsByFlagType(StartMicrosecondsUTC, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), EndMicrosecondsUTC, TimingEngine.Enums.FlagType.Red) * 1000;
                // Counts every yellow entry in the live timeline, so two separate yellow periods
                // give 2.
                var numberOfYellowFlags = RaceTimelineRecordLiveViewModels.Count(x => x.FlagType == TimingEngine.Enums.FlagType.Yellow);
                // Uses Position, not StackingPosition, to find the leader; with no entry at
                // position 1 the leader number sent is null.
                var currentLeaderStartingNumber = RaceEntryLiveViewModels.Where(x => x.Position == 1).FirstOrDefault()?.Number;


                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueFlagInformation(trackStatus, passingNumber, edtmGreenFlag, passingNumber, edtmYellowFlag, 0, edtmRedFlag, numberOfYellowFlags, currentLeaderStartingNumber, "0.0000");
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueFlagInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Queues the entry at stacking position 1 as the new leader, with its sorted lap count and
        /// completed time.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueNewLeaderInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                // When no entry holds stacking position 1, for example before any passing, nothing
                // is queued.
                var raceEntryCurrentLeader = _raceEntryLiveViewModels.Where(x => x.StackingPosition == 1).FirstOrDefault();

                if (raceEntryCurrentLeader is null)
                {
                    return;
                }

                // SortCompletedTime is in decimal seconds and is turned into milliseconds by
                // MultiLoopHelper before sending.
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.QueueNewLeaderInformation(raceEntryCurrentLeader.Number, raceEntryCurrentLeader.StackingPosition, raceEntryCurrentLeader.SortLaps, MultiLoopHelper.ConvertDecimalSecondsToMilliseconds(raceEntryCurrentLeader.SortCompletedTime));
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueNewLeaderInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Rebuilds the full entry list for the multi-loop timing module and replaces it with a
        /// single UpdateEntryInformation call instead of queuing per-entry messages.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueEntryInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                var entryInformationList = new List<DeviceCenter.Objects.Interfaces.IEntryInformation>();

                // Iterates over an array copy of the live entries, so changes to the collection
                // during the loop do not break enumeration.
                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // ResultID is filled from the stacking position and StartPosition from the
                    // entry's OrderNumber.
                    var entryInformation = new DeviceCenter.MultiLoopTiming.Module.Data.EntryInformation
                    {
                        ResultID = raceEntryLiveViewModel.StackingPosition,
                        CompetitorNumber = raceEntryLiveViewModel.Number,
                        UniqueIdentifier = raceEntryLiveViewModel.RaceEntryLID,
                        DriverName = raceEntryLiveViewModel.DriverName,
                        StartPosition = raceEntryLiveViewModel.OrderNumber,
                        Fields = new List<string>(),
                    };

                    // Fields always holds exactly two strings: an empty first field, then the
                    // manufacturer name, or an empty string when the entry has no manufacturer.
                    entryInformation.Fields.Add(string.Empty);
                    entryInformation.Fields.Add(raceEntryLiveViewModel.GlobalManufacturer?.Name ?? string.Empty);

                    entryInformationList.Add(entryInformation);
                }

                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.UpdateEntryInformation(entryInformationList);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueEntryInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends run details for the current race: its RaceLID, the selected event's name, a
        /// description made of Name and Information joined by a space, and the round display text.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueRunInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                // Both the selected event and the current race selection are needed for the call
                // below; without either, nothing is sent.
                if (ScoringEngineGlobal.SelectedEvent is null)
                {
                    return;
                }

                if (_currentRaceSelectionRaceViewModel is null)
                {
                    return;
                }

                // The round text comes from DisplayHelper using the current round.
                var roundTypeOrderNumber = DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound);

                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.UpdateRunInformation(_currentRaceSelectionRaceViewModel.RaceLID, ScoringEngineGlobal.SelectedEvent.Name, Name + " " + Information, roundTypeOrderNumber);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueRunInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends the selected track and its decoder sectors to the multi-loop timing module, with
        /// lengths expressed in inches.
        /// </summary>
        private void DeviceCenterMultiLoopTimingModuleQueueTrackInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.MultiLoopTimingModule is null)
                {
                    return;
                }

                // The current race selection is checked even though the call only uses track and
                // account data, so nothing is sent before a race is selected.
                if (ScoringEngineGlobal.SelectedTrack is null)
                {
                    return;
                }

                if (_currentRaceSelectionRaceViewModel is null)
                {
                    return;
                }

                var multiLoopTimingSectionList = new List<DeviceCenter.Objects.Interfaces.IMultiLoopTimingSection>();

                // Sectors are sent in ascending Number order, each with its short name, length in
                // inches and the short names of its start and end decoders.
                foreach (var trackDecoderSector in ScoringEngineGlobal.TrackDecoderSectors.OrderBy(x => x.Number))
                {
                    var multiLoopTimingSection = new DeviceCenter.MultiLoopTiming.Module.MultiLoopTimingSection
                    {
                        Name = trackDecoderSector.ShortName,
                        LengthInches = trackDecoderSector.LengthInches,
                        StartLabel = trackDecoderSector.StartDecoderShortName,
                        EndLabel = trackDecoderSector.EndDecoderShortName
                    };

                    multiLoopTimingSectionList.Add(multiLoopTimingSection);
                }

                // Track length in meters times 39.3701 inches per meter, rounded to a whole
                // number, then cast to long and float; a 400 m track gives 15748.04, sent as
                // 15748.
                ScoringEngineGlobal.DeviceCenterManager.MultiLoopTimingModule.UpdateTrackInformation(ScoringEngineGlobal.SelectedTrack.LID, ScoringEngineGlobal.SelectedTrack.Name, ScoringEngineGlobal.Account.Name, (float)(long)Math.Round((ScoringEngineGlobal.SelectedTrack?.LengthMeters ?? 0) * 39.3701m), multiLoopTimingSectionList);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterMultiLoopTimingModuleQueueTrackInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends a RIDE update holding the selected round and race order numbers, the elapsed
        /// minutes and seconds, up to ten car numbers in live order, the highest lap count seen and
        /// the cars flagged as needing to qualify.
        /// </summary>
        private void DeviceCenterRIDEUpdateRace()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RIDEModule is null)
                {
                    return;
                }

                // raceEntries receives at most ten car numbers and needsToQualify at most ten;
                // leadDriverLap starts at 0 and only grows.
                var raceEntries = new List<long>();
                long leadDriverLap = 0;
                var needsToQualify = new List<long>();
                var count = 0;

                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // The lap and qualifying checks run before the count check below, so on the
                    // eleventh entry they still run before the loop breaks, and that entry's laps
                    // and qualifying state are included.
                    if (leadDriverLap < raceEntryLiveViewModel.SortLaps)
                    {
                        leadDriverLap = raceEntryLiveViewModel.SortLaps;
                    }

                    if (needsToQualify.Count < 10)
                    {
                        // A car is listed when its live estimated qualifying position number is
                        // lower than its position at the start, for example live 8 against start
                        // 12.
                        if (raceEntryLiveViewModel.SortLiveEstimatedQualifyingPosition < raceEntryLiveViewModel.SortStartEstimatedQualifyingPosition)
                        {
                            needsToQualify.Add(raceEntryLiveViewModel.CarNumber);
                        }
                    }

                    count++;

                    // With 25 entries, count reaches 11 on the eleventh one and the loop exits
                    // before adding it, leaving ten car numbers.
                    if (count > 10)
                    {
                        break;
                    }

                    raceEntries.Add(raceEntryLiveViewModel.CarNumber);
                }

                long timeElapsedMinutes = 0;
                long timeElapsedSeconds = 0;
                long timeUntilStartMinutes = 0;
                long timeUntilStartSeconds = 0;

                // While the time-until-start display is visible, the time table clock is used;
                // otherwise the race's elapsed time is used. A null clock gives 0 minutes and 0
                // seconds.
                if (this.IsTimeUntilStartVisible)
                {
                    timeElapsedMinutes = (this.TimeTableWorker.ClockTimeSpan == null) ? 0 : this.TimeTableWorker.ClockTimeSpan.Value.Minutes;
                    timeElapsedSeconds = (this.TimeTableWorker.ClockTimeSpan == null) ? 0 : this.TimeTableWorker.ClockTimeSpan.Value.Seconds;
                }
                else
                {
                    // Minutes and Seconds are TimeSpan components, not totals, so an elapsed
                    // 1:05:30 gives 5 minutes and 30 seconds.
                    timeElapsedMinutes = this.SortTimeElapsed.Minutes;
                    timeElapsedSeconds = this.SortTimeElapsed.Seconds;
                }
             
                // A negative time span has negative components; both are clamped to 0 so the
                // update never carries negative values.
                if (timeElapsedMinutes < 0)
                {
                    timeElapsedMinutes = 0;
                }

                if (timeElapsedSeconds <= 0)
                {
                    timeElapsedSeconds = 0;
                }

                // Uses ScoringEngineGlobal.SelectedRound and CurrentRaceSelectionRaceViewModel
                // without null checks; if either is null, the resulting exception is caught and
                // logged.
                ScoringEngineGlobal.DeviceCenterManager.RIDEModule.SendUpdate(ScoringEngineGlobal.SelectedRound.OrderNumber, CurrentRaceSelectionRaceViewModel.RaceOrderNumber, timeElapsedMinutes, timeElapsedSeconds, raceEntries, leadDriverLap, needsToQualify);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRIDEUpdateRace Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Re-sends the complete RMonitor picture in a fixed order: competitors, run, class,
        /// settings, race standings, then practice and qualifying standings. Each call has its own
        /// guards and catch, so a failure in one does not stop the later ones.
        /// </summary>
        private void DeviceCenterRMonitorModuleSendRefresh()
        {
            this.DeviceCenterRMontiorModuleCompetitorInformation();
            this.DeviceCenterRMontiorModuleRunInformation();
            this.DeviceCenterRMontiorModuleClassInformation();
            this.DeviceCenterRMontiorModuleSettingInformation();
            this.DeviceCenterRMontiorModuleRaceInformation();
            this.DeviceCenterRMontiorModulePracticeQualifyingInformation();
        }

        /// <summary>
        /// Sets the values the RMonitor module reports in its heartbeat: laps to go, time to go,
        /// race time and a flag status text.
        /// </summary>
        private void DeviceCenterRMonitorModuleUpdateHeartbeatProperties()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.LapsToGo = this._lapsLeft;

                // TimeToGo is the remaining race time only for time-length races; clock and lap
                // races send zero, and any other length type leaves the previous value untouched.
                if (this.LengthType == TimingEngine.Enums.LengthType.Time)
                {
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.TimeToGo = this._raceTimeRemaining;
                }
                else if (this.LengthType == TimingEngine.Enums.LengthType.Clock)
                {
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.TimeToGo = TimeSpan.Zero;
                }
                else if (this.LengthType == TimingEngine.Enums.LengthType.Laps)
                {
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.TimeToGo = TimeSpan.Zero;
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.RaceTime = this.SortTimeElapsed;

                // Every flag text is exactly six characters, with shorter words padded by trailing
                // spaces; no race running or an unlisted race state gives "Green ".
                string flagStatus = "Green ";

                if (!ScoringEngineGlobal.IsRaceRunning)
                {
                    flagStatus = "Green ";
                }
                else if (_raceState == RaceState.RaceRunning || _raceState == RaceState.RaceEndedRunning)
                {
                    // Furled is sent as "Purple" and Checkered as the shortened "Checkd"; a flag
                    // type not listed here keeps "Green ".
                    switch (FlagType)
                    {
                        case TimingEngine.Enums.FlagType.Green:
                            flagStatus = "Green ";
                            break;
                        case TimingEngine.Enums.FlagType.Yellow:
                            flagStatus = "Yellow";
                            break;
                        case TimingEngine.Enums.FlagType.Red:
                            flagStatus = "Red   ";
                            break;
                        case TimingEngine.Enums.FlagType.Furled:
                            flagStatus = "Purple";
                            break;
                        case TimingEngine.Enums.FlagType.White:
                            flagStatus = "White ";
                            break;
                        case TimingEngine.Enums.FlagType.Checkered:
                            flagStatus = "Checkd";
                            break;
                    }
                }
                else if (_raceState == RaceState.RaceFinished || _raceState == RaceState.RaceResultPending || _raceState == RaceState.RaceResultFinalized)
                {
                    // The finished, result-pending and finalized states all report "Finish"
                    // regardless of the current flag.
                    flagStatus = "Finish";
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.FlagStatus = flagStatus;
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMonitorModuleUpdateHeartbeatProperties Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends competitor details for every live entry to the RMonitor module, making two
        /// CompetitorInformation calls per entry.
        /// </summary>
        private void DeviceCenterRMontiorModuleCompetitorInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // The first call passes the transponder display in the third slot and the
                    // class LID as the last argument.
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.CompetitorInformation(raceEntryLiveViewModel.Number, raceEntryLiveViewModel.Number, raceEntryLiveViewModel.TransponderDisplay, raceEntryLiveViewModel.DriverFirstName, raceEntryLiveViewModel.DriverLastName, raceEntryLiveViewModel.Country?.Name, raceEntryLiveViewModel.EventRegistration.RaceClassLID);

                    // The second call passes the class LID in the third slot and an empty string
                    // as the last argument; the name and country arguments match the first call,
                    // and a null country is sent as null.
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.CompetitorInformation(raceEntryLiveViewModel.Number, raceEntryLiveViewModel.Number, raceEntryLiveViewModel.EventRegistration.RaceClassLID, raceEntryLiveViewModel.DriverFirstName, raceEntryLiveViewModel.DriverLastName, raceEntryLiveViewModel.Country?.Name, string.Empty);
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleCompetitorInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        private void DeviceCenterRMontiorModuleRunInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                // A missing selected race is sent as LID 0, with Name and Information joined by a
                // space as the run description.
                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.RunInformation(ScoringEngineGlobal.SelectedRace?.LID ?? 0, $"{Name} {Information}");
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleRunInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        private void DeviceCenterRMontiorModuleClassInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                // Uses the selected race's LID, or 0, as the class identifier and the race Name as
                // the class name.
                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.ClassInformation(ScoringEngineGlobal.SelectedRace?.LID ?? 0, Name);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleClassInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends two setting records to the RMonitor module: the track name and the track length.
        /// </summary>
        private void DeviceCenterRMontiorModuleSettingInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                if (ScoringEngineGlobal.SelectedTrack is null)
                {
                    return;
                }

                var trackName = ScoringEngineGlobal.SelectedTrack.Name;

                // Names longer than 40 characters are cut to their first 40; shorter names, or a
                // null name, are sent as they are.
                if (trackName?.Length > 40)
                {
                    trackName = ScoringEngineGlobal.SelectedTrack.Name?.Substring(0, 40);
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.SettingInformation("TRACKNAME", trackName);

                // The length in meters is converted with the imperial unit type and rounded to
                // three decimals before being turned into a string.
                var trackLength = Math.Round(TimingEngine.Helpers.SpeedHelper.ConvertLengthMetersToKilometersOrMiles(ScoringEngineGlobal.SelectedTrack.LengthMeters, TimingEngine.Enums.MeasurementUnitType.Imperial), 3).ToString();

                if (trackLength.Length > 8)
                {
                    trackName = ScoringEngineGlobal.SelectedTrack.Name?.Substring(0, 8);
                }

                // trackLength is sent as built above; the length check before this line only
                // changes trackName, which has already been sent.
                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.SettingInformation("TRACKLENGTH", trackLength);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleClassInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends each live entry's stacking position, number, completed laps and completed time as
        /// race standings.
        /// </summary>
        private void DeviceCenterRMontiorModuleRaceInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // The completed time in decimal seconds is rounded to the millisecond, so 83.456
                    // becomes a TimeSpan of exactly 1:23.456 (double seconds would give 1:23.455).
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.RaceInformation(raceEntryLiveViewModel.StackingPosition, raceEntryLiveViewModel.Number, raceEntryLiveViewModel.SortCompletedLaps, TimeSpan.FromMilliseconds((long)Math.Round(raceEntryLiveViewModel.SortCompletedTime * 1000m, MidpointRounding.AwayFromZero)));
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleRaceInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends each live entry's stacking position, number, completed laps and fastest lap as
        /// practice and qualifying standings.
        /// </summary>
        private void DeviceCenterRMontiorModulePracticeQualifyingInformation()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // decimal.MaxValue marks an entry with no fastest lap, and it is sent as a
                    // zero lap time. Converting it to milliseconds would overflow.
                    ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.PracticeQualifyingInformation(raceEntryLiveViewModel.StackingPosition, raceEntryLiveViewModel.Number, raceEntryLiveViewModel.SortCompletedLaps, raceEntryLiveViewModel.SortFastestLap == decimal.MaxValue ? TimeSpan.Zero : TimeSpan.FromMilliseconds((long)Math.Round(raceEntryLiveViewModel.SortFastestLap * 1000m, MidpointRounding.AwayFromZero)));
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModulePracticeQualifyingInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Starts an RMonitor record using the local time of day and today's local date.
        /// </summary>
        private void DeviceCenterRMontiorModuleInitRecord()
        {
            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.InitRecord(DateTime.Now.TimeOfDay, DateTime.Today);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMontiorModuleInitRecord Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Forwards one passing, already expressed as lap and total time spans, to the RMonitor
        /// module.
        /// </summary>
        public void DeviceCenterRMonitorPassingInformation(string registrationNumber, TimeSpan lapTime, TimeSpan totalTime)
        {
            // As with line crossings, passings replayed while the race is being recalculated are
            // not forwarded.
            if (_isRecalculatingRace)
            {
                return;
            }

            try
            {
                if (ScoringEngineGlobal.IsPracticeRunning)
                {
                    return;
                }

                if (ScoringEngineGlobal.IsChild)
                {
                    return;
                }

                if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule is null)
                {
                    return;
                }

                ScoringEngineGlobal.DeviceCenterManager.RMonitorModule.PassingInformation(registrationNumber, lapTime, totalTime);
            }
            catch (Exception ex)
            {
                Logging.Logger.Log("DeviceCenterRMonitorPassingInformation Error", ex.ToString(), "ErrorLog.txt");
            }
        }
    }
}
