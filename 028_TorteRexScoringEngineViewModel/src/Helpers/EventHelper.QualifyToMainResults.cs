/*
 * Builds the final standings for one qualify-to-main event as a flat list of FinalResult rows, one
 * per driver and class, each with track and event details, main-race outcome and qualifying
 * summary. All main-round races, entries, valid laps, registrations and drivers are loaded in bulk
 * up front; each branch then only filters those lists in memory. Classes are walked in event
 * order, and each class's main type decides whether it is ranked by letter mains, by ladder
 * fractions or by bracket rounds. Each class's rows are collected in a local buffer and then
 * numbered 1..n by each driver's first appearance. Last chance qualifier drivers and drivers who
 * only qualified are appended afterwards, numbered after the rows their class already has.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
  public static partial class EventHelper
  {
    /// <summary>
    /// Returns rows grouped per class in event order, followed by any last chance qualifier rows
    /// and then qualifying-only rows. An empty list comes back when the event, its track or its
    /// active main round cannot be found, or when completion is required and the event is not
    /// complete. Each driver and class pair should appear once, because every append path first
    /// checks finalResults for that pair or deduplicates within its class buffer.
    /// </summary>
    private static List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> GenerateFinalResultsForEventQualifyToMain(long eventLID, bool isCompleteRequired)
    {
      // Shared accumulator for every branch. Besides being returned, it is searched to skip
      // drivers already ranked and counted to number the last chance and qualifying-only rows, so
      // the order in which rows are added matters.
      List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> finalResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>();
      TorteRex.ScoringEngine.Model.Event eventModel = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetEvent(eventLID);
      // && binds tighter than ||, so the completion test applies only when isCompleteRequired is
      // true. For example, an incomplete QualifyToMain event with isCompleteRequired false is
      // still processed and yields provisional standings.
      if (eventModel == null || eventModel.Type != EventType.QualifyToMain || isCompleteRequired && !eventModel.IsComplete)
        return finalResults;
      // This class list is passed to every seeding call below, so the qualifying, super pole and
      // last chance seeding lists cover all classes in the event, not just the class being
      // handled.
      List<long> raceClassLIDsForEvent = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceClassLIDsInEventLIDsInOrder(eventLID);
      // The Main round point rule and position points are fetched once and passed unchanged to
      // every CalculateMultiMainResultsForRace and SortMultiMainResultsForRace call in all three
      // branches.
      TorteRex.ScoringEngine.Model.EventRoundTypePointRule eventRoundTypePointRuleForMain = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.Main);
      List<TorteRex.ScoringEngine.Model.EventRoundTypePositionPoint> eventRoundTypePositionPointsForMain = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, RoundType.Main);
      TorteRex.ScoringEngine.Model.Track track = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetTrack(eventModel.TrackLID);
      if (track == null)
        return finalResults;
      // Only the active main round is used. Without one the method returns an empty list, so even
      // drivers who have qualifying results get no row.
      TorteRex.ScoringEngine.Model.Round mainRound = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRoundActiveMain(eventLID);
      if (mainRound == null)
        return finalResults;
      List<TorteRex.ScoringEngine.Model.RaceClass> raceClassesInEvent = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(eventModel.LID);
      List<TorteRex.ScoringEngine.Model.EventRaceClassSetting> eventRaceClassSettings = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventModel.LID);
      // Qualifying seeding for the whole event, built once with no seeding type, round or limits
      // supplied. Every main-race row looks up its qualifying position, points and top-qualifier
      // flag here by driver and class, and the final pass uses it to add drivers who never reached
      // a main.
      List<EventSeedingViewModel> eventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, ClassRaceCreationType.Single, ClassRaceCreationGroupingType.None, raceClassLIDsForEvent, new MainSeedingType?(), false, new long?(), new long?(), new RoundType?(), new MainSeedingTieBreakerRule?(), new long?(), new long?(), new int?(), new int?(), new int?(), new int?(), new int?(), new int?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), true);
      // From here to the seed positions, all data for the main round is loaded once. The class
      // loop below narrows these lists per race instead of going back to the DataManager for each
      // race.
      List<TorteRex.ScoringEngine.Model.Race> mainRaces = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(mainRound.LID);
      List<long> raceLIDs = Enumerable.ToList<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.Race, long>(mainRaces, x => x.LID));
      List<TorteRex.ScoringEngine.Model.RaceEntry> raceEntriesForRaceLIDs = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);
      List<long> raceEntryLIDs = Enumerable.ToList<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForRaceLIDs, x => x.LID));
      List<TorteRex.ScoringEngine.Model.RaceLap> racelapsForRaceEntries = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(raceEntryLIDs);
      List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationsForRaceLIDs = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByRaceLIDList(raceLIDs);
      List<long> eventRegistrationLIDs = Enumerable.ToList<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.EventRegistration, long>(eventRegistrationsForRaceLIDs, x => x.LID));
      List<TorteRex.ScoringEngine.Model.Driver> driversForEventRegistrations = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
      TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(eventRegistrationLIDs);
      // Seed positions for the main round, passed to every CalculateMultiMainResultsForRace call
      // so that each branch works from the same seeding.
      List<ValueTuple<long, long?>> seedPositionsForMainRound = EventHelper.GenerateSeedPositionsForMainRound(eventLID);
      foreach (TorteRex.ScoringEngine.Model.RaceClass raceClass in raceClassesInEvent)
      {
        TorteRex.ScoringEngine.Model.RaceClass raceClassInEvent = raceClass;
        // A class with no races in the main round, or with no setting in eventRaceClassSettings,
        // is skipped here. Its drivers can still get rows from the last chance qualifier or
        // qualifying-only passes at the end.
        List<TorteRex.ScoringEngine.Model.Race> raceClassRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(mainRaces, x => x.RaceClassLID == raceClassInEvent.LID));
        if (raceClassRaces.Count != 0)
        {
          TorteRex.ScoringEngine.Model.EventRaceClassSetting eventRaceClassSetting = Enumerable.FirstOrDefault<TorteRex.ScoringEngine.Model.EventRaceClassSetting>(Enumerable.Where<TorteRex.ScoringEngine.Model.EventRaceClassSetting>(eventRaceClassSettings, x => x.RaceClassLID == raceClassInEvent.LID));
          if (eventRaceClassSetting != null)
          {
            // Single main type: each letter main (A, B, C and so on) may be run several times, and
            // its runs are scored together as one multi-main set.
            if (eventRaceClassSetting.MainType == MainType.Single)
            {
              // One race per letter is picked by taking only the first run of each letter, then
              // ordered by MainLetter text. This order is the ranking order, so drivers in the A
              // main are numbered ahead of those in the B main.
              List<TorteRex.ScoringEngine.Model.Race> mainRacesForRaceClassOrderedByMainLetter = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.OrderBy<TorteRex.ScoringEngine.Model.Race, string>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.MainNumber.Value == 1L), x => x.MainLetter));
              List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> mainLetterResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>();
              foreach (TorteRex.ScoringEngine.Model.Race race in mainRacesForRaceClassOrderedByMainLetter)
              {
                TorteRex.ScoringEngine.Model.Race mainRaceForRaceClassOrderByMainLetter = race;
                // The run with the highest MainNumber for this letter. If the A main was run three
                // times as A1, A2 and A3, this is A3, and its MainNumber of 3 is later passed as
                // the number of runs to sort by.
                TorteRex.ScoringEngine.Model.Race mainRaceOverall = Enumerable.FirstOrDefault<TorteRex.ScoringEngine.Model.Race>(Enumerable.Take<TorteRex.ScoringEngine.Model.Race>(Enumerable.OrderByDescending<TorteRex.ScoringEngine.Model.Race, long?>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.MainLetter == mainRaceForRaceClassOrderByMainLetter.MainLetter), x => x.MainNumber), 1));
                // Every run of the current letter, such as A1, A2 and A3, scored together as one
                // set.
                List<TorteRex.ScoringEngine.Model.Race> mainRacesForRace = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.MainLetter == mainRaceForRaceClassOrderByMainLetter.MainLetter));
                // Each filter feeds the next: entries in this letter's runs, then the laps of
                // those entries, then the registrations behind the entries, then the drivers of
                // those registrations. The calculation therefore sees only data for the drivers
                // who raced this letter.
                List<TorteRex.ScoringEngine.Model.RaceEntry> raceEntriesForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceEntry>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceEntry>(raceEntriesForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.Race, long>(mainRacesForRace, y => y.LID), x.RaceLID)));
                List<TorteRex.ScoringEngine.Model.RaceLap> racelaps = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceLap>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceLap>(racelapsForRaceEntries, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.LID), x.RaceEntryLID)));
                List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationsForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.EventRegistration>(Enumerable.Where<TorteRex.ScoringEngine.Model.EventRegistration>(eventRegistrationsForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.EventRegistrationLID), x.LID)));
                List<TorteRex.ScoringEngine.Model.Driver> driversForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Driver>(Enumerable.Where<TorteRex.ScoringEngine.Model.Driver>(driversForEventRegistrations, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.EventRegistration, long>(eventRegistrationsForMainRaces, y => y.DriverLID), x.LID)));
                // Per-driver totals across all runs of the letter are calculated first; the
                // following call orders them as a single main using the event's letter double,
                // letter triple and bracket tie-breaker rules.
                List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> rawMultiMainResults = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule, mainRaceOverall, mainRound, mainRacesForRace, raceEntriesForMainRaces, racelaps, eventRegistrationsForMainRaces, driversForMainRaces, true, seedPositionsForMainRound);
                // The MainNumber of the last run tells the sort how many runs count. For example,
                // a letter run twice passes 2, so both runs' points feed the ordering.
                List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> multiMainResultsForRace = RaceHelper.SortMultiMainResultsForRace(RaceType.MainSingle, rawMultiMainResults, eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, mainRaceOverall.MainNumber.Value, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule);
                foreach (TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel multiMainResultForRace in multiMainResultsForRace)
                {
                  TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel resultForRace = multiMainResultForRace;
                  TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
                  finalResult.TrackLID = eventModel.TrackLID;
                  finalResult.EventLID = eventModel.LID;
                  finalResult.TrackName = track.Name;
                  finalResult.EventName = eventModel.Name;
                  finalResult.EventStartDate = eventModel.StartDateTime;
                  finalResult.DriverID = resultForRace.DriverID;
                  finalResult.DriverLID = resultForRace.DriverLID;
                  finalResult.DriverCalneVoPilotID = resultForRace.CalneVoPilotID;
                  finalResult.RaceClassLID = resultForRace.EventRegistrationRaceClassLID;
                  finalResult.Region = resultForRace.EventRegistrationRegion;
                  finalResult.FENNELIXSkillLevel = resultForRace.EventRegistrationFENNELIXSkillLevel;
                  finalResult.FENNELIXIsYoungJunior = resultForRace.EventRegistrationFENNELIXIsYoungJunior;
                  finalResult.FENNELIXIsJunior = resultForRace.EventRegistrationFENNELIXIsJunior;
                  finalResult.FENNELIXIsMasters = resultForRace.EventRegistrationFENNELIXIsMasters;
                  finalResult.IsValidFinish = true;
                  finalResult.RaceDisplay = DisplayHelper.RaceInformationDisplay(mainRaceForRaceClassOrderByMainLetter, false);
                  finalResult.IsInMainRound = true;
                  // Ladder fractions apply only to multi mains, so single-main rows leave
                  // MainLadderFraction null.
                  finalResult.MainLadderFraction = new long?();
                  finalResult.MainIsDisqualified = resultForRace.IsDisqualified;
                  finalResult.MainIsDidNotStart = resultForRace.IsDidNotStart;
                  finalResult.MainIsDidNotFinish = resultForRace.IsDidNotFinish;
                  finalResult.MainLapsInFirst = resultForRace.MainLapsInFirst;
                  finalResult.MainLapsInSecond = resultForRace.MainLapsInSecond;
                  finalResult.MainLapsInThird = resultForRace.MainLapsInThird;
                  finalResult.MainLaps = resultForRace.MainLaps;
                  finalResult.MainLapsAheadOfNext = resultForRace.MainLapsAheadOfNext;
                  finalResult.MainTimeAheadOfNext = resultForRace.MainTimeAheadOfNext;
                  finalResult.MainTotalPoints = resultForRace.SortTotalPoints;
                  finalResult.MainTieBreakerValue = resultForRace.TieBreaker;
                  // Shows the main total and tie-breaker as "[points] tiebreaker". For example, 7
                  // points with a tie-breaker value of "22/5:01.3" yields "[7] 22/5:01.3".
                  finalResult.Result = string.Format("[{0}] {1}", (object) finalResult.MainTotalPoints, (object) finalResult.MainTieBreakerValue);
                  finalResult.MultiMainCount = resultForRace.MultiMainCount;
                  finalResult.SingleMainRaceID = resultForRace.SingleRaceID;
                  finalResult.SingleMainRaceLID = resultForRace.SingleRaceLID;
                  // The finish position and points for up to three runs are copied from the sorted
                  // fields; the race ID and LID for each run are taken as they come from the
                  // multi-main result.
                  finalResult.SingleMainPosition = new long?(resultForRace.SortSingleFinish);
                  finalResult.SingleMainPoints = new Decimal?(resultForRace.SortSinglePoints);
                  finalResult.DoubleMainRaceID = resultForRace.DoubleRaceID;
                  finalResult.DoubleMainRaceLID = resultForRace.DoubleRaceLID;
                  finalResult.DoubleMainPosition = new long?(resultForRace.SortDoubleFinish);
                  finalResult.DoubleMainPoints = new Decimal?(resultForRace.SortDoublePoints);
                  finalResult.TripleMainRaceID = resultForRace.TripleRaceID;
                  finalResult.TripleMainRaceLID = resultForRace.TripleRaceLID;
                  finalResult.TripleMainPosition = new long?(resultForRace.SortTripleFinish);
                  finalResult.TripleMainPoints = new Decimal?(resultForRace.SortTriplePoints);
                  // Qualifying data is matched on both driver and class, so a driver entered in
                  // two classes gets the seeding row for the class of this registration.
                  EventSeedingViewModel seedingViewModel = Enumerable.FirstOrDefault<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(eventSeedingViewModels, x => x.EventRegistration.DriverLID == resultForRace.DriverLID && x.EventRegistration.RaceClassLID == resultForRace.EventRegistrationRaceClassLID));
                  // A driver missing from the qualifying seeding gets an empty qualifying list and
                  // a position and points of zero, so a QualifyingPosition of 0 marks "not found".
                  if (seedingViewModel == null)
                  {
                    finalResult.QualifyingResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.QualifyingResult>();
                    finalResult.QualifyingPosition = 0L;
                    finalResult.QualifyingTotalPoints = Decimal.Zero;
                    finalResult.IsTopQualifier = false;
                  }
                  else
                  {
                    finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(seedingViewModel.EventMainSeedingRoundResultViewModels);
                    finalResult.QualifyingPosition = seedingViewModel.SortPosition;
                    finalResult.QualifyingTotalPoints = seedingViewModel.SortTotalPoints;
                    // Top qualifier requires a sort position of 1 and also that the seeding row is
                    // marked as the sorted display record; position 1 alone is not enough.
                    if (seedingViewModel.SortPosition == 1L && seedingViewModel.IsSortedDisplayRecord)
                      finalResult.IsTopQualifier = true;
                    else
                      finalResult.IsTopQualifier = false;
                  }
                  mainLetterResults.Add(finalResult);
                }
              }
              // Renumbers the letter-main rows per class. Distinct keeps class LIDs and driver
              // LIDs in order of first appearance, so rows stay in letter order then sorted order.
              // For example, three drivers in the A main and two in the B main become positions 1
              // to 3 and 4 to 5.
              foreach (long resultsForEventRegistrationRaceClassLid in Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(mainLetterResults, x => x.RaceClassLID))))
              {
                List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> classResults = Enumerable.ToList<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(mainLetterResults, x => x.RaceClassLID == resultsForEventRegistrationRaceClassLid));
                List<long> uniqueDriverLIDsForEventRegistrations = Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(classResults, x => x.DriverLID)));
                long position = 1;
                foreach (long uniqueDriverLid in uniqueDriverLIDsForEventRegistrations)
                {
                  // If a driver appears in more than one letter's results, only the first row is
                  // ranked and added; later rows for that driver are dropped.
                  TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult result = Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(classResults, x => x.DriverLID == uniqueDriverLid));
                  if (result != null)
                  {
                    // Each kept row is given the next position in its class and only then moved
                    // into finalResults, so finalResults never holds unnumbered letter-main rows.
                    result.Position = position;
                    finalResults.Add(result);
                    ++position;
                  }
                }
              }
            }
            else if (eventRaceClassSetting.MainType == MainType.Multi)
            {
              // Class-level buffer for multi (ladder) mains. It collects ladder fraction rows and
              // any super pole rows in processing order before they are numbered and moved into
              // finalResults.
              List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> fiveOrTenMainResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>();
              // Fractions are visited starting from 1, and each visited fraction's races are
              // removed from raceClassRaces. The loop ends only once every race has been removed,
              // so it depends on GetNextMainLadderFraction eventually stepping to every fraction
              // value that the class's races carry.
              long mainLadderFractionToLoop = 1;
              while (raceClassRaces.Count > 0)
              {
                // Super pole rows are inserted when fraction 2 is reached and before its races are
                // handled. After renumbering they therefore rank below fraction 1 drivers and
                // above fraction 2 drivers.
                if (mainLadderFractionToLoop == 2L && eventModel.IsUsingSuperPole)
                {
                  // Seeding for the SuperPole round, built with 1 as the seventh argument and
                  // covering every class in raceClassLIDsForEvent, not only the current class.
                  List<EventSeedingViewModel> superPoleSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, ClassRaceCreationType.Single, ClassRaceCreationGroupingType.None, raceClassLIDsForEvent, new MainSeedingType?(), false, new long?(1L), new long?(), new RoundType?(RoundType.SuperPole), new MainSeedingTieBreakerRule?(), new long?(), new long?(), new int?(), new int?(), new int?(), new int?(), new int?(), new int?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), true);
                  // Race entries in the SuperPole round for the seeded registrations. The next
                  // line uses them to keep only registrations that actually have a super pole
                  // entry.
                  List<TorteRex.ScoringEngine.Model.RaceEntry> raceEntriesInSuperPole = TorteRex.ScoringEngine.ViewModel.ScoringEngineGlobal.DataManager.GetRaceEntriesByEventRegistrationLIDListRoundType(Enumerable.ToList<long>(Enumerable.Select<EventSeedingViewModel, long>(superPoleSeedingViewModels, x => x.EventRegistration.LID)), RoundType.SuperPole);
                  superPoleSeedingViewModels = Enumerable.ToList<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(superPoleSeedingViewModels, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesInSuperPole, y => y.EventRegistrationLID), x.EventRegistration.LID)));
                  foreach (EventSeedingViewModel superPoleSeedingViewModel in superPoleSeedingViewModels)
                  {
                    EventSeedingViewModel eventSeedingViewModelForSuperPole = superPoleSeedingViewModel;
                    // Skips drivers who already have a row for this class in finalResults. The
                    // check does not look at fiveOrTenMainResults; duplicates within the buffer
                    // are resolved during renumbering, which keeps each driver's first row.
                    if (Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.DriverLID == eventSeedingViewModelForSuperPole.EventRegistration.DriverLID && x.RaceClassLID == eventSeedingViewModelForSuperPole.EventRegistration.RaceClassLID)) == null)
                    {
                      TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
                      // Provisional position: one more than the rows this class already has in
                      // finalResults. The row goes into fiveOrTenMainResults, so the renumbering
                      // below replaces this value.
                      finalResult.Position = Enumerable.Count<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.RaceClassLID == eventSeedingViewModelForSuperPole.EventRegistration.RaceClassLID)) + 1L;
                      finalResult.TrackLID = eventModel.TrackLID;
                      finalResult.EventLID = eventModel.LID;
                      finalResult.TrackName = track.Name;
                      finalResult.EventName = eventModel.Name;
                      finalResult.EventStartDate = eventModel.StartDateTime;
                      // A missing DriverID on the seeding row is stored as 0 rather than null.
                      finalResult.DriverID = new long?(eventSeedingViewModelForSuperPole.DriverID ?? 0L);
                      finalResult.DriverLID = eventSeedingViewModelForSuperPole.EventRegistration.DriverLID;
                      finalResult.DriverCalneVoPilotID = eventSeedingViewModelForSuperPole.DriverCalneVoPilotID;
                      finalResult.RaceClassLID = eventSeedingViewModelForSuperPole.EventRegistration.RaceClassLID;
                      finalResult.Region = eventSeedingViewModelForSuperPole.EventRegistration.Region;
                      finalResult.FENNELIXSkillLevel = eventSeedingViewModelForSuperPole.FENNELIXSkillLevel;
                      finalResult.FENNELIXIsYoungJunior = eventSeedingViewModelForSuperPole.FENNELIXIsYoungJunior;
                      finalResult.FENNELIXIsJunior = eventSeedingViewModelForSuperPole.FENNELIXIsJunior;
                      finalResult.FENNELIXIsMasters = eventSeedingViewModelForSuperPole.FENNELIXIsMasters;
                      finalResult.IsValidFinish = true;
                      // The display label is "LCQ " followed by the super pole sort position
                      // formatted by DisplayHelper.AddOrdinal.
                      finalResult.RaceDisplay = string.Format("LCQ {0}", (object) DisplayHelper.AddOrdinal(eventSeedingViewModelForSuperPole.SortPosition));
                      // Super pole drivers did not race in the main, so the main flag is false and
                      // every main-race count, time and point field is zeroed or cleared.
                      finalResult.IsInMainRound = false;
                      finalResult.MainLadderFraction = new long?();
                      finalResult.MainIsDisqualified = false;
                      finalResult.MainIsDidNotStart = false;
                      finalResult.MainIsDidNotFinish = false;
                      finalResult.MainLapsInFirst = 0L;
                      finalResult.MainLapsInSecond = 0L;
                      finalResult.MainLapsInThird = 0L;
                      finalResult.MainLaps = 0L;
                      finalResult.MainLapsAheadOfNext = 0L;
                      finalResult.MainTimeAheadOfNext = Decimal.Zero;
                      finalResult.MainTotalPoints = Decimal.Zero;
                      finalResult.MainTieBreakerValue = string.Empty;
                      // Result shows the super pole total points, then a race result text built
                      // from the first tie-breaker's disqualified, laps, time, did-not-start,
                      // false-start and did-not-finish fields.
                      finalResult.Result = string.Format("[{0}] {1}", (object) eventSeedingViewModelForSuperPole.TotalPoints, (object) DisplayHelper.RaceResult(eventSeedingViewModelForSuperPole.SortTieBreaker1IsDisqualified, eventSeedingViewModelForSuperPole.SortTieBreaker1CompletedLaps, eventSeedingViewModelForSuperPole.SortTieBreaker1CompletedTime, eventSeedingViewModelForSuperPole.SortTieBreaker1IsDidNotStart, eventSeedingViewModelForSuperPole.SortTieBreaker1IsFalseStart, eventSeedingViewModelForSuperPole.SortTieBreaker1IsDidNotFinish, (string) null, true));
                      finalResult.MultiMainCount = 0L;
                      finalResult.SingleMainRaceID = new long?();
                      finalResult.SingleMainRaceLID = new long?();
                      finalResult.SingleMainPosition = new long?();
                      finalResult.SingleMainPoints = new Decimal?();
                      finalResult.DoubleMainRaceID = new long?();
                      finalResult.DoubleMainRaceLID = new long?();
                      finalResult.DoubleMainPosition = new long?();
                      finalResult.DoubleMainPoints = new Decimal?();
                      finalResult.TripleMainRaceID = new long?();
                      finalResult.TripleMainRaceLID = new long?();
                      finalResult.TripleMainPosition = new long?();
                      finalResult.TripleMainPoints = new Decimal?();
                      // Matched through the view model's own DriverLID and RaceClassLID
                      // properties, not its EventRegistration; the other lookups use the result's
                      // driver and registration class.
                      EventSeedingViewModel seedingViewModel = Enumerable.FirstOrDefault<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(eventSeedingViewModels, x => x.EventRegistration.DriverLID == eventSeedingViewModelForSuperPole.DriverLID && x.EventRegistration.RaceClassLID == eventSeedingViewModelForSuperPole.RaceClassLID));
                      if (seedingViewModel == null)
                      {
                        finalResult.QualifyingResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.QualifyingResult>();
                        finalResult.QualifyingPosition = 0L;
                        finalResult.QualifyingTotalPoints = Decimal.Zero;
                        finalResult.IsTopQualifier = false;
                      }
                      else
                      {
                        finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(seedingViewModel.EventMainSeedingRoundResultViewModels);
                        finalResult.QualifyingPosition = seedingViewModel.SortPosition;
                        finalResult.QualifyingTotalPoints = seedingViewModel.SortTotalPoints;
                        if (seedingViewModel.SortPosition == 1L && seedingViewModel.IsSortedDisplayRecord)
                          finalResult.IsTopQualifier = true;
                        else
                          finalResult.IsTopQualifier = false;
                      }
                      fiveOrTenMainResults.Add(finalResult);
                    }
                  }
                }
                // Races of the current fraction. MainLadderFraction.Value is read for every
                // remaining race, so each race in a multi-main class must carry a fraction value.
                List<TorteRex.ScoringEngine.Model.Race> racesForLadderFraction = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.MainLadderFraction.Value == mainLadderFractionToLoop));
                // A fraction with no races consumes nothing. The loop just moves to the next
                // fraction and tests again, so gaps in the fraction sequence are stepped over.
                if (racesForLadderFraction.Count == 0)
                {
                  mainLadderFractionToLoop = RaceHelper.GetNextMainLadderFraction(mainLadderFractionToLoop);
                }
                else
                {
                  // Removing the fraction's races from raceClassRaces is what lets the while loop
                  // end. The list being iterated is racesForLadderFraction, so removal does not
                  // disturb the iteration.
                  foreach (TorteRex.ScoringEngine.Model.Race race in racesForLadderFraction.ToArray())
                    raceClassRaces.Remove(race);
                  List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> ladderFractionResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel>();
                  foreach (TorteRex.ScoringEngine.Model.Race race in racesForLadderFraction)
                  {
                    // Each race in a fraction is scored alone, as a set of one, rather than
                    // combined with other races.
                    List<TorteRex.ScoringEngine.Model.Race> mainRacesForRace = new List<TorteRex.ScoringEngine.Model.Race>()
                    {
                      race
                    };
                    List<TorteRex.ScoringEngine.Model.RaceEntry> raceEntriesForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceEntry>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceEntry>(raceEntriesForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.Race, long>(mainRacesForRace, y => y.LID), x.RaceLID)));
                    List<TorteRex.ScoringEngine.Model.RaceLap> racelaps = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceLap>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceLap>(racelapsForRaceEntries, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.LID), x.RaceEntryLID)));
                    List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationsForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.EventRegistration>(Enumerable.Where<TorteRex.ScoringEngine.Model.EventRegistration>(eventRegistrationsForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.EventRegistrationLID), x.LID)));
                    List<TorteRex.ScoringEngine.Model.Driver> driversForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Driver>(Enumerable.Where<TorteRex.ScoringEngine.Model.Driver>(driversForEventRegistrations, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.EventRegistration, long>(eventRegistrationsForMainRaces, y => y.DriverLID), x.LID)));
                    List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> multiMainResultsForRace = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule, race, mainRound, mainRacesForRace, raceEntriesForMainRaces, racelaps, eventRegistrationsForMainRaces, driversForMainRaces, true, seedPositionsForMainRound);
                    // Sorted as a double main with a run count of 1, so only this single race's
                    // result counts toward the order within the race.
                    List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> raceResultsVM = RaceHelper.SortMultiMainResultsForRace(RaceType.MainDouble, multiMainResultsForRace, eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, 1L, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule);
                    ladderFractionResults.AddRange(raceResultsVM);
                  }
                  // Merges all races of the fraction into one ranking: more laps first, then lower
                  // time. For example, 12 laps in 301.2, 12 laps in 300.5 and 11 laps in 290.0 end
                  // up ordered 300.5, then 301.2, then the 11-lap driver.
                  List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> sortedLadderFractionResults = Enumerable.ToList<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel>(Enumerable.ThenBy<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel, Decimal>(Enumerable.OrderByDescending<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel, long>(ladderFractionResults, x => x.SortSingleLaps), x => x.SortSingleTime));
                  foreach (TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel multiMainResultForLadderFraction in sortedLadderFractionResults)
                  {
                    TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel resultForLadderFraction = multiMainResultForLadderFraction;
                    // Drivers already ranked in finalResults (from an earlier class) are skipped.
                    // Duplicates within this class's buffer are left for the renumbering step,
                    // which keeps each driver's first row.
                    if (Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.DriverLID == resultForLadderFraction.DriverLID && x.RaceClassLID == resultForLadderFraction.EventRegistrationRaceClassLID)) == null)
                    {
                      TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
                      finalResult.TrackLID = eventModel.TrackLID;
                      finalResult.EventLID = eventModel.LID;
                      finalResult.TrackName = track.Name;
                      finalResult.EventName = eventModel.Name;
                      finalResult.EventStartDate = eventModel.StartDateTime;
                      finalResult.DriverID = new long?(resultForLadderFraction.DriverID ?? 0L);
                      finalResult.DriverLID = resultForLadderFraction.DriverLID;
                      finalResult.DriverCalneVoPilotID = resultForLadderFraction.CalneVoPilotID;
                      finalResult.RaceClassLID = resultForLadderFraction.EventRegistrationRaceClassLID;
                      finalResult.Region = resultForLadderFraction.EventRegistrationRegion;
                      finalResult.FENNELIXSkillLevel = resultForLadderFraction.EventRegistrationFENNELIXSkillLevel;
                      finalResult.FENNELIXIsYoungJunior = resultForLadderFraction.EventRegistrationFENNELIXIsYoungJunior;
                      finalResult.FENNELIXIsJunior = resultForLadderFraction.EventRegistrationFENNELIXIsJunior;
                      finalResult.FENNELIXIsMasters = resultForLadderFraction.EventRegistrationFENNELIXIsMasters;
                      finalResult.IsValidFinish = true;
                      // Display text and fraction come from the first race of the fraction, so
                      // every driver in the fraction shares the same label even when several races
                      // were run at that fraction.
                      finalResult.RaceDisplay = DisplayHelper.RaceInformationDisplay(racesForLadderFraction[0], false);
                      finalResult.IsInMainRound = true;
                      finalResult.MainLadderFraction = racesForLadderFraction[0].MainLadderFraction;
                      finalResult.MainIsDisqualified = resultForLadderFraction.IsDisqualified;
                      finalResult.MainIsDidNotStart = resultForLadderFraction.IsDidNotStart;
                      finalResult.MainIsDidNotFinish = resultForLadderFraction.IsDidNotFinish;
                      finalResult.MainLapsInFirst = resultForLadderFraction.MainLapsInFirst;
                      finalResult.MainLapsInSecond = resultForLadderFraction.MainLapsInSecond;
                      finalResult.MainLapsInThird = resultForLadderFraction.MainLapsInThird;
                      finalResult.MainLaps = resultForLadderFraction.MainLaps;
                      finalResult.MainLapsAheadOfNext = resultForLadderFraction.MainLapsAheadOfNext;
                      finalResult.MainTimeAheadOfNext = resultForLadderFraction.MainTimeAheadOfNext;
                      finalResult.MainTotalPoints = resultForLadderFraction.SortTotalPoints;
                      finalResult.MainTieBreakerValue = resultForLadderFraction.TieBreaker;
                      finalResult.Result = string.Format("[{0}] {1}", (object) finalResult.MainTotalPoints, (object) finalResult.MainTieBreakerValue);
                      // Ladder mains count as a single run: single-main fields are filled from the
                      // merged result, and double and triple fields are cleared.
                      finalResult.MultiMainCount = 1L;
                      finalResult.SingleMainRaceID = resultForLadderFraction.SingleRaceID;
                      finalResult.SingleMainRaceLID = resultForLadderFraction.SingleRaceLID;
                      finalResult.SingleMainPosition = new long?(resultForLadderFraction.SortSingleFinish);
                      finalResult.SingleMainPoints = new Decimal?(resultForLadderFraction.SortSinglePoints);
                      finalResult.DoubleMainRaceID = new long?();
                      finalResult.DoubleMainRaceLID = new long?();
                      finalResult.DoubleMainPosition = new long?();
                      finalResult.DoubleMainPoints = new Decimal?();
                      finalResult.TripleMainRaceID = new long?();
                      finalResult.TripleMainRaceLID = new long?();
                      finalResult.TripleMainPosition = new long?();
                      finalResult.TripleMainPoints = new Decimal?();
                      EventSeedingViewModel seedingViewModel = Enumerable.FirstOrDefault<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(eventSeedingViewModels, x => x.EventRegistration.DriverLID == resultForLadderFraction.DriverLID && x.EventRegistration.RaceClassLID == resultForLadderFraction.EventRegistrationRaceClassLID));
                      if (seedingViewModel == null)
                      {
                        finalResult.QualifyingResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.QualifyingResult>();
                        finalResult.QualifyingPosition = 0L;
                        finalResult.QualifyingTotalPoints = Decimal.Zero;
                        finalResult.IsTopQualifier = false;
                      }
                      else
                      {
                        finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(seedingViewModel.EventMainSeedingRoundResultViewModels);
                        finalResult.QualifyingPosition = seedingViewModel.SortPosition;
                        finalResult.QualifyingTotalPoints = seedingViewModel.SortTotalPoints;
                        if (seedingViewModel.SortPosition == 1L && seedingViewModel.IsSortedDisplayRecord)
                          finalResult.IsTopQualifier = true;
                        else
                          finalResult.IsTopQualifier = false;
                      }
                      fiveOrTenMainResults.Add(finalResult);
                    }
                  }
                  // Moves on to the next fraction only after this one's races have been consumed
                  // and turned into rows.
                  mainLadderFractionToLoop = RaceHelper.GetNextMainLadderFraction(mainLadderFractionToLoop);
                }
              }
              // Numbers the buffer per class by first appearance: fraction 1 rows first, then
              // super pole rows, then fraction 2 and later fractions in the order visited. A
              // driver with rows in several fractions keeps the earliest one.
              foreach (long resultsForEventRegistrationRaceClassLid in Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(fiveOrTenMainResults, x => x.RaceClassLID))))
              {
                List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> classResults = Enumerable.ToList<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(fiveOrTenMainResults, x => x.RaceClassLID == resultsForEventRegistrationRaceClassLid));
                List<long> uniqueDriverLIDsForEventRegistrations = Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(classResults, x => x.DriverLID)));
                long position = 1;
                foreach (long uniqueDriverLid in uniqueDriverLIDsForEventRegistrations)
                {
                  TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult result = Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(classResults, x => x.DriverLID == uniqueDriverLid));
                  if (result != null)
                  {
                    result.Position = position;
                    finalResults.Add(result);
                    ++position;
                  }
                }
              }
            }
            else if (eventRaceClassSetting.MainType == MainType.Bracket)
            {
              // Class-level buffer for bracket mains. Final round rows are added first, then rows
              // from earlier rounds, highest round number first.
              List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> bracketResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>();
              // The final round is the eliminator race with the highest BracketRoundOrderNumber.
              // Enumerable.Max with a selector throws InvalidOperationException on an empty
              // sequence, so a bracket class needs at least one numbered eliminator race.
              long finalBracketRoundOrderNumber = Enumerable.Max<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.BracketRoundType.GetValueOrDefault() == BracketRoundType.Eliminator && x.BracketRoundOrderNumber.HasValue), x => x.BracketRoundOrderNumber.Value);
              // Races of the final round ordered by MainNumber descending, so element 0 is the
              // final race with the highest MainNumber and serves as the overall race in the
              // calculation below.
              List<TorteRex.ScoringEngine.Model.Race> mainRacesForRaceClassFinal = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.OrderByDescending<TorteRex.ScoringEngine.Model.Race, long?>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.BracketRoundType.GetValueOrDefault() == BracketRoundType.Eliminator && x.BracketRoundOrderNumber == finalBracketRoundOrderNumber), x => x.MainNumber));
              List<TorteRex.ScoringEngine.Model.RaceEntry> raceEntriesForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceEntry>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceEntry>(raceEntriesForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.Race, long>(mainRacesForRaceClassFinal, y => y.LID), x.RaceLID)));
              List<TorteRex.ScoringEngine.Model.RaceLap> racelaps = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceLap>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceLap>(racelapsForRaceEntries, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.LID), x.RaceEntryLID)));
              List<TorteRex.ScoringEngine.Model.EventRegistration> eventRegistrationsForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.EventRegistration>(Enumerable.Where<TorteRex.ScoringEngine.Model.EventRegistration>(eventRegistrationsForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.EventRegistrationLID), x.LID)));
              List<TorteRex.ScoringEngine.Model.Driver> driversForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Driver>(Enumerable.Where<TorteRex.ScoringEngine.Model.Driver>(driversForEventRegistrations, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.EventRegistration, long>(eventRegistrationsForMainRaces, y => y.DriverLID), x.LID)));
              // All final-round races are scored together as one multi-main set, using the bracket
              // last-main tie-breaker rule among the rules passed in.
              List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> rawMultiMainResults = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule, mainRacesForRaceClassFinal[0], mainRound, mainRacesForRaceClassFinal, raceEntriesForMainRaces, racelaps, eventRegistrationsForMainRaces, driversForMainRaces, true, seedPositionsForMainRound);
              // The run count is the number of final-round races. For example, a final run three
              // times passes 3, so all three runs feed the ordering.
              List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> multiResultsForRace = RaceHelper.SortMultiMainResultsForRace(RaceType.MainBracket, rawMultiMainResults, eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, (long) Enumerable.Count<TorteRex.ScoringEngine.Model.Race>(mainRacesForRaceClassFinal), eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule);
              foreach (TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel multiMainResultForRace in multiResultsForRace)
              {
                TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel resultForRace = multiMainResultForRace;
                TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
                finalResult.TrackLID = eventModel.TrackLID;
                finalResult.EventLID = eventModel.LID;
                finalResult.TrackName = track.Name;
                finalResult.EventName = eventModel.Name;
                finalResult.EventStartDate = eventModel.StartDateTime;
                finalResult.DriverID = new long?(resultForRace.DriverID ?? 0L);
                finalResult.DriverLID = resultForRace.DriverLID;
                finalResult.DriverCalneVoPilotID = resultForRace.CalneVoPilotID;
                finalResult.RaceClassLID = resultForRace.EventRegistrationRaceClassLID;
                finalResult.Region = resultForRace.EventRegistrationRegion;
                finalResult.FENNELIXSkillLevel = resultForRace.EventRegistrationFENNELIXSkillLevel;
                finalResult.FENNELIXIsYoungJunior = resultForRace.EventRegistrationFENNELIXIsYoungJunior;
                finalResult.FENNELIXIsJunior = resultForRace.EventRegistrationFENNELIXIsJunior;
                finalResult.FENNELIXIsMasters = resultForRace.EventRegistrationFENNELIXIsMasters;
                finalResult.IsValidFinish = true;
                finalResult.RaceDisplay = DisplayHelper.RaceInformationDisplay(mainRacesForRaceClassFinal[0], false);
                finalResult.IsInMainRound = true;
                finalResult.MainLadderFraction = new long?();
                finalResult.MainIsDisqualified = resultForRace.IsDisqualified;
                finalResult.MainIsDidNotStart = resultForRace.IsDidNotStart;
                finalResult.MainIsDidNotFinish = resultForRace.IsDidNotFinish;
                finalResult.MainLapsInFirst = resultForRace.MainLapsInFirst;
                finalResult.MainLapsInSecond = resultForRace.MainLapsInSecond;
                finalResult.MainLapsInThird = resultForRace.MainLapsInThird;
                finalResult.MainLaps = resultForRace.MainLaps;
                finalResult.MainLapsAheadOfNext = resultForRace.MainLapsAheadOfNext;
                finalResult.MainTimeAheadOfNext = resultForRace.MainTimeAheadOfNext;
                finalResult.MainTotalPoints = resultForRace.SortTotalPoints;
                finalResult.MainTieBreakerValue = resultForRace.TieBreaker;
                // Winners flagged by ChaseTheAceWinner get a "CTA " prefix. For example, 2 points,
                // a tie-breaker "T" and elapsed time "E" give "CTA [2] [T] E", or "[2] [T] E"
                // without the flag.
                string chaseAceText = resultForRace.ChaseTheAceWinner ? "CTA " : string.Empty;
                finalResult.Result = string.Format("{0}[{1}] [{2}] {3}", (object) chaseAceText, (object) finalResult.MainTotalPoints, (object) finalResult.MainTieBreakerValue, (object) resultForRace.FinalElapsedTime);
                finalResult.MultiMainCount = 1L;
                finalResult.SingleMainRaceID = resultForRace.SingleRaceID;
                finalResult.SingleMainRaceLID = resultForRace.SingleRaceLID;
                finalResult.SingleMainPosition = new long?(resultForRace.SortSingleFinish);
                finalResult.SingleMainPoints = new Decimal?(resultForRace.SortSinglePoints);
                finalResult.DoubleMainRaceID = new long?();
                finalResult.DoubleMainRaceLID = new long?();
                finalResult.DoubleMainPosition = new long?();
                finalResult.DoubleMainPoints = new Decimal?();
                finalResult.TripleMainRaceID = new long?();
                finalResult.TripleMainRaceLID = new long?();
                finalResult.TripleMainPosition = new long?();
                finalResult.TripleMainPoints = new Decimal?();
                EventSeedingViewModel seedingViewModel = Enumerable.FirstOrDefault<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(eventSeedingViewModels, x => x.EventRegistration.DriverLID == resultForRace.DriverLID && x.EventRegistration.RaceClassLID == resultForRace.EventRegistrationRaceClassLID));
                if (seedingViewModel == null)
                {
                  finalResult.QualifyingResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.QualifyingResult>();
                  finalResult.QualifyingPosition = 0L;
                  finalResult.QualifyingTotalPoints = Decimal.Zero;
                  finalResult.IsTopQualifier = false;
                }
                else
                {
                  finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(seedingViewModel.EventMainSeedingRoundResultViewModels);
                  finalResult.QualifyingPosition = seedingViewModel.SortPosition;
                  finalResult.QualifyingTotalPoints = seedingViewModel.SortTotalPoints;
                  if (seedingViewModel.SortPosition == 1L && seedingViewModel.IsSortedDisplayRecord)
                    finalResult.IsTopQualifier = true;
                  else
                    finalResult.IsTopQualifier = false;
                }
                bracketResults.Add(finalResult);
              }
              // Starts empty; the switch below fills it only for single or double elimination.
              List<TorteRex.ScoringEngine.Model.Race> bracketRaces = new List<TorteRex.ScoringEngine.Model.Race>();
              // Single elimination ranks the earlier eliminator rounds. Double elimination ranks
              // the losers-side rounds. Any other bracket type leaves bracketRaces empty, so only
              // the final round is ranked.
              switch (eventRaceClassSetting.BracketType)
              {
                case BracketType.SingleElimination:
                  bracketRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.OrderByDescending<TorteRex.ScoringEngine.Model.Race, long?>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.BracketRoundType.GetValueOrDefault() == BracketRoundType.Eliminator && x.BracketRoundOrderNumber.HasValue), x => x.BracketRoundOrderNumber));
                  break;
                case BracketType.DoubleElimination:
                  bracketRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.OrderByDescending<TorteRex.ScoringEngine.Model.Race, long?>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(raceClassRaces, x => x.BracketRoundType.GetValueOrDefault() == BracketRoundType.Losers && x.BracketRoundOrderNumber.HasValue), x => x.BracketRoundOrderNumber));
                  break;
              }
              // Drops the final-round races already ranked above so they are not scored again.
              // Except uses default equality, and these are the same Race objects taken from
              // raceClassRaces.
              List<TorteRex.ScoringEngine.Model.Race> remainingBracketRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.Except<TorteRex.ScoringEngine.Model.Race>(bracketRaces, mainRacesForRaceClassFinal));
              if (remainingBracketRaces.Count > 0)
              {
                // Counting starts at the highest round number among the remaining races and runs
                // down to 1.
                int bracketRoundOrderNumber = (int) Enumerable.Max<TorteRex.ScoringEngine.Model.Race>(remainingBracketRaces, x => x.BracketRoundOrderNumber).Value;
                // Rounds are visited from highest to lowest, so drivers knocked out later rank
                // above those knocked out earlier. Round numbers below 1 are never visited, and
                // missing numbers are passed over by the empty check.
                while (bracketRoundOrderNumber >= 1)
                {
                  List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> bracketRoundResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel>();
                  // Races of the current round. The null-lifted comparison leaves out races whose
                  // order number is null.
                  List<TorteRex.ScoringEngine.Model.Race> bracketRoundRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(remainingBracketRaces, x => x.BracketRoundOrderNumber == (long) bracketRoundOrderNumber));
                  if (bracketRoundRaces.Count != 0)
                  {
                    foreach (TorteRex.ScoringEngine.Model.Race race in bracketRoundRaces)
                    {
                      List<TorteRex.ScoringEngine.Model.Race> mainRacesForRace = new List<TorteRex.ScoringEngine.Model.Race>()
                      {
                        race
                      };
                      // Reuses the variables filled for the final round; each race overwrites them
                      // with data for just that race.
                      raceEntriesForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceEntry>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceEntry>(raceEntriesForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.Race, long>(mainRacesForRace, y => y.LID), x.RaceLID)));
                      racelaps = Enumerable.ToList<TorteRex.ScoringEngine.Model.RaceLap>(Enumerable.Where<TorteRex.ScoringEngine.Model.RaceLap>(racelapsForRaceEntries, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.LID), x.RaceEntryLID)));
                      eventRegistrationsForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.EventRegistration>(Enumerable.Where<TorteRex.ScoringEngine.Model.EventRegistration>(eventRegistrationsForRaceLIDs, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.RaceEntry, long>(raceEntriesForMainRaces, y => y.EventRegistrationLID), x.LID)));
                      driversForMainRaces = Enumerable.ToList<TorteRex.ScoringEngine.Model.Driver>(Enumerable.Where<TorteRex.ScoringEngine.Model.Driver>(driversForEventRegistrations, x => Enumerable.Contains<long>(Enumerable.Select<TorteRex.ScoringEngine.Model.EventRegistration, long>(eventRegistrationsForMainRaces, y => y.DriverLID), x.LID)));
                      List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> multiMainResultsForRace = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule, race, mainRound, mainRacesForRace, raceEntriesForMainRaces, racelaps, eventRegistrationsForMainRaces, driversForMainRaces, true, seedPositionsForMainRound);
                      bracketRoundResults.AddRange(multiMainResultsForRace);
                    }
                    // All races of one round are sorted together as a bracket main with a run
                    // count of 1, so drivers from parallel races in the same round are ranked
                    // against each other.
                    List<TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel> sortedBracketRoundResults = RaceHelper.SortMultiMainResultsForRace(RaceType.MainBracket, bracketRoundResults, eventRoundTypePointRuleForMain, eventRoundTypePositionPointsForMain, 1L, eventModel.LetterDoubleMainResultTieBreakerRule, eventModel.LetterTripleMainResultTieBreakerRule, eventModel.BracketLastMainResultTieBreakerRule);
                    foreach (TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel multiMainResultForRace in sortedBracketRoundResults)
                    {
                      TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses.EventMultiMainSeedingViewModel resultForRace = multiMainResultForRace;
                      // The race each row came from, found by SingleRaceLID. First throws if no
                      // race in the round matches, so every sorted row must come from one of
                      // bracketRoundRaces.
                      TorteRex.ScoringEngine.Model.Race bracketRace = Enumerable.First<TorteRex.ScoringEngine.Model.Race>(Enumerable.Where<TorteRex.ScoringEngine.Model.Race>(bracketRoundRaces, x => x.LID == resultForRace.SingleRaceLID));
                      TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
                      finalResult.TrackLID = eventModel.TrackLID;
                      finalResult.EventLID = eventModel.LID;
                      finalResult.TrackName = track.Name;
                      finalResult.EventName = eventModel.Name;
                      finalResult.EventStartDate = eventModel.StartDateTime;
                      finalResult.DriverID = new long?(resultForRace.DriverID ?? 0L);
                      finalResult.DriverLID = resultForRace.DriverLID;
                      finalResult.DriverCalneVoPilotID = resultForRace.CalneVoPilotID;
                      finalResult.RaceClassLID = resultForRace.EventRegistrationRaceClassLID;
                      finalResult.Region = resultForRace.EventRegistrationRegion;
                      finalResult.FENNELIXSkillLevel = resultForRace.EventRegistrationFENNELIXSkillLevel;
                      finalResult.FENNELIXIsYoungJunior = resultForRace.EventRegistrationFENNELIXIsYoungJunior;
                      finalResult.FENNELIXIsJunior = resultForRace.EventRegistrationFENNELIXIsJunior;
                      finalResult.FENNELIXIsMasters = resultForRace.EventRegistrationFENNELIXIsMasters;
                      finalResult.IsValidFinish = true;
                      // The true flag is passed here for earlier rounds, while the final round's
                      // display passes false.
                      finalResult.RaceDisplay = DisplayHelper.RaceInformationDisplay(bracketRace, true);
                      finalResult.IsInMainRound = true;
                      finalResult.MainLadderFraction = new long?();
                      finalResult.MainIsDisqualified = resultForRace.IsDisqualified;
                      finalResult.MainIsDidNotStart = resultForRace.IsDidNotStart;
                      finalResult.MainIsDidNotFinish = resultForRace.IsDidNotFinish;
                      finalResult.MainLapsInFirst = resultForRace.MainLapsInFirst;
                      finalResult.MainLapsInSecond = resultForRace.MainLapsInSecond;
                      finalResult.MainLapsInThird = resultForRace.MainLapsInThird;
                      finalResult.MainLaps = resultForRace.MainLaps;
                      finalResult.MainLapsAheadOfNext = resultForRace.MainLapsAheadOfNext;
                      finalResult.MainTimeAheadOfNext = resultForRace.MainTimeAheadOfNext;
                      finalResult.MainTotalPoints = resultForRace.SortTotalPoints;
                      finalResult.MainTieBreakerValue = resultForRace.TieBreaker;
                      // Earlier rounds show "[points] tiebreaker elapsed" with no brackets around
                      // the tie-breaker and no "CTA" prefix.
                      finalResult.Result = string.Format("[{0}] {1} {2}", (object) finalResult.MainTotalPoints, (object) finalResult.MainTieBreakerValue, (object) resultForRace.FinalElapsedTime);
                      finalResult.MultiMainCount = 1L;
                      finalResult.SingleMainRaceID = resultForRace.SingleRaceID;
                      finalResult.SingleMainRaceLID = resultForRace.SingleRaceLID;
                      finalResult.SingleMainPosition = new long?(resultForRace.SortSingleFinish);
                      finalResult.SingleMainPoints = new Decimal?(resultForRace.SortSinglePoints);
                      finalResult.DoubleMainRaceID = new long?();
                      finalResult.DoubleMainRaceLID = new long?();
                      finalResult.DoubleMainPosition = new long?();
                      finalResult.DoubleMainPoints = new Decimal?();
                      finalResult.TripleMainRaceID = new long?();
                      finalResult.TripleMainRaceLID = new long?();
                      finalResult.TripleMainPosition = new long?();
                      finalResult.TripleMainPoints = new Decimal?();
                      EventSeedingViewModel seedingViewModel = Enumerable.FirstOrDefault<EventSeedingViewModel>(Enumerable.Where<EventSeedingViewModel>(eventSeedingViewModels, x => x.EventRegistration.DriverLID == resultForRace.DriverLID && x.EventRegistration.RaceClassLID == resultForRace.EventRegistrationRaceClassLID));
                      if (seedingViewModel == null)
                      {
                        finalResult.QualifyingResults = new List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.QualifyingResult>();
                        finalResult.QualifyingPosition = 0L;
                        finalResult.QualifyingTotalPoints = Decimal.Zero;
                        finalResult.IsTopQualifier = false;
                      }
                      else
                      {
                        finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(seedingViewModel.EventMainSeedingRoundResultViewModels);
                        finalResult.QualifyingPosition = seedingViewModel.SortPosition;
                        finalResult.QualifyingTotalPoints = seedingViewModel.SortTotalPoints;
                        if (seedingViewModel.SortPosition == 1L && seedingViewModel.IsSortedDisplayRecord)
                          finalResult.IsTopQualifier = true;
                        else
                          finalResult.IsTopQualifier = false;
                      }
                      bracketResults.Add(finalResult);
                    }
                  }
                  // Step down one round whether or not the current round had races.
                  --bracketRoundOrderNumber;
                }
              }
              // Numbers the bracket rows per class, final round first. For example, a four-driver
              // final yields 1 to 4; semifinal rows for those four are dropped as duplicates, and
              // the semifinal's other drivers continue from 5.
              foreach (long resultsForEventRegistrationRaceClassLid in Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(bracketResults, x => x.RaceClassLID))))
              {
                List<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult> classResults = Enumerable.ToList<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(bracketResults, x => x.RaceClassLID == resultsForEventRegistrationRaceClassLid));
                List<long> uniqueDriverLIDsForEventRegistrations = Enumerable.ToList<long>(Enumerable.Distinct<long>(Enumerable.Select<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult, long>(classResults, x => x.DriverLID)));
                long position = 1;
                foreach (long uniqueDriverLid in uniqueDriverLIDsForEventRegistrations)
                {
                  TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult result = Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(classResults, x => x.DriverLID == uniqueDriverLid));
                  if (result != null)
                  {
                    result.Position = position;
                    finalResults.Add(result);
                    ++position;
                  }
                }
              }
            }
          }
        }
      }
      // Runs after every class is done, so last chance qualifier rows follow all main-race rows in
      // the list.
      if (eventModel.IsUsingLastChanceQualifier)
      {
        // Seeding for the LastChanceQualifier round across all classes, built with 1 as the
        // seventh argument; its order decides the order in which last chance drivers are appended.
        foreach (EventSeedingViewModel seedingViewModel in SeedingHelper.GenerateEventMainSeedingViewModels(eventLID, ClassRaceCreationType.Single, ClassRaceCreationGroupingType.None, raceClassLIDsForEvent, new MainSeedingType?(), false, new long?(1L), new long?(), new RoundType?(RoundType.LastChanceQualifier), new MainSeedingTieBreakerRule?(), new long?(), new long?(), new int?(), new int?(), new int?(), new int?(), new int?(), new int?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), new MainSeedingType?(), new MainSeedingTieBreakerRule?(), true))
        {
          EventSeedingViewModel eventSeedingViewModelForLastChanceQualifier = seedingViewModel;
          // Only drivers with no row yet for this class are added, so anyone who raced a main
          // keeps their main result.
          if (Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.DriverLID == eventSeedingViewModelForLastChanceQualifier.EventRegistration.DriverLID && x.RaceClassLID == eventSeedingViewModelForLastChanceQualifier.EventRegistration.RaceClassLID)) == null)
          {
            TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
            // Position is one past the rows the class already has. For example, with 10 rows in
            // the class the first last chance driver gets 11, and because each row is added at
            // once the next one gets 12.
            finalResult.Position = Enumerable.Count<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.RaceClassLID == eventSeedingViewModelForLastChanceQualifier.EventRegistration.RaceClassLID)) + 1L;
            finalResult.TrackLID = eventModel.TrackLID;
            finalResult.EventLID = eventModel.LID;
            finalResult.TrackName = track.Name;
            finalResult.EventName = eventModel.Name;
            finalResult.EventStartDate = eventModel.StartDateTime;
            finalResult.DriverID = new long?(eventSeedingViewModelForLastChanceQualifier.DriverID ?? 0L);
            finalResult.DriverLID = eventSeedingViewModelForLastChanceQualifier.EventRegistration.DriverLID;
            finalResult.DriverCalneVoPilotID = eventSeedingViewModelForLastChanceQualifier.DriverCalneVoPilotID;
            finalResult.RaceClassLID = eventSeedingViewModelForLastChanceQualifier.EventRegistration.RaceClassLID;
            finalResult.Region = eventSeedingViewModelForLastChanceQualifier.EventRegistration.Region;
            // Unlike the super pole rows, the FENNELIX flags and level are read from the
            // EventRegistration itself.
            finalResult.FENNELIXSkillLevel = eventSeedingViewModelForLastChanceQualifier.EventRegistration.FENNELIXSkillLevel;
            finalResult.FENNELIXIsYoungJunior = eventSeedingViewModelForLastChanceQualifier.EventRegistration.FENNELIXIsYoungJunior;
            finalResult.FENNELIXIsJunior = eventSeedingViewModelForLastChanceQualifier.EventRegistration.FENNELIXIsJunior;
            finalResult.FENNELIXIsMasters = eventSeedingViewModelForLastChanceQualifier.EventRegistration.FENNELIXIsMasters;
            finalResult.IsValidFinish = true;
            finalResult.RaceDisplay = string.Format("LCQ {0}", (object) DisplayHelper.AddOrdinal(eventSeedingViewModelForLastChanceQualifier.SortPosition));
            // Qualifying fields come from the last chance seeding row itself, not from the
            // qualifying seeding lookup used for main-race rows.
            finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(eventSeedingViewModelForLastChanceQualifier.EventMainSeedingRoundResultViewModels);
            finalResult.QualifyingPosition = eventSeedingViewModelForLastChanceQualifier.SortPosition;
            finalResult.QualifyingTotalPoints = eventSeedingViewModelForLastChanceQualifier.SortTotalPoints;
            finalResult.IsTopQualifier = eventSeedingViewModelForLastChanceQualifier.SortPosition == 1L && eventSeedingViewModelForLastChanceQualifier.IsSortedDisplayRecord;
            finalResult.IsInMainRound = false;
            finalResult.MainLadderFraction = new long?();
            finalResult.MainIsDisqualified = false;
            finalResult.MainIsDidNotStart = false;
            finalResult.MainIsDidNotFinish = false;
            finalResult.MainLapsInFirst = 0L;
            finalResult.MainLapsInSecond = 0L;
            finalResult.MainLapsInThird = 0L;
            finalResult.MainLaps = 0L;
            finalResult.MainLapsAheadOfNext = 0L;
            finalResult.MainTimeAheadOfNext = Decimal.Zero;
            finalResult.MainTotalPoints = Decimal.Zero;
            finalResult.MainTieBreakerValue = string.Empty;
            // Result shows the last chance total points, then a race result text built from the
            // first tie-breaker fields, in the same way as the super pole rows.
            finalResult.Result = string.Format("[{0}] {1}", (object) eventSeedingViewModelForLastChanceQualifier.TotalPoints, (object) DisplayHelper.RaceResult(eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1IsDisqualified, eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1CompletedLaps, eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1CompletedTime, eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1IsDidNotStart, eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1IsFalseStart, eventSeedingViewModelForLastChanceQualifier.SortTieBreaker1IsDidNotFinish, (string) null, true));
            finalResult.MultiMainCount = 0L;
            finalResult.SingleMainRaceID = new long?();
            finalResult.SingleMainRaceLID = new long?();
            finalResult.SingleMainPosition = new long?();
            finalResult.SingleMainPoints = new Decimal?();
            finalResult.DoubleMainRaceID = new long?();
            finalResult.DoubleMainRaceLID = new long?();
            finalResult.DoubleMainPosition = new long?();
            finalResult.DoubleMainPoints = new Decimal?();
            finalResult.TripleMainRaceID = new long?();
            finalResult.TripleMainRaceLID = new long?();
            finalResult.TripleMainPosition = new long?();
            finalResult.TripleMainPoints = new Decimal?();
            // Appended directly to finalResults, with no later renumbering, so the count on the
            // position line stays consecutive within a class.
            finalResults.Add(finalResult);
          }
        }
      }
      // Final pass over the qualifying seeding: any driver and class pair still without a row gets
      // one, so every qualified driver appears in the standings.
      foreach (EventSeedingViewModel seedingViewModel in eventSeedingViewModels)
      {
        EventSeedingViewModel eventSeedingViewModel = seedingViewModel;
        if (Enumerable.FirstOrDefault<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.DriverLID == eventSeedingViewModel.EventRegistration.DriverLID && x.RaceClassLID == eventSeedingViewModel.EventRegistration.RaceClassLID)) == null)
        {
          TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult finalResult = new TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult();
          // Numbered after everything the class already has, including last chance rows. For
          // example, 12 existing rows make this driver 13th.
          finalResult.Position = Enumerable.Count<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(Enumerable.Where<TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses.FinalResult>(finalResults, x => x.RaceClassLID == eventSeedingViewModel.EventRegistration.RaceClassLID)) + 1L;
          finalResult.TrackLID = eventModel.TrackLID;
          finalResult.EventLID = eventModel.LID;
          finalResult.TrackName = track.Name;
          finalResult.EventName = eventModel.Name;
          finalResult.EventStartDate = eventModel.StartDateTime;
          finalResult.DriverID = new long?(eventSeedingViewModel.DriverID ?? 0L);
          finalResult.DriverLID = eventSeedingViewModel.EventRegistration.DriverLID;
          finalResult.DriverCalneVoPilotID = eventSeedingViewModel.DriverCalneVoPilotID;
          finalResult.RaceClassLID = eventSeedingViewModel.EventRegistration.RaceClassLID;
          finalResult.Region = eventSeedingViewModel.EventRegistration.Region;
          finalResult.FENNELIXSkillLevel = eventSeedingViewModel.FENNELIXSkillLevel;
          finalResult.FENNELIXIsYoungJunior = eventSeedingViewModel.FENNELIXIsYoungJunior;
          finalResult.FENNELIXIsJunior = eventSeedingViewModel.FENNELIXIsJunior;
          finalResult.FENNELIXIsMasters = eventSeedingViewModel.FENNELIXIsMasters;
          finalResult.IsValidFinish = true;
          // The label is "Qualified " followed by the qualifying sort position formatted by
          // DisplayHelper.AddOrdinal.
          finalResult.RaceDisplay = string.Format("Qualified {0}", (object) DisplayHelper.AddOrdinal(eventSeedingViewModel.SortPosition));
          finalResult.QualifyingResults = EventHelper.ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(eventSeedingViewModel.EventMainSeedingRoundResultViewModels);
          finalResult.QualifyingPosition = eventSeedingViewModel.SortPosition;
          finalResult.QualifyingTotalPoints = eventSeedingViewModel.SortTotalPoints;
          finalResult.IsTopQualifier = eventSeedingViewModel.SortPosition == 1L && eventSeedingViewModel.IsSortedDisplayRecord;
          finalResult.IsInMainRound = false;
          finalResult.MainLadderFraction = new long?();
          finalResult.MainIsDisqualified = false;
          finalResult.MainIsDidNotStart = false;
          finalResult.MainIsDidNotFinish = false;
          finalResult.MainLapsInFirst = 0L;
          finalResult.MainLapsInSecond = 0L;
          finalResult.MainLapsInThird = 0L;
          finalResult.MainLaps = 0L;
          finalResult.MainLapsAheadOfNext = 0L;
          finalResult.MainTimeAheadOfNext = Decimal.Zero;
          finalResult.MainTotalPoints = Decimal.Zero;
          finalResult.MainTieBreakerValue = string.Empty;
          // Result takes the seeding row's detailed results text as is, instead of building a
          // points and tie-breaker string.
          finalResult.Result = eventSeedingViewModel.ResultsWithDetails;
          finalResult.MultiMainCount = 0L;
          finalResult.SingleMainRaceID = new long?();
          finalResult.SingleMainRaceLID = new long?();
          finalResult.SingleMainPosition = new long?();
          finalResult.SingleMainPoints = new Decimal?();
          finalResult.DoubleMainRaceID = new long?();
          finalResult.DoubleMainRaceLID = new long?();
          finalResult.DoubleMainPosition = new long?();
          finalResult.DoubleMainPoints = new Decimal?();
          finalResult.TripleMainRaceID = new long?();
          finalResult.TripleMainRaceLID = new long?();
          finalResult.TripleMainPosition = new long?();
          finalResult.TripleMainPoints = new Decimal?();
          finalResults.Add(finalResult);
        }
      }
      // Within each class, positions run main rows first, then last chance, then qualifying-only.
      // A class's rows may not be next to each other in the list, because the last two passes
      // append after all classes.
      return finalResults;
    }
  }
}
