using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

public partial class EventSeedingViewModel : ViewModelBase
{
	/// <summary>
	/// Throwout-points policy. The non-best rounds are listed by points to form a padded sort
	/// string and a "[a,b]" display. Every round, best rounds included, is then ranked with
	/// non-disqualified first, most laps, then least time. The top two of that ranking become
	/// tie-breakers 1 and 2.
	/// </summary>
	private void CalculateMainSeedingTieBreakersBestThrowoutBestResultAny(SortType sortType, long highestPointValue)
	{
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		int incrementMultiplier = ((sortType == SortType.Ascending) ? 1 : (-1));
		// Negating the points reverses the order for a descending sort: points 3 and 7 become -3
		// and -7, so 7 comes first.
		List<EventMainSeedingRoundResultViewModel> list = (from x in _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsBestRound)
			orderby x.Points * incrementMultiplier
			select x).ToList();
		if (list.Count > 0)
		{
			_tieBreakerDisplay = "[";
			// The pad width is the digit count of the highest point value. For 120 it is 3, so
			// points 7 and 40 give "007040" and the display "[7,40]".
			int pointPadLength = highestPointValue.ToString().Length;
			_sortThrowoutPointList = string.Empty;
			for (int i = 0; i < list.Count; i++)
			{
				// Fixed-width segments keep strings for entrants with the same round count the
				// same length. Comparing them character by character then matches comparing the
				// point sequences one value at a time.
				_sortThrowoutPointList += list[i].Points.ToString().PadLeft(pointPadLength, '0');
				_tieBreakerDisplay += list[i].Points;
				if (i != list.Count - 1)
				{
					_tieBreakerDisplay += ",";
				}
			}
			_tieBreakerDisplay += "]";
		}
		// Ordering by a bool puts false before true, so results that are not disqualified lead the
		// list.
		list = (from x in _eventMainSeedingRoundResultViewModels
			orderby x.IsDisqualified, x.CompletedLaps descending, x.CompletedTime
			select x).ToList();
		if (list.Count >= 1)
		{
			_sortTieBreaker1IsDisqualified = list[0].IsDisqualified;
			_sortTieBreaker1CompletedLaps = list[0].CompletedLaps;
			_sortTieBreaker1CompletedTime = list[0].CompletedTime;
			_sortTieBreaker1IsDidNotStart = list[0].IsDidNotStart;
			_sortTieBreaker1IsFalseStart = list[0].IsFalseStart;
			_sortTieBreaker1IsDidNotFinish = list[0].IsDidNotFinish;
			_sortTieBreaker1RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
		}
		if (list.Count >= 2)
		{
			_sortTieBreaker2IsDisqualified = list[1].IsDisqualified;
			_sortTieBreaker2CompletedLaps = list[1].CompletedLaps;
			_sortTieBreaker2CompletedTime = list[1].CompletedTime;
			_sortTieBreaker2IsDidNotStart = list[1].IsDidNotStart;
			_sortTieBreaker2IsFalseStart = list[1].IsFalseStart;
			_sortTieBreaker2IsDidNotFinish = list[1].IsDidNotFinish;
			_sortTieBreaker2RoundTypeOrderNumber1 = list[1].Round.TypeOrderNumber;
			// Tie-breaker 2 is listed with a single round number. Tie-breaker 1 above passes the
			// second round-number field as well.
			_tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
		}
	}

	/// <summary>
	/// Fastest top-3-consecutive policy over best rounds only. The sortType and highestPointValue
	/// arguments are not read. The text is appended after a space: "DQ" if disqualified, "N/A" when
	/// the value is -1, otherwise seconds, followed by the round number in parentheses, e.g. "
	/// 12.345(2)".
	/// </summary>
	private void CalculateMainSeedingTieBreakersBestTop3ConsecutiveUsed(SortType sortType, long highestPointValue)
	{
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		// Non-disqualified rounds sort first, then the lowest Top3Consecutive value.
		List<EventMainSeedingRoundResultViewModel> list = (from x in _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.IsBestRound)
			orderby x.IsDisqualified, x.Top3Consecutive
			select x).ToList();
		if (list.Count >= 1)
		{
			_sortFastestTop3ConsecutiveIsDisqualified = list[0].IsDisqualified;
			// This is a did-not-finish only when the round was actually started; a did-not-start
			// round with the DNF flag yields false.
			_sortFastestTop3ConsecutiveIsDidNotFinish = list[0].IsDidNotFinish && !list[0].IsDidNotStart;
			_sortFastestTop3Consecutive = list[0].Top3Consecutive;
			_sortTieBreaker1RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_tieBreakerDisplay += " ";
			if (_sortFastestTop3ConsecutiveIsDisqualified)
			{
				_tieBreakerDisplay += "DQ";
			}
			else if (_sortFastestTop3Consecutive == -1m)
			{
				_tieBreakerDisplay += "N/A";
			}
			else
			{
				_tieBreakerDisplay += DisplayHelper.ToSecondsString(_sortFastestTop3Consecutive);
			}
			_tieBreakerDisplay += $"({_sortTieBreaker1RoundTypeOrderNumber1})";
		}
	}

	/// <summary>
	/// Throwout point list as in the first method, followed by the fastest top-3-consecutive time.
	/// Unlike the best-round-only policy above, the time search here covers every round, best and
	/// non-best.
	/// </summary>
	private void CalculateMainSeedingTieBreakersBestThrowoutTop3Consecutive(SortType sortType, long highestPointValue)
	{
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		int incrementMultiplier = ((sortType == SortType.Ascending) ? 1 : (-1));
		List<EventMainSeedingRoundResultViewModel> list = (from x in _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsBestRound)
			orderby x.Points * incrementMultiplier
			select x).ToList();
		// An empty throwout list leaves both the display and _sortThrowoutPointList untouched, so
		// the time below is appended to their earlier content.
		if (list.Count > 0)
		{
			_tieBreakerDisplay = "[";
			int pointPadLength = highestPointValue.ToString().Length;
			_sortThrowoutPointList = string.Empty;
			for (int i = 0; i < list.Count; i++)
			{
				_sortThrowoutPointList += list[i].Points.ToString().PadLeft(pointPadLength, '0');
				_tieBreakerDisplay += list[i].Points;
				if (i != list.Count - 1)
				{
					_tieBreakerDisplay += ",";
				}
			}
			_tieBreakerDisplay += "]";
		}
		// The ranking runs over all rounds: non-disqualified first, then the lowest
		// Top3Consecutive.
		list = (from x in _eventMainSeedingRoundResultViewModels
			orderby x.IsDisqualified, x.Top3Consecutive
			select x).ToList();
		if (list.Count >= 1)
		{
			_sortFastestTop3ConsecutiveIsDisqualified = list[0].IsDisqualified;
			_sortFastestTop3ConsecutiveIsDidNotFinish = list[0].IsDidNotFinish && !list[0].IsDidNotStart;
			_sortFastestTop3Consecutive = list[0].Top3Consecutive;
			_sortTieBreaker1RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_tieBreakerDisplay += " ";
			if (_sortFastestTop3ConsecutiveIsDisqualified)
			{
				_tieBreakerDisplay += "DQ";
			}
			else if (_sortFastestTop3Consecutive == -1m)
			{
				_tieBreakerDisplay += "N/A";
			}
			else
			{
				_tieBreakerDisplay += DisplayHelper.ToSecondsString(_sortFastestTop3Consecutive);
			}
			_tieBreakerDisplay += $"({_sortTieBreaker1RoundTypeOrderNumber1})";
		}
	}

	/// <summary>
	/// Traditional policy over best rounds, ranked by points (direction from sortType), then
	/// non-disqualified, most laps, least time. Tie-breaker 1 is the sum of the top two best
	/// rounds, or the single round if only one exists. Tie-breaker 2 is always the top-ranked best
	/// round alone. The display is appended to, without a leading space before tie-breaker 1.
	/// </summary>
	private void CalculateMainSeedingTieBreakersTraditional(SortType sortType)
	{
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		int incrementMultiplier = ((sortType == SortType.Ascending) ? 1 : (-1));
		List<EventMainSeedingRoundResultViewModel> list = (from x in _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.IsBestRound)
			orderby x.Points * incrementMultiplier, x.IsDisqualified, x.CompletedLaps descending, x.CompletedTime
			select x).ToList();
		// With exactly one best round, its own result and flags become tie-breaker 1.
		if (list.Count == 1)
		{
			_sortTieBreaker1IsDisqualified = list[0].IsDisqualified;
			_sortTieBreaker1CompletedLaps = list[0].CompletedLaps;
			_sortTieBreaker1CompletedTime = list[0].CompletedTime;
			_sortTieBreaker1IsDidNotStart = list[0].IsDidNotStart;
			_sortTieBreaker1IsFalseStart = list[0].IsFalseStart;
			_sortTieBreaker1IsDidNotFinish = list[0].IsDidNotFinish;
			_sortTieBreaker1RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_tieBreakerDisplay += DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
		}
		if (list.Count >= 2)
		{
			// The combined result carries no DQ, DNS, false-start or DNF flag, even when one of
			// the two rounds had one.
			_sortTieBreaker1IsDisqualified = false;
			// Laps and times are summed from the two top-ranked best rounds. For example, 10 laps
			// in 300.5 s plus 9 laps in 290.0 s gives 19 laps in 590.5 s, listed with both round
			// numbers.
			_sortTieBreaker1CompletedLaps = list[0].CompletedLaps + list[1].CompletedLaps;
			_sortTieBreaker1CompletedTime = list[0].CompletedTime + list[1].CompletedTime;
			_sortTieBreaker1IsDidNotStart = false;
			_sortTieBreaker1IsFalseStart = false;
			_sortTieBreaker1IsDidNotFinish = false;
			_sortTieBreaker1RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_sortTieBreaker1RoundTypeOrderNumber2 = list[1].Round.TypeOrderNumber;
			_tieBreakerDisplay += DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
		}
		// This runs for one round as well as for many, so tie-breaker 2 mirrors the top round in
		// both cases.
		if (list.Count >= 1)
		{
			_sortTieBreaker2IsDisqualified = list[0].IsDisqualified;
			_sortTieBreaker2CompletedLaps = list[0].CompletedLaps;
			_sortTieBreaker2CompletedTime = list[0].CompletedTime;
			_sortTieBreaker2IsDidNotStart = list[0].IsDidNotStart;
			_sortTieBreaker2IsFalseStart = list[0].IsFalseStart;
			_sortTieBreaker2IsDidNotFinish = list[0].IsDidNotFinish;
			_sortTieBreaker2RoundTypeOrderNumber1 = list[0].Round.TypeOrderNumber;
			_tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
		}
	}

	/// <summary>
	/// Combined-time policy: laps and times are summed over every round into tie-breaker 1. The
	/// display is cleared first, so an empty or null list leaves it blank. Only the disqualified
	/// flag, laps and time are stored in the sort fields; the other flags go only to the display.
	/// </summary>
	private void CalculateMainSeedingTieBreakersAllRoundsCombinedTime()
	{
		_tieBreakerDisplay = string.Empty;
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		// Each "no round lacks the flag" test is true only when every round has the flag. Any
		// single round without it makes the combined result unflagged.
		bool allDisqualified = !_eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsDisqualified).Any();
		bool allDidNotStart = !_eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsDidNotStart).Any();
		bool allFalseStart = !_eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsFalseStart).Any();
		bool allDidNotFinish = !_eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => !x.IsDidNotFinish).Any();
		long sortCompletedLaps = 0L;
		decimal sortCompletedTime = 0m;
		string sortRoundTypeOrderNumbers = string.Empty;
		foreach (EventMainSeedingRoundResultViewModel eventMainSeedingRoundResultViewModel in _eventMainSeedingRoundResultViewModels)
		{
			sortCompletedLaps += eventMainSeedingRoundResultViewModel.CompletedLaps;
			sortCompletedTime += eventMainSeedingRoundResultViewModel.CompletedTime;
			// Round numbers are comma-joined in list order, e.g. three rounds give "(1,2,3)" after
			// the result text.
			if (sortRoundTypeOrderNumbers.Length > 0)
			{
				sortRoundTypeOrderNumbers += ",";
			}
			sortRoundTypeOrderNumbers += eventMainSeedingRoundResultViewModel.Round.TypeOrderNumber;
		}
		_sortTieBreaker1IsDisqualified = allDisqualified;
		_sortTieBreaker1CompletedLaps = sortCompletedLaps;
		_sortTieBreaker1CompletedTime = sortCompletedTime;
		_tieBreakerDisplay = $"{DisplayHelper.RaceResult(allDisqualified, sortCompletedLaps, sortCompletedTime, allDidNotStart, allFalseStart, allDidNotFinish, null, true)} ({sortRoundTypeOrderNumbers})";
	}

	/// <summary>
	/// Best-individual-result policy: rounds are ranked with non-disqualified first, most laps,
	/// then least time. The top two become tie-breakers 1 and 2, appended to the existing display
	/// text.
	/// </summary>
	private void CalculateMainSeedingTieBreakersBestIndividualResult()
	{
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		// The shared field itself is replaced by the sorted list, so anything reading it after
		// this call sees this order.
		_eventMainSeedingRoundResultViewModels = (from x in _eventMainSeedingRoundResultViewModels
			orderby x.IsDisqualified, x.CompletedLaps descending, x.CompletedTime
			select x).ToList();
		if (_eventMainSeedingRoundResultViewModels.Count >= 1)
		{
			_sortTieBreaker1IsDisqualified = _eventMainSeedingRoundResultViewModels[0].IsDisqualified;
			_sortTieBreaker1CompletedLaps = _eventMainSeedingRoundResultViewModels[0].CompletedLaps;
			_sortTieBreaker1CompletedTime = _eventMainSeedingRoundResultViewModels[0].CompletedTime;
			_sortTieBreaker1IsDidNotStart = _eventMainSeedingRoundResultViewModels[0].IsDidNotStart;
			_sortTieBreaker1IsFalseStart = _eventMainSeedingRoundResultViewModels[0].IsFalseStart;
			_sortTieBreaker1IsDidNotFinish = _eventMainSeedingRoundResultViewModels[0].IsDidNotFinish;
			_sortTieBreaker1RoundTypeOrderNumber1 = _eventMainSeedingRoundResultViewModels[0].Round.TypeOrderNumber;
			_tieBreakerDisplay += DisplayHelper.RaceResult(_sortTieBreaker1IsDisqualified, _sortTieBreaker1CompletedLaps, _sortTieBreaker1CompletedTime, _sortTieBreaker1IsDidNotStart, _sortTieBreaker1IsFalseStart, _sortTieBreaker1IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker1RoundTypeOrderNumber1, _sortTieBreaker1RoundTypeOrderNumber2), false);
		}
		if (_eventMainSeedingRoundResultViewModels.Count >= 2)
		{
			_sortTieBreaker2IsDisqualified = _eventMainSeedingRoundResultViewModels[1].IsDisqualified;
			_sortTieBreaker2CompletedLaps = _eventMainSeedingRoundResultViewModels[1].CompletedLaps;
			_sortTieBreaker2CompletedTime = _eventMainSeedingRoundResultViewModels[1].CompletedTime;
			_sortTieBreaker2IsDidNotStart = _eventMainSeedingRoundResultViewModels[1].IsDidNotStart;
			_sortTieBreaker2IsFalseStart = _eventMainSeedingRoundResultViewModels[1].IsFalseStart;
			_sortTieBreaker2IsDidNotFinish = _eventMainSeedingRoundResultViewModels[1].IsDidNotFinish;
			_sortTieBreaker2RoundTypeOrderNumber1 = _eventMainSeedingRoundResultViewModels[1].Round.TypeOrderNumber;
			_tieBreakerDisplay = _tieBreakerDisplay + " " + DisplayHelper.RaceResult(_sortTieBreaker2IsDisqualified, _sortTieBreaker2CompletedLaps, _sortTieBreaker2CompletedTime, _sortTieBreaker2IsDidNotStart, _sortTieBreaker2IsFalseStart, _sortTieBreaker2IsDidNotFinish, DisplayHelper.RoundTypeOrderNumberListing(_sortTieBreaker2RoundTypeOrderNumber1), false);
		}
	}

	/// <summary>
	/// Most-wins policy. For each finishing position from 1 to highestPositionValue, the entrant's
	/// count of results in that position is added to a padded sort string. The display shows the
	/// first four counts, then the fastest top-3-consecutive seeding time. With
	/// highestPositionValue 10 (pad 2), two wins, no seconds and one third give "020001...". Both
	/// strings are reset before the null check, so empty input yields empty strings.
	/// </summary>
	private void CalculateMainSeedingTieBreakersMostWinsInHighestPositionSeedingTop3Consecutive(long highestPositionValue)
	{
		_tieBreakerDisplay = string.Empty;
		_sortPositionCountList = string.Empty;
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		int positionPadLength = highestPositionValue.ToString().Length;
		_tieBreakerDisplay = "[";
		// The index i is zero-based; the position counted is i + 1.
		for (int i = 0; i < highestPositionValue; i++)
		{
			_sortPositionCountList += _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.FinishingPosition == i + 1).Count().ToString()
				.PadLeft(positionPadLength, '0');
			// Positions past five still feed the sort string but are left out of the display.
			// Position five adds a single ",..." marker instead, e.g. "[2,0,1,3,...]".
			if (i > 4)
			{
				continue;
			}
			if (i == 4)
			{
				_tieBreakerDisplay += ",...";
				continue;
			}
			// A length above 1 means a count already follows the "[", so a separator is needed.
			if (_tieBreakerDisplay.Length > 1)
			{
				_tieBreakerDisplay += ",";
			}
			_tieBreakerDisplay += _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.FinishingPosition == i + 1).Count();
		}
		_tieBreakerDisplay += "]";
		// -1 means no top-3-consecutive time has been found yet. It stays -1 when no seeding entry
		// has a value, and is then shown as "N/A".
		_sortBestSeedingRoundTop3Consecutive = -1m;
		foreach (RaceEntry item in _seedingRaceEntriesForEventRegistrations)
		{
			// Only entries with a value are considered, and the lowest one is kept. For example,
			// 11.2 and 10.9 leave 10.9.
			if (item.Top3Consecutive.HasValue && (_sortBestSeedingRoundTop3Consecutive == -1m || _sortBestSeedingRoundTop3Consecutive > item.Top3Consecutive))
			{
				_sortBestSeedingRoundTop3Consecutive = item.Top3Consecutive.Value;
			}
		}
		_tieBreakerDisplay += $" {((_sortBestSeedingRoundTop3Consecutive == -1m) ? "N/A" : DisplayHelper.ToSecondsString(_sortBestSeedingRoundTop3Consecutive))}";
	}

	/// <summary>
	/// Same as the previous method, except the tie-break time is the lowest Top5Average among the
	/// seeding race entries instead of the top-3-consecutive time.
	/// </summary>
	private void CalculateMainSeedingTieBreakersMostWinsInHighestPositionSeedingTop5Average(long highestPositionValue)
	{
		_tieBreakerDisplay = string.Empty;
		_sortPositionCountList = string.Empty;
		if (_eventMainSeedingRoundResultViewModels == null)
		{
			return;
		}
		if (_eventMainSeedingRoundResultViewModels.Count == 0)
		{
			return;
		}
		int positionPadLength = highestPositionValue.ToString().Length;
		_tieBreakerDisplay = "[";
		for (int i = 0; i < highestPositionValue; i++)
		{
			_sortPositionCountList += _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.FinishingPosition == i + 1).Count().ToString()
				.PadLeft(positionPadLength, '0');
			if (i > 4)
			{
				continue;
			}
			if (i == 4)
			{
				_tieBreakerDisplay += ",...";
				continue;
			}
			// The separator goes in only after the first count, so the display reads
			// "[2,0,1,3,...]" with no leading comma.
			if (_tieBreakerDisplay.Length > 1)
			{
				_tieBreakerDisplay += ",";
			}
			_tieBreakerDisplay += _eventMainSeedingRoundResultViewModels.Where((EventMainSeedingRoundResultViewModel x) => x.FinishingPosition == i + 1).Count();
		}
		_tieBreakerDisplay += "]";
		_sortBestSeedingRoundTop5Average = -1m;
		foreach (RaceEntry item in _seedingRaceEntriesForEventRegistrations)
		{
			// Entries without a Top5Average are skipped. -1 stands for "none found yet" and
			// becomes "N/A" if it survives the loop.
			if (item.Top5Average.HasValue && (_sortBestSeedingRoundTop5Average == -1m || _sortBestSeedingRoundTop5Average > item.Top5Average))
			{
				_sortBestSeedingRoundTop5Average = item.Top5Average.Value;
			}
		}
		_tieBreakerDisplay += $" {((_sortBestSeedingRoundTop5Average == -1m) ? "N/A" : DisplayHelper.ToSecondsString(_sortBestSeedingRoundTop5Average))}";
	}
}
