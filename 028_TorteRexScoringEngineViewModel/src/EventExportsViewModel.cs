/*
 * Lets the user pick a folder and export the selected event into it. ExportFolder starts empty;
 * the browse command opens a folder dialog and stores the chosen path. The export command first
 * checks that the folder exists, then calls ExportHelper.ExportGenericImport with the folder and
 * the selected event's LID. When that succeeds, it reports success and clears the folder through
 * Load. The IDataErrorInfo indexer uses the same validation, so bound controls can show the folder
 * error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Forms;

using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventExportsViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventViewModel _eventViewModel;

        /// <summary>
        /// Kept as an empty string, never null, by Initialize and Load.
        /// </summary>
        private String _exportFolder;

        private CommandStub _exportFolderOpenDialog;
        private CommandStub _exportCommand;

        public String ExportFolder
        {
            get
            {
                return _exportFolder;
            }
            set
            {
                if (_exportFolder != value)
                {
                    _exportFolder = value;
                    this.NotifyPropertyChanged("ExportFolder");
                }
            }
        }

        public EventExportsViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;

            this.Initialize();
        }

        public void Load()
        {
            this.ExportFolder = String.Empty;
        }

        private void Initialize()
        {
            _exportFolder = String.Empty;
        }

        /*
         * Commands
        */

        public ICommand ExportFolderOpenDialog
        {
            get
            {
                if (_exportFolderOpenDialog == null)
                {
                    _exportFolderOpenDialog = new CommandStub();
                    _exportFolderOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(this.exportFolderOpenDialog_OnExecuting);
                }

                return _exportFolderOpenDialog;
            }
        }

        private void exportFolderOpenDialog_OnExecuting(Object parameter)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            // Reopen at the previous choice; otherwise start in the TorteRex folder under
            // Documents.
            if (String.IsNullOrWhiteSpace(this.ExportFolder) == false)
            {
                folderBrowserDialog.SelectedPath = this.ExportFolder;
            }
            else
            {
                folderBrowserDialog.SelectedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            // On Cancel or any result other than OK, ExportFolder keeps its old value.
            DialogResult result = folderBrowserDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                this.ExportFolder = folderBrowserDialog.SelectedPath;
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    _exportCommand = new CommandStub();
                    _exportCommand.OnExecuting += new CommandStub.ExecutingEventHandler(this.exportCommand_OnExecuting);
                }

                return _exportCommand;
            }
        }

        private void exportCommand_OnExecuting(Object parameter)
        {
            // A folder that does not exist blocks the export with an error message. An empty path
            // also fails, since Directory.Exists returns false for it.
            if (ValidateProperty("ExportFolder") != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Export", this.ValidateProperty("ExportFolder"));
                return;
            }

            // OnAvailableRequest below clears the busy state whether the export returns true or
            // false.
            ScoringEngineGlobal.OnWaitingRequest();

            if (ExportHelper.ExportGenericImport(_exportFolder, ScoringEngineGlobal.SelectedEvent.LID) == true)
            {
                ScoringEngineGlobal.ShowInformationMessage("Export", "Export has been completed successfully.");
                // After a successful export, Load empties ExportFolder, so the next export needs a
                // new folder choice.
                this.Load();
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /*
         * IDataErrorInfo
        */

        public String Error
        {
            get
            {
                return String.Empty;
            }
        }

        public String this[String propertyName]
        {
            get
            {
                return this.ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Only "ExportFolder" has a rule; any other name yields an empty string, which means
        /// valid.
        /// </summary>
        public String ValidateProperty(String propertyName)
        {
            String errorMessage = String.Empty;

            switch (propertyName)
            {
                case "ExportFolder":
                    if (Directory.Exists(this.ExportFolder) == false)
                    {
                        errorMessage = "Export folder path must be valid";
                    }
                    break;
            }

            return errorMessage;
        }
    }
}
