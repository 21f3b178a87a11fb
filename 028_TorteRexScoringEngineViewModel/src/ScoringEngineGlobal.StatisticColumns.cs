/*
 * Exposes per-column display settings for a timing grid as static properties. Each column has a
 * visibility flag and an order number, and both read and write one shared _timingColumnSetting
 * object. Reads fall back to false or 0 when that object is null, and writes are dropped in that
 * case. A setter that sees a real change updates the member on the object, hands the whole object
 * to DataManager.UpdateTimingColumnSetting, and then calls OnTimingColumnSettingsChange, always in
 * that order. Every column from Segment12 through Top5Average repeats this same pair, so adding a
 * column means copying one region and renaming the setting member it touches.
 */
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {

        #region TimingColumnSetting

        #region Segment12

        /// <summary>
        /// Bound consumers read false here until a setting object is loaded, so Segment12 starts
        /// out hidden instead of failing on a null reference.
        /// </summary>
        public static bool Segment12Visible
        {
            // The null test comes first because the conditional operator evaluates the member
            // access only when the object exists. With no object, the result is the literal false.
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment12Visible; }
            set
            {
                // With no setting object there is nowhere to store the value, so the assignment is
                // discarded without error. For example, setting Segment12Visible to true before an
                // object is loaded and then reading it back still gives false.
                if (_timingColumnSetting == null) return;

                // Skipping equal values stops a repeated assignment, such as a binding writing
                // back the same true it just read, from causing a save and a change notification
                // each time.
                if (_timingColumnSetting.Segment12Visible != value)
                {
                    // The member is updated before the save, so the object passed on the next line
                    // already carries the new value.
                    _timingColumnSetting.Segment12Visible = value;

                    // The whole setting object is passed, not just this flag, so the save carries
                    // the current visibility and order of every column at once.
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    // Listeners are told only after the save call returns, so anything they read
                    // through these properties already shows the new value. If the save throws,
                    // the exception leaves the setter, this call is skipped, and the in-memory
                    // flag keeps the new value.
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Order numbers are stored as long and default to 0 when no setting object exists, so a
        /// column reports position 0 before loading.
        /// </summary>
        public static long Segment12OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment12OrderNumber; }
            set
            {
                // As with the flag, a position assigned while the object is null is lost, and the
                // getter keeps returning 0 afterwards.
                if (_timingColumnSetting == null) return;

                // Any long is accepted, including negative values or a number another column
                // already holds. Nothing here renumbers the other columns to keep positions
                // distinct.
                if (_timingColumnSetting.Segment12OrderNumber != value)
                {
                    _timingColumnSetting.Segment12OrderNumber = value;

                    // Moving Segment12 from position 3 to 5 gives one save and one notification. A
                    // caller that also toggles Segment12Visible causes a second save and a second
                    // notification.
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment13

        /// <summary>
        /// Segment13 follows the same guard, compare, store, save and notify sequence as Segment12;
        /// only the member of the setting object differs.
        /// </summary>
        public static bool Segment13Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment13Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                // The comparison is made against the member stored on the setting object, not
                // against a copy kept in this class, so it sees the object's current state.
                if (_timingColumnSetting.Segment13Visible != value)
                {
                    _timingColumnSetting.Segment13Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Reading Segment13OrderNumber has no side effects. Only the setter reaches DataManager or
        /// the change handler.
        /// </summary>
        public static long Segment13OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment13OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                // For example, if Segment13OrderNumber is 7 and 7 is assigned, this test is false,
                // and neither DataManager nor the change handler runs.
                if (_timingColumnSetting.Segment13OrderNumber != value)
                {
                    _timingColumnSetting.Segment13OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment14

        /// <summary>
        /// Segment14Visible defaults to false without a setting object, which a bound view shows
        /// the same way as an explicitly hidden column.
        /// </summary>
        public static bool Segment14Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment14Visible; }
            set
            {
                // Returning early here also skips the change handler, so nothing downstream learns
                // of a write made while the object was null.
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment14Visible != value)
                {
                    _timingColumnSetting.Segment14Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Like the other order getters, this one returns the stored number unchanged. Any sorting
        /// of columns by these values has to happen in the code that reads them.
        /// </summary>
        public static long Segment14OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment14OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                // Values are compared with !=, so any numeric difference, even a change from 0 to
                // -1, counts as a change and is saved.
                if (_timingColumnSetting.Segment14OrderNumber != value)
                {
                    _timingColumnSetting.Segment14OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment15

        /// <summary>
        /// Getters in this class never call DataManager; reading Segment15Visible costs only the
        /// null test and a member read.
        /// </summary>
        public static bool Segment15Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment15Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment15Visible != value)
                {
                    _timingColumnSetting.Segment15Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// A Segment15OrderNumber written through this setter becomes visible to every reader at
        /// once, since all of them share the one static property backed by the same object.
        /// </summary>
        public static long Segment15OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment15OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment15OrderNumber != value)
                {
                    _timingColumnSetting.Segment15OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment16

        /// <summary>
        /// Flipping Segment16Visible from false to true and back to false gives two saves and two
        /// notifications. Each assignment differs from the value stored at the moment it runs.
        /// </summary>
        public static bool Segment16Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment16Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment16Visible != value)
                {
                    _timingColumnSetting.Segment16Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// A Segment16OrderNumber assigned while the object is null is lost. Once an object is
        /// present, the getter reports whatever that object holds, not the earlier write.
        /// </summary>
        public static long Segment16OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment16OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment16OrderNumber != value)
                {
                    _timingColumnSetting.Segment16OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment17

        /// <summary>
        /// Hiding Segment17 only clears this flag. Segment17OrderNumber is not touched by this
        /// setter, so the column keeps its stored position while hidden.
        /// </summary>
        public static bool Segment17Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment17Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment17Visible != value)
                {
                    _timingColumnSetting.Segment17Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The getter and the setter use the same null test, so reading Segment17OrderNumber right
        /// after a dropped write returns 0, not the value just assigned.
        /// </summary>
        public static long Segment17OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment17OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment17OrderNumber != value)
                {
                    _timingColumnSetting.Segment17OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment18

        /// <summary>
        /// The two properties of a column are independent. Setting Segment18Visible never checks or
        /// changes Segment18OrderNumber.
        /// </summary>
        public static bool Segment18Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment18Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment18Visible != value)
                {
                    _timingColumnSetting.Segment18Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Swapping Segment18 at position 2 with a column at position 4 takes two assignments, and
        /// each one saves and notifies on its own. If Segment18 is set to 4 first, both columns
        /// hold 4 until the second assignment runs.
        /// </summary>
        public static long Segment18OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment18OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment18OrderNumber != value)
                {
                    _timingColumnSetting.Segment18OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment19

        /// <summary>
        /// Assigning the current value, for instance false to an already hidden Segment19, returns
        /// after the comparison with no side effects.
        /// </summary>
        public static bool Segment19Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment19Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment19Visible != value)
                {
                    _timingColumnSetting.Segment19Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Whatever long the caller last assigned is stored unchanged, because there is no bound or
        /// clamp between the comparison and the store.
        /// </summary>
        public static long Segment19OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment19OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment19OrderNumber != value)
                {
                    _timingColumnSetting.Segment19OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Segment20

        /// <summary>
        /// Segment20 is the last of the segment columns. Its pair behaves exactly like Segment12's,
        /// including the false default when the setting object is null.
        /// </summary>
        public static bool Segment20Visible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Segment20Visible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment20Visible != value)
                {
                    _timingColumnSetting.Segment20Visible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Each getter reads _timingColumnSetting at the moment it is called and caches nothing. If
        /// the field later points to a different object, the next read reports that object's value.
        /// </summary>
        public static long Segment20OrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Segment20OrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Segment20OrderNumber != value)
                {
                    _timingColumnSetting.Segment20OrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region JokerLane

        /// <summary>
        /// JokerLane uses the same pattern as the segment columns: the flag defaults to false, and
        /// a write made with no setting object is ignored.
        /// </summary>
        public static bool JokerLaneVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.JokerLaneVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.JokerLaneVisible != value)
                {
                    _timingColumnSetting.JokerLaneVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Through this getter alone, a stored JokerLaneOrderNumber of 0 cannot be told apart from
        /// the 0 returned when no setting object exists.
        /// </summary>
        public static long JokerLaneOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.JokerLaneOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.JokerLaneOrderNumber != value)
                {
                    _timingColumnSetting.JokerLaneOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region PitTime

        /// <summary>
        /// The save runs directly inside the setter, so assigning PitTimeVisible performs the
        /// DataManager call as part of the same property assignment.
        /// </summary>
        public static bool PitTimeVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.PitTimeVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PitTimeVisible != value)
                {
                    _timingColumnSetting.PitTimeVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// If PitTimeOrderNumber is 2 and 4 is assigned, the member becomes 4, the object is saved
        /// holding 4, and listeners then read 4 through this getter.
        /// </summary>
        public static long PitTimeOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.PitTimeOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PitTimeOrderNumber != value)
                {
                    _timingColumnSetting.PitTimeOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region PitLast

        /// <summary>
        /// PitLastVisible and PitTimeVisible are separate members of the setting object, so
        /// changing one leaves the other as it was.
        /// </summary>
        public static bool PitLastVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.PitLastVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PitLastVisible != value)
                {
                    _timingColumnSetting.PitLastVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The null guard comes before the comparison, so no member of the setting object is read
        /// when it is missing.
        /// </summary>
        public static long PitLastOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.PitLastOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PitLastOrderNumber != value)
                {
                    _timingColumnSetting.PitLastOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Pace

        /// <summary>
        /// Because the class is static, PaceVisible holds one value for the whole process and is
        /// shared by every view that binds to it.
        /// </summary>
        public static bool PaceVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.PaceVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PaceVisible != value)
                {
                    _timingColumnSetting.PaceVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Assigning PaceOrderNumber its current value returns after the comparison, so the setter
        /// is cheap to call repeatedly with the same value.
        /// </summary>
        public static long PaceOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.PaceOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.PaceOrderNumber != value)
                {
                    _timingColumnSetting.PaceOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region BehindLead

        /// <summary>
        /// BehindLeadVisible and BehindNextVisible are separate flags. Setting one never changes
        /// the other.
        /// </summary>
        public static bool BehindLeadVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.BehindLeadVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.BehindLeadVisible != value)
                {
                    _timingColumnSetting.BehindLeadVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Only a real change reaches DataManager. Writing the same BehindLeadOrderNumber twice in
        /// a row saves once, on the first write, if the value differed before it.
        /// </summary>
        public static long BehindLeadOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.BehindLeadOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.BehindLeadOrderNumber != value)
                {
                    _timingColumnSetting.BehindLeadOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region BehindNext

        /// <summary>
        /// If the setting object is null, both the flag and its order number report their defaults,
        /// false and 0, and both setters drop their writes.
        /// </summary>
        public static bool BehindNextVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.BehindNextVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.BehindNextVisible != value)
                {
                    _timingColumnSetting.BehindNextVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The order number is saved even when BehindNextVisible is false, so the position of a
        /// hidden column can still be changed and stored.
        /// </summary>
        public static long BehindNextOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.BehindNextOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.BehindNextOrderNumber != value)
                {
                    _timingColumnSetting.BehindNextOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Time

        /// <summary>
        /// Time behaves like every other column here. Its flag is saved and announced only on a
        /// change, and only when a setting object exists.
        /// </summary>
        public static bool TimeVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.TimeVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.TimeVisible != value)
                {
                    _timingColumnSetting.TimeVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// A change to TimeOrderNumber reaches listeners through OnTimingColumnSettingsChange
        /// alone. No property-specific notification is raised in this class.
        /// </summary>
        public static long TimeOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.TimeOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.TimeOrderNumber != value)
                {
                    _timingColumnSetting.TimeOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region ClockUp

        /// <summary>
        /// ClockUpVisible and ClockDownVisible are stored independently, so both can be true at
        /// once. Nothing here makes them mutually exclusive.
        /// </summary>
        public static bool ClockUpVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.ClockUpVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.ClockUpVisible != value)
                {
                    _timingColumnSetting.ClockUpVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// With a setting object present, assigning 1 when 0 is stored writes 1, saves and
        /// notifies. Assigning 1 again afterwards does nothing.
        /// </summary>
        public static long ClockUpOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.ClockUpOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.ClockUpOrderNumber != value)
                {
                    _timingColumnSetting.ClockUpOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region ClockDown

        /// <summary>
        /// A write to ClockDownVisible and a later write to ClockUpVisible each save the whole
        /// object, so the second save also carries the first change.
        /// </summary>
        public static bool ClockDownVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.ClockDownVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.ClockDownVisible != value)
                {
                    _timingColumnSetting.ClockDownVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The stored value is returned exactly as saved. A negative ClockDownOrderNumber written
        /// earlier reads back negative.
        /// </summary>
        public static long ClockDownOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.ClockDownOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.ClockDownOrderNumber != value)
                {
                    _timingColumnSetting.ClockDownOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Average

        /// <summary>
        /// Without a setting object, AverageVisible reads false whatever was last assigned to it.
        /// </summary>
        public static bool AverageVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.AverageVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.AverageVisible != value)
                {
                    _timingColumnSetting.AverageVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// The null guard comes first in the setter, so a missing setting object short-circuits
        /// before the value comparison is ever made.
        /// </summary>
        public static long AverageOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.AverageOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.AverageOrderNumber != value)
                {
                    _timingColumnSetting.AverageOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Fast

        /// <summary>
        /// A FastVisible change made while listeners are already handling another change is saved
        /// and announced again from inside that handling, because the setter has no reentrancy
        /// guard.
        /// </summary>
        public static bool FastVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.FastVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.FastVisible != value)
                {
                    _timingColumnSetting.FastVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// FastOrderNumber follows the same compare, store, save and notify order as every other
        /// order setter here.
        /// </summary>
        public static long FastOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.FastOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.FastOrderNumber != value)
                {
                    _timingColumnSetting.FastOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Top2Consecutive

        /// <summary>
        /// Top2ConsecutiveVisible and Top3ConsecutiveVisible are separate members, so either can be
        /// shown without the other.
        /// </summary>
        public static bool Top2ConsecutiveVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Top2ConsecutiveVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top2ConsecutiveVisible != value)
                {
                    _timingColumnSetting.Top2ConsecutiveVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Setting Top2ConsecutiveOrderNumber to the value Top3ConsecutiveOrderNumber already holds
        /// is accepted. No cross-column check is made.
        /// </summary>
        public static long Top2ConsecutiveOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Top2ConsecutiveOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top2ConsecutiveOrderNumber != value)
                {
                    _timingColumnSetting.Top2ConsecutiveOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Top3Consecutive

        /// <summary>
        /// Toggling Top3ConsecutiveVisible saves the whole object, so pending in-memory values of
        /// all other columns are written along with it.
        /// </summary>
        public static bool Top3ConsecutiveVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Top3ConsecutiveVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top3ConsecutiveVisible != value)
                {
                    _timingColumnSetting.Top3ConsecutiveVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// As with every order number, 0 is both a storable position and the value returned when no
        /// setting object is loaded.
        /// </summary>
        public static long Top3ConsecutiveOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Top3ConsecutiveOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top3ConsecutiveOrderNumber != value)
                {
                    _timingColumnSetting.Top3ConsecutiveOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region LiveEQP

        /// <summary>
        /// LiveEQPVisible returns false until a setting object exists, and any earlier assignment
        /// to it has no lasting effect.
        /// </summary>
        public static bool LiveEQPVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.LiveEQPVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.LiveEQPVisible != value)
                {
                    _timingColumnSetting.LiveEQPVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Assigning a new LiveEQPOrderNumber updates the member before saving, so DataManager
        /// receives the object with the new position already set.
        /// </summary>
        public static long LiveEQPOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.LiveEQPOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.LiveEQPOrderNumber != value)
                {
                    _timingColumnSetting.LiveEQPOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region StartEQP

        /// <summary>
        /// StartEQPVisible and LiveEQPVisible are independent flags with separate members on the
        /// setting object.
        /// </summary>
        public static bool StartEQPVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.StartEQPVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.StartEQPVisible != value)
                {
                    _timingColumnSetting.StartEQPVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Changing StartEQPOrderNumber from 5 to 6 raises exactly one save and one notification. A
        /// second assignment of 6 raises neither.
        /// </summary>
        public static long StartEQPOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.StartEQPOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.StartEQPOrderNumber != value)
                {
                    _timingColumnSetting.StartEQPOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region TransponderInfo

        /// <summary>
        /// TransponderInfoVisible follows the shared pattern: false by default, and saved and
        /// announced only when a setting object exists and the value differs.
        /// </summary>
        public static bool TransponderInfoVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.TransponderInfoVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.TransponderInfoVisible != value)
                {
                    _timingColumnSetting.TransponderInfoVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Its order number is stored as given, and the getter falls back to 0 when no setting
        /// object exists.
        /// </summary>
        public static long TransponderInfoOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.TransponderInfoOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.TransponderInfoOrderNumber != value)
                {
                    _timingColumnSetting.TransponderInfoOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #region Top5Average

        /// <summary>
        /// Top5Average is the last column handled here. Its flag obeys the same null guard and
        /// change test as the rest.
        /// </summary>
        public static bool Top5AverageVisible
        {
            get { return _timingColumnSetting == null ? false : _timingColumnSetting.Top5AverageVisible; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top5AverageVisible != value)
                {
                    _timingColumnSetting.Top5AverageVisible = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// After a successful change, the handler runs once, and readers of Top5AverageOrderNumber
        /// see the new number.
        /// </summary>
        public static long Top5AverageOrderNumber
        {
            get { return _timingColumnSetting == null ? 0 : _timingColumnSetting.Top5AverageOrderNumber; }
            set
            {
                if (_timingColumnSetting == null) return;

                if (_timingColumnSetting.Top5AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top5AverageOrderNumber = value;

                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        #endregion

        #endregion

    }
}
