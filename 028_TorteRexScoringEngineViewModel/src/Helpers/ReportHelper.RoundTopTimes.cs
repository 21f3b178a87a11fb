/*
 * Builds the data needed to render a top-times report at three scopes: a round type over recent
 * rounds, a single round, or a single race. Each method asks EventHelper.GenerateTopTimes for
 * ranked rows, passing only the filter values for its scope and null for the rest. It copies every
 * returned TopTimes into a TopTimesList row for the report and renders the car-number and
 * class-color images along the way. It then resolves the optional race-class filter and fills a
 * ReportData for the portrait TopTimesReport.rdlc layout. Any lookup that finds nothing makes the
 * method return null instead of a report.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// Covers the last lastRoundsCount rounds of the given round type. No round or race ID is
        /// passed to GenerateTopTimes, so no round lookup is done here and the title comes from the
        /// round type alone.
        /// </summary>
        public static ReportData? GetRoundTypeTopTimesReportData(long eventLID, long lastRoundsCount, RoundType roundType, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType, bool isDriverCountryFlagsAndAbbreviations)
        {
            // The ReportData is created before the rows are generated, but it is only filled and
            // returned once the class filter has resolved.
            ReportData reportData = new ReportData();

            // The event supplies the permanent-car-number flag and the global report parameters
            // further down.
            Model.Event? eventObj = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<TopTimesList> topTimesLists = new List<TopTimesList>();

            // Positions and ordering come from GenerateTopTimes, which receives the chosen sort
            // type, so the loop keeps that order and does not re-sort.
            foreach (TopTimes topTimes in EventHelper.GenerateTopTimes(eventLID, lastRoundsCount, roundType, null, null, raceClassLIDFilter, topRaceEntryTimesSortType, isDriverCountryFlagsAndAbbreviations))
            {
                // Each TopTimes becomes one TopTimesList row, the row type the report dataset is
                // built from.
                TopTimesList raceEntryTopTimesList = new TopTimesList();
                raceEntryTopTimesList.Position = topTimes.Position;
                raceEntryTopTimesList.DriverLID = topTimes.DriverLID;
                raceEntryTopTimesList.DriverName = topTimes.DriverName;
                raceEntryTopTimesList.CarNumber = topTimes.Number;
                // The car number and its primary and secondary colors are turned into an image
                // here, so the report gets a picture instead of raw color values.
                raceEntryTopTimesList.CarNumberImage = ImageHelper.CarNumberImageForReport(topTimes.Number, topTimes.PrimaryColor, topTimes.SecondaryColor);
                raceEntryTopTimesList.RaceClassLID = topTimes.RaceClassLID;
                raceEntryTopTimesList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(topTimes.RaceClassColor);
                raceEntryTopTimesList.RaceClassName = topTimes.RaceClassName;
                raceEntryTopTimesList.RoundDisplay = topTimes.RoundDisplay;
                // Most display values are copied together with a Sort counterpart, such as
                // FastestLap with SortFastestLap, so each row carries both forms.
                raceEntryTopTimesList.SortIsDisqualified = topTimes.SortIsDisqualified;
                raceEntryTopTimesList.Result = topTimes.Result;
                raceEntryTopTimesList.SortLaps = topTimes.SortLaps;
                raceEntryTopTimesList.SortTime = topTimes.SortTime;
                raceEntryTopTimesList.HoleShot = topTimes.HoleShot;
                raceEntryTopTimesList.SortHoleShot = topTimes.SortHoleShot;
                raceEntryTopTimesList.FastestLap = topTimes.FastestLap;
                raceEntryTopTimesList.SortFastestLap = topTimes.SortFastestLap;
                raceEntryTopTimesList.SecondFastestLap = topTimes.SecondFastestLap;
                raceEntryTopTimesList.SortSecondFastestLap = topTimes.SortSecondFastestLap;
                raceEntryTopTimesList.ThirdFastestLap = topTimes.ThirdFastestLap;
                raceEntryTopTimesList.SortThirdFastestLap = topTimes.SortThirdFastestLap;
                raceEntryTopTimesList.Top2Consecutive = topTimes.Top2Consecutive;
                raceEntryTopTimesList.SortTop2Consecutive = topTimes.SortTop2Consecutive;
                raceEntryTopTimesList.Top3Consecutive = topTimes.Top3Consecutive;
                raceEntryTopTimesList.SortTop3Consecutive = topTimes.SortTop3Consecutive;
                raceEntryTopTimesList.AverageLap = topTimes.AverageLap;
                raceEntryTopTimesList.SortAverageLap = topTimes.SortAverageLap;
                raceEntryTopTimesList.Top5Average = topTimes.Top5Average;
                raceEntryTopTimesList.SortTop5Average = topTimes.SortTop5Average;
                topTimesLists.Add(raceEntryTopTimesList);
            }

            Model.RaceClass? raceClass = null;
            // A null filter means all classes. A filter ID that matches no race class ends the
            // method with null, and the rows built above are not returned.
            if (raceClassLIDFilter.HasValue)
            {
                raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLIDFilter.Value);
                if (raceClass == null)
                {
                    return null;
                }
            }

            // Every scope in this file uses the same layout and dataset name; only the parameters
            // and export name differ.
            reportData.ReportFileName = "TopTimesReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The dataset key is the name under which the report receives the row list.
            reportData.ReportDataSources.Add("TopTimesListDataSet", topTimesLists);
            // No subreports are used, so an empty dictionary is supplied.
            reportData.SubreportDataSources = new Dictionary<string, object>();
            // Each parameter key is added once to a fresh dictionary, so Add never meets a
            // duplicate key here.
            reportData.Parameters = new Dictionary<string, string>();
            // When no filter is given, the class line reads "All"; otherwise it shows the resolved
            // class name.
            reportData.Parameters.Add("RaceClassDisplay", (raceClass == null ? "All" : raceClass.Name));
            reportData.Parameters.Add("TitleFilter", DisplayHelper.RoundTypeDisplay(roundType));
            // The sort type's display text is prefixed, giving text of the form "Sorted by "
            // followed by that text.
            reportData.Parameters.Add("SortType", $"Sorted by {DisplayHelper.TopRaceEntryTimesSortTypeDisplay(topRaceEntryTimesSortType)}");
            // The bool is passed as its string form, "True" or "False", because all parameters are
            // strings.
            reportData.Parameters.Add("IsPermanentCarNumberVisible", eventObj.IsUsingPermanentCarNumbers.ToString());
            // This runs after the scope-specific parameters are added, so it fills the shared
            // entries into the same dictionary.
            PopulateGlobalParameters(reportData, eventObj);
            // Interpolating the enum inserts the member's name, so each round type gets a distinct
            // export name.
            reportData.ExportFileName = $"RoundTypeTopTimes-RoundType{roundType}";

            return reportData;
        }

        /// <summary>
        /// Covers one round, passing roundLID to GenerateTopTimes and null for the round-type
        /// arguments. The round is looked up first so that its type and order number can label the
        /// title and export name.
        /// </summary>
        public static ReportData? GetRoundTopTimesReportData(long eventLID, long roundLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType, bool isDriverCountryFlagsAndAbbreviations)
        {
            // An unknown round ID returns null before any rows are generated.
            Model.Round? round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (round == null)
            {
                return null;
            }

            ReportData reportData = new ReportData();

            Model.Event? eventObj = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<TopTimesList> topTimesLists = new List<TopTimesList>();

            // Only roundLID narrows the rows; race ID stays null, so every race in the round is
            // included.
            foreach (TopTimes topTimes in EventHelper.GenerateTopTimes(eventLID, null, null, roundLID, null, raceClassLIDFilter, topRaceEntryTimesSortType, isDriverCountryFlagsAndAbbreviations))
            {
                TopTimesList raceEntryTopTimesList = new TopTimesList();
                raceEntryTopTimesList.Position = topTimes.Position;
                raceEntryTopTimesList.DriverLID = topTimes.DriverLID;
                raceEntryTopTimesList.DriverName = topTimes.DriverName;
                raceEntryTopTimesList.CarNumber = topTimes.Number;
                raceEntryTopTimesList.CarNumberImage = ImageHelper.CarNumberImageForReport(topTimes.Number, topTimes.PrimaryColor, topTimes.SecondaryColor);
                raceEntryTopTimesList.RaceClassLID = topTimes.RaceClassLID;
                raceEntryTopTimesList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(topTimes.RaceClassColor);
                raceEntryTopTimesList.RaceClassName = topTimes.RaceClassName;
                raceEntryTopTimesList.RoundDisplay = topTimes.RoundDisplay;
                raceEntryTopTimesList.SortIsDisqualified = topTimes.SortIsDisqualified;
                raceEntryTopTimesList.Result = topTimes.Result;
                raceEntryTopTimesList.HoleShot = topTimes.HoleShot;
                raceEntryTopTimesList.SortHoleShot = topTimes.SortHoleShot;
                raceEntryTopTimesList.SortLaps = topTimes.SortLaps;
                raceEntryTopTimesList.SortTime = topTimes.SortTime;
                raceEntryTopTimesList.FastestLap = topTimes.FastestLap;
                raceEntryTopTimesList.SortFastestLap = topTimes.SortFastestLap;
                raceEntryTopTimesList.SecondFastestLap = topTimes.SecondFastestLap;
                raceEntryTopTimesList.SortSecondFastestLap = topTimes.SortSecondFastestLap;
                raceEntryTopTimesList.ThirdFastestLap = topTimes.ThirdFastestLap;
                raceEntryTopTimesList.SortThirdFastestLap = topTimes.SortThirdFastestLap;
                raceEntryTopTimesList.Top2Consecutive = topTimes.Top2Consecutive;
                raceEntryTopTimesList.SortTop2Consecutive = topTimes.SortTop2Consecutive;
                raceEntryTopTimesList.Top3Consecutive = topTimes.Top3Consecutive;
                raceEntryTopTimesList.SortTop3Consecutive = topTimes.SortTop3Consecutive;
                raceEntryTopTimesList.AverageLap = topTimes.AverageLap;
                raceEntryTopTimesList.SortAverageLap = topTimes.SortAverageLap;
                raceEntryTopTimesList.Top5Average = topTimes.Top5Average;
                raceEntryTopTimesList.SortTop5Average = topTimes.SortTop5Average;
                topTimesLists.Add(raceEntryTopTimesList);
            }

            Model.RaceClass? raceClass = null;
            if (raceClassLIDFilter.HasValue)
            {
                raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLIDFilter.Value);
                if (raceClass == null)
                {
                    return null;
                }
            }

            reportData.ReportFileName = "TopTimesReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("TopTimesListDataSet", topTimesLists);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            reportData.Parameters.Add("RaceClassDisplay", (raceClass == null ? "All" : raceClass.Name));
            // The title is the round's display text, built from its type and order number, in
            // place of a round-type name.
            reportData.Parameters.Add("TitleFilter", DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber));
            reportData.Parameters.Add("SortType", $"Sorted by {DisplayHelper.TopRaceEntryTimesSortTypeDisplay(topRaceEntryTimesSortType)}");
            reportData.Parameters.Add("IsPermanentCarNumberVisible", eventObj.IsUsingPermanentCarNumbers.ToString());
            PopulateGlobalParameters(reportData, eventObj);
            // The export name reuses the same round display text used for the title.
            reportData.ExportFileName = $"RoundTopTimes-Round{DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber)}";

            return reportData;
        }

        /// <summary>
        /// Covers one race inside a round, passing both roundLID and raceLID to GenerateTopTimes.
        /// Both are looked up up front: the round labels the title and export name, and the race
        /// adds its order number to the title.
        /// </summary>
        public static ReportData? GetRaceTopTimesReportData(long eventLID, long roundLID, long raceLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType, bool isDriverCountryFlagsAndAbbreviations)
        {
            // The round is checked before the race; either lookup failing returns null before any
            // rows are built.
            Model.Round? round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (round == null)
            {
                return null;
            }

            TorteRex.ScoringEngine.Model.Race? race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
            if (race == null)
            {
                return null;
            }

            ReportData reportData = new ReportData();

            Model.Event? eventObj = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<TopTimesList> topTimesLists = new List<TopTimesList>();

            // Passing both IDs limits the rows to entries of this one race.
            foreach (TopTimes topTimes in EventHelper.GenerateTopTimes(eventLID, null, null, roundLID, raceLID, raceClassLIDFilter, topRaceEntryTimesSortType, isDriverCountryFlagsAndAbbreviations))
            {
                TopTimesList raceEntryTopTimesList = new TopTimesList();
                raceEntryTopTimesList.Position = topTimes.Position;
                raceEntryTopTimesList.DriverLID = topTimes.DriverLID;
                raceEntryTopTimesList.DriverName = topTimes.DriverName;
                raceEntryTopTimesList.CarNumber = topTimes.Number;
                raceEntryTopTimesList.CarNumberImage = ImageHelper.CarNumberImageForReport(topTimes.Number, topTimes.PrimaryColor, topTimes.SecondaryColor);
                raceEntryTopTimesList.RaceClassLID = topTimes.RaceClassLID;
                raceEntryTopTimesList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(topTimes.RaceClassColor);
                raceEntryTopTimesList.RaceClassName = topTimes.RaceClassName;
                raceEntryTopTimesList.RoundDisplay = topTimes.RoundDisplay;
                raceEntryTopTimesList.SortIsDisqualified = topTimes.SortIsDisqualified;
                raceEntryTopTimesList.Result = topTimes.Result;
                raceEntryTopTimesList.HoleShot = topTimes.HoleShot;
                raceEntryTopTimesList.SortHoleShot = topTimes.SortHoleShot;
                raceEntryTopTimesList.SortLaps = topTimes.SortLaps;
                raceEntryTopTimesList.SortTime = topTimes.SortTime;
                raceEntryTopTimesList.FastestLap = topTimes.FastestLap;
                raceEntryTopTimesList.SortFastestLap = topTimes.SortFastestLap;
                raceEntryTopTimesList.SecondFastestLap = topTimes.SecondFastestLap;
                raceEntryTopTimesList.SortSecondFastestLap = topTimes.SortSecondFastestLap;
                raceEntryTopTimesList.ThirdFastestLap = topTimes.ThirdFastestLap;
                raceEntryTopTimesList.SortThirdFastestLap = topTimes.SortThirdFastestLap;
                raceEntryTopTimesList.Top2Consecutive = topTimes.Top2Consecutive;
                raceEntryTopTimesList.SortTop2Consecutive = topTimes.SortTop2Consecutive;
                raceEntryTopTimesList.Top3Consecutive = topTimes.Top3Consecutive;
                raceEntryTopTimesList.SortTop3Consecutive = topTimes.SortTop3Consecutive;
                raceEntryTopTimesList.AverageLap = topTimes.AverageLap;
                raceEntryTopTimesList.SortAverageLap = topTimes.SortAverageLap;
                raceEntryTopTimesList.Top5Average = topTimes.Top5Average;
                raceEntryTopTimesList.SortTop5Average = topTimes.SortTop5Average;
                topTimesLists.Add(raceEntryTopTimesList);
            }

            // The class filter is resolved here just as in the other two methods, with the same
            // null result for an unknown class.
            Model.RaceClass? raceClass = null;
            if (raceClassLIDFilter.HasValue)
            {
                raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLIDFilter.Value);
                if (raceClass == null)
                {
                    return null;
                }
            }

            reportData.ReportFileName = "TopTimesReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("TopTimesListDataSet", topTimesLists);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            reportData.Parameters.Add("RaceClassDisplay", (raceClass == null ? "All" : raceClass.Name));
            // The race's order number is appended after the round text, so a race with OrderNumber
            // 3 gets the round display followed by " R3".
            reportData.Parameters.Add("TitleFilter", $"{DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber)} R{race.OrderNumber}");
            reportData.Parameters.Add("SortType", $"Sorted by {DisplayHelper.TopRaceEntryTimesSortTypeDisplay(topRaceEntryTimesSortType)}");
            reportData.Parameters.Add("IsPermanentCarNumberVisible", eventObj.IsUsingPermanentCarNumbers.ToString());
            PopulateGlobalParameters(reportData, eventObj);
            // The export name contains only the round display, not the race number, so it is the
            // same as the name GetRoundTopTimesReportData gives for that round.
            reportData.ExportFileName = $"RoundTopTimes-Round{DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber)}";

            return reportData;
        }
    }
}
