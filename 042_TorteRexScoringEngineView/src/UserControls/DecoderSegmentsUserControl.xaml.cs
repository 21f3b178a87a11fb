/*
 * Code-behind for a user control that, once it has loaded, keeps a typed reference to its
 * DataContext if that context is a DecoderSegmentsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for DecoderSegmentsUserControl.xaml
	/// </summary>
	public partial class DecoderSegmentsUserControl : UserControl
	{
		#region Variables and Properties

		private DecoderSegmentsViewModel? _decoderSegmentsViewModel = null;

		#endregion

		#region Methods

		public DecoderSegmentsUserControl() : base()
		{
			InitializeComponent();
			// The DataContext is read on Loaded rather than here, because a DataContext inherited
			// from a parent is not yet in place while the constructor runs.
			this.Loaded += this.DecoderSegmentsUserControl_Loaded;
		}

		#endregion

		#region Events Handling

		/// <summary>
		/// The 'as' cast leaves the field null when the context is null or of another type, and
		/// each Loaded event assigns the field again.
		/// </summary>
		private void DecoderSegmentsUserControl_Loaded(object sender,
													   RoutedEventArgs e) => this._decoderSegmentsViewModel = this.DataContext as DecoderSegmentsViewModel;

		#endregion
	}
}
