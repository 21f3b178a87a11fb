/*
 * Builds the data package for a series results-by-manufacturer report, and holds smaller helpers
 * that other report code uses for folder paths, column headings, statistic text, sorting choices
 * and driver name lookups. The main method gets manufacturer standings from SeriesHelper and loads
 * drivers, driver profiles and countries once up front. It then flattens each manufacturer into
 * one row per event that was not dropped, or one placeholder row when the manufacturer has no
 * events at all. The rows are sorted and packed with series parameters into a ReportData that
 * names the RDLC layout and the export file.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.DecoderHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        #region Series Results By Manufacturer Report

		/// <summary>
		/// Returns a landscape ReportData whose single data set is a flat list of
		/// SeriesManufacturerResultList rows. isUsedPerEventPerClassCount is only passed through to
		/// SeriesHelper, so it shapes which results count toward the standings.
		/// isDriverCountryFlagsAndAbbreviations only decides whether a country is looked up and
		/// handed to the driver name formatter.
		/// </summary>
		public static ReportData GetSeriesManufacturerResultReportData(long seriesLID, List<RaceClass> raceClassesToUse, 
			long isUsedPerEventPerClassCount, string headerText, bool isDriverCountryFlagsAndAbbreviations)
		{
			ReportData reportData = new ReportData();

			// The series is needed only for the SeriesName and DateRange parameters set near the
			// end.
			Series series = ScoringEngineGlobal.DataManager.GetSeries(seriesLID);
			List<SeriesManufacturerResultList> seriesManufacturerResultLists = new List<SeriesManufacturerResultList>();

			List<SeriesManufacturerResultViewModel> seriesManufacturerResultViewModels = 
				SeriesHelper.GenerateSeriesManufacturerResultViewModels(series, raceClassesToUse, isUsedPerEventPerClassCount);

            #region Load Driver Data

            // Collects each driver that appears in any manufacturer's event results, dropped ones
            // included, with duplicates removed, so drivers and profiles load in two bulk calls
            // instead of one query per row.
            List<long> driverLIDs = seriesManufacturerResultViewModels.SelectMany(x => x.SeriesManufacturerEventResultViewModels).Select(x => x.DriverLID).Distinct().ToList();
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            // Countries are loaded even when flags are turned off; they are only read when
            // isDriverCountryFlagsAndAbbreviations is true.
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            #endregion

            foreach (SeriesManufacturerResultViewModel seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
			{
				// A manufacturer with no event results still gets one row, so it shows in the
				// report with its position and total points and blank event columns.
				if (seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Count() == 0)
				{
					#region Create one ReportObject without events

					SeriesManufacturerResultList seriesManufacturerResultList = new SeriesManufacturerResultList();

					seriesManufacturerResultList.Position = seriesManufacturerResultViewModel.Position;

					// The helper can return null, for example when neither manufacturer ID is
					// available, and the row then stores 0.
					seriesManufacturerResultList.ManufacturerID = ManufacturerLogoHelper.ManufacturerIDForReport(ScoringEngineGlobal.SoftwareEdition,
						seriesManufacturerResultViewModel.GlobalManufacturerID, seriesManufacturerResultViewModel.GlobalChassisManufacturerID) ?? 0;
					seriesManufacturerResultList.ManufacturerName = ManufacturerLogoHelper.ManufacturerNameForReport(ScoringEngineGlobal.SoftwareEdition,
						seriesManufacturerResultViewModel.GlobalManufacturerName, seriesManufacturerResultViewModel.GlobalChassisManufacturerName);
					seriesManufacturerResultList.TotalPoints = seriesManufacturerResultViewModel.Points;
					seriesManufacturerResultList.TieBreakerDisplay = string.Empty;

					seriesManufacturerResultList.EventLID = 0;
					// The event-level fields are neutral values because there is no event behind
					// this row. ManufacturerLogoImage, RaceClassName and CarNumber are left
					// unassigned here.
					seriesManufacturerResultList.EventStartDate = DateTime.Now;
					seriesManufacturerResultList.RaceClassLID = 0;
					seriesManufacturerResultList.RaceClassColorImage = null;
					seriesManufacturerResultList.CarNumberImage = null;
					seriesManufacturerResultList.DriverLID = 0;
					seriesManufacturerResultList.DriverName = string.Empty;
					seriesManufacturerResultList.EventPosition = 0;
					seriesManufacturerResultList.EventPoints = 0;
					seriesManufacturerResultList.TieBreakerDisplay = string.Empty;

					seriesManufacturerResultLists.Add(seriesManufacturerResultList);

					#endregion
				}
				else
				{
					#region Create one ReportObject for each event

					// Dropped results are skipped, so a manufacturer whose event results are all
					// dropped produces no row at all and does not appear in the report.
					foreach (SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel in seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Where(x => !x.IsDropped).ToArray())
					{
						SeriesManufacturerResultList seriesManufacturerResultList = new SeriesManufacturerResultList();

						// Position, manufacturer ID, name, logo and total points are copied onto
						// every event row of the same manufacturer, so each row carries its
						// group's values on its own.
						seriesManufacturerResultList.Position = seriesManufacturerResultViewModel.Position;

						seriesManufacturerResultList.ManufacturerID = ManufacturerLogoHelper.ManufacturerIDForReport(ScoringEngineGlobal.SoftwareEdition,
							seriesManufacturerResultViewModel.GlobalManufacturerID, seriesManufacturerResultViewModel.GlobalChassisManufacturerID) ?? 0;
						seriesManufacturerResultList.ManufacturerName = ManufacturerLogoHelper.ManufacturerNameForReport(ScoringEngineGlobal.SoftwareEdition,
							seriesManufacturerResultViewModel.GlobalManufacturerName, seriesManufacturerResultViewModel.GlobalChassisManufacturerName);
						seriesManufacturerResultList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition,
                            seriesManufacturerResultViewModel.GlobalManufacturerName, seriesManufacturerResultViewModel.GlobalChassisManufacturerName);
						seriesManufacturerResultList.TotalPoints = seriesManufacturerResultViewModel.Points;
						seriesManufacturerResultList.TieBreakerDisplay = string.Empty;

						// The fields from here down come from the single event result, so they
						// differ between rows of the same manufacturer.
						seriesManufacturerResultList.EventLID = seriesManufacturerEventResultViewModel.EventLID;
						seriesManufacturerResultList.EventStartDate = seriesManufacturerEventResultViewModel.EventStartDateTime;
						seriesManufacturerResultList.RaceClassLID = seriesManufacturerEventResultViewModel.RaceClassLID;
						seriesManufacturerResultList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(seriesManufacturerEventResultViewModel.RaceClassColor);
						seriesManufacturerResultList.RaceClassName = seriesManufacturerEventResultViewModel.RaceClassName;
						seriesManufacturerResultList.CarNumber = seriesManufacturerEventResultViewModel.PermanentNumber;
						// The car number image is built from the permanent number with the entry's
						// primary and secondary colors.
						seriesManufacturerResultList.CarNumberImage = ImageHelper.CarNumberImageForReport(seriesManufacturerEventResultViewModel.PermanentNumber,
							seriesManufacturerEventResultViewModel.PrimaryColor, seriesManufacturerEventResultViewModel.SecondaryColor);

						seriesManufacturerResultList.DriverLID = seriesManufacturerEventResultViewModel.DriverLID;
						// First() throws InvalidOperationException if the driver was not returned
						// by the bulk load above, so each event result's DriverLID must exist as a
						// Driver.
						Driver driver = drivers.Where(x => x.LID == seriesManufacturerResultList.DriverLID).First();
                        // Stays null unless flags are on and the driver's profile has a country
                        // that matches an entry in the loaded list; a null country is passed
                        // straight to the name formatter.
                        Country country = null;

						if (isDriverCountryFlagsAndAbbreviations == true)
						{
							// A driver without a profile is allowed and simply gets no country.
							DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
							if (driverProfile != null == true)
							{
								if (driverProfile.CountryID.HasValue == true)
								{
									// FirstOrDefault gives null when the profile's CountryID
									// matches no loaded country, so an unknown ID falls back to no
									// country instead of failing.
									country = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
								}
							}
						}

						seriesManufacturerResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, country, null, null, false, false, null);
                        seriesManufacturerResultList.EventPosition = seriesManufacturerEventResultViewModel.FinalPosition;
						// EventPoints shows the per-event points after adjustment, while
						// TotalPoints above repeats the manufacturer's overall standing total.
						seriesManufacturerResultList.EventPoints = seriesManufacturerEventResultViewModel.PointsAfterAdjustment;
						// The tie-breaker text is manufacturer-level, so every event row of a
						// manufacturer shows the same value.
						seriesManufacturerResultList.TieBreakerDisplay = seriesManufacturerResultViewModel.TieBreakerDisplay;

						seriesManufacturerResultLists.Add(seriesManufacturerResultList);
					}

					#endregion
				}
			}

			// Rows group by standing position, then run in date order, then by class name. For
			// example, a manufacturer in position 1 with two classes at one event and one class at
			// a later event lists the first event's two rows alphabetically by class, then the
			// later event's row.
			seriesManufacturerResultLists = seriesManufacturerResultLists.OrderBy(x => x.Position).ThenBy(x => x.EventStartDate).ThenBy(x => x.RaceClassName).ToList();

            // Selects the RDLC layout file, which is printed in landscape.
            reportData.ReportFileName = "SeriesManufacturerResultReport.rdlc";
            reportData.IsLandscape = true;

            reportData.ReportDataSources = new Dictionary<string, object>();
            // The key names the data set that the sorted rows are bound to.
            reportData.ReportDataSources.Add("SeriesManufacturerResultListDataSet", seriesManufacturerResultLists);

            // The report uses no subreport data, but the dictionary is still created empty.
            reportData.SubreportDataSources = new Dictionary<string, object>();

			reportData.Parameters = new Dictionary<string, string>();
			reportData.Parameters.Add("SeriesName", series.Name);
			// DateRange joins the series start and end dates, each formatted by DateDisplay, with
			// " - " between them.
			reportData.Parameters.Add("DateRange", string.Format("{0} - {1}", DisplayHelper.DateDisplay(series.StartDate), DisplayHelper.DateDisplay(series.EndDate)));
			reportData.Parameters.Add("HeaderText", headerText);
			// Shared parameters are added after the report-specific ones; null is passed for the
			// second argument.
			PopulateGlobalParameters(reportData, null);

			// Export name without an extension.
			reportData.ExportFileName = "SeriesManufacturerResultReport";

			return reportData;
		}

		#endregion

		#region Report Helpers

		/// <summary>
		/// Returns the path of a per-event subfolder under folderPath. A null or whitespace
		/// folderPath comes back unchanged, a null event gives a "No Event" subfolder, and
		/// otherwise the subfolder is the event's end date as yyyy-MM-dd, a space, and the event
		/// name made valid for file names. Any exception while building the path is swallowed and
		/// the original folderPath is returned.
		/// </summary>
		public static string AddEventFolder(string folderPath, Event trackEvent = null)
        {
            if (string.IsNullOrWhiteSpace(folderPath) == true)
            {
                return folderPath;
            }

            try
            {
                if (trackEvent == null)
                {
                    return System.IO.Path.Combine(folderPath, "No Event");
                }
                else
                {
                    // The year-month-day form makes event folders sort by end date when listed
                    // alphabetically, and sanitizing the name keeps characters that are invalid in
                    // file names out of the path.
                    string eventFolderName = trackEvent.EndDateTime.ToString("yyyy-MM-dd") + " " + FileHelper.MakeStringValidForFileName(trackEvent.Name);

                    return System.IO.Path.Combine(folderPath, eventFolderName);
                }
            }
            catch
            {
                // Do nothing
            }
            // Reached only when an exception was caught above.
            return folderPath;
        }

        /// <summary>
        /// Turns a registration detail column choice into its heading text. None gives an empty
        /// heading, and any value not handled by the switch gives "?".
        /// </summary>
        private static string ReturnEventRegistrationDetailColumn(EventRegistrationDetailColumnType eventRegistrationDetailColumnType)
        {
            switch (eventRegistrationDetailColumnType)
            {
                case EventRegistrationDetailColumnType.None:
                    return string.Empty;

                case EventRegistrationDetailColumnType.Email:
                    return "Email";

                case EventRegistrationDetailColumnType.PhoneNumber:
                    return "Phone Number";
            }
            return "?";
        }

        /// <summary>
        /// Formats one statistic of a race entry as display text. A null entry always gives an
        /// empty string, and so does a null value of the chosen statistic. Times go through
        /// ToSecondsString with 3 decimals. driverProfile is read only for Sponsors, and without a
        /// null check, so callers asking for Sponsors must pass a profile. raceClassSortingType is
        /// used only by the two laps-behind cases.
        /// </summary>
        private static string ReturnRaceResultViewModelColumnStatistic(StatisticType statisticType, EditorRaceEntryViewModel editorRaceEntryViewModel, 
            DriverProfile driverProfile, RaceClassSortingType? raceClassSortingType)
        {
            if (editorRaceEntryViewModel == null)
            {
                return string.Empty;
            }

            switch (statisticType)
            {
                case StatisticType.None:
                    return string.Empty;

                case StatisticType.HoleShotTime:
                    if (editorRaceEntryViewModel.HoleShotTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.HoleShotTime, 3);
                    }
                    return string.Empty;

                case StatisticType.LapsBehindLeader:
                    // Both laps and time behind the leader are computed, and
                    // DisplayHelper.ToLapsOrTimeBehind decides which one to show; the sorting type
                    // decides how the gaps are worked out.
                    return DisplayHelper.ToLapsOrTimeBehind(TimingEngineManager.GetLapsBehindLeader(editorRaceEntryViewModel, raceClassSortingType), TimingEngineManager.GetTimeBehindLeader(editorRaceEntryViewModel, raceClassSortingType));

                case StatisticType.LapsBehindPreceding:
                    // Same as the leader case, but the gap is to the entry placed just ahead.
                    return DisplayHelper.ToLapsOrTimeBehind(TimingEngineManager.GetLapsBehindPreceding(editorRaceEntryViewModel, raceClassSortingType), TimingEngineManager.GetTimeBehindPreceding(editorRaceEntryViewModel, raceClassSortingType));

                case StatisticType.SecondFastestLap:
                    if (editorRaceEntryViewModel.SecondFastestLap != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.SecondFastestLap, 3);
                    }
                    return string.Empty;

                case StatisticType.ThirdFastestLap:
                    if (editorRaceEntryViewModel.ThirdFastestLap != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.ThirdFastestLap, 3);
                    }
                    return string.Empty;

                case StatisticType.Top5Average:
                    if (editorRaceEntryViewModel.Top5Average != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.Top5Average, 3);
                    }
                    return string.Empty;

                case StatisticType.Top10Average:
                    if (editorRaceEntryViewModel.Top10Average != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.Top10Average, 3);
                    }
                    return string.Empty;

                case StatisticType.Top15Average:
                    if (editorRaceEntryViewModel.Top15Average != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.Top15Average, 3);
                    }
                    return string.Empty;

                case StatisticType.Top2Consecutive:
                    if (editorRaceEntryViewModel.Top2Consecutive != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.Top2Consecutive, 3);
                    }
                    return string.Empty;

                case StatisticType.Top3Consecutive:
                    if (editorRaceEntryViewModel.Top3Consecutive != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.Top3Consecutive, 3);
                    }
                    return string.Empty;

                case StatisticType.StandardDeviation:
                    if (editorRaceEntryViewModel.StandardDeviation != null == true)
                    {
                        // Rounded to 2 decimals with the default culture format, so 0.12345 shows
                        // as 0.12.
                        return Math.Round(editorRaceEntryViewModel.StandardDeviation.Value, 2).ToString();
                    }
                    return string.Empty;

                case StatisticType.ConsistencyPercent:
                    if (editorRaceEntryViewModel.ConsistencyPercent != null == true)
                    {
                        // Rounded to 2 decimals with a percent sign appended, so 87.456 shows as
                        // "87.46%".
                        return string.Format("{0}%", Math.Round(editorRaceEntryViewModel.ConsistencyPercent.Value, 2));
                    }
                    return string.Empty;

                case StatisticType.FastestSpeedTrap:
                    if (editorRaceEntryViewModel.FastestSpeedTrapKPH != null == true)
                    {
                        // The stored speed is in KPH and is shown in the globally selected
                        // measurement unit.
                        return SpeedHelper.DisplayMeasurementUnitsPerHour(editorRaceEntryViewModel.FastestSpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType);
                    }
                    return string.Empty;

                case StatisticType.SeedPosition:
                    if (editorRaceEntryViewModel.SeedPosition != null == true)
                    {
                        return editorRaceEntryViewModel.SeedPosition.ToString();
                    }
                    return string.Empty;

                case StatisticType.OverallPoints:
                    if (editorRaceEntryViewModel.Points != null == true)
                    {
                        return editorRaceEntryViewModel.Points.ToString();
                    }
                    return string.Empty;

                case StatisticType.RaceClass:
                    // Returned as stored, even when null or empty.
                    return editorRaceEntryViewModel.RaceClassName;

                case StatisticType.Sponsors:
                    return driverProfile.Sponsors;

                case StatisticType.DialInTime:
                    if (editorRaceEntryViewModel.DialInTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.DialInTime, 3);
                    }
                    return string.Empty;

                case StatisticType.ReactionTime:
                    if (editorRaceEntryViewModel.ReactionTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.ReactionTime, 3);
                    }
                    return string.Empty;

                case StatisticType.SixtyFootTime:
                    if (editorRaceEntryViewModel.SixtyFootTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.SixtyFootTime, 3);
                    }
                    return string.Empty;

                case StatisticType.MidElapsedTime:
                    if (editorRaceEntryViewModel.MidElapsedTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.MidElapsedTime, 3);
                    }
                    return string.Empty;

                case StatisticType.FinalElapsedTime:
                    if (editorRaceEntryViewModel.FinalElapsedTime != null == true)
                    {
                        return DisplayHelper.ToSecondsString(editorRaceEntryViewModel.FinalElapsedTime, 3);
                    }
                    return string.Empty;
            }

            // Reached for any statistic type the switch does not handle, which then shows as
            // blank.
            return string.Empty;
        }

        #region NascarThundarRanch

        /// <summary>
        /// Picks the sorting type that decides which best result is shown for top qualifiers. A
        /// missing round or class setting falls back to FastestLapBack. Practice and seeding rounds
        /// use the class's own sorting settings, qualifiers map the event's main seeding type, and
        /// finals and unknown round types use FastestLapBack. trackEvent is dereferenced only in
        /// the qualifier case.
        /// </summary>
        private static SortingType GetSortingTypeForTopQualifiers(Event trackEvent, Round round, EventRaceClassSetting eventRaceClassSetting)
        {
            if (round == null == true ||
                eventRaceClassSetting == null == true)
            {
                return SortingType.FastestLapBack;
            }

            switch (round.Type)
            {
                case RoundType.Practice:
                    return eventRaceClassSetting.PracticeSortingType;

                case RoundType.Qualifier:
                    // Each seeding type maps to a fixed sorting type; seeding types not listed
                    // fall through to FastestLapBack below.
                    switch (trackEvent.MainSeedingType)
                    {
                        case MainSeedingType.SingleAfterQualifying:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Best5Of8Round:
                            return SortingType.Top2ConsecutiveBack;

                        case MainSeedingType.Best3ConsecutiveTotalTime:
                            return SortingType.Top3ConsecutiveBack;

                        case MainSeedingType.Best3ConsecutiveFastestLaps:
                            return SortingType.Top5AverageBack;

                        case MainSeedingType.BestTotalTime:
                            return SortingType.Top3ConsecutiveForward;

                        case MainSeedingType.BestTotalLaps:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.BestAverageLapTime:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.BestFastestLap:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Rounds_1and2and3_BestTotalTime:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Rounds_1and2and3_AverageTotalTime:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Rounds_1and2and3_BestTotalLaps:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Rounds_1and2and3_BestAverageLapTime:
                            return SortingType.FastestLapBack;

                        case MainSeedingType.Rounds_1and2and3_BestFastestLap:
                            return SortingType.BestFastestLapBack;
                    }
                    return SortingType.FastestLapBack;

                case RoundType.Seeding:
                    return eventRaceClassSetting.SeedingSortingType;

                case RoundType.Final:
                    return SortingType.FastestLapBack;
            }

            return SortingType.FastestLapBack;
        }

        /// <summary>
        /// Returns the preformatted best result that matches the sorting type. Only FastestLapBack
        /// replaces a null with "N/A"; the other mapped cases return their property as is, which
        /// may be null. AverageLapTimeBack, Top2ConsecutiveForward and any type not handled give an
        /// empty string.
        /// </summary>
        private static string GetTopQualifiersResultForSortingType(SortingType sortingType, EventEstimatedPositionViewModel eventEstimatedPositionViewModel)
        {
            switch (sortingType)
            {
                case SortingType.FastestLapBack:
                    return eventEstimatedPositionViewModel.BestResultWithRoundTypeOrderNumber ?? "N/A";

                case SortingType.Top3ConsecutiveBack:
                    return eventEstimatedPositionViewModel.BestTop3ConsecutiveWithRoundTypeOrderNumber;

                // Forward uses the same top-3-consecutive text as Back; only the sorting direction
                // differs.
                case SortingType.Top3ConsecutiveForward:
                    return eventEstimatedPositionViewModel.BestTop3ConsecutiveWithRoundTypeOrderNumber;

                case SortingType.AverageLapTimeBack:
                    return string.Empty;

                case SortingType.Top2ConsecutiveBack:
                    return eventEstimatedPositionViewModel.BestTop2ConsecutiveWithRoundTypeOrderNumber;

                case SortingType.Top2ConsecutiveForward:
                    return string.Empty;

                case SortingType.Top5AverageBack:
                    return eventEstimatedPositionViewModel.BestTop5AverageWithRoundTypeOrderNumber;
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Finds the name of the driver at a given order number in a race by chaining race entry,
        /// then event registration, then driver. Any missing link gives an empty string, so empty
        /// slots on a score sheet print blank. If several items match at any step, the first one is
        /// used.
        /// </summary>
        private static string GetDriverInOrderNumberForScoreSheet(List<Driver> drivers, List<EventRegistration> eventRegistrations, List<RaceEntry> raceEntriesInRace, long orderNumber)
        {
            RaceEntry raceEntry = raceEntriesInRace.Where(x => x.OrderNumber == orderNumber).FirstOrDefault();
            if (raceEntry == null == true)
            {
                return string.Empty;
            }

            EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
            if (eventRegistration == null == true)
            {
                return string.Empty;
            }

            Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
            if (driver == null == true)
            {
                return string.Empty;
            }

            // The name is formatted first-name-first, with no country or extra details.
            return DisplayHelper.DriverNameFirstLast(driver, null, null, null, false, false);
        }
        #endregion

        #endregion

    }
}
