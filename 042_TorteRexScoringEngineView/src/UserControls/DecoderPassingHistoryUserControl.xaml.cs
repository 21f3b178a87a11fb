/*
 * Builds the passing history control from its XAML and, every time it is loaded, stores its
 * DataContext as a typed DecoderPassingHistoryViewModel reference.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for DecoderPassingHistoryUserControl.xaml
    /// </summary>
    public partial class DecoderPassingHistoryUserControl : UserControl
    {
        DecoderPassingHistoryViewModel _decoderPassingHistoryViewModel;

        public DecoderPassingHistoryUserControl()
        {
            InitializeComponent();

            Loaded += DecoderPassingHistoryUserControl_Loaded;
        }

        private void DecoderPassingHistoryUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs at Loaded, once the control is in the tree and can see its context; the as cast
            // gives null when that context is missing or another type.
            _decoderPassingHistoryViewModel = DataContext as DecoderPassingHistoryViewModel;
        }
    }
}
