/*
 * Exposes the practice screen's column layout, detail toggles, colour choices, camera-switching
 * options, report filters and session-edit selection as bindable properties of PracticeViewModel.
 * Column, detail and colour properties read and write state held in ScoringEngineGlobal instead of
 * fields of this instance. Flyout flags, report filters and the edit selection are kept in
 * instance fields. Camera properties wrap the _practiceCameraSetting object: their getters fall
 * back to defaults when it is null, and each setter that writes to it then saves the whole object
 * through ScoringEngineGlobal.DataManager. At their core the setters share one pattern: compare
 * with the current value, return when equal, otherwise store, call NotifyPropertyChanged with the
 * property's own name, and then run any side effect.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;

using TorteRex.ScoringEngine.ViewModel.Interfaces;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

using TorteRex.TimingEngine;

using TorteRex.SharedResources;
using TorteRex.Reporting.Objects.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Column position for the pit column. Like every OrderNumber property here, it passes
        /// straight through to ScoringEngineGlobal, so the value is not stored on this view model.
        /// </summary>
        public long PitLastOrderNumber
        {
            get { return ScoringEngineGlobal.PitLastOrderNumber; }
            set
            {
                // The equality check comes first, so assigning the current value again stores
                // nothing and raises no notification.
                if (ScoringEngineGlobal.PitLastOrderNumber != value)
                {
                    // Values of 9 or below are rejected without storing or notifying. For example,
                    // assigning 5 keeps the old value, while assigning 12 stores 12 and raises
                    // PitLastOrderNumber.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.PitLastOrderNumber = value;

                    // The string passed here must match the property name exactly, or bindings to
                    // PitLastOrderNumber will not refresh.
                    NotifyPropertyChanged("PitLastOrderNumber");
                }
            }
        }

        /// <summary>
        /// Shows or hides the pace column. It pairs with PaceOrderNumber, which gives the column's
        /// position.
        /// </summary>
        public bool PaceVisible
        {
            get { return ScoringEngineGlobal.PaceVisible; }
            set
            {
                if (ScoringEngineGlobal.PaceVisible != value)
                {
                    ScoringEngineGlobal.PaceVisible = value;

                    NotifyPropertyChanged("PaceVisible");
                }
            }
        }

        public long PaceOrderNumber
        {
            get { return ScoringEngineGlobal.PaceOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.PaceOrderNumber != value)
                {
                    // The same lower bound as the other order numbers applies: 9 or below leaves
                    // the stored pace position unchanged.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.PaceOrderNumber = value;

                    NotifyPropertyChanged("PaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Controls whether the gap-to-leader column is shown. Its position is kept separately in
        /// BehindLeadOrderNumber.
        /// </summary>
        public bool BehindLeadVisible
        {
            get { return ScoringEngineGlobal.BehindLeadVisible; }
            set
            {
                if (ScoringEngineGlobal.BehindLeadVisible != value)
                {
                    ScoringEngineGlobal.BehindLeadVisible = value;

                    NotifyPropertyChanged("BehindLeadVisible");
                }
            }
        }

        public long BehindLeadOrderNumber
        {
            get { return ScoringEngineGlobal.BehindLeadOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.BehindLeadOrderNumber != value)
                {
                    // An attempt to set 0 or a negative number returns here, so
                    // ScoringEngineGlobal keeps its earlier value and no change event is raised.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.BehindLeadOrderNumber = value;

                    NotifyPropertyChanged("BehindLeadOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility of the gap-to-next column. Like the other Visible flags it has no range
        /// check, so any change from true to false or back is stored and announced.
        /// </summary>
        public bool BehindNextVisible
        {
            get { return ScoringEngineGlobal.BehindNextVisible; }
            set
            {
                if (ScoringEngineGlobal.BehindNextVisible != value)
                {
                    ScoringEngineGlobal.BehindNextVisible = value;

                    NotifyPropertyChanged("BehindNextVisible");
                }
            }
        }

        public long BehindNextOrderNumber
        {
            get { return ScoringEngineGlobal.BehindNextOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.BehindNextOrderNumber != value)
                {
                    // Rejection happens inside the inequality branch, so a rejected value is never
                    // compared again or logged. For example, 9 is dropped and 10 is accepted.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.BehindNextOrderNumber = value;

                    NotifyPropertyChanged("BehindNextOrderNumber");
                }
            }
        }

        /// <summary>
        /// Toggles the time column. This flag and TimeOrderNumber both write to
        /// ScoringEngineGlobal.
        /// </summary>
        public bool TimeVisible
        {
            get { return ScoringEngineGlobal.TimeVisible; }
            set
            {
                if (ScoringEngineGlobal.TimeVisible != value)
                {
                    ScoringEngineGlobal.TimeVisible = value;

                    NotifyPropertyChanged("TimeVisible");
                }
            }
        }

        /// <summary>
        /// Position of the time column. 10 is the smallest value that passes the guard below.
        /// </summary>
        public long TimeOrderNumber
        {
            get { return ScoringEngineGlobal.TimeOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.TimeOrderNumber != value)
                {
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.TimeOrderNumber = value;

                    NotifyPropertyChanged("TimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility of the clock-up column, stored globally like the other column flags.
        /// </summary>
        public bool ClockUpVisible
        {
            get { return ScoringEngineGlobal.ClockUpVisible; }
            set
            {
                if (ScoringEngineGlobal.ClockUpVisible != value)
                {
                    ScoringEngineGlobal.ClockUpVisible = value;

                    NotifyPropertyChanged("ClockUpVisible");
                }
            }
        }

        public long ClockUpOrderNumber
        {
            get { return ScoringEngineGlobal.ClockUpOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.ClockUpOrderNumber != value)
                {
                    // Values up to and including 9 are ignored. Setting 9 when the stored value is
                    // 20 leaves 20 in place.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.ClockUpOrderNumber = value;

                    NotifyPropertyChanged("ClockUpOrderNumber");
                }
            }
        }

        /// <summary>
        /// Shows or hides the average column.
        /// </summary>
        public bool AverageVisible
        {
            get { return ScoringEngineGlobal.AverageVisible; }
            set
            {
                if (ScoringEngineGlobal.AverageVisible != value)
                {
                    ScoringEngineGlobal.AverageVisible = value;

                    NotifyPropertyChanged("AverageVisible");
                }
            }
        }

        public long AverageOrderNumber
        {
            get { return ScoringEngineGlobal.AverageOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.AverageOrderNumber != value)
                {
                    // This guard keeps AverageOrderNumber at 10 or higher for any value set
                    // through this property. A value loaded directly into ScoringEngineGlobal does
                    // not pass through this check.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.AverageOrderNumber = value;

                    NotifyPropertyChanged("AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the fast column.
        /// </summary>
        public bool FastVisible
        {
            get { return ScoringEngineGlobal.FastVisible; }
            set
            {
                if (ScoringEngineGlobal.FastVisible != value)
                {
                    ScoringEngineGlobal.FastVisible = value;

                    NotifyPropertyChanged("FastVisible");
                }
            }
        }

        public long FastOrderNumber
        {
            get { return ScoringEngineGlobal.FastOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.FastOrderNumber != value)
                {
                    // Same rule as the other order numbers. Assigning 11 over a stored 15 stores
                    // 11 and notifies; assigning 3 does neither.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.FastOrderNumber = value;

                    NotifyPropertyChanged("FastOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the column named for the best two consecutive laps. It is stored in
        /// ScoringEngineGlobal under the same name.
        /// </summary>
        public bool Top2ConsecutiveVisible
        {
            get { return ScoringEngineGlobal.Top2ConsecutiveVisible; }
            set
            {
                if (ScoringEngineGlobal.Top2ConsecutiveVisible != value)
                {
                    ScoringEngineGlobal.Top2ConsecutiveVisible = value;

                    NotifyPropertyChanged("Top2ConsecutiveVisible");
                }
            }
        }

        public long Top2ConsecutiveOrderNumber
        {
            get { return ScoringEngineGlobal.Top2ConsecutiveOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.Top2ConsecutiveOrderNumber != value)
                {
                    // Rejects positions 9 and below for this column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Top2ConsecutiveOrderNumber = value;

                    NotifyPropertyChanged("Top2ConsecutiveOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the three-consecutive column.
        /// </summary>
        public bool Top3ConsecutiveVisible
        {
            get { return ScoringEngineGlobal.Top3ConsecutiveVisible; }
            set
            {
                if (ScoringEngineGlobal.Top3ConsecutiveVisible != value)
                {
                    ScoringEngineGlobal.Top3ConsecutiveVisible = value;

                    NotifyPropertyChanged("Top3ConsecutiveVisible");
                }
            }
        }

        public long Top3ConsecutiveOrderNumber
        {
            get { return ScoringEngineGlobal.Top3ConsecutiveOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.Top3ConsecutiveOrderNumber != value)
                {
                    // Low values are dropped without feedback, so a bound editor receives no
                    // change event when its entry is refused.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Top3ConsecutiveOrderNumber = value;

                    NotifyPropertyChanged("Top3ConsecutiveOrderNumber");
                }
            }
        }

        /// <summary>
        /// Toggles the transponder information column.
        /// </summary>
        public bool TransponderInfoVisible
        {
            get { return ScoringEngineGlobal.TransponderInfoVisible; }
            set
            {
                if (ScoringEngineGlobal.TransponderInfoVisible != value)
                {
                    ScoringEngineGlobal.TransponderInfoVisible = value;

                    NotifyPropertyChanged("TransponderInfoVisible");
                }
            }
        }

        public long TransponderInfoOrderNumber
        {
            get { return ScoringEngineGlobal.TransponderInfoOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.TransponderInfoOrderNumber != value)
                {
                    // Position guard for the transponder column. 100 is accepted, and -1 is
                    // ignored.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.TransponderInfoOrderNumber = value;

                    NotifyPropertyChanged("TransponderInfoOrderNumber");
                }
            }
        }

        /// <summary>
        /// The Top5, Top10 and Top15 average columns each have their own visibility flag and order
        /// number in ScoringEngineGlobal.
        /// </summary>
        public bool Top5AverageVisible
        {
            get { return ScoringEngineGlobal.Top5AverageVisible; }
            set
            {
                if (ScoringEngineGlobal.Top5AverageVisible != value)
                {
                    ScoringEngineGlobal.Top5AverageVisible = value;

                    NotifyPropertyChanged("Top5AverageVisible");
                }
            }
        }

        public long Top5AverageOrderNumber
        {
            get { return ScoringEngineGlobal.Top5AverageOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.Top5AverageOrderNumber != value)
                {
                    // Positions of 9 or below are refused for the top-five average column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Top5AverageOrderNumber = value;

                    NotifyPropertyChanged("Top5AverageOrderNumber");
                }
            }
        }
        /// <summary>
        /// Visibility for the top-ten average column.
        /// </summary>
        public bool Top10AverageVisible
        {
            get { return ScoringEngineGlobal.Top10AverageVisible; }
            set
            {
                if (ScoringEngineGlobal.Top10AverageVisible != value)
                {
                    ScoringEngineGlobal.Top10AverageVisible = value;

                    NotifyPropertyChanged("Top10AverageVisible");
                }
            }
        }

        public long Top10AverageOrderNumber
        {
            get { return ScoringEngineGlobal.Top10AverageOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.Top10AverageOrderNumber != value)
                {
                    // Same bound for the top-ten average column: setting 10 succeeds and setting 9
                    // does not.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Top10AverageOrderNumber = value;

                    NotifyPropertyChanged("Top10AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the top-fifteen average column.
        /// </summary>
        public bool Top15AverageVisible
        {
            get { return ScoringEngineGlobal.Top15AverageVisible; }
            set
            {
                if (ScoringEngineGlobal.Top15AverageVisible != value)
                {
                    ScoringEngineGlobal.Top15AverageVisible = value;

                    NotifyPropertyChanged("Top15AverageVisible");
                }
            }
        }

        public long Top15AverageOrderNumber
        {
            get { return ScoringEngineGlobal.Top15AverageOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.Top15AverageOrderNumber != value)
                {
                    // Order-number guard for the top-fifteen average column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Top15AverageOrderNumber = value;

                    NotifyPropertyChanged("Top15AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// The Visible and OrderNumber suffixes are appended to the column name SectorOrderNumber,
        /// which gives the doubled wording in SectorOrderNumberOrderNumber.
        /// </summary>
        public bool SectorOrderNumberVisible
        {
            get { return ScoringEngineGlobal.SectorOrderNumberVisible; }
            set
            {
                if (ScoringEngineGlobal.SectorOrderNumberVisible != value)
                {
                    ScoringEngineGlobal.SectorOrderNumberVisible = value;

                    NotifyPropertyChanged("SectorOrderNumberVisible");
                }
            }
        }

        public long SectorOrderNumberOrderNumber
        {
            get { return ScoringEngineGlobal.SectorOrderNumberOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.SectorOrderNumberOrderNumber != value)
                {
                    // Only values above 9 are stored for the sector order-number column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SectorOrderNumberOrderNumber = value;

                    NotifyPropertyChanged("SectorOrderNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the sector-time-since-last-lap column.
        /// </summary>
        public bool SectorTimeSinceLastLapVisible
        {
            get { return ScoringEngineGlobal.SectorTimeSinceLastLapVisible; }
            set
            {
                if (ScoringEngineGlobal.SectorTimeSinceLastLapVisible != value)
                {
                    ScoringEngineGlobal.SectorTimeSinceLastLapVisible = value;

                    NotifyPropertyChanged("SectorTimeSinceLastLapVisible");
                }
            }
        }

        public long SectorTimeSinceLastLapOrderNumber
        {
            get { return ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber != value)
                {
                    // A rejected value leaves both ScoringEngineGlobal and bound views unchanged.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber = value;

                    NotifyPropertyChanged("SectorTimeSinceLastLapOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the column that combines time with the sector time since the last lap.
        /// </summary>
        public bool TimePlusSectorTimeSinceLastLapVisible
        {
            get { return ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible; }
            set
            {
                if (ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible != value)
                {
                    ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible = value;

                    NotifyPropertyChanged("TimePlusSectorTimeSinceLastLapVisible");
                }
            }
        }

        public long TimePlusSectorTimeSinceLastLapOrderNumber
        {
            get { return ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber != value)
                {
                    // Position guard for the time-plus-sector column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber = value;

                    NotifyPropertyChanged("TimePlusSectorTimeSinceLastLapOrderNumber");
                }
            }
        }

        /// <summary>
        /// The split columns mirror the three sector columns above, with their own flags and
        /// positions.
        /// </summary>
        public bool SplitOrderNumberVisible
        {
            get { return ScoringEngineGlobal.SplitOrderNumberVisible; }
            set
            {
                if (ScoringEngineGlobal.SplitOrderNumberVisible != value)
                {
                    ScoringEngineGlobal.SplitOrderNumberVisible = value;

                    NotifyPropertyChanged("SplitOrderNumberVisible");
                }
            }
        }

        public long SplitOrderNumberOrderNumber
        {
            get { return ScoringEngineGlobal.SplitOrderNumberOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.SplitOrderNumberOrderNumber != value)
                {
                    // Split order-number column position. Any value of 9 or below is ignored.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SplitOrderNumberOrderNumber = value;

                    NotifyPropertyChanged("SplitOrderNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the split-time-since-last-lap column.
        /// </summary>
        public bool SplitTimeSinceLastLapVisible
        {
            get { return ScoringEngineGlobal.SplitTimeSinceLastLapVisible; }
            set
            {
                if (ScoringEngineGlobal.SplitTimeSinceLastLapVisible != value)
                {
                    ScoringEngineGlobal.SplitTimeSinceLastLapVisible = value;

                    NotifyPropertyChanged("SplitTimeSinceLastLapVisible");
                }
            }
        }

        public long SplitTimeSinceLastLapOrderNumber
        {
            get { return ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber != value)
                {
                    // Position guard for the split-time-since-last-lap column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber = value;

                    NotifyPropertyChanged("SplitTimeSinceLastLapOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the time-plus-split column.
        /// </summary>
        public bool TimePlusSplitTimeSinceLastLapVisible
        {
            get { return ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible; }
            set
            {
                if (ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible != value)
                {
                    ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible = value;

                    NotifyPropertyChanged("TimePlusSplitTimeSinceLastLapVisible");
                }
            }
        }

        public long TimePlusSplitTimeSinceLastLapOrderNumber
        {
            get { return ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber != value)
                {
                    // Position guard for the time-plus-split column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber = value;

                    NotifyPropertyChanged("TimePlusSplitTimeSinceLastLapOrderNumber");
                }
            }
        }

        /// <summary>
        /// Shows or hides the start-position column.
        /// </summary>
        public bool StartPositionVisible
        {
            get { return ScoringEngineGlobal.StartPositionVisible; }
            set
            {
                if (ScoringEngineGlobal.StartPositionVisible != value)
                {
                    ScoringEngineGlobal.StartPositionVisible = value;

                    NotifyPropertyChanged("StartPositionVisible");
                }
            }
        }

        public long StartPositionOrderNumber
        {
            get { return ScoringEngineGlobal.StartPositionOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.StartPositionOrderNumber != value)
                {
                    // Start-position column order. 10 and above are accepted.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.StartPositionOrderNumber = value;

                    NotifyPropertyChanged("StartPositionOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the estimated finish date and time column.
        /// </summary>
        public bool EstimatedFinishDateTimeVisible
        {
            get { return ScoringEngineGlobal.EstimatedFinishDateTimeVisible; }
            set
            {
                if (ScoringEngineGlobal.EstimatedFinishDateTimeVisible != value)
                {
                    ScoringEngineGlobal.EstimatedFinishDateTimeVisible = value;

                    NotifyPropertyChanged("EstimatedFinishDateTimeVisible");
                }
            }
        }

        public long EstimatedFinishDateTimeOrderNumber
        {
            get { return ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber != value)
                {
                    // Position guard for the estimated-finish column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber = value;

                    NotifyPropertyChanged("EstimatedFinishDateTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the positions-changed column.
        /// </summary>
        public bool PositionsChangedVisible
        {
            get { return ScoringEngineGlobal.PositionsChangedVisible; }
            set
            {
                if (ScoringEngineGlobal.PositionsChangedVisible != value)
                {
                    ScoringEngineGlobal.PositionsChangedVisible = value;

                    NotifyPropertyChanged("PositionsChangedVisible");
                }
            }
        }

        public long PositionsChangedOrderNumber
        {
            get { return ScoringEngineGlobal.PositionsChangedOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.PositionsChangedOrderNumber != value)
                {
                    // Position guard for the positions-changed column.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.PositionsChangedOrderNumber = value;

                    NotifyPropertyChanged("PositionsChangedOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility for the charged-yellows column. It is the last column pair in this block.
        /// </summary>
        public bool ChargedYellowsVisible
        {
            get { return ScoringEngineGlobal.ChargedYellowsVisible; }
            set
            {
                if (ScoringEngineGlobal.ChargedYellowsVisible != value)
                {
                    ScoringEngineGlobal.ChargedYellowsVisible = value;

                    NotifyPropertyChanged("ChargedYellowsVisible");
                }
            }
        }

        public long ChargedYellowsOrderNumber
        {
            get { return ScoringEngineGlobal.ChargedYellowsOrderNumber; }
            set
            {
                if (ScoringEngineGlobal.ChargedYellowsOrderNumber != value)
                {
                    // Position guard for charged yellows, the same rule as every other OrderNumber
                    // setter in this file.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.ChargedYellowsOrderNumber = value;

                    NotifyPropertyChanged("ChargedYellowsOrderNumber");
                }
            }
        }

        // raw information settings

        public bool DetailsClassVisible
        {
            // The Details flags control raw information settings. Unlike the column flags, they
            // have no matching order number.
            get { return ScoringEngineGlobal.DetailsClassVisible; }
            set
            {
                if (ScoringEngineGlobal.DetailsClassVisible != value)
                {
                    ScoringEngineGlobal.DetailsClassVisible = value;

                    NotifyPropertyChanged("DetailsClassVisible");
                }
            }
        }

        /// <summary>
        /// This is the only Details flag whose setter does more than store and notify.
        /// </summary>
        public bool DetailsPersonalBestVisible
        {
            get { return ScoringEngineGlobal.DetailsPersonalBestVisible; }
            set
            {
                if (ScoringEngineGlobal.DetailsPersonalBestVisible != value)
                {
                    ScoringEngineGlobal.DetailsPersonalBestVisible = value;

                    NotifyPropertyChanged("DetailsPersonalBestVisible");

                    // Work runs only when the flag changes to true. Turning it off just stores and
                    // notifies, and no session is refreshed.
                    if (ScoringEngineGlobal.DetailsPersonalBestVisible)
                    {
                        // Enumerates a ToArray snapshot of _practiceSessionLiveViewModels. If a
                        // refresh adds or removes sessions, the loop still finishes instead of
                        // failing on a modified collection.
                        foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in _practiceSessionLiveViewModels.ToArray())
                        {
                            // Each live session recomputes its own personal-best data, so the
                            // newly shown detail is current instead of whatever was last held.
                            practiceSessionLiveViewModel.RefreshPersonalBest();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Visibility of the laps detail, stored globally with no side effect.
        /// </summary>
        public bool DetailsLapsVisible
        {
            get { return ScoringEngineGlobal.DetailsLapsVisible; }
            set
            {
                if (ScoringEngineGlobal.DetailsLapsVisible != value)
                {
                    ScoringEngineGlobal.DetailsLapsVisible = value;

                    NotifyPropertyChanged("DetailsLapsVisible");
                }
            }
        }

        // colors

        public bool IsColorsFlyoutVisible
        {
            // Flyout flags are per-instance fields, unlike the column settings, so they are not
            // shared through ScoringEngineGlobal.
            get { return _isColorsFlyoutVisible; }
            set
            {
                if (_isColorsFlyoutVisible != value)
                {
                    _isColorsFlyoutVisible = value;

                    NotifyPropertyChanged("IsColorsFlyoutVisible");
                }
            }
        }

        /// <summary>
        /// Colours are held as strings in ScoringEngineGlobal. The != check is an ordinal string
        /// comparison, so a change in letter case alone counts as a change.
        /// </summary>
        public string ColorLapCrossed
        {
            get { return ScoringEngineGlobal.ColorLapCrossed; }
            set
            {
                if (ScoringEngineGlobal.ColorLapCrossed != value)
                {
                    ScoringEngineGlobal.ColorLapCrossed = value;

                    NotifyPropertyChanged("ColorLapCrossed");
                }
            }
        }

        /// <summary>
        /// Colour for invalid laps, stored and compared the same way as ColorLapCrossed.
        /// </summary>
        public string ColorInvalidLap
        {
            get { return ScoringEngineGlobal.ColorInvalidLap; }
            set
            {
                if (ScoringEngineGlobal.ColorInvalidLap != value)
                {
                    ScoringEngineGlobal.ColorInvalidLap = value;

                    NotifyPropertyChanged("ColorInvalidLap");
                }
            }
        }

        /// <summary>
        /// Colour for exceeded-time rows. Assigning null when a colour is set counts as a change
        /// and stores null.
        /// </summary>
        public string ColorExceededTime
        {
            get { return ScoringEngineGlobal.ColorExceededTime; }
            set
            {
                if (ScoringEngineGlobal.ColorExceededTime != value)
                {
                    ScoringEngineGlobal.ColorExceededTime = value;

                    NotifyPropertyChanged("ColorExceededTime");
                }
            }
        }

        // cameras

        public bool IsCamerasFlyoutVisible
        {
            // Open state of the cameras flyout, kept in an instance field.
            get { return _isCamerasFlyoutVisible; }
            set
            {
                if (_isCamerasFlyoutVisible != value)
                {
                    _isCamerasFlyoutVisible = value;

                    NotifyPropertyChanged("IsCamerasFlyoutVisible");
                }
            }
        }

        public bool IsCameraSwitching
        {
            // A null _practiceCameraSetting reads as false. The setter below dereferences it
            // directly, so settings must be loaded before any camera property is assigned.
            get { return _practiceCameraSetting == null ? false : _practiceCameraSetting.IsCameraSwitching; }
            set
            {
                if (_practiceCameraSetting.IsCameraSwitching != value)
                {
                    // The setting object is changed in place before it is saved, so the value in
                    // memory and the saved value agree once the update call returns.
                    _practiceCameraSetting.IsCameraSwitching = value;

                    NotifyPropertyChanged("IsCameraSwitching");

                    // The whole camera setting object is saved on each change, not just this flag.
                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);

                    // Turning switching off writes an empty trigger into TriggerFileFolder.
                    // Turning it on skips this write.
                    if (!value)
                    {
                        UpdateCamerasTriggerFile(TriggerFileFolder, string.Empty);
                    }
                    // The remembered last scene name is cleared on both enable and disable, so no
                    // scene name from before the toggle carries over.
                    _camerasLastSceneName = string.Empty;

                    // All practice data is broadcast again after every toggle, so listeners see
                    // the new switching state.
                    BroadcastAllPracticeData();
                }
            }
        }

        public string TriggerFileFolder
        {
            // Reads as null when no camera setting is loaded. The setter saves the folder path
            // through DataManager on every real change.
            get { return _practiceCameraSetting == null ? null : _practiceCameraSetting.TriggerFileFolder; }
            set
            {
                if (_practiceCameraSetting.TriggerFileFolder != value)
                {
                    _practiceCameraSetting.TriggerFileFolder = value;

                    NotifyPropertyChanged("TriggerFileFolder");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);
                }
            }
        }

        public string IdleCamera
        {
            // Name of the camera used when idle. The getter returns null without settings, and a
            // change is saved immediately.
            get { return _practiceCameraSetting == null ? null : _practiceCameraSetting.IdleCamera; }
            set
            {
                if (_practiceCameraSetting.IdleCamera != value)
                {
                    _practiceCameraSetting.IdleCamera = value;

                    NotifyPropertyChanged("IdleCamera");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);
                }
            }
        }

        public CameraSwitchTriggerType CameraSwitchTriggerType
        {
            // Defaults to Time when the setting object is null, and also when the stored value is
            // None. A stored None therefore appears as Time to bindings.
            get { return _practiceCameraSetting == null ? CameraSwitchTriggerType.Time : _practiceCameraSetting.CameraSwitchTriggerType == CameraSwitchTriggerType.None ? CameraSwitchTriggerType.Time : _practiceCameraSetting.CameraSwitchTriggerType; }
            set
            {
                // The setter compares against the raw stored value, not the mapped one. With None
                // stored, assigning Time still counts as a change, so Time is stored and saved.
                if (_practiceCameraSetting.CameraSwitchTriggerType != value)
                {
                    _practiceCameraSetting.CameraSwitchTriggerType = value;

                    NotifyPropertyChanged("CameraSwitchTriggerType");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);

                    // Runs after saving so that it sees the newly stored trigger type.
                    RefreshCameraSwitchTriggerType();
                }
            }
        }

        public decimal SeedLapSeconds
        {
            // Returns 15.0 when settings are missing or the stored value is 0. For example, a
            // stored 0 reads as 15.0, and a stored 22.5 reads as 22.5.
            get { return _practiceCameraSetting == null ? 15.0M : _practiceCameraSetting.SeedLapSeconds == 0 ? 15.0M : _practiceCameraSetting.SeedLapSeconds; }
            set
            {
                // This also compares the raw value. With 0 stored, assigning 15.0 stores 15.0 and
                // saves it, even though the getter already showed 15.0.
                if (_practiceCameraSetting.SeedLapSeconds != value)
                {
                    _practiceCameraSetting.SeedLapSeconds = value;

                    NotifyPropertyChanged("SeedLapSeconds");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);
                }
            }
        }

        public long FollowDriverSeconds
        {
            // Defaults to 60 only when the setting object is null. A stored 0 is returned as 0,
            // unlike SeedLapSeconds.
            get { return _practiceCameraSetting == null ? 60 : _practiceCameraSetting.FollowDriverSeconds; }
            set
            {
                if (_practiceCameraSetting.FollowDriverSeconds != value)
                {
                    _practiceCameraSetting.FollowDriverSeconds = value;

                    NotifyPropertyChanged("FollowDriverSeconds");

                    ScoringEngineGlobal.DataManager.UpdatePracticeCameraSetting(_practiceCameraSetting, null);
                }
            }
        }

        public ObservableCollection<PracticeCameraSwitchSettingViewModel> PracticeCameraSwitchSettingViewModels
        {
            // Replacing the whole collection raises this notification. Items added to or removed
            // from the existing collection are reported by the ObservableCollection itself.
            get { return _practiceCameraSwitchSettingViewModels; }
            set
            {
                if (_practiceCameraSwitchSettingViewModels != value)
                {
                    _practiceCameraSwitchSettingViewModels = value;

                    NotifyPropertyChanged("PracticeCameraSwitchSettingViewModels");
                }
            }
        }

        // reports

        public bool IsReportsFlyoutVisible
        {
            // Open state of the reports flyout.
            get { return _isReportsFlyoutVisible; }
            set
            {
                if (_isReportsFlyoutVisible != value)
                {
                    _isReportsFlyoutVisible = value;

                    NotifyPropertyChanged("IsReportsFlyoutVisible");
                }
            }
        }

        public DateTime PracticeReportStartPCDateTime
        {
            // Start of the date range for the practice report. The start and end values are stored
            // independently, and no check keeps the start before the end.
            get { return _practiceReportStartPCDateTime; }
            set
            {
                if (_practiceReportStartPCDateTime != value)
                {
                    _practiceReportStartPCDateTime = value;

                    NotifyPropertyChanged("PracticeReportStartPCDateTime");
                }
            }
        }

        public DateTime PracticeReportEndPCDateTime
        {
            // End of the practice report date range.
            get { return _practiceReportEndPCDateTime; }
            set
            {
                if (_practiceReportEndPCDateTime != value)
                {
                    _practiceReportEndPCDateTime = value;

                    NotifyPropertyChanged("PracticeReportEndPCDateTime");
                }
            }
        }

        public PracticeReportSortType PracticeReportSortType
        {
            // Sort order chosen for the practice report.
            get { return _practiceReportSortType; }
            set
            {
                if (_practiceReportSortType != value)
                {
                    _practiceReportSortType = value;

                    NotifyPropertyChanged("PracticeReportSortType");
                }
            }
        }

        public RaceClass PracticeReportSelectedRaceClass
        {
            get { return _practiceReportSelectedRaceClass; }
            set
            {
                // The object casts force a reference comparison, so any == operator RaceClass
                // might define is bypassed. A different instance with equal contents still counts
                // as a change and is stored.
                if ((object)_practiceReportSelectedRaceClass != (object)value)
                {
                    _practiceReportSelectedRaceClass = value;

                    NotifyPropertyChanged("PracticeReportSelectedRaceClass");
                }
            }
        }

        public DateTime PracticeSessionsReportStartPCDateTime
        {
            // Start of the practice sessions report range. It is separate from the practice report
            // range above.
            get { return _practiceSessionsReportStartPCDateTime; }
            set
            {
                if (_practiceSessionsReportStartPCDateTime != value)
                {
                    _practiceSessionsReportStartPCDateTime = value;

                    NotifyPropertyChanged("PracticeSessionsReportStartPCDateTime");
                }
            }
        }

        public DateTime PracticeSessionsReportEndPCDateTime
        {
            // End of the practice sessions report range.
            get { return _practiceSessionsReportEndPCDateTime; }
            set
            {
                if (_practiceSessionsReportEndPCDateTime != value)
                {
                    _practiceSessionsReportEndPCDateTime = value;

                    NotifyPropertyChanged("PracticeSessionsReportEndPCDateTime");
                }
            }
        }

        public DateTime SpeedTrapReportStartPCDateTime
        {
            // Start of the speed trap report range.
            get { return _speedTrapReportStartPCDateTime; }
            set
            {
                if (_speedTrapReportStartPCDateTime != value)
                {
                    _speedTrapReportStartPCDateTime = value;

                    NotifyPropertyChanged("SpeedTrapReportStartPCDateTime");
                }
            }
        }

        public DateTime SpeedTrapReportEndPCDateTime
        {
            // End of the speed trap report range.
            get { return _speedTrapReportEndPCDateTime; }
            set
            {
                if (_speedTrapReportEndPCDateTime != value)
                {
                    _speedTrapReportEndPCDateTime = value;

                    NotifyPropertyChanged("SpeedTrapReportEndPCDateTime");
                }
            }
        }

        public RaceClass SpeedTrapReportSelectedRaceClass
        {
            get { return _speedTrapReportSelectedRaceClass; }
            set
            {
                // Reference comparison here too. Reassigning the same RaceClass instance does
                // nothing, and null versus an instance counts as a change.
                if ((object)_speedTrapReportSelectedRaceClass != (object)value)
                {
                    _speedTrapReportSelectedRaceClass = value;

                    NotifyPropertyChanged("SpeedTrapReportSelectedRaceClass");
                }
            }
        }

        // edit session

        public bool IsEditSessionFlyoutVisible
        {
            // Controls whether the edit-session flyout is open. The session being edited is held
            // separately in EditSessionPracticeSessionLiveViewModel.
            get { return _isEditSessionFlyoutVisible; }
            set
            {
                if (_isEditSessionFlyoutVisible != value)
                {
                    _isEditSessionFlyoutVisible = value;

                    NotifyPropertyChanged("IsEditSessionFlyoutVisible");
                }
            }
        }

        public PracticeSessionLiveViewModel EditSessionPracticeSessionLiveViewModel
        {
            get { return _editSessionPracticeSessionLiveViewModel; }
            set
            {
                // The view model selected for editing is compared by reference, so choosing a
                // different live session object always stores and notifies.
                if ((object)_editSessionPracticeSessionLiveViewModel != (object)value)
                {
                    _editSessionPracticeSessionLiveViewModel = value;

                    NotifyPropertyChanged("EditSessionPracticeSessionLiveViewModel");
                }
            }
        }
    }
}
