/*
 * Presents one entry in an event's list of adjustments and status marks as read-only values for a
 * bound view. The constructor stores a recorded race adjustment, which may be null, together with
 * status flags and the round, race, classes, driver and registration the entry refers to. It then
 * derives a sort key from the registration's permanent number once. Each property reads straight
 * from these stored objects, and a recorded adjustment takes precedence over the flags wherever
 * both could supply a value.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventAdjustmentViewModel : ViewModelBase
    {
        private EventAdjustmentsViewModel _eventAdjustmentsViewModel;

        /// <summary>
        /// These status flags and the disqualification reason are consulted only when no race
        /// adjustment is stored, as AdjustmentTypeDisplay and Notes show.
        /// </summary>
        private bool _isDisqualified;
        private string _disqualifiedReason;
        private bool _isDidNotStart;
        private bool _isFalseStart;
        private bool _isDidNotFinish;
        /// <summary>
        /// May be null. When it is set, it supplies the type, field type, number, notes and
        /// timestamp, and the flag-based fallbacks are never reached.
        /// </summary>
        private RaceAdjustment _raceAdjustment;
        private Round _round;
        private Race _race;
        /// <summary>
        /// This is the class attached to the race, used only to build RoundRaceDisplay. It is kept
        /// apart from _raceClass, which drives the class colour and name and may be null.
        /// </summary>
        private RaceClass _raceRaceClass;
        private RaceClass _raceClass;
        private EventRegistration _eventRegistration;

        /// <summary>
        /// Computed once in Initialize and never recomputed, so it reflects the permanent number as
        /// it was at construction.
        /// </summary>
        private long _sortPermanentNumber;
        private Driver _driver;

        public string RoundRaceDisplay
        {
            get
            {
                return DisplayHelper.RoundRaceDisplay(_round, _race, _raceRaceClass);
            }
        }

        public long RoundOrderNumber
        {
            get
            {
                // _round and _race are dereferenced without a null check, so both must be supplied
                // for these order numbers to be read.
                return _round.OrderNumber;
            }
        }
        public long RaceOrderNumber
        {
            get
            {
                return _race.OrderNumber;
            }
        }

        public string PrimaryColor
        {
            get
            {
                return _eventRegistration.PrimaryColor;
            }
        }
        public string SecondaryColor
        {
            get
            {
                return _eventRegistration.SecondaryColor;
            }
        }
        public string PermanentNumber
        {
            get
            {
                return _eventRegistration.PermanentNumber;
            }
        }

        public long SortPermanentNumber
        {
            get
            {
                return _sortPermanentNumber;
            }
        }

        public string DriverFirstName
        {
            get
            {
                return _driver.FirstName;
            }
        }
        public string DriverLastName
        {
            get
            {
                return _driver.LastName;
            }
        }
        public string DriverNickName
        {
            get
            {
                return _driver.NickName;
            }
        }

        public string RaceClassColor
        {
            get
            {
                // With no class, the colour falls back to the literal "Transparent", while
                // RaceClassName returns null.
                if (_raceClass == null)
                    return "Transparent";
                else
                    return _raceClass.Color;
            }
        }
        public string RaceClassName
        {
            get
            {
                if (_raceClass == null)
                    return null;
                else
                    return _raceClass.Name;
            }
        }

        public string AdjustmentTypeDisplay
        {
            get
            {
                // The checks run in a fixed order: a stored adjustment wins, then DQ, DNS, FS and
                // DNF. For example, an entry that is both disqualified and marked DNF shows "DQ",
                // and an entry with none of these shows an empty string.
                if (_raceAdjustment != null)
                    return DisplayHelper.AdjustmentTypeDisplay(_raceAdjustment.AdjustmentType, _raceAdjustment.LongNumber, _raceAdjustment.DecimalNumber);
                if (_isDisqualified)
                    return "DQ";
                if (_isDidNotStart)
                    return "DNS";
                if (_isFalseStart)
                    return "FS";
                if (_isDidNotFinish)
                    return "DNF";
                return string.Empty;
            }
        }

        public AdjustmentFieldType? AdjustmentFieldType
        {
            get
            {
                // Null here means the entry came from the status flags rather than from a recorded
                // adjustment.
                if (_raceAdjustment != null)
                    return _raceAdjustment.AdjustmentFieldType;
                return null;
            }
        }

        public string AdjustmentNumberDisplay
        {
            get
            {
                if (_raceAdjustment != null)
                    return DisplayHelper.AdjustmentNumberDisplay(_raceAdjustment.AdjustmentFieldType, _raceAdjustment.LongNumber, _raceAdjustment.DecimalNumber);
                return string.Empty;
            }
        }

        public string Notes
        {
            get
            {
                if (_raceAdjustment != null)
                    return _raceAdjustment.Notes;
                // The reason is returned only for disqualified entries. A DNS, FS or DNF entry
                // without an adjustment has empty notes, even if a reason was passed in.
                if (_isDisqualified)
                    return _disqualifiedReason;
                return string.Empty;
            }
        }

        public DateTime? DateTimeUTC
        {
            get
            {
                if (_raceAdjustment != null)
                    return _raceAdjustment.DateTimeUTC;
                return null;
            }
        }

        public EventAdjustmentViewModel(EventAdjustmentsViewModel eventAdjustmentsViewModel,
                                        bool isDisqualified,
                                        string disqualifiedReason,
                                        bool isDidNotStart,
                                        bool isFalseStart,
                                        bool isDidNotFinish,
                                        RaceAdjustment raceAdjustment,
                                        Round round,
                                        Race race,
                                        RaceClass raceRaceClass,
                                        Driver driver,
                                        RaceClass raceClass,
                                        EventRegistration eventRegistration)
        {
            // Fields are assigned only here, and this class never calls NotifyPropertyChanged, so
            // showing different values needs a new instance.
            _isDisqualified = isDisqualified;
            _disqualifiedReason = disqualifiedReason;
            _isDidNotStart = isDidNotStart;
            _isFalseStart = isFalseStart;
            _isDidNotFinish = isDidNotFinish;
            _eventAdjustmentsViewModel = eventAdjustmentsViewModel;
            _raceAdjustment = raceAdjustment;
            _round = round;
            _race = race;
            _raceRaceClass = raceRaceClass;
            _driver = driver;
            _raceClass = raceClass;
            _eventRegistration = eventRegistration;

            Initialize();
        }


        private void Initialize()
        {
            // Runs from the constructor, so eventRegistration must be non-null at construction.
            // The converted number gives SortPermanentNumber a long key for ordering, separate
            // from the display string in PermanentNumber.
            _sortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber);
        }
    }
}
