/*
 * Runs application startup in a fixed order. It sets WPF and library globals, refuses to start
 * when another process has the same name, and installs an access-key filter. It then loads global
 * settings, fills the logger's context fields and hands over to
 * ScoringEngineGlobal.LoadApplication. Because shutdown is explicit, the process stays alive until
 * something calls Shutdown, as the duplicate-instance branch does.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using SQLitePCL;
using Syncfusion.Licensing;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            // With OnExplicitShutdown, closing windows never ends the process; only a Shutdown
            // call does.
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // Sets the default frame rate of every animation to 30, unless a timeline sets its
            // own.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
                typeof(Timeline),
                new FrameworkPropertyMetadata { DefaultValue = 30 });

            // Initializes the SQLitePCL native provider, which must happen before any SQLite
            // access.
            Batteries_V2.Init();

            System.Windows.FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;

            // Make sure no other instance of this application is running.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                System.Windows.MessageBox.Show("ScoringEngine is already running or is still closing in the background.  Check that ScoringEngine is not running, wait a few moments, then try again.");
                // The count includes this process, so a count above one means another copy exists.
                // Shutdown is needed because of the explicit shutdown mode, and the return skips
                // the rest of startup.
                System.Windows.Application.Current.Shutdown();
                return;
            }

            // make MessageBox support accelerators
            EventManager.RegisterClassHandler(typeof(UIElement), AccessKeyManager.AccessKeyPressedEvent, new AccessKeyPressedEventHandler(OnAccessKeyPressed));

            // Load System Global Settings
            ViewModel.ScoringEngineGlobal.Initialize();

            Logger.VersionNumber = ViewModel.ScoringEngineGlobal.VersionNumberWithRevision;
            Logger.InternalIP = NetworkHelper.GetLocalIPAddress();
            Logger.OperatingSystem = DisplayHelper.GetWindowsVersionDisplay(Environment.OSVersion.Version);
            // Logs go to a Logs folder beside the executing assembly, and the path ends with a
            // directory separator.
            Logger.LogPathName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Logs") + Path.DirectorySeparatorChar;

            // The external address is fetched in the background without awaiting, so startup
            // continues and Logger.ExternalIP stays unset until the call returns.
            Task.Run(async () => 
            {
                Logger.ExternalIP = await NetworkHelper.GetExternalIPAddressAsync();
            });

            ViewModel.ScoringEngineGlobal.LoadApplication(System.Windows.Application.Current, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Without Alt held, clears the target and marks the event handled, so a plain letter
        /// press, for example in a MessageBox, no longer triggers an access key. With Alt held, the
        /// event passes on unchanged.
        /// </summary>
        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
            {
                e.Target = null;
                e.Handled = true;
            }
        }
    }
}
