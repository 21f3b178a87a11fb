/*
 * Manages a list of timing decoders plus up to three optional server-style devices: two servers
 * and a track director. Each device gets its Start call on its own long-running task and receives
 * a back-reference through AttachDecoderManager. Devices then report through the On* methods, most
 * of which re-raise an event on a pool task. CAN, GPS, photocell and passing records are also
 * pushed onto stacks that the Get*ToSave methods drain in batches. Race and practice commands go
 * out to decoders by interface type, and per-decoder statuses are reduced into one worker status.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Logging;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using DecoderEnums = TorteRex.Decoder.Objects.Enums;

namespace TorteRex.Decoder.Manager
{
    public class DecoderManager
         : IDecoderManager
    {
        private const long DECODER_MAINTENANCE_INTERVAL = 15000l;

        /// <summary>
        /// Every query, command and status calculation reads this list. LoadDecoders keeps the
        /// caller's own list instance, so later Add, Remove and Swap calls change that same list.
        /// </summary>
        private List<IDecoder> _decoders;
        /// <summary>
        /// Starts as Error in the constructor, so the first OnStatusChanged that finds any other
        /// state raises StatusChanged. OnStatusChanged is the only place that changes this value
        /// afterwards.
        /// </summary>
        private DecoderEnums.DecoderWorkerStatus _decoderWorkerStatus;
        /// <summary>
        /// Filled by OnCANReceived and emptied by GetCANRecordViewModelsToSave. Records pile up
        /// here until a caller drains them.
        /// </summary>
        private ConcurrentStack<CANRecordViewModel> _canRecordViewModelStackToSave;
        /// <summary>
        /// Filled by OnGPSReceived and emptied by GetGPSRecordViewModelsToSave.
        /// </summary>
        private ConcurrentStack<GPSRecordViewModel> _gpsRecordViewModelStackToSave;
        /// <summary>
        /// Both OnPassingReceived and OnPhotocellReceived push onto this one stack, so a single
        /// drain returns both kinds of record mixed together.
        /// </summary>
        private ConcurrentStack<PassingRecordViewModel> _passingRecordViewModelStackToSave;

        private IMYLAPSX2Server _iMYLAPSX2Server;
        private IMYLAPSX2LinkServer _iMYLAPSX2LinkServer;
        private IFlagtronicsTrackDirector _iFlagtronicsTrackDirector;

        /// <summary>
        /// Holds the timestamp of the previous live passing, or null before the first one. It is
        /// compared and then overwritten on every OnPassingReceived.
        /// </summary>
        private long? _lastPassingRecordMicrosecondsUTC;
        /// <summary>
        /// Holds the passing number of the previous live passing, or null before the first one.
        /// OnPassingReceived uses it to flag passings whose number runs backwards.
        /// </summary>
        private long? _lastPassingRecordPassingNumber;

        public List<IDecoder> Decoders
        {
            get
            {
                return this._decoders;
            }
            // Stores the new list only when it is a different reference. It neither starts nor
            // shuts down any decoder and does not recompute the worker status.
            set
            {
                if (this._decoders != value)
                {
                    this._decoders = value;
                }
            }
        }

        public DecoderEnums.DecoderWorkerStatus DecoderWorkerStatus
        {
            get
            {
                return this._decoderWorkerStatus;
            }
        }

        /// <summary>
        /// Returns the highest SectorOrderNumberAfter of any decoder. For example, values 1, 2 and
        /// 3 give 3. The empty check is needed because Max throws on an empty sequence.
        /// </summary>
        public long SectorCount
        {
            get
            {
                if (this._decoders.Count == 0)
                {
                    return 0;
                }

                return this._decoders.Max(x => x.SectorOrderNumberAfter);
            }
        }

        public long SplitCount
        {
            get
            {
                return this._decoders.Count;
            }
        }

        /// <summary>
        /// Returns the highest SegmentOrderNumberAfter, counting a null as 0. For example, null, 2
        /// and 4 give 4, and all nulls give 0.
        /// </summary>
        public long SegmentCount
        {
            get
            {
                if (this._decoders.Count == 0)
                {
                    return 0;
                }

                return this._decoders.Max(x => x.SegmentOrderNumberAfter ?? 0);
            }
        }

        /// <summary>
        /// True when at least one decoder counts laps or acts as a start trigger.
        /// </summary>
        public bool IsStartFinishLineAvailable
        {
            get
            {
                return this._decoders.Where(x => x.IsLapCounter || x.IsStartTrigger).Any();
            }
        }

        /// <summary>
        /// True when any decoder has a PitLaneOrderNumberAfter.
        /// </summary>
        public bool IsPitLaneInUsed
        {
            get
            {
                return this._decoders.Where(x => x.PitLaneOrderNumberAfter != null).Any();
            }
        }

        /// <summary>
        /// True when any decoder has a PitLaneOrderNumberBefore.
        /// </summary>
        public bool IsPitLaneOutUsed
        {
            get
            {
                return this._decoders.Where(x => x.PitLaneOrderNumberBefore != null).Any();
            }
        }

        public bool IsJokerLaneUsed
        {
            get
            {
                return this._decoders.Where(x => x.IsJokerLaneTrigger).Any();
            }
        }

        /// <summary>
        /// True when any decoder has either speed trap order number set.
        /// </summary>
        public bool IsSpeedTrapUsed
        {
            get
            {
                return this._decoders.Where(x => x.SpeedTrapOrderNumberBefore != null || x.SpeedTrapOrderNumberAfter != null).Any();
            }
        }

        /// <summary>
        /// Needs a primary decoder to exist at all, though that primary need not be the decoder
        /// that passes the check. The result is true as soon as any lap counter or start trigger
        /// supports retrieval by date range or by passing-number range.
        /// </summary>
        public bool IsStartFinishLineAndIsStartTriggerRetrievalAvailable
        {
            get
            {
                var decoder = GetPrimaryDecoder();
                if (decoder == null)
                {
                    return false;
                }

                foreach (var iDecoder in this._decoders.Where(x => x.IsLapCounter || x.IsStartTrigger).ToList())
                {
                    if (iDecoder.IsRetrievalByDateTimeRangeAvailable)
                    {
                        return true;
                    }

                    if (iDecoder.IsRetrievalByPassingNumberRangeAvailable)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public IMYLAPSX2Server MYLAPSX2Server
        {
            get
            {
                return this._iMYLAPSX2Server;
            }
        }

        public IMYLAPSX2LinkServer MYLAPSX2LinkServer
        {
            get
            {
                return this._iMYLAPSX2LinkServer;
            }
        }

        public IFlagtronicsTrackDirector FlagtronicsTrackDirector
        {
            get
            {
                return this._iFlagtronicsTrackDirector;
            }
        }

        /// <summary>
        /// A new manager has an empty decoder list, empty record stacks and no server devices. Its
        /// worker status starts as Error until OnStatusChanged first runs.
        /// </summary>
        public DecoderManager()
        {
            this._decoders = new List<IDecoder>();
            this._decoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Error;
            this._canRecordViewModelStackToSave = new ConcurrentStack<CANRecordViewModel>();
            this._gpsRecordViewModelStackToSave = new ConcurrentStack<GPSRecordViewModel>();
            this._passingRecordViewModelStackToSave = new ConcurrentStack<PassingRecordViewModel>();
        }

        /// <summary>
        /// Stores the server and hands it this manager so it can call the On* methods. A null
        /// argument throws at the AttachDecoderManager call.
        /// </summary>
        public void LoadMYLAPSX2Server(IMYLAPSX2Server iMYLAPSX2Server)
        {
            this._iMYLAPSX2Server = iMYLAPSX2Server;
            this._iMYLAPSX2Server.AttachDecoderManager(this);
        }

        /// <summary>
        /// Same pattern as LoadMYLAPSX2Server, for the link server.
        /// </summary>
        public void LoadMYLAPSX2LinkServer(IMYLAPSX2LinkServer iMYLAPSX2LinkServer)
        {
            this._iMYLAPSX2LinkServer = iMYLAPSX2LinkServer;
            this._iMYLAPSX2LinkServer.AttachDecoderManager(this);
        }

        /// <summary>
        /// Same pattern as the server loaders, for the track director.
        /// </summary>
        public void LoadFlagtronicsTrackDirector(IFlagtronicsTrackDirector iFlagtronicsTrackDirector)
        {
            this._iFlagtronicsTrackDirector = iFlagtronicsTrackDirector;
            this._iFlagtronicsTrackDirector.AttachDecoderManager(this);
        }

        /// <summary>
        /// Does nothing when no server is loaded or when its status is anything other than Offline,
        /// so repeated calls while it is starting or running are ignored.
        /// </summary>
        public void StartMYLAPSX2Server()
        {
            if (this._iMYLAPSX2Server == null)
            {
                return;
            }
            
            if (this._iMYLAPSX2Server.ServerStatus != DecoderEnums.ServerStatus.Offline)
            {
                return;
            }

            // LongRunning asks the default scheduler for a dedicated thread, so a long-lived Start
            // does not hold a thread-pool thread. The method returns without waiting for Start to
            // finish.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this._iMYLAPSX2Server.Start();
            }
            , System.Threading.CancellationToken.None
            , System.Threading.Tasks.TaskCreationOptions.LongRunning
            , System.Threading.Tasks.TaskScheduler.Default
            );
        }

        /// <summary>
        /// Same guards and dedicated-thread start as StartMYLAPSX2Server, for the link server.
        /// </summary>
        public void StartMYLAPSX2LinkServer()
        {
            if (this._iMYLAPSX2LinkServer == null)
            {
                return;
            }

            if (this._iMYLAPSX2LinkServer.ServerStatus != DecoderEnums.ServerStatus.Offline)
            {
                return;
            }

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this._iMYLAPSX2LinkServer.Start();
            }
            , System.Threading.CancellationToken.None
            , System.Threading.Tasks.TaskCreationOptions.LongRunning
            , System.Threading.Tasks.TaskScheduler.Default
            );
        }

        /// <summary>
        /// Same guards and dedicated-thread start as the server start methods, for the track
        /// director.
        /// </summary>
        public void StartFlagtronicsTrackDirector()
        {
            if (this._iFlagtronicsTrackDirector == null)
            {
                return;
            }

            if (this._iFlagtronicsTrackDirector.ServerStatus != DecoderEnums.ServerStatus.Offline)
            {
                return;
            }

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this._iFlagtronicsTrackDirector.Start();
            }
            , System.Threading.CancellationToken.None
            , System.Threading.Tasks.TaskCreationOptions.LongRunning
            , System.Threading.Tasks.TaskScheduler.Default
            );
        }

        /// <summary>
        /// Replaces the list without shutting down decoders already in it and without recomputing
        /// the worker status. Each new decoder is marked active, attached and started on its own
        /// long-running task.
        /// </summary>
        public void LoadDecoders(List<IDecoder> decoders)
        {
            this._decoders = decoders;
            
            // Iterating a copy keeps the loop valid even if the list changes while it runs.
            foreach (var decoder in decoders.ToArray())
            {
                decoder.IsActive = true;
                decoder.AttachDecoderManager(this);
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    decoder.Start();
                }
                , System.Threading.CancellationToken.None
                , System.Threading.Tasks.TaskCreationOptions.LongRunning
                , System.Threading.Tasks.TaskScheduler.Default
                );
            }
        }

        /// <summary>
        /// Clears the UTC adjustment on every decoder and on whichever of the two servers is
        /// loaded. The track director is not included.
        /// </summary>
        public void ResetDecoderUTCAdjustments()
        {
            foreach (var decoder in this._decoders)
            {
                decoder.ResetUTCAdjustment();
            }

            this.MYLAPSX2Server?.ResetUTCAdjustment();
            this.MYLAPSX2LinkServer?.ResetUTCAdjustment();
        }

        /// <summary>
        /// Asks for a time reading only when a primary decoder exists and reports Active. Otherwise
        /// the call does nothing.
        /// </summary>
        public void RequestStartFinishLineDecoderTime()
        {
            var iPrimaryDecoder = GetPrimaryDecoder();
            if (iPrimaryDecoder == null)
            {
                return;
            }

            if (iPrimaryDecoder.DecoderStatus != DecoderEnums.DecoderStatus.Active)
            {
                return;
            }

            iPrimaryDecoder.RequestTime();
        }

        /// <summary>
        /// A null decoder is ignored. Otherwise the decoder is marked active, attached and started
        /// before it joins the list, and the worker status is recomputed so it counts the new
        /// decoder.
        /// </summary>
        public void AddDecoder(IDecoder decoder)
        {
            if (decoder == null)
            {
                return;
            }

            decoder.IsActive = true;
            decoder.AttachDecoderManager(this);
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                decoder.Start();
            }
            , System.Threading.CancellationToken.None
            , System.Threading.Tasks.TaskCreationOptions.LongRunning
            , System.Threading.Tasks.TaskScheduler.Default
            );
            
            this._decoders.Add(decoder);

            this.OnStatusChanged();
        }

        /// <summary>
        /// Returns the IsPrimary decoder with the lowest OrderNumber, or null when there is none.
        /// For example, two primaries with OrderNumber 3 and 1 give the one with 1.
        /// </summary>
        public IDecoder GetPrimaryDecoder()
        {
            if (this._decoders == null)
            {
                return null;
            }

            if (this._decoders.Count == 0)
            {
                return null;
            }

            return this._decoders.OrderBy(x => x.OrderNumber).Where(x => x.IsPrimary).FirstOrDefault();
        }

        /// <summary>
        /// Clears IsPrimary on every decoder except the given one. The given decoder's own flag is
        /// left as it is.
        /// </summary>
        public void SetPrimaryDecoder(IDecoder decoder)
        {
            foreach (var iDecoder in this._decoders.Where(x => x != decoder).ToArray())
            {
                iDecoder.IsPrimary = false;
            }
        }

        /// <summary>
        /// Clears IsPrimary on every other decoder, then sets it on the first other decoder in list
        /// order, not OrderNumber order. The given decoder's flag is not touched. When the given
        /// decoder is the only one, no decoder gets promoted.
        /// </summary>
        public void RemovePrimaryDecoder(IDecoder decoder)
        {
            foreach (var iDecoder in this._decoders.Where(x => x != decoder).ToArray())
            {
                iDecoder.IsPrimary = false;
            }

            var iNewPrimaryDecoder = this._decoders.Where(x => x != decoder).FirstOrDefault();
            if (iNewPrimaryDecoder != null)
            {
                iNewPrimaryDecoder.IsPrimary = true;
            }
        }

        /// <summary>
        /// Same selection as GetPrimaryDecoder, using IsSecondary. It returns null when there are
        /// no decoders or none is secondary.
        /// </summary>
        public IDecoder GetSecondaryDecoder()
        {
            if (this._decoders == null)
            {
                return null;
            }

            if (this._decoders.Count == 0)
            {
                return null;
            }

            return this._decoders.OrderBy(x => x.OrderNumber).Where(x => x.IsSecondary).FirstOrDefault();
        }

        /// <summary>
        /// Clears IsSecondary on every decoder except the given one, whose flag is left as it is.
        /// </summary>
        public void SetSecondaryDecoder(IDecoder decoder)
        {
            foreach (var iDecoder in this._decoders.Where(x => x != decoder).ToArray())
            {
                iDecoder.IsSecondary = false;
            }
        }

        /// <summary>
        /// Clears IsSecondary on every decoder except the given one. Unlike RemovePrimaryDecoder,
        /// it does not promote a replacement.
        /// </summary>
        public void RemoveSecondaryDecoder(IDecoder decoder)
        {

            foreach (var iDecoder in this._decoders.Where(x => x != decoder).ToArray())
            {
                iDecoder.IsSecondary = false;
            }
        }

        /// <summary>
        /// Filters the list by runtime type with OfType. The result is a new list, so changing it
        /// does not change the manager's decoders.
        /// </summary>
        public List<T> GetDecodersOfType<T>()
        {
            return this._decoders.OfType<T>().ToList();
        }

        /// <summary>
        /// Replaces a decoder at the same list position, so order-dependent lookups such as
        /// RemovePrimaryDecoder see the new one where the old one was. If either argument is null
        /// or the old decoder is not in the list, nothing happens.
        /// </summary>
        public void SwapDecoder(IDecoder oldDecoder, IDecoder newDecoder)
        {
            if (oldDecoder == null)
            {
                return;
            }

            if (newDecoder == null)
            {
                return;
            }

            var index = this._decoders.IndexOf(oldDecoder);
            if (index == -1)
            {
                return;
            }

            // The old decoder is shut down and removed before the new one is started. Index still
            // points to the freed slot, so Insert puts the new decoder exactly there.
            oldDecoder.Shutdown();
            this._decoders.Remove(oldDecoder);
            oldDecoder = null;

            newDecoder.IsActive = true;
            newDecoder.AttachDecoderManager(this);
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                newDecoder.Start();
            }
            , System.Threading.CancellationToken.None
            , System.Threading.Tasks.TaskCreationOptions.LongRunning
            , System.Threading.Tasks.TaskScheduler.Default
            );

            this._decoders.Insert(index, newDecoder);

            // DecoderChanged is raised synchronously with the new decoder, and only then is the
            // worker status recomputed.
            this.OnDecoderChanged(newDecoder);

            this.OnStatusChanged();
        }

        /// <summary>
        /// Marks the decoder inactive, shuts it down, removes it and recomputes the status. Remove
        /// on a decoder not in the list returns false quietly, but that decoder is still shut down.
        /// </summary>
        public void RemoveDecoder(IDecoder decoder)
        {
            if (decoder == null)
            {
                return;
            }

            decoder.IsActive = false;
            decoder.Shutdown();

            this._decoders.Remove(decoder);

            this.OnStatusChanged();
        }

        /// <summary>
        /// Does nothing without decoders. Otherwise it resets video calibration and UTC
        /// adjustments, turns on race mode for laptimer decoders and starts practice on test
        /// decoders, in that order.
        /// </summary>
        public void StartPractice()
        {
            if (this._decoders == null)
            {
                return;
            }

            if (this._decoders.Count == 0)
            {
                return;
            }

            ResetVideoFrequencyCalibration();
            ResetDecoderUTCAdjustments();
            SetIChorusRFLaptimerDecodersToTimingModeOn();
            StartPracticeITestDecoders();
        }

        /// <summary>
        /// Unlike StartPractice, this runs even with an empty list; each helper then finds no
        /// decoders and does nothing.
        /// </summary>
        public void StopPractice()
        {
            SetIChorusRFLaptimerDecodersToTimingModeOff();
            StopPracticeITestDecoders();
        }

        /// <summary>
        /// Passes the given frequency, which may be null, to the ResetCalibration of every decoder
        /// whose reader type is Video. Other reader types are skipped.
        /// </summary>
        public void ResetVideoFrequencyCalibration(long? frequency = null)
        {
            foreach (var iDecoder in this._decoders)
            {
                if (iDecoder.ReaderType == DecoderEnums.DecoderReaderType.Video)
                {
                    iDecoder.ResetCalibration(frequency);
                }
            }
        }

        /// <summary>
        /// Same preparation as StartPractice, except that test decoders get StartRace. It then asks
        /// the primary decoder for a time, whatever its status, and finally sends RaceStart to the
        /// Tia decoders.
        /// </summary>
        public void StartRace()
        {
            if (this._decoders == null)
            {
                return;
            }

            if (this._decoders.Count == 0)
            {
                return;
            }

            ResetVideoFrequencyCalibration();
            ResetDecoderUTCAdjustments();
            SetIChorusRFLaptimerDecodersToTimingModeOn();
            StartRaceITestDecoders();

            this.GetPrimaryDecoder()?.RequestTime();

            StartRaceICalraTias();
        }
        /// <summary>
        /// Turns off race mode on laptimer decoders, resets the Tia decoders, clears start times on
        /// Portatree decoders and stops race on test decoders.
        /// </summary>
        public void FalseStartRace()
        {
            SetIChorusRFLaptimerDecodersToTimingModeOff();
            RaceResetICalraTias();
            ClearStartUTCDateTimeIPortatreeDecoders();
            StopRaceITestDecoders();
        }
        /// <summary>
        /// Runs the same four steps, in the same order, as FalseStartRace.
        /// </summary>
        public void CompleteRace()
        {
            SetIChorusRFLaptimerDecodersToTimingModeOff();
            RaceResetICalraTias();
            ClearStartUTCDateTimeIPortatreeDecoders();
            StopRaceITestDecoders();
        }

        /// <summary>
        /// Pops as many records as Count reported at the start into a new array. TryPopRange fills
        /// it from the top of the stack, so the list is newest first. For example, pushes A, B, C
        /// return C, B, A. Records pushed after Count is read stay for the next call.
        /// </summary>
        public List<CANRecordViewModel> GetCANRecordViewModelsToSave()
        {
            int count = _canRecordViewModelStackToSave.Count;
            var array = new CANRecordViewModel[count];
            if (count > 0)
            {
                _canRecordViewModelStackToSave.TryPopRange(array, 0, count);
            }
            return array.ToList();
        }

        /// <summary>
        /// Drains GPS records the same way as GetCANRecordViewModelsToSave, newest first.
        /// </summary>
        public List<GPSRecordViewModel> GetGPSRecordViewModelsToSave()
        {
            int count = _gpsRecordViewModelStackToSave.Count;
            var array = new GPSRecordViewModel[count];
            if (count > 0)
            {
                _gpsRecordViewModelStackToSave.TryPopRange(array, 0, count);
            }
            return array.ToList();
        }

        /// <summary>
        /// Drains both passing and photocell records, newest first, as GetCANRecordViewModelsToSave
        /// does.
        /// </summary>
        public List<PassingRecordViewModel> GetPassingRecordViewModelsToSave()
        {
            int count = _passingRecordViewModelStackToSave.Count;
            var array = new PassingRecordViewModel[count];
            if (count > 0)
            {
                _passingRecordViewModelStackToSave.TryPopRange(array, 0, count);
            }
            return array.ToList();
        }

        /// <summary>
        /// Works on a copy, because removing from a List while enumerating it would throw. Each
        /// decoder is shut down before removal, and the status is recomputed once at the end, which
        /// gives Disconnected.
        /// </summary>
        public void ClearDecoders()
        {
            foreach (var decoder in this._decoders.ToArray())
            {
                decoder.Shutdown();
                this._decoders.Remove(decoder);
            }

            this.OnStatusChanged();
        }

        /// <summary>
        /// Does nothing when no server is loaded. The reference is kept after Shutdown.
        /// </summary>
        public void ShutdownMYLAPSX2Server()
        {
            if (this._iMYLAPSX2Server == null)
            {
                return;
            }

            this._iMYLAPSX2Server.Shutdown();
        }

        public void ShutdownMYLAPSX2LinkServer()
        {
            if (this._iMYLAPSX2LinkServer == null)
            {
                return;
            }

            this._iMYLAPSX2LinkServer.Shutdown();
        }

        public void ShutdownFlagtronicsTrackDirector()
        {
            if (this._iFlagtronicsTrackDirector == null)
            {
                return;
            }

            this._iFlagtronicsTrackDirector.Shutdown();
        }

        /// <summary>
        /// Shuts down the two servers and the track director first, then every decoder. It logs a
        /// line before each step to the file named WorkerLog.txt. The decoders stay in the list and
        /// their status is not recomputed here, unlike in ClearDecoders.
        /// </summary>
        public void Shutdown()
        {
            Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Decoder Manager Shutdown ShutdownMYLAPSX2Server Started{Environment.NewLine}", "WorkerLog.txt");
            ShutdownMYLAPSX2Server();
            Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Decoder Manager Shutdown ShutdownMYLAPSX2LinkServer Started{Environment.NewLine}", "WorkerLog.txt");
            ShutdownMYLAPSX2LinkServer();
            Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Decoder Manager Shutdown ShutdownFlagtronicsTrackDirector Started{Environment.NewLine}", "WorkerLog.txt");
            ShutdownFlagtronicsTrackDirector();
            foreach (var iDecoder in this._decoders)
            {
                Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] Decoder Manager Shutdown {iDecoder.Type} Started{Environment.NewLine}", "WorkerLog.txt");
                iDecoder.Shutdown();
            }
        }

        /// <summary>
        /// Sends a request to each decoder by every mode it supports, so a decoder that supports
        /// both gets two requests. The passing-number request is skipped when fromPassingNumber is
        /// null, while the upper bounds may be null in either mode.
        /// </summary>
        public void RetrievePassingRecords(DateTime fromDateTimeUTC, long? fromPassingNumber, DateTime? toDateTimeUTC, long? toPassingNumber)
        {
            foreach (var iDecoder in this._decoders)
            {
                if (iDecoder.IsRetrievalByDateTimeRangeAvailable)
                {
                    iDecoder.RetrievePassingRecords(fromDateTimeUTC, toDateTimeUTC);
                }

                if (iDecoder.IsRetrievalByPassingNumberRangeAvailable)
                {
                    if (fromPassingNumber != null)
                    {
                        iDecoder.RetrievePassingRecords(fromPassingNumber, toPassingNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the range to the server when one is loaded. Otherwise it does nothing.
        /// </summary>
        public void RetrieveX2ServerPassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            this.MYLAPSX2Server?.RetrievePassingRecords(fromDateTime, toDateTime);
        }

        /// <summary>
        /// Filters a snapshot of the list by interface with a pattern match. A new list is returned
        /// on each call.
        /// </summary>
        public List<IChorusRFLaptimerDecoder> GetIChorusRFLaptimerDecoders()
        {
            var chorusRFLaptimerDecoders = new List<IChorusRFLaptimerDecoder>();
            foreach (var iDecoder in this._decoders.ToArray())
            {
                if (iDecoder is IChorusRFLaptimerDecoder iChorusRFLaptimerDecoder)
                {
                    chorusRFLaptimerDecoders.Add(iChorusRFLaptimerDecoder);
                }
            }
            return chorusRFLaptimerDecoders;
        }
        /// <summary>
        /// Used by StartPractice and StartRace.
        /// </summary>
        private void SetIChorusRFLaptimerDecodersToTimingModeOn()
        {
            foreach (var iChorusRFLaptimerDecoder in GetIChorusRFLaptimerDecoders())
            {
                iChorusRFLaptimerDecoder.RaceModeOn();
            }
        }
        /// <summary>
        /// Used by StopPractice, FalseStartRace and CompleteRace.
        /// </summary>
        private void SetIChorusRFLaptimerDecodersToTimingModeOff()
        {
            foreach (var iChorusRFLaptimerDecoder in GetIChorusRFLaptimerDecoders())
            {
                iChorusRFLaptimerDecoder.RaceModeOff();
            }
        }

        /// <summary>
        /// Returns the first Tia decoder in list order, or null when there is none.
        /// </summary>
        public ICalraTia GetFirstICalraTia()
        {
            return GetICalraTias().FirstOrDefault();
        }

        /// <summary>
        /// Returns a new list of the decoders that implement ICalraTia, in list order.
        /// </summary>
        public List<ICalraTia> GetICalraTias()
        {
            var iCalraTias = new List<ICalraTia>();
            foreach (var iDecoder in this._decoders.ToArray())
            {
                if (iDecoder is ICalraTia iCalraTia)
                {
                    iCalraTias.Add(iCalraTia);
                }
            }
            return iCalraTias;
        }

        /// <summary>
        /// Returns a new list of the decoders that implement IPortatreeDecoder, in list order.
        /// </summary>
        public List<IPortatreeDecoder> GetIPortatreeDecoders()
        {
            var iPortatreeDecoders = new List<IPortatreeDecoder>();
            foreach (var iDecoder in this._decoders.ToArray())
            {
                if (iDecoder is IPortatreeDecoder iPortatreeDecoder)
                {
                    iPortatreeDecoders.Add(iPortatreeDecoder);
                }
            }
            return iPortatreeDecoders;
        }

        /// <summary>
        /// Called last in StartRace, after the primary decoder's time request.
        /// </summary>
        private void StartRaceICalraTias()
        {
            foreach (var iCalraTia in GetICalraTias())
            {
                iCalraTia.RaceStart();
            }
        }
        private void RaceResetICalraTias()
        {
            foreach (var iCalraTia in GetICalraTias())
            {
                iCalraTia.RaceReset();
            }
        }

        /// <summary>
        /// Used by FalseStartRace and CompleteRace.
        /// </summary>
        private void ClearStartUTCDateTimeIPortatreeDecoders()
        {
            foreach (var iPortatreeDecoder in GetIPortatreeDecoders())
            {
                iPortatreeDecoder.ClearStartUTCDateTime();
            }
        }

        /// <summary>
        /// Returns a new list of the decoders that implement ITestDecoder, in list order.
        /// </summary>
        public List<ITestDecoder> GetITestDecoders()
        {
            var iTestDecoders = new List<ITestDecoder>();
            foreach (var iDecoder in this._decoders.ToArray())
            {
                if (iDecoder is ITestDecoder iTestDecoder)
                {
                    iTestDecoders.Add(iTestDecoder);
                }
            }
            return iTestDecoders;
        }
        private void StartPracticeITestDecoders()
        {
            foreach (var iTestDecoder in GetITestDecoders())
            {
                iTestDecoder.StartPractice();
            }
        }
        private void StopPracticeITestDecoders()
        {
            foreach (var iTestDecoder in GetITestDecoders())
            {
                iTestDecoder.StopPractice();
            }
        }
        private void StartRaceITestDecoders()
        {
            foreach (var iTestDecoder in GetITestDecoders())
            {
                iTestDecoder.StartRace();
            }
        }
        private void StopRaceITestDecoders()
        {
            foreach (var iTestDecoder in GetITestDecoders())
            {
                iTestDecoder.StopRace();
            }
        }

        // StatusChanged
        public event EventHandler StatusChanged;

        /// <summary>
        /// Reduces decoder states by priority. No decoders gives Disconnected. An Error or
        /// Connecting lap counter or start trigger gives Error. An Error or Connecting decoder that
        /// does not count laps gives Warning. Anything else gives Normal. For example, an Active
        /// lap counter beside a Connecting side decoder gives Warning.
        /// </summary>
        public void OnStatusChanged()
        {
            DecoderEnums.DecoderWorkerStatus newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Disconnected;
            if (this._decoders.Count() == 0)
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Disconnected;
            }
            else if (this._decoders.Where(x => x.IsLapCounter && x.DecoderStatus == DecoderEnums.DecoderStatus.Error).Any() ||
                     this._decoders.Where(x => x.IsStartTrigger && x.DecoderStatus == DecoderEnums.DecoderStatus.Error).Any())
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Error;
            }
            else if (this._decoders.Where(x => x.IsLapCounter && x.DecoderStatus == DecoderEnums.DecoderStatus.Connecting).Any() ||
                     this._decoders.Where(x => x.IsStartTrigger && x.DecoderStatus == DecoderEnums.DecoderStatus.Connecting).Any())
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Error;
            }
            else if (this._decoders.Where(x => !x.IsLapCounter && x.DecoderStatus == DecoderEnums.DecoderStatus.Error).Any())
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Warning;
            }
            else if (this._decoders.Where(x => !x.IsLapCounter && x.DecoderStatus == DecoderEnums.DecoderStatus.Connecting).Any())
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Warning;
            }
            else
            {
                newDecoderWorkerStatus = DecoderEnums.DecoderWorkerStatus.Normal;
            }

            // StatusChanged is raised only when the result differs from the stored status. The
            // handlers run on a pool task, so the caller never waits for them.
            if (this._decoderWorkerStatus != newDecoderWorkerStatus)
            {
                this._decoderWorkerStatus = newDecoderWorkerStatus;

                System.Threading.Tasks.Task.Run(() =>
                {
                    if (StatusChanged != null)
                    {
                        StatusChanged(this, EventArgs.Empty);
                    }
                });
            }
        }

        // DecoderTypeChanged
        public event EventHandler DecoderTypeChanged;

        /// <summary>
        /// Unlike most events here, this one is raised synchronously on the caller's thread, so
        /// handlers finish before this method returns.
        /// </summary>
        public void OnDecoderTypeChanged(IDecoder decoder, DecoderEnums.DecoderType decoderType)
        {
            DecoderTypeChangedArguments eventArgs = new DecoderTypeChangedArguments()
            {
                Decoder = decoder,
                DecoderType = decoderType
            };

            if (DecoderTypeChanged != null)
            {
                DecoderTypeChanged(this, eventArgs);
            }
        }

        // DecoderChanged
        public event EventHandler DecoderChanged;

        /// <summary>
        /// Raised synchronously. SwapDecoder calls this after the new decoder is in the list but
        /// before the status is recomputed.
        /// </summary>
        public void OnDecoderChanged(IDecoder decoder)
        {
            DecoderChangedArguments eventArgs = new DecoderChangedArguments()
            {
                Decoder = decoder
            };

            if (DecoderChanged != null)
            {
                DecoderChanged(this, eventArgs);
            }
        }

        // DecoderSettingChanged
        public event EventHandler DecoderSettingChanged;

        /// <summary>
        /// Raised synchronously with the decoder whose settings changed.
        /// </summary>
        public void OnDecoderSettingChanged(IDecoder decoder)
        {
            DecoderSettingChangedArguments eventArgs = new DecoderSettingChangedArguments()
            {
                Decoder = decoder
            };

            if (DecoderSettingChanged != null)
            {
                DecoderSettingChanged(this, eventArgs);
            }
        }

        // DecoderIImmersionRCLapRFSettingChanged
        public event EventHandler DecoderIImmersionRCLapRFSettingChanged;

        /// <summary>
        /// Raised synchronously, like the other per-decoder settings events.
        /// </summary>
        public void OnDecoderIImmersionRCLapRFSettingChanged(IDecoder decoder)
        {
            DecoderIImmersionRCLapRFSettingChangedArguments eventArgs = new DecoderIImmersionRCLapRFSettingChangedArguments()
            {
                Decoder = decoder
            };

            if (DecoderIImmersionRCLapRFSettingChanged != null)
            {
                DecoderIImmersionRCLapRFSettingChanged(this, eventArgs);
            }
        }

        // DecoderSettingsDisplayChanged
        public event EventHandler DecoderSettingsDisplayChanged;

        /// <summary>
        /// Raised synchronously with a DecoderTuningDisplayChangedArguments that carries the
        /// decoder.
        /// </summary>
        public void OnDecoderSettingsDisplayChanged(IDecoder decoder)
        {
            DecoderTuningDisplayChangedArguments eventArgs = new DecoderTuningDisplayChangedArguments()
            {
                Decoder = decoder
            };

            if (DecoderSettingsDisplayChanged != null)
            {
                DecoderSettingsDisplayChanged(this, eventArgs);
            }
        }

        // DragRaceLineStatusChanged
        public event EventHandler DragRaceLineStatusChanged;

        /// <summary>
        /// Copies the staging, start, sixty-foot, mid, speed-trap and finish line flags for both
        /// lanes, plus the start mode and delay, into one argument object. It is raised on a pool
        /// task.
        /// </summary>
        public void OnDragRaceLineStatusChanged(
            bool isLeftLaneStagingLineEnabled,
            bool isLeftLaneStagingLineConnected,
            bool isLeftLaneStartLineConnected,
            bool isLeftLaneSixtyFootLineEnabled,
            bool isLeftLaneSixtyFootLineConnected,
            bool isLeftLaneMidLineEnabled,
            bool isLeftLaneMidLineConnected,
            bool isLeftLaneSpeedTrapLineEnabled,
            bool isLeftLaneSpeedTrapLineConnected,
            bool isLeftLaneFinishLineConnected,
            bool isRightLaneStagingLineEnabled,
            bool isRightLaneStagingLineConnected,
            bool isRightLaneStartLineConnected,
            bool isRightLaneSixtyFootLineEnabled,
            bool isRightLaneSixtyFootLineConnected,
            bool isRightLaneMidLineEnabled,
            bool isRightLaneMidLineConnected,
            bool isRightLaneSpeedTrapLineEnabled,
            bool isRightLaneSpeedTrapLineConnected,
            bool isRightLaneFinishLineConnected,
            int? startMode,
            string startDelay
            )
        {
            DragRaceLineStatusChangedArguments eventArgs = new DragRaceLineStatusChangedArguments()
            {
                IsLeftLaneStagingLineEnabled = isLeftLaneStagingLineEnabled,
                IsLeftLaneStagingLineConnected = isLeftLaneStagingLineConnected,
                IsLeftLaneStartLineConnected = isLeftLaneStartLineConnected,
                IsLeftLaneSixtyFootLineEnabled = isLeftLaneSixtyFootLineEnabled,
                IsLeftLaneSixtyFootLineConnected = isLeftLaneSixtyFootLineConnected,
                IsLeftLaneMidLineEnabled = isLeftLaneMidLineEnabled,
                IsLeftLaneMidLineConnected = isLeftLaneMidLineConnected,
                IsLeftLaneSpeedTrapLineEnabled = isLeftLaneSpeedTrapLineEnabled,
                IsLeftLaneSpeedTrapLineConnected = isLeftLaneSpeedTrapLineConnected,
                IsLeftLaneFinishLineConnected = isLeftLaneFinishLineConnected,
                IsRightLaneStagingLineEnabled = isRightLaneStagingLineEnabled,
                IsRightLaneStagingLineConnected = isRightLaneStagingLineConnected,
                IsRightLaneStartLineConnected = isRightLaneStartLineConnected,
                IsRightLaneSixtyFootLineEnabled = isRightLaneSixtyFootLineEnabled,
                IsRightLaneSixtyFootLineConnected = isRightLaneSixtyFootLineConnected,
                IsRightLaneMidLineEnabled = isRightLaneMidLineEnabled,
                IsRightLaneMidLineConnected = isRightLaneMidLineConnected,
                IsRightLaneSpeedTrapLineEnabled = isRightLaneSpeedTrapLineEnabled,
                IsRightLaneSpeedTrapLineConnected = isRightLaneSpeedTrapLineConnected,
                IsRightLaneFinishLineConnected = isRightLaneFinishLineConnected,
                StartMode = startMode,
                StartDelay = startDelay
            };

            System.Threading.Tasks.Task.Run(() =>
            {
                if (DragRaceLineStatusChanged != null)
                {
                    DragRaceLineStatusChanged(this, eventArgs);
                }
            });
        }

        // DragRaceStartFailure
        public event EventHandler DragRaceStartFailure;

        /// <summary>
        /// Raised on a pool task with empty event arguments.
        /// </summary>
        public void OnDragRaceStartFailure()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                if (DragRaceStartFailure != null)
                {
                    DragRaceStartFailure(this, EventArgs.Empty);
                }
            });
        }

        // DragRaceFinished
        public event EventHandler DragRaceFinished;

        /// <summary>
        /// Raised on a pool task with empty event arguments.
        /// </summary>
        public void OnDragRaceFinished()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                if (DragRaceFinished != null)
                {
                    DragRaceFinished(this, EventArgs.Empty);
                }
            });
        }

        // CANReceived
        public event EventHandler CANReceived;

        /// <summary>
        /// The record is pushed for saving before any handler runs, so it is stored even when no
        /// one subscribes to CANReceived.
        /// </summary>
        public void OnCANReceived(CANRecordViewModel canRecordViewModel)
        {
            this._canRecordViewModelStackToSave.Push(canRecordViewModel);

            CANRecordViewModelArguments canRecordViewModelReceivedArguments = new CANRecordViewModelArguments()
            {
                CANRecordViewModel = canRecordViewModel
            };

            System.Threading.Tasks.Task.Run(() =>
            {
                if (CANReceived != null)
                {
                    CANReceived(this, canRecordViewModelReceivedArguments);
                }
            });
        }

        // GPSReceived
        public event EventHandler GPSReceived;

        /// <summary>
        /// Same as OnCANReceived: the record is pushed for saving first, then GPSReceived is raised
        /// on a pool task.
        /// </summary>
        public void OnGPSReceived(GPSRecordViewModel gpsRecordViewModel)
        {
            this._gpsRecordViewModelStackToSave.Push(gpsRecordViewModel);

            GPSRecordViewModelArguments gpsRecordViewModelReceivedArguments = new GPSRecordViewModelArguments()
            {
                GPSRecordViewModel = gpsRecordViewModel
            };

            System.Threading.Tasks.Task.Run(() =>
            {
                if (GPSReceived != null)
                {
                    GPSReceived(this, gpsRecordViewModelReceivedArguments);
                }
            });
        }

        // LightInfoReceived
        public event EventHandler LightInfoReceived;

        /// <summary>
        /// Packs the light type, lane number and UTC microseconds into one argument object and
        /// raises LightInfoReceived on a pool task. Nothing is stored for saving.
        /// </summary>
        public void OnLightInfoReceived(LightType lightType, long laneNumber, long microsecondsUTC)
        {
            LightInfoReceivedArguments lightInfoReceivedArguments = new LightInfoReceivedArguments();
            lightInfoReceivedArguments.LightType = lightType;
            lightInfoReceivedArguments.LaneNumber = laneNumber;
            lightInfoReceivedArguments.MicrosecondsUTC = microsecondsUTC;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (LightInfoReceived != null)
                {
                    LightInfoReceived(this, lightInfoReceivedArguments);
                }
            });
        }

        // PhotocellReceived
        public event EventHandler PhotocellReceived;

        /// <summary>
        /// Saved on the passing stack like a live passing, but it skips the out-of-order checks and
        /// leaves the last timestamp and passing number as they were.
        /// </summary>
        public void OnPhotocellReceived(PassingRecordViewModel passingRecordViewModel)
        {
            this._passingRecordViewModelStackToSave.Push(passingRecordViewModel);

            PassingRecordViewModelArguments passingRecordViewModelArguments = new PassingRecordViewModelArguments();
            passingRecordViewModelArguments.PassingRecordViewModel = passingRecordViewModel;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (PhotocellReceived != null)
                {
                    PhotocellReceived(this, passingRecordViewModelArguments);
                }
            });
        }

        // PassingReceived
        public event EventHandler PassingReceived;

        /// <summary>
        /// Compares each passing with the previous live one and then always stores the new values.
        /// For example, a previous timestamp of 5,000,000 and a new one of 4,900,000 flag the new
        /// passing as out of order. Equal values are not flagged because the test is strictly
        /// greater.
        /// </summary>
        public void OnPassingReceived(PassingRecordViewModel passingRecordViewModel)
        {
            this._passingRecordViewModelStackToSave.Push(passingRecordViewModel);

            bool isOutOfOrderMicrosecondsUTC = false;
            if (this._lastPassingRecordMicrosecondsUTC != null)
            {
                if (this._lastPassingRecordMicrosecondsUTC > passingRecordViewModel.MicrosecondsUTC)
                {
                    isOutOfOrderMicrosecondsUTC = true;
                }
            }
            this._lastPassingRecordMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;

            bool isOutOfOrderPassingNumber = false;
            if (this._lastPassingRecordPassingNumber != null)
            {
                if (this._lastPassingRecordPassingNumber > passingRecordViewModel.PassingNumber)
                {
                    isOutOfOrderPassingNumber = true;
                }
            }
            this._lastPassingRecordPassingNumber = passingRecordViewModel.PassingNumber;

            PassingRecordViewModelArguments passingRecordViewModelArguments = new PassingRecordViewModelArguments();
            passingRecordViewModelArguments.PassingRecordViewModel = passingRecordViewModel;

            // The out-of-order events are raised inside the same task, after the PassingReceived
            // handlers for this record have returned.
            System.Threading.Tasks.Task.Run(() =>
            {
                if (PassingReceived != null)
                {
                    PassingReceived(this, passingRecordViewModelArguments);
                }

                if (isOutOfOrderMicrosecondsUTC)
                {
                    this.OnPassingOutOfOrderMicrosecondsUTCReceived();
                }

                if (isOutOfOrderPassingNumber)
                {
                    this.OnPassingOutOfOrderPassingNumberReceived();
                }
            });
        }

        // PassingOutOfOrderMicrosecondsUTCReceived
        public event EventHandler PassingOutOfOrderMicrosecondsUTCReceived;

        /// <summary>
        /// Raised synchronously. OnPassingReceived calls it from its pool task.
        /// </summary>
        public void OnPassingOutOfOrderMicrosecondsUTCReceived()
        {
            if (PassingOutOfOrderMicrosecondsUTCReceived != null)
            {
                PassingOutOfOrderMicrosecondsUTCReceived(this, EventArgs.Empty);
            }
        }

        // PassingOutOfOrderPassingNumberReceived
        public event EventHandler PassingOutOfOrderPassingNumberReceived;

        /// <summary>
        /// Raised synchronously. OnPassingReceived calls it from its pool task, after the timestamp
        /// check.
        /// </summary>
        public void OnPassingOutOfOrderPassingNumberReceived()
        {
            if (PassingOutOfOrderPassingNumberReceived != null)
            {
                PassingOutOfOrderPassingNumberReceived(this, EventArgs.Empty);
            }
        }

        // ResendPassingReceived
        public event EventHandler ResendPassingReceived;

        /// <summary>
        /// Resent passings are neither pushed for saving nor checked for order. They only raise
        /// ResendPassingReceived on a pool task.
        /// </summary>
        public void OnResendPassingReceived(PassingRecordViewModel passingRecordViewModel)
        {
            PassingRecordViewModelArguments passingRecordViewModelArguments = new PassingRecordViewModelArguments();
            passingRecordViewModelArguments.PassingRecordViewModel = passingRecordViewModel;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (ResendPassingReceived != null)
                {
                    ResendPassingReceived(this, passingRecordViewModelArguments);
                }
            });
        }

        // StatusReceived
        public event EventHandler StatusReceived;

        /// <summary>
        /// Raised on a pool task with null event arguments, so handlers must not read the
        /// arguments.
        /// </summary>
        public void OnStatusReceived()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                if (StatusReceived != null)
                {
                    StatusReceived(this, null);
                }
            });
        }

        // Generic Time Received
        public event EventHandler TimeReceived;

        /// <summary>
        /// Carries the time and whether the reporting decoder is primary, so handlers can tell
        /// primary readings from the others.
        /// </summary>
        public void OnTimeReceived(bool isDecoderPrimary, long microsecondsUTC)
        {
            TimeArguments timeArguments = new TimeArguments();
            timeArguments.IsDecoderPrimary = isDecoderPrimary;
            timeArguments.MicrosecondsUTC = microsecondsUTC;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (TimeReceived != null)
                {
                    TimeReceived(this, timeArguments);
                }
            });
        }

        // DecoderError
        public event EventHandler DecoderError;

        /// <summary>
        /// Raised on a pool task with null arguments. It does not recompute the worker status.
        /// </summary>
        public void OnDecoderError()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                if (DecoderError != null)
                {
                    DecoderError(this, null);
                }
            });
        }

        // CriticalAlertReceived
        public event EventHandler CriticalAlertReceived;

        /// <summary>
        /// Packs the title and message into an ErrorOccurredArguments, the same argument type that
        /// ErrorOccurred uses.
        /// </summary>
        public void OnCriticalAlertReceived(string title, string message)
        {
            ErrorOccurredArguments errorOccurredArguments = new ErrorOccurredArguments();
            errorOccurredArguments.Title = title;
            errorOccurredArguments.Message = message;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (CriticalAlertReceived != null)
                {
                    CriticalAlertReceived(this, errorOccurredArguments);
                }
            });
        }

        // Logging
        public event EventHandler LoggingRequest;

        /// <summary>
        /// Raised synchronously with a null sender. The decoder that asked for logging travels
        /// inside the event arguments instead.
        /// </summary>
        public void OnLoggingRequest(IDecoder iDecoder, string logEntry)
        {
            DecoderLoggingEventArgs eventArgs = new DecoderLoggingEventArgs()
            {
                IDecoder = iDecoder,
                LogEntry = logEntry
            };

            if (LoggingRequest != null)
            {
                LoggingRequest(null, eventArgs);
            }
        }

        // ErrorOccurred
        public event EventHandler ErrorOccurred;

        /// <summary>
        /// Raised on a pool task with the title and message.
        /// </summary>
        public void OnErrorOccurred(string title, string message)
        {
            ErrorOccurredArguments errorOccurredArguments = new ErrorOccurredArguments();
            errorOccurredArguments.Title = title;
            errorOccurredArguments.Message = message;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, errorOccurredArguments);
                }
            });
        }
    }
}
