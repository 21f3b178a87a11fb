/*
 * Unit kinds numbered from 0; Metric shares MetricInternational's value 0, and Imperial and
 * United_States share ImperialUnitedStates's 1.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum MeasurementUnitType
    {
        MetricInternational,
        ImperialUnitedStates,
        English,
        Inches,
        Kilometers,
        Kph,
        Meters,
        Miles,
        Mph,
        Metric = MetricInternational,
        Imperial = ImperialUnitedStates,
        United_States = ImperialUnitedStates
    }
}
