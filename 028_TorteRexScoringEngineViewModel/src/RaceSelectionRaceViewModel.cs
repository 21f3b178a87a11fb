/*
 * Wraps one Race model and its RaceClass as a bindable view model for race selection. It exposes
 * identity and display values as read-only, and race settings as read-write properties that write
 * straight into the Race instance. Each setter compares the new value with the model value and
 * raises NotifyPropertyChanged only when they differ. Only the official-status fields and Notes
 * also stamp a results timestamp on completed races and save through
 * ScoringEngineGlobal.DataManager.UpdateRace; the other setters change memory only.
 * RefreshRaceDisplayEditedAndOrderingInformation reloads display and ordering fields from the data
 * manager, and ClearRaceSettings nulls the per-race settings through their setters.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.ObjectModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// One row of race selection, backed by a single Race. Most properties read or write a field of
    /// that Race. Name and Color fall back to the RaceClass, and Information is computed on each
    /// read.
    /// </summary>
    public class RaceSelectionRaceViewModel : ViewModelBase
    {
        #region ViewModels
        #region Class
        /// <summary>
        /// Returns the same Race instance the setters change. Edits made directly on it skip the
        /// change checks and notifications below, so bound views only refresh if someone raises the
        /// property names.
        /// </summary>
        public Race Race { get { return _race; } }
        #endregion
        #endregion

        #region DAO
        /// <summary>
        /// Every race getter and setter goes through this reference, with no copy. Any other holder
        /// of the same Race object sees each change at once. If it was null at construction, the
        /// first race getter throws NullReferenceException.
        /// </summary>
        private Race _race;
        /// <summary>
        /// Used only for the class IDs and as the fallback source for Name and Color. Like _race,
        /// it is dereferenced without a null check.
        /// </summary>
        private RaceClass _raceClass;

        /// <summary>
        /// Holds the caller's collection object itself, because ObservableCollection is a reference
        /// type. Items added or removed by the caller show up here, and this reference is swapped
        /// only through RaceSplitSettingLiveViewModels.
        /// </summary>
        private ObservableCollection<RaceSplitSettingLiveViewModel> _raceSplitSettingLiveViewModels; 
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the three arguments as given, with no validation, so a null race or raceClass
        /// only fails later, on the first getter that reads it.
        /// </summary>
        public RaceSelectionRaceViewModel(Race race, RaceClass raceClass, ObservableCollection<RaceSplitSettingLiveViewModel> raceSplitSettingLiveViewModels)
        {
            this._race = race;
            this._raceClass = raceClass;
            this._raceSplitSettingLiveViewModels = raceSplitSettingLiveViewModels;
        }
        #endregion

        #region Data Binding
        #region Get
        #region Dates
        #region Race
        #endregion
        #endregion

        #region Numbers
        #region Race
        /// <summary>
        /// LID is the non-nullable key that RefreshRaceDisplayEditedAndOrderingInformation uses to
        /// reload this race. ID is nullable, so it can be absent while LID is always set.
        /// </summary>
        public long RaceLID { get { return _race.LID; } }
        public long? RaceID { get { return _race.ID; } }
        public Guid RaceGUID { get { return _race.GUID; } }
        #endregion

        #region Race Class

        public long? RaceClassID { get { return _raceClass.ID; } }
        public long RaceClassLID { get { return _raceClass.LID; } }
        /// <summary>
        /// Reads the class's GlobalRaceClassCategoryID field, despite the property's name.
        /// </summary>
        public long? RaceClassGlobalRaceClassID { get { return _raceClass.GlobalRaceClassCategoryID; } }
        #endregion
        #endregion

        #region Strings
        #region Race
        /// <summary>
        /// Uses the race's own name when it is not null, otherwise the class name. For example, a
        /// null race name and a class named "Pro" give "Pro". An empty race name is not null, so it
        /// is returned as is.
        /// </summary>
        public string Name { get { return _race.Name ?? _raceClass.Name; } }
        /// <summary>
        /// Recomputed from the current _race on every read, never cached. Raising "Information"
        /// after the race's fields change is therefore enough to make a binding show fresh text.
        /// </summary>
        public String Information { get { return Helpers.DisplayHelper.RaceInformationDisplay(this._race, true); } }
        /// <summary>
        /// Same null fallback as Name: a race color overrides the class color only when it is not
        /// null.
        /// </summary>
        public string Color { get { return _race.Color ?? _raceClass.Color; } }

        #endregion

        #region Race Class
        
        #endregion
        #endregion
        #endregion

        #region GetSet
        #region Booleans
        #region Race
        /// <summary>
        /// Unlike IsOfficial, this setter does not save the race or stamp a timestamp. Setting it
        /// only changes memory, although the other official setters check it before stamping.
        /// </summary>
        public Boolean IsComplete
        {
            get { return _race.IsComplete; }
            set
            {
                // Every setter in this class follows this guard. Writing the current value again
                // does nothing, so the model is not touched and no notification is raised.
                if (_race.IsComplete != value)
                {
                    _race.IsComplete = value;

                    NotifyPropertyChanged( "IsComplete");
                }
            }
        }

        /// <summary>
        /// On a real change this setter notifies first, then stamps the results time if the race is
        /// complete, then saves the whole race through the data manager.
        /// </summary>
        public Boolean IsOfficial
        {
            get { return _race.IsOfficial; }
            set
            {
                if (_race.IsOfficial != value)
                {
                    _race.IsOfficial = value;

                    NotifyPropertyChanged( "IsOfficial");

                    // The stamp is written before UpdateRace so it is saved together with the
                    // official flag. It goes straight to the model field, so no
                    // ResultsLastUpdatedDateTimeUTC notification is raised. A bound view of that
                    // value stays stale until something else raises it.
                    if(_race.IsComplete)
                    {
                        _race.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
                    }

                    // This call sits inside the change branch, so assigning the same value again
                    // never causes a save.
                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        } 

        /// <summary>
        /// Nullable comparison: null to a value, or a value to null, counts as a change and is
        /// saved. DateTime equality compares ticks and ignores Kind, so a value that differs only
        /// in Kind is treated as unchanged.
        /// </summary>
        public DateTime? OfficialUTCDateTime
        {
            get { return _race.OfficialUTCDateTime; }
            set
            {
                if (_race.OfficialUTCDateTime != value)
                {
                    _race.OfficialUTCDateTime = value;

                    NotifyPropertyChanged( "OfficialUTCDateTime");

                    if (_race.IsComplete)
                    {
                        _race.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
                    }

                    ScoringEngineGlobal.DataManager.UpdateRace(this._race);
                }
            }
        }

        /// <summary>
        /// String inequality compares text, not object identity. A new string with the same
        /// characters is not a change and is not saved.
        /// </summary>
        public String OfficialSignature
        {
            get { return _race.OfficialSignature; }
            set
            {
                if (_race.OfficialSignature != value)
                {
                    _race.OfficialSignature = value;

                    NotifyPropertyChanged( "OfficialSignature");

                    if (_race.IsComplete)
                    {
                        _race.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
                    }

                    // Saves the full race, so any unsaved in-memory setting changes made through
                    // other setters are written in the same call.
                    ScoringEngineGlobal.DataManager.UpdateRace(this._race);
                }
            }
        }
        #endregion

        

        #endregion

        #region Numbers
        #region Race
        

        /// <summary>
        /// The model field is OrderNumber, but notifications use the property name
        /// "RaceOrderNumber". RefreshRaceDisplayEditedAndOrderingInformation raises that same name.
        /// </summary>
        public long RaceOrderNumber
        {
            get { return _race.OrderNumber; }
            set
            {
                if (_race.OrderNumber != value)
                {
                    _race.OrderNumber = value;

                    NotifyPropertyChanged( "RaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Write-only: with no getter, bindings can push a value in but never read one back. The
        /// notification is raised anyway, here and in the refresh method.
        /// </summary>
        public long RaceClassOrderNumber
        {
            set
            {
                if (_race.RaceClassOrderNumber != value)
                {
                    _race.RaceClassOrderNumber = value;

                    NotifyPropertyChanged( "RaceClassOrderNumber");
                }
            }
        }

        /// <summary>
        /// Write-only like RaceClassOrderNumber. The value is only stored on the model and reloaded
        /// by the refresh method.
        /// </summary>
        public long RaceClassTotalNumber
        {
            set
            {
                if (_race.RaceClassTotalNumber != value)
                {
                    _race.RaceClassTotalNumber = value;

                    NotifyPropertyChanged( "RaceClassTotalNumber");
                }
            }
        }
        #endregion
        #endregion

        #region Strings
        #region Race

        /// <summary>
        /// These race-structure values are read-only here. They change only through the model. Of
        /// them, the refresh method reloads and announces only MainNumber and MultiMainCount.
        /// </summary>
        public RaceType Type { get { return _race.Type; } }

        public string MainLetter { get { return _race.MainLetter; } }
        public long? MainNumber { get { return _race.MainNumber; } }
        public long MultiMainCount { get { return _race.MultiMainCount; } }

        public long? MainLadderFraction { get { return _race.MainLadderFraction; } }

        public BracketRoundType? BracketRoundType { get { return _race.BracketRoundType; } }

        public long? BracketRoundOrderNumber { get { return _race.BracketRoundOrderNumber; } }

        public long? BracketRaceOrderNumber { get { return _race.BracketRaceOrderNumber; } }
        #endregion

        #region Race Class
        
        #endregion
        #endregion
        #endregion

        #region Set
        #region Numbers
        #region Race

        /// <summary>
        /// Write-only nullable counts. They are not part of ClearRaceSettings, so a reset leaves
        /// them as they were.
        /// </summary>
        public Int64? SplitCount
        {
            set
            {
                if (_race.SplitCount != value)
                {
                    _race.SplitCount = value;

                    NotifyPropertyChanged( "SplitCount");
                }
            }
        }

        /// <summary>
        /// Same write-only pattern as SplitCount: changed only by assignment and not reset by
        /// ClearRaceSettings.
        /// </summary>
        public Int64? SectorCount
        {
            set
            {
                if (_race.SectorCount != value)
                {
                    _race.SectorCount = value;

                    NotifyPropertyChanged( "SectorCount");
                }
            }
        }

        public Int64? SegmentCount
        {
            set
            {
                if (_race.SegmentCount != value)
                {
                    _race.SegmentCount = value;

                    NotifyPropertyChanged( "SegmentCount");
                }
            }
        }

        
        #endregion
        #endregion
        #endregion
        #endregion

        #region Race Settings
        #region Booleans
        /// <summary>
        /// Start of the per-race settings that ClearRaceSettings nulls. With lifted nullable
        /// comparison, setting null when the value is already null is no change and raises nothing.
        /// Changes here are not saved by this class.
        /// </summary>
        public LapMode? LapMode
        {
            get { return _race.LapMode; }
            set
            {
                if (_race.LapMode != value)
                {
                    _race.LapMode = value;

                    NotifyPropertyChanged( "LapMode");
                }
            }
        }

        /// <summary>
        /// Decimal equality is numeric. Changing 30.0 to 30.00 counts as no change, so the model
        /// keeps its original scale and nothing is raised.
        /// </summary>
        public Decimal? MinimumLapTimeSeconds
        {
            get { return _race.MinimumLapTimeSeconds; }
            set
            {
                if (_race.MinimumLapTimeSeconds != value)
                {
                    _race.MinimumLapTimeSeconds = value;

                    NotifyPropertyChanged( "MinimumLapTimeSeconds");
                }
            }
        }

        /// <summary>
        /// Stored separately from MinimumLapTimeSeconds. Nothing here checks that the maximum is at
        /// least the minimum.
        /// </summary>
        public Decimal? MaximumLapTimeSeconds
        {
            get { return _race.MaximumLapTimeSeconds; }
            set
            {
                if (_race.MaximumLapTimeSeconds != value)
                {
                    _race.MaximumLapTimeSeconds = value;

                    NotifyPropertyChanged( "MaximumLapTimeSeconds");
                }
            }
        }

        /// <summary>
        /// Nullable enum, so null is a distinct state from every defined member and is what
        /// ClearRaceSettings writes.
        /// </summary>
        public HeadsUpFirstLapType? HeadsUpFirstLapType
        {
            get { return _race.HeadsUpFirstLapType; }
            set
            {
                if (_race.HeadsUpFirstLapType != value)
                {
                    _race.HeadsUpFirstLapType = value;

                    NotifyPropertyChanged( "HeadsUpFirstLapType");
                }
            }
        }

        /// <summary>
        /// Kept separately from HeadsUpFirstLapType; setting one never changes the other.
        /// </summary>
        public Decimal? HeadsUpFirstLapAlternativeMinimumLapTimeSeconds
        {
            get { return _race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds; }
            set
            {
                if (_race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds != value)
                {
                    _race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = value;

                    NotifyPropertyChanged( "HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");
                }
            }
        }

        /// <summary>
        /// Each Boolean? setting below has three states, true, false and null. Null to false counts
        /// as a change.
        /// </summary>
        public Boolean? IsHeadsUpHoleShotTimeCalculated
        {
            get { return _race.IsHeadsUpHoleShotTimeCalculated; }
            set
            {
                if (_race.IsHeadsUpHoleShotTimeCalculated != value)
                {
                    _race.IsHeadsUpHoleShotTimeCalculated = value;

                    NotifyPropertyChanged( "IsHeadsUpHoleShotTimeCalculated");
                }
            }
        }

        public Boolean? IsClockPausedUnderCaution
        {
            get { return _race.IsClockPausedUnderCaution; }
            set
            {
                if (_race.IsClockPausedUnderCaution != value)
                {
                    _race.IsClockPausedUnderCaution = value;

                    NotifyPropertyChanged( "IsClockPausedUnderCaution");
                }
            }
        }

        public Boolean? IsPassingAllowedDuringYellowFlag
        {
            get { return _race.IsPassingAllowedDuringYellowFlag; }
            set
            {
                if (_race.IsPassingAllowedDuringYellowFlag != value)
                {
                    _race.IsPassingAllowedDuringYellowFlag = value;

                    NotifyPropertyChanged( "IsPassingAllowedDuringYellowFlag");
                }
            }
        }

        public Boolean? IsPassingAllowedDuringRedFlag
        {
            get { return _race.IsPassingAllowedDuringRedFlag; }
            set
            {
                if (_race.IsPassingAllowedDuringRedFlag != value)
                {
                    _race.IsPassingAllowedDuringRedFlag = value;

                    NotifyPropertyChanged( "IsPassingAllowedDuringRedFlag");
                }
            }
        }

        public Boolean? IsStaggeredStartFirstLapAllowedInStatistics
        {
            get { return _race.IsStaggeredStartFirstLapAllowedInStatistics; }
            set
            {
                if (_race.IsStaggeredStartFirstLapAllowedInStatistics != value)
                {
                    _race.IsStaggeredStartFirstLapAllowedInStatistics = value;

                    NotifyPropertyChanged( "IsStaggeredStartFirstLapAllowedInStatistics");
                }
            }
        }

        public Boolean? IsHeadsUpFirstLapAllowedInStatistics
        {
            get { return _race.IsHeadsUpFirstLapAllowedInStatistics; }
            set
            {
                if (_race.IsHeadsUpFirstLapAllowedInStatistics != value)
                {
                    _race.IsHeadsUpFirstLapAllowedInStatistics = value;

                    NotifyPropertyChanged( "IsHeadsUpFirstLapAllowedInStatistics");
                }
            }
        }

        public Boolean? IsCautionLapsAllowedInStatistics
        {
            get { return _race.IsCautionLapsAllowedInStatistics; }
            set
            {
                if (_race.IsCautionLapsAllowedInStatistics != value)
                {
                    _race.IsCautionLapsAllowedInStatistics = value;

                    NotifyPropertyChanged( "IsCautionLapsAllowedInStatistics");
                }
            }
        }

        public Boolean? IsAutoCompleteEnabled
        {
            get { return _race.IsAutoCompleteEnabled; }
            set
            {
                if (_race.IsAutoCompleteEnabled != value)
                {
                    _race.IsAutoCompleteEnabled = value;

                    NotifyPropertyChanged( "IsAutoCompleteEnabled");
                }
            }
        }

        /// <summary>
        /// Only flips the model flag. This view model does nothing with it.
        /// </summary>
        public Boolean? IsAutoIsDidNotStart
        {
            get { return _race.IsAutoIsDidNotStart; }
            set
            {
                if (_race.IsAutoIsDidNotStart != value)
                {
                    _race.IsAutoIsDidNotStart = value;

                    NotifyPropertyChanged( "IsAutoIsDidNotStart");
                }
            }
        }

        public Boolean? IsAutoIsDidNotFinish
        {
            get { return _race.IsAutoIsDidNotFinish; }
            set
            {
                if (_race.IsAutoIsDidNotFinish != value)
                {
                    _race.IsAutoIsDidNotFinish = value;

                    NotifyPropertyChanged( "IsAutoIsDidNotFinish");
                }
            }
        }

        /// <summary>
        /// The flag and LapLimitCount are independent fields. Turning the flag off keeps the count,
        /// and ClearRaceSettings nulls both.
        /// </summary>
        public Boolean? IsLapLimit
        {
            get { return _race.IsLapLimit; }
            set
            {
                if (_race.IsLapLimit != value)
                {
                    _race.IsLapLimit = value;

                    NotifyPropertyChanged( "IsLapLimit");
                }
            }
        }

        public long? LapLimitCount
        {
            get { return _race.LapLimitCount; }
            set
            {
                if (_race.LapLimitCount != value)
                {
                    _race.LapLimitCount = value;

                    NotifyPropertyChanged( "LapLimitCount");
                }
            }
        }

        /// <summary>
        /// Same pairing as IsLapLimit: the count below is kept when this flag changes.
        /// </summary>
        public Boolean? IsAllowLapsAfterTimeExpires
        {
            get { return _race.IsAllowLapsAfterTimeExpires; }
            set
            {
                if (_race.IsAllowLapsAfterTimeExpires != value)
                {
                    _race.IsAllowLapsAfterTimeExpires = value;

                    NotifyPropertyChanged( "IsAllowLapsAfterTimeExpires");
                }
            }
        }

        public long? AllowLapsAfterTimeExpiresCount
        {
            get { return _race.AllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_race.AllowLapsAfterTimeExpiresCount != value)
                {
                    _race.AllowLapsAfterTimeExpiresCount = value;

                    NotifyPropertyChanged( "AllowLapsAfterTimeExpiresCount");
                }
            }
        }

        public Boolean? IsFinalLapAfterLeaderFinishes
        {
            get { return _race.IsFinalLapAfterLeaderFinishes; }
            set
            {
                if (_race.IsFinalLapAfterLeaderFinishes != value)
                {
                    _race.IsFinalLapAfterLeaderFinishes = value;

                    NotifyPropertyChanged( "IsFinalLapAfterLeaderFinishes");
                }
            }
        }

        /// <summary>
        /// Nullable enum setting, compared and stored like the others. It is cleared to null by
        /// ClearRaceSettings.
        /// </summary>
        public SplitEnforcementType? SplitEnforcementType
        {
            get { return _race.SplitEnforcementType; }
            set
            {
                if (_race.SplitEnforcementType != value)
                {
                    _race.SplitEnforcementType = value;

                    NotifyPropertyChanged( "SplitEnforcementType");
                }
            }
        }

        public Boolean? IsOnlyCountSectorsAfterHoleshot
        {
            get { return _race.IsOnlyCountSectorsAfterHoleshot; }
            set
            {
                if (_race.IsOnlyCountSectorsAfterHoleshot != value)
                {
                    _race.IsOnlyCountSectorsAfterHoleshot = value;

                    NotifyPropertyChanged( "IsOnlyCountSectorsAfterHoleshot");
                }
            }
        }
        #endregion

        #region ViewModel

        /// <summary>
        /// Comparison is by reference: assigning a different collection with equal items still
        /// notifies. Adding or removing items does not raise this property; the collection raises
        /// its own CollectionChanged.
        /// </summary>
        public ObservableCollection<RaceSplitSettingLiveViewModel> RaceSplitSettingLiveViewModels
        {
            get { return _raceSplitSettingLiveViewModels; }
            set
            {
                if (_raceSplitSettingLiveViewModels != value)
                {
                    _raceSplitSettingLiveViewModels = value;

                    NotifyPropertyChanged("RaceSplitSettingLiveViewModels");
                }
            }
        }

        #endregion

        #region Booleans
        /// <summary>
        /// Joker lane settings: a flag, a per-lap cap and a minimum lap time, each stored and
        /// cleared independently.
        /// </summary>
        public Boolean? IsJokerLaneCountedImmediately
        {
            get { return _race.IsJokerLaneCountedImmediately; }
            set
            {
                if (_race.IsJokerLaneCountedImmediately != value)
                {
                    _race.IsJokerLaneCountedImmediately = value;

                    NotifyPropertyChanged( "IsJokerLaneCountedImmediately");
                }
            }
        }

        public Int64? JokerLaneMaximumCountsPerLap
        {
            get { return _race.JokerLaneMaximumCountsPerLap; }
            set
            {
                if (_race.JokerLaneMaximumCountsPerLap != value)
                {
                    _race.JokerLaneMaximumCountsPerLap = value;

                    NotifyPropertyChanged( "JokerLaneMaximumCountsPerLap");
                }
            }
        }

        public Decimal? JokerLaneMinimumLapTimeSeconds
        {
            get { return _race.JokerLaneMinimumLapTimeSeconds; }
            set
            {
                if (_race.JokerLaneMinimumLapTimeSeconds != value)
                {
                    _race.JokerLaneMinimumLapTimeSeconds = value;

                    NotifyPropertyChanged( "JokerLaneMinimumLapTimeSeconds");
                }
            }
        }

        /// <summary>
        /// The flag and InvalidAfterJokerLaneCount are separate fields; neither setter adjusts the
        /// other.
        /// </summary>
        public Boolean? IsInvalidAfterJokerLane
        {
            get { return _race.IsInvalidAfterJokerLane; }
            set
            {
                if (_race.IsInvalidAfterJokerLane != value)
                {
                    _race.IsInvalidAfterJokerLane = value;

                    NotifyPropertyChanged( "IsInvalidAfterJokerLane");
                }
            }
        }

        public long? InvalidAfterJokerLaneCount
        {
            get { return _race.InvalidAfterJokerLaneCount; }
            set
            {
                if (_race.InvalidAfterJokerLaneCount != value)
                {
                    _race.InvalidAfterJokerLaneCount = value;

                    NotifyPropertyChanged( "InvalidAfterJokerLaneCount");
                }
            }
        }

        public Boolean? AllowJokerLaneLapAsFastestLap
        {
            get { return _race.AllowJokerLaneLapAsFastestLap; }
            set
            {
                if (_race.AllowJokerLaneLapAsFastestLap != value)
                {
                    _race.AllowJokerLaneLapAsFastestLap = value;

                    NotifyPropertyChanged( "AllowJokerLaneLapAsFastestLap");
                }
            }
        }

        /// <summary>
        /// Pit lane settings: a decimal minimum time and a whole-second timeout, both nullable and
        /// in memory only.
        /// </summary>
        public Decimal? PitLaneMinimumTimeSeconds
        {
            get { return _race.PitLaneMinimumTimeSeconds; }
            set
            {
                if (_race.PitLaneMinimumTimeSeconds != value)
                {
                    _race.PitLaneMinimumTimeSeconds = value;

                    NotifyPropertyChanged( "PitLaneMinimumTimeSeconds");
                }
            }
        }

        public long? PitLaneFinishLineTimeoutSeconds
        {
            get { return _race.PitLaneFinishLineTimeoutSeconds; }
            set
            {
                if (_race.PitLaneFinishLineTimeoutSeconds != value)
                {
                    _race.PitLaneFinishLineTimeoutSeconds = value;

                    NotifyPropertyChanged( "PitLaneFinishLineTimeoutSeconds");
                }
            }
        }

        /// <summary>
        /// The enable flag and SpeedTrapMaximumSpeedKPH are independent. Disabling keeps the
        /// threshold.
        /// </summary>
        public Boolean? IsSpeedTrapMaximumEnabled
        {
            get { return _race.IsSpeedTrapMaximumEnabled; }
            set
            {
                if (_race.IsSpeedTrapMaximumEnabled != value)
                {
                    _race.IsSpeedTrapMaximumEnabled = value;

                    NotifyPropertyChanged( "IsSpeedTrapMaximumEnabled");
                }
            }
        }

        public Decimal? SpeedTrapMaximumSpeedKPH
        {
            get { return _race.SpeedTrapMaximumSpeedKPH; }
            set
            {
                if (_race.SpeedTrapMaximumSpeedKPH != value)
                {
                    _race.SpeedTrapMaximumSpeedKPH = value;

                    NotifyPropertyChanged( "SpeedTrapMaximumSpeedKPH");
                }
            }
        }

        /// <summary>
        /// Same flag-plus-threshold pairing as the speed trap, with GPSSpeedDisqualifyKPH as the
        /// threshold.
        /// </summary>
        public Boolean? IsGPSSpeedDisqualifyEnabled
        {
            get { return _race.IsGPSSpeedDisqualifyEnabled; }
            set
            {
                if (_race.IsGPSSpeedDisqualifyEnabled != value)
                {
                    _race.IsGPSSpeedDisqualifyEnabled = value;

                    NotifyPropertyChanged( "IsGPSSpeedDisqualifyEnabled");
                }
            }
        }

        public Decimal? GPSSpeedDisqualifyKPH
        {
            get { return _race.GPSSpeedDisqualifyKPH; }
            set
            {
                if (_race.GPSSpeedDisqualifyKPH != value)
                {
                    _race.GPSSpeedDisqualifyKPH = value;

                    NotifyPropertyChanged( "GPSSpeedDisqualifyKPH");
                }
            }
        }

        /// <summary>
        /// Class sorting and the optional finish-time class sorting are three separate fields. The
        /// Boolean does not clear or copy the finish type.
        /// </summary>
        public RaceClassSortingType? RaceClassSortingType
        {
            get { return _race.RaceClassSortingType; }
            set
            {
                if (_race.RaceClassSortingType != value)
                {
                    _race.RaceClassSortingType = value;

                    NotifyPropertyChanged( "RaceClassSortingType");
                }
            }
        }

        public Boolean? IsUsingFinishRaceClassSorting
        {
            get { return _race.IsUsingFinishRaceClassSorting; }
            set
            {
                if (_race.IsUsingFinishRaceClassSorting != value)
                {
                    _race.IsUsingFinishRaceClassSorting = value;

                    NotifyPropertyChanged( "IsUsingFinishRaceClassSorting");
                }
            }
        }

        public RaceClassSortingType? FinishRaceClassSortingType
        {
            get { return _race.FinishRaceClassSortingType; }
            set
            {
                if (_race.FinishRaceClassSortingType != value)
                {
                    _race.FinishRaceClassSortingType = value;

                    NotifyPropertyChanged( "FinishRaceClassSortingType");
                }
            }
        }

        /// <summary>
        /// Same three-field pattern as class sorting, for the general sorting type.
        /// </summary>
        public SortingType? SortingType
        {
            get { return _race.SortingType; }
            set
            {
                if (_race.SortingType != value)
                {
                    _race.SortingType = value;

                    NotifyPropertyChanged( "SortingType");
                }
            }
        }

        public Boolean? IsUsingFinishSorting
        {
            get { return _race.IsUsingFinishSorting; }
            set
            {
                if (_race.IsUsingFinishSorting != value)
                {
                    _race.IsUsingFinishSorting = value;

                    NotifyPropertyChanged( "IsUsingFinishSorting");
                }
            }
        }

        public SortingType? FinishSortingType
        {
            get { return _race.FinishSortingType; }
            set
            {
                if (_race.FinishSortingType != value)
                {
                    _race.FinishSortingType = value;

                    NotifyPropertyChanged( "FinishSortingType");
                }
            }
        }

        /// <summary>
        /// Typed with the timing-engine StartType enum, which is spelled out in full here.
        /// </summary>
        public TorteRex.TimingEngine.Enums.StartType? StartType
        {
            get { return _race.StartType; }
            set
            {
                if (_race.StartType != value)
                {
                    _race.StartType = value;

                    NotifyPropertyChanged( "StartType");
                }
            }
        }

        public Boolean? IsForcedStart
        {
            get { return _race.IsForcedStart; }
            set
            {
                if (_race.IsForcedStart != value)
                {
                    _race.IsForcedStart = value;

                    NotifyPropertyChanged( "IsForcedStart");
                }
            }
        }

        /// <summary>
        /// LengthSeconds and LengthLaps are both kept whatever LengthType holds. Changing the type
        /// never clears either length.
        /// </summary>
        public LengthType? LengthType
        {
            get { return _race.LengthType; }
            set
            {
                if (_race.LengthType != value)
                {
                    _race.LengthType = value;

                    NotifyPropertyChanged( "LengthType");
                }
            }
        }

        public Boolean? IsMultipleTranspondersAllowed
        {
            get { return _race.IsMultipleTranspondersAllowed; }
            set
            {
                if (_race.IsMultipleTranspondersAllowed != value)
                {
                    _race.IsMultipleTranspondersAllowed = value;

                    NotifyPropertyChanged( "IsMultipleTranspondersAllowed");
                }
            }
        }

        public long? LengthSeconds
        {
            get { return _race.LengthSeconds; }
            set
            {
                if (_race.LengthSeconds != value)
                {
                    _race.LengthSeconds = value;

                    NotifyPropertyChanged( "LengthSeconds");
                }
            }
        }

        public long? LengthLaps
        {
            get { return _race.LengthLaps; }
            set
            {
                if (_race.LengthLaps != value)
                {
                    _race.LengthLaps = value;

                    NotifyPropertyChanged( "LengthLaps");
                }
            }
        }

        /// <summary>
        /// Non-nullable, so ClearRaceSettings cannot null it and leaves it unchanged.
        /// </summary>
        public bool IsStartPreTriggered
        {
            get { return _race.IsStartPreTriggered; }
            set
            {
                if (_race.IsStartPreTriggered != value)
                {
                    _race.IsStartPreTriggered = value;
                                        
                    NotifyPropertyChanged("IsStartPreTriggered");
                }
            }
        }

        /// <summary>
        /// Microsecond counts in UTC, stored as nullable longs. Neither this nor EndMicrosecondsUTC
        /// is touched by ClearRaceSettings.
        /// </summary>
        public long? StartMicrosecondsUTC
        {
            get { return _race.StartMicrosecondsUTC; }
            set
            {
                if (_race.StartMicrosecondsUTC != value)
                {
                    _race.StartMicrosecondsUTC = value;

                    NotifyPropertyChanged( "StartMicrosecondsUTC");

                }
            }
        }

        public long? EndMicrosecondsUTC
        {
            get { return _race.EndMicrosecondsUTC; }
            set
            {
                if (_race.EndMicrosecondsUTC != value)
                {
                    _race.EndMicrosecondsUTC = value;

                    NotifyPropertyChanged( "EndMicrosecondsUTC");

                }
            }
        }

        /// <summary>
        /// Assigning here raises the notification. The stamps written by the official setters and
        /// Notes bypass this property and raise nothing for it.
        /// </summary>
        public DateTime? ResultsLastUpdatedDateTimeUTC
        {
            get { return _race.ResultsLastUpdatedDateTimeUTC; }
            set
            {
                if (_race.ResultsLastUpdatedDateTimeUTC != value)
                {
                    _race.ResultsLastUpdatedDateTimeUTC = value;

                    NotifyPropertyChanged("ResultsLastUpdatedDateTimeUTC");

                }
            }
        }

        /// <summary>
        /// Nullable microsecond value, kept in memory only and not reset by ClearRaceSettings.
        /// </summary>
        public Int64? CautionMicroseconds
        {
            get { return _race.CautionMicroseconds; }
            set
            {
                if (_race.CautionMicroseconds != value)
                {
                    _race.CautionMicroseconds = value;

                    NotifyPropertyChanged( "CautionMicroseconds");
                }
            }
        }

        #endregion

        #region Strings
        /// <summary>
        /// Like the official fields, a change here stamps the results time on a completed race and
        /// saves the whole race.
        /// </summary>
        public String Notes
        {
            get { return _race.Notes; }
            set
            {
                if (_race.Notes != value)
                {
                    _race.Notes = value;

                    NotifyPropertyChanged( "Notes");
                    // The check runs after the notification, so a handler that changes IsComplete
                    // during NotifyPropertyChanged affects whether the stamp is written.
                    if (_race.IsComplete)
                    {
                        _race.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
                    }

                    ScoringEngineGlobal.DataManager.UpdateRace(_race);
                }
            }
        }

        /// <summary>
        /// Reloads the stored copy of this race by LID and copies eight display and ordering fields
        /// into the in-memory model, raising one notification per field. When this race is the
        /// globally selected one, it copies the same fields into it and asks the main window to
        /// rebind everything.
        /// </summary>
        public void RefreshRaceDisplayEditedAndOrderingInformation()
        {
            // The returned race is dereferenced right away, so a lookup that returns null throws
            // here.
            Race raceTemp = ScoringEngineGlobal.DataManager.GetRace(this._race.LID);

            // Fields are assigned directly, not through the setters. Each notification fires even
            // when the value is the same, and nothing is saved back, since the values come from
            // the store.
            this._race.Name = raceTemp.Name;
            this.NotifyPropertyChanged("Name");

            // Copies the stored Information field. The Information property still computes its own
            // text from DisplayHelper, and the notification makes bindings recompute it.
            this._race.Information = raceTemp.Information;
            this.NotifyPropertyChanged("Information");

            this._race.Color = raceTemp.Color;
            this.NotifyPropertyChanged("Color");

            this._race.MainNumber = raceTemp.MainNumber;
            this.NotifyPropertyChanged("MainNumber");

            this._race.MultiMainCount = raceTemp.MultiMainCount;
            this.NotifyPropertyChanged("MultiMainCount");

            // Copies OrderNumber but raises "RaceOrderNumber", the property name that bindings
            // use.
            this._race.OrderNumber = raceTemp.OrderNumber;
            this.NotifyPropertyChanged("RaceOrderNumber");

            this._race.RaceClassOrderNumber = raceTemp.RaceClassOrderNumber;
            this.NotifyPropertyChanged("RaceClassOrderNumber");

            this._race.RaceClassTotalNumber = raceTemp.RaceClassTotalNumber;
            this.NotifyPropertyChanged("RaceClassTotalNumber");

            // Matching is by LID, not by object identity. SelectedRace can be a separate object
            // for the same race, so the fields are copied again to keep it in step.
            if(raceTemp.LID == ScoringEngineGlobal.SelectedRace.LID)
            {
                ScoringEngineGlobal.SelectedRace.Name = raceTemp.Name;
                ScoringEngineGlobal.SelectedRace.Information = raceTemp.Information;
                ScoringEngineGlobal.SelectedRace.Color = raceTemp.Color;
                ScoringEngineGlobal.SelectedRace.MainNumber = raceTemp.MainNumber;
                ScoringEngineGlobal.SelectedRace.MultiMainCount = raceTemp.MultiMainCount;
                ScoringEngineGlobal.SelectedRace.OrderNumber = raceTemp.OrderNumber;
                ScoringEngineGlobal.SelectedRace.RaceClassOrderNumber = raceTemp.RaceClassOrderNumber;
                ScoringEngineGlobal.SelectedRace.RaceClassTotalNumber = raceTemp.RaceClassTotalNumber;

                // Runs only for the selected race, so a refresh of a non-selected row never
                // triggers a main-window rebind.
                ScoringEngineGlobal.MainWindowViewModel.NotifyAll();
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Reset
        /// <summary>
        /// Resets each nullable race setting and the split-setting collection to null by going
        /// through the property setters. Each one raises a notification only if it was not already
        /// null. None of these setters saves, so the reset stays in memory until the race is saved
        /// elsewhere.
        /// </summary>
        public void ClearRaceSettings()
        {
            // The order of assignments does not matter for the result, since each setter writes
            // only its own field.
            this.LapMode = null;
            this.MinimumLapTimeSeconds = null;
            this.MaximumLapTimeSeconds = null;
            this.HeadsUpFirstLapType = null;
            this.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = null;
            this.IsHeadsUpHoleShotTimeCalculated = null;
            this.IsClockPausedUnderCaution = null;
            this.IsPassingAllowedDuringYellowFlag = null;
            this.IsPassingAllowedDuringRedFlag = null;
            this.IsStaggeredStartFirstLapAllowedInStatistics = null;
            this.IsHeadsUpFirstLapAllowedInStatistics = null;
            this.IsCautionLapsAllowedInStatistics = null;
            this.IsAutoCompleteEnabled = null;
            this.IsAutoIsDidNotStart = null;
            this.IsAutoIsDidNotFinish = null;
            this.IsLapLimit = null;
            this.LapLimitCount = null;
            this.IsAllowLapsAfterTimeExpires = null;
            this.AllowLapsAfterTimeExpiresCount = null;
            this.IsFinalLapAfterLeaderFinishes = null;
            this.SplitEnforcementType = null;
            this.IsOnlyCountSectorsAfterHoleshot = null;
            this.IsJokerLaneCountedImmediately = null;
            this.JokerLaneMaximumCountsPerLap = null;
            this.JokerLaneMinimumLapTimeSeconds = null;
            this.IsInvalidAfterJokerLane = null;
            this.InvalidAfterJokerLaneCount = null;
            this.AllowJokerLaneLapAsFastestLap = null;
            this.PitLaneMinimumTimeSeconds = null;
            this.PitLaneFinishLineTimeoutSeconds = null;
            this.IsSpeedTrapMaximumEnabled = null;
            this.SpeedTrapMaximumSpeedKPH = null;
            this.IsGPSSpeedDisqualifyEnabled = null;
            this.GPSSpeedDisqualifyKPH = null;
            this.RaceClassSortingType = null;
            this.IsUsingFinishRaceClassSorting = null;
            this.FinishRaceClassSortingType = null;
            this.SortingType = null;
            this.IsUsingFinishSorting = null;
            this.FinishSortingType = null;
            this.StartType = null;
            this.IsForcedStart = null;
            // LengthType, LengthSeconds and LengthLaps are all nulled, unlike SplitCount,
            // SectorCount and SegmentCount, which have no place in this reset.
            this.LengthType = null;
            this.IsMultipleTranspondersAllowed = null;
            this.LengthSeconds = null;
            this.LengthLaps = null;
            // Replaces the reference with null rather than emptying the collection. A caller that
            // still holds the old collection keeps its items, while bindings to this property now
            // see null.
            this.RaceSplitSettingLiveViewModels = null;
        }

        #endregion
        #endregion
    }
}
