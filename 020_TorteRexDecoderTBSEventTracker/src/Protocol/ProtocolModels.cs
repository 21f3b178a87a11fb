/*
 * Plain data shapes for the TBS protocol, with no logic or validation. TBSIncoming collects the
 * fields of incoming records, and TBSTypeOfRecord names the record kinds. TBSPing and the two
 * update classes carry outgoing values. The update classes tell Newtonsoft.Json to drop null
 * properties, so a caller fills in only the values it means to change.
 */
using System;

namespace TorteRex.Decoder.TBSEventTracker.Protocol
{
    /// <summary>
    /// One wide class serves every record kind, so any field a given record does not fill keeps its
    /// default of null.
    /// </summary>
    public class TBSIncoming
    {
        /// <summary>
        /// Firmware, frequency and status values stay as raw strings; nothing here parses or
        /// range-checks them.
        /// </summary>
        public string FWVersion { get; set; }       //Firmware version
        public string Frq1 {get; set;}              //Receiver 1 frequency
        public string State_R1 {get; set;}          //Receiver 1 status
        public string Frq2 {get; set;}              //Receiver 2 frequency
        public string State_R2 {get; set;}          //Receiver 2 status
        public string Frq3 {get; set;}              //Receiver 3 frequency
        public string State_R3 {get; set;}          //Receiver 3 status
        public string Frq4 {get; set;}              //Receiver 4 frequency
        public string State_R4 {get; set;}          //Receiver 4 status
        public string Frq5 {get; set;}              //Receiver 5 frequency
        public string State_R5 {get; set;}          //Receiver 5 status
        public string Frq6 {get; set;}              //Receiver 6 frequency
        public string State_R6 {get; set;}          //Receiver 6 status
        public string Frq7 {get; set;}              //Receiver 7 frequency
        public string State_R7 {get; set;}          //Receiver 7 status
        public string Frq8 {get; set;}              //Receiver 8 frequency
        public string State_R8 {get; set;}          //Receiver 8 status

        /// <summary>
        /// These settings also appear on TBSUpdateOptions, though SRSConnexValue and
        /// RssiConnexManualValue exist only here.
        /// </summary>
        public string RssiMode {get; set;}          //Rssi Filtering Mode
        public string SRSValue {get; set;}          //SRS Value
        public string SRSConnexValue {get; set;}    //SRS Connex Value
        public string FastReadMode {get; set;}      //Fast Read Mode ON/OFF
        public string FastReadValue {get; set;}     //Fast Read Period
        public string RssiSelection {get;set;}
        public string RssiManualValue{get;set;}
        public string RssiConnexManualValue {get;set;}

        /// <summary>
        /// This is nullable so a record that names no receiver reads as null rather than as
        /// receiver 0.
        /// </summary>
        public long? Receiver{get;set;}             //Receiver who caught the passing rssi
        public string Frq {get;set;}                //Frequency the receiver has
        /// <summary>
        /// Nullable TimeSpans let a missing timestamp stay distinct from a real zero duration.
        /// </summary>
        public TimeSpan? TimeStamp {get;set;}
        public TimeSpan? TimeStampSplitt1 { get; set; }
        public TimeSpan? TimeStampSplitt2 { get; set; }
        public TimeSpan? TimeStampSplitt3 { get; set; }
        public TimeSpan? TimeStampSplitt4 { get; set; }
        public TimeSpan? TimeStampSplitt5 { get; set; }
        public TimeSpan? TimeStampSplitt6 { get; set; }
        public TimeSpan? TimeStampSplitt7 { get; set; }
        public TimeSpan? TimeStampSplitt8 { get; set; }
        public string SRS_RSSI {get;set;} //Strongest Rssi value detected for the processed passing
        public string State {get;set;}
    }

    /// <summary>
    /// The numbers are set explicitly, so reordering the members leaves their integer values
    /// unchanged. Unknown is 0, which is default(TBSTypeOfRecord), so a field that was never
    /// assigned reads as Unknown.
    /// </summary>
    public enum TBSTypeOfRecord
    {
        Unknown = 0,
        Status = 1,
        TimeStamp = 2,
        Passing = 3,
        SRSRSSIReset = 4,
    }

    /// <summary>
    /// Its only member is a single string, and nothing here sets or checks its content.
    /// </summary>
    public class TBSPing
    {
        public string Ping { get; set; }
    }

    /// <summary>
    /// Every property ignores nulls when Newtonsoft.Json serializes it, so this object can carry a
    /// partial update. For example, setting only SRSValue to "5" serializes to {"SRSValue":"5"},
    /// and the other five keys are left out.
    /// </summary>
    public class TBSUpdateOptions
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RssiMode { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SRSValue { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FastReadMode { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FastReadValue { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RssiSelection { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RssiManualValue { get; set; }
    }

    /// <summary>
    /// This follows the same null-omitting rule for the eight channels. Setting only RXCh2 and
    /// RXCh7 yields JSON with just those two keys, so the unset channels never appear in the
    /// output.
    /// </summary>
    public class TBSUpdateFrequencies
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh1 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh2 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh3 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh4 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh5 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh6 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh7 { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RXCh8 { get; set; }
    }
}
