/*
 * Converts lengths and speeds between metric and US customary units, and computes average speed
 * from a distance in meters and an elapsed time in seconds. Every method keys on
 * MeasurementUnitType: metric values pass through or scale by powers of ten, while imperial ones
 * use feet and mile factors. Speed calculation goes through
 * ConvertLengthMetersToKilometersOrMiles, so lengths must reach it in meters. A zero input
 * short-circuits to zero. An enum value with no case yields 0, null or an empty string instead of
 * throwing.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.TimingEngine.Helpers;

public static class SpeedHelper
{
    /// <summary>
    /// Turns a length given in the selected unit into meters; imperial input is treated as feet, so
    /// 100 ft gives 30.48 m.
    /// </summary>
    public static decimal ConvertLengthMeasurementUnitsToLengthMeters(
        decimal lengthMeasurementUnits,
        MeasurementUnitType measurementUnitType)
    {
        if (lengthMeasurementUnits == 0M)
        {
            return 0M;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return lengthMeasurementUnits;
            case MeasurementUnitType.ImperialUnitedStates:
                return lengthMeasurementUnits * 0.3048M;
        }

        return 0M;
    }

    /// <summary>
    /// Reverses the method above, turning meters into feet for imperial, so 10 m gives 32.8084 ft.
    /// </summary>
    public static decimal ConvertLengthMetersToLengthMeasurementUnits(
        decimal lengthMeters,
        MeasurementUnitType measurementUnitType)
    {
        if (lengthMeters == 0M)
        {
            return 0M;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return lengthMeters;
            case MeasurementUnitType.ImperialUnitedStates:
                return lengthMeters * 3.28084M;
        }

        return 0M;
    }

    /// <summary>
    /// Formats a speed held in kph with three decimals, dividing by 1.609344 for imperial, so 100
    /// kph shows as 62.137; null gives an empty string.
    /// </summary>
    public static string DisplayMeasurementUnitsPerHour(
        decimal? kph,
        MeasurementUnitType measurementUnitType)
    {
        if (kph == null)
        {
            return string.Empty;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return kph.Value.ToString("0.000");
            case MeasurementUnitType.ImperialUnitedStates:
                var mph = kph.Value / 1.609344M;
                return mph.ToString("0.000");
        }

        return string.Empty;
    }

    public static decimal? CalculateKilometersPerHour(decimal seconds, decimal lengthMeters)
    {
        return CalculateKilometersPerHourOrMilesPerHour(seconds, lengthMeters, MeasurementUnitType.MetricInternational);
    }

    public static decimal? CalculateKilometersPerHourOrMilesPerHour(
        decimal seconds,
        decimal lengthMeters,
        MeasurementUnitType measurementUnitType)
    {
        // Zero seconds would divide by zero, and zero length has no speed, so both cases return
        // null rather than 0.
        if (seconds == 0M)
        {
            return null;
        }

        if (lengthMeters == 0M)
        {
            return null;
        }

        // The length becomes km or miles, then is divided by seconds and multiplied by 3600: 1000
        // m in 36 s gives 1 / 36 * 3600 = 100 kph, or 0.621371 / 36 * 3600 = 62.1371 mph.
        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return ConvertLengthMetersToKilometersOrMiles(lengthMeters, MeasurementUnitType.MetricInternational)/seconds*3600;
            case MeasurementUnitType.ImperialUnitedStates:
                return ConvertLengthMetersToKilometersOrMiles(lengthMeters, MeasurementUnitType.ImperialUnitedStates) / seconds * 3600;
        }

        return null;
    }

    /// <summary>
    /// Uses 1/1000 for kilometers and miles per meter for imperial, so 1609.344 m gives about 1
    /// mile.
    /// </summary>
    public static decimal ConvertLengthMetersToKilometersOrMiles(
        decimal lengthMeters,
        MeasurementUnitType measurementUnitType)
    {
        if (lengthMeters == 0M)
        {
            return 0M;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return lengthMeters * 0.001M;
            case MeasurementUnitType.ImperialUnitedStates:
                return lengthMeters * 0.000621371M;
        }

        return 0M;
    }

    /// <summary>
    /// Follows the same pass-through-or-scale pattern as the mph method below, with 0.621371 miles
    /// per kilometer, so 100 kph gives 62.1371.
    /// </summary>
    public static decimal ConvertKilometersPerHourToMeasurementUnitsPerHour(
        decimal kilometersPerHour,
        MeasurementUnitType measurementUnitType)
    {
        if (kilometersPerHour == 0M)
        {
            return 0M;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return kilometersPerHour;
            case MeasurementUnitType.ImperialUnitedStates:
                return kilometersPerHour * 0.621371M;
        }

        return 0M;
    }

    /// <summary>
    /// The mph twin of ConvertKilometersPerHourToMeasurementUnitsPerHour: metric multiplies by
    /// 1.609344, so 60 mph gives 96.56064 kph; imperial passes through unchanged.
    /// </summary>
    public static decimal ConvertMilesPerHourToMeasurementUnitsPerHour(
        decimal milesPerHour,
        MeasurementUnitType measurementUnitType)
    {
        if (milesPerHour == 0M)
        {
            return 0M;
        }

        switch (measurementUnitType)
        {
            case MeasurementUnitType.MetricInternational:
                return milesPerHour * 1.609344M;
            case MeasurementUnitType.ImperialUnitedStates:
                return milesPerHour;
        }

        return 0M;
    }
}
