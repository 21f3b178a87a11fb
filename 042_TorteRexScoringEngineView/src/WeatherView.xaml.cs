/*
 * Hosts the weather page. The constructor builds the XAML tree, creates its own WeatherViewModel
 * and sets it as the DataContext for the page's bindings. The IScoringEngineView calls forward
 * unchanged to that view model, and hyperlink clicks go to
 * BrowserHelper.NavigateWithDefaultBrowser with the link's absolute URI.
 */
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel.Weather;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for WeatherView.xaml
    /// </summary>
    public partial class WeatherView : Page, IScoringEngineView
    {
        private WeatherViewModel _weatherViewModel;

        public WeatherView()
        {
            InitializeComponent();

            _weatherViewModel = new WeatherViewModel();

            DataContext = _weatherViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _weatherViewModel.NavigateTo(viewNavigationOptions);
        }
        public void RefreshTo()
        {
            _weatherViewModel.RefreshTo();
        }
        public void NavigateAway()
        {
            _weatherViewModel.NavigateAway();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            // Marking the event handled ends its routing here, so the page's navigation host does
            // not also act on the click.
            e.Handled = true;
        }
    }
}
