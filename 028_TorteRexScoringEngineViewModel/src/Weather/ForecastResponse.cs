/*
 * Classes that Newtonsoft.Json fills from a forecast response of the weather.gov API, property
 * names matching the JSON keys. WeatherWorker reads only the first entry of periods: icon,
 * temperature, shortForecast, windDirection, windSpeed and relativeHumidity.value.
 */
using System;

namespace TorteRex.ScoringEngine.ViewModel.Weather
{
    public class ForecastResponse
    {
        public ForecastResponseProperties properties { get; set; }
    }
    public class ForecastResponseProperties
    {
        public ForecastResponsePropertiesPeriod[] periods { get; set; }
    }
    public class ForecastResponsePropertiesPeriod
    {
        public int number { get; set; }
        public string name { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public bool isDaytime { get; set; }
        /// <summary>
        /// Whole degrees; WeatherWorker stores it as Fahrenheit and derives Celsius from it.
        /// </summary>
        public int temperature { get; set; }
        public string temperatureUnit { get; set; }
        public object temperatureTrend { get; set; }
        /// <summary>
        /// May be absent; WeatherWorker then leaves humidity null instead of failing.
        /// </summary>
        public ForecastResponsePropertiesPeriodRelativeHumidity relativeHumidity { get; set; }
        public string windSpeed { get; set; }
        public string windDirection { get; set; }
        public string icon { get; set; }
        public string shortForecast { get; set; }
        public string detailedForecast { get; set; }
    }
    public class ForecastResponsePropertiesPeriodRelativeHumidity
    {
        public string unitCode { get; set; }
        public int value { get; set; }
    }
}
