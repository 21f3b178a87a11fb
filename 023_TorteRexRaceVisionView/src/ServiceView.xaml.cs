/*
 * Code-behind for the service page. It creates its own ServiceViewModel, sets it as the
 * DataContext and passes the frame's navigation notifications on to it.
 */
using TorteRex.RaceVision.ViewModel;

namespace TorteRex.RaceVision.View
{
    public partial class ServiceView : System.Windows.Controls.Page, IRaceVisionFrameView
    {
        private ServiceViewModel _serviceViewModel;

        public ServiceView()
        {
            InitializeComponent();

            _serviceViewModel = new ServiceViewModel();

            // The XAML bindings on this page resolve against this view-model instance.
            this.DataContext = _serviceViewModel;
        }

        public void NavigateTo()
        {
            _serviceViewModel.NavigateTo();
        }

        public void NavigateAway()
        {
            _serviceViewModel.NavigateAway();
        }
    }
}
