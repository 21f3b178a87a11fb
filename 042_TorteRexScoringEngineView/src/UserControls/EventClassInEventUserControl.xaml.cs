/*
 * Makes each grid showing a class already in the event both a drag source and a drop target.
 * Moving the mouse with the left button down, or moving a stylus in range, starts a Link drag of
 * the grid's DataContext, with no multi-selection check. On a drop, the handler first looks for an
 * EventClassInEventViewModel payload and then for an EventClassAvailableViewModel payload, and
 * passes whichever it finds to the matching method on the target grid's view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorteRex.SharedResources;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for EventClassInEventUserControl.xaml
	/// </summary>
	public partial class EventClassInEventUserControl : UserControl
	{
		#region Methods

		public EventClassInEventUserControl() => InitializeComponent();

		#endregion

		#region Events Handling

		private void SelectedEventClassInEventViewModel_MouseMove(object sender,
																  MouseEventArgs e)
		{
			if (sender is Grid grid)
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					// DragDrop.DoDragDrop blocks until the drop completes or is cancelled, and the
					// payload is later read back by its view-model type.
					DragDrop.DoDragDrop(grid,
										grid.DataContext,
										DragDropEffects.Link);
				}
			}
		}

		private void SelectedEventClassInEventViewModel_StylusMove(object sender,
																   StylusEventArgs e)
		{
			if (sender is Grid grid)
			{
				// InRange is true while the stylus is within detection range, so hovering without
				// contact is enough to start a drag.
				if (e.StylusDevice.InRange)
				{
					DragDrop.DoDragDrop(grid,
										grid.DataContext,
										DragDropEffects.Link);
				}
			}
		}

		private void SelectedEventClassInEventViewModel_Drop(object sender,
															 DragEventArgs e)
		{
			// The target is null when the sender is not a Grid or its DataContext is not an
			// in-event class, and the drop is then ignored.
			EventClassInEventViewModel? targetEventClassInEventViewModel = (sender as Grid)?.DataContext as EventClassInEventViewModel;
			// The in-event payload is tried first, and the available-class payload is read only
			// when this one is null, so each drop reaches at most one view-model method.
			EventClassInEventViewModel? droppedEventClassInEventViewModel =
            (EventClassInEventViewModel?)e.Data.GetData(typeof(EventClassInEventViewModel));
			if (targetEventClassInEventViewModel is not null)
			{
				if (droppedEventClassInEventViewModel is not null)
				{
					// Dropping a grid onto itself also arrives here, with the same instance passed
					// as both target and argument.
					targetEventClassInEventViewModel.DragDropClassInEventViewModelOverClassInEventViewModel(droppedEventClassInEventViewModel);
				}
				else
				{
					EventClassAvailableViewModel? eventClassAvailableViewModel =
                    (EventClassAvailableViewModel?)e.Data.GetData(typeof(EventClassAvailableViewModel));
					if (eventClassAvailableViewModel is not null)
					{
						targetEventClassInEventViewModel.DragDropClassAvailableViewModelOverClassInEventViewModel(eventClassAvailableViewModel);
					}
				}
			}
			// The event is marked handled in every case, so enclosing elements do not process the
			// same drop again.
			e.Handled = true;
		}

		#endregion
	}
}
