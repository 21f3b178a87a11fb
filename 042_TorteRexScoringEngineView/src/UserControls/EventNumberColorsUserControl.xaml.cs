/*
 * Code-behind whose constructor only calls InitializeComponent to load the XAML.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;
public partial class EventNumberColorsUserControl : UserControl
{
    public EventNumberColorsUserControl()
    {
        this.InitializeComponent();
    }
}
