/*
 * Seeds the races of a round for the race classes the user ticked, moves the timing screen onto
 * the chosen round, and prints or exports that round's lineup report in the background. It also
 * validates the form: the IDataErrorInfo indexer passes each bound property name to
 * ValidateProperty, which returns an error message or an empty string, while Error always returns
 * an empty string. SeedRound wraps its work in a waiting request and an available request on
 * ScoringEngineGlobal. It picks heat-style or mains seeding from the view model's own _roundType
 * field. Print and Archive build the report data first and then hand only the output work to
 * Task.Run.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.Reporting.Rdlc;
using OperatingSystem = System.OperatingSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Returns the highest TypeOrderNumber among the schedule's rounds of the given type. It
        /// returns 0 when there is no such round, so Practice rounds numbered 1, 2 and 3 give 3,
        /// and no Practice rounds give 0.
        /// </summary>
        private Int64 GetMaxTypeOrderNumber(RoundType roundType)
        {
            Round existingRound = null;
            switch (roundType)
            {
                case RoundType.Practice:
                    // Sorting descending and taking FirstOrDefault gives the maximum, or null when
                    // no round of this type exists.
                    existingRound = _scheduleViewModel.Rounds.Where(x => x.Type == RoundType.Practice).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
                    if (existingRound != null)
                        return existingRound.TypeOrderNumber;
                    return 0;
                case RoundType.Seeding:
                    existingRound = _scheduleViewModel.Rounds.Where(x => x.Type == RoundType.Seeding).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
                    if (existingRound != null)
                        return existingRound.TypeOrderNumber;
                    return 0;
                case RoundType.Qualifying:
                    existingRound = _scheduleViewModel.Rounds.Where(x => x.Type == RoundType.Qualifying).OrderByDescending(x => x.TypeOrderNumber).FirstOrDefault();
                    if (existingRound != null)
                        return existingRound.TypeOrderNumber;
                    return 0;
                // Mains, Heat, Major and any other type are not looked up and always give 0.
                default:
                    return 0;
            }
        }

        #region Private Methods

        /// <summary>
        /// Gathers the LIDs of the selected race classes and passes them to RoundHelper along with
        /// the seeding options held in this view model's fields. The seeding style comes from
        /// _roundType, not from round.Type; round only provides the LID to seed into.
        /// </summary>
        private void SeedRound(Round round)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            List<Int64> raceClassLIDs = SeedingRaceClassViewModels.Where(x => x.IsSelected == true).Select(x => x.RaceClassLID).ToList();

            // With no classes selected nothing is seeded; the available request below matches the
            // waiting request made above so that it is not left open.
            if (raceClassLIDs.Count == 0)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                return;
            }

            // Practice, Seeding, Qualifying, Major and Heat all share heat seeding. Mains has its
            // own path with main splitting. Any other type seeds nothing but still reaches the
            // available request at the end.
            switch (_roundType)
            {
                case RoundType.Practice:
                case RoundType.Seeding:
                case RoundType.Qualifying:
                case RoundType.Major:
                case RoundType.Heat:
                    // _duplicateRound?.LID passes null when no round is set to be duplicated.
                    RoundHelper.SeedHeatRoundRaces(ScoringEngineGlobal.SelectedEvent.LID, round.LID, _duplicateRound?.LID, _roundType, _classRaceCreationType, raceClassLIDs, _heatSeedingType, _heatOrderingType, _heatGroupingType, _isUsingHeatGrouping, _heatGroupingCount, _eventSeedingViewModels, _seedingRaceViewModels, _keepSameCarNumbers, _keepSameFPVFrequencies, _assignTransponderRentals, _assignTransponderRentalsType);
                    break;
                case RoundType.Mains:
                    RoundHelper.SeedMainsRoundRaces(ScoringEngineGlobal.SelectedEvent.LID, round.LID, _classRaceCreationType, _mainOrderSplitting, _eventSeedingViewModels, _seedingRaceViewModels, _keepSameCarNumbers, _keepSameFPVFrequencies, _assignTransponderRentals, _assignTransponderRentalsType);
                    break;
            }
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Points the timing screen at _selectedRound, starting on its first active race. It does
        /// nothing while the currently selected global round is still incomplete.
        /// </summary>
        private void SwitchRoundOnTimingScreen()
        {
            // Completion is read from the round that DataManager loads by LID, not from the
            // SelectedRound object itself.
            if (ScoringEngineGlobal.SelectedRound != null && !ScoringEngineGlobal.DataManager.GetRound(ScoringEngineGlobal.SelectedRound.LID).IsComplete)
                return;
            // When the time table counts down between races, the countdown is reset to wait for
            // race screen navigation before the round changes.
            if (ScoringEngineGlobal.TimeTableWorker.IsTimeTableCountdownsBetweenRaces) // Countdowns in between races case
                ScoringEngineGlobal.TimeTableWorker.ResetToWaitForRaceScreenNavigation();

            // A detailed time table is unlinked from the race screen only for the forced change,
            // and the link is restored after it.
            if (ScoringEngineGlobal.TimeTableWorker.IsTimeTableDetailed)
                ScoringEngineGlobal.TimeTableWorker.IsTimeTableLinkedToRaceScreen = false;

            Race selectedRace = null;
            // Races come ordered by order number, so index 0 is the first active race of the
            // round.
            var activeRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(_selectedRound.LID).ToList();
            if (activeRaces.Count > 0)
                selectedRace = activeRaces[0];

            // A race LID of 0 is sent when the round has no active races, so the screen still
            // switches to the round.
            if (selectedRace != null)
                ScoringEngineGlobal.OnForceRaceChange(_selectedRound.LID, selectedRace.LID, true);
            else
                ScoringEngineGlobal.OnForceRaceChange(_selectedRound.LID, 0, true);

            if(ScoringEngineGlobal.TimeTableWorker.IsTimeTableDetailed)
                ScoringEngineGlobal.TimeTableWorker.IsTimeTableLinkedToRaceScreen = true;

            // Raised after the link is restored, so listeners see the time table linked again.
            ScoringEngineGlobal.OnRaceChange();
        }

        /// <summary>
        /// Builds the lineup report data on the calling thread from the selected round and the
        /// global lineup settings, then prints it on a background task. Printing happens only when
        /// OperatingSystem.IsWindowsVersionAtLeast(6, 1) is true; otherwise the task does nothing.
        /// </summary>
        private void Print()
        {
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, null, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            Task.Run(() =>
            {
                // The copy count is cast to Int16 as PrintReport requires.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                    RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (Int16)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
            });
        }

        /// <summary>
        /// Exports the same lineup report data once for each enabled format (PDF, PNG, Word,
        /// Excel). Each file goes to that format's folder as adjusted by AddEventFolder for the
        /// selected event and uses the report's ExportFileName. Two enabled flags give two files,
        /// and no enabled flag writes nothing.
        /// </summary>
        private void Archive()
        {
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, _scheduleViewModel.RoundSelected.LID, null, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            Task.Run(() =>
            {
                if (ScoringEngineGlobal.IsPDFCreated)
                    RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PDF, ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                if (ScoringEngineGlobal.IsPNGCreated)
                    RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PNG, ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                if (ScoringEngineGlobal.IsWordCreated)
                    RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Word, ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                if (ScoringEngineGlobal.IsExcelCreated)
                    RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Excel, ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
            });
        }

        #endregion

        #region Error checking

        /// <summary>
        /// Errors are reported only per property through the indexer, so the object-level error is
        /// always empty.
        /// </summary>
        public string Error
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Binding asks this indexer with a property name, and an empty string means the value is
        /// valid.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Returns the first rule broken by the named property, or an empty string; names that are
        /// not listed always pass. For example, with _useRoundType Seeding and 3 seeding rounds, a
        /// value of 4 for UseLastRoundsCount fails the total-rounds rule, while 0 fails the "1 or
        /// greater" rule, which is checked first, so the upper bound is never tested.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            String returnValue = String.Empty;

            switch (propertyName)
            {
                case "UseLastRoundsCount":
                    if (UseLastRoundsCount < 1)
                    {
                        returnValue = "Last number of round(s) must be 1 or greater.";
                    }
                    else
                    {
                        // The upper bound is checked only for Practice, Seeding and Qualifying;
                        // for any other _useRoundType, every count of 1 or more passes.
                        switch (_useRoundType)
                        {
                            case RoundType.Practice:
                                if (UseLastRoundsCount > _actualTotalNumberOfPracticeRounds)
                                    returnValue = "Last number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                            case RoundType.Seeding:
                                if (UseLastRoundsCount > _actualTotalNumberOfSeedingRounds)
                                    returnValue = "Last number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                            case RoundType.Qualifying:
                                if (UseLastRoundsCount > _actualTotalNumberOfQualifyingRounds)
                                    returnValue = "Last number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                        }
                    }
                    break;
                case "UseBestRoundsCount":
                    if (UseBestRoundsCount < 1)
                    {
                        returnValue = "Best number of round(s) must be 1 or greater.";
                    }
                    else
                    {
                        // The same bounds are applied to the best-rounds count, against the same
                        // per-type totals.
                        switch (_useRoundType)
                        {
                            case RoundType.Practice:
                                if (UseBestRoundsCount > _actualTotalNumberOfPracticeRounds)
                                    returnValue = "Best number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                            case RoundType.Seeding:
                                if (UseBestRoundsCount > _actualTotalNumberOfSeedingRounds)
                                    returnValue = "Best number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                            case RoundType.Qualifying:
                                if (UseBestRoundsCount > _actualTotalNumberOfQualifyingRounds)
                                    returnValue = "Best number of round(s) must be less than or equal to the total number of rounds.";

                                break;
                        }
                    }
                    break;
                case "SeedingImportFilePath":
                    // File.Exists returns false for a null, empty or missing path, so all of these
                    // give the error.
                    if (!File.Exists(SeedingImportFilePath))
                        returnValue = "Import file path must be valid";

                    break;
                case "TopLCQPositionsCount":
                    if (TopLCQPositionsCount < 1)
                        returnValue = "Position count must be 1 or greater.";

                    break;
                case "InsertLCQResultsAtPosition":
                    if (InsertLCQResultsAtPosition < 1)
                        returnValue = "Position must be 1 or greater.";

                    break;
                case "SeedStartingFromPosition":
                    if (SeedStartingFromPosition < 1)
                        returnValue = "Seed starting from position must be 1 or greater.";

                    break;
                case "DriverLimitCount":
                    if (DriverLimitCount < 1)
                        returnValue = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.DriverDisplay(true, false, false) + " limit  must be 1 or greater.";

                    break;
            }

            return returnValue;
        }
        #endregion
    }
}
