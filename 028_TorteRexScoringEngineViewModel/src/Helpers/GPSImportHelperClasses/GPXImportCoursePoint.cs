/*
 * One course point, with Longitude and Latitude held as doubles.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.GPSImportHelperClasses
{
    public class GPXImportCoursePoint
    {
        public double Longitude { get; set; }

        public double Latitude { get; set; }
    }
}
