using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is a RaceClass View. It defines RaceClass Races. </summary> <remarks> Creates a new instance of RaceClass View </remarks>
    public partial class RaceClassView : Page, IScoringEngineView
    {
        /// <summary> This is the private variable object to the underlying RaceClass View Model </summary>
        private readonly RaceClassViewModel _raceClassViewModel;

        /// <summary> Creates a new instance of RaceClass View </summary>  
        public RaceClassView()
        {
            // Loads the XAML first so the DataContext below applies to every bound element.
            InitializeComponent();

            // Creates RaceClass View Model and Sets RaceClass View's Data COntext to this View Model
            _raceClassViewModel = new RaceClassViewModel();
            DataContext = _raceClassViewModel;
        }

        /// <summary>
        /// Navigation and refresh calls are passed straight to the view model; the page keeps no
        /// state of its own.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            _raceClassViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _raceClassViewModel.RefreshTo();
        }

        /// <summary>
        /// This view has no Close, so the view model gets no call beyond NavigateAway.
        /// </summary>
        public void NavigateAway()
        {
            _raceClassViewModel.NavigateAway();
        }
    }
}
