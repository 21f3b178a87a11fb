/*
 * Builds one driver's seeding record for one event registration and picks the tie-breaker routine
 * that ranks it against other drivers. The constructor stores the registration and its related
 * driver, class, country, car and membership data. It then resets the main-seeding sort state,
 * keeps only this driver's race entries, builds per-round result view models, and finally calls
 * CalculateMainSeeding. The shown round builder reads _eventRegistration through the
 * starting-position lookup, so that field must be assigned before any round results are built.
 * Both public methods switch on a rule enum and pass the point rule's sort type and a highest
 * point value scaled to thousandths.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

public partial class EventSeedingViewModel : ViewModelBase
{
    /// <summary>
    /// Takes the full round, race and entry lists for the event plus this registration's own
    /// related records. It performs the whole initial main-seeding pass, so the object is already
    /// ranked by total points when construction returns.
    /// </summary>
    public EventSeedingViewModel(
        EventRoundTypePointRule                eventRoundTypePointRule,
        EventRegistration                      eventRegistration,
        Driver                                 driver,
        RaceClass                              raceClass,
        Country                                country,
        DriverRaceClassCarInformation          driverRaceClassCarInformation,
        DriverMembership                       driverMembership,
        List<Round>                            allRounds,
        List<Race>                             allRaces,
        List<RaceEntry>                        allRaceEntries,
        List<RaceEntry>                        seedingRaceEntriesForEventRegistrations,
        MainSeedingType                        mainSeedingType,
        long                                   bestRoundsCount,
        long?                                  priorPosition,
        List<EventRoundTypePositionPoint>      eventRoundTypePositionPoints,
        List<EventRegistration>                allEventRegistrations
    )
    {
        _eventRegistration              = eventRegistration;
        _driver                         = driver;
        _raceClass                      = raceClass;
        _country                        = country;
        _driverRaceClassCarInformation  = driverRaceClassCarInformation;
        _driverMembership               = driverMembership;
        // Stores a sortable form of the registration's permanent number, computed once here so
        // later sorts do not convert it again.
        _sortPermanentNumber            = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber);
        _seedingRaceEntriesForEventRegistrations = seedingRaceEntriesForEventRegistrations;
        _priorPosition                                    = priorPosition;

        // Runs before the round results are built and before CalculateMainSeeding. This clears
        // every main-seeding sort field, sets total points to 0, and draws a fresh random seed.
        InitializeMainSeeding();

        // Keeps every entry belonging to this registration across all rounds and races, not just
        // one round.
        _raceEntries = FilterDriverRaceEntries(
            eventRegistration,
            allRaceEntries
        );

        // The full event lists are passed alongside the filtered entries because per-round lookups
        // such as starting position and race leader need entries from other drivers too.
        _eventMainSeedingRoundResultViewModels = CreateEventMainSeedingRoundResultViewModels(
            eventRoundTypePointRule,
            eventRoundTypePositionPoints,
            mainSeedingType,
            _raceEntries,
            allRounds,
            allRaces,
            allRaceEntries,
            allEventRegistrations,
            eventRegistration.RaceClassLID
        );

        // bestRoundsCount is passed on so the main-seeding calculation can decide how many round
        // results count toward the total.
        CalculateMainSeeding(
            eventRoundTypePointRule,
            mainSeedingType,
            bestRoundsCount
        );
    }

    #region Public Methods
    /// <summary>
    /// Computes heat tie breakers using new TBR-based rules like main seeding.
    /// </summary>
    public void CalculateHeatSeedingTieBreakers(
        EventRoundTypePointRule        eventRoundTypePointRule,
        HeatSeedingType                heatSeedingType,
        decimal                        highestPointValue,
        List<Round>                    rounds,
        List<Race>                     races,
        List<RaceEntry>                raceEntries,
        long                           highestPositionValue
    )
    {
        // Scales the highest point value to thousandths and floors it, for example 100.5 becomes
        // 100500 and 100.5009 also becomes 100500.
        var highPointValueMilliseconds = (int)Math.Floor((highestPointValue * 1000));

        // Unlike the main-seeding variant, _tieBreakerDisplay is not cleared before the switch. A
        // value not listed here leaves it and all sort fields as they were.
        switch(heatSeedingType)
        {
            // Only this routine and the two top-3 and top-5 routines below receive the round list.
            // Only this one also receives the race and entry lists.
            case HeatSeedingType.ResultOfBestQualPointRound:
                CalculateHeatSeedingTieBreakersResultOfBestQualPointRound(
                    rounds,
                    races,
                    raceEntries
                );
                break;

            case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                CalculateHeatSeedingTieBreakersFastestSingleRound();
                break;

            case HeatSeedingType.MostWinsInHighestPosition:
                CalculateHeatSeedingTieBreakersMostWinsInHighestPosition(
                    highestPositionValue
                );
                break;
            case HeatSeedingType.BestSinglePointThenBestSeedingTop3Consecutive:
                CalculateHeatSeedingTieBreakerBestSinglePointThenBestSeedingTop3Consecutive(rounds);
                break;

            case HeatSeedingType.BestSinglePointThenBestSeedingTop5Average:
                CalculateHeatSeedingTieBreakerBestSinglePointThenBestSeedingTop5Average(rounds);
                break;

            case HeatSeedingType.SeedByBestTotalPointsTieBreakerFastestTop3Consecutive:
                CalculateHeatSeedingTieBreakersFastestTop3Consecutive();
                break;

            case HeatSeedingType.BestCombinedTime:
                CalculateHeatSeedingTieBreakersBestCombinedTime();
                break;

            case HeatSeedingType.IFMARAllClasses:
                // With no point rule there is no sort type to pass, so the method exits early and
                // keeps whatever _tieBreakerDisplay held before.
                if(eventRoundTypePointRule == null) return;
                CalculateHeatSeedingTieBreakersIFMARAllClasses(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;

            // These seeding types use no tie-breaker in this method, so only the display text is
            // blanked and no sort field is touched.
            case HeatSeedingType.None:
            case HeatSeedingType.NoQualification:
            case HeatSeedingType.RandomDraw:
            case HeatSeedingType.PriorSeasonDraw:
            case HeatSeedingType.QualLaps:
            case HeatSeedingType.QualTime:
            case HeatSeedingType.IFMARTBRApril2014ChampionshipAdjustment:
            case HeatSeedingType.IFMARTBRNationals2014Through2017:
            case HeatSeedingType.IFMARTieBreakerRule:
            case HeatSeedingType.ROAR2014:
            case HeatSeedingType.ROAR2015:
            case HeatSeedingType.Unknown:
            case HeatSeedingType.FastestHeat:
                _tieBreakerDisplay = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Computes main seeding tie breakers using new TBR-based rules.
    /// </summary>
    public void CalculateMainSeedingTieBreakers(
        EventRoundTypePointRule                eventRoundTypePointRule,
        MainSeedingTieBreakerRule              mainSeedingTieBreakerRule,
        decimal                                highestPointValue,
        long                                   highestPositionValue
    )
    {
        // default
        _tieBreakerDisplay = string.Empty;

        // Same scaling as in the heat method: 75.25 points becomes 75250.
        var highPointValueMilliseconds = (int)Math.Floor((highestPointValue * 1000));

        // _tieBreakerDisplay was blanked just above, so an early return or an unmatched rule
        // leaves it empty.
        switch(mainSeedingTieBreakerRule)
        {
            case MainSeedingTieBreakerRule.NextBestResult:
                CalculateMainSeedingTieBreakersNextBestResult();
                break;
            case MainSeedingTieBreakerRule.IFMAR2026:
                // Each rule that needs the point rule's sort type returns early when the rule is
                // null, leaving the display empty and no tie-breaker computed.
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersIFMAR2026(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;
            case MainSeedingTieBreakerRule.IFMARAllClasses:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersIFMARAllClasses(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;
            case MainSeedingTieBreakerRule.ROARAllClasses:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersROARAllClasses(
                    eventRoundTypePointRule.SortType
                );
                break;
            case MainSeedingTieBreakerRule.BestThrowoutBestResultUsed:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersBestThrowoutBestResultUsed(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;
            case MainSeedingTieBreakerRule.BestThrowoutBestResultAny:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersBestThrowoutBestResultAny(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;
            case MainSeedingTieBreakerRule.BestTop3ConsecutiveUsed:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersBestTop3ConsecutiveUsed(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );
                break;
            case MainSeedingTieBreakerRule.BestThrowoutTop3Consecutive:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersBestThrowoutTop3Consecutive(
                    eventRoundTypePointRule.SortType,
                    highPointValueMilliseconds
                );                
                break;
            case MainSeedingTieBreakerRule.Traditional:
                if(eventRoundTypePointRule == null) return;
                CalculateMainSeedingTieBreakersTraditional(
                    eventRoundTypePointRule.SortType
                );
                break;
            case MainSeedingTieBreakerRule.AllRoundsCombinedTime:
                CalculateMainSeedingTieBreakersAllRoundsCombinedTime();
                break;
            case MainSeedingTieBreakerRule.BestIndividualResult:
                CalculateMainSeedingTieBreakersBestIndividualResult();
                break;
            // This main-seeding rule calls the heat-seeding routine, passing highestPositionValue.
            case MainSeedingTieBreakerRule.MostWinsInHighestPosition:
                CalculateHeatSeedingTieBreakersMostWinsInHighestPosition(
                    highestPositionValue
                );
                break;
            case MainSeedingTieBreakerRule.BestSinglePointThenBestSeedingTop3Consecutive:
                // Both "best single point then best seeding" rules call routines that take
                // highestPositionValue instead of the point rule.
                CalculateMainSeedingTieBreakersMostWinsInHighestPositionSeedingTop3Consecutive(
                    highestPositionValue
                );
                break;
            case MainSeedingTieBreakerRule.BestSinglePointThenBestSeedingTop5Average:
                CalculateMainSeedingTieBreakersMostWinsInHighestPositionSeedingTop5Average(
                    highestPositionValue
                );
                break;


            case MainSeedingTieBreakerRule.CountedRoundsCombinedTime:
                CalculateMainSeedingTieBreakersCountedRoundsCombinedTime();

                break;
            case MainSeedingTieBreakerRule.FastestLap:
                CalculateMainSeedingTieBreakersFastestLap();

                break;
            case MainSeedingTieBreakerRule.PillNumber:
                CalculateMainSeedingTieBreakersPillNumber();

                break;
            case MainSeedingTieBreakerRule.HeatNumber:
                CalculateMainSeedingTieBreakersHeatNumber();

                break;
            case MainSeedingTieBreakerRule.FastestHeat:
                CalculateMainSeedingTieBreakersFastestHeat();

                break;
            // These rules, and any value not listed above, compute no tie-breaker and keep the
            // empty display set at the top of the method.
            case MainSeedingTieBreakerRule.BestCombinedTime:
            case MainSeedingTieBreakerRule.None:
            default:
                break;
        }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Resets the sort fields used by heat seeding to their starting values. Nullable times and
    /// round order numbers become null, and time-like values such as the top-3 figures become -1,
    /// meaning no value.
    /// </summary>
    private void InitializeHeatSeeding()
    {
        _isSortedDisplayRecord                                = false;
        _sortPosition                                         = int.MaxValue;
        _sortFastestSingleLapTime                                     = null;
        _sortFastestSingleLapRoundTypeOrderNumber                     = null;
        _sortFastestSingleRoundIsDisqualified                 = false;
        _sortFastestSingleRoundCompletedLaps                  = 0;
        _sortFastestSingleRoundCompletedTime                  = 0;
        _sortFastestSingleRoundIsDidNotStart                  = false;
        _sortFastestSingleRoundIsFalseStart                   = false;
        _sortFastestSingleRoundIsDidNotFinish                 = false;
        _sortFastestSingleRoundTypeOrderNumber                = null;
        _sortTop2ConsecutiveTime                              = null;
        _sortTop2ConsecutiveTimeRoundTypeOrderNumber          = null;
        _sortTop3ConsecutiveTime                              = null;
        _sortTop3ConsecutiveTimeRoundTypeOrderNumber          = null;
        _sortTop5AverageTime                                  = null;
        _sortTop5AverageTimeRoundTypeOrderNumber              = null;
        _sortBestPointsInRound                                = null;
        _sortBestPointsInRoundTypeOrderNumber                 = null;
        // Total points start at long.MinValue here, unlike the 0 used by main seeding.
        _sortTotalPoints                                      = long.MinValue;
        _totalPointsBreakdown                                 = string.Empty;
        _sortFastestTop3ConsecutiveRoundsCounted              = 0;
        _sortFastestTop3Consecutive                           = -1;
        _sortTieBreaker1IsDisqualified                        = false;
        _sortTieBreaker1CompletedLaps                         = 0;
        _sortTieBreaker1CompletedTime                         = 0;
        _sortTieBreaker1IsDidNotStart                         = false;
        _sortTieBreaker1IsFalseStart                          = false;
        _sortTieBreaker1IsDidNotFinish                        = false;
        _sortTieBreaker1SeedingTop3Consecutive                 = -1;
        _sortTieBreaker1SeedingTop5Average                     = -1;
        _sortTieBreaker1RoundTypeOrderNumber                  = null;
        // Each call draws a new non-negative random int, so two drivers reset at the same moment
        // can still receive different seeds.
        _sortRandomSeed                                       = new Random().Next();
        _heatNumber                                           = null;
    }

    /// <summary>
    /// Resets the main-seeding sort state, including combined-time, fastest-lap and two tie-breaker
    /// groups. Lap and consecutive-lap times start at -1, status flags start false, and counts and
    /// times start at 0.
    /// </summary>
    private void InitializeMainSeeding()
    {
        _isSortedDisplayRecord                    = false;
        // Sort position starts at int.MaxValue until a real position is assigned.
        _sortPosition                             = int.MaxValue;
        _sortFastestSingleRoundIsDisqualified     = false;
        _sortFastestSingleRoundCompletedLaps      = 0;
        _sortFastestSingleRoundCompletedTime      = 0;
        _sortFastestSingleRoundIsDidNotStart      = false;
        _sortFastestSingleRoundIsFalseStart       = false;
        _sortFastestSingleRoundIsDidNotFinish     = false;
        _sortTotalPoints                          = 0;

        _sortCombinedTimeIsDisqualified           = false;
        _sortCombinedTimeIsDidNotStart            = false;
        _sortCombinedTimeIsFalseStart             = false;
        _sortCombinedTimeIsDidNotFinish           = false;
        _sortCombinedResultsCompletedLaps         = 0;
        _sortCombinedResultsCompletedTime         = 0;
        _sortFastestLapIsDisqualified             = false;
        _sortFastestLapIsDidNotFinish             = false;
        // -1 marks "no fastest lap recorded", matching the -1 used for missing lap statistics in
        // the round results.
        _sortFastestLap                           = -1;
        _sortSecondFastestLapIsDisqualified       = false;
        _sortSecondFastestLapIsDidNotFinish       = false;
        _sortSecondFastestLap                     = -1;
        _sortFastestTop2ConsecutiveIsDisqualified = false;
        _sortFastestTop2ConsecutiveIsDidNotFinish = false;
        _sortFastestTop2Consecutive               = -1;
        _sortFastestTop3ConsecutiveIsDisqualified = false;
        _sortFastestTop3ConsecutiveIsDidNotFinish = false;
        _sortFastestTop3ConsecutiveRoundsCounted  = 0;
        _sortFastestTop3Consecutive               = -1;
        _sortTieBreaker1IsDisqualified            = false;
        _sortTieBreaker1CompletedLaps             = 0;
        _sortTieBreaker1CompletedTime             = 0;
        _sortTieBreaker1IsDidNotStart             = false;
        _sortTieBreaker1IsFalseStart              = false;
        _sortTieBreaker1IsDidNotFinish            = false;
        _sortTieBreaker1RoundTypeOrderNumber1     = null;
        _sortTieBreaker1RoundTypeOrderNumber2     = null;
        _sortTieBreaker2IsDisqualified            = false;
        _sortTieBreaker2CompletedLaps             = 0;
        _sortTieBreaker2CompletedTime             = 0;
        _sortTieBreaker2IsDidNotStart             = false;
        _sortTieBreaker2IsFalseStart              = false;
        _sortTieBreaker2IsDidNotFinish            = false;
        _sortTieBreaker2RoundTypeOrderNumber1     = null;
        // A new seed is drawn on every reset, so re-initializing changes the random value.
        _sortRandomSeed                           = new Random().Next();
        _heatNumber                               = null;
    }

    /// <summary>
    /// Returns a new list, so later changes to allRaceEntries do not alter the stored entries. An
    /// empty result means the driver has no entries.
    /// </summary>
    private List<RaceEntry> FilterDriverRaceEntries(
        EventRegistration eventRegistration,
        List<RaceEntry>   allRaceEntries
    )
    {
        return allRaceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();
    }

    /// <summary>
    /// Builds one result view model per round in allRounds, in that order. Each one holds this
    /// driver's race entry, starting and finishing positions, points, lap statistics and the round
    /// leader's laps and time.
    /// </summary>
    private List<EventSeedingRoundResultViewModel> CreateEventSeedingRoundResultViewModels(
        EventRoundTypePointRule           eventRoundTypePointRule,
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
        MainSeedingType                   mainSeedingType,
        List<RaceEntry>                   filteredDriverRaceEntries, 
        List<Round>                       allRounds,
        List<Race>                        allRaces,
        List<RaceEntry>                   allRaceEntries,
        List<EventRegistration>           allEventRegistrations,
        long                              raceClassLID
    )
    {
        var newEventSeedingRoundResultViewModels = new List<EventSeedingRoundResultViewModel>();

        // If rounds, races or entries are empty, an empty list is returned and no per-round
        // results exist at all, not even blank ones.
        if(allRounds.Count == 0)
        {
            return newEventSeedingRoundResultViewModels;
        }
        if(allRaces.Count == 0)
        {
            return newEventSeedingRoundResultViewModels;
        }
        if(allRaceEntries.Count == 0)
        {
            return newEventSeedingRoundResultViewModels;
        }

        foreach(var round in allRounds)
        {
            var eventSeedingRoundResultViewModel = new EventSeedingRoundResultViewModel();
            eventSeedingRoundResultViewModel.Round            = round;
            // Starting position, race and entry are each looked up independently by round LID
            // against the full event lists.
            eventSeedingRoundResultViewModel.StartingPosition = GetEventSeedingRoundResultViewModelStartingPositionForRound(
                round.LID,
                allRaces,
                allRaceEntries
            );
            eventSeedingRoundResultViewModel.Race             = GetEventSeedingRoundResultViewModelRaceForRound(
                round.LID,
                allRaces,
                allRaceEntries
            );
            eventSeedingRoundResultViewModel.RaceEntry        = GetEventSeedingRoundResultViewModelRaceEntryForRound(
                round.LID,
                allRaces,
                allRaceEntries
            );
            
            //Is didNotRace or have no lapCounter result
            if(
                (
                    eventSeedingRoundResultViewModel.RaceEntry == null
                    || eventSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall == null
                    || eventSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall == 0
                    || eventSeedingRoundResultViewModel.RaceEntry.FinalPositionInClass == null
                    || eventSeedingRoundResultViewModel.RaceEntry.FinalPositionInClass == 0
                )
            )
            {
                // An entry counts as having no result when it is missing or either final position
                // is null or 0. In that case the finishing position comes from a separate
                // calculation using the class LID.
                eventSeedingRoundResultViewModel.FinishingPosition = CalculateSeedingPositionForRoundDidNotRaceOrNoLaps(
                    round.LID,
                    raceClassLID,
                    allRaces,
                    allRaceEntries
                );
            }
            else
            {
                // Only the overall final position is used as the finishing position, even though
                // the class position was also checked above.
                eventSeedingRoundResultViewModel.FinishingPosition = (long)eventSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall;
            }

            // Points are only calculated if the seeding type calculates from points
            if(
                (
                    mainSeedingType == MainSeedingType.LastRoundPositionPointsAssignment
                    || mainSeedingType == MainSeedingType.LastRoundFinishingPositionPointsAssignment
                )
            )
            {
                // Points from the entry are used as-is when present. Assigned points and
                // replacements apply only when there is no entry or its points are null.
                if(
                    (
                        eventSeedingRoundResultViewModel.RaceEntry == null
                        || eventSeedingRoundResultViewModel.RaceEntry.Points == null
                    )
                )
                {
                    // Position-points mode gives a driver without points the points for the last
                    // place in the class.
                    if(mainSeedingType == MainSeedingType.LastRoundPositionPointsAssignment)
                    {
                        var eventRegistrationsForRaceClassInEvent = allEventRegistrations.Where(x => x.RaceClassLID == raceClassLID).ToList();
                        // The last place is the number of registrations in this class. For
                        // example, 12 registrations selects the points row with Position 12, and
                        // if no such row exists NoPositionPoints is used.
                        var eventRoundTypePointsForSeedingPosition = eventRoundTypePositionPoints.Where(x => x.Position == eventRegistrationsForRaceClassInEvent.Count()).FirstOrDefault();

                        if(eventRoundTypePointsForSeedingPosition != null)
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointsForSeedingPosition.Points;
                        }
                        else
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoPositionPoints;
                        }
                    }
                    else if(mainSeedingType == MainSeedingType.LastRoundFinishingPositionPointsAssignment)
                    {
                        // Finishing-position mode looks up points by the finishing position
                        // computed above. For example, a finishing position of 4 uses the Position
                        // 4 row, and a missing row gives NoPositionPoints.
                        var eventRoundTypePointsForFinishPosition = eventRoundTypePositionPoints.Where(x => x.Position == eventSeedingRoundResultViewModel.FinishingPosition).FirstOrDefault();

                        if(eventRoundTypePointsForFinishPosition != null)
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointsForFinishPosition.Points;
                        }
                        else
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoPositionPoints;
                        }
                    }

                    // Points replacements

                    if(
                        eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled == true
                    )
                    {
                        // The four replacements run in order: no laps, disqualification,
                        // did-not-start, did-not-finish. A later match overwrites an earlier one,
                        // so an entry with 0 laps and a did-not-start flag, with both replacements
                        // enabled, ends with DidNotStartReplacement. A missing entry also counts
                        // as no laps here.
                        if(
                            eventSeedingRoundResultViewModel.RaceEntry == null
                            || eventSeedingRoundResultViewModel.RaceEntry.CompletedLaps == 0
                        )
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoLapsInRaceReplacement;
                        }
                    }

                    if(
                        eventRoundTypePointRule.IsDisqualificationReplacementEnabled == true
                    )
                    {
                        // The remaining replacements need an actual entry with the matching flag,
                        // so a missing entry never gets them.
                        if(
                            eventSeedingRoundResultViewModel.RaceEntry != null
                            && eventSeedingRoundResultViewModel.RaceEntry.IsDisqualified == true
                        )
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DisqualificationReplacement;
                        }
                    }

                    if(
                        eventRoundTypePointRule.IsDidNotStartReplacementEnabled == true
                    )
                    {
                        if(
                            eventSeedingRoundResultViewModel.RaceEntry != null
                            && eventSeedingRoundResultViewModel.RaceEntry.IsDidNotStart == true
                        )
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DidNotStartReplacement;
                        }
                    }

                    if(
                        eventRoundTypePointRule.IsDidNotFinishReplacementEnabled == true
                    )
                    {
                        if(
                            eventSeedingRoundResultViewModel.RaceEntry != null
                            && eventSeedingRoundResultViewModel.RaceEntry.IsDidNotFinish == true
                        )
                        {
                            eventSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DidNotFinishReplacement;
                        }
                    }
                }
                else
                {
                    // Reached only in the two points-based seeding types. For any other type,
                    // Points is never assigned in this loop.
                    eventSeedingRoundResultViewModel.Points = (decimal)eventSeedingRoundResultViewModel.RaceEntry.Points;
                }
            }

            // If no race no lap result use blank data
            if(eventSeedingRoundResultViewModel.RaceEntry == null)
            {
                // A round with no entry gets zero laps and time, false status flags, and -1 for
                // every lap statistic.
                eventSeedingRoundResultViewModel.IsDisqualified                 = false;
                eventSeedingRoundResultViewModel.CompletedLaps                  = 0;
                eventSeedingRoundResultViewModel.CompletedTime                  = 0;
                eventSeedingRoundResultViewModel.FastestLap                     = -1;
                eventSeedingRoundResultViewModel.SecondFastestLap               = -1;
                eventSeedingRoundResultViewModel.Top2Consecutive                = -1;
                eventSeedingRoundResultViewModel.Top3Consecutive                = -1;
                eventSeedingRoundResultViewModel.Top5Average                    = -1;
                eventSeedingRoundResultViewModel.IsDidNotStart                  = false;
                eventSeedingRoundResultViewModel.IsFalseStart                   = false;
                eventSeedingRoundResultViewModel.IsDidNotFinish                 = false;
            }
            else
            {
                eventSeedingRoundResultViewModel.IsDisqualified                 = eventSeedingRoundResultViewModel.RaceEntry.IsDisqualified;
                eventSeedingRoundResultViewModel.CompletedLaps                  = eventSeedingRoundResultViewModel.RaceEntry.CompletedLaps;
                eventSeedingRoundResultViewModel.CompletedTime                  = eventSeedingRoundResultViewModel.RaceEntry.CompletedTime;
                // Null lap statistics on the entry become -1, so "not recorded" looks the same as
                // "no entry".
                eventSeedingRoundResultViewModel.FastestLap                     = eventSeedingRoundResultViewModel.RaceEntry.FastestLap                ?? -1;
                eventSeedingRoundResultViewModel.SecondFastestLap               = eventSeedingRoundResultViewModel.RaceEntry.SecondFastestLap          ?? -1;
                eventSeedingRoundResultViewModel.Top2Consecutive                = eventSeedingRoundResultViewModel.RaceEntry.Top2Consecutive           ?? -1;
                eventSeedingRoundResultViewModel.Top3Consecutive                = eventSeedingRoundResultViewModel.RaceEntry.Top3Consecutive           ?? -1;
                eventSeedingRoundResultViewModel.Top5Average                    = eventSeedingRoundResultViewModel.RaceEntry.Top5Average               ?? -1;
                eventSeedingRoundResultViewModel.IsDidNotStart                  = eventSeedingRoundResultViewModel.RaceEntry.IsDidNotStart;
                eventSeedingRoundResultViewModel.IsFalseStart                   = eventSeedingRoundResultViewModel.RaceEntry.IsFalseStart;
                eventSeedingRoundResultViewModel.IsDidNotFinish                 = eventSeedingRoundResultViewModel.RaceEntry.IsDidNotFinish;
            }

            // Every round starts out not marked as a best round.
            eventSeedingRoundResultViewModel.IsBestRound = false;

            // The round leader's entry supplies the laps and time stored beside this driver's
            // result for the same round.
            var raceLeaderRaceEntry = GetEventSeedingRoundResultViewModelRaceLeaderRaceEntryForRound(
                round.LID,
                allRaces,
                allRaceEntries
            );

            // If no race or no lap result use blank data
            if(raceLeaderRaceEntry == null)
            {
                // Without a leader entry, the leader's laps and time are 0 and the leader counts
                // as not disqualified.
                eventSeedingRoundResultViewModel.RaceLeaderIsDisqualified       = false;
                eventSeedingRoundResultViewModel.RaceLeaderCompletedLaps        = 0;
                eventSeedingRoundResultViewModel.RaceLeaderCompletedTime        = 0;
                // These assignments keep the driver's own status flags set earlier in this loop.
                eventSeedingRoundResultViewModel.IsDidNotStart                  = eventSeedingRoundResultViewModel.RaceEntry?.IsDidNotStart ?? false;
                eventSeedingRoundResultViewModel.IsFalseStart                   = eventSeedingRoundResultViewModel.RaceEntry?.IsFalseStart ?? false;
                eventSeedingRoundResultViewModel.IsDidNotFinish                 = eventSeedingRoundResultViewModel.RaceEntry?.IsDidNotFinish ?? false;
            }
            else
            {
                eventSeedingRoundResultViewModel.RaceLeaderIsDisqualified       = raceLeaderRaceEntry.IsDisqualified;
                eventSeedingRoundResultViewModel.RaceLeaderCompletedLaps        = raceLeaderRaceEntry.CompletedLaps;
                eventSeedingRoundResultViewModel.RaceLeaderCompletedTime        = raceLeaderRaceEntry.CompletedTime;
                eventSeedingRoundResultViewModel.IsDidNotStart                  = eventSeedingRoundResultViewModel.RaceEntry?.IsDidNotStart ?? false;
                eventSeedingRoundResultViewModel.IsFalseStart                   = eventSeedingRoundResultViewModel.RaceEntry?.IsFalseStart ?? false;
                eventSeedingRoundResultViewModel.IsDidNotFinish                 = eventSeedingRoundResultViewModel.RaceEntry?.IsDidNotFinish ?? false;
            }
            
            // Every round produces a result, even when the driver has no entry in it.
            newEventSeedingRoundResultViewModels.Add(eventSeedingRoundResultViewModel);
        }

        return newEventSeedingRoundResultViewModels;
    }

    /// <summary>
    /// Returns this driver's start order in the round's races, found through _eventRegistration. It
    /// returns 1 whenever the race or entry list is null or empty.
    /// </summary>
    private long GetEventSeedingRoundResultViewModelStartingPositionForRound(
        long         roundLID,
        List<Race>   allRaces,
        List<RaceEntry>   allRaceEntries
    )
    {
        if (allRaces == null)
        {
            return 1;
        }
        if(allRaces.Count == 0)
        {
            return 1;
        }
        if (allRaceEntries == null)
        {
            return 1;
        }
        if (allRaceEntries.Count == 0)
        {
            return 1;
        }


        // Collects all races of the round, since the driver's entry may be in any of them.
        var races = allRaces.Where(x => x.RoundLID == roundLID).ToList();
        if(races == null)
        {
            return 1;
        }

        var raceLIDs = races.Select(x => x.LID).ToList();

        // Takes the first entry for this registration in those races. If several exist, only the
        // first in list order is used.
        var raceEntry = allRaceEntries.Where(x => raceLIDs.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
        if(raceEntry == null)
        {
            // A driver missing from the round is placed after every known start order. The maximum
            // is taken over entries in all rounds, so order numbers up to 10 anywhere in the event
            // give 11.
            return allRaceEntries.Max(x => x.OrderNumber) + 1;
        }
        else
        {
            // The entry's OrderNumber is returned unchanged as the starting position.
            return raceEntry.OrderNumber;
        }
    }
    #endregion
}
