/*
 * One imported driver row kept as text: names, class name, transponder number, three frequency
 * slots and a nullable paid flag.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class ROARDriverImport
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string ClassName { get; set; }
        public string TransponderNumber { get; set; }
        public string Frequency1 { get; set; }
        public string Frequency2 { get; set; }
        public string Frequency3 { get; set; }
        public bool? IsPaid { get; set; }
    }
}
