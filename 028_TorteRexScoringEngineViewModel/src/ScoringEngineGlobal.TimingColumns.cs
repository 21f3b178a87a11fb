/*
 * Exposes each timing-grid column's visibility flag and order number as static properties that
 * read and write one shared _timingColumnSetting object. Every getter reads through that object
 * and returns false or 0 while it is null. The manufacturer and chassis manufacturer visibility
 * getters also return false when PlanTypeHelper reports that feature unavailable. Every setter
 * does nothing while the object is null or the value is unchanged. Otherwise it writes the field,
 * hands the whole object to DataManager.UpdateTimingColumnSetting, and then calls
 * OnTimingColumnSettingsChange, so listeners that re-read these properties already see the new
 * value.
 */
using System.Windows;
using System.Windows.Resources;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using MathNet.Spatial.Euclidean;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        #region Special Properties

        /// <summary>
        /// Order number for the permanent car number column. Like every member here, it passes
        /// straight through to the shared setting object and keeps no copy of its own.
        /// </summary>
        public static long PermanentCarNumberOrderNumber
        {
            // The null-conditional read gives 0 before any setting object is assigned. Callers
            // need no null check of their own, but they cannot tell an unloaded setting from a
            // stored 0.
            get => _timingColumnSetting?.PermanentCarNumberOrderNumber ?? 0;
            set
            {
                // While no setting object exists, the assignment is dropped: nothing is stored,
                // saved or announced, and a later read still returns 0.
                if (_timingColumnSetting is null)
                    return;

                // Comparing first means that assigning the current value, for example 4 onto a
                // stored 4, triggers no save and no change call. A handler that writes back the
                // same value therefore does not cause another notification.
                if (_timingColumnSetting.PermanentCarNumberOrderNumber != value)
                {
                    // The field is written before the save call, so the object handed to
                    // DataManager already carries the new value.
                    _timingColumnSetting.PermanentCarNumberOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    // The notification follows the save, so handlers that re-read any of these
                    // properties get the updated value.
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Visibility flag for the driver picture column. It reads false when no setting is loaded,
        /// so the column counts as hidden until settings exist.
        /// </summary>
        public static bool DriverPictureVisible
        {
            get => _timingColumnSetting?.DriverPictureVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                // Only a real toggle, false to true or true to false, reaches the save and
                // notification below.
                if (_timingColumnSetting.DriverPictureVisible != value)
                {
                    _timingColumnSetting.DriverPictureVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Stored separately from DriverPictureVisible. Changing one never touches the other, so a
        /// hidden column keeps its order number.
        /// </summary>
        public static long DriverPictureOrderNumber
        {
            get => _timingColumnSetting?.DriverPictureOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.DriverPictureOrderNumber != value)
                {
                    _timingColumnSetting.DriverPictureOrderNumber = value;
                    // Each setter saves on its own. Changing a flag and its order number together
                    // therefore means two saves and two notifications, in the order the
                    // assignments are made.
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Unlike most getters here, this one adds a plan check: the stored flag is reported only
        /// when PlanTypeHelper says manufacturers are available.
        /// </summary>
        public static bool ManufacturerVisible
        {
            get
            {
                // The null test comes before the plan check, so a missing object is never read.
                // With no setting loaded, the result is false whatever the plan allows.
                if (_timingColumnSetting is null)
                    return false;

                // When the plan lacks manufacturers, the column reads as hidden even if the stored
                // flag is true. For example, stored true with the feature unavailable yields
                // false.
                if (!PlanTypeHelper.IsManufacturersAvailable())
                    return false;

                return _timingColumnSetting.ManufacturerVisible;
            }
            // The setter does no plan check. A true assigned while manufacturers are unavailable
            // is still stored and saved, and it shows through the getter once PlanTypeHelper
            // reports availability.
            set
            {
                if (_timingColumnSetting is null)
                    return;

                // The change test compares against the raw stored flag, not the plan-filtered
                // getter. Assigning true when true is already stored but hidden by the plan counts
                // as no change and saves nothing.
                if (_timingColumnSetting.ManufacturerVisible != value)
                {
                    _timingColumnSetting.ManufacturerVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The order number is not filtered by plan availability. It returns the stored value even
        /// while ManufacturerVisible reads false because of the plan.
        /// </summary>
        public static long ManufacturerOrderNumber
        {
            get => _timingColumnSetting?.ManufacturerOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.ManufacturerOrderNumber != value)
                {
                    _timingColumnSetting.ManufacturerOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Same pattern as ManufacturerVisible, but gated by IsChassisManufacturersAvailable, so
        /// the two manufacturer columns can be available independently.
        /// </summary>
        public static bool ChassisManufacturerVisible
        {
            get 
            {
                if (_timingColumnSetting is null)
                    return false;

                // Example: stored true with chassis manufacturers unavailable reads false. Stored
                // false reads false whatever the plan says.
                if (!PlanTypeHelper.IsChassisManufacturersAvailable())
                    return false;

                return _timingColumnSetting.ChassisManufacturerVisible;
            }
            set
            {
                if (_timingColumnSetting is null)
                    return;

                // As with ManufacturerVisible, only the raw stored flag decides whether a save
                // happens. The plan check plays no part in the setter.
                if (_timingColumnSetting.ChassisManufacturerVisible != value)
                {
                    _timingColumnSetting.ChassisManufacturerVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Returns the stored number regardless of plan availability, and defaults to 0 only when
        /// no setting object is loaded.
        /// </summary>
        public static long ChassisManufacturerOrderNumber
        {
            get => _timingColumnSetting?.ChassisManufacturerOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.ChassisManufacturerOrderNumber != value)
                {
                    _timingColumnSetting.ChassisManufacturerOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Country flag visibility has no plan gate, so the stored flag is returned unchanged.
        /// </summary>
        public static bool CountryFlagVisible
        {
            get => _timingColumnSetting?.CountryFlagVisible ?? false;
            set
            {
                // Assigning before settings are loaded is lost, not queued. A value set at that
                // point must be set again after the setting object is assigned.
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.CountryFlagVisible != value)
                {
                    _timingColumnSetting.CountryFlagVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Nothing here checks that order numbers are unique or in range. Two columns can hold the
        /// same number, and any long value, including a negative one, is stored and saved as given.
        /// </summary>
        public static long CountryFlagOrderNumber
        {
            get => _timingColumnSetting?.CountryFlagOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.CountryFlagOrderNumber != value)
                {
                    _timingColumnSetting.CountryFlagOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Groupings visibility is a plain stored flag with a false default and no availability
        /// check.
        /// </summary>
        public static bool GroupingsVisible
        {
            get => _timingColumnSetting?.GroupingsVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.GroupingsVisible != value)
                {
                    _timingColumnSetting.GroupingsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The order number for groupings follows the same rule: reads 0 without a setting, and
        /// writes only when the value differs.
        /// </summary>
        public static long GroupingsOrderNumber
        {
            get => _timingColumnSetting?.GroupingsOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.GroupingsOrderNumber != value)
                {
                    _timingColumnSetting.GroupingsOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }


        /// <summary>
        /// Driver name visibility. Because the default without a setting is false, the name column
        /// reads as hidden until settings load, like every column here.
        /// </summary>
        public static bool DriverNameVisible
        {
            get => _timingColumnSetting?.DriverNameVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.DriverNameVisible != value)
                {
                    _timingColumnSetting.DriverNameVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// A changed value is persisted immediately. For example, moving from 2 to 5 calls
        /// UpdateTimingColumnSetting once, then notifies once.
        /// </summary>
        public static long DriverNameOrderNumber
        {
            get => _timingColumnSetting?.DriverNameOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.DriverNameOrderNumber != value)
                {
                    _timingColumnSetting.DriverNameOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Dial-in time column visibility. The flag is read from the shared object on every access,
        /// so a change made through any setter is visible at once.
        /// </summary>
        public static bool DialInTimeVisible
        {
            get => _timingColumnSetting?.DialInTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.DialInTimeVisible != value)
                {
                    _timingColumnSetting.DialInTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for the dial-in time column. Like the others, it is a long with no bounds
        /// enforced here.
        /// </summary>
        public static long DialInTimeOrderNumber
        {
            get => _timingColumnSetting?.DialInTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.DialInTimeOrderNumber != value)
                {
                    _timingColumnSetting.DialInTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Reaction time visibility. Toggling it persists the full setting object, not only this
        /// flag.
        /// </summary>
        public static bool ReactionTimeVisible
        {
            get => _timingColumnSetting?.ReactionTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.ReactionTimeVisible != value)
                {
                    _timingColumnSetting.ReactionTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The guard and equality test make repeated identical assignments cost nothing beyond the
        /// comparison.
        /// </summary>
        public static long ReactionTimeOrderNumber
        {
            get => _timingColumnSetting?.ReactionTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.ReactionTimeOrderNumber != value)
                {
                    _timingColumnSetting.ReactionTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sixty-foot time visibility, stored as given with a false default.
        /// </summary>
        public static bool SixtyFootTimeVisible
        {
            get => _timingColumnSetting?.SixtyFootTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.SixtyFootTimeVisible != value)
                {
                    _timingColumnSetting.SixtyFootTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The order number is written, saved and announced in that fixed order, so handlers never
        /// observe a notification before the field holds the new number.
        /// </summary>
        public static long SixtyFootTimeOrderNumber
        {
            get => _timingColumnSetting?.SixtyFootTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.SixtyFootTimeOrderNumber != value)
                {
                    _timingColumnSetting.SixtyFootTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Mid elapsed time visibility. Returns false when no setting is loaded.
        /// </summary>
        public static bool MidElapsedTimeVisible
        {
            get => _timingColumnSetting?.MidElapsedTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.MidElapsedTimeVisible != value)
                {
                    _timingColumnSetting.MidElapsedTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The order number for mid elapsed time. An unchanged assignment, such as 7 onto a stored
        /// 7, does nothing.
        /// </summary>
        public static long MidElapsedTimeOrderNumber
        {
            get => _timingColumnSetting?.MidElapsedTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.MidElapsedTimeOrderNumber != value)
                {
                    _timingColumnSetting.MidElapsedTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Final elapsed time visibility, with the same null and change guards as every setter in
        /// this group.
        /// </summary>
        public static bool FinalElapsedTimeVisible
        {
            get => _timingColumnSetting?.FinalElapsedTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.FinalElapsedTimeVisible != value)
                {
                    _timingColumnSetting.FinalElapsedTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for final elapsed time. It defaults to 0 while no setting exists, the same
        /// default as every order number here.
        /// </summary>
        public static long FinalElapsedTimeOrderNumber
        {
            get => _timingColumnSetting?.FinalElapsedTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.FinalElapsedTimeOrderNumber != value)
                {
                    _timingColumnSetting.FinalElapsedTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Hole shot time visibility, a plain pass-through flag.
        /// </summary>
        public static bool HoleShotTimeVisible
        {
            get => _timingColumnSetting?.HoleShotTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.HoleShotTimeVisible != value)
                {
                    _timingColumnSetting.HoleShotTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for the hole shot column. A failed or absent setting object leaves the
        /// getter at 0 instead of throwing.
        /// </summary>
        public static long HoleShotTimeOrderNumber
        {
            get => _timingColumnSetting?.HoleShotTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.HoleShotTimeOrderNumber != value)
                {
                    _timingColumnSetting.HoleShotTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Laps column visibility. It is stored apart from LapsButtonsVisible, so the two flags can
        /// take any combination of values.
        /// </summary>
        public static bool LapsVisible
        {
            get => _timingColumnSetting?.LapsVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.LapsVisible != value)
                {
                    _timingColumnSetting.LapsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Visibility of the laps buttons, saved and announced like a column flag. The getter does
        /// not consult LapsVisible, so true can be reported here while LapsVisible is false.
        /// </summary>
        public static bool LapsButtonsVisible
        {
            get => _timingColumnSetting?.LapsButtonsVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.LapsButtonsVisible != value)
                {
                    _timingColumnSetting.LapsButtonsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// A single order number covers the laps entries. The two laps visibility flags above do
        /// not affect what this returns.
        /// </summary>
        public static long LapsOrderNumber
        {
            get => _timingColumnSetting?.LapsOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.LapsOrderNumber != value)
                {
                    _timingColumnSetting.LapsOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Adjustment laps visibility, paired with a separate buttons flag in the same way as the
        /// laps properties.
        /// </summary>
        public static bool AdjustmentLapsVisible
        {
            get => _timingColumnSetting?.AdjustmentLapsVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.AdjustmentLapsVisible != value)
                {
                    _timingColumnSetting.AdjustmentLapsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// The adjustment laps buttons flag is independent of AdjustmentLapsVisible. Changing it
        /// saves and notifies even when the adjustment laps column is hidden.
        /// </summary>
        public static bool AdjustmentLapsButtonsVisible
        {
            get => _timingColumnSetting?.AdjustmentLapsButtonsVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.AdjustmentLapsButtonsVisible != value)
                {
                    _timingColumnSetting.AdjustmentLapsButtonsVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for adjustment laps, guarded by the same null and equality checks.
        /// </summary>
        public static long AdjustmentLapsOrderNumber
        {
            get => _timingColumnSetting?.AdjustmentLapsOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.AdjustmentLapsOrderNumber != value)
                {
                    _timingColumnSetting.AdjustmentLapsOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Adjustment time visibility, returned straight from the stored flag.
        /// </summary>
        public static bool AdjustmentTimeVisible
        {
            get => _timingColumnSetting?.AdjustmentTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.AdjustmentTimeVisible != value)
                {
                    _timingColumnSetting.AdjustmentTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for adjustment time. Setting it while no settings are loaded has no effect
        /// and raises no event.
        /// </summary>
        public static long AdjustmentTimeOrderNumber
        {
            get => _timingColumnSetting?.AdjustmentTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.AdjustmentTimeOrderNumber != value)
                {
                    _timingColumnSetting.AdjustmentTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Lap time visibility. It reads false until a setting object is present.
        /// </summary>
        public static bool LapTimeVisible
        {
            get => _timingColumnSetting?.LapTimeVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.LapTimeVisible != value)
                {
                    _timingColumnSetting.LapTimeVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for lap time. The new number is saved before listeners are told, so a
        /// handler that rebuilds the columns sorts with the updated value.
        /// </summary>
        public static long LapTimeOrderNumber
        {
            get => _timingColumnSetting?.LapTimeOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.LapTimeOrderNumber != value)
                {
                    _timingColumnSetting.LapTimeOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Speed column visibility, a stored flag with no availability gate.
        /// </summary>
        public static bool SpeedVisible
        {
            get => _timingColumnSetting?.SpeedVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.SpeedVisible != value)
                {
                    _timingColumnSetting.SpeedVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for speed. Equal assignments skip both the save and the notification.
        /// </summary>
        public static long SpeedOrderNumber
        {
            get => _timingColumnSetting?.SpeedOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.SpeedOrderNumber != value)
                {
                    _timingColumnSetting.SpeedOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// GPS speed visibility is kept apart from SpeedVisible, so both speed columns can be
        /// shown, hidden, or mixed.
        /// </summary>
        public static bool GPSSpeedVisible
        {
            get => _timingColumnSetting?.GPSSpeedVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.GPSSpeedVisible != value)
                {
                    _timingColumnSetting.GPSSpeedVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for GPS speed. It is independent of SpeedOrderNumber, and nothing prevents
        /// the two from being equal.
        /// </summary>
        public static long GPSSpeedOrderNumber
        {
            get => _timingColumnSetting?.GPSSpeedOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.GPSSpeedOrderNumber != value)
                {
                    _timingColumnSetting.GPSSpeedOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }

        /// <summary>
        /// Race line visibility, with a false default when settings are absent.
        /// </summary>
        public static bool RaceLineVisible
        {
            get => _timingColumnSetting?.RaceLineVisible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.RaceLineVisible != value)
                {
                    _timingColumnSetting.RaceLineVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for the race line column, persisted on every real change.
        /// </summary>
        public static long RaceLineOrderNumber
        {
            get => _timingColumnSetting?.RaceLineOrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.RaceLineOrderNumber != value)
                {
                    _timingColumnSetting.RaceLineOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sector1 visibility. Each sector flag is a separate stored field, so sectors can be shown
        /// in any combination.
        /// </summary>
        public static bool Sector1Visible
        {
            get => _timingColumnSetting?.Sector1Visible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector1Visible != value)
                {
                    _timingColumnSetting.Sector1Visible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for Sector1, with no link to the order numbers of the other sectors.
        /// </summary>
        public static long Sector1OrderNumber
        {
            get => _timingColumnSetting?.Sector1OrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector1OrderNumber != value)
                {
                    _timingColumnSetting.Sector1OrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sector2 visibility, saved and announced only when it actually flips.
        /// </summary>
        public static bool Sector2Visible
        {
            get => _timingColumnSetting?.Sector2Visible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector2Visible != value)
                {
                    _timingColumnSetting.Sector2Visible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for Sector2, defaulting to 0 without a setting object.
        /// </summary>
        public static long Sector2OrderNumber
        {
            get => _timingColumnSetting?.Sector2OrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector2OrderNumber != value)
                {
                    _timingColumnSetting.Sector2OrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sector3 visibility, read directly from the shared setting.
        /// </summary>
        public static bool Sector3Visible
        {
            get => _timingColumnSetting?.Sector3Visible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector3Visible != value)
                {
                    _timingColumnSetting.Sector3Visible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for Sector3. The write happens before the save so the saved object reflects
        /// it.
        /// </summary>
        public static long Sector3OrderNumber
        {
            get => _timingColumnSetting?.Sector3OrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector3OrderNumber != value)
                {
                    _timingColumnSetting.Sector3OrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sector4 visibility, with the same guards as the earlier sectors.
        /// </summary>
        public static bool Sector4Visible
        {
            get => _timingColumnSetting?.Sector4Visible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector4Visible != value)
                {
                    _timingColumnSetting.Sector4Visible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Order number for Sector4. An unchanged value leaves both storage and listeners
        /// untouched.
        /// </summary>
        public static long Sector4OrderNumber
        {
            get => _timingColumnSetting?.Sector4OrderNumber ?? 0;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector4OrderNumber != value)
                {
                    _timingColumnSetting.Sector4OrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Sector5 visibility. It follows the same store, save, then notify sequence as every other
        /// setter in this group.
        /// </summary>
        public static bool Sector5Visible
        {
            get => _timingColumnSetting?.Sector5Visible ?? false;
            set
            {
                if (_timingColumnSetting is null)
                    return;

                if (_timingColumnSetting.Sector5Visible != value)
                {
                    _timingColumnSetting.Sector5Visible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        #endregion
    }
}
