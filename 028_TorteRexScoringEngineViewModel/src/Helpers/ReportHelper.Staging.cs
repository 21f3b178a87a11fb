/*
 * Builds the data for a staging report of one round: a flat list of StagingList rows, one per race
 * entry plus one placeholder row for each race without entries, handed to an RDLC report through a
 * ReportData object. GetStagingReportData first loads, through ScoringEngineGlobal.DataManager,
 * the event, round, registration, driver, class, transponder and timetable records it needs, then
 * walks the round's active races in order. For each race it works out the length and an optional
 * timetable start time before turning the entries into rows. A second pass then places those rows
 * on a grid using the race's grid settings. Last, the rows become both the main and the subreport
 * data source, and display flags are passed as string parameters.
 */
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// raceLIDs narrows which races produce rows; null means every active race of the round.
        /// stagingReportType picks the RDLC file. isRaceClassVisibleOnStaging and
        /// isDriverNameVisibleOnStaging only become report parameters.
        /// isDetailedTimeTableTimesOnStaging and isDriverCountryFlagsAndAbbreviations decide
        /// whether the timetable and country lookups run at all. ScoringEngineGlobal.DataManager
        /// must be set before the call, because every access uses the null-forgiving operator.
        /// </summary>
        public static ReportData GetStagingReportData(long eventLID, long roundLID, List<long>? raceLIDs, StagingReportType stagingReportType, bool isRaceClassVisibleOnStaging, bool isDriverNameVisibleOnStaging, bool isDetailedTimeTableTimesOnStaging, bool isDriverCountryFlagsAndAbbreviations)
        {
            ReportData reportData = new ReportData();

            Event eventData = ScoringEngineGlobal.DataManager!.GetEvent(eventLID);
            // Number colours are only loaded when the event uses them. Otherwise the empty list
            // makes every car fall back to its registration's colours further down.
            List<EventNumberColor> eventNumberColors = eventData.IsUsingNumberColors ? ScoringEngineGlobal.DataManager!.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>();

            // Called with the round before any rows are built, so it runs whatever the race filter
            // or report type.
            CloudHelper.QueueLineup(roundLID);

            List<StagingList> stagingLists = new List<StagingList>();

            Round round = ScoringEngineGlobal.DataManager!.GetRound(roundLID);

            // Registrations, drivers and profiles for the whole event are fetched together and
            // then matched in memory for each entry.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager!.GetEventRegistrationsForEvent(eventLID);
            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
            List<long> driverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
            List<Driver> drivers = ScoringEngineGlobal.DataManager!.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager!.GetDriverProfilesByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager!.GetCountriesOrderedByName();

            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager!.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager!.GetEventRaceClassMainSettingsByEventLID(eventLID);

            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager!.GetEventFPVFrequenciesByEventLID(eventLID);
            List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager!.GetFPVFrequenciesOrderByFrequency();

            // An event without a timetable leaves the detailed-item list empty, so no race gets a
            // start time even when detailed times are requested.
            EventTimeTable? eventTimeTable = ScoringEngineGlobal.DataManager!.GetEventTimeTableByEventLID(eventLID);
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();
            if (eventTimeTable != null)
            {
                eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager!.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);
            }

            // Only active races are loaded, sorted by order number. Race entries are fetched for
            // all of them before the raceLIDs filter below, so the filter changes which races
            // produce rows but not what is loaded.
            List<Race> races = ScoringEngineGlobal.DataManager!.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            List<long> raceLIDList = races.Select(x => x.LID).ToList();
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager!.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDList);
            // Primary driver transponders and in-use event rentals are loaded for every
            // registration or for the event. Each entry then filters them by driver, class and
            // transponder type.
            List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager!.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrationLIDs);
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager!.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(eventLID);

            List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager!.GetGlobalManufacturers();
            List<GlobalChassisManufacturer> globalChassisManufacturers = ScoringEngineGlobal.DataManager!.GetGlobalChassisManufacturers();
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager!.GetRaceClasses();

            // An empty but non-null list removes every race and leaves only the report shell with
            // no rows.
            if (raceLIDs != null)
            {
                races = races.Where(x => raceLIDs.Contains(x.LID)).ToList();
            }

            // Races are handled in order number and each race's rows are appended as one block.
            // The output list is therefore grouped by race, with entries kept in entry order.
            foreach (Race race in races)
            {
                List<StagingList> raceEntryStaginglists = new List<StagingList>();

                // raceClass is the race's own class, used for the heading, the notes and the
                // fallback colour. The code expects it to exist, since its members are read
                // through the null-forgiving operator.
                RaceClass? raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                string raceClassDisplay;
                raceClassDisplay = DisplayHelper.RaceClassDisplay(round, raceClass!, race);

                // raceLength stays 0 and raceLengthDisplay stays empty when the class has no event
                // setting or the round type is not one of the types handled below.
                long raceLength = 0;
                string raceLengthDisplay = string.Empty;
                EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == race.RaceClassLID).FirstOrDefault();
                if (eventRaceClassSetting != null)
                {
                    // Each non-main round type has its own length type and its own seconds and
                    // laps values. Unspecified, and any length type not listed, both leave the
                    // length at 0. Example: a Qualifying round with QualifyingLengthType Laps and
                    // QualifyingLengthLaps 8 gives raceLength 8, which RaceLengthDisplay formats
                    // with the Laps type.
                    if (round.Type == RoundType.Practice)
                    {
                        if (eventRaceClassSetting.PracticeLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthSeconds;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthLaps;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == LengthType.Unspecified)
                        {
                            raceLength = 0;
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.PracticeLengthType);
                    }
                    else if (round.Type == RoundType.Seeding)
                    {
                        if (eventRaceClassSetting.SeedingLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthLaps;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == LengthType.Unspecified)
                        {
                            raceLength = 0;
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SeedingLengthType);
                    }
                    else if (round.Type == RoundType.Qualifying)
                    {
                        if (eventRaceClassSetting.QualifyingLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthLaps;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == LengthType.Unspecified)
                        {
                            raceLength = 0;
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.QualifyingLengthType);
                    }
                    else if (round.Type == RoundType.SuperPoleQualifier)
                    {
                        if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthLaps;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == LengthType.Unspecified)
                        {
                            raceLength = 0;
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SuperPoleLengthType);
                    }
                    else if (round.Type == RoundType.LastChanceQualifier)
                    {
                        if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Seconds)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthLaps;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == LengthType.Unspecified)
                        {
                            raceLength = 0;
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.LastChanceQualifierLengthType);
                    }
                    else if (round.Type == RoundType.Main)
                    {
                        // Mains look for a per-main override tied to this class setting. A
                        // MainRace matches on its letter, a ShortGrid matches on its ladder
                        // fraction, and any other race type finds no override.
                        EventRaceClassMainSetting? eventRaceClassMainSetting = null;

                        if (race.Type == RaceType.MainRace)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }
                        else if (race.Type == RaceType.ShortGrid)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }

                        // Whether the override or the class default supplies the number, the
                        // length type always comes from the class setting's MainLengthType.
                        // Example: main B with an override of 300 seconds and MainLengthType
                        // Seconds yields 300. Without an override, MainDefaultMainLengthSeconds is
                        // used instead.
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
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Unspecified)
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
                            else if (eventRaceClassSetting.MainLengthType == LengthType.Unspecified)
                            {
                                raceLength = 0;
                            }
                        }
                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.MainLengthType);
                    }
                }

                string raceDetailedTimeTableTime = string.Empty;
                if (isDetailedTimeTableTimesOnStaging)
                {
                    EventTimeTableDetailedItem? eventTimeTableDetailedItem = null;
                    // Main rounds match timetable items on round type and race order number only.
                    // Other rounds also match the round's TypeOrderNumber, so race 2 of the second
                    // qualifier does not pick up the time for race 2 of the first. Only items of
                    // type Race are considered.
                    if (round.Type == RoundType.Main)
                    {
                        eventTimeTableDetailedItem = eventTimeTableDetailedItems.Where(x => x.RoundType == round.Type && x.RaceOrderNumber == race.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }
                    else
                    {
                        eventTimeTableDetailedItem = eventTimeTableDetailedItems.Where(x => x.RoundType == round.Type && x.RoundTypeOrderNumber == round.TypeOrderNumber && x.RaceOrderNumber == race.OrderNumber && x.EventTimeTableItemType == EventTimeTableItemType.Race).FirstOrDefault();
                    }
                    if (eventTimeTableDetailedItem != null)
                    {
                        // The start time becomes a prefix such as "2:05:30 PM :: ", using a
                        // 12-hour clock with the designator from the current culture. It stays
                        // empty when no item matches.
                        raceDetailedTimeTableTime = $"{eventTimeTableDetailedItem.StartDateTime:h:mm:ss tt}" + " :: ";
                    }
                }

                List<RaceEntry> raceEntriesForRace = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                // A race with no entries still yields one row that carries only the race-level
                // fields, so the race appears on the report. The grid pass below is skipped for
                // it.
                if (raceEntriesForRace.Count == 0)
                {
                    StagingList stagingList = new StagingList();
                    stagingList.RaceLID = race.LID;
                    stagingList.RaceOrderNumber = race.OrderNumber;
                    // The race's own colour takes priority over its class colour. The text colour
                    // of the number is derived from that background so it stays readable.
                    stagingList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass!.Color), race.Color ?? raceClass!.Color);
                    stagingList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                    stagingList.RaceClassDisplay = raceClassDisplay;
                    stagingList.ClassNotes = raceClass!.Notes;
                    stagingList.RaceLengthDisplay = raceLengthDisplay;
                    stagingList.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;

                    raceEntryStaginglists.Add(stagingList);

                    stagingLists.AddRange(raceEntryStaginglists);
                }
                else
                {
                    foreach (RaceEntry raceEntryForRace in raceEntriesForRace)
                    {
                        // The registration, the driver and the registration's class are expected
                        // to exist; a missing one surfaces as a NullReferenceException when its
                        // members are read. driverRaceClass can differ from the race's class, and
                        // it is what the grid pass groups by.
                        EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryForRace.EventRegistrationLID).FirstOrDefault()!;
                        Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault()!;
                        RaceClass driverRaceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault()!;
                        // These defaults remain when the entry has no video frequency.
                        string eventRegistrationFPVData = string.Empty;
                        string eventRegistrationFPVBackgroundColor = "#FF000000";
                        string eventRegistrationFPVColor = "#00FFFFFF";
                        // A frequency found among the event's frequencies supplies its full label
                        // and its colour. A frequency not found there is shown as its raw number,
                        // on black with white text.
                        if (raceEntryForRace.VideoFrequency != null)
                        {
                            EventFPVFrequency? eventFPVFrequency = ScoringEngineGlobal.DataManager!.GetEventFPVFrequencyByEventLIDFrequency(eventData.LID, (long)raceEntryForRace.VideoFrequency);
                            if (eventFPVFrequency != null)
                            {
                                eventRegistrationFPVData = DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency);
                                eventRegistrationFPVBackgroundColor = DisplayHelper.GetReadableForegroundColor(eventFPVFrequency.Color);
                                eventRegistrationFPVColor = eventFPVFrequency.Color;
                            }
                            else
                            {
                                eventRegistrationFPVData = raceEntryForRace.VideoFrequency != null ? raceEntryForRace.VideoFrequency.ToString() : null;
                                eventRegistrationFPVBackgroundColor = raceEntryForRace.VideoFrequency != null ? "Black" : "Transparent";
                                eventRegistrationFPVColor = raceEntryForRace.VideoFrequency != null ? "White" : "Transparent";
                            }
                        }

                        // RFID and GPS are resolved separately, each from the driver's primary
                        // transponder and from the event's in-use rental. Both are matched on this
                        // driver and the registration's class, and the first match of each is
                        // taken.
                        DriverRaceClassTransponder? driverTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.RFID).FirstOrDefault();

                        EventDriverRaceClassTransponderRental? eventDriverTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.RFID).FirstOrDefault();

                        DriverRaceClassTransponder? driverGPSTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPS).FirstOrDefault();

                        EventDriverRaceClassTransponderRental? eventDriverGPSTransponderRental = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.GPS).FirstOrDefault();

                        string carNumber = raceEntryForRace.CarNumber.ToString();

                        // With permanent numbers, the registration's number is shown instead and
                        // is passed through StringIsNullOrWhitespaceToNADisplay when blank. The
                        // race entry's CarNumber is still the key for the number colours below.
                        if (eventData.IsUsingPermanentCarNumbers)
                        {
                            carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                        }

                        string carNumberColor = "#000000";
                        string carNumberBackgroundColor = "#FFFFFF";
                        // A number colour defined for this car number takes priority. Otherwise
                        // the registration's primary and secondary colours are used, which is
                        // always the case when the event does not use number colours.
                        EventNumberColor? eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntryForRace.CarNumber).FirstOrDefault();
                        if (eventNumberColor != null)
                        {
                            carNumberColor = eventNumberColor.PrimaryColor;
                            carNumberBackgroundColor = eventNumberColor.SecondaryColor;
                        }
                        else
                        {
                            carNumberColor = eventRegistration.PrimaryColor;
                            carNumberBackgroundColor = eventRegistration.SecondaryColor;
                        }

                        // The registration number reaches DriverNameDisplay only when the event
                        // uses registration numbers; otherwise null is passed.
                        string? registrationNumber = null;
                        if (eventData.IsUsingRegistrationNumbers)
                        {
                            registrationNumber = eventRegistration.RegistrationNumber;
                        }

                        StagingList stagingList = new StagingList();
                        stagingList.RaceLID = race.LID;
                        stagingList.RaceOrderNumber = race.OrderNumber;
                        stagingList.RaceNumberImage = ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass!.Color), race.Color ?? raceClass!.Color);
                        stagingList.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                        stagingList.RaceClassDisplay = raceClassDisplay;
                        stagingList.ClassNotes = raceClass!.Notes;
                        stagingList.RaceLengthDisplay = raceLengthDisplay;
                        stagingList.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;
                        // Position is the entry's order number. GridRow 1 is only a starting value
                        // that the grid pass below overwrites.
                        stagingList.Position = raceEntryForRace.OrderNumber;
                        stagingList.GridRow = 1;
                        stagingList.CarNumber = carNumber;
                        stagingList.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumber, carNumberColor, carNumberBackgroundColor);
                        GlobalManufacturer? globalManufacturer = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                        GlobalChassisManufacturer? globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                        // The logo depends on the software edition as well as on the
                        // registration's manufacturer and chassis manufacturer. Either of those
                        // may find no match and be passed as null.
                        stagingList.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, globalManufacturer, globalChassisManufacturer);
                        Country? country = null;
                        // The country is looked up only when flags are requested and the driver's
                        // profile has a CountryID. Otherwise null is passed and the name is built
                        // without a country.
                        if (isDriverCountryFlagsAndAbbreviations)
                        {
                            DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                            if (driverProfile != null)
                            {
                                if (driverProfile.CountryID != null)
                                {
                                    country = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                                }
                            }
                        }
                        stagingList.DriverName = DisplayHelper.DriverNameDisplay(driver, country, registrationNumber, eventRegistration.FrameNumber, false);
                        stagingList.RaceClassLID = driverRaceClass.LID;
                        // First throws InvalidOperationException if the driver's class has no
                        // event class setting, so every registered class needs one.
                        stagingList.EventRaceClassOrderNumber = eventRaceClassSettings.Where(x => x.RaceClassLID == driverRaceClass.LID).First().OrderNumber;
                        stagingList.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(driverRaceClass.Color);
                        stagingList.RaceClassName = driverRaceClass.Name;
                        stagingList.VideoFrequencyImage = ImageHelper.FrequencyNumberImageForReport(raceEntryForRace.IsVideoFrequencyChanged, eventRegistrationFPVData, eventRegistrationFPVBackgroundColor, eventRegistrationFPVColor);
                        // Transponder precedence: rental details stored on the race entry, then
                        // the driver's in-use event rental, then the driver's own primary
                        // transponder. Setting any one of the three entry fields selects the first
                        // branch, although only colour and number are displayed. When none
                        // applies, Transponder is left unset.
                        if (raceEntryForRace.TransponderRentalColor != null || raceEntryForRace.TransponderRentalNumber != null || raceEntryForRace.TransponderRentalTransponderNumber != null)
                        {
                            stagingList.Transponder = DisplayHelper.TransponderRentalDisplay(raceEntryForRace.TransponderRentalColor, raceEntryForRace.TransponderRentalNumber);
                        }
                        else if (eventDriverTransponderRental != null)
                        {
                            stagingList.Transponder = DisplayHelper.TransponderRentalDisplay(eventDriverTransponderRental.Color, eventDriverTransponderRental.Number);
                        }
                        else if (driverTransponder != null)
                        {
                            stagingList.Transponder = DisplayHelper.DriverTransponderDisplay(driverTransponder.TransponderNumber, driverTransponder.CarID);
                        }
                        // GPS follows the same precedence on its own, so a driver can show an RFID
                        // rental next to an owned GPS unit.
                        if (raceEntryForRace.GPSTransponderRentalColor != null || raceEntryForRace.GPSTransponderRentalNumber != null || raceEntryForRace.GPSTransponderRentalTransponderNumber != null)
                        {
                            stagingList.GPSTransponder = DisplayHelper.TransponderRentalDisplay(raceEntryForRace.GPSTransponderRentalColor, raceEntryForRace.GPSTransponderRentalNumber);
                        }
                        else if (eventDriverGPSTransponderRental != null)
                        {
                            stagingList.GPSTransponder = DisplayHelper.TransponderRentalDisplay(eventDriverGPSTransponderRental.Color, eventDriverGPSTransponderRental.Number);
                        }
                        else if (driverGPSTransponder != null)
                        {
                            stagingList.GPSTransponder = DisplayHelper.DriverTransponderDisplay(driverGPSTransponder.TransponderNumber, driverGPSTransponder.CarID);
                        }
                        // A missing seed position becomes an empty string rather than null.
                        stagingList.SeedPosition = raceEntryForRace.SeedPosition != null ? raceEntryForRace.SeedPosition.ToString() : string.Empty;
                        stagingList.SeedResult = raceEntryForRace.SeedResult;
                        raceEntryStaginglists.Add(stagingList);
                    }

                    // Grid pass: cars are placed left to right in entry order. A new row starts
                    // when the row already holds GridNumberPerRow cars, when the class changes and
                    // IsGridNewRowOnClassChange is set, and after the first car of each class when
                    // IsGridTopSeedAlone is set. Index 0 is always valid here because this branch
                    // only runs when the race has at least one entry.
                    int gridRow = 1;
                    int gridColumn = 1;
                    int gridPosition = 1;
                    long currentRaceClassLID = raceEntryStaginglists[0].RaceClassLID;
                    long maxNumberPerRow = race.GridNumberPerRow;

                    foreach (StagingList stagingList in raceEntryStaginglists)
                    {
                        if (currentRaceClassLID != stagingList.RaceClassLID)
                        {
                            currentRaceClassLID = stagingList.RaceClassLID;
                            if (race.IsGridNewRowOnClassChange)
                            {
                                gridRow++;
                                gridColumn = 1;
                            }
                            // gridPosition counts cars within the current class, so the
                            // top-seed-alone rule applies again to each class.
                            gridPosition = 1;
                        }

                        if (race.IsGridTopSeedAlone)
                        {
                            if (gridPosition == 2)
                            {
                                gridRow++;
                                gridColumn = 1;
                            }
                        }

                        // Example with GridNumberPerRow 2, one class and IsGridTopSeedAlone set:
                        // car 1 gets row 1 col 1, car 2 row 2 col 1, car 3 row 2 col 2, car 4
                        // overflows to row 3 col 1, car 5 row 3 col 2. With GridNumberPerRow 0,
                        // every car gets its own row, the first one on row 2.
                        if (gridColumn > maxNumberPerRow)
                        {
                            gridRow++;
                            gridColumn = 1;
                        }

                        stagingList.GridRow = gridRow;
                        stagingList.GridColumn = gridColumn;

                        gridColumn++;
                        gridPosition++;
                    }

                    // ColumnsFirst renumbers each row from the right: the row's cars, taken in
                    // their current column order, get columns maxNumberPerRow, maxNumberPerRow - 1
                    // and so on. Example: a row of 2 cars with GridNumberPerRow 3 ends with
                    // columns 3 and 2, leaving column 1 empty. Row numbers that hold no cars are
                    // skipped.
                    if (race.StagingRowOrderType == StagingRowOrderType.ColumnsFirst)
                    {
                        long stagerRowMax = raceEntryStaginglists.Max(x => x.GridRow);

                        for (int i = 1; i <= stagerRowMax; i++)
                        {
                            List<StagingList> stagingRace = raceEntryStaginglists.Where(x => x.GridRow == i).OrderBy(x => x.GridColumn).ToList();
                            if (stagingRace.Count != 0)
                            {
                                long newStagerColumn = maxNumberPerRow;

                                foreach (StagingList stagingList in stagingRace)
                                {
                                    stagingList.GridColumn = newStagerColumn;
                                    newStagerColumn--;
                                }
                            }
                        }
                    }

                    // Rows are then spread by GridNumberRowIncrementor with row 1 kept fixed. With
                    // an incrementor of 2, rows 2 and 3 become 3 and 5.
                    foreach (StagingList stagingList in raceEntryStaginglists)
                    {
                        if (stagingList.GridRow != 1)
                        {
                            stagingList.GridRow = 1 + (stagingList.GridRow - 1) * race.GridNumberRowIncrementor;
                        }
                    }

                    stagingLists.AddRange(raceEntryStaginglists);
                }
            }

            // Only TextOnly and RealTime set a report file. Any other type leaves ReportFileName
            // at whatever value the new ReportData started with.
            if (stagingReportType == StagingReportType.TextOnly)
            {
                reportData.ReportFileName = "StagingsCondensedReport.rdlc";
            }
            else if (stagingReportType == StagingReportType.RealTime)
            {
                reportData.ReportFileName = "StagingsReport.rdlc";
            }

            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            // The same list instance backs both the main report and the StagingReport subreport.
            reportData.ReportDataSources.Add("StagingListDataSet", stagingLists);
            reportData.SubreportName = "StagingReport";
            reportData.SubreportFileName = "StagingReport.rdlc";
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.SubreportDataSources.Add("StagingListDataSet", stagingLists);
            reportData.Parameters = new Dictionary<string, string>();
            // Flags are passed as strings. bool.ToString gives "True" or "False", while
            // IsMainRound is written in lowercase as "true" or "false".
            reportData.Parameters.Add("IsPermanentCarNumberVisible", eventData.IsUsingPermanentCarNumbers.ToString());
            reportData.Parameters.Add("IsMainRound", round.Type == RoundType.Main ? "true" : "false");
            reportData.Parameters.Add("Title", DisplayHelper.StagingTitle(ScoringEngineGlobal.SoftwareEdition, round));
            // The video frequency column is shown only in the Professional edition, whether or not
            // any entry has a frequency.
            reportData.Parameters.Add("IsVideoFrequencyColumnVisible", (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Professional).ToString());
            reportData.Parameters.Add("IsRaceClassVisible", isRaceClassVisibleOnStaging.ToString());
            reportData.Parameters.Add("IsDriverNameVisible", isDriverNameVisibleOnStaging.ToString());
            // PopulateGlobalParameters receives the report data and the event after the staging
            // parameters have been added.
            PopulateGlobalParameters(reportData, eventData);
            // Example: a round with OrderNumber 3 exports as "Staging-Round3". The name uses the
            // round's OrderNumber, not its TypeOrderNumber.
            reportData.ExportFileName = $"Staging-Round{round.OrderNumber}";

            return reportData;
        }
    }
}
