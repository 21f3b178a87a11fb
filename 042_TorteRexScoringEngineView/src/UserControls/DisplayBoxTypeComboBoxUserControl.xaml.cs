using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for DisplayBoxTypeComboBoxUserControl.xaml
	/// </summary>
	public partial class DisplayBoxTypeComboBoxUserControl : UserControl
	{
		public DisplayBoxTypeComboBoxUserControl()
		{
			InitializeComponent();

			// Set the data context of the child content to this instance
			(this.Content as FrameworkElement).DataContext = this;
		}
	}
}
