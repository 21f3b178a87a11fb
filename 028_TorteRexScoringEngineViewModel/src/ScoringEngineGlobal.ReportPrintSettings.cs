using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine.Enums;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel;

/// <summary>
/// Static class containing, and providing access to, global variables
/// relevant throughout the entire application between sessions and users.
/// </summary>
public static partial class ScoringEngineGlobal
{
    /// <summary>
    /// On race screens, manual driver lane selection input is
    /// allowed with prefix of 0 for numbers 1 - 9 immediately
    /// and numbers 10 and above after waiting 2 seconds.  If
    /// this is false, 0 must always be the prefix used.
    /// </summary>
    public static bool IsOneKeyManualNumbersAllowedOnRaceScreen
    {
        // Throws NullReferenceException if read before the general setting object is loaded.
        get { return _generalSetting!.IsOneKeyManualNumbersAllowedOnRaceScreen; }
        set
        {
            // Every setter in this class follows the same order: compare, change the shared
            // in-memory object, save that whole object, then notify. Saving before notifying means
            // a listener reloading from the database sees the new value.
            if (_generalSetting!.IsOneKeyManualNumbersAllowedOnRaceScreen != value)
            {
                // The field is changed on the shared setting object itself, so every getter
                // reading the same object sees the new value at once, even before the save
                // completes.
                _generalSetting.IsOneKeyManualNumbersAllowedOnRaceScreen = value;
                // The whole general setting object is saved, not just this field, so any other
                // unsaved change made directly on the object is written too.
                DataManager!.UpdateGeneralSetting(_generalSetting);
                // General, flag and light settings raise the settings change notice; report, SMS,
                // printer and archive settings below are saved without raising it.
                OnSettingsChange();
            }
        }
    }

    /// <summary>
    /// On race screens, manual driver lane selection input is
    /// allowed with prefix of Num Pad 0 (with Num Lock on) for
    /// numbers 1 - 9 immediately and numbers 10 and above after
    /// waiting 2 seconds.  If this is false, Num Pad 0 must always
    /// be the prefix used.
    /// </summary>
    public static bool IsOneKeyManualNumPadAllowedOnRaceScreen
    {
        get { return _generalSetting!.IsOneKeyManualNumPadAllowedOnRaceScreen; }
        set
        {
            // Independent of IsOneKeyManualNumbersAllowedOnRaceScreen; each is saved and announced
            // separately.
            if (_generalSetting!.IsOneKeyManualNumPadAllowedOnRaceScreen != value)
            {
                _generalSetting.IsOneKeyManualNumPadAllowedOnRaceScreen = value;
                DataManager!.UpdateGeneralSetting(_generalSetting);
                OnSettingsChange();
            }
        }
    }

    /// <summary>
    /// Set this to false if flag options are not going to be used
    /// (e.g. if contracted with MyLaps and all races have flag options.
    /// </summary>
    public static bool IsFlagOptionsVisible
    {
        get { return _flagSetting!.IsFlagOptionsVisible; }
        set
        {
            if (_flagSetting!.IsFlagOptionsVisible != value)
            {
                _flagSetting.IsFlagOptionsVisible = value;
                DataManager!.UpdateFlagSetting(_flagSetting);
                OnSettingsChange();
            }
        }
    }

    /// <summary>
    /// If IsAutomaticPurpleFlagOnRaceLoad, flag buttons are hidden.
    /// </summary>
    public static bool IsPreRaceFlagOptionsVisible
    {
        // Read-only and not stored: it is worked out on every read from the plan type, so it
        // raises no change notice and cannot be set here.
        get { return !PlanTypeHelper.IsAutomaticPurpleFlagOnRaceLoad(); }
    }

    /// <summary>
    /// Is direct control of all lights visible on lineup, race screens
    /// and race screen customized lap average settings user controls
    /// (instead of just the last/first light).
    /// </summary>
    public static bool IsStartLightForAllLanes
    {
        get { return _lightSetting!.IsStartLightForAllLanes; }
        set
        {
            // Both light properties share one light setting object, and each change saves that
            // whole object.
            if (_lightSetting!.IsStartLightForAllLanes != value)
            {
                _lightSetting.IsStartLightForAllLanes = value;
                DataManager!.UpdateLightSetting(_lightSetting);
                OnSettingsChange();
            }
        }
    }

    /// <summary>
    /// Set the appropriate light type (dependent on manufacturer
    /// of desktop devices to be used in Decoder Center).
    /// </summary>
    public static LightType StartLightType
    {
        get { return _lightSetting!.StartLightType; }
        set
        {
            // Enum comparison is by underlying value, so assigning an undefined LightType value
            // that differs still saves it.
            if (_lightSetting!.StartLightType != value)
            {
                _lightSetting.StartLightType = value;
                DataManager!.UpdateLightSetting(_lightSetting);
                OnSettingsChange();
            }
        }
    }

    /// <summary>
    /// Numbers appear on the top and the bottom of the track.
    /// </summary>
    public static bool IsPermanentNumberGraphicsShown
    {
        get { return _reportSetting!.IsPermanentNumberGraphicsShown; }
        set
        {
            // Report settings are saved without a settings change notice, so open screens are not
            // told of the change through this class.
            if (_reportSetting!.IsPermanentNumberGraphicsShown != value)
            {
                _reportSetting.IsPermanentNumberGraphicsShown = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Country flags and country abbreviations are visible where appropriate
    /// for driver names on reports.
    /// </summary>
    public static bool IsDriverCountryFlagsAndAbbreviations
    {
        get { return _reportSetting!.IsDriverCountryFlagsAndAbbreviations; }
        set
        {
            if (_reportSetting!.IsDriverCountryFlagsAndAbbreviations != value)
            {
                _reportSetting.IsDriverCountryFlagsAndAbbreviations = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Used to determine which lineup report type to display in
    /// the lineup report viewer, and for auto-printing of the same.
    /// </summary>
    public static LineupReportType LineupReportType
    {
        get { return _reportSetting!.LineupReportType; }
        set
        {
            if (_reportSetting!.LineupReportType != value)
            {
                _reportSetting.LineupReportType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Even (but not odd) rows have gray background.  This is overridden
    /// by red row if lineup is bumped up.
    /// </summary>
    public static bool IsGridRowVisibleOnLineups
    {
        get { return _reportSetting!.IsGridRowVisibleOnLineups; }
        set
        {
            if (_reportSetting!.IsGridRowVisibleOnLineups != value)
            {
                _reportSetting.IsGridRowVisibleOnLineups = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// It this is set to false, very grouped races (like many classes for
    /// the same heat) will display better since many driver names will be
    /// shown on the same call lineup report page.
    /// </summary>
    public static bool IsRaceClassVisibleOnLineups
    {
        get { return _reportSetting!.IsRaceClassVisibleOnLineups; }
        set
        {
            if (_reportSetting!.IsRaceClassVisibleOnLineups != value)
            {
                _reportSetting.IsRaceClassVisibleOnLineups = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// The transponder number is shown in the lineup report in a
    /// column with the heading specified in this setting (user-configurable).
    /// </summary>
    public static TransponderType TransponderTypeShownOnLineupsCondensed
    {
        get { return _reportSetting!.TransponderTypeShownOnLineupsCondensed; }
        set
        {
            if (_reportSetting!.TransponderTypeShownOnLineupsCondensed != value)
            {
                _reportSetting.TransponderTypeShownOnLineupsCondensed = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Standard, Showday, Condensed and Timetable report only.  (It is shown for
    /// Grid, Statistics and Detailed reports but the values are not correct since
    /// there are no registration transponder numbers to count unless a single race
    /// has been loaded locally.)
    /// Number of driver names added to total at bottom is <= 48 on page with report
    /// headers (driver names count in call order of race).
    /// Number of driver names added to total at bottom is <= 108 on page with no
    /// report headers (driver names count in call order of race).
    /// </summary>
    public static bool IsEventRegistrationSummaryOnLineups
    {
        get { return _reportSetting!.IsEventRegistrationSummaryOnLineups; }
        set
        {
            if (_reportSetting!.IsEventRegistrationSummaryOnLineups != value)
            {
                _reportSetting.IsEventRegistrationSummaryOnLineups = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Lineup report should show local, UTC and local time offset for each
    /// call time on lineup.
    /// </summary>
    public static bool IsDetailedTimeTableTimesOnLineups
    {
        get { return _reportSetting!.IsDetailedTimeTableTimesOnLineups; }
        set
        {
            if (_reportSetting!.IsDetailedTimeTableTimesOnLineups != value)
            {
                _reportSetting.IsDetailedTimeTableTimesOnLineups = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Used to determine which staging report type to display in
    /// the staging report viewer, and for auto-printing of the same.
    /// </summary>
    public static StagingReportType StagingReportType
    {
        get { return _reportSetting!.StagingReportType; }
        set
        {
            if (_reportSetting!.StagingReportType != value)
            {
                _reportSetting.StagingReportType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// It this is set to false, very grouped races (like many classes for
    /// the same heat) will display better since many driver names will be
    /// shown on the same staging report page.
    /// </summary>
    public static bool IsRaceClassVisibleOnStaging
    {
        get { return _reportSetting!.IsRaceClassVisibleOnStaging; }
        set
        {
            if (_reportSetting!.IsRaceClassVisibleOnStaging != value)
            {
                _reportSetting.IsRaceClassVisibleOnStaging = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// It this is set to false, very grouped races (like many classes for
    /// the same heat) will display better since many driver names will be
    /// shown on the same staging report page.
    /// </summary>
    public static bool IsDriverNameVisibleOnStaging
    {
        get { return _reportSetting!.IsDriverNameVisibleOnStaging; }
        set
        {
            if (_reportSetting!.IsDriverNameVisibleOnStaging != value)
            {
                _reportSetting.IsDriverNameVisibleOnStaging = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Staging report should show local, UTC and local time
    /// offset for each staging time.
    /// </summary>
    public static bool IsDetailedTimeTableTimesOnStaging
    {
        get { return _reportSetting!.IsDetailedTimeTableTimesOnStaging; }
        set
        {
            if (_reportSetting!.IsDetailedTimeTableTimesOnStaging != value)
            {
                _reportSetting.IsDetailedTimeTableTimesOnStaging = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// At the completion of a race, if class and best lap report is split
    /// per class, the load lap pace loading and track record break
    /// determination will continue to work per class.
    /// Otherwise (i.e. if not IsRaceResultSplitPerClass) they will continue
    /// to work for the entire race.
    /// </summary>
    public static bool IsRaceResultSplitPerClass
    {
        get { return _reportSetting!.IsRaceResultSplitPerClass; }
        set
        {
            if (_reportSetting!.IsRaceResultSplitPerClass != value)
            {
                _reportSetting.IsRaceResultSplitPerClass = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// A choice left blank, which will not be used in this situation
    /// (e.g. a double leaderboard will have statistics type in column 1,
    /// and they will have statistics type not selected as indicated in
    /// the user control, which will also have null as the return value
    /// in this case.
    /// </summary>
    public static StatisticType RaceResultColumn1StatisticType
    {
        get { return _reportSetting!.RaceResultColumn1StatisticType; }
        set
        {
            if (_reportSetting!.RaceResultColumn1StatisticType != value)
            {
                _reportSetting.RaceResultColumn1StatisticType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// A choice left blank, which will not be used in this situation
    /// (e.g. a double leaderboard will have statistics type in column 1,
    /// and they will have statistics type not selected as indicated in
    /// the user control, which will also have null as the return value
    /// in this case.
    /// </summary>
    public static StatisticType RaceResultColumn2StatisticType
    {
        get { return _reportSetting!.RaceResultColumn2StatisticType; }
        set
        {
            if (_reportSetting!.RaceResultColumn2StatisticType != value)
            {
                _reportSetting.RaceResultColumn2StatisticType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// A choice left blank, which will not be used in this situation
    /// (e.g. a double leaderboard will have statistics type in column 1,
    /// and they will have statistics type not selected as indicated in
    /// the user control, which will also have null as the return value
    /// in this case.
    /// </summary>
    public static StatisticType RaceResultColumn3StatisticType
    {
        get { return _reportSetting!.RaceResultColumn3StatisticType; }
        set
        {
            if (_reportSetting!.RaceResultColumn3StatisticType != value)
            {
                _reportSetting.RaceResultColumn3StatisticType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// A choice left blank, which will not be used in this situation
    /// (e.g. a double leaderboard will have statistics type in column 1,
    /// and they will have statistics type not selected as indicated in
    /// the user control, which will also have null as the return value
    /// in this case.
    /// </summary>
    public static StatisticType RaceResultColumn4StatisticType
    {
        get { return _reportSetting!.RaceResultColumn4StatisticType; }
        set
        {
            if (_reportSetting!.RaceResultColumn4StatisticType != value)
            {
                _reportSetting.RaceResultColumn4StatisticType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Shows a “Q” visible at the top right hand corner of the driver
    /// name/other column/best lap column on the grid, with display time
    /// of TQ best time/positions or percent.
    /// </summary>
    public static bool IsTQIndicatorVisible
    {
        get { return _reportSetting!.IsTQIndicatorVisible; }
        set
        {
            if (_reportSetting!.IsTQIndicatorVisible != value)
            {
                _reportSetting.IsTQIndicatorVisible = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Shows a “H” visible at the bottom left hand corner of
    /// the driver name/other column/best lap column on the grid,
    /// with display time of HS best time/positions or percent.
    /// </summary>
    public static bool IsHSIndicatorVisible
    {
        get { return _reportSetting!.IsHSIndicatorVisible; }
        set
        {
            if (_reportSetting!.IsHSIndicatorVisible != value)
            {
                _reportSetting.IsHSIndicatorVisible = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for display of TQ list in race results standings report,
    /// Multilap Result, Multilap Progress standings report and the
    /// Professional Lap and Lap Sector Progress standings reports.
    /// </summary>
    public static bool IsTQListInRaceResults
    {
        get { return _reportSetting!.IsTQListInRaceResults; }
        set
        {
            if (_reportSetting!.IsTQListInRaceResults != value)
            {
                _reportSetting.IsTQListInRaceResults = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Greater than 0: qualifying list for this many drivers in multilap results
    /// and progress race complete standings reports (only in column 1 of them,
    /// which is when grid position and session screens).
    /// 0: qualifying list for all drivers (also true of multilap race result
    /// leaderboard - this value not used).
    /// </summary>
    public static long TQListInRaceResultsCount
    {
        get { return _reportSetting!.TQListInRaceResultsCount; }
        set
        {
            // 0 has its own meaning (all drivers), so it is stored as given and not treated as
            // unset. Negative values are not rejected here.
            if (_reportSetting!.TQListInRaceResultsCount != value)
            {
                _reportSetting.TQListInRaceResultsCount = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for display of laps in race results standings report,
    /// Multilap Result, Multilap Progress standings report and the
    /// Professional Lap and Lap Sector Progress standings reports.
    /// </summary>
    public static bool IsLapsInRaceResults
    {
        get { return _reportSetting!.IsLapsInRaceResults; }
        set
        {
            if (_reportSetting!.IsLapsInRaceResults != value)
            {
                _reportSetting.IsLapsInRaceResults = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for display of pace after each lap in race results standings report,
    /// Multilap Result, Multilap Progress standings report and the
    /// Professional Lap and Lap Sector Progress standings reports.
    /// </summary>
    public static bool IsPaceAfterEachLapInRaceResults
    {
        get { return _reportSetting!.IsPaceAfterEachLapInRaceResults; }
        set
        {
            if (_reportSetting!.IsPaceAfterEachLapInRaceResults != value)
            {
                _reportSetting.IsPaceAfterEachLapInRaceResults = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for display of sectors in race results standings report,
    /// and 1st through 4th columns of lap sector progress standings.
    /// </summary>
    public static bool IsSectorsInRaceResults
    {
        get { return _reportSetting!.IsSectorsInRaceResults; }
        set
        {
            if (_reportSetting!.IsSectorsInRaceResults != value)
            {
                _reportSetting.IsSectorsInRaceResults = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// Shows either Time to Leader or Time to Second instead
    /// of Pace/Speed Now on first row of grid, depending on
    /// this setting.
    /// </summary>
    public static DragRaceResultFirstRowDisplayType DragRaceResultFirstRowDisplayType
    {
        get { return _reportSetting!.DragRaceResultFirstRowDisplayType; }
        set
        {
            if (_reportSetting!.DragRaceResultFirstRowDisplayType != value)
            {
                _reportSetting.DragRaceResultFirstRowDisplayType = value;
                DataManager!.UpdateReportSetting(_reportSetting);
            }
        }
    }

    /// <summary>
    /// As of 2.5.0, auto SMS has only been converted for practice sessions.
    /// </summary>
    public static bool IsAutomaticSMSOnPracticeSessionFinish
    {
        get { return _smsSetting!.IsAutomaticSMSOnPracticeSessionFinish; }
        set
        {
            // SMS settings are saved without raising any change notice.
            if (_smsSetting!.IsAutomaticSMSOnPracticeSessionFinish != value)
            {
                _smsSetting.IsAutomaticSMSOnPracticeSessionFinish = value;
                DataManager!.UpdateSMSSetting(_smsSetting);
            }
        }
    }

    /// <summary>
    /// On each single qualifying lap stop (i.e. only if not controlled practice),
    /// a page of complete session results is created and saved after a 2-second
    /// delay.  This data is not published to cloud.
    /// Note that if IsAutomaticSMSOnPracticeSessionFinish, this
    /// will default to false in the user control since no need
    /// for SMS on each one of these single lap stops.
    /// As of 2.5.0, auto SMS has only been converted for practice sessions.
    /// </summary>
    public static bool IsAutomaticSMSOnPracticeSessionEditSave
    {
        get { return _smsSetting!.IsAutomaticSMSOnPracticeSessionEditSave; }
        set
        {
            // The default described above is applied by the user control, not here; this setter
            // stores whatever value it is given.
            if (_smsSetting!.IsAutomaticSMSOnPracticeSessionEditSave != value)
            {
                _smsSetting.IsAutomaticSMSOnPracticeSessionEditSave = value;
                DataManager!.UpdateSMSSetting(_smsSetting);
            }
        }
    }

    /// <summary>
    /// As of 2.5.0, auto SMS has only been converted for practice sessions.
    /// </summary>
    public static bool IsAutomaticSMSOnBumpUps
    {
        get { return _smsSetting!.IsAutomaticSMSOnBumpUps; }
        set
        {
            if (_smsSetting!.IsAutomaticSMSOnBumpUps != value)
            {
                _smsSetting.IsAutomaticSMSOnBumpUps = value;
                DataManager!.UpdateSMSSetting(_smsSetting);
            }
        }
    }

    /// <summary>
    /// RaceStatus.Official at the completion of a race sends to cloud (if connected) eventid,
    /// raceid, and if on local network only once the final leaderboard request (doesn't 
    /// apply to local network only).  These 3 IDs are needed in this final leaderboard
    /// request since former can be stale, latter would be lost, but network can get stale
    /// between races.
    /// Also if the current race’s IsRerunAllowed is true, it creates a copy of the race,
    /// starts it staging and sends all this information to cloud only (and automatically
    /// disconnects from cloud).
    /// Note that if IsAutomaticSMSOnPracticeSessionFinish, this
    /// will default to true in the user control due to decoder
    /// auto connect considerations (since a cloud event/race ID
    /// would be needed) and no need for SMS also due to
    /// substantial delay.
    /// As of 2.5.0, auto SMS has only been converted for practice sessions.
    /// </summary>
    public static bool IsAutomaticSMSOnRaceFinish
    {
        get { return _smsSetting!.IsAutomaticSMSOnRaceFinish; }
        set
        {
            if (_smsSetting!.IsAutomaticSMSOnRaceFinish != value)
            {
                _smsSetting.IsAutomaticSMSOnRaceFinish = value;
                DataManager!.UpdateSMSSetting(_smsSetting);
            }
        }
    }

    /// <summary>
    /// Applies only to race standings.
    /// On each single qualifying lap stop, a page of complete session
    /// results is created and saved after a 2-second delay.  This data
    /// is not published to cloud.
    /// Note that if IsAutomaticSMSOnRaceFinish, this
    /// will default to false in the user control since no need
    /// for SMS on each one of these single lap stops.
    /// As of 2.5.0, auto SMS has only been converted for practice sessions.
    /// </summary>
    public static bool IsAutomaticSMSOnRaceEditSave
    {
        get { return _smsSetting!.IsAutomaticSMSOnRaceEditSave; }
        set
        {
            if (_smsSetting!.IsAutomaticSMSOnRaceEditSave != value)
            {
                _smsSetting.IsAutomaticSMSOnRaceEditSave = value;
                DataManager!.UpdateSMSSetting(_smsSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// Note that PrintDocument can't use a missing printer name (you'll
    /// get an InvalidPrinterException), but will just use system default printer
    /// if the text is empty.
    /// </summary>
    public static string PrimaryPrinter
    {
        get { return _printerSetting!.PrimaryPrinter; }
        set
        {
            // String comparison is ordinal and case-sensitive, so a name differing only in case is
            // saved again. A null value differs from a stored name and is saved as given.
            if (_printerSetting!.PrimaryPrinter != value)
            {
                _printerSetting.PrimaryPrinter = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// </summary>
    public static long PrimaryPrinterNumberOfCopies
    {
        get { return _printerSetting!.PrimaryPrinterNumberOfCopies; }
        set
        {
            // Copy counts are stored as given; 0 or negative values are not checked here.
            if (_printerSetting!.PrimaryPrinterNumberOfCopies != value)
            {
                _printerSetting.PrimaryPrinterNumberOfCopies = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Set the paper size to either Letter or A4.  This file is
    /// cloud/local network synchronized depending if a network
    /// is created during session.  Printing can't proceed if
    /// the selection is not available on the currently selected printer.
    /// </summary>
    public static PrinterPageSize PrimaryPrinterPageSize
    {
        get { return _printerSetting!.PrimaryPrinterPageSize; }
        set
        {
            if (_printerSetting!.PrimaryPrinterPageSize != value)
            {
                _printerSetting.PrimaryPrinterPageSize = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// Note that PrintDocument can't use a missing printer name (you'll
    /// get an InvalidPrinterException), but will just use system default printer
    /// if the text is empty.
    /// </summary>
    public static string SecondaryPrinter
    {
        get { return _printerSetting!.SecondaryPrinter; }
        set
        {
            if (_printerSetting!.SecondaryPrinter != value)
            {
                _printerSetting.SecondaryPrinter = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// </summary>
    public static long SecondaryPrinterNumberOfCopies
    {
        get { return _printerSetting!.SecondaryPrinterNumberOfCopies; }
        set
        {
            if (_printerSetting!.SecondaryPrinterNumberOfCopies != value)
            {
                _printerSetting.SecondaryPrinterNumberOfCopies = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Set the paper size to either Letter or A4.  This file is
    /// cloud/local network synchronized depending if a network
    /// is created during session.  Printing can't proceed if
    /// the selection is not available on the currently selected printer.
    /// </summary>
    public static PrinterPageSize SecondaryPrinterPageSize
    {
        get { return _printerSetting!.SecondaryPrinterPageSize; }
        set
        {
            if (_printerSetting!.SecondaryPrinterPageSize != value)
            {
                _printerSetting.SecondaryPrinterPageSize = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// Note that PrintDocument can't use a missing printer name (you'll
    /// get an InvalidPrinterException), but will just use system default printer
    /// if the text is empty.
    /// </summary>
    public static string ReceiptPrinter
    {
        get { return _printerSetting!.ReceiptPrinter; }
        set
        {
            // The same guard as the other printer names: an unchanged name causes no save.
            if(_printerSetting!.ReceiptPrinter != value)
            {
                _printerSetting.ReceiptPrinter = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the printer setting values only; use Property methods to set values.
    /// </summary>
    public static long ReceiptPrinterNumberOfCopies
    {
        get { return _printerSetting!.ReceiptPrinterNumberOfCopies; }
        set
        {
            if (_printerSetting!.ReceiptPrinterNumberOfCopies != value)
            {
                _printerSetting.ReceiptPrinterNumberOfCopies = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Draft quality ink can be used, automatically, for reports if true.
    /// Normal quality ink is always used for receipts.
    /// If false, normal quality printing is used for all types of documents.
    /// </summary>
    public static bool IsUsingMinimumInk
    {
        get { return _printerSetting!.IsUsingMinimumInk; }
        set
        {
            // Printer settings are saved without raising any change notice.
            if (_printerSetting!.IsUsingMinimumInk != value)
            {
                _printerSetting.IsUsingMinimumInk = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Controlled and free practice report - use the printing
    /// devices/collations in this global to print out the
    /// report when a practice session is terminated.
    /// </summary>
    public static bool IsPracticeSessionAutoPrinting
    {
        get { return _printerSetting!.IsPracticeSessionAutoPrinting; }
        set
        {
            if (_printerSetting!.IsPracticeSessionAutoPrinting != value)
            {
                _printerSetting.IsPracticeSessionAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Controlled practice - ready to qualify report - use the printing
    /// devices/collations in this global to print out the
    /// ready to qualify report when staging is completed.
    /// Note that since this a destructive report (auto delete must
    /// occur), this selection is only available if also archiving.
    /// </summary>
    public static bool IsCompletedControlledPracticeSessionAutoPrinting
    {
        get { return _printerSetting!.IsCompletedControlledPracticeSessionAutoPrinting; }
        set
        {
            // The archiving requirement described above is not enforced in this setter.
            if (_printerSetting!.IsCompletedControlledPracticeSessionAutoPrinting != value)
            {
                _printerSetting.IsCompletedControlledPracticeSessionAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// When a call lineup is created it is optionally printed as
    /// well, even lineup bump-ups and most late entries.
    /// </summary>
    public static bool IsLineupCreationAutoPrinting
    {
        get { return _printerSetting!.IsLineupCreationAutoPrinting; }
        set
        {
            if (_printerSetting!.IsLineupCreationAutoPrinting != value)
            {
                _printerSetting.IsLineupCreationAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Like lineup creation, this is printed when a call lineup is created.
    /// </summary>
    public static bool IsLineupBumpUpsAutoPrinting
    {
        get { return _printerSetting!.IsLineupBumpUpsAutoPrinting; }
        set
        {
            if (_printerSetting!.IsLineupBumpUpsAutoPrinting != value)
            {
                _printerSetting.IsLineupBumpUpsAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for race result auto printing (applies to three race result reports).
    /// </summary>
    public static bool IsRaceResultAutoPrinting
    {
        get { return _printerSetting!.IsRaceResultAutoPrinting; }
        set
        {
            if (_printerSetting!.IsRaceResultAutoPrinting != value)
            {
                _printerSetting.IsRaceResultAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Toggle for race result editor auto printing (applies to three race result editors).
    /// </summary>
    public static bool IsRaceResultEditorAutoPrinting
    {
        get { return _printerSetting!.IsRaceResultEditorAutoPrinting; }
        set
        {
            if (_printerSetting!.IsRaceResultEditorAutoPrinting != value)
            {
                _printerSetting.IsRaceResultEditorAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// If on, prints a receipt for each driver upon print of practice session
    /// report for the Receipt printer (along with lap by lap detailed timetable).
    /// </summary>
    public static bool IsReceiptPracticeSessionAutoPrinting
    {
        get { return _printerSetting!.IsReceiptPracticeSessionAutoPrinting; }
        set
        {
            if (_printerSetting!.IsReceiptPracticeSessionAutoPrinting != value)
            {
                _printerSetting.IsReceiptPracticeSessionAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// If on, prints a receipt for each driver upon print of race result
    /// standings report for the Receipt printer (along with lap by lap
    /// detailed timetable).
    /// </summary>
    public static bool IsReceiptRaceResultAutoPrinting
    {
        get { return _printerSetting!.IsReceiptRaceResultAutoPrinting; }
        set
        {
            if (_printerSetting!.IsReceiptRaceResultAutoPrinting != value)
            {
                _printerSetting.IsReceiptRaceResultAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// If on, prints a receipt for each driver whenever a speed trap alert
    /// is generated, for the Receipt printer.
    /// </summary>
    public static bool IsReceiptSpeedTrapAlertAutoPrinting
    {
        get { return _printerSetting!.IsReceiptSpeedTrapAlertAutoPrinting; }
        set
        {
            if (_printerSetting!.IsReceiptSpeedTrapAlertAutoPrinting != value)
            {
                _printerSetting.IsReceiptSpeedTrapAlertAutoPrinting = value;
                DataManager!.UpdatePrinterSetting(_printerSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsPracticeDriverSessionArchived
    {
        get { return _archiveSetting!.IsPracticeDriverSessionArchived; }
        set
        {
            // Archive settings are saved without raising any change notice.
            if (_archiveSetting!.IsPracticeDriverSessionArchived != value)
            {
                _archiveSetting.IsPracticeDriverSessionArchived = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsControlledPracticeSessionArchived
    {
        get { return _archiveSetting!.IsControlledPracticeSessionArchived; }
        set
        {
            if (_archiveSetting!.IsControlledPracticeSessionArchived != value)
            {
                _archiveSetting.IsControlledPracticeSessionArchived = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsLineupArchived
    {
        get { return _archiveSetting!.IsLineupArchived; }
        set
        {
            if (_archiveSetting!.IsLineupArchived != value)
            {
                _archiveSetting.IsLineupArchived = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsRaceResultArchived
    {
        get { return _archiveSetting!.IsRaceResultArchived; }
        set
        {
            if (_archiveSetting!.IsRaceResultArchived != value)
            {
                _archiveSetting.IsRaceResultArchived = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsRaceResultEditorArchived
    {
        get { return _archiveSetting!.IsRaceResultEditorArchived; }
        set
        {
            if (_archiveSetting!.IsRaceResultEditorArchived != value)
            {
                _archiveSetting.IsRaceResultEditorArchived = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsPDFCreated
    {
        get { return _archiveSetting!.IsPDFCreated; }
        set
        {
            if (_archiveSetting!.IsPDFCreated != value)
            {
                _archiveSetting.IsPDFCreated = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// The contents of this folder shares with the cloud after a completed race
    /// (not for any reason when a match is complete).
    /// </summary>
    public static string PDFFolder
    {
        get { return _archiveSetting!.PDFFolder; }
        set
        {
            // The folder path is stored as given, without any check that the folder exists or is
            // writable.
            if (_archiveSetting!.PDFFolder != value)
            {
                _archiveSetting.PDFFolder = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsPNGCreated
    {
        get { return _archiveSetting!.IsPNGCreated; }
        set
        {
            if (_archiveSetting!.IsPNGCreated != value)
            {
                _archiveSetting.IsPNGCreated = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// The contents of this folder shares with the cloud after a completed race
    /// (not for any reason when a match is complete).
    /// </summary>
    public static string PNGFolder
    {
        get { return _archiveSetting!.PNGFolder; }
        set
        {
            if (_archiveSetting!.PNGFolder != value)
            {
                _archiveSetting.PNGFolder = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsExcelCreated
    {
        get { return _archiveSetting!.IsExcelCreated; }
        set
        {
            if (_archiveSetting!.IsExcelCreated != value)
            {
                _archiveSetting.IsExcelCreated = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// The contents of this folder shares with the cloud after a completed race
    /// (not for any reason when a match is complete).
    /// </summary>
    public static string ExcelFolder
    {
        get { return _archiveSetting!.ExcelFolder; }
        set
        {
            if (_archiveSetting!.ExcelFolder != value)
            {
                _archiveSetting.ExcelFolder = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// </summary>
    public static bool IsWordCreated
    {
        get { return _archiveSetting!.IsWordCreated; }
        set
        {
            if (_archiveSetting!.IsWordCreated != value)
            {
                _archiveSetting.IsWordCreated = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the archive setting values only; use Property methods to set values.
    /// The contents of this folder shares with the cloud after a completed race
    /// (not for any reason when a match is complete).
    /// </summary>
    public static string WordFolder
    {
        get { return _archiveSetting!.WordFolder; }
        set
        {
            if (_archiveSetting!.WordFolder != value)
            {
                _archiveSetting.WordFolder = value;
                DataManager!.UpdateArchiveSetting(_archiveSetting);
            }
        }
    }

    /// <summary>
    /// Get the sound setting values only; use Property methods to set values.
    /// Note: a button action can cause a sound effect.
    /// If false, no sound effects are played.
    /// </summary>
    public static bool IsSoundEnabled
    {
        // The sound setting object must be loaded before any access; the null-forgiving operator
        // only silences the compiler, and a null object throws NullReferenceException.
        get { return _soundSetting!.IsEnabled; }
        set
        {
            // The same guard pattern as every setter here: an unchanged value causes no database
            // write, no player update and no notice, so assigning the current value is a no-op.
            if (_soundSetting!.IsEnabled != value)
            {
                _soundSetting.IsEnabled = value;
                DataManager!.UpdateSoundSetting(_soundSetting);
                // The player's own enabled flag is updated after the setting is saved and before
                // any stop, so a sound started from here on sees the new state.
                SoundPlayerWorker.IsEnabled = value;
                // Turning sound off also stops everything the worker is currently playing, not
                // just future sounds. Turning it on starts nothing; sounds play again only when
                // next requested.
                if (!value)
                    ScoringEngineGlobal._soundPlayerWorker!.StopAll();
                // The sound change notice is raised last, after the database and the player both
                // hold the new value, so listeners read a consistent state.
                OnSoundEffectsChange();
            }
        }
    }

    /// <summary>
    /// Get the sound setting values only; use Property methods to set values.
    /// Note: a button action can cause a sound effect.
    /// Valid range: 0 - 100
    /// </summary>
    public static long SoundVolume
    {
        get { return _soundSetting!.Volume; }
        set
        {
            // Comparison is on the raw 0 to 100 value, so setting 100 after 99 still saves and
            // pushes the same capped 0.99 to the player.
            if (_soundSetting!.Volume != value)
            {
                _soundSetting.Volume = value;
                DataManager!.UpdateSoundSetting(_soundSetting);
                // Volume 0 to 100 is scaled to 0.0 to 1.0 for the player and capped at 0.99, so 50
                // gives 0.5 and both 99 and 100 give 0.99. The stored setting keeps the unscaled
                // value, so reading SoundVolume back returns 100, not 99. Values outside 0 to 100
                // are not rejected here: 150 is capped at 0.99, and a negative value passes
                // through as a negative fraction.
                SoundPlayerWorker.Volume = System.Math.Min(value / 100.0, 0.99);
                OnSoundEffectsChange();
            }
        }
    }

    /// <summary>
    /// Get the sound setting values only; use Property methods to set values.
    /// Note: a button action can cause a sound effect.
    /// Valid range: -100 - 100
    /// </summary>
    public static long SoundBalance
    {
        get { return _soundSetting!.Balance; }
        set
        {
            if (_soundSetting!.Balance != value)
            {
                _soundSetting.Balance = value;
                DataManager!.UpdateSoundSetting(_soundSetting);
                // Balance -100 to 100 is scaled to -1.0 to 1.0 with no cap, so -100 gives -1.0, 25
                // gives 0.25 and 100 gives 1.0. Values outside the range are passed on scaled,
                // unchanged.
                SoundPlayerWorker.Balance = (value / 100.0);
                OnSoundEffectsChange();
            }
        }
    }

    /// <summary>
    /// Get the sound setting values only; use Property methods to set values.
    /// Actions:
    /// PRACTICE - CONTROLLED PRACTICE START
    /// </summary>
    public static bool PracticeSoundsControlledPracticeStart
    {
        get { return _soundSetting!.PracticeSoundsControlledPracticeStart; }
        set
        {
            if (_soundSetting!.PracticeSoundsControlledPracticeStart != value)
            {
                _soundSetting.PracticeSoundsControlledPracticeStart = value;
                DataManager!.UpdateSoundSetting(_soundSetting);
                // Only the sound for this one selection is reloaded, passing the whole sound
                // setting object that now holds the new flag. This setter raises no sound change
                // notice, unlike the enabled, volume and balance setters.
                SoundPlayerWorker.LoadSound(_soundSetting, SoundPlayerSelection.PracticeSoundsControlledPracticeStart);
            }
        }
    }
}
