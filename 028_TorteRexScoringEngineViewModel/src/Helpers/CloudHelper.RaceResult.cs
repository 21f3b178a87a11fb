/*
 * Builds the cloud upload object for one finished race. It first checks that the round and event
 * are active and the race is complete. It then fills the race-level fields: the top qualifier text
 * for qualifying rounds, the race length, and the start, checkered flag and end times. Next it
 * walks the race entries in final-position order, joining each one to its registration, driver and
 * class, and builds a driver record with a lap list carrying sector and segment times. After every
 * driver is built, later passes assign hole shot positions and mark each sector and segment time
 * that is the driver's fastest or the field's fastest for its number. These passes rely on the
 * numSectors and numSegments counters that grow during the driver loop. An exception is reported
 * through ScoringEngineGlobal.ShowErrorMessage, and the partly filled result is still returned.
 */
using System.Security;
using TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using Event = TorteRex.ScoringEngine.Model.Event;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class CloudHelper
{
    /// <summary>
    /// The lists are the rows already gathered for this race. Each lookup below matches on LID and
    /// takes the first match. checkeredFlagMicrosecondsUTC is passed in separately rather than read
    /// from the race.
    /// </summary>
    private static RaceResult GenerateCloudRaceResult(
        Model.Race modelRace,
        Model.Round modelRoundForRace,
        Event modelTrackEventForRace,
        Model.RaceClass modelRaceClassForRace,
        List<Model.RaceEntry> modelRaceEntriesForRace,
        List<Model.EventRegistration> modelEventRegistrationsForRace,
        List<Model.RaceAdjustment> modelRaceAdjustmentsForRace,
        List<Model.RaceLap> modelRaceLapsForRace,
        List<Model.RaceSector> modelRaceSectorsForRace,
        List<Model.RaceSegment> modelRaceSegmentsForRace,
        List<Model.Driver> modelDriversForRace,
        List<Model.RaceClass> modelDriverRaceClassesForRace,
        List<Model.DriverRaceClassCarInformation> modelDriverRaceClassCarInformations,
        long? checkeredFlagMicrosecondsUTC)
    {
        // The result is created before the try block, so the catch path can still return it. The
        // guard clauses inside the try return null instead.
        RaceResult raceResult = new();
        try
        {
            // Each guard returns null rather than an empty result. A caller therefore gets null
            // for an inactive round, an inactive event or a race that is not yet complete.
            if (!modelRoundForRace.IsActive) return null;
            if (!modelTrackEventForRace.IsActive) return null;
            if (!modelRace.IsComplete) return null;

            // Stays "N/A" when the round is not qualifying, or when the estimated-position helper
            // returns no rows for this class.
            string qualifyingTopBestTime = "N/A";

            if (modelRoundForRace.Type == Model.Enums.RoundType.Qualifying)
            {
                // Requests estimated qualifying positions for this event, round type and round,
                // using the QualifyingAnyCurrentRace filter, limited to the race's class by
                // RaceClassLID.
                var eventQpViewModels = EstimatedPositionHelper.GenerateEventEQPViewModels(modelTrackEventForRace.LID,
                    modelRoundForRace.Type,
                    null,
                    Enums.EstimatedPostionRoundFilterType.QualifyingAnyCurrentRace, null, modelRoundForRace.LID,
                    modelRace.RaceClassLID);

                if (eventQpViewModels.Count > 0)
                {
                    // The list is re-sorted with both sort directions ascending, and element 0 of
                    // the sorted list then supplies the name, best result and round order number
                    // for class_tq.
                    eventQpViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(
                        eventQpViewModels,
                        modelTrackEventForRace.MainSeedingType,
                        modelRoundForRace.Type,
                        SortingType.ASC,
                        SortingType.ASC, false
                    );

                    // The driver name is XML-escaped by SecurityElement.Escape, so "A&B" is sent
                    // as "A&amp;B". A missing best result is shown as "N/A".
                    qualifyingTopBestTime = $"{SecurityElement.Escape(eventQpViewModels[0].DriverName)} {eventQpViewModels[0].BestResult ?? "N/A"} ({eventQpViewModels[0].BestResultRoundTypeOrderNumber})";
                }


            }

            // For a time race the length is LengthSeconds, and for a lap race it is LengthLaps.
            // Any other non-null length type gives 0, and an unset length type leaves null. For
            // example, a time race of 300 seconds sends length 300 with the LengthType value cast
            // to long.
            long? lengthRemaining = null;
            if (modelRace.LengthType == LengthType.Time)
            {
                lengthRemaining = modelRace.LengthSeconds;
            }
            else if (modelRace.LengthType == LengthType.Laps)
            {
                lengthRemaining = modelRace.LengthLaps;
            }
            else if (modelRace.LengthType != null)
            {
                lengthRemaining = 0;
            }

            // is_complete is 1 at this point because incomplete races already returned null above.
            // Null IDs are sent as 0.
            raceResult.is_complete = modelRace.IsComplete ? 1 : 0;
            raceResult.event_id = modelTrackEventForRace.ID ?? 0;
            raceResult.class_id = modelRaceClassForRace.ID ?? 0;
            raceResult.class_tq = qualifyingTopBestTime;
            raceResult.race_id = modelRace.ID ?? 0;
            raceResult.round_id = modelRoundForRace.ID ?? 0;
            raceResult.length = lengthRemaining;
            raceResult.length_type = (long?)modelRace.LengthType;
            // All three timestamps go from UTC microseconds to a local DateTime without a UTC
            // offset. The checkered flag time comes from the parameter, not from the race.
            raceResult.start_date_time =
                TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(modelRace.StartMicrosecondsUTC);
            raceResult.checkered_flag_date_time =
                TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(checkeredFlagMicrosecondsUTC);
            raceResult.end_date_time =
                TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(modelRace.EndMicrosecondsUTC);


            // Only entries that resolve to a registration, a driver and a class are added to this
            // list. The others are left out without any message.
            raceResult.drivers = new();

            // These editor view models are used later to look up each entry's gap to the leader
            // and to the car ahead, matched by RaceEntryLID.
            var rdbEntriesForRace = RaceHelper.GetEditorRaceEntryViewModelsFromRace(modelRace,
                modelRoundForRace,
                modelTrackEventForRace,
                modelRaceEntriesForRace);


            //Confirm position gaps are accurate
            var finalRaceClassSortingTypeForCloud = modelRace.IsUsingFinishRaceClassSorting.GetValueOrDefault()
                ? modelRace.FinishRaceClassSortingType
                : modelRace.RaceClassSortingType;
            var finalSortingTypeForCloud = modelRace.IsUsingFinishSorting.GetValueOrDefault()
                ? modelRace.FinishSortingType
                : modelRace.SortingType;
            // Gap assignment runs only when both chosen sorting types and the start type are
            // non-null. The two false flags and the start type are passed straight to the timing
            // engine.
            if (finalRaceClassSortingTypeForCloud != null &&
                finalSortingTypeForCloud != null &&
                modelRace.StartType != null)
                TimingEngine.TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(
                    TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(rdbEntriesForRace),
                    finalRaceClassSortingTypeForCloud.Value,
                    finalSortingTypeForCloud.Value, false, false, modelRace.StartType.Value);

            // Picks the smallest positive hole shot time among the entries, ignoring nulls and
            // zeros. For example, times 0.80, 0.65, 0 and null give 0.65. With no positive time
            // the result is null.
            var holeShotTime = modelRaceEntriesForRace.Where(e =>
                    e.HoleShotTime != null &&
                    e.HoleShotTime > 0)
                .Select(e => e.HoleShotTime)
                .OrderBy(e => e)
                .FirstOrDefault();

            // These counters record the highest sector and segment number attached to any driver's
            // laps. The fastest-time tables after the driver loop use them as their upper key.
            long numSectors = 0;
            long numSegments = 0;

            // With OVERALL class sorting, entries are ordered by overall finish position. With
            // INDIVIDUAL_CLASS they are ordered by position in class. A null position falls back
            // to OrderNumber. With any other sorting type the input order is kept, and that order
            // becomes the order of the drivers list sent up.
            if (finalRaceClassSortingTypeForCloud == RaceClassSortingType.OVERALL)
            {
                modelRaceEntriesForRace =
                    modelRaceEntriesForRace.OrderBy(e => e.FinalPositionOverall ?? e.OrderNumber).ToList();
            }

            if (finalRaceClassSortingTypeForCloud == RaceClassSortingType.INDIVIDUAL_CLASS)
            {
                modelRaceEntriesForRace =
                    modelRaceEntriesForRace.OrderBy(e => e.FinalPositionInClass ?? e.OrderNumber).ToList();
            }


            foreach (var modelRaceEntryForRace in modelRaceEntriesForRace)
            {
                // The registration, then the driver, then the class must all be found. If any
                // lookup returns null, this entry gets no driver record.
                var eventRegistration = modelEventRegistrationsForRace
                    .Where(e => e.LID == modelRaceEntryForRace.EventRegistrationLID)
                    .FirstOrDefault();
                if (eventRegistration != null)
                {
                    var driver = modelDriversForRace
                        .Where(d => d.LID == eventRegistration.DriverLID)
                        .FirstOrDefault();
                    if (driver != null)
                    {
                        // The driver's class comes from the registration's RaceClassLID in the
                        // driver class list, so class_id per driver is looked up separately from
                        // the race's own class.
                        var raceClass = modelDriverRaceClassesForRace
                            .Where(r => r.LID == eventRegistration.RaceClassLID)
                            .FirstOrDefault();
                        if (raceClass != null)
                        {
                            // This entry's laps feed fastest_lap_on, the laps-led count, the last
                            // lap time and the lap list built below.
                            var raceLapsForRaceEntry = modelRaceLapsForRace
                                .Where(l => l.RaceEntryLID == modelRaceEntryForRace.LID)
                                .ToList();
                            var resultDriver = new RaceResultDriver();
                            // A missing final position is sent as the default value rather than
                            // stopping the driver list.
                            resultDriver.position = (long)modelRaceEntryForRace.FinalPositionOverall.GetValueOrDefault();
                            resultDriver.position_in_class = (long)modelRaceEntryForRace.FinalPositionInClass.GetValueOrDefault();
                            resultDriver.driver_id = driver.ID ?? 0;
                            resultDriver.class_id = raceClass.ID ?? 0;
                            resultDriver.qualifying_number = modelRaceEntryForRace.OrderNumber;
                            resultDriver.car_number = modelRaceEntryForRace.CarNumber;
                            resultDriver.permanent_car_number = eventRegistration.PermanentNumber;
                            resultDriver.is_disqualified = modelRaceEntryForRace.IsDisqualified ? 1 : 0;
                            resultDriver.is_did_not_start = modelRaceEntryForRace.IsDidNotStart ? 1 : 0;
                            resultDriver.is_false_start = modelRaceEntryForRace.IsFalseStart ? 1 : 0;
                            resultDriver.is_did_not_finish = modelRaceEntryForRace.IsDidNotFinish ? 1 : 0;
                            resultDriver.dial_in_time = modelRaceEntryForRace.DialInTime;
                            resultDriver.reaction_time = modelRaceEntryForRace.ReactionTime;
                            resultDriver.sixty_foot_time = modelRaceEntryForRace.SixtyFootTime;
                            resultDriver.mid_elapsed_time = modelRaceEntryForRace.MidElapsedTime;
                            resultDriver.final_elapsed_time = modelRaceEntryForRace.FinalElapsedTime;
                            // Every entry whose time equals the smallest positive hole shot time
                            // is flagged with 1, so ties all get the flag. Other entries get null
                            // rather than 0.
                            resultDriver.is_fastest_hole_shot = modelRaceEntryForRace.HoleShotTime != null && modelRaceEntryForRace.HoleShotTime == holeShotTime ? 1 : null;
                            resultDriver.hole_shot_time = modelRaceEntryForRace.HoleShotTime;
                            // Both hole shot ranking fields start as null here. They are filled in
                            // after all drivers are collected, because the ranking needs the whole
                            // field.
                            resultDriver.hole_shot_position = null;
                            resultDriver.hole_shot_position_to_position_overall_difference = null;
                            resultDriver.result_laps = modelRaceEntryForRace.CompletedLaps;
                            resultDriver.result_time = modelRaceEntryForRace.CompletedTime;
                            resultDriver.result_sector = modelRaceEntryForRace.CurrentSectorNumber;
                            // Nullable addition makes this null when either the completed time or
                            // the sector time since the last lap is null. The split sum below
                            // works the same way.
                            resultDriver.result_time_plus_sector_time =
                                modelRaceEntryForRace.CompletedTime + modelRaceEntryForRace.SectorTimeSinceLastLap;
                            resultDriver.result_split = modelRaceEntryForRace.CurrentSplitNumber;
                            resultDriver.result_time_plus_split_time =
                                modelRaceEntryForRace.CompletedTime + modelRaceEntryForRace.SplitTimeSinceLastLap;
                            resultDriver.fastest_lap = modelRaceEntryForRace.FastestLap;
                            // Takes the lap number of the first valid lap whose LapTimeSeconds
                            // exactly equals FastestLap. If no lap matches, the result is null.
                            resultDriver.fastest_lap_on =
                                (int?)(raceLapsForRaceEntry.FirstOrDefault(l => l.IsValid && l.LapTimeSeconds == modelRaceEntryForRace.FastestLap)?.LapNumber);
                            resultDriver.second_fastest_lap = modelRaceEntryForRace.SecondFastestLap;
                            resultDriver.third_fastest_lap = modelRaceEntryForRace.ThirdFastestLap;
                            // If no editor entry matches this race entry, null is passed to the
                            // gap getters as it stands.
                            var rdbEntryForRace =
                                rdbEntriesForRace.Where(r => r.RaceEntryLID == modelRaceEntryForRace.LID).FirstOrDefault();
                            // The laps behind and the time behind are both taken using the final
                            // class sorting type, and DisplayHelper turns them into one display
                            // value. behind_preceding is built the same way against the car ahead.
                            resultDriver.behind_leader = DisplayHelper.ToLapsOrTimeBehind(
                                (decimal?)TimingEngine.TimingEngineManager.GetLapsBehindLeader(rdbEntryForRace, finalRaceClassSortingTypeForCloud),
                                TimingEngine.TimingEngineManager.GetTimeBehindLeader(rdbEntryForRace, finalRaceClassSortingTypeForCloud));
                            resultDriver.behind_preceding = DisplayHelper.ToLapsOrTimeBehind(
                                (decimal?)TimingEngine.TimingEngineManager.GetLapsBehindPreceding(rdbEntryForRace, finalRaceClassSortingTypeForCloud),
                                TimingEngine.TimingEngineManager.GetTimeBehindPreceding(rdbEntryForRace, finalRaceClassSortingTypeForCloud));
                            // These are all sector and segment rows for this entry. They are
                            // reused for fastest_s1 to fastest_s4, for the per-lap lists, and for
                            // lap 0 and the extra laps.
                            var raceMinSectorsForRaceEntry = modelRaceSectorsForRace
                                .Where(r => r.RaceEntryLID == modelRaceEntryForRace.LID)
                                .ToList();
                            var raceMinSegmentsForRaceEntry = modelRaceSegmentsForRace
                                .Where(r => r.RaceEntryLID == modelRaceEntryForRace.LID)
                                .ToList();
                            // The entry's own staggered start time is used unless the race start
                            // type is Staggered or Le_Mans. In those two cases the race start time
                            // replaces it. This field uses the converter that keeps the UTC
                            // offset.
                            DateTime? staggeredStartLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(modelRaceEntryForRace.StaggeredStartMicrosecondsUTC);
                            if (modelRace.StartType == StartType.Staggered)
                            {
                                staggeredStartLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(modelRace.StartMicrosecondsUTC);
                            }

                            if (modelRace.StartType == StartType.Le_Mans)
                            {
                                staggeredStartLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(modelRace.StartMicrosecondsUTC);

                            }
                            // Counts this entry's laps recorded in position 1. A count of 0 is
                            // sent as null further down.
                            int numLapsLed = raceLapsForRaceEntry.Where(l => l.Position == 1).Count();
                            resultDriver.avg_lap = modelRaceEntryForRace.AverageLap;
                            resultDriver.avg_top_5 = modelRaceEntryForRace.Top5Average;
                            resultDriver.avg_top_10 = modelRaceEntryForRace.Top10Average;
                            resultDriver.avg_top_15 = modelRaceEntryForRace.Top15Average;
                            resultDriver.top_2_consecutive = modelRaceEntryForRace.Top2Consecutive;
                            resultDriver.top_3_consecutive = modelRaceEntryForRace.Top3Consecutive;
                            resultDriver.std_deviation = modelRaceEntryForRace.StandardDeviation;
                            resultDriver.consistency = modelRaceEntryForRace.ConsistencyPercent;
                            resultDriver.fastest_speed_trap_kph = modelRaceEntryForRace.FastestSpeedTrapKPH;
                            // Each fastest_sN value is the minimum SectorTimeSeconds among this
                            // entry's rows with sector number N, or null when no such row exists.
                            // Only sector numbers 1 to 4 get these fields.
                            resultDriver.fastest_s1 =
                                raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 1).Any()
                                    ? raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 1)
                                        .Min(s => s.SectorTimeSeconds)
                                    : null;
                            resultDriver.fastest_s2 =
                                raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 2).Any()
                                    ? raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 2)
                                        .Min(s => s.SectorTimeSeconds)
                                    : null;
                            resultDriver.fastest_s3 =
                                raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 3).Any()
                                    ? raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 3)
                                        .Min(s => s.SectorTimeSeconds)
                                    : null;
                            resultDriver.fastest_s4 =
                                raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 4).Any()
                                    ? raceMinSectorsForRaceEntry.Where(s => s.SectorNumber == 4)
                                        .Min(s => s.SectorTimeSeconds)
                                    : null;
                            resultDriver.staggered_start_pc_date_time = staggeredStartLocal;
                            // The newest lap timestamp is found by ordering on MicrosecondsUTC
                            // descending. With no laps the field is null.
                            resultDriver.last_lap_pc_date_time =
                                raceLapsForRaceEntry.Any()
                                    ? TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(raceLapsForRaceEntry.OrderByDescending(l => l.MicrosecondsUTC)
                                        .Select(l => l.MicrosecondsUTC).FirstOrDefault())
                                    : null;
                            resultDriver.laps = new();


                            // The value is 1 when any race adjustment row points at this entry,
                            // otherwise 0.
                            resultDriver.has_race_adjustment =
                                modelRaceAdjustmentsForRace.Where(ra => ra.RaceEntryLID == modelRaceEntryForRace.LID)
                                    .Any()
                                    ? 1
                                    : 0;
                            resultDriver.num_laps_led = numLapsLed <= 0 ? null : numLapsLed;
                            // One lap record is made per race lap, in list order. Sectors and
                            // segments are attached when their LapNumberFinish equals the lap
                            // number.
                            foreach (var raceLapForRaceEntry in raceLapsForRaceEntry)
                            {
                                var resultLap = new RaceResultDriverLap();
                                resultLap.lap_num = raceLapForRaceEntry.LapNumber;
                                resultLap.position = raceLapForRaceEntry.Position;
                                resultLap.lap_time = (decimal?)raceLapForRaceEntry.LapTimeSeconds;
                                // The pace text is built by DisplayHelper.RaceResult from the
                                // lap's pace laps and pace total time, with the remaining options
                                // passed as fixed values.
                                resultLap.pace = DisplayHelper.RaceResult(false,
                                    raceLapForRaceEntry.PaceLaps,
                                    raceLapForRaceEntry.PaceTotalTimeSeconds,
                                    false, false, false, null, true
                                );
                                resultLap.pc_date_time =
                                    TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(raceLapForRaceEntry
                                        .MicrosecondsUTC);
                                resultLap.is_joker_lane_lap = raceLapForRaceEntry.IsJokerLaneLap ? 1 : 0;
                                resultLap.sectors = new();
                                resultLap.segments = new();

                                foreach (var raceSector in raceMinSectorsForRaceEntry.Where(r =>
                                             r.LapNumberFinish == raceLapForRaceEntry.LapNumber))
                                {
                                    // Raising numSectors here makes sure the later fastest tables
                                    // have a key for every sector number placed on a lap.
                                    numSectors = Math.Max(numSectors, raceSector.SectorNumber);
                                    var raceSectors = new RaceResultDriverLapSector();
                                    raceSectors.sector_num = raceSector.SectorNumber;
                                    raceSectors.sector_time = raceSector.SectorTimeSeconds;
                                    raceSectors.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSector.MicrosecondsUTC);
                                    resultLap.sectors.Add(raceSectors);
                                }

                                foreach (var raceSegment in raceMinSegmentsForRaceEntry.Where(r =>
                                             r.LapNumberFinish == raceLapForRaceEntry.LapNumber))
                                {
                                    // numSegments is raised in the same way, so the segment tables
                                    // get a key for this segment number.
                                    numSegments = Math.Max(numSegments, raceSegment.SegmentNumber);
                                    var raceSegments = new RaceResultDriverLapSegment();
                                    raceSegments.segment_num = raceSegment.SegmentNumber;
                                    raceSegments.segment_time = raceSegment.SegmentTimeSeconds;
                                    raceSegments.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSegment.MicrosecondsUTC);
                                    resultLap.segments.Add(raceSegments);
                                }


                                resultDriver.laps.Add(resultLap);
                            }

                            // When the entry has any sector or segment numbered 0, an extra lap 0
                            // is built. The RaceEntryLID filters match every row already selected
                            // for this entry, so lap 0 carries all of them. Insert(0) places lap 0
                            // ahead of the real laps.
                            if (raceMinSectorsForRaceEntry.Where(r => r.SectorNumber == 0).Any() ||
                                raceMinSegmentsForRaceEntry.Where(r => r.SegmentNumber == 0).Any())
                            {
                                RaceResultDriverLap raceResultDriverLap0 = new();
                                raceResultDriverLap0.lap_num = 0;
                                raceResultDriverLap0.position = null;
                                raceResultDriverLap0.lap_time = null;
                                raceResultDriverLap0.pace = null;
                                raceResultDriverLap0.pc_date_time = null;
                                raceResultDriverLap0.is_joker_lane_lap = 0;
                                raceResultDriverLap0.sectors = new();
                                raceResultDriverLap0.segments = new();

                                foreach (var raceSector in raceMinSectorsForRaceEntry.Where(r =>
                                             r.RaceEntryLID == modelRaceEntryForRace.LID))
                                {
                                    // Sectors placed on lap 0 also raise numSectors, so their
                                    // numbers get keys in the fastest tables.
                                    numSectors = Math.Max(numSectors, raceSector.SectorNumber);
                                    var raceSectors = new RaceResultDriverLapSector();
                                    raceSectors.sector_num = raceSector.SectorNumber;
                                    raceSectors.sector_time = raceSector.SectorTimeSeconds;
                                    raceSectors.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSector.MicrosecondsUTC);
                                    raceResultDriverLap0.sectors.Add(raceSectors);
                                }

                                foreach (var raceSegment in raceMinSegmentsForRaceEntry.Where(r =>
                                             r.RaceEntryLID == modelRaceEntryForRace.LID))
                                {
                                    // Segments placed on lap 0 raise numSegments the same way.
                                    numSegments = Math.Max(numSegments, raceSegment.SegmentNumber);
                                    var raceSegments = new RaceResultDriverLapSegment();
                                    raceSegments.segment_num = raceSegment.SegmentNumber;
                                    raceSegments.segment_time = raceSegment.SegmentTimeSeconds;
                                    raceSegments.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSegment.MicrosecondsUTC);
                                    raceResultDriverLap0.segments.Add(raceSegments);
                                }

                                resultDriver.laps.Insert(0, raceResultDriverLap0);
                            }

                            // Each maximum falls back to 0 when its list is empty.
                            long maxLapNumber = raceLapsForRaceEntry.Any()
                                ? raceLapsForRaceEntry.Max(l => l.LapNumber)
                                : 00;
                            long maxSectorNumber = raceMinSectorsForRaceEntry.Any()
                                ? raceMinSectorsForRaceEntry.Max(s => s.SectorNumber)
                                : 00;
                            long maxSegmentNumber = raceMinSegmentsForRaceEntry.Any()
                                ? raceMinSegmentsForRaceEntry.Max(s => s.SegmentNumber)
                                : 00;
                            // Extra laps are numbered from one past the last real lap up to the
                            // smaller of the highest sector and segment numbers. For example, last
                            // lap 3, highest sector 5 and highest segment 6 add laps 4 and 5. Each
                            // of these laps gets every sector and segment row of the entry and has
                            // null lap fields. If either list is empty, its maximum is 0 and no
                            // extra laps are added.
                            for (var i = maxLapNumber + 1; i <= maxSectorNumber && i <= maxSegmentNumber; i++)
                            {
                                RaceResultDriverLap lap = new();
                                lap.lap_num = i;
                                lap.position = null;
                                lap.lap_time = null;
                                lap.pace = null;
                                lap.pc_date_time = null;
                                lap.is_joker_lane_lap = 0;
                                lap.sectors = new();
                                lap.segments = new();

                                foreach (var raceSector in raceMinSectorsForRaceEntry.Where(r =>
                                             r.RaceEntryLID == modelRaceEntryForRace.LID))
                                {
                                    // Sectors copied into the extra laps raise numSectors, keeping
                                    // the table keys in step with the lap contents.
                                    numSectors = Math.Max(numSectors, raceSector.SectorNumber);
                                    var raceSectors = new RaceResultDriverLapSector();
                                    raceSectors.sector_num = raceSector.SectorNumber;
                                    raceSectors.sector_time = raceSector.SectorTimeSeconds;
                                    raceSectors.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSector.MicrosecondsUTC);
                                    lap.sectors.Add(raceSectors);
                                }

                                foreach (var raceSegment in raceMinSegmentsForRaceEntry.Where(r =>
                                             r.RaceEntryLID == modelRaceEntryForRace.LID))
                                {
                                    // Segments copied into the extra laps raise numSegments the
                                    // same way.
                                    numSegments = Math.Max(numSegments, raceSegment.SegmentNumber);
                                    var raceSegments = new RaceResultDriverLapSegment();
                                    raceSegments.segment_num = raceSegment.SegmentNumber;
                                    raceSegments.segment_time = raceSegment.SegmentTimeSeconds;
                                    raceSegments.pc_date_time =
                                        TimeHelper.ConvertMicrosecondsUTCToDateTimeLocalNoUTCOffset(
                                            raceSegment.MicrosecondsUTC);
                                    lap.segments.Add(raceSegments);
                                }

                                resultDriver.laps.Add(lap);
                            }


                            // The driver is added only after its full lap list, including lap 0
                            // and any extra laps, has been built.
                            raceResult.drivers.Add(resultDriver);
                        }
                    }
                }
            }

            // Drivers with a hole shot time are ranked by it from fastest, starting at position 1.
            // The difference is hole shot position minus finish position. For example, a driver
            // first off the line who finishes third gets 1 - 3 = -2. Drivers without a hole shot
            // time keep both fields null.
            var raceSortedDrivers = raceResult.drivers.Where(d => d.hole_shot_time != null)
                .OrderBy(d => d.hole_shot_time).ToList();
            long overallPosition = 1;
            foreach (var driver in raceSortedDrivers)
            {
                if (driver.hole_shot_time != null)
                {
                    driver.hole_shot_position = overallPosition;
                    driver.hole_shot_position_to_position_overall_difference = driver.hole_shot_position - driver.position;
                    overallPosition += 1;
                }
            }

            // This holds the field-wide fastest time for each sector number 0 to numSectors, taken
            // across every driver's laps including lap 0 and placeholder laps. A number nobody
            // recorded maps to null.
            Dictionary<long, decimal?> fastestSectors = new();
            // Adds exactly one key for each number from 0 to numSectors, so the Add calls never
            // see a duplicate key. Min over decimal? skips nulls, so val is null only when the
            // number is missing or all of its times are null.
            for (var i = 0; i <= numSectors; i++)
            {
                decimal? val = null;
                if (raceResult.drivers.SelectMany(d => d.laps).SelectMany(l => l.sectors).Where(s => s.sector_num == i)
                        .Count() > 0)
                {
                    val = raceResult.drivers.SelectMany(d => d.laps).SelectMany(l => l.sectors)
                        .Where(s => s.sector_num == i).Min(s => s.sector_time);
                }

                fastestSectors.Add(i, val);
            }

            // Builds the field-wide segment table the same way, with keys 0 to numSegments and a
            // null value for any number nobody recorded.
            Dictionary<long, decimal?> fastestSegments = new();
            for (var i = 0; i <= numSegments; i++)
            {
                decimal? val = null;
                if (raceResult.drivers.SelectMany(d => d.laps).SelectMany(l => l.segments)
                        .Where(s => s.segment_num == i).Count() > 0)
                {
                    val = raceResult.drivers.SelectMany(d => d.laps).SelectMany(l => l.segments)
                        .Where(s => s.segment_num == i).Min(s => s.segment_time);
                }

                fastestSegments.Add(i, val);
            }

            // Each driver's sector and segment flags are compared against both that driver's own
            // minimums and the field minimums built above.
            foreach (var driver in raceResult.drivers)
            {
                // This holds the per-driver minimum for each sector number, using the same
                // 0..numSectors keys as the field table.
                Dictionary<long, decimal?> driverSectors = new();
                for (var i = 0; i <= numSectors; i++)
                {
                    decimal? val = null;
                    if (driver.laps.SelectMany(l => l.sectors).Where(s => s.sector_num == i).Count() > 0)
                    {
                        val = driver.laps.SelectMany(l => l.sectors).Where(s => s.sector_num == i)
                            .Min(s => s.sector_time);
                    }

                    driverSectors.Add(i, val);
                }

                foreach (var lap in driver.laps)
                {
                    foreach (var sector in lap.sectors)
                    {
                        // Every sector time equal to the driver's minimum is flagged, so ties are
                        // all marked. Lifted equality treats null == null as true, so a null
                        // sector time is flagged only when every time for that number is null.
                        sector.is_fastest_sector_number = driverSectors[sector.sector_num] == sector.sector_time;
                        sector.is_fastest_sector_number_overall =
                            fastestSectors[sector.sector_num] == sector.sector_time;
                    }
                }

                // Holds the per-driver minimum for each segment number, with keys 0 to numSegments
                // so every segment on a lap finds its entry.
                Dictionary<long, decimal?> driverSegments = new();
                for (var i = 0; i <= numSegments; i++)
                {
                    decimal? val = null;
                    if (driver.laps.SelectMany(l => l.segments).Where(s => s.segment_num == i).Count() > 0)
                    {
                        val = driver.laps.SelectMany(l => l.segments).Where(s => s.segment_num == i)
                            .Min(s => s.segment_time);
                    }

                    driverSegments.Add(i, val);
                }

                foreach (var lap in driver.laps)
                {
                    foreach (var segment in lap.segments)
                    {
                        // Segment flags follow the same rule as sectors: an exact match with the
                        // driver minimum or the field minimum sets the flag, and ties are all
                        // marked.
                        segment.is_fastest_segment_number =
                            driverSegments[segment.segment_num] == segment.segment_time;
                        segment.is_fastest_segment_number_overall =
                            fastestSegments[segment.segment_num] == segment.segment_time;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The message title is the method name plus " Error", and the body is the full
            // exception text including its stack trace.
            ScoringEngineGlobal.ShowErrorMessage(nameof(GenerateCloudRaceResult) + " Error", ex.ToString());
        }

        // This object is returned even after an exception, so a caller may receive a result with
        // some drivers, hole shot positions or fastest flags not yet filled.
        return raceResult;
    }
}
