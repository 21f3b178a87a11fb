/*
 * Central contract that holds the decoder list, the two servers and the track director. Load
 * methods take those sources, and each external source has matching Start and Shutdown methods.
 * Race and practice methods drive session state, and the save methods hand back the records
 * gathered so far. Each On... method shares its name with an event, such as OnPassingReceived and
 * PassingReceived, and both IDecoder and the track director receive a manager through
 * AttachDecoderManager.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IDecoderManager
    {
        #region Methods

		void LoadMYLAPSX2Server(IMYLAPSX2Server iMYLAPSX2Server);
		void LoadMYLAPSX2LinkServer(IMYLAPSX2LinkServer iMYLAPSX2LinkServer);
        void LoadFlagtronicsTrackDirector(IFlagtronicsTrackDirector iFlagtronicsTrackDirector);

		void StartMYLAPSX2Server();
		void StartMYLAPSX2LinkServer();
        void StartFlagtronicsTrackDirector();

        void LoadDecoders(List<IDecoder> decoders);
        void ResetDecoderUTCAdjustments();
		void RequestStartFinishLineDecoderTime();

        void AddDecoder(IDecoder decoder);

        /// <summary>
        /// The primary and secondary roles each have a get, a set and a remove method that take the
        /// decoder; IDecoder also exposes IsPrimary and IsSecondary flags, and this interface does
        /// not tie the two together.
        /// </summary>
        IDecoder GetPrimaryDecoder();
        void SetPrimaryDecoder(IDecoder decoder);
        void RemovePrimaryDecoder(IDecoder decoder);

        IDecoder GetSecondaryDecoder();
        void SetSecondaryDecoder(IDecoder decoder);
        void RemoveSecondaryDecoder(IDecoder decoder);

        /// <summary>
        /// Generic filter over the decoders, for example GetDecodersOfType&lt;IGPSDecoder&gt;() for
        /// GPS decoders; T has no constraint, so any type compiles.
        /// </summary>
        List<T> GetDecodersOfType<T>();
        void SwapDecoder(IDecoder oldDecoder, IDecoder newDecoder);
        void RemoveDecoder(IDecoder decoder);

		void StartPractice();
		void StopPractice();

		/// <summary>
		/// The frequency is optional, matching the nullable argument of IDecoder.ResetCalibration.
		/// </summary>
		void ResetVideoFrequencyCalibration(Nullable<long> frequency);

        void StartRace();
		void FalseStartRace();
		void CompleteRace();

        /// <summary>
        /// Each returns a list of records for saving; the list types match the record types that
        /// the On...Received callbacks take.
        /// </summary>
        List<CANRecordViewModel> GetCANRecordViewModelsToSave();
        List<GPSRecordViewModel> GetGPSRecordViewModelsToSave();
        List<PassingRecordViewModel> GetPassingRecordViewModelsToSave();

		void ShutdownMYLAPSX2Server();
		void ShutdownMYLAPSX2LinkServer();
        void ShutdownFlagtronicsTrackDirector();

        void Shutdown();

        /// <summary>
        /// Combined range request in which only the start date is required, while the
        /// passing-number bounds and the end date may be null, mirroring the two
        /// IDecoder.RetrievePassingRecords overloads.
        /// </summary>
        void RetrievePassingRecords(DateTime fromDateTimeUTC, Nullable<long> fromPassingNumber, Nullable<DateTime> toDateTimeUTC, Nullable<long> toPassingNumber);
        void RetrieveX2ServerPassingRecords(DateTime fromDateTimeUTC, Nullable<DateTime> toDateTimeUTC);

        void OnStatusChanged();
        void OnDecoderTypeChanged(IDecoder decoder, DecoderType decoderType);
        void OnDecoderChanged(IDecoder decoder);
        void OnDecoderSettingChanged(IDecoder decoder);
        void OnDecoderIImmersionRCLapRFSettingChanged(IDecoder decoder);
        void OnDecoderSettingsDisplayChanged(IDecoder decoder);
        /// <summary>
        /// Twenty lane flags, ten for the left lane and then ten for the right, plus the start mode
        /// and delay, in the same order as the properties of DragRaceLineStatusChangedArguments.
        /// </summary>
        void OnDragRaceLineStatusChanged(bool isLeftLaneStagingLineEnabled,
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
            string statDelay);
        void OnDragRaceStartFailure();
        void OnDragRaceFinished();
        void OnCANReceived(CANRecordViewModel canRecordViewModel);
        void OnGPSReceived(GPSRecordViewModel gpsRecordViewModel);
        /// <summary>
        /// The parameters mirror the three properties of LightInfoReceivedArguments.
        /// </summary>
        void OnLightInfoReceived(LightType lightType, long laneNumber, long microsecondsUTC);
        void OnPhotocellReceived(PassingRecordViewModel passingRecordViewModel);
        void OnPassingReceived(PassingRecordViewModel passingRecordViewModel);
        void OnPassingOutOfOrderMicrosecondsUTCReceived();
        void OnPassingOutOfOrderPassingNumberReceived();
        void OnResendPassingReceived(PassingRecordViewModel passingRecordViewModel);
        void OnStatusReceived();
		/// <summary>
		/// The same two values that TimeArguments carries.
		/// </summary>
		void OnTimeReceived(bool isPrimary, long microsecondsUTC);
        void OnDecoderError();
        void OnCriticalAlertReceived(string title, string message);
        void OnLoggingRequest(IDecoder iDecoder, string logEntry);
        void OnErrorOccurred(string title, string message);
        #endregion

        #region Events

        /// <summary>
        /// All events are plain EventHandler, so handlers receive EventArgs and must cast it to
        /// read any data the raiser attaches.
        /// </summary>
        event EventHandler StatusChanged;
        event EventHandler DecoderTypeChanged;
        event EventHandler DecoderChanged;
        event EventHandler DecoderSettingChanged;
        event EventHandler DecoderIImmersionRCLapRFSettingChanged;
        event EventHandler DecoderSettingsDisplayChanged;
        event EventHandler DragRaceLineStatusChanged;
        event EventHandler DragRaceStartFailure;
        event EventHandler DragRaceFinished;
        event EventHandler CANReceived;
        event EventHandler GPSReceived;
        event EventHandler LightInfoReceived;
        event EventHandler PhotocellReceived;
        event EventHandler PassingReceived;
        event EventHandler PassingOutOfOrderMicrosecondsUTCReceived;
        event EventHandler PassingOutOfOrderPassingNumberReceived;
        event EventHandler ResendPassingReceived;
        event EventHandler StatusReceived;
        event EventHandler TimeReceived;
        event EventHandler DecoderError;
        event EventHandler CriticalAlertReceived;
        event EventHandler LoggingRequest;
        event EventHandler ErrorOccurred;

        #endregion

        #region Properties

        List<IDecoder> Decoders { get; set; }
        /// <summary>
        /// Overall line health; DecoderWorkerStatus holds values 1 to 7.
        /// </summary>
        DecoderWorkerStatus DecoderWorkerStatus { get; }
        Int64 SectorCount { get; }
        Int64 SplitCount { get; }
        Int64 SegmentCount { get; }
        bool IsStartFinishLineAvailable { get; }
        bool IsPitLaneInUsed { get; }
        bool IsPitLaneOutUsed { get; }
        bool IsJokerLaneUsed { get; }
        bool IsSpeedTrapUsed { get; }
        bool IsStartFinishLineAndIsStartTriggerRetrievalAvailable { get; }

		/// <summary>
		/// Read-only here; the Load methods take instances of these same interfaces.
		/// </summary>
		IMYLAPSX2Server MYLAPSX2Server { get;  }
        IMYLAPSX2LinkServer MYLAPSX2LinkServer { get; }
        IFlagtronicsTrackDirector FlagtronicsTrackDirector { get; }
        #endregion
    }
}
