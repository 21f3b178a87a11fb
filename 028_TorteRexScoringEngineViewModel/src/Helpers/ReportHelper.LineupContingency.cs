/*
 * Builds the data bundle for the lineup contingency report of one round: a row per driver entry in
 * each active race, with race-level display fields and the names of the contingency programs the
 * driver is linked to in that race class. GetLineupContingencyReportData first loads every lookup
 * list the rows need, then walks the races in order and matches entries, registrations, drivers,
 * colors, countries and programs in memory. An optional per-class registration summary and a
 * distinct driver count are added. The result names the RDLC file, its two data sets and its
 * parameters, and PopulateGlobalParameters adds the event-wide values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        #region *** Lineup Contingency ***
        /// <summary>
        /// Returns report data for the active races of roundLID, optionally narrowed to raceLIDs.
        /// The three flags switch on the registration summary, the time-table start times and the
        /// driver country lookup.
        /// </summary>
        public static Reporting.Objects.ReportData.ReportData GetLineupContingencyReportData(long eventLID, long roundLID, List<long> raceLIDs,
                                                                                              bool isEventRegistrationSummaryOnLineups, bool isDetailedTimeTableTimesOnLineups, bool isDriverCountryFlagsAndAbbreviations)
        {
            Reporting.Objects.ReportData.ReportData reportData = new Reporting.Objects.ReportData.ReportData();

            //Get Necessary Data
            Event theEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            // Number colors are loaded only when the event uses them. With an empty list, every
            // car number falls back to its registration's colors further down.
            List<EventNumberColor> eventNumberColors = theEvent.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>();

            //Queue Lineup For Cloud
            CloudHelper.QueueLineup(roundLID);

            List<Reporting.Objects.ReportObjects.LineupSummaryList> lineupSummaryList = new List<Reporting.Objects.ReportObjects.LineupSummaryList>();
            List<Reporting.Objects.ReportObjects.LineupContingencyList> lineupContingencyList = new List<Reporting.Objects.ReportObjects.LineupContingencyList>();

            //Round
            Round round = ScoringEngineGlobal.DataManager.GetRound(roundLID);

            //Registrations
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
            // Drivers and profiles are fetched in bulk for all registrations of the event. The
            // per-entry loops then look them up in memory rather than querying per row.
            List<long> eventRegLIDs = eventRegistrations.Select(x => x.LID).ToList();
            List<long> driverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);

            //Countries
            List<Country> allCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            //Race Class Settings
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            // The class settings give each round type's length type and value. The main settings
            // hold per-main lengths that are looked up by letter or ladder fraction.
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);

            //Video Frequencies
            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
            List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            //Detailed Time Table
            EventTimeTable eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            // Starts empty so that events without a time table produce no matches and leave the
            // time column blank.
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();
            if (eventTimeTable != null)
            {
                eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);
            }

            //Races
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            // Entries are loaded for every active race in the round before any filtering. Each
            // race later takes its own subset by RaceLID.
            List<long> raceLIDsForRound = races.Select(x => x.LID).ToList();
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDsForRound);
            List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            List<GlobalChassisManufacturer> globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();

            //Race Classes
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(eventLID);

            //Contingency Programs
            List<EventContingencyProgram> eventContingencyPrograms = new List<EventContingencyProgram>();
            // Contingency programs are tied to the online registration event. Without that ID the
            // list stays empty, and no program titles appear even if driver/class links exist.
            if (theEvent.OnlineRegistrationEventID.HasValue)
            {
                eventContingencyPrograms = ScoringEngineGlobal.DataManager.GetEventContingencyProgramsByOnlineRegistrationEventID(theEvent.OnlineRegistrationEventID.Value);
            }

            List<EventDriverRaceClassContingencyProgram> eventDriverRaceClassContingencyProgramsForEvent = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassContingencyProgramsByEventLID(theEvent.LID);

            //Filter To Specified RaceLIDs If Provided
            if (raceLIDs != null)
            {
                // A null raceLIDs keeps every active race of the round. An empty list removes them
                // all, so the report then has no lineup rows. The filter keeps the round's
                // order-number ordering.
                races = races.Where(x => raceLIDs.Contains(x.LID)).ToList();
            }

            //Build List
            foreach (var race in races)
            {
                // The class is matched by the race's RaceClassLID. Its name, color and notes feed
                // every row built for this race.
                RaceClass raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                string raceClassDisplay = DisplayHelper.RaceClassDisplay(round, raceClass, race);

                //Race Length
                long raceLength = 0;
                // When no class setting matches, raceLength stays 0 and the display stays empty
                // for this race.
                string raceLengthDisplay = string.Empty;
                EventRaceClassSetting eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == race.RaceClassLID).FirstOrDefault();
                if (eventRaceClassSetting != null)
                {
                    // Each non-main round type has its own length type and value on the class
                    // setting. Time uses seconds and Laps uses laps, while TimeOfDay forces 0
                    // because the length is not a count. For example, a practice round with Time
                    // and PracticeLengthSeconds = 300 passes 300 and Time to RaceLengthDisplay.
                    if (round.Type == RoundType.Practice)
                    {
                        if (eventRaceClassSetting.PracticeLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthSeconds;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.PracticeLengthLaps;
                        }
                        else if (eventRaceClassSetting.PracticeLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.PracticeLengthType);
                    }
                    else if (round.Type == RoundType.Seeding)
                    {
                        if (eventRaceClassSetting.SeedingLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SeedingLengthLaps;
                        }
                        else if (eventRaceClassSetting.SeedingLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SeedingLengthType);
                    }
                    else if (round.Type == RoundType.Qualifying)
                    {
                        if (eventRaceClassSetting.QualifyingLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthSeconds;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.QualifyingLengthLaps;
                        }
                        else if (eventRaceClassSetting.QualifyingLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.QualifyingLengthType);
                    }
                    else if (round.Type == RoundType.SuperPole)
                    {
                        if (eventRaceClassSetting.SuperPoleLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthSeconds;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.SuperPoleLengthLaps;
                        }
                        else if (eventRaceClassSetting.SuperPoleLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.SuperPoleLengthType);
                    }
                    else if (round.Type == RoundType.LastChanceQualifier)
                    {
                        if (eventRaceClassSetting.LastChanceQualifierLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                        {
                            raceLength = eventRaceClassSetting.LastChanceQualifierLengthLaps;
                        }
                        else if (eventRaceClassSetting.LastChanceQualifierLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                        {
                            raceLength = 0;
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.LastChanceQualifierLengthType);
                    }
                    else if (round.Type == RoundType.Main)
                    {
                        // Main races look for a per-main setting. Heats match on MainLetter and
                        // finals on MainLadderFraction, both within this class setting. Any other
                        // race type leaves it null and uses the class defaults.
                        EventRaceClassMainSetting eventRaceClassMainSetting = null;
                        if (race.Type == RaceType.Heat)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }
                        else if (race.Type == RaceType.Final)
                        {
                            eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                        }

                        if (eventRaceClassMainSetting != null)
                        {
                            // The length type always comes from the class setting's
                            // MainLengthType, even when the value comes from the per-main setting.
                            if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                            {
                                raceLength = eventRaceClassMainSetting.MainLengthSeconds;
                            }
                            else if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                            {
                                raceLength = eventRaceClassMainSetting.MainLengthLaps;
                            }
                            else if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                            {
                                raceLength = 0;
                            }
                        }
                        else
                        {
                            // When no per-main setting matched, the class's default main length in
                            // seconds or laps is used instead.
                            if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.Time)
                            {
                                raceLength = eventRaceClassSetting.MainDefaultMainLengthSeconds;
                            }
                            else if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.Laps)
                            {
                                raceLength = eventRaceClassSetting.MainDefaultMainLengthLaps;
                            }
                            else if (eventRaceClassSetting.MainLengthType == TorteRex.TimingEngine.Enums.LengthType.TimeOfDay)
                            {
                                raceLength = 0;
                            }
                        }

                        raceLengthDisplay = DisplayHelper.RaceLengthDisplay(raceLength, eventRaceClassSetting.MainLengthType);
                    }
                }

                //Detailed Time Table
                string raceDetailedTimeTableTime = string.Empty;
                // The time-table lookup runs only when requested. Otherwise
                // raceDetailedTimeTableTime stays empty on every row.
                if (isDetailedTimeTableTimesOnLineups)
                {
                    EventTimeTableDetailedItem eventTimeTableDetailedItem = null;
                    // Main items are matched by round type and race order number only. Other
                    // rounds also need RoundTypeOrderNumber, so that Qualifier 2 race 3 does not
                    // pick up Qualifier 1 race 3.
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
                        // A start of 14:05:09 becomes "2:05:09 PM :: ". The trailing separator
                        // lets the report place the time directly before other text.
                        raceDetailedTimeTableTime = eventTimeTableDetailedItem.StartDateTime.ToString("h:mm:ss tt") + " :: ";
                    }
                }

                // Entries keep the order-number ordering from the bulk query, so rows come out in
                // grid position order.
                List<RaceEntry> raceEntriesSorted = raceEntries.Where(x => x.RaceLID == race.LID).ToList();
                // A race with no entries still gets one row carrying only the race-level fields.
                // This keeps the race visible on the report with empty driver columns.
                if (raceEntriesSorted.Count == 0)
                {
                    Reporting.Objects.ReportObjects.LineupContingencyList lineupContingency = new Reporting.Objects.ReportObjects.LineupContingencyList();
                    lineupContingency.RaceLID = race.LID;
                    lineupContingency.RaceOrderNumber = race.OrderNumber;
                    // The race's own color takes precedence, falling back to the class color.
                    // GetReadableForegroundColor derives the number's text color from that
                    // background.
                    lineupContingency.RaceNumberImage = Reporting.Rdlc.Helpers.ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass.Color), race.Color ?? raceClass.Color);
                    lineupContingency.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                    lineupContingency.RaceClassDisplay = raceClassDisplay;
                    lineupContingency.ClassNotes = raceClass.Notes;
                    lineupContingency.RaceLengthDisplay = raceLengthDisplay;
                    lineupContingency.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;

                    lineupContingencyList.Add(lineupContingency);
                }
                else
                {
                    foreach (RaceEntry raceEntryForRace in raceEntriesSorted)
                    {
                        // Each entry is linked to its registration, and through the registration's
                        // DriverLID to the driver record.
                        EventRegistration eventRegistration = eventRegistrations.Where(driReg => driReg.LID == raceEntryForRace.EventRegistrationLID).FirstOrDefault();
                        Driver driver = drivers.Where(dri => dri.LID == eventRegistration.DriverLID).FirstOrDefault();
                        string videoFrequency = string.Empty;

                        // Only entries with a video frequency trigger a per-entry lookup of the
                        // event's matching FPV frequency. The result becomes the display string.
                        if (raceEntryForRace.VideoFrequency.HasValue)
                        {
                            EventFPVFrequency eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(theEvent.LID, raceEntryForRace.VideoFrequency.Value);
                            if (eventFPVFrequency != null)
                            {
                                videoFrequency = DisplayHelper.EventFPVFrequencyFullDisplay(eventFPVFrequency);
                                DisplayHelper.GetReadableForegroundColor(eventFPVFrequency.Color);
                                string eventFPVFrequencyColor = eventFPVFrequency.Color;
                            }
                        }

                        // The entry's car number is the default. With permanent numbers on, the
                        // registration's PermanentNumber replaces it, and a blank value is turned
                        // into that helper's placeholder text.
                        string carNumber = raceEntryForRace.CarNumber.ToString();
                        if (theEvent.IsUsingPermanentCarNumbers)
                        {
                            carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                        }

                        //Number Colors
                        string carNumberPrimaryColor = "#000000";
                        string carNumberSecondaryColor = "#FFFFFF";
                        // Number colors are matched on the entry's CarNumber, not on the displayed
                        // permanent number. With no event color for that number, the
                        // registration's own primary and secondary colors are used.
                        EventNumberColor eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntryForRace.CarNumber).FirstOrDefault();
                        if (eventNumberColor != null)
                        {
                            carNumberPrimaryColor = eventNumberColor.PrimaryColor;
                            carNumberSecondaryColor = eventNumberColor.SecondaryColor;
                        }
                        else
                        {
                            carNumberPrimaryColor = eventRegistration.PrimaryColor;
                            carNumberSecondaryColor = eventRegistration.SecondaryColor;
                        }

                        //Registration Number
                        string registrationNumber = null;
                        // Stays null unless the event uses registration numbers. DriverNameDisplay
                        // receives it either way.
                        if (theEvent.IsUsingRegistrationNumbers)
                        {
                            registrationNumber = eventRegistration.RegistrationNumber;
                        }

                        // The race-level fields are repeated on every entry row so the report can
                        // group by race without a separate race data set.
                        Reporting.Objects.ReportObjects.LineupContingencyList lineupContingency = new Reporting.Objects.ReportObjects.LineupContingencyList();
                        lineupContingency.RaceLID = race.LID;
                        lineupContingency.RaceOrderNumber = race.OrderNumber;
                        lineupContingency.RaceNumberImage = Reporting.Rdlc.Helpers.ImageHelper.RaceNumberImageForReport(race.OrderNumber.ToString(), DisplayHelper.GetReadableForegroundColor(race.Color ?? raceClass.Color), race.Color ?? raceClass.Color);
                        lineupContingency.RoundDisplay = DisplayHelper.RoundLetterTypeOrderNumberDisplay(round.Type, round.TypeOrderNumber);
                        lineupContingency.RaceClassDisplay = raceClassDisplay;
                        lineupContingency.ClassNotes = raceClass.Notes;
                        lineupContingency.RaceLengthDisplay = raceLengthDisplay;
                        lineupContingency.RaceDetailedTimeTableTime = raceDetailedTimeTableTime;

                        // Position is the entry's order number within the race, i.e. its lineup
                        // slot.
                        lineupContingency.Position = raceEntryForRace.OrderNumber;

                        lineupContingency.CarNumber = carNumber;
                        lineupContingency.CarNumberImage = Reporting.Rdlc.Helpers.ImageHelper.CarNumberImageForReport(carNumber, carNumberPrimaryColor, carNumberSecondaryColor);

                        // Manufacturer and chassis manufacturer are matched by the registration's
                        // global IDs. Either may be null when nothing matches, and both go with
                        // the software edition to the logo helper.
                        GlobalManufacturer globalManufacturer = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                        GlobalChassisManufacturer globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                        lineupContingency.ManufacturerLogoImage = ManufacturerLogoHelper.ManufacturerLogoForReport(ScoringEngineGlobal.SoftwareEdition, globalManufacturer, globalChassisManufacturer);

                        Country country = null;
                        // Country is resolved only when flags and abbreviations are requested and
                        // the driver has a profile with a CountryID. In every other case
                        // DriverNameDisplay gets a null country.
                        if (isDriverCountryFlagsAndAbbreviations)
                        {
                            DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                            if (driverProfile != null)
                            {
                                if (driverProfile.CountryID != null)
                                {
                                    country = allCountries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                                }
                            }
                        }
                        lineupContingency.DriverName = DisplayHelper.DriverNameDisplay(driver, country, registrationNumber);
                        lineupContingency.Contingencies = string.Empty;
                        // Links are filtered by both driver and this race's class, so a driver in
                        // two classes shows only the programs chosen for this one. Links whose
                        // program is missing from the loaded list add nothing.
                        foreach (var eventDriverRaceClassContingencyProgramForDriver in eventDriverRaceClassContingencyProgramsForEvent.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList())
                        {
                            EventContingencyProgram eventContingencyProgram = eventContingencyPrograms.Where(x => x.ID == eventDriverRaceClassContingencyProgramForDriver.EventContingencyProgramID).FirstOrDefault();
                            if (eventContingencyProgram != null)
                            {
                                lineupContingency.Contingencies = lineupContingency.Contingencies + eventContingencyProgram.Title + ", ";
                            }
                        }
                        // Each title was appended with ", ", so the last two characters are cut.
                        // For example, "Alpha, Beta, " becomes "Alpha, Beta", and a driver with no
                        // programs keeps an empty string.
                        if (lineupContingency.Contingencies.Length > 0)
                        {
                            lineupContingency.Contingencies = lineupContingency.Contingencies.Substring(0, lineupContingency.Contingencies.Length - 2);
                        }
                        lineupContingencyList.Add(lineupContingency);
                    }
                }
            }

            //Summary
            long uniqueDriverCount = 0;
            // The summary is built only when requested. Otherwise the summary data set stays empty
            // and TotalUniqueDrivers is reported as 0.
            if (isEventRegistrationSummaryOnLineups)
            {
                //Registration Summary
                foreach (RaceClass raceClass in raceClasses)
                {
                    Reporting.Objects.ReportObjects.LineupSummaryList lineupSummary = new Reporting.Objects.ReportObjects.LineupSummaryList();
                    lineupSummary.RaceClassName = raceClass.Name;
                    // Only registrations with IsRegistered count. Classes with zero such entries
                    // are left out of the summary list.
                    lineupSummary.RaceClassEntries = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.IsRegistered == true).ToList().Count();
                    if (lineupSummary.RaceClassEntries > 0)
                    {
                        lineupSummaryList.Add(lineupSummary);
                    }
                }

                // Counts drivers, not registrations. Registered entries for drivers 7, 7 and 9 in
                // two classes give 2.
                uniqueDriverCount = eventRegistrations.Where(x => x.IsRegistered == true).Select(x => x.DriverLID).Distinct().Count();
            }

            //Build Report
            reportData.ReportFileName = "LineupContingencyReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("LineupContingencyListDataSet", lineupContingencyList);
            reportData.ReportDataSources.Add("LineupSummaryListDataSet", lineupSummaryList);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            // bool.ToString() yields "True" or "False" here, while IsMainRound is written as
            // lowercase "true" or "false".
            reportData.Parameters.Add("IsPermanentCarNumberVisible", theEvent.IsUsingPermanentCarNumbers.ToString());
            reportData.Parameters.Add("IsMainRound", round.Type == RoundType.Main ? "true" : "false");
            reportData.Parameters.Add("Title", $"{DisplayHelper.LineupTitle(ScoringEngineGlobal.SoftwareEdition, round)} Contingencies");
            reportData.Parameters.Add("IsLineupSummaryVisible", isEventRegistrationSummaryOnLineups.ToString());
            // The video frequency column is shown only for the FPV software edition, regardless of
            // whether any entry has a frequency.
            reportData.Parameters.Add("IsVideoFrequencyColumnVisible", (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.TorteRexFPV).ToString());
            reportData.Parameters.Add("TotalUniqueDrivers", uniqueDriverCount.ToString());

            //Global Parameters
            PopulateGlobalParameters(reportData, theEvent);

            //Export File Name
            reportData.ExportFileName = $"LineupContingency-Round{round.OrderNumber.ToString()}";

            return reportData;
        }
        #endregion
    }
}
