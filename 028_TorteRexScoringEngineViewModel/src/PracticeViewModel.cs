/*
 * Exposes the column display settings of a practice session view as bindable properties. Each
 * column has a Boolean visibility flag, and most also have an Int64 order number. Every getter
 * reads from ScoringEngineGlobal and every setter writes back there, so these properties keep no
 * fields of their own and every reader of ScoringEngineGlobal sees the same values. A setter first
 * compares the incoming value with the stored one and raises PropertyChanged only on a real
 * change. Three visibility getters also check availability. The order number setters from the
 * driver name column onward ignore values of 9 or less, and four visibility setters also call
 * RefreshRaceEntryLiveLeftDetailMargins.
 */
using System;
using System.ComponentModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Reports the manufacturer column as visible only when two things hold:
        /// PlanTypeHelper.IsManufacturersAvailable() returns true and the stored flag in
        /// ScoringEngineGlobal is set.
        /// </summary>
        public Boolean ManufacturerVisible
        {
            get
            {
                // The availability check runs before the stored flag is read. With manufacturers
                // unavailable, the getter returns false even if
                // ScoringEngineGlobal.ManufacturerVisible is true. The stored flag is not cleared,
                // so it shows again unchanged once the helper returns true.
                if (!PlanTypeHelper.IsManufacturersAvailable())
                    return false;

                return ScoringEngineGlobal.ManufacturerVisible;
            }

            set
            {
                // Compares against the stored flag, not the gated getter. With manufacturers
                // unavailable and the stored flag false, assigning true still stores true and
                // raises the notification, although the getter keeps returning false.
                if (ScoringEngineGlobal.ManufacturerVisible != value)
                {
                    ScoringEngineGlobal.ManufacturerVisible = value;
                    // The string must match the property name exactly. If the property is renamed
                    // without updating this string, bound views will not refresh.
                    NotifyPropertyChanged("ManufacturerVisible");
                    
                    // Runs after the store and the notification, so the refresh reads the new
                    // visibility. It is skipped entirely when the assigned value equals the stored
                    // one.
                    RefreshRaceEntryLiveLeftDetailMargins();
                }
            }
        }

        /// <summary>
        /// Order number of the manufacturer column, read from and written to ScoringEngineGlobal
        /// with no transformation.
        /// </summary>
        public Int64 ManufacturerOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.ManufacturerOrderNumber;
            }

            set
            {
                // Unlike the order numbers from DriverNameOrderNumber onward, this setter has no
                // lower limit. Values such as 0, 3 or -5 are stored and announced as long as they
                // differ from the current value.
                if (ScoringEngineGlobal.ManufacturerOrderNumber != value)
                {
                    ScoringEngineGlobal.ManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Gated the same way as ManufacturerVisible, but through
        /// PlanTypeHelper.IsChassisManufacturersAvailable(). The two manufacturer columns can
        /// therefore report different visibility even when both stored flags are true.
        /// </summary>
        public Boolean ChassisManufacturerVisible
        {
            get
            {
                // When chassis manufacturers are unavailable this returns false at once, and
                // ScoringEngineGlobal.ChassisManufacturerVisible is not read.
                if (!PlanTypeHelper.IsChassisManufacturersAvailable())
                    return false;

                return ScoringEngineGlobal.ChassisManufacturerVisible;
            }

            set
            {
                // Writes only the chassis flag. ManufacturerVisible keeps its own separate flag in
                // ScoringEngineGlobal and is not touched here.
                if (ScoringEngineGlobal.ChassisManufacturerVisible != value)
                {
                    ScoringEngineGlobal.ChassisManufacturerVisible = value;
                    NotifyPropertyChanged("ChassisManufacturerVisible");
                    
                    // Same refresh as the manufacturer column: toggling either flag triggers
                    // RefreshRaceEntryLiveLeftDetailMargins after the notification.
                    RefreshRaceEntryLiveLeftDetailMargins();
                }
            }
        }

        /// <summary>
        /// Accepts any Int64 value, including values below 10 that the later order number setters
        /// reject.
        /// </summary>
        public Int64 ChassisManufacturerOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.ChassisManufacturerOrderNumber;
            }

            set
            {
                // Assigning the number already stored does nothing, so no PropertyChanged is
                // raised and nothing is written.
                if (ScoringEngineGlobal.ChassisManufacturerOrderNumber != value)
                {
                    ScoringEngineGlobal.ChassisManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ChassisManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Has no availability gate, so the getter returns the stored
        /// ScoringEngineGlobal.CountryFlagVisible as it is.
        /// </summary>
        public Boolean CountryFlagVisible
        {
            get
            {
                return ScoringEngineGlobal.CountryFlagVisible;
            }

            set
            {
                if (ScoringEngineGlobal.CountryFlagVisible != value)
                {
                    ScoringEngineGlobal.CountryFlagVisible = value;
                    NotifyPropertyChanged("CountryFlagVisible");
                    
                    // One of the four visibility setters that also call
                    // RefreshRaceEntryLiveLeftDetailMargins. The other three are the manufacturer,
                    // chassis manufacturer and groupings setters; the timing columns further down
                    // do not.
                    RefreshRaceEntryLiveLeftDetailMargins();
                }
            }
        }

        /// <summary>
        /// Example of the missing floor: setting 5 here stores 5 and notifies, while the same 5
        /// assigned to DriverNameOrderNumber is ignored.
        /// </summary>
        public Int64 CountryFlagOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.CountryFlagOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.CountryFlagOrderNumber != value)
                {
                    ScoringEngineGlobal.CountryFlagOrderNumber = value;
                    NotifyPropertyChanged("CountryFlagOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility of the groupings column, stored in ScoringEngineGlobal without an
        /// availability check.
        /// </summary>
        public Boolean GroupingsVisible
        {
            get
            {
                return ScoringEngineGlobal.GroupingsVisible;
            }

            set
            {
                if (ScoringEngineGlobal.GroupingsVisible != value)
                {
                    ScoringEngineGlobal.GroupingsVisible = value;
                    NotifyPropertyChanged("GroupingsVisible");
                    
                    // Last visibility setter that refreshes the margins. Changing
                    // GroupingsOrderNumber, or any order number, never calls
                    // RefreshRaceEntryLiveLeftDetailMargins.
                    RefreshRaceEntryLiveLeftDetailMargins();
                }
            }
        }

        /// <summary>
        /// Like the three order numbers above, this one enforces no minimum, so it can hold values
        /// from 0 to 9.
        /// </summary>
        public Int64 GroupingsOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.GroupingsOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.GroupingsOrderNumber != value)
                {
                    ScoringEngineGlobal.GroupingsOrderNumber = value;
                    NotifyPropertyChanged("GroupingsOrderNumber");
                }
            }
        }

        /// <summary>
        /// From here on, visibility setters only store and notify, with no follow-up refresh call.
        /// </summary>
        public Boolean DriverNameVisible
        {
            get
            {
                return ScoringEngineGlobal.DriverNameVisible;
            }

            set
            {
                if (ScoringEngineGlobal.DriverNameVisible != value)
                {
                    ScoringEngineGlobal.DriverNameVisible = value;
                    NotifyPropertyChanged("DriverNameVisible");
                }
            }
        }

        /// <summary>
        /// Order number for the driver name column. This is the first setter to refuse values of 9
        /// or less.
        /// </summary>
        public Int64 DriverNameOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.DriverNameOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.DriverNameOrderNumber != value)
                {
                    // Values of 9 or less are dropped without storing or notifying. Example: with
                    // 12 stored, assigning 9 passes the inequality test, then 9 <= 9 returns early
                    // and 12 remains. Assigning 10 is stored and announced. Because the floor is
                    // checked after the equality test, assigning a stored value below 10 is a
                    // no-op by either path.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.DriverNameOrderNumber = value;
                    NotifyPropertyChanged("DriverNameOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the dial-in time column; no gate, no refresh.
        /// </summary>
        public Boolean DialInTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.DialInTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.DialInTimeVisible != value)
                {
                    ScoringEngineGlobal.DialInTimeVisible = value;
                    NotifyPropertyChanged("DialInTimeVisible");
                }
            }
        }

        public Int64 DialInTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.DialInTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.DialInTimeOrderNumber != value)
                {
                    // Same floor as DriverNameOrderNumber. The smallest value this setter will
                    // store is 10, and the only upper bound is Int64.MaxValue.
                    if (value <= 9)
                        return;
                    
                    ScoringEngineGlobal.DialInTimeOrderNumber = value;
                    NotifyPropertyChanged("DialInTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the reaction time column, passed straight through to
        /// ScoringEngineGlobal.
        /// </summary>
        public Boolean ReactionTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.ReactionTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.ReactionTimeVisible != value)
                {
                    ScoringEngineGlobal.ReactionTimeVisible = value;
                    NotifyPropertyChanged("ReactionTimeVisible");
                }
            }
        }

        public Int64 ReactionTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.ReactionTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.ReactionTimeOrderNumber != value)
                {
                    // Negative values also fall under the floor. Assigning -1 is ignored just like
                    // assigning 9.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.ReactionTimeOrderNumber = value;
                    NotifyPropertyChanged("ReactionTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the sixty-foot time column.
        /// </summary>
        public Boolean SixtyFootTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.SixtyFootTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.SixtyFootTimeVisible != value)
                {
                    ScoringEngineGlobal.SixtyFootTimeVisible = value;
                    NotifyPropertyChanged("SixtyFootTimeVisible");
                }
            }
        }

        public Int64 SixtyFootTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.SixtyFootTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.SixtyFootTimeOrderNumber != value)
                {
                    // The rejected path returns without a notification, so a binding that pushed a
                    // value below 10 receives no PropertyChanged carrying the retained number.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SixtyFootTimeOrderNumber = value;
                    NotifyPropertyChanged("SixtyFootTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the mid elapsed time column.
        /// </summary>
        public Boolean MidElapsedTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.MidElapsedTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.MidElapsedTimeVisible != value)
                {
                    ScoringEngineGlobal.MidElapsedTimeVisible = value;
                    NotifyPropertyChanged("MidElapsedTimeVisible");
                }
            }
        }

        public Int64 MidElapsedTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.MidElapsedTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.MidElapsedTimeOrderNumber != value)
                {
                    // Same rule as the other timing columns: values above 9 are stored, anything
                    // else leaves the stored number untouched.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.MidElapsedTimeOrderNumber = value;
                    NotifyPropertyChanged("MidElapsedTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the final elapsed time column.
        /// </summary>
        public Boolean FinalElapsedTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.FinalElapsedTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.FinalElapsedTimeVisible != value)
                {
                    ScoringEngineGlobal.FinalElapsedTimeVisible = value;
                    NotifyPropertyChanged("FinalElapsedTimeVisible");
                }
            }
        }

        public Int64 FinalElapsedTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.FinalElapsedTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.FinalElapsedTimeOrderNumber != value)
                {
                    // Example: with 20 stored, assigning 10 stores 10 and notifies, while
                    // assigning 0 returns at this check and leaves 20.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.FinalElapsedTimeOrderNumber = value;
                    NotifyPropertyChanged("FinalElapsedTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the hole shot time column.
        /// </summary>
        public Boolean HoleShotTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.HoleShotTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.HoleShotTimeVisible != value)
                {
                    ScoringEngineGlobal.HoleShotTimeVisible = value;
                    NotifyPropertyChanged("HoleShotTimeVisible");
                }
            }
        }

        public Int64 HoleShotTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.HoleShotTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.HoleShotTimeOrderNumber != value)
                {
                    // The floor applies only when setting. A value below 10 already held in
                    // ScoringEngineGlobal is still returned unchanged by the getter.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.HoleShotTimeOrderNumber = value;
                    NotifyPropertyChanged("HoleShotTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the laps column. Its buttons have a separate flag,
        /// LapsButtonsVisible, which changes independently.
        /// </summary>
        public Boolean LapsVisible
        {
            get
            {
                return ScoringEngineGlobal.LapsVisible;
            }

            set
            {
                if (ScoringEngineGlobal.LapsVisible != value)
                {
                    ScoringEngineGlobal.LapsVisible = value;
                    NotifyPropertyChanged("LapsVisible");
                }
            }
        }

        /// <summary>
        /// Second flag for the laps column with no order number of its own. It is stored and
        /// notified separately from LapsVisible, so one can be true while the other is false.
        /// </summary>
        public Boolean LapsButtonsVisible
        {
            get
            {
                return ScoringEngineGlobal.LapsButtonsVisible;
            }

            set
            {
                if (ScoringEngineGlobal.LapsButtonsVisible != value)
                {
                    ScoringEngineGlobal.LapsButtonsVisible = value;
                    NotifyPropertyChanged("LapsButtonsVisible");
                }
            }
        }

        public Int64 LapsOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.LapsOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.LapsOrderNumber != value)
                {
                    // Uses the same floor of 10 as the other timing columns; LapsButtonsVisible
                    // has no number to order.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.LapsOrderNumber = value;
                    NotifyPropertyChanged("LapsOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the adjustment laps column, paired with AdjustmentLapsButtonsVisible
        /// in the same way as the laps flags.
        /// </summary>
        public Boolean AdjustmentLapsVisible
        {
            get
            {
                return ScoringEngineGlobal.AdjustmentLapsVisible;
            }

            set
            {
                if (ScoringEngineGlobal.AdjustmentLapsVisible != value)
                {
                    ScoringEngineGlobal.AdjustmentLapsVisible = value;
                    NotifyPropertyChanged("AdjustmentLapsVisible");
                }
            }
        }

        /// <summary>
        /// Independent button flag for the adjustment laps column. It has no order number, and
        /// changing it raises only its own notification.
        /// </summary>
        public Boolean AdjustmentLapsButtonsVisible
        {
            get
            {
                return ScoringEngineGlobal.AdjustmentLapsButtonsVisible;
            }

            set
            {
                if (ScoringEngineGlobal.AdjustmentLapsButtonsVisible != value)
                {
                    ScoringEngineGlobal.AdjustmentLapsButtonsVisible = value;
                    NotifyPropertyChanged("AdjustmentLapsButtonsVisible");
                }
            }
        }

        public Int64 AdjustmentLapsOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.AdjustmentLapsOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.AdjustmentLapsOrderNumber != value)
                {
                    // Values of 9 or less are ignored here as well, without storing or notifying.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.AdjustmentLapsOrderNumber = value;
                    NotifyPropertyChanged("AdjustmentLapsOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the adjustment time column.
        /// </summary>
        public Boolean AdjustmentTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.AdjustmentTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.AdjustmentTimeVisible != value)
                {
                    ScoringEngineGlobal.AdjustmentTimeVisible = value;
                    NotifyPropertyChanged("AdjustmentTimeVisible");
                }
            }
        }

        public Int64 AdjustmentTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.AdjustmentTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.AdjustmentTimeOrderNumber != value)
                {
                    // Example: assigning Int64.MaxValue passes the floor and is stored, since no
                    // upper limit is checked.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.AdjustmentTimeOrderNumber = value;
                    NotifyPropertyChanged("AdjustmentTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the lap time column.
        /// </summary>
        public Boolean LapTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.LapTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.LapTimeVisible != value)
                {
                    ScoringEngineGlobal.LapTimeVisible = value;
                    NotifyPropertyChanged("LapTimeVisible");
                }
            }
        }

        public Int64 LapTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.LapTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.LapTimeOrderNumber != value)
                {
                    // The two early exits differ: the equality test leaves nothing to do, while
                    // this floor rejects a genuinely different value. Neither path raises a
                    // notification.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.LapTimeOrderNumber = value;
                    NotifyPropertyChanged("LapTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the speed column; it is independent of GPSSpeedVisible.
        /// </summary>
        public Boolean SpeedVisible
        {
            get
            {
                return ScoringEngineGlobal.SpeedVisible;
            }

            set
            {
                if (ScoringEngineGlobal.SpeedVisible != value)
                {
                    ScoringEngineGlobal.SpeedVisible = value;
                    NotifyPropertyChanged("SpeedVisible");
                }
            }
        }

        public Int64 SpeedOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.SpeedOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.SpeedOrderNumber != value)
                {
                    // Speed shares the floor of 10 with all timing columns.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.SpeedOrderNumber = value;
                    NotifyPropertyChanged("SpeedOrderNumber");
                }
            }
        }

        /// <summary>
        /// Gated by ScoringEngineGlobal.IsGPSAddOnAvailable rather than by PlanTypeHelper. With the
        /// add-on unavailable, the getter returns false whatever flag is stored.
        /// </summary>
        public Boolean GPSSpeedVisible
        {
            get
            {
                if (!ScoringEngineGlobal.IsGPSAddOnAvailable)
                    return false;

                return ScoringEngineGlobal.GPSSpeedVisible;
            }

            set
            {
                // The setter skips the add-on check. A true value can be stored while the add-on
                // is unavailable, and it is reported once IsGPSAddOnAvailable becomes true.
                if (ScoringEngineGlobal.GPSSpeedVisible != value)
                {
                    ScoringEngineGlobal.GPSSpeedVisible = value;
                    NotifyPropertyChanged("GPSSpeedVisible");
                }
            }
        }

        /// <summary>
        /// The GPS speed order number is not gated by the add-on: it reads and writes
        /// ScoringEngineGlobal regardless of IsGPSAddOnAvailable.
        /// </summary>
        public Int64 GPSSpeedOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.GPSSpeedOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.GPSSpeedOrderNumber != value)
                {
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.GPSSpeedOrderNumber = value;
                    NotifyPropertyChanged("GPSSpeedOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the race line column.
        /// </summary>
        public Boolean RaceLineVisible
        {
            get
            {
                return ScoringEngineGlobal.RaceLineVisible;
            }

            set
            {
                if (ScoringEngineGlobal.RaceLineVisible != value)
                {
                    ScoringEngineGlobal.RaceLineVisible = value;
                    NotifyPropertyChanged("RaceLineVisible");
                }
            }
        }

        public Int64 RaceLineOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.RaceLineOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.RaceLineOrderNumber != value)
                {
                    // Same floor of 10 as the columns above; lower values leave
                    // RaceLineOrderNumber as it was.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.RaceLineOrderNumber = value;
                    NotifyPropertyChanged("RaceLineOrderNumber");
                }
            }
        }

        /// <summary>
        /// Sector1 through Sector20 each have a visibility flag and an order number with identical
        /// rules. Each setter compares against the stored value and notifies with its exact
        /// property name, and each order number has a floor of 10.
        /// </summary>
        public Boolean Sector1Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector1Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector1Visible != value)
                {
                    // Each sector block names its sector twice, once in the ScoringEngineGlobal
                    // member and once in the notification string. Copying a block for another
                    // sector requires changing both, or the wrong value is written or the wrong
                    // property announced.
                    ScoringEngineGlobal.Sector1Visible = value;
                    NotifyPropertyChanged("Sector1Visible");
                }
            }
        }

        public Int64 Sector1OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector1OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector1OrderNumber != value)
                {
                    // Example: with 15 stored, assigning 7 returns here and 15 remains; assigning
                    // 16 stores 16 and raises Sector1OrderNumber.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector1OrderNumber = value;
                    NotifyPropertyChanged("Sector1OrderNumber");
                }
            }
        }

        public Boolean Sector2Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector2Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector2Visible != value)
                {
                    // Writes only Sector2's flag. Sector flags have no gate and do not influence
                    // one another.
                    ScoringEngineGlobal.Sector2Visible = value;
                    NotifyPropertyChanged("Sector2Visible");
                }
            }
        }

        public Int64 Sector2OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector2OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector2OrderNumber != value)
                {
                    // Values of 9 or less are ignored for Sector2, as for every sector.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector2OrderNumber = value;
                    NotifyPropertyChanged("Sector2OrderNumber");
                }
            }
        }

        public Boolean Sector3Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector3Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector3Visible != value)
                {
                    ScoringEngineGlobal.Sector3Visible = value;
                    NotifyPropertyChanged("Sector3Visible");
                }
            }
        }

        public Int64 Sector3OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector3OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector3OrderNumber != value)
                {
                    // The floor check sits inside the inequality test, so it is reached only when
                    // the value actually differs from the stored one.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector3OrderNumber = value;
                    NotifyPropertyChanged("Sector3OrderNumber");
                }
            }
        }

        public Boolean Sector4Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector4Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector4Visible != value)
                {
                    // Visibility flag for sector 4, stored in ScoringEngineGlobal without
                    // availability checks.
                    ScoringEngineGlobal.Sector4Visible = value;
                    NotifyPropertyChanged("Sector4Visible");
                }
            }
        }

        public Int64 Sector4OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector4OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector4OrderNumber != value)
                {
                    // Sector4 follows the same floor; 10 is the smallest value it accepts.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector4OrderNumber = value;
                    NotifyPropertyChanged("Sector4OrderNumber");
                }
            }
        }

        public Boolean Sector5Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector5Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector5Visible != value)
                {
                    ScoringEngineGlobal.Sector5Visible = value;
                    NotifyPropertyChanged("Sector5Visible");
                }
            }
        }

        public Int64 Sector5OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector5OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector5OrderNumber != value)
                {
                    // Rejected values for Sector5 raise no PropertyChanged, so a bound view is not
                    // told the number stayed the same.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector5OrderNumber = value;
                    NotifyPropertyChanged("Sector5OrderNumber");
                }
            }
        }

        public Boolean Sector6Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector6Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector6Visible != value)
                {
                    ScoringEngineGlobal.Sector6Visible = value;
                    NotifyPropertyChanged("Sector6Visible");
                }
            }
        }

        public Int64 Sector6OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector6OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector6OrderNumber != value)
                {
                    // Sector6 order number: anything from 10 up to Int64.MaxValue is stored.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector6OrderNumber = value;
                    NotifyPropertyChanged("Sector6OrderNumber");
                }
            }
        }

        public Boolean Sector7Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector7Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector7Visible != value)
                {
                    ScoringEngineGlobal.Sector7Visible = value;
                    NotifyPropertyChanged("Sector7Visible");
                }
            }
        }

        public Int64 Sector7OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector7OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector7OrderNumber != value)
                {
                    // The comparison and the floor use Int64 arithmetic, so large values cause no
                    // overflow.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector7OrderNumber = value;
                    NotifyPropertyChanged("Sector7OrderNumber");
                }
            }
        }

        public Boolean Sector8Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector8Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector8Visible != value)
                {
                    ScoringEngineGlobal.Sector8Visible = value;
                    NotifyPropertyChanged("Sector8Visible");
                }
            }
        }

        public Int64 Sector8OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector8OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector8OrderNumber != value)
                {
                    // Sector8 order numbers below 10 are dropped without a write.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector8OrderNumber = value;
                    NotifyPropertyChanged("Sector8OrderNumber");
                }
            }
        }

        public Boolean Sector9Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector9Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector9Visible != value)
                {
                    ScoringEngineGlobal.Sector9Visible = value;
                    NotifyPropertyChanged("Sector9Visible");
                }
            }
        }

        public Int64 Sector9OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector9OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector9OrderNumber != value)
                {
                    // Sector9 applies the identical floor. A value of 9 is the largest one
                    // refused.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector9OrderNumber = value;
                    NotifyPropertyChanged("Sector9OrderNumber");
                }
            }
        }

        public Boolean Sector10Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector10Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector10Visible != value)
                {
                    ScoringEngineGlobal.Sector10Visible = value;
                    NotifyPropertyChanged("Sector10Visible");
                }
            }
        }

        public Int64 Sector10OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector10OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector10OrderNumber != value)
                {
                    // Example: with 30 stored in Sector10OrderNumber, assigning 30 does nothing at
                    // the equality test and assigning 3 does nothing at this check.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector10OrderNumber = value;
                    NotifyPropertyChanged("Sector10OrderNumber");
                }
            }
        }

        public Boolean Sector11Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector11Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector11Visible != value)
                {
                    ScoringEngineGlobal.Sector11Visible = value;
                    NotifyPropertyChanged("Sector11Visible");
                }
            }
        }

        public Int64 Sector11OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector11OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector11OrderNumber != value)
                {
                    // Same floor of 10 for Sector11.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector11OrderNumber = value;
                    NotifyPropertyChanged("Sector11OrderNumber");
                }
            }
        }

        public Boolean Sector12Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector12Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector12Visible != value)
                {
                    ScoringEngineGlobal.Sector12Visible = value;
                    NotifyPropertyChanged("Sector12Visible");
                }
            }
        }

        public Int64 Sector12OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector12OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector12OrderNumber != value)
                {
                    // Sector12 order numbers under 10 are ignored.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector12OrderNumber = value;
                    NotifyPropertyChanged("Sector12OrderNumber");
                }
            }
        }

        public Boolean Sector13Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector13Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector13Visible != value)
                {
                    ScoringEngineGlobal.Sector13Visible = value;
                    NotifyPropertyChanged("Sector13Visible");
                }
            }
        }

        public Int64 Sector13OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector13OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector13OrderNumber != value)
                {
                    // Sector13 follows the same rule; only values above 9 reach
                    // ScoringEngineGlobal.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector13OrderNumber = value;
                    NotifyPropertyChanged("Sector13OrderNumber");
                }
            }
        }

        public Boolean Sector14Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector14Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector14Visible != value)
                {
                    ScoringEngineGlobal.Sector14Visible = value;
                    NotifyPropertyChanged("Sector14Visible");
                }
            }
        }

        public Int64 Sector14OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector14OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector14OrderNumber != value)
                {
                    // Sector14 applies the identical check before writing.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector14OrderNumber = value;
                    NotifyPropertyChanged("Sector14OrderNumber");
                }
            }
        }

        public Boolean Sector15Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector15Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector15Visible != value)
                {
                    ScoringEngineGlobal.Sector15Visible = value;
                    NotifyPropertyChanged("Sector15Visible");
                }
            }
        }

        public Int64 Sector15OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector15OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector15OrderNumber != value)
                {
                    // Sector15 rejects values of 9 or less without notifying.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector15OrderNumber = value;
                    NotifyPropertyChanged("Sector15OrderNumber");
                }
            }
        }

        public Boolean Sector16Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector16Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector16Visible != value)
                {
                    ScoringEngineGlobal.Sector16Visible = value;
                    NotifyPropertyChanged("Sector16Visible");
                }
            }
        }

        public Int64 Sector16OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector16OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector16OrderNumber != value)
                {
                    // Sector16 follows the same floor as the other sectors.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector16OrderNumber = value;
                    NotifyPropertyChanged("Sector16OrderNumber");
                }
            }
        }

        public Boolean Sector17Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector17Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector17Visible != value)
                {
                    ScoringEngineGlobal.Sector17Visible = value;
                    NotifyPropertyChanged("Sector17Visible");
                }
            }
        }

        public Int64 Sector17OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector17OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector17OrderNumber != value)
                {
                    // Sector17 order numbers below 10 are dropped.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector17OrderNumber = value;
                    NotifyPropertyChanged("Sector17OrderNumber");
                }
            }
        }

        public Boolean Sector18Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector18Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector18Visible != value)
                {
                    ScoringEngineGlobal.Sector18Visible = value;
                    NotifyPropertyChanged("Sector18Visible");
                }
            }
        }

        public Int64 Sector18OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector18OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector18OrderNumber != value)
                {
                    // Sector18 applies the floor before the write and the notification.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector18OrderNumber = value;
                    NotifyPropertyChanged("Sector18OrderNumber");
                }
            }
        }

        public Boolean Sector19Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector19Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector19Visible != value)
                {
                    ScoringEngineGlobal.Sector19Visible = value;
                    NotifyPropertyChanged("Sector19Visible");
                }
            }
        }

        public Int64 Sector19OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector19OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector19OrderNumber != value)
                {
                    // Sector19 uses the same check; 10 is the minimum it accepts.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector19OrderNumber = value;
                    NotifyPropertyChanged("Sector19OrderNumber");
                }
            }
        }

        public Boolean Sector20Visible
        {
            get
            {
                return ScoringEngineGlobal.Sector20Visible;
            }

            set
            {
                if (ScoringEngineGlobal.Sector20Visible != value)
                {
                    ScoringEngineGlobal.Sector20Visible = value;
                    NotifyPropertyChanged("Sector20Visible");
                }
            }
        }

        public Int64 Sector20OrderNumber
        {
            get
            {
                return ScoringEngineGlobal.Sector20OrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.Sector20OrderNumber != value)
                {
                    // Sector20 is the last sector. It keeps the same floor as Sector1.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.Sector20OrderNumber = value;
                    NotifyPropertyChanged("Sector20OrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the joker lane column, passed through to ScoringEngineGlobal with no
        /// gate.
        /// </summary>
        public Boolean JokerLaneVisible
        {
            get
            {
                return ScoringEngineGlobal.JokerLaneVisible;
            }

            set
            {
                if (ScoringEngineGlobal.JokerLaneVisible != value)
                {
                    ScoringEngineGlobal.JokerLaneVisible = value;
                    NotifyPropertyChanged("JokerLaneVisible");
                }
            }
        }

        public Int64 JokerLaneOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.JokerLaneOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.JokerLaneOrderNumber != value)
                {
                    // The joker lane order number uses the same floor of 10 as the timing and
                    // sector columns.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.JokerLaneOrderNumber = value;
                    NotifyPropertyChanged("JokerLaneOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the pit time column.
        /// </summary>
        public Boolean PitTimeVisible
        {
            get
            {
                return ScoringEngineGlobal.PitTimeVisible;
            }

            set
            {
                if (ScoringEngineGlobal.PitTimeVisible != value)
                {
                    ScoringEngineGlobal.PitTimeVisible = value;
                    NotifyPropertyChanged("PitTimeVisible");
                }
            }
        }

        public Int64 PitTimeOrderNumber
        {
            get
            {
                return ScoringEngineGlobal.PitTimeOrderNumber;
            }

            set
            {
                if (ScoringEngineGlobal.PitTimeOrderNumber != value)
                {
                    // The pit time order number ignores values of 9 or less, like every order
                    // number from the driver name column onward.
                    if (value <= 9)
                        return;

                    ScoringEngineGlobal.PitTimeOrderNumber = value;
                    NotifyPropertyChanged("PitTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Visibility flag for the pit last column. No PitLastOrderNumber is defined next to it, so
        /// this column has only a visibility setting here.
        /// </summary>
        public Boolean PitLastVisible
        {
            get
            {
                return ScoringEngineGlobal.PitLastVisible;
            }

            set
            {
                // A plain store-and-notify setter: no gate, no floor and no refresh call.
                if (ScoringEngineGlobal.PitLastVisible != value)
                {
                    ScoringEngineGlobal.PitLastVisible = value;
                    NotifyPropertyChanged("PitLastVisible");
                }
            }
        }
    }
}
