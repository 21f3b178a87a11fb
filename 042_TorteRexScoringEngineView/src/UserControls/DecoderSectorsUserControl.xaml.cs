/*
 * Code-behind for a user control that, once it has loaded, keeps a typed reference to its
 * DataContext if that context is a DecoderSectorsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for DecoderSectorsUserControl.xaml
	/// </summary>
	public partial class DecoderSectorsUserControl : UserControl
	{
		#region Variables and Properties

		private DecoderSectorsViewModel? _decoderSectorsViewModel = null;

		#endregion

		#region Methods

		public DecoderSectorsUserControl() : base()
		{
			InitializeComponent();
			// The DataContext is read on Loaded rather than here, because a DataContext inherited
			// from a parent is not yet in place while the constructor runs.
			this.Loaded += this.DecoderSectorsUserControl_Loaded;
		}

		#endregion

		#region Events Handling

		/// <summary>
		/// The 'as' cast leaves the field null when the context is null or of another type, and
		/// each Loaded event assigns the field again.
		/// </summary>
		private void DecoderSectorsUserControl_Loaded(object sender,
													  RoutedEventArgs e) => this._decoderSectorsViewModel = this.DataContext as DecoderSectorsViewModel;

		#endregion
	}
}
