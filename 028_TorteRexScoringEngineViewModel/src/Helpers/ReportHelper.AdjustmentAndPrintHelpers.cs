/*
 * Builds the row lists for the adjustments report and supplies small formatting helpers used by
 * other report code. Time adjustment rows start from the race adjustments recorded for an event
 * and walk outward through race entries, event registrations, drivers, classes, races and rounds.
 * Each of those is loaded once in bulk by an ID list and then matched in memory. Status rows start
 * from the event's rounds and walk inward to race entries, adding rows for the DQ, DNS, FS and DNF
 * flags. Both list builders silently drop an item whenever a linked record cannot be found, and
 * both narrow to one race when raceLID is given. The remaining helpers map printer page sizes to
 * reporting page sizes, cap seed result text at 50 characters, and fill the shared header fields
 * of a ReportData from global settings and an optional event.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        #region Adjustment Report Helpers

        /// <summary>
        /// Returns one row per stored race adjustment in the event, optionally narrowed to one
        /// race. Rows follow the order returned by GetRaceAdjustmentsByEventLID, and
        /// SortPermanentNumber carries a sortable form of the car number.
        /// </summary>
        private static List<AdjustmentsList> GetTimeAdjustmentListItemsForAdjustmentReport(long eventLID, long? raceLID)
        {
            var items = new List<AdjustmentsList>();

            var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // Each bulk query below takes its ID list from the previous result, so only records
            // reachable from an adjustment are loaded. Only the race ID list is made Distinct; the
            // other ID lists pass on repeats when several adjustments share an entry, registration
            // or driver.
            var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByEventLID(trackEvent.LID);
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceEntryLIDList(raceAdjustments.Select(x => x.RaceEntryLID).ToList());
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(eventLID);
            var races = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(raceEntries.Select(x => x.RaceLID).Distinct().ToList());
            // The race filter runs after the entries are loaded, so entries from other races stay
            // in raceEntries. Their adjustments are dropped at the race lookup instead. Example:
            // with raceLID 12, an adjustment on an entry in race 15 finds no race and is skipped.
            if (raceLID.HasValue) {
                races = races.Where(x => x.LID == raceLID.Value).ToList();
            }
            // Rounds come from the filtered races, so with raceLID set this holds at most the
            // round of that one race.
            var rounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(races.Select(x => x.RoundLID).Distinct().ToList());

            foreach (var raceAdjustment in raceAdjustments)
            {
                // Each lookup is a linear search in which the first match wins. A missing link at
                // any step omits the adjustment from the report without raising an error.
                var raceEntry = raceEntries.Where(x => x.LID == raceAdjustment.RaceEntryLID).FirstOrDefault();
                if (raceEntry == null)
                {
                    continue;
                }

                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null)
                {
                    continue;
                }

                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver == null)
                {
                    continue;
                }

                // The registration's class fills the class columns, while the race's class, looked
                // up separately below, only feeds the round and race label. The two may differ,
                // but both must be among the event's classes.
                var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (raceClass == null)
                {
                    continue;
                }

                var race = races.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();
                if (race == null)
                {
                    continue;
                }

                var raceClassForRace = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                if (raceClassForRace == null)
                {
                    continue;
                }

                var round = rounds.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                if (round == null)
                {
                    continue;
                }

                // The field, type and number columns are all derived from the adjustment's field
                // type together with its LongNumber and DecimalNumber pair. The number text comes
                // from GetAdjustmentNumberDisplayForReport.
                var newAdjustmentsListItem = new AdjustmentsList
                {
                    CarNumber = eventRegistration.PermanentNumber,
                    CarNumberImage = ImageHelper.CarNumberImageForReport(eventRegistration.PermanentNumber, eventRegistration.PrimaryColor, eventRegistration.SecondaryColor),
                    SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber),
                    DriverLID = driver.LID,
                    DriverName = DisplayHelper.DriverNameDisplay(driver),
                    RaceClassLID = raceClass.LID,
                    RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                    RaceClassName = raceClass.Name,
                    AdjustmentFieldDisplay = DisplayHelper.AdjustmentFieldTypeDisplay(raceAdjustment.AdjustmentFieldType),
                    AdjustmentTypeDispay = DisplayHelper.AdjustmentTypeDisplay(raceAdjustment.AdjustmentType, raceAdjustment.LongNumber, raceAdjustment.DecimalNumber),
                    AdjustmentNumberDisplay = GetAdjustmentNumberDisplayForReport(raceAdjustment.AdjustmentFieldType, raceAdjustment.LongNumber, raceAdjustment.DecimalNumber),
                    AdjustmentNotes = raceAdjustment.Notes,
                    RoundRaceDisplay = DisplayHelper.RoundRaceDisplay(round, race, raceClassForRace),
                };

                items.Add(newAdjustmentsListItem);
            }

            return items;
        }

        /// <summary>
        /// Builds status rows from race entry flags rather than from stored adjustments. Unlike the
        /// time list, the race filter here is applied before entries are loaded, so raceLID narrows
        /// the entries themselves.
        /// </summary>
        private static List<AdjustmentsList> GetStatusAdjustmentListItemsForAdjustmentReport(long eventLID, long? raceLID)
        {
            var items = new List<AdjustmentsList>();

            var rounds = ScoringEngineGlobal.DataManager.GetRoundsByEventLID(eventLID);
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(rounds.Select(x => x.LID).ToList());
            if (raceLID.HasValue)
            {
                races = races.Where(x => x.LID == raceLID.Value).ToList();
            }
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
            // Classes are loaded for the eventLID argument, the same event the rounds come from.
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(eventLID);

            // An entry whose registration, driver, class, race, race class or round cannot be
            // matched produces no rows, just as in the time list.
            foreach (var raceEntry in raceEntries)
            {
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null)
                {
                    continue;
                }

                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver == null)
                {
                    continue;
                }

                var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (raceClass == null)
                {
                    continue;
                }

                var race = races.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();
                if (race == null)
                {
                    continue;
                }

                var raceClassForRace = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                if (raceClassForRace == null)
                {
                    continue;
                }

                var round = rounds.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                if (round == null)
                {
                    continue;
                }
                // The four flag checks are independent ifs rather than else-ifs, so one entry can
                // yield several rows, in the order DQ, DNS, FS, DNF. Example: with IsDisqualified
                // and IsDidNotFinish both true, the same car and race appear twice.
                if (raceEntry.IsDisqualified == true)
                {
                    // All three adjustment columns show the status code. The null-forgiving
                    // operator on DisqualifiedReason only silences the compiler warning, so a null
                    // reason is still stored as the note.
                    var newAdjustmentsListItem = new AdjustmentsList
                    {
                        CarNumber = eventRegistration.PermanentNumber,
                        CarNumberImage = ImageHelper.CarNumberImageForReport(eventRegistration.PermanentNumber, eventRegistration.PrimaryColor, eventRegistration.SecondaryColor),
                        SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber),
                        DriverLID = driver.LID,
                        DriverName = DisplayHelper.DriverNameDisplay(driver),
                        RaceClassLID = raceClass.LID,
                        RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                        RaceClassName = raceClass.Name,
                        AdjustmentFieldDisplay = "DQ",
                        AdjustmentTypeDispay = "DQ",
                        AdjustmentNumberDisplay = "DQ",
                        AdjustmentNotes = raceEntry.DisqualifiedReason!,
                        RoundRaceDisplay = DisplayHelper.RoundRaceDisplay(round, race, raceClassForRace),
                    };

                    items.Add(newAdjustmentsListItem);
                }
                if (raceEntry.IsDidNotStart == true)
                {
                    // DNS rows store an empty note instead of reading a reason from the entry.
                    var newAdjustmentsListItem = new AdjustmentsList
                    {
                        CarNumber = eventRegistration.PermanentNumber,
                        CarNumberImage = ImageHelper.CarNumberImageForReport(eventRegistration.PermanentNumber, eventRegistration.PrimaryColor, eventRegistration.SecondaryColor),
                        SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber),
                        DriverLID = driver.LID,
                        DriverName = DisplayHelper.DriverNameDisplay(driver),
                        RaceClassLID = raceClass.LID,
                        RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                        RaceClassName = raceClass.Name,
                        AdjustmentFieldDisplay = "DNS",
                        AdjustmentTypeDispay = "DNS",
                        AdjustmentNumberDisplay = "DNS",
                        AdjustmentNotes = string.Empty,
                        RoundRaceDisplay = DisplayHelper.RoundRaceDisplay(round, race, raceClassForRace),
                    };

                    items.Add(newAdjustmentsListItem);
                }
                if (raceEntry.IsFalseStart == true)
                {
                    var newAdjustmentsListItem = new AdjustmentsList
                    {
                        CarNumber = eventRegistration.PermanentNumber,
                        CarNumberImage = ImageHelper.CarNumberImageForReport(eventRegistration.PermanentNumber, eventRegistration.PrimaryColor, eventRegistration.SecondaryColor),
                        SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber),
                        DriverLID = driver.LID,
                        DriverName = DisplayHelper.DriverNameDisplay(driver),
                        RaceClassLID = raceClass.LID,
                        RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                        RaceClassName = raceClass.Name,
                        AdjustmentFieldDisplay = "FS",
                        AdjustmentTypeDispay = "FS",
                        AdjustmentNumberDisplay = "FS",
                        AdjustmentNotes = raceEntry.DisqualifiedReason!,
                        RoundRaceDisplay = DisplayHelper.RoundRaceDisplay(round, race, raceClassForRace),
                    };

                    items.Add(newAdjustmentsListItem);
                }
                if (raceEntry.IsDidNotFinish == true)
                {
                    var newAdjustmentsListItem = new AdjustmentsList
                    {
                        CarNumber = eventRegistration.PermanentNumber,
                        CarNumberImage = ImageHelper.CarNumberImageForReport(eventRegistration.PermanentNumber, eventRegistration.PrimaryColor, eventRegistration.SecondaryColor),
                        SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber),
                        DriverLID = driver.LID,
                        DriverName = DisplayHelper.DriverNameDisplay(driver),
                        RaceClassLID = raceClass.LID,
                        RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color),
                        RaceClassName = raceClass.Name,
                        AdjustmentFieldDisplay = "DNF",
                        AdjustmentTypeDispay = "DNF",
                        AdjustmentNumberDisplay = "DNF",
                        AdjustmentNotes = raceEntry.DisqualifiedReason!,
                        RoundRaceDisplay = DisplayHelper.RoundRaceDisplay(round, race, raceClassForRace),
                    };

                    items.Add(newAdjustmentsListItem);
                }
            }

            return items;
        }

        /// <summary>
        /// Formats the value column according to which field the adjustment changes. Count-like
        /// fields (position, lane assignment, stage order and stage total) print LongNumber as an
        /// integer, for example 3 becomes "3". Time fields print DecimalNumber in seconds through
        /// ToSecondsStringForcingTwoLeftCharacters. Any field type not listed falls to the default
        /// and yields an empty string.
        /// </summary>
        private static string GetAdjustmentNumberDisplayForReport(AdjustmentFieldType adjustmentFieldType, long longNumber, decimal? decimalNumber)
        {
            switch (adjustmentFieldType)
            {
                // For the three best lane time arrays, LongNumber acts as a track length. When it
                // is 0, only the time is formatted, using explicit extra arguments. Any other
                // value, for example 660, is passed as trackLengthString "660" to RaceResult with
                // every status flag false and the full track length included.
                case AdjustmentFieldType.RaceBestLaneTimeArray1:
                case AdjustmentFieldType.RaceBestLaneTimeArray2:
                case AdjustmentFieldType.RaceBestLaneTimeArray3:

                    // Only these three cases test for a missing decimal; returning an empty string
                    // here keeps Value from being read.
                    if (!decimalNumber.HasValue)
                    {
                        return string.Empty;
                    }

                    if (longNumber == 0)
                    {
                        return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value, 0, true, false, 0d);
                    }

                    return DisplayHelper.RaceResult(
                        isDidNotParticipate: false,
                        trackLengthString: longNumber.ToString(),
                        resultString: DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value),
                        isDidNotFinish: false,
                        isDisqualified: false,
                        isDidNotStart: false,
                        disqualifiedReason: null,
                        isInlcudeFullTrackLength: true
                        );

                // This case and the other time cases below read decimalNumber.Value directly, so
                // they require a stored decimal. With a null one, Nullable.Value throws
                // InvalidOperationException.
                case AdjustmentFieldType.RoundBestLapTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RoundBestLapTimeArray1:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RoundTotalTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RoundTotalTimeArray1:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RoundBestRaceTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RoundBestTotalNotAcceptedLapsTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceStartTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceFastLapTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RacePosition:
                    return longNumber.ToString();

                case AdjustmentFieldType.RaceLaneAssignment:
                    return longNumber.ToString();

                case AdjustmentFieldType.RaceRolloutOffsetAdder:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceRolloutOffsetSetter:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceElapsedTimeIndividualStartTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceElapsedTimeIndividualEndTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);

                case AdjustmentFieldType.RaceElapsedTimeIndividualTime:
                    return DisplayHelper.ToSecondsStringForcingTwoLeftCharacters(decimalNumber.Value);
                    
                case AdjustmentFieldType.RaceStageOrder:
                    return longNumber.ToString();

                case AdjustmentFieldType.RaceStageTotal:
                    return longNumber.ToString();

                // Unlisted field types break out of the switch and reach the empty-string return
                // after it.
                default:
                    break;
            }

            return string.Empty;
        }

        #endregion

        #region Print Helpers

        /// <summary>
        /// Maps each value one-to-one by name. Any other value, such as an undefined integer cast
        /// to the enum, throws ArgumentOutOfRangeException rather than falling back to a default
        /// size.
        /// </summary>
        public static PageSize ConvertModelPrinterPageSizeToReportingPageSize(PrinterPageSize printerPageSize)
        {
            switch (printerPageSize)
            {
                case PrinterPageSize.Small:
                    return PageSize.Small;

                case PrinterPageSize.Medium:
                    return PageSize.Medium;

                case PrinterPageSize.Large:
                    return PageSize.Large;

                default:
                    throw new ArgumentOutOfRangeException(nameof(printerPageSize));
            }
        }

        #endregion

        #region Registration Helpers

        /// <summary>
        /// Caps seed result text at 50 characters by truncating it. Null, empty and whitespace-only
        /// input is returned unchanged, so null stays null. Example: a 62-character string returns
        /// its first 50 characters, while a string of exactly 50 is returned as is.
        /// </summary>
        public static string RestrictSeedResultLength(string seedResult)
        {
            if (string.IsNullOrWhiteSpace(seedResult))
            {
                return seedResult;
            }

            var maxSeedResultCharacterCount = 50;

            if (seedResult.Length <= maxSeedResultCharacterCount)
            {
                return seedResult;
            }

            return seedResult.Substring(0, maxSeedResultCharacterCount);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the header fields shared by reports, reading the account logo, round name and
        /// graphics setting from ScoringEngineGlobal at call time. A null reportData makes the call
        /// a no-op. The event is optional; without it the event name and date range are a single
        /// space rather than an empty string.
        /// </summary>
        private static void PopulateGlobalParameters(ReportData reportData, Event trackEvent = null)
        {
            if (reportData == null)
            {
                return;
            }

            reportData.IsUsingGlobalParameters = true;
            reportData.AccountLogo = ScoringEngineGlobal.Account.Logo;
            // Uses the same single-space placeholder that GetEventDateRange returns for a missing
            // event, so both header fields behave alike.
            reportData.EventName = trackEvent == null ? " " : trackEvent.Name;
            reportData.EventDateRange = GetEventDateRange(trackEvent);
            reportData.DriverDisplay = DisplayHelper.DriverDisplay();
            reportData.VehicleTypeDisplay = DisplayHelper.VehicleTypeDisplay();
            // MainRoundName is passed through ApplySmartCapitalization before being stored as the
            // final round text.
            reportData.FinalRoundDisplayText = DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName);
            reportData.IsPermanentNumberGraphicsShown = ScoringEngineGlobal.IsPermanentNumberGraphicsShown;
        }

        /// <summary>
        /// Returns a single date when start and end are equal, otherwise the two DateDisplay
        /// strings joined by " - ". The comparison is on full DateTime values, so a start and end
        /// differing only in time still take the range branch.
        /// </summary>
        private static string GetEventDateRange(Event trackEvent)
        {
            if (trackEvent == null)
            {
                return " ";
            }

            if (trackEvent.StartDateTime == trackEvent.EndDateTime)
            {
                return DisplayHelper.DateDisplay(trackEvent.StartDateTime);
            }

            return string.Format("{0} - {1}", DisplayHelper.DateDisplay(trackEvent.StartDateTime), DisplayHelper.DateDisplay(trackEvent.EndDateTime));
        }

        #endregion
    }
}
