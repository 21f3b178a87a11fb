/*
 * Code-behind for a WPF control that takes its CalneVoViewModel from the DataContext on each
 * Loaded event and calls NavigateAway on it when unloaded. Hyperlinks in the markup open their
 * absolute URI through ScoringEngineGlobal.OnOpenBrowser.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class CalneVoUserControl : UserControl
{
    /// <summary>
    /// Written by the Loaded handler and read only by the Unloaded handler.
    /// </summary>
    CalneVoViewModel _calneVoViewModel;

    public CalneVoUserControl()
    {
        InitializeComponent();
        this.Loaded += CalneVoUserControl_Loaded;
        this.Unloaded += CalneVoUserControl_Unloaded;
    }

    private void CalneVoUserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // If the DataContext is not a CalneVoViewModel this stores null, and Unloaded then throws.
        _calneVoViewModel = (this.DataContext as CalneVoViewModel)!;
    }

    private void CalneVoUserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        _calneVoViewModel!.NavigateAway();
    }    

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
        ScoringEngineGlobal.OnOpenBrowser(e.Uri.AbsoluteUri);
        // Marking the request handled stops it from routing any further after the browser call.
        e.Handled = true;
    }
}
