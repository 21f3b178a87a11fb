/*
 * Holds one optional series name; a race lists these in Series.
 */
namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorRaceSeriesJSON {
		public string? Name { get; set; }
	} // Class
} // Namespace
