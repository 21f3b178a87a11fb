/*
 * Code-behind that loads the module control's XAML and hands any hyperlink's absolute URI to
 * BrowserHelper for the default browser, marking the request handled.
 */
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class LorreFenModuleUserControl : UserControl
{
    public LorreFenModuleUserControl()
    {
        this.InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        TorteRex.ScoringEngine.View.Helpers.BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
        e.Handled = true;
    }
}
