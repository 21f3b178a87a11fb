/*
 * Holds one driver's seeding results across the main races of a multi-main round. The constructor
 * stores the driver, the registration and the tie-breaker rules, then resets every result field to
 * a sentinel. The type of the first race then decides whether the letter-main or the bracket-main
 * loader fills those fields. Properties come in pairs: Sort* members expose raw values for
 * ordering, and string members turn the sentinels (long.MaxValue, decimal.MaxValue) into empty
 * text for display. Finish is the only writable property and the only one that raises a change
 * notification.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using static TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
	public partial class EventMultiMainSeedingViewModel : ViewModelBase
    {
		#region constructors

		/// <summary>
		/// eventRoundTypePointRule and eventRoundTypePositionPoints are only passed on to the
		/// loaders, never stored. highestPositionValue reaches only the letter path and
		/// mainSeedPosition only the bracket path. A race type other than MainRace, MainRank or
		/// BracketRace matches no case, so the object keeps its initialized state.
		/// </summary>
		public EventMultiMainSeedingViewModel(EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule, LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule, BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule, long mainRacesCount, List<Race> mainRaces, List<RaceEntry> allRaceEntries, List<RaceLap> allRaceLaps, EventRegistration eventRegistration, Driver driver, long mainSeedPosition, long highestPositionValue)
		{
			_letterDoubleMainResultTieBreakerRule = letterDoubleMainResultTieBreakerRule;
			_letterTripleMainResultTieBreakerRule = letterTripleMainResultTieBreakerRule;
			_bracketLastMainResultTieBreakerRule = bracketLastMainResultTieBreakerRule;
			_mainRacesCount = mainRacesCount;
			_eventRegistration = eventRegistration;
			_driver = driver;
			// Initialize runs before the empty-list check, so every sentinel is in place even when
			// the constructor returns early. An object built with no main races therefore shows
			// empty strings for finishes, times and points.
			Initialize();
			// Returning here also keeps mainRaces[0] below from throwing on an empty list.
			if (mainRaces.Count == 0)
			{
				return;
			}
			// Only the first race's Type picks the loader; the types of the other races in the
			// list are not checked here.
			RaceType raceType = mainRaces[0].Type;
			switch (raceType)
			{
				case RaceType.MainRace:
				case RaceType.MainRank:
					LoadLetterMultiMainResults(eventRoundTypePointRule, eventRoundTypePositionPoints, mainRacesCount, mainRaces, allRaceEntries, allRaceLaps, highestPositionValue);
					break;
				case RaceType.BracketRace:
					LoadBracketMultiMainResults(eventRoundTypePointRule, eventRoundTypePositionPoints, mainRaces, allRaceEntries, allRaceLaps, mainSeedPosition);
					break;
			}
		}

		/// <summary>
		/// Sets sentinels: finishes, seed position and per-race points get long.MaxValue, times get
		/// decimal.MaxValue, laps and counts get 0, flags get false and race IDs get null. Fields
		/// not listed keep the language defaults: null strings, zero numbers and false. These
		/// include _result, _sortBestSinglePosition, the tie-breaker best position, the tie-breaker
		/// start and finish flags, the second tie-breaker laps and time, and the position-count
		/// strings.
		/// </summary>
		private void Initialize()
		{
			_finish = 0;
			_multiMainCount = 0;
			_singleRaceID = null;
			_singleRaceLID = null;
			_isSingleFinishUsed = false;
			// The points fields are decimal, but long.MaxValue converts to decimal exactly
			// (9223372036854775807). SinglePoints compares against that same value, so the
			// sentinel check still matches.
			_sortSingleFinish = long.MaxValue;
			_sortSingleIsDisqualified = false;
			_sortSingleLaps = 0;
			_sortSingleTime = decimal.MaxValue;
			_sortSingleIsDidNotStart = false;
			_sortSingleIsFalseStart = false;
			_sortSingleIsDidNotFinish = false;
			_sortSinglePoints = long.MaxValue;
			_doubleRaceID = null;
			_doubleRaceLID = null;
			_isDoubleFinishUsed = false;
			_sortDoubleFinish = long.MaxValue;
			_sortDoubleIsDisqualified = false;
			_sortDoubleLaps = 0;
			_sortDoubleTime = decimal.MaxValue;
			_sortDoubleIsDidNotStart = false;
			_sortDoubleIsFalseStart = false;
			_sortDoubleIsDidNotFinish = false;
			_sortDoublePoints = long.MaxValue;
			_tripleRaceID = null;
			_tripleRaceLID = null;
			_isTripleFinishUsed = false;
			_sortTripleFinish = long.MaxValue;
			_sortTripleIsDisqualified = false;
			_sortTripleLaps = 0;
			_sortTripleTime = decimal.MaxValue;
			_sortTripleIsDidNotStart = false;
			_sortTripleIsFalseStart = false;
			_sortTripleIsDidNotFinish = false;
			_sortTriplePoints = long.MaxValue;
			_isDisqualified = false;
			_isDidNotStart = false;
			_isFalseStart = false;
			_isDidNotFinish = false;
			_sortTotalFinish = long.MaxValue;
			_sortFinalElapsedTime = decimal.MaxValue;
			// Unlike the per-race points, the total starts at zero rather than at a sentinel, so
			// there is no empty-string case for it.
			_sortTotalPoints = 0.0M;
			_sortBestSingleResultLaps = 0;
			_sortBestSingleResultTime = decimal.MaxValue;
			_sortBestCombinedResultLaps = 0;
			_sortBestCombinedResultTime = decimal.MaxValue;
			_tieBreaker = string.Empty;
			_sortTieBreakerIsDisqualified = false;
			_sortTieBreakerLaps = 0;
			_sortTieBreakerTime = decimal.MaxValue;
			_bestOrderNumber = long.MaxValue;
			_mainLaps = 0;
			_mainLapsAheadOfNext = 0;
			_mainTimeAheadOfNext = 0.0M;
			_mainLapsInFirst = 0;
			_mainLapsInSecond = 0;
			_mainLapsInThird = 0;
			_finalRaceWithResetWinner = false;
			_chaseTheAceWinner = false;
			_sortPointsInLastMain = 0.0M;
			// The field is nullable but starts at long.MaxValue, not null. MainSeedPosition
			// therefore reports long.MaxValue until a loader sets it.
			_mainSeedPosition = long.MaxValue;
		}

		#endregion constructors

		#region variables

		private long _finish;
		private EventRegistration _eventRegistration;
		private Driver _driver;
		private LetterDoubleMainResultTieBreakerRule _letterDoubleMainResultTieBreakerRule;
		private LetterTripleMainResultTieBreakerRule _letterTripleMainResultTieBreakerRule;
		private BracketLastMainResultTieBreakerRule _bracketLastMainResultTieBreakerRule;
		private long _mainRacesCount;

		//seed
		private long _multiMainCount;
		private long? _singleRaceID;
		private long? _singleRaceLID;
		private bool _isSingleFinishUsed;
		/// <summary>
		/// Each Sort* value sits beside a display property that hides its sentinel. Code that
		/// orders rows should read the Sort* members, not the strings.
		/// </summary>
		private long _sortSingleFinish;
		private bool _sortSingleIsDisqualified;
		private long _sortSingleLaps;
		private decimal _sortSingleTime;
		private bool _sortSingleIsDidNotStart;
		private bool _sortSingleIsFalseStart;
		private bool _sortSingleIsDidNotFinish;
		private decimal _sortSinglePoints;
		private long? _doubleRaceID;
		private long? _doubleRaceLID;
		private bool _isDoubleFinishUsed;
		private long _sortDoubleFinish;
		private bool _sortDoubleIsDisqualified;
		private long _sortDoubleLaps;
		private decimal _sortDoubleTime;
		private bool _sortDoubleIsDidNotStart;
		private bool _sortDoubleIsFalseStart;
		private bool _sortDoubleIsDidNotFinish;
		private decimal _sortDoublePoints;
		private long? _tripleRaceID;
		private long? _tripleRaceLID;
		private bool _isTripleFinishUsed;
		private long _sortTripleFinish;
		private bool _sortTripleIsDisqualified;
		private long _sortTripleLaps;
		private decimal _sortTripleTime;
		private bool _sortTripleIsDidNotStart;
		private bool _sortTripleIsFalseStart;
		private bool _sortTripleIsDidNotFinish;
		private decimal _sortTriplePoints;

		//MultiMain
		private long _sortTotalFinish;
		private string _result;
		private bool _isDisqualified;
		private bool _isDidNotStart;
		private bool _isFalseStart;
		private bool _isDidNotFinish;
		private decimal _sortFinalElapsedTime;
		private decimal _sortTotalPoints;
		private long _sortBestSingleResultLaps;
		private decimal _sortBestSingleResultTime;
		private long _sortBestCombinedResultLaps;
		private decimal _sortBestCombinedResultTime;
		private long _sortBestSinglePosition;

		//TieBreaker
		private string _tieBreaker;
		private bool _sortTieBreakerIsDisqualified;
		private decimal _sortTieBreakerBestPosition;
		private long _sortTieBreakerLaps;
		private decimal _sortTieBreakerTime;
		private bool _sortTieBreakerIsDidNotStart;
		private bool _sortTieBreakerIsFalseStart;
		private bool _sortTieBreakerIsDidNotFinish;
		private long _sortTieBreaker2Laps;
		private decimal _sortTieBreaker2Time;
		private long _bestOrderNumber;

		//MainLaps
		private long _mainLaps;
		private long _mainLapsAheadOfNext;
		private decimal _mainTimeAheadOfNext;
		private long _mainLapsInFirst;
		private long _mainLapsInSecond;
		private long _mainLapsInThird;

		//tie breaker information
		private bool _finalRaceWithResetWinner;
		private bool _chaseTheAceWinner;
		private decimal _sortPointsInLastMain;
		private long? _mainSeedPosition;
		private string _sortPositionCountList;
		private string _positionCountListDisplay;

		#endregion variables

		#region properties

		#region access

		/// <summary>
		/// Finish starts at 0 rather than at a sentinel. Assigning the value it already holds
		/// raises no PropertyChanged.
		/// </summary>
		public long Finish
		{
			get
			{
				return _finish;
			}
			set
			{
				if (_finish != value)
				{
					_finish = value;
					NotifyPropertyChanged("Finish");
				}
			}
		}

		//DriverRegistration
		public long? DriverID => _driver.ID;
		/// <summary>
		/// These members read through the Driver and EventRegistration references passed to the
		/// constructor on every access. A change to those objects is visible here, although no
		/// change notification is raised for it.
		/// </summary>
		public long DriverLID => _driver.LID;
		public long? CalneVoPilotID => _driver.CalneVoPilotID;
		public long EventRegistrationLID => _eventRegistration.LID;
		public long EventRegistrationRaceClassLID => _eventRegistration.RaceClassLID;
		public Region? EventRegistrationRegion => _eventRegistration.Region;
		public FENNELIXSkillLevel? EventRegistrationFENNELIXSkillLevel => _eventRegistration.FENNELIXSkillLevel;
		public bool EventRegistrationFENNELIXIsYoungJunior => _eventRegistration.FENNELIXIsYoungJunior;
		public bool EventRegistrationFENNELIXIsJunior => _eventRegistration.FENNELIXIsJunior;
		public bool EventRegistrationFENNELIXIsMasters => _eventRegistration.FENNELIXIsMasters;
		public Driver Driver => _driver;

		//MultiMainCount
		public long MultiMainCount => _multiMainCount;
		//last single race
		public long? SingleRaceID => _singleRaceID;
		public long? SingleRaceLID => _singleRaceLID;
		public bool IsSingleFinishUsed => _isSingleFinishUsed;
		/// <summary>
		/// Example: _sortSingleFinish of 3 gives "3"; the sentinel long.MaxValue gives an empty
		/// string.
		/// </summary>
		public string SingleFinish
		{
			get
			{
				if (_sortSingleFinish == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortSingleFinish.ToString();
			}
		}
		public long SortSingleFinish => _sortSingleFinish;
		public bool SortSingleIsDisqualified => _sortSingleIsDisqualified;
		/// <summary>
		/// Laps have no sentinel: 0 is both the initial value and a real result, so this always
		/// prints a number, "0" when nothing was loaded.
		/// </summary>
		public string SingleLaps => _sortSingleLaps.ToString();
		public long SortSingleLaps => _sortSingleLaps;
		/// <summary>
		/// The three-digit and two-false arguments match DoubleTime and TripleTime, so all per-race
		/// times are formatted alike.
		/// </summary>
		public string SingleTime
		{
			get
			{
				if (_sortSingleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return ToSecondsString(_sortSingleTime, 3, false, false);
			}
		}
		public decimal SortSingleTime => _sortSingleTime;
		public bool SortSingleIsDidNotStart => _sortSingleIsDidNotStart;
		public bool SortSingleIsFalseStart => _sortSingleIsFalseStart;
		public bool SortSingleIsDidNotFinish => _sortSingleIsDidNotFinish;
		/// <summary>
		/// Empty only when both laps are 0 and time is the sentinel. An entry with 0 laps but a
		/// recorded time, or laps with no time, still goes through RaceResult with its flags.
		/// </summary>
		public string SingleResult
		{
			get
			{
				if (_sortSingleLaps == 0 && _sortSingleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return RaceResult(_sortSingleIsDisqualified, _sortSingleLaps, _sortSingleTime, _sortSingleIsDidNotStart, _sortSingleIsFalseStart, _sortSingleIsDidNotFinish);
			}
		}
		/// <summary>
		/// Example: the initial long.MaxValue gives "", and 12.5 points gives "12.5" through
		/// decimal's default ToString.
		/// </summary>
		public string SinglePoints
		{
			get
			{
				if (_sortSinglePoints == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortSinglePoints.ToString();
			}
		}
		public decimal SortSinglePoints => _sortSinglePoints;
		//last double race
		public long? DoubleRaceID => _doubleRaceID;
		public long? DoubleRaceLID => _doubleRaceLID;
		public bool IsDoubleFinishUsed => _isDoubleFinishUsed;
		/// <summary>
		/// The double and triple members below repeat the single-race pattern exactly, each with
		/// its own fields and the same sentinels.
		/// </summary>
		public string DoubleFinish
		{
			get
			{
				if (_sortDoubleFinish == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortDoubleFinish.ToString();
			}
		}
		public long SortDoubleFinish => _sortDoubleFinish;
		public bool SortDoubleIsDisqualified => _sortDoubleIsDisqualified;
		public string DoubleLaps => _sortDoubleLaps.ToString();
		public long SortDoubleLaps => _sortDoubleLaps;
		public string DoubleTime
		{
			get
			{
				if (_sortDoubleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return ToSecondsString(_sortDoubleTime, 3, false, false);
			}
		}
		public decimal SortDoubleTime => _sortDoubleTime;
		public bool SortDoubleIsDidNotStart => _sortDoubleIsDidNotStart;
		public bool SortDoubleIsFalseStart => _sortDoubleIsFalseStart;
		public bool SortDoubleIsDidNotFinish => _sortDoubleIsDidNotFinish;
		/// <summary>
		/// As with SingleResult, empty only when laps are 0 and the time is still decimal.MaxValue.
		/// </summary>
		public string DoubleResult
		{
			get
			{
				if (_sortDoubleLaps == 0 && _sortDoubleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return RaceResult(_sortDoubleIsDisqualified, _sortDoubleLaps, _sortDoubleTime, _sortDoubleIsDidNotStart, _sortDoubleIsFalseStart, _sortDoubleIsDidNotFinish);
			}
		}
		public string DoublePoints
		{
			get
			{
				if (_sortDoublePoints == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortDoublePoints.ToString();
			}
		}
		public decimal SortDoublePoints => _sortDoublePoints;
		//last triple race
		public long? TripleRaceID => _tripleRaceID;
		public long? TripleRaceLID => _tripleRaceLID;
		public bool IsTripleFinishUsed => _isTripleFinishUsed;
		public string TripleFinish
		{
			get
			{
				if (_sortTripleFinish == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortTripleFinish.ToString();
			}
		}
		public long SortTripleFinish => _sortTripleFinish;
		public bool SortTripleIsDisqualified => _sortTripleIsDisqualified;
		public string TripleLaps => _sortTripleLaps.ToString();
		public long SortTripleLaps => _sortTripleLaps;
		public string TripleTime
		{
			get
			{
				if (_sortTripleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return ToSecondsString(_sortTripleTime, 3, false, false);
			}
		}
		public decimal SortTripleTime => _sortTripleTime;
		public bool SortTripleIsDidNotStart => _sortTripleIsDidNotStart;
		public bool SortTripleIsFalseStart => _sortTripleIsFalseStart;
		public bool SortTripleIsDidNotFinish => _sortTripleIsDidNotFinish;
		/// <summary>
		/// Same rule as the single and double results: needs both laps of 0 and the time sentinel
		/// to return empty.
		/// </summary>
		public string TripleResult
		{
			get
			{
				if (_sortTripleLaps == 0 && _sortTripleTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				return RaceResult(_sortTripleIsDisqualified, _sortTripleLaps, _sortTripleTime, _sortTripleIsDidNotStart, _sortTripleIsFalseStart, _sortTripleIsDidNotFinish);
			}
		}
		public string TriplePoints
		{
			get
			{
				if (_sortTriplePoints == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortTriplePoints.ToString();
			}
		}
		public decimal SortTriplePoints => _sortTriplePoints;
		//Total Race
		public string TotalFinish
		{
			get
			{
				if (_sortTotalFinish == long.MaxValue)
				{
					return string.Empty;
				}
				return _sortTotalFinish.ToString();
			}
		}
		/// <summary>
		/// The long field is widened to decimal here, so callers sort total finish as a decimal.
		/// </summary>
		public decimal SortTotalFinish => _sortTotalFinish;
		/// <summary>
		/// Initialize does not assign _result, so this is null until a loader sets it.
		/// </summary>
		public string Result => _result;
		public bool IsDisqualified => _isDisqualified;
		public bool IsDidNotStart => _isDidNotStart;
		public bool IsFalseStart => _isFalseStart;
		public bool IsDidNotFinish => _isDidNotFinish;
		public string FinalElapsedTime
		{
			get
			{
				if (_sortFinalElapsedTime == decimal.MaxValue)
				{
					return string.Empty;
				}
				// Uses plain decimal.ToString rather than ToSecondsString. This value is therefore
				// not formatted like the per-race times.
				return _sortFinalElapsedTime.ToString();
			}
		}
		public decimal SortFinalElapsedTime => _sortFinalElapsedTime;
		public decimal SortTotalPoints => _sortTotalPoints;
		public long SortBestSingleResultLaps => _sortBestSingleResultLaps;
		public decimal SortBestSingleResultTime => _sortBestSingleResultTime;
		public long SortBestCombinedResultLaps => _sortBestCombinedResultLaps;
		public decimal SortBestCombinedResultTime => _sortBestCombinedResultTime;
		public long SortBestSinglePosition => _sortBestSinglePosition;
		//tie breaker
		public string TieBreaker => _tieBreaker;
		public bool SortTieBreakerIsDisqualified => _sortTieBreakerIsDisqualified;
		/// <summary>
		/// The property name says Finish, but it returns the best-position field. That field is not
		/// reset by Initialize, so it reads 0 until a loader sets it.
		/// </summary>
		public decimal SortTieBreakerBestFinish => _sortTieBreakerBestPosition;
		public long SortTieBreakerLaps => _sortTieBreakerLaps;
		public decimal SortTieBreakerTime => _sortTieBreakerTime;
		/// <summary>
		/// Neither second tie-breaker field is set by Initialize, so both read 0, not
		/// decimal.MaxValue, until a loader assigns them.
		/// </summary>
		public long SortTieBreaker2Laps => _sortTieBreaker2Laps;
		public decimal SortTieBreaker2Time => _sortTieBreaker2Time;
		public long BestOrderNumber => _bestOrderNumber;
		//laps
		public long MainLaps => _mainLaps;
		public long MainLapsAheadOfNext => _mainLapsAheadOfNext;
		public decimal MainTimeAheadOfNext => _mainTimeAheadOfNext;
		public long MainLapsInFirst => _mainLapsInFirst;
		public long MainLapsInSecond => _mainLapsInSecond;
		public long MainLapsInThird => _mainLapsInThird;
		//tie breaker information
		public bool FinalRaceWithResetWinner => _finalRaceWithResetWinner;
		public bool ChaseTheAceWinner => _chaseTheAceWinner;
		public decimal SortPointsInLastMain => _sortPointsInLastMain;
		public long? MainSeedPosition => _mainSeedPosition;
		/// <summary>
		/// Maps null to long.MaxValue, so a row with no seed position sorts after every seeded row
		/// in ascending order. This is the same value Initialize stores.
		/// </summary>
		public long SortMainSeedPosition => _mainSeedPosition ?? long.MaxValue;
		/// <summary>
		/// Neither string is set by Initialize; both stay null unless a loader assigns them.
		/// </summary>
		public string SortPositionCountList => _sortPositionCountList;
		public string PositionCountListDisplay => _positionCountListDisplay;

		#endregion access

		#endregion properties
	}
}
