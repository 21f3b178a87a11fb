/*
 * Represents one decoder passing whose transponder or video frequency matches no entry in the live
 * race, and scores every later pass of it as if it were a race entry. The constructor loads the
 * event's race classes. LoadTransponder then tries three sources in turn to find who the
 * transponder belongs to: a rental record, the driver-class transponders stored locally, and
 * finally a background cloud lookup. LoadVideoFrequency matches an event frequency. Each path ends
 * in SetDisplayAndButtonOptions, which turns on one of four panels and sets which action buttons
 * show. AddPassingRecord runs the timing engine and appends laps, sectors, segments, pit stops,
 * speed traps and joker lanes, while the caller's Tick flashes the background and grows a progress
 * bar toward the average lap. The commands assign the transponder, switch class, dismiss the card,
 * or add the driver to the race, which can register them and pull them out of another race in the
 * round.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorteRex.Cloud.Objects.Methods.CloudGetData;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;


namespace TorteRex.ScoringEngine.ViewModel
{
    public class UnknownDecoderPassingRecordViewModel : RaceEntryViewModel, IDataErrorInfo
    {
        #region Private Fields

        /// <summary>
        /// Full width of the progress bar. ProgressBarWidth scales to this value and never returns
        /// more than it.
        /// </summary>
        private const int PROGRESS_BAR_WIDTH = 75;

        /// <summary>
        /// The live race this card belongs to. It supplies every race setting passed to the timing
        /// engine, the live entries checked when choosing buttons, and the callbacks that dismiss
        /// the card or load a new entry. Only switchRaceClassCommand_OnExecuting checks it for
        /// null.
        /// </summary>
        private RaceViewModel _raceViewModel;
        /// <summary>
        /// The passing record that created this card. AddDriverToRaceCommand hands it to
        /// LoadRaceEntryIntoRaceEntryLiveViewModel when it creates the new entry. Later passes
        /// given to AddPassingRecord are not kept here.
        /// </summary>
        private PassingRecordViewModel _passingRecordViewModel;
        /// <summary>
        /// The event's frequency record for the passing's video frequency. Only LoadVideoFrequency
        /// sets it, and only when an event is selected. When present, it takes precedence over the
        /// raw VideoFrequency for the name, the color and the spoken announcement.
        /// </summary>
        private EventFPVFrequency? _eventFPVFrequency;

        private string _backgroundColor;
        /// <summary>
        /// Mirrors _progressBarTime in seconds. UpdateProgressBar compares it with
        /// _progressBarMaximum to choose the bar color.
        /// </summary>
        private double _progressBarValue;
        /// <summary>
        /// Time added up from Tick intervals since the last lap. AddPassingRecord resets it to zero
        /// when a lap-counter pass produces a lap.
        /// </summary>
        private TimeSpan _progressBarTime;
        /// <summary>
        /// The average lap rounded to whole seconds, or zero when no average exists. Zero makes
        /// ProgressBarWidth return the full width.
        /// </summary>
        private double _progressBarMaximum;
        private string _progressBarColor;

        /// <summary>
        /// Counts the passes that got past AddPassingRecord's null checks, including the first pass
        /// handled in the constructor.
        /// </summary>
        private long _passesCount;

        /// <summary>
        /// The time of the previous Tick. Tick measures elapsed time from it and then moves it
        /// forward.
        /// </summary>
        private DateTime _lastTick;
        /// <summary>
        /// Set to two seconds on every accepted pass and counted down by Tick. While it is
        /// positive, UpdateBackgroundColor shows the race's lap-crossed color. A value at or below
        /// zero means the highlight is off.
        /// </summary>
        private TimeSpan _hitTimerSecondsRemaining;

        /// <summary>
        /// The candidate driver for this transponder, with the profile and country below. They are
        /// filled by a rental or transponder match, by SetDriver, and are re-read by Refresh.
        /// </summary>
        private Driver? _driver;
        private DriverProfile? _driverProfile;
        private Country? _country;

        /// <summary>
        /// The selected event's race classes in event order. Every class lookup in this file
        /// searches this list, so a class that is not part of the event resolves to null.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<RaceClass> _raceClasses;
        private RaceClass? _selectedRaceClass;
        /// <summary>
        /// Set only by the two SetDriverRaceClassFor methods. It supplies the permanent number and
        /// colors, and stays null when the driver or the class was not found.
        /// </summary>
        private EventRegistration? _eventRegistration;

        /// <summary>
        /// True while a cloud transponder lookup is running. The background task clears it once a
        /// response, or no response, returns.
        /// </summary>
        private bool _isWaitingForCloudResponse;
        /// <summary>
        /// Display lines for several local matches, or for cloud matches. These collections are
        /// replaced as a whole rather than edited, so a binding sees a property change.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> _multipleLocalDriverDisplays;
        private System.Collections.ObjectModel.ObservableCollection<string> _multipleCloudDriverDisplays;

        /// <summary>
        /// The four panel flags. SetDisplayAndButtonOptions sets exactly one of them true on every
        /// call.
        /// </summary>
        private bool _isTransponderRentalDisplayVisible;
        private bool _isSingleDriverDisplayVisible;
        private bool _isMultipleLocalDriversDisplayVisible;
        private bool _isCloudDriversDisplayVisible;

        private bool _isButtonSetToDriverVisible;
        private bool _isButtonChangeDriverVisible;
        private bool _isButtonSwitchRaceClassVisible;
        private bool _isButtonRegisterDriverAddToRaceVisible;
        private bool _isButtonAddDriverToRaceVisible;
        private bool _isButtonMoveDriverToRaceVisible;

        /// <summary>
        /// Commands are created lazily by their property getters and wired to a private OnExecuting
        /// handler.
        /// </summary>
        private CommandStub _setToDriverCommand;
        private CommandStub _changeDriverCommand;
        private CommandStub _switchRaceClassCommand;
        private CommandStub _addDriverToRaceCommand;
        private CommandStub _dismissCommand;

        #endregion

        #region Public Properties

        /// <summary>
        /// Written only through UpdateBackgroundColor, which switches between the race's
        /// lap-crossed color and White.
        /// </summary>
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged("BackgroundColor");
                }
            }
        }

        /// <summary>
        /// Shows only the first transponder. LoadTransponder adds at most one, so a card has zero
        /// or one.
        /// </summary>
        public string TransponderDisplay
        {
            get
            {
                if (RaceTransponderViewModels == null)
                    return string.Empty;

                if (RaceTransponderViewModels.Count == 0)
                    return string.Empty;

                return DisplayHelper.DriverTransponderDisplay(RaceTransponderViewModels[0].TransponderNumber, RaceTransponderViewModels[0].CarID);
            }
        }

        /// <summary>
        /// Like TransponderNumber and CarID below, this returns null until LoadTransponder has
        /// added a transponder.
        /// </summary>
        public TransponderType? TransponderType
        {
            get
            {
                if (RaceTransponderViewModels == null)
                    return null;

                if (RaceTransponderViewModels.Count == 0)
                    return null;

                return RaceTransponderViewModels[0].Type;
            }
        }

        public long? TransponderNumber
        {
            get
            {
                if (RaceTransponderViewModels == null)
                    return null;

                if (RaceTransponderViewModels.Count == 0)
                    return null;

                return RaceTransponderViewModels[0].TransponderNumber;
            }
        }

        /// <summary>
        /// When the passing carried no car ID, LoadTransponder stores 0, so this property returns 0
        /// rather than null whenever a transponder exists.
        /// </summary>
        public long? CarID
        {
            get
            {
                if (RaceTransponderViewModels == null)
                    return null;

                if (RaceTransponderViewModels.Count == 0)
                    return null;

                return RaceTransponderViewModels[0].CarID;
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
        /// Scales accumulated time against the rounded average lap and takes the ceiling. For
        /// example, with a maximum of 40 s and 12.3 s elapsed, 12.3 / 40 = 0.3075, times 75 is
        /// 23.06, which rounds up to 24. At 50 s the ratio is 1.25, so the full 75 is returned. A
        /// zero maximum, meaning no average lap yet, also gives the full 75, which
        /// UpdateProgressBar paints gray.
        /// </summary>
        public long ProgressBarWidth
        {
            get
            {
                if (_progressBarMaximum == 0.0)
                    return PROGRESS_BAR_WIDTH;

                decimal value = (decimal)_progressBarTime.TotalSeconds / (decimal)_progressBarMaximum;

                if (value > 1)
                    return PROGRESS_BAR_WIDTH;

                return (long)Math.Ceiling(value * PROGRESS_BAR_WIDTH);
            }
        }

        /// <summary>
        /// Hidden while the current sector is zero or the decoder setup has one sector or fewer.
        /// AddPassingRecord raises the change only when a pass moves the sector order number.
        /// </summary>
        public bool IsSectorOrderNumberVisible
        {
            get
            {
                if (CurrentSectorNumber == 0)
                    return false;

                return ScoringEngineGlobal.DecoderManager.SectorCount > 1;
            }
        }

        /// <summary>
        /// Works the same way as IsSectorOrderNumberVisible, using split numbers and the decoder
        /// manager's split count.
        /// </summary>
        public bool IsSplitOrderNumberVisible
        {
            get
            {
                if (CurrentSplitNumber == 0)
                    return false;

                return ScoringEngineGlobal.DecoderManager.SplitCount > 1;
            }
        }

        public long PassesCount
        {
            get { return _passesCount; }
            set
            {
                if (_passesCount != value)
                {
                    _passesCount = value;
                    NotifyPropertyChanged("PassesCount");
                }
            }
        }

        public bool IsTransponderRentalDisplayVisible
        {
            get { return _isTransponderRentalDisplayVisible; }
            set
            {
                if (_isTransponderRentalDisplayVisible != value)
                {
                    _isTransponderRentalDisplayVisible = value;
                    NotifyPropertyChanged("IsTransponderRentalDisplayVisible");
                }
            }
        }

        /// <summary>
        /// True once LoadTransponder has copied a rental number from a matching rental record. It
        /// drives the rental panel, the rental announcement, and which transponder-saving method
        /// runs when the driver is added.
        /// </summary>
        public bool IsTransponderRental
        {
            get { return TransponderRentalNumber.HasValue; }
        }

        public string TransponderRentalDisplay
        {
            get
            {
                return DisplayHelper.TransponderRentalDisplay(TransponderRentalColor, TransponderRentalNumber);
            }
        }

        /// <summary>
        /// Precedence is the event frequency's full display first, then the raw frequency as a
        /// number, then null when the passing had no video frequency.
        /// </summary>
        public string FrequencyName
        {
            get
            {
                if (_eventFPVFrequency != null)
                    return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency);

                if (VideoFrequency.HasValue)
                    return VideoFrequency.ToString();

                return null;
            }
        }

        /// <summary>
        /// Follows the same precedence as FrequencyName. A raw frequency with no event record shows
        /// White, and no frequency at all gives Transparent.
        /// </summary>
        public string FrequencyColor
        {
            get
            {
                if (_eventFPVFrequency != null)
                    return _eventFPVFrequency.Color;

                if (VideoFrequency.HasValue)
                    return "White";

                return "Transparent";
            }
        }

        public bool IsSingleDriverDisplayVisible
        {
            get { return _isSingleDriverDisplayVisible; }
            set
            {
                if (_isSingleDriverDisplayVisible != value)
                {
                    _isSingleDriverDisplayVisible = value;
                    NotifyPropertyChanged("IsSingleDriverDisplayVisible");
                }
            }
        }

        /// <summary>
        /// Requires a selected event that uses permanent car numbers, plus a non-blank permanent
        /// number on the resolved registration.
        /// </summary>
        public bool IsPermanentNumberVisible
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                    return false;

                if (!ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
                    return false;

                return !string.IsNullOrWhiteSpace(_eventRegistration?.PermanentNumber);
            }
        }

        /// <summary>
        /// Falls back to Black, and SecondaryColor to White, when no registration was resolved.
        /// </summary>
        public string PrimaryColor
        {
            get
            {
                if (_eventRegistration != null)
                    return _eventRegistration.PrimaryColor;

                return "Black";
            }
        }

        public string SecondaryColor
        {
            get
            {
                if (_eventRegistration != null)
                    return _eventRegistration.SecondaryColor;

                return "White";
            }
        }

        public string PermanentNumber
        {
            get { return _eventRegistration?.PermanentNumber; }
        }

        /// <summary>
        /// Reads the setting from the live race, so every card in the race follows the same switch.
        /// </summary>
        public bool DriverPictureVisible
        {
            get { return _raceViewModel.DriverPictureVisible; }
        }

        public byte[] DriverPicture
        {
            get
            {
                if (_driver == null)
                    return null;

                return _driver.Picture;
            }
        }

        public bool CountryFlagVisible
        {
            get { return _raceViewModel.CountryFlagVisible; }
        }

        public Country? Country
        {
            get { return _country; }
        }

        public string CountryToolTip
        {
            get
            {
                if (_country != null)
                    return _country.Name;

                return string.Empty;
            }
        }

        /// <summary>
        /// Passes _driver even when it is null, leaving that case to
        /// DisplayHelper.DriverNameDisplay.
        /// </summary>
        public string DriverName
        {
            get { return DisplayHelper.DriverNameDisplay(_driver, null, null, null, false, false); }
        }

        public System.Collections.ObjectModel.ObservableCollection<RaceClass> RaceClasses
        {
            get { return _raceClasses; }
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;
                    NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        /// <summary>
        /// Setting a different class recomputes the registration, the panels and the buttons.
        /// SetRaceClass and the SetDriverRaceClassFor methods write the field directly and skip
        /// this setter.
        /// </summary>
        public RaceClass? SelectedRaceClass
        {
            get { return _selectedRaceClass; }
            set
            {
                if (_selectedRaceClass != value)
                {
                    _selectedRaceClass = value;
                    NotifyPropertyChanged("SelectedRaceClass");

                    RefreshEventRegistration();
                }
            }
        }

        /// <summary>
        /// Set true on the calling thread before the cloud request, and set false from the
        /// background task.
        /// </summary>
        public bool IsWaitingForCloudResponse
        {
            get { return _isWaitingForCloudResponse; }
            set
            {
                if (_isWaitingForCloudResponse != value)
                {
                    _isWaitingForCloudResponse = value;
                    NotifyPropertyChanged("IsWaitingForCloudResponse");
                }
            }
        }

        public bool IsMultipleLocalDriversDisplayVisible
        {
            get { return _isMultipleLocalDriversDisplayVisible; }
            set
            {
                if (_isMultipleLocalDriversDisplayVisible != value)
                {
                    _isMultipleLocalDriversDisplayVisible = value;
                    NotifyPropertyChanged("IsMultipleLocalDriversDisplayVisible");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> MultipleLocalDriverDisplays
        {
            get { return _multipleLocalDriverDisplays; }
            set
            {
                if (_multipleLocalDriverDisplays != value)
                {
                    _multipleLocalDriverDisplays = value;
                    NotifyPropertyChanged("MultipleLocalDriverDisplays");
                }
            }
        }

        public bool IsCloudDriversDisplayVisible
        {
            get { return _isCloudDriversDisplayVisible; }
            set
            {
                if (_isCloudDriversDisplayVisible != value)
                {
                    _isCloudDriversDisplayVisible = value;
                    NotifyPropertyChanged("IsCloudDriversDisplayVisible");
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> MultipleCloudDriverDisplays
        {
            get { return _multipleCloudDriverDisplays; }
            set
            {
                if (_multipleCloudDriverDisplays != value)
                {
                    _multipleCloudDriverDisplays = value;
                    NotifyPropertyChanged("MultipleCloudDriverDisplays");
                }
            }
        }

        public bool IsButtonSetToDriverVisible
        {
            get { return _isButtonSetToDriverVisible; }
            set
            {
                if (_isButtonSetToDriverVisible != value)
                {
                    _isButtonSetToDriverVisible = value;
                    NotifyPropertyChanged("IsButtonSetToDriverVisible");
                }
            }
        }

        public bool IsButtonChangeDriverVisible
        {
            get { return _isButtonChangeDriverVisible; }
            set
            {
                if (_isButtonChangeDriverVisible != value)
                {
                    _isButtonChangeDriverVisible = value;
                    NotifyPropertyChanged("IsButtonChangeDriverVisible");
                }
            }
        }

        public bool IsButtonSwitchRaceClassVisible
        {
            get { return _isButtonSwitchRaceClassVisible; }
            set
            {
                if (_isButtonSwitchRaceClassVisible != value)
                {
                    _isButtonSwitchRaceClassVisible = value;
                    NotifyPropertyChanged("IsButtonSwitchRaceClassVisible");
                }
            }
        }

        /// <summary>
        /// Returns the live race view model's Name, the same name used for the race in the
        /// add-driver class warnings.
        /// </summary>
        public string CurrentRaceRaceClassName
        {
            get { return _raceViewModel.Name; }
        }

        public bool IsButtonRegisterDriverAddToRaceVisible
        {
            get { return _isButtonRegisterDriverAddToRaceVisible; }
            set
            {
                if (_isButtonRegisterDriverAddToRaceVisible != value)
                {
                    _isButtonRegisterDriverAddToRaceVisible = value;
                    NotifyPropertyChanged("IsButtonRegisterDriverAddToRaceVisible");
                }
            }
        }

        public bool IsButtonAddDriverToRaceVisible
        {
            get { return _isButtonAddDriverToRaceVisible; }
            set
            {
                if (_isButtonAddDriverToRaceVisible != value)
                {
                    _isButtonAddDriverToRaceVisible = value;
                    NotifyPropertyChanged("IsButtonAddDriverToRaceVisible");
                }
            }
        }

        public bool IsButtonMoveDriverToRaceVisible
        {
            get { return _isButtonMoveDriverToRaceVisible; }
            set
            {
                if (_isButtonMoveDriverToRaceVisible != value)
                {
                    _isButtonMoveDriverToRaceVisible = value;
                    NotifyPropertyChanged("IsButtonMoveDriverToRaceVisible");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The collections are created before Initialize because SetDisplayAndButtonOptions reads
        /// their Count. Initialize runs before AddPassingRecord so the transponder and frequency
        /// are loaded before the first pass is scored and announced. After construction,
        /// PassesCount is 1 as long as the lap collection exists.
        /// </summary>
        public UnknownDecoderPassingRecordViewModel(RaceViewModel raceViewModel, PassingRecordViewModel passingRecordViewModel)
        {
            _raceViewModel = raceViewModel;
            _passingRecordViewModel = passingRecordViewModel;
            _passesCount = 0;
            _multipleLocalDriverDisplays = new System.Collections.ObjectModel.ObservableCollection<string>();
            _multipleCloudDriverDisplays = new System.Collections.ObjectModel.ObservableCollection<string>();

            Initialize(passingRecordViewModel);
            AddPassingRecord(passingRecordViewModel);
        }

        /// <summary>
        /// Re-reads the driver by LID, then the profile and country. If the driver no longer
        /// exists, it returns with _driver null, leaving the profile and country as they were. It
        /// refreshes the bound display properties but does not recompute the buttons.
        /// </summary>
        public void Refresh()
        {
            if (_driver == null)
                return;

            _driver = ScoringEngineGlobal.DataManager.GetDriver(_driver.LID);

            if (_driver == null)
                return;

            _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(_driver.LID);

            if (_driver == null)
                return;

            _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(_driver.LID);

            RefreshDisplayOptions();
        }
        /// <summary>
        /// Meant to be called repeatedly. It counts the highlight down by the real time since the
        /// previous call, then advances the progress bar and recolors the background. For example,
        /// 0.3 s remaining and a 0.5 s tick leave -0.2 s, so the background turns White.
        /// </summary>
        public void Tick()
        {
            // Elapsed time comes from the wall clock, not from a fixed tick length, so irregular
            // calls still add up correctly.
            TimeSpan elapsed = DateTime.Now.Subtract(_lastTick);

            if (_hitTimerSecondsRemaining.TotalSeconds > 0) 
                _hitTimerSecondsRemaining = _hitTimerSecondsRemaining.Subtract(elapsed);
            
            _lastTick = DateTime.Now;

            UpdateProgressBar(elapsed);
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Scores one pass against this card as if it were a race entry. Null input, or an entry
        /// without a lap collection, is ignored. The timing engine returns a trigger flag and up to
        /// six new records. Each record may be null; each non-null one is added after earlier
        /// records with the same key are marked invalid. Statistics, adjustment indicators, the
        /// progress bar and sector or split notifications follow.
        /// </summary>
        public void AddPassingRecord(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel == null)
                return;

            if (RaceLapViewModels == null)
                return;

            // The hole-shot flag is true only for a heads-up start whose hole-shot time has
            // already been calculated.
            bool isHeadsUpHoleShot = false;

            if (_raceViewModel.StartType == StartType.Heads_Up)
            {
                if (_raceViewModel.IsHeadsUpHoleShotTimeCalculated)
                {
                    isHeadsUpHoleShot = true;
                }
            }

            (bool isHitTimerTrigger, var raceLapViewModel, var raceSectorViewModel, var raceSegmentViewModel, var racePitStopViewModel, var raceSpeedTrapViewModel, var raceJokerLaneViewModel) = TimingEngineManager.ProcessPassingRecord((RaceEntryViewModel)this, passingRecordViewModel, isHeadsUpHoleShot, ScoringEngineGlobal.SelectedTrack.LengthMeters, _raceViewModel.LapMode, 
                _raceViewModel.MinimumLapTimeSeconds, _raceViewModel.MaximumLapTimeSeconds, _raceViewModel.HeadsUpFirstLapType, _raceViewModel.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                _raceViewModel.SplitEnforcementType, _raceViewModel.IsOnlyCountSectorsAfterHoleshot, _raceViewModel.RaceSplitSettingLiveViewModels.Cast<RaceSplitSettingViewModel>().ToList(), _raceViewModel.IsJokerLaneCountedImmediately, _raceViewModel.JokerLaneMaximumCountsPerLap, _raceViewModel.JokerLaneMinimumLapTimeSeconds, _raceViewModel.IsInvalidAfterJokerLane,
                _raceViewModel.InvalidAfterJokerLaneCount, _raceViewModel.PitLaneMinimumTimeSeconds, _raceViewModel.PitLaneFinishLineTimeoutSeconds, _raceViewModel.IsSpeedTrapMaximumEnabled, _raceViewModel.SpeedTrapMaximumSpeedKPH, _raceViewModel.LengthType,
                _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartType, 
                _raceViewModel.StartMicrosecondsUTC, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.IsPassingAllowedDuringYellowFlag, _raceViewModel.IsPassingAllowedDuringRedFlag, _raceViewModel.TotalCautionMicroseconds);

            #region Update Pass Count

            // Incremented through the property so the pass count on the card updates.
            PassesCount++;

            #endregion

            #region Is Hit Timer Trigger

            // Every accepted pass restarts the two-second highlight. UpdateBackgroundColor applies
            // it at once rather than waiting for the next Tick.
            _hitTimerSecondsRemaining = TimeSpan.FromMilliseconds(2000);
            UpdateBackgroundColor();

            #endregion

            #region Play Unknown Transponder Decoder Sound

            // Plays only when the global unknown-transponder sound setting is on, and on every
            // pass.
            if (ScoringEngineGlobal.RaceSoundsUnknownTransponder)
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsUnknownTransponder);

            #endregion

            #region Announce Unknown Transponder Number

            // Announced only while the race runs and the per-lap setting is on. The order is
            // rental number, then transponder number, then the event frequency's band and channel,
            // then the raw frequency. For example, a rental numbered 12 is spoken as "Rental "
            // followed by 12 broken into digits.
            if (ScoringEngineGlobal.IsRaceUnknownTransponderAnnouncedEachLap && _raceViewModel.IsRaceRunning)
            {
                if (this.IsTransponderRental && this.TransponderRentalNumber.HasValue)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Rental " + TransponderHelper.BreakNumberIntoDigits(this.TransponderRentalNumber.ToString()));
                }
                else if (this.TransponderNumber.HasValue)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Transponder " + TransponderHelper.BreakNumberIntoDigits(this.TransponderNumber.ToString()));
                }
                else if (_eventFPVFrequency != null)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately($"{_eventFPVFrequency.Band} {_eventFPVFrequency.Channel}");
                }
                else if (this.VideoFrequency.HasValue)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Frequency " + TransponderHelper.BreakNumberIntoDigits(this.VideoFrequency.ToString()));
                }
            }

            #endregion

            #region Add Race Lap View Model

            // The lap is copied into a new RaceLapViewModel field by field. Properties not listed
            // keep their defaults.
            if (raceLapViewModel != null)
            {
                RaceLapViewModel newRaceLapViewModel = new RaceLapViewModel()
                {
                    LapType = raceLapViewModel.LapType,
                    IsForced = raceLapViewModel.IsForced,
                    IsValid = raceLapViewModel.IsValid,
                    IsBreakout = raceLapViewModel.IsBreakout,
                    IsEdited = raceLapViewModel.IsEdited,
                    IsJokerLaneLap = raceLapViewModel.IsJokerLaneLap,
                    IsPitLaneLap = raceLapViewModel.IsPitLaneLap,
                    IsCautionLap = raceLapViewModel.IsCautionLap,
                    MicrosecondsUTC = raceLapViewModel.MicrosecondsUTC,
                    SignalStrength = raceLapViewModel.SignalStrength,
                    LapNumber = raceLapViewModel.LapNumber,
                    LapTimeSeconds = raceLapViewModel.LapTimeSeconds,
                    ElapsedTimeSeconds = raceLapViewModel.ElapsedTimeSeconds,
                    PaceLaps = raceLapViewModel.PaceLaps,
                    PaceTotalTimeSeconds = raceLapViewModel.PaceTotalTimeSeconds,
                    RaceLineKPH = raceLapViewModel.RaceLineKPH,
                    Position = raceLapViewModel.Position
                };

                RaceLapViewModels.Add(newRaceLapViewModel);
            }

            #endregion

            #region Add Race Sector View Model

            // Earlier sectors with the same sector number and the same start and finish laps are
            // marked invalid before the new one is added, so the latest record is the valid one.
            // For example, a second sector 2 record for lap 3 to lap 3 invalidates the first.
            // ToList takes a snapshot before the loop edits the items.
            if (raceSectorViewModel != null)
            {
                var newRaceSectorViewModel = raceSectorViewModel;

                foreach (RaceSectorViewModel matchingRaceSectorViewModel in RaceSectorViewModels.Where(x => x.SectorNumber == newRaceSectorViewModel.SectorNumber && x.LapNumberStart == newRaceSectorViewModel.LapNumberStart && x.LapNumberFinish == newRaceSectorViewModel.LapNumberFinish).ToList())
                    matchingRaceSectorViewModel.IsValid = false;

                RaceSectorViewModels.Add(newRaceSectorViewModel);
            }

            #endregion

            #region Add Race Segment View Model

            // Segments are replaced the same way as sectors, matched by segment number and lap
            // range.
            if (raceSegmentViewModel != null)
            {
                var newRaceSegmentViewModel = raceSegmentViewModel;

                foreach (RaceSegmentViewModel matchingRaceSegmentViewModel in RaceSegmentViewModels.Where(x => x.SegmentNumber == newRaceSegmentViewModel.SegmentNumber && x.LapNumberStart == newRaceSegmentViewModel.LapNumberStart && x.LapNumberFinish == newRaceSegmentViewModel.LapNumberFinish).ToList())
                    matchingRaceSegmentViewModel.IsValid = false;

                RaceSegmentViewModels.Add(newRaceSegmentViewModel);
            }

            #endregion

            #region Add Race Pit Stop View Model

            // Pit stops are matched by pit stop number and lap range, and earlier matches are
            // marked invalid.
            if (racePitStopViewModel != null)
            {
                var newRacePitStopViewModel = racePitStopViewModel;

                foreach (RacePitStopViewModel matchingRacePitStopViewModel in RacePitStopViewModels.Where(x => x.PitStopNumber == newRacePitStopViewModel.PitStopNumber && x.LapNumberStart == newRacePitStopViewModel.LapNumberStart && x.LapNumberFinish == newRacePitStopViewModel.LapNumberFinish).ToList())
                    matchingRacePitStopViewModel.IsValid = false;

                RacePitStopViewModels.Add(newRacePitStopViewModel);
            }

            #endregion

            #region Add Race Speed Trap View Models

            // Speed traps are matched by trap number and lap range. Only a valid new reading is
            // queued for announcement, and only when speed trap announcements are enabled.
            if (raceSpeedTrapViewModel != null)
            {
                var newRaceSpeedTrapViewModel = raceSpeedTrapViewModel;

                foreach (RaceSpeedTrapViewModel matchingRaceSpeedTrapViewModel in RaceSpeedTrapViewModels.Where(x => x.SpeedTrapNumber == newRaceSpeedTrapViewModel.SpeedTrapNumber && x.LapNumberStart == newRaceSpeedTrapViewModel.LapNumberStart && x.LapNumberFinish == newRaceSpeedTrapViewModel.LapNumberFinish).ToList())
                    matchingRaceSpeedTrapViewModel.IsValid = false;

                RaceSpeedTrapViewModels.Add(newRaceSpeedTrapViewModel);

                if (ScoringEngineGlobal.IsRaceAnnounceSpeedTrap && newRaceSpeedTrapViewModel.IsValid)
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TextToSpeechHelper.GenerateSpeedTrapSpeechText(newRaceSpeedTrapViewModel.SpeedTrapKPH));
            }

            #endregion

            #region Add Race Joker Lane View Model

            // Joker lanes are matched by lane number and a single lap number, not a lap range.
            if (raceJokerLaneViewModel != null)
            {
                var newRaceJokerLaneViewModel = raceJokerLaneViewModel;

                foreach (RaceJokerLaneViewModel matchingRaceJokerLaneViewModel in RaceJokerLaneViewModels.Where(x => x.JokerLaneNumber == newRaceJokerLaneViewModel.JokerLaneNumber && x.LapNumber == newRaceJokerLaneViewModel.LapNumber).ToList())
                    matchingRaceJokerLaneViewModel.IsValid = false;

                RaceJokerLaneViewModels.Add(newRaceJokerLaneViewModel);
            }

            #endregion

            #region Update Race Entry Statistics

            // Stays true unless the race's start type has its first-lap-in-statistics option
            // turned off, in which case the engine is told to leave the start out of the
            // statistics.
            bool isStartCalculationAllowed = true;

            if (_raceViewModel.StartType == StartType.Staggered_Start && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
            {
                isStartCalculationAllowed = false;
            }

            if (_raceViewModel.StartType == StartType.Heads_Up && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
            {
                isStartCalculationAllowed = false;
            }

            if (_raceViewModel.StartType == StartType.Flying_Start && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
            {
                isStartCalculationAllowed = false;
            }

            // Recomputes this card's statistics from its lap lists, using a copied snapshot of the
            // race's live timeline.
            TimingEngineManager.UpdateRaceEntryStatistics((RaceEntryViewModel)this, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType, _raceViewModel.TotalCautionMicroseconds,
                _raceViewModel.LengthType, _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, 
                _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartMicrosecondsUTC, isStartCalculationAllowed, _raceViewModel.IsCautionLapsAllowedInStatistics, _raceViewModel.AllowJokerLaneLapAsFastestLap);

            #endregion

            #region Update Race Entry Adjustment Marker Indicators

            RefreshAdjustmentIndicators();

            #endregion

            #region Update Progress Bars

            // Only lap-counter passes can reset the progress bar; sector and split passes never
            // touch it.
            if (passingRecordViewModel.IsLapCounter)
            {
                // Every lap, breakout or not, restarts the progress bar from zero. A pass that
                // makes no lap leaves the accumulated time as it is.
                if (raceLapViewModel != null)
                {
                    _progressBarTime = TimeSpan.Zero;
                }
            }

            #endregion

            #region Refreshing Display Options

            // The before and after order numbers show whether this pass changed the sector or
            // split, so the visibility bindings are raised only when needed.
            if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter)
            {
                NotifyPropertyChanged("CurrentSectorNumber");
                NotifyPropertyChanged("IsSectorOrderNumberVisible");
            }

            if (passingRecordViewModel.SplitOrderNumberBefore != passingRecordViewModel.SplitOrderNumberAfter)
            {
                NotifyPropertyChanged("CurrentSplitNumber");
                NotifyPropertyChanged("IsSplitOrderNumberVisible");
            }

            #endregion
        }

        /// <summary>
        /// Looks up the driver, profile and country by LID, then recomputes the registration,
        /// panels and buttons for the current class. It does not change _eventRegistration, so the
        /// permanent number and colors stay as they were.
        /// </summary>
        public void SetDriver(long driverLID)
        {
            _driver = ScoringEngineGlobal.DataManager.GetDriver(driverLID);
            _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driverLID);
            _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driverLID);

            RefreshEventRegistration();
        }

        /// <summary>
        /// Picks the class from the event list; an LID not in the list gives null. The field is
        /// written directly, and RefreshEventRegistration then raises SelectedRaceClass through
        /// RefreshDisplayOptions.
        /// </summary>
        public void SetRaceClass(long raceClassLID)
        {
            _selectedRaceClass = _raceClasses.Where(x => x.LID == raceClassLID).FirstOrDefault();

            RefreshEventRegistration();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Must run before AddPassingRecord, because the race class list has to exist before
        /// LoadTransponder searches it. With no selected event the list is empty, so every class
        /// lookup returns null.
        /// </summary>
        private void Initialize(PassingRecordViewModel passingRecordViewModel)
        {
            List<RaceClass> raceClasses = new List<RaceClass>();

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                raceClasses.AddRange(ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID));
            }

            RaceClasses = new System.Collections.ObjectModel.ObservableCollection<RaceClass>(raceClasses);

            // LoadVideoFrequency runs second. When the passing carries a frequency, its
            // SetDisplayAndButtonOptions(null) call recomputes panels and buttons with no
            // registration, replacing what LoadTransponder set.
            LoadTransponder(passingRecordViewModel);
            LoadVideoFrequency(passingRecordViewModel);

            // The initial values go straight to the fields. The bar starts gray at full width
            // because its maximum is zero.
            this._backgroundColor = "White";
            this._progressBarValue = 0;
            this._progressBarMaximum = 0;
            NotifyPropertyChanged("ProgressBarWidth");
            this.ProgressBarColor = "Gray";
        }

        /// <summary>
        /// Requires both a transponder type and a number; a frequency-only passing adds no
        /// transponder. A rental match takes the rental branch and returns early. Otherwise local
        /// driver-class transponders are searched, and the cloud is asked only when none match.
        /// </summary>
        private void LoadTransponder(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel.TransponderType == null)
                return;

            if (passingRecordViewModel.TransponderNumber == null)
                return;

            RaceTransponderViewModels.Add(new RaceTransponderViewModel()
            {
                Type = passingRecordViewModel.TransponderType.Value,
                TransponderNumber = passingRecordViewModel.TransponderNumber.Value,
                CarID = passingRecordViewModel.CarID.GetValueOrDefault()
            });

            // A rental record for this type and number copies its color, number and transponder
            // number into the inherited rental properties. That makes IsTransponderRental true and
            // the rental panel the one shown.
            TransponderRental transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(passingRecordViewModel.TransponderType.Value, passingRecordViewModel.TransponderNumber.Value);

            if (transponderRental != null)
            {
                TransponderRentalColor = transponderRental.Color;
                TransponderRentalNumber = transponderRental.Number;
                TransponderRentalTransponderNumber = transponderRental.TransponderNumber;

                // Lists the rental assignments in use for this event, then narrows them to the
                // class of the race currently selected.
                var eventDriverRaceClassTransponderRentalByTypeTransponderNumber = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLIDTypeTransponderNumber(ScoringEngineGlobal.SelectedEvent.LID, transponderRental.Type, transponderRental.TransponderNumber);
                var eventDriverRaceClassTransponderRentalByTypeTransponderNumberByRaceClassLID = eventDriverRaceClassTransponderRentalByTypeTransponderNumber.Where(x => x.RaceClassLID == _raceViewModel.CurrentRaceSelectionRaceViewModel.RaceClassLID).ToList();

                // One assignment in the current class wins. Failing that, one assignment overall
                // is used, or several that all belong to the same driver, in which case the first
                // is used. For example, one driver holding the rental in classes A and B while the
                // race is class C gives two records with one distinct driver, so the class A or B
                // record that comes first is used.
                if (eventDriverRaceClassTransponderRentalByTypeTransponderNumberByRaceClassLID.Count == 1)
                {
                    SetDriverRaceClassForTransponderRental(eventDriverRaceClassTransponderRentalByTypeTransponderNumberByRaceClassLID[0]);

                    EventRegistration eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, eventDriverRaceClassTransponderRentalByTypeTransponderNumberByRaceClassLID[0].DriverLID, eventDriverRaceClassTransponderRentalByTypeTransponderNumberByRaceClassLID[0].RaceClassLID);

                    if (eventRegistration != null)
                    {
                        SetDisplayAndButtonOptions(eventRegistration);
                        RefreshDisplayOptions();
                    }
                    else
                    {
                        SetDisplayAndButtonOptions(null);
                        RefreshDisplayOptions();
                    }
                }
                else if (eventDriverRaceClassTransponderRentalByTypeTransponderNumber.Count == 1 || (eventDriverRaceClassTransponderRentalByTypeTransponderNumber.Count > 1 && eventDriverRaceClassTransponderRentalByTypeTransponderNumber.Select(x => x.DriverLID).Distinct().Count() == 1))
                {
                    SetDriverRaceClassForTransponderRental(eventDriverRaceClassTransponderRentalByTypeTransponderNumber[0]);

                    EventRegistration eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, eventDriverRaceClassTransponderRentalByTypeTransponderNumber[0].DriverLID, eventDriverRaceClassTransponderRentalByTypeTransponderNumber[0].RaceClassLID);

                    if (eventRegistration != null)
                    {
                        SetDisplayAndButtonOptions(eventRegistration);
                        RefreshDisplayOptions();
                    }
                    else
                    {
                        SetDisplayAndButtonOptions(null);
                        RefreshDisplayOptions();
                    }
                }
                else
                {
                    SetDisplayAndButtonOptions(null);
                    RefreshDisplayOptions();
                }

                // Returning here skips the owned-transponder lookup, even when the rental has no
                // assignment.
                return;
            }

            // Matches by type, number and car ID, then narrows to the live race's own class. Note
            // that the rental branch uses the current race selection's class instead.
            var driverRaceClassTransponderByTypeTransponderNumberCarId = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByTypeTransponderNumberCarID(passingRecordViewModel.TransponderType.Value, passingRecordViewModel.TransponderNumber.Value, passingRecordViewModel.CarID);
            var driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass = driverRaceClassTransponderByTypeTransponderNumberCarId.Where(x => x.RaceClassLID == _raceViewModel.RaceClassLID).ToList();

            // The cases are tried in order: one match in this class, one match overall, several in
            // this class, several overall, none. For example, a transponder stored for driver X in
            // classes A and B, in a class B race, has one in-class match, so X and B are chosen.
            // Several matches only list names, and no match starts the cloud lookup.
            if (driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass.Count == 1)
            {
                SetDriverRaceClassForTransponder(driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass[0]);

                EventRegistration? eventRegistration = GetEventRegistration(driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass[0]);
                SetDisplayAndButtonOptions(eventRegistration);

            }
            else if (driverRaceClassTransponderByTypeTransponderNumberCarId.Count == 1)
            {
                SetDriverRaceClassForTransponder(driverRaceClassTransponderByTypeTransponderNumberCarId[0]);

                EventRegistration? eventRegistration = GetEventRegistration(driverRaceClassTransponderByTypeTransponderNumberCarId[0]);
                SetDisplayAndButtonOptions(eventRegistration);
            }
            else if (driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass.Count > 1)
            {
                SetMultipleLocalDriverDisplays(driverRaceClassTransponderByTypeTransponderNumberCarIdByRaceClass);
                SetDisplayAndButtonOptions(null);
            }
            else if (driverRaceClassTransponderByTypeTransponderNumberCarId.Count > 1)
            {
                SetMultipleLocalDriverDisplays(driverRaceClassTransponderByTypeTransponderNumberCarId);
                SetDisplayAndButtonOptions(null);
            }
            else
            {
                BeginLookupOfCloudTransponders();
                SetDisplayAndButtonOptions(null);
            }

            // One display refresh covers all five non-rental branches.
            RefreshDisplayOptions();
        }

        /// <summary>
        /// Frequency-only passings still get a card. The event frequency record is looked up only
        /// when an event is selected, so without one only the raw frequency is shown.
        /// </summary>
        private void LoadVideoFrequency(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel.VideoFrequency == null)
                return;

            VideoFrequency = passingRecordViewModel.VideoFrequency;

            if (ScoringEngineGlobal.SelectedEvent != null)
                _eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, passingRecordViewModel.VideoFrequency.Value);

            SetDisplayAndButtonOptions(null);
            RefreshDisplayOptions();
        }

        /// <summary>
        /// Loads the driver details, then picks the class from the event list. A registration is
        /// fetched only when both were found, and event LID 0 is used when no event is selected.
        /// </summary>
        private void SetDriverRaceClassForTransponderRental(EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental)
        {
            if (eventDriverRaceClassTransponderRental == null)
                return;

            _driver = ScoringEngineGlobal.DataManager.GetDriver(eventDriverRaceClassTransponderRental.DriverLID);
            _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(eventDriverRaceClassTransponderRental.DriverLID);
            _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(eventDriverRaceClassTransponderRental.DriverLID);
            _selectedRaceClass = _raceClasses.FirstOrDefault(x => x.LID == eventDriverRaceClassTransponderRental.RaceClassLID);

            if (_driver != null && _selectedRaceClass != null)
                _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID, _selectedRaceClass.LID);
        }

        /// <summary>
        /// Same resolution as the rental version, driven by an owned driver-class transponder
        /// record.
        /// </summary>
        private void SetDriverRaceClassForTransponder(DriverRaceClassTransponder driverRaceClassTransponder)
        {
            if (driverRaceClassTransponder == null)
                return;

            _driver = ScoringEngineGlobal.DataManager.GetDriver(driverRaceClassTransponder.DriverLID);
            _driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(driverRaceClassTransponder.DriverLID);
            _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driverRaceClassTransponder.DriverLID);
            _selectedRaceClass = _raceClasses.FirstOrDefault(x => x.LID == driverRaceClassTransponder.RaceClassLID);

            if (_driver != null && _selectedRaceClass != null)
                _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, _driver.LID, _selectedRaceClass.LID);
        }

        /// <summary>
        /// Returns null when no event is selected. Otherwise it defers to
        /// GetEventRegistrationIsRegistered with the transponder's driver and class.
        /// </summary>
        private EventRegistration? GetEventRegistration(DriverRaceClassTransponder driverRaceClassTransponder)
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
                return null;

            return ScoringEngineGlobal.DataManager.GetEventRegistrationIsRegistered(driverRaceClassTransponder.DriverLID, ScoringEngineGlobal.SelectedEvent.LID, driverRaceClassTransponder.RaceClassLID);
        }

        /// <summary>
        /// Loads all drivers and classes in two batched calls, then pairs them per transponder
        /// record. Records whose driver or class is missing are skipped, and the list stops at 10
        /// lines in the form "Name [Class]". The new collection replaces the old one through the
        /// property setter.
        /// </summary>
        private void SetMultipleLocalDriverDisplays(List<DriverRaceClassTransponder> driverRaceClassTransponders)
        {
            System.Collections.ObjectModel.ObservableCollection<string> newMultipleLocalDriverDisplays = new System.Collections.ObjectModel.ObservableCollection<string>();

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverRaceClassTransponders.Select(x => x.DriverLID).ToList());
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(driverRaceClassTransponders.Select(x => x.RaceClassLID).ToList());

            foreach (DriverRaceClassTransponder driverRaceClassTransponder in driverRaceClassTransponders)
            {
                Driver driver = drivers.Where(x => x.LID == driverRaceClassTransponder.DriverLID).FirstOrDefault();
                RaceClass raceClass = raceClasses.Where(x => x.LID == driverRaceClassTransponder.RaceClassLID).FirstOrDefault();

                if (driver != null && raceClass != null)
                {
                    string display = string.Format("{0} [{1}]", DisplayHelper.DriverNameDisplay(driver, null, null, null, false, false), raceClass.Name);
                    newMultipleLocalDriverDisplays.Add(display);

                    if (newMultipleLocalDriverDisplays.Count >= 10)
                        break;
                }
            }

            MultipleLocalDriverDisplays = newMultipleLocalDriverDisplays;
        }

        /// <summary>
        /// Does nothing when there is no transponder number. When the cloud API is not verified, it
        /// just clears the waiting flag. Otherwise the request runs on a thread-pool task, so the
        /// constructor is not held up.
        /// </summary>
        private void BeginLookupOfCloudTransponders()
        {
            if (this.TransponderNumber == null)
                return;

            if (ScoringEngineGlobal.CloudWorker.IsAPIVerified == false)
            {
                this.IsWaitingForCloudResponse = false;
                return;
            }

            this.IsWaitingForCloudResponse = true;

            Task.Run(() =>
            {
                // A car ID of 0, which LoadTransponder stores when the passing had none, is sent
                // as null.
                CloudGetDataTransponderLookupRequest request = new CloudGetDataTransponderLookupRequest()
                {
                    data = new CloudGetDataTransponderLookupRequestData()
                    {
                        transponder_number = this.TransponderNumber.Value,
                        car_id = this.CarID == 0 ? null : this.CarID
                    }
                };

                var response = ScoringEngineGlobal.CloudWorker.SendCloudGetDataTransponderLookupRequest(request);

                // The flag is cleared before the response is checked, so the waiting state also
                // ends on an empty or failed response.
                this.IsWaitingForCloudResponse = false;

                if (response?.data?.data == null)
                    return;

                var cloudResponseData = response.data.data;
                List<string> multipleCloudDriverDisplays = new List<string>();

                foreach (var cloudRecord in cloudResponseData)
                {
                    // Each line joins first name, last name, track, class in brackets and
                    // last-used date, in that order.
                    string display = string.Format("{0} {1} {2} [{3}] {4}", cloudRecord.first_name, cloudRecord.last_name, cloudRecord.track_name, cloudRecord.class_name, cloudRecord.date_last_used);
                    multipleCloudDriverDisplays.Add(display);
                }

                // Collection replacement and the panel recompute run on the UI dispatcher. The
                // cloud panel shows only if no driver, class or local list already claimed the
                // card.
                ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                {
                    this.MultipleCloudDriverDisplays = new System.Collections.ObjectModel.ObservableCollection<string>(multipleCloudDriverDisplays);
                    SetDisplayAndButtonOptions(null);
                });
            });
        }

        /// <summary>
        /// Needs an event, a driver and a class; otherwise a null registration is used. The result
        /// is passed only to SetDisplayAndButtonOptions and is not stored in _eventRegistration.
        /// </summary>
        private void RefreshEventRegistration()
        {
            EventRegistration? eventRegistration = null;

            if (ScoringEngineGlobal.SelectedEvent != null && _driver != null && _selectedRaceClass != null)
                eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationIsRegistered(_driver.LID, ScoringEngineGlobal.SelectedEvent.LID, _selectedRaceClass.LID);

            SetDisplayAndButtonOptions(eventRegistration);
            RefreshDisplayOptions();
        }

        /// <summary>
        /// Panels are chosen in this order: rental, then a known driver or class, then several
        /// local matches, then cloud matches, and otherwise the single-driver panel with nothing
        /// filled in. Buttons then depend on the registration, the selected round and the live
        /// entries. Change Driver is always visible, and Switch Race Class shows whenever the
        /// selected class differs from the race's class, including when it is null.
        /// </summary>
        private void SetDisplayAndButtonOptions(EventRegistration? eventRegistration)
        {
            if (IsTransponderRental)
            {
                IsTransponderRentalDisplayVisible = true;
                IsSingleDriverDisplayVisible = false;
                IsMultipleLocalDriversDisplayVisible = false;
                IsCloudDriversDisplayVisible = false;
            }
            else if (_driver != null || _selectedRaceClass != null)
            {
                IsTransponderRentalDisplayVisible = false;
                IsSingleDriverDisplayVisible = true;
                IsMultipleLocalDriversDisplayVisible = false;
                IsCloudDriversDisplayVisible = false;
            }
            else if (_multipleLocalDriverDisplays.Count > 0)
            {
                IsTransponderRentalDisplayVisible = false;
                IsSingleDriverDisplayVisible = false;
                IsMultipleLocalDriversDisplayVisible = true;
                IsCloudDriversDisplayVisible = false;
            }
            else if (_multipleCloudDriverDisplays.Count > 0)
            {
                IsTransponderRentalDisplayVisible = false;
                IsSingleDriverDisplayVisible = false;
                IsMultipleLocalDriversDisplayVisible = false;
                IsCloudDriversDisplayVisible = true;
            }
            else
            {
                IsTransponderRentalDisplayVisible = false;
                IsSingleDriverDisplayVisible = true;
                IsMultipleLocalDriversDisplayVisible = false;
                IsCloudDriversDisplayVisible = false;
            }

            if (eventRegistration == null)
            {
                // Without a registration, Set To Driver appears only when a live entry has the
                // same driver and class. When _driver or _selectedRaceClass is null, the lifted
                // comparison is false, so no entry matches.
                if (_raceViewModel.RaceEntryLiveViewModels.Where(x => x.Driver.LID == _driver?.LID && x.RaceClassLID == _selectedRaceClass?.LID).FirstOrDefault() != null)
                {
                    IsButtonSetToDriverVisible = true;
                    IsButtonChangeDriverVisible = true;
                    IsButtonSwitchRaceClassVisible = _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                    IsButtonRegisterDriverAddToRaceVisible = false;
                    IsButtonAddDriverToRaceVisible = false;
                    IsButtonMoveDriverToRaceVisible = false;
                }
                else
                {
                    IsButtonSetToDriverVisible = false;
                    IsButtonChangeDriverVisible = true;
                    IsButtonSwitchRaceClassVisible = _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                    // Register-and-add needs both a driver and a class resolved.
                    IsButtonRegisterDriverAddToRaceVisible = _driver != null && _selectedRaceClass != null;
                    IsButtonAddDriverToRaceVisible = false;
                    IsButtonMoveDriverToRaceVisible= false;
                }
            }
            else
            {
                // With a registration but no selected round, only Change Driver and Switch Race
                // Class can show.
                if (ScoringEngineGlobal.SelectedRound == null)
                {
                    IsButtonSetToDriverVisible = false;
                    IsButtonChangeDriverVisible = true;
                    IsButtonSwitchRaceClassVisible = _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                    IsButtonRegisterDriverAddToRaceVisible = false;
                    IsButtonAddDriverToRaceVisible = false;
                    IsButtonMoveDriverToRaceVisible = false;
                }
                else
                {
                    // Within a round, the choice goes in order: Set To Driver when the
                    // registration is already a live entry, Move when the registration has an
                    // entry in another race of this round, and Add otherwise.
                    if (_raceViewModel.RaceEntryLiveViewModels.Where(x => x.Driver.LID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault() != null)
                    {
                        IsButtonSetToDriverVisible = true;
                        IsButtonChangeDriverVisible = true;
                        IsButtonSwitchRaceClassVisible = _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                        IsButtonRegisterDriverAddToRaceVisible = false;
                        IsButtonAddDriverToRaceVisible = false;
                        IsButtonMoveDriverToRaceVisible = false;
                    }
                    else if (ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDEventRegistrationLID(ScoringEngineGlobal.SelectedRound.LID, eventRegistration.LID).Any())
                    {
                        IsButtonSetToDriverVisible = false;
                        IsButtonChangeDriverVisible = true;
                        IsButtonSwitchRaceClassVisible = _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                        IsButtonRegisterDriverAddToRaceVisible = false;
                        IsButtonAddDriverToRaceVisible = false;
                        IsButtonMoveDriverToRaceVisible = true;
                    }
                    else
                    {
                        IsButtonSetToDriverVisible = false;
                        IsButtonChangeDriverVisible = true;
                        IsButtonSwitchRaceClassVisible= _selectedRaceClass?.LID != _raceViewModel.RaceClassLID;
                        IsButtonRegisterDriverAddToRaceVisible = false;
                        IsButtonAddDriverToRaceVisible = true;
                        IsButtonMoveDriverToRaceVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Raises change notifications for the transponder, rental, frequency, driver, country and
        /// class displays after the underlying fields change. The colors, permanent number and
        /// picture are not included.
        /// </summary>
        private void RefreshDisplayOptions()
        {
            NotifyPropertyChanged("TransponderDisplay");
            NotifyPropertyChanged("TransponderRentalColor");
            NotifyPropertyChanged("TransponderRentalTransponderNumber");
            NotifyPropertyChanged("TransponderRentalDisplay");
            NotifyPropertyChanged("FrequencyName");
            NotifyPropertyChanged("FrequencyColor");
            NotifyPropertyChanged("DriverPictureVisible");
            NotifyPropertyChanged("CountryFlagVisible");
            NotifyPropertyChanged("Country");
            NotifyPropertyChanged("CountryToolTip");
            NotifyPropertyChanged("DriverName");
            NotifyPropertyChanged("SelectedRaceClass");
        }

        /// <summary>
        /// The highlight uses the race's lap-crossed color for as long as the two-second countdown
        /// stays positive.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            if (_hitTimerSecondsRemaining.TotalSeconds > 0)
                this.BackgroundColor = _raceViewModel.ColorLapCrossed;
            else
                this.BackgroundColor = "White";
        }

        /// <summary>
        /// Time is added up only while the inherited AverageLap has a value. The color is Pink past
        /// the rounded average, Orange past 75 percent of it, and LightGreen below that. For
        /// example, an average of 41.6 gives a maximum of 42: 35 s is over 31.5, so Orange, and 43
        /// s is Pink. With no average, elapsed time is not added and the bar turns gray.
        /// </summary>
        private void UpdateProgressBar(TimeSpan timeElapsed)
        {
            if (base.AverageLap != null)
            {
                _progressBarTime = _progressBarTime.Add(timeElapsed);

                _progressBarValue = _progressBarTime.TotalSeconds;
                _progressBarMaximum = (double)Math.Round(base.AverageLap.Value);

                NotifyPropertyChanged("ProgressBarWidth");

                if (_progressBarValue > _progressBarMaximum)
                {
                    this.ProgressBarColor = "Pink";
                }
                else if (_progressBarValue > _progressBarMaximum * 0.75)
                {
                    this.ProgressBarColor = "Orange";
                }
                else
                {
                    this.ProgressBarColor = "LightGreen";
                }
            }
            else
            {
                _progressBarValue = 0;
                _progressBarMaximum = 0;
                NotifyPropertyChanged("ProgressBarWidth");
                this.ProgressBarColor = "Gray";
            }
        }

        #endregion

        #region Commands

        public ICommand SetToDriverCommand
        {
            get
            {
                if (_setToDriverCommand == null)
                {
                    _setToDriverCommand = new CommandStub();
                    _setToDriverCommand.OnExecuting += new CommandStub.ExecutingEventHandler(setToDriverCommand_OnExecuting);
                }
                return _setToDriverCommand;
            }
        }

        /// <summary>
        /// Finds the first live entry with this driver, whatever its class, and passes this card to
        /// it as a transponder slot drag-drop.
        /// </summary>
        private void setToDriverCommand_OnExecuting(object parameter)
        {
            RaceEntryLiveViewModel raceEntryLiveViewModel = _raceViewModel.RaceEntryLiveViewModels.Where(x => x.Driver.LID == _driver.LID).FirstOrDefault();

            if (raceEntryLiveViewModel != null)
                raceEntryLiveViewModel.DragDropRaceLiveTransponderSlotViewModel(this);
        }

        public ICommand ChangeDriverCommand
        {
            get
            {
                if (_changeDriverCommand == null)
                {
                    _changeDriverCommand = new CommandStub();
                    _changeDriverCommand.OnExecuting += new CommandStub.ExecutingEventHandler(changeDriverCommand_OnExecuting);
                }
                return _changeDriverCommand;
            }
        }

        /// <summary>
        /// Asks the live race to open driver assignment for this card's transponder, car ID and
        /// frequency.
        /// </summary>
        private void changeDriverCommand_OnExecuting(object parameter)
        {
            _raceViewModel.AssignDriverDisplay(this.TransponderNumber, this.CarID, this.VideoFrequency);
        }

        public ICommand SwitchRaceClassCommand
        {
            get
            {
                if (_switchRaceClassCommand == null)
                {
                    _switchRaceClassCommand = new CommandStub();
                    _switchRaceClassCommand.OnExecuting += new CommandStub.ExecutingEventHandler(switchRaceClassCommand_OnExecuting);
                }
                return _switchRaceClassCommand;
            }
        }

        /// <summary>
        /// Moves the selection to the live race's own class, which recomputes the registration and
        /// buttons.
        /// </summary>
        private void switchRaceClassCommand_OnExecuting(object parameter)
        {
            if (_raceViewModel == null)
                return;

            SetRaceClass(_raceViewModel.RaceClassLID);
        }

        public ICommand AddDriverToRaceCommand
        {
            get
            {
                if (_addDriverToRaceCommand == null)
                {
                    _addDriverToRaceCommand = new CommandStub();
                    _addDriverToRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addDriverToRaceCommand_OnExecuting);
                }
                return _addDriverToRaceCommand;
            }
        }

        /// <summary>
        /// Each guard shows a message and stops: round, race selection, race state, resolved driver
        /// and class, duplicate entry in the same class, duplicate in another class unless the plan
        /// allows it and the user agrees, class part of the event, and the class rules. Only then
        /// does it save transponder records, get a registration, clear the driver from another
        /// race, and create the entry.
        /// </summary>
        private void addDriverToRaceCommand_OnExecuting(object parameter)
        {
            if (_raceViewModel.CurrentRound == null)
                return;

            if (_raceViewModel.CurrentRaceSelectionRaceViewModel == null)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"A {DisplayHelper.DriverDisplay(false, false)} can not be added when there is no race selected.  Go to Heats/Main to create a race.");
                return;
            }

            if (_raceViewModel.RaceState == RaceState.BumpUpSelection || _raceViewModel.RaceState == RaceState.RaceFinished)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"The race is complete and the {DisplayHelper.DriverDisplay(false, false)} can no longer be added to the race on this screen.  Go to Heats/Main to add {DisplayHelper.DriverDisplay(false, true)} to completed races.");
                return;
            }

            // LID 0 counts as unresolved, the same as a null driver or class.
            if (_driver == null || _selectedRaceClass == null || _driver.LID == 0 || _selectedRaceClass.LID == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"This transponder is not tied to a valid {DisplayHelper.DriverDisplay(false, false)} and race class, so it can not be added as a new entry into this race.");
                return;
            }

            if (_raceViewModel.RaceEntryLiveViewModels.Where(x => x.Driver.LID == _driver.LID && x.RaceClassLID == _selectedRaceClass.LID).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"This {DisplayHelper.DriverDisplay(false, false)} is already in the race for this class and can not be added again.");
                return;
            }

            if (_raceViewModel.RaceEntryLiveViewModels.Where(x => x.Driver.LID == _driver.LID).Any())
            {
                if (PlanTypeHelper.IsSameDriverInSameRaceAllowed())
                {
                    if (!ScoringEngineGlobal.ShowYesNoQuestionMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"This {DisplayHelper.DriverDisplay(false, false)} is already in this race but for a different class.  Do you still want to add the {DisplayHelper.DriverDisplay(false, false)}?"))
                        return;
                }
                else
                {
                    ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", $"This {DisplayHelper.DriverDisplay(false, false)} is already in this race but for a different class.");
                    return;
                }
            }

            if (ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _selectedRaceClass.LID) == null)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Add {DisplayHelper.DriverDisplay(true, false)}", "This race class is not a part of this event.");
                return;
            }

            // In a best-qualifier combined-classes event a different class is refused outright. In
            // any other event the user is asked to confirm.
            if (_raceViewModel.RaceClassLID != _selectedRaceClass.LID && ScoringEngineGlobal.SelectedEvent.Type == EventType.Best_Qualifier_for_Combined_Classes)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Driver With Different Race Class", $"In a best qualifier combined classes event you cannot move a registration entry of class [{_selectedRaceClass.Name}] into a race of class [{_raceViewModel.Name}].  The race classes must be the same.");
                return;
            }

            if (_raceViewModel.RaceClassLID != _selectedRaceClass.LID)
            {
                if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Add Driver With Different Race Class", $"Are you sure you want to move a registration entry of class [{_selectedRaceClass.Name}] into a race of class [{_raceViewModel.Name}]?"))
                    return;
            }

            // Only one of these two acts: the first handles owned transponders, the second handles
            // rentals.
            AddDriverRaceClassTransponderToDriver();
            AddEventDriverRaceClassTransponderRentalToDriver();

            // Returns null when the plan's registration limit would be exceeded, and the add stops
            // there.
            EventRegistration eventRegistration = CreateObtainEventRegistration();

            if (eventRegistration == null)
                return;

            if (!VerifiedOKToMoveAndRemoveResultsInRound(eventRegistration))
                return;

            // The new car number is one more than the highest in the race, or 1 when the race is
            // empty. For example, numbers 1, 2 and 5 give 6.
            long carNumber = 1;

            if (_raceViewModel.RaceEntryLiveViewModels.Count > 0)
                carNumber = _raceViewModel.RaceEntryLiveViewModels.Max(x => x.CarNumber) + 1;

            // In the Professional edition, a passing with no frequency gets the first event
            // frequency that no live entry uses. For example, with event frequencies A, B and C
            // and A taken, B is used. If all are taken, it stays null.
            long? defaultVideoFrequency = VideoFrequency;

            if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Professional)
            {
                if (VideoFrequency == null)
                {
                    var availableFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
                    var defaultBandAndChannelsInMarshaling = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

                    var usedVideoFrequencies = availableFrequencies.Where(x => _raceViewModel.RaceEntryLiveViewModels.Select(y => y.VideoFrequency).Contains(x.Frequency)).ToList();
                    var unusedVideoFrequencies = availableFrequencies.Except(usedVideoFrequencies).ToList();

                    if (unusedVideoFrequencies.Count > 0)
                        defaultVideoFrequency = unusedVideoFrequencies[0].Frequency;
                }
            }

            // The change is flagged when the frequency from a prior main race differs from the
            // chosen default. When there is no prior main frequency, the driver's entry in the
            // last round is compared instead. In both cases a null default never flags.
            bool isLastMinuteVideoFrequencyChange = false;

            long? newVideoFrequency = FPVFrequencyHelper.GetVideoFrequencyFromPriorMainRace(eventRegistration.LID, ScoringEngineGlobal.SelectedRace);

            if (newVideoFrequency != null)
            {
                if (newVideoFrequency != null && defaultVideoFrequency != null && newVideoFrequency != defaultVideoFrequency)
                {
                    isLastMinuteVideoFrequencyChange = true;
                }
            }
            else
            {
                RaceEntry priorRoundRaceEntry = RoundHelper.GetLastRoundRaceEntries(ScoringEngineGlobal.SelectedRound.LID).Where(x => x.EventRegistrationLID == eventRegistration.LID).FirstOrDefault();

                if (priorRoundRaceEntry != null && defaultVideoFrequency != null && priorRoundRaceEntry.VideoFrequency != defaultVideoFrequency)
                {
                    isLastMinuteVideoFrequencyChange = true;
                }
            }

            // The order number is one past the current live entry count. The rental fields come
            // from this card, and every remaining value is passed as its null, false or zero
            // default.
            RaceEntry newRaceEntry = ScoringEngineGlobal.DataManager.CreateRaceEntry(_raceViewModel.CurrentRaceSelectionRaceViewModel.RaceLID, eventRegistration.LID, _raceViewModel.RaceEntryLiveViewModels.Count + 1, carNumber,
                this.TransponderRentalColor, this.TransponderRentalNumber, this.TransponderRentalTransponderNumber,
                this.GPSTransponderRentalColor, this.GPSTransponderRentalNumber, this.GPSTransponderRentalTransponderNumber, isLastMinuteVideoFrequencyChange, defaultVideoFrequency,
                null, null, null, false, null, false, false, false, false,
                null, null, null, null, null, null, null, null, null, null, null, 0, 0, 0, 0, 0, 0, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, 0, 0);

            // Loads the entry with the original passing record, closes the drivers flyout, and
            // removes this card by transponder, car ID and frequency.
            _raceViewModel.LoadRaceEntryIntoRaceEntryLiveViewModel(newRaceEntry, _passingRecordViewModel);

            _raceViewModel.IsDriversFlyoutVisible = false;
            _raceViewModel.DismissUnknownDecoderPassingRecordViewModel(this.TransponderNumber, this.CarID, this.VideoFrequency);

            // A count of 1 means this was the race's first entry, so the round's race add or
            // remove notification is raised.
            if (_raceViewModel.RaceEntryLiveViewModels.Count == 1)
                ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
        }

        public ICommand DismissCommand
        {
            get
            {
                if (_dismissCommand == null)
                {
                    _dismissCommand = new CommandStub();
                    _dismissCommand.OnExecuting += new CommandStub.ExecutingEventHandler(dismissCommand_OnExecuting);
                }
                return _dismissCommand;
            }
        }

        /// <summary>
        /// Closes the drivers flyout and asks the race to drop the card matching this transponder,
        /// car ID and frequency.
        /// </summary>
        private void dismissCommand_OnExecuting(object parameter)
        {
            _raceViewModel.IsDriversFlyoutVisible = false;
            _raceViewModel.DismissUnknownDecoderPassingRecordViewModel(this.TransponderNumber, this.CarID, this.VideoFrequency);
        }

        #endregion

        #region Commands Support Methods

        /// <summary>
        /// For owned transponders only. It marks the matching record for this driver, class and
        /// type as primary, clears primary on every other record, and creates a primary record if
        /// none matched.
        /// </summary>
        private void AddDriverRaceClassTransponderToDriver()
        {
            if (this.IsTransponderRental == true)
                return;

            if (this.TransponderType == null)
                return;

            // Both values come from the same first transponder, so they are null together or set
            // together.
            if (this.TransponderNumber == null && this.CarID == null)
                return;

            var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(this._driver.LID, this._selectedRaceClass.LID, this.TransponderType.Value).ToList();
            bool isTransponderIncludedInDriverRaceClassTransponders = false;

            foreach (DriverRaceClassTransponder driverRaceClassTransponder in driverRaceClassTransponders)
            {
                if (driverRaceClassTransponder.TransponderNumber == this.TransponderNumber && driverRaceClassTransponder.CarID == this.CarID)
                {
                    driverRaceClassTransponder.IsPrimary = true;
                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);

                    isTransponderIncludedInDriverRaceClassTransponders = true;
                }
                else
                {
                    if (driverRaceClassTransponder.IsPrimary == true)
                    {
                        driverRaceClassTransponder.IsPrimary = false;
                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);
                    }
                }
            }

            if (!isTransponderIncludedInDriverRaceClassTransponders)
            {
                ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(this._driver.LID, this._selectedRaceClass.LID, this.TransponderType.Value, true, this.TransponderNumber.Value, this.CarID.Value);
            }
        }

        /// <summary>
        /// For rentals only, and only when the event fixes rental inventory to drivers. It clears
        /// every in-use flag for this driver, class and type, then marks this rental in use,
        /// creating the record if it is missing.
        /// </summary>
        private void AddEventDriverRaceClassTransponderRentalToDriver()
        {
            if (this.IsTransponderRental == false)
                return;

            if (this.TransponderType == null)
                return;

            if (this.TransponderNumber == null && this.CarID == null)
                return;

            if (this.TransponderRentalColor == null || this.TransponderRentalNumber == null)
                return;

            if (ScoringEngineGlobal.SelectedEvent?.TransponderRentalDistributionType != TransponderRentalDistributionType.InventoryFixedToDriver)
                return;

            TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(ScoringEngineGlobal.SelectedEvent.LID, this._driver.LID, this._selectedRaceClass.LID, this.TransponderType.Value);
            var eventDriverRaceClassTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalByEventLIDDriverLIDRaceClassLIDTypeTransponderNumber(ScoringEngineGlobal.SelectedEvent.LID, this._driver.LID, this._selectedRaceClass.LID, this.TransponderType.Value, this.TransponderNumber.Value);

            if (eventDriverRaceClassTransponderRental != null)
            {
                eventDriverRaceClassTransponderRental.InUse = true;
                ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRental);
            }
            else
            {
                ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(ScoringEngineGlobal.SelectedEvent.LID, this._driver.LID, this._selectedRaceClass.LID, this.TransponderType.Value, this.TransponderRentalColor.Value, this.TransponderRentalNumber.Value, this.TransponderNumber.Value, true, false, false, null);
            }
        }

        /// <summary>
        /// An existing registration that is already registered is returned unchanged, with no limit
        /// check. An unregistered one, or a new one, must fit the plan limit. For example, with a
        /// limit of 50 and 50 registered, 50 + 1 &gt; 50, so the dialog shows and null is returned.
        /// Each change queues the event's entry list for the cloud.
        /// </summary>
        private EventRegistration CreateObtainEventRegistration()
        {
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent.LID);
            var eventRegistration = eventRegistrations.Where(x => x.DriverLID == _driver.LID && x.RaceClassLID == _selectedRaceClass.LID).FirstOrDefault();

            if (eventRegistration != null)
            {
                if (eventRegistration.IsRegistered == false)
                {
                    if (eventRegistrations.Where(x => x.IsRegistered).Count() + 1 > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
                    {
                        PlanTypeHelper.ShowEventRegistrationNotAllowedDialog();
                        return null;
                    }

                    eventRegistration.IsRegistered = true;
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);

                    CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                }
            }
            else
            {
                if (eventRegistrations.Where(x => x.IsRegistered).Count() + 1 > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
                {
                    PlanTypeHelper.ShowEventRegistrationNotAllowedDialog();
                    return null;
                }

                DriverRaceClassCarInformation? driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(_driver.LID, _selectedRaceClass.LID);

                // Missing car information is created with an empty permanent number and default
                // colors, and the new registration takes its car details from it.
                if (driverRaceClassCarInformation == null)
                    driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(_driver.LID, _selectedRaceClass.LID, string.Empty, "#000000", "#FFFFFF", null, null, null, null);

                eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(ScoringEngineGlobal.SelectedEvent.LID, _selectedRaceClass.LID, _driver.LID, false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null, null, null, _driver.TeamName, driverRaceClassCarInformation.PermanentNumber, driverRaceClassCarInformation.PrimaryColor, driverRaceClassCarInformation.SecondaryColor, driverRaceClassCarInformation.GlobalManufacturerID, driverRaceClassCarInformation.GlobalChassisManufacturerID, driverRaceClassCarInformation.ModelName, driverRaceClassCarInformation.ModelYear, _driverProfile.Hometown, _driverProfile.Sponsors);

                CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
            }

            return eventRegistration;
        }

        /// <summary>
        /// Looks at this registration's entries in the current round; with none, the add may go
        /// ahead. In a main event, the add is refused only when an active race of a different class
        /// with the same main letter already holds the registration. Otherwise the first entry's
        /// race decides. A finished race needs confirmation before the result is deleted and
        /// positions, points and completion are recomputed; an unfinished race needs confirmation
        /// before the entry is deleted.
        /// </summary>
        private bool VerifiedOKToMoveAndRemoveResultsInRound(EventRegistration eventRegistration)
        {
            if (eventRegistration == null)
                return true;

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(_raceViewModel.CurrentRound.LID);
            raceEntries = raceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();

            if (raceEntries.Count == 0)
                return true;

            if (_raceViewModel.CurrentRound.Type == RoundType.Main_Event)
            {
                if (ScoringEngineGlobal.DataManager.GetRacesActiveByEventLIDRoundLIDEventRegistrationLID(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedRound.LID, eventRegistration.LID).Where(x => x.RaceClassLID != _raceViewModel.CurrentRaceSelectionRaceViewModel.RaceClassLID).Where(x => x.MainLetter == _raceViewModel.CurrentRaceSelectionRaceViewModel.MainLetter).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add Error", $"This registration is already in a {DisplayHelper.RaceInformationDisplay(_raceViewModel.CurrentRaceSelectionRaceViewModel.Race, false)} for a different class and can not be added to this race.");
                    return false;
                }

                return true;
            }
            else
            {
                Race race = ScoringEngineGlobal.DataManager.GetRace(raceEntries[0].RaceLID);

                if (race.IsComplete)
                {
                    const string messageTitle = "Add {0} From Another Completed Race";
                    const string messageText = "This {0} has already finished Race #{1} running {2} this round.\n\nIf you continue, the {0}'s result will be deleted and the race will be resorted:\n\n{3}\n\nAre you sure you'd like to add the {0} to this race?";

                    if (ScoringEngineGlobal.ShowYesNoWarningMessage(string.Format(messageTitle, DisplayHelper.DriverDisplay(true, false)), string.Format(messageText, DisplayHelper.DriverDisplay(false, false), race.OrderNumber, _selectedRaceClass.Name, DisplayHelper.RaceResult(raceEntries[0].IsDisqualified, raceEntries[0].CompletedLaps, raceEntries[0].CompletedTime, raceEntries[0].IsDidNotStart, raceEntries[0].IsFalseStart, raceEntries[0].IsDidNotFinish, null, true))))
                    {
                        // After the entry is deleted, race positions, lap positions and points are
                        // recomputed, then the round and event completion flags, all for the race
                        // that held the entry.
                        RaceHelper.DeleteRaceEntryFromRace(raceEntries[0].LID);
                        RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, raceEntries[0].RaceLID);
                        RaceHelper.UpdateRaceLapPositions(raceEntries[0].RaceLID);
                        PointsHelper.UpdateRace(raceEntries[0].RaceLID);
                        RoundHelper.UpdateRoundCheckIsComplete(ScoringEngineGlobal.SelectedRound.LID);
                        ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (ScoringEngineGlobal.ShowYesNoWarningMessage($"Add {DisplayHelper.DriverDisplay(true, false)} From Another Race", $"This {DisplayHelper.DriverDisplay(false, false)} is already in Race #{race.OrderNumber} running {_selectedRaceClass.Name} this round.\n\nIf you continue, the {DisplayHelper.DriverDisplay(false, false)} will be removed from that race.  Are you sure you'd like to add the {DisplayHelper.DriverDisplay(false, false)} to this race?"))
                    {
                        ScoringEngineGlobal.DataManager.BulkDeleteRaceEntry(raceEntries[0]);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        #endregion

        #region IDataErrorInfo members

        /// <summary>
        /// Always empty, so the object reports no object-level error.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty message for every property name, so the indexer never reports a
        /// validation error.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationMessage = string.Empty;

            return validationMessage;
        }

        #endregion
    }
}
