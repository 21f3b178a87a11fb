/*
 * Handles drops onto two areas of an event's class editor, each a Grid whose DataContext is an
 * EventViewModel. The available-classes area accepts only an in-event class payload. The in-event
 * area first looks for an in-event class payload and then for an available-class payload. Each
 * handler forwards the payload it finds to a different EventViewModel method and marks the event
 * handled.
 */
using System.Windows;
using System.Windows.Controls;

using TorteRex.SharedResources;

using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.View.UserControls
{
	/// <summary>
	/// Interaction logic for EventClassesUserControl.xaml
	/// </summary>
	public partial class EventClassesUserControl : UserControl
	{
		#region Methods

		public EventClassesUserControl() => InitializeComponent();

		#endregion

		#region Events Handling

		private void RaceClassesAvailable_Drop(object sender,
											   DragEventArgs e)
		{
			// The target is null when the sender is not a Grid or its DataContext is not an
			// EventViewModel, and the drop is then ignored.
			EventViewModel? eventViewModel = (sender as Grid)?.DataContext as EventViewModel;
			// An available class dropped back onto the available area yields null here, so that
			// drop changes nothing.
			EventClassInEventViewModel? eventClassInEventViewModel =
            (EventClassInEventViewModel?)e.Data.GetData(typeof(EventClassInEventViewModel));
			if (eventViewModel is not null)
			{
				if (eventClassInEventViewModel is not null)
				{
					eventViewModel.DragDropClassInEventViewModelIntoAvailableClasses(eventClassInEventViewModel);
				}
			}
			// The event is marked handled whether or not anything was moved, which stops it from
			// bubbling further.
			e.Handled = true;
		}

		private void EventClassesInEventViewModels_Drop(object sender,
														DragEventArgs e)
		{
			EventViewModel? eventViewModel = (sender as Grid)?.DataContext as EventViewModel;
			// The in-event payload is tried first, and the available-class payload is read only
			// when this one is null.
			EventClassInEventViewModel? eventClassInEventViewModel =
            (EventClassInEventViewModel?)e.Data.GetData(typeof(EventClassInEventViewModel));
			if (eventViewModel is not null)
			{
				if (eventClassInEventViewModel is not null)
				{
					eventViewModel.DragDropClassInEventViewModelIntoClassInEventClasses(eventClassInEventViewModel);
				}
				else
				{
					EventClassAvailableViewModel? eventClassAvailableViewModel =
                    (EventClassAvailableViewModel?)e.Data.GetData(typeof(EventClassAvailableViewModel));
					if (eventClassAvailableViewModel is not null)
					{
						// This branch runs only when the payload is an available class and not an
						// in-event class.
						eventViewModel.DragDropClassAvailableViewModelIntoClassInEventClasses(eventClassAvailableViewModel);
					}
				}
			}
			// The event is marked handled in every case, so enclosing elements do not handle the
			// same drop.
			e.Handled = true;
		}

		#endregion
	}
}
