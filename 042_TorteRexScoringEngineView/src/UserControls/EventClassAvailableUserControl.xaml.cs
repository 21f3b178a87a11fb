/*
 * Makes a grid showing an available race class both a drag source and a drop target. Moving the
 * mouse with the left button down, or moving a stylus in range, starts a Link drag that carries
 * the grid's DataContext as its payload. The drag does not start while the control's own
 * EventClassAvailableViewModel reports several available classes selected. Dropping an in-event
 * class onto the grid passes that class to the available class's view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TorteRex.SharedResources;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for EventClassAvailableUserControl.xaml
	/// </summary>
	public partial class EventClassAvailableUserControl : UserControl
	{
		#region Methods

		public EventClassAvailableUserControl() => InitializeComponent();

		#endregion

		#region Events Handling

		private void RaceClassesAvailableSelectedRaceClass_Drop(object sender,
																DragEventArgs e)
		{
			// The target is the DataContext of the grid that got the drop; it is null when the
			// sender is not a Grid or its context has another type.
			EventClassAvailableViewModel? eventClassAvailableViewModel = (sender as Grid)?.DataContext as EventClassAvailableViewModel;
			// GetData by type returns null when the payload is not an EventClassInEventViewModel,
			// for example when one available class is dropped on another, and the drop then
			// changes nothing.
			EventClassInEventViewModel? eventClassInEventViewModel =
            (EventClassInEventViewModel?)e.Data.GetData(typeof(EventClassInEventViewModel));
			if (eventClassAvailableViewModel is not null)
			{
				if (eventClassInEventViewModel is not null)
				{
					eventClassAvailableViewModel.DragDropEventRaceClassSelectionSettingRaceClassInEventViewModel(eventClassInEventViewModel);
				}
			}
			// The event is marked handled even when nothing was applied, so it does not bubble on
			// to Drop handlers of enclosing elements.
			e.Handled = true;
		}

		private void RaceClassesAvailableSelectedRaceClass_MouseMove(object sender,
																	 MouseEventArgs e)
		{
			// The selection check reads the control's own DataContext, while the dragged payload
			// comes from the grid's DataContext.
			if (this.DataContext is EventClassAvailableViewModel eventClassAvailableViewModel && eventClassAvailableViewModel.EventClassesViewModel.IsMultipleRaceClassesAvailableSelected == false)
			{
				if (sender is Grid grid)
				{
					if (e.LeftButton == MouseButtonState.Pressed)
					{
						// DragDrop.DoDragDrop blocks until the drop completes or is cancelled;
						// drop targets look up the payload by its view-model type.
						DragDrop.DoDragDrop(grid,
											grid.DataContext,
											DragDropEffects.Link);
					}
				}
			}
		}

		private void RaceClassesAvailableSelectedRaceClass_StylusMove(object sender,
																	  StylusEventArgs e)
		{
			if (this.DataContext is EventClassAvailableViewModel eventClassAvailableViewModel && eventClassAvailableViewModel.EventClassesViewModel.IsMultipleRaceClassesAvailableSelected == false)
			{
				if (sender is Grid grid)
				{
					// InRange is true while the stylus is within the digitizer's detection range,
					// so no contact or button is checked here, unlike the mouse handler.
					if (e.StylusDevice.InRange)
					{
						DragDrop.DoDragDrop(grid,
											grid.DataContext,
											DragDropEffects.Link);
					}
				}
			}
		}

		#endregion
	}
}
