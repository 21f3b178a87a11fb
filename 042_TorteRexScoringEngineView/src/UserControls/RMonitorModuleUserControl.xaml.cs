/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content and adds no
 * behavior in code.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RMonitorModuleUserControl.xaml
    /// </summary>
    public partial class RMonitorModuleUserControl : UserControl
    {
        public RMonitorModuleUserControl()
        {
            InitializeComponent();
        }
    }
}
