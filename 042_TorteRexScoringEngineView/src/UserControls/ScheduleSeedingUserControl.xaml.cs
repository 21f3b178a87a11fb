/*
 * Code-behind that only builds the control's XAML content through InitializeComponent and adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleSeedingUserControl.xaml
    /// </summary>
    public partial class ScheduleSeedingUserControl : UserControl
    {
        public ScheduleSeedingUserControl()
        {
            InitializeComponent();
        }
    }
}
