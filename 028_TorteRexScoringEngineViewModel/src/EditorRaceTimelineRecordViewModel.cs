/*
 * One entry on the race editor's timeline (a start, finish, end, lap, restart, shutout, flag or
 * light), together with the settings the view uses to draw and edit it. Each of the three
 * constructors sets the inherited type, flag, light, lane and time. SetTypeParameters then maps
 * the type, plus the flag or light kind, to a background colour, drag and drop permissions,
 * whether a flag may be added there and whether the entry may be deleted. Apart from IsLapCounter,
 * the properties declared here are read-only and fixed at construction. Deleting an entry removes
 * it from the owning editor's list and recalculates the race.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorRaceTimelineRecordViewModel : RaceTimelineRecordViewModel
    {
        #region Fields
        /// <summary>
        /// Owner whose EditorRaceTimelineRecordViewModels list holds this entry and whose
        /// RecalculateRace runs after a delete.
        /// </summary>
        private EditorRaceEditorViewModel _editorRaceEditorViewModel;
        
        private bool _isLapCounter;
        /// <summary>
        /// The car and driver details are filled only by the general constructor. The flag and
        /// light constructors leave them null.
        /// </summary>
        private string _number;
        private string _primaryColor;
        private string _secondaryColor;
        private long? _manualNumber;
        private long? _transponderNumber;
        private long? _carID;
        private long? _videoFrequency;

        private bool _isDriverAssignedToTransponder;


        /// <summary>
        /// Set by SetTypeParameters from the record type. These drive the entry's background and
        /// which drag, drop, add-flag and delete actions the view offers.
        /// </summary>
        private string _displayText;
        private string _backgroundColor;
        private bool _allowDrag;
        private bool _allowDrop;
        private bool _isAddFlagHereAvailable;
        private bool _isDeleteAvailable;


        private CommandStub _deleteCommand;
        #endregion

        #region Properties


        /// <summary>
        /// The only settable property in this class. It raises a change notice only when the value
        /// actually differs.
        /// </summary>
        public bool IsLapCounter { get { return _isLapCounter; } set { if (_isLapCounter != value) { _isLapCounter = value; NotifyPropertyChanged("IsLapCounter"); } } }

        public string Number
        {
            get { return _number; }
        }

        public string PrimaryColor
        {
            get
            {
                // A null, empty or whitespace colour falls back to "Transparent", so a colour
                // binding always receives a usable value.
                if (String.IsNullOrWhiteSpace(_primaryColor))
                {
                    return "Transparent";
                }
                return _primaryColor;
            }
        }

        public string SecondaryColor
        {
            get
            {
                // Same fallback for the secondary colour.
                if (String.IsNullOrWhiteSpace(_secondaryColor))
                {
                    return "Transparent";
                }
                return _secondaryColor;
            }
        }

        public long? ManualNumber
        {
            get { return _manualNumber; }
        }
 
        public long? TransponderNumber
        {
            get { return _transponderNumber; }
        }

        public long? CarID
        {
            get { return _carID; }
        }

        public long? VideoFrequency
        {
            get { return _videoFrequency; }
        }

        public bool IsDriverAssignedToTransponder
        {
            get { return _isDriverAssignedToTransponder; }
        }

        public string DisplayText
        {
            get { return _displayText; }
        }

        public string BackgroundColor
        {
            get { return _backgroundColor; }
        }

        public bool AllowDrag { get { return _allowDrag; } }

        public bool AllowDrop { get { return _allowDrop; } }

        public bool IsAddFlagHereAvailable
        {
            get { return _isAddFlagHereAvailable; }
        }

        public bool IsDeleteAvailable
        {
            get { return _isDeleteAvailable; }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// General constructor for records that are not flags or lights. Because SetTypeParameters
        /// receives null for both the flag and light kinds, a Flag or Light type passed here gets
        /// none of the flag- or light-specific settings.
        /// </summary>
        public EditorRaceTimelineRecordViewModel(EditorRaceEditorViewModel editorRaceEditorViewModel, TimelineRecordType timelineRecordType, long microsecondsUTC, bool isLapCounter, string number, string primaryColor, string secondaryColor, long? manualNumber, long? transponderNumber, long? carID, long? videoFrequency, long? laneNumber, bool isDriverAssignedToTransponder, string displayText)
        {
            _editorRaceEditorViewModel = editorRaceEditorViewModel;

            TimelineRecordType = timelineRecordType;
            SetTypeParameters(TimelineRecordType, null, null);
            FlagType = null;
            LightType = null;
            LaneNumber = laneNumber;
            MicrosecondsUTC = microsecondsUTC;

            _isLapCounter = isLapCounter;
            _number = number;
            _primaryColor = primaryColor;
            _secondaryColor = secondaryColor;
            _manualNumber = manualNumber;
            _transponderNumber = transponderNumber;
            _carID = carID;
            _videoFrequency = videoFrequency;
            _isDriverAssignedToTransponder = isDriverAssignedToTransponder;
            // Assigned after SetTypeParameters, so DisplayText shows the caller's text. The
            // non-flag, non-light cases never set the label anyway.
            _displayText = displayText;
        }

        /// <summary>
        /// Flag entry, with no lane and no car details. The flag kind is passed to
        /// SetTypeParameters, which also sets a label such as "Yellow Flag". This constructor never
        /// assigns _displayText, so that label is kept.
        /// </summary>
        public EditorRaceTimelineRecordViewModel(EditorRaceEditorViewModel editorRaceEditorViewModel, FlagType flagType, long microsecondsUTC)
        {
            _editorRaceEditorViewModel = editorRaceEditorViewModel;

            TimelineRecordType = TimelineRecordType.Flag;
            SetTypeParameters(TimelineRecordType, flagType, null);
            FlagType = flagType;
            LightType = null;
            LaneNumber = null;
            MicrosecondsUTC = microsecondsUTC;


            // Flag and light entries are always marked as lap counters.
            _isLapCounter = true;
            _number = null;
            _primaryColor = null;
            _secondaryColor = null;
            _manualNumber = null;
            _transponderNumber = null;
            _carID = null;
            _videoFrequency = null;
            _isDriverAssignedToTransponder = false;
        }


        /// <summary>
        /// Light entry, built the same way as a flag entry but with a required lane number. Its
        /// label, such as "Green Light", comes from SetTypeParameters.
        /// </summary>
        public EditorRaceTimelineRecordViewModel(EditorRaceEditorViewModel editorRaceEditorViewModel, LightType lightType, long laneNumber, long microsecondsUTC)
        {
            _editorRaceEditorViewModel = editorRaceEditorViewModel;

            TimelineRecordType = TimelineRecordType.Light;
            SetTypeParameters(TimelineRecordType, null, lightType);
            FlagType = null;
            LightType = lightType;
            LaneNumber = laneNumber;
            MicrosecondsUTC = microsecondsUTC;

            _isLapCounter = true;
            _number = null;
            _primaryColor = null;
            _secondaryColor = null;
            _manualNumber = null;
            _transponderNumber = null;
            _carID = null;
            _videoFrequency = null;
            _isDriverAssignedToTransponder = false;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Maps a record type to its view settings. Start, FinishFirst and End accept drops and
        /// offer adding a flag. Flags and lights can be dragged and deleted and carry their own
        /// label. Lap entries can be dragged but accept no drops. Restart, MarkShutoutLap and any
        /// other type are fixed in place. Only flags and lights can be deleted.
        /// </summary>
        private void SetTypeParameters(TimelineRecordType raceTimelineRecordLiveType, FlagType? flagType, LightType? lightType)
        {
            switch (raceTimelineRecordLiveType)
            {
                case TimelineRecordType.Start:
                    _backgroundColor = "White";
                    // A start can be dragged only when no driver is assigned to the transponder,
                    // judged by the value of _isDriverAssignedToTransponder when this method runs.
                    _allowDrag = !_isDriverAssignedToTransponder;
                    _allowDrop = true;
                    _isAddFlagHereAvailable = true;
                    _isDeleteAvailable = false;
                    break;
                case TimelineRecordType.FinishFirst:
                    _backgroundColor = "White";
                    _allowDrag = true;
                    _allowDrop = true;
                    _isAddFlagHereAvailable = true;
                    _isDeleteAvailable = false;
                    break;
                case TimelineRecordType.End:
                    _backgroundColor = "White";
                    _allowDrag = true;
                    _allowDrop = true;
                    _isAddFlagHereAvailable = true;
                    _isDeleteAvailable = false;
                    break;
                case TimelineRecordType.Flag:
                    // A null flag kind, or a kind not listed below, leaves every setting at its
                    // current value. On a new object that means a null background and all
                    // permissions false.
                    if (flagType != null)
                    {
                        switch (flagType.Value)
                        {
                            case TorteRex.TimingEngine.Enums.FlagType.PurpleFlag:
                                _backgroundColor = "#B19CD9";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Purple Flag";
                                break;
                            case TorteRex.TimingEngine.Enums.FlagType.GreenFlag:
                                _backgroundColor = "LightGreen";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Green Flag";
                                break;
                            case TorteRex.TimingEngine.Enums.FlagType.YellowFlag:
                                _backgroundColor = "Yellow";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Yellow Flag";
                                break;
                            case TorteRex.TimingEngine.Enums.FlagType.RedFlag:
                                _backgroundColor = "Red";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Red Flag";
                                break;
                            case TorteRex.TimingEngine.Enums.FlagType.WhiteFlag:
                                _backgroundColor = "White";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "White Flag";
                                break;
                            case TorteRex.TimingEngine.Enums.FlagType.CheckeredFlag:
                                _backgroundColor = "Gray";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Checkered Flag";
                                break;
                        }
                    }

                    break;
                case TimelineRecordType.Light:
                    // Only green and yellow lights have settings here; a null or any other light
                    // kind leaves the fields unchanged.
                    if (lightType != null)
                    {
                        switch (lightType.Value)
                        {
                            case TorteRex.TimingEngine.Enums.LightType.Green:
                                _backgroundColor = "Green";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Green Light";
                                break;
                            case TorteRex.TimingEngine.Enums.LightType.Yellow:
                                _backgroundColor = "Yellow";
                                _allowDrag = true;
                                _allowDrop = false;
                                _isAddFlagHereAvailable = false;
                                _isDeleteAvailable = true;
                                _displayText = "Yellow Light";
                                break;
                        }
                    }

                    break;
                // Lap entries use the same background as the green flag but cannot be dropped on
                // or deleted.
                case TimelineRecordType.Lap:
                    _backgroundColor = "LightGreen";
                    _allowDrag = true;
                    _allowDrop = false;
                    _isAddFlagHereAvailable = false;
                    _isDeleteAvailable = false;
                    break;
                // Restart entries are locked: they cannot be dragged, accept no drops, offer no
                // flag insertion and cannot be deleted.
                case TimelineRecordType.Restart:
                    _backgroundColor = "Pink";
                    _allowDrag = false;
                    _allowDrop = false;
                    _isAddFlagHereAvailable = false;
                    _isDeleteAvailable = false;
                    break;
                case TimelineRecordType.MarkShutoutLap:
                    _backgroundColor = "LightGreen";
                    _allowDrag = false;
                    _allowDrop = false;
                    _isAddFlagHereAvailable = false;
                    _isDeleteAvailable = false;
                    break;
                // Any type not listed above becomes a plain white, fully locked entry.
                default:
                    _backgroundColor = "White";
                    _allowDrag = false;
                    _allowDrop = false;
                    _isAddFlagHereAvailable = false;
                    _isDeleteAvailable = false;
                    break;
            }
        }

        #endregion


        #region EditorRaceTimelineRecord Commands

        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                // Built on first access, with the handler attached only once.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new CommandStub();
                    _deleteCommand.OnExecuting += deleteCommand_OnExecuting;
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// Removes this entry first so that RecalculateRace works from the list without it.
        /// Swapping the two calls would recalculate with the deleted entry still present. The
        /// method is public, so it can also be called directly rather than through DeleteCommand.
        /// </summary>
        public void deleteCommand_OnExecuting(object parameter)
        {
            _editorRaceEditorViewModel.EditorRaceTimelineRecordViewModels.Remove(this);

            _editorRaceEditorViewModel.RecalculateRace();
        }

        #endregion
    }
}
