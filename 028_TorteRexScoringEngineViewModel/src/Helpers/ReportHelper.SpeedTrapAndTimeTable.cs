/*
 * Builds report data for three printable reports: a speed trap ranking and a detailed and a
 * condensed event time table. Each method reads its rows through ScoringEngineGlobal.DataManager
 * and flattens them into simple list objects. It then sets the RDLC file name, the named data
 * sources and the report parameters, calls PopulateGlobalParameters and sets an export file name.
 * The speed trap path resolves each practice session's driver and class, applies an optional class
 * filter, keeps each driver's fastest entry per class and numbers positions within each class.
 * Both time table paths load one day's items, wrap them in view models and let EventHelper update
 * race information before copying them into rows.
 */
using System.Collections.ObjectModel;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Helper (extension library) for Report Functionality
    /// </summary>
    public static partial class ReportHelper
    {
        /// <summary>
        /// speed trap reportdata
        /// </summary>
        /// <param name="trackLID">The track lid.</param>
        /// <param name="startPCDateTime">The start pc date time.</param>
        /// <param name="endPCDateTime">The end pc date time.</param>
        /// <param name="raceClassLID">The race class lid.</param>
        /// <param name="isDriverCountryFlagsAndAbbreviations">if set to <c>true</c> [is driver country flags and abbreviations].</param>
        /// <returns></returns>
        public static ReportData GetSpeedTrapReportData(long trackLID, DateTime startPCDateTime, DateTime endPCDateTime, long? raceClassLID, bool isDriverCountryFlagsAndAbbreviations)
        {
            // The result object is filled step by step below and is only returned complete at the
            // end, except for the early exit on an unknown class.
            ReportData result = new ReportData();

            List<SpeedTrapList> speedTrapListItems = new List<SpeedTrapList>();

            RaceClass? raceClass = null;

            // A class filter is optional; when it is null the report covers every class and the
            // "All" caption is used.
            if (raceClassLID != null)
            {
                raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(raceClassLID.Value);

                if (raceClass == null)
                {
                    // An unknown class LID returns null even though the return type is not
                    // nullable; the null-forgiving operator only silences the compiler, so callers
                    // get a real null here.
                    return (null)!;
                }
            }

            // The local start and end times are converted to UTC microseconds because sessions are
            // queried by their StartMicrosecondsUTC.
            List<PracticeSession> practiceSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByStartMicrosecondsUTCRange(trackLID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(startPCDateTime), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(endPCDateTime));
            // Transponder registrations, active drivers and active classes are loaded once, so
            // each session below resolves against in-memory lists instead of querying again. A
            // session whose driver or class is not active ends up with a null driver or class.
            List<DriverRaceClassTransponder>? driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponders();
            List<Driver>? drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
            List<RaceClass>? raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();

            foreach (PracticeSession practiceSession in practiceSessions)
            {
                var speedTrapListItem = new SpeedTrapList();

                speedTrapListItem.Transponder = DisplayHelper.DriverTransponderOrVideoFrequencyDisplay(practiceSession.TransponderNumber, practiceSession.CarID, practiceSession.VideoFrequency);
                Driver? driver = null;
                RaceClass? raceClassFromPracticeSession = null;

                // A session that already carries both a driver and a class is resolved directly.
                // Otherwise the driver and class come from the transponder registration matching
                // type, number and car ID.
                if (practiceSession.DriverLID != null &&
                    practiceSession.RaceClassLID != null)
                {
                    driver = drivers.Where(x => x.LID == practiceSession.DriverLID).FirstOrDefault();
                    raceClassFromPracticeSession = raceClasses.Where(x => x.LID == practiceSession.RaceClassLID).FirstOrDefault();
                }
                else
                {

                    // Ordering by IsPrimary descending puts true before false, so when several
                    // registrations match the same transponder the primary one wins.
                    DriverRaceClassTransponder? driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.Type == practiceSession.TransponderType && x.TransponderNumber == practiceSession.TransponderNumber && x.CarID == practiceSession.CarID).OrderByDescending(x => x.IsPrimary).FirstOrDefault();
                    if (driverRaceClassTransponder != null)
                    {
                        // SingleOrDefault here, unlike FirstOrDefault above, throws if the active
                        // lists ever hold two entries with the same LID.
                        driver = drivers.Where(x => x.LID == driverRaceClassTransponder.DriverLID).SingleOrDefault();
                        raceClassFromPracticeSession = raceClasses.Where(x => x.LID == driverRaceClassTransponder.RaceClassLID).SingleOrDefault();
                    }
                }

                //If we're filtering for a specific race class, exclude drivers from another or no race class
                if (raceClassLID != null &&
                    (raceClassFromPracticeSession == null ||
                    raceClassFromPracticeSession.LID != raceClassLID))
                {
                    // Under a class filter, sessions with no resolved class or with another class
                    // are dropped before any row is built.
                    continue;
                }

                speedTrapListItem.DriverLID = driver?.LID;
                speedTrapListItem.DriverName = DisplayHelper.DriverNameDisplay(driver);

                speedTrapListItem.RaceClassLID = raceClassFromPracticeSession?.LID;
                // Sessions without a resolved class still appear, grouped under a null
                // RaceClassLID and shown as "N/A".
                speedTrapListItem.RaceClassName = raceClassFromPracticeSession == null ? "N/A" : raceClassFromPracticeSession.Name;
                speedTrapListItem.PCDateTime = DisplayHelper.DateTimeDisplay(TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(practiceSession.StartMicrosecondsUTC));
                // Speed is the display text in the configured unit, while SortSpeed keeps the raw
                // KPH value for ranking. A missing speed sorts as 0, so such sessions rank last.
                speedTrapListItem.Speed = SpeedHelper.DisplayMeasurementUnitsPerHour(practiceSession.FastestSpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType) + DisplayHelper.MeasurementUnitTypeSpeedDisplay();
                speedTrapListItem.SortSpeed = practiceSession.FastestSpeedTrapKPH.HasValue ? practiceSession.FastestSpeedTrapKPH.Value : 0;
                speedTrapListItem.Voltage = DisplayHelper.VoltageDisplay(practiceSession.LastVoltage);
                speedTrapListItem.Temperature = DisplayHelper.TemperatureConvertDisplay(practiceSession.LastTemperatureCelcius);

                speedTrapListItems.Add(speedTrapListItem);
            }

            //lookup driver country abbreviation and flag image for driver name display
            if (isDriverCountryFlagsAndAbbreviations == true)
            {
                // Driver LIDs are collected so that all driver profiles can be fetched in one
                // call. Rows without a driver are skipped here.
                List<long> speedTrapListItemsByRaceClassDriverLID = speedTrapListItems.Where(x => x.DriverLID != null).Select(x => x.DriverLID!.Value).ToList();

                List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(speedTrapListItemsByRaceClassDriverLID);
                List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

                foreach (var speedTrapListItem in speedTrapListItems)
                {
                    if (speedTrapListItem.DriverLID != null)
                    {
                        // The driver is looked up again from the active list because the row only
                        // stores its LID.
                        Driver? driver = drivers.Where(x => x.LID == speedTrapListItem.DriverLID.Value).FirstOrDefault();

                        if (driver != null)
                        {
                            DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                            if (driverProfile != null)
                            {
                                // The name is only rebuilt when the profile has a country;
                                // otherwise the plain name set earlier stays.
                                if (driverProfile.CountryID != null)
                                {
                                    // The country may not be found, in which case null is passed
                                    // on to DriverNameDisplay together with the driver.
                                    Country? country = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();

                                    speedTrapListItem.DriverName = DisplayHelper.DriverNameDisplay(driver, country);
                                }
                            }
                        }
                    }
                }
            }

            List<SpeedTrapList> speedTrapListItemsFastestLaps = new List<SpeedTrapList>();
            // Distinct keeps null as its own value, so sessions without a class form one group of
            // their own.
            List<long?>? uniqueRaceClassLIDs = speedTrapListItems.Select(x => x.RaceClassLID).Distinct().ToList();

            foreach (long? uniqueRaceClassLID in uniqueRaceClassLIDs)
            {
                List<SpeedTrapList> speedTrapListItemsByRaceClass = speedTrapListItems.Where(x => x.RaceClassLID == uniqueRaceClassLID).ToList();
                // A null driver LID is also a single group, so all unresolved-driver sessions in a
                // class collapse into one row: their fastest.
                List<long?>? speedTrapListItemsByRaceClassDistinctDriverLIDs = speedTrapListItemsByRaceClass.Select(x => x.DriverLID).Distinct().ToList();

                foreach (long? speedTrapListItemsByRaceClassDistinctDriverLID in speedTrapListItemsByRaceClassDistinctDriverLIDs)
                {
                    List<SpeedTrapList> speedTrapListItemsByRaceClassDistinctDriver = speedTrapListItemsByRaceClass.Where(x => x.DriverLID == speedTrapListItemsByRaceClassDistinctDriverLID).ToList();
                    // First cannot fail, because every driver LID was taken from this same class
                    // list. For example, a driver with sessions at 80, 95 and 90 keeps only the 95
                    // row. The sort is stable, so on equal speeds the earlier session is kept.
                    speedTrapListItemsFastestLaps.Add(speedTrapListItemsByRaceClassDistinctDriver.OrderByDescending(x => x.SortSpeed).First());
                }
            }

            // The final dataset is ordered fastest first across all classes, which is the order
            // the report receives.
            speedTrapListItemsFastestLaps = speedTrapListItemsFastestLaps.OrderByDescending(x => x.SortSpeed).Distinct().ToList();

            foreach (long? uniqueRaceClassLID in uniqueRaceClassLIDs)
            {
                // Filtering keeps the descending speed order, so the first row in each class is
                // the fastest. For speeds 110, 100 and 95 in one class, the positions become 1, 2
                // and 3.
                List<SpeedTrapList> speedTrapListItemsFastestLapsByRaceClass = speedTrapListItemsFastestLaps.Where(x => x.RaceClassLID == uniqueRaceClassLID).ToList();

                // The position restarts at 1 for every class, including the null-class group.
                int position = 1;

                foreach (SpeedTrapList speedTrapListItemsFastestLapByRaceClass in speedTrapListItemsFastestLapsByRaceClass)
                {
                    if (speedTrapListItemsFastestLapByRaceClass.RaceClassLID == uniqueRaceClassLID)
                    {
                        // SpeedTrapList is a class, since its properties are assigned through a
                        // foreach variable, so this write changes the same objects held in
                        // speedTrapListItemsFastestLaps and reaches the report dataset.
                        speedTrapListItemsFastestLapByRaceClass.Position = position;
                        position++;
                    }
                }
            }

            result.ReportFileName = "SpeedTrapReport.rdlc";
            result.IsLandscape = false;

            result.ReportDataSources = new();
            // The key is the dataset name the RDLC report binds this list to.
            result.ReportDataSources.Add("SpeedTrapListDataSet", speedTrapListItemsFastestLaps);

            result.SubreportDataSources = new();

            result.Parameters = new();
            // The caption shows the filtered class name, or "All" when no filter was given.
            result.Parameters.Add("RaceClassDisplay", raceClass == null ? "All" : raceClass.Name);
            result.Parameters.Add("ReportParameters", string.Format("{0} - {1}", DisplayHelper.DateTimeDisplay(startPCDateTime), DisplayHelper.DateTimeDisplay(endPCDateTime)));

            PopulateGlobalParameters(result);

            // The export name carries only the start date, formatted as yyyyMMdd, not the end of
            // the range.
            result.ExportFileName = string.Format("SpeedTrapResult-{0}", startPCDateTime.ToString("yyyyMMdd"));

            return result;
        }

        /// <summary>
        /// Event time table detail reportdata
        /// </summary>
        /// <param name="eventLID">The event lid.</param>
        /// <param name="eventTimeTableDate">The event time table date.</param>
        /// <param name="predictRaceInfoRaceClasses">if set to <c>true</c> [predict race info race classes].</param>
        /// <returns></returns>
        public static ReportData GetEventTimeTableDetailReportData(long eventLID, DateTime eventTimeTableDate, bool predictRaceInfoRaceClasses)
        {
            ReportData result = new ReportData();

            // The event may be null; it is only handed to PopulateGlobalParameters.
            Event? @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            List<EventTimeTableList> eventTimeTableItems = new List<EventTimeTableList>();

            // The time table is used without a null check, so an event without a time table fails
            // at the LID access below.
            EventTimeTable eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            ObservableCollection<EventTimeTableDetailedItemViewModel> eventTimeTableRaces = new ObservableCollection<EventTimeTableDetailedItemViewModel>();

            // The range runs from midnight to 23:59:59 of the given date, so any time part of
            // eventTimeTableDate is ignored. The items come ordered by their order number, and
            // that order is kept in the report.
            foreach (EventTimeTableDetailedItem eventTimeTableDetailedItem in ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTable.LID, eventTimeTableDate.Date, eventTimeTableDate.Date.AddDays(1).AddSeconds(-1)))
            {
                // Each item is wrapped in a view model with a null first argument, because the
                // display properties read below come from the view model.
                EventTimeTableDetailedItemViewModel eventTimeTableDetailedItemViewModel = new EventTimeTableDetailedItemViewModel(null, eventTimeTableDetailedItem);
                eventTimeTableRaces.Add(eventTimeTableDetailedItemViewModel);
            }

            // This runs on the selected event's LID and before the rows are built, because the
            // loop below copies RaceClassName and RaceInformation from these same view models.
            EventHelper.UpdateEventTimeTableRaceInformationRaceClass(ScoringEngineGlobal.SelectedEvent.LID, eventTimeTableRaces, predictRaceInfoRaceClasses);

            foreach (EventTimeTableDetailedItemViewModel eventTimeTableItem in eventTimeTableRaces)
            {
                EventTimeTableList eventTimeTableList = new EventTimeTableList();
                eventTimeTableList.Time = DisplayHelper.TimeDisplay(eventTimeTableItem.StartDateTime, true);
                eventTimeTableList.TypeName = eventTimeTableItem.TypeDisplay;
                eventTimeTableList.Duration = eventTimeTableItem.Duration;
                eventTimeTableList.Round = eventTimeTableItem.Round;
                // A missing race order number prints as an empty cell instead of failing on
                // .Value.
                eventTimeTableList.RaceOrderNumber = eventTimeTableItem.RaceOrderNumber == null ? string.Empty : eventTimeTableItem.RaceOrderNumber.Value.ToString();
                eventTimeTableList.RaceClassName = eventTimeTableItem.RaceClassName;
                eventTimeTableList.RaceInformation = eventTimeTableItem.RaceInformation;
                eventTimeTableList.Notes = eventTimeTableItem.Notes;

                eventTimeTableItems.Add(eventTimeTableList);
            }

            result.ReportFileName = "EventTimeTableDetailReport.rdlc";
            result.IsLandscape = false;

            result.ReportDataSources = new();
            // The detailed report uses a single dataset holding every item of the day.
            result.ReportDataSources.Add("EventTimeTableListDataSet", eventTimeTableItems);

            result.SubreportDataSources = new();

            result.Parameters = new();
            // A null print caption is passed as an empty string, so the parameter always has a
            // value.
            result.Parameters.Add("PrintCaption", eventTimeTable.PrintCaption == null ? string.Empty : eventTimeTable.PrintCaption);
            // In a custom .NET format the "/" is replaced by the current culture's date separator,
            // so the separator can vary while the month/day/year order stays fixed.
            result.Parameters.Add("EventTimeTableDate", eventTimeTableDate.ToString("M/d/yyyy"));

            PopulateGlobalParameters(result, @event);

            // The export name uses the event LID, not the date, so different days of one event
            // share it.
            result.ExportFileName = string.Format("EventTimeTableDetail-Event{0}", eventLID);

            return result;
        }

        /// <summary>
        /// event time table condensed reportdata
        /// </summary>
        /// <param name="eventLID">The event lid.</param>
        /// <param name="eventTimeTableDate">The event time table date.</param>
        /// <param name="isIncludingRaceWarmUps">if set to <c>true</c> [is including race warm ups].</param>
        /// <param name="predictRaceInfoRaceClasses">if set to <c>true</c> [predict race info race classes].</param>
        /// <returns></returns>
        public static ReportData GetEventTimeTableCondensedReportData(long eventLID, DateTime eventTimeTableDate, bool isIncludingRaceWarmUps, bool predictRaceInfoRaceClasses)
        {
            ReportData result = new ReportData();

            Event? @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // The condensed report prints the day in two columns, one list for each half of the
            // items.
            List<EventTimeTableList> eventTimeTableItemsOne = new List<EventTimeTableList>();
            List<EventTimeTableList> eventTimeTableItemsTwo = new List<EventTimeTableList>();

            EventTimeTable eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            ObservableCollection<EventTimeTableDetailedItemViewModel> eventTimeTableRaces = new ObservableCollection<EventTimeTableDetailedItemViewModel>();

            foreach (EventTimeTableDetailedItem eventTimeTableDetailedItem in ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTable.LID, eventTimeTableDate.Date, eventTimeTableDate.Date.AddDays(1).AddSeconds(-1)))
            {
                EventTimeTableDetailedItemViewModel eventTimeTableDetailedItemViewModel = new EventTimeTableDetailedItemViewModel(null, eventTimeTableDetailedItem);
                eventTimeTableRaces.Add(eventTimeTableDetailedItemViewModel);
            }

            // Race information is updated while warm-ups are still in the collection, so the
            // filter below only affects which rows print.
            EventHelper.UpdateEventTimeTableRaceInformationRaceClass(ScoringEngineGlobal.SelectedEvent.LID, eventTimeTableRaces, predictRaceInfoRaceClasses);

            if (isIncludingRaceWarmUps == false)
            {
                // Warm-ups are removed by building a new collection rather than by removing items
                // from the one EventHelper received.
                eventTimeTableRaces = new ObservableCollection<EventTimeTableDetailedItemViewModel>(eventTimeTableRaces.Where(x => x.EventTimeTableItemType != EventTimeTableItemType.WarmUp));
            }

            // Integer division takes the first half rounded down; with 7 items the first list gets
            // 3, and with 0 items both lists stay empty.
            foreach (EventTimeTableDetailedItemViewModel eventTimeTableRace in eventTimeTableRaces.Take(eventTimeTableRaces.Count  / 2).ToList())
            {
                EventTimeTableList eventTimeTableList = new EventTimeTableList();
                eventTimeTableList.Time = DisplayHelper.TimeDisplay(eventTimeTableRace.StartDateTime, true);
                eventTimeTableList.TypeName = eventTimeTableRace.TypeDisplay;
                eventTimeTableList.Duration = eventTimeTableRace.Duration;
                eventTimeTableList.Round = eventTimeTableRace.Round;
                eventTimeTableList.RaceOrderNumber = eventTimeTableRace.RaceOrderNumber == null ? string.Empty : eventTimeTableRace.RaceOrderNumber.Value.ToString();
                eventTimeTableList.RaceClassName = eventTimeTableRace.RaceClassName;
                eventTimeTableList.RaceInformation = eventTimeTableRace.RaceInformation;
                eventTimeTableList.Notes = eventTimeTableRace.Notes;

                eventTimeTableItemsOne.Add(eventTimeTableList);
            }

            // Skip uses the same Count / 2, so the halves never overlap or miss an item, and with
            // an odd count the second list holds the extra row (4 of 7).
            foreach (EventTimeTableDetailedItemViewModel eventTimeTableRace in eventTimeTableRaces.Skip(eventTimeTableRaces.Count / 2).ToList())
            {
                EventTimeTableList eventTimeTableList = new EventTimeTableList();
                eventTimeTableList.Time = DisplayHelper.TimeDisplay(eventTimeTableRace.StartDateTime, true);
                eventTimeTableList.TypeName = eventTimeTableRace.TypeDisplay;
                eventTimeTableList.Duration = eventTimeTableRace.Duration;
                eventTimeTableList.Round = eventTimeTableRace.Round;
                eventTimeTableList.RaceOrderNumber = eventTimeTableRace.RaceOrderNumber == null ? string.Empty : eventTimeTableRace.RaceOrderNumber.Value.ToString();
                eventTimeTableList.RaceClassName = eventTimeTableRace.RaceClassName;
                eventTimeTableList.RaceInformation = eventTimeTableRace.RaceInformation;
                eventTimeTableList.Notes = eventTimeTableRace.Notes;

                eventTimeTableItemsTwo.Add(eventTimeTableList);
            }

            result.ReportFileName = "EventTimeTableCondensedReport.rdlc";
            result.IsLandscape = false;

            result.ReportDataSources = new();
            // The two keys are the two dataset names the condensed RDLC binds to, one for each
            // column.
            result.ReportDataSources.Add("EventTimeTableListDataSet", eventTimeTableItemsOne);
            result.ReportDataSources.Add("EventTimeTableListDataSet2", eventTimeTableItemsTwo);

            result.SubreportDataSources = new();

            result.Parameters = new();
            result.Parameters.Add("PrintCaption", eventTimeTable.PrintCaption == null ? string.Empty : eventTimeTable.PrintCaption);
            result.Parameters.Add("EventTimeTableDate", eventTimeTableDate.ToString("M/d/yyyy"));

            PopulateGlobalParameters(result, @event);

            // As with the detailed report, only the event LID names the export file.
            result.ExportFileName = string.Format("EventTimeTableCondensed-Event{0}", eventLID);

            return result;
        }
    }
}
