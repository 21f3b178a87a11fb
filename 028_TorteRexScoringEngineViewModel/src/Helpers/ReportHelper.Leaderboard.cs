/*
 * Builds the data for a landscape RDLC leaderboard report covering one event's rounds of a single
 * round type. It loads the event, its classes, rounds and manufacturer lists, then computes every
 * driver's standings in one call to SeedingHelper. It puts the classes in the event's
 * class-setting order and walks each class's drivers by sort position. For every round result it
 * emits one flat row, repeating the driver fields beside that round's formatted result. The rows
 * become the report's single dataset, and the report's title, settings line and export name are
 * set as parameters.
 */
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        #region Race

        /// <summary>
        /// Returns a ReportData with one LeaderboardRaceResultList row per driver per round result.
        /// bestNumberOfRoundsCount and orderNumberMax are passed to the seeding calculation and
        /// also appear in the settings line. raceClassLIDFilter narrows the report to one class.
        /// isDriverCountryFlagsAndAbbreviations chooses which driver-name property each row shows.
        /// </summary>
        public static ReportData GetLeaderboardReportData(long eventLID,
            long? raceClassLIDFilter,
            long bestNumberOfRoundsCount,
            long? orderNumberMax,
            RoundType roundType,
            bool isDriverCountryFlagsAndAbbreviations)
        {
            //Setup
            var result = new ReportData();

            // This event supplies the MainSeedingType that picks each row's result format, along
            // with the tie-breaker rule, the permanent-car-number flag, the global parameters and
            // the export file name.
            Event eventForEventLID = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // Used only when the seeding type is QualifyingPoints, where the first rule whose
            // RoundType equals the requested round type decides how a round result is shown.
            List<EventRoundTypePointRule> eventRoundTypePointRules = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(eventLID);
            
            List<long> raceClassLIDsInEventLIDs = ScoringEngineGlobal.DataManager.GetRaceClassLIDsInEventLIDsInOrder(eventLID);

            // A filter replaces the event's class list with just that one LID rather than
            // intersecting with it, so the seeding, class lookup and rows all cover that class
            // alone.
            if (raceClassLIDFilter != null)
            {
                raceClassLIDsInEventLIDs = new List<long> { raceClassLIDFilter.Value };
            }
            
            List<LeaderboardRaceResultList> reportList = new List<LeaderboardRaceResultList>();

            // Only active rounds of the requested type are counted here, and that count is the "of
            // N" total in the settings line unless orderNumberMax overrides it.
            List<Round> roundsInEventLidOrderAscByNumber = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, roundType); ;

            List<long> roundLIDsInEventLidOrderAscByNumber = roundsInEventLidOrderAscByNumber.Select(x => x.LID).ToList();

            List<Race> racesInEventLidOrderAscByNumber = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(roundLIDsInEventLidOrderAscByNumber);

            // Both manufacturer lists are loaded once up front so that each row's logo lookup is
            // an in-memory search by ID.
            List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            List<GlobalChassisManufacturer> globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            
            // Turned into text here so it can go at the end of the ReportSettings parameter.
            string tieBreakerRuleDisplay = DisplayHelper.MainSeedingTieBreakerRuleDisplay(eventForEventLID.MainSeedingTieBreakerRule);

            // One call computes the standings for every requested class, each class grouped on its
            // own. The result holds each driver's registration, SortPosition, per-round results,
            // overall results and tie-breaker text, and it is filtered per class in the loop
            // below.
            var eventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, Enums.ClassRaceCreationType.OnlyByClass, Enums.ClassRaceCreationGroupingType.BySingleClass, raceClassLIDsInEventLIDs, (MainSeedingType?)null, false, bestNumberOfRoundsCount, orderNumberMax, roundType, null);
            
            

            // These class records come back in no assured order. The loop that follows reorders
            // them to match the event's class settings.
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDsInEventLIDs);
            List<RaceClass> raceClassesSorted = new List<RaceClass>();

            // The settings are ordered by order number, and that order sets the order of the class
            // blocks in the report.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            
            // A class without a matching setting is never added, so it is dropped from the report
            // even if it was requested. A setting whose class was not requested finds nothing and
            // is skipped.
            foreach (EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
            {
                // If several classes shared an LID, only the first one would be taken.
                RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault();
                if (raceClass != null)
                {
                    raceClassesSorted.Add(raceClass);
                }
            }
            
            // Each class in this list came from a setting with a matching RaceClassLID, so the
            // lookup below always finds a setting. The practice, seeding and qualifying branches
            // rely on that when they read it without a null check.
            foreach (RaceClass raceClass in raceClassesSorted)
            {
                EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();

                // Rows are built in SortPosition order, so the driver groups appear in standings
                // order within each class.
                List<EventSeedingViewModel> eventSeedingViewModelsForRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClass.LID).ToList().OrderBy(x => x.SortPosition).ToList();

                foreach (var eventSeedingViewModelForRaceClass in eventSeedingViewModelsForRaceClass)
                {
                    // A driver with no round results adds no rows and so does not appear on the
                    // leaderboard.
                    if (eventSeedingViewModelForRaceClass.EventMainSeedingRoundResultViewModels is not null)
                    {
                        // Everything from here to the Add is rebuilt for every round of the same
                        // driver, so the driver-level fields repeat on each of that driver's rows.
                        foreach (var eventMainSeedingRoundResultViewModel in eventSeedingViewModelForRaceClass.EventMainSeedingRoundResultViewModels)
                        {
                            // A blank permanent number is shown through DisplayHelper's N/A
                            // display, and that same text is drawn into the car number image.
                            string carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventSeedingViewModelForRaceClass.PermanentNumber);
                            // Default colors for the car number image: black is used unless the
                            // driver has a non-blank primary color.
                            string primaryColor = "#000000";
                            if (!string.IsNullOrWhiteSpace(eventSeedingViewModelForRaceClass.PrimaryColor))
                            {
                                primaryColor = eventSeedingViewModelForRaceClass.PrimaryColor;
                            }
                            // White is used unless the driver has a non-blank secondary color.
                            string secondaryColor = "#FFFFFF";
                            if (!string.IsNullOrWhiteSpace(eventSeedingViewModelForRaceClass.SecondaryColor))
                            {
                                secondaryColor = eventSeedingViewModelForRaceClass.SecondaryColor;
                            }

                            var reportResult = new LeaderboardRaceResultList();
                            reportResult.RaceClassLID = eventSeedingViewModelForRaceClass.EventRegistration.RaceClassLID;
                            // The class color and name come from the class record, not the driver,
                            // so they are the same on every row in the class block.
                            reportResult.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color);
                            reportResult.RaceClassName = raceClass.Name;

                            reportResult.EventRegistrationLID = eventSeedingViewModelForRaceClass.EventRegistration.LID;

                            // Every row of a driver carries the same position, which is the
                            // driver's overall SortPosition and not a per-round placing.
                            reportResult.Position = eventSeedingViewModelForRaceClass.SortPosition;

                            // Chooses between the name with country and the plain name for every
                            // row in the report.
                            if (isDriverCountryFlagsAndAbbreviations)
                            {
                                reportResult.DriverName = eventSeedingViewModelForRaceClass.DriverNameWithCountry;
                            }
                            else
                            {
                                reportResult.DriverName = eventSeedingViewModelForRaceClass.DriverName;
                            }

                            reportResult.CarNumber = carNumber;
                            reportResult.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumber, primaryColor, secondaryColor);

                            // An ID with no match yields null. Both lookups and the software
                            // edition go to the logo helper, which picks the image.
                            GlobalManufacturer? globalManufacturer = globalManufacturers.Where(x => x.ID == eventSeedingViewModelForRaceClass.GlobalManufacturerID).FirstOrDefault();
                            GlobalChassisManufacturer? globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventSeedingViewModelForRaceClass.GlobalChassisManufacturerID).FirstOrDefault();
                            reportResult.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, globalManufacturer, globalChassisManufacturer);
                            
                            // This round's order number within its type tells the report which
                            // round column the row's result belongs to.
                            reportResult.RoundTypeOrderNumber = eventMainSeedingRoundResultViewModel.Round.TypeOrderNumber;

                            // A round that is not disqualified and has zero laps and zero time is
                            // treated as not run. Its points still show, so 7 points gives "[7]
                            // N/A", and the seeding-type formatting is skipped.
                            if (!eventMainSeedingRoundResultViewModel.IsDisqualified &&
                                eventMainSeedingRoundResultViewModel.CompletedLaps == 0 &&
                                eventMainSeedingRoundResultViewModel.CompletedTime == 0)
                            {
                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] N/A";
                            }
                            else
                            {
                                // Seeding types without a case here leave RoundResult unset.
                                // Several of the cases ignore the zero-lap check above and instead
                                // format a stored lap value with three decimals and "N/A" as the
                                // fallback.
                                switch (eventForEventLID.MainSeedingType)
                                {
                                    case MainSeedingType.BestRound:
                                        // Best-round seeding shows the laps-and-time text, and
                                        // RaceResult also receives the DQ, DNS, false-start and
                                        // DNF flags.
                                        reportResult.RoundResult = DisplayHelper.RaceResult(eventMainSeedingRoundResultViewModel.IsDisqualified, eventMainSeedingRoundResultViewModel.CompletedLaps, eventMainSeedingRoundResultViewModel.CompletedTime, eventMainSeedingRoundResultViewModel.IsDidNotStart, eventMainSeedingRoundResultViewModel.IsFalseStart, eventMainSeedingRoundResultViewModel.IsDidNotFinish);
                                        break;
                                    case MainSeedingType.Best2Consecutive:
                                        reportResult.RoundResult = DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top2Consecutive, 3, "N/A");
                                        break;
                                    case MainSeedingType.Best3Consecutive:
                                        reportResult.RoundResult = DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top3Consecutive, 3, "N/A");
                                        break;
                                    case MainSeedingType.Best5Consecutive:
                                        reportResult.RoundResult = DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top5Average, 3, "N/A");
                                        break;
                                    case MainSeedingType.FastestLap:
                                        reportResult.RoundResult = DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.FastestLap, 3, "N/A");
                                        break;
                                    case MainSeedingType.QualifyingPoints:
                                        // When no rule matches, or its sorting type is not one of
                                        // the five below, the inner switch assigns nothing and
                                        // RoundResult stays unset.
                                        var eventRoundTypePointRuleForRoundType = eventRoundTypePointRules.Where(x => x.RoundType == roundType).FirstOrDefault();
                                        switch (eventRoundTypePointRuleForRoundType?.QualPointsSortingType)
                                        {
                                            case TorteRex.TimingEngine.Enums.SortingType.FastestLap:
                                                // Points-based formats put the points in square
                                                // brackets first. For single-value sorts a
                                                // disqualification replaces the value with "DQ", so
                                                // 10 points and a fastest lap of 12.3456 would read
                                                // like "[10] 12.346" if ToSecondsString rounds.
                                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.FastestLap, 3))}";
                                                break;
                                            case TorteRex.TimingEngine.Enums.SortingType.LapsAndTime:
                                                // In the LapsAndTime case the DQ flag goes to
                                                // RaceResult instead of being replaced here, so that
                                                // helper decides how a disqualified round reads.
                                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {DisplayHelper.RaceResult(eventMainSeedingRoundResultViewModel.IsDisqualified, eventMainSeedingRoundResultViewModel.CompletedLaps, eventMainSeedingRoundResultViewModel.CompletedTime, eventMainSeedingRoundResultViewModel.IsDidNotStart, eventMainSeedingRoundResultViewModel.IsFalseStart, eventMainSeedingRoundResultViewModel.IsDidNotFinish)}";
                                                break;
                                            case TorteRex.TimingEngine.Enums.SortingType.Best2Consecutive:
                                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top2Consecutive, 3))}";
                                                break;
                                            case TorteRex.TimingEngine.Enums.SortingType.Best3Consecutive:
                                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top3Consecutive, 3))}";
                                                break;
                                            case TorteRex.TimingEngine.Enums.SortingType.Top5Average:
                                                reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top5Average, 3))}";
                                                break;
                                        }
                                        break;
                                    // In this mode the format comes from the per-class setting for
                                    // the report's round type, not from an event-wide point rule.
                                    case MainSeedingType.PracticeResultsToEmphasizeQualifyingPoints:
                                        switch (roundType)
                                        {
                                            case RoundType.Practice:
                                                // When the class uses finish sorting for practice,
                                                // the finish sorting type is used. Otherwise the
                                                // ordinary practice sorting type decides the format.
                                                var practiceSortingType = eventRaceClassSetting.IsPracticeUsingFinishSorting ? eventRaceClassSetting.PracticeFinishSortingType : eventRaceClassSetting.PracticeSortingType;
                                                switch (practiceSortingType)
                                                {
                                                    case TorteRex.TimingEngine.Enums.SortingType.FastestLap:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.FastestLap, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.LapsAndTime:
                                                    // Location and SecondFastestLap have no value of
                                                    // their own in this display and fall through to the
                                                    // laps-and-time text.
                                                    case TorteRex.TimingEngine.Enums.SortingType.Location:
                                                    case TorteRex.TimingEngine.Enums.SortingType.SecondFastestLap:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {DisplayHelper.RaceResult(eventMainSeedingRoundResultViewModel.IsDisqualified, eventMainSeedingRoundResultViewModel.CompletedLaps, eventMainSeedingRoundResultViewModel.CompletedTime, eventMainSeedingRoundResultViewModel.IsDidNotStart, eventMainSeedingRoundResultViewModel.IsFalseStart, eventMainSeedingRoundResultViewModel.IsDidNotFinish)}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Best2Consecutive:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top2Consecutive, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Best3Consecutive:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top3Consecutive, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Top5Average:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top5Average, 3))}";
                                                        break;
                                                    // Any other sorting type leaves RoundResult unset.
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case RoundType.Seeding:
                                                // Seeding rounds follow the same rule as practice,
                                                // choosing between the finish sorting type and the
                                                // seeding sorting type of the class.
                                                var seedingSortingType = eventRaceClassSetting.IsSeedingUsingFinishSorting ? eventRaceClassSetting.SeedingFinishSortingType : eventRaceClassSetting.SeedingSortingType;
                                                switch (seedingSortingType)
                                                {
                                                    case TorteRex.TimingEngine.Enums.SortingType.FastestLap:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.FastestLap, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.LapsAndTime:
                                                    case TorteRex.TimingEngine.Enums.SortingType.Location:
                                                    case TorteRex.TimingEngine.Enums.SortingType.SecondFastestLap:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {DisplayHelper.RaceResult(eventMainSeedingRoundResultViewModel.IsDisqualified, eventMainSeedingRoundResultViewModel.CompletedLaps, eventMainSeedingRoundResultViewModel.CompletedTime, eventMainSeedingRoundResultViewModel.IsDidNotStart, eventMainSeedingRoundResultViewModel.IsFalseStart, eventMainSeedingRoundResultViewModel.IsDidNotFinish)}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Best2Consecutive:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top2Consecutive, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Best3Consecutive:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top3Consecutive, 3))}";
                                                        break;
                                                    case TorteRex.TimingEngine.Enums.SortingType.Top5Average:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {(eventMainSeedingRoundResultViewModel.IsDisqualified ? "DQ" : DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.Top5Average, 3))}";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            
                                            case RoundType.Qualifying:
                                                // The sorting type is worked out but never changes
                                                // the outcome, because LapsAndTime and default share
                                                // one branch. Qualifying rounds therefore always
                                                // show points with laps and time.
                                                var qualifyingSortingType = eventRaceClassSetting.IsQualifyingUsingFinishSorting ? eventRaceClassSetting.QualifyingFinishSortingType : eventRaceClassSetting.QualifyingSortingType;
                                                switch (qualifyingSortingType)
                                                {
                                                    case TorteRex.TimingEngine.Enums.SortingType.LapsAndTime:
                                                    default:
                                                        reportResult.RoundResult = $"[{eventMainSeedingRoundResultViewModel.Points}] {DisplayHelper.RaceResult(eventMainSeedingRoundResultViewModel.IsDisqualified, eventMainSeedingRoundResultViewModel.CompletedLaps, eventMainSeedingRoundResultViewModel.CompletedTime, eventMainSeedingRoundResultViewModel.IsDidNotStart, eventMainSeedingRoundResultViewModel.IsFalseStart, eventMainSeedingRoundResultViewModel.IsDidNotFinish)}";
                                                        break;
                                                }
                                                break;
                                            // Any other round type gets no result text in this
                                            // mode.
                                            default:
                                                break;
                                        }
                                        break;
                                    case MainSeedingType.QualifyingTimeOfDay:
                                        // Time-of-day seeding shows no per-round result.
                                        reportResult.RoundResult = null;
                                        break;

                                    case MainSeedingType.PracticeTime:
                                        // The three practice-based seeding types all show the
                                        // driver's PriorPosition, the same on every round row, or
                                        // null when the driver has none.
                                        reportResult.RoundResult = eventSeedingViewModelForRaceClass.PriorPosition?.ToString();
                                        break;
                                    case MainSeedingType.PracticeLap:
                                        reportResult.RoundResult = eventSeedingViewModelForRaceClass.PriorPosition?.ToString();
                                        break;
                                    
                                    case MainSeedingType.PracticeLastLap:
                                        reportResult.RoundResult = eventSeedingViewModelForRaceClass.PriorPosition?.ToString();
                                        break;
                                    
                                    case MainSeedingType.RegistrationSubmitTime:
                                        // The driver's online registration time is formatted with
                                        // the application-wide date-time format, and a driver with
                                        // none gets null.
                                        reportResult.RoundResult = eventSeedingViewModelForRaceClass.OnlineRegistrationDateTime?.ToString(ScoringEngineGlobal.DateTimeFormatString);
                                        break;
                                    
                                    case MainSeedingType.FastestLapOfSecondFastestLap:
                                        // Shows the second fastest lap with three decimals, or
                                        // "N/A" through the helper's fallback.
                                        reportResult.RoundResult = DisplayHelper.ToSecondsString(eventMainSeedingRoundResultViewModel.SecondFastestLap, 3, "N/A");
                                        break;
                                }
                            }

                            // Marks whether this round is one counted toward the driver's best
                            // rounds, so the report can highlight it.
                            reportResult.IsBestRound = eventMainSeedingRoundResultViewModel.IsBestRound;

                            // Overall results and tie-breaker text are per driver and are copied
                            // onto each of that driver's round rows.
                            reportResult.OverallResult = eventSeedingViewModelForRaceClass.Results;

                            reportResult.TieBreakerDisplay = eventSeedingViewModelForRaceClass.TieBreakerDisplay;

                            // A row is added even when no case set RoundResult, so the round still
                            // appears with an empty result.
                            reportList.Add(reportResult);
                        }
                    }
                }
                
                
            }

            long bestOfRoundCount = bestNumberOfRoundsCount;
            // orderNumberMax, when given, is the total. Otherwise the number of active rounds is
            // used. For example, best 2 with no maximum and 4 active rounds gives "Best 2 of 4 …
            // Round(s)".
            long totalRoundCount = orderNumberMax != null ? orderNumberMax.Value : roundsInEventLidOrderAscByNumber.Count;

            // The report definition file name and landscape orientation are fixed for this report.
            result.ReportFileName = "LeaderboardReport.rdlc";
            result.IsLandscape = true;

            result.ReportDataSources = new Dictionary<string, object>();
            // The row list is registered under this key, which must match the dataset name the
            // RDLC report binds its table to.
            result.ReportDataSources.Add("LeaderboardRaceResultListDataSet", reportList);
            
            // No subreports are used, but an empty dictionary is still supplied rather than null.
            result.SubreportDataSources = new Dictionary<string, object>();

            result.Parameters = new Dictionary<string, string>();
            // The title is the display name of the event's seeding type, not of the round type
            // being reported.
            result.Parameters.Add("ReportTitle", DisplayHelper.MainSeedingTypeDisplay(eventForEventLID.MainSeedingType));
            // Example settings line: "Best 2 of 4 <round type display> Round(s) / Tie Breaker:
            // <rule display>".
            result.Parameters.Add("ReportSettings", $"Best {bestOfRoundCount.ToString()} of {totalRoundCount.ToString()} {DisplayHelper.RoundTypeDisplay(roundType)} Round(s) / Tie Breaker: {tieBreakerRuleDisplay}");
            // The boolean is passed as the text "True" or "False", since all parameters are
            // strings.
            result.Parameters.Add("IsPermanentCarNumberVisible", eventForEventLID.IsUsingPermanentCarNumbers.ToString());
            
            // Event-level parameters are added after the report-specific ones, so both sets are in
            // place before the data is returned.
            PopulateGlobalParameters(result, eventForEventLID);

            // The export name embeds the event LID, so event 42 exports as "Leaderboard-Event42".
            result.ExportFileName = $"Leaderboard-Event{eventForEventLID.LID.ToString()}";

            return result;
        }

        #endregion //Race
    }
}
