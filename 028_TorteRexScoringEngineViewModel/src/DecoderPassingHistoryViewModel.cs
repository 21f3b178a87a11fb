namespace TorteRex.ScoringEngine.ViewModel
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using TorteRex.ScoringEngine.Model;
    using TorteRex.ScoringEngine.ViewModel.Enums;
    using TorteRex.ScoringEngine.ViewModel.Interfaces;
    using TorteRex.ScoringEngine.ViewModel.Helpers;
    using TorteRex.Decoder.Objects.EventArguments;
    using TorteRex.TimingEngine.Enums;
    using TorteRex.TimingEngine.ViewModels;
    using TorteRex.TimingEngine.Helpers;
    using System.Windows.Forms;
    using System.IO;

    /// <summary>
    /// The decoder passing history view model.
    /// </summary>
    public class DecoderPassingHistoryViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
    {
        #region Fields

        private DecoderPassingRecordRangeSelectionType _decoderPassingRecordRangeSelectionType;
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private long _startPassingNumber;
        private long _endPassingNumber;
        private bool _isFilteringByTransponder;
        private TransponderType _transponderType;
        private string _transponderNumber;
        private long _carID;
        private bool _isFilteringByVideoFrequency;
        private ObservableCollection<FPVFrequency> _fpvFrequencies;
        private FPVFrequency _selectedFPVFreqeuncy;
        private long? _videoFrequency;
        private string _exportFolder;
        private long _fromPassingNumber;
        private long? _toPassingNumber;
        private DateTime _fromDateTime;
        private DateTime _toDateTime;
        private ManualResetEvent _decoderTimeReceivedEvent;
        private ConcurrentQueue<PassingRecordViewModel> _resendPassingRecordViewModelsQueue;
        private DateTime _lastResendPassingReceived;
        private string _importFilePath;
        private ObservableCollection<PassingRecord> _passingRecords;
        private CommandStub _searchCommand;
        private CommandStub _exportCommand;
        private CommandStub _exportFolderOpenDialog;
        private CommandStub _retrieveCommand;
        private CommandStub _importCommand;
        private CommandStub _importFilePathOpenDialog;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the passing record range selection type.
        /// </summary>
        /// <value>
        /// The passing record range selection type.
        /// </value>
        public DecoderPassingRecordRangeSelectionType DecoderPassingRecordRangeSelectionType
        {
            get
            {
                return this._decoderPassingRecordRangeSelectionType;
            }
            set
            {
                if (this._decoderPassingRecordRangeSelectionType != value)
                {
                    this._decoderPassingRecordRangeSelectionType = value;
                    this.NotifyPropertyChanged("DecoderPassingRecordRangeSelectionType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the start date time, which is used when searching by date time or passing number.
        /// </summary>
        /// <value>
        /// The start date time.
        /// </value>
        public DateTime StartDateTime
        {
            get
            {
                return this._startDateTime;
            }
            set
            {
                if (this._startDateTime != value)
                {
                    this._startDateTime = value;
                    this.NotifyPropertyChanged("StartDateTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end date time, which is used when searching by date time or passing number.
        /// </summary>
        /// <value>
        /// The end date time.
        /// </value>
        public DateTime EndDateTime
        {
            get
            {
                return this._endDateTime;
            }
            set
            {
                if (this._endDateTime != value)
                {
                    this._endDateTime = value;
                    this.NotifyPropertyChanged("EndDateTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the star passing number, which is used when searching by passing number.
        /// </summary>
        /// <value>
        /// The star passing number.
        /// </value>
        public long StartPassingNumber
        {
            get
            {
                return this._startPassingNumber;
            }
            set
            {
                if (this._startPassingNumber != value)
                {
                    this._startPassingNumber = value;
                    this.NotifyPropertyChanged("StartPassingNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end passing number, which is used when searching by passing number.
        /// </summary>
        /// <value>
        /// The end passing number.
        /// </value>
        public long EndPassingNumber
        {
            get
            {
                return this._endPassingNumber;
            }
            set
            {
                if (this._endPassingNumber != value)
                {
                    this._endPassingNumber = value;
                    this.NotifyPropertyChanged("EndPassingNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is filtering by transponder].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is filtering by transponder]; otherwise, <c>false</c>.
        /// </value>
        public bool IsFilteringByTransponder
        {
            get
            {
                return this._isFilteringByTransponder;
            }
            set
            {
                if (this._isFilteringByTransponder != value)
                {
                    this._isFilteringByTransponder = value;
                    this.NotifyPropertyChanged("IsFilteringByTransponder");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the transponder.
        /// </summary>
        /// <value>
        /// The type of the transponder.
        /// </value>
        public TransponderType TransponderType
        {
            get
            {
                return this._transponderType;
            }
            set
            {
                if (this._transponderType != value)
                {
                    this._transponderType = value;
                    this.NotifyPropertyChanged("TransponderType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the transponder number.
        /// </summary>
        /// <value>
        /// The transponder number.
        /// </value>
        public string TransponderNumber
        {
            get
            {
                return this._transponderNumber;
            }
            set
            {
                if (this._transponderNumber != value)
                {
                    this._transponderNumber = value;
                    this.NotifyPropertyChanged("TransponderNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the car i d.
        /// </summary>
        /// <value>
        /// The car i d.
        /// </value>
        public long CarID
        {
            get
            {
                return this._carID;
            }
            set
            {
                if (this._carID != value)
                {
                    this._carID = value;
                    this.NotifyPropertyChanged("CarID");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is filtering by video frequency].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is filtering by video frequency]; otherwise, <c>false</c>.
        /// </value>
        public bool IsFilteringByVideoFrequency
        {
            get
            {
                return this._isFilteringByVideoFrequency;
            }
            set
            {
                if (this._isFilteringByVideoFrequency != value)
                {
                    this._isFilteringByVideoFrequency = value;
                    this.NotifyPropertyChanged("IsFilteringByVideoFrequency");
                }
            }
        }

        /// <summary>
        /// Gets or sets the fpv frequencies.
        /// </summary>
        /// <value>
        /// The fpv frequencies.
        /// </value>
        public ObservableCollection<FPVFrequency> FPVFrequencies
        {
            get
            {
                return this._fpvFrequencies;
            }
            set
            {
                if (this._fpvFrequencies != value)
                {
                    this._fpvFrequencies = value;
                    this.NotifyPropertyChanged("FPVFrequencies");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected fpv frequency.
        /// </summary>
        /// <value>
        /// The selected fpv frequency.
        /// </value>
        public FPVFrequency SelectedFPVFrequency
        {
            get
            {
                return _selectedFPVFreqeuncy;
            }
            set
            {
                if (_selectedFPVFreqeuncy != value)
                {
                    _selectedFPVFreqeuncy = value;
                    NotifyPropertyChanged("SelectedFPVFrequency");

                    // Selecting a frequency item also sets VideoFrequency, and a null selection
                    // clears it. The backing field is written directly so the two setters do not
                    // call each other endlessly.
                    _videoFrequency = _selectedFPVFreqeuncy?.Frequency;
                    NotifyPropertyChanged("VideoFrequency");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected video frequency.
        /// </summary>
        /// <value>
        /// The selected video frequency.
        /// </value>
        public long? VideoFrequency
        {
            get
            {
                return _videoFrequency;
            }
            set
            {
                if (_videoFrequency != value)
                {
                    _videoFrequency = value;
                    NotifyPropertyChanged("VideoFrequency");

                    // Setting a frequency selects the first list item with that value. If nothing
                    // matches, the selection becomes null. This needs FPVFrequencies to be loaded
                    // first, otherwise _fpvFrequencies is null here.
                    _selectedFPVFreqeuncy = _fpvFrequencies.Where(x => x.Frequency == value).FirstOrDefault();
                    NotifyPropertyChanged("SelectedFPVFrequency");
                }
            }
        }

        /// <summary>
        /// Gets or sets the passing records.
        /// </summary>
        /// <value>
        /// The passing records.
        /// </value>
        public ObservableCollection<PassingRecord> PassingRecords
        {
            get
            {
                return _passingRecords;
            }
            set
            {
                if (_passingRecords != value)
                {
                    _passingRecords = value;
                    NotifyPropertyChanged("PassingRecords");
                }
            }
        }

        /// <summary>
        /// Gets or sets the export folder.
        /// </summary>
        /// <value>
        /// The export folder.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "ExportFolder".
        /// </remarks>
        public string ExportFolder
        {
            get
            {
                return this._exportFolder;
            }
            set
            {
                if (this._exportFolder != value)
                {
                    this._exportFolder = value;
                    this.NotifyPropertyChanged("ExportFolder");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DecoderPassingHistoryViewModel"/> is retrieval visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if retrieval visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsRetrievalVisible
        {
            get
            {
                return ScoringEngineGlobal.DecoderManager.IsStartFinishLineAndIsStartTriggerRetrievalAvailable;
            }
        }

        /// <summary>
        /// Gets or sets the passing number to retrieve from.
        /// </summary>
        /// <value>
        /// From passing number.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "FromPassingNumber".
        /// </remarks>
        public long FromPassingNumber
        {
            get
            {
                return this._fromPassingNumber;
            }
            set
            {
                if (this._fromPassingNumber != value)
                {
                    this._fromPassingNumber = value;
                    this.NotifyPropertyChanged("FromPassingNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the passing number to retrieve to.
        /// </summary>
        /// <value>
        /// To passing number.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "ToPassingNumber".
        /// </remarks>
        public long? ToPassingNumber
        {
            get
            {
                return this._toPassingNumber;
            }
            set
            {
                if (this._toPassingNumber != value)
                {
                    this._toPassingNumber = value;
                    this.NotifyPropertyChanged("ToPassingNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the date time to retrieve from.
        /// </summary>
        /// <value>
        /// From date time.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "FromDateTime".
        /// </remarks>
        public DateTime FromDateTime
        {
            get
            {
                return this._fromDateTime;
            }
            set
            {
                if (this._fromDateTime != value)
                {
                    this._fromDateTime = value;
                    this.NotifyPropertyChanged("FromDateTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the date time to retrieve to.
        /// </summary>
        /// <value>
        /// To date time.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "ToDateTime".
        /// </remarks>
        public DateTime ToDateTime
        {
            get
            {
                return this._toDateTime;
            }
            set
            {
                if (this._toDateTime != value)
                {
                    this._toDateTime = value;
                    this.NotifyPropertyChanged("ToDateTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the import file path.
        /// </summary>
        /// <value>
        /// The import file path.
        /// </value>
        /// <remarks>
        /// After this assignment, NotifyPropertyChanged is invoked with "ImportFilePath".
        /// </remarks>
        public string ImportFilePath
        {
            get
            {
                return this._importFilePath;
            }
            set
            {
                if (this._importFilePath != value)
                {
                    this._importFilePath = value;
                    this.NotifyPropertyChanged("ImportFilePath");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecoderPassingHistoryViewModel"/> class.
        /// </summary>
        public DecoderPassingHistoryViewModel()
        {
            this.Initialize();
        }

        #endregion

        #region Methods
        #region Public Methods

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public void Load()
        {
            this.StartDateTime = DateTime.Now.AddMinutes(-30.0);
            this.EndDateTime = DateTime.Now;

            // The data manager orders by frequency, but this list is re-sorted by band and then by
            // channel for display. Selecting the first item also fills VideoFrequency. An empty
            // list leaves both unset.
            this.FPVFrequencies = new ObservableCollection<FPVFrequency>(ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency().OrderBy(x => x.Band).ThenBy(x => x.Channel));
            if (this.FPVFrequencies.Count > 0)
            {
                this.SelectedFPVFrequency = this._fpvFrequencies[0];
            }

            // IsRetrievalVisible reads the decoder manager live and has no backing field, so a
            // change notification is raised here to refresh bindings.
            this.NotifyPropertyChanged("IsRetrievalVisible");

            this.ExportFolder = string.Empty;
            // This is paired with the unsubscribe in Unload. Calling Load twice without Unload
            // would subscribe the handler twice, and each resent passing would then be queued
            // twice.
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived += this.DecoderManager_ResendPassingReceived;

            this.ImportFilePath = string.Empty;
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>
        public void Unload()
        {
            ScoringEngineGlobal.DecoderManager.ResendPassingReceived -= this.DecoderManager_ResendPassingReceived;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Gets the search command.
        /// </summary>
        /// <value>
        /// The search command.
        /// </value>
        public ICommand SearchCommand
        {
            get
            {
                if (this._searchCommand == null)
                {
                    this._searchCommand = new CommandStub();
                    this._searchCommand.OnExecuting += this.searchCommand_OnExecuting;
                }

                return this._searchCommand;
            }
        }
        /// <summary>
        /// Handles the searchCommand_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void searchCommand_OnExecuting(object parameter)
        {
            // The transponder number is validated before the Int64.Parse below. That keeps Parse
            // from throwing on empty or non-numeric input. The check only applies when filtering
            // by transponder is on.
            if (IsFilteringByTransponder && this.ValidateProperty("TransponderNumber") != string.Empty )
            {
                ScoringEngineGlobal.ShowErrorMessage("Search", this.ValidateProperty("TransponderNumber"));
                return;
            }
            if (IsFilteringByVideoFrequency && this.ValidateProperty("VideoFrequency") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Search", this.ValidateProperty("VideoFrequency"));
                return;
            }

            ScoringEngineGlobal.OnWaitingRequest();

            // transponderType is always passed as null, so the search never narrows by the
            // TransponderType property.
            TransponderType? transponderType = null;
            long? transponderNumber = null;
            long? carID = null;
            long? videoFrequency = null;
            if (this.IsFilteringByTransponder)
            {
                transponderNumber = Int64.Parse(this._transponderNumber);
                // The car ID filter goes along with the transponder filter and is left null when
                // transponder filtering is off.
                carID = this._carID;
            }

            if(IsFilteringByVideoFrequency)
            {
                // The frequency is read from VideoFrequency, which the check above ensures has a
                // value. It matches the selected item whenever one is selected.
                videoFrequency = _videoFrequency;
            }

            List<PassingRecord> passingRecords = new List<PassingRecord>();
            // For any range type not listed here, the list stays empty and the "no records"
            // message is shown.
            switch (this._decoderPassingRecordRangeSelectionType)
            {
                case DecoderPassingRecordRangeSelectionType.DecoderAdjustedDateTime:
                    // Decoder time is stored as UTC microseconds, so the local pickers are
                    // converted to that scale before the query.
                    passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinMicrosecondsUTCRange(transponderType, transponderNumber, carID, videoFrequency, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(this.StartDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(this.EndDateTime));
                    break;
                case DecoderPassingRecordRangeSelectionType.PCDateTime:
                    // Computer receive time is stored as UTC DateTime, so both ends are converted
                    // from local time.
                    passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinReceivedDateTimeUTCRange(transponderType, transponderNumber, carID, videoFrequency, this.StartDateTime.ToUniversalTime(), this.EndDateTime.ToUniversalTime());
                    break;
                case DecoderPassingRecordRangeSelectionType.PassingNumber:
                    passingRecords = ScoringEngineGlobal.DataManager.GetPassingRecordsByTypeTransponderNumberCarIDVideoFrequencyWithinPassingNumberRange(transponderType, transponderNumber, carID, videoFrequency, this._startPassingNumber, this._endPassingNumber);
                    break;
            }

            this.PassingRecords = new ObservableCollection<PassingRecord>(passingRecords);

            ScoringEngineGlobal.OnAvailableRequest();

            // The wait state is released before the message box, so the empty-result message does
            // not appear while the screen is busy.
            if (this.PassingRecords.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Search", "No passing records were found.  Adjust your search settings and try again.");
            }
        }

        /// <summary>
        /// Gets the export command.
        /// </summary>
        /// <value>
        /// The export command.
        /// </value>
        public ICommand ExportCommand
        {
            get
            {
                if (this._exportCommand == null)
                {
                    this._exportCommand = new CommandStub();
                    this._exportCommand.OnExecuting += this.exportCommand_OnExecuting;
                }

                return this._exportCommand;
            }
        }
        /// <summary>
        /// Handles the exportCommand_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void exportCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // The busy state is released before each message box so the dialog is not shown
                // while the screen is waiting. The finally block releases it again on every path.
                if (this.PassingRecords == null || this.PassingRecords.Count ==0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Export", "No passing records found to export.");
                    return;
                }

                if (this.ValidateProperty("ExportFolder") != string.Empty)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Export", this.ValidateProperty("ExportFolder"));
                    return;
                }

                // A false result shows no message here. Any feedback for a failed export is left
                // to ExportHelper.
                if (ExportHelper.ExportPassingRecords(this._exportFolder, this._passingRecords.ToList()) == true)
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

        /// <summary>
        /// Gets the export folder open dialog command.
        /// </summary>
        /// <value>
        /// The export folder open dialog command.
        /// </value>
        public ICommand ExportFolderOpenDialog
        {
            get
            {
                if (this._exportFolderOpenDialog == null)
                {
                    this._exportFolderOpenDialog = new CommandStub();
                    this._exportFolderOpenDialog.OnExecuting += this.exportFolderOpenDialog_OnExecuting;
                }

                return this._exportFolderOpenDialog;
            }
        }
        /// <summary>
        /// Handles the exportFolderOpenDialog_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void exportFolderOpenDialog_OnExecuting(object parameter)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (!string.IsNullOrWhiteSpace(this.ExportFolder))
            {
                folderBrowserDialog.SelectedPath = this.ExportFolder;
            }
            else
            {
                // With no folder chosen, the dialog opens in a TorteRex folder under My Documents.
                folderBrowserDialog.SelectedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                this.ExportFolder = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Gets the retrieve command.
        /// </summary>
        /// <value>
        /// The retrieve command.
        /// </value>
        public ICommand RetrieveCommand
        {
            get
            {
                if (this._retrieveCommand == null)
                {
                    this._retrieveCommand = new CommandStub();
                    this._retrieveCommand.OnExecuting += this.retrieveCommand_OnExecuting;
                }

                return this._retrieveCommand;
            }
        }
        /// <summary>
        /// Handles the retrieveCommand_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void retrieveCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // A fresh queue and a new timestamp are set before the decoder is asked to resend.
                // The resend handler then fills only this run's queue, and the quiet-time window
                // below counts from the moment of the request rather than from an older passing.
                this._resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
                this._lastResendPassingReceived = DateTime.Now;
                ScoringEngineGlobal.DecoderManager.RetrievePassingRecords(FromDateTime.ToUniversalTime(), FromPassingNumber, ToDateTime.ToUniversalTime(), ToPassingNumber);

                // This blocks until two seconds pass with no resent passing arriving. Each
                // received passing pushes _lastResendPassingReceived forward, so a long stream of
                // resends keeps the loop waiting. For example, passings arriving at 0.0 s, 0.5 s
                // and 1.2 s end the wait at about 3.2 s. It polls every 100 ms, so it can
                // overshoot by up to that much.
                while(DateTime.Now.Subtract(this._lastResendPassingReceived) < TimeSpan.FromSeconds(2.0))
                {
                    Thread.Sleep(100);
                }

                // Once the stream has gone quiet, resending is stopped. When MYLAPSX2Server is
                // null this step is skipped.
                ScoringEngineGlobal.DecoderManager.MYLAPSX2Server?.StopResendingPassingRecords();

                if (this._resendPassingRecordViewModelsQueue.Count == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                // This runs before the queue is drained below. It only touches the queue if
                // DecoderHelper reads it, which this class does not show.
                DecoderHelper.SaveRecordsToDatabase();

                // The lowest and highest DecoderMicroseconds among the resent passings mark out
                // the database range that is checked for duplicates. The queue is not empty at
                // this point, but the null checks still guard the range query below.
                long? minimumDecoderMicroseconds = this._resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).FirstOrDefault()?.DecoderMicroseconds;
                long? maximumDecoderMicroseconds = this._resendPassingRecordViewModelsQueue.OrderBy(x => x.DecoderMicroseconds).LastOrDefault()?.DecoderMicroseconds;

                if (!minimumDecoderMicroseconds.HasValue || !maximumDecoderMicroseconds.HasValue)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowInformationMessage("Retrieve", "No passing record(s) have been retrieved.");
                    return;
                }

                // Only passings stored inside the resent time span are loaded. A resent passing
                // counts as already stored when one of these has exactly the same
                // DecoderMicroseconds.
                List<PassingRecord> allPassingRecordsForDateTimeRange = ScoringEngineGlobal.DataManager.GetPassingRecordsWithinDecoderMicrosecondsUTCRange(minimumDecoderMicroseconds.Value, maximumDecoderMicroseconds.Value);

                int resendCount = 0;
                List<PassingRecord> newPassingRecords = new List<PassingRecord>();
                PassingRecordViewModel passingRecordViewModel = null;
                // Draining the queue counts every resent passing, duplicates included. Only
                // passings with no match in the database become new records. Two resent passings
                // with the same microseconds would both be added, because the check is against the
                // database list only.
                while (this._resendPassingRecordViewModelsQueue.TryDequeue(out passingRecordViewModel))
                {
                    resendCount ++;
                    if (allPassingRecordsForDateTimeRange.Where(x => x.DecoderMicroseconds == passingRecordViewModel.DecoderMicroseconds).FirstOrDefault() == null)
                    {
                        newPassingRecords.Add(DecoderHelper.ConvertPassingRecordViewModelToPassingRecord(passingRecordViewModel));
                    }
                }
                // The bulk insert is skipped when every resent passing was already stored.
                if (newPassingRecords.Count > 0)
                {
                    ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(newPassingRecords);
                }

                ScoringEngineGlobal.ShowInformationMessage("Retrieve", $"{resendCount} passing record(s) have been retrieved, of which {newPassingRecords.Count()} were new and saved.");

                // This re-runs the search with the current criteria so the grid shows any newly
                // saved passings. The search starts with its own validation, so it can show a
                // search error after the retrieve message.
                this.searchCommand_OnExecuting(null);
            }
            finally
            {
                // The busy state is always released, including on early returns and exceptions.
                // Some branches also release it before showing a message, so OnAvailableRequest
                // may run twice.
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Gets the import command.
        /// </summary>
        /// <value>
        /// The import command.
        /// </value>
        public ICommand ImportCommand
        {
            get
            {
                if (this._importCommand == null)
                {
                    this._importCommand = new CommandStub();
                    this._importCommand.OnExecuting += this.importCommand_OnExecuting;
                }

                return this._importCommand;
            }
        }
        /// <summary>
        /// Handles the importCommand_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void importCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            try
            {
                // Import checks only that the file exists. Parsing and record checks are left to
                // ImportHelper.
                if (this.ValidateProperty("ImportFilePath") != string.Empty)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Import", this.ValidateProperty("ImportFilePath"));
                    return;
                }

                List<PassingRecord> passingRecords = ImportHelper.AnalyzePassingRecordImport(this._importFilePath);
                if (passingRecords == null || passingRecords.Count == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Import", "No passing records found to import.");
                    return;
                }

                // Closing the question box gives a null choice, which is treated the same as "No".
                bool? choice = ScoringEngineGlobal.ShowYesNoQuestionMessage("Import", string.Format("Are you sure you want to import {0} passing record(s)?", passingRecords.Count()));
                if (choice != true)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    return;
                }

                // The imported records are inserted as they are, with no duplicate check, unlike
                // Retrieve.
                ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(passingRecords);
                ScoringEngineGlobal.ShowInformationMessage("Import", "The import was completed successfully.");
            }
            catch (Exception ex)
            {
                // Only import catches exceptions and shows them. The other commands let exceptions
                // pass after the busy state is released.
                ScoringEngineGlobal.ShowErrorMessage("Import", "An error occurred while importing passing records." + Environment.NewLine + ex.ToString());
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        /// <summary>
        /// Gets the import file path open dialog command.
        /// </summary>
        /// <value>
        /// The import file path open dialog command.
        /// </value>
        public ICommand ImportFilePathOpenDialog
        {
            get
            {
                if (this._importFilePathOpenDialog == null)
                {
                    this._importFilePathOpenDialog = new CommandStub();
                    this._importFilePathOpenDialog.OnExecuting += this.importFilePathOpenDialog_OnExecuting;
                }

                return this._importFilePathOpenDialog;
            }
        }
        /// <summary>
        /// Handles the importFilePathOpenDialog_OnExecuting event.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void importFilePathOpenDialog_OnExecuting(object parameter)
        {
            // The process current directory is saved and restored after the file dialog, since
            // browsing in the dialog can change it and later relative paths would then resolve
            // somewhere else.
            string currentDirectory = Environment.CurrentDirectory;

            Microsoft.Win32.OpenFileDialog folderBrowserDialog = new Microsoft.Win32.OpenFileDialog();

            folderBrowserDialog.FileName = string.Empty;
            folderBrowserDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Only .csv and .txt files are offered.
            folderBrowserDialog.Filter = "Import files|*.csv; *.txt";

            if (folderBrowserDialog.ShowDialog() == true)
            {
                this.ImportFilePath = folderBrowserDialog.FileName;
            }

            Environment.CurrentDirectory = currentDirectory;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Fields are set directly so construction raises no change notifications. Load later
            // resets the search times through the properties so bindings update.
            this._decoderPassingRecordRangeSelectionType = DecoderPassingRecordRangeSelectionType.DecoderAdjustedDateTime;
            this._startDateTime = DateTime.Now.AddMinutes(-30.0);
            this._endDateTime = DateTime.Now;
            this._startPassingNumber = 0;
            this._endPassingNumber = 0;
            this._isFilteringByTransponder = false;
            this._transponderType = TransponderType.Manual;
            this._transponderNumber = string.Empty;
            this._carID = 0;
            this._fromPassingNumber = 0;
            // ToPassingNumber starts at 0, not null, so Retrieve passes 0 as the upper passing
            // number unless it is changed.
            this._toPassingNumber = 0;
            this._fromDateTime = DateTime.Now.AddMinutes(-30.0);
            this._toDateTime = DateTime.Now;
            // This event is created here, but nothing in this class waits on it or sets it.
            this._decoderTimeReceivedEvent = new ManualResetEvent(false);
            this._resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
        }
        /// <summary>
        /// Handles the DecoderManager_ResendPassingReceived event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DecoderManager_ResendPassingReceived(object sender, EventArgs e)
        {
            // The direct cast throws if the event is raised with any other EventArgs type. Invalid
            // arguments are dropped without resetting the quiet-time timer.
            PassingRecordViewModelArguments passingRecordViewModelArgument = (PassingRecordViewModelArguments)e;
            if (TimingEngineHelper.IsPassingRecordViewModelArgumentsValid(passingRecordViewModelArgument) == false)
            {
                return;
            }

            // This runs on whatever thread raises the event while Retrieve is waiting, which is
            // why the queue is a ConcurrentQueue.
            this._resendPassingRecordViewModelsQueue.Enqueue(passingRecordViewModelArgument.PassingRecordViewModel);
            this._lastResendPassingReceived = DateTime.Now;
        }
        #endregion
        #endregion

        #region IDataErrorInfo Interface

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get
            {
                // The object-level error is always empty. Errors are reported only per property
                // through the indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// Invokes ValidateProperty.
        /// </summary>
        public string this[string propertyName]
        {
            get { return this.ValidateProperty(propertyName); }
        }
        /// <summary>
        /// Validates the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public string ValidateProperty(string propertyName)
        {
            // An empty string means the property is valid. Callers compare against string.Empty,
            // so any other value, even whitespace, counts as an error. Property names not listed
            // here are always valid.
            string result = string.Empty;
            switch (propertyName)
            {
                case "TransponderNumber":
                    // transponder number
                    long transponderNumber = 0;
                    // A null, empty or non-numeric value fails, and so does any number outside the
                    // Int64 range.
                    if (Int64.TryParse(this.TransponderNumber, out transponderNumber) == false)
                    {
                        result = "You must supply a valid transponder number.";
                    }
                    break;
                case "VideoFrequency":
                    //video frequency
                    if(!VideoFrequency.HasValue)
                    {
                        result = "You must supply a valid video frequency.";
                    }
                    break;
                case "ExportFolder":
                    // export folder
                    if (Directory.Exists(this.ExportFolder) == false)
                    {
                        result = "Export folder path must be valid";
                    }
                    break;
                case "ImportFilePath":
                    // import file path
                    if (File.Exists(this.ImportFilePath) == false)
                    {
                        result = "Import folder path must be valid";
                    }
                    break;
            }
            return result;
        }

        #endregion
    }
}
