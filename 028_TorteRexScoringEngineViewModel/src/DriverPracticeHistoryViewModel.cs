/*
 * Lists the selected driver's practice sessions and offers commands on the chosen one. Load
 * rebuilds the list from the data manager, pairing each session with its track and race class. The
 * UI sets SelectedDriverPracticeHistoryItemViewModel, and every command reads it. From there a
 * session can be unassigned from the driver, opened as a report, sent by SMS or opened in the
 * practice editor through a navigation request.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel;

public class DriverPracticeHistoryViewModel : ViewModelBase, IDataErrorInfo
{
    public DriverPracticeHistoryViewModel(DriverViewModel driverViewModel)
    {
        _driverViewModel = driverViewModel;

        // Initialize gives the list a value first; Load then replaces the whole collection.
        Initialize();
        Load();
    }

    //------------------------------------------------------------------------------
    #region Accessor Properties

    public ObservableCollection<DriverPracticeHistoryItemViewModel> DriverPracticeHistoryItemViewModels
    {
        get
        {
            return _driverPracticeHistoryItemViewModels;
        }
        set
        {
            if (_driverPracticeHistoryItemViewModels != value)
            {
                _driverPracticeHistoryItemViewModels = value;
                //----------------------------------------------------------
                this.NotifyPropertyChanged("DriverPracticeHistoryItemViewModels");
            }
        }
    }

    /// <summary>
    /// Set by the view when a row is chosen. Every command handler returns without doing anything
    /// while it is null.
    /// </summary>
    public DriverPracticeHistoryItemViewModel SelectedDriverPracticeHistoryItemViewModel
    {
        get
        {
            return _selectedDriverPracticeHistoryItemViewModel;
        }
        set
        {
            if (_selectedDriverPracticeHistoryItemViewModel != value)
            {
                _selectedDriverPracticeHistoryItemViewModel = value;
                //----------------------------------------------------------
                this.NotifyPropertyChanged("SelectedDriverPracticeHistoryItemViewModel");
            }
        }
    }

    #endregion

    //------------------------------------------------------------------------------
    #region Commands

    public void Load()
    {
        // A fresh collection is assigned through the property, so the view gets a change notice
        // and an empty list even when there is no driver or no session.
        DriverPracticeHistoryItemViewModels = new ObservableCollection<DriverPracticeHistoryItemViewModel>();
        // --
        if (_driverViewModel.SelectedDriver == null)
        {
            return;
        }
        // --
        var practiceSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByDriverLIDOrderByStartMicrosecondsUTCDesc(_driverViewModel.SelectedDriver.LID);
        // --
        if (practiceSessions.Count == 0)
        {
            // No sessions means no track or race class lookups are made.
            return;
        }
        // --
        var tracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(practiceSessions.Select(x => x.TrackLID).ToList());
        // --
        var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
        // --
        foreach (PracticeSession practiceSession in practiceSessions)
        {
            // Tracks are fetched once for all the sessions' track LIDs, and race classes once in
            // full, then each session finds its own by LID. Row order follows the order in which
            // the sessions were returned.
            var track = tracks.Where(x => x.LID == practiceSession.TrackLID).FirstOrDefault();
            // --
            var raceClass = raceClasses.Where(x => x.LID == practiceSession.RaceClassLID).FirstOrDefault();
            // --
            var driverPracticeHistoryItemViewModel = new DriverPracticeHistoryItemViewModel(track!, practiceSession, raceClass);
            DriverPracticeHistoryItemViewModels.Add(driverPracticeHistoryItemViewModel);
        }
    }

    #region UnassignPracticeSessionCommand

    /// <summary>
    /// Each command is built on first access and reused afterwards. Its handler is attached only
    /// once, when the command is created.
    /// </summary>
    public ICommand UnassignPracticeSessionCommand
    {
        get 
        {
            if (_unassignPracticeSessionCommand == null)
            {
                _unassignPracticeSessionCommand = new CommandStub();
                _unassignPracticeSessionCommand.OnExecuting += new CommandStub.ExecutingEventHandler(unassignPracticeSessionCommand_OnExecuting);
            }
            return _unassignPracticeSessionCommand; 
        }
    }

    void unassignPracticeSessionCommand_OnExecuting(object parameter) 
    {
        if (_selectedDriverPracticeHistoryItemViewModel == null)
        {
            return;
        }
        // Verify this:
        var yesNo = ScoringEngineGlobal.ShowYesNoQuestionMessage("Un-Assign Practice Session", string.Format("Are you sure you'd like to remove this practice session from this {0}?", DisplayHelper.DriverDisplay(false, false, false)));
        // Stops when the user answers no to the confirmation.
        if (!yesNo)
        {
            return;
        }
        // --
        var practiceSession = _selectedDriverPracticeHistoryItemViewModel.GetPracticeSession();
        // --
        practiceSession.DriverLID = null;
        // Unassigning clears both the driver and race class links on the session. The session is
        // then saved and its row dropped from the list without a reload.
        practiceSession.RaceClassLID = null;
        // --
        ScoringEngineGlobal.DataManager.UpdatePracticeSession(practiceSession);
        // --
        DriverPracticeHistoryItemViewModels.Remove(_selectedDriverPracticeHistoryItemViewModel);
    }

    #endregion

    #region ViewCommands

    #region ViewPracticeSessionCommand

    public ICommand ViewPracticeSessionCommand
    {
        get 
        {
            if (_viewPracticeSessionCommand == null)
            {
                _viewPracticeSessionCommand = new CommandStub();
                _viewPracticeSessionCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewPracticeSessionCommand_OnExecuting);
            }
            return _viewPracticeSessionCommand; 
        }
    }

    /// <summary>
    /// Opens the practice session report through the shared report view model, using the selected
    /// session's LID.
    /// </summary>
    void viewPracticeSessionCommand_OnExecuting(object parameter) 
    {
        if (_selectedDriverPracticeHistoryItemViewModel == null)
        {
            return;
        }
        // --
        ScoringEngineGlobal.ReportViewModel.DisplayPracticeSessionReport(_selectedDriverPracticeHistoryItemViewModel.PracticeSessionLID);
    }

    #endregion

    #region SMSResultsCommand

    public ICommand SMSResultsCommand
    {
        get
        {
            if (_smsResultsCommand == null)
            {
                _smsResultsCommand = new CommandStub();
                _smsResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(smsResultsCommand_OnExecuting);
            }
            return _smsResultsCommand;
        }
    }

    //------------------------------------------------------------------------------

    void smsResultsCommand_OnExecuting(object parameter)
    {
        // OnWaitingRequest and OnAvailableRequest bracket the send. Sessions with a Group start
        // type send nothing, so for them only the waiting and available requests are raised.
        if (_selectedDriverPracticeHistoryItemViewModel == null)
        {
            return;
        }
        // --
        ScoringEngineGlobal.OnWaitingRequest();
        // --
        if (_selectedDriverPracticeHistoryItemViewModel.StartType != StartType.Group)
        {
            SMSHelper.SendPracticeSession(SelectedDriverPracticeHistoryItemViewModel.PracticeSessionLID);
        }
        // --
        ScoringEngineGlobal.OnAvailableRequest();
    }

    #endregion

    #endregion

    #region EditCommands

    #region EditPracticeSessionCommand

    public ICommand EditPracticeSessionCommand
    {
        get 
        {
            if (_editPracticeSessionCommand == null)
            {
                _editPracticeSessionCommand = new CommandStub();
                _editPracticeSessionCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editPracticeSessionCommand_OnExecuting);
            }
            return _editPracticeSessionCommand; 
        }
    }

    /// <summary>
    /// Requests navigation to the editor view with the practice editor option and the selected
    /// session's LID; this view model does not open the editor itself.
    /// </summary>
    void editPracticeSessionCommand_OnExecuting(object parameter) 
    {
        if (_selectedDriverPracticeHistoryItemViewModel == null)
        {
            return;
        }
        // --
        EditorViewNavigationOptions options = new EditorViewNavigationOptions()
        {
            Type = EditorViewNavigationOptionType.PracticeEditor,
            PracticeSessionLID = _selectedDriverPracticeHistoryItemViewModel.PracticeSessionLID
        };
        ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Editor, options);
    }

    #endregion

    #endregion

    #endregion

    //------------------------------------------------------------------------------
    #region Private/Protected Methods

    private void Initialize()
    {
        // Gives the backing field a collection before Load runs.
        _driverPracticeHistoryItemViewModels = new ObservableCollection<DriverPracticeHistoryItemViewModel>();
    }

    #endregion

    #region IDataErrorInfo Members

    /// <summary>
    /// Part of IDataErrorInfo; no object-level error is reported.
    /// </summary>
    public string Error
    {
        get { return string.Empty; }
    }

    public string this[string propertyName]
    {
        get { return this.ValidateProperty(propertyName); }
    }

    #endregion

    /// <summary>
    /// Returns an empty string for any property name, so the indexer never marks a field invalid.
    /// </summary>
    public string ValidateProperty(string propertyName)
    {
        string result = string.Empty;
        //----------------------------------------------------------------------
        return result;
    }

    //------------------------------------------------------------------------------
    #region Members

    DriverViewModel _driverViewModel;
    ObservableCollection<DriverPracticeHistoryItemViewModel> _driverPracticeHistoryItemViewModels;
    /// <summary>
    /// The target of all four commands; replacing the list in Load does not change it.
    /// </summary>
    DriverPracticeHistoryItemViewModel _selectedDriverPracticeHistoryItemViewModel;
    /// <summary>
    /// Built lazily by its property, like the three command fields below it.
    /// </summary>
    CommandStub _unassignPracticeSessionCommand;
    CommandStub _viewPracticeSessionCommand;
    CommandStub _smsResultsCommand;
    CommandStub _editPracticeSessionCommand;

    #endregion
}
