using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.EventArguments;

namespace TorteRex.ScoringEngine.View
{
    /// <summary> This is the District Tour Schedule View. It defines the order of Seeded District Races. </summary> <remarks> Creates a new instance of Schedule View </remarks>
    public partial class ScheduleView : Page, IScoringEngineView
    {
        /// <summary> This is the private variable to the underlying Schedule View Model </summary>
        private readonly ScheduleViewModel _scheduleViewModel;

        /// <summary> Creates a new instance of Schedule View </summary>  
        public ScheduleView()
        {
            // Loads the XAML so _bracketUserControl exists before the export handler can use it.
            InitializeComponent();

            // Creates Schedule View Model and Sets Schedule View's Data COntext to this View Model
            _scheduleViewModel = new ScheduleViewModel();
            DataContext = _scheduleViewModel;

            // The subscription is removed in NavigateAway and added again in NavigateTo.
            _scheduleViewModel.BracketExportToPNGRequest += _scheduleViewModel_BracketExportToPNGRequest;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _scheduleViewModel.BracketExportToPNGRequest -= _scheduleViewModel_BracketExportToPNGRequest;
            _scheduleViewModel.BracketExportToPNGRequest += _scheduleViewModel_BracketExportToPNGRequest;
            _scheduleViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _scheduleViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            // Unsubscribing first means no export request reaches this page while the view model
            // is leaving.
            _scheduleViewModel.BracketExportToPNGRequest -= _scheduleViewModel_BracketExportToPNGRequest;

            _scheduleViewModel.NavigateAway();
        }

        private void LockedRace_Drop(object sender, DragEventArgs e)
        {
            // A drop always goes to the race in the locked column, whichever element received it.
            ScheduleRaceViewModel droppedOnScheduleRaceViewModel = _scheduleViewModel.LockedColumnScheduleRaceViewModel;
            if (droppedOnScheduleRaceViewModel is not null)
            {
                // Get the Drop Driver View Model
                ScheduleRaceEntryViewModel? dragDropScheduleRaceEntryViewModel = e.Data.GetData(typeof(ScheduleRaceEntryViewModel)) as ScheduleRaceEntryViewModel;
                // A race entry takes priority; a plain schedule driver is only checked when no
                // race entry is being dropped.
                if (dragDropScheduleRaceEntryViewModel is not null)
                {
                    // Move the Driver to the locked Race
                    droppedOnScheduleRaceViewModel.AddRaceEntryAtEndOfRaceEntryList(dragDropScheduleRaceEntryViewModel);
                    return;
                }
                else
                {
                    ScheduleDriverViewModel? dragDropScheduleDriverViewModel = e.Data.GetData(typeof(ScheduleDriverViewModel)) as ScheduleDriverViewModel;
                    if (dragDropScheduleDriverViewModel is not null)
                    {
                        // Move the Driver to the Locked Race
                        droppedOnScheduleRaceViewModel.AddScheduleDriverAtEndOfRaceEntryList(dragDropScheduleDriverViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a move drag of the slot's data context while the left button is held.
        /// </summary>
        private void DriversOutSlot_MouseMove(object sender, MouseEventArgs e)
        {
            Grid? dragSourceGrid = sender as Grid;
            if (dragSourceGrid is not null && e.LeftButton == MouseButtonState.Pressed)
                DragDrop.DoDragDrop(dragSourceGrid, dragSourceGrid.DataContext, DragDropEffects.Move);
        }

        /// <summary>
        /// The pen version of the mouse drag; it starts while the stylus is in range.
        /// </summary>
        private void DriversOutSlot_StylusMove(object sender, StylusEventArgs e)
        {
            Grid? dragSourceGrid = sender as Grid;
            if (dragSourceGrid is not null && e.StylusDevice.InRange)
                DragDrop.DoDragDrop(dragSourceGrid, dragSourceGrid.DataContext, DragDropEffects.Move);
        }

        /// <summary>
        /// Returns a race entry dropped on the drivers-out panel to the unseeded driver list.
        /// </summary>
        private void DriversOut_Drop(object sender, DragEventArgs e)
        {
            // Retrieve the drop Stack Panel and its Data Context
            FrameworkElement? dropStackPanel = sender as StackPanel;
            ScheduleViewModel scheduleViewModel = (ScheduleViewModel)dropStackPanel.DataContext;
            if (dropStackPanel is not null)
            {
                // Get the Drop Driver View Model
                ScheduleRaceEntryViewModel? dragDropScheduleRaceEntryViewModel = e.Data.GetData(typeof(ScheduleRaceEntryViewModel)) as ScheduleRaceEntryViewModel;
                if (dragDropScheduleRaceEntryViewModel is not null)
                    scheduleViewModel.MoveRaceEntryToUnseededDriverList(dragDropScheduleRaceEntryViewModel, true);
            }
        }

        /// <summary>
        /// Saves the bracket as Bracket.png in the requested folder, rendered at 100% scale.
        /// </summary>
        private void _scheduleViewModel_BracketExportToPNGRequest(object sender, EventArgs e)
        {
            if (!OperatingSystem.IsWindows())
                return;

            // Exit if no Bracket Export Arguments were provided
            if (e is not BracketExportToPNGArguments bracketExportArguments)
                return;

            // The user's zoom is saved so it can be restored once the image is written.
            float scaleX = _scheduleViewModel.ScaleX;
            float scaleY = _scheduleViewModel.ScaleY;

            // Rendering at a scale of 1 keeps the exported image size independent of the on-screen
            // zoom.
            _scheduleViewModel.ScaleX = 1;
            _scheduleViewModel.ScaleY = 1;

            // Refresh the Layout so Xaml updates with the Scale
            _bracketUserControl.BracketStackPanel.UpdateLayout();

            byte[] buffer = ImageHelper.ConvertUserControlToPng(_bracketUserControl.BracketStackPanel);

            // Create a Bitmap of the content of the user control
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(buffer)))
                image.Save(Path.Combine(bracketExportArguments.Path, "Bracket.png"), System.Drawing.Imaging.ImageFormat.Png);

            // Restores the saved zoom and lays the panel out again so the screen matches the state
            // before the export.
            _scheduleViewModel.ScaleX = scaleX;
            _scheduleViewModel.ScaleY = scaleY;
            _bracketUserControl.BracketStackPanel.UpdateLayout();
        }
    }
}
