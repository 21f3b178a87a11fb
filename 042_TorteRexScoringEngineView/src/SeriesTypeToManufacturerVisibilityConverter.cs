/*
 * Maps a nullable series type to a WPF Visibility so that manufacturer elements appear only for
 * Cars. Null, Motorbikes and any other value all give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.View;

public class SeriesTypeToManufacturerVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing to the nullable enum lets a null binding value through. A value of any other
        // type throws InvalidCastException here.
        SeriesType? seriesType = (SeriesType?)value;

        if(seriesType is null)
        {
            return Visibility.Collapsed;
        }

        switch(seriesType)
        {
            case SeriesType.Motorbikes:
                return Visibility.Collapsed;
            case SeriesType.Cars:
                return Visibility.Visible;
        }

        return Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
