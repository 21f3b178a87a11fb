/*
 * Code-behind that only builds the control from its XAML, with no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class RaceLapsSplitsUserControl : UserControl
{
    public RaceLapsSplitsUserControl()
    {
        this.InitializeComponent();
    }
}
