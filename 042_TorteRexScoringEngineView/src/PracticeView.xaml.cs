using System.Windows.Controls;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is a Practice View. It defines Practice Races. </summary> <remarks> Creates a new instance of Practice View </remarks>
    public partial class PracticeView : Page, IScoringEngineView, IScoringEnginePersistentView
    {
        /// <summary>
        /// Exposes the view model so other code can reach the practice state without going through
        /// the page's DataContext.
        /// </summary>
        public PracticeViewModel PracticeViewModel => _practiceViewModel;

        /// <summary> The underlying Practice View Model </summary>
        private readonly PracticeViewModel _practiceViewModel;

        /// <summary> Creates a new instance of Practice View </summary>  
        public PracticeView()
        {
            // Must run before the view model is set so the generated XAML elements exist when
            // bindings attach.
            InitializeComponent();

            // Creates Practice View Model and Sets Practice View's Data COntext to this View Model
            _practiceViewModel = new PracticeViewModel();
            DataContext = _practiceViewModel;
        }

        /// <summary>
        /// Each navigation call is passed straight to the view model, which owns all practice
        /// state.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            _practiceViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _practiceViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _practiceViewModel.NavigateAway();
        }

        /// <summary>
        /// Close is separate from NavigateAway because this view persists between navigations.
        /// </summary>
        public void Close()
        {
            _practiceViewModel.Close();
        }
    }
}
