/*
 * Builds the report data used to print score sheets for an event: either a single blank sheet, or
 * one row per active race, optionally narrowed to one round and then to one race. For each race it
 * looks up the round, race class, class setting and main settings from lists fetched up front.
 * From these it derives the heat or main number and the lap figure, and fills twelve driver slots
 * through a per-slot lookup. One row list feeds both the main report and its subreport, and the
 * global parameters come from the event fetched at the start.
 */
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// Returns null instead of a report when the filters leave no race, so callers must check
        /// for null before rendering.
        /// </summary>
        public static ReportData GetEventScoreSheetReportData(long eventLID, long? roundLID, long? raceLID, bool printBlank)
        {
            ReportData reportData = new ReportData();
            // The event is fetched before the branch, so blank and filled reports both pass it to
            // PopulateGlobalParameters; its type allows null.
            Event? eventData = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<ScoreSheetRaceList> scoreSheetRaceList = new List<ScoreSheetRaceList>();
            // A blank sheet makes no data lookups and ignores roundLID and raceLID; the single row
            // has RaceLID 0 and every text field empty.
            if (printBlank)
            {
                ScoreSheetRaceList blankScoreSheet = new ScoreSheetRaceList
                {
                    RaceLID = 0,
                    HeatNumber = string.Empty,
                    MainNumber = string.Empty,
                    RaceClassName = string.Empty,
                    Laps = string.Empty,
                    Driver1Name = string.Empty,
                    Driver2Name = string.Empty,
                    Driver3Name = string.Empty,
                    Driver4Name = string.Empty,
                    Driver5Name = string.Empty,
                    Driver6Name = string.Empty,
                    Driver7Name = string.Empty,
                    Driver8Name = string.Empty,
                    Driver9Name = string.Empty,
                    Driver10Name = string.Empty,
                    Driver11Name = string.Empty,
                    Driver12Name = string.Empty
                };
                scoreSheetRaceList.Add(blankScoreSheet);
            }
            else
            {
                List<Round> roundData = ScoringEngineGlobal.DataManager.GetRoundsByEventLIDList(new List<long>() { eventLID });
                // Rounds are sorted by OrderNumber before the ID filter, so the round LID list
                // passed on the next fetch is in round order.
                roundData = roundData.OrderBy(x => x.OrderNumber).ToList();
                if (roundLID.HasValue)
                {
                    // A roundLID that matches none of the event's rounds empties the list, which
                    // leaves no races and so returns null below.
                    roundData = roundData.Where(x => x.LID == roundLID.Value).ToList();
                }
                List<Race> raceData = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(roundData.Select(x => x.LID).ToList());
                if (raceLID.HasValue)
                {
                    // The race filter runs after the round filter, so a raceLID outside the chosen
                    // round also ends with an empty list.
                    raceData = raceData.Where(x => x.LID == raceLID.Value).ToList();
                }
                if (raceData.Count == 0)
                {
                    return null;
                }
                // Settings, classes, entries, registrations and drivers are each fetched once for
                // all selected races, then narrowed per race inside the loop.
                List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
                List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);

                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(eventLID);

                // The lookups chain in order: race LIDs give the entries, entry registration LIDs
                // give the registrations, and registration LIDs give the drivers.
                List<RaceEntry> raceEntry = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceData.Select(x => x.LID).ToList());
                List<EventRegistration> eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntry.Select(x => x.EventRegistrationLID).ToList());
                List<Driver> driverData = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistration.Select(x => x.LID).ToList());
                foreach (Race race in raceData)
                {
                    // FirstOrDefault results are used below without null checks, so every race
                    // needs a matching round, race class and class setting in the fetched lists.
                    Round currentRound = roundData.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                    RaceClass currentRaceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                    EventRaceClassSetting eventRaceClassSettingForRaceClass = eventRaceClassSettings.Where(x => x.RaceClassLID == currentRaceClass.LID).FirstOrDefault();
                    // All main settings of this class's setting are kept here, and the MAIN case
                    // then picks one of them by letter or ladder fraction.
                    List<EventRaceClassMainSetting> eventRaceClassMainSettingForRaceClass = eventRaceClassMainSettings.Where(x => x.EventRaceClassSettingLID == eventRaceClassSettingForRaceClass.LID).ToList();
                    List<RaceEntry> raceEntryForRace = raceEntry.Where(x => x.RaceLID == race.LID).ToList();
                    bool timed = false;
                    long laps = 0;
                    // Each round type reads its own length type and lap count from the class
                    // setting. Round types not listed leave timed false and laps 0, so their
                    // sheets show a lap figure of 0.
                    switch (currentRound.Type)
                    {
                        case RoundType.PRACTICE:
                            timed = eventRaceClassSettingForRaceClass.PracticeLengthType == LengthType.TIMED;
                            laps = eventRaceClassSettingForRaceClass.PracticeLengthLaps;
                            break;
                        case RoundType.SEEDING:
                            timed = eventRaceClassSettingForRaceClass.SeedingLengthType == LengthType.TIMED;
                            laps = eventRaceClassSettingForRaceClass.SeedingLengthLaps;
                            break;
                        case RoundType.QUALIFYING:
                            timed = eventRaceClassSettingForRaceClass.QualifyingLengthType == LengthType.TIMED;
                            laps = eventRaceClassSettingForRaceClass.QualifyingLengthLaps;
                            break;
                        case RoundType.LASTCHANCEQUALIFIER:
                            timed = eventRaceClassSettingForRaceClass.LastChanceQualifierLengthType == LengthType.TIMED;
                            laps = eventRaceClassSettingForRaceClass.LastChanceQualifierLengthLaps;
                            break;
                        case RoundType.SUPERPOLE:
                            timed = eventRaceClassSettingForRaceClass.SuperPoleLengthType == LengthType.TIMED;
                            laps = eventRaceClassSettingForRaceClass.SuperPoleLengthLaps;
                            break;
                        case RoundType.MAIN:
                            timed = eventRaceClassSettingForRaceClass.MainLengthType == LengthType.TIMED;
                            EventRaceClassMainSetting? eventRaceClassMainSetting = null;
                            // A main letter takes precedence over a ladder fraction, and the
                            // fraction is tried only when the letter is null.
                            if (race.MainLetter != null)
                            {
                                eventRaceClassMainSetting = eventRaceClassMainSettingForRaceClass.Where(x => x.Letter == race.MainLetter).FirstOrDefault();
                            }
                            else if (race.MainLadderFraction.HasValue)
                            {
                                eventRaceClassMainSetting = eventRaceClassMainSettingForRaceClass.Where(x => x.LadderFraction == race.MainLadderFraction).FirstOrDefault();
                            }
                            // If a race has letter B and a main setting for B has MainLengthLaps
                            // 20, the laps are 20. With no match, or with neither letter nor
                            // fraction set, the class's MainDefaultMainLengthLaps is used.
                            if (eventRaceClassMainSetting != null)
                            {
                                laps = eventRaceClassMainSetting.MainLengthLaps;
                            }
                            else
                            {
                                laps = eventRaceClassSettingForRaceClass.MainDefaultMainLengthLaps;
                            }
                            break;
                    }
                    // The order number goes to only one of the two number columns: a MAIN race
                    // with OrderNumber 3 shows MainNumber "3" and an empty HeatNumber, while a
                    // qualifying race with OrderNumber 3 shows HeatNumber "3". Timed races leave
                    // Laps empty. Driver slots 1 to 12 are each filled by a separate call over
                    // this race's entries.
                    ScoreSheetRaceList scoreSheet = new ScoreSheetRaceList
                    {
                        RaceLID = race.LID,
                        HeatNumber = currentRound.Type == RoundType.MAIN ? string.Empty : race.OrderNumber.ToString(),
                        MainNumber = currentRound.Type == RoundType.MAIN ? race.OrderNumber.ToString() : string.Empty,
                        RaceClassName = currentRaceClass.Name,
                        Laps = timed ? string.Empty : laps.ToString(),
                        Driver1Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 1),
                        Driver2Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 2),
                        Driver3Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 3),
                        Driver4Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 4),
                        Driver5Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 5),
                        Driver6Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 6),
                        Driver7Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 7),
                        Driver8Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 8),
                        Driver9Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 9),
                        Driver10Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 10),
                        Driver11Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 11),
                        Driver12Name = GetDriverInOrderNumberForScoreSheet(driverData, eventRegistration, raceEntryForRace, 12),
                    };
                    // Rows are added in raceData order, so the sheets follow the order in which
                    // the races were fetched.
                    scoreSheetRaceList.Add(scoreSheet);
                }
            }

            // These layout settings are the same for blank and filled reports.
            reportData.ReportFileName = "ScoreSheetsReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The same list instance is registered under the same dataset name for both the report
            // and the subreport.
            reportData.ReportDataSources.Add("ScoreSheetRaceListDataSet", scoreSheetRaceList);
            reportData.SubreportName = "ScoreSheetReport";
            reportData.SubreportFileName = "ScoreSheetReport.rdlc";
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.SubreportDataSources.Add("ScoreSheetRaceListDataSet", scoreSheetRaceList);
            reportData.Parameters = new Dictionary<string, string>();
            // This runs after Parameters is set to a new dictionary, so nothing it writes there is
            // replaced afterwards.
            PopulateGlobalParameters(reportData, eventData);
            // For event 42 the export name is "ScoreSheet-Event42"; the round and race filters and
            // printBlank do not change it.
            reportData.ExportFileName = string.Format("ScoreSheet-Event{0}", eventLID);
            return reportData;
        }
    }
}
