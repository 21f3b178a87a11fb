/*
 * Builds the data behind two printable reports: a side-by-side receipt for up to two drag race
 * practice sessions, and a final-results table for one event. Both methods load their records
 * through ScoringEngineGlobal.DataManager and flatten them into row objects. They then fill a
 * ReportData with an rdlc layout name, named data sources, string parameters and an export file
 * name. Every parameter is passed as a string, so flags are converted with ToString and a missing
 * logo is sent as a single space.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.Broadcasting;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Objects.ReportObjects;
using TorteRex.Reporting.Rdlc;
using TorteRex.Reporting.Rdlc.Helpers;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ReportHelper
    {
        /// <summary>
        /// Produces a single receipt row with a left lane and a right lane. Either session ID may
        /// be null, and a side with no session keeps its row fields at their defaults.
        /// </summary>
        public static ReportData GetDragRacePracticeSessionsReportData(long? leftPracticeSessionLID, long? rightPracticeSessionLID, DragRaceResultFirstRowDisplayType dragRaceResultFirstRowDisplayType)
        {
            ReportData returnReportData = new ReportData();

            // A null ID is passed to the lookup as 0. Any session the lookup does not return is
            // handled by the null checks further down.
            PracticeSession leftPracticeSession = ScoringEngineGlobal.DataManager.GetPracticeSession(leftPracticeSessionLID ?? 0);
            PracticeSession rightPracticeSession = ScoringEngineGlobal.DataManager.GetPracticeSession(rightPracticeSessionLID ?? 0);

            List<DragRaceResultList> dragRaceResultList = new List<DragRaceResultList>();
            // One row object is shared by both lanes. The left block and the right block each fill
            // only their own side's fields.
            DragRaceResultList dragRaceResult = new DragRaceResultList();

            // Only sessions that exist are collected, and sessions without a DriverLID are
            // filtered out before the query. This fetches the drivers for at most two IDs in one
            // call.
            List<PracticeSession> uniquePracticeSessions = new List<PracticeSession>();
            if (leftPracticeSession != null)
                uniquePracticeSessions.Add(leftPracticeSession);
            if (rightPracticeSession != null)
                uniquePracticeSessions.Add(rightPracticeSession);
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(uniquePracticeSessions.Where(x => x.DriverLID.HasValue).Select(x => x.DriverLID.Value).ToList());

            if (leftPracticeSession != null)
            {
                // The driver is matched from the batch fetched above rather than looked up again,
                // and FirstOrDefault gives null when no driver matches.
                string leftFirstRowDisplay = DisplayHelper.DriverNameDisplay(drivers.Where(x => x.LID == leftPracticeSession.DriverLID).FirstOrDefault());
                // In Number mode the left lane is labelled "1" and the right lane "2", whatever
                // the driver.
                string leftFirstRowDisplay2 = "1";
                dragRaceResult.LeftFirstRowDisplay = dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Name ? leftFirstRowDisplay : leftFirstRowDisplay2;
                // A session with no driver stores 0 as the lane's driver ID.
                dragRaceResult.LeftDriverLID = leftPracticeSession.DriverLID ?? 0;
                // Each time is formatted as seconds with three decimal places.
                dragRaceResult.LeftDialInTime = DisplayHelper.ToSecondsString(leftPracticeSession.DialInTime, 3);
                dragRaceResult.LeftReactionTime = DisplayHelper.ToSecondsString(leftPracticeSession.ReactionTime, 3);
                dragRaceResult.LeftSixtyFootTime = DisplayHelper.ToSecondsString(leftPracticeSession.SixtyFootTime, 3);
                dragRaceResult.LeftMidElapsedTime = DisplayHelper.ToSecondsString(leftPracticeSession.MidElapsedTime, 3);
                // Speed is stored in kilometres per hour and converted to the globally configured
                // measurement unit for display.
                dragRaceResult.LeftSpeedTrap = SpeedHelper.DisplayMeasurementUnitsPerHour(leftPracticeSession.FastestSpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType);
                dragRaceResult.LeftElapsedTime = DisplayHelper.ToSecondsString(leftPracticeSession.FinalElapsedTime, 3);
                // Only an overall position of exactly 1 prints WINNER, and any other value prints
                // LOSER.
                dragRaceResult.LeftLaneStatus = leftPracticeSession.FinalPositionOverall == 1 ? "WINNER" : "LOSER";
            }
            if (rightPracticeSession != null)
            {
                string rightFirstRowDisplay = DisplayHelper.DriverNameDisplay(drivers.Where(x => x.LID == rightPracticeSession.DriverLID).FirstOrDefault());
                string rightFirstRowDisplay2 = "2";
                dragRaceResult.RightFirstRowDisplay = dragRaceResultFirstRowDisplayType == DragRaceResultFirstRowDisplayType.Name ? rightFirstRowDisplay : rightFirstRowDisplay2;
                dragRaceResult.RightDriverLID = rightPracticeSession.DriverLID ?? 0;
                dragRaceResult.RightDialInTime = DisplayHelper.ToSecondsString(rightPracticeSession.DialInTime, 3);
                dragRaceResult.RightReactionTime = DisplayHelper.ToSecondsString(rightPracticeSession.ReactionTime, 3);
                dragRaceResult.RightSixtyFootTime = DisplayHelper.ToSecondsString(rightPracticeSession.SixtyFootTime, 3);
                dragRaceResult.RightMidElapsedTime = DisplayHelper.ToSecondsString(rightPracticeSession.MidElapsedTime, 3);
                dragRaceResult.RightSpeedTrap = SpeedHelper.DisplayMeasurementUnitsPerHour(rightPracticeSession.FastestSpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType);
                dragRaceResult.RightElapsedTime = DisplayHelper.ToSecondsString(rightPracticeSession.FinalElapsedTime, 3);
                dragRaceResult.RightLaneStatus = rightPracticeSession.FinalPositionOverall == 1 ? "WINNER" : "LOSER";
            }

            dragRaceResultList.Add(dragRaceResult);

            // A column is shown when at least one lane has a non-blank value and hidden only when
            // both are blank or whitespace. For example, left "" and right "1.234" gives true.
            // Reaction time and elapsed time have no such flag.
            bool isDialInVisible = !(string.IsNullOrWhiteSpace(dragRaceResultList[0].LeftDialInTime) && string.IsNullOrWhiteSpace(dragRaceResultList[0].RightDialInTime));
            bool isSixtyFootTimeVisible = !(string.IsNullOrWhiteSpace(dragRaceResultList[0].LeftSixtyFootTime) && string.IsNullOrWhiteSpace(dragRaceResultList[0].RightSixtyFootTime));
            bool isMidETVisible = !(string.IsNullOrWhiteSpace(dragRaceResultList[0].LeftMidElapsedTime) && string.IsNullOrWhiteSpace(dragRaceResultList[0].RightMidElapsedTime));
            bool isSpeedTrapVisible = !(string.IsNullOrWhiteSpace(dragRaceResultList[0].LeftSpeedTrap) && string.IsNullOrWhiteSpace(dragRaceResultList[0].RightSpeedTrap));

            // The header label stays empty if the display type is neither Name nor Number.
            string firstRowDisplayTypeDisplay = string.Empty;
            switch (dragRaceResultFirstRowDisplayType)
            {
                case DragRaceResultFirstRowDisplayType.Name:
                    // The column header is built from the driver display text with " Name"
                    // appended. The Number case below uses the vehicle type text with " Number".
                    firstRowDisplayTypeDisplay = DisplayHelper.DriverDisplay(true, false, false) + " Name";
                    break;
                case DragRaceResultFirstRowDisplayType.Number:
                    firstRowDisplayTypeDisplay = DisplayHelper.VehicleTypeDisplay(true, false) + " Number";
                    break;
            }

            #region Global

            // The receipt uses a portrait layout.
            returnReportData.ReportFileName = "DragRaceResultReceipt.rdlc";
            returnReportData.IsLandscape = false;

            returnReportData.ReportDataSources = new Dictionary<string, object>();
            // The dictionary key has to match the dataset name that the rdlc layout binds to.
            returnReportData.ReportDataSources.Add("DragRaceResultListDataSet", dragRaceResultList);

            returnReportData.SubreportDataSources = new Dictionary<string, object>();

            returnReportData.Parameters = new Dictionary<string, string>();
            returnReportData.Parameters.Add("RoundRaceInformation", "Drag Race Practice Session");
            returnReportData.Parameters.Add("EndPCDateTime", DisplayHelper.DateTimeDisplay(DateTime.Now, false, false, false));
            // The logo bytes are sent as a Base64 string. A single space stands in when the
            // account has no logo.
            returnReportData.Parameters.Add("AccountLogo", ScoringEngineGlobal.Account.Logo == null ? " " : Convert.ToBase64String(ScoringEngineGlobal.Account.Logo));
            returnReportData.Parameters.Add("MeasurementUnitTypeSpeedDisplay", DisplayHelper.MeasurementUnitTypeSpeedDisplay().ToUpper());
            returnReportData.Parameters.Add("IsDialInVisible", isDialInVisible.ToString());
            returnReportData.Parameters.Add("IsSixtyFootTimeVisible", isSixtyFootTimeVisible.ToString());
            returnReportData.Parameters.Add("IsMidETVisible", isMidETVisible.ToString());
            returnReportData.Parameters.Add("IsSpeedTrapVisible", isSpeedTrapVisible.ToString());
            returnReportData.Parameters.Add("FirstRowDisplayTypeDisplay", firstRowDisplayTypeDisplay);
            // A practice session has no following race, so the next-race section is always hidden.
            returnReportData.Parameters.Add("IsNextRaceVisible", "false");

            #endregion Global

            // The name carries a fourteen-digit local timestamp, precise to the second.
            returnReportData.ExportFileName = $"DragRacePracticeSession-{DateTime.Now.ToString("yyyyMMddHHmmss")}";

            return returnReportData;
        }

        /// <summary>
        /// Builds one row per registered result in the event. The filter type chooses the layout
        /// and whether details are hidden, and the flag decides whether countries are looked up and
        /// shown.
        /// </summary>
        public static ReportData GetFinalResultsReportData(long eventLID, FinalResultsFilterType finalResultsFilterType, bool isDriverCountryFlagsAndAbbreviations)
        {
            ReportData returnReportData = new ReportData();

            #region Arguments

            //Event Setup Information
            Event eventInfo = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // The list starts empty and is filled only when the event uses number colours.
            List<EventNumberColor> eventNumberColors = new List<EventNumberColor>();

            if (eventInfo.IsUsingNumberColors)
                eventNumberColors = ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(eventLID);

            List<FinalResultsList> finalResultsData = new List<FinalResultsList>();

            //Set Event Race Results DataSource
            List<FinalResult> dataFinalResults = EventHelper.GenerateFinalResultsForEvent(eventLID, true);
            // These registrations decide below which generated results become rows.
            List<EventRegistration> dataEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
            List<RaceClass> dataRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(eventLID);
            List<long> raceClassLIDs = dataRaceClasses.Select(x => x.LID).ToList();

            // Driver IDs come from the generated results, so drivers and profiles are each fetched
            // in one batch call rather than per row.
            List<long> driverLIDs = dataFinalResults.Select(x => x.DriverLID).ToList();
            List<Driver> dataDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDs);
            List<DriverProfile> dataDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);

            // All memberships are loaded at once and matched to each driver in memory.
            List<DriverMembership> dataDriverMemberships = ScoringEngineGlobal.DataManager.GetDriverMemberships();

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            List<GlobalManufacturer> dataGlobalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();

            foreach (FinalResult finalResultForEvent in dataFinalResults)
            {
                // A result is kept only when the same driver has a registration in the same race
                // class and that registration is flagged as registered.
                EventRegistration eventRegistration = dataEventRegistrations.Where(x => x.DriverLID == finalResultForEvent.DriverLID && x.RaceClassLID == finalResultForEvent.RaceClassLID).FirstOrDefault();

                if (eventRegistration == null || !eventRegistration.IsRegistered)
                    continue;

                // Results whose race class is not among the event's classes are skipped.
                RaceClass raceClass = dataRaceClasses.Where(x => x.LID == finalResultForEvent.RaceClassLID).FirstOrDefault();

                if (raceClass == null)
                    continue;

                // Results whose driver record was not returned by the batch lookup are skipped.
                Driver driver = dataDrivers.Where(x => x.LID == finalResultForEvent.DriverLID).FirstOrDefault();

                if (driver == null)
                    continue;

                FinalResultsList finalResult = new FinalResultsList();

                finalResult.RaceClassLID = finalResultForEvent.RaceClassLID;
                finalResult.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color);
                finalResult.RaceClassName = raceClass.Name;
                finalResult.Position = finalResultForEvent.Position;

                //Driver Profile Info
                Country country = null;

                DriverProfile driverProfile = dataDriverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // The email is null when the driver has no profile.
                finalResult.Email = driverProfile?.Email;

                // The country is resolved only when flags are requested and the profile has a
                // country ID. Otherwise it stays null, which also keeps it out of the driver name
                // built below.
                if (isDriverCountryFlagsAndAbbreviations && driverProfile != null)
                {
                    if (driverProfile.CountryID != null)
                    {
                        country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                    }
                }

                // The first membership found for the driver supplies the association number, or
                // null when there is none.
                DriverMembership driverMembership = dataDriverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                finalResult.AmericanMotorcyclistAssociationNumber = driverMembership?.AmericanMotorcyclistAssociationNumber;

                finalResult.PermanentNumber = eventRegistration.PermanentNumber;

                // The manufacturer is matched by the registration's manufacturer ID, and its name
                // is null when no match is found.
                GlobalManufacturer motorcycleManufacturer = dataGlobalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                finalResult.Manufacturer = motorcycleManufacturer?.Name;

                string registrationNumber = null;
                // The registration number is passed to the name builder only when the event uses
                // registration numbers. Otherwise null is passed.
                if (eventInfo.IsUsingRegistrationNumbers)
                    registrationNumber = eventRegistration.RegistrationNumber;

                string carNumber = string.Empty;
                // The car number is filled only when the event uses permanent numbers, and a blank
                // permanent number is turned into its N/A display. Otherwise it stays an empty
                // string, and that empty value is also what the number image is built from.
                if (eventInfo.IsUsingPermanentCarNumbers)
                    carNumber = DisplayHelper.StringIsNullOrWhitespaceToNADisplay(finalResult.PermanentNumber);

                string primaryColor = eventRegistration.PrimaryColor;
                string secondaryColor = eventRegistration.SecondaryColor;

                // The printed name combines the driver with the optional country, the registration
                // number, the frame number and the top-qualifier mark from the generated result.
                finalResult.DriverName = DisplayHelper.DriverNameFirstLast(driver, country, registrationNumber, eventRegistration.FrameNumber, finalResultForEvent.IsTopQualifier);
                finalResult.CarNumber = carNumber;
                finalResult.CarNumberImage = ImageHelper.CarNumberImageForReport(carNumber, primaryColor, secondaryColor);

                // A row shows a flag only when flags are requested, a country was found, and the
                // helper actually returned an image.
                if (isDriverCountryFlagsAndAbbreviations && country != null)
                {
                    finalResult.CountryFlagImage = CountryFlagHelper.CountryFlagImageForReport(country);

                    if (finalResult.CountryFlagImage == null)
                        finalResult.IsCountryFlagVisible = false;
                    else
                        finalResult.IsCountryFlagVisible = true;
                }
                else
                {
                    // Both fields are set explicitly, so a row without a country never carries a
                    // flag image.
                    finalResult.IsCountryFlagVisible = false;
                    finalResult.CountryFlagImage = null;
                }

                finalResult.RaceDisplay = finalResultForEvent.RaceDisplay;
                finalResult.Result = finalResultForEvent.Result;

                finalResultsData.Add(finalResult);
            }

            // This is also the fallback for any filter type that the switch below does not name.
            string reportFileName = "FinalResultsReport.rdlc";

            switch (finalResultsFilterType)
            {
                case FinalResultsFilterType.FinalResults:
                    reportFileName = "FinalResultsReport.rdlc";
                    break;
                // Only the contact-information filter uses a separate layout. Top qualifiers share
                // the standard layout and differ only by the details parameter.
                case FinalResultsFilterType.ContactInformation:
                    reportFileName = "FinalResultsContactInfoReport.rdlc";
                    break;
                case FinalResultsFilterType.TopQualifiers:
                    reportFileName = "FinalResultsReport.rdlc";
                    break;
            }

            // Top qualifiers is the only filter that hides details. Every other filter, including
            // ones not listed, leaves them visible.
            bool isHidingDetails = false;

            switch (finalResultsFilterType)
            {
                case FinalResultsFilterType.FinalResults:
                    isHidingDetails = false;
                    break;
                case FinalResultsFilterType.ContactInformation:
                    isHidingDetails = false;
                    break;
                case FinalResultsFilterType.TopQualifiers:
                    isHidingDetails = true;
                    break;
            }

            #endregion Arguments

            #region Global

            //Global ReportData Propertes
            returnReportData.ReportFileName = reportFileName;
            returnReportData.IsLandscape = false;
            returnReportData.ReportDataSources = new Dictionary<string, object>();
            // The key has to match the dataset name in whichever layout was chosen above.
            returnReportData.ReportDataSources.Add("FinalResultsListDataSet", finalResultsData);
            returnReportData.SubreportDataSources = new Dictionary<string, object>();

            //Parameters

            returnReportData.Parameters = new Dictionary<string, string>();
            returnReportData.Parameters.Add("IsHidingDetails", isHidingDetails.ToString());
            // This report-wide flag reflects the request. Whether each individual row shows a flag
            // is decided by its own IsCountryFlagVisible.
            returnReportData.Parameters.Add("IsCountryFlagsVisible", isDriverCountryFlagsAndAbbreviations.ToString());
            // The permanent-number column follows the event setting, matching the rule that fills
            // CarNumber above.
            returnReportData.Parameters.Add("IsPermanentCarNumberVisible", eventInfo.IsUsingPermanentCarNumbers.ToString());
            // Shared event-level parameters are added after this report's own three.
            PopulateGlobalParameters(returnReportData, eventInfo);

            #endregion Global

            // The export name is fixed and carries no timestamp, unlike the practice receipt.
            returnReportData.ExportFileName = $"FinalResults";

            return returnReportData;
        }
    }
}
