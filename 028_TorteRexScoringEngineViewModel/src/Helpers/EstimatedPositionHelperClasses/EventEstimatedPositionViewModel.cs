/*
 * Represents one driver's row in an estimated event standing. It merges best results stored from
 * earlier rounds with the driver's live race entry when one is attached. Each stored best is kept
 * twice: as a display string with the round it came from, and as a numeric or flag form used for
 * comparison. When _raceEntryLiveViewModel is non-null, the Best* getters weigh the live value
 * against the stored one: disqualification decides first, then laps, time or average. Live-derived
 * values are labelled with ScoringEngineGlobal.SelectedRound.TypeOrderNumber. Without a live entry
 * the getters return stored values, and name, number and colors fall back to the registration and
 * driver records.
 */
using System.Collections.Generic;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        private EventType _eventType;
        /// <summary>
        /// The driver's entry in the race now running, or null when the driver is not in it.
        /// IsInRace, RowColor and every live-versus-stored choice in the getters key off this one
        /// reference, so attaching or clearing it changes what most getters return.
        /// </summary>
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;
        /// <summary>
        /// Registration, driver and country back the identity and name getters. Those getters
        /// dereference the registration and driver without null checks, so both must be set before
        /// they are read.
        /// </summary>
        private EventRegistration _eventRegistration;
        private Driver _driver;
        private DriverProfile _driverProfile;
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;
        private Country _country;
        private CombinedClassesTieBreakerRule _combinedClassesTieBreakerRule;
        private LetterDoubleMainResultTieBreakerRule _letterDoubleMainTieBreakerRule;
        private LetterTripleMainResultTieBreakerRule _letterTripleMainTieBreakerRule;
        private List<Race> _races;
        private List<RaceEntry> _raceEntries;
        /// <summary>
        /// Held apart from _position and exposed through StackingPosition.
        /// </summary>
        private int _stackingPosition;

        /// <summary>
        /// Free-form result text exposed through Result, whose setter raises a change notification.
        /// </summary>
        private string _result;
        private Broadcasting.Objects.Methods.EstimatedPositionDataDriverDetail _estimatedPositionDataDriverDetail;
        private bool _isVisible;
        private int _position;
        /// <summary>
        /// _position, _startingPosition and _positionChange are exposed read-only; of the three,
        /// only _positionChange decides the live row color in RowColor.
        /// </summary>
        private int _startingPosition;
        private int _positionChange;
        /// <summary>
        /// Display strings for each stored best, each paired with a RoundTypeOrderNumber string
        /// naming the round it came from. The WithRoundTypeOrderNumber getters write that round in
        /// parentheses after the value, and the Top2 and Top3 ones treat a blank string as no
        /// value.
        /// </summary>
        private string _bestResultCompletedLaps;
        private string _bestResultCompletedTime;
        private string _bestResultRoundTypeOrderNumber;
        private string _bestTop2Consecutive;
        private string _bestTop2ConsecutiveRoundTypeOrderNumber;
        private string _bestTop3Consecutive;
        private string _bestTop3ConsecutiveRoundTypeOrderNumber;
        private string _bestTop5Average;
        private string _bestTop5AverageRoundTypeOrderNumber;
        private string _bestFastestLap;
        private string _bestFastestLapRoundTypeOrderNumber;
        private string _bestSecondFastestLap;
        private string _bestSecondFastestLapRoundTypeOrderNumber;
        private string _bestThirdFastestLap;
        private string _bestThirdFastestLapRoundTypeOrderNumber;
        /// <summary>
        /// Comparison forms of the stored bests. The status flags are nullable: under == true or ==
        /// false, null matches neither test, and under GetValueOrDefault it counts as false. Laps,
        /// times and averages are compared against the live entry's Sort values, where more laps or
        /// a smaller figure wins.
        /// </summary>
        private bool? _sortBestResultIsDisqualified;
        private long _sortBestResultCompletedLaps;
        private decimal _sortBestResultCompletedTime;
        private bool? _sortBestResultIsDidNotStart;
        private bool? _sortBestResultIsFalseStart;
        private bool? _sortBestResultIsDidNotFinish;
        private bool? _sortBestTop2ConsecutiveIsDisqualified;
        private decimal _sortBestTop2Consecutive;
        private bool? _sortBestTop3ConsecutiveIsDisqualified;
        private decimal _sortBestTop3Consecutive;
        private bool? _sortBestTop5AverageIsDisqualified;
        private decimal _sortBestTop5Average;
        private bool? _sortBestFastestLapIsDisqualified;
        private decimal _sortBestFastestLap;
        private bool? _sortBestSecondFastestLapIsDisqualified;
        private decimal _sortBestSecondFastestLap;
        private bool? _sortBestThirdFastestLapIsDisqualified;
        private decimal _sortBestThirdFastestLap;
        private string _points;
        private string _pointBreakdown;
        private decimal _sortPoints;
        private long _sortPositionInSingleMain;
        private decimal _sortPointsInDoubleMain;
        private long _sortPositionInDoubleMain;
        private long _sortTotalPositionPoints;
        private long _sortPositionInTripleMain;
        private decimal _sortPointsInTripleMain;
        private string _tieBreaker;
        private bool _sortTieBreakerIsDisqualified;
        private bool _sortTieBreakerIsDidNotStart;
        private bool _sortTieBreakerIsFalseStart;
        private bool _sortTieBreakerIsDidNotFinish;
        private decimal _sortTieBreakerBestFinish;
        private long _sortTieBreakerLaps;
        private decimal _sortTieBreakerTime;
        private long _sortTieBreaker2Laps;
        private decimal _sortTieBreaker2Time;
        private long _sortAmountOfFirstPlaceFinishes;
        private long _sortAmountOfSecondPlaceFinishes;
        private long _sortAmountOfThirdPlaceFinishes;
        private string _sortPositionCountList;
        private string _positionCountListDisplay;

        #region Properties
        /// <summary>Whether or not the row is visible in the UI.</summary>
        /// <remarks>Use this to hide rows that don't match the search term in the Search box.</remarks>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                // Notifies only on a real change, so setting the same value repeatedly triggers no
                // refresh.
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.NotifyPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Read-only access to the registration record that backs this row.
        /// </summary>
        public EventRegistration EventRegistration
        {
            get
            { return this._eventRegistration; }
        }

        /// <summary>
        /// True whenever a live race entry is attached; the same null test drives the live branches
        /// of every getter below.
        /// </summary>
        public bool IsInRace
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Live rows are colored by _positionChange: 0 gives Yellow, a negative value such as -2
        /// gives LightGreen, and a positive one such as 3 gives Pink. Rows with no live entry stay
        /// Transparent whatever their position change.
        /// </summary>
        public string RowColor
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._positionChange == 0)
                    {
                        return "Yellow";
                    }
                    else if (this._positionChange < 0)
                    {
                        return "LightGreen";
                    }
                    else
                    {
                        return "Pink";
                    }
                }
                else
                {
                    return "Transparent";
                }
            }
        }

        /// <summary>
        /// Unlike IsVisible and Result, this setter raises no change notification; the equality
        /// check only skips a redundant assignment.
        /// </summary>
        public int StackingPosition
        {
            get
            { return this._stackingPosition; }
            set
            {
                if (this._stackingPosition != value)
                {
                    this._stackingPosition = value;
                }
            }
        }

        /// <summary>
        /// Position, StartingPosition and PositionChange have no setters, so their backing fields
        /// change only from within the class.
        /// </summary>
        public int Position
        {
            get
            {
                return this._position;
            }
        }

        public int StartingPosition
        {
            get
            {
                return this._startingPosition;
            }
        }

        public int PositionChange
        {
            get
            {
                return this._positionChange;
            }
        }

        public long EventRegistrationDriverLID
        {
            get
            { return _eventRegistration.DriverLID; }
        }

        public long EventRegistrationRaceClassLID
        {
            get
            { return _eventRegistration.RaceClassLID; }
        }

        /// <summary>
        /// DriverLID, DriverID and CalneVoPilotID read straight through _driver; DriverID and
        /// CalneVoPilotID pass nullable IDs on, so null means the driver record holds none.
        /// </summary>
        public long DriverLID
        {
            get
            { return _driver.LID; }
        }

        public long? DriverID
        {
            get
            { return _driver.ID; }
        }

        public long? CalneVoPilotID
        {
            get
            { return _driver.CalneVoPilotID; }
        }

        /// <summary>
        /// PermanentNumber, PrimaryColor and SecondaryColor all prefer the live entry and fall back
        /// to the registration only when the driver is not in the current race.
        /// </summary>
        public string PermanentNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.PermanentNumber;
                }
                else
                {
                    return this._eventRegistration.PermanentNumber;
                }
            }
        }

        public string PrimaryColor
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.PrimaryColor;
                }
                else
                {
                    return this._eventRegistration.PrimaryColor;
                }
            }
        }

        public string SecondaryColor
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.SecondaryColor;
                }
                else
                {
                    return this._eventRegistration.SecondaryColor;
                }
            }
        }

        /// <summary>
        /// With a live entry, its DriverName is used as is; otherwise DisplayHelper formats the
        /// stored driver record.
        /// </summary>
        public string DriverName
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.DriverName;
                }
                else
                {
                    return DisplayHelper.DriverNameDisplay(_driver);
                }

            }
        }

        /// <summary>
        /// Last-name-first ordering is applied only to the stored driver. A driver in the live race
        /// gets the live entry's DriverName unchanged, so the format differs between live and
        /// non-live rows.
        /// </summary>
        public string DriverNameLastFirst
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.DriverName;
                }
                else
                {
                    return DisplayHelper.DriverNameDisplay(_driver, null, null, null, false, false, NameDisplayOrder.LastWCommaFirstWNick);
                }
            }
        }

        /// <summary>
        /// The country is likewise added only when no live entry is attached, since the live branch
        /// returns the plain live DriverName.
        /// </summary>
        public string DriverNameWithCountry
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    return this._raceEntryLiveViewModel.DriverName;
                }
                else
                {
                    return DisplayHelper.DriverNameDisplay(_driver, this._country);
                }
            }
        }

        public string FirstName
        {
            get
            { return _driver.FirstName; }
        }

        public string LastName
        {
            get
            { return _driver.LastName; }
        }

        public string NickName
        {
            get
            { return _driver.NickName; }
        }

        public string Result
        {
            get
            { return this._result; }
            set
            {
                // Notifies only on change; strings are compared by value.
                if (this._result != value)
                {
                    this._result = value;
                    NotifyPropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Chooses between the live run and the stored best race result. Disqualification is
        /// weighed first: a clean live run beats a disqualified stored best, and a disqualified
        /// live run yields to a clean stored best. Otherwise more laps wins, then fewer seconds at
        /// equal laps. For example, a stored 12 laps in 300.5 s against a live 12 laps in 298.1 s
        /// shows the live Pace; with 11 live laps the stored result is formatted by
        /// DisplayHelper.RaceResult.
        /// </summary>
        public string BestResult
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {

                    // While the race is still running, the projected SortPaceLaps and
                    // SortPaceTotalTimeSeconds are compared. After completion the final
                    // SortCompletedLaps and SortCompletedTime are used instead. Either way the
                    // live side is shown through Pace.
                    if (this._raceEntryLiveViewModel.IsComplete == false)
                    {
                        // == true on the nullable flag is false for null, so an unset stored flag
                        // never takes this shortcut.
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            // If both runs are disqualified, or the stored flag is null, neither
                            // shortcut returns and the lap and time comparison below decides.
                            if (_sortBestResultIsDisqualified == false)
                            {
                                // Reads .Value on all four stored flags, so they must be set on
                                // this path. The round argument is null, so the earlier result
                                // shows without a round label.
                                return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, _sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, null, true);
                            }
                        }

                        // Ties on both laps and time fall through to the stored result, so the
                        // earlier round keeps the display when the live run only matches it.
                        if (this._raceEntryLiveViewModel.SortPaceLaps > this._sortBestResultCompletedLaps)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }
                        else if (this._raceEntryLiveViewModel.SortPaceLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortPaceTotalTimeSeconds < this._sortBestResultCompletedTime)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }

                        // Reached when the stored run is at least as good: more laps, or equal
                        // laps with a time no greater than the live one.
                        return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, this._sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, null, true);
                    }
                    else
                    {
                        // Same disqualification rules as the running case; only the compared
                        // values change to the final completed laps and time.
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            if (_sortBestResultIsDisqualified == false)
                            {
                                return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, _sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, null, true);
                            }
                        }

                        // Example: stored 15 laps against a final 16 laps shows the live Pace even
                        // if its time is longer, because laps are compared before time.
                        if (this._raceEntryLiveViewModel.SortCompletedLaps > this._sortBestResultCompletedLaps)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }
                        else if (this._raceEntryLiveViewModel.SortCompletedLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortCompletedTime < this._sortBestResultCompletedTime)
                        {
                            return this._raceEntryLiveViewModel.Pace;
                        }

                        return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, this._sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, null, true);
                    }



                }
                else
                {
                    // With no live entry, a null disqualified flag counts as not disqualified. The
                    // other three flags also count as false when null.
                    return DisplayHelper.RaceResult((this._sortBestResultIsDisqualified.HasValue && this._sortBestResultIsDisqualified.Value), this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.GetValueOrDefault(), this._sortBestResultIsFalseStart.GetValueOrDefault(), this._sortBestResultIsDidNotFinish.GetValueOrDefault(), null, true);
                }
            }
        }

        /// <summary>
        /// Same choice as BestResult, but the result carries the round it came from in parentheses.
        /// Live values take the selected round's TypeOrderNumber, and stored ones pass
        /// _bestResultRoundTypeOrderNumber to DisplayHelper.RaceResult. For example, a winning live
        /// Pace in round 3 reads as the Pace followed by " (3)".
        /// </summary>
        public string BestResultWithRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsComplete == false)
                    {
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            if (_sortBestResultIsDisqualified == false)
                            {
                                return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, _sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, this._bestResultRoundTypeOrderNumber, true);
                            }
                        }

                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }


                        // As in BestResult, laps decide first and equal laps fall to the lower
                        // total seconds.
                        if (this._raceEntryLiveViewModel.SortPaceLaps > this._sortBestResultCompletedLaps)
                        {

                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";

                        }
                        else if (this._raceEntryLiveViewModel.SortPaceLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortPaceTotalTimeSeconds < this._sortBestResultCompletedTime)
                        {
                            // On equal laps with a lower time, an empty live Pace gives an empty
                            // cell rather than a bare round label such as " (3)".
                            if (this._raceEntryLiveViewModel.Pace != string.Empty)
                            {
                                return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }

                        return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, this._sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, this._bestResultRoundTypeOrderNumber, true);
                    }
                    else
                    {
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            if (_sortBestResultIsDisqualified == false)
                            {
                                return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, _sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, this._bestResultRoundTypeOrderNumber, true);
                            }
                        }

                        // After completion the final laps and time are compared, and a live winner
                        // is labelled with the selected round.
                        if (this._raceEntryLiveViewModel.SortCompletedLaps > this._sortBestResultCompletedLaps)
                        {
                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                        else if (this._raceEntryLiveViewModel.SortCompletedLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortCompletedTime < this._sortBestResultCompletedTime)
                        {
                            return this._raceEntryLiveViewModel.Pace + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }


                        // The stored result keeps its own round number, so a best from an earlier
                        // round stays labelled with that round.
                        return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.Value, this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.Value, this._sortBestResultIsFalseStart.Value, this._sortBestResultIsDidNotFinish.Value, this._bestResultRoundTypeOrderNumber, true);
                    }

                }
                else
                {
                    // As in BestResult, every null status flag counts as false here, so a row
                    // with no earlier round does not throw.
                    return DisplayHelper.RaceResult(this._sortBestResultIsDisqualified.GetValueOrDefault(), this._bestResultCompletedLaps, this._bestResultCompletedTime, this._sortBestResultIsDidNotStart.GetValueOrDefault(), this._sortBestResultIsFalseStart.GetValueOrDefault(), this._sortBestResultIsDidNotFinish.GetValueOrDefault(), this._bestResultRoundTypeOrderNumber, true);
                }
            }
        }

        /// <summary>
        /// Returns only the round label of the result BestResultWithRoundTypeOrderNumber picks, as
        /// a string: the selected round's number when the live run wins, and the stored round
        /// otherwise. The branches mirror BestResult, so the two getters must be changed together
        /// to stay consistent.
        /// </summary>
        public string BestResultRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsComplete == false)
                    {
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            if (_sortBestResultIsDisqualified == false)
                            {
                                return this._bestResultRoundTypeOrderNumber;
                            }
                        }


                        // Both the running and the completed branches fall back to the stored
                        // round on ties, matching BestResult.
                        if (this._raceEntryLiveViewModel.SortPaceLaps > this._sortBestResultCompletedLaps)
                        {
                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }
                        else if (this._raceEntryLiveViewModel.SortPaceLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortPaceTotalTimeSeconds < this._sortBestResultCompletedTime)
                        {

                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }

                        return this._bestResultRoundTypeOrderNumber;
                    }
                    else
                    {
                        if (_raceEntryLiveViewModel.IsDisqualified == false && _sortBestResultIsDisqualified == true)
                        {
                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }
                        else if (_raceEntryLiveViewModel.IsDisqualified == true)
                        {
                            if (_sortBestResultIsDisqualified == false)
                            {
                                return this._bestResultRoundTypeOrderNumber;

                            }
                        }

                        if (this._raceEntryLiveViewModel.SortCompletedLaps > this._sortBestResultCompletedLaps)
                        {
                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }
                        else if (this._raceEntryLiveViewModel.SortCompletedLaps == this._sortBestResultCompletedLaps && this._raceEntryLiveViewModel.SortCompletedTime < this._sortBestResultCompletedTime)
                        {
                            return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                        }

                        return this._bestResultRoundTypeOrderNumber;
                    }
                }
                else
                {
                    // Without a live entry the stored round string is returned, and an empty one
                    // stays empty.
                    if (this._bestResultRoundTypeOrderNumber != string.Empty)
                    {
                        return this._bestResultRoundTypeOrderNumber;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the better of the live and stored best Top2Consecutive figures, where the smaller
        /// one wins. A clean live value beats a disqualified stored one, and a disqualified live
        /// value yields to a clean stored one. Otherwise the lower figure is chosen, and the
        /// winning side shows "DQ" if it is disqualified. Example: live 20.4 against stored 20.9
        /// shows the live text; live 21.0 shows the stored text.
        /// </summary>
        public string BestTop2Consecutive
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && _sortBestTop2ConsecutiveIsDisqualified == true)
                    {
                        return this._raceEntryLiveViewModel.Top2Consecutive;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        // When both are disqualified, or the stored flag is null, control reaches
                        // the comparison below.
                        if (_sortBestTop2ConsecutiveIsDisqualified == false)
                        {
                            return this._bestTop2Consecutive;
                        }
                    }


                    // A lower time from a disqualified run shows "DQ" rather than falling back
                    // to the earlier round.
                    if (this._raceEntryLiveViewModel.SortTop2Consecutive < this._sortBestTop2Consecutive)
                    {
                        if (this._raceEntryLiveViewModel.IsDisqualified)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top2Consecutive;
                        }
                    }
                    else
                    {
                        // An equal live figure keeps the stored one, and a null stored flag counts
                        // as clean.
                        if (_sortBestTop2ConsecutiveIsDisqualified.GetValueOrDefault())
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._bestTop2Consecutive;
                        }
                    }
                }
                else
                {
                    // Without a live entry only the stored flag matters, and a null flag shows the
                    // stored text.
                    if (_sortBestTop2ConsecutiveIsDisqualified.GetValueOrDefault())
                    {
                        return "DQ";
                    }
                    else
                    {
                        return this._bestTop2Consecutive;
                    }
                }
            }
        }

        /// <summary>
        /// Same choice as BestTop2Consecutive, with the round added in parentheses and "N/A"
        /// returned for blank values. Live values are labelled with the selected round. Stored
        /// values need both _bestTop2Consecutive and its round string to be non-blank. "DQ" is
        /// returned before the blank checks, so a disqualified winner shows "DQ" even when it has
        /// no value.
        /// </summary>
        public string BestTop2ConsecutiveWithRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && this._sortBestTop2ConsecutiveIsDisqualified == true)
                    {
                        if (string.IsNullOrWhiteSpace(this._raceEntryLiveViewModel.Top2Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top2Consecutive + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                    }
                    else if (this._raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        // This shortcut checks only the stored round string for blank before
                        // writing the stored value with it.
                        if (_sortBestTop2ConsecutiveIsDisqualified == false)
                        {
                            if (string.IsNullOrWhiteSpace(this._bestTop2ConsecutiveRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return this._bestTop2Consecutive + " (" + this._bestTop2ConsecutiveRoundTypeOrderNumber + ")";
                            }
                        }
                    }

                    // Only a strictly lower live figure wins; equality keeps the stored figure
                    // with its original round.
                    if (this._raceEntryLiveViewModel.SortTop2Consecutive < this._sortBestTop2Consecutive)
                    {
                        if (this._raceEntryLiveViewModel.IsDisqualified)
                        {
                            return "DQ";
                        }
                        else if (string.IsNullOrWhiteSpace(this._raceEntryLiveViewModel.Top2Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top2Consecutive + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                    }
                    else
                    {
                        if (_sortBestTop2ConsecutiveIsDisqualified.GetValueOrDefault())
                        {
                            return "DQ";
                        }
                        else if (string.IsNullOrWhiteSpace(this._bestTop2ConsecutiveRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else if (string.IsNullOrWhiteSpace(this._bestTop2Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._bestTop2Consecutive + " (" + this._bestTop2ConsecutiveRoundTypeOrderNumber + ")";
                        }
                    }
                }
                else
                {
                    if (_sortBestTop2ConsecutiveIsDisqualified.GetValueOrDefault())
                    {
                        return "DQ";
                    }
                    else if (string.IsNullOrWhiteSpace(this._bestTop2ConsecutiveRoundTypeOrderNumber))
                    {
                        return "N/A";
                    }
                    else if (string.IsNullOrWhiteSpace(this._bestTop2Consecutive))
                    {
                        return "N/A";
                    }
                    else
                    {
                        return this._bestTop2Consecutive + " (" + this._bestTop2ConsecutiveRoundTypeOrderNumber + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Gives only the round part of the BestTop2Consecutive choice, using the same branch
        /// order. Unlike the display getters, it returns a round even when the winning side is
        /// disqualified.
        /// </summary>
        public string BestTop2ConsecutiveRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && _sortBestTop2ConsecutiveIsDisqualified == true)
                    {
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        if (_sortBestTop2ConsecutiveIsDisqualified == false)
                        {
                            return this._bestTop2ConsecutiveRoundTypeOrderNumber;
                        }
                    }

                    if (this._raceEntryLiveViewModel.SortTop2Consecutive < this._sortBestTop2Consecutive)
                    {
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        return this._bestTop2ConsecutiveRoundTypeOrderNumber;
                    }
                }
                else
                {
                    return this._bestTop2ConsecutiveRoundTypeOrderNumber;
                }
            }
        }

        /// <summary>
        /// Top3 counterpart of BestTop2Consecutive, with identical rules on the Top3 fields. For
        /// example, a live 30.1 against a stored 30.1 keeps the stored text, because only a
        /// strictly lower live figure wins.
        /// </summary>
        public string BestTop3Consecutive
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && _sortBestTop3ConsecutiveIsDisqualified == true)
                    {
                        return this._raceEntryLiveViewModel.Top3Consecutive;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        if (_sortBestTop3ConsecutiveIsDisqualified == false)
                        {
                            return this._bestTop3Consecutive;
                        }
                    }


                    // When both sides are disqualified this comparison still runs, and either
                    // outcome then shows "DQ".
                    if (this._raceEntryLiveViewModel.SortTop3Consecutive < this._sortBestTop3Consecutive)
                    {
                        if (this._raceEntryLiveViewModel.IsDisqualified)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top3Consecutive;
                        }
                    }
                    else
                    {
                        if (_sortBestTop3ConsecutiveIsDisqualified.GetValueOrDefault())
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._bestTop3Consecutive;
                        }
                    }
                }
                else
                {
                    if (_sortBestTop3ConsecutiveIsDisqualified.GetValueOrDefault())
                    {
                        return "DQ";
                    }
                    else
                    {
                        return this._bestTop3Consecutive;
                    }
                }
            }
        }

        /// <summary>
        /// Round-labelled form of BestTop3Consecutive. It follows
        /// BestTop2ConsecutiveWithRoundTypeOrderNumber step for step, including "N/A" for blank
        /// text and "DQ" taking precedence over the blank checks.
        /// </summary>
        public string BestTop3ConsecutiveWithRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && this._sortBestTop3ConsecutiveIsDisqualified == true)
                    {
                        if (string.IsNullOrWhiteSpace(this._raceEntryLiveViewModel.Top3Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top3Consecutive + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                    }
                    else if (this._raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        if (_sortBestTop3ConsecutiveIsDisqualified == false)
                        {
                            if (string.IsNullOrWhiteSpace(this._bestTop3ConsecutiveRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return this._bestTop3Consecutive + " (" + this._bestTop3ConsecutiveRoundTypeOrderNumber + ")";
                            }
                        }
                    }

                    if (this._raceEntryLiveViewModel.SortTop3Consecutive < this._sortBestTop3Consecutive)
                    {
                        if (this._raceEntryLiveViewModel.IsDisqualified)
                        {
                            return "DQ";
                        }
                        else if (string.IsNullOrWhiteSpace(this._raceEntryLiveViewModel.Top3Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top3Consecutive + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber + ")";
                        }
                    }
                    else
                    {
                        // Checks run in this order: disqualified, blank round, blank value. The
                        // first match decides the text.
                        if (_sortBestTop3ConsecutiveIsDisqualified.GetValueOrDefault())
                        {
                            return "DQ";
                        }
                        else if (string.IsNullOrWhiteSpace(this._bestTop3ConsecutiveRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else if (string.IsNullOrWhiteSpace(this._bestTop3Consecutive))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return this._bestTop3Consecutive + " (" + this._bestTop3ConsecutiveRoundTypeOrderNumber + ")";
                        }
                    }
                }
                else
                {
                    if (_sortBestTop3ConsecutiveIsDisqualified.GetValueOrDefault())
                    {
                        return "DQ";
                    }
                    else if (string.IsNullOrWhiteSpace(this._bestTop3ConsecutiveRoundTypeOrderNumber))
                    {
                        return "N/A";
                    }
                    else if (string.IsNullOrWhiteSpace(this._bestTop3Consecutive))
                    {
                        return "N/A";
                    }
                    else
                    {
                        return this._bestTop3Consecutive + " (" + this._bestTop3ConsecutiveRoundTypeOrderNumber + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Round part of the BestTop3Consecutive choice, returned even when the winning side is
        /// disqualified.
        /// </summary>
        public string BestTop3ConsecutiveRoundTypeOrderNumber
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && _sortBestTop3ConsecutiveIsDisqualified == true)
                    {
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        if (_sortBestTop3ConsecutiveIsDisqualified == false)
                        {
                            return this._bestTop3ConsecutiveRoundTypeOrderNumber;
                        }
                    }

                    if (this._raceEntryLiveViewModel.SortTop3Consecutive < this._sortBestTop3Consecutive)
                    {
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        return this._bestTop3ConsecutiveRoundTypeOrderNumber;
                    }
                }
                else
                {
                    return this._bestTop3ConsecutiveRoundTypeOrderNumber;
                }
            }
        }

        /// <summary>
        /// Chooses between the live and stored best Top5Average with the same rules as the
        /// consecutive-lap getters: disqualification first, then the strictly lower average, with
        /// "DQ" shown for a disqualified winner. Example: live 21.35 against stored 21.50 shows the
        /// live Top5Average text.
        /// </summary>
        public string BestTop5Average
        {
            get
            {
                if (this._raceEntryLiveViewModel != null)
                {
                    if (this._raceEntryLiveViewModel.IsDisqualified == false && _sortBestTop5AverageIsDisqualified == true)
                    {
                        return this._raceEntryLiveViewModel.Top5Average;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified == true)
                    {
                        if (_sortBestTop5AverageIsDisqualified == false)
                        {
                            return this._bestTop5Average;
                        }
                    }


                    if (this._raceEntryLiveViewModel.SortTop5Average < this._sortBestTop5Average)
                    {
                        if (this._raceEntryLiveViewModel.IsDisqualified)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._raceEntryLiveViewModel.Top5Average;
                        }
                    }
                    else
                    {
                        // Ties keep the stored average, and a null stored flag counts as clean.
                        if (_sortBestTop5AverageIsDisqualified.GetValueOrDefault())
                        {
                            return "DQ";
                        }
                        else
                        {
                            return this._bestTop5Average;
                        }
                    }
                }
                else
                {
                    // Without a live entry, only the stored flag and text are used.
                    if (_sortBestTop5AverageIsDisqualified.GetValueOrDefault())
                    {
                        return "DQ";
                    }
                    else
                    {
                        return this._bestTop5Average;
                    }
                }
            }
        }
        #endregion
    }
}
