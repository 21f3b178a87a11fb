/*
 * Builds the RDLC report data for one practice session held in memory, from a single live view
 * model. It fills one summary row with driver, transponder, times and lap statistics, all
 * formatted as strings. It then adds one row per lap, and each lap time carries the sector times
 * that finished in that lap. Both lists go into named data sources alongside the session
 * parameters. The shared global parameters and an export file name are added last.
 */
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// This class will handle any creation of reports using RDLC definations and objects from the RDLC data objects
    /// </summary>
    public static partial class ReportHelper
    {
        #region ========== RDLC ==========

        /// <summary>
        /// Returns a fully populated ReportData. DriverName stays unset when DriverLID has no value
        /// or the driver lookup returns null. The flag only decides whether a country is looked up
        /// and passed to the name formatter.
        /// </summary>
        public static TorteRex.Reporting.Objects.ReportData.ReportData GetPracticeSessionInMemoryReportData(
            PracticeSessionLiveViewModel practiceSessionLiveViewModel, bool isDriverCountryFlagsAndAbbreviations)
        {
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = new TorteRex.Reporting.Objects.ReportData.ReportData();

            //Data Sources
            List<TorteRex.Reporting.Objects.ReportObjects.PracticeResultList> practiceResultListDataSource = new List<TorteRex.Reporting.Objects.ReportObjects.PracticeResultList>();
            List<TorteRex.Reporting.Objects.ReportObjects.PracticeResultLapList> practiceResultLapListDataSource = new List<TorteRex.Reporting.Objects.ReportObjects.PracticeResultLapList>();

            TorteRex.Reporting.Objects.ReportObjects.PracticeResultList practiceResultList = new TorteRex.Reporting.Objects.ReportObjects.PracticeResultList();
            practiceResultList.PracticeSessionLID = practiceSessionLiveViewModel.PracticeSessionLID;
            if (practiceSessionLiveViewModel.DriverLID.HasValue)
            {
                Driver driver = ScoringEngineGlobal.DataManager.GetDriver(practiceSessionLiveViewModel.DriverLID.Value);
                if (driver != null)
                {
                    Country country = null;
                    // When the flag is false, country stays null, so DriverNameDisplay receives no
                    // country.
                    if (isDriverCountryFlagsAndAbbreviations) country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driver.LID);
                    practiceResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, country, null, null);
                }
            }
            practiceResultList.TransponderDisplay = DisplayHelper.DriverTransponderOrVideoFrequencyDisplay(practiceSessionLiveViewModel.TransponderNumber, practiceSessionLiveViewModel.CarID, practiceSessionLiveViewModel.VideoFrequency);
            // Start and end are stored as UTC microseconds and are converted to local time before
            // formatting with the shared format string.
            practiceResultList.StartPCDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSessionLiveViewModel.StartMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString);
            practiceResultList.EndPCDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSessionLiveViewModel.EndMicrosecondsUTC).ToString(ScoringEngineGlobal.DateTimeFormatString);
            practiceResultList.MinimumLapTimeSeconds = practiceSessionLiveViewModel.MinimumLapTimeSeconds.ToString();
            practiceResultList.MaximumLapTimeSeconds = practiceSessionLiveViewModel.MaximumLapTimeSeconds.ToString();
            // SessionLength, like the lap and elapsed times below, passes false as the third
            // argument, while fastest, average and top averages use the default.
            practiceResultList.SessionLength = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.CompletedTime, 3, false);
            practiceResultList.FastestLap = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.FastestLap, 3);
            practiceResultList.AverageLap = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.AverageLap, 3);
            practiceResultList.NumberOfLaps = practiceSessionLiveViewModel.CompletedLaps.ToString();
            practiceResultList.Top5Average = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.Top5Average, 3);
            practiceResultList.Top10Average = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.Top10Average, 3);
            practiceResultList.Top15Average = DisplayHelper.ToSecondsString(practiceSessionLiveViewModel.Top15Average, 3);
            // A null deviation becomes an empty string; otherwise it is shown with two decimals,
            // so 0.1234 becomes "0.12".
            practiceResultList.StandardDeviation = practiceSessionLiveViewModel.StandardDeviation is null ? string.Empty : string.Format("{0:0.00}", practiceSessionLiveViewModel.StandardDeviation);
            // A null percentage becomes an empty string; otherwise it gets one decimal and a
            // percent sign, so 92.36 becomes "92.4%".
            practiceResultList.ConsistencyPercent = practiceSessionLiveViewModel.ConsistencyPercent is null ? string.Empty : String.Format("{0:F1}%", practiceSessionLiveViewModel.ConsistencyPercent.Value);
            practiceResultListDataSource.Add(practiceResultList);

            // Laps are ordered by when they started, not by LapNumber, and ToList takes a snapshot
            // before the loop runs.
            foreach (PracticeLapViewModel practiceLapViewModel in practiceSessionLiveViewModel.PracticeLapViewModels.OrderBy(x => x.LapStartMicrosecondsUTC).ToList())
            {
                TorteRex.Reporting.Objects.ReportObjects.PracticeResultLapList practiceResultLap = new TorteRex.Reporting.Objects.ReportObjects.PracticeResultLapList();
                practiceResultLap.PracticeSessionLID = practiceSessionLiveViewModel.PracticeSessionLID;
                practiceResultLap.LapNumber = practiceLapViewModel.LapNumber.ToString();
                // A valid lap is marked with "x" and an invalid one is left blank; invalid laps
                // still get a row.
                practiceResultLap.IsValidLap = practiceLapViewModel.IsValid ? "x" : string.Empty;
                practiceResultLap.LapTime = DisplayHelper.ToSecondsString(practiceLapViewModel.LapTimeSeconds, 3, false);
                practiceResultLap.ElapsedTime = DisplayHelper.ToSecondsString(practiceLapViewModel.ElapsedTimeSeconds, 3, false);
                practiceResultLap.Pace = DisplayHelper.RaceResult(false, practiceLapViewModel.PaceLaps, practiceLapViewModel.PaceTotalTimeSeconds);
                string sectorDisplay = string.Empty;
                // Sectors are matched to this lap by the lap they finish in, in the order they
                // appear in PracticeSectorViewModels.
                foreach (var sector in practiceSessionLiveViewModel.PracticeSectorViewModels.Where(sector => sector.LapNumberFinish == practiceLapViewModel.LapNumber).ToList())
                {
                    // Each sector time is followed by a slash, so two sectors build "A/B/".
                    sectorDisplay += string.Format("{0}/", DisplayHelper.ToSecondsString(sector.SectorTimeSeconds, 3, false));
                }

                if (sectorDisplay != string.Empty)
                {
                    // This drops the trailing slash, turning "A/B/" into "A/B", which is then
                    // appended in brackets after the lap time. Laps with no finishing sectors keep
                    // the plain lap time.
                    sectorDisplay = sectorDisplay.Substring(0, sectorDisplay.Length - 1);
                    practiceResultLap.LapTime = practiceResultLap.LapTime + string.Format(" [{0}]", sectorDisplay);
                }

                practiceResultLapListDataSource.Add(practiceResultLap);
            }

            reportData.ReportFileName = "PracticeSessionReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The keys name the datasets, and the summary dataset always holds exactly one row.
            reportData.ReportDataSources.Add("PracticeResultListDataSet", practiceResultListDataSource);
            reportData.ReportDataSources.Add("PracticeResultLapListDataSet", practiceResultLapListDataSource);

            reportData.SubreportDataSources = new Dictionary<string, object>();

            reportData.Parameters = new Dictionary<string, string>();
            reportData.Parameters.Add("PracticeSessionLID", practiceSessionLiveViewModel.PracticeSessionLID.ToString());
            // TotalLaps counts every lap view model, valid or not, while the summary's
            // NumberOfLaps comes from CompletedLaps, so the two can differ.
            reportData.Parameters.Add("TotalLaps", practiceSessionLiveViewModel.PracticeLapViewModels.Count.ToString());

            // This is called after the session parameters so the global ones are added to the same
            // dictionary.
            PopulateGlobalParameters(reportData);

            // The export name uses the local start time to the second, so a start at 14:05:09 ends
            // in "140509". No extension is added here.
            reportData.ExportFileName = string.Format("PracticeSession-{0}", TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSessionLiveViewModel.StartMicrosecondsUTC).ToString("yyyyMMddHHmmss"));

            return reportData;
        }

        #endregion
    }
}
