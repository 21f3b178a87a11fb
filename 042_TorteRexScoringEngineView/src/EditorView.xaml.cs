/*
 * Code-behind for the editor page. It creates an EditorViewModel, makes it the data context for
 * the XAML bindings, and passes NavigateTo, RefreshTo and NavigateAway straight through to it with
 * no logic of its own.
 */
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for EditorView.xaml
    /// </summary>
    public partial class EditorView : System.Windows.Controls.Page, IScoringEngineView
    {
        private EditorViewModel _editorViewModel;

        public EditorView()
        {
            InitializeComponent();

            _editorViewModel = new EditorViewModel();
            DataContext = _editorViewModel;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _editorViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _editorViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _editorViewModel.NavigateAway();
        }
    }
}
