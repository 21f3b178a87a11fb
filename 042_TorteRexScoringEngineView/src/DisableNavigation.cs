/*
 * Defines an attached Disable property for Frame elements. Setting it hides the frame's navigation
 * bar and removes the newest back entry after each navigation, so the user has no history to step
 * back through.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View;

public static class DisableNavigation
{
    public static readonly DependencyProperty DisableProperty = DependencyProperty.RegisterAttached("Disable", typeof(bool), typeof(DisableNavigation), new PropertyMetadata(false, DisableChanged));

    public static bool GetDisable(DependencyObject o)
    {
        return (bool)o.GetValue(DisableProperty);
    }

    public static void SetDisable(DependencyObject o, bool value)
    {
        o.SetValue(DisableProperty, value);
    }

    public static void DisableChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The cast requires the property to be attached to a Frame; on any other element it
        // throws.
        var f = (Frame)sender;
        f.Navigated += DontNavigate;
        f.NavigationUIVisibility = NavigationUIVisibility.Hidden;
    }

    public static void DontNavigate(object sender, NavigationEventArgs e)
    {
        var f = (Frame)sender;
        // This runs after each completed navigation and removes the entry just added for the
        // previous page.
        f.NavigationService.RemoveBackEntry();
    }
}
