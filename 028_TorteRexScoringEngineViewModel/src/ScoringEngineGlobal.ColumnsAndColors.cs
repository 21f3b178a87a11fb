/*
 * Exposes persisted timing-screen settings as static properties: which columns are visible and
 * their order numbers, chase-group thresholds and colors, row colors for race states, and
 * broadcast options. Each property reads or writes one field on one of four shared settings
 * records held in the partial class. A setter changes the field in memory, hands the whole record
 * to the matching DataManager update call, and for column and color settings then raises a change
 * notification. Column and color properties fall back to fixed defaults while their record is null
 * and ignore writes during that time, so they act only once the record has been loaded.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        #region Timing Column Settings

        #region Get Top 10 Quick Average
        /// <summary>
        /// Template for every column flag and order number below: null guard, change check,
        /// in-place mutation of the shared record, save, then notification. Copy the same four
        /// steps when adding a column, or the new field will not persist or refresh.
        /// </summary>
        public static bool Top10AverageVisible
        {
            // With no column record loaded the column reads as hidden, so the screen can be drawn
            // before the settings exist.
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Top10AverageVisible; }
            set
            {
                // Writes made before the record exists are dropped, not queued. A bound control
                // that sets true here will read back false from the getter.
                if (_timingColumnSetting == null) return;
                // The equality check stops redundant saves and events. Setting true when the
                // stored flag is already true does nothing, which also stops a handler that writes
                // the same value back from looping.
                if (_timingColumnSetting.Top10AverageVisible != value)
                {
                    // The field is changed on the shared record before the save, so the object
                    // passed to DataManager already carries the new value.
                    _timingColumnSetting.Top10AverageVisible = value;
                    // The whole record is saved, not one field, so any other fields already
                    // changed in memory on the same record are written too.
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    // The notification comes last. By then the getters read the updated field, so
                    // handlers that query these properties see the new state.
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The order number is a long position for this column. The getter returns 0 when no record
        /// is loaded, so a caller cannot tell a stored 0 from a missing record.
        /// </summary>
        public static long Top10AverageOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Top10AverageOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                // Example: if the stored order is 3 and 3 is assigned, nothing is saved and no
                // event fires. Assigning 4 stores 4, saves the record and raises the column-change
                // notification once.
                if (_timingColumnSetting.Top10AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top10AverageOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Top 10 Quick Average

        #region Get Top 15 Quick Average
        /// <summary>
        /// Separate from the top-10 flag: each lives in its own field of the shared record, so both
        /// can be shown, both hidden, or either one alone.
        /// </summary>
        public static bool Top15AverageVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Top15AverageVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.Top15AverageVisible != value)
                {
                    _timingColumnSetting.Top15AverageVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The setter compares only with this field's current value. It accepts any long, including
        /// negatives or a number another column already uses, so ordering rules must be enforced
        /// elsewhere.
        /// </summary>
        public static long Top15AverageOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Top15AverageOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.Top15AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top15AverageOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Top 15 Quick Average

        #region Get Sector Order
        /// <summary>
        /// Same pattern as the average columns, for the sector order column's visibility.
        /// </summary>
        public static bool SectorOrderNumberVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.SectorOrderNumberVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SectorOrderNumberVisible != value)
                {
                    _timingColumnSetting.SectorOrderNumberVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Stored as a long like every order number here, so it can be compared directly with the
        /// other columns' order values.
        /// </summary>
        public static long SectorOrderNumberOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.SectorOrderNumberOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SectorOrderNumberOrderNumber != value)
                {
                    _timingColumnSetting.SectorOrderNumberOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Sector Order

        #region Get Sector Time Since Last Lap
        /// <summary>
        /// Shows or hides the sector-time-since-last-lap column. The change is saved before the
        /// notification so a reload shows the same state.
        /// </summary>
        public static bool SectorTimeSinceLastLapVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.SectorTimeSinceLastLapVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SectorTimeSinceLastLapVisible != value)
                {
                    _timingColumnSetting.SectorTimeSinceLastLapVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Updates only this column's position. A change here is still saved as a full record write
        /// and raises the same notification as a visibility change.
        /// </summary>
        public static long SectorTimeSinceLastLapOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.SectorTimeSinceLastLapOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SectorTimeSinceLastLapOrderNumber != value)
                {
                    _timingColumnSetting.SectorTimeSinceLastLapOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Sector Time Since Last Lap

        #region Get Time + Sector Time Since Last Lap
        /// <summary>
        /// This flag is separate from the plain sector-time flag, so the two sector columns toggle
        /// on their own.
        /// </summary>
        public static bool TimePlusSectorTimeSinceLastLapVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.TimePlusSectorTimeSinceLastLapVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TimePlusSectorTimeSinceLastLapVisible != value)
                {
                    _timingColumnSetting.TimePlusSectorTimeSinceLastLapVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Order number for the combined time-plus-sector column. It is 0 while the column record
        /// is null.
        /// </summary>
        public static long TimePlusSectorTimeSinceLastLapOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.TimePlusSectorTimeSinceLastLapOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TimePlusSectorTimeSinceLastLapOrderNumber != value)
                {
                    _timingColumnSetting.TimePlusSectorTimeSinceLastLapOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Time + Sector Time Since Last Lap

        #region Get Split Order
        /// <summary>
        /// Visibility for the split order column. A write made before the record is loaded is lost
        /// silently.
        /// </summary>
        public static bool SplitOrderNumberVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.SplitOrderNumberVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SplitOrderNumberVisible != value)
                {
                    _timingColumnSetting.SplitOrderNumberVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// A redundant write of the current split order number produces no save and no event.
        /// </summary>
        public static long SplitOrderNumberOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.SplitOrderNumberOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SplitOrderNumberOrderNumber != value)
                {
                    _timingColumnSetting.SplitOrderNumberOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Split Order

        #region Get Split Time Since Last Lap
        /// <summary>
        /// Split-time-since-last-lap visibility. It follows the same compare, mutate, save, notify
        /// order as the sector columns.
        /// </summary>
        public static bool SplitTimeSinceLastLapVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.SplitTimeSinceLastLapVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SplitTimeSinceLastLapVisible != value)
                {
                    _timingColumnSetting.SplitTimeSinceLastLapVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The order number for the split-time column. Like the others, it is not checked against
        /// other columns' numbers.
        /// </summary>
        public static long SplitTimeSinceLastLapOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.SplitTimeSinceLastLapOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.SplitTimeSinceLastLapOrderNumber != value)
                {
                    _timingColumnSetting.SplitTimeSinceLastLapOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Split Time Since Last Lap

        #region Gets Time + Split Time Since Last Lap
        /// <summary>
        /// Combined time-plus-split column flag, stored apart from the plain split-time flag.
        /// </summary>
        public static bool TimePlusSplitTimeSinceLastLapVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.TimePlusSplitTimeSinceLastLapVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TimePlusSplitTimeSinceLastLapVisible != value)
                {
                    _timingColumnSetting.TimePlusSplitTimeSinceLastLapVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Position of the combined time-plus-split column. It reads as 0 with no record loaded.
        /// </summary>
        public static long TimePlusSplitTimeSinceLastLapOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.TimePlusSplitTimeSinceLastLapOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TimePlusSplitTimeSinceLastLapOrderNumber != value)
                {
                    _timingColumnSetting.TimePlusSplitTimeSinceLastLapOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Gets Time + Split Time Since Last Lap

        #region Get Start Position
        /// <summary>
        /// Start position column visibility. Hidden by default until a column record exists.
        /// </summary>
        public static bool StartPositionVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.StartPositionVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.StartPositionVisible != value)
                {
                    _timingColumnSetting.StartPositionVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Start position column order. Each real change causes one DataManager save and one
        /// notification.
        /// </summary>
        public static long StartPositionOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.StartPositionOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.StartPositionOrderNumber != value)
                {
                    _timingColumnSetting.StartPositionOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Start Position

        #region Get Estimated Finish
        /// <summary>
        /// Flag for the estimated finish date/time column. It is kept on the same column record as
        /// every other column.
        /// </summary>
        public static bool EstimatedFinishDateTimeVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.EstimatedFinishDateTimeVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.EstimatedFinishDateTimeVisible != value)
                {
                    _timingColumnSetting.EstimatedFinishDateTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Order number for the estimated finish column. Equal values are ignored, so setting it
        /// again has no effect.
        /// </summary>
        public static long EstimatedFinishDateTimeOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.EstimatedFinishDateTimeOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.EstimatedFinishDateTimeOrderNumber != value)
                {
                    _timingColumnSetting.EstimatedFinishDateTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Estimated Finish

        #region Get Positions Changed
        /// <summary>
        /// Flag for the positions-changed column. A toggle writes the full column record.
        /// </summary>
        public static bool PositionsChangedVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.PositionsChangedVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.PositionsChangedVisible != value)
                {
                    _timingColumnSetting.PositionsChangedVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Order number for the positions-changed column. It falls back to 0 like every other order
        /// getter in this file.
        /// </summary>
        public static long PositionsChangedOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.PositionsChangedOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.PositionsChangedOrderNumber != value)
                {
                    _timingColumnSetting.PositionsChangedOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion Get Positions Changed

        #region Get Charged Yellows
        /// <summary>
        /// Charged yellows column flag, handled the same way as the other column flags.
        /// </summary>
        public static bool ChargedYellowsVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.ChargedYellowsVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.ChargedYellowsVisible != value)
                {
                    _timingColumnSetting.ChargedYellowsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Order of the charged yellows column. It persists and notifies only when the value
        /// actually differs.
        /// </summary>
        public static long ChargedYellowsOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.ChargedYellowsOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.ChargedYellowsOrderNumber != value)
                {
                    _timingColumnSetting.ChargedYellowsOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion

        #region Details Expander
        /// <summary>
        /// The detail flags below have no order-number partner, only visibility. They still share
        /// the column record and raise the column notification.
        /// </summary>
        public static bool DetailsClassVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.DetailsClassVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.DetailsClassVisible != value)
                {
                    _timingColumnSetting.DetailsClassVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Personal-best detail flag. It reads false with no record, and writes are ignored until
        /// the record loads.
        /// </summary>
        public static bool DetailsPersonalBestVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.DetailsPersonalBestVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.DetailsPersonalBestVisible != value)
                {
                    _timingColumnSetting.DetailsPersonalBestVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Laps detail flag, the last column setting. Its change goes through the same
        /// save-then-notify order.
        /// </summary>
        public static bool DetailsLapsVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.DetailsLapsVisible; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.DetailsLapsVisible != value)
                {
                    _timingColumnSetting.DetailsLapsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion
        #endregion Timing Column Settings

        #region Chase Group and Color Settings
        /// <summary>
        /// The chase and color settings use a second record, saved through
        /// UpdateTimingColorSetting, and raise the color notification rather than the column one. A
        /// color change therefore does not fire column handlers.
        /// </summary>
        public static long ChaseGroupingsFirstSeconds
        {
            // Falls back to 1 when there is no color record. This number is used only on that path
            // and is never written back.
            get { return _timingColorSetting == null ? 1 : _timingColorSetting.ChaseGroupingsFirstSeconds; }
            set
            {
                // The same load guard as the column settings: writes are dropped while the color
                // record is null.
                if (_timingColorSetting ==null) return;
                if (_timingColorSetting.ChaseGroupingsFirstSeconds != value)
                {
                    _timingColorSetting.ChaseGroupingsFirstSeconds = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Colors are plain strings, either hex codes or named colors, judging by the fallbacks.
        /// The setter does not check that the text parses as a color.
        /// </summary>
        public static string ChaseGroupingsFirstColor
        {
            // Two fallbacks: a missing record and a stored null both give "#008000". Only a
            // non-null stored string replaces it.
            get { return _timingColorSetting == null ? "#008000" : (_timingColorSetting.ChaseGroupingsFirstColor == null) ? "#008000" : _timingColorSetting.ChaseGroupingsFirstColor; }
            set
            {
                if (_timingColorSetting == null) return;
                // The string comparison is ordinal and case-sensitive. If the stored value is null
                // and "#008000" is assigned, the values differ, so a save and an event happen even
                // though the getter's result does not change.
                if (_timingColorSetting.ChaseGroupingsFirstColor != value)
                {
                    // Assigning null is accepted and stored. The getter then hides it behind the
                    // fallback string.
                    _timingColorSetting.ChaseGroupingsFirstColor = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Second chase threshold in the color record. It is saved and notified in the same way as
        /// the first.
        /// </summary>
        public static long ChaseGroupingsSecondSeconds
        {
            // Falls back to 2 with no record. The setter does not check this threshold against the
            // first one.
            get { return _timingColorSetting == null ? 2 : _timingColorSetting.ChaseGroupingsSecondSeconds; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ChaseGroupingsSecondSeconds != value)
                {
                    _timingColorSetting.ChaseGroupingsSecondSeconds = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for the second chase group, with its own fallback and the same null handling as
        /// the first.
        /// </summary>
        public static string ChaseGroupingsSecondColor
        {
            // Returns "#FF0000" when the record or the stored string is null.
            get { return _timingColorSetting == null ? "#FF0000" : (_timingColorSetting.ChaseGroupingsSecondColor == null) ? "#FF0000" : _timingColorSetting.ChaseGroupingsSecondColor; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ChaseGroupingsSecondColor != value)
                {
                    _timingColorSetting.ChaseGroupingsSecondColor = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Row color for the not-checked-in state. It and the other state colors below fall back to
        /// "White".
        /// </summary>
        public static string ColorNotCheckedIn
        {
            // Record null or field null both yield "White", so the bound view always gets a
            // non-null string.
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorNotCheckedIn == null) ? "White" : _timingColorSetting.ColorNotCheckedIn; }
            set
            {
                if (_timingColorSetting == null) return;
                // Changing "White" to "white" counts as a change, because the comparison is
                // case-sensitive, so it still saves and notifies.
                if (_timingColorSetting.ColorNotCheckedIn != value)
                {
                    _timingColorSetting.ColorNotCheckedIn = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color shown when a lap is crossed. It follows the same guard, compare, save and notify
        /// order.
        /// </summary>
        public static string ColorLapCrossed
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorLapCrossed == null) ? "White" : _timingColorSetting.ColorLapCrossed; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorLapCrossed != value)
                {
                    _timingColorSetting.ColorLapCrossed = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for an invalid lap, stored separately from the other state colors on the shared
        /// record.
        /// </summary>
        public static string ColorInvalidLap
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorInvalidLap == null) ? "White" : _timingColorSetting.ColorInvalidLap; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorInvalidLap != value)
                {
                    _timingColorSetting.ColorInvalidLap = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for an exceeded-time state. A write before the color record loads is discarded.
        /// </summary>
        public static string ColorExceededTime
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorExceededTime == null) ? "White" : _timingColorSetting.ColorExceededTime; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorExceededTime != value)
                {
                    _timingColorSetting.ColorExceededTime = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color marking a fastest last lap. Only a real change triggers the record save.
        /// </summary>
        public static string ColorLastLapFastest
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorLastLapFastest == null) ? "White" : _timingColorSetting.ColorLastLapFastest; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorLastLapFastest != value)
                {
                    _timingColorSetting.ColorLastLapFastest = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting); 
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color marking a bad last lap. It reads "White" until a non-null value is stored.
        /// </summary>
        public static string ColorLastLapBad
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorLastLapBad == null) ? "White" : _timingColorSetting.ColorLastLapBad; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorLastLapBad != value)
                {
                    _timingColorSetting.ColorLastLapBad = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for the race's fastest lap, separate from the per-entry fastest last lap color.
        /// </summary>
        public static string ColorFastestLapOfRace
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorFastestLapOfRace == null) ? "White" : _timingColorSetting.ColorFastestLapOfRace; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorFastestLapOfRace != value)
                {
                    _timingColorSetting.ColorFastestLapOfRace = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used while a sector is active. It is saved with the whole color record.
        /// </summary>
        public static string ColorSectorActive
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorSectorActive == null) ? "White" : _timingColorSetting.ColorSectorActive; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorSectorActive != value)
                {
                    _timingColorSetting.ColorSectorActive = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used while a segment is active. Its field and setter are separate from the sector
        /// color.
        /// </summary>
        public static string ColorSegmentActive
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorSegmentActive == null) ? "White" : _timingColorSetting.ColorSegmentActive; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorSegmentActive != value)
                {
                    _timingColorSetting.ColorSegmentActive = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used while the joker lane is active. It behaves the same way as the other lane
        /// colors.
        /// </summary>
        public static string ColorJokerLaneActive
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorJokerLaneActive == null) ? "White" : _timingColorSetting.ColorJokerLaneActive; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorJokerLaneActive != value)
                {
                    _timingColorSetting.ColorJokerLaneActive = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used while the pit lane is active, with the "White" fallback on a null record or
        /// field.
        /// </summary>
        public static string ColorPitLaneActive
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorPitLaneActive == null) ? "White" : _timingColorSetting.ColorPitLaneActive; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorPitLaneActive != value)
                {
                    _timingColorSetting.ColorPitLaneActive = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used while a speed trap is active. A redundant assignment produces no save.
        /// </summary>
        public static string ColorSpeedTrapActive
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorSpeedTrapActive == null) ? "White" : _timingColorSetting.ColorSpeedTrapActive; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorSpeedTrapActive != value)
                {
                    _timingColorSetting.ColorSpeedTrapActive = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for the final lap state. Each change saves the full color record and then
        /// notifies.
        /// </summary>
        public static string ColorFinalLap
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorFinalLap == null) ? "White" : _timingColorSetting.ColorFinalLap; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorFinalLap != value)
                {
                    _timingColorSetting.ColorFinalLap = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color used when the lap crossed completes the finish. It is stored separately from the
        /// ordinary lap-crossed color.
        /// </summary>
        public static string ColorLapCrossedForFinish
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorLapCrossedForFinish == null) ? "White" : _timingColorSetting.ColorLapCrossedForFinish; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorLapCrossedForFinish != value)
                {
                    _timingColorSetting.ColorLapCrossedForFinish = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }

        /// <summary>
        /// Color for the race-complete state, the last color setting. It follows the same
        /// notify-after-save order.
        /// </summary>
        public static string ColorRaceComplete
        {
            get { return _timingColorSetting == null ? "White" : (_timingColorSetting.ColorRaceComplete == null) ? "White" : _timingColorSetting.ColorRaceComplete; }
            set
            {
                if (_timingColorSetting == null) return;
                if (_timingColorSetting.ColorRaceComplete != value)
                {
                    _timingColorSetting.ColorRaceComplete = value;
                    DataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingsChange();
                }
            }
        }
        #endregion

        #region Broadcast Settings
        
        /// <summary>
        /// The broadcast settings differ from the sections above: there is no fallback value and no
        /// null guard, and a change is only saved. No notification is raised, so views bound here
        /// are not told of updates by these setters.
        /// </summary>
        public static bool BroadcastIsAutoStart
        {
            get { return _broadcastSetting.IsAutoStart; }
            set
            {
                // The change check still stops a save when the same flag is assigned again.
                if (_broadcastSetting.IsAutoStart != value)
                {
                    _broadcastSetting.IsAutoStart = value;
                    // The whole broadcast record is handed to its own DataManager update call,
                    // separate from the timing column and color saves.
                    DataManager.UpdateBroadcastSetting(_broadcastSetting);
                }
            }
        }

        /// <summary>
        /// Flag for syncing during racing. It is kept on the same broadcast record as the
        /// auto-start flag, so saving either one writes both.
        /// </summary>
        public static bool IsSyncingDuringRacing
        {
            get { return _broadcastSetting.IsSyncingDuringRacing; }
            set
            {
                if (_broadcastSetting.IsSyncingDuringRacing != value)
                {
                    _broadcastSetting.IsSyncingDuringRacing = value;
                    DataManager.UpdateBroadcastSetting(_broadcastSetting);
                }
            }
        }

        /// <summary>
        /// Update interval for GPS in milliseconds, as a long. The setter does not range-check it,
        /// so zero or negative values are stored as given.
        /// </summary>
        public static long GPSUpdateMilliseconds
        {
            get { return _broadcastSetting.GPSUpdateMilliseconds; }
            set
            {
                // Example: if 500 is stored and 500 is assigned, nothing happens. Assigning 1000
                // stores it and saves the broadcast record once.
                if (_broadcastSetting.GPSUpdateMilliseconds != value)
                {
                    _broadcastSetting.GPSUpdateMilliseconds = value;
                    DataManager.UpdateBroadcastSetting(_broadcastSetting);
                }
            }
        }

        /// <summary>
        /// This flag lives on a separate Alvedor broadcast record and is saved through its own update
        /// call, independently of the main broadcast auto-start flag.
        /// </summary>
        public static bool AlvedorBroadcastIsAutoStart
        {
            // Reads the flag straight from the separate broadcast record, with no default applied.
            get { return _alvedorBroadcastSetting.IsAutoStart; }
            set
            {
                // Unchanged values skip the save, the same as for the main broadcast flags.
                if (_alvedorBroadcastSetting.IsAutoStart != value)
                {
                    _alvedorBroadcastSetting.IsAutoStart = value;
                    // Saved through the separate update call, so the main broadcast record is not
                    // rewritten by this change and no notification follows.
                    DataManager.UpdateAlvedorBroadcastSetting(_alvedorBroadcastSetting);
                }
            }
        }
        #endregion

    }
}
