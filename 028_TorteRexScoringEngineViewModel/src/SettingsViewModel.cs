/*
 * Exposes the scoring engine's settings to a bound view, mostly as pass-through properties whose
 * values live in ScoringEngineGlobal rather than in fields of this object. Each such getter reads
 * one ScoringEngineGlobal member. Each setter writes that member only when the new value differs,
 * then calls NotifyPropertyChanged with the property's own name so bound controls refresh. A few
 * read-only properties are computed on every read from PlanTypeHelper or AccountOverrideHelper and
 * raise no notification here. The language property is the exception to the pattern: it reads the
 * current UI culture but stores a new CultureInfo into ScoringEngineGlobal. The private fields
 * hold SMS, printer, transponder-rental and command state alongside these settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Member Variables

        //
        // SMS
        //
        private int _smsCreditsAvailable;
        /// <summary>
        /// Kept as one string rather than a collection, unlike the printer list below.
        /// </summary>
        private string _smsCellPhoneNumberList;
        private string _smsMessage;

        //
        // Printers
        //
        private ObservableCollection<string> _printerList;

        //
        // Transponder Rentals
        //
        private DateTime _transponderRentalsUsedReportFromPCDateTime;
        /// <summary>
        /// DateTime is a value type, so this field and the From field above start as
        /// DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _transponderRentalsUsedReportToPCDateTime;

        private string _transponderRentalImportFilePath;

        /// <summary>
        /// Uses the TimingEngine TransponderType enum; as a value-type field it starts at that
        /// enum's zero value until assigned.
        /// </summary>
        private TransponderType _transponderRentalTransponderType;
        private TransponderRentalColor _transponderRentalColor;
        private bool _transponderRentalNumberFocus;
        private string _transponderRentalNumber;

        private bool _isImportingTransponderRentals;

        private string _transponderRentalTransponderNumber;

        /// <summary>
        /// ObservableCollection raises collection-change events itself, so a view bound to it sees
        /// items added or removed without a property-changed notification for the field.
        /// </summary>
        private ObservableCollection<TransponderRentalViewModel> _transponderRentalViewModels;
        /// <summary>
        /// A reference-type field, so it starts as null until assigned.
        /// </summary>
        private TransponderRentalViewModel _selectedTransponderRentalViewModel;

        #endregion

        #region Commands


        //
        // Printers
        //

        // 
        // Practice Sounds & Announcements
        // 




        private CommandStub _practiceSoundsInvalidLapOpenDialog;

        /// <summary>
        /// Sound slots are declared in pairs, an OpenDialog command and a PreviewSound command, so
        /// adding a slot means declaring both fields.
        /// </summary>
        private CommandStub _practiceSoundsInvalidLapPreviewSound;

        private CommandStub _practiceSoundsJokerLaneCrossedOpenDialog;

        private CommandStub _practiceSoundsJokerLaneCrossedPreviewSound;

        private CommandStub _practiceSoundsGPSSpeedDisqualifyOpenDialog;

        private CommandStub _practiceSoundsGPSSpeedDisqualifyPreviewSound;

        //
        // RACE SOUNDS & ANNOUNCEMENT
        //
        private CommandStub _raceSoundsCountdownToStartOpenDialog;

        private CommandStub _raceSoundsCountdownToStartPreviewSound;

        private CommandStub _raceSoundsStartOfRaceOpenDialog;

        private CommandStub _raceSoundsStartOfRacePreviewSound;

        private CommandStub _raceSoundsLapCrossedOpenDialog;

        private CommandStub _raceSoundsLapCrossedPreviewSound;

        private CommandStub _raceSoundsLapCrossedAsLeaderOpenDialog;

        private CommandStub _raceSoundsLapCrossedAsLeaderPreviewSound;

        private CommandStub _raceSoundsLapCrossedAsLeaderWithTQOpenDialog;

        private CommandStub _raceSoundsLapCrossedAsLeaderWithTQPreviewSound;

        private CommandStub _raceSoundsDecoderNumberCrossedOpenDialog;

        private CommandStub _raceSoundsDecoderNumberCrossedPreviewSound;

        private CommandStub _raceSoundsPhotocellDetectedOpenDialog;

        private CommandStub _raceSoundsPhotocellDetectedPreviewSound;

        private CommandStub _raceSoundsUnknownTransponderOpenDialog;

        private CommandStub _raceSoundsUnknownTransponderPreviewSound;

        private CommandStub _raceSoundsInvalidLapOpenDialog;

        private CommandStub _raceSoundsInvalidLapPreviewSound;

        private CommandStub _raceSoundsJokerLaneCrossedOpenDialog;

        private CommandStub _raceSoundsJokerLaneCrossedPreviewSound;

        private CommandStub _raceSoundsGPSSpeedDisqualifyOpenDialog;

        private CommandStub _raceSoundsGPSSpeedDisqualifyPreviewSound;

        private CommandStub _raceSoundsGreenFlagOpenDialog;

        private CommandStub _raceSoundsGreenFlagPreviewSound;

        private CommandStub _raceSoundsYellowFlagOpenDialog;

        private CommandStub _raceSoundsYellowFlagPreviewSound;

        private CommandStub _raceSoundsRedFlagOpenDialog;

        private CommandStub _raceSoundsRedFlagPreviewSound;

        private CommandStub _raceSoundsEndOfTheRaceOpenDialog;

        private CommandStub _raceSoundsEndOfTheRacePreviewSound;

        private CommandStub _customSounds1OpenDialog;
        /// <summary>
        /// The three custom sound slots follow the same OpenDialog/PreviewSound pairing as the
        /// practice and race sounds, one pair per slot number.
        /// </summary>
        private CommandStub _customSounds1PreviewSound;

        private CommandStub _customSounds2OpenDialog;
        private CommandStub _customSounds2PreviewSound;

        private CommandStub _customSounds3OpenDialog;
        private CommandStub _customSounds3PreviewSound;

        /// <summary>
        /// Declared once rather than per slot, alongside all the per-slot PreviewSound commands
        /// above.
        /// </summary>
        private CommandStub _stopPreviewSound;

        //
        // ANNOUNCER PREVIEWS
        //
        private CommandStub _previewAnnouncerCommand;

        // Practice
        private CommandStub _practiceControlledPracticeChangesAnnouncedPreviewSound;

        /// <summary>
        /// Announcer preview commands come singly, each a PreviewSound with no OpenDialog partner,
        /// unlike the sound slots above.
        /// </summary>
        private CommandStub _practiceControlledPracticeMinutesRemainingAnnouncedPreviewSound;
        private CommandStub _practiceControlledPracticeAnnounceFifteenSecondIntervalsPreviewSound;
        private CommandStub _practiceDriverCheckInAnnouncedPreviewSound;
        private CommandStub _practiceDriverAnnouncedEachLapPreviewSound;
        private CommandStub _practicePracticeTimesAnnouncedPreviewSound;
        private CommandStub _practiceOnlyTenthOfSecondAnnouncedPreviewSound;
        private CommandStub _practiceAnnounceSpeedTrapPreviewSound;
        private CommandStub _practiceJokerLaneAnnouncementTypePreviewSound;
        private CommandStub _practiceDriverAnnouncedOnFinishPreviewSound;

        // Race
        private CommandStub _raceInformationAnnouncedPreviewSound;

        /// <summary>
        /// The race announcer previews follow the same single-command pattern as the practice ones.
        /// </summary>
        private CommandStub _raceInformationRaceOrderAnnouncedPreviewSound;
        private CommandStub _raceDriverCheckInAnnouncedPreviewSound;
        private CommandStub _raceStartInitialCountdownTimeAnnouncedPreviewSound;
        private CommandStub _raceStartCountdownMinutesAnnouncedPreviewSound;
        private CommandStub _raceStartCountdownAnnounceFifteenSecondIntervalsPreviewSound;
        private CommandStub _raceStartCountdownAnnounceLessThanFiveSecondsPreviewSound;
        private CommandStub _raceUnknownTransponderAnnouncedEachLapPreviewSound;
        private CommandStub _raceDriverAnnouncedEachLapPreviewSound;
        private CommandStub _raceDriverAnnouncedEachLapWhenLapInvalidPreviewSound;
        private CommandStub _raceLapTimeAnnouncedEachLapPreviewSound;
        private CommandStub _raceDriverFinalLapAnnouncedPreviewSound;
        private CommandStub _raceLapPositionAnnouncedEachLapPreviewSound;
        private CommandStub _raceAnnounceSpeedTrapPreviewSound;
        private CommandStub _raceJokerLaneAnnouncementTypePreviewSound;
        private CommandStub _raceTopDriversAnnouncedPreviewSound;
        private CommandStub _raceTopDriversAnnouncedWithPacePreviewSound;

        private CommandStub _raceTopDriversAnnouncedWithLapCountPreviewSound;

        private CommandStub _raceTopDriversAnnouncedWithLapsLeftPreviewSound;

        private CommandStub _raceLapTrafficAnnouncedTypePreviewSound;

        private CommandStub _raceOverallFinalLapAnnouncedPreviewSound;
        private CommandStub _raceDriverAnnouncedOnFinishPreviewSound;
        private CommandStub _raceFinishingTimesAnnouncedPreviewSound;
        private CommandStub _raceClockMinutesRemainingPreviewSound;
        private CommandStub _raceClockAnnounceFifteenSecondIntervalsPreviewSound;
        private CommandStub _raceDriversFinishedAnnouncedPreviewSound;
        private CommandStub _raceCompleteAnnouncedPreviewSound;

        /// <summary>
        /// Numbered 1 to 3 like the custom sound slots, but with only a preview command each.
        /// </summary>
        private CommandStub _customAnnouncement1PreviewSound;
        private CommandStub _customAnnouncement2PreviewSound;
        private CommandStub _customAnnouncement3PreviewSound;

        
        //
        // Transponder Rentals
        //
        private CommandStub _viewTransponderRentalsUsedCommand;

        /// <summary>
        /// The rental file path, the dialog command and the import command are separate members;
        /// the path is held in _transponderRentalImportFilePath.
        /// </summary>
        private CommandStub _transponderRentalImportFileOpenDialogCommand;
        private CommandStub _transponderRentalImportFileCommand;

        private CommandStub _transponderRentalOpenTemplatesFolderCommand;

        private CommandStub _transponderRentalImportCommand;
        private CommandStub _transponderRentalAddCommand;
        private CommandStub _transponderRentalDeleteCommand;
        private CommandStub _transponderRentalDeleteAllCommand;

        #endregion

        #region Properties

        //
        // Language
        //
        public string SelectedCultureInfoString
        {
            // Reports the name of the thread's current UI culture, for example "en-US", rather
            // than reading ScoringEngineGlobal.CultureInfo back, so what the view shows comes from
            // CultureInfo.CurrentUICulture.
            get
            {
                return CultureInfo.CurrentUICulture.Name;
            }
            set
            {
                // Culture names are compared as plain strings, which is case-sensitive: with a
                // current name of "en-US", setting "en-US" does nothing, while "EN-us" passes this
                // test, builds a new CultureInfo and raises the notification.
                if(CultureInfo.CurrentUICulture.Name != value)
                {
                    // The CultureInfo constructor throws for a null name and for a name the system
                    // does not recognise, so a bad value leaves this setter before anything is
                    // stored or notified.
                    ScoringEngineGlobal.CultureInfo = new CultureInfo(value);

                    // The literal must match the property name exactly, because bindings look up
                    // the changed property by this string; renaming the property without editing
                    // the literal leaves the view stale.
                    NotifyPropertyChanged("SelectedCultureInfoString");
                }
            }
        }

        //
        // Miscellaneous
        //
        public bool ApplySmartCapitalization
        {
            // Reads straight from ScoringEngineGlobal on every call, so there is no copy in this
            // object that could fall out of step with the stored setting.
            get
            {
                return ScoringEngineGlobal.ApplySmartCapitalization;
            }
            set
            {
                // The equality guard skips both the store and the notification when the value is
                // unchanged, so a two-way binding that writes back the same value does not fire
                // PropertyChanged again.
                if(ScoringEngineGlobal.ApplySmartCapitalization != value)
                {
                    // Storing before notifying matters: PropertyChanged handlers read the property
                    // back through the getter, which reads ScoringEngineGlobal, so the new value
                    // must already be there when the event fires.
                    ScoringEngineGlobal.ApplySmartCapitalization = value;

                    NotifyPropertyChanged("ApplySmartCapitalization");
                }
            }
        }
        
        //
        // Race Format
        //
        public SwitchRoundBehavior SwitchRoundBehavior
        {
            // The property has the same name as its enum type, which C# allows; the getter and
            // setter go through ScoringEngineGlobal for the stored value.
            get
            {
                return ScoringEngineGlobal.SwitchRoundBehavior;
            }
            set
            {
                // Enum values are compared with !=, and any value of the enum's underlying type,
                // including one with no named member, is stored unchecked.
                if(ScoringEngineGlobal.SwitchRoundBehavior != value)
                {
                    ScoringEngineGlobal.SwitchRoundBehavior = value;

                    NotifyPropertyChanged("SwitchRoundBehavior");
                }
            }
        }

        public DragLaneType DragLaneType
        {
            get
            {
                return ScoringEngineGlobal.DragLaneType;
            }
            set
            {
                // Nothing here ties DragLaneType to SwitchRoundBehavior; each is stored and
                // notified on its own.
                if(ScoringEngineGlobal.DragLaneType != value)
                {
                    ScoringEngineGlobal.DragLaneType = value;

                    NotifyPropertyChanged("DragLaneType");
                }
            }
        }
        
        //
        // Driver Name
        //
        public DriverDisplayType DriverDisplayType
        {
            get
            {
                return ScoringEngineGlobal.DriverDisplayType;
            }
            set
            {
                // Raises only "DriverDisplayType"; no other property in this class reads the
                // driver display type, so no further notification is needed here.
                if (ScoringEngineGlobal.DriverDisplayType != value)
                {
                    ScoringEngineGlobal.DriverDisplayType = value;

                    NotifyPropertyChanged("DriverDisplayType");
                }
            }
        }

        //
        // Vehicle Type
        //
        public VehicleType VehicleType
        {
            get
            {
                return ScoringEngineGlobal.VehicleType;
            }
            set
            {
                // VehicleType follows the same guard, store, notify order as the other settings,
                // with no range check on the enum.
                if (ScoringEngineGlobal.VehicleType != value)
                {
                    ScoringEngineGlobal.VehicleType = value;

                    NotifyPropertyChanged("VehicleType");
                }
            }
        }

        public bool IsTeamNameVisible
        {
            // Read-only and derived: the result is whatever
            // AccountOverrideHelper.IsTeamNameAvailable returns for ScoringEngineGlobal.UserName,
            // worked out again on every read.
            get
            {
                // No setter and no NotifyPropertyChanged call in this class refer to this
                // property, so a bound view reads it when the binding evaluates and gets no notice
                // from this class if UserName changes later.
                return AccountOverrideHelper.IsTeamNameAvailable(ScoringEngineGlobal.UserName);
            }
        }

        //
        // Name Display Order
        //
        public NameDisplayOrder NameDisplayOrder
        {
            get
            {
                return ScoringEngineGlobal.NameDisplayOrder;
            }
            set
            {
                // Name display order is stored as one enum value; this setter does not reformat
                // names already shown anywhere, it only stores and notifies.
                if (ScoringEngineGlobal.NameDisplayOrder != value)
                {
                    ScoringEngineGlobal.NameDisplayOrder = value;

                    NotifyPropertyChanged("NameDisplayOrder");
                }
            }
        }

        //
        // Series Naming
        //
        #region Practice

        public string PracticeRoundName
        {
            get
            {
                // Round names and abbreviations are plain strings stored in ScoringEngineGlobal;
                // this setter does not trim them, limit their length or reject null.
                return ScoringEngineGlobal.PracticeRoundName;
            }
            set
            {
                // String != compares ordinally and handles null: setting null over a stored null
                // changes nothing, while setting null over a stored name stores null and notifies.
                if (ScoringEngineGlobal.PracticeRoundName != value)
                {
                    ScoringEngineGlobal.PracticeRoundName = value;

                    NotifyPropertyChanged("PracticeRoundName");
                }
            }
        }

        public string PracticeRoundAbbreviation
        {
            get
            {
                // Name and abbreviation are independent settings; changing the name does not
                // derive or update the abbreviation.
                return ScoringEngineGlobal.PracticeRoundAbbreviation;
            }
            set
            {
                // A case-only edit such as "Prac" to "PRAC" counts as a change here, so it is
                // stored and notified.
                if (ScoringEngineGlobal.PracticeRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.PracticeRoundAbbreviation = value;

                    NotifyPropertyChanged("PracticeRoundAbbreviation");
                }
            }
        }

        #endregion

        #region Seeding

        public string SeedingRoundName
        {
            get
            {
                // Each round type keeps a name/abbreviation pair; the seeding pair reads and
                // writes its own two ScoringEngineGlobal members exactly as the practice pair
                // does.
                return ScoringEngineGlobal.SeedingRoundName;
            }
            set
            {
                if (ScoringEngineGlobal.SeedingRoundName != value)
                {
                    ScoringEngineGlobal.SeedingRoundName = value;

                    NotifyPropertyChanged("SeedingRoundName");
                }
            }
        }

        public string SeedingRoundAbbreviation
        {
            get
            {
                return ScoringEngineGlobal.SeedingRoundAbbreviation;
            }
            set
            {
                // Nothing here makes abbreviations unique across round types, so two rounds may be
                // given the same abbreviation.
                if (ScoringEngineGlobal.SeedingRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.SeedingRoundAbbreviation = value;

                    NotifyPropertyChanged("SeedingRoundAbbreviation");
                }
            }
        }

        #endregion

        #region Qualifying

        public string QualifyingRoundName
        {
            get
            {
                // The qualifying name is stored as given, including leading or trailing spaces.
                return ScoringEngineGlobal.QualifyingRoundName;
            }
            set
            {
                if (ScoringEngineGlobal.QualifyingRoundName != value)
                {
                    ScoringEngineGlobal.QualifyingRoundName = value;

                    NotifyPropertyChanged("QualifyingRoundName");
                }
            }
        }

        public string QualifyingRoundAbbreviation
        {
            get
            {
                return ScoringEngineGlobal.QualifyingRoundAbbreviation;
            }
            set
            {
                // Same ordinal string guard as the other abbreviations; only a differing value
                // reaches ScoringEngineGlobal.
                if (ScoringEngineGlobal.QualifyingRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.QualifyingRoundAbbreviation = value;

                    NotifyPropertyChanged("QualifyingRoundAbbreviation");
                }
            }
        }

        #endregion

        #region Super Pole

        public string SuperPoleRoundName
        {
            get
            {
                return ScoringEngineGlobal.SuperPoleRoundName;
            }
            set
            {
                // Super pole names use their own ScoringEngineGlobal member, so editing them
                // leaves every other round name unchanged.
                if (ScoringEngineGlobal.SuperPoleRoundName != value)
                {
                    ScoringEngineGlobal.SuperPoleRoundName = value;

                    NotifyPropertyChanged("SuperPoleRoundName");
                }
            }
        }

        public string SuperPoleRoundAbbreviation
        {
            get
            {
                return ScoringEngineGlobal.SuperPoleRoundAbbreviation;
            }
            set
            {
                if (ScoringEngineGlobal.SuperPoleRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.SuperPoleRoundAbbreviation = value;

                    // Each notification literal is typed out by hand; a typo here would still
                    // compile but the view would not refresh this field.
                    NotifyPropertyChanged("SuperPoleRoundAbbreviation");
                }
            }
        }

        #endregion

        #region Last Chance Qualifier
        public string LastChanceQualifierRoundName
        {
            get
            {
                return ScoringEngineGlobal.LastChanceQualifierRoundName;
            }
            set
            {
                // The last chance qualifier pair follows the same compare, store, notify order as
                // every other round pair.
                if (ScoringEngineGlobal.LastChanceQualifierRoundName != value)
                {
                    ScoringEngineGlobal.LastChanceQualifierRoundName = value;

                    NotifyPropertyChanged("LastChanceQualifierRoundName");
                }
            }
        }

        public string LastChanceQualifierRoundAbbreviation
        {
            get
            {
                return ScoringEngineGlobal.LastChanceQualifierRoundAbbreviation;
            }
            set
            {
                if (ScoringEngineGlobal.LastChanceQualifierRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.LastChanceQualifierRoundAbbreviation = value;

                    // This is the longest notification literal in the class and must match the
                    // property name character for character.
                    NotifyPropertyChanged("LastChanceQualifierRoundAbbreviation");
                }
            }
        }
        #endregion

        #region Main

        public string MainRoundName
        {
            get
            {
                return ScoringEngineGlobal.MainRoundName;
            }
            set
            {
                // The main round name goes through the same setter pattern; no round name is
                // checked against another.
                if (ScoringEngineGlobal.MainRoundName != value)
                {
                    ScoringEngineGlobal.MainRoundName = value;

                    NotifyPropertyChanged("MainRoundName");
                }
            }
        }

        public string MainRoundAbbreviation
        {
            get
            {
                return ScoringEngineGlobal.MainRoundAbbreviation;
            }
            set
            {
                // Setting the abbreviation does not touch MainRoundName, and the reverse holds for
                // the name setter above.
                if (ScoringEngineGlobal.MainRoundAbbreviation != value)
                {
                    ScoringEngineGlobal.MainRoundAbbreviation = value;

                    NotifyPropertyChanged("MainRoundAbbreviation");
                }
            }
        }
        #endregion

        //
        // Ladder Race Format
        //
        public LadderMainDisplayType LadderMainDisplayType
        {
            get
            {
                return ScoringEngineGlobal.LadderMainDisplayType;
            }
            set
            {
                // The ladder display type is an enum stored as given; this setter does not consult
                // the race format settings above.
                if (ScoringEngineGlobal.LadderMainDisplayType != value)
                {
                    ScoringEngineGlobal.LadderMainDisplayType = value;

                    NotifyPropertyChanged("LadderMainDisplayType");
                }
            }
        }

        //
        // Date and Time
        //
        public DateDisplayType DateDisplayType
        {
            get
            {
                return ScoringEngineGlobal.DateDisplayType;
            }
            set
            {
                // Date and time formats are separate settings; picking a date format does not
                // change TimeDisplayType, nor the reverse.
                if (ScoringEngineGlobal.DateDisplayType != value)
                {
                    ScoringEngineGlobal.DateDisplayType = value;

                    NotifyPropertyChanged("DateDisplayType");
                }
            }
        }

        public TimeDisplayType TimeDisplayType
        {
            get
            {
                return ScoringEngineGlobal.TimeDisplayType;
            }
            set
            {
                // Time display uses its own ScoringEngineGlobal member, independent of
                // DateDisplayType.
                if (ScoringEngineGlobal.TimeDisplayType != value)
                {
                    ScoringEngineGlobal.TimeDisplayType = value;

                    NotifyPropertyChanged("TimeDisplayType");
                }
            }
        }

        public TemperatureDisplayType TemperatureDisplayType
        {
            get
            {
                return ScoringEngineGlobal.TemperatureDisplayType;
            }
            set
            {
                // Temperature display is stored apart from MeasurementUnitType, so the two can be
                // set to differing systems.
                if (ScoringEngineGlobal.TemperatureDisplayType != value)
                {
                    ScoringEngineGlobal.TemperatureDisplayType = value;

                    NotifyPropertyChanged("TemperatureDisplayType");
                }
            }
        }
        public MeasurementUnitType MeasurementUnitType
        {
            get
            {
                return ScoringEngineGlobal.MeasurementUnitType;
            }
            set
            {
                // This setter stores only the unit choice and converts no values; it raises only
                // "MeasurementUnitType".
                if (ScoringEngineGlobal.MeasurementUnitType != value)
                {
                    ScoringEngineGlobal.MeasurementUnitType = value;

                    NotifyPropertyChanged("MeasurementUnitType");
                }
            }
        }

        //
        // Driver Setup
        //
        public bool IsClearDuplicateTransponderNumbersWhenAddingNew
        {
            get
            {
                return ScoringEngineGlobal.IsClearDuplicateTransponderNumbersWhenAddingNew;
            }
            set
            {
                // Clearing duplicates and prompting before clearing are two separate flags; this
                // setter changes only the clearing one.
                if (ScoringEngineGlobal.IsClearDuplicateTransponderNumbersWhenAddingNew != value)
                {
                    ScoringEngineGlobal.IsClearDuplicateTransponderNumbersWhenAddingNew = value;

                    NotifyPropertyChanged("IsClearDuplicateTransponderNumbersWhenAddingNew");
                }
            }
        }
        public bool IsPromptBeforeClearingDuplicateTransponderNumbers
        {
            get
            {
                return ScoringEngineGlobal.IsPromptBeforeClearingDuplicateTransponderNumbers;
            }
            set
            {
                // Independent of the clearing flag above: this prompt flag can be true while
                // clearing is off, and neither setter changes the other.
                if (ScoringEngineGlobal.IsPromptBeforeClearingDuplicateTransponderNumbers != value)
                {
                    ScoringEngineGlobal.IsPromptBeforeClearingDuplicateTransponderNumbers = value;

                    NotifyPropertyChanged("IsPromptBeforeClearingDuplicateTransponderNumbers");
                }
            }
        }

        //
        // Race
        //
        public bool IsStartNextRaceVisible
        {
            get
            {
                return ScoringEngineGlobal.IsStartNextRaceVisible;
            }
            set
            {
                // A visibility flag stored like every other setting; no race state is checked
                // before it changes.
                if(ScoringEngineGlobal.IsStartNextRaceVisible != value)
                {
                    ScoringEngineGlobal.IsStartNextRaceVisible = value;

                    NotifyPropertyChanged("IsStartNextRaceVisible");
                }
            }
        }
        public bool IsOneKeyManualNumbersAllowedOnRaceScreen
        {
            get
            {
                return ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen;
            }
            set
            {
                // The one-key numbers option and the numpad option below are separate flags, so
                // both may be on or off at once.
                if (ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen != value)
                {
                    ScoringEngineGlobal.IsOneKeyManualNumbersAllowedOnRaceScreen = value;

                    NotifyPropertyChanged("IsOneKeyManualNumbersAllowedOnRaceScreen");
                }
            }
        }
        public bool IsOneKeyManualNumPadAllowedOnRaceScreen
        {
            get
            {
                return ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen;
            }
            set
            {
                // Setting the numpad flag does not clear IsOneKeyManualNumbersAllowedOnRaceScreen,
                // nor the reverse.
                if (ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen != value)
                {
                    ScoringEngineGlobal.IsOneKeyManualNumPadAllowedOnRaceScreen = value;

                    NotifyPropertyChanged("IsOneKeyManualNumPadAllowedOnRaceScreen");
                }
            }
        }

        //
        // Hardware
        //
        public bool IsFlagOptionsAvailable
        {
            // Read-only and not stored: it is worked out again from PlanTypeHelper on every read,
            // and this class raises no notification for it.
            get
            {
                // Returns false when flag options are both available and always used; otherwise
                // the availability result passes through, so available and not always used gives
                // true, while unavailable gives false whatever IsFlagOptionsAlwaysUsed returns.
                if (PlanTypeHelper.IsFlagOptionsAvailable() && PlanTypeHelper.IsFlagOptionsAlwaysUsed())
                {
                    return false;
                }

                // When IsFlagOptionsAvailable returned false above, the && short-circuits,
                // IsFlagOptionsAlwaysUsed is never called, and this second availability call
                // decides the result.
                return PlanTypeHelper.IsFlagOptionsAvailable();
            }
        }
        public bool IsFlagOptionsVisible
        {
            get
            {
                return ScoringEngineGlobal.IsFlagOptionsVisible;
            }
            set
            {
                // Stored apart from IsFlagOptionsAvailable; this setter accepts true even when
                // availability is false, since nothing here consults PlanTypeHelper.
                if(ScoringEngineGlobal.IsFlagOptionsVisible != value)
                {
                    ScoringEngineGlobal.IsFlagOptionsVisible = value;

                    NotifyPropertyChanged("IsFlagOptionsVisible");
                }
            }
        }

        public bool IsLightOptionsAvailable
        {
            get
            {
                // Unlike the flag version, light availability is returned as-is, with no
                // always-used case that turns it to false.
                return PlanTypeHelper.IsLightOptionsAvailable();
            }
        }
        public bool IsStartLightForAllLanes
        {
            get
            {
                return ScoringEngineGlobal.IsStartLightForAllLanes;
            }
            set
            {
                // The start-light settings are stored whether or not IsLightOptionsAvailable is
                // true; this setter does not check it.
                if(ScoringEngineGlobal.IsStartLightForAllLanes != value)
                {
                    ScoringEngineGlobal.IsStartLightForAllLanes = value;

                    NotifyPropertyChanged("IsStartLightForAllLanes");
                }
            }
        }
        public LightType StartLightType
        {
            get
            {
                return ScoringEngineGlobal.StartLightType;
            }
            set
            {
                // The light type enum goes through the usual guard and is stored without a range
                // check.
                if(ScoringEngineGlobal.StartLightType != value)
                {
                    ScoringEngineGlobal.StartLightType = value;

                    NotifyPropertyChanged("StartLightType");
                }
            }
        }

        //
        // Permanent Number Graphics
        //
        public bool IsPermanentNumberGraphicsShown
        {
            get
            {
                return ScoringEngineGlobal.IsPermanentNumberGraphicsShown;
            }
            set
            {
                // A single flag in ScoringEngineGlobal; the same stored value is read back through
                // this getter.
                if (ScoringEngineGlobal.IsPermanentNumberGraphicsShown != value)
                {
                    ScoringEngineGlobal.IsPermanentNumberGraphicsShown = value;

                    NotifyPropertyChanged("IsPermanentNumberGraphicsShown");
                }
            }
        }

        //
        // Lineups
        //
        public bool IsDriverCountryFlagsAndAbbreviations
        {
            get
            {
                return ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations;
            }
            set
            {
                // Country flags and abbreviations share one flag; there is no separate switch for
                // each here.
                if (ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations != value)
                {
                    ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations = value;

                    NotifyPropertyChanged("IsDriverCountryFlagsAndAbbreviations");
                }
            }
        }
        public LineupReportType LineupReportType
        {
            get
            {
                return ScoringEngineGlobal.LineupReportType;
            }
            set
            {
                // The lineup report type is an enum stored as given and notified under
                // "LineupReportType".
                if(ScoringEngineGlobal.LineupReportType != value)
                {
                    ScoringEngineGlobal.LineupReportType = value;

                    NotifyPropertyChanged("LineupReportType");
                }
            }
        }
        public bool IsGridRowVisibleOnLineups
        {
            get
            {
                return ScoringEngineGlobal.IsGridRowVisibleOnLineups;
            }
            set
            {
                // The grid row flag belongs to lineups only; staging has no matching member in
                // this class.
                if (ScoringEngineGlobal.IsGridRowVisibleOnLineups != value)
                {
                    ScoringEngineGlobal.IsGridRowVisibleOnLineups = value;

                    NotifyPropertyChanged("IsGridRowVisibleOnLineups");
                }
            }
        }
        public bool IsRaceClassVisibleOnLineups
        {
            get
            {
                return ScoringEngineGlobal.IsRaceClassVisibleOnLineups;
            }
            set
            {
                // Lineups and staging keep separate race-class visibility flags, this one and
                // IsRaceClassVisibleOnStaging, each under its own ScoringEngineGlobal member.
                if(ScoringEngineGlobal.IsRaceClassVisibleOnLineups != value)
                {
                    ScoringEngineGlobal.IsRaceClassVisibleOnLineups = value;

                    NotifyPropertyChanged("IsRaceClassVisibleOnLineups");
                }
            }
        }
        public TransponderType TransponderTypeShownOnLineupsCondensed
        {
            get
            {
                return ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed;
            }
            set
            {
                // Uses the same TransponderType enum as _transponderRentalTransponderType, but the
                // two are separate values and this setter does not touch the field.
                if(ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed != value)
                {
                    ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed = value;

                    NotifyPropertyChanged("TransponderTypeShownOnLineupsCondensed");
                }
            }
        }
        public bool IsEventRegistrationSummaryOnLineups
        {
            get
            {
                return ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups;
            }
            set
            {
                // The registration summary flag is stored and notified on its own, apart from the
                // other lineup options.
                if (ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups != value)
                {
                    ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups = value;

                    NotifyPropertyChanged("IsEventRegistrationSummaryOnLineups");
                }
            }
        }
        public bool IsDetailedTimeTableTimesOnLineups
        {
            get
            {
                return ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups;
            }
            set
            {
                // Detailed time-table times are set separately for lineups and staging; this is
                // the lineup flag.
                if (ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups != value)
                {
                    ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups = value;

                    NotifyPropertyChanged("IsDetailedTimeTableTimesOnLineups");
                }
            }
        }

        //
        // Staging
        //
        public StagingReportType StagingReportType
        {
            get
            {
                return ScoringEngineGlobal.StagingReportType;
            }
            set
            {
                // Staging report type is independent of LineupReportType and uses its own enum.
                if (ScoringEngineGlobal.StagingReportType != value)
                {
                    ScoringEngineGlobal.StagingReportType = value;

                    NotifyPropertyChanged("StagingReportType");
                }
            }
        }
        public bool IsRaceClassVisibleOnStaging
        {
            get
            {
                return ScoringEngineGlobal.IsRaceClassVisibleOnStaging;
            }
            set
            {
                // Staging's race-class flag, kept apart from IsRaceClassVisibleOnLineups.
                if (ScoringEngineGlobal.IsRaceClassVisibleOnStaging != value)
                {
                    ScoringEngineGlobal.IsRaceClassVisibleOnStaging = value;

                    NotifyPropertyChanged("IsRaceClassVisibleOnStaging");
                }
            }
        }
        public bool IsDriverNameVisibleOnStaging
        {
            get
            {
                return ScoringEngineGlobal.IsDriverNameVisibleOnStaging;
            }
            set
            {
                // Driver name visibility exists for staging only in this class; the same guard,
                // store, notify steps apply.
                if (ScoringEngineGlobal.IsDriverNameVisibleOnStaging != value)
                {
                    ScoringEngineGlobal.IsDriverNameVisibleOnStaging = value;

                    NotifyPropertyChanged("IsDriverNameVisibleOnStaging");
                }
            }
        }
        public bool IsDetailedTimeTableTimesOnStaging
        {
            get
            {
                return ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging;
            }
            set
            {
                // The staging counterpart of IsDetailedTimeTableTimesOnLineups; setting one leaves
                // the other unchanged.
                if (ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging != value)
                {
                    ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging = value;

                    NotifyPropertyChanged("IsDetailedTimeTableTimesOnStaging");
                }
            }
        }

        //
        // Race Results
        //
        public bool IsRaceResultSplitPerClass
        {
            get
            {
                return ScoringEngineGlobal.IsRaceResultSplitPerClass;
            }
            set
            {
                // Splitting results per class is a plain flag; this setter does not recompute any
                // results, it only stores and notifies.
                if (ScoringEngineGlobal.IsRaceResultSplitPerClass != value)
                {
                    ScoringEngineGlobal.IsRaceResultSplitPerClass = value;

                    NotifyPropertyChanged("IsRaceResultSplitPerClass");
                }
            }
        }
        public StatisticType RaceResultColumn1StatisticType
        {
            get
            {
                return ScoringEngineGlobal.RaceResultColumn1StatisticType;
            }
            set
            {
                // Four column settings hold one StatisticType each and are independent, so the
                // same statistic may be chosen for more than one column; nothing here reorders or
                // removes duplicates.
                if (ScoringEngineGlobal.RaceResultColumn1StatisticType != value)
                {
                    ScoringEngineGlobal.RaceResultColumn1StatisticType = value;

                    NotifyPropertyChanged("RaceResultColumn1StatisticType");
                }
            }
        }
        public StatisticType RaceResultColumn2StatisticType
        {
            get
            {
                return ScoringEngineGlobal.RaceResultColumn2StatisticType;
            }
            set
            {
                // Column 2 reads and writes its own ScoringEngineGlobal member and raises its own
                // literal name.
                if (ScoringEngineGlobal.RaceResultColumn2StatisticType != value)
                {
                    ScoringEngineGlobal.RaceResultColumn2StatisticType = value;

                    NotifyPropertyChanged("RaceResultColumn2StatisticType");
                }
            }
        }
        public StatisticType RaceResultColumn3StatisticType
        {
            get
            {
                return ScoringEngineGlobal.RaceResultColumn3StatisticType;
            }
            set
            {
                // Column 3 follows the same pattern; each column's literal carries its number and
                // must match.
                if (ScoringEngineGlobal.RaceResultColumn3StatisticType != value)
                {
                    ScoringEngineGlobal.RaceResultColumn3StatisticType = value;

                    NotifyPropertyChanged("RaceResultColumn3StatisticType");
                }
            }
        }
        public StatisticType RaceResultColumn4StatisticType
        {
            get
            {
                return ScoringEngineGlobal.RaceResultColumn4StatisticType;
            }
            set
            {
                // Adding a fifth column would need a new ScoringEngineGlobal member, a new
                // property and a new literal; these four are unaffected.
                if (ScoringEngineGlobal.RaceResultColumn4StatisticType != value)
                {
                    ScoringEngineGlobal.RaceResultColumn4StatisticType = value;

                    NotifyPropertyChanged("RaceResultColumn4StatisticType");
                }
            }
        }

        public bool IsTQIndicatorVisible
        {
            get
            {
                return ScoringEngineGlobal.IsTQIndicatorVisible;
            }
            set
            {
                // The TQ indicator flag is separate from IsTQListInRaceResults, so the indicator
                // can show without the list.
                if (ScoringEngineGlobal.IsTQIndicatorVisible != value)
                {
                    ScoringEngineGlobal.IsTQIndicatorVisible = value;

                    NotifyPropertyChanged("IsTQIndicatorVisible");
                }
            }
        }

        public bool IsHSIndicatorVisible
        {
            get
            {
                return ScoringEngineGlobal.IsHSIndicatorVisible;
            }
            set
            {
                // The HS indicator flag has no list or count counterpart here, only this
                // visibility switch.
                if (ScoringEngineGlobal.IsHSIndicatorVisible != value)
                {
                    ScoringEngineGlobal.IsHSIndicatorVisible = value;

                    NotifyPropertyChanged("IsHSIndicatorVisible");
                }
            }
        }
        public bool IsTQListInRaceResults
        {
            get
            {
                return ScoringEngineGlobal.IsTQListInRaceResults;
            }
            set
            {
                // Turning the TQ list on or off leaves TQListInRaceResultsCount unchanged.
                if (ScoringEngineGlobal.IsTQListInRaceResults != value)
                {
                    ScoringEngineGlobal.IsTQListInRaceResults = value;

                    NotifyPropertyChanged("IsTQListInRaceResults");
                }
            }
        }
        public long TQListInRaceResultsCount
        {
            get
            {
                return ScoringEngineGlobal.TQListInRaceResultsCount;
            }
            set
            {
                // The count is a long passed through unchecked: zero, negative or very large
                // counts are stored as given, and setting a count does not switch
                // IsTQListInRaceResults on.
                if (ScoringEngineGlobal.TQListInRaceResultsCount != value)
                {
                    ScoringEngineGlobal.TQListInRaceResultsCount = value;

                    NotifyPropertyChanged("TQListInRaceResultsCount");
                }
            }
        }
        public bool IsLapsInRaceResults
        {
            get
            {
                return ScoringEngineGlobal.IsLapsInRaceResults;
            }
            set
            {
                // The laps flag is stored on its own; IsPaceAfterEachLapInRaceResults below is not
                // changed with it.
                if (ScoringEngineGlobal.IsLapsInRaceResults != value)
                {
                    ScoringEngineGlobal.IsLapsInRaceResults = value;

                    NotifyPropertyChanged("IsLapsInRaceResults");
                }
            }
        }

        public bool IsPaceAfterEachLapInRaceResults
        {
            get
            {
                return ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults;
            }
            set
            {
                // Pace after each lap is stored even when IsLapsInRaceResults is false, since this
                // setter does not check the laps flag.
                if (ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults != value)
                {
                    ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults = value;

                    NotifyPropertyChanged("IsPaceAfterEachLapInRaceResults");
                }
            }
        }

        #endregion
    }
}
