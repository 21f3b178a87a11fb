/*
 * Code-behind for the event timetable page. It creates an EventTimeTableViewModel, makes it the
 * data context for the XAML bindings, and forwards the three IScoringEngineView lifecycle calls to
 * it without adding any behaviour.
 */
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for EventTimeTableView.xaml
    /// </summary>
    public partial class EventTimeTableView : System.Windows.Controls.Page, IScoringEngineView
    {
        private EventTimeTableViewModel _timeTableViewModel;

        public EventTimeTableView()
        {
            InitializeComponent();

            _timeTableViewModel = new EventTimeTableViewModel();
            DataContext = _timeTableViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _timeTableViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _timeTableViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _timeTableViewModel.NavigateAway();
        }
    }
}
