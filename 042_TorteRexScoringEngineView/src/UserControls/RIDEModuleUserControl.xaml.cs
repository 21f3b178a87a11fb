/*
 * Code-behind for a user control that keeps a reference to its data context when the
 * DeviceCenterViewModel loads; the Unloaded handler has an empty body.
 */
using TorteRex.ScoringEngine.ViewModel;
using System.Windows;

namespace TorteRex.ScoringEngine.View.UserControls
{
    /// <summary>
    /// Interaction logic for RIDEModuleUserControl.xaml
    /// </summary>
    public partial class RIDEModuleUserControl : System.Windows.Controls.UserControl
    {

        private DeviceCenterViewModel _deviceCenterViewModel;

        public RIDEModuleUserControl()
        {
            InitializeComponent();
            this.Loaded += RIDEModuleUserControl_Loaded;
            this.Unloaded += RIDEModuleUserControl_Unloaded;
        }

        private void RIDEModuleUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The "as" cast yields null when the DataContext is missing or of another type. This
            // runs only on Loaded, so a later DataContext change does not update the field.
            _deviceCenterViewModel = this.DataContext as DeviceCenterViewModel;
        }

        private void RIDEModuleUserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
