/*
 * Builds the GPS history control from its XAML and, on every Loaded, keeps its DataContext as a
 * typed DecoderGPSHistoryViewModel reference.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderGPSHistoryUserControl.xaml
    /// </summary>
    public partial class DecoderGPSHistoryUserControl : UserControl
    {
        DecoderGPSHistoryViewModel _decoderGPSHistoryViewModel;

        public DecoderGPSHistoryUserControl()
        {
            InitializeComponent();

            Loaded += DecoderGPSHistoryUserControl_Loaded;
        }

        private void DecoderGPSHistoryUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Read at Loaded, when the control is in the tree; the as cast leaves null for an
            // absent or differently typed context.
            _decoderGPSHistoryViewModel = DataContext as DecoderGPSHistoryViewModel;
        }
    }
}
