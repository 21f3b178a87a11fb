using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for DecoderUserControl.xaml
	/// </summary>
	public partial class DecoderUserControl : UserControl
	{
		#region Methods

		/// <summary>
		/// Code-behind holds no logic; behaviour comes from XAML and bindings.
		/// </summary>
		public DecoderUserControl() : base() => InitializeComponent();

		#endregion
	}
}
