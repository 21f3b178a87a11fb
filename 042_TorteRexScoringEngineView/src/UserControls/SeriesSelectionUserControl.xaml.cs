/*
 * Code-behind that only calls InitializeComponent to build the control from XAML, adding no
 * handlers or state.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for SeriesSelectionUserControl.xaml
    /// </summary>
    public partial class SeriesSelectionUserControl : UserControl
    {
        public SeriesSelectionUserControl()
        {
            InitializeComponent();
        }
    }
}
