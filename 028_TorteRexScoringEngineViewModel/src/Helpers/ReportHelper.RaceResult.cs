using TorteRex.ScoringEngine.Model;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.TimingEngine.Enums;

using Round = TorteRex.ScoringEngine.Model.Round;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Helper class for Report Creation.
    /// </summary>
    public static partial class ReportHelper
    {
        /// <summary>
        /// Gets the race result report data.
        /// </summary>
        /// <param name="raceLID">The race identifier.</param>
        /// <param name="isRaceResultSplitPerClass">if set to <c>true</c> [is race result split per class].</param>
        /// <param name="raceResultColumn1StatisticType">Type of the race result column1 statistic.</param>
        /// <param name="raceResultColumn2StatisticType">Type of the race result column2 statistic.</param>
        /// <param name="raceResultColumn3StatisticType">Type of the race result column3 statistic.</param>
        /// <param name="raceResultColumn4StatisticType">Type of the race result column4 statistic.</param>
        /// <param name="isDriverCountryFlagsAndAbbreviations">if set to <c>true</c> [is driver country flags and abbreviations].</param>
        /// <param name="isPaceAfterEachLapInRaceResults">if set to <c>true</c> [is pace after each lap in race results].</param>
        /// <param name="isTQListInRaceResults">if set to <c>true</c> [is tq list in race results].</param>
        /// <param name="isLapsInRaceResults">if set to <c>true</c> [is laps in race results].</param>
        /// <param name="isSectorsInRaceResults">if set to <c>true</c> [is sectors in race results].</param>
        /// <param name="tqListInRaceResultsCount">The tq list in race results count.</param>
        /// <param name="isTQIndicatorVisible">if set to <c>true</c> [is tq indicator visible].</param>
        /// <param name="isHSIndicatorVisible">if set to <c>true</c> [is hs indicator visible].</param>
        /// <returns></returns>
        public static ReportData GetRaceResultReportData(long raceLID, bool isRaceResultSplitPerClass, StatisticType raceResultColumn1StatisticType, StatisticType raceResultColumn2StatisticType, StatisticType raceResultColumn3StatisticType, StatisticType raceResultColumn4StatisticType, bool isDriverCountryFlagsAndAbbreviations, bool isPaceAfterEachLapInRaceResults, bool isTQListInRaceResults, bool isLapsInRaceResults, bool isSectorsInRaceResults, long tqListInRaceResultsCount, bool isTQIndicatorVisible, bool isHSIndicatorVisible)
        {
            ReportData reportData = new();

            Race race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
            RaceClass raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(race.RaceClassLID);
            Round round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            // Reuse the round results report narrowed to this race by passing race.LID, with the
            // summary generate type and ordering by number fixed instead of taken from the caller.
            reportData = GetRoundResultReportData(ScoringEngineGlobal.DataManager.GetEvent(round.EventLID).LID, round.LID, race.LID, isRaceResultSplitPerClass, raceResultColumn1StatisticType, raceResultColumn2StatisticType, raceResultColumn3StatisticType, raceResultColumn4StatisticType, MainRoundResultGenerateType.Summary, RoundResultOrderType.Number, isDriverCountryFlagsAndAbbreviations, isPaceAfterEachLapInRaceResults, isTQListInRaceResults, isLapsInRaceResults, isSectorsInRaceResults, tqListInRaceResultsCount, isTQIndicatorVisible, isHSIndicatorVisible);
            // A null from the round report is passed straight back, so callers must handle a null
            // result.
            if (reportData == null)
            { return reportData; }

            // Drop the title set by the round report before adding this one, so only one Title
            // entry remains.
            reportData.Parameters.Remove("Title");
            reportData.Parameters.Add("Title", DisplayHelper.RoundResultTitle(ScoringEngineGlobal.SoftwareEdition, round));
            // File name pattern is round display, "Race" plus order number (e.g. order 3 gives
            // "-Race3-"), then race name and race details. Only a null race name falls back to the
            // class name; an empty name does not.
            reportData.ExportFileName = $@"{DisplayHelper.RoundLetterTypeOrderNumberDisplay(round)}-Race{race.OrderNumber.ToString()}-{FileHelper.MakeStringValidForFileName(race.Name ?? raceClass.Name)}-{FileHelper.MakeStringValidForFileName(DisplayHelper.RaceInformationDisplay(race, true))}";

            return reportData;
        }
    }
}
