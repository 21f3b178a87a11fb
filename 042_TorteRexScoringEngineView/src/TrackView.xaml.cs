/*
 * Hosts the track page. The constructor builds the XAML tree, creates a TrackViewModel and makes
 * it the DataContext that the page's bindings read. The three IScoringEngineView calls pass
 * straight through to that same view model instance.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for TrackView.xaml
    /// </summary>
    public partial class TrackView : Page, IScoringEngineView
    {
        private TrackViewModel _trackViewModel;

        public TrackView()
        {
            InitializeComponent();

            _trackViewModel = new TrackViewModel();

            DataContext = _trackViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _trackViewModel.NavigateTo(viewNavigationOptions);
        }
        public void RefreshTo()
        {
            _trackViewModel.RefreshTo();
        }
        public void NavigateAway()
        {
            _trackViewModel.NavigateAway();
        }
    }
}
