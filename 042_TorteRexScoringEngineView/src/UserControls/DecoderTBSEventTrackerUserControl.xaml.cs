/*
 * Code-behind for a user control whose hyperlinks open through BrowserHelper in the system's
 * default browser instead of navigating inside the WPF window.
 */
using System.Windows.Controls;
using TorteRex.ScoringEngine.View.Helpers;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for DecoderTBSEventTrackerUserControl.xaml
	/// </summary>
	public partial class DecoderTBSEventTrackerUserControl : UserControl
	{
		#region Methods

		public DecoderTBSEventTrackerUserControl() : base() => this.InitializeComponent();

		#endregion

		#region Events Handling

		private void Hyperlink_RequestNavigate(object sender,
											   System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			// The link must carry an absolute URI, because Uri.AbsoluteUri throws for a relative
			// one.
			BrowserHelper.NavigateWithDefaultBrowser(e.Uri.AbsoluteUri);
			// Marking the event handled stops it from bubbling on to other navigation handlers.
			e.Handled = true;
		}

		#endregion
	}
}
