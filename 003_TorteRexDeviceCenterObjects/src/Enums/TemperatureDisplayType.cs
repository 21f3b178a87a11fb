/*
 * Celsius is an alias of Celcius, so both names map to 2.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum TemperatureDisplayType
    {
        Fahrenheit = 1,
        Celcius = 2,
        Celsius = Celcius,
    }
}
