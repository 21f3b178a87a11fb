/*
 * Supplies a live race entry row with ready-to-bind display text, highlight colour names and sort
 * keys, all read from base-class statistics, the parent race view model and the entry's driver,
 * registration and location records. Most text getters return an empty string until
 * IsRacingStarted is set, so a row stays blank before its start. Colour getters return a named
 * colour, and most fall back to "Transparent" when nothing is highlighted. Sort getters return raw
 * numbers, and the lap-statistic ones fall back to decimal.MaxValue so entries without data sort
 * after timed ones. Setters store only changed values, raise change notices for dependent
 * properties, and the IsBroken setter makes the parent race view model re-sort its entries.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        // SG13
        #region SG13
        public bool SG13IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 13) return true; return false; } }
        /// <summary>
        /// Gives the race's active-segment colour only while SG13IsActive holds; a row is never in
        /// two segments at once, so at most one of the SG13–SG20 colours is non-transparent for it.
        /// </summary>
        public string SG13BackgroundColor { get { if (SG13IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG13

        // SG14
        #region SG14
        public string SG14LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(14); } }
        /// <summary>
        /// Calls the same helper with the same segment number as SG14LastLap, so both properties
        /// return the same text.
        /// </summary>
        public string SG14ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(14); } }
        /// <summary>
        /// True only between the start and completion while the entry is in segment 14. With
        /// CurrentSegmentNumber 14 and IsComplete false it is true; once IsComplete turns true it
        /// becomes false even if the segment number stays 14.
        /// </summary>
        public bool SG14IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 14) return true; return false; } }
        public string SG14BackgroundColor { get { if (SG14IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG14

        // SG15
        #region SG15
        public string SG15LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(15); } }
        /// <summary>
        /// Segments 15 to 20 repeat the segment 14 pattern with their own number passed to the
        /// helper and compared with CurrentSegmentNumber.
        /// </summary>
        public string SG15ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(15); } }
        public bool SG15IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 15) return true; return false; } }
        public string SG15BackgroundColor { get { if (SG15IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG15

        // SG16
        #region SG16
        public string SG16LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(16); } }
        public string SG16ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(16); } }
        public bool SG16IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 16) return true; return false; } }
        public string SG16BackgroundColor { get { if (SG16IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG16

        // SG17
        #region SG17
        public string SG17LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(17); } }
        public string SG17ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(17); } }
        public bool SG17IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 17) return true; return false; } }
        public string SG17BackgroundColor { get { if (SG17IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG17

        // SG18
        #region SG18
        public string SG18LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(18); } }
        public string SG18ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(18); } }
        public bool SG18IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 18) return true; return false; } }
        public string SG18BackgroundColor { get { if (SG18IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG18

        // SG19
        #region SG19
        public string SG19LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(19); } }
        public string SG19ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(19); } }
        public bool SG19IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 19) return true; return false; } }
        public string SG19BackgroundColor { get { if (SG19IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG19

        // SG20
        #region SG20
        public string SG20LastLap { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(20); } }
        public string SG20ElapsedTime { get { if (!IsRacingStarted) return string.Empty; return GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(20); } }
        public bool SG20IsActive { get { if (IsRacingStarted && !IsComplete && CurrentSegmentNumber == 20) return true; return false; } }
        public string SG20BackgroundColor { get { if (SG20IsActive) return _raceViewModel.ColorSegmentActive; return "Transparent"; } }
        #endregion SG20

        // PitLane

        #region PitLane
        public string PitLaneTime { get { if (PitLaneOrderNumberActive != null) { return DisplayHelper.ToSecondsString(DisplayHelper.RoundUpTimeSpan(_pitLaneTimeElapsed, 0), 0, false, true, 0d); } else if (base.PitLaneTime != null) { return DisplayHelper.ToSecondsString(base.PitLaneTime); } else return string.Empty; } }
        /// <summary>
        /// Empty until a pit entry is counted; otherwise the last entry time text with the count
        /// appended in brackets and no space, so a count of 2 adds "(2)".
        /// </summary>
        public string PitLaneLast { get { if (base.PitLaneCount == 0) return string.Empty; else return DisplayHelper.ToSecondsString(PitLaneLastEnterTime) + "(" + PitLaneCount.ToString() + ")"; } }
        /// <summary>
        /// Hides the base active pit order number before the start and once the entry is broken or
        /// complete. PitLaneTime above then shows the stored base time instead of the running
        /// timer, and the pit colour below turns transparent.
        /// </summary>
        public long? PitLaneOrderNumberActive { get { if (IsRacingStarted && !IsBroken && !IsComplete) return base.PitLaneOrderNumberActive; return null; } }
        /// <summary>
        /// Uses the race's pit lane colour only while the filtered order number above is non-null.
        /// </summary>
        public string PitLaneBackgroundColor { get { if (PitLaneOrderNumberActive != null) return _raceViewModel.ColorPitLaneActive; return "Transparent"; } }
        #endregion PitLane

        // SpeedTrap
        #region SpeedTrap
        public decimal? SpeedTrapKPH { get { return base.RaceSpeedTrapViewModels.LastOrDefault()?.SpeedTrapKPH; } }
        /// <summary>
        /// Same gating as the pit lane order number: null before the start or after the entry
        /// breaks or completes, which also clears the speed trap colour.
        /// </summary>
        public long? SpeedTrapOrderNumberActive { get { if (IsRacingStarted && !IsBroken && !IsComplete) return base.SpeedTrapOrderNumberActive; return null; } }
        public string SpeedTrapBackgroundColor { get { if (SpeedTrapOrderNumberActive != null) return _raceViewModel.ColorSpeedTrapActive; return "Transparent"; } }
        #endregion SpeedTrap

        // JokerLane
        #region JokerLane
        public bool IsJokerLanePassed { get { if (base.JokerLanePassedCount > 0) return true; return false; } }
        /// <summary>
        /// Tests the same pass count directly instead of reading IsJokerLanePassed, so both change
        /// together.
        /// </summary>
        public string JokerLaneBackgroundColor { get { if (base.JokerLanePassedCount > 0) return _raceViewModel.ColorJokerLaneActive; return "Transparent"; } }
        #endregion JokerLane

        // Pace
        #region Pace
        public string Pace
        {
            // Formats as "laps/time" with the time passed through DisplayHelper.ToSecondsString.
            get
            {
                // A broken or finished entry shows its final completed laps and time, ahead of any
                // pace figures.
                if (IsBroken || IsComplete) return CompletedLaps.ToString() + "/" + DisplayHelper.ToSecondsString(CompletedTime);
                if (IsRacingStarted)
                {
                    // ToArray snapshots the lap list before counting valid laps. With at least one
                    // valid lap, the pace sort keys are used; because this branch runs only when
                    // the entry is neither broken nor complete, they resolve to PaceLaps and
                    // PaceTotalTimeSeconds.
                    if (RaceLapViewModels.ToArray().Where(x => x.IsValid).Count() > 0) return string.Format("{0}/{1}", SortPaceLaps, DisplayHelper.ToSecondsString(SortPaceTotalTimeSeconds));
                    // With no valid lap yet, the running entry falls back to completed laps and
                    // time.
                    return CompletedLaps.ToString() + "/" + DisplayHelper.ToSecondsString(CompletedTime);
                }
                // Before the start the column is blank.
                return string.Empty;
            }
        }
        #endregion Pace

        // ClockUp and ClockDown
        #region ClockUpDown
        public string ClockUp
        {
            get
            {
                if (IsRacingStarted)
                {
                    // In a staggered start each entry has its own clock, so its elapsed time is
                    // rounded and formatted here instead of using the race-wide text.
                    if (_raceViewModel.StartType == StartType.Staggered) return DisplayHelper.ToSecondsString(DisplayHelper.RoundUpTimeSpan(_staggeredRaceTimeElapsed, 0), 0, false, true, 0d);
                    // Other start types share the race's elapsed time text.
                    return _raceViewModel.TimeElapsed;
                }
                return string.Empty;
            }
        }

        public string ClockDown
        {
            get
            {
                if (!IsRacingStarted) return string.Empty;
                // Counting down applies only to timed races; other length types show nothing.
                if (_raceViewModel.LengthType != LengthType.Timed) return string.Empty;
                // Remaining time is the race length minus this entry's own elapsed time. With
                // LengthSeconds 300 and 72 seconds elapsed, 228 seconds are passed to the rounding
                // and formatting helpers.
                if (_raceViewModel.StartType == StartType.Staggered) return DisplayHelper.ToSecondsString(DisplayHelper.RoundUpTimeSpan((TimeSpan.FromSeconds(_raceViewModel.LengthSeconds).Subtract(_staggeredRaceTimeElapsed)), 0), 0, false, true, 0d);
                // Non-staggered races use the race-wide remaining time text.
                return _raceViewModel.TimeLeft;
            }
        }
        /// <summary>
        /// Exposes the raw elapsed time behind the staggered ClockUp and ClockDown values.
        /// </summary>
        public TimeSpan StaggeredRaceTimeElapsed { get { return _staggeredRaceTimeElapsed; } }
        public bool IsLapSoundsAnnouncementQueueTriggered
        {
            get { return _isSoundsAnnouncementQueueTriggered; }
            // Stores the flag only when it changes and raises no change notice, unlike the other
            // setters in this class.
            set
            {
                if (_isSoundsAnnouncementQueueTriggered != value)
                {
                    _isSoundsAnnouncementQueueTriggered = value;
                }
            }
        }
        #endregion ClockUpDown

        // AverageLap, FastestLap, SecondFastestLap, ThirdFastestLap and FastestLapBackground
        #region AverageLapFastestLap
        public string AverageLap { get { if (IsRacingStarted) { if (base.AverageLap == null) return string.Empty; return DisplayHelper.ToSecondsString(base.AverageLap); } return string.Empty; } }
        /// <summary>
        /// Appends FastestLapNumber in brackets after a space, so a value of 7 adds " (7)"; the
        /// next property gives the same time without it.
        /// </summary>
        public string FastestLap { get { if (IsRacingStarted) { if (base.FastestLap == null) return string.Empty; return DisplayHelper.ToSecondsString(base.FastestLap) + " (" + base.FastestLapNumber.ToString() + ")"; } return string.Empty; } }
        public string FastestLapNoFastestLapNumber { get { if (IsRacingStarted) { if (base.FastestLap == null) return string.Empty; return DisplayHelper.ToSecondsString(base.FastestLap); } return string.Empty; } }
        public string SecondFastestLapNoSecondFastestLapNumber { get { if (IsRacingStarted) { if (base.SecondFastestLap == null) return string.Empty; return DisplayHelper.ToSecondsString(base.SecondFastestLap); } return string.Empty; } }
        public string ThirdFastestLapNoThirdFastestLapNumber { get { if (IsRacingStarted) { if (base.ThirdFastestLap == null) return string.Empty; return DisplayHelper.ToSecondsString(base.ThirdFastestLap); } return string.Empty; } }
        /// <summary>
        /// Highlights the row with the race's fastest-lap colour when IsFastestLapInRace is true.
        /// </summary>
        public string FastestLapBackgroundColor { get { if (IsFastestLapInRace) return _raceViewModel.ColorFastestLapOfRace; return "Transparent"; } }

        public string LiveEstimatedQualifyingPosition
        {
            get
            {
                if (!IsRacingStarted) return string.Empty;
                // Not show the column if in Main Race
                if (_raceViewModel.IsMain) return string.Empty;
                // A stored value of 0 means no estimate has been assigned and shows as blank.
                if (_liveEstimatedQualifyingPosition == 0) return string.Empty;
                // The difference is live minus start, so a lower live number gives a negative
                // value.
                int internalPosition = _liveEstimatedQualifyingPosition - _startEstimatedQualifyingPosition;
                // A negative difference shows as a gain and a positive one as a loss. Start 5 and
                // live 3 give -2 and the text "3 (+2)"; start 3 and live 5 give +2 and "5 (-2)".
                // Equal positions add nothing.
                string displayPosition = string.Empty; if (internalPosition != 0) { if (internalPosition > 0) displayPosition = string.Format(" (-{0})", Math.Abs(internalPosition)); if (internalPosition < 0) displayPosition = string.Format(" (+{0})", Math.Abs(internalPosition)); }
                return _liveEstimatedQualifyingPosition.ToString() + displayPosition;
            }
            set
            {
                // The value is taken as text and converted with Convert.ToInt32; a null string
                // becomes 0, which the getter shows as blank, and text that is not a number
                // throws.
                if (_liveEstimatedQualifyingPosition != Convert.ToInt32(value))
                {
                    _liveEstimatedQualifyingPosition = Convert.ToInt32(value);
                    NotifyPropertyChanged("LiveEstimatedQualifyingPosition");
                    // The visibility, sort key and colour named here all depend on the same field,
                    // so each one is notified along with the text.
                    NotifyPropertyChanged("IsTopEstimatedQualifyingPositionVisible");
                    NotifyPropertyChanged("SortLiveEstimatedQualifyingPosition");
                    NotifyPropertyChanged("LiveEstimatedQualifyingPositionBackgroundColor");
                }
            }
        }
        /// <summary>
        /// Raw position for sorting, 0 when unset.
        /// </summary>
        public int SortLiveEstimatedQualifyingPosition { get { return _liveEstimatedQualifyingPosition; } }
        public long PositionsChanged
        {
            get
            {
                // The finish sorting type applies only when finish class sorting is on and the
                // current race selection is complete; a null selection counts as not complete
                // through the ?? false, and the regular sorting type applies otherwise.
                switch (_raceViewModel.IsUsingFinishRaceClassSorting ? _raceViewModel.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false ? _raceViewModel.FinishRaceClassSortingType : _raceViewModel.RaceClassSortingType : _raceViewModel.RaceClassSortingType)
                {
                    case RaceClassSortingType.ClassOverall:
                        // Without a final overall position there is no change to report, so 0 is
                        // returned.
                        if (base.FinalPositionOverall == null) return 0;
                        {
                            // Final minus initial overall position. Starting 4th and now 2nd gives
                            // -2, a gain; starting 2nd and now 4th gives +2, a loss.
                            return base.FinalPositionOverall.Value - InitialPositionOverall;
                        }
                    case RaceClassSortingType.ByClass:
                        if (base.FinalPositionInClass == null) return 0;
                        {
                            // The same subtraction using positions within the class.
                            return base.FinalPositionInClass.Value - InitialPositionInClass;
                        }
                }
                // Sorting types other than the two above report no change.
                return 0;
            }
        }

        public string PositionsChangedPositionBackgroundColor
        {
            get
            {
                // Each comparison re-evaluates PositionsChanged. A negative value means positions
                // were gained and gets green, a positive value gets pink, and no change gets
                // yellow.
                if (PositionsChanged < 0) return "LightGreen";
                if (PositionsChanged > 0) return "Pink";
                return "Yellow";
            }
        }

        public string LiveEstimatedQualifyingPositionBackgroundColor
        {
            get
            {
                // Blank text covers every case where the live getter hides the value: not started,
                // a main race, or an estimate of 0.
                if (LiveEstimatedQualifyingPosition == string.Empty) return "Transparent";
                // A lower live number than at the start is a gain, so start 5 and live 3 give
                // green and start 3 and live 5 give pink.
                if (_liveEstimatedQualifyingPosition < _startEstimatedQualifyingPosition) return "LightGreen";
                if (_liveEstimatedQualifyingPosition > _startEstimatedQualifyingPosition) return "Pink";
                return "Yellow";
            }
        }

        public string StartEstimatedQualifyingPosition
        {
            get
            {
                // Not show the column if in Main
                if (_raceViewModel.IsMain) return string.Empty;
                if (_startEstimatedQualifyingPosition == 0) return string.Empty;
                return _startEstimatedQualifyingPosition.ToString();
            }
            // Converted from text the same way as the live estimate.
            set
            {
                if (_startEstimatedQualifyingPosition != Convert.ToInt32(value))
                {
                    _startEstimatedQualifyingPosition = Convert.ToInt32(value);
                    NotifyPropertyChanged("StartEstimatedQualifyingPosition");
                    // The live colour compares the live estimate with this start value, so it must
                    // refresh when the start value changes.
                    NotifyPropertyChanged("LiveEstimatedQualifyingPositionBackgroundColor");
                }
            }
        }
        /// <summary>
        /// Raw start estimate for sorting, 0 when unset.
        /// </summary>
        public int SortStartEstimatedQualifyingPosition { get { return _startEstimatedQualifyingPosition; } }

        /// <summary>
        /// This and the next four properties share one pattern: blank before the start or when the
        /// base figure is null, otherwise formatted seconds.
        /// </summary>
        public string Top2Consecutive { get { if (IsRacingStarted) { if (base.Top2Consecutive == null) return string.Empty; return DisplayHelper.ToSecondsString(base.Top2Consecutive); } return string.Empty; } }
        public string Top3Consecutive { get { if (IsRacingStarted) { if (base.Top3Consecutive == null) return string.Empty; return DisplayHelper.ToSecondsString(base.Top3Consecutive); } return string.Empty; } }
        public string Top5Average { get { if (IsRacingStarted) { if (base.Top5Average == null) return string.Empty; return DisplayHelper.ToSecondsString(base.Top5Average); } return string.Empty; } }
        public string Top10Average { get { if (IsRacingStarted) { if (base.Top10Average == null) return string.Empty; return DisplayHelper.ToSecondsString(base.Top10Average); } return string.Empty; } }
        public string Top15Average { get { if (IsRacingStarted) { if (base.Top15Average == null) return string.Empty; return DisplayHelper.ToSecondsString(base.Top15Average); } return string.Empty; } }

        /// <summary>
        /// Returns the stored text as it is, with no started check.
        /// </summary>
        public string PersonalBest { get { return _personalBest; } }
        #endregion AverageLapFastestLap

        // HoleShot
        #region HoleShot
        public decimal? HoleShotTime { get { return IsRacingStarted ? base.HoleShotTime : null; } }
        /// <summary>
        /// Reuses the race's fastest-lap colour for the fastest hole shot in the race.
        /// </summary>
        public string HoleShotBackgroundColor { get { if (IsFastestHoleShotInRace) return _raceViewModel.ColorFastestLapOfRace; return "Transparent"; } }
        #endregion HoleShot

        // Points
        #region Points
        public string Points { get { if (IsRacingStarted) { if (_raceEntry.Points != null) { return _raceEntry.Points.Value.ToString(); } return string.Empty; } return string.Empty; } }
        #endregion Points

        // RaceClass
        #region RaceClass
        public long? RaceClassID { get { return _raceClass.ID; } }
        public string RaceClassColor { get { return _raceClass.Color; } }
        public string RaceClassName { get { return _raceClass.Name; } }
        public int LeftDetailMargin { get { return _raceViewModel.LeftDetailMargin; } }
        #endregion RaceClass

        /// <summary>
        /// Counts no laps before the start, so unstarted entries sort as zero laps.
        /// </summary>
        public long SortLaps { get { return IsRacingStarted ? CompletedLaps : 0; } }
        /// <summary>
        /// Broken or complete entries rank by completed laps; running entries rank by pace laps.
        /// Pace reads this value for its text.
        /// </summary>
        public long SortPaceLaps { get { if (!IsRacingStarted) return 0; return IsBroken || IsComplete ? CompletedLaps : PaceLaps; } }
        /// <summary>
        /// Pairs with SortPaceLaps and switches on the same broken-or-complete test, so the laps
        /// and time always come from the same source.
        /// </summary>
        public decimal SortPaceTotalTimeSeconds { get { if (!IsRacingStarted) return 0; return IsBroken || IsComplete ? CompletedTime : PaceTotalTimeSeconds; } }
        /// <summary>
        /// These two keys have no started check and return the completed figures directly.
        /// </summary>
        public long SortCompletedLaps { get { return CompletedLaps; } }
        public decimal SortCompletedTime { get { return CompletedTime; } }
        /// <summary>
        /// Before the start or without an average, decimal.MaxValue is returned so the entry sorts
        /// after any timed entry in ascending order. The keys below follow the same rule.
        /// </summary>
        public decimal SortAverageLap { get { if (IsRacingStarted) { if (base.AverageLap != null) return base.AverageLap.Value; } return decimal.MaxValue; } }
        public decimal SortFastestLap { get { if (IsRacingStarted) { if (base.FastestLap != null) return base.FastestLap.Value; } return decimal.MaxValue; } }
        public decimal SortSecondFastestLap { get { if (IsRacingStarted) { if (base.SecondFastestLap != null) return base.SecondFastestLap.Value; } return decimal.MaxValue; } }
        public decimal SortThirdFastestLap { get { if (IsRacingStarted) { if (base.ThirdFastestLap != null) return base.ThirdFastestLap.Value; } return decimal.MaxValue; } }
        public decimal SortTop2Consecutive { get { if (IsRacingStarted) { if (base.Top2Consecutive != null) return base.Top2Consecutive.Value; } return decimal.MaxValue; } }
        public decimal SortTop3Consecutive { get { if (IsRacingStarted) { if (base.Top3Consecutive != null) return base.Top3Consecutive.Value; } return decimal.MaxValue; } }
        public decimal SortTop5Average { get { if (IsRacingStarted) { if (base.Top5Average != null) return base.Top5Average.Value; } return decimal.MaxValue; } }
        public decimal SortTop10Average { get { if (IsRacingStarted) { if (base.Top10Average != null) return base.Top10Average.Value; } return decimal.MaxValue; } }
        public decimal SortTop15Average { get { if (IsRacingStarted) { if (base.Top15Average != null) return base.Top15Average.Value; } return decimal.MaxValue; } }

        /// <summary>
        /// Most getters in this class check this flag, but the setter notifies only this property,
        /// so dependent text refreshes only when those properties are re-read or notified
        /// elsewhere.
        /// </summary>
        public bool IsRacingStarted
        {
            get { return _isRacingStarted; }
            set
            {
                if (_isRacingStarted != value)
                {
                    _isRacingStarted = value;
                    NotifyPropertyChanged("IsRacingStarted");
                }
            }
        }
        public bool IsBroken
        {
            get { return base.IsBroken; }
            set
            {
                if (base.IsBroken != value)
                {
                    // The value is stored on the base class, which the pace and sort getters read
                    // through IsBroken.
                    base.IsBroken = value;
                    NotifyPropertyChanged("IsBroken");
                    NotifyPropertyChanged("PositionColor");
                    // Breaking changes the pace sort keys, so the parent race view model re-sorts
                    // and refreshes its live entries right after the notices.
                    _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
                }
            }
        }
        public bool IsRaceRunning { get { return _raceViewModel.IsRaceRunning; } }
        /// <summary>
        /// True only in the RaceFinished state of the parent race view model.
        /// </summary>
        public bool IsRaceFinished { get { return _raceViewModel.RaceState == RaceState.RaceFinished; } }
        public Driver Driver { get { return _driver; } }
        public EventRegistration EventRegistration { get { return _eventRegistration; } }
        public DriverProfile DriverProfle { get { return _driverProfile; } }
        public long? StaggeredStartMicrosecondsUTCChange
        {
            get { return _staggeredStartMicrosecondsUTCChange; }
            set
            {
                // Notifies only on a real change; null and a value count as different.
                if (_staggeredStartMicrosecondsUTCChange != value)
                {
                    _staggeredStartMicrosecondsUTCChange = value;
                    NotifyPropertyChanged("StaggeredStartMicrosecondsUTCChange");
                }
            }
        }
        /// <summary>
        /// Read-only here; the field is assigned elsewhere in the class.
        /// </summary>
        public long? FinalPositionOverallChangeSinceLastLap { get { return _finalPositionOverallChangeSinceLastLap; } }
        #region EventRegistration

        #region Hometown
        /// <summary>
        /// The event registration wins when present, even if its hometown is null; the driver
        /// profile is used only when there is no registration, and the result is null when both are
        /// missing.
        /// </summary>
        public string Hometown { get { if (_eventRegistration != null) return _eventRegistration.Hometown; return _driverProfile?.Hometown; } }
        #endregion Hometown

        #region Sponsors
        /// <summary>
        /// Same source order as Hometown.
        /// </summary>
        public string Sponsors { get { if (_eventRegistration != null) return _eventRegistration.Sponsors; return _driverProfile?.Sponsors; } }
        #endregion Sponsors

        #region Age
        /// <summary>
        /// The age helper is called twice, once to test for null and once for the value. A
        /// missing driver profile gives no age.
        /// </summary>
        public long? Age { get { if (_driverProfile != null && DisplayHelper.GetAgeFromBirthday(_driverProfile.Birthday) != null) return (long)DisplayHelper.GetAgeFromBirthday(_driverProfile.Birthday); return null; } }
        #endregion Age

        #endregion EventRegistration

        #region City, State, Country
        #region City
        /// <summary>
        /// Null when there is no driver profile; the colour property below shows gray in that case
        /// and for blank cities.
        /// </summary>
        public string AnalysisCityDisplay { get { return _driverProfile?.City; } }
        /// <summary>
        /// Like AnalysisCityDisplay, this property allows a missing driver profile.
        /// </summary>
        public string AnalysisCityColor { get { if (string.IsNullOrWhiteSpace(_driverProfile?.City)) { return "LightGray"; } return "Black"; } }
        #endregion City

        #region State
        public State State { get { return _state; } }
        public string AnalysisStateDisplay { get { return _state?.Name; } }
        /// <summary>
        /// Gray marks a missing state record; any state, even one with an empty name, shows in
        /// black.
        /// </summary>
        public string AnalysisStateColor { get { if (_state == null) { return "LightGray"; } return "Black"; } }
        #endregion State
        #region Country
        public Country Country { get { return _country; } }
        /// <summary>
        /// A missing country shows the placeholder text here, while the tooltip below shows an
        /// empty string instead.
        /// </summary>
        public string AnalysisCountryDisplay { get { if (_country == null) return "[No Country]"; return _country.Name; } }
        public string AnalysisCountryColor { get { if (_country == null) { return "LightGray"; } return "Black"; } }
        public string CountryToolTip { get { if (_country != null) return _country.Name; return string.Empty; } }
        #endregion Country
        #endregion City, State, Country
        #region GlobalManufacturer, GlobalChassisManufacturer
        public GlobalManufacturer GlobalManufacturer { get { return _globalManufacturer; } }
        public GlobalChassisManufacturer GlobalChassisManufacturer { get { return _globalChassisManufacturer; } }
        #endregion GlobalManufacturer, GlobalChassisManufacturer
    }
}
