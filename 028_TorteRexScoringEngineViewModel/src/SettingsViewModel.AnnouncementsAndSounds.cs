/*
 * Exposes the announcement and sound settings of the scoring engine as properties of
 * SettingsViewModel, each a pass-through to a same-named member of ScoringEngineGlobal. Every
 * getter reads the stored value directly, so the view model keeps no copy of its own and each read
 * returns whatever ScoringEngineGlobal holds at that moment. Every setter compares the incoming
 * value with the stored one and, only when they differ, writes it and then calls
 * NotifyPropertyChanged with the property's name as a string. Many settings come in groups, such
 * as an on/off flag with a count, type ID, starting value, text or sound file path, and no setter
 * here applies a range, null or consistency check to any of them.
 */
namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, Interfaces.IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Props

        #region Announcements Settings

        #region Properties

        /// <summary>
        /// Every property below follows this shape: there is no backing field in the view model,
        /// and the setter's inequality test means that assigning the value already held, for
        /// example true over true, neither writes to ScoringEngineGlobal nor raises a notification.
        /// </summary>
        public bool IsRaceStartCountdownAnnounceLessThanFiveSeconds
        {
            get
            {
                return ScoringEngineGlobal.IsRaceStartCountdownAnnounceLessThanFiveSeconds;
            }
            set
            {
                // Skipping unchanged values keeps repeated assignments of the same value from
                // producing redundant change notifications; only a real transition, such as false
                // to true, reaches the two lines below.
                if (ScoringEngineGlobal.IsRaceStartCountdownAnnounceLessThanFiveSeconds != value)
                {
                    // The write comes before the notification, so any handler that reacts to it
                    // and reads the property back through the getter already sees the new value.
                    ScoringEngineGlobal.IsRaceStartCountdownAnnounceLessThanFiveSeconds = value;
                    // The name is passed as plain text and the compiler does not check it against
                    // the property, so renaming the property without editing this string would
                    // send the notification under the old name.
                    NotifyPropertyChanged("IsRaceStartCountdownAnnounceLessThanFiveSeconds");
                }
            }
        }//IsRaceStartCountdownAnnounceLessThanFiveSeconds

        /// <summary>
        /// Boolean flag with the same compare, write, notify order; going from false to true stores
        /// true and then notifies under this exact property name.
        /// </summary>
        public bool IsRaceUnknownTransponderAnnouncedEachLap
        {
            get
            {
                return ScoringEngineGlobal.IsRaceUnknownTransponderAnnouncedEachLap;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceUnknownTransponderAnnouncedEachLap != value)
                {
                    ScoringEngineGlobal.IsRaceUnknownTransponderAnnouncedEachLap = value;
                    NotifyPropertyChanged("IsRaceUnknownTransponderAnnouncedEachLap");
                }
            }
        }//IsRaceUnknownTransponderAnnouncedEachLap

        /// <summary>
        /// First of three related driver settings together with RaceDriverAnnouncedEachLapTypeID
        /// and IsRaceDriverAnnouncedEachLapWhenLapInvalid; each is stored and notified on its own,
        /// so turning this flag off leaves the other two values unchanged in ScoringEngineGlobal.
        /// </summary>
        public bool IsRaceDriverAnnouncedEachLap
        {
            get
            {
                return ScoringEngineGlobal.IsRaceDriverAnnouncedEachLap;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedEachLap != value)
                {
                    ScoringEngineGlobal.IsRaceDriverAnnouncedEachLap = value;
                    NotifyPropertyChanged("IsRaceDriverAnnouncedEachLap");
                }
            }
        }//IsRaceDriverAnnouncedEachLap

        /// <summary>
        /// Held as a long; the setter accepts any value, including zero or negative numbers, and
        /// does not check that it matches a known type. Changing it from 1 to 2 stores 2 and
        /// notifies once; assigning 2 again does nothing.
        /// </summary>
        public long RaceDriverAnnouncedEachLapTypeID
        {
            get
            {
                return ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID;
            }
            set
            {
                if (ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID != value)
                {
                    ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID = value;
                    NotifyPropertyChanged("RaceDriverAnnouncedEachLapTypeID");
                }
            }
        }//RaceDriverAnnouncedEachLapTypeID

        /// <summary>
        /// Not tied to IsRaceDriverAnnouncedEachLap in this code: setting this flag to true does
        /// not also set the driver flag, and no notification is raised for any other property.
        /// </summary>
        public bool IsRaceDriverAnnouncedEachLapWhenLapInvalid
        {
            get
            {
                return ScoringEngineGlobal.IsRaceDriverAnnouncedEachLapWhenLapInvalid;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedEachLapWhenLapInvalid != value)
                {
                    ScoringEngineGlobal.IsRaceDriverAnnouncedEachLapWhenLapInvalid = value;
                    NotifyPropertyChanged("IsRaceDriverAnnouncedEachLapWhenLapInvalid");
                }
            }
        }//IsRaceDriverAnnouncedEachLapWhenLapInvalid

        /// <summary>
        /// Lap-time flag paired with RaceLapTimeAnnouncedEachLapTypeID below; the two are stored
        /// separately, so either may be changed while the other stays as it was.
        /// </summary>
        public bool IsRaceLapTimeAnnouncedEachLap
        {
            get
            {
                return ScoringEngineGlobal.IsRaceLapTimeAnnouncedEachLap;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceLapTimeAnnouncedEachLap != value)
                {
                    ScoringEngineGlobal.IsRaceLapTimeAnnouncedEachLap = value;
                    NotifyPropertyChanged("IsRaceLapTimeAnnouncedEachLap");
                }
            }
        }//IsRaceLapTimeAnnouncedEachLap

        /// <summary>
        /// Long type ID for the lap-time setting; as with the other type IDs, the value is stored
        /// exactly as given without validation, and an unchanged value produces no notification.
        /// </summary>
        public long RaceLapTimeAnnouncedEachLapTypeID
        {
            get
            {
                return ScoringEngineGlobal.RaceLapTimeAnnouncedEachLapTypeID;
            }
            set
            {
                if (ScoringEngineGlobal.RaceLapTimeAnnouncedEachLapTypeID != value)
                {
                    ScoringEngineGlobal.RaceLapTimeAnnouncedEachLapTypeID = value;
                    NotifyPropertyChanged("RaceLapTimeAnnouncedEachLapTypeID");
                }
            }
        }//RaceLapTimeAnnouncedEachLapTypeID

        /// <summary>
        /// Flag for the per-driver final-laps setting; its starting lap is kept in
        /// RaceDriverFinalLapsAnnouncedStartingLap and keeps its value while this flag is off.
        /// </summary>
        public bool IsRaceDriverFinalLapsAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceDriverFinalLapsAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceDriverFinalLapsAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceDriverFinalLapsAnnounced = value;
                    NotifyPropertyChanged("IsRaceDriverFinalLapsAnnounced");
                }
            }
        }//IsRaceDriverFinalLapsAnnounced

        /// <summary>
        /// No lower or upper bound is applied, so 0, a negative number or a lap beyond the length
        /// of any race is stored as given; for example, changing 3 to 5 stores 5 and notifies once.
        /// </summary>
        public long RaceDriverFinalLapsAnnouncedStartingLap
        {
            get
            {
                return ScoringEngineGlobal.RaceDriverFinalLapsAnnouncedStartingLap;
            }
            set
            {
                if (ScoringEngineGlobal.RaceDriverFinalLapsAnnouncedStartingLap != value)
                {
                    ScoringEngineGlobal.RaceDriverFinalLapsAnnouncedStartingLap = value;
                    NotifyPropertyChanged("RaceDriverFinalLapsAnnouncedStartingLap");
                }
            }
        }//RaceDriverFinalLapsAnnouncedStartingLap

        /// <summary>
        /// Flag stored and notified like the others; nothing here links it to the other per-lap
        /// flags, so each can be on or off independently.
        /// </summary>
        public bool IsRaceLapPositionAnnouncedEachLap
        {
            get
            {
                return ScoringEngineGlobal.IsRaceLapPositionAnnouncedEachLap;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceLapPositionAnnouncedEachLap != value)
                {
                    ScoringEngineGlobal.IsRaceLapPositionAnnouncedEachLap = value;
                    NotifyPropertyChanged("IsRaceLapPositionAnnouncedEachLap");
                }
            }
        }//IsRaceLapPositionAnnouncedEachLap

        /// <summary>
        /// Single boolean with no companion value in this file; turning it on or off touches only
        /// ScoringEngineGlobal.IsRaceAnnounceSpeedTrap.
        /// </summary>
        public bool IsRaceAnnounceSpeedTrap
        {
            get
            {
                return ScoringEngineGlobal.IsRaceAnnounceSpeedTrap;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceAnnounceSpeedTrap != value)
                {
                    ScoringEngineGlobal.IsRaceAnnounceSpeedTrap = value;
                    NotifyPropertyChanged("IsRaceAnnounceSpeedTrap");
                }
            }
        }//IsRaceAnnounceSpeedTrap

        /// <summary>
        /// Flag paired with RaceJokerLaneAnnouncementType; the chosen type is kept while this flag
        /// is false, so switching the flag back on restores the earlier choice without setting it
        /// again.
        /// </summary>
        public bool IsRaceAnnounceJokerLane
        {
            get
            {
                return ScoringEngineGlobal.IsRaceAnnounceJokerLane;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceAnnounceJokerLane != value)
                {
                    ScoringEngineGlobal.IsRaceAnnounceJokerLane = value;
                    NotifyPropertyChanged("IsRaceAnnounceJokerLane");
                }
            }
        }//IsRaceAnnounceJokerLane

        /// <summary>
        /// Enum values are compared by their underlying number, so != catches a change between any
        /// two members; a value cast from an integer that matches no named member is still stored,
        /// because the setter makes no Enum.IsDefined check.
        /// </summary>
        public Model.Enums.JokerLaneAnnouncementType RaceJokerLaneAnnouncementType
        {
            get
            {
                return ScoringEngineGlobal.RaceJokerLaneAnnouncementType;
            }
            set
            {
                if (ScoringEngineGlobal.RaceJokerLaneAnnouncementType != value)
                {
                    ScoringEngineGlobal.RaceJokerLaneAnnouncementType = value;
                    NotifyPropertyChanged("RaceJokerLaneAnnouncementType");
                }
            }
        }//RaceJokerLaneAnnouncementType

        /// <summary>
        /// Master flag for a group of six settings that follows: count, type ID, interval and three
        /// include-options; all are stored independently, and changing this flag raises a
        /// notification only for itself.
        /// </summary>
        public bool IsRaceTopDriversAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceTopDriversAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceTopDriversAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceTopDriversAnnounced = value;
                    NotifyPropertyChanged("IsRaceTopDriversAnnounced");
                }
            }
        }//IsRaceTopDriversAnnounced

        /// <summary>
        /// Count held as a long with no range check; zero, a negative number or a count larger than
        /// the field would all be stored unchanged.
        /// </summary>
        public long RaceTopDriversAnnouncedCount
        {
            get
            {
                return ScoringEngineGlobal.RaceTopDriversAnnouncedCount;
            }
            set
            {
                if (ScoringEngineGlobal.RaceTopDriversAnnouncedCount != value)
                {
                    ScoringEngineGlobal.RaceTopDriversAnnouncedCount = value;
                    NotifyPropertyChanged("RaceTopDriversAnnouncedCount");
                }
            }
        }//RaceTopDriversAnnouncedCount

        /// <summary>
        /// Type ID for the top-drivers setting; like the other IDs it is an unchecked long, and
        /// only an actual change such as 1 to 3 causes a write and a notification.
        /// </summary>
        public long RaceTopDriversAnnouncedTypeID
        {
            get
            {
                return ScoringEngineGlobal.RaceTopDriversAnnouncedTypeID;
            }
            set
            {
                if (ScoringEngineGlobal.RaceTopDriversAnnouncedTypeID != value)
                {
                    ScoringEngineGlobal.RaceTopDriversAnnouncedTypeID = value;
                    NotifyPropertyChanged("RaceTopDriversAnnouncedTypeID");
                }
            }
        }//RaceTopDriversAnnouncedTypeID

        /// <summary>
        /// Interval in seconds going by the name; the value is not clamped, so 0 or a negative
        /// number is stored as given. Changing 30 to 45 stores 45 and notifies once.
        /// </summary>
        public long RaceTopDriversAnnouncedIntervalSeconds
        {
            get
            {
                return ScoringEngineGlobal.RaceTopDriversAnnouncedIntervalSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.RaceTopDriversAnnouncedIntervalSeconds != value)
                {
                    ScoringEngineGlobal.RaceTopDriversAnnouncedIntervalSeconds = value;
                    NotifyPropertyChanged("RaceTopDriversAnnouncedIntervalSeconds");
                }
            }
        }//RaceTopDriversAnnouncedIntervalSeconds

        /// <summary>
        /// First of three boolean options for the top-drivers setting; each option is independent,
        /// so any combination of the three can be stored.
        /// </summary>
        public bool IsRaceTopDriversAnnouncedWithPace
        {
            get
            {
                return ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithPace;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithPace != value)
                {
                    ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithPace = value;
                    NotifyPropertyChanged("IsRaceTopDriversAnnouncedWithPace");
                }
            }
        }//IsRaceTopDriversAnnouncedWithPace

        /// <summary>
        /// Second option of the group; setting it has no effect on
        /// IsRaceTopDriversAnnouncedWithPace or IsRaceTopDriversAnnouncedWithLapsLeft.
        /// </summary>
        public bool IsRaceTopDriversAnnouncedWithLapCount
        {
            get
            {
                return ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapCount;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapCount != value)
                {
                    ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapCount = value;
                    NotifyPropertyChanged("IsRaceTopDriversAnnouncedWithLapCount");
                }
            }
        }//IsRaceTopDriversAnnouncedWithLapCount

        /// <summary>
        /// Third option; like its two siblings it notifies only under its own name, so a view
        /// showing all three must listen for each name separately.
        /// </summary>
        public bool IsRaceTopDriversAnnouncedWithLapsLeft
        {
            get
            {
                return ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapsLeft;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapsLeft != value)
                {
                    ScoringEngineGlobal.IsRaceTopDriversAnnouncedWithLapsLeft = value;
                    NotifyPropertyChanged("IsRaceTopDriversAnnouncedWithLapsLeft");
                }
            }
        }//IsRaceTopDriversAnnouncedWithLapsLeft

        /// <summary>
        /// Flag paired with the enum RaceLapTrafficAnnouncedType below; the enum keeps its value
        /// whether this flag is true or false.
        /// </summary>
        public bool IsRaceLapTrafficAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceLapTrafficAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceLapTrafficAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceLapTrafficAnnounced = value;
                    NotifyPropertyChanged("IsRaceLapTrafficAnnounced");
                }
            }
        }//IsRaceLapTrafficAnnounced

        /// <summary>
        /// Enum setting compared by underlying value; an undefined numeric value cast to this enum
        /// type passes the inequality test and is stored like a named member.
        /// </summary>
        public Model.Enums.RaceLapTrafficAnnouncedType RaceLapTrafficAnnouncedType
        {
            get
            {
                return ScoringEngineGlobal.RaceLapTrafficAnnouncedType;
            }
            set
            {
                if (ScoringEngineGlobal.RaceLapTrafficAnnouncedType != value)
                {
                    ScoringEngineGlobal.RaceLapTrafficAnnouncedType = value;
                    NotifyPropertyChanged("RaceLapTrafficAnnouncedType");
                }
            }
        }//RaceLapTrafficAnnouncedType

        /// <summary>
        /// Flag for the overall final-laps setting, separate from the per-driver
        /// IsRaceDriverFinalLapsAnnounced; the two flags and their starting laps are held in
        /// different members of ScoringEngineGlobal.
        /// </summary>
        public bool IsRaceOverallFinalLapsAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceOverallFinalLapsAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceOverallFinalLapsAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceOverallFinalLapsAnnounced = value;
                    NotifyPropertyChanged("IsRaceOverallFinalLapsAnnounced");
                }
            }
        }//IsRaceOverallFinalLapsAnnounced

        /// <summary>
        /// Starting lap as an unchecked long, distinct from
        /// RaceDriverFinalLapsAnnouncedStartingLap; setting one never changes the other.
        /// </summary>
        public long RaceOverallFinalLapsAnnouncedStartingLap
        {
            get
            {
                return ScoringEngineGlobal.RaceOverallFinalLapsAnnouncedStartingLap;
            }
            set
            {
                if (ScoringEngineGlobal.RaceOverallFinalLapsAnnouncedStartingLap != value)
                {
                    ScoringEngineGlobal.RaceOverallFinalLapsAnnouncedStartingLap = value;
                    NotifyPropertyChanged("RaceOverallFinalLapsAnnouncedStartingLap");
                }
            }
        }//RaceOverallFinalLapsAnnouncedStartingLap

        /// <summary>
        /// Flag paired with RaceClockMinutesRemainingAnnouncedStartingAtMinute; the stored minute
        /// is kept even while this is false.
        /// </summary>
        public bool IsRaceClockMinutesRemainingAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceClockMinutesRemainingAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceClockMinutesRemainingAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceClockMinutesRemainingAnnounced = value;
                    NotifyPropertyChanged("IsRaceClockMinutesRemainingAnnounced");
                }
            }
        }//IsRaceClockMinutesRemainingAnnounced

        /// <summary>
        /// Minute value stored as a long without bounds; changing 5 to 10 writes 10 and notifies
        /// under this property's name, while a negative number would also be accepted.
        /// </summary>
        public long RaceClockMinutesRemainingAnnouncedStartingAtMinute
        {
            get
            {
                return ScoringEngineGlobal.RaceClockMinutesRemainingAnnouncedStartingAtMinute;
            }
            set
            {
                if (ScoringEngineGlobal.RaceClockMinutesRemainingAnnouncedStartingAtMinute != value)
                {
                    ScoringEngineGlobal.RaceClockMinutesRemainingAnnouncedStartingAtMinute = value;
                    NotifyPropertyChanged("RaceClockMinutesRemainingAnnouncedStartingAtMinute");
                }
            }
        }//RaceClockMinutesRemainingAnnouncedStartingAtMinute

        /// <summary>
        /// Independent boolean; nothing here ties it to the minutes-remaining flag, so it can be
        /// true while that flag is false.
        /// </summary>
        public bool IsRaceClockAnnounceFifteenSecondIntervals
        {
            get
            {
                return ScoringEngineGlobal.IsRaceClockAnnounceFifteenSecondIntervals;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceClockAnnounceFifteenSecondIntervals != value)
                {
                    ScoringEngineGlobal.IsRaceClockAnnounceFifteenSecondIntervals = value;
                    NotifyPropertyChanged("IsRaceClockAnnounceFifteenSecondIntervals");
                }
            }
        }//IsRaceClockAnnounceFifteenSecondIntervals

        /// <summary>
        /// Flag for the finish countdown; its starting value lives in
        /// RaceFinishCountdownSecondsAnnouncedStart and is not reset when the flag is turned off.
        /// </summary>
        public bool IsRaceFinishCountdownSecondsAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceFinishCountdownSecondsAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceFinishCountdownSecondsAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceFinishCountdownSecondsAnnounced = value;
                    NotifyPropertyChanged("IsRaceFinishCountdownSecondsAnnounced");
                }
            }
        }//IsRaceFinishCountdownSecondsAnnounced

        /// <summary>
        /// Start value held as a long with no range check; assigning the same number twice raises
        /// only one notification, on the first assignment.
        /// </summary>
        public long RaceFinishCountdownSecondsAnnouncedStart
        {
            get
            {
                return ScoringEngineGlobal.RaceFinishCountdownSecondsAnnouncedStart;
            }
            set
            {
                if (ScoringEngineGlobal.RaceFinishCountdownSecondsAnnouncedStart != value)
                {
                    ScoringEngineGlobal.RaceFinishCountdownSecondsAnnouncedStart = value;
                    NotifyPropertyChanged("RaceFinishCountdownSecondsAnnouncedStart");
                }
            }
        }//RaceFinishCountdownSecondsAnnouncedStart

        /// <summary>
        /// Flag paired with RaceDriverAnnouncedOnFinishTypeID; the two members are written
        /// separately and each notifies only for itself.
        /// </summary>
        public bool IsRaceDriverAnnouncedOnFinish
        {
            get
            {
                return ScoringEngineGlobal.IsRaceDriverAnnouncedOnFinish;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedOnFinish != value)
                {
                    ScoringEngineGlobal.IsRaceDriverAnnouncedOnFinish = value;
                    NotifyPropertyChanged("IsRaceDriverAnnouncedOnFinish");
                }
            }
        }//IsRaceDriverAnnouncedOnFinish

        /// <summary>
        /// Type ID for the on-finish setting, an unchecked long like the other type IDs; only an
        /// actual change reaches ScoringEngineGlobal.
        /// </summary>
        public long RaceDriverAnnouncedOnFinishTypeID
        {
            get
            {
                return ScoringEngineGlobal.RaceDriverAnnouncedOnFinishTypeID;
            }
            set
            {
                if (ScoringEngineGlobal.RaceDriverAnnouncedOnFinishTypeID != value)
                {
                    ScoringEngineGlobal.RaceDriverAnnouncedOnFinishTypeID = value;
                    NotifyPropertyChanged("RaceDriverAnnouncedOnFinishTypeID");
                }
            }
        }//RaceDriverAnnouncedOnFinishTypeID

        /// <summary>
        /// Boolean stored straight into ScoringEngineGlobal; no other setting is adjusted when it
        /// changes.
        /// </summary>
        public bool IsRaceFinishingTimesAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceFinishingTimesAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceFinishingTimesAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceFinishingTimesAnnounced = value;
                    NotifyPropertyChanged("IsRaceFinishingTimesAnnounced");
                }
            }
        }//IsRaceFinishingTimesAnnounced

        /// <summary>
        /// Boolean with the same compare, write, notify steps; assigning the current value is
        /// ignored.
        /// </summary>
        public bool IsRaceDriversFinishedAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceDriversFinishedAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceDriversFinishedAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceDriversFinishedAnnounced = value;
                    NotifyPropertyChanged("IsRaceDriversFinishedAnnounced");
                }
            }
        }//IsRaceDriversFinishedAnnounced

        /// <summary>
        /// Boolean with no companion value in this file; it is read and written only through
        /// ScoringEngineGlobal.IsRaceCompleteAnnounced.
        /// </summary>
        public bool IsRaceCompleteAnnounced
        {
            get
            {
                return ScoringEngineGlobal.IsRaceCompleteAnnounced;
            }
            set
            {
                if (ScoringEngineGlobal.IsRaceCompleteAnnounced != value)
                {
                    ScoringEngineGlobal.IsRaceCompleteAnnounced = value;
                    NotifyPropertyChanged("IsRaceCompleteAnnounced");
                }
            }
        }//IsRaceCompleteAnnounced

        /// <summary>
        /// Flag for the first custom announcement; its text is held separately in
        /// CustomAnnouncement1, which keeps its value while this flag is false.
        /// </summary>
        public bool IsCustomAnnouncement1Announced
        {
            get
            {
                return ScoringEngineGlobal.IsCustomAnnouncement1Announced;
            }
            set
            {
                if (ScoringEngineGlobal.IsCustomAnnouncement1Announced != value)
                {
                    ScoringEngineGlobal.IsCustomAnnouncement1Announced = value;
                    NotifyPropertyChanged("IsCustomAnnouncement1Announced");
                }
            }
        }//IsCustomAnnouncement1Announced

        /// <summary>
        /// Strings are compared by content with ordinal rules, so assigning a new string with the
        /// same text raises nothing, while a change in letter case or trailing spaces counts as a
        /// change. Null and the empty string differ, so replacing null with an empty string writes
        /// and notifies.
        /// </summary>
        public string CustomAnnouncement1
        {
            get
            {
                return ScoringEngineGlobal.CustomAnnouncement1;
            }
            set
            {
                if (ScoringEngineGlobal.CustomAnnouncement1 != value)
                {
                    ScoringEngineGlobal.CustomAnnouncement1 = value;
                    NotifyPropertyChanged("CustomAnnouncement1");
                }
            }
        }//CustomAnnouncement1

        /// <summary>
        /// Flag for the second custom announcement, independent of the first and third; its text is
        /// in CustomAnnouncement2.
        /// </summary>
        public bool IsCustomAnnouncement2Announced
        {
            get
            {
                return ScoringEngineGlobal.IsCustomAnnouncement2Announced;
            }
            set
            {
                if (ScoringEngineGlobal.IsCustomAnnouncement2Announced != value)
                {
                    ScoringEngineGlobal.IsCustomAnnouncement2Announced = value;
                    NotifyPropertyChanged("IsCustomAnnouncement2Announced");
                }
            }
        }//IsCustomAnnouncement2Announced

        /// <summary>
        /// Same string handling as CustomAnnouncement1: no trimming or null check, so the exact
        /// text assigned, including null, is what ScoringEngineGlobal stores.
        /// </summary>
        public string CustomAnnouncement2
        {
            get
            {
                return ScoringEngineGlobal.CustomAnnouncement2;
            }
            set
            {
                if (ScoringEngineGlobal.CustomAnnouncement2 != value)
                {
                    ScoringEngineGlobal.CustomAnnouncement2 = value;
                    NotifyPropertyChanged("CustomAnnouncement2");
                }
            }
        }//CustomAnnouncement2

        /// <summary>
        /// Flag for the third custom announcement; each of the three custom flags notifies only
        /// under its own name.
        /// </summary>
        public bool IsCustomAnnouncement3Announced
        {
            get
            {
                return ScoringEngineGlobal.IsCustomAnnouncement3Announced;
            }
            set
            {
                if (ScoringEngineGlobal.IsCustomAnnouncement3Announced != value)
                {
                    ScoringEngineGlobal.IsCustomAnnouncement3Announced = value;
                    NotifyPropertyChanged("IsCustomAnnouncement3Announced");
                }
            }
        }//IsCustomAnnouncement3Announced

        /// <summary>
        /// Text for the third custom announcement, compared and stored exactly like the other two;
        /// whitespace-only text is kept as given.
        /// </summary>
        public string CustomAnnouncement3
        {
            get
            {
                return ScoringEngineGlobal.CustomAnnouncement3;
            }
            set
            {
                if (ScoringEngineGlobal.CustomAnnouncement3 != value)
                {
                    ScoringEngineGlobal.CustomAnnouncement3 = value;
                    NotifyPropertyChanged("CustomAnnouncement3");
                }
            }
        }//CustomAnnouncement3

        #endregion

        #endregion

        #region Sound Settings

        #region Properties

        /// <summary>
        /// Sound flag stored like the announcement flags; turning it off here does not clear or
        /// change any of the individual sound flags or file paths below.
        /// </summary>
        public bool IsSoundEnabled
        {
            get
            {
                return ScoringEngineGlobal.IsSoundEnabled;
            }
            set
            {
                if (ScoringEngineGlobal.IsSoundEnabled != value)
                {
                    ScoringEngineGlobal.IsSoundEnabled = value;
                    NotifyPropertyChanged("IsSoundEnabled");
                }
            }
        }//IsSoundEnabled

        /// <summary>
        /// Volume held as a long with no clamping in this setter, so values outside whatever range
        /// the playback code expects are still stored; changing 50 to 60 writes 60 and notifies
        /// once.
        /// </summary>
        public long SoundVolume
        {
            get
            {
                return ScoringEngineGlobal.SoundVolume;
            }
            set
            {
                if (ScoringEngineGlobal.SoundVolume != value)
                {
                    ScoringEngineGlobal.SoundVolume = value;
                    NotifyPropertyChanged("SoundVolume");
                }
            }
        }//SoundVolume

        /// <summary>
        /// Balance held as a long without bounds, so a negative number is accepted and stored like
        /// any other; only a change from the stored value triggers the write.
        /// </summary>
        public long SoundBalance
        {
            get
            {
                return ScoringEngineGlobal.SoundBalance;
            }
            set
            {
                if (ScoringEngineGlobal.SoundBalance != value)
                {
                    ScoringEngineGlobal.SoundBalance = value;
                    NotifyPropertyChanged("SoundBalance");
                }
            }
        }//SoundBalance

        /// <summary>
        /// The sound settings below come in pairs, a boolean switch followed by a FilePath string;
        /// the two halves are stored and notified separately, so a path can be set while its switch
        /// is false.
        /// </summary>
        public bool PracticeSoundsControlledPracticeStart
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsControlledPracticeStart;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsControlledPracticeStart != value)
                {
                    ScoringEngineGlobal.PracticeSoundsControlledPracticeStart = value;
                    NotifyPropertyChanged("PracticeSoundsControlledPracticeStart");
                }
            }
        }//PracticeSoundsControlledPracticeStart

        /// <summary>
        /// The path is kept as a plain string: this setter does not check that the file exists,
        /// trim it or normalise separators, so two spellings of the same location count as
        /// different and each raises a notification.
        /// </summary>
        public string PracticeSoundsControlledPracticeStartFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsControlledPracticeStartFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsControlledPracticeStartFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsControlledPracticeStartFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsControlledPracticeStartFilePath");
                }
            }
        }//PracticeSoundsControlledPracticeStartFilePath

        /// <summary>
        /// Switch for the practice finish sound, paired with
        /// PracticeSoundsControlledPracticeFinishFilePath.
        /// </summary>
        public bool PracticeSoundsControlledPracticeFinish
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsControlledPracticeFinish;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsControlledPracticeFinish != value)
                {
                    ScoringEngineGlobal.PracticeSoundsControlledPracticeFinish = value;
                    NotifyPropertyChanged("PracticeSoundsControlledPracticeFinish");
                }
            }
        }//PracticeSoundsControlledPracticeFinish

        /// <summary>
        /// Path string compared by content; setting it to null after a real path counts as a change
        /// and is stored.
        /// </summary>
        public string PracticeSoundsControlledPracticeFinishFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsControlledPracticeFinishFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsControlledPracticeFinishFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsControlledPracticeFinishFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsControlledPracticeFinishFilePath");
                }
            }
        }//PracticeSoundsControlledPracticeFinishFilePath

        /// <summary>
        /// Practice lap-crossed switch; it is distinct from RaceSoundsLapCrossed further down, and
        /// setting one leaves the other untouched.
        /// </summary>
        public bool PracticeSoundsLapCrossed
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsLapCrossed;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsLapCrossed != value)
                {
                    ScoringEngineGlobal.PracticeSoundsLapCrossed = value;
                    NotifyPropertyChanged("PracticeSoundsLapCrossed");
                }
            }
        }//PracticeSoundsLapCrossed

        /// <summary>
        /// File path for the practice lap-crossed sound, stored exactly as assigned and independent
        /// of RaceSoundsLapCrossedFilePath.
        /// </summary>
        public string PracticeSoundsLapCrossedFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsLapCrossedFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsLapCrossedFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsLapCrossedFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsLapCrossedFilePath");
                }
            }
        }//PracticeSoundsLapCrossedFilePath

        /// <summary>
        /// Switch for the practice invalid-lap sound, paired with the path below.
        /// </summary>
        public bool PracticeSoundsInvalidLap
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsInvalidLap;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsInvalidLap != value)
                {
                    ScoringEngineGlobal.PracticeSoundsInvalidLap = value;
                    NotifyPropertyChanged("PracticeSoundsInvalidLap");
                }
            }
        }//PracticeSoundsInvalidLap

        /// <summary>
        /// Path string for the invalid-lap sound; no existence or format check is applied before it
        /// is stored.
        /// </summary>
        public string PracticeSoundsInvalidLapFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsInvalidLapFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsInvalidLapFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsInvalidLapFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsInvalidLapFilePath");
                }
            }
        }//PracticeSoundsInvalidLapFilePath

        /// <summary>
        /// Switch for the practice joker-lane sound; unrelated in this code to the announcement
        /// flag IsRaceAnnounceJokerLane.
        /// </summary>
        public bool PracticeSoundsJokerLaneCrossed
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsJokerLaneCrossed;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsJokerLaneCrossed != value)
                {
                    ScoringEngineGlobal.PracticeSoundsJokerLaneCrossed = value;
                    NotifyPropertyChanged("PracticeSoundsJokerLaneCrossed");
                }
            }
        }//PracticeSoundsJokerLaneCrossed

        /// <summary>
        /// File path for the joker-lane sound, compared by text and stored as given.
        /// </summary>
        public string PracticeSoundsJokerLaneCrossedFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsJokerLaneCrossedFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsJokerLaneCrossedFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsJokerLaneCrossedFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsJokerLaneCrossedFilePath");
                }
            }
        }//PracticeSoundsJokerLaneCrossedFilePath

        /// <summary>
        /// Practice switch paired with PracticeSoundsGPSSpeedDisqualifyFilePath; the name is used
        /// as it stands.
        /// </summary>
        public bool PracticeSoundsGPSSpeedDisqualify
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualify;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualify != value)
                {
                    ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualify = value;
                    NotifyPropertyChanged("PracticeSoundsGPSSpeedDisqualify");
                }
            }
        }//PracticeSoundsGPSSpeedDisqualify

        /// <summary>
        /// Path string stored unchecked; assigning the same text again produces no second
        /// notification.
        /// </summary>
        public string PracticeSoundsGPSSpeedDisqualifyFilePath
        {
            get
            {
                return ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualifyFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualifyFilePath != value)
                {
                    ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualifyFilePath = value;
                    NotifyPropertyChanged("PracticeSoundsGPSSpeedDisqualifyFilePath");
                }
            }
        }//PracticeSoundsGPSSpeedDisqualifyFilePath

        /// <summary>
        /// Race countdown-to-start sound switch; in this code it is separate from the announcement
        /// flag IsRaceStartCountdownAnnounceLessThanFiveSeconds.
        /// </summary>
        public bool RaceSoundsCountdownToStart
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsCountdownToStart;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsCountdownToStart != value)
                {
                    ScoringEngineGlobal.RaceSoundsCountdownToStart = value;
                    NotifyPropertyChanged("RaceSoundsCountdownToStart");
                }
            }
        }//RaceSoundsCountdownToStart

        /// <summary>
        /// Path for the race countdown sound, stored exactly as assigned.
        /// </summary>
        public string RaceSoundsCountdownToStartFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsCountdownToStartFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsCountdownToStartFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsCountdownToStartFilePath = value;
                    NotifyPropertyChanged("RaceSoundsCountdownToStartFilePath");
                }
            }
        }//RaceSoundsCountdownToStartFilePath

        /// <summary>
        /// Switch for the race-start sound, paired with RaceSoundsStartOfTheRaceFilePath.
        /// </summary>
        public bool RaceSoundsStartOfTheRace
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsStartOfTheRace;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsStartOfTheRace != value)
                {
                    ScoringEngineGlobal.RaceSoundsStartOfTheRace = value;
                    NotifyPropertyChanged("RaceSoundsStartOfTheRace");
                }
            }
        }//RaceSoundsStartOfTheRace

        /// <summary>
        /// Path string compared by ordinal content; a change in letter case alone is treated as a
        /// new value and notified.
        /// </summary>
        public string RaceSoundsStartOfTheRaceFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsStartOfTheRaceFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsStartOfTheRaceFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsStartOfTheRaceFilePath = value;
                    NotifyPropertyChanged("RaceSoundsStartOfTheRaceFilePath");
                }
            }
        }//RaceSoundsStartOfTheRaceFilePath

        /// <summary>
        /// Race lap-crossed switch; the LapCrossedAsLeader and LapCrossedAsLeaderWithTQ switches
        /// below are stored independently, so any combination of the three can be on.
        /// </summary>
        public bool RaceSoundsLapCrossed
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossed;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossed != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossed = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossed");
                }
            }
        }//RaceSoundsLapCrossed

        /// <summary>
        /// Path for the race lap-crossed sound; separate from the two leader paths that follow.
        /// </summary>
        public string RaceSoundsLapCrossedFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossedFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossedFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossedFilePath = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossedFilePath");
                }
            }
        }//RaceSoundsLapCrossedFilePath

        /// <summary>
        /// Leader variant of the lap-crossed sound switch; setting it does not change
        /// RaceSoundsLapCrossed.
        /// </summary>
        public bool RaceSoundsLapCrossedAsLeader
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossedAsLeader;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossedAsLeader != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossedAsLeader = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossedAsLeader");
                }
            }
        }//RaceSoundsLapCrossedAsLeader

        /// <summary>
        /// Path for the leader variant, held and notified on its own.
        /// </summary>
        public string RaceSoundsLapCrossedAsLeaderFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderFilePath = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossedAsLeaderFilePath");
                }
            }
        }//RaceSoundsLapCrossedAsLeaderFilePath

        /// <summary>
        /// Switch for the WithTQ leader variant; the name is used as it stands, and the value is
        /// stored independently of the plain leader switch.
        /// </summary>
        public bool RaceSoundsLapCrossedAsLeaderWithTQ
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQ;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQ != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQ = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossedAsLeaderWithTQ");
                }
            }
        }//RaceSoundsLapCrossedAsLeaderWithTQ

        /// <summary>
        /// Path for the WithTQ leader variant, compared by content and stored as given.
        /// </summary>
        public string RaceSoundsLapCrossedAsLeaderWithTQFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQFilePath = value;
                    NotifyPropertyChanged("RaceSoundsLapCrossedAsLeaderWithTQFilePath");
                }
            }
        }//RaceSoundsLapCrossedAsLeaderWithTQFilePath

        /// <summary>
        /// Switch for the decoder-number sound; it works with two other settings, the number in
        /// RaceSoundsDecoderNumber and the path in RaceSoundsDecoderNumberCrossedFilePath.
        /// </summary>
        public bool RaceSoundsDecoderNumberCrossed
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsDecoderNumberCrossed;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsDecoderNumberCrossed != value)
                {
                    ScoringEngineGlobal.RaceSoundsDecoderNumberCrossed = value;
                    NotifyPropertyChanged("RaceSoundsDecoderNumberCrossed");
                }
            }
        }//RaceSoundsDecoderNumberCrossed

        /// <summary>
        /// Decoder number held as a long with no check against any list of decoders; 0 or a
        /// negative number is stored like any other value.
        /// </summary>
        public long RaceSoundsDecoderNumber
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsDecoderNumber;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsDecoderNumber != value)
                {
                    ScoringEngineGlobal.RaceSoundsDecoderNumber = value;
                    NotifyPropertyChanged("RaceSoundsDecoderNumber");
                }
            }
        }//RaceSoundsDecoderNumber

        /// <summary>
        /// Path for the decoder-number sound; it is stored even while
        /// RaceSoundsDecoderNumberCrossed is false.
        /// </summary>
        public string RaceSoundsDecoderNumberCrossedFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsDecoderNumberCrossedFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsDecoderNumberCrossedFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsDecoderNumberCrossedFilePath = value;
                    NotifyPropertyChanged("RaceSoundsDecoderNumberCrossedFilePath");
                }
            }
        }//RaceSoundsDecoderNumberCrossedFilePath

        /// <summary>
        /// Switch for the photocell sound, paired with RaceSoundsPhotocellDetectedFilePath below.
        /// </summary>
        public bool RaceSoundsPhotocellDetected
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsPhotocellDetected;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsPhotocellDetected != value)
                {
                    ScoringEngineGlobal.RaceSoundsPhotocellDetected = value;
                    NotifyPropertyChanged("RaceSoundsPhotocellDetected");
                }
            }
        }//RaceSoundsPhotocellDetected

        /// <summary>
        /// Last path in the group, handled like the rest: compared by ordinal text, written only on
        /// change, then notified under this exact name.
        /// </summary>
        public string RaceSoundsPhotocellDetectedFilePath
        {
            get
            {
                return ScoringEngineGlobal.RaceSoundsPhotocellDetectedFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsPhotocellDetectedFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsPhotocellDetectedFilePath = value;
                    NotifyPropertyChanged("RaceSoundsPhotocellDetectedFilePath");
                }
            }
        }//RaceSoundsPhotocellDetectedFilePath

        #endregion

        #endregion

        #endregion
    }
}
