/*
 * Builds the data for the race-results report of one round: a header row per race (or per class
 * within a race), result rows per driver, and optional lap-by-lap, top-qualifier and multi-main
 * point tables. The single method loads all lookup data for the event and round up front, then
 * filters and orders the round's races according to the main-generation and ordering options. For
 * each completed race it walks the race's classes in event class order, so every detail row
 * carries the same RaceLID and DriverRaceClassLID as the header row it belongs under. The
 * collected lists are placed as the main report's and the subreport's data sources, and the option
 * flags become report parameters.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ReportHelper
{
    /// <summary>
    /// The four column statistic types choose what the extra result columns show, and the Is...
    /// flags switch optional sections on or off. tqListInRaceResultsCount caps how many
    /// top-qualifier rows are taken per class. When raceLID is given, only that race of the round
    /// is reported, and only after the round-level filtering and ordering below have run.
    /// </summary>
    public static ReportData GetRoundResultReportData(long eventLID, long roundLID, long? raceLID, bool isRaceResultSplitPerClass, StatisticType raceResultColumn1StatisticType, StatisticType raceResultColumn2StatisticType, StatisticType raceResultColumn3StatisticType, StatisticType raceResultColumn4StatisticType, MainRoundResultGenerateType mainRoundResultGenerateType, RoundResultOrderType roundResultOrderType, bool isDriverCountryFlagsAndAbbreviations, bool isPaceAfterEachLapInRaceResults, bool isTQListInRaceResults, bool isLapsInRaceResults, bool isSectorsInRaceResults, long tqListInRaceResultsCount, bool isTQIndicatorVisible, bool isHSIndicatorVisible)
    {
        ReportData reportData = new ReportData();

        Event eventForReport = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
        // When the event does not use number colors the list stays empty, so the per-driver color
        // lookup further down finds nothing and falls back to the registration's own colors.
        List<EventNumberColor> eventNumberColors = eventForReport.IsUsingNumberColors
            ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID)
            : new List<EventNumberColor>();

        // The event's class LIDs, in event order, are only needed as input to the main seeding
        // generation below.
        List<long> eventRaceClassSettingLIDList = ScoringEngineGlobal.DataManager.GetRaceClassLIDsInEventLIDsInOrder(eventLID);

        // These five lists collect rows across every race in the round. The first becomes the main
        // report's data source and the other four feed the subreport.
        List<RaceResultsRaceList> reportRaceLists = new List<RaceResultsRaceList>();
        List<RaceResultList> reportRaceResultLists = new List<RaceResultList>();
        List<RaceResultLapList> reportRaceResultLapLists = new List<RaceResultLapList>();
        List<RaceResultTQList> reportRaceResultTQLists = new List<RaceResultTQList>();
        List<RaceResultMultiMainList> reportRaceResultMultiMainLists = new List<RaceResultMultiMainList>();

        Round roundForReport = ScoringEngineGlobal.DataManager.GetRound(roundLID);
        List<Race> racesForReport = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundForReport.LID);
        List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
        // Profiles are fetched once for every registered driver of the event and then filtered in
        // memory for each race, which avoids one query per driver.
        List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
        // Only registrations in this list can earn the top-qualifier mark in the standard result
        // rows, because the TQ lookup below searches this list and not the full registration list.
        List<EventRegistration> eventRegistrationsIsRegistered = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
        List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
        List<GlobalChassisManufacturer> globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
        List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
        List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
        List<RaceEntry> raceEntriesForRound = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundLID);
        List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
        // Laps and sectors start as empty lists and are fetched only when their section is turned
        // on. When sectors are off, the lap-zero row and all sector text below never appear,
        // because they are built from this list.
        List<RaceLap> raceLapsForRound = new List<RaceLap>();
        List<RaceSector> raceSectorsForRound = new List<RaceSector>();
        if (isLapsInRaceResults)
        {
            raceLapsForRound = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(raceEntriesForRound.Select(x => x.LID).ToList());
        }
        if (isSectorsInRaceResults)
        {
            raceSectorsForRound = ScoringEngineGlobal.DataManager.GetRaceSectorsValidByRaceEntryLIDList(raceEntriesForRound.Select(x => x.LID).ToList());
        }

        // Seeding view models are generated only for main rounds. In every other round type this
        // list stays empty, so no driver can receive the top-qualifier mark.
        List<EventSeedingViewModel> eventTQSeedingViewModels = new List<EventSeedingViewModel>();
        if (roundForReport.Type == RoundType.Main)
        {
            eventTQSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, ViewModel.Enums.ClassRaceCreationType.ClassPerRace, ViewModel.Enums.ClassRaceCreationGroupingType.Mains, eventRaceClassSettingLIDList);
        }

        //Modify rule for multi main so round result reflects which race is used
        if (mainRoundResultGenerateType == MainRoundResultGenerateType.OnlyFinalMain)
        {
            // The loop runs over a copy so that races can be removed from the list while it is
            // being enumerated. Removing from a List inside its own foreach would throw.
            foreach (Race raceForReport in racesForReport.ToArray())
            {
                // Any race with a main letter other than "A" is dropped. Races with no main letter
                // pass this test.
                if ((raceForReport.MainLetter != null) && raceForReport.MainLetter != "A")
                {
                    racesForReport.Remove(raceForReport);
                    continue;
                }
                // Ladder races are dropped unless their fraction is exactly 1, so only the last
                // ladder step remains. The test applies only when both the fraction and the odd
                // flag are set.
                if (raceForReport.MainLadderFraction != null && raceForReport.MainLadderIsOdd != null && raceForReport.MainLadderFraction != 1)
                {
                    racesForReport.Remove(raceForReport);
                    continue;
                }
                // Among multi-main races only the last one of the set is kept. For example, with a
                // MultiMainCount of 3, mains 1 and 2 are removed and main 3 remains.
                if (raceForReport.MainNumber != raceForReport.MultiMainCount)
                {
                    racesForReport.Remove(raceForReport);
                    continue;
                }
            }
        }

        //Reorder race list by event race class order
        if (roundResultOrderType == RoundResultOrderType.Class)
        {
            // Races are sorted first by the OrderNumber of their class in the event settings, and
            // then by their own OrderNumber. A class with no event setting maps to long.MaxValue,
            // so its races sort last. For example, class orders 2, 1 and none yield the class-1
            // races, then the class-2 races, then the unmatched ones.
            racesForReport = racesForReport.OrderBy(x => (eventRaceClassSettings.FirstOrDefault(y => y.RaceClassLID == x.RaceClassLID) != null) ? eventRaceClassSettings.Where(y => y.RaceClassLID == x.RaceClassLID).FirstOrDefault().OrderNumber : long.MaxValue).ThenBy(x => x.OrderNumber).ToList();
        }

        // The single-race filter runs after the OnlyFinalMain pruning. If the requested race was
        // pruned there, the report ends up with no rows for it.
        if (raceLID.HasValue)
        {
            racesForReport = racesForReport.Where(x => x.LID == raceLID).ToList();
        }

        // Each of the following guards skips a race without producing any rows: the race is
        // incomplete, it has no entries in this round, its entries match no registration, or those
        // registrations match no known class.
        foreach (Race raceForReport in racesForReport)
        {
            if (raceForReport.IsComplete == false)
            {
                continue;
            }

            List<RaceEntry> raceEntriesForRace = raceEntriesForRound.Where(x => x.RaceLID == raceForReport.LID).ToList();
            if (raceEntriesForRace.Count == 0)
            {
                continue;
            }

            // Registrations are linked to the race through the EventRegistrationLID of each of its
            // race entries.
            List<EventRegistration> eventRegistrationsForRace = eventRegistrations.Where(x => raceEntriesForRace.Select(y => y.EventRegistrationLID).ToList().Contains(x.LID)).ToList();
            if (eventRegistrationsForRace.Count == 0)
            {
                continue;
            }

            // These are all the classes actually driven in the race, which can be more than the
            // race's own class when classes run together.
            List<RaceClass> raceClassesForRace = raceClasses.Where(x => eventRegistrationsForRace.Select(y => y.RaceClassLID).ToList().Contains(x.LID)).Distinct().ToList();
            if (raceClassesForRace.Count == 0)
            {
                continue;
            }

            // The race's own class must exist in the loaded class list. First throws when nothing
            // matches.
            RaceClass raceClassForRace = raceClasses.Where(x => x.LID == raceForReport.RaceClassLID).First();

            // An event class setting must exist for the race's class, or First throws. This
            // setting supplies the sort types that drive the top-qualifier text, the critical-lap
            // flags and the TQ list sorting.
            EventRaceClassSetting eventRaceClassSettingForSortType = eventRaceClassSettings.Where(x => x.EventLID == eventLID && x.RaceClassLID == raceClassForRace.LID).First();
            // When the race uses finish sorting, the finish variants of both sort types replace
            // the ordinary ones. These two values control how entries are ordered and which
            // position is reported.
            RaceClassSortingType? raceSortingTypeForReport = raceForReport.IsUsingFinishRaceClassSorting == true
                ? raceForReport.FinishRaceClassSortingType
                : raceForReport.RaceClassSortingType;
            SortingType? raceSortingType = raceForReport.IsUsingFinishSorting == true
                ? raceForReport.FinishSortingType
                : raceForReport.SortingType;

            //Reorder the race's classes to follow the event's class order
            List<RaceClass> raceClassesForRaceReorder = new List<RaceClass>();
            // Walking the event settings in OrderNumber order rebuilds the race's class list in
            // event order. A class driven in the race but lacking an event setting drops out here,
            // so its drivers get no result rows further down.
            foreach (EventRaceClassSetting eventRaceClassSettingForOrdering in eventRaceClassSettings.OrderBy(x => x.OrderNumber))
            {
                RaceClass raceClassForEventOrder = raceClassesForRace.Where(x => x.LID == eventRaceClassSettingForOrdering.RaceClassLID).FirstOrDefault();
                if (raceClassForEventOrder != null)
                {
                    raceClassesForRaceReorder.Add(raceClassForEventOrder);
                }
            }
            raceClassesForRace = raceClassesForRaceReorder;

            // When results are split per class, each class gets its own header row. When they are
            // not split, there is one header row for the race's own class, and the detail rows
            // below point to that class.
            List<RaceClass> raceClassesForRaceReportRaceClass = raceClassesForRace;
            if (isRaceResultSplitPerClass == false)
            {
                raceClassesForRaceReportRaceClass = new List<RaceClass> { raceClassForRace };
            }

            foreach (RaceClass raceClassForRaceReportRaceClass in raceClassesForRaceReportRaceClass)
            {
                // One header row is created for each class chosen above, but only for a race that
                // is both complete and active.
                if (raceForReport.IsComplete && raceForReport.IsActive)
                {
                    RaceResultsRaceList reportRaceList = new RaceResultsRaceList
                    {
                        RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(roundForReport.Type, roundForReport.TypeOrderNumber),
                        RaceNumberImage = Convert.ToBase64String(ImageHelper.RaceNumberImageForReport(raceForReport.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(raceForReport.Color ?? raceClassForRace.Color), raceForReport.Color ?? raceClassForRace.Color)),
                        RaceLID = raceForReport.LID,
                        DriverRaceClassLID = raceClassForRaceReportRaceClass.LID,
                        TopQualifiersSortingText = DisplayHelper.SortingTypeDisplay(GetSortingTypeForTopQualifiers(eventForReport, roundForReport, eventRaceClassSettingForSortType)),
                        IsShowingRaceResults = true
                    };

                    // The tie-breaker text remains empty unless the race belongs to a main round
                    // and is a multi-main with exactly 2 or 3 sibling races.
                    string finishTieBreakerRule = string.Empty;
                    if (roundForReport.Type == RoundType.Main)
                    {
                        if (raceForReport.Type == RaceType.Multi)
                        {
                            // Sibling races are the active races in the round that share this
                            // class and main letter. Their count decides whether the race counts
                            // as a single, double or multi main.
                            List<Race> racesForReportReport = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(roundForReport.LID, raceForReport.RaceClassLID, raceForReport.MainLetter);
							// With one sibling or none, the race is treated as an ordinary main.
							// With two it is a double main. With three or more it is a multi-main
							// that is not a double.
							if (racesForReportReport.Count <= 1)
							{
                                reportRaceList.IsMultiMain = false;
                                reportRaceList.IsDoubleMain = false;
                            }
							else
							{
                                reportRaceList.IsMultiMain = true;
                                if (mainRoundResultGenerateType == MainRoundResultGenerateType.OnlyFinalMain)
                                {
                                    // With OnlyFinalMain, the individual race results of a
                                    // multi-main are hidden, leaving the multi-main points table
                                    // as the result shown.
                                    reportRaceList.IsShowingRaceResults = false;
                                }
                                if (racesForReportReport.Count == 2)
                                {
                                    reportRaceList.IsDoubleMain = true;
                                }
                                else
                                {
                                    reportRaceList.IsDoubleMain = false;
                                }
                            }                            
                            // Only double and triple mains have a tie-breaker rule to display. Any
                            // other count leaves the text empty.
                            switch (racesForReportReport.Count)
                            {
                                case 2:
                                    finishTieBreakerRule = DisplayHelper.LetterDoubleMainResultTieBreakerRuleDisplay(eventForReport.LetterDoubleMainResultTieBreakerRule);
                                    break;
                                case 3:
                                    finishTieBreakerRule = DisplayHelper.LetterTripleMainResultTieBreakerRuleDisplay(eventForReport.LetterTripleMainResultTieBreakerRule);
                                    break;
                            }
                        }
                        else
                        {
                            reportRaceList.IsMultiMain = false;
                            reportRaceList.IsDoubleMain = false;
                        }
                    }
                    reportRaceList.FinishTieBreakerRule = finishTieBreakerRule;

                    string tempMainLetter = raceForReport.MainLetter;
                    // In the TriProEditor edition the main letter is replaced by the fixed label
                    // "Moto ".
                    if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.TriProEditor)
                    {
                        tempMainLetter = "Moto ";
                    }
                    reportRaceList.MainLetter = tempMainLetter;

                    // The default class text comes from DisplayHelper using the round, the race
                    // and the race's own class. When results are split per class, the header
                    // instead shows the name of the class it represents.
                    string raceClassForRaceDisplay = DisplayHelper.RaceClassDisplay(roundForReport, raceClassForRace, raceForReport);
                    if (isRaceResultSplitPerClass)
                    {
                        RaceClass raceClass = raceClasses.FirstOrDefault(x => x.LID == raceClassForRaceReportRaceClass.LID);
                        if (raceClass != null)
                        {
                            raceClassForRaceDisplay = raceClass.Name;
                        }
                    }

                    reportRaceList.RaceClassDisplay = raceClassForRaceDisplay;
                    reportRaceList.Notes = raceForReport.Notes;
                    reportRaceLists.Add(reportRaceList);
                }
            }

            // RaceResultList
            List<RaceResultList> reportRoundSubRaceClassFinalResults = new List<RaceResultList>();
            // Result rows are built for every class in the race, whether or not headers are split.
            // When they are not split, each row's DriverRaceClassLID becomes the race's own class,
            // so all rows fall under the single header row.
            foreach (RaceClass raceClassForRaceReportRaceClassFinalResults in raceClassesForRace)
            {
                List<long> driverLIDListForRace = eventRegistrationsForRace.Select(x => x.DriverLID).ToList();
                List<DriverProfile> driverProfilesForRace = driverProfiles.Where(x => driverLIDListForRace.Contains(x.DriverLID)).ToList();
                List<RaceEntry> raceEntriesForRaceRaceClass = new List<RaceEntry>();

                // An entry belongs to the current class when its registration is in this class.
                // Entries whose registration cannot be found are skipped.
                foreach (RaceEntry raceEntryForRace in raceEntriesForRace)
                {
                    EventRegistration eventRegistrationForRaceRaceClass = eventRegistrations.FirstOrDefault(x => x.LID == raceEntryForRace.EventRegistrationLID);
                    if (eventRegistrationForRaceRaceClass != null)
                    {
                        if (eventRegistrationForRaceRaceClass.RaceClassLID == raceClassForRaceReportRaceClassFinalResults.LID)
                        {
                            raceEntriesForRaceRaceClass.Add(raceEntryForRace);
                        }
                    }
                }
                // The fastest hole shot is the smallest non-null HoleShotTime among this class's
                // entries, or null when no entry has one. For example, times 2.41 and 2.35 give
                // 2.35, and every entry with exactly 2.35 is marked later.
                decimal? fastestHoleShot = raceEntriesForRaceRaceClass.Where(x => x.HoleShotTime != null).Select(x => x.HoleShotTime).OrderBy(x => x).FirstOrDefault();

                // The editor view models cover the whole race, not only this class. They supply
                // the column statistics and are matched to entries by RaceEntryLID.
                List<EditorRaceEntryViewModel> raceEntryViewModelsForRaceRaceClass = RaceHelper.GetEditorRaceEntryViewModelsFromRace(raceForReport.LID);
                // Time and lap differences are assigned through the timing engine only when both
                // sort types and the start type are known.
                if (raceSortingTypeForReport != null && raceSortingType != null)
                {
                    if (raceForReport.StartType != null)
                    {
                        TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(raceEntryViewModelsForRaceRaceClass), raceSortingTypeForReport.Value, raceSortingType.Value, false, false, raceForReport.StartType.Value);
                    }
                }

                // Entries are ordered by overall or by class finishing position to suit the race's
                // class sorting type. For any other sorting type they keep the order the round
                // query returned.
                if (raceSortingTypeForReport == RaceClassSortingType.ByOverallPosition)
                {
                    raceEntriesForRaceRaceClass = raceEntriesForRaceRaceClass.OrderBy(x => x.FinalPositionOverall).ToList();
                }
                if (raceSortingTypeForReport == RaceClassSortingType.ByClassPosition)
                {
                    raceEntriesForRaceRaceClass = raceEntriesForRaceRaceClass.OrderBy(x => x.FinalPositionInClass).ToList();
                }

                foreach (RaceEntry raceEntryForRaceRaceClass in raceEntriesForRaceRaceClass)
                {
                    EventRegistration eventRegistrationForRaceResult = eventRegistrations.FirstOrDefault(x => x.LID == raceEntryForRaceRaceClass.EventRegistrationLID);
                    if (eventRegistrationForRaceResult != null)
                    {
                        // The driver is loaded per entry from the data manager. An entry whose
                        // driver cannot be found gets no row.
                        Driver driverForRaceResult = ScoringEngineGlobal.DataManager.GetDriverByEventRegistration(raceEntryForRaceRaceClass.EventRegistrationLID);
                        if (driverForRaceResult != null)
                        {
                            EventRegistration eventRegistrationForTQ = eventRegistrationsIsRegistered.FirstOrDefault(x => x.LID == raceEntryForRaceRaceClass.EventRegistrationLID);
                            DriverProfile driverProfileForRace = driverProfiles.Where(x => x.DriverLID == driverForRaceResult.LID).FirstOrDefault();
                            RaceResultList reportRaceResultList = new RaceResultList
                            {
                                RaceLID = raceEntryForRaceRaceClass.RaceLID,
                                DriverRaceClassLID = isRaceResultSplitPerClass ? eventRegistrationForRaceResult.RaceClassLID : raceClassForRace.LID,
                                EventRaceClassSettingsOrderNumber = eventRaceClassSettings.FirstOrDefault(x => x.RaceClassLID == eventRegistrationForRaceResult.RaceClassLID)?.OrderNumber ?? 0

                            };
                            // Position is read with .Value, so the chosen final position must be
                            // set on every listed entry. With any other sorting type, Position
                            // keeps its default value.
                            if (raceSortingTypeForReport == RaceClassSortingType.ByOverallPosition)
                            {
                                reportRaceResultList.Position = raceEntryForRaceRaceClass.FinalPositionOverall.Value;
                            }
                            if (raceSortingTypeForReport == RaceClassSortingType.ByClassPosition)
                            {
                                reportRaceResultList.Position = raceEntryForRaceRaceClass.FinalPositionInClass.Value;
                            }

                            Country driverCountry = null;
                            // The country is looked up only when flags and abbreviations are
                            // requested. Otherwise DriverNameDisplay receives null.
                            if (isDriverCountryFlagsAndAbbreviations == true)
                            {
                                if (driverForRaceResult != null)
                                {
                                    driverCountry = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driverForRaceResult.LID);
                                }
                            }

                            string carNumberDisplayForReport = raceEntryForRaceRaceClass.CarNumber.ToString();
                            // With permanent car numbers, the registration's PermanentNumber,
                            // passed through DisplayHelper, replaces the entry's car number as the
                            // displayed text. That text is also what goes into the number image.
                            if (eventForReport.IsUsingPermanentCarNumbers == true)
                            {
                                carNumberDisplayForReport = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistrationForRaceResult.PermanentNumber);
                            }

                            string carNumberForegroundColorHex = "#000000"; //There has to be a black and white car number you know
                            string carNumberBackgroundColorHex = "#FFFFFF"; //There has to be a black and white car number you know
                            // An event number color is matched on the entry's CarNumber, not on
                            // the permanent number. When one matches, its primary and secondary
                            // colors win. Otherwise the registration's own colors are used. Both
                            // branches overwrite the black-and-white defaults.
                            EventNumberColor eventNumberColorForDriver = eventNumberColors.FirstOrDefault(x => x.Number == raceEntryForRaceRaceClass.CarNumber);
                            if (eventNumberColorForDriver != null)
                            {
                                carNumberForegroundColorHex = eventNumberColorForDriver.PrimaryColor;
                                carNumberBackgroundColorHex = eventNumberColorForDriver.SecondaryColor;
                            }
                            else
                            {
                                carNumberForegroundColorHex = eventRegistrationForRaceResult.PrimaryColor;
                                carNumberBackgroundColorHex = eventRegistrationForRaceResult.SecondaryColor;
                            }

                            string registrationNumberForReport = null;
                            // The registration number is passed to the name display only when the
                            // event uses registration numbers. Otherwise it stays null.
                            if (eventForReport.IsUsingRegistrationNumbers == true)
                            {
                                registrationNumberForReport = eventRegistrationForRaceResult.RegistrationNumber;
                            }

                            bool isTQ = false;
                            // A driver is the top qualifier when the first sorted seeding record
                            // of their class belongs to their driver LID. The lookup already
                            // filters on class, and the repeated class check keeps the condition
                            // explicit.
                            if (isTQIndicatorVisible && eventRegistrationForTQ != null)
                            {
                                EventSeedingViewModel eventSeedingViewModelForTopQualifying = eventTQSeedingViewModels.FirstOrDefault(x => x.SortPosition == 1 &&
                                x.EventRegistration.RaceClassLID == eventRegistrationForTQ.RaceClassLID &&
                                x.IsSortedDisplayRecord);

                                if (eventSeedingViewModelForTopQualifying != null &&
                                    eventSeedingViewModelForTopQualifying.EventRegistration.RaceClassLID == eventRegistrationForTQ.RaceClassLID &&
                                    eventSeedingViewModelForTopQualifying.EventRegistration.DriverLID == eventRegistrationForTQ.DriverLID)
                                {
                                    isTQ = true;
                                }
                            }

                            bool isHS = false;
                            if (isHSIndicatorVisible)
                            {
                                // A hole-shot mark needs a non-null time equal to the fastest one,
                                // so ties share the mark. When no entry in the class has a time,
                                // fastestHoleShot is null and nobody is marked.
                                if (raceEntryForRaceRaceClass.HoleShotTime != null && raceEntryForRaceRaceClass.HoleShotTime == fastestHoleShot)
                                {
                                    isHS = true;
                                }
                            }

                            reportRaceResultList.DriverName = DisplayHelper.DriverNameDisplay(driverForRaceResult, driverCountry, registrationNumberForReport, eventRegistrationForRaceResult.FrameNumber, isTQ, isHS);
                            reportRaceResultList.CarNumber = carNumberDisplayForReport;
                            reportRaceResultList.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumberDisplayForReport, carNumberForegroundColorHex, carNumberBackgroundColorHex);
                            GlobalManufacturer globalManufacturer = globalManufacturers.Where(x => x.ID == eventRegistrationForRaceResult.GlobalManufacturerID).FirstOrDefault();
                            GlobalChassisManufacturer globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistrationForRaceResult.GlobalChassisManufacturerID).FirstOrDefault();
                            reportRaceResultList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, globalManufacturer, globalChassisManufacturer);
                            // The result text is built from the disqualified, did-not-start,
                            // false-start and did-not-finish flags together with the completed
                            // laps and time.
                            reportRaceResultList.Result = DisplayHelper.RaceResult(raceEntryForRaceRaceClass.IsDisqualified, raceEntryForRaceRaceClass.CompletedLaps, raceEntryForRaceRaceClass.CompletedTime, raceEntryForRaceRaceClass.IsDidNotStart, raceEntryForRaceRaceClass.IsFalseStart, raceEntryForRaceRaceClass.IsDidNotFinish, null, true);
                            // Lap times are formatted to 3 decimal places. A missing fastest or
                            // average lap becomes an empty string rather than a zero.
                            reportRaceResultList.FastestLap = raceEntryForRaceRaceClass.FastestLap != null ? DisplayHelper.ToSecondsString(raceEntryForRaceRaceClass.FastestLap.Value, 3, false, false, 0) : string.Empty;
                            reportRaceResultList.AverageLap = raceEntryForRaceRaceClass.AverageLap != null ? DisplayHelper.ToSecondsString(raceEntryForRaceRaceClass.AverageLap.Value, 3, false, false, 0) : string.Empty;

                            // The matching view model may be null when the entry is missing from
                            // the race's view models. It is passed along as it is to each column
                            // statistic.
                            EditorRaceEntryViewModel currentEditorRaceEntryViewModel = raceEntryViewModelsForRaceRaceClass.Where(x => x.RaceEntryLID == raceEntryForRaceRaceClass.LID).FirstOrDefault();
                            reportRaceResultList.Column1Statistic = ReturnRaceResultViewModelColumnStatistic(raceResultColumn1StatisticType, currentEditorRaceEntryViewModel, driverProfileForRace, raceSortingTypeForReport);
                            reportRaceResultList.Column2Statistic = ReturnRaceResultViewModelColumnStatistic(raceResultColumn2StatisticType, currentEditorRaceEntryViewModel, driverProfileForRace, raceSortingTypeForReport);
                            reportRaceResultList.Column3Statistic = ReturnRaceResultViewModelColumnStatistic(raceResultColumn3StatisticType, currentEditorRaceEntryViewModel, driverProfileForRace, raceSortingTypeForReport);
                            reportRaceResultList.Column4Statistic = ReturnRaceResultViewModelColumnStatistic(raceResultColumn4StatisticType, currentEditorRaceEntryViewModel, driverProfileForRace, raceSortingTypeForReport);

                            reportRoundSubRaceClassFinalResults.Add(reportRaceResultList);

                            // Lap rows are built for this driver only, from the laps and sectors
                            // loaded for the whole round, and they carry the same race and class
                            // keys as the result row.
                            if (isLapsInRaceResults == true)
                            {
                                List<RaceResultLapList> reportRoundSubRaceResultLaps = new List<RaceResultLapList>();
                                List<RaceLap> raceLapsForRaceResult = raceLapsForRound.Where(x => x.RaceEntryLID == raceEntryForRaceRaceClass.LID).ToList();
                                List<RaceSector> raceSectorsForRaceResult = raceSectorsForRound.Where(x => x.RaceEntryLID == raceEntryForRaceRaceClass.LID).ToList();
                                
                                //Lap Zero add stuff
                                if (raceSectorsForRaceResult.Where(x => x.IsValid == true && x.LapNumberFinish == 0).ToList().Count > 0)
                                {
                                    RaceResultLapList reportRoundSubRaceResultLap = new RaceResultLapList();
                                    reportRoundSubRaceResultLap.RaceLID = raceEntryForRaceRaceClass.RaceLID;
                                    reportRoundSubRaceResultLap.DriverRaceClassLID = isRaceResultSplitPerClass ? eventRegistrationForRaceResult.RaceClassLID : raceClassForRace.LID;
                                    reportRoundSubRaceResultLap.DriverName = DisplayHelper.DriverNameDisplay(driverForRaceResult, driverCountry, registrationNumberForReport, eventRegistrationForRaceResult.FrameNumber, false, false);
                                    reportRoundSubRaceResultLap.CarNumber = raceEntryForRaceRaceClass.CarNumber;
                                    reportRoundSubRaceResultLap.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumberDisplayForReport, carNumberForegroundColorHex, carNumberBackgroundColorHex);
                                    reportRoundSubRaceResultLap.LapNumber = 0;
                                    reportRoundSubRaceResultLap.LapTimeSeconds = 0;
                                    reportRoundSubRaceResultLap.LapPositionLapTimeLapPace = "N/A";
                                    if (isSectorsInRaceResults == true)
                                    {
                                        // Lap-zero sectors are the ones that start on lap 0. They
                                        // are ordered by SectorNumber and appended on a new line
                                        // beneath the "N/A".
                                        List<RaceSector> raceSectorsLapZeroSpecific = raceSectorsForRaceResult.Where(x => x.LapNumberStart == 0).ToList();
                                        string sectorTimesDisplay = string.Empty;
                                        foreach (RaceSector raceSector in raceSectorsLapZeroSpecific.OrderBy(x => x.SectorNumber))
                                        {
                                            // Each sector time gets a trailing slash, and the
                                            // final slash is then cut off. For example, sectors of
                                            // 4.123 and 5.010 give "4.123/5.010".
                                            sectorTimesDisplay += $"{DisplayHelper.ToSecondsString(raceSector.SectorTimeSeconds, 3, false, false, 0)}/";
                                        }
                                        if (sectorTimesDisplay != string.Empty)
                                        {
                                            sectorTimesDisplay = sectorTimesDisplay.Substring(0, sectorTimesDisplay.Length - 1);
                                            reportRoundSubRaceResultLap.LapPositionLapTimeLapPace += $"{Environment.NewLine}{sectorTimesDisplay}";
                                        }
                                    }
                                    reportRoundSubRaceResultLap.IsCriticalLap = false;
                                    reportRoundSubRaceResultLaps.Add(reportRoundSubRaceResultLap);
                                }

                                //LapList add stuff
                                foreach (RaceLap raceLapForRaceResult in raceLapsForRaceResult)
                                {
                                    RaceResultLapList reportRoundSubRaceResultLap = new RaceResultLapList();
                                    reportRoundSubRaceResultLap.RaceLID = raceEntryForRaceRaceClass.RaceLID;
                                    reportRoundSubRaceResultLap.DriverRaceClassLID = isRaceResultSplitPerClass ? eventRegistrationForRaceResult.RaceClassLID : raceClassForRace.LID;
                                    reportRoundSubRaceResultLap.DriverName = DisplayHelper.DriverNameDisplay(driverForRaceResult, driverCountry, registrationNumberForReport, eventRegistrationForRaceResult.FrameNumber, false, false);
                                    reportRoundSubRaceResultLap.CarNumber = raceEntryForRaceRaceClass.CarNumber;
                                    reportRoundSubRaceResultLap.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumberDisplayForReport, carNumberForegroundColorHex, carNumberBackgroundColorHex);
                                    reportRoundSubRaceResultLap.LapNumber = raceLapForRaceResult.LapNumber;
                                    reportRoundSubRaceResultLap.LapTimeSeconds = raceLapForRaceResult.LapTimeSeconds;
                                    // The cell reads position, then a slash, then the lap time,
                                    // for example "3/21.456". Position is read with .Value, so
                                    // each valid lap must carry one.
                                    reportRoundSubRaceResultLap.LapPositionLapTimeLapPace = $"{raceLapForRaceResult.Position.Value}/{DisplayHelper.ToSecondsString(raceLapForRaceResult.LapTimeSeconds, 3, false, false, 0)}";
                                    if (isPaceAfterEachLapInRaceResults == true)
                                    {
                                        // The pace line reuses the race result format with the
                                        // lap's pace laps and pace total time, placed on its own
                                        // line.
                                        reportRoundSubRaceResultLap.LapPositionLapTimeLapPace += $"{Environment.NewLine}{DisplayHelper.RaceResult(false, raceLapForRaceResult.PaceLaps, raceLapForRaceResult.PaceTotalTimeSeconds, false, false, false, null, true)}";
                                    }
                                    if (isSectorsInRaceResults == true)
                                    {
                                        // A lap's sectors are the ones starting on that lap
                                        // number, joined in sector order the same way as for lap
                                        // zero.
                                        List<RaceSector> raceSectorsLapZeroSpecific = raceSectorsForRaceResult.Where(x => x.LapNumberStart == raceLapForRaceResult.LapNumber).ToList();
                                        string sectorTimesDisplay = string.Empty;
                                        foreach (RaceSector raceSector in raceSectorsLapZeroSpecific.OrderBy(x => x.SectorNumber))
                                        {
                                            sectorTimesDisplay += $"{DisplayHelper.ToSecondsString(raceSector.SectorTimeSeconds, 3, false, false, 0)}/";
                                        }
                                        if (sectorTimesDisplay != string.Empty)
                                        {
                                            sectorTimesDisplay = sectorTimesDisplay.Substring(0, sectorTimesDisplay.Length - 1);
                                            reportRoundSubRaceResultLap.LapPositionLapTimeLapPace += $"{Environment.NewLine}{sectorTimesDisplay}";
                                        }
                                    }
                                    reportRoundSubRaceResultLap.IsCriticalLap = false;    

                                    reportRoundSubRaceResultLaps.Add(reportRoundSubRaceResultLap);
                                }

                                //Reflag fastest laps
                                for (int i = 0; i < reportRoundSubRaceResultLaps.Count; i++)
                                {
                                    // Round types without a case keep ByBestLapTime. The
                                    // class-sorting enum values from the settings are cast
                                    // straight to SortingType.
                                    SortingType sortingTypeForRaceLapSet = SortingType.ByBestLapTime;
                                    switch (roundForReport.Type)
                                    {
                                        case RoundType.Practice:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsPracticeUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.PracticeFinishSortingType : (SortingType)eventRaceClassSettingForSortType.PracticeSortingType;
                                            break;
                                        case RoundType.Seeding:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsSeedingUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.SeedingFinishSortingType : (SortingType)eventRaceClassSettingForSortType.SeedingSortingType;
                                            break;
                                        case RoundType.Qualifying:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsQualifyingUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.QualifyingFinishSortingType : (SortingType)eventRaceClassSettingForSortType.QualifyingSortingType;
                                            break;
                                        case RoundType.SuperPole:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsSuperPoleUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.SuperPoleFinishSortingType : (SortingType)eventRaceClassSettingForSortType.SuperPoleSortingType;
                                            break;
                                        case RoundType.LastChanceQualifier:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsLastChanceQualifierUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.LastChanceQualifierFinishSortingType : (SortingType)eventRaceClassSettingForSortType.LastChanceQualifierSortingType;
                                            break;
                                        case RoundType.Main:
                                            sortingTypeForRaceLapSet = eventRaceClassSettingForSortType.IsMainUsingFinishSorting ? (SortingType)eventRaceClassSettingForSortType.MainFinishSortingType : (SortingType)eventRaceClassSettingForSortType.MainSortingType;
                                            break;
                                    }

                                    switch (sortingTypeForRaceLapSet)
                                    {
                                        // Under best-lap sorting, every lap whose time equals the
                                        // entry's FastestLap is flagged. The lap-zero row has a
                                        // time of 0, so it only matches a fastest lap of 0.
                                        case SortingType.ByBestLapTime:
                                        default:
                                            if (reportRoundSubRaceResultLaps[i].LapTimeSeconds == raceEntryForRaceRaceClass.FastestLap)
                                            {
                                                reportRoundSubRaceResultLaps[i].IsCriticalLap = true;
                                            }
                                            break;
                                        case SortingType.ByTop2Consecutive:
                                            if (raceLapsForRaceResult.Count > 1 && i < raceLapsForRaceResult.Count - 1)
                                            {
                                                // A window of two consecutive rows is flagged when
                                                // their times sum exactly to Top2Consecutive. For
                                                // example, laps 20.1, 19.9 and 20.0 with a
                                                // Top2Consecutive of 39.9 flag rows 1 and 2. The
                                                // bound check uses the lap count, which keeps i + 1
                                                // inside the rows built from laps.
                                                if (reportRoundSubRaceResultLaps[i].LapTimeSeconds + reportRoundSubRaceResultLaps[i + 1].LapTimeSeconds == raceEntryForRaceRaceClass.Top2Consecutive)
                                                {
                                                    reportRoundSubRaceResultLaps[i].IsCriticalLap = true;
                                                    reportRoundSubRaceResultLaps[i + 1].IsCriticalLap = true;
                                                }
                                            }
                                            break;
                                        case SortingType.ByTop3Consecutive:
                                            if (raceLapsForRaceResult.Count > 2 && i < raceLapsForRaceResult.Count - 2)
                                            {
                                                // The same window rule applies to three rows. Laps
                                                // 20.1, 19.9, 20.0 and 20.2 with a Top3Consecutive
                                                // of 59.8 flag rows 0 to 2, because 20.1 + 19.9 +
                                                // 19.8 is not involved and 20.1 + 19.9 + 20.0 is
                                                // 60.0, so the window starting at row 1 (19.9 + 20.0
                                                // + 20.2 = 60.1) does not match either; only an
                                                // exact sum flags a window.
                                                if (reportRoundSubRaceResultLaps[i].LapTimeSeconds + reportRoundSubRaceResultLaps[i + 1].LapTimeSeconds + reportRoundSubRaceResultLaps[i + 2].LapTimeSeconds == raceEntryForRaceRaceClass.Top3Consecutive)
                                                {
                                                    reportRoundSubRaceResultLaps[i].IsCriticalLap = true;
                                                    reportRoundSubRaceResultLaps[i + 1].IsCriticalLap = true;
                                                    reportRoundSubRaceResultLaps[i + 2].IsCriticalLap = true;
                                                }
                                            }
                                            break;
                                    }
                                }

                                reportRaceResultLapLists.AddRange(reportRoundSubRaceResultLaps);
                            }
                        }
                    }
                }

                if (isTQListInRaceResults == true)
                {
                    // The top-qualifier list is generated per class, from this round only. It is
                    // sorted using the event's main seeding type and the class's practice and
                    // seeding sort types, then cut to the requested count. Convert.ToInt32 throws
                    // when that count does not fit an int.
                    ObservableCollection<EventEstimatedPositionViewModel> eventEstimatedPositionViewModelsForQualifying = EstimatedPositionHelper.GenerateEventEQPViewModels(eventForReport.LID, roundForReport.Type, null, ViewModel.Enums.EstimatedPostionRoundFilterType.OnlyCurrentRound, null, roundForReport.LID, raceClassForRaceReportRaceClassFinalResults.LID);
                    eventEstimatedPositionViewModelsForQualifying = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(eventEstimatedPositionViewModelsForQualifying, eventForReport.MainSeedingType, roundForReport.Type, eventRaceClassSettingForSortType.PracticeSortingType, eventRaceClassSettingForSortType.SeedingSortingType);
                    eventEstimatedPositionViewModelsForQualifying = new ObservableCollection<EventEstimatedPositionViewModel>(eventEstimatedPositionViewModelsForQualifying.Take(Convert.ToInt32(tqListInRaceResultsCount)));
                    // Main, last-chance and super-pole rounds, or an empty list, turn the flag
                    // off. The flag is a parameter that stays false for every later class and race
                    // and is also what sets the IsShowingTopQualifiers report parameter.
                    if (eventEstimatedPositionViewModelsForQualifying.Count == 0 || roundForReport.Type == RoundType.Main || roundForReport.Type == RoundType.LastChanceQualifier || roundForReport.Type == RoundType.SuperPole)
                    {
                        isTQListInRaceResults = false;
                    }
                    else
                    {
                        foreach (EventEstimatedPositionViewModel eventEstimatedPositionViewModelForQualifying in eventEstimatedPositionViewModelsForQualifying)
                        {
                            RaceResultTQList reportRoundSubRaceResultTQ = new RaceResultTQList();
                            reportRoundSubRaceResultTQ.RaceLID = raceForReport.LID;
                            reportRoundSubRaceResultTQ.DriverRaceClassLID = raceClassForRaceReportRaceClassFinalResults.LID;
                            reportRoundSubRaceResultTQ.Position = eventEstimatedPositionViewModelForQualifying.Position.ToString();
                            if (isDriverCountryFlagsAndAbbreviations == true)
                            {
                                // When flags are requested, the name that includes the country
                                // comes straight from the estimated-position view model.
                                reportRoundSubRaceResultTQ.DriverName = eventEstimatedPositionViewModelForQualifying.DriverNameWithCountry;
                            }
                            else
                            {
                                reportRoundSubRaceResultTQ.DriverName = eventEstimatedPositionViewModelForQualifying.DriverName;
                            }
                            // The result text is formatted for the same top-qualifier sort type
                            // that the header row's sorting text describes.
                            reportRoundSubRaceResultTQ.Result = ReportHelper.GetTopQualifiersResultForSortingType(GetSortingTypeForTopQualifiers(eventForReport, roundForReport, eventRaceClassSettingForSortType), eventEstimatedPositionViewModelForQualifying);
                            reportRaceResultTQLists.Add(reportRoundSubRaceResultTQ);
                        }
                    }
                }

                if(roundForReport.Type == RoundType.Main)
				{
                    // Sibling races are fetched again for this class pass. A multi-main points
                    // table is built when the race is a multi-main and the number of siblings is
                    // anything other than 1.
                    List<Race> racesForReportReport = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(roundForReport.LID, raceForReport.RaceClassLID, raceForReport.MainLetter);
                    if (raceForReport.Type == RaceType.Multi && racesForReportReport.Count != 1)
					{
                        List<EventRegistration> eventRegistrationsForMainResults = new List<EventRegistration>();
                        // Only siblings run up to and including this race, judged by OrderNumber,
                        // contribute registrations. The points table for main 2 of 3 therefore
                        // covers only drivers registered in mains 1 and 2.
                        foreach (Race raceForReportReport in racesForReportReport)
						{
                            if (raceForReportReport.OrderNumber <= raceForReport.OrderNumber)
                            {
                                eventRegistrationsForMainResults.AddRange(ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByRaceLID(raceForReportReport.LID));
                            }
						}
                        // A registration that appears in several siblings is kept once, by its
                        // first occurrence.
                        eventRegistrationsForMainResults = eventRegistrationsForMainResults.GroupBy(x => x.LID).Select(x => x.First()).ToList();

                        EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.Main);
                        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, RoundType.Main);
                        List<RaceResultMultiMainList> multiMainResultsForRace = new List<RaceResultMultiMainList>();
                        // Multi-main points are calculated for the race from the main-round point
                        // rule and position points, plus the event's double, triple and bracket
                        // tie-breaker rules. They are then sorted using the number of siblings.
                        List<EventMultiMainSeedingViewModel> multiMainResultsViewModelsForRace = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRule, eventRoundTypePositionPoints, eventForReport.LetterDoubleMainResultTieBreakerRule, eventForReport.LetterTripleMainResultTieBreakerRule, eventForReport.BracketLastMainResultTieBreakerRule, raceForReport.LID, true);
                        multiMainResultsViewModelsForRace = RaceHelper.SortMultiMainResultsForRace(raceForReport.Type, multiMainResultsViewModelsForRace, eventRoundTypePointRule, eventRoundTypePositionPoints, racesForReportReport.Count, eventForReport.LetterDoubleMainResultTieBreakerRule, eventForReport.LetterTripleMainResultTieBreakerRule, eventForReport.BracketLastMainResultTieBreakerRule);

                        // The sorted rows are pruned to the current class. The loop runs over a
                        // copy so that removing rows does not break it.
                        foreach (EventMultiMainSeedingViewModel multiMainResultsViewModelForRace in multiMainResultsViewModelsForRace.ToArray())
						{
                            if (multiMainResultsViewModelForRace.EventRegistrationRaceClassLID != raceClassForRaceReportRaceClassFinalResults.LID)
							{
                                multiMainResultsViewModelsForRace.Remove(multiMainResultsViewModelForRace);
                            }
                        }
                        foreach (EventMultiMainSeedingViewModel eventMultiMainSeedingViewModel in multiMainResultsViewModelsForRace)
						{
                            // A row is emitted only when its registration is among those collected
                            // from this race and earlier siblings.
                            EventRegistration eventRegistrationForMultiMain = eventRegistrationsForMainResults.FirstOrDefault(x => x.LID == eventMultiMainSeedingViewModel.EventRegistrationLID);
                            if (eventRegistrationForMultiMain != null)
                            {
                                RaceResultMultiMainList multiMainResultRecord = new RaceResultMultiMainList();
                                multiMainResultRecord.RaceLID = raceForReport.LID;
                                multiMainResultRecord.DriverRaceClassLID = isRaceResultSplitPerClass ? eventRegistrationForMultiMain.RaceClassLID : raceClassForRace.LID;
                                multiMainResultRecord.Finish = eventMultiMainSeedingViewModel.Finish;
                                Country driverCountry = null;
                                // The country here comes from the cached profiles and country
                                // list, not from a data manager call per driver. It stays null
                                // when the profile or its CountryID is missing.
                                if (isDriverCountryFlagsAndAbbreviations == true && eventMultiMainSeedingViewModel.Driver != null)
                                {
                                    DriverProfile driverProfileForMultiMainResult = driverProfilesForRace.FirstOrDefault(x => x.DriverLID == eventMultiMainSeedingViewModel.Driver.LID);
                                    if (driverProfileForMultiMainResult != null)
                                    {
                                        if (driverProfileForMultiMainResult.CountryID != null)
                                        {
                                            driverCountry = countries.FirstOrDefault(x => x.ID == driverProfileForMultiMainResult.CountryID.Value);
                                        }
                                    }
                                }
                                bool isTQ = false;
                                if (isTQIndicatorVisible)
                                {
                                    // The top-qualifier mark follows the same rule as in the
                                    // ordinary result rows, but it checks every registration, not
                                    // only those in the registered list.
                                    EventSeedingViewModel eventSeedingViewModelForTopQualifying = eventTQSeedingViewModels.FirstOrDefault(x => x.SortPosition == 1 &&
                                    x.EventRegistration.RaceClassLID == eventRegistrationForMultiMain.RaceClassLID &&
                                    x.IsSortedDisplayRecord);
                                    
                                    if (eventSeedingViewModelForTopQualifying != null &&
                                        eventSeedingViewModelForTopQualifying.EventRegistration.RaceClassLID == eventRegistrationForMultiMain.RaceClassLID &&
                                        eventSeedingViewModelForTopQualifying.EventRegistration.DriverLID == eventRegistrationForMultiMain.DriverLID)
                                    {
                                        isTQ = true;
                                    }
                                }
                                multiMainResultRecord.DriverName = DisplayHelper.DriverNameDisplay(eventMultiMainSeedingViewModel.Driver, driverCountry, null, null, isTQ, false);

                                multiMainResultRecord.IsSingleUsed = eventMultiMainSeedingViewModel.IsSingleFinishUsed;
                                multiMainResultRecord.SingleFinish = eventMultiMainSeedingViewModel.SingleFinish;
                                // Each finish cell shows the points in brackets and then the
                                // result, for example "[10]" followed by the laps and time text.
                                multiMainResultRecord.SingleResult = $"[{eventMultiMainSeedingViewModel.SinglePoints}] {DisplayHelper.RaceResult(eventMultiMainSeedingViewModel.SortSingleIsDisqualified, eventMultiMainSeedingViewModel.SortSingleLaps, eventMultiMainSeedingViewModel.SortSingleTime, eventMultiMainSeedingViewModel.SortSingleIsDidNotStart, eventMultiMainSeedingViewModel.SortSingleIsFalseStart, eventMultiMainSeedingViewModel.SortSingleIsDidNotFinish, null, true)}";
                                // The double column is filled from main number 2 on, and the
                                // triple column only for main number 3. For main 2, the triple
                                // fields keep their defaults.
                                if (raceForReport.MainNumber >= 2)
                                {
                                    multiMainResultRecord.IsDoubleUsed = eventMultiMainSeedingViewModel.IsDoubleFinishUsed;
                                    multiMainResultRecord.DoubleFinish = eventMultiMainSeedingViewModel.DoubleFinish;
                                    multiMainResultRecord.DoubleResult = $"[{eventMultiMainSeedingViewModel.DoublePoints}] {DisplayHelper.RaceResult(eventMultiMainSeedingViewModel.SortDoubleIsDisqualified, eventMultiMainSeedingViewModel.SortDoubleLaps, eventMultiMainSeedingViewModel.SortDoubleTime, eventMultiMainSeedingViewModel.SortDoubleIsDidNotStart, eventMultiMainSeedingViewModel.SortDoubleIsFalseStart, eventMultiMainSeedingViewModel.SortDoubleIsDidNotFinish, null, true)}";
                                }
                                if (raceForReport.MainNumber == 3)
                                {
                                    multiMainResultRecord.IsTripleUsed = eventMultiMainSeedingViewModel.IsTripleFinishUsed;
                                    multiMainResultRecord.TripleFinish = eventMultiMainSeedingViewModel.TripleFinish;
                                    multiMainResultRecord.TripleResult = $"[{eventMultiMainSeedingViewModel.TriplePoints}] {DisplayHelper.RaceResult(eventMultiMainSeedingViewModel.SortTripleIsDisqualified, eventMultiMainSeedingViewModel.SortTripleLaps, eventMultiMainSeedingViewModel.SortTripleTime, eventMultiMainSeedingViewModel.SortTripleIsDidNotStart, eventMultiMainSeedingViewModel.SortTripleIsFalseStart, eventMultiMainSeedingViewModel.SortTripleIsDidNotFinish, null, true)}";
                                }

                                multiMainResultRecord.Result = eventMultiMainSeedingViewModel.Result;
                                multiMainResultRecord.TieBreaker = eventMultiMainSeedingViewModel.TieBreaker;

                                reportRaceResultMultiMainLists.Add(multiMainResultRecord);
                            }
                        }

                        reportRaceResultMultiMainLists.AddRange(multiMainResultsForRace);
                    }
				}
            }

            // Once all classes are done, overall sorting orders the race's rows purely by
            // position. Otherwise the rows are grouped by event class order and then ordered by
            // position, for example all class-order-1 rows by position, then the class-order-2
            // rows.
            if (raceSortingTypeForReport == RaceClassSortingType.ByOverallPosition)
            {
                reportRoundSubRaceClassFinalResults = reportRoundSubRaceClassFinalResults.OrderBy(x => x.Position).ToList();
            }
            else
            {
                reportRoundSubRaceClassFinalResults = reportRoundSubRaceClassFinalResults.OrderBy(x => x.EventRaceClassSettingsOrderNumber).ThenBy(x => x.Position).ToList();
            }
            // Rows are appended race by race, so their order in the data set follows the race
            // order chosen earlier.
            reportRaceResultLists.AddRange(reportRoundSubRaceClassFinalResults);
        }

        //Main Report Data Build
        reportData.ReportFileName = "RaceResultsReport.rdlc";
        reportData.IsLandscape = false;

        reportData.ReportDataSources = new Dictionary<string, object>();
        reportData.ReportDataSources.Add("RaceResultsRaceListDataSet", reportRaceLists);

        reportData.SubreportName = "RaceResultReport";
        reportData.SubreportFileName = "RaceResultReport.rdlc";
        reportData.SubreportDataSources = new Dictionary<string, object>();
        reportData.SubreportDataSources.Add("RaceResultListDataSet", reportRaceResultLists);
        reportData.SubreportDataSources.Add("RaceResultLapListDataSet", reportRaceResultLapLists);
        reportData.SubreportDataSources.Add("RaceResultTQListDataSet", reportRaceResultTQLists);
        reportData.SubreportDataSources.Add("RaceResultMultiMainListDataSet", reportRaceResultMultiMainLists);

        // The section flags are passed as "True" or "False" text. Whether the result, fastest-lap
        // and average-lap columns show is decided by the plan checks, not by the caller's options.
        reportData.Parameters = new Dictionary<string, string>
        {
            { "IsShowingTopQualifiers", isTQListInRaceResults.ToString() },
            { "IsShowingLapList", isLapsInRaceResults.ToString() },
            { "IsShowingResult", PlanTypeHelper.IsStatisticTypeResultAllowed().ToString() },
            { "IsShowingFastestLap", PlanTypeHelper.IsStatisticTypeFastestLapAllowed().ToString() },
            { "IsShowingAverageLap", PlanTypeHelper.IsStatisticTypeAverageLapAllowed().ToString() },
            { "Column1StatisticType", DisplayHelper.StatisticTypeReportDisplay(raceResultColumn1StatisticType) },
            { "Column2StatisticType", DisplayHelper.StatisticTypeReportDisplay(raceResultColumn2StatisticType) },
            { "Column3StatisticType", DisplayHelper.StatisticTypeReportDisplay(raceResultColumn3StatisticType) },
            { "Column4StatisticType", DisplayHelper.StatisticTypeReportDisplay(raceResultColumn4StatisticType) },
            { "Title", DisplayHelper.RoundResultTitle(ScoringEngineGlobal.SoftwareEdition, roundForReport) }
        };
        // Event-wide parameters are added after the round-specific ones, into the same ReportData.
        ReportHelper.PopulateGlobalParameters(reportData, eventForReport);
        // The export name uses the round's OrderNumber. For example, round 3 gives
        // "RoundResult-Round3".
        reportData.ExportFileName = $"RoundResult-Round{roundForReport.OrderNumber.ToString()}";

        return reportData;
    }
}
