/*
 * Hosts the application's pages and carries out requests that arrive as static events on
 * ScoringEngineGlobal: page and report navigation, window state, cursor changes, message boxes,
 * culture and clock changes, and track or event switches. The GPS, practice and race views are
 * long-lived instances that are created on first read and registered with ScoringEngineGlobal,
 * while most other pages are built anew for each navigation. NavigateToView tracks the shown page
 * in _currentPage and calls its RefreshTo, NavigateAway or NavigateTo hooks before handing it to
 * the view model's main frame. Track and event changes tear down and rebuild the cached views in
 * Before/After pairs. Closing always goes through CloseTorteRex, which refuses while practice or a
 * race is running and otherwise releases the views and shuts the application down.
 */
using TorteRex.ScoringEngine.View.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using System;
using System.Globalization;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : Window
    {
        /// <summary>
        /// Creates the GPS view on first read and passes its view model to ScoringEngineGlobal.
        /// Later reads return the same instance until a track change or CloseTorteRex sets the
        /// field back to null, after which the next read builds and attaches a fresh view.
        /// </summary>
        public GPSView GPSView
        {
            get
            {
                if (this._gpsView is null)
                {
                    this._gpsView = new GPSView();
                    ScoringEngineGlobal.AttachGPSViewModel(this._gpsView.GPSViewModel);
                }
                return this._gpsView;
            }
        }
        /// <summary>
        /// Uses the same create-on-first-read pattern as GPSView; BeforeTrackChange and
        /// CloseTorteRex reset the field to null so the next read builds a new practice view.
        /// </summary>
        public PracticeView PracticeView
        {
            get
            {
                if (this._practiceView is null)
                {
                    this._practiceView = new PracticeView();
                    ScoringEngineGlobal.AttachPracticeViewModel(this._practiceView.PracticeViewModel);
                }
                return this._practiceView;
            }
        }
        /// <summary>
        /// Uses the same create-on-first-read pattern; the race view is discarded on both track and
        /// event changes, so it is rebuilt more often than the other cached views.
        /// </summary>
        public RaceView RaceView
        {
            get
            {
                if (this._raceView is null)
                {
                    this._raceView = new RaceView();
                    ScoringEngineGlobal.AttachRaceViewModel(this._raceView.RaceViewModel);
                }
                return this._raceView;
            }
        }
        /// <summary>
        /// Unlike the other cached views, no view model is attached here. The constructor already
        /// assigns _reportView, so this getter only builds a new view when the field is null, as it
        /// is after CloseTorteRex.
        /// </summary>
        public ReportView ReportView
        {
            get
            {
                if (this._reportView is null)
                {
                    this._reportView = new ReportView();
                }
                return this._reportView;
            }
        }

        private GPSView _gpsView;
        private PracticeView _practiceView;
        private RaceView _raceView;
        private ReportView _reportView;
        /// <summary>
        /// Holds the page last passed to NavigateToView; its type decides refresh versus replace.
        /// It is set to null when the cached view it points to is closed, so NavigateAway is never
        /// called on a closed view.
        /// </summary>
        private IScoringEngineView _currentPage;
        /// <summary>
        /// Set by the title bar enter and leave handlers and read by Window_MouseDoubleClick, so
        /// only double-clicks over the title bar toggle maximize.
        /// </summary>
        private bool _mouseOverTitleBar = false;
        /// <summary>
        /// Becomes true only after CloseTorteRex has passed its running checks, which lets
        /// Window_Closing allow the close caused by Application.Current.Shutdown.
        /// </summary>
        private bool _isClosing = false;
        private MainWindowViewModel _mainWindowViewModel;

        public MainWindowView()
        {
            this.InitializeComponent();
            // Microsoft.Win32.SystemEvents is Windows-only, so the subscription is guarded here
            // and the same check guards the unsubscribe in MainWindowView_Closed.
            if (OperatingSystem.IsWindows())
            {
                Microsoft.Win32.SystemEvents.TimeChanged += SystemEvents_TimeChanged;
            }
            this.Closed += MainWindowView_Closed;
            // Each subscription below has a matching unsubscribe in MainWindowView_Closed; any
            // event added here needs its removal added there as well.
            ScoringEngineGlobal.MinimizeRequest += ScoringEngineGlobal_MinimizeRequest;
            ScoringEngineGlobal.MaximizeRestoreRequest += ScoringEngineGlobal_MaximizeRestoreRequest;
            ScoringEngineGlobal.FullScreenRequest += ScoringEngineGlobal_FullScreenRequest;
            ScoringEngineGlobal.ClosingRequest += ScoringEngineGlobal_ClosingRequest;
            ScoringEngineGlobal.ViewNavigation += ScoringEngineGlobal_ViewNavigation;
            ScoringEngineGlobal.ReportNavigation += ScoringEngineGlobal_ReportNavigation;
            ScoringEngineGlobal.WaitingRequest += ScoringEngineGlobal_WaitingRequest;
            ScoringEngineGlobal.AvailableRequest += ScoringEngineGlobal_AvailableRequest;
            ScoringEngineGlobal.InformationMessageRequest += ScoringEngineGlobal_InformationMessageRequest;
            ScoringEngineGlobal.WarningMessageRequest += ScoringEngineGlobal_WarningMessageRequest;
            ScoringEngineGlobal.ErrorMessageRequest += ScoringEngineGlobal_ErrorMessageRequest;
            ScoringEngineGlobal.OpenBrowser += ScoringEngineGlobal_OpenBrowser;
            ScoringEngineGlobal.CultureChange += ScoringEngineGlobal_CultureChange;
            ScoringEngineGlobal.BeforeTrackChange += ScoringEngineGlobal_BeforeTrackChange;
            ScoringEngineGlobal.AfterTrackChange += ScoringEngineGlobal_AfterTrackChange;
            ScoringEngineGlobal.BeforeEventChange += ScoringEngineGlobal_BeforeEventChange;
            ScoringEngineGlobal.AfterEventChange += ScoringEngineGlobal_AfterEventChange;
            // The view model has to exist before the NavigateToView calls below, because
            // NavigateToView calls NavigateMainFrame on it.
            this._mainWindowViewModel = new MainWindowViewModel();
            ScoringEngineGlobal.AttachMainWindowView(this);
            ScoringEngineGlobal.AttachMainWindowViewModel(this._mainWindowViewModel);
            this.DataContext = this._mainWindowViewModel;
            this._reportView = new ReportView();
            ScoringEngineGlobal.ReportViewModel.DisplayEventSponsorSheetReport(0, true, null);
            // Preloads the cached views with isAutomaticLoad true: each is built and attached
            // through its getter and put in the main frame, but its NavigateTo is not called.
            // Because the types differ, each call replaces the previous page: GPS becomes current,
            // then gets NavigateAway when Practice takes over, and Practice gets the same when
            // Race takes over.
            NavigateToView(this.GPSView, null, true);
            NavigateToView(this.PracticeView, null, true);
            NavigateToView(this.RaceView, null, true);
            // The GPS view is also placed in HiddenFrame. Once the timers are running, HomeView is
            // navigated to as a real navigation, so RaceView receives NavigateAway and HomeView
            // receives NavigateTo(null).
            this.HiddenFrame.Navigate(this.GPSView);
            ScoringEngineGlobal.StartTimers();
            NavigateToView(new HomeView(), null, false);
        }

        /// <summary>
        /// Shows the wait cursor, then refreshes or replaces the current page, then restores the
        /// cursor. If the current page has the same type as the new one, the existing page is
        /// refreshed and the passed instance is dropped without reaching the frame. For example, a
        /// second Home request builds a new HomeView, but only the existing HomeView's RefreshTo
        /// runs.
        /// </summary>
        private void NavigateToView(IScoringEngineView page, object viewNavigationOptions, bool isAutomaticLoad)
        {
            //Wait Cursor
            this.ScoringEngineGlobal_WaitingRequest(this, null);
            // Runs before the type comparison, so it happens on refreshes as well as on page
            // changes.
            ScoringEngineGlobal.OnReportNavigation(false);
            if (this._currentPage != null && this._currentPage.GetType() == page.GetType())
            {
                this._currentPage.RefreshTo();
            }
            else
            {
                if (this._currentPage != null)
                {
                    this._currentPage.NavigateAway();
                }
                this._currentPage = page;
                // Preloads skip NavigateTo, so a view can be built and placed in the frame without
                // being activated.
                if (this._currentPage != null && !isAutomaticLoad)
                {
                    this._currentPage.NavigateTo(viewNavigationOptions);
                }
                this._mainWindowViewModel.NavigateMainFrame(page);
            }
            //Default Cursor
            this.ScoringEngineGlobal_AvailableRequest(this, null);
        }
        /// <summary>
        /// Only the report view is passed here. showReportsOverlay goes to NavigateReportFrame
        /// unchanged, and unlike NavigateToView there is no _currentPage bookkeeping and no page
        /// hooks are called.
        /// </summary>
        private void NavigateToReport(IScoringEngineView page, bool showReportsOverlay)
        {
            //Wait Cursor
            ScoringEngineGlobal_WaitingRequest(this, null);
            this._mainWindowViewModel.NavigateReportFrame(page, showReportsOverlay);
            //Default Cursor
            ScoringEngineGlobal_AvailableRequest(this, null);
        }

        /// <summary>
        /// ClearCachedData drops cached culture and time-zone data so later local-time conversions
        /// use the new clock settings. The decoder UTC adjustments are then reset; the ?. skips
        /// that step when no decoder manager exists.
        /// </summary>
        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            CultureInfo.CurrentCulture.ClearCachedData();
            ScoringEngineGlobal.DecoderManager?.ResetDecoderUTCAdjustments();
        }

        /// <summary>
        /// Removes every subscription made in the constructor, including this handler.
        /// ScoringEngineGlobal's events are static, so handlers left attached would keep this
        /// window reachable and keep being called after it closes.
        /// </summary>
        private void MainWindowView_Closed(object sender, EventArgs e)
        {
            if (OperatingSystem.IsWindows())
            {
                Microsoft.Win32.SystemEvents.TimeChanged -= SystemEvents_TimeChanged;
            }
            this.Closed -= MainWindowView_Closed;
            ScoringEngineGlobal.MinimizeRequest -= ScoringEngineGlobal_MinimizeRequest;
            ScoringEngineGlobal.MaximizeRestoreRequest -= ScoringEngineGlobal_MaximizeRestoreRequest;
            ScoringEngineGlobal.FullScreenRequest -= ScoringEngineGlobal_FullScreenRequest;
            ScoringEngineGlobal.ClosingRequest -= ScoringEngineGlobal_ClosingRequest;
            ScoringEngineGlobal.ViewNavigation -= ScoringEngineGlobal_ViewNavigation;
            ScoringEngineGlobal.ReportNavigation -= ScoringEngineGlobal_ReportNavigation;
            ScoringEngineGlobal.WaitingRequest -= ScoringEngineGlobal_WaitingRequest;
            ScoringEngineGlobal.AvailableRequest -= ScoringEngineGlobal_AvailableRequest;
            ScoringEngineGlobal.InformationMessageRequest -= ScoringEngineGlobal_InformationMessageRequest;
            ScoringEngineGlobal.WarningMessageRequest -= ScoringEngineGlobal_WarningMessageRequest;
            ScoringEngineGlobal.ErrorMessageRequest -= ScoringEngineGlobal_ErrorMessageRequest;
            ScoringEngineGlobal.OpenBrowser -= ScoringEngineGlobal_OpenBrowser;
            ScoringEngineGlobal.CultureChange -= ScoringEngineGlobal_CultureChange;
            ScoringEngineGlobal.BeforeTrackChange -= ScoringEngineGlobal_BeforeTrackChange;
            ScoringEngineGlobal.AfterTrackChange -= ScoringEngineGlobal_AfterTrackChange;
            ScoringEngineGlobal.BeforeEventChange -= ScoringEngineGlobal_BeforeEventChange;
            ScoringEngineGlobal.AfterEventChange -= ScoringEngineGlobal_AfterEventChange;
        }

        /// <summary>
        /// F2 to F4 play the custom sounds and F5 to F7 speak the custom announcements, each only
        /// when its flag is set. These keys are never forwarded to OnKeyPressed, even when the flag
        /// is false. Every other key is forwarded, and e.Handled is never set here.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (ScoringEngineGlobal.CustomSounds1)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(ViewModel.SoundPlayer.SoundPlayerSelection.CustomSounds1);
                    }
                    break;
                case Key.F3:
                    if (ScoringEngineGlobal.CustomSounds2)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(ViewModel.SoundPlayer.SoundPlayerSelection.CustomSounds2);
                    }
                    break;
                case Key.F4:
                    if (ScoringEngineGlobal.CustomSounds3)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(ViewModel.SoundPlayer.SoundPlayerSelection.CustomSounds3);
                    }
                    break;
                case Key.F5:
                    if (ScoringEngineGlobal.IsCustomAnnouncement1Announced)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(ScoringEngineGlobal.CustomAnnouncement1);
                    }
                    break;
                case Key.F6:
                    if (ScoringEngineGlobal.IsCustomAnnouncement2Announced)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(ScoringEngineGlobal.CustomAnnouncement2);
                    }
                    break;
                case Key.F7:
                    if (ScoringEngineGlobal.IsCustomAnnouncement3Announced)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(ScoringEngineGlobal.CustomAnnouncement3);
                    }
                    break;
                default:
                    ScoringEngineGlobal.OnKeyPressed(e);
                    break;
            }
        }

        private void ScoringEngineGlobal_MinimizeRequest(object sender, EventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Normal goes to Maximized with a single border; any other state, including Minimized,
        /// goes back to Normal with WindowStyle.None. IsMaximized is updated here and again by
        /// Window_StateChanged.
        /// </summary>
        private void ScoringEngineGlobal_MaximizeRestoreRequest(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this._mainWindowViewModel.IsMaximized = true;
            }
            else
            {
                this.WindowState = WindowState.Normal;
                this.WindowStyle = WindowStyle.None;
                this._mainWindowViewModel.IsMaximized = false;
            }
        }

        /// <summary>
        /// The state is set to Normal before the style changes and then set to Maximized, so a
        /// window that is already maximized is maximized again with the borderless style applied.
        /// In WPF, a borderless maximized window covers the whole screen.
        /// </summary>
        private void ScoringEngineGlobal_FullScreenRequest(object sender, EventArgs e)
        {
            this.WindowState = WindowState.Normal;
            this.WindowStyle = WindowStyle.None;
            this.WindowState = WindowState.Maximized;
            this._mainWindowViewModel.IsMaximized = true;
            ScoringEngineGlobal.IsFullScreen = true;
        }

        private void ScoringEngineGlobal_ClosingRequest(object sender, EventArgs e)
        {
            this.CloseTorteRex();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled here unless CloseTorteRex has already begun shutting down, so
            // the window never closes on its own.
            // CloseTorteRex decides whether to shut down, and it ends the program through
            // Application.Current.Shutdown instead of letting this window close.
            if (this._isClosing)
            {
                return;
            }
            // If CloseTorteRex returns early because practice or a race is running, the window
            // stays open because this close has already been cancelled.
            e.Cancel = true;
            this.CloseTorteRex();
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the event carries any other argument
        /// type. GPS, Practice and Race reuse their cached instances; other types get a new
        /// instance each time, which NavigateToView drops when that page type is already showing.
        /// Enum values not listed here do nothing.
        /// </summary>
        private void ScoringEngineGlobal_ViewNavigation(object sender, EventArgs e)
        {
            ViewNavigationArguments args = (ViewNavigationArguments)e;
            switch (args.ScoringEngineViewType)
            {
                case ViewModel.Enums.ScoringEngineViewType.Decoder:
                    this.NavigateToView(new DecoderView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.GPS:
                    this.NavigateToView(this.GPSView, args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.FenteTo:
                    this.NavigateToView(new FenteToView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Alvedor:
                    this.NavigateToView(new AlvedorView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.DeviceCenter:
                    // Picks ServiceClientView when IsChild is true and DeviceCenterView when it is
                    // false. IsChild is read twice, so the two checks rely on it not changing
                    // between them.
                    if (ScoringEngineGlobal.IsChild)
                    {
                        this.NavigateToView(new ServiceClientView(), args.ViewNavigationOptions, false);
                    }
                    if (!ScoringEngineGlobal.IsChild)
                    {
                        this.NavigateToView(new DeviceCenterView(), args.ViewNavigationOptions, false);
                    }
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Editor:
                    this.NavigateToView(new EditorView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Data:
                    this.NavigateToView(new DataView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Settings:
                    this.NavigateToView(new SettingsView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Help:
                    this.NavigateToView(new HelpView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Home:
                    this.NavigateToView(new HomeView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Tracks:
                    this.NavigateToView(new TrackView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Classes:
                    this.NavigateToView(new RaceClassView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Events:
                    this.NavigateToView(new EventView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Drivers:
                    this.NavigateToView(new DriverView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Practice:
                    this.NavigateToView(this.PracticeView, args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Schedule:
                    this.NavigateToView(new ScheduleView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Race:
                    this.NavigateToView(this.RaceView, args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Series:
                    this.NavigateToView(new SeriesView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.TimeTable:
                    this.NavigateToView(new EventTimeTableView(), args.ViewNavigationOptions, false);
                    break;
                case ViewModel.Enums.ScoringEngineViewType.Weather:
                    this.NavigateToView(new WeatherView(), args.ViewNavigationOptions, false);
                    break;
            }
        }

        /// <summary>
        /// Always targets ReportView through its getter, which builds a new report view if
        /// CloseTorteRex has cleared the field.
        /// </summary>
        private void ScoringEngineGlobal_ReportNavigation(object sender, EventArgs e)
        {
            ReportNavigationArguments args = (ReportNavigationArguments)e;
            this.NavigateToReport(this.ReportView, args.ShowReportsOverlay);
            this.ScoringEngineGlobal_AvailableRequest(this, null);
        }

        /// <summary>
        /// OverrideCursor applies to the whole application and takes priority over per-element
        /// cursors. Calls do not nest: one AvailableRequest clears it no matter how many waiting
        /// requests came before.
        /// </summary>
        private void ScoringEngineGlobal_WaitingRequest(object sender, EventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        }

        /// <summary>
        /// Setting null returns cursor control to the individual elements.
        /// </summary>
        private void ScoringEngineGlobal_AvailableRequest(object sender, EventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// IsShowingModalWindow lets only one box show at a time: a request that arrives while a
        /// box is open is dropped, not queued. MessageBox.Show blocks until the box is dismissed,
        /// and then the flag is cleared. The warning and error handlers below follow the same
        /// pattern.
        /// </summary>
        private void ScoringEngineGlobal_InformationMessageRequest(object sender, EventArgs e)
        {
            if (!ScoringEngineGlobal.IsShowingModalWindow)
            {
                ScoringEngineGlobal.IsShowingModalWindow = true;
                ModalMessageArguments args = (ModalMessageArguments)e;
                MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                ScoringEngineGlobal.IsShowingModalWindow = false;
            }
        }

        private void ScoringEngineGlobal_WarningMessageRequest(object sender, EventArgs e)
        {
            if (!ScoringEngineGlobal.IsShowingModalWindow)
            {
                ScoringEngineGlobal.IsShowingModalWindow = true;
                ModalMessageArguments args = (ModalMessageArguments)e;
                MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                ScoringEngineGlobal.IsShowingModalWindow = false;
            }
        }

        private void ScoringEngineGlobal_ErrorMessageRequest(object sender, EventArgs e)
        {
            if (!ScoringEngineGlobal.IsShowingModalWindow)
            {
                ScoringEngineGlobal.IsShowingModalWindow = true;
                ModalMessageArguments args = (ModalMessageArguments)e;
                MessageBox.Show(this, args.Message, args.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                ScoringEngineGlobal.IsShowingModalWindow = false;
            }
        }

        /// <summary>
        /// The URL is handed to BrowserHelper without any checking here.
        /// </summary>
        private void ScoringEngineGlobal_OpenBrowser(object sender, EventArgs e)
        {
            OpenBrowserEventArgs args = (OpenBrowserEventArgs)e;
            BrowserHelper.NavigateWithDefaultBrowser(args.URL);
        }

        /// <summary>
        /// Only the thread that runs this handler gets the new culture and UI culture; other
        /// threads keep their own culture.
        /// </summary>
        void ScoringEngineGlobal_CultureChange(object sender, EventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = ScoringEngineGlobal.CultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ScoringEngineGlobal.CultureInfo;
        }

        /// <summary>
        /// For each cached view: if it is the current page, _currentPage is cleared first so the
        /// next NavigateToView does not call NavigateAway on it. The view is then closed, its field
        /// is set to null and null is attached in place of its view model. The report view is left
        /// in place.
        /// </summary>
        private void ScoringEngineGlobal_BeforeTrackChange(object sender, EventArgs e)
        {
            if (this._practiceView is not null)
            {
                if (object.ReferenceEquals(this._currentPage, this._practiceView))
                {
                    this._currentPage = null;
                }
                this._practiceView.Close();
                this._practiceView = null;
                ScoringEngineGlobal.AttachPracticeViewModel(null);
            }
            if (this._raceView is not null)
            {
                if (object.ReferenceEquals(this._currentPage, this._raceView))
                {
                    this._currentPage = null;
                }
                this._raceView.Close();
                this._raceView = null;
                ScoringEngineGlobal.AttachRaceViewModel(null);
            }
            if (this._gpsView is not null)
            {
                if (object.ReferenceEquals(this._currentPage, this._gpsView))
                {
                    this._currentPage = null;
                }
                this._gpsView.Close();
                this._gpsView = null;
                ScoringEngineGlobal.AttachGPSViewModel(null);
            }
        }

        private void ScoringEngineGlobal_AfterTrackChange(object sender, EventArgs e)
        {
            // The practice and race views are rebuilt after a track change, and a new GPS view is
            // created through the GPSView getter and placed back in the hidden frame.
            if (this._practiceView is null)
            {
                this._practiceView = new PracticeView();
                ScoringEngineGlobal.AttachPracticeViewModel(this._practiceView.PracticeViewModel);
            }
            if (this._raceView is null)
            {
                this._raceView = new RaceView();
                ScoringEngineGlobal.AttachRaceViewModel(this._raceView.RaceViewModel);
            }
            // Reading GPSView builds and attaches a new GPS view because BeforeTrackChange left
            // _gpsView null. None of the rebuilt views is put in the main frame here, so they
            // appear only on the next navigation to them.
            this.HiddenFrame.Navigate(this.GPSView);
        }

        /// <summary>
        /// An event change discards only the race view; the practice and GPS views are kept.
        /// </summary>
        private void ScoringEngineGlobal_BeforeEventChange(object sender, EventArgs e)
        {
            if (this._raceView is not null)
            {
                if (object.ReferenceEquals(this._currentPage, this._raceView))
                {
                    this._currentPage = null;
                }
                this._raceView.Close();
                this._raceView = null;
                ScoringEngineGlobal.AttachRaceViewModel(null);
            }
        }

        /// <summary>
        /// Rebuilds and attaches the race view discarded by BeforeEventChange, without navigating
        /// to it.
        /// </summary>
        private void ScoringEngineGlobal_AfterEventChange(object sender, EventArgs e)
        {
            if (this._raceView is null)
            {
                this._raceView = new RaceView();
                ScoringEngineGlobal.AttachRaceViewModel(this._raceView.RaceViewModel);
            }
        }

        /// <summary>
        /// DragMove throws InvalidOperationException if the left button is not down, so it is only
        /// called while the button is pressed.
        /// </summary>
        private void WindowTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void WindowTitleBar_MouseEnter(object sender, MouseEventArgs e)
        {
            this._mouseOverTitleBar = true;
        }

        private void WindowTitleBar_MouseLeave(object sender, MouseEventArgs e)
        {
            this._mouseOverTitleBar = false;
        }

        /// <summary>
        /// Double-clicks anywhere in the window raise this event; the title bar flag limits the
        /// toggle to the title bar. The view model's maximize/restore handler is called directly
        /// with a null parameter.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this._mouseOverTitleBar)
            {
                this._mainWindowViewModel.maximizeRestoreCommand_OnExecuting(null);
            }
        }

        /// <summary>
        /// Keeps IsMaximized in step with changes made by the system as well as by this code. Any
        /// state other than Normal counts as maximized, so minimizing also sets IsMaximized to
        /// true.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                this._mainWindowViewModel.IsMaximized = false;
            }
            else
            {
                this._mainWindowViewModel.IsMaximized = true;
            }
        }

        /// <summary>
        /// Practice is checked first, then the race; either check shows an error and returns,
        /// leaving the window open. Otherwise the window is hidden, the application is closed
        /// through ScoringEngineGlobal, the current page and every cached view are released, and
        /// the program shuts down.
        /// </summary>
        private void CloseTorteRex()
        {
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Closing TorteRex", "You can not close TorteRex while Practice is running");
                return;
            }
            if (ScoringEngineGlobal.IsRaceRunning)
            {
                ScoringEngineGlobal.ShowErrorMessage("Closing TorteRex", "You can not close TorteRex while a Race is running");
                return;
            }
            this.Hide();
            ScoringEngineGlobal.CloseApplication();
            //Let Main Views Free Timers
            if (this._currentPage is not null)
            {
                // The current page can be one of the cached views. In that case it gets
                // NavigateAway here and is then closed in the blocks below.
                this._currentPage.NavigateAway();
            }
            if (this._practiceView is not null)
            {
                this._practiceView.Close();
                this._practiceView = null;
                ScoringEngineGlobal.AttachPracticeViewModel(null);
            }
            if (this._raceView is not null)
            {
                this._raceView.Close();
                this._raceView = null;
                ScoringEngineGlobal.AttachRaceViewModel(null);
            }
            if (this._gpsView is not null)
            {
                this._gpsView.Close();
                this._gpsView = null;
                ScoringEngineGlobal.AttachGPSViewModel(null);
            }
            if (this._reportView is not null)
            {
                this._reportView.Close();
                this._reportView = null;
            }
            // Shutdown closes this window through Closing. The flag set here lets Window_Closing
            // pass that close without running this logic again.
            this._isClosing = true;
            Application.Current.Shutdown();
        }

    }
}
