/*
 * Builds the data for a lap count report covering one track and a local date range. Practice laps
 * and race laps are counted per race class and summed into overall, practice and race totals. When
 * the track length is known, those totals are also turned into distances. Everything is then
 * packed into a ReportData for the LapCountReport.rdlc layout. Practice rows are added before race
 * rows, and each group follows the order of the race class list.
 */
using TorteRex.TimingEngine.Helpers;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.SharedResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// The start and end times are local PC times. Both queries convert them to UTC
        /// microseconds, and the original values are reused for the displayed date range and the
        /// export file name.
        /// </summary>
        public static ReportData GetLapCountReportData(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime)
        {
            ReportData reportData = new ReportData();

            List<LapCountList> lapCountList = new List<LapCountList>();

            // totalLaps always equals totalPracticeLaps plus totalRaceLaps, because every count
            // added to one of those is also added to totalLaps.
            long totalLaps = 0;
            long totalPracticeLaps = 0;
            long totalRaceLaps = 0;

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            // The extra "Unknown" class with LID 0 is appended after the stored classes, so an
            // Unknown practice row, if there is one, is the last practice row.
            RaceClass raceClassUnknown = new RaceClass();
            raceClassUnknown.Name = "Unknown";
            raceClassUnknown.LID = 0;
            raceClasses.Add(raceClassUnknown);

            Track track = ScoringEngineGlobal.DataManager.GetTrack(trackLID);

            List<PracticeSession> practiceSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByStartMicrosecondsUTCRange(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
            List<PracticeLap> practiceLaps = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLIDList(practiceSessions.Select(x => x.LID).ToList());

            foreach (RaceClass raceClass in raceClasses)
            {
                List<PracticeSession> practiceSessionsInRaceClass = new List<PracticeSession>();

                // For the Unknown class, sessions are matched by a null RaceClassLID, not by a
                // class value of 0.
                if (raceClass.LID == 0)
                {
                    practiceSessionsInRaceClass = practiceSessions.Where(x => x.RaceClassLID == null).ToList();

                    // A class with no sessions in the range produces no row at all, not even a row
                    // with a count of zero.
                    if (practiceSessionsInRaceClass.Any() == false)
                    {
                        continue;
                    }
                }
                else
                {
                    practiceSessionsInRaceClass = practiceSessions.Where(x => x.RaceClassLID == raceClass.LID).ToList();

                    if (practiceSessionsInRaceClass.Any() == false)
                    {
                        continue;
                    }
                }

                // For each lap, the class's session LID list is rebuilt and searched, so the work
                // grows with the number of laps times the number of sessions in the class.
                List<PracticeLap> practiceLapsInRaceClass = practiceLaps.Where(x => practiceSessionsInRaceClass.Select(y => y.LID).ToList().Contains(x.PracticeSessionLID)).ToList();

                // A class that has sessions but no laps in them is skipped as well.
                if (practiceLapsInRaceClass.Any())
                {
                    LapCountList lapCountListItem = new LapCountList();
                    lapCountListItem.isPractice = true;
                    lapCountListItem.RaceClassName = raceClass.Name;
                    lapCountListItem.LapCount = practiceLapsInRaceClass.Count();

                    totalLaps += practiceLapsInRaceClass.Count();
                    totalPracticeLaps += practiceLapsInRaceClass.Count();

                    lapCountList.Add(lapCountListItem);
                }
            }

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByStartMicrosecondsUTCRange(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
            // Race laps come from the data manager's valid-lap query, keyed by the race entries
            // found in the same time range.
            List<RaceLap> raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            // A race entry's class is not read from the entry itself. It comes from the event
            // registration the entry points to.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());

            foreach (RaceClass raceClass in raceClasses)
            {
                List<EventRegistration> eventRegistrationsInRaceClass = new List<EventRegistration>();
                List<RaceEntry> raceEntriesInRaceClass = new List<RaceEntry>();

                // The Unknown class is skipped for races. Race entries whose registration has no
                // class, or whose registration was not returned, are therefore counted in no row
                // and in no total.
                if (raceClass.LID != 0)
                {
                    eventRegistrationsInRaceClass = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).ToList();

                    if (eventRegistrationsInRaceClass.Any() == false)
                    {
                        continue;
                    }

                    // A race row needs matching registrations, matching entries and at least one
                    // lap before it is added.
                    raceEntriesInRaceClass = raceEntries.Where(x => eventRegistrationsInRaceClass.Select(y => y.LID).ToList().Contains(x.EventRegistrationLID)).ToList();

                    if (raceEntriesInRaceClass.Any() == false)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                List<RaceLap> raceLapsInRaceClass = raceLaps.Where(x => raceEntriesInRaceClass.Select(y => y.LID).ToList().Contains(x.RaceEntryLID)).ToList();

                if (raceLapsInRaceClass.Any() == false)
                {
                    continue;
                }

                LapCountList lapCountListItem = new LapCountList();
                lapCountListItem.isPractice = false;
                lapCountListItem.RaceClassName = raceClass.Name;
                lapCountListItem.LapCount = raceLapsInRaceClass.Count();

                totalLaps += raceLapsInRaceClass.Count();
                totalRaceLaps += raceLapsInRaceClass.Count();

                lapCountList.Add(lapCountListItem);
            }

            bool isTotalDistanceVisible = false;
            string totalDistance = string.Empty;
            string totalPracticeDistance = string.Empty;
            string totalRaceDistance = string.Empty;

            // With a track length of zero or less, the three distance strings stay empty and
            // IsTotalDistanceVisible is passed as "False".
            if (track.LengthMeters > 0)
            {
                isTotalDistanceVisible = true;

                // For example, a 400 m track and 25 laps pass 10000 m to the converter. The result
                // is in kilometres or miles depending on the global unit setting, despite the
                // variable's name.
                decimal totalKilometers = SpeedHelper.ConvertLengthMetersToKilometersOrMiles(track.LengthMeters * totalLaps, ScoringEngineGlobal.MeasurementUnitType);

                // The value is rounded to three places, then formatted with "N". That format uses
                // the current culture's default decimal count and group separators, so in en-US
                // 1234.5678 shows as "1,234.57".
                totalDistance = string.Format("{0:N} {1}", Math.Round(totalKilometers, 3), DisplayHelper.MeasurementUnitTypeDistanceDisplay());

                decimal totalPracticeKilometers = SpeedHelper.ConvertLengthMetersToKilometersOrMiles(track.LengthMeters * totalPracticeLaps, ScoringEngineGlobal.MeasurementUnitType);

                totalPracticeDistance = string.Format("{0:N} {1}", Math.Round(totalPracticeKilometers, 3), DisplayHelper.MeasurementUnitTypeDistanceDisplay());
                
                decimal totalRaceKilometers = SpeedHelper.ConvertLengthMetersToKilometersOrMiles(track.LengthMeters * totalRaceLaps, ScoringEngineGlobal.MeasurementUnitType);

                totalRaceDistance = string.Format("{0:N} {1}", Math.Round(totalRaceKilometers, 3), DisplayHelper.MeasurementUnitTypeDistanceDisplay());
            }

            reportData.ReportFileName = "LapCountReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // This key is the dataset name the report layout looks up for its row data.
            reportData.ReportDataSources.Add("LapCountListDataSet", lapCountList);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            // Every report parameter is passed as a string, so the boolean becomes "True" or
            // "False" and the counts become plain integers.
            reportData.Parameters.Add("DateRange", string.Format("{0} - {1}", DisplayHelper.DateDisplay(startPCDateTime), DisplayHelper.DateDisplay(endPCDateTime)));
            reportData.Parameters.Add("TotalLapCount", totalLaps.ToString());
            reportData.Parameters.Add("IsTotalDistanceVisible", isTotalDistanceVisible.ToString());
            reportData.Parameters.Add("TotalDistance", totalDistance);
            reportData.Parameters.Add("PracticeLapCount", totalPracticeLaps.ToString());
            reportData.Parameters.Add("RaceLapCount", totalRaceLaps.ToString());
            reportData.Parameters.Add("TotalPracticeDistance", totalPracticeDistance);
            reportData.Parameters.Add("TotalRaceDistance", totalRaceDistance);

            ReportHelper.PopulateGlobalParameters(reportData, null);

            // Both dates are formatted as yyyyMMdd, and no extension is added here.
            reportData.ExportFileName = string.Format("LapCount-{0}-{1}", startPCDateTime.ToString("yyyyMMdd"), endPCDateTime.ToString("yyyyMMdd"));
            
            return reportData;
        }
    }
}
