/*
 * Root of a parsed GPX import: the list of courses, initially null.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.GPSImportHelperClasses
{
    public class GPXImport
    {
        public List<GPXImportCourse> Courses { get; set; }
    }
}
