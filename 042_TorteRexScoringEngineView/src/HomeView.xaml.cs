using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : Page, IScoringEngineView
    {
        private HomeViewModel _homeViewModel;

        public HomeView()
        {
            InitializeComponent();

            _homeViewModel = new HomeViewModel();

            DataContext = _homeViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _homeViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _homeViewModel.RefreshTo();
        }

        public void NavigateAway()
        { 
            _homeViewModel.NavigateAway(); 
        }

        /// <summary>
        /// Handles the RequestNavigate event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to the system's default browser instead of letting the page
            // navigate in place.
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            // Marking the event handled stops the hosting frame from also navigating to the link.
            e.Handled = true;
        }
    }
}
