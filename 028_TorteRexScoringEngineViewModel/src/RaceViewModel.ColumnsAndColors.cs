/*
 * Exposes the race view's column, details, color and chase-grouping settings as bindable
 * properties of RaceViewModel. Most getters read straight from ScoringEngineGlobal, and most
 * setters write back there and then call NotifyPropertyChanged with the property's own name, but
 * only when the value really changed, so a bound view refreshes once per real change. The column
 * order setters also drop any value of 9 or less without storing it or notifying. Two availability
 * properties combine a field of this class with a global visibility switch. Turning on
 * personal-best details makes each live entry view model refresh its personal best.
 */
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, Interfaces.IScoringEngineViewModel, Interfaces.IScoringEnginePersistentViewModel, IDataErrorInfo
    {

        /// <summary>
        /// Live entry view models walked when personal-best details are switched on. It must be
        /// assigned before DetailsPersonalBestVisible is set to true, or the foreach over it throws
        /// NullReferenceException.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RaceEntryLiveViewModel> _raceEntryLiveViewModels;
        /// <summary>
        /// Local half of LiveEQPAvailable. On its own it never makes that property true, because
        /// the getter also requires LiveEQPVisible.
        /// </summary>
        private bool _liveEQPAvailable;

        /// <summary>
        /// Local half of StartEQPAvailable, combined with StartEQPVisible in that getter the same
        /// way.
        /// </summary>
        private bool _startEQPAvailable;

        /// <summary>
        /// Kept in this instance, not in ScoringEngineGlobal like the settings below, so it starts
        /// false for each new RaceViewModel.
        /// </summary>
        private bool _isColorsFlyoutVisible = false;

        /// <summary>
        /// Order number for the segment 20 column. Like every OrderNumber property here, it is a
        /// long read from and written to ScoringEngineGlobal, and the setter keeps only values
        /// above 9.
        /// </summary>
        public long Segment20OrderNumber
        {
            get => ScoringEngineGlobal.Segment20OrderNumber;
            set
            {
                // The equality check comes first, so writing the current value raises no
                // PropertyChanged and bound views are not refreshed for nothing.
                if (ScoringEngineGlobal.Segment20OrderNumber != value)
                {
                    // Values of 9 or less are dropped silently. Setting 5 keeps the old number and
                    // raises nothing, so a two-way bound editor gets no event telling it to
                    // re-read; setting 10 is stored and announced.
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Segment20OrderNumber = value;
                        // Raised after the store, so listeners that read the getter in their
                        // handler already see the new global value.
                        NotifyPropertyChanged(nameof(Segment20OrderNumber));
                    }
                }
            }
        }

        /// <summary>
        /// Visibility flag for the joker lane column. The boolean Visible setters store and notify
        /// whenever the value changes, with no range or dependency checks.
        /// </summary>
        public bool JokerLaneVisible
        {
            get => ScoringEngineGlobal.JokerLaneVisible;
            set
            {
                if (ScoringEngineGlobal.JokerLaneVisible != value)
                { ScoringEngineGlobal.JokerLaneVisible = value; NotifyPropertyChanged(nameof(JokerLaneVisible)); }
            }
        }
        /// <summary>
        /// Same guard as Segment20OrderNumber. Example: with the stored value at 15, setting 12
        /// replaces it and notifies; setting 9, 0 or -3 leaves 15 in place and raises nothing.
        /// </summary>
        public long JokerLaneOrderNumber
        {
            get => ScoringEngineGlobal.JokerLaneOrderNumber;
            set
            {
                if (ScoringEngineGlobal.JokerLaneOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.JokerLaneOrderNumber = value;
                        NotifyPropertyChanged(nameof(JokerLaneOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Pit time column visibility. The value lives only in ScoringEngineGlobal, so any code
        /// reading that global member sees the change without going through this view model.
        /// </summary>
        public bool PitTimeVisible
        {
            get => ScoringEngineGlobal.PitTimeVisible;
            set
            {
                if (ScoringEngineGlobal.PitTimeVisible != value)
                { ScoringEngineGlobal.PitTimeVisible = value; NotifyPropertyChanged(nameof(PitTimeVisible)); }
            }
        }
        /// <summary>
        /// Pit time column position. Because the comparison with 9 is strict, 10 is the smallest
        /// order number any of these setters will keep.
        /// </summary>
        public long PitTimeOrderNumber
        {
            get => ScoringEngineGlobal.PitTimeOrderNumber;
            set
            {
                // Both conditions must hold before anything is stored: the value must differ from
                // the stored one and must exceed 9.
                if (ScoringEngineGlobal.PitTimeOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.PitTimeOrderNumber = value;
                        NotifyPropertyChanged(nameof(PitTimeOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the last pit column; it changes nothing else when toggled.
        /// </summary>
        public bool PitLastVisible
        {
            get => ScoringEngineGlobal.PitLastVisible;
            set
            {
                if (ScoringEngineGlobal.PitLastVisible != value)
                { ScoringEngineGlobal.PitLastVisible = value; NotifyPropertyChanged(nameof(PitLastVisible)); }
            }
        }
        /// <summary>
        /// Position of the last pit column. No check stops two columns from getting the same order
        /// number; each setter looks only at its own value.
        /// </summary>
        public long PitLastOrderNumber
        {
            get => ScoringEngineGlobal.PitLastOrderNumber;
            set
            {
                if (ScoringEngineGlobal.PitLastOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.PitLastOrderNumber = value;
                        NotifyPropertyChanged(nameof(PitLastOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Pace column visibility, a plain pass-through to ScoringEngineGlobal with change
        /// notification.
        /// </summary>
        public bool PaceVisible
        {
            get => ScoringEngineGlobal.PaceVisible;
            set
            {
                if (ScoringEngineGlobal.PaceVisible != value)
                { ScoringEngineGlobal.PaceVisible = value; NotifyPropertyChanged(nameof(PaceVisible)); }
            }
        }
        /// <summary>
        /// Pace column position. A rejected value leaves the getter returning the previous number,
        /// so the getter is the place to read the effective order.
        /// </summary>
        public long PaceOrderNumber
        {
            get => ScoringEngineGlobal.PaceOrderNumber;
            set
            {
                if (ScoringEngineGlobal.PaceOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.PaceOrderNumber = value;
                        NotifyPropertyChanged(nameof(PaceOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Gap-to-leader column visibility.
        /// </summary>
        public bool BehindLeadVisible
        {
            get => ScoringEngineGlobal.BehindLeadVisible;
            set
            {
                if (ScoringEngineGlobal.BehindLeadVisible != value)
                { ScoringEngineGlobal.BehindLeadVisible = value; NotifyPropertyChanged(nameof(BehindLeadVisible)); }
            }
        }
        /// <summary>
        /// Gap-to-leader column position. It is guarded the same way as the others, so 11 is stored
        /// while 7 is ignored.
        /// </summary>
        public long BehindLeadOrderNumber
        {
            get => ScoringEngineGlobal.BehindLeadOrderNumber;
            set
            {
                if (ScoringEngineGlobal.BehindLeadOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.BehindLeadOrderNumber = value;
                        NotifyPropertyChanged(nameof(BehindLeadOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Gap-to-next column visibility.
        /// </summary>
        public bool BehindNextVisible
        {
            get => ScoringEngineGlobal.BehindNextVisible;
            set
            {
                if (ScoringEngineGlobal.BehindNextVisible != value)
                { ScoringEngineGlobal.BehindNextVisible = value; NotifyPropertyChanged(nameof(BehindNextVisible)); }
            }
        }
        /// <summary>
        /// Gap-to-next column position. Only this property's name is announced; other order
        /// properties are not re-raised when this one changes.
        /// </summary>
        public long BehindNextOrderNumber
        {
            get => ScoringEngineGlobal.BehindNextOrderNumber;
            set
            {
                if (ScoringEngineGlobal.BehindNextOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.BehindNextOrderNumber = value;
                        NotifyPropertyChanged(nameof(BehindNextOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Time column visibility.
        /// </summary>
        public bool TimeVisible
        {
            get => ScoringEngineGlobal.TimeVisible;
            set
            {
                if (ScoringEngineGlobal.TimeVisible != value)
                { ScoringEngineGlobal.TimeVisible = value; NotifyPropertyChanged(nameof(TimeVisible)); }
            }
        }
        /// <summary>
        /// Time column position. The value is a long, so numbers far above 9 are accepted as long
        /// as they differ from the stored one.
        /// </summary>
        public long TimeOrderNumber
        {
            get => ScoringEngineGlobal.TimeOrderNumber;
            set
            {
                if (ScoringEngineGlobal.TimeOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.TimeOrderNumber = value;
                        NotifyPropertyChanged(nameof(TimeOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the ClockUp column.
        /// </summary>
        public bool ClockUpVisible
        {
            get => ScoringEngineGlobal.ClockUpVisible;
            set
            {
                if (ScoringEngineGlobal.ClockUpVisible != value)
                { ScoringEngineGlobal.ClockUpVisible = value; NotifyPropertyChanged(nameof(ClockUpVisible)); }
            }
        }
        /// <summary>
        /// Position of the ClockUp column, held to values of 10 or more.
        /// </summary>
        public long ClockUpOrderNumber
        {
            get => ScoringEngineGlobal.ClockUpOrderNumber;
            set
            {
                if (ScoringEngineGlobal.ClockUpOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.ClockUpOrderNumber = value;
                        NotifyPropertyChanged(nameof(ClockUpOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the ClockDown column, independent of ClockUpVisible; each flag is stored
        /// and notified on its own.
        /// </summary>
        public bool ClockDownVisible
        {
            get => ScoringEngineGlobal.ClockDownVisible;
            set
            {
                if (ScoringEngineGlobal.ClockDownVisible != value)
                { ScoringEngineGlobal.ClockDownVisible = value; NotifyPropertyChanged(nameof(ClockDownVisible)); }
            }
        }
        /// <summary>
        /// Position of the ClockDown column. Setting it equal to ClockUpOrderNumber is allowed,
        /// because no cross-property comparison is made.
        /// </summary>
        public long ClockDownOrderNumber
        {
            get => ScoringEngineGlobal.ClockDownOrderNumber;
            set
            {
                if (ScoringEngineGlobal.ClockDownOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.ClockDownOrderNumber = value;
                        NotifyPropertyChanged(nameof(ClockDownOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Average column visibility.
        /// </summary>
        public bool AverageVisible
        {
            get => ScoringEngineGlobal.AverageVisible;
            set
            {
                if (ScoringEngineGlobal.AverageVisible != value)
                { ScoringEngineGlobal.AverageVisible = value; NotifyPropertyChanged(nameof(AverageVisible)); }
            }
        }
        /// <summary>
        /// Average column position. Example: the stored value is 20 and the new value is 20, so the
        /// first check fails and nothing is raised.
        /// </summary>
        public long AverageOrderNumber
        {
            get => ScoringEngineGlobal.AverageOrderNumber;
            set
            {
                if (ScoringEngineGlobal.AverageOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.AverageOrderNumber = value;
                        NotifyPropertyChanged(nameof(AverageOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Fast column visibility.
        /// </summary>
        public bool FastVisible
        {
            get => ScoringEngineGlobal.FastVisible;
            set
            {
                if (ScoringEngineGlobal.FastVisible != value)
                { ScoringEngineGlobal.FastVisible = value; NotifyPropertyChanged(nameof(FastVisible)); }
            }
        }
        /// <summary>
        /// Fast column position, with the same above-9 rule.
        /// </summary>
        public long FastOrderNumber
        {
            get => ScoringEngineGlobal.FastOrderNumber;
            set
            {
                if (ScoringEngineGlobal.FastOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.FastOrderNumber = value;
                        NotifyPropertyChanged(nameof(FastOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the Top2Consecutive column.
        /// </summary>
        public bool Top2ConsecutiveVisible
        {
            get => ScoringEngineGlobal.Top2ConsecutiveVisible;
            set
            {
                if (ScoringEngineGlobal.Top2ConsecutiveVisible != value)
                { ScoringEngineGlobal.Top2ConsecutiveVisible = value; NotifyPropertyChanged(nameof(Top2ConsecutiveVisible)); }
            }
        }
        /// <summary>
        /// Position of the Top2Consecutive column.
        /// </summary>
        public long Top2ConsecutiveOrderNumber
        {
            get => ScoringEngineGlobal.Top2ConsecutiveOrderNumber;
            set
            {
                if (ScoringEngineGlobal.Top2ConsecutiveOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Top2ConsecutiveOrderNumber = value;
                        NotifyPropertyChanged(nameof(Top2ConsecutiveOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the Top3Consecutive column, stored separately from the Top2Consecutive
        /// flag.
        /// </summary>
        public bool Top3ConsecutiveVisible
        {
            get => ScoringEngineGlobal.Top3ConsecutiveVisible;
            set
            {
                if (ScoringEngineGlobal.Top3ConsecutiveVisible != value)
                { ScoringEngineGlobal.Top3ConsecutiveVisible = value; NotifyPropertyChanged(nameof(Top3ConsecutiveVisible)); }
            }
        }
        /// <summary>
        /// Position of the Top3Consecutive column.
        /// </summary>
        public long Top3ConsecutiveOrderNumber
        {
            get => ScoringEngineGlobal.Top3ConsecutiveOrderNumber;
            set
            {
                if (ScoringEngineGlobal.Top3ConsecutiveOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Top3ConsecutiveOrderNumber = value;
                        NotifyPropertyChanged(nameof(Top3ConsecutiveOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Read-only combination of two switches. It returns true only when the local flag and
        /// LiveEQPVisible are both true. Example: flag true and LiveEQPVisible false gives false,
        /// so a control bound here stays off until the column is shown.
        /// </summary>
        public bool LiveEQPAvailable
        {
            get
            {
                if (_liveEQPAvailable && LiveEQPVisible)
                {
                    return true;
                }

                return false;
            }
            // Writes only the local flag. Reading the property right after setting it to true can
            // still return false if LiveEQPVisible is off.
            set
            {
                if (_liveEQPAvailable != value)
                {
                    _liveEQPAvailable = value; 
                    // Raised when the flag changes, even if the combined result the getter returns
                    // stays the same.
                    NotifyPropertyChanged(nameof(LiveEQPAvailable)); 
                }
            }
        }

        /// <summary>
        /// Global visibility switch for the live EQP column, and the second input of
        /// LiveEQPAvailable.
        /// </summary>
        public bool LiveEQPVisible
        {
            get => ScoringEngineGlobal.LiveEQPVisible;
            set
            {
                if (ScoringEngineGlobal.LiveEQPVisible != value)
                { 
                    ScoringEngineGlobal.LiveEQPVisible = value; 
                    NotifyPropertyChanged(nameof(LiveEQPVisible)); 
                    // LiveEQPAvailable's getter reads this value, so it is announced too. Without
                    // this event, a view bound to LiveEQPAvailable would keep a stale result after
                    // the column is toggled.
                    NotifyPropertyChanged(nameof(LiveEQPAvailable)); 
                }
            }
        }
        /// <summary>
        /// Position of the live EQP column, guarded like the other order numbers.
        /// </summary>
        public long LiveEQPOrderNumber
        {
            get => ScoringEngineGlobal.LiveEQPOrderNumber;
            set
            {
                if (ScoringEngineGlobal.LiveEQPOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.LiveEQPOrderNumber = value;
                        NotifyPropertyChanged(nameof(LiveEQPOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Same two-switch rule as LiveEQPAvailable: true only when _startEQPAvailable and
        /// StartEQPVisible are both true.
        /// </summary>
        public bool StartEQPAvailable
        {
            get
            {
                if (_startEQPAvailable && StartEQPVisible)
                {
                    return true;
                }

                return false;
            }
            // Stores only the local flag; StartEQPVisible still decides whether the getter can
            // return true.
            set
            {
                if (_startEQPAvailable != value)
                {
                    _startEQPAvailable = value; 
                    NotifyPropertyChanged(nameof(StartEQPAvailable)); 
                }
            }
        }
          
        /// <summary>
        /// Global visibility switch for the start EQP column, and the second input of
        /// StartEQPAvailable.
        /// </summary>
        public bool StartEQPVisible
        {
            get => ScoringEngineGlobal.StartEQPVisible;
            set
            {
                if (ScoringEngineGlobal.StartEQPVisible != value)
                {
                    ScoringEngineGlobal.StartEQPVisible = value; 
                    NotifyPropertyChanged(nameof(StartEQPVisible)); 
                    // Re-announces StartEQPAvailable because its computed value may have flipped
                    // with this change.
                    NotifyPropertyChanged(nameof(StartEQPAvailable)); 
                }
            }
        }
        /// <summary>
        /// Position of the start EQP column; values of 9 or less are ignored.
        /// </summary>
        public long StartEQPOrderNumber
        {
            get => ScoringEngineGlobal.StartEQPOrderNumber;
            set
            {
                if (ScoringEngineGlobal.StartEQPOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.StartEQPOrderNumber = value;
                        NotifyPropertyChanged(nameof(StartEQPOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Transponder info column visibility.
        /// </summary>
        public bool TransponderInfoVisible
        {
            get => ScoringEngineGlobal.TransponderInfoVisible;
            set
            {
                if (ScoringEngineGlobal.TransponderInfoVisible != value)
                { ScoringEngineGlobal.TransponderInfoVisible = value; NotifyPropertyChanged(nameof(TransponderInfoVisible)); }
            }
        }
        /// <summary>
        /// Transponder info column position.
        /// </summary>
        public long TransponderInfoOrderNumber
        {
            get => ScoringEngineGlobal.TransponderInfoOrderNumber;
            set
            {
                if (ScoringEngineGlobal.TransponderInfoOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.TransponderInfoOrderNumber = value;
                        NotifyPropertyChanged(nameof(TransponderInfoOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the Top5Average column.
        /// </summary>
        public bool Top5AverageVisible
        {
            get => ScoringEngineGlobal.Top5AverageVisible;
            set
            {
                if (ScoringEngineGlobal.Top5AverageVisible != value)
                { ScoringEngineGlobal.Top5AverageVisible = value; NotifyPropertyChanged(nameof(Top5AverageVisible)); }
            }
        }
        /// <summary>
        /// Position of the Top5Average column.
        /// </summary>
        public long Top5AverageOrderNumber
        {
            get => ScoringEngineGlobal.Top5AverageOrderNumber;
            set
            {
                if (ScoringEngineGlobal.Top5AverageOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Top5AverageOrderNumber = value;
                        NotifyPropertyChanged(nameof(Top5AverageOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the Top10Average column.
        /// </summary>
        public bool Top10AverageVisible
        {
            get => ScoringEngineGlobal.Top10AverageVisible;
            set
            {
                if (ScoringEngineGlobal.Top10AverageVisible != value)
                { ScoringEngineGlobal.Top10AverageVisible = value; NotifyPropertyChanged(nameof(Top10AverageVisible)); }
            }
        }
        /// <summary>
        /// Position of the Top10Average column; for example 14 is stored and announced, while 9 is
        /// dropped.
        /// </summary>
        public long Top10AverageOrderNumber
        {
            get => ScoringEngineGlobal.Top10AverageOrderNumber;
            set
            {
                if (ScoringEngineGlobal.Top10AverageOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Top10AverageOrderNumber = value;
                        NotifyPropertyChanged(nameof(Top10AverageOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the Top15Average column.
        /// </summary>
        public bool Top15AverageVisible
        {
            get => ScoringEngineGlobal.Top15AverageVisible;
            set
            {
                if (ScoringEngineGlobal.Top15AverageVisible != value)
                { ScoringEngineGlobal.Top15AverageVisible = value; NotifyPropertyChanged(nameof(Top15AverageVisible)); }
            }
        }
        /// <summary>
        /// Position of the Top15Average column.
        /// </summary>
        public long Top15AverageOrderNumber
        {
            get => ScoringEngineGlobal.Top15AverageOrderNumber;
            set
            {
                if (ScoringEngineGlobal.Top15AverageOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.Top15AverageOrderNumber = value;
                        NotifyPropertyChanged(nameof(Top15AverageOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility flag for the sector order number column. The name already ends in
        /// OrderNumber, so its position property below ends in OrderNumberOrderNumber.
        /// </summary>
        public bool SectorOrderNumberVisible
        {
            get => ScoringEngineGlobal.SectorOrderNumberVisible;
            set
            {
                if (ScoringEngineGlobal.SectorOrderNumberVisible != value)
                { ScoringEngineGlobal.SectorOrderNumberVisible = value; NotifyPropertyChanged(nameof(SectorOrderNumberVisible)); }
            }
        }
        /// <summary>
        /// Position of the sector order number column, distinct from the column's own content and
        /// guarded by the same above-9 rule.
        /// </summary>
        public long SectorOrderNumberOrderNumber
        {
            get => ScoringEngineGlobal.SectorOrderNumberOrderNumber;
            set
            {
                if (ScoringEngineGlobal.SectorOrderNumberOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.SectorOrderNumberOrderNumber = value;
                        NotifyPropertyChanged(nameof(SectorOrderNumberOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the SectorTimeSinceLastLap column.
        /// </summary>
        public bool SectorTimeSinceLastLapVisible
        {
            get => ScoringEngineGlobal.SectorTimeSinceLastLapVisible;
            set
            {
                if (ScoringEngineGlobal.SectorTimeSinceLastLapVisible != value)
                { ScoringEngineGlobal.SectorTimeSinceLastLapVisible = value; NotifyPropertyChanged(nameof(SectorTimeSinceLastLapVisible)); }
            }
        }
        /// <summary>
        /// Position of the SectorTimeSinceLastLap column.
        /// </summary>
        public long SectorTimeSinceLastLapOrderNumber
        {
            get => ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber;
            set
            {
                if (ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.SectorTimeSinceLastLapOrderNumber = value;
                        NotifyPropertyChanged(nameof(SectorTimeSinceLastLapOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the TimePlusSectorTimeSinceLastLap column, stored apart from the Time and
        /// SectorTimeSinceLastLap flags.
        /// </summary>
        public bool TimePlusSectorTimeSinceLastLapVisible
        {
            get => ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible;
            set
            {
                if (ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible != value)
                { ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapVisible = value; NotifyPropertyChanged(nameof(TimePlusSectorTimeSinceLastLapVisible)); }
            }
        }
        /// <summary>
        /// Position of the TimePlusSectorTimeSinceLastLap column.
        /// </summary>
        public long TimePlusSectorTimeSinceLastLapOrderNumber
        {
            get => ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber;
            set
            {
                if (ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.TimePlusSectorTimeSinceLastLapOrderNumber = value;
                        NotifyPropertyChanged(nameof(TimePlusSectorTimeSinceLastLapOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility flag for the split order number column, paired with the
        /// SplitOrderNumberOrderNumber position below.
        /// </summary>
        public bool SplitOrderNumberVisible
        {
            get => ScoringEngineGlobal.SplitOrderNumberVisible;
            set
            {
                if (ScoringEngineGlobal.SplitOrderNumberVisible != value)
                { ScoringEngineGlobal.SplitOrderNumberVisible = value; NotifyPropertyChanged(nameof(SplitOrderNumberVisible)); }
            }
        }
        /// <summary>
        /// Position of the split order number column.
        /// </summary>
        public long SplitOrderNumberOrderNumber
        {
            get => ScoringEngineGlobal.SplitOrderNumberOrderNumber;
            set
            {
                if (ScoringEngineGlobal.SplitOrderNumberOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.SplitOrderNumberOrderNumber = value;
                        NotifyPropertyChanged(nameof(SplitOrderNumberOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the SplitTimeSinceLastLap column.
        /// </summary>
        public bool SplitTimeSinceLastLapVisible
        {
            get => ScoringEngineGlobal.SplitTimeSinceLastLapVisible;
            set
            {
                if (ScoringEngineGlobal.SplitTimeSinceLastLapVisible != value)
                { ScoringEngineGlobal.SplitTimeSinceLastLapVisible = value; NotifyPropertyChanged(nameof(SplitTimeSinceLastLapVisible)); }
            }
        }
        /// <summary>
        /// Position of the SplitTimeSinceLastLap column.
        /// </summary>
        public long SplitTimeSinceLastLapOrderNumber
        {
            get => ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber;
            set
            {
                if (ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.SplitTimeSinceLastLapOrderNumber = value;
                        NotifyPropertyChanged(nameof(SplitTimeSinceLastLapOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the TimePlusSplitTimeSinceLastLap column.
        /// </summary>
        public bool TimePlusSplitTimeSinceLastLapVisible
        {
            get => ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible;
            set
            {
                if (ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible != value)
                { ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapVisible = value; NotifyPropertyChanged(nameof(TimePlusSplitTimeSinceLastLapVisible)); }
            }
        }
        /// <summary>
        /// Position of the TimePlusSplitTimeSinceLastLap column.
        /// </summary>
        public long TimePlusSplitTimeSinceLastLapOrderNumber
        {
            get => ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber;
            set
            {
                if (ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.TimePlusSplitTimeSinceLastLapOrderNumber = value;
                        NotifyPropertyChanged(nameof(TimePlusSplitTimeSinceLastLapOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Start position column visibility.
        /// </summary>
        public bool StartPositionVisible
        {
            get => ScoringEngineGlobal.StartPositionVisible;
            set
            {
                if (ScoringEngineGlobal.StartPositionVisible != value)
                { ScoringEngineGlobal.StartPositionVisible = value; NotifyPropertyChanged(nameof(StartPositionVisible)); }
            }
        }
        /// <summary>
        /// Start position column position; a value of 10 or more is needed for it to take effect.
        /// </summary>
        public long StartPositionOrderNumber
        {
            get => ScoringEngineGlobal.StartPositionOrderNumber;
            set
            {
                if (ScoringEngineGlobal.StartPositionOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.StartPositionOrderNumber = value;
                        NotifyPropertyChanged(nameof(StartPositionOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the estimated finish date-time column.
        /// </summary>
        public bool EstimatedFinishDateTimeVisible
        {
            get => ScoringEngineGlobal.EstimatedFinishDateTimeVisible;
            set
            {
                if (ScoringEngineGlobal.EstimatedFinishDateTimeVisible != value)
                { ScoringEngineGlobal.EstimatedFinishDateTimeVisible = value; NotifyPropertyChanged(nameof(EstimatedFinishDateTimeVisible)); }
            }
        }
        /// <summary>
        /// Position of the estimated finish date-time column.
        /// </summary>
        public long EstimatedFinishDateTimeOrderNumber
        {
            get => ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber;
            set
            {
                if (ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.EstimatedFinishDateTimeOrderNumber = value;
                        NotifyPropertyChanged(nameof(EstimatedFinishDateTimeOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the positions-changed column.
        /// </summary>
        public bool PositionsChangedVisible
        {
            get => ScoringEngineGlobal.PositionsChangedVisible;
            set
            {
                if (ScoringEngineGlobal.PositionsChangedVisible != value)
                { ScoringEngineGlobal.PositionsChangedVisible = value; NotifyPropertyChanged(nameof(PositionsChangedVisible)); }
            }
        }
        /// <summary>
        /// Position of the positions-changed column.
        /// </summary>
        public long PositionsChangedOrderNumber
        {
            get => ScoringEngineGlobal.PositionsChangedOrderNumber;
            set
            {
                if (ScoringEngineGlobal.PositionsChangedOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.PositionsChangedOrderNumber = value;
                        NotifyPropertyChanged(nameof(PositionsChangedOrderNumber));
                    }
                }
            }
        }
        /// <summary>
        /// Visibility of the charged yellows column.
        /// </summary>
        public bool ChargedYellowsVisible
        {
            get => ScoringEngineGlobal.ChargedYellowsVisible;
            set
            {
                if (ScoringEngineGlobal.ChargedYellowsVisible != value)
                { ScoringEngineGlobal.ChargedYellowsVisible = value; NotifyPropertyChanged(nameof(ChargedYellowsVisible)); }
            }
        }
        /// <summary>
        /// Position of the charged yellows column, the last order number in this set, with the same
        /// guard as all the others.
        /// </summary>
        public long ChargedYellowsOrderNumber
        {
            get => ScoringEngineGlobal.ChargedYellowsOrderNumber;
            set
            {
                if (ScoringEngineGlobal.ChargedYellowsOrderNumber != value)
                {
                    if (value > 9)
                    {
                        ScoringEngineGlobal.ChargedYellowsOrderNumber = value;
                        NotifyPropertyChanged(nameof(ChargedYellowsOrderNumber));
                    }
                }
            }
        }

        /// <summary>
        /// Detail-section flags have no order number, only visibility, and this one has no side
        /// effects beyond notification.
        /// </summary>
        public bool DetailsClassVisible
        {
            get => ScoringEngineGlobal.DetailsClassVisible;
            set
            {
                if (ScoringEngineGlobal.DetailsClassVisible != value)
                {
                    ScoringEngineGlobal.DetailsClassVisible = value; NotifyPropertyChanged(nameof(DetailsClassVisible));
                }
            }
        }
        /// <summary>
        /// Unlike the other flags, switching this on also pushes work to every live entry view
        /// model.
        /// </summary>
        public bool DetailsPersonalBestVisible
        {
            get => ScoringEngineGlobal.DetailsPersonalBestVisible;
            set
            {
                if (ScoringEngineGlobal.DetailsPersonalBestVisible != value)
                {
                    ScoringEngineGlobal.DetailsPersonalBestVisible = value;
                    NotifyPropertyChanged(nameof(DetailsPersonalBestVisible));
                    // Refreshes only when the flag becomes true; switching it off just hides the
                    // section and leaves the entries as they are.
                    if (ScoringEngineGlobal.DetailsPersonalBestVisible)
                    {
                        // ToArray, from System.Linq, takes a snapshot, so the loop still completes
                        // if the observable collection is changed while entries refresh.
                        foreach (var viewModel in _raceEntryLiveViewModels.ToArray())
                        {
                            // Runs after the store and the notification, so each entry sees
                            // DetailsPersonalBestVisible already true in ScoringEngineGlobal.
                            viewModel.RefreshPersonalBest();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Laps detail visibility, with a plain store and notify.
        /// </summary>
        public bool DetailsLapsVisible
        {
            get => ScoringEngineGlobal.DetailsLapsVisible;
            set
            {
                if (ScoringEngineGlobal.DetailsLapsVisible != value)
                {
                    ScoringEngineGlobal.DetailsLapsVisible = value; NotifyPropertyChanged(nameof(DetailsLapsVisible));
                }
            }
        }

        /// <summary>
        /// View-only state of the colors flyout. Only this view model's field is touched, and
        /// ScoringEngineGlobal is not involved.
        /// </summary>
        public bool IsColorsFlyoutVisible
        {
            get => _isColorsFlyoutVisible;
            set
            {
                if (_isColorsFlyoutVisible != value)
                {
                    _isColorsFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsColorsFlyoutVisible));
                }
            }
        }

        /// <summary>
        /// The color settings are strings compared by content with !=, so assigning an equal string
        /// raises nothing. Their format is not checked here; any string, including empty or null,
        /// is stored as given.
        /// </summary>
        public string ColorNotCheckedIn
        {
            get => ScoringEngineGlobal.ColorNotCheckedIn;
            set
            {
                if (ScoringEngineGlobal.ColorNotCheckedIn != value)
                { ScoringEngineGlobal.ColorNotCheckedIn = value; NotifyPropertyChanged(nameof(ColorNotCheckedIn)); }
            }
        }
        /// <summary>
        /// Color for the lap-crossed state.
        /// </summary>
        public string ColorLapCrossed
        {
            get => ScoringEngineGlobal.ColorLapCrossed;
            set
            {
                if (ScoringEngineGlobal.ColorLapCrossed != value)
                { ScoringEngineGlobal.ColorLapCrossed = value; NotifyPropertyChanged(nameof(ColorLapCrossed)); }
            }
        }
        /// <summary>
        /// Color for an invalid lap.
        /// </summary>
        public string ColorInvalidLap
        {
            get => ScoringEngineGlobal.ColorInvalidLap;
            set
            {
                if (ScoringEngineGlobal.ColorInvalidLap != value)
                { ScoringEngineGlobal.ColorInvalidLap = value; NotifyPropertyChanged(nameof(ColorInvalidLap)); }
            }
        }
        /// <summary>
        /// Color used when the last lap was the fastest.
        /// </summary>
        public string ColorLastLapFastest
        {
            get => ScoringEngineGlobal.ColorLastLapFastest;
            set
            {
                if (ScoringEngineGlobal.ColorLastLapFastest != value)
                { ScoringEngineGlobal.ColorLastLapFastest = value; NotifyPropertyChanged(nameof(ColorLastLapFastest)); }
            }
        }
        /// <summary>
        /// Color used when the last lap was bad.
        /// </summary>
        public string ColorLastLapBad
        {
            get => ScoringEngineGlobal.ColorLastLapBad;
            set
            {
                if (ScoringEngineGlobal.ColorLastLapBad != value)
                { ScoringEngineGlobal.ColorLastLapBad = value; NotifyPropertyChanged(nameof(ColorLastLapBad)); }
            }
        }
        /// <summary>
        /// Color for the fastest lap of the race.
        /// </summary>
        public string ColorFastestLapOfRace
        {
            get => ScoringEngineGlobal.ColorFastestLapOfRace;
            set
            {
                if (ScoringEngineGlobal.ColorFastestLapOfRace != value)
                { ScoringEngineGlobal.ColorFastestLapOfRace = value; NotifyPropertyChanged(nameof(ColorFastestLapOfRace)); }
            }
        }
        /// <summary>
        /// Color shown while a sector is active.
        /// </summary>
        public string ColorSectorActive
        {
            get => ScoringEngineGlobal.ColorSectorActive;
            set
            {
                if (ScoringEngineGlobal.ColorSectorActive != value)
                { ScoringEngineGlobal.ColorSectorActive = value; NotifyPropertyChanged(nameof(ColorSectorActive)); }
            }
        }
        /// <summary>
        /// Color shown while a segment is active.
        /// </summary>
        public string ColorSegmentActive
        {
            get => ScoringEngineGlobal.ColorSegmentActive;
            set
            {
                if (ScoringEngineGlobal.ColorSegmentActive != value)
                { ScoringEngineGlobal.ColorSegmentActive = value; NotifyPropertyChanged(nameof(ColorSegmentActive)); }
            }
        }

        /// <summary>
        /// Color shown while the joker lane is active.
        /// </summary>
        public string ColorJokerLaneActive
        {
            get => ScoringEngineGlobal.ColorJokerLaneActive;
            set
            {
                if (ScoringEngineGlobal.ColorJokerLaneActive != value)
                { ScoringEngineGlobal.ColorJokerLaneActive = value; NotifyPropertyChanged(nameof(ColorJokerLaneActive)); }
            }
        }

        /// <summary>
        /// Color shown while the pit lane is active.
        /// </summary>
        public string ColorPitLaneActive
        {
            get => ScoringEngineGlobal.ColorPitLaneActive;
            set
            {
                if (ScoringEngineGlobal.ColorPitLaneActive != value)
                { ScoringEngineGlobal.ColorPitLaneActive = value; NotifyPropertyChanged(nameof(ColorPitLaneActive)); }
            }
        }

        /// <summary>
        /// Color shown while the speed trap is active.
        /// </summary>
        public string ColorSpeedTrapActive
        {
            get => ScoringEngineGlobal.ColorSpeedTrapActive;
            set
            {
                if (ScoringEngineGlobal.ColorSpeedTrapActive != value)
                { ScoringEngineGlobal.ColorSpeedTrapActive = value; NotifyPropertyChanged(nameof(ColorSpeedTrapActive)); }
            }
        }

        /// <summary>
        /// Color for the final lap.
        /// </summary>
        public string ColorFinalLap
        {
            get => ScoringEngineGlobal.ColorFinalLap;
            set
            {
                if (ScoringEngineGlobal.ColorFinalLap != value)
                { ScoringEngineGlobal.ColorFinalLap = value; NotifyPropertyChanged(nameof(ColorFinalLap)); }
            }
        }
        /// <summary>
        /// Color for a lap crossed toward the finish.
        /// </summary>
        public string ColorLapCrossedForFinish
        {
            get => ScoringEngineGlobal.ColorLapCrossedForFinish;
            set
            {
                if (ScoringEngineGlobal.ColorLapCrossedForFinish != value)
                { ScoringEngineGlobal.ColorLapCrossedForFinish = value; NotifyPropertyChanged(nameof(ColorLapCrossedForFinish)); }
            }
        }
        /// <summary>
        /// Color for a completed race.
        /// </summary>
        public string ColorRaceComplete
        {
            get => ScoringEngineGlobal.ColorRaceComplete;
            set
            {
                if (ScoringEngineGlobal.ColorRaceComplete != value)
                { ScoringEngineGlobal.ColorRaceComplete = value; NotifyPropertyChanged(nameof(ColorRaceComplete)); }
            }
        }

        /// <summary>
        /// Chase grouping threshold in seconds. Unlike the order numbers it has no lower bound, so
        /// 0 or a negative value is stored and announced as long as it differs from the current
        /// one.
        /// </summary>
        public long ChaseGroupingsFirstSeconds
        {
            get => ScoringEngineGlobal.ChaseGroupingsFirstSeconds;
            set
            {
                if (ScoringEngineGlobal.ChaseGroupingsFirstSeconds != value)
                { ScoringEngineGlobal.ChaseGroupingsFirstSeconds = value; NotifyPropertyChanged(nameof(ChaseGroupingsFirstSeconds)); }
            }
        }
    }
}
