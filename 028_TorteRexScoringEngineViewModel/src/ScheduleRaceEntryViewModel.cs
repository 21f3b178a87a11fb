/*
 * Wraps one race entry on a schedule screen as a bindable view model. Most properties read or
 * write the underlying RaceEntry and raise change notification. The rest derive display values
 * from the registration, driver, class, number color, video frequency and transponder records
 * handed to the constructor. The owning race view model supplies the running and complete state,
 * and the schedule view model handles swaps, moves and reloads. Commands change the entry, its
 * registration or the driver's transponders and save through the global DataManager. For completed
 * races they also recompute positions and points before the number colors are refreshed.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Besides ordinary binding, it implements IDataErrorInfo, and it implements
    /// IEventFPVFrequencyChangable so frequency choices can push a new EventFPVFrequency back into
    /// the entry. Both the indexer and Error return an empty string, so bound fields never show a
    /// validation error.
    /// </summary>
    public class ScheduleRaceEntryViewModel : ViewModelBase, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        /// <summary>
        /// The race that owns this entry. It is the source of IsRunning, IsComplete and the race
        /// class, and it receives in-race reorder, insert and remove calls.
        /// </summary>
        private ScheduleRaceViewModel _scheduleRaceViewModel;
        /// <summary>
        /// The schedule-level view model. It is used for swaps between races, moving an entry to
        /// the unseeded list, reloading the round's races and highlighting registration status.
        /// </summary>
        private ScheduleViewModel _scheduleViewModel;

        /// <summary>
        /// Row background. The constructor sets it once from the registration state; after that it
        /// changes only through the BackgroundColor setter.
        /// </summary>
        private string _backgroundColor;

        private bool _isBackToBackPreviousRace;
        private bool _isBackToBackNextRace;

        /// <summary>
        /// The persisted entry behind almost every property. Setters mutate it in place; nothing is
        /// written to the database until a command or UpdateRaceEntryInDatabase calls the
        /// DataManager.
        /// </summary>
        private RaceEntry _raceEntry;
        private EventRegistration _eventRegistration;
        private Country _country;
        private Driver _driver;
        private RaceClass _raceClass;
        /// <summary>
        /// May be null. When it is null, PrimaryColor and SecondaryColor fall back to the
        /// registration's default colors.
        /// </summary>
        private EventNumberColor _eventNumberColor;
        /// <summary>
        /// May be null, meaning no event frequency matches. FrequencyName and FrequencyColor then
        /// fall back to the raw VideoFrequency.
        /// </summary>
        private EventFPVFrequency _eventFPVFrequency;
        private DriverRaceClassCarInformation _driverRaceClassCarInformation;
        /// <summary>
        /// The driver's own transponder for this class. Any of these four transponder records may
        /// be null, and each display property checks them in order of precedence.
        /// </summary>
        private DriverRaceClassTransponder _driverRaceClassTransponder;
        private EventDriverRaceClassTransponderRental _eventDriverRaceClassTransponderRental;
        private DriverRaceClassTransponder _driverRaceClassGPSTransponder;
        private EventDriverRaceClassTransponderRental _eventDriverRaceClassGPSTransponderRental;

        private CommandStub _deleteTransponderCommand;
        private CommandStub _deleteGPSTransponderCommand;
        private CommandStub _removeFromRaceCommand;
        private CommandStub _removeEventRegistrationCommand;
        private CommandStub _addEventRegistrationCommand;
        private CommandStub _disqualifyCommand;
        private CommandStub _unDisqualifyCommand;

        /// <summary>
        /// Moves the entry to another race by changing its race id. The setter raises no change
        /// notification, so bindings on RaceLID do not refresh on their own.
        /// </summary>
        public long RaceLID
        {
            get
            {
                return _raceEntry.RaceLID;
            }
            set
            {
                if (_raceEntry.RaceLID != value)
                {
                    _raceEntry.RaceLID = value;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the owning race. Its change notification comes only from
        /// RefreshIsRunningIsComplete, not from this class's own setters.
        /// </summary>
        public bool IsRaceRunning
        {
            get { return _scheduleRaceViewModel.IsRunning; }
        }

        /// <summary>
        /// Write-only entry point used by frequency pickers. When the value changes, the two
        /// frequency display properties are re-read, and a global refresh is raised so other views
        /// can update their frequency data.
        /// </summary>
        public EventFPVFrequency EventFPVFrequency
        {
            set
            {
                if (_eventFPVFrequency != value)
                {
                    _eventFPVFrequency = value;

                    NotifyPropertyChanged("FrequencyName");
                    NotifyPropertyChanged("FrequencyColor");

                    ScoringEngineGlobal.OnRefreshTranspondersEventFPVFrequencies();
                }
            }
        }

        public bool IsVideoFrequencyChanged
        {
            get
            {
                return _raceEntry.IsVideoFrequencyChanged;
            }
            set
            {
                if (_raceEntry.IsVideoFrequencyChanged != value)
                {
                    _raceEntry.IsVideoFrequencyChanged = value;

                    NotifyPropertyChanged("IsVideoFrequencyChanged");
                }
            }
        }

        /// <summary>
        /// Besides storing the value, the setter recomputes IsVideoFrequencyChanged through
        /// FPVFrequencyHelper. This keeps the changed flag consistent with the entry whenever the
        /// frequency is edited through binding.
        /// </summary>
        public long? VideoFrequency
        {
            get
            {
                return _raceEntry.VideoFrequency;
            }
            set
            {
                if (_raceEntry.VideoFrequency != value)
                {
                    _raceEntry.VideoFrequency = value;

                    NotifyPropertyChanged("VideoFrequency");

                    IsVideoFrequencyChanged = FPVFrequencyHelper.IsVideoFrequencyChanged(_raceEntry);
                }
            }
        }

        /// <summary>
        /// The database id of the underlying race entry. DeleteFromRace passes this id to the
        /// helper when it removes the entry.
        /// </summary>
        public long RaceEntryLID
        {
            get { return _raceEntry.LID; }
        }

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
        /// Marks that the driver also runs in the previous race. The flag is held only in this view
        /// model and is set from outside; it is not stored on the entry.
        /// </summary>
        public bool IsBackToBackPreviousRace
        {
            get
            {
                return _isBackToBackPreviousRace;

            }
            set
            {
                if (_isBackToBackPreviousRace != value)
                {
                    _isBackToBackPreviousRace = value;

                    NotifyPropertyChanged("IsBackToBackPreviousRace");
                }
            }
        }

        public bool IsBackToBackNextRace
        {
            get
            {
                return _isBackToBackNextRace;
            }
            set
            {
                if (_isBackToBackNextRace != value)
                {
                    _isBackToBackNextRace = value;

                    NotifyPropertyChanged("IsBackToBackNextRace");
                }
            }
        }

        /// <summary>
        /// Setting this only flips the entry flag and notifies IsDisqualified. The color properties
        /// are refreshed separately by the commands through RefreshNumberColoring.
        /// </summary>
        public bool IsDisqualified
        {
            get
            {
                return _raceEntry.IsDisqualified;
            }
            set
            {
                if (_raceEntry.IsDisqualified != value)
                {
                    _raceEntry.IsDisqualified = value;

                    NotifyPropertyChanged("IsDisqualified");
                }
            }
        }

        public string DisqualifiedReason
        {
            get
            {
                return _raceEntry.DisqualifiedReason;
            }
            set
            {
                if (_raceEntry.DisqualifiedReason != value)
                {
                    _raceEntry.DisqualifiedReason = value;

                    NotifyPropertyChanged("DisqualifiedReason");
                }
            }
        }

        public bool IsDidNotStart
        {
            get
            {
                return _raceEntry.IsDidNotStart;
            }
            set
            {
                if (_raceEntry.IsDidNotStart != value)
                {
                    _raceEntry.IsDidNotStart = value;

                    NotifyPropertyChanged("IsDidNotStart");
                }
            }
        }

        public bool IsFalseStart
        {
            get
            {
                return _raceEntry.IsFalseStart;
            }
            set
            {
                if (_raceEntry.IsFalseStart != value)
                {
                    _raceEntry.IsFalseStart = value;

                    NotifyPropertyChanged("IsFalseStart");
                }
            }
        }

        public bool IsDidNotFinish
        {
            get
            {
                return _raceEntry.IsDidNotFinish;
            }
            set
            {
                if (_raceEntry.IsDidNotFinish != value)
                {
                    _raceEntry.IsDidNotFinish = value;

                    NotifyPropertyChanged("IsDidNotFinish");
                }
            }
        }

        /// <summary>
        /// The entry's position within its race. The owning race rewrites it through
        /// ResetOrderNumbersInRace after an entry is removed.
        /// </summary>
        public long OrderNumber
        {
            get
            {
                return _raceEntry.OrderNumber;
            }
            set
            {
                if (_raceEntry.OrderNumber != value)
                {
                    _raceEntry.OrderNumber = value;

                    NotifyPropertyChanged("OrderNumber");
                }
            }
        }

        /// <summary>
        /// The setter also notifies Number, because Number shows CarNumber whenever the event does
        /// not use permanent numbers.
        /// </summary>
        public long CarNumber
        {
            get
            {
                return _raceEntry.CarNumber;
            }
            set
            {
                if (_raceEntry.CarNumber != value)
                {
                    _raceEntry.CarNumber = value;

                    NotifyPropertyChanged("CarNumber");
                    NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// A new collection is built on every read, so each binding refresh recomputes which
        /// numbers are still free in the race.
        /// </summary>
        public ObservableCollection<ScheduleCarNumberViewModel> AvailableRaceCarNumbers
        {
            get { return new ObservableCollection<ScheduleCarNumberViewModel>(GetAvailableCarNumbers()); }
        }

        public string PermanentNumber
        {
            get { return _eventRegistration.PermanentNumber; }
        }

        public string Number
        {
            get
            {
                //確認本賽事是否使用永久號碼
                // If the current event is using permanent car numbers
                if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
                {
                    // 回傳永久號碼
                    // Return the permanent car number
                    return _eventRegistration.PermanentNumber;
                }
                // 如果不使用永久號碼
                // If the current event is not using permanent car numbers
                else
                {
                    // 回傳賽次車號
                    // Return the car number in the race
                    return _raceEntry.CarNumber.ToString();
                }
            }
        }

        /// <summary>
        /// Precedence is disqualified white, then the color stored for this event number, then the
        /// registration default. Disqualification overrides any stored color.
        /// </summary>
        public string PrimaryColor
        {
            get
            {
                // 若本次賽事報名失格，號碼顏色為白色
                // If the driver is disqualified in the event, the number will be white
                if (_raceEntry.IsDisqualified)
                {
                    // 回傳White
                    // Return "White"
                    return "White";
                }

                // 若資料庫儲存本次賽事車號顏色
                // If inside database table EventNumberColor saved current event car number color
                if (_eventNumberColor != null)
                {
                    // 回傳本次賽事車號顏色
                    // Return the current event car number color
                    return _eventNumberColor.PrimaryColor;
                }

                // 回傳本賽事報名預設車號顏色
                // Return the default event car number color
                return _eventRegistration.PrimaryColor;
            }
        }

        /// <summary>
        /// Precedence is disqualified black, then light gray while the race is running, then the
        /// stored event number color, then the registration default. For example, a disqualified
        /// driver in a running race still gets "Black", because that check comes first.
        /// </summary>
        public string SecondaryColor
        {
            get
            {
                // 若本次賽事報名失格，號碼顏色為黑色
                // If the driver is disqualified in the event, the second color will be black
                if (_raceEntry.IsDisqualified)
                {
                    // 回傳Black
                    // Return "Black"
                    return "Black";
                }

                // 若比賽進行中，顯示輔助色為淡灰的按鈕時
                // If this race is running
                if (_scheduleRaceViewModel.IsRunning)
                {
                    // 回傳凍結比賽的預設灰色車號輔助色
                    // Return the default locked race car number secondary color
                    return "LightGray";
                }

                // 若資料庫儲存本次賽事車號顏色
                // If inside database table EventNumberColor saved current event car number color
                if (_eventNumberColor != null)
                {
                    // 回傳本次賽事車號顏色
                    // Return the current event car number color
                    return _eventNumberColor.SecondaryColor;
                }

                // 回傳本賽事報名預設車號顏色
                // Return the default event car number color
                return _eventRegistration.SecondaryColor;
            }
        }

        public long EventRegistrationLID
        {
            get
            {
                return _eventRegistration.LID;
            }
        }

        /// <summary>
        /// Writes the flag on the registration object only. The add and remove commands save it
        /// through UpdateEventRegistration right after setting it.
        /// </summary>
        public bool EventRegistrationIsRegistered
        {
            get
            {
                return _eventRegistration.IsRegistered;
            }
            set
            {
                if (_eventRegistration.IsRegistered != value)
                {
                    _eventRegistration.IsRegistered = value;

                    NotifyPropertyChanged("EventRegistrationIsRegistered");
                }
            }
        }

        public long DriverLID
        {
            get
            {
                return _driver.LID;
            }
        }

        public string DriverName
        {
            get
            {
                return DisplayHelper.DriverNameDisplay(_driver);
            }
        }

        public Country Country
        {
            get
            {
                return _country;
            }
        }

        /// <summary>
        /// Null when no event frequency is attached; otherwise it is that frequency's id, lifted to
        /// a nullable long.
        /// </summary>
        public long? EventFPVFrequencyLID
        {
            get { return _eventFPVFrequency == null ? null : (long?)_eventFPVFrequency.LID; }
        }

        /// <summary>
        /// Prefers the formatted event frequency. Without one, it shows the raw number: a
        /// VideoFrequency of 5800 gives "5800". With neither, it returns null so the cell stays
        /// empty.
        /// </summary>
        public string FrequencyName
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return DisplayHelper.EventFPVFrequencyFullDisplay(_eventFPVFrequency);
                }
                else if (VideoFrequency != null)
                {
                    return VideoFrequency.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Mirrors FrequencyName's fallbacks. It returns the event frequency's color, white for a
        /// raw frequency with no matching event frequency, and transparent when no frequency is
        /// set.
        /// </summary>
        public string FrequencyColor
        {
            get
            {
                if (_eventFPVFrequency != null)
                {
                    return _eventFPVFrequency.Color;
                }
                else if (VideoFrequency != null)
                {
                    return "White";
                }
                else
                {
                    return "Transparent";
                }
            }
        }

        /// <summary>
        /// Frequency edits are allowed only in the FPV software edition and only while the race is
        /// not running. RefreshIsRunningIsComplete re-announces this property when the race state
        /// changes.
        /// </summary>
        public bool IsFPVFrequencyChangeAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.FPV)
                {
                    return false;
                }

                if (_scheduleRaceViewModel.IsRunning)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Loads a fresh collection from the helper on every read. It passes this entry, as an
        /// IEventFPVFrequencyChangable, so a picked frequency can be written back through the
        /// EventFPVFrequency setter.
        /// </summary>
        public ObservableCollection<EventFPVFrequencyViewModel> EventFPVFrequenciesInEventViewModels
        {
            get
            {
                return EventHelper.LoadEventFPVFrequenciesIntoEventFPVFrequencyViewModels(ScoringEngineGlobal.SelectedEvent.LID, null, this);
            }
        }

        public string RaceClassColor
        {
            get
            {
                return _raceClass.Color;
            }
        }

        public string RaceClassName
        {
            get { return _raceClass.Name; }
        }

        /// <summary>
        /// A per-race rental override. Setting it notifies TransponderColor, which reads this field
        /// first whenever any of the three rental fields is set.
        /// </summary>
        public TransponderRentalColor? TransponderRentalColor
        {
            get
            {
                return _raceEntry.TransponderRentalColor;
            }
            set
            {
                if (_raceEntry.TransponderRentalColor != value)
                {
                    _raceEntry.TransponderRentalColor = value;
                    NotifyPropertyChanged("TransponderColor");
                }

            }
        }

        /// <summary>
        /// Setting the rental number notifies TransponderDisplay, which formats the color together
        /// with this number.
        /// </summary>
        public long? TransponderRentalNumber
        {
            get
            {
                return _raceEntry.TransponderRentalNumber;
            }
            set
            {
                if (_raceEntry.TransponderRentalNumber != value)
                {
                    _raceEntry.TransponderRentalNumber = value;
                    NotifyPropertyChanged("TransponderDisplay");
                }

            }
        }

        /// <summary>
        /// Stored on the entry and counted as one of the three fields that mark a per-race rental.
        /// It is not part of the formatted display text.
        /// </summary>
        public long? TransponderRentalTransponderNumber
        {
            get
            {
                return _raceEntry.TransponderRentalTransponderNumber;
            }
            set
            {
                if (_raceEntry.TransponderRentalTransponderNumber != value)
                {
                    _raceEntry.TransponderRentalTransponderNumber = value;
                    NotifyPropertyChanged("TransponderDisplay");
                }

            }
        }

        /// <summary>
        /// Two-level precedence. If any of the three per-race rental fields is set, the entry's
        /// rental color wins, even when that color itself is null. Otherwise the event's default
        /// rental color is used, and null is returned when there is neither.
        /// </summary>
        public TransponderRentalColor? TransponderColor
        {
            get
            {
                if (_raceEntry.TransponderRentalColor != null || _raceEntry.TransponderRentalNumber != null || _raceEntry.TransponderRentalTransponderNumber != null)
                {
                    return _raceEntry.TransponderRentalColor;
                }
                else if (_eventDriverRaceClassTransponderRental != null)
                {
                    return _eventDriverRaceClassTransponderRental.Color;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Three-level precedence: a per-race rental (shown as color and number), then the event's
        /// default rental, then the driver's own transponder number and car id, then an empty
        /// string. For example, with no rental fields, no event rental and a driver transponder,
        /// the driver transponder text is shown.
        /// </summary>
        public string TransponderDisplay
        {
            get
            {
                if (_raceEntry.TransponderRentalColor != null || _raceEntry.TransponderRentalNumber != null || _raceEntry.TransponderRentalTransponderNumber != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_raceEntry.TransponderRentalColor, _raceEntry.TransponderRentalNumber);
                }
                else if (_eventDriverRaceClassTransponderRental != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_eventDriverRaceClassTransponderRental.Color, _eventDriverRaceClassTransponderRental.Number);
                }
                else if (_driverRaceClassTransponder != null)
                {
                    return DisplayHelper.DriverTransponderDisplay(_driverRaceClassTransponder.TransponderNumber, _driverRaceClassTransponder.CarID);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The GPS counterpart of TransponderRentalColor. Setting it notifies GPSTransponderColor.
        /// </summary>
        public TransponderRentalColor? GPSTransponderRentalColor
        {
            get
            {
                return _raceEntry.GPSTransponderRentalColor;
            }
            set
            {
                if (_raceEntry.GPSTransponderRentalColor != value)
                {
                    _raceEntry.GPSTransponderRentalColor = value;
                    NotifyPropertyChanged("GPSTransponderColor");
                }

            }
        }

        public long? GPSTransponderRentalNumber
        {
            get
            {
                return _raceEntry.GPSTransponderRentalNumber;
            }
            set
            {
                if (_raceEntry.GPSTransponderRentalNumber != value)
                {
                    _raceEntry.GPSTransponderRentalNumber = value;
                    NotifyPropertyChanged("GPSTransponderDisplay");
                }

            }
        }

        public long? GPSTransponderRentalTransponderNumber
        {
            get
            {
                return _raceEntry.GPSTransponderRentalTransponderNumber;
            }
            set
            {
                if (_raceEntry.GPSTransponderRentalTransponderNumber != value)
                {
                    _raceEntry.GPSTransponderRentalTransponderNumber = value;
                    NotifyPropertyChanged("GPSTransponderDisplay");
                }

            }
        }

        /// <summary>
        /// Same precedence as TransponderColor, but it reads the GPS rental fields and the event's
        /// GPS rental default.
        /// </summary>
        public TransponderRentalColor? GPSTransponderColor
        {
            get
            {
                if (_raceEntry.GPSTransponderRentalColor != null || _raceEntry.GPSTransponderRentalNumber != null || _raceEntry.GPSTransponderRentalTransponderNumber != null)
                {
                    return _raceEntry.GPSTransponderRentalColor;
                }
                else if (_eventDriverRaceClassGPSTransponderRental != null)
                {
                    return _eventDriverRaceClassGPSTransponderRental.Color;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same three-level precedence as TransponderDisplay, but over the GPS fields and the GPS
        /// transponder records.
        /// </summary>
        public string GPSTransponderDisplay
        {
            get
            {
                if (_raceEntry.GPSTransponderRentalColor != null || _raceEntry.GPSTransponderRentalNumber != null || _raceEntry.GPSTransponderRentalTransponderNumber != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_raceEntry.GPSTransponderRentalColor, _raceEntry.GPSTransponderRentalNumber);
                }
                else if (_eventDriverRaceClassGPSTransponderRental != null)
                {
                    return DisplayHelper.TransponderRentalDisplay(_eventDriverRaceClassGPSTransponderRental.Color, _eventDriverRaceClassGPSTransponderRental.Number);
                }
                else if (_driverRaceClassGPSTransponder != null)
                {
                    return DisplayHelper.DriverTransponderDisplay(_driverRaceClassGPSTransponder.TransponderNumber, _driverRaceClassGPSTransponder.CarID);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The entry's seed position, stored on RaceEntry and raised on change.
        /// </summary>
        public long? SeedPosition
        {
            get
            {
                return _raceEntry.SeedPosition;
            }
            set
            {
                if (_raceEntry.SeedPosition != value)
                {
                    _raceEntry.SeedPosition = value;
                    NotifyPropertyChanged("SeedPosition");
                }
            }
        }

        public string SeedResult
        {
            get
            {
                return _raceEntry.SeedResult;
            }
            set
            {
                if (_raceEntry.SeedResult != value)
                {
                    _raceEntry.SeedResult = value;
                    NotifyPropertyChanged("SeedResult");
                }
            }
        }

        public long RaceClassLID
        {
            get
            {
                return _raceClass.LID;
            }
        }

        /// <summary>
        /// The class of the owning race. It can differ from RaceClassLID, which is the class of
        /// this entry's own class record.
        /// </summary>
        public long ScheduleRaceRaceClassLID
        {
            get { return _scheduleRaceViewModel.RaceClassLID; }
        }

        /// <summary>
        /// Not available when the event uses permanent numbers, because Number then ignores
        /// CarNumber. Also not available while the race is running.
        /// </summary>
        public bool IsCarNumberSelectionAvailable
        {
            get
            {
                // 確認本賽事是否使用永久號碼
                // If the current event is use the permanent number
                if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
                {
                    // 回傳不可更改車號
                    // Return car number can not change
                    return false;
                }

                // 若比賽已經發車
                // If this race is running
                if (_scheduleRaceViewModel.IsRunning)
                {
                    // 回傳不可更改車號
                    // Return car number can not change
                    return false;
                }

                // 回傳可更改車號
                // Return car number can change
                return true;
            }
        }

        /// <summary>
        /// Deletion is offered only when the race is not running. It is offered for a per-race
        /// rental with all three fields set, or for a driver transponder when the event has no
        /// default rental for the driver. An event default rental blocks deletion, because it is
        /// not stored on this entry.
        /// </summary>
        public bool IsDeleteTransponderAvailable
        {
            get
            {
                // 確認是否比賽發車
                if (_scheduleRaceViewModel.IsRunning)
                {
                    // 如果比賽已經發車，回傳不開放刪除
                    return false;
                }

                // 當已被賽事租借顏色與號碼
                if (_raceEntry.TransponderRentalColor != null && _raceEntry.TransponderRentalNumber != null && _raceEntry.TransponderRentalTransponderNumber != null)
                {
                    // 回傳可以刪除
                    return true;
                }
                // 若有本賽事車手預設的規則租借
                else if (_eventDriverRaceClassTransponderRental != null)
                {
                    // 回傳不可刪除
                    return false;
                }
                // 若有車手組別的計時器設定
                else if (_driverRaceClassTransponder != null)
                {
                    // 回傳可以刪除
                    return true;
                }
                else
                {
                    // 若無上一項決議，回傳不可刪除
                    return false;
                }
            }
        }

        /// <summary>
        /// The GPS version of IsDeleteTransponderAvailable, with the same precedence over the GPS
        /// rental fields, the event GPS rental and the driver GPS transponder.
        /// </summary>
        public bool IsDeleteGPSTransponderAvailable
        {
            get
            {
                // check or not the race is running
                if (_scheduleRaceViewModel.IsRunning)
                {
                    // A running race locks transponder changes, so no other check is made.
                    return false;
                }

                // check this driver rents the transponder, contains GPS, by rule
                if (_raceEntry.GPSTransponderRentalColor != null && _raceEntry.GPSTransponderRentalNumber != null && _raceEntry.GPSTransponderRentalTransponderNumber != null)
                {
                    // A complete per-race GPS rental, with color, number and transponder number,
                    // lives on this entry and can be cleared here.
                    return true;
                }
                else if (_eventDriverRaceClassGPSTransponderRental != null)
                {
                    // An event-level GPS rental default cannot be deleted from a single entry.
                    return false;
                }
                else if (_driverRaceClassGPSTransponder != null)
                {
                    // The driver's own GPS transponder record can be deleted.
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes through to the owning race. It decides whether removing or disqualifying an entry
        /// triggers recalculation of positions and points.
        /// </summary>
        public bool IsComplete
        {
            get { return _scheduleRaceViewModel.IsComplete; }
        }

        public bool IsRunningOrIsComplete
        {
            get { return _scheduleRaceViewModel.IsRunningOrIsComplete; }
        }

        public long? FinalPositionOverall
        {
            get { return _raceEntry.FinalPositionOverall; }
        }

        public long? FinalPositionInClass
        {
            get { return _raceEntry.FinalPositionInClass; }
        }

        public long CompletedLaps
        {
            get { return _raceEntry.CompletedLaps; }
        }

        public decimal CompletedTime
        {
            get { return _raceEntry.CompletedTime; }
        }

        /// <summary>
        /// Stores the race and schedule view models and the entry's related records. The
        /// transponder, number color and frequency records may be null. The registration must not
        /// be null, because it sets the initial background: transparent when registered, otherwise
        /// a highlight color.
        /// </summary>
        public ScheduleRaceEntryViewModel(ScheduleRaceViewModel scheduleRaceViewModel, ScheduleViewModel scheduleViewModel,
            RaceEntry raceEntry, EventRegistration eventRegistration, Driver driver, Country country, RaceClass raceClass,
            EventNumberColor eventNumberColor, EventFPVFrequency eventFPVFrequency,
            DriverRaceClassCarInformation driverRaceClassCarInformation, DriverRaceClassTransponder driverRaceClassTransponder,
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental, DriverRaceClassTransponder driverRaceClassGPSTransponder,
            EventDriverRaceClassTransponderRental eventDriverRaceClassGPSTransponderRental)
        {
            _backgroundColor = eventRegistration.IsRegistered ? "Transparent" : "#FF9999";

            _scheduleRaceViewModel = scheduleRaceViewModel;
            _scheduleViewModel = scheduleViewModel;

            _raceEntry = raceEntry;
            _eventRegistration = eventRegistration;
            _driver = driver;
            _country = country;
            _raceClass = raceClass;

            _eventNumberColor = eventNumberColor;
            _eventFPVFrequency = eventFPVFrequency;

            _driverRaceClassCarInformation = driverRaceClassCarInformation;
            _driverRaceClassTransponder = driverRaceClassTransponder;
            _eventDriverRaceClassTransponderRental = eventDriverRaceClassTransponderRental;
            _driverRaceClassGPSTransponder = driverRaceClassGPSTransponder;
            _eventDriverRaceClassGPSTransponderRental = eventDriverRaceClassGPSTransponderRental;
        }

        /// <summary>
        /// Called when another entry is dropped on this one. Control.ModifierKeys must equal
        /// Keys.Control exactly, so Ctrl plus another modifier takes the insert path instead of the
        /// swap path.
        /// </summary>
        public void DragRaceEntryOverRaceEntry(ScheduleRaceEntryViewModel scheduleRaceEntryViewModel)
        {
            // 若有按住control按鈕，將兩賽程出賽資料交換
            if (Control.ModifierKeys == Keys.Control)
            {
                // The swap goes through the schedule view model, because the two entries may
                // belong to different races.
                _scheduleViewModel.SwapRaceEntries(scheduleRaceEntryViewModel, this);
            }
            // 若沒有按住control按鈕，將拖曳的賽程出賽資料加入此賽程出賽
            else
            {
                // Without Ctrl, the dragged entry is placed relative to this entry inside this
                // entry's race.
                _scheduleRaceViewModel.AddRaceEntryWithinRaceEntryList(scheduleRaceEntryViewModel, this);
            }
        }

        /// <summary>
        /// A driver not yet seeded is dropped onto this entry, and the owning race places it
        /// relative to this entry.
        /// </summary>
        public void DragUnseededDriverOverRaceEntry(ScheduleDriverViewModel scheduleDriverViewModel)
        {
            _scheduleRaceViewModel.AddScheduleDriverWithinRaceEntryList(scheduleDriverViewModel, this);
        }

        /// <summary>
        /// Writes the raw frequency and saves the entry at once, without going through the
        /// VideoFrequency setter. It then resolves the matching event frequency by value within the
        /// selected event, clearing it for null, and re-announces the two frequency display
        /// properties.
        /// </summary>
        public void UpdateVideoFrequency(long? videoFrequency)
        {
            _raceEntry.VideoFrequency = videoFrequency;

            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

            if (videoFrequency == null)
            {
                _eventFPVFrequency = null;
            }
            else
            {
                // The lookup may find no match. In that case the display falls back to the raw
                // VideoFrequency number.
                _eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, videoFrequency.Value);
            }

            NotifyPropertyChanged("FrequencyName");
            NotifyPropertyChanged("FrequencyColor");
        }

        /// <summary>
        /// Saves the entry's current field values. Callers can pass a shared DbContext so the save
        /// joins their transaction; with the default null, the DataManager handles the save itself.
        /// </summary>
        public void UpdateRaceEntryInDatabase(ScoringEngineDbContext transactionDbContext = null)
        {
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);
        }

        /// <summary>
        /// The owner calls this after its running or complete state changes. The listed properties
        /// only pass through to the race view model, so they would not refresh without these
        /// notifications.
        /// </summary>
        public void RefreshIsRunningIsComplete()
        {
            NotifyPropertyChanged("IsFPVFrequencyChangeAllowed");
            NotifyPropertyChanged("IsRaceRunning");
            NotifyPropertyChanged("IsComplete");
            NotifyPropertyChanged("IsRunningOrIsComplete");
        }

        /// <summary>
        /// Ignored while the race is running. Otherwise the entry is deleted from the database
        /// first, so any recalculation that follows works on the race without it.
        /// </summary>
        public void DeleteFromRace()
        {
            if (IsRaceRunning == true)
            {
                return;
            }

            RaceHelper.DeleteRaceEntryFromRace(_raceEntry.LID);

            // For a completed race the results must be rebuilt. Entry positions, lap positions,
            // points and the results timestamp are updated. Then the round's and the event's
            // completion state are rechecked, and the event flag is stored on SelectedEvent.
            if (IsComplete)
            {
                RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _raceEntry.RaceLID);
                RaceHelper.UpdateRaceLapPositions(_raceEntry.RaceLID);
                PointsHelper.UpdateRace(_raceEntry.RaceLID);
                RaceHelper.UpdateRaceResultsLastUpdatedDateTimeUTC(_raceEntry.RaceLID);

                RoundHelper.UpdateRoundCheckIsComplete(_scheduleViewModel.RoundSelected.LID);
                ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
            }

            // The in-memory removal comes last, after all database work, so the screen reflects
            // the stored state.
            RemoveFromRaceInMemoryAndResetOrderNumbersInRace();
        }

        /// <summary>
        /// Removes this entry from the owning race's list and renumbers the remaining entries, so
        /// OrderNumber stays without gaps. It then re-evaluates whether multi-main seeding should
        /// be visible.
        /// </summary>
        public void RemoveFromRaceInMemoryAndResetOrderNumbersInRace()
        {
            _scheduleRaceViewModel.RemoveRaceEntry(this);

            _scheduleRaceViewModel.ResetOrderNumbersInRace();

            _scheduleRaceViewModel.SetIsMultiMainRaceSeedingVisible();
        }

        /// <summary>
        /// Each command is created lazily on first read, and its handler is attached only then.
        /// Repeated reads therefore return the same instance with a single subscription.
        /// </summary>
        public ICommand DeleteTransponderCommand
        {
            get
            {
                if (_deleteTransponderCommand == null)
                {
                    _deleteTransponderCommand = new CommandStub();
                    _deleteTransponderCommand.OnExecuting += deleteTransponderCommand_OnExecuting;
                }

                return _deleteTransponderCommand;
            }
        }

        /// <summary>
        /// The availability check runs again here, so the command does nothing when deletion is not
        /// allowed. For example, it does nothing while the race is running or when only an event
        /// default rental applies.
        /// </summary>
        public void deleteTransponderCommand_OnExecuting(object parameter)
        {
            if (IsDeleteTransponderAvailable == false)
            {
                return;
            }

            // 當已被賽事租借顏色與號碼有資料，清除並更新資料庫紀錄
            if (_raceEntry.TransponderRentalColor != null || _raceEntry.TransponderRentalNumber != null || _raceEntry.TransponderRentalTransponderNumber != null)
            {
                // All three rental fields are cleared together, so TransponderDisplay falls
                // through to the event rental or the driver transponder on the next reload.
                _raceEntry.TransponderRentalColor = null;
                _raceEntry.TransponderRentalNumber = null;
                _raceEntry.TransponderRentalTransponderNumber = null;

                ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

                // The round is reloaded instead of raising property notifications, so every entry
                // rebuilds its transponder records from the database.
                _scheduleViewModel.LoadRoundRaces();
            }
            // 若無賽事租借顏色號碼資料，刪除本賽事車手計時器設定，若已無主要計時器，將第一個計時器設為主要計時器
            else
            {
                // This branch runs only when the availability check passed with no per-race rental
                // fields and no event rental, so _driverRaceClassTransponder is set. All of the
                // driver's transponders for this class are loaded so the primary flag can be
                // repaired after the delete.
                List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(_driver.LID, _raceClass.LID, TransponderType.Transponder);

                // The record to delete is matched by transponder number and car id. If nothing
                // matches, the method ends without deleting or reloading.
                DriverRaceClassTransponder driverRaceClassTransponderToDelete = driverRaceClassTransponders.Where(x => x.Type == TransponderType.Transponder && x.TransponderNumber == _driverRaceClassTransponder.TransponderNumber && x.CarID == _driverRaceClassTransponder.CarID).FirstOrDefault();

                if (driverRaceClassTransponderToDelete != null)
                {
                    ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponder(driverRaceClassTransponderToDelete);

                    // The deleted record is dropped from the local list, so the primary check
                    // below sees only the transponders that remain.
                    driverRaceClassTransponders.Remove(driverRaceClassTransponderToDelete);

                    // If any transponders remain and none of them is primary, the first one in
                    // list order is made primary and saved. For example, with A as primary and B
                    // as a second transponder, deleting A makes B primary.
                    if (driverRaceClassTransponders.Where(x => x.Type == TransponderType.Transponder).ToList().Count > 0)
                    {
                        if (driverRaceClassTransponders.Where(x => x.Type == TransponderType.Transponder && x.IsPrimary == true).Any() == false)
                        {
                            driverRaceClassTransponders[0].IsPrimary = true;
                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponders[0]);
                        }
                    }

                    _scheduleViewModel.LoadRoundRaces();
                }
            }
        }

        public ICommand DeleteGPSTransponderCommand
        {
            get
            {
                if (_deleteGPSTransponderCommand == null)
                {
                    _deleteGPSTransponderCommand = new CommandStub();
                    _deleteGPSTransponderCommand.OnExecuting += deleteGPSTransponderCommand_OnExecuting;
                }

                return _deleteGPSTransponderCommand;
            }
        }

        /// <summary>
        /// The GPS counterpart of deleteTransponderCommand_OnExecuting. It clears a per-race GPS
        /// rental, or it deletes the matching GPS transponder record and keeps one of the remaining
        /// GPS transponders primary.
        /// </summary>
        public void deleteGPSTransponderCommand_OnExecuting(object parameter)
        {
            if (IsDeleteGPSTransponderAvailable == false)
            {
                return;
            }

            if (_raceEntry.GPSTransponderRentalColor != null || _raceEntry.GPSTransponderRentalNumber != null || _raceEntry.GPSTransponderRentalTransponderNumber != null)
            {
                _raceEntry.GPSTransponderRentalColor = null;
                _raceEntry.GPSTransponderRentalNumber = null;
                _raceEntry.GPSTransponderRentalTransponderNumber = null;

                ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

                _scheduleViewModel.LoadRoundRaces();
            }
            else
            {
                // As in the transponder branch, reaching this point means
                // _driverRaceClassGPSTransponder is set, because the availability check returned
                // true without per-race GPS rental fields or an event GPS rental.
                List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(_driver.LID, _raceClass.LID, TransponderType.GPS);

                DriverRaceClassTransponder driverRaceClassTransponderToDelete = driverRaceClassTransponders.Where(x => x.Type == TransponderType.GPS && x.TransponderNumber == _driverRaceClassGPSTransponder.TransponderNumber && x.CarID == _driverRaceClassGPSTransponder.CarID).FirstOrDefault();

                if (driverRaceClassTransponderToDelete != null)
                {
                    ScoringEngineGlobal.DataManager.BulkDeleteDriverRaceClassTransponder(driverRaceClassTransponderToDelete);

                    driverRaceClassTransponders.Remove(driverRaceClassTransponderToDelete);

                    // The primary repair runs only when GPS transponders remain. If the last one
                    // was deleted, nothing is promoted.
                    if (driverRaceClassTransponders.Where(x => x.Type == TransponderType.GPS).ToList().Count > 0)
                    {
                        if (driverRaceClassTransponders.Where(x => x.Type == TransponderType.GPS && x.IsPrimary == true).Any() == false)
                        {
                            driverRaceClassTransponders[0].IsPrimary = true;
                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponders[0]);
                        }
                    }

                    // Reloads the round so every entry picks up the changed GPS transponder data.
                    _scheduleViewModel.LoadRoundRaces();
                }
            }
        }

        public ICommand RemoveFromRaceCommand
        {
            get
            {
                if (_removeFromRaceCommand == null)
                {
                    _removeFromRaceCommand = new CommandStub();
                    _removeFromRaceCommand.OnExecuting += removeFromRaceCommand_OnExecuting;
                }

                return _removeFromRaceCommand;
            }
        }

        /// <summary>
        /// The schedule view model moves the entry out of its race and into the unseeded driver
        /// list. The boolean argument is passed through as false.
        /// </summary>
        private void removeFromRaceCommand_OnExecuting(object parameter)
        {
            _scheduleViewModel.MoveRaceEntryToUnseededDriverList(this, false);
        }

        public ICommand RemoveEventRegistrationCommand
        {
            get
            {
                if (_removeEventRegistrationCommand == null)
                {
                    _removeEventRegistrationCommand = new CommandStub();
                    _removeEventRegistrationCommand.OnExecuting += removeEventRegistrationCommand_OnExecuting;
                }

                return _removeEventRegistrationCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation, then marks the registration as not registered and saves it. If an
        /// event is selected, the entry list is queued for the cloud, and the schedule highlights
        /// the registration's new state. The race entry itself stays in the race.
        /// </summary>
        private void removeEventRegistrationCommand_OnExecuting(object parameter)
        {
            bool didUserConfirm = ScoringEngineGlobal.ShowYesNoWarningMessage("Remove Event Registration", $"Are you sure you want to remove {DisplayHelper.DriverNameDisplay(_driver)} from the event?  The driver will no longer be in TQ lists, and will not be placed into new rounds.");

            if (didUserConfirm)
            {
                EventRegistrationIsRegistered = false;

                ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

                if(ScoringEngineGlobal.SelectedEvent != null)
                {
                    CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
                }
                
                _scheduleViewModel.HighlightEventRegistrationIsRegisteredStatus(_eventRegistration.LID, _eventRegistration.IsRegistered);
            }
        }

        public ICommand AddEventRegistrationCommand
        {
            get
            {
                if (_addEventRegistrationCommand == null)
                {
                    _addEventRegistrationCommand = new CommandStub();
                    _addEventRegistrationCommand.OnExecuting += addEventRegistrationCommand_OnExecuting;
                }

                return _addEventRegistrationCommand;
            }
        }

        /// <summary>
        /// Checks the plan limit before registering again. The registered count plus one must not
        /// exceed the limit: with a limit of 10, nine registered passes (10 is not greater than 10)
        /// and ten registered is refused with a dialog.
        /// </summary>
        private void addEventRegistrationCommand_OnExecuting(object parameter)
        {
            int eventRegisteredCount = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent.LID).Where(x => x.IsRegistered == true).Count();

            if (eventRegisteredCount + 1 > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
            {
                PlanTypeHelper.ShowEventRegistrationNotAllowedDialog();
                return;
            }

            // The change is saved, queued for the cloud and highlighted, in the same order as the
            // remove command.
            EventRegistrationIsRegistered = true;

            ScoringEngineGlobal.DataManager.UpdateEventRegistration(_eventRegistration);

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);
            }

            _scheduleViewModel.HighlightEventRegistrationIsRegisteredStatus(_eventRegistration.LID, _eventRegistration.IsRegistered);
        }

        public ICommand DisqualifyCommand
        {
            get
            {
                if (_disqualifyCommand == null)
                {
                    _disqualifyCommand = new CommandStub();
                    _disqualifyCommand.OnExecuting += disqualifyCommand_OnExecuting;
                }

                return _disqualifyCommand;
            }
        }

        /// <summary>
        /// Refused while the race is running; the message points the user to the race screen. For a
        /// completed race the entry is saved through the disqualification helper, and positions,
        /// lap positions and points are recomputed. Otherwise the flag is saved directly. Both
        /// paths raise a race-edit event and then refresh the number colors.
        /// </summary>
        private void disqualifyCommand_OnExecuting(object parameter)
        {
            if (IsRaceRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Disqualify {DisplayHelper.DriverDisplay(true, false, false)}", $"You can not disqualify a {DisplayHelper.DriverDisplay(false, false, false)} from this screen while they are currently running the race.  Right-click the {DisplayHelper.DriverDisplay(false, false, false)} in the race screen to disqualify.");
                return;
            }

            if (IsComplete)
            {
                bool didUserConfirm = ScoringEngineGlobal.ShowYesNoWarningMessage("Disqualify Driver", $"Are you sure you want to disqualify {DisplayHelper.DriverNameDisplay(_driver)}?  Race and overall event results will also be recalculated.");

                if (didUserConfirm)
                {
                    // The flag is set before the helper runs, so the helper receives the entry
                    // already marked as disqualified.
                    IsDisqualified = true;

                    RaceHelper.UpdateRaceEntryToDisqualification(_raceEntry);

                    // The race-edit event is raised before the positions are recalculated. The
                    // recalculation then runs in order: entry positions, then lap positions, then
                    // points.
                    ScoringEngineGlobal.OnRaceEditChange(_raceEntry.RaceLID);

                    RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _raceEntry.RaceLID);
                    RaceHelper.UpdateRaceLapPositions(_raceEntry.RaceLID);
                    PointsHelper.UpdateRace(_raceEntry.RaceLID);

                    // PrimaryColor and SecondaryColor read IsDisqualified, so they are
                    // re-announced to switch the number to white on black.
                    RefreshNumberColoring();
                }
            }
            else
            {
                bool didUserConfirm = ScoringEngineGlobal.ShowYesNoWarningMessage($"Disqualify {DisplayHelper.DriverDisplay(true, false, false)}", $"Are you sure you want to disqualify {DisplayHelper.DriverNameDisplay(_driver)}? ");

                if (didUserConfirm)
                {
                    IsDisqualified = true;

                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

                    ScoringEngineGlobal.OnRaceEditChange(_raceEntry.RaceLID);

                    RefreshNumberColoring();
                }
            }
        }

        public ICommand UnDisqualifyCommand
        {
            get
            {
                if (_unDisqualifyCommand == null)
                {
                    _unDisqualifyCommand = new CommandStub();
                    _unDisqualifyCommand.OnExecuting += _unDisqualifyCommand_OnExecuting;
                }

                return _unDisqualifyCommand;
            }
        }

        /// <summary>
        /// Mirrors the disqualify flow. The completed-race path clears the flag, saves the entry
        /// directly, raises the race-edit event and recomputes positions and points. The other path
        /// only saves and raises the event.
        /// </summary>
        private void _unDisqualifyCommand_OnExecuting(object parameter)
        {
            if (IsRaceRunning == true)
            {
                ScoringEngineGlobal.ShowErrorMessage($"Un-Disqualify {DisplayHelper.DriverDisplay(true, false, false)}", $"You can not un-disqualify a {DisplayHelper.DriverDisplay(false, false, false)} from this screen while they are currently running the race.  Right-click the {DisplayHelper.DriverDisplay(false, false, false)} in the race screen to un-disqualify.");
                return;
            }

            if (IsComplete)
            {
                bool didUserConfirm = ScoringEngineGlobal.ShowYesNoWarningMessage("Un-Disqualify Driver", $"Are you sure you want to un-disqualify {DisplayHelper.DriverNameDisplay(_driver)}?  They will be given a result of 0/0:00.000 and event results will be recalculated.");

                if (didUserConfirm)
                {
                    // Clearing the flag makes the color properties fall back to the stored event
                    // number colors or the registration colors when they are re-read below.
                    IsDisqualified = false;

                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

                    ScoringEngineGlobal.OnRaceEditChange(_raceEntry.RaceLID);

                    RaceHelper.UpdateRaceEntryPositions(ScoringEngineGlobal.SelectedEvent.LID, _raceEntry.RaceLID);
                    RaceHelper.UpdateRaceLapPositions(_raceEntry.RaceLID);
                    PointsHelper.UpdateRace(_raceEntry.RaceLID);

                    RefreshNumberColoring();
                }
            }
            else
            {
                bool didUserConfirm = ScoringEngineGlobal.ShowYesNoWarningMessage("Un-Disqualify Driver", $"Are you sure you want to un-disqualify {DisplayHelper.DriverNameDisplay(_driver)}? ");

                if (didUserConfirm)
                {
                    IsDisqualified = false;

                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry);

                    ScoringEngineGlobal.OnRaceEditChange(_raceEntry.RaceLID);

                    RefreshNumberColoring();
                }
            }
        }

        /// <summary>
        /// Offers car numbers from 1 through 20 that no entry in the race's collection holds yet.
        /// For example, if entries use 1, 2 and 5, the list is 3, 4 and 6 through 20, which is 17
        /// numbers. Each choice is wrapped with this entry so selecting it can assign the number
        /// here.
        /// </summary>
        private List<ScheduleCarNumberViewModel> GetAvailableCarNumbers()
        {
            List<ScheduleCarNumberViewModel> scheduleCarNumberViewModels = new List<ScheduleCarNumberViewModel>();

            // The range of 1 to 20 is fixed here, so races never offer a number above 20 from this
            // list.
            for (long i = 1; i <= 20; i++)
            {
                if (_scheduleRaceViewModel.ScheduleRaceEntryViewModels.Where(x => x.CarNumber == i).Any() == false)
                {
                    ScheduleCarNumberViewModel scheduleCarNumberViewModel = new ScheduleCarNumberViewModel(i, this);
                    scheduleCarNumberViewModels.Add(scheduleCarNumberViewModel);
                }
            }

            return scheduleCarNumberViewModels;
        }

        /// <summary>
        /// Re-announces the two number color properties, whose values depend on the
        /// disqualification flag and on race state.
        /// </summary>
        private void RefreshNumberColoring()
        {
            NotifyPropertyChanged("PrimaryColor");
            NotifyPropertyChanged("SecondaryColor");
        }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The IDataErrorInfo indexer. It delegates every property name to ValidateProperty, which
        /// currently returns an empty string for all of them.
        /// </summary>
        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
