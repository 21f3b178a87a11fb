/*
 * Mirrors one LiveRaceEntry on the pit timing screen and times its stay in the pit lane with the
 * local clock. The constructor and UpdateRaceDriverInformation copy the entry's fields, and a
 * change in the entry's pit flag stamps an entry or exit time. Tick uses those stamps. While the
 * car is in the lane, Tick recomputes the elapsed time. Once the car is out, Tick waits
 * RaceVisionGlobal.DisplayTimeoutSeconds and then asks the PitTimingViewModel passed in to remove
 * this slot. The clock advances only when Tick is called.
 */
using System;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.RaceVision.ViewModel.Helpers;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// One car in the pit lane on the pit timing screen. The pit time runs while the car is in the
    /// lane; once it leaves, the slot stays for DisplayTimeoutSeconds and then asks its parent to
    /// remove it.
    /// </summary>
    public class PitTimingSlotViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// The owner passed to the constructor; it is used only to ask for this slot's removal.
        /// </summary>
        private PitTimingViewModel _pitTimingViewModel;
        private DateTime _pitLaneInDateTime;
        private DateTime _pitLaneOutDateTime;
        /// <summary>
        /// Set once removal has been requested, so later Ticks do not ask again. It is cleared when
        /// the car re-enters the lane.
        /// </summary>
        private bool _isRemoveRequested;

        #endregion

        #region Properties

        private long _raceEntryLID;
        public long RaceEntryLID
        {
            // Set only in the constructor, so it identifies this slot's entry for the slot's whole
            // life.
            get { return this._raceEntryLID; }
        }

        private long _raceClassLID;
        /// <summary>
        /// Replaced on every update but raises no notification, so bindings to it see only the
        /// first value they read.
        /// </summary>
        public long RaceClassLID
        {
            get { return this._raceClassLID; }
        }

        private string _number;
        public string Number
        {
            get { return this._number; }
            set
            {
                if (this._number != value)
                {
                    this._number = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        private long _manualNumber;
        public long ManualNumber
        {
            get { return this._manualNumber; }
            set
            {
                if (this._manualNumber != value)
                {
                    this._manualNumber = value;
                    NotifyPropertyChanged("ManualNumber");
                }
            }
        }

        private string _primaryColor;
        public string PrimaryColor
        {
            get { return this._primaryColor; }
            set
            {
                if (this._primaryColor != value)
                {
                    this._primaryColor = value;
                    NotifyPropertyChanged("PrimaryColor");
                }
            }
        }

        private string _secondaryColor;
        public string SecondaryColor
        {
            get { return this._secondaryColor; }
            set
            {
                if (this._secondaryColor != value)
                {
                    this._secondaryColor = value;
                    NotifyPropertyChanged("SecondaryColor");
                }
            }
        }

        private string _driverName;
        public string DriverName
        {
            get { return this._driverName; }
            set
            {
                if (this._driverName != value)
                {
                    this._driverName = value;
                    NotifyPropertyChanged("DriverName");
                }
            }
        }

        private string _raceClassName;
        public string RaceClassName
        {
            get { return this._raceClassName; }
            set
            {
                if (this._raceClassName != value)
                {
                    this._raceClassName = value;
                    NotifyPropertyChanged("RaceClassName");
                }
            }
        }

        private string _pitLaneLast;
        public string PitLaneLast
        {
            get { return this._pitLaneLast; }
            set
            {
                if (this._pitLaneLast != value)
                {
                    this._pitLaneLast = value;
                    NotifyPropertyChanged("PitLaneLast");
                }
            }
        }

        private bool _pitLaneIsActive;
        public bool PitLaneIsActive
        {
            get { return this._pitLaneIsActive; }
            set
            {
                if (this._pitLaneIsActive != value)
                {
                    this._pitLaneIsActive = value;
                    NotifyPropertyChanged("PitLaneIsActive");
                    // PitLaneBackgroundColor is computed from this flag, so it is re-announced
                    // along with it.
                    NotifyPropertyChanged("PitLaneBackgroundColor");
                }
            }
        }

        private TimeSpan _pitLaneTime;
        public TimeSpan PitLaneTime
        {
            get { return this._pitLaneTime; }
        }

        public string PitLaneTimeDisplay
        {
            // Built from the raw PitLaneTime through DisplayHelper.RoundDownTimeSpan and
            // ToStringSecondsDynamic(0, true). Tick announces both properties together.
            get { return DisplayHelper.RoundDownTimeSpan(this._pitLaneTime).ToStringSecondsDynamic(0, true); }
        }

        public string PitLaneBackgroundColor
        {
            get
            {
                if (this.PitLaneIsActive)
                {
                    // The colours are read from RaceVisionGlobal on each get, but this slot
                    // re-announces the property only when PitLaneIsActive changes.
                    return RaceVisionGlobal.ColorPitLaneActive;
                }

                return RaceVisionGlobal.ColorIdle;
            }
        }

        #endregion

        #region Methods

        public PitTimingSlotViewModel(PitTimingViewModel pitTimingViewModel, LiveRaceEntry liveRaceEntry) : base()
        {
            this._pitTimingViewModel = pitTimingViewModel;
            this._raceEntryLID = liveRaceEntry.RaceEntryLID;
            // PitLaneIsActive starts false, so for an entry already out of the lane the update
            // below sees no change and this stamp counts as the exit. Example: with a 30 second
            // timeout, the slot asks for removal on the first Tick at least 30 s after creation.
            this._pitLaneInDateTime = DateTime.Now;
            this._pitLaneOutDateTime = DateTime.Now;
            this._pitLaneTime = TimeSpan.Zero;
            this._isRemoveRequested = false;

            UpdateRaceDriverInformation(liveRaceEntry);
        }

        public void UpdateRaceDriverInformation(LiveRaceEntry liveRaceEntry)
        {
            this._raceClassLID = liveRaceEntry.RaceClassLID;
            Number = liveRaceEntry.Number;
            ManualNumber = liveRaceEntry.ManualNumber;
            PrimaryColor = liveRaceEntry.PrimaryColor;
            SecondaryColor = liveRaceEntry.SecondaryColor;
            DriverName = liveRaceEntry.DriverName;
            RaceClassName = liveRaceEntry.RaceClassName;
            PitLaneLast = liveRaceEntry.PitLaneLast;

            // Entering the lane restarts the pit clock; leaving it starts the display timeout.
            if (this.PitLaneIsActive != liveRaceEntry.PitLaneIsActive)
            {
                // Only a change of the flag acts here; repeated updates with the same state leave
                // both timestamps untouched.
                if (liveRaceEntry.PitLaneIsActive)
                {
                    this._pitLaneInDateTime = DateTime.Now;
                    // Reset so that a new stop starts at zero instead of showing the previous
                    // stop's time until the next Tick.
                    this._pitLaneTime = TimeSpan.Zero;
                    this._isRemoveRequested = false;
                }
                else
                {
                    this._pitLaneOutDateTime = DateTime.Now;
                }

                // Assigned after the timestamps, so handlers reacting to the change already see
                // the new times.
                PitLaneIsActive = liveRaceEntry.PitLaneIsActive;
            }
        }

        public void Tick()
        {
            if (this.PitLaneIsActive)
            {
                // Measured from the entry stamp on each call. Example: entering at 10:00:05 and
                // ticking at 10:00:47 gives 42 s. While the car is out of the lane this value is
                // not recomputed, so the last stop's time stays shown.
                this._pitLaneTime = DateTime.Now - this._pitLaneInDateTime;
                NotifyPropertyChanged("PitLaneTime");
                NotifyPropertyChanged("PitLaneTimeDisplay");
            }
            else if (!this._isRemoveRequested && (DateTime.Now - this._pitLaneOutDateTime).TotalSeconds >= RaceVisionGlobal.DisplayTimeoutSeconds)
            {
                // The flag is set before calling the parent, so the request is made once per exit
                // even if the slot stays in place. Example: an exit at 10:01:00 with a 30 s
                // timeout; a Tick at 10:01:29 does nothing, and one at 10:01:30 requests removal.
                this._isRemoveRequested = true;
                this._pitTimingViewModel.RemovePitTimingSlotViewModel(this);
            }
        }

        #endregion
    }
}
