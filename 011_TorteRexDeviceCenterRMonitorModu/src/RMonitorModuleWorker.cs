/*
 * Runs a TCP server that pushes comma-separated text records to every connected scoreboard. Each
 * public record method formats its fields, frames them with GenerateRecord as "$" + command + ","
 * + fields + CR LF in ASCII, adds the bytes to a concurrent queue, and signals an AutoResetEvent.
 * Start runs a blocking loop on the caller's thread: it creates the listener and heartbeat timer
 * once, then waits on the event and lets ProcessQueue send each queued record to every connection.
 * Accepts and reads run in asynchronous socket callbacks. Incoming data is discarded, and reads
 * serve only to notice closed peers. Shutdown clears _isActive first, disconnects all clients,
 * closes the listener and sets the event so that Start returns.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Enums;
using System.Net.Sockets;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Timers;
using System.Linq;

namespace TorteRex.DeviceCenter.RMonitor.Module
{
    public class RMonitorModuleWorker : IRMonitorModule
    {
        private const string MODULE_NAME = "RMonitor";
        private const int SEND_TIMEOUT = 5000;
        /// <summary>
        /// Int32.MaxValue milliseconds is roughly 24.8 days; ReceiveTimeout affects only
        /// synchronous receives, and this class reads with BeginReceive.
        /// </summary>
        private const int RECEIVE_TIMEOUT = Int32.MaxValue;
        /// <summary>
        /// Size of each connection's receive buffer, handed to the RMonitorDeviceConnection
        /// constructor in NewConnectionCallback.
        /// </summary>
        private const int BUFFER_SIZE = 8192;
        /// <summary>
        /// Framing pieces used by GenerateRecord: start marker, field separator, and CR then LF to
        /// end each record.
        /// </summary>
        private const string RMONITOR_SOR = "$";
        private const string RMONITOR_SEP = ",";
        private const string RMONITOR_EOR1 = "\r";
        private const string RMONITOR_EOR2 = "\n";

        public ModuleType ModuleType
        {
            get { return ModuleType.RMonitor; }
        }
        
        /// <summary>
        /// Used only as the Listen backlog in StartSocketServer; no code here limits how many
        /// connections are accepted.
        /// </summary>
        private int _allowedConnections;

        private bool _isActive;

        public bool IsActive
        {
            get { return _isActive; }
            // Setting true asks the manager to start the module and setting false asks it to shut
            // the module down. Start and Shutdown write _isActive directly, so they raise the
            // change event without making these manager calls.
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    NotifyPropertyChanged(nameof(IsActive));
                    if (_isActive)
                    {
                        _iDeviceCenterManager.StartModule(ModuleType.RMonitor);
                    }
                    else if (!_isActive)
                    {
                        _iDeviceCenterManager.ShutdownModule(ModuleType.RMonitor);
                    }
                }
            }
        }

        public int AllowedConnections
        {
            get { return _allowedConnections; }
            set
            {
                if (_allowedConnections != value)
                {
                    _allowedConnections = value;
                }
            }
        }

        private ObservableCollection<RMonitorDeviceConnection> _deviceConnections;

        public string Name
        {
            get { return MODULE_NAME; }
        }

        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            // Builds a new collection from the current list on every read, so callers get a
            // snapshot; adding to or removing from it does not change the module's connections.
            get { return new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>()); }
        }

        private string _errorMessage;

        /// <summary>
        /// Holds the text of the last caught exception. Catch blocks set the field without raising
        /// a change event, so RefreshAll is what announces new values.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        private IDeviceCenterManager _iDeviceCenterManager;

        /// <summary>
        /// Read only when StartSocketServer binds the listener, so changing it while the listener
        /// exists has no effect until the listener is recreated.
        /// </summary>
        private long _portNumber;

        public long PortNumber
        {
            get { return _portNumber; }
            set
            {
                if (_portNumber != value)
                {
                    _portNumber = value;
                    NotifyPropertyChanged(nameof(PortNumber));
                }
            }
        }


        /// <summary>
        /// Null until Start creates it and again after Shutdown, so the next Start binds a fresh
        /// listener.
        /// </summary>
        private Socket _rMonitorServerSocket;

        private System.Timers.Timer _heartbeatTimer;

        /// <summary>
        /// Producer and consumer pair. Any thread enqueues a record and calls Set, and Start's loop
        /// waits and then drains the queue. Several Set calls before one wait collapse into a
        /// single release, which is why ProcessQueue empties the whole queue instead of sending one
        /// record per signal.
        /// </summary>
        private AutoResetEvent _waitForRecordAutoResetEvent;
        private ConcurrentQueue<byte[]> _recordQueue;

        private long _lapsToGo;

        public long LapsToGo
        {
            get { return _lapsToGo; }
            set
            {
                if (_lapsToGo != value)
                {
                    _lapsToGo = value;
                    NotifyPropertyChanged(nameof(LapsToGo));
                }
            }
        }

        /// <summary>
        /// TimeToGo, RaceTime, LapsToGo and FlagStatus are read only when QueueHeartbeat builds the
        /// "F" record.
        /// </summary>
        private TimeSpan _timeToGo;

        public TimeSpan TimeToGo
        {
            get { return _timeToGo; }
            set
            {
                if (_timeToGo != value)
                {
                    _timeToGo = value;
                    NotifyPropertyChanged(nameof(TimeToGo));
                }
            }
        }

        private TimeSpan _raceTime;

        public TimeSpan RaceTime
        {
            get { return _raceTime; }
            set
            {
                if (_raceTime != value)
                {
                    _raceTime = value;
                    NotifyPropertyChanged(nameof(RaceTime));
                }
            }
        }

        private string _flagStatus;

        public string FlagStatus
        {
            get { return _flagStatus; }
            set
            {
                if (_flagStatus != value)
                {
                    _flagStatus = value;
                    NotifyPropertyChanged(nameof(FlagStatus));
                }
            }
        }

        /// <summary>
        /// The timer fires every 1000 ms and repeats, but it is started only in Start after the
        /// listener is created. The event starts unsignalled, so Start's first WaitOne blocks until
        /// a record is queued or Shutdown runs.
        /// </summary>
        public RMonitorModuleWorker(IDeviceCenterManager iDeviceCenterManager)
        {
            _iDeviceCenterManager = iDeviceCenterManager;
            _portNumber = 50001;
            _deviceConnections = new ObservableCollection<RMonitorDeviceConnection>();

            _heartbeatTimer = new System.Timers.Timer();
            _heartbeatTimer.Interval = 1000;
            _heartbeatTimer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);

            _allowedConnections = 5;

            _waitForRecordAutoResetEvent = new AutoResetEvent(false);
            _recordQueue = new ConcurrentQueue<byte[]>();
        }

        /// <summary>
        /// Blocks the calling thread until Shutdown. The first pass creates the listener and starts
        /// the heartbeat timer. Each later pass sleeps on the event and then drains the queue.
        /// </summary>
        public void Start()
        {
            //Indicate the module has been activated.
            _isActive = true;
            NotifyPropertyChanged(nameof(IsActive));
            // Clears any error left from a previous run, so ErrorMessage reflects only this run.
            _errorMessage = null;
            NotifyPropertyChanged(nameof(ErrorMessage));

            while (_isActive)
            {
                if (_rMonitorServerSocket == null)
                {
                    StartSocketServer();
                    _heartbeatTimer.Start();
                }

                _waitForRecordAutoResetEvent.WaitOne();   //Wait for outgoing record to come in ...

                // Shutdown sets the event after clearing _isActive, and this check lets the loop
                // leave without sending anything.
                if (!_isActive)
                    break;

                ProcessQueue();
            }
        }

        /// <summary>
        /// Raises change notifications for the two properties that background threads update
        /// without notifying.
        /// </summary>
        public void RefreshAll()
        {
            NotifyPropertyChanged(nameof(DeviceConnections));
            NotifyPropertyChanged(nameof(ErrorMessage));
        }

        /// <summary>
        /// Can run on Start's thread from ProcessQueue, on a socket callback thread, or from
        /// Shutdown, and the lock serialises changes to the list. Connections of another type, or
        /// ones without a socket, are left untouched and stay in the list.
        /// </summary>
        public void Disconnect(IDeviceConnection deviceConnection)
        {
            RMonitorDeviceConnection rMonitorDeviceConnection = deviceConnection as RMonitorDeviceConnection;
            if (rMonitorDeviceConnection == null) return;
            if (rMonitorDeviceConnection.Socket != null)
            {
                try
                {
                    // A socket that is already closed throws ObjectDisposedException here; that
                    // case is ignored, while any other failure is recorded and Close is still
                    // attempted.
                    rMonitorDeviceConnection.Socket.Shutdown(SocketShutdown.Both);
                }
                catch (ObjectDisposedException)
                {
                    //Is the result of disconnecting a scoreboard that has already been disconnected when the RMonitorModule is shut down at the end of the session.
                }
                catch (Exception ex)
                {
                    _errorMessage = ex.ToString();
                    _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }

                try
                {
                    rMonitorDeviceConnection.Socket.Close();
                }
                catch (Exception ex)
                {
                    _errorMessage = ex.ToString();
                    _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }

                // Shutdown already holds this lock while calling Disconnect; Monitor locks are
                // re-entrant, so the same thread takes it again without blocking. Removing a
                // connection that is no longer in the list does nothing.
                lock (_deviceConnections)
                {
                    _deviceConnections.Remove(rMonitorDeviceConnection);
                    NotifyPropertyChanged(nameof(DeviceConnections));
                }
                
                _iDeviceCenterManager.OnConnectionsChanged();
            }
        }

        /// <summary>
        /// Order matters. Clearing _isActive first stops record methods from queuing, stops the
        /// heartbeat, and makes accept callbacks return without re-arming. Stopping the timer
        /// prevents new heartbeats. Signalling the event last lets Start's loop observe the cleared
        /// flag and exit.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;
            NotifyPropertyChanged(nameof(IsActive));
            
            _heartbeatTimer.Stop();

            lock(_deviceConnections)
            {
                //Disconnect all scoreboards ...
                foreach (RMonitorDeviceConnection connection in _deviceConnections.ToArray())
                {
                    Disconnect(connection);
                }
            }
            _iDeviceCenterManager.OnConnectionsChanged();
                
            if (_rMonitorServerSocket != null)
            {
                try
                {
                    // Closing the listener completes any pending BeginAccept. That callback sees
                    // _isActive false and returns without re-arming.
                    _rMonitorServerSocket.Close();
                }
                catch { }
                finally
                {
                    // Nulling in finally guarantees the next Start creates a new listener even
                    // when Close throws.
                    _rMonitorServerSocket = null;
                }
            }

            _iDeviceCenterManager.OnStatusChanged();

            //This call will release the while loop in Start to abort the module's thread.
            _waitForRecordAutoResetEvent.Set();
        }

        /// <summary>
        /// Builds the "F" record from lap count, time to go, current local time of day, race time
        /// and flag status. With 5 laps, 12 min 30 s to go, 14:05:09 local time, 47 min 30 s of
        /// race time and flag "Green", the record is $F,5,"00:12:30","14:05:09","00:47:30","Green"
        /// followed by CR LF.
        /// </summary>
        public void QueueHeartbeat()
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(_lapsToGo);
                record.Append(RMONITOR_SEP);
                // TimeSpan "hh" prints only the hours component, so any whole days are dropped; 1
                // day 2 hours prints as "02".
                record.Append(AddStringQuotes(_timeToGo.ToString("hh\\:mm\\:ss")));
                record.Append(RMONITOR_SEP);
                // Uses DateTime.Now at queue time, not at send time, so a record delayed in the
                // queue carries the time it was built.
                record.Append(AddStringQuotes(DateTime.Now.ToString("HH\\:mm\\:ss")));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(_raceTime.ToString("hh\\:mm\\:ss")));
                record.Append(RMONITOR_SEP);
                // A null flag status becomes an empty quoted field, because String.Format writes
                // null as an empty string.
                record.Append(AddStringQuotes(_flagStatus));

                //The record is added to _recordQueue; the worker thread (ProcessQueue) transmits it
                _recordQueue.Enqueue(GenerateRecord("F", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// This overload, with transponderNumber third and classNumber last, sends command "A"; the
        /// overload below takes classNumber third and additionalData last and sends "COMP". Every
        /// field is quoted except classNumber.
        /// </summary>
        public void CompetitorInformation(string registrationNumber, string number, string transponderNumber, string firstName, string lastName, string nationality, long classNumber)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(number));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(transponderNumber));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(firstName));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(lastName));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(nationality));
                record.Append(RMONITOR_SEP);
                record.Append(classNumber.ToString());

                _recordQueue.Enqueue(GenerateRecord("A", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Field order differs from the "A" overload, with the unquoted class number in third place
        /// and the quoted additional data last.
        /// </summary>
        public void CompetitorInformation(string registrationNumber, string number, long classNumber, string firstName, string lastName, string nationality, string additionalData)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(number));
                record.Append(RMONITOR_SEP);
                record.Append(classNumber.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(firstName));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(lastName));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(nationality));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(additionalData));
                
                _recordQueue.Enqueue(GenerateRecord("COMP", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// With uniqueNumber 12 and description Race 1, the bytes queued are $B,12,"Race 1"
        /// followed by CR LF.
        /// </summary>
        public void RunInformation(long uniqueNumber, string description)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(uniqueNumber.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(description));

                //Queue record. Release the processing thread to process the record.
                _recordQueue.Enqueue(GenerateRecord("B", record.ToString()));
                _waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }

        }

        /// <summary>
        /// Same layout as RunInformation, an unquoted number then a quoted description, under
        /// command "C".
        /// </summary>
        public void ClassInformation(long uniqueNumber, string description)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(uniqueNumber.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(description));

                _recordQueue.Enqueue(GenerateRecord("C", record.ToString()));
                _waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Both description and value are quoted, so a numeric setting is sent as text.
        /// </summary>
        public void SettingInformation(string description, string value)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(description));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(value));

                _recordQueue.Enqueue(GenerateRecord("E", record.ToString()));
                _waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Times use hh:mm:ss.fff; a total of 1 h 2 min 3.456 s is sent as "01:02:03.456", and
        /// whole days are dropped as in the heartbeat.
        /// </summary>
        public void RaceInformation(long position, string registrationNumber, long laps, TimeSpan totalTime)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(position.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(laps.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(totalTime.ToString("hh\\:mm\\:ss\\.fff")));

                _recordQueue.Enqueue(GenerateRecord("G", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Same layout as RaceInformation, with best lap and best lap time, under command "H".
        /// </summary>
        public void PracticeQualifyingInformation(long position, string registrationNumber, long bestLap, TimeSpan bestLapTime)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(position.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(bestLap.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(bestLapTime.ToString("hh\\:mm\\:ss\\.fff")));

                _recordQueue.Enqueue(GenerateRecord("H", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        public void InitRecord(TimeSpan timeOfDay, DateTime date)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(timeOfDay.ToString("hh\\:mm\\:ss\\.fff")));
                record.Append(RMONITOR_SEP);
                // "dd MMM yy" with no format provider takes the month abbreviation from the
                // current culture, so the text depends on the machine's culture settings.
                record.Append(AddStringQuotes(date.ToString("dd MMM yy")));

                _recordQueue.Enqueue(GenerateRecord("I", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Registration number, lap time and total time, all quoted, under command "J"; the times
        /// use the same hh:mm:ss.fff format as the race records.
        /// </summary>
        public void PassingInformation(string registrationNumber, TimeSpan laptime, TimeSpan totalTime)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(laptime.ToString("hh\\:mm\\:ss\\.fff")));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(totalTime.ToString("hh\\:mm\\:ss\\.fff")));

                _recordQueue.Enqueue(GenerateRecord("J", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Registration number, number, unquoted lap count, then total time and correction as
        /// quoted hh:mm:ss.fff values, under command "COR".
        /// </summary>
        public void CorrectedFinishTimeInformation(string registrationNumber, string number, long laps, TimeSpan totalTime, TimeSpan correction)
        {
            try
            {
                //If module is not active: Module is in a process of shutting down. No more messages allowed.
                if (!_isActive) return;

                StringBuilder record = new StringBuilder();
                record.Append(AddStringQuotes(registrationNumber));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(number));
                record.Append(RMONITOR_SEP);
                record.Append(laps.ToString());
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(totalTime.ToString("hh\\:mm\\:ss\\.fff")));
                record.Append(RMONITOR_SEP);
                record.Append(AddStringQuotes(correction.ToString("hh\\:mm\\:ss\\.fff")));


                _recordQueue.Enqueue(GenerateRecord("COR", record.ToString()));

                _waitForRecordAutoResetEvent.Set();  //Release the waiting thread (ProcessQueue) to send the queued records
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Binds to every IPv4 address on _portNumber and starts the asynchronous accept chain.
        /// Failures are recorded and reported, not rethrown, so Start still goes on to wait for
        /// records.
        /// </summary>
        private void StartSocketServer()
        {
            try
            {
                _iDeviceCenterManager.OnConnectionsChanged();

                IPEndPoint serverIPEndPoint = new IPEndPoint(IPAddress.Any, (int)_portNumber);
                _rMonitorServerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Applies to the synchronous Send in ProcessQueue; a send blocked longer than 5 s
                // throws SocketException, and that connection is then disconnected.
                _rMonitorServerSocket.SendTimeout = SEND_TIMEOUT;
                _rMonitorServerSocket.ReceiveTimeout = RECEIVE_TIMEOUT;

                _rMonitorServerSocket.Bind(serverIPEndPoint);
                _rMonitorServerSocket.Listen(_allowedConnections);
                _iDeviceCenterManager.OnStatusChanged();

                //Handle new connections asynchronously.
                _rMonitorServerSocket.BeginAccept(NewConnectionCallback, _rMonitorServerSocket);
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Runs on a pool thread for each completed accept. It registers the client, starts its
        /// read loop, and re-arms the accept in finally, so one failed accept does not stop later
        /// ones.
        /// </summary>
        private void NewConnectionCallback(IAsyncResult result)
        {
            Socket listener = (Socket)result.AsyncState;
            try
            {
                RMonitorDeviceConnection rMonitorDeviceConnection = new RMonitorDeviceConnection(BUFFER_SIZE);
                rMonitorDeviceConnection.ModuleType = ModuleType.RMonitor;
                rMonitorDeviceConnection.ApplicationType = ApplicationType.Scoreboard;
                rMonitorDeviceConnection.DeviceName = "Scoreboard";
                rMonitorDeviceConnection.ClientOperatingSystem = ClientOperatingSystem.Unknown;
                rMonitorDeviceConnection.ConnectedDateTime = DateTime.Now;
                // When the module is stopping, it returns before EndAccept, and finally also skips
                // re-arming because _isActive is false.
                if (!_isActive) return;

                //Finish accepting the connection.
                rMonitorDeviceConnection.Socket = listener.EndAccept(result);
                IPEndPoint remoteIPEndPoint = rMonitorDeviceConnection.Socket.RemoteEndPoint as IPEndPoint;  //Get the IP address of the connected device.
                // The cast gives an IPv4 endpoint because the listener was created with
                // AddressFamily.InterNetwork.
                rMonitorDeviceConnection.IPAddress = remoteIPEndPoint.Address.ToString();
                
                lock (_deviceConnections)
                {
                    _deviceConnections.Add(rMonitorDeviceConnection);
                    NotifyPropertyChanged(nameof(DeviceConnections));
                }
                _iDeviceCenterManager.OnConnectionsChanged();
                // The manager receives the new connection right after it is listed.
                _iDeviceCenterManager.OnRefreshRequested(rMonitorDeviceConnection);

                //New connection is accepted, begin reading request.
                rMonitorDeviceConnection.Socket.BeginReceive(rMonitorDeviceConnection.Buffer
                    , 0
                    , rMonitorDeviceConnection.Buffer.Length
                    , SocketFlags.None
                    , ExistingConnectionCallback
                    , rMonitorDeviceConnection);
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
            finally
            {
                // Re-arming in finally keeps accepting even after one failed accept. After
                // Shutdown the listener is null or closed, and re-arming is then skipped.
                if (_isActive)
                {
                    //Prepare to receive another connection
                    Socket server = _rMonitorServerSocket;
                    try
                    {
                        server?.BeginAccept(NewConnectionCallback, server);
                    }
                    catch (ObjectDisposedException)
                    {
                        //The listener was closed by Shutdown.
                    }
                }
            }
        }

        private void ExistingConnectionCallback(IAsyncResult result)
        {
            // Each read completes here on a pool thread. Incoming bytes are decoded and dropped;
            // the loop exists so a graceful close (0 bytes) removes the connection.
            RMonitorDeviceConnection rMonitorDeviceConnection = (RMonitorDeviceConnection)result.AsyncState;
            try
            {
                // When the socket reports not connected, the callback ends without EndReceive and
                // without starting another read, so this connection is no longer read.
                if (rMonitorDeviceConnection.Socket.Connected)
                {
                    //Read data from the client socket.
                    int read = rMonitorDeviceConnection.Socket.EndReceive(result);
                    if (read > 0)
                    {
                        rMonitorDeviceConnection.Request?.Append(Encoding.UTF7.GetString(rMonitorDeviceConnection.Buffer, 0, read));

                        //Clear the stringbuilder. Currently the stringbuilder is not used to do something smart.
                        rMonitorDeviceConnection.Request?.Clear();

                        //Continue listening for data.
                        if (rMonitorDeviceConnection.Socket.Connected)
                        {
                            rMonitorDeviceConnection.Socket.BeginReceive(rMonitorDeviceConnection.Buffer
                                , 0
                                , rMonitorDeviceConnection.Buffer.Length
                                , SocketFlags.None
                                , ExistingConnectionCallback
                                , rMonitorDeviceConnection);
                        }
                    }
                    else
                    {
                        //If no data was recieved then the connection is probably dead.
                        Disconnect(rMonitorDeviceConnection);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here also end the read chain for this connection, because no new
                // BeginReceive is issued.
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        //Write data from _recordQueue to Scoreboards.
        private void ProcessQueue()
        {
            //If module is not active: Module is in a process of shutting down. No more messages allowed.
            if (!_isActive) return;

            try
            {
                //Write queued record to scoreboards
                while (true)
                {
                    byte[] record;

                    if (!_recordQueue.TryDequeue(out record))
                        break;

                    // Sends to a copy of the list because Disconnect inside the loop removes
                    // failed connections from _deviceConnections.
                    foreach (RMonitorDeviceConnection connection in _deviceConnections.ToArray())
                    {
                        try
                        {
                            connection.Socket.Send(record);
                            // The pause follows every send to every connection, so 3 queued
                            // records and 5 connections spend at least 150 ms sleeping.
                            Thread.Sleep(10);
                        }
                        catch (SocketException)
                        {
                            //SocketException1: Broken pipe
                            Disconnect(connection);
                        }
                        catch (Exception ex)
                        {
                            _errorMessage = ex.ToString();
                            _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                            Disconnect(connection);
                        }
                    }

                    //Keep a log of all the sent queries.
                    _iDeviceCenterManager.OnLoggingRequest(MODULE_NAME, Encoding.UTF7.GetString(record));
                }
            }
            catch (Exception ex)
            {
                _errorMessage = ex.ToString();
                _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Wraps the value in double quotes without escaping, so embedded quotes are written
        /// unchanged; Smith becomes "Smith" and null becomes "".
        /// </summary>
        private string AddStringQuotes(string rMonitorString)
        {
            return String.Format("\"{0}\"", rMonitorString);
        }

        /// <summary>
        /// GenerateRecord("B", "12,\"Race 1\"") yields the ASCII bytes of $B,12,"Race 1" followed
        /// by CR LF. Encoding.ASCII writes each non-ASCII character as '?', so Müller is sent as
        /// M?ller.
        /// </summary>
        private byte[] GenerateRecord(string command, string restOfTheRecord)
        {
            StringBuilder fullRecord = new StringBuilder();
            fullRecord.Append(RMONITOR_SOR);
            fullRecord.Append(command);
            fullRecord.Append(RMONITOR_SEP);
            fullRecord.Append(restOfTheRecord);
            fullRecord.Append(RMONITOR_EOR1);
            fullRecord.Append(RMONITOR_EOR2);
            return Encoding.ASCII.GetBytes(fullRecord.ToString());
        }

        /// <summary>
        /// Fires on a pool thread every second once started. It queues a heartbeat only while
        /// active and while at least one scoreboard is connected.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //If module is not active: Module is in a process of shutting down. No more messages allowed.
            if (!_isActive) return;

            //If no connections - no need to continue.
            if (DeviceConnections.Count == 0) return;

            try
            {
                QueueHeartbeat();
            }
            catch { }
        }

        /// <summary>
        /// Raised on whichever thread changed the value, including socket callback threads and
        /// Start's thread.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
