using System;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.View
{
/// <summary>
/// Converts LapSplitType.Normal type to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals Normal type, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitFilterIsBreakoutVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.Normal type to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals Normal type, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // The value is round-tripped through ToString so the binding source may be the enum itself
        // or its name as a string; both parse to the same member. Enum.TryParse is case-sensitive
        // here, so "normal" fails and the element is collapsed.
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            // A failed parse collapses the element rather than throwing, so an empty or
            // unrecognised value simply hides it.
            return Visibility.Collapsed;
        }
        else
        {
            // This converter gives the same result as
            // LapSplitTypeToLapSplitTypeLapsVisibilityConverter: visible only for Normal. Changing
            // one of them does not change the other.
            switch (lst)
            {
                case LapSplitType.Normal:
                    return Visibility.Visible;
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSegments:
                case LapSplitType.LapsSpeedTraps:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                // The listed members are written out only to document that they are hidden;
                // removing them would not change the result, because default already returns
                // Collapsed.
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Conversion runs one way only. A TwoWay or OneWayToSource binding that uses this converter
    /// throws as soon as the target pushes a value back.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.LapsPitStopsSpeedTrapsSectors to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsPitStopsSpeedTrapsSectors, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypeJokerLanesVisibilityConverter : IValueConverter
{

    /// <summary>
    /// Converts LapSplitType.LapsPitStopsSpeedTrapsSectors to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsPitStopsSpeedTrapsSectors, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Enum.TryParse also accepts a numeric string, and it succeeds even for a number that
        // matches no named member; such a value then falls through to the default branch and is
        // collapsed.
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // Only LapsPitStopsSpeedTrapsSectors shows the joker lane element. Every other mode,
            // including any member added to LapSplitType later, reaches a Collapsed branch.
            switch (lst)
            {
                case LapSplitType.Normal:
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSegments:
                case LapSplitType.LapsSpeedTraps:
                    return Visibility.Collapsed;
                // This converter is keyed to the combined mode rather than to a separate joker
                // lane member, so joker lanes appear exactly when pit stops, speed traps and
                // sectors are all shown together.
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                    return Visibility.Visible;
                default:
                    return Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.Normal type to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals Normal type, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypeLapsVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.Normal type to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals Normal type, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // Plain laps are shown only in Normal mode. The combined modes that also contain laps,
            // such as LapsSectors, still collapse this element.
            switch (lst)
            {
                case LapSplitType.Normal:
                    return Visibility.Visible;
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSegments:
                case LapSplitType.LapsSpeedTraps:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.LapsSectors to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSectors, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypeSectorsVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.LapsSectors to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSectors, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // Sectors are shown only for LapsSectors. LapsSectorsPitStops and
            // LapsPitStopsSpeedTrapsSectors also carry sectors but collapse this element, so each
            // mode shows its own panel.
            switch (lst)
            {
                case LapSplitType.Normal:
                    return Visibility.Collapsed;
                case LapSplitType.LapsSectors:
                    return Visibility.Visible;
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSegments:
                case LapSplitType.LapsSpeedTraps:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.LapsSectorsPitStops to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSectorsPitStops, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypePitStopsVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.LapsSectorsPitStops to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSectorsPitStops, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // Pit stops are shown only for LapsSectorsPitStops. The combined
            // LapsPitStopsSpeedTrapsSectors mode collapses this element and instead shows the
            // joker lane element.
            switch (lst)
            {
                case LapSplitType.Normal:
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSegments:
                    return Visibility.Collapsed;
                case LapSplitType.LapsSectorsPitStops:
                    return Visibility.Visible;
                case LapSplitType.LapsSpeedTraps:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.LapsSegments to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSegments, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypeSegmentsVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.LapsSegments to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSegments, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // The Visible case comes first here. The order of the case labels has no effect,
            // because each member appears only once in the switch.
            switch (lst)
            {
                case LapSplitType.LapsSegments:
                    return Visibility.Visible;
                case LapSplitType.Normal:
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSpeedTraps:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Converts LapSplitType.LapsSpeedTraps to a Visibility instance.
/// </summary>
/// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSpeedTraps, else Visibility.Collapsed.</returns>
/// <seealso cref="System.Windows.Data.IValueConverter" />
public class LapSplitTypeToLapSplitTypeSpeedTrapsVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Converts LapSplitType.LapsSpeedTraps to a Visibility instance.
    /// </summary>
    /// <param name="value">An object to be converted.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>Visibility.Visible when LapSplitType equals LapSplitType.LapsSpeedTraps, else Visibility.Collapsed.</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (!Enum.TryParse<LapSplitType>(value.ToString(), out var lst))
        {
            return Visibility.Collapsed;
        }
        else
        {
            // Speed traps are shown only for LapsSpeedTraps. The combined mode that also includes
            // speed traps collapses this element.
            switch (lst)
            {
                case LapSplitType.LapsSpeedTraps:
                    return Visibility.Visible;
                case LapSplitType.Normal:
                case LapSplitType.LapsSectors:
                case LapSplitType.LapsSectorsPitStops:
                case LapSplitType.LapsSegments:
                case LapSplitType.LapsPitStopsSpeedTrapsSectors:
                default:
                    return Visibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Converting back is not supported, so any binding that uses this converter must stay one-way.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
}
