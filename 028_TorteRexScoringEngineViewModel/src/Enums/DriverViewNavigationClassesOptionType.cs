/*
 * Sub-options of the driver view's classes section, numbered from zero.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum DriverViewNavigationClassesOptionType
    {
        Transponders = 0,
        CarInformation = 1,
        EventInformation = 2
    }
}
