/*
 * Code-behind whose only work is loading the control's XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleRoundUserControl.xaml
    /// </summary>
    public partial class ScheduleRoundUserControl : UserControl
    {
        public ScheduleRoundUserControl()
        {
            InitializeComponent();
        }
    }
}
