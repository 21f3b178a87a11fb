/*
 * Builds the decoder filters control from its XAML and, each time it loads, keeps a typed
 * reference to its DataContext as a DecoderFiltersViewModel.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderFiltersUserControl.xaml
    /// </summary>
    public partial class DecoderFiltersUserControl : UserControl
    {
        DecoderFiltersViewModel _decoderFiltersViewModel;

        public DecoderFiltersUserControl()
        {
            InitializeComponent();

            Loaded += DecoderFiltersUserControl_Loaded;
        }

        /// <summary>
        /// The DataContext is read at Loaded, when the control sits in the tree; the as cast yields
        /// null for an absent or differently typed context.
        /// </summary>
        private void DecoderFiltersUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _decoderFiltersViewModel = DataContext as DecoderFiltersViewModel;
        }
    }
}
