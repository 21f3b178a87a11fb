/*
 * Sets an element's visibility from the global software edition alone and ignores the bound value.
 * The element shows for the Unknown, RCScale and Drag editions and is hidden for the other
 * editions listed.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TorteRex.ScoringEngine.View
{
    public class SoftwareEditionRCScaleDragToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Because value is never read, the result changes only when the binding re-evaluates for
        /// its own reasons, not when ScoringEngineGlobal.SoftwareEdition changes.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {            
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.Unknown:
                case SoftwareEdition.RCScale:
                    return Visibility.Visible;

                case SoftwareEdition.RCLineSpeed:
                case SoftwareEdition.RCPower:
                case SoftwareEdition.RCEnduro:
                case SoftwareEdition.Common:
                    return Visibility.Collapsed;                                

                case SoftwareEdition.Drag:
                    return Visibility.Visible;

                case SoftwareEdition.EC:
                    return Visibility.Collapsed;
            }

            // An edition not named in the switch falls through to Visible.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
