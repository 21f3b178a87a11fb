/*
 * Builds the data for the practice report. It loads the practice sessions that start within a
 * local date range, works out each session's driver and race class, can keep only one class, and
 * keeps each driver's best session per class under the chosen metric. The kept rows are sorted by
 * that metric and numbered within each class. They are then packaged with the report definition
 * name, header parameters and an export file name. All lookups go through
 * ScoringEngineGlobal.DataManager, and country-aware names are set before grouping so the kept
 * rows carry them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Helpers;

#endregion // Using Directives

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ReportHelper
{
    #region Practice Report

    /// <summary>
    /// A null raceClassLID means all classes. isDriverCountryFlagsAndAbbreviations switches driver
    /// names to the form built with the driver's country.
    /// </summary>
    public static ReportData GetPracticeReportData(Int64 trackLID, DateTime startPCDateTime, DateTime endPCDateTime, Int64? raceClassLID, PracticeReportSortType practiceReportSortType, Boolean isDriverCountryFlagsAndAbbreviations)
    {
        ReportData reportData = new ReportData();

        List<PracticeList> practiceListItems = new List<PracticeList>();
        List<PracticeList> practiceListItemsWithPosition = new List<PracticeList>();
        RaceClass raceClass = null;
        // A class ID that matches no class returns null instead of an empty report, so callers
        // must handle null. The assignment also keeps the class for the RaceClassDisplay
        // parameter.
        if (raceClassLID != null && (raceClass = ScoringEngineGlobal.DataManager.GetRaceClass((Int64)raceClassLID)) == null)
            return null;

        // Local bounds are converted to UTC microseconds because sessions are queried by their
        // start time in that unit.
        List<PracticeSession> practiceSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByStartMicrosecondsUTCRange(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
        // Transponders, active drivers and active classes are loaded once and searched in memory
        // for every session. A session whose driver or class is not in the active lists ends up
        // with a null driver or class.
        List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponders();
        List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
        List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();

        foreach (PracticeSession practiceSession in practiceSessions)
        {
            PracticeList practiceListItem = new PracticeList();

            practiceListItem.Transponder = DisplayHelper.DriverTransponderOrVideoFrequencyDisplay(practiceSession.TransponderNumber, practiceSession.CarID, practiceSession.VideoFrequency);

            Driver driver = null;
            RaceClass driverRaceClass = null;

            // A session that already names both its driver and class uses them directly. Otherwise
            // the owner is inferred from the transponder.
            if (practiceSession.DriverLID != null && practiceSession.RaceClassLID != null)
            {
                driver = drivers
                    .Where(x => x.LID == practiceSession.DriverLID)
                    .FirstOrDefault();

                driverRaceClass = raceClasses
                    .Where(x => x.LID == practiceSession.RaceClassLID)
                    .FirstOrDefault();
            }
            else
            {
                // Matches on transponder type, number and car ID together. Ordering by IsPrimary
                // descending puts true before false, so a primary registration wins when the same
                // transponder is registered more than once.
                DriverRaceClassTransponder driverRaceClassTransponder = driverRaceClassTransponders
                    .Where(x => x.Type == practiceSession.TransponderType && x.TransponderNumber == practiceSession.TransponderNumber && x.CarID == practiceSession.CarID)
                    .OrderByDescending(x => x.IsPrimary)
                    .FirstOrDefault();

                if (driverRaceClassTransponder != null)
                {
                    // SingleOrDefault here, unlike FirstOrDefault in the direct branch, throws if
                    // two active drivers or two active classes share the LID.
                    driver = drivers
                        .Where(x => x.LID == driverRaceClassTransponder.DriverLID)
                        .SingleOrDefault();

                    driverRaceClass = raceClasses
                        .Where(x => x.LID == driverRaceClassTransponder.RaceClassLID)
                        .SingleOrDefault();
                }
            }

            // With no class filter every session is kept, including ones with no resolved class,
            // which show as N/A. With a filter, sessions whose class could not be resolved are
            // dropped.
            if (raceClassLID == null || (driverRaceClass != null && driverRaceClass.LID == raceClassLID))
            {
                practiceListItem.DriverLID = driver?.LID;
                practiceListItem.DriverName = DisplayHelper.DriverNameDisplay(driver);
                practiceListItem.RaceClassLID = driverRaceClass?.LID;
                practiceListItem.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(driverRaceClass?.Color);
                practiceListItem.RaceClassName = driverRaceClass == null ? "N/A" : driverRaceClass.Name;
                practiceListItem.FastestLap = DisplayHelper.ToSecondsString(practiceSession.FastestLap, 3, "N/A");
                // A missing metric sorts as Decimal.MaxValue while its display text reads N/A.
                // Under ascending order, a session with no fastest lap therefore lands after one
                // of 31.245.
                practiceListItem.SortFastestLap = practiceSession.FastestLap ?? Decimal.MaxValue;
                practiceListItem.Top2Consecutive = DisplayHelper.ToSecondsString(practiceSession.Top2Consecutive, 3, "N/A");
                practiceListItem.SortTop2Consecutive = practiceSession.Top2Consecutive ?? Decimal.MaxValue;
                practiceListItem.Top3Consecutive = DisplayHelper.ToSecondsString(practiceSession.Top3Consecutive, 3, "N/A");
                practiceListItem.SortTop3Consecutive = practiceSession.Top3Consecutive ?? Decimal.MaxValue;
                practiceListItem.Top5Average = DisplayHelper.ToSecondsString(practiceSession.Top5Average, 3, "N/A");
                practiceListItem.SortTop5Average = practiceSession.Top5Average ?? Decimal.MaxValue;
                practiceListItem.AverageLap = DisplayHelper.ToSecondsString(practiceSession.AverageLap, 3, "N/A");
                practiceListItem.SortAverageLap = practiceSession.AverageLap ?? Decimal.MaxValue;

                practiceListItems.Add(practiceListItem);
            }
        }

        if (isDriverCountryFlagsAndAbbreviations)
        {
            // Profiles for every driver in the rows are fetched in one call rather than one call
            // per row.
            List<Int64> driverLIDs = practiceListItems.Where(x => x.DriverLID != null).Select(x => (Int64)x.DriverLID).ToList();
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach(PracticeList practiceListItem in practiceListItems)
            {
                if(practiceListItem.DriverLID != null)
                {
                    // The driver is looked up again from the active list because the row stores
                    // only its LID.
                    Driver driver = drivers.Where(x => x.LID == practiceListItem.DriverLID).FirstOrDefault();
                    if(driver != null)
                    {
                        DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                        if(driverProfile != null)
                        {
                            if(driverProfile.CountryID != null)
                            {
                                Country country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                                // The name is only rewritten when the profile has a country ID.
                                // The country may still be null if no country has that ID, and it
                                // is passed as is.
                                practiceListItem.DriverName = DisplayHelper.DriverNameDisplay(driver, country);
                            }
                        }
                    }
                }
            }
        }

        // Null is one of the distinct keys, so rows without a resolved class form their own group.
        List<Int64?> uniqueRaceClassLIDs = practiceListItems.Select(x => x.RaceClassLID).Distinct().ToList();
        foreach (Int64? uniqueRaceClassLID in uniqueRaceClassLIDs)
        {
            List<PracticeList> practiceListItemsByRaceClass = practiceListItems.Where(x => x.RaceClassLID == uniqueRaceClassLID).ToList();
            // All rows in a class with no resolved driver share the null key too, so they collapse
            // into a single best row.
            List<Int64?> practiceListItemsByRaceClassDistinctDriverLIDs = practiceListItemsByRaceClass.Select(x => x.DriverLID).Distinct().ToList();
            foreach (Int64? practiceListItemsByRaceClassDistinctDriverLID in practiceListItemsByRaceClassDistinctDriverLIDs)
            {
                List<PracticeList> practiceListItemsByRaceClassAndDriver = practiceListItemsByRaceClass.Where(x => x.DriverLID == practiceListItemsByRaceClassDistinctDriverLID).ToList();
                // Keeps each driver's best row per class by the ascending metric. A sort type
                // outside these five adds nothing and leaves the report empty.
                switch (practiceReportSortType)
                {
                    case PracticeReportSortType.FastestLap:
                        practiceListItemsWithPosition.Add(practiceListItemsByRaceClassAndDriver.OrderBy(x => x.SortFastestLap).First());
                        break;
                    case PracticeReportSortType.Top2Consecutive:
                        practiceListItemsWithPosition.Add(practiceListItemsByRaceClassAndDriver.OrderBy(x => x.SortTop2Consecutive).First());
                        break;
                    case PracticeReportSortType.Top3Consecutive:
                        practiceListItemsWithPosition.Add(practiceListItemsByRaceClassAndDriver.OrderBy(x => x.SortTop3Consecutive).First());
                        break;
                    case PracticeReportSortType.Top5Average:
                        practiceListItemsWithPosition.Add(practiceListItemsByRaceClassAndDriver.OrderBy(x => x.SortTop5Average).First());
                        break;
                    case PracticeReportSortType.AverageLap:
                        practiceListItemsWithPosition.Add(practiceListItemsByRaceClassAndDriver.OrderBy(x => x.SortAverageLap).First());
                        break;
                }
            }
        }

        // Orders the kept rows across all classes by the same metric. OrderBy is stable, so ties
        // keep the order in which the groups were added.
        switch (practiceReportSortType)
        {
            case PracticeReportSortType.FastestLap:
                practiceListItemsWithPosition = practiceListItemsWithPosition.OrderBy(x => x.SortFastestLap).Distinct().ToList();
                break;
            case PracticeReportSortType.Top2Consecutive:
                practiceListItemsWithPosition = practiceListItemsWithPosition.OrderBy(x => x.SortTop2Consecutive).ToList();
                break;
            case PracticeReportSortType.Top3Consecutive:
                practiceListItemsWithPosition = practiceListItemsWithPosition.OrderBy(x => x.SortTop3Consecutive).ToList();
                break;
            case PracticeReportSortType.Top5Average:
                practiceListItemsWithPosition = practiceListItemsWithPosition.OrderBy(x => x.SortTop5Average).ToList();
                break;
            case PracticeReportSortType.AverageLap:
                practiceListItemsWithPosition = practiceListItemsWithPosition.OrderBy(x => x.SortAverageLap).ToList();
                break;
        }

        // Numbers positions per class over the single sorted list. For rows A (class 1), B (class
        // 2) and C (class 1) in that order, A gets 1, B gets 1 and C gets 2. The whole list is
        // rescanned once for each class.
        foreach (Int64? uniqueRaceClassLID in uniqueRaceClassLIDs)
        {
            Int32 position = 1;
            foreach (PracticeList practiceListItemByRaceClass in practiceListItemsWithPosition)
            {
                if (practiceListItemByRaceClass.RaceClassLID == uniqueRaceClassLID)
                {
                    practiceListItemByRaceClass.Position = position;
                    position++;
                }
            }
        }

        // Name of the report definition that renders these rows, in portrait layout.
        reportData.ReportFileName = @"PracticeReport.rdlc";
        reportData.IsLandscape = false;

        reportData.ReportDataSources = new Dictionary<String, Object>();
        // The report reads its rows under this key, so the name must match the dataset the
        // definition expects.
        reportData.ReportDataSources.Add("PracticeListDataSet", practiceListItemsWithPosition);

        // Set to an empty dictionary, and no subreport data is added to it.
        reportData.SubreportDataSources = new Dictionary<String, Object>();

        String practiceReportSortTypeDisplay = String.Empty;
        // The header text joins the metric label with the start and end of the range. An unknown
        // sort type leaves it empty.
        switch (practiceReportSortType)
        {
            case PracticeReportSortType.FastestLap:
                practiceReportSortTypeDisplay = $"Fastest Lap {DisplayHelper.DateTimeDisplay(startPCDateTime, false, false, false)}-{DisplayHelper.DateTimeDisplay(endPCDateTime, false, false, false)}";
                break;
            case PracticeReportSortType.Top2Consecutive:
                practiceReportSortTypeDisplay = $"Top 2 Consecutive Lap {DisplayHelper.DateTimeDisplay(startPCDateTime, false, false, false)}-{DisplayHelper.DateTimeDisplay(endPCDateTime, false, false, false)}";
                break;
            case PracticeReportSortType.Top3Consecutive:
                practiceReportSortTypeDisplay = $"Top 3 Consecutive {DisplayHelper.DateTimeDisplay(startPCDateTime, false, false, false)}-{DisplayHelper.DateTimeDisplay(endPCDateTime, false, false, false)}";
                break;
            case PracticeReportSortType.Top5Average:
                practiceReportSortTypeDisplay = $"Top 5 Average {DisplayHelper.DateTimeDisplay(startPCDateTime, false, false, false)}-{DisplayHelper.DateTimeDisplay(endPCDateTime, false, false, false)}";
                break;
            case PracticeReportSortType.AverageLap:
                practiceReportSortTypeDisplay = $"Average Lap {DisplayHelper.DateTimeDisplay(startPCDateTime, false, false, false)}-{DisplayHelper.DateTimeDisplay(endPCDateTime, false, false, false)}";
                break;
        }

        reportData.Parameters = new Dictionary<String, String>();
        // Shows All when no class filter was given, and otherwise the filtered class's name.
        reportData.Parameters.Add("RaceClassDisplay", raceClass == null ? "All" : raceClass.Name);
        reportData.Parameters.Add("ReportParameters", practiceReportSortTypeDisplay);
        
        // Called after the parameters above, so the shared parameters join the same dictionary.
        PopulateGlobalParameters(reportData);

        // Uses only the yyyyMMdd date of each bound, so a range within one day repeats the same
        // date twice in the file name.
        reportData.ExportFileName = $"PracticeResult-{startPCDateTime.ToString("yyyyMMdd")}-{endPCDateTime.ToString("yyyyMMdd")}";

        return reportData;
    }

    #endregion // Practice Report
}
