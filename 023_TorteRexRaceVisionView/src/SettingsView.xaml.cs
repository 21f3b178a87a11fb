/*
 * Code-behind for the settings page. It creates a SettingsViewModel, binds it as the DataContext
 * and passes navigation notifications on to it. Its button handler lets the user pick a PNG file
 * and stores the file's raw bytes in the view model's LogoPicture. Read failures are reported
 * through RaceVisionGlobal's error-message hook.
 */
using TorteRex.RaceVision.ViewModel;
using TorteRex.SharedResources;

using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.RaceVision.View
{
    public partial class SettingsView : Page, IRaceVisionFrameView
    {
        private SettingsViewModel _settingsViewModel;

        public SettingsView()
        {
            InitializeComponent();

            _settingsViewModel = new SettingsViewModel();

            this.DataContext = _settingsViewModel;
        }

        public void NavigateTo()
        {
            _settingsViewModel.NavigateTo();
        }

        public void NavigateAway()
        {
            _settingsViewModel.NavigateAway();
        }

        private void SelectPicture_Click(object sender, RoutedEventArgs e)
        {
            // The working directory is saved because the common file dialog can change the
            // process's current directory. It is put back below whether the user picks a file or
            // cancels.
            string tmpDirectory = Environment.CurrentDirectory;

            var openFileDialog = new OpenFileDialog();

            openFileDialog.FileName = string.Empty;  // Default file name
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Default Directory
            openFileDialog.DefaultExt = ".png";  // Default file extension
            openFileDialog.Filter = "PNG files (*.png)|*.png";

            // Show open file dialog box 
            bool? result = openFileDialog.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                try
                {
                    // Only the bytes are read here; the image is not decoded or checked in this
                    // method.
                    _settingsViewModel.LogoPicture = File.ReadAllBytes(openFileDialog.FileName);
                }
                catch
                {
                    // When the read throws, LogoPicture is never assigned, so it keeps its
                    // previous value.
                    RaceVisionGlobal.OnShowErrorMessage("Load Logo Picture Error", "Unable to load logo picture.  Make sure the logo is in a proper image format and try again.");
                }
            }

            Environment.CurrentDirectory = tmpDirectory;
        }
    }
}
