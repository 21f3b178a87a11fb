/*
 * Computes the "best so far" figures for one driver row in an estimated standings view by merging
 * stored best values (the underscore fields) with the live entry held in _raceEntryLiveViewModel.
 * Every getter recomputes on each read, and none of them caches a result. With no live entry the
 * stored value is returned. With one, most properties weigh disqualification first: a clean live
 * result beats a disqualified stored one, and a disqualified live result loses to a clean stored
 * one. Otherwise the lower sort value wins, except for completed laps, where the higher count
 * wins. The text variants render "DQ" for a disqualified winner and "N/A" for blanks, tag each
 * value with its round's type order number, and take that number from
 * ScoringEngineGlobal.SelectedRound when the live side wins.
 */
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;
using System.Web;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        /// <summary>
        /// Display text for the better top-5 average, followed by the round it came from in
        /// parentheses. The order of the branches matters: disqualification is tested before the
        /// numbers, so a clean result beats a disqualified one whatever its value, and only the
        /// remaining cases compare SortTop5Average. Example: stored best 12.5 from round "2", live
        /// SortTop5Average 12.3 with text "12.3", selected round 3, neither side disqualified,
        /// gives "12.3 (3)".
        /// </summary>
        public string BestTop5AverageWithRoundTypeOrderNumber
        {
            get
            {
                    
                    // Without a live entry only the stored best can be shown; that path is the
                    // outer else at the bottom of the getter.
                    if (_raceEntryLiveViewModel != null)
                    {
                    // Live clean, stored disqualified: the live value is used even when its sort
                    // value is larger than the stored one.
                    if(!_raceEntryLiveViewModel.IsDisqualified && _sortBestTop5AverageIsDisqualified == true)
                    {
                        // A blank live average becomes "N/A", so a bare " (3)" suffix is never
                        // shown for this branch.
                        if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.Top5Average))
                        {
                            return "N/A";
                        }
                        else
                        {
                            // Live values are tagged with the currently selected round, so
                            // ScoringEngineGlobal.SelectedRound must be set whenever a live entry
                            // is attached.
                            return _raceEntryLiveViewModel.Top5Average + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                        }

                    }
                    else if( _raceEntryLiveViewModel.IsDisqualified && _sortBestTop5AverageIsDisqualified == false)
                    {
                        // Live disqualified, stored clean: the stored best stands. Only the stored
                        // round number is tested for blank in this branch, not the stored average.
                        if (String.IsNullOrWhiteSpace(_bestTop5AverageRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return _bestTop5Average + " (" + _bestTop5AverageRoundTypeOrderNumber + ")";
                        }
                    }
                    else if (_raceEntryLiveViewModel.SortTop5Average < _sortBestTop5Average)
                    {

                        // Reached when both sides share a disqualification state, or the stored
                        // flag is null, and the live sort value is strictly lower; a tie falls
                        // through and keeps the stored best. A winning live entry that is
                        // disqualified is masked as "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            // Same blank check as the first branch, so the suffix is only appended
                            // to a real value.
                            if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.Top5Average))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _raceEntryLiveViewModel.Top5Average + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // The stored best wins on ties and when the live value is larger; if that
                        // stored best is itself disqualified, "DQ" replaces its value.
                        if (_sortBestTop5AverageIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            // Both the stored round number and the stored average must be
                            // non-blank; either one missing gives "N/A".
                            if (String.IsNullOrWhiteSpace(_bestTop5AverageRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                if (String.IsNullOrWhiteSpace(_bestTop5Average))
                                {
                                    return "N/A";
                                }
                                else
                                {
                                    return _bestTop5Average + " (" + _bestTop5AverageRoundTypeOrderNumber + ")";

                                }

                            }
                        }

                    }
                }
                else
                {
                    // No live entry: the same stored-best rendering as the fall-through branch
                    // above, "DQ" first, then the two blank checks.
                    if (_sortBestTop5AverageIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        if (String.IsNullOrWhiteSpace(_bestTop5AverageRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_bestTop5Average))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _bestTop5Average + " (" + _bestTop5AverageRoundTypeOrderNumber + ")";
                            }
                        }
                    }

                }
                }


        }
        /// <summary>
        /// Round-number half of BestTop5AverageWithRoundTypeOrderNumber, using the same branch
        /// order so both report the same winner. It never yields "DQ" or "N/A": a disqualified
        /// winner still reports its round, and a blank or null stored number is returned as is.
        /// </summary>
        public string BestTop5AverageRoundTypeOrderNumber
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestTop5AverageIsDisqualified == true)
                    {
                        // The live result wins here, so its round is the one currently selected.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestTop5AverageIsDisqualified == false)
                    {
                        // Stored clean best beats a disqualified live entry, so the stored round
                        // is kept.
                        return _bestTop5AverageRoundTypeOrderNumber;
                    }
                    else if (_raceEntryLiveViewModel.SortTop5Average < _sortBestTop5Average)
                    {
                        // The live value is strictly lower, so the selected round is reported even
                        // if the live entry turns out to be disqualified.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        // Stored best kept, including on an exact tie.
                        return _bestTop5AverageRoundTypeOrderNumber;
                        
                    }
                }
                else
                {
                    // With no live entry there is nothing to compare, so the stored round number
                    // is returned directly.
                    return _bestTop5AverageRoundTypeOrderNumber;
                }


            }
        }

        /// <summary>
        /// Fastest-lap text from whichever side wins under the same rules as the top-5 average, but
        /// without a round suffix and without "N/A" substitution, so a blank source string is
        /// passed through unchanged. Lower SortFastestLap is better: a stored 8.412 against a live
        /// 8.397 selects the live FastestLapNoFastestLapNumber.
        /// </summary>
        public string BestFastestLap
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    // Clean live entry over a disqualified stored lap: the live text is used
                    // regardless of which lap is faster.
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == true)
                    {
                        return _raceEntryLiveViewModel.FastestLapNoFastestLapNumber;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == false)
                    {
                        // Disqualified live entry, clean stored lap: the stored lap text stands.
                        return _bestFastestLap;
                    }
                    else if (_raceEntryLiveViewModel.SortFastestLap < _sortBestFastestLap)
                    {

                        // A faster but disqualified live lap is masked as "DQ" instead of showing
                        // its time.
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.FastestLapNoFastestLapNumber;
                        }
                    }
                    else
                    {
                        // Stored lap kept on ties or a slower live lap; a disqualified stored lap
                        // reads "DQ".
                        if (_sortBestFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return _bestFastestLap;
                        }

                    }
                }
                else
                {
                    // No live entry: stored lap, or "DQ" when the stored flag is true.
                    if (_sortBestFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        return _bestFastestLap;
                    }

                }
            }
        }
        /// <summary>
        /// Fastest lap with its round in parentheses, following the same decision tree as
        /// BestTop5AverageWithRoundTypeOrderNumber: clean beats disqualified, then the lower
        /// SortFastestLap wins, and ties keep the stored lap. Example: live "8.397", stored "8.412"
        /// from round "1", selected round 4, both clean, gives "8.397 (4)".
        /// </summary>
        public string BestFastestLapWithRoundTypeOrderNumber
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == true)
                    {
                        // A blank live lap gives "N/A" rather than a lone round suffix.
                        if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.FastestLapNoFastestLapNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.FastestLapNoFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                        }

                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == false)
                    {
                        
                        // Stored lap stands against a disqualified live entry; only the stored
                        // round number is checked for blank here.
                        if (String.IsNullOrWhiteSpace(_bestFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            
                            return _bestFastestLap + " (" + _bestFastestLapRoundTypeOrderNumber + ")";
                        }
                    }
                    else if (_raceEntryLiveViewModel.SortFastestLap < _sortBestFastestLap)
                    {

                        // The live lap is strictly faster, but a disqualified live entry still
                        // shows "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            // Blank live lap text becomes "N/A".
                            if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.FastestLapNoFastestLapNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _raceEntryLiveViewModel.FastestLapNoFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // The stored lap wins; a disqualified stored lap shows "DQ".
                        if (_sortBestFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            // The stored round number and the stored lap must both be non-blank to
                            // print "lap (round)".
                            if (String.IsNullOrWhiteSpace(_bestFastestLapRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                if (String.IsNullOrWhiteSpace(_bestFastestLap))
                                {
                                    return "N/A";
                                }
                                else
                                {
                                    return _bestFastestLap + " (" + _bestFastestLapRoundTypeOrderNumber + ")";

                                }
                            }

                        }

                    }
                }
                else
                {
                    // No live entry: same stored rendering as the fall-through branch above.
                    if (_sortBestFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        if (String.IsNullOrWhiteSpace(_bestFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_bestFastestLap))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _bestFastestLap + " (" + _bestFastestLapRoundTypeOrderNumber + ")";
                            }
                        }
                    }

                }
            }


        }
        /// <summary>
        /// Round-number companion of BestFastestLapWithRoundTypeOrderNumber with the same branch
        /// order, so both name the same winner. It returns the round even for a disqualified winner
        /// and never substitutes "N/A".
        /// </summary>
        public string BestFastestLapRoundTypeOrderNumber
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == true)
                    {
                        // The clean live lap replaces the disqualified stored lap, so the selected
                        // round is reported.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == false)
                    {
                        return _bestFastestLapRoundTypeOrderNumber;
                    }
                    else if (_raceEntryLiveViewModel.SortFastestLap < _sortBestFastestLap)
                    {
                        // Strictly faster live lap: the selected round, whether or not the live
                        // entry is disqualified.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        // Ties or a slower live lap keep the stored round number.
                        return _bestFastestLapRoundTypeOrderNumber;
                    }
                }
                else
                {
                    return _bestFastestLapRoundTypeOrderNumber;
                }


            }
        }
        /// <summary>
        /// Second-fastest-lap text, with the same winner rules as BestFastestLap applied to
        /// SortSecondFastestLap and the second-fastest flags. Blank values pass through untouched,
        /// and a disqualified winner reads "DQ".
        /// </summary>
        public string BestSecondFastestLap
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    // A clean live entry over a disqualified stored value uses the live text
                    // without comparing times.
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == true)
                    {
                        return _raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == false)
                    {
                        return _bestSecondFastestLap;
                    }
                    else if (_raceEntryLiveViewModel.SortSecondFastestLap < _sortBestSecondFastestLap)
                    {

                        // A lower but disqualified live value is masked as "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber;
                        }
                    }
                    else
                    {
                        // Stored value kept on ties or a slower live lap, shown as "DQ" when the
                        // stored flag is true.
                        if (_sortBestSecondFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return _bestSecondFastestLap;
                        }

                    }
                }
                else
                {
                    // No live entry: stored text, or "DQ" when the stored flag is true.
                    if (_sortBestSecondFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        return _bestSecondFastestLap;
                    }

                }
            }
        }
        /// <summary>
        /// Second fastest lap with its round in parentheses; the branches mirror
        /// BestFastestLapWithRoundTypeOrderNumber, using the second-fastest sort value, flags and
        /// round field. Example: live "8.501" beating stored "8.530" from round "2", selected round
        /// 5, gives "8.501 (5)".
        /// </summary>
        public string BestSecondFastestLapWithRoundTypeOrderNumber
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == true)
                    {
                        // A blank live value gives "N/A" before any suffix is built.
                        if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                        }

                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == false)
                    {

                        // The stored value stands against a disqualified live entry; only its
                        // round number is checked for blank.
                        if (String.IsNullOrWhiteSpace(_bestSecondFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {

                            return _bestSecondFastestLap + " (" + _bestSecondFastestLapRoundTypeOrderNumber + ")";
                        }
                    }
                    else if (_raceEntryLiveViewModel.SortSecondFastestLap < _sortBestSecondFastestLap)
                    {

                        // A faster but disqualified live value shows as "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _raceEntryLiveViewModel.SecondFastestLapNoSecondFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // The stored value wins; it is shown as "DQ" if the stored flag is set.
                        if (_sortBestSecondFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            // A blank stored round number or blank stored value yields "N/A".
                            if (String.IsNullOrWhiteSpace(_bestSecondFastestLapRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                if (String.IsNullOrWhiteSpace(_bestSecondFastestLap))
                                {
                                    return "N/A";
                                }
                                else
                                {
                                    return _bestSecondFastestLap + " (" + _bestSecondFastestLapRoundTypeOrderNumber + ")";

                                }
                            }

                        }

                    }
                }
                else
                {
                    // No live entry: identical handling to the fall-through branch above.
                    if (_sortBestSecondFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        if (String.IsNullOrWhiteSpace(_bestSecondFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_bestSecondFastestLap))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _bestSecondFastestLap + " (" + _bestSecondFastestLapRoundTypeOrderNumber + ")";
                            }
                        }
                    }

                }
            }


        }
        /// <summary>
        /// Round number for the second-fastest winner, kept in step with
        /// BestSecondFastestLapWithRoundTypeOrderNumber through the same branch order, and never
        /// replaced by "DQ" or "N/A".
        /// </summary>
        public string BestSecondFastestLapRoundTypeOrderNumber
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == true)
                    {
                        // The clean live entry wins, so the selected round is reported.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == false)
                    {
                        return _bestSecondFastestLapRoundTypeOrderNumber;
                    }
                    else if (_raceEntryLiveViewModel.SortSecondFastestLap < _sortBestSecondFastestLap)
                    {
                        // Strictly lower live value: the selected round is reported.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        // Ties keep the stored round.
                        return _bestSecondFastestLapRoundTypeOrderNumber;
                    }
                }
                else
                {
                    return _bestSecondFastestLapRoundTypeOrderNumber;
                }


            }
        }
        /// <summary>
        /// Third-fastest-lap text, with the same winner rules as BestFastestLap applied to
        /// SortThirdFastestLap and _sortBestThirdFastestLapIsDisqualified. There is no "N/A"
        /// substitution, and a disqualified winner reads "DQ".
        /// </summary>
        public string BestThirdFastestLap
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    // A clean live entry over a disqualified stored value uses the live text
                    // regardless of times.
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == true)
                    {
                        return _raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber;
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == false)
                    {
                        return _bestThirdFastestLap;
                    }
                    else if (_raceEntryLiveViewModel.SortThirdFastestLap < _sortBestThirdFastestLap)
                    {

                        // A faster but disqualified live lap is shown as "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber;
                        }
                    }
                    else
                    {
                        // Stored value kept on ties or a slower live value; "DQ" when the stored
                        // flag is true.
                        if (_sortBestThirdFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            return _bestThirdFastestLap;
                        }

                    }
                }
                else
                {
                    // No live entry: stored text or "DQ".
                    if (_sortBestThirdFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        return _bestThirdFastestLap;
                    }

                }
            }
        }
        /// <summary>
        /// Third fastest lap with its round in parentheses, built by the same decision tree as the
        /// other WithRoundTypeOrderNumber properties and compared on SortThirdFastestLap, lower
        /// being better.
        /// </summary>
        public string BestThirdFastestLaWithRoundTypeOrderNumber
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == true)
                    {
                        // A blank live value gives "N/A".
                        if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            return _raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                        }

                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == false)
                    {

                        // The stored value stands against a disqualified live entry; only its
                        // round number is tested for blank.
                        if (String.IsNullOrWhiteSpace(_bestThirdFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {

                            return _bestThirdFastestLap + " (" + _bestThirdFastestLapRoundTypeOrderNumber + ")";
                        }
                    }
                    else if (_raceEntryLiveViewModel.SortThirdFastestLap < _sortBestThirdFastestLap)
                    {

                        // A strictly lower live value from a disqualified entry is masked as "DQ".
                        if (_raceEntryLiveViewModel.IsDisqualified)
                        {

                            return "DQ";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _raceEntryLiveViewModel.ThirdFastestLapNoThirdFastestLapNumber + " (" + ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // The stored value wins; a disqualified stored value reads "DQ".
                        if (_sortBestThirdFastestLapIsDisqualified == true)
                        {
                            return "DQ";
                        }
                        else
                        {
                            // Both the stored round number and the stored value must be non-blank
                            // to be printed.
                            if (String.IsNullOrWhiteSpace(_bestThirdFastestLapRoundTypeOrderNumber))
                            {
                                return "N/A";
                            }
                            else
                            {
                                if (String.IsNullOrWhiteSpace(_bestThirdFastestLap))
                                {
                                    return "N/A";
                                }
                                else
                                {
                                    return _bestThirdFastestLap + " (" + _bestThirdFastestLapRoundTypeOrderNumber + ")";

                                }
                            }

                        }

                    }
                }
                else
                {
                    // No live entry: same stored rendering as the fall-through branch above.
                    if (_sortBestThirdFastestLapIsDisqualified == true)
                    {
                        return "DQ";
                    }
                    else
                    {
                        if (String.IsNullOrWhiteSpace(_bestThirdFastestLapRoundTypeOrderNumber))
                        {
                            return "N/A";
                        }
                        else
                        {
                            if (String.IsNullOrWhiteSpace(_bestThirdFastestLap))
                            {
                                return "N/A";
                            }
                            else
                            {
                                return _bestThirdFastestLap + " (" + _bestThirdFastestLapRoundTypeOrderNumber + ")";
                            }
                        }

                    }

                }
            }


        }
        /// <summary>
        /// Round number matching the winner chosen by BestThirdFastestLaWithRoundTypeOrderNumber:
        /// the selected round when the live side wins, the stored round otherwise.
        /// </summary>
        public string BestThirdFastestLapRoundTypeOrderNumber
        {
            get
            {

                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == true)
                    {
                        // The clean live entry replaces the disqualified stored value, so the
                        // selected round is reported.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else if (_raceEntryLiveViewModel.IsDisqualified && _sortBestThirdFastestLapIsDisqualified == false)
                    {
                        return _bestThirdFastestLapRoundTypeOrderNumber;
                    }
                    else if (_raceEntryLiveViewModel.SortThirdFastestLap < _sortBestThirdFastestLap)
                    {
                        // Strictly lower live value: the selected round, even for a disqualified
                        // live entry.
                        return ScoringEngineGlobal.SelectedRound.TypeOrderNumber.ToString();
                    }
                    else
                    {
                        return _bestThirdFastestLapRoundTypeOrderNumber;
                    }
                }
                else
                {
                    return _bestThirdFastestLapRoundTypeOrderNumber;
                }


            }
        }

        /// <summary>
        /// Sort flag for the best overall result. The live entry changes it in only one case: when
        /// the live entry is clean and the stored flag is true, the flag reads false. Otherwise a
        /// null stored flag reads false and any other stored value is returned as is, so a
        /// disqualified live entry never turns this true. Live laps and times play no part here.
        /// </summary>
        public Boolean SortBestResultIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestResultIsDisqualified == true)
                    {
                        // The condition already requires IsDisqualified to be false, so this
                        // branch always returns false.
                        return _raceEntryLiveViewModel.IsDisqualified;
                    }
                    else if (_sortBestResultIsDisqualified == null)
                    {
                        // A null stored flag is treated as not disqualified.
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestResultIsDisqualified;
                    }
                }
                else if (_sortBestResultIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestResultIsDisqualified;
                }

            }
        }

        /// <summary>
        /// Best lap count between the stored best and the live entry; here more laps is better,
        /// unlike the lap-time properties. An incomplete live entry contributes SortPaceLaps, a
        /// complete one SortCompletedLaps, and ties keep the stored count. Example: stored 20, live
        /// complete with 21, gives 21.
        /// </summary>
        public Int64 SortBestResultCompletedLaps
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    // Until the live entry is complete, its pace lap count is used in place of its
                    // completed lap count.
                    if (!_raceEntryLiveViewModel.IsComplete)
                    {
                        if (_raceEntryLiveViewModel.SortPaceLaps > _sortBestResultCompletedLaps)
                        {
                            return _raceEntryLiveViewModel.SortPaceLaps;
                        }
                        else
                        {
                            return _sortBestResultCompletedLaps;
                        }
                    }
                    else
                    {
                        if (_raceEntryLiveViewModel.SortCompletedLaps > _sortBestResultCompletedLaps)
                        {
                            return _raceEntryLiveViewModel.SortCompletedLaps;
                        }
                        else
                        {
                            return _sortBestResultCompletedLaps;
                        }

                    }
                }
                else
                {
                    return _sortBestResultCompletedLaps;
                }

            }
        }
        /// <summary>
        /// Time paired with SortBestResultCompletedLaps: more live laps wins outright, equal laps
        /// let the lower time win, and anything else keeps the stored time. Example: stored 20 laps
        /// in 300.5; a complete live entry with 20 laps in 298.2 gives 298.2, while 21 laps in
        /// 320.0 gives 320.0, because laps are compared first.
        /// </summary>
        public decimal SortBestResultCompletedTime
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsComplete)
                    {
                        // Compared against the stored lap field with the same test as
                        // SortBestResultCompletedLaps, so the lap count and time returned by the
                        // two properties always come from the same side.
                        if (_raceEntryLiveViewModel.SortPaceLaps > _sortBestResultCompletedLaps)
                        {
                            return _raceEntryLiveViewModel.SortPaceTotalTimeSeconds;
                        }
                        else if (_raceEntryLiveViewModel.SortPaceLaps == _sortBestResultCompletedLaps && _raceEntryLiveViewModel.SortPaceTotalTimeSeconds < _sortBestResultCompletedTime)
                        {
                            return _raceEntryLiveViewModel.SortPaceTotalTimeSeconds;
                        }
                        else
                        {
                            return _sortBestResultCompletedTime;
                        }
                    }
                    else
                    {
                        // A complete live entry is judged on SortCompletedLaps and
                        // SortCompletedTime instead of its pace figures.
                        if (_raceEntryLiveViewModel.SortCompletedLaps > _sortBestResultCompletedLaps)
                        {
                            return _raceEntryLiveViewModel.SortCompletedTime;
                        }
                        else if (_raceEntryLiveViewModel.SortCompletedLaps == _sortBestResultCompletedLaps && _raceEntryLiveViewModel.SortCompletedTime < _sortBestResultCompletedTime)
                        {
                            return _raceEntryLiveViewModel.SortCompletedTime;
                        }
                        else
                        {
                            return _sortBestResultCompletedTime;
                        }

                    }
                }
                else
                {
                    return _sortBestResultCompletedTime;
                }

            }
        }
        /// <summary>
        /// Same rule as SortBestResultIsDisqualified, applied to the best top-2 consecutive flag:
        /// false when a clean live entry meets a disqualified stored flag, false for a null flag,
        /// otherwise the stored flag.
        /// </summary>
        public Boolean SortBestTop2ConsecutiveIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestTop2ConsecutiveIsDisqualified == true)
                    {
                        // Always false here, since the condition requires a clean live entry.
                        return _raceEntryLiveViewModel.IsDisqualified;

                    }
                    else if (_sortBestTop2ConsecutiveIsDisqualified == null)
                    {
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestTop2ConsecutiveIsDisqualified;
                    }
                }
                else if (_sortBestTop2ConsecutiveIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestTop2ConsecutiveIsDisqualified;
                }


            }
        }
        /// <summary>
        /// Same rule as SortBestResultIsDisqualified for the best top-3 consecutive flag; the live
        /// value is never compared numerically in this getter.
        /// </summary>
        public Boolean SortBestTop3ConsecutiveIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestTop3ConsecutiveIsDisqualified == true)
                    {
                        // The condition guarantees a clean live entry, so this returns false.
                        return _raceEntryLiveViewModel.IsDisqualified;

                    }
                    else if (_sortBestTop3ConsecutiveIsDisqualified == null)
                    {
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestTop3ConsecutiveIsDisqualified;
                    }
                }
                else if (_sortBestTop3ConsecutiveIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestTop3ConsecutiveIsDisqualified;
                }


            }
        }
        /// <summary>
        /// Disqualification flag for the best top-5 average. It reads false when a clean live entry
        /// overrides a disqualified stored best, matching the first branch of
        /// BestTop5AverageWithRoundTypeOrderNumber. It also reads false when the stored flag is
        /// null, and otherwise returns the stored flag.
        /// </summary>
        public Boolean SortBestTop5AverageIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    // A clean live entry clears a disqualified stored best, so this always returns
                    // false.
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestTop5AverageIsDisqualified == true)
                    {
                        return _raceEntryLiveViewModel.IsDisqualified;

                    }
                    else if (_sortBestTop5AverageIsDisqualified == null)
                    {
                        // Null means no stored best flag has been set, which is treated as not
                        // disqualified.
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestTop5AverageIsDisqualified;
                    }
                }
                else if (_sortBestTop5AverageIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestTop5AverageIsDisqualified;
                }


            }
        }

        /// <summary>
        /// Disqualification flag for the best fastest lap, following the same three cases as
        /// SortBestTop5AverageIsDisqualified. A live entry that wins on time while disqualified
        /// does not set this flag.
        /// </summary>
        public Boolean SortBestFastestLapIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestFastestLapIsDisqualified == true)
                    {
                        // Reached only when the live entry is clean, so the result is false.
                        return _raceEntryLiveViewModel.IsDisqualified;

                    }
                    else if (_sortBestFastestLapIsDisqualified == null)
                    {
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestFastestLapIsDisqualified;
                    }
                }
                else if (_sortBestFastestLapIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestFastestLapIsDisqualified;
                }


            }
        }


        /// <summary>
        /// Lower of the live and stored fastest-lap sort values, with ties keeping the stored
        /// value. Unlike BestFastestLap, it ignores disqualification flags, so when a clean live
        /// lap displaces a faster but disqualified stored lap, the text shows the live lap while
        /// this value stays the stored one. Example: stored 8.412, live 8.397, gives 8.397.
        /// </summary>
        public decimal SortBestFastestLap
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (_raceEntryLiveViewModel.SortFastestLap < _sortBestFastestLap)
                    {
                        return _raceEntryLiveViewModel.SortFastestLap;

                    }
                    else
                    {
                        return _sortBestFastestLap;
                    }
                }
                else
                {
                    return _sortBestFastestLap;
                }

            }
        }
        /// <summary>
        /// Disqualification flag for the best second-fastest lap, following the same three cases as
        /// the other IsDisqualified getters: clean live over a disqualified stored value reads
        /// false, null reads false, otherwise the stored flag.
        /// </summary>
        public Boolean SortBestSecondFastestLapIsDisqualified
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    // The live entry is clean in this branch, so false is returned.
                    if (!_raceEntryLiveViewModel.IsDisqualified && _sortBestSecondFastestLapIsDisqualified == true)
                    {
                        return _raceEntryLiveViewModel.IsDisqualified;

                    }
                    else if (_sortBestSecondFastestLapIsDisqualified == null)
                    {
                        return false;
                    }
                    else
                    {
                        return (Boolean)_sortBestSecondFastestLapIsDisqualified;
                    }
                }
                else if (_sortBestSecondFastestLapIsDisqualified == null)
                {
                    return false;
                }
                else
                {
                    return (Boolean)_sortBestSecondFastestLapIsDisqualified;
                }


            }
        }
        /// <summary>
        /// Lower of the live and stored second-fastest-lap sort values, with ties keeping the
        /// stored value; no disqualification flag is consulted.
        /// </summary>
        public decimal SortBestSecondFastestLap
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (_raceEntryLiveViewModel.SortSecondFastestLap < _sortBestSecondFastestLap)
                    {
                        return _raceEntryLiveViewModel.SortSecondFastestLap;

                    }
                    else
                    {
                        return _sortBestSecondFastestLap;
                    }
                }
                else
                {
                    return _sortBestSecondFastestLap;
                }

            }
        }

        /// <summary>
        /// Lower of the live and stored top-2 consecutive sort values, stored on ties, with no
        /// disqualification check. Example: stored 16.9, live 16.7, gives 16.7.
        /// </summary>
        public decimal SortBestTop2Consecutive
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (_raceEntryLiveViewModel.SortTop2Consecutive < _sortBestTop2Consecutive)
                    {
                        return _raceEntryLiveViewModel.SortTop2Consecutive;

                    }
                    else
                    {
                        return _sortBestTop2Consecutive;
                    }
                }
                else
                {
                    return _sortBestTop2Consecutive;
                }

            }
        }
        /// <summary>
        /// Lower of the live and stored top-3 consecutive sort values, stored on ties, ignoring
        /// disqualification.
        /// </summary>
        public decimal SortBestTop3Consecutive
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (_raceEntryLiveViewModel.SortTop3Consecutive < _sortBestTop3Consecutive)
                    {
                        return _raceEntryLiveViewModel.SortTop3Consecutive;

                    }
                    else
                    {
                        return _sortBestTop3Consecutive;
                    }
                }
                else
                {
                    return _sortBestTop3Consecutive;
                }

            }
        }
        /// <summary>
        /// Lower of the live and stored top-5 average sort values; this is the numeric counterpart
        /// of BestTop5AverageWithRoundTypeOrderNumber but skips its disqualification branches.
        /// </summary>
        public decimal SortBestTop5Average
        {
            get
            {
                if (_raceEntryLiveViewModel != null)
                {
                    if (_raceEntryLiveViewModel.SortTop5Average < _sortBestTop5Average)
                    {
                        return _raceEntryLiveViewModel.SortTop5Average;

                    }
                    else
                    {
                        return _sortBestTop5Average;
                    }
                }
                else
                {
                    return _sortBestTop5Average;
                }

            }
        }

        /// <summary>
        /// The live entry merged by the getters above; null when no live entry is attached.
        /// </summary>
        public RaceEntryLiveViewModel RaceEntryLiveViewModel
        {
            get
            {
                return _raceEntryLiveViewModel;
            }
        }

        /// <summary>
        /// True exactly when a live entry is attached, which is when the Best and SortBest getters
        /// merge live values instead of returning only stored fields.
        /// </summary>
        public Boolean IsRaceEntryLiveViewModel
        {
            get
            {

                if(_raceEntryLiveViewModel == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }
        /// <summary>
        /// Points and the point and position getters below return their backing fields unchanged;
        /// unlike the Best properties they never consult the live entry, so they change only when
        /// those fields change.
        /// </summary>
        public String Points
        {
            get
            {
                return _points;
            }


        }

        public String PointBreakdown
        {
            get
            {
                return _pointBreakdown;
            }


        }
        public decimal SortPoints
        {
            get
            {
                return _sortPoints;
            }

        }
        public Int64 SortPositionInSingleMain
        {
            get
            {
                return _sortPositionInSingleMain;
            }

        }
        public decimal SortPointsInDoubleMain
        {
            get
            {
                return _sortPointsInDoubleMain;
            }

        }
        public Int64 SortPositionInDoubleMain
        {
            get
            {
                return _sortPositionInDoubleMain;
            }

        }
        public Int64 SortTotalPositionPoints
        {
            get
            {
                return _sortTotalPositionPoints;
            }

        }
        public Int64 SortPositionInTripleMain
        {
            get
            {
                return _sortPositionInTripleMain;
            }

        }
        public decimal SortPointsInTripleMain
        {
            get
            {
                return _sortPointsInTripleMain;
            }

        }
        /// <summary>
        /// Tie-breaker text and the sort keys that follow are plain reads of stored fields with no
        /// live merging or null handling.
        /// </summary>
        public String TieBreaker
        {
            get
            {
                return _tieBreaker;
            }


        }
        public Boolean SortTieBreakerIsDisqualified
        {
            get
            {
                return _sortTieBreakerIsDisqualified;
            }

        }
        public Boolean SortTieBreakerIsDidNotStart
        {
            get
            {
                return _sortTieBreakerIsDidNotStart;
            }

        }
        public Boolean SortTieBreakerIsFalseStart
        {
            get
            {
                return _sortTieBreakerIsFalseStart;
            }

        }
        public Boolean SortTieBreakerIsDidNotFinish
        {
            get
            {
                return _sortTieBreakerIsDidNotFinish;
            }

        }
        public decimal SortTieBreakerBestFinish
        {
            get
            {
                return _sortTieBreakerBestFinish;
            }

        }
        public Int64 SortTieBreakerLaps
        {
            get
            {
                return _sortTieBreakerLaps;
            }

        }
        public decimal SortTieBreakerTime
        {
            get
            {
                return _sortTieBreakerTime;
            }

        }
        public Int64 SortTieBreaker2Laps
        {
            get
            {
                return _sortTieBreaker2Laps;
            }

        }
        public decimal SortTieBreaker2Time
        {
            get
            {
                return _sortTieBreaker2Time;
            }

        }
        /// <summary>
        /// Counts of first, second and third place finishes, returned as stored.
        /// </summary>
        public Int64 SortAmountOfFirstPlaceFinishes
        {
            get
            {
                return _sortAmountOfFirstPlaceFinishes;
            }

        }
        public Int64 SortAmountOfSecondPlaceFinishes
        {
            get
            {
                return _sortAmountOfSecondPlaceFinishes;
            }

        }
        public Int64 SortAmountOfThirdPlaceFinishes
        {
            get
            {
                return _sortAmountOfThirdPlaceFinishes;
            }

        }

        /// <summary>
        /// Returns the list itself rather than a copy, so callers that modify it change this view
        /// model's list.
        /// </summary>
        public List<RaceEntry> RaceEntries
        {
            get
            {
                return _raceEntries;
            }
        }
        /// <summary>
        /// Stored position-count text, returned unchanged.
        /// </summary>
        public String SortPositionCountList
        {
            get
            {
                return _sortPositionCountList;
            }
        }

        /// <summary>
        /// Refreshes one cached detail object from the current view-model values on each read and
        /// returns it, converting everything to strings. It reads
        /// _estimatedPositionDataDriverDetail and _driver without null checks, so both must be set
        /// before this getter is used.
        /// </summary>
        public EstimatedPositionDataDriverDetail EstimatedPositionDataDriverDetail
        {
            
            get
            {
                // Booleans are encoded as "1" or "0" strings.
                _estimatedPositionDataDriverDetail.isInRace = this.IsInRace ? "1" : "0";
                _estimatedPositionDataDriverDetail.position = this.Position.ToString();
                _estimatedPositionDataDriverDetail.positionChange = this.PositionChange.ToString();
                _estimatedPositionDataDriverDetail.name = this.DriverName;
                _estimatedPositionDataDriverDetail.result = this.Result;
                // A DriverID with no value is sent as "0" rather than an empty string.
                _estimatedPositionDataDriverDetail.driverID = !this.DriverID.HasValue ? "0" : this.DriverID.ToString();
                _estimatedPositionDataDriverDetail.permanentNumber = this.PermanentNumber;
                // Colors are converted from the XAML form held here to a web form through
                // ColorHelper.
                _estimatedPositionDataDriverDetail.primaryColor = ColorHelper.ConvertFromXAMLToWeb(this.PrimaryColor);
                _estimatedPositionDataDriverDetail.secondaryColor = ColorHelper.ConvertFromXAMLToWeb(this.SecondaryColor);
                // The name parts are taken directly from _driver, separately from the combined
                // DriverName written above.
                _estimatedPositionDataDriverDetail.firstName = _driver.FirstName;
                _estimatedPositionDataDriverDetail.lastName = _driver.LastName;
                _estimatedPositionDataDriverDetail.nickName = _driver.NickName;
                // racePoints uses the numeric SortPoints formatted by decimal.ToString with the
                // current culture, not the Points text.
                _estimatedPositionDataDriverDetail.racePoints = this.SortPoints.ToString();
              
                _estimatedPositionDataDriverDetail.driverLID = this.DriverLID.ToString();
                // The same instance is returned every time, so a reference obtained earlier shows
                // the values from the most recent read.
                return _estimatedPositionDataDriverDetail;
            }

            
        }

    }
}
