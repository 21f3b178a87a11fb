/*
 * Builds the data for a ranked records report of split results on one track: sector times, segment
 * times, speed-trap speeds or pit-stop times, taken from race entries fetched for that track over
 * a local date range. The method loads the entries, narrows them by race class if asked, and
 * fetches only the split records that match the chosen sort type. It then works class by class,
 * pairing every entry with each of its split values and keeping just the best value per driver.
 * The survivors are sorted, cut to the top count and turned into ranked rows. The rows, the report
 * file name and the text parameters are packed into a ReportData for the caller to render; when
 * the date-range query finds no entries, the method returns null instead.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// sectorNumber and segmentNumber only matter when the sort type selects sector or segment
        /// splits, while the other filters apply to every type. A null raceClassFilter means all
        /// classes are reported. The result is null only when the date-range query yields no
        /// entries; if the class filter later removes everything, a ReportData with an empty row
        /// list is still returned.
        /// </summary>
        public static ReportData GetTrackRaceSplitRecordReportData(
            long trackLID,
            int topCount,
            TopSplitTimesSortType topSplitTimesSortType,
            long sectorNumber,
            long segmentNumber,
            RaceClass raceClassFilter,
            DateTime startPCDateTime,
            DateTime endPCDateTime,
            RecordFilterType recordFilterType)
        {
            ReportData reportData = new ReportData();
            // One flat list of rows across all classes. Each row carries its class order number
            // and rank so the report can group and order them.
            List<RaceResultRecordList> reportList = new List<RaceResultRecordList>();

            List<EventRegistration> eventRegistrations = new List<EventRegistration>();
            List<RaceEntry> raceEntries = new List<RaceEntry>();

            // Both bounds are converted from local DateTime to UTC microseconds before querying.
            // Any other filter value leaves raceEntries as the empty list created above, so the
            // method then returns null.
            switch (recordFilterType)
            {
                case RecordFilterType.All:
                    // All
                    raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByTrackLIDMicrosecondsUTCRange(
                        trackLID,
                        TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime),
                        TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
                    break;
                case RecordFilterType.UseOnlyStaggeredStarts:
                    // Use Only Staggered Starts
                    raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByTrackLIDMicrosecondsUTCRangeUseOnlyStaggeredStarts(
                        trackLID,
                        TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime),
                        TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
                    break;
                default:
                    break;
            }

            // Callers must handle null here, because no report is produced when the track and date
            // range yield no entries.
            if (raceEntries.Count == 0)
            {
                return null;
            }

            // Registrations are fetched for every entry so that each entry's class can be found
            // through its registration.
            eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(
                raceEntries.Select(x => x.EventRegistrationLID).ToList());

            // Both lists are narrowed together: registrations to the chosen class, then entries to
            // those whose registration survived. This way later per-class lookups never see
            // entries of other classes.
            if (raceClassFilter != null)
            {
                eventRegistrations = eventRegistrations.Where(x => x.RaceClassLID == raceClassFilter.LID).ToList();
                raceEntries = raceEntries.Where(x => eventRegistrations.Any(y => y.LID == x.EventRegistrationLID)).ToList();
            }

            // Get only what is needed for the split type
            List<RaceSector> raceSectors = new List<RaceSector>();
            // Only one of the four split lists is filled, the one matching the sort type; the
            // others stay empty, and the per-class switch below reads only the list that was
            // loaded. Sectors are also narrowed to the requested sector number.
            if (topSplitTimesSortType == TopSplitTimesSortType.SectorSplitTime)
            {
                raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsValidByRaceEntryLIDList(
                    raceEntries.Select(x => x.LID).ToList()).Where(x => x.SectorNumber == sectorNumber).ToList();
            }

            // Get only what is needed for the split type
            List<RaceSegment> raceSegments = new List<RaceSegment>();
            // Segments are narrowed to the requested segment number in the same way.
            if (topSplitTimesSortType == TopSplitTimesSortType.SegmentSplitTime)
            {
                raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsValidByRaceEntryLIDList(
                    raceEntries.Select(x => x.LID).ToList()).Where(x => x.SegmentNumber == segmentNumber).ToList();

            }

            // Get only what is needed for the split type
            List<RaceSpeedTrap> raceSpeedTraps = new List<RaceSpeedTrap>();
            // Speed traps and pit stops have no number filter, so every record for each entry is a
            // candidate.
            if (topSplitTimesSortType == TopSplitTimesSortType.SpeedTrap)
            {
                raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(
                    raceEntries.Select(x => x.LID).ToList());
            }

            // Get only what is needed for the split type
            List<RacePitStop> racePitStops = new List<RacePitStop>();
            if (topSplitTimesSortType == TopSplitTimesSortType.PitStopTimeSeconds)
            {
                racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(
                    raceEntries.Select(x => x.LID).ToList());
            }

            // Make a single list of all races related to the race entries
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(
                raceEntries.Select(x => x.RaceLID).ToList());

            // Make a single list of all drivers related to the race entries
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(
                raceEntries.Select(x => x.EventRegistrationLID).ToList());

            // Classes come from the distinct class LIDs on the registrations, so a class with no
            // matching registrations produces no section. raceClassNumber numbers classes in the
            // order returned here, starting at 1.
            List<long> allUniqueRaceClassLIDList = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(allUniqueRaceClassLIDList);

            int raceClassNumber = 1;
            foreach (RaceClass raceClass in raceClasses)
            {
                // Holds one pair per split record rather than per entry. For example, an entry
                // with three valid records for the chosen sector contributes three candidates
                // before the per-driver reduction.
                List<(RaceEntry, decimal?)> raceEntriesAndSplitsInRaceClass = new List<(RaceEntry, decimal?)>();

                List<EventRegistration> eventRegistrationsInRaceClass = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).ToList();

                // The inner switch picks which record list to scan. Sector and segment records are
                // kept only when IsValid is set, while speed-trap and pit-stop records are taken
                // as they are.
                foreach (RaceEntry raceEntry in raceEntries.Where(x => eventRegistrationsInRaceClass.Any(y => y.LID == x.EventRegistrationLID)).ToList())
                {
                    switch (topSplitTimesSortType)
                    {
                        case TopSplitTimesSortType.SectorSplitTime:
                            foreach (RaceSector raceSector in raceSectors.Where(x => x.RaceEntryLID == raceEntry.LID && x.IsValid))
                            {
                                raceEntriesAndSplitsInRaceClass.Add(new (raceEntry, raceSector.SectorTimeSeconds));
                            }
                            break;
                        case TopSplitTimesSortType.SegmentSplitTime:
                            foreach (RaceSegment raceSegment in raceSegments.Where(x => x.RaceEntryLID == raceEntry.LID && x.IsValid))
                            {
                                raceEntriesAndSplitsInRaceClass.Add(new (raceEntry, raceSegment.SegmentTimeSeconds));
                            }
                            break;
                        case TopSplitTimesSortType.SpeedTrap:
                            foreach (RaceSpeedTrap raceSpeedTrap in raceSpeedTraps.Where(x => x.RaceEntryLID == raceEntry.LID))
                            {
                                raceEntriesAndSplitsInRaceClass.Add(new (raceEntry, raceSpeedTrap.SpeedTrapKPH));
                            }
                            break;
                        case TopSplitTimesSortType.PitStopTimeSeconds:
                            foreach (RacePitStop racePitStop in racePitStops.Where(x => x.RaceEntryLID == raceEntry.LID))
                            {
                                raceEntriesAndSplitsInRaceClass.Add(new (raceEntry, racePitStop.PitStopTimeSeconds));
                            }
                            break;
                        default:
                            break;
                    }
                }

                // A driver can have several registrations in one class, so candidates are gathered
                // across all of that driver's registrations before one best value is picked.
                foreach (long uniqueDriverLIDInRaceClass in eventRegistrationsInRaceClass.Select(x => x.DriverLID).Distinct().ToList())
                {
                    // Allow for multiple race registrations per driver.
                    // We only want the best results for that driver in that
                    // race class and therefore remove any reg that is in 
                    // the race entry and split top count list that is not
                    // the best in give TopSplitTimesSortType.
                    List<EventRegistration> eventRegistrationsForDriverInRaceClass = eventRegistrationsInRaceClass.Where(x => x.DriverLID == uniqueDriverLIDInRaceClass).ToList();

                    // Collects this driver's candidates by matching each entry's registration LID
                    // against the driver's registrations in this class.
                    List<(RaceEntry, decimal?)> matchRegistrationToDriverClassContext = raceEntriesAndSplitsInRaceClass.Where(x => eventRegistrationsForDriverInRaceClass.Select(y => y.LID).Contains(x.Item1.EventRegistrationLID)).ToList();

                    // After sorting, index 0 holds the driver's best value: the lowest time for
                    // sectors, segments and pit stops, and the highest speed for speed traps.
                    switch (topSplitTimesSortType)
                    {
                        case TopSplitTimesSortType.SectorSplitTime:
                        case TopSplitTimesSortType.SegmentSplitTime:
                        case TopSplitTimesSortType.PitStopTimeSeconds:
                            // Lowest times are best
                            matchRegistrationToDriverClassContext = matchRegistrationToDriverClassContext.OrderBy(x => x.Item2.HasValue).ThenBy(x => x.Item2.Value).ToList();
                            break;
                        case TopSplitTimesSortType.SpeedTrap:
                            // Highest speeds are best
                            matchRegistrationToDriverClassContext = matchRegistrationToDriverClassContext.OrderBy(x => x.Item2.HasValue).ThenByDescending(x => x.Item2.Value).ToList();
                            break;
                        default:
                            break;
                    }

                    // Seed the list with all entries for the driver
                    // and then remove all others so we have a fewer 
                    // number in the end for processing
                    if (matchRegistrationToDriverClassContext.Count > 1)
                    {
                        // Every candidate after the first is removed from the class list, leaving
                        // one pair per driver. For example, sector times of 30.8 and 31.2 sort as
                        // 30.8 then 31.2, and only the 31.2 pair is removed. Removal matches by
                        // tuple equality on the entry and the value.
                        for (int i = 1; i < matchRegistrationToDriverClassContext.Count; i++)
                        {
                            raceEntriesAndSplitsInRaceClass.Remove(matchRegistrationToDriverClassContext[i]);
                        }
                    }
                }


                // The class list is sorted in the same direction as the per-driver step and cut to
                // topCount. For example, with five drivers and topCount 3, only the three best
                // pairs remain; a topCount of zero leaves none.
                switch (topSplitTimesSortType)
                {
                    case TopSplitTimesSortType.SectorSplitTime:
                    case TopSplitTimesSortType.SegmentSplitTime:
                    case TopSplitTimesSortType.PitStopTimeSeconds:
                        // Lowest times are best
                        raceEntriesAndSplitsInRaceClass = raceEntriesAndSplitsInRaceClass.OrderBy(x => x.Item2.HasValue).ThenBy(x => x.Item2.Value).Take(topCount).ToList();
                        break;
                    case TopSplitTimesSortType.SpeedTrap:
                        // Highest speeds are best
                        raceEntriesAndSplitsInRaceClass = raceEntriesAndSplitsInRaceClass.OrderBy(x => x.Item2.HasValue).ThenByDescending(x => x.Item2.Value).Take(topCount).ToList();
                        break;
                    default:
                        break;
                }

                // rank restarts at 1 for each class and rises only when a row is actually added.
                // Rows skipped below therefore leave no gap in the numbering, but they are not
                // replaced by a lower-placed pair either, because the list was already cut to
                // topCount.
                int rank = 1;
                // process only the ones needed
                foreach ((RaceEntry raceEntrySplitInRaceClass, decimal? splitValue) in raceEntriesAndSplitsInRaceClass)
                {
                    // A pair whose registration cannot be found is skipped without using up a
                    // rank.
                    EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntrySplitInRaceClass.EventRegistrationLID).FirstOrDefault();

                    if (eventRegistration == null)
                    {
                        continue;
                    }

                    Race race = races.Where(x => x.LID == raceEntrySplitInRaceClass.RaceLID).FirstOrDefault();

                    // The race must exist and have a start time, because that start time becomes
                    // the row's date; otherwise the pair is skipped.
                    if (race != null && race.StartMicrosecondsUTC != null)
                    {
                        RaceResultRecordList raceResultRecordList = new RaceResultRecordList();

                        raceResultRecordList.RaceClassOrderNumber = raceClassNumber;
                        raceResultRecordList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color);
                        raceResultRecordList.RaceClassName = raceClass.Name;
                        raceResultRecordList.Rank = rank;

                        Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                        // The row is added only when the driver is found, which is why the rank
                        // increment sits inside this block.
                        if (driver != null)
                        {
                            raceResultRecordList.FirstName = driver.FirstName;
                            raceResultRecordList.LastName = driver.LastName;

                            // Sector, segment and pit-stop values are seconds and go through the
                            // time formatter along with the entry's disqualified, did-not-start,
                            // false-start and did-not-finish flags. Speed-trap values are
                            // formatted in the global measurement unit and followed by that unit's
                            // label.
                            switch (topSplitTimesSortType)
                            {
                                case TopSplitTimesSortType.SectorSplitTime:
                                    raceResultRecordList.Result = DisplayHelper.TimeResult(
                                        raceEntrySplitInRaceClass.IsDisqualified,
                                        splitValue.Value,
                                        raceEntrySplitInRaceClass.IsDidNotStart,
                                        raceEntrySplitInRaceClass.IsFalseStart,
                                        raceEntrySplitInRaceClass.IsDidNotFinish);
                                    break;
                                case TopSplitTimesSortType.SegmentSplitTime:
                                    raceResultRecordList.Result = DisplayHelper.TimeResult(
                                        raceEntrySplitInRaceClass.IsDisqualified,
                                        splitValue.Value,
                                        raceEntrySplitInRaceClass.IsDidNotStart,
                                        raceEntrySplitInRaceClass.IsFalseStart,
                                        raceEntrySplitInRaceClass.IsDidNotFinish);
                                    break;
                                case TopSplitTimesSortType.SpeedTrap:
                                    raceResultRecordList.Result =
                                                    SpeedHelper.DisplayMeasurementUnitsPerHour(splitValue.Value, ScoringEngineGlobal.MeasurementUnitType) +
                                                    DisplayHelper.MeasurementUnitTypeSpeedDisplay();
                                    break;
                                case TopSplitTimesSortType.PitStopTimeSeconds:
                                    raceResultRecordList.Result = DisplayHelper.TimeResult(
                                        raceEntrySplitInRaceClass.IsDisqualified,
                                        splitValue.Value,
                                        raceEntrySplitInRaceClass.IsDidNotStart,
                                        raceEntrySplitInRaceClass.IsFalseStart,
                                        raceEntrySplitInRaceClass.IsDidNotFinish);
                                    break;
                                default:
                                    break;
                            }
                            // The date shown is the race start converted from UTC microseconds
                            // back to local time.
                            raceResultRecordList.PCDateTime = DisplayHelper.DateDisplay(TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(race.StartMicrosecondsUTC.Value));

                            reportList.Add(raceResultRecordList);

                            rank++;
                        }
                    }
                }

                // The class number advances even when a class produced no rows, so order numbers
                // can skip values.
                raceClassNumber++;
            }

            reportData.ReportFileName = "RaceResultRecordsReport.rdlc";

            reportData.IsLandscape = false;

            reportData.ReportDataSources = new Dictionary<string, object>();

            // Report Data
            reportData.ReportDataSources.Add("RaceResultRecordListDataSet", reportList);

            reportData.SubreportDataSources = new Dictionary<string, object>();

            reportData.Parameters = new Dictionary<string, string>();
            // ReportSettings joins the sort type's display text with the sector or segment number
            // when that type is chosen. For example, sector number 2 appends " 2", while other
            // types add nothing.
            reportData.Parameters.Add("ReportSettings", DisplayHelper.TopSplitTimesSortTypeDisplay(topSplitTimesSortType) + 
                (topSplitTimesSortType == TopSplitTimesSortType.SectorSplitTime ? string.Format(" {0}", sectorNumber) : string.Empty) + 
                (topSplitTimesSortType == TopSplitTimesSortType.SegmentSplitTime ? string.Format(" {0}", segmentNumber) : string.Empty));
            // DateRange shows the local bounds as passed in, not the UTC values used for the
            // query.
            reportData.Parameters.Add("DateRange", string.Format("{0} - {1}", DisplayHelper.DateDisplay(startPCDateTime), DisplayHelper.DateDisplay(endPCDateTime)));

            // Runs after Parameters and both data source dictionaries exist, receiving the whole
            // reportData.
            PopulateGlobalParameters(reportData);

            // The export name embeds both bounds as eight-digit year-month-day strings, so a range
            // within a single day shows the same date twice.
            reportData.ExportFileName = string.Format("RaceResultRecords-{0}-{1}", startPCDateTime.ToString("yyyyMMdd"), endPCDateTime.ToString("yyyyMMdd"));

            return reportData;
        }
    }
}
