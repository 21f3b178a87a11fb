using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is the Settings View. It defines the Event Timer or Transponder Tester Operations. </summary> <remarks> Creates a new instance of Settings View </remarks>
    public partial class SettingsView : Page, IScoringEngineView
    {
        /// <summary> This is the private variable to the underlying Settings View Model </summary>
        private readonly SettingsViewModel _settingsViewModel;

        /// <summary> Creates a new instance of Settings View </summary>  
        public SettingsView()
        {
            // Loads the XAML before the DataContext is set so bindings resolve against the new
            // view model.
            InitializeComponent();

            // Creates Settings View Model and Sets Settings View's Data COntext to this View Model
            _settingsViewModel = new SettingsViewModel();
            DataContext = _settingsViewModel;
        }

        /// <summary>
        /// Each navigation call is passed straight to the settings view model, which owns all
        /// state.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            _settingsViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _settingsViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _settingsViewModel.NavigateAway();
        }
    }
}
