/*
 * Code-behind that only loads the control's XAML content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class PracticeSessionUserControl : UserControl
{
    public PracticeSessionUserControl()
    {
        this.InitializeComponent();
    }
}
