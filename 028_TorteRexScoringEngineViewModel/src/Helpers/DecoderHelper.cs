/*
 * Bridges the stored track decoder rows and the live decoder objects the scoring engine runs, and
 * moves captured timing records into the database. Loading goes from DataManager rows through
 * ConvertTrackDecoderToIDecoder, which maps the stored type, lets CreateDecoder pick the concrete
 * class, copies every column and finally loads the stored settings XML. UpdateDecoder and
 * SaveDecoderSettingsToDatabase go the other way, copying the object back onto the row found by
 * its TrackDecoderLID. The type converters and CreateDecoder must list the same types, because an
 * unlisted type throws in the converters and gives null from CreateDecoder. Passing and GPS view
 * models are converted and bulk inserted, with insert failures logged, and passings can be
 * screened against the global filter and rental lists. All shared state lives in
 * ScoringEngineGlobal; the helper keeps none of its own.
 */
using TorteRex.Decoder.Mock;
using TorteRex.Decoder.MYLAPSX2;
using TorteRex.Decoder.MYLAPSX2Server;
using TorteRex.Decoder.ILap;
using TorteRex.Decoder.Trackmate;
using TorteRex.Decoder.Miberen;
using TorteRex.Decoder.ImmersionLapRF;
using TorteRex.Decoder.TBSEventTracker;
using TorteRex.Decoder.Delta5;
using TorteRex.Decoder.ChorusRFLaptimer;
using TorteRex.Decoder.EasyLAP;
using TorteRex.Decoder.GPS;
using TorteRex.Decoder.CalraTia;
using TorteRex.Decoder.RaceResult;
using TorteRex.Decoder.FlagtronicsTrackDirector;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Portatree;
using TorteRex.Decoder.Vostok;
using TorteRex.Decoder.Manager;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using TrackDecoderType = TorteRex.ScoringEngine.Model.Enums.DecoderType;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Stateless helper: every method reads or writes through ScoringEngineGlobal, so its
    /// DataManager, DecoderManager, passing filters and transponder rentals must be set up before
    /// these methods are called.
    /// </summary>
    public static class DecoderHelper
    {
        /// <summary>
        /// Returns live decoder objects for one track's stored rows, in the order the data manager
        /// returns them.
        /// </summary>
        public static List<IDecoder> GetIDecodersByTrackLID(long trackLID)
        {
            // Rows whose type has no decoder object are dropped in the conversion, so the result
            // can be shorter than the stored list; a row with a type the model converter does not
            // list throws instead.
            return ConvertTrackDecodersToIDecoders(ScoringEngineGlobal.DataManager.GetTrackDecodersByTrackLID(trackLID));
        }

        public static DecoderConnectionType GetDefaultDecoderConnectionType(Decoder.Objects.Enums.DecoderType decoderType)
        {
            // Builds a decoder only to read its transport flags; the object is not connected,
            // configured or kept.
            var decoder = CreateDecoder(decoderType);
            // Preference order is Ethernet, then USB serial, USB direct and Bluetooth Smart: a
            // decoder that reports USB serial and Bluetooth Smart but not Ethernet gets USB.
            if (decoder == null || decoder.IsEthernetAvailable) { return DecoderConnectionType.Ethernet; }
            else if (decoder.IsUSBSerialAvailable) { return DecoderConnectionType.USB; }
            else if (decoder.IsUSBDirectAvailable) { return DecoderConnectionType.USBDirect; }
            else if (decoder.IsBluetoothSmartAvailable) { return DecoderConnectionType.BluetoothSmart; }

            // A type that reports no transport, or has no decoder object, still defaults to Ethernet.
            return DecoderConnectionType.Ethernet;
        }

        /// <summary>
        /// Gives the default distance before the speed trap for a newly chosen decoder type.
        /// </summary>
        public static decimal? GetDefaultSpeedTrapBeforeLengthMeters(Decoder.Objects.Enums.DecoderType decoderType)
        {
            // Only TorteRexDragRace has a default, 3.048 metres; every other type gets null, which
            // leaves the speed trap length unset.
            if (decoderType == Decoder.Objects.Enums.DecoderType.TorteRexDragRace)
            {
                return 3.048M;
            }

            return null;
        }

        public static void UpdateDecoder(IDecoder iDecoder)
        {
            // Finds the stored row by the LID the decoder object was loaded with, so it only works
            // for objects built by ConvertTrackDecoderToIDecoder or given a LID the same way.
            TrackDecoder trackDecoder = ScoringEngineGlobal.DataManager.GetTrackDecoder(iDecoder.TrackDecoderLID);

            // When no row is found the method does nothing: an unsaved decoder is neither inserted
            // nor deleted here.
            if (trackDecoder != null)
            {
                // An inactive decoder removes its stored row instead of saving a flag, so IsActive
                // itself is never written back and the decoder is gone from the next
                // GetIDecodersByTrackLID load.
                if (iDecoder.IsActive == false)
                {
                    ScoringEngineGlobal.DataManager.BulkDeleteTrackDecoder(trackDecoder);
                }
                else
                {
                    // Copies each shared setting back onto the row, mirroring
                    // ConvertTrackDecoderToIDecoder; a property added on one side must be added on
                    // the other too, or it will not survive a save and reload.
                    trackDecoder.OrderNumber = iDecoder.OrderNumber;
                    trackDecoder.Name = iDecoder.Name;
                    trackDecoder.ShortName = iDecoder.ShortName;
                    // Throws NotImplementedException for a type without a case in the converter,
                    // which happens before UpdateTrackDecoder, so nothing is saved for that
                    // decoder.
                    trackDecoder.Type = ConvertDecoderTypeToTrackDecoderType(iDecoder.Type);
                    trackDecoder.IsPrimary = iDecoder.IsPrimary;
                    trackDecoder.IsSecondary = iDecoder.IsSecondary;
                    trackDecoder.IsCheckIn = iDecoder.IsCheckIn;
                    trackDecoder.IsStagingLine = iDecoder.IsStagingLine;
                    trackDecoder.IsStartTrigger = iDecoder.IsStartTrigger;
                    trackDecoder.IsSixtyFootLine = iDecoder.IsSixtyFootLine;
                    trackDecoder.IsMidLine = iDecoder.IsMidLine;
                    trackDecoder.IsHoleShot = iDecoder.IsHoleShot;
                    trackDecoder.IsLapCounter = iDecoder.IsLapCounter;
                    trackDecoder.IsFinishLine = iDecoder.IsFinishLine;
                    trackDecoder.SectorOrderNumberBefore = iDecoder.SectorOrderNumberBefore;
                    trackDecoder.SectorOrderNumberAfter = iDecoder.SectorOrderNumberAfter;
                    trackDecoder.SplitOrderNumberBefore = iDecoder.SplitOrderNumberBefore;
                    trackDecoder.SplitOrderNumberAfter = iDecoder.SplitOrderNumberAfter;
                    trackDecoder.SegmentOrderNumberBefore = iDecoder.SegmentOrderNumberBefore;
                    trackDecoder.SegmentOrderNumberAfter = iDecoder.SegmentOrderNumberAfter;
                    trackDecoder.IsJokerLaneTrigger = iDecoder.IsJokerLaneTrigger;
                    trackDecoder.JokerLaneOrderNumber = iDecoder.JokerLaneOrderNumber;
                    trackDecoder.PitLaneOrderNumberBefore = iDecoder.PitLaneOrderNumberBefore;
                    trackDecoder.PitLaneOrderNumberAfter = iDecoder.PitLaneOrderNumberAfter;
                    trackDecoder.SpeedTrapOrderNumberBefore = iDecoder.SpeedTrapOrderNumberBefore;
                    trackDecoder.SpeedTrapOrderNumberAfter = iDecoder.SpeedTrapOrderNumberAfter;
                    trackDecoder.SpeedTrapBeforeLengthMeters = iDecoder.SpeedTrapBeforeLengthMeters;
                    // Any connection value without a case in the converter is stored as Ethernet.
                    trackDecoder.ConnectionType = ConvertFromDecoderConnectionTypeToTrackDecoderConnectionType(iDecoder.ConnectionType);
                    trackDecoder.PortName = iDecoder.PortName;
                    trackDecoder.IPAddress = iDecoder.IPAddress;
                    trackDecoder.FirmwareVersion = iDecoder.FirmwareVersion;
                    trackDecoder.SerialNumber = iDecoder.SerialNumber;
                    trackDecoder.BluetoothName = iDecoder.BluetoothName;
                    trackDecoder.BluetoothAddress = iDecoder.BluetoothAddress;

                    // Only decoders that implement the MYLAPS X2 interface carry a MAC address;
                    // for any other type the column is set to null, so a row whose type changed
                    // does not keep the old address.
                    if (iDecoder is IMYLAPSX2Decoder myLAPSX2Decoder)
                    {
                        trackDecoder.MACAddress = myLAPSX2Decoder.MACAddress;
                    }
                    else
                    {
                        trackDecoder.MACAddress = null;
                    }

                    // The GPS timeline link follows the same pattern: taken from a GPS decoder,
                    // cleared to null for every other type.
                    if (iDecoder is IGPSDecoder gpsDecoder)
                    {
                        trackDecoder.GPSTimelineLID = gpsDecoder.GPSTimelineLID;
                    }
                    else
                    {
                        trackDecoder.GPSTimelineLID = null;
                    }

                    //We sould not need to do this, but in some cases this needs to be updated specifically, like with TorteRexDragRace ET Trap
                    trackDecoder.SettingsXML = iDecoder.GetSettingsXML();

                    // Saves the row with null as the second argument; the settings XML taken just
                    // above goes out in the same update as the columns.
                    ScoringEngineGlobal.DataManager.UpdateTrackDecoder(trackDecoder, null);
                }
            }
        }

        /// <summary>
        /// Maps the decoder library's connection values to the model's; a value without a case
        /// falls back to Ethernet, as the reverse converter does, so such a value becomes Ethernet
        /// after one save and load.
        /// </summary>
        public static DecoderConnectionType ConvertFromDecoderConnectionTypeToTrackDecoderConnectionType(Decoder.Objects.Enums.DecoderConnectionType connectionType)
        {
            switch (connectionType)
            {
                case Decoder.Objects.Enums.DecoderConnectionType.USB: return DecoderConnectionType.USB;
                case Decoder.Objects.Enums.DecoderConnectionType.Ethernet: return DecoderConnectionType.Ethernet;
                case Decoder.Objects.Enums.DecoderConnectionType.BluetoothSmart: return DecoderConnectionType.BluetoothSmart;
                case Decoder.Objects.Enums.DecoderConnectionType.USBDirect: return DecoderConnectionType.USBDirect;
                default: return DecoderConnectionType.Ethernet;
            }
        }

        /// <summary>
        /// Same mapping for track director connections, with USB, Ethernet and SIOData kept as they
        /// are and any other value turned into Ethernet.
        /// </summary>
        public static Decoder.Objects.Enums.TrackDirectorConnectionType ConvertFromModelTrackDirectorConnectionTypeToDecoderTrackDirectorConnectionType(TrackDirectorConnectionType connectionType)
        {
            switch (connectionType)
            {
                case TrackDirectorConnectionType.USB: return Decoder.Objects.Enums.TrackDirectorConnectionType.USB;
                case TrackDirectorConnectionType.Ethernet: return Decoder.Objects.Enums.TrackDirectorConnectionType.Ethernet;
                case TrackDirectorConnectionType.SIOData: return Decoder.Objects.Enums.TrackDirectorConnectionType.SIOData;
                default: return Decoder.Objects.Enums.TrackDirectorConnectionType.Ethernet;
            }
        }

        /// <summary>
        /// Copies a passing view model field by field into a new PassingRecord; the view model is
        /// only read, timing values are copied as they are, not recomputed, and any PassingRecord
        /// property not set here keeps its default.
        /// </summary>
        public static PassingRecord ConvertPassingRecordViewModelToPassingRecord(PassingRecordViewModel passingRecordViewModel)
        {
            var passingRecord = new PassingRecord();

            passingRecord.Type = passingRecordViewModel.Type;
            passingRecord.DecoderOrderNumber = passingRecordViewModel.DecoderOrderNumber;
            passingRecord.IsStagingLine = passingRecordViewModel.IsStagingLine;
            passingRecord.IsStartTrigger = passingRecordViewModel.IsStartTrigger;
            passingRecord.IsSixtyFootLine = passingRecordViewModel.IsSixtyFootLine;
            passingRecord.IsMidLine = passingRecordViewModel.IsMidLine;
            passingRecord.IsHoleShot = passingRecordViewModel.IsHoleShot;
            passingRecord.IsLapCounter = passingRecordViewModel.IsLapCounter;
            passingRecord.IsFinishLine = passingRecordViewModel.IsFinishLine;
            passingRecord.SectorOrderNumberBefore = passingRecordViewModel.SectorOrderNumberBefore;
            passingRecord.SectorOrderNumberAfter = passingRecordViewModel.SectorOrderNumberAfter;
            passingRecord.SplitOrderNumberBefore = passingRecordViewModel.SplitOrderNumberBefore;
            passingRecord.SplitOrderNumberAfter = passingRecordViewModel.SplitOrderNumberAfter;
            passingRecord.SegmentOrderNumberBefore = passingRecordViewModel.SegmentOrderNumberBefore;
            passingRecord.SegmentOrderNumberAfter = passingRecordViewModel.SegmentOrderNumberAfter;
            passingRecord.IsJokerLaneTrigger = passingRecordViewModel.IsJokerLaneTrigger;
            passingRecord.JokerLaneOrderNumber = passingRecordViewModel.JokerLaneOrderNumber;
            passingRecord.PitLaneOrderNumberBefore = passingRecordViewModel.PitLaneOrderNumberBefore;
            passingRecord.PitLaneOrderNumberAfter = passingRecordViewModel.PitLaneOrderNumberAfter;
            passingRecord.SpeedTrapOrderNumberBefore = passingRecordViewModel.SpeedTrapOrderNumberBefore;
            passingRecord.SpeedTrapOrderNumberAfter = passingRecordViewModel.SpeedTrapOrderNumberAfter;
            passingRecord.SpeedTrapBeforeLengthMeters = passingRecordViewModel.SpeedTrapBeforeLengthMeters;
            passingRecord.DecoderMicroseconds = passingRecordViewModel.DecoderMicroseconds;
            passingRecord.DecoderMicrosecondsUTCAdjustment = passingRecordViewModel.DecoderMicrosecondsUTCAdjustment;
            passingRecord.MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
            passingRecord.ReceivedDateTimeUTC = passingRecordViewModel.ReceivedDateTimeUTC;
            passingRecord.ManualNumber = passingRecordViewModel.ManualNumber;
            passingRecord.IsForced = passingRecordViewModel.IsForced;
            passingRecord.TransponderType = passingRecordViewModel.TransponderType;
            passingRecord.TransponderNumber = passingRecordViewModel.TransponderNumber;
            passingRecord.CarID = passingRecordViewModel.CarID;
            passingRecord.VideoFrequency = passingRecordViewModel.VideoFrequency;
            passingRecord.LaneNumber = passingRecordViewModel.LaneNumber;
            passingRecord.PassingNumber = passingRecordViewModel.PassingNumber;
            passingRecord.NumberOfHits = passingRecordViewModel.NumberOfHits;
            passingRecord.SignalStrength = passingRecordViewModel.SignalStrength;
            passingRecord.Voltage = passingRecordViewModel.Voltage;
            passingRecord.TemperatureCelcius = passingRecordViewModel.TemperatureCelcius;
            passingRecord.RawRecordData = passingRecordViewModel.RawRecordData;

            return passingRecord;
        }

        /// <summary>
        /// Converts rows in list order; kvp is each TrackDecoder row, not a key and value pair.
        /// </summary>
        public static List<IDecoder> ConvertTrackDecodersToIDecoders(List<TrackDecoder> trackDecoders)
        {
            var iDecoders = new List<IDecoder>();
            foreach (var kvp in trackDecoders)
            {
                var iDecoder = ConvertTrackDecoderToIDecoder(kvp);
                // A null result means the type has no decoder object, so that row is skipped
                // quietly while the rest of the list still loads.
                if (iDecoder != null) { iDecoders.Add(iDecoder); }
            }
            return iDecoders;
        }

        public static IDecoder ConvertTrackDecoderToIDecoder(TrackDecoder trackDecoder)
        {
            // The type passes through two steps: model enum to decoder enum, which throws for an
            // unlisted type, then CreateDecoder, which returns null for a type it has no object
            // for.
            IDecoder iDecoder = CreateDecoder(ConvertModelDecoderTypeToDecoderType(trackDecoder.Type));
            // Returning null before any copying lets ConvertTrackDecodersToIDecoders skip the row.
            if (iDecoder == null) { return null; }

            // This LID is how UpdateDecoder and SaveDecoderSettingsToDatabase find the row again,
            // so it must be set on every object built from a row.
            iDecoder.TrackDecoderLID = trackDecoder.LID;
            iDecoder.IsPrimary = trackDecoder.IsPrimary;
            iDecoder.IsSecondary = trackDecoder.IsSecondary;
            iDecoder.OrderNumber = trackDecoder.OrderNumber;
            iDecoder.Name = trackDecoder.Name;
            iDecoder.ShortName = trackDecoder.ShortName;
            iDecoder.IsCheckIn = trackDecoder.IsCheckIn;
            iDecoder.IsStagingLine = trackDecoder.IsStagingLine;
            iDecoder.IsStartTrigger = trackDecoder.IsStartTrigger;
            iDecoder.IsSixtyFootLine = trackDecoder.IsSixtyFootLine;
            iDecoder.IsMidLine = trackDecoder.IsMidLine;
            iDecoder.IsHoleShot = trackDecoder.IsHoleShot;
            iDecoder.IsLapCounter = trackDecoder.IsLapCounter;
            iDecoder.IsFinishLine = trackDecoder.IsFinishLine;
            iDecoder.SectorOrderNumberBefore = trackDecoder.SectorOrderNumberBefore;
            iDecoder.SectorOrderNumberAfter = trackDecoder.SectorOrderNumberAfter;
            iDecoder.SplitOrderNumberBefore = trackDecoder.SplitOrderNumberBefore;
            iDecoder.SplitOrderNumberAfter = trackDecoder.SplitOrderNumberAfter;
            iDecoder.SegmentOrderNumberBefore = trackDecoder.SegmentOrderNumberBefore;
            iDecoder.SegmentOrderNumberAfter = trackDecoder.SegmentOrderNumberAfter;
            iDecoder.IsJokerLaneTrigger = trackDecoder.IsJokerLaneTrigger;
            iDecoder.JokerLaneOrderNumber = trackDecoder.JokerLaneOrderNumber;
            iDecoder.PitLaneOrderNumberBefore = trackDecoder.PitLaneOrderNumberBefore;
            iDecoder.PitLaneOrderNumberAfter = trackDecoder.PitLaneOrderNumberAfter;
            iDecoder.SpeedTrapOrderNumberBefore = trackDecoder.SpeedTrapOrderNumberBefore;
            iDecoder.SpeedTrapOrderNumberAfter = trackDecoder.SpeedTrapOrderNumberAfter;
            iDecoder.SpeedTrapBeforeLengthMeters = trackDecoder.SpeedTrapBeforeLengthMeters;
            iDecoder.ConnectionType = ConvertFromTrackDecoderConnectionTypeToDecoderConnectionType(trackDecoder.ConnectionType);
            iDecoder.PortName = trackDecoder.PortName;
            iDecoder.IPAddress = trackDecoder.IPAddress;
            iDecoder.FirmwareVersion = trackDecoder.FirmwareVersion;
            iDecoder.SerialNumber = trackDecoder.SerialNumber;
            iDecoder.BluetoothName = trackDecoder.BluetoothName;
            iDecoder.BluetoothAddress = trackDecoder.BluetoothAddress;

            // MAC address and GPS timeline are applied only when the new object implements the
            // matching interface; nothing is cleared here, unlike in UpdateDecoder, because the
            // object is fresh.
            if (iDecoder is IMYLAPSX2Decoder myLAPSX2Decoder)
            {
                myLAPSX2Decoder.MACAddress = trackDecoder.MACAddress;
            }

            if (iDecoder is IGPSDecoder gpsDecoder)
            {
                gpsDecoder.GPSTimelineLID = trackDecoder.GPSTimelineLID;
            }

            // Loads the XML that UpdateDecoder and SaveDecoderSettingsToDatabase write with
            // GetSettingsXML; it runs after every column above has been copied.
            iDecoder.LoadSettingsXML(trackDecoder.SettingsXML);

            return iDecoder;
        }

        /// <summary>
        /// Maps each decoder library type to the model type with the same name; a type without a
        /// case throws NotImplementedException, which reaches whoever called UpdateDecoder.
        /// </summary>
        public static TrackDecoderType ConvertDecoderTypeToTrackDecoderType(Decoder.Objects.Enums.DecoderType decoderType)
        {
            switch (decoderType)
            {
                case Decoder.Objects.Enums.DecoderType.Mock: return TrackDecoderType.Mock;
                case Decoder.Objects.Enums.DecoderType.MYLAPSP3: return TrackDecoderType.MYLAPSP3;
                case Decoder.Objects.Enums.DecoderType.MYLAPSEnhanced: return TrackDecoderType.MYLAPSEnhanced;
                case Decoder.Objects.Enums.DecoderType.ILap: return TrackDecoderType.ILap;
                case Decoder.Objects.Enums.DecoderType.Trackmate: return TrackDecoderType.Trackmate;
                case Decoder.Objects.Enums.DecoderType.Miberen: return TrackDecoderType.Miberen;
                case Decoder.Objects.Enums.DecoderType.TorteRexClassicBluetooth: return TrackDecoderType.TorteRexClassicBluetooth;
                case Decoder.Objects.Enums.DecoderType.ImmersionRCLapRF: return TrackDecoderType.ImmersionRCLapRF;
                case Decoder.Objects.Enums.DecoderType.TBSEventTracker: return TrackDecoderType.TBSEventTracker;
                case Decoder.Objects.Enums.DecoderType.MYLAPSX2: return TrackDecoderType.MYLAPSX2;
                case Decoder.Objects.Enums.DecoderType.MYLAPSTranX3: return TrackDecoderType.MYLAPSTranX3;
                case Decoder.Objects.Enums.DecoderType.MYLAPSTranX2: return TrackDecoderType.MYLAPSTranX2;
                case Decoder.Objects.Enums.DecoderType.MYLAPSDrone: return TrackDecoderType.MYLAPSDrone;
                case Decoder.Objects.Enums.DecoderType.Delta5: return TrackDecoderType.Delta5;
                case Decoder.Objects.Enums.DecoderType.ChorusRFLaptimer: return TrackDecoderType.ChorusRFLaptimer;
                case Decoder.Objects.Enums.DecoderType.EasyLAP: return TrackDecoderType.EasyLAP;
                case Decoder.Objects.Enums.DecoderType.GPS: return TrackDecoderType.GPS;
                case Decoder.Objects.Enums.DecoderType.TorteRexDragRace: return TrackDecoderType.TorteRexDragRace;
                case Decoder.Objects.Enums.DecoderType.RaceResult: return TrackDecoderType.RaceResult;
                case Decoder.Objects.Enums.DecoderType.Portatree_20mm: return TrackDecoderType.Portatree_20mm;
                case Decoder.Objects.Enums.DecoderType.Vostok: return TrackDecoderType.Vostok;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Inverse of the converter above with the same members; because
        /// ConvertTrackDecoderToIDecoder calls it, an unlisted stored type throws and stops a whole
        /// ConvertTrackDecodersToIDecoders load, while a listed type that CreateDecoder does not
        /// build is only skipped.
        /// </summary>
        public static Decoder.Objects.Enums.DecoderType ConvertModelDecoderTypeToDecoderType(TrackDecoderType decoderType)
        {
            switch (decoderType)
            {
                case TrackDecoderType.Mock: return Decoder.Objects.Enums.DecoderType.Mock;
                case TrackDecoderType.MYLAPSP3: return Decoder.Objects.Enums.DecoderType.MYLAPSP3;
                case TrackDecoderType.MYLAPSEnhanced: return Decoder.Objects.Enums.DecoderType.MYLAPSEnhanced;
                case TrackDecoderType.ILap: return Decoder.Objects.Enums.DecoderType.ILap;
                case TrackDecoderType.Trackmate: return Decoder.Objects.Enums.DecoderType.Trackmate;
                case TrackDecoderType.Miberen: return Decoder.Objects.Enums.DecoderType.Miberen;
                case TrackDecoderType.TorteRexClassicBluetooth: return Decoder.Objects.Enums.DecoderType.TorteRexClassicBluetooth;
                case TrackDecoderType.ImmersionRCLapRF: return Decoder.Objects.Enums.DecoderType.ImmersionRCLapRF;
                case TrackDecoderType.TBSEventTracker: return Decoder.Objects.Enums.DecoderType.TBSEventTracker;
                case TrackDecoderType.MYLAPSX2: return Decoder.Objects.Enums.DecoderType.MYLAPSX2;
                case TrackDecoderType.MYLAPSTranX3: return Decoder.Objects.Enums.DecoderType.MYLAPSTranX3;
                case TrackDecoderType.MYLAPSTranX2: return Decoder.Objects.Enums.DecoderType.MYLAPSTranX2;
                case TrackDecoderType.MYLAPSDrone: return Decoder.Objects.Enums.DecoderType.MYLAPSDrone;
                case TrackDecoderType.Delta5: return Decoder.Objects.Enums.DecoderType.Delta5;
                case TrackDecoderType.ChorusRFLaptimer: return Decoder.Objects.Enums.DecoderType.ChorusRFLaptimer;
                case TrackDecoderType.EasyLAP: return Decoder.Objects.Enums.DecoderType.EasyLAP;
                case TrackDecoderType.GPS: return Decoder.Objects.Enums.DecoderType.GPS;
                case TrackDecoderType.TorteRexDragRace: return Decoder.Objects.Enums.DecoderType.TorteRexDragRace;
                case TrackDecoderType.RaceResult: return Decoder.Objects.Enums.DecoderType.RaceResult;
                case TrackDecoderType.Portatree_20mm: return Decoder.Objects.Enums.DecoderType.Portatree_20mm;
                case TrackDecoderType.Vostok: return Decoder.Objects.Enums.DecoderType.Vostok;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reverse of the connection converter at the top; both fall back to Ethernet, so the two
        /// stay consistent for unknown values.
        /// </summary>
        public static Decoder.Objects.Enums.DecoderConnectionType ConvertFromTrackDecoderConnectionTypeToDecoderConnectionType(DecoderConnectionType trackDecoderConnectionType)
        {
            switch (trackDecoderConnectionType)
            {
                case DecoderConnectionType.USB: return Decoder.Objects.Enums.DecoderConnectionType.USB;
                case DecoderConnectionType.Ethernet: return Decoder.Objects.Enums.DecoderConnectionType.Ethernet;
                case DecoderConnectionType.BluetoothSmart: return Decoder.Objects.Enums.DecoderConnectionType.BluetoothSmart;
                case DecoderConnectionType.USBDirect: return Decoder.Objects.Enums.DecoderConnectionType.USBDirect;
                default: return Decoder.Objects.Enums.DecoderConnectionType.Ethernet;
            }
        }

        /// <summary>
        /// Turns a GPS view model into a GPSRecord for the bulk insert in
        /// SaveGPSRecordViewModelsToDatabase.
        /// </summary>
        public static GPSRecord ConvertGPSRecordViewModelToGPSRecord(GPSRecordViewModel gpsRecordViewModel)
        {
            // Without a decoder time the UTC time is used and the adjustment set to 0:
            // MicrosecondsUTC 5,000,000 gives DecoderMicroseconds 5,000,000 with adjustment 0.
            // This writes to the caller's view model, so the filled values stay on it after the
            // call.
            if (!gpsRecordViewModel.DecoderMicroseconds.HasValue)
            {
                gpsRecordViewModel.DecoderMicroseconds = gpsRecordViewModel.MicrosecondsUTC;
                gpsRecordViewModel.DecoderMicrosecondsUTCAdjustment = 0;
            }

            // Both .Value reads need a value, so when DecoderMicroseconds is already set,
            // DecoderMicrosecondsUTCAdjustment must be set as well.
            return new GPSRecord()
            {
                TransponderNumber = gpsRecordViewModel.TransponderNumber,
                DecoderMicroseconds = gpsRecordViewModel.DecoderMicroseconds.Value,
                DecoderMicrosecondsUTCAdjustment = gpsRecordViewModel.DecoderMicrosecondsUTCAdjustment.Value,
                MicrosecondsUTC = gpsRecordViewModel.MicrosecondsUTC,
                Latitude = gpsRecordViewModel.Latitude,
                Longitude = gpsRecordViewModel.Longitude,
                SpeedKPH = gpsRecordViewModel.SpeedKPH
            };
        }

        /// <summary>
        /// 1, 2 and 3 map to Standard, PreStageStage and TreeBeamFiber; null and any other integer,
        /// such as 0 or 4, give null, which lets a caller tell an unset mode from a chosen one.
        /// </summary>
        public static Decoder.Objects.Enums.CalraTiaStartMode? ConvertIntegerToCalraTiaStartMode(int? startMode)
        {
            if (startMode != null)
            {
                switch (startMode)
                {
                    case 1: return Decoder.Objects.Enums.CalraTiaStartMode.Standard;
                    case 2: return Decoder.Objects.Enums.CalraTiaStartMode.PreStageStage;
                    case 3: return Decoder.Objects.Enums.CalraTiaStartMode.TreeBeamFiber;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the whole number before the first comma of a "from,to" string: "2,5" gives 2 and
        /// "7" gives 7.
        /// </summary>
        public static int ConvertStringToCalraTiaStartDelayFrom(string startDelay)
        {
            // Null gives 0 rather than throwing.
            if (startDelay == null) { return 0; }

            // Split keeps empty parts, so ",5" gives a first part that is empty, which fails to
            // parse and returns 0.
            string[] startDelayParts = startDelay.Split(",");

            if (startDelay.Length < 1) { return 0; }

            // int.TryParse with default styles accepts surrounding spaces, so " 2,5" still gives
            // 2; text such as "x,5" gives 0.
            if (int.TryParse(startDelayParts[0], out int delayFrom)) { return delayFrom; }

            return 0;
        }

        /// <summary>
        /// Reads the whole number after the first comma: "2,5" gives 5 and "2,5,9" still gives 5,
        /// since parts after the second are ignored.
        /// </summary>
        public static int ConvertStringToCalraTiaStartDelayTo(string startDelay)
        {
            if (startDelay == null) { return 0; }

            string[] startDelayParts = startDelay.Split(",");

            // A string with no comma, such as "2", has only one part and gives 0.
            if (startDelayParts.Length < 2) { return 0; }

            // A second part that is not a number, such as "2,x", gives 0; "2, 5" gives 5 because
            // surrounding spaces are accepted.
            if (int.TryParse(startDelayParts[1], out int delayTo)) { return delayTo; }

            return 0;
        }

        /// <summary>
        /// Removes passings matched by any global passing filter, keeping the rest in their
        /// original order.
        /// </summary>
        public static List<PassingRecord> GetDecoderManagerFilteredPassingRecords(List<PassingRecord> passingRecords)
        {
            if (passingRecords == null) { return passingRecords; }
            // Null and empty input come back as the same object, not a copy; any other input
            // yields a new list.
            if (passingRecords.Count == 0) { return passingRecords; }

            var filteredPassingRecords = new List<PassingRecord>();

            foreach (var passingRecord in passingRecords)
            {
                // A matched record is dropped from the result, not marked, so callers never see
                // it.
                if (IsPassingRecordFiltered(passingRecord) == false)
                {
                    filteredPassingRecords.Add(passingRecord);
                }
            }
            return filteredPassingRecords;
        }

        public static bool IsPassingRecordFiltered(PassingRecord passingRecord)
        {
            // The rental is looked up once per record by transponder type and number; with several
            // matches the first in list order is used, and with none no RegisteredTransponder
            // filter can match.
            var transponderRental = ScoringEngineGlobal.TransponderRentals.Where(x => x.Type == passingRecord.TransponderType && x.TransponderNumber == passingRecord.TransponderNumber).FirstOrDefault();

            var passingRecordIsFiltered = false;

            foreach (TrackDecoderPassingFilter trackDecoderPassingFilter in ScoringEngineGlobal.TrackDecoderPassingFilters)
            {
                // Stops at the first matching filter; the result would be the same without it, the
                // break only skips the remaining checks.
                if (passingRecordIsFiltered) { break; }

                // Every range is inclusive at both ends: a TransponderNumber filter from 100 to
                // 199 removes 100, 150 and 199 but not 200. A filter type without a case never
                // matches, and with no filters defined nothing is removed.
                switch (trackDecoderPassingFilter.Type)
                {
                    case TrackDecoderPassingFilterType.TransponderNumber:
                        if (passingRecord.TransponderNumber >= trackDecoderPassingFilter.NumberFrom && passingRecord.TransponderNumber <= trackDecoderPassingFilter.NumberTo) { passingRecordIsFiltered = true; }
                        break;
                    case TrackDecoderPassingFilterType.RegisteredTransponder:
                        // Compares the rental's own Number, not the passing's transponder number,
                        // against the range, so this filter works on the registered number.
                        if (transponderRental != null && transponderRental.Number >= trackDecoderPassingFilter.NumberFrom && transponderRental.Number <= trackDecoderPassingFilter.NumberTo) { passingRecordIsFiltered = true; }
                        break;
                    case TrackDecoderPassingFilterType.VideoFrequency:
                        // Compares the passing's video frequency against the range in the same way
                        // as the transponder filter.
                        if (passingRecord.VideoFrequency >= trackDecoderPassingFilter.NumberFrom && passingRecord.VideoFrequency <= trackDecoderPassingFilter.NumberTo) { passingRecordIsFiltered = true; }
                        break;
                }
            }

            return passingRecordIsFiltered;
        }

        public static void SaveDecoderSettingsToDatabase()
        {
            // Walks the decoder manager's current decoders, which may include ones changed since
            // loading.
            foreach (IDecoder decoder in ScoringEngineGlobal.DecoderManager.Decoders)
            {
                TrackDecoder trackDecoder = ScoringEngineGlobal.DataManager.GetTrackDecoder(decoder.TrackDecoderLID);

                // A decoder with no stored row is skipped, so nothing is inserted here.
                if (trackDecoder != null)
                {
                    // Only SettingsXML is refreshed; every other column keeps its stored value,
                    // unlike UpdateDecoder which rewrites them all.
                    trackDecoder.SettingsXML = decoder.GetSettingsXML();

                    ScoringEngineGlobal.DataManager.UpdateTrackDecoder(trackDecoder, null);
                }
            }
        }

        /**************************************************************/
        // Data Management
        /**************************************************************/
        public static void SaveRecordsToDatabase()
        {
            //First we need to merge the passingRecordViewModels
            var passingRecordViewModels = new List<PassingRecordViewModel>();
            // Manual passings are appended after the decoder manager's, and both go out in one
            // bulk insert.
            passingRecordViewModels.AddRange(ScoringEngineGlobal.DecoderManager.GetPassingRecordViewModelsToSave());
            passingRecordViewModels.AddRange(ScoringEngineGlobal.GetManualPassingRecordViewModelsToSave());
            SavePassingRecordViewModelsToDatabase(passingRecordViewModels);

            var gpsRecordViewModels = new List<GPSRecordViewModel>();
            gpsRecordViewModels.AddRange(ScoringEngineGlobal.DecoderManager.GetGPSRecordViewModelsToSave());
            // GPS records are saved after passings; because insert failures are logged rather than
            // thrown, a failed passing insert does not stop the GPS save.
            SaveGPSRecordViewModelsToDatabase(gpsRecordViewModels); 
        }

        public static void SavePassingRecordViewModelsToDatabase(List<PassingRecordViewModel> passingRecordViewModels)
        {
            // Null or empty input returns without touching the database.
            if (passingRecordViewModels == null) { return; }
            if (passingRecordViewModels.Count == 0) { return; }

            var passingRecords = new List<PassingRecord>();

            foreach (var passingRecordViewModel in passingRecordViewModels)
            {
                // Conversion runs outside the try, so an exception here goes to the caller; only
                // the bulk insert is guarded.
                passingRecords.Add(ConvertPassingRecordViewModelToPassingRecord(passingRecordViewModel));
            }

            if (passingRecords.Count > 0)
            {
                try
                {
                    // All records of one call go out in a single bulk insert, so a failure affects
                    // the whole batch.
                    ScoringEngineGlobal.DataManager.BulkInsertPassingRecords(passingRecords);
                }
                catch (Exception exception)
                {
                    // The exception is logged and sent, then not rethrown; the records are not
                    // retried or returned, so the caller gets no sign that the batch failed.
                    TorteRex.Logging.Logger.LogAndSend("SaveDecoderRecordsToDatabase Error", "An error occurred saving decoder passing records to the database." + Environment.NewLine + exception.ToString(), "ErrorLog.txt");
                }
            }
        }

        /// <summary>
        /// Same shape as the passing save: skip null or empty input, convert each view model, which
        /// may fill in missing decoder times on it, bulk insert once, then log and swallow any
        /// insert failure.
        /// </summary>
        private static void SaveGPSRecordViewModelsToDatabase(List<GPSRecordViewModel> gpsRecordViewModels)
        {
            if (gpsRecordViewModels == null) { return; }
            if (gpsRecordViewModels.Count == 0) { return; }

            var gpsRecords = new List<GPSRecord>();

            foreach (var gpsRecordViewModel in gpsRecordViewModels)
            {
                gpsRecords.Add(ConvertGPSRecordViewModelToGPSRecord(gpsRecordViewModel));
            }

            if (gpsRecords.Count > 0)
            {
                try
                {
                    // As with passings, the whole GPS batch goes in one call, and a failure here
                    // is only logged.
                    ScoringEngineGlobal.DataManager.BulkInsertGPSRecords(gpsRecords);
                }
                catch (Exception exception)
                {
                    TorteRex.Logging.Logger.LogAndSend("SaveGPSRecordsToDatabase Error", "An error occurred saving GPS records to the database." + Environment.NewLine + exception.ToString(), "ErrorLog.txt");
                }
            }
        }

        /// <summary>
        /// Picks the concrete decoder class for a type; each is built with a null constructor
        /// argument except the LapRF decoder on a recent enough Windows, and any type without a
        /// case returns null.
        /// </summary>
        public static IDecoder CreateDecoder(Decoder.Objects.Enums.DecoderType decoderType)
        {
            switch (decoderType)
            {
                case Decoder.Objects.Enums.DecoderType.Mock: return new MockDecoder(null);
                case Decoder.Objects.Enums.DecoderType.ILap: return new ILapDecoder(null);
                case Decoder.Objects.Enums.DecoderType.Trackmate: return new TrackmateDecoder(null);
                case Decoder.Objects.Enums.DecoderType.Miberen: return new MiberenDecoder(null);
                case Decoder.Objects.Enums.DecoderType.MYLAPSP3:
                case Decoder.Objects.Enums.DecoderType.MYLAPSEnhanced:
                case Decoder.Objects.Enums.DecoderType.MYLAPSDrone:
                case Decoder.Objects.Enums.DecoderType.MYLAPSTranX3:
                case Decoder.Objects.Enums.DecoderType.MYLAPSTranX2:
                case Decoder.Objects.Enums.DecoderType.TorteRexClassicBluetooth:
                    {
                        // This type has no decoder object here, so callers get null, as for any
                        // unlisted type. GetDefaultDecoderConnectionType then gives Ethernet, and
                        // ConvertTrackDecoderToIDecoder gives null, so a stored decoder of the type
                        // is left out of the track's decoders.
                        return null;
                    }
                case Decoder.Objects.Enums.DecoderType.ImmersionRCLapRF:
                    {
                        // True only on Windows at version 10.0.15063 or later; there the decoder
                        // receives a Bluetooth LE ability object, anywhere else it receives null.
                        if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 15063))
                        {
                            return new ImmersionRCLapRFDecoder(new DecoderHelperClasses.ImmersionRCLapRFBluetoothLEAbility());
                        }
                        else
                        {
                            return new ImmersionRCLapRFDecoder(null);
                        }
                    }
                case Decoder.Objects.Enums.DecoderType.TBSEventTracker: return new TBSEventTrackerDecoder(null);
                case Decoder.Objects.Enums.DecoderType.Delta5: return new Delta5Decoder(null);
                case Decoder.Objects.Enums.DecoderType.ChorusRFLaptimer: return new ChorusRFLaptimerDecoder(null);
                case Decoder.Objects.Enums.DecoderType.MYLAPSX2: return new MYLAPSX2Decoder(null);
                case Decoder.Objects.Enums.DecoderType.EasyLAP: return new EasyLAPDecoder(null);
                case Decoder.Objects.Enums.DecoderType.GPS: return new GPSDecoder(null);
                // The TorteRexDragRace type is served by the CalraTia class, which is why the
                // CalraTia start mode and start delay converters above sit alongside it.
                case Decoder.Objects.Enums.DecoderType.TorteRexDragRace: return new CalraTia(null);
                case Decoder.Objects.Enums.DecoderType.RaceResult: return new RaceResultDecoder(null);
                case Decoder.Objects.Enums.DecoderType.Portatree_20mm: return new PortatreeDecoder(null);
                case Decoder.Objects.Enums.DecoderType.Vostok: return new VostokDecoder(null);
                default: return null;
            }
        }

        #region Private Methods

        /// <summary>
        /// Maps a band and channel label such as "A1" or "Co9" to the value in the table; matching
        /// is exact and case sensitive, and any other label, including null, returns 0.
        /// </summary>
        private static long ConvertFrequencyToVideoFrequency(string frequency)
        {
            switch (frequency)
            {
                case "A1": return 5865;
                case "A2": return 5845;
                case "A3": return 5825;
                case "A4": return 5805;
                case "A5": return 5785;
                case "A6": return 5765;
                case "A7": return 5745;
                case "A8": return 5725;

                case "B1": return 5733;
                case "B2": return 5752;
                case "B3": return 5771;
                case "B4": return 5790;
                case "B5": return 5809;
                case "B6": return 5828;
                case "B7": return 5847;
                case "B8": return 5866;

                // Band Boscam E
                case "E1": return 5705;
                case "E2": return 5685;
                case "E3": return 5665;
                case "E4": return 5645;
                case "E5": return 5885;
                case "E6": return 5905;
                case "E7": return 5925;
                case "E8": return 5945;

                case "F1": return 5740;
                case "F2": return 5760;
                case "F3": return 5780;
                case "F4": return 5800;
                case "F5": return 5820;
                case "F6": return 5840;
                case "F7": return 5860;
                case "F8": return 5880;

                // Band RACE BAND
                case "R1": return 5658;
                case "R2": return 5695;
                case "R3": return 5732;
                case "R4": return 5769;
                case "R5": return 5806;
                case "R6": return 5843;
                case "R7": return 5880;
                case "R8": return 5917;

                // Band Low Race
                case "L1": return 5362;
                case "L2": return 5399;
                case "L3": return 5436;
                case "L4": return 5473;
                case "L5": return 5510;
                case "L6": return 5547;
                case "L7": return 5584;
                case "L8": return 5621;

                // Band CONNEXAND
                case "Co1": return 5180;
                case "Co2": return 5200;
                case "Co3": return 5220;
                case "Co4": return 5240;
                case "Co5": return 5745;
                case "Co6": return 5765;
                case "Co7": return 5785;
                case "Co8": return 5805;
                case "Co9": return 5825;

                // Other
                default: return 0;
            }
        }

        #endregion
    }
}
