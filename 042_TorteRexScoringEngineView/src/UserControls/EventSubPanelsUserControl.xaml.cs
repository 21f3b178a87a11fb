using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls;

public partial class EventSubPanelsUserControl : UserControl
{
    public EventSubPanelsUserControl()
    {
        this.InitializeComponent();
    }
}
