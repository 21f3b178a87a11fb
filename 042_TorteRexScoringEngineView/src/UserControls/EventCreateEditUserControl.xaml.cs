/*
 * Code-behind that only builds the control from its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class EventCreateEditUserControl : UserControl
{
    public EventCreateEditUserControl()
    {
        this.InitializeComponent();
    }
}
