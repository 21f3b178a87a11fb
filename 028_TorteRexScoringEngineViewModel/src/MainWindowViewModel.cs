/*
 * Backs the main window through data binding. Most properties pass shared state on
 * ScoringEngineGlobal straight through, and a few keep their own backing fields that raise a
 * change notification only when the value differs. The constructor seeds defaults and subscribes
 * to the global object and to the decoder, cloud, CalneVo, broadcast, weather and Alvedor workers,
 * plus either the client worker or the device centre manager. It then runs the status handlers
 * once so the title-bar icons start from the current state. Most handlers post their work to the
 * application dispatcher and turn worker status into icon states, status-bar colours or property
 * notifications. Cloud replies drive the blinking software-update prompt and the plan check, which
 * can rewrite the registration key and force the application to close, while child promotion
 * unsubscribes everything before the switch and resubscribes after it.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Cloud.Objects.Enums;
using TorteRex.Cloud.Objects.EventArguments;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType;
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent;
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.Alvedor.Broadcasting;
using TorteRex.Alvedor.Broadcasting.Enums;
using TorteRex.Alvedor.Broadcasting.Interfaces;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.TimeTable;
using TorteRex.TimingEngine.Enums;
using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Event = TorteRex.ScoringEngine.Model.Event;
using Round = TorteRex.ScoringEngine.Model.Round;
using Race = TorteRex.ScoringEngine.Model.Race;
using Timer = System.Timers.Timer;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// This view model drives the main window. It shows the status icons for the decoder, live
    /// media, Alvedor and device centre, colours the status bar by flag, handles update and
    /// licence checks, and holds the navigation and toggle commands.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Within this class only UpdateBackgroundColor writes it, through the property, so
        /// bindings see each change of mode or login state.
        /// </summary>
        private string _backgroundColor;
        private bool _isMaximized;
        private object _mainFrameUri;
        private object _reportFrameUri;

        /// <summary>
        /// Stays false until CheckForSoftwareUpdate finds a newer online version; after that it
        /// stays true for the life of the view model, because nothing here sets it back.
        /// </summary>
        private bool _softwareUpdateButtonVisible;
        /// <summary>
        /// Flipped on every blink-timer tick while the button itself stays visible, so the button
        /// image flashes on and off.
        /// </summary>
        private bool _softwareUpdateButtonImageVisible;

        /// <summary>
        /// Keeps the automatic update prompt to one showing per view model. Both
        /// CheckForSoftwareUpdate and the timer handler set it before calling
        /// ShowSoftwareUpdateInformationMessage, so a second trigger that arrives while the first
        /// prompt is still open does not open another. The manual update command ignores it.
        /// </summary>
        private bool _softwareUpdateDialogShown;
        /// <summary>
        /// Built from the online reply in CheckForSoftwareUpdate and printed in the prompt text.
        /// </summary>
        private Version _softwareUpdateVersion;
        /// <summary>
        /// Assigned before its null check in CheckForSoftwareUpdate, so a reply without a URL still
        /// overwrites an earlier value, even though the method then returns.
        /// </summary>
        private string _softwareUpdateDownloadURL;

        /// <summary>
        /// Stays null unless a newer version was found and the follow-up version request returned
        /// an expiration date; while it is null the prompt shows no expiry warning.
        /// </summary>
        private DateTime? _expirationDate;

        /// <summary>
        /// Created stopped in Initialize and started by CheckForSoftwareUpdate once an update is
        /// found. Nothing in this class stops it after that.
        /// </summary>
        private Timer _softwareUpdateBlinkTimer;

        /// <summary>
        /// Bound flag for access keys. It starts true and is kept as the opposite of IsModalVisible
        /// by that property's setter.
        /// </summary>
        private bool _isAccessTextEnabled;

        /// <summary>
        /// Initialize seeds it with the same string that StatusBarBackgroundColorChange uses in its
        /// default idle case, so the bar already looks idle before the first flag or running event
        /// arrives.
        /// </summary>
        private string _statusBarBackgroundColor;
        private bool _isModalVisible;
        private bool _isReportVisible;

        /// <summary>
        /// Each icon field is written only through its property by dedicated handlers: decoder
        /// status, the combined broadcast/cloud/CalneVo check, Alvedor status, and the device
        /// centre or client worker depending on mode.
        /// </summary>
        private TitleBarIconStatus _decoderTitleBarIconStatus;
        /// <summary>
        /// This one combines three workers; CloudBroadcastCalneVoWorkerStatusChanged reduces them
        /// to On or Off.
        /// </summary>
        private TitleBarIconStatus _fenteToTitleBarIconStatus;
        private TitleBarIconStatus _alvedorTitleBarIconStatus;
        private TitleBarIconStatus _deviceCenterTitleBarIconStatus;

        public string BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    NotifyPropertyChanged("BackgroundColor");
                }
            }
        }

        /// <summary>
        /// The setter also raises notifications for WindowBorderThickness and LowerRightGridWidth.
        /// Both getters derive from _isMaximized and have no setters of their own, so without these
        /// extra notifications the border and the lower-right grid would keep stale sizes after a
        /// maximize or restore.
        /// </summary>
        public bool IsMaximized
        {
            get
            {
                return _isMaximized;
            }
            set
            {
                if (_isMaximized != value)
                {
                    _isMaximized = value;
                    NotifyPropertyChanged("IsMaximized");
                    NotifyPropertyChanged("WindowBorderThickness");
                    NotifyPropertyChanged("LowerRightGridWidth");
                }
            }
        }

        /// <summary>
        /// Gives 5 when maximized and 0 otherwise. Its notification comes only from the IsMaximized
        /// setter.
        /// </summary>
        public long WindowBorderThickness
        {
            get
            {
                if (_isMaximized)
                {
                    return 5;
                }

                return 0;
            }
        }

        /// <summary>
        /// The comparison is between object references, so assigning the same page instance again
        /// raises nothing. A distinct but equal page object does raise a notification and reloads
        /// the frame.
        /// </summary>
        public object MainFrameUri
        {
            get
            {
                return _mainFrameUri;
            }
            set
            {
                if (value != _mainFrameUri)
                {
                    _mainFrameUri = value;
                    NotifyPropertyChanged("MainFrameUri");
                }
            }
        }

        /// <summary>
        /// Same reference comparison as MainFrameUri. NavigateReportFrame is the only writer inside
        /// this class.
        /// </summary>
        public object ReportFrameUri
        {
            get
            {
                return _reportFrameUri;
            }
            set
            {
                if (value != _reportFrameUri)
                {
                    _reportFrameUri = value;
                    NotifyPropertyChanged("ReportFrameUri");
                }
            }
        }

        /// <summary>
        /// Recomputed from the global edition on every read. Nothing in this class raises a
        /// notification for it, so a binding reads it once unless the view refreshes it another
        /// way.
        /// </summary>
        public string ProductTypeDisplay
        {
            get
            {
                return DisplayHelper.SoftwareEditionAbbreviationDisplay(ScoringEngineGlobal.SoftwareEdition);
            }
        }

        public string VersionNumberWithRevisionIfNotZero
        {
            get
            {
                return ScoringEngineGlobal.VersionNumberWithRevisionIfNotZero;
            }
        }

        public string ProcessEnvironment
        {
            get
            {
                return ScoringEngineGlobal.ProcessEnvironment;
            }
        }

        /// <summary>
        /// Text appears only in child mode. It is refreshed by NotifyAll and by the after-promotion
        /// handler, which covers the switch into child mode.
        /// </summary>
        public string FeatureText
        {
            get
            {
                if (ScoringEngineGlobal.IsChild)
                {
                    return "CHILD MODE ";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike FeatureText, no notification for this property is raised anywhere in this class.
        /// </summary>
        public string SupportModeText
        {
            get
            {
                if (ScoringEngineGlobal.IsSupportMode)
                {
                    return "SUPPORT MODE";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// NavigateMainFrame and NavigateReportFrame set these global flags to true, but this class
        /// raises their notifications only in NotifyAll. Navigation alone does not refresh these
        /// bindings.
        /// </summary>
        public bool ShowTitleMenus
        {
            get
            {
                return ScoringEngineGlobal.ShowTitleMenus;
            }
        }
        public bool ShowTopMenus
        {
            get
            {
                return ScoringEngineGlobal.ShowTopMenus;
            }
        }

        public bool SoftwareUpdateButtonVisible
        {
            get
            {
                return _softwareUpdateButtonVisible;
            }
            set
            {
                if (_softwareUpdateButtonVisible != value)
                {
                    _softwareUpdateButtonVisible = value;
                    NotifyPropertyChanged("SoftwareUpdateButtonVisible");
                }
            }
        }
        public bool SoftwareUpdateButtonImageVisible
        {
            get
            {
                return _softwareUpdateButtonImageVisible;
            }
            set
            {
                if (_softwareUpdateButtonImageVisible != value)
                {
                    _softwareUpdateButtonImageVisible = value;
                    NotifyPropertyChanged("SoftwareUpdateButtonImageVisible");
                }
            }
        }

        /// <summary>
        /// Notified after child promotion, together with FeatureText.
        /// </summary>
        public bool IsChild
        {
            get
            {
                return ScoringEngineGlobal.IsChild;
            }
        }

        /// <summary>
        /// Returns false on each of three missing cases: no manager, no connection list, or an
        /// empty list. For example, a manager whose list holds two connections gives true here and
        /// 2 from DeviceCenterDeviceConnections.
        /// </summary>
        public bool IsDeviceCenterDeviceConnectionsVisible
        {
            get
            {
                if (ScoringEngineGlobal.DeviceCenterManager == null)
                {
                    return false;
                }

                if (ScoringEngineGlobal.DeviceCenterManager.DeviceConnections == null)
                {
                    return false;
                }

                if (ScoringEngineGlobal.DeviceCenterManager.DeviceConnections.Count == 0)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Returns 0 for a missing manager or list, otherwise the list count. This property and the
        /// visibility flag above are refreshed together by DeviceCenterManager_ConnectionsChanged,
        /// which is subscribed only in non-child mode when a manager exists.
        /// </summary>
        public long DeviceCenterDeviceConnections
        {
            get
            {
                if (ScoringEngineGlobal.DeviceCenterManager == null)
                {
                    return 0;
                }

                if (ScoringEngineGlobal.DeviceCenterManager.DeviceConnections == null)
                {
                    return 0;
                }

                return ScoringEngineGlobal.DeviceCenterManager.DeviceConnections.Count;
            }
        }

        /// <summary>
        /// Refreshed when the global SettingsChange event fires.
        /// </summary>
        public DriverDisplayType DriverDisplayType
        {
            get
            {
                return ScoringEngineGlobal.DriverDisplayType;
            }
        }

        /// <summary>
        /// Refreshed by NotifyAll. CheckForPlanTypeUpdate changes Account.RegistrationKey on the
        /// same shared object but raises no notification for Account.
        /// </summary>
        public Account Account
        {
            get
            {
                return ScoringEngineGlobal.Account;
            }
        }

        /// <summary>
        /// Written only by StatusBarBackgroundColorChange, besides the seed value set in
        /// Initialize.
        /// </summary>
        public string StatusBarBackgroundColor
        {
            get
            {
                return _statusBarBackgroundColor;
            }
            set
            {
                if (_statusBarBackgroundColor != value)
                {
                    _statusBarBackgroundColor = value;
                    NotifyPropertyChanged("StatusBarBackgroundColor");
                }
            }
        }

        /// <summary>
        /// These Selected* pass-throughs have no notifications of their own. NotifyAll refreshes
        /// them as a group when RefreshEventSettings fires.
        /// </summary>
        public Track SelectedTrack
        {
            get
            {
                return ScoringEngineGlobal.SelectedTrack;
            }
        }
        public Event SelectedEvent
        {
            get
            {
                return ScoringEngineGlobal.SelectedEvent;
            }
        }
        public Round SelectedRound
        {
            get
            {
                return ScoringEngineGlobal.SelectedRound;
            }
        }
        public Race SelectedRace
        {
            get
            {
                return ScoringEngineGlobal.SelectedRace;
            }
        }
        public string SelectedRaceName
        {
            get
            {
                return ScoringEngineGlobal.SelectedRaceName;
            }
        }
        public string SelectedRaceInformation
        {
            get
            {
                return ScoringEngineGlobal.SelectedRaceInformation;
            }
        }
        public string SelectedRaceColor
        {
            get
            {
                return ScoringEngineGlobal.SelectedRaceColor;
            }
        }

        /// <summary>
        /// Notified both on ViewNavigation and in NotifyAll.
        /// </summary>
        public ScoringEngineViewType CurrentScoringEngineViewType
        {
            get
            {
                return ScoringEngineGlobal.CurrentScoringEngineViewType;
            }
        }

        /// <summary>
        /// StatusBarBackgroundColorChange reads this and IsRaceRunning through these getters. Each
        /// value therefore comes live from the global when the colour is computed, not from the
        /// last notification.
        /// </summary>
        public bool IsPracticeRunning
        {
            get
            {
                return ScoringEngineGlobal.IsPracticeRunning;
            }
        }
        public bool IsRaceRunning
        {
            get
            {
                return ScoringEngineGlobal.IsRaceRunning;
            }
        }

        public bool IsAccessTextEnabled
        {
            get
            {
                return _isAccessTextEnabled;
            }
            set
            {
                if (_isAccessTextEnabled != value)
                {
                    _isAccessTextEnabled = value;
                    NotifyPropertyChanged("IsAccessTextEnabled");
                }
            }
        }

        /// <summary>
        /// Setting it also sets IsAccessTextEnabled to the opposite value: showing a modal disables
        /// access keys and hiding it turns them back on. Both happen only when the value actually
        /// changes.
        /// </summary>
        public bool IsModalVisible
        {
            get
            {
                return _isModalVisible;
            }
            set
            {
                if (_isModalVisible != value)
                {
                    _isModalVisible = value;
                    NotifyPropertyChanged("IsModalVisible");

                    IsAccessTextEnabled = !value;
                }
            }
        }

        /// <summary>
        /// Set by NavigateReportFrame from its showReportsOverlay argument.
        /// </summary>
        public bool IsReportVisible
        {
            get
            {
                return _isReportVisible;
            }
            set
            {
                if (_isReportVisible != value)
                {
                    _isReportVisible = value;
                    NotifyPropertyChanged("IsReportVisible");
                }
            }
        }

        /// <summary>
        /// Pass-through with no notification raised in this class.
        /// </summary>
        public TimeTableWorker TimeTableWorker
        {
            get
            {
                return ScoringEngineGlobal.TimeTableWorker;
            }
        }

        /// <summary>
        /// Either broadcaster running counts as broadcasting. The Alvedor worker may be null, and
        /// null counts as off.
        /// </summary>
        public bool IsBroadcastEnabled
        {
            get
            {
                // BroadcastWorker is dereferenced without a null check here, so it must exist
                // whenever this getter is read. The Alvedor worker below is null-tolerant.
                if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
                {
                    return true;
                }

                if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting ?? false)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// An inactive cloud worker always reads as off. An active one counts as syncing for any
        /// SyncSpeed above 1: with ToggleSyncDataCommand switching between 1 and 5, speed 5 gives
        /// true and speed 1 gives false. The property is re-read when SyncSpeedUpdate fires.
        /// </summary>
        public bool IsDataSyncEnabled
        {
            get
            {
                if (ScoringEngineGlobal.CloudWorker.IsActive == false)
                {
                    return false;
                }

                if (ScoringEngineGlobal.CloudWorker.SyncSpeed > 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The setter writes the global and raises a notification every time, with no equality
        /// check. ScoringEngineGlobal_SoundEffectsChange raises the same notification when the
        /// global event fires.
        /// </summary>
        public bool IsSoundEnabled
        {
            get
            {
                return ScoringEngineGlobal.IsSoundEnabled;
            }
            set
            {
                ScoringEngineGlobal.IsSoundEnabled = value;
                NotifyPropertyChanged("IsSoundEnabled");
            }
        }

        /// <summary>
        /// Same pattern as IsSoundEnabled: the setter notifies unconditionally, and
        /// ScoringEngineGlobal_AnnouncerChange notifies on the global event.
        /// </summary>
        public bool IsAnnouncerEnabled
        {
            get
            {
                return ScoringEngineGlobal.IsAnnouncerEnabled;
            }
            set
            {
                ScoringEngineGlobal.IsAnnouncerEnabled = value;
                NotifyPropertyChanged("IsAnnouncerEnabled");
            }
        }

        /// <summary>
        /// The setter does not clamp. The 1 to 20 range is enforced only by ZoomInCommand and
        /// ZoomOutCommand, so a value set elsewhere can lie outside it.
        /// </summary>
        public long DisplayZoom
        {
            get
            {
                return ScoringEngineGlobal.DisplayZoom;
            }
            set
            {
                ScoringEngineGlobal.DisplayZoom = value;
                NotifyPropertyChanged("DisplayZoom");
            }
        }

        /// <summary>
        /// The three weather properties are refreshed together by WeatherWorker_WeatherChanged.
        /// </summary>
        public string CurrentWeatherFontAwesomeIcon
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherFontAwesomeIcon;
            }
        }
        public string CurrentWeatherForecast
        {
            get
            {
                return ScoringEngineGlobal.WeatherWorker.CurrentWeatherForecast;
            }
        }
        /// <summary>
        /// A display type that matches neither case falls back to the Fahrenheit text. The number
        /// is inserted by string interpolation, so it is formatted with the current culture.
        /// </summary>
        public string CurrentWeatherTemperature
        {
            get
            {
                switch (ScoringEngineGlobal.TemperatureDisplayType)
                {
                    case TemperatureDisplayType.Fahrenheit:
                        {
                            return $"{ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesFahrenheit}°F";
                        }
                    case TemperatureDisplayType.Celsius:
                        {
                            return $"{ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesCelsius}°C";
                        }
                    default:
                        {
                            return $"{ScoringEngineGlobal.WeatherWorker.CurrentWeatherTemperatureDegreesFahrenheit}°F";
                        }
                }
            }
        }

        /// <summary>
        /// Gives 0 when maximized and 20 otherwise, and is notified through the IsMaximized setter.
        /// </summary>
        public int LowerRightGridWidth
        {
            get
            {
                if (_isMaximized)
                {
                    return 0;
                }
                else
                {
                    return 20;
                }
            }
        }

        /// <summary>
        /// Set only by DecoderManager_StatusChanged, which maps the four decoder statuses to icon
        /// states.
        /// </summary>
        public TitleBarIconStatus DecoderTitleBarIconStatus
        {
            get
            {
                return _decoderTitleBarIconStatus;
            }
            set
            {
                if (_decoderTitleBarIconStatus != value)
                {
                    _decoderTitleBarIconStatus = value;
                    NotifyPropertyChanged("DecoderTitleBarIconStatus");
                }
            }
        }
        /// <summary>
        /// Set only by CloudBroadcastCalneVoWorkerStatusChanged.
        /// </summary>
        public TitleBarIconStatus FenteToTitleBarIconStatus
        {
            get
            {
                return _fenteToTitleBarIconStatus;
            }
            set
            {
                if (_fenteToTitleBarIconStatus != value)
                {
                    _fenteToTitleBarIconStatus = value;
                    NotifyPropertyChanged("FenteToTitleBarIconStatus");
                }
            }
        }
        /// <summary>
        /// Set only by AlvedorBroadcastStatusChanged.
        /// </summary>
        public TitleBarIconStatus AlvedorTitleBarIconStatus
        {
            get
            {
                return _alvedorTitleBarIconStatus;
            }
            set
            {
                if (_alvedorTitleBarIconStatus != value)
                {
                    _alvedorTitleBarIconStatus = value;
                    NotifyPropertyChanged("AlvedorTitleBarIconStatus");
                }
            }
        }
        /// <summary>
        /// It has two sources. In child mode the constructor and the client-worker handlers set it;
        /// otherwise the device centre status and error handlers set it, and each side returns
        /// early when the mode does not match.
        /// </summary>
        public TitleBarIconStatus DeviceCenterTitleBarIconStatus
        {
            get
            {
                return _deviceCenterTitleBarIconStatus;
            }
            set
            {
                if (_deviceCenterTitleBarIconStatus != value)
                {
                    _deviceCenterTitleBarIconStatus = value;
                    NotifyPropertyChanged("DeviceCenterTitleBarIconStatus");
                }
            }
        }

        public MainWindowViewModel()
        {
            // Initialize must run first. It creates the blink timer that CheckForSoftwareUpdate
            // starts and seeds the backing fields that the first bindings read.
            Initialize();

            UpdateBackgroundColor();

            // These two subscriptions are made here rather than in ConnectEvents, so they survive
            // the disconnect and reconnect cycle that promotion itself triggers.
            ScoringEngineGlobal.BeforeChildPromotion += new EventHandler(ScoringEngineGlobal_BeforeChildPromotion);
            ScoringEngineGlobal.AfterChildPromotion += new EventHandler(ScoringEngineGlobal_AfterChildPromotion);

            ConnectEvents();

            // Seeds the child-mode icon from the connection state. With a null ClientWorker the
            // first test gives false through the null-coalescing operator, and the second compares
            // null with false, which is also false, so the icon stays Off. A connected worker
            // gives On. DeviceCenterManager_StatusChanged returns early in child mode, so the
            // seeding call below does not overwrite this.
            if (ScoringEngineGlobal.IsChild)
            {
                DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;

                if (ScoringEngineGlobal.ClientWorker?.IsConnected ?? false)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.On;
                }

                if (ScoringEngineGlobal.ClientWorker?.IsConnected == false)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;
                }
            }

            // Seeds the icons by calling the handlers directly with a null argument, which they
            // ignore. Each handler posts to the dispatcher, so the icons change after the
            // constructor returns, in queue order. Neither the Alvedor status nor the status-bar
            // colour is seeded here, so both keep their initial values until their first event.
            DecoderManager_StatusChanged(this, null);
            DeviceCenterManager_StatusChanged(this, null);
            CalneVoWorker_SyncStatusChanged(this, null);

            // Issued after ConnectEvents, so the cloud handlers are already attached if the answer
            // arrives as a VersionCheckReceived or PlanTypeCheckReceived event.
            ScoringEngineGlobal.CloudWorker.RequestUpdateCheck();
        }

        #region Main Window Model
        /// <summary>
        /// Child mode with a client worker colours the window by login state. A child with a null
        /// ClientWorker falls through to the else branch and gets the support-mode or normal
        /// colour, like a non-child instance. It is called from the constructor, after promotion,
        /// and by both client-worker handlers.
        /// </summary>
        public void UpdateBackgroundColor()
        {
            if((ScoringEngineGlobal.IsChild == true) && (ScoringEngineGlobal.ClientWorker != null))
            {
                if(ScoringEngineGlobal.ClientWorker.IsLoggedIn == true)
                {
                    BackgroundColor = "#FF00AA00"; //Green
                }
                else
                {
                    BackgroundColor = "#FFAA0000"; //Red
                }
            }
            else
            {
                if(ScoringEngineGlobal.IsSupportMode == true)
                {
                    BackgroundColor = "#FFCCCC00"; //Yellow
                }
                else
                {
                    BackgroundColor = "#FF1D8FB8"; //Blue
                }
            }
        }

        /// <summary>
        /// Turns the menus back on before loading the page. The globals are written directly, so
        /// the menu bindings refresh only through NotifyAll.
        /// </summary>
        public void NavigateMainFrame(object page)
        {
            ScoringEngineGlobal.ShowTitleMenus = true;
            ScoringEngineGlobal.ShowTopMenus = true;

            //Load the destination page
            MainFrameUri = page;
        }
        /// <summary>
        /// Both branches set the same two menu flags; only IsReportVisible differs. The overlay
        /// visibility is applied before the new report page is assigned.
        /// </summary>
        public void NavigateReportFrame(object page, bool showReportsOverlay)
        {
            if(showReportsOverlay == true)
            {
                ScoringEngineGlobal.ShowTitleMenus = true;
                ScoringEngineGlobal.ShowTopMenus = true;

                IsReportVisible = true;
            }
            else
            {
                ScoringEngineGlobal.ShowTitleMenus = true;
                ScoringEngineGlobal.ShowTopMenus = true;

                IsReportVisible = false;
            }

            //Load the destination page
            ReportFrameUri = page;
        }

        /// <summary>
        /// Refreshes the pass-through properties that have no notification path of their own. It
        /// runs on RefreshEventSettings. Properties not listed, such as SupportModeText,
        /// ProductTypeDisplay or TimeTableWorker, are not refreshed here.
        /// </summary>
        public void NotifyAll()
        {
            NotifyPropertyChanged("FeatureText");

            NotifyPropertyChanged("ShowTitleMenus");
            NotifyPropertyChanged("ShowTopMenus");

            NotifyPropertyChanged("Account");
            NotifyPropertyChanged("SelectedTrack");
            NotifyPropertyChanged("SelectedEvent");
            NotifyPropertyChanged("SelectedRound");
            NotifyPropertyChanged("SelectedRace");
            NotifyPropertyChanged("SelectedRaceName");
            NotifyPropertyChanged("SelectedRaceInformation");
            NotifyPropertyChanged("SelectedRaceColor");
            NotifyPropertyChanged("CurrentScoringEngineViewType");
        }
        #endregion

        #region Events Handling
        /// <summary>
        /// DisconnectEvents picks the client-worker or device-centre branch from the current
        /// IsChild. It must therefore run while IsChild still holds the value ConnectEvents saw;
        /// otherwise it would detach the wrong set and leave the old handlers attached.
        /// </summary>
        private void ScoringEngineGlobal_BeforeChildPromotion(object sender, EventArgs e)
        {
            DisconnectEvents();
        }
        /// <summary>
        /// Rebinds to the new mode. FeatureText and IsChild are refreshed, the window colour is
        /// recomputed, and ConnectEvents now takes the other branch. The icons are not reseeded
        /// here, so the device centre icon keeps its old value until the new source raises an
        /// event.
        /// </summary>
        private void ScoringEngineGlobal_AfterChildPromotion(object sender, EventArgs e)
        {
            NotifyPropertyChanged("FeatureText");
            NotifyPropertyChanged("IsChild");

            UpdateBackgroundColor();

            ConnectEvents();
        }

        /// <summary>
        /// BeginInvoke queues the work on the UI thread without blocking the worker that raised the
        /// event. The status is read when the queued action runs, not when the event was raised,
        /// and any status other than the four listed leaves the icon unchanged.
        /// </summary>
        private void DecoderManager_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus)
                {
                    case DecoderWorkerStatus.Disabled:
                        {
                            DecoderTitleBarIconStatus = TitleBarIconStatus.Off;
                            break;
                        }
                    case DecoderWorkerStatus.Error:
                        {
                            DecoderTitleBarIconStatus = TitleBarIconStatus.Error;
                            break;
                        }
                    case DecoderWorkerStatus.Warning:
                        {
                            DecoderTitleBarIconStatus = TitleBarIconStatus.Warning;
                            break;
                        }
                    case DecoderWorkerStatus.OK:
                        {
                            DecoderTitleBarIconStatus = TitleBarIconStatus.On;
                            break;
                        }
                }
            }));
        }

        /// <summary>
        /// Recomputes the combined icon, reading all three workers rather than just the cloud one.
        /// </summary>
        private void CloudWorker_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudBroadcastCalneVoWorkerStatusChanged();
            }));
        }
        /// <summary>
        /// A direct cast, so event arguments of another type throw InvalidCastException. A reply
        /// with no version data is ignored. This handler does not go through the dispatcher, so
        /// CheckForSoftwareUpdate, with its synchronous version request and possible prompt, runs
        /// on whichever thread raised the event.
        /// </summary>
        private void CloudWorker_VersionCheckReceived(object sender, EventArgs e)
        {
            VersionCheckEventArgs eventArguments = (TorteRex.Cloud.Objects.EventArguments.VersionCheckEventArgs)e;

            if (eventArguments.TorteRexVersionGetCurrentResponse != null)
            {
                CheckForSoftwareUpdate(eventArguments.TorteRexVersionGetCurrentResponse);
            }
        }
        /// <summary>
        /// Same cast and null pattern as the version handler. The plan check, including any key
        /// rewrite and the forced close, also runs on the raising thread.
        /// </summary>
        private void CloudWorker_PlanTypeCheckReceived(object sender, EventArgs e)
        {
            PlanTypeCheckEventArgs eventArguments = (TorteRex.Cloud.Objects.EventArguments.PlanTypeCheckEventArgs)e;

            if (eventArguments.AccountValidateAccountSubscriptionTypeResponse != null)
            {
                CheckForPlanTypeUpdate(eventArguments.AccountValidateAccountSubscriptionTypeResponse);
            }
        }        
        /// <summary>
        /// Raised without the dispatcher, so the notification runs on the thread that raised
        /// SyncSpeedUpdate.
        /// </summary>
        private void CloudWorker_SyncSpeedUpdate(object sender, EventArgs e)
        {
            NotifyPropertyChanged("IsDataSyncEnabled");
        }

        /// <summary>
        /// Ignored unless the instance is a child. The icon reflects the login outcome: On when
        /// logged in, Error otherwise. Because it is first reset to Off, a login that keeps the
        /// icon On still raises two notifications, Off and then On.
        /// </summary>
        private void ClientWorker_LoginForChildResponse(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ScoringEngineGlobal.IsChild == false)
                {
                    return;
                }

                DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;

                if (ScoringEngineGlobal.ClientWorker.IsLoggedIn == true)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.On;
                }
                else
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Error;
                }

                UpdateBackgroundColor();
            }));
        }
        /// <summary>
        /// Decides by IsLoggedIn rather than by the connection itself, so a disconnect that leaves
        /// IsLoggedIn true keeps the icon On. The window colour is recomputed from the same flag.
        /// </summary>
        private void ClientWorker_Disconnected(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ScoringEngineGlobal.IsChild == false)
                {
                    return;
                }

                if (ScoringEngineGlobal.ClientWorker.IsLoggedIn == true)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.On;
                }
                else
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Error;
                }

                UpdateBackgroundColor();
            }));
        }

        /// <summary>
        /// Ignored in child mode, where the client worker owns this icon. Modules that have not
        /// started give Off. Otherwise any module whose ErrorMessage has visible text gives Error,
        /// and a whitespace-only message counts as no error: three modules with messages "", "  "
        /// and null give On.
        /// </summary>
        private void DeviceCenterManager_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ScoringEngineGlobal.IsChild == true)
                {
                    return;
                }

                DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;

                if (ScoringEngineGlobal.DeviceCenterManager?.IsModulesStarted == false)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;
                }
                else
                {
                    if (ScoringEngineGlobal.DeviceCenterManager?.Modules.Where(x => string.IsNullOrWhiteSpace(x.ErrorMessage) == false).Any() == true)
                    {
                        DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Error;
                    }
                    else
                    {
                        DeviceCenterTitleBarIconStatus = TitleBarIconStatus.On;
                    }
                }
            }));
        }
        /// <summary>
        /// Both connection properties are recomputed from the manager when the view reads them
        /// again.
        /// </summary>
        private void DeviceCenterManager_ConnectionsChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("IsDeviceCenterDeviceConnectionsVisible");
                NotifyPropertyChanged("DeviceCenterDeviceConnections");
            }));
        }
        /// <summary>
        /// Uses exactly the same logic as DeviceCenterManager_StatusChanged, so an error event and
        /// a status event give the same icon for the same manager state.
        /// </summary>
        private void DeviceCenterManager_ErrorOccurred(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ScoringEngineGlobal.IsChild == true)
                {
                    return;
                }

                DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;

                if (ScoringEngineGlobal.DeviceCenterManager?.IsModulesStarted == false)
                {
                    DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Off;
                }
                else
                {
                    if (ScoringEngineGlobal.DeviceCenterManager?.Modules.Where(x => string.IsNullOrWhiteSpace(x.ErrorMessage) == false).Any() == true)
                    {
                        DeviceCenterTitleBarIconStatus = TitleBarIconStatus.Error;
                    }
                    else
                    {
                        DeviceCenterTitleBarIconStatus = TitleBarIconStatus.On;
                    }
                }
            }));
        }

        /// <summary>
        /// Sync updates, cloud status changes, CalneVo sync changes and broadcast status changes
        /// all lead to the same recomputation of the combined icon.
        /// </summary>
        private void CloudWorker_SyncUpdate(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudBroadcastCalneVoWorkerStatusChanged();
            }));
        }

        private void CalneVoWorker_SyncStatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudBroadcastCalneVoWorkerStatusChanged();
            }));
        }

        /// <summary>
        /// Refreshes IsBroadcastEnabled too, because that getter reads the broadcaster state
        /// directly.
        /// </summary>
        private void BroadcastWorker_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudBroadcastCalneVoWorkerStatusChanged();

                NotifyPropertyChanged("IsBroadcastEnabled");
            }));
        }

        private void WeatherWorker_WeatherChanged(object sender, EventArgs e)
        {
            // Invoke is synchronous, unlike the other handlers, so the weather worker's thread
            // waits until the dispatcher has raised all three notifications.
            ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
            {
                NotifyPropertyChanged("CurrentWeatherFontAwesomeIcon");
                NotifyPropertyChanged("CurrentWeatherForecast");
                NotifyPropertyChanged("CurrentWeatherTemperature");
            }));                        
        }

        /// <summary>
        /// Refreshes IsBroadcastEnabled as well, since either broadcaster counts toward it.
        /// </summary>
        private void AlvedorBroadcastWorker_StatusChanged(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                AlvedorBroadcastStatusChanged();

                NotifyPropertyChanged("IsBroadcastEnabled");
            }));
        }

        private void ScoringEngineGlobal_ViewNavigation(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("CurrentScoringEngineViewType");
            }));
        }
        private void ScoringEngineGlobal_SoundEffectsChange(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("IsSoundEnabled");
            }));
        }
        private void ScoringEngineGlobal_AnnouncerChange(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("IsAnnouncerEnabled");
            }));
        }
        private void ScoringEngineGlobal_SettingsChange(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("DriverDisplayType");
            }));
        }
        /// <summary>
        /// A flag change recomputes the status-bar colour. The flag is shown only when nothing runs
        /// or a race runs; during practice the colour ignores it.
        /// </summary>
        private void ScoringEngineGlobal_FlagTypeChange(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                StatusBarBackgroundColorChange();
            }));
        }
        /// <summary>
        /// Event settings may change several selections at once, so every pass-through listed in
        /// NotifyAll is refreshed together.
        /// </summary>
        private void ScoringEngineGlobal_RefreshEventSettings(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyAll();
            }));
        }

        private void ScoringEngineGlobal_PracticeRunningChange(object sender, EventArgs e)
        {
            // The colour method reads the running flags live through the pass-through getters, so
            // the result matches the global state at the time the dispatcher runs this.
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("IsPracticeRunning");

                StatusBarBackgroundColorChange();
            }));
        }
        private void ScoringEngineGlobal_RaceRunningChange(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPropertyChanged("IsRaceRunning");

                StatusBarBackgroundColorChange();
            }));
        }

        /// <summary>
        /// No SynchronizingObject is set, so System.Timers.Timer raises Elapsed on a thread-pool
        /// thread and this handler does not pass through the dispatcher. Each 500 ms tick flips the
        /// image, which gives one full on-off blink per second. It also catches a prompt deferred
        /// by CheckForSoftwareUpdate: the first tick after leaving the race view shows it, once.
        /// </summary>
        private void _softwareUpdateBlinkTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SoftwareUpdateButtonImageVisible = !SoftwareUpdateButtonImageVisible;

            if ((ScoringEngineGlobal.IsOnRaceView == false) && (_softwareUpdateDialogShown == false))
            {
                _softwareUpdateDialogShown = true;

                ShowSoftwareUpdateInformationMessage();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes backing fields directly, so no notifications fire before any binding exists. The
        /// timer gets a 500 ms interval and is left stopped until an update is found.
        /// </summary>
        private void Initialize()
        {
            _isMaximized = false;

            _softwareUpdateBlinkTimer = new Timer();
            _softwareUpdateBlinkTimer.Elapsed += new ElapsedEventHandler(_softwareUpdateBlinkTimer_Elapsed);
            _softwareUpdateBlinkTimer.Interval = 500;
            _softwareUpdateBlinkTimer.Stop();
            _softwareUpdateButtonVisible = false;
            _softwareUpdateButtonImageVisible = false;
            _softwareUpdateDialogShown = false;

            _isAccessTextEnabled = true;
            _statusBarBackgroundColor = "#FF01B2F0";
            _isModalVisible = false;
            _isReportVisible = false;
        }

        /// <summary>
        /// Every worker subscribed without a condition is dereferenced directly, so all of them
        /// must exist when this runs. At most one optional group is attached: the client-worker
        /// handlers for a child with a ClientWorker, or the device centre handlers for a non-child
        /// with a manager, and a child without a ClientWorker gets neither. Calling this twice
        /// without DisconnectEvents attaches duplicates, and each handler would then run twice per
        /// event.
        /// </summary>
        private void ConnectEvents()
        {
            ScoringEngineGlobal.ViewNavigation += new EventHandler(ScoringEngineGlobal_ViewNavigation);
            ScoringEngineGlobal.SoundEffectsChange += new EventHandler(ScoringEngineGlobal_SoundEffectsChange);
            ScoringEngineGlobal.AnnouncerChange += new EventHandler(ScoringEngineGlobal_AnnouncerChange);
            ScoringEngineGlobal.SettingsChange += new EventHandler(ScoringEngineGlobal_SettingsChange);
            ScoringEngineGlobal.FlagTypeChange += new EventHandler(ScoringEngineGlobal_FlagTypeChange);
            ScoringEngineGlobal.RefreshEventSettings += new EventHandler(ScoringEngineGlobal_RefreshEventSettings);
            ScoringEngineGlobal.PracticeRunningChange += new EventHandler(ScoringEngineGlobal_PracticeRunningChange);
            ScoringEngineGlobal.RaceRunningChange += new EventHandler(ScoringEngineGlobal_RaceRunningChange);

            //
            //Decoder
            //
            ScoringEngineGlobal.DecoderManager.StatusChanged += new EventHandler(DecoderManager_StatusChanged);

            //
            //Cloud
            //
            ScoringEngineGlobal.CloudWorker.StatusChanged += new EventHandler(CloudWorker_StatusChanged);
            ScoringEngineGlobal.CloudWorker.VersionCheckReceived += new EventHandler(CloudWorker_VersionCheckReceived);
            ScoringEngineGlobal.CloudWorker.PlanTypeCheckReceived += new EventHandler(CloudWorker_PlanTypeCheckReceived);
            ScoringEngineGlobal.CloudWorker.SyncSpeedUpdate += new EventHandler(CloudWorker_SyncSpeedUpdate);
            ScoringEngineGlobal.CloudWorker.SyncUpdate += new EventHandler(CloudWorker_SyncUpdate);

            //
            //CalneVo
            //
            ScoringEngineGlobal.CalneVoWorker.SyncStatusChanged += new EventHandler(CalneVoWorker_SyncStatusChanged);

            //
            //Broadcast
            //
            ScoringEngineGlobal.BroadcastWorker.StatusChanged += new EventHandler(BroadcastWorker_StatusChanged);

            //
            //Weather
            //
            ScoringEngineGlobal.WeatherWorker.WeatherChanged += new EventHandler(WeatherWorker_WeatherChanged);

            //
            //Alvedor
            //
            ScoringEngineGlobal.AlvedorBroadcastWorker.StatusChanged += new EventHandler(AlvedorBroadcastWorker_StatusChanged);

            if ((ScoringEngineGlobal.IsChild == true) && (ScoringEngineGlobal.ClientWorker != null))
            {
                ScoringEngineGlobal.ClientWorker.LoginForChildResponse += new EventHandler(ClientWorker_LoginForChildResponse);
                ScoringEngineGlobal.ClientWorker.Disconnected += new EventHandler(ClientWorker_Disconnected);
            }
            else if ((ScoringEngineGlobal.IsChild == false) && (ScoringEngineGlobal.DeviceCenterManager != null))
            {
                ScoringEngineGlobal.DeviceCenterManager.StatusChanged += new EventHandler(DeviceCenterManager_StatusChanged);
                ScoringEngineGlobal.DeviceCenterManager.ConnectionsChanged += new EventHandler(DeviceCenterManager_ConnectionsChanged);
                ScoringEngineGlobal.DeviceCenterManager.ErrorOccurred += new EventHandler(DeviceCenterManager_ErrorOccurred);
            }
        }

        /// <summary>
        /// Removes the same handlers that ConnectEvents added, branch by branch. A new EventHandler
        /// for the same instance method compares equal to the subscribed one, because delegates
        /// compare by target and method, so removal works without storing the original delegates.
        /// </summary>
        private void DisconnectEvents()
        {
            ScoringEngineGlobal.ViewNavigation -= new EventHandler(ScoringEngineGlobal_ViewNavigation);
            ScoringEngineGlobal.SoundEffectsChange -= new EventHandler(ScoringEngineGlobal_SoundEffectsChange);
            ScoringEngineGlobal.AnnouncerChange -= new EventHandler(ScoringEngineGlobal_AnnouncerChange);
            ScoringEngineGlobal.SettingsChange -= new EventHandler(ScoringEngineGlobal_SettingsChange);
            ScoringEngineGlobal.FlagTypeChange -= new EventHandler(ScoringEngineGlobal_FlagTypeChange);
            ScoringEngineGlobal.RefreshEventSettings -= new EventHandler(ScoringEngineGlobal_RefreshEventSettings);
            ScoringEngineGlobal.PracticeRunningChange -= new EventHandler(ScoringEngineGlobal_PracticeRunningChange);
            ScoringEngineGlobal.RaceRunningChange -= new EventHandler(ScoringEngineGlobal_RaceRunningChange);

            //
            //Decoder
            //
            ScoringEngineGlobal.DecoderManager.StatusChanged -= new EventHandler(DecoderManager_StatusChanged);

            //
            //Cloud
            //
            ScoringEngineGlobal.CloudWorker.StatusChanged -= new EventHandler(CloudWorker_StatusChanged);
            ScoringEngineGlobal.CloudWorker.VersionCheckReceived -= new EventHandler(CloudWorker_VersionCheckReceived);
            ScoringEngineGlobal.CloudWorker.PlanTypeCheckReceived -= new EventHandler(CloudWorker_PlanTypeCheckReceived);
            ScoringEngineGlobal.CloudWorker.SyncSpeedUpdate -= new EventHandler(CloudWorker_SyncSpeedUpdate);
            ScoringEngineGlobal.CloudWorker.SyncUpdate -= new EventHandler(CloudWorker_SyncUpdate);

            //
            //CalneVo
            //
            ScoringEngineGlobal.CalneVoWorker.SyncStatusChanged -= new EventHandler(CalneVoWorker_SyncStatusChanged);

            //
            //Broadcast
            //
            ScoringEngineGlobal.BroadcastWorker.StatusChanged -= new EventHandler(BroadcastWorker_StatusChanged);

            //
            //Weather
            //
            ScoringEngineGlobal.WeatherWorker.WeatherChanged -= new EventHandler(WeatherWorker_WeatherChanged);

            //
            //Alvedor
            //
            ScoringEngineGlobal.AlvedorBroadcastWorker.StatusChanged -= new EventHandler(AlvedorBroadcastWorker_StatusChanged);

            if ((ScoringEngineGlobal.IsChild == true) && (ScoringEngineGlobal.ClientWorker != null))
            {
                ScoringEngineGlobal.ClientWorker.LoginForChildResponse -= new EventHandler(ClientWorker_LoginForChildResponse);
                ScoringEngineGlobal.ClientWorker.Disconnected -= new EventHandler(ClientWorker_Disconnected);
            }
            else if ((ScoringEngineGlobal.IsChild == false) && (ScoringEngineGlobal.DeviceCenterManager != null))
            {
                ScoringEngineGlobal.DeviceCenterManager.StatusChanged -= new EventHandler(DeviceCenterManager_StatusChanged);
                ScoringEngineGlobal.DeviceCenterManager.ConnectionsChanged -= new EventHandler(DeviceCenterManager_ConnectionsChanged);
                ScoringEngineGlobal.DeviceCenterManager.ErrorOccurred -= new EventHandler(DeviceCenterManager_ErrorOccurred);
            }
        }

        /// <summary>
        /// The online version is compared with the local one. Only when the online version is newer
        /// does the method fetch an expiry date, show the blinking button, and possibly show the
        /// prompt. A null reply or a missing download URL ends the method before any comparison.
        /// </summary>
        private void CheckForSoftwareUpdate(TorteRexVersionGetCurrentResponse torteRexVersionGetCurrentResponse)
        {
            if (torteRexVersionGetCurrentResponse == null)
            {
                return;
            }

            _softwareUpdateDownloadURL = torteRexVersionGetCurrentResponse.download_url;
            if (_softwareUpdateDownloadURL == null)
            {
                return;
            }

            //
            //Get Local Version
            //
            Version localSoftwareVersion = ScoringEngineGlobal.GetVersion();

            //
            //Get Online Version
            //
            _softwareUpdateVersion = new Version((int)torteRexVersionGetCurrentResponse.major, (int)torteRexVersionGetCurrentResponse.minor, (int)torteRexVersionGetCurrentResponse.build, (int)torteRexVersionGetCurrentResponse.revision);

            if (localSoftwareVersion.CompareTo(_softwareUpdateVersion) < 0)
            {
                // The follow-up request sends the local version, and only its expiration date is
                // used below.
                TorteRexVersionGetVersionRequest torteRexVersionGetVersionRequest = new TorteRexVersionGetVersionRequest()
                {
                    product = "TorteRex SE",
                    major = ScoringEngineGlobal.GetVersion().Major,
                    minor = ScoringEngineGlobal.GetVersion().Minor,
                    build = ScoringEngineGlobal.GetVersion().Build,
                    revision = ScoringEngineGlobal.GetVersion().Revision,
                };
                var torteRexVersionGetVersionResponse = ScoringEngineGlobal.CloudWorker.SendTorteRexVersionGetVersionRequest(torteRexVersionGetVersionRequest);
                // A null response leaves the expiration date null, so the prompt then skips the
                // expiry warning.
                _expirationDate = torteRexVersionGetVersionResponse?.data.expiration_date;

                // The button appears, and the timer makes its image blink from now on.
                SoftwareUpdateButtonVisible = true;
                SoftwareUpdateButtonImageVisible = true;
                _softwareUpdateBlinkTimer.Start();

                // The prompt is held back while the race view is showing. The blink timer handler
                // shows it later, and the shared flag keeps it to a single showing.
                if((ScoringEngineGlobal.IsOnRaceView == false) && (_softwareUpdateDialogShown == false))
                {
                    _softwareUpdateDialogShown = true;

                    ShowSoftwareUpdateInformationMessage();
                }
            }
        }

        /// <summary>
        /// Compares the cloud's subscription data with the local state. It may rewrite the
        /// registration key, and it ends with a forced close when the reply demands one or when any
        /// change is found.
        /// </summary>
        private void CheckForPlanTypeUpdate(AccountValidateAccountSubscriptionTypeResponse accountValidateAccountSubscriptionTypeResponse)
        {
            if (accountValidateAccountSubscriptionTypeResponse == null)
            {
                return;
            }

            // Support mode skips every check, so neither a plan change nor force_close has any
            // effect then.
            if (ScoringEngineGlobal.IsSupportMode == true)
            {
                //Support Mode Override
                return;
            }

            bool changeDetected = false;

            //Check for plan type change
            if (accountValidateAccountSubscriptionTypeResponse.subscription_type.HasValue)
            {
                // The plan character becomes its ASCII byte, then that byte's decimal text, and
                // Enum.Parse reads the text as an enum value. For example, the character '3'
                // becomes byte 51, the text "51", and the PlanType whose value is 51.
                byte[] asciiBytes = Encoding.ASCII.GetBytes(new char[] { accountValidateAccountSubscriptionTypeResponse.subscription_type.Value });
                PlanType updatedPlanType = (PlanType)Enum.Parse(typeof(PlanType), asciiBytes[0].ToString());

                // On a change, the stored key is loaded, its plan type is replaced, the key is
                // regenerated, and the account is saved through DataManager. This happens before
                // the forced close below.
                if (ScoringEngineGlobal.PlanType != updatedPlanType)
                {
                    RegistrationKey registrationKey = new RegistrationKey();
                    registrationKey.LoadKey(ScoringEngineGlobal.Account.RegistrationKey);
                    registrationKey.PlanType = updatedPlanType;

                    ScoringEngineGlobal.Account.RegistrationKey = registrationKey.GenerateKey();
                    ScoringEngineGlobal.DataManager.UpdateAccount(ScoringEngineGlobal.Account);

                    changeDetected = true;
                }
            }

            // Each add-on check counts only a loss. A difference is flagged only while the add-on
            // is currently available. For example, IsRIDEAddOnAvailable true with addon_ride 0
            // flags a change, while false with addon_ride 1 does not. Any reply value other than 1
            // reads as unavailable.
            if (accountValidateAccountSubscriptionTypeResponse.addon_ride.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_ride == 1 ? true : false;
                if ((ScoringEngineGlobal.IsRIDEAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsRIDEAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_rmonitor.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_rmonitor == 1 ? true : false;
                if ((ScoringEngineGlobal.IsRMonitorAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsRMonitorAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_multilooptiming.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_multilooptiming == 1 ? true : false;
                if ((ScoringEngineGlobal.IsMultiLoopTimingAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsMultiLoopTimingAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_gps.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_gps == 1 ? true : false;
                if ((ScoringEngineGlobal.IsGPSAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsGPSAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_sms.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_sms == 1 ? true : false;
                if ((ScoringEngineGlobal.IsSMSAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsSMSAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_lorrefen.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_lorrefen == 1 ? true : false;
                if ((ScoringEngineGlobal.IsLorreFenAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsLorreFenAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_feldjson.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_feldjson == 1 ? true : false;
                if ((ScoringEngineGlobal.IsAlvedorJSONAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsAlvedorJSONAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_racelight.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_racelight == 1 ? true : false;
                if ((ScoringEngineGlobal.IsRaceLightAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsRaceLightAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_web.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_web == 1 ? true : false;
                if ((ScoringEngineGlobal.IsWebAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsWebAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            if (accountValidateAccountSubscriptionTypeResponse.addon_raceboardweb.HasValue)
            {
                bool updatedValue = accountValidateAccountSubscriptionTypeResponse.addon_raceboardweb == 1 ? true : false;
                if ((ScoringEngineGlobal.IsRaceBoardWebAddOnAvailable != updatedValue) && (ScoringEngineGlobal.IsRaceBoardWebAddOnAvailable))
                {
                    changeDetected = true;
                }
            }

            // The server's message is passed through unchanged. A plan-type change always reaches
            // this point with changeDetected set, so it always ends in a forced close after the
            // key has been saved.
            if ((accountValidateAccountSubscriptionTypeResponse.force_close == 1) || (changeDetected))
            {
                ScoringEngineGlobal.TriggerForceClose(accountValidateAccountSubscriptionTypeResponse.message);
            }
        }

        private void ShowSoftwareUpdateInformationMessage()
        {
            //Show Warning
            if (_expirationDate != null)
            {
                // The number of days left is rounded down with Math.Floor. An expiry 2.7 days away
                // shows 2, and a date already 0.5 days past shows -1.
                TimeSpan expirationTimeSpan = _expirationDate.Value - DateTime.Now;

                ScoringEngineGlobal.ShowWarningMessage("Expiration", $"This software will expire in {Math.Floor(expirationTimeSpan.TotalDays)} day(s) on {_expirationDate.Value.ToString(ScoringEngineGlobal.DateFormatString)}.  Update your software before that time.");
            }

            //
            //Show Software Update Notification
            //
            string message = $"A TorteRex ScoringEngine software update is available ({_softwareUpdateVersion.ToString()}).  Would you like to go download it now ({_softwareUpdateDownloadURL})?";

            // Only a Yes opens the download URL in the browser. A No does nothing, and the
            // once-only flag is not reset, so the automatic prompt will not return; only
            // SoftwareUpdateCommand can show it again.
            if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Software Update Available", message) == true)
            {
                ScoringEngineGlobal.OnOpenBrowser(_softwareUpdateDownloadURL);
            }
        }

        private void CloudBroadcastCalneVoWorkerStatusChanged()
        {
            // The result is always On or Off. The reset to Off comes first, so an icon that stays
            // On still raises two notifications, Off and then On.
            FenteToTitleBarIconStatus = TitleBarIconStatus.Off;

            // The first matching branch wins. If any of the three workers reports OK, the icon is
            // On and the later Disabled checks, which leave it Off, are never reached.
            if ((ScoringEngineGlobal.BroadcastWorker?.BroadcastStatus == BroadcastStatus.OK) || 
                (ScoringEngineGlobal.CloudWorker?.CloudStatus == CloudStatus.OK) || 
                (ScoringEngineGlobal.CalneVoWorker?.CalneVoStatus == CalneVoStatus.OK))
            {
                FenteToTitleBarIconStatus = TitleBarIconStatus.On;
            }
            else if ((ScoringEngineGlobal.CloudWorker == null) || ScoringEngineGlobal.CloudWorker.CloudStatus == CloudStatus.Disabled || 
                (ScoringEngineGlobal.CalneVoWorker == null) || ScoringEngineGlobal.CalneVoWorker.CalneVoStatus == CalneVoStatus.Disabled)
            {
                FenteToTitleBarIconStatus = TitleBarIconStatus.Off;
            }
            else if ((ScoringEngineGlobal.BroadcastWorker == null) || ScoringEngineGlobal.BroadcastWorker.BroadcastStatus == BroadcastStatus.Disabled)
            {
                FenteToTitleBarIconStatus = TitleBarIconStatus.Off;
            }
        }

        private void AlvedorBroadcastStatusChanged()
        {
            // A null worker and a Disabled status both leave the icon Off, as does any other
            // non-OK status. Only OK turns it On.
            AlvedorTitleBarIconStatus = TitleBarIconStatus.Off;

            if (ScoringEngineGlobal.AlvedorBroadcastWorker?.AlvedorBroadcastStatus == AlvedorBroadcastStatus.OK)
            {
                AlvedorTitleBarIconStatus = TitleBarIconStatus.On;
            }
            else if ((ScoringEngineGlobal.AlvedorBroadcastWorker == null) || ScoringEngineGlobal.AlvedorBroadcastWorker.AlvedorBroadcastStatus == AlvedorBroadcastStatus.Disabled)
            {
                AlvedorTitleBarIconStatus = TitleBarIconStatus.Off;
            }
        }

        private void StatusBarBackgroundColorChange()
        {
            // When nothing is running, only Purple and Checkered change the colour; every other
            // flag gets the idle colour.
            if((IsRaceRunning == false) && (IsPracticeRunning == false))
            {
                switch(ScoringEngineGlobal.FlagType)
                {
                    case FlagType.Purple:
                        {
                            StatusBarBackgroundColor = "#FFB19CD9"; //Purple
                            break;
                        }
                    case FlagType.Checkered:
                        {
                            StatusBarBackgroundColor = "#88888888"; //Gray
                            break;
                        }
                    default:
                        {
                            StatusBarBackgroundColor = "#FF01B2F0"; //Blue
                            break;
                        }
                }
            }
            else if (IsPracticeRunning == true)
            {
                StatusBarBackgroundColor = "#8800FF00"; //Green
            }
            else if (IsRaceRunning == true)
            {
                // During a race, a flag not listed here, such as Purple, leaves the previous
                // colour in place. For example, a race running under Yellow shows the yellow
                // colour, and a later Purple keeps it yellow.
                switch(ScoringEngineGlobal.FlagType)
                {
                    case FlagType.Green:
                        {
                            StatusBarBackgroundColor = "#8800FF00"; //Green
                            break;
                        }
                    case FlagType.Yellow:
                        {
                            StatusBarBackgroundColor = "#88FFFF00"; //Yellow
                            break;
                        }
                    case FlagType.Red:
                        {
                            StatusBarBackgroundColor = "#88FF0000"; //Red
                            break;
                        }
                    case FlagType.White:
                        {
                            StatusBarBackgroundColor = "#88FFFFFF"; //White
                            break;
                        }
                    case FlagType.Checkered:
                        {
                            StatusBarBackgroundColor = "#88888888"; //Gray
                            break;
                        }
                }
            }
        }

        private void TurnOnBroadcasting()
        {
            // Applies the same guard as the toggle command but returns silently. Live data starts
            // only when practice runs or an event is selected.
            if ((ScoringEngineGlobal.IsPracticeRunning == false) && (ScoringEngineGlobal.SelectedEvent == null))
            {
                return;
            }

            LiveDataHelper.StartLiveData(true);
        }
        private void TurnOffBroadcasting()
        {
            // No null check is made here. The toggle command calls this only after checking that
            // BroadcastWorker exists.
            ScoringEngineGlobal.BroadcastWorker.BroadcastStop();
        }

        private void TurnOnAlvedorBroadcasting()
        {
            if ((ScoringEngineGlobal.IsPracticeRunning == false) && (ScoringEngineGlobal.SelectedEvent == null))
            {
                return;
            }

            AlvedorLiveDataHelper.StartLiveData(true);
        }
        private void TurnOffAlvedorBroadcasting()
        {
            // The null-conditional call makes this a no-op when there is no Alvedor worker.
            ScoringEngineGlobal.AlvedorBroadcastWorker?.BroadcastStop();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Every command below follows this pattern. The first read creates a CommandStub and
        /// attaches its handler, and the instance is cached, so the handler is attached once and
        /// every binding gets the same object.
        /// </summary>
        private CommandStub _versionNumberCommand;
        public ICommand VersionNumberCommand
        {
            get
            {
                if (_versionNumberCommand == null)
                {
                    _versionNumberCommand = new CommandStub();
                    _versionNumberCommand.OnExecuting += new CommandStub.ExecutingEventHandler(versionNumberCommand_OnExecuting);
                }
                return _versionNumberCommand;
            }
        }
        private void versionNumberCommand_OnExecuting(object parameter)
        {
            // Opens the Help view with the About page chosen, rather than the plain Help view that
            // HelpCommand opens.
            HelpViewNavigationOptions helpViewNavigationOptions = new HelpViewNavigationOptions();
            helpViewNavigationOptions.Type = HelpViewNavigationOptionType.About;
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help, helpViewNavigationOptions);
        }

        private CommandStub _softwareUpdateCommand;
        public ICommand SoftwareUpdateCommand
        {
            get
            {
                if (_softwareUpdateCommand == null)
                {
                    _softwareUpdateCommand = new CommandStub();
                    _softwareUpdateCommand.OnExecuting += new CommandStub.ExecutingEventHandler(softwareUpdateCommand_OnExecuting);
                }
                return _softwareUpdateCommand;
            }
        }
        private void softwareUpdateCommand_OnExecuting(object parameter)
        {
            // Shows the prompt whatever _softwareUpdateDialogShown says, so the user can reopen it
            // after dismissing the automatic one.
            ShowSoftwareUpdateInformationMessage();
        }

        private CommandStub _decoderCommand;
        public ICommand DecoderCommand
        {
            get
            {
                if (_decoderCommand == null)
                {
                    _decoderCommand = new CommandStub();
                    _decoderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(decoderCommand_OnExecuting);
                }
                return _decoderCommand;
            }
        }
        private void decoderCommand_OnExecuting(object parameter)
        {
            // This and the navigation commands below only raise a view navigation request with
            // their view type. CurrentScoringEngineViewType refreshes when the global
            // ViewNavigation event comes back.
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Decoder);
        }

        private CommandStub _gpsCommand;
        public ICommand GPSCommand
        {
            get
            {
                if (_gpsCommand == null)
                {
                    _gpsCommand = new CommandStub();
                    _gpsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(gpsCommand_OnExecuting);
                }
                return _gpsCommand;
            }
        }
        private void gpsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.GPS);
        }

        private CommandStub _fenteToCommand;
        public ICommand FenteToCommand
        {
            get
            {
                if (_fenteToCommand == null)
                {
                    _fenteToCommand = new CommandStub();
                    _fenteToCommand.OnExecuting += new CommandStub.ExecutingEventHandler(fenteToCommand_OnExecuting);
                }
                return _fenteToCommand;
            }
        }
        private void fenteToCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.FenteTo);
        }

        private CommandStub _alvedorCommand;
        public ICommand AlvedorCommand
        {
            get
            {
                if (_alvedorCommand == null)
                {
                    _alvedorCommand = new CommandStub();
                    _alvedorCommand.OnExecuting += new CommandStub.ExecutingEventHandler(alvedorCommand_OnExecuting);
                }
                return _alvedorCommand;
            }
        }
        private void alvedorCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Alvedor);
        }

        private CommandStub _deviceCenterCommand;
        public ICommand DeviceCenterCommand
        {
            get
            {
                if (_deviceCenterCommand == null)
                {
                    _deviceCenterCommand = new CommandStub();
                    _deviceCenterCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deviceCenterCommand_OnExecuting);
                }
                return _deviceCenterCommand;
            }
        }
        private void deviceCenterCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.DeviceCenter);
        }

        private CommandStub _editorCommand;
        public ICommand EditorCommand
        {
            get
            {
                if (_editorCommand == null)
                {
                    _editorCommand = new CommandStub();
                    _editorCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editorCommand_OnExecuting);
                }
                return _editorCommand;
            }
        }
        private void editorCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Editor);
        }

        private CommandStub _dataCommand;
        public ICommand DataCommand
        {
            get
            {
                if (_dataCommand == null)
                {
                    _dataCommand = new CommandStub();
                    _dataCommand.OnExecuting += new CommandStub.ExecutingEventHandler(dataCommand_OnExecuting);
                }
                return _dataCommand;
            }
        }
        private void dataCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Data);
        }

        private CommandStub _settingsCommand;
        public ICommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                {
                    _settingsCommand = new CommandStub();
                    _settingsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(settingsCommand_OnExecuting);
                }
                return _settingsCommand;
            }
        }
        private void settingsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Settings);
        }

        private CommandStub _helpCommand;
        public ICommand HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                {
                    _helpCommand = new CommandStub();
                    _helpCommand.OnExecuting += new CommandStub.ExecutingEventHandler(helpCommand_OnExecuting);
                }
                return _helpCommand;
            }
        }
        private void helpCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Help);
        }

        private CommandStub _fullScreenCommand;
        public ICommand FullScreenCommand
        {
            get
            {
                if (_fullScreenCommand == null)
                {
                    _fullScreenCommand = new CommandStub();
                    _fullScreenCommand.OnExecuting += new CommandStub.ExecutingEventHandler(fullScreenCommand_OnExecuting);
                }
                return _fullScreenCommand;
            }
        }
        private void fullScreenCommand_OnExecuting(object parameter)
        {
            // The window commands only raise requests on the global object. This view model does
            // not change IsMaximized itself; whoever handles the request sets it.
            ScoringEngineGlobal.OnFullScreenRequest();
        }

        private CommandStub _minimizeCommand;
        public ICommand MinimizeCommand
        {
            get
            {
                if (_minimizeCommand == null)
                {
                    _minimizeCommand = new CommandStub();
                    _minimizeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(minimizeCommand_OnExecuting);
                }
                return _minimizeCommand;
            }
        }
        private void minimizeCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnMinimizeRequest();
        }

        private CommandStub _maximizeRestoreCommand;
        public ICommand MaximizeRestoreCommand
        {
            get
            {
                if (_maximizeRestoreCommand == null)
                {
                    _maximizeRestoreCommand = new CommandStub();
                    _maximizeRestoreCommand.OnExecuting += new CommandStub.ExecutingEventHandler(maximizeRestoreCommand_OnExecuting);
                }
                return _maximizeRestoreCommand;
            }
        }
        public void maximizeRestoreCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnMaximizeRestoreRequest();
        }

        private CommandStub _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new CommandStub();
                    _closeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(closeCommand_OnExecuting);
                }
                return _closeCommand;
            }
        }
        private void closeCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnClosingRequest();
        }

        private CommandStub _homeCommand;
        public ICommand HomeCommand
        {
            get
            {
                if (_homeCommand == null)
                {
                    _homeCommand = new CommandStub();
                    _homeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(homeCommand_OnExecuting);
                }
                return _homeCommand;
            }
        }
        private void homeCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Home);
        }

        private CommandStub _tracksCommand;
        public ICommand TracksCommand
        {
            get
            {
                if (_tracksCommand == null)
                {
                    _tracksCommand = new CommandStub();
                    _tracksCommand.OnExecuting += new CommandStub.ExecutingEventHandler(tracksCommand_OnExecuting);
                }
                return _tracksCommand;
            }
        }
        private void tracksCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Tracks);
        }

        private CommandStub _classesCommand;
        public ICommand ClassesCommand
        {
            get
            {
                if (_classesCommand == null)
                {
                    _classesCommand = new CommandStub();
                    _classesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(classesCommand_OnExecuting);
                }
                return _classesCommand;
            }
        }
        private void classesCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Classes);
        }

        private CommandStub _eventsCommand;
        public ICommand EventsCommand
        {
            get
            {
                if (_eventsCommand == null)
                {
                    _eventsCommand = new CommandStub();
                    _eventsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(eventsCommand_OnExecuting);
                }
                return _eventsCommand;
            }
        }
        private void eventsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Events);
        }

        private CommandStub _driversCommand;
        public ICommand DriversCommand
        {
            get
            {
                if (_driversCommand == null)
                {
                    _driversCommand = new CommandStub();
                    _driversCommand.OnExecuting += new CommandStub.ExecutingEventHandler(driversCommand_OnExecuting);
                }
                return _driversCommand;
            }
        }
        private void driversCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Drivers);
        }

        private CommandStub _practiceCommand;
        public ICommand PracticeCommand
        {
            get
            {
                if (_practiceCommand == null)
                {
                    _practiceCommand = new CommandStub();
                    _practiceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(practiceCommand_OnExecuting);
                }
                return _practiceCommand;
            }
        }
        private void practiceCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Practice);
        }

        private CommandStub _scheduleCommand;
        public ICommand ScheduleCommand
        {
            get
            {
                if (_scheduleCommand == null)
                {
                    _scheduleCommand = new CommandStub();
                    _scheduleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(scheduleCommand_OnExecuting);
                }
                return _scheduleCommand;
            }
        }
        private void scheduleCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Schedule);
        }

        private CommandStub _raceCommand;
        public ICommand RaceCommand
        {
            get
            {
                if (_raceCommand == null)
                {
                    _raceCommand = new CommandStub();
                    _raceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(raceCommand_OnExecuting);
                }
                return _raceCommand;
            }
        }
        private void raceCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Race);
        }

        private CommandStub _seriesCommand;
        public ICommand SeriesCommand
        {
            get
            {
                if (_seriesCommand == null)
                {
                    _seriesCommand = new CommandStub();
                    _seriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(seriesCommand_OnExecuting);
                }
                return _seriesCommand;
            }
        }
        private void seriesCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Series);
        }

        private CommandStub _timeTableCommand;
        public ICommand TimeTableCommand
        {
            get
            {
                if (_timeTableCommand == null)
                {
                    _timeTableCommand = new CommandStub();
                    _timeTableCommand.OnExecuting += new CommandStub.ExecutingEventHandler(timeTableCommand_OnExecuting);
                }
                return _timeTableCommand;
            }
        }
        private void timeTableCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.TimeTable);
        }

        private CommandStub _toggleLiveDataCommand;
        public ICommand ToggleLiveDataCommand
        {
            get
            {
                if (_toggleLiveDataCommand == null)
                {
                    _toggleLiveDataCommand = new CommandStub();
                    _toggleLiveDataCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleLiveDataCommand_OnExecuting);
                }
                return _toggleLiveDataCommand;
            }
        }
        private void toggleLiveDataCommand_OnExecuting(object parameter)
        {
            // Refuses with an error message when there is neither a running practice nor a
            // selected event, the same guard the Turn On methods repeat.
            if ((ScoringEngineGlobal.IsPracticeRunning == false) && (ScoringEngineGlobal.SelectedEvent == null))
            {
                ScoringEngineGlobal.ShowErrorMessage("Live Data On/Off Error", "Live data can not be turned on unless practice is running or an event is selected.");
                return;
            }

            //Toggle the Broadcaster
            if (ScoringEngineGlobal.BroadcastWorker != null)
            {
                if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
                {
                    TurnOnBroadcasting();
                }
                else
                {
                    TurnOffBroadcasting();
                }
            }

            //Toggle the Alvedor Broadcaster
            if (ScoringEngineGlobal.AlvedorBroadcastWorker != null)
            {
                if (ScoringEngineGlobal.AlvedorBroadcastWorker.IsBroadcasting == false)
                {
                    TurnOnAlvedorBroadcasting();
                }
                else
                {
                    TurnOffAlvedorBroadcasting();
                }
            }
        }

        private CommandStub _toggleSyncDataCommand;
        public ICommand ToggleSyncDataCommand
        {
            get
            {
                if (_toggleSyncDataCommand == null)
                {
                    _toggleSyncDataCommand = new CommandStub();
                    _toggleSyncDataCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleSyncDataCommand_OnExecuting);
                }
                return _toggleSyncDataCommand;
            }
        }
        private void toggleSyncDataCommand_OnExecuting(object parameter)
        {
            // An inactive cloud worker shows an error and leaves SyncSpeed unchanged.
            if (ScoringEngineGlobal.CloudWorker.IsActive == false)
            {
                ScoringEngineGlobal.ShowErrorMessage("Sync Data On/Off Error", "Sync data can not be turned on at this time.");
                return;
            }

            //Toggle the Cloud
            if (ScoringEngineGlobal.CloudWorker.SyncSpeed > 1)
            {
                ScoringEngineGlobal.CloudWorker.SyncSpeed = 1;
            }
            else
            {
                ScoringEngineGlobal.CloudWorker.SyncSpeed = 5;
            }
        }

        private CommandStub _toggleSoundEnabledCommand;
        public ICommand ToggleSoundEnabledCommand
        {
            get
            {
                if (_toggleSoundEnabledCommand == null)
                {
                    _toggleSoundEnabledCommand = new CommandStub();
                    _toggleSoundEnabledCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleSoundEnabledCommand_OnExecuting);
                }
                return _toggleSoundEnabledCommand;
            }
        }
        private void toggleSoundEnabledCommand_OnExecuting(object parameter)
        {
            // Writes the global directly rather than the IsSoundEnabled property, so no
            // notification is raised here. The button refreshes only if the global raises
            // SoundEffectsChange.
            ScoringEngineGlobal.IsSoundEnabled = !ScoringEngineGlobal.IsSoundEnabled;
        }

        private CommandStub _toggleAnnouncerEnabledCommand;
        public ICommand ToggleAnnouncerEnabledCommand
        {
            get
            {
                if (_toggleAnnouncerEnabledCommand == null)
                {
                    _toggleAnnouncerEnabledCommand = new CommandStub();
                    _toggleAnnouncerEnabledCommand.OnExecuting += new CommandStub.ExecutingEventHandler(toggleAnnouncerEnabledCommand_OnExecuting);
                }
                return _toggleAnnouncerEnabledCommand;
            }
        }
        private void toggleAnnouncerEnabledCommand_OnExecuting(object parameter)
        {
            // Like the sound toggle, this bypasses the property setter and relies on the global
            // AnnouncerChange event to refresh the binding.
            ScoringEngineGlobal.IsAnnouncerEnabled = !ScoringEngineGlobal.IsAnnouncerEnabled;
        }

        private CommandStub _zoomOutCommand;
        public ICommand ZoomOutCommand
        {
            get
            {
                if (_zoomOutCommand == null)
                {
                    _zoomOutCommand = new CommandStub();
                    _zoomOutCommand.OnExecuting += new CommandStub.ExecutingEventHandler(zoomOutCommand_OnExecuting);
                }
                return _zoomOutCommand;
            }
        }
        private void zoomOutCommand_OnExecuting(object parameter)
        {
            // Zoom has a floor of 1. At 1 the command does nothing, and at 2 it steps down to 1.
            if(DisplayZoom > 1)
            {
                DisplayZoom--;
            }
        }

        private CommandStub _zoomInCommand;
        public ICommand ZoomInCommand
        {
            get
            {
                if (_zoomInCommand == null)
                {
                    _zoomInCommand = new CommandStub();
                    _zoomInCommand.OnExecuting += new CommandStub.ExecutingEventHandler(zoomInCommand_OnExecuting);
                }
                return _zoomInCommand;
            }
        }
        private void zoomInCommand_OnExecuting(object parameter)
        {
            // Zoom has a ceiling of 20. At 20 the command does nothing, and at 19 it steps up to
            // 20.
            if (DisplayZoom < 20)
            {
                DisplayZoom++;
            }
        }

        private CommandStub _languageCommand;
        public ICommand LanguageCommand
        {
            get
            {
                if (_languageCommand == null)
                {
                    _languageCommand = new CommandStub();
                    _languageCommand.OnExecuting += new CommandStub.ExecutingEventHandler(languageCommand_OnExecuting);
                }
                return _languageCommand;
            }
        }
        private void languageCommand_OnExecuting(object parameter)
        {
        }

        private CommandStub _weatherCommand;
        public ICommand WeatherCommand
        {
            get
            {
                if (_weatherCommand == null)
                {
                    _weatherCommand = new CommandStub();
                    _weatherCommand.OnExecuting += new CommandStub.ExecutingEventHandler(weatherCommand_OnExecuting);
                }
                return _weatherCommand;
            }
        }
        private void weatherCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Weather);
        }
        #endregion
    }
}
