/*
 * Names one sector by number; SectorColor is required, so initializers must set it.
 */
namespace TorteRex.Alvedor.Broadcasting.Data;

public class AlvedorRaceSectorNameJSON {
	public long SectorNumber { get; set; }
	public string? SectorName { get; set; }
	public required string SectorColor { get; set; }
} // Class
