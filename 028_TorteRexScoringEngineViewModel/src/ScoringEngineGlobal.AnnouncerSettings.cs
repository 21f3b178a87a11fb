/*
 * Exposes announcer settings and a few timing-column settings as static properties of
 * ScoringEngineGlobal, each passing straight through to a field on one shared object:
 * _announcerSetting for announcer values and _timingColumnSetting for column values. Reads return
 * the field's current value. Writes compare first and, only when the value differs, store it on
 * the shared object and hand the whole object to the matching DataManager update method. Announcer
 * properties dereference _announcerSetting directly, so it must be assigned before any of them is
 * used. The timing-column properties tolerate a null object, and their writes also call
 * OnTimingColumnSettingsChange after the update call, which announcer writes never do.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        /// <summary>
        /// Every announcer property below follows this shape: the getter reads the field on
        /// _announcerSetting, and the setter writes it and calls DataManager.UpdateAnnouncerSetting
        /// only on a change. Example: with the field false, assigning true stores true and makes
        /// one update call; assigning true again fails the comparison and makes none. A null
        /// _announcerSetting throws NullReferenceException on both get and set.
        /// </summary>
        public static bool IsPracticeDriverAnnouncedOnFinish
        {
            get { return _announcerSetting.IsPracticeDriverAnnouncedOnFinish; }
            set
            {
                // This inequality guard is what keeps reassigning the current value from reaching
                // DataManager; without it every assignment, changed or not, would produce an
                // update call.
                if (_announcerSetting.IsPracticeDriverAnnouncedOnFinish != value)
                {
                    // The field is changed before the update call so the object handed on already
                    // carries the new value. If UpdateAnnouncerSetting throws, the in-memory field
                    // keeps the new value and later reads return it.
                    _announcerSetting.IsPracticeDriverAnnouncedOnFinish = value;
                    // The whole shared object is passed rather than the one field, so each call
                    // carries every announcer value as it currently stands, including any earlier
                    // changes.
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Any long is accepted and stored as given; the setter makes no range or lookup check on
        /// the ID before passing it on.
        /// </summary>
        public static long PracticeDriverAnnouncedOnFinishTypeID
        {
            get { return _announcerSetting.PracticeDriverAnnouncedOnFinishTypeID; }
            set
            {
                if (_announcerSetting.PracticeDriverAnnouncedOnFinishTypeID != value)
                {
                    _announcerSetting.PracticeDriverAnnouncedOnFinishTypeID = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceInformationAnnounced
        {
            get { return _announcerSetting.IsRaceInformationAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceInformationAnnounced != value)
                {
                    _announcerSetting.IsRaceInformationAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Enum values compare by their underlying number, so a value cast from an integer that
        /// matches no declared member is still stored and passed on if it differs from the current
        /// one.
        /// </summary>
        public static RaceInformationAnnouncementType RaceInformationAnnouncementType
        {
            get { return _announcerSetting.RaceInformationAnnouncementType; }
            set
            {
                if (_announcerSetting.RaceInformationAnnouncementType != value)
                {
                    _announcerSetting.RaceInformationAnnouncementType = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// The flag and its companion type below are independent fields, so changing the type while
        /// this flag is false still counts as a change and makes its own update call.
        /// </summary>
        public static bool IsRaceInformationRaceOrderAnnounced
        {
            get { return _announcerSetting.IsRaceInformationRaceOrderAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceInformationRaceOrderAnnounced != value)
                {
                    _announcerSetting.IsRaceInformationRaceOrderAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static RaceInformationRaceOrderAnnouncedType RaceInformationRaceOrderAnnouncedType
        {
            get { return _announcerSetting.RaceInformationRaceOrderAnnouncedType; }
            set
            {
                if (_announcerSetting.RaceInformationRaceOrderAnnouncedType != value)
                {
                    _announcerSetting.RaceInformationRaceOrderAnnouncedType = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Each property compares only its own field. Switching this flag and then
        /// RaceDriverCheckInType makes two update calls, and the first carries the old check-in
        /// type.
        /// </summary>
        public static bool IsRaceDriverCheckInAnnounced
        {
            get { return _announcerSetting.IsRaceDriverCheckInAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceDriverCheckInAnnounced != value)
                {
                    _announcerSetting.IsRaceDriverCheckInAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static RaceDriverCheckInType RaceDriverCheckInType
        {
            get { return _announcerSetting.RaceDriverCheckInType; }
            set
            {
                if (_announcerSetting.RaceDriverCheckInType != value)
                {
                    _announcerSetting.RaceDriverCheckInType = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// The initial-countdown flag stands alone. No other property in this group reads or
        /// changes it when written.
        /// </summary>
        public static bool IsRaceStartInitialCountdownTimeAnnounced
        {
            get { return _announcerSetting.IsRaceStartInitialCountdownTimeAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceStartInitialCountdownTimeAnnounced != value)
                {
                    _announcerSetting.IsRaceStartInitialCountdownTimeAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceStartCountdownMinutesAnnounced
        {
            get { return _announcerSetting.IsRaceStartCountdownMinutesAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceStartCountdownMinutesAnnounced != value)
                {
                    _announcerSetting.IsRaceStartCountdownMinutesAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Stored independently of IsRaceStartCountdownMinutesAnnounced. Any long, including zero
        /// or a negative number, is stored and passed on unchanged.
        /// </summary>
        public static long RaceStartCountdownMinutesAnnouncedStart
        {
            get { return _announcerSetting.RaceStartCountdownMinutesAnnouncedStart; }
            set
            {
                if (_announcerSetting.RaceStartCountdownMinutesAnnouncedStart != value)
                {
                    _announcerSetting.RaceStartCountdownMinutesAnnouncedStart = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// A plain flag. Toggling it twice in a row makes two update calls, one for each actual
        /// change.
        /// </summary>
        public static bool IsRaceStartCountdownAnnounceFifteenSecondIntervals
        {
            get { return _announcerSetting.IsRaceStartCountdownAnnounceFifteenSecondIntervals; }
            set
            {
                if (_announcerSetting.IsRaceStartCountdownAnnounceFifteenSecondIntervals != value)
                {
                    _announcerSetting.IsRaceStartCountdownAnnounceFifteenSecondIntervals = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceStartCountdownSecondsAnnounced
        {
            get { return _announcerSetting.IsRaceStartCountdownSecondsAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceStartCountdownSecondsAnnounced != value)
                {
                    _announcerSetting.IsRaceStartCountdownSecondsAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Checked only against its own previous value and never against
        /// RaceStartCountdownSecondsAnnouncedFinish. Example: changing start from 10 to 20 and then
        /// finish from 1 to 3 makes two UpdateAnnouncerSetting calls, and the first carries start
        /// 20 with finish still 1.
        /// </summary>
        public static long RaceStartCountdownSecondsAnnouncedStart
        {
            get { return _announcerSetting.RaceStartCountdownSecondsAnnouncedStart; }
            set
            {
                if (_announcerSetting.RaceStartCountdownSecondsAnnouncedStart != value)
                {
                    _announcerSetting.RaceStartCountdownSecondsAnnouncedStart = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Pairs with the start value above but is compared and stored on its own. Assigning the
        /// same number as start is accepted like any other change.
        /// </summary>
        public static long RaceStartCountdownSecondsAnnouncedFinish
        {
            get { return _announcerSetting.RaceStartCountdownSecondsAnnouncedFinish; }
            set
            {
                if (_announcerSetting.RaceStartCountdownSecondsAnnouncedFinish != value)
                {
                    _announcerSetting.RaceStartCountdownSecondsAnnouncedFinish = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Independent of the seconds range above; changing this flag leaves the start and finish
        /// numbers as they are.
        /// </summary>
        public static bool IsRaceStartCountdownAnnounceLessThanFiveSeconds
        {
            get { return _announcerSetting.IsRaceStartCountdownAnnounceLessThanFiveSeconds; }
            set
            {
                if (_announcerSetting.IsRaceStartCountdownAnnounceLessThanFiveSeconds != value)
                {
                    _announcerSetting.IsRaceStartCountdownAnnounceLessThanFiveSeconds = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Unknown-transponder and driver per-lap flags are separate fields, so each can be on or
        /// off regardless of the other.
        /// </summary>
        public static bool IsRaceUnknownTransponderAnnouncedEachLap
        {
            get { return _announcerSetting.IsRaceUnknownTransponderAnnouncedEachLap; }
            set
            {
                if (_announcerSetting.IsRaceUnknownTransponderAnnouncedEachLap != value)
                {
                    _announcerSetting.IsRaceUnknownTransponderAnnouncedEachLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceDriverAnnouncedEachLap
        {
            get { return _announcerSetting.IsRaceDriverAnnouncedEachLap; }
            set
            {
                if (_announcerSetting.IsRaceDriverAnnouncedEachLap != value)
                {
                    _announcerSetting.IsRaceDriverAnnouncedEachLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// A raw long ID with no mapping or validation here. Whatever number is assigned is written
        /// to the shared object as is.
        /// </summary>
        public static long RaceDriverAnnouncedEachLapTypeID
        {
            get { return _announcerSetting.RaceDriverAnnouncedEachLapTypeID; }
            set
            {
                if (_announcerSetting.RaceDriverAnnouncedEachLapTypeID != value)
                {
                    _announcerSetting.RaceDriverAnnouncedEachLapTypeID = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Changing this flag has no effect on IsRaceDriverAnnouncedEachLap; each keeps its own
        /// value and update trigger.
        /// </summary>
        public static bool IsRaceDriverAnnouncedEachLapWhenLapInvalid
        {
            get { return _announcerSetting.IsRaceDriverAnnouncedEachLapWhenLapInvalid; }
            set
            {
                if (_announcerSetting.IsRaceDriverAnnouncedEachLapWhenLapInvalid != value)
                {
                    _announcerSetting.IsRaceDriverAnnouncedEachLapWhenLapInvalid = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceLapTimeAnnouncedEachLap
        {
            get { return _announcerSetting.IsRaceLapTimeAnnouncedEachLap; }
            set
            {
                if (_announcerSetting.IsRaceLapTimeAnnouncedEachLap != value)
                {
                    _announcerSetting.IsRaceLapTimeAnnouncedEachLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Like the other TypeID properties, this stores a raw long and compares by numeric value
        /// only.
        /// </summary>
        public static long RaceLapTimeAnnouncedEachLapTypeID
        {
            get { return _announcerSetting.RaceLapTimeAnnouncedEachLapTypeID; }
            set
            {
                if (_announcerSetting.RaceLapTimeAnnouncedEachLapTypeID != value)
                {
                    _announcerSetting.RaceLapTimeAnnouncedEachLapTypeID = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceDriverFinalLapsAnnounced
        {
            get { return _announcerSetting.IsRaceDriverFinalLapsAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceDriverFinalLapsAnnounced != value)
                {
                    _announcerSetting.IsRaceDriverFinalLapsAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Any long is stored, including zero or negative lap numbers. This value and
        /// IsRaceDriverFinalLapsAnnounced are written and compared independently.
        /// </summary>
        public static long RaceDriverFinalLapsAnnouncedStartingLap
        {
            get { return _announcerSetting.RaceDriverFinalLapsAnnouncedStartingLap; }
            set
            {
                if (_announcerSetting.RaceDriverFinalLapsAnnouncedStartingLap != value)
                {
                    _announcerSetting.RaceDriverFinalLapsAnnouncedStartingLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceLapPositionAnnouncedEachLap
        {
            get { return _announcerSetting.IsRaceLapPositionAnnouncedEachLap; }
            set
            {
                if (_announcerSetting.IsRaceLapPositionAnnouncedEachLap != value)
                {
                    _announcerSetting.IsRaceLapPositionAnnouncedEachLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceAnnounceSpeedTrap
        {
            get { return _announcerSetting.IsRaceAnnounceSpeedTrap; }
            set
            {
                if (_announcerSetting.IsRaceAnnounceSpeedTrap != value)
                {
                    _announcerSetting.IsRaceAnnounceSpeedTrap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceAnnounceJokerLane
        {
            get { return _announcerSetting.IsRaceAnnounceJokerLane; }
            set
            {
                if (_announcerSetting.IsRaceAnnounceJokerLane != value)
                {
                    _announcerSetting.IsRaceAnnounceJokerLane = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Enum-typed like RaceInformationAnnouncementType, so the same numeric comparison applies.
        /// The value is stored even while IsRaceAnnounceJokerLane is false.
        /// </summary>
        public static JokerLaneAnnouncementType RaceJokerLaneAnnouncementType
        {
            get { return _announcerSetting.RaceJokerLaneAnnouncementType; }
            set
            {
                if (_announcerSetting.RaceJokerLaneAnnouncementType != value)
                {
                    _announcerSetting.RaceJokerLaneAnnouncementType = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceTopDriversAnnounced
        {
            get { return _announcerSetting.IsRaceTopDriversAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceTopDriversAnnounced != value)
                {
                    _announcerSetting.IsRaceTopDriversAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Accepts any long, including zero or negative counts, and stores it without clamping to a
        /// number of drivers.
        /// </summary>
        public static long RaceTopDriversAnnouncedCount
        {
            get { return _announcerSetting.RaceTopDriversAnnouncedCount; }
            set
            {
                if (_announcerSetting.RaceTopDriversAnnouncedCount != value)
                {
                    _announcerSetting.RaceTopDriversAnnouncedCount = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static long RaceTopDriversAnnouncedTypeID
        {
            get { return _announcerSetting.RaceTopDriversAnnouncedTypeID; }
            set
            {
                if (_announcerSetting.RaceTopDriversAnnouncedTypeID != value)
                {
                    _announcerSetting.RaceTopDriversAnnouncedTypeID = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Stored as a raw number of seconds; zero and negative values pass the setter like any
        /// other change.
        /// </summary>
        public static long RaceTopDriversAnnouncedIntervalSeconds
        {
            get { return _announcerSetting.RaceTopDriversAnnouncedIntervalSeconds; }
            set
            {
                if (_announcerSetting.RaceTopDriversAnnouncedIntervalSeconds != value)
                {
                    _announcerSetting.RaceTopDriversAnnouncedIntervalSeconds = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// The pace, lap-count and laps-left flags are three separate fields. Turning all three on
        /// one after another makes three update calls, each with the object holding the flags set
        /// so far.
        /// </summary>
        public static bool IsRaceTopDriversAnnouncedWithPace
        {
            get { return _announcerSetting.IsRaceTopDriversAnnouncedWithPace; }
            set
            {
                if (_announcerSetting.IsRaceTopDriversAnnouncedWithPace != value)
                {
                    _announcerSetting.IsRaceTopDriversAnnouncedWithPace = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceTopDriversAnnouncedWithLapCount
        {
            get { return _announcerSetting.IsRaceTopDriversAnnouncedWithLapCount; }
            set
            {
                if (_announcerSetting.IsRaceTopDriversAnnouncedWithLapCount != value)
                {
                    _announcerSetting.IsRaceTopDriversAnnouncedWithLapCount = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceTopDriversAnnouncedWithLapsLeft
        {
            get { return _announcerSetting.IsRaceTopDriversAnnouncedWithLapsLeft; }
            set
            {
                if (_announcerSetting.IsRaceTopDriversAnnouncedWithLapsLeft != value)
                {
                    _announcerSetting.IsRaceTopDriversAnnouncedWithLapsLeft = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceLapTrafficAnnounced
        {
            get { return _announcerSetting.IsRaceLapTrafficAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceLapTrafficAnnounced != value)
                {
                    _announcerSetting.IsRaceLapTrafficAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Enum comparison as above. Assigning the value already stored returns without an update
        /// call.
        /// </summary>
        public static RaceLapTrafficAnnouncedType RaceLapTrafficAnnouncedType
        {
            get { return _announcerSetting.RaceLapTrafficAnnouncedType; }
            set
            {
                if (_announcerSetting.RaceLapTrafficAnnouncedType != value)
                {
                    _announcerSetting.RaceLapTrafficAnnouncedType = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceOverallFinalLapsAnnounced
        {
            get { return _announcerSetting.IsRaceOverallFinalLapsAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceOverallFinalLapsAnnounced != value)
                {
                    _announcerSetting.IsRaceOverallFinalLapsAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Separate from RaceDriverFinalLapsAnnouncedStartingLap; the two starting laps can hold
        /// different numbers, and changing one never touches the other.
        /// </summary>
        public static long RaceOverallFinalLapsAnnouncedStartingLap
        {
            get { return _announcerSetting.RaceOverallFinalLapsAnnouncedStartingLap; }
            set
            {
                if (_announcerSetting.RaceOverallFinalLapsAnnouncedStartingLap != value)
                {
                    _announcerSetting.RaceOverallFinalLapsAnnouncedStartingLap = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceClockMinutesRemainingAnnounced
        {
            get { return _announcerSetting.IsRaceClockMinutesRemainingAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceClockMinutesRemainingAnnounced != value)
                {
                    _announcerSetting.IsRaceClockMinutesRemainingAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Any long is accepted as the starting minute, and the setter does not relate it to
        /// IsRaceClockMinutesRemainingAnnounced.
        /// </summary>
        public static long RaceClockMinutesRemainingAnnouncedStartingAtMinute
        {
            get { return _announcerSetting.RaceClockMinutesRemainingAnnouncedStartingAtMinute; }
            set
            {
                if (_announcerSetting.RaceClockMinutesRemainingAnnouncedStartingAtMinute != value)
                {
                    _announcerSetting.RaceClockMinutesRemainingAnnouncedStartingAtMinute = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceClockAnnounceFifteenSecondIntervals
        {
            get { return _announcerSetting.IsRaceClockAnnounceFifteenSecondIntervals; }
            set
            {
                if (_announcerSetting.IsRaceClockAnnounceFifteenSecondIntervals != value)
                {
                    _announcerSetting.IsRaceClockAnnounceFifteenSecondIntervals = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceFinishCountdownSecondsAnnounced
        {
            get { return _announcerSetting.IsRaceFinishCountdownSecondsAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceFinishCountdownSecondsAnnounced != value)
                {
                    _announcerSetting.IsRaceFinishCountdownSecondsAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Compared only with its own previous value. Writing it while
        /// IsRaceFinishCountdownSecondsAnnounced is false still stores it and calls the update.
        /// </summary>
        public static long RaceFinishCountdownSecondsAnnouncedStart
        {
            get { return _announcerSetting.RaceFinishCountdownSecondsAnnouncedStart; }
            set
            {
                if (_announcerSetting.RaceFinishCountdownSecondsAnnouncedStart != value)
                {
                    _announcerSetting.RaceFinishCountdownSecondsAnnouncedStart = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceDriverAnnouncedOnFinish
        {
            get { return _announcerSetting.IsRaceDriverAnnouncedOnFinish; }
            set
            {
                if (_announcerSetting.IsRaceDriverAnnouncedOnFinish != value)
                {
                    _announcerSetting.IsRaceDriverAnnouncedOnFinish = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Another raw long ID; a change makes one update call carrying the whole object.
        /// </summary>
        public static long RaceDriverAnnouncedOnFinishTypeID
        {
            get { return _announcerSetting.RaceDriverAnnouncedOnFinishTypeID; }
            set
            {
                if (_announcerSetting.RaceDriverAnnouncedOnFinishTypeID != value)
                {
                    _announcerSetting.RaceDriverAnnouncedOnFinishTypeID = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceFinishingTimesAnnounced
        {
            get { return _announcerSetting.IsRaceFinishingTimesAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceFinishingTimesAnnounced != value)
                {
                    _announcerSetting.IsRaceFinishingTimesAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceDriversFinishedAnnounced
        {
            get { return _announcerSetting.IsRaceDriversFinishedAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceDriversFinishedAnnounced != value)
                {
                    _announcerSetting.IsRaceDriversFinishedAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        public static bool IsRaceCompleteAnnounced
        {
            get { return _announcerSetting.IsRaceCompleteAnnounced; }
            set
            {
                if (_announcerSetting.IsRaceCompleteAnnounced != value)
                {
                    _announcerSetting.IsRaceCompleteAnnounced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// The enable flag and the text below it are independent fields, so the text can be changed
        /// while the flag is false and the flag can be on while the text is null.
        /// </summary>
        public static bool IsCustomAnnouncement1Announced
        {
            get { return _announcerSetting.IsCustomAnnouncement1Announced; }
            set
            {
                if (_announcerSetting.IsCustomAnnouncement1Announced != value)
                {
                    _announcerSetting.IsCustomAnnouncement1Announced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// String != compares characters ordinally, so assigning a different string instance with
        /// the same text makes no call, while text differing only in letter case does. Assigning
        /// null over stored text counts as a change and is passed on.
        /// </summary>
        public static string CustomAnnouncement1
        {
            get { return _announcerSetting.CustomAnnouncement1; }
            set
            {
                if (_announcerSetting.CustomAnnouncement1 != value)
                {
                    _announcerSetting.CustomAnnouncement1 = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Same shape as IsCustomAnnouncement1Announced, acting on its own field only.
        /// </summary>
        public static bool IsCustomAnnouncement2Announced
        {
            get { return _announcerSetting.IsCustomAnnouncement2Announced; }
            set
            {
                if (_announcerSetting.IsCustomAnnouncement2Announced != value)
                {
                    _announcerSetting.IsCustomAnnouncement2Announced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Same ordinal string comparison as CustomAnnouncement1; the three custom texts are stored
        /// and compared separately.
        /// </summary>
        public static string CustomAnnouncement2
        {
            get { return _announcerSetting.CustomAnnouncement2; }
            set
            {
                if (_announcerSetting.CustomAnnouncement2 != value)
                {
                    _announcerSetting.CustomAnnouncement2 = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        public static bool IsCustomAnnouncement3Announced
        {
            get { return _announcerSetting.IsCustomAnnouncement3Announced; }
            set
            {
                if (_announcerSetting.IsCustomAnnouncement3Announced != value)
                {
                    _announcerSetting.IsCustomAnnouncement3Announced = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
        /// <summary>
        /// Last custom text. Each change, including one that only adds or removes a character,
        /// makes its own update call.
        /// </summary>
        public static string CustomAnnouncement3
        {
            get { return _announcerSetting.CustomAnnouncement3; }
            set
            {
                if (_announcerSetting.CustomAnnouncement3 != value)
                {
                    _announcerSetting.CustomAnnouncement3 = value;
                    DataManager.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Timing-column properties read through ?. and ??, so a null _timingColumnSetting reads as
        /// false here and as 0 for the order numbers below instead of throwing.
        /// </summary>
        public static bool QueueStartCheckboxVisible
        {
            get { return _timingColumnSetting?.QueueStartCheckboxVisible ?? false; }
            set
            {
                // While _timingColumnSetting is null the assigned value is dropped; it is not kept
                // anywhere, a later read still returns false, and nothing reapplies it once an
                // object is assigned.
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.QueueStartCheckboxVisible != value)
                {
                    _timingColumnSetting.QueueStartCheckboxVisible = value;
                    // The timing-column object goes to UpdateTimingColumnSetting, not the
                    // announcer update, and again the whole object is passed.
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    // Runs only after UpdateTimingColumnSetting returns. If that call throws, the
                    // field has already changed but OnTimingColumnSettingsChange is not called.
                    OnTimingColumnSettingsChange();
                }
            }
        }
        public static long QueueStartCheckboxOrderNumber
        {
            // Returns 0 when no column object exists, so a missing object reads the same as a
            // stored order number of 0.
            get { return _timingColumnSetting?.QueueStartCheckboxOrderNumber ?? 0; }
            set
            {
                if (_timingColumnSetting == null) return;
                // Order numbers are stored as given, with no check against other columns' numbers.
                // Two columns can hold the same value, and the setter never shifts the others.
                if (_timingColumnSetting.QueueStartCheckboxOrderNumber != value)
                {
                    _timingColumnSetting.QueueStartCheckboxOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Example: with _timingColumnSetting null, assigning 3 returns at the guard and a read
        /// gives 0. Once an object exists, assigning 3 over a stored 2 stores 3, makes one
        /// UpdateTimingColumnSetting call, then one OnTimingColumnSettingsChange call.
        /// </summary>
        public static long PositionOrderNumber
        {
            get { return _timingColumnSetting?.PositionOrderNumber ?? 0; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.PositionOrderNumber != value)
                {
                    _timingColumnSetting.PositionOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Visibility and order number are separate fields, so hiding the column keeps
        /// TransPaceOrderNumber as it was.
        /// </summary>
        public static bool TransPaceVisible
        {
            get { return _timingColumnSetting?.TransPaceVisible ?? false; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TransPaceVisible != value)
                {
                    _timingColumnSetting.TransPaceVisible = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// A change here, like any column change, triggers both the update call and the change
        /// method. Assigning the stored number triggers neither.
        /// </summary>
        public static long TransPaceOrderNumber
        {
            get { return _timingColumnSetting?.TransPaceOrderNumber ?? 0; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.TransPaceOrderNumber != value)
                {
                    _timingColumnSetting.TransPaceOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
        /// <summary>
        /// Same null guard and change check as the other column order numbers; any long, including
        /// negative, is stored.
        /// </summary>
        public static long CarNumberOrderNumber
        {
            get { return _timingColumnSetting?.CarNumberOrderNumber ?? 0; }
            set
            {
                if (_timingColumnSetting == null) return;
                if (_timingColumnSetting.CarNumberOrderNumber != value)
                {
                    _timingColumnSetting.CarNumberOrderNumber = value;
                    DataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingsChange();
                }
            }
        }
    }
}
