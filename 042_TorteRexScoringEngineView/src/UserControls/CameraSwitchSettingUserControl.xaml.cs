/*
 * Builds the camera switch setting control from its XAML, with no state or event handling in the
 * code-behind.
 */
namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for CameraSwitchSettingUserControl.xaml
    /// </summary>
    public partial class CameraSwitchSettingUserControl : System.Windows.Controls.UserControl
    {
        public CameraSwitchSettingUserControl()
        {
            InitializeComponent();
        }
    }
}
