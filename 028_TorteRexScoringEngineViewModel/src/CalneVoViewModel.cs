/*
 * Backs a settings and progress screen for the CalneVo sync integration. Integration on/off, the
 * API key and the sync speed are passed straight through to ScoringEngineGlobal and its
 * CalneVoWorker. The worker's sync counts become widths for a two-layer progress bar. Initialize
 * takes a baseline count of pending syncs and subscribes to the worker's SyncStatusChanged and
 * SyncUpdate events; each handler hops onto the UI dispatcher and recomputes colours and widths.
 * NavigateAway removes those subscriptions, which otherwise keep this instance referenced by the
 * worker. Three commands open help, queue the selected event for re-sync, or delete every pending
 * sync record; status changes are also reported to the owning FenteToViewModel.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel;

public class CalneVoViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
{
    private FenteToViewModel _fenteToViewModel;
    private bool _showErrorButtons;
    /// <summary>
    /// Baseline of syncs left, taken in Initialize and retaken in CalculateCalneVoSyncsWidth
    /// whenever the live count climbs above it; every fraction on the bar is measured against this
    /// number.
    /// </summary>
    private long _calneVoSyncsInitially;
    private long _calneVoSyncsCompleted;
    /// <summary>
    /// Latest count of syncs still pending, copied from the worker on each SyncUpdate.
    /// </summary>
    private long _calneVoSyncsLeft;
    private long _calneVoSyncsInProgress;
    private long _percentageComplete;
    /// <summary>
    /// Full width set through ProgressBarWidth; both bar layers are scaled from it.
    /// </summary>
    private long _progressBarWidth;
    private long _progressBarCompletedPlusInProgressWidth;
    private string _progressBayCompletedPlusInProgressColor;
    private long _progressBarCompletedWidth;
    private CommandStub _getHelpCommand;
    private CommandStub _reSyncCurrentEventCommand;
    private CommandStub _clearSyncQueueCommand;
    /// <summary>
    /// Derived from ErrorMessage, so it is false while the worker is missing or the integration is
    /// off, even if the worker holds an error.
    /// </summary>
    public bool IsErrorState => !string.IsNullOrWhiteSpace(ErrorMessage);
    /// <summary>
    /// Nothing calls NotifyPropertyChanged when the worker's message changes, so
    /// SetStatusPlusStatusColors and StatusChanged raise it explicitly for bindings to re-read.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            if (ScoringEngineGlobal.CalneVoWorker == null)
            {
                return string.Empty;
            }
            if (!IsIntegrationOn)
            {
                return string.Empty;
            }
            return ScoringEngineGlobal.CalneVoWorker.ErrorMessage;
        }
    }
    public bool ShowErrorButtons
    {
        get => _showErrorButtons;
        set
        {
            if (_showErrorButtons != value)
            {
                _showErrorButtons = value;
                NotifyPropertyChanged("ShowErrorButtons");
            }
        }
    }
    /// <summary>
    /// The flag lives in ScoringEngineGlobal, so it is shared rather than owned by this view model.
    /// A change starts or stops the worker and then runs StatusChanged, so error bindings and the
    /// parent view model see the new state.
    /// </summary>
    public bool IsIntegrationOn
    {
        get => ScoringEngineGlobal.CalneVoIsIntegrationOn;
        set
        {
            if (ScoringEngineGlobal.CalneVoIsIntegrationOn != value)
            {
                ScoringEngineGlobal.CalneVoIsIntegrationOn = value;
                NotifyPropertyChanged("IsIntegrationOn");
                if (value)
                {
                    CalneVoHelper.TurnOnWorker(true);
                }
                else
                {
                    CalneVoHelper.TurnOffWorker();
                }
                StatusChanged();
            }
        }
    }
    /// <summary>
    /// Stored in ScoringEngineGlobal with no validation; notification fires only when the value
    /// actually differs.
    /// </summary>
    public string APIKey
    {
        get => ScoringEngineGlobal.CalneVoAPIKey;
        set
        {
            if (ScoringEngineGlobal.CalneVoAPIKey != value)
            {
                ScoringEngineGlobal.CalneVoAPIKey = value;
                NotifyPropertyChanged("APIKey");
            }
        }
    }
    public long CalneVoSyncsInitially
    {
        get => _calneVoSyncsInitially;
        set
        {
            if (_calneVoSyncsInitially != value)
            {
                _calneVoSyncsInitially = value;
                NotifyPropertyChanged("CalneVoSyncsInitially");
            }
        }
    }
    public long CalneVoSyncsCompleted
    {
        get
        {
            // Hides a negative interim value from bindings.
            if (_calneVoSyncsCompleted < 0)
            {
                return 0;
            }
            return _calneVoSyncsCompleted;
        }
        // The raw, possibly negative value is stored; CalculateCalneVoSyncsWidth relies on reading
        // it through the backing field.
        set
        {
            if (_calneVoSyncsCompleted != value)
            {
                _calneVoSyncsCompleted = value;
                NotifyPropertyChanged("CalneVoSyncsCompleted");
            }
        }
    }
    /// <summary>
    /// Changing the width immediately rescales both bar layers against the current counts.
    /// </summary>
    public long ProgressBarWidth
    {
        get => _progressBarWidth;
        set
        {
            if (_progressBarWidth != value)
            {
                _progressBarWidth = value;
                NotifyPropertyChanged("ProgressBarWidth");
                CalculateCalneVoSyncsWidth();
            }
        }
    }
    /// <summary>
    /// Outer layer, covering completed plus in-progress syncs; it is drawn in the status colour.
    /// </summary>
    public long ProgressBarCompletedPlusInProgressWidth
    {
        get => _progressBarCompletedPlusInProgressWidth;
        set
        {
            if (_progressBarCompletedPlusInProgressWidth != value)
            {
                _progressBarCompletedPlusInProgressWidth = value;
                NotifyPropertyChanged("ProgressBarCompletedPlusInProgressWidth");
            }
        }
    }
    /// <summary>
    /// Holds a colour name string chosen by SetStatusPlusStatusColors from the worker's status.
    /// </summary>
    public string ProgressBarCompletedPlusInProgressColor
    {
        get => _progressBayCompletedPlusInProgressColor;
        set
        {
            if (_progressBayCompletedPlusInProgressColor != value)
            {
                _progressBayCompletedPlusInProgressColor = value;
                NotifyPropertyChanged("ProgressBarCompletedPlusInProgressColor");
            }
        }
    }
    /// <summary>
    /// Inner layer, covering completed syncs only.
    /// </summary>
    public long ProgressBarCompletedWidth
    {
        get => _progressBarCompletedWidth;
        set
        {
            if (_progressBarCompletedWidth != value)
            {
                _progressBarCompletedWidth = value;
                NotifyPropertyChanged("ProgressBarCompletedWidth");
            }
        }
    }
    public int SyncSpeed
    {
        // Requires CalneVoWorker to be non-null, unlike ErrorMessage, which checks for null.
        get => ScoringEngineGlobal.CalneVoWorker.SyncSpeed;
        // After notifying, the new speed is also passed to CalneVoHelper.MatchCloudSyncSpeed.
        set
        {
            if (ScoringEngineGlobal.CalneVoWorker.SyncSpeed != value)
            {
                ScoringEngineGlobal.CalneVoWorker.SyncSpeed = value;
                NotifyPropertyChanged("SyncSpeed");
                CalneVoHelper.MatchCloudSyncSpeed(value);
            }
        }
    }
    /// <summary>
    /// Initialize reads ScoringEngineGlobal.CalneVoWorker directly, so the worker must already
    /// exist when this is constructed.
    /// </summary>
    public CalneVoViewModel(FenteToViewModel fenteToViewModel)
    {
        _fenteToViewModel = fenteToViewModel;
        Initialize();
    }
    public void NavigateTo(object viewNavigationOptions)
    {
    }
    public void RefreshTo()
    {
    }
    /// <summary>
    /// Must be paired with construction; without it the worker's events keep calling into this
    /// instance after the screen closes.
    /// </summary>
    public void NavigateAway()
    {
        ScoringEngineGlobal.CalneVoWorker.SyncStatusChanged -= CalneVoWorker_SyncStatusChanged;
        ScoringEngineGlobal.CalneVoWorker.SyncUpdate -= CalneVoWorker_SyncUpdate;
    }
    /// <summary>
    /// Each command is created lazily once, and its handler is attached only on that first
    /// creation.
    /// </summary>
    public ICommand GetHelpCommand
    {
        get
        {
            if (_getHelpCommand == null)
            {
                _getHelpCommand = new CommandStub();
                _getHelpCommand.OnExecuting += getHelpCommand_OnExecuting;
            }
            return _getHelpCommand;
        }
    }
    private void getHelpCommand_OnExecuting(object parameter)
    {
        ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help, null);
    }
    public ICommand ReSyncCurrentEventCommand
    {
        get
        {
            if (_reSyncCurrentEventCommand == null)
            {
                _reSyncCurrentEventCommand = new CommandStub();
                _reSyncCurrentEventCommand.OnExecuting += reSyncCurrentEventCommand_OnExecuting;
            }
            return _reSyncCurrentEventCommand;
        }
    }
    /// <summary>
    /// Refuses to queue when no event is selected or the event has no CalneVoRaceID; otherwise the
    /// queue call is wrapped in waiting and available notifications.
    /// </summary>
    private void reSyncCurrentEventCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            ScoringEngineGlobal.ShowErrorMessage("Re-Sync Current Event", "No event is currently selected.");
            return;
        }
        if (ScoringEngineGlobal.SelectedEvent.CalneVoRaceID.HasValue == false)
        {
            ScoringEngineGlobal.ShowErrorMessage("Re-Sync Current Event", "The current event selected is not a CalneVo event and can not be re-synced.");
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        CalneVoHelper.QueueEventToCalneVo(ScoringEngineGlobal.SelectedEvent.LID);
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Re-Sync Current Event", "The current event has been queued up for re-syncing");
    }
    public ICommand ClearSyncQueueCommand
    {
        get
        {
            if (_clearSyncQueueCommand == null)
            {
                _clearSyncQueueCommand = new CommandStub();
                _clearSyncQueueCommand.OnExecuting += clearSyncQueueCommand_OnExecuting;
            }
            return _clearSyncQueueCommand;
        }
    }
    /// <summary>
    /// Nothing is deleted unless the user answers yes; then all sync records are removed through
    /// the DataManager.
    /// </summary>
    private void clearSyncQueueCommand_OnExecuting(object parameter)
    {
        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Clear Sync Queue", "Clearing the sync queue deletes all pending records to send to CalneVo.  If you wish to sync an event to CalneVo in the future you will need to manually re-sync the event.  Continue?"))
        {
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        ScoringEngineGlobal.DataManager.DeleteCalneVoSyncsAll();
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Clear Sync Queue", "All CalneVo sync records have been deleted.");
    }
    /// <summary>
    /// The baseline is read on the dispatcher thread. With completed set to 0 and left equal to the
    /// baseline, the bar starts empty, or full when the baseline is 0. Widths are computed before
    /// subscribing, so the first event finds consistent state.
    /// </summary>
    private void Initialize()
    {
        ScoringEngineGlobal.App.Dispatcher.Invoke(() => _calneVoSyncsInitially = CalneVoHelper.GetCalneVoSyncsLeft());
        _calneVoSyncsCompleted = 0;
        _calneVoSyncsLeft = _calneVoSyncsInitially;
        _calneVoSyncsInProgress = ScoringEngineGlobal.CalneVoWorker.CalneVoSyncsInProgress;
        CalculateCalneVoSyncsWidth();
        SetStatusPlusStatusColors();
        ScoringEngineGlobal.CalneVoWorker.SyncStatusChanged += CalneVoWorker_SyncStatusChanged;
        ScoringEngineGlobal.CalneVoWorker.SyncUpdate += CalneVoWorker_SyncUpdate;
    }
    /// <summary>
    /// Off maps to White, Error and Fatal to Red, and every other status to Yellow.
    /// </summary>
    private void SetStatusPlusStatusColors()
    {
        switch (ScoringEngineGlobal.CalneVoWorker.CalneVoStatus)
        {
            case CalneVoStatus.Off:
                ProgressBarCompletedPlusInProgressColor = "White";
                break;
            case CalneVoStatus.Error:
            case CalneVoStatus.Fatal:
                ProgressBarCompletedPlusInProgressColor = "Red";
                break;
            default:
                ProgressBarCompletedPlusInProgressColor = "Yellow";
                break;
        }
        NotifyPropertyChanged("ErrorMessage");
    }
    /// <summary>
    /// Decimal division keeps fractions before flooring. Example: baseline 40, left 30, in progress
    /// 5, width 200 gives completed 10, percentage floor(10/40*100)=25, outer floor(15/40*200)=75
    /// and inner floor(10/40*200)=50.
    /// </summary>
    private void CalculateCalneVoSyncsWidth()
    {
        CalneVoSyncsCompleted = _calneVoSyncsInitially - _calneVoSyncsLeft;
        // Reads the backing field, because the getter clamps at zero, so this branch fires when a
        // new baseline has to be taken.
        if (_calneVoSyncsCompleted < 0)
        {
            // Example: baseline 40 but 50 now left gives completed -10; a fresh baseline is read,
            // say 50, so completed becomes 0 and the bar restarts from empty.
            CalneVoSyncsInitially = CalneVoHelper.GetCalneVoSyncsLeft();
            CalneVoSyncsCompleted = _calneVoSyncsInitially - _calneVoSyncsLeft;
        }
        if (ScoringEngineGlobal.CalneVoWorker.CalneVoStatus == CalneVoStatus.Off)
        {
            ProgressBarCompletedPlusInProgressWidth = 0;
            if (_calneVoSyncsInitially != 0)
            {
                ProgressBarCompletedWidth = (long)Math.Floor((decimal)_calneVoSyncsCompleted / _calneVoSyncsInitially * _progressBarWidth);
            }
            else
            {
                ProgressBarCompletedWidth = 0;
            }
        }
        // A zero baseline means nothing was queued; this also avoids dividing by zero. It is shown
        // as 100 percent, with both layers at full width.
        if (_calneVoSyncsInitially == 0)
        {
            _percentageComplete = 100;
            ProgressBarCompletedPlusInProgressWidth = ProgressBarWidth;
            ProgressBarCompletedWidth = ProgressBarWidth;
        }
        else
        {
            _percentageComplete = (long)Math.Floor((decimal)_calneVoSyncsCompleted / _calneVoSyncsInitially * 100);
            ProgressBarCompletedPlusInProgressWidth = (long)Math.Floor((decimal)(_calneVoSyncsCompleted + _calneVoSyncsInProgress) / _calneVoSyncsInitially * _progressBarWidth);
            ProgressBarCompletedWidth = (long)Math.Floor((decimal)_calneVoSyncsCompleted / _calneVoSyncsInitially * _progressBarWidth);
        }
    }
    /// <summary>
    /// Refreshes the error bindings and lets FenteToViewModel update its own partner status
    /// display.
    /// </summary>
    private void StatusChanged()
    {
        NotifyPropertyChanged("ErrorMessage");
        NotifyPropertyChanged("IsErrorState");
        _fenteToViewModel.PartnerStatusChanged();
    }
    /// <summary>
    /// Dispatcher.Invoke runs the update synchronously on the UI thread, so the worker's raising
    /// thread waits until colours and widths are refreshed.
    /// </summary>
    private void CalneVoWorker_SyncStatusChanged(object sender, System.EventArgs e)
    {
        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
        {
            SetStatusPlusStatusColors();
            CalculateCalneVoSyncsWidth();
            StatusChanged();
        });
    }
    private void CalneVoWorker_SyncUpdate(object sender, System.EventArgs e)
    {
        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
        {
            // Only the pending and in-progress counts are copied; the baseline stays fixed, so
            // completed grows as the pending count falls.
            _calneVoSyncsLeft = ScoringEngineGlobal.CalneVoWorker.CalneVoSyncsLeft;
            _calneVoSyncsInProgress = ScoringEngineGlobal.CalneVoWorker.CalneVoSyncsInProgress;
            CalculateCalneVoSyncsWidth();
        });
    }
    /// <summary>
    /// IDataErrorInfo is implemented with no rules: Error and every indexer lookup return an empty
    /// string, so no property ever reports a validation error.
    /// </summary>
    public string Error => string.Empty;
    public string this[string propertyName] => ValidateProperty(propertyName);
    public string ValidateProperty(string propertyName) => string.Empty;
}
