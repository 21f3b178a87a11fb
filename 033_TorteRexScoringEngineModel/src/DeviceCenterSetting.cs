/*
 * Persists device-center options in the DeviceCenterSetting table, grouped by module. The service
 * module comes first, with guest, validated and child connection limits and child auto-reconnect.
 * Next come the RMonitor and MultiLoopTiming network modules with port numbers, then modules
 * addressed by a port name for light sensor, RIDE, speed trap and race lights, and LorreFen
 * output. Each module has an on flag followed by its port and timing values. The class does not
 * check that a port is set when its module is on.
 */
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace TorteRex.ScoringEngine.Model
{
    [Table("DeviceCenterSetting")]
    public partial class DeviceCenterSetting
    {
        [Key] public long LID { get; set; }

        public bool IsAutoStart { get; set; }
        public bool IsServiceModuleOn { get; set; }
        /// <summary>
        /// The guest, validated and child connection limits are separate longs, and no attribute
        /// caps them.
        /// </summary>
        public long ServiceModuleAllowedGuestConnections { get; set; }
        public long ServiceModuleAllowedValidatedConnections { get; set; }
        public string? ServiceModuleValidationPassword { get; set; }
        public long ServiceModuleAllowedChildConnections { get; set; }
        public bool ServiceClientIsChildAutoReconnect { get; set; }
        /// <summary>
        /// The reconnect interval is in seconds and is stored separately from the auto-reconnect
        /// flag above it.
        /// </summary>
        public long ServiceClientChildAutoReconnectIntervalSeconds { get; set; }
        public bool IsRMonitorModuleOn { get; set; }
        public long RMonitorModulePortNumber { get; set; }
        public bool IsMultiLoopTimingModuleOn { get; set; }
        public long MultiLoopTimingModulePortNumber { get; set; }
        /// <summary>
        /// Each MultiLoopTiming ...RepeatSeconds value is a repeat period in seconds for one kind
        /// of record, stored with no range attribute.
        /// </summary>
        public long MultiLoopTimingModuleHeartbeatRecordRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleCompleteLapResultsRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleCompleteSectionsResultsRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleFlagInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleInvalidLapInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleCurrentEntriesInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleCurrentRunInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleCurrentTrackInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleAnnouncementInformationRepeatSeconds { get; set; }
        public long MultiLoopTimingModuleVersionInformationRepeatSeconds { get; set; }
        public bool IsLightSensorModuleOn { get; set; }
        /// <summary>
        /// StringLength caps each port name at six characters, enough for a name such as COM12.
        /// </summary>
        [StringLength(6)]
        public string? LightSensorModulePortName { get; set; }
        public bool IsRIDEModuleOn { get; set; }
        [StringLength(6)]
        public string? RIDEModulePortName { get; set; }
        public bool IsRaceAmericaSpeedTrapOn { get; set; }
        [StringLength(6)]
        public string? RaceAmericaSpeedTrapPortName { get; set; }
        /// <summary>
        /// The speed-trap length in feet is a decimal, so a fractional length such as 12.5 is kept
        /// exactly.
        /// </summary>
        public decimal RaceAmericaSpeedTrapLengthFeet { get; set; }
        public long AxisCameraPortNumber { get; set; }
        public bool IsLorreFenModuleOn { get; set; }
        public long LorreFenRefreshSeconds { get; set; }
        /// <summary>
        /// LorreFen output pairs a location type with a folder path of up to 1000 characters and a
        /// file name with no length attribute.
        /// </summary>
        public LorreFenOutputLocationType LorreFenOutputLocationType { get; set; }
        [StringLength(1000)]
        public string? LorreFenFilePath { get; set; }
        public string? LorreFenFileName { get; set; }
        /// <summary>
        /// The number of seconds decimal places is a plain long with no range attribute.
        /// </summary>
        public long LorreFenSecondsDecimalPlacesToDisplay { get; set; }
        public bool IsRaceLightModuleOn { get; set; }
        [StringLength(6)]
        public string? RaceLightModulePortName { get; set; }
        /// <summary>
        /// Race-light timing is held as three millisecond values: delay, start and finish.
        /// </summary>
        public long RaceLightModuleDelayMilliseconds { get; set; }
        public long RaceLightModuleStartMilliseconds { get; set; }
        public long RaceLightModuleFinishMilliseconds { get; set; }
    }
}
