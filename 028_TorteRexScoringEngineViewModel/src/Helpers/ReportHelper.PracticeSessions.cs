/*
 * Builds ReportData packages for RDLC practice reports, either for every practice session on a
 * track found through a local date range or for one session chosen by its LID. Each method loads
 * sessions, drivers, countries, laps and valid sectors through ScoringEngineGlobal.DataManager. It
 * flattens each session into a PracticeResultList row of display strings and each lap into a
 * PracticeResultLapList row. It then fills the report file names, data sources and parameters,
 * calls PopulateGlobalParameters, and sets the export file name last. The range report binds
 * session rows to its main report and passes both row lists to a PracticeSessionReport subreport,
 * while the single-session report binds both lists directly to that same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// Looks up drivers and profiles in batches rather than once per session, then joins them
        /// in memory inside the loop. Returns null instead of an empty report when the range holds
        /// no sessions, so callers must check the result before rendering.
        /// </summary>
        public static ReportData GetPracticeSessionRangeData(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime, bool isDriverCountryFlagsAndAbbreviations)
        {
            ReportData reportData = new ReportData();

            List<PracticeResultList> practiceResultLists = new List<PracticeResultList>();
            List<PracticeResultLapList> practiceResultLapLists = new List<PracticeResultLapList>();

            // The local start and end times are converted to UTC microseconds because sessions are
            // queried by microsecond UTC timestamps.
            List<PracticeSession> practiceSessionList = ScoringEngineGlobal.DataManager.GetPracticeSessionsByEndMicrosecondsUTCRange(trackLID, startPCDateTime.ConvertDateTimeLocalToMicrosecondsUTC(), endPCDateTime.ConvertDateTimeLocalToMicrosecondsUTC());

            // Sessions without a driver are left out of the lookup, so every driver for the range
            // is fetched in one call.
            List<Driver> driverList = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(practiceSessionList.Where(x => x.DriverLID != null).Select(x => x.DriverLID!.Value).ToList());

            List<DriverProfile> driverProfileList = new List<DriverProfile>();

            // If no drivers matched, the profile query is skipped and the list stays empty, so
            // each profile lookup below finds nothing.
            if (driverList.Count > 0)
                driverProfileList = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverList.Select(x => x.LID).ToList());

            // Countries are loaded whether or not flags are wanted, because the list is only
            // consulted when isDriverCountryFlagsAndAbbreviations is true.
            List<Country> countryList = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // This check comes after the lookups, so an empty range still runs the driver and
            // country queries before returning null.
            if (practiceSessionList.Count == 0)
                return null;

            foreach (PracticeSession practiceSession in practiceSessionList)
            {
                PracticeResultList practiceResultList = new PracticeResultList();

                practiceResultList.PracticeSessionLID = practiceSession.LID;

                // A session with no DriverLID, or whose driver is missing from driverList, leaves
                // DriverName unset, and only the transponder column identifies it.
                if (practiceSession.DriverLID != null)
                {
                    Driver? driver = driverList.Where(x => x.LID == practiceSession.DriverLID!.Value).FirstOrDefault();

                    if (driver != null)
                    {
                        Country? driverRegisteredCountry = null;

                        // When flags are off, driverRegisteredCountry stays null and
                        // DriverNameDisplay is given no country.
                        if (isDriverCountryFlagsAndAbbreviations)
                        {
                            DriverProfile? driverProfile = driverProfileList.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                            // FirstOrDefault keeps the country null when the profile's CountryID
                            // matches no loaded country.
                            if (driverProfile != null)
                                driverRegisteredCountry = countryList.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                        }

                        practiceResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, driverRegisteredCountry);
                        string driverNameTrimmed = DisplayHelper.DriverNameDisplay(driver, driverRegisteredCountry);
                    }
                }

                practiceResultList.TransponderDisplay = DisplayHelper.DriverTransponderOrVideoFrequencyDisplay(practiceSession.TransponderNumber, practiceSession.CarID, practiceSession.VideoFrequency);

                // Stored UTC microseconds are turned back into local time and formatted with the
                // shared ScoringEngineGlobal.DateTimeFormatString.
                practiceResultList.StartPCDateTime = practiceSession.StartMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal().ToString(ScoringEngineGlobal.DateTimeFormatString);
                practiceResultList.EndPCDateTime = practiceSession.EndMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal().ToString(ScoringEngineGlobal.DateTimeFormatString);

                practiceResultList.MinimumLapTimeSeconds = practiceSession.MinimumLapTimeSeconds.ToString();
                practiceResultList.MaximumLapTimeSeconds = practiceSession.MaximumLapTimeSeconds.ToString();

                // Time values go through ToSecondsString with three decimals, so all session
                // columns share one precision.
                practiceResultList.SessionLength = DisplayHelper.ToSecondsString(practiceSession.CompletedTime, 3);
                practiceResultList.FastestLap = DisplayHelper.ToSecondsString(practiceSession.FastestLap, 3);
                practiceResultList.AverageLap = DisplayHelper.ToSecondsString(practiceSession.AverageLap, 3);
                practiceResultList.NumberOfLaps = practiceSession.CompletedLaps.ToString();
                practiceResultList.Top5Average = DisplayHelper.ToSecondsString(practiceSession.Top5Average, 3);
                practiceResultList.Top10Average = DisplayHelper.ToSecondsString(practiceSession.Top10Average, 3);
                practiceResultList.Top15Average = DisplayHelper.ToSecondsString(practiceSession.Top15Average, 3);
                // A null statistic becomes an empty cell. The percent sign sits outside the format
                // braces, so it is a literal and the value is not scaled: a ConsistencyPercent of
                // 92.46 gives "92.5%", and a StandardDeviation of 0.456 gives "0.46".
                practiceResultList.StandardDeviation = practiceSession.StandardDeviation == null ? string.Empty : string.Format("{0:0.00}", practiceSession.StandardDeviation);
                practiceResultList.ConsistencyPercent = practiceSession.ConsistencyPercent == null ? string.Empty : string.Format("{0:F1}%", (double)practiceSession.ConsistencyPercent.Value);

                practiceResultLists.Add(practiceResultList);
            }

            // Laps for all sessions come back in one query, ordered by lap number only. Each row
            // keeps its PracticeSessionLID so it can be tied back to its session row.
            List<PracticeLap> practiceLapList = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLIDList(practiceSessionList.Select(x => x.LID).ToList()).OrderBy(x => x.LapNumber).ToList();

            // Only valid sectors are loaded, so sector times on a lap never include invalid
            // splits.
            List<PracticeSector> practiceSectorList = ScoringEngineGlobal.DataManager.GetPracticeSectorsValidByPracticeSessionLIDList(practiceSessionList.Select(x => x.LID).ToList());

            practiceSectorList = practiceSectorList.OrderBy(x => x.SectorNumber).ToList();

            foreach (PracticeLap practiceLap in practiceLapList)
            {
                PracticeResultLapList practiceResultLapList = new PracticeResultLapList();

                practiceResultLapList.PracticeSessionLID = practiceLap.PracticeSessionLID;
                practiceResultLapList.LapNumber = practiceLap.LapNumber.ToString();
                // A valid lap is marked "x" and an invalid lap gets an empty cell.
                practiceResultLapList.IsValidLap = practiceLap.IsValid ? "x" : string.Empty;
                practiceResultLapList.LapTime = DisplayHelper.ToSecondsString(practiceLap.LapTimeSeconds, 3);
                practiceResultLapList.ElapsedTime = DisplayHelper.ToSecondsString(practiceLap.ElapsedTimeSeconds, 3);
                // Pace is built from the lap's PaceLaps and PaceTotalTimeSeconds, with paceOnly
                // set so RaceResult returns only the pace part.
                practiceResultLapList.Pace = DisplayHelper.RaceResult(false, practiceLap.PaceLaps, practiceLap.PaceTotalTimeSeconds, paceOnly: true);

                // Sectors are matched on both start lap and session, because lap numbers repeat
                // across the sessions in this range.
                List<PracticeSector> practiceSectorLIDsFilteredList = practiceSectorList.Where(x => x.LapNumberStart == practiceLap.LapNumber && x.PracticeSessionLID == practiceLap.PracticeSessionLID).ToList();

                string sectorTimeConcatenated = string.Empty;

                foreach (PracticeSector practiceSector in practiceSectorLIDsFilteredList.OrderBy(x => x.SectorNumber))
                {
                    // Each sector time gets a trailing slash, and the last one is trimmed below.
                    sectorTimeConcatenated += string.Format("{0}/", DisplayHelper.ToSecondsString(practiceSector.SectorTimeSeconds, 3));
                }

                // A lap with no valid sectors keeps its plain lap time with no brackets.
                if (sectorTimeConcatenated != string.Empty)
                {
                    // Removes the final slash. For example, sectors of 10.123 and 12.456 build
                    // "10.123/12.456/", which becomes "10.123/12.456", and the lap time then gains
                    // the suffix " [10.123/12.456]".
                    sectorTimeConcatenated = sectorTimeConcatenated.Substring(0, sectorTimeConcatenated.Length - 1);

                    practiceResultLapList.LapTime += string.Format(" [{0}]", sectorTimeConcatenated);
                }

                practiceResultLapLists.Add(practiceResultLapList);
            }

            // Portrait main report for the range, with one session row per entry.
            reportData.ReportFileName = "PracticeSessionRangeReport.rdlc";
            reportData.IsLandscape = false;

            // The main report receives only the session rows. The subreport below receives both
            // session and lap rows so it can render per-session lap detail.
            reportData.ReportDataSources = new Dictionary<string, object>
            {
                { "PracticeResultListDataSet", practiceResultLists }
            };

            reportData.SubreportName = "PracticeSessionReport";
            reportData.SubreportFileName = "PracticeSessionReport.rdlc";
            reportData.SubreportDataSources = new Dictionary<string, object>
            {
                { "PracticeResultListDataSet", practiceResultLists },
                { "PracticeResultLapListDataSet", practiceResultLapLists }
            };

            // Summary values over the whole range: totals are sums, and each "Best" is the minimum
            // across sessions. The range bounds use the default DateTime.ToString, not the shared
            // format string used for the rows.
            reportData.Parameters = new Dictionary<string, string>
            {
                { "PracticeSessionsStartDateTime", startPCDateTime.ToString() },
                { "PracticeSessionsEndDateTime", endPCDateTime.ToString() },

                { "TotalPracticeSessions", practiceSessionList.Count.ToString() },
                { "TotalLaps", practiceSessionList.Sum(x => x.CompletedLaps).ToString() },
                { "BestFastestLap", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.FastestLap), 3) },
                { "BestAverageLap", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.AverageLap), 3) },
                { "BestTop5Average", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.Top5Average), 3) },
                { "BestTop10Average", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.Top10Average), 3) },
                { "BestTop15Average", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.Top15Average), 3) },
                { "BestTop2Consecutive", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.Top2Consecutive), 3) },
                { "BestTop3Consecutive", DisplayHelper.ToSecondsString(practiceSessionList.Min(x => x.Top3Consecutive), 3) }
            };

            // Called after Parameters has been assigned. Assigning a new Parameters dictionary
            // after this call would replace whatever the call put into it.
            PopulateGlobalParameters(reportData);

            // The yyyyMMddHHmmss stamps contain no separators, so the range export name is usable
            // as a file name and sorts by time.
            reportData.ExportFileName = string.Format("PracticeSessionRange-{0}-{1}", startPCDateTime.ToString("yyyyMMddHHmmss"), endPCDateTime.ToString("yyyyMMddHHmmss"));

            return reportData;
        }

        /// <summary>
        /// Builds the same kind of session and lap rows for one session, but uses single-item
        /// DataManager lookups instead of batch queries with in-memory joins.
        /// </summary>
        public static ReportData GetPracticeSessionReportData(long practiceSessionLID, bool isDriverCountryFlagsAndAbbreviations)
        {
            ReportData reportData = new ReportData();

            List<PracticeResultList> practiceResultLists = new List<PracticeResultList>();
            List<PracticeResultLapList> practiceResultLapLists = new List<PracticeResultLapList>();

            PracticeSession practiceSession = ScoringEngineGlobal.DataManager.GetPracticeSession(practiceSessionLID);

            PracticeResultList practiceResultList = new PracticeResultList();

            practiceResultList.PracticeSessionLID = practiceSession.LID;

            if (practiceSession.DriverLID != null)
            {
                Driver? driver = ScoringEngineGlobal.DataManager.GetDriver(practiceSession.DriverLID.Value);

                if (driver != null)
                {
                    Country? driverRegisteredCountry = null;

                    if (isDriverCountryFlagsAndAbbreviations)
                    {
                        // The country comes from one lookup keyed by driver, replacing the
                        // profile-to-country join used by the range report.
                        driverRegisteredCountry = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driver.LID);
                    }

                    practiceResultList.DriverName = DisplayHelper.DriverNameDisplay(driver, driverRegisteredCountry);
                    string driverNameTrimmed = DisplayHelper.DriverNameDisplay(driver, driverRegisteredCountry);
                }
            }

            practiceResultList.TransponderDisplay = DisplayHelper.DriverTransponderOrVideoFrequencyDisplay(practiceSession.TransponderNumber, practiceSession.CarID, practiceSession.VideoFrequency);

            practiceResultList.StartPCDateTime = practiceSession.StartMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal().ToString(ScoringEngineGlobal.DateTimeFormatString);
            practiceResultList.EndPCDateTime = practiceSession.EndMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal().ToString(ScoringEngineGlobal.DateTimeFormatString);

            practiceResultList.MinimumLapTimeSeconds = practiceSession.MinimumLapTimeSeconds.ToString();
            practiceResultList.MaximumLapTimeSeconds = practiceSession.MaximumLapTimeSeconds.ToString();

            practiceResultList.SessionLength = DisplayHelper.ToSecondsString(practiceSession.CompletedTime, 3);
            practiceResultList.FastestLap = DisplayHelper.ToSecondsString(practiceSession.FastestLap, 3);
            practiceResultList.AverageLap = DisplayHelper.ToSecondsString(practiceSession.AverageLap, 3);
            practiceResultList.NumberOfLaps = practiceSession.CompletedLaps.ToString();
            practiceResultList.Top5Average = DisplayHelper.ToSecondsString(practiceSession.Top5Average, 3);
            practiceResultList.Top10Average = DisplayHelper.ToSecondsString(practiceSession.Top10Average, 3);
            practiceResultList.Top15Average = DisplayHelper.ToSecondsString(practiceSession.Top15Average, 3);
            practiceResultList.StandardDeviation = practiceSession.StandardDeviation == null ? string.Empty : string.Format("{0:0.00}", practiceSession.StandardDeviation);
            practiceResultList.ConsistencyPercent = practiceSession.ConsistencyPercent == null ? string.Empty : string.Format("{0:F1}%", (double)practiceSession.ConsistencyPercent.Value);

            practiceResultLists.Add(practiceResultList);

            // Laps are ordered by lap number so rows print in driving order.
            List<PracticeLap> practiceLapList = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLID(practiceSession.LID).OrderBy(x => x.LapNumber).ToList();

            // Only valid sectors are loaded, ordered by sector number, as in the range report.
            List<PracticeSector> practiceSectorList = ScoringEngineGlobal.DataManager.GetPracticeSectorsValidByPracticeSessionLID(practiceSession.LID);
            practiceSectorList = practiceSectorList.OrderBy(x => x.SectorNumber).ToList();

            foreach (PracticeLap practiceLap in practiceLapList)
            {
                PracticeResultLapList practiceResultLapList = new PracticeResultLapList();

                // Every lap row takes the session's LID directly, since all laps belong to this
                // one session.
                practiceResultLapList.PracticeSessionLID = practiceSession.LID;
                practiceResultLapList.LapNumber = practiceLap.LapNumber.ToString();
                practiceResultLapList.IsValidLap = practiceLap.IsValid ? "x" : string.Empty;
                practiceResultLapList.LapTime = DisplayHelper.ToSecondsString(practiceLap.LapTimeSeconds, 3);
                practiceResultLapList.ElapsedTime = DisplayHelper.ToSecondsString(practiceLap.ElapsedTimeSeconds, 3);
                practiceResultLapList.Pace = DisplayHelper.RaceResult(false, practiceLap.PaceLaps, practiceLap.PaceTotalTimeSeconds, paceOnly: true);

                // Matching on lap number alone is enough here because the sector list holds only
                // this session's sectors.
                List<PracticeSector> practiceSectorLIDsFilteredList = practiceSectorList.Where(x => x.LapNumberStart == practiceLap.LapNumber).ToList();

                string sectorTimeConcatenated = string.Empty;

                foreach (PracticeSector practiceSector in practiceSectorLIDsFilteredList.OrderBy(x => x.SectorNumber))
                {
                    sectorTimeConcatenated += string.Format("{0}/", DisplayHelper.ToSecondsString(practiceSector.SectorTimeSeconds, 3));
                }

                if (sectorTimeConcatenated != string.Empty)
                {
                    sectorTimeConcatenated = sectorTimeConcatenated.Substring(0, sectorTimeConcatenated.Length - 1);

                    practiceResultLapList.LapTime += string.Format(" [{0}]", sectorTimeConcatenated);
                }

                practiceResultLapLists.Add(practiceResultLapList);
            }

            // The same file serves as the subreport of the range report, so both data set names
            // must match those supplied there.
            reportData.ReportFileName = "PracticeSessionReport.rdlc";
            reportData.IsLandscape = false;

            reportData.ReportDataSources = new Dictionary<string, object>
            {
                { "PracticeResultListDataSet", practiceResultLists },
                { "PracticeResultLapListDataSet", practiceResultLapLists }
            };

            // An empty dictionary rather than null, because this report is rendered without a
            // subreport.
            reportData.SubreportDataSources = new Dictionary<string, object>();

            // Only the session LID and lap total are passed. The session's other figures reach the
            // report through the session row.
            reportData.Parameters = new Dictionary<string, string>
            {
                { "PracticeSessionLID", practiceSessionLID.ToString() },
                { "TotalLaps", practiceSession.CompletedLaps.ToString() }
            };

            PopulateGlobalParameters(reportData);

            // The export name uses the session's local start time, stamped without separators.
            reportData.ExportFileName = string.Format("PracticeSession-{0}", practiceSession.StartMicrosecondsUTC.ConvertMicrosecondsUTCToDateTimeLocal().ToString("yyyyMMddHHmmss"));

            return reportData;
        }
    }
}
