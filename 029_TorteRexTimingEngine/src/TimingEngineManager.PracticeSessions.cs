/*
 * Turns raw passings into practice-session records and ranks the sessions. ProcessPassingRecord
 * handles one passing: it may set the controlled start and reaction time, closes or opens a speed
 * trap, pit visit and sector, counts joker-lane passes and builds the lap, returning the new
 * records without storing them. State that spans passings (the open trap, pit visit and sector,
 * the joker and pit marks on the lap in progress, the start times) lives on the session object and
 * is changed in place. Totals, completion, positions and gaps come from separate public methods
 * that read the stored lists and CompletedLaps, so they see only records the caller has already
 * added and refreshed. Matching helpers pick the session a passing or GPS fix belongs to, and a
 * GPS fix over the speed limit can disqualify it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.TimingEngine
{
    public static partial class TimingEngineManager
    {
        #region Methods

        /// <summary>
        /// Runs one passing through a practice session: sector, pit lane, speed trap, joker lane
        /// and the lap. The new records are returned; the caller adds them to the session's lists.
        /// </summary>
        public static (PracticeLapViewModel newPracticeLapViewModel, PracticeSectorViewModel newPracticeSectorViewModel, PracticePitStopViewModel newPracticePitStopViewModel, PracticeSpeedTrapViewModel newPracticeSpeedTrapViewModel, PracticeJokerLaneViewModel newPracticeJokerLaneViewModel) ProcessPassingRecord(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel, decimal trackLengthMeters, StartType startType, LapMode lapMode, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH, long paceTimeMinutes, bool isLapLimit, long lapLimitCount, List<PracticeSessionTimelineRecordViewModel> practiceSessionTimelineRecordViewModels)
        {
            // With either argument null nothing changes and all five results are null.
            if (practiceSessionViewModel == null || passingRecordViewModel == null)
            {
                return (null, null, null, null, null);
            }

            // Only the first start trigger of a controlled start sets the start time, since later
            // ones find it set, and reaction time is taken right then. With no stored valid or
            // breakout lap, ProcessPracticeLap then measures from this time, so a start trigger
            // that also counts laps makes no lap: its time equals the lap start.
            if (startType == StartType.Controlled && passingRecordViewModel.IsStartTrigger && practiceSessionViewModel.DragRaceStartMicrosecondsUTC == null)
            {
                practiceSessionViewModel.DragRaceStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                CalculateReactionTime(practiceSessionViewModel, startType, practiceSessionTimelineRecordViewModels);
            }

            // Pit lane runs before the lap, so a pit entry or exit on this passing already marks
            // the lap it closes as a pit-lane lap.
            PracticeSpeedTrapViewModel practiceSpeedTrapViewModel = ProcessPracticeSpeedTrap(practiceSessionViewModel, passingRecordViewModel, isSpeedTrapMaximumEnabled, speedTrapMaximumSpeedKPH);
            PracticePitStopViewModel practicePitStopViewModel = ProcessPracticePitLane(practiceSessionViewModel, passingRecordViewModel);
            PracticeJokerLaneViewModel practiceJokerLaneViewModel = null;

            // Each joker trigger adds one pass and marks the lap in progress, a mark cleared only
            // when a valid lap closes; a missing lane order number is stored as lane 1. The lap
            // numbers this and the trap, pit and sector records take from CompletedLaps + 1 are
            // only as current as the last UpdatePracticeSessionStatistics call.
            if (passingRecordViewModel.IsJokerLaneTrigger)
            {
                practiceSessionViewModel.IsJokerLaneLap = true;
                practiceSessionViewModel.JokerLanePassedCount = practiceSessionViewModel.JokerLanePassedCount + 1;
                practiceJokerLaneViewModel = new PracticeJokerLaneViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = true,
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    JokerLaneNumber = passingRecordViewModel.JokerLaneOrderNumber ?? 1,
                    LapNumber = practiceSessionViewModel.CompletedLaps + 1
                };
            }

            PracticeSectorViewModel practiceSectorViewModel = null;

            // A sector record needs this line to change sector while a sector is open and the open
            // one is the sector this line ends. Its time runs from when that sector opened: opened
            // at 10,000,000 µs and passed at 32,500,000 gives 22.5 s. A zero or negative time, or
            // IsValidSector false, marks it invalid; null counts as valid.
            if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter && practiceSessionViewModel.SectorMicrosecondsUTC != null && practiceSessionViewModel.SectorOrderNumber == passingRecordViewModel.SectorOrderNumberBefore)
            {
                decimal sectorTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - practiceSessionViewModel.SectorMicrosecondsUTC.Value);

                practiceSectorViewModel = new PracticeSectorViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = sectorTimeSeconds > 0 && (passingRecordViewModel.IsValidSector ?? true),
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    SectorNumber = passingRecordViewModel.SectorOrderNumberBefore,
                    SectorTimeSeconds = sectorTimeSeconds,
                    LapNumberStart = practiceSessionViewModel.SectorStartLapNumber,
                    LapNumberFinish = practiceSessionViewModel.CompletedLaps + 1
                };
            }

            PracticeLapViewModel practiceLapViewModel = ProcessPracticeLap(practiceSessionViewModel, passingRecordViewModel, trackLengthMeters, startType, minimumLapTimeSeconds, maximumLapTimeSeconds, paceTimeMinutes, isLapLimit, lapLimitCount, practiceSessionTimelineRecordViewModels);

            UpdateSectorSwitchInformation(practiceSessionViewModel, passingRecordViewModel);

            // The lap this passing closes is not in the list yet, so the new sector starts one lap later.
            if (practiceLapViewModel != null && practiceLapViewModel.IsValid && practiceSessionViewModel.SectorMicrosecondsUTC == passingRecordViewModel.MicrosecondsUTC)
            {
                practiceSessionViewModel.SectorStartLapNumber = practiceSessionViewModel.SectorStartLapNumber + 1;
            }

            practiceSessionViewModel.DecoderOrderNumber = passingRecordViewModel.DecoderOrderNumber;

            return (practiceLapViewModel, practiceSectorViewModel, practicePitStopViewModel, practiceSpeedTrapViewModel, practiceJokerLaneViewModel);
        }

        /// <summary>
        /// A practice lap runs from the last lap (or the session's start); quicker than the minimum
        /// or under a red flag it is invalid, longer than the maximum it is a breakout that starts
        /// a new run.
        /// </summary>
        private static PracticeLapViewModel ProcessPracticeLap(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel, decimal trackLengthMeters, StartType startType, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, long paceTimeMinutes, bool isLapLimit, long lapLimitCount, List<PracticeSessionTimelineRecordViewModel> practiceSessionTimelineRecordViewModels)
        {
            // Only lap-counting lines make laps, and none once the session is marked complete.
            if (passingRecordViewModel.IsLapCounter == false || practiceSessionViewModel.IsComplete)
            {
                return null;
            }

            // With a lap limit above 0, no more laps are made once the stored list holds that many
            // valid laps. This counts the list, not CompletedLaps, so it holds before statistics
            // are refreshed.
            if (isLapLimit && lapLimitCount > 0 && practiceSessionViewModel.PracticeLapViewModels.Count(x => x.IsValid) >= lapLimitCount)
            {
                return null;
            }

            // The lap runs from the latest valid or breakout lap, so an invalid lap that is not a
            // breakout does not restart timing and the next one still runs from the last good
            // crossing. With no such lap, a controlled start measures from its start trigger when
            // one was seen, else from the session start.
            PracticeLapViewModel lastPracticeLapViewModel = practiceSessionViewModel.PracticeLapViewModels.Where(x => x.IsValid || x.IsBreakout).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();
            long lapStartMicrosecondsUTC = lastPracticeLapViewModel?.MicrosecondsUTC ?? (startType == StartType.Controlled ? practiceSessionViewModel.DragRaceStartMicrosecondsUTC ?? practiceSessionViewModel.StartMicrosecondsUTC : practiceSessionViewModel.StartMicrosecondsUTC);

            // A passing at or before the lap start, such as a repeated or out-of-order time, makes
            // no lap.
            if (passingRecordViewModel.MicrosecondsUTC <= lapStartMicrosecondsUTC)
            {
                return null;
            }

            // Start 100,000,000 µs and passing 131,250,000 give 31.25 s; with minimum 20 and
            // maximum 60 it is valid, with maximum 30 it is a breakout and so invalid. A maximum
            // of 0 or less turns breakouts off.
            decimal lapTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - lapStartMicrosecondsUTC);
            bool isBreakout = maximumLapTimeSeconds > 0 && lapTimeSeconds > maximumLapTimeSeconds;
            bool isValid = !isBreakout && lapTimeSeconds >= minimumLapTimeSeconds;

            // The flag in force is the latest timeline flag at or before the passing; red or red
            // lights voids the lap but leaves its breakout state. A null timeline counts as empty.
            var flagRecord = (practiceSessionTimelineRecordViewModels ?? new List<PracticeSessionTimelineRecordViewModel>()).Where(x => x.FlagType != null && x.MicrosecondsUTC <= passingRecordViewModel.MicrosecondsUTC).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

            if (flagRecord != null && (flagRecord.FlagType == FlagType.Red || flagRecord.FlagType == FlagType.RedLights))
            {
                isValid = false;
            }

            // An edited passing's own valid and breakout values win where set, even over a red
            // flag; null keeps the computed value.
            if (passingRecordViewModel.IsEdited)
            {
                isValid = passingRecordViewModel.IsValidLap ?? isValid;
                isBreakout = passingRecordViewModel.IsBreakout ?? isBreakout;
            }

            long validLapCount = practiceSessionViewModel.PracticeLapViewModels.Count(x => x.IsValid);
            // A valid lap takes the next number; any other repeats the last valid number, or 1
            // before the first: with 4 valid laps stored, a valid lap is 5 and an invalid one 4.
            long lapNumber = isValid ? validLapCount + 1 : Math.Max(validLapCount, 1);
            // Elapsed time counts from the session start even when the lap timing uses the start
            // trigger.
            decimal elapsedTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - practiceSessionViewModel.StartMicrosecondsUTC);

            // Race-line speed is metres per second times 3.6: 400 m in 25 s is 16 m/s, 57.6 km/h;
            // no track length leaves it null. A lap counts as pit-lane if marked or still inside
            // the pit lane.
            var practiceLapViewModel = new PracticeLapViewModel
            {
                IsEdited = passingRecordViewModel.IsEdited,
                LapType = passingRecordViewModel.Type,
                IsForced = passingRecordViewModel.IsForced,
                IsValid = isValid,
                IsBreakout = isBreakout,
                IsJokerLaneLap = practiceSessionViewModel.IsJokerLaneLap,
                IsPitLaneLap = practiceSessionViewModel.IsPitLaneLap || practiceSessionViewModel.PitLaneOrderNumberActive != null,
                MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                LapStartMicrosecondsUTC = lapStartMicrosecondsUTC,
                SignalStrength = passingRecordViewModel.SignalStrength,
                LapNumber = lapNumber,
                LapTimeSeconds = lapTimeSeconds,
                ElapsedTimeSeconds = elapsedTimeSeconds,
                RaceLineKPH = trackLengthMeters > 0 && lapTimeSeconds > 0 ? Math.Round(trackLengthMeters / lapTimeSeconds * 3.6m, 3) : null
            };

            if (isValid)
            {
                // Pace: the laps the average valid lap gives over the pace time, and their time.
                decimal averageLapSeconds = (practiceSessionViewModel.PracticeLapViewModels.Where(x => x.IsValid).Sum(x => x.LapTimeSeconds) + lapTimeSeconds) / lapNumber;
                // The average includes this lap and divides by its number, which here equals the
                // valid lap count including it. Floor keeps whole laps: a 30 s average over 20
                // minutes gives 1,200 / 30 = 40 laps and 1,200.000 s. With no pace time the pace
                // is the laps driven so far.
                long paceLaps = paceTimeMinutes > 0 && averageLapSeconds > 0 ? (long)Math.Floor(paceTimeMinutes * 60 / averageLapSeconds) : lapNumber;

                practiceLapViewModel.PaceLaps = paceLaps;
                practiceLapViewModel.PaceTotalTimeSeconds = Math.Round(paceLaps * averageLapSeconds, 3);
                // Only a valid lap ends the lap in progress: the joker and this-lap speed marks
                // reset and the pit mark stays only while still in pit lane. Invalid and breakout
                // laps leave them set, so they carry onto the next valid lap.
                practiceSessionViewModel.IsJokerLaneLap = false;
                practiceSessionViewModel.IsPitLaneLap = practiceSessionViewModel.PitLaneOrderNumberActive != null;
                practiceSessionViewModel.SpeedTrapKPHThisLap = null;
            }

            return practiceLapViewModel;
        }

        /// <summary>
        /// Closes an open trap when this passing ends it, then lets the same passing open the next,
        /// so one line can end one trap and begin another.
        /// </summary>
        private static PracticeSpeedTrapViewModel ProcessPracticeSpeedTrap(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH)
        {
            PracticeSpeedTrapViewModel practiceSpeedTrapViewModel = null;

            // The trap this line ends must be the one open; a passing that ends any other leaves
            // it open.
            if (passingRecordViewModel.SpeedTrapOrderNumberBefore != null && practiceSessionViewModel.SpeedTrapOrderNumberActive == passingRecordViewModel.SpeedTrapOrderNumberBefore && practiceSessionViewModel.SpeedTrapStartMicrosecondsUTC != null)
            {
                decimal speedTrapTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - practiceSessionViewModel.SpeedTrapStartMicrosecondsUTC.Value);

                // Speed is the trap length over its time: 50 m in 1.8 s is 100.000 km/h. Without a
                // positive time and length no record is made, but the trap still closes below.
                if (speedTrapTimeSeconds > 0 && passingRecordViewModel.SpeedTrapBeforeLengthMeters != null && passingRecordViewModel.SpeedTrapBeforeLengthMeters > 0)
                {
                    decimal speedTrapKPH = Math.Round(passingRecordViewModel.SpeedTrapBeforeLengthMeters.Value / speedTrapTimeSeconds * 3.6m, 3);
                    // Over the enabled maximum the record is kept but invalid and does not update
                    // the last or this-lap speed.
                    bool isValid = !(isSpeedTrapMaximumEnabled && speedTrapKPH > speedTrapMaximumSpeedKPH);

                    practiceSpeedTrapViewModel = new PracticeSpeedTrapViewModel
                    {
                        IsEdited = passingRecordViewModel.IsEdited,
                        IsValid = isValid,
                        MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                        SpeedTrapNumber = passingRecordViewModel.SpeedTrapOrderNumberBefore.Value,
                        SpeedTrapKPH = speedTrapKPH,
                        LapNumberStart = practiceSessionViewModel.SpeedTrapStartLapNumber,
                        LapNumberFinish = practiceSessionViewModel.CompletedLaps + 1
                    };

                    if (isValid)
                    {
                        // The diff is against the previous valid speed; the first one leaves it
                        // null.
                        practiceSessionViewModel.LastSpeedTrapKPHDiff = practiceSessionViewModel.LastSpeedTrapKPH == null ? null : speedTrapKPH - practiceSessionViewModel.LastSpeedTrapKPH;
                        practiceSessionViewModel.LastSpeedTrapKPH = speedTrapKPH;
                        practiceSessionViewModel.SpeedTrapKPHThisLap = speedTrapKPH;
                    }
                }

                practiceSessionViewModel.SpeedTrapOrderNumberActive = null;
                practiceSessionViewModel.SpeedTrapStartMicrosecondsUTC = null;
            }

            ProcessSpeedTrapStart(practiceSessionViewModel, passingRecordViewModel);

            return practiceSpeedTrapViewModel;
        }

        /// <summary>
        /// A passing is either an exit or an entry, never both, since the exit branch returns. An
        /// exit needs the line to leave the same pit lane that was entered.
        /// </summary>
        private static PracticePitStopViewModel ProcessPracticePitLane(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel)
        {
            if (practiceSessionViewModel.PitLaneOrderNumberActive != null && practiceSessionViewModel.PitLaneInMicrosecondsUTC != null && passingRecordViewModel.PitLaneOrderNumberBefore != null && passingRecordViewModel.PitLaneOrderNumberBefore == practiceSessionViewModel.PitLaneOrderNumberActive && passingRecordViewModel.PitLaneOrderNumberAfter != passingRecordViewModel.PitLaneOrderNumberBefore)
            {
                // In at 60,000,000 µs and out at 82,400,000 gives 22.4 s; zero or negative is kept
                // but invalid.
                decimal pitStopTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - practiceSessionViewModel.PitLaneInMicrosecondsUTC.Value);

                var practicePitStopViewModel = new PracticePitStopViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = pitStopTimeSeconds > 0,
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    PitStopNumber = practiceSessionViewModel.PitLaneOrderNumberActive.Value,
                    PitStopTimeSeconds = pitStopTimeSeconds,
                    LapNumberStart = practiceSessionViewModel.PitLaneInLapNumber,
                    LapNumberFinish = practiceSessionViewModel.CompletedLaps + 1
                };

                practiceSessionViewModel.PitLaneCount = practiceSessionViewModel.PitLaneCount + 1;
                practiceSessionViewModel.PitLaneTime = pitStopTimeSeconds;
                // The prior visit's time moves down before this one is stored.
                practiceSessionViewModel.PitLanePreviousLastEnterTime = practiceSessionViewModel.PitLaneLastEnterTime;
                practiceSessionViewModel.PitLaneLastEnterTime = TimeSpan.FromSeconds((double)pitStopTimeSeconds);
                practiceSessionViewModel.PitLaneOrderNumberActive = null;
                practiceSessionViewModel.PitLaneInMicrosecondsUTC = null;

                return practicePitStopViewModel;
            }

            // An entry is a line going from outside any pit lane into one; an entry while a visit
            // is open restarts it without a record.
            if (passingRecordViewModel.PitLaneOrderNumberAfter != null && passingRecordViewModel.PitLaneOrderNumberBefore == null)
            {
                practiceSessionViewModel.PitLaneOrderNumberActive = passingRecordViewModel.PitLaneOrderNumberAfter;
                practiceSessionViewModel.PitLaneInMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                practiceSessionViewModel.PitLaneInLapNumber = practiceSessionViewModel.CompletedLaps + 1;
                practiceSessionViewModel.IsPitLaneLap = true;
            }

            return null;
        }

        /// <summary>
        /// Opens the speed trap a passing's line starts.
        /// </summary>
        public static void ProcessSpeedTrapStart(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel)
        {
            if (practiceSessionViewModel == null || passingRecordViewModel == null)
            {
                return;
            }

            // A line with the same trap before and after, or none after, opens nothing; otherwise
            // an open trap is replaced without a record.
            if (passingRecordViewModel.SpeedTrapOrderNumberAfter == null || passingRecordViewModel.SpeedTrapOrderNumberAfter == passingRecordViewModel.SpeedTrapOrderNumberBefore)
            {
                return;
            }

            practiceSessionViewModel.SpeedTrapOrderNumberActive = passingRecordViewModel.SpeedTrapOrderNumberAfter;
            practiceSessionViewModel.SpeedTrapStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
            practiceSessionViewModel.SpeedTrapStartLapNumber = practiceSessionViewModel.CompletedLaps + 1;
        }

        /// <summary>
        /// Moves a practice session to the sector a passing's line opens, starting it on the next lap.
        /// </summary>
        public static void UpdateSectorSwitchInformation(PracticeSessionViewModel practiceSessionViewModel, PassingRecordViewModel passingRecordViewModel)
        {
            if (practiceSessionViewModel == null || passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.SectorOrderNumberBefore == passingRecordViewModel.SectorOrderNumberAfter)
            {
                return;
            }

            // An edit marking the sector invalid leaves the earlier sector open, so the next
            // sector time runs across this line.
            if (passingRecordViewModel.IsEdited && passingRecordViewModel.IsValidSector == false)
            {
                return;
            }

            practiceSessionViewModel.SectorOrderNumber = passingRecordViewModel.SectorOrderNumberAfter;
            practiceSessionViewModel.SectorMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
            // Counts valid laps in the list, which lacks any lap this passing closes;
            // ProcessPassingRecord adds one for that case. Unlike CompletedLaps, this needs no
            // statistics refresh.
            practiceSessionViewModel.SectorStartLapNumber = practiceSessionViewModel.PracticeLapViewModels.Count(x => x.IsValid) + 1;
        }

        /// <summary>
        /// Controlled starts: the time from the latest green light of the session's lane to its
        /// start passing, set once; negative is a false start.
        /// </summary>
        public static void CalculateReactionTime(PracticeSessionViewModel practiceSessionViewModel, StartType startType, List<PracticeSessionTimelineRecordViewModel> practiceSessionTimelineRecordViewModels)
        {
            // Set once: a session that already has a reaction time, or has no start trigger yet,
            // is left alone.
            if (practiceSessionViewModel == null || practiceSessionViewModel.ReactionTime != null || practiceSessionViewModel.DragRaceStartMicrosecondsUTC == null || practiceSessionTimelineRecordViewModels == null)
            {
                return;
            }

            if (startType != StartType.Controlled && startType != StartType.DragRace)
            {
                return;
            }

            // Uses the latest green light since the session start for this lane or for all lanes
            // (null lane), with the lane matched against ManualNumber.
            var greenLight = practiceSessionTimelineRecordViewModels.Where(x => x.LightType == LightType.GreenLight && x.MicrosecondsUTC >= practiceSessionViewModel.StartMicrosecondsUTC && (x.LaneNumber == null || x.LaneNumber == practiceSessionViewModel.ManualNumber)).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

            // ProcessPassingRecord calls this only when it first sets the start, so a green light
            // logged afterward is seen only if this is called again.
            if (greenLight == null)
            {
                return;
            }

            // Trigger at 5,000,350,000 µs and green at 5,000,000,000 give 0.35 s; a trigger before
            // the light gives a negative time.
            practiceSessionViewModel.ReactionTime = TimeHelper.ConvertMicrosecondsToSeconds(practiceSessionViewModel.DragRaceStartMicrosecondsUTC.Value - greenLight.MicrosecondsUTC);

            if (practiceSessionViewModel.ReactionTime < 0)
            {
                practiceSessionViewModel.IsFalseStart = true;
            }
        }

        /// <summary>
        /// A practice session's laps, time and lap statistics from its valid laps.
        /// </summary>
        public static void UpdatePracticeSessionStatistics(PracticeSessionViewModel practiceSessionViewModel)
        {
            if (practiceSessionViewModel == null || practiceSessionViewModel.PracticeLapViewModels == null)
            {
                return;
            }

            // Only valid laps in time order feed the totals; the CompletedLaps set here is what
            // the next-lap numbers and IsComplete read.
            var validPracticeLapViewModels = practiceSessionViewModel.PracticeLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();
            var lapStatistics = CalculateLapStatistics(validPracticeLapViewModels.Select(x => x.LapTimeSeconds).ToList(), validPracticeLapViewModels.Select(x => x.LapTimeSeconds).ToList());

            practiceSessionViewModel.CompletedLaps = validPracticeLapViewModels.Count;
            practiceSessionViewModel.CompletedTime = validPracticeLapViewModels.Sum(x => x.LapTimeSeconds);
            practiceSessionViewModel.FastestLap = lapStatistics.FastestLap;
            // Ties on time go to the lower lap number; no valid laps gives null.
            practiceSessionViewModel.FastestLapNumber = validPracticeLapViewModels.OrderBy(x => x.LapTimeSeconds).ThenBy(x => x.LapNumber).FirstOrDefault()?.LapNumber;
            practiceSessionViewModel.SecondFastestLap = lapStatistics.SecondFastestLap;
            practiceSessionViewModel.ThirdFastestLap = lapStatistics.ThirdFastestLap;
            practiceSessionViewModel.AverageLap = lapStatistics.AverageLap;
            practiceSessionViewModel.Top5Average = lapStatistics.Top5Average;
            practiceSessionViewModel.Top10Average = lapStatistics.Top10Average;
            practiceSessionViewModel.Top15Average = lapStatistics.Top15Average;
            practiceSessionViewModel.Top2Consecutive = lapStatistics.Top2Consecutive;
            practiceSessionViewModel.Top3Consecutive = lapStatistics.Top3Consecutive;
            practiceSessionViewModel.StandardDeviation = lapStatistics.StandardDeviation;
            practiceSessionViewModel.ConsistencyPercent = lapStatistics.ConsistencyPercent;
            // Max over an empty sequence of nullable values returns null rather than throwing.
            practiceSessionViewModel.FastestRaceLineKPH = validPracticeLapViewModels.Where(x => x.RaceLineKPH != null).Max(x => x.RaceLineKPH);

            var validPracticeSpeedTrapViewModels = practiceSessionViewModel.PracticeSpeedTrapViewModels.Where(x => x.IsValid).ToList();
            practiceSessionViewModel.FastestSpeedTrapKPH = validPracticeSpeedTrapViewModels.Count > 0 ? validPracticeSpeedTrapViewModels.Max(x => x.SpeedTrapKPH) : null;
        }

        /// <summary>
        /// A practice session is complete when it has reached the lap limit.
        /// </summary>
        public static bool IsComplete(PracticeSessionViewModel practiceSessionViewModel, bool isLapLimit, long lapLimitCount)
        {
            // A limit of 10 is reached at CompletedLaps 10. This follows the last statistics
            // refresh, whereas ProcessPracticeLap's own cut-off counts stored valid laps.
            return practiceSessionViewModel != null && isLapLimit && lapLimitCount > 0 && practiceSessionViewModel.CompletedLaps >= lapLimitCount;
        }

        /// <summary>
        /// Practice ranks by fastest lap; sessions without one come last, by laps.
        /// </summary>
        public static void SortAndAssignPracticeSessionViewModelPositions(List<PracticeSessionViewModel> practiceSessionViewModels)
        {
            if (practiceSessionViewModels == null)
            {
                return;
            }

            // Not disqualified first, then sessions with a fastest lap, quickest first; ties and
            // lap-less sessions go by more laps, then earlier start. Null entries are skipped and
            // get no position.
            var sortedPracticeSessionViewModels = practiceSessionViewModels.Where(x => x != null).OrderBy(x => x.IsDisqualified).ThenBy(x => x.FastestLap == null).ThenBy(x => x.FastestLap).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.StartMicrosecondsUTC).ToList();

            for (int i = 0; i < sortedPracticeSessionViewModels.Count; i++)
            {
                sortedPracticeSessionViewModels[i].FinalPositionOverall = i + 1;
            }
        }

        /// <summary>
        /// Each session's fastest-lap gap to the quickest session and to the one ranked ahead.
        /// </summary>
        public static void AssignPracticeSessionViewModelTimeLapDifferences(List<PracticeSessionViewModel> practiceSessionViewModels)
        {
            if (practiceSessionViewModels == null)
            {
                return;
            }

            // Unpositioned sessions go last. A leader at 30.1 s and a session at 30.6 s give 0.5 s
            // behind; a missing fastest lap on either side gives null. Laps behind can be
            // negative, since ranking is by fastest lap.
            var sortedPracticeSessionViewModels = practiceSessionViewModels.Where(x => x != null).OrderBy(x => x.FinalPositionOverall ?? long.MaxValue).ToList();
            PracticeSessionViewModel leaderPracticeSessionViewModel = sortedPracticeSessionViewModels.FirstOrDefault();
            PracticeSessionViewModel precedingPracticeSessionViewModel = null;

            foreach (var practiceSessionViewModel in sortedPracticeSessionViewModels)
            {
                practiceSessionViewModel.TimeBehindLeader = practiceSessionViewModel.FastestLap - leaderPracticeSessionViewModel.FastestLap;
                practiceSessionViewModel.LapsBehindLeader = leaderPracticeSessionViewModel.CompletedLaps - practiceSessionViewModel.CompletedLaps;
                practiceSessionViewModel.TimeBehindPreceding = precedingPracticeSessionViewModel == null ? null : practiceSessionViewModel.FastestLap - precedingPracticeSessionViewModel.FastestLap;
                practiceSessionViewModel.LapsBehindPreceding = precedingPracticeSessionViewModel == null ? null : precedingPracticeSessionViewModel.CompletedLaps - practiceSessionViewModel.CompletedLaps;
                precedingPracticeSessionViewModel = practiceSessionViewModel;
            }
        }

        /// <summary>
        /// Whether a passing belongs to a practice session: by manual number, else transponder
        /// (and type), car ID or video frequency.
        /// </summary>
        public static bool IsPassingRecordMatch(PracticeSessionViewModel practiceSessionViewModel, long? manualNumber, TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long? laneNumber)
        {
            if (practiceSessionViewModel == null)
            {
                return false;
            }

            // The first identifier given decides alone: a passing whose manual number does not
            // match is rejected even if its transponder would match.
            if (manualNumber != null)
            {
                return practiceSessionViewModel.ManualNumber == manualNumber;
            }

            if (transponderNumber != null)
            {
                // A missing transponder type on either side matches any type.
                return practiceSessionViewModel.TransponderNumber == transponderNumber && (transponderType == null || practiceSessionViewModel.TransponderType == null || practiceSessionViewModel.TransponderType == transponderType);
            }

            if (carID != null)
            {
                return practiceSessionViewModel.CarID == carID;
            }

            if (videoFrequency != null)
            {
                return practiceSessionViewModel.VideoFrequency == videoFrequency;
            }

            // A lane number is compared with the session's manual number.
            if (laneNumber != null)
            {
                return practiceSessionViewModel.ManualNumber == laneNumber;
            }

            return false;
        }

        /// <summary>
        /// Whether a GPS fix belongs to a practice session's transponder.
        /// </summary>
        public static bool IsGPSRecordMatch(PracticeSessionViewModel practiceSessionViewModel, long transponderNumber)
        {
            return practiceSessionViewModel != null && practiceSessionViewModel.TransponderNumber == transponderNumber;
        }

        /// <summary>
        /// Takes a GPS fix's speed; over the limit the session is disqualified once.
        /// </summary>
        public static (bool isGPSSpeedDisqualify, decimal gpsSpeedKPH) ProcessGPSRecord(PracticeSessionViewModel practiceSessionViewModel, GPSRecordViewModel gpsRecordViewModel, bool isGPSSpeedDisqualifyEnabled, decimal gpsSpeedDisqualifyKPH)
        {
            if (practiceSessionViewModel == null || gpsRecordViewModel == null)
            {
                return (false, 0);
            }

            decimal gpsSpeedKPH = (decimal)gpsRecordViewModel.SpeedKPH;
            practiceSessionViewModel.GPSSpeedKPH = gpsSpeedKPH;

            // Only the fix that first exceeds the limit returns true, since an already
            // disqualified session returns false; a speed equal to the limit passes. The speed is
            // stored in every case above.
            if (isGPSSpeedDisqualifyEnabled == false || practiceSessionViewModel.IsDisqualified || gpsSpeedKPH <= gpsSpeedDisqualifyKPH)
            {
                return (false, gpsSpeedKPH);
            }

            practiceSessionViewModel.IsDisqualified = true;

            return (true, gpsSpeedKPH);
        }

        #endregion
    }
}
