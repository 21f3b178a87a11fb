/*
 * Imports event registrations from a CSV or text file into the selected event in two steps. The
 * user picks a source format, a file and whether entries are assumed paid. The analyze command
 * checks that the file exists and hands it to the ImportHelper analyzer for that format. When rows
 * come back, it shows them with a per-entry summary for checking. The import command then writes
 * those analyzed rows through ImportHelper.Import, resets the form on success and queues the
 * event's entry list with CloudHelper. The file path is also validated through IDataErrorInfo for
 * the bound view.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventImportsViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventViewModel _eventViewModel;

        /// <summary>
        /// Holds an ImportHelper.ImportFromType value as an int so it can be bound; it selects the
        /// analyzer in analyzeCommand_OnExecuting.
        /// </summary>
        private int _importEventRegistrationsFromTypeID;
        /// <summary>
        /// Passed unchanged to whichever analyzer runs.
        /// </summary>
        private bool _isPaidAssumed;
        private string _importEventRegistrationsFilePath;
        /// <summary>
        /// Set true only after an analysis that returned at least one row.
        /// </summary>
        private bool _isVerifyYourImportVisible;
        /// <summary>
        /// Rows from the last analysis; the import command imports exactly this collection, so
        /// analyze must have run first.
        /// </summary>
        private ObservableCollection<ImportHelperDriverImportViewModel> _importHelperDriverImportViewModels;
        /// <summary>
        /// Filled together with _importTotalEntries through out parameters, which is why both are
        /// assigned as fields and announced by hand.
        /// </summary>
        private ObservableCollection<EventRegistrationsEntrySummaryViewModel> _importEventRegistrationsEntrySummaryViewModels;
        private int _importTotalEntries;

        private CommandStub _openTemplatesFolderCommand;
        private CommandStub _importEventRegistrationsOpenDialog;
        private CommandStub _analyzeCommand;
        private CommandStub _importCommand;

        public int ImportEventRegistrationsFromTypeID
        {
            get
            {
                return _importEventRegistrationsFromTypeID;
            }
            set
            {
                if (_importEventRegistrationsFromTypeID != value)
                {
                    _importEventRegistrationsFromTypeID = value;

                    NotifyPropertyChanged("ImportEventRegistrationsFromTypeID");
                }
            }
        }

        public string ImportEventRegistrationsFilePath
        {
            get
            {
                return _importEventRegistrationsFilePath;
            }
            set
            {
                if (_importEventRegistrationsFilePath != value)
                {
                    _importEventRegistrationsFilePath = value;

                    NotifyPropertyChanged("ImportEventRegistrationsFilePath");
                }
            }
        }

        public bool IsPaidAssumed
        {
            get
            {
                return _isPaidAssumed;
            }
            set
            {
                if (_isPaidAssumed != value)
                {
                    _isPaidAssumed = value;

                    NotifyPropertyChanged("IsPaidAssumed");
                }
            }
        }

        public bool IsVerifyYourImportVisible
        {
            get
            {
                return _isVerifyYourImportVisible;
            }
            set
            {
                if (_isVerifyYourImportVisible != value)
                {
                    _isVerifyYourImportVisible = value;

                    NotifyPropertyChanged("IsVerifyYourImportVisible");
                }
            }
        }

        public ObservableCollection<ImportHelperDriverImportViewModel> ImportHelperDriverImportViewModels
        {
            get
            {
                return _importHelperDriverImportViewModels;
            }
            set
            {
                if (_importHelperDriverImportViewModels != value)
                {
                    _importHelperDriverImportViewModels = value;

                    NotifyPropertyChanged("ImportHelperDriverImportViewModels");
                }
            }
        }

        public ObservableCollection<EventRegistrationsEntrySummaryViewModel> ImportEventRegistrationsEntrySummaryViewModels
        {
            get
            {
                return _importEventRegistrationsEntrySummaryViewModels;
            }
            set 
            {
                if (_importEventRegistrationsEntrySummaryViewModels != value)
                {
                    _importEventRegistrationsEntrySummaryViewModels = value;

                    NotifyPropertyChanged("ImportEventRegistrationsEntrySummaryViewModels");
                }
            }
        }

        public int ImportTotalEntries
        {
            get
            {
                return _importTotalEntries;
            }
            set
            {
                if (_importTotalEntries != value)
                {
                    _importTotalEntries = value;

                    NotifyPropertyChanged("ImportTotalEntries");
                }
            }
        }

        public EventImportsViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;

            Initialize();
        }

        /// <summary>
        /// Resets the form through the properties so bound controls update; the paid flag and the
        /// collections from the previous analysis are left as they are.
        /// </summary>
        public void Load()
        {
            ImportEventRegistrationsFromTypeID = (int)ImportHelper.ImportFromType.Generic;
            ImportEventRegistrationsFilePath = string.Empty;
            IsVerifyYourImportVisible = false;
        }

        /// <summary>
        /// Sets the same defaults as Load but on the fields, because nothing is bound yet during
        /// construction and no change notifications are needed.
        /// </summary>
        private void Initialize()
        {
            _importEventRegistrationsFromTypeID = (int)ImportHelper.ImportFromType.Generic;
            _importEventRegistrationsFilePath = string.Empty;
            _isVerifyYourImportVisible = false;
        }

        public ICommand OpenTemplatesFolderCommand
        {
            get
            {
                if (_openTemplatesFolderCommand == null)
                {
                    _openTemplatesFolderCommand = new CommandStub();

                    _openTemplatesFolderCommand.OnExecuting += openTemplatesFolderCommand_OnExecuting;
                }

                return _openTemplatesFolderCommand;
            }
        }

        /// <summary>
        /// Opens the Imports folder under the current working directory in Explorer, so it relies
        /// on the directory restore in the file dialog handler.
        /// </summary>
        private void openTemplatesFolderCommand_OnExecuting(object parameter)
        {
            System.Diagnostics.Process.Start("explorer.exe", System.IO.Path.Combine(Environment.CurrentDirectory, "Imports"));
        }

        public ICommand ImportEventRegistrationsOpenDialog
        {
            get
            {
                if (_importEventRegistrationsOpenDialog == null)
                {
                    _importEventRegistrationsOpenDialog = new CommandStub();

                    _importEventRegistrationsOpenDialog.OnExecuting += importEventRegistrationsOpenDialog_OnExecuting;
                }

                return _importEventRegistrationsOpenDialog;
            }
        }

        private void importEventRegistrationsOpenDialog_OnExecuting(object parameter)
        {
            //Microsoft messes with the current directory to make file reading easier if desired, but it breaks our seperate process auto update
            //This remembers the current directory and sets it back later
            string currentDir = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            // The dialog starts on the desktop and lists only .csv and .txt files.
            dialog.FileName = string.Empty;
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.Filter = "Import files|*.csv; *.txt";

            // ShowDialog returns a nullable bool, so cancelling or closing (false or null) keeps
            // the previous path.
            if (dialog.ShowDialog() == true)
            {
                ImportEventRegistrationsFilePath = dialog.FileName;
            }

            //This restores the current directory after the dialog may have changed it
            Environment.CurrentDirectory = currentDir;
        }

        public ICommand AnalyzeCommand
        {
            get
            {
                if (_analyzeCommand == null)
                {
                    _analyzeCommand = new CommandStub();

                    _analyzeCommand.OnExecuting += analyzeCommand_OnExecuting;
                }

                return _analyzeCommand;
            }
        }

        /// <summary>
        /// Validation runs before the waiting request, so a missing file only shows an error and
        /// the busy state is never entered.
        /// </summary>
        private void analyzeCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("ImportEventRegistrationsFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", ValidateProperty("ImportEventRegistrationsFilePath"));

                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            // Each format has its own analyzer, and all three get the same path, event LID and
            // paid flag; an ID matching none of the cases keeps the previous collection.
            switch (ImportEventRegistrationsFromTypeID)
            {
                case (int)ImportHelper.ImportFromType.Generic:
                {
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(ImportHelper.AnalyzeGenericImport(ImportEventRegistrationsFilePath, ScoringEngineGlobal.SelectedEvent.LID, IsPaidAssumed));
                        
                    break;
                }
                case (int)ImportHelper.ImportFromType.Roar:
                {
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(ImportHelper.AnalyzeROARImport(ImportEventRegistrationsFilePath, ScoringEngineGlobal.SelectedEvent.LID, IsPaidAssumed));
                        
                    break;
                }
                case (int)ImportHelper.ImportFromType.RCScoringPro:
                {
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(ImportHelper.AnalyzeRCScoringProImport(ImportEventRegistrationsFilePath, ScoringEngineGlobal.SelectedEvent.LID, IsPaidAssumed));

                    break;
                }
            }

            if (ImportHelperDriverImportViewModels.Count > 0)
            {
                IsVerifyYourImportVisible = true;

                // Out parameters cannot target properties, so the summary and total go into the
                // backing fields and the two notifications are raised manually.
                ImportHelper.OutputEventSummaryInformation(ImportHelperDriverImportViewModels.ToList(), out _importEventRegistrationsEntrySummaryViewModels, out _importTotalEntries);

                NotifyPropertyChanged("ImportEventRegistrationsEntrySummaryViewModels");
                NotifyPropertyChanged("ImportTotalEntries");
            }
            else
            {
                IsVerifyYourImportVisible = false;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand ImportCommand
        {
            get
            {
                if (_importCommand == null)
                {
                    _importCommand = new CommandStub();

                    _importCommand.OnExecuting += importCommand_OnExecuting;
                }

                return _importCommand;
            }
        }

        /// <summary>
        /// The waiting request brackets the whole import. Only success shows the message and resets
        /// the form through Load.
        /// </summary>
        private void importCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            if (ImportHelper.Import(ImportHelperDriverImportViewModels.ToList(), ScoringEngineGlobal.SelectedEvent.LID))
            {
                ScoringEngineGlobal.ShowInformationMessage("Import", "Import has been completed successfully.");

                Load();
            }

            // Queueing the entry list runs whether or not the import succeeded, as long as an
            // event is selected.
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// The object-level error is always empty; only per-property errors are reported.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Bound views query each property through this indexer, which gives the same answer the
        /// analyze command checks.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns an empty string for valid input and for any property without a rule. Only the
        /// file path is checked, and it fails whenever File.Exists is false, which also covers the
        /// empty path that Load sets.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string message = string.Empty;

            switch (propertyName)
            {
                case "ImportEventRegistrationsFilePath":
                {
                    if (!File.Exists(ImportEventRegistrationsFilePath))
                    {
                        message = "Import file path must be valid";
                    }

                    break;
                }
            }

            return message;
        }
    }
}
