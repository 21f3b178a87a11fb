/*
 * Acts as the view model behind a report viewer. Each public Display method asks ReportHelper to
 * build a ReportData for one kind of report, then passes it to the shared private DisplayReport.
 * DisplayReport stores the data with a page size and hands both to RdlcReportingManager, which
 * renders them into the viewer object given to the constructor. The stored report and page size
 * are the state the Export methods read, so an export writes the report most recently handed to
 * DisplayReport, as Word, Excel, PDF or PNG. Each export opens a save or folder dialog, remembers
 * the chosen folder for the next dialog, and brackets the export with global waiting and available
 * requests. Navigation goes through ScoringEngineGlobal: displaying a report asks for the reports
 * overlay to be shown, and GoBack asks for it to be hidden.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.Reporting.Rdlc.Exceptions;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Its IDataErrorInfo members report no errors for any property, so data binding against this
    /// view model never shows a validation error.
    /// </summary>
    public class ReportViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Typed as object and never inspected here; it is only stored and passed unchanged to
        /// RdlcReportingManager.DisplayReport, which does the rendering.
        /// </summary>
        private object _reportViewer;
        /// <summary>
        /// Null until the first DisplayReport call. It is assigned before rendering starts, so it
        /// holds the new report even when rendering raises the caught exception. The export methods
        /// dereference it with the null-forgiving operator, so a report must have been displayed
        /// before any export is started.
        /// </summary>
        private ReportData _reportData;
        /// <summary>
        /// Assigned together with _reportData on every display, so an export uses the same page
        /// size the report was shown with, including the landscape override used for drag race
        /// results.
        /// </summary>
        private PageSize _pageSize;
        /// <summary>
        /// Null until the first export that gets past its dialog. After that it holds the folder
        /// the user last exported to, and SetInitialDirectory reads it to seed the next dialog.
        /// </summary>
        private string? _lastExportInitialDirectory;

        /// <summary>
        /// Stores the viewer, runs Initialize and then registers with ScoringEngineGlobal.
        /// </summary>
        public ReportViewModel(object reportViewer)
        {
            _reportViewer = reportViewer;
            Initialize();
            // Registration comes last, so the viewer is already stored by the time global code can
            // reach this instance.
            ScoringEngineGlobal.ConnectReportViewModel(this);
        }

        #region Observable Properties

        #endregion

        #region Observable Collections

        #endregion

        #region Commands

        #endregion

        #region Methods

        #region public

        /// <summary>
        /// This method and the three that follow are interface members with empty bodies. The
        /// displayed report changes only through the Display methods, and navigation leaves
        /// _reportData and _pageSize as they are.
        /// </summary>
        public void NavigateTo(object? viewNavigationOptions)
        {
            //Nothing to do here
        }

        public void RefreshTo()
        {
            //Nothing to do here
        }

        public void NavigateAway()
        {
            //Nothing to do here
        }

        public void Close()
        {
            //Nothing to do here
        }

        /// <summary>
        /// Requests the same report navigation that DisplayReport does, but with the overlay flag
        /// false. That undoes the overlay request made on display and leaves the stored report in
        /// place for a later export.
        /// </summary>
        public void GoBack()
        {
            ScoringEngineGlobal.OnReportNavigation(showReportsOverlay: false);
        }

        public void ExportToWord()
        {
            // Captured before the dialog opens, so the working directory the process had before
            // the dialog and the export can be put back on every exit path.
            string originalCurrentDirectory = Environment.CurrentDirectory;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Suggests the stored export name plus the extension, for example ExportFileName "Heat
            // 3" gives "Heat 3.doc" in the dialog.
            saveFileDialog.FileName = _reportData!.ExportFileName + ".doc";
            // Reuses the last export folder, or the Desktop when that folder is gone, or null
            // before any export.
            saveFileDialog.InitialDirectory = SetInitialDirectory();
            saveFileDialog.DefaultExt = ".doc";
            saveFileDialog.Filter = "Microsoft Word files|*.doc";
            saveFileDialog.Title = "Export to Word";
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel and skips the export.
            if (saveFileDialog.ShowDialog() == true)
            {
                // The waiting state wraps only the export call. If ExportReport throws, the waiting
                // state is still cleared and the current directory restored before it propagates.
                ScoringEngineGlobal.OnWaitingRequest();
                string fileName = saveFileDialog.FileName;
                // Recorded before ExportReport runs, so the next dialog opens in this folder even
                // if this export throws.
                _lastExportInitialDirectory = Path.GetDirectoryName(fileName);
                try
                {
                    // The chosen path is split into folder and base name, for example
                    // "C:\Exports\Heat 3.doc" becomes "C:\Exports" and "Heat 3". The format comes
                    // from ExportType.WORD, not from the extension typed in the dialog.
                    RdlcReportingManager.ExportReport(_reportData, _pageSize, ExportType.WORD, Path.GetDirectoryName(fileName)!, Path.GetFileNameWithoutExtension(fileName));
                }
                finally
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    Environment.CurrentDirectory = originalCurrentDirectory;
                }
                // Reached only when ExportReport returns normally; an exception leaves through the
                // finally block without this message.
                ScoringEngineGlobal.ShowInformationMessage(title: "Export to Word", message: "Word export completed");
            }
            // Covers the cancel path, where the finally block never ran; after a confirmed export
            // the directory is simply set to the same captured value again.
            Environment.CurrentDirectory = originalCurrentDirectory;
        }

        /// <summary>
        /// Same flow as the Word export, with the .xls name and filter and ExportType.EXCEL. The
        /// chosen folder is remembered before the export, the waiting state is cleared in finally,
        /// and the working directory is restored on both the confirm and cancel paths.
        /// </summary>
        public void ExportToExcel()
        {
            string originalCurrentDirectory = Environment.CurrentDirectory;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = _reportData!.ExportFileName + ".xls";
            saveFileDialog.InitialDirectory = SetInitialDirectory();
            saveFileDialog.DefaultExt = ".xls";
            saveFileDialog.Filter = "Microsoft Excel files|*.xls";
            saveFileDialog.Title = "Export to Excel";
            if (saveFileDialog.ShowDialog() == true)
            {
                ScoringEngineGlobal.OnWaitingRequest();
                string fileName = saveFileDialog.FileName;
                _lastExportInitialDirectory = Path.GetDirectoryName(fileName);
                try
                {
                    RdlcReportingManager.ExportReport(_reportData, _pageSize, ExportType.EXCEL, Path.GetDirectoryName(fileName)!, Path.GetFileNameWithoutExtension(fileName));
                }
                finally
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    Environment.CurrentDirectory = originalCurrentDirectory;
                }
                ScoringEngineGlobal.ShowInformationMessage(title: "Export to Excel", message: "Excel export completed");
            }
            Environment.CurrentDirectory = originalCurrentDirectory;
        }

        /// <summary>
        /// Same flow as the Word and Excel exports, with the .pdf name and filter and
        /// ExportType.PDF passed to the reporting manager.
        /// </summary>
        public void ExportToPDF()
        {
            string originalCurrentDirectory = Environment.CurrentDirectory;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = _reportData!.ExportFileName + ".pdf";
            saveFileDialog.InitialDirectory = SetInitialDirectory();
            saveFileDialog.DefaultExt = ".pdf";
            saveFileDialog.Filter = "PDF files|*.pdf";
            saveFileDialog.Title = "Export to PDF";
            if (saveFileDialog.ShowDialog() == true)
            {
                ScoringEngineGlobal.OnWaitingRequest(); 
                string fileName = saveFileDialog.FileName;
                _lastExportInitialDirectory = Path.GetDirectoryName(fileName);
                try
                {
                    RdlcReportingManager.ExportReport(_reportData, _pageSize, ExportType.PDF, Path.GetDirectoryName(fileName)!, Path.GetFileNameWithoutExtension(fileName));
                }
                finally
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    Environment.CurrentDirectory = originalCurrentDirectory;
                }
                ScoringEngineGlobal.ShowInformationMessage(title: "Export to PDF", message: "PDF export completed");
            }
            Environment.CurrentDirectory = originalCurrentDirectory;
        }

        /// <summary>
        /// Asks for a folder rather than a file name, since the export may write one or more PNG
        /// files there. The base name for those files comes from the stored report, not from the
        /// user.
        /// </summary>
        public void ExportToPNG()
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = SetInitialDirectory();
            folderBrowserDialog.Description = "Select the folder you would like to export your PNG file(s) to:";
            // Only DialogResult.OK starts the export; any other result, such as Cancel, leaves the
            // method without touching the waiting state or the remembered folder.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ScoringEngineGlobal.OnWaitingRequest();
                _lastExportInitialDirectory = folderBrowserDialog.SelectedPath;
                try
                {
                    // Path.GetFileNameWithoutExtension drops anything after the last dot of the
                    // stored export name, for example "Race.final" becomes "Race", while "Heat 3"
                    // passes through as is.
                    RdlcReportingManager.ExportReport(_reportData, _pageSize, ExportType.PNG, folderBrowserDialog.SelectedPath, Path.GetFileNameWithoutExtension(_reportData.ExportFileName)!);
                }
                finally
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                }
                // As with the file exports, this message appears only when ExportReport returns
                // without throwing.
                ScoringEngineGlobal.ShowInformationMessage(title: "Export to PNG", message: "PNG image export completed");
            }
        }

        /// <summary>
        /// Forwards the filter values and the six round-type inclusion flags unchanged. No global
        /// settings are read for this report, so its content depends only on the arguments.
        /// </summary>
        public void DisplayTrackRaceEntryRecordReport(long trackLID, int topCount, TopRaceEntryTimesSortType topRaceEntryTimesSortType, RaceClass? raceClassFilter, DateTime startPCDateTime, DateTime endPCDateTime, RecordFilterType recordFilterType,
            bool isPracticeRoundsIncluded, bool isSeedingRoundsIncluded, bool isQualifyingRoundsIncluded, bool isSuperPolesIncluded, bool isLastChanceQualifiersIncluded, bool isMainRoundsIncluded)
        {
            ReportData? reportData = ReportHelper.GetTrackRaceEntryRecordReportData(trackLID, topCount, topRaceEntryTimesSortType, raceClassFilter, startPCDateTime, endPCDateTime, recordFilterType,
                isPracticeRoundsIncluded, isSeedingRoundsIncluded, isQualifyingRoundsIncluded, isSuperPolesIncluded, isLastChanceQualifiersIncluded, isMainRoundsIncluded);
            // A null result means ReportHelper produced nothing to show. Returning here leaves the
            // viewer, the stored report and page size, and the overlay state exactly as they were,
            // so a later export still writes the previous report.
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayTrackRaceSplitRecordReport(long trackLID, int topCount, TopSplitTimesSortType topSplitTimesSortType, long sectorNumber, long segmentNumber, RaceClass? raceClassFilter, DateTime startPCDateTime, DateTime endPCDateTime, 
            RecordFilterType recordFilterType)
        {
            // The sector and segment numbers choose which split is ranked; like the record report
            // above, every input comes from the caller.
            ReportData? reportData = ReportHelper.GetTrackRaceSplitRecordReportData(trackLID, topCount, topSplitTimesSortType, sectorNumber, segmentNumber, raceClassFilter, startPCDateTime, endPCDateTime, recordFilterType);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayLapCountReport(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime)
        {
            ReportData? reportData = ReportHelper.GetLapCountReportData(trackLID, startPCDateTime, endPCDateTime);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayPracticeSessionRangeReport(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime)
        {
            // The country-flag setting is read from ScoringEngineGlobal at call time, so changing
            // that setting affects only reports built after the change.
            ReportData? reportData = ReportHelper.GetPracticeSessionRangeData(trackLID, startPCDateTime, endPCDateTime, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayPracticeSessionReport(long practiceSessionLID)
        {
            ReportData? reportData = ReportHelper.GetPracticeSessionReportData(practiceSessionLID, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        /// <summary>
        /// Builds from a live practice view model instead of a stored id, so the report reflects
        /// that view model's state at the moment of the call.
        /// </summary>
        public void DisplayPracticeSessionInMemoryReport(PracticeSessionLiveViewModel practiceSessionLiveViewModel)
        {
            ReportData? reportData = ReportHelper.GetPracticeSessionInMemoryReportData(practiceSessionLiveViewModel, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayPracticeReport(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime, long? raceClassLID, PracticeReportSortType practiceReportSortType)
        {
            ReportData? reportData = ReportHelper.GetPracticeReportData(trackLID, startPCDateTime, endPCDateTime, raceClassLID, practiceReportSortType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplaySpeedTrapReport(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime, long? raceClassLID)
        {
            ReportData? reportData = ReportHelper.GetSpeedTrapReportData(trackLID, startPCDateTime, endPCDateTime, raceClassLID, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventTimeTableDetailReport(long eventLID, DateTime eventTimeTableDate, bool predictRaceInfoRaceClasses)
        {
            // The date picks which day of the event's timetable is reported. The bool is forwarded
            // to ReportHelper, which decides how it is used.
            ReportData? reportData = ReportHelper.GetEventTimeTableDetailReportData(eventLID, eventTimeTableDate, predictRaceInfoRaceClasses);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventTimeTableCondensedReport(long eventLID, DateTime eventTimeTableDate, bool isIncludingRaceWarmUps, bool predictRaceInfoRaceClasses)
        {
            // Adds a warm-up inclusion flag to the same inputs the detailed timetable takes;
            // neither timetable report reads any global setting.
            ReportData? reportData = ReportHelper.GetEventTimeTableCondensedReportData(eventLID, eventTimeTableDate, isIncludingRaceWarmUps, predictRaceInfoRaceClasses);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventVerificationsReportByNameReport(long eventLID, NameDisplayOrder nameDisplayOrder, EventRegistrationSortType eventRegistrationSortType, 
            EventRegistrationDetailColumnType eventRegistrationDetailColumnType, bool isAlternatesVisible, bool isPaidColumnVisible, bool isUsingRegistrationNumbers, bool isUsingPermanentCarNumbers)
        {
            // The by-name and by-class verification reports take identical arguments and differ
            // only in the ReportHelper method called. The country-flag setting is inserted between
            // the caller's column flags and the two numbering flags.
            ReportData? reportData = ReportHelper.GetEventVerificationsReportByNameData(eventLID, nameDisplayOrder, eventRegistrationSortType, eventRegistrationDetailColumnType, isAlternatesVisible, isPaidColumnVisible, 
                ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations, isUsingRegistrationNumbers, isUsingPermanentCarNumbers);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventVerificationsReportByClassReport(long eventLID, NameDisplayOrder nameDisplayOrder, EventRegistrationSortType eventRegistrationSortType,
            EventRegistrationDetailColumnType eventRegistrationDetailColumnType, bool isAlternatesVisible, bool isPaidColumnVisible, bool isUsingRegistrationNumbers, bool isUsingPermanentCarNumbers)
        {
            ReportData? reportData = ReportHelper.GetEventVerificationsReportByClassData(eventLID, nameDisplayOrder, eventRegistrationSortType, eventRegistrationDetailColumnType, isAlternatesVisible, isPaidColumnVisible, 
                ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations, isUsingRegistrationNumbers, isUsingPermanentCarNumbers);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayClassListingsReport(long eventLID)
        {
            ReportData? reportData = ReportHelper.GetClassListingReportData(eventLID);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventSponsorSheetReport(long eventLID, bool printBlank, long? raceClassLIDFilter)
        {
            // The blank-print flag and the optional class filter go straight through; a null
            // filter is passed on as null.
            ReportData? reportData = ReportHelper.GetEventSponsorSheetReportData(eventLID, printBlank, raceClassLIDFilter, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventScoreSheetReport(long eventLID, long? roundLID, long? raceLID, bool printBlank)
        {
            ReportData? reportData = ReportHelper.GetEventScoreSheetReportData(eventLID, roundLID, raceLID, printBlank);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayLineupSponsorSheetsReport(long eventLID, long roundLID, LineupSponsorSheetOrderType lineupSponsorSheetOrderType)
        {
            // Passes null as the third argument, where DisplayLineupReport passes its race id
            // list. The two lineup-related global settings are read at call time.
            ReportData? reportData = ReportHelper.GetLineupSponsorReportData(eventLID, roundLID, null, lineupSponsorSheetOrderType, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, 
                ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayLineupReport(long eventLID, long roundLID, List<long> raceLIDs, LineupReportType lineupReportType)
        {
            // Combines the caller's race ids and report type with five lineup display settings and
            // the country-flag setting, all read from ScoringEngineGlobal when this method runs.
            ReportData? reportData = ReportHelper.GetLineupReportData(eventLID, roundLID, raceLIDs, lineupReportType,
                ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed,
                ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayLineupContingencyReport(long eventLID, long roundLID, List<long> raceLIDs)
        {
            // Uses the same registration-summary, timetable-time and country-flag settings as the
            // other lineup reports, but none of the grid, class or transponder settings.
            ReportData? reportData = ReportHelper.GetLineupContingencyReportData(eventLID, roundLID, raceLIDs,
                ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayStagingReport(long eventLID, long roundLID, List<long> raceLIDs, StagingReportType stagingReportType)
        {
            // Staging has its own visibility settings for class, driver name and timetable times,
            // separate from the lineup ones.
            ReportData? reportData = ReportHelper.GetStagingReportData(eventLID, roundLID, raceLIDs, stagingReportType, 
                ScoringEngineGlobal.IsRaceClassVisibleOnStaging, ScoringEngineGlobal.IsDriverNameVisibleOnStaging,
                ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayRaceResultReport(long raceLID)
        {
            // Apart from the race id, every input is a global result setting, so the same race can
            // produce a different layout after those settings change.
            ReportData? reportData = ReportHelper.GetRaceResultReportData(raceLID, ScoringEngineGlobal.IsRaceResultSplitPerClass, ScoringEngineGlobal.RaceResultColumn1StatisticType,
                ScoringEngineGlobal.RaceResultColumn2StatisticType, ScoringEngineGlobal.RaceResultColumn3StatisticType, ScoringEngineGlobal.RaceResultColumn4StatisticType, 
                ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations, ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults, ScoringEngineGlobal.IsTQListInRaceResults, ScoringEngineGlobal.IsLapsInRaceResults, 
                ScoringEngineGlobal.IsSectorsInRaceResults, ScoringEngineGlobal.TQListInRaceResultsCount, ScoringEngineGlobal.IsTQIndicatorVisible, ScoringEngineGlobal.IsHSIndicatorVisible);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayDragRaceResultReport(long raceLID)
        {
            // Passes the global setting that chooses what the first row of a drag race result
            // shows.
            ReportData? reportData = ReportHelper.GetDragRaceResultReportData(raceLID, ScoringEngineGlobal.DragRaceResultFirstRowDisplayType);
            if (reportData == null)
            {
                return;
            }
            // The only report that bypasses the printer page size setting: it always renders, and
            // later exports, in letter landscape.
            DisplayReport(reportData: reportData, pageSize: PageSize.LETTER_LANDSCAPE);
        }

        public void DisplayRoundResultReport(long eventLID, long roundLID, MainRoundResultGenerateType mainRoundResultGenerateType, RoundResultOrderType roundResultOrderType)
        {
            // Takes the same four statistic columns and split setting as the race result report,
            // but passes four false values and a zero where that report passes its pace, TQ list,
            // laps, sectors and count settings, so those are fixed here. The third argument is
            // null.
            ReportData? reportData = ReportHelper.GetRoundResultReportData(eventLID, roundLID, null, ScoringEngineGlobal.IsRaceResultSplitPerClass, ScoringEngineGlobal.RaceResultColumn1StatisticType, 
                ScoringEngineGlobal.RaceResultColumn2StatisticType, ScoringEngineGlobal.RaceResultColumn3StatisticType, ScoringEngineGlobal.RaceResultColumn4StatisticType, 
                mainRoundResultGenerateType, roundResultOrderType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations, false, false, false, false, 0, 
                ScoringEngineGlobal.IsTQIndicatorVisible, ScoringEngineGlobal.IsHSIndicatorVisible);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayAdjustmentsResultReport(long eventLID, long? roundLID, long? raceLID, bool isShowingDQ, bool isShowingDNS, bool isShowingDNF, bool isShowingFalseStart)
        {
            // The four show flags choose which adjustment kinds appear; null round or race ids are
            // forwarded as they are.
            ReportData? reportData = ReportHelper.GetAdjustmentsReportData(eventLID, roundLID, raceLID, isShowingDQ, isShowingDNS, isShowingDNF, isShowingFalseStart, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayFinalResultsReport(long eventLID, FinalResultsFilterType finalResultsFilterType)
        {
            ReportData? reportData = ReportHelper.GetFinalResultsReportData(eventLID, finalResultsFilterType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayBestQualifierCombinedClassesResultsReport(long eventLID, long bestNumberOfRoundsCount, long orderNumberMax, CombinedClassesTieBreakerRule combinedClassesTieBreakerRule)
        {
            // Forwards the rounds count, the maximum order number and the tie-breaker rule
            // unchanged; no global setting is added.
            ReportData? reportData = ReportHelper.GetBestQualifierCombinedClassesResultsReportData(eventLID, bestNumberOfRoundsCount, orderNumberMax, combinedClassesTieBreakerRule);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayTransponderRentalsUsedReport(DateTime fromPCDateTime, DateTime toPCDateTime)
        {
            ReportData? reportData = ReportHelper.GetTransponderRentalsUsedReportData(fromPCDateTime, toPCDateTime);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayEventTopTimesReport(long eventLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType)
        {
            ReportData? reportData = ReportHelper.GetEventTopTimesReportData(eventLID, raceClassLIDFilter, topRaceEntryTimesSortType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayRoundTypeTopTimesReport(long eventLID, long lastRoundsCount, RoundType roundType, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType)
        {
            ReportData? reportData = ReportHelper.GetRoundTypeTopTimesReportData(eventLID, lastRoundsCount, roundType, raceClassLIDFilter, topRaceEntryTimesSortType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayRoundTopTimesReport(long eventLID, long roundLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType)
        {
            ReportData? reportData = ReportHelper.GetRoundTopTimesReportData(eventLID, roundLID, raceClassLIDFilter, topRaceEntryTimesSortType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayRaceTopTimesReport(long eventLID, long roundLID, long raceLID, long? raceClassLIDFilter, TopRaceEntryTimesSortType topRaceEntryTimesSortType)
        {
            ReportData? reportData = ReportHelper.GetRaceTopTimesReportData(eventLID, roundLID, raceLID, raceClassLIDFilter, topRaceEntryTimesSortType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplayLeaderboardReport(long eventLID, long? raceClassLIDFilter, long bestNumberOfRoundsCount, long? orderNumberMax, RoundType roundType)
        {
            // The maximum order number is optional here, unlike in the combined classes report
            // above, and a null value is forwarded as null.
            ReportData? reportData = ReportHelper.GetLeaderboardReportData(eventLID, raceClassLIDFilter, bestNumberOfRoundsCount, orderNumberMax, roundType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplaySeriesResultReport(long seriesLID, string headerText, bool isPermanentNumberVisible, bool isManufacturerShownInReport, bool isTieBreakerShownInReport,
            bool isTotalPointsWithoutDropsShownInReport, bool isTotalPointsAdjustmentShownInReport, bool isEventsRegisteredCountShownInReport, bool isEventsFinishedCountShownInReport,
            bool isTopQualifierIndicatorShownInReport, bool isTopQualifierCountShownInReport, bool isTopFinishCountsShownInReport, bool isQualifyingRoundsPointsBreakdownShownInReport, bool isFinalPositionPerEventShownInReport,
            bool isEventDetailsShownInReport, bool isEventDetailsNameShownInReport, bool isOnlyTopPositionsInReport, long topPositionsInReport, bool isOnlyPositionsWithPointsInReport)
        {
            // Forwards every series display option in order and appends the country-flag setting
            // as the last argument.
            ReportData? reportData = ReportHelper.GetSeriesResultReportData(seriesLID, headerText, isPermanentNumberVisible, isManufacturerShownInReport, isTieBreakerShownInReport,
                isTotalPointsWithoutDropsShownInReport, isTotalPointsAdjustmentShownInReport, isEventsRegisteredCountShownInReport, isEventsFinishedCountShownInReport,
                isTopQualifierIndicatorShownInReport, isTopQualifierCountShownInReport, isTopFinishCountsShownInReport, isQualifyingRoundsPointsBreakdownShownInReport, isFinalPositionPerEventShownInReport,
                isEventDetailsShownInReport, isEventDetailsNameShownInReport, isOnlyTopPositionsInReport, topPositionsInReport, isOnlyPositionsWithPointsInReport, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        public void DisplaySeriesManufacturerResultReport(long seriesLID, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount, string headerText)
        {
            // The class list and count are passed through as given; an empty class list is not
            // checked here.
            ReportData? reportData = ReportHelper.GetSeriesManufacturerResultReportData(seriesLID, raceClassesToUse, isUsedPerEventPerClassCount, headerText, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            if (reportData == null)
            {
                return;
            }
            DisplayReport(reportData);
        }

        #endregion

        #region private

        /// <summary>
        /// Called once from the constructor; its body is empty, so construction does no set-up
        /// beyond storing the viewer.
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// Returns null before any export, a remembered folder that still exists, or the Desktop
        /// path when the remembered folder has since been removed. The remembered value itself is
        /// never cleared here.
        /// </summary>
        private string? SetInitialDirectory()
        {
            // Don't preference the last-used folder when it no longer exists.
            // Fall back to the user's Desktop instead.
            if (_lastExportInitialDirectory != null && !Directory.Exists(_lastExportInitialDirectory))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            return _lastExportInitialDirectory;
        }

        private void DisplayReport(ReportData reportData)
        {
            // Converts the global primary printer page size into the reporting library's page size
            // on every call, so a changed printer setting applies to the next report displayed.
            PageSize pageSize = ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize);
            DisplayReport(reportData, pageSize);
        }

        /// <summary>
        /// Shared end point of every Display method. It stores the report state, renders it, and
        /// then asks for the reports overlay.
        /// </summary>
        private void DisplayReport(ReportData reportData, PageSize pageSize)
        {
            // Both fields are assigned before rendering, so they change even if rendering fails.
            _reportData = reportData;
            _pageSize = pageSize;
            try
            {
                RdlcReportingManager.DisplayReport(_reportViewer, reportData, pageSize);
            }
            catch (ReportRuntimeChangedException reportRuntimeChangedException)
            {
                ScoringEngineGlobal.ShowErrorMessage("Report Error", reportRuntimeChangedException.Message);
            }

            // Runs after a successful render and also after a caught runtime-change error, so the
            // overlay is requested in both cases.
            ScoringEngineGlobal.OnReportNavigation(showReportsOverlay: true);
        }

        #endregion

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Always an empty string, so the object as a whole never reports an error.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Every property lookup goes through ValidateProperty, so any validation added there would
        /// apply to all bound properties.
        /// </summary>
        public string this[string propertyName] => ValidateProperty(propertyName);

        /// <summary>
        /// Returns an empty string for every property name, including unknown or empty ones, which
        /// IDataErrorInfo treats as valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion
    }
}
