/*
 * Builds the data for the sponsor sheet RDLC report of one event. It returns either a single empty
 * row for a blank form, or one row per driver entered in the first main race of each event class.
 * The non-blank path loads the active main round, its active races and their entries, then
 * bulk-loads registrations, drivers, profiles, classes and countries and joins them in memory with
 * LINQ lookups. Any missing main round, race, entry or resulting row makes the method return null,
 * so callers must handle a report that cannot be built.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using Image = TorteRex.Reporting.Rdlc.Helpers.ImageHelper;
using TorteRex.Reporting.Rdlc.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// A null raceClassLIDFilter includes every class, and a value keeps only that class.
        /// printBlank skips every data query except the event itself, and
        /// isDriverCountryFlagsAndAbbreviations turns on the per-driver country lookup.
        /// </summary>
        public static ReportData? GetEventSponsorSheetReportData(long eventLID, bool printBlank, long? raceClassLIDFilter,
            bool isDriverCountryFlagsAndAbbreviations)
        {
            var reportData = new ReportData();
            // The event is loaded before the branch because both paths read
            // IsUsingPermanentCarNumbers from it for the report parameters.
            var currentEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            var reportList = new List<SponsorSheetList>();

            // A blank sheet is one placeholder row with Position 0 and empty text, so the layout
            // still renders a printable form without any race data.
            if (printBlank)
            {
                var reportRow = new SponsorSheetList();
                reportRow.Position = 0;
                reportRow.DriverNameLastFirst = string.Empty;
                reportRow.CarNumberImage = null;
                reportRow.IsCountryFlagVisible = false;
                reportRow.CountryFlagImage = null;
                reportRow.CountryName = string.Empty;
                reportRow.ClassName = string.Empty;

                reportList.Add(reportRow);
            }
            else
            {
                // When the event does not use number colors, an empty list makes every per-row
                // color lookup miss, so each row falls back to the registration's own colors.
                var eventNumberColors = (currentEvent.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID) : new List<EventNumberColor>());

                // These settings are ordered by order number, and the outer loop walks them in
                // that order, so classes appear in the report in that sequence.
                var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

                // Only the active main round is used. Without one there are no mains to list, so
                // the report is not produced.
                var mainRound = ScoringEngineGlobal.DataManager.GetRoundActiveMain(eventLID);
                if (mainRound == null)
                {
                    return null;
                }
                var races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundLID(mainRound.LID);
                if (races.Count == 0)
                {
                    return null;
                }
                // Entries for all races are fetched in one call and split per race later, which
                // avoids one query per class.
                var raceEntries =
                    ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races
                        .Select(x => x.LID)
                        .ToList());
                if (raceEntries.Count == 0)
                {
                    return null;
                }
                // Classes are loaded from the event's class settings, not from registrations. A
                // registration whose class is not among them finds no raceClass below and gets no
                // row.
                var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventRaceClassSettings
                    .Select(x => x.RaceClassLID)
                    .ToList());
                // Registrations come only from race entries, so drivers registered but not entered
                // in an active main race never reach the report.
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries
                    .Select(x => x.EventRegistrationLID)
                    .ToList());
                var eventRegistrationLIDs = eventRegistrations
                    .Select(x => x.LID)
                    .ToList();
                var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrationLIDs);
                var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations
                    .Select(x => x.LID)
                    .ToList());
                var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers
                    .Select(x => x.LID)
                    .ToList());
                // All countries are loaded once so each driver's country can be matched by ID in
                // memory.
                var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

                foreach (var eventRaceClassSetting in eventRaceClassSettings)
                {
                    // The nullable filter is compared with the long class LID; with a filter of
                    // null every setting passes.
                    if (raceClassLIDFilter == null || eventRaceClassSetting.RaceClassLID == raceClassLIDFilter)
                    {
                        Race? race = null;

                        // Trophy classes use only the A-main numbered 1. For example, a class with
                        // mains A1, A2 and B1 lists just the A1 drivers. Ladder classes use the
                        // race whose MainLadderFraction is 1. Any other MainType leaves race null
                        // and the class adds no rows.
                        if (eventRaceClassSetting.MainType == MainType.Trophy)
                        {
                            race =
                                races.Where(x => x.MainLetter == "A" && x.MainNumber == 1 && x.RaceClassLID == eventRaceClassSetting.RaceClassLID)
                                    .FirstOrDefault();
                        }
                        else if (eventRaceClassSetting.MainType == MainType.Ladder)
                        {
                            race =
                                races.Where(x => x.MainLadderFraction == 1 && x.RaceClassLID == eventRaceClassSetting.RaceClassLID)
                                    .FirstOrDefault();
                        }

                        if (race != null)
                        {
                            var raceEntriesForRace =
                                raceEntries
                                    .Where(x => x.RaceLID == race.LID)
                                    .ToList();

                            if (raceEntriesForRace.Count != 0)
                            {
                                // Each entry becomes one row. An entry is dropped silently when
                                // its registration, driver or class cannot be matched.
                                foreach (var raceEntryForRace in raceEntriesForRace)
                                {
                                    var eventRegistration =
                                        eventRegistrations
                                            .Where(x => x.LID == raceEntryForRace.EventRegistrationLID)
                                            .FirstOrDefault();

                                    if (eventRegistration != null)
                                    {
                                        var driver =
                                            drivers
                                                .Where(x => x.LID == eventRegistration.DriverLID)
                                                .FirstOrDefault();

                                        if (driver != null)
                                        {
                                            var raceClass =
                                                raceClasses
                                                    .Where(x => x.LID == eventRegistration.RaceClassLID)
                                                    .FirstOrDefault();
                                            if (raceClass != null)
                                            {
                                                // By default the displayed number is the entry's car
                                                // number. Events with permanent numbers show the
                                                // registration's PermanentNumber instead, passed
                                                // through StringIsNullOrWhitespaceToNADisplay.
                                                var carNumber = raceEntryForRace.CarNumber.ToString();
                                                var driverRaceClassCarInformation =
                                                    driverRaceClassCarInformations
                                                        .Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID)
                                                        .FirstOrDefault();
                                                if (currentEvent.IsUsingPermanentCarNumbers)
                                                {
                                                    carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(eventRegistration.PermanentNumber);
                                                }

                                                var textColor = "#000000";
                                                var backgroundColor = "#FFFFFF";
                                                // The color lookup is keyed on the entry's
                                                // CarNumber, not the displayed permanent number. An
                                                // entry with car 7 takes the colors defined for 7
                                                // even when its permanent number differs. Without a
                                                // match, the registration's primary and secondary
                                                // colors are used.
                                                var eventNumberColor =
                                                    eventNumberColors
                                                        .Where(x => x.Number == raceEntryForRace.CarNumber)
                                                        .FirstOrDefault();
                                                if (eventNumberColor != null)
                                                {
                                                    textColor = eventNumberColor.PrimaryColor;
                                                    backgroundColor = eventNumberColor.SecondaryColor;
                                                }
                                                else
                                                {
                                                    textColor = eventRegistration.PrimaryColor;
                                                    backgroundColor = eventRegistration.SecondaryColor;
                                                }

                                                var reportRow = new SponsorSheetList();
                                                // Position comes from the entry's OrderNumber, and
                                                // entries were fetched ordered by that number, so
                                                // rows keep starting order within each class.
                                                reportRow.Position = raceEntryForRace.OrderNumber;
                                                reportRow.DriverNameLastFirst = DisplayHelper.DriverNameDisplay(driver, null, null, null, false, false, NameDisplayOrder.LastFirst);
                                                reportRow.CarNumber = carNumber;
                                                // The image is drawn from the same string shown as
                                                // CarNumber, so permanent numbers appear in the
                                                // image too.
                                                reportRow.CarNumberImage = Image.CarNumberImageForReport(carNumber, textColor, backgroundColor);
                                                reportRow.CountryFlagImage = null;
                                                reportRow.IsCountryFlagVisible = false;
                                                // The flag is shown only when a profile and country
                                                // are found and an image is produced. CountryName is
                                                // still filled when the country matches but no flag
                                                // image comes back.
                                                if (isDriverCountryFlagsAndAbbreviations)
                                                {
                                                    var driverProfile =
                                                        driverProfiles
                                                            .Where(x => x.DriverLID == driver.LID)
                                                            .FirstOrDefault();
                                                    if (driverProfile != null)
                                                    {
                                                        var country =
                                                            countries
                                                                .Where(x => x.ID == driverProfile.CountryID)
                                                                .FirstOrDefault();
                                                        if (country != null)
                                                        {
                                                            reportRow.CountryName = country.Name;
                                                            reportRow.CountryFlagImage = CountryFlagHelper.CountryFlagImageForReport(country);
                                                            if (reportRow.CountryFlagImage != null)
                                                            {
                                                                reportRow.IsCountryFlagVisible = true;
                                                            }
                                                            else
                                                            {
                                                                reportRow.IsCountryFlagVisible = false;
                                                            }
                                                        }
                                                    }
                                                }
                                                reportRow.ClassName = raceClass.Name;

                                                reportList.Add(reportRow);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // If the filter or the lookups left nothing to print, null is returned rather than
                // an empty report.
                if (reportList.Count == 0)
                {
                    return null;
                }
            }

            // Both paths share this report definition in portrait layout, and only the row list
            // and the IsBlank parameter differ.
            reportData.ReportFileName = "SponsorSheetReport.rdlc";
            reportData.IsLandscape = false;

            reportData.ReportDataSources = new Dictionary<string, object>();
            // The key is the dataset name the RDLC report binds to, so it must match the name used
            // inside SponsorSheetReport.rdlc.
            reportData.ReportDataSources.Add("SponsorSheetListDataSet", reportList);

            // The sponsor sheet has no subreports, but an empty dictionary is still supplied.
            reportData.SubreportDataSources = new Dictionary<string, object>();

            reportData.Parameters = new Dictionary<string, string>();
            // Parameters are passed as strings, so bool.ToString gives "True" or "False" for the
            // report expressions.
            reportData.Parameters.Add("IsBlank", printBlank.ToString());
            // If the event was not found, the null-conditional chain yields "False" instead of
            // failing.
            reportData.Parameters.Add("IsPermanentCarNumberVisible", currentEvent?.IsUsingPermanentCarNumbers.ToString() ?? false.ToString());
            // Global parameters are added after the report-specific ones and receive the same
            // event, which may be null here.
            PopulateGlobalParameters(reportData, currentEvent);

            // The export name embeds the event LID, so an event with LID 42 exports as
            // "SponsorSheet-Event42".
            reportData.ExportFileName = $"SponsorSheet-Event{eventLID}";
            return reportData;
        }
    }
}
