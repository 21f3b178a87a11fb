/*
 * Represents one race a driver entered, as a row in that driver's race history. It combines the
 * event, round, race, race class and race entry with the registration's optional global
 * manufacturer and chassis manufacturer. DriverRaceHistoryViewModel builds these rows and sorts
 * them by EventStartDate, RoundOrderNumber and RaceOrderNumber. It also reads RaceLID, EventLID,
 * RoundLID, StartType and IsRaceResultAvailable from the selected row to send results and open
 * reports. Each property reads through to the stored objects on every get, and timing values stay
 * hidden until the race is complete.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverRaceHistoryItemViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// These references are assigned once in the constructor and never replaced.
        /// </summary>
        private Event _trackEvent;
        private Round _round;
        private Race _race;
        private RaceClass _raceClass;
        private RaceEntry _raceEntry;
        /// <summary>
        /// Either manufacturer may be null when the registration's ID matched nothing, and the name
        /// properties then return null.
        /// </summary>
        private GlobalManufacturer _globalManufacturer;
        private GlobalChassisManufacturer _globalChassisManufacturer;
        #endregion
        #region Public Properties
        public string EventName
        {
            get
            {
                return _trackEvent.Name;
            }
        }
        public DateTime EventStartDate
        {
            get
            {
                return _trackEvent.StartDateTime;
            }
        }
        public long EventLID
        {
            get
            {
                return _trackEvent.LID;
            }
        }
        public string RoundName
        {
            get
            {
                // DisplayHelper formats this from the round type and its per-type number, not from
                // RoundOrderNumber.
                return DisplayHelper.RoundLetterTypeOrderNumberDisplay(_round.Type, _round.TypeOrderNumber);
            }
        }
        public long RoundLID
        {
            get
            {
                return _round.LID;
            }
        }
        public long RoundOrderNumber
        {
            get
            {
                // The overall round order is the second sort key, after the event start date, in
                // the history list.
                return _round.OrderNumber;
            }
        }
        public long RaceOrderNumber
        {
            get
            {
                // The race order is the third and last sort key, after the event start date and
                // the round order.
                return _race.OrderNumber;
            }
        }
        public string Name
        {
            get
            {
                // Falls back to the race class name only when the race name is null.
                return _race.Name ?? _raceClass.Name;
            }
        }
        public string Information
        {
            get
            {
                return DisplayHelper.RaceInformationDisplay(_race);
            }
        }
        public long RaceLID
        {
            get
            {
                return _race.LID;
            }
        }
        public string RaceClassColor
        {
            get
            {
                // A missing race class gives the literal colour name Transparent.
                if (_raceClass == null)
                {
                    return "Transparent";
                }
                return _raceClass.Color;
            }
        }
        public string RaceClassName
        {
            get
            {
                if (_raceClass == null)
                {
                    return string.Empty;
                }
                return _raceClass.Name;
            }
        }
        public StartType? StartType
        {
            get
            {
                return _race.StartType;
            }
        }
        public string FinalPositionOverall
        {
            get
            {
                // An absent position is displayed as an empty string rather than a number.
                if (!_raceEntry.FinalPositionOverall.HasValue)
                {
                    return string.Empty;
                }
                return _raceEntry.FinalPositionOverall.Value.ToString();
            }
        }
        public string FinalPositionInClass
        {
            get
            {
                if (!_raceEntry.FinalPositionInClass.HasValue)
                {
                    return string.Empty;
                }
                return _raceEntry.FinalPositionInClass.Value.ToString();
            }
        }
        public bool IsRaceResultAvailable
        {
            get
            {
                // This flag decides whether the history view opens a race result report (true) or
                // a lineup report (false) for the selected row.
                if (_raceEntry == null || !_raceEntry.FinalPositionOverall.HasValue)
                {
                    return false;
                }
                return true;
            }
        }
        public string Result
        {
            get
            {
                // No result text is shown until the race is complete. After that, DisplayHelper
                // chooses the text from the entry's status flags, laps and time.
                if (!_race.IsComplete)
                {
                    return string.Empty;
                }
                return DisplayHelper.RaceResult(_raceEntry.IsDisqualified, _raceEntry.CompletedLaps, _raceEntry.CompletedTime, _raceEntry.IsDidNotStart, _raceEntry.IsFalseStart, _raceEntry.IsDidNotFinish);
            }
        }
        public decimal? ReactionTime
        {
            get
            {
                // Reaction and elapsed times are null for an incomplete race, whatever the entry
                // holds.
                if (!_race.IsComplete)
                {
                    return null;
                }
                return _raceEntry.ReactionTime;
            }
        }
        public decimal? FinalElapsedTime
        {
            get
            {
                if (!_race.IsComplete)
                {
                    return null;
                }
                return _raceEntry.FinalElapsedTime;
            }
        }
        public string GlobalManufacturerName
        {
            get
            {
                // The null-conditional access returns null when no manufacturer was matched.
                return _globalManufacturer?.Name;
            }
        }
        public string GlobalChassisManufacturerName
        {
            get
            {
                return _globalChassisManufacturer?.Name;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The manufacturers may be null, while the event, round, race, class and entry are
        /// expected to be present, because the other properties read them without null tests.
        /// </summary>
        public DriverRaceHistoryItemViewModel(Event trackEvent,
                                              Round round,
                                              Race race,
                                              RaceClass raceClass,
                                              RaceEntry raceEntry,
                                              GlobalManufacturer globalManufacturer,
                                              GlobalChassisManufacturer globalChassisManufacturer)
        {
            _trackEvent = trackEvent;
            _round = round;
            _race = race;
            _raceClass = raceClass;
            _raceEntry = raceEntry;
            _globalManufacturer = globalManufacturer;
            _globalChassisManufacturer = globalChassisManufacturer;
        }
        #endregion
    }
}
