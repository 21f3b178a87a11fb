/*
 * Drives an import screen for event registrations. The user picks a source format ID and a .csv or
 * .txt file, Analyze parses the file through ImportHelper into per-driver rows and an entry
 * summary, and Import commits those rows. The analyzed rows in ImportHelperDriverImportViewModels
 * carry the state from Analyze to Import, so Import depends on an earlier analysis having filled
 * that collection. Validation goes through IDataErrorInfo and is also checked by Analyze before
 * any parsing. The two long-running commands are bracketed by the global waiting and available
 * requests.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Microsoft.Win32;

using System.Windows.Input;

using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// View model for the import process
    /// </summary>
    public class DataImportViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Chooses the parser in Analyze: 1 generic, 2 ROAR, 3 RCScoringPro, following the
        /// ImportHelper method each case calls; 1 is the default.
        /// </summary>
        private Int32 _importEventRegistrationsFromTypeID;
        private String _importEventRegistrationsFilePath;

        /// <summary>
        /// Set true only after an analysis returns at least one row, so the verification section
        /// stays hidden for an empty result.
        /// </summary>
        private Boolean _isVerifyYourImportVisible;

        private ObservableCollection<ImportHelperDriverImportViewModel> _importHelperDriverImportViewModels;
        private ObservableCollection<EventRegistrationsEntrySummaryViewModel> _importEventRegistrationsEntrySummaryViewModels;
        private Int32 _importTotalEntries;

        private CommandStub _openTemplatesFolderCommand;
        private CommandStub _importEventRegistrationsOpenDialog;
        private CommandStub _analyzeCommand;
        private CommandStub _importCommand;

        /// <summary>
        /// Each setter here raises PropertyChanged only when the value actually changes, so
        /// assigning the same value again sends no notification.
        /// </summary>
        public Int32 ImportEventRegistrationsFromTypeID { get { return _importEventRegistrationsFromTypeID; } set { if (_importEventRegistrationsFromTypeID != value) { _importEventRegistrationsFromTypeID = value; NotifyPropertyChanged("ImportEventRegistrationsFromTypeID"); } } }
        public String ImportEventRegistrationsFilePath { get { return _importEventRegistrationsFilePath; } set { if (_importEventRegistrationsFilePath != value) { _importEventRegistrationsFilePath = value; NotifyPropertyChanged("ImportEventRegistrationsFilePath"); } } }

        public Boolean IsVerifyYourImportVisible { get { return _isVerifyYourImportVisible; } set { if (_isVerifyYourImportVisible != value) { _isVerifyYourImportVisible = value; NotifyPropertyChanged("IsVerifyYourImportVisible"); } } }

        public ObservableCollection<ImportHelperDriverImportViewModel> ImportHelperDriverImportViewModels { get { return _importHelperDriverImportViewModels; } set { if (_importHelperDriverImportViewModels != value) { _importHelperDriverImportViewModels = value; NotifyPropertyChanged("ImportHelperDriverImportViewModels"); } } }
        public ObservableCollection<EventRegistrationsEntrySummaryViewModel> ImportEventRegistrationsEntrySummaryViewModels { get { return _importEventRegistrationsEntrySummaryViewModels; } set { if (_importEventRegistrationsEntrySummaryViewModels != value) { _importEventRegistrationsEntrySummaryViewModels = value; NotifyPropertyChanged("ImportEventRegistrationsEntrySummaryViewModels"); } } }
        public Int32 ImportTotalEntries { get { return _importTotalEntries; } set { if (_importTotalEntries != value) { _importTotalEntries = value; NotifyPropertyChanged("ImportTotalEntries"); } } }

        public DataImportViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Resets the form through the setters so bound controls refresh; it is called after a
        /// successful import and does not clear the analyzed rows or the summary.
        /// </summary>
        public void Load()
        {
            ImportEventRegistrationsFromTypeID = 1;

            ImportEventRegistrationsFilePath = String.Empty;

            IsVerifyYourImportVisible = false;
        }

        /// <summary>
        /// Sets the same defaults as Load but writes the fields directly, because during
        /// construction nothing is bound yet and no notification is needed.
        /// </summary>
        private void Initialize()
        {
            _importEventRegistrationsFromTypeID = 1;

            _importEventRegistrationsFilePath = String.Empty;

            _isVerifyYourImportVisible = false;
        }

        /// <summary>
        /// Each command in this class is created on first access and cached, so its handler is
        /// subscribed once per view model however often the binding reads the property.
        /// </summary>
        public ICommand OpenTemplatesFolderCommand
        {
            get
            {
                if (_openTemplatesFolderCommand == null)
                {
                    _openTemplatesFolderCommand = new CommandStub();
                    _openTemplatesFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(openTemplatesFolderCommand_OnExecuting);
                }

                return _openTemplatesFolderCommand;
            }
        }
        private void openTemplatesFolderCommand_OnExecuting(object parameter)
        {
            // The Imports folder is resolved against the current working directory, which is why
            // the open-file handler restores that directory after its dialog closes.
            Process.Start("explorer.exe", Path.Combine(Environment.CurrentDirectory, "Imports"));
        }

        public ICommand ImportEventRegistrationsOpenDialog
        {
            get
            {
                if (_importEventRegistrationsOpenDialog == null)
                {
                    _importEventRegistrationsOpenDialog = new CommandStub();
                    _importEventRegistrationsOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(importEventRegistrationsOpenDialog_OnExecuting);
                }

                return _importEventRegistrationsOpenDialog;
            }
        }
        private void importEventRegistrationsOpenDialog_OnExecuting(object parameter)
        {
            // Saved because the file dialog can change the process's current directory, which
            // would otherwise move the Imports path used by the templates command.
            var originalDirectory = Environment.CurrentDirectory;

            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.FileName = String.Empty;
            openDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);        // default path
            openDialog.Filter = "Import files|*.csv; *.txt";
            // ShowDialog returns a nullable bool; only an explicit true updates the path, so
            // cancelling keeps the earlier selection.
            if (openDialog.ShowDialog() == true)
                ImportEventRegistrationsFilePath = openDialog.FileName;

            Environment.CurrentDirectory = originalDirectory;
        }

        public ICommand AnalyzeCommand
        {
            get
            {
                if (_analyzeCommand == null)
                {
                    _analyzeCommand = new CommandStub();
                    _analyzeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(analyzeCommand_OnExecuting);
                }

                return _analyzeCommand;
            }
        }
        private void analyzeCommand_OnExecuting(object parameter)
        {
            // Stops before any parsing when the file does not exist; validation runs twice here,
            // once to test and once to get the message text.
            if (ValidateProperty("ImportEventRegistrationsFilePath") != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", ValidateProperty("ImportEventRegistrationsFilePath"));

                return;
            }


            ScoringEngineGlobal.OnWaitingRequest();


            // A type ID outside 1 to 3 matches no case and leaves the previous rows in place.
            switch (ImportEventRegistrationsFromTypeID)
            {
                case 1:
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(
                        ImportHelper.AnalyzeGenericImport(ImportEventRegistrationsFilePath, null, false));
                    break;
                case 2:
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(
                        ImportHelper.AnalyzeROARImport(ImportEventRegistrationsFilePath, null, false));
                    break;
                case 3:
                    ImportHelperDriverImportViewModels = new ObservableCollection<ImportHelperDriverImportViewModel>(
                        ImportHelper.AnalyzeRCScoringProImport(ImportEventRegistrationsFilePath, null, false));
                    break;
            }


            if (ImportHelperDriverImportViewModels.Count > 0)
            {
                IsVerifyYourImportVisible = true;


                // The summary is written through out parameters straight into the backing fields,
                // bypassing the setters, so the two notifications below are needed for the view to
                // see the new values.
                ImportHelper.OutputEventSummaryInformation(ImportHelperDriverImportViewModels.ToList(),
                    out _importEventRegistrationsEntrySummaryViewModels, out _importTotalEntries);

                NotifyPropertyChanged("ImportEventRegistrationsEntrySummaryViewModels");
                NotifyPropertyChanged("ImportTotalEntries");
            }
            else
            {
                // An empty result hides verification; the earlier summary fields are left as they
                // were.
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
                    _importCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importCommand_OnExecuting);
                }

                return _importCommand;
            }
        }
        private void importCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();


            // Commits whatever the last Analyze produced. On success Load resets the form,
            // returning the type to 1 and clearing the path and the verification flag.
            if (ImportHelper.Import(ImportHelperDriverImportViewModels.ToList(), null))
            {
                ScoringEngineGlobal.ShowInformationMessage("Import", "Import has been completed successfully.");


                Load();
            }

            // Queuing the entry list runs whether or not the import succeeded, as long as an event
            // is selected.
            if(ScoringEngineGlobal.SelectedEvent != null)
            {
                CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is reported; all validation is per property through the indexer.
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
        /// Returns an empty string when the value is valid. Only the file path has a rule, and any
        /// other name yields an empty string. File.Exists returns false for an empty or null path,
        /// so the default empty path fails until a file is chosen.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string result = String.Empty;

            switch (propertyName)
            {
                case "ImportEventRegistrationsFilePath":
                    if (!File.Exists(ImportEventRegistrationsFilePath))
                        result = "Import file path must be valid";

                    break;
            }

            return result;
        }
        #endregion
    }
}
