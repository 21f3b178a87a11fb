/*
 * Computes race points for entries in three forms: stored race entries, which can be saved, editor
 * view models and live view models. The two ranking methods sort the stored entries by a timing
 * value and give tied entries a shared point position. They then pass each entry and its own
 * adjustments to the stored-entry updater. For every form, the updater looks up base points for
 * the point position, applies status replacements, per-lap, joker-lane and position-change
 * adjustments, and floors the total at zero. The stored and editor versions then add manual point
 * adjustments and apply the last override, while the live version returns its value without
 * adjustments.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PointsHelper
    {
        #region Base methods

        /// <summary>
        /// Ranks entries by Top5Average, lowest first, and scores each one through
        /// UpdateRaceEntryPositionWithPoints with saving turned on. Equal averages share the point
        /// position of the first entry in the tie.
        /// </summary>
        private static void ApplyPositionPointsByTop5Average(
            List<RaceEntry> raceEntries,
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            ScoringEngineDbContext transactionDbContext)
        {
            // A null or empty entry list, missing rule or missing position table leaves every
            // entry unscored.
            if (raceEntries == null) { return; }
            if (raceEntries.Count == 0) { return; }

            if (eventRoundTypePointRule == null) { return; }
            if (eventRoundTypePositionPoints == null) { return; }

            // Non-disqualified entries come first, since false sorts before true. Within each
            // group, an entry without an average is sorted as decimal.MaxValue, so it lands after
            // those that have one. Only the local variable is reassigned, so the caller's list
            // keeps its order.
            raceEntries = raceEntries
                .OrderBy(x => x.IsDisqualified)
                .ThenBy(x => x.Top5Average.HasValue == true ? x.Top5Average : decimal.MaxValue)
                .ToList();

            // position counts entries one by one, while pointPosition only moves when the value
            // changes, so ties share a number. Example: 30.1, 30.1, 30.5, null, null gives point
            // positions 1, 1, 3, 4, 4.
            int position = 0;
            int pointPosition = 1;
            decimal? previousValue = null;

            foreach (RaceEntry raceEntry in raceEntries)
            {
                position++;

                // Runs on the first entry and again after an entry with no value has been seen. An
                // entry with no value leaves pointPosition unchanged here, so consecutive entries
                // without a value share one position. If no entry has a value, every entry stays
                // at 1.
                if (previousValue.HasValue == false)
                {
                    if (raceEntry.Top5Average.HasValue == true)
                    {
                        pointPosition = position;
                    }
                    previousValue = raceEntry.Top5Average;
                }
                else
                {
                    // Comparing against a null average counts as a change, so the first entry
                    // without a value opens a new point position and stores null as the previous
                    // value.
                    if (previousValue.Value != raceEntry.Top5Average)
                    {
                        pointPosition = position;
                        previousValue = raceEntry.Top5Average;
                    }
                }

                // Passes the updater only the adjustments whose RaceEntryLID matches this entry.
                var _raceAdjustments = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                UpdateRaceEntryPositionWithPoints(
                    raceEntry,
                    eventRoundTypePointRule,
                    eventRoundTypePositionPoints,
                    pointPosition,
                    _raceAdjustments,
                    true,
                    transactionDbContext);
            }
        }
        /// <summary>
        /// Same ranking as the Top5Average version, keyed on FastestLap instead: lowest lap time
        /// first, disqualified entries after the rest, and missing times last within each group.
        /// </summary>
        private static void ApplyPositionPointsByFastestLap(
            List<RaceEntry> raceEntries, 
            List<RaceAdjustment> raceAdjustments,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            ScoringEngineDbContext transactionDbContext)
        {
            if (raceEntries == null) { return; }
            if (raceEntries.Count == 0) { return; }

            if (eventRoundTypePointRule == null) { return; }
            if (eventRoundTypePositionPoints == null) { return; }

            // Missing fastest laps sort as decimal.MaxValue, after every recorded time in the same
            // disqualification group.
            raceEntries = raceEntries
                .OrderBy(x => x.IsDisqualified)
                .ThenBy(x => x.FastestLap.HasValue == true ? x.FastestLap : decimal.MaxValue)
                .ToList();

            int position = 0;
            int pointPosition = 1;
            decimal? previousValue = null;

            foreach (RaceEntry raceEntry in raceEntries)
            {
                position++;

                // With values 12.4, 12.4, 12.9, the point positions come out as 1, 1 and 3.
                if (previousValue.HasValue == false)
                {
                    if (raceEntry.FastestLap.HasValue == true)
                    {
                        pointPosition = position;
                    }
                    previousValue = raceEntry.FastestLap;
                }
                else
                {
                    if (previousValue.Value != raceEntry.FastestLap)
                    {
                        pointPosition = position;
                        previousValue = raceEntry.FastestLap;
                    }
                }

                var _raceAdjustments = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                // Each entry is scored and saved through the shared transaction context in sorted
                // order.
                UpdateRaceEntryPositionWithPoints(
                        raceEntry,
                        eventRoundTypePointRule,
                        eventRoundTypePositionPoints,
                        pointPosition,
                        _raceAdjustments,
                        true,
                        transactionDbContext);
            }
        }
        /// <summary>
        /// Sets raceEntry.Points from the rule and the position table. When isDatabaseCommit is
        /// true it saves the entry through the data manager, using the optional transaction
        /// context. The order of steps sets the result: base points, then replacements, then
        /// additive adjustments, then a floor at zero, then manual adjustments, then overrides.
        /// </summary>
        private static void UpdateRaceEntryPositionWithPoints(
            RaceEntry raceEntry,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            long pointPosition,
            List<RaceAdjustment> raceAdjustments,
            bool isDatabaseCommit,
            ScoringEngineDbContext transactionDbContext = null)
        {
            if (raceEntry == null) { return; }

            if (eventRoundTypePointRule == null) { return; }
            if (eventRoundTypePositionPoints == null) { return; }

            // Uses the first table row whose Position equals pointPosition. If no row matches,
            // NoPositionPoints is used instead.
            var position = eventRoundTypePositionPoints
                .Where(x => x.Position == pointPosition)
                .FirstOrDefault();

            if (position != null)
            {
                raceEntry.Points = position.Points;
            }
            else
            {
                raceEntry.Points = eventRoundTypePointRule.NoPositionPoints;
            }

            // The replacement checks run in sequence, and each later match overwrites the earlier
            // value. An entry that is both disqualified and did-not-finish gets
            // DidNotFinishReplacement.
            if (eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled == true
                && raceEntry.CompletedLaps == 0)
            {
                raceEntry.Points = eventRoundTypePointRule.NoLapsInRaceReplacement;
            }

            if (eventRoundTypePointRule.IsDisqualificationReplacementEnabled == true
                && raceEntry.IsDisqualified == true)
            {
                raceEntry.Points = eventRoundTypePointRule.DisqualificationReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotStartReplacementEnabled == true
                && raceEntry.IsDidNotStart == true)
            {
                raceEntry.Points = eventRoundTypePointRule.DidNotStartReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotFinishReplacementEnabled == true
                && raceEntry.IsDidNotFinish == true)
            {
                raceEntry.Points = eventRoundTypePointRule.DidNotFinishReplacement;
            }

            // Lap and joker-lane adjustments are added even when a replacement value was set
            // above.
            raceEntry.Points += raceEntry.CompletedLaps * eventRoundTypePointRule.EachValidLapAdjustment;
            raceEntry.Points += raceEntry.JokerLanePassedCount * eventRoundTypePointRule.EachJokerLaneLapAdjustment;

            // Positive when OrderNumber is above pointPosition. Example: OrderNumber 5 with
            // pointPosition 2 gives 3 gained and 0 lost. OrderNumber 2 with pointPosition 5 gives
            // 0 gained and 3 lost.
            var diffGained = Math.Max(raceEntry.OrderNumber - pointPosition, 0);
            raceEntry.Points += diffGained * eventRoundTypePointRule.EachPositionGainedAdjustment;

            var diffLost = Math.Max(pointPosition - raceEntry.OrderNumber, 0);
            raceEntry.Points += diffLost * eventRoundTypePointRule.EachPositionLostAdjustment;

            // The floor at zero applies only to rule-based points. Manual adjustments added
            // afterwards can still take the total below zero.
            if (raceEntry.Points < 0)
            {
                raceEntry.Points = 0;
            }

            // Adds the sum of this entry's manual point adjustments, for example +2 and -1.5 add
            // 0.5.
            raceEntry.Points += CalculateAdjustmentPoints(raceAdjustments);

            // Runs last, so an override replaces everything computed above.
            OverrideAdjustmentPoints(raceEntry, raceAdjustments);

            // When this is false, the entry is only changed in memory.
            if (isDatabaseCommit == true)
            {
                ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, transactionDbContext);
            }
        }
        /// <summary>
        /// Sums DecimalNumber across adjustments that are point-value adjustments on the Points
        /// field and carry a number. Returns 0 for a null list or when nothing matches.
        /// </summary>
        private static decimal CalculateAdjustmentPoints(List<RaceAdjustment> raceAdjustments)
        {
            if (raceAdjustments == null) { return 0; }

            if (raceAdjustments
                .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueAdjustment
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Any() == false)
            {
                return 0;
            }

            return raceAdjustments
                 .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueAdjustment
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                 .Sum(x => x.DecimalNumber.Value);
        }
        /// <summary>
        /// Replaces Points with the last matching point-value override in list order. Example:
        /// overrides of 10 then 7 leave Points at 7. Without a matching override, Points is left as
        /// it is.
        /// </summary>
        private static void OverrideAdjustmentPoints(RaceEntry raceEntry, List<RaceAdjustment> raceAdjustments)
        {
            if (raceEntry == null) { return; }
            if (raceAdjustments == null) { return; }

            if (raceAdjustments
                .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueOverride
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Any() == false)
            {
                return;
            }

            raceEntry.Points = raceAdjustments
                .Where(
                    x=> x.AdjustmentType == AdjustmentType.RaceEntryPointValueOverride
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Last()
                .DecimalNumber;
        }

        #endregion

        #region EditorRaceEntryViewModel

        /// <summary>
        /// Applies the same scoring sequence as UpdateRaceEntryPositionWithPoints to an editor view
        /// model, using view-model adjustments. It never saves anything, and the caller supplies
        /// pointPosition directly.
        /// </summary>
        private static void UpdateEditorRaceEntryViewModelPositionWithPoints(
            EditorRaceEntryViewModel editorRaceEntryViewModel,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            long pointPosition,
            List<RaceAdjustmentViewModel> raceAdjustmentViewModels)
        {
            if (editorRaceEntryViewModel == null) { return; }

            if (eventRoundTypePointRule == null) { return; }
            if (eventRoundTypePositionPoints == null) { return; }

            // Falls back to NoPositionPoints when the table has no row for pointPosition.
            var position = eventRoundTypePositionPoints
                .Where(x => x.Position == pointPosition)
                .FirstOrDefault();

            if (position != null)
            {
                editorRaceEntryViewModel.Points = position.Points;
            }
            else
            {
                editorRaceEntryViewModel.Points = eventRoundTypePointRule.NoPositionPoints;
            }

            // As in the stored version, later replacement checks win: did-not-finish over
            // did-not-start over disqualification over no laps.
            if (eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled == true
                && editorRaceEntryViewModel.CompletedLaps == 0)
            {
                editorRaceEntryViewModel.Points = eventRoundTypePointRule.NoLapsInRaceReplacement;
            }

            if (eventRoundTypePointRule.IsDisqualificationReplacementEnabled == true
                && editorRaceEntryViewModel.IsDisqualified == true)
            {
                editorRaceEntryViewModel.Points = eventRoundTypePointRule.DisqualificationReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotStartReplacementEnabled == true
                && editorRaceEntryViewModel.IsDidNotStart == true)
            {
                editorRaceEntryViewModel.Points = eventRoundTypePointRule.DidNotStartReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotFinishReplacementEnabled == true
                && editorRaceEntryViewModel.IsDidNotFinish == true)
            {
                editorRaceEntryViewModel.Points = eventRoundTypePointRule.DidNotFinishReplacement;
            }

            editorRaceEntryViewModel.Points += editorRaceEntryViewModel.CompletedLaps * eventRoundTypePointRule.EachValidLapAdjustment;
            editorRaceEntryViewModel.Points += editorRaceEntryViewModel.JokerLanePassedCount * eventRoundTypePointRule.EachJokerLaneLapAdjustment;

            // The position-change bonus and penalty compare the view model's OrderNumber with
            // pointPosition; at most one of them is non-zero.
            var diffGained = Math.Max(editorRaceEntryViewModel.OrderNumber - pointPosition, 0);
            editorRaceEntryViewModel.Points += diffGained * eventRoundTypePointRule.EachPositionGainedAdjustment;

            var diffLost = Math.Max(pointPosition - editorRaceEntryViewModel.OrderNumber, 0);
            editorRaceEntryViewModel.Points += diffLost * eventRoundTypePointRule.EachPositionLostAdjustment;

            // The zero floor comes before manual adjustments, so a negative adjustment can still
            // give a negative total.
            if (editorRaceEntryViewModel.Points < 0)
            {
                editorRaceEntryViewModel.Points = 0;
            }

            // Adjustments are summed and the override is applied in the same order as for stored
            // entries, so an override always has the final say.
            editorRaceEntryViewModel.Points += CalculateRaceAdjustmentViewModelPoints(raceAdjustmentViewModels);

            OverrideRaceAdjustmentViewModelPoints(editorRaceEntryViewModel, raceAdjustmentViewModels);
        }
        /// <summary>
        /// View-model counterpart of CalculateAdjustmentPoints, using the same filter. Returns 0
        /// for a null list or when no adjustment matches.
        /// </summary>
        private static decimal CalculateRaceAdjustmentViewModelPoints(List<RaceAdjustmentViewModel> raceAdjustmentViewModels)
        {
            if (raceAdjustmentViewModels == null) { return 0; }

            if (raceAdjustmentViewModels
                .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueAdjustment
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Any() == false)
            {
                return 0;
            }

            return raceAdjustmentViewModels
                 .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueAdjustment
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                 .Sum(x => x.DecimalNumber.Value);
        }
        /// <summary>
        /// Sets the view model's Points to the DecimalNumber of the last matching override. Without
        /// a match, Points is left unchanged.
        /// </summary>
        private static void OverrideRaceAdjustmentViewModelPoints(EditorRaceEntryViewModel editorRaceEntryViewModel, List<RaceAdjustmentViewModel> raceAdjustmentViewModels)
        {
            if (editorRaceEntryViewModel == null) { return; }
            if (raceAdjustmentViewModels == null) { return; }

            if (raceAdjustmentViewModels
                .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueOverride
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Any() == false)
            {
                return;
            }

            editorRaceEntryViewModel.Points = raceAdjustmentViewModels
                .Where(
                    x => x.AdjustmentType == AdjustmentType.RaceEntryPointValueOverride
                    && x.AdjustmentFieldType == AdjustmentFieldType.Points
                    && x.DecimalNumber.HasValue == true)
                .Last()
                .DecimalNumber;
        }

        #endregion

        #region RaceEntryLiveViewModel

        /// <summary>
        /// Computes points for a live view model and returns them without changing the view model.
        /// Returns null when the view model, rule or position table is missing. No manual
        /// adjustments or overrides are applied, so the result is only the rule-based score.
        /// </summary>
        private static decimal? CalculateRaceEntryLiveViewModelPoints(
            RaceEntryLiveViewModel raceEntryLiveViewModel,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            long pointPosition)
        {
            if (raceEntryLiveViewModel == null) { return null; }

            if (eventRoundTypePointRule == null) { return null; }
            if (eventRoundTypePositionPoints == null) { return null; }

            // Works in a local value, so the live view model's own fields are never written.
            decimal points = 0;

            var position = eventRoundTypePositionPoints
                .Where(x => x.Position == pointPosition)
                .FirstOrDefault();

            if (position != null)
            {
                points = position.Points;
            }
            else
            {
                points = eventRoundTypePointRule.NoPositionPoints;
            }

            // Later replacement checks overwrite earlier ones, as in the stored and editor
            // versions.
            if (eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled == true
                && raceEntryLiveViewModel.CompletedLaps == 0)
            {
                points = eventRoundTypePointRule.NoLapsInRaceReplacement;
            }

            if (eventRoundTypePointRule.IsDisqualificationReplacementEnabled == true
                && raceEntryLiveViewModel.IsDisqualified == true)
            {
                points = eventRoundTypePointRule.DisqualificationReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotStartReplacementEnabled == true
                && raceEntryLiveViewModel.IsDidNotStart == true)
            {
                points = eventRoundTypePointRule.DidNotStartReplacement;
            }

            if (eventRoundTypePointRule.IsDidNotFinishReplacementEnabled == true
                && raceEntryLiveViewModel.IsDidNotFinish == true)
            {
                points = eventRoundTypePointRule.DidNotFinishReplacement;
            }

            points += raceEntryLiveViewModel.CompletedLaps * eventRoundTypePointRule.EachValidLapAdjustment;
            points += raceEntryLiveViewModel.JokerLanePassedCount * eventRoundTypePointRule.EachJokerLaneLapAdjustment;

            // Example: OrderNumber 3 and pointPosition 1 add 2 times EachPositionGainedAdjustment.
            var diffGained = Math.Max(raceEntryLiveViewModel.OrderNumber - pointPosition, 0);
            points += diffGained * eventRoundTypePointRule.EachPositionGainedAdjustment;

            var diffLost = Math.Max(pointPosition - raceEntryLiveViewModel.OrderNumber, 0);
            points += diffLost * eventRoundTypePointRule.EachPositionLostAdjustment;

            // The returned value is never negative, because this floor is the last step.
            if (points < 0)
            {
                points = 0;
            }

            return points;
        }

        #endregion
    }
}
