/*
 * Links an imported class name to a local RaceClassLID.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class GenericClassImport
    {
        public string Name { get; set; }

        public long RaceClassLID { get; set; }
    }
}
