/*
 * Turns a VehicleType value into a Visibility. Each named vehicle type is shown only when its
 * PlanTypeHelper check allows it, while null and unmatched values collapse. Collapsed, rather than
 * Hidden, means the element also gives up its layout space. ConvertBack always throws
 * NotSupportedException, so the converter suits one-way bindings only.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.View;

public class VehicleTypeToSoftwareEditionVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            // Default to collapsed if no value is provided
            return Visibility.Collapsed;
        }
        
        // The unboxing cast throws if the bound value is of a type other than VehicleType.
        switch ((VehicleType)value)
        {
            case VehicleType.Car:
            {
                // The helper is asked again on every conversion, so a change in what it reports
                // shows only when the binding re-evaluates.
                return PlanTypeHelper.IsVehicleTypeCarAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Drone:
            {
                return PlanTypeHelper.IsVehicleTypeDroneAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Kart:
            {
                return PlanTypeHelper.IsVehicleTypeKartAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Bike:
            {
                return PlanTypeHelper.IsVehicleTypeBikeAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Boat:
            {
                return PlanTypeHelper.IsVehicleTypeBoatAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Quad:
            {
                return PlanTypeHelper.IsVehicleTypeQuadAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            case VehicleType.Wing:
            {
                return PlanTypeHelper.IsVehicleTypeWingAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }
            
            // Numeric values outside the named cases, such as a VehicleType cast from an unmatched
            // integer, fall here and stay hidden.
            default:
            {
                return Visibility.Collapsed;
            }
        }
    }
    
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
