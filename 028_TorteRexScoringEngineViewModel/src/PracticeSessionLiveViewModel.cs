/*
 * Keeps one driver's live practice session in memory and mirrors it to a stored PracticeSession
 * row. The constructor creates the row through DataManager, copies its values into the inherited
 * properties, and loads the driver, class, registration, transponder rental and frequency details.
 * Decoder passings enter through AddPassingRecordViewModel, which hands them to
 * TimingEngineManager, appends the lap, sector, pit stop, speed trap and joker lane records it
 * returns, recomputes statistics, and drives sounds, speech and the card's colors; GPS records
 * take a shorter path through AddGPSRecordViewModel. A periodic Tick advances the progress bar,
 * the pit lane timer, the one-second lap color flash and the idle countdown. Closing happens in
 * two stages: IsMarkedForClosing, set by the close command, the idle countdown or an event filter,
 * stops further input, and PracticeSessionFinish later writes everything in the caller's
 * transaction and sets IsClosingComplete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Extends PracticeSessionViewModel, whose inherited properties (laps, sectors, statistics,
    /// timing settings) hold the working state; this class adds the live display values, the timers
    /// and the persistence calls that tie those properties to the stored row.
    /// </summary>
    public class PracticeSessionLiveViewModel : PracticeSessionViewModel
    {
        #region Private Fields

        /// <summary>
        /// The stored row created in the constructor. PracticeSessionLID, IsPrivate, TrackLID and
        /// EventLID read and write it directly, while every other inherited value only reaches it
        /// when Update copies it across and saves.
        /// </summary>
        private PracticeSession _practiceSession;
        /// <summary>
        /// The parent practice screen, read live on every use for colors, lap rules, display mode,
        /// idle settings and sound gating. A setting changed there therefore affects later passings
        /// without this session being rebuilt. It is assigned partway through the constructor, so
        /// nothing that runs before that point may touch it.
        /// </summary>
        private PracticeViewModel _practiceViewModel;

        /// <summary>
        /// Card background color. The constructor starts it at the lap-crossed color, each lap
        /// switches it to the valid or invalid lap color, and Tick puts it back to white or the
        /// exceeded-time color once the one-second flash window has passed.
        /// </summary>
        private string _backgroundColor;
        /// <summary>
        /// Full width that ProgressBarWidth returns when there is no average lap yet or the current
        /// lap has overrun it; partial widths are scaled from this value.
        /// </summary>
        private const int PROGRESS_BAR_WIDTH = 304;
        /// <summary>
        /// Time of the previous Tick. The difference to the current time is added to the progress
        /// bar time, so the bar advances by real elapsed time even if ticks arrive unevenly.
        /// </summary>
        private DateTime _lastTick;
        /// <summary>
        /// Set by the close command, the idle countdown or RefreshForEventChange; while it is true,
        /// Tick, AddGPSRecordViewModel and AddPassingRecordViewModel return without doing anything.
        /// </summary>
        private bool _isMarkedForClosing;
        /// <summary>
        /// Set only as the final step of PracticeSessionFinish. If an exception escapes the
        /// record-writing loops there, it stays false.
        /// </summary>
        private bool _isClosingComplete;

        /// <summary>
        /// Car number passed to the constructor or UpdateCarNumber; Number shows it unless the
        /// parent uses permanent car numbers.
        /// </summary>
        private long _carNumber;
        /// <summary>
        /// The registration and the lookups below are filled by LoadPracticeSessionInformation from
        /// the current driver, class and selected event, and are reloaded whenever those change.
        /// </summary>
        private EventRegistration _eventRegistration;
        private Driver _driver;
        private Country _country;
        private RaceClass _raceClass;
        private TransponderRental _transponderRental;
        private EventNumberColor _eventNumberColor;
        private EventFPVFrequency _eventFPVFrequency;
        private DriverProfile _driverProfile;
        private State _state;
        /// <summary>
        /// Per-driver, per-class car details. They serve as the fallback for permanent number,
        /// colors and manufacturer IDs when there is no event registration.
        /// </summary>
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;
        private GlobalManufacturer _globalManufacturer;
        private GlobalChassisManufacturer _globalChassisManufacturer;
        private DriverMembership _driverMembership;
        /// <summary>
        /// Latest transponder readings. A passing that carries no value leaves the previous reading
        /// in place rather than clearing it.
        /// </summary>
        private long? _signalStrength;
        private long? _numberOfHits;


        /// <summary>
        /// Progress bar state: _progressBarTime accumulates time since the last lap,
        /// _progressBarValue mirrors it in seconds, and _progressBarMaximum is the rounded average
        /// lap, or 0 while no average exists.
        /// </summary>
        private double _progressBarValue;
        private TimeSpan _progressBarTime;
        private double _progressBarMaximum;
        private string _progressBarColor;

        /// <summary>
        /// Idle countdown. Each passing pushes _secondsRemainingTimeOut forward by the parent's
        /// DriverIdleCloseSeconds; Tick recomputes _secondsRemaining from it and marks the session
        /// for closing at zero.
        /// </summary>
        private bool _isDriverIdleClose;
        private DateTime _secondsRemainingTimeOut;
        private TimeSpan _secondsRemaining;

        /// <summary>
        /// End of the one-second color flash after a lap. Until it passes, Tick leaves the lap
        /// color alone.
        /// </summary>
        private DateTime _lapTimeoutSecondsRemainingTimeOut;
        private TimeSpan _lapTimeoutSecondsRemaining;

        //Broadcast
        private DriverDataDetail _driverDataDetail;

        //Camera Focus
        private bool _isCameraFocus;

        //Pit Lane
        private DateTime _pitLaneInDateTime;
        /// <summary>
        /// Live pit lane stopwatch, measured from _pitLaneInDateTime. It is restarted when the car
        /// enters the pit lane and advanced by Tick while PitLaneOrderNumberActive has a value.
        /// </summary>
        private TimeSpan _pitLaneTimeElapsed;

        //Personal Best
        private string _personalBest;

        //Announcement
        private bool _isFinishedAnnouncementTriggered;



        /// <summary>
        /// Command objects, created on first access by the matching ICommand property and then
        /// reused.
        /// </summary>
        private CommandStub _editSessionCommand;
        private CommandStub _printPracticeSessionCommand;
        private CommandStub _closePracticeSessionCommand;
        private CommandStub _copyTransponderToClipboardCommand;

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads the key of the row created in the constructor; it is available as soon as
        /// construction has finished.
        /// </summary>
        public long PracticeSessionLID => _practiceSession.LID;

        /// <summary>
        /// Read and written straight through the stored row. The change is held in memory and only
        /// saved when Update or another DataManager save runs.
        /// </summary>
        public bool IsPrivate
        {
            get => _practiceSession.IsPrivate;
            set
            {
                // Only a real change raises the notification. The constructor's assignment of the
                // row's own value is therefore a no-op.
                if (_practiceSession.IsPrivate != value)
                {
                    _practiceSession.IsPrivate = value;
                    NotifyPropertyChanged("IsPrivate");
                }
            }
        }

        public long TrackLID
        {
            get => _practiceSession.TrackLID;
            set
            {
                if (_practiceSession.TrackLID != value)
                {
                    _practiceSession.TrackLID = value;
                    NotifyPropertyChanged("TrackLID");
                }
            }
        }

        public long? EventLID
        {
            get => _practiceSession.EventLID;
            set
            {
                if (_practiceSession.EventLID != value)
                {
                    _practiceSession.EventLID = value;
                    NotifyPropertyChanged("EventLID");
                }
            }
        }

        /// <summary>
        /// Hides the inherited property so that a change made through this type also saves the row
        /// and, in drag race mode, re-ranks the drag race cards. Code that sets it through a
        /// base-class reference skips both steps.
        /// </summary>
        public new bool IsDisqualified
        {
            get => base.IsDisqualified;
            set
            {
                if (base.IsDisqualified != value)
                {
                    base.IsDisqualified = value;
                    // Saves the session right away so that the disqualification is stored even if
                    // the session is never finished normally.
                    Update();

                    // Drag race positions and result visibility depend on disqualification, so the
                    // parent recalculates them for every card.
                    if (_practiceViewModel.PracticeDisplayMode == PracticeDisplayMode.DragRace)
                    {
                        _practiceViewModel.UpdateDragRacePositionsAndTimeDifferences();
                        _practiceViewModel.UpdateDragRaceResultVisibility();
                    }
                }
            }
        }

        public string PersonalBest => _personalBest;

        /// <summary>
        /// Taken from the global setting on each read; Refresh raises its notification so bindings
        /// pick up a change to the setting.
        /// </summary>
        public MeasurementUnitType MeasurementUnitType => ScoringEngineGlobal.MeasurementUnitType;

        public bool IsMarkedForClosing
        {
            get { return _isMarkedForClosing; }
            set
            {
                if (_isMarkedForClosing != value)
                {
                    _isMarkedForClosing = value;
                    NotifyPropertyChanged("IsMarkedForClosing");
                }
            }
        }

        /// <summary>
        /// Read-only for callers; only PracticeSessionFinish sets it.
        /// </summary>
        public bool IsClosingComplete
        {
            get { return _isClosingComplete; }
        }





        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                if (value != _backgroundColor)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged("BackgroundColor");
                }
            }
        }

        /// <summary>
        /// With permanent numbers enabled on the parent, the registration's permanent number wins,
        /// then the car information's; this can be null when neither exists. Otherwise the manually
        /// assigned car number is shown as text, for example 17 becomes "17".
        /// </summary>
        public string Number
        {
            get
            {
                if (_practiceViewModel.IsUsingPermanentCarNumbers)
                {
                    return _eventRegistration != null ? _eventRegistration.PermanentNumber : _driverRaceClassCarInformation?.PermanentNumber;
                }

                return _carNumber.ToString();
            }
        }

        /// <summary>
        /// Resolved in fixed order: event number color, then event registration, then driver car
        /// information, and finally black. SecondaryColor follows the same order with white as its
        /// final fallback.
        /// </summary>
        public string PrimaryColor
        {
            get
            {
                if (_eventNumberColor != null)
                    return _eventNumberColor.PrimaryColor;

                if (_eventRegistration != null)
                    return _eventRegistration.PrimaryColor;

                if (_driverRaceClassCarInformation != null)
                    return _driverRaceClassCarInformation.PrimaryColor;

                return "Black";
            }
        }

        public string SecondaryColor
        {
            get
            {
                if (_eventNumberColor != null)
                    return _eventNumberColor.SecondaryColor;

                if (_eventRegistration != null)
                    return _eventRegistration.SecondaryColor;

                if (_driverRaceClassCarInformation != null)
                    return _driverRaceClassCarInformation.SecondaryColor;

                return "White";
            }
        }

        /// <summary>
        /// Replaced by LoadPracticeSessionInformation, UpdateFromEditSession,
        /// RefreshPracticeSessionInformation and RefreshForEventChange, so callers should read it
        /// fresh each time rather than keep it.
        /// </summary>
        public EventRegistration EventRegistration
        {
            get { return _eventRegistration; }
        }

        public DriverMembership DriverMembership
        {
            get { return _driverMembership; }
        }

        /// <summary>
        /// The only driver member that guards against null. Once LoadPracticeSessionInformation has
        /// run, _driver holds at least a placeholder from CreateEmptyDriver, and the members below
        /// rely on that.
        /// </summary>
        public long? DriverLID => _driver?.LID;

        public byte[] DriverPicture => _driver.Picture;

        public string DriverName => DisplayHelper.DriverNameDisplay(_driver);

        public string FirstName => _driver.FirstName;

        public string LastName => _driver.LastName;

        public string NickName => _driver.NickName;

        /// <summary>
        /// Null when no rental matches the session's transponder type and number.
        /// </summary>
        public TransponderRentalColor? TransponderRentalColor => _transponderRental?.Color;

        public long? TransponderRentalNumber => _transponderRental?.Number;

        /// <summary>
        /// A rented transponder is shown by its color and rental number; otherwise the display is
        /// built from the session's own transponder number and car ID.
        /// </summary>
        public string TransponderDisplay
        {
            get
            {
                if (_transponderRental != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_transponderRental.Color, _transponderRental.Number);
                }
                return DisplayHelper.DriverTransponderDisplay(TransponderNumber, CarID);
            }
        }

        /// <summary>
        /// Prefers the event's frequency entry for the session's video frequency; without one, the
        /// raw frequency value is shown, or null when the session has none.
        /// </summary>
        public string FrequencyName
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency);
                }

                return VideoFrequency.HasValue ? VideoFrequency.ToString() : null;
            }
        }

        /// <summary>
        /// Uses the event frequency's color when there is one. Otherwise a fixed translucent
        /// highlight marks that a frequency is set, and the background stays transparent when there
        /// is no frequency.
        /// </summary>
        public string FrequencyColor
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return _eventFPVFrequency.Color;
                }

                return VideoFrequency.HasValue ? "#88D9D9D9" : "Transparent";
            }
        }

        public long? RaceClassLID => _raceClass?.LID;

        /// <summary>
        /// Dark gray and "Unknown" (in RaceClassName below) stand in when no class is assigned, so
        /// the card still renders.
        /// </summary>
        public string RaceClassColor
        {
            get
            {
                if (_raceClass != null)
                {
                    return _raceClass.Color;
                }
                return "DarkGray";
            }
        }

        public string RaceClassName
        {
            get
            {
                if (_raceClass != null)
                {
                    return _raceClass.Name;
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// Loaded in LoadPracticeSessionInformation only when car information exists; otherwise the
        /// previous value stays.
        /// </summary>
        public GlobalManufacturer GlobalManufacturer
        {
            get { return _globalManufacturer; }
            set
            {
                if (_globalManufacturer != value)
                {
                    _globalManufacturer = value;
                    NotifyPropertyChanged("GlobalManufacturer");
                }
            }
        }

        public GlobalChassisManufacturer GlobalChassisManufacturer
        {
            get { return _globalChassisManufacturer; }
            set
            {
                if (_globalChassisManufacturer != value)
                {
                    _globalChassisManufacturer = value;
                    NotifyPropertyChanged("GlobalChassisManufacturer");
                }
            }
        }

        public string City => _driverProfile?.City;

        public string StateName => _state?.Abbreviation;

        /// <summary>
        /// Passed through from the parent. RefreshLeftDetailMargin raises its notification when the
        /// parent's value changes.
        /// </summary>
        public int LeftDetailMargin => _practiceViewModel.LeftDetailMargin;

        public long? SignalStrength
        {
            get { return _signalStrength; }
            set
            {
                if (_signalStrength != value)
                {
                    _signalStrength = value;
                    NotifyPropertyChanged("SignalStrength");
                }
            }
        }

        public long? NumberOfHits
        {
            get { return _numberOfHits; }
            set
            {
                if (_numberOfHits != value)
                {
                    _numberOfHits = value;
                    NotifyPropertyChanged("NumberOfHits");
                }
            }
        }

        public string ProgressBarColor
        {
            get { return _progressBarColor; }
            set
            {
                if (_progressBarColor != value)
                {
                    _progressBarColor = value;
                    NotifyPropertyChanged("ProgressBarColor");
                }
            }
        }

        /// <summary>
        /// Before an average lap exists, the elapsed session time is measured against the parent's
        /// seed lap: microseconds divided by seed seconds and by 10000 give percent. For example,
        /// 15,000,000 µs against a 30 s seed gives 15,000,000 / 30 / 10000 = 50. Once an average
        /// exists, the current lap time is used instead, so 12 s of a 20 s maximum gives 60.
        /// </summary>
        public decimal CameraPercentOfAverage
        {
            get
            {
                if (_progressBarMaximum == 0)
                {
                    return (decimal)(TimeHelper.MicrosecondsUTCNow - StartMicrosecondsUTC) / _practiceViewModel.SeedLapSeconds / 10000;
                }

                return (decimal)_progressBarTime.TotalSeconds / (decimal)_progressBarMaximum * 100;
            }
        }

        /// <summary>
        /// Scales the fixed width by the share of the average lap already used and rounds up; past
        /// 100 % it stays at full width. For example, 15 s of a 20 s maximum gives ceiling(0.75 ×
        /// 304) = 228.
        /// </summary>
        public long ProgressBarWidth
        {
            get
            {
                if (_progressBarMaximum == 0)
                {
                    return PROGRESS_BAR_WIDTH;
                }

                decimal percent = (decimal)_progressBarTime.TotalSeconds / (decimal)_progressBarMaximum;

                if (percent > 1)
                {
                    return PROGRESS_BAR_WIDTH;
                }

                return (long)Math.Ceiling(percent * PROGRESS_BAR_WIDTH);
            }
        }

        public DisplayBoxType DisplayBox1Type => _practiceViewModel.DisplayBox1Type;

        public DisplayBoxType DisplayBox2Type => _practiceViewModel.DisplayBox2Type;

        public DisplayBoxType DisplayBox3Type => _practiceViewModel.DisplayBox3Type;

        /// <summary>
        /// Laps are appended in arrival order, so the last valid entry is the newest valid lap. The
        /// result is null when there are no laps or none is valid.
        /// </summary>
        public decimal? LastValidLapTimeSeconds => PracticeLapViewModels?.Where(x => x.IsValid).LastOrDefault()?.LapTimeSeconds;

        /// <summary>
        /// PracticeLapLiveViewModels is newest first, so FirstOrDefault here picks the newest valid
        /// lap.
        /// </summary>
        public string LastValidLapPace => PracticeLapViewModels == null || PracticeLapViewModels.Count == 0 ? null : PracticeLapLiveViewModels.Where(x => x.IsValid).FirstOrDefault()?.Pace;

        /// <summary>
        /// Built from the lap count and total completed time; it refreshes on screen only when a
        /// breakout lap raises its notification.
        /// </summary>
        public string Overall => DisplayHelper.RaceResult(false, PracticeLapViewModels.Count, CompletedTime, false, false, false);

        /// <summary>
        /// Copied from the parent in Initialize. When it is false, Tick never runs the idle
        /// countdown.
        /// </summary>
        public bool IsDriverIdleClose
        {
            get { return _isDriverIdleClose; }
            set
            {
                if (_isDriverIdleClose != value)
                {
                    _isDriverIdleClose = value;
                    NotifyPropertyChanged("IsDriverIdleClose");
                }
            }
        }

        /// <summary>
        /// Shows the remaining idle time as minutes and seconds; for example, 90 seconds remaining
        /// displays as 01:30.
        /// </summary>
        public string IdleTimeout
        {
            get
            {
                return $"{_secondsRemaining:mm\\:ss}";
            }
        }

        /// <summary>
        /// Unlike the other setters, this one notifies on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsCameraFocus
        {
            get { return _isCameraFocus; }
            set
            {
                _isCameraFocus = value;
                NotifyPropertyChanged("IsCameraFocus");
            }
        }



        /// <summary>
        /// Builds a new collection on every read, reversed so the newest lap comes first. Bindings
        /// therefore only refresh when "PracticeLapLiveViewModels" is notified after a lap is
        /// added. Cast fails if any entry is not a PracticeLapLiveViewModel; the only laps added
        /// here are of that type.
        /// </summary>
        public ObservableCollection<PracticeLapLiveViewModel> PracticeLapLiveViewModels
        {
            get
            {
                return new ObservableCollection<PracticeLapLiveViewModel>(PracticeLapViewModels.Reverse().Cast<PracticeLapLiveViewModel>());
            }
        }

        /// <summary>
        /// Sectors 1 to 20 each get the same four properties: the last valid sector time, the
        /// elapsed time to that sector, an active flag and a highlight color. All of them delegate
        /// to the sector helpers further down.
        /// </summary>
        public string S1LastLap => GetSectorLastLap(1);

        public string S1ElapsedTime => GetSectorElapsedTime(1);

        /// <summary>
        /// A sector counts as active only when the decoder setup has more than one sector and the
        /// car's current sector order number is this one. With a single sector, no column is ever
        /// highlighted.
        /// </summary>
        public bool S1IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 1;

        /// <summary>
        /// The highlight follows the active flag. Both are refreshed by
        /// NotifySplitIsActiveAndBackgroundColorIndicators when the car changes sector.
        /// </summary>
        public string S1BackgroundColor => S1IsActive ? "#88FFDF00" : "Transparent";

        public string S2LastLap => GetSectorLastLap(2);

        public string S2ElapsedTime => GetSectorElapsedTime(2);

        public bool S2IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 2;

        public string S2BackgroundColor => S2IsActive ? "#88FFDF00" : "Transparent";

        public string S3LastLap => GetSectorLastLap(3);

        public string S3ElapsedTime => GetSectorElapsedTime(3);

        public bool S3IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 3;

        public string S3BackgroundColor => S3IsActive ? "#88FFDF00" : "Transparent";

        public string S4LastLap => GetSectorLastLap(4);

        public string S4ElapsedTime => GetSectorElapsedTime(4);

        public bool S4IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 4;

        public string S4BackgroundColor => S4IsActive ? "#88FFDF00" : "Transparent";

        public string S5LastLap => GetSectorLastLap(5);

        public string S5ElapsedTime => GetSectorElapsedTime(5);

        public bool S5IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 5;

        public string S5BackgroundColor => S5IsActive ? "#88FFDF00" : "Transparent";

        public string S6LastLap => GetSectorLastLap(6);

        public string S6ElapsedTime => GetSectorElapsedTime(6);

        public bool S6IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 6;

        public string S6BackgroundColor => S6IsActive ? "#88FFDF00" : "Transparent";

        public string S7LastLap => GetSectorLastLap(7);

        public string S7ElapsedTime => GetSectorElapsedTime(7);

        public bool S7IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 7;

        public string S7BackgroundColor => S7IsActive ? "#88FFDF00" : "Transparent";

        public string S8LastLap => GetSectorLastLap(8);

        public string S8ElapsedTime => GetSectorElapsedTime(8);

        public bool S8IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 8;

        public string S8BackgroundColor => S8IsActive ? "#88FFDF00" : "Transparent";

        public string S9LastLap => GetSectorLastLap(9);

        public string S9ElapsedTime => GetSectorElapsedTime(9);

        public bool S9IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 9;

        public string S9BackgroundColor => S9IsActive ? "#88FFDF00" : "Transparent";

        public string S10LastLap => GetSectorLastLap(10);

        public string S10ElapsedTime => GetSectorElapsedTime(10);

        public bool S10IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 10;

        public string S10BackgroundColor => S10IsActive ? "#88FFDF00" : "Transparent";

        public string S11LastLap => GetSectorLastLap(11);

        public string S11ElapsedTime => GetSectorElapsedTime(11);

        public bool S11IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 11;

        public string S11BackgroundColor => S11IsActive ? "#88FFDF00" : "Transparent";

        public string S12LastLap => GetSectorLastLap(12);

        public string S12ElapsedTime => GetSectorElapsedTime(12);

        public bool S12IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 12;

        public string S12BackgroundColor => S12IsActive ? "#88FFDF00" : "Transparent";

        public string S13LastLap => GetSectorLastLap(13);

        public string S13ElapsedTime => GetSectorElapsedTime(13);

        public bool S13IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 13;

        public string S13BackgroundColor => S13IsActive ? "#88FFDF00" : "Transparent";

        public string S14LastLap => GetSectorLastLap(14);

        public string S14ElapsedTime => GetSectorElapsedTime(14);

        public bool S14IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 14;

        public string S14BackgroundColor => S14IsActive ? "#88FFDF00" : "Transparent";

        public string S15LastLap => GetSectorLastLap(15);

        public string S15ElapsedTime => GetSectorElapsedTime(15);

        public bool S15IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 15;

        public string S15BackgroundColor => S15IsActive ? "#88FFDF00" : "Transparent";

        public string S16LastLap => GetSectorLastLap(16);

        public string S16ElapsedTime => GetSectorElapsedTime(16);

        public bool S16IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 16;

        public string S16BackgroundColor => S16IsActive ? "#88FFDF00" : "Transparent";

        public string S17LastLap => GetSectorLastLap(17);

        public string S17ElapsedTime => GetSectorElapsedTime(17);

        public bool S17IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 17;

        public string S17BackgroundColor => S17IsActive ? "#88FFDF00" : "Transparent";

        public string S18LastLap => GetSectorLastLap(18);

        public string S18ElapsedTime => GetSectorElapsedTime(18);

        public bool S18IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 18;

        public string S18BackgroundColor => S18IsActive ? "#88FFDF00" : "Transparent";

        public string S19LastLap => GetSectorLastLap(19);

        public string S19ElapsedTime => GetSectorElapsedTime(19);

        public bool S19IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 19;

        public string S19BackgroundColor => S19IsActive ? "#88FFDF00" : "Transparent";

        public string S20LastLap => GetSectorLastLap(20);

        public string S20ElapsedTime => GetSectorElapsedTime(20);

        /// <summary>
        /// Sector 20 is the last one given properties, so sectors beyond it have nothing to bind
        /// to.
        /// </summary>
        public bool S20IsActive => ScoringEngineGlobal.DecoderManager.SectorCount > 1 && SectorOrderNumber == 20;

        public string S20BackgroundColor => S20IsActive ? "#88FFDF00" : "Transparent";

        //Joker Lane
        public bool IsJokerLanePassed => JokerLanePassedCount > 0;

        /// <summary>
        /// Turns highlighted once at least one joker lane pass has been counted;
        /// AddPassingRecordViewModel notifies it when a joker trigger passing arrives.
        /// </summary>
        public string JokerLaneBackgroundColor => JokerLanePassedCount > 0 ? "#66FF00" : "Transparent";

        /// <summary>
        /// While the car is in the pit lane, the live stopwatch from Tick is shown rounded to whole
        /// seconds. After it leaves, the inherited PitLaneTime is shown to three decimals, or
        /// nothing if none was recorded.
        /// </summary>
        public string PitLaneTime
        {
            get
            {
                if (PitLaneOrderNumberActive.HasValue)
                {
                    return DisplayHelper.ToSecondsString(DisplayHelper.RoundUpTimeSpan(_pitLaneTimeElapsed, 0), 0, false);
                }

                return base.PitLaneTime.HasValue ? DisplayHelper.ToSecondsString(base.PitLaneTime, 3) : string.Empty;
            }
        }

        /// <summary>
        /// The pit lane and speed trap highlights use the globally configured colors while their
        /// order numbers are active; otherwise they are transparent.
        /// </summary>
        public string PitLaneBackgroundColor => PitLaneOrderNumberActive.HasValue ? ScoringEngineGlobal.ColorPitLaneActive : "Transparent";

        public string SpeedTrapBackgroundColor => SpeedTrapOrderNumberActive.HasValue ? ScoringEngineGlobal.ColorSpeedTrapActive : "Transparent";

        #endregion

        #region Constructor

        /// <summary>
        /// Creates and stores the session row before anything else, so the row already exists and
        /// has a key while this view model fills itself from it.
        /// </summary>
        public PracticeSessionLiveViewModel(PracticeViewModel practiceViewModel, TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long microsecondsUTC, EventRegistration eventRegistration, Driver driver, RaceClass raceClass, long carNumber, long decoderOrderNumber, long? splitOrderNumberAfter = null, long? signalStrength = null, long? numberOfHits = null, decimal? voltage = null, long? temperatureCelcius = null)
        {
            // Positional call: the practice screen's current lap rules, limits and speed settings
            // are stored with the session, and result and statistic values start as null, 0 or
            // false.
            PracticeSession practiceSession = ScoringEngineGlobal.DataManager.CreatePracticeSession(true, practiceViewModel.IsPrivatePractice, ScoringEngineGlobal.SelectedTrack.LID, ScoringEngineGlobal.SelectedEvent?.LID, transponderType, transponderNumber, carID, videoFrequency, driver?.LID, raceClass?.LID, microsecondsUTC, null, microsecondsUTC, practiceViewModel.StartType, practiceViewModel.LapMode, practiceViewModel.MinimumLapTimeSeconds, practiceViewModel.MaximumLapTimeSeconds, practiceViewModel.PaceTimeMinutes, practiceViewModel.IsLapLimit, practiceViewModel.LapLimitCount, practiceViewModel.IsSpeedTrapMaximumEnabled, practiceViewModel.SpeedTrapMaximumSpeedKPH, practiceViewModel.IsGPSSpeedDisqualifyEnabled, practiceViewModel.GPSSpeedDisqualifyKPH, false, false, false, null, null, null, null, null, null, null, 0, 0, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, voltage, temperatureCelcius, false, null);
            // Every inherited value below is copied from the new row, so the in-memory state
            // starts exactly as stored. Update later copies the same properties back.
            _practiceSession = practiceSession;
            IsActive = practiceSession.IsActive;

            // IsPrivate, TrackLID and EventLID read the row itself, so these three assignments
            // compare equal and change nothing.
            IsPrivate = practiceSession.IsPrivate;
            TrackLID = practiceSession.TrackLID;
            EventLID = practiceSession.EventLID;
            TransponderType = practiceSession.TransponderType;
            TransponderNumber = practiceSession.TransponderNumber;
            CarID = practiceSession.CarID;
            VideoFrequency = practiceSession.VideoFrequency;
            StartMicrosecondsUTC = practiceSession.StartMicrosecondsUTC;
            DragRaceStartMicrosecondsUTC = practiceSession.DragRaceStartMicrosecondsUTC;
            EndMicrosecondsUTC = practiceSession.EndMicrosecondsUTC;
            StartType = practiceSession.StartType;
            LapMode = practiceSession.LapMode;
            MinimumLapTimeSeconds = practiceSession.MinimumLapTimeSeconds;
            MaximumLapTimeSeconds = practiceSession.MaximumLapTimeSeconds;
            PaceTimeMinutes = practiceSession.PaceTimeMinutes;
            IsLapLimit = practiceSession.IsLapLimit;
            LapLimitCount = practiceSession.LapLimitCount;
            IsSpeedTrapMaximumEnabled = practiceSession.IsSpeedTrapMaximumEnabled;
            SpeedTrapMaximumSpeedKPH = practiceSession.SpeedTrapMaximumSpeedKPH;
            IsGPSSpeedDisqualifyEnabled = practiceSession.IsGPSSpeedDisqualifyEnabled;
            GPSSpeedDisqualifyKPH = practiceSession.GPSSpeedDisqualifyKPH;
            // Goes through base rather than the hiding property because that setter calls Update
            // and reads _practiceViewModel, which is still unassigned at this point.
            base.IsDisqualified = practiceSession.IsDisqualified;
            IsFalseStart = practiceSession.IsFalseStart;
            IsComplete = practiceSession.IsComplete;
            FinalPositionOverall = practiceSession.FinalPositionOverall;
            FinalPositionInClass = practiceSession.FinalPositionInClass;
            DialInTime = practiceSession.DialInTime;
            ReactionTime = practiceSession.ReactionTime;
            SixtyFootTime = practiceSession.SixtyFootTime;
            MidElapsedTime = practiceSession.MidElapsedTime;
            FinalElapsedTime = practiceSession.FinalElapsedTime;
            CompletedLaps = practiceSession.CompletedLaps;
            CompletedTime = practiceSession.CompletedTime;
            FastestLap = practiceSession.FastestLap;
            SecondFastestLap = practiceSession.SecondFastestLap;
            ThirdFastestLap = practiceSession.ThirdFastestLap;
            AverageLap = practiceSession.AverageLap;
            Top5Average = practiceSession.Top5Average;
            Top10Average = practiceSession.Top10Average;
            Top15Average = practiceSession.Top15Average;
            Top2Consecutive = practiceSession.Top2Consecutive;
            Top3Consecutive = practiceSession.Top3Consecutive;
            StandardDeviation = practiceSession.StandardDeviation;
            ConsistencyPercent = practiceSession.ConsistencyPercent;
            JokerLanePassedCount = practiceSession.JokerLanePassedCount;
            FastestSpeedTrapKPH = practiceSession.FastestSpeedTrapKPH;
            FastestRaceLineKPH = practiceSession.FastestRaceLineKPH;
            LastVoltage = practiceSession.LastVoltage;
            LastTemperatureCelcius = practiceSession.LastTemperatureCelcius;
            IsEdited = practiceSession.IsEdited;

            // The manual number also seeds the broadcast lane number and is changed together with
            // _carNumber in UpdateCarNumber.
            ManualNumber = carNumber;

            // From here on the parent is available; nothing above this line may use it.
            _practiceViewModel = practiceViewModel;
            _eventRegistration = eventRegistration;
            _driver = driver;
            _raceClass = raceClass;
            _carNumber = carNumber;

            DecoderOrderNumber = decoderOrderNumber;

            _signalStrength = signalStrength;
            _numberOfHits = numberOfHits;

            // Must run before LoadPracticeSessionInformation because Initialize clears _country,
            // which the load then fills in. It also creates the reused broadcast record.
            Initialize();
            LoadPracticeSessionInformation();

            // When the passing that opened the session was at the split given in
            // splitOrderNumberAfter, speed trap timing starts at the session start. A null split
            // never equals the decoder order number, so the speed trap stays inactive.
            if (DecoderOrderNumber == splitOrderNumberAfter)
            {
                SpeedTrapOrderNumberActive = splitOrderNumberAfter;
                SpeedTrapStartMicrosecondsUTC = StartMicrosecondsUTC;
            }

            if (ScoringEngineGlobal.IsPracticeDriverCheckInAnnounced)
            {
                // Runs after the information load so the check-in text can use the real or
                // placeholder driver and the resolved frequency name.
                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(GetPracticeDriverCheckInTypeTextToSpeech());
            }

            if (_practiceViewModel.DetailsPersonalBestVisible)
            {
                RefreshPersonalBest();
            }

            // Set on the field without a notification because nothing is bound yet. Initialize set
            // the lap flash to end one second from now, so Tick soon returns the card to its
            // normal color.
            _backgroundColor = _practiceViewModel.ColorLapCrossed;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the driver's best for this class and track, counting only from the track's last
        /// layout change up to now, and notifies the UI. Without a driver, class or selected track,
        /// it keeps the previous value.
        /// </summary>
        public void RefreshPersonalBest()
        {
            if (_driver == null)
                return;
            if (_raceClass == null)
                return;
            if (ScoringEngineGlobal.SelectedTrack == null)
                return;

            _personalBest = RecordHelper.GetDriverRaceClassTrackPersonalBest(_driver.LID, _raceClass.LID, ScoringEngineGlobal.SelectedTrack.LID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(ScoringEngineGlobal.SelectedTrack.LastLayoutChangeDate), TimeHelper.MicrosecondsUTCNow, false);
            NotifyPropertyChanged("PersonalBest");
        }

        /// <summary>
        /// Called periodically by the owner; a session that is closing or closed is left unchanged.
        /// </summary>
        public void Tick()
        {
            if (_isMarkedForClosing) return;
            if (IsClosingComplete) return;

            // The gap since the previous tick, taken before _lastTick is moved forward, is what
            // the progress bar advances by.
            TimeSpan timeElapsed = DateTime.Now.Subtract(_lastTick);
            _lastTick = DateTime.Now;

            if (PitLaneOrderNumberActive.HasValue)
            {
                // The pit lane time is recomputed from the entry time rather than accumulated, so
                // missed ticks cause no drift.
                _pitLaneTimeElapsed = DateTime.Now - _pitLaneInDateTime;
                NotifyPropertyChanged("PitLaneTime");
            }

            _lapTimeoutSecondsRemaining = _lapTimeoutSecondsRemainingTimeOut.Subtract(DateTime.Now);

            // After the one-second lap flash, the background settles every tick. With
            // ExceededTimeMinutes at 10, a session whose completed time is 600 s or more shows the
            // exceeded color, and a shorter one shows white. The setter only notifies on a real
            // change.
            if (_lapTimeoutSecondsRemaining <= TimeSpan.Zero)
            {
                if (CompletedTime >= _practiceViewModel.ExceededTimeMinutes * 60)
                {
                    BackgroundColor = _practiceViewModel.ColorExceededTime;
                }
                else
                {
                    BackgroundColor = "White";
                }
            }

            UpdateProgressBar(timeElapsed);

            // The countdown only advances here; passings push its end time forward, so the session
            // is marked for closing only after a full idle period with no passing.
            if (IsDriverIdleClose)
            {
                _secondsRemaining = _secondsRemainingTimeOut.Subtract(DateTime.Now);
                NotifyPropertyChanged("IdleTimeout");

                if (_secondsRemaining <= TimeSpan.Zero)
                {
                    IsMarkedForClosing = true;
                }
            }
        }

        /// <summary>
        /// Fills the single DriverDataDetail created in Initialize and returns that same instance,
        /// so a caller keeping an earlier result sees it overwritten on the next call. Every value
        /// is a string, and unused fields are set to empty or "0".
        /// </summary>
        public DriverDataDetail GetDriverDataDetail(int position)
        {
            _driverDataDetail.position = position.ToString();
            // The name comes from GetDriverBroadcastName, so unregistered cars fall back to the
            // transponder display or the video frequency.
            _driverDataDetail.name = GetDriverBroadcastName();
            _driverDataDetail.carNum = Number.ConvertStringToBroadcastingString();

            _driverDataDetail.laps = CompletedLaps.ToString();
            // Lap and fastest lap are written with three decimals, or empty when missing; average
            // lap falls back to "0" instead.
            _driverDataDetail.lapTime = LastValidLapTimeSeconds.HasValue ? DisplayHelper.ToSecondsString(LastValidLapTimeSeconds, 3) : string.Empty;
            _driverDataDetail.elapsedTime = DisplayHelper.ToSecondsString(CompletedTime, 3, false, false);
            _driverDataDetail.pace = LastValidLapPace;
            _driverDataDetail.fastLap = FastestLap.HasValue ? DisplayHelper.ToSecondsString(FastestLap, 3) : string.Empty;
            _driverDataDetail.eqn = "1";
            _driverDataDetail.done = "0";
            _driverDataDetail.checkedIn = "1";
            _driverDataDetail.driverLID = _driver.LID.ToString();
            _driverDataDetail.numPicks = string.Empty;
            _driverDataDetail.country = _country == null ? string.Empty : _country.Name;
            // Sponsors and hometown come from the event registration when there is one, otherwise
            // from the driver's profile.
            _driverDataDetail.sponsor = ((_eventRegistration == null) ? _driverProfile?.Sponsors : _eventRegistration.Sponsors).ConvertStringToBroadcastingString();
            _driverDataDetail.avgLap = AverageLap.HasValue ? DisplayHelper.ToSecondsString(AverageLap, 3) : "0";
            _driverDataDetail.differencePositionAbove = "0";
            _driverDataDetail.fastLapOn = FastestLapNumber.HasValue ? FastestLapNumber.Value.ToString() : string.Empty;
            _driverDataDetail.broken = "0";
            // The invariant culture keeps the decimal point as a dot whatever the machine's
            // regional settings; for example, 12.3456 becomes "12.346".
            _driverDataDetail.top3 = Top3Consecutive.HasValue ? Top3Consecutive.Value.ToString("F3", CultureInfo.InvariantCulture) : "0";
            _driverDataDetail.voltage = LastVoltage.HasValue ? LastVoltage.ToString() : string.Empty;
            _driverDataDetail.temperature = LastTemperatureCelcius.HasValue ? LastTemperatureCelcius.ToString() : string.Empty;

            // Per sector, only the last time, the elapsed time and the passing date are filled in;
            // the ranking and fastest-sector fields are left empty.
            _driverDataDetail.s1Time = S1LastLap;
            _driverDataDetail.s1ElapsedTime = S1ElapsedTime;
            _driverDataDetail.s1DateTime = GetSectorDateTime(1);
            _driverDataDetail.s1PositionOverall = string.Empty;
            _driverDataDetail.s1PositionInClass = string.Empty;
            _driverDataDetail.s1TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s1TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s1TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s1TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s1IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s1IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s1FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s1FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s2Time = S2LastLap;
            _driverDataDetail.s2ElapsedTime = S2ElapsedTime;
            _driverDataDetail.s2DateTime = GetSectorDateTime(2);
            _driverDataDetail.s2PositionOverall = string.Empty;
            _driverDataDetail.s2PositionInClass = string.Empty;
            _driverDataDetail.s2TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s2TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s2TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s2TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s2IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s2IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s2FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s2FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s3Time = S3LastLap;
            _driverDataDetail.s3ElapsedTime = S3ElapsedTime;
            _driverDataDetail.s3DateTime = GetSectorDateTime(3);
            _driverDataDetail.s3PositionOverall = string.Empty;
            _driverDataDetail.s3PositionInClass = string.Empty;
            _driverDataDetail.s3TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s3TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s3TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s3TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s3IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s3IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s3FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s3FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s4Time = S4LastLap;
            _driverDataDetail.s4ElapsedTime = S4ElapsedTime;
            _driverDataDetail.s4DateTime = GetSectorDateTime(4);
            _driverDataDetail.s4PositionOverall = string.Empty;
            _driverDataDetail.s4PositionInClass = string.Empty;
            _driverDataDetail.s4TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s4TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s4TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s4TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s4IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s4IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s4FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s4FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s5Time = S5LastLap;
            _driverDataDetail.s5ElapsedTime = S5ElapsedTime;
            _driverDataDetail.s5DateTime = GetSectorDateTime(5);
            _driverDataDetail.s5PositionOverall = string.Empty;
            _driverDataDetail.s5PositionInClass = string.Empty;
            _driverDataDetail.s5TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s5TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s5TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s5TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s5IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s5IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s5FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s5FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s6Time = S6LastLap;
            _driverDataDetail.s6ElapsedTime = S6ElapsedTime;
            _driverDataDetail.s6DateTime = GetSectorDateTime(6);
            _driverDataDetail.s6PositionOverall = string.Empty;
            _driverDataDetail.s6PositionInClass = string.Empty;
            _driverDataDetail.s6TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s6TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s6TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s6TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s6IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s6IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s6FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s6FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s7Time = S7LastLap;
            _driverDataDetail.s7ElapsedTime = S7ElapsedTime;
            _driverDataDetail.s7DateTime = GetSectorDateTime(7);
            _driverDataDetail.s7PositionOverall = string.Empty;
            _driverDataDetail.s7PositionInClass = string.Empty;
            _driverDataDetail.s7TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s7TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s7TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s7TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s7IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s7IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s7FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s7FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s8Time = S8LastLap;
            _driverDataDetail.s8ElapsedTime = S8ElapsedTime;
            _driverDataDetail.s8DateTime = GetSectorDateTime(8);
            _driverDataDetail.s8PositionOverall = string.Empty;
            _driverDataDetail.s8PositionInClass = string.Empty;
            _driverDataDetail.s8TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s8TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s8TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s8TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s8IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s8IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s8FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s8FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s9Time = S9LastLap;
            _driverDataDetail.s9ElapsedTime = S9ElapsedTime;
            _driverDataDetail.s9DateTime = GetSectorDateTime(9);
            _driverDataDetail.s9PositionOverall = string.Empty;
            _driverDataDetail.s9PositionInClass = string.Empty;
            _driverDataDetail.s9TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s9TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s9TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s9TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s9IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s9IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s9FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s9FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s10Time = S10LastLap;
            _driverDataDetail.s10ElapsedTime = S10ElapsedTime;
            _driverDataDetail.s10DateTime = GetSectorDateTime(10);
            _driverDataDetail.s10PositionOverall = string.Empty;
            _driverDataDetail.s10PositionInClass = string.Empty;
            _driverDataDetail.s10TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s10TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s10TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s10TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s10FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s11IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s11IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s11FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s11Time = S11LastLap;
            _driverDataDetail.s11ElapsedTime = S11ElapsedTime;
            _driverDataDetail.s11DateTime = GetSectorDateTime(11);
            _driverDataDetail.s11PositionOverall = string.Empty;
            _driverDataDetail.s11PositionInClass = string.Empty;
            _driverDataDetail.s11TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s11TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s11TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s11TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s11IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s11IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s11FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s11FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s12Time = S12LastLap;
            _driverDataDetail.s12ElapsedTime = S12ElapsedTime;
            _driverDataDetail.s12DateTime = GetSectorDateTime(12);
            _driverDataDetail.s12PositionOverall = string.Empty;
            _driverDataDetail.s12PositionInClass = string.Empty;
            _driverDataDetail.s12TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s12TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s12TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s12TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s12IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s12IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s12FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s12FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s13Time = S13LastLap;
            _driverDataDetail.s13ElapsedTime = S13ElapsedTime;
            _driverDataDetail.s13DateTime = GetSectorDateTime(13);
            _driverDataDetail.s13PositionOverall = string.Empty;
            _driverDataDetail.s13PositionInClass = string.Empty;
            _driverDataDetail.s13TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s13TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s13TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s13TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s13IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s13IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s13FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s13FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s14Time = S14LastLap;
            _driverDataDetail.s14ElapsedTime = S14ElapsedTime;
            _driverDataDetail.s14DateTime = GetSectorDateTime(14);
            _driverDataDetail.s14PositionOverall = string.Empty;
            _driverDataDetail.s14PositionInClass = string.Empty;
            _driverDataDetail.s14TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s14TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s14TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s14TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s14IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s14IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s14FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s14FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s15Time = S15LastLap;
            _driverDataDetail.s15ElapsedTime = S15ElapsedTime;
            _driverDataDetail.s15DateTime = GetSectorDateTime(15);
            _driverDataDetail.s15PositionOverall = string.Empty;
            _driverDataDetail.s15PositionInClass = string.Empty;
            _driverDataDetail.s15TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s15TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s15TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s15TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s15IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s15IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s15FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s15FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s16Time = S16LastLap;
            _driverDataDetail.s16ElapsedTime = S16ElapsedTime;
            _driverDataDetail.s16DateTime = GetSectorDateTime(16);
            _driverDataDetail.s16PositionOverall = string.Empty;
            _driverDataDetail.s16PositionInClass = string.Empty;
            _driverDataDetail.s16TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s16TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s16TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s16TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s16IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s16IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s16FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s16FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s17Time = S17LastLap;
            _driverDataDetail.s17ElapsedTime = S17ElapsedTime;
            _driverDataDetail.s17DateTime = GetSectorDateTime(17);
            _driverDataDetail.s17PositionOverall = string.Empty;
            _driverDataDetail.s17PositionInClass = string.Empty;
            _driverDataDetail.s17TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s17TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s17TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s17TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s17IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s17IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s17FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s17FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s18Time = S18LastLap;
            _driverDataDetail.s18ElapsedTime = S18ElapsedTime;
            _driverDataDetail.s18DateTime = GetSectorDateTime(18);
            _driverDataDetail.s18PositionOverall = string.Empty;
            _driverDataDetail.s18PositionInClass = string.Empty;
            _driverDataDetail.s18TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s18TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s18TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s18TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s18IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s18IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s18FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s18FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s19Time = S19LastLap;
            _driverDataDetail.s19ElapsedTime = S19ElapsedTime;
            _driverDataDetail.s19DateTime = GetSectorDateTime(19);
            _driverDataDetail.s19PositionOverall = string.Empty;
            _driverDataDetail.s19PositionInClass = string.Empty;
            _driverDataDetail.s19TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s19TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s19TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s19TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s19IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s19IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s19FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s19FastestTimeToSectorPersonal = string.Empty;
            _driverDataDetail.s20Time = S20LastLap;
            _driverDataDetail.s20ElapsedTime = S20ElapsedTime;
            _driverDataDetail.s20DateTime = GetSectorDateTime(20);
            _driverDataDetail.s20PositionOverall = string.Empty;
            _driverDataDetail.s20PositionInClass = string.Empty;
            _driverDataDetail.s20TimeBehindLeaderOverall = string.Empty;
            _driverDataDetail.s20TimeBehindLeaderInClass = string.Empty;
            _driverDataDetail.s20TimeBedhindPrecedingOverall = string.Empty;
            _driverDataDetail.s20TimeBehindPrecedingInClass = string.Empty;
            _driverDataDetail.s20IsFastestSectorOverall = string.Empty;
            _driverDataDetail.s20IsFastestSectorPersonal = string.Empty;
            _driverDataDetail.s20FastestSectorTimePersonal = string.Empty;
            _driverDataDetail.s20FastestTimeToSectorPersonal = string.Empty;

            // Zero is treated as "no current sector" and sent as an empty string.
            _driverDataDetail.currentSector = SectorOrderNumber == 0 ? string.Empty : SectorOrderNumber.ToString();
            // "1" while the car is in the pit lane, "0" otherwise.
            _driverDataDetail.pitLaneActive = PitLaneOrderNumberActive != null ? "1" : "0";
            _driverDataDetail.pitLaneTime = PitLaneOrderNumberActive != null ? "" : Math.Round(_pitLaneTimeElapsed.TotalSeconds, 3).ToString();
            _driverDataDetail.pitLaneCount = PitLaneCount != 0 ? PitLaneCount.ToString() : string.Empty;
            // A zero last entry time means no pit entry has been recorded yet, so the field is
            // sent empty.
            _driverDataDetail.pitLaneLastEnterTime = PitLaneLastEnterTime == TimeSpan.Zero ? string.Empty : DisplayHelper.ToSecondsString(PitLaneLastEnterTime, 1, false, false);
            // Colors are converted from the XAML names used on screen to web form for the
            // broadcast.
            _driverDataDetail.primaryColor = ColorHelper.ConvertFromXAMLToWeb(PrimaryColor);
            _driverDataDetail.secondaryColor = ColorHelper.ConvertFromXAMLToWeb(SecondaryColor);
            _driverDataDetail.fastestSpeedTrapKph = SpeedHelper.DisplayMeasurementUnitsPerHour(FastestSpeedTrapKPH, MeasurementUnitType.Kph);
            _driverDataDetail.fastestRaceLineKph = SpeedHelper.DisplayMeasurementUnitsPerHour(FastestRaceLineKPH, MeasurementUnitType.Kph);
            _driverDataDetail.dq = "0";
            _driverDataDetail.isActiveCamDriver = _isCameraFocus ? "1" : "0";
            _driverDataDetail.cameraGridOrderNumber = string.Empty;
            _driverDataDetail.jokerLaneCount = string.Empty;
            _driverDataDetail.nickName = _driver.NickName.ConvertStringToBroadcastingString();
            _driverDataDetail.top5Avg = Top5Average == null ? "0" : Top5Average.Value.ToString("F3", CultureInfo.InvariantCulture);
            _driverDataDetail.top10Avg = Top10Average == null ? "0" : Top10Average.Value.ToString("F3", CultureInfo.InvariantCulture);
            _driverDataDetail.top15Avg = Top15Average == null ? "0" : Top15Average.Value.ToString("F3", CultureInfo.InvariantCulture);
            _driverDataDetail.className = string.Empty;
            // Manufacturer IDs come from the registration first, then the car information, and
            // fall back to "0" when neither has one.
            _driverDataDetail.globalManufacturerID = ((_eventRegistration == null) ? _driverRaceClassCarInformation?.GlobalManufacturerID : _eventRegistration.GlobalManufacturerID)?.ToString() ?? "0";
            _driverDataDetail.globalChassisManufacturerID = ((_eventRegistration == null) ? _driverRaceClassCarInformation?.GlobalChassisManufacturerID : _eventRegistration.GlobalChassisManufacturerID)?.ToString() ?? "0";
            _driverDataDetail.differenceLeader = "0";
            _driverDataDetail.americanMotorcyclistAssociationNumber = _driverMembership?.AmericanMotorcyclistAssociationNumber.ConvertStringToBroadcastingString();
            _driverDataDetail.sanctioningBodyID = "";
            _driverDataDetail.top2Consecutive = Top2Consecutive == null ? "0" : Top2Consecutive.Value.ToString("F3", CultureInfo.InvariantCulture);
            _driverDataDetail.driverID = _driver.ID?.ToString() ?? "0";
            _driverDataDetail.raceLID = "0";
            // Class ID and LID are sent as "0" when there is no class or the value is missing.
            _driverDataDetail.classID = _raceClass == null || _raceClass.ID == null ? "0" : _raceClass.ID.ToString();
            _driverDataDetail.classLID = _raceClass == null || _raceClass.LID == 0 ? "0" : _raceClass.LID.ToString();
            // Practice sessions have no staggered start, so the session start in local time is
            // sent here.
            _driverDataDetail.staggeredStartDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(StartMicrosecondsUTC).ToString();
            _driverDataDetail.estimatedFinishTime = string.Empty;
            _driverDataDetail.positionInClass = string.Empty;
            // Drag race timing fields are sent only after the parent's drag race has started;
            // until then they are "0" or empty.
            _driverDataDetail.RT = _practiceViewModel.IsDragRaceStarted ? DisplayHelper.ToSecondsString(ReactionTime, 3) : "0";
            _driverDataDetail.ET = _practiceViewModel.IsDragRaceStarted ? DisplayHelper.ToSecondsString(FinalElapsedTime, 3) : "0";
            _driverDataDetail.DialIn = _practiceViewModel.IsDragRaceStarted ? DisplayHelper.ToSecondsString(DialInTime, 3) : "0";
            _driverDataDetail.ETDI = !_practiceViewModel.IsDragRaceStarted ? "" : DisplayHelper.ToSecondsString(FinalElapsedTime + DialInTime, 3);
            _driverDataDetail.MPH = _practiceViewModel.IsDragRaceStarted ? SpeedHelper.DisplayMeasurementUnitsPerHour(FastestSpeedTrapKPH, MeasurementUnitType.Kilometers) : "";
            _driverDataDetail.Margin = "";
            // The final overall position is sent only once the parent shows drag race results.
            _driverDataDetail.WL = _practiceViewModel.IsDragRaceResultVisible ? $"{FinalPositionOverall}" : "";
            _driverDataDetail.laneNumber = ManualNumber.ToString();
            _driverDataDetail.isFalseStart = IsFalseStart ? "1" : "0";
            _driverDataDetail.sixtyFootTime = _practiceViewModel.IsDragRaceStarted ? DisplayHelper.ToSecondsString(SixtyFootTime, 3) : "0";
            _driverDataDetail.midElapsedTime = _practiceViewModel.IsDragRaceStarted ? DisplayHelper.ToSecondsString(MidElapsedTime, 3) : "0";
            _driverDataDetail.positionOverall = position.ToString();
            _driverDataDetail.adjustmentSeconds = "0";
            _driverDataDetail.teamName = _driver.TeamName ?? "";
            // Speed trap records are appended in arrival order, so the last one is the latest
            // reading.
            _driverDataDetail.latestSpeedTrapNumber = PracticeSpeedTrapViewModels.LastOrDefault()?.SpeedTrapNumber.ToString() ?? "";
            _driverDataDetail.latestSpeedTrapKph = PracticeSpeedTrapViewModels.LastOrDefault()?.SpeedTrapKPH != null ? SpeedHelper.DisplayMeasurementUnitsPerHour(PracticeSpeedTrapViewModels.LastOrDefault().SpeedTrapKPH, MeasurementUnitType.Kph) : "";
            _driverDataDetail.differencePositionAboveInClass = "0";
            _driverDataDetail.differenceLeaderInClass = "0";
            _driverDataDetail.differencePositionAboveOverall = "0";
            _driverDataDetail.differenceLeaderOverall = "0";
            _driverDataDetail.firstName = _driver.FirstName;
            _driverDataDetail.lastName = _driver.LastName;
            _driverDataDetail.hometown = ((_eventRegistration == null) ? _driverProfile?.Hometown : _eventRegistration.Hometown).ConvertStringToBroadcastingString();
            // The age is sent empty when the profile or its birthday gives no age.
            _driverDataDetail.age = DisplayHelper.GetAgeFromBirthday(_driverProfile?.Birthday) == null ? string.Empty : DisplayHelper.GetAgeFromBirthday(_driverProfile?.Birthday).ToString();
            _driverDataDetail.positionChangeSinceLastLap = string.Empty;
            _driverDataDetail.chaseTopGroup = string.Empty;
            _driverDataDetail.chaseBottomGroup = string.Empty;
            _driverDataDetail.isLastLapBestOverall = string.Empty;
            _driverDataDetail.isLastLapBestPersonal = string.Empty;
            _driverDataDetail.isFastestLapBestOverall = string.Empty;
            _driverDataDetail.isDNS = "0";
            _driverDataDetail.isDNF = "0";
            _driverDataDetail.isFastestTimeToSectorOverall = "0";
            _driverDataDetail.isFastestTimeToSectorPersonal = "0";
            _driverDataDetail.lapsLed = "0";
            _driverDataDetail.differenceHoleShotPositionToPositionOverall = string.Empty;
            // Segment fields 1 to 20 are never filled in practice mode and are always sent empty.
            _driverDataDetail.sg1Time = string.Empty;
            _driverDataDetail.sg1ElapsedTime = string.Empty;
            _driverDataDetail.sg1DateTime = string.Empty;
            _driverDataDetail.sg1IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg1IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg1FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg2Time = string.Empty;
            _driverDataDetail.sg2ElapsedTime = string.Empty;
            _driverDataDetail.sg2DateTime = string.Empty;
            _driverDataDetail.sg2IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg2IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg2FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg3Time = string.Empty;
            _driverDataDetail.sg3ElapsedTime = string.Empty;
            _driverDataDetail.sg3DateTime = string.Empty;
            _driverDataDetail.sg3IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg3IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg3FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg4Time = string.Empty;
            _driverDataDetail.sg4ElapsedTime = string.Empty;
            _driverDataDetail.sg4DateTime = string.Empty;
            _driverDataDetail.sg4IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg4IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg4FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg5Time = string.Empty;
            _driverDataDetail.sg5ElapsedTime = string.Empty;
            _driverDataDetail.sg5DateTime = string.Empty;
            _driverDataDetail.sg5IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg5IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg5FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg6Time = string.Empty;
            _driverDataDetail.sg6ElapsedTime = string.Empty;
            _driverDataDetail.sg6DateTime = string.Empty;
            _driverDataDetail.sg6IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg6IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg6FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg7Time = string.Empty;
            _driverDataDetail.sg7ElapsedTime = string.Empty;
            _driverDataDetail.sg7DateTime = string.Empty;
            _driverDataDetail.sg7IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg7IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg7FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg8Time = string.Empty;
            _driverDataDetail.sg8ElapsedTime = string.Empty;
            _driverDataDetail.sg8DateTime = string.Empty;
            _driverDataDetail.sg8IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg8IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg8FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg9Time = string.Empty;
            _driverDataDetail.sg9ElapsedTime = string.Empty;
            _driverDataDetail.sg9DateTime = string.Empty;
            _driverDataDetail.sg9IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg9IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg9FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg10Time = string.Empty;
            _driverDataDetail.sg10ElapsedTime = string.Empty;
            _driverDataDetail.sg10DateTime = string.Empty;
            _driverDataDetail.sg10IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg10IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg10FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg11Time = string.Empty;
            _driverDataDetail.sg11ElapsedTime = string.Empty;
            _driverDataDetail.sg11DateTime = string.Empty;
            _driverDataDetail.sg11IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg11IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg11FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg12Time = string.Empty;
            _driverDataDetail.sg12ElapsedTime = string.Empty;
            _driverDataDetail.sg12DateTime = string.Empty;
            _driverDataDetail.sg12IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg12IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg12FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg13Time = string.Empty;
            _driverDataDetail.sg13ElapsedTime = string.Empty;
            _driverDataDetail.sg13DateTime = string.Empty;
            _driverDataDetail.sg13IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg13IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg13FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg14Time = string.Empty;
            _driverDataDetail.sg14ElapsedTime = string.Empty;
            _driverDataDetail.sg14DateTime = string.Empty;
            _driverDataDetail.sg14IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg14IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg14FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg15Time = string.Empty;
            _driverDataDetail.sg15ElapsedTime = string.Empty;
            _driverDataDetail.sg15DateTime = string.Empty;
            _driverDataDetail.sg15IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg15IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg15FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg16Time = string.Empty;
            _driverDataDetail.sg16ElapsedTime = string.Empty;
            _driverDataDetail.sg16DateTime = string.Empty;
            _driverDataDetail.sg16IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg16IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg16FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg17Time = string.Empty;
            _driverDataDetail.sg17ElapsedTime = string.Empty;
            _driverDataDetail.sg17DateTime = string.Empty;
            _driverDataDetail.sg17IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg17IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg17FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg18Time = string.Empty;
            _driverDataDetail.sg18ElapsedTime = string.Empty;
            _driverDataDetail.sg18DateTime = string.Empty;
            _driverDataDetail.sg18IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg18IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg18FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg19Time = string.Empty;
            _driverDataDetail.sg19ElapsedTime = string.Empty;
            _driverDataDetail.sg19DateTime = string.Empty;
            _driverDataDetail.sg19IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg19IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg19FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.sg20Time = string.Empty;
            _driverDataDetail.sg20ElapsedTime = string.Empty;
            _driverDataDetail.sg20DateTime = string.Empty;
            _driverDataDetail.sg20IsFastestSegmentOverall = string.Empty;
            _driverDataDetail.sg20IsFastestSegmentPersonal = string.Empty;
            _driverDataDetail.sg20FastestSegmentTimePersonal = string.Empty;
            _driverDataDetail.currentSegment = string.Empty;
            _driverDataDetail.isCurrentLapJoker = string.Empty;
            return _driverDataDetail;
        }

        /// <summary>
        /// Prefers the driver's name, then the transponder display, then the video frequency, and
        /// otherwise returns an empty string. LID 0 is treated as no registered driver; the
        /// placeholder from CreateEmptyDriver is never given a LID.
        /// </summary>
        public string GetDriverBroadcastName()
        {
            if (_driver.LID != 0)
            {
                return $"{_driver.FirstName} {_driver.LastName}";
            }

            if (!string.IsNullOrWhiteSpace(TransponderDisplay))
            {
                return TransponderDisplay;
            }

            if (VideoFrequency.HasValue)
            {
                return VideoFrequency.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Saves the new driver and class keys at once with UpdatePracticeSession instead of
        /// Update, so only the row's current contents are stored, not the in-memory statistics. A
        /// null driver is allowed; LoadPracticeSessionInformation then puts a placeholder in its
        /// place.
        /// </summary>
        public void UpdateFromEditSession(Driver driver, RaceClass raceClass)
        {
            _practiceSession.DriverLID = driver?.LID;
            _practiceSession.RaceClassLID = raceClass?.LID;
            ScoringEngineGlobal.DataManager.UpdatePracticeSession(_practiceSession);

            _driver = driver;
            _raceClass = raceClass;
            // Cleared first so that, without an event, driver or class, no registration from the
            // previous driver remains.
            _eventRegistration = null;

            if (ScoringEngineGlobal.SelectedEvent != null && _driver != null && _raceClass != null)
            {
                _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID);
            }

            LoadPracticeSessionInformation();
        }

        /// <summary>
        /// Changes the number used for display and broadcast lane number, then saves the session
        /// through Update.
        /// </summary>
        public void UpdateCarNumber(long carNumber)
        {
            ManualNumber = carNumber;
            _carNumber = carNumber;

            NotifyPropertyChanged("Number");

            Update();
        }

        /// <summary>
        /// Reloads a registered driver from the database so that profile edits made elsewhere show
        /// up; a placeholder driver (LID 0) is kept as it is.
        /// </summary>
        public void Refresh()
        {
            NotifyPropertyChanged("Number");
            
            if (_driver != null && _driver.LID != 0)
            {
                _driver = ScoringEngineGlobal.DataManager.GetDriver(_driver.LID);
                NotifyPropertyChanged("DriverName");
            }

            NotifyPropertyChanged("LastTemperatureCelcius");
            NotifyPropertyChanged("MeasurementUnitType");
        }

        /// <summary>
        /// Called when the parent changes its display box choices, which these properties only pass
        /// through.
        /// </summary>
        public void RefreshDisplayBoxTypes()
        {
            NotifyPropertyChanged("DisplayBox1Type");
            NotifyPropertyChanged("DisplayBox2Type");
            NotifyPropertyChanged("DisplayBox3Type");
        }

        /// <summary>
        /// Null arguments keep the current values. Driver and class keys are changed on the row in
        /// memory only and are saved by the next Update.
        /// </summary>
        public void RefreshPracticeSessionInformation(EventRegistration eventRegistration, Driver driver, RaceClass raceClass)
        {
            if (eventRegistration != null)
            {
                _eventRegistration = eventRegistration;
            }

            if (driver != null)
            {
                _practiceSession.DriverLID = driver.LID;
                _driver = driver;
            }

            if (raceClass != null)
            {
                _practiceSession.RaceClassLID = raceClass.LID;
                _raceClass = raceClass;
            }

            // When both driver and class are set, the load fetches the registration again itself,
            // so the eventRegistration passed in can be replaced.
            LoadPracticeSessionInformation();
        }

        /// <summary>
        /// Writes every lap, sector, pit stop, speed trap, joker lane and timeline record as a
        /// child of this session in the caller's transaction, then marks the session complete and
        /// saves it. Exceptions from the record-writing loops are not caught here and reach the
        /// caller; later steps log their failures and continue.
        /// </summary>
        public void PracticeSessionFinish(ScoringEngineDbContext transactionDbContext)
        {
            // Each record is stored as it stands, including ones marked invalid, so the stored
            // session keeps the same history as the live one.
            foreach (PracticeLapViewModel practiceLapViewModel in PracticeLapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeLap(_practiceSession.LID, practiceLapViewModel.IsEdited, practiceLapViewModel.LapType, practiceLapViewModel.IsForced, practiceLapViewModel.IsValid, practiceLapViewModel.IsBreakout, practiceLapViewModel.IsJokerLaneLap, practiceLapViewModel.IsPitLaneLap, practiceLapViewModel.MicrosecondsUTC, practiceLapViewModel.SignalStrength, practiceLapViewModel.LapNumber, practiceLapViewModel.LapTimeSeconds, practiceLapViewModel.ElapsedTimeSeconds, practiceLapViewModel.PaceLaps, practiceLapViewModel.PaceTotalTimeSeconds, practiceLapViewModel.RaceLineKPH, transactionDbContext);
            }

            foreach (PracticeSectorViewModel practiceSectorViewModel in PracticeSectorViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSector(_practiceSession.LID, practiceSectorViewModel.IsEdited, practiceSectorViewModel.IsValid, practiceSectorViewModel.MicrosecondsUTC, practiceSectorViewModel.SectorNumber, practiceSectorViewModel.SectorTimeSeconds, practiceSectorViewModel.LapNumberStart, practiceSectorViewModel.LapNumberFinish, transactionDbContext);
            }

            foreach (PracticePitStopViewModel practicePitStopViewModel in PracticePitStopViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticePitStop(_practiceSession.LID, practicePitStopViewModel.IsEdited, practicePitStopViewModel.IsValid, practicePitStopViewModel.MicrosecondsUTC, practicePitStopViewModel.PitStopNumber, practicePitStopViewModel.PitStopTimeSeconds, practicePitStopViewModel.LapNumberStart, practicePitStopViewModel.LapNumberFinish, transactionDbContext);
            }

            foreach (PracticeSpeedTrapViewModel practiceSpeedTrapViewModel in PracticeSpeedTrapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSpeedTrap(_practiceSession.LID, practiceSpeedTrapViewModel.IsEdited, practiceSpeedTrapViewModel.IsValid, practiceSpeedTrapViewModel.MicrosecondsUTC, practiceSpeedTrapViewModel.SpeedTrapNumber, practiceSpeedTrapViewModel.SpeedTrapKPH, practiceSpeedTrapViewModel.LapNumberStart, practiceSpeedTrapViewModel.LapNumberFinish, transactionDbContext);
            }

            foreach (PracticeJokerLaneViewModel practiceJokerLaneViewModel in PracticeJokerLaneViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeJokerLane(_practiceSession.LID, practiceJokerLaneViewModel.IsEdited, practiceJokerLaneViewModel.IsValid, practiceJokerLaneViewModel.MicrosecondsUTC, practiceJokerLaneViewModel.JokerLaneNumber, practiceJokerLaneViewModel.LapNumber, transactionDbContext);
            }

            foreach (PracticeSessionTimelineRecordViewModel timelineRecordViewModel in PracticeSessionTimelineRecordViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSessionTimelineRecord(_practiceSession.LID, timelineRecordViewModel.FlagType, timelineRecordViewModel.LightType, timelineRecordViewModel.LaneNumber, timelineRecordViewModel.MicrosecondsUTC, transactionDbContext);
            }

            try
            {
                // The end time is stamped at finishing time, not at the last passing.
                EndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
                IsComplete = true;

                // Saved in the same transaction as the child records. A failure is logged with the
                // session, driver and transponder for diagnosis but does not stop the rest of the
                // finish.
                Update(transactionDbContext);
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("ClosePracticeSession", "PracticeSessionLID = " + _practiceSession.LID.ToString() + Environment.NewLine + "DriverLID = " + DriverLID.ToString() + Environment.NewLine + "Transponder Number = " + TransponderNumber.ToString() + Environment.NewLine + Environment.NewLine + ex.ToString());
            }

            //Automatic SMS
            if (ScoringEngineGlobal.IsAutomaticSMSOnPracticeSessionFinish && StartType == StartType.Individual)
            {
                Task.Run(() =>
                {
                    SMSHelper.SendPracticeSessionInMemory(this);
                });
            }

            // Print and archive build their report data here and do the printing and exporting on
            // background tasks, so only failures that happen while building the data are caught by
            // this block.
            try
            {
                //Print
                if (ScoringEngineGlobal.IsPracticeSessionAutoPrinting)
                {
                    Print();
                }

                //Archive
                if (ScoringEngineGlobal.IsPracticeDriverSessionArchived)
                {
                    Archive();
                }
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("ClosePracticeSession", ex.ToString());
            }

            //Reset Video Frequency Calibration
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                if (VideoFrequency.HasValue)
                {
                    Task.Run(() =>
                    {
                        ScoringEngineGlobal.DecoderManager.ResetVideoFrequencyCalibration(VideoFrequency.Value);
                    });
                }
            }

            // Set last so that IsClosingComplete becomes true only after all earlier steps have
            // returned.
            _isClosingComplete = true;
        }

        public void RefreshLeftDetailMargin()
        {
            NotifyPropertyChanged("LeftDetailMargin");
        }

        /// <summary>
        /// Called when the selected event changes. It re-resolves the registration for the new
        /// event, reloads the information, and marks the session for closing if the parent's filter
        /// no longer admits the driver.
        /// </summary>
        public void RefreshForEventChange()
        {
            _eventRegistration = null;

            if (ScoringEngineGlobal.SelectedEvent != null && _driver != null && _raceClass != null)
            {
                _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID);
            }

            LoadPracticeSessionInformation();

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // Only the selected event's filters apply. Without a selected event, nothing is
                // marked. A missing registration counts as not registered, so unregistered
                // placeholder drivers are closed as well.
                if (_practiceViewModel.PracticeEventFilterType == PracticeEventFilterType.OnlyRegistered)
                {
                    if (_eventRegistration?.IsRegistered != true)
                    {
                        IsMarkedForClosing = true;
                    }
                }

                // With the registered-and-paid filter, a registration that is registered but
                // unpaid also marks the session for closing.
                if (_practiceViewModel.PracticeEventFilterType == PracticeEventFilterType.OnlyRegisteredPaid)
                {
                    if (_eventRegistration?.IsRegistered != true || _eventRegistration?.IsPaid != true)
                    {
                        IsMarkedForClosing = true;
                    }
                }
            }
        }

        /// <summary>
        /// GPS records are ignored while the session is closing. Only the first item of the tuple
        /// returned by ProcessGPSRecord is used: whether this record caused a speed
        /// disqualification.
        /// </summary>
        public void AddGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel)
        {
            if (gpsRecordViewModel == null) return;

            if (_isMarkedForClosing) return;
            if (_isClosingComplete) return;

            bool isGPSSpeedDisqualify = TimingEngineManager.ProcessGPSRecord(this, gpsRecordViewModel, _practiceViewModel.IsGPSSpeedDisqualifyEnabled, _practiceViewModel.GPSSpeedDisqualifyKPH).Item1;

            if (isGPSSpeedDisqualify)
            {
                // The notification lets bindings show the disqualification that was recorded while
                // the GPS record was processed.
                NotifyPropertyChanged("IsDisqualified");

                // The disqualify sound plays only when the practice sound setting is on and the
                // GPS add-on is available.
                if (ScoringEngineGlobal.PracticeSoundsGPSSpeedDisqualify)
                {
                    if (ScoringEngineGlobal.IsGPSAddOnAvailable)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsGPSSpeedDisqualify);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one decoder passing for this car. TimingEngineManager turns it into new records;
        /// they are added, statistics are updated, and then sounds, speech and colors follow. Any
        /// exception is shown through ShowErrorMessage, and processing stops partway, keeping
        /// whatever was already added.
        /// </summary>
        public void AddPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
        {
            try
            {
                if (_isMarkedForClosing) return;
                if (_isClosingComplete) return;

                //Idle Timeout
                if (IsDriverIdleClose)
                {
                    // Every passing, even one that yields no lap, restarts the full idle period.
                    _secondsRemainingTimeOut = DateTime.Now.AddSeconds((int)_practiceViewModel.DriverIdleCloseSeconds);
                    _secondsRemaining = new TimeSpan(0, 0, (int)_practiceViewModel.DriverIdleCloseSeconds);
                }

                //Transponder Stuff
                if (passingRecordViewModel.SignalStrength != null)
                {
                    SignalStrength = passingRecordViewModel.SignalStrength;
                }

                if (passingRecordViewModel.NumberOfHits != null)
                {
                    NumberOfHits = passingRecordViewModel.NumberOfHits;
                }

                // Captured before processing so that a pit lane entry caused by this passing can
                // be detected further down.
                bool wasInPitLane = PitLaneOrderNumberActive.HasValue;

                // Uses the parent's current rules rather than the values stored with the session.
                // It returns up to five new records, any of which may be null; the timeline is
                // passed as a copied list.
                var (newPracticeLapViewModel, newPracticeSectorViewModel, newPracticePitStopViewModel, newPracticeSpeedTrapViewModel, newPracticeJokerLaneViewModel) = TimingEngineManager.ProcessPassingRecord(this, passingRecordViewModel, ScoringEngineGlobal.SelectedTrack.LengthMeters, _practiceViewModel.StartType, _practiceViewModel.LapMode, _practiceViewModel.MinimumLapTimeSeconds, _practiceViewModel.MaximumLapTimeSeconds, _practiceViewModel.IsSpeedTrapMaximumEnabled, _practiceViewModel.SpeedTrapMaximumSpeedKPH, _practiceViewModel.PaceTimeMinutes, _practiceViewModel.IsLapLimit, _practiceViewModel.LapLimitCount, PracticeSessionTimelineRecordViewModels.ToList());

                //Lap
                if (newPracticeLapViewModel != null)
                {
                    //Joker Lane and Pit Lane is automatically off when there is a breakout lap
                    if (newPracticeLapViewModel.IsBreakout)
                    {
                        IsJokerLaneLap = false;
                        IsPitLaneLap = false;
                    }

                    // Copies the engine's lap into a live lap linked to this session, so that
                    // PracticeLapLiveViewModels can cast every entry.
                    PracticeLapLiveViewModel practiceLapLiveViewModel = new PracticeLapLiveViewModel(this)
                    {
                        IsEdited = newPracticeLapViewModel.IsEdited,
                        LapType = newPracticeLapViewModel.LapType,
                        IsForced = newPracticeLapViewModel.IsForced,
                        IsValid = newPracticeLapViewModel.IsValid,
                        IsBreakout = newPracticeLapViewModel.IsBreakout,
                        IsJokerLaneLap = newPracticeLapViewModel.IsJokerLaneLap,
                        IsPitLaneLap = newPracticeLapViewModel.IsPitLaneLap,
                        MicrosecondsUTC = newPracticeLapViewModel.MicrosecondsUTC,
                        SignalStrength = newPracticeLapViewModel.SignalStrength,
                        LapNumber = newPracticeLapViewModel.LapNumber,
                        LapTimeSeconds = newPracticeLapViewModel.LapTimeSeconds,
                        ElapsedTimeSeconds = newPracticeLapViewModel.ElapsedTimeSeconds,
                        PaceLaps = newPracticeLapViewModel.PaceLaps,
                        PaceTotalTimeSeconds = newPracticeLapViewModel.PaceTotalTimeSeconds,
                        RaceLineKPH = newPracticeLapViewModel.RaceLineKPH
                    };

                    PracticeLapViewModels.Add(practiceLapLiveViewModel);
                    // Needed because that property builds a new collection on each read and would
                    // not otherwise refresh.
                    NotifyPropertyChanged("PracticeLapLiveViewModels");
                }

                //Sector
                if (newPracticeSectorViewModel != null)
                {
                    // An earlier sector for the same number and lap range is marked invalid before
                    // the new one is added, so only the latest counts; for example, a second
                    // passing for sector 2 on lap 5 to 5 supersedes the first. The list is copied
                    // with ToList so the loop does not run over the collection while entries in it
                    // are being changed.
                    foreach (PracticeSectorViewModel match in PracticeSectorViewModels.Where(x => x.SectorNumber == newPracticeSectorViewModel.SectorNumber && x.LapNumberStart == newPracticeSectorViewModel.LapNumberStart && x.LapNumberFinish == newPracticeSectorViewModel.LapNumberFinish).ToList())
                    {
                        match.IsValid = false;
                    }

                    PracticeSectorViewModels.Add(newPracticeSectorViewModel);
                }

                //Pit Stop
                if (newPracticePitStopViewModel != null)
                {
                    // Pit stops, speed traps and joker lanes follow the same rule: a new record
                    // invalidates earlier ones with the same number and lap range (for joker
                    // lanes, the same lap) before it is added.
                    foreach (PracticePitStopViewModel match in PracticePitStopViewModels.Where(x => x.PitStopNumber == newPracticePitStopViewModel.PitStopNumber && x.LapNumberStart == newPracticePitStopViewModel.LapNumberStart && x.LapNumberFinish == newPracticePitStopViewModel.LapNumberFinish).ToList())
                    {
                        match.IsValid = false;
                    }

                    PracticePitStopViewModels.Add(newPracticePitStopViewModel);
                }

                //Speed Trap
                if (newPracticeSpeedTrapViewModel != null)
                {
                    foreach (PracticeSpeedTrapViewModel match in PracticeSpeedTrapViewModels.Where(x => x.SpeedTrapNumber == newPracticeSpeedTrapViewModel.SpeedTrapNumber && x.LapNumberStart == newPracticeSpeedTrapViewModel.LapNumberStart && x.LapNumberFinish == newPracticeSpeedTrapViewModel.LapNumberFinish).ToList())
                    {
                        match.IsValid = false;
                    }

                    PracticeSpeedTrapViewModels.Add(newPracticeSpeedTrapViewModel);

                    // Speed trap speech runs only when time sounds are allowed, the reading is
                    // valid and speed trap announcing is enabled; it is queued behind other
                    // speech.
                    if (IsAllowedToPlayTimeSounds())
                    {
                        if (newPracticeSpeedTrapViewModel.IsValid)
                        {
                            if (ScoringEngineGlobal.IsPracticeAnnounceSpeedTrap)
                            {
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TextToSpeechHelper.GenerateSpeedTrapSpeechText(newPracticeSpeedTrapViewModel.SpeedTrapKPH));
                            }
                        }
                    }
                }

                //Joker Lane
                if (newPracticeJokerLaneViewModel != null)
                {
                    foreach (PracticeJokerLaneViewModel match in PracticeJokerLaneViewModels.Where(x => x.JokerLaneNumber == newPracticeJokerLaneViewModel.JokerLaneNumber && x.LapNumber == newPracticeJokerLaneViewModel.LapNumber).ToList())
                    {
                        match.IsValid = false;
                    }

                    PracticeJokerLaneViewModels.Add(newPracticeJokerLaneViewModel);
                }

                // Notified on every passing, because a passing can start or end speed trap timing.
                NotifyPropertyChanged("SpeedTrapBackgroundColor");


                //Update stats
                TimingEngineManager.UpdatePracticeSessionStatistics(this);
     
                //Xaml bindings disappeared for PitLaneTime and PitLaneBackground, recalling them here makes it work
                NotifyPropertyChanged("PitLaneTime");
                // Both pit lane properties are notified again after statistics are updated so the
                // bindings show current values.
                NotifyPropertyChanged("PitLaneBackgroundColor");

                // Lap sounds, colors and completion are handled only for passings on the lap
                // counter; sector, pit and other loops skip this block.
                if (passingRecordViewModel.IsLapCounter)
                {
                    // For a valid lap, the lap-crossed sound and the spoken lap time run only when
                    // time sounds are allowed. The card then flashes the lap-crossed color for one
                    // second, which Tick ends.
                    if (newPracticeLapViewModel?.IsValid ?? false)
                    {
                        if (IsAllowedToPlayTimeSounds())
                        {
 
                            if (ScoringEngineGlobal.PracticeSoundsLapCrossed)
                            {
                                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsLapCrossed);
                            }
                            if (ScoringEngineGlobal.IsPracticePracticeTimesAnnounced)
                            {
                                // The spoken text is the per-lap driver identifier followed by the
                                // lap time, with a space between them; the identifier is empty
                                // when per-lap driver announcing is off.
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(GetPracticeDriverAnnouncedEachLapTypeTextToSpeech(passingRecordViewModel) + " " + TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((float)newPracticeLapViewModel.LapTimeSeconds), ScoringEngineGlobal.IsPracticeOnlyTenthOfSecondAnnounced));
                            }
                        }
                        
                        BackgroundColor = _practiceViewModel.ColorLapCrossed;
                        _lapTimeoutSecondsRemainingTimeOut = DateTime.Now.AddSeconds(1);
                        _lapTimeoutSecondsRemaining = new TimeSpan(0, 0, 1);

                        NotifyPropertyChanged("LastValidLapTimeSeconds");
                    }

                    // A null lap makes this comparison false, so a lap-counter passing without a
                    // lap changes neither sound nor color.
                    if (newPracticeLapViewModel?.IsValid == false)
                    {
                        if (IsAllowedToPlayTimeSounds())
                        {
                            if (ScoringEngineGlobal.PracticeSoundsInvalidLap)
                            {
                                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsInvalidLap);
                            }
                        }

                        BackgroundColor = _practiceViewModel.ColorInvalidLap;
                        _lapTimeoutSecondsRemainingTimeOut = DateTime.Now.AddSeconds(1);
                        _lapTimeoutSecondsRemaining = new TimeSpan(0, 0, 1);
                    }

                    // A breakout lap changes the overall result text, so it is notified here.
                    if (newPracticeLapViewModel?.IsBreakout ?? false)
                    {
                        NotifyPropertyChanged("Overall");
                    }

                    // Every lap, breakout or not, restarts the progress bar from zero.
                    if (newPracticeLapViewModel != null)
                    {
                        _progressBarTime = TimeSpan.Zero;
                    }

                    //Make sure this after the lap is processed so that the passing record after that does not record anything
                    if (TimingEngineManager.IsComplete(this, _practiceViewModel.IsLapLimit, _practiceViewModel.LapLimitCount))
                    {
                        // Only ever moves IsComplete from false to true; nothing here sets it
                        // back.
                        if (!IsComplete)
                        {
                            IsComplete = true;
                        }
                    }
                }

                // Joker lane triggers refresh the highlight and can produce a spoken word and a
                // sound, each behind its own setting.
                if (passingRecordViewModel.IsJokerLaneTrigger)
                {
                    NotifyPropertyChanged("JokerLaneBackgroundColor");

                    if (ScoringEngineGlobal.IsPracticeAnnounceJokerLane)
                    {
                        // Each announcement type speaks its own fixed word; any other value speaks
                        // nothing.
                        switch (ScoringEngineGlobal.PracticeJokerLaneAnnouncementType)
                        {
                            case JokerLaneAnnouncementType.Joker:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Joker");
                                break;
                            case JokerLaneAnnouncementType.Bonus:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Bonus");
                                break;
                            case JokerLaneAnnouncementType.Ninja:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Ninja");
                                break;
                            case JokerLaneAnnouncementType.Shortcut:
                                ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("Shortcut");
                                break;
                        }
                    }

                    if (ScoringEngineGlobal.PracticeSoundsJokerLaneCrossed)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsJokerLaneCrossed);
                    }
                }

                // Runs only when this passing changed the pit lane order number. The stopwatch
                // restarts only on entry, that is, when the car was outside before and is inside
                // now; on exit, Tick simply stops updating it.
                if (passingRecordViewModel.PitLaneOrderNumberBefore != passingRecordViewModel.PitLaneOrderNumberAfter)
                {
                    if (!wasInPitLane && PitLaneOrderNumberActive.HasValue)
                    {
                        _pitLaneInDateTime = DateTime.Now;
                        _pitLaneTimeElapsed = TimeSpan.Zero;
                    }

                    NotifyPropertyChanged("PitLaneTime");
                }

                // The finish announcement fires once per session; the flag blocks repeats on later
                // passings of a completed session.
                if (ScoringEngineGlobal.IsPracticeDriverAnnouncedOnFinish && IsComplete && !_isFinishedAnnouncementTriggered)
                {
                    // Type 1 speaks the driver's phonetic name; any other type speaks the vehicle
                    // type and car number.
                    if (ScoringEngineGlobal.PracticeDriverAnnouncedOnFinishTypeID == 1)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($" {_driver.PhoneticName} done");
                    }
                    else
                    {
                        // This branch reads SelectedEvent and the driver's class car information;
                        // either may be null.
                        var number = ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers == true
                            ? _eventRegistration != null ? _eventRegistration.PermanentNumber : _driverRaceClassCarInformation?.PermanentNumber
                            : _carNumber.ToString();
                    
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(
                            $" {DisplayHelper.VehicleTypeDisplay(false, false)} {number} done ");
                    }

                    _isFinishedAnnouncementTriggered = true;
                }

                // A sector change moves the highlight, so all twenty active flags and colors are
                // notified.
                if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter)
                {
                    NotifySplitIsActiveAndBackgroundColorIndicators();
                }

                if (newPracticeSectorViewModel != null)
                {
                    // The property name is built from the sector number; for example, sector 3
                    // notifies "S3LastLap". A sector number above 20 names a property that does
                    // not exist here.
                    NotifyPropertyChanged("S" + newPracticeSectorViewModel.SectorNumber + "LastLap");
                    NotifyPropertyChanged("SectorOrderNumber");
                }

                // In drag race mode, every passing can change the ranking, so the parent
                // recalculates positions and result visibility.
                if (_practiceViewModel.PracticeDisplayMode == PracticeDisplayMode.DragRace)
                {
                    _practiceViewModel.UpdateDragRacePositionsAndTimeDifferences();
                    _practiceViewModel.UpdateDragRaceResultVisibility();
                }
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("AddDecoderPassingRecord", ex.ToString());
            }
        }

        /// <summary>
        /// Works on an array copy of the sectors. It keeps valid entries for this sector, takes the
        /// highest LapNumberFinish, and on a tie the earliest MicrosecondsUTC. For example, valid
        /// entries finishing laps 3 and 4 yield the lap 4 time. It returns an empty string when
        /// nothing matches.
        /// </summary>
        public string GetSectorLastLap(long sectorNumber)
        {
            PracticeSectorViewModel sectorViewModel = PracticeSectorViewModels.ToArray().Where(x => x.IsValid && x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();
            if (sectorViewModel != null)
            {
                return DisplayHelper.ToSecondsString(sectorViewModel.SectorTimeSeconds, 3, false, false);
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same ordering as GetSectorLastLap but considers every entry, valid or not. It
        /// returns the time from session start to that passing in seconds with three decimals,
        /// converted from the difference in microseconds.
        /// </summary>
        public string GetSectorElapsedTime(long sectorNumber)
        {
            PracticeSectorViewModel sectorViewModel = PracticeSectorViewModels.ToArray().Where(x => x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();
            if (sectorViewModel == null)
                return string.Empty;

            return DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(sectorViewModel.MicrosecondsUTC - StartMicrosecondsUTC), 3, false, false);
        }

        /// <summary>
        /// Uses the same selection as GetSectorElapsedTime and returns the passing's local time as
        /// text, with slashes replaced by dashes; the rest of the format follows the current
        /// culture.
        /// </summary>
        public string GetSectorDateTime(long sectorNumber)
        {
            PracticeSectorViewModel practiceSectorViewModel = PracticeSectorViewModels.ToArray().Where(x => x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();
            if (practiceSectorViewModel == null)
            {
                return string.Empty;
            }

            return TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSectorViewModel.MicrosecondsUTC).ToString().Replace('/', '-');
        }


        /// <summary>
        /// Returns the record itself, chosen with the same ordering as the sector helpers above, so
        /// callers can read fields the string helpers do not expose.
        /// </summary>
        public PracticeSectorViewModel GetLatestRaceSectorViewModel(long sectorNumber)
        {
            return PracticeSectorViewModels.ToArray().Where(x => x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();
        }

        #endregion


        #region Commands

        /// <summary>
        /// Each command is created on first read with its handler attached once, and the same
        /// instance is returned afterwards.
        /// </summary>
        public ICommand EditSessionCommand
        {
            get
            {
                if (_editSessionCommand == null)
                {
                    _editSessionCommand = new CommandStub();
                    _editSessionCommand.OnExecuting += editSessionCommand_OnExecuting;
                }

                return _editSessionCommand;
            }
        }

        private void editSessionCommand_OnExecuting(object parameter)
        {
            // Opening the edit flyout is left to the parent; its edits come back through
            // UpdateFromEditSession.
            _practiceViewModel.ShowEditSessionFlyout(this);
        }

        public ICommand PrintPracticeSessionCommand
        {
            get
            {
                if (_printPracticeSessionCommand == null)
                {
                    _printPracticeSessionCommand = new CommandStub();
                    _printPracticeSessionCommand.OnExecuting += printPracticeSessionCommand_OnExecuting;
                }

                return _printPracticeSessionCommand;
            }
        }

        private void printPracticeSessionCommand_OnExecuting(object parameter)
        {
            // Saves pending decoder records first, so the data is stored before the report is
            // built from this session's in-memory state.
            DecoderHelper.SaveRecordsToDatabase();
            Print();
        }

        public ICommand ClosePracticeSessionCommand
        {
            get
            {
                if (_closePracticeSessionCommand == null)
                {
                    _closePracticeSessionCommand = new CommandStub();
                    _closePracticeSessionCommand.OnExecuting += closePracticeSessionCommand_OnExecuting;
                }

                return _closePracticeSessionCommand;
            }
        }

        private void closePracticeSessionCommand_OnExecuting(object parameter)
        {
            // Only marks the session for closing and asks the parent to refresh the broadcast;
            // this handler does not call PracticeSessionFinish.
            IsMarkedForClosing = true;
            _practiceViewModel.TriggerBroadcastRefresh();
        }

        public ICommand CopyTransponderToClipboardCommand
        {
            get
            {
                if (_copyTransponderToClipboardCommand == null)
                {
                    _copyTransponderToClipboardCommand = new CommandStub();
                    _copyTransponderToClipboardCommand.OnExecuting += copyTransponderToClipboardCommand_OnExecuting;
                }

                return _copyTransponderToClipboardCommand;
            }
        }

        private void copyTransponderToClipboardCommand_OnExecuting(object parameter)
        {
            // Does nothing when the session has no transponder number.
            if (!TransponderNumber.HasValue) return;
            ClipboardHelper.CopyToClipboard(TransponderNumber.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resets the per-session timers and display state; it is called once from the constructor,
        /// before the information load.
        /// </summary>
        private void Initialize()
        {
            _country = null;

            //Idle Timeout
            IsDriverIdleClose = _practiceViewModel.IsDriverIdleClose;
            // With idle closing on, the countdown starts at the full configured period; for
            // example, 300 seconds starts at 05:00. With it off, both values are zero and Tick
            // never reads them.
            if (IsDriverIdleClose)
            {
                _secondsRemainingTimeOut = DateTime.Now.AddSeconds((int)_practiceViewModel.DriverIdleCloseSeconds);
                _secondsRemaining = new TimeSpan(0, 0, (int)_practiceViewModel.DriverIdleCloseSeconds);
            }
            else
            {
                _secondsRemainingTimeOut = DateTime.Now;
                _secondsRemaining = TimeSpan.Zero;
            }


            //Lap Timeout
            _lapTimeoutSecondsRemainingTimeOut = DateTime.Now.AddSeconds(1);
            // The first lap flash window ends one second after creation, so the initial
            // lap-crossed background fades on a tick soon after.
            _lapTimeoutSecondsRemaining = new TimeSpan(0, 0, 1);

            //Tick
            _lastTick = DateTime.Now;

            //Announcement
            _isFinishedAnnouncementTriggered = false;

            //Progress Bar
            _progressBarValue = 0;
            // A maximum of 0 means no average lap; ProgressBarWidth and CameraPercentOfAverage
            // check for it before dividing.
            _progressBarMaximum = 0;
            NotifyPropertyChanged("ProgressBarWidth");
            ProgressBarColor = "Gray";

            //Pit Lane
            _pitLaneInDateTime = DateTime.Now;
            // The pit lane stopwatch starts at zero; it only runs once an entry is detected.
            _pitLaneTimeElapsed = TimeSpan.Zero;
            
            //Broadcast
            _driverDataDetail = new DriverDataDetail();
        }

        /// <summary>
        /// Reloads every lookup that depends on the driver, class, event, transponder or video
        /// frequency, and notifies the properties built from them. It is called whenever any of
        /// those inputs changes.
        /// </summary>
        private void LoadPracticeSessionInformation()
        {
            if (_driver != null && _raceClass != null)
            {
                _driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(_driver.LID, _raceClass.LID);
                // Without a selected event, the lookup is made with event LID 0.
                _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID, _raceClass.LID);

                NotifyPropertyChanged("Number");
                NotifyPropertyChanged("PrimaryColor");
                NotifyPropertyChanged("SecondaryColor");

                // Manufacturers are reloaded only when car information exists, with registration
                // IDs preferred over car information IDs; otherwise the earlier values remain.
                if (_driverRaceClassCarInformation != null)
                {
                    GlobalManufacturer = ScoringEngineGlobal.DataManager.GetGlobalManufacturer(_eventRegistration != null ? _eventRegistration.GlobalManufacturerID : _driverRaceClassCarInformation.GlobalManufacturerID);
                    GlobalChassisManufacturer = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturer(_eventRegistration != null ? _eventRegistration.GlobalChassisManufacturerID : _driverRaceClassCarInformation.GlobalChassisManufacturerID);
                }
            }

            if (_driver != null)
            {
                _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(_driver.LID);
            }

            if (_driver != null)
            {
                _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(_driver.LID);
                // A driver without a profile is looked up with state ID 0.
                _state = ScoringEngineGlobal.DataManager.GetState(_driverProfile?.StateID ?? 0);
            }

            if (_driver != null)
            {
                _driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(_driver.LID);
            }

            // Runs after the driver lookups, so a missing driver is replaced by a placeholder and
            // later members can dereference _driver without a null check.
            if (_driver == null)
            {
                _driver = CreateEmptyDriver(TransponderType, TransponderNumber);
            }

            NotifyPropertyChanged("DriverPicture");
            NotifyPropertyChanged("DriverName");
            NotifyPropertyChanged("RaceClassName");
            NotifyPropertyChanged("RaceClassColor");

            // Without a transponder, the rental lookup uses the MyLaps type and number 0.
            _transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(TransponderType ?? TorteRex.TimingEngine.Enums.TransponderType.MyLaps, TransponderNumber ?? 0);
            NotifyPropertyChanged("TransponderRentalColor");
            NotifyPropertyChanged("TransponderRentalNumber");
            NotifyPropertyChanged("TransponderDisplay");

            // The event frequency entry is only looked up when both an event and a video frequency
            // exist; otherwise it is cleared so a stale entry from another event is not shown.
            if (ScoringEngineGlobal.SelectedEvent != null && VideoFrequency != null)
            {
                _eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, VideoFrequency.Value);
            }
            else
            {
                _eventFPVFrequency = null;
            }
            NotifyPropertyChanged("FrequencyName");
            NotifyPropertyChanged("FrequencyColor");
        }

        /// <summary>
        /// Builds the check-in speech text. The frequency name starts as the raw frequency (empty
        /// when there is none) and becomes band plus channel, such as band R and channel 7 giving
        /// "R7", when a catalogue entry matches. If the event has its own entry for this frequency,
        /// the catalogue match is narrowed to that band and channel, and it falls back to the raw
        /// value when no catalogue entry has all three.
        /// </summary>
        private string GetPracticeDriverCheckInTypeTextToSpeech()
        {
            if (!ScoringEngineGlobal.IsPracticeDriverCheckInAnnounced)
            {
                return string.Empty;
            }

            string frequencyName = VideoFrequency.ToString();
            List<FPVFrequency> fpvFrequencyByFrequencyList = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency().Where(x => x.Frequency == VideoFrequency).ToList();

            var fpvFrequency = fpvFrequencyByFrequencyList.FirstOrDefault();

            if (ScoringEngineGlobal.SelectedEvent != null && fpvFrequencyByFrequencyList.Count > 0)
            {
                var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
                var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == VideoFrequency).FirstOrDefault();

                if (eventFPVFrequency != null)
                {
                    fpvFrequency = fpvFrequencyByFrequencyList.Where(x => x.Band == eventFPVFrequency.Band && x.Channel == eventFPVFrequency.Channel && x.Frequency == eventFPVFrequency.Frequency).FirstOrDefault();
                }
            }

            if (fpvFrequency != null)
            {
                frequencyName = $"{fpvFrequency.Band}{fpvFrequency.Channel}";
            }


            // Transponder-based types speak the frequency name when there is no transponder
            // number. The name-or-transponder type uses that fallback only for a driver with LID
            // 0. Car number speaks the vehicle type followed by Number, and nothing when Number is
            // null.
            switch (ScoringEngineGlobal.PracticeDriverCheckInType)
            {
                case PracticeDriverCheckInType.None:
                    return string.Empty;
                case PracticeDriverCheckInType.DriverName:
                    return _driver.PhoneticName;
                case PracticeDriverCheckInType.DriverNameOrTransponder:
                    if (_driver.LID == 0)
                    {
                        if (!TransponderNumber.HasValue)
                        {
                            return frequencyName;
                        }

                        return TransponderNumber.ToString();
                    }

                    return _driver.PhoneticName;
                case PracticeDriverCheckInType.Transponder:
                    if (!TransponderNumber.HasValue)
                    {
                        return frequencyName;
                    }

                    return TransponderNumber.ToString();
                case PracticeDriverCheckInType.CarNumber:
                    if (Number != null)
                    {
                        return DisplayHelper.VehicleTypeDisplay(false, false) + " " + Number.ToString();
                    }

                    return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the per-lap spoken identifier, with a different frequency fallback order from
        /// check-in: first the event's entry matched in the catalogue, then the band and channel
        /// carried by the passing, then the first catalogue entry for the frequency, and finally
        /// the raw frequency value.
        /// </summary>
        private string GetPracticeDriverAnnouncedEachLapTypeTextToSpeech(PassingRecordViewModel passingRecordViewModel)
        {
            if (!ScoringEngineGlobal.IsPracticeDriverAnnouncedEachLap)
            {
                return string.Empty;
            }

            string frequencyName = VideoFrequency.ToString();
            List<FPVFrequency> fpvFrequencyByFrequencyList = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency().Where(x => x.Frequency == VideoFrequency).ToList();

            FPVFrequency fpvFrequency = null;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
                var eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == VideoFrequency).FirstOrDefault();

                if (eventFPVFrequency != null)
                {
                    fpvFrequency = fpvFrequencyByFrequencyList.Where(x => x.Band == eventFPVFrequency.Band && x.Channel == eventFPVFrequency.Channel && x.Frequency == eventFPVFrequency.Frequency).FirstOrDefault();
                }
            }


            if (fpvFrequency != null)
            {
                frequencyName = $"{fpvFrequency.Band}{fpvFrequency.Channel}";
            }
            else if (passingRecordViewModel.Band != null && passingRecordViewModel.Channel != null)
            {
                frequencyName = $"{passingRecordViewModel.Band}{passingRecordViewModel.Channel}";
            }
            else if (fpvFrequencyByFrequencyList.Count > 0)
            {
                var firstFpvFrequency = fpvFrequencyByFrequencyList.First();
                frequencyName = $"{firstFpvFrequency.Band}{firstFpvFrequency.Channel}";
            }
            
            // The cases mirror the check-in text; only the frequency name fed into them differs.
            switch (ScoringEngineGlobal.PracticeDriverAnnouncedEachLapType)
            {
                case PracticeDriverAnnouncedEachLapType.None:
                    return string.Empty;
                case PracticeDriverAnnouncedEachLapType.DriverName:
                    return _driver.PhoneticName;
                case PracticeDriverAnnouncedEachLapType.DriverNameOrTransponder:
                    if (_driver.LID == 0)
                    {
                        if (!TransponderNumber.HasValue)
                        {
                            return frequencyName;
                        }

                        return TransponderNumber.ToString();
                    }

                    return _driver.PhoneticName;
                case PracticeDriverAnnouncedEachLapType.Transponder:
                    if (!TransponderNumber.HasValue)
                    {
                        return frequencyName;
                    }

                    return TransponderNumber.ToString();
                case PracticeDriverAnnouncedEachLapType.CarNumber:
                    if (Number != null)
                    {
                        return DisplayHelper.VehicleTypeDisplay(false, false) + " " + Number.ToString();
                    }

                    return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// All twenty flags and colors are notified, because the previous and the new sector both
        /// change.
        /// </summary>
        private void NotifySplitIsActiveAndBackgroundColorIndicators()
        {
            NotifyPropertyChanged("S1IsActive");
            NotifyPropertyChanged("S2IsActive");
            NotifyPropertyChanged("S3IsActive");
            NotifyPropertyChanged("S4IsActive");
            NotifyPropertyChanged("S5IsActive");
            NotifyPropertyChanged("S6IsActive");
            NotifyPropertyChanged("S7IsActive");
            NotifyPropertyChanged("S8IsActive");
            NotifyPropertyChanged("S9IsActive");
            NotifyPropertyChanged("S10IsActive");
            NotifyPropertyChanged("S11IsActive");
            NotifyPropertyChanged("S12IsActive");
            NotifyPropertyChanged("S13IsActive");
            NotifyPropertyChanged("S14IsActive");
            NotifyPropertyChanged("S15IsActive");
            NotifyPropertyChanged("S16IsActive");
            NotifyPropertyChanged("S17IsActive");
            NotifyPropertyChanged("S18IsActive");
            NotifyPropertyChanged("S19IsActive");
            NotifyPropertyChanged("S20IsActive");

            NotifyPropertyChanged("S1BackgroundColor");
            NotifyPropertyChanged("S2BackgroundColor");
            NotifyPropertyChanged("S3BackgroundColor");
            NotifyPropertyChanged("S4BackgroundColor");
            NotifyPropertyChanged("S5BackgroundColor");
            NotifyPropertyChanged("S6BackgroundColor");
            NotifyPropertyChanged("S7BackgroundColor");
            NotifyPropertyChanged("S8BackgroundColor");
            NotifyPropertyChanged("S9BackgroundColor");
            NotifyPropertyChanged("S10BackgroundColor");
            NotifyPropertyChanged("S11BackgroundColor");
            NotifyPropertyChanged("S12BackgroundColor");
            NotifyPropertyChanged("S13BackgroundColor");
            NotifyPropertyChanged("S14BackgroundColor");
            NotifyPropertyChanged("S15BackgroundColor");
            NotifyPropertyChanged("S16BackgroundColor");
            NotifyPropertyChanged("S17BackgroundColor");
            NotifyPropertyChanged("S18BackgroundColor");
            NotifyPropertyChanged("S19BackgroundColor");
            NotifyPropertyChanged("S20BackgroundColor");
        }

        /// <summary>
        /// Builds an unsaved placeholder driver so that names and speech have something to use. A
        /// rented transponder gives the rental color as first name and the rental number as last
        /// name; otherwise the first name is "Unknown".
        /// </summary>
        private Driver CreateEmptyDriver(TransponderType? transponderType, long? transponderNumber)
        {
            var newDriver = new Driver();

            if (transponderType != null && transponderNumber != null)
            {
                TransponderRental transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(transponderType.Value, transponderNumber.Value);

                if (transponderRental != null)
                {
                    newDriver.FirstName = DisplayHelper.TransponderRentalColorDisplay(transponderRental.Color);
                    newDriver.LastName = transponderRental.Number.ToString();
                    newDriver.PhoneticName = newDriver.FirstName + " " + newDriver.LastName;
                }
            }

            // A null phonetic name shows that no rental matched, so the generic placeholder name
            // is used.
            if (newDriver.PhoneticName == null)
            {
                newDriver.FirstName = "Unknown";
                newDriver.LastName = DisplayHelper.DriverDisplay(false, false);
                newDriver.PhoneticName = newDriver.FirstName + " " + newDriver.LastName;
            }

            return newDriver;
        }

        /// <summary>
        /// While the parent's controlled practice is running, time sounds are allowed only when the
        /// parent is in controlled mode. Outside controlled practice they are always allowed.
        /// </summary>
        private bool IsAllowedToPlayTimeSounds()
        {
            if (_practiceViewModel.IsControlledPracticeRunning)
            {
                if (_practiceViewModel.PracticeMode == PracticeMode.Controlled)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Advances the bar by the tick gap while an average lap exists. Its maximum is the average
        /// rounded to whole seconds, so 20.4 s gives 20. The bar is green up to 75 %, orange above
        /// 15 s of that example, and red past 20 s. Without an average, the bar is reset to gray.
        /// </summary>
        private void UpdateProgressBar(TimeSpan timeElapsed)
        {
            if (AverageLap != null)
            {
                _progressBarTime = _progressBarTime.Add(timeElapsed);
                _progressBarValue = _progressBarTime.TotalSeconds;
                _progressBarMaximum = (double)Math.Round(AverageLap.Value);
                NotifyPropertyChanged("ProgressBarWidth");

                if (_progressBarValue > _progressBarMaximum)
                {
                    ProgressBarColor = "Red";
                }
                else if (_progressBarValue > _progressBarMaximum * .75)
                {
                    ProgressBarColor = "Orange";
                }
                else
                {
                    ProgressBarColor = "Green";
                }
            }
            else
            {
                _progressBarValue = 0;
                _progressBarMaximum = 0;
                NotifyPropertyChanged("ProgressBarWidth");
                ProgressBarColor = "Gray";
            }
        }
        
        /// <summary>
        /// Builds the report data on the calling thread from the session as it is at that moment,
        /// then prints on a background task to the primary printer with the configured page size,
        /// copies and ink setting. Printing runs only on Windows 7 or later.
        /// </summary>
        private void Print()
        {
            ReportData reportData = ReportHelper.GetPracticeSessionInMemoryReportData(this, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            
            Task.Run(() =>
            {
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                }
            });

        }

        /// <summary>
        /// Builds the report data once and exports each enabled format (PDF, PNG, Word, Excel) on a
        /// background task into that format's folder, extended by the selected event's folder,
        /// under the report's file name.
        /// </summary>
        private void Archive()
        {
            ReportData reportData = ReportHelper.GetPracticeSessionInMemoryReportData(this, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

            Task.Run(() =>
            {
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    if (ScoringEngineGlobal.IsPDFCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Pdf, ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsPNGCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Png, ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsWordCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Word, ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsExcelCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Excel, ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    }
                }
            });
        }
        
        /// <summary>
        /// Copies the inherited session values into the stored row and saves it, inside the given
        /// transaction when one is passed. Callers include the IsDisqualified setter,
        /// UpdateCarNumber and PracticeSessionFinish.
        /// </summary>
        public void Update(ScoringEngineDbContext transactionDbContext = null)
        {
            // Every value that the constructor read from the row is written back, so a value
            // changed in memory is stored on the next save.
            _practiceSession.IsActive = IsActive;

            _practiceSession.IsPrivate = IsPrivate;
            _practiceSession.TrackLID = TrackLID;
            _practiceSession.EventLID = EventLID;
            _practiceSession.TransponderNumber = TransponderNumber;
            _practiceSession.CarID = CarID;
            _practiceSession.VideoFrequency = VideoFrequency;
            _practiceSession.StartMicrosecondsUTC = StartMicrosecondsUTC;
            _practiceSession.DragRaceStartMicrosecondsUTC = DragRaceStartMicrosecondsUTC;
            _practiceSession.EndMicrosecondsUTC = EndMicrosecondsUTC;
            _practiceSession.StartType = StartType;
            _practiceSession.LapMode = LapMode;
            _practiceSession.MinimumLapTimeSeconds = MinimumLapTimeSeconds;
            _practiceSession.MaximumLapTimeSeconds = MaximumLapTimeSeconds;
            _practiceSession.PaceTimeMinutes = PaceTimeMinutes;
            _practiceSession.IsLapLimit = IsLapLimit;
            _practiceSession.LapLimitCount = LapLimitCount;
            _practiceSession.IsSpeedTrapMaximumEnabled = IsSpeedTrapMaximumEnabled;
            _practiceSession.SpeedTrapMaximumSpeedKPH = SpeedTrapMaximumSpeedKPH;
            _practiceSession.IsGPSSpeedDisqualifyEnabled = IsGPSSpeedDisqualifyEnabled;
            _practiceSession.GPSSpeedDisqualifyKPH = GPSSpeedDisqualifyKPH;
            _practiceSession.IsDisqualified = IsDisqualified;
            _practiceSession.IsFalseStart = IsFalseStart;
            _practiceSession.IsComplete = IsComplete;
            _practiceSession.FinalPositionOverall = FinalPositionOverall;
            _practiceSession.FinalPositionInClass = FinalPositionInClass;
            _practiceSession.DialInTime = DialInTime;
            _practiceSession.ReactionTime = ReactionTime;
            _practiceSession.SixtyFootTime = SixtyFootTime;
            _practiceSession.MidElapsedTime = MidElapsedTime;
            _practiceSession.FinalElapsedTime = FinalElapsedTime;
            _practiceSession.CompletedLaps = CompletedLaps;
            _practiceSession.CompletedTime = CompletedTime;
            _practiceSession.FastestLap = FastestLap;
            _practiceSession.SecondFastestLap = SecondFastestLap;
            _practiceSession.ThirdFastestLap = ThirdFastestLap;
            _practiceSession.AverageLap = AverageLap;
            _practiceSession.Top5Average = Top5Average;
            _practiceSession.Top10Average = Top10Average;
            _practiceSession.Top15Average = Top15Average;
            _practiceSession.Top2Consecutive = Top2Consecutive;
            _practiceSession.Top3Consecutive = Top3Consecutive;
            _practiceSession.StandardDeviation = StandardDeviation;
            _practiceSession.ConsistencyPercent = ConsistencyPercent;
            _practiceSession.JokerLanePassedCount = JokerLanePassedCount;
            _practiceSession.FastestSpeedTrapKPH = FastestSpeedTrapKPH;
            _practiceSession.FastestRaceLineKPH = FastestRaceLineKPH;
            _practiceSession.LastVoltage = LastVoltage;
            _practiceSession.LastTemperatureCelcius = LastTemperatureCelcius;
            _practiceSession.IsEdited = IsEdited;

            ScoringEngineGlobal.DataManager.UpdatePracticeSession(_practiceSession, transactionDbContext);
        }

        #endregion
    }
}
