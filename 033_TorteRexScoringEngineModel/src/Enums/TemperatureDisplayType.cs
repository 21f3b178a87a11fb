/*
 * Int-backed units where Celsius is an alias of Celcius, value 2.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TemperatureDisplayType
    {
        Fahrenheit = 1,
        Celcius = 2,
        Celsius = Celcius,
    }
}
