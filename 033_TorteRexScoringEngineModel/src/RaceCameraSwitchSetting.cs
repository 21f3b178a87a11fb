/*
 * Entity for one camera switch rule under a RaceCameraSetting: an order number, a camera name of
 * up to 100 characters, a from and to percent stored as whole numbers, and a sector number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("RaceCameraSwitchSetting")]
    public class RaceCameraSwitchSetting
    {
        [Key]
        public long LID { get; set; }
        public long RaceCameraSettingLID { get; set; }
        public long OrderNumber { get; set; }
        [StringLength(100)]
        public string CameraName { get; set; }
        public long FromPercent { get; set; }
        public long ToPercent { get; set; }
        public long SectorNumber { get; set; }

        public virtual RaceCameraSetting RaceCameraSetting { get; set; }
    }
}
