/*
 * Serves a one-way TCP timing feed. Scoring code calls the public Queue and Update methods, which
 * encode fields as hexadecimal or Latin-1 text, frame them with GenerateRecord and put the bytes
 * on a concurrent queue before signalling an AutoResetEvent. Start runs a blocking loop that opens
 * the listening socket, starts two timers and, on each signal, drains the queue to every connected
 * client through ProcessQueue. The 200 ms timer emits heartbeats, and the 1000 ms timer
 * periodically resends entry, run, track and version records built from the state stored by the
 * Update methods. Shutdown clears the active flag, closes every socket and wakes the loop so that
 * Start returns.
 */
namespace TorteRex.DeviceCenter.MultiLoopTiming.Module
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using TorteRex.DeviceCenter.Objects.Enums;
    using TorteRex.DeviceCenter.Objects.Interfaces;

    /// <summary>
    /// Implements the module contracts for the device center manager. The manager receives the
    /// error, status and connection-change callbacks, and every record that is sent is also handed
    /// to its logging hook. Bindable settings raise PropertyChanged through NotifyPropertyChanged.
    /// </summary>
    public class MultiLoopTimingModuleWorker : TorteRex.DeviceCenter.Objects.Interfaces.IMultiLoopTimingModule, TorteRex.DeviceCenter.Objects.Interfaces.IModule, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Reported by Name and passed as the source in every OnErrorOccurred call made by this
        /// worker.
        /// </summary>
        const string MODULE_NAME = "Multiloop Timing";
        /// <summary>
        /// Both version numbers are sent in hex by QueueVersionStreamInformation, and the major
        /// number also fills the sequence field of that record.
        /// </summary>
        const int VERSION_NUMBER_MAJOR = 1;
        const int VERSION_NUMBER_MINOR = 7;
        const string VERSION_INFORMATION = "Feed by TorteRex ScoringEngine";
        /// <summary>
        /// Timeouts in milliseconds applied to the listening socket in StartSocketServer.
        /// int.MaxValue milliseconds is about 24.8 days, so receives are effectively unbounded.
        /// </summary>
        const int SEND_TIMEOUT = 5000;
        const int RECEIVE_TIMEOUT = int.MaxValue;
        /// <summary>
        /// Size of each client's receive buffer, passed to the MultiLoopTimingDeviceConnection
        /// constructor in NewConnectionCallback.
        /// </summary>
        const int BUFFER_SIZE = 8192;
        /// <summary>
        /// Framing bytes used by GenerateRecord. Every record starts with SOR, its fields are split
        /// by SEP, and EOR1 followed by EOR2 closes it.
        /// </summary>
        const int MULTILOOPTIMING_SOR = 0x24;
        const int MULTILOOPTIMING_SEP = 0xA6;
        /// <summary>
        /// Upper bound for the rolling counters. IncrementSequenceNumber turns this value plus one
        /// back into 0, so a counter's sequence field never exceeds five hex digits.
        /// </summary>
        const int MULTILOOPTIMING_SEQUENCE_NUMBER_MAX = 0xFFFFF;
        const int MULTILOOPTIMING_EOR1 = 0x0D;
        const int MULTILOOPTIMING_EOR2 = 0x0A;
        /// <summary>
        /// Passed to Socket.Listen as the backlog in StartSocketServer. The constructor defaults it
        /// to 5.
        /// </summary>
        int _allowedConnections;
        /// <summary>
        /// Gates the Start loop, both timer handlers, accept rearming and every Queue method.
        /// </summary>
        bool _isActive;
        /// <summary>
        /// Accepted clients. Adds and removes happen under a lock on this collection, and
        /// ProcessQueue and Shutdown iterate a ToArray snapshot of it.
        /// </summary>
        ObservableCollection<MultiLoopTimingDeviceConnection> _deviceConnections;
        /// <summary>
        /// Text of the most recent exception caught anywhere in the worker. Start clears it, and it
        /// is announced through PropertyChanged only by Start and RefreshAll.
        /// </summary>
        string _errorMessage;
        long _heartbeatRecordRepeatSeconds = 1;
        long _completeLapResultsRepeatSeconds = 20;
        long _completeSectionsResultsRepeatSeconds = 30;
        long _flagInformationRepeatSeconds = 20;
        long _invalidLapInformationRepeatSeconds = 40;
        /// <summary>
        /// The per-second timer uses this and the run, track and version periods as a modulus of
        /// its tick count. For example, 15 resends the entry list on ticks 0, 15, 30 and so on.
        /// </summary>
        long _currentEntriesInformationRepeatSeconds = 15;
        long _currentRunInformationRepeatSeconds = 40;
        long _currentTrackInformationRepeatSeconds = 40;
        long _announcementInformationRepeatSeconds = 60;
        long _versionInformationRepeatSeconds = 60;


        private TorteRex.DeviceCenter.Objects.Interfaces.IDeviceCenterManager _iDeviceCenterManager;
        long _portNumber;

        /// <summary>
        /// Null means the worker is not started yet or has already been shut down. The Start loop
        /// creates the socket only while this field is null.
        /// </summary>
        Socket _multiLoopTimingServerSocket;
        /// <summary>
        /// Elapsed runs on thread-pool threads, so the handlers can overlap with each other, with
        /// socket callbacks and with the Start loop. That is why the queue is a ConcurrentQueue.
        /// </summary>
        System.Timers.Timer _heartbeatTimer;
        System.Timers.Timer _perSecondTimer;
        /// <summary>
        /// Signal from producers to the Start loop. Several Set calls made before the loop wakes
        /// collapse into one wake-up, which is why ProcessQueue drains the whole queue rather than
        /// a single record.
        /// </summary>
        AutoResetEvent _waitForRecordAutoResetEvent;
        /// <summary>
        /// Framed records waiting to be sent, kept in the order they were queued. Timer threads and
        /// callers fill it; only ProcessQueue empties it.
        /// </summary>
        ConcurrentQueue<byte[]> _recordQueue;

        /// <summary>
        /// Re-entrancy guard. A tick that fires while the previous heartbeat is still being queued
        /// returns instead of running in parallel.
        /// </summary>
        bool _isProcessingHeartbeat = false;
        int _heartbeatSequenceNumber = 0;

        /// <summary>
        /// Guard and counter for the per-second timer. The counter acts as a seconds clock for the
        /// periodic resends and only advances on ticks that pass the early checks.
        /// </summary>
        bool _isProcessingPerSecond = false;
        int _perSecondSequenceNumber = 0;

        /// <summary>
        /// Status letter sent in every heartbeat. QueueFlagInformation overwrites it, and the value
        /// "U" makes the heartbeat send FFFF as its time-to-go field.
        /// </summary>
        string _trackStatus = "C";
        /// <summary>
        /// Heartbeat fields set through the public properties. They are written as unpadded
        /// uppercase hex.
        /// </summary>
        long _elapsedTimeMilliseconds = 0;
        long _lapsToGo = 0;
        long _timeToGoMilliseconds = 0;
        /// <summary>
        /// Sequence numbers for F and N records. Each is advanced after its record is queued, and
        /// ClearRaceCounters resets both to 0.
        /// </summary>
        int _flagChangeSequenceNumber = 0;
        int _leadChangeSequenceNumber = 0;

        /// <summary>
        /// Inputs for the periodic resends. The Update methods replace them wholesale and the
        /// per-second timer reads them. The lists are the caller's own instances, not copies.
        /// </summary>
        List<IEntryInformation> _multiLoopEntries;
        long _runID;
        string _eventName;
        string _runName;
        string _runType;
        long _trackID;
        string _trackName;
        string _venue;
        float _trackLength;
        List<IMultiLoopTimingSection> _multiLoopTimingSections;

        /// <summary>
        /// When true, each heartbeat tick replays lines from the embedded log instead of building a
        /// heartbeat, and every other Queue method returns at once.
        /// </summary>
        bool _logPlaybackMode = false;
        string _logFile;
        /// <summary>
        /// Its position persists between heartbeat ticks, so each tick continues reading where the
        /// previous one stopped.
        /// </summary>
        StringReader _logFileStringReader;
        /// <summary>
        /// Count of log lines consumed so far. Playback stops once this count exceeds
        /// _logFileLineLimit.
        /// </summary>
        long _logFileLine = 0;
        long _logFileLineLimit = 0;

        public Objects.Enums.ModuleType ModuleType
        {
            get { return ModuleType.MultiLoopTiming; }
        }

        public bool IsActive
        {
            get
            {
                return this._isActive;
            }
            set
            {
                // Writing the current value returns early, so setting true on an active module
                // does not ask the manager to start it again.
                if (this._isActive != value)
                {
                    this._isActive = value;
                    this.NotifyPropertyChanged("IsActive");

                    if (this._isActive)
                    {
                        this._iDeviceCenterManager.StartModule(TorteRex.DeviceCenter.Objects.Enums.ModuleType.MultiLoopTiming);
                    }
                    else if (!this._isActive)
                    {
                        this._iDeviceCenterManager.ShutdownModule(TorteRex.DeviceCenter.Objects.Enums.ModuleType.MultiLoopTiming);
                    }
                }
            }
        }

        /// <summary>
        /// Only read when StartSocketServer calls Listen, so a change takes effect only when the
        /// listening socket is next created.
        /// </summary>
        public int AllowedConnections
        {
            get
            {
                return this._allowedConnections;
            }
            set
            {
                if (this._allowedConnections != value)
                {
                    this._allowedConnections = value;
                }
            }
        }

        public string Name
        {
            get
            {
                return MODULE_NAME;
            }
        }

        public ObservableCollection<IDeviceConnection> DeviceConnections
        {
            get
            {
                // Returns a new collection on every call, so callers cannot add to or remove from
                // the tracked list. The timer handlers use only its Count.
                return new ObservableCollection<IDeviceConnection>(this._deviceConnections.Cast<IDeviceConnection>());
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }
        }

        /// <summary>
        /// Read only when StartSocketServer binds. A new value therefore applies after the next
        /// Shutdown and Start cycle, which recreates the socket.
        /// </summary>
        public long PortNumber
        {
            get 
            { 
                return this._portNumber; 
            }
            set 
            {
                if (this._portNumber != value)
                {
                    this._portNumber = value;
                    this.NotifyPropertyChanged("PortNumber");
                }
            }
        }

        public long HeartbeatRecordRepeatSeconds 
        {
            get
            {
                return this._heartbeatRecordRepeatSeconds;
            }
            // The repeat-period setters notify on every write, even when the value is unchanged,
            // unlike PortNumber and TrackStatus.
            set
            {
                this._heartbeatRecordRepeatSeconds = value;
                this.NotifyPropertyChanged("HeartbeatRecordRepeatSeconds");
            }
        }
        public long CompleteLapResultsRepeatSeconds 
        {
            get
            {
                return this._completeLapResultsRepeatSeconds;
            }
            set
            {
                this._completeLapResultsRepeatSeconds = value;
                this.NotifyPropertyChanged("CompleteLapResultsRepeatSeconds");
            }
        }

        public long CompleteSectionsResultsRepeatSeconds 
        {
            get
            {
                return this._completeSectionsResultsRepeatSeconds;
            }
            set
            {
                this._completeSectionsResultsRepeatSeconds = value;
                this.NotifyPropertyChanged("CompleteSectionsResultsRepeatSeconds");
            }
        }

        public long FlagInformationRepeatSeconds 
        {
            get
            {
                return this._flagInformationRepeatSeconds;
            }
            set
            {
                this._flagInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("FlagInformationRepeatSeconds");
            }
        }

        public long InvalidLapInformationRepeatSeconds 
        {
            get
            {
                return this._invalidLapInformationRepeatSeconds;
            }
            set
            {
                this._invalidLapInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("InvalidLapInformationRepeatSeconds");
            }
        }

        public long CurrentEntriesInformationRepeatSeconds 
        {
            get
            {
                return this._currentEntriesInformationRepeatSeconds;
            }
            // A value of 0 makes the modulus in _perSecondTimer_Elapsed throw
            // DivideByZeroException. The empty catch there swallows it, so that tick queues no
            // record.
            set
            {
                this._currentEntriesInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("CurrentEntriesInformationRepeatSeconds");
            }
        }

        public long CurrentRunInformationRepeatSeconds 
        {
            get
            {
                return this._currentRunInformationRepeatSeconds;
            }
            set
            {
                this._currentRunInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("CurrentRunInformationRepeatSeconds");
            }
        }

        public long CurrentTrackInformationRepeatSeconds 
        {
            get
            {
                return this._currentTrackInformationRepeatSeconds;
            }
            set
            {
                this._currentTrackInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("CurrentTrackInformationRepeatSeconds");
            }
        }

        public long AnnouncementInformationRepeatSeconds 
        {
            get
            {
                return this._announcementInformationRepeatSeconds;
            }
            set
            {
                this._announcementInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("AnnouncementInformationRepeatSeconds");
            }
        }

        public long VersionInformationRepeatSeconds 
        {
            get
            {
                return this._versionInformationRepeatSeconds;
            }
            set
            {
                this._versionInformationRepeatSeconds = value;
                this.NotifyPropertyChanged("VersionInformationRepeatSeconds");
            }
        }

        public string TrackStatus 
        {
            get 
            { 
                return this._trackStatus; 
            }
            set
            {
                // Only a real change notifies. QueueFlagInformation writes the field directly, so
                // a status change arriving with a flag record raises no notification.
                if (this._trackStatus != value)
                {
                    this._trackStatus = value;
                    this.NotifyPropertyChanged("TrackStatus");
                }
            }
        }

        public long ElapsedTimeMilliseconds 
        {
            get
            {
                return this._elapsedTimeMilliseconds;
            }
            set
            {
                // Notifies on every write even when the value repeats, unlike LapsToGo and
                // TimeToGoMilliseconds, which check for change first.
                this._elapsedTimeMilliseconds = value;
                this.NotifyPropertyChanged("ElapsedTimeMilliseconds");
            }
        }

        public long LapsToGo 
        {
            get
            {
                return this._lapsToGo;
            }
            set
            {
                if (this._lapsToGo != value)
                {
                    this._lapsToGo = value;
                    this.NotifyPropertyChanged("LapsToGo");
                }
            }
        }

        public long TimeToGoMilliseconds 
        {
            get
            {
                return this._timeToGoMilliseconds;
            }
            set
            {
                if (this._timeToGoMilliseconds != value)
                {
                    this._timeToGoMilliseconds = value;
                    this.NotifyPropertyChanged("TimeToGoMilliseconds");
                }
            }
        }

        /// <summary>
        /// Sets defaults and builds both timers without starting them. Nothing is queued by the
        /// timers until Start runs.
        /// </summary>
        public MultiLoopTimingModuleWorker (IDeviceCenterManager iDeviceCenterManager)
        {
            this._iDeviceCenterManager = iDeviceCenterManager;
            // Default listening port. Set PortNumber before Start to use another.
            this._portNumber = 50003;
            this._deviceConnections = new ObservableCollection<MultiLoopTimingDeviceConnection>();
            this._heartbeatTimer = new System.Timers.Timer();
            // Heartbeat interval in milliseconds; the resend timer below ticks once per second.
            this._heartbeatTimer.Interval = 200;
            this._heartbeatTimer.Elapsed += this._heartbeatTimer_Elapsed;
            this._perSecondTimer = new System.Timers.Timer();
            this._perSecondTimer.Interval = 1000;
            this._perSecondTimer.Elapsed += this._perSecondTimer_Elapsed;
            this._allowedConnections = 5;
            this._heartbeatSequenceNumber = 0;
            this._perSecondSequenceNumber = 0;
            this._flagChangeSequenceNumber = 0;
            this._leadChangeSequenceNumber = 0;
            this._trackStatus = "C";
            this._elapsedTimeMilliseconds = 0;
            this._lapsToGo = 0;
            this._timeToGoMilliseconds = 0;
            // Starts unsignalled, so the Start loop blocks until the first record is queued.
            this._waitForRecordAutoResetEvent = new AutoResetEvent(false);
            this._recordQueue = new ConcurrentQueue<byte[]>();
            this._multiLoopEntries = new List<IEntryInformation>();
            this._multiLoopTimingSections = new List<IMultiLoopTimingSection>();

            this._logPlaybackMode = false;
            this._logFileLine = 0;
            // Playback stops after this many log lines, checked at the top of each read in
            // QueueHeartbeat.
            this._logFileLineLimit = 278;

            // The log is loaded only in playback mode, so _logFileStringReader stays null
            // otherwise.
            if (this._logPlaybackMode)
            {
                this.LoadLogFile();
            }
        }

        /// <summary>
        /// Blocks the calling thread until Shutdown, because every record is sent from inside this
        /// loop. It must run on a thread that can be held for the module's lifetime.
        /// </summary>
        public void Start()
        {
            // The field is written directly, so the IsActive setter's call to StartModule is not
            // triggered from here.
            this._isActive = true;
            this.NotifyPropertyChanged("IsActive");

            this._errorMessage = null;
            this.NotifyPropertyChanged("ErrorMessage");

            while (this._isActive)
            {
                // The socket and timers are set up on the first pass, or after Shutdown has nulled
                // the socket. If StartSocketServer fails, the error is stored, the timers still
                // start and the loop keeps waiting for signals.
                if (this._multiLoopTimingServerSocket == null)
                {
                    this.StartSocketServer();
                    this._heartbeatTimer.Start();
                    this._perSecondTimer.Start();
                }

                this._waitForRecordAutoResetEvent.WaitOne();  //Wait for a signal that there is a record to be sent.

                // Shutdown sets the event after clearing _isActive. This check lets the loop exit
                // without sending anything still left in the queue.
                if (!this._isActive)
                {
                    break;
                }

                this.ProcessQueue();
            }
        }

        /// <summary>
        /// Re-raises notifications for values whose changes are not always announced, such as
        /// connection lists and ErrorMessage set inside catch blocks.
        /// </summary>
        public void RefreshAll()
        {
            this.NotifyPropertyChanged("DeviceConnections");
            this.NotifyPropertyChanged("ErrorMessage");
        }

        /// <summary>
        /// Called from Shutdown, from failed sends in ProcessQueue and when a peer closes in
        /// ExistingConnectionCallback. Removing an item that is already gone from the collection
        /// does nothing.
        /// </summary>
        public void Disconnect(IDeviceConnection deviceConnection)
        {
            // Connections of any other type are ignored.
            if (!(deviceConnection is MultiLoopTimingDeviceConnection multiLoopTimingDeviceConnection))
            {
                return;
            }

            // A connection whose Socket was never assigned is neither closed nor removed, and no
            // change is reported.
            if (multiLoopTimingDeviceConnection.Socket != null)
            {
                try
                {
                    // ObjectDisposedException means the socket was already closed, for example by
                    // an earlier Disconnect, so it is ignored.
                    multiLoopTimingDeviceConnection.Socket.Shutdown(SocketShutdown.Both);
                }
                catch (ObjectDisposedException)
                {
                    //No Action Required
                }
                catch (Exception ex)
                {
                    this._errorMessage = ex.ToString();
                    this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }

                // Close runs even when Shutdown failed, and removal below happens whatever the
                // outcome of either call.
                try
                {
                    multiLoopTimingDeviceConnection.Socket.Close();
                }
                catch (Exception ex)
                {
                    this._errorMessage = ex.ToString();
                    this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }

                // Monitor locks are re-entrant, so the call from Shutdown, which already holds
                // this lock, does not deadlock.
                lock (this._deviceConnections)
                {
                    this._deviceConnections.Remove(multiLoopTimingDeviceConnection);
                    this.NotifyPropertyChanged("DeviceConnections");
                }

                this._iDeviceCenterManager.OnConnectionsChanged();
            }
        }

        /// <summary>
        /// The order matters. _isActive goes false first, so timer handlers, accept callbacks and
        /// Queue methods stop producing. Clients and the listener are then closed, and the event is
        /// set last so Start wakes, sees the flag and returns.
        /// </summary>
        public void Shutdown()
        {
            this._isActive = false;
            this.NotifyPropertyChanged("IsActive");

            // Only the per-second timer is stopped here. The heartbeat handler returns early while
            // _isActive is false.
            this._perSecondTimer.Stop();

            lock (this._deviceConnections)
            {
                // Iterates a copy because Disconnect removes items from the collection being
                // walked.
                foreach (MultiLoopTimingDeviceConnection multiLoopTimingDeviceConnection in this._deviceConnections.ToArray<MultiLoopTimingDeviceConnection>())
                {
                    this.Disconnect(multiLoopTimingDeviceConnection);
                }
            }

            this._iDeviceCenterManager.OnConnectionsChanged();

            // Closing the listener completes any pending BeginAccept. NewConnectionCallback then
            // sees _isActive false and returns without rearming the accept.
            if (this._multiLoopTimingServerSocket != null)
            {
                try
                {
                    this._multiLoopTimingServerSocket.Close();
                }
                catch
                {

                }
                finally
                {
                    // Nulling the field makes the next Start create a fresh listening socket bound
                    // to the current PortNumber.
                    this._multiLoopTimingServerSocket = null;
                }    
            }

            this._iDeviceCenterManager.OnStatusChanged();
            // Wakes the Start loop so that it can observe _isActive and exit.
            this._waitForRecordAutoResetEvent.Set();
        }

        /// <summary>
        /// Builds a heartbeat from the track status letter, the local clock, elapsed time, laps to
        /// go and time to go, with every numeric field in uppercase hex. It is queued with the
        /// sequence number the caller supplies.
        /// </summary>
        public void QueueHeartbeat(int heartbeatSequenceNumber)
        {
            try
            {
                // In playback mode each call replays log lines up to and including the next line
                // starting with "$H". One timer tick therefore sends one heartbeat plus any
                // records that preceded it in the log.
                if (this._logPlaybackMode)
                {
                    // Nothing is read while no client is connected, so the log position is kept
                    // until someone is listening.
                    if (this._deviceConnections.Count == 0)
                    {
                        return;
                    }

                    bool isHeartbeat = false;
                    while (!isHeartbeat)
                    {
                        if (this._logFileLine > this._logFileLineLimit)
                        {
                            return;
                        }

                        string nextLine = this._logFileStringReader.ReadLine();
                        this._logFileLine++;

                        isHeartbeat = nextLine.StartsWith("$H");

                        // ReadLine strips line endings, so the two end-of-record bytes are
                        // appended to each replayed line.
                        List<byte> logData = [];
                        logData.AddRange(Encoding.UTF8.GetBytes(nextLine));
                        logData.Add(MULTILOOPTIMING_EOR1);
                        logData.Add(MULTILOOPTIMING_EOR2);

                        this._recordQueue.Enqueue(logData.ToArray());
                        this._waitForRecordAutoResetEvent.Set();
                    }

                    return;
                }

                // For example, 90000 ms becomes "15F90". When the status is "U", the field is
                // replaced by "FFFF" whatever the stored value.
                string timeToGoField = this._timeToGoMilliseconds.ToString("X");
                if (this._trackStatus == "U")
                {
                    timeToGoField = "FFFF";
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(this._trackStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // Whole seconds since the Unix epoch from GetTimeDateSecondsInEpochTime, in hex.
                data.AddRange(Encoding.Latin1.GetBytes(this.GetTimeDateSecondsInEpochTime().ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._elapsedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._lapsToGo.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(timeToGoField));

                string sequence = heartbeatSequenceNumber.ToString("X");

                // Command H, type N and an empty preamble. A sequence of 26 is sent as "1A".
                byte[] record = this.GenerateRecord("H", "N", sequence, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Restarts flag and lead-change numbering at 0. The heartbeat and per-second counters are
        /// untouched.
        /// </summary>
        public void ClearRaceCounters()
        {
            this._flagChangeSequenceNumber = 0;
            this._leadChangeSequenceNumber = 0;
        }

        /// <summary>
        /// Encodes every parameter except resultID and lapNumber in the order of the parameter
        /// list. Numbers are uppercase hex and status strings are Latin-1 text, and the result is
        /// queued as a C record of type U.
        /// </summary>
        public void QueueCompletedLapResults(long resultID, long lapNumber, long rank, string competitorNumber, long uniqueIdentifier, long completedLaps, long elapsedTimeMilliseconds, long lastLapTime, string lapStatus, long fastestLapTime, long fastestLap, long timeBehindLeader, long lapsBehindLeader, long timeBehindPreceding, long lapsBehindPreceding, long overallRank, long overallBestLapTime, string currentStatus, string trackStatus, long pitStopCount, long lastPittedLap, long startPosition, long lapsLed)
        {
            // In playback mode only logged data is sent, so live results are dropped here, as in
            // the other Queue methods.
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(rank.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // A null competitor number is sent as a single space, while the section and
                // crossing records send an empty field instead.
                data.AddRange(Encoding.Latin1.GetBytes(competitorNumber ?? " "));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(uniqueIdentifier.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(completedLaps.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lastLapTime.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // lapStatus, currentStatus and trackStatus are not null-checked. A null value
                // throws inside GetBytes, and the record is dropped with the error reported.
                data.AddRange(Encoding.Latin1.GetBytes(lapStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(fastestLapTime.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(fastestLap.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(timeBehindLeader.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lapsBehindLeader.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(timeBehindPreceding.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lapsBehindPreceding.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(overallRank.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(overallBestLapTime.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(currentStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(trackStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(pitStopCount.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lastPittedLap.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(startPosition.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lapsLed.ToString("X")));

                // The hex result ID is followed directly by the hex lap number, so result 26 on
                // lap 3 gives "1A3".
                string sequence = resultID.ToString("X") + lapNumber.ToString("X");

                byte[] record = this.GenerateRecord("C", "U", sequence, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Queues an S record for one competitor's passing of a timing section, with the passing
        /// number in hex as the sequence.
        /// </summary>
        public void QueueSectionResults(long passingNumber, string competitorNumber, long uniqueIdentifier, string sectionIdentifier, long elapsedTimeMilliseconds, long lastSectionTime, long lastLap)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                // Competitor numbers are cut to their first five characters, so "123456" is sent
                // as "12345".
                if (competitorNumber?.Length > 5)
                {
                    competitorNumber = competitorNumber.Substring(0, 5);
                }

                // Identifiers above 65535 are sent as 0 instead, so 70000 goes out as "0".
                if (uniqueIdentifier > 65535)
                {
                    uniqueIdentifier = 0;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(competitorNumber ?? string.Empty));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(uniqueIdentifier.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(sectionIdentifier ?? string.Empty));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lastSectionTime.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lastLap.ToString("X")));

                string sequenceNumber = passingNumber.ToString("X");

                byte[] record = this.GenerateRecord("S", "N", sequenceNumber, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Applies the same clamping as the section results, then queues an L record. source,
        /// trackStatus and crossingStatus are sent as given, and a null one makes GetBytes throw
        /// and drops the record.
        /// </summary>
        public void QueueLineCrossingMessage(long passingNumber, string competitorNumber, long uniqueIdentifier, string timeline, string source, long elapsedTimeMilliseconds, string trackStatus, string crossingStatus)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                if (competitorNumber?.Length > 5)
                {
                    competitorNumber = competitorNumber.Substring(0, 5);
                }

                if (uniqueIdentifier > 65535)
                {
                    uniqueIdentifier = 0;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(competitorNumber ?? string.Empty));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(uniqueIdentifier.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(timeline ?? string.Empty));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(source));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(trackStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(crossingStatus));

                string sequenceNumber = passingNumber.ToString("X");

                byte[] record = this.GenerateRecord("L", "N", sequenceNumber, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Queues an F record and advances the flag counter afterwards, so the first flag after
        /// ClearRaceCounters carries sequence 0.
        /// </summary>
        public void QueueFlagInformation(string trackStatus, long lapNumber, long elapsedGreenTimeMilliseconds, long elapsedGreenLaps, long elapsedYellowTimeMilliseconds, long elapsedYellowLaps, long elapsedRedTimeMilliseconds, long numberOfYellows, string carNumberOfCurrentLeader, string averageRaceSpeedInMilesPerHour)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                // The status is stored before the active check, so heartbeats pick up the new
                // status even when this flag record is not sent.
                this._trackStatus = trackStatus;
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(trackStatus));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lapNumber.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedGreenTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedGreenLaps.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedYellowTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedYellowLaps.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedRedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(numberOfYellows.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // A missing leader number is sent as "0".
                data.AddRange(Encoding.Latin1.GetBytes(carNumberOfCurrentLeader ?? "0"));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // Carries the current lead-change counter, which is the sequence the next N record
                // will use, without advancing it.
                data.AddRange(Encoding.Latin1.GetBytes(this._leadChangeSequenceNumber.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(averageRaceSpeedInMilesPerHour));

                string sequenceNumber = this._flagChangeSequenceNumber.ToString("X");

                byte[] record = this.GenerateRecord("F", "N", sequenceNumber, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
                this._flagChangeSequenceNumber = this.IncrementSequenceNumber(this._flagChangeSequenceNumber);
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        public void QueueInvalidatedLapInformation()
        {

        }

        /// <summary>
        /// Queues an N record whose sequence and last payload field are both the current
        /// lead-change counter, then advances that counter. It wraps to 0 after 0xFFFFF.
        /// </summary>
        public void QueueNewLeaderInformation(string number, long uniqueIdentifier, long lapNumber, long elapsedTimeMilliseconds)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(number ?? string.Empty));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(uniqueIdentifier.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(lapNumber.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(elapsedTimeMilliseconds.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._leadChangeSequenceNumber.ToString("X")));

                string sequenceNumber = this._leadChangeSequenceNumber.ToString("X");

                byte[] record = this.GenerateRecord("N", "N", sequenceNumber, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
                this._leadChangeSequenceNumber = this.IncrementSequenceNumber(this._leadChangeSequenceNumber);
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Stores the caller's list by reference. Later edits to that list by the caller show up at
        /// the next resend.
        /// </summary>
        public void UpdateEntryInformation(List<IEntryInformation> multiLoopTimingEntries)
        {
            this._multiLoopEntries = multiLoopTimingEntries;
        }

        /// <summary>
        /// Only stores the values. Nothing is queued here, so the new run is sent at the next
        /// resend tick.
        /// </summary>
        public void UpdateRunInformation(long runID, string eventName, string runName, string runType)
        {
            this._runID = runID;
            this._eventName = eventName;
            this._runName = runName;
            this._runType = runType;
        }

        /// <summary>
        /// Only stores the values, like UpdateRunInformation. Sections reach clients at the next
        /// track resend.
        /// </summary>
        public void UpdateTrackInformation(long trackID, string trackName, string venue, float trackLength, List<IMultiLoopTimingSection> multiLoopTimingSections)
        {
            this._trackID = trackID;
            this._trackName = trackName;
            this._venue = venue;
            this._trackLength = trackLength;
            this._multiLoopTimingSections = multiLoopTimingSections;
        }

        /// <summary>
        /// Reads the whole embedded log resource into memory once and wraps it in a StringReader,
        /// so heartbeats can consume it line by line.
        /// </summary>
        private void LoadLogFile()
        {
            Assembly assembly = Assembly.Load("TorteRex.DeviceCenter.MultiLoopTiming.Module");
            using (Stream stream = assembly.GetManifestResourceStream("TorteRex.DeviceCenter.MultiLoopTiming.Module.Log.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                this._logFile = reader.ReadToEnd();
            }

            this._logFileStringReader = new StringReader(this._logFile);
        }

        /// <summary>
        /// Binds an IPv4 listener on all interfaces at PortNumber, listens with AllowedConnections
        /// as the backlog and starts the first asynchronous accept.
        /// </summary>
        private void StartSocketServer()
        {
            try
            {
                this._iDeviceCenterManager.OnConnectionsChanged();

                IPEndPoint multiLoopTimingIpEndPoint = new IPEndPoint(IPAddress.Any, (int)this._portNumber);

                this._multiLoopTimingServerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this._multiLoopTimingServerSocket.SendTimeout = SEND_TIMEOUT;
                this._multiLoopTimingServerSocket.ReceiveTimeout = RECEIVE_TIMEOUT;
                this._multiLoopTimingServerSocket.Bind(multiLoopTimingIpEndPoint);
                this._multiLoopTimingServerSocket.Listen(this._allowedConnections);

                this._iDeviceCenterManager.OnStatusChanged();

                this._multiLoopTimingServerSocket.BeginAccept(new AsyncCallback(this.NewConnectionCallback), this._multiLoopTimingServerSocket);
            }
            catch (Exception ex)
            {
                // A failure, such as a port already in use, is kept in _errorMessage and reported
                // as a status change rather than through OnErrorOccurred.
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnStatusChanged();
            }
        }

        /// <summary>
        /// Runs on an I/O thread for each accepted client. It registers the client and starts its
        /// receive loop, and the finally block rearms the accept so that one failure does not stop
        /// listening.
        /// </summary>
        private void NewConnectionCallback(IAsyncResult result)
        {
            Socket serverSocket = (Socket)result.AsyncState;

            try
            {
                // Every client is recorded as a scoreboard with an unknown operating system;
                // nothing sent by the client changes these values.
                MultiLoopTimingDeviceConnection serverDeviceConnection = new MultiLoopTimingDeviceConnection(BUFFER_SIZE)
                {
                    ModuleType = Objects.Enums.ModuleType.MultiLoopTiming,
                    ApplicationType = Objects.Enums.ApplicationType.ScoreBoard,
                    DeviceName = "Scoreboard",
                    ClientOperatingSystem = Objects.Enums.ClientOperatingSystem.Unknown,
                    ConnectedDateTime = DateTime.Now
                };

                // After Shutdown the listener is closed, so the callback returns before calling
                // EndAccept.
                if (!this._isActive)
                {
                    return;
                }

                serverDeviceConnection.Socket = serverSocket.EndAccept(result);

                IPEndPoint ipEndPoint = serverDeviceConnection.Socket.RemoteEndPoint as IPEndPoint;
                // Stores the peer's address text on the connection.
                serverDeviceConnection.IPAddress = ipEndPoint.Address.ToString();

                lock (this._deviceConnections)
                {
                    // Added under the same lock that Disconnect uses for removal.
                    this._deviceConnections.Add(serverDeviceConnection);
                    this.NotifyPropertyChanged("DeviceConnections");
                }

                this._iDeviceCenterManager.OnConnectionsChanged();

                // Keeping a read pending lets a closed peer show up as a zero-byte read in
                // ExistingConnectionCallback.
                serverDeviceConnection.Socket.BeginReceive(serverDeviceConnection.Buffer, 0, serverDeviceConnection.Buffer.Length, 0, new AsyncCallback(this.ExistingConnectionCallback), serverDeviceConnection);
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
            finally
            {
                // Rearms even after an exception above, as long as the module is still active.
                if (this._isActive)
                {
                    this._multiLoopTimingServerSocket.BeginAccept(new AsyncCallback(this.NewConnectionCallback), this._multiLoopTimingServerSocket);
                }
            }
        }

        /// <summary>
        /// Handles each completed read. Incoming bytes are appended to Request and then cleared, so
        /// client input is not acted on. The read is rearmed while the socket is connected, and a
        /// zero-byte read disconnects the client.
        /// </summary>
        private void ExistingConnectionCallback(IAsyncResult result)
        {
            MultiLoopTimingDeviceConnection serverDeviceConnection = (MultiLoopTimingDeviceConnection)result.AsyncState;

            try
            {
                // If the socket already reports disconnected, EndReceive is not called and the
                // receive loop ends without calling Disconnect.
                if (serverDeviceConnection.Socket.Connected)
                {
                    int bufferSize = serverDeviceConnection.Socket.EndReceive(result);

                    if (bufferSize > 0)
                    {
                        serverDeviceConnection.Request?.Append(Encoding.Latin1.GetString(serverDeviceConnection.Buffer, 0, bufferSize));

                        serverDeviceConnection.Request?.Clear();

                        if (serverDeviceConnection.Socket.Connected)
                        {
                            // Rearmed only while the socket still reports connected; otherwise the
                            // loop simply stops.
                            serverDeviceConnection.Socket.BeginReceive(serverDeviceConnection.Buffer, 0, serverDeviceConnection.Buffer.Length, 0, new AsyncCallback(this.ExistingConnectionCallback), serverDeviceConnection);
                        }
                    }
                    else
                    {
                        // Zero bytes from EndReceive means the peer closed its side.
                        this.Disconnect(serverDeviceConnection);
                    }
                }
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Drains every queued record in order. Each record goes to a snapshot of the connected
        /// clients, a failing client is disconnected without stopping delivery to the others, and
        /// the record is then logged through the manager.
        /// </summary>
        private void ProcessQueue()
        {
            // Records still queued after Shutdown stay in the queue and are not sent.
            if (!this._isActive)
            {
                return;
            }

            try
            {
                while (true)
                {
                    // TryDequeue returns false once the queue is empty, which ends the drain.
                    // Records queued while sending are picked up by this same loop.
                    if (!this._recordQueue.TryDequeue(out byte[] record))
                    {
                        break;
                    }

                    // A snapshot is taken per record, so a client dropped while sending one record
                    // is skipped for the rest, and a newly accepted client starts receiving from
                    // the next record.
                    foreach (MultiLoopTimingDeviceConnection multiLoopTimingDeviceConnection in this._deviceConnections.ToArray<MultiLoopTimingDeviceConnection>())
                    {
                        try
                        {
                            multiLoopTimingDeviceConnection.Socket.Send(record);
                        }
                        catch (SocketException)
                        {
                            // A SocketException, such as a connection reset by the peer, drops the
                            // client without recording an error.
                            Disconnect(multiLoopTimingDeviceConnection);
                        }
                        catch (Exception ex)
                        {
                            this._errorMessage = ex.ToString();
                            this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                            // Any other failure is reported and also drops that client.
                            Disconnect(multiLoopTimingDeviceConnection);
                        }
                    }

                    // The logged text is decoded with the same Latin-1 encoding that was used to
                    // build the record.
                    _iDeviceCenterManager.OnLoggingRequest("Multiloop Timing", System.Text.Encoding.Latin1.GetString(record));
                }
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        private byte[] GenerateRecord(string command, string type, string sequenceNumber, string preamble, byte[] restOfTheRecord)
        {
            // For example, a version resend becomes SOR, "V", SEP, "R", SEP, "1", SEP, the empty
            // preamble, SEP, "1", SEP, "7", SEP, the information text, then EOR1 and EOR2.
            List<byte> buffer =
            [
                Convert.ToByte(MULTILOOPTIMING_SOR),
            ];

            buffer.AddRange(Encoding.Latin1.GetBytes(command));
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
            buffer.AddRange(Encoding.Latin1.GetBytes(type));
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
            buffer.AddRange(Encoding.Latin1.GetBytes(sequenceNumber));
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
            buffer.AddRange(Encoding.Latin1.GetBytes(preamble));
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
            // The payload is appended raw and carries its own inner separators, so the separator
            // after the preamble is followed directly by the first payload field.
            buffer.AddRange(restOfTheRecord);
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_EOR1));
            buffer.Add(Convert.ToByte(MULTILOOPTIMING_EOR2));

            return buffer.ToArray();
        }

        /// <summary>
        /// Measures elapsed time on the local clock from DateTime.Now. The cast cuts off fractional
        /// seconds.
        /// </summary>
        private long GetTimeDateSecondsInEpochTime()
        {
            return (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// For example, 5 becomes 6, and 0xFFFFF becomes 0.
        /// </summary>
        private int IncrementSequenceNumber(int sequenceNumber)
        {
            sequenceNumber++;

            if (sequenceNumber > MULTILOOPTIMING_SEQUENCE_NUMBER_MAX)
            {
                sequenceNumber = 0;
            }

            return sequenceNumber;
        }

        /// <summary>
        /// Queues one heartbeat per 200 ms tick while the module is active and at least one client
        /// is connected. Skipped ticks do not advance the sequence.
        /// </summary>
        private void _heartbeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!this._isActive)
            {
                return;
            }

            // DeviceConnections builds a new collection on each tick only so that its Count can be
            // read.
            if (this.DeviceConnections.Count == 0)
            {
                return;
            }

            if (this._isProcessingHeartbeat)
            {
                return;
            }
            this._isProcessingHeartbeat = true;

            try
            {
                this.QueueHeartbeat(this._heartbeatSequenceNumber);
            }
            catch
            {

            }
            finally
            {
                // The counter advances in finally even when queuing failed, so a number is never
                // reused for a later heartbeat.
                this._heartbeatSequenceNumber = this.IncrementSequenceNumber(this._heartbeatSequenceNumber);
                this._isProcessingHeartbeat = false;
            }
        }

        /// <summary>
        /// Counts seconds while clients are connected and resends stored state whenever the count
        /// is a multiple of a repeat period. Count 0 is a multiple of every period, so the first
        /// counted tick sends all four record kinds. The count pauses while no client is connected,
        /// because the early returns skip the increment.
        /// </summary>
        private void _perSecondTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!this._isActive)
            {
                return;
            }

            if (this.DeviceConnections.Count == 0)
            {
                return;
            }

            if (this._isProcessingPerSecond)
            {
                return;
            }
            this._isProcessingPerSecond = true;

            // A zero period throws DivideByZeroException. The empty catch swallows it, and the
            // checks after the failing one are skipped for that tick.
            try
            {
                // With periods 15, 40, 40 and 60, tick 120 sends entry, run, track and version
                // records, while tick 45 sends entries only.
                if ((this._perSecondSequenceNumber % this._currentEntriesInformationRepeatSeconds) == 0)
                {
                    this.QueueEntryInformation(true);
                }

                if ((this._perSecondSequenceNumber % this._currentRunInformationRepeatSeconds) == 0)
                {
                    this.QueueRunInformation(true);
                }

                if ((this._perSecondSequenceNumber % this._currentTrackInformationRepeatSeconds) == 0)
                {
                    this.QueueTrackInformation(true);
                }

                if ((this._perSecondSequenceNumber % this._versionInformationRepeatSeconds) == 0)
                {
                   this.QueueVersionStreamInformation();
                }
            }
            catch
            {

            }
            finally
            {
                // Wraps to 0 after 0xFFFFF, and 0 again matches every period.
                this._perSecondSequenceNumber = this.IncrementSequenceNumber(this._perSecondSequenceNumber);
                this._isProcessingPerSecond = false;
            }
        }

        /// <summary>
        /// Queues one E record per entry, with type R for the timer's resends and N otherwise. The
        /// entry's ResultID in hex fills the sequence field.
        /// </summary>
        private void QueueEntryInformation(bool isResend = false)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                // Iterates a copy of the current list. The clamps below edit the entry objects
                // themselves, so the clamped values persist for later sends and for anyone else
                // holding those objects.
                foreach (IEntryInformation multiLoopTimingEntry in this._multiLoopEntries.ToArray())
                {
                    if (multiLoopTimingEntry.CompetitorNumber?.Length > 5)
                    {
                        multiLoopTimingEntry.CompetitorNumber = multiLoopTimingEntry.CompetitorNumber.Substring(0, 5);
                    }

                    if (multiLoopTimingEntry.UniqueIdentifier > 65535)
                    {
                        multiLoopTimingEntry.UniqueIdentifier = 0;
                    }

                    // Start positions above 255 are sent as 0.
                    if (multiLoopTimingEntry.StartPosition > 255)
                    {
                        multiLoopTimingEntry.StartPosition = 0;
                    }

                    if (multiLoopTimingEntry.Fields == null)
                    {
                        multiLoopTimingEntry.Fields = new List<string>();
                    }

                    // More than 255 fields are replaced by an empty list, so the count then reads
                    // 0 and no field values follow.
                    if (multiLoopTimingEntry.Fields.Count() > 255)
                    {
                        multiLoopTimingEntry.Fields = new List<string>();
                    }

                    List<byte> data = [];
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.CompetitorNumber ?? string.Empty));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.UniqueIdentifier.ToString("X")));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.DriverName));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.StartPosition.ToString("X")));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    // The field count is written in hex, then each field follows its own
                    // separator. For example, fields "A" and "B" give "2", "A" and "B", and the
                    // competitor number is then repeated as the last field.
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.Fields.Count().ToString("X")));
                    foreach (string field in multiLoopTimingEntry.Fields)
                    {
                        data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                        data.AddRange(Encoding.Latin1.GetBytes(field));
                    }

                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingEntry.CompetitorNumber ?? string.Empty));

                    string sequenceNumber = multiLoopTimingEntry.ResultID.ToString("X");
                    byte[] record = this.GenerateRecord("E", isResend ? "R" : "N", sequenceNumber, "", data.ToArray());

                    this._recordQueue.Enqueue(record);
                    this._waitForRecordAutoResetEvent.Set();
                }
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        private void QueueRunInformation(bool isResend = false)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            // Nothing is sent until UpdateRunInformation has supplied all three strings.
            if (this._eventName == null)
            {
                return;
            }

            if (this._runName == null)
            {
                return;
            }

            if (this._runType == null)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(this._eventName));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // An always-empty field sits between the event name and the run name.
                data.AddRange(Encoding.Latin1.GetBytes(""));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._runName));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._runType));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this.GetTimeDateSecondsInEpochTime().ToString("X")));

                // The run ID in hex fills the sequence field.
                string recordType = this._runID.ToString("X");

                byte[] record = this.GenerateRecord("R", isResend ? "R" : "N", recordType, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        private void QueueTrackInformation(bool isResend = false)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            // Nothing is sent until the track name and venue are set.
            if (this._trackName == null)
            {
                return;
            }

            if (this._venue == null)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(this._trackName));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._venue));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                // The track length and section count use the default ToString, so the length is
                // formatted by the current culture and the count is decimal. Twelve sections are
                // sent as "12", not "C".
                data.AddRange(Encoding.Latin1.GetBytes(this._trackLength.ToString()));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(this._multiLoopTimingSections.Count().ToString()));

                //These are the sections...
                foreach (IMultiLoopTimingSection multiLoopTimingSection in this._multiLoopTimingSections.ToArray())
                {
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingSection.Name));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    // Section length in inches is hex, and missing start or end labels become
                    // empty fields.
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingSection.LengthInches.ToString("X")));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingSection.StartLabel ?? string.Empty));
                    data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                    data.AddRange(Encoding.Latin1.GetBytes(multiLoopTimingSection.EndLabel ?? string.Empty));
                }

                string recordType = this._trackID.ToString("X");

                byte[] record = this.GenerateRecord("T", isResend ? "R" : "N", recordType, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the major and minor version in hex plus the fixed information string, with the
        /// major version as the sequence.
        /// </summary>
        private void QueueVersionStreamInformation(bool isResend = false)
        {
            if (this._logPlaybackMode)
            {
                return;
            }

            try
            {
                if (!this._isActive)
                {
                    return;
                }

                List<byte> data = [];
                data.AddRange(Encoding.Latin1.GetBytes(VERSION_NUMBER_MAJOR.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(VERSION_NUMBER_MINOR.ToString("X")));
                data.Add(Convert.ToByte(MULTILOOPTIMING_SEP));
                data.AddRange(Encoding.Latin1.GetBytes(VERSION_INFORMATION));

                string recordType = VERSION_NUMBER_MAJOR.ToString("X");

                byte[] record = this.GenerateRecord("V", isResend ? "R" : "N", recordType, "", data.ToArray());

                this._recordQueue.Enqueue(record);
                this._waitForRecordAutoResetEvent.Set();
            }
            catch (Exception ex)
            {
                this._errorMessage = ex.ToString();
                this._iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised synchronously on whichever thread changed the value, including timer and socket
        /// callback threads, so subscribers receive it on that thread.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
