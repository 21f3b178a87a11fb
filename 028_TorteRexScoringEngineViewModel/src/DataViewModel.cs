/*
 * Backs the data management screen: it tracks which data tab is selected, creates a child view
 * model for each tab on first use, and loads that child whenever the tab index changes. It also
 * exposes commands for opening the database folder, choosing and validating a backup folder, and
 * creating a backup. The backup folder path lives in shared global state, so a change made here is
 * seen by any other code reading it. A global key event lets Shift+C reveal the advanced and SQL
 * panels; the handler is attached in the constructor and is detached only through NavigateAway.
 * Validation through IDataErrorInfo reports only on the backup folder.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DataViewModel : ViewModelBase, Interfaces.IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// True when no event is selected; within this class it is set only once, in Initialize.
        /// </summary>
        private bool _needEventWarningVisible;
        /// <summary>
        /// Index of the selected data tab; values 1 to 5 map to child view models in LoadDataTab,
        /// and any other value, including 0, loads nothing.
        /// </summary>
        private long _dataSelectedIndex;
        private bool _isAdvancedToolsVisible;
        private bool _isDataSQLVisible;

        /// <summary>
        /// Each child view model stays null until its property is first read, then the same
        /// instance is reused.
        /// </summary>
        private DataToolsViewModel _dataToolsViewModel;
        private DataImportViewModel _dataImportViewModel;
        private DataRestoreViewModel _dataRestoreViewModel;
        private DataAdvancedToolsViewModel _dataAdvancedToolsViewModel;
        private DataSQLViewModel _dataSQLViewModel;


        /// <summary>
        /// Read straight from global state with no change notice, so the view sees a new value only
        /// when it reads the property again.
        /// </summary>
        public DriverDisplayType DriverDisplayType
        {
            get
            {
                return ScoringEngineGlobal.DriverDisplayType;
            }
        }

        public bool NeedEventWarningVisible
        {
            get
            {
                return _needEventWarningVisible;
            }
            set
            {
                if (_needEventWarningVisible != value)
                {
                    _needEventWarningVisible = value;
                    this.NotifyPropertyChanged("NeedEventWarningVisible");
                }
            }
        }

        public Int64 DataSelectedIndex
        {
            get
            {
                return _dataSelectedIndex;
            }
            set
            {
                // Loading happens only when the index actually changes, so reselecting the current
                // tab does not reload it; the change notice is raised before the load runs.
                if (_dataSelectedIndex != value)
                {
                    _dataSelectedIndex = value;
                    this.NotifyPropertyChanged("DataSelectedIndex");
                    this.LoadDataTab();
                }
            }
        }

        /// <summary>
        /// Flipped together with IsDataSQLVisible; both change only in Initialize and in the
        /// Shift+C handler.
        /// </summary>
        public Boolean IsAdvancedToolsVisible
        {
            get
            {
                return _isAdvancedToolsVisible;
            }
            set
            {
                if (_isAdvancedToolsVisible != value)
                {
                    _isAdvancedToolsVisible = value;
                    this.NotifyPropertyChanged("IsAdvancedToolsVisible");
                }
            }
        }

        public Boolean IsDataSQLVisible
        {
            get
            {
                return _isDataSQLVisible;
            }
            set
            {
                if (_isDataSQLVisible != value)
                {
                    _isDataSQLVisible = value;
                    this.NotifyPropertyChanged("IsDataSQLVisible");
                }
            }
        }

        /// <summary>
        /// Read-only pass-through to the data manager; the backup command derives the backup file
        /// name by replacing ".db" with ".bak" in this name.
        /// </summary>
        public string DatabaseFileName
        {
            get
            {
                return ScoringEngineGlobal.DataManager.DatabaseFileName;
            }
        }
        
        /// <summary>
        /// Stored in global state rather than a field, so the value outlives this view model and
        /// the equality check compares against the shared value.
        /// </summary>
        public String DatabaseBackupFilePath
        {
            get
            {
                return ScoringEngineGlobal.DatabaseBackupFilePath;
            }
            set
            {
                if (ScoringEngineGlobal.DatabaseBackupFilePath != value)
                {
                    ScoringEngineGlobal.DatabaseBackupFilePath = value;
                    this.NotifyPropertyChanged("DatabaseBackupFilePath");
                }
            }
        }
        
        public DataToolsViewModel DataToolsViewModel
        {
            get
            {
                if (_dataToolsViewModel == null)
                {
                    _dataToolsViewModel = new DataToolsViewModel();
                }
                return _dataToolsViewModel; 
            }
        }

        public DataImportViewModel DataImportViewModel
        {
            get
            {
                if (_dataImportViewModel == null)
                {
                    _dataImportViewModel = new DataImportViewModel();
                }
                return _dataImportViewModel;
            }
        }

        public DataRestoreViewModel DataRestoreViewModel
        {
            get
            {
                if (_dataRestoreViewModel == null)
                {
                    _dataRestoreViewModel = new DataRestoreViewModel();
                }
                return _dataRestoreViewModel;
            }
        }

        public DataAdvancedToolsViewModel DataAdvancedToolsViewModel
        {
            get
            {
                if (_dataAdvancedToolsViewModel == null)
                {
                    _dataAdvancedToolsViewModel = new DataAdvancedToolsViewModel();
                }
                return _dataAdvancedToolsViewModel;
            }
        }

        public DataSQLViewModel DataSQLViewModel
        {
            get
            {
                if (_dataSQLViewModel == null)
                {
                    _dataSQLViewModel = new DataSQLViewModel();
                }
                return _dataSQLViewModel;
            }
        }

        /// <summary>
        /// Initialize runs before the key handler is attached; as long as the handler stays
        /// attached, the global event holds a reference to this instance and keeps toggling its
        /// panels.
        /// </summary>
        public DataViewModel()
        {
            this.Initialize();

            ScoringEngineGlobal.KeyPressed += new EventHandler(TorteRexGlobal_KeyPressed);
        }

        public void NavigateTo(Object viewNavigationOptions)
        {
            // Nothing to do
        }

        public void RefreshTo()
        {
            // Nothing to do
        }

        public void NavigateAway()
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // share the same target and method.
            ScoringEngineGlobal.KeyPressed -= new EventHandler(TorteRexGlobal_KeyPressed);
        }

        /// <summary>
        /// Shows the event warning when no event is selected, and falls back to the desktop when
        /// the stored backup folder does not exist; an unset path also falls back, since
        /// Directory.Exists returns false for null or empty input.
        /// </summary>
        private void Initialize()
        {
            this.NeedEventWarningVisible = ScoringEngineGlobal.SelectedEvent == null;
            if (!Directory.Exists(ScoringEngineGlobal.DatabaseBackupFilePath))
            {
                this.DatabaseBackupFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // Both panels start hidden and are always flipped as a pair, so they stay equal.
            this.IsAdvancedToolsVisible = false;
            this.IsDataSQLVisible = false;
        }

        /// <summary>
        /// Surrounds the child load with the global waiting and available requests so busy state is
        /// shown while it runs.
        /// </summary>
        private void LoadDataTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();
            
            // Index 0 or anything outside 1 to 5 reaches the default branch and loads nothing,
            // though the busy signals still fire.
            switch (_dataSelectedIndex)
            {
                case 1:
                    this.DataToolsViewModel.Load();
                    break;
                case 2:
                    this.DataImportViewModel.Load();
                    break;
                case 3:
                    this.DataRestoreViewModel.Load();
                    break;
                case 4:
                    this.DataAdvancedToolsViewModel.Load();
                    break;
                case 5:
                    this.DataSQLViewModel.Load();
                    break;
                default:
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Each command is created on first read and wired to its handler once, so repeated
        /// bindings share one instance.
        /// </summary>
        private CommandStub _browseDatabaseFolderCommand = null;
        public ICommand BrowseDatabaseFolderCommand
        {
            get
            {
                if (_browseDatabaseFolderCommand == null)
                {
                    _browseDatabaseFolderCommand = new CommandStub();
                    _browseDatabaseFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(browseDatabaseFolderCommand_OnExecuting);
                }

                return _browseDatabaseFolderCommand;
            }
        }
        void browseDatabaseFolderCommand_OnExecuting(object parameter)
        {
            // Opens Explorer on the Database folder beside the executable, the same folder that
            // CreateBackup copies from.
            string path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database");
            Process.Start("explorer", path);
        }

        private CommandStub _selectBackupFolderCommand = null;
        public ICommand SelectBackupFolderCommand
        {
            get
            {
                if (_selectBackupFolderCommand == null)
                {
                    _selectBackupFolderCommand = new CommandStub();
                    _selectBackupFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(selectBackupFolderCommand_OnExecuting);
                }

                return _selectBackupFolderCommand;
            }
        }
        /// <summary>
        /// Only an OK result changes the path; cancelling leaves it as it was. Setting the property
        /// updates global state and raises the change notice.
        /// </summary>
        void selectBackupFolderCommand_OnExecuting(object parameter)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.DatabaseBackupFilePath = folderBrowser.SelectedPath;
            }
        }

        private CommandStub _createBackupCommand = null;
        public ICommand CreateBackupCommand
        {
            get
            {
                if (_createBackupCommand == null)
                {
                    _createBackupCommand = new CommandStub();
                    _createBackupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(createBackupCommand_OnExecuting);
                }

                return _createBackupCommand;
            }
        }
        /// <summary>
        /// Runs a fixed series of guards: a valid backup folder, no race or practice running,
        /// consent to pause services, and consent to overwrite an existing backup file; any failed
        /// guard returns before anything is stopped.
        /// </summary>
        void createBackupCommand_OnExecuting(object parameter)
        {
            if (this.ValidateProperty("DatabaseBackupFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Create Backup", this.ValidateProperty("DatabaseBackupFilePath"));
                return;
            }
            
            if (ScoringEngineGlobal.IsRaceRunning || ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Create Backup", "A backup of the database can not be created while practice or racing is running.");
                return;
            }

            if (!ScoringEngineGlobal.ShowYesNoWarningMessage("Create Backup", "TorteRex will turn off cloud syncing, TorteRex service, and broadcasting while the backup is in progress.  Do you still wish to continue?"))
            {
                return;
            }

            // For example, a database named Club.db gives Club.bak in the backup folder; if that
            // file exists the user must agree to overwrite it.
            if (File.Exists(Path.Combine(this.DatabaseBackupFilePath, ScoringEngineGlobal.DataManager.DatabaseFileName.Replace(".db", ".bak")))
                && !ScoringEngineGlobal.ShowYesNoWarningMessage("Create Backup", "The current file (" + Path.Combine(this.DatabaseBackupFilePath, ScoringEngineGlobal.DataManager.DatabaseFileName.Replace(".db", ".bak")) + ") will be overwritten.  Do you still wish to continue?"))
            {
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();
            
            // Running state is captured before anything is stopped so that only the services that
            // were running get restarted; sync speed falls back to 5 when there is no cloud
            // worker.
            bool deviceCenterIsRunning = ScoringEngineGlobal.DeviceCenterManager != null && ScoringEngineGlobal.DeviceCenterManager.IsModulesStarted;
            bool broadcastIsRunning = ScoringEngineGlobal.BroadcastWorker.IsBroadcasting;
            bool alvedorBroadcastIsRunning = ScoringEngineGlobal.AlvedorBroadcastWorker.IsBroadcasting;
            int cloudSyncSpeed = ScoringEngineGlobal.CloudWorker == null ? 5 : ScoringEngineGlobal.CloudWorker.SyncSpeed;
            
            Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Backup Started"), "WorkerLog.txt");
            Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "createBackupCommand_OnExecuting StopTimers Started"), "WorkerLog.txt");
            // Timers and background threads are stopped before the copy and restarted right after
            // it, so the rest of the program is paused while the copy is made.
            ScoringEngineGlobal.StopTimers();
            Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "createBackupCommand_OnExecuting StopTimers Complete"), "WorkerLog.txt");
            ScoringEngineGlobal.StopBackgroundThreads();
            
            // Copies from the Database folder beside the executable into the chosen backup folder;
            // the result only selects which message is shown below.
            bool backupSuccess = DatabaseHelper.CreateBackup(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Database"), ScoringEngineGlobal.DataManager.DatabaseFileName, this.DatabaseBackupFilePath, false);

            // Background threads restart with the sync speed saved before the copy.
            ScoringEngineGlobal.StartBackgroundThreads(false, cloudSyncSpeed, false);
            ScoringEngineGlobal.StartTimers();
            Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Backup Completed"), "WorkerLog.txt");
            
            // The busy signal ends before the result message appears, and device modules and
            // broadcasts are restarted only after that message.
            ScoringEngineGlobal.OnAvailableRequest();

            if (backupSuccess)
            {
                ScoringEngineGlobal.ShowInformationMessage("Create Backup", "Backup completed and placed at " + Path.Combine(this.DatabaseBackupFilePath, ScoringEngineGlobal.DataManager.DatabaseFileName.Replace(".db", ".bak")));
            }
            else
            {
                ScoringEngineGlobal.ShowErrorMessage("Create Backup", "An error occurred while making a backup of your database.");
            }

            // Restart if we stopped systems or services
            if (deviceCenterIsRunning && ScoringEngineGlobal.DeviceCenterManager != null)
            {
                // A failure to restart modules is shown to the user and does not prevent the
                // broadcast restarts below.
                try
                {
                    ScoringEngineGlobal.DeviceCenterManager.StartModules();
                }
                catch (Exception ex)
                {
                    ScoringEngineGlobal.ShowErrorMessage("TorteRex Service ON Error", ex.Message);
                }
            }

            // Broadcasts restart through their helpers only if they were broadcasting when the
            // backup began.
            if (broadcastIsRunning)
            {
                LiveDataHelper.StartLiveData(false);
            }

            if (alvedorBroadcastIsRunning)
            {
                AlvedorLiveDataHelper.StartLiveData(false);
            }
        }

        private CommandStub _browseBackupFolderCommand = null;
        public ICommand BrowseBackupFolderCommand
        {
            get
            {
                if (_browseBackupFolderCommand == null)
                {
                    _browseBackupFolderCommand = new CommandStub();
                    _browseBackupFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(browseBackupFolderCommand_OnExecuting);
                }

                return _browseBackupFolderCommand;
            }
        }
        void browseBackupFolderCommand_OnExecuting(object parameter)
        {
            // Opens Explorer only when the backup folder exists; otherwise the validation message
            // is shown instead.
            if (this.ValidateProperty("DatabaseBackupFilePath") == String.Empty)
            {
                Process.Start("explorer", this.DatabaseBackupFilePath);
                return;
            }
            
            ScoringEngineGlobal.ShowErrorMessage("Browse Backup Folder", this.ValidateProperty("DatabaseBackupFilePath"));
        }

        /// <summary>
        /// Either Shift key with C toggles both panels and sets the tab index to 0; that reset
        /// triggers LoadDataTab only if the index was not already 0.
        /// </summary>
        private void TorteRexGlobal_KeyPressed(object sender, EventArgs e)
        {
            // The event arguments are cast directly, so the global event must be raised with WPF
            // key event arguments.
            System.Windows.Input.KeyEventArgs keyArgs = (System.Windows.Input.KeyEventArgs)e;

            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
            {
                if (keyArgs.Key == System.Windows.Input.Key.C)
                {
                    this.IsAdvancedToolsVisible = !this.IsAdvancedToolsVisible;
                    this.IsDataSQLVisible = !this.IsDataSQLVisible;

                    this.DataSelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Hides the base member; the object-level error is always empty, so only per-property
        /// errors reach the view.
        /// </summary>
        public new string Error
        {
            get
            {
                return string.Empty;
            }
        }

        public new string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }
        /// <summary>
        /// Returns an empty string for a valid folder or for any property other than
        /// DatabaseBackupFilePath; the commands compare the result with an empty string to decide
        /// whether to go on.
        /// </summary>
        new public string ValidateProperty(string propertyName)
        {
            string valMessage = String.Empty;
            if (propertyName == "DatabaseBackupFilePath" && !Directory.Exists(this.DatabaseBackupFilePath))
            {
                valMessage = "Backup folder must be a valid folder";
            }

            return valMessage;
        }
    }
}
