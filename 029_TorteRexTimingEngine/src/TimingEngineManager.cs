/*
 * Turns timing-decoder passings into race state for each entry: the staggered or drag-race start
 * moment, drag-race reaction, sixty-foot, mid and final elapsed times, hole-shot time, and sector
 * records with the entry's current sector, split and segment. All of these methods read and write
 * fields on the shared RaceEntryViewModel. A start must be recorded first, because the timing and
 * sector methods return early while DragRaceStartMicrosecondsUTC or StaggeredStartMicrosecondsUTC
 * is still null. Each timing value is filled from the first qualifying passing and is then left
 * alone. Flag records on the race timeline decide whether a passing at a given moment is allowed
 * to count.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.TimingEngine
{
    public static partial class TimingEngineManager
    {
        /// <summary>
        /// Returns true only when this passing becomes the entry's staggered start. Before the flag
        /// check it also moves the entry's sector, split number and segment, so a start trigger
        /// rejected under a flag still changes the entry's position on course.
        /// </summary>
        public static bool CheckForStaggeredStart(SplitEnforcementType splitEnforcementType, StartType startType, RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, long raceStartMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModeld, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag)
        {
            if (startType != StartType.StaggeredStart)
            {
                return false;
            }

            // The first qualifying start trigger wins; once a staggered start is stored, later
            // triggers are ignored.
            if (raceEntryViewModel.StaggeredStartMicrosecondsUTC != null)
            {
                return false;
            }

            if (passingRecordViewModel.IsStartTrigger == false)
            {
                return false;
            }

            // An edited passing counts only if it is marked as a valid lap; an unedited one is
            // accepted whatever its IsValidLap value.
            if (passingRecordViewModel.IsEdited == true)
            {
                if (passingRecordViewModel.IsValidLap == false)
                {
                    return false;
                }
            }

            // Passing false as the prevention flag means an unedited passing always advances the
            // sector here. CurrentSplitNumber takes the decoder's order number directly, without
            // the before/after comparison used below.
            UpdateSectorSwitchInformation(raceEntryViewModel, passingRecordViewModel, splitEnforcementType, false, startType, raceStartMicrosecondsUTC);
            raceEntryViewModel.CurrentSplitNumber = passingRecordViewModel.DecoderOrderNumber;
            UpdateSegmentSwitchInformation(raceEntryViewModel, passingRecordViewModel, false, startType, raceStartMicrosecondsUTC);

            // When a flag forbids passings, no start is stored and StaggeredStartMicrosecondsUTC
            // stays null, so a later start trigger can still become the start.
            if (!IsPassingAllowedAtGivenMicrosecondsUTC(passingRecordViewModel.MicrosecondsUTC, raceTimelineRecordViewModeld, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag))
            {
                return false;
            }

            raceEntryViewModel.StaggeredStartLapType = passingRecordViewModel.Type;
            raceEntryViewModel.StaggeredStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;

            // These three blocks set the sector, split and segment start to this passing's time
            // with lap number 1. They replace the CompletedLapsBeforeAdjustments + 1 lap number
            // that the switch updates write, so the first lap is counted from the staggered start.
            if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter)
            {
                if (passingRecordViewModel.IsEditedAndInvalid == false)
                {
                    raceEntryViewModel.CurrentSectorNumberBeforeAdjustments = passingRecordViewModel.SectorOrderNumberAfter;
                    raceEntryViewModel.SectorStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                    raceEntryViewModel.SectorStartLapNumber = 1;
                }
            }

            // Mirrors the sector block, but for splits. The before-adjustments split number is set
            // here, while the split number set earlier comes from the decoder.
            if (passingRecordViewModel.SplitOrderNumberBefore != passingRecordViewModel.SplitOrderNumberAfter)
            {
                if (passingRecordViewModel.IsEditedAndInvalid == false)
                {
                    raceEntryViewModel.CurrentSplitNumberBeforeAdjustments = passingRecordViewModel.SplitOrderNumberAfter;
                    raceEntryViewModel.SplitStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                    raceEntryViewModel.SplitStartLapNumber = 1;
                }
            }

            if (passingRecordViewModel.SegmentOrderNumberBefore != passingRecordViewModel.SegmentOrderNumberAfter)
            {
                if (passingRecordViewModel.IsEditedAndInvalid == false)
                {
                    raceEntryViewModel.CurrentSegmentNumber = passingRecordViewModel.SegmentOrderNumberAfter;
                    raceEntryViewModel.SegmentStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                    raceEntryViewModel.SegmentStartLapNumber = 1;
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the time from the start to the first hole-shot passing, in seconds. It runs only
        /// when hole-shot calculation is switched on, the entry has no hole shot yet and the
        /// passing is a hole-shot line. For example, a start at 10,000,000 µs and a passing at
        /// 12,500,000 µs give a difference of 2,500,000 µs before conversion.
        /// </summary>
        private static void ProcessHoleShot(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, StartType startType, long raceStartMicrosecondsUTC, bool isHeadsUpHoleShotTimeCalculated)
        {
            if (isHeadsUpHoleShotTimeCalculated == false)
            {
                return;
            }

            if (raceEntryViewModel == null)
            {
                return;
            }

            if (raceEntryViewModel.HoleShotTime != null)
            {
                return;
            }

            if (passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.IsHoleShot == false)
            {
                return;
            }

            long? startMicrosecondsUTC;

            switch (startType)
            {
                case StartType.StaggeredStart:
                    // A staggered entry with no recorded start gets no hole shot yet. HoleShotTime
                    // stays null, so a later hole-shot passing can fill it once the start exists.
                    if (raceEntryViewModel.StaggeredStartMicrosecondsUTC == null)
                    {
                        return;
                    }

                    startMicrosecondsUTC = raceEntryViewModel.StaggeredStartMicrosecondsUTC;
                    break;

                case StartType.HeadsUp:
                case StartType.DragRace:
                    startMicrosecondsUTC = raceStartMicrosecondsUTC;
                    break;

                case StartType.Unknown:
                default:
                    return;
            }

            decimal holeShotTime = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - (long)startMicrosecondsUTC);

            // A passing at or before the start gives zero or less and is discarded, which leaves
            // HoleShotTime null for a later passing.
            if (holeShotTime <= 0)
            {
                return;
            }

            raceEntryViewModel.HoleShotTime = holeShotTime;
        }

        /// <summary>
        /// Reaction time is the entry's drag-race start trigger minus the green light for its lane,
        /// converted to seconds. It needs ProcessDragRaceStart to have stored the trigger first,
        /// and it is computed only once. For example, a green light at 5,000,000 µs and a trigger
        /// at 4,950,000 µs give -50,000 µs, which is negative and so marks a false start.
        /// </summary>
        public static void CalculateReactionTime(RaceEntryViewModel raceEntryViewModel, StartType startType, long raceStartMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels)
        {
            if (raceEntryViewModel == null)
            {
                return;
            }

            if (raceEntryViewModel.ReactionTime != null)
            {
                return;
            }

            if (raceEntryViewModel.DragRaceStartMicrosecondsUTC == null)
            {
                return;
            }

            if (startType != StartType.DragRace)
            {
                return;
            }

            // The lane is matched on the entry's ManualNumber. Among the green lights at or after
            // the race start, the latest one is used. If none is found, ReactionTime stays null
            // and a later call can set it.
            var raceTimelineRecordViewModel = raceTimelineRecordViewModels.Where(x => x.MicrosecondsUTC >= raceStartMicrosecondsUTC && x.LightType == LightType.GreenLight && x.LaneNumber == raceEntryViewModel.ManualNumber).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

            if (raceTimelineRecordViewModel == null)
            {
                return;
            }

            raceEntryViewModel.ReactionTime = TimeHelper.ConvertMicrosecondsToSeconds(raceEntryViewModel.DragRaceStartMicrosecondsUTC.Value - raceTimelineRecordViewModel.MicrosecondsUTC);

            if (raceEntryViewModel.ReactionTime < 0)
            {
                raceEntryViewModel.IsFalseStart = true;
            }
        }

        /// <summary>
        /// Stores the first qualifying start trigger as the entry's drag-race start and returns
        /// true only in that case. Unlike the staggered start, no flag check applies here.
        /// </summary>
        public static bool ProcessDragRaceStart(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, StartType startType)
        {
            if (raceEntryViewModel == null)
            {
                return false;
            }

            if (raceEntryViewModel.DragRaceStartMicrosecondsUTC != null)
            {
                return false;
            }

            if (passingRecordViewModel.IsStartTrigger == false)
            {
                return false;
            }

            if (startType != StartType.DragRace)
            {
                return false;
            }

            // As with the staggered start, an edited trigger must be a valid lap to count.
            if (passingRecordViewModel.IsEdited == true)
            {
                if (passingRecordViewModel.IsValidLap == false)
                {
                    return false;
                }
            }

            // From now on the sixty-foot, mid, final elapsed and reaction-time methods have a
            // reference point.
            raceEntryViewModel.DragRaceStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;

            return true;
        }

        /// <summary>
        /// Records the time from the drag-race start to the first sixty-foot line passing, only
        /// once. For example, a start at 1,000,000 µs and a line passing at 2,100,000 µs give a
        /// difference of 1,100,000 µs.
        /// </summary>
        private static void ProcessSixtyFootTime(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, StartType startType)
        {
            if (raceEntryViewModel == null)
            {
                return;
            }

            if (raceEntryViewModel.DragRaceStartMicrosecondsUTC == null)
            {
                return;
            }

            if (raceEntryViewModel.SixtyFootTime != null)
            {
                return;
            }

            if (passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.IsSixtyFootLine == false)
            {
                return;
            }

            if (startType != StartType.DragRace)
            {
                return;
            }

            // The difference is stored as it is, with no sign check, unlike the hole shot.
            raceEntryViewModel.SixtyFootTime = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - (long)raceEntryViewModel.DragRaceStartMicrosecondsUTC);
        }

        /// <summary>
        /// Same pattern as the sixty-foot time, but triggered by the mid line. The first qualifying
        /// passing after the drag start fixes the value.
        /// </summary>
        private static void ProcessMidElapsedTime(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, StartType startType)
        {
            if (passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.IsMidLine == false)
            {
                return;
            }

            if (raceEntryViewModel == null)
            {
                return;
            }

            if (raceEntryViewModel.DragRaceStartMicrosecondsUTC == null)
            {
                return;
            }

            if (raceEntryViewModel.MidElapsedTime != null)
            {
                return;
            }

            if (startType != StartType.DragRace)
            {
                return;
            }

            raceEntryViewModel.MidElapsedTime = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - (long)raceEntryViewModel.DragRaceStartMicrosecondsUTC);
        }

        /// <summary>
        /// Same pattern again, but for the finish line. This gives the run's total elapsed time
        /// from the entry's own start trigger, not from the race start.
        /// </summary>
        private static void ProcessFinalElapsedTime(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, StartType startType)
        {
            if (passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.IsFinishLine == false)
            {
                return;
            }

            if (raceEntryViewModel == null)
            {
                return;
            }

            if (raceEntryViewModel.DragRaceStartMicrosecondsUTC == null)
            {
                return;
            }

            if (raceEntryViewModel.FinalElapsedTime != null)
            {
                return;
            }

            if (startType != StartType.DragRace)
            {
                return;
            }

            raceEntryViewModel.FinalElapsedTime = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - (long)raceEntryViewModel.DragRaceStartMicrosecondsUTC);
        }

        /// <summary>
        /// When a passing crosses a sector boundary, builds the record for the sector being left,
        /// or returns null. The finally block runs the sector switch on every exit from inside the
        /// try, including the null returns. So even a passing that produces no record can move the
        /// entry to SectorOrderNumberAfter. The early returns before the try skip it.
        /// </summary>
        private static RaceSectorViewModel ProcessSectorChange(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, HeadsUpFirstLapType headsUpFirstLapType, SplitEnforcementType splitEnforcementType, bool isOnlyCountSectorsAfterHoleshot, List<RaceSplitSettingViewModel> raceSplitSettingViewModels, StartType startType, long raceStartMicrosecondsUTC)
        {
            if (raceEntryViewModel == null)
            {
                return null;
            }

            if (raceEntryViewModel.RaceSectorViewModels == null)
            {
                return null;
            }

            if (passingRecordViewModel == null)
            {
                return null;
            }

            if (passingRecordViewModel.SectorOrderNumberBefore == passingRecordViewModel.SectorOrderNumberAfter)
            {
                return null;
            }

            // isValid marks the record itself. isDeltaAble marks whether its lap-to-sector time is
            // usable. isPreventingSectorAdvancement is read in the finally block to keep an
            // unedited passing from moving the entry on.
            bool isPreventingSectorAdvancement = false;
            bool isValid = false;
            bool isDeltaAble = true;
            decimal sectorTimeSeconds = default;
            long startToSectorMicroseconds;
            decimal sectorTimeSinceLastLapBeforeAdjustments = default;

            try
            {
                // A passing with no sector validity set is treated as valid.
                isValid = passingRecordViewModel.IsValidSector ?? true;

                if (raceEntryViewModel.CurrentSectorNumberBeforeAdjustments != passingRecordViewModel.SectorOrderNumberBefore) // This check is needed here to prevent out of sequence missed split decoders from changing site wide start times.
                {
                    isValid = false;
                }

                // If no sector start is known, the sector time stays 0, and the next check then
                // marks the sector invalid.
                if (raceEntryViewModel.SectorStartMicrosecondsUTC != null)
                {
                    sectorTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - (long)raceEntryViewModel.SectorStartMicrosecondsUTC);
                }

                if (sectorTimeSeconds <= 0)
                {
                    isValid = false;
                }

                // This is the lap the sector finishes in: an entry with 0 completed laps is on lap
                // 1.
                long completedLaps = raceEntryViewModel.CompletedLaps + 1;

                // For example, Before 3 and After 1 on lap 1 with an invalid passing gives no
                // record. The finally block still switches the sector, because no prevention flag
                // has been set at this point.
                if (completedLaps == 1 && isValid == false && passingRecordViewModel.SectorOrderNumberAfter == 1 && passingRecordViewModel.SectorOrderNumberBefore > passingRecordViewModel.SectorOrderNumberAfter) // This is needed here to prevent out of sequence missed split decoders created site wide sectors.
                {
                    return null;
                }

                // The lap number treated as the first lap for the minimum-time rules below. It is
                // 1 normally and 0 for heads-up races whose first lap counts as an invalid lap or
                // breakout.
                long offsetToLapNumber = 1;

                if (startType == StartType.HeadsUp)
                {
                    if (headsUpFirstLapType == HeadsUpFirstLapType.InvalidLap || headsUpFirstLapType == HeadsUpFirstLapType.InvalidBreakout)
                    {
                        offsetToLapNumber = 0;
                    }
                }

                long sectorStartLapNumber = raceEntryViewModel.SectorStartLapNumber;

                // In such a heads-up race, if no invalid lap 1 is recorded yet, this sector is
                // placed on lap 0. For example, a start lap of 1 with 0 completed laps becomes
                // start 0 and finish 0.
                if (sectorStartLapNumber == 1 && completedLaps == 1 && startType == StartType.HeadsUp)
                {
                    if (headsUpFirstLapType == HeadsUpFirstLapType.InvalidLap || headsUpFirstLapType == HeadsUpFirstLapType.InvalidBreakout)
                    {
                        if (raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid == false && x.LapNumber == 1).Any() == false)
                        {
                            sectorStartLapNumber = 0;
                            completedLaps = 0;
                        }
                    }
                }

                // An Unknown start type keeps 0 rather than null, so its start-to-sector time is
                // measured from zero.
                long? startMicrosecondsUTC = 0;

                switch (startType)
                {
                    case StartType.StaggeredStart:
                        startMicrosecondsUTC = raceEntryViewModel.StaggeredStartMicrosecondsUTC;
                        break;

                    case StartType.HeadsUp:
                    case StartType.DragRace:
                        startMicrosecondsUTC = raceStartMicrosecondsUTC;
                        break;

                    case StartType.Unknown:
                    default:
                        break;
                }

                if (startMicrosecondsUTC == null)
                {
                    return null;
                }

                // A passing at exactly the start moment creates no sector.
                if (startMicrosecondsUTC == passingRecordViewModel.MicrosecondsUTC)
                {
                    return null;
                }

                // The rules below apply only to unedited passings. An edited passing keeps the
                // validity worked out above and is never held back.
                if (passingRecordViewModel.IsEdited == false)
                {
                    // Under GreaterUnlessLap, a non-lap-counter passing that would move the entry
                    // to a lower sector is rejected. For example, current sector 3 and After 2 is
                    // rejected and does not advance.
                    if (splitEnforcementType == SplitEnforcementType.GreaterUnlessLap)
                    {
                        if (passingRecordViewModel.IsLapCounter == false)
                        {
                            if (raceEntryViewModel.CurrentSectorNumberBeforeAdjustments > passingRecordViewModel.SectorOrderNumberAfter)
                            {
                                isValid = false;
                                isDeltaAble = false;
                                isPreventingSectorAdvancement = true;
                            }
                        }
                    }

                    // Until the entry has a hole-shot time or any valid lap, sectors neither count
                    // nor advance.
                    if (isOnlyCountSectorsAfterHoleshot == true)
                    {
                        if (raceEntryViewModel.HoleShotTime == null)
                        {
                            if (raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid == true).Any() == false)
                            {
                                isValid = false;
                                isDeltaAble = false;
                                isPreventingSectorAdvancement = true;
                            }
                        }
                    }

                    // The setting is matched on the sector being left. Without one, no minimum
                    // applies and the lap-to-sector time stays 0.
                    var raceSplitSettingViewModel = raceSplitSettingViewModels.Where(x => x.SectorNumber == passingRecordViewModel.SectorOrderNumberBefore).FirstOrDefault();

                    if (raceSplitSettingViewModel != null)
                    {
                        // The helper also zeroes the entry's stored
                        // SectorTimeSinceLastLapBeforeAdjustments as a side effect. If the sector
                        // advances, the finally block writes it again.
                        sectorTimeSinceLastLapBeforeAdjustments = CalculateSectorTimeSinceLastLapBeforeAdjustments(raceEntryViewModel, startType, raceStartMicrosecondsUTC, passingRecordViewModel.MicrosecondsUTC);
                        // The first lap uses FirstLapMinimumLapToSectorTimeSeconds and later laps
                        // use MinimumLapToSectorTimeSeconds. For example, with an offset of 1, a
                        // start lap of 2, a time of 8 s and a minimum of 10 s, the sector is
                        // rejected and held.
                        if (sectorStartLapNumber == offsetToLapNumber && sectorTimeSinceLastLapBeforeAdjustments < raceSplitSettingViewModel.FirstLapMinimumLapToSectorTimeSeconds)
                        {
                            isValid = false;
                            isDeltaAble = false;
                            isPreventingSectorAdvancement = true;
                        }

                        if (sectorStartLapNumber > offsetToLapNumber && sectorTimeSinceLastLapBeforeAdjustments < raceSplitSettingViewModel.MinimumLapToSectorTimeSeconds)
                        {
                            isValid = false;
                            isDeltaAble = false;
                            isPreventingSectorAdvancement = true;
                        }
                    }

                    // A passing made while a flag forbids it neither counts nor advances the
                    // sector.
                    if (IsPassingAllowedAtGivenMicrosecondsUTC(passingRecordViewModel.MicrosecondsUTC, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag) == false)
                    {
                        isValid = false;
                        isDeltaAble = false;
                        isPreventingSectorAdvancement = true;
                    }
                }

                // Measured from the race or staggered start, so it does not depend on laps.
                startToSectorMicroseconds = passingRecordViewModel.MicrosecondsUTC - (long)startMicrosecondsUTC;

                var raceSectorViewModel = new RaceSectorViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = isValid,
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    SectorNumber = passingRecordViewModel.SectorOrderNumberBefore,
                    SectorTimeSeconds = sectorTimeSeconds,
                    LapNumberStart = sectorStartLapNumber,
                    LapNumberFinish = completedLaps,
                    StartToSectorMicroseconds = startToSectorMicroseconds,
                    IsSectorTimeSinceLastLapBeforeAdjustmentsValid = isDeltaAble,
                    SectorTimeSinceLastLapBeforeAdjustments = sectorTimeSinceLastLapBeforeAdjustments
                };

                // An earlier record with the same sector and lap range counts as a duplicate of
                // this one.
                var existingRaceSectorViewModels = raceEntryViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == raceSectorViewModel.SectorNumber && x.LapNumberStart == raceSectorViewModel.LapNumberStart && x.LapNumberFinish == raceSectorViewModel.LapNumberFinish).ToList();

                if (existingRaceSectorViewModels.Count() > 0)
                {
                    // A valid new record supersedes the earlier ones by marking them invalid. An
                    // invalid duplicate holds the entry on its sector. The new record is returned
                    // in both cases.
                    if (raceSectorViewModel.IsValid == true)
                    {
                        foreach (var existingSector in existingRaceSectorViewModels)
                        {
                            existingSector.IsValid = false;
                        }
                    }
                    else
                    {
                        isPreventingSectorAdvancement = true;
                    }
                }

                return raceSectorViewModel;
            }
            finally
            {
                // Runs after the return value is fixed, using whatever prevention state was
                // reached before the exit.
                UpdateSectorSwitchInformation(raceEntryViewModel, passingRecordViewModel, splitEnforcementType, isPreventingSectorAdvancement, startType, raceStartMicrosecondsUTC);
            }
        }

        /// <summary>
        /// Moves the entry to SectorOrderNumberAfter and restarts sector timing at this passing. An
        /// edited passing advances unless IsValidSector is false, and an unedited one advances
        /// unless prevention is set. The new start lap is CompletedLapsBeforeAdjustments + 1, so 2
        /// laps done gives lap 3.
        /// </summary>
        private static void UpdateSectorSwitchInformation(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, SplitEnforcementType splitEnforcementType, bool isPreventingSectorAdvancement, StartType startType, long raceStartMicrosecondsUTC)
        {
            if (raceEntryViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel.SectorOrderNumberBefore == passingRecordViewModel.SectorOrderNumberAfter)
            {
                return;
            }

            if (passingRecordViewModel.IsEdited == true)
            {
                if (passingRecordViewModel.IsValidSector == false)
                {
                    return;
                }
            }

            if (passingRecordViewModel.IsEdited == false)
            {
                if (isPreventingSectorAdvancement == true)
                {
                    return;
                }
            }

            raceEntryViewModel.CurrentSectorNumberBeforeAdjustments = passingRecordViewModel.SectorOrderNumberAfter;
            // This is worked out from the passing's time before SectorStartMicrosecondsUTC is
            // overwritten. The helper first zeroes the field, and this assignment then stores the
            // result.
            raceEntryViewModel.SectorTimeSinceLastLapBeforeAdjustments = CalculateSectorTimeSinceLastLapBeforeAdjustments(raceEntryViewModel, startType, raceStartMicrosecondsUTC, passingRecordViewModel.MicrosecondsUTC);
            raceEntryViewModel.SectorStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
            raceEntryViewModel.SectorStartLapNumber = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;
        }

        /// <summary>
        /// Advances the entry's current segment and records where and when it began, by the same
        /// rules as the sector switch: edited passings need a valid segment, unedited ones must not
        /// be held back.
        /// </summary>
        private static void UpdateSegmentSwitchInformation(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, bool isPreventingSegmentAdvancement, StartType startType, long raceStartMicrosecondsUTC)
        {
            if (raceEntryViewModel == null)
            {
                return;
            }

            if (passingRecordViewModel == null)
            {
                return;
            }

            // No segment change means the entry's segment state is left as it is.
            if (passingRecordViewModel.SegmentOrderNumberBefore == passingRecordViewModel.SegmentOrderNumberAfter)
            {
                return;
            }

            if (passingRecordViewModel.IsEdited == true)
            {
                if (passingRecordViewModel.IsValidSegment == false)
                {
                    return;
                }
            }

            if (passingRecordViewModel.IsEdited == false)
            {
                if (isPreventingSegmentAdvancement == true)
                {
                    return;
                }
            }

            // For example, with CompletedLapsBeforeAdjustments at 4, the new segment starts on lap
            // 5 at this passing's time.
            raceEntryViewModel.CurrentSegmentNumber = passingRecordViewModel.SegmentOrderNumberAfter;
            raceEntryViewModel.SegmentStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
            raceEntryViewModel.SegmentStartLapNumber = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;
        }

        /// <summary>
        /// Whether a passing counts under the flag in force at that moment: the latest flag record
        /// at or before microsecondsUTC decides. A yellow flag allows it only when passings are
        /// allowed during yellow, a red flag only when they are allowed during red; any other flag,
        /// or no flag yet, allows it.
        /// </summary>
        public static bool IsPassingAllowedAtGivenMicrosecondsUTC(long microsecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag)
        {
            // With no timeline, passings are always allowed.
            if (raceTimelineRecordViewModels == null)
            {
                return true;
            }

            // A flag record at exactly microsecondsUTC counts. Because the LINQ ordering is
            // stable, among records with equal times the one earliest in the list wins.
            var flagRaceTimelineRecordViewModel = raceTimelineRecordViewModels.Where(x => x.FlagType != null && x.MicrosecondsUTC <= microsecondsUTC).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

            if (flagRaceTimelineRecordViewModel == null)
            {
                return true;
            }

            switch (flagRaceTimelineRecordViewModel.FlagType.Value)
            {
                case FlagType.Yellow:
                case FlagType.GreenToYellow:
                    return isPassingAllowedDuringYellowFlag;

                case FlagType.Red:
                case FlagType.RedLights:
                    return isPassingAllowedDuringRedFlag;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Gives seconds from a reference point to microsecondsUTC. The reference point is the last
        /// valid lap in list order, or the start when there are no valid laps. It also zeroes the
        /// entry's stored field. For example, a last valid lap at 60,000,000 µs and a passing at
        /// 75,000,000 µs give a difference of 15,000,000 µs.
        /// </summary>
        public static decimal CalculateSectorTimeSinceLastLapBeforeAdjustments(RaceEntryViewModel raceEntryViewModel, StartType startType, long? raceStartMicrosecondsUTC, long microsecondsUTC)
        {
            if (raceEntryViewModel == null)
            {
                return 0;
            }

            raceEntryViewModel.SectorTimeSinceLastLapBeforeAdjustments = 0;

            long? startMicrosecondsUTC = null;

            if (raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid == true).Count() > 0)
            {
                // Last() picks by list position, not by the largest timestamp, so this relies on
                // laps being stored in order.
                startMicrosecondsUTC = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid == true).Last().MicrosecondsUTC;
            } else
            {
                // With no valid lap yet, time runs from the start. A staggered entry without its
                // own start, or an Unknown start type, gives 0.
                switch (startType)
                {
                    case StartType.StaggeredStart:
                        if (raceEntryViewModel.StaggeredStartMicrosecondsUTC == null)
                        {
                            return 0;
                        }
                        startMicrosecondsUTC = raceEntryViewModel.StaggeredStartMicrosecondsUTC;
                        break;

                    case StartType.HeadsUp:
                    case StartType.DragRace:
                        startMicrosecondsUTC = raceStartMicrosecondsUTC;
                        break;

                    case StartType.Unknown:
                    default:
                        return 0;
                }
            }

            return TimeHelper.ConvertMicrosecondsToSeconds(microsecondsUTC - (long)startMicrosecondsUTC);
        }
    }
}
