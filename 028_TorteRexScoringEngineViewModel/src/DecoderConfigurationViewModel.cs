/*
 * Backs the decoder configuration screen: it mirrors the decoder list of
 * ScoringEngineGlobal.DecoderManager, lets the user add, remove and select decoders, and exposes
 * the selected decoder's common and type-specific settings for binding. Selecting a decoder casts
 * it once to every type-specific interface, so later getters and commands only test those typed
 * fields for null and otherwise return fixed fallbacks. The constructor prepares the lists and
 * defaults. Load must then copy the decoders and attach the global and manager event handlers, and
 * Unload detaches them again; most manager events simply end in property-change notifications.
 * Changes of selection, tab or decoder status all pass through LoadDecoderTab, which adjusts
 * device update rates around tab index 2 and then calls NotifyAll so the view re-reads every bound
 * value. Commands are created on first use and forward to the typed decoders, and IDataErrorInfo
 * validates a fixed set of fields by property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Windows.Devices.Bluetooth.Advertisement;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.Win32;
using DecoderConnectionType = TorteRex.Decoder.Objects.Enums.DecoderConnectionType;

namespace TorteRex.ScoringEngine.ViewModel;

/// <summary>
/// Binds the decoder settings screen to the shared decoder manager. Most properties pass straight
/// through to the selected decoder or one of its typed views, some hold values staged here until a
/// command sends them, and the IDataErrorInfo members give the view per-property validation text.
/// </summary>
public class DecoderConfigurationViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
{
    #region Fields

    /// <summary>
    /// Index of the settings tab currently shown. Only the value 2 has meaning in this class:
    /// entering or leaving it changes how often the selected device streams readings, and the
    /// DecoderChanged handler moves the view from it back to 0.
    /// </summary>
    private long _decoderSelectedIndex;
    /// <summary>
    /// Cached OR of ScoringEngineGlobal's race-running and practice-running flags, refreshed by
    /// Load and by both running-change handlers.
    /// </summary>
    private bool _isPracticeOrRaceRunning;
    
    #region Connection Details

    /// <summary>
    /// Which connection panel is shown. ChangeConnectionType sets exactly one of the three to true
    /// for USBSerial, Ethernet or BluetoothSmart, and all three to false for USBDirect or any other
    /// value.
    /// </summary>
    private bool _COMUSBVisible;
    private bool _ethernetVisible;
    private bool _bluetoothSmartVisible;
    /// <summary>
    /// Serial port names from the last scan. PopulatePortList replaces the whole collection, and
    /// ValidateProperty uses it to flag a stored port that is not currently present.
    /// </summary>
    private ObservableCollection<string> _portNames;
    /// <summary>
    /// Devices offered for Bluetooth Smart selection. A scan replaces the collection, and the
    /// SelectedBluetoothSmartDevice getter also appends to it when it builds an entry from the
    /// decoder's stored name and address.
    /// </summary>
    private ObservableCollection<BluetoothSmartDevice> _bluetoothSmartDevices;
    /// <summary>
    /// Cache behind SelectedBluetoothSmartDevice. The SelectedDecoder setter clears it without
    /// notification so that the next read rebuilds it from the newly selected decoder's stored
    /// details.
    /// </summary>
    private BluetoothSmartDevice _selectedBluetoothSmartDevice;

    #endregion

    #region Synchronization

    /// <summary>
    /// Set once in Initialize from whether ScoringEngineGlobal.SelectedEvent is non-null; no other
    /// code in this class writes it, and NotifyAll re-announces it.
    /// </summary>
    private bool _isSyncEventVideoFrequenciesEnabled;

    #endregion
    
    #region Connection status

    /// <summary>
    /// Local copy of the manager's decoder list. Each reload builds a new collection from
    /// ScoringEngineGlobal.DecoderManager.Decoders, so changes in the manager's list appear here
    /// only after Decoders is reassigned.
    /// </summary>
    private ObservableCollection<IDecoder> _decoders;
    /// <summary>
    /// The decoder whose settings are shown. It should change only through SelectedDecoder so that
    /// the typed fields below, the IsSelected highlight and the device stream rates stay in step
    /// with it.
    /// </summary>
    private IDecoder _selectedDecoder;

    #endregion

    #region Type Specific Properties

    /// <summary>
    /// Typed views of the selected decoder, each filled by the SelectedDecoder setter with an as
    /// cast: a field holds the same object as _selectedDecoder when the decoder implements that
    /// interface and null when it does not. Getters and commands test these fields instead of
    /// casting again.
    /// </summary>
    private IChorusRFLaptimerDecoder _selectedChorusRFLaptimerDecoder;
    private IDelta5Decoder _selectedDelta5Decoder;
    private IImmersionRCLapRFDecoder _selectedImmersionRCLapRFDecoder;
    private ICalraTia _selectedCalraTia;
    private ITestDecoder _selectedTestDecoder;
    
    private ITBSEventTrackerDecoder _selectedTBSEventTrackerDecoder;
    private IMYLAPSX2Decoder _selectedMYLAPSX2Decoder;
    private IGPSDecoder _selectedGPSDecoder;

    /// <summary>
    /// Connection type last applied by ChangeConnectionType. It starts null, so the first call
    /// always sets the panel flags, and later calls do nothing while the type stays the same.
    /// </summary>
    private DecoderConnectionType? _lastConnectionType;
    
    #region ImmersionRC

    /// <summary>
    /// Race power level and sensitivity held only in this view model, not on any decoder, and
    /// passed to the adjust-gain command. Initialize sets them to 25 and 0, and they keep their
    /// values when the selection moves to another decoder.
    /// </summary>
    private int _iImmersionRCLapRFRacePowerLevel;
    private int _iImmersionRCLapRFSensitivity;
    
    #endregion

    #region TorteRexDragRace

    /// <summary>
    /// Values typed by the user for the CalraTia commands. Editing them sends nothing; each is
    /// passed to the device only when its matching Set command runs, while the read-only Mode,
    /// ControlMode and related properties show what the decoder currently reports.
    /// </summary>
    private int _setMode;
    private int _setControlMode;
    private int _setDebugMode;
    private int _setBoardOnlyMode;
    private int _setStartMode;
    private string _setStartDelay;
    private int _setRaceTimeout;
    private string _setLeftName;
    private string _setRightName;
    private int _setTest;
    
    #endregion

    #region Test

    /// <summary>
    /// Inputs for the manual test sends: a light message, four transponder slots with type, number
    /// and car ID, a video frequency and a lane number. They belong to the view model, so they
    /// persist across decoder selections; Initialize gives the four transponder slots distinct
    /// starting numbers.
    /// </summary>
    private LightType _lightType;
    private long _lightLaneNumber;
    private TransponderType _transponderType;
    private long _transponderNumber;
    private long _carID;
    private TransponderType _transponderType2;
    private long _transponderNumber2;
    private long _carID2;
    private TransponderType _transponderType3;
    private long _transponderNumber3;
    private long _carID3;
    private TransponderType _transponderType4;
    private long _transponderNumber4;
    private long _carID4;
    private ObservableCollection<FPVFrequency> _fpvFrequencies;
    private FPVFrequency _selectedFPVFreqeuncy;
    private long _laneNumber;

    /// <summary>
    /// File chosen through the replay import dialog and read by the import command.
    /// </summary>
    private string _importReplayPassingRecordsFilePath;
    #endregion

    #endregion

    #region TBSEventTrackerDecoder

    /// <summary>
    /// Raised by the update-options command; the setter has no equality check, so every assignment
    /// notifies, even a repeated true.
    /// </summary>
    private bool _isSRSRSSIFocus;
    /// <summary>
    /// One-of-three mirror of the TBS decoder's RssiSelection: narrow stands for 0, medium for 1
    /// and wide for 2. RefreshTrackerDecoderSettings loads them from the decoder and the three
    /// setters write the choice back.
    /// </summary>
    private bool _isNarrow;
    private bool _isMedium;
    private bool _isWide;

    #endregion

    #region MYLAPSX2Decoder

    /// <summary>
    /// Timeline objects of the selected track, loaded once in Initialize and searched by LID
    /// whenever a GPS decoder is selected.
    /// </summary>
    private ObservableCollection<TrackGPSObject> _trackGPSTimelines;
    private TrackGPSObject _selectedTrackGPSTimeline;

    #endregion

    #region Commands

    /// <summary>
    /// Command instances are created on first access by their properties and cached here, so each
    /// handler is attached exactly once and the view always receives the same instance.
    /// </summary>
    private CommandStub _addDecoderCommand;
    private CommandStub _removeDecoderCommand;
    private CommandStub _clearPortNameCommand;
    private CommandStub _refreshCOMPortListCommand;
    private CommandStub _refreshBluetoothSmartDevicesCommand;
    private CommandStub _openDeviceManagerCommand;
    private CommandStub _openNetworkConnectionsCommand;

    #region ChorusRFLaptimerDecoder

    /// <summary>
    /// ChorusRFLaptimer commands: copy the event's video frequencies onto the nodes, and ask the
    /// decoder to set up its node thresholds.
    /// </summary>
    private CommandStub _chorusRFLaptimerSyncEventVideoFrequenciesCommand;
    private CommandStub _chorusRFLaptimerCalculateNodeThresholdsCommand;

    #endregion

    #region Delta5Decoder

    /// <summary>
    /// Delta5 commands: resend the three calibration values stored on the decoder, and copy the
    /// event frequencies onto the nodes.
    /// </summary>
    private CommandStub _setDelta5CalibrationThresholdCommand;
    private CommandStub _setDelta5CalibrationOffsetCommand;
    private CommandStub _setDelta5TriggerThresholdCommand;
    private CommandStub _delta5SyncEventVideoFrequenciesCommand;

    #endregion

    #region ImmersionRCLapRFDecoder

    /// <summary>
    /// LapRF commands: read RF settings, copy event frequencies onto the pilots, save, reset, power
    /// off and adjust gain.
    /// </summary>
    private CommandStub _immersionRCLapRFGetRFSettingsCommand;
    private CommandStub _immersionRCLapRFSyncEventVideoFrequenciesCommand;
    private CommandStub _immersionRCLapRFSaveCommand;
    private CommandStub _immersionRCLapRFResetCommand;
    private CommandStub _immersionRCLapRFShutdownCommand;
    private CommandStub _immersionRCLapRFAdjustGainCommand;

    #endregion

    #region CalraTia

    /// <summary>
    /// CalraTia commands send the staged Set values or trigger race control and test functions on
    /// the device.
    /// </summary>
    private CommandStub _setModeCommand;
    private CommandStub _setControlModeCommand;
    private CommandStub _setDebugModeCommand;
    private CommandStub _setBoardOnlyModeCommand;
    private CommandStub _setStartModeCommand;
    private CommandStub _setStartDelayCommand;
    private CommandStub _setRaceTimeoutCommand;
    private CommandStub _setLeftNameCommand;
    private CommandStub _setRightNameCommand;
    private CommandStub _raceStartCommand;
    private CommandStub _enableAllCommand;
    private CommandStub _raceResetCommand;
    private CommandStub _rebootCommand;
    private CommandStub _runTestCommand;

    #endregion

    #region TestDecoder

    /// <summary>
    /// Test decoder commands send manual light, transponder, frequency and lane messages, and
    /// handle the replay file.
    /// </summary>
    private CommandStub _testDecoderSendLightTypeCommand;
    private CommandStub _testDecoderSendTransponderNumberCommand;
    private CommandStub _testDecoderSendTransponderNumber2Command;
    private CommandStub _testDecoderSendTransponderNumber3Command;
    private CommandStub _testDecoderSendTransponderNumber4Command;
    private CommandStub _testDecoderSendVideoFrequencyCommand;
    private CommandStub _testDecoderSendLaneNumberCommand;
    private CommandStub _importReplayPassingRecordsOpenDialog;
    private CommandStub _importReplayPassingRecordsCommand;
        
    #endregion
        
    #region TBSEventTrackerDecoder

    /// <summary>
    /// TBS commands: signal the options focus, copy event frequencies, calibrate zero, save and
    /// reboot.
    /// </summary>
    private CommandStub _tbsEventTrackerDecoderUpdateOptionsCommand;
    private CommandStub _tbsSyncEventVideoFrequenciesCommand;
    private CommandStub _calibrateZeroCommand;
    private CommandStub _tbsEventTrackerDecoderSave;
    private CommandStub _tbsEventTrackerDecoderReboot;

    #endregion

    #region Timing

    /// <summary>
    /// Resets the UTC adjustment of the selected decoder.
    /// </summary>
    private CommandStub _utcAdjustmentResyncCommand;

    #endregion

    #endregion

    #endregion

    #region Initialize

    /// <summary>
    /// Runs Initialize, which reads ScoringEngineGlobal.DataManager and DecoderManager, so both
    /// must be ready before this view model is built; construction may also create the first
    /// decoder of the selected track.
    /// </summary>
    public DecoderConfigurationViewModel()
    {
        Initialize();
    }

    #endregion

    #region IScoringEngineTabViewModel Members

    /// <summary>
    /// Activates the screen: copies and selects the decoders, then subscribes to the global running
    /// flags and to the manager's events. Handlers are attached with += on every call, so each Load
    /// has to be matched by exactly one Unload.
    /// </summary>
    public void Load()
    {
        // Loaded before subscribing, so a handler that fires straight away already finds a
        // populated list and a selected decoder.
        LoadDecoders();

        ScoringEngineGlobal.PracticeRunningChange += TorteRexGlobal_PracticeRunningChange;
        ScoringEngineGlobal.RaceRunningChange += TorteRexGlobal_RaceRunningChange;

        ScoringEngineGlobal.DecoderManager.StatusChanged += DecoderManager_StatusChanged;
        ScoringEngineGlobal.DecoderManager.DecoderTypeChanged += DecoderManager_DecoderTypeChanged;
        ScoringEngineGlobal.DecoderManager.DecoderChanged += DecoderManager_DecoderChanged;
        ScoringEngineGlobal.DecoderManager.DecoderSettingChanged += DecoderManager_DecoderSettingChanged;
        ScoringEngineGlobal.DecoderManager.DecoderIImmersionRCLapRFSettingChanged += DecoderManager_DecoderIImmersionRCLapRFSettingChanged;
        ScoringEngineGlobal.DecoderManager.DecoderSettingsDisplayChanged += DecoderManager_DecoderSettingsDisplayChanged;
        ScoringEngineGlobal.DecoderManager.PassingReceived += DecoderManager_PassingReceived;
        ScoringEngineGlobal.DecoderManager.ResendPassingReceived += DecoderManager_ResendPassingReceived;
        ScoringEngineGlobal.DecoderManager.StatusReceived += DecoderManager_StatusReceived;
        ScoringEngineGlobal.DecoderManager.TimeReceived += DecoderManager_TimeReceived;
        ScoringEngineGlobal.DecoderManager.DecoderError += DecoderManager_DecoderError;

        // Takes the current running state once; the change events only report later transitions.
        IsPracticeOrRaceRunning = ScoringEngineGlobal.IsRaceRunning || ScoringEngineGlobal.IsPracticeRunning;
    }

    /// <summary>
    /// Deactivates the screen in a fixed order: leave tab 2 first, then drop the selection while
    /// the typed fields still point at the outgoing decoder, and finally detach every handler that
    /// Load attached.
    /// </summary>
    public void Unload()
    {
        // Going through the setter lets LoadDecoderTab see the move to tab 0; coming from tab 2
        // this returns the selected device to its idle rates. If the index is already 0 the setter
        // does nothing.
        DecoderSelectedIndex = 0;

        // The setter sends the idle stream settings to the outgoing decoder once more and clears
        // every IsSelected flag in the list.
        SelectedDecoder = null;
        UnSelectAll();

        // Each -= pairs with a += in Load; a handler left attached would keep calling into this
        // view model after the screen is closed.
        ScoringEngineGlobal.PracticeRunningChange -= TorteRexGlobal_PracticeRunningChange;
        ScoringEngineGlobal.RaceRunningChange -= TorteRexGlobal_RaceRunningChange;

        ScoringEngineGlobal.DecoderManager.StatusChanged -= DecoderManager_StatusChanged;
        ScoringEngineGlobal.DecoderManager.DecoderTypeChanged -= DecoderManager_DecoderTypeChanged;
        ScoringEngineGlobal.DecoderManager.DecoderChanged -= DecoderManager_DecoderChanged;
        ScoringEngineGlobal.DecoderManager.DecoderSettingChanged -= DecoderManager_DecoderSettingChanged;
        ScoringEngineGlobal.DecoderManager.DecoderIImmersionRCLapRFSettingChanged -= DecoderManager_DecoderIImmersionRCLapRFSettingChanged;
        ScoringEngineGlobal.DecoderManager.DecoderSettingsDisplayChanged -= DecoderManager_DecoderSettingsDisplayChanged;
        ScoringEngineGlobal.DecoderManager.PassingReceived -= DecoderManager_PassingReceived;
        ScoringEngineGlobal.DecoderManager.ResendPassingReceived -= DecoderManager_ResendPassingReceived;
        ScoringEngineGlobal.DecoderManager.StatusReceived -= DecoderManager_StatusReceived;
        ScoringEngineGlobal.DecoderManager.TimeReceived -= DecoderManager_TimeReceived;
        ScoringEngineGlobal.DecoderManager.DecoderError -= DecoderManager_DecoderError;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Uses the null-conditional count, so with no list the comparison is false. Two decoders give
    /// true, one gives false. Only the Decoders setter re-announces it.
    /// </summary>
    public bool IsTimeSyncOptionsVisible => _decoders?.Count > 1;

    /// <summary>
    /// Tab index; a change hands both the old and new index to LoadDecoderTab, which adjusts
    /// streaming around tab 2 and refreshes every bound property.
    /// </summary>
    public long DecoderSelectedIndex
    {
        get => _decoderSelectedIndex;
        set
        {
            if (_decoderSelectedIndex != value)
            {
                // The previous index is captured before the field is overwritten because
                // LoadDecoderTab reacts to the transition, not to the new value alone.
                var oldDecoderSelectedIndex = _decoderSelectedIndex;

                _decoderSelectedIndex = value;
                NotifyPropertyChanged("DecoderSelectedIndex");

                LoadDecoderTab(oldDecoderSelectedIndex, _decoderSelectedIndex);
            }
        }
    }

    public bool IsPracticeOrRaceRunning
    {
        get => _isPracticeOrRaceRunning;
        set
        {
            if (_isPracticeOrRaceRunning != value)
            {
                _isPracticeOrRaceRunning = value;
                NotifyPropertyChanged("IsPracticeOrRaceRunning");
            }
        }
    }

    #region Connection Details

    #region Connection status

    /// <summary>
    /// Always replaced with a whole new collection. IsTimeSyncOptionsVisible depends on its count,
    /// so it is announced here too; IsPrimaryEnabled is announced separately by AddDecoder and
    /// RemoveDecoder.
    /// </summary>
    public ObservableCollection<IDecoder> Decoders
    {
        get => _decoders;
        set
        {
            if (_decoders != value)
            {
                _decoders = value;
                NotifyPropertyChanged("Decoders");
                NotifyPropertyChanged("IsTimeSyncOptionsVisible");
            }
        }
    }

    /// <summary>
    /// Switching the selection is the central state change of this class: it winds down the old
    /// device's streams, resets the Bluetooth cache, moves the IsSelected highlight, recasts the
    /// typed fields, reloads TBS and GPS state, and finally reruns the tab logic, which ends in
    /// NotifyAll.
    /// </summary>
    public IDecoder SelectedDecoder
    {
        get => _selectedDecoder;
        set
        {
            if (_selectedDecoder != value)
            {
                // Runs before the typed fields are reassigned, so they still refer to the outgoing
                // decoder: its RSSI monitoring interval is set to 0 and its status update period
                // to 2000, the same values LoadDecoderTab sends when leaving tab 2.
                if (_selectedDecoder != null)
                {
                    if (_selectedChorusRFLaptimerDecoder != null)
                    {
                        _selectedChorusRFLaptimerDecoder.ChangeRSSIMonitoringInterval(0);
                    }
                    if (_selectedImmersionRCLapRFDecoder != null)
                    {
                        _selectedImmersionRCLapRFDecoder.SendImmersionRCLapRFSettingsStatusUpdatePeriodMSCommand(2000);
                    }
                }

                _selectedDecoder = value;
                // Cleared without notification; the next read of SelectedBluetoothSmartDevice
                // builds an entry from the new decoder's stored Bluetooth name and address.
                _selectedBluetoothSmartDevice = null;
                // Clears the highlight on every decoder in _decoders, which therefore must already
                // be assigned; the new decoder is marked just below.
                UnSelectAll();
                if (_selectedDecoder != null)
                {
                    _selectedDecoder.IsSelected = true;

                    // Each as cast yields the same object or null, so a decoder that implements
                    // several interfaces fills several typed fields at once.
                    _selectedChorusRFLaptimerDecoder = _selectedDecoder as IChorusRFLaptimerDecoder;
                    _selectedDelta5Decoder = _selectedDecoder as IDelta5Decoder;
                    
                    _selectedImmersionRCLapRFDecoder = _selectedDecoder as IImmersionRCLapRFDecoder;

                    _selectedCalraTia = _selectedDecoder as ICalraTia;
                    
                    _selectedTestDecoder = _selectedDecoder as ITestDecoder;

                    _selectedTBSEventTrackerDecoder = _selectedDecoder as ITBSEventTrackerDecoder;

                    _selectedMYLAPSX2Decoder = _selectedDecoder as IMYLAPSX2Decoder;

                    _selectedGPSDecoder = _selectedDecoder as IGPSDecoder;

                    // A TBS decoder needs its RSSI selection read into the three radio flags; that
                    // refresh also raises NotifyAll.
                    if (_selectedTBSEventTrackerDecoder != null)
                    {
                        RefreshTrackerDecoderSettings();
                    }
                }

                // Finds the timeline whose LID equals the decoder's stored GPSTimelineLID, or null
                // when none matches. The field is written directly, so the GPSTimelineLID setter
                // and its map uploads do not run during a plain selection change.
                if (_selectedGPSDecoder != null)
                {
                    _selectedTrackGPSTimeline = _trackGPSTimelines.Where(x => x.LID == _selectedGPSDecoder.GPSTimelineLID).FirstOrDefault();
                }
                // Passing -1 as the old index never counts as leaving tab 2, so when tab 2 is open
                // the new decoder is switched to the fast rate of 250, and NotifyAll then
                // refreshes the bindings for it.
                LoadDecoderTab(-1, DecoderSelectedIndex);
            }
        }
    }

    /// <summary>
    /// Reads and writes the selected decoder's name, or returns an empty string when nothing is
    /// selected; Decoders is re-announced so list entries that show the name are redrawn.
    /// </summary>
    public string Name
    {
        get
        {
            return _selectedDecoder != null ? _selectedDecoder.Name : string.Empty;
        }
        set
        {
            if (value != _selectedDecoder.Name)
            {
                _selectedDecoder.Name = value;
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Decoders");
            }
        }
    }

    /// <summary>
    /// Works like Name, but a short-name change is also reported through
    /// ScoringEngineGlobal.OnDecoderConfigurationChange so other parts of the program learn of it.
    /// </summary>
    public string ShortName
    {
        get
        {
            return _selectedDecoder != null ? _selectedDecoder.ShortName : string.Empty;
        }
        set
        {
            if (value != _selectedDecoder.ShortName)
            {
                _selectedDecoder.ShortName = value;
                NotifyPropertyChanged("ShortName");
                NotifyPropertyChanged("Decoders");

                ScoringEngineGlobal.OnDecoderConfigurationChange();
            }
        }
    }

    /// <summary>
    /// Any decoder's reader type is shown, with IGRP when nothing is selected, but only a test
    /// decoder accepts a change; for other types the setter returns without doing anything.
    /// </summary>
    public DecoderReaderType ReaderType
    {
        get => _selectedDecoder == null ? DecoderReaderType.IGRP : _selectedDecoder.ReaderType;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.ReaderType != value)
            {
                _selectedTestDecoder.ReaderType = value;
                NotifyPropertyChanged("ReaderType");
            }
        }
    }

    /// <summary>
    /// The decoder with OrderNumber 1 cannot change its type. AddDecoder gives that number to the
    /// first decoder created on an empty track, the one named Start/Finish Line.
    /// </summary>
    public bool IsTypeEnabled => _selectedDecoder == null ? false : _selectedDecoder.OrderNumber != 1;

    /// <summary>
    /// Primary selection is offered only with at least two decoders: a count of 2 gives true, a
    /// count of 1 gives false.
    /// </summary>
    public bool IsPrimaryEnabled => (_decoders.Count > 1 ? true : false);
    /// <summary>
    /// Writes the flag to the decoder, then registers or unregisters it as primary with the manager
    /// so the manager's own record follows the checkbox.
    /// </summary>
    public bool IsPrimary
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsPrimary;
        set
        {
            if (_selectedDecoder.IsPrimary != value)
            {
                _selectedDecoder.IsPrimary = value;                

                NotifyPropertyChanged("IsPrimary");

                if (_selectedDecoder.IsPrimary)
                {
                    ScoringEngineGlobal.DecoderManager.SetPrimaryDecoder(_selectedDecoder);
                }
                else
                {
                    ScoringEngineGlobal.DecoderManager.RemovePrimaryDecoder(_selectedDecoder);
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as IsPrimary, for the secondary role.
    /// </summary>
    public bool IsSecondary
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsSecondary;
        set
        {
            if (_selectedDecoder.IsSecondary != value)
            {
                _selectedDecoder.IsSecondary = value;
                
                NotifyPropertyChanged("IsSecondary");

                if (_selectedDecoder.IsSecondary)
                {
                    ScoringEngineGlobal.DecoderManager.SetSecondaryDecoder(_selectedDecoder);
                }
                else
                {
                    ScoringEngineGlobal.DecoderManager.RemoveSecondaryDecoder(_selectedDecoder);
                }
            }
        }
    }

    /// <summary>
    /// False when no decoder is selected; otherwise the decoder's own flag.
    /// </summary>
    public bool IsUTCAdjustmentCompleted => _selectedDecoder != null && _selectedDecoder.IsUTCAdjustmentCompleted;

    /// <summary>
    /// Falls back to 0 through ?? when no decoder is selected.
    /// </summary>
    public long DecoderMicrosecondsUTCAdjustment => _selectedDecoder?.DecoderMicrosecondsUTCAdjustment ?? 0;

    public bool IsTimelineNumberingConfigurable
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsTimelineNumberingConfigurable;
    }
    /// <summary>
    /// Each availability flag below asks PlanTypeHelper and does not depend on the decoder; the
    /// paired role flag reads the decoder, false when none is selected, and writes straight to it.
    /// These setters announce only their own name, so the availability flags are re-read on
    /// NotifyAll.
    /// </summary>
    public bool IsCheckInAvailable => PlanTypeHelper.IsCheckInAvailable();
    public bool IsCheckIn
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsCheckIn;
        set
        {
            if (_selectedDecoder.IsCheckIn != value)
            {
                _selectedDecoder.IsCheckIn = value;
                NotifyPropertyChanged("IsCheckIn");
            }
        }
    }
    public bool IsStagingLineAvailable=> PlanTypeHelper.IsStagingLineAvailable();
    public bool IsStagingLine
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsStagingLine;
        set
        {
            if (_selectedDecoder.IsStagingLine != value)
            {
                _selectedDecoder.IsStagingLine = value;
                NotifyPropertyChanged("IsStagingLine");
            }
        }
    }
    public bool IsStartTriggerAvailable => PlanTypeHelper.IsStartTriggerAvailable();
    public bool IsStartTrigger
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsStartTrigger;
        set
        {
            if (_selectedDecoder.IsStartTrigger != value)
            {
                _selectedDecoder.IsStartTrigger = value;
                NotifyPropertyChanged("IsStartTrigger");
            }
        }
    }
    public bool IsSixtyFootLineAvailable => PlanTypeHelper.IsSixtyFootLineAvailable();
    public bool IsSixtyFootLine
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsSixtyFootLine;
        set
        {
            if (_selectedDecoder.IsSixtyFootLine != value)
            {
                _selectedDecoder.IsSixtyFootLine = value;
                NotifyPropertyChanged("IsSixtyFootLine");
            }
        }
    }
    public bool IsMidLineAvailable => PlanTypeHelper.IsMidLineAvailable();
    public bool IsMidLine
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsMidLine;
        set
        {
            if (_selectedDecoder.IsMidLine != value)
            {
                _selectedDecoder.IsMidLine = value;
                NotifyPropertyChanged("IsMidLine");
            }
        }
    }
    public bool IsHoleShotAvailable => PlanTypeHelper.IsHoleShotAvailable();
    public bool IsHoleShot
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsHoleShot;
        set
        {
            if (_selectedDecoder.IsHoleShot != value)
            {
                _selectedDecoder.IsHoleShot = value;
                NotifyPropertyChanged("IsHoleShot");
            }
        }
    }
    public bool IsLapCounterAvailable => PlanTypeHelper.IsLapCounterAvailable();
    public bool IsLapCounter
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsLapCounter;
        set
        {
            if (_selectedDecoder.IsLapCounter != value)
            {
                _selectedDecoder.IsLapCounter = value;
                NotifyPropertyChanged("IsLapCounter");
            }
        }
    }
    public bool IsFinishLineAvailable => PlanTypeHelper.IsFinishLineAvailable();
    public bool IsFinishLine
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsFinishLine;
        set
        {
            if (_selectedDecoder.IsFinishLine != value)
            {
                _selectedDecoder.IsFinishLine = value;
                NotifyPropertyChanged("IsFinishLine");
            }
        }
    }

    public bool IsTimelineNumberingAvailable => PlanTypeHelper.IsTimelineNumberingAvailable();
    /// <summary>
    /// Order-number pairs before and after this decoder for sectors and splits. With no selection
    /// each reads as 1; a change is written to the decoder and announced under its own name only.
    /// </summary>
    public long SectorOrderNumberBefore
    {
        get => _selectedDecoder == null ? 1 : _selectedDecoder.SectorOrderNumberBefore;
        set
        {
            if (_selectedDecoder.SectorOrderNumberBefore != value)
            {
                _selectedDecoder.SectorOrderNumberBefore = value;
                NotifyPropertyChanged("SectorOrderNumberBefore");
            }
        }
    }
    public long SectorOrderNumberAfter
    {
        get => _selectedDecoder == null ? 1: _selectedDecoder.SectorOrderNumberAfter;
        set
        {
            if (_selectedDecoder.SectorOrderNumberAfter != value)
            {
                _selectedDecoder.SectorOrderNumberAfter = value;
                NotifyPropertyChanged("SectorOrderNumberAfter");
            }
        }
    }
    public long SplitOrderNumberBefore
    {
        get => _selectedDecoder == null ? 1 : _selectedDecoder.SplitOrderNumberBefore;
        set
        {
            if (_selectedDecoder.SplitOrderNumberBefore != value)
            {
                _selectedDecoder.SplitOrderNumberBefore = value;
                NotifyPropertyChanged("SplitOrderNumberBefore");
            }
        }
    }
    public long SplitOrderNumberAfter
    {
        get => _selectedDecoder == null ? 1 : _selectedDecoder.SplitOrderNumberAfter;
        set
        {
            if (_selectedDecoder.SplitOrderNumberAfter != value)
            {
                _selectedDecoder.SplitOrderNumberAfter = value;
                NotifyPropertyChanged("SplitOrderNumberAfter");
            }
        }
    }
    /// <summary>
    /// Nullable segment variants: the fallback with no selection is still 1, and null can be
    /// written through to the decoder.
    /// </summary>
    public long? SegmentOrderNumberBefore
    {
        get => _selectedDecoder == null ? 1 : _selectedDecoder.SegmentOrderNumberBefore;
        set
        {
            if (_selectedDecoder.SegmentOrderNumberBefore != value)
            {
                _selectedDecoder.SegmentOrderNumberBefore = value;
                NotifyPropertyChanged("SegmentOrderNumberBefore");
            }
        }
    }
    public long? SegmentOrderNumberAfter
    {
        get => _selectedDecoder == null ? 1 : _selectedDecoder.SegmentOrderNumberAfter;
        set
        {
            if (_selectedDecoder.SegmentOrderNumberAfter != value)
            {
                _selectedDecoder.SegmentOrderNumberAfter = value;
                NotifyPropertyChanged("SegmentOrderNumberAfter");
            }
        }
    }

    public bool IsPitLaneAvailable => PlanTypeHelper.IsPitLaneAvailable();

    public bool IsJokerLaneAvailable => PlanTypeHelper.IsJokerLaneAvailable();

    /// <summary>
    /// Joker lane trigger flag and order number; the number reads as null when nothing is selected.
    /// </summary>
    public bool IsJokerLaneTrigger
    {
        get => _selectedDecoder == null ? false : _selectedDecoder.IsJokerLaneTrigger;
        set
        {
            if (_selectedDecoder.IsJokerLaneTrigger != value)
            {
                _selectedDecoder.IsJokerLaneTrigger = value;
                NotifyPropertyChanged("IsJokerLaneTrigger");
            }
        }
    }
    public long? JokerLaneOrderNumber
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.JokerLaneOrderNumber;
        set
        {
            if (_selectedDecoder.JokerLaneOrderNumber != value)
            {
                _selectedDecoder.JokerLaneOrderNumber = value;
                NotifyPropertyChanged("JokerLaneOrderNumber");
            }
        }
    }
    /// <summary>
    /// Pit lane and speed trap order numbers pass through unchanged and read as null when nothing
    /// is selected.
    /// </summary>
    public long? PitLaneOrderNumberBefore
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.PitLaneOrderNumberBefore;
        set
        {
            if (_selectedDecoder.PitLaneOrderNumberBefore != value)
            {
                _selectedDecoder.PitLaneOrderNumberBefore = value;
                NotifyPropertyChanged("PitLaneOrderNumberBefore");
            }
        }
    }
    public long? PitLaneOrderNumberAfter
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.PitLaneOrderNumberAfter;
        set
        {
            if (_selectedDecoder.PitLaneOrderNumberAfter != value)
            {
                _selectedDecoder.PitLaneOrderNumberAfter = value;
                NotifyPropertyChanged("PitLaneOrderNumberAfter");
            }
        }
    }
    public long? SpeedTrapOrderNumberBefore
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.SpeedTrapOrderNumberBefore;
        set
        {
            if (_selectedDecoder.SpeedTrapOrderNumberBefore != value)
            {
                _selectedDecoder.SpeedTrapOrderNumberBefore = value;
                NotifyPropertyChanged("SpeedTrapOrderNumberBefore");
            }
        }
    }
    public long? SpeedTrapOrderNumberAfter
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.SpeedTrapOrderNumberAfter;
        set
        {
            if (_selectedDecoder.SpeedTrapOrderNumberAfter != value)
            {
                _selectedDecoder.SpeedTrapOrderNumberAfter = value;
                NotifyPropertyChanged("SpeedTrapOrderNumberAfter");
            }
        }
    }
    /// <summary>
    /// Distance in metres, nullable. ValidateProperty accepts null or a value from 0 up to
    /// 99999.999; for example 120.5 passes while -1 and 100000 are flagged.
    /// </summary>
    public decimal? SpeedTrapBeforeLengthMeters
    {
        get => _selectedDecoder == null ? null : _selectedDecoder.SpeedTrapBeforeLengthMeters;
        set
        {
            if (_selectedDecoder.SpeedTrapBeforeLengthMeters != value)
            {
                _selectedDecoder.SpeedTrapBeforeLengthMeters = value;
                NotifyPropertyChanged("SpeedTrapBeforeLengthMeters");
            }
        }
    }

    #endregion

    #region Type Specific

    /// <summary>
    /// Connection options the selected decoder supports, each false with no selection; NotifyAll
    /// re-announces them on every selection change.
    /// </summary>
    public bool IsConnectionSettingsAvailable => _selectedDecoder == null ? false : _selectedDecoder.IsConnectionSettingsAvailable;
    public bool IsUSBSerialAvailable => _selectedDecoder == null ? false : _selectedDecoder.IsUSBSerialAvailable;
    public bool IsUSBSerialAdvancedOptionsAvailable => _selectedDecoder == null ? false : _selectedDecoder.IsUSBSerialAdvancedOptionsAvailable;
    public bool IsEthernetAvailable => _selectedDecoder == null ? false : _selectedDecoder.IsEthernetAvailable;
    /// <summary>
    /// Bluetooth Smart additionally needs Windows 10 build 10240 or later, the same check that
    /// guards the scan command, because the scan relies on the Windows Bluetooth LE advertisement
    /// watcher.
    /// </summary>
    public bool IsBluetoothSmartAvailable => _selectedDecoder == null ? false : OperatingSystem.IsWindowsVersionAtLeast(10, 0, 10240) && _selectedDecoder.IsBluetoothSmartAvailable;
    public bool IsUSBDirectAvailable => _selectedDecoder == null ? false : _selectedDecoder.IsUSBDirectAvailable;

    /// <summary>
    /// Credentials are shown only when the selected decoder implements IMYLAPSX2Decoder.
    /// </summary>
    public bool IsCredentialsVisible => _selectedMYLAPSX2Decoder != null;

    /// <summary>
    /// MAC address of an IMYLAPSX2Decoder; any other type reads an empty string, and writes are
    /// ignored unless both the selection and that typed view exist.
    /// </summary>
    public string MACAddress
    {
        get
        {
            if (_selectedDecoder == null)
                return string.Empty;
            
            if (_selectedMYLAPSX2Decoder == null)
                return string.Empty;

            return _selectedMYLAPSX2Decoder.MACAddress;
        }
        set
        {
            if (_selectedDecoder == null)
                return;

            if (_selectedMYLAPSX2Decoder == null)
                return;

            if (_selectedMYLAPSX2Decoder.MACAddress != value)
            {
                _selectedMYLAPSX2Decoder.MACAddress = value;
                NotifyPropertyChanged("MACAddress");
            }
        }
    }

    /// <summary>
    /// GPS timeline options are shown only for decoders that implement IGPSDecoder.
    /// </summary>
    public bool IsGPSSettingsVisible => _selectedGPSDecoder != null;

    /// <summary>
    /// Exposes the collection built in Initialize; it is not reloaded when the selection changes.
    /// </summary>
    public ObservableCollection<TrackGPSObject> TrackGPSTimelines => _trackGPSTimelines;

    /// <summary>
    /// Picking a timeline stores its LID on the decoder through GPSTimelineLID, which also triggers
    /// the map pushes; choosing null stores a null LID.
    /// </summary>
    public TrackGPSObject SelectedTrackGPSTimeline
    {
        get => _selectedTrackGPSTimeline;
        set
        {
            if (_selectedTrackGPSTimeline != value)
            {
                _selectedTrackGPSTimeline = value;
                NotifyPropertyChanged("SelectedTrackGPSTimeline");

                GPSTimelineLID = _selectedTrackGPSTimeline?.LID;
            }
        }
    }
    /// <summary>
    /// Changing the GPS timeline also pushes the map out: to the X2Link server only when automatic
    /// sync is on, and always to fenteto and the device center.
    /// </summary>
    public long? GPSTimelineLID
    {
        // Null when nothing is selected or the decoder is not an IGPSDecoder; writes are ignored
        // in the same two cases.
        get => _selectedDecoder == null ? null : _selectedGPSDecoder?.GPSTimelineLID;
        set
        {
            if (_selectedDecoder == null)
                return;

            if (_selectedGPSDecoder == null)
                return;

            if (_selectedGPSDecoder.GPSTimelineLID != value)
            {
                _selectedGPSDecoder.GPSTimelineLID = value;
                NotifyPropertyChanged("GPSTimelineLID");

                // Compared with == true so that a missing GPSViewModel and a false flag both skip
                // the upload.
                if (ScoringEngineGlobal.GPSViewModel?.IsAutomaticX2LinkMapSync == true)
                {
                    ScoringEngineGlobal.GPSViewModel?.UploadToX2LinkServer();
                }

                // These two calls run on every LID change whatever the automatic-sync flag says;
                // the null-conditional calls do nothing when GPSViewModel is absent.
                ScoringEngineGlobal.GPSViewModel?.PushGPSMapToFenteTo();
                ScoringEngineGlobal.GPSViewModel?.DeviceCenterBroadcastLiveGPSMap();
            }
        }
    }

    /// <summary>
    /// With no selection the getter reports USBSerial. A change is written to the decoder, and
    /// ChangeConnectionType then switches the visible panel and, for USBSerial, rescans the ports.
    /// </summary>
    public DecoderConnectionType ConnectionType
    {
        get
        {
            return _selectedDecoder != null ? _selectedDecoder.ConnectionType : DecoderConnectionType.USBSerial;
        }
        set
        {
            if (_selectedDecoder.ConnectionType != value)
            {
                _selectedDecoder.ConnectionType = value;
                NotifyPropertyChanged("ConnectionType");
                ChangeConnectionType();
            }
        }
    }

    /// <summary>
    /// Panel visibility flags, written only by ChangeConnectionType.
    /// </summary>
    public bool COMUSBVisible
    {
        get => _COMUSBVisible;

        set
        {
            if (value != _COMUSBVisible)
            {
                _COMUSBVisible = value;
                NotifyPropertyChanged("COMUSBVisible");
            }
        }
    }

    public bool EthernetVisible
    {
        get => _ethernetVisible;

        set
        {
            if (value != _ethernetVisible)
            {
                _ethernetVisible = value;
                NotifyPropertyChanged("EthernetVisible");
            }
        }
    }

    public bool BluetoothSmartVisible
    {
        get => _bluetoothSmartVisible;
        set
        {
            if (value != _bluetoothSmartVisible)
            {
                _bluetoothSmartVisible = value;
                NotifyPropertyChanged("BluetoothSmartVisible");
            }
        }
    }

    /// <summary>
    /// Replaced wholesale by PopulatePortList, so bindings receive one change for the whole list.
    /// </summary>
    public ObservableCollection<string> PortNames
    {
        get => _portNames;
        set
        {
            if (value != _portNames)
            {
                _portNames = value;
                NotifyPropertyChanged("PortNames");
            }
        }
    }

    /// <summary>
    /// Port name stored on the selected decoder; it reads as an empty string with no selection, and
    /// writes are ignored then. ValidateProperty requires it to be non-blank and present in
    /// PortNames.
    /// </summary>
    public string PortName
    {
        get => _selectedDecoder != null ? _selectedDecoder.PortName : string.Empty;
        set
        {
            if (_selectedDecoder == null)
                return;

            if (_selectedDecoder.PortName != value)
            {
                _selectedDecoder.PortName = value;
                NotifyPropertyChanged("PortName");
            }
        }
    }

    /// <summary>
    /// Stored on the decoder as text; ValidateProperty checks it with IPAddress.TryParse.
    /// </summary>
    public string IPAddress
    {
        get => _selectedDecoder != null ? _selectedDecoder.IPAddress : string.Empty;
        set
        {
            if (_selectedDecoder == null)
                return;

            if (_selectedDecoder.IPAddress != value)
            {
                _selectedDecoder.IPAddress = value;
                NotifyPropertyChanged("IPAddress");
            }
        }
    }

    public ObservableCollection<BluetoothSmartDevice> BluetoothSmartDevices
    {
        get => _bluetoothSmartDevices;
        set
        {
            if (value != _bluetoothSmartDevices)
            {
                _bluetoothSmartDevices = value;
                NotifyPropertyChanged("BluetoothSmartDevices");
            }
        }
    }

    /// <summary>
    /// Getter with a side effect: when the cache is empty and a decoder is selected, it wraps the
    /// decoder's stored BluetoothName and BluetoothAddress in a new device, appends that to the
    /// device list so the view can show it before any scan, and caches it. It returns null only
    /// when no decoder is selected.
    /// </summary>
    public BluetoothSmartDevice SelectedBluetoothSmartDevice
    {
        get
        {
            if (_selectedBluetoothSmartDevice is null)
            {
                if (_selectedDecoder == null)
                    return null;

                var selectedDevice = new BluetoothSmartDevice(_selectedDecoder.BluetoothName, _selectedDecoder.BluetoothAddress);
                _bluetoothSmartDevices.Add(selectedDevice);
                _selectedBluetoothSmartDevice = selectedDevice;
                return selectedDevice;
            }
            else
            {
                return _selectedBluetoothSmartDevice;
            }
        }
        // Writes the choice back to the decoder: a null choice clears both the stored name and
        // address, and a device's Address is stored through ToString.
        set
        {
            if (_selectedBluetoothSmartDevice != value)
            {
                _selectedBluetoothSmartDevice = value;
                NotifyPropertyChanged("SelectedBluetoothSmartDevice");

                _selectedDecoder.BluetoothName = _selectedBluetoothSmartDevice?.Name;
                _selectedDecoder.BluetoothAddress = _selectedBluetoothSmartDevice?.Address == null ? null : _selectedBluetoothSmartDevice?.Address.ToString();
            }
        }
    }

    #endregion

    #region Synchronization

    /// <summary>
    /// Plain flag set during construction and re-announced by NotifyAll.
    /// </summary>
    public bool IsSyncEventVideoFrequenciesEnabled
    {
        get => _isSyncEventVideoFrequenciesEnabled;
        set
        {
            if (_isSyncEventVideoFrequenciesEnabled != value)
            {
                _isSyncEventVideoFrequenciesEnabled = value;
                NotifyPropertyChanged("IsSyncEventVideoFrequenciesEnabled");
            }
        }
    }

    #endregion

    /// <summary>
    /// Every read builds a fresh collection from a ToArray snapshot of the decoder's records, so
    /// the view never binds to the decoder's own list; the passing, status, time and error handlers
    /// just re-announce this name to make the view take a new snapshot.
    /// </summary>
    public ObservableCollection<PassingRecordViewModel> PassingRecordViewModels => _selectedDecoder == null ? new ObservableCollection<PassingRecordViewModel>() : new ObservableCollection<PassingRecordViewModel>(_selectedDecoder.PassingRecordViewModels.ToArray());
    #endregion

    #region Type Specific

    #region ChorusRFLaptimerDecoder

    /// <summary>
    /// Reads 0 for any decoder that is not an IChorusRFLaptimerDecoder; re-announced whenever the
    /// manager reports a settings display change.
    /// </summary>
    public float IChorusRFLaptimerDecoderLiPoVoltage => _selectedChorusRFLaptimerDecoder == null ? 0 : _selectedChorusRFLaptimerDecoder.LiPoVoltage;

    /// <summary>
    /// Sounds setting written straight to the IChorusRFLaptimerDecoder; ignored when another type
    /// is selected.
    /// </summary>
    public bool IChorusRFLaptimerDecoderIsSoundsEnabled
    {
        get => _selectedChorusRFLaptimerDecoder == null ? false : _selectedChorusRFLaptimerDecoder.IsSoundsEnabled;
        set
        {
            if (_selectedChorusRFLaptimerDecoder == null)
                return;

            if (_selectedChorusRFLaptimerDecoder.IsSoundsEnabled != value)
            {
                _selectedChorusRFLaptimerDecoder.IsSoundsEnabled = value;
                NotifyPropertyChanged("IChorusRFLaptimerDecoderIsSoundsEnabled");
            }
        }
    }

    /// <summary>
    /// Returns the decoder's own Nodes collection, so node edits in the view go directly to the
    /// decoder; other types get a new empty collection.
    /// </summary>
    public ObservableCollection<IChorusRFLaptimerNode> IChorusRFLaptimerNodes => _selectedChorusRFLaptimerDecoder == null ? new ObservableCollection<IChorusRFLaptimerNode>() : _selectedChorusRFLaptimerDecoder.Nodes;

    #endregion

    #region Delta5Decoder

    /// <summary>
    /// Delta5 values edited here only change the decoder object; the matching Set command is what
    /// sends the stored value to the device.
    /// </summary>
    public long IDelta5CalibrationThreshold
    {
        get => _selectedDelta5Decoder == null ? 0 : _selectedDelta5Decoder.CalibrationThreshold;
        set
        {
            if (_selectedDelta5Decoder == null)
                return;

            if (_selectedDelta5Decoder.CalibrationThreshold != value)
            {
                _selectedDelta5Decoder.CalibrationThreshold = value;
                NotifyPropertyChanged("IDelta5CalibrationThreshold");
            }
        }
    }

    public long IDelta5CalibrationOffset
    {
        get => _selectedDelta5Decoder == null ? 0 : _selectedDelta5Decoder.CalibrationOffset;
        set
        {
            if (_selectedDelta5Decoder == null)
                return;

            if (_selectedDelta5Decoder.CalibrationOffset != value)
            {
                _selectedDelta5Decoder.CalibrationOffset = value;
                NotifyPropertyChanged("IDelta5CalibrationOffset");
            }
        }
    }

    public long IDelta5TriggerThreshold
    {
        get => _selectedDelta5Decoder == null ? 0 : _selectedDelta5Decoder.TriggerThreshold;
        set
        {
            if (_selectedDelta5Decoder == null)
                return;

            if (_selectedDelta5Decoder.TriggerThreshold != value)
            {
                _selectedDelta5Decoder.TriggerThreshold = value;
                NotifyPropertyChanged("IDelta5TriggerThreshold");
            }
        }
    }

    /// <summary>
    /// Unlike the Chorus nodes, this wraps the Delta5 node list in a new collection on every read,
    /// so later additions or removals appear only after the name is re-announced.
    /// </summary>
    public ObservableCollection<IDelta5Node> IDelta5Nodes => _selectedDelta5Decoder == null ? new ObservableCollection<IDelta5Node>() : new ObservableCollection<IDelta5Node>(_selectedDelta5Decoder.Nodes);
    #endregion

    #region ImmersionRCLapRFDecoder
    public bool IImmersionRCLapRFIsGPSAvailable => _selectedImmersionRCLapRFDecoder == null ? false : _selectedImmersionRCLapRFDecoder.IsGPSAvailable;
    /// <summary>
    /// Goes through SetIsGPSTimeSyncEnabled instead of assigning the property and raises no
    /// notification itself; the view is refreshed when the manager raises
    /// DecoderIImmersionRCLapRFSettingChanged, whose handler re-announces this name.
    /// </summary>
    public bool IImmersionRCLapRFIsGPSTimeSyncEnabled
    {
        get => _selectedImmersionRCLapRFDecoder == null ? false : _selectedImmersionRCLapRFDecoder.IsGPSTimeSyncEnabled;
        set
        {
            if (_selectedImmersionRCLapRFDecoder.IsGPSTimeSyncEnabled != value)
            {
                _selectedImmersionRCLapRFDecoder.SetIsGPSTimeSyncEnabled(value);
            }
        }
    }

    /// <summary>
    /// The satellite count is read through the IDecoder interface of the same object; other types
    /// read 0.
    /// </summary>
    public int IImmersionRCLapRFGPSSatelliteCount => _selectedImmersionRCLapRFDecoder == null ? 0 : ((IDecoder)_selectedImmersionRCLapRFDecoder).GPSSatelliteCount;

    /// <summary>
    /// Power level and sensitivity belong to no decoder; they feed only the adjust-gain command.
    /// </summary>
    public int IImmersionRCLapRFRacePowerLevel
    {
        get => _iImmersionRCLapRFRacePowerLevel;
        set
        {
            if (_iImmersionRCLapRFRacePowerLevel != value)
            {
                _iImmersionRCLapRFRacePowerLevel = value;
                NotifyPropertyChanged("IImmersionRCLapRFRacePowerLevel");
            }
        }
    }

    public int IImmersionRCLapRFSensitivity
    {
        get => _iImmersionRCLapRFSensitivity;
        set
        {
            if (_iImmersionRCLapRFSensitivity != value)
            {
                _iImmersionRCLapRFSensitivity = value;
                NotifyPropertyChanged("IImmersionRCLapRFSensitivity");
            }
        }
    }

    /// <summary>
    /// Text taken as-is from the decoder, or "0.00" when the selection is not a LapRF decoder.
    /// </summary>
    public string IImmersionRCLapRFBatteryVoltageDisplay => _selectedImmersionRCLapRFDecoder == null ? "0.00" : _selectedImmersionRCLapRFDecoder.BatteryVoltageDisplay;

    /// <summary>
    /// Returns the decoder's own pilot collection; the sync command edits these pilot objects in
    /// place.
    /// </summary>
    public ObservableCollection<IImmersionRCLapRFPilot> IImmersionRCLapRFPilots => _selectedImmersionRCLapRFDecoder == null ? new ObservableCollection<IImmersionRCLapRFPilot>() : _selectedImmersionRCLapRFDecoder.Pilots;

    #endregion

    #region CalraTia

    #region Get Outgoing Values
    /// <summary>
    /// Reported CalraTia state. With no CalraTia selected these read 0 rather than null, so null
    /// appears only when the decoder's own value is null.
    /// </summary>
    public int? Mode => _selectedCalraTia == null ? 0 : _selectedCalraTia.Mode;

    /// <summary>
    /// Staged value sent by SetModeCommand; each following Set property pairs with its command in
    /// the same way.
    /// </summary>
    public int SetMode
    {
        get => _setMode;
        set
        {
            if (_setMode != value)
            {
                _setMode = value;
                NotifyPropertyChanged("SetMode");
            }
        }
    }

    public int? ControlMode => _selectedCalraTia == null ? 0 : _selectedCalraTia.ControlMode;

    public int SetControlMode
    {
        get => _setControlMode;
        set
        {
            if (_setControlMode != value)
            {
                _setControlMode = value;
                NotifyPropertyChanged("SetControlMode");
            }
        }
    }

    public int? DebugMode => _selectedCalraTia == null ? 0 : _selectedCalraTia.DebugMode;

    public int SetDebugMode
    {
        get => _setDebugMode;
        set
        {
            if (_setDebugMode != value)
            {
                _setDebugMode = value;
                NotifyPropertyChanged("SetDebugMode");
            }
        }
    }

    public int? BoardOnlyMode => _selectedCalraTia == null ? 0 : _selectedCalraTia.BoardOnlyMode;

    public int SetBoardOnlyMode
    {
        get => _setBoardOnlyMode;
        set
        {
            if (_setBoardOnlyMode != value)
            {
                _setBoardOnlyMode = value;
                NotifyPropertyChanged("SetBoardOnlyMode");
            }
        }
    }

    public int? StartMode => _selectedCalraTia == null ? 0 : _selectedCalraTia.StartMode;

    public int SetStartMode
    {
        get => _setStartMode;
        set
        {
            if (_setStartMode != value)
            {
                _setStartMode = value;
                NotifyPropertyChanged("SetStartMode");
            }
        }
    }

    /// <summary>
    /// Start delay is text both as read and as staged, and goes to SetStartDelay unchanged.
    /// </summary>
    public string StartDelay => _selectedCalraTia == null ? string.Empty : _selectedCalraTia.StartDelay;

    public string SetStartDelay
    {
        get => _setStartDelay;
        set
        {
            if (_setStartDelay != value)
            {
                _setStartDelay = value;
                NotifyPropertyChanged("SetStartDelay");
            }
        }
    }

    public int? RaceTimeout => _selectedCalraTia == null ? 0 : _selectedCalraTia.RaceTimeout;

    public int SetRaceTimeout
    {
        get => _setRaceTimeout;
        set
        {
            if (_setRaceTimeout != value)
            {
                _setRaceTimeout = value;
                NotifyPropertyChanged("SetRaceTimeout");
            }
        }
    }

    /// <summary>
    /// Lane names have no read-back property here; they are only staged for SetLeftNameCommand and
    /// SetRightNameCommand.
    /// </summary>
    public string SetLeftName
    {
        get => _setLeftName;
        set
        {
            if (_setLeftName != value)
            {
                _setLeftName = value;
                NotifyPropertyChanged("SetLeftName");
            }
        }
    }

    public string SetRightName
    {
        get => _setRightName;
        set
        {
            if (_setRightName != value)
            {
                _setRightName = value;
                NotifyPropertyChanged("SetRightName");
            }
        }
    }

    /// <summary>
    /// Version and uptime values as reported by the CalraTia decoder; empty or 0 when another type
    /// is selected.
    /// </summary>
    public string HardwareVersionNumber => _selectedCalraTia == null ? string.Empty : _selectedCalraTia.HardwareVersionNumber;

    public string CellularModemVersionNumber => _selectedCalraTia == null ? string.Empty : _selectedCalraTia.CellularModemVersionNumber;

    public string MonitorFirmwareVersionNumber => _selectedCalraTia == null ? string.Empty : _selectedCalraTia.MonitorFirmwareVersionNumber;

    public int? Uptime => _selectedCalraTia == null ? 0 : _selectedCalraTia.Uptime;

    /// <summary>
    /// Argument for RunTestCommand, passed to the decoder's Test method.
    /// </summary>
    public int SetTest
    {
        get => _setTest;
        set
        {
            if (_setTest != value)
            {
                _setTest = value;
                NotifyPropertyChanged("SetTest");
            }
        }
    }

    #endregion

    #region Set Has Racer Sensors

    /// <summary>
    /// Each of the eight lane sensor flags is written to the decoder, after which SetSensorsEnabled
    /// sends all eight current values in one call, so toggling a single flag resends the whole set.
    /// </summary>
    public bool IsLeftLaneStagingLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsLeftLaneStagingLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsLeftLaneStagingLineEnabled != value)
            {
                _selectedCalraTia.IsLeftLaneStagingLineEnabled = value;
                NotifyPropertyChanged("IsLeftLaneStagingLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsLeftLaneSixtyFootLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsLeftLaneSixtyFootLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsLeftLaneSixtyFootLineEnabled != value)
            {
                _selectedCalraTia.IsLeftLaneSixtyFootLineEnabled = value;
                NotifyPropertyChanged("IsLeftLaneSixtyFootLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsLeftLaneMidLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsLeftLaneMidLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsLeftLaneMidLineEnabled != value)
            {
                _selectedCalraTia.IsLeftLaneMidLineEnabled = value;
                NotifyPropertyChanged("IsLeftLaneMidLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsLeftLaneSpeedTrapLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsLeftLaneSpeedTrapLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsLeftLaneSpeedTrapLineEnabled != value)
            {
                _selectedCalraTia.IsLeftLaneSpeedTrapLineEnabled = value;
                NotifyPropertyChanged("IsLeftLaneSpeedTrapLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsRightLaneStagingLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsRightLaneStagingLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsRightLaneStagingLineEnabled != value)
            {
                _selectedCalraTia.IsRightLaneStagingLineEnabled = value;
                NotifyPropertyChanged("IsRightLaneStagingLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsRightLaneSixtyFootLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsRightLaneSixtyFootLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsRightLaneSixtyFootLineEnabled != value)
            {
                _selectedCalraTia.IsRightLaneSixtyFootLineEnabled = value;
                NotifyPropertyChanged("IsRightLaneSixtyFootLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsRightLaneMidLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsRightLaneMidLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsRightLaneMidLineEnabled != value)
            {
                _selectedCalraTia.IsRightLaneMidLineEnabled = value;
                NotifyPropertyChanged("IsRightLaneMidLineEnabled");

                SetSensorsEnabled();
            }
        }
    }

    public bool IsRightLaneSpeedTrapLineEnabled
    {
        get => _selectedCalraTia == null ? false : _selectedCalraTia.IsRightLaneSpeedTrapLineEnabled;
        set
        {
            if (_selectedCalraTia == null)
                return;

            if (_selectedCalraTia.IsRightLaneSpeedTrapLineEnabled != value)
            {
                _selectedCalraTia.IsRightLaneSpeedTrapLineEnabled = value;
                NotifyPropertyChanged("IsRightLaneSpeedTrapLineEnabled");

                SetSensorsEnabled();
            }
        }
    } 
    #endregion
    #endregion

    #region TestDecoder

    #region TestDecoderSendLightType

    /// <summary>
    /// Light message inputs for the test decoder; ValidateProperty flags a LightLaneNumber below 1.
    /// </summary>
    public LightType LightType
    {
        get => _lightType;
        set
        {
            if (_lightType != value)
            {
                _lightType = value;
                NotifyPropertyChanged("LightType");
            }
        }
    }

    public long LightLaneNumber
    {
        get => _lightLaneNumber;
        set
        {
            if (_lightLaneNumber != value)
            {
                _lightLaneNumber = value;
                NotifyPropertyChanged("LightLaneNumber");
            }
        }
    }

    #endregion

    #region TestDecoderSendTransponderNumber

    /// <summary>
    /// First manual transponder slot; Initialize sets it to MyLaps and 1234567. The send command
    /// stamps the passing with the current UTC time in microseconds.
    /// </summary>
    public TransponderType TransponderType
    {
        get => _transponderType;
        set
        {
            if (_transponderType != value)
            {
                _transponderType = value;
                NotifyPropertyChanged("TransponderType");
            }
        }
    }

    public long TransponderNumber
    {
        get => _transponderNumber;
        set
        {
            if (_transponderNumber != value)
            {
                _transponderNumber = value;
                NotifyPropertyChanged("TransponderNumber");
            }
        }
    }

    public long CarID
    {
        get => _carID;
        set
        {
            if (_carID != value)
            {
                _carID = value;
                NotifyPropertyChanged("CarID");
            }
        }
    }

    /// <summary>
    /// Slots 2 to 4 work like slot 1 through their own commands; Initialize seeds them with
    /// 2345678, 3456789 and 4567890.
    /// </summary>
    public TransponderType TransponderType2
    {
        get => _transponderType2;
        set
        {
            if (_transponderType2 != value)
            {
                _transponderType2 = value;
                NotifyPropertyChanged("TransponderType2");
            }
        }
    }

    public long TransponderNumber2
    {
        get => _transponderNumber2;
        set
        {
            if (_transponderNumber2 != value)
            {
                _transponderNumber2 = value;
                NotifyPropertyChanged("TransponderNumber2");
            }
        }
    }

    public long CarID2
    {
        get => _carID2;
        set
        {
            if (_carID2 != value)
            {
                _carID2 = value;
                NotifyPropertyChanged("CarID2");
            }
        }
    }

    public TransponderType TransponderType3
    {
        get => _transponderType3;
        set
        {
            if (_transponderType3 != value)
            {
                _transponderType3 = value;
                NotifyPropertyChanged("TransponderType3");
            }
        }
    }

    public long TransponderNumber3
    {
        get => _transponderNumber3;
        set
        {
            if (_transponderNumber3 != value)
            {
                _transponderNumber3 = value;
                NotifyPropertyChanged("TransponderNumber3");
            }
        }
    }

    public long CarID3
    {
        get => _carID3;
        set
        {
            if (_carID3 != value)
            {
                _carID3 = value;
                NotifyPropertyChanged("CarID3");
            }
        }
    }

    public TransponderType TransponderType4
    {
        get => _transponderType4;
        set
        {
            if (_transponderType4 != value)
            {
                _transponderType4 = value;
                NotifyPropertyChanged("TransponderType4");
            }
        }
    }

    public long TransponderNumber4
    {
        get => _transponderNumber4;
        set
        {
            if (_transponderNumber4 != value)
            {
                _transponderNumber4 = value;
                NotifyPropertyChanged("TransponderNumber4");
            }
        }
    }

    public long CarID4
    {
        get => _carID4;
        set
        {
            if (_carID4 != value)
            {
                _carID4 = value;
                NotifyPropertyChanged("CarID4");
            }
        }
    }

    #endregion

    #region TestDecoderSendVideoFrequency

    /// <summary>
    /// Full frequency list ordered by frequency, loaded once in Initialize; it backs both the
    /// manual send and the AutomatedVideoFrequency lookups.
    /// </summary>
    public ObservableCollection<FPVFrequency> FPVFrequencies
    {
        get => _fpvFrequencies;
        set
        {
            if (_fpvFrequencies != value)
            {
                _fpvFrequencies = value;
                NotifyPropertyChanged("FPVFrequencies");
            }
        }
    }

    /// <summary>
    /// Frequency for the manual send; Initialize picks the entry whose Frequency is 5658, or null
    /// when the list has none.
    /// </summary>
    public FPVFrequency SelectedFPVFrequency
    {
        get => _selectedFPVFreqeuncy;
        set
        {
            if (_selectedFPVFreqeuncy != value)
            {
                _selectedFPVFreqeuncy = value;
                NotifyPropertyChanged("SelectedFPVFrequency");
            }
        }
    }

    /// <summary>
    /// Lane for the manual send; ValidateProperty flags values below 1.
    /// </summary>
    public long LaneNumber
    {
        get => _laneNumber;
        set
        {
            if (_laneNumber != value)
            {
                _laneNumber = value;
                NotifyPropertyChanged("LaneNumber");
            }
        }
    }

    #endregion

    #region TestDecoderAutomateTimingEngineEvents
    
    /// <summary>
    /// Automation settings live on the test decoder itself. These setters write through without
    /// notifying, so the view shows a changed value only after NotifyAll, for example after
    /// reselecting the decoder or switching tabs.
    /// </summary>
    public bool IsAutomatedTransponderNumber1Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedTransponderNumber1Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedTransponderNumber1Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedTransponderNumber1Enabled = value;
            }
        }
    }

    public TransponderType AutomatedTransponderType1
    {
        // With no test decoder this slot reads as MyLaps; the other fallbacks are number 1234567,
        // car ID 0 and a 15-second interval.
        get => _selectedTestDecoder == null ? TransponderType.MyLaps : _selectedTestDecoder.AutomatedTransponderType1;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderType1 != value)
            {
                _selectedTestDecoder.AutomatedTransponderType1 = value;
            }
        }
    }

    /// <summary>
    /// ValidateProperty flags numbers below 1000, so 999 is rejected and 1000 accepted.
    /// </summary>
    public long AutomatedTransponderNumber1
    {
        get => _selectedTestDecoder == null ? 1234567 : _selectedTestDecoder.AutomatedTransponderNumber1;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber1 != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber1 = value;
            }
        }
    }

    public long AutomatedCarID1
    {
        get => _selectedTestDecoder == null ? 0 : _selectedTestDecoder.AutomatedCarID1;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedCarID1 != value)
            {
                _selectedTestDecoder.AutomatedCarID1 = value;
            }
        }
    }

    /// <summary>
    /// Interval in seconds; ValidateProperty requires at least 1.
    /// </summary>
    public long AutomatedTransponderNumber1IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedTransponderNumber1IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber1IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber1IntervalSeconds = value;
            }
        }
    }

    

    /// <summary>
    /// Slots 2 to 4 repeat slot 1 with their own fields on the test decoder and the same fallbacks.
    /// </summary>
    public bool IsAutomatedTransponderNumber2Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedTransponderNumber2Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedTransponderNumber2Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedTransponderNumber2Enabled = value;
            }
        }
    }

    public TransponderType AutomatedTransponderType2
    {
        get => _selectedTestDecoder == null ? TransponderType.MyLaps : _selectedTestDecoder.AutomatedTransponderType2;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderType2 != value)
            {
                _selectedTestDecoder.AutomatedTransponderType2 = value;
            }
        }
    }

    public long AutomatedTransponderNumber2
    {
        get => _selectedTestDecoder == null ? 1234567 : _selectedTestDecoder.AutomatedTransponderNumber2;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber2 != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber2 = value;
            }
        }
    }

    public long AutomatedCarID2
    {
        get => _selectedTestDecoder == null ? 0 : _selectedTestDecoder.AutomatedCarID2;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedCarID2 != value)
            {
                _selectedTestDecoder.AutomatedCarID2 = value;
            }
        }
    }

    public long AutomatedTransponderNumber2IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedTransponderNumber2IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber2IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber2IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedTransponderNumber3Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedTransponderNumber3Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedTransponderNumber3Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedTransponderNumber3Enabled = value;
            }
        }
    }

    public TransponderType AutomatedTransponderType3
    {
        get => _selectedTestDecoder == null ? TransponderType.MyLaps : _selectedTestDecoder.AutomatedTransponderType3;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderType3 != value)
            {
                _selectedTestDecoder.AutomatedTransponderType3 = value;
            }
        }
    }

    public long AutomatedTransponderNumber3
    {
        get => _selectedTestDecoder == null ? 1234567 : _selectedTestDecoder.AutomatedTransponderNumber3;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber3 != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber3 = value;
            }
        }
    }

    public long AutomatedCarID3
    {
        get => _selectedTestDecoder == null ? 0 : _selectedTestDecoder.AutomatedCarID3;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedCarID3 != value)
            {
                _selectedTestDecoder.AutomatedCarID3 = value;
            }
        }
    }

    public long AutomatedTransponderNumber3IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedTransponderNumber3IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber3IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber3IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedTransponderNumber4Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedTransponderNumber4Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedTransponderNumber4Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedTransponderNumber4Enabled = value;
            }
        }
    }

    public TransponderType AutomatedTransponderType4
    {
        get => _selectedTestDecoder == null ? TransponderType.MyLaps : _selectedTestDecoder.AutomatedTransponderType4;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderType4 != value)
            {
                _selectedTestDecoder.AutomatedTransponderType4 = value;
            }
        }
    }

    public long AutomatedTransponderNumber4
    {
        get => _selectedTestDecoder == null ? 1234567 : _selectedTestDecoder.AutomatedTransponderNumber4;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber4 != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber4 = value;
            }
        }
    }

    public long AutomatedCarID4
    {
        get => _selectedTestDecoder == null ? 0 : _selectedTestDecoder.AutomatedCarID4;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedCarID4 != value)
            {
                _selectedTestDecoder.AutomatedCarID4 = value;
            }
        }
    }

    public long AutomatedTransponderNumber4IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedTransponderNumber4IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedTransponderNumber4IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedTransponderNumber4IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedVideoFrequency1Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedVideoFrequency1Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedVideoFrequency1Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedVideoFrequency1Enabled = value;
            }
        }
    }

    /// <summary>
    /// Maps the band, channel and frequency stored on the test decoder back to an entry of
    /// FPVFrequencies so the view can select it.
    /// </summary>
    public FPVFrequency AutomatedVideoFrequency1
    {
        get
        {
            // No test decoder: show the entry whose Frequency is 5658, or null when the list lacks
            // it.
            if (_selectedTestDecoder == null)
                return _fpvFrequencies.Where(x => x.Frequency == 5658).FirstOrDefault();

            // With a stored band all three values must match; without one, the first entry with
            // the same frequency is taken. If nothing matches the result is null.
            return _selectedTestDecoder.AutomatedBand1 != null
                       ? _fpvFrequencies.Where(x => x.Band == _selectedTestDecoder.AutomatedBand1 &&
                                                    x.Channel == _selectedTestDecoder.AutomatedChannel1 &&
                                                    x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency1).FirstOrDefault()
                       : _fpvFrequencies.Where(x => x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency1).FirstOrDefault();
        }
        // Copies all three parts of the chosen entry to the decoder whenever any one of them
        // differs.
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedBand1 != value.Band ||
                _selectedTestDecoder.AutomatedChannel1 != value.Channel ||
                _selectedTestDecoder.AutomatedVideoFrequency1 != value.Frequency)
            {
                _selectedTestDecoder.AutomatedBand1 = value.Band;
                _selectedTestDecoder.AutomatedChannel1 = value.Channel;
                _selectedTestDecoder.AutomatedVideoFrequency1 = value.Frequency;
            }
        }
    }

    /// <summary>
    /// Interval for slot 1, reading 15 seconds when no test decoder is selected.
    /// </summary>
    public long AutomatedVideoFrequency1IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedVideoFrequency1IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedVideoFrequency1IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedVideoFrequency1IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedVideoFrequency2Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedVideoFrequency2Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedVideoFrequency2Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedVideoFrequency2Enabled = value;
            }
        }
    }

    /// <summary>
    /// Same lookup as slot 1; the fallback with no test decoder is the entry whose Frequency is
    /// 5695.
    /// </summary>
    public FPVFrequency AutomatedVideoFrequency2
    {
        get
        {
            if (_selectedTestDecoder == null)
                return _fpvFrequencies.Where(x => x.Frequency == 5695).FirstOrDefault();

            return _selectedTestDecoder.AutomatedBand2 != null
                       ? _fpvFrequencies.Where(x => x.Band == _selectedTestDecoder.AutomatedBand2 &&
                                                    x.Channel == _selectedTestDecoder.AutomatedChannel2 &&
                                                    x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency2).FirstOrDefault()
                       : _fpvFrequencies.Where(x => x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency2).FirstOrDefault();
        }
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedBand2 != value.Band ||
                _selectedTestDecoder.AutomatedChannel2 != value.Channel ||
                _selectedTestDecoder.AutomatedVideoFrequency2 != value.Frequency)
            {
                _selectedTestDecoder.AutomatedBand2 = value.Band;
                _selectedTestDecoder.AutomatedChannel2 = value.Channel;
                _selectedTestDecoder.AutomatedVideoFrequency2 = value.Frequency;
            }
        }
    }

    public long AutomatedVideoFrequency2IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedVideoFrequency2IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedVideoFrequency2IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedVideoFrequency2IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedVideoFrequency3Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedVideoFrequency3Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedVideoFrequency3Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedVideoFrequency3Enabled = value;
            }
        }
    }

    /// <summary>
    /// Same lookup; the fallback with no test decoder is the entry whose Frequency is 5732.
    /// </summary>
    public FPVFrequency AutomatedVideoFrequency3
    {
        get
        {
            if (_selectedTestDecoder == null)
                return _fpvFrequencies.Where(x => x.Frequency == 5732).FirstOrDefault();

            return _selectedTestDecoder.AutomatedBand3 != null
                       ? _fpvFrequencies.Where(x => x.Band == _selectedTestDecoder.AutomatedBand3 &&
                                                    x.Channel == _selectedTestDecoder.AutomatedChannel3 &&
                                                    x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency3).FirstOrDefault()
                       : _fpvFrequencies.Where(x => x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency3).FirstOrDefault();

        }
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedBand3 != value.Band ||
                _selectedTestDecoder.AutomatedChannel3 != value.Channel ||
                _selectedTestDecoder.AutomatedVideoFrequency3 != value.Frequency)
            {
                _selectedTestDecoder.AutomatedBand3 = value.Band;
                _selectedTestDecoder.AutomatedChannel3 = value.Channel;
                _selectedTestDecoder.AutomatedVideoFrequency3 = value.Frequency;
            }
        }
    }

    public long AutomatedVideoFrequency3IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedVideoFrequency3IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedVideoFrequency3IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedVideoFrequency3IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedVideoFrequency4Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedVideoFrequency4Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedVideoFrequency4Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedVideoFrequency4Enabled = value;
            }
        }
    }

    /// <summary>
    /// Same lookup; the fallback with no test decoder is the entry whose Frequency is 5769.
    /// </summary>
    public FPVFrequency AutomatedVideoFrequency4
    {
        get
        {
            if (_selectedTestDecoder == null)
                return _fpvFrequencies.Where(x => x.Frequency == 5769).FirstOrDefault();

            return _selectedTestDecoder.AutomatedBand4 != null
                       ? _fpvFrequencies.Where(x => x.Band == _selectedTestDecoder.AutomatedBand4 &&
                                                    x.Channel == _selectedTestDecoder.AutomatedChannel4 &&
                                                    x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency4).FirstOrDefault()
                       : _fpvFrequencies.Where(x => x.Frequency == _selectedTestDecoder.AutomatedVideoFrequency4).FirstOrDefault();
        }
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedBand4 != value.Band ||
                _selectedTestDecoder.AutomatedChannel4 != value.Channel ||
                _selectedTestDecoder.AutomatedVideoFrequency4 != value.Frequency)
            {
                _selectedTestDecoder.AutomatedBand4 = value.Band;
                _selectedTestDecoder.AutomatedChannel4 = value.Channel;
                _selectedTestDecoder.AutomatedVideoFrequency4 = value.Frequency;
            }
        }
    }

    public long AutomatedVideoFrequency4IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedVideoFrequency4IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedVideoFrequency4IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedVideoFrequency4IntervalSeconds = value;
            }
        }
    }

    

    /// <summary>
    /// Lane automation slots; the lane number falls back to 1 and must be at least 1 per
    /// ValidateProperty.
    /// </summary>
    public bool IsAutomatedLaneNumber1Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedLaneNumber1Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedLaneNumber1Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedLaneNumber1Enabled = value;
            }
        }
    }

    public long AutomatedLaneNumber1
    {
        get => _selectedTestDecoder == null ? 1 : _selectedTestDecoder.AutomatedLaneNumber1;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedLaneNumber1 != value)
            {
                _selectedTestDecoder.AutomatedLaneNumber1 = value;
            }
        }
    }

    public long AutomatedLaneNumber1IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedLaneNumber1IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedLaneNumber1IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedLaneNumber1IntervalSeconds = value;
            }
        }
    }

    

    public bool IsAutomatedLaneNumber2Enabled
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsAutomatedLaneNumber2Enabled;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsAutomatedLaneNumber2Enabled != value)
            {
                _selectedTestDecoder.IsAutomatedLaneNumber2Enabled = value;
            }
        }
    }

    public long AutomatedLaneNumber2
    {
        get => _selectedTestDecoder == null ? 1 : _selectedTestDecoder.AutomatedLaneNumber2;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedLaneNumber2 != value)
            {
                _selectedTestDecoder.AutomatedLaneNumber2 = value;
            }
        }
    }

    public long AutomatedLaneNumber2IntervalSeconds
    {
        get => _selectedTestDecoder == null ? 15 : _selectedTestDecoder.AutomatedLaneNumber2IntervalSeconds;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.AutomatedLaneNumber2IntervalSeconds != value)
            {
                _selectedTestDecoder.AutomatedLaneNumber2IntervalSeconds = value;
            }
        }
    } 
    #endregion

    #region TestDecoderReplayPassingRecords

    /// <summary>
    /// Replay settings stored on the test decoder: whether recorded passings are replayed at start,
    /// and the race start time in UTC microseconds, which reads 0 without a test decoder.
    /// </summary>
    public bool IsReplayingPassingRecordsOnStart
    {
        get => _selectedTestDecoder == null ? false : _selectedTestDecoder.IsReplayingPassingRecordsOnStart;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.IsReplayingPassingRecordsOnStart != value)
            {
                _selectedTestDecoder.IsReplayingPassingRecordsOnStart = value;
            }
        }
    }


    public long ReplayRaceStartMicrosecondsUTC
    {
        get => _selectedTestDecoder == null ? 0 : _selectedTestDecoder.ReplayRaceStartMicrosecondsUTC;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.ReplayRaceStartMicrosecondsUTC != value)
            {
                _selectedTestDecoder.ReplayRaceStartMicrosecondsUTC = value;
            }
        }
    }

    /// <summary>
    /// Path filled by the open-file dialog or typed in; the import command reads it.
    /// </summary>
    public string ImportReplayPassingRecordsFilePath
    {
        get => _importReplayPassingRecordsFilePath;
        set
        {
            if (_importReplayPassingRecordsFilePath != value)
            {
                _importReplayPassingRecordsFilePath = value;
                NotifyPropertyChanged("ImportReplayPassingRecordsFilePath");
            }
        }
    }

    /// <summary>
    /// The imported records live on the test decoder; other types read null and their writes are
    /// ignored.
    /// </summary>
    public ObservableCollection<PassingRecordViewModel> ReplayPassingRecordViewModels
    {
        get => _selectedTestDecoder == null ? null : _selectedTestDecoder.ReplayPassingRecordViewModels;
        set
        {
            if (_selectedTestDecoder == null)
                return;

            if (_selectedTestDecoder.ReplayPassingRecordViewModels != value)
            {
                _selectedTestDecoder.ReplayPassingRecordViewModels = value;
            }
        }
    } 
    #endregion
    #endregion

    #region TBSEventTrackerDecoder

    /// <summary>
    /// No equality check, so each assignment raises a notification even when the value is already
    /// true.
    /// </summary>
    public bool IsSRSRSSIFocus
    {
        get => _isSRSRSSIFocus;
        set
        {
            _isSRSRSSIFocus = value;
            NotifyPropertyChanged("IsSRSRSSIFocus");
        }
    }

    /// <summary>
    /// Read from the TBS decoder; every TBS setter below re-announces it after writing so the view
    /// re-reads it once a setting changes.
    /// </summary>
    public bool IsSettingChangeAvailable => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.IsSettingChangeAvailable;

    #region Frequency
    /// <summary>
    /// Eight frequency slots stored as band-and-channel text on the TBS decoder; they read as empty
    /// when another type is selected.
    /// </summary>
    public string Frq1
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq1;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq1 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq1 = value;
                NotifyPropertyChanged("Frq1");                
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq2
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq2;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq2 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq2 = value;
                NotifyPropertyChanged("Frq2");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq3
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq3;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq3 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq3 = value;
                NotifyPropertyChanged("Frq3");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq4
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq4;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq4 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq4 = value;
                NotifyPropertyChanged("Frq4");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq5
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq5;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq5 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq5 = value;
                NotifyPropertyChanged("Frq5");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq6
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq6;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq6 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq6 = value;
                NotifyPropertyChanged("Frq6");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq7
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq7;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq7 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq7 = value;
                NotifyPropertyChanged("Frq7");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public string Frq8
    {
        get => _selectedTBSEventTrackerDecoder == null ? string.Empty : _selectedTBSEventTrackerDecoder.Frq8;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.Frq8 != value)
            {
                _selectedTBSEventTrackerDecoder.Frq8 = value;
                NotifyPropertyChanged("Frq8");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    #endregion
    #region Tuning
    /// <summary>
    /// Read-only per-receiver tuning states; RefreshITBSEventTrackerDecoderTuningDisplay
    /// re-announces all eight whenever the manager reports a display change.
    /// </summary>
    public bool StateR1 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR1;
    public bool StateR2 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR2;
    public bool StateR3 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR3;
    public bool StateR4 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR4;
    public bool StateR5 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR5;
    public bool StateR6 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR6;
    public bool StateR7 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR7;
    public bool StateR8 => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.StateR8;

    #endregion
    #region RSSI
    /// <summary>
    /// RSSI mode flag written straight to the TBS decoder.
    /// </summary>
    public bool RssiMode
    {
        get => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.RssiMode;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.RssiMode != value)
            {
                _selectedTBSEventTrackerDecoder.RssiMode = value;
                NotifyPropertyChanged("RssiMode");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }   

    /// <summary>
    /// The three width flags act as radio buttons. Setting one true clears the other two fields
    /// directly, without notifying them, and ITBSEventTrackerDecoderUpdateRssiSelection then writes
    /// 0, 1 or 2 to the decoder. Setting one false leaves all three false, and the update then
    /// writes nothing.
    /// </summary>
    public bool IsNarrow
    {
        get => _isNarrow;
        set
        {
            if (_isNarrow != value)
            {
                _isNarrow = value;

                if (_isNarrow)
                {
                    _isMedium = false;
                    _isWide = false;
                }

                NotifyPropertyChanged("IsNarrow");
                ITBSEventTrackerDecoderUpdateRssiSelection();
            }
        }
    }
    /// <summary>
    /// Medium stands for RssiSelection 1, with the same clearing as IsNarrow.
    /// </summary>
    public bool IsMedium
    {
        get => _isMedium;
        set
        {
            if (_isMedium != value)
            {
                _isMedium = value;

                if (_isMedium)
                {
                    _isNarrow = false;
                    _isWide = false;
                }

                NotifyPropertyChanged("IsMedium");
                ITBSEventTrackerDecoderUpdateRssiSelection();
            }
        }
    }
    /// <summary>
    /// Wide stands for RssiSelection 2, with the same clearing as IsNarrow.
    /// </summary>
    public bool IsWide
    {
        get => _isWide;
        set
        {
            if (_isWide != value)
            {
                _isWide = value;
                if (_isWide)
                {
                    _isNarrow = false;
                    _isMedium = false;
                }
                NotifyPropertyChanged("IsWide");
                ITBSEventTrackerDecoderUpdateRssiSelection();
            }
        }
    }

    #endregion
    #region Read Method
    /// <summary>
    /// Read method settings on the TBS decoder. With another type selected FastReadMode reads
    /// false, FastReadValue 20, and SRSValue and RssiManualValue 70.
    /// </summary>
    public bool FastReadMode
    {
        get => _selectedTBSEventTrackerDecoder == null ? false : _selectedTBSEventTrackerDecoder.FastReadMode;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.FastReadMode != value)
            {
                _selectedTBSEventTrackerDecoder.FastReadMode = value;
                NotifyPropertyChanged("FastReadMode");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public long FastReadValue
    {
        get => _selectedTBSEventTrackerDecoder == null ? 20 : _selectedTBSEventTrackerDecoder.FastReadValue;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.FastReadValue != value)
            {
                _selectedTBSEventTrackerDecoder.FastReadValue = value;
                NotifyPropertyChanged("FastReadValue");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public long SRSValue
    {
        get => _selectedTBSEventTrackerDecoder == null ? 70 : _selectedTBSEventTrackerDecoder.SRSValue;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.SRSValue != value)
            {
                _selectedTBSEventTrackerDecoder.SRSValue = value;
                NotifyPropertyChanged("SRSValue");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }
    public long RssiManualValue
    {
        get => _selectedTBSEventTrackerDecoder == null ? 70 : _selectedTBSEventTrackerDecoder.RssiManualValue;
        set
        {
            if (_selectedTBSEventTrackerDecoder == null)
                return;

            if (_selectedTBSEventTrackerDecoder.RssiManualValue != value)
            {
                _selectedTBSEventTrackerDecoder.RssiManualValue = value;
                NotifyPropertyChanged("RssiManualValue");
                NotifyPropertyChanged("IsSettingChangeAvailable");
            }
        }
    }

    #endregion


    #endregion
    #endregion
    #endregion

    #region Commands

    /// <summary>
    /// The command is created lazily: the handler is attached only on the first access, and later
    /// accesses return the same instance. All command properties below follow this pattern.
    /// </summary>
    public ICommand AddDecoderCommand
    {
        get
        {
            if (_addDecoderCommand == null)
            {
                _addDecoderCommand = new CommandStub();
                _addDecoderCommand.OnExecuting += addDecoderCommand_OnExecuting;
            }
            return _addDecoderCommand;
        }
    }
    /// <summary>
    /// Add Decoder
    /// </summary>

    private void addDecoderCommand_OnExecuting(object parameter)
    {
        // Runs the same AddDecoder used when a track starts with no decoders.
        AddDecoder();
    }

    public ICommand RemoveDecoderCommand
    {
        get
        {
            if (_removeDecoderCommand == null)
            {
                _removeDecoderCommand = new CommandStub();
                _removeDecoderCommand.OnExecuting += removeDecoderCommand_OnExecuting;
            }
            return _removeDecoderCommand;
        }
    }
    /// <summary>
    /// Remove Decoder
    /// </summary>

    private void removeDecoderCommand_OnExecuting(object parameter)
    {
        // Removes the highest-ordered decoder, not necessarily the selected one; see
        // RemoveDecoder.
        RemoveDecoder();
    }

    public ICommand ClearPortNameCommand
    {
        get
        {
            if (_clearPortNameCommand == null)
            {
                _clearPortNameCommand = new CommandStub();
                _clearPortNameCommand.OnExecuting += clearPortNameCommand_OnExecuting;
            }
            return _clearPortNameCommand;
        }
    }
    /// COM/USB
    /// Clear Port Name
    private void clearPortNameCommand_OnExecuting(object parameter)
    {
        // Goes through the PortName property, so nothing happens when no decoder is selected.
        PortName = null;
    }

    public ICommand RefreshCOMPortListCommand
    {
        get
        {
            if (_refreshCOMPortListCommand == null)
            {
                _refreshCOMPortListCommand = new CommandStub();
                _refreshCOMPortListCommand.OnExecuting += refreshCOMPortListCommand_OnExecuting;
            }
            return _refreshCOMPortListCommand;
        }
    }
    /// Refresh COM/USB Port List

    private void refreshCOMPortListCommand_OnExecuting(object parameter)
    {
        // Rescans the serial ports on demand; ChangeConnectionType also rescans whenever USBSerial
        // is applied.
        PopulatePortList();
    }

    public ICommand RefreshBluetoothSmartDevicesCommand
    {
        get
        {
            if (_refreshBluetoothSmartDevicesCommand == null)
            {
                _refreshBluetoothSmartDevicesCommand = new CommandStub();
                _refreshBluetoothSmartDevicesCommand.OnExecuting += refreshBluetoothSmartDevicesCommand_OnExecuting;
            }
            return _refreshBluetoothSmartDevicesCommand;
        }
    }
    /// Refresh Bluetooth Smart Devices
    private void refreshBluetoothSmartDevicesCommand_OnExecuting(object parameter)
    {
        // Same Windows 10 build check as IsBluetoothSmartAvailable; on older systems the command
        // does nothing.
        if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 10240))
        {
            PopulateBluetoothSmartDevices();
        }
    }
    public ICommand OpenDeviceManagerCommand
    {
        get
        {
            if (_openDeviceManagerCommand == null)
            {
                _openDeviceManagerCommand = new CommandStub();
                _openDeviceManagerCommand.OnExecuting += openDeviceManagerCommand_OnExecuting;
            }
            return _openDeviceManagerCommand;
        }
    }
    /// USB Direct
    /// Open Device Manager
    private void openDeviceManagerCommand_OnExecuting(object parameter)
    {
        try
        {
            // Starts devmgmt through cmd without a console window; any exception while starting it
            // shows an information message instead.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd", @"/c devmgmt")
            {
                CreateNoWindow = true
            });
        }
        catch
        {
            ScoringEngineGlobal.ShowInformationMessage("Open Device Manager", "TorteRex was unable to open Device Manager.  You can open this manually by going to Start > Control Panel > Device Manager.");
        }
    }
    public ICommand OpenNetworkConnectionsCommand
    {
        get
        {
            if (_openNetworkConnectionsCommand == null)
            {
                _openNetworkConnectionsCommand = new CommandStub();
                _openNetworkConnectionsCommand.OnExecuting += openNetworkConnectionsCommand_OnExecuting;
            }
            return _openNetworkConnectionsCommand;
        }
    }
    /// Ethernet
    /// Open Network Connections
    private void openNetworkConnectionsCommand_OnExecuting(object parameter)
    {
        try
        {
            // Same approach for the network connections control panel item.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd", @"/c ncpa.cpl")
            {
                CreateNoWindow = true
            });
        }
        catch
        {
            ScoringEngineGlobal.ShowInformationMessage("Open Network Connections", "TorteRex was unable to open Network Connections.  You can open this manually by going to Start > Control Panel > Network and Internet > Network and Sharing Center > Change adapter settings.");
        }
    }

    public ICommand ChorusRFLaptimerSyncEventVideoFrequenciesCommand
    {
        get
        {
            if (_chorusRFLaptimerSyncEventVideoFrequenciesCommand == null)
            {
                _chorusRFLaptimerSyncEventVideoFrequenciesCommand = new CommandStub();
                _chorusRFLaptimerSyncEventVideoFrequenciesCommand.OnExecuting += chorusRFLaptimerSyncEventVideoFrequenciesCommand_OnExecuting;
            }
            return _chorusRFLaptimerSyncEventVideoFrequenciesCommand;
        }
    }
    /// Chorus RF Laptimer
    /// Sync Event Video Frequencies
    private void chorusRFLaptimerSyncEventVideoFrequenciesCommand_OnExecuting(object parameter)
    {
        // Needs a selected event and an IChorusRFLaptimerDecoder; otherwise it returns without
        // changing anything.
        if (ScoringEngineGlobal.SelectedEvent == null)
            return;

        if (_selectedChorusRFLaptimerDecoder == null)
            return;
        
        ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

        var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);        
        foreach (var eventFPVFrequency in eventFPVFrequencies)
        {
            // Event frequencies are numbered from 1 and nodes from 0, so OrderNumber 1 goes to
            // node ID 0, OrderNumber 2 to node 1, and so on; a frequency without a matching node
            // is skipped.
            var chorusRFLaptimerNode = _selectedChorusRFLaptimerDecoder.Nodes.Where(x => x.ID == eventFPVFrequency.OrderNumber - 1).FirstOrDefault();
            if (chorusRFLaptimerNode != null)
            {
                chorusRFLaptimerNode.Band = eventFPVFrequency.Band;
                // A missing channel is stored on the node as 0.
                chorusRFLaptimerNode.Channel = eventFPVFrequency.Channel == null ? 0 : (int)eventFPVFrequency.Channel;
                chorusRFLaptimerNode.Frequency = (int)eventFPVFrequency.Frequency;
            }
        }
    }

    public ICommand ChorusRFLaptimerCalculateNodeThresholdsCommand
    {
        get
        {
            if (_chorusRFLaptimerCalculateNodeThresholdsCommand == null)
            {
                _chorusRFLaptimerCalculateNodeThresholdsCommand = new CommandStub();
                _chorusRFLaptimerCalculateNodeThresholdsCommand.OnExecuting += chorusRFLaptimerCalculateNodeThresholdsCommand_OnExecuting;
            }
            return _chorusRFLaptimerCalculateNodeThresholdsCommand;
        }
    }
    /// Chorus RF Laptimer
    /// Calculate Node Thresholds
    private void chorusRFLaptimerCalculateNodeThresholdsCommand_OnExecuting(object parameter)
    {
        if (_selectedChorusRFLaptimerDecoder == null)
            return;

        // The threshold calculation itself happens inside the decoder.
        _selectedChorusRFLaptimerDecoder.SetupThresholdsForNodes();
    }

    public ICommand SetDelta5CalibrationThresholdCommand
    {
        get
        {
            if (_setDelta5CalibrationThresholdCommand == null)
            {
                _setDelta5CalibrationThresholdCommand = new CommandStub();
                _setDelta5CalibrationThresholdCommand.OnExecuting += setDelta5CalibrationThresholdCommand_OnExecuting;
            }
            return _setDelta5CalibrationThresholdCommand;
        }
    }

    /// <summary>
    /// The three Delta5 set commands send the values already stored on the decoder by the matching
    /// properties.
    /// </summary>
    private void setDelta5CalibrationThresholdCommand_OnExecuting(object parameter)
    {
        IDelta5SetCalibrationThreshold();
    }

    public ICommand SetDelta5CalibrationOffsetCommand
    {
        get
        {
            if (_setDelta5CalibrationOffsetCommand == null)
            {
                _setDelta5CalibrationOffsetCommand = new CommandStub();
                _setDelta5CalibrationOffsetCommand.OnExecuting += setDelta5CalibrationOffsetCommand_OnExecuting;
            }
            return _setDelta5CalibrationOffsetCommand;
        }
    }

    private void setDelta5CalibrationOffsetCommand_OnExecuting(object parameter)
    {
        IDelta5SetCalibrationOffset();
    }

    public ICommand SetDelta5TriggerThresholdCommand
    {
        get
        {
            if (_setDelta5TriggerThresholdCommand == null)
            {
                _setDelta5TriggerThresholdCommand = new CommandStub();
                _setDelta5TriggerThresholdCommand.OnExecuting += setDelta5TriggerThresholdCommand_OnExecuting;
            }
            return _setDelta5TriggerThresholdCommand;
        }
    }

    

    private void setDelta5TriggerThresholdCommand_OnExecuting(object parameter)
    {
        IDelta5SetTriggerThreshold();
    }

    public ICommand Delta5SyncEventVideoFrequenciesCommand
    {
        get
        {
            if (_delta5SyncEventVideoFrequenciesCommand == null)
            {
                _delta5SyncEventVideoFrequenciesCommand = new CommandStub();
                _delta5SyncEventVideoFrequenciesCommand.OnExecuting += delta5SyncEventVideoFrequenciesCommand_OnExecuting;
            }
            return _delta5SyncEventVideoFrequenciesCommand;
        }
    }
    /// Delta5
    /// Sync Event Video Frequencies
    private void delta5SyncEventVideoFrequenciesCommand_OnExecuting(object parameter)
    {
        // Same guards as the Chorus sync: a selected event and a Delta5 decoder.
        if (ScoringEngineGlobal.SelectedEvent == null)
            return;

        if (_selectedDelta5Decoder == null)
            return;

        ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

        var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
        foreach (var eventFPVFrequency in eventFPVFrequencies)
        {
            // Same 1-to-0 numbering as the Chorus sync, so OrderNumber 3 goes to NodeID 2. Each
            // matched node gets its frequency and immediately runs its own set command, one device
            // update per node.
            var delta5Node = _selectedDelta5Decoder.Nodes.Where(x => x.NodeID == eventFPVFrequency.OrderNumber - 1).FirstOrDefault();
            if (delta5Node != null)
            {
                delta5Node.SetFrequency = eventFPVFrequency.Frequency;
                delta5Node.SetFrequencyCommand.Execute(null);
            }
        }
    }

    public ICommand ImmersionRCLapRFGetRFSettingsCommand
    {
        get
        {
            if (_immersionRCLapRFGetRFSettingsCommand == null)
            {
                _immersionRCLapRFGetRFSettingsCommand = new CommandStub();
                _immersionRCLapRFGetRFSettingsCommand.OnExecuting += immersionRCLapRFGetRFSettingsCommand_OnExecuting;
            }
            return _immersionRCLapRFGetRFSettingsCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Get RF Settings
    private void immersionRCLapRFGetRFSettingsCommand_OnExecuting(object parameter)
    {
        IImmersionRCLapRFGetRFSettings();
    }

    public ICommand ImmersionRCLapRFSyncEventVideoFrequenciesCommand
    {
        get
        {
            if (_immersionRCLapRFSyncEventVideoFrequenciesCommand == null)
            {
                _immersionRCLapRFSyncEventVideoFrequenciesCommand = new CommandStub();
                _immersionRCLapRFSyncEventVideoFrequenciesCommand.OnExecuting += immersionRCLapRFSyncEventVideoFrequenciesCommand_OnExecuting;
            }
            return _immersionRCLapRFSyncEventVideoFrequenciesCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Sync Event Video Frequencies
    private void immersionRCLapRFSyncEventVideoFrequenciesCommand_OnExecuting(object parameter)
    {
        // Same guards: a selected event and a LapRF decoder.
        if (ScoringEngineGlobal.SelectedEvent == null)
            return;

        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

        var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
        foreach (var eventFPVFrequency in eventFPVFrequencies)
        {
            // Pilots are matched to OrderNumber directly, with no offset, so OrderNumber 1 goes to
            // PilotID 1.
            var immersionRCLapRFPilot = _selectedImmersionRCLapRFDecoder.Pilots.Where(x => x.PilotID == eventFPVFrequency.OrderNumber).FirstOrDefault();
            if (immersionRCLapRFPilot != null)
            {
                // Without a band or channel only the raw frequency can be used, so the
                // band-channel text is cleared and the frequency set.
                if (String.IsNullOrWhiteSpace(eventFPVFrequency.Band) || eventFPVFrequency.Channel is null)
                {
                    immersionRCLapRFPilot.BandChannelDisplay = string.Empty;
                    immersionRCLapRFPilot.Frequency = eventFPVFrequency.Frequency;
                    continue;
                }

                // A band the converter maps to null, which is "Co", also falls back to the raw
                // frequency. Otherwise the text is band plus channel, for example band R and
                // channel 3 give R3, and the frequency is not set in that branch.
                var band = ConvertFPVFrequencyBandToImmersionRCLapRFEventTrackerBand(eventFPVFrequency.Band);
                if (band == null)
                {
                    immersionRCLapRFPilot.BandChannelDisplay = string.Empty;
                    immersionRCLapRFPilot.Frequency = eventFPVFrequency.Frequency;
                }
                else
                {
                    immersionRCLapRFPilot.BandChannelDisplay = $"{band}{eventFPVFrequency.Channel}";
                }
            }
        }
    }

    public ICommand ImmersionRCLapRFSaveCommand
    {
        get
        {
            if (_immersionRCLapRFSaveCommand == null)
            {
                _immersionRCLapRFSaveCommand = new CommandStub();
                _immersionRCLapRFSaveCommand.OnExecuting += immersionRCLapRFSaveCommand_OnExecuting;
            }
            return _immersionRCLapRFSaveCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Save
    private void immersionRCLapRFSaveCommand_OnExecuting(object parameter)
    {
        // The save, reset and shutdown commands each forward to a single decoder method and do
        // nothing without a LapRF decoder.
        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        _selectedImmersionRCLapRFDecoder.Save();
    }

    public ICommand ImmersionRCLapRFResetCommand
    {
        get
        {
            if (_immersionRCLapRFResetCommand == null)
            {
                _immersionRCLapRFResetCommand = new CommandStub();
                _immersionRCLapRFResetCommand.OnExecuting += immersionRCLapRFResetCommand_OnExecuting;
            }
            return _immersionRCLapRFResetCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Reset
    private void immersionRCLapRFResetCommand_OnExecuting(object parameter)
    {
        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        _selectedImmersionRCLapRFDecoder.Reset();
    }

    public ICommand ImmersionRCLapRFShutdownCommand
    {
        get
        {
            if (_immersionRCLapRFShutdownCommand == null)
            {
                _immersionRCLapRFShutdownCommand = new CommandStub();
                _immersionRCLapRFShutdownCommand.OnExecuting += immersionRCLapRFShutdownCommand_OnExecuting;
            }
            return _immersionRCLapRFShutdownCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Shutdown
    private void immersionRCLapRFShutdownCommand_OnExecuting(object parameter)
    {
        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        _selectedImmersionRCLapRFDecoder.PowerOff();
    }

    public ICommand ImmersionRCLapRFAdjustGainCommand
    {
        get
        {
            if (_immersionRCLapRFAdjustGainCommand == null)
            {
                _immersionRCLapRFAdjustGainCommand = new CommandStub();
                _immersionRCLapRFAdjustGainCommand.OnExecuting += immersionRCLapRFAdjustGainCommand_OnExecuting;
            }
            return _immersionRCLapRFAdjustGainCommand;
        }
    }
    /// ImmersionRC LapRF
    /// Adjust Gain
    private void immersionRCLapRFAdjustGainCommand_OnExecuting(object parameter)
    {
        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        // Hands the view-model-held power level and sensitivity to
        // SetPilotsGainBasedOnRacePowerLevelSensitivity on the selected decoder.
        _selectedImmersionRCLapRFDecoder.SetPilotsGainBasedOnRacePowerLevelSensitivity(_iImmersionRCLapRFRacePowerLevel, _iImmersionRCLapRFSensitivity);
    }

    public ICommand SetModeCommand
    {
        get
        {
            if (_setModeCommand == null)
            {
                _setModeCommand = new CommandStub();
                _setModeCommand.OnExecuting += setModeCommand_OnExecuting;
            }
            return _setModeCommand;
        }
    }

    private void setModeCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        // Sends the staged value, not the Mode read from the device; the other CalraTia set
        // commands work the same way.
        _selectedCalraTia.SetMode(_setMode);
    }

    public ICommand SetControlModeCommand
    {
        get
        {
            if (_setControlModeCommand == null)
            {
                _setControlModeCommand = new CommandStub();
                _setControlModeCommand.OnExecuting += setControlModeCommand_OnExecuting;
            }
            return _setControlModeCommand;
        }
    }

    private void setControlModeCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetControlMode(_setControlMode);
    }

    public ICommand SetDebugModeCommand
    {
        get
        {
            if (_setDebugModeCommand == null)
            {
                _setDebugModeCommand = new CommandStub();
                _setDebugModeCommand.OnExecuting += setDebugModeCommand_OnExecuting;
            }
            return _setDebugModeCommand;
        }
    }

    private void setDebugModeCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetDebugMode(_setDebugMode);
    }

    public ICommand SetBoardOnlyModeCommand
    {
        get
        {
            if (_setBoardOnlyModeCommand == null)
            {
                _setBoardOnlyModeCommand = new CommandStub();
                _setBoardOnlyModeCommand.OnExecuting += setBoardOnlyModeCommand_OnExecuting;
            }
            return _setBoardOnlyModeCommand;
        }
    }

    private void setBoardOnlyModeCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetBoardOnlyMode(_setBoardOnlyMode);
    }

    public ICommand SetStartModeCommand
    {
        get
        {
            if (_setStartModeCommand == null)
            {
                _setStartModeCommand = new CommandStub();
                _setStartModeCommand.OnExecuting += setStartModeCommand_OnExecuting;
            }
            return _setStartModeCommand;
        }
    }

    private void setStartModeCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetStartMode(_setStartMode);
    }

    public ICommand SetStartDelayCommand
    {
        get
        {
            if (_setStartDelayCommand == null)
            {
                _setStartDelayCommand = new CommandStub();
                _setStartDelayCommand.OnExecuting += setStartDelayCommand_OnExecuting;
            }
            return _setStartDelayCommand;
        }
    }

    private void setStartDelayCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetStartDelay(_setStartDelay);
    }

    public ICommand SetRaceTimeoutCommand
    {
        get
        {
            if (_setRaceTimeoutCommand == null)
            {
                _setRaceTimeoutCommand = new CommandStub();
                _setRaceTimeoutCommand.OnExecuting += setRaceTimeoutCommand_OnExecuting;
            }
            return _setRaceTimeoutCommand;
        }
    }

    private void setRaceTimeoutCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetRaceTimeout(_setRaceTimeout);
    }

    public ICommand SetLeftNameCommand
    {
        get
        {
            if (_setLeftNameCommand == null)
            {
                _setLeftNameCommand = new CommandStub();
                _setLeftNameCommand.OnExecuting += setLeftNameCommand_OnExecuting;
            }
            return _setLeftNameCommand;
        }
    }

    private void setLeftNameCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetLeftName(_setLeftName);
    }

    public ICommand SetRightNameCommand
    {
        get
        {
            if (_setRightNameCommand == null)
            {
                _setRightNameCommand = new CommandStub();
                _setRightNameCommand.OnExecuting += setRightNameCommand_OnExecuting;
            }
            return _setRightNameCommand;
        }
    }

    private void setRightNameCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetRightName(_setRightName);
    }

    public ICommand RaceStartCommand
    {
        get
        {
            if (_raceStartCommand == null)
            {
                _raceStartCommand = new CommandStub();
                _raceStartCommand.OnExecuting += raceStartCommand_OnExecuting;
            }
            return _raceStartCommand;
        }
    }

    public ICommand EnableAllCommand
    {
        get
        {
            if (_enableAllCommand == null)
            {
                _enableAllCommand = new CommandStub();
                _enableAllCommand.OnExecuting += enableAllCommand_OnExecuting;
            }
            return _enableAllCommand;
        }
    }

    private void enableAllCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        // Sends all eight sensors as enabled directly to the device; the eight lane sensor
        // properties are not re-announced here, so the view updates them on the next NotifyAll.
        _selectedCalraTia.SetSensorsEnabled(true, true, true, true, true, true, true, true);
    }

    private void raceStartCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        // Race control on the CalraTia decoder: start, reset and reboot each call one decoder
        // method.
        _selectedCalraTia.RaceStart();
    }

    public ICommand RaceResetCommand
    {
        get
        {
            if (_raceResetCommand == null)
            {
                _raceResetCommand = new CommandStub();
                _raceResetCommand.OnExecuting += raceResetCommand_OnExecuting;
            }
            return _raceResetCommand;
        }
    }

    private void raceResetCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.RaceReset();
    }

    public ICommand RebootCommand
    {
        get
        {
            if (_rebootCommand == null)
            {
                _rebootCommand = new CommandStub();
                _rebootCommand.OnExecuting += rebootCommand_OnExecuting;
            }
            return _rebootCommand;
        }
    }

    private void rebootCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.Reboot();
    }

    public ICommand RunTestCommand
    {
        get
        {
            if (_runTestCommand == null)
            {
                _runTestCommand = new CommandStub();
                _runTestCommand.OnExecuting += runTestCommand_OnExecuting;
            }
            return _runTestCommand;
        }
    }

    private void runTestCommand_OnExecuting(object parameter)
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.Test(_setTest);
    }

    public ICommand TestDecoderSendLightTypeCommand
    {
        get
        {
            if (_testDecoderSendLightTypeCommand == null)
            {
                _testDecoderSendLightTypeCommand = new CommandStub();
                _testDecoderSendLightTypeCommand.OnExecuting += testDecoderSendLightTypeCommand_OnExecuting;
            }
            return _testDecoderSendLightTypeCommand;
        }
    }

    private void testDecoderSendLightTypeCommand_OnExecuting(object parameter)
    {
        // The manual test sends forward to helpers that check for a test decoder and build the
        // message from the staged inputs.
        ITestDecoderSendLightType();
    }

    public ICommand TestDecoderSendTransponderNumberCommand
    {
        get
        {
            if (_testDecoderSendTransponderNumberCommand == null)
            {
                _testDecoderSendTransponderNumberCommand = new CommandStub();
                _testDecoderSendTransponderNumberCommand.OnExecuting += testDecoderSendTransponderNumberCommand_OnExecuting;
            }
            return _testDecoderSendTransponderNumberCommand;
        }
    }

    private void testDecoderSendTransponderNumberCommand_OnExecuting(object parameter)
    {
        ITestDecoderSendTransponderNumber();
    }

    public ICommand TestDecoderSendTransponderNumber2Command
    {
        get
        {
            if (_testDecoderSendTransponderNumber2Command == null)
            {
                _testDecoderSendTransponderNumber2Command = new CommandStub();
                _testDecoderSendTransponderNumber2Command.OnExecuting += testDecoderSendTransponderNumber2Command_OnExecuting;
            }
            return _testDecoderSendTransponderNumber2Command;
        }
    }

    private void testDecoderSendTransponderNumber2Command_OnExecuting(object parameter)
    {
        ITestDecoderSendTransponderNumber2();
    }

    public ICommand TestDecoderSendTransponderNumber3Command
    {
        get
        {
            if (_testDecoderSendTransponderNumber3Command == null)
            {
                _testDecoderSendTransponderNumber3Command = new CommandStub();
                _testDecoderSendTransponderNumber3Command.OnExecuting += testDecoderSendTransponderNumber3Command_OnExecuting;
            }
            return _testDecoderSendTransponderNumber3Command;
        }
    }

    private void testDecoderSendTransponderNumber3Command_OnExecuting(object parameter)
    {
        ITestDecoderSendTransponderNumber3();
    }

    public ICommand TestDecoderSendTransponderNumber4Command
    {
        get
        {
            if (_testDecoderSendTransponderNumber4Command == null)
            {
                _testDecoderSendTransponderNumber4Command = new CommandStub();
                _testDecoderSendTransponderNumber4Command.OnExecuting += testDecoderSendTransponderNumber4Command_OnExecuting;
            }
            return _testDecoderSendTransponderNumber4Command;
        }
    }

    private void testDecoderSendTransponderNumber4Command_OnExecuting(object parameter)
    {
        ITestDecoderSendTransponderNumber4();
    }

    public ICommand TestDecoderSendVideoFrequencyCommand
    {
        get
        {
            if (_testDecoderSendVideoFrequencyCommand == null)
            {
                _testDecoderSendVideoFrequencyCommand = new CommandStub();
                _testDecoderSendVideoFrequencyCommand.OnExecuting += testDecoderSendVideoFrequencyCommand_OnExecuting;
            }
            return _testDecoderSendVideoFrequencyCommand;
        }
    }

    private void testDecoderSendVideoFrequencyCommand_OnExecuting(object parameter)
    {
        ITestDecoderSendVideoFrequency();
    }

    public ICommand TestDecoderSendLaneNumberCommand
    {
        get
        {
            if (_testDecoderSendLaneNumberCommand == null)
            {
                _testDecoderSendLaneNumberCommand = new CommandStub();
                _testDecoderSendLaneNumberCommand.OnExecuting += testDecoderSendLaneNumberCommand_OnExecuting;
            }
            return _testDecoderSendLaneNumberCommand;
        }
    }

    private void testDecoderSendLaneNumberCommand_OnExecuting(object parameter)
    {
        ITestDecoderSendLaneNumber();
    }

    public ICommand ImportReplayPassingRecordsOpenDialog
    {
        get
        {
            if (_importReplayPassingRecordsOpenDialog == null)
            {
                _importReplayPassingRecordsOpenDialog = new CommandStub();
                _importReplayPassingRecordsOpenDialog.OnExecuting += importReplayPassingRecordsOpenDialog_OnExecuting;
            }
            return _importReplayPassingRecordsOpenDialog;
        }
    }
    private void importReplayPassingRecordsOpenDialog_OnExecuting(object parameter)
    {
        // The current directory is saved and restored around the dialog so that browsing to
        // another folder leaves the process working directory unchanged for later relative paths.
        var sCurrDir = Environment.CurrentDirectory;
        // Starts on the Desktop with no preset file name and shows only .csv and .txt files.
        var openFileDialog1 = new OpenFileDialog()
        {
            FileName = string.Empty,
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            Filter = "Import files|*.csv; *.txt"
        };

        // ShowDialog returns a nullable bool; only true counts as a chosen file, and a cancel
        // leaves the previous path in place.
        if (openFileDialog1.ShowDialog() == true)
        {
            ImportReplayPassingRecordsFilePath = openFileDialog1.FileName;
        }

        Environment.CurrentDirectory = sCurrDir;
    }

    public ICommand ImportReplayPassingRecordsCommand
    {
        get
        {
            if (_importReplayPassingRecordsCommand == null)
            {
                _importReplayPassingRecordsCommand = new CommandStub();
                _importReplayPassingRecordsCommand.OnExecuting += importReplayPassingRecordsCommand_OnExecuting;
            }
            return _importReplayPassingRecordsCommand;
        }
    }
    private void importReplayPassingRecordsCommand_OnExecuting(object parameter)
    {
        // Parses the chosen file with ImportHelper and materialises the result before storing it
        // on the test decoder.
        var passingRecords = ImportHelper.AnalyzePassingRecordViewModelImport(ImportReplayPassingRecordsFilePath).ToList();

        ReplayPassingRecordViewModels = new ObservableCollection<PassingRecordViewModel>(passingRecords);
        // The ReplayPassingRecordViewModels setter raises no notification, so it is raised here.
        NotifyPropertyChanged("ReplayPassingRecordViewModels");
    }

    /// TBS Event Tracker
    /// Update RSSI Options
    public ICommand TBSEventTrackerDecoderUpdateOptionsCommand
    {
        get
        {
            if (_tbsEventTrackerDecoderUpdateOptionsCommand == null)
            {
                _tbsEventTrackerDecoderUpdateOptionsCommand = new CommandStub();
                _tbsEventTrackerDecoderUpdateOptionsCommand.OnExecuting += tbsEventTrackerDecoderUpdateOptionsCommand_OnExecuting;
            }
            return _tbsEventTrackerDecoderUpdateOptionsCommand;
        }
    }

    private void tbsEventTrackerDecoderUpdateOptionsCommand_OnExecuting(object parameter)
    {
        IsSRSRSSIFocus = true;
    }
    /// TBS Event Tracker
    /// Sync Event Video Frequencies
    public ICommand TBSSyncEventVideoFrequenciesCommand
    {
        get
        {
            if (_tbsSyncEventVideoFrequenciesCommand == null)
            {
                _tbsSyncEventVideoFrequenciesCommand = new CommandStub();
                _tbsSyncEventVideoFrequenciesCommand.OnExecuting += tbsSyncEventVideoFrequenciesCommand_OnExecuting;
            }
            return _tbsSyncEventVideoFrequenciesCommand;
        }
    }
    private void tbsSyncEventVideoFrequenciesCommand_OnExecuting(object parameter)
    {
        // Needs a selected event and a TBS decoder; otherwise nothing is sent.
        if (ScoringEngineGlobal.SelectedEvent == null)
            return;

        if (_selectedTBSEventTrackerDecoder == null)
            return;

        ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
        var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);

        string frq1 = null;
        string frq2 = null;
        string frq3 = null;
        string frq4 = null;
        string frq5 = null;
        string frq6 = null;
        string frq7 = null;
        string frq8 = null;

        // Fills up to eight slots by position in the returned list, not by OrderNumber, and slots
        // past the end of the list stay null. For example, with three event frequencies frq1 to
        // frq3 are set and frq4 to frq8 stay null.
        for (int i = 0; i < 8; i++)
        {
            switch (i)
            {
                case 0:
                    // Each slot is the converted band followed by the channel: band C/E with
                    // channel 2 gives E2. A null channel becomes an empty string through Nullable
                    // ToString, leaving only the band.
                    if (eventFPVFrequencies.Count > i)
                        frq1 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 1:
                    if (eventFPVFrequencies.Count > i)
                        frq2 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 2:
                    if (eventFPVFrequencies.Count > i)
                        frq3 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 3:
                    if (eventFPVFrequencies.Count > i)
                        frq4 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 4:
                    if (eventFPVFrequencies.Count > i)
                        frq5 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 5:
                    if (eventFPVFrequencies.Count > i)
                        frq6 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 6:
                    if (eventFPVFrequencies.Count > i)
                        frq7 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
                case 7:
                    if (eventFPVFrequencies.Count > i)
                        frq8 = ConvertFPVFrequencyBandToTBSEventTrackerBand(eventFPVFrequencies[i].Band) + eventFPVFrequencies[i].Channel.ToString();
                    break;
            }
        }

        // UpdateFrequencies receives all eight slots, nulls included; afterwards only
        // IsSettingChangeAvailable is re-announced, not the Frq properties.
        _selectedTBSEventTrackerDecoder.UpdateFrequencies(frq1, frq2, frq3, frq4, frq5, frq6, frq7, frq8);
        NotifyPropertyChanged("IsSettingChangeAvailable");
    }

    

    /// TBS Event Tracker
    /// Calibrate Zero
    public ICommand CalibrateZeroCommand
    {
        get
        {
            if (_calibrateZeroCommand == null)
            {
                _calibrateZeroCommand = new CommandStub();
                _calibrateZeroCommand.OnExecuting += calibrateZeroCommand_OnExecuting;
            }
            return _calibrateZeroCommand;
        }
    }
    private void calibrateZeroCommand_OnExecuting(object parameter)
    {
        ITBSEventTrackerDecoderCalibrateZero();
    }

    /// TBS Event Tracker
    /// Save
    public ICommand TBSEventTrackerDecoderSave
    {
        get
        {
            if (_tbsEventTrackerDecoderSave == null)
            {
                _tbsEventTrackerDecoderSave = new CommandStub();
                _tbsEventTrackerDecoderSave.OnExecuting += tbsEventTrackerDecoderSave_OnExecuting;
            }
            return _tbsEventTrackerDecoderSave;
        }
    }
    private void tbsEventTrackerDecoderSave_OnExecuting(object parameter)
    {
        ITBSEventTrackerDecoderSave();
    }

    /// TBS Event Tracker
    /// Reboot
    public ICommand TBSEventTrackerDecoderReboot
    {
        get
        {
            if (_tbsEventTrackerDecoderReboot == null)
            {
                _tbsEventTrackerDecoderReboot = new CommandStub();
                _tbsEventTrackerDecoderReboot.OnExecuting += tbsEventTrackerDecoderReboot_OnExecuting;
            }
            return _tbsEventTrackerDecoderReboot;
        }
    }
    private void tbsEventTrackerDecoderReboot_OnExecuting(object parameter)
    {
        ITBSEventTrackerDecoderReboot();
    }

    public ICommand UTCAdjustmentResyncCommand
    {
        get
        {
            if (_utcAdjustmentResyncCommand == null)
            {
                _utcAdjustmentResyncCommand = new CommandStub();
                _utcAdjustmentResyncCommand.OnExecuting += utcAdjustmentResyncCommand_OnExecuting;
            }
            return _utcAdjustmentResyncCommand;
        }
    }

    private void utcAdjustmentResyncCommand_OnExecuting(object parameter)
    {
        // Resets the UTC adjustment of whichever decoder is currently selected.
        _selectedDecoder.ResetUTCAdjustment();
    }

    #endregion

    #region Event Handlers

    private void TorteRexGlobal_PracticeRunningChange(object sender, EventArgs e)
    {
        // Both running-change handlers recompute the same combined flag, so it does not matter
        // which of them fires.
        IsPracticeOrRaceRunning = ScoringEngineGlobal.IsRaceRunning || ScoringEngineGlobal.IsPracticeRunning;
    }

    private void TorteRexGlobal_RaceRunningChange(object sender, EventArgs e)
    {
        IsPracticeOrRaceRunning = ScoringEngineGlobal.IsRaceRunning || ScoringEngineGlobal.IsPracticeRunning;
    }

    private void DecoderManager_StatusChanged(object sender, EventArgs e)
    {
        // A status change reruns the tab logic with -1 as the old index: on tab 2 the fast rates
        // are sent again, and all bindings are refreshed.
        LoadDecoderTab(-1, _decoderSelectedIndex);
    }

    private void DecoderManager_DecoderTypeChanged(object sender, EventArgs e)
    {
        // The arguments must be DecoderTypeChangedArguments; the direct cast throws otherwise.
        var decoderTypeChangedArguments = (DecoderTypeChangedArguments)e;
        var oldDecoder = decoderTypeChangedArguments.Decoder;
        // A fresh decoder of the requested type is built and the common settings are copied from
        // the old one field by field; only the fields listed here carry over, so anything specific
        // to the old type is left behind.
        var decoder = DecoderHelper.CreateDecoder(decoderTypeChangedArguments.DecoderType);
        decoder.TrackDecoderLID = oldDecoder.TrackDecoderLID;
        decoder.OrderNumber = oldDecoder.OrderNumber;
        decoder.Name = oldDecoder.Name;
        decoder.ShortName = oldDecoder.ShortName;
        decoder.IsPrimary = oldDecoder.IsPrimary;
        decoder.IsSecondary = oldDecoder.IsSecondary;
        decoder.IsCheckIn = oldDecoder.IsCheckIn;
        decoder.IsStagingLine = oldDecoder.IsStagingLine;
        decoder.IsStartTrigger = oldDecoder.IsStartTrigger;
        decoder.IsSixtyFootLine = oldDecoder.IsSixtyFootLine;
        decoder.IsMidLine = oldDecoder.IsMidLine;
        decoder.IsHoleShot = oldDecoder.IsHoleShot;
        decoder.IsLapCounter = oldDecoder.IsLapCounter;
        decoder.IsFinishLine = oldDecoder.IsFinishLine;
        decoder.SectorOrderNumberBefore = oldDecoder.SectorOrderNumberBefore;
        decoder.SectorOrderNumberAfter = oldDecoder.SectorOrderNumberAfter;
        decoder.SplitOrderNumberBefore = oldDecoder.SplitOrderNumberBefore;
        decoder.SplitOrderNumberAfter = oldDecoder.SplitOrderNumberAfter;
        decoder.SegmentOrderNumberBefore = oldDecoder.SegmentOrderNumberBefore;
        decoder.SegmentOrderNumberAfter = oldDecoder.SegmentOrderNumberAfter;
        decoder.IsJokerLaneTrigger = oldDecoder.IsJokerLaneTrigger;
        decoder.JokerLaneOrderNumber = oldDecoder.JokerLaneOrderNumber;
        decoder.PitLaneOrderNumberBefore = oldDecoder.PitLaneOrderNumberBefore;
        decoder.PitLaneOrderNumberAfter = oldDecoder.PitLaneOrderNumberAfter;
        decoder.SpeedTrapOrderNumberBefore = oldDecoder.SpeedTrapOrderNumberBefore;
        decoder.SpeedTrapOrderNumberAfter = oldDecoder.SpeedTrapOrderNumberAfter;
        decoder.SpeedTrapBeforeLengthMeters = oldDecoder.SpeedTrapBeforeLengthMeters;
        // The old connection type is kept only when the new type supports it; see
        // SelectOldDecoderConnectionTypeIfAvailableOrDefault.
        decoder.ConnectionType = SelectOldDecoderConnectionTypeIfAvailableOrDefault(decoder, oldDecoder.ConnectionType);
        decoder.PortName = oldDecoder.PortName;
        decoder.IPAddress = oldDecoder.IPAddress;
        decoder.BluetoothName = oldDecoder.BluetoothName;
        decoder.BluetoothAddress = oldDecoder.BluetoothAddress;
        // The manager replaces the old decoder object with the new one.
        ScoringEngineGlobal.DecoderManager.SwapDecoder(oldDecoder, decoder);
    }

    private void DecoderManager_DecoderChanged(object sender, EventArgs e)
    {
        // The LID is taken before LoadDecoders rebuilds the list and is used afterwards to
        // reselect the same track decoder, which may now be a different object.
        var decoder = ((DecoderChangedArguments)e).Decoder;
        var trackDecoderLID = decoder.TrackDecoderLID;
        LoadDecoders();
        // FirstOrDefault yields null when that LID is no longer in the list, which clears the
        // selection.
        SelectedDecoder = Decoders.Where(x => x.TrackDecoderLID == trackDecoderLID).FirstOrDefault();
        // After a decoder change the view moves from tab 2 back to tab 0, which also slows that
        // decoder's streams through LoadDecoderTab.
        if (_decoderSelectedIndex == 2)
        {
            DecoderSelectedIndex = 0;
        }
    }

    private void DecoderManager_DecoderSettingChanged(object sender, EventArgs e)
    {
        // Reloads the TBS RSSI flags and refreshes every binding.
        RefreshTrackerDecoderSettings();
    }

    private void DecoderManager_DecoderIImmersionRCLapRFSettingChanged(object sender, EventArgs e)
    {
        RefreshTrackerDecoderIImmersionRCLapRFSettings();
    }

    private void DecoderManager_DecoderSettingsDisplayChanged(object sender, EventArgs e)
    {
        // Only the voltage and the eight tuning states change with a display update, so just those
        // are re-announced.
        NotifyPropertyChanged("IChorusRFLaptimerDecoderLiPoVoltage");
        RefreshITBSEventTrackerDecoderTuningDisplay();
    }

    private void DecoderManager_PassingReceived(object sender, EventArgs e)
    {
        // Re-announcing makes the view read PassingRecordViewModels again, which builds a new
        // snapshot; the resend, status, time and error handlers do the same.
        NotifyPropertyChanged("PassingRecordViewModels");
    }

    private void DecoderManager_ResendPassingReceived(object sender, EventArgs e)
    {
        NotifyPropertyChanged("PassingRecordViewModels");
    }

    private void DecoderManager_StatusReceived(object sender, EventArgs e)
    {
        NotifyPropertyChanged("PassingRecordViewModels");
    }

    private void DecoderManager_TimeReceived(object sender, EventArgs e)
    {
        NotifyPropertyChanged("PassingRecordViewModels");
    }

    private void DecoderManager_DecoderError(object sender, EventArgs e)
    {
        NotifyPropertyChanged("PassingRecordViewModels");
    }

    #endregion

    #region Properties

    #region Initialize

    private void Initialize()
    {
        // Both lists exist before anything else, because the selection, Bluetooth and validation
        // code reads them.
        _portNames = new ObservableCollection<string>();
        _bluetoothSmartDevices = new ObservableCollection<BluetoothSmartDevice>();

        // Timelines of the selected track; with no track a null LID is passed. They are loaded
        // before AddDecoder below, whose selection step searches them for a GPS decoder.
        _trackGPSTimelines = new ObservableCollection<TrackGPSObject>(ScoringEngineGlobal.DataManager.GetTrackGPSObjectsByTrackGPSObjectTypeTrackLID(TrackGPSObjectType.Timeline, ScoringEngineGlobal.SelectedTrack?.LID));

        _isSyncEventVideoFrequenciesEnabled = ScoringEngineGlobal.SelectedEvent != null;
        // A track with no decoders gets one. AddDecoder does nothing without a selected track or
        // default type, so the list can still be empty afterwards.
        if (ScoringEngineGlobal.DecoderManager.Decoders.Count == 0)
        {
            AddDecoder();
        }

        // Set through the property; the other defaults below go straight to fields.
        LightType = LightType.Ignore;
        
        FPVFrequencies = new ObservableCollection<FPVFrequency>(ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency());
        SelectedFPVFrequency = _fpvFrequencies.Where(x => x.Frequency == 5658).FirstOrDefault();
        
        // Starting LapRF gain inputs, kept across selections.
        _iImmersionRCLapRFRacePowerLevel = 25;
        _iImmersionRCLapRFSensitivity = 0;
                
        // Manual transponder defaults written to the fields, so no notifications are raised for
        // them during construction.
        _transponderType = TransponderType.MyLaps;
        _transponderNumber = 1234567;
        _transponderType2 = TransponderType.MyLaps;
        _transponderNumber2 = 2345678;
        _transponderType3 = TransponderType.MyLaps;
        _transponderNumber3 = 3456789;
        _transponderType4 = TransponderType.MyLaps;
        _transponderNumber4 = 4567890;
    }

    #endregion

    #region Load

    /// <summary>
    /// Setup and instantiate Track Decoders
    /// </summary>
    private void LoadDecoders()
    {
        // A new collection copied from the manager's list.
        Decoders = new ObservableCollection<IDecoder>(ScoringEngineGlobal.DecoderManager.Decoders);
        // Clearing first makes the next assignment pass the setter's equality check even when the
        // first decoder is already selected, so the typed fields, highlight and tab logic are
        // rebuilt every time.
        SelectedDecoder = null;

        if (ScoringEngineGlobal.DecoderManager.Decoders.Count > 0)
        {
            // LoadDecoders always ends with the first decoder in the manager's order selected.
            SelectedDecoder = ScoringEngineGlobal.DecoderManager.Decoders[0];
            _selectedDecoder.IsSelected = true;

            NotifyAll();
        }
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Loads the RSSI radio flags straight into their fields so the setters do not write the value
    /// back to the device; for example RssiSelection 1 sets only _isMedium, and a value outside 0
    /// to 2 leaves all three false. NotifyAll then refreshes the view for any selection type.
    /// </summary>
    private void RefreshTrackerDecoderSettings()
    {
        if (_selectedTBSEventTrackerDecoder != null)
        {
            _isNarrow = _selectedTBSEventTrackerDecoder.RssiSelection == 0;
            _isMedium = _selectedTBSEventTrackerDecoder.RssiSelection == 1;
            _isWide = _selectedTBSEventTrackerDecoder.RssiSelection == 2;
        }
        NotifyAll();
    }

    /// <summary>
    /// Re-announces just the three LapRF values the manager's setting event can change.
    /// </summary>
    private void RefreshTrackerDecoderIImmersionRCLapRFSettings()
    {
        NotifyPropertyChanged("IImmersionRCLapRFIsGPSAvailable");
        NotifyPropertyChanged("IImmersionRCLapRFIsGPSTimeSyncEnabled");
        NotifyPropertyChanged("IImmersionRCLapRFBatteryVoltageDisplay");
    }

    /// <summary>
    /// Returns early for non-TBS selections, so no tuning notifications are raised for them.
    /// </summary>
    private void RefreshITBSEventTrackerDecoderTuningDisplay()
    {
        if (_selectedTBSEventTrackerDecoder == null)
        {
            return;
        }

        NotifyPropertyChanged("StateR1");
        NotifyPropertyChanged("StateR2");
        NotifyPropertyChanged("StateR3");
        NotifyPropertyChanged("StateR4");
        NotifyPropertyChanged("StateR5");
        NotifyPropertyChanged("StateR6");
        NotifyPropertyChanged("StateR7");
        NotifyPropertyChanged("StateR8");
    }    

    #endregion        

    #region Add

    /// <summary>
    /// Add Decoder
    /// </summary>
    private void AddDecoder()
    {
        // A decoder belongs to a track, so nothing is created without a selected track.
        if (ScoringEngineGlobal.SelectedTrack == null)
            return;

        // The plan's decoder limit is compared with the manager's count, and a dialog is shown
        // instead of adding. For example, a limit of 2 with 2 decoders already present refuses the
        // addition.
        if (ScoringEngineGlobal.DecoderManager.Decoders.Count >= PlanTypeHelper.GetDecoderLimit())
        {
            PlanTypeHelper.ShowAddDecoderNotAllowedDialog();
            return;
        }

        // The new decoder is ordered after the current highest OrderNumber: with decoders 1, 2 and
        // 3 the new one gets 4, and on an empty track it gets 1.
        long trackDecoderOrderNumber = 0;
        // The highest-ordered decoder is what this code treats as the finish line; it also
        // supplies the type of every decoder added after the first.
        var finishLine = ScoringEngineGlobal.DecoderManager.Decoders.OrderByDescending(x => x.OrderNumber).FirstOrDefault();
        if (finishLine != null)
        {
            trackDecoderOrderNumber = finishLine.OrderNumber;
        }

        // Without a default type from the plan no decoder is created.
        var decoderType = PlanTypeHelper.GetDefaultDecoderType();
        if (decoderType == null)
            return;
            
        var defaultConnectionType = DecoderHelper.GetDefaultDecoderConnectionType(decoderType.Value);
        var defaultSpeedTrapLength = DecoderHelper.GetDefaultSpeedTrapBeforeLengthMeters(decoderType.Value);
        // Creates the stored track decoder and converts it to an IDecoder. The first decoder is
        // named Start/Finish Line and gets the plan's default type; later ones are named New Split
        // and copy the type of the highest-ordered decoder. Several flags depend on whether this
        // is the first decoder and on the plan's availability checks.
        var trackDecoder = DecoderHelper.ConvertTrackDecoderToIDecoder(ScoringEngineGlobal.DataManager.CreateTrackDecoder(ScoringEngineGlobal.SelectedTrack.LID,
                                                                                                                    trackDecoderOrderNumber + 1,
                                                                                                                    finishLine == null ? "Start/Finish Line" : "New Split",
                                                                                                                    null,
                                                                                                                    finishLine == null ? DecoderHelper.ConvertDecoderTypeToTrackDecoderType(decoderType.Value) : DecoderHelper.ConvertDecoderTypeToTrackDecoderType(finishLine.Type),
                                                                                                                    finishLine == null,
                                                                                                                    false,
                                                                                                                    true,
                                                                                                                    false,
                                                                                                                    finishLine == null && PlanTypeHelper.IsStartTriggerAvailable(),
                                                                                                                    false,
                                                                                                                    false,
                                                                                                                    PlanTypeHelper.IsHoleShotAvailable() ? PlanTypeHelper.GetDefaultDecoderIsHoleShot() : false,
                                                                                                                    finishLine == null && PlanTypeHelper.IsLapCounterAvailable(),
                                                                                                                    false,
                                                                                                                    1,
                                                                                                                    1,
                                                                                                                    1,
                                                                                                                    1,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    false,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    defaultSpeedTrapLength,
                                                                                                                    defaultConnectionType,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    string.Empty,
                                                                                                                    string.Empty,
                                                                                                                    string.Empty,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null,
                                                                                                                    null));

        // Registered with the manager first, then the local list is rebuilt from the manager so
        // both agree before the new decoder is selected.
        ScoringEngineGlobal.DecoderManager.AddDecoder(trackDecoder);
        Decoders = new ObservableCollection<IDecoder>(ScoringEngineGlobal.DecoderManager.Decoders);
        SelectedDecoder = trackDecoder;

        // The decoder count changed, so the enabled state of the primary checkbox may change as
        // well.
        NotifyPropertyChanged("IsPrimaryEnabled");
    }

    #endregion

    #region Remove

    /// <summary>
    /// Remove Decoder
    /// </summary>
    private void RemoveDecoder()
    {
        // At least one decoder always remains; removing the only one is refused with an error
        // message.
        if (ScoringEngineGlobal.DecoderManager.Decoders.Count <= 1)
        {
            ScoringEngineGlobal.ShowErrorMessage("Remove Decoder", "The finish line can not be removed.  Every track must have a finish line.");
            return;
        }

        // Removes the decoder with the highest OrderNumber, whatever the current selection is.
        var finishLine = ScoringEngineGlobal.DecoderManager.Decoders.OrderByDescending(x => x.OrderNumber).FirstOrDefault();

        if (finishLine != null)
        {
            // Primary and secondary roles are released with the manager before removal, so the
            // manager is not left holding a role for a removed decoder.
            if (finishLine.IsPrimary)
            {
                ScoringEngineGlobal.DecoderManager.RemovePrimaryDecoder(finishLine);
            }
            if (finishLine.IsSecondary)
            {
                ScoringEngineGlobal.DecoderManager.RemoveSecondaryDecoder(finishLine);
            }

            ScoringEngineGlobal.DecoderManager.RemoveDecoder(finishLine);
            Decoders = new ObservableCollection<IDecoder>(ScoringEngineGlobal.DecoderManager.Decoders);
            // The first remaining decoder becomes the selection.
            if (Decoders.Count > 0)
                SelectedDecoder = Decoders[0];
        }        

        // The count changed, so the primary checkbox's enabled state is re-announced.
        NotifyPropertyChanged("IsPrimaryEnabled");
    }
    #endregion
    
    #region Select (Highlight in list)

    /// <summary>
    /// Iterates _decoders, so the collection must be assigned before this is called.
    /// </summary>
    private void UnSelectAll()
    {
        foreach (var trackDecoder in _decoders)
        {
            trackDecoder.IsSelected = false;
        }
    }
    #endregion

    #region Refresh

    /// <summary>
    /// Announces every bound property of the screen so the view re-reads them after a selection,
    /// tab or status change. Type-specific names are announced even when another type is selected,
    /// in which case their getters return the fallbacks.
    /// </summary>
    private void NotifyAll()
    {
        NotifyPropertyChanged("IsPracticeOrRaceRunning");
        
        NotifyPropertyChanged("SelectedDecoder");
        NotifyPropertyChanged("Name");
        NotifyPropertyChanged("ShortName");
        NotifyPropertyChanged("IsTypeEnabled");
        NotifyPropertyChanged("Type");
        NotifyPropertyChanged("ReaderType");
        NotifyPropertyChanged("IsPrimary");
        NotifyPropertyChanged("IsSecondary");

        NotifyPropertyChanged("IsTimelineNumberingConfigurable");
        NotifyPropertyChanged("IsCheckInAvailable");
        NotifyPropertyChanged("IsCheckIn");

        NotifyPropertyChanged("IsStagingLineAvailable");
        NotifyPropertyChanged("IsStagingLine");

        NotifyPropertyChanged("IsStartTriggerAvailable");
        NotifyPropertyChanged("IsStartTrigger");

        NotifyPropertyChanged("IsSixtyFootLineAvailable");
        NotifyPropertyChanged("IsSixtyFootLine");

        NotifyPropertyChanged("IsMidLineAvailable");
        NotifyPropertyChanged("IsMidLine");

        NotifyPropertyChanged("IsHoleShotAvailable");
        NotifyPropertyChanged("IsHoleShot");

        NotifyPropertyChanged("IsLapCounterAvailable");
        NotifyPropertyChanged("IsLapCounter");

        NotifyPropertyChanged("IsFinishLineAvailable");
        NotifyPropertyChanged("IsFinishLine");

        NotifyPropertyChanged("SectorOrderNumberBefore");
        NotifyPropertyChanged("SectorOrderNumberAfter");
        NotifyPropertyChanged("SplitOrderNumberBefore");
        NotifyPropertyChanged("SplitOrderNumberAfter");
        NotifyPropertyChanged("SegmentOrderNumberBefore");
        NotifyPropertyChanged("SegmentOrderNumberAfter");

        NotifyPropertyChanged("IsJokerLaneTrigger");
        NotifyPropertyChanged("JokerLaneOrderNumber");

        NotifyPropertyChanged("PitLaneOrderNumberBefore");
        NotifyPropertyChanged("PitLaneOrderNumberAfter");

        NotifyPropertyChanged("SpeedTrapOrderNumberBefore");
        NotifyPropertyChanged("SpeedTrapOrderNumberAfter");

        NotifyPropertyChanged("SpeedTrapBeforeLengthMeters");

        NotifyPropertyChanged("IsCredentialsVisible");
        NotifyPropertyChanged("MACAddress");

        NotifyPropertyChanged("IsGPSSettingsVisible");
        NotifyPropertyChanged("TrackGPSTimelines");
        NotifyPropertyChanged("SelectedTrackGPSTimeline");

        NotifyPropertyChanged("IsConnectionSettingsAvailable");
        NotifyPropertyChanged("IsUSBSerialAvailable");
        NotifyPropertyChanged("IsUSBSerialAdvancedOptionsAvailable");
        NotifyPropertyChanged("IsEthernetAvailable");
        NotifyPropertyChanged("IsBluetoothSmartAvailable");
        NotifyPropertyChanged("IsUSBDirectAvailable");
        NotifyPropertyChanged("ConnectionType");
        // Applies the connection panel of the newly selected decoder between the connection
        // notifications; a port rescan happens here only when the selection lands on a USBSerial
        // decoder after a different connection type was last applied.
        ChangeConnectionType();
        NotifyPropertyChanged("PortName");
        NotifyPropertyChanged("IPAddress");
        NotifyPropertyChanged("SelectedBluetoothSmartDevice");
        NotifyPropertyChanged("PassingRecordViewModels");

        #region Type Specific

        NotifyPropertyChanged("IChorusRFLaptimerDecoderLiPoVoltage");
        NotifyPropertyChanged("IChorusRFLaptimerNodes");

        NotifyPropertyChanged("IDelta5CalibrationThreshold");
        NotifyPropertyChanged("IDelta5CalibrationOffset");
        NotifyPropertyChanged("IDelta5TriggerThreshold");
        NotifyPropertyChanged("IDelta5Nodes");

        NotifyPropertyChanged("IImmersionRCLapRFIsGPSAvailable");
        NotifyPropertyChanged("IImmersionRCLapRFIsGPSTimeSyncEnabled");
        NotifyPropertyChanged("IImmersionRCLapRFGPSSatelliteCount");
        NotifyPropertyChanged("IImmersionRCLapRFRacePowerLevel");
        NotifyPropertyChanged("IImmersionRCLapRFSensitivity");
        NotifyPropertyChanged("IImmersionRCLapRFBatteryVoltageDisplay");
        NotifyPropertyChanged("IImmersionRCLapRFPilots");

        NotifyPropertyChanged("Mode");
        NotifyPropertyChanged("ControlMode");
        NotifyPropertyChanged("DebugMode");
        NotifyPropertyChanged("BoardOnlyMode");
        NotifyPropertyChanged("StartMode");
        NotifyPropertyChanged("StartDelay");
        NotifyPropertyChanged("RaceTimeout");
        NotifyPropertyChanged("HardwareVersionNumber");
        NotifyPropertyChanged("CellularModemVersionNumber");
        NotifyPropertyChanged("MonitorFirmwareVersionNumber");
        NotifyPropertyChanged("Uptime");
        NotifyPropertyChanged("IsLeftLaneStagingLineEnabled");
        NotifyPropertyChanged("IsLeftLaneSixtyFootLineEnabled");
        NotifyPropertyChanged("IsLeftLaneMidLineEnabled");
        NotifyPropertyChanged("IsLeftLaneSpeedTrapLineEnabled");
        NotifyPropertyChanged("IsRightLaneStagingLineEnabled");
        NotifyPropertyChanged("IsRightLaneSixtyFootLineEnabled");
        NotifyPropertyChanged("IsRightLaneMidLineEnabled");
        NotifyPropertyChanged("IsRightLaneSpeedTrapLineEnabled");

        #region Test

        NotifyPropertyChanged("IsAutomatedTransponderNumber1Enabled");
        NotifyPropertyChanged("AutomatedTransponderType1");
        NotifyPropertyChanged("AutomatedTransponderNumber1");
        NotifyPropertyChanged("AutomatedCarID1");
        NotifyPropertyChanged("AutomatedTransponderNumber1IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedTransponderNumber2Enabled");
        NotifyPropertyChanged("AutomatedTransponderType2");
        NotifyPropertyChanged("AutomatedTransponderNumber2");
        NotifyPropertyChanged("AutomatedCarID2");
        NotifyPropertyChanged("AutomatedTransponderNumber2IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedTransponderNumber3Enabled");
        NotifyPropertyChanged("AutomatedTransponderType3");
        NotifyPropertyChanged("AutomatedTransponderNumber3");
        NotifyPropertyChanged("AutomatedCarID3");
        NotifyPropertyChanged("AutomatedTransponderNumber3IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedTransponderNumber4Enabled");
        NotifyPropertyChanged("AutomatedTransponderType4");
        NotifyPropertyChanged("AutomatedTransponderNumber4");
        NotifyPropertyChanged("AutomatedCarID4");
        NotifyPropertyChanged("AutomatedTransponderNumber4IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedVideoFrequency1Enabled");
        NotifyPropertyChanged("AutomatedVideoFrequency1");
        NotifyPropertyChanged("AutomatedVideoFrequency1IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedVideoFrequency2Enabled");
        NotifyPropertyChanged("AutomatedVideoFrequency2");
        NotifyPropertyChanged("AutomatedVideoFrequency2IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedVideoFrequency3Enabled");
        NotifyPropertyChanged("AutomatedVideoFrequency3");
        NotifyPropertyChanged("AutomatedVideoFrequency3IntervalSeconds");

        NotifyPropertyChanged("IsAutomatedVideoFrequency4Enabled");
        NotifyPropertyChanged("AutomatedVideoFrequency4");
        NotifyPropertyChanged("AutomatedVideoFrequency4IntervalSeconds");

        #endregion

        #region TestReplay
        NotifyPropertyChanged("IsReplayingPassingRecordsOnStart");
        NotifyPropertyChanged("ReplayRaceStartMicrosecondsUTC");
        NotifyPropertyChanged("ReplayPassingRecordViewModels");
        #endregion

        NotifyPropertyChanged("IsSettingChangeAvailable");
        NotifyPropertyChanged("Frq1");
        NotifyPropertyChanged("Frq2");
        NotifyPropertyChanged("Frq3");
        NotifyPropertyChanged("Frq4");
        NotifyPropertyChanged("Frq5");
        NotifyPropertyChanged("Frq6");
        NotifyPropertyChanged("Frq7");
        NotifyPropertyChanged("Frq8");

        NotifyPropertyChanged("IsSyncEventVideoFrequenciesEnabled");

        NotifyPropertyChanged("RssiMode");
        NotifyPropertyChanged("IsNarrow");
        NotifyPropertyChanged("IsMedium");
        NotifyPropertyChanged("IsWide");

        NotifyPropertyChanged("FastReadMode");
        NotifyPropertyChanged("FastReadValue");
        
        NotifyPropertyChanged("SRSValue");
        NotifyPropertyChanged("RssiManualValue");

        #endregion
    }

    /// <summary>
    /// Adjust when switching between technical view and Connection Details
    /// </summary>
    private void LoadDecoderTab(long oldDecoderSelectedIndex, long newDecoderSelectedIndex)
    {
        if (_selectedChorusRFLaptimerDecoder != null)
        {
            /// Adjust Chorus RF Laptimer stream when moving to/from Chorus tech view
            if (oldDecoderSelectedIndex == 2 && newDecoderSelectedIndex != 2)
            {
                _selectedChorusRFLaptimerDecoder.ChangeRSSIMonitoringInterval(0);
            }
            if (oldDecoderSelectedIndex != 2 && newDecoderSelectedIndex == 2)
            {
                _selectedChorusRFLaptimerDecoder.ChangeRSSIMonitoringInterval(250);
            }
        }

        if (_selectedImmersionRCLapRFDecoder != null)
        {
            /// Adjust ImmersionRC LapRF event tracker stream when moving to/from ImmersionRC LapRF tech view
            if (oldDecoderSelectedIndex == 2 && newDecoderSelectedIndex != 2)
            {
                _selectedImmersionRCLapRFDecoder.SendImmersionRCLapRFSettingsStatusUpdatePeriodMSCommand(2000);
            }
            if (oldDecoderSelectedIndex != 2 && newDecoderSelectedIndex == 2)
            {
                _selectedImmersionRCLapRFDecoder.SendImmersionRCLapRFSettingsStatusUpdatePeriodMSCommand(250);
            }
        }

        // NotifyAll runs on every call, even when no transition around tab 2 took place.
        NotifyAll();
    }

    /// <summary>
    /// Switches the visible connection panel only when the type differs from the last one applied;
    /// selecting another decoder with the same connection type leaves the panels and the port list
    /// as they are.
    /// </summary>
    private void ChangeConnectionType()
    {
        if (_lastConnectionType != ConnectionType)
        {
            _lastConnectionType = ConnectionType;

            switch (ConnectionType)
            {
                case DecoderConnectionType.USBSerial:
                    COMUSBVisible = true;
                    EthernetVisible = false;
                    BluetoothSmartVisible = false;
                    // Serial connections also rescan the ports so the list is current when the
                    // panel appears.
                    PopulatePortList();
                    break;
                case DecoderConnectionType.Ethernet:
                    COMUSBVisible = false;
                    EthernetVisible = true;
                    BluetoothSmartVisible = false;
                    break;
                case DecoderConnectionType.BluetoothSmart:
                    COMUSBVisible = false;
                    EthernetVisible = false;
                    BluetoothSmartVisible = true;
                    break;
                case DecoderConnectionType.USBDirect:
                    COMUSBVisible = false;
                    EthernetVisible = false;
                    BluetoothSmartVisible = false;
                    break;
                // USBDirect and any other type hide all three panels.
                default:
                    COMUSBVisible = false;
                    EthernetVisible = false;
                    BluetoothSmartVisible = false;
                    break;
            }
        }
    }

    #endregion

    #region COM/USB
    /// <summary>
    /// Repopulate COM/USB Port List
    /// </summary>
    private void PopulatePortList()
    {
        // Builds the list from the names SerialPort.GetPortNames reports, then assigns it once
        // through PortNames.
        var observableCollection = new ObservableCollection<string>();

        var portNames = SerialPort.GetPortNames();
        foreach (var portName in portNames)
        {
            observableCollection.Add(portName);
        }

        PortNames = observableCollection;
    }

    #endregion

    #region Bluetooth Smart
    /// <summary>
    /// Repopulate Bluetooth Smart Device List
    /// </summary>
    private void PopulateBluetoothSmartDevices()
    {
        // Scans for Bluetooth LE advertisements for five seconds on the calling thread, bracketed
        // by the waiting and available requests, then replaces the device list and tries to keep
        // the previous choice.
        ScoringEngineGlobal.OnWaitingRequest();

        // Active scanning asks devices for scan responses, which can carry the local name stored
        // below.
        var watcher = new BluetoothLEAdvertisementWatcher
        {
            ScanningMode = BluetoothLEScanningMode.Active
        };

        // Devices are keyed by the address string, so each appears once however many
        // advertisements it sends.
        var bluetoothSmartDevices = new List<BluetoothSmartDevice>();

        // Register callback for when we see an advertisement
        watcher.Received += (sender, args) =>
        {
            // if we haven't seen this device, add it to the list
            if (bluetoothSmartDevices.Where(x => x.Address == args.BluetoothAddress.ToString()).Any())
                return;

            var bluetoothSmartDevice = new BluetoothSmartDevice(args.Advertisement.LocalName, args.BluetoothAddress.ToString());
            bluetoothSmartDevices.Add(bluetoothSmartDevice);
        };

        watcher.Start();
        // The calling thread blocks for the whole 5000 ms scan window before the watcher is
        // stopped.
        System.Threading.Thread.Sleep(5000);
        watcher.Stop();

        // Read through the getter, which may first create an entry from the decoder's stored
        // Bluetooth details.
        var previouslySelectedSmartDevice = SelectedBluetoothSmartDevice;
        BluetoothSmartDevices = new ObservableCollection<BluetoothSmartDevice>(bluetoothSmartDevices);
        if (previouslySelectedSmartDevice != null)
        {
            // Reselects by address in the new list; when the device was not seen in this scan the
            // selection becomes null, and the setter then clears the decoder's stored Bluetooth
            // name and address.
            SelectedBluetoothSmartDevice = _bluetoothSmartDevices.Where(x => x.Address == previouslySelectedSmartDevice.Address).FirstOrDefault();
        }

        ScoringEngineGlobal.OnAvailableRequest();
    }

    #endregion

    #region USBSerial/Timing Engine/Ethernet/Bluetooth Smart/USB Direct and Commands

    /// <summary>
    /// Chooses the connection for a decoder created by a type change: the old type if the new
    /// decoder supports it, otherwise the first supported of USBSerial, Ethernet, BluetoothSmart
    /// and USBDirect, otherwise Ethernet. Example: old BluetoothSmart on a decoder offering only
    /// Ethernet and USBDirect gives Ethernet.
    /// </summary>
    private DecoderConnectionType SelectOldDecoderConnectionTypeIfAvailableOrDefault(IDecoder newDecoder, DecoderConnectionType oldDecoderConnectionType)
    {
        switch (oldDecoderConnectionType)
        {
            case DecoderConnectionType.USBSerial:
                if (newDecoder.IsUSBSerialAvailable)
                {
                    return DecoderConnectionType.USBSerial;
                }

                break;
            case DecoderConnectionType.Ethernet:
                if (newDecoder.IsEthernetAvailable)
                {
                    return DecoderConnectionType.Ethernet;
                }

                break;
            case DecoderConnectionType.BluetoothSmart:
                if (newDecoder.IsBluetoothSmartAvailable)
                {
                    return DecoderConnectionType.BluetoothSmart;
                }

                break;
            case DecoderConnectionType.USBDirect:
                if (newDecoder.IsUSBDirectAvailable)
                {
                    return DecoderConnectionType.USBDirect;
                }
                break;
        }

        if (newDecoder.IsUSBSerialAvailable)
        {
            return DecoderConnectionType.USBSerial;
        }
        if (newDecoder.IsEthernetAvailable)
        {
            return DecoderConnectionType.Ethernet;
        }
        if (newDecoder.IsBluetoothSmartAvailable)
        {
            return DecoderConnectionType.BluetoothSmart;
        }
        if (newDecoder.IsUSBDirectAvailable)
        {
            return DecoderConnectionType.USBDirect;
        }

        return DecoderConnectionType.Ethernet;
    }

    #endregion

    #region Delta5Decoder

    /// <summary>
    /// Each Delta5 helper sends back the value already stored on the decoder object, so editing a
    /// property and sending it are two separate steps.
    /// </summary>
    private void IDelta5SetCalibrationThreshold()
    {
        if (_selectedDelta5Decoder == null)
            return;

        _selectedDelta5Decoder.SetCalibrationThreshold(_selectedDelta5Decoder.CalibrationThreshold);
    }

    private void IDelta5SetCalibrationOffset()
    {
        if (_selectedDelta5Decoder == null)
            return;

        _selectedDelta5Decoder.SetCalibrationOffset(_selectedDelta5Decoder.CalibrationOffset);
    }

    private void IDelta5SetTriggerThreshold()
    {
        if (_selectedDelta5Decoder == null)
            return;

        _selectedDelta5Decoder.SetTriggerThreshold(_selectedDelta5Decoder.TriggerThreshold);
    }

    #endregion

    #region ImmersionRCLapRFDecoder

    private void IImmersionRCLapRFGetRFSettings()
    {
        if (_selectedImmersionRCLapRFDecoder == null)
            return;

        _selectedImmersionRCLapRFDecoder.GetRFSettings();
    }

    /// <summary>
    /// Band "Co" maps to null, which makes the sync command fall back to the raw frequency; any
    /// other band passes through unchanged.
    /// </summary>
    private string ConvertFPVFrequencyBandToImmersionRCLapRFEventTrackerBand(string band)
    {
        if (band == "Co")
        {
            return null;
        }
        return band;
    }

    #endregion

    #region CalraTia

    /// <summary>
    /// Sends all eight current flags, read back through the properties, in one call.
    /// </summary>
    private void SetSensorsEnabled()
    {
        if (_selectedCalraTia == null)
            return;

        _selectedCalraTia.SetSensorsEnabled(IsLeftLaneStagingLineEnabled, IsLeftLaneSixtyFootLineEnabled, IsLeftLaneMidLineEnabled, IsLeftLaneSpeedTrapLineEnabled, IsRightLaneStagingLineEnabled, IsRightLaneSixtyFootLineEnabled, IsRightLaneMidLineEnabled, IsRightLaneSpeedTrapLineEnabled);
    }

    #endregion

    #region TestDecoder

    /// <summary>
    /// Stamps the passing with TimeHelper.MicrosecondsUTCNow at the moment the command runs and
    /// sends slot 1's type, number and car ID; the next three helpers do the same for slots 2 to 4.
    /// </summary>
    private void ITestDecoderSendTransponderNumber()
    {
        if (_selectedTestDecoder == null)
            return;

        _selectedTestDecoder.SendTransponderNumber(TimeHelper.MicrosecondsUTCNow, TransponderType, TransponderNumber, CarID);
    }

    private void ITestDecoderSendTransponderNumber2()
    {
        if (_selectedTestDecoder == null)
            return;

        _selectedTestDecoder.SendTransponderNumber(TimeHelper.MicrosecondsUTCNow, TransponderType2, TransponderNumber2, CarID2);
    }

    private void ITestDecoderSendTransponderNumber3()
    {
        if (_selectedTestDecoder == null)
            return;

        _selectedTestDecoder.SendTransponderNumber(TimeHelper.MicrosecondsUTCNow, TransponderType3, TransponderNumber3, CarID3);
    }

    private void ITestDecoderSendTransponderNumber4()
    {
        if (_selectedTestDecoder == null)
            return;

        _selectedTestDecoder.SendTransponderNumber(TimeHelper.MicrosecondsUTCNow, TransponderType4, TransponderNumber4, CarID4);
    }

    private void ITestDecoderSendVideoFrequency()
    {
        if (_selectedTestDecoder == null)
            return;

        // Sends the band, channel and frequency of SelectedFPVFrequency.
        _selectedTestDecoder.SendVideoFrequency(SelectedFPVFrequency.Band, SelectedFPVFrequency.Channel, SelectedFPVFrequency.Frequency);
    }

    private void ITestDecoderSendLaneNumber()
    {
        if (_selectedTestDecoder == null)
            return;

        _selectedTestDecoder.SendLaneNumber(LaneNumber);
    }

    private void ITestDecoderSendLightType()
    {
        if (_selectedTestDecoder == null)
            return;

        // Sends the staged light type together with its lane number.
        _selectedTestDecoder.SendLightInfo(LightType, LightLaneNumber);
    }

    #endregion

    #region TBSEventTrackerDecoder

    /// <summary>
    /// Translates the two combined band names to a single letter, C/E to E and D/F to F; any other
    /// band is returned unchanged.
    /// </summary>
    private string ConvertFPVFrequencyBandToTBSEventTrackerBand(string band)
    {
        switch (band)
        {
            case "C/E":
                return "E";
            case "D/F":
                return "F";
            default:
                return band;
        }
    }

    private void ITBSEventTrackerDecoderCalibrateZero()
    {
        if (_selectedTBSEventTrackerDecoder == null)
            return;

        _selectedTBSEventTrackerDecoder.CalibrateZero();
    }

    /// <summary>
    /// Turns the radio flags into RssiSelection 0, 1 or 2. The checks run in order, so a later true
    /// flag wins, wide over medium over narrow; with none true nothing is written, and an equal
    /// value is not written again.
    /// </summary>
    private void ITBSEventTrackerDecoderUpdateRssiSelection()
    {
        if (_selectedTBSEventTrackerDecoder == null)
            return;

        long? rssiSelectionValue = null;
        if (_isNarrow)
        {
            rssiSelectionValue = 0;
        }
        if (_isMedium)
        {
            rssiSelectionValue = 1;
        }
        if (_isWide)
        {
            rssiSelectionValue = 2;
        }

        if (!rssiSelectionValue.HasValue)
            return;

        if (_selectedTBSEventTrackerDecoder.RssiSelection != rssiSelectionValue.Value)
        {
            _selectedTBSEventTrackerDecoder.RssiSelection = rssiSelectionValue.Value;
        }
    }

    private void ITBSEventTrackerDecoderSave()
    {
        if (_selectedTBSEventTrackerDecoder == null)
            return;

        _selectedTBSEventTrackerDecoder.SaveAllData();
    }

    private void ITBSEventTrackerDecoderReboot()
    {
        if (_selectedTBSEventTrackerDecoder == null)
            return;

        _selectedTBSEventTrackerDecoder.RebootEventTracker();
    }

    #endregion 

    #endregion

    #region IDataErrorInfo Members

    /// <summary>
    /// No object-level error; all messages come per property.
    /// </summary>
    public string Error => string.Empty;

    /// <summary>
    /// The view asks this indexer for each bound property name.
    /// </summary>
    public string this[string propertyName] => ValidateProperty(propertyName);

    /// <summary>
    /// Returns an empty string for valid values, for property names not listed, and for every name
    /// when no decoder is selected.
    /// </summary>
    public string ValidateProperty(string propertyName)
    {
        var result = string.Empty;

        if (_selectedDecoder == null)
            return string.Empty;

        switch (propertyName)
        {
            case "Name":
                if (string.IsNullOrEmpty(Name))
                {
                    result = "Name must be supplied";
                }
                break;

            // The port must be non-blank and appear in the latest scan, so a port stored earlier
            // but not present now is flagged.
            case "PortName":
                if (string.IsNullOrWhiteSpace(PortName))
                    result = "A Serial/USB port must be selected";
                else if (!_portNames.Where(x => x == PortName).Any())
                    result = "A Serial/USB port must be selected";
                break;

            case "IPAddress":           
                // Null and unparsable text get different messages; an empty string reaches
                // TryParse and is reported as invalid. TryParse also accepts IPv6 and shortened
                // numeric forms.
                if (_selectedDecoder.IPAddress == null)
                {
                    result = "IP Address must be supplied";
                }
                else
                {
                    var address = System.Net.IPAddress.None;
                    if (!System.Net.IPAddress.TryParse(_selectedDecoder.IPAddress, out address))
                    {
                        result = "IP Address must be valid";
                    }
                }
                break;

            case "BluetoothSmartName":
                // Reads through the getter, which builds an entry from the decoder's stored
                // details when none is cached.
                if (SelectedBluetoothSmartDevice is null)
                {
                    result = "A Bluetooth Smart name must be selected";
                }
                break;

            case "SelectedGPSTimeline":
                // Checks the timeline selected in the GPS options.
                if (SelectedTrackGPSTimeline is null)
                {
                    result = "A GPS Timeline must be selected";
                }
                break;

            case "LightLaneNumber":
                // Lane numbers start at 1, so 0 and negatives are flagged.
                if (LightLaneNumber < 1)
                {
                    result = "Light lane number must be valid.";
                }
                break;

            case "LaneNumber":
                if (LaneNumber < 1)
                {
                    result = "Lane number must be valid.";
                }
                break;

            case "SpeedTrapBeforeLengthMeters":
                // Null is allowed; otherwise the value must lie from 0 to 99999.999. For example 0
                // and 250 pass, while -0.5 and 100000 are flagged.
                if (SpeedTrapBeforeLengthMeters != null && SpeedTrapBeforeLengthMeters < 0)
                {
                    result = "Speed trap distance must be blank or greater than 0.";
                }
                else if (SpeedTrapBeforeLengthMeters != null && SpeedTrapBeforeLengthMeters > (decimal)99999.999)
                {
                    result = "Speed trap distance must be blank or greater than 0.";
                }
                break;

            case "AutomatedTransponderNumber1":
                // Numbers below 1000 are flagged; the fallback of 1234567 passes.
                if (AutomatedTransponderNumber1 < 1000)
                {
                    result = "Transponder number 1 must be valid.";
                }
                break;

            case "AutomatedTransponderNumber1IntervalSeconds":
                // Intervals must be at least one second.
                if (AutomatedTransponderNumber1IntervalSeconds < 1)
                {
                    result = "Transponder number 1 interval must be greater than 0.";
                }
                break;

            case "AutomatedTransponderNumber2":
                if (AutomatedTransponderNumber2 < 1000)
                {
                    result = "Transponder number 2 must be valid.";
                }
                break;

            case "AutomatedTransponderNumber2IntervalSeconds":
                if (AutomatedTransponderNumber2IntervalSeconds < 1)
                {
                    result = "Transponder number 2 interval must be greater than 0.";
                }
                break;

            case "AutomatedTransponderNumber3":
                if (AutomatedTransponderNumber3 < 1000)
                {
                    result = "Transponder number 3 must be valid.";
                }
                break;

            case "AutomatedTransponderNumber3IntervalSeconds":
                if (AutomatedTransponderNumber3IntervalSeconds < 1)
                {
                    result = "Transponder number 3 interval must be greater than 0.";
                }
                break;

            case "AutomatedTransponderNumber4":
                if (AutomatedTransponderNumber4 < 1000)
                {
                    result = "Transponder number 4 must be valid.";
                }
                break;

            case "AutomatedTransponderNumber4IntervalSeconds":
                if (AutomatedTransponderNumber4IntervalSeconds < 1)
                {
                    result = "Transponder number 4 interval must be greater than 0.";
                }
                break;

            case "AutomatedLaneNumber1":
                // Automated lane numbers must be at least 1.
                if (AutomatedLaneNumber1 < 1)
                {
                    result = "Lane number 1 must be valid.";
                }
                break;

            case "AutomatedLaneNumber2":
                if (AutomatedLaneNumber2 < 1)
                {
                    result = "Lane number 2 must be valid.";
                }
                break;
        }

        // Empty when no case matched or the checked value was valid.
        return result;
    }

    #endregion          
}
