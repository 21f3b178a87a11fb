using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// View model for the Race Vision settings.
    /// </summary>
    public class SettingsViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private Variables

        /// <summary>
        /// Command for reset settings
        /// </summary>
        private CommandStub _resetSettingsCommand;

        /// <summary>
        /// Command for clearing custom logo picture
        /// </summary>
        private CommandStub _clearLogoPictureCommand;

        /// <summary>
        /// Command for decreasing the general zoom percentage
        /// </summary>
        private CommandStub _generalZoomOutCommand;

        /// <summary>
        /// Command for increasing the general zoom percentage
        /// </summary>
        private CommandStub _generalZoomInCommand;

        /// <summary>
        /// Command for decreasing the practice screen zoom percentage
        /// </summary>
        private CommandStub _practiceZoomOutCommand;

        /// <summary>
        /// Command for increasing the practice screen zoom percentage
        /// </summary>
        private CommandStub _practiceZoomInCommand;

        /// <summary>
        /// Command for decreasing the race screen zoom percentage
        /// </summary>
        private CommandStub _raceZoomOutCommand;

        /// <summary>
        /// Command for increasing the race screen zoom percentage
        /// </summary>
        private CommandStub _raceZoomInCommand;

        /// <summary>
        /// Command for decreasing the pit timing screen zoom percentage
        /// </summary>
        private CommandStub _pitTimingZoomOutCommand;

        /// <summary>
        /// Command for increasing the pit timing screen zoom percentage
        /// </summary>
        private CommandStub _pitTimingZoomInCommand;

        #endregion
        #region Public Properties and Related Variables

        /// <summary>
        /// The type of driver name to display
        /// </summary>
        public DeviceCenter.Objects.Enums.DriverDisplayType DriverDisplayType
        {
            // Read-only here. Changes come from RaceVisionGlobal, and no notification for this
            // property is raised anywhere in this class.
            get { return RaceVisionGlobal.DriverDisplayType; }
        }

        /// <summary>
        /// The name of sector 1
        /// </summary>
        public string Sector1Name
        {
            get { return RaceVisionGlobal.Sector1Name; }
        }

        /// <summary>
        /// The name of sector 2
        /// </summary>
        public string Sector2Name
        {
            get { return RaceVisionGlobal.Sector2Name; }
        }

        /// <summary>
        /// The name of sector 3
        /// </summary>
        public string Sector3Name
        {
            get { return RaceVisionGlobal.Sector3Name; }
        }

        /// <summary>
        /// The name of sector 4
        /// </summary>
        public string Sector4Name
        {
            get { return RaceVisionGlobal.Sector4Name; }
        }

        /// <summary>
        /// The name of sector 5
        /// </summary>
        public string Sector5Name
        {
            get { return RaceVisionGlobal.Sector5Name; }
        }

        /// <summary>
        /// The name of sector 6
        /// </summary>
        public string Sector6Name
        {
            get { return RaceVisionGlobal.Sector6Name; }
        }

        /// <summary>
        /// The name of sector 7
        /// </summary>
        public string Sector7Name
        {
            get { return RaceVisionGlobal.Sector7Name; }
        }

        /// <summary>
        /// The name of sector 8
        /// </summary>
        public string Sector8Name
        {
            get { return RaceVisionGlobal.Sector8Name; }
        }

        /// <summary>
        /// The name of sector 9
        /// </summary>
        public string Sector9Name
        {
            get { return RaceVisionGlobal.Sector9Name; }
        }

        /// <summary>
        /// The name of sector 10
        /// </summary>
        public string Sector10Name
        {
            get { return RaceVisionGlobal.Sector10Name; }
        }

        /// <summary>
        /// The name of sector 11
        /// </summary>
        public string Sector11Name
        {
            get { return RaceVisionGlobal.Sector11Name; }
        }

        /// <summary>
        /// The name of sector 12
        /// </summary>
        public string Sector12Name
        {
            get { return RaceVisionGlobal.Sector12Name; }
        }

        /// <summary>
        /// The name of sector 13
        /// </summary>
        public string Sector13Name
        {
            get { return RaceVisionGlobal.Sector13Name; }
        }

        /// <summary>
        /// The name of sector 14
        /// </summary>
        public string Sector14Name
        {
            get { return RaceVisionGlobal.Sector14Name; }
        }

        /// <summary>
        /// The name of sector 15
        /// </summary>
        public string Sector15Name
        {
            get { return RaceVisionGlobal.Sector15Name; }
        }

        /// <summary>
        /// The name of sector 16
        /// </summary>
        public string Sector16Name
        {
            get { return RaceVisionGlobal.Sector16Name; }
        }

        /// <summary>
        /// The name of sector 17
        /// </summary>
        public string Sector17Name
        {
            get { return RaceVisionGlobal.Sector17Name; }
        }

        /// <summary>
        /// The name of sector 18
        /// </summary>
        public string Sector18Name
        {
            get { return RaceVisionGlobal.Sector18Name; }
        }

        /// <summary>
        /// The name of sector 19
        /// </summary>
        public string Sector19Name
        {
            get { return RaceVisionGlobal.Sector19Name; }
        }

        /// <summary>
        /// The name of sector 20
        /// </summary>
        public string Sector20Name
        {
            get { return RaceVisionGlobal.Sector20Name; }
        }

        /// <summary>
        /// The name of segment 1
        /// </summary>
        public string Segment1Name
        {
            get { return RaceVisionGlobal.Segment1Name; }
        }

        /// <summary>
        /// The name of segment 2
        /// </summary>
        public string Segment2Name
        {
            get { return RaceVisionGlobal.Segment2Name; }
        }

        /// <summary>
        /// The name of segment 3
        /// </summary>
        public string Segment3Name
        {
            get { return RaceVisionGlobal.Segment3Name; }
        }

        /// <summary>
        /// The name of segment 4
        /// </summary>
        public string Segment4Name
        {
            get { return RaceVisionGlobal.Segment4Name; }
        }

        /// <summary>
        /// The name of segment 5
        /// </summary>
        public string Segment5Name
        {
            get { return RaceVisionGlobal.Segment5Name; }
        }

        /// <summary>
        /// The name of segment 6
        /// </summary>
        public string Segment6Name
        {
            get { return RaceVisionGlobal.Segment6Name; }
        }

        /// <summary>
        /// The name of segment 7
        /// </summary>
        public string Segment7Name
        {
            get { return RaceVisionGlobal.Segment7Name; }
        }

        /// <summary>
        /// The name of segment 8
        /// </summary>
        public string Segment8Name
        {
            get { return RaceVisionGlobal.Segment8Name; }
        }

        /// <summary>
        /// The name of segment 9
        /// </summary>
        public string Segment9Name
        {
            get { return RaceVisionGlobal.Segment9Name; }
        }

        /// <summary>
        /// The name of segment 10
        /// </summary>
        public string Segment10Name
        {
            get { return RaceVisionGlobal.Segment10Name; }
        }

        /// <summary>
        /// The name of segment 11
        /// </summary>
        public string Segment11Name
        {
            get { return RaceVisionGlobal.Segment11Name; }
        }

        /// <summary>
        /// The name of segment 12
        /// </summary>
        public string Segment12Name
        {
            get { return RaceVisionGlobal.Segment12Name; }
        }

        /// <summary>
        /// The name of segment 13
        /// </summary>
        public string Segment13Name
        {
            get { return RaceVisionGlobal.Segment13Name; }
        }

        /// <summary>
        /// The name of segment 14
        /// </summary>
        public string Segment14Name
        {
            get { return RaceVisionGlobal.Segment14Name; }
        }

        /// <summary>
        /// The name of segment 15
        /// </summary>
        public string Segment15Name
        {
            get { return RaceVisionGlobal.Segment15Name; }
        }

        /// <summary>
        /// The name of segment 16
        /// </summary>
        public string Segment16Name
        {
            get { return RaceVisionGlobal.Segment16Name; }
        }

        /// <summary>
        /// The name of segment 17
        /// </summary>
        public string Segment17Name
        {
            get { return RaceVisionGlobal.Segment17Name; }
        }

        /// <summary>
        /// The name of segment 18
        /// </summary>
        public string Segment18Name
        {
            get { return RaceVisionGlobal.Segment18Name; }
        }

        /// <summary>
        /// The name of segment 19
        /// </summary>
        public string Segment19Name
        {
            get { return RaceVisionGlobal.Segment19Name; }
        }

        /// <summary>
        /// The name of segment 20
        /// </summary>
        public string Segment20Name
        {
            get { return RaceVisionGlobal.Segment20Name; }
        }

        /// <summary>
        /// The mode to operate under
        /// </summary>
        public Model.Enums.RaceVisionMode RaceVisionMode
        {
            get { return RaceVisionGlobal.RaceVisionMode; }
            set
            {
                // Each setter writes straight through to the shared RaceVisionGlobal store. It
                // notifies only on an actual change, so re-assigning the same value raises no
                // event, and a binding write-back cannot trigger another update of itself.
                if (RaceVisionGlobal.RaceVisionMode != value)
                {
                    RaceVisionGlobal.RaceVisionMode = value;
                    NotifyPropertyChanged("RaceVisionMode");
                }
            }
        }

        /// <summary>
        /// Whether to open in full screen mode
        /// </summary>
        public bool StartInFullScreenMode
        {
            get { return RaceVisionGlobal.StartInFullScreenMode; }
            set
            {
                if (RaceVisionGlobal.StartInFullScreenMode != value)
                {
                    RaceVisionGlobal.StartInFullScreenMode = value;
                    NotifyPropertyChanged("StartInFullScreenMode");
                }
            }
        }

        /// <summary>
        /// The logo image to display
        /// </summary>
        public byte[] LogoPicture
        {
            get { return RaceVisionGlobal.LogoPicture; }
            set
            {
                // For a byte array, != compares references, not contents. A new array with the
                // same bytes still counts as a change, is stored, and raises the notification.
                if (RaceVisionGlobal.LogoPicture != value)
                {
                    RaceVisionGlobal.LogoPicture = value;
                    NotifyPropertyChanged("LogoPicture");
                }
            }
        }

        /// <summary>
        /// Where to align the logo
        /// </summary>
        public Model.Enums.LogoPosition LogoPosition
        {
            get { return RaceVisionGlobal.LogoPosition; }
            set
            {
                if (RaceVisionGlobal.LogoPosition != value)
                {
                    RaceVisionGlobal.LogoPosition = value;
                    NotifyPropertyChanged("LogoPosition");
                }
            }
        }

        /// <summary>
        /// How to align the logo
        /// </summary>
        public Model.Enums.LogoAlignment LogoAlignment
        {
            get { return RaceVisionGlobal.LogoAlignment; }
            set
            {
                if (RaceVisionGlobal.LogoAlignment != value)
                {
                    RaceVisionGlobal.LogoAlignment = value;
                    NotifyPropertyChanged("LogoAlignment");
                }
            }
        }

        /// <summary>
        /// The logo background color
        /// </summary>
        public string LogoBackgroundColor
        {
            get { return RaceVisionGlobal.LogoBackgroundColor; }
            set
            {
                if (RaceVisionGlobal.LogoBackgroundColor != value)
                {
                    RaceVisionGlobal.LogoBackgroundColor = value;
                    NotifyPropertyChanged("LogoBackgroundColor");
                }
            }
        }

        /// <summary>
        /// The primary foreground color
        /// </summary>
        public string PrimaryForegroundColor
        {
            get { return RaceVisionGlobal.PrimaryForegroundColor; }
            set
            {
                if (RaceVisionGlobal.PrimaryForegroundColor != value)
                {
                    RaceVisionGlobal.PrimaryForegroundColor = value;
                    NotifyPropertyChanged("PrimaryForegroundColor");
                }
            }
        }

        /// <summary>
        /// The primary background color
        /// </summary>
        public string PrimaryBackgroundColor
        {
            get { return RaceVisionGlobal.PrimaryBackgroundColor; }
            set
            {
                if (RaceVisionGlobal.PrimaryBackgroundColor != value)
                {
                    RaceVisionGlobal.PrimaryBackgroundColor = value;
                    NotifyPropertyChanged("PrimaryBackgroundColor");
                }
            }
        }

        /// <summary>
        /// The live content background color
        /// </summary>
        public string LiveContentBackgroundColor
        {
            get { return RaceVisionGlobal.LiveContentBackgroundColor; }
            set
            {
                if (RaceVisionGlobal.LiveContentBackgroundColor != value)
                {
                    RaceVisionGlobal.LiveContentBackgroundColor = value;
                    NotifyPropertyChanged("LiveContentBackgroundColor");
                }
            }
        }

        /// <summary>
        /// The general zooming percentage
        /// </summary>
        public long GeneralDisplayZoom
        {
            get { return RaceVisionGlobal.GeneralDisplayZoom; }
            set
            {
                if (RaceVisionGlobal.GeneralDisplayZoom != value)
                {
                    RaceVisionGlobal.GeneralDisplayZoom = value;
                    NotifyPropertyChanged("GeneralDisplayZoom");
                }
            }
        }

        /// <summary>
        /// The display order for position column
        /// </summary>
        public long PositionOrderNumber
        {
            get { return RaceVisionGlobal.PositionOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PositionOrderNumber != value)
                {
                    RaceVisionGlobal.PositionOrderNumber = value;
                    NotifyPropertyChanged("PositionOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the trans-race pace column should be displayed on the practice and race screens
        /// </summary>
        public bool TransPaceVisible
        {
            get { return RaceVisionGlobal.TransPaceVisible; }
            set
            {
                if (RaceVisionGlobal.TransPaceVisible != value)
                {
                    RaceVisionGlobal.TransPaceVisible = value;
                    NotifyPropertyChanged("TransPaceVisible");
                }
            }
        }

        /// <summary>
        /// The display order for trans-pace column
        /// </summary>
        public long TransPaceOrderNumber
        {
            get { return RaceVisionGlobal.TransPaceOrderNumber; }
            set
            {
                if (RaceVisionGlobal.TransPaceOrderNumber != value)
                {
                    RaceVisionGlobal.TransPaceOrderNumber = value;
                    NotifyPropertyChanged("TransPaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// The display order for car number column
        /// </summary>
        public long CarNumberOrderNumber
        {
            get { return RaceVisionGlobal.CarNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.CarNumberOrderNumber != value)
                {
                    RaceVisionGlobal.CarNumberOrderNumber = value;
                    NotifyPropertyChanged("CarNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// The display order for permanent car number
        /// </summary>
        public long PermanentCarNumberOrderNumber
        {
            get { return RaceVisionGlobal.PermanentCarNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PermanentCarNumberOrderNumber != value)
                {
                    RaceVisionGlobal.PermanentCarNumberOrderNumber = value;
                    NotifyPropertyChanged("PermanentCarNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the driver picture column should be displayed on the practice and race screens
        /// </summary>
        public bool DriverPictureVisible
        {
            get { return RaceVisionGlobal.DriverPictureVisible; }
            set
            {
                if (RaceVisionGlobal.DriverPictureVisible != value)
                {
                    RaceVisionGlobal.DriverPictureVisible = value;
                    NotifyPropertyChanged("DriverPictureVisible");
                }
            }
        }

        /// <summary>
        /// The display order for driver picture column
        /// </summary>
        public long DriverPictureOrderNumber
        {
            get { return RaceVisionGlobal.DriverPictureOrderNumber; }
            set
            {
                if (RaceVisionGlobal.DriverPictureOrderNumber != value)
                {
                    RaceVisionGlobal.DriverPictureOrderNumber = value;
                    NotifyPropertyChanged("DriverPictureOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the manufacturer column should be displayed on the practice and race screens
        /// </summary>
        public bool ManufacturerVisible
        {
            get { return RaceVisionGlobal.ManufacturerVisible; }
            set
            {
                if (RaceVisionGlobal.ManufacturerVisible != value)
                {
                    RaceVisionGlobal.ManufacturerVisible = value;
                    NotifyPropertyChanged("ManufacturerVisible");
                }
            }
        }

        /// <summary>
        /// The display order for manufacturer column
        /// </summary>
        public long ManufacturerOrderNumber
        {
            get { return RaceVisionGlobal.ManufacturerOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ManufacturerOrderNumber != value)
                {
                    RaceVisionGlobal.ManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the chassis manufacturer column should be displayed on the practice and race screens
        /// </summary>
        public bool ChassisManufacturerVisible
        {
            get { return RaceVisionGlobal.ChassisManufacturerVisible; }
            set
            {
                if (RaceVisionGlobal.ChassisManufacturerVisible != value)
                {
                    RaceVisionGlobal.ChassisManufacturerVisible = value;
                    NotifyPropertyChanged("ChassisManufacturerVisible");
                }
            }
        }

        /// <summary>
        /// The display order for chassis manufacturer column
        /// </summary>
        public long ChassisManufacturerOrderNumber
        {
            get { return RaceVisionGlobal.ChassisManufacturerOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ChassisManufacturerOrderNumber != value)
                {
                    RaceVisionGlobal.ChassisManufacturerOrderNumber = value;
                    NotifyPropertyChanged("ChassisManufacturerOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the country flag column should be displayed on the practice and race screens
        /// </summary>
        public bool CountryFlagVisible
        {
            get { return RaceVisionGlobal.CountryFlagVisible; }
            set
            {
                if (RaceVisionGlobal.CountryFlagVisible != value)
                {
                    RaceVisionGlobal.CountryFlagVisible = value;
                    NotifyPropertyChanged("CountryFlagVisible");
                }
            }
        }

        /// <summary>
        /// The display order for country flag column
        /// </summary>
        public long CountryFlagOrderNumber
        {
            get { return RaceVisionGlobal.CountryFlagOrderNumber; }
            set
            {
                if (RaceVisionGlobal.CountryFlagOrderNumber != value)
                {
                    RaceVisionGlobal.CountryFlagOrderNumber = value;
                    NotifyPropertyChanged("CountryFlagOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the groupings column should be displayed on the practice and race screens
        /// </summary>
        public bool GroupingsVisible
        {
            get { return RaceVisionGlobal.GroupingsVisible; }
            set
            {
                if (RaceVisionGlobal.GroupingsVisible != value)
                {
                    RaceVisionGlobal.GroupingsVisible = value;
                    NotifyPropertyChanged("GroupingsVisible");
                }
            }
        }

        /// <summary>
        /// The display order for groupings column
        /// </summary>
        public long GroupingsOrderNumber
        {
            get { return RaceVisionGlobal.GroupingsOrderNumber; }
            set
            {
                if (RaceVisionGlobal.GroupingsOrderNumber != value)
                {
                    RaceVisionGlobal.GroupingsOrderNumber = value;
                    NotifyPropertyChanged("GroupingsOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the driver name column should be displayed on the practice and race screens
        /// </summary>
        public bool DriverNameVisible
        {
            get { return RaceVisionGlobal.DriverNameVisible; }
            set
            {
                if (RaceVisionGlobal.DriverNameVisible != value)
                {
                    RaceVisionGlobal.DriverNameVisible = value;
                    NotifyPropertyChanged("DriverNameVisible");
                }
            }
        }

        /// <summary>
        /// The display order for driver name column
        /// </summary>
        public long DriverNameOrderNumber
        {
            get { return RaceVisionGlobal.DriverNameOrderNumber; }
            set
            {
                if (RaceVisionGlobal.DriverNameOrderNumber != value)
                {
                    RaceVisionGlobal.DriverNameOrderNumber = value;
                    NotifyPropertyChanged("DriverNameOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the laps column should be displayed on the practice and race screens
        /// </summary>
        public bool LapsVisible
        {
            get { return RaceVisionGlobal.LapsVisible; }
            set
            {
                if (RaceVisionGlobal.LapsVisible != value)
                {
                    RaceVisionGlobal.LapsVisible = value;
                    NotifyPropertyChanged("LapsVisible");
                }
            }
        }

        /// <summary>
        /// The display order for laps column
        /// </summary>
        public long LapsOrderNumber
        {
            get { return RaceVisionGlobal.LapsOrderNumber; }
            set
            {
                if (RaceVisionGlobal.LapsOrderNumber != value)
                {
                    RaceVisionGlobal.LapsOrderNumber = value;
                    NotifyPropertyChanged("LapsOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the lap time column should be displayed on the practice and race screens
        /// </summary>
        public bool LapTimeVisible
        {
            get { return RaceVisionGlobal.LapTimeVisible; }
            set
            {
                if (RaceVisionGlobal.LapTimeVisible != value)
                {
                    RaceVisionGlobal.LapTimeVisible = value;
                    NotifyPropertyChanged("LapTimeVisible");
                }
            }
        }

        /// <summary>
        /// The display order for lap time column
        /// </summary>
        public long LapTimeOrderNumber
        {
            get { return RaceVisionGlobal.LapTimeOrderNumber; }
            set
            {
                if (RaceVisionGlobal.LapTimeOrderNumber != value)
                {
                    RaceVisionGlobal.LapTimeOrderNumber = value;
                    NotifyPropertyChanged("LapTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the speed column should be displayed on the practice and race screens
        /// </summary>
        public bool SpeedVisible
        {
            get { return RaceVisionGlobal.SpeedVisible; }
            set
            {
                if (RaceVisionGlobal.SpeedVisible != value)
                {
                    RaceVisionGlobal.SpeedVisible = value;
                    NotifyPropertyChanged("SpeedVisible");
                }
            }
        }

        /// <summary>
        /// The display order for speed column
        /// </summary>
        public long SpeedOrderNumber
        {
            get { return RaceVisionGlobal.SpeedOrderNumber; }
            set
            {
                if (RaceVisionGlobal.SpeedOrderNumber != value)
                {
                    RaceVisionGlobal.SpeedOrderNumber = value;
                    NotifyPropertyChanged("SpeedOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the race line column should be displayed on the practice and race screens
        /// </summary>
        public bool RaceLineVisible
        {
            get { return RaceVisionGlobal.RaceLineVisible; }
            set
            {
                if (RaceVisionGlobal.RaceLineVisible != value)
                {
                    RaceVisionGlobal.RaceLineVisible = value;
                    NotifyPropertyChanged("RaceLineVisible");
                }
            }
        }

        /// <summary>
        /// The display order for race line column
        /// </summary>
        public long RaceLineOrderNumber
        {
            get { return RaceVisionGlobal.RaceLineOrderNumber; }
            set
            {
                if (RaceVisionGlobal.RaceLineOrderNumber != value)
                {
                    RaceVisionGlobal.RaceLineOrderNumber = value;
                    NotifyPropertyChanged("RaceLineOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 1 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector1Visible
        {
            get { return RaceVisionGlobal.Sector1Visible; }
            set
            {
                if (RaceVisionGlobal.Sector1Visible != value)
                {
                    RaceVisionGlobal.Sector1Visible = value;
                    NotifyPropertyChanged("Sector1Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 1 column
        /// </summary>
        public long Sector1OrderNumber
        {
            get { return RaceVisionGlobal.Sector1OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector1OrderNumber != value)
                {
                    RaceVisionGlobal.Sector1OrderNumber = value;
                    NotifyPropertyChanged("Sector1OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 2 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector2Visible
        {
            get { return RaceVisionGlobal.Sector2Visible; }
            set
            {
                if (RaceVisionGlobal.Sector2Visible != value)
                {
                    RaceVisionGlobal.Sector2Visible = value;
                    NotifyPropertyChanged("Sector2Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 2 column
        /// </summary>
        public long Sector2OrderNumber
        {
            get { return RaceVisionGlobal.Sector2OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector2OrderNumber != value)
                {
                    RaceVisionGlobal.Sector2OrderNumber = value;
                    NotifyPropertyChanged("Sector2OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 3 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector3Visible
        {
            get { return RaceVisionGlobal.Sector3Visible; }
            set
            {
                if (RaceVisionGlobal.Sector3Visible != value)
                {
                    RaceVisionGlobal.Sector3Visible = value;
                    NotifyPropertyChanged("Sector3Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 3 column
        /// </summary>
        public long Sector3OrderNumber
        {
            get { return RaceVisionGlobal.Sector3OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector3OrderNumber != value)
                {
                    RaceVisionGlobal.Sector3OrderNumber = value;
                    NotifyPropertyChanged("Sector3OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 4 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector4Visible
        {
            get { return RaceVisionGlobal.Sector4Visible; }
            set
            {
                if (RaceVisionGlobal.Sector4Visible != value)
                {
                    RaceVisionGlobal.Sector4Visible = value;
                    NotifyPropertyChanged("Sector4Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 4 column
        /// </summary>
        public long Sector4OrderNumber
        {
            get { return RaceVisionGlobal.Sector4OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector4OrderNumber != value)
                {
                    RaceVisionGlobal.Sector4OrderNumber = value;
                    NotifyPropertyChanged("Sector4OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 5 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector5Visible
        {
            get { return RaceVisionGlobal.Sector5Visible; }
            set
            {
                if (RaceVisionGlobal.Sector5Visible != value)
                {
                    RaceVisionGlobal.Sector5Visible = value;
                    NotifyPropertyChanged("Sector5Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 5 column
        /// </summary>
        public long Sector5OrderNumber
        {
            get { return RaceVisionGlobal.Sector5OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector5OrderNumber != value)
                {
                    RaceVisionGlobal.Sector5OrderNumber = value;
                    NotifyPropertyChanged("Sector5OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 6 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector6Visible
        {
            get { return RaceVisionGlobal.Sector6Visible; }
            set
            {
                if (RaceVisionGlobal.Sector6Visible != value)
                {
                    RaceVisionGlobal.Sector6Visible = value;
                    NotifyPropertyChanged("Sector6Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 6 column
        /// </summary>
        public long Sector6OrderNumber
        {
            get { return RaceVisionGlobal.Sector6OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector6OrderNumber != value)
                {
                    RaceVisionGlobal.Sector6OrderNumber = value;
                    NotifyPropertyChanged("Sector6OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 7 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector7Visible
        {
            get { return RaceVisionGlobal.Sector7Visible; }
            set
            {
                if (RaceVisionGlobal.Sector7Visible != value)
                {
                    RaceVisionGlobal.Sector7Visible = value;
                    NotifyPropertyChanged("Sector7Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 7 column
        /// </summary>
        public long Sector7OrderNumber
        {
            get { return RaceVisionGlobal.Sector7OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector7OrderNumber != value)
                {
                    RaceVisionGlobal.Sector7OrderNumber = value;
                    NotifyPropertyChanged("Sector7OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 8 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector8Visible
        {
            get { return RaceVisionGlobal.Sector8Visible; }
            set
            {
                if (RaceVisionGlobal.Sector8Visible != value)
                {
                    RaceVisionGlobal.Sector8Visible = value;
                    NotifyPropertyChanged("Sector8Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 8 column
        /// </summary>
        public long Sector8OrderNumber
        {
            get { return RaceVisionGlobal.Sector8OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector8OrderNumber != value)
                {
                    RaceVisionGlobal.Sector8OrderNumber = value;
                    NotifyPropertyChanged("Sector8OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 9 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector9Visible
        {
            get { return RaceVisionGlobal.Sector9Visible; }
            set
            {
                if (RaceVisionGlobal.Sector9Visible != value)
                {
                    RaceVisionGlobal.Sector9Visible = value;
                    NotifyPropertyChanged("Sector9Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 9 column
        /// </summary>
        public long Sector9OrderNumber
        {
            get { return RaceVisionGlobal.Sector9OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector9OrderNumber != value)
                {
                    RaceVisionGlobal.Sector9OrderNumber = value;
                    NotifyPropertyChanged("Sector9OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 10 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector10Visible
        {
            get { return RaceVisionGlobal.Sector10Visible; }
            set
            {
                if (RaceVisionGlobal.Sector10Visible != value)
                {
                    RaceVisionGlobal.Sector10Visible = value;
                    NotifyPropertyChanged("Sector10Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 10 column
        /// </summary>
        public long Sector10OrderNumber
        {
            get { return RaceVisionGlobal.Sector10OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector10OrderNumber != value)
                {
                    RaceVisionGlobal.Sector10OrderNumber = value;
                    NotifyPropertyChanged("Sector10OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 11 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector11Visible
        {
            get { return RaceVisionGlobal.Sector11Visible; }
            set
            {
                if (RaceVisionGlobal.Sector11Visible != value)
                {
                    RaceVisionGlobal.Sector11Visible = value;
                    NotifyPropertyChanged("Sector11Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 11 column
        /// </summary>
        public long Sector11OrderNumber
        {
            get { return RaceVisionGlobal.Sector11OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector11OrderNumber != value)
                {
                    RaceVisionGlobal.Sector11OrderNumber = value;
                    NotifyPropertyChanged("Sector11OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 12 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector12Visible
        {
            get { return RaceVisionGlobal.Sector12Visible; }
            set
            {
                if (RaceVisionGlobal.Sector12Visible != value)
                {
                    RaceVisionGlobal.Sector12Visible = value;
                    NotifyPropertyChanged("Sector12Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 12 column
        /// </summary>
        public long Sector12OrderNumber
        {
            get { return RaceVisionGlobal.Sector12OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector12OrderNumber != value)
                {
                    RaceVisionGlobal.Sector12OrderNumber = value;
                    NotifyPropertyChanged("Sector12OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 13 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector13Visible
        {
            get { return RaceVisionGlobal.Sector13Visible; }
            set
            {
                if (RaceVisionGlobal.Sector13Visible != value)
                {
                    RaceVisionGlobal.Sector13Visible = value;
                    NotifyPropertyChanged("Sector13Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 13 column
        /// </summary>
        public long Sector13OrderNumber
        {
            get { return RaceVisionGlobal.Sector13OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector13OrderNumber != value)
                {
                    RaceVisionGlobal.Sector13OrderNumber = value;
                    NotifyPropertyChanged("Sector13OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 14 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector14Visible
        {
            get { return RaceVisionGlobal.Sector14Visible; }
            set
            {
                if (RaceVisionGlobal.Sector14Visible != value)
                {
                    RaceVisionGlobal.Sector14Visible = value;
                    NotifyPropertyChanged("Sector14Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 14 column
        /// </summary>
        public long Sector14OrderNumber
        {
            get { return RaceVisionGlobal.Sector14OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector14OrderNumber != value)
                {
                    RaceVisionGlobal.Sector14OrderNumber = value;
                    NotifyPropertyChanged("Sector14OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 15 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector15Visible
        {
            get { return RaceVisionGlobal.Sector15Visible; }
            set
            {
                if (RaceVisionGlobal.Sector15Visible != value)
                {
                    RaceVisionGlobal.Sector15Visible = value;
                    NotifyPropertyChanged("Sector15Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 15 column
        /// </summary>
        public long Sector15OrderNumber
        {
            get { return RaceVisionGlobal.Sector15OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector15OrderNumber != value)
                {
                    RaceVisionGlobal.Sector15OrderNumber = value;
                    NotifyPropertyChanged("Sector15OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 16 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector16Visible
        {
            get { return RaceVisionGlobal.Sector16Visible; }
            set
            {
                if (RaceVisionGlobal.Sector16Visible != value)
                {
                    RaceVisionGlobal.Sector16Visible = value;
                    NotifyPropertyChanged("Sector16Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 16 column
        /// </summary>
        public long Sector16OrderNumber
        {
            get { return RaceVisionGlobal.Sector16OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector16OrderNumber != value)
                {
                    RaceVisionGlobal.Sector16OrderNumber = value;
                    NotifyPropertyChanged("Sector16OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 17 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector17Visible
        {
            get { return RaceVisionGlobal.Sector17Visible; }
            set
            {
                if (RaceVisionGlobal.Sector17Visible != value)
                {
                    RaceVisionGlobal.Sector17Visible = value;
                    NotifyPropertyChanged("Sector17Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 17 column
        /// </summary>
        public long Sector17OrderNumber
        {
            get { return RaceVisionGlobal.Sector17OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector17OrderNumber != value)
                {
                    RaceVisionGlobal.Sector17OrderNumber = value;
                    NotifyPropertyChanged("Sector17OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 18 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector18Visible
        {
            get { return RaceVisionGlobal.Sector18Visible; }
            set
            {
                if (RaceVisionGlobal.Sector18Visible != value)
                {
                    RaceVisionGlobal.Sector18Visible = value;
                    NotifyPropertyChanged("Sector18Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 18 column
        /// </summary>
        public long Sector18OrderNumber
        {
            get { return RaceVisionGlobal.Sector18OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector18OrderNumber != value)
                {
                    RaceVisionGlobal.Sector18OrderNumber = value;
                    NotifyPropertyChanged("Sector18OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 19 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector19Visible
        {
            get { return RaceVisionGlobal.Sector19Visible; }
            set
            {
                if (RaceVisionGlobal.Sector19Visible != value)
                {
                    RaceVisionGlobal.Sector19Visible = value;
                    NotifyPropertyChanged("Sector19Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 19 column
        /// </summary>
        public long Sector19OrderNumber
        {
            get { return RaceVisionGlobal.Sector19OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector19OrderNumber != value)
                {
                    RaceVisionGlobal.Sector19OrderNumber = value;
                    NotifyPropertyChanged("Sector19OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector 20 column should be displayed on the practice and race screens
        /// </summary>
        public bool Sector20Visible
        {
            get { return RaceVisionGlobal.Sector20Visible; }
            set
            {
                if (RaceVisionGlobal.Sector20Visible != value)
                {
                    RaceVisionGlobal.Sector20Visible = value;
                    NotifyPropertyChanged("Sector20Visible");
                }
            }
        }

        /// <summary>
        /// The display order for sector 20 column
        /// </summary>
        public long Sector20OrderNumber
        {
            get { return RaceVisionGlobal.Sector20OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Sector20OrderNumber != value)
                {
                    RaceVisionGlobal.Sector20OrderNumber = value;
                    NotifyPropertyChanged("Sector20OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 1 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment1Visible
        {
            get { return RaceVisionGlobal.Segment1Visible; }
            set
            {
                if (RaceVisionGlobal.Segment1Visible != value)
                {
                    RaceVisionGlobal.Segment1Visible = value;
                    NotifyPropertyChanged("Segment1Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 1 column
        /// </summary>
        public long Segment1OrderNumber
        {
            get { return RaceVisionGlobal.Segment1OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment1OrderNumber != value)
                {
                    RaceVisionGlobal.Segment1OrderNumber = value;
                    NotifyPropertyChanged("Segment1OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 2 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment2Visible
        {
            get { return RaceVisionGlobal.Segment2Visible; }
            set
            {
                if (RaceVisionGlobal.Segment2Visible != value)
                {
                    RaceVisionGlobal.Segment2Visible = value;
                    NotifyPropertyChanged("Segment2Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 2 column
        /// </summary>
        public long Segment2OrderNumber
        {
            get { return RaceVisionGlobal.Segment2OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment2OrderNumber != value)
                {
                    RaceVisionGlobal.Segment2OrderNumber = value;
                    NotifyPropertyChanged("Segment2OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 3 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment3Visible
        {
            get { return RaceVisionGlobal.Segment3Visible; }
            set
            {
                if (RaceVisionGlobal.Segment3Visible != value)
                {
                    RaceVisionGlobal.Segment3Visible = value;
                    NotifyPropertyChanged("Segment3Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 3 column
        /// </summary>
        public long Segment3OrderNumber
        {
            get { return RaceVisionGlobal.Segment3OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment3OrderNumber != value)
                {
                    RaceVisionGlobal.Segment3OrderNumber = value;
                    NotifyPropertyChanged("Segment3OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 4 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment4Visible
        {
            get { return RaceVisionGlobal.Segment4Visible; }
            set
            {
                if (RaceVisionGlobal.Segment4Visible != value)
                {
                    RaceVisionGlobal.Segment4Visible = value;
                    NotifyPropertyChanged("Segment4Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 4 column
        /// </summary>
        public long Segment4OrderNumber
        {
            get { return RaceVisionGlobal.Segment4OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment4OrderNumber != value)
                {
                    RaceVisionGlobal.Segment4OrderNumber = value;
                    NotifyPropertyChanged("Segment4OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 5 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment5Visible
        {
            get { return RaceVisionGlobal.Segment5Visible; }
            set
            {
                if (RaceVisionGlobal.Segment5Visible != value)
                {
                    RaceVisionGlobal.Segment5Visible = value;
                    NotifyPropertyChanged("Segment5Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 5 column
        /// </summary>
        public long Segment5OrderNumber
        {
            get { return RaceVisionGlobal.Segment5OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment5OrderNumber != value)
                {
                    RaceVisionGlobal.Segment5OrderNumber = value;
                    NotifyPropertyChanged("Segment5OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 6 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment6Visible
        {
            get { return RaceVisionGlobal.Segment6Visible; }
            set
            {
                if (RaceVisionGlobal.Segment6Visible != value)
                {
                    RaceVisionGlobal.Segment6Visible = value;
                    NotifyPropertyChanged("Segment6Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 6 column
        /// </summary>
        public long Segment6OrderNumber
        {
            get { return RaceVisionGlobal.Segment6OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment6OrderNumber != value)
                {
                    RaceVisionGlobal.Segment6OrderNumber = value;
                    NotifyPropertyChanged("Segment6OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 7 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment7Visible
        {
            get { return RaceVisionGlobal.Segment7Visible; }
            set
            {
                if (RaceVisionGlobal.Segment7Visible != value)
                {
                    RaceVisionGlobal.Segment7Visible = value;
                    NotifyPropertyChanged("Segment7Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 7 column
        /// </summary>
        public long Segment7OrderNumber
        {
            get { return RaceVisionGlobal.Segment7OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment7OrderNumber != value)
                {
                    RaceVisionGlobal.Segment7OrderNumber = value;
                    NotifyPropertyChanged("Segment7OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 8 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment8Visible
        {
            get { return RaceVisionGlobal.Segment8Visible; }
            set
            {
                if (RaceVisionGlobal.Segment8Visible != value)
                {
                    RaceVisionGlobal.Segment8Visible = value;
                    NotifyPropertyChanged("Segment8Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 8 column
        /// </summary>
        public long Segment8OrderNumber
        {
            get { return RaceVisionGlobal.Segment8OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment8OrderNumber != value)
                {
                    RaceVisionGlobal.Segment8OrderNumber = value;
                    NotifyPropertyChanged("Segment8OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 9 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment9Visible
        {
            get { return RaceVisionGlobal.Segment9Visible; }
            set
            {
                if (RaceVisionGlobal.Segment9Visible != value)
                {
                    RaceVisionGlobal.Segment9Visible = value;
                    NotifyPropertyChanged("Segment9Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 9 column
        /// </summary>
        public long Segment9OrderNumber
        {
            get { return RaceVisionGlobal.Segment9OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment9OrderNumber != value)
                {
                    RaceVisionGlobal.Segment9OrderNumber = value;
                    NotifyPropertyChanged("Segment9OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 10 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment10Visible
        {
            get { return RaceVisionGlobal.Segment10Visible; }
            set
            {
                if (RaceVisionGlobal.Segment10Visible != value)
                {
                    RaceVisionGlobal.Segment10Visible = value;
                    NotifyPropertyChanged("Segment10Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 10 column
        /// </summary>
        public long Segment10OrderNumber
        {
            get { return RaceVisionGlobal.Segment10OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment10OrderNumber != value)
                {
                    RaceVisionGlobal.Segment10OrderNumber = value;
                    NotifyPropertyChanged("Segment10OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 11 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment11Visible
        {
            get { return RaceVisionGlobal.Segment11Visible; }
            set
            {
                if (RaceVisionGlobal.Segment11Visible != value)
                {
                    RaceVisionGlobal.Segment11Visible = value;
                    NotifyPropertyChanged("Segment11Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 11 column
        /// </summary>
        public long Segment11OrderNumber
        {
            get { return RaceVisionGlobal.Segment11OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment11OrderNumber != value)
                {
                    RaceVisionGlobal.Segment11OrderNumber = value;
                    NotifyPropertyChanged("Segment11OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 12 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment12Visible
        {
            get { return RaceVisionGlobal.Segment12Visible; }
            set
            {
                if (RaceVisionGlobal.Segment12Visible != value)
                {
                    RaceVisionGlobal.Segment12Visible = value;
                    NotifyPropertyChanged("Segment12Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 12 column
        /// </summary>
        public long Segment12OrderNumber
        {
            get { return RaceVisionGlobal.Segment12OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment12OrderNumber != value)
                {
                    RaceVisionGlobal.Segment12OrderNumber = value;
                    NotifyPropertyChanged("Segment12OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 13 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment13Visible
        {
            get { return RaceVisionGlobal.Segment13Visible; }
            set
            {
                if (RaceVisionGlobal.Segment13Visible != value)
                {
                    RaceVisionGlobal.Segment13Visible = value;
                    NotifyPropertyChanged("Segment13Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 13 column
        /// </summary>
        public long Segment13OrderNumber
        {
            get { return RaceVisionGlobal.Segment13OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment13OrderNumber != value)
                {
                    RaceVisionGlobal.Segment13OrderNumber = value;
                    NotifyPropertyChanged("Segment13OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 14 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment14Visible
        {
            get { return RaceVisionGlobal.Segment14Visible; }
            set
            {
                if (RaceVisionGlobal.Segment14Visible != value)
                {
                    RaceVisionGlobal.Segment14Visible = value;
                    NotifyPropertyChanged("Segment14Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 14 column
        /// </summary>
        public long Segment14OrderNumber
        {
            get { return RaceVisionGlobal.Segment14OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment14OrderNumber != value)
                {
                    RaceVisionGlobal.Segment14OrderNumber = value;
                    NotifyPropertyChanged("Segment14OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 15 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment15Visible
        {
            get { return RaceVisionGlobal.Segment15Visible; }
            set
            {
                if (RaceVisionGlobal.Segment15Visible != value)
                {
                    RaceVisionGlobal.Segment15Visible = value;
                    NotifyPropertyChanged("Segment15Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 15 column
        /// </summary>
        public long Segment15OrderNumber
        {
            get { return RaceVisionGlobal.Segment15OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment15OrderNumber != value)
                {
                    RaceVisionGlobal.Segment15OrderNumber = value;
                    NotifyPropertyChanged("Segment15OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 16 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment16Visible
        {
            get { return RaceVisionGlobal.Segment16Visible; }
            set
            {
                if (RaceVisionGlobal.Segment16Visible != value)
                {
                    RaceVisionGlobal.Segment16Visible = value;
                    NotifyPropertyChanged("Segment16Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 16 column
        /// </summary>
        public long Segment16OrderNumber
        {
            get { return RaceVisionGlobal.Segment16OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment16OrderNumber != value)
                {
                    RaceVisionGlobal.Segment16OrderNumber = value;
                    NotifyPropertyChanged("Segment16OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 17 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment17Visible
        {
            get { return RaceVisionGlobal.Segment17Visible; }
            set
            {
                if (RaceVisionGlobal.Segment17Visible != value)
                {
                    RaceVisionGlobal.Segment17Visible = value;
                    NotifyPropertyChanged("Segment17Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 17 column
        /// </summary>
        public long Segment17OrderNumber
        {
            get { return RaceVisionGlobal.Segment17OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment17OrderNumber != value)
                {
                    RaceVisionGlobal.Segment17OrderNumber = value;
                    NotifyPropertyChanged("Segment17OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 18 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment18Visible
        {
            get { return RaceVisionGlobal.Segment18Visible; }
            set
            {
                if (RaceVisionGlobal.Segment18Visible != value)
                {
                    RaceVisionGlobal.Segment18Visible = value;
                    NotifyPropertyChanged("Segment18Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 18 column
        /// </summary>
        public long Segment18OrderNumber
        {
            get { return RaceVisionGlobal.Segment18OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment18OrderNumber != value)
                {
                    RaceVisionGlobal.Segment18OrderNumber = value;
                    NotifyPropertyChanged("Segment18OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 19 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment19Visible
        {
            get { return RaceVisionGlobal.Segment19Visible; }
            set
            {
                if (RaceVisionGlobal.Segment19Visible != value)
                {
                    RaceVisionGlobal.Segment19Visible = value;
                    NotifyPropertyChanged("Segment19Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 19 column
        /// </summary>
        public long Segment19OrderNumber
        {
            get { return RaceVisionGlobal.Segment19OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment19OrderNumber != value)
                {
                    RaceVisionGlobal.Segment19OrderNumber = value;
                    NotifyPropertyChanged("Segment19OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the Segment 20 column should be displayed on the practice and race screens
        /// </summary>
        public bool Segment20Visible
        {
            get { return RaceVisionGlobal.Segment20Visible; }
            set
            {
                if (RaceVisionGlobal.Segment20Visible != value)
                {
                    RaceVisionGlobal.Segment20Visible = value;
                    NotifyPropertyChanged("Segment20Visible");
                }
            }
        }

        /// <summary>
        /// The display order for Segment 20 column
        /// </summary>
        public long Segment20OrderNumber
        {
            get { return RaceVisionGlobal.Segment20OrderNumber; }
            set
            {
                if (RaceVisionGlobal.Segment20OrderNumber != value)
                {
                    RaceVisionGlobal.Segment20OrderNumber = value;
                    NotifyPropertyChanged("Segment20OrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the joker lane column should be displayed on the practice and race screens
        /// </summary>
        public bool JokerLaneVisible
        {
            get { return RaceVisionGlobal.JokerLaneVisible; }
            set
            {
                if (RaceVisionGlobal.JokerLaneVisible != value)
                {
                    RaceVisionGlobal.JokerLaneVisible = value;
                    NotifyPropertyChanged("JokerLaneVisible");
                }
            }
        }

        /// <summary>
        /// The display order for joker lane column
        /// </summary>
        public long JokerLaneOrderNumber
        {
            get { return RaceVisionGlobal.JokerLaneOrderNumber; }
            set
            {
                if (RaceVisionGlobal.JokerLaneOrderNumber != value)
                {
                    RaceVisionGlobal.JokerLaneOrderNumber = value;
                    NotifyPropertyChanged("JokerLaneOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the pit time column should be displayed on the practice and race screens
        /// </summary>
        public bool PitTimeVisible
        {
            get { return RaceVisionGlobal.PitTimeVisible; }
            set
            {
                if (RaceVisionGlobal.PitTimeVisible != value)
                {
                    RaceVisionGlobal.PitTimeVisible = value;
                    NotifyPropertyChanged("PitTimeVisible");
                }
            }
        }

        /// <summary>
        /// The display order for pit time column
        /// </summary>
        public long PitTimeOrderNumber
        {
            get { return RaceVisionGlobal.PitTimeOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PitTimeOrderNumber != value)
                {
                    RaceVisionGlobal.PitTimeOrderNumber = value;
                    NotifyPropertyChanged("PitTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the pit last column should be displayed on the practice and race screens
        /// </summary>
        public bool PitLastVisible
        {
            get { return RaceVisionGlobal.PitLastVisible; }
            set
            {
                if (RaceVisionGlobal.PitLastVisible != value)
                {
                    RaceVisionGlobal.PitLastVisible = value;
                    NotifyPropertyChanged("PitLastVisible");
                }
            }
        }

        /// <summary>
        /// The display order for pit last column
        /// </summary>
        public long PitLastOrderNumber
        {
            get { return RaceVisionGlobal.PitLastOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PitLastOrderNumber != value)
                {
                    RaceVisionGlobal.PitLastOrderNumber = value;
                    NotifyPropertyChanged("PitLastOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the pace column should be displayed on the practice and race screens
        /// </summary>
        public bool PaceVisible
        {
            get { return RaceVisionGlobal.PaceVisible; }
            set
            {
                if (RaceVisionGlobal.PaceVisible != value)
                {
                    RaceVisionGlobal.PaceVisible = value;
                    NotifyPropertyChanged("PaceVisible");
                }
            }
        }

        /// <summary>
        /// The display order for pace column
        /// </summary>
        public long PaceOrderNumber
        {
            get { return RaceVisionGlobal.PaceOrderNumber; }
            set
            {
                if (RaceVisionGlobal.PaceOrderNumber != value)
                {
                    RaceVisionGlobal.PaceOrderNumber = value;
                    NotifyPropertyChanged("PaceOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the behind lead column should be displayed on the practice and race screens
        /// </summary>
        public bool BehindLeadVisible
        {
            get { return RaceVisionGlobal.BehindLeadVisible; }
            set
            {
                if (RaceVisionGlobal.BehindLeadVisible != value)
                {
                    RaceVisionGlobal.BehindLeadVisible = value;
                    NotifyPropertyChanged("BehindLeadVisible");
                }
            }
        }

        /// <summary>
        /// The display order for behind lead column
        /// </summary>
        public long BehindLeadOrderNumber
        {
            get { return RaceVisionGlobal.BehindLeadOrderNumber; }
            set
            {
                if (RaceVisionGlobal.BehindLeadOrderNumber != value)
                {
                    RaceVisionGlobal.BehindLeadOrderNumber = value;
                    NotifyPropertyChanged("BehindLeadOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the behind next column should be displayed on the practice and race screens
        /// </summary>
        public bool BehindNextVisible
        {
            get { return RaceVisionGlobal.BehindNextVisible; }
            set
            {
                if (RaceVisionGlobal.BehindNextVisible != value)
                {
                    RaceVisionGlobal.BehindNextVisible = value;
                    NotifyPropertyChanged("BehindNextVisible");
                }
            }
        }

        /// <summary>
        /// The display order for behind next column
        /// </summary>
        public long BehindNextOrderNumber
        {
            get { return RaceVisionGlobal.BehindNextOrderNumber; }
            set
            {
                if (RaceVisionGlobal.BehindNextOrderNumber != value)
                {
                    RaceVisionGlobal.BehindNextOrderNumber = value;
                    NotifyPropertyChanged("BehindNextOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the time column should be displayed on the practice and race screens
        /// </summary>
        public bool TimeVisible
        {
            get { return RaceVisionGlobal.TimeVisible; }
            set
            {
                if (RaceVisionGlobal.TimeVisible != value)
                {
                    RaceVisionGlobal.TimeVisible = value;
                    NotifyPropertyChanged("TimeVisible");
                }
            }
        }

        /// <summary>
        /// The display order for time column
        /// </summary>
        public long TimeOrderNumber
        {
            get { return RaceVisionGlobal.TimeOrderNumber; }
            set
            {
                if (RaceVisionGlobal.TimeOrderNumber != value)
                {
                    RaceVisionGlobal.TimeOrderNumber = value;
                    NotifyPropertyChanged("TimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the clock up column should be displayed on the practice and race screens
        /// </summary>
        public bool ClockUpVisible
        {
            get { return RaceVisionGlobal.ClockUpVisible; }
            set
            {
                if (RaceVisionGlobal.ClockUpVisible != value)
                {
                    RaceVisionGlobal.ClockUpVisible = value;
                    NotifyPropertyChanged("ClockUpVisible");
                }
            }
        }

        /// <summary>
        /// The display order for clock up column
        /// </summary>
        public long ClockUpOrderNumber
        {
            get { return RaceVisionGlobal.ClockUpOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ClockUpOrderNumber != value)
                {
                    RaceVisionGlobal.ClockUpOrderNumber = value;
                    NotifyPropertyChanged("ClockUpOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the clock down column should be displayed on the practice and race screens
        /// </summary>
        public bool ClockDownVisible
        {
            get { return RaceVisionGlobal.ClockDownVisible; }
            set
            {
                if (RaceVisionGlobal.ClockDownVisible != value)
                {
                    RaceVisionGlobal.ClockDownVisible = value;
                    NotifyPropertyChanged("ClockDownVisible");
                }
            }
        }

        /// <summary>
        /// The display order for clock down column
        /// </summary>
        public long ClockDownOrderNumber
        {
            get { return RaceVisionGlobal.ClockDownOrderNumber; }
            set
            {
                if (RaceVisionGlobal.ClockDownOrderNumber != value)
                {
                    RaceVisionGlobal.ClockDownOrderNumber = value;
                    NotifyPropertyChanged("ClockDownOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the average column should be displayed on the practice and race screens
        /// </summary>
        public bool AverageVisible
        {
            get { return RaceVisionGlobal.AverageVisible; }
            set
            {
                if (RaceVisionGlobal.AverageVisible != value)
                {
                    RaceVisionGlobal.AverageVisible = value;
                    NotifyPropertyChanged("AverageVisible");
                }
            }
        }

        /// <summary>
        /// The display order for average column
        /// </summary>
        public long AverageOrderNumber
        {
            get { return RaceVisionGlobal.AverageOrderNumber; }
            set
            {
                if (RaceVisionGlobal.AverageOrderNumber != value)
                {
                    RaceVisionGlobal.AverageOrderNumber = value;
                    NotifyPropertyChanged("AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the fast column should be displayed on the practice and race screens
        /// </summary>
        public bool FastVisible
        {
            get { return RaceVisionGlobal.FastVisible; }
            set
            {
                if (RaceVisionGlobal.FastVisible != value)
                {
                    RaceVisionGlobal.FastVisible = value;
                    NotifyPropertyChanged("FastVisible");
                }
            }
        }

        /// <summary>
        /// The display order for fast column
        /// </summary>
        public long FastOrderNumber
        {
            get { return RaceVisionGlobal.FastOrderNumber; }
            set
            {
                if (RaceVisionGlobal.FastOrderNumber != value)
                {
                    RaceVisionGlobal.FastOrderNumber = value;
                    NotifyPropertyChanged("FastOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the top 2 consecutive column should be displayed on the practice and race screens
        /// </summary>
        public bool Top2ConsecutiveVisible
        {
            get { return RaceVisionGlobal.Top2ConsecutiveVisible; }
            set
            {
                if (RaceVisionGlobal.Top2ConsecutiveVisible != value)
                {
                    RaceVisionGlobal.Top2ConsecutiveVisible = value;
                    NotifyPropertyChanged("Top2ConsecutiveVisible");
                }
            }
        }

        /// <summary>
        /// The display order for top 2 consecutive column
        /// </summary>
        public long Top2ConsecutiveOrderNumber
        {
            get { return RaceVisionGlobal.Top2ConsecutiveOrderNumber; }
            set
            {
                if (RaceVisionGlobal.Top2ConsecutiveOrderNumber != value)
                {
                    RaceVisionGlobal.Top2ConsecutiveOrderNumber = value;
                    NotifyPropertyChanged("Top2ConsecutiveOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the top 3 consecutive column should be displayed on the practice and race screens
        /// </summary>
        public bool Top3ConsecutiveVisible
        {
            get { return RaceVisionGlobal.Top3ConsecutiveVisible; }
            set
            {
                if (RaceVisionGlobal.Top3ConsecutiveVisible != value)
                {
                    RaceVisionGlobal.Top3ConsecutiveVisible = value;
                    NotifyPropertyChanged("Top3ConsecutiveVisible");
                }
            }
        }

        /// <summary>
        /// The display order for top 3 consecutive column
        /// </summary>
        public long Top3ConsecutiveOrderNumber
        {
            get { return RaceVisionGlobal.Top3ConsecutiveOrderNumber; }
            set
            {
                if (RaceVisionGlobal.Top3ConsecutiveOrderNumber != value)
                {
                    RaceVisionGlobal.Top3ConsecutiveOrderNumber = value;
                    NotifyPropertyChanged("Top3ConsecutiveOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the live EQP column should be displayed on the practice and race screens
        /// </summary>
        public bool LiveEQPVisible
        {
            get { return RaceVisionGlobal.LiveEQPVisible; }
            set
            {
                if (RaceVisionGlobal.LiveEQPVisible != value)
                {
                    RaceVisionGlobal.LiveEQPVisible = value;
                    NotifyPropertyChanged("LiveEQPVisible");
                }
            }
        }

        /// <summary>
        /// The display order for live EQP column
        /// </summary>
        public long LiveEQPOrderNumber
        {
            get { return RaceVisionGlobal.LiveEQPOrderNumber; }
            set
            {
                if (RaceVisionGlobal.LiveEQPOrderNumber != value)
                {
                    RaceVisionGlobal.LiveEQPOrderNumber = value;
                    NotifyPropertyChanged("LiveEQPOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the start EQP column should be displayed on the practice and race screens
        /// </summary>
        public bool StartEQPVisible
        {
            get { return RaceVisionGlobal.StartEQPVisible; }
            set
            {
                if (RaceVisionGlobal.StartEQPVisible != value)
                {
                    RaceVisionGlobal.StartEQPVisible = value;
                    NotifyPropertyChanged("StartEQPVisible");
                }
            }
        }

        /// <summary>
        /// The display order for start EQP column
        /// </summary>
        public long StartEQPOrderNumber
        {
            get { return RaceVisionGlobal.StartEQPOrderNumber; }
            set
            {
                if (RaceVisionGlobal.StartEQPOrderNumber != value)
                {
                    RaceVisionGlobal.StartEQPOrderNumber = value;
                    NotifyPropertyChanged("StartEQPOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the transponder info column should be displayed on the practice and race screens
        /// </summary>
        public bool TransponderInfoVisible
        {
            get { return RaceVisionGlobal.TransponderInfoVisible; }
            set
            {
                if (RaceVisionGlobal.TransponderInfoVisible != value)
                {
                    RaceVisionGlobal.TransponderInfoVisible = value;
                    NotifyPropertyChanged("TransponderInfoVisible");
                }
            }
        }

        /// <summary>
        /// The display order for transponder info column
        /// </summary>
        public long TransponderInfoOrderNumber
        {
            get { return RaceVisionGlobal.TransponderInfoOrderNumber; }
            set
            {
                if (RaceVisionGlobal.TransponderInfoOrderNumber != value)
                {
                    RaceVisionGlobal.TransponderInfoOrderNumber = value;
                    NotifyPropertyChanged("TransponderInfoOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the top 5 average column should be displayed on the practice and race screens
        /// </summary>
        public bool Top5AverageVisible
        {
            get { return RaceVisionGlobal.Top5AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top5AverageVisible != value)
                {
                    RaceVisionGlobal.Top5AverageVisible = value;
                    NotifyPropertyChanged("Top5AverageVisible");
                }
            }
        }

        /// <summary>
        /// The display order for top 5 average column
        /// </summary>
        public long Top5AverageOrderNumber
        {
            get { return RaceVisionGlobal.Top5AverageOrderNumber; }
            set
            {
                if (RaceVisionGlobal.Top5AverageOrderNumber != value)
                {
                    RaceVisionGlobal.Top5AverageOrderNumber = value;
                    NotifyPropertyChanged("Top5AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the top 10 average column should be displayed on the practice and race screens
        /// </summary>
        public bool Top10AverageVisible
        {
            get { return RaceVisionGlobal.Top10AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top10AverageVisible != value)
                {
                    RaceVisionGlobal.Top10AverageVisible = value;
                    NotifyPropertyChanged("Top10AverageVisible");
                }
            }
        }

        /// <summary>
        /// The display order for top 10 average column
        /// </summary>
        public long Top10AverageOrderNumber
        {
            get { return RaceVisionGlobal.Top10AverageOrderNumber; }
            set
            {
                if (RaceVisionGlobal.Top10AverageOrderNumber != value)
                {
                    RaceVisionGlobal.Top10AverageOrderNumber = value;
                    NotifyPropertyChanged("Top10AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the top 15 average column should be displayed on the practice and race screens
        /// </summary>
        public bool Top15AverageVisible
        {
            get { return RaceVisionGlobal.Top15AverageVisible; }
            set
            {
                if (RaceVisionGlobal.Top15AverageVisible != value)
                {
                    RaceVisionGlobal.Top15AverageVisible = value;
                    NotifyPropertyChanged("Top15AverageVisible");
                }
            }
        }

        /// <summary>
        /// The display order for top 15 average column
        /// </summary>
        public long Top15AverageOrderNumber
        {
            get { return RaceVisionGlobal.Top15AverageOrderNumber; }
            set
            {
                if (RaceVisionGlobal.Top15AverageOrderNumber != value)
                {
                    RaceVisionGlobal.Top15AverageOrderNumber = value;
                    NotifyPropertyChanged("Top15AverageOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the hole shot time column should be displayed on the practice and race screens
        /// </summary>
        public bool HoleShotTimeVisible
        {
            get { return RaceVisionGlobal.HoleShotTimeVisible; }
            set
            {
                if (RaceVisionGlobal.HoleShotTimeVisible != value)
                {
                    RaceVisionGlobal.HoleShotTimeVisible = value;
                    NotifyPropertyChanged("HoleShotTimeVisible");
                }
            }
        }

        /// <summary>
        /// The display order for hole shot time column
        /// </summary>
        public long HoleShotTimeOrderNumber
        {
            get { return RaceVisionGlobal.HoleShotTimeOrderNumber; }
            set
            {
                if (RaceVisionGlobal.HoleShotTimeOrderNumber != value)
                {
                    RaceVisionGlobal.HoleShotTimeOrderNumber = value;
                    NotifyPropertyChanged("HoleShotTimeOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the sector order number column should be displayed on the practice and race screens
        /// </summary>
        public bool SectorOrderNumberVisible
        {
            get { return RaceVisionGlobal.SectorOrderNumberVisible; }
            set
            {
                if (RaceVisionGlobal.SectorOrderNumberVisible != value)
                {
                    RaceVisionGlobal.SectorOrderNumberVisible = value;
                    NotifyPropertyChanged("SectorOrderNumberVisible");
                }
            }
        }

        /// <summary>
        /// The display order for sector order number column
        /// </summary>
        public long SectorOrderNumberOrderNumber
        {
            get { return RaceVisionGlobal.SectorOrderNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.SectorOrderNumberOrderNumber != value)
                {
                    RaceVisionGlobal.SectorOrderNumberOrderNumber = value;
                    NotifyPropertyChanged("SectorOrderNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// Whether the split order number column should be displayed on the practice and race screens
        /// </summary>
        public bool SplitOrderNumberVisible
        {
            get { return RaceVisionGlobal.SplitOrderNumberVisible; }
            set
            {
                if (RaceVisionGlobal.SplitOrderNumberVisible != value)
                {
                    RaceVisionGlobal.SplitOrderNumberVisible = value;
                    NotifyPropertyChanged("SplitOrderNumberVisible");
                }
            }
        }

        /// <summary>
        /// The display order for split order number column
        /// </summary>
        public long SplitOrderNumberOrderNumber
        {
            get { return RaceVisionGlobal.SplitOrderNumberOrderNumber; }
            set
            {
                if (RaceVisionGlobal.SplitOrderNumberOrderNumber != value)
                {
                    RaceVisionGlobal.SplitOrderNumberOrderNumber = value;
                    NotifyPropertyChanged("SplitOrderNumberOrderNumber");
                }
            }
        }

        /// <summary>
        /// The column to display class in on the details bar
        /// </summary>
        public bool DetailsClassVisible
        {
            get { return RaceVisionGlobal.DetailsClassVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsClassVisible != value)
                {
                    RaceVisionGlobal.DetailsClassVisible = value;
                    NotifyPropertyChanged("DetailsClassVisible");
                }
            }
        }

        /// <summary>
        /// The column to display personal best time in on the details bar
        /// </summary>
        public bool DetailsPersonalBestVisible
        {
            get { return RaceVisionGlobal.DetailsPersonalBestVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsPersonalBestVisible != value)
                {
                    RaceVisionGlobal.DetailsPersonalBestVisible = value;
                    NotifyPropertyChanged("DetailsPersonalBestVisible");
                }
            }
        }

        /// <summary>
        /// The column to display laps in on the details bar
        /// </summary>
        public bool DetailsLapsVisible
        {
            get { return RaceVisionGlobal.DetailsLapsVisible; }
            set
            {
                if (RaceVisionGlobal.DetailsLapsVisible != value)
                {
                    RaceVisionGlobal.DetailsLapsVisible = value;
                    NotifyPropertyChanged("DetailsLapsVisible");
                }
            }
        }

        /// <summary>
        /// The number of seconds that represent the first chase grouping
        /// </summary>
        public long ChaseGroupingsFirstSeconds
        {
            get { return RaceVisionGlobal.ChaseGroupingsFirstSeconds; }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsFirstSeconds != value)
                {
                    RaceVisionGlobal.ChaseGroupingsFirstSeconds = value;
                    NotifyPropertyChanged("ChaseGroupingsFirstSeconds");
                }
            }
        }

        /// <summary>
        ///  The color of first grouping number
        /// </summary>
        public string ChaseGroupingsFirstColor
        {
            get { return RaceVisionGlobal.ChaseGroupingsFirstColor; }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsFirstColor != value)
                {
                    RaceVisionGlobal.ChaseGroupingsFirstColor = value;
                    NotifyPropertyChanged("ChaseGroupingsFirstColor");
                }
            }
        }

        /// <summary>
        /// The number of seconds that represent the second chase grouping
        /// </summary>
        public long ChaseGroupingsSecondSeconds
        {
            get { return RaceVisionGlobal.ChaseGroupingsSecondSeconds; }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsSecondSeconds != value)
                {
                    RaceVisionGlobal.ChaseGroupingsSecondSeconds = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondSeconds");
                }
            }
        }

        /// <summary>
        /// The color of the second grouping number
        /// </summary>
        public string ChaseGroupingsSecondColor
        {
            get { return RaceVisionGlobal.ChaseGroupingsSecondColor; }
            set
            {
                if (RaceVisionGlobal.ChaseGroupingsSecondColor != value)
                {
                    RaceVisionGlobal.ChaseGroupingsSecondColor = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondColor");
                }
            }
        }

        /// <summary>
        /// The color to use for the idle status
        /// </summary>
        public string ColorIdle
        {
            get { return RaceVisionGlobal.ColorIdle; }
            set
            {
                if (RaceVisionGlobal.ColorIdle != value)
                {
                    RaceVisionGlobal.ColorIdle = value;
                    NotifyPropertyChanged("ColorIdle");
                }
            }
        }

        /// <summary>
        /// The color to use for the not checked in status
        /// </summary>
        public string ColorNotCheckedIn
        {
            get { return RaceVisionGlobal.ColorNotCheckedIn; }
            set
            {
                if (RaceVisionGlobal.ColorNotCheckedIn != value)
                {
                    RaceVisionGlobal.ColorNotCheckedIn = value;
                    NotifyPropertyChanged("ColorNotCheckedIn");
                }
            }
        }

        /// <summary>
        /// The color to use for the lap crossed status
        /// </summary>
        public string ColorLapCrossed
        {
            get { return RaceVisionGlobal.ColorLapCrossed; }
            set
            {
                if (RaceVisionGlobal.ColorLapCrossed != value)
                {
                    RaceVisionGlobal.ColorLapCrossed = value;
                    NotifyPropertyChanged("ColorLapCrossed");
                }
            }
        }

        /// <summary>
        /// The color to use for the invalid lap status
        /// </summary>
        public string ColorInvalidLap
        {
            get { return RaceVisionGlobal.ColorInvalidLap; }
            set
            {
                if (RaceVisionGlobal.ColorInvalidLap != value)
                {
                    RaceVisionGlobal.ColorInvalidLap = value;
                    NotifyPropertyChanged("ColorInvalidLap");
                }
            }
        }

        /// <summary>
        /// The color to use for the exceeded time status
        /// </summary>
        public string ColorExceededTime
        {
            get { return RaceVisionGlobal.ColorExceededTime; }
            set
            {
                if (RaceVisionGlobal.ColorExceededTime != value)
                {
                    RaceVisionGlobal.ColorExceededTime = value;
                    NotifyPropertyChanged("ColorExceededTime");
                }
            }
        }

        /// <summary>
        /// The color to use for the last lap fastest status
        /// </summary>
        public string ColorLastLapFastest
        {
            get { return RaceVisionGlobal.ColorLastLapFastest; }
            set
            {
                if (RaceVisionGlobal.ColorLastLapFastest != value)
                {
                    RaceVisionGlobal.ColorLastLapFastest = value;
                    NotifyPropertyChanged("ColorLastLapFastest");
                }
            }
        }

        /// <summary>
        /// The color to use for the last lap bad status
        /// </summary>
        public string ColorLastLapBad
        {
            get { return RaceVisionGlobal.ColorLastLapBad; }
            set
            {
                if (RaceVisionGlobal.ColorLastLapBad != value)
                {
                    RaceVisionGlobal.ColorLastLapBad = value;
                    NotifyPropertyChanged("ColorLastLapBad");
                }
            }
        }

        /// <summary>
        /// The color to use for the fastest lap of race status
        /// </summary>
        public string ColorFastestLapOfRace
        {
            get { return RaceVisionGlobal.ColorFastestLapOfRace; }
            set
            {
                if (RaceVisionGlobal.ColorFastestLapOfRace != value)
                {
                    RaceVisionGlobal.ColorFastestLapOfRace = value;
                    NotifyPropertyChanged("ColorFastestLapOfRace");
                }
            }
        }

        /// <summary>
        /// The color to use for the sector active status
        /// </summary>
        public string ColorSectorActive
        {
            get { return RaceVisionGlobal.ColorSectorActive; }
            set
            {
                if (RaceVisionGlobal.ColorSectorActive != value)
                {
                    RaceVisionGlobal.ColorSectorActive = value;
                    NotifyPropertyChanged("ColorSectorActive");
                }
            }
        }

        /// <summary>
        /// The color to use for the segment active status
        /// </summary>
        public string ColorSegmentActive
        {
            get { return RaceVisionGlobal.ColorSegmentActive; }
            set
            {
                if (RaceVisionGlobal.ColorSegmentActive != value)
                {
                    RaceVisionGlobal.ColorSegmentActive = value;
                    NotifyPropertyChanged("ColorSegmentActive");
                }
            }
        }

        /// <summary>
        /// The color to use for the joker lane active status
        /// </summary>
        public string ColorJokerLaneActive
        {
            get { return RaceVisionGlobal.ColorJokerLaneActive; }
            set
            {
                if (RaceVisionGlobal.ColorJokerLaneActive != value)
                {
                    RaceVisionGlobal.ColorJokerLaneActive = value;
                    NotifyPropertyChanged("ColorJokerLaneActive");
                }
            }
        }

        /// <summary>
        /// The color to use for the pit lane active status
        /// </summary>
        public string ColorPitLaneActive
        {
            get { return RaceVisionGlobal.ColorPitLaneActive; }
            set
            {
                if (RaceVisionGlobal.ColorPitLaneActive != value)
                {
                    RaceVisionGlobal.ColorPitLaneActive = value;
                    NotifyPropertyChanged("ColorPitLaneActive");
                }
            }
        }

        /// <summary>
        /// The color to use for the final lap status
        /// </summary>
        public string ColorFinalLap
        {
            get { return RaceVisionGlobal.ColorFinalLap; }
            set
            {
                if (RaceVisionGlobal.ColorFinalLap != value)
                {
                    RaceVisionGlobal.ColorFinalLap = value;
                    NotifyPropertyChanged("ColorFinalLap");
                }
            }
        }

        /// <summary>
        /// The color to use for the lap crossed for finish status
        /// </summary>
        public string ColorLapCrossedForFinish
        {
            get { return RaceVisionGlobal.ColorLapCrossedForFinish; }
            set
            {
                if (RaceVisionGlobal.ColorLapCrossedForFinish != value)
                {
                    RaceVisionGlobal.ColorLapCrossedForFinish = value;
                    NotifyPropertyChanged("ColorLapCrossedForFinish");
                }
            }
        }

        /// <summary>
        /// The color to use for the race complete status
        /// </summary>
        public string ColorRaceComplete
        {
            get { return RaceVisionGlobal.ColorRaceComplete; }
            set
            {
                if (RaceVisionGlobal.ColorRaceComplete != value)
                {
                    RaceVisionGlobal.ColorRaceComplete = value;
                    NotifyPropertyChanged("ColorRaceComplete");
                }
            }
        }

        /// <summary>
        /// The mode for the practice screen
        /// </summary>
        public Model.Enums.PracticeDisplayMode PracticeDisplayMode
        {
            get { return RaceVisionGlobal.PracticeDisplayMode; }
            set
            {
                if (RaceVisionGlobal.PracticeDisplayMode != value)
                {
                    RaceVisionGlobal.PracticeDisplayMode = value;
                    NotifyPropertyChanged("PracticeDisplayMode");
                }
            }
        }

        /// <summary>
        /// The number of rows shown on the practice screen
        /// </summary>
        public long RowsDisplayed
        {
            get { return RaceVisionGlobal.RowsDisplayed; }
            set
            {
                if (RaceVisionGlobal.RowsDisplayed != value)
                {
                    RaceVisionGlobal.RowsDisplayed = value;
                    NotifyPropertyChanged("RowsDisplayed");
                }
            }
        }

        /// <summary>
        /// Whether or not to show the next race practice ticker
        /// </summary>
        public bool PracticeShowNextRaceTicker
        {
            get { return RaceVisionGlobal.PracticeShowNextRaceTicker; }
            set
            {
                if (RaceVisionGlobal.PracticeShowNextRaceTicker != value)
                {
                    RaceVisionGlobal.PracticeShowNextRaceTicker = value;
                    NotifyPropertyChanged("PracticeShowNextRaceTicker");
                }
            }
        }

        /// <summary>
        /// The number of seconds to wait in between refreshing the practice next race ticker
        /// </summary>
        public long PracticeNextRaceTickerLoopSeconds
        {
            get { return RaceVisionGlobal.PracticeNextRaceTickerLoopSeconds; }
            set
            {
                if (RaceVisionGlobal.PracticeNextRaceTickerLoopSeconds != value)
                {
                    RaceVisionGlobal.PracticeNextRaceTickerLoopSeconds = value;
                    NotifyPropertyChanged("PracticeNextRaceTickerLoopSeconds");
                }
            }
        }

        /// <summary>
        /// The zooming percentage for the practice screen
        /// </summary>
        public long PracticeDisplayZoom
        {
            get { return RaceVisionGlobal.PracticeDisplayZoom; }
            set
            {
                if (RaceVisionGlobal.PracticeDisplayZoom != value)
                {
                    RaceVisionGlobal.PracticeDisplayZoom = value;
                    NotifyPropertyChanged("PracticeDisplayZoom");
                }
            }
        }

        /// <summary>
        /// Whether or not to show estimated positions
        /// </summary>
        public bool ShowEstimatedPositions
        {
            get { return RaceVisionGlobal.ShowEstimatedPositions; }
            set
            {
                if (RaceVisionGlobal.ShowEstimatedPositions != value)
                {
                    RaceVisionGlobal.ShowEstimatedPositions = value;
                    NotifyPropertyChanged("ShowEstimatedPositions");
                }
            }
        }

        /// <summary>
        /// Whether or not to show the next race race ticker
        /// </summary>
        public bool RaceShowNextRaceTicker
        {
            get { return RaceVisionGlobal.RaceShowNextRaceTicker; }
            set
            {
                if (RaceVisionGlobal.RaceShowNextRaceTicker != value)
                {
                    RaceVisionGlobal.RaceShowNextRaceTicker = value;
                    NotifyPropertyChanged("RaceShowNextRaceTicker");
                }
            }
        }

        /// <summary>
        /// The number of seconds to wait in between refreshing the race next race ticker
        /// </summary>
        public long RaceNextRaceTickerLoopSeconds
        {
            get { return RaceVisionGlobal.RaceNextRaceTickerLoopSeconds; }
            set
            {
                if (RaceVisionGlobal.RaceNextRaceTickerLoopSeconds != value)
                {
                    RaceVisionGlobal.RaceNextRaceTickerLoopSeconds = value;
                    NotifyPropertyChanged("RaceNextRaceTickerLoopSeconds");
                }
            }
        }

        /// <summary>
        /// The zooming percentage for the race screen
        /// </summary>
        public long RaceDisplayZoom
        {
            get { return RaceVisionGlobal.RaceDisplayZoom; }
            set
            {
                if (RaceVisionGlobal.RaceDisplayZoom != value)
                {
                    RaceVisionGlobal.RaceDisplayZoom = value;
                    NotifyPropertyChanged("RaceDisplayZoom");
                }
            }
        }

        /// <summary>
        /// Time that the devices should be allowed to be disconnected from before timing out
        /// </summary>
        public long DisplayTimeoutSeconds
        {
            get { return RaceVisionGlobal.DisplayTimeoutSeconds; }
            set
            {
                if (RaceVisionGlobal.DisplayTimeoutSeconds != value)
                {
                    RaceVisionGlobal.DisplayTimeoutSeconds = value;
                    NotifyPropertyChanged("DisplayTimeoutSeconds");
                }
            }
        }

        /// <summary>
        /// The zooming percentage for the pit timing screen
        /// </summary>
        public long PitTimingDisplayZoom
        {
            get { return RaceVisionGlobal.PitTimingDisplayZoom; }
            set
            {
                if (RaceVisionGlobal.PitTimingDisplayZoom != value)
                {
                    RaceVisionGlobal.PitTimingDisplayZoom = value;
                    NotifyPropertyChanged("PitTimingDisplayZoom");
                }
            }
        }

        #endregion


        /// <summary>
        /// Constructor for the SettingsViewModel
        /// </summary>
        public SettingsViewModel() : base()
        {
            // Event subscriptions start in the constructor, not in NavigateTo. A view model that
            // is navigated away from and reused does not receive change events again unless it is
            // re-subscribed.
            Initialize();
        }


        /// <summary>
        /// Called when this screen is navigated to
        /// </summary>
        public void NavigateTo()
        {
            
        }

        /// <summary>
        /// Called when this screen is navigated away from
        /// </summary>
        public void NavigateAway()
        {
            // Detaches this instance from the four static RaceVisionGlobal events. The events hold
            // a reference to this view model, so it stays reachable and keeps raising
            // notifications until these handlers are removed.
            RaceVisionGlobal.GeneralSettingChanged -= RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange -= RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.PracticeSettingChanged -= RaceVisionGlobal_PracticeSettingChanged;
            RaceVisionGlobal.RaceSettingChanged -= RaceVisionGlobal_RaceSettingChanged;
        }

        /// <summary>
        /// Initialize variables
        /// </summary>
        private void Initialize()
        {
            // Subscribes to the static setting-change events so the screen updates when settings
            // change elsewhere. Each subscription must be matched by the removal in NavigateAway.
            // Subscribing again without removing first would run every handler twice per event.
            RaceVisionGlobal.GeneralSettingChanged += RaceVisionGlobal_GeneralSettingChanged;
            RaceVisionGlobal.LiveSettingChange += RaceVisionGlobal_LiveSettingChange;
            RaceVisionGlobal.PracticeSettingChanged += RaceVisionGlobal_PracticeSettingChanged;
            RaceVisionGlobal.RaceSettingChanged += RaceVisionGlobal_RaceSettingChanged;
        }

        /// <summary>
        /// Refresh the UI with the new settings
        /// </summary>
        private void RefreshAll()
        {
            // The names here must match the property names exactly. A misspelled name raises a
            // notification no binding listens for, and nothing reports the mismatch.
            NotifyPropertyChanged("RaceVisionMode");
            NotifyPropertyChanged("StartInFullScreenMode");
            NotifyPropertyChanged("LogoPicture");
            NotifyPropertyChanged("LogoPosition");
            NotifyPropertyChanged("LogoAlignment");
            NotifyPropertyChanged("LogoBackgroundColor");
            NotifyPropertyChanged("PrimaryForegroundColor");
            NotifyPropertyChanged("PrimaryBackgroundColor");
            NotifyPropertyChanged("LiveContentBackgroundColor");
            NotifyPropertyChanged("GeneralDisplayZoom");
            NotifyPropertyChanged("TransPaceVisible");
            NotifyPropertyChanged("DriverPictureVisible");
            NotifyPropertyChanged("ManufacturerVisible");
            NotifyPropertyChanged("ChassisManufacturerVisible");
            NotifyPropertyChanged("CountryFlagVisible");
            NotifyPropertyChanged("GroupingsVisible");
            NotifyPropertyChanged("DriverNameVisible");
            NotifyPropertyChanged("LapsVisible");
            NotifyPropertyChanged("LapTimeVisible");
            NotifyPropertyChanged("SpeedVisible");
            NotifyPropertyChanged("RaceLineVisible");
            NotifyPropertyChanged("Sector1Visible");
            NotifyPropertyChanged("Sector2Visible");
            NotifyPropertyChanged("Sector3Visible");
            NotifyPropertyChanged("Sector4Visible");
            for (int i = 5; i <= 20; i++)
            {
                NotifyPropertyChanged("Sector" + i + "Visible");
            }
            for (int i = 1; i <= 20; i++)
            {
                NotifyPropertyChanged("Segment" + i + "Visible");
            }
            NotifyPropertyChanged("JokerLaneVisible");
            NotifyPropertyChanged("PitTimeVisible");
            NotifyPropertyChanged("PitLastVisible");
            NotifyPropertyChanged("PaceVisible");
            NotifyPropertyChanged("BehindLeadVisible");
            NotifyPropertyChanged("BehindNextVisible");
            NotifyPropertyChanged("TimeVisible");
            NotifyPropertyChanged("ClockUpVisible");
            NotifyPropertyChanged("ClockDownVisible");
            NotifyPropertyChanged("AverageVisible");
            NotifyPropertyChanged("FastVisible");
            NotifyPropertyChanged("Top2ConsecutiveVisible");
            NotifyPropertyChanged("Top3ConsecutiveVisible");
            NotifyPropertyChanged("LiveEQPVisible");
            NotifyPropertyChanged("StartEQPVisible");
            NotifyPropertyChanged("TransponderInfoVisible");
            NotifyPropertyChanged("Top5AverageVisible");
            NotifyPropertyChanged("Top10AverageVisible");
            NotifyPropertyChanged("Top15AverageVisible");
            NotifyPropertyChanged("HoleShotTimeVisible");
            NotifyPropertyChanged("SectorOrderNumberVisible");
            NotifyPropertyChanged("SplitOrderNumberVisible");
            NotifyPropertyChanged("DetailsClassVisible");
            NotifyPropertyChanged("DetailsPersonalBestVisible");
            NotifyPropertyChanged("DetailsLapsVisible");
            NotifyPropertyChanged("ChaseGroupingsFirstSeconds");
            NotifyPropertyChanged("ChaseGroupingsFirstColor");
            NotifyPropertyChanged("ChaseGroupingsSecondSeconds");
            NotifyPropertyChanged("ChaseGroupingsSecondColor");
            NotifyPropertyChanged("ColorIdle");
            NotifyPropertyChanged("ColorNotCheckedIn");
            NotifyPropertyChanged("ColorLapCrossed");
            NotifyPropertyChanged("ColorInvalidLap");
            NotifyPropertyChanged("ColorExceededTime");
            NotifyPropertyChanged("ColorLastLapFastest");
            NotifyPropertyChanged("ColorLastLapBad");
            NotifyPropertyChanged("ColorFastestLapOfRace");
            NotifyPropertyChanged("ColorSectorActive");
            NotifyPropertyChanged("ColorSegmentActive");
            NotifyPropertyChanged("ColorJokerLaneActive");
            NotifyPropertyChanged("ColorPitLaneActive");
            NotifyPropertyChanged("ColorFinalLap");
            NotifyPropertyChanged("ColorLapCrossedForFinish");
            NotifyPropertyChanged("ColorRaceComplete");
            NotifyPropertyChanged("PracticeDisplayMode");
            NotifyPropertyChanged("RowsDisplayed");
            NotifyPropertyChanged("PracticeShowNextRaceTicker");
            NotifyPropertyChanged("PracticeNextRaceTickerLoopSeconds");
            NotifyPropertyChanged("PracticeDisplayZoom");
            NotifyPropertyChanged("ShowEstimatedPositions");
            NotifyPropertyChanged("RaceShowNextRaceTicker");
            NotifyPropertyChanged("RaceNextRaceTickerLoopSeconds");
            NotifyPropertyChanged("RaceDisplayZoom");
            NotifyPropertyChanged("DisplayTimeoutSeconds");
            NotifyPropertyChanged("PitTimingDisplayZoom");
            for (int i = 1; i <= 20; i++)
            {
                NotifyPropertyChanged("Sector" + i + "OrderNumber");
                NotifyPropertyChanged("Segment" + i + "OrderNumber");
            }
            foreach (string name in new[] {
                "PositionOrderNumber", "TransPaceOrderNumber", "CarNumberOrderNumber",
                "PermanentCarNumberOrderNumber", "DriverPictureOrderNumber", "ManufacturerOrderNumber",
                "ChassisManufacturerOrderNumber", "CountryFlagOrderNumber", "GroupingsOrderNumber",
                "DriverNameOrderNumber", "LapsOrderNumber", "LapTimeOrderNumber", "SpeedOrderNumber",
                "RaceLineOrderNumber", "JokerLaneOrderNumber", "PitTimeOrderNumber", "PitLastOrderNumber",
                "PaceOrderNumber", "BehindLeadOrderNumber", "BehindNextOrderNumber", "TimeOrderNumber",
                "ClockUpOrderNumber", "ClockDownOrderNumber", "AverageOrderNumber", "FastOrderNumber",
                "Top2ConsecutiveOrderNumber", "Top3ConsecutiveOrderNumber", "LiveEQPOrderNumber",
                "StartEQPOrderNumber", "TransponderInfoOrderNumber", "Top5AverageOrderNumber",
                "Top10AverageOrderNumber", "Top15AverageOrderNumber", "HoleShotTimeOrderNumber",
                "SectorOrderNumberOrderNumber", "SplitOrderNumberOrderNumber" })
            {
                NotifyPropertyChanged(name);
            }
        }

        #region Commands

        /// <summary>
        /// Command to reset all settings
        /// </summary>
        public ICommand ResetSettingsCommand
        {
            get
            {
                // Creates the command lazily on first access and attaches the handler exactly
                // once. Later reads return the same instance, so repeated binding evaluations do
                // not attach the handler again.
                if (_resetSettingsCommand == null)
                {
                    _resetSettingsCommand = new CommandStub();
                    _resetSettingsCommand.OnExecuting += resetSettingsCommand_OnExecuting;
                }
                return _resetSettingsCommand;
            }
        }

        /// <summary>
        /// Event handler for resetSettingsCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void resetSettingsCommand_OnExecuting(object parameter)
        {
            // The settings must be reset before RefreshAll runs. Bindings then re-read the getters
            // and pick up the reset values rather than the old ones.
            RaceVisionGlobal.ResetSettings();
            // Raises change notifications by name only. A bound property that is not listed in
            // RefreshAll keeps showing its pre-reset value until some other notification covers
            // it.
            RefreshAll();
        }

        /// <summary>
        /// Command to clear logo picture
        /// </summary>
        public ICommand ClearLogoPictureCommand
        {
            get
            {
                if (_clearLogoPictureCommand == null)
                {
                    _clearLogoPictureCommand = new CommandStub();
                    _clearLogoPictureCommand.OnExecuting += clearLogoPictureCommand_OnExecuting;
                }
                return _clearLogoPictureCommand;
            }
        }

        /// <summary>
        /// Event handler for clearLogoPictureCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void clearLogoPictureCommand_OnExecuting(object parameter)
        {
            // Assigns through the property, not RaceVisionGlobal directly, so the guarded setter
            // raises the LogoPicture notification. If the logo is already null, nothing changes
            // and no notification is raised.
            LogoPicture = null;
        }

        /// <summary>
        /// Command to decrease the general zoom
        /// </summary>
        public ICommand GeneralZoomOutCommand
        {
            get
            {
                if (_generalZoomOutCommand == null)
                {
                    _generalZoomOutCommand = new CommandStub();
                    _generalZoomOutCommand.OnExecuting += generalZoomOutCommand_OnExecuting;
                }
                return _generalZoomOutCommand;
            }
        }

        /// <summary>
        /// Event handler for generalZoomOutCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void generalZoomOutCommand_OnExecuting(object parameter)
        {
            // Zoom-out stops at 1. A value of 1 or below is left as it is, so the command never
            // drives the zoom to 0 or negative. A stored value already below 1 is not raised.
            if (GeneralDisplayZoom > 1)
            {
                // Goes through the property setter so the notification fires and the change is
                // stored in RaceVisionGlobal.
                GeneralDisplayZoom -= 1;
            }
        }

        /// <summary>
        /// Command to increase the general zoom
        /// </summary>
        public ICommand GeneralZoomInCommand
        {
            get
            {
                if (_generalZoomInCommand == null)
                {
                    _generalZoomInCommand = new CommandStub();
                    _generalZoomInCommand.OnExecuting += generalZoomInCommand_OnExecuting;
                }
                return _generalZoomInCommand;
            }
        }

        /// <summary>
        /// Event handler for generalZoomInCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void generalZoomInCommand_OnExecuting(object parameter)
        {
            // Zoom-in stops at 20. Together with zoom-out, each step of 1 keeps the value in
            // 1..20. For example, from 19 one click gives 20, and further clicks do nothing. A
            // stored value above 20 is not lowered.
            if (GeneralDisplayZoom < 20)
            {
                GeneralDisplayZoom += 1;
            }
        }

        /// <summary>
        /// Command to decrease the practice screen zoom
        /// </summary>
        public ICommand PracticeZoomOutCommand
        {
            get
            {
                if (_practiceZoomOutCommand == null)
                {
                    _practiceZoomOutCommand = new CommandStub();
                    _practiceZoomOutCommand.OnExecuting += practiceZoomOutCommand_OnExecuting;
                }
                return _practiceZoomOutCommand;
            }
        }

        /// <summary>
        /// Event handler for practiceZoomOutCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void practiceZoomOutCommand_OnExecuting(object parameter)
        {
            // Same 1..20 bounds as the general zoom, applied to the practice screen.
            if (PracticeDisplayZoom > 1)
            {
                PracticeDisplayZoom -= 1;
            }
        }

        /// <summary>
        /// Command to increase the practice screen zoom
        /// </summary>
        public ICommand PracticeZoomInCommand
        {
            get
            {
                if (_practiceZoomInCommand == null)
                {
                    _practiceZoomInCommand = new CommandStub();
                    _practiceZoomInCommand.OnExecuting += practiceZoomInCommand_OnExecuting;
                }
                return _practiceZoomInCommand;
            }
        }

        /// <summary>
        /// Event handler for practiceZoomInCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void practiceZoomInCommand_OnExecuting(object parameter)
        {
            // Upper bound of 20 for the practice screen zoom.
            if (PracticeDisplayZoom < 20)
            {
                PracticeDisplayZoom += 1;
            }
        }

        /// <summary>
        /// Command to decrease the race screen zoom
        /// </summary>
        public ICommand RaceZoomOutCommand
        {
            get
            {
                if (_raceZoomOutCommand == null)
                {
                    _raceZoomOutCommand = new CommandStub();
                    _raceZoomOutCommand.OnExecuting += raceZoomOutCommand_OnExecuting;
                }
                return _raceZoomOutCommand;
            }
        }

        /// <summary>
        /// Event handler for raceZoomOutCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void raceZoomOutCommand_OnExecuting(object parameter)
        {
            // Same 1..20 bounds, applied to the race screen.
            if (RaceDisplayZoom > 1)
            {
                RaceDisplayZoom -= 1;
            }
        }

        /// <summary>
        /// Command to increase the race screen zoom
        /// </summary>
        public ICommand RaceZoomInCommand
        {
            get
            {
                if (_raceZoomInCommand == null)
                {
                    _raceZoomInCommand = new CommandStub();
                    _raceZoomInCommand.OnExecuting += raceZoomInCommand_OnExecuting;
                }
                return _raceZoomInCommand;
            }
        }

        /// <summary>
        /// Event handler for raceZoomInCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void raceZoomInCommand_OnExecuting(object parameter)
        {
            // Upper bound of 20 for the race screen zoom.
            if (RaceDisplayZoom < 20)
            {
                RaceDisplayZoom += 1;
            }
        }

        /// <summary>
        /// Command to decrease the pit timing screen zoom
        /// </summary>
        public ICommand PitTimingZoomOutCommand
        {
            get
            {
                if (_pitTimingZoomOutCommand == null)
                {
                    _pitTimingZoomOutCommand = new CommandStub();
                    _pitTimingZoomOutCommand.OnExecuting += pitTimingZoomOutCommand_OnExecuting;
                }
                return _pitTimingZoomOutCommand;
            }
        }

        /// <summary>
        /// Event handler for pitTimingZoomOutCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void pitTimingZoomOutCommand_OnExecuting(object parameter)
        {
            // Same 1..20 bounds, applied to the pit timing screen.
            if (PitTimingDisplayZoom > 1)
            {
                PitTimingDisplayZoom -= 1;
            }
        }

        /// <summary>
        /// Command to increase the pit timing screen zoom
        /// </summary>
        public ICommand PitTimingZoomInCommand
        {
            get
            {
                if (_pitTimingZoomInCommand == null)
                {
                    _pitTimingZoomInCommand = new CommandStub();
                    _pitTimingZoomInCommand.OnExecuting += pitTimingZoomInCommand_OnExecuting;
                }
                return _pitTimingZoomInCommand;
            }
        }

        /// <summary>
        /// Event handler for pitTimingZoomInCommand OnExecuting event
        /// </summary>
        /// <param name="parameter"></param>
        private void pitTimingZoomInCommand_OnExecuting(object parameter)
        {
            // Upper bound of 20 for the pit timing screen zoom.
            if (PitTimingDisplayZoom < 20)
            {
                PitTimingDisplayZoom += 1;
            }
        }

        #endregion

        /// <summary>
        /// Event handler for RaceVisionGlobal.GeneralSettingChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RaceVisionGlobal_GeneralSettingChanged(object sender, System.EventArgs e)
        {
            // Only the general zoom is re-read when a general setting changes elsewhere. Other
            // general properties do not refresh from this event.
            NotifyPropertyChanged("GeneralDisplayZoom");
        }

        /// <summary>
        /// Event handler for RaceVisionGlobal.LiveSettingChange event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RaceVisionGlobal_LiveSettingChange(object sender, System.EventArgs e)
        {
            // The sector and segment names are read-only here and come only from RaceVisionGlobal.
            // This event is the only place in this class that tells bindings the names have
            // changed.
            NotifyPropertyChanged("Sector1Name");
            NotifyPropertyChanged("Sector2Name");
            NotifyPropertyChanged("Sector3Name");
            NotifyPropertyChanged("Sector4Name");
            NotifyPropertyChanged("Sector5Name");
            NotifyPropertyChanged("Sector6Name");
            NotifyPropertyChanged("Sector7Name");
            NotifyPropertyChanged("Sector8Name");
            NotifyPropertyChanged("Sector9Name");
            NotifyPropertyChanged("Sector10Name");
            NotifyPropertyChanged("Sector11Name");
            NotifyPropertyChanged("Sector12Name");
            NotifyPropertyChanged("Sector13Name");
            NotifyPropertyChanged("Sector14Name");
            NotifyPropertyChanged("Sector15Name");
            NotifyPropertyChanged("Sector16Name");
            NotifyPropertyChanged("Sector17Name");
            NotifyPropertyChanged("Sector18Name");
            NotifyPropertyChanged("Sector19Name");
            NotifyPropertyChanged("Sector20Name");
            NotifyPropertyChanged("Segment1Name");
            NotifyPropertyChanged("Segment2Name");
            NotifyPropertyChanged("Segment3Name");
            NotifyPropertyChanged("Segment4Name");
            NotifyPropertyChanged("Segment5Name");
            NotifyPropertyChanged("Segment6Name");
            NotifyPropertyChanged("Segment7Name");
            NotifyPropertyChanged("Segment8Name");
            NotifyPropertyChanged("Segment9Name");
            NotifyPropertyChanged("Segment10Name");
            NotifyPropertyChanged("Segment11Name");
            NotifyPropertyChanged("Segment12Name");
            NotifyPropertyChanged("Segment13Name");
            NotifyPropertyChanged("Segment14Name");
            NotifyPropertyChanged("Segment15Name");
            NotifyPropertyChanged("Segment16Name");
            NotifyPropertyChanged("Segment17Name");
            NotifyPropertyChanged("Segment18Name");
            NotifyPropertyChanged("Segment19Name");
            NotifyPropertyChanged("Segment20Name");
        }

        /// <summary>
        /// Event handler for RaceVisionGlobal.PracticeSettingChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RaceVisionGlobal_PracticeSettingChanged(object sender, System.EventArgs e)
        {
            // Re-reads only the practice ticker flag and practice zoom. Other practice settings
            // are not refreshed by this event.
            NotifyPropertyChanged("PracticeShowNextRaceTicker");
            NotifyPropertyChanged("PracticeDisplayZoom");
        }

        /// <summary>
        /// Event handler for RaceVisionGlobal.RaceSettingChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RaceVisionGlobal_RaceSettingChanged(object sender, System.EventArgs e)
        {
            // Re-reads only the estimated-positions flag, the race ticker flag and the race zoom.
            NotifyPropertyChanged("ShowEstimatedPositions");
            NotifyPropertyChanged("RaceShowNextRaceTicker");
            NotifyPropertyChanged("RaceDisplayZoom");
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Empty for IDataErrorInfo
        /// </summary>
        public string Error
        {
            // Returns an empty string, so there is never an object-level error. All validation is
            // per property through the indexer.
            get { return String.Empty; }
        }

        /// <summary>
        /// Calls ValidateProperty, then returns the error message
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string this[string propertyName]
        {
            // WPF calls this indexer for bound properties when validation on data errors is
            // enabled. A non-empty string marks the field as invalid.
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Validates the specified property and returns the error message
        /// if there is a problem
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string ValidateProperty(string propertyName)
        {
            // An empty string means valid. Any property not listed in the switch always validates
            // as valid.
            string errorString = String.Empty;

            switch (propertyName)
            {
                case "PracticeNextRaceTickerLoopSeconds":
                    // The ticker loop interval must be at least 1 second. Zero or a negative value
                    // is reported as an error. The value has already been stored by the setter,
                    // because validation does not block the write.
                    if (PracticeNextRaceTickerLoopSeconds < 1)
                    {
                        errorString = "Practice next race ticker loop seconds must be greater than 0";
                    }
                    break;
                case "RaceNextRaceTickerLoopSeconds":
                    // Same rule of at least 1 second for the race ticker loop.
                    if (RaceNextRaceTickerLoopSeconds < 1)
                    {
                        errorString = "Race next race ticker loop seconds must be greater than 0";
                    }
                    break;
                case "DisplayTimeoutSeconds":
                    // The timeout must be at least 1 second. Zero would mean no allowed
                    // disconnection time.
                    if (DisplayTimeoutSeconds < 1)
                    {
                        errorString = "Display timeout seconds must be greater than 0";
                    }
                    break;
            }

            return errorString;
        }

        #endregion
    }
}
