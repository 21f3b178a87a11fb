/*
 * One imported course: its name, a Thickness value and its points in list order.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.GPSImportHelperClasses
{
    public class GPXImportCourse
    {
        public string Name { get; set; }

        public double Thickness { get; set; }

        public List<GPXImportCoursePoint> Points { get; set; }
    }
}
