/*
 * Code-behind whose constructor only calls InitializeComponent to load the XAML.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class RaceLightModuleUserControl : UserControl
{
    public RaceLightModuleUserControl()
    {
        this.InitializeComponent();
    }
}
