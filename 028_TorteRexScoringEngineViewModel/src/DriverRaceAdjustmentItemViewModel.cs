/*
 * Wraps one race adjustment together with the event, round, race, race class and race entry it
 * belongs to, and exposes read-only display values for one row of a driver's adjustment list.
 * Every property reads through to the stored model objects on each get, so a row shows later
 * changes to those objects but raises no change notification for them. DisplayHelper does the
 * formatting of round names, race information, results and adjustment values. Timing values stay
 * hidden until the race is marked complete, and a missing race class shows as the colour name
 * Transparent and an empty class name.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverRaceAdjustmentItemViewModel : ViewModelBase
    {
        #region Private Members
        /// <summary>
        /// These references are set once by the constructor and never reassigned, so the row always
        /// describes the same adjustment.
        /// </summary>
        private Event _trackEvent;
        private Round _round;
        private Race _race;
        private RaceClass _raceClass;
        private RaceEntry _raceEntry;
        private RaceAdjustment _raceAdjustment;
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
        /// <summary>
        /// DisplayHelper builds this from the round's type and its order number within that type.
        /// It does not use the overall OrderNumber that RoundOrderNumber exposes.
        /// </summary>
        public string RoundName
        {
            get
            {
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
                // This is the round's overall order in the event, unlike the per-type number used
                // in RoundName.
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
        public string Name
        {
            get
            {
                // The race's own name is used when it is set. The race class name is used only
                // when the race name is null, so an empty race name is kept as it is.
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
                // With no race class, the literal colour name Transparent is returned instead of a
                // class colour.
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
                // A null position shows as an empty string. Otherwise the number is shown with
                // default formatting, so 3 becomes "3".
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
                // A result counts as available only when an entry exists and it has an overall
                // position. The in-class position is not checked.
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
                // Incomplete races show no result text. For a complete race, DisplayHelper picks
                // the text from the entry's disqualification, laps, time, did-not-start,
                // false-start and did-not-finish values.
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
                // As with Result, the reaction time stays null until the race is complete, even if
                // the entry already holds a value.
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
                // The elapsed time is also withheld as null for an incomplete race.
                if (!_race.IsComplete)
                {
                    return null;
                }
                return _raceEntry.FinalElapsedTime;
            }
        }
        public string AdjustmentTypeDisplay
        {
            get
            {
                // DisplayHelper describes the adjustment from its type plus both the long and the
                // decimal number.
                return DisplayHelper.AdjustmentTypeDisplay(_raceAdjustment.AdjustmentType, _raceAdjustment.LongNumber, _raceAdjustment.DecimalNumber);
            }
        }
        public AdjustmentFieldType AdjustmentFieldType
        {
            get
            {
                return _raceAdjustment.AdjustmentFieldType;
            }
        }
        public string AdjustmentNumberDisplay
        {
            get
            {
                // The field type is passed with both numbers so DisplayHelper can form the shown
                // value from the matching field.
                return DisplayHelper.AdjustmentNumberDisplay(_raceAdjustment.AdjustmentFieldType, _raceAdjustment.LongNumber, _raceAdjustment.DecimalNumber);
            }
        }
        public string Notes
        {
            get
            {
                return _raceAdjustment.Notes;
            }
        }
        public DateTime DateTimeUTC
        {
            get
            {
                return _raceAdjustment.DateTimeUTC;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Stores the six objects as given, without checks. Only RaceClassColor, RaceClassName and
        /// IsRaceResultAvailable test for null, so the other arguments are expected to be non-null
        /// whenever their properties are read.
        /// </summary>
        public DriverRaceAdjustmentItemViewModel(Event trackEvent,
                                                 Round round,
                                                 Race race,
                                                 RaceClass raceClass,
                                                 RaceEntry raceEntry,
                                                 RaceAdjustment raceAdjustment)
        {
            _trackEvent = trackEvent;
            _round = round;
            _race = race;
            _raceClass = raceClass;
            _raceEntry = raceEntry;
            _raceAdjustment = raceAdjustment;
        }
        #endregion
    }
}
