/*
 * Mirrors a LivePracticeSession snapshot into change-notifying properties, giving a live display
 * of one transponder's practice session. The constructor and UpdatePracticeSessionInformation both
 * go through RefreshData, which copies every field. When the lap count changes, RefreshData also
 * adds the new laps newest-first, starts a two-second hit timer and restarts the progress bar
 * clock. Tick must be called repeatedly: each call measures wall-clock time since the previous
 * one, counts the hit timer down, and recolors the background and progress bar from that shared
 * state. LastLap and ProgressBarWidth are computed on read, so their changes are announced by
 * hand.
 */
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.RaceVision.ViewModel.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.RaceVision.ViewModel
{
    public class PracticeSessionViewModel : ViewModelBase
    {
        /// <summary>
        /// Full width the bar reports when there is no average lap to compare against, or when the
        /// elapsed time has passed it; partial widths are scaled from this value.
        /// </summary>
        const int PROGRESS_BAR_WIDTH = 304;

        PracticeViewModel _practiceViewModel;

        string _backgroundColor;
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        /// <summary>
        /// Time of the previous Tick, set in Initialize so the first Tick measures from
        /// construction; the difference becomes the elapsed interval for both countdowns.
        /// </summary>
        DateTime _lastTick;

        /// <summary>
        /// Set to two seconds when a new lap arrives; while it is above zero the background shows
        /// the lap-crossed or invalid-lap color. It is only decremented while positive, so it can
        /// end slightly below zero and stay there until the next lap.
        /// </summary>
        TimeSpan _hitTimerSecondsRemaining;

        long _LID;
        /// <summary>
        /// Identifies the session; UpdatePracticeSessionInformation compares incoming snapshots
        /// against it.
        /// </summary>
        public new long LID
        {
            get { return _LID; }
            set
            {
                if (_LID != value)
                {
                    _LID = value;
                    NotifyPropertyChanged(nameof(LID));
                }
            }
        }

        string _number;
        public string Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    NotifyPropertyChanged(nameof(Number));
                }
            }
        }

        string _primaryColor;
        public string PrimaryColor
        {
            get { return _primaryColor; }
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    NotifyPropertyChanged(nameof(PrimaryColor));
                }
            }
        }

        string _secondaryColor;
        public string SecondaryColor
        {
            get { return _secondaryColor; }
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    NotifyPropertyChanged(nameof(SecondaryColor));
                }
            }
        }

        string _transponderDisplay;
        public string TransponderDisplay
        {
            get { return _transponderDisplay; }
            set
            {
                if (_transponderDisplay != value)
                {
                    _transponderDisplay = value;
                    NotifyPropertyChanged(nameof(TransponderDisplay));
                }
            }
        }

        public byte[] DriverPicture
        {
            get { return null; }
        }

        string _driverName;
        public string DriverName
        {
            get { return _driverName; }
            set
            {
                if (_driverName != value)
                {
                    _driverName = value;
                    NotifyPropertyChanged(nameof(DriverName));
                }
            }
        }

        string _raceClassColor;
        public string RaceClassColor
        {
            get { return _raceClassColor; }
            set
            {
                if (_raceClassColor != value)
                {
                    _raceClassColor = value;
                    NotifyPropertyChanged(nameof(RaceClassColor));
                }
            }
        }

        string _raceClassName;
        public string RaceClassName
        {
            get { return _raceClassName; }
            set
            {
                if (_raceClassName != value)
                {
                    _raceClassName = value;
                    NotifyPropertyChanged(nameof(RaceClassName));
                }
            }
        }

        long _signalStrength;
        public long SignalStrength
        {
            get { return _signalStrength; }
            set
            {
                if (_signalStrength != value)
                {
                    _signalStrength = value;
                    NotifyPropertyChanged(nameof(SignalStrength));
                }
            }
        }

        long _numberOfHits;
        public long NumberOfHits
        {
            get { return _numberOfHits; }
            set
            {
                if (_numberOfHits != value)
                {
                    _numberOfHits = value;
                    NotifyPropertyChanged(nameof(NumberOfHits));
                }
            }
        }

        decimal? _voltage;
        public decimal? Voltage
        {
            get { return _voltage; }
            set
            {
                if (_voltage != value)
                {
                    _voltage = value;
                    NotifyPropertyChanged(nameof(Voltage));
                }
            }
        }

        long? _temperatureCelcius;
        public long? TemperatureCelcius
        {
            get { return _temperatureCelcius; }
            set
            {
                if (_temperatureCelcius != value)
                {
                    _temperatureCelcius = value;
                    NotifyPropertyChanged(nameof(TemperatureCelcius));
                }
            }
        }

        /// <summary>
        /// Elapsed seconds, compared against _progressBarMaximum to pick the bar color.
        /// </summary>
        double _progressBarValue;

        /// <summary>
        /// Time since the last new lap; UpdateProgressBar adds to it and RefreshData resets it to
        /// zero when the lap count changes.
        /// </summary>
        TimeSpan _progressBarTime;

        /// <summary>
        /// Average lap rounded to whole seconds, or 0 when there is no average; 0 makes
        /// ProgressBarWidth report the full bar.
        /// </summary>
        double _progressBarMaximum;

        string _progressBarColor;
        public string ProgressBarColor
        {
            get { return _progressBarColor; }
            set
            {
                if (_progressBarColor != value)
                {
                    _progressBarColor = value;
                    NotifyPropertyChanged(nameof(ProgressBarColor));
                }
            }
        }

        /// <summary>
        /// Scales elapsed time against the rounded average lap and rounds up. With a maximum of 20
        /// s and 15.1 s elapsed, the ratio is 0.755 and the width is Ceiling(229.52) = 230. Past 20
        /// s the ratio exceeds 1 and the width is capped at 304.
        /// </summary>
        public long ProgressBarWidth
        {
            get
            {
                // Avoids dividing by zero; with no average lap the bar is drawn full, in gray per
                // UpdateProgressBar.
                if (_progressBarMaximum == 0)
                    return PROGRESS_BAR_WIDTH;

                decimal tempPercentage = (decimal)_progressBarTime.TotalSeconds / (decimal)_progressBarMaximum;

                if (tempPercentage > 1)
                    return PROGRESS_BAR_WIDTH;

                return (long)Math.Ceiling(tempPercentage * PROGRESS_BAR_WIDTH);
            }
        }

        /// <summary>
        /// Reads the first entry of PracticeLaps, which is the newest lap because laps are inserted
        /// at index 0. There is no backing field, so RefreshData raises its change notification by
        /// hand.
        /// </summary>
        public string LastLap
        {
            get
            {
                if (_practiceLaps == null)
                    return string.Empty;

                if (_practiceLaps.Count == 0)
                    return string.Empty;

                return DisplayHelper.ToStringSecondsDynamic(_practiceLaps[0].LapTimeSeconds, 3);
            }
        }

        string _fastestLap;
        public string FastestLap
        {
            get { return _fastestLap; }
            set
            {
                if (_fastestLap != value)
                {
                    _fastestLap = value;
                    NotifyPropertyChanged(nameof(FastestLap));
                }
            }
        }

        decimal? _top5Average;
        public decimal? Top5Average
        {
            get { return _top5Average; }
            set
            {
                if (_top5Average != value)
                {
                    _top5Average = value;
                    NotifyPropertyChanged(nameof(Top5Average));
                }
            }
        }
        decimal? _averageLap;
        public decimal? AverageLap
        {
            get { return _averageLap; }
            set
            {
                if (_averageLap != value)
                {
                    _averageLap = value;
                    NotifyPropertyChanged(nameof(AverageLap));
                }
            }
        }

        int _numberOfLaps;
        public int NumberOfLaps
        {
            get { return _numberOfLaps; }
            set
            {
                if (_numberOfLaps != value)
                {
                    _numberOfLaps = value;
                    NotifyPropertyChanged(nameof(NumberOfLaps));
                }
            }
        }

        string _sessionLength;
        public string SessionLength
        {
            get { return _sessionLength; }
            set
            {
                if (_sessionLength != value)
                {
                    _sessionLength = value;
                    NotifyPropertyChanged(nameof(SessionLength));
                }
            }
        }

        string _overall;
        public string Overall
        {
            get { return _overall; }
            set
            {
                if (_overall != value)
                {
                    _overall = value;
                    NotifyPropertyChanged(nameof(Overall));
                }
            }
        }

        decimal? _top2Consecutive;
        public decimal? Top2Consecutive
        {
            get { return _top2Consecutive; }
            set
            {
                if (_top2Consecutive != value)
                {
                    _top2Consecutive = value;
                    NotifyPropertyChanged(nameof(Top2Consecutive));
                }
            }
        }

        decimal? _top3Consecutive;
        public decimal? Top3Consecutive
        {
            get { return _top3Consecutive; }
            set
            {
                if (_top3Consecutive != value)
                {
                    _top3Consecutive = value;
                    NotifyPropertyChanged(nameof(Top3Consecutive));
                }
            }
        }

        decimal? _top10Average;
        public decimal? Top10Average
        {
            get { return _top10Average; }
            set
            {
                if (_top10Average != value)
                {
                    _top10Average = value;
                    NotifyPropertyChanged(nameof(Top10Average));
                }
            }
        }

        decimal? _top15Average;
        public decimal? Top15Average
        {
            get { return _top15Average; }
            set
            {
                if (_top15Average != value)
                {
                    _top15Average = value;
                    NotifyPropertyChanged(nameof(Top15Average));
                }
            }
        }

        ObservableCollection<PracticeLapViewModel> _practiceLaps;
        public ObservableCollection<PracticeLapViewModel> PracticeLaps
        {
            get { return _practiceLaps; }
            set
            {
                if (_practiceLaps != value)
                {
                    _practiceLaps = value;
                    NotifyPropertyChanged(nameof(PracticeLaps));
                }
            }
        }

        /// <summary>
        /// Initialize must run first because it creates the empty lap collection that RefreshData's
        /// lap conversion reads and inserts into.
        /// </summary>
        public PracticeSessionViewModel(
            PracticeViewModel practiceViewModel,
            LivePracticeSession livePracticeSession)
        {
            _practiceViewModel = practiceViewModel;

            Initialize();
            RefreshData(livePracticeSession);
        }

        /// <summary>
        /// The interval between calls drives both the hit timer countdown and the progress bar.
        /// Elapsed time accumulates, so irregular calls change how often the display updates, not
        /// the running total.
        /// </summary>
        public void Tick()
        {
            TimeSpan timespanElapsed = DateTime.Now.Subtract(_lastTick);
            _lastTick = DateTime.Now;

            if (_hitTimerSecondsRemaining.TotalSeconds > 0)
                _hitTimerSecondsRemaining = _hitTimerSecondsRemaining.Subtract(timespanElapsed);

            UpdateBackgroundColor();
            UpdateProgressBar(timespanElapsed);
        }

        /// <summary>
        /// Within the two-second window after a lap, the background is the lap-crossed color, or
        /// the invalid-lap color when the newest lap is not valid. Once the window has passed, it
        /// is the idle color.
        /// </summary>
        public void UpdateBackgroundColor()
        {
            if (_hitTimerSecondsRemaining.TotalSeconds > 0)
            {
                // An empty lap list while the timer runs falls back to the lap-crossed color
                // instead of reading PracticeLaps[0].
                if (PracticeLaps.Count == 0)
                {
                    BackgroundColor = RaceVisionGlobal.ColorLapCrossed;
                    return;
                }

                if (PracticeLaps[0].IsValidLap)
                {
                    BackgroundColor = RaceVisionGlobal.ColorLapCrossed;
                    return;
                }
                else
                {
                    BackgroundColor = RaceVisionGlobal.ColorInvalidLap;
                    return;
                }
            }
            else
            {
                BackgroundColor = RaceVisionGlobal.ColorIdle;
            }
        }

        /// <summary>
        /// Snapshots whose LID differs from this session's are dropped, so every snapshot can be
        /// passed to every session view model and each takes only its own.
        /// </summary>
        public void UpdatePracticeSessionInformation(LivePracticeSession livePracticeSession)
        {
            if (LID != livePracticeSession.LID)
                return;

            RefreshData(livePracticeSession);
        }

        /// <summary>
        /// Assigns the background color directly, so no notification is raised for it here.
        /// ProgressBarWidth and ProgressBarColor are announced so bindings start with a full gray
        /// bar.
        /// </summary>
        void Initialize()
        {
            _lastTick = DateTime.Now;
            _backgroundColor = "White";

            _practiceLaps = [];

            _lastTick = DateTime.Now;
            _progressBarValue = 0;
            _progressBarMaximum = 0;
            NotifyPropertyChanged(nameof(ProgressBarWidth));
            ProgressBarColor = "Gray";
        }

        void RefreshData(LivePracticeSession livePracticeSession)
        {
            LID = livePracticeSession.LID;
            Number = livePracticeSession.Number;
            PrimaryColor = livePracticeSession.PrimaryColor;
            SecondaryColor = livePracticeSession.SecondaryColor;
            TransponderDisplay = livePracticeSession.TransponderDisplay;
            // A driver name of "Unknown Driver" is replaced by the transponder display, so the
            // card still shows something that identifies the car.
            DriverName = livePracticeSession.DriverName == "Unknown Driver" ? livePracticeSession.TransponderDisplay : livePracticeSession.DriverName;
            RaceClassColor = livePracticeSession.RaceClassColor;
            RaceClassName = livePracticeSession.RaceClassName;
            SignalStrength = livePracticeSession.SignalStrength;
            NumberOfHits = livePracticeSession.NumberOfHits;
            Voltage = livePracticeSession.Voltage;
            TemperatureCelcius = livePracticeSession.TemperatureCelcius;
            FastestLap = livePracticeSession.FastestLap;
            AverageLap = livePracticeSession.AverageLap;
            SessionLength = livePracticeSession.SessionLength;
            Top5Average = livePracticeSession.Top5Average;
            Overall = livePracticeSession.Overall;
            Top2Consecutive = livePracticeSession.Top2Consecutive;
            Top3Consecutive = livePracticeSession.Top3Consecutive;
            Top10Average = livePracticeSession.Top10Average;
            Top15Average = livePracticeSession.Top15Average;

            // With no laps before or now, nothing about laps can have changed, so the method ends
            // early and skips the LastLap notification.
            if ((NumberOfLaps == 0) && (livePracticeSession.NumberOfLaps == 0))
                return;

            // Only a change in lap count triggers lap work; with equal counts the lap list, hit
            // timer and progress bar clock stay as they are.
            if (NumberOfLaps != livePracticeSession.NumberOfLaps)
            {
                NumberOfLaps = livePracticeSession.NumberOfLaps;
                ConvertLivePracticeSessionLapsToPracticeLapViewModels(livePracticeSession.LivePracticeSessionLaps);
                UpdateHitTimerChanges();

                // Restarting the clock makes the bar measure time since this lap crossing.
                _progressBarTime = TimeSpan.Zero;
            }

            NotifyPropertyChanged("LastLap");
        }

        /// <summary>
        /// Starts the two-second highlight and recolors at once instead of waiting for the next
        /// Tick.
        /// </summary>
        void UpdateHitTimerChanges()
        {
            _hitTimerSecondsRemaining = TimeSpan.FromMilliseconds(2000);
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Adds only laps whose LapNumber is not already shown, so repeated snapshots that carry
        /// the full lap history add nothing twice; laps already shown are not removed or updated
        /// here.
        /// </summary>
        void ConvertLivePracticeSessionLapsToPracticeLapViewModels(System.Collections.Generic.List<LivePracticeSessionLap> livePracticeSessionLaps)
        {
            // Sorting ascending and then inserting each at index 0 leaves the highest lap number
            // on top. With laps 2 and 1 shown (list [2, 1]) and an incoming history of 1 to 4,
            // only 3 and 4 pass the filter, and the list becomes [4, 3, 2, 1].
            livePracticeSessionLaps = [.. livePracticeSessionLaps.Where(x => !PracticeLaps.Where(y => y.LapNumber == x.LapNumber).Any()).OrderBy(x => x.LapNumber)];

            foreach (var item in livePracticeSessionLaps)
            {
                PracticeLapViewModel practiceLapViewModel = new(item.IsValidLap, item.LapNumber, item.LapTimeSeconds, item.Pace);

                PracticeLaps.Insert(0, practiceLapViewModel);
            }
        }

        void UpdateProgressBar(TimeSpan timeElapsed)
        {
            if (_averageLap.HasValue)
            {
                _progressBarTime = _progressBarTime.Add(timeElapsed);
                _progressBarValue = _progressBarTime.TotalSeconds;
                // Math.Round on a decimal rounds halves to even, so an average of 20.5 s gives a
                // maximum of 20 and 21.5 s gives 22.
                _progressBarMaximum = (double)Math.Round(_averageLap.Value);
                NotifyPropertyChanged(nameof(ProgressBarWidth));

                // Above the maximum is red, above three quarters of it is orange, otherwise green;
                // with a maximum of 20, 16 s elapsed is orange and 20.1 s is red.
                if (_progressBarValue > _progressBarMaximum)
                    ProgressBarColor = "Red";
                else if (_progressBarValue > (_progressBarMaximum * 0.75))
                    ProgressBarColor = "Orange";
                else
                    ProgressBarColor = "Green";
            }
            else
            {
                // Without an average lap the bar resets to full gray and elapsed time is not
                // added; _progressBarTime keeps its last value until the next lap resets it.
                _progressBarValue = 0;
                _progressBarMaximum = 0;
                NotifyPropertyChanged(nameof(ProgressBarWidth));
                ProgressBarColor = "Gray";
            }
        }

    }
}
