/*
 * Code-behind that only builds the control from its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class RaceClassCreateEditUserControl : UserControl
{
    public RaceClassCreateEditUserControl()
    {
        this.InitializeComponent();
    }
}
