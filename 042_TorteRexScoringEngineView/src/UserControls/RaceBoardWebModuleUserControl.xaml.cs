/*
 * Code-behind that loads the web module control's XAML and sends any hyperlink's absolute URI to
 * BrowserHelper for the default browser, marking the request handled.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class RaceBoardWebModuleUserControl : UserControl
{
    public RaceBoardWebModuleUserControl()
    {
        this.InitializeComponent();
    }
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        TorteRex.ScoringEngine.View.Helpers.BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
        e.Handled = true;
    }
}
