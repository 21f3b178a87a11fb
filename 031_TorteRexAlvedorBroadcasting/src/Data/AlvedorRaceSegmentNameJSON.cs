/*
 * Names one segment by number; SegmentColor is required, so object initializers must set it.
 */
namespace TorteRex.Alvedor.Broadcasting.Data;

public class AlvedorRaceSegmentNameJSON {
	public long SegmentNumber { get; set; }
	public string? SegmentName { get; set; }
	public required string SegmentColor { get; set; }
} // Class
