/*
 * Builds the estimated main-event standing for one rider in an event round: a points figure, a
 * point breakdown, a tie-breaker text and the sort keys behind them, all kept in fields of this
 * view model. RefreshMainResults copies the stored race entries and drops the selected race's
 * entries while replaying. It may add an in-memory entry built from the live race, and it gives
 * any entry without points the rule's no-position points. A first switch on event type, main count
 * and tie-breaker rule sets points and sort points. A second switch on the same keys sets the
 * tie-breaker fields, sometimes reusing the list order the first switch left. Result joins the
 * Points, PointBreakdown and TieBreaker properties last.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        /// <summary>
        /// bestNumberOfQualifyingRounds limits how many results per class count in combined events,
        /// and null means all of them count. highestPositionValue sets how many finishing positions
        /// the position-count key covers and how wide each count is. race supplies MultiMainCount,
        /// which picks the double-main or triple-main branch. raceClassSortingType is passed only
        /// to PointsHelper for the live entry.
        /// </summary>
        public void RefreshMainResults(EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, long? bestNumberOfQualifyingRounds, Race race, RoundType roundType, RaceClassSortingType raceClassSortingType, long highestPositionValue)
        {
            // A separate working list lets sorting, removal and the live entry change order and
            // membership without touching _raceEntries itself. The RaceEntry objects are shared,
            // though, so property writes below reach the stored entries.
            List<RaceEntry> raceEntriesForSorting = new List<RaceEntry>();
            // A null or empty _raceEntries leaves the working list empty. It may still gain the
            // live entry below; otherwise the method returns before any field is written.
            if (this._raceEntries != null && this._raceEntries.Count > 0)
            {
                raceEntriesForSorting.AddRange(this._raceEntries);
            }

            // Number of digits in the highest position, used to zero-pad each count in the
            // position-count sort key. For example, highestPositionValue 12 gives "12".Length = 2,
            // so a count of 3 becomes "03".
            int totalPositionSize = highestPositionValue.ToString().Length;

            // While replaying, the selected race's stored entries are taken out of the working
            // list so its stored results do not count.
            if (ScoringEngineGlobal.RaceViewModel?.IsReplaying ?? false)
            {
                // ToList takes a snapshot of the matches first. Removing from
                // raceEntriesForSorting while a lazy Where over it is still enumerating would
                // throw an InvalidOperationException.
                foreach (RaceEntry item in raceEntriesForSorting.Where(x => x.RaceLID == ScoringEngineGlobal.SelectedRace.LID).ToList())
                {
                    raceEntriesForSorting.Remove(item);
                }
            }

            // The live entry is added only once racing has started on the live view model and the
            // global race-running flag is set. Before that, the estimate rests on stored entries
            // alone.
            if (this._raceEntryLiveViewModel != null &&
                this._raceEntryLiveViewModel.IsRacingStarted &&
                ScoringEngineGlobal.IsRaceRunning) // we don't always want live data in this estimated position, usually we want to estimate based on current sorting but with no sorting yet
            {
                // The live entry is a throwaway RaceEntry with LID 0. Its laps and time come from
                // the live sort-pace values, and a missing final position defaults to 1 both
                // overall and in class.
                RaceEntry tmpRaceEntry = new RaceEntry()
                {
                    LID = 0,
                    RaceLID = this._raceEntryLiveViewModel.RaceLID,
                    OrderNumber = this._raceEntryLiveViewModel.OrderNumber,

                    IsDisqualified = this._raceEntryLiveViewModel.IsDisqualified,
                    DisqualifiedReason = this._raceEntryLiveViewModel.DisqualifiedReason,

                    CompletedLaps = this._raceEntryLiveViewModel.SortPaceLaps,
                    CompletedTime = this._raceEntryLiveViewModel.SortPaceTotalTimeSeconds,

                    FinalPositionOverall = this._raceEntryLiveViewModel.FinalPositionOverall ?? 1,
                    FinalPositionInClass = this._raceEntryLiveViewModel.FinalPositionInClass ?? 1,
                };
                // The live entry's points are worked out in memory from the sorting type and the
                // round's point rules before it joins the list. This lets it be sorted and summed
                // alongside the stored entries.
                PointsHelper.UpdateRaceEntryPositionWithRacePointsInMemory(raceClassSortingType, tmpRaceEntry, null, eventRoundTypePointRule, eventRoundTypePositionPoints);
                // It is added after the replay removal, so that step never removes it.
                raceEntriesForSorting.Add(tmpRaceEntry);
            }

            // With no entries at all, the method returns before any field or Result is written, so
            // the previous estimate stays as it was.
            if (raceEntriesForSorting.Count == 0)
            {
                return;
            }
            else
            {
                // Each entry lacking points gets the rule's NoPositionPoints, so the point sorts
                // and sums below use that value for an unplaced result. Because the entries are
                // shared, this also sets Points on the stored RaceEntry objects.
                foreach (RaceEntry raceEntry in raceEntriesForSorting)
                {
                    if (!raceEntry.Points.HasValue)
                    {
                        raceEntry.Points = eventRoundTypePointRule.NoPositionPoints;
                    }
                }
            }

            // First pass: sets _points, _sortPoints, the best-result laps and time, and
            // _pointBreakdown. Only Standard events with MultiMainCount 2 or 3 and Combined events
            // are handled; any other count or event type leaves these fields as they were.
            switch (this._eventType)
            {
                case EventType.Standard:

                    switch (race.MultiMainCount)
                    {
                        case 2:
                            switch (this._letterDoubleMainTieBreakerRule)
                            {
                                // Lowest points first. Among equal points, non-disqualified
                                // entries come first (false sorts before true), then more laps,
                                // then less time, so the two best results sit at indices 0 and 1.
                                case LetterDoubleMainResultTieBreakerRule.CombinedPointsAndBestFinish:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // A single entry counts alone. Otherwise only the two
                                    // lowest-point entries are added and any further entry is
                                    // ignored; for points 2, 5 and 9 this gives "7" and a sort
                                    // value of 7.
                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._points = raceEntriesForSorting[0].Points.ToString() ?? string.Empty;
                                        this._sortPoints = raceEntriesForSorting[0].Points!.Value;
                                    }
                                    else
                                    {
                                        this._points = string.Format("{0}", raceEntriesForSorting[0].Points + raceEntriesForSorting[1].Points);
                                        this._sortPoints = (raceEntriesForSorting[0].Points!.Value + raceEntriesForSorting[1].Points!.Value);
                                    }

                                    // The breakdown is rendered from the list in its sorted order.
                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Sorts by points only, with no further tie order. The combined
                                // points figure is worked out as in the rule above, and the
                                // position totals for this rule are gathered in the second pass.
                                case LetterDoubleMainResultTieBreakerRule.RoundTotalPositions:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ToList();
                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._points = raceEntriesForSorting[0].Points.ToString() ?? string.Empty;
                                        this._sortPoints = raceEntriesForSorting[0].Points!.Value;
                                    }
                                    else
                                    {
                                        this._points = string.Format("{0}", raceEntriesForSorting[0].Points + raceEntriesForSorting[1].Points);
                                        this._sortPoints = (raceEntriesForSorting[0].Points!.Value + raceEntriesForSorting[1].Points!.Value);
                                    }

                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Points and order are the same as in the combined points and best
                                // finish rule. The second pass re-sorts by finishing position for
                                // the tie-breaker.
                                case LetterDoubleMainResultTieBreakerRule.CombinedPositions:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._points = raceEntriesForSorting[0].Points.ToString() ?? string.Empty;
                                        this._sortPoints = raceEntriesForSorting[0].Points!.Value;
                                    }
                                    else
                                    {
                                        this._points = string.Format("{0}", raceEntriesForSorting[0].Points + raceEntriesForSorting[1].Points);
                                        this._sortPoints = (raceEntriesForSorting[0].Points!.Value + raceEntriesForSorting[1].Points!.Value);
                                    }

                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Ranks by race result alone: non-disqualified first, then most
                                // laps, then least time. The shown value is the best single result
                                // rather than a points sum, and _sortPoints is not written under
                                // this rule.
                                case LetterDoubleMainResultTieBreakerRule.BestFinish:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // Finds the race of the best entry so its main number can go
                                    // with the result text. When no race matches, null is passed
                                    // instead.
                                    Race? bestResultRace = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    // These laps and time are the best-result sort keys stored for
                                    // this rule.
                                    this._sortBestResultCompletedLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortBestResultCompletedTime = raceEntriesForSorting[0].CompletedTime;
                                    // Reads the _sortTieBreaker status flag fields. For this rule,
                                    // the second pass below overwrites them with the flags of its
                                    // own best entry.
                                    this._points = DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified, raceEntriesForSorting[0].CompletedLaps, raceEntriesForSorting[0].CompletedTime, this._sortTieBreakerIsDidNotStart, this._sortTieBreakerIsFalseStart, this._sortTieBreakerIsDidNotFinish, bestResultRace?.MainNumber.ToString(), true);
                                    this._pointBreakdown = string.Empty;
                                    break;
                                // Also ranks by result, but the shown figure combines the two best
                                // results by adding their laps and times. For 10 laps in 300.5 s
                                // and 9 laps in 290.0 s, it stores 19 laps and 590.5 s.
                                case LetterDoubleMainResultTieBreakerRule.CombinedRaceResult:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._sortBestResultCompletedLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortBestResultCompletedTime = raceEntriesForSorting[0].CompletedTime;
                                    }
                                    else
                                    {
                                        this._sortBestResultCompletedLaps = raceEntriesForSorting[0].CompletedLaps + raceEntriesForSorting[1].CompletedLaps;
                                        this._sortBestResultCompletedTime = raceEntriesForSorting[0].CompletedTime + raceEntriesForSorting[1].CompletedTime;
                                    }

                                    // No race number is passed because the figure spans two races.
                                    this._points = DisplayHelper.RaceResult(
                                        this._sortTieBreakerIsDisqualified,
                                        this._sortBestResultCompletedLaps,
                                        this._sortBestResultCompletedTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish, null, true);
                                    this._pointBreakdown = string.Empty;
                                    break;
                                // Uses the same order as the combined points rules, but shows and
                                // stores only the single lowest points value. The breakdown still
                                // covers all sorted entries.
                                case LetterDoubleMainResultTieBreakerRule.PositionPointTotal:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // Index 0 holds the lowest points after the sort.
                                    this._points = raceEntriesForSorting[0].Points.ToString() ?? string.Empty;
                                    this._sortPoints = raceEntriesForSorting[0].Points!.Value;
                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                            }
                            break;
                        // Triple mains choose their rule from _letterTripleMainTieBreakerRule.
                        // Each case below leaves untouched the fields it does not write.
                        case 3:
                            switch (this._letterTripleMainTieBreakerRule)
                            {
                                // These three rules share one points calculation. Entries are
                                // sorted by points with the usual disqualification, laps and time
                                // order, and the two lowest points are added, so the worst of
                                // three mains drops out; for points 1, 4 and 6 the result is 5.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndBestFinish:
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndTotalPositionPoints:
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndPositionInDoubleMain:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();


                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._points = raceEntriesForSorting[0].Points.ToString() ?? string.Empty;
                                        this._sortPoints = raceEntriesForSorting[0].Points!.Value;
                                    }
                                    else
                                    {
                                        this._points = string.Format("{0}", raceEntriesForSorting[0].Points + raceEntriesForSorting[1].Points);
                                        this._sortPoints = (raceEntriesForSorting[0].Points!.Value + raceEntriesForSorting[1].Points!.Value);
                                    }

                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Adds the points of every entry. Enumerable.Sum over nullable
                                // decimals skips nulls and returns 0, not null, for an empty
                                // sequence. It also totals laps and time over all entries as the
                                // best-result sort keys.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAdded:
                                    this._points = raceEntriesForSorting.Sum(x => x.Points).ToString() ?? string.Empty;
                                    this._sortPoints = raceEntriesForSorting.Sum(x => x.Points)!.Value;
                                    this._sortBestResultCompletedLaps = raceEntriesForSorting.Sum(x => x.CompletedLaps);
                                    this._sortBestResultCompletedTime = raceEntriesForSorting.Sum(x => x.CompletedTime);
                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Adds all points as above. The points from main 3 alone become
                                // the tie-breaker in the second pass.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndTripleMain:
                                    this._points = raceEntriesForSorting.Sum(x => x.Points)!.ToString() ?? string.Empty;
                                    this._sortPoints = raceEntriesForSorting.Sum(x => x.Points)!.Value;
                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    break;
                                // Adds all points, then builds two things: a position-count sort
                                // key, and a short display of the first counts that is appended to
                                // the breakdown.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndPositionInTripleMain:
                                    this._points = raceEntriesForSorting.Sum(x => x.Points)!.ToString() ?? string.Empty;
                                    this._sortPoints = raceEntriesForSorting.Sum(x => x.Points)!.Value;
                                    this._pointBreakdown = this.RenderPointBreakdownForStandardMains(raceEntriesForSorting);
                                    this._sortPositionCountList = string.Empty;
                                    this._positionCountListDisplay = "[";
                                    // For each position from 1 to highestPositionValue, counts
                                    // entries whose FinalPositionInClass equals it and appends the
                                    // count zero-padded to totalPositionSize. With
                                    // highestPositionValue 12, one first place and two second
                                    // places give "0102", then "00" for each further position.
                                    // Keys of equal length therefore compare character by
                                    // character as first-place count, then second-place count, and
                                    // so on.
                                    for (int i = 0; i < highestPositionValue; i++)
                                    {
                                        this._sortPositionCountList += raceEntriesForSorting.Where(x => x.FinalPositionInClass == (i + 1)).Count().ToString().PadLeft(totalPositionSize, '0');

                                        // Only indices 0 to 3 add a count to the display, index 4
                                        // adds ",..." once, and later positions add nothing.
                                        // Counts 1, 2, 0, 0, 1 display as "[1,2,0,0,...]". If
                                        // highestPositionValue is 3 the loop ends early and no
                                        // ellipsis appears, e.g. "[1,2,0]".
                                        if (i <= 4)
                                        {
                                            if (i == 4)
                                            {
                                                this._positionCountListDisplay += ",...";
                                            }
                                            else
                                            {
                                                // The opening "[" has length 1, so no comma goes
                                                // before the first count but one goes before each
                                                // later count.
                                                if (this._positionCountListDisplay.Length > 1)
                                                {
                                                    this._positionCountListDisplay += ",";
                                                }

                                                this._positionCountListDisplay += raceEntriesForSorting.Where(x => x.FinalPositionInClass == (i + 1)).Count();
                                            }
                                        }
                                    }

                                    this._positionCountListDisplay += "]";

                                    // The display is appended directly after the breakdown
                                    // rendered above, with no separator.
                                    this._pointBreakdown += this._positionCountListDisplay;
                                    break;
                            }
                            break;
                    }

                    break;
                // Combined events sum points class by class. _sortPoints starts at
                // decimal.MaxValue as a marker meaning no class has been processed yet, and the
                // first class turns it to 0 before adding. With no races it stays MaxValue and
                // _points is not written.
                case EventType.Combined:
                    this._sortPoints = decimal.MaxValue;
                    this._pointBreakdown = string.Empty;

                    // These are the races holding at least one working entry, including the live
                    // entry's race.
                    List<Race> raceEntriesForSortingRaces = this._races.Where(x => raceEntriesForSorting.Select(y => y.RaceLID).ToList().Contains(x.LID)).ToList();
                    // Iterates over each distinct race class in _races, including classes with no
                    // working entry. Such a class adds 0 points and passes an empty list to the
                    // breakdown renderer.
                    foreach (long raceClassLID in this._races.Select(x => x.RaceClassLID).Distinct().ToList())
                    {
                        List<Race> racesForRaceClass = raceEntriesForSortingRaces.Where(x => x.RaceClassLID == raceClassLID).ToList();
                        // Entries come from the stored _raceEntries for the races selected above.
                        // The live entry's own points therefore never enter these sums, while
                        // stored entries of its race do.
                        List<RaceEntry> raceEntriesForSortingInClass = this._raceEntries.Where(x => racesForRaceClass.Select(y => y.LID).ToList().Contains(x.RaceLID)).ToList();
                        // Null means every result in the class counts: entries are sorted by
                        // points and summed, with null points taken as 0. For points 3, 1 and 5,
                        // the class adds 9.
                        if (bestNumberOfQualifyingRounds == null)
                        {
                            if (this._sortPoints == decimal.MaxValue)
                            {
                                this._sortPoints = 0;
                            }
                            this._sortPoints += raceEntriesForSortingInClass.OrderBy(x => x.Points).Sum(x => x.Points == null ? 0 : x.Points!.Value);
                        }
                        else
                        {
                            // Otherwise only the lowest bestNumberOfQualifyingRounds points count.
                            // With points 3, 1 and 5 and a value of 2, the class adds 1 + 3 = 4.
                            if (this._sortPoints == decimal.MaxValue)
                            {
                                this._sortPoints = 0;
                            }
                            this._sortPoints += raceEntriesForSortingInClass.OrderBy(x => x.Points).Take((int)bestNumberOfQualifyingRounds!.Value).Sum(x => x.Points == null ? 0 : x.Points!.Value);
                        }

                        // Rewritten for every class, so it ends as the running total over all
                        // classes.
                        this._points = this._sortPoints.ToString() ?? string.Empty;


                        // A single space separates per-class breakdowns; the check keeps a leading
                        // space off the first one.
                        if(!string.IsNullOrWhiteSpace(this._pointBreakdown))
                        {
                            this._pointBreakdown += " ";    // add spacing if needed
                        }
                        // Each class's breakdown is rendered from that class's entries and the
                        // same best-rounds limit used for its sum.
                        this._pointBreakdown += this.RenderPointBreakdownForBestQualifierCombinedClasses(bestNumberOfQualifyingRounds, raceEntriesForSortingInClass);
                    }
                      break;
            }

            // Second pass: sets the tie-breaker sort keys and the _tieBreaker text. It works on
            // raceEntriesForSorting as the first pass left it, which matters for the rules that do
            // not re-sort here.
            switch (this._eventType)
            {
                case EventType.Standard:

                    switch (race.MultiMainCount)
                    {
                        case 2:

                            switch (this._letterDoubleMainTieBreakerRule)
                            {
                                // The tie-breaker is the points earned in the race with MainNumber
                                // 2. If there is no such race, or this rider has no entry in it,
                                // the text is "N/A" and _sortTieBreakerBestFinish keeps its
                                // earlier value.
                                case LetterDoubleMainResultTieBreakerRule.CombinedPointsAndBestFinish:
                                    Race? raceMotocross = this._races.Where(x => x.MainNumber == 2).FirstOrDefault();
                                    RaceEntry? raceEntryMotocross = null;
                                    if (raceMotocross != null)
                                    {
                                        raceEntryMotocross = raceEntriesForSorting.Where(x => x.RaceLID == raceMotocross.LID).FirstOrDefault();
                                        if (raceEntryMotocross != null)
                                        {
                                            this._sortTieBreakerBestFinish = raceEntryMotocross.Points!.Value;
                                        }
                                    }
                                    // For example, 3 points in main 2 gives "[3]".
                                    this._tieBreaker = (raceEntryMotocross == null) ? "N/A" : "[" + this._sortTieBreakerBestFinish.ToString() + "]";
                                    break;
                                // Each key starts at its type's maximum as a marker for no value,
                                // and the text below prints a marker as empty.
                                case LetterDoubleMainResultTieBreakerRule.RoundTotalPositions:
                                    this._sortPointsInDoubleMain = decimal.MaxValue;
                                    this._sortTotalPositionPoints = long.MaxValue;
                                    this._sortPositionInSingleMain = long.MaxValue;
                                    this._sortPositionInDoubleMain = long.MaxValue;

                                    // Adds the overall finishing position from main 1 to the
                                    // running total, turning the marker into 0 first.
                                    Race? singleMainRace = this._races.Where(x => x.MainNumber == 1).FirstOrDefault();
                                    if (singleMainRace != null)
                                    {
                                        long? singleMainPosition = raceEntriesForSorting.Where(x => x.RaceLID == singleMainRace.LID).FirstOrDefault()?.FinalPositionOverall;
                                        if (singleMainPosition.HasValue)
                                        {
                                            this._sortTotalPositionPoints = (this._sortTotalPositionPoints == long.MaxValue ? 0 : this._sortTotalPositionPoints) + singleMainPosition.Value;
                                        }
                                        this._sortPositionInSingleMain = singleMainPosition ?? long.MaxValue;
                                    }

                                    // Main 2 adds its position the same way and also supplies the
                                    // rider's position and points in that main. For 3rd in main 1,
                                    // 5th in main 2 and 4 points in main 2, the text reads "[4] 8,
                                    // 5".
                                    Race? doubleMainRace = this._races.Where(x => x.MainNumber == 2).FirstOrDefault();
                                    if (doubleMainRace != null)
                                    {
                                        RaceEntry? doubleMainRaceEntry = raceEntriesForSorting.Where(x => x.RaceLID == doubleMainRace.LID).FirstOrDefault();
                                        long? doubleMainPosition = doubleMainRaceEntry?.FinalPositionOverall;
                                        if (doubleMainPosition.HasValue)
                                        {
                                            this._sortTotalPositionPoints = (this._sortTotalPositionPoints == long.MaxValue ? 0 : this._sortTotalPositionPoints) + doubleMainPosition.Value;
                                        }
                                        this._sortPositionInDoubleMain = doubleMainPosition ?? long.MaxValue;
                                        this._sortPointsInDoubleMain = doubleMainRaceEntry?.Points ?? decimal.MaxValue;
                                    }

                                    this._tieBreaker = "[" + (this._sortPointsInDoubleMain == decimal.MaxValue ? string.Empty : this._sortPointsInDoubleMain.ToString()) + "] "
                                        + (this._sortTotalPositionPoints == long.MaxValue ? string.Empty : this._sortTotalPositionPoints.ToString())
                                        + (this._sortPositionInDoubleMain == long.MaxValue ? string.Empty : ", " + this._sortPositionInDoubleMain.ToString());
                                    break;
                                // Re-sorts by best overall finishing position, then by the usual
                                // result order. A missing position is mapped to long.MaxValue so
                                // it ranks after every real position.
                                case LetterDoubleMainResultTieBreakerRule.CombinedPositions:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.FinalPositionOverall ?? long.MaxValue)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // The best entry is looked up again in the stored _raceEntries
                                    // by LID to find its race. The live entry has LID 0, so for it
                                    // this lookup can yield null, and the race number is then left
                                    // out of the text.
                                    RaceEntry? raceEntryBestCombinedPositions = this._raceEntries.Where(x => x.LID == raceEntriesForSorting[0].LID).FirstOrDefault();
                                    Race? raceResultMotocross = this._races.Where(x => x.LID == raceEntryBestCombinedPositions?.RaceLID).FirstOrDefault();

                                    // The best entry's status flags are stored in the fields and
                                    // passed to the result text, so the text reflects that entry's
                                    // disqualification or start state.
                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified;
                                    this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart;
                                    this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart;
                                    this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish;

                                    // The text is the best position in brackets, followed by that
                                    // entry's result as formatted by DisplayHelper.RaceResult.
                                    this._sortTieBreakerBestFinish = raceEntriesForSorting[0].FinalPositionOverall ?? long.MaxValue;
                                    this._tieBreaker = "[" + this._sortTieBreakerBestFinish.ToString() + "] " + DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                        raceEntriesForSorting[0].CompletedLaps,
                                        raceEntriesForSorting[0].CompletedTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish,
                                        raceResultMotocross?.MainNumber.ToString() ?? null, true);

                                    // With one entry, only the first set of laps and time is
                                    // written, and the second set keeps whatever it held before.
                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                        break; // if there we nothing else to compare
                                    }

                                    // With two or more entries, the best and second-best results
                                    // are stored as separate tie-breaker keys. Entries past the
                                    // second are not kept.
                                    this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;

                                    this._sortTieBreaker2Laps = raceEntriesForSorting[1].CompletedLaps;
                                    this._sortTieBreaker2Time = raceEntriesForSorting[1].CompletedTime;

                                    break;
                                // Sorts by FinalPositionOverall as a nullable value, then by the
                                // usual result order. The best entry's position, flags and race
                                // then feed the text and keys as in the combined positions rule,
                                // except that the race is found straight from the entry's RaceLID.
                                case LetterDoubleMainResultTieBreakerRule.BestFinish:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.FinalPositionOverall)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // The race of the best entry gives the main number shown
                                    // beside the result.
                                    Race? raceResultCP = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified;
                                    this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart;
                                    this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart;
                                    this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish;

                                    this._sortTieBreakerBestFinish = raceEntriesForSorting[0].FinalPositionOverall!.Value;

                                    this._tieBreaker = "[" + this._sortTieBreakerBestFinish.ToString() + "] " + DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                        raceEntriesForSorting[0].CompletedLaps,
                                        raceEntriesForSorting[0].CompletedTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish,
                                        raceResultCP?.MainNumber.ToString() ?? null, true);

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                        break; // if there we nothing else to compare
                                    }

                                    this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;

                                    this._sortTieBreaker2Laps = raceEntriesForSorting[1].CompletedLaps;
                                    this._sortTieBreaker2Time = raceEntriesForSorting[1].CompletedTime;

                                    break;
                                // Follows the same steps as the best finish rule above: best
                                // position first, with the first two results kept as tie-breaker
                                // keys.
                                case LetterDoubleMainResultTieBreakerRule.CombinedRaceResult:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.FinalPositionOverall)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    Race? bestEntryRace = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified;
                                    this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart;
                                    this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart;
                                    this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish;

                                    this._sortTieBreakerBestFinish = raceEntriesForSorting[0].FinalPositionOverall!.Value;

                                    this._tieBreaker = "[" + this._sortTieBreakerBestFinish.ToString() + "] " + DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                        raceEntriesForSorting[0].CompletedLaps,
                                        raceEntriesForSorting[0].CompletedTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish,
                                        bestEntryRace?.MainNumber.ToString() ?? null, true);

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                        break; // if there we nothing else to compare
                                    }

                                    this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;

                                    this._sortTieBreaker2Laps = raceEntriesForSorting[1].CompletedLaps;
                                    this._sortTieBreaker2Time = raceEntriesForSorting[1].CompletedTime;

                                    break;
                                // Uses the best-positioned entry for the text, but stores only one
                                // set of laps and time. The second set is not touched under this
                                // rule.
                                case LetterDoubleMainResultTieBreakerRule.PositionPointTotal:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.FinalPositionOverall)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    Race? raceResultPositionPoints = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified;
                                    this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart;
                                    this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart;
                                    this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish;

                                    this._sortTieBreakerBestFinish = raceEntriesForSorting[0].FinalPositionOverall!.Value;

                                    this._tieBreaker = "[" + this._sortTieBreakerBestFinish.ToString() + "] " + DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                        raceEntriesForSorting[0].CompletedLaps,
                                        raceEntriesForSorting[0].CompletedTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish,
                                        raceResultPositionPoints?.MainNumber.ToString() ?? null, true);

                                    this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;

                                    break;
                            }

                            break;
                        case 3:
                            switch (this._letterTripleMainTieBreakerRule)
                            {
                                // Two orders are used. Sorting by overall position first captures
                                // the best finish for the bracket. The list is then re-sorted by
                                // result, and the result text, flags, laps and time come from the
                                // best result.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndBestFinish:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.FinalPositionOverall)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // The smallest overall position after the sort; for example, a
                                    // rider placed 4th, 1st and 2nd gets 1.
                                    this._sortTieBreakerBestFinish = raceEntriesForSorting[0].FinalPositionOverall!.Value;

                                    // From here on, index 0 is the best race result, which can be
                                    // a different race from the best position. The text may then
                                    // show "[1]" beside a result from another main.
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    Race? raceResult1 = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified;
                                    this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart;
                                    this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart;
                                    this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish;


                                    this._tieBreaker = "[" + this._sortTieBreakerBestFinish.ToString() + "] " + DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                    raceEntriesForSorting[0].CompletedLaps,
                                    raceEntriesForSorting[0].CompletedTime,
                                    this._sortTieBreakerIsDidNotStart,
                                    this._sortTieBreakerIsFalseStart,
                                    this._sortTieBreakerIsDidNotFinish,
                                    raceResult1?.MainNumber.ToString() ?? null, true);

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                        break; // if there we nothing else to compare
                                    }

                                    // The best and second-best entries by race result are stored
                                    // as the two tie-breaker key sets.
                                    this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                    this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;

                                    this._sortTieBreaker2Laps = raceEntriesForSorting[1].CompletedLaps;
                                    this._sortTieBreaker2Time = raceEntriesForSorting[1].CompletedTime;

                                    break;
                                // Sorts by points, then merges the two lowest-point entries for
                                // the tie-breaker.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndTotalPositionPoints:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.Points)
                                        .ThenBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    // This race's main number is shown alone for a single entry,
                                    // or paired with the second entry's race number.
                                    Race? firstRace = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    // A single entry is shown as it stands. Its own flags are
                                    // passed straight in rather than stored in the flag fields.
                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._tieBreaker = DisplayHelper.RaceResult(
                                            raceEntriesForSorting[0].IsDisqualified,
                                            raceEntriesForSorting[0].CompletedLaps,
                                            raceEntriesForSorting[0].CompletedTime,
                                            raceEntriesForSorting[0].IsDidNotStart,
                                            raceEntriesForSorting[0].IsFalseStart,
                                            raceEntriesForSorting[0].IsDidNotFinish,
                                            firstRace?.MainNumber.ToString() ?? null, true);

                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                    }
                                    else
                                    {
                                        Race? raceResult = this._races.Where(x => x.LID == raceEntriesForSorting[1].RaceLID).FirstOrDefault();

                                        // A combined status flag is set only when both entries
                                        // share it. For example, one disqualified result alone
                                        // does not mark the merged result as disqualified.
                                        this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified && raceEntriesForSorting[1].IsDisqualified ? true : false;
                                        this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart && raceEntriesForSorting[1].IsDidNotStart ? true : false;
                                        this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart && raceEntriesForSorting[1].IsFalseStart ? true : false;
                                        this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish && raceEntriesForSorting[1].IsDidNotFinish ? true : false;

                                        // The two entries' laps and times are added. 8 laps in 240
                                        // s plus 9 laps in 250 s give 17 laps in 490 s, which are
                                        // both shown and kept as the sort keys.
                                        long completedLaps = raceEntriesForSorting[0].CompletedLaps + raceEntriesForSorting[1].CompletedLaps;
                                        decimal completedTime = raceEntriesForSorting[0].CompletedTime + raceEntriesForSorting[1].CompletedTime;

                                        // Both races' main numbers are passed together so the
                                        // merged result names the two races it spans.
                                        string raceNumber = DisplayHelper.RoundRaceNumberList(firstRace?.MainNumber, raceResult?.MainNumber);

                                        this._tieBreaker = DisplayHelper.RaceResult(
                                            this._sortTieBreakerIsDisqualified,
                                            completedLaps,
                                            completedTime,
                                            this._sortTieBreakerIsDidNotStart,
                                            this._sortTieBreakerIsFalseStart,
                                            this._sortTieBreakerIsDidNotFinish,
                                            raceNumber, true);

                                        this._sortTieBreakerLaps = completedLaps;
                                        this._sortTieBreakerTime = completedTime;
                                    }

                                    break;
                                // Performs the same merge as the rule above, but picks the two
                                // entries by best race result rather than by points.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndPositionInDoubleMain:
                                    raceEntriesForSorting = raceEntriesForSorting
                                        .OrderBy(x => x.IsDisqualified)
                                        .ThenByDescending(x => x.CompletedLaps)
                                        .ThenBy(x => x.CompletedTime)
                                        .ToList();

                                    Race? bestRace = this._races.Where(x => x.LID == raceEntriesForSorting[0].RaceLID).FirstOrDefault();

                                    if (raceEntriesForSorting.Count == 1)
                                    {
                                        this._tieBreaker = DisplayHelper.RaceResult(
                                            raceEntriesForSorting[0].IsDisqualified,
                                            raceEntriesForSorting[0].CompletedLaps,
                                            raceEntriesForSorting[0].CompletedTime,
                                            raceEntriesForSorting[0].IsDidNotStart,
                                            raceEntriesForSorting[0].IsFalseStart,
                                            raceEntriesForSorting[0].IsDidNotFinish,
                                            bestRace?.MainNumber.ToString() ?? null, true);

                                        this._sortTieBreakerLaps = raceEntriesForSorting[0].CompletedLaps;
                                        this._sortTieBreakerTime = raceEntriesForSorting[0].CompletedTime;
                                    }
                                    else
                                    {
                                        Race? nextRace = this._races.Where(x => x.LID == raceEntriesForSorting[1].RaceLID).FirstOrDefault();

                                        this._sortTieBreakerIsDisqualified = raceEntriesForSorting[0].IsDisqualified && raceEntriesForSorting[1].IsDisqualified ? true : false;
                                        this._sortTieBreakerIsDidNotStart = raceEntriesForSorting[0].IsDidNotStart && raceEntriesForSorting[1].IsDidNotStart ? true : false;
                                        this._sortTieBreakerIsFalseStart = raceEntriesForSorting[0].IsFalseStart && raceEntriesForSorting[1].IsFalseStart ? true : false;
                                        this._sortTieBreakerIsDidNotFinish = raceEntriesForSorting[0].IsDidNotFinish && raceEntriesForSorting[1].IsDidNotFinish ? true : false;

                                        long completedLaps = raceEntriesForSorting[0].CompletedLaps + raceEntriesForSorting[1].CompletedLaps;
                                        decimal completedTime = raceEntriesForSorting[0].CompletedTime + raceEntriesForSorting[1].CompletedTime;

                                        string raceNumber = DisplayHelper.RoundRaceNumberList(bestRace?.MainNumber, nextRace?.MainNumber);

                                        this._tieBreaker = DisplayHelper.RaceResult(
                                            this._sortTieBreakerIsDisqualified,
                                            completedLaps,
                                            completedTime,
                                            this._sortTieBreakerIsDidNotStart,
                                            this._sortTieBreakerIsFalseStart,
                                            this._sortTieBreakerIsDidNotFinish,
                                            raceNumber, true);

                                        this._sortTieBreakerLaps = completedLaps;
                                        this._sortTieBreakerTime = completedTime;
                                    }

                                    break;
                                // The tie-breaker covers the whole round. It is disqualified if
                                // any entry is disqualified, with laps and times summed over every
                                // entry. The other three flags are passed from the fields as they
                                // currently stand.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAdded:
                                    this._sortTieBreakerIsDisqualified = raceEntriesForSorting.Where(x => x.IsDisqualified == true).Any();
                                    long roundCompletedLaps = raceEntriesForSorting.Sum(x => x.CompletedLaps);
                                    decimal roundCompletedTime = raceEntriesForSorting.Sum(x => x.CompletedTime);

                                    this._sortTieBreakerLaps = roundCompletedLaps;
                                    this._sortTieBreakerTime = roundCompletedTime;

                                    this._tieBreaker = DisplayHelper.RaceResult(this._sortTieBreakerIsDisqualified,
                                        this._sortTieBreakerLaps,
                                        this._sortTieBreakerTime,
                                        this._sortTieBreakerIsDidNotStart,
                                        this._sortTieBreakerIsFalseStart,
                                        this._sortTieBreakerIsDidNotFinish, null, true);

                                    break;
                                // The tie-breaker is the points scored in the race with MainNumber
                                // 3. If there is no such race or entry, the MaxValue marker stays
                                // and shows as empty text; for example, 4 points in main 3 shows
                                // "4".
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndTripleMain:
                                    this._sortPointsInTripleMain = decimal.MaxValue;
                                    Race? tripleMainRace = this._races.Where(x => x.MainNumber == 3).FirstOrDefault();

                                    if (tripleMainRace != null)
                                    {
                                        this._sortPointsInTripleMain = raceEntriesForSorting.Where(x => x.RaceLID == tripleMainRace.LID).FirstOrDefault()?.Points ?? decimal.MaxValue;
                                    }

                                    this._tieBreaker = this._sortPointsInTripleMain == decimal.MaxValue ? string.Empty : this._sortPointsInTripleMain.ToString();
                                    break;
                                // The tie-breaker key is the position in the race with MainNumber
                                // 3, taken in class or overall depending on how that race sorts.
                                // With no such race or entry, the key stays long.MaxValue. This
                                // case writes no _tieBreaker text.
                                case LetterTripleMainResultTieBreakerRule.CombinedPointsAndPositionInTripleMain:
                                    this._sortPositionInTripleMain = long.MaxValue;
                                    Race? positionTripleMainRace = this._races.Where(x => x.MainNumber == 3).FirstOrDefault();

                                    // When IsUsingFinishRaceClassSorting is true, the race's
                                    // FinishRaceClassSortingType decides; otherwise its
                                    // RaceClassSortingType does. A missing race or a null type
                                    // falls back to position in class.
                                    RaceClassSortingType? raceTypeSorting = positionTripleMainRace?.IsUsingFinishRaceClassSorting == true ? positionTripleMainRace.FinishRaceClassSortingType : positionTripleMainRace?.RaceClassSortingType;
                                    if (raceTypeSorting == null)
                                    {
                                        raceTypeSorting = RaceClassSortingType.FinalPositionInClass;
                                    }

                                    // Comparing against a null LID matches no entry, so a missing
                                    // main 3 leaves the key at its marker.
                                    RaceEntry? tripleMainRaceEntry = raceEntriesForSorting.Where(x => x.RaceLID == positionTripleMainRace?.LID).FirstOrDefault();
                                    if (tripleMainRaceEntry != null)
                                    {
                                        // Only the in-class sorting type uses
                                        // FinalPositionInClass; every other type takes
                                        // FinalPositionOverall. A missing position becomes
                                        // long.MaxValue.
                                        this._sortPositionInTripleMain = raceTypeSorting == RaceClassSortingType.FinalPositionInClass ? tripleMainRaceEntry.FinalPositionInClass ?? long.MaxValue : tripleMainRaceEntry.FinalPositionOverall ?? long.MaxValue;
                                    }
                                    break;
                            }
                            break;
                    }

                    break;
                // Combined events break ties by counting finishes in first, second and third
                // overall across the working entries. These counts include the live entry, and a
                // null position counts toward none of them.
                case EventType.Combined:
                    switch (this._combinedClassesTieBreakerRule)
                    {
                        // All three counts are stored as sort keys, but the text shows only the
                        // first-place count, e.g. "2 (1st Places)".
                        case CombinedClassesTieBreakerRule.AmountOfFirstPlaceFinishes:
                            this._sortAmountOfFirstPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 1).Count();
                            this._sortAmountOfSecondPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 2).Count();
                            this._sortAmountOfThirdPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 3).Count();

                            this._tieBreaker = string.Format("{0} (1st Places)", this._sortAmountOfFirstPlaceFinishes);
                            break;
                        case CombinedClassesTieBreakerRule.AmountOfFirstPlaceFinishesThenSecondThenThird:
                            // First, second and third place counts are stored as sort keys and
                            // all three are shown.
                            this._sortAmountOfFirstPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 1).Count();
                            this._sortAmountOfSecondPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 2).Count();
                            this._sortAmountOfThirdPlaceFinishes = raceEntriesForSorting.Where(x => x.FinalPositionOverall == 3).Count();

                            // For example, "2 (1st Places), 1 (2nd Places), 0 (3rd Places)".
                            this._tieBreaker = string.Format("{0} (1st Places), {1} (2nd Places), {2} (3rd Places)", this._sortAmountOfFirstPlaceFinishes, this._sortAmountOfSecondPlaceFinishes, this._sortAmountOfThirdPlaceFinishes);
                            break;
                    }
                    break;
            }

            // Joins the three properties with single spaces. Points "7", breakdown "B" and
            // tie-breaker "[5]" give "7 B [5]", and an empty part still leaves its separating
            // space.
            this.Result = string.Format("{0} {1} {2}", this.Points, this.PointBreakdown, this.TieBreaker);
        }
   }
}
