/*
 * Builds ReportData payloads for three RDLC reports: combined-class best-qualifier ("Reedy")
 * results, transponder rentals used within a time window, and event top times. Each method loads
 * data through ScoringEngineGlobal.DataManager or EventHelper and flattens it into row objects. It
 * then sets the report file, orientation, one named data source, empty subreport sources and
 * parameters, calls PopulateGlobalParameters, and names the export file. The methods share no
 * state beyond the global data manager, and two of them return null instead of a report in certain
 * early cases.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        #region Reedy

        /// <summary>
        /// Flattens each driver's combined-class result into rows. The driver's first round yields
        /// one row per FinishingPositionTotals key, and each later round yields exactly one row.
        /// For example, a driver with three rounds and keys {1, 2, 3} produces three rows from
        /// round one and one row each from rounds two and three, five rows in all. Only the
        /// first-round rows set Position.
        /// </summary>
        public static ReportData GetBestQualifierCombinedClassesResultsReportData(long eventLID, long bestNumberOfRoundsCount, long orderNumberMax, CombinedClassesTieBreakerRule combinedClassesTieBreakerRule)
        {
            ReportData reportData = new();

            #region Get report information

            // May be null if the event is not found; it is passed to PopulateGlobalParameters
            // unchecked.
            Event? selectedEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<ReedyResultList> reedyResultLists = [];

            // Used below only to look up each round's race class order number; a class with no
            // setting gets order number 0.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

            // The parameters passed here are repeated as report parameters at the end, so the
            // report shows the rules that produced these results.
            List<BestQualifierCombinedClassesResult> bestQualifierCombinedClassesResults = EventHelper.GenerateBestQualifierCombinedClassesResultsForEvent(eventLID, bestNumberOfRoundsCount, orderNumberMax, combinedClassesTieBreakerRule);
            // With no results the method returns null rather than an empty report, so callers must
            // handle a null ReportData.
            if (bestQualifierCombinedClassesResults.Count == 0)
            {
                return null;
            }

            // Loaded once and searched per row to resolve class names; a class not found here
            // shows as "N/A".
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(eventLID);
            foreach (BestQualifierCombinedClassesResult bestQualifierCombinedClassesResult in bestQualifierCombinedClassesResults)
            {
                // Reset for each driver, so every driver gets its finishing-position breakdown on
                // its first round only.
                bool isFirstLine = true;
                foreach (BestQualifierCombinedClassesRoundResult reedyRoundResult in bestQualifierCombinedClassesResult.RoundResults)
                {
                    // The first round carries the full per-finishing-position rows; each later
                    // round adds a single row.
                    if (isFirstLine)
                    {
                        // One row per finishing position in the dictionary's enumeration order.
                        // Each row repeats the same round data but has its own ordinal and total,
                        // e.g. key 2 gives "2nd" and that key's total.
                        foreach (long finishingPosition in bestQualifierCombinedClassesResult.FinishingPositionTotals.Keys)
                        {
                            ReedyResultList reedyResultList = new()
                            {
                                DriverLID = bestQualifierCombinedClassesResult.DriverLID,
                                Position = bestQualifierCombinedClassesResult.Position == 0 ? "N/A" : DisplayHelper.AddOrdinal(bestQualifierCombinedClassesResult.Position),
                                DriverName = bestQualifierCombinedClassesResult.DriverName,
                                RoundRaceClassLID = reedyRoundResult.RaceClassLID,
                                RoundRaceClassEventOrderNumber = eventRaceClassSettings.Where(x => x.RaceClassLID == reedyRoundResult.RaceClassLID).FirstOrDefault()?.OrderNumber ?? 0,
                                RoundRaceClassName = raceClasses.Where(x => x.LID == reedyRoundResult.RaceClassLID).FirstOrDefault()?.Name ?? "N/A",
                                RoundTypeOrderNumber = reedyRoundResult.RoundTypeOrderNumber,
                                RoundTypeOrderNumberPointsIsComplete = reedyRoundResult.IsComplete,
                                RoundTypeOrderNumberPoints = reedyRoundResult.Points,
                                RoundTypeOrderNumberPointsIsDropped = reedyRoundResult.IsDropped,
                                RoundRaceClassDrops = bestQualifierCombinedClassesResult.RaceClassDrops.ContainsKey(reedyRoundResult.RaceClassLID) ? bestQualifierCombinedClassesResult.RaceClassDrops[reedyRoundResult.RaceClassLID] : "",
                                OverallScore = bestQualifierCombinedClassesResult.OverallScore,
                                FinishingPositionOrdinal = DisplayHelper.AddOrdinal(finishingPosition),
                                FinishingPosition = finishingPosition,
                                FinishingPositionTotal = bestQualifierCombinedClassesResult.FinishingPositionTotals[finishingPosition]
                            };
                            // Per-class best laps and time are used only when both dictionaries
                            // hold the class. Otherwise the row shows 0 laps and "0:00.000", so a
                            // class with a lap count but no time is also shown as empty.
                            if (bestQualifierCombinedClassesResult.RaceClassBestLaps.ContainsKey(reedyRoundResult.RaceClassLID) && bestQualifierCombinedClassesResult.RaceClassBestTimes.ContainsKey(reedyRoundResult.RaceClassLID))
                            {
                                reedyResultList.RoundRaceClassBestLaps = bestQualifierCombinedClassesResult.RaceClassBestLaps[reedyRoundResult.RaceClassLID];
                                // Time is formatted with three decimal places by
                                // DisplayHelper.ToSecondsString.
                                reedyResultList.RoundRaceClassBestTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.RaceClassBestTimes[reedyRoundResult.RaceClassLID], 3, false, false);
                            }
                            else
                            {
                                reedyResultList.RoundRaceClassBestLaps = 0;
                                reedyResultList.RoundRaceClassBestTime = "0:00.000";
                            }
                            // Driver-wide totals are repeated on every row of the driver
                            // regardless of round.
                            reedyResultList.TotalBestLaps = bestQualifierCombinedClassesResult.TotalBestLaps;
                            reedyResultList.TotalBestTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.TotalBestTime, 3, false, false);
                            reedyResultList.TotalBest3PositionsLaps = bestQualifierCombinedClassesResult.TotalBest3PositionsLaps;
                            reedyResultList.TotalBest3PositionsTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.TotalBest3PositionsTime, 3, false, false);
                            reedyResultLists.Add(reedyResultList);
                        }

                        // Set only after all finishing-position rows for the first round are
                        // added, so the inner loop above runs once per driver.
                        isFirstLine = false;
                    }
                    else
                    {
                        // Later-round rows leave Position unset and always use finishing position
                        // 1 with its total. This requires FinishingPositionTotals to contain key 1
                        // whenever a driver has more than one round.
                        ReedyResultList reedyResultList = new()
                        {
                            DriverLID = bestQualifierCombinedClassesResult.DriverLID,
                            DriverName = bestQualifierCombinedClassesResult.DriverName,
                            RoundRaceClassLID = reedyRoundResult.RaceClassLID,
                            RoundRaceClassEventOrderNumber = eventRaceClassSettings.Where(x => x.RaceClassLID == reedyRoundResult.RaceClassLID).FirstOrDefault()?.OrderNumber ?? 0,
                            RoundRaceClassName = raceClasses.Where(x => x.LID == reedyRoundResult.RaceClassLID).FirstOrDefault()?.Name ?? "N/A",
                            RoundTypeOrderNumber = reedyRoundResult.RoundTypeOrderNumber,
                            RoundTypeOrderNumberPointsIsComplete = reedyRoundResult.IsComplete,
                            RoundTypeOrderNumberPoints = reedyRoundResult.Points,
                            RoundTypeOrderNumberPointsIsDropped = reedyRoundResult.IsDropped,
                            RoundRaceClassDrops = bestQualifierCombinedClassesResult.RaceClassDrops.ContainsKey(reedyRoundResult.RaceClassLID) ? bestQualifierCombinedClassesResult.RaceClassDrops[reedyRoundResult.RaceClassLID] : "",
                            OverallScore = bestQualifierCombinedClassesResult.OverallScore,
                            FinishingPositionOrdinal = "1st",
                            FinishingPosition = 1,
                            FinishingPositionTotal = bestQualifierCombinedClassesResult.FinishingPositionTotals[1],
                        };
                        // Same fallback as for the first round: both per-class dictionaries must
                        // hold the class, or the row shows zeros.
                        if (bestQualifierCombinedClassesResult.RaceClassBestLaps.ContainsKey(reedyRoundResult.RaceClassLID) && bestQualifierCombinedClassesResult.RaceClassBestTimes.ContainsKey(reedyRoundResult.RaceClassLID))
                        {
                            reedyResultList.RoundRaceClassBestLaps = bestQualifierCombinedClassesResult.RaceClassBestLaps[reedyRoundResult.RaceClassLID];
                            reedyResultList.RoundRaceClassBestTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.RaceClassBestTimes[reedyRoundResult.RaceClassLID], 3, false, false);
                        }
                        else
                        {
                            reedyResultList.RoundRaceClassBestLaps = 0;
                            reedyResultList.RoundRaceClassBestTime = "0:00.000";
                        }
                        // Totals are copied onto later-round rows too, matching the first-round
                        // rows.
                        reedyResultList.TotalBestLaps = bestQualifierCombinedClassesResult.TotalBestLaps;
                        reedyResultList.TotalBestTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.TotalBestTime, 3, false, false);
                        reedyResultList.TotalBest3PositionsLaps = bestQualifierCombinedClassesResult.TotalBest3PositionsLaps;
                        reedyResultList.TotalBest3PositionsTime = DisplayHelper.ToSecondsString(bestQualifierCombinedClassesResult.TotalBest3PositionsTime, 3, false, false);
                        reedyResultLists.Add(reedyResultList);
                    }
                }
            }

            #endregion

            // The data source name below must match the dataset name expected by this RDLC file.
            reportData.ReportFileName = "ReedyResultReport.rdlc";
            reportData.IsLandscape = true;
            // Collections are created fresh here before being filled; none of them is assumed to
            // exist on a new ReportData.
            reportData.ReportDataSources = [];
            reportData.ReportDataSources.Add("ReedyResultListDataSet", reedyResultLists);
            reportData.SubreportDataSources = [];
            reportData.Parameters = [];
            // Numeric inputs are passed as strings; the tie-breaker rule is sent as its underlying
            // enum number, not its name.
            reportData.Parameters.Add("ReedyBestNumberRoundsCount", bestNumberOfRoundsCount.ToString());
            reportData.Parameters.Add("ReedyBestTotalRoundsCount", orderNumberMax.ToString());
            reportData.Parameters.Add("ReedyTieBreakerRuleID", ((long)combinedClassesTieBreakerRule).ToString());
            // Called after the report-specific parameters are added, and receives the event looked
            // up at the start, which may be null.
            PopulateGlobalParameters(reportData, selectedEvent);
            reportData.ExportFileName = "ReedyResult";
            return reportData;
        }

        #endregion

        #region Transponder Rentals

        /// <summary>
        /// Lists each rental transponder used in races returned for the given local time range. It
        /// loads races, rounds, entries, registrations, drivers and race transponders in bulk by ID
        /// lists, then joins them in memory. It adds one row per race transponder that matches a
        /// rental and has CarID 0.
        /// </summary>
        public static ReportData GetTransponderRentalsUsedReportData(DateTime fromPCDateTime, DateTime toPCDateTime)
        {
            ReportData reportData = new();

            #region Get report information

            List<TransponderRentalsUsedList> transponderRentalsUsedLists = [];

            List<TransponderRental> transponderRentals = ScoringEngineGlobal.DataManager.GetTransponderRentals();

            // The local range bounds are converted to UTC microseconds, the unit races store their
            // times in.
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByEndMicrosecondsUTCRange(TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(fromPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(toPCDateTime));

            // Each dependent list is fetched once by the IDs gathered from the previous list, then
            // searched per race and entry below instead of queried individually.
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(races.Select(x => x.RoundLID).ToList());

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());
            // Registrations come from the entries' registration IDs and drivers from those
            // registrations, so a driver is only found if its chain of records was loaded here.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
            List<RaceTransponder> raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            foreach (Race race in races)
            {
                // A race whose round was not loaded is skipped, because the race display needs the
                // round type and order number.
                Round? round = rounds.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                if (round == null)
                {
                    continue;
                }

                // Both start and end times must be set; these checks guarantee the (long) casts in
                // the row below have values.
                if (race.StartMicrosecondsUTC == null)
                {
                    continue;
                }
                if (race.EndMicrosecondsUTC == null)
                {
                    continue;
                }

                List<RaceEntry> raceEntriesInRace = raceEntries.Where(x => x.RaceLID == race.LID).ToList();

                foreach (RaceEntry raceEntryInRace in raceEntriesInRace)
                {
                    List<RaceTransponder> raceTranspondersForRaceEntry = raceTransponders.Where(x => x.RaceEntryLID == raceEntryInRace.LID).ToList();

                    foreach (RaceTransponder raceTransponderForRaceEntry in raceTranspondersForRaceEntry)
                    {
                        // Picks the first rental with the same transponder number. The CarID check
                        // is on the race transponder, not the rental, so a transponder with a
                        // nonzero CarID matches no rental and is skipped.
                        TransponderRental? transponderRental = transponderRentals.Where(x => x.TransponderNumber == raceTransponderForRaceEntry.TransponderNumber && raceTransponderForRaceEntry.CarID == 0).FirstOrDefault();
                        if (transponderRental == null)
                        {
                            continue;
                        }
                        // Any missing registration, driver or race class drops only this one row;
                        // the loop continues with the next transponder.
                        EventRegistration? eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryInRace.EventRegistrationLID).FirstOrDefault();
                        if (eventRegistration == null)
                        {
                            continue;
                        }
                        Driver? driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                        if (driver == null)
                        {
                            continue;
                        }
                        // The class comes from the race, so every transponder row of one race
                        // shows the same class name.
                        RaceClass? raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                        if (raceClass == null)
                        {
                            continue;
                        }
                        TransponderRentalsUsedList transponderRentalsUsedList = new()
                        {
                            TransponderType = DisplayHelper.TransponderTypeToTransponderTypeDisplay(transponderRental.Type),
                            TransponderDisplay = DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number) + string.Format(" [{0}]", DisplayHelper.DriverTransponderDisplay(transponderRental.TransponderNumber, 0)),
                            RaceDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber) + " " + DisplayHelper.RaceInformationDisplay(race, true),
                            RaceClassName = raceClass.Name,
                            RaceStartPCDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal((long)race.StartMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString),
                            RaceEndPCDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal((long)race.EndMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString),
                            FirstName = driver.FirstName,
                            LastName = driver.LastName,
                        };
                        transponderRentalsUsedLists.Add(transponderRentalsUsedList);
                    }
                }
            }

            #endregion

            // This report is portrait and takes no report-specific parameters.
            reportData.ReportFileName = "TransponderRentalsUsedReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = [];
            reportData.ReportDataSources.Add("TransponderRentalsUsedListDataSet", transponderRentalsUsedLists);
            reportData.SubreportDataSources = [];
            reportData.Parameters = [];
            // No event is passed, because the report covers races across any events in the time
            // range.
            PopulateGlobalParameters(reportData, null);
            // The export name embeds both range bounds as 14-digit yyyyMMddHHmmss stamps, so
            // exports for different ranges get different names.
            reportData.ExportFileName = string.Format("TransponderRentalsUsed-{0}-{1}", fromPCDateTime.ToString("yyyyMMddHHmmss"), toPCDateTime.ToString("yyyyMMddHHmmss"));
            return reportData;
        }

        #endregion

        #region Event Top Times

        /// <summary>
        /// Maps the rows from EventHelper.GenerateTopTimes one to one into report rows, adding
        /// rendered images for the car number and class color. Each displayed value is copied
        /// together with its Sort counterpart, so the report can order rows by the raw value rather
        /// than the display text.
        /// </summary>
        public static ReportData GetEventTopTimesReportData(long eventLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType, bool isDriverCountryFlagsAndAbbreviations)
        {
            ReportData reportData = new();

            #region Get report information

            Event? selectedEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<TopTimesList> topTimesLists = [];

            // The optional class filter and the sort type are passed through; the returned order
            // is kept as-is when rows are added.
            List<TopTimes> topTimes = EventHelper.GenerateTopTimes(eventLID, null, null, null, null, raceClassLIDFilter, topRaceEntryTimesSortType, isDriverCountryFlagsAndAbbreviations);
            foreach (TopTimes topTime in topTimes)
            {
                TopTimesList topTimesList = new()
                {
                    Position = topTime.Position,
                    DriverLID = topTime.DriverLID,
                    DriverName = topTime.DriverName,
                    CarNumber = topTime.Number,
                    CarNumberImage = TorteRex.Reporting.Rdlc.Helpers.ImageHelper.CarNumberImageForReport(topTime.Number, topTime.PrimaryColor, topTime.SecondaryColor),
                    RaceClassLID = topTime.RaceClassLID,
                    RaceClassColorImage = TorteRex.Reporting.Rdlc.Helpers.ImageHelper.RaceClassColorImageForReport(topTime.RaceClassColor),
                    RaceClassName = topTime.RaceClassName,
                    RoundDisplay = topTime.RoundDisplay,
                    SortIsDisqualified = topTime.SortIsDisqualified,
                    Result = topTime.Result,
                    HoleShot = topTime.HoleShot,
                    SortHoleShot = topTime.SortHoleShot,
                    SortLaps = topTime.SortLaps,
                    SortTime = topTime.SortTime,
                    FastestLap = topTime.FastestLap,
                    SortFastestLap = topTime.SortFastestLap,
                    SecondFastestLap = topTime.SecondFastestLap,
                    SortSecondFastestLap = topTime.SortSecondFastestLap,
                    ThirdFastestLap = topTime.ThirdFastestLap,
                    SortThirdFastestLap = topTime.SortThirdFastestLap,
                    Top2Consecutive = topTime.Top2Consecutive,
                    SortTop2Consecutive = topTime.SortTop2Consecutive,
                    Top3Consecutive = topTime.Top3Consecutive,
                    SortTop3Consecutive = topTime.SortTop3Consecutive,
                    AverageLap = topTime.AverageLap,
                    SortAverageLap = topTime.SortAverageLap,
                    Top5Average = topTime.Top5Average,
                    SortTop5Average = topTime.SortTop5Average,
                };
                topTimesLists.Add(topTimesList);
            }

            // The filter class is looked up only to show its name in the title parameter.
            RaceClass? raceClass = null;
            if (raceClassLIDFilter != null)
            {
                raceClass = ScoringEngineGlobal.DataManager.GetRaceClass((long)raceClassLIDFilter);
                // An unknown filter class ends the method with null, even though the rows above
                // were already built.
                if (raceClass == null)
                {
                    return null;
                }
            }

            #endregion

            reportData.ReportFileName = "TopTimesReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = [];
            reportData.ReportDataSources.Add("TopTimesListDataSet", topTimesLists);
            reportData.SubreportDataSources = [];
            reportData.Parameters = [];
            // Shows "All" when no class filter was given.
            reportData.Parameters.Add("RaceClassDisplay", raceClass == null ? "All" : raceClass.Name);
            reportData.Parameters.Add("TitleFilter", "Event");
            // The sort type is shown as text, e.g. "Sorted by " followed by the sort type's
            // display name.
            reportData.Parameters.Add("SortType", string.Format("Sorted by {0}", DisplayHelper.TopRaceEntryTimesSortTypeDisplay(topRaceEntryTimesSortType)));
            // Passed as the bool's string form, "True" or "False".
            reportData.Parameters.Add("IsPermanentCarNumberVisible", selectedEvent.IsUsingPermanentCarNumbers.ToString());
            PopulateGlobalParameters(reportData, selectedEvent);
            // The export name is fixed and does not include the class filter or sort type.
            reportData.ExportFileName = "EventTopTimes";
            return reportData;
        }

        #endregion
    }
}
