/*
 * Turns enum values, times, voltages and temperatures into display strings. Several methods take
 * no enum argument and instead read a setting from RaceVisionGlobal (vehicle type, driver wording,
 * temperature unit, measurement unit), so their output follows that shared state at call time.
 * Unmatched enum values fall back to a default text, usually the first option or "Unknown", rather
 * than throwing. The TimeSpan helpers round to a chosen number of decimal places of a second. They
 * also render a compact clock string that grows only as long as the magnitude of the time needs.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using System;

namespace TorteRex.RaceVision.ViewModel.Helpers;

public static class DisplayHelper
{
    #region General Converters

    /// <summary>
    /// Returns a short edition label; Drag maps to "SCALE DRAG" and any unlisted edition maps to
    /// "Unknown".
    /// </summary>
    public static string SoftwareEditionDisplay(SoftwareEdition softwareEdition)
    {
        switch (softwareEdition)
        {
            case SoftwareEdition.RC:
                return "RC";
            case SoftwareEdition.FPV:
                return "FPV";
            case SoftwareEdition.Motocross:
                return "MX";
            case SoftwareEdition.Kart:
                return "KART";
            case SoftwareEdition.MultiSport:
                return "MS";
            case SoftwareEdition.Drag:
                return "SCALE DRAG";
            default:
                return "Unknown";
        }
    }

    #endregion

    #region Convert To String - Dynamic

    /// <summary>
    /// Picks the noun for the vehicle type currently set in RaceVisionGlobal, in one of four forms
    /// chosen by the two flags; Motorcycle uses "Bike" wording.
    /// </summary>
    public static string VehicleTypeDisplay(bool isCapitalized, bool isPlural)
    {
        switch (RaceVisionGlobal.VehicleType)
        {
            case VehicleType.Car:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Cars";
                    }
                    else
                    {
                        return "Car";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "cars";
                    }
                    else
                    {
                        return "car";
                    }
                }
            case VehicleType.Drone:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Drones";
                    }
                    else
                    {
                        return "Drone";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "drones";
                    }
                    else
                    {
                        return "drone";
                    }
                }
            case VehicleType.Kart:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Karts";
                    }
                    else
                    {
                        return "Kart";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "karts";
                    }
                    else
                    {
                        return "kart";
                    }
                }
            case VehicleType.Motorcycle:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Bikes";
                    }
                    else
                    {
                        return "Bike";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "bikes";
                    }
                    else
                    {
                        return "bike";
                    }
                }
            case VehicleType.Boat:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Boats";
                    }
                    else
                    {
                        return "Boat";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "boats";
                    }
                    else
                    {
                        return "boat";
                    }
                }
        }
        // Reached for any vehicle type without a case above, which falls back to car wording.
        if (isCapitalized)
        {
            if (isPlural)
            {
                return "Cars";
            }
            else
            {
                return "Car";
            }
        }
        else
        {
            if (isPlural)
            {
                return "cars";
            }
            else
            {
                return "car";
            }
        }
    }

    /// <summary>
    /// Truncates to precisionDigits decimal places of a second. A TimeSpan tick is 100 ns, so a
    /// second has 10^7 ticks and the step is 10^(7 - precisionDigits) ticks. precisionDigits must
    /// stay within 0 to 7, since larger values make the int cast produce a step of 0. Example:
    /// 123456789 ticks (12.3456789 s) with 2 digits uses a step of 100000 and gives 123400000, or
    /// 12.34 s. The C# remainder keeps the sign of the dividend, so negative times also move toward
    /// zero.
    /// </summary>
    public static TimeSpan RoundDownTimeSpan(TimeSpan timeSpanInput, int precisionDigits = 0)
    {
        var ticksPerStep = (int)Math.Pow(10, 7 - precisionDigits);
        return new TimeSpan(timeSpanInput.Ticks - timeSpanInput.Ticks % ticksPerStep);
    }

    /// <summary>
    /// Uses the same step as RoundDownTimeSpan, but divides in double and takes the ceiling. For
    /// example, 12.341 s is 123410000 ticks, or 1234.1 steps of 100000; the ceiling is 1235, giving
    /// 12.35 s. An exact multiple stays unchanged.
    /// </summary>
    public static TimeSpan RoundUpTimeSpan(TimeSpan timeSpanInput, int precisionDigits = 0)
    {
        var ticksPerStep = (int)Math.Pow(10, 7 - precisionDigits);
        return new TimeSpan((long)Math.Ceiling(1.0 * timeSpanInput.Ticks / ticksPerStep) * ticksPerStep);
    }

    public static string ToStringSecondsDynamic(decimal? time, int decimalPlaces = 3, string nullReplacement = "")
    {
        if (time == null)
        {
            return nullReplacement;
        }

        // The decimal goes through double to TimeSpan.FromSeconds, which throws OverflowException
        // beyond the TimeSpan range; the catch turns that into nullReplacement. Only decimalPlaces
        // is passed on, so minutes stay hidden under a minute and the sign threshold stays 0.
        try
        {
            return ToStringSecondsDynamic(TimeSpan.FromSeconds((double) time.Value), decimalPlaces);
        }
        catch
        {
            return nullReplacement;
        }
    }

    /// <summary>
    /// Renders h:mm:ss, m:ss or s, choosing the shortest form the magnitude allows, then appends a
    /// fraction of 1 to 3 digits that is cut, not rounded. Any other decimalPlaces, such as 0, adds
    /// no dot at all. With 3 places, 83.456 s gives "1:23.456" and 5.2 s gives "5.200".
    /// </summary>
    public static string ToStringSecondsDynamic(
        this TimeSpan timeSpan,
        int decimalPlaces = 3,
        bool forceShowMinutes = false,
        double negativeSymbolThreshold = 0)
    {
        var display = string.Empty;

        // put the negativeSymbolThreshold to use and the negative symbol is appended only if the timespan is lesser than the value defined (0.00 default)
        if (timeSpan.TotalSeconds < negativeSymbolThreshold)
        {
            display += "-";
        }

        // get a absolute value of the timespan (gets rid of the arithmetic symbol -/+)
        timeSpan = timeSpan.Duration();

        // The branches test the components of the absolute value, so -83.456 s still takes the
        // minutes branch and becomes "-1:23.456".
        if (timeSpan.Hours > 0)
        {
            display += timeSpan.ToString(@"%h") + ":";
            display += timeSpan.ToString(@"mm") + ":";
            display += timeSpan.ToString(@"ss");
            switch (decimalPlaces)
            {
                case 1:
                    display += "." + timeSpan.ToString(@"%f");
                    break;
                case 2:
                    display += "." + timeSpan.ToString(@"ff");
                    break;
                case 3:
                    display += "." + timeSpan.ToString(@"fff");
                    break;
            }
        }
        else if (timeSpan.Minutes > 0 || forceShowMinutes)
        {
            // forceShowMinutes pads times under a minute into this form, so 5.2 s becomes
            // "0:05.200".
            display += timeSpan.ToString(@"%m") + ":";
            display += timeSpan.ToString(@"ss");
            switch (decimalPlaces)
            {
                case 1:
                    display += "." + timeSpan.ToString(@"%f");
                    break;
                case 2:
                    display += "." + timeSpan.ToString(@"ff");
                    break;
                case 3:
                    display += "." + timeSpan.ToString(@"fff");
                    break;
            }
        }
        else
        {
            // %s writes the seconds without a leading zero; the % marks a one-character custom
            // format so it isn't read as a standard one.
            display += timeSpan.ToString(@"%s");
            switch (decimalPlaces)
            {
                case 1:
                    display += "." + timeSpan.ToString(@"%f");
                    break;
                case 2:
                    display += "." + timeSpan.ToString(@"ff");
                    break;
                case 3:
                    display += "." + timeSpan.ToString(@"fff");
                    break;
            }
        }

        return display;
    }

    /// <summary>
    /// Formats with the decimal's own scale, so 12.60M shows as "12.60V" while 12.6M shows as
    /// "12.6V".
    /// </summary>
    public static string VoltageDisplay(decimal? voltage)
    {
        if (voltage == null)
        {
            return string.Empty;
        }

        return string.Format("{0}V", voltage);
    }

    /// <summary>
    /// Input is whole degrees Celsius; any display setting other than Celsius yields Fahrenheit.
    /// </summary>
    public static string TemperatureConvertDisplay(long? temperatureCelcius)
    {
        if (temperatureCelcius == null)
        {
            return string.Empty;
        }

        switch (RaceVisionGlobal.TemperatureDisplayType)
        {
            case TemperatureDisplayType.Celsius:
                return string.Format("{0}°C", temperatureCelcius.Value);
            default:
                // The long arithmetic multiplies before dividing, so only the final division
                // truncates: 21 °C gives 189 / 5 = 37, plus 32 = 69 °F rather than 69.8.
                var temperatureFahrenheit = temperatureCelcius.Value * 9 / 5 + 32;
                return string.Format("{0}°F", temperatureFahrenheit);
        }
    }

    /// <summary>
    /// Returns the unit label for the globally selected measurement system; an unlisted value reads
    /// as kph.
    /// </summary>
    public static string MeasurementUnitTypeSpeedDisplay()
    {
        var measurementUnitType = RaceVisionGlobal.MeasurementUnitType;

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return "kph";
            case MeasurementUnitType.ImperialUnitedStates:
                return "mph";
        }

        return "kph";
    }

    /// <summary>
    /// A null or unlisted lane type falls back to left/right naming; InsideOutside pairs with
    /// "Outside Lane" in the right-lane method below.
    /// </summary>
    public static string DragLaneTypeToLeftLaneDisplay(DragLaneType? dragLaneType)
    {
        if (dragLaneType != null)
        {
            switch (dragLaneType.Value)
            {
                case DragLaneType.LeftRight:
                    return "Left Lane";
                case DragLaneType.InsideOutside:
                    return "Inside Lane";
            }
        }

        return "Left Lane";
    }
    
    public static string DragLaneTypeToRightLaneDisplay(DragLaneType? dragLaneType)
    {
        if (dragLaneType != null)
        {
            switch (dragLaneType.Value)
            {
                case DragLaneType.LeftRight:
                    return "Right Lane";
                case DragLaneType.InsideOutside:
                    return "Outside Lane";
            }
        }

        return "Right Lane";
    }

    /// <summary>
    /// Uses the same four-form noun selection as VehicleTypeDisplay, driven by
    /// RaceVisionGlobal.DriverDisplayType and falling back to driver wording.
    /// </summary>
    public static string DriverDisplay(bool isCapitalized, bool isPlural)
    {
        switch (RaceVisionGlobal.DriverDisplayType)
        {
            case DriverDisplayType.Driver:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Drivers";
                    }
                    else
                    {
                        return "Driver";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "drivers";
                    }
                    else
                    {
                        return "driver";
                    }
                }
            case DriverDisplayType.Pilot:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Pilots";
                    }
                    else
                    {
                        return "Pilot";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "pilots";
                    }
                    else
                    {
                        return "pilot";
                    }
                }
            case DriverDisplayType.Rider:
                if (isCapitalized)
                {
                    if (isPlural)
                    {
                        return "Riders";
                    }
                    else
                    {
                        return "Rider";
                    }
                }
                else
                {
                    if (isPlural)
                    {
                        return "riders";
                    }
                    else
                    {
                        return "rider";
                    }
                }
        }

        if (isCapitalized)
        {
            if (isPlural)
            {
                return "Drivers";
            }
            else
            {
                return "Driver";
            }
        }
        else
        {
            if (isPlural)
            {
                return "drivers";
            }
            else
            {
                return "driver";
            }
        }
    }
    
    #endregion

    /// <summary>
    /// Any unlisted flag value produces "Unknown".
    /// </summary>
    public static string FlagTypeDisplay(FlagType flagType)
    {
        switch (flagType)
        {
            case FlagType.None:
                return "No Flag";
            case FlagType.Purple:
                return "Purple Flag";
            case FlagType.Green:
                return "Green Flag";
            case FlagType.Yellow:
                return "Yellow Flag";
            case FlagType.Red:
                return "Red Flag";
            case FlagType.White:
                return "White Flag";
            case FlagType.Checkered:
                return "Checkered Flag";
        }

        return "Unknown";
    }

    /// <summary>
    /// Maps the major and minor parts of windowsVersion to a name. Each inner switch breaks out on
    /// an unlisted minor, such as 6.4, and ends at "Unknown", as does any unlisted major. Major 10
    /// is named without checking the minor.
    /// </summary>
    public static string GetWindowsVersionDisplay(Version windowsVersion)
    {
        var windowsMajorVersion = windowsVersion.Major;
        switch (windowsMajorVersion)
        {
            case 5: //Windows 2000, Windows XP, Windows Server 2003 or Windows Server 2003 R2
                switch (windowsVersion.Minor)
                {
                    case 0:
                        return "Windows 2000";
                    case 1:
                    case 2:
                        return "Windows XP";
                }
                break;
            case 6: //Windows Vista, Windows 7, Windows 8, Windows 8.1, Windows Server 2008 R2 or Windows Server 2008
                switch (windowsVersion.Minor)
                {
                    case 0:
                        return "Windows Vista";
                    case 1:
                        return "Windows 7";
                    case 2:
                        return "Windows 8";
                    case 3:
                        return "Windows 8.1";
                }
                break;
            case 10:
                return "Windows 10";
        }

        return "Unknown";
    }
}
