/*
 * Exposes the race-limit settings (joker lane, pit lane, speed trap and GPS speed rules), the
 * notes and flyout toggles, and the live-grid column layout of the race view model as bindable
 * properties. Each limit reads a per-race value from the selected race when that value is present,
 * and otherwise falls back to the event race class setting. Writes always go to the class setting,
 * are saved through the data manager and raise PropertyChanged, and during a running race they
 * also set a flag that asks for a recalculation. Notes live on the selected race and are pushed to
 * the race browser and then broadcast. Column visibility and order values are kept in static
 * ScoringEngineGlobal state, so every instance reads the same layout, and some visibility toggles
 * also refresh margins or unknown-passing records.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text.Json;
using System.Windows;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.IO.Ports;
using System.Speech.Synthesis;
using Microsoft.Win32.SafeHandles;
using System.Media;
using TorteRex.ScoringEngine.Model;
using MathNet.Numerics.Distributions;
using Windows.UI;
using CsvHelper.Configuration;
using CsvHelper;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;
using TorteRex.DeviceCenter.Web.Module;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;
using System.Linq;
using System.Resources;
using System.Windows.Threading;
using static System.Net.Mime.MediaTypeNames;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Minimum joker-lane lap time in seconds. Like every limit property below, the getter
        /// layers a per-race override over the class-wide default, and the setter edits only the
        /// default, never the selected race's value.
        /// </summary>
        public decimal JokerLaneMinimumLapTimeSeconds
        {
            // The null-conditional yields null both when no race is selected and when the selected
            // race has no override, so either case falls back to the class setting. Example: an
            // override of 12.5 with a class value of 10 returns 12.5, and with no race selected it
            // returns 10.
            get =>
                _currentRaceSelectionRaceViewModel?.JokerLaneMinimumLapTimeSeconds != null
                    ? _currentRaceSelectionRaceViewModel.JokerLaneMinimumLapTimeSeconds.Value :
                _eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds;
            set
            {
                // The guard compares with the class setting, not with what the getter returned.
                // While an override is present, a write can change the stored default yet leave
                // the displayed value unchanged. Decimal equality ignores trailing zeros, so
                // writing 10.00 over 10.0 counts as no change and saves nothing.
                if (_eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds = value;
                    // The setting is saved before PropertyChanged is raised, so handlers reacting
                    // to the notification see a value that has already been passed to the data
                    // manager.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(JokerLaneMinimumLapTimeSeconds));

                    // Outside a running race the setter ends here and requests no recalculation.
                    if (IsRaceRunning)
                    {
                        // Writes a local-time timestamp with milliseconds and the setting name to
                        // the worker log, so each recalculation request can be traced to the
                        // setting that caused it.
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: JokerLaneMinimumLapTimeSeconds" + "\r\n", "WorkerLog.txt");
                        // This only raises a flag and no recalculation runs inside the setter.
                        // Several changes made before the flag is consumed leave a single pending
                        // request.
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flag for the joker-lane invalidation rule, resolved like the other limits: a per-race
        /// nullable value wins, otherwise the class setting is used.
        /// </summary>
        public bool IsInvalidAfterJokerLane
        {
            get => _currentRaceSelectionRaceViewModel?.IsInvalidAfterJokerLane != null
                ? _currentRaceSelectionRaceViewModel.IsInvalidAfterJokerLane.Value 
                : _eventRaceClassSetting.IsInvalidAfterJokerLane;
            set 
            {
                // An unchanged value skips the whole block, so reassigning the same flag neither
                // saves, notifies nor logs.
                if (_eventRaceClassSetting.IsInvalidAfterJokerLane != value)
                {
                    _eventRaceClassSetting.IsInvalidAfterJokerLane = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsInvalidAfterJokerLane));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: IsInvalidAfterJokerLane" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Count paired by name with IsInvalidAfterJokerLane. It is stored separately: toggling the
        /// flag does not change the count, and setting the count does not change the flag.
        /// </summary>
        public long InvalidAfterJokerLaneCount
        {
            get => _currentRaceSelectionRaceViewModel?.InvalidAfterJokerLaneCount != null
                ? _currentRaceSelectionRaceViewModel.InvalidAfterJokerLaneCount.Value 
                : _eventRaceClassSetting.InvalidAfterJokerLaneCount;
            set 
            {
                if (_eventRaceClassSetting.InvalidAfterJokerLaneCount != value)
                {
                    _eventRaceClassSetting.InvalidAfterJokerLaneCount = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(InvalidAfterJokerLaneCount));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: InvalidAfterJokerLaneCount" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Whether a joker-lane lap may count as fastest lap. It follows the same resolve-and-save
        /// pattern, and a change during a running race marks the race for recalculation.
        /// </summary>
        public bool AllowJokerLaneLapAsFastestLap
        {
            get => _currentRaceSelectionRaceViewModel?.AllowJokerLaneLapAsFastestLap != null
                ? _currentRaceSelectionRaceViewModel.AllowJokerLaneLapAsFastestLap.Value 
                : _eventRaceClassSetting.AllowJokerLaneLapAsFastestLap;
            set 
            {
                if (_eventRaceClassSetting.AllowJokerLaneLapAsFastestLap != value)
                {
                    _eventRaceClassSetting.AllowJokerLaneLapAsFastestLap = value;
                    // The whole class-setting object is passed to the data manager, as in every
                    // limit setter here, rather than just the changed field.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(AllowJokerLaneLapAsFastestLap));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: AllowJokerLaneLapAsFastestLap" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Pit-lane minimum time in seconds, a decimal like the joker-lane minimum. No range check
        /// is made, so zero or negative values are saved as given.
        /// </summary>
        public decimal PitLaneMinimumTimeSeconds
        {
            get => _currentRaceSelectionRaceViewModel?.PitLaneMinimumTimeSeconds != null
                ? _currentRaceSelectionRaceViewModel.PitLaneMinimumTimeSeconds.Value 
                : _eventRaceClassSetting.PitLaneMinimumTimeSeconds;
            set 
            {
                if (_eventRaceClassSetting.PitLaneMinimumTimeSeconds != value)
                {
                    _eventRaceClassSetting.PitLaneMinimumTimeSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(PitLaneMinimumTimeSeconds));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: PitLaneMinimumTimeSeconds" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Pit-lane finish-line timeout, held as whole seconds in a long, so fractions cannot be
        /// set here, unlike with the decimal minimum above.
        /// </summary>
        public long PitLaneFinishLineTimeoutSeconds
        {
            get => _currentRaceSelectionRaceViewModel?.PitLaneFinishLineTimeoutSeconds != null
                ? _currentRaceSelectionRaceViewModel.PitLaneFinishLineTimeoutSeconds.Value
                : _eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds;  
            set 
            {
                if (_eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds != value)
                {
                    _eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(PitLaneFinishLineTimeoutSeconds));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: PitLaneFinishLineTimeoutSeconds" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Enables the speed-trap maximum. It and SpeedTrapMaximumSpeedKPH are resolved separately,
        /// so a race may override one and inherit the other.
        /// </summary>
        public bool IsSpeedTrapMaximumEnabled
        {
            get => _currentRaceSelectionRaceViewModel?.IsSpeedTrapMaximumEnabled != null
                ? _currentRaceSelectionRaceViewModel.IsSpeedTrapMaximumEnabled.Value 
                : _eventRaceClassSetting.IsSpeedTrapMaximumEnabled;  
            set 
            {
                if (_eventRaceClassSetting.IsSpeedTrapMaximumEnabled != value)
                {
                    _eventRaceClassSetting.IsSpeedTrapMaximumEnabled = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsSpeedTrapMaximumEnabled));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: IsSpeedTrapMaximumEnabled" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// Speed-trap limit in kilometres per hour. The setter does not check the enable flag, so
        /// this value is saved and can trigger recalculation even while IsSpeedTrapMaximumEnabled
        /// is false.
        /// </summary>
        public decimal SpeedTrapMaximumSpeedKPH
        {
            get => _currentRaceSelectionRaceViewModel?.SpeedTrapMaximumSpeedKPH != null
                ? _currentRaceSelectionRaceViewModel.SpeedTrapMaximumSpeedKPH.Value 
                : _eventRaceClassSetting.SpeedTrapMaximumSpeedKPH;  
            set 
            {
                if (_eventRaceClassSetting.SpeedTrapMaximumSpeedKPH != value)
                {
                    _eventRaceClassSetting.SpeedTrapMaximumSpeedKPH = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(SpeedTrapMaximumSpeedKPH));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: SpeedTrapMaximumSpeedKPH" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Enables disqualification on GPS speed. It is paired with GPSSpeedDisqualifyKPH in the
        /// same way as the speed-trap pair above, each resolved on its own.
        /// </summary>
        public bool IsGPSSpeedDisqualifyEnabled
        {
            get => _currentRaceSelectionRaceViewModel?.IsGPSSpeedDisqualifyEnabled != null
                ? _currentRaceSelectionRaceViewModel.IsGPSSpeedDisqualifyEnabled.Value 
                : _eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled;  
            set 
            {
                if (_eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled != value)
                {
                    _eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsGPSSpeedDisqualifyEnabled));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: IsGPSSpeedDisqualifyEnabled" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
        /// <summary>
        /// GPS disqualification speed in kilometres per hour. It is the last of the limit
        /// properties and, like them, accepts any decimal without bounds.
        /// </summary>
        public decimal GPSSpeedDisqualifyKPH
        {
            get => _currentRaceSelectionRaceViewModel?.GPSSpeedDisqualifyKPH != null
                ? _currentRaceSelectionRaceViewModel.GPSSpeedDisqualifyKPH.Value 
                : _eventRaceClassSetting.GPSSpeedDisqualifyKPH;  
            set 
            {
                if (_eventRaceClassSetting.GPSSpeedDisqualifyKPH != value)
                {
                    _eventRaceClassSetting.GPSSpeedDisqualifyKPH = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(GPSSpeedDisqualifyKPH));

                    if (IsRaceRunning)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] " + $"Recalculate Race Triggered: GPSSpeedDisqualifyKPH" + "\r\n", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Visibility of the notes flyout, held in a plain instance field. It is not saved, not
        /// shared with other instances and does not depend on the selected race.
        /// </summary>
        public bool IsNotesFlyoutVisible
        {
            get => _isNotesFlyoutVisible;
            set 
            {
                if (_isNotesFlyoutVisible != value)
                {
                    _isNotesFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsNotesFlyoutVisible));
                }
            }
        }

        /// <summary>
        /// Notes of the currently selected race. Unlike the limits there is no class-level
        /// fallback, so with no race selected the getter yields null.
        /// </summary>
        public string? Notes
        {
            get => _currentRaceSelectionRaceViewModel?.Notes;
            set 
            {
                // With no selected race the write is dropped without notification, so a bound
                // editor may keep showing text that was never stored.
                if (_currentRaceSelectionRaceViewModel == null)
                    return;

                if (_currentRaceSelectionRaceViewModel.Notes != value)
                {
                    // Notes are written to the selected race view model. No data-manager call is
                    // made here, unlike in the limit setters.
                    _currentRaceSelectionRaceViewModel.Notes = value;
                    NotifyPropertyChanged(nameof(Notes));

                    // Finds the race browser entry whose race LID matches the selected race and
                    // refreshes its notes. Only the first match is refreshed, and the
                    // null-conditional skips the call when the race is not in the browser list.
                    _raceBrowserRaceBrowserRaceViewModels.Where(x => x.Race.LID == _currentRaceSelectionRaceViewModel.RaceLID).FirstOrDefault()?.RefreshNotes(value);

                    // Broadcasting is the last step, so it runs after the selected race and its
                    // browser entry already hold the new notes.
                    BroadcastAllRaceData();
                }
            }
        }

        /// <summary>
        /// Visibility of the columns flyout, an instance field like the notes flyout. The column
        /// settings it edits are global, but this toggle is not.
        /// </summary>
        public bool IsColumnsFlyoutVisible
        {
            get => _isColumnsFlyoutVisible;
            set
            {
                if (_isColumnsFlyoutVisible != value)
                {
                    _isColumnsFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsColumnsFlyoutVisible));
                }
            }
        }
        
        /////////////Start Columns/////////////////////////
        public bool QueueStartCheckboxVisible { get => ScoringEngineGlobal.QueueStartCheckboxVisible; set { if (ScoringEngineGlobal.QueueStartCheckboxVisible != value) { ScoringEngineGlobal.QueueStartCheckboxVisible = value; NotifyPropertyChanged(nameof(QueueStartCheckboxVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
        /// <summary>
        /// Column settings read and write static ScoringEngineGlobal members. A change made through
        /// one RaceViewModel is seen by every other instance, but PropertyChanged is raised only on
        /// the instance that made the change. Order numbers are not cross-checked, so two columns
        /// can hold the same order number. The queue-start visibility toggle above also refreshes
        /// the live left detail margins.
        /// </summary>
        public long QueueStartCheckboxOrderNumber { get => ScoringEngineGlobal.QueueStartCheckboxOrderNumber; set { if (ScoringEngineGlobal.QueueStartCheckboxOrderNumber != value) { ScoringEngineGlobal.QueueStartCheckboxOrderNumber = value; NotifyPropertyChanged(nameof(QueueStartCheckboxOrderNumber)); } } }
        /// <summary>
        /// Position has only an order number here and no visibility toggle. Like the order numbers
        /// above the driver-name column, it takes any value, including zero or negative.
        /// </summary>
        public long PositionOrderNumber { get => ScoringEngineGlobal.PositionOrderNumber; set { if (ScoringEngineGlobal.PositionOrderNumber != value) { ScoringEngineGlobal.PositionOrderNumber = value; NotifyPropertyChanged(nameof(PositionOrderNumber)); } } }
        /// <summary>
        /// Toggling TransPace recalculates the left detail margins of live race entries after
        /// notifying. The queue-start, driver picture, manufacturer, chassis manufacturer, country
        /// flag and groupings toggles do the same.
        /// </summary>
        public bool TransPaceVisible { get => ScoringEngineGlobal.TransPaceVisible; set { if (ScoringEngineGlobal.TransPaceVisible != value) { ScoringEngineGlobal.TransPaceVisible = value; NotifyPropertyChanged(nameof(TransPaceVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
        public long TransPaceOrderNumber { get => ScoringEngineGlobal.TransPaceOrderNumber; set { if (ScoringEngineGlobal.TransPaceOrderNumber != value) { ScoringEngineGlobal.TransPaceOrderNumber = value; NotifyPropertyChanged(nameof(TransPaceOrderNumber)); } } }
        /// <summary>
        /// Car number and permanent car number order values are stored separately, so each column
        /// can be placed independently.
        /// </summary>
        public long CarNumberOrderNumber { get => ScoringEngineGlobal.CarNumberOrderNumber; set { if (ScoringEngineGlobal.CarNumberOrderNumber != value) { ScoringEngineGlobal.CarNumberOrderNumber = value; NotifyPropertyChanged(nameof(CarNumberOrderNumber)); } } }
        public long PermanentCarNumberOrderNumber { get => ScoringEngineGlobal.PermanentCarNumberOrderNumber; set { if (ScoringEngineGlobal.PermanentCarNumberOrderNumber != value) { ScoringEngineGlobal.PermanentCarNumberOrderNumber = value; NotifyPropertyChanged(nameof(PermanentCarNumberOrderNumber)); } } }
        /// <summary>
        /// Driver picture is one of two toggles, with the country flag, that also refresh the
        /// unknown decoder passing records, after the margin refresh.
        /// </summary>
        public bool DriverPictureVisible { get => ScoringEngineGlobal.DriverPictureVisible; set { if (ScoringEngineGlobal.DriverPictureVisible != value) { ScoringEngineGlobal.DriverPictureVisible = value; NotifyPropertyChanged(nameof(DriverPictureVisible)); RefreshRaceEntryLiveLeftDetailMargins(); RefreshUnknownDecoderPassingRecords(); } } }
        public long DriverPictureOrderNumber { get => ScoringEngineGlobal.DriverPictureOrderNumber; set { if (ScoringEngineGlobal.DriverPictureOrderNumber != value) { ScoringEngineGlobal.DriverPictureOrderNumber = value; NotifyPropertyChanged(nameof(DriverPictureOrderNumber)); } } }
        /// <summary>
        /// Manufacturer visibility is gated by the plan: the getter returns false whenever
        /// PlanTypeHelper reports manufacturers unavailable, whatever the stored flag holds.
        /// </summary>
        public bool ManufacturerVisible 
        { 
            get => TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsManufacturersAvailable() && ScoringEngineGlobal.ManufacturerVisible; 
            set 
            { 
                // The guard checks the stored flag, not the gated getter, so the chosen value is
                // still saved while manufacturers are unavailable and shows once the plan allows
                // it. Example: on an unavailable plan with stored false, setting true makes the
                // stored flag true, but the getter still returns false.
                if (ScoringEngineGlobal.ManufacturerVisible != value) 
                { 
                    ScoringEngineGlobal.ManufacturerVisible = value; 
                    NotifyPropertyChanged(nameof(ManufacturerVisible)); 
                    RefreshRaceEntryLiveLeftDetailMargins(); 
                } 
            } 
        }
        public long ManufacturerOrderNumber { get => ScoringEngineGlobal.ManufacturerOrderNumber; set { if (ScoringEngineGlobal.ManufacturerOrderNumber != value) { ScoringEngineGlobal.ManufacturerOrderNumber = value; NotifyPropertyChanged(nameof(ManufacturerOrderNumber)); } } }
        public bool ChassisManufacturerVisible 
        { 
            // Chassis manufacturer visibility follows the same gating as ManufacturerVisible,
            // using its own plan check, and its setter likewise saves the raw flag.
            get => TorteRex.ScoringEngine.ViewModel.Helpers.PlanTypeHelper.IsChassisManufacturersAvailable() && ScoringEngineGlobal.ChassisManufacturerVisible; 
            set 
            { 
                if (ScoringEngineGlobal.ChassisManufacturerVisible != value) 
                { 
                    ScoringEngineGlobal.ChassisManufacturerVisible = value; 
                    NotifyPropertyChanged(nameof(ChassisManufacturerVisible)); 
                    RefreshRaceEntryLiveLeftDetailMargins(); 
                } 
            } 
        }
        public long ChassisManufacturerOrderNumber { get => ScoringEngineGlobal.ChassisManufacturerOrderNumber; set { if (ScoringEngineGlobal.ChassisManufacturerOrderNumber != value) { ScoringEngineGlobal.ChassisManufacturerOrderNumber = value; NotifyPropertyChanged(nameof(ChassisManufacturerOrderNumber)); } } }
        /// <summary>
        /// Toggling the country flag refreshes margins and then the unknown decoder passing
        /// records, in the same order as the driver picture toggle.
        /// </summary>
        public bool CountryFlagVisible { get => ScoringEngineGlobal.CountryFlagVisible; set { if (ScoringEngineGlobal.CountryFlagVisible != value) { ScoringEngineGlobal.CountryFlagVisible = value; NotifyPropertyChanged(nameof(CountryFlagVisible)); RefreshRaceEntryLiveLeftDetailMargins(); RefreshUnknownDecoderPassingRecords(); } } }
        public long CountryFlagOrderNumber { get => ScoringEngineGlobal.CountryFlagOrderNumber; set { if (ScoringEngineGlobal.CountryFlagOrderNumber != value) { ScoringEngineGlobal.CountryFlagOrderNumber = value; NotifyPropertyChanged(nameof(CountryFlagOrderNumber)); } } }
        /// <summary>
        /// Groupings affects the margins but not the unknown-passing records.
        /// </summary>
        public bool GroupingsVisible { get => ScoringEngineGlobal.GroupingsVisible; set { if (ScoringEngineGlobal.GroupingsVisible != value) { ScoringEngineGlobal.GroupingsVisible = value; NotifyPropertyChanged(nameof(GroupingsVisible)); RefreshRaceEntryLiveLeftDetailMargins(); } } }
        public long GroupingsOrderNumber { get => ScoringEngineGlobal.GroupingsOrderNumber; set { if (ScoringEngineGlobal.GroupingsOrderNumber != value) { ScoringEngineGlobal.GroupingsOrderNumber = value; NotifyPropertyChanged(nameof(GroupingsOrderNumber)); } } }
        /// <summary>
        /// Driver name and the time columns below run no margin or record refresh when their
        /// visibility changes, unlike the toggles above.
        /// </summary>
        public bool DriverNameVisible { get => ScoringEngineGlobal.DriverNameVisible; set { if (ScoringEngineGlobal.DriverNameVisible != value) { ScoringEngineGlobal.DriverNameVisible = value; NotifyPropertyChanged(nameof(DriverNameVisible)); } } }
        /// <summary>
        /// Order numbers of nine or less are ignored: the setter returns before storing or
        /// notifying. A stored 12 stays 12 after an attempt to set 5, and a bound control can show
        /// 5 until it re-reads. Values of 10 and up are accepted, and the same floor applies to
        /// every order number from here to the end.
        /// </summary>
        public long DriverNameOrderNumber { get => ScoringEngineGlobal.DriverNameOrderNumber; set { if (ScoringEngineGlobal.DriverNameOrderNumber != value) { if(value <= 9) { return; }; ScoringEngineGlobal.DriverNameOrderNumber = value; NotifyPropertyChanged(nameof(DriverNameOrderNumber)); } } }
        public bool DialInTimeVisible { get => ScoringEngineGlobal.DialInTimeVisible; set { if (ScoringEngineGlobal.DialInTimeVisible != value) { ScoringEngineGlobal.DialInTimeVisible = value; NotifyPropertyChanged(nameof(DialInTimeVisible)); } } }
        /// <summary>
        /// The floor check sits inside the change guard, so it runs only for a differing value. A
        /// stored value below ten that was set elsewhere is still returned unchanged by the getter.
        /// </summary>
        public long DialInTimeOrderNumber { get => ScoringEngineGlobal.DialInTimeOrderNumber; set { if (ScoringEngineGlobal.DialInTimeOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.DialInTimeOrderNumber = value; NotifyPropertyChanged(nameof(DialInTimeOrderNumber)); } } }
        public bool ReactionTimeVisible { get => ScoringEngineGlobal.ReactionTimeVisible; set { if (ScoringEngineGlobal.ReactionTimeVisible != value) { ScoringEngineGlobal.ReactionTimeVisible = value; NotifyPropertyChanged(nameof(ReactionTimeVisible)); } } }
        public long ReactionTimeOrderNumber { get => ScoringEngineGlobal.ReactionTimeOrderNumber; set { if (ScoringEngineGlobal.ReactionTimeOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.ReactionTimeOrderNumber = value; NotifyPropertyChanged(nameof(ReactionTimeOrderNumber)); } } }
        public bool SixtyFootTimeVisible { get => ScoringEngineGlobal.SixtyFootTimeVisible; set { if (ScoringEngineGlobal.SixtyFootTimeVisible != value) { ScoringEngineGlobal.SixtyFootTimeVisible = value; NotifyPropertyChanged(nameof(SixtyFootTimeVisible)); } } }
        /// <summary>
        /// Sixty-foot, mid and final elapsed times each keep their own visibility and order, with
        /// no link between them.
        /// </summary>
        public long SixtyFootTimeOrderNumber { get => ScoringEngineGlobal.SixtyFootTimeOrderNumber; set { if (ScoringEngineGlobal.SixtyFootTimeOrderNumber != value) { if (value <= 9) { return; } ; ScoringEngineGlobal.SixtyFootTimeOrderNumber = value; NotifyPropertyChanged(nameof(SixtyFootTimeOrderNumber)); } } }
        public bool MidElapsedTimeVisible { get => ScoringEngineGlobal.MidElapsedTimeVisible; set { if (ScoringEngineGlobal.MidElapsedTimeVisible != value) { ScoringEngineGlobal.MidElapsedTimeVisible = value; NotifyPropertyChanged(nameof(MidElapsedTimeVisible)); } } }
        public long MidElapsedTimeOrderNumber { get => ScoringEngineGlobal.MidElapsedTimeOrderNumber; set { if (ScoringEngineGlobal.MidElapsedTimeOrderNumber != value) { if (value <= 9) { return; } ; ScoringEngineGlobal.MidElapsedTimeOrderNumber = value; NotifyPropertyChanged(nameof(MidElapsedTimeOrderNumber)); } } }
        public bool FinalElapsedTimeVisible { get => ScoringEngineGlobal.FinalElapsedTimeVisible; set { if (ScoringEngineGlobal.FinalElapsedTimeVisible != value) { ScoringEngineGlobal.FinalElapsedTimeVisible = value; NotifyPropertyChanged(nameof(FinalElapsedTimeVisible)); } } }
        public long FinalElapsedTimeOrderNumber { get => ScoringEngineGlobal.FinalElapsedTimeOrderNumber; set { if (ScoringEngineGlobal.FinalElapsedTimeOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.FinalElapsedTimeOrderNumber = value; NotifyPropertyChanged(nameof(FinalElapsedTimeOrderNumber)); } } }
        public bool HoleShotTimeVisible { get => ScoringEngineGlobal.HoleShotTimeVisible; set { if (ScoringEngineGlobal.HoleShotTimeVisible != value) { ScoringEngineGlobal.HoleShotTimeVisible = value; NotifyPropertyChanged(nameof(HoleShotTimeVisible)); } } }
        public long HoleShotTimeOrderNumber { get => ScoringEngineGlobal.HoleShotTimeOrderNumber; set { if (ScoringEngineGlobal.HoleShotTimeOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.HoleShotTimeOrderNumber = value; NotifyPropertyChanged(nameof(HoleShotTimeOrderNumber)); } } }
        /// <summary>
        /// Laps has two visibility flags, one for the column and one for its buttons, that are
        /// stored and toggled independently. Hiding the column does not clear the button flag.
        /// </summary>
        public bool LapsVisible { get => ScoringEngineGlobal.LapsVisible; set { if (ScoringEngineGlobal.LapsVisible != value) { ScoringEngineGlobal.LapsVisible = value; NotifyPropertyChanged(nameof(LapsVisible)); } } }
        public bool LapsButtonsVisible { get => ScoringEngineGlobal.LapsButtonsVisible; set { if (ScoringEngineGlobal.LapsButtonsVisible != value) { ScoringEngineGlobal.LapsButtonsVisible = value; NotifyPropertyChanged(nameof(LapsButtonsVisible)); } } }
        public long LapsOrderNumber { get => ScoringEngineGlobal.LapsOrderNumber; set { if (ScoringEngineGlobal.LapsOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.LapsOrderNumber = value; NotifyPropertyChanged(nameof(LapsOrderNumber)); } } }
        /// <summary>
        /// Adjustment laps mirrors laps, with a separate flag for its buttons.
        /// </summary>
        public bool AdjustmentLapsVisible { get => ScoringEngineGlobal.AdjustmentLapsVisible; set { if (ScoringEngineGlobal.AdjustmentLapsVisible != value) { ScoringEngineGlobal.AdjustmentLapsVisible = value; NotifyPropertyChanged(nameof(AdjustmentLapsVisible)); } } }
        public bool AdjustmentLapsButtonsVisible { get => ScoringEngineGlobal.AdjustmentLapsButtonsVisible; set { if (ScoringEngineGlobal.AdjustmentLapsButtonsVisible != value) { ScoringEngineGlobal.AdjustmentLapsButtonsVisible = value; NotifyPropertyChanged(nameof(AdjustmentLapsButtonsVisible)); } } }
        public long AdjustmentLapsOrderNumber { get => ScoringEngineGlobal.AdjustmentLapsOrderNumber; set { if (ScoringEngineGlobal.AdjustmentLapsOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.AdjustmentLapsOrderNumber = value; NotifyPropertyChanged(nameof(AdjustmentLapsOrderNumber)); } } }
        public bool AdjustmentTimeVisible { get => ScoringEngineGlobal.AdjustmentTimeVisible; set { if (ScoringEngineGlobal.AdjustmentTimeVisible != value) { ScoringEngineGlobal.AdjustmentTimeVisible = value; NotifyPropertyChanged(nameof(AdjustmentTimeVisible)); } } }
        /// <summary>
        /// Adjustment time has a single visibility flag and the same order floor. It is the last
        /// column setting in the block.
        /// </summary>
        public long AdjustmentTimeOrderNumber { get => ScoringEngineGlobal.AdjustmentTimeOrderNumber; set { if (ScoringEngineGlobal.AdjustmentTimeOrderNumber != value) { if (value <= 9) { return; }; ScoringEngineGlobal.AdjustmentTimeOrderNumber = value; NotifyPropertyChanged(nameof(AdjustmentTimeOrderNumber)); } } }
        /////////////End Columns/////////////////////////
    }
}
