/*
 * Code-behind for the event page. It creates an EventViewModel, makes it the data context, and
 * forwards the IScoringEngineView lifecycle calls to it unchanged. Hyperlinks on the page open in
 * the default browser instead of the page's own frame.
 */
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for EventView.xaml
    /// </summary>
    public partial class EventView : System.Windows.Controls.Page, IScoringEngineView
    {
        private EventViewModel _eventViewModel;

        public EventView()
        {
            InitializeComponent();

            _eventViewModel = new EventViewModel();
            DataContext = _eventViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _eventViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _eventViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _eventViewModel.NavigateAway();
        }

        /// <summary>
        /// Passes the link's absolute URI to the browser helper. Marking the event handled keeps
        /// the frame from navigating too.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender , RequestNavigateEventArgs e)
        {
            BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
