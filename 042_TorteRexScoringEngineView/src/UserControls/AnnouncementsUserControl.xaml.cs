/*
 * Builds the announcements control from its XAML; the code-behind adds no state or event handling.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for AnnouncementsUserControl.xaml
    /// </summary>
    public partial class AnnouncementsUserControl : UserControl
    {
        public AnnouncementsUserControl()
        {
            InitializeComponent();
        }

    }
}
