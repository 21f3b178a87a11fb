/*
 * Maps one row of the ServiceSetting table holding connection options: a target IP address, an
 * optional password, and automatic reconnect and login switches with a reconnect interval in
 * seconds.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.Model;

[Table("ServiceSetting")]
public class ServiceSetting
{
   [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
   public long LID { get; set; }

   [StringLength(15)]
   public string IPAddress { get; set; } = null!;

   public string? Password { get; set; }

   public bool IsAutoReconnecting { get; set; }

   public long AutoReconnectIntervalSeconds { get; set; }

   public bool IsAutomaticallyLogin { get; set; }
}
