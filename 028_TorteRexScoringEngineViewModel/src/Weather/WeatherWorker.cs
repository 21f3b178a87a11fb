/*
 * Polls a public weather forecast service for the machine's current location and holds the result
 * for display. The constructor asks Windows for location access and, when granted, listens for
 * geolocator status changes; once the status is Ready the latitude and longitude are stored.
 * TickAsync runs at most once a minute and only after a location is known: it resolves the
 * location to a forecast grid, fetches that grid's forecast, copies the first period into the
 * current-weather fields and raises WeatherChanged. Shutdown detaches the geolocator handler.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;

namespace TorteRex.ScoringEngine.ViewModel.Weather
{
    public class WeatherWorker : ViewModelBase
    {
        /// <summary>
        /// Minimum gap between forecast requests, in minutes, enforced at the top of TickAsync.
        /// </summary>
        private const double WEATHER_UPDATE_CHECK_MINUTES = 1.0;
        /// <summary>
        /// Time of the last attempt; TickAsync sets it before and after each request, and
        /// Initialize backdates it.
        /// </summary>
        private DateTime _lastWeatherCheckDateTime = DateTime.MinValue;
        /// <summary>
        /// Stays null when location access is not granted, the version check fails or the access
        /// request throws; then no position is ever stored and TickAsync always returns early.
        /// </summary>
        private Geolocator _geolocator = null;
        /// <summary>
        /// Set only by the StatusChanged handler; both must be non-null before any request is made.
        /// </summary>
        private double? _currentLocationLatitude = null;
        private double? _currentLocationLongitude = null;
        private string _currentWeatherIconURL = null;
        /// <summary>
        /// These setters notify per property, but TickAsync writes the backing fields directly, so
        /// after an update listeners learn of new values only from WeatherChanged.
        /// </summary>
        public string CurrentWeatherIconURL
        {
            get
            {
                return _currentWeatherIconURL;
            }
            set
            {
                if (_currentWeatherIconURL != value)
                {
                    _currentWeatherIconURL = value;
                    NotifyPropertyChanged("CurrentWeatherIconURL");
                }
            }
        }
        private int? _currentWeatherTemperatureDegreesFahrenheit = null;
        public int? CurrentWeatherTemperatureDegreesFahrenheit
        {
            get
            {
                return _currentWeatherTemperatureDegreesFahrenheit;
            }
            set
            {
                if (_currentWeatherTemperatureDegreesFahrenheit != value)
                {
                    _currentWeatherTemperatureDegreesFahrenheit = value;
                    NotifyPropertyChanged("CurrentWeatherTemperatureDegreesFahrenheit");
                }
            }
        }
        private int? _currentWeatherTemperatureDegreesCelsius = null;
        public int? CurrentWeatherTemperatureDegreesCelsius
        {
            get
            {
                return _currentWeatherTemperatureDegreesCelsius;
            }
            set
            {
                if (_currentWeatherTemperatureDegreesCelsius != value)
                {
                    _currentWeatherTemperatureDegreesCelsius = value;
                    NotifyPropertyChanged("CurrentWeatherTemperatureDegreesCelsius");
                }
            }
        }
        private string _currentWeatherForecast = null;
        public string CurrentWeatherForecast
        {
            get
            {
                return _currentWeatherForecast;
            }
            set
            {
                if (_currentWeatherForecast != value)
                {
                    _currentWeatherForecast = value;
                    NotifyPropertyChanged("CurrentWeatherForecast");
                }
            }
        }
        private string _currentWeatherWindDirection = null;
        public string CurrentWeatherWindDirection
        {
            get
            {
                return _currentWeatherWindDirection;
            }
            set
            {
                if (_currentWeatherWindDirection != value)
                {
                    _currentWeatherWindDirection = value;
                    NotifyPropertyChanged("CurrentWeatherWindDirection");
                }
            }
        }
        private string _currentWeatherWindSpeed = null;
        public string CurrentWeatherWindSpeed
        {
            get
            {
                return _currentWeatherWindSpeed;
            }
            set
            {
                if (_currentWeatherWindSpeed != value)
                {
                    _currentWeatherWindSpeed = value;
                    NotifyPropertyChanged("CurrentWeatherWindSpeed");
                }
            }
        }
        private int? _currentWeatherHumidityPercentage = null;
        public int? CurrentWeatherHumidityPercentage
        {
            get
            {
                return _currentWeatherHumidityPercentage;
            }
            set
            {
                if (_currentWeatherHumidityPercentage != value)
                {
                    _currentWeatherHumidityPercentage = value;
                    NotifyPropertyChanged("CurrentWeatherHumidityPercentage");
                }
            }
        }
        private string _currentWeatherFontAwesomeIcon = null;
        public string CurrentWeatherFontAwesomeIcon
        {
            get
            {
                return _currentWeatherFontAwesomeIcon;
            }
            set
            {
                if (_currentWeatherFontAwesomeIcon != value)
                {
                    _currentWeatherFontAwesomeIcon = value;
                    NotifyPropertyChanged("CurrentWeatherFontAwesomeIcon");
                }
            }
        }
        public WeatherWorker()
        {
            Initialize();
        }
        public async Task TickAsync()
        {
            // Throttle: with the last attempt at time T, any tick before T plus one minute returns
            // without a request.
            if (DateTime.Now.Subtract(_lastWeatherCheckDateTime) < TimeSpan.FromMinutes(WEATHER_UPDATE_CHECK_MINUTES)) return;
            if (_currentLocationLatitude == null) return;
            if (_currentLocationLongitude == null) return;

            // Stamped before the awaits, so a tick that arrives while this one is still waiting on
            // the network sees a recent time and returns.
            _lastWeatherCheckDateTime = DateTime.Now;

            try
            {
                using (System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient())
                {
                    //  Needed for api.weather.gov
                    httpClient.DefaultRequestHeaders.ExpectContinue = false;
                    httpClient.DefaultRequestHeaders.Clear();
                    // Asks for JSON and sends an identifying User-Agent built from the application
                    // version number.
                    httpClient.DefaultRequestHeaders.Accept.ParseAdd("application/json");
                    httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(string.Format("TorteRex ScoringEngine v{0} (https://www.scoring.example; support@scoring.example)", ScoringEngineGlobal.VersionNumberWithRevision));
                    // InvariantCulture keeps a dot as the decimal separator, so latitude 12.5 and
                    // longitude -3.25 give points/12.5,-3.25 even on a system that writes decimals
                    // with commas.
                    string gridPointsUrl = string.Format(CultureInfo.InvariantCulture, "https://api.weather.gov/points/{0},{1}", _currentLocationLatitude, _currentLocationLongitude);
                    string gridID = null;
                    int? gridX = null;
                    int? gridY = null;
                    var gridPointsResponse = await httpClient.GetAsync(gridPointsUrl);
                    if (gridPointsResponse.IsSuccessStatusCode == true)
                    {
                        string gridPointsResponseContent = await gridPointsResponse.Content.ReadAsStringAsync();
                        GridPointsResponse gridPointsResponseObject = JsonConvert.DeserializeObject<GridPointsResponse>(gridPointsResponseContent);
                        // Only the grid office id and X/Y cell are kept from the points lookup;
                        // they name the forecast resource requested next.
                        gridID = gridPointsResponseObject.properties.gridId;
                        gridX = gridPointsResponseObject.properties.gridX;
                        gridY = gridPointsResponseObject.properties.gridY;
                    }
                    string forecastUrl = string.Format("https://api.weather.gov/gridpoints/{0}/{1},{2}/forecast", gridID, gridX, gridY);
                    var dataResponse = await httpClient.GetAsync(forecastUrl);
                    if (dataResponse.IsSuccessStatusCode == true)
                    {
                        string dataResponseContent = await dataResponse.Content.ReadAsStringAsync();
                        ForecastResponse forecastResponseObject = JsonConvert.DeserializeObject<ForecastResponse>(dataResponseContent);
                        // Only the first forecast period is used, as the current conditions.
                        _currentWeatherIconURL = forecastResponseObject.properties.periods[0].icon;
                        _currentWeatherTemperatureDegreesFahrenheit = forecastResponseObject.properties.periods[0].temperature;
                        // Celsius is derived from Fahrenheit and rounded: 75°F gives (75 - 32) /
                        // 1.8 = 23.9, stored as 24.
                        _currentWeatherTemperatureDegreesCelsius = (int)Math.Round((_currentWeatherTemperatureDegreesFahrenheit.Value - 32.0) / 1.8);
                        _currentWeatherForecast = forecastResponseObject.properties.periods[0].shortForecast;
                        _currentWeatherWindDirection = forecastResponseObject.properties.periods[0].windDirection;
                        _currentWeatherWindSpeed = forecastResponseObject.properties.periods[0].windSpeed;
                        // Null-conditional access lets a period without relativeHumidity leave the
                        // humidity null instead of throwing.
                        _currentWeatherHumidityPercentage = forecastResponseObject.properties.periods[0]?.relativeHumidity?.value;
                        // Converted from the same icon URL into a Font Awesome glyph reference, or
                        // null when the description is not in the table.
                        _currentWeatherFontAwesomeIcon = IconURLToFontAwesomeIcon(forecastResponseObject.properties.periods[0].icon);
                    }

                    // Raised after every pass that reaches this point without an exception,
                    // including one where the forecast request returned a failure status and the
                    // fields kept their previous values.
                    OnWeatherChanged();
                }
            }
            finally
            {
                // Runs on success and on exception alike; an exception still propagates to the
                // caller, but the next attempt waits a full minute from this moment.
                _lastWeatherCheckDateTime = DateTime.Now;
            }
        }
        public void Shutdown()
        {
            // Only detaches the geolocator handler; WeatherChanged subscribers stay attached.
            DisconnectEvents();
        }
        public event EventHandler WeatherChanged;
        public void OnWeatherChanged()
        {
            if (WeatherChanged != null)
            {
                // Raised with a null sender, so handlers cannot identify the worker from the
                // sender argument.
                WeatherChanged(null, EventArgs.Empty);
            }
        }
        private void Initialize()
        {
            // Backdated by one minute so the throttle does not hold back the first tick once a
            // location is known.
            _lastWeatherCheckDateTime = DateTime.Now.AddMinutes(-1.0);

            // Geolocator is a Windows Runtime API, so it is only touched when this version check
            // passes.
            if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 10240, 0))
            {
                try
                {
                    // Waits synchronously on the access request, so the constructor blocks until
                    // Windows answers; any exception is swallowed and leaves _geolocator null.
                    if (Geolocator.RequestAccessAsync().AsTask().Result == GeolocationAccessStatus.Allowed)
                    {
                        _geolocator = new Geolocator();
                        // The position is not read here; it is fetched only when the status
                        // changes, in _geolocator_StatusChanged.
                        _geolocator.StatusChanged += _geolocator_StatusChanged;
                    }
                }
                catch { }
            }
        }
        private void DisconnectEvents()
        {
            // Repeats Initialize's checks, so the handler is only removed where it could have been
            // added.
            if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 10240, 0) && _geolocator != null)
            {
                _geolocator.StatusChanged -= _geolocator_StatusChanged;
            }
        }
        /// <summary>
        /// Maps a forecast icon URL to a Font Awesome glyph reference using the first
        /// comma-separated part of the last path segment; the query string is ignored because only
        /// AbsolutePath is split. A path ending in /day/tsra,40 yields "tsra". Unknown descriptions
        /// give null, and so does any exception, such as from a null or malformed URL.
        /// </summary>
        private string IconURLToFontAwesomeIcon(string iconURL)
        {
            try
            {
                //  https://api.weather.gov/icons/land/day/sct?size=medium
                Uri iconURI = new Uri(iconURL);
                string[] segments = iconURI.AbsolutePath.Split('/');
                string currentDescription = segments[segments.Length - 1].Split(',')[0];

                //  https://fontawesome.com/v5.15/cheatsheet
                //  https://forecast.weather.gov/help/forecasttables.php
                //  https://digital.weather.gov/staticpages/zform_conditions_combinations.php
                //  https://www.weather.gov/gis/WeatherElements/Examples
                switch (currentDescription)
                {
                    case "skc": return "&#xf185;";              //  Fair/clear
                    case "few": return "&#xf0c2;";              //  A few clouds
                    case "sct": return "&#xf0c2;";              //  Partly cloudy
                    case "bkn": return "&#xf744;";              //  Mostly cloudy
                    case "ovc": return "&#xf744;";              //  Overcast
                    case "wind_skc": return "&#xf72e;";         //  Fair/clear and windy
                    case "wind_few": return "&#xf72e;";         //  A few clouds and windy
                    case "wind_sct": return "&#xf744;";         //  Partly cloudy and windy
                    case "wind_bkn": return "&#xf744;";         //  Mostly cloudy and windy
                    case "wind_ovc": return "&#xf744;";         //  Overcast and windy
                    case "snow": return "&#xf2dc;";             //  Snow
                    case "rain_snow": return "&#xf2dc;";        //  Freezing Rain/Snow
                    case "rain_sleet": return "&#xf741;";       //  Freezing Rain/Sleet
                    case "snow_sleet": return "&#xf741;";       //  Snow/Sleet
                    case "fzra": return "&#xf741;";             //  Freezing Rain
                    case "rain_fzra": return "&#xf741;";        //  Freezing Rain/Rain
                    case "snow_fzra": return "&#xf741;";        //  Freezing Rain/Snow
                    case "sleet": return "&#xf741;";            //  Sleet
                    case "rain": return "&#xf75c;";             //  Rain
                    case "rain_showers": return "&#xf75c;";     //  Rain Showers (Low Cloud Cover)
                    case "rain_showers_hi": return "&#xf75c;";  //  Rain Showers (High Cloud Cover)
                    case "tsra": return "&#xf76c;";             //  Thunderstorm (High Cloud Cover)
                    case "tsra_sct": return "&#xf76c;";         //  Thunderstorm (Medium Cloud Cover)
                    case "tsra_hi": return "&#xf76c;";          //  Thunderstorm (Low Cloud Cover)
                    case "tornado": return "&#xf76f;";          //  Tornado
                    case "hurricane": return "&#xf751;";        //  Hurricane Conditions
                    case "tropical_storm": return "&#xf751;";   //  Tropical Storm Conditions
                    case "dust": return "&#xf018;";             //  Dust
                    case "smoke": return "&#xf760;";            //  Smoke
                    case "haze": return "&#xf760;";             //  Haze
                    case "hot": return "&#xf185;";              //  Hot
                    case "cold": return "&#xf2dc;";             //  Cold
                    case "blizzard": return "&#xf2dc;";         //  Blizzard
                    case "fog": return "&#xf018;";              //  Fog/Mist
                    default: return null;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// async void because it is an event handler; exceptions from the position request are
        /// swallowed, so a failed read leaves the previous coordinates in place.
        /// </summary>
        private async void _geolocator_StatusChanged(Geolocator sender, Windows.Devices.Geolocation.StatusChangedEventArgs args)
        {
            if (OperatingSystem.IsWindowsVersionAtLeast(10, 0, 1903))
            {
                // Only a Ready status triggers a position read; other statuses leave the stored
                // coordinates unchanged.
                if (sender.LocationStatus == PositionStatus.Ready)
                {
                    try
                    {
                        var geoPosition = await _geolocator.GetGeopositionAsync();
                        // A null position or coordinate stores null, which makes TickAsync skip
                        // requests until a later Ready status supplies one.
                        _currentLocationLatitude = geoPosition?.Coordinate?.Latitude;
                        _currentLocationLongitude = geoPosition?.Coordinate?.Longitude;
                    }
                    catch { }
                }
            }
        }
    }
}
