/*
 * Common contract for the timing decoders that the manager holds. Control methods cover attaching
 * an IDecoderManager, starting, requesting time, resetting calibration and the UTC adjustment,
 * shutting down, exchanging settings as XML, and retrieving passings. Properties describe
 * connection options, status, the primary or secondary role, and where the decoder sits in the
 * track layout. AttachDecoderManager gives a decoder the manager whose On... callbacks accept what
 * decoders report.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IDecoder
    {
        #region Methods

        void AttachDecoderManager(IDecoderManager decoderManager);
		void ResetUTCAdjustment();
		void Start();
        void RequestTime();
        void ResetCalibration(Nullable<long> frequency);		
		void Shutdown();
        /// <summary>
        /// Settings make a round trip as an XML string through this method and GetSettingsXML.
        /// </summary>
        void LoadSettingsXML(string settingsXML);
        string GetSettingsXML();
		/// <summary>
		/// Two overloads: one by passing-number range, with both ends optional, and one by UTC date
		/// range, where only the end is optional.
		/// </summary>
		void RetrievePassingRecords(Nullable<long> fromPassingNumber, Nullable<long> toPassingNumber);
        void RetrievePassingRecords(DateTime fromDateTimeUTC, Nullable<DateTime> toDateTimeUTC);
        #endregion

        #region Properties
        Int64 TrackDecoderLID {  get; set; }
		DecoderType Type { get; set; }
        DecoderReaderType ReaderType {  get; }
		bool IsUTCAdjustmentCompleted { get; }
		/// <summary>
		/// The adjustment is held in microseconds and is paired with IsUTCAdjustmentCompleted and
		/// ResetUTCAdjustment.
		/// </summary>
		long DecoderMicrosecondsUTCAdjustment {  get; }
		bool GPSInUse { get; set; }
		int GPSSatelliteCount {  get; set; }
		int Noise { get; set; }
        string Name { get; set; }
		string ShortName { get; set; }
		string ImageSource { get; }
        string HorizontalAlignment { get; }

        /// <summary>
        /// Read-only availability flags that line up with the DecoderConnectionType members;
        /// ConnectionType holds the one in use.
        /// </summary>
        Boolean IsConnectionSettingsAvailable { get; }
        Boolean IsUSBSerialAvailable { get; }
        Boolean IsUSBSerialAdvancedOptionsAvailable { get; }
        Boolean IsEthernetAvailable { get; }
        Boolean IsBluetoothSmartAvailable { get;}
        Boolean IsUSBDirectAvailable { get; }
        DecoderConnectionType ConnectionType { get; set; }
        String IPAddress { get; set; }
        String PortName { get; set; }
        String BluetoothName { get; set; }
        String BluetoothAddress { get; set; }

		DecoderStatus DecoderStatus { get; }
		bool IsSelected { get; set; }
		bool IsActive { get; set; }
        bool IsPrimary { get; set; }
        bool IsSecondary {  get; set; }
        Int64 OrderNumber { get; set; }
        bool IsTimelineNumberingConfigurable { get; }

        bool IsCheckIn { get; set; }
        bool IsStagingLine { get;  set; }
        bool IsStartTrigger { get; set; }
        bool IsSixtyFootLine { get; set; }
        bool IsMidLine { get; set; }
        bool IsHoleShot { get; set; }
        bool IsLapCounter { get; set; }
        bool IsFinishLine { get; set; }
        /// <summary>
        /// Sector and split positions are plain Int64 and always hold a value, while the segment,
        /// joker lane, pit lane and speed trap positions are nullable.
        /// </summary>
        Int64 SectorOrderNumberBefore { get; set; }
        Int64 SectorOrderNumberAfter { get; set; }
        Int64 SplitOrderNumberBefore { get; set; }
        Int64 SplitOrderNumberAfter { get; set; }
        Int64? SegmentOrderNumberBefore { get; set; }
        Int64? SegmentOrderNumberAfter { get; set; }
        bool IsJokerLaneTrigger { get; set; }
        Int64? JokerLaneOrderNumber { get; set; }
        Int64? PitLaneOrderNumberBefore { get; set; }
        Int64? PitLaneOrderNumberAfter { get; set; }
        Int64? SpeedTrapOrderNumberBefore { get; set; }
        Int64? SpeedTrapOrderNumberAfter { get; set; }
        /// <summary>
        /// Distance in meters, held as a nullable decimal.
        /// </summary>
        decimal? SpeedTrapBeforeLengthMeters { get; set; }

        bool IsRetrievalByPassingNumberRangeAvailable { get; }
        bool IsRetrievalByDateTimeRangeAvailable { get; }

        string FirmwareVersion { get; set; }
        string SerialNumber { get; set; }
        List<PassingRecordViewModel> PassingRecordViewModels { get; }
        #endregion
    }
}
