/*
 * Exposes persisted device-center, Flagtronics, CalneVo, X2 and announcer settings as static
 * properties over cached setting objects held in the _deviceCenterSetting, _flagtronicsSetting,
 * _calneVoSetting, _x2Setting and _announcerSetting fields. Apart from the two web port
 * properties, getters read one field of the cached object, and setters compare the new value with
 * it, write the field, then hand the whole object to the matching DataManager Update method, so an
 * unchanged value causes no save. Some setters then push the saved value into a running module or
 * worker, and the announcer voice settings also raise OnAnnouncerChange. Device-center and
 * announcer getters dereference their object with no null check, so those objects must be loaded
 * before any access. Flagtronics, CalneVo and X2 getters return fixed defaults while their object
 * is null, but their setters still dereference it.
 */
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.SharedResources;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.ScoringEngine.ViewModel.TextToSpeech;
using Microsoft.Win32;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public static partial class ScoringEngineGlobal
    {
        /// <summary>
        /// Setter order is: compare, update the cached field, persist, and only then forward to the
        /// module. Example: stored 30, assigning 30 does nothing at all; assigning 60 saves 60 and,
        /// if a MultiLoopTimingModule exists, sets its VersionInformationRepeatSeconds to 60.
        /// </summary>
        public static Int64 MultiLoopTimingModuleVersionInformationRepeatSeconds
        {
            get
            {
                return _deviceCenterSetting!.MultiLoopTimingModuleVersionInformationRepeatSeconds;
            }
            set
            {
                if (_deviceCenterSetting!.MultiLoopTimingModuleVersionInformationRepeatSeconds != value)
                {
                    _deviceCenterSetting!.MultiLoopTimingModuleVersionInformationRepeatSeconds = value;
                    // The whole settings object is passed, so the save writes every field
                    // currently held in memory, not just this one.
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                    // When no MultiLoopTimingModule exists, the new value is only stored and takes
                    // effect wherever the module is later built from the settings. This goes
                    // through the _deviceCenterManager field, while the LorreFen setters use the
                    // DeviceCenterManager property.
                    if (_deviceCenterManager.MultiLoopTimingModule != null)
                    {
                        _deviceCenterManager.MultiLoopTimingModule.VersionInformationRepeatSeconds = value;
                    }
                }
            }
        }

        /// <summary>
        /// Only stored; this setter does not turn any running module on or off itself.
        /// </summary>
        public static Boolean IsLightSensorModuleOn
        {
            get
            {
                return _deviceCenterSetting!.IsLightSensorModuleOn;
            }
            set
            {
                if (_deviceCenterSetting!.IsLightSensorModuleOn != value)
                {
                    _deviceCenterSetting!.IsLightSensorModuleOn = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// String != compares contents, so assigning an equal string from another instance triggers
        /// no save, while null and an empty string count as different and do trigger one.
        /// </summary>
        public static String? LightSensorModulePortName
        {
            get
            {
                return _deviceCenterSetting!.LightSensorModulePortName;
            }
            set
            {
                if (_deviceCenterSetting!.LightSensorModulePortName != value)
                {
                    _deviceCenterSetting!.LightSensorModulePortName = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Same store-only pattern as the light sensor flag: no module is touched here.
        /// </summary>
        public static Boolean IsRIDEModuleOn
        {
            get
            {
                return _deviceCenterSetting!.IsRIDEModuleOn;
            }
            set
            {
                if (_deviceCenterSetting!.IsRIDEModuleOn != value)
                {
                    _deviceCenterSetting!.IsRIDEModuleOn = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Stored as given; the port name is not checked against any available port list here.
        /// </summary>
        public static String? RIDEModulePortName
        {
            get
            {
                return _deviceCenterSetting!.RIDEModulePortName;
            }
            set
            {
                if (_deviceCenterSetting!.RIDEModulePortName != value)
                {
                    _deviceCenterSetting!.RIDEModulePortName = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Store-only on/off flag for the speed trap; no module is notified by this setter.
        /// </summary>
        public static Boolean IsRaceAmericaSpeedTrapOn
        {
            get
            {
                return _deviceCenterSetting!.IsRaceAmericaSpeedTrapOn;
            }
            set
            {
                if (_deviceCenterSetting!.IsRaceAmericaSpeedTrapOn != value)
                {
                    _deviceCenterSetting!.IsRaceAmericaSpeedTrapOn = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Persisted only; a port change is not passed to any open speed trap connection from here.
        /// </summary>
        public static String? RaceAmericaSpeedTrapPortName
        {
            get
            {
                return _deviceCenterSetting!.RaceAmericaSpeedTrapPortName;
            }
            set
            {
                if (_deviceCenterSetting!.RaceAmericaSpeedTrapPortName != value)
                {
                    _deviceCenterSetting!.RaceAmericaSpeedTrapPortName = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so with 100 stored, assigning 100.0 compares equal and
        /// causes no save. No range check is made, so zero or negative lengths are persisted as
        /// given.
        /// </summary>
        public static Decimal RaceAmericaSpeedTrapLengthFeet
        {
            get
            {
                return _deviceCenterSetting!.RaceAmericaSpeedTrapLengthFeet;
            }
            set
            {
                if (_deviceCenterSetting!.RaceAmericaSpeedTrapLengthFeet != value)
                {
                    _deviceCenterSetting!.RaceAmericaSpeedTrapLengthFeet = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Any Int64 is persisted unchecked, including values outside the usual 0 to 65535 TCP port
        /// range.
        /// </summary>
        public static Int64 AxisCameraPortNumber
        {
            get
            {
                return _deviceCenterSetting!.AxisCameraPortNumber;
            }
            set
            {
                if (_deviceCenterSetting!.AxisCameraPortNumber != value)
                {
                    _deviceCenterSetting!.AxisCameraPortNumber = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Unlike the other LorreFen settings below, the on/off flag is only persisted and not
        /// pushed to LorreFenModule.
        /// </summary>
        public static Boolean IsLorreFenModuleOn
        {
            get
            {
                return _deviceCenterSetting!.IsLorreFenModuleOn;
            }
            set
            {
                if (_deviceCenterSetting!.IsLorreFenModuleOn != value)
                {
                    _deviceCenterSetting!.IsLorreFenModuleOn = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// The Int64 passes to the module unchanged; zero or negative values are neither rejected
        /// nor clamped.
        /// </summary>
        public static Int64 LorreFenRefreshSeconds
        {
            get
            {
                return _deviceCenterSetting!.LorreFenRefreshSeconds;
            }
            set
            {
                if (_deviceCenterSetting!.LorreFenRefreshSeconds != value)
                {
                    _deviceCenterSetting!.LorreFenRefreshSeconds = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);

                    // The setting is saved before the module is updated. If LorreFenModule is
                    // null here, the new value is already persisted when the null dereference
                    // throws.
                    DeviceCenterManager.LorreFenModule!.RefreshSeconds = value;
                }
            }
        }

        /// <summary>
        /// Changes are detected by enum value; the new value is saved before it reaches the module.
        /// </summary>
        public static LorreFenOutputLocationType LorreFenOutputLocationType
        {
            get
            {
                return _deviceCenterSetting!.LorreFenOutputLocationType;
            }
            set
            {
                if (_deviceCenterSetting!.LorreFenOutputLocationType != value)
                {
                    _deviceCenterSetting!.LorreFenOutputLocationType = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);

                    // The value is persisted first and then pushed to the module. This setter
                    // assumes LorreFenModule exists, with the same ordering as RefreshSeconds.
                    DeviceCenterManager.LorreFenModule!.OutputLocationType = value;
                }
            }
        }

        /// <summary>
        /// Path and file name are separate settings, so changing both means two saves and two
        /// module updates, and between them the module holds the new path with the old name.
        /// </summary>
        public static String? LorreFenFilePath
        {
            get
            {
                return _deviceCenterSetting!.LorreFenFilePath;
            }
            set
            {
                if (_deviceCenterSetting!.LorreFenFilePath != value)
                {
                    _deviceCenterSetting!.LorreFenFilePath = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);

                    DeviceCenterManager.LorreFenModule!.FilePath = value;
                }
            }
        }

        /// <summary>
        /// Same persist-then-push order as LorreFenFilePath; an unchanged name skips both the save
        /// and the module update.
        /// </summary>
        public static String? LorreFenFileName
        {
            get
            {
                return _deviceCenterSetting!.LorreFenFileName;
            }
            set
            {
                if (_deviceCenterSetting!.LorreFenFileName != value)
                {
                    _deviceCenterSetting!.LorreFenFileName = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);

                    DeviceCenterManager.LorreFenModule!.FileName = value;
                }
            }
        }

        /// <summary>
        /// The number of decimal places is stored as an Int64 with no range check.
        /// </summary>
        public static Int64 LorreFenSecondsDecimalPlacesToDisplay
        {
            get
            {
                return _deviceCenterSetting!.LorreFenSecondsDecimalPlacesToDisplay;
            }
            set
            {
                if (_deviceCenterSetting!.LorreFenSecondsDecimalPlacesToDisplay != value)
                {
                    _deviceCenterSetting!.LorreFenSecondsDecimalPlacesToDisplay = value;
                    // Unlike the other LorreFen settings, this value is only persisted and is
                    // not pushed to LorreFenModule, so the running module keeps its old value.
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Store-only on/off flag; the race light module is not started or stopped from this
        /// setter.
        /// </summary>
        public static Boolean IsRaceLightModuleOn
        {
            get
            {
                return _deviceCenterSetting!.IsRaceLightModuleOn;
            }
            set
            {
                if (_deviceCenterSetting!.IsRaceLightModuleOn != value)
                {
                    _deviceCenterSetting!.IsRaceLightModuleOn = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Persisted only; an open race light connection keeps its port until something reads the
        /// setting again.
        /// </summary>
        public static String? RaceLightModulePortName
        {
            get
            {
                return _deviceCenterSetting!.RaceLightModulePortName;
            }
            set
            {
                if (_deviceCenterSetting!.RaceLightModulePortName != value)
                {
                    _deviceCenterSetting!.RaceLightModulePortName = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Delay, start and finish times are three independent Int64 settings in milliseconds; none
        /// is checked against the others or against zero.
        /// </summary>
        public static Int64 RaceLightModuleDelayMilliseconds
        {
            get
            {
                return _deviceCenterSetting!.RaceLightModuleDelayMilliseconds;
            }
            set
            {
                if (_deviceCenterSetting!.RaceLightModuleDelayMilliseconds != value)
                {
                    _deviceCenterSetting!.RaceLightModuleDelayMilliseconds = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Persisted only, with the same compare-then-save pattern as the delay.
        /// </summary>
        public static Int64 RaceLightModuleStartMilliseconds
        {
            get
            {
                return _deviceCenterSetting!.RaceLightModuleStartMilliseconds;
            }
            set
            {
                if (_deviceCenterSetting!.RaceLightModuleStartMilliseconds != value)
                {
                    _deviceCenterSetting!.RaceLightModuleStartMilliseconds = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Persisted only; like the start value, it is not pushed to any running module.
        /// </summary>
        public static Int64 RaceLightModuleFinishMilliseconds
        {
            get
            {
                return _deviceCenterSetting!.RaceLightModuleFinishMilliseconds;
            }
            set
            {
                if (_deviceCenterSetting!.RaceLightModuleFinishMilliseconds != value)
                {
                    _deviceCenterSetting!.RaceLightModuleFinishMilliseconds = value;
                    DataManager!.UpdateDeviceCenterSetting(_deviceCenterSetting);
                }
            }
        }

        /// <summary>
        /// Unlike the settings above, this reads and writes the live WebModule, not
        /// _deviceCenterSetting, and calls no DataManager method. With no WebModule the getter
        /// returns 54345 and the null-conditional assignment in the setter skips the write, so the
        /// value is discarded. There is no change check, so assigning the current port still writes
        /// it to the module.
        /// </summary>
        public static Int64 WebModulePortNumber
        {
            get
            {
                return DeviceCenterManager.WebModule?.PortNumber ?? 54345;
            }
            set
            {
                DeviceCenterManager.WebModule?.PortNumber = value;
            }
        }

        /// <summary>
        /// Same pattern as WebModulePortNumber against RaceBoardWebModule, with 54346 as the value
        /// returned when that module is null.
        /// </summary>
        public static Int64 RaceBoardWebModulePortNumber
        {
            get
            {
                return DeviceCenterManager.RaceBoardWebModule?.PortNumber ?? 54346;
            }
            set
            {
                DeviceCenterManager.RaceBoardWebModule?.PortNumber = value;
            }
        }

        /// <summary>
        /// Before _flagtronicsSetting is loaded the getter reports off; that default is not stored
        /// anywhere and the setter needs the object to exist.
        /// </summary>
        public static Boolean TrackDirectorIsOn
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return false;
                }
                return _flagtronicsSetting!.TrackDirectorIsOn;
            }
            set
            {
                // Saves go through UpdateFlagtronicsSetting rather than the device-center save
                // used above.
                if (_flagtronicsSetting!.TrackDirectorIsOn != value)
                {
                    _flagtronicsSetting!.TrackDirectorIsOn = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// USBSerial is reported while no Flagtronics setting is loaded.
        /// </summary>
        public static TrackDirectorConnectionType TrackDirectorConnectionType
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return TrackDirectorConnectionType.USBSerial;
                }
                return _flagtronicsSetting!.TrackDirectorConnectionType;
            }
            set
            {
                if (_flagtronicsSetting!.TrackDirectorConnectionType != value)
                {
                    _flagtronicsSetting!.TrackDirectorConnectionType = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// Port name, IP address and URL are stored side by side whatever
        /// TrackDirectorConnectionType says; setting one does not clear the others.
        /// </summary>
        public static String? TrackDirectorPortName
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return null;
                }
                return _flagtronicsSetting!.TrackDirectorPortName;
            }
            set
            {
                if (_flagtronicsSetting!.TrackDirectorPortName != value)
                {
                    _flagtronicsSetting!.TrackDirectorPortName = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// Returns null before the setting is loaded; the address string is stored without any
        /// format check.
        /// </summary>
        public static String? TrackDirectorIPAddress
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return null;
                }
                return _flagtronicsSetting!.TrackDirectorIPAddress;
            }
            set
            {
                if (_flagtronicsSetting!.TrackDirectorIPAddress != value)
                {
                    _flagtronicsSetting!.TrackDirectorIPAddress = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// Same null default and compare-then-save pattern as the IP address.
        /// </summary>
        public static String? TrackDirectorURL
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return null;
                }
                return _flagtronicsSetting!.TrackDirectorURL;
            }
            set
            {
                if (_flagtronicsSetting!.TrackDirectorURL != value)
                {
                    _flagtronicsSetting!.TrackDirectorURL = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// Before the setting is loaded this reports read-only (true), the only Flagtronics getter
        /// here whose default is true.
        /// </summary>
        public static Boolean TrackDirectorIsReadOnly
        {
            get
            {
                if (_flagtronicsSetting == null)
                {
                    return true;
                }
                return _flagtronicsSetting!.TrackDirectorIsReadOnly;
            }
            set
            {
                if (_flagtronicsSetting!.TrackDirectorIsReadOnly != value)
                {
                    _flagtronicsSetting!.TrackDirectorIsReadOnly = value;
                    DataManager!.UpdateFlagtronicsSetting(_flagtronicsSetting);
                }
            }
        }

        /// <summary>
        /// The getter applies three guards in order: a child instance, any edition other than
        /// LiveProtimingParent, and an unloaded setting all read as false. The stored flag is only
        /// returned when all three pass. Example: after the setter saves true on another edition,
        /// this getter still returns false although true is persisted.
        /// </summary>
        public static Boolean CalneVoIsIntegrationOn
        {
            get
            {
                if (IsChild)
                {
                    return false;
                }
                // The enum is fully qualified because the class also has a property named
                // SoftwareEdition, which would otherwise hide the enum type.
                if (SoftwareEdition != Model.Enums.SoftwareEdition.LiveProtimingParent)
                {
                    return false;
                }
                if (_calneVoSetting == null)
                {
                    return false;
                }
                return _calneVoSetting!.IsIntegrationOn;
            }
            set
            {
                // The setter has no edition or child check and needs _calneVoSetting to be loaded.
                if (_calneVoSetting!.IsIntegrationOn != value)
                {
                    _calneVoSetting!.IsIntegrationOn = value;
                    DataManager!.UpdateCalneVoSetting(_calneVoSetting);
                }
            }
        }

        /// <summary>
        /// Returns null before the CalneVo setting is loaded, the same result as a loaded setting
        /// with no key.
        /// </summary>
        public static String? CalneVoAPIKey
        {
            get
            {
                if (_calneVoSetting == null)
                {
                    return null;
                }
                return _calneVoSetting!.APIKey;
            }
            set
            {
                // An unchanged key skips both the save and the worker update, so the worker keeps
                // whatever key it already holds.
                if (_calneVoSetting!.APIKey != value)
                {
                    _calneVoSetting!.APIKey = value;
                    DataManager!.UpdateCalneVoSetting(_calneVoSetting);
                    // The worker receives the key only after it is saved. CalneVoWorker must exist
                    // whenever this runs with a changed value.
                    CalneVoWorker!.APIKey = value;
                }
            }
        }

        /// <summary>
        /// Persisted only; CalneVoWorker is not told about this flag here, unlike the API key.
        /// </summary>
        public static Boolean CalneVoIsImportingTransponders
        {
            get
            {
                if (_calneVoSetting == null)
                {
                    return false;
                }
                return _calneVoSetting!.IsImportingTransponders;
            }
            set
            {
                if (_calneVoSetting!.IsImportingTransponders != value)
                {
                    _calneVoSetting!.IsImportingTransponders = value;
                    DataManager!.UpdateCalneVoSetting(_calneVoSetting);
                }
            }
        }

        /// <summary>
        /// Same store-only pattern as transponder import; reads false while no CalneVo setting is
        /// loaded.
        /// </summary>
        public static Boolean CalneVoIsImportingRounds
        {
            get
            {
                if (_calneVoSetting == null)
                {
                    return false;
                }
                return _calneVoSetting!.IsImportingRounds;
            }
            set
            {
                if (_calneVoSetting!.IsImportingRounds != value)
                {
                    _calneVoSetting!.IsImportingRounds = value;
                    DataManager!.UpdateCalneVoSetting(_calneVoSetting);
                }
            }
        }

        /// <summary>
        /// The X2 properties come in two parallel groups, Server and LinkServer, stored in the one
        /// _x2Setting object; every change in either group saves the whole object through
        /// UpdateX2Setting. Getters need no null-forgiving operator after the explicit null check.
        /// </summary>
        public static Boolean X2ServerIsOn
        {
            get
            {
                if (_x2Setting == null)
                {
                    return false;
                }
                return _x2Setting.ServerIsOn;
            }
            set
            {
                if (_x2Setting!.ServerIsOn != value)
                {
                    _x2Setting!.ServerIsOn = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Null before the X2 setting is loaded; stored as given, with no address format check.
        /// </summary>
        public static String? X2ServerIPAddress
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.ServerIPAddress;
            }
            set
            {
                if (_x2Setting!.ServerIPAddress != value)
                {
                    _x2Setting!.ServerIPAddress = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Same null default and compare-then-save pattern as the server IP address.
        /// </summary>
        public static String? X2ServerUsername
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.ServerUsername;
            }
            set
            {
                if (_x2Setting!.ServerUsername != value)
                {
                    _x2Setting!.ServerUsername = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// The value is kept in _x2Setting and handed to UpdateX2Setting as is, and the getter
        /// returns it unchanged.
        /// </summary>
        public static String? X2ServerPassword
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.ServerPassword;
            }
            set
            {
                if (_x2Setting!.ServerPassword != value)
                {
                    _x2Setting!.ServerPassword = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Defaults to true before the X2 setting is loaded, unlike the other X2 flags, which
        /// default to false.
        /// </summary>
        public static Boolean X2ServerIsUsingAdjustedTime
        {
            get
            {
                if (_x2Setting == null)
                {
                    return true;
                }
                return _x2Setting.ServerIsUsingAdjustedTime;
            }
            set
            {
                if (_x2Setting!.ServerIsUsingAdjustedTime != value)
                {
                    _x2Setting!.ServerIsUsingAdjustedTime = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Reads false while the X2 setting is not loaded.
        /// </summary>
        public static Boolean X2ServerIsFlagCallsAllowed
        {
            get
            {
                if (_x2Setting == null)
                {
                    return false;
                }
                return _x2Setting.ServerIsFlagCallsAllowed;
            }
            set
            {
                if (_x2Setting!.ServerIsFlagCallsAllowed != value)
                {
                    _x2Setting!.ServerIsFlagCallsAllowed = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Start of the LinkServer group; it mirrors the Server fields one for one, with its own
        /// on/off flag.
        /// </summary>
        public static Boolean X2LinkServerIsOn
        {
            get
            {
                if (_x2Setting == null)
                {
                    return false;
                }
                return _x2Setting.LinkServerIsOn;
            }
            set
            {
                if (_x2Setting!.LinkServerIsOn != value)
                {
                    _x2Setting!.LinkServerIsOn = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Null before load; stored independently of the Server group's address.
        /// </summary>
        public static String? X2LinkServerIPAddress
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.LinkServerIPAddress;
            }
            set
            {
                if (_x2Setting!.LinkServerIPAddress != value)
                {
                    _x2Setting!.LinkServerIPAddress = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Same pattern as the Server username, stored in its own field.
        /// </summary>
        public static String? X2LinkServerUsername
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.LinkServerUsername;
            }
            set
            {
                if (_x2Setting!.LinkServerUsername != value)
                {
                    _x2Setting!.LinkServerUsername = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Stored and returned unchanged, like the Server group's password.
        /// </summary>
        public static String? X2LinkServerPassword
        {
            get
            {
                if (_x2Setting == null)
                {
                    return null;
                }
                return _x2Setting.LinkServerPassword;
            }
            set
            {
                if (_x2Setting!.LinkServerPassword != value)
                {
                    _x2Setting!.LinkServerPassword = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Defaults to true before load, matching X2ServerIsUsingAdjustedTime.
        /// </summary>
        public static Boolean X2LinkServerIsUsingAdjustedTime
        {
            get
            {
                if (_x2Setting == null)
                {
                    return true;
                }
                return _x2Setting.LinkServerIsUsingAdjustedTime;
            }
            set
            {
                if (_x2Setting!.LinkServerIsUsingAdjustedTime != value)
                {
                    _x2Setting!.LinkServerIsUsingAdjustedTime = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// Defaults to false before load, like the Server group's flag-call setting.
        /// </summary>
        public static Boolean X2LinkServerIsFlagCallsAllowed
        {
            get
            {
                if (_x2Setting == null)
                {
                    return false;
                }
                return _x2Setting.LinkServerIsFlagCallsAllowed;
            }
            set
            {
                if (_x2Setting!.LinkServerIsFlagCallsAllowed != value)
                {
                    _x2Setting!.LinkServerIsFlagCallsAllowed = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// A LinkServer-only setting with no Server counterpart; reads false while the X2 setting
        /// is not loaded.
        /// </summary>
        public static Boolean X2LinkServerIsAutomaticRaceLinkActivation
        {
            get
            {
                if (_x2Setting == null)
                {
                    return false;
                }
                return _x2Setting.LinkServerIsAutomaticRaceLinkActivation;
            }
            set
            {
                if (_x2Setting!.LinkServerIsAutomaticRaceLinkActivation != value)
                {
                    _x2Setting!.LinkServerIsAutomaticRaceLinkActivation = value;
                    DataManager!.UpdateX2Setting(_x2Setting);
                }
            }
        }

        /// <summary>
        /// The four announcer voice settings follow a fixed order: update the cache, persist, push
        /// to AnnouncerWorker, then call OnAnnouncerChange. So any handler reached from
        /// OnAnnouncerChange sees both the saved setting and the worker already updated. Nothing is
        /// raised when the value is unchanged.
        /// </summary>
        public static Boolean IsAnnouncerEnabled
        {
            get
            {
                return _announcerSetting!.IsEnabled;
            }
            set
            {
                if (_announcerSetting!.IsEnabled != value)
                {
                    _announcerSetting!.IsEnabled = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                    AnnouncerWorker.IsEnabled = value;
                    OnAnnouncerChange();
                }
            }
        }

        /// <summary>
        /// The voice name is passed to the worker as given; a null or unknown name is not filtered
        /// here.
        /// </summary>
        public static String? AnnouncerVoice
        {
            get
            {
                return _announcerSetting!.Voice;
            }
            set
            {
                if (_announcerSetting!.Voice != value)
                {
                    _announcerSetting!.Voice = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                    AnnouncerWorker.Voice = value;
                    OnAnnouncerChange();
                }
            }
        }

        /// <summary>
        /// The setting keeps the Int64, while the worker gets it through an explicit Int32 cast;
        /// values within Int32 range pass unchanged, for example 80 stays 80.
        /// </summary>
        public static Int64 AnnouncerVolume
        {
            get
            {
                return _announcerSetting!.Volume;
            }
            set
            {
                if (_announcerSetting!.Volume != value)
                {
                    _announcerSetting!.Volume = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                    AnnouncerWorker.Volume = (Int32)value;
                    OnAnnouncerChange();
                }
            }
        }

        /// <summary>
        /// Same cast-and-notify pattern as the volume; no range check is made before the worker
        /// receives the rate.
        /// </summary>
        public static Int64 AnnouncerRate
        {
            get
            {
                return _announcerSetting!.Rate;
            }
            set
            {
                if (_announcerSetting!.Rate != value)
                {
                    _announcerSetting!.Rate = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                    AnnouncerWorker.Rate = (Int32)value;
                    OnAnnouncerChange();
                }
            }
        }

        /// <summary>
        /// From here on the announcer settings are only persisted: they neither reach
        /// AnnouncerWorker nor raise OnAnnouncerChange, so only code that reads them later sees the
        /// change.
        /// </summary>
        public static Boolean IsPracticeControlledPracticeChangesAnnounced
        {
            get
            {
                return _announcerSetting!.IsPracticeControlledPracticeChangesAnnounced;
            }
            set
            {
                if (_announcerSetting!.IsPracticeControlledPracticeChangesAnnounced != value)
                {
                    _announcerSetting!.IsPracticeControlledPracticeChangesAnnounced = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Store-only flag; the minute from which announcements start is held in the next setting.
        /// </summary>
        public static Boolean IsPracticeControlledPracticeMinutesRemainingAnnounced
        {
            get
            {
                return _announcerSetting!.IsPracticeControlledPracticeMinutesRemainingAnnounced;
            }
            set
            {
                if (_announcerSetting!.IsPracticeControlledPracticeMinutesRemainingAnnounced != value)
                {
                    _announcerSetting!.IsPracticeControlledPracticeMinutesRemainingAnnounced = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Stored as any Int64, with no check against zero, negatives or the length of the practice
        /// session.
        /// </summary>
        public static Int64 PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute
        {
            get
            {
                return _announcerSetting!.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute;
            }
            set
            {
                if (_announcerSetting!.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute != value)
                {
                    _announcerSetting!.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Store-only flag, independent of the minutes-remaining flag above.
        /// </summary>
        public static Boolean IsPracticeControlledPracticeAnnounceFifteenSecondIntervals
        {
            get
            {
                return _announcerSetting!.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals;
            }
            set
            {
                if (_announcerSetting!.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals != value)
                {
                    _announcerSetting!.IsPracticeControlledPracticeAnnounceFifteenSecondIntervals = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// The check-in flag and PracticeDriverCheckInType are separate settings; changing either
        /// one does not change the other.
        /// </summary>
        public static Boolean IsPracticeDriverCheckInAnnounced
        {
            get
            {
                return _announcerSetting!.IsPracticeDriverCheckInAnnounced;
            }
            set
            {
                if (_announcerSetting!.IsPracticeDriverCheckInAnnounced != value)
                {
                    _announcerSetting!.IsPracticeDriverCheckInAnnounced = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Saved even while check-in announcements are off, so the chosen type is kept for when
        /// they are turned on.
        /// </summary>
        public static PracticeDriverCheckInType PracticeDriverCheckInType
        {
            get
            {
                return _announcerSetting!.PracticeDriverCheckInType;
            }
            set
            {
                if (_announcerSetting!.PracticeDriverCheckInType != value)
                {
                    _announcerSetting!.PracticeDriverCheckInType = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Store-only flag paired with PracticeDriverAnnouncedEachLapType below.
        /// </summary>
        public static Boolean IsPracticeDriverAnnouncedEachLap
        {
            get
            {
                return _announcerSetting!.IsPracticeDriverAnnouncedEachLap;
            }
            set
            {
                if (_announcerSetting!.IsPracticeDriverAnnouncedEachLap != value)
                {
                    _announcerSetting!.IsPracticeDriverAnnouncedEachLap = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Persisted independently of the each-lap flag, in the same way as the check-in type.
        /// </summary>
        public static PracticeDriverAnnouncedEachLapType PracticeDriverAnnouncedEachLapType
        {
            get
            {
                return _announcerSetting!.PracticeDriverAnnouncedEachLapType;
            }
            set
            {
                if (_announcerSetting!.PracticeDriverAnnouncedEachLapType != value)
                {
                    _announcerSetting!.PracticeDriverAnnouncedEachLapType = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Store-only flag; an unchanged value is not saved.
        /// </summary>
        public static Boolean IsPracticePracticeTimesAnnounced
        {
            get
            {
                return _announcerSetting!.IsPracticePracticeTimesAnnounced;
            }
            set
            {
                if (_announcerSetting!.IsPracticePracticeTimesAnnounced != value)
                {
                    _announcerSetting!.IsPracticePracticeTimesAnnounced = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Persisted only, with the same compare-then-save pattern as the other practice flags.
        /// </summary>
        public static Boolean IsPracticeOnlyTenthOfSecondAnnounced
        {
            get
            {
                return _announcerSetting!.IsPracticeOnlyTenthOfSecondAnnounced;
            }
            set
            {
                if (_announcerSetting!.IsPracticeOnlyTenthOfSecondAnnounced != value)
                {
                    _announcerSetting!.IsPracticeOnlyTenthOfSecondAnnounced = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Store-only flag for speed trap announcements; it is saved separately from the speed trap
        /// device settings above.
        /// </summary>
        public static Boolean IsPracticeAnnounceSpeedTrap
        {
            get
            {
                return _announcerSetting!.IsPracticeAnnounceSpeedTrap;
            }
            set
            {
                if (_announcerSetting!.IsPracticeAnnounceSpeedTrap != value)
                {
                    _announcerSetting!.IsPracticeAnnounceSpeedTrap = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// The joker lane flag and PracticeJokerLaneAnnouncementType are saved separately, like the
        /// check-in pair.
        /// </summary>
        public static Boolean IsPracticeAnnounceJokerLane
        {
            get
            {
                return _announcerSetting!.IsPracticeAnnounceJokerLane;
            }
            set
            {
                if (_announcerSetting!.IsPracticeAnnounceJokerLane != value)
                {
                    _announcerSetting!.IsPracticeAnnounceJokerLane = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }

        /// <summary>
        /// Enum change is detected by value and saved through UpdateAnnouncerSetting, with no
        /// worker push or change notification.
        /// </summary>
        public static JokerLaneAnnouncementType PracticeJokerLaneAnnouncementType
        {
            get
            {
                return _announcerSetting!.PracticeJokerLaneAnnouncementType;
            }
            set
            {
                if (_announcerSetting!.PracticeJokerLaneAnnouncementType != value)
                {
                    _announcerSetting!.PracticeJokerLaneAnnouncementType = value;
                    DataManager!.UpdateAnnouncerSetting(_announcerSetting);
                }
            }
        }
    }
}
