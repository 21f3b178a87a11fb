/*
 * Code-behind for a page that creates its own AlvedorViewModel, sets it as the data context for
 * the XAML bindings, and forwards the IScoringEngineView lifecycle calls to it unchanged.
 * Hyperlinks on the page open in the default browser.
 */
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Alvedor;
using System.Windows;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for AlvedorView.xaml
    /// </summary>
    public partial class AlvedorView : System.Windows.Controls.Page, IScoringEngineView
    {
        private AlvedorViewModel _alvedorViewModel;

        public AlvedorView()
        {
            InitializeComponent();

            _alvedorViewModel = new AlvedorViewModel();
            DataContext = _alvedorViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _alvedorViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _alvedorViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _alvedorViewModel.NavigateAway();
        }

        /// <summary>
        /// Setting Handled stops the hosting frame from also navigating the page itself to the
        /// link.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
