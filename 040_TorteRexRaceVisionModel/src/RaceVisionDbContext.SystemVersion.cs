/*
 * Maps the SystemVersion table; its sole column, Database, is the key and is supplied by the
 * application rather than generated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.RaceVision.Model;

[Table("SystemVersion")]
public class SystemVersion
{

   [Key][DatabaseGenerated(DatabaseGeneratedOption.None)]
   public long Database { get; set; }
}
