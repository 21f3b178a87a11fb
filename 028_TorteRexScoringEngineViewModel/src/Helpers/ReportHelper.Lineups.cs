/*
 * Builds the report data for a lineup report covering one round. It first loads the event, round,
 * registrations, drivers, profiles, class settings, transponders, time table and lookup lists in
 * bulk. It then walks the round's active races, narrowed to the caller's race list when one is
 * given, and makes one LineupList row per race entry, or a single placeholder row for a race with
 * no entries. Each race's rows get grid rows and columns from that race's grid settings before
 * they are appended in race order. An optional per-class registration summary is added. The lists
 * and string parameters are then packed into a ReportData, together with the chosen RDLC template
 * and an export file name.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// A collection of functions that help generating data to display on views, reports and broadcasting
    /// </summary>
    public static partial class ReportHelper
    {
        #region Lineups Report

        /// <summary>
        /// Returns the data for a condensed or full lineup of one round. When raceLIDs is null,
        /// every active race in the round is included; otherwise only races whose LID is in the
        /// list appear. The boolean flags either pass straight into report parameters or switch on
        /// optional lookups: the summary, detailed start times and driver countries.
        /// </summary>
        public static ReportData GetLineupReportData(
            long eventLID
            , long roundLID
            , List<long>? raceLIDs
            , LineupReportType lineupReportType
            , bool isGridRowVisibleOnLineups
            , bool isRaceClassVisibleOnLineups
            , TransponderType transponderTypeShownOnLineupsCondensed
            , bool isEventRegistrationSummaryOnLineups
            , bool isDetailedTimeTableTimesOnLineups
            , bool isDriverCountryFlagsAndAbbreviations)
        {            
            // Filled step by step and returned at the end; nothing is written back to the data
            // manager here.
            ReportData retReportData = new ReportData();
            // The event's flags decide whether number colors, permanent car numbers and
            // registration numbers are used for every row below.
            Event eventFromDb = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            // When the event does not use number colors this is an empty list, so the car-number
            // color lookup later always falls back to the registration's own colors.
            List<EventNumberColor> allEventNumberColors = eventFromDb.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>();
            // Queued before any report data is built, with the whole round's LID even when
            // raceLIDs narrows the printed races.
            CloudHelper.QueueLineup(roundLID);
            
            // lineupSummaryLists stays empty unless the summary flag is set, but it is still
            // handed to the report as a data source.
            List<LineupSummaryList> lineupSummaryLists = new List<LineupSummaryList>();
            List<LineupList> lineupLists = new List<LineupList>();

            // Get Round
            Round round = ScoringEngineGlobal.DataManager.GetRound(roundLID);

            // Pull Data from Database
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
            // The registration and driver LID lists drive the batched loads below, so the
            // per-entry lookups later are in-memory searches instead of database calls.
            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
            List<long> driverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);
            List<EventFPVFrequency> eventFPVFrequencys = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
            List<FPVFrequency> fPVFrequencys = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
            // The time table may not exist; the detailed item list then stays empty, so no
            // detailed start time can match and every race time stays blank.
            EventTimeTable? eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();
            if (eventTimeTable != null)
            {
                eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);
            }

            // Get Race Entries
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            List<long> raceLIDList = races.Select(x => x.LID).ToList();
            // Entries are loaded for every active race in the round before the raceLIDs filter is
            // applied; each race later picks out only its own entries.
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDList);
            List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrationLIDs);
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(eventLID);
            List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            List<GlobalChassisManufacturer> globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

            // Filtering the already ordered list keeps the round's race order. LIDs in raceLIDs
            // that are not active races of this round are ignored, and an empty list leaves no
            // races, so only the summary and parameters are produced.
            if (raceLIDs != null)
            {
                races = races.Where(x => raceLIDs.Contains(x.LID)).ToList();
            }

            foreach (Race race in races)
            {
                // Holds only this race's rows so the grid pass below works on one race at a time
                // before the rows join lineupLists.
                List<LineupList> raceLineupLists = new List<LineupList>();

                // Get Race Class
                RaceClass raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                // raceClass is the race's own class, used for race-level headings, the race badge
                // color and notes; each entry's registered class is looked up separately further
                // down.
                string raceClassDisplay = DisplayHelper.RaceClassDisplay(round, raceClass, race);

                // Get Race Length
                long raceLength = 0;
                string raceLengthDisplay = string.Empty;
                // Settings are matched on the race's class. When there is none, raceLength stays 0
                // and raceLengthDisplay stays empty. Each round type reads its own LengthType
                // together with its Seconds or Laps field. NoLength forces 0, and a round type not
                // listed here also leaves 0.
                EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == race.RaceClassLID).FirstOrDefault();

                if (eventRaceClassSetting != null)
                {
                    // Practice Rounds
                    if (round.Type == RoundType.PracticeRound)
                    {
                        // The same three-way choice repeats for practice, seeding, qualifying,
                        // super pole and last chance rounds. The LengthType that picked the value
                        // is passed with it, so the helper can format the number as seconds or
                        // laps.
                        if (eventRaceClassSetting.PracticeLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthSeconds;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthLaps;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.NoLength)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.PracticeLengthType);                        
                    }

                    // Seeding Rounds
                    else if (round.Type == RoundType.SeedingRound)
                    {
                        if (eventRaceClassSetting.SeedingLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthLaps;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.NoLength)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SeedingLengthType);
                    }
                    // Qualifying Rounds
                    else if (round.Type == RoundType.QualifyingRound)
                    {
                        if (eventRaceClassSetting.QualifyingLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthLaps;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.NoLength)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.QualifyingLengthType);
                    }
                    // SuperPole Rounds
                    else if (round.Type == RoundType.SuperPoleRound)
                    {

                        if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthLaps;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.NoLength)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SuperPoleLengthType);
                    }
                    // LastChanceQualifier Rounds
                    else if (round.Type == RoundType.LastChanceQualifierRound)
                    {
                        if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthLaps;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.NoLength)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.LastChanceQualifierLengthType);
                    }
                    // Main Rounds
                    else if (round.Type == RoundType.MainRound)
                    {
                        // For main rounds, a per-main setting is found by main letter for AorBMain
                        // races or by ladder fraction for LadderMain races, always within this
                        // class's setting; any other race type leaves it null.
                        EventRaceClassMainSetting? eventRaceClassMainSetting = null;
                        if (race.Type == RaceType.AorBMain)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }
                        else if (race.Type == RaceType.LadderMain)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }
                        // Only the number comes from the per-main setting; the unit is still the
                        // class-level MainLengthType. For example, with MainLengthType Laps and a
                        // matching B main set to 20 laps, the length is 20. Without a match,
                        // MainDefaultMainLengthLaps is used.
                        if (eventRaceClassMainSetting != null)
                        {
                            if (eventRaceClassSetting.MainLengthType == LengthType.Seconds)
                            {
                                raceLength = eventRaceClassMainSetting.MainLengthSeconds;
                            }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Laps)
                            {
                                raceLength = eventRaceClassMainSetting.MainLengthLaps;
                            }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.NoLength)
                            {
                                raceLength = 0;
                            }
                        }
                        else
                        {
                            if (eventRaceClassSetting.MainLengthType == LengthType.Seconds)
                            {
                                raceLength = eventRaceClassSetting.MainDefaultMainLengthSeconds;
                            }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Laps)
                            {
                                raceLength = eventRaceClassSetting.MainDefaultMainLengthLaps;
                            }
                            else if (eventRaceClassSetting.MainLengthType == LengthType.NoLength)
                            {
                                raceLength = 0;
                            }
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.MainLengthType);
                    }
                }

                // Stays empty unless the flag is on and a matching time table item exists.
                string raceDetailedTimeTableTime = string.Empty;

                if (isDetailedTimeTableTimesOnLineups)
                {
                    EventTimeTableDetailedItem? eventTimeTableDetailedItem = null;

                    // Main rounds match on round type and race order number only. Other rounds
                    // also require RoundTypeOrderNumber, so race 3 of the second qualifier cannot
                    // pick up the slot of race 3 in the first. Only items of type Race are
                    // considered, and the first match wins.
                    if (round.Type == RoundType.MainRound)
                    {
                        eventTimeTableDetailedItem = eventTimeTableDetailedItems
                        .Where(x => x.RoundType == round.Type
                        && x.RaceOrderNumber == race.OrderNumber
                        && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }
                    else
                    {
                        eventTimeTableDetailedItem = eventTimeTableDetailedItems
                        .Where(x => x.RoundType == round.Type
                        && x.RoundTypeOrderNumber == round.TypeOrderNumber
                        && x.RaceOrderNumber == race.OrderNumber
                        && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }

                    if (eventTimeTableDetailedItem != null)
                    {
                        // Uses a 12-hour clock with seconds and the current culture's AM/PM
                        // designator, plus a trailing separator. A 14:05 start gives "2:05:00 PM
                        // :: ".
                        raceDetailedTimeTableTime = eventTimeTableDetailedItem.StartDateTime.ToString("h:mm:ss tt") + " :: ";
                    }
                }

                // Check for race entries and add lineup
                List<RaceEntry> raceEntriesForRace = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                // A race with no entries still produces one row that carries only race-level
                // fields. It goes straight into lineupLists, and continue skips the grid pass, so
                // its grid fields are never set here.
                if (raceEntriesForRace.Count == 0)
                {
                    LineupList raceLineupList = new LineupList();
                    raceLineupList.RaceLID = race.LID;
                    raceLineupList.RaceOrderNumber = race.OrderNumber;
                    // The race badge uses the race's own color, falling back to its class color,
                    // and a foreground chosen from that background so the number stays readable.
                    raceLineupList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass.Color), race.Color ?? raceClass.Color);
                    raceLineupList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                    raceLineupList.RaceClassDisplay = raceClassDisplay;
                    raceLineupList.ClassNotes = raceClass.Notes;
                    raceLineupList.RaceLengthDisplay = raceLengthDisplay;
                    raceLineupList.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;
                    raceLineupLists.Add(raceLineupList);

                    lineupLists.AddRange(raceLineupLists);
                    continue;
                }

                // Rows are created in the entries' order-number order, and that sequence is
                // exactly what the grid pass walks to assign rows and columns.
                foreach (RaceEntry raceEntryForRace in raceEntriesForRace)
                {
                    // Get Event Registration
                    EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryForRace.EventRegistrationLID).FirstOrDefault();

                    // Get Driver
                    Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                    // Get Race Class
                    RaceClass driverRaceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();

                    // Get Video Frequency
                    string videoFrequencyDisplay = string.Empty;
                    // These values apply when the entry has no video frequency: an opaque black
                    // background and a fully transparent white number in ARGB hex, with an empty
                    // label.
                    string videoFrequencyColor = "#FF000000";
                    string videoFrequencyNumberColor = "#00FFFFFF";
                    if (raceEntryForRace.VideoFrequency != null)
                    {
                        // Needs one data-manager call per entry that has a frequency, matched on
                        // event and frequency value. A configured frequency supplies its full
                        // display text and color, with a readable foreground derived from that
                        // color.
                        EventFPVFrequency? eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(eventFromDb.LID, raceEntryForRace.VideoFrequency.Value);
                        if (eventFPVFrequency != null)
                        {
                            videoFrequencyDisplay = DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency);
                            videoFrequencyColor = DisplayHelper.GetReadableForegroundColor(eventFPVFrequency.Color);
                            videoFrequencyNumberColor = eventFPVFrequency.Color;
                        }
                        else
                        {
                            // A frequency not configured for the event shows its raw value on
                            // named Black and White colors.
                            videoFrequencyDisplay = (raceEntryForRace.VideoFrequency)?.ToString();
                            videoFrequencyColor = raceEntryForRace.VideoFrequency != null ? "Black" : "Transparent";
                            videoFrequencyNumberColor = raceEntryForRace.VideoFrequency != null ? "White" : "Transparent";
                        }
                    }

                    // Get Transponder
                    DriverRaceClassTransponder? driverRaceClassTransponderRental = driverRaceClassTransponders
                        .Where(x => x.DriverLID == eventRegistration.DriverLID
                            && x.RaceClassLID == eventRegistration.RaceClassLID
                            && x.Type == TransponderType.TimingTransponder).FirstOrDefault();

                    // Event rentals are matched on the driver and the registered class, not the
                    // race class: one rental for timing and one for GPS. Together with the primary
                    // transponders found just above, they feed the priority chains below.
                    EventDriverRaceClassTransponderRental? eventDriverRaceClassTransponderRentalTT =
                        eventDriverRaceClassTransponderRentals
                        .Where(x => x.DriverLID == eventRegistration.DriverLID
                            && x.RaceClassLID == eventRegistration.RaceClassLID
                            && x.Type == TransponderType.TimingTransponder).FirstOrDefault();

                    // Get GPS Transponder
                    DriverRaceClassTransponder? driverRaceClassTransponderGPSRental = driverRaceClassTransponders
                        .Where(x => x.DriverLID == eventRegistration.DriverLID
                            && x.RaceClassLID == eventRegistration.RaceClassLID
                            && x.Type == TransponderType.GPSTransponder).FirstOrDefault();

                    EventDriverRaceClassTransponderRental? eventDriverRaceClassTransponderRentalGPS =
                        eventDriverRaceClassTransponderRentals
                        .Where(x => x.DriverLID == eventRegistration.DriverLID
                            && x.RaceClassLID == eventRegistration.RaceClassLID
                            && x.Type == TransponderType.GPSTransponder).FirstOrDefault();

                    // Get Car Number
                    string carNumberDisplay = raceEntryForRace.CarNumber.ToString();
                    // With permanent numbers on, the registration's permanent number replaces the
                    // entry's car number, and a blank or whitespace value goes through the
                    // helper's N/A display.
                    if (eventFromDb.IsUsingPermanentCarNumbers)
                    {
                        carNumberDisplay = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                    }

                    string carNumberColor = "#000000";
                    string carNumberNumberColor = "#FFFFFF";
                    // The color lookup keys on the entry's CarNumber even when a permanent number
                    // is shown. The first matching number color wins; otherwise the registration's
                    // primary and secondary colors are used.
                    EventNumberColor? eventNumberColor = allEventNumberColors.Where(x => x.Number == raceEntryForRace.CarNumber).FirstOrDefault();
                    if (eventNumberColor != null)
                    {
                        carNumberColor = eventNumberColor.PrimaryColor;
                        carNumberNumberColor = eventNumberColor.SecondaryColor;
                    }
                    else
                    {
                        carNumberColor = eventRegistration.PrimaryColor;
                        carNumberNumberColor = eventRegistration.SecondaryColor;
                    }

                    // Get Registration Number
                    string? registrationNumber = null;

                    // Left null unless the event uses registration numbers, so the driver name
                    // helper gets nothing to add.
                    if (eventFromDb.IsUsingRegistrationNumbers)
                    {
                        registrationNumber = eventRegistration.RegistrationNumber;
                    }

                    // Each entry row repeats every race-level field, so each row carries its
                    // race's number badge, headings, length and start time.
                    LineupList raceLineupList = new LineupList();

                    raceLineupList.RaceLID = race.LID;
                    raceLineupList.RaceOrderNumber = race.OrderNumber;
                    raceLineupList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass.Color), race.Color ?? raceClass.Color);
                    raceLineupList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                    raceLineupList.RaceClassDisplay = raceClassDisplay;
                    raceLineupList.ClassNotes = raceClass.Notes;
                    raceLineupList.RaceLengthDisplay = raceLengthDisplay;
                    raceLineupList.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;
                    raceLineupList.Position = raceEntryForRace.OrderNumber;
                    // Provisional; the grid pass below overwrites it along with GridColumn.
                    raceLineupList.GridRow = 1;
                    raceLineupList.CarNumber = carNumberDisplay;
                    raceLineupList.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumberDisplay, carNumberColor, carNumberNumberColor);
                    // Both manufacturer lookups match by ID and yield null when nothing matches;
                    // the logo helper also receives the software edition.
                    GlobalManufacturer? globalManufacturer = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                    GlobalChassisManufacturer? globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                    raceLineupList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(
                        ScoringEngineGlobal.SoftwareEdition,
                        globalManufacturer,
                        globalChassisManufacturer);

                    Country? country = null;
                    // A country is resolved only when flags are requested and the driver's profile
                    // has a CountryID; otherwise null is passed to the name helper.
                    if (isDriverCountryFlagsAndAbbreviations)
                    {
                        DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                        if (driverProfile != null && driverProfile.CountryID != null)
                        {
                            country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                        }
                    }

                    raceLineupList.DriverName = DisplayHelper.DriverNameDisplay(
                        driver,
                        country: country,
                        registrationNumber: registrationNumber,
                        frameNumber: eventRegistration.FrameNumber);
                    raceLineupList.RaceClassLID = driverRaceClass.LID;
                    // First() requires a class setting for the driver's registered class and
                    // throws InvalidOperationException when none exists.
                    raceLineupList.EventRaceClassOrderNumber = eventRaceClassSettings.Where(x => x.RaceClassLID == driverRaceClass.LID).First().OrderNumber;
                    raceLineupList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(driverRaceClass.Color);
                    raceLineupList.RaceClassName = driverRaceClass.Name;
                    // The changed-frequency flag is passed along with the label and colors so the
                    // image helper can mark a reassigned frequency.
                    raceLineupList.VideoFrequencyImage = ImageHelper.FrequencyNumberImageForReport(raceEntryForRace.IsVideoFrequencyChanged, videoFrequencyDisplay, videoFrequencyColor, videoFrequencyNumberColor);

                    // Set the Transponder Display
                    if (raceEntryForRace.TransponderRentalColor != null ||
                        raceEntryForRace.TransponderRentalNumber != null ||
                        raceEntryForRace.TransponderRentalTransponderNumber != null)
                    {
                        // Priority for the timing transponder: the entry's own rental values come
                        // first when any of color, number or rental transponder number is set,
                        // though only color and number are shown. The event rental in use comes
                        // next, then the driver's primary transponder. With none of them,
                        // Transponder is not assigned.
                        raceLineupList.Transponder =
                            DisplayHelper.TransponderRentalDisplay(
                                raceEntryForRace.TransponderRentalColor,
                                raceEntryForRace.TransponderRentalNumber);
                    }
                    else if (eventDriverRaceClassTransponderRentalTT != null)
                    {
                        raceLineupList.Transponder =
                            DisplayHelper.TransponderRentalDisplay(
                                eventDriverRaceClassTransponderRentalTT.Color,
                                eventDriverRaceClassTransponderRentalTT.Number);
                    }
                    else if (driverRaceClassTransponderRental != null)
                    {
                        raceLineupList.Transponder =
                            DisplayHelper.DriverTransponderDisplay(
                                driverRaceClassTransponderRental.TransponderNumber,
                                driverRaceClassTransponderRental.CarID);
                    }

                    //Set the GPS Transponder Display
                    if (raceEntryForRace.GPSTransponderRentalColor != null ||
                        raceEntryForRace.GPSTransponderRentalNumber != null ||
                        raceEntryForRace.GPSTransponderRentalTransponderNumber != null)
                    {
                        // The GPS transponder follows the same priority: entry rental values, then
                        // event GPS rental, then the driver's primary GPS transponder.
                        raceLineupList.GPSTransponder =
                            DisplayHelper.TransponderRentalDisplay(
                                raceEntryForRace.GPSTransponderRentalColor,
                                raceEntryForRace.GPSTransponderRentalNumber);
                    }
                    else if (eventDriverRaceClassTransponderRentalGPS != null)
                    {
                        raceLineupList.GPSTransponder =
                            DisplayHelper.TransponderRentalDisplay(
                                eventDriverRaceClassTransponderRentalGPS.Color,
                                eventDriverRaceClassTransponderRentalGPS.Number);
                    }
                    else if (driverRaceClassTransponderGPSRental != null)
                    {
                        raceLineupList.GPSTransponder =
                            DisplayHelper.DriverTransponderDisplay(
                                driverRaceClassTransponderGPSRental.TransponderNumber,
                                driverRaceClassTransponderGPSRental.CarID);
                    }

                    // if this is the condensed lineup, and a set to show a GPS transponder display the GPS transponder display in place on the main transponder
                    if (lineupReportType == LineupReportType.Condensed
                        && transponderTypeShownOnLineupsCondensed == TransponderType.GPSTransponder)
                    {
                        // Copies whatever GPSTransponder holds, including nothing, so on a
                        // condensed GPS lineup no timing transponder appears in this column.
                        raceLineupList.Transponder = raceLineupList.GPSTransponder;
                    }

                    // A null seed position becomes an empty string rather than a number.
                    raceLineupList.SeedPosition = raceEntryForRace.SeedPosition == null ? string.Empty : raceEntryForRace.SeedPosition.ToString();
                    raceLineupList.SeedResult = raceEntryForRace.SeedResult;

                    raceLineupLists.Add(raceLineupList);
                }

                // helpers for ordering
                int gridRow = 1;
                // The grid is filled left to right, one row at a time. For example, with
                // GridNumberPerRow 3 and seven drivers of one class, rows get columns (1,2,3),
                // (1,2,3), (1). With IsGridTopSeedAlone on, the top seed sits alone in row 1, and
                // the rest fill (1,2,3) in row 2 and (1,2,3) in row 3.
                int gridColumn = 1;
                int raceClassTopSeed = 1;
                long top;
                if (raceLineupLists.Count > 0)
                {
                    // Starting top at the first row's class means the first row is never treated
                    // as a class change.
                    top = raceLineupLists[0].RaceClassLID;
                }
                else
                {
                    top = 0;
                }

                // This row width drives both the wrap below and the column mirroring in the
                // reversed staging order.
                long startingGridNumberPerRow = race.GridNumberPerRow;


                foreach (LineupList raceLineupList in raceLineupLists)
                {
                    // On a class change, a new row starts only if IsGridNewRowOnClassChange is
                    // set, but the top-seed counter always resets, so IsGridTopSeedAlone applies
                    // to each class separately.
                    if (top != raceLineupList.RaceClassLID)
                    {
                        top = raceLineupList.RaceClassLID;
                        if (race.IsGridNewRowOnClassChange)
                        {
                            gridRow = gridRow + 1;
                            gridColumn = 1;
                        }
                        raceClassTopSeed = 1;
                    }

                    // A counter value of 2 means the class's second driver is being placed, so
                    // moving it to a new row leaves the class's top seed alone on its row.
                    if (race.IsGridTopSeedAlone && raceClassTopSeed == 2)
                    {
                        gridRow = gridRow + 1;
                        gridColumn = 1;
                    }

                    // Wraps when the row is full. A GridNumberPerRow of 0 makes every entry wrap,
                    // so each one lands on its own row starting at row 2.
                    if (gridColumn > startingGridNumberPerRow)
                    {
                        gridRow = gridRow + 1;
                        gridColumn = 1;
                    }

                    raceLineupList.GridRow = gridRow;
                    raceLineupList.GridColumn = gridColumn;
                    // Both counters advance after every placement, whichever branches above were
                    // taken.
                    gridColumn++; ;
                    raceClassTopSeed++;
                }

                // Reversed staging mirrors each row's columns against the full row width. A full
                // row of three turns columns 1,2,3 into 3,2,1.
                if (race.StagingRowOrderType == StagingRowOrderType.Reversed)
                {
                    // The list cannot be empty here, because races without entries left the loop
                    // earlier.
                    long gridRowTotal = raceLineupLists.Max(x => x.GridRow);

                    for (int i = 1; i <= gridRowTotal; i++)
                    {
                        List<LineupList> rowNumbers = raceLineupLists.Where(x => x.GridRow == i).OrderBy(x => x.GridColumn).ToList();
                        if (rowNumbers.Count > 0)
                        {
                            rowNumbers.Reverse();
                            // Counting down from the configured width, not the row's length,
                            // right-aligns short rows. Entries at columns 1 and 2 of a three-wide
                            // row end up at 3 and 2.
                            long counter = startingGridNumberPerRow;
                            foreach (LineupList gridItem in rowNumbers)
                            {
                                gridItem.GridColumn = counter;
                                counter = counter - 1;
                            }
                        }
                    }
                }

                // Runs after the reversal so that pass sees contiguous row numbers. Row r becomes
                // 1 + (r-1) × GridNumberRowIncrementor; with an incrementor of 2, rows 1,2,3
                // become 1,3,5, and an incrementor of 1 changes nothing.
                foreach (LineupList raceLineupList in raceLineupLists)
                {
                    if (raceLineupList.GridRow != 1)
                    {
                        raceLineupList.GridRow = 1 + ((raceLineupList.GridRow - 1) * race.GridNumberRowIncrementor);

                    }
                }

                // Appended only after the grid pass, so lineupLists holds complete races in the
                // filtered race order.
                lineupLists.AddRange(raceLineupLists);
            }

            // Stays 0, and is reported as "0", when the summary is off.
            long totalUniqueDrivers = 0;
            if (isEventRegistrationSummaryOnLineups)
            {
                // Walks every race class but counts only this event's registrations that are
                // marked registered. Classes with no such entries are left out of the summary.
                foreach (RaceClass raceClass in raceClasses)
                {
                    LineupSummaryList lineupSummaryList = new LineupSummaryList();

                    lineupSummaryList.RaceClassName = raceClass.Name;
                    lineupSummaryList.RaceClassEntries =
                        eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsRegistered).ToList().Count;

                    if (lineupSummaryList.RaceClassEntries > 0)
                    {
                        lineupSummaryLists.Add(lineupSummaryList);
                    }
                }

                // Counts distinct driver LIDs, so a driver registered in two classes counts once;
                // ten registrations by eight drivers give 8.
                totalUniqueDrivers = eventRegistrations.Where(x => x.IsRegistered).Select(x => x.DriverLID).Distinct().Count();
            }

            // Picks the RDLC template; a report type other than Condensed or Full leaves
            // ReportFileName unset.
            if (lineupReportType == LineupReportType.Condensed)
            {
                retReportData.ReportFileName = "LineupCondensedReport.rdlc";
            }
            else if (lineupReportType == LineupReportType.Full)
            {
                retReportData.ReportFileName = "LineupReport.rdlc";
            }

            retReportData.IsLandscape = false;
            // The dictionary is attached before it is filled. Both datasets are always supplied,
            // even when a list is empty.
            Dictionary<string, object> reportDataSources = new Dictionary<string, object>();
            retReportData.ReportDataSources = reportDataSources;
            reportDataSources.Add("LineupListDataSet", lineupLists);
            reportDataSources.Add("LineupSummaryListDataSet", lineupSummaryLists);
            retReportData.SubreportDataSources = new Dictionary<string, object>();
            retReportData.Parameters = new Dictionary<string, string>();
            // bool.ToString yields "True" or "False" here and for the summary flag, while other
            // flags are written as lowercase "true" or "false".
            retReportData.Parameters.Add("IsPermanentCarNumberVisible", eventFromDb.IsUsingPermanentCarNumbers.ToString());
            retReportData.Parameters.Add("IsMainRound", round.Type == RoundType.MainRound ? "true" : "false");
            retReportData.Parameters.Add("Title", DisplayHelper.LineupTitle(ScoringEngineGlobal.SoftwareEdition, round));
            retReportData.Parameters.Add("IsLineupSummaryVisible", isEventRegistrationSummaryOnLineups.ToString());

            // The video frequency column parameter is added only for Full and Condensed lineups
            // and is visible only in the full software edition.
            if (lineupReportType == LineupReportType.Full || lineupReportType == LineupReportType.Condensed)
            {
                // Set Video Frequency Column
                if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.FullVersion)
                {
                    retReportData.Parameters.Add("IsVideoFrequencyColumnVisible", true.ToString());
                }
                else
                {
                    retReportData.Parameters.Add("IsVideoFrequencyColumnVisible", false.ToString());
                }
            }

            // The per-class counts go through the summary dataset; only the distinct driver total
            // travels as a parameter.
            retReportData.Parameters.Add("TotalUniqueDrivers", totalUniqueDrivers.ToString());
            retReportData.Parameters.Add("IsGridRowVisible", isGridRowVisibleOnLineups ? "true" : "false");
            retReportData.Parameters.Add("IsRaceClassVisible", isRaceClassVisibleOnLineups ? "true" : "false"); ;

            // Condensed lineups report which transponder the Transponder column carries, using the
            // same condition as the swap done per row. Full lineups instead report whether the GPS
            // add-on allows a GPS column.
            if (lineupReportType == LineupReportType.Condensed)
            {
                retReportData.Parameters.Add("IsGPSTransponderShown", transponderTypeShownOnLineupsCondensed == TransponderType.GPSTransponder ? "true" : "false");
            }
            else if (lineupReportType == LineupReportType.Full)
            {
                retReportData.Parameters.Add("IsColumnGPSVisible", ScoringEngineGlobal.IsGPSAddOnAvailable ? "true" : "false");
            }

            // Called last, after all lineup-specific parameters have been added, with the event
            // the report was built for.
            PopulateGlobalParameters(retReportData, eventFromDb);

            // Uses the round's OrderNumber, not its TypeOrderNumber; round 3 gives
            // "Lineup-Round3".
            retReportData.ExportFileName = $"Lineup-Round{round.OrderNumber.ToString()}";

            return retReportData;
        }
                
        #endregion        
    }
}
