/*
 * Code-behind with no logic beyond InitializeComponent, which builds the control's content from
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for SeriesCreateEditUserControl.xaml
    /// </summary>
    public partial class SeriesCreateEditUserControl : UserControl
    {
        public SeriesCreateEditUserControl()
        {
            InitializeComponent();
        }
    }
}
