/*
 * Code-behind that only loads the control's XAML-defined content through InitializeComponent.
 */
namespace TorteRex.ScoringEngine.View.UserControls;

public partial class TrackCreateEditUserControl : System.Windows.Controls.UserControl {
  public TrackCreateEditUserControl() {
    this.InitializeComponent();
  }
}
