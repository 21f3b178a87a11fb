/*
 * Code-behind that builds the import control from its XAML and opens each hyperlink's absolute URI
 * in the default browser through BrowserHelper, then marks the request handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class EventCalneVoImportUserControl : UserControl
{
    public EventCalneVoImportUserControl()
    {
        this.InitializeComponent();
    }
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        TorteRex.ScoringEngine.View.Helpers.BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
        e.Handled = true;
    }
}
