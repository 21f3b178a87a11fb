/*
 * Periodically turns the latest race and driver snapshot into JSON and writes it either to a local
 * file or to the cloud worker as a file push. GetJSONRefresh stores the snapshot, and a
 * System.Timers.Timer calls OutputFile on each tick, which picks the target from
 * OutputLocationType. Setting IsActive asks the device center manager to start or shut down the
 * module, while Start and Shutdown set the active flag directly and run or stop the timer.
 * Failures are kept in ErrorMessage, announced through PropertyChanged and reported to the
 * manager, and are cleared the same way after the next successful write.
 */
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Data;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Timers;
using Newtonsoft.Json;
using System.Threading.Tasks;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.Cloud.Objects.Interfaces;

namespace TorteRex.DeviceCenter.LorreFen.Module
{
    public class LorreFenModuleWorker : ILorreFenModule, INotifyPropertyChanged
    {
        #region Fields

        const string MODULE_NAME = "TorteRex JSON";

        int _allowedConnections;

        bool _isActive;

        ObservableCollection<IDeviceConnection> _deviceConnections;

        string _errorMessage;
        IDeviceCenterManager _iDeviceCenterManager;
        ICloudWorker _iCloudWorker;

        long _refreshSeconds;

        LorreFenOutputLocationType _outputLocationType;

        string _filePath;

        string _fileName;

        Timer _lorreFenWriterTimer;

        /// <summary>
        /// Set while OutputFileCloud runs so that a timer tick arriving during an upload is skipped
        /// by OutputFile instead of starting a second push.
        /// </summary>
        bool _isUploadingJSON = false;

        /// <summary>
        /// Snapshot references replaced by GetJSONRefresh and read on the timer thread; both stay
        /// null until the first call.
        /// </summary>
        RaceData _raceData;

        List<DriverData> _driverDatas;

        #endregion

        #region Properties

        public ModuleType ModuleType => ModuleType.LorreFen;

        public int AllowedConnections
        {
            get
            {
                return _allowedConnections;
            }
            set
            {
                if (_allowedConnections != value)
                {
                    _allowedConnections = value;
                }
            }
        }

        public string Name => MODULE_NAME;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            // Acts only on a real change, so assigning the current value neither notifies nor
            // calls the manager again.
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;

                    NotifyPropertyChanged("IsActive");

                    if (_isActive)
                    {
                        _iDeviceCenterManager.StartModule(this.ModuleType);
                    }
                    else if (!_isActive)
                    {
                        _iDeviceCenterManager.ShutdownModule(this.ModuleType);
                    }
                }
            }
        }

        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            get
            {
                // Each read builds a new collection from the current items, so callers can add or
                // remove entries without touching the module's own list.
                return new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>());
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
        }

        public long RefreshSeconds
        {
            get
            {
                return _refreshSeconds;
            }
            set
            {
                if (_refreshSeconds != value)
                {
                    _refreshSeconds = value;
                    NotifyPropertyChanged("RefreshSeconds");
                    // Timer intervals are in milliseconds, so a value of 5 becomes 5000;
                    // System.Timers.Timer rejects a zero or negative interval.
                    this._lorreFenWriterTimer.Interval = value * 1000;
                }
            }
        }

        public LorreFenOutputLocationType OutputLocationType
        {
            get
            {
                return _outputLocationType;
            }
            set
            {
                if (_outputLocationType != value)
                {
                    _outputLocationType = value;
                    NotifyPropertyChanged("OutputLocationType");
                }
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    NotifyPropertyChanged("FilePath");
                }
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }
        #endregion

        #region Constructors
        public LorreFenModuleWorker(IDeviceCenterManager iDeviceCenterManager, ICloudWorker iCloudWorker)
        {
            _iDeviceCenterManager = iDeviceCenterManager;

            _iCloudWorker = iCloudWorker;

            _deviceConnections = new ObservableCollection<IDeviceConnection>();

            _lorreFenWriterTimer = new Timer();
            // Default of one second until RefreshSeconds is set, even though _refreshSeconds
            // itself still reads 0.
            _lorreFenWriterTimer.Interval = 1000;
            _lorreFenWriterTimer.Elapsed += _lorreFenWriterTimer_Elapsed;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the field rather than the IsActive property so the manager's StartModule is not
        /// called a second time.
        /// </summary>
        public void Start()
        {
            this._isActive = true;
            NotifyPropertyChanged("IsActive");

            this._errorMessage = null;
            NotifyPropertyChanged("ErrorMessage");

            // Blocks the calling thread, re-enabling the timer whenever it is off, until Shutdown
            // clears _isActive from another thread.
            while (_isActive)
            {
                if (!_lorreFenWriterTimer.Enabled)
                {
                    _lorreFenWriterTimer.Start();
                }
            }
        }

        public void RefreshAll()
        {
            NotifyPropertyChanged("DeviceConnections");
            NotifyPropertyChanged("ErrorMessage");
        }

        public void Disconnect(IDeviceConnection deviceConnection)
        {

        }

        public void Shutdown()
        {
            // Like Start, bypasses the IsActive setter so ShutdownModule is not called back;
            // clearing the flag also ends the loop in Start.
            this._isActive = false;
            NotifyPropertyChanged("IsActive");

            if (_lorreFenWriterTimer.Enabled)
            {
                _lorreFenWriterTimer.Stop();
            }
        }

        /// <summary>
        /// Keeps the given references instead of copying them, so each later write serializes
        /// whatever the objects hold at tick time.
        /// </summary>
        public void GetJSONRefresh(RaceData raceData, List<DriverData> driverDatas)
        {
            _raceData = raceData;
            _driverDatas = driverDatas;
        }

        public void OutputFile()
        {
            // Any output type other than Local or Cloud produces no output and leaves ErrorMessage
            // unchanged.
            switch (this._outputLocationType)
            {
                case LorreFenOutputLocationType.Local:
                    this.OutputFileLocal();
                    break;
                case LorreFenOutputLocationType.Cloud:

                    if (_isUploadingJSON == true)
                    {
                        return;                        
                    }

                    this.OutputFileCloud();
                    break;
            }
        }

        /// <summary>
        /// Checks the folder and the file name first; each failure sets ErrorMessage, notifies and
        /// reports to the manager, and returns before writing.
        /// </summary>
        public void OutputFileLocal()
        {
            // Directory.Exists also returns false for a null or empty path, so an unset folder is
            // reported on every tick.
            if (!Directory.Exists(this._filePath))
            {
                _errorMessage = "TorteRex JSON file path must be valid";
                NotifyPropertyChanged("ErrorMessage");
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, _errorMessage);
                return;
            }

            if (String.IsNullOrEmpty(this._fileName))
            {
                _errorMessage = "TorteRex JSON file name must be valid";
                NotifyPropertyChanged("ErrorMessage");
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, _errorMessage);
                return;
            }

            // Json.NET writes the expando as an object with Race and Drivers members, for example
            // {"Race":{...},"Drivers":[...]}; unlike the cloud path, a missing snapshot is written
            // as null values.
            dynamic outputObject = new ExpandoObject();

            outputObject.Race = this._raceData;

            outputObject.Drivers = this._driverDatas;

            

            try
            {
                string jsonResult = JsonConvert.SerializeObject(outputObject);

                // Replaces the whole file on every tick rather than appending.
                File.WriteAllText(Path.Combine(this._filePath, this._fileName), jsonResult);

                // Clears only when an error is still shown, so after a recovery the manager gets a
                // single empty-message report instead of one per tick.
                if (!string.IsNullOrWhiteSpace(_errorMessage))
                {
                    _errorMessage = string.Empty;
                    NotifyPropertyChanged("ErrorMessage");
                    _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, string.Empty);

                }

            }
            catch (Exception exception)
            {
                _errorMessage = exception.Message;
                NotifyPropertyChanged("ErrorMessage");
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, exception.Message);
            }
        }

        /// <summary>
        /// Sends the same JSON shape as the local path, with the configured file name as the target
        /// name.
        /// </summary>
        public void OutputFileCloud()
        {
            // Raised before the checks, which is why each early return below must reset it.
            _isUploadingJSON = true;

            if (String.IsNullOrEmpty(this._fileName))
            {
                _errorMessage = "TorteRex JSON file name must be valid";
                NotifyPropertyChanged("ErrorMessage");
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, _errorMessage);
                _isUploadingJSON = false;
                return;
            }

            // Missing race or driver data ends the upload silently, without an error, until
            // GetJSONRefresh has supplied both.
            if (this._raceData == null)
            {
                _isUploadingJSON = false;
                return;
            }

            if (this._driverDatas == null)
            {
                _isUploadingJSON = false;
                return;
            }

            try
            {
                dynamic outputObject = new ExpandoObject();

                outputObject.Race = this._raceData;

                outputObject.Drivers = this._driverDatas;

                string jsonResult = JsonConvert.SerializeObject(outputObject);

                CloudPushFileToS3Request cloudPushFileToS3Request = new CloudPushFileToS3Request();

                cloudPushFileToS3Request.file_name = this._fileName;

                cloudPushFileToS3Request.file_contents = jsonResult;

                this._iCloudWorker.SendCloudPushFileToS3Request(cloudPushFileToS3Request);

                // Same one-time clearing as the local path once a push completes without an
                // exception.
                if (!string.IsNullOrWhiteSpace(_errorMessage))
                {
                    _errorMessage = string.Empty;
                    NotifyPropertyChanged("ErrorMessage");
                    _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, _errorMessage);

                }
            }
            catch (Exception exception)
            {
                _errorMessage = exception.Message;
                NotifyPropertyChanged("ErrorMessage");
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, _errorMessage);
            }

            // Reached after both success and a caught exception, so the next tick can upload
            // again.
            _isUploadingJSON = false;
        }
        #endregion

        #region Timer Methods
        /// <summary>
        /// Runs on a thread-pool thread because no SynchronizingObject is set, so a slow write can
        /// overlap the next tick.
        /// </summary>
        void _lorreFenWriterTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OutputFile();
        }
        #endregion

        #region INotifyPropertyChanged
        public event EventHandler RefreshRequested;

        /// <summary>
        /// Invokes RefreshRequested on a thread-pool task, so the caller returns without waiting
        /// for the handlers.
        /// </summary>
        public void OnRefreshRequested()
        {
            Task.Run(() =>
            {
                RefreshRequested?.Invoke(this, EventArgs.Empty);
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached, with the given name
        /// as the changed property.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
