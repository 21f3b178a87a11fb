/*
 * Code-behind for the driver page. It creates a DriverViewModel as data context, forwards
 * lifecycle calls to it, and keeps the driver-name search list scrolled so the selected result is
 * visible. The view model raises DriverNameSearchScrollUpChange, and the view answers by scrolling
 * the list box. The subscription is removed in NavigateAway and restored in NavigateTo. A left
 * mouse release on the list tells the view model that a single click selected a driver.
 */
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Alvedor;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for DriverView.xaml
    /// </summary>
    public partial class DriverView : Page, IScoringEngineView
    {
        private DriverViewModel _driverViewModel;

        public DriverView()
        {
            InitializeComponent();

            _driverViewModel = new DriverViewModel();
            DataContext = _driverViewModel;

            _driverViewModel.DriverNameSearchScrollUpChange += _driverViewModel_DriverNameSearchScrollUpChange;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            // Removing before adding leaves exactly one subscription, whether or not NavigateAway
            // ran after the constructor subscribed, so the scroll never runs twice for one event.
            _driverViewModel.DriverNameSearchScrollUpChange -= _driverViewModel_DriverNameSearchScrollUpChange;
            _driverViewModel.DriverNameSearchScrollUpChange += _driverViewModel_DriverNameSearchScrollUpChange;
            _driverViewModel.NavigateTo(viewNavigationOptions);
        }

        public void RefreshTo()
        {
            _driverViewModel.RefreshDriver();
        }

        public void NavigateAway()
        {
            _driverViewModel.DriverNameSearchScrollUpChange -= _driverViewModel_DriverNameSearchScrollUpChange;
            _driverViewModel.NavigateAway();
        }

        private void _driverViewModel_DriverNameSearchScrollUpChange(object sender, EventArgs e)
        {
            DriverNameSearchScrollUp();
        }

        private void DriverNameSearchListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _driverViewModel.SelectDriverSingleClick();
        }

        /// <summary>
        /// Scrolls to the last filtered result first and then back to the selected one.
        /// ScrollIntoView scrolls only as far as needed, so coming back up from the end brings the
        /// selected item in at the top edge. The method does nothing when no result is selected or
        /// the filtered list is empty.
        /// </summary>
        private void DriverNameSearchScrollUp()
        {
            try
            {
                if (_driverViewModel.SelectedDriverSearchResultViewModel == null)
                {
                    return;
                }

                if (_driverViewModel.FilteredDriverSearchResultViewModels.Count == 0)
                {
                    return;
                }

                DriverNameSearchListBox.ScrollIntoView(_driverViewModel.FilteredDriverSearchResultViewModels[_driverViewModel.FilteredDriverSearchResultViewModels.Count - 1]);

                // Runs queued dispatcher work between the two scrolls, so the second scroll starts
                // from the end position.
                ForceUIUpdate();

                DriverNameSearchListBox.ScrollIntoView(_driverViewModel.SelectedDriverSearchResultViewModel);

                ForceUIUpdate();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so a failed scroll does not escape into
                // the view model's event.
                Logging.Logger.LogAndSend(nameof(DriverNameSearchScrollUp), ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Pushes a nested dispatcher frame that processes queued work until the Send-priority
        /// callback sets Continue to false, and then returns to the caller.
        /// </summary>
        private void ForceUIUpdate()
        {
            var f = new System.Windows.Threading.DispatcherFrame();

            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Send,
                new System.Windows.Threading.DispatcherOperationCallback(delegate (object parameter)
                {
                    f.Continue = false;
                    return null;
                }), null);

            System.Windows.Threading.Dispatcher.PushFrame(f);
        }
    }
}
