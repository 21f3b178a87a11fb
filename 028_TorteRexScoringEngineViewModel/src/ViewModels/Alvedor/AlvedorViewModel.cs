/*
 * Exposes the Alvedor broadcast settings and on/off state to bindings. It reads and writes shared
 * values on ScoringEngineGlobal and copies each changed setting to
 * ScoringEngineGlobal.AlvedorBroadcastWorker. The constructor refreshes broadcast state once and
 * then subscribes to the worker's StatusChanged event; NavigateAway removes that subscription, so
 * it should be called when the view is left. Status events are moved onto the application
 * dispatcher before property notifications are raised. Broadcasting is switched on through
 * TurnOnBroadcasting, which needs running practice or a selected event, and off through the
 * worker's BroadcastStop. IDataErrorInfo checks only the local file folder.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel.ViewModels.Alvedor
{
    public class AlvedorViewModel : ViewModelBase
        , IScoringEngineViewModel
        , IDataErrorInfo
    {
        #region Constructor
        /// <summary>
        /// Initialize runs before the subscription, so IsBroadcasting and LiveErrorMessage start
        /// from the worker's current state instead of waiting for its first status event.
        /// </summary>
        public AlvedorViewModel()
        {
            Initialize();

            ScoringEngineGlobal.AlvedorBroadcastWorker.StatusChanged += AlvedorBroadcastWorker_StatusChanged;
        }
        #endregion

        #region IScoringEngineViewModel Interface
        public void NavigateTo(Object viewNavigationOptions)
        {
            // NOP
        }

        public void RefreshTo()
        {
            // NOP
        }

        public void NavigateAway()
        {
            // Without this removal, the worker would keep calling into this view model after the
            // view is left.
            ScoringEngineGlobal.AlvedorBroadcastWorker.StatusChanged -= AlvedorBroadcastWorker_StatusChanged;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Mirrors the worker's ErrorMessage; AlvedorBroadcastWorkerStatusChanged copies it in on
        /// construction and on every status event.
        /// </summary>
        string _liveErrorMessage = null;

        /// <summary>
        /// Both commands are created on first get and then cached, so every binding receives the
        /// same instance with one handler attached.
        /// </summary>
        CommandStub _getHelpCommand = null;
        CommandStub _alvedorBroadcastLocalFileCreationFolderOpenDialog = null;
        #endregion

        #region Properties
        public string LiveErrorMessage
        {
            get
            {
                return _liveErrorMessage;
            }
            set
            {
                // The equality check stops repeated status refreshes that carry the same error
                // text from raising redundant notifications.
                if (_liveErrorMessage != value)
                {
                    _liveErrorMessage = value;
                    NotifyPropertyChanged("LiveErrorMessage");
                }
            }
        }

        /// <summary>
        /// No backing field is used; the value is read live from the worker, and the view learns of
        /// changes through the IsBroadcasting notification raised on status events.
        /// </summary>
        public Boolean IsBroadcasting
        {
            get
            {
                if (ScoringEngineGlobal.AlvedorBroadcastWorker == null)
                    return false;

                return ScoringEngineGlobal.AlvedorBroadcastWorker.IsBroadcasting;
            }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastWorker == null)
                    return;

                // The setter works as a toggle based on the worker's current state rather than on
                // the assigned value, and it raises no notification itself; the new state reaches
                // the view through the status event.
                if (!ScoringEngineGlobal.AlvedorBroadcastWorker.IsBroadcasting)
                    TurnOnBroadcasting();
                else
                    TurnOffBroadcasting();
            }
        }

        /// <summary>
        /// This value is stored only in ScoringEngineGlobal and, unlike the settings below, is not
        /// passed to the worker.
        /// </summary>
        public Boolean IsAutoStart
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastIsAutoStart; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastIsAutoStart != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastIsAutoStart = value;
                    NotifyPropertyChanged("IsAutoStart");
                }
            }
        }

        /// <summary>
        /// This setter and the four that follow share one pattern: store the value in
        /// ScoringEngineGlobal, notify the view, then copy it to the worker so both hold the same
        /// value.
        /// </summary>
        public Int64 AlvedorBroadcastRefreshSeconds
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastRefreshSeconds; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastRefreshSeconds != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastRefreshSeconds = value;
                    NotifyPropertyChanged("AlvedorBroadcastRefreshSeconds");

                    ScoringEngineGlobal.AlvedorBroadcastWorker.RefreshSeconds = value;
                }
            }
        }

        public Boolean AlvedorBroadcastIsAlvedorDataverseSyncEnabled
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastIsAlvedorDataverseSyncEnabled; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastIsAlvedorDataverseSyncEnabled != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastIsAlvedorDataverseSyncEnabled = value;
                    NotifyPropertyChanged("AlvedorBroadcastIsAlvedorDataverseSyncEnabled");

                    ScoringEngineGlobal.AlvedorBroadcastWorker.IsAlvedorDataverseSyncEnabled = value;
                }
            }
        }

        public Boolean AlvedorBroadcastIsTorteRexCloudSyncEnabled
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastIsTorteRexCloudSyncEnabled; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastIsTorteRexCloudSyncEnabled != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastIsTorteRexCloudSyncEnabled = value;
                    NotifyPropertyChanged("AlvedorBroadcastIsTorteRexCloudSyncEnabled");

                    ScoringEngineGlobal.AlvedorBroadcastWorker.IsTorteRexCloudSyncEnabled = value;
                }
            }
        }

        public Boolean AlvedorBroadcastIsLocalFileCreationEnabled
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastIsLocalFileCreationEnabled; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastIsLocalFileCreationEnabled != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastIsLocalFileCreationEnabled = value;
                    NotifyPropertyChanged("AlvedorBroadcastIsLocalFileCreationEnabled");

                    ScoringEngineGlobal.AlvedorBroadcastWorker.IsLocalFileCreationEnabled = value;
                }
            }
        }

        public String AlvedorBroadcastLocalFileCreationFolder
        {
            get { return ScoringEngineGlobal.AlvedorBroadcastLocalFileCreationFolder; }
            set
            {
                if (ScoringEngineGlobal.AlvedorBroadcastLocalFileCreationFolder != value)
                {
                    ScoringEngineGlobal.AlvedorBroadcastLocalFileCreationFolder = value;
                    NotifyPropertyChanged("AlvedorBroadcastLocalFileCreationFolder");

                    ScoringEngineGlobal.AlvedorBroadcastWorker.LocalFileCreationFolder = value;
                }
            }
        }

        /// <summary>
        /// This is a fixed address that no setting backs; it has no setter.
        /// </summary>
        public String AlvedorEvbeToringWebAddress
        {
            get { return "https://leaderboard.example/index.html"; }
        }
        #endregion

        #region Commands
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

        /// <summary>
        /// Navigates to the Help view with no navigation options.
        /// </summary>
        void getHelpCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help, null);
        }

        public ICommand AlvedorBroadcastLocalFileCreationFolderOpenDialog
        {
            get
            {
                if (_alvedorBroadcastLocalFileCreationFolderOpenDialog == null)
                {
                    _alvedorBroadcastLocalFileCreationFolderOpenDialog = new CommandStub();
                    _alvedorBroadcastLocalFileCreationFolderOpenDialog.OnExecuting += alvedorBroadcastLocalFileCreationFolderOpenDialog_OnExecuting;
                }
                return _alvedorBroadcastLocalFileCreationFolderOpenDialog;
            }
        }

        /// <summary>
        /// The dialog opens at the current folder, or at the desktop when the folder is null, empty
        /// or whitespace. Only an OK result is written back, and it goes through the property
        /// setter, so the global setting and the worker are both updated.
        /// </summary>
        void alvedorBroadcastLocalFileCreationFolderOpenDialog_OnExecuting(object parameter)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

            if (!String.IsNullOrWhiteSpace(AlvedorBroadcastLocalFileCreationFolder))
                folderBrowserDialog.SelectedPath = AlvedorBroadcastLocalFileCreationFolder;
            else
                folderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AlvedorBroadcastLocalFileCreationFolder = folderBrowserDialog.SelectedPath;
            }
        }
        #endregion

        #region Methods
        void Initialize()
        {
            AlvedorBroadcastWorkerStatusChanged();
        }

        /// <summary>
        /// When practice is not running and no event is selected, an error dialog is shown and
        /// nothing starts; otherwise AlvedorLiveDataHelper.StartLiveData is called with true.
        /// </summary>
        void TurnOnBroadcasting()
        {
            if (!ScoringEngineGlobal.IsPracticeRunning
                    && ScoringEngineGlobal.SelectedEvent == null)
                ScoringEngineGlobal.ShowErrorMessage("Broadcast ON Error", "Broadcasting can not be turned on unless practice is running or an event is selected.");
            else
                AlvedorLiveDataHelper.StartLiveData(true);
        }

        /// <summary>
        /// IsBroadcasting is not notified here, so the view relies on the status event to show the
        /// change.
        /// </summary>
        void TurnOffBroadcasting()
        {
            ScoringEngineGlobal.AlvedorBroadcastWorker.BroadcastStop();
        }

        /// <summary>
        /// Must run on the UI thread because it raises binding notifications.
        /// AlvedorBroadcastWorker_StatusChanged marshals it there.
        /// </summary>
        void AlvedorBroadcastWorkerStatusChanged()
        {
            NotifyPropertyChanged("IsBroadcasting");
            LiveErrorMessage = ScoringEngineGlobal.AlvedorBroadcastWorker.ErrorMessage;
        }
        #endregion

        #region Event Handlers
        void AlvedorBroadcastWorker_StatusChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the refresh synchronously on the UI thread, so the thread
            // that raised the event waits until the notifications have been sent.
            ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() => AlvedorBroadcastWorkerStatusChanged()));
        }
        #endregion

        #region IDataErrorInfo Interface
        /// <summary>
        /// No object-level error is reported; messages come only from the per-property indexer.
        /// </summary>
        public string Error
        {
            get { return String.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Only AlvedorBroadcastLocalFileCreationFolder is checked, and any other name returns an
        /// empty string, which the binding reads as valid. The folder is tested with
        /// FileHelper.DirectoryExistsWithTimeout and a timeout argument of 1; a false result
        /// returns the message shown by the binding.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            String result = String.Empty;

            if (propertyName == "AlvedorBroadcastLocalFileCreationFolder")
            {
                if (!FileHelper.DirectoryExistsWithTimeout(AlvedorBroadcastLocalFileCreationFolder, 1))
                    result = "Local file folder path must be valid";
            }

            return result;
        }
        #endregion
    }
}
