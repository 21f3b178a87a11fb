/*
 * Code-behind for a schedule bracket user control; the constructor only loads the XAML-defined
 * content and adds no behavior in code.
 */
using System.Windows;
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.View.Helpers;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for ScheduleBracketUserControl.xaml
    /// </summary>
    public partial class ScheduleBracketUserControl : System.Windows.Controls.UserControl
    {
        public ScheduleBracketUserControl()
        {
            InitializeComponent();
        }
    }
}
