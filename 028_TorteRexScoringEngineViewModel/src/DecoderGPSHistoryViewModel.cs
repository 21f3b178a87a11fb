/*
 * Backs a tab that searches stored decoder GPS records by a local time window and, optionally, one
 * transponder number, then exports the results to a folder or imports records from a CSV or text
 * file. The search converts the local start and end times to microseconds UTC and replaces
 * GPSRecords with what the data manager returns; export works from that current result set, not a
 * new query. The export and import commands bracket their work with
 * ScoringEngineGlobal.OnWaitingRequest and OnAvailableRequest, and their finally blocks restore
 * the available state on every exit path. ValidateProperty checks the transponder text, export
 * folder and import file, both for binding errors and to gate the commands.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Win32;

namespace TorteRex.ScoringEngine.ViewModel
{
	public class DecoderGPSHistoryViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
	{
		DateTime _startDateTime;
		public DateTime StartDateTime
		{
			get
			{
				return _startDateTime;
			}
			set
			{
				if (_startDateTime != value)
				{
					_startDateTime = value;
					NotifyPropertyChanged(nameof(StartDateTime));
				}
			}
		}

		DateTime _endDateTime;
		public DateTime EndDateTime
		{
			get
			{
				return _endDateTime;
			}
			set
			{
				if (_endDateTime != value)
				{
					_endDateTime = value;
					NotifyPropertyChanged(nameof(EndDateTime));
				}
			}
		}

		bool _isFilteringByTransponder;
		public bool IsFilteringByTransponder
		{
			get
			{
				return _isFilteringByTransponder;
			}
			set
			{
				if (_isFilteringByTransponder != value)
				{
					_isFilteringByTransponder = value;
					NotifyPropertyChanged(nameof(IsFilteringByTransponder));
				}
			}
		}

		string _transponderNumber;
		public string TransponderNumber
		{
			get { return _transponderNumber; }
			set
			{
				if (_transponderNumber != value)
				{
					_transponderNumber = value;
					NotifyPropertyChanged(nameof(TransponderNumber));
				}
			}
		}

		private ObservableCollection<Model.GPSRecord> _gpsRecords;
		public ObservableCollection<Model.GPSRecord> GPSRecords
		{
			get { return _gpsRecords; }
			set
			{
				if (_gpsRecords != value)
				{
					_gpsRecords = value;
					NotifyPropertyChanged(nameof(GPSRecords));
				}
			}
		}

		private string _exportFolder;
		public string ExportFolder
		{
			get { return _exportFolder; }
			set
			{
				if (_exportFolder != value)
				{
					_exportFolder = value;
					NotifyPropertyChanged(nameof(ExportFolder));
				}
			}
		}

		private string _importFilePath;
		public string ImportFilePath
		{
			get { return _importFilePath; }
			set
			{
				if (_importFilePath != value)
				{
					_importFilePath = value;
					NotifyPropertyChanged(nameof(ImportFilePath));
				}
			}
		}

		public DecoderGPSHistoryViewModel()
		{
			Initialize();
		}

		public void Load()
		{
			// Each load resets the window to the last 30 minutes up to now and clears both paths;
			// the transponder filter settings and any previous results are kept.
			StartDateTime = DateTime.Now.AddMinutes(-30);
			EndDateTime = DateTime.Now;
			ExportFolder = String.Empty;
			ImportFilePath = String.Empty;
		}

		public void Unload()
		{
		}

		#region Commands

		private CommandStub _searchCommand;
		public ICommand SearchCommand
		{
			get
			{
				if (_searchCommand == null)
				{
					_searchCommand = new CommandStub();
					_searchCommand.OnExecuting += searchCommand_OnExecuting;
				}

				return _searchCommand;
			}
		}

		private void searchCommand_OnExecuting(object parameter)
		{
			// The transponder text is checked only when filtering is on; once it passes,
			// long.Parse below cannot fail, since TryParse and Parse use the same Int64 parsing.
			if (IsFilteringByTransponder && (ValidateProperty(nameof(TransponderNumber)) != String.Empty))
			{
				ScoringEngineGlobal.ShowErrorMessage("Search", ValidateProperty(nameof(TransponderNumber)));
				return;
			}

			ScoringEngineGlobal.OnWaitingRequest();

			// Stays null when filtering is off, so no transponder number is passed to the query.
			long? transponderNumber = null;

			if (IsFilteringByTransponder)
			{
				transponderNumber = long.Parse(_transponderNumber);
			}

			// Both ends are converted from local DateTime to microseconds UTC, the unit the stored
			// records are queried in.
			var records = ScoringEngineGlobal.DataManager.GetGPSRecordsByTransponderNumberWithinMicrosecondsUTCRange(transponderNumber,
				TimingEngine.Helpers.TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(StartDateTime),
				TimingEngine.Helpers.TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(EndDateTime));

			GPSRecords = new ObservableCollection<Model.GPSRecord>(records);

			// The available state is restored before the empty-result message box is shown.
			ScoringEngineGlobal.OnAvailableRequest();

			if (GPSRecords.Count == 0)
			{
				ScoringEngineGlobal.ShowErrorMessage("Search", "No decoder GPS records were found.  Adjust your search settings and try again.");
			}
		}

		private CommandStub _exportCommand;
		public ICommand ExportCommand
		{
			get
			{
				if (_exportCommand == null)
				{
					_exportCommand = new CommandStub();
					_exportCommand.OnExecuting += exportCommand_OnExecuting;
				}

				return _exportCommand;
			}
		}

		private void exportCommand_OnExecuting(object parameter)
		{
			ScoringEngineGlobal.OnWaitingRequest();
			try
			{
				// Export uses the last search result; before any search _gpsRecords is null and
				// the command stops here.
				if (_gpsRecords == null || _gpsRecords.Count == 0)
				{
					// Early returns call OnAvailableRequest and the finally block calls it again,
					// so it can run twice on one path.
					ScoringEngineGlobal.OnAvailableRequest();
					ScoringEngineGlobal.ShowErrorMessage("Export", "No GPS records found to export.");
					return;
				}

				if (ValidateProperty(nameof(ExportFolder)) != String.Empty)
				{
					ScoringEngineGlobal.OnAvailableRequest();
					ScoringEngineGlobal.ShowErrorMessage("Export", ValidateProperty(nameof(ExportFolder)));
					return;
				}

				// ExportHelper receives a List copy of the current records; when it returns false
				// no message is shown and only the finally block restores the available state.
				if (ExportHelper.ExportGPSRecords(_exportFolder, _gpsRecords.ToList()))
				{
					ScoringEngineGlobal.OnAvailableRequest();
					ScoringEngineGlobal.ShowInformationMessage("Export", "Export has been completed successfully.");
				}
			}
			finally
			{
				ScoringEngineGlobal.OnAvailableRequest();
			}
		}

		private CommandStub _exportFolderOpenDialog;
		public ICommand ExportFolderOpenDialog
		{
			get
			{
				if (_exportFolderOpenDialog == null)
				{
					_exportFolderOpenDialog = new CommandStub();
					_exportFolderOpenDialog.OnExecuting += exportFolderOpenDialog_OnExecuting;
				}

				return _exportFolderOpenDialog;
			}
		}

		private void exportFolderOpenDialog_OnExecuting(object parameter)
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

			if (!String.IsNullOrWhiteSpace(ExportFolder))
			{
				folderBrowserDialog.SelectedPath = ExportFolder;
			}
			else
			{
				string myDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
				// With no folder chosen, the dialog opens at a TorteRex folder under My Documents.
				string myApplicationFolder = Path.Combine(myDocumentsFolder, "TorteRex");

				folderBrowserDialog.SelectedPath = myApplicationFolder;
			}

			DialogResult dialogResult = folderBrowserDialog.ShowDialog();

			// The chosen path is stored only on OK; cancelling leaves ExportFolder unchanged.
			if (dialogResult == DialogResult.OK)
			{
				this.ExportFolder = folderBrowserDialog.SelectedPath;
			}
		}

		private CommandStub _importCommand;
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

		private void importCommand_OnExecuting(object parameter)
		{
			ScoringEngineGlobal.OnWaitingRequest();
			try
			{
				// The import path must name an existing file before it is analysed.
				if (ValidateProperty(nameof(ImportFilePath)) != String.Empty)
				{
					ScoringEngineGlobal.OnAvailableRequest();
					ScoringEngineGlobal.ShowErrorMessage("Import", ValidateProperty(nameof(ImportFilePath)));
					return;
				}

				// Parses the file into records; a null or empty result stops the import before the
				// user is asked anything.
				var result = ImportHelper.AnalyzeGPSRecordImport(_importFilePath);

				if (result == null || result.Count == 0)
				{
					ScoringEngineGlobal.OnAvailableRequest();
					ScoringEngineGlobal.ShowErrorMessage("Import", "No GPS records found to import.");
					return;
				}

				// The user confirms with the record count before anything is written, e.g. 12
				// parsed records gives "import 12 GPS record(s)?"; answering No writes nothing.
				if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Import",
					$"Are you sure you want to import {result.Count()} GPS record(s)?"))
				{
					ScoringEngineGlobal.OnAvailableRequest();
					return;
				}

				// All parsed records go in through one bulk insert call.
				ScoringEngineGlobal.DataManager.BulkInsertGPSRecords(result);

				ScoringEngineGlobal.ShowInformationMessage("Import", "The import was completed successfully.");
			}
			catch (Exception ex)
			{
				// Any exception from analysing or inserting is shown with its full text, including
				// the stack trace, instead of leaving the command.
				ScoringEngineGlobal.ShowErrorMessage("Import", "An error occurred while importing GPS records."  +
					System.Environment.NewLine +
					ex.ToString());
			}
			finally
			{
				ScoringEngineGlobal.OnAvailableRequest();
			}
		}

		private CommandStub _importFilePathOpenDialog;
		public ICommand ImportFilePathOpenDialog
		{
			get
			{
				if (_importFilePathOpenDialog == null)
				{
					_importFilePathOpenDialog = new CommandStub();
					_importFilePathOpenDialog.OnExecuting += importFilePathOpenDialog_OnExecuting;
				}

				return _importFilePathOpenDialog;
			}
		}

		private void importFilePathOpenDialog_OnExecuting(object parameter)
		{
			// Saves the process working directory and puts it back after the dialog, so any change
			// the dialog makes to it is undone for later relative paths.
			String filePath = Environment.CurrentDirectory;

			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.FileName = string.Empty;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			// Only .csv and .txt files are listed.
			openFileDialog.Filter = "Import files|*.csv; *.txt";

			// ShowDialog returns bool?; only true updates ImportFilePath.
			if (openFileDialog.ShowDialog() == true)
				ImportFilePath = openFileDialog.FileName;

			Environment.CurrentDirectory = filePath;
		}

		#endregion Commands

		#region Constructors

		private void Initialize()
		{
			// Sets fields directly, so no change notifications fire during construction; Load
			// later assigns a fresh window through the properties.
			_startDateTime = DateTime.Now.AddMinutes(-30);
			_endDateTime = DateTime.Now;
			_isFilteringByTransponder = false;
			_transponderNumber = String.Empty;
		}

		#endregion Constructors

		#region IDataErrorInfo

		#region Members

		public string Error => String.Empty;

		public string this[string propertyName] => this.ValidateProperty(propertyName);

		#endregion Members

		#region Methods

		/// <summary>
		/// Each case returns a message on failure and an empty string on success, and unknown names
		/// always give empty. TransponderNumber must parse as Int64, e.g. "123" passes while "12a"
		/// or "" fails; ExportFolder must be an existing directory and ImportFilePath an existing
		/// file, both checked on disk at call time.
		/// </summary>
		public string ValidateProperty(string propertyName)
		{
			string result = String.Empty;

			switch (propertyName)
			{
				case nameof(TransponderNumber):
					{
						if (!Int64.TryParse(TransponderNumber, out var transpondedNumber))
							result = "You must supply a valid transponder number.";
					}
					break;
				case nameof(ExportFolder):
					{
						if (!Directory.Exists(ExportFolder))
							result = "Export folder path must be valid";
					}
					break;
				case nameof(ImportFilePath):
					{
						if (!File.Exists(ImportFilePath))
							result = "Import folder path must be valid";
					}
					break;
			}

			return result;
		}

		#endregion Methods

		#endregion IDataErrorInfo
	}
}
