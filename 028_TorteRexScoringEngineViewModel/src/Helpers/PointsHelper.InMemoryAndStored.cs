/*
 * Computes race points for each entry from a ranking and a point rule, in two forms: the in-memory
 * methods work on editor view models, and the stored methods work on RaceEntry records and hand
 * each one, with the transaction DbContext, to UpdateRaceEntryPositionWithPoints. Each ranking
 * method sorts the entries with disqualified ones after the rest. It then gives tied entries the
 * same position and passes that position on to be turned into points. The in-memory path looks up
 * points for the position, applies replacement values and per-lap and position-change adjustments,
 * and then adds or overrides points from race adjustments, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PointsHelper
    {
        /// <summary>
        /// Ranks view-model entries by Top5Average, lowest first, and sets each entry's Points in
        /// memory; nothing is persisted. It returns without changes if the list is null or empty,
        /// or if either rule argument is null.
        /// </summary>
        private static void ApplyPositionPointsByTop5AverageInMemory(
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            if (editorRaceEntryViewModels is null)
            {
                return;
            }

            if (editorRaceEntryViewModels.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            // The sort is applied to a new list assigned to the parameter, so the caller's list
            // keeps its order; only the entries' Points change. A missing Top5Average sorts as
            // decimal.MaxValue, after every real value within its disqualification group.
            editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top5Average.HasValue ? x.Top5Average : decimal.MaxValue).ToList();

            // countCount is the 1-based index in sorted order and pointPosition is the shared
            // rank. Equal values keep the rank of the first entry that had them, so averages 10,
            // 10, 12 give positions 1, 1, 3.
            int countCount = 0;
            int pointPosition = 1;
            decimal? pointValue = null;
            foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
            {
                countCount++;

                if (countCount == 1)
                {
                    pointValue = editorRaceEntryViewModel.Top5Average;
                }
                else
                {
                    // The lifted != treats two null averages as equal, so entries without a value
                    // tie with each other. The comparison ignores IsDisqualified, so a
                    // disqualified entry can share a position with the entry before it if their
                    // values match.
                    if (pointValue != editorRaceEntryViewModel.Top5Average)
                    {
                        pointPosition = countCount;
                        pointValue = editorRaceEntryViewModel.Top5Average;
                    }
                }

                UpdateRaceEntryPositionWithPointsInMemory(editorRaceEntryViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, pointPosition);
            }
        }

        /// <summary>
        /// Same ranking as the Top5Average version, but uses FastestLap, lowest first, with a
        /// missing lap time sorted last within its disqualification group.
        /// </summary>
        private static void ApplyPositionPointsByFastestLapInMemory(
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            if (editorRaceEntryViewModels is null)
            {
                return;
            }

            if (editorRaceEntryViewModels.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            // New sorted list; the caller's list order is not changed.
            editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenBy(x => x.FastestLap.HasValue ? x.FastestLap : decimal.MaxValue).ToList();

            int countCount = 0;
            int pointPosition = 1;
            decimal? pointValue = null;
            foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
            {
                countCount++;

                if (countCount == 1)
                {
                    pointValue = editorRaceEntryViewModel.FastestLap;
                }
                else
                {
                    // A new rank starts only when the lap time differs from the previous distinct
                    // value. For example, 31.2, 31.2, 31.5 gives positions 1, 1, 3.
                    if (pointValue != editorRaceEntryViewModel.FastestLap)
                    {
                        pointPosition = countCount;
                        pointValue = editorRaceEntryViewModel.FastestLap;
                    }
                }

                UpdateRaceEntryPositionWithPointsInMemory(editorRaceEntryViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, pointPosition);
            }
        }

        /// <summary>
        /// Builds an entry's Points in a fixed order: base position points, replacements, lap and
        /// joker adjustments, position-change adjustments, a floor at zero, summed penalty points,
        /// and finally any override. Moving a step changes the result, because later steps
        /// overwrite or add to earlier ones.
        /// </summary>
        private static void UpdateRaceEntryPositionWithPointsInMemory(
            EditorRaceEntryViewModel editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            long pointPosition)
        {
            if (editorRaceEntryViewModels is null)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            // Takes the first table row whose Position equals the rank, so a duplicated position
            // uses the earlier row. A rank with no row falls back to NoPositionPoints.
            var eventRoundTypePositionPointMatch = eventRoundTypePositionPoints.Where(x => x.Position == pointPosition).FirstOrDefault();

            if (eventRoundTypePositionPointMatch is not null)
            {
                editorRaceEntryViewModels.Points = eventRoundTypePositionPointMatch.Points;
            }
            else
            {
                editorRaceEntryViewModels.Points = eventRoundTypePointRule.NoPositionPoints;
            }

            // The replacement checks run in this order and each one overwrites the last. An entry
            // that is both disqualified and did-not-finish, with both rules enabled, ends with
            // DidNotFinishReplacement.
            if (eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled && editorRaceEntryViewModels.CompletedLaps == 0)
            {
                editorRaceEntryViewModels.Points = eventRoundTypePointRule.NoLapsInRaceReplacement;
            }

            if (eventRoundTypePointRule.IsDisqualificationReplacementEnabled && editorRaceEntryViewModels.IsDisqualified)
            {
                editorRaceEntryViewModels.Points = eventRoundTypePointRule.DisqualificationReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotStartReplacementEnabled && editorRaceEntryViewModels.IsDidNotStart)
            {
                editorRaceEntryViewModels.Points = eventRoundTypePointRule.DidNotStartReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotFinishReplacementEnabled && editorRaceEntryViewModels.IsDidNotFinish)
            {
                editorRaceEntryViewModels.Points = eventRoundTypePointRule.DidNotFinishReplacement;
            }

            // The lap and joker adjustments are added after any replacement, so a replaced value
            // still receives them.
            editorRaceEntryViewModels.Points = editorRaceEntryViewModels.Points + (editorRaceEntryViewModels.CompletedLaps * eventRoundTypePointRule.EachValidLapAdjustment);
            editorRaceEntryViewModels.Points = editorRaceEntryViewModels.Points + (editorRaceEntryViewModels.JokerLanePassedCount * eventRoundTypePointRule.EachJokerLaneLapAdjustment);

            // OrderNumber is compared with the rank to count places gained or lost. For example,
            // OrderNumber 5 and rank 2 gives 3 gained and 0 lost; OrderNumber 2 and rank 5 gives 0
            // gained and 3 lost.
            decimal positionsGainedDecrement = Math.Max(editorRaceEntryViewModels.OrderNumber - pointPosition, 0);
            editorRaceEntryViewModels.Points = editorRaceEntryViewModels.Points + (positionsGainedDecrement * eventRoundTypePointRule.EachPositionGainedAdjustment);
            decimal positionsLostIncrement = Math.Max(pointPosition - editorRaceEntryViewModels.OrderNumber, 0);
            editorRaceEntryViewModels.Points = editorRaceEntryViewModels.Points + (positionsLostIncrement * eventRoundTypePointRule.EachPositionLostAdjustment);

            // The floor applies only to the rule-derived value. The penalty sum added next is not
            // floored.
            if (editorRaceEntryViewModels.Points < 0)
            {
                editorRaceEntryViewModels.Points = 0;
            }

            // Both adjustment steps get their own copy of RaceAdjustmentViewModels from ToList, so
            // they read the adjustments without changing the collection.
            editorRaceEntryViewModels.Points = editorRaceEntryViewModels.Points + CalculateAdjustmentPointsInMemory(editorRaceEntryViewModels.RaceAdjustmentViewModels.ToList());
            OverrideAdjustmentPointsInMemory(editorRaceEntryViewModels, editorRaceEntryViewModels.RaceAdjustmentViewModels.ToList());
        }

        /// <summary>
        /// Sums DecimalNumber over adjustments that are PenaltyTime with field type Points and have
        /// a value. A null list, or no matches, gives 0.
        /// </summary>
        private static decimal CalculateAdjustmentPointsInMemory(
            List<RaceAdjustmentViewModel> raceAdjustmentViewModels)
        {
            if (raceAdjustmentViewModels is null)
            {
                return 0;
            }

            var raceAdjustmentViewModelsMatches = raceAdjustmentViewModels.Where(x =>
                x.AdjustmentType == AdjustmentType.PenaltyTime &&
                x.AdjustmentFieldType == AdjustmentFieldType.Points &&
                x.DecimalNumber is not null
            );

            // With no matches the method returns 0 directly instead of summing an empty sequence.
            if (!raceAdjustmentViewModelsMatches.Any()) { return 0; }

            return raceAdjustmentViewModelsMatches.Sum(x => x.DecimalNumber.Value);
        }

        /// <summary>
        /// Replaces Points outright with an OverridePenalty value on the Points field, discarding
        /// everything computed before it. Nothing changes when there is no such adjustment.
        /// </summary>
        private static void OverrideAdjustmentPointsInMemory(
            EditorRaceEntryViewModel editorRaceEntryViewModel,
            List<RaceAdjustmentViewModel> raceAdjustmentViewModels)
        {
            if (editorRaceEntryViewModel is null)
            {
                return;
            }

            if (raceAdjustmentViewModels is null)
            {
                return;
            }

            var raceAdjustmentViewModelsMatches = raceAdjustmentViewModels.Where(x =>
                x.AdjustmentType == AdjustmentType.OverridePenalty &&
                x.AdjustmentFieldType == AdjustmentFieldType.Points &&
                x.DecimalNumber is not null
            );

            if (!raceAdjustmentViewModelsMatches.Any()) { return; }

            // When several overrides match, the last one in list order wins.
            editorRaceEntryViewModel.Points = raceAdjustmentViewModelsMatches.Last().DecimalNumber;
        }

        /// <summary>
        /// Sets Points to null on every stored entry and saves each one through the data manager in
        /// the given transaction context. A null or empty list does nothing.
        /// </summary>
        private static void ClearPoints(
            List<RaceEntry> raceEntries,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries is null)
            {
                return;
            }

            if (raceEntries.Count == 0)
            {
                return;
            }

            foreach (var raceEntry in raceEntries)
            {
                raceEntry.Points = null;
                ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, transactionDbContext);
            }
        }

        /// <summary>
        /// Scores stored entries by their already-recorded final position, not by re-ranking them.
        /// Adjustments are filtered per entry, and each entry is passed on with its own matches.
        /// </summary>
        private static void ApplyPositionPointsByPosition(
            List<RaceEntry> raceEntries,
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            Race race,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries is null)
            {
                return;
            }

            if (raceEntries.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            foreach (var raceEntry in raceEntries)
            {
                // Adjustments belong to an entry when RaceEntryLID equals the entry's LID.
                var raceAdjustmentsMatches = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                // The finish sorting type is used only when IsUsingFinishRaceClassSorting is set
                // and true. Otherwise the race's normal RaceClassSortingType decides.
                switch (race.IsUsingFinishRaceClassSorting.HasValue && race.IsUsingFinishRaceClassSorting.Value ? race.FinishRaceClassSortingType : race.RaceClassSortingType)
                {
                    case RaceClassSortingType.Class:
                        // A missing final position is replaced by long.MaxValue, which in practice
                        // matches no table position and so leads to the no-position handling.
                        UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntry.FinalPositionInClass.GetValueOrDefault(long.MaxValue), raceAdjustmentsMatches, true, transactionDbContext);
                        break;

                    case RaceClassSortingType.Overall:
                        UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntry.FinalPositionOverall.GetValueOrDefault(long.MaxValue), raceAdjustmentsMatches, true, transactionDbContext);
                        break;

                    // Any other sorting type leaves the entry unscored and unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ranks stored entries by race result and scores each one with its own adjustments inside
        /// the given transaction context. It returns without changes on a null or empty list, or a
        /// null rule or position table.
        /// </summary>
        private static void ApplyPositionPointsByResult(
            List<RaceEntry> raceEntries,
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries is null)
            {
                return;
            }

            if (raceEntries.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            // Make sure the raceEntries are ordered by
            //  - DSQs are last
            //  - More Laps Complete are first
            //  - Shortest Time is first
            raceEntries = raceEntries.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            int countCount = 0;
            int pointPosition = 1;
            long? pointValueCompletedLaps = null;
            decimal? pointValueCompletedTime = null;
            foreach (var raceEntry in raceEntries)
            {
                countCount++;

                // The first entry seeds the remembered laps and time. After that, an entry ties
                // with the previous one only when both its laps and its time match.
                if (pointValueCompletedLaps is null && pointValueCompletedTime is null)
                {
                    pointValueCompletedLaps = raceEntry.CompletedLaps;
                    pointValueCompletedTime = raceEntry.CompletedTime;
                }
                else
                {
                    // For example, 10 laps in 50.0, 10 laps in 50.0, 10 laps in 51.2 and 9 laps in
                    // 40.0 give positions 1, 1, 3 and 4.
                    if (pointValueCompletedLaps != raceEntry.CompletedLaps || pointValueCompletedTime != raceEntry.CompletedTime)
                    {
                        pointPosition = countCount;
                        pointValueCompletedLaps = raceEntry.CompletedLaps;
                        pointValueCompletedTime = raceEntry.CompletedTime;
                    }
                }

                var raceAdjustmentsMatches = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, pointPosition, raceAdjustmentsMatches, true, transactionDbContext);
            }
        }

        /// <summary>
        /// Ranks stored entries by Top2Consecutive, lowest first, with the same tie rule as the
        /// other methods. Each entry is then scored with its own adjustments.
        /// </summary>
        private static void ApplyPositionPointsByTop2Consecutive(
            List<RaceEntry> raceEntries,
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries is null)
            {
                return;
            }

            if (raceEntries.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            // A missing Top2Consecutive sorts as decimal.MaxValue, so entries without one come
            // last among the non-disqualified entries.
            raceEntries = raceEntries.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top2Consecutive.HasValue ? x.Top2Consecutive : decimal.MaxValue).ToList();

            int countCount = 0;
            int pointPosition = 1;
            decimal? pointValue = null;
            foreach (var raceEntry in raceEntries)
            {
                countCount++;

                if (countCount == 1)
                {
                    pointValue = raceEntry.Top2Consecutive;
                }
                else
                {
                    if (pointValue != raceEntry.Top2Consecutive)
                    {
                        pointPosition = countCount;
                        pointValue = raceEntry.Top2Consecutive;
                    }
                }

                var raceAdjustmentsMatches = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, pointPosition, raceAdjustmentsMatches, true, transactionDbContext);
            }
        }

        /// <summary>
        /// Same as the Top2Consecutive ranking, but uses Top3Consecutive, lowest first, with
        /// missing values placed last within their disqualification group.
        /// </summary>
        private static void ApplyPositionPointsByTop3Consecutive(
            List<RaceEntry> raceEntries,
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries is null)
            {
                return;
            }

            if (raceEntries.Count == 0)
            {
                return;
            }

            if (eventRoundTypePointRule is null)
            {
                return;
            }

            if (eventRoundTypePositionPoints is null)
            {
                return;
            }

            raceEntries = raceEntries.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top3Consecutive.HasValue ? x.Top3Consecutive : decimal.MaxValue).ToList();

            int countCount = 0;
            int pointPosition = 1;
            decimal? pointValue = null;
            foreach (var raceEntry in raceEntries)
            {
                countCount++;

                if (countCount == 1)
                {
                    pointValue = raceEntry.Top3Consecutive;
                }
                else
                {
                    // Equal values share the earlier rank. For example, 95.1, 95.1, 96.0 gives
                    // positions 1, 1, 3.
                    if (pointValue != raceEntry.Top3Consecutive)
                    {
                        pointPosition = countCount;
                        pointValue = raceEntry.Top3Consecutive;
                    }
                }

                var raceAdjustmentsMatches = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, pointPosition, raceAdjustmentsMatches, true, transactionDbContext);
            }
        }
    }
}
