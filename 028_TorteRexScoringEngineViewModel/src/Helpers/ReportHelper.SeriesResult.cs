/*
 * Builds the data package for the series result report. It loads the active series results
 * together with their drivers, driver profiles and countries, then turns each driver's standing
 * into SeriesResultList rows: one row for a driver with no event results, one row per event, or
 * one row per qualifying round when the round breakdown is requested and the event has rounds. The
 * rows are sorted by class, position, event date and driver. They can then be trimmed to the top
 * positions in each class and to drivers with positive totals. The rows become the single data
 * source of the report, and the display flags, series name and date range are passed as string
 * parameters before the global parameters are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {

        /// <summary>
        /// Returns a ReportData for the given series. Most flags are only passed through to the
        /// report as "True"/"False" parameters. Some flags shape the rows themselves instead:
        /// isTopQualifierIndicatorShownInReport, isEventDetailsNameShownInReport,
        /// isQualifyingRoundsPointsBreakdownShownInReport, isDriverCountryFlagsAndAbbreviations,
        /// and the two position filters with topPositionsInReport. Of these, only
        /// isQualifyingRoundsPointsBreakdownShownInReport is also sent as a parameter. The series
        /// is fetched once and read later for the position source, name and dates.
        /// </summary>
        public static ReportData GetSeriesResultReportData(
            long seriesLID,
            string headerText,
            bool isPermanentNumberVisible,
            bool isManufacturerShownInReport,
            bool isTieBreakerShownInReport,
            bool isTotalPointsWithoutDropsShownInReport,
            bool isTotalPointsAdjustmentShownInReport,
            bool isEventsRegisteredCountShownInReport,
            bool isEventsFinishedCountShownInReport,
            bool isTopQualifierIndicatorShownInReport,
            bool isTopQualifierCountShownInReport,
            bool isTopFinishCountsShownInReport,
            bool isQualifyingRoundsPointsBreakdownShownInReport,
            bool isFinalPositionPerEventShownInReport,
            bool isEventDetailsShownInReport,
            bool isEventDetailsNameShownInReport,
            bool isOnlyTopPositionsInReport,
            long topPositionsInReport,
            bool isOnlyPositionsWithPointsInReport,
            bool isDriverCountryFlagsAndAbbreviations)
        {

            //Create report data
            var reportData = new ReportData();

            //Create Report Models
            var seriesResultLists = new List<SeriesResultList>();

            //Create Global Objects
            var series = ScoringEngineGlobal.DataManager.GetSeries(seriesLID);

            // Only active results go into the report. The driver LIDs are collected once so that
            // drivers and profiles load in two bulk calls, and each row then picks its match from
            // these lists.
            var seriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(seriesLID).Where(p => p.IsActive).ToList();
            var driverLIDs = seriesResultViewModels.Select(p => p.DriverLID).ToList();
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDs);
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            // The whole country list is loaded; a row matches its country by ID only when country
            // flags are requested.
            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            //Loop Through Series Results
            foreach (var seriesResultViewModel in seriesResultViewModels)
            {
                // A driver with no event results still gets exactly one row, so they appear in the
                // standings. That row carries the driver's series totals and neutral event values,
                // and it is marked as not a valid finish.
                if (seriesResultViewModel.SeriesEventResultViewModels.Count() == 0)
                {
                    var seriesResultList = new SeriesResultList();
                    seriesResultList.IsValidFinish = false;
                    seriesResultList.Position = seriesResultViewModel.Position;
                    seriesResultList.RaceClassLID = seriesResultViewModel.RaceClassLID;
                    seriesResultList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(seriesResultViewModel.RaceClassColor);
                    seriesResultList.RaceClassName = seriesResultViewModel.RaceClassName;
                    seriesResultList.CarNumber = seriesResultViewModel.PermanentNumber;
                    seriesResultList.CarNumberImage = ImageHelper.CarNumberImageForReport(seriesResultViewModel.PermanentNumber, seriesResultViewModel.PrimaryColor, seriesResultViewModel.SecondaryColor);
                    seriesResultList.DriverLID = seriesResultViewModel.DriverLID;

                    // First requires that the bulk load returned this driver; if no driver
                    // matches, the LINQ call throws. The same lookup is repeated in every branch
                    // below.
                    var driver = drivers.Where(p => p.LID == seriesResultViewModel.DriverLID).First();
                    Country country = null;
                    // Country stays null unless flags are requested and there is a profile, that
                    // profile has a CountryID and a country with that ID exists. DriverNameDisplay
                    // then receives null.
                    if (isDriverCountryFlagsAndAbbreviations)
                    {
                        var driverProfile = driverProfiles.Where(p => p.DriverLID == driver.LID).FirstOrDefault();
                        if (!(driverProfile is null))
                        {
                            if (driverProfile.CountryID is not null)
                            {
                                country = countries.Where(p => p.ID == driverProfile.CountryID).FirstOrDefault();
                            }
                        }
                    }
                    seriesResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, country);

                    // The logo is chosen from the software edition plus the manufacturer and
                    // chassis manufacturer names of the driver's result.
                    seriesResultList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, seriesResultViewModel.GlobalManufacturerName, seriesResultViewModel.GlobalChassisManufacturerName);

                    seriesResultList.TotalPoints = seriesResultViewModel.PointsEventsTotalAfterAdjustments;
                    seriesResultList.TieBreakerDisplay = seriesResultViewModel.TieBreakerDisplay;
                    seriesResultList.TotalPointsWithoutDrops = seriesResultViewModel.TotalPointsWithoutDrops;
                    // The shown adjustment adds the series-level adjustment to the summed event
                    // adjustments. For example, a series adjustment of -5 and event adjustments of
                    // +2 give -3.
                    seriesResultList.TotalPointsAdjustment = seriesResultViewModel.PointsSeriesAdjustment + seriesResultViewModel.PointsEventsTotalAdjustments;
                    seriesResultList.EventsRegisteredCount = seriesResultViewModel.EventsRegisteredCount;
                    seriesResultList.EventsFinishedCount = seriesResultViewModel.EventsFinishedCount;
                    seriesResultList.TotalTQs = seriesResultViewModel.TotalTQs;
                    seriesResultList.TotalFirstPlaceWins = seriesResultViewModel.TotalFirstPlaceWins;
                    seriesResultList.TotalSecondPlaceWins = seriesResultViewModel.TotalSecondPlaceWins;
                    seriesResultList.TotalThirdPlaceWins = seriesResultViewModel.TotalThirdPlaceWins;

                    // These are placeholder event fields for the no-events row. EventStartDate is
                    // set to the current time, so in the sort this row comes after past-dated rows
                    // that share its class and position.
                    seriesResultList.EventLID = 0;
                    seriesResultList.EventName = "";
                    seriesResultList.EventStartDate = System.DateTime.Now;
                    seriesResultList.EventPosition = "0";
                    seriesResultList.EventPoints = 0;
                    seriesResultList.RoundLID = 0;
                    // "No Rd" with RoundLID 0 is the same marker the per-event rows use when no
                    // round breakdown is produced.
                    seriesResultList.RoundDisplay = "No Rd";
                    seriesResultList.RoundPoints = 0;
                    seriesResultList.IsTopQualifier = false;
                    seriesResultList.IsDropped = false;

                    seriesResultLists.Add(seriesResultList);

                }
                else
                {
                    // A driver with results produces at least one row per event result, and
                    // possibly several.
                    foreach (var seriesEventResultViewModel in seriesResultViewModel.SeriesEventResultViewModels)
                    {
                        // One row covers the whole event when the breakdown is turned off or the
                        // event has no rounds. Otherwise, the branch below adds one row per round.
                        // So the flag only changes events that actually have rounds.
                        if (isQualifyingRoundsPointsBreakdownShownInReport == false || seriesEventResultViewModel.SeriesEventRoundResultViewModels.Count == 0)
                        {
                            var seriesResultList = new SeriesResultList();
                            // Validity is taken per event, so a driver's rows can mix valid and
                            // invalid finishes.
                            seriesResultList.IsValidFinish = !seriesEventResultViewModel.IsInvalid;
                            seriesResultList.Position = seriesResultViewModel.Position;
                            seriesResultList.RaceClassLID = seriesResultViewModel.RaceClassLID;
                            seriesResultList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(seriesResultViewModel.RaceClassColor);
                            seriesResultList.RaceClassName = seriesResultViewModel.RaceClassName;
                            seriesResultList.CarNumber = seriesResultViewModel.PermanentNumber;
                            seriesResultList.CarNumberImage = ImageHelper.CarNumberImageForReport(seriesResultViewModel.PermanentNumber, seriesResultViewModel.PrimaryColor, seriesResultViewModel.SecondaryColor);
                            seriesResultList.DriverLID = seriesResultViewModel.DriverLID;

                            var driver = drivers.Where(p => p.LID == seriesResultViewModel.DriverLID).First();
                            Country country = null;
                            if (isDriverCountryFlagsAndAbbreviations)
                            {
                                var driverProfile = driverProfiles.Where(p => p.DriverLID == driver.LID).FirstOrDefault();
                                if (!(driverProfile is null))
                                {
                                    if (driverProfile.CountryID is not null)
                                    {
                                        country = countries.Where(p => p.ID == driverProfile.CountryID).FirstOrDefault();
                                    }
                                }
                            }
                            seriesResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, country);

                            seriesResultList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, seriesResultViewModel.GlobalManufacturerName, seriesResultViewModel.GlobalChassisManufacturerName);

                            seriesResultList.TotalPoints = seriesResultViewModel.PointsEventsTotalAfterAdjustments;
                            seriesResultList.TieBreakerDisplay = seriesResultViewModel.TieBreakerDisplay;
                            seriesResultList.TotalPointsWithoutDrops = seriesResultViewModel.TotalPointsWithoutDrops;
                            seriesResultList.TotalPointsAdjustment = seriesResultViewModel.PointsSeriesAdjustment + seriesResultViewModel.PointsEventsTotalAdjustments;
                            seriesResultList.EventsRegisteredCount = seriesResultViewModel.EventsRegisteredCount;
                            seriesResultList.EventsFinishedCount = seriesResultViewModel.EventsFinishedCount;
                            seriesResultList.TotalTQs = seriesResultViewModel.TotalTQs;
                            seriesResultList.TotalFirstPlaceWins = seriesResultViewModel.TotalFirstPlaceWins;
                            seriesResultList.TotalSecondPlaceWins = seriesResultViewModel.TotalSecondPlaceWins;
                            seriesResultList.TotalThirdPlaceWins = seriesResultViewModel.TotalThirdPlaceWins;

                            seriesResultList.EventLID = seriesEventResultViewModel.EventLID;
                            // The event name is blanked instead of removed when not wanted, so the
                            // row still keeps its EventLID and date for sorting.
                            seriesResultList.EventName = isEventDetailsNameShownInReport ? seriesEventResultViewModel.EventName : string.Empty;
                            seriesResultList.EventStartDate = seriesEventResultViewModel.EventStartDateTime;
                            // The shown event position comes from the series setting. EventOverall
                            // uses FinalPosition, and ClassOverall uses FinalPositionInSeries;
                            // both get an ordinal suffix. Any other value assigns nothing to
                            // EventPosition here.
                            switch (series.FinalResultsPositionSourceType)
                            {
                                case PositionSourceType.EventOverall:
                                    seriesResultList.EventPosition = DisplayHelper.AddOrdinal(seriesEventResultViewModel.FinalPosition);
                                    break;
                                case PositionSourceType.ClassOverall:
                                    seriesResultList.EventPosition = DisplayHelper.AddOrdinal(seriesEventResultViewModel.FinalPositionInSeries);
                                    break;
                            }
                            // These are event points after adjustment, not round points. The
                            // per-round rows below repeat this same value on each round.
                            seriesResultList.EventPoints = seriesEventResultViewModel.PointsAfterAdjustment;
                            seriesResultList.RoundLID = 0;
                            seriesResultList.RoundDisplay = "No Rd";
                            seriesResultList.RoundPoints = 0;
                            // A row is flagged as top qualifier only when the indicator is enabled
                            // and the driver qualified first at this event. With the indicator
                            // off, the flag is always false.
                            seriesResultList.IsTopQualifier = isTopQualifierIndicatorShownInReport ? seriesEventResultViewModel.QualifyingPosition == 1 : false;
                            // The drop state is per event, so every row of a dropped event carries
                            // it, including each of its round rows.
                            seriesResultList.IsDropped = seriesEventResultViewModel.IsDropped;

                            seriesResultLists.Add(seriesResultList);

                        }
                        else
                        {


                            // In the round breakdown, the driver totals and event fields are
                            // copied onto every round row, and only the round fields differ. For
                            // example, a driver with three events, one of which has two rounds,
                            // gets four rows.
                            foreach (var seriesEventRoundResultViewModel in seriesEventResultViewModel.SeriesEventRoundResultViewModels)
                            {
                                var seriesResultList = new SeriesResultList();
                                seriesResultList.IsValidFinish = !seriesEventResultViewModel.IsInvalid;
                                seriesResultList.Position = seriesResultViewModel.Position;
                                seriesResultList.RaceClassLID = seriesResultViewModel.RaceClassLID;
                                seriesResultList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(seriesResultViewModel.RaceClassColor);
                                seriesResultList.RaceClassName = seriesResultViewModel.RaceClassName;
                                seriesResultList.CarNumber = seriesResultViewModel.PermanentNumber;
                                seriesResultList.CarNumberImage = ImageHelper.CarNumberImageForReport(seriesResultViewModel.PermanentNumber, seriesResultViewModel.PrimaryColor, seriesResultViewModel.SecondaryColor);
                                seriesResultList.DriverLID = seriesResultViewModel.DriverLID;

                                var driver = drivers.Where(p => p.LID == seriesResultViewModel.DriverLID).First();
                                Country country = null;
                                if (isDriverCountryFlagsAndAbbreviations)
                                {
                                    var driverProfile = driverProfiles.Where(p => p.DriverLID == driver.LID).FirstOrDefault();
                                    if (!(driverProfile is null))
                                    {
                                        if (driverProfile.CountryID is not null)
                                        {
                                            country = countries.Where(p => p.ID == driverProfile.CountryID).FirstOrDefault();
                                        }
                                    }
                                }
                                seriesResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, country);

                                seriesResultList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, seriesResultViewModel.GlobalManufacturerName, seriesResultViewModel.GlobalChassisManufacturerName);

                                seriesResultList.TotalPoints = seriesResultViewModel.PointsEventsTotalAfterAdjustments;
                                seriesResultList.TieBreakerDisplay = seriesResultViewModel.TieBreakerDisplay;
                                seriesResultList.TotalPointsWithoutDrops = seriesResultViewModel.TotalPointsWithoutDrops;
                                seriesResultList.TotalPointsAdjustment = seriesResultViewModel.PointsSeriesAdjustment + seriesResultViewModel.PointsEventsTotalAdjustments;
                                seriesResultList.EventsRegisteredCount = seriesResultViewModel.EventsRegisteredCount;
                                seriesResultList.EventsFinishedCount = seriesResultViewModel.EventsFinishedCount;
                                seriesResultList.TotalTQs = seriesResultViewModel.TotalTQs;
                                seriesResultList.TotalFirstPlaceWins = seriesResultViewModel.TotalFirstPlaceWins;
                                seriesResultList.TotalSecondPlaceWins = seriesResultViewModel.TotalSecondPlaceWins;
                                seriesResultList.TotalThirdPlaceWins = seriesResultViewModel.TotalThirdPlaceWins;

                                seriesResultList.EventLID = seriesEventResultViewModel.EventLID;
                                seriesResultList.EventName = isEventDetailsNameShownInReport ? seriesEventResultViewModel.EventName : string.Empty;
                                seriesResultList.EventStartDate = seriesEventResultViewModel.EventStartDateTime;
                                switch (series.FinalResultsPositionSourceType)
                                {
                                    case PositionSourceType.EventOverall:
                                        seriesResultList.EventPosition = DisplayHelper.AddOrdinal(seriesEventResultViewModel.FinalPosition);
                                        break;
                                    case PositionSourceType.ClassOverall:
                                        seriesResultList.EventPosition = DisplayHelper.AddOrdinal(seriesEventResultViewModel.FinalPositionInSeries);
                                        break;
                                }
                                seriesResultList.EventPoints = seriesEventResultViewModel.PointsAfterAdjustment;
                                // The round identity, display text and points come from the round;
                                // everything above is shared with the other rounds of the same
                                // event.
                                seriesResultList.RoundLID = seriesEventRoundResultViewModel.RoundLID;
                                seriesResultList.RoundDisplay = seriesEventRoundResultViewModel.RoundDisplay;
                                seriesResultList.RoundPoints = seriesEventRoundResultViewModel.Points;
                                seriesResultList.IsTopQualifier = isTopQualifierIndicatorShownInReport ? seriesEventResultViewModel.QualifyingPosition == 1 : false;
                                seriesResultList.IsDropped = seriesEventResultViewModel.IsDropped;

                                seriesResultLists.Add(seriesResultList);
                            }

                        }

                    }
                }
            }

            //Sort Output
            seriesResultLists = seriesResultLists.OrderBy(p => p.RaceClassLID).ThenBy(p => p.Position).ThenBy(p => p.EventStartDate).ThenBy(p => p.DriverLID).ToList();

            // Trimming works on the driver's series Position, not on the event position. With
            // topPositionsInReport set to 3, every row of drivers in position 4 or lower is
            // removed in each class. All rows of one driver go together, because each row carries
            // the driver's Position.
            if (isOnlyTopPositionsInReport)
            {
                // The distinct class LIDs are taken from the rows that are already built, so a
                // class with no rows is never visited.
                var raceClassLIDs = seriesResultLists.Select(p => p.RaceClassLID).Distinct().ToList();

                foreach (var raceClassLID in raceClassLIDs)
                {
                    var seriesResultListRemoves = seriesResultLists.Where(p => p.RaceClassLID == raceClassLID).ToList();
                    // The same threshold applies to every class, so each class keeps its own
                    // positions 1 through N.
                    seriesResultListRemoves = seriesResultListRemoves.Where(p => p.Position > topPositionsInReport).ToList();
                    foreach (var seriesResultListRemove in seriesResultListRemoves)
                    {
                        // Rows are removed from seriesResultLists while iterating a separate list
                        // built with ToList. This keeps the collection being changed apart from
                        // the one being enumerated.
                        seriesResultLists.Remove(seriesResultListRemove);
                    }
                }
            }

            // This filter runs after the top-position trim and keeps only strictly positive
            // totals, so drivers with zero or negative totals after adjustments disappear. The
            // sort order is kept.
            if (isOnlyPositionsWithPointsInReport)
            {
                seriesResultLists = seriesResultLists.Where(p => p.TotalPoints > 0).ToList();
            }


            // The report layout file and landscape orientation are fixed for this report.
            reportData.ReportFileName = "SeriesResultReport.rdlc";
            reportData.IsLandscape = true;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The sorted and filtered rows are registered under the dataset key
            // "SeriesResultListDataSet". This is the report's only main data source.
            reportData.ReportDataSources.Add("SeriesResultListDataSet", seriesResultLists);
            // No subreports are used, but the dictionary is still created, so it is empty rather
            // than null.
            reportData.SubreportDataSources = new Dictionary<string, object>();

            // Parameters are all strings, so each boolean flag below is sent as bool.ToString(),
            // which gives "True" or "False".
            reportData.Parameters = new Dictionary<string, string>();

            //Report Specific Parameters
            reportData.Parameters.Add("SeriesName", series.Name);
            // The date range is built from the series start and end dates, each formatted by
            // DateDisplay and joined with " - ".
            reportData.Parameters.Add("DateRange", String.Format("{0} - {1}", DisplayHelper.DateDisplay(series.StartDate), DisplayHelper.DateDisplay(series.EndDate)));
            reportData.Parameters.Add("HeaderText", headerText);
            // The flags from here on only control what the report layout shows. The rows above are
            // built the same way whatever their values, except for the round breakdown flag.
            reportData.Parameters.Add("IsPermanentNumberVisible", isPermanentNumberVisible.ToString());
            reportData.Parameters.Add("IsManufacturerShownInReport", isManufacturerShownInReport.ToString());
            reportData.Parameters.Add("IsTieBreakerShownInReport", isTieBreakerShownInReport.ToString());
            reportData.Parameters.Add("IsTotalPointsWithoutDropsShownInReport", isTotalPointsWithoutDropsShownInReport.ToString());
            reportData.Parameters.Add("IsTotalPointsAdjustmentShownInReport", isTotalPointsAdjustmentShownInReport.ToString());
            reportData.Parameters.Add("IsEventsRegisteredCountShownInReport", isEventsRegisteredCountShownInReport.ToString());
            reportData.Parameters.Add("IsEventsFinishedCountShownInReport", isEventsFinishedCountShownInReport.ToString());
            reportData.Parameters.Add("IsTopQualifierCountShownInReport", isTopQualifierCountShownInReport.ToString());
            reportData.Parameters.Add("IsTopFinishCountsShownInReport", isTopFinishCountsShownInReport.ToString());
            // This flag both shapes the rows above, by giving one row per round, and is sent to
            // the layout. So the data and the display stay in step.
            reportData.Parameters.Add("IsQualifyingRoundsPointsBreakdownShownInReport", isQualifyingRoundsPointsBreakdownShownInReport.ToString());
            reportData.Parameters.Add("IsFinalPositionPerEventShownInReport", isFinalPositionPerEventShownInReport.ToString());
            reportData.Parameters.Add("IsEventDetailsShownInReport", isEventDetailsShownInReport.ToString());




            // Global parameters are added last, after the report-specific ones are already in the
            // dictionary. Dictionary.Add throws on a repeated key.
            PopulateGlobalParameters(reportData);


            // The export name is given without an extension.
            reportData.ExportFileName = "SeriesResultReport";

            // The caller receives the fully populated ReportData. Nothing is rendered here.
            return reportData;
        }


    }
}
