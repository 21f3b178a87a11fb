/*
 * Builds the track director control from its XAML and passes hyperlink clicks to
 * ScoringEngineGlobal.OnOpenBrowser. On Loaded it keeps the DataContext as a typed view model
 * reference.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderFlagtronicsTrackDirectorUserControl.xaml
    /// </summary>
    public partial class DecoderFlagtronicsTrackDirectorUserControl : UserControl
    {
        DecoderFlagtronicsTrackDirectorViewModel _decoderFlagtronicsTrackDirectorViewModel;

        public DecoderFlagtronicsTrackDirectorUserControl()
        {
            InitializeComponent();

            Loaded += DecoderFlagtronicsTrackDirectorUserControl_Loaded;
            Unloaded += DecoderFlagtronicsTrackDirectorUserControl_Unloaded;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ScoringEngineGlobal.OnOpenBrowser(e.Uri.AbsoluteUri);
            // Marking the event handled stops it routing further, so no other handler acts on the
            // same click.
            e.Handled = true;
        }

        private void DecoderFlagtronicsTrackDirectorUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no DataContext the field keeps whatever it already held, because Loaded can run
            // again each time the control re-enters the tree.
            if (DataContext == null) return;

            // The as cast gives null when the context is some other type.
            _decoderFlagtronicsTrackDirectorViewModel = DataContext as DecoderFlagtronicsTrackDirectorViewModel;
        }

        private void DecoderFlagtronicsTrackDirectorUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
