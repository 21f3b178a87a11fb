/*
 * Classes that Newtonsoft.Json fills from the weather.gov points lookup for a latitude and
 * longitude. WeatherWorker uses only properties.gridId, gridX and gridY, to build the gridpoints
 * forecast request; the other fields are read in and ignored.
 */
namespace TorteRex.ScoringEngine.ViewModel.Weather
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly, unlike the public properties
    /// class.
    /// </summary>
    class GridPointsResponse
    {
        public string id { get; set; }
        public string type { get; set; }
        public GridPointsResponseProperties properties { get; set; }
    }
    public class GridPointsResponseProperties
    {
        public string id { get; set; }
        public string type { get; set; }
        public string cwa { get; set; }
        public string forecastOffice { get; set; }
        public string gridId { get; set; }
        public int gridX { get; set; }
        public int gridY { get; set; }
        public string forecast { get; set; }
        public string forecastHourly { get; set; }
        public string forecastGridData { get; set; }
        public string observationStations { get; set; }
        public string forecastZone { get; set; }
        public string county { get; set; }
        public string fireWeatherZone { get; set; }
        public string timeZone { get; set; }
        public string radarStation { get; set; }
    }
}
