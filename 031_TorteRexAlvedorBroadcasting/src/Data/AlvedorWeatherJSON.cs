/*
 * Weather snapshot held in public fields; Fahrenheit and Celsius are stored separately, and
 * nothing keeps them consistent.
 */
namespace TorteRex.Alvedor.Broadcasting.Data;

public class AlvedorWeatherJSON {
	public string? IconURL;
	public int? TemperatureDegreesFahrenheit;
	public int? TemperatureDegreesCelsius;
	public string? Forecast;
	public string? WindDirection;
	public string? WindSpeed;
	public int? HumidityPercentage;
}
