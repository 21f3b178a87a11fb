/*
 * Configures process-wide settings once at startup and then hands control to
 * RaceVisionGlobal.LoadApplication. The handler registers the component license, makes the app
 * close with its last window, and lowers the default animation frame rate to 30. It also
 * initializes the SQLite native provider, sets a text box compatibility flag, sets up global state
 * with the current culture, and fills the logger's metadata. Global initialization runs before the
 * logger fields are set because the version number is read from RaceVisionGlobal.
 */
#pragma warning disable IDE1006 // Naming Styles

using TorteRex.Logging;
using TorteRex.RaceVision.ViewModel;
using TorteRex.RaceVision.ViewModel.Helpers;
using SQLitePCL;
using Syncfusion.Licensing;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;

using Application = System.Windows.Application;

namespace TorteRex.RaceVision.View
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Properties

        #endregion

        #region Event Handlers

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Set the license key
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            
            // Set the shutdown mode
            Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;

            // Override the default timeline frame rate
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 30 });

            // Initialize SQLite
            Batteries_V2.Init();

            // Set some compatibility
            System.Windows.FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;

            // Prepare the global variables
            RaceVisionGlobal.Initialize(CultureInfo.CurrentCulture);

            // Prepare the logger
            Logger.VersionNumber = RaceVisionGlobal.VersionNumberWithRevision;
            Logger.InternalIP = NetworkHelper.GetLocalIPAddress();
            Logger.OperatingSystem = DisplayHelper.GetWindowsVersionDisplay(Environment.OSVersion.Version);
            // Logs go to a "Logs" folder beside the executing assembly, and the trailing separator
            // lets file names be appended directly.
            Logger.LogPathName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Logs") + Path.DirectorySeparatorChar;

            // Populate the external IP address
            _ = Task.Run(() =>
            {
                // The task is never awaited, so startup does not wait on this network lookup, and
                // ExternalIP may still be unset while LoadApplication runs.
                Logger.ExternalIP = NetworkHelper.GetExternalIPAddress();
            });

            // Load the components
            string path = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            // BaseDirectory ends with a separator, so GetDirectoryName strips only that separator.
            // For example, "C:\App\" becomes "C:\App".
            RaceVisionGlobal.LoadApplication(Current, path);
        }

        #endregion
    }
}
