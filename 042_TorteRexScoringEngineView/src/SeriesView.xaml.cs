using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is the Series View. It defines the District Tour Series Standings. </summary> <remarks> Creates a new instance of Series View </remarks>
    public partial class SeriesView : Page, IScoringEngineView
    {
        /// <summary> This is the private variable to the underlying Series View Model </summary>
        private readonly SeriesViewModel _seriesViewModel;

        /// <summary> Creates a new instance of Series View </summary>  
        public SeriesView()
        {
            // Loads the XAML before the DataContext is assigned.
            InitializeComponent();

            _seriesViewModel = new SeriesViewModel();
            DataContext = _seriesViewModel;
        }

        /// <summary>
        /// Navigation, refresh and leave calls are passed straight to the view model; the page
        /// keeps no state of its own.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            _seriesViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _seriesViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _seriesViewModel.NavigateAway();
        }
    }
}
