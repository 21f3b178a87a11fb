/*
 * Entity for the RaceCameraSetting table: camera-switching configuration with a trigger folder, an
 * idle camera, a trigger type and seed lap seconds. It owns RaceCameraSwitchSetting rows, which
 * point back through RaceCameraSettingLID.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("RaceCameraSetting")]
    public class RaceCameraSetting
    {
        /// <summary>
        /// Starts the switch-setting set empty, so rows can be added before saving.
        /// </summary>
        public RaceCameraSetting()
        {
            RaceCameraSwitchSettings = new HashSet<RaceCameraSwitchSetting>();
        }

        [Key]
        public long LID { get; set; }
        public bool IsCameraSwitching { get; set; }
        [StringLength(1000)]
        public string TriggerFileFolder { get; set; }
        [StringLength(100)]
        public string? IdleCamera { get; set; }
        public CameraSwitchTriggerType CameraSwitchTriggerType { get; set; }
        public decimal SeedLapSeconds { get; set; }

        public virtual ICollection<RaceCameraSwitchSetting> RaceCameraSwitchSettings { get; set; }
    }
}
