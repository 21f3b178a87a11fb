using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is the Service Client View. It defines the Service Clients. </summary> <remarks> Creates a new instance of Service Client View </remarks>
    public partial class ServiceClientView : Page, IScoringEngineView
    {
        /// <summary> This is the private variable to the underlying Service Client View Model </summary>
        private readonly ServiceClientViewModel _serviceClientViewModel;

        /// <summary> Creates a new instance of Service Client View </summary>  
        public ServiceClientView()
        {
            // Loads the XAML so the view model's bindings attach to existing elements.
            InitializeComponent();

            // Creates Service Client View Model and Sets Service Client View's Data COntext to this View Model
            _serviceClientViewModel = new ServiceClientViewModel();
            DataContext = _serviceClientViewModel;
        }

        /// <summary>
        /// Each navigation call is passed straight to the service client view model, which owns all
        /// state.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            _serviceClientViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _serviceClientViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _serviceClientViewModel.NavigateAway();
        }
    }
}
