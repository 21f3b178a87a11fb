/*
 * Presents the latest weather from the shared ScoringEngineGlobal.WeatherWorker to the UI. Every
 * property reads through to the worker at call time, so this view model keeps no weather state of
 * its own. The constructor subscribes to the worker's WeatherChanged event and NavigateAway
 * unsubscribes; each event raises change notifications for all six properties on the UI dispatcher
 * so bindings read them again.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.ViewModel.Weather
{
    public class WeatherViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        public string CurrentWeatherFontAwesomeIcon
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherFontAwesomeIcon;
            }
        }
        public string CurrentWeatherForecast
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherForecast;
            }
        }
        public string CurrentWeatherTemperature
        {
            get
            {
                // Picks the unit from the global TemperatureDisplayType: with the worker holding
                // 75°F and 24°C, Celsius yields "24°C". A null temperature formats as an empty
                // number, giving just "°C" or "°F".
                switch (ScoringEngineGlobal.TemperatureDisplayType)
                {
                    case TemperatureDisplayType.Celsius:
                        {
                            return string.Format("{0}°C", ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesCelsius);
                        }
                    case TemperatureDisplayType.Fahrenheit:
                        {
                            return string.Format("{0}°F", ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesFahrenheit);
                        }
                }
                // Any other display type falls back to Fahrenheit.
                return string.Format("{0}°F", ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesFahrenheit);
            }
        }
        public string CurrentWeatherWindDirection
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherWindDirection;
            }
        }
        public string CurrentWeatherWindSpeed
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherWindSpeed;
            }
        }
        public int? CurrentWeatherHumidityPercentage
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherHumidityPercentage;
            }
        }
        public WeatherViewModel()
        {
            Initialize();
        }
        public void NavigateAway()
        {
            // Detaches the handler so the shared worker's event no longer references this view
            // model or triggers notifications for it after it leaves the screen.
            ScoringEngineGlobal.WeatherWorker.WeatherChanged -= WeatherWorker_WeatherChanged;
        }
        public void NavigateTo(object viewNavigationOptions)
        {
        }
        public void RefreshTo()
        {
        }
        public void Initialize()
        {
            // Each call adds another subscription; the constructor makes the one call that
            // NavigateAway later removes.
            ScoringEngineGlobal.WeatherWorker.WeatherChanged += WeatherWorker_WeatherChanged;
        }
        private void WeatherWorker_WeatherChanged(object sender, System.EventArgs e)
        {
            // WeatherChanged arrives on whatever thread ran the worker's update, so Invoke runs
            // the notifications on the application dispatcher and waits until they finish.
            ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
            {
                NotifyPropertyChanged("CurrentWeatherFontAwesomeIcon");
                NotifyPropertyChanged("CurrentWeatherForecast");
                NotifyPropertyChanged("CurrentWeatherTemperature");
                NotifyPropertyChanged("CurrentWeatherWindDirection");
                NotifyPropertyChanged("CurrentWeatherWindSpeed");
                NotifyPropertyChanged("CurrentWeatherHumidityPercentage");
            }));
        }
        /// <summary>
        /// Satisfies IDataErrorInfo with no errors: Error and every ValidateProperty result are
        /// empty strings.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }
        public string ValidateProperty(string propertyName)
        {
            string result = string.Empty;

            return result;
        }
    }
}
