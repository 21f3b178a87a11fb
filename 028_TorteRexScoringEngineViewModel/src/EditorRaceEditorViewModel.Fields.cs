using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// The editor's state fields, which its pieces read and write but none of them declares.
    /// </summary>
    public partial class EditorRaceEditorViewModel
    {
        #region Member variables

        private CommandStub _addAdjustmentCommand;
        private FlagType _addFlagFlagType;
        private DateTime _addFlagPCDateTime;
        private CommandStub _addRaceTimelineFlagCommand;
        private CommandStub _addRaceTransponderCommand;
        private CommandStub _addSectorCommand;
        private CommandStub _addStartRaceRaceTimelineFlagCommand;
        private decimal _adjustmentDecimalNumber;
        private AdjustmentFieldType _adjustmentFieldType;
        private long _adjustmentLongNumber;
        private string _adjustmentNotes;
        private AdjustmentType _adjustmentType;
        private long _carID;
        private CommandStub _copyTransponderToClipboardCommand;
        private CommandStub _deleteAllRaceAdjustmentsCommand;
        private CommandStub _deleteDriverRaceAdjustmentsCommand;
        private CommandStub _deleteRaceTimelineFlagCommand;
        private CommandStub _deleteRaceTransponderCommand;
        private CommandStub _downloadRaceFromDecoderCommand;
        private ObservableCollection<EditorRaceEntryViewModel> _editorRaceEntryViewModels;
        private CollectionViewSource _editorRaceEntryViewModelsFlyoutCollectionViewSource;
        private ObservableCollection<EditorRaceLapViewModel> _editorRaceLapViewModels;
        private ObservableCollection<EditorRaceSectorViewModel> _editorRaceSectorViewModels;
        private ObservableCollection<EditorRaceSegmentViewModel> _editorRaceSegmentViewModels;
        private ObservableCollection<EditorRaceTimelineRecordViewModel> _editorRaceTimelineRecordViewModels;
        private CommandStub _importRaceAdjustmentsCommand;
        private string _importRaceAdjustmentsFilePath;
        private CommandStub _importRaceAdjustmentsOpenDialog;
        private CommandStub _importStatusChangesCommand;
        private bool _isAdjustmentDecimalNumberCleared;
        private bool _isLapsSplitsFlyoutVisible;
        private bool _isPassingsFlyoutVisible;
        private bool _isRaceAdjustmentsFlyoutVisible;
        private bool _isRaceStaggeredStart;
        private bool _isTimelineFlyoutVisible;
        private bool _isTrackingDevicesFlyoutVisible;
        private LapSplitFilter _lapSplitFilter;
        private LapSplitType _lapSplitType;
        private DateTime _lastResendPassingReceived;
        private List<PassingRecordViewModel> _manualPassingRecordViewModelsTempBank;
        private CommandStub _notesFlyoutToggleCommand;
        private CommandStub _openTemplatesFolderCommand;
        private CommandStub _overrideAdjustmentCommand;
        private CommandStub _overrideWithEventClassSettingsCommand;
        private ObservableCollection<PassingRecordViewModel> _passingRecordViewModels;
        private long? _passingRecordViewModelsFromMicrosecondsUTC;
        private long? _passingRecordViewModelsToMicrosecondsUTC;
        private CommandStub _passingsFlyoutToggleCommand;
        private CommandStub _pushResultCommand;
        private ObservableCollection<RaceAdjustmentViewModel> _raceAdjustmentViewModels;
        private CommandStub _raceAdjustmentsFlyoutToggleCommand;
        private RaceEntryFlyoutSortingType _raceEntryFlyoutSortingType;
        private ObservableCollection<RaceJokerLaneViewModel> _raceJokerLaneViewModels;
        private CommandStub _raceLapsFlyoutToggleCommand;
        private ObservableCollection<RacePitStopViewModel> _racePitStopViewModels;
        private ObservableCollection<RaceSpeedTrapViewModel> _raceSpeedTrapViewModels;
        private CommandStub _recalculateRaceCommand;
        private CommandStub _refreshFlyoutDriverListCommand;
        private CommandStub _reloadDateTimeRangeFromRaceCommand;
        private CommandStub _reloadRaceCommand;
        private CommandStub _removeHighestSectorCommand;
        private ConcurrentQueue<PassingRecordViewModel> _resendPassingRecordViewModelsQueue;
        private CommandStub _saveEditsCommand;
        private EditorRaceEntryViewModel _selectedEditorRaceEntryViewModel;
        private EditorRaceTimelineRecordViewModel _selectedEditorRaceTimelineRecordViewModel;
        private RaceAdjustmentViewModel _selectedRaceAdjustmentViewModel;
        private RaceTransponderViewModel _selectedRaceTransponderViewModel;
        private CommandStub _settingsFlyoutToggleCommand;
        private CommandStub _smsResultsCommand;
        private CommandStub _sortResultsCommand;
        private CommandStub _subtractAdjustmentCommand;
        private CommandStub _timelineFlyoutToggleCommand;
        private CommandStub _trackingDevicesFlyoutToggleCommand;
        private string _transponderNumber;
        private TransponderType _transponderType;

        #endregion
    }
}
