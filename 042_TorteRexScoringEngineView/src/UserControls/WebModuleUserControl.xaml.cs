/*
 * Hosts a view whose hyperlinks open in the default browser: RequestNavigate passes the absolute
 * URI to BrowserHelper and marks the event handled, so WPF does not navigate in-frame.
 */
using System.Windows;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for WebModuleUserControl.xaml
/// </summary>
public partial class WebModuleUserControl : UserControl {
   public WebModuleUserControl() {
      InitializeComponent();
   }

   private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs rnea_args) {
      TorteRex.ScoringEngine.View.Helpers.BrowserHelper.NavigateWithDefaultBrowser(rnea_args.Uri.AbsoluteUri);
      rnea_args.Handled = true;
   }
}
