/*
 * Wraps one stored practice session for an editor grid. Initialize copies the PracticeSession
 * model and its lap, sector, pit stop, speed trap and joker lane rows into the inherited
 * PracticeSessionViewModel state and child collections. Edits made through the setters in this
 * class mark the session dirty, and Save then writes the state and every child row back through
 * ScoringEngineGlobal.DataManager inside the caller's transactionDbContext.
 * AddPassingRecordViewModel runs a passing record through TimingEngineManager using the owning
 * EditorPracticeEditorViewModel's settings, merges the resulting records and recomputes
 * statistics. The owning editor is also called back when selection changes and when a
 * recalculation is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// TimingEngineManager receives instances of this class cast to PracticeSessionViewModel. This
    /// class adds dirty tracking, selection, driver display data and persistence on top of that
    /// base.
    /// </summary>
    public class EditorPracticeSessionViewModel : PracticeSessionViewModel
    {
        /// <summary>
        /// The stored model that this view model is loaded from and written back to. IsPrivate,
        /// TrackLID and EventLID read and write it directly rather than keeping their own copy.
        /// </summary>
        private PracticeSession _practiceSession;
        /// <summary>
        /// The owning editor. It supplies the timing settings used by AddPassingRecordViewModel and
        /// receives selection and recalculation callbacks. It must be set before IsSelected
        /// changes, because that setter calls into it.
        /// </summary>
        private EditorPracticeEditorViewModel _editorPracticeEditorViewModel;
        /// <summary>
        /// Set by the edit setters of this class. Save writes nothing while it is false.
        /// </summary>
        private bool _isDirty;
        private bool _isRecalculated;
        private bool _isSelected;
        /// <summary>
        /// Source of DriverPicture and DriverName. UnassignDriver sets it to null.
        /// </summary>
        private Driver _driver;
        private Country _country;
        /// <summary>
        /// Source of RaceClassName. UnassignDriver leaves it in place.
        /// </summary>
        private RaceClass _raceClass;

        /// <summary>
        /// Key of the stored session. Save passes it to every child Create call so the new rows
        /// belong to this session.
        /// </summary>
        public long PracticeSessionLID
        {
            get
            {
                return _practiceSession.LID;
            }
        }

        public bool IsPrivate
        {
            get
            {
                return _practiceSession.IsPrivate;
            }
            set
            {
                // The equality test means that assigning the current value, as Initialize does,
                // leaves _isDirty and both IsEdited flags untouched.
                if (_practiceSession.IsPrivate != value)
                {
                    // The view model and the model are both flagged as edited, and _isDirty is set
                    // so that the next Save writes the session.
                    _isDirty = true;
                    base.IsEdited = true;
                    _practiceSession.IsEdited = true;
                    _practiceSession.IsPrivate = value;
                    NotifyPropertyChanged("IsPrivate");
                }
            }
        }

        public long TrackLID
        {
            get
            {
                return _practiceSession.TrackLID;
            }
            set
            {
                // Writes straight to the model without setting _isDirty or IsEdited, so a change
                // made only here does not by itself cause Save to write.
                if (_practiceSession.TrackLID != value)
                {
                    _practiceSession.TrackLID = value;
                    NotifyPropertyChanged("TrackLID");
                }
            }
        }

        public long? EventLID
        {
            get
            {
                return _practiceSession.EventLID;
            }
            set
            {
                // Lifted != on long? counts a change between null and a value, so clearing the
                // event is treated as a change and notifies.
                if (_practiceSession.EventLID != value)
                {
                    _practiceSession.EventLID = value;
                    NotifyPropertyChanged("EventLID");
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            // Lets outside code set or clear the flag with a notification. The other setters in
            // this class assign _isDirty directly, so their changes raise no IsDirty notification.
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    NotifyPropertyChanged("IsDirty");
                }
            }
        }

        public bool IsRecalculated
        {
            get
            {
                return _isRecalculated;
            }
            set
            {
                if (_isRecalculated != value)
                {
                    _isRecalculated = value;
                    NotifyPropertyChanged("IsRecalculated");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Ignoring equal values keeps the parent refresh below from running when the value
                // has not changed.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    // Runs after _isSelected is updated, so the parent's select-all state is
                    // computed with this session's new value.
                    _editorPracticeEditorViewModel.RefreshIsSelectAllChecked();
                }
            }
        }

        public Byte[] DriverPicture
        {
            get
            {
                // Returns null when no driver is assigned, including after UnassignDriver.
                return _driver?.Picture;
            }
        }

        public Country Country
        {
            get
            {
                return _country;
            }
        }

        public string CountryToolTip
        {
            get
            {
                // Returns an empty string rather than null when there is no country, so a bound
                // tooltip always gets a string.
                if (_country != null)
                {
                    return _country.Name;
                }

                return String.Empty;
            }
        }

        public string DriverName
        {
            get
            {
                // Recomputed on every read, so the notification raised by UnassignDriver makes
                // views read it again from the cleared _driver.
                return DisplayHelper.DriverNameDisplay(_driver, null, null, null, false, false);
            }
        }

        public string RaceClassName
        {
            get
            {
                // Returns an empty string rather than null when there is no race class.
                if (_raceClass == null)
                {
                    return String.Empty;
                }

                return _raceClass.Name;
            }
        }

        public string TransponderDisplay
        {
            get
            {
                // Built from the model's TransponderNumber and CarID rather than the inherited
                // properties. Until Save copies those properties back, it shows the stored values.
                return DisplayHelper.DriverTransponderDisplay(_practiceSession.TransponderNumber, _practiceSession.CarID);
            }
        }

        /// <summary>
        /// Hides the base property with new instead of overriding it. Writes through this type mark
        /// the session dirty and edited. Writes through a PracticeSessionViewModel reference, such
        /// as the one TimingEngineManager receives, reach the base setter and skip that marking.
        /// Initialize uses base. for the same reason, so loading is not treated as an edit.
        /// </summary>
        public new long CompletedLaps
        {
            get
            {
                return base.CompletedLaps;
            }
            set
            {
                // Equal values are ignored, so entering the same lap count again does not dirty
                // the row.
                if (base.CompletedLaps != value)
                {
                    _isDirty = true;
                    base.IsEdited = true;
                    base.CompletedLaps = value;
                    NotifyPropertyChanged("CompletedLaps");
                }
            }
        }

        public new decimal CompletedTime
        {
            get
            {
                return base.CompletedTime;
            }
            set
            {
                // Same rule as CompletedLaps: the session is dirty and edited only when the
                // decimal value actually differs.
                if (base.CompletedTime != value)
                {
                    _isDirty = true;
                    base.IsEdited = true;
                    base.CompletedTime = value;
                    NotifyPropertyChanged("CompletedTime");
                }
            }
        }

        public new decimal? FastestLap
        {
            get
            {
                return base.FastestLap;
            }
            set
            {
                // Lifted != on decimal? treats null and a value as different. For example, null to
                // 12.345 counts as a change, while 12.345 to 12.345 does not.
                if (base.FastestLap != value)
                {
                    _isDirty = true;
                    base.IsEdited = true;
                    base.FastestLap = value;
                    NotifyPropertyChanged("FastestLap");
                }
            }
        }

        public new decimal? Top3Consecutive
        {
            get
            {
                return base.Top3Consecutive;
            }
            set
            {
                // Follows the same nullable comparison and dirty marking as FastestLap.
                if (base.Top3Consecutive != value)
                {
                    _isDirty = true;
                    base.IsEdited = true;
                    base.Top3Consecutive = value;
                    NotifyPropertyChanged("Top3Consecutive");
                }
            }
        }

        public new decimal? FastestSpeedTrapKPH
        {
            get
            {
                return base.FastestSpeedTrapKPH;
            }
            set
            {
                // Follows the same nullable comparison and dirty marking as FastestLap. Initialize
                // sets the base value directly.
                if (base.FastestSpeedTrapKPH != value)
                {
                    _isDirty = true;
                    base.IsEdited = true;
                    base.FastestSpeedTrapKPH = value;
                    NotifyPropertyChanged("FastestSpeedTrapKPH");
                }
            }
        }

        /// <summary>
        /// Takes the stored session, its child rows and the display lookups. Country and race class
        /// may be null, because their display properties handle it. Initialize walks all five
        /// lists, so none of them may be null.
        /// </summary>
        public EditorPracticeSessionViewModel(EditorPracticeEditorViewModel editorPracticeEditorViewModel, PracticeSession practiceSession, List<PracticeLap> practiceLaps, List<PracticeSector> practiceSectors, List<PracticePitStop> practicePitStops, List<PracticeSpeedTrap> practiceSpeedTraps, List<PracticeJokerLane> practiceJokerLanes, Driver driver, Country country, RaceClass raceClass)
        {
            _editorPracticeEditorViewModel = editorPracticeEditorViewModel;
            // Assigned to the field rather than through IsSelected, so construction raises no
            // notification and does not call the parent's RefreshIsSelectAllChecked.
            _isSelected = false;
            _practiceSession = practiceSession;
            _driver = driver;
            _country = country;
            _raceClass = raceClass;
            // Runs last because it reads _practiceSession. The setters it uses either compare
            // against the model's own values or are bypassed with base., so a new instance starts
            // with _isDirty false.
            Initialize(practiceLaps, practiceSectors, practicePitStops, practiceSpeedTraps, practiceJokerLanes);
        }

        public void RecalculateSession()
        {
            // Passes this instance to the owning editor, which performs the recalculation.
            _editorPracticeEditorViewModel.RecalculateSession(this);
        }

        public void UnassignDriver(ScoringEngineDbContext transactionDbContext)
        {
            // Only the driver key on the model is cleared, and the race class reference is kept.
            // The update is written at once through DataManager in the caller's context,
            // regardless of _isDirty and independent of Save.
            _practiceSession.DriverLID = null;
            ScoringEngineGlobal.DataManager.UpdatePracticeSession(_practiceSession, transactionDbContext);

            // Cleared after the update, so the display properties below return null or empty when
            // they are read again.
            _driver = null;
            _country = null;

            // Raised for each property derived from _driver or _country, so bound views read them
            // again.
            NotifyPropertyChanged("DriverPicture");
            NotifyPropertyChanged("DriverName");
            NotifyPropertyChanged("Country");
            NotifyPropertyChanged("CountryToolTip");
        }

        public void Save(ScoringEngineDbContext transactionDbContext)
        {
            // Returns without writing unless an edit setter in this class marked the session
            // dirty. Save never changes _isDirty itself.
            if (_isDirty == false)
            {
                return;
            }

            // Copies the inherited view model state into the model ahead of the single
            // UpdatePracticeSession call. IsPrivate, TrackLID and EventLID already live on the
            // model, so those three assignments store the values they read.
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
            // These read the new-hidden properties of this class, and each returns the base value.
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
            // The model's IsEdited is taken from the view model, which every edit setter in this
            // class has set to true.
            _practiceSession.IsEdited = IsEdited;
            // The session row is updated before any child row is created, and every child call
            // uses the same transactionDbContext.
            ScoringEngineGlobal.DataManager.UpdatePracticeSession(_practiceSession, transactionDbContext);

            // Every lap in the collection is passed to CreatePracticeLap, both those loaded from
            // storage and those added from passing records. Its IsValid flag is written along with
            // it.
            foreach (var practiceLap in PracticeLapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeLap(_practiceSession.LID
                                                            , practiceLap.IsEdited
                                                            , practiceLap.LapType
                                                            , practiceLap.IsForced
                                                            , practiceLap.IsValid
                                                            , practiceLap.IsBreakout
                                                            , practiceLap.IsJokerLaneLap
                                                            , practiceLap.IsPitLaneLap
                                                            , practiceLap.MicrosecondsUTC
                                                            , practiceLap.SignalStrength
                                                            , practiceLap.LapNumber
                                                            , practiceLap.LapTimeSeconds
                                                            , practiceLap.ElapsedTimeSeconds
                                                            , practiceLap.PaceLaps
                                                            , practiceLap.PaceTotalTimeSeconds
                                                            , practiceLap.RaceLineKPH
                                                            , transactionDbContext
                                                            );
            }

            // Sectors that AddPassingRecordViewModel superseded are still written, carrying
            // IsValid false.
            foreach (var practiceSector in PracticeSectorViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSector(_practiceSession.LID
                                                            , practiceSector.IsEdited
                                                            , practiceSector.IsValid
                                                            , practiceSector.MicrosecondsUTC
                                                            , practiceSector.SectorNumber
                                                            , practiceSector.SectorTimeSeconds
                                                            , practiceSector.LapNumberStart
                                                            , practiceSector.LapNumberFinish
                                                            , transactionDbContext
                                                            );
            }

            // Pit stops are written with their number and start and finish laps, matching the key
            // used to supersede them.
            foreach (var practicePitStop in PracticePitStopViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticePitStop(_practiceSession.LID
                                                            , practicePitStop.IsEdited
                                                            , practicePitStop.IsValid
                                                            , practicePitStop.MicrosecondsUTC
                                                            , practicePitStop.PitStopNumber
                                                            , practicePitStop.PitStopTimeSeconds
                                                            , practicePitStop.LapNumberStart
                                                            , practicePitStop.LapNumberFinish
                                                            , transactionDbContext
                                                            );
            }

            // Speed traps are written with their number, KPH value and lap range, matching the key
            // used to supersede them.
            foreach (var practiceSpeedTrap in PracticeSpeedTrapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSpeedTrap(_practiceSession.LID
                                                            , practiceSpeedTrap.IsEdited
                                                            , practiceSpeedTrap.IsValid
                                                            , practiceSpeedTrap.MicrosecondsUTC
                                                            , practiceSpeedTrap.SpeedTrapNumber
                                                            , practiceSpeedTrap.SpeedTrapKPH
                                                            , practiceSpeedTrap.LapNumberStart
                                                            , practiceSpeedTrap.LapNumberFinish
                                                            , transactionDbContext
                                                            );
            }

            // Joker lanes are written with their number and a single lap number, with no lap
            // range.
            foreach (var practiceJokerLane in PracticeJokerLaneViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeJokerLane(_practiceSession.LID
                                                            , practiceJokerLane.IsEdited
                                                            , practiceJokerLane.IsValid
                                                            , practiceJokerLane.MicrosecondsUTC
                                                            , practiceJokerLane.JokerLaneNumber
                                                            , practiceJokerLane.LapNumber
                                                            , transactionDbContext
                                                            );
            }

            // Each timeline record is written with only its flag type, light type, lane number and
            // timestamp.
            foreach (var timelineRecord in PracticeSessionTimelineRecordViewModels)
            {
                ScoringEngineGlobal.DataManager.CreatePracticeSessionTimelineRecord(_practiceSession.LID
                                                                              , timelineRecord.FlagType
                                                                              , timelineRecord.LightType
                                                                              , timelineRecord.LaneNumber
                                                                              , timelineRecord.MicrosecondsUTC
                                                                              , transactionDbContext
                                                                              );
            }
        }

        /// <summary>
        /// Runs one passing record through the timing engine and merges the result into this
        /// session. Start type, lap mode, lap time bounds, pace time, speed-trap maximum and lap
        /// limit come from the owning editor rather than this session's own copies, and the track
        /// length comes from ScoringEngineGlobal.SelectedTrack. Any exception is shown with the
        /// label AddDecoderPassingRecord and swallowed, so steps that ran before it stay applied.
        /// </summary>
        public void AddPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
        {
            try
            {
                // A new empty timeline list is passed, so none of this session's own timeline
                // records reach the engine for this record.
                var processPassingRecordResult = TimingEngineManager.ProcessPassingRecord((PracticeSessionViewModel)this, passingRecordViewModel, ScoringEngineGlobal.SelectedTrack.LengthMeters, _editorPracticeEditorViewModel.StartType, _editorPracticeEditorViewModel.LapMode, _editorPracticeEditorViewModel.MinimumLapTimeSeconds, _editorPracticeEditorViewModel.MaximumLapTimeSeconds, _editorPracticeEditorViewModel.IsSpeedTrapMaximumEnabled, _editorPracticeEditorViewModel.SpeedTrapMaximumSpeedKPH, _editorPracticeEditorViewModel.PaceTimeMinutes, _editorPracticeEditorViewModel.IsLapLimit, _editorPracticeEditorViewModel.LapLimitCount, new List<PracticeSessionTimelineRecordViewModel>());
                // An invalid breakout lap clears the session's joker lane and pit lane flags
                // before the lap is added.
                if (processPassingRecordResult.newPracticeLapViewModel != null && processPassingRecordResult.newPracticeLapViewModel.IsValid == false && processPassingRecordResult.newPracticeLapViewModel.IsBreakout == true)
                {
                    IsJokerLaneLap = false;
                    IsPitLaneLap = false;
                }

                if (processPassingRecordResult.newPracticeLapViewModel != null)
                {
                    // The engine's lap is copied field by field into an EditorPracticeLapViewModel
                    // owned by this session. This is the same type Initialize builds for stored
                    // laps, so laps from storage and laps from passing records share one type.
                    var practiceLap = new EditorPracticeLapViewModel(this)
                    {
                        IsEdited = processPassingRecordResult.newPracticeLapViewModel.IsEdited,
                        LapType = processPassingRecordResult.newPracticeLapViewModel.LapType,
                        IsForced = processPassingRecordResult.newPracticeLapViewModel.IsForced,
                        IsValid = processPassingRecordResult.newPracticeLapViewModel.IsValid,
                        IsBreakout = processPassingRecordResult.newPracticeLapViewModel.IsBreakout,
                        IsJokerLaneLap = processPassingRecordResult.newPracticeLapViewModel.IsJokerLaneLap,
                        IsPitLaneLap = processPassingRecordResult.newPracticeLapViewModel.IsPitLaneLap,
                        MicrosecondsUTC = processPassingRecordResult.newPracticeLapViewModel.MicrosecondsUTC,
                        SignalStrength = processPassingRecordResult.newPracticeLapViewModel.SignalStrength,
                        LapNumber = processPassingRecordResult.newPracticeLapViewModel.LapNumber,
                        LapTimeSeconds = processPassingRecordResult.newPracticeLapViewModel.LapTimeSeconds,
                        ElapsedTimeSeconds = processPassingRecordResult.newPracticeLapViewModel.ElapsedTimeSeconds,
                        PaceLaps = processPassingRecordResult.newPracticeLapViewModel.PaceLaps,
                        PaceTotalTimeSeconds = processPassingRecordResult.newPracticeLapViewModel.PaceTotalTimeSeconds,
                        RaceLineKPH = processPassingRecordResult.newPracticeLapViewModel.RaceLineKPH
                    };
                    PracticeLapViewModels.Add(practiceLap);
                }

                if (processPassingRecordResult.newPracticeSectorViewModel != null)
                {
                    var newPracticeSectorViewModel = processPassingRecordResult.newPracticeSectorViewModel;
                    // Earlier sectors with the same number and the same start and finish laps are
                    // marked invalid, and then the new sector is added, so only the newest stays
                    // valid. For example, if sector 2 for laps 4 to 5 exists and another arrives,
                    // the older one becomes invalid and both stay in the list. ToList collects the
                    // matches before the Add.
                    var previousPracticeSectorViewModels = PracticeSectorViewModels.Where(x => x.SectorNumber == newPracticeSectorViewModel.SectorNumber && x.LapNumberStart == newPracticeSectorViewModel.LapNumberStart && x.LapNumberFinish == newPracticeSectorViewModel.LapNumberFinish).ToList();
                    foreach (var previousPracticeSectorViewModel in previousPracticeSectorViewModels)
                    {
                        previousPracticeSectorViewModel.IsValid = false;
                    }

                    PracticeSectorViewModels.Add(newPracticeSectorViewModel);
                }

                if (processPassingRecordResult.newPracticePitStopViewModel != null)
                {
                    var newPracticePitStopViewModel = processPassingRecordResult.newPracticePitStopViewModel;
                    // Pit stops follow the same supersede rule, keyed by pit stop number and start
                    // and finish lap.
                    var previousPracticePitStopViewModels = PracticePitStopViewModels.Where(x => x.PitStopNumber == newPracticePitStopViewModel.PitStopNumber && x.LapNumberStart == newPracticePitStopViewModel.LapNumberStart && x.LapNumberFinish == newPracticePitStopViewModel.LapNumberFinish).ToList();
                    foreach (var previousPracticePitStopViewModel in previousPracticePitStopViewModels)
                    {
                        previousPracticePitStopViewModel.IsValid = false;
                    }

                    PracticePitStopViewModels.Add(newPracticePitStopViewModel);
                }

                if (processPassingRecordResult.newPracticeSpeedTrapViewModel != null)
                {
                    var newPracticeSpeedTrapViewModel = processPassingRecordResult.newPracticeSpeedTrapViewModel;
                    // Speed traps follow the same supersede rule, keyed by speed trap number and
                    // start and finish lap.
                    var previousPracticeSpeedTrapViewModels = PracticeSpeedTrapViewModels.Where(x => x.SpeedTrapNumber == newPracticeSpeedTrapViewModel.SpeedTrapNumber && x.LapNumberStart == newPracticeSpeedTrapViewModel.LapNumberStart && x.LapNumberFinish == newPracticeSpeedTrapViewModel.LapNumberFinish).ToList();
                    foreach (var previousPracticeSpeedTrapViewModel in previousPracticeSpeedTrapViewModels)
                    {
                        previousPracticeSpeedTrapViewModel.IsValid = false;
                    }

                    PracticeSpeedTrapViewModels.Add(newPracticeSpeedTrapViewModel);
                }

                if (processPassingRecordResult.newPracticeJokerLaneViewModel != null)
                {
                    var newPracticeJokerLaneViewModel = processPassingRecordResult.newPracticeJokerLaneViewModel;
                    // Joker lanes are keyed by joker lane number and a single lap number, since
                    // they carry no lap range.
                    var previousPracticeJokerLaneViewModels = PracticeJokerLaneViewModels.Where(x => x.JokerLaneNumber == newPracticeJokerLaneViewModel.JokerLaneNumber && x.LapNumber == newPracticeJokerLaneViewModel.LapNumber).ToList();
                    foreach (var previousPracticeJokerLaneViewModel in previousPracticeJokerLaneViewModels)
                    {
                        previousPracticeJokerLaneViewModel.IsValid = false;
                    }

                    PracticeJokerLaneViewModels.Add(newPracticeJokerLaneViewModel);
                }

                // Statistics are recomputed only after all new records are merged, so they include
                // this passing. Any values the engine writes through this base reference skip the
                // dirty marking of the new setters.
                TimingEngineManager.UpdatePracticeSessionStatistics((PracticeSessionViewModel)this);

                // Completion is checked only for lap-counter passings, using the editor's lap
                // limit settings. This code only ever sets IsComplete to true and never clears it.
                if (passingRecordViewModel.IsLapCounter == true && TimingEngineManager.IsComplete((PracticeSessionViewModel)this, _editorPracticeEditorViewModel.IsLapLimit, _editorPracticeEditorViewModel.LapLimitCount) == true)
                {
                    if (IsComplete == false)
                    {
                        IsComplete = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("AddDecoderPassingRecord", ex.ToString());
            }
        }

        /// <summary>
        /// Loads the model and its child rows into the inherited state. IsPrivate, TrackLID and
        /// EventLID go through this class's setters, but each receives the model's own value, so
        /// their equality checks skip all dirty marking.
        /// </summary>
        private void Initialize(List<PracticeLap> practiceLaps, List<PracticeSector> practiceSectors, List<PracticePitStop> practicePitStops, List<PracticeSpeedTrap> practiceSpeedTraps, List<PracticeJokerLane> practiceJokerLanes)
        {
            IsActive = _practiceSession.IsActive;
            IsPrivate = _practiceSession.IsPrivate;
            TrackLID = _practiceSession.TrackLID;
            EventLID = _practiceSession.EventLID;
            TransponderType = _practiceSession.TransponderType;
            TransponderNumber = _practiceSession.TransponderNumber;
            CarID = _practiceSession.CarID;
            VideoFrequency = _practiceSession.VideoFrequency;
            StartMicrosecondsUTC = _practiceSession.StartMicrosecondsUTC;
            DragRaceStartMicrosecondsUTC = _practiceSession.DragRaceStartMicrosecondsUTC;
            EndMicrosecondsUTC = _practiceSession.EndMicrosecondsUTC;
            StartType = _practiceSession.StartType;
            LapMode = _practiceSession.LapMode;
            MinimumLapTimeSeconds = _practiceSession.MinimumLapTimeSeconds;
            MaximumLapTimeSeconds = _practiceSession.MaximumLapTimeSeconds;
            PaceTimeMinutes = _practiceSession.PaceTimeMinutes;
            IsLapLimit = _practiceSession.IsLapLimit;
            LapLimitCount = _practiceSession.LapLimitCount;
            IsSpeedTrapMaximumEnabled = _practiceSession.IsSpeedTrapMaximumEnabled;
            SpeedTrapMaximumSpeedKPH = _practiceSession.SpeedTrapMaximumSpeedKPH;
            IsGPSSpeedDisqualifyEnabled = _practiceSession.IsGPSSpeedDisqualifyEnabled;
            GPSSpeedDisqualifyKPH = _practiceSession.GPSSpeedDisqualifyKPH;
            IsDisqualified = _practiceSession.IsDisqualified;
            IsFalseStart = _practiceSession.IsFalseStart;
            IsComplete = _practiceSession.IsComplete;
            FinalPositionOverall = _practiceSession.FinalPositionOverall;
            FinalPositionInClass = _practiceSession.FinalPositionInClass;
            DialInTime = _practiceSession.DialInTime;
            ReactionTime = _practiceSession.ReactionTime;
            SixtyFootTime = _practiceSession.SixtyFootTime;
            MidElapsedTime = _practiceSession.MidElapsedTime;
            FinalElapsedTime = _practiceSession.FinalElapsedTime;
            // The base. prefix bypasses the new setters of this class, so loading the stored
            // statistics does not set _isDirty or IsEdited.
            base.CompletedLaps = _practiceSession.CompletedLaps;
            base.CompletedTime = _practiceSession.CompletedTime;
            base.FastestLap = _practiceSession.FastestLap;
            SecondFastestLap = _practiceSession.SecondFastestLap;
            ThirdFastestLap = _practiceSession.ThirdFastestLap;
            AverageLap = _practiceSession.AverageLap;
            Top5Average = _practiceSession.Top5Average;
            Top10Average = _practiceSession.Top10Average;
            Top15Average = _practiceSession.Top15Average;
            Top2Consecutive = _practiceSession.Top2Consecutive;
            base.Top3Consecutive = _practiceSession.Top3Consecutive;
            StandardDeviation = _practiceSession.StandardDeviation;
            ConsistencyPercent = _practiceSession.ConsistencyPercent;
            JokerLanePassedCount = _practiceSession.JokerLanePassedCount;
            base.FastestSpeedTrapKPH = _practiceSession.FastestSpeedTrapKPH;
            FastestRaceLineKPH = _practiceSession.FastestRaceLineKPH;
            LastVoltage = _practiceSession.LastVoltage;
            LastTemperatureCelcius = _practiceSession.LastTemperatureCelcius;
            // Copied from the model, so a session that was saved after editing reloads with
            // IsEdited still set.
            IsEdited = _practiceSession.IsEdited;

            // Each list is walked with foreach, so an empty list adds nothing and a null list
            // throws. Laps become EditorPracticeLapViewModel instances owned by this session.
            foreach (var practiceLap in practiceLaps)
            {
                var newPracticeLap = new EditorPracticeLapViewModel(this)
                {
                    IsEdited = practiceLap.IsEdited,
                    LapType = practiceLap.LapType,
                    IsForced = practiceLap.IsForced,
                    IsValid = practiceLap.IsValid,
                    IsBreakout = practiceLap.IsBreakout,
                    IsJokerLaneLap = practiceLap.IsJokerLaneLap,
                    IsPitLaneLap = practiceLap.IsPitLaneLap,
                    MicrosecondsUTC = practiceLap.MicrosecondsUTC,
                    SignalStrength = practiceLap.SignalStrength,
                    LapNumber = practiceLap.LapNumber,
                    LapTimeSeconds = practiceLap.LapTimeSeconds,
                    ElapsedTimeSeconds = practiceLap.ElapsedTimeSeconds,
                    PaceLaps = practiceLap.PaceLaps,
                    PaceTotalTimeSeconds = practiceLap.PaceTotalTimeSeconds,
                    RaceLineKPH = practiceLap.RaceLineKPH
                };
                PracticeLapViewModels.Add(newPracticeLap);
            }

            // Sectors are copied as stored, including IsValid, so a sector superseded earlier
            // stays invalid after reloading.
            foreach (var practiceSector in practiceSectors)
            {
                var newPracticeSector = new PracticeSectorViewModel()
                {
                    IsEdited = practiceSector.IsEdited,
                    IsValid = practiceSector.IsValid,
                    MicrosecondsUTC = practiceSector.MicrosecondsUTC,
                    SectorNumber = practiceSector.SectorNumber,
                    SectorTimeSeconds = practiceSector.SectorTimeSeconds,
                    LapNumberStart = practiceSector.LapNumberStart,
                    LapNumberFinish = practiceSector.LapNumberFinish
                };
                PracticeSectorViewModels.Add(newPracticeSector);
            }

            // Pit stops become plain PracticePitStopViewModel instances with no owner reference,
            // and IsValid is kept as stored.
            foreach (var practicePitStop in practicePitStops)
            {
                var newPracticePitStop = new PracticePitStopViewModel()
                {
                    IsEdited = practicePitStop.IsEdited,
                    IsValid = practicePitStop.IsValid,
                    MicrosecondsUTC = practicePitStop.MicrosecondsUTC,
                    PitStopNumber = practicePitStop.PitStopNumber,
                    PitStopTimeSeconds = practicePitStop.PitStopTimeSeconds,
                    LapNumberStart = practicePitStop.LapNumberStart,
                    LapNumberFinish = practicePitStop.LapNumberFinish
                };
                PracticePitStopViewModels.Add(newPracticePitStop);
            }

            // Speed traps are copied with their KPH values and lap range, and IsValid is kept as
            // stored.
            foreach (var practiceSpeedTrap in practiceSpeedTraps)
            {
                var newPracticeSpeedTrap = new PracticeSpeedTrapViewModel()
                {
                    IsEdited = practiceSpeedTrap.IsEdited,
                    IsValid = practiceSpeedTrap.IsValid,
                    MicrosecondsUTC = practiceSpeedTrap.MicrosecondsUTC,
                    SpeedTrapNumber = practiceSpeedTrap.SpeedTrapNumber,
                    SpeedTrapKPH = practiceSpeedTrap.SpeedTrapKPH,
                    LapNumberStart = practiceSpeedTrap.LapNumberStart,
                    LapNumberFinish = practiceSpeedTrap.LapNumberFinish
                };
                PracticeSpeedTrapViewModels.Add(newPracticeSpeedTrap);
            }

            // Joker lanes are copied with their number and single lap number, and IsValid is kept
            // as stored.
            foreach (var practiceJokerLane in practiceJokerLanes)
            {
                var newPracticeJokerLane = new PracticeJokerLaneViewModel()
                {
                    IsEdited = practiceJokerLane.IsEdited,
                    IsValid = practiceJokerLane.IsValid,
                    MicrosecondsUTC = practiceJokerLane.MicrosecondsUTC,
                    JokerLaneNumber = practiceJokerLane.JokerLaneNumber,
                    LapNumber = practiceJokerLane.LapNumber
                };
                PracticeJokerLaneViewModels.Add(newPracticeJokerLane);
            }
        }
    }
}
