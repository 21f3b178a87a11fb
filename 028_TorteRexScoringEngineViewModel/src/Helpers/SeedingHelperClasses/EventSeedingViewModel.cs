/*
 * Builds one event registration's seeding standing within a race class: it wraps the registration,
 * driver, class, country and membership, and exposes display strings next to Sort* values that
 * drivers are ordered by. The constructor stores the inputs and derives a numeric permanent
 * number. It keeps only this registration's race entries and builds the per-round result view
 * models. When entries exist it calls CalculateBestResults, and it always finishes with
 * SetHeatSeedingResults. The display properties turn the private sort fields into text through
 * DisplayHelper, adding round listings and "DQ" or "N/A" markers. Of the setters here, only
 * IsSortedDisplayRecord and SortPosition raise change notifications.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

public partial class EventSeedingViewModel : ViewModelBase
{
  /// <summary>
  /// Must be non-null. The constructor reads its PermanentNumber and RaceClassLID, and most
  /// pass-through getters below, such as Region and PrimaryColor, dereference it directly.
  /// </summary>
  private readonly EventRegistration _eventRegistration;

  public EventRegistration EventRegistration { get { return _eventRegistration; } }
  /// <summary>
  /// The class getters read _raceClass without a null check, but the constructor never touches it.
  /// A null raceClass therefore fails only when one of these getters is first read, not at
  /// construction.
  /// </summary>
  public string RaceClassColor { get { return _raceClass.Color; } }
  public long RaceClassLID { get { return _raceClass.LID; } }
  public string RaceClassName { get { return _raceClass.Name; } }
  public Region? Region { get { return _eventRegistration.Region; } }
  public FENNELIXSkillLevel? FENNELIXSkillLevel { get { return _driverMembership?.FENNELIXSkillLevel; } }
  public bool FENNELIXIsYoungJunior { get { return _driverMembership?.FENNELIXIsYoungJunior ?? false; } }
  public bool FENNELIXIsJunior { get { return _driverMembership?.FENNELIXIsJunior ?? false; } }
  public bool FENNELIXIsMasters { get { return _driverMembership?.FENNELIXIsMasters ?? false; } }

  /// <summary>
  /// Set from outside after the list is ordered. The setter raises a notification only when the
  /// value differs, so assigning the same value again causes no view refresh.
  /// </summary>
  private bool _isSortedDisplayRecord;
  public bool IsSortedDisplayRecord
  {
    get
    {
      return _isSortedDisplayRecord;
    }
    set
    {
      if (_isSortedDisplayRecord != value)
      {
        _isSortedDisplayRecord = value;
        NotifyPropertyChanged("IsSortedDisplayRecord");
      }
    }
  }

  public string PermanentNumber { get { return _eventRegistration.PermanentNumber; } }
  /// <summary>
  /// Computed once in the constructor by SortingHelper from the registration's PermanentNumber
  /// text. The getter returns this stored value and does not recompute it.
  /// </summary>
  private long _sortPermanentNumber;
  public long SortPermanentNumber { get { return _sortPermanentNumber; } }
  public string PrimaryColor { get { return _eventRegistration.PrimaryColor; } }
  public string SecondaryColor { get { return _eventRegistration.SecondaryColor; } }
  public long? GlobalChassisManufacturerID { get { return _eventRegistration.GlobalChassisManufacturerID; } }
  public long? GlobalManufacturerID { get { return _eventRegistration.GlobalManufacturerID; } }
  public string DriverName { get { return DisplayHelper.DriverNameDisplay(_driver); } }

  /// <summary>
  /// Holds the filtered list built in the constructor. The getter hands out the same list instance,
  /// so a caller that changes it changes this view model's data.
  /// </summary>
  private readonly List<RaceEntry> _raceEntries;
  public List<RaceEntry> RaceEntries { get { return _raceEntries; } }

  private long _sortPosition;
  /// <summary>
  /// Text form of _sortPosition; a position of 0, the default, shows as "0".
  /// </summary>
  public string Position { get { return _sortPosition.ToString(); } }
  public long SortPosition
  {
    get { return _sortPosition; }
    // The setter announces "Position", the text property derived from this field, rather than
    // "SortPosition". A view bound to Position refreshes, and no notification goes out when the
    // value is unchanged.
    set
    {
      if (_sortPosition != value)
      {
        _sortPosition = value;
        NotifyPropertyChanged("Position");
      }
    }
  }

  /// <summary>
  /// State behind FastestSingleLap and its Sort getters. Defaults are false and null until
  /// assigned.
  /// </summary>
  private bool _sortFastestSingleLapIsDisqualified;
  private bool _sortFastestSingleLapIsDidNotFinish;
  private decimal? _sortFastestSingleLapTime;
  private long? _sortFastestSingleLapRoundTypeOrderNumber;

  public string FastestSingleLap
  {
    get
    {
      // A disqualified lap shows "DQ " plus the round listing when a round number is stored, and
      // null when none is. The recorded time is ignored in that case.
      if (_sortFastestSingleLapIsDisqualified)
      {
        return _sortFastestSingleLapRoundTypeOrderNumber.HasValue ? "DQ " + DisplayHelper.RoundTypeOrderNumberListing(_sortFastestSingleLapRoundTypeOrderNumber) : null;
      }
      else
      {
        // With no round number the result is null, whatever the time. With a round number but no
        // time it is "N/A". Otherwise it is ToSecondsString(time), a space, then the round
        // listing, e.g. a time with round number 3 gives the seconds text followed by
        // RoundTypeOrderNumberListing(3).
        return !_sortFastestSingleLapRoundTypeOrderNumber.HasValue
            ? null
            : !_sortFastestSingleLapTime.HasValue && _sortFastestSingleLapRoundTypeOrderNumber.HasValue ? "N/A" : DisplayHelper.ToSecondsString(_sortFastestSingleLapTime) + " " + DisplayHelper.RoundTypeOrderNumberListing(_sortFastestSingleLapRoundTypeOrderNumber);
      }
    }
  }

  public bool SortFastestSingleLapIsDisqualified { get { return _sortFastestSingleLapIsDisqualified; } }
  public bool SortFastestSingleLapIsDidNotFinish { get { return _sortFastestSingleLapIsDidNotFinish; } }
  /// <summary>
  /// A missing time is replaced by decimal.MaxValue, so in an ascending sort a driver without a lap
  /// time falls after every driver who has one. Despite its nullable type, this getter never
  /// returns null.
  /// </summary>
  public decimal? SortFastestSingleLapTime { get { return _sortFastestSingleLapTime ?? decimal.MaxValue; } }
  public long? SortFastestSingleLapRoundTypeOrderNumber { get { return _sortFastestSingleLapRoundTypeOrderNumber; } }

  private bool _sortFastestSingleRoundIsDisqualified;
  private bool _sortFastestSingleRoundIsDidNotStart;
  private bool _sortFastestSingleRoundIsFalseStart;
  private bool _sortFastestSingleRoundIsDidNotFinish;
  private long _sortFastestSingleRoundCompletedLaps;
  private decimal _sortFastestSingleRoundCompletedTime;
  private long? _sortFastestSingleRoundTypeOrderNumber;

  public string FastestSingleRound
  {
    get
    {
      // Returns an empty string only when both laps and time are zero, as with default values.
      // Zero laps with a non-zero time is still formatted. Otherwise the flags, laps, time and
      // round listing go to DisplayHelper.RaceResult, with false as the last argument.
      return _sortFastestSingleRoundCompletedLaps == 0 && _sortFastestSingleRoundCompletedTime == 0.0M ? string.Empty : DisplayHelper.RaceResult(_sortFastestSingleRoundIsDisqualified, _sortFastestSingleRoundCompletedLaps, _sortFastestSingleRoundCompletedTime, _sortFastestSingleRoundIsDidNotStart, _sortFastestSingleRoundIsFalseStart, _sortFastestSingleRoundIsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortFastestSingleRoundTypeOrderNumber), false);
    }
  }

  public bool SortFastestSingleRoundIsDisqualified { get { return _sortFastestSingleRoundIsDisqualified; } }
  public long SortFastestSingleRoundCompletedLaps { get { return _sortFastestSingleRoundCompletedLaps; } }
  public decimal SortFastestSingleRoundCompletedTime { get { return _sortFastestSingleRoundCompletedTime; } }
  public bool SortFastestSingleRoundIsDidNotStart { get { return _sortFastestSingleRoundIsDidNotStart; } }
  public bool SortFastestSingleRoundIsFalseStart { get { return _sortFastestSingleRoundIsFalseStart; } }
  public bool SortFastestSingleRoundIsDidNotFinish { get { return _sortFastestSingleRoundIsDidNotFinish; } }

  public long? SortFastestSingleRoundTypeOrderNumber { get { return _sortFastestSingleRoundTypeOrderNumber; } }

  private bool _sortTop2ConsecutiveIsDisqualified;
  private bool _sortTop2ConsecutiveIsDidNotFinish;
  private decimal? _sortTop2ConsecutiveTime;
  private long? _sortTop2ConsecutiveTimeRoundTypeOrderNumber;

  public string Top2ConsecutiveTime
  {
    get
    {
      // Same rules as FastestSingleLap: "DQ " plus the listing when disqualified with a round
      // number, null without one.
      if (_sortTop2ConsecutiveIsDisqualified)
      {
        return _sortTop2ConsecutiveTimeRoundTypeOrderNumber.HasValue ? "DQ " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop2ConsecutiveTimeRoundTypeOrderNumber) : null;
      }
      else
      {
        // A missing round number gives null, a round number without a time gives "N/A", and
        // anything else gives the seconds text, a space, then the round listing.
        return !_sortTop2ConsecutiveTimeRoundTypeOrderNumber.HasValue
            ? null
            : !_sortTop2ConsecutiveTime.HasValue && _sortTop2ConsecutiveTimeRoundTypeOrderNumber.HasValue
                ? "N/A"
                : DisplayHelper.ToSecondsString(_sortTop2ConsecutiveTime) + " " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop2ConsecutiveTimeRoundTypeOrderNumber);
      }
    }
  }

  public bool SortTop2ConsecutiveIsDisqualified { get { return _sortTop2ConsecutiveIsDisqualified; } }
  public bool SortTop2ConsecutiveIsDidNotFinish { get { return _sortTop2ConsecutiveIsDidNotFinish; } }
  /// <summary>
  /// A missing time becomes decimal.MaxValue, so drivers without a two-lap consecutive time sort
  /// last in ascending order.
  /// </summary>
  public decimal? SortTop2ConsecutiveTime { get { return _sortTop2ConsecutiveTime ?? decimal.MaxValue; } }
  public long? SortTop2ConsecutiveTimeRoundTypeOrderNumber { get { return _sortTop2ConsecutiveTimeRoundTypeOrderNumber; } }

  private bool _sortTop3ConsecutiveIsDisqualified;
  private bool _sortTop3ConsecutiveIsDidNotFinish;
  private decimal? _sortTop3ConsecutiveTime;
  private long? _sortTop3ConsecutiveTimeRoundTypeOrderNumber;
  public string Top3ConsecutiveTime
  {
    get
    {
      // Same disqualified, "N/A" and null rules as Top2ConsecutiveTime, applied to the three-lap
      // fields.
      if (_sortTop3ConsecutiveIsDisqualified)
      {
        return _sortTop3ConsecutiveTimeRoundTypeOrderNumber.HasValue ? "DQ " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop3ConsecutiveTimeRoundTypeOrderNumber) : null;
      }
      else
      {
        return !_sortTop3ConsecutiveTimeRoundTypeOrderNumber.HasValue
            ? null
            : !_sortTop3ConsecutiveTime.HasValue && _sortTop3ConsecutiveTimeRoundTypeOrderNumber.HasValue ? "N/A" : DisplayHelper.ToSecondsString(_sortTop3ConsecutiveTime) + " " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop3ConsecutiveTimeRoundTypeOrderNumber);
      }
    }
  }

  public bool SortTop3ConsecutiveIsDisqualified { get { return _sortTop3ConsecutiveIsDisqualified; } }
  public bool SortTop3ConsecutiveIsDidNotFinish { get { return _sortTop3ConsecutiveIsDidNotFinish; } }
  /// <summary>
  /// A missing three-lap time becomes decimal.MaxValue for sorting, as with the other nullable time
  /// getters.
  /// </summary>
  public decimal? SortTop3ConsecutiveTime { get { return _sortTop3ConsecutiveTime ?? decimal.MaxValue; } }
  public long? SortTop3ConsecutiveTimeRoundTypeOrderNumber { get { return _sortTop3ConsecutiveTimeRoundTypeOrderNumber; } }

  private bool _sortTop5AverageIsDisqualified;
  private bool _sortTop5AverageIsDidNotFinish;
  private decimal? _sortTop5AverageTime;
  private long? _sortTop5AverageTimeRoundTypeOrderNumber;

  public string Top5AverageTime
  {
    get
    {
      // Same display rules again, applied to the top-five average fields.
      if (_sortTop5AverageIsDisqualified)
      {
        return _sortTop5AverageTimeRoundTypeOrderNumber.HasValue ? "DQ " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop5AverageTimeRoundTypeOrderNumber) : null;
      }
      else
      {
        return !_sortTop5AverageTimeRoundTypeOrderNumber.HasValue
            ? null
            : !_sortTop5AverageTime.HasValue && _sortTop5AverageTimeRoundTypeOrderNumber.HasValue ? "N/A" : DisplayHelper.ToSecondsString(_sortTop5AverageTime) + " " + DisplayHelper.RoundTypeOrderNumberListing(_sortTop5AverageTimeRoundTypeOrderNumber);
      }
    }
  }

  public bool SortTop5AverageIsDisqualified { get { return _sortTop5AverageIsDisqualified; } }
  public bool SortTop5AverageIsDidNotFinish { get { return _sortTop5AverageIsDidNotFinish; } }
  /// <summary>
  /// A missing average becomes decimal.MaxValue, so it sorts after any real average in ascending
  /// order.
  /// </summary>
  public decimal? SortTop5AverageTime { get { return _sortTop5AverageTime ?? decimal.MaxValue; } }
  public long? SortTop5AverageTimeRoundTypeOrderNumber { get { return _sortTop5AverageTimeRoundTypeOrderNumber; } }

  private bool _sortBestPointsInRoundIsDidNotFinish;
  private decimal? _sortBestPointsInRound;  // For Use for Sorting
  private long? _sortBestPointsInRoundTypeOrderNumber;  // For Use for Sorting
  public string BestPointsInRound
  {
    get
    {
      // Null when no points are stored. Otherwise the points are followed directly by the round
      // listing with no separating space, e.g. 45 gives "45" then the listing text.
      return _sortBestPointsInRound.HasValue ? _sortBestPointsInRound + DisplayHelper.RoundTypeOrderNumberListing(_sortBestPointsInRoundTypeOrderNumber) : null;
    }
  }

  public bool SortBestPointsInRoundIsDidNotFinish { get { return _sortBestPointsInRoundIsDidNotFinish; } }
  public decimal? SortBestPointsInRound { get { return _sortBestPointsInRound; } }  // For Use for Sorting

  private decimal? _sortBestPointsInRounds;
  private string _bestPointsInRoundsBreakdown;
  public string BestPointsInRounds
  {
    get
    {
      // Null when no total is stored. Otherwise the value, a space and the breakdown text, where a
      // null breakdown leaves a trailing space, e.g. "45 ".
      return _sortBestPointsInRounds.HasValue ? _sortBestPointsInRounds + " " + _bestPointsInRoundsBreakdown : null;
    }
  }

  public decimal? SortBestPointsInRounds { get { return _sortBestPointsInRounds; } }  // For Use for Sorting

  private decimal _sortTotalPoints;
  private string _totalPointsBreakdown;
  /// <summary>
  /// Shows "N/A" when the total equals long.MinValue or long.MaxValue, compared after conversion to
  /// decimal. Otherwise it shows the total, a space and the breakdown; with the defaults (0 and a
  /// null breakdown) that is "0 ".
  /// </summary>
  public string TotalPoints { get { return _sortTotalPoints != long.MinValue && _sortTotalPoints != long.MaxValue ? _sortTotalPoints + " " + _totalPointsBreakdown : "N/A"; } }
  public decimal SortTotalPoints { get { return _sortTotalPoints; } }  // For Use for Sorting

  private string _results;
  /// <summary>
  /// The setter only stores a changed value and raises no notification, so a view already showing
  /// Results won't refresh after a later set. ResultsWithDetails and TieBreakerDisplay below behave
  /// the same way.
  /// </summary>
  public string Results
  {
    get { return _results; }
    set
    {
      if (_results != value)
      {
        _results = value;
      }
    }
  }

  private string _resultsWithDetails;
  public string ResultsWithDetails
  {
    get { return _resultsWithDetails; }
    set
    {
      if (_resultsWithDetails != value)
      {
        _resultsWithDetails = value;
      }
    }
  }

  private string _tieBreakerDisplay;
  public string TieBreakerDisplay
  {
    get { return _tieBreakerDisplay; }
    set
    {
      if (_tieBreakerDisplay != value)
      {
        _tieBreakerDisplay = value;
      }
    }
  }

  private string _sortBestPointList;
  private string _sortThrowoutPointList;
  private string _sortPositionCountList;
  public string SortBestPointList { get { return _sortBestPointList; } }  // For Use for Sorting
  public string SortThrowoutPointList { get { return _sortThrowoutPointList; } }  // For Use for Sorting

  public string SortPositionCountList { get { return _sortPositionCountList; } }  // For Use for Sorting

  /// <summary>
  /// Plain decimals, so an unset value reads as 0.
  /// </summary>
  private decimal _sortBestSeedingRoundTop3Consecutive;
  private decimal _sortBestSeedingRoundTop5Average;
  public decimal SortBestSeedingRoundTop3Consecutive { get { return _sortBestSeedingRoundTop3Consecutive; } }  // For Use for Sorting
  public decimal SortBestSeedingRoundTop5Average { get { return _sortBestSeedingRoundTop5Average; } }  // For Use for Sorting

  /// <summary>
  /// These flags, laps and time take the same shape as the arguments FastestSingleRound passes to
  /// DisplayHelper.RaceResult. Here they are exposed only through their Sort getters, with no
  /// display string built from them.
  /// </summary>
  private bool _sortCombinedTimeIsDisqualified;
  private bool _sortCombinedTimeIsDidNotStart;
  private bool _sortCombinedTimeIsFalseStart;
  private bool _sortCombinedTimeIsDidNotFinish;
  private long _sortCombinedResultsCompletedLaps;
  private decimal _sortCombinedResultsCompletedTime;
  public bool SortCombinedTimeIsDisqualified { get { return _sortCombinedTimeIsDisqualified; } }
  public long SortCombinedResultsCompletedLaps { get { return _sortCombinedResultsCompletedLaps; } }
  public decimal SortCombinedResultsCompletedTime { get { return _sortCombinedResultsCompletedTime; } }
  public bool SortCombinedTimeIsDidNotStart { get { return _sortCombinedTimeIsDidNotStart; } }
  public bool SortCombinedTimeIsFalseStart { get { return _sortCombinedTimeIsFalseStart; } }
  public bool SortCombinedTimeIsDidNotFinish { get { return _sortCombinedTimeIsDidNotFinish; } }

  private bool _sortFastestLapIsDisqualified;
  private bool _sortFastestLapIsDidNotFinish;
  /// <summary>
  /// Unlike the nullable lap times above, these are plain decimals. An unset value reads as 0, not
  /// decimal.MaxValue, so 0 would sort ahead of any real time unless the accompanying flags are
  /// checked first.
  /// </summary>
  private decimal _sortFastestLap;
  public bool SortFastestLapIsDisqualified { get { return _sortFastestLapIsDisqualified; } }
  public bool SortFastestLapIsDidNotFinish { get { return _sortFastestLapIsDidNotFinish; } }
  public decimal SortFastestLap { get { return _sortFastestLap; } }

  private bool _sortSecondFastestLapIsDisqualified;
  private bool _sortSecondFastestLapIsDidNotFinish;
  private decimal _sortSecondFastestLap;
  public bool SortSecondFastestLapIsDisqualified { get { return _sortSecondFastestLapIsDisqualified; } }
  public bool SortSecondFastestLapIsDidNotFinish { get { return _sortSecondFastestLapIsDidNotFinish; } }
  public decimal SortSecondFastestLap { get { return _sortSecondFastestLap; } }

  private bool _sortFastestTop2ConsecutiveIsDisqualified;
  private bool _sortFastestTop2ConsecutiveIsDidNotFinish;
  private decimal _sortFastestTop2Consecutive;
  public bool SortFastestTop2ConsecutiveIsDisqualified { get { return _sortFastestTop2ConsecutiveIsDisqualified; } }
  public bool SortFastestTop2ConsecutiveIsDidNotFinish { get { return _sortFastestTop2ConsecutiveIsDidNotFinish; } }
  public decimal SortFastestTop2Consecutive { get { return _sortFastestTop2Consecutive; } }

  private bool _sortFastestTop3ConsecutiveIsDisqualified;
  private bool _sortFastestTop3ConsecutiveIsDidNotFinish;
  private long _sortFastestTop3ConsecutiveRoundsCounted;
  private decimal _sortFastestTop3Consecutive;
  public bool SortFastestTop3ConsecutiveIsDisqualified { get { return _sortFastestTop3ConsecutiveIsDisqualified; } }
  public bool SortFastestTop3ConsecutiveIsDidNotFinish { get { return _sortFastestTop3ConsecutiveIsDidNotFinish; } }
  /// <summary>
  /// The stored count is a long, which this getter widens to decimal.
  /// </summary>
  public decimal SortFastestTop3ConsecutiveRoundsCounted { get { return _sortFastestTop3ConsecutiveRoundsCounted; } }
  public decimal SortFastestTop3Consecutive { get { return _sortFastestTop3Consecutive; } }

  private bool _sortFastestTop5AverageIsDisqualified;
  private bool _sortFastestTop5AverageIsDidNotFinish;
  private decimal _sortFastestTop5Average;
  public bool SortFastestTop5AverageIsDisqualified { get { return _sortFastestTop5AverageIsDisqualified; } }
  public bool SortFastestTop5AverageIsDidNotFinish { get { return _sortFastestTop5AverageIsDidNotFinish; } }
  public decimal SortFastestTop5Average { get { return _sortFastestTop5Average; } }

  /// <summary>
  /// Tie breaker 1 records two round numbers. Tie breaker 2 below records a single round number
  /// along with its own result flags, laps and time.
  /// </summary>
  private long? _sortTieBreaker1RoundTypeOrderNumber1;
  private long? _sortTieBreaker1RoundTypeOrderNumber2;
  public long? SortTieBreaker1RoundTypeOrderNumber1 { get { return _sortTieBreaker1RoundTypeOrderNumber1; } }
  public long? SortTieBreaker1RoundTypeOrderNumber2 { get { return _sortTieBreaker1RoundTypeOrderNumber2; } }

  private bool _sortTieBreaker1IsDisqualified;
  private long _sortTieBreaker1CompletedLaps;
  private decimal _sortTieBreaker1CompletedTime;
  private bool _sortTieBreaker1IsDidNotStart;
  private bool _sortTieBreaker1IsFalseStart;
  private bool _sortTieBreaker1IsDidNotFinish;
  public bool SortTieBreaker1IsDisqualified { get { return _sortTieBreaker1IsDisqualified; } }
  public long SortTieBreaker1CompletedLaps { get { return _sortTieBreaker1CompletedLaps; } }
  public decimal SortTieBreaker1CompletedTime { get { return _sortTieBreaker1CompletedTime; } }
  public bool SortTieBreaker1IsDidNotStart { get { return _sortTieBreaker1IsDidNotStart; } }
  public bool SortTieBreaker1IsFalseStart { get { return _sortTieBreaker1IsFalseStart; } }
  public bool SortTieBreaker1IsDidNotFinish { get { return _sortTieBreaker1IsDidNotFinish; } }

  private bool _sortTieBreaker2IsDisqualified;
  private long _sortTieBreaker2CompletedLaps;
  private decimal _sortTieBreaker2CompletedTime;
  private bool _sortTieBreaker2IsDidNotStart;
  private bool _sortTieBreaker2IsFalseStart;
  private bool _sortTieBreaker2IsDidNotFinish;
  private long? _sortTieBreaker2RoundTypeOrderNumber1;
  public bool SortTieBreaker2IsDisqualified { get { return _sortTieBreaker2IsDisqualified; } }
  public long SortTieBreaker2CompletedLaps { get { return _sortTieBreaker2CompletedLaps; } }
  public decimal SortTieBreaker2CompletedTime { get { return _sortTieBreaker2CompletedTime; } }
  public bool SortTieBreaker2IsDidNotStart { get { return _sortTieBreaker2IsDidNotStart; } }
  public bool SortTieBreaker2IsFalseStart { get { return _sortTieBreaker2IsFalseStart; } }
  public bool SortTieBreaker2IsDidNotFinish { get { return _sortTieBreaker2IsDidNotFinish; } }
  public long? SortTieBreaker2RoundTypeOrderNumber1 { get { return _sortTieBreaker2RoundTypeOrderNumber1; } }

  private decimal _sortTieBreaker1SeedingTop3Consecutive;
  private decimal _sortTieBreaker1SeedingTop5Average;
  private long? _sortTieBreaker1RoundTypeOrderNumber;
  public decimal SortTieBreaker1SeedingTop3Consecutive { get { return _sortTieBreaker1SeedingTop3Consecutive; } }
  public decimal SortTieBreaker1SeedingTop5Average { get { return _sortTieBreaker1SeedingTop5Average; } }
  public long? SortTieBreaker1RoundTypeOrderNumber { get { return _sortTieBreaker1RoundTypeOrderNumber; } }

  /// <summary>
  /// Stays 0 unless assigned within this class; there is no public setter.
  /// </summary>
  private long _sortRandomSeed;
  public long SortRandomSeed { get { return _sortRandomSeed; } }

  /// <summary>
  /// Null-tolerant, unlike DriverID and DriverLID: it yields 0 when no driver or ability value is
  /// present.
  /// </summary>
  public long DriverAbility { get { return _driver?.Ability ?? 0; } }
  public long? PillNumber { get { return _eventRegistration?.PillNumber; } }

  private long? _heatNumber;
  public long? HeatNumber { get { return _heatNumber; } }

  /// <summary>
  /// Taken from the constructor's seedPosition argument; null when the caller supplies none.
  /// </summary>
  private long? _priorPosition;
  public long? PriorPosition { get { return _priorPosition; } }
  public DateTime? OnlineRegistrationDateTime { get { return _eventRegistration.OnlineRegisteredDateTime; } }
  public DateTime? LocalRegisteredDateTime { get { return _eventRegistration.LocalRegisteredDateTime; } }

  /// <summary>
  /// Membership may be absent. In that case the grade, ranking and skill level are null, and the
  /// FENNELIX flags above are false.
  /// </summary>
  public FENNELIXFormulaGrade? FENNELIXFormulaGrade { get { return _driverMembership?.FENNELIXFormulaGrade; } }

  public long? FENNELIXDriverRanking { get { return _driverMembership?.FENNELIXDriverRanking; } }

  /// <summary>
  /// DriverID, DriverLID and DriverCalneVoPilotID read _driver directly, so a null driver makes
  /// them throw when read.
  /// </summary>
  private readonly Driver _driver;
  public long? DriverID { get { return _driver.ID; } }
  public long DriverLID { get { return _driver.LID; } }
  public long? DriverCalneVoPilotID { get { return _driver.CalneVoPilotID; } }

  public string DriverNameLastFirst { get { return DisplayHelper.DriverNameLastFirst(_driver); } }

  public string DriverNameWithCountry { get { return DisplayHelper.DriverNameDisplay(_driver, _country); } }

  private readonly RaceClass _raceClass;
  /// <summary>
  /// Passed to DisplayHelper for DriverNameWithCountry and also exposed as-is through Country.
  /// </summary>
  private readonly Country _country;
  private readonly DriverRaceClassCarInformation _driverRaceClassCarInformation;
  public Country Country { get { return _country; } }

  private readonly DriverMembership _driverMembership;

  public List<EventSeedingRoundResultViewModel> EventSeedingRoundResultViewModels { get { return _eventSeedingRoundResultViewModels; } }
  public List<EventMainSeedingRoundResultViewModel> EventMainSeedingRoundResultViewModels { get { return _eventMainSeedingRoundResultViewModels; } }

  /// <summary>
  /// Built once in the constructor; the readonly reference is fixed, but callers receive the live
  /// list.
  /// </summary>
  private readonly List<EventSeedingRoundResultViewModel> _eventSeedingRoundResultViewModels;
  private List<EventMainSeedingRoundResultViewModel> _eventMainSeedingRoundResultViewModels;
  /// <summary>
  /// Holds the roundResults list exactly as passed in, unfiltered, and is assigned before
  /// InitializeHeatSeeding runs.
  /// </summary>
  private List<RaceEntry> _seedingRaceEntriesForEventRegistrations;

  /// <summary>
  /// Steps run in a fixed order. eventRegistration must be non-null because PermanentNumber and
  /// RaceClassLID are read here. heatSeedingType reaches only SetHeatSeedingResults,
  /// mainSeedingType and eventRegistrations reach only the per-round builder, and rounds, races and
  /// bestRoundsCount also feed CalculateBestResults.
  /// </summary>
  public EventSeedingViewModel
      (
      EventRoundTypePointRule eventRoundTypePointRule,
      EventRegistration eventRegistration,
      Driver driver,
      RaceClass raceClass,
      Country country,
      DriverRaceClassCarInformation driverRaceClassCarInformation,
      DriverMembership driverMembership,
      List<Round> rounds,
      List<Race> races,
      List<RaceEntry> raceEntries,
      List<RaceEntry> roundResults,
      HeatSeedingType heatSeedingType,
      MainSeedingType mainSeedingType,
      int bestRoundsCount,
      long? seedPosition,
      List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
      List<EventRegistration> eventRegistrations
      )
  {
    _eventRegistration = eventRegistration;
    _driver = driver;
    _raceClass = raceClass;
    _country = country;
    _driverRaceClassCarInformation = driverRaceClassCarInformation;
    _driverMembership = driverMembership;

    // Uses the registration's current PermanentNumber; this is the only place _sortPermanentNumber
    // is assigned.
    _sortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(_eventRegistration.PermanentNumber);

    _seedingRaceEntriesForEventRegistrations = roundResults;

    _priorPosition = seedPosition;

    // Runs before _raceEntries and the per-round view models are assigned, so both are still null
    // at this point. Logic that depends on them cannot move into this call without reordering
    // these steps.
    InitializeHeatSeeding();

    // Only this registration's entries are kept from raceEntries. The per-round result view
    // models and the best-result calculation below work from this filtered list.
    _raceEntries = FilterDriverRaceEntries(eventRegistration, raceEntries);

    // Receives both the filtered entries and the full raceEntries list, together with all
    // registrations and this registration's RaceClassLID, so the per-round models can look beyond
    // this driver's own entries.
    _eventSeedingRoundResultViewModels = CreateEventSeedingRoundResultViewModels(eventRoundTypePointRule, eventRoundTypePositionPoints, mainSeedingType, _raceEntries, rounds, races, raceEntries, eventRegistrations, eventRegistration.RaceClassLID);

    // With no entries for this registration, CalculateBestResults is skipped and the fields it
    // would fill keep their defaults.
    if (_raceEntries.Count > 0)
    {
      CalculateBestResults(eventRoundTypePointRule, rounds, races, bestRoundsCount);
    }

    // Always runs last, whether or not any entries were found, after the best-result step has had
    // its chance to fill the sort fields.
    SetHeatSeedingResults(heatSeedingType, eventRoundTypePointRule, bestRoundsCount);
  }
}
