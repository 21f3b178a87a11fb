/*
 * Code-behind for a user control with no logic of its own; the constructor only loads the content
 * defined in its XAML.
 */
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for EditorPracticeEditorUserControl.xaml
	/// </summary>
	public partial class EditorPracticeEditorUserControl : UserControl
	{
		#region Methods

		public EditorPracticeEditorUserControl() : base() => InitializeComponent();

		#endregion
	}
}
