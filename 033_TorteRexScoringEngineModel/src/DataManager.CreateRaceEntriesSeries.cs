/*
 * Builds one new database row per call for race entries and their laps, pit stops, sectors,
 * segments, speed traps, joker-lane passes and transponders, for race timelines and settings, and
 * for rounds and points series, copying each argument onto the matching property of a new entity.
 * Every method then takes the same path: when the caller passes a shared ScoringEngineDbContext,
 * the entity is only added to it and reaches the database when that caller saves; otherwise the
 * method opens its own context from CreateScoringEngineDBContext, adds the entity, saves and
 * disposes the context. No argument is checked, so range and reference rules rest with the caller
 * and the database schema. Each method returns the entity object it built.
 */
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Creates the per-race record for one registered entrant. Only the identity, transponder,
        /// video and seed values are required; every later parameter is optional and defaults to
        /// false, null or zero. A call that passes only the required arguments therefore yields an
        /// entry with CompletedLaps 0, CompletedTime 0, FastestLap null and no final position.
        /// Named arguments let a caller set one late field, such as points, without listing all the
        /// others.
        /// </summary>
        public RaceEntry CreateRaceEntry(long raceLID, long eventRegistrationLID, long orderNumber, long carNumber, TransponderRentalColor? transponderRentalColor, long? transponderRentalNumber, long? transponderRentalTransponderNumber, TransponderRentalColor? gpsTransponderRentalColor, long? gpsTransponderRentalNumber, long? gpsTransponderRentalTransponderNumber, bool isVideoFrequencyChanged, long? videoFrequency, long? seedPosition, string seedResult, long? seedFromRaceLID, bool isDisqualified = false, string disqualifiedReason = null, bool isDidNotStart = false, bool isFalseStart = false, bool isDidNotFinish = false, bool isStaggeredStartForced = false, PassingRecordType? staggeredStartLapType = null, long? staggeredStartMicrosecondsUTC = null, long? dragRaceStartMicrosecondsUTC = null, long? finalPositionOverall = null, long? finalPositionInClass = null, decimal? dialInTime = null, decimal? reactionTime = null, decimal? sixtyFootTime = null, decimal? midElapsedTime = null, decimal? finalElapsedTime = null, decimal? holeShotTime = null, long completedLaps = 0, long currentSectorNumber = 0, decimal sectorTimeSinceLastLap = 0, long currentSplitNumber = 0, decimal splitTimeSinceLastLap = 0, decimal completedTime = 0, decimal? fastestLap = null, decimal? secondFastestLap = null, decimal? thirdFastestLap = null, decimal? averageLap = null, decimal? top5Average = null, decimal? top10Average = null, decimal? top15Average = null, decimal? top2Consecutive = null, decimal? top3Consecutive = null, decimal? standardDeviation = null, decimal? consistencyPercent = null, long jokerLanePassedCount = 0, decimal? fastestSpeedTrapKPH = null, decimal? fastestRaceLineKPH = null, decimal? lastVoltage = null, long? lastTemperatureCelcius = null, decimal? points = null, long lapsAheadOfNext = 0, decimal timeAheadOfNext = 0, ScoringEngineDbContext transactionDbContext = null)
        {
            // Every argument is copied unchanged and no value is derived from another, so figures
            // such as averageLap or consistencyPercent must already be computed by the caller and
            // are not checked against completedLaps.
            RaceEntry raceEntry = new RaceEntry
            {
                RaceLID = raceLID,
                EventRegistrationLID = eventRegistrationLID,
                OrderNumber = orderNumber,
                CarNumber = carNumber,
                TransponderRentalColor = transponderRentalColor,
                TransponderRentalNumber = transponderRentalNumber,
                TransponderRentalTransponderNumber = transponderRentalTransponderNumber,
                GPSTransponderRentalColor = gpsTransponderRentalColor,
                GPSTransponderRentalNumber = gpsTransponderRentalNumber,
                GPSTransponderRentalTransponderNumber = gpsTransponderRentalTransponderNumber,
                IsVideoFrequencyChanged = isVideoFrequencyChanged,
                VideoFrequency = videoFrequency,
                SeedPosition = seedPosition,
                SeedResult = seedResult,
                SeedFromRaceLID = seedFromRaceLID,
                IsDisqualified = isDisqualified,
                DisqualifiedReason = disqualifiedReason,
                IsDidNotStart = isDidNotStart,
                IsFalseStart = isFalseStart,
                IsDidNotFinish = isDidNotFinish,
                IsStaggeredStartForced = isStaggeredStartForced,
                StaggeredStartLapType = staggeredStartLapType,
                StaggeredStartMicrosecondsUTC = staggeredStartMicrosecondsUTC,
                DragRaceStartMicrosecondsUTC = dragRaceStartMicrosecondsUTC,
                FinalPositionOverall = finalPositionOverall,
                FinalPositionInClass = finalPositionInClass,
                DialInTime = dialInTime,
                ReactionTime = reactionTime,
                SixtyFootTime = sixtyFootTime,
                MidElapsedTime = midElapsedTime,
                FinalElapsedTime = finalElapsedTime,
                HoleShotTime = holeShotTime,
                CompletedLaps = completedLaps,
                CurrentSectorNumber = currentSectorNumber,
                SectorTimeSinceLastLap = sectorTimeSinceLastLap,
                CurrentSplitNumber = currentSplitNumber,
                SplitTimeSinceLastLap = splitTimeSinceLastLap,
                CompletedTime = completedTime,
                FastestLap = fastestLap,
                SecondFastestLap = secondFastestLap,
                ThirdFastestLap = thirdFastestLap,
                AverageLap = averageLap,
                Top5Average = top5Average,
                Top10Average = top10Average,
                Top15Average = top15Average,
                Top2Consecutive = top2Consecutive,
                Top3Consecutive = top3Consecutive,
                StandardDeviation = standardDeviation,
                ConsistencyPercent = consistencyPercent,
                JokerLanePassedCount = jokerLanePassedCount,
                FastestSpeedTrapKPH = fastestSpeedTrapKPH,
                FastestRaceLineKPH = fastestRaceLineKPH,
                LastVoltage = lastVoltage,
                LastTemperatureCelcius = lastTemperatureCelcius,
                Points = points,
                LapsAheadOfNext = lapsAheadOfNext,
                TimeAheadofNext = timeAheadOfNext,
            };

            // A non-null transactionDbContext means the caller owns the unit of work: the entry is
            // only marked as added, so several creates can commit or fail together at the caller's
            // SaveChanges. Until that save, a store-generated key on the entry may not hold its
            // final value, so children that take the entry's key should be created after it.
            if (transactionDbContext != null)
                transactionDbContext.RaceEntries.Add(raceEntry);
            else
            {
                // Without a shared context the method opens a short-lived one of its own, and the
                // using block disposes it even when SaveChanges throws; in that case the exception
                // reaches the caller and nothing is returned.
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceEntries.Add(raceEntry);
                    // SaveChanges writes the row at once, so the entry is in the database when
                    // this returns, and EF Core copies any store-generated key back onto the
                    // object.
                    db.SaveChanges();
                }
            }

            // On the shared-context path the returned entry is still tracked by the caller's
            // context, so later edits to it are written by that context's next SaveChanges. On the
            // own-context path that context is already disposed, so edits to the returned object
            // are tracked by nothing.
            return raceEntry;
        }

        /// <summary>
        /// Records one joker-lane pass for a race entry, with the lane number, the lap it fell on
        /// and a UTC microsecond timestamp. isEdited and isValid are stored as given, and nothing
        /// here updates the entry's JokerLanePassedCount, so keeping that count in step is left to
        /// the caller.
        /// </summary>
        public RaceJokerLane CreateRaceJokerLane(long raceEntryLID, bool isEdited, bool isValid, long microsecondsUTC, long jokerLaneNumber, long lapNumber, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceJokerLane raceJokerLane = new RaceJokerLane
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                JokerLaneNumber = jokerLaneNumber,
                LapNumber = lapNumber,
            };

            // raceEntryLID is a plain key rather than a navigation to the entry, so it must
            // already hold the entry's real key when this row is saved, whichever path is taken.
            if (transactionDbContext != null)
                transactionDbContext.RaceJokerLanes.Add(raceJokerLane);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceJokerLanes.Add(raceJokerLane);
                    db.SaveChanges();
                }
            }

            return raceJokerLane;
        }

        /// <summary>
        /// Stores one timing-line crossing for an entry, with its lap flags, the lap number, the
        /// lap time and the running elapsed time in seconds, and pace figures. Lap time and elapsed
        /// time are not checked against each other. For example, lapNumber 3, lapTimeSeconds 21.5
        /// and elapsedTimeSeconds 64.2 are stored exactly as given, even if the earlier laps do not
        /// add up to 42.7.
        /// </summary>
        public RaceLap CreateRaceLap(long raceEntryLID, bool isEdited, PassingRecordType lapType, bool isForced, bool isValid, bool isBreakout, bool isJokerLaneLap, bool isPitLaneLap, bool isCautionLap, long microsecondsUTC, long? signalStrength, long lapNumber, decimal lapTimeSeconds, decimal elapsedTimeSeconds, long paceLaps, decimal paceTotalTimeSeconds, decimal? raceLineKPH, long? position, ScoringEngineDbContext transactionDbContext = null)
        {
            // The lap flags are independent booleans, so one lap can be both a joker-lane lap and
            // a caution lap. lapType is stored beside them, and none of the flags is derived from
            // it.
            RaceLap raceLap = new RaceLap
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                LapType = lapType,
                IsForced = isForced,
                IsValid = isValid,
                IsBreakout = isBreakout,
                IsJokerLaneLap = isJokerLaneLap,
                IsPitLaneLap = isPitLaneLap,
                IsCautionLap = isCautionLap,
                MicrosecondsUTC = microsecondsUTC,
                SignalStrength = signalStrength,
                LapNumber = lapNumber,
                LapTimeSeconds = lapTimeSeconds,
                ElapsedTimeSeconds = elapsedTimeSeconds,
                PaceLaps = paceLaps,
                PaceTotalTimeSeconds = paceTotalTimeSeconds,
                RaceLineKPH = raceLineKPH,
                Position = position,
            };

            // Nothing here changes the parent entry's CompletedLaps, FastestLap or CompletedTime;
            // the caller must update them when laps are added.
            if (transactionDbContext != null)
                transactionDbContext.RaceLaps.Add(raceLap);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceLaps.Add(raceLap);
                    // If this save fails, for example because raceEntryLID names no existing entry
                    // under a foreign-key rule, the exception escapes and the lap is not returned.
                    db.SaveChanges();
                }
            }

            return raceLap;
        }

        /// <summary>
        /// Stores one pit stop for an entry as a stop number, its duration in seconds and the lap
        /// numbers where it began and ended. lapNumberFinish is not checked to be at least
        /// lapNumberStart, so a stop from lap 12 to lap 13 is kept as 12 and 13, and a reversed
        /// pair would be kept just as given.
        /// </summary>
        public RacePitStop CreateRacePitStop(long raceEntryLID, bool isEdited, bool isValid, long microsecondsUTC, long pitStopNumber, decimal pitStopTimeSeconds, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext transactionDbContext = null)
        {
            RacePitStop racePitStop = new RacePitStop
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                PitStopNumber = pitStopNumber,
                PitStopTimeSeconds = pitStopTimeSeconds,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish,
            };

            // With a shared context the stop is only queued, so a caller recording several stops
            // can save them in one SaveChanges call.
            if (transactionDbContext != null)
                transactionDbContext.RacePitStops.Add(racePitStop);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RacePitStops.Add(racePitStop);
                    db.SaveChanges();
                }
            }

            return racePitStop;
        }

        /// <summary>
        /// Has the same shape as CreateRacePitStop, with a sector number and a sector time in
        /// seconds. The start and finish lap numbers let one row cover a sector that spans two
        /// laps, for example begun on lap 4 and closed on lap 5.
        /// </summary>
        public RaceSector CreateRaceSector(long raceEntryLID, bool isEdited, bool isValid, long microsecondsUTC, long sectorNumber, decimal sectorTimeSeconds, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceSector raceSector = new RaceSector
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                SectorNumber = sectorNumber,
                SectorTimeSeconds = sectorTimeSeconds,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish,
            };

            // The entry's CurrentSectorNumber and SectorTimeSinceLastLap are not touched here;
            // only the sector row is added.
            if (transactionDbContext != null)
                transactionDbContext.RaceSectors.Add(raceSector);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceSectors.Add(raceSector);
                    db.SaveChanges();
                }
            }

            return raceSector;
        }

        /// <summary>
        /// Mirrors CreateRaceSector field for field under segment names, but writes to RaceSegments
        /// instead of RaceSectors, so segment rows never appear among the sectors.
        /// </summary>
        public RaceSegment CreateRaceSegment(long raceEntryLID, bool isEdited, bool isValid, long microsecondsUTC, long segmentNumber, decimal segmentTimeSeconds, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceSegment raceSegment = new RaceSegment
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                SegmentNumber = segmentNumber,
                SegmentTimeSeconds = segmentTimeSeconds,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish,
            };

            // The same shared-context rule applies: the segment is written only when the caller's
            // context is saved.
            if (transactionDbContext != null)
                transactionDbContext.RaceSegments.Add(raceSegment);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceSegments.Add(raceSegment);
                    db.SaveChanges();
                }
            }

            return raceSegment;
        }

        /// <summary>
        /// Stores which tool is chosen when a race is selected and when it starts. Unlike the entry
        /// children, it takes no race or event key, so nothing in this row ties it to a particular
        /// race, and any link must be made by the caller.
        /// </summary>
        public RaceSetting CreateRaceSetting(RaceTool toolWhenRaceSelected, RaceTool toolWhenRaceStarted, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceSetting raceSetting = new RaceSetting
            {
                ToolWhenRaceSelected = toolWhenRaceSelected,
                ToolWhenRaceStarted = toolWhenRaceStarted,
            };

            // The setting is queued on the shared context; a store-generated key on it may not
            // hold its final value until that context saves.
            if (transactionDbContext != null)
                transactionDbContext.RaceSettings.Add(raceSetting);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceSettings.Add(raceSetting);
                    db.SaveChanges();
                }
            }

            return raceSetting;
        }

        /// <summary>
        /// Stores one speed-trap reading in kilometres per hour, with its trap number and lap
        /// range. The entry's FastestSpeedTrapKPH is neither compared with this reading nor raised
        /// by it here.
        /// </summary>
        public RaceSpeedTrap CreateRaceSpeedTrap(long raceEntryLID, bool isEdited, bool isValid, long microsecondsUTC, long speedTrapNumber, decimal speedTrapKPH, long lapNumberStart, long lapNumberFinish, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceSpeedTrap raceSpeedTrap = new RaceSpeedTrap
            {
                RaceEntryLID = raceEntryLID,
                IsEdited = isEdited,
                IsValid = isValid,
                MicrosecondsUTC = microsecondsUTC,
                SpeedTrapNumber = speedTrapNumber,
                SpeedTrapKPH = speedTrapKPH,
                LapNumberStart = lapNumberStart,
                LapNumberFinish = lapNumberFinish,
            };

            if (transactionDbContext != null)
                transactionDbContext.RaceSpeedTraps.Add(raceSpeedTrap);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceSpeedTraps.Add(raceSpeedTrap);
                    db.SaveChanges();
                }
            }

            return raceSpeedTrap;
        }

        /// <summary>
        /// Stores minimum times for one sector of a race, with a separate minimum for the first lap
        /// and one for later laps. Nothing here prevents a second row for the same raceLID and
        /// sectorNumber; whether that is rejected depends on the database schema.
        /// </summary>
        public RaceSplitSetting CreateRaceSplitSetting(long raceLID, long sectorNumber, decimal firstLapMinimumLapToSectorTimeSeconds, decimal minimumLapToSectorTimeSeconds, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceSplitSetting raceSplitSetting = new RaceSplitSetting
            {
                RaceLID = raceLID,
                SectorNumber = sectorNumber,
                FirstLapMinimumLapToSectorTimeSeconds = firstLapMinimumLapToSectorTimeSeconds,
                MinimumLapToSectorTimeSeconds = minimumLapToSectorTimeSeconds,
            };

            // Both minimums are stored as given; nothing checks that either is positive or that
            // the first-lap value differs from the other.
            if (transactionDbContext != null)
                transactionDbContext.RaceSplitSettings.Add(raceSplitSetting);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceSplitSettings.Add(raceSplitSetting);
                    db.SaveChanges();
                }
            }

            return raceSplitSetting;
        }

        /// <summary>
        /// Records one race-level event at a UTC microsecond time. flagType, lightType and
        /// laneNumber are each optional, so a record may carry a flag, a light, both or neither,
        /// and the method does not require any of them.
        /// </summary>
        public RaceTimelineRecord CreateRaceTimelineRecord(long raceLID, FlagType? flagType, LightType? lightType, long? laneNumber, long microsecondsUTC, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceTimelineRecord raceTimelineRecord = new RaceTimelineRecord
            {
                RaceLID = raceLID,
                FlagType = flagType,
                LightType = lightType,
                LaneNumber = laneNumber,
                MicrosecondsUTC = microsecondsUTC,
            };

            // Records are added in call order, but any ordering by time must use MicrosecondsUTC,
            // because nothing here ties insertion order to that value.
            if (transactionDbContext != null)
                transactionDbContext.RaceTimelineRecords.Add(raceTimelineRecord);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceTimelineRecords.Add(raceTimelineRecord);
                    db.SaveChanges();
                }
            }

            return raceTimelineRecord;
        }

        /// <summary>
        /// Links a transponder number of the given type to a race entry and a car. Nothing is
        /// looked up before the add, so calling again with the same values creates a second row
        /// rather than reusing the first.
        /// </summary>
        public RaceTransponder CreateRaceTransponder(long raceEntryLID, TransponderType type, long transponderNumber, long carID, ScoringEngineDbContext transactionDbContext = null)
        {
            RaceTransponder raceTransponder = new RaceTransponder
            {
                RaceEntryLID = raceEntryLID,
                Type = type,
                TransponderNumber = transponderNumber,
                CarID = carID,
            };

            if (transactionDbContext != null)
                transactionDbContext.RaceTransponders.Add(raceTransponder);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.RaceTransponders.Add(raceTransponder);
                    db.SaveChanges();
                }
            }

            return raceTransponder;
        }

        /// <summary>
        /// Stores report layout choices, including which statistic fills each of the four
        /// race-result columns and how many top qualifiers to list. tqListInRaceResultsCount is
        /// stored whatever isTQListInRaceResults says. Like CreateRaceSetting, it takes no key that
        /// ties the row to an event or race.
        /// </summary>
        public ReportSetting CreateReportSetting(bool isPermanentNumberGraphicsShown, bool isDriverCountryFlagsAndAbbreviations, LineupReportType lineupReportType, bool isGridRowVisibleOnLineups, bool isRaceClassVisibleOnLineups, TransponderType transponderTypeShownOnLineupsCondensed, bool isEventRegistrationSummaryOnLineups, bool isDetailedTimeTableTimesOnLineups, StagingReportType stagingReportType, bool isRaceClassVisibleOnStaging, bool isDriverNameVisibleOnStaging, bool isDetailedTimeTableTimesOnStaging, bool isRaceResultSplitPerClass, StatisticType raceResultColumn1StatisticType, StatisticType raceResultColumn2StatisticType, StatisticType raceResultColumn3StatisticType, StatisticType raceResultColumn4StatisticType, bool isTQIndicatorVisible, bool isHSIndicatorVisible, bool isTQListInRaceResults, long tqListInRaceResultsCount, bool isLapsInRaceResults, bool isPaceAfterEachLapInRaceResults, bool isSectorsInRaceResults, DragRaceResultFirstRowDisplayType dragRaceResultFirstRowDisplayType, ScoringEngineDbContext transactionDbContext = null)
        {
            ReportSetting reportSetting = new ReportSetting
            {
                IsPermanentNumberGraphicsShown = isPermanentNumberGraphicsShown,
                IsDriverCountryFlagsAndAbbreviations = isDriverCountryFlagsAndAbbreviations,
                LineupReportType = lineupReportType,
                IsGridRowVisibleOnLineups = isGridRowVisibleOnLineups,
                IsRaceClassVisibleOnLineups = isRaceClassVisibleOnLineups,
                TransponderTypeShownOnLineupsCondensed = transponderTypeShownOnLineupsCondensed,
                IsEventRegistrationSummaryOnLineups = isEventRegistrationSummaryOnLineups,
                IsDetailedTimeTableTimesOnLineups = isDetailedTimeTableTimesOnLineups,
                StagingReportType = stagingReportType,
                IsRaceClassVisibleOnStaging = isRaceClassVisibleOnStaging,
                IsDriverNameVisibleOnStaging = isDriverNameVisibleOnStaging,
                IsDetailedTimeTableTimesOnStaging = isDetailedTimeTableTimesOnStaging,
                IsRaceResultSplitPerClass = isRaceResultSplitPerClass,
                RaceResultColumn1StatisticType = raceResultColumn1StatisticType,
                RaceResultColumn2StatisticType = raceResultColumn2StatisticType,
                RaceResultColumn3StatisticType = raceResultColumn3StatisticType,
                RaceResultColumn4StatisticType = raceResultColumn4StatisticType,
                IsTQIndicatorVisible = isTQIndicatorVisible,
                IsHSIndicatorVisible = isHSIndicatorVisible,
                IsTQListInRaceResults = isTQListInRaceResults,
                TQListInRaceResultsCount = tqListInRaceResultsCount,
                IsLapsInRaceResults = isLapsInRaceResults,
                IsPaceAfterEachLapInRaceResults = isPaceAfterEachLapInRaceResults,
                IsSectorsInRaceResults = isSectorsInRaceResults,
                DragRaceResultFirstRowDisplayType = dragRaceResultFirstRowDisplayType,
            };

            // All report choices travel in one row, so saving this setting writes every option
            // together.
            if (transactionDbContext != null)
                transactionDbContext.ReportSettings.Add(reportSetting);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.ReportSettings.Add(reportSetting);
                    db.SaveChanges();
                }
            }

            return reportSetting;
        }

        /// <summary>
        /// Creates a round of an event. isComplete defaults to false, so a new round starts as not
        /// complete unless the caller says otherwise. orderNumber and typeOrderNumber are stored as
        /// given and are not checked for uniqueness or gaps against the event's other rounds.
        /// </summary>
        public Round CreateRound(bool isActive, long eventLID, RoundType type, long orderNumber, long typeOrderNumber, bool isComplete = false, ScoringEngineDbContext transactionDbContext = null)
        {
            // Guid.NewGuid runs on every call and on both paths, so the GUID is known to the
            // caller before anything is saved, and two calls with identical arguments still give
            // rows with different GUIDs.
            Round round = new Round
            {
                GUID = Guid.NewGuid(),
                IsActive = isActive,
                EventLID = eventLID,
                Type = type,
                OrderNumber = orderNumber,
                TypeOrderNumber = typeOrderNumber,
                IsComplete = isComplete
            };

            // On the shared path the round joins the caller's pending changes, so rounds created
            // for the same event can be written in one save.
            if (transactionDbContext != null)
                transactionDbContext.Rounds.Add(round);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Rounds.Add(round);
                    db.SaveChanges();
                }
            }

            return round;
        }

        /// <summary>
        /// Creates a points series with every scoring and report option passed in. No parameter has
        /// a default, so each point value, drop count and display flag must be chosen by the
        /// caller. seasonAbbreviation, seasonYear and the last refresh and sync values may be null.
        /// startDate and endDate are not compared, so an end date before the start date is stored
        /// unchanged.
        /// </summary>
        public Series CreateSeries(string name, string? seasonAbbreviation, long? seasonYear, SeriesType type, DateTime startDate, DateTime endDate, SeriesTieBreakerRule tieBreakerRule, DateTime? lastRefreshDateTime, string? lastSyncTimeZoneID, DateTime? lastSyncDateTimeUTC, string description, long attendancePoints, long attendancePointsAfterNumberOfEvents, long numberOfDrops, NumberOfDropsType numberOfDropsType, long numberOfEventsRegisteredInRaceClass, long numberOfEventsFinishedInRaceClass, long participationPoints, PointSourceType qualifyingPointSourceType, PositionSourceType qualifyingPositionSourceType, long qualifyingNoPositionPoints, long additionalPointsTQ, long mainRacePointsLapInFirst, long mainRacePointsLapInSecond, long mainRacePointsLapInThird, long mainRacePointsEachLap, PointSourceType finalResultsPointSourceType, PositionSourceType finalResultsPositionSourceType, long finalResultsNoPositionPoints, bool isNotInMainForFinalResultsReplacementEnabled, decimal notInMainForFinalResultsReplacement, bool isDisqualificationForFinalResultsReplacementEnabled, long disqualificationForFinalResultsReplacement, bool isDidNotStartForFinalResultsReplacementEnabled, long didNotStartForFinalResultsReplacement, bool isDidNotFinishForFinalResultsReplacementEnabled, long didNotFinishForFinalResultsReplacement, bool isPermanentNumberVisible, bool isManufacturerShownInReport, bool isTieBreakerShownInReport, bool isTotalPointsWithoutDropsShownInReport, bool isTotalPointsAdjustmentShownInReport, bool isEventsRegisteredCountShownInReport, bool isEventsFinishedCountShownInReport, bool isTopQualifierIndicatorShownInReport, bool isTopQualifierCountShownInReport, bool isTopFinishCountsShownInReport, bool isQualifyingRoundsPointsBreakdownShownInReport, bool isFinalPositionPerEventShownInReport, bool isEventDetailsShownInReport, bool isEventDetailsNameShownInReport, bool isOnlyTopPositionsInReport, long topPositionsInReport, bool isOnlyPositionsWithPointsInReport, ScoringEngineDbContext transactionDbContext = null)
        {
            // A fresh GUID is made here as in CreateRound, so the series has its GUID before any
            // save.
            Series series = new Series()
            {
                GUID = Guid.NewGuid(),

                Name = name,
                SeasonAbbreviation = seasonAbbreviation,
                SeasonYear = seasonYear,
                Type = type,
                StartDate = startDate,
                EndDate = endDate,
                TieBreakerRule = tieBreakerRule,
                LastRefreshDateTime = lastRefreshDateTime,
                LastSyncTimeZoneID = lastSyncTimeZoneID,
                LastSyncDateTimeUTC = lastSyncDateTimeUTC,
                Description = description,

                AttendancePoints = attendancePoints,
                AttendancePointsAfterNumberOfEvents = attendancePointsAfterNumberOfEvents,
                NumberOfDrops = numberOfDrops,
                NumberOfDropsType = numberOfDropsType,

                NumberOfEventsRegisteredInRaceClass = numberOfEventsRegisteredInRaceClass,
                NumberOfEventsFinishedInRaceClass = numberOfEventsFinishedInRaceClass,
                ParticipationPoints = participationPoints,

                QualifyingPointSourceType = qualifyingPointSourceType,
                QualifyingPositionSourceType = qualifyingPositionSourceType,
                QualifyingNoPositionPoints = qualifyingNoPositionPoints,
                AdditionalPointsTQ = additionalPointsTQ,

                MainRacePointsLapInFirst = mainRacePointsLapInFirst,
                MainRacePointsLapInSecond = mainRacePointsLapInSecond,
                MainRacePointsLapInThird = mainRacePointsLapInThird,
                MainRacePointsEachLap = mainRacePointsEachLap,

                FinalResultsPointSourceType = finalResultsPointSourceType,
                FinalResultsPositionSourceType = finalResultsPositionSourceType,
                FinalResultsNoPositionPoints = finalResultsNoPositionPoints,

                IsNotInMainForFinalResultsReplacementEnabled = isNotInMainForFinalResultsReplacementEnabled,
                NotInMainForFinalResultsReplacement = notInMainForFinalResultsReplacement,
                IsDisqualificationForFinalResultsReplacementEnabled = isDisqualificationForFinalResultsReplacementEnabled,
                DisqualificationForFinalResultsReplacement = disqualificationForFinalResultsReplacement,
                IsDidNotStartForFinalResultsReplacementEnabled = isDidNotStartForFinalResultsReplacementEnabled,
                DidNotStartForFinalResultsReplacement = didNotStartForFinalResultsReplacement,
                IsDidNotFinishForFinalResultsReplacementEnabled = isDidNotFinishForFinalResultsReplacementEnabled,
                DidNotFinishForFinalResultsReplacement = didNotFinishForFinalResultsReplacement,

                IsPermanentNumberVisible = isPermanentNumberVisible,
                IsManufacturerShownInReport = isManufacturerShownInReport,
                IsTieBreakerShownInReport = isTieBreakerShownInReport,
                IsTotalPointsWithoutDropsShownInReport = isTotalPointsWithoutDropsShownInReport,
                IsTotalPointsAdjustmentShownInReport = isTotalPointsAdjustmentShownInReport,
                IsEventsRegisteredCountShownInReport = isEventsRegisteredCountShownInReport,
                IsEventsFinishedCountShownInReport = isEventsFinishedCountShownInReport,
                IsTopQualifierIndicatorShownInReport = isTopQualifierIndicatorShownInReport,
                IsTopQualifierCountShownInReport = isTopQualifierCountShownInReport,
                IsTopFinishCountsShownInReport = isTopFinishCountsShownInReport,
                IsQualifyingRoundsPointsBreakdownShownInReport = isQualifyingRoundsPointsBreakdownShownInReport,
                IsFinalPositionPerEventShownInReport = isFinalPositionPerEventShownInReport,
                IsEventDetailsShownInReport = isEventDetailsShownInReport,
                IsEventDetailsNameShownInReport = isEventDetailsNameShownInReport,
                IsOnlyTopPositionsInReport = isOnlyTopPositionsInReport,
                TopPositionsInReport = topPositionsInReport,
                IsOnlyPositionsWithPointsInReport = isOnlyPositionsWithPointsInReport
            };

            // The DbSet is named Series for both one series and many, so this Add takes one Series
            // object.
            if (transactionDbContext != null)
                transactionDbContext.Series.Add(series);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.Series.Add(series);
                    db.SaveChanges();
                }
            }

            return series;
        }

        /// <summary>
        /// Adds one event to a series, with its season round number, whether its score may be
        /// dropped, the point and position source choices and a whole-number point multiplier. The
        /// multiplier is stored as given, and nothing here rejects 0 or a negative value. The same
        /// event can be added twice, because nothing is looked up first.
        /// </summary>
        public SeriesEvent CreateSeriesEvent(long seriesLID, long eventLID, long seasonRoundNumber, bool isDropAllowed, SeriesEventPointSourceType pointSourceType, SeriesEventPositionsCountedType positionsCountedType, long pointMultiplier, ScoringEngineDbContext transactionDbContext = null)
        {
            SeriesEvent seriesEvent = new SeriesEvent
            {
                SeriesLID = seriesLID,
                EventLID = eventLID,
                SeasonRoundNumber = seasonRoundNumber,
                IsDropAllowed = isDropAllowed,
                PointSourceType = pointSourceType,
                PositionsCountedType = positionsCountedType,
                PointMultiplier = pointMultiplier,
            };

            if (transactionDbContext != null)
                transactionDbContext.SeriesEvents.Add(seriesEvent);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.SeriesEvents.Add(seriesEvent);
                    db.SaveChanges();
                }
            }

            return seriesEvent;
        }

        /// <summary>
        /// Stores one competitor's result at one event of a series, tied to a series result row by
        /// seriesResultLID. The three point figures are not reconciled. For example,
        /// pointsBeforeAdjustment 50, pointsAdjustment -5 and pointsAfterAdjustment 45 are stored
        /// exactly as given, and so would be any other combination, so the caller must compute the
        /// after-adjustment value.
        /// </summary>
        public SeriesEventResult CreateSeriesEventResult(long seriesResultLID, long eventLID, bool isInvalid, bool isDropped, decimal pointsBeforeAdjustment, decimal pointsAdjustment, decimal pointsAfterAdjustment, string pointsAdjustmentNotes, long pointMultiplier, long finalPosition, long finalPositionInSeries, bool isInMainRound, bool mainIsDisqualified, bool mainIsDidNotStart, bool mainIsDidNotFinish, long mainLapsInFirst, long mainLapsInSecond, long mainLapsInThird, long mainLaps, decimal mainTimeAheadOfNext, long qualifyingPosition, long qualifyingPositionInSeries, string finalResultRaceDisplay, ScoringEngineDbContext transactionDbContext = null)
        {
            // isDropped and isInvalid are stored as flags only; no series total is recalculated
            // when either is set.
            SeriesEventResult seriesEventResult = new SeriesEventResult
            {
                SeriesResultLID = seriesResultLID,
                EventLID = eventLID,
                IsInvalid = isInvalid,
                IsDropped = isDropped,
                PointsBeforeAdjustment = pointsBeforeAdjustment,
                PointsAdjustment = pointsAdjustment,
                PointsAfterAdjustment = pointsAfterAdjustment,
                PointsAdjustmentNotes = pointsAdjustmentNotes,
                PointMultiplier = pointMultiplier,
                FinalPosition = finalPosition,
                FinalPositionInSeries = finalPositionInSeries,
                IsInMainRound = isInMainRound,
                MainIsDisqualified = mainIsDisqualified,
                MainIsDidNotStart = mainIsDidNotStart,
                MainIsDidNotFinish = mainIsDidNotFinish,
                MainLapsInFirst = mainLapsInFirst,
                MainLapsInSecond = mainLapsInSecond,
                MainLapsInThird = mainLapsInThird,
                MainLaps = mainLaps,
                MainTimeAheadOfNext = mainTimeAheadOfNext,
                QualifyingPosition = qualifyingPosition,
                QualifyingPositionInSeries = qualifyingPositionInSeries,
                FinalResultRaceDisplay = finalResultRaceDisplay,
            };

            if (transactionDbContext != null)
                transactionDbContext.SeriesEventResults.Add(seriesEventResult);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.SeriesEventResults.Add(seriesEventResult);
                    db.SaveChanges();
                }
            }

            return seriesEventResult;
        }

        /// <summary>
        /// Stores the points that one event result earned in a single round, so an event's
        /// round-by-round breakdown is one row per round under the same seriesEventResultLID. The
        /// sum of these rows is not compared here with the event result's own points.
        /// </summary>
        public SeriesEventRoundResult CreateSeriesEventRoundResult(long seriesEventResultLID, long roundLID, decimal points, ScoringEngineDbContext transactionDbContext = null)
        {
            SeriesEventRoundResult seriesEventRoundResult = new SeriesEventRoundResult
            {
                SeriesEventResultLID = seriesEventResultLID,
                RoundLID = roundLID,
                Points = points,
            };

            if (transactionDbContext != null)
                transactionDbContext.SeriesEventRoundResults.Add(seriesEventRoundResult);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.SeriesEventRoundResults.Add(seriesEventRoundResult);
                    db.SaveChanges();
                }
            }

            return seriesEventRoundResult;
        }

        /// <summary>
        /// Stores one filter on a series as a type and a single long value. Each call stores one
        /// value, so several values for the same type need several calls, and nothing here merges
        /// or rejects duplicates.
        /// </summary>
        public SeriesFilter CreateSeriesFilter(long seriesLID, SeriesFilterType seriesFilterType, long value, ScoringEngineDbContext transactionDbContext = null)
        {
            SeriesFilter seriesFilter = new SeriesFilter
            {
                SeriesLID = seriesLID,
                Type = seriesFilterType,
                Value = value
            };

            if (transactionDbContext != null)
                transactionDbContext.SeriesFilters.Add(seriesFilter);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.SeriesFilters.Add(seriesFilter);
                    db.SaveChanges();
                }
            }

            return seriesFilter;
        }

        /// <summary>
        /// Stores the points for one position under one point type of a series, so a points table
        /// is built with one call per position. For example, positions 1, 2 and 3 worth 10, 8 and 6
        /// points take three calls. Positions are not checked for gaps or duplicates, and points
        /// are a decimal, so fractional awards are kept exactly.
        /// </summary>
        public SeriesPointTypePositionPoint CreateSeriesPointTypePositionPoint(long seriesLID, SeriesPointType seriesPointType, long position, decimal points, ScoringEngineDbContext transactionDbContext = null)
        {
            SeriesPointTypePositionPoint seriesPointTypePositionPoint = new SeriesPointTypePositionPoint
            {
                SeriesLID = seriesLID,
                SeriesPointType = seriesPointType,
                Position = position,
                Points = points
            };

            if (transactionDbContext != null)
                transactionDbContext.SeriesPointTypePositionPoints.Add(seriesPointTypePositionPoint);
            else
            {
                using (ScoringEngineDbContext db = CreateScoringEngineDBContext())
                {
                    db.SeriesPointTypePositionPoints.Add(seriesPointTypePositionPoint);
                    db.SaveChanges();
                }
            }

            // The returned row carries exactly the position and points passed in, so a caller
            // building a table can collect the rows in order without reading them back.
            return seriesPointTypePositionPoint;
        }
    }
}
