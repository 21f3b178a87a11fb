/*
 * Shows each MainOrderSplitting option only when PlanTypeHelper allows it, with one helper method
 * for each of the five handled members. The helper is asked on every call and nothing is cached
 * here, so visibility follows whatever the helper answers when the binding evaluates. Null, or a
 * member without a case, gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.View
{
    public class MainOrderSplittingToSoftwareEditionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;

            // Requires a boxed MainOrderSplitting, and a value of another type such as a string
            // throws InvalidCastException before reaching the switch.
            var v = (MainOrderSplitting)value;

            switch (v)
            {
                case MainOrderSplitting.Class:
                    return PlanTypeHelper.IsMainOrderSplittingClassAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainOrderSplitting.LetterFraction:
                    return PlanTypeHelper.IsMainOrderSplittingLetterFractionAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainOrderSplitting.LetterFractionSplitAMains:
                    return PlanTypeHelper.IsMainOrderSplittingLetterFractionSplitAMainsAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainOrderSplitting.NumberClassLetter:
                    return PlanTypeHelper.IsMainOrderSplittingNumberClassLetterAllowed() ? Visibility.Visible : Visibility.Collapsed;

                case MainOrderSplitting.DragRaceBrackets:
                    return PlanTypeHelper.IsMainOrderSplittingDragRaceBracketsAllowed() ? Visibility.Visible : Visibility.Collapsed;
            }

            // Any member without a case lands here and stays hidden.
            return Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
