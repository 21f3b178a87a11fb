/*
 * Keeps the application's shared state in one static class. That state is seven settings objects
 * read from the database behind DataManager, the live settings and live state sent by the
 * device-center client, and the cloud and client workers. Each settings property acts only when
 * the new value differs: it writes into its cached settings object, hands the whole object back to
 * DataManager and raises the matching change event. Startup must call Initialize, then
 * LoadApplication, which loads the database before it launches the workers and creates the
 * heartbeat and auto-reconnect timers that read the loaded service setting. Client events drive
 * reconnect and re-login attempts, request live state and settings after each login response, and
 * choose the live content view. CloseApplication stops the workers, may blank the stored password,
 * and raises ClosingRequest last.
 */
using TorteRex.Cloud;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.RaceVision.Model;
using TorteRex.RaceVision.Model.Enums;
using TorteRex.RaceVision.Model.Helpers;
using TorteRex.RaceVision.ViewModel.EventArguments;
using TorteRex.SharedResources;
using TorteRex.SharedResources.Objects;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// Provides global access to RaceVision settings, resources, and application state.
    /// </summary>
    public static class RaceVisionGlobal
    {
        #region Constants

        // Constants
        private const Double HEARTBEAT_INTERVAL = 500;

        #endregion

        #region Variables

        // Variables - Self
        private static Boolean _isHoleShotAvailable;
        /// <summary>
        /// A System.Timers.Timer, so its Elapsed handler runs on a thread-pool thread. Every
        /// HeartbeatTimerElapsed subscriber is therefore called off the UI dispatcher and must
        /// marshal any UI work itself.
        /// </summary>
        private static Timer _heartbeatTimer;
        /// <summary>
        /// The WPF Application captured by LoadApplication. Its Dispatcher is used by
        /// OnLaunchRequest, OnOptionViewChange and OnLiveContentViewChange, so those three throw
        /// NullReferenceException while this field is still null.
        /// </summary>
        private static Application _app;
        /// <summary>
        /// Held in memory only and never written to the database. Initialize sets it to 1200
        /// directly, which raises no WindowResizeRequest; the WindowWidth setter raises that event
        /// on each real change.
        /// </summary>
        private static Int64 _windowWidth;
        private static CultureInfo _cultureInfo;
        /// <summary>
        /// Read only by CloseApplication: when it is false at exit, the stored password is blanked
        /// and written back. It is not persisted, so it starts as false in each session until a
        /// caller sets it.
        /// </summary>
        private static Boolean _isRememberPassword;
        /// <summary>
        /// Gates all automatic reconnect and re-login work. The timer handler and the Connected,
        /// LoginResponse and Disconnected handlers each check it, and Initialize resets it to
        /// false, so auto-reconnect does nothing until a caller sets IsPastInitialLogin to true.
        /// </summary>
        private static Boolean _isPastInitialLogin;

        // Variables - Live Setting
        private static SoftwareEdition _softwareEdition;
        /// <summary>
        /// This field, the edition above it and the type and name fields below are filled only by
        /// the LiveSettingResponse handler from the server's reply. Their property setters neither
        /// persist the value nor raise LiveSettingChange.
        /// </summary>
        private static PlanType _planType;
        private static DragLaneType _dragLaneType;
        private static DriverDisplayType _driverDisplayType;
        private static VehicleType _vehicleType;
        private static TemperatureDisplayType _temperatureDisplayType;
        private static MeasurementUnitType _measurementUnitType;
        /// <summary>
        /// Twenty sector names, then twenty segment names, each copied one to one from
        /// LiveSettingResponse. Until the first reply arrives, or a local setter runs, each holds
        /// null, the default for an unassigned string field.
        /// </summary>
        private static String _sector1Name;
        private static String _sector2Name;
        private static String _sector3Name;
        private static String _sector4Name;
        private static String _sector5Name;
        private static String _sector6Name;
        private static String _sector7Name;
        private static String _sector8Name;
        private static String _sector9Name;
        private static String _sector10Name;
        private static String _sector11Name;
        private static String _sector12Name;
        private static String _sector13Name;
        private static String _sector14Name;
        private static String _sector15Name;
        private static String _sector16Name;
        private static String _sector17Name;
        private static String _sector18Name;
        private static String _sector19Name;
        private static String _sector20Name;
        private static String _segment1Name;
        private static String _segment2Name;
        private static String _segment3Name;
        private static String _segment4Name;
        private static String _segment5Name;
        private static String _segment6Name;
        private static String _segment7Name;
        private static String _segment8Name;
        private static String _segment9Name;
        private static String _segment10Name;
        private static String _segment11Name;
        private static String _segment12Name;
        private static String _segment13Name;
        private static String _segment14Name;
        private static String _segment15Name;
        private static String _segment16Name;
        private static String _segment17Name;
        private static String _segment18Name;
        private static String _segment19Name;
        private static String _segment20Name;

        // Variables - Client Worker Auto Reconnect
        private static Timer _clientWorkerAutoReconnectTimer;

        // Variables - Live State
        private static LiveState _liveState;
        /// <summary>
        /// Holds the last choice made by UpdateLiveContentViewChangeType. It keeps its previous
        /// value whenever the live state or the mode falls outside the cases that method handles.
        /// </summary>
        private static LiveContentViewChangeType _liveContentViewChangeType;

        // Variables - Settings
        private static GeneralSetting _generalSetting;
        /// <summary>
        /// This settings object and its neighbours are loaded once by LoadDatabase. The property
        /// setters then change them in place, and each change is followed by a full write of the
        /// object back through DataManager.
        /// </summary>
        private static PitTimingSetting _pitTimingSetting;
        private static PracticeSetting _practiceSetting;
        private static RaceSetting _raceSetting;
        private static ServiceSetting _serviceSetting;
        private static TimingColorSetting _timingColorSetting;
        private static TimingColumnSetting _timingColumnSetting;

        // Variables - Services
        private static DataManager _dataManager;
        /// <summary>
        /// Created and started on a long-running task by LaunchCloudWorkerThread. CloseApplication
        /// calls Shutdown on it through a null-conditional, so closing before launch does not throw
        /// here.
        /// </summary>
        private static ICloudWorker _cloudWorker;
        private static Task _cloudWorkerTask;
        /// <summary>
        /// The device-center client. LaunchClientWorkerThread attaches its Connected,
        /// LoginResponse, Disconnected and two response events to the private handlers at the end
        /// of the class before Start is called.
        /// </summary>
        private static IClientWorker _clientWorker;
        private static Task _clientWorkerTask;

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Properties

        // Properties - Self
        public static Boolean IsHoleShotAvailable
        {
            // Has no setter. Initialize sets the backing field to true, and nothing else in this
            // class changes it afterwards.
            get
            {
                return _isHoleShotAvailable;
            }
        }

        // Properties - General Settings
        public static RaceVisionMode RaceVisionMode
        {
            // Every getter in the settings region reads the cached settings object directly, so it
            // throws NullReferenceException until LoadDatabase has filled that object. The
            // IPAddress, Password and IsAutomaticallyLogin getters guard against a missing service
            // setting.
            get
            {
                return _generalSetting.RaceVisionMode;
            }
            // Besides persisting and announcing the value, this setter re-runs
            // UpdateLiveContentViewChangeType. Switching between RaceView and PitTimingView during
            // Practice or Race therefore raises LiveContentViewChange at once, on the UI
            // dispatcher.
            set
            {
                // If the value is equal, the database write and both events are skipped. Because
                // of this check, ResetGeneralSetting writes only the fields that differ from their
                // defaults.
                if (_generalSetting.RaceVisionMode != value)
                {
                    _generalSetting.RaceVisionMode = value;
                    // DataManager receives the whole cached GeneralSetting object, not just the
                    // field changed here.
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    // Persisting comes first, then GeneralSettingChanged, then the view
                    // recomputation. Listeners of either event therefore already see the saved
                    // mode.
                    OnGeneralSettingChanged();
                    UpdateLiveContentViewChangeType();
                }
            }
        }
        /// <summary>
        /// A persisted flag that ResetGeneralSetting sets to false. This class stores the value but
        /// does not switch to full screen itself.
        /// </summary>
        public static Boolean StartInFullScreenMode
        {
            get
            {
                return _generalSetting.StartInFullScreenMode;
            }
            set
            {
                if (_generalSetting.StartInFullScreenMode != value)
                {
                    _generalSetting.StartInFullScreenMode = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Byte arrays are compared by reference here, so assigning a new array with identical
        /// bytes still counts as a change and is written. Assigning null, as ResetGeneralSetting
        /// does, counts as a change only when an array was set.
        /// </summary>
        public static Byte[] LogoPicture
        {
            get
            {
                return _generalSetting.LogoPicture;
            }
            set
            {
                if (_generalSetting.LogoPicture != value)
                {
                    _generalSetting.LogoPicture = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Enum setting persisted with the general group; ResetGeneralSetting sets it to
        /// LessThanPrimaryForeground.
        /// </summary>
        public static LogoPosition LogoPosition
        {
            get
            {
                return _generalSetting.LogoPosition;
            }
            set
            {
                if (_generalSetting.LogoPosition != value)
                {
                    _generalSetting.LogoPosition = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// ResetGeneralSetting sets it to TopBottomIfTooWide. Like the other general fields, the
        /// value is persisted before GeneralSettingChanged is raised.
        /// </summary>
        public static LogoAlignment LogoAlignment
        {
            get
            {
                return _generalSetting.LogoAlignment;
            }
            set
            {
                if (_generalSetting.LogoAlignment != value)
                {
                    _generalSetting.LogoAlignment = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Colours are held as strings, and ResetGeneralSetting writes them in the eight-digit
        /// "#AARRGGBB" form, e.g. "#FF1D8FB8". The string != operator compares text exactly, so the
        /// same colour typed in different letter case still counts as a change and is written
        /// again.
        /// </summary>
        public static String LogoBackgroundColor
        {
            get
            {
                return _generalSetting.LogoBackgroundColor;
            }
            set
            {
                if (_generalSetting.LogoBackgroundColor != value)
                {
                    _generalSetting.LogoBackgroundColor = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// ResetGeneralSetting sets it to "#FFFFFFFF". No format check is made, so any string,
        /// including an empty one, is stored as given.
        /// </summary>
        public static String PrimaryForegroundColor
        {
            get
            {
                return _generalSetting.PrimaryForegroundColor;
            }
            set
            {
                if (_generalSetting.PrimaryForegroundColor != value)
                {
                    _generalSetting.PrimaryForegroundColor = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FF1D8FB8", the same value as LogoBackgroundColor, so after a reset both
        /// fields hold identical text.
        /// </summary>
        public static String PrimaryBackgroundColor
        {
            get
            {
                return _generalSetting.PrimaryBackgroundColor;
            }
            set
            {
                if (_generalSetting.PrimaryBackgroundColor != value)
                {
                    _generalSetting.PrimaryBackgroundColor = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFFFFFFF", the same value as PrimaryForegroundColor.
        /// </summary>
        public static String LiveContentBackgroundColor
        {
            get
            {
                return _generalSetting.LiveContentBackgroundColor;
            }
            set
            {
                if (_generalSetting.LiveContentBackgroundColor != value)
                {
                    _generalSetting.LiveContentBackgroundColor = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }
        /// <summary>
        /// Int64 with no range check. ResetSettings gives this zoom 10, and it gives the
        /// pit-timing, practice and race zooms the same value.
        /// </summary>
        public static Int64 GeneralDisplayZoom
        {
            get
            {
                return _generalSetting.DisplayZoom;
            }
            set
            {
                if (_generalSetting.DisplayZoom != value)
                {
                    _generalSetting.DisplayZoom = value;
                    _dataManager.UpdateGeneralSetting(_generalSetting);
                    OnGeneralSettingChanged();
                }
            }
        }

        // Properties - Pit Timing Settings
        public static Int64 DisplayTimeoutSeconds
        {
            // Pit-timing properties persist through UpdatePitTimingSetting and announce changes
            // with PitTimingSettingChanged. This one resets to 10 seconds, and no bounds are
            // enforced, so zero or a negative count is stored as given.
            get
            {
                return _pitTimingSetting.DisplayTimeoutSeconds;
            }
            set
            {
                if (_pitTimingSetting.DisplayTimeoutSeconds != value)
                {
                    _pitTimingSetting.DisplayTimeoutSeconds = value;
                    _dataManager.UpdatePitTimingSetting(_pitTimingSetting);
                    OnPitTimingSettingChanged();
                }
            }
        }
        /// <summary>
        /// The pit timing view's own zoom, separate from GeneralDisplayZoom; it resets to 10.
        /// </summary>
        public static Int64 PitTimingDisplayZoom
        {
            get
            {
                return _pitTimingSetting.DisplayZoom;
            }
            set
            {
                if (_pitTimingSetting.DisplayZoom != value)
                {
                    _pitTimingSetting.DisplayZoom = value;
                    _dataManager.UpdatePitTimingSetting(_pitTimingSetting);
                    OnPitTimingSettingChanged();
                }
            }
        }

        // Properties - Practice Settings
        public static PracticeDisplayMode PracticeDisplayMode
        {
            // Practice properties persist through UpdatePracticeSetting and raise
            // PracticeSettingChanged. ResetPracticeSetting sets this mode to MultiLine.
            get
            {
                return _practiceSetting.PracticeDisplayMode;
            }
            set
            {
                if (_practiceSetting.PracticeDisplayMode != value)
                {
                    _practiceSetting.PracticeDisplayMode = value;
                    _dataManager.UpdatePracticeSetting(_practiceSetting);
                    OnPracticeSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to 1. It is persisted without a lower or upper bound, so values such as 0 or a
        /// negative number are accepted.
        /// </summary>
        public static Int64 RowsDisplayed
        {
            get
            {
                return _practiceSetting.RowsDisplayed;
            }
            set
            {
                if (_practiceSetting.RowsDisplayed != value)
                {
                    _practiceSetting.RowsDisplayed = value;
                    _dataManager.UpdatePracticeSetting(_practiceSetting);
                    OnPracticeSettingChanged();
                }
            }
        }
        /// <summary>
        /// Practice and race each keep their own ticker flag and loop time. This is the practice
        /// copy, which resets to true; changing it does not affect RaceShowNextRaceTicker.
        /// </summary>
        public static Boolean PracticeShowNextRaceTicker
        {
            get
            {
                return _practiceSetting.ShowNextRaceTicker;
            }
            set
            {
                if (_practiceSetting.ShowNextRaceTicker != value)
                {
                    _practiceSetting.ShowNextRaceTicker = value;
                    _dataManager.UpdatePracticeSetting(_practiceSetting);
                    OnPracticeSettingChanged();
                }
            }
        }
        /// <summary>
        /// Practice ticker loop length in seconds, reset to 30. It is stored as given, with no
        /// range check.
        /// </summary>
        public static Int64 PracticeNextRaceTickerLoopSeconds
        {
            get
            {
                return _practiceSetting.NextRaceTickerLoopSeconds;
            }
            set
            {
                if (_practiceSetting.NextRaceTickerLoopSeconds != value)
                {
                    _practiceSetting.NextRaceTickerLoopSeconds = value;
                    _dataManager.UpdatePracticeSetting(_practiceSetting);
                    OnPracticeSettingChanged();
                }
            }
        }
        /// <summary>
        /// Practice view zoom, reset to 10 like the other three zoom settings.
        /// </summary>
        public static Int64 PracticeDisplayZoom
        {
            get
            {
                return _practiceSetting.DisplayZoom;
            }
            set
            {
                if (_practiceSetting.DisplayZoom != value)
                {
                    _practiceSetting.DisplayZoom = value;
                    _dataManager.UpdatePracticeSetting(_practiceSetting);
                    OnPracticeSettingChanged();
                }
            }
        }

        // Properties - Race Settings
        public static Boolean ShowEstimatedPositions
        {
            // Race properties persist through UpdateRaceSetting and raise RaceSettingChanged. This
            // flag resets to true.
            get
            {
                return _raceSetting.ShowEstimatedPositions;
            }
            set
            {
                if (_raceSetting.ShowEstimatedPositions != value)
                {
                    _raceSetting.ShowEstimatedPositions = value;
                    _dataManager.UpdateRaceSetting(_raceSetting);
                    OnRaceSettingChanged();
                }
            }
        }
        /// <summary>
        /// The race copy of the ticker flag. It resets to true, independently of
        /// PracticeShowNextRaceTicker.
        /// </summary>
        public static Boolean RaceShowNextRaceTicker
        {
            get
            {
                return _raceSetting.ShowNextRaceTicker;
            }
            set
            {
                if (_raceSetting.ShowNextRaceTicker != value)
                {
                    _raceSetting.ShowNextRaceTicker = value;
                    _dataManager.UpdateRaceSetting(_raceSetting);
                    OnRaceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Race ticker loop length in seconds, reset to 30, the same value as the practice loop.
        /// </summary>
        public static Int64 RaceNextRaceTickerLoopSeconds
        {
            get
            {
                return _raceSetting.NextRaceTickerLoopSeconds;
            }
            set
            {
                if (_raceSetting.NextRaceTickerLoopSeconds != value)
                {
                    _raceSetting.NextRaceTickerLoopSeconds = value;
                    _dataManager.UpdateRaceSetting(_raceSetting);
                    OnRaceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Race view zoom, reset to 10.
        /// </summary>
        public static Int64 RaceDisplayZoom
        {
            get
            {
                return _raceSetting.DisplayZoom;
            }
            set
            {
                if (_raceSetting.DisplayZoom != value)
                {
                    _raceSetting.DisplayZoom = value;
                    _dataManager.UpdateRaceSetting(_raceSetting);
                    OnRaceSettingChanged();
                }
            }
        }

        // Properties - Service Settings
        public static String IPAddress
        {
            // The null-conditional read returns null instead of throwing when the service setting
            // has not yet been loaded.
            get
            {
                return _serviceSetting?.IPAddress;
            }
            // The reconnect timer handler reads the service setting's IPAddress each time it
            // connects, so a new address is used on the next attempt without restarting anything
            // here.
            set
            {
                if (_serviceSetting.IPAddress != value)
                {
                    _serviceSetting.IPAddress = value;
                    _dataManager.UpdateServiceSetting(_serviceSetting);
                    OnServiceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Also returns null before loading instead of throwing. The stored value is what both
        /// automatic login paths, the timer tick and the Connected handler, pass to
        /// ClientWorker.Login.
        /// </summary>
        public static String Password
        {
            get
            {
                return _serviceSetting?.Password;
            }
            set
            {
                // A changed password is written to the database at once. CloseApplication blanks
                // it again at exit unless IsRememberPassword is true by then.
                if (_serviceSetting.Password != value)
                {
                    _serviceSetting.Password = value;
                    _dataManager.UpdateServiceSetting(_serviceSetting);
                    OnServiceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one also drives the reconnect timer, after the value has
        /// been persisted and ServiceSettingChanged has been raised.
        /// </summary>
        public static Boolean IsAutoReconnecting
        {
            get
            {
                return _serviceSetting.IsAutoReconnecting;
            }
            set
            {
                if (_serviceSetting.IsAutoReconnecting != value)
                {
                    _serviceSetting.IsAutoReconnecting = value;
                    _dataManager.UpdateServiceSetting(_serviceSetting);
                    OnServiceSettingChanged();

                    // Turning the option on starts the timer only when the client is disconnected,
                    // or connected but not logged in. If the client is connected and logged in,
                    // the timer stays stopped until a later Disconnected event starts it.
                    if (_serviceSetting.IsAutoReconnecting == true && (_clientWorker.IsConnected == false || _clientWorker.IsLoggedIn == false))
                    {
                        // Checking Enabled avoids calling Start on a timer that is already
                        // counting.
                        if (_clientWorkerAutoReconnectTimer.Enabled == false)
                        {
                            _clientWorkerAutoReconnectTimer.Start();
                        }
                    }

                    // Turning the option off stops a running timer. The Elapsed handler also
                    // rechecks the option, so a tick already under way at that moment does
                    // nothing.
                    if (_serviceSetting.IsAutoReconnecting == false && _clientWorkerAutoReconnectTimer.Enabled == true)
                    {
                        _clientWorkerAutoReconnectTimer.Stop();
                    }
                }
            }
        }
        /// <summary>
        /// Kept in seconds in the setting and converted to milliseconds for the timer.
        /// </summary>
        public static Int64 AutoReconnectIntervalSeconds
        {
            get
            {
                return _serviceSetting.AutoReconnectIntervalSeconds;
            }
            set
            {
                if (_serviceSetting.AutoReconnectIntervalSeconds != value)
                {
                    _serviceSetting.AutoReconnectIntervalSeconds = value;
                    _dataManager.UpdateServiceSetting(_serviceSetting);
                    OnServiceSettingChanged();
                    // Converted to milliseconds, e.g. 15 becomes 15000. Timer.Interval throws
                    // ArgumentException for zero or less, and assigning it while the timer is
                    // running restarts the count. The new value has already been persisted and
                    // announced before this assignment.
                    _clientWorkerAutoReconnectTimer.Interval = value * 1000;
                }
            }
        }
        /// <summary>
        /// Persisted with the service setting and returned to callers. No code in this class reads
        /// it to log in.
        /// </summary>
        public static Boolean IsAutomaticallyLogin
        {
            get
            {
                // This guard returns false when the service setting has not been loaded yet,
                // instead of throwing.
                if (_serviceSetting == null) return false;
                return _serviceSetting.IsAutomaticallyLogin;
            }
            set
            {
                if (_serviceSetting.IsAutomaticallyLogin != value)
                {
                    _serviceSetting.IsAutomaticallyLogin = value;
                    _dataManager.UpdateServiceSetting(_serviceSetting);
                    OnServiceSettingChanged();
                }
            }
        }

        // Properties - Timing Color Settings
        public static Int64 ChaseGroupingsFirstSeconds
        {
            // Timing-colour properties persist through UpdateTimingColorSetting. This threshold
            // and ChaseGroupingsSecondSeconds announce a change with RaceSettingChanged, while the
            // colour strings raise TimingColorSettingChanged. It resets to 1 second.
            get
            {
                return _timingColorSetting.ChaseGroupingsFirstSeconds;
            }
            set
            {
                if (_timingColorSetting.ChaseGroupingsFirstSeconds != value)
                {
                    _timingColorSetting.ChaseGroupingsFirstSeconds = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnRaceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Colour paired with the first chase threshold; ResetTimingColorSetting sets it to
        /// "#008000".
        /// </summary>
        public static String ChaseGroupingsFirstColor
        {
            get
            {
                return _timingColorSetting.ChaseGroupingsFirstColor;
            }
            set
            {
                if (_timingColorSetting.ChaseGroupingsFirstColor != value)
                {
                    _timingColorSetting.ChaseGroupingsFirstColor = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Second chase threshold in seconds, reset to 2, one more than the first threshold's reset
        /// value of 1. Nothing here keeps the second threshold above the first.
        /// </summary>
        public static Int64 ChaseGroupingsSecondSeconds
        {
            get
            {
                return _timingColorSetting.ChaseGroupingsSecondSeconds;
            }
            set
            {
                if (_timingColorSetting.ChaseGroupingsSecondSeconds != value)
                {
                    _timingColorSetting.ChaseGroupingsSecondSeconds = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnRaceSettingChanged();
                }
            }
        }
        /// <summary>
        /// Colour paired with the second threshold; it resets to "#FF0000".
        /// </summary>
        public static String ChaseGroupingsSecondColor
        {
            get
            {
                return _timingColorSetting.ChaseGroupingsSecondColor;
            }
            set
            {
                if (_timingColorSetting.ChaseGroupingsSecondColor != value)
                {
                    _timingColorSetting.ChaseGroupingsSecondColor = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// ResetTimingColorSetting writes these colours as six-digit "#RRGGBB" strings, without the
        /// alpha prefix used by the general colours. Neither form is validated here. This one
        /// resets to "#FFFFFF".
        /// </summary>
        public static String ColorIdle
        {
            get
            {
                return _timingColorSetting.ColorIdle;
            }
            set
            {
                if (_timingColorSetting.ColorIdle != value)
                {
                    _timingColorSetting.ColorIdle = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#DD7777"; like the others, it is written only when the text differs.
        /// </summary>
        public static String ColorNotCheckedIn
        {
            get
            {
                return _timingColorSetting.ColorNotCheckedIn;
            }
            set
            {
                if (_timingColorSetting.ColorNotCheckedIn != value)
                {
                    _timingColorSetting.ColorNotCheckedIn = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFFF00", the same default as ColorLapCrossedForFinish, so the two are
        /// identical after a reset until one of them is changed.
        /// </summary>
        public static String ColorLapCrossed
        {
            get
            {
                return _timingColorSetting.ColorLapCrossed;
            }
            set
            {
                if (_timingColorSetting.ColorLapCrossed != value)
                {
                    _timingColorSetting.ColorLapCrossed = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FF9999".
        /// </summary>
        public static String ColorInvalidLap
        {
            get
            {
                return _timingColorSetting.ColorInvalidLap;
            }
            set
            {
                if (_timingColorSetting.ColorInvalidLap != value)
                {
                    _timingColorSetting.ColorInvalidLap = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFA500".
        /// </summary>
        public static String ColorExceededTime
        {
            get
            {
                return _timingColorSetting.ColorExceededTime;
            }
            set
            {
                if (_timingColorSetting.ColorExceededTime != value)
                {
                    _timingColorSetting.ColorExceededTime = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shares the "#90EE90" default with ColorFastestLapOfRace, so both states get the same
        /// colour after a reset.
        /// </summary>
        public static String ColorLastLapFastest
        {
            get
            {
                return _timingColorSetting.ColorLastLapFastest;
            }
            set
            {
                if (_timingColorSetting.ColorLastLapFastest != value)
                {
                    _timingColorSetting.ColorLastLapFastest = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFC0CB".
        /// </summary>
        public static String ColorLastLapBad
        {
            get
            {
                return _timingColorSetting.ColorLastLapBad;
            }
            set
            {
                if (_timingColorSetting.ColorLastLapBad != value)
                {
                    _timingColorSetting.ColorLastLapBad = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Its reset value matches ColorLastLapFastest. It is still a separate stored field, so the
        /// two can be set apart.
        /// </summary>
        public static String ColorFastestLapOfRace
        {
            get
            {
                return _timingColorSetting.ColorFastestLapOfRace;
            }
            set
            {
                if (_timingColorSetting.ColorFastestLapOfRace != value)
                {
                    _timingColorSetting.ColorFastestLapOfRace = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFDF00", the same value as ColorSegmentActive.
        /// </summary>
        public static String ColorSectorActive
        {
            get
            {
                return _timingColorSetting.ColorSectorActive;
            }
            set
            {
                if (_timingColorSetting.ColorSectorActive != value)
                {
                    _timingColorSetting.ColorSectorActive = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// A separate field from ColorSectorActive, even though both reset to the same text.
        /// </summary>
        public static String ColorSegmentActive
        {
            get
            {
                return _timingColorSetting.ColorSegmentActive;
            }
            set
            {
                if (_timingColorSetting.ColorSegmentActive != value)
                {
                    _timingColorSetting.ColorSegmentActive = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#66FF00".
        /// </summary>
        public static String ColorJokerLaneActive
        {
            get
            {
                return _timingColorSetting.ColorJokerLaneActive;
            }
            set
            {
                if (_timingColorSetting.ColorJokerLaneActive != value)
                {
                    _timingColorSetting.ColorJokerLaneActive = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#F88FFF".
        /// </summary>
        public static String ColorPitLaneActive
        {
            get
            {
                return _timingColorSetting.ColorPitLaneActive;
            }
            set
            {
                if (_timingColorSetting.ColorPitLaneActive != value)
                {
                    _timingColorSetting.ColorPitLaneActive = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FF9900".
        /// </summary>
        public static String ColorFinalLap
        {
            get
            {
                return _timingColorSetting.ColorFinalLap;
            }
            set
            {
                if (_timingColorSetting.ColorFinalLap != value)
                {
                    _timingColorSetting.ColorFinalLap = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#FFFF00", matching ColorLapCrossed.
        /// </summary>
        public static String ColorLapCrossedForFinish
        {
            get
            {
                return _timingColorSetting.ColorLapCrossedForFinish;
            }
            set
            {
                if (_timingColorSetting.ColorLapCrossedForFinish != value)
                {
                    _timingColorSetting.ColorLapCrossedForFinish = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to "#D3D3D3". It is the last colour assigned before ResetTimingColorSetting raises
        /// TimingColorSettingChanged explicitly.
        /// </summary>
        public static String ColorRaceComplete
        {
            get
            {
                return _timingColorSetting.ColorRaceComplete;
            }
            set
            {
                if (_timingColorSetting.ColorRaceComplete != value)
                {
                    _timingColorSetting.ColorRaceComplete = value;
                    _dataManager.UpdateTimingColorSetting(_timingColorSetting);
                    OnTimingColorSettingChanged();
                }
            }
        }

        // Properties - Timing Column Settings
        public static Int64 PositionOrderNumber
        {
            // Timing-column properties persist through UpdateTimingColumnSetting and raise
            // TimingColumnSettingChanged. Position has an order number but no visibility flag in
            // this class. The reset gives it 0, the lowest value in a reset sequence that runs
            // from 0 to 55.
            get
            {
                return _timingColumnSetting.PositionOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.PositionOrderNumber != value)
                {
                    _timingColumnSetting.PositionOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset. The visibility flags and order numbers are independent, so hiding a
        /// column keeps its order number.
        /// </summary>
        public static Boolean TransPaceVisible
        {
            get
            {
                return _timingColumnSetting.TransPaceVisible;
            }
            set
            {
                if (_timingColumnSetting.TransPaceVisible != value)
                {
                    _timingColumnSetting.TransPaceVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to 1, directly after Position.
        /// </summary>
        public static Int64 TransPaceOrderNumber
        {
            get
            {
                return _timingColumnSetting.TransPaceOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.TransPaceOrderNumber != value)
                {
                    _timingColumnSetting.TransPaceOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Like Position, the car number has only an order number here. The reset gives it 2, and
        /// the permanent car number, also without a visibility flag, gets 3.
        /// </summary>
        public static Int64 CarNumberOrderNumber
        {
            get
            {
                return _timingColumnSetting.CarNumberOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.CarNumberOrderNumber != value)
                {
                    _timingColumnSetting.CarNumberOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to 3. Nothing checks that order numbers stay unique, so setting this to 2 leaves
        /// two columns sharing order 2.
        /// </summary>
        public static Int64 PermanentCarNumberOrderNumber
        {
            get
            {
                return _timingColumnSetting.PermanentCarNumberOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.PermanentCarNumberOrderNumber != value)
                {
                    _timingColumnSetting.PermanentCarNumberOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 4.
        /// </summary>
        public static Boolean DriverPictureVisible
        {
            get
            {
                return _timingColumnSetting.DriverPictureVisible;
            }
            set
            {
                if (_timingColumnSetting.DriverPictureVisible != value)
                {
                    _timingColumnSetting.DriverPictureVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to 4, between the permanent car number's 3 and the manufacturer's 5.
        /// </summary>
        public static Int64 DriverPictureOrderNumber
        {
            get
            {
                return _timingColumnSetting.DriverPictureOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.DriverPictureOrderNumber != value)
                {
                    _timingColumnSetting.DriverPictureOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 5. GlobalManufacturerLogos exposes the shared logo list
        /// loaded at startup.
        /// </summary>
        public static Boolean ManufacturerVisible
        {
            get
            {
                return _timingColumnSetting.ManufacturerVisible;
            }
            set
            {
                if (_timingColumnSetting.ManufacturerVisible != value)
                {
                    _timingColumnSetting.ManufacturerVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 ManufacturerOrderNumber
        {
            get
            {
                return _timingColumnSetting.ManufacturerOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.ManufacturerOrderNumber != value)
                {
                    _timingColumnSetting.ManufacturerOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 6; the chassis logos come from
        /// GlobalChassisManufacturerLogos.
        /// </summary>
        public static Boolean ChassisManufacturerVisible
        {
            get
            {
                return _timingColumnSetting.ChassisManufacturerVisible;
            }
            set
            {
                if (_timingColumnSetting.ChassisManufacturerVisible != value)
                {
                    _timingColumnSetting.ChassisManufacturerVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 ChassisManufacturerOrderNumber
        {
            get
            {
                return _timingColumnSetting.ChassisManufacturerOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.ChassisManufacturerOrderNumber != value)
                {
                    _timingColumnSetting.ChassisManufacturerOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 7; the flag images are exposed through CountryFlags.
        /// </summary>
        public static Boolean CountryFlagVisible
        {
            get
            {
                return _timingColumnSetting.CountryFlagVisible;
            }
            set
            {
                if (_timingColumnSetting.CountryFlagVisible != value)
                {
                    _timingColumnSetting.CountryFlagVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 CountryFlagOrderNumber
        {
            get
            {
                return _timingColumnSetting.CountryFlagOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.CountryFlagOrderNumber != value)
                {
                    _timingColumnSetting.CountryFlagOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 8.
        /// </summary>
        public static Boolean GroupingsVisible
        {
            get
            {
                return _timingColumnSetting.GroupingsVisible;
            }
            set
            {
                if (_timingColumnSetting.GroupingsVisible != value)
                {
                    _timingColumnSetting.GroupingsVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 GroupingsOrderNumber
        {
            get
            {
                return _timingColumnSetting.GroupingsOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.GroupingsOrderNumber != value)
                {
                    _timingColumnSetting.GroupingsOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 9.
        /// </summary>
        public static Boolean DriverNameVisible
        {
            get
            {
                return _timingColumnSetting.DriverNameVisible;
            }
            set
            {
                if (_timingColumnSetting.DriverNameVisible != value)
                {
                    _timingColumnSetting.DriverNameVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 DriverNameOrderNumber
        {
            get
            {
                return _timingColumnSetting.DriverNameOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.DriverNameOrderNumber != value)
                {
                    _timingColumnSetting.DriverNameOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 10.
        /// </summary>
        public static Boolean LapsVisible
        {
            get
            {
                return _timingColumnSetting.LapsVisible;
            }
            set
            {
                if (_timingColumnSetting.LapsVisible != value)
                {
                    _timingColumnSetting.LapsVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 LapsOrderNumber
        {
            get
            {
                return _timingColumnSetting.LapsOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.LapsOrderNumber != value)
                {
                    _timingColumnSetting.LapsOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 11.
        /// </summary>
        public static Boolean LapTimeVisible
        {
            get
            {
                return _timingColumnSetting.LapTimeVisible;
            }
            set
            {
                if (_timingColumnSetting.LapTimeVisible != value)
                {
                    _timingColumnSetting.LapTimeVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 LapTimeOrderNumber
        {
            get
            {
                return _timingColumnSetting.LapTimeOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.LapTimeOrderNumber != value)
                {
                    _timingColumnSetting.LapTimeOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 12.
        /// </summary>
        public static Boolean SpeedVisible
        {
            get
            {
                return _timingColumnSetting.SpeedVisible;
            }
            set
            {
                if (_timingColumnSetting.SpeedVisible != value)
                {
                    _timingColumnSetting.SpeedVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 SpeedOrderNumber
        {
            get
            {
                return _timingColumnSetting.SpeedOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.SpeedOrderNumber != value)
                {
                    _timingColumnSetting.SpeedOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 13, the last column before the sectors.
        /// </summary>
        public static Boolean RaceLineVisible
        {
            get
            {
                return _timingColumnSetting.RaceLineVisible;
            }
            set
            {
                if (_timingColumnSetting.RaceLineVisible != value)
                {
                    _timingColumnSetting.RaceLineVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 RaceLineOrderNumber
        {
            get
            {
                return _timingColumnSetting.RaceLineOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.RaceLineOrderNumber != value)
                {
                    _timingColumnSetting.RaceLineOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// A reset hides all twenty sector columns and numbers them consecutively from 14, so
        /// sector n gets 13 + n; e.g. sector 1 gets 14 and sector 20 gets 33.
        /// </summary>
        public static Boolean Sector1Visible
        {
            get
            {
                return _timingColumnSetting.Sector1Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector1Visible != value)
                {
                    _timingColumnSetting.Sector1Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Reset to 14. Values are stored as given, so setting this to 9 leaves it sharing order 9
        /// with the driver name.
        /// </summary>
        public static Int64 Sector1OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector1OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector1OrderNumber != value)
                {
                    _timingColumnSetting.Sector1OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 2: hidden after a reset, with order 15 (13 + 2).
        /// </summary>
        public static Boolean Sector2Visible
        {
            get
            {
                return _timingColumnSetting.Sector2Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector2Visible != value)
                {
                    _timingColumnSetting.Sector2Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector2OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector2OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector2OrderNumber != value)
                {
                    _timingColumnSetting.Sector2OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 3: hidden after a reset, with order 16.
        /// </summary>
        public static Boolean Sector3Visible
        {
            get
            {
                return _timingColumnSetting.Sector3Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector3Visible != value)
                {
                    _timingColumnSetting.Sector3Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector3OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector3OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector3OrderNumber != value)
                {
                    _timingColumnSetting.Sector3OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 4: hidden after a reset, with order 17.
        /// </summary>
        public static Boolean Sector4Visible
        {
            get
            {
                return _timingColumnSetting.Sector4Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector4Visible != value)
                {
                    _timingColumnSetting.Sector4Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector4OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector4OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector4OrderNumber != value)
                {
                    _timingColumnSetting.Sector4OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 5: hidden after a reset, with order 18.
        /// </summary>
        public static Boolean Sector5Visible
        {
            get
            {
                return _timingColumnSetting.Sector5Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector5Visible != value)
                {
                    _timingColumnSetting.Sector5Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector5OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector5OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector5OrderNumber != value)
                {
                    _timingColumnSetting.Sector5OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 6: hidden after a reset, with order 19.
        /// </summary>
        public static Boolean Sector6Visible
        {
            get
            {
                return _timingColumnSetting.Sector6Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector6Visible != value)
                {
                    _timingColumnSetting.Sector6Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector6OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector6OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector6OrderNumber != value)
                {
                    _timingColumnSetting.Sector6OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 7: hidden after a reset, with order 20.
        /// </summary>
        public static Boolean Sector7Visible
        {
            get
            {
                return _timingColumnSetting.Sector7Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector7Visible != value)
                {
                    _timingColumnSetting.Sector7Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector7OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector7OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector7OrderNumber != value)
                {
                    _timingColumnSetting.Sector7OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 8: hidden after a reset, with order 21.
        /// </summary>
        public static Boolean Sector8Visible
        {
            get
            {
                return _timingColumnSetting.Sector8Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector8Visible != value)
                {
                    _timingColumnSetting.Sector8Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector8OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector8OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector8OrderNumber != value)
                {
                    _timingColumnSetting.Sector8OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 9: hidden after a reset, with order 22.
        /// </summary>
        public static Boolean Sector9Visible
        {
            get
            {
                return _timingColumnSetting.Sector9Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector9Visible != value)
                {
                    _timingColumnSetting.Sector9Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector9OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector9OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector9OrderNumber != value)
                {
                    _timingColumnSetting.Sector9OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 10: hidden after a reset, with order 23.
        /// </summary>
        public static Boolean Sector10Visible
        {
            get
            {
                return _timingColumnSetting.Sector10Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector10Visible != value)
                {
                    _timingColumnSetting.Sector10Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector10OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector10OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector10OrderNumber != value)
                {
                    _timingColumnSetting.Sector10OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 11: hidden after a reset, with order 24.
        /// </summary>
        public static Boolean Sector11Visible
        {
            get
            {
                return _timingColumnSetting.Sector11Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector11Visible != value)
                {
                    _timingColumnSetting.Sector11Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector11OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector11OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector11OrderNumber != value)
                {
                    _timingColumnSetting.Sector11OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 12: hidden after a reset, with order 25.
        /// </summary>
        public static Boolean Sector12Visible
        {
            get
            {
                return _timingColumnSetting.Sector12Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector12Visible != value)
                {
                    _timingColumnSetting.Sector12Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector12OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector12OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector12OrderNumber != value)
                {
                    _timingColumnSetting.Sector12OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 13: hidden after a reset, with order 26.
        /// </summary>
        public static Boolean Sector13Visible
        {
            get
            {
                return _timingColumnSetting.Sector13Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector13Visible != value)
                {
                    _timingColumnSetting.Sector13Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector13OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector13OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector13OrderNumber != value)
                {
                    _timingColumnSetting.Sector13OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 14: hidden after a reset, with order 27.
        /// </summary>
        public static Boolean Sector14Visible
        {
            get
            {
                return _timingColumnSetting.Sector14Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector14Visible != value)
                {
                    _timingColumnSetting.Sector14Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector14OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector14OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector14OrderNumber != value)
                {
                    _timingColumnSetting.Sector14OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 15: hidden after a reset, with order 28.
        /// </summary>
        public static Boolean Sector15Visible
        {
            get
            {
                return _timingColumnSetting.Sector15Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector15Visible != value)
                {
                    _timingColumnSetting.Sector15Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector15OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector15OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector15OrderNumber != value)
                {
                    _timingColumnSetting.Sector15OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 16: hidden after a reset, with order 29.
        /// </summary>
        public static Boolean Sector16Visible
        {
            get
            {
                return _timingColumnSetting.Sector16Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector16Visible != value)
                {
                    _timingColumnSetting.Sector16Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector16OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector16OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector16OrderNumber != value)
                {
                    _timingColumnSetting.Sector16OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 17: hidden after a reset, with order 30.
        /// </summary>
        public static Boolean Sector17Visible
        {
            get
            {
                return _timingColumnSetting.Sector17Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector17Visible != value)
                {
                    _timingColumnSetting.Sector17Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector17OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector17OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector17OrderNumber != value)
                {
                    _timingColumnSetting.Sector17OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 18: hidden after a reset, with order 31.
        /// </summary>
        public static Boolean Sector18Visible
        {
            get
            {
                return _timingColumnSetting.Sector18Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector18Visible != value)
                {
                    _timingColumnSetting.Sector18Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector18OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector18OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector18OrderNumber != value)
                {
                    _timingColumnSetting.Sector18OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 19: hidden after a reset, with order 32.
        /// </summary>
        public static Boolean Sector19Visible
        {
            get
            {
                return _timingColumnSetting.Sector19Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector19Visible != value)
                {
                    _timingColumnSetting.Sector19Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector19OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector19OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector19OrderNumber != value)
                {
                    _timingColumnSetting.Sector19OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Sector 20: hidden after a reset, with order 33. The joker lane follows at 34.
        /// </summary>
        public static Boolean Sector20Visible
        {
            get
            {
                return _timingColumnSetting.Sector20Visible;
            }
            set
            {
                if (_timingColumnSetting.Sector20Visible != value)
                {
                    _timingColumnSetting.Sector20Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Sector20OrderNumber
        {
            get
            {
                return _timingColumnSetting.Sector20OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Sector20OrderNumber != value)
                {
                    _timingColumnSetting.Sector20OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment columns have visibility and order properties like the sectors, but
        /// ResetTimingColumnSetting assigns none of them. A settings reset therefore keeps whatever
        /// visibility and order are stored for the segments.
        /// </summary>
        public static Boolean Segment1Visible
        {
            get
            {
                return _timingColumnSetting.Segment1Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment1Visible != value)
                {
                    _timingColumnSetting.Segment1Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Not touched by a reset; only this setter changes the stored value.
        /// </summary>
        public static Int64 Segment1OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment1OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment1OrderNumber != value)
                {
                    _timingColumnSetting.Segment1OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Like segment 1, it is left alone by ResetSettings.
        /// </summary>
        public static Boolean Segment2Visible
        {
            get
            {
                return _timingColumnSetting.Segment2Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment2Visible != value)
                {
                    _timingColumnSetting.Segment2Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment2OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment2OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment2OrderNumber != value)
                {
                    _timingColumnSetting.Segment2OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// No reset default exists in this class for segment 3's visibility.
        /// </summary>
        public static Boolean Segment3Visible
        {
            get
            {
                return _timingColumnSetting.Segment3Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment3Visible != value)
                {
                    _timingColumnSetting.Segment3Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment3OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment3OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment3OrderNumber != value)
                {
                    _timingColumnSetting.Segment3OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Changes persist and raise TimingColumnSettingChanged like the sector columns, but a
        /// reset does not include it.
        /// </summary>
        public static Boolean Segment4Visible
        {
            get
            {
                return _timingColumnSetting.Segment4Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment4Visible != value)
                {
                    _timingColumnSetting.Segment4Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment4OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment4OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment4OrderNumber != value)
                {
                    _timingColumnSetting.Segment4OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment 5 visibility; only explicit assignments change it.
        /// </summary>
        public static Boolean Segment5Visible
        {
            get
            {
                return _timingColumnSetting.Segment5Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment5Visible != value)
                {
                    _timingColumnSetting.Segment5Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// The segment order numbers sit outside the 0 to 55 reset sequence, and no check keeps
        /// them from matching a value inside it.
        /// </summary>
        public static Int64 Segment5OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment5OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment5OrderNumber != value)
                {
                    _timingColumnSetting.Segment5OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment6Visible
        {
            get
            {
                return _timingColumnSetting.Segment6Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment6Visible != value)
                {
                    _timingColumnSetting.Segment6Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment6OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment6OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment6OrderNumber != value)
                {
                    _timingColumnSetting.Segment6OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment 7 visibility; a reset leaves it as stored.
        /// </summary>
        public static Boolean Segment7Visible
        {
            get
            {
                return _timingColumnSetting.Segment7Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment7Visible != value)
                {
                    _timingColumnSetting.Segment7Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment7OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment7OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment7OrderNumber != value)
                {
                    _timingColumnSetting.Segment7OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment8Visible
        {
            get
            {
                return _timingColumnSetting.Segment8Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment8Visible != value)
                {
                    _timingColumnSetting.Segment8Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment8OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment8OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment8OrderNumber != value)
                {
                    _timingColumnSetting.Segment8OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment9Visible
        {
            get
            {
                return _timingColumnSetting.Segment9Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment9Visible != value)
                {
                    _timingColumnSetting.Segment9Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment9OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment9OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment9OrderNumber != value)
                {
                    _timingColumnSetting.Segment9OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment 10 visibility; not assigned by ResetTimingColumnSetting.
        /// </summary>
        public static Boolean Segment10Visible
        {
            get
            {
                return _timingColumnSetting.Segment10Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment10Visible != value)
                {
                    _timingColumnSetting.Segment10Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment10OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment10OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment10OrderNumber != value)
                {
                    _timingColumnSetting.Segment10OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment11Visible
        {
            get
            {
                return _timingColumnSetting.Segment11Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment11Visible != value)
                {
                    _timingColumnSetting.Segment11Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment11OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment11OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment11OrderNumber != value)
                {
                    _timingColumnSetting.Segment11OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment12Visible
        {
            get
            {
                return _timingColumnSetting.Segment12Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment12Visible != value)
                {
                    _timingColumnSetting.Segment12Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment12OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment12OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment12OrderNumber != value)
                {
                    _timingColumnSetting.Segment12OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment13Visible
        {
            get
            {
                return _timingColumnSetting.Segment13Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment13Visible != value)
                {
                    _timingColumnSetting.Segment13Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment13OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment13OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment13OrderNumber != value)
                {
                    _timingColumnSetting.Segment13OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment14Visible
        {
            get
            {
                return _timingColumnSetting.Segment14Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment14Visible != value)
                {
                    _timingColumnSetting.Segment14Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment14OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment14OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment14OrderNumber != value)
                {
                    _timingColumnSetting.Segment14OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment 15 visibility; it keeps its stored value across a reset.
        /// </summary>
        public static Boolean Segment15Visible
        {
            get
            {
                return _timingColumnSetting.Segment15Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment15Visible != value)
                {
                    _timingColumnSetting.Segment15Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment15OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment15OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment15OrderNumber != value)
                {
                    _timingColumnSetting.Segment15OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment16Visible
        {
            get
            {
                return _timingColumnSetting.Segment16Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment16Visible != value)
                {
                    _timingColumnSetting.Segment16Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment16OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment16OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment16OrderNumber != value)
                {
                    _timingColumnSetting.Segment16OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment17Visible
        {
            get
            {
                return _timingColumnSetting.Segment17Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment17Visible != value)
                {
                    _timingColumnSetting.Segment17Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment17OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment17OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment17OrderNumber != value)
                {
                    _timingColumnSetting.Segment17OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment18Visible
        {
            get
            {
                return _timingColumnSetting.Segment18Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment18Visible != value)
                {
                    _timingColumnSetting.Segment18Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment18OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment18OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment18OrderNumber != value)
                {
                    _timingColumnSetting.Segment18OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Boolean Segment19Visible
        {
            get
            {
                return _timingColumnSetting.Segment19Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment19Visible != value)
                {
                    _timingColumnSetting.Segment19Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment19OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment19OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment19OrderNumber != value)
                {
                    _timingColumnSetting.Segment19OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Segment 20 is the last of the twenty segment columns; like the others, it is not reset.
        /// </summary>
        public static Boolean Segment20Visible
        {
            get
            {
                return _timingColumnSetting.Segment20Visible;
            }
            set
            {
                if (_timingColumnSetting.Segment20Visible != value)
                {
                    _timingColumnSetting.Segment20Visible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Segment20OrderNumber
        {
            get
            {
                return _timingColumnSetting.Segment20OrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Segment20OrderNumber != value)
                {
                    _timingColumnSetting.Segment20OrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 34, the first value after the sectors.
        /// </summary>
        public static Boolean JokerLaneVisible
        {
            get
            {
                return _timingColumnSetting.JokerLaneVisible;
            }
            set
            {
                if (_timingColumnSetting.JokerLaneVisible != value)
                {
                    _timingColumnSetting.JokerLaneVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 JokerLaneOrderNumber
        {
            get
            {
                return _timingColumnSetting.JokerLaneOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.JokerLaneOrderNumber != value)
                {
                    _timingColumnSetting.JokerLaneOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 35.
        /// </summary>
        public static Boolean PitTimeVisible
        {
            get
            {
                return _timingColumnSetting.PitTimeVisible;
            }
            set
            {
                if (_timingColumnSetting.PitTimeVisible != value)
                {
                    _timingColumnSetting.PitTimeVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 PitTimeOrderNumber
        {
            get
            {
                return _timingColumnSetting.PitTimeOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.PitTimeOrderNumber != value)
                {
                    _timingColumnSetting.PitTimeOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 36.
        /// </summary>
        public static Boolean PitLastVisible
        {
            get
            {
                return _timingColumnSetting.PitLastVisible;
            }
            set
            {
                if (_timingColumnSetting.PitLastVisible != value)
                {
                    _timingColumnSetting.PitLastVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 PitLastOrderNumber
        {
            get
            {
                return _timingColumnSetting.PitLastOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.PitLastOrderNumber != value)
                {
                    _timingColumnSetting.PitLastOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 37.
        /// </summary>
        public static Boolean PaceVisible
        {
            get
            {
                return _timingColumnSetting.PaceVisible;
            }
            set
            {
                if (_timingColumnSetting.PaceVisible != value)
                {
                    _timingColumnSetting.PaceVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 PaceOrderNumber
        {
            get
            {
                return _timingColumnSetting.PaceOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.PaceOrderNumber != value)
                {
                    _timingColumnSetting.PaceOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 38.
        /// </summary>
        public static Boolean BehindLeadVisible
        {
            get
            {
                return _timingColumnSetting.BehindLeadVisible;
            }
            set
            {
                if (_timingColumnSetting.BehindLeadVisible != value)
                {
                    _timingColumnSetting.BehindLeadVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 BehindLeadOrderNumber
        {
            get
            {
                return _timingColumnSetting.BehindLeadOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.BehindLeadOrderNumber != value)
                {
                    _timingColumnSetting.BehindLeadOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 39.
        /// </summary>
        public static Boolean BehindNextVisible
        {
            get
            {
                return _timingColumnSetting.BehindNextVisible;
            }
            set
            {
                if (_timingColumnSetting.BehindNextVisible != value)
                {
                    _timingColumnSetting.BehindNextVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 BehindNextOrderNumber
        {
            get
            {
                return _timingColumnSetting.BehindNextOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.BehindNextOrderNumber != value)
                {
                    _timingColumnSetting.BehindNextOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 40.
        /// </summary>
        public static Boolean TimeVisible
        {
            get
            {
                return _timingColumnSetting.TimeVisible;
            }
            set
            {
                if (_timingColumnSetting.TimeVisible != value)
                {
                    _timingColumnSetting.TimeVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 TimeOrderNumber
        {
            get
            {
                return _timingColumnSetting.TimeOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.TimeOrderNumber != value)
                {
                    _timingColumnSetting.TimeOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 41.
        /// </summary>
        public static Boolean ClockUpVisible
        {
            get
            {
                return _timingColumnSetting.ClockUpVisible;
            }
            set
            {
                if (_timingColumnSetting.ClockUpVisible != value)
                {
                    _timingColumnSetting.ClockUpVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 ClockUpOrderNumber
        {
            get
            {
                return _timingColumnSetting.ClockUpOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.ClockUpOrderNumber != value)
                {
                    _timingColumnSetting.ClockUpOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 42, while its counterpart ClockUp is shown.
        /// </summary>
        public static Boolean ClockDownVisible
        {
            get
            {
                return _timingColumnSetting.ClockDownVisible;
            }
            set
            {
                if (_timingColumnSetting.ClockDownVisible != value)
                {
                    _timingColumnSetting.ClockDownVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 ClockDownOrderNumber
        {
            get
            {
                return _timingColumnSetting.ClockDownOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.ClockDownOrderNumber != value)
                {
                    _timingColumnSetting.ClockDownOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 43.
        /// </summary>
        public static Boolean AverageVisible
        {
            get
            {
                return _timingColumnSetting.AverageVisible;
            }
            set
            {
                if (_timingColumnSetting.AverageVisible != value)
                {
                    _timingColumnSetting.AverageVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 AverageOrderNumber
        {
            get
            {
                return _timingColumnSetting.AverageOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.AverageOrderNumber != value)
                {
                    _timingColumnSetting.AverageOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 44.
        /// </summary>
        public static Boolean FastVisible
        {
            get
            {
                return _timingColumnSetting.FastVisible;
            }
            set
            {
                if (_timingColumnSetting.FastVisible != value)
                {
                    _timingColumnSetting.FastVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 FastOrderNumber
        {
            get
            {
                return _timingColumnSetting.FastOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.FastOrderNumber != value)
                {
                    _timingColumnSetting.FastOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 45.
        /// </summary>
        public static Boolean Top2ConsecutiveVisible
        {
            get
            {
                return _timingColumnSetting.Top2ConsecutiveVisible;
            }
            set
            {
                if (_timingColumnSetting.Top2ConsecutiveVisible != value)
                {
                    _timingColumnSetting.Top2ConsecutiveVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Top2ConsecutiveOrderNumber
        {
            get
            {
                return _timingColumnSetting.Top2ConsecutiveOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Top2ConsecutiveOrderNumber != value)
                {
                    _timingColumnSetting.Top2ConsecutiveOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 46, unlike the two-lap variant.
        /// </summary>
        public static Boolean Top3ConsecutiveVisible
        {
            get
            {
                return _timingColumnSetting.Top3ConsecutiveVisible;
            }
            set
            {
                if (_timingColumnSetting.Top3ConsecutiveVisible != value)
                {
                    _timingColumnSetting.Top3ConsecutiveVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Top3ConsecutiveOrderNumber
        {
            get
            {
                return _timingColumnSetting.Top3ConsecutiveOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Top3ConsecutiveOrderNumber != value)
                {
                    _timingColumnSetting.Top3ConsecutiveOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 47.
        /// </summary>
        public static Boolean LiveEQPVisible
        {
            get
            {
                return _timingColumnSetting.LiveEQPVisible;
            }
            set
            {
                if (_timingColumnSetting.LiveEQPVisible != value)
                {
                    _timingColumnSetting.LiveEQPVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 LiveEQPOrderNumber
        {
            get
            {
                return _timingColumnSetting.LiveEQPOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.LiveEQPOrderNumber != value)
                {
                    _timingColumnSetting.LiveEQPOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 48.
        /// </summary>
        public static Boolean StartEQPVisible
        {
            get
            {
                return _timingColumnSetting.StartEQPVisible;
            }
            set
            {
                if (_timingColumnSetting.StartEQPVisible != value)
                {
                    _timingColumnSetting.StartEQPVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 StartEQPOrderNumber
        {
            get
            {
                return _timingColumnSetting.StartEQPOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.StartEQPOrderNumber != value)
                {
                    _timingColumnSetting.StartEQPOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset, with order 49.
        /// </summary>
        public static Boolean TransponderInfoVisible
        {
            get
            {
                return _timingColumnSetting.TransponderInfoVisible;
            }
            set
            {
                if (_timingColumnSetting.TransponderInfoVisible != value)
                {
                    _timingColumnSetting.TransponderInfoVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 TransponderInfoOrderNumber
        {
            get
            {
                return _timingColumnSetting.TransponderInfoOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.TransponderInfoOrderNumber != value)
                {
                    _timingColumnSetting.TransponderInfoOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 50.
        /// </summary>
        public static Boolean Top5AverageVisible
        {
            get
            {
                return _timingColumnSetting.Top5AverageVisible;
            }
            set
            {
                if (_timingColumnSetting.Top5AverageVisible != value)
                {
                    _timingColumnSetting.Top5AverageVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Top5AverageOrderNumber
        {
            get
            {
                return _timingColumnSetting.Top5AverageOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Top5AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top5AverageOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 51.
        /// </summary>
        public static Boolean Top10AverageVisible
        {
            get
            {
                return _timingColumnSetting.Top10AverageVisible;
            }
            set
            {
                if (_timingColumnSetting.Top10AverageVisible != value)
                {
                    _timingColumnSetting.Top10AverageVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Top10AverageOrderNumber
        {
            get
            {
                return _timingColumnSetting.Top10AverageOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Top10AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top10AverageOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 52.
        /// </summary>
        public static Boolean Top15AverageVisible
        {
            get
            {
                return _timingColumnSetting.Top15AverageVisible;
            }
            set
            {
                if (_timingColumnSetting.Top15AverageVisible != value)
                {
                    _timingColumnSetting.Top15AverageVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 Top15AverageOrderNumber
        {
            get
            {
                return _timingColumnSetting.Top15AverageOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.Top15AverageOrderNumber != value)
                {
                    _timingColumnSetting.Top15AverageOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 53. This flag is separate from the read-only
        /// IsHoleShotAvailable.
        /// </summary>
        public static Boolean HoleShotTimeVisible
        {
            get
            {
                return _timingColumnSetting.HoleShotTimeVisible;
            }
            set
            {
                if (_timingColumnSetting.HoleShotTimeVisible != value)
                {
                    _timingColumnSetting.HoleShotTimeVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 HoleShotTimeOrderNumber
        {
            get
            {
                return _timingColumnSetting.HoleShotTimeOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.HoleShotTimeOrderNumber != value)
                {
                    _timingColumnSetting.HoleShotTimeOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 54; the column's own order is
        /// SectorOrderNumberOrderNumber.
        /// </summary>
        public static Boolean SectorOrderNumberVisible
        {
            get
            {
                return _timingColumnSetting.SectorOrderNumberVisible;
            }
            set
            {
                if (_timingColumnSetting.SectorOrderNumberVisible != value)
                {
                    _timingColumnSetting.SectorOrderNumberVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 SectorOrderNumberOrderNumber
        {
            get
            {
                return _timingColumnSetting.SectorOrderNumberOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.SectorOrderNumberOrderNumber != value)
                {
                    _timingColumnSetting.SectorOrderNumberOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset, with order 55, the highest value in the reset sequence.
        /// </summary>
        public static Boolean SplitOrderNumberVisible
        {
            get
            {
                return _timingColumnSetting.SplitOrderNumberVisible;
            }
            set
            {
                if (_timingColumnSetting.SplitOrderNumberVisible != value)
                {
                    _timingColumnSetting.SplitOrderNumberVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        public static Int64 SplitOrderNumberOrderNumber
        {
            get
            {
                return _timingColumnSetting.SplitOrderNumberOrderNumber;
            }
            set
            {
                if (_timingColumnSetting.SplitOrderNumberOrderNumber != value)
                {
                    _timingColumnSetting.SplitOrderNumberOrderNumber = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// The three Details flags have no order numbers. A reset shows class and laps and hides
        /// personal best.
        /// </summary>
        public static Boolean DetailsClassVisible
        {
            get
            {
                return _timingColumnSetting.DetailsClassVisible;
            }
            set
            {
                if (_timingColumnSetting.DetailsClassVisible != value)
                {
                    _timingColumnSetting.DetailsClassVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Hidden after a reset.
        /// </summary>
        public static Boolean DetailsPersonalBestVisible
        {
            get
            {
                return _timingColumnSetting.DetailsPersonalBestVisible;
            }
            set
            {
                if (_timingColumnSetting.DetailsPersonalBestVisible != value)
                {
                    _timingColumnSetting.DetailsPersonalBestVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }
        /// <summary>
        /// Shown after a reset. It is the last column assignment before the final
        /// TimingColumnSettingChanged.
        /// </summary>
        public static Boolean DetailsLapsVisible
        {
            get
            {
                return _timingColumnSetting.DetailsLapsVisible;
            }
            set
            {
                if (_timingColumnSetting.DetailsLapsVisible != value)
                {
                    _timingColumnSetting.DetailsLapsVisible = value;
                    _dataManager.UpdateTimingColumnSetting(_timingColumnSetting);
                    OnTimingColumnSettingChanged();
                }
            }
        }

        // Properties - Self
        public static Application App
        {
            // Null until LoadApplication stores the application object.
            get
            {
                return _app;
            }
        }
        /// <summary>
        /// Held in memory only; nothing is written to the database, so the width starts again at
        /// 1200 after the next Initialize.
        /// </summary>
        public static Int64 WindowWidth
        {
            get
            {
                return _windowWidth;
            }
            set
            {
                if (_windowWidth != value)
                {
                    _windowWidth = value;
                    // Raised synchronously on the caller's thread, without going through the
                    // dispatcher.
                    OnWindowResizeRequest();
                }
            }
        }
        /// <summary>
        /// Drops the fourth part when the revision is 0, giving "Major.Minor.Build". A nonzero
        /// revision, e.g. 4, keeps all four parts through Version.ToString.
        /// </summary>
        public static String VersionNumberWithRevisionIfNotZero
        {
            get
            {
                String returnValue;
                Version version;

                // GetVersion is called once and the result reused, so every part comes from the
                // same Version object.
                version = GetVersion();
                if (version.Revision == 0)
                {
                    returnValue = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
                }
                else
                {
                    returnValue = version.ToString();
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Unlike the property above, this one drops no part when the revision is 0.
        /// </summary>
        public static String VersionNumberWithRevision
        {
            get
            {
                return GetVersion().ToString();
            }
        }

        // Properties - Services
        public static ICloudWorker CloudWorker
        {
            // Null until LoadApplication launches the cloud worker.
            get
            {
                return _cloudWorker;
            }
        }
        /// <summary>
        /// Null until LoadApplication launches the client worker. The LoginResponse handler sends
        /// its requests through this property.
        /// </summary>
        public static IClientWorker ClientWorker
        {
            get
            {
                return _clientWorker;
            }
        }

        // Properties - Login
        public static Boolean IsRememberPassword
        {
            // Not persisted, so it must be set in each session before CloseApplication if the
            // password is to stay stored.
            get
            {
                return _isRememberPassword;
            }
            set
            {
                if (_isRememberPassword != value)
                {
                    _isRememberPassword = value;
                }
            }
        }
        public static Boolean IsPastInitialLogin
        {
            // Write-only. Until it is set to true, every auto-reconnect path does nothing, even
            // when IsAutoReconnecting is on and the timer is running.
            set
            {
                if (_isPastInitialLogin != value)
                {
                    _isPastInitialLogin = value;
                }
            }
        }

        // Properties - Live Setting
        public static SoftwareEdition SoftwareEdition
        {
            // The live-setting setters change only the in-memory copy. They write nothing and
            // raise no LiveSettingChange, and the next LiveSettingResponse overwrites them.
            get
            {
                return _softwareEdition;
            }
            set
            {
                if (_softwareEdition != value)
                {
                    _softwareEdition = value;
                }
            }
        }
        /// <summary>
        /// Replaced on every LiveSettingResponse along with all the other live fields.
        /// </summary>
        public static PlanType PlanType
        {
            get
            {
                return _planType;
            }
            set
            {
                if (_planType != value)
                {
                    _planType = value;
                }
            }
        }
        /// <summary>
        /// Server-supplied; a local assignment lasts only until the next live setting reply.
        /// </summary>
        public static DragLaneType DragLaneType
        {
            get
            {
                return _dragLaneType;
            }
            set
            {
                if (_dragLaneType != value)
                {
                    _dragLaneType = value;
                }
            }
        }
        /// <summary>
        /// Server-supplied and kept in memory only.
        /// </summary>
        public static DriverDisplayType DriverDisplayType
        {
            get
            {
                return _driverDisplayType;
            }
            set
            {
                if (_driverDisplayType != value)
                {
                    _driverDisplayType = value;
                }
            }
        }
        /// <summary>
        /// Server-supplied; no event is raised when it is set here.
        /// </summary>
        public static VehicleType VehicleType
        {
            get
            {
                return _vehicleType;
            }
            set
            {
                if (_vehicleType != value)
                {
                    _vehicleType = value;
                }
            }
        }
        /// <summary>
        /// Server-supplied; it is not stored in the application's database.
        /// </summary>
        public static TemperatureDisplayType TemperatureDisplayType
        {
            get
            {
                return _temperatureDisplayType;
            }
            set
            {
                if (_temperatureDisplayType != value)
                {
                    _temperatureDisplayType = value;
                }
            }
        }
        /// <summary>
        /// Server-supplied; the LiveSettingResponse handler assigns the backing field directly,
        /// without this setter.
        /// </summary>
        public static MeasurementUnitType MeasurementUnitType
        {
            get
            {
                return _measurementUnitType;
            }
            set
            {
                if (_measurementUnitType != value)
                {
                    _measurementUnitType = value;
                }
            }
        }
        /// <summary>
        /// Filled from the server's live setting. A local assignment lasts only until the next
        /// LiveSettingResponse, which overwrites it without comparing.
        /// </summary>
        public static String Sector1Name
        {
            get
            {
                return _sector1Name;
            }
            set
            {
                if (_sector1Name != value)
                {
                    _sector1Name = value;
                }
            }
        }
        /// <summary>
        /// Sector 2 name from the server; it stays null until the first live setting reply.
        /// </summary>
        public static String Sector2Name
        {
            get
            {
                return _sector2Name;
            }
            set
            {
                if (_sector2Name != value)
                {
                    _sector2Name = value;
                }
            }
        }
        /// <summary>
        /// Sector 3 name, replaced as a whole on each live setting reply.
        /// </summary>
        public static String Sector3Name
        {
            get
            {
                return _sector3Name;
            }
            set
            {
                if (_sector3Name != value)
                {
                    _sector3Name = value;
                }
            }
        }
        public static String Sector4Name
        {
            get
            {
                return _sector4Name;
            }
            set
            {
                if (_sector4Name != value)
                {
                    _sector4Name = value;
                }
            }
        }
        public static String Sector5Name
        {
            get
            {
                return _sector5Name;
            }
            set
            {
                if (_sector5Name != value)
                {
                    _sector5Name = value;
                }
            }
        }
        public static String Sector6Name
        {
            get
            {
                return _sector6Name;
            }
            set
            {
                if (_sector6Name != value)
                {
                    _sector6Name = value;
                }
            }
        }
        public static String Sector7Name
        {
            get
            {
                return _sector7Name;
            }
            set
            {
                if (_sector7Name != value)
                {
                    _sector7Name = value;
                }
            }
        }
        public static String Sector8Name
        {
            get
            {
                return _sector8Name;
            }
            set
            {
                if (_sector8Name != value)
                {
                    _sector8Name = value;
                }
            }
        }
        public static String Sector9Name
        {
            get
            {
                return _sector9Name;
            }
            set
            {
                if (_sector9Name != value)
                {
                    _sector9Name = value;
                }
            }
        }
        /// <summary>
        /// Sector 10 name; like the other sector names, it raises no event when set here.
        /// </summary>
        public static String Sector10Name
        {
            get
            {
                return _sector10Name;
            }
            set
            {
                if (_sector10Name != value)
                {
                    _sector10Name = value;
                }
            }
        }
        public static String Sector11Name
        {
            get
            {
                return _sector11Name;
            }
            set
            {
                if (_sector11Name != value)
                {
                    _sector11Name = value;
                }
            }
        }
        public static String Sector12Name
        {
            get
            {
                return _sector12Name;
            }
            set
            {
                if (_sector12Name != value)
                {
                    _sector12Name = value;
                }
            }
        }
        public static String Sector13Name
        {
            get
            {
                return _sector13Name;
            }
            set
            {
                if (_sector13Name != value)
                {
                    _sector13Name = value;
                }
            }
        }
        public static String Sector14Name
        {
            get
            {
                return _sector14Name;
            }
            set
            {
                if (_sector14Name != value)
                {
                    _sector14Name = value;
                }
            }
        }
        public static String Sector15Name
        {
            get
            {
                return _sector15Name;
            }
            set
            {
                if (_sector15Name != value)
                {
                    _sector15Name = value;
                }
            }
        }
        public static String Sector16Name
        {
            get
            {
                return _sector16Name;
            }
            set
            {
                if (_sector16Name != value)
                {
                    _sector16Name = value;
                }
            }
        }
        public static String Sector17Name
        {
            get
            {
                return _sector17Name;
            }
            set
            {
                if (_sector17Name != value)
                {
                    _sector17Name = value;
                }
            }
        }
        public static String Sector18Name
        {
            get
            {
                return _sector18Name;
            }
            set
            {
                if (_sector18Name != value)
                {
                    _sector18Name = value;
                }
            }
        }
        public static String Sector19Name
        {
            get
            {
                return _sector19Name;
            }
            set
            {
                if (_sector19Name != value)
                {
                    _sector19Name = value;
                }
            }
        }
        /// <summary>
        /// Sector 20 name, the last one copied before the segment names.
        /// </summary>
        public static String Sector20Name
        {
            get
            {
                return _sector20Name;
            }
            set
            {
                if (_sector20Name != value)
                {
                    _sector20Name = value;
                }
            }
        }
        /// <summary>
        /// Segment names follow the same pattern as the sector names: they are filled from
        /// LiveSettingResponse and kept in memory only.
        /// </summary>
        public static String Segment1Name
        {
            get
            {
                return _segment1Name;
            }
            set
            {
                if (_segment1Name != value)
                {
                    _segment1Name = value;
                }
            }
        }
        /// <summary>
        /// Segment 2 name; null until the server has replied.
        /// </summary>
        public static String Segment2Name
        {
            get
            {
                return _segment2Name;
            }
            set
            {
                if (_segment2Name != value)
                {
                    _segment2Name = value;
                }
            }
        }
        public static String Segment3Name
        {
            get
            {
                return _segment3Name;
            }
            set
            {
                if (_segment3Name != value)
                {
                    _segment3Name = value;
                }
            }
        }
        public static String Segment4Name
        {
            get
            {
                return _segment4Name;
            }
            set
            {
                if (_segment4Name != value)
                {
                    _segment4Name = value;
                }
            }
        }
        public static String Segment5Name
        {
            get
            {
                return _segment5Name;
            }
            set
            {
                if (_segment5Name != value)
                {
                    _segment5Name = value;
                }
            }
        }
        public static String Segment6Name
        {
            get
            {
                return _segment6Name;
            }
            set
            {
                if (_segment6Name != value)
                {
                    _segment6Name = value;
                }
            }
        }
        public static String Segment7Name
        {
            get
            {
                return _segment7Name;
            }
            set
            {
                if (_segment7Name != value)
                {
                    _segment7Name = value;
                }
            }
        }
        public static String Segment8Name
        {
            get
            {
                return _segment8Name;
            }
            set
            {
                if (_segment8Name != value)
                {
                    _segment8Name = value;
                }
            }
        }
        public static String Segment9Name
        {
            get
            {
                return _segment9Name;
            }
            set
            {
                if (_segment9Name != value)
                {
                    _segment9Name = value;
                }
            }
        }
        /// <summary>
        /// Segment 10 name; overwritten on every live setting reply.
        /// </summary>
        public static String Segment10Name
        {
            get
            {
                return _segment10Name;
            }
            set
            {
                if (_segment10Name != value)
                {
                    _segment10Name = value;
                }
            }
        }
        public static String Segment11Name
        {
            get
            {
                return _segment11Name;
            }
            set
            {
                if (_segment11Name != value)
                {
                    _segment11Name = value;
                }
            }
        }
        public static String Segment12Name
        {
            get
            {
                return _segment12Name;
            }
            set
            {
                if (_segment12Name != value)
                {
                    _segment12Name = value;
                }
            }
        }
        public static String Segment13Name
        {
            get
            {
                return _segment13Name;
            }
            set
            {
                if (_segment13Name != value)
                {
                    _segment13Name = value;
                }
            }
        }
        public static String Segment14Name
        {
            get
            {
                return _segment14Name;
            }
            set
            {
                if (_segment14Name != value)
                {
                    _segment14Name = value;
                }
            }
        }
        public static String Segment15Name
        {
            get
            {
                return _segment15Name;
            }
            set
            {
                if (_segment15Name != value)
                {
                    _segment15Name = value;
                }
            }
        }
        public static String Segment16Name
        {
            get
            {
                return _segment16Name;
            }
            set
            {
                if (_segment16Name != value)
                {
                    _segment16Name = value;
                }
            }
        }
        public static String Segment17Name
        {
            get
            {
                return _segment17Name;
            }
            set
            {
                if (_segment17Name != value)
                {
                    _segment17Name = value;
                }
            }
        }
        public static String Segment18Name
        {
            get
            {
                return _segment18Name;
            }
            set
            {
                if (_segment18Name != value)
                {
                    _segment18Name = value;
                }
            }
        }
        public static String Segment19Name
        {
            get
            {
                return _segment19Name;
            }
            set
            {
                if (_segment19Name != value)
                {
                    _segment19Name = value;
                }
            }
        }
        /// <summary>
        /// Segment 20 name, the last field copied before LiveSettingChange is raised.
        /// </summary>
        public static String Segment20Name
        {
            get
            {
                return _segment20Name;
            }
            set
            {
                if (_segment20Name != value)
                {
                    _segment20Name = value;
                }
            }
        }

        // Properties - Shared Resources
        public static List<CountryFlag> CountryFlags
        {
            // Passes the list through from SharedResourcesManager, which LoadApplication loads
            // with SharedResourcesManager.Load.
            get
            {
                return SharedResourcesManager.CountryFlags;
            }
        }
        /// <summary>
        /// Passes the manufacturer logos through from the same shared resource manager.
        /// </summary>
        public static List<GlobalManufacturerLogo> GlobalManufacturerLogos
        {
            get
            {
                return SharedResourcesManager.GlobalManufacturerLogos;
            }
        }
        /// <summary>
        /// Passes the chassis manufacturer logos through from the same shared resource manager.
        /// </summary>
        public static List<GlobalChassisManufacturerLogo> GlobalChassisManufacturerLogos
        {
            get
            {
                return SharedResourcesManager.GlobalChassisManufacturerLogos;
            }
        }

        // Properties - Live State
        public static LiveState LiveState
        {
            // Read-only. Only the LiveStateResponse handler changes it.
            get
            {
                return _liveState;
            }
        }
        /// <summary>
        /// The result of the most recent UpdateLiveContentViewChangeType call.
        /// </summary>
        public static LiveContentViewChangeType LiveContentViewChangeType
        {
            get
            {
                return _liveContentViewChangeType;
            }
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods - Global

        // Methods - Global
        public static void Initialize(CultureInfo cultureInfo)
        {
            // Sets in-memory defaults only and touches neither the database nor the workers;
            // LoadApplication does that afterwards.
            _cultureInfo = cultureInfo;
            // The hole shot flag is fixed to true here.
            _isHoleShotAvailable = true;
            // The starting width is assigned to the field directly, so no WindowResizeRequest is
            // raised.
            _windowWidth = 1200;
            // Keeps all auto-reconnect work inactive until a caller sets IsPastInitialLogin to
            // true.
            _isPastInitialLogin = false;
        }
        public static void LoadApplication(Application app, String executablePath)
        {
            // The application is stored first, because the dispatcher-based event raisers need it
            // once worker events start to arrive.
            _app = app;
            // The settings must be loaded before the workers start and before the reconnect timer
            // reads AutoReconnectIntervalSeconds. The database file name is fixed, and
            // LoadDatabase places it in a Database folder under executablePath.
            LoadDatabase(executablePath, "RaceVision.db");
            // Makes the flag and logo lists available to the three shared-resource properties.
            SharedResourcesManager.Load();
            // Both workers run Start on their own long-running tasks, so LoadApplication returns
            // without waiting for either one.
            LaunchCloudWorkerThread();
            LaunchClientWorkerThread();

            // Set Timer Used by ClientWorker Auto Reconnect
            _clientWorkerAutoReconnectTimer = new Timer();
            // The stored seconds are converted to milliseconds, e.g. 10 seconds gives 10000. The
            // timer is only configured here and not started; the IsAutoReconnecting setter and the
            // Disconnected handler start it.
            _clientWorkerAutoReconnectTimer.Interval = _serviceSetting.AutoReconnectIntervalSeconds * 1000;
            _clientWorkerAutoReconnectTimer.Elapsed += _clientWorkerAutoReconnectTimer_Elapsed;

            // Set Timer Used by Heartbeat Calls
            _heartbeatTimer = new Timer();
            // At 500 ms, HeartbeatTimerElapsed fires about twice a second. AutoReset keeps its
            // default of true, so the ticks repeat until CloseApplication stops the timer.
            _heartbeatTimer.Interval = HEARTBEAT_INTERVAL;
            _heartbeatTimer.Elapsed += _heartbeatTimer_Elapsed;
            _heartbeatTimer.Start();
        }
        public static Version GetVersion()
        {
            Version returnValue;

            // Reads the version of the entry (executable) assembly rather than of this view-model
            // assembly, so both version properties report the application's version.
            returnValue = Assembly.GetEntryAssembly().GetName().Version;
            return returnValue;
        }
        public static void ResetSettings()
        {
            // Resets six of the seven setting groups; the service setting (address, password and
            // reconnect options) is left as it is. Each group's reset raises that group's change
            // event at least once.
            ResetGeneralSetting();
            ResetPitTimingSetting();
            ResetPracticeSetting();
            ResetRaceSetting();
            ResetTimingColorSetting();
            ResetTimingColumnSetting();
        }
        public static void CloseApplication()
        {
            // The heartbeat is stopped first, so new ticks end before the workers are shut down.
            // The null-conditionals let CloseApplication run even if LoadApplication never
            // completed.
            _heartbeatTimer?.Stop();

            _cloudWorker?.Shutdown();
            // Logout is called before Shutdown, while the client worker is still running.
            _clientWorker?.Logout();
            _clientWorker?.Shutdown();

            // The password is cleared and the service setting is written back, so the stored
            // password does not remain in the database after exit.
            if (_isRememberPassword == false)
            {
                _serviceSetting.Password = String.Empty;
                _dataManager.UpdateServiceSetting(_serviceSetting);
            }

            // The connection pool is cleared only after the last database write above, so the
            // password update runs before the pool is emptied.
            _dataManager.ClearSqliteConnectionPool();

            // Raised last, after the workers and the database are done, and on the caller's thread
            // rather than through the dispatcher.
            OnClosingRequest();
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods - Initialization

        private static void LoadDatabase(String executablePath, String databaseFileName)
        {
            String databasePath;

            // Builds the database folder as a "Database" subfolder of executablePath; the file,
            // RaceVision.db, lives inside it.
            databasePath = Path.Combine(executablePath, "Database");
            // The database file is ensured before DataManager is constructed against that path.
            DatabaseHelper.EnsureCreated(databasePath, databaseFileName);
            _dataManager = new DataManager(databasePath, databaseFileName);
            // The update step and then the settings step both finish before the seven reads below.
            DatabaseHelper.EnsureUpdated(_dataManager);
            DatabaseHelper.EnsureSettingsCreated(_dataManager);
            // These reads fill the cached settings objects that every settings getter and setter
            // in this class works on.
            _generalSetting = _dataManager.GetGeneralSetting();
            _pitTimingSetting = _dataManager.GetPitTimingSetting();
            _practiceSetting = _dataManager.GetPracticeSetting();
            _raceSetting = _dataManager.GetRaceSetting();
            _serviceSetting = _dataManager.GetServiceSetting();
            _timingColorSetting = _dataManager.GetTimingColorSetting();
            _timingColumnSetting = _dataManager.GetTimingColumnSetting();
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Events - Main Window

        // Events - Main Window
        public static event EventHandler LaunchRequest;
        /// <summary>
        /// Dispatcher.Invoke is synchronous: a caller on a worker thread blocks until every
        /// LaunchRequest handler has run on the UI thread.
        /// </summary>
        public static void OnLaunchRequest()
        {
            App.Dispatcher.Invoke(() =>
            {
                LaunchRequest?.Invoke(null, EventArgs.Empty);
            });
        }
        /// <summary>
        /// Raised with a null sender, like every event in this class, because the class is static.
        /// </summary>
        public static event EventHandler MinimizeRequest;
        /// <summary>
        /// Raised on the caller's thread, with no dispatcher hop as in OnLaunchRequest, so a caller
        /// off the UI thread must marshal the call itself.
        /// </summary>
        public static void OnMinimizeRequest()
        {
            MinimizeRequest?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Declared as a plain EventHandler with empty arguments.
        /// </summary>
        public static event EventHandler MaximizeRestoreRequest;
        public static void OnMaximizeRestoreRequest()
        {
            MaximizeRestoreRequest?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Raised by the WindowWidth setter as well as by direct calls.
        /// </summary>
        public static event EventHandler WindowResizeRequest;
        /// <summary>
        /// Handlers run synchronously on the caller's thread.
        /// </summary>
        public static void OnWindowResizeRequest()
        {
            WindowResizeRequest?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Only raises the event; this class changes no state when full screen is requested.
        /// </summary>
        public static event EventHandler FullScreenRequest;
        public static void OnFullScreenRequest()
        {
            FullScreenRequest?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// CloseApplication raises this after all shutdown work has finished.
        /// </summary>
        public static event EventHandler ClosingRequest;
        public static void OnClosingRequest()
        {
            ClosingRequest?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Declared as a plain EventHandler, so handlers receive KeyDownEventArgs typed as
        /// EventArgs and must cast it back.
        /// </summary>
        public static event EventHandler KeyPressed;
        /// <summary>
        /// Passes the arguments through unchanged as the event's second parameter.
        /// </summary>
        public static void OnKeyPressed(KeyDownEventArgs keyDownEventArgs)
        {
            KeyPressed?.Invoke(null, keyDownEventArgs);
        }

        // Events - OptionView
        public static event EventHandler OptionViewChange;
        /// <summary>
        /// The event arguments are built inside the dispatcher callback, so creating them and
        /// raising the event both happen on the UI thread.
        /// </summary>
        public static void OnOptionViewChange(OptionViewChangeType optionViewChangeType)
        {
            App.Dispatcher.Invoke(() =>
            {
                OptionViewChangeTypeEventArgs eventArgs = new OptionViewChangeTypeEventArgs();
                eventArgs.OptionViewChangeType = optionViewChangeType;
                OptionViewChange?.Invoke(null, eventArgs);
            });
        }

        // Events - LiveContentView
        public static event EventHandler LiveContentViewChange;
        /// <summary>
        /// Called from UpdateLiveContentViewChangeType, which can run on a client worker thread.
        /// The dispatcher hop raises the event on the UI thread and blocks the caller until the
        /// handlers finish.
        /// </summary>
        public static void OnLiveContentViewChange(LiveContentViewChangeType liveContentViewChangeType)
        {
            App.Dispatcher.Invoke(() =>
            {
                LiveContentViewChangeTypeEventArgs eventArgs = new LiveContentViewChangeTypeEventArgs();
                eventArgs.LiveContentViewChangeType = liveContentViewChangeType;
                LiveContentViewChange?.Invoke(null, eventArgs);
            });
        }

        // Events - LiveSetting
        public static event EventHandler LiveSettingChange;
        /// <summary>
        /// Raised from the LiveSettingResponse handler on whatever thread the client worker raises
        /// its event, without a dispatcher hop.
        /// </summary>
        public static void OnLiveSettingChange()
        {
            LiveSettingChange?.Invoke(null, EventArgs.Empty);
        }

        // Events - Settings
        public static event EventHandler GeneralSettingChanged;
        /// <summary>
        /// The five private raisers (general, pit timing, practice, race and service) are triggered
        /// only by the setters and resets in this class; the colour and column raisers are public.
        /// </summary>
        private static void OnGeneralSettingChanged()
        {
            GeneralSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Raised by the two pit-timing setters and by ResetPitTimingSetting.
        /// </summary>
        public static event EventHandler PitTimingSettingChanged;
        private static void OnPitTimingSettingChanged()
        {
            PitTimingSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Raised by the five practice setters and by ResetPracticeSetting.
        /// </summary>
        public static event EventHandler PracticeSettingChanged;
        private static void OnPracticeSettingChanged()
        {
            PracticeSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Raised by the race setters and the reset, and also by the two chase-grouping second
        /// thresholds.
        /// </summary>
        public static event EventHandler RaceSettingChanged;
        private static void OnRaceSettingChanged()
        {
            RaceSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Raised by the service setters, including IsAutoReconnecting before it starts or stops
        /// the reconnect timer.
        /// </summary>
        public static event EventHandler ServiceSettingChanged;
        private static void OnServiceSettingChanged()
        {
            ServiceSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        public static event EventHandler TimingColorSettingChanged;
        /// <summary>
        /// Public, so code outside this class can raise the event without changing any value.
        /// </summary>
        public static void OnTimingColorSettingChanged()
        {
            TimingColorSettingChanged?.Invoke(null, EventArgs.Empty);
        }
        public static event EventHandler TimingColumnSettingChanged;
        /// <summary>
        /// Public as well. ResetTimingColumnSetting calls it once more after all its column
        /// assignments.
        /// </summary>
        public static void OnTimingColumnSettingChanged()
        {
            TimingColumnSettingChanged?.Invoke(null, EventArgs.Empty);
        }

        // Events - Heartbeat
        public static event EventHandler HeartbeatTimerElapsed;
        /// <summary>
        /// Called from the heartbeat timer's Elapsed handler on a thread-pool thread, so
        /// subscribers that update the UI must dispatch the work themselves.
        /// </summary>
        public static void OnHeartbeatTimerElapsed()
        {
            HeartbeatTimerElapsed?.Invoke(null, EventArgs.Empty);
        }

        // Events - General
        public static event EventHandler ShowWaitingCursor;
        /// <summary>
        /// Raises the event only; the cursor change is left to the subscriber.
        /// </summary>
        public static void OnShowWaitingCursor()
        {
            ShowWaitingCursor?.Invoke(null, EventArgs.Empty);
        }
        public static event EventHandler ShowPointerCursor;
        /// <summary>
        /// The counterpart of OnShowWaitingCursor, also raised synchronously on the caller's
        /// thread.
        /// </summary>
        public static void OnShowPointerCursor()
        {
            ShowPointerCursor?.Invoke(null, EventArgs.Empty);
        }
        public static event EventHandler ShowErrorMessage;
        /// <summary>
        /// Fire-and-forget: the title and message travel in MessageBoxEventArgs, and nothing is
        /// returned.
        /// </summary>
        public static void OnShowErrorMessage(String title, String message)
        {
            MessageBoxEventArgs eventArgs;

            eventArgs = new MessageBoxEventArgs();
            eventArgs.Title = title;
            eventArgs.Message = message;
            ShowErrorMessage?.Invoke(null, eventArgs);
        }
        public static event EventHandler ShowYesNoQuestionMessage;
        /// <summary>
        /// A synchronous question: the answer is whatever the handlers leave in Result when the
        /// event returns.
        /// </summary>
        public static Boolean OnShowYesNoQuestionMessage(String title, String message)
        {
            Boolean returnValue;
            MessageBoxEventArgs eventArgs;

            eventArgs = new MessageBoxEventArgs();
            eventArgs.Title = title;
            eventArgs.Message = message;
            // Result starts as false, so with no subscriber the answer is No. With several
            // subscribers, the last one to set Result decides.
            eventArgs.Result = false;
            ShowYesNoQuestionMessage?.Invoke(null, eventArgs);
            returnValue = eventArgs.Result;
            return returnValue;
        }
        public static event EventHandler OpenBrowser;
        /// <summary>
        /// Only raises OpenBrowser with the URL in OpenBrowserEventArgs; opening it is up to the
        /// subscriber.
        /// </summary>
        public static void OnOpenBrowser(String url)
        {
            OpenBrowserEventArgs eventArgs;

            eventArgs = new OpenBrowserEventArgs();
            eventArgs.URL = url;
            OpenBrowser?.Invoke(null, eventArgs);
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods - Services

        // Methods - Services
        private static void LaunchCloudWorkerThread()
        {
            _cloudWorker = new CloudWorker("TorteRex RaceVision", 300000, 0);
            // LongRunning asks the default scheduler for a dedicated thread instead of a pool
            // thread, so Start does not occupy a thread-pool thread.
            _cloudWorkerTask = Task.Factory.StartNew(() =>
            {
                _cloudWorker.Start();
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
        private static void LaunchClientWorkerThread()
        {
            // Identifies this client as TimingDataView; the same value is passed again on every
            // automatic Login call.
            _clientWorker = new ClientWorker(TorteRex.DeviceCenter.Objects.Enums.ApplicationType.TimingDataView);
            // The handlers are attached before Start runs, so no event raised during startup is
            // missed.
            _clientWorker.Connected += _clientWorker_Connected;
            _clientWorker.LoginResponse += _clientWorker_LoginResponse;
            _clientWorker.Disconnected += _clientWorker_Disconnected;
            _clientWorker.LiveSettingResponse += _clientWorker_LiveSettingResponse;
            _clientWorker.LiveStateResponse += _clientWorker_LiveStateResponse;
            // Uses the same long-running task pattern as the cloud worker.
            _clientWorkerTask = Task.Factory.StartNew(() =>
            {
                _clientWorker.Start();
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods - Settings

        // Methods - Settings
        private static void ResetGeneralSetting()
        {
            // Each assignment goes through its public setter, so only fields that differ from the
            // default are written and announced. RaceVisionMode also triggers a view recomputation
            // and a LiveContentViewChange.
            RaceVisionMode = RaceVisionMode.RaceView;
            StartInFullScreenMode = false;
            LogoPicture = null;
            LogoPosition = LogoPosition.LessThanPrimaryForeground;
            LogoAlignment = LogoAlignment.TopBottomIfTooWide;
            LogoBackgroundColor = "#FF1D8FB8";
            PrimaryForegroundColor = "#FFFFFFFF";
            PrimaryBackgroundColor = "#FF1D8FB8";
            LiveContentBackgroundColor = "#FFFFFFFF";
            GeneralDisplayZoom = 10;
            // Raised once more in every case, so listeners learn of a reset even when every field
            // already held its default. If two fields differed, listeners receive three events in
            // total.
            OnGeneralSettingChanged();
        }
        private static void ResetPitTimingSetting()
        {
            // The timeout and the zoom both reset to 10.
            DisplayTimeoutSeconds = 10;
            PitTimingDisplayZoom = 10;
            OnPitTimingSettingChanged();
        }
        private static void ResetPracticeSetting()
        {
            // RowsDisplayed follows at 1, and the ticker settings reset to on with a 30-second
            // loop.
            PracticeDisplayMode = PracticeDisplayMode.MultiLine;
            RowsDisplayed = 1;
            PracticeShowNextRaceTicker = true;
            PracticeNextRaceTickerLoopSeconds = 30;
            PracticeDisplayZoom = 10;
            OnPracticeSettingChanged();
        }
        private static void ResetRaceSetting()
        {
            ShowEstimatedPositions = true;
            RaceShowNextRaceTicker = true;
            RaceNextRaceTickerLoopSeconds = 30;
            RaceDisplayZoom = 10;
            OnRaceSettingChanged();
        }
        private static void ResetTimingColorSetting()
        {
            // The two chase thresholds raise RaceSettingChanged through their setters, so a reset
            // that changes them also notifies race listeners before TimingColorSettingChanged is
            // raised below.
            ChaseGroupingsFirstSeconds = 1;
            ChaseGroupingsFirstColor = "#008000";
            ChaseGroupingsSecondSeconds = 2;
            ChaseGroupingsSecondColor = "#FF0000";
            ColorIdle = "#FFFFFF";
            ColorNotCheckedIn = "#DD7777";
            ColorLapCrossed = "#FFFF00";
            ColorInvalidLap = "#FF9999";
            ColorExceededTime = "#FFA500";
            ColorLastLapFastest = "#90EE90";
            ColorLastLapBad = "#FFC0CB";
            ColorFastestLapOfRace = "#90EE90";
            ColorSectorActive = "#FFDF00";
            ColorSegmentActive = "#FFDF00";
            ColorJokerLaneActive = "#66FF00";
            ColorPitLaneActive = "#F88FFF";
            ColorFinalLap = "#FF9900";
            ColorLapCrossedForFinish = "#FFFF00";
            ColorRaceComplete = "#D3D3D3";
            // Raised in every case, after all colour assignments.
            OnTimingColorSettingChanged();
        }
        private static void ResetTimingColumnSetting()
        {
            // Order numbers run from 0 to 55 without gaps across the columns assigned here. The
            // segment columns are not part of this sequence.
            PositionOrderNumber = 0;
            TransPaceVisible = true;
            TransPaceOrderNumber = 1;
            CarNumberOrderNumber = 2;
            PermanentCarNumberOrderNumber = 3;
            DriverPictureVisible = false;
            DriverPictureOrderNumber = 4;
            ManufacturerVisible = false;
            ManufacturerOrderNumber = 5;
            ChassisManufacturerVisible = false;
            ChassisManufacturerOrderNumber = 6;
            CountryFlagVisible = false;
            CountryFlagOrderNumber = 7;
            GroupingsVisible = true;
            GroupingsOrderNumber = 8;
            DriverNameVisible = true;
            DriverNameOrderNumber = 9;
            LapsVisible = true;
            LapsOrderNumber = 10;
            LapTimeVisible = true;
            LapTimeOrderNumber = 11;
            SpeedVisible = false;
            SpeedOrderNumber = 12;
            RaceLineVisible = false;
            RaceLineOrderNumber = 13;
            // Sectors 1 to 20 take orders 14 to 33, and all of them are hidden.
            Sector1Visible = false;
            Sector1OrderNumber = 14;
            Sector2Visible = false;
            Sector2OrderNumber = 15;
            Sector3Visible = false;
            Sector3OrderNumber = 16;
            Sector4Visible = false;
            Sector4OrderNumber = 17;
            Sector5Visible = false;
            Sector5OrderNumber = 18;
            Sector6Visible = false;
            Sector6OrderNumber = 19;
            Sector7Visible = false;
            Sector7OrderNumber = 20;
            Sector8Visible = false;
            Sector8OrderNumber = 21;
            Sector9Visible = false;
            Sector9OrderNumber = 22;
            Sector10Visible = false;
            Sector10OrderNumber = 23;
            Sector11Visible = false;
            Sector11OrderNumber = 24;
            Sector12Visible = false;
            Sector12OrderNumber = 25;
            Sector13Visible = false;
            Sector13OrderNumber = 26;
            Sector14Visible = false;
            Sector14OrderNumber = 27;
            Sector15Visible = false;
            Sector15OrderNumber = 28;
            Sector16Visible = false;
            Sector16OrderNumber = 29;
            Sector17Visible = false;
            Sector17OrderNumber = 30;
            Sector18Visible = false;
            Sector18OrderNumber = 31;
            Sector19Visible = false;
            Sector19OrderNumber = 32;
            Sector20Visible = false;
            Sector20OrderNumber = 33;
            // After the sectors, the numbering continues at 34 with the joker lane.
            JokerLaneVisible = false;
            JokerLaneOrderNumber = 34;
            PitTimeVisible = false;
            PitTimeOrderNumber = 35;
            PitLastVisible = false;
            PitLastOrderNumber = 36;
            PaceVisible = true;
            PaceOrderNumber = 37;
            BehindLeadVisible = true;
            BehindLeadOrderNumber = 38;
            BehindNextVisible = true;
            BehindNextOrderNumber = 39;
            TimeVisible = true;
            TimeOrderNumber = 40;
            ClockUpVisible = true;
            ClockUpOrderNumber = 41;
            ClockDownVisible = false;
            ClockDownOrderNumber = 42;
            AverageVisible = true;
            AverageOrderNumber = 43;
            FastVisible = true;
            FastOrderNumber = 44;
            Top2ConsecutiveVisible = false;
            Top2ConsecutiveOrderNumber = 45;
            Top3ConsecutiveVisible = true;
            Top3ConsecutiveOrderNumber = 46;
            LiveEQPVisible = true;
            LiveEQPOrderNumber = 47;
            StartEQPVisible = true;
            StartEQPOrderNumber = 48;
            TransponderInfoVisible = true;
            TransponderInfoOrderNumber = 49;
            Top5AverageVisible = false;
            Top5AverageOrderNumber = 50;
            Top10AverageVisible = false;
            Top10AverageOrderNumber = 51;
            Top15AverageVisible = false;
            Top15AverageOrderNumber = 52;
            HoleShotTimeVisible = false;
            HoleShotTimeOrderNumber = 53;
            SectorOrderNumberVisible = false;
            SectorOrderNumberOrderNumber = 54;
            SplitOrderNumberVisible = false;
            SplitOrderNumberOrderNumber = 55;
            // The Details flags have no order numbers, so the sequence ends at 55 above.
            DetailsClassVisible = true;
            DetailsPersonalBestVisible = false;
            DetailsLapsVisible = true;
            // A reset raises one event for each changed property plus this final one; e.g. if
            // three columns differ from their defaults, listeners receive four
            // TimingColumnSettingChanged events.
            OnTimingColumnSettingChanged();
        }
        /// <summary>
        /// Maps the pair of live state and RaceVisionMode to a content view, then raises
        /// LiveContentViewChange in every case, even when the result is unchanged.
        /// </summary>
        private static void UpdateLiveContentViewChangeType()
        {
            switch (_liveState)
            {
                // Practice: RaceView selects Practice and PitTimingView selects PitTiming; any
                // other mode leaves the previous choice in place.
                case LiveState.Practice:
                    {
                        // Reads the property, that is the cached GeneralSetting value, which the
                        // RaceVisionMode setter has already updated before it calls this method.
                        if (RaceVisionMode == RaceVisionMode.RaceView)
                        {
                            _liveContentViewChangeType = LiveContentViewChangeType.Practice;
                        }
                        else if (RaceVisionMode == RaceVisionMode.PitTimingView)
                        {
                            _liveContentViewChangeType = LiveContentViewChangeType.PitTiming;
                        }
                        break;
                    }
                // Race follows the same rule, e.g. Race with PitTimingView gives PitTiming, and
                // Race with RaceView gives Race.
                case TorteRex.DeviceCenter.Objects.Enums.LiveState.Race:
                    {
                        if (RaceVisionMode == RaceVisionMode.RaceView)
                        {
                            _liveContentViewChangeType = LiveContentViewChangeType.Race;
                        }
                        else if (RaceVisionMode == RaceVisionMode.PitTimingView)
                        {
                            _liveContentViewChangeType = LiveContentViewChangeType.PitTiming;
                        }
                        break;
                    }
                // The opening splash ignores the mode.
                case TorteRex.DeviceCenter.Objects.Enums.LiveState.OpeningSplash:
                    {
                        _liveContentViewChangeType = LiveContentViewChangeType.OpeningSplash;
                        break;
                    }
            }
            // A live state not listed above keeps the previous value, which is still announced
            // again here through the dispatcher.
            OnLiveContentViewChange(_liveContentViewChangeType);
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods - Events

        // Methods - Events from Timer
        private static void _heartbeatTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Only forwards the tick, on the timer's thread-pool thread.
            OnHeartbeatTimerElapsed();
        }
        /// <summary>
        /// Runs on each auto-reconnect tick, on a thread-pool thread, until LoginResponse stops the
        /// timer or the IsAutoReconnecting setter turns it off.
        /// </summary>
        private static void _clientWorkerAutoReconnectTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Both conditions are checked again on every tick, so turning either one off makes
            // later ticks do nothing.
            if (_serviceSetting.IsAutoReconnecting == true && _isPastInitialLogin == true)
            {
                // When the client is not connected, a new connection attempt is made; when it is
                // connected but not logged in, only the login is retried.
                if (_clientWorker.IsConnected == false)
                {
                    // The work runs on a separate task, so the timer thread returns at once.
                    // Nothing here waits for an earlier attempt, so a slow attempt can overlap the
                    // next tick.
                    Task.Run(() =>
                    {
                        // Disconnect(false) and Connect run on the same task, so they happen in
                        // that order, and Connect uses the IPAddress stored at that moment.
                        _clientWorker.Disconnect(false);
                        _clientWorker.Connect(_serviceSetting.IPAddress);
                    });
                }
                else if (_clientWorker.IsLoggedIn == false)
                {
                    // Retries only the login, with the stored password and this machine's name.
                    Task.Run(() =>
                    {
                        // The arguments match the Connected handler's login call exactly.
                        _clientWorker.Login(_serviceSetting.Password, true, null, Environment.MachineName, ApplicationType.TimingDataView, ClientOperatingSystem.Windows);
                    });
                }
            }
        }

        // Methods - Events from ClientWorker
        private static void _clientWorker_Connected(Object sender, EventArgs e)
        {
            // When a connection is made while auto-reconnect applies, the client logs in at once
            // instead of waiting a full timer interval for the next tick.
            if (_serviceSetting.IsAutoReconnecting == true && _isPastInitialLogin == true && _clientWorker.IsLoggedIn == false)
            {
                Task.Run(() =>
                {
                    _clientWorker.Login(_serviceSetting.Password, true, null, Environment.MachineName, ApplicationType.TimingDataView, ClientOperatingSystem.Windows);
                });
            }
        }
        private static void _clientWorker_LoginResponse(Object sender, EventArgs e)
        {
            // The cast expects ClientResponseEventArgs<LoginResponse> and throws
            // InvalidCastException for any other argument type. The timer stops only for an
            // accepted login after the initial login; a rejected login leaves it running, so the
            // next tick retries.
            if (((ClientResponseEventArgs<LoginResponse>)e).Response.IsLoginAccepted == true && _clientWorkerAutoReconnectTimer.Enabled == true && _isPastInitialLogin == true)
            {
                _clientWorkerAutoReconnectTimer.Stop();
            }

            // TimingDataView Specific - LiveStateRequest/Response
            LiveStateRequest liveStateRequest;
            // Both requests are sent after every login response, accepted or rejected. Their
            // answers arrive at the LiveStateResponse and LiveSettingResponse handlers below.
            liveStateRequest = new LiveStateRequest();
            ClientWorker.SendLiveStateRequest(liveStateRequest);

            // TimingDataView Specific - LiveSettingRequest/Response
            LiveSettingRequest liveSettingRequest;
            liveSettingRequest = new LiveSettingRequest();
            ClientWorker.SendLiveSettingRequest(liveSettingRequest);
        }
        private static void _clientWorker_Disconnected(Object sender, EventArgs e)
        {
            // A connection lost after the initial login restarts the reconnect cycle; the Enabled
            // check keeps Start from being called a second time.
            if (_serviceSetting.IsAutoReconnecting == true && _clientWorkerAutoReconnectTimer.Enabled == false && _isPastInitialLogin == true)
            {
                _clientWorkerAutoReconnectTimer.Start();
            }
        }

        // Methods - Events from ClientWorker Live Setting
        private static void _clientWorker_LiveSettingResponse(Object sender, EventArgs e)
        {
            // Cast in the same way as in the login handler. The fields are then copied one by one,
            // without checking for changes.
            LiveSettingResponse liveSettingResponse = ((ClientResponseEventArgs<LiveSettingResponse>)e).Response;
            _softwareEdition = liveSettingResponse.SoftwareEdition;
            _planType = liveSettingResponse.PlanType;
            _dragLaneType = liveSettingResponse.DragLaneType;
            _driverDisplayType = liveSettingResponse.DriverDisplayType;
            _vehicleType = liveSettingResponse.VehicleType;
            _temperatureDisplayType = liveSettingResponse.TemperatureDisplayType;
            _measurementUnitType = liveSettingResponse.MeasurementUnitType;
            _sector1Name = liveSettingResponse.Sector1Name;
            _sector2Name = liveSettingResponse.Sector2Name;
            _sector3Name = liveSettingResponse.Sector3Name;
            _sector4Name = liveSettingResponse.Sector4Name;
            _sector5Name = liveSettingResponse.Sector5Name;
            _sector6Name = liveSettingResponse.Sector6Name;
            _sector7Name = liveSettingResponse.Sector7Name;
            _sector8Name = liveSettingResponse.Sector8Name;
            _sector9Name = liveSettingResponse.Sector9Name;
            _sector10Name = liveSettingResponse.Sector10Name;
            _sector11Name = liveSettingResponse.Sector11Name;
            _sector12Name = liveSettingResponse.Sector12Name;
            _sector13Name = liveSettingResponse.Sector13Name;
            _sector14Name = liveSettingResponse.Sector14Name;
            _sector15Name = liveSettingResponse.Sector15Name;
            _sector16Name = liveSettingResponse.Sector16Name;
            _sector17Name = liveSettingResponse.Sector17Name;
            _sector18Name = liveSettingResponse.Sector18Name;
            _sector19Name = liveSettingResponse.Sector19Name;
            _sector20Name = liveSettingResponse.Sector20Name;
            _segment1Name = liveSettingResponse.Segment1Name;
            _segment2Name = liveSettingResponse.Segment2Name;
            _segment3Name = liveSettingResponse.Segment3Name;
            _segment4Name = liveSettingResponse.Segment4Name;
            _segment5Name = liveSettingResponse.Segment5Name;
            _segment6Name = liveSettingResponse.Segment6Name;
            _segment7Name = liveSettingResponse.Segment7Name;
            _segment8Name = liveSettingResponse.Segment8Name;
            _segment9Name = liveSettingResponse.Segment9Name;
            _segment10Name = liveSettingResponse.Segment10Name;
            _segment11Name = liveSettingResponse.Segment11Name;
            _segment12Name = liveSettingResponse.Segment12Name;
            _segment13Name = liveSettingResponse.Segment13Name;
            _segment14Name = liveSettingResponse.Segment14Name;
            _segment15Name = liveSettingResponse.Segment15Name;
            _segment16Name = liveSettingResponse.Segment16Name;
            _segment17Name = liveSettingResponse.Segment17Name;
            _segment18Name = liveSettingResponse.Segment18Name;
            _segment19Name = liveSettingResponse.Segment19Name;
            _segment20Name = liveSettingResponse.Segment20Name;
            // Raised once, after every field has been copied, so listeners see the complete set;
            // it is raised even when nothing changed.
            OnLiveSettingChange();
        }

        // Methods - Events from ClientWorker Live State
        private static void _clientWorker_LiveStateResponse(Object sender, EventArgs e)
        {
            // Stores the new state, then recomputes the view. The recomputation raises its event
            // through the dispatcher and blocks this thread until the handlers finish.
            _liveState = ((ClientResponseEventArgs<LiveStateResponse>)e).Response.LiveState;
            UpdateLiveContentViewChangeType();
        }

        #endregion
    }
}
