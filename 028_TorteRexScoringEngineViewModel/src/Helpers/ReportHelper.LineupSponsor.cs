/*
 * Builds the data for the lineup sponsor sheet of one round. It first loads everything it needs
 * from ScoringEngineGlobal.DataManager: the event, round, registrations, drivers, profiles, class
 * settings, time table, races and entries. It then walks the round's active races, optionally
 * limited to the given race LIDs. For each race it works out a length display and an optional
 * scheduled start time, and adds one row per entry, or a single header-only row when the race has
 * no entries. Rows are sorted within each race before being appended, and an optional per-class
 * registration summary is added. Everything is packed into a ReportData with the RDLC file name,
 * the two datasets and string parameters.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// raceLIDs set to null means every active race in the round is included; any other list
        /// restricts the races to those LIDs. lineupSponsorSheetOrderType picks how rows are sorted
        /// within a race. The three flags switch on the class summary, the time table start times
        /// and the country lookup for driver names.
        /// </summary>
        public static ReportData GetLineupSponsorReportData(long eventLID, long roundLID, List<long> raceLIDs, LineupSponsorSheetOrderType lineupSponsorSheetOrderType, bool isEventRegistrationSummaryOnLineups, bool isDetailedTimeTableTimesOnLineups, bool isDriverCountryFlagsAndAbbreviations)
        {
            var reportData = new ReportData();

            var @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            // Number colors are loaded only when the event uses them; otherwise an empty list
            // means the lookup per entry finds nothing and the registration's own colors are used.
            var eventNumberColors = @event.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>();

            // Called once per report build, before any rows are made, and regardless of which
            // races the raceLIDs filter keeps.
            CloudHelper.QueueLineup(roundLID);

            var lineupSummaryLists = new List<LineupSummaryList>();
            var lineupSponsorLists = new List<LineupSponsorList>();

            var round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            // Registrations, drivers and profiles for the whole event are fetched as lists here,
            // so the lookups inside the entry loop are done in memory with Where and
            // FirstOrDefault.
            var eventRegistrationsForEvent = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
            var eventRegistrationLIDs = eventRegistrationsForEvent.Select(x => x.LID).ToList();
            var driverLIDs = eventRegistrationsForEvent.Select(x => x.DriverLID).ToList();
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            var eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);
            var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
            var fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            var eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            // An event without a time table keeps this list empty, so the start time lookup later
            // finds nothing and raceTime stays empty.
            var eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();
            if (eventTimeTable != null) eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);
            var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            var raceLIDsFromRaces = races.Select(x => x.LID).ToList();
            // Entries are loaded for every active race in the round, before the raceLIDs filter is
            // applied; each race later picks its own entries by RaceLID.
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDsFromRaces);
            var globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            var globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            var raceClassesInEvent = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(eventLID);

            // Where keeps the order of races, not the order of raceLIDs. If raceLIDs lists race 7
            // before race 3 and races holds 3 before 7, the sheet shows 3 then 7. An empty list
            // leaves no races, so both row lists stay empty.
            if (raceLIDs != null)
            {
                races = races.Where(x => raceLIDs.Contains(x.LID)).ToList();
            }

            foreach (var race in races)
            {
                // Matched by the race's class LID; FirstOrDefault yields null when the class is
                // not found among the event's classes.
                var raceClassInEvent = raceClassesInEvent.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                var raceClassDisplay = DisplayHelper.RaceClassDisplay(round, raceClassInEvent, race);

                // If the class has no setting, or the round type matches no branch below,
                // raceLength stays 0 and the display stays an empty string.
                long raceLength = 0;
                string raceLengthDisplay = string.Empty;
                var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == race.RaceClassLID).FirstOrDefault();
                if (eventRaceClassSetting != null)
                {
                    // Each non-main round type reads its own length type and value pair. Time
                    // selects the seconds value, Laps selects the lap count, and ElapsedTime
                    // forces 0. The same length type is passed to RaceLengthDisplay so it can
                    // format the number. For example, Qualifying with type Time and
                    // QualifyingLengthSeconds 300 passes 300 with Time.
                    if (round.Type == RoundType.PracticeRound)
                    {
                        if (eventRaceClassSetting.PracticeLengthType == LengthType.Time)
                        { raceLength = eventRaceClassSetting.PracticeLengthSeconds; }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.Laps)
                        { raceLength = eventRaceClassSetting.PracticeLengthLaps; }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.ElapsedTime)
                        { raceLength = 0; }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.PracticeLengthType);
                    }
                    else if (round.Type == RoundType.Seeding)
                    {
                        if (eventRaceClassSetting.SeedingLengthType == LengthType.Time)
                        { raceLength = eventRaceClassSetting.SeedingLengthSeconds; }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.Laps)
                        { raceLength = eventRaceClassSetting.SeedingLengthLaps; }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.ElapsedTime)
                        { raceLength = 0; }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SeedingLengthType);
                    }
                    else if (round.Type == RoundType.Qualifying)
                    {
                        if (eventRaceClassSetting.QualifyingLengthType == LengthType.Time)
                        { raceLength = eventRaceClassSetting.QualifyingLengthSeconds; }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.Laps)
                        { raceLength = eventRaceClassSetting.QualifyingLengthLaps; }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.ElapsedTime)
                        { raceLength = 0; }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.QualifyingLengthType);
                    }
                    else if (round.Type == RoundType.SuperPole)
                    {
                        if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Time)
                        { raceLength = eventRaceClassSetting.SuperPoleLengthSeconds; }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Laps)
                        { raceLength = eventRaceClassSetting.SuperPoleLengthLaps; }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.ElapsedTime)
                        { raceLength = 0; }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SuperPoleLengthType);
                    }
                    else if (round.Type == RoundType.LastChanceQualifier)
                    {
                        if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Time)
                        { raceLength = eventRaceClassSetting.LastChanceQualifierLengthSeconds; }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Laps)
                        { raceLength = eventRaceClassSetting.LastChanceQualifierLengthLaps; }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.ElapsedTime)
                        { raceLength = 0; }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.LastChanceQualifierLengthType);
                    }
                    else if (round.Type == RoundType.Main)
                    {
                        // A main race looks up its own main setting within this class setting.
                        // PrimaryMain matches by main letter and LadderMain by ladder fraction.
                        // Any other race type leaves the setting null and falls back to the class
                        // defaults below.
                        EventRaceClassMainSetting eventRaceClassMainSetting = null;
                        if (race.Type == RaceType.PrimaryMain) { eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault(); }
                        else if (race.Type == RaceType.LadderMain) { eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault(); }

                        // The length value comes from the matched main setting, but the length
                        // type always comes from the class setting's MainLengthType.
                        if (eventRaceClassMainSetting != null)
                        {
                            if (eventRaceClassSetting.MainLengthType == LengthType.Time)
                            { raceLength = eventRaceClassMainSetting.MainLengthSeconds; }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Laps)
                            { raceLength = eventRaceClassMainSetting.MainLengthLaps; }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.ElapsedTime)
                            { raceLength = 0; }
                        }
                        else
                        {
                            // No main setting matched for this letter or fraction, so the class's
                            // default main length is used instead.
                            if (eventRaceClassSetting.MainLengthType == LengthType.Time)
                            { raceLength = eventRaceClassSetting.MainDefaultMainLengthSeconds; }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Laps)
                            { raceLength = eventRaceClassSetting.MainDefaultMainLengthLaps; }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.ElapsedTime)
                            { raceLength = 0; }
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.MainLengthType);
                    }
                }

                var raceTime = string.Empty;
                if (isDetailedTimeTableTimesOnLineups)
                {
                    EventTimeTableDetailedItem detailedItem = null;

                    // Main round items are matched by round type and race order only. Other round
                    // types also match RoundTypeOrderNumber, so race 3 of the second qualifying
                    // round does not pick up the time of race 3 in the first.
                    if (round.Type == RoundType.Main)
                    {
                        detailedItem = eventTimeTableDetailedItems.Where(x => x.RoundType == round.Type && x.RaceOrderNumber == race.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }
                    else
                    {
                        detailedItem = eventTimeTableDetailedItems.Where(x => x.RoundType == round.Type && x.RoundTypeOrderNumber == round.TypeOrderNumber && x.RaceOrderNumber == race.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }

                    if (detailedItem != null)
                    {
                        // Formats as a 12-hour clock with seconds and the AM/PM designator, for
                        // example "2:05:09 PM :: ". The trailing separator lets the time sit in
                        // front of other text on the sheet.
                        raceTime = detailedItem.StartDateTime.ToString("h:mm:ss tt") + " :: ";
                    }
                }

                var raceEntriesForRace = raceEntries.Where(x => x.RaceLID == race.LID).ToList();

                // An empty race still gets one row carrying only the race header fields, so the
                // race appears on the sheet without any driver lines.
                if (raceEntriesForRace.Count == 0)
                {
                    var lineupSponsorList = new LineupSponsorList();
                    lineupSponsorList.RaceLID = race.LID;
                    lineupSponsorList.RaceOrderNumber = race.OrderNumber;
                    // The race's own color takes precedence over the class color through ??, and
                    // the digit color is derived from that background so it stays readable.
                    lineupSponsorList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClassInEvent.Color), race.Color ?? raceClassInEvent.Color);
                    lineupSponsorList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                    lineupSponsorList.RaceClassDisplay = raceClassDisplay;
                    lineupSponsorList.ClassNotes = raceClassInEvent.Notes;
                    lineupSponsorList.RaceLengthDisplay = raceLengthDisplay;
                    lineupSponsorList.RaceDetailedTimeTableTime = raceTime;
                    lineupSponsorLists.Add(lineupSponsorList);
                }
                else
                {
                    var lineupSponsorListsForRace = new List<LineupSponsorList>();

                    foreach (var raceEntryForRace in raceEntriesForRace)
                    {
                        // The registration is found from the entry's registration LID, and the
                        // driver from that registration's DriverLID.
                        var eventRegistration = eventRegistrationsForEvent.Where(driReg => driReg.LID == raceEntryForRace.EventRegistrationLID).FirstOrDefault();
                        var driver = drivers.Where(dri => dri.LID == eventRegistration.DriverLID).FirstOrDefault();

                        var videoFrequencyDisplay = string.Empty;

                        if (raceEntryForRace.VideoFrequency != null)
                        {
                            // The nullable frequency is cast to long only after the null check
                            // above.
                            var eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(@event.LID, (long)raceEntryForRace.VideoFrequency);
                            if (eventFPVFrequency != null)
                            {
                                videoFrequencyDisplay = DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency);
                                var readableFontColor = DisplayHelper.GetReadableForegroundColor(eventFPVFrequency.Color);
                                var hexFrequenceColor = eventFPVFrequency.Color;
                            }
                        }

                        // The entry's numeric car number is shown by default. Events using
                        // permanent numbers show the registration's permanent number instead,
                        // passed through the helper that handles null or blank strings.
                        var carNumber = raceEntryForRace.CarNumber.ToString();
                        if (@event.IsUsingPermanentCarNumbers)
                        {
                            carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                        }

                        var primaryHexColor = "#000000";
                        var secondaryHexColor = "#FFFFFF";

                        // The color match uses the entry's numeric CarNumber even when a permanent
                        // number is displayed. When no event color matches, the registration's
                        // primary and secondary colors are used.
                        var eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntryForRace.CarNumber).FirstOrDefault();
                        if (eventNumberColor != null)
                        {
                            primaryHexColor = eventNumberColor.PrimaryColor;
                            secondaryHexColor = eventNumberColor.SecondaryColor;
                        }
                        else
                        {
                            primaryHexColor = eventRegistration.PrimaryColor;
                            secondaryHexColor = eventRegistration.SecondaryColor;
                        }

                        // Stays null unless the event uses registration numbers, and is passed as
                        // null to DriverNameDisplay in that case.
                        string registrationNumber = null;

                        if (@event.IsUsingRegistrationNumbers)
                        {
                            registrationNumber = eventRegistration.RegistrationNumber;
                        }

                        var lineupSponsorList = new LineupSponsorList();
                        lineupSponsorList.RaceLID = race.LID;
                        lineupSponsorList.RaceOrderNumber = race.OrderNumber;
                        lineupSponsorList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClassInEvent.Color), race.Color ?? raceClassInEvent.Color);
                        lineupSponsorList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                        lineupSponsorList.RaceClassDisplay = raceClassDisplay;
                        lineupSponsorList.ClassNotes = raceClassInEvent.Notes;
                        lineupSponsorList.RaceLengthDisplay = raceLengthDisplay;
                        lineupSponsorList.RaceDetailedTimeTableTime = raceTime;
                        // The entry's order number; the Position sort below orders rows by it.
                        lineupSponsorList.Position = raceEntryForRace.OrderNumber;
                        lineupSponsorList.CarNumber = carNumber;
                        lineupSponsorList.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumber, primaryHexColor, secondaryHexColor);
                        // The sort keys are kept apart from the displayed CarNumber string, so
                        // ordering follows the numeric car number or the converted permanent
                        // number rather than text order.
                        lineupSponsorList.SortCarNumber = raceEntryForRace.CarNumber;
                        lineupSponsorList.SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistration.PermanentNumber);

                        // Both manufacturer lookups may yield null when the registration's ID
                        // matches nothing; the logo helper receives both along with the software
                        // edition.
                        var manufacturer = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                        var chassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                        lineupSponsorList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, manufacturer, chassisManufacturer);

                        // A country is resolved only when the flag option is on, the driver has a
                        // profile and the profile has a CountryID set; otherwise DriverNameDisplay
                        // gets null.
                        Country country = null;
                        var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                        if (isDriverCountryFlagsAndAbbreviations && driverProfile != null)
                        {
                            if (driverProfile.CountryID != null) { country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault(); }
                        }
                        lineupSponsorList.DriverName = DisplayHelper.DriverNameDisplay(driver, country, registrationNumber);
                        // Hometown and sponsors come from the registration, or from the driver
                        // profile when no registration was matched.
                        lineupSponsorList.Hometown = eventRegistration == null ? driverProfile.Hometown : eventRegistration.Hometown;
                        if (manufacturer != null) lineupSponsorList.Manufacturer = manufacturer.Name;
                        // Line breaks in the sponsor text become comma separators, for example
                        // "Team A\r\nShop B" becomes "Team A, Shop B"; ?. keeps a null sponsor
                        // list null.
                        lineupSponsorList.Sponsors = eventRegistration == null ? driverProfile.Sponsors?.Replace("\r\n", ", ") :  eventRegistration.Sponsors?.Replace("\r\n", ", ");

                        lineupSponsorListsForRace.Add(lineupSponsorList);
                    }

                    // Only the rows of one race are sorted, so races keep their order on the
                    // sheet. None sorts by permanent number or by car number, depending on the
                    // event setting. Position sorts by entry order number. Any other order type
                    // keeps the entry order. OrderBy is stable, so ties keep their entry order.
                    switch (lineupSponsorSheetOrderType)
                    {
                        case LineupSponsorSheetOrderType.None:
                            if (@event.IsUsingPermanentCarNumbers)
                            {
                                lineupSponsorListsForRace = lineupSponsorListsForRace.OrderBy(x => x.SortPermanentNumber).ToList();
                            }
                            else
                            {
                                lineupSponsorListsForRace = lineupSponsorListsForRace.OrderBy(x => x.SortCarNumber).ToList();
                            }
                            break;
                        case LineupSponsorSheetOrderType.Position:
                            lineupSponsorListsForRace = lineupSponsorListsForRace.OrderBy(x => x.Position).ToList();
                            break;
                    }

                    lineupSponsorLists.AddRange(lineupSponsorListsForRace);
                }
            }

            // The summary is built only when requested; otherwise the summary list stays empty and
            // the total stays 0.
            long totalUniqueDrivers = 0;
            if (isEventRegistrationSummaryOnLineups)
            {
                foreach (var raceClass in raceClassesInEvent)
                {
                    var lineupSummaryList = new LineupSummaryList();
                    lineupSummaryList.RaceClassName = raceClass.Name;
                    // Counts only registrations marked IsRegistered, and classes with zero such
                    // entries are left out of the summary. Classes follow the order in which they
                    // were loaded for the event.
                    lineupSummaryList.RaceClassEntries = eventRegistrationsForEvent.Where(x => x.RaceClassLID == raceClass.LID && x.IsRegistered).ToList().Count;
                    if (lineupSummaryList.RaceClassEntries > 0) lineupSummaryLists.Add(lineupSummaryList);
                }

                // Counts distinct drivers, so a driver entered in two classes counts once. With
                // registrations (D1, A), (D1, B) and (D2, A), the summary shows A: 2 and B: 1, and
                // the total is 2.
                totalUniqueDrivers = eventRegistrationsForEvent.Where(x => x.IsRegistered).Select(x => x.DriverLID).Distinct().Count();
            }

            reportData.ReportFileName = "LineupSponsorReport.rdlc";
            reportData.IsLandscape = false;
            // The dictionary keys are the dataset names the RDLC report binds its tables to.
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("LineupSponsorListDataSet", lineupSponsorLists);
            reportData.ReportDataSources.Add("LineupSummaryListDataSet", lineupSummaryLists);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            // bool.ToString() gives "True" or "False", while IsMainRound is written as lowercase
            // "true" or "false".
            reportData.Parameters.Add("IsPermanentCarNumberVisible", @event.IsUsingPermanentCarNumbers.ToString());
            reportData.Parameters.Add("IsMainRound", round.Type == RoundType.Main ? "true" : "false");
            reportData.Parameters.Add("Title", $"{DisplayHelper.LineupTitle(ScoringEngineGlobal.SoftwareEdition, round)} Sponsors");
            reportData.Parameters.Add("IsLineupSummaryVisible", isEventRegistrationSummaryOnLineups.ToString());
            // The video frequency column is marked visible only for the ProVideo edition.
            reportData.Parameters.Add("IsVideoFrequencyColumnVisible", (ScoringEngineGlobal.SoftwareEdition == TorteRex.ScoringEngine.Model.Enums.SoftwareEdition.ProVideo).ToString());
            reportData.Parameters.Add("TotalUniqueDrivers", totalUniqueDrivers.ToString());
            // Called after the report's own parameters are added, passing the event so the shared
            // parameters can be added to the same dictionary.
            PopulateGlobalParameters(reportData, @event);
            // Uses the round's order number, so round 3 exports as "LineupSponsorSheet-Round3".
            reportData.ExportFileName = $"LineupSponsorSheet-Round{round.OrderNumber.ToString()}";

            return reportData;
        }
    }
}
