/*
 * Builds the data for a records report on one track. It loads race entries whose race start falls
 * in a local date range, optionally only staggered starts, and narrows them to one race class and
 * to the chosen round types. Then, for each race class, it keeps each driver's single best entry
 * under the chosen timing measure and ranks the first topCount of them. Registrations, races,
 * rounds, drivers and race classes are each fetched once as lists and matched to entries by LID in
 * memory. Each ranked entry becomes a RaceResultRecordList row, and the rows are packed into a
 * ReportData with the RDLC file name, parameters and export file name, or null is returned when
 * nothing can be built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// The report helper.
/// </summary>
public static partial class ReportHelper
{
    /// <summary>
    /// Gets the track race entry record report data.
    /// </summary>
    /// <param name="trackLID">The track LID.</param>
    /// <param name="topCount">The top count.</param>
    /// <param name="topRaceEntryTimesSortType">The top race entry times sort type.</param>
    /// <param name="raceClassFilter">The race class filter.</param>
    /// <param name="startPCDateTime">The start PC date time.</param>
    /// <param name="endPCDateTime">The end PC date time.</param>
    /// <param name="recordFilterType">The record filter type.</param>
    /// <returns>The report data.</returns>
    public static ReportData GetTrackRaceEntryRecordReportData(long trackLID, int topCount, TopRaceEntryTimesSortType topRaceEntryTimesSortType, RaceClass raceClassFilter, DateTime startPCDateTime, DateTime endPCDateTime, RecordFilterType recordFilterType, bool isPracticeRoundsIncluded, bool isSeedingRoundsIncluded, bool isQualifyingRoundsIncluded, bool isSuperPolesIncluded, bool isLastChanceQualifiersIncluded, bool isMainRoundsIncluded)
    {
        // Filled only at the end; every early return gives callers null rather than an empty
        // ReportData.
        ReportData result = new();

        // One flat list of rows for all classes; rows are told apart by the class order number and
        // class name stored on each row.
        List<RaceResultRecordList> raceResultRecordList = [];

        List<RaceEntry> raceEntries = [];

        // Both cases convert the local start and end to microseconds UTC before querying. Any
        // other filter value leaves raceEntries empty, so the check below returns null.
        switch (recordFilterType)
        {
            case RecordFilterType.AllStartTimes:
                raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByTrackLIDMicrosecondsUTCRange(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
                break;
            case RecordFilterType.StaggeredStartsOnly:

                raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByTrackLIDMicrosecondsUTCRangeUseOnlyStaggeredStarts(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
                break;
        }

        // No entries in the range means no report at all. Later filters that empty the list still
        // produce a report, just one with no rows.
        if (raceEntries.Count == 0)
            return null;

        // Registrations link each entry to its race class and driver, so they are loaded for every
        // entry before any class filtering.
        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
        // With a class given, registrations are cut to that class's LID and entries to those whose
        // registration survived. Races, rounds, drivers and the class list fetched below then
        // cover only that class; if no entry belongs to it, the report comes back with no rows.
        if (raceClassFilter != null)
        {
            eventRegistrations = eventRegistrations.Where(x => x.RaceClassLID == raceClassFilter.LID).ToList();
            raceEntries = raceEntries.Where(x => eventRegistrations.Select(y => y.LID).Contains(x.EventRegistrationLID)).ToList();
        }

        var races = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(raceEntries.Select(x => x.RaceLID).ToList());
        var rounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(races.Select(x => x.RoundLID).ToList());
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
        // Classes come only from the registrations' distinct class LIDs, so only classes that have
        // entries get a section.
        var raceClassLIDList = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();
        var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDList);


        // Filter the race entries by round.
        foreach (var raceEntry in raceEntries.ToArray())
        {
            // The loop walks a ToArray copy because entries are removed from raceEntries inside
            // it. An entry whose race is not in the fetched list aborts the whole report with
            // null.
            var race = races.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();
            if (race == null)
                return null;

            // Likewise a race whose round cannot be found makes the method return null instead of
            // skipping the entry.
            var round = rounds.Where(x => x.LID == race.RoundLID).FirstOrDefault();
            if (round == null)
                return null;

            // Each branch drops the entry when its round type is excluded; a round has one type,
            // so at most one branch applies. Example: practice excluded, main included, so an
            // entry from a Practice round is removed and one from a Main round stays. Round types
            // not named here are always kept.
            if (!isPracticeRoundsIncluded && round.Type == RoundType.Practice)
            {
                raceEntries.Remove(raceEntry);
            }
            else if (!isSeedingRoundsIncluded && round.Type == RoundType.Seeding)
            {
                raceEntries.Remove(raceEntry);
            }
            else if (!isQualifyingRoundsIncluded && round.Type == RoundType.Qualifying)
            {
                raceEntries.Remove(raceEntry);
            }
            else if (!isSuperPolesIncluded && round.Type == RoundType.SuperPole)
            {
                raceEntries.Remove(raceEntry);
            }
            else if (!isLastChanceQualifiersIncluded && round.Type == RoundType.LastChanceQualifier)
            {
                raceEntries.Remove(raceEntry);
            }
            else if (!isMainRoundsIncluded && round.Type == RoundType.Main)
            {
                raceEntries.Remove(raceEntry);
            }
        }

        // Advances once per class after its rows, even for a class that yields no rows. Example:
        // first class gives no rows, so the second class's rows carry order number 2.
        int raceClassRank = 1;
        foreach (var raceClass in raceClasses)
        {
            var eventRegistrationsInRaceClass = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).ToList();
            // The class's entries are found through the LIDs of its registrations, not through any
            // class field on the entry itself.
            var raceEntriesInRaceClass = raceEntries.Where(x => eventRegistrationsInRaceClass.Select(y => y.LID).Contains(x.EventRegistrationLID)).ToList();

            // Entries lacking the chosen measure are dropped before ranking. ReactionTime must be
            // above zero, so a zero value is excluded too. Time and Time2 drop nothing here; Time2
            // instead pushes entries without FinalElapsedTime to the end when sorting.
            switch (topRaceEntryTimesSortType)
            {
                case TopRaceEntryTimesSortType.OneLap:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.FastestLap.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top2Consecutive:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.Top2Consecutive.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top3Consecutive:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.Top3Consecutive.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.HoleShotTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.HoleShotTime.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.AverageLap:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.AverageLap.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top5Average:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.Top5Average.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.ReactionTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.ReactionTime > 0).ToList();
                    break;
                case TopRaceEntryTimesSortType.SixtyFootTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.SixtyFootTime.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.MidElapsedTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.Where(x => x.MidElapsedTime.HasValue).ToList();
                    break;
                case TopRaceEntryTimesSortType.Time2:
                    break;
            }

            // This keeps only the best entry for each driver.
            foreach (var uniqueDriverLIDInRaceClass in eventRegistrationsInRaceClass.Select(x => x.DriverLID).Distinct().ToList())
            {
                var eventRegistrationsInRaceClassForDriver = eventRegistrationsInRaceClass.Where(x => x.DriverLID == uniqueDriverLIDInRaceClass).ToList();
                var raceEntriesInRaceClassForVehicle = raceEntriesInRaceClass.Where(x => eventRegistrationsInRaceClassForDriver.Select(y => y.LID).Contains(x.EventRegistrationLID)).ToList();

                // Sorted exactly as the final ranking: false orders before true, so entries not
                // disqualified come first, then the measure ascending, lower being better. Time
                // puts the most completed laps first, then the shortest completed time.
                switch (topRaceEntryTimesSortType)
                {
                    case TopRaceEntryTimesSortType.OneLap:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FastestLap).ToList();
                        break;
                    case TopRaceEntryTimesSortType.Top2Consecutive:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top2Consecutive).ToList();
                        break;
                    case TopRaceEntryTimesSortType.Top3Consecutive:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top3Consecutive).ToList();
                        break;
                    case TopRaceEntryTimesSortType.Time:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                        break;
                    case TopRaceEntryTimesSortType.HoleShotTime:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.HoleShotTime).ToList();
                        break;
                    case TopRaceEntryTimesSortType.AverageLap:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.AverageLap).ToList();
                        break;
                    case TopRaceEntryTimesSortType.Top5Average:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top5Average).ToList();
                        break;
                    case TopRaceEntryTimesSortType.ReactionTime:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.ReactionTime).ToList();
                        break;
                    case TopRaceEntryTimesSortType.SixtyFootTime:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.SixtyFootTime).ToList();
                        break;
                    case TopRaceEntryTimesSortType.MidElapsedTime:
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.MidElapsedTime).ToList();
                        break;
                    case TopRaceEntryTimesSortType.Time2:
                        // Sorting on the null test first places entries with a FinalElapsedTime
                        // ahead of those without. Example: 9.8, null, 9.5 orders as 9.5, 9.8,
                        // null.
                        raceEntriesInRaceClassForVehicle = raceEntriesInRaceClassForVehicle.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FinalElapsedTime == null).ThenBy(x => x.FinalElapsedTime).ToList();
                        break;
                }

                // The first entry after sorting is the driver's best; the rest are removed from
                // the class list by reference, since both lists hold the same objects. Example:
                // fastest laps 12.4, 12.1, 12.9 leave only the 12.1 entry.
                if (raceEntriesInRaceClassForVehicle.Count > 1)
                {
                    for (int i = 1; i < raceEntriesInRaceClassForVehicle.Count; i++)
                    {
                        raceEntriesInRaceClass.Remove(raceEntriesInRaceClassForVehicle[i]);
                    }
                }
            }

            // Ranks the one entry left per driver and keeps the first topCount. A sort type not
            // listed falls to default, leaving the current order and no topCount limit.
            switch (topRaceEntryTimesSortType)
            {
                case TopRaceEntryTimesSortType.OneLap:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FastestLap).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top2Consecutive:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top2Consecutive).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top3Consecutive:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top3Consecutive).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.Time:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.HoleShotTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.HoleShotTime).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.AverageLap:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.AverageLap).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.Top5Average:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top5Average).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.ReactionTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.ReactionTime).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.SixtyFootTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.SixtyFootTime).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.MidElapsedTime:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.MidElapsedTime).Take(topCount).ToList();
                    break;
                case TopRaceEntryTimesSortType.Time2:
                    raceEntriesInRaceClass = raceEntriesInRaceClass.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FinalElapsedTime == null).ThenBy(x => x.FinalElapsedTime).Take(topCount).ToList();
                    break;
                default:
                    break;
            }

            // Advances only when a row is added, so entries skipped below leave no gaps in the
            // ranks.
            int vehicleRank = 1;
            foreach (var raceEntryInRaceClass in raceEntriesInRaceClass)
            {
                // Unlike the round filter above, a missing registration, driver or race here only
                // skips this entry.
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryInRaceClass.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null)
                    continue;

                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver == null)
                    continue;

                var race = races.Where(x => x.LID == raceEntryInRaceClass.RaceLID).FirstOrDefault();
                if (race == null)
                    continue;

                // The start time is required because the row's date is taken from it with .Value
                // below.
                if (race.StartMicrosecondsUTC == null)
                    continue;

                // Class order, color image and name repeat on every row of the class; Rank is the
                // position within the class.
                RaceResultRecordList raceResultRecord = new()
                {
                    RaceClassOrderNumber = raceClassRank,
                    RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                    RaceClassName = raceClass.Name,
                    Rank = vehicleRank,
                    FirstName = driver.FirstName,
                    LastName = driver.LastName,
                };

                // The displayed result uses the same measure that ranked the entry. Time passes
                // completed laps and completed time to RaceResult; every other case passes one
                // time value with the status flags to TimeResult. A type not listed leaves Result
                // unset.
                switch (topRaceEntryTimesSortType)
                {
                    case TopRaceEntryTimesSortType.OneLap:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.FastestLap, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.Top2Consecutive:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.Top2Consecutive, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.Top3Consecutive:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.Top3Consecutive, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.Time:
                        raceResultRecord.Result = DisplayHelper.RaceResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.CompletedLaps, raceEntryInRaceClass.CompletedTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish, null, true);
                        break;
                    case TopRaceEntryTimesSortType.HoleShotTime:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.HoleShotTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.AverageLap:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.AverageLap, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.Top5Average:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.Top5Average, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.ReactionTime:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.ReactionTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.SixtyFootTime:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.SixtyFootTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.MidElapsedTime:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.MidElapsedTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                    case TopRaceEntryTimesSortType.Time2:
                        raceResultRecord.Result = DisplayHelper.TimeResult(raceEntryInRaceClass.IsDisqualified, raceEntryInRaceClass.FinalElapsedTime, raceEntryInRaceClass.IsDidNotStart, raceEntryInRaceClass.IsFalseStart, raceEntryInRaceClass.IsDidNotFinish);
                        break;
                }

                // The race start, stored as microseconds UTC, is converted back to local time for
                // display.
                raceResultRecord.PCDateTime = DisplayHelper.DateDisplay(TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(race.StartMicrosecondsUTC.Value));

                raceResultRecordList.Add(raceResultRecord);

                vehicleRank++;
            }

            raceClassRank++;
        }

        // The row list is handed to the report under the RaceResultRecordListDataSet key, in
        // portrait layout.
        result.ReportFileName = "RaceResultRecordsReport.rdlc";
        result.IsLandscape = false;
        result.ReportDataSources = new Dictionary<string, object>
        {
            { "RaceResultRecordListDataSet", raceResultRecordList }
        };
        // No subreports are used, so an empty dictionary is supplied rather than null.
        result.SubreportDataSources = new Dictionary<string, object>();
        // ReportSettings shows which measure was ranked; DateRange shows both bounds of the local
        // range as dates.
        result.Parameters = new Dictionary<string, string>
        {
            { "ReportSettings", DisplayHelper.TopRaceEntryTimesSortTypeDisplay(topRaceEntryTimesSortType) },
            { "DateRange", string.Format("{0} - {1}", DisplayHelper.DateDisplay(startPCDateTime), DisplayHelper.DateDisplay(endPCDateTime)) }
        };

        // Called after Parameters is assigned, with null as the second argument.
        PopulateGlobalParameters(result, null);

        // Built from both bounds as yyyyMMdd stamps joined by hyphens after the RaceResultRecords
        // prefix; the time of day is dropped.
        result.ExportFileName = string.Format("RaceResultRecords-{0}-{1}", startPCDateTime.ToString("yyyyMMdd"), endPCDateTime.ToString("yyyyMMdd"));

        return result;
    }
}
