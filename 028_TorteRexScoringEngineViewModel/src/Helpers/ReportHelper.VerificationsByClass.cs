/*
 * Builds the data for two event reports, a verification list grouped by race class and a class
 * listing, each rendered from an RDLC file. Both methods load every record they need in bulk
 * through ScoringEngineGlobal.DataManager and then join them in memory with LINQ lookups. They
 * then sort rows by the event's race class order and number them so that numbering restarts at 1
 * in each class. Finally they fill a new ReportData with the report file, data set, parameters and
 * export name. PopulateGlobalParameters runs after the method-specific parameters are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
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
        /// Produces one verification row per registration. Whether a registration number appears
        /// depends on eventData.IsUsingRegistrationNumbers, not on the isUsingRegistrationNumbers
        /// argument. nameDisplayOrder only affects DisplayName. isUsingPermanentCarNumbers and
        /// isPaidColumnVisible only become report parameters that toggle columns.
        /// </summary>
        public static ReportData GetEventVerificationsReportByClassData(long eventLID, NameDisplayOrder nameDisplayOrder, EventRegistrationSortType eventRegistrationSortType,
            EventRegistrationDetailColumnType eventRegistrationDetailColumnType, bool isAlternatesVisible,
            bool isPaidColumnVisible, bool isDriverCountryFlagsAndAbbreviations, bool isUsingRegistrationNumbers,
            bool isUsingPermanentCarNumbers)
        {
            var reportData = new ReportData();
            var eventData = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            var eventVerificationList = new List<EventVerificationList>();


            // These registrations drive everything below; the driver, profile, car and transponder
            // lookups are all keyed from this list.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(eventData.LID);
            // Alternates are dropped before the LID lists are built, so their drivers, profiles
            // and primary transponders are never fetched or shown.
            if (!isAlternatesVisible)
            {
                eventRegistrations = eventRegistrations.Where(x => x.IsAlternate == false).ToList();
            }
            // A driver registered in several classes appears here more than once. Rows are still
            // produced per registration, not per driver.
            var eventRegistrationDriversLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrationDriversLIDs);
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventRegistrationDriversLIDs);
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(eventRegistrationDriversLIDs);
            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            // Primary transponders are fetched by registration LID, while rentals are fetched for
            // the whole event and matched per registration later.
            var driverRaceClassTranpondersPrimary = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            var eventDriverRaceClassTransponderRentalsInUse = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(eventLID);
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

            foreach (var eventRegistration in eventRegistrations)
            {
                var entry = new EventVerificationList();
                // Precondition: every registration's driver must be in drivers, because driver is
                // dereferenced on the next line.
                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // The profile is optional. Without it, Email and PhoneNumber stay unset, so an
                // Email or PhoneNumber detail column is also blank for this row.
                if (driverProfile != null)
                {
                    if (isDriverCountryFlagsAndAbbreviations && driverProfile.CountryID != null)
                    {
                        var driverCountry = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                    entry.Email = driverProfile.Email;
                    entry.PhoneNumber = driverProfile.PhoneNumber;
                }
                entry.FirstName = driver.FirstName;
                entry.LastName = driver.LastName;
                entry.NickName = driver.NickName;
                string registrationNumber = null;
                // The registration number is only used when the event itself has registration
                // numbers enabled; otherwise null is passed to the name display as well.
                if (eventData.IsUsingRegistrationNumbers)
                {
                    registrationNumber = eventRegistration.RegistrationNumber;
                }
                entry.RegistrationNumber = registrationNumber;

                entry.DisplayName = DisplayHelper.DriverNameDisplay(driver, null, registrationNumber, null, false, false, nameDisplayOrder);
                var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                // Precondition: the registration's race class must exist and have a setting for
                // this event, since OrderNumber is read from it unconditionally.
                var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();
                // OrderNumber is the primary sort key later, which keeps each class's rows
                // together in event order.
                entry.EventRaceClassOrderNumber = eventRaceClassSetting.OrderNumber;
                entry.RaceClassColorImage = ImageHelper.RaceClassColorImageForReport(raceClass.Color);
                entry.RaceClassName = raceClass.Name;
                switch (eventRegistrationDetailColumnType)
                {
                    case EventRegistrationDetailColumnType.Email:
                        entry.ColumnDetail = entry.Email;
                        break;
                    case EventRegistrationDetailColumnType.PhoneNumber:
                        entry.ColumnDetail = entry.PhoneNumber;
                        break;
                    default:
                        entry.ColumnDetail = String.Empty;
                        break;
                }
                // The permanent number is only filled when the driver has car information for this
                // exact class; otherwise PermanentCarNumber keeps its default.
                if (driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault() != null)
                {
                    entry.PermanentCarNumber = eventRegistration.PermanentNumber;
                }
                // Receiver transponders feed the main transponder column; DashTimer ones feed the
                // GPS column below.
                var driverRaceClassTransponderPrimary = driverRaceClassTranpondersPrimary.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Receiver).FirstOrDefault();
                

                var eventDriverRaceClassTransponderRentalInUse = eventDriverRaceClassTransponderRentalsInUse.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.Receiver).FirstOrDefault();
                // A rental in use wins over the driver's own primary transponder. For example, a
                // driver with both gets the rental's colour and number shown.
                if (eventDriverRaceClassTransponderRentalInUse != null)
                {
                    entry.TransponderNumber = DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassTransponderRentalInUse.Color, eventDriverRaceClassTransponderRentalInUse.Number);
                }
                else if (driverRaceClassTransponderPrimary != null)
                {
                    entry.TransponderNumber = DisplayHelper.DriverTransponderDisplay(driverRaceClassTransponderPrimary.TransponderNumber, driverRaceClassTransponderPrimary.CarID);
                }

                var driverRaceClassTransponderGPS = driverRaceClassTranpondersPrimary.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.DashTimer).FirstOrDefault();


                var eventDriverRaceClassTransponderRentalGPS = eventDriverRaceClassTransponderRentalsInUse.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID && x.Type == TransponderType.DashTimer).FirstOrDefault();
                // Same precedence as above for the GPS column: rental first, then the driver's own
                // DashTimer transponder.
                if (eventDriverRaceClassTransponderRentalGPS != null)
                {
                    entry.GPSTransponderNumber = DisplayHelper.TransponderRentalDisplay(eventDriverRaceClassTransponderRentalGPS.Color, eventDriverRaceClassTransponderRentalGPS.Number);
                }
                else if (driverRaceClassTransponderGPS != null)
                {
                    entry.GPSTransponderNumber = DisplayHelper.DriverTransponderDisplay(driverRaceClassTransponderGPS.TransponderNumber, driverRaceClassTransponderGPS.CarID);
                }

                entry.IsRegistered = eventRegistration.IsRegistered;
                entry.IsPaid = eventRegistration.IsPaid;

                eventVerificationList.Add(entry);
            }
            // Every sort groups by class order first and then by the chosen name or number key. A
            // sort type not listed here leaves rows in registration order.
            if (eventVerificationList.Count > 0)
            {
                switch (eventRegistrationSortType)
                {
                    case EventRegistrationSortType.FirstNameLastName:
                        eventVerificationList = eventVerificationList.OrderBy(x => x.EventRaceClassOrderNumber).ThenBy(x => x.FirstName).ThenBy(x => x.LastName).ToList();
                        break;
                    case EventRegistrationSortType.LastNameFirstName:
                        eventVerificationList = eventVerificationList.OrderBy(x => x.EventRaceClassOrderNumber).ThenBy(x => x.LastName).ThenBy(x => x.FirstName).ToList();
                        break;
                    case EventRegistrationSortType.NickName:
                        eventVerificationList = eventVerificationList.OrderBy(x => x.EventRaceClassOrderNumber).ThenBy(x => x.NickName).ToList();
                        break;
                    case EventRegistrationSortType.PermanentCarNumber:
                        // PermanentCarNumber is converted with SortingHelper before comparison, so
                        // ordering uses that converted key rather than the raw value.
                        eventVerificationList = eventVerificationList.OrderBy(x => x.EventRaceClassOrderNumber).ThenBy(x => SortingHelper.ConvertPermanentNumberToSortPermanentNumber(x.PermanentCarNumber)).ToList();
                        break;
                }
            }
            // Numbering restarts when RaceClassName changes. For example, classes A with 3 rows
            // and B with 2 rows give 1,2,3,1,2. This relies on a class's rows being adjacent,
            // which the class-order sort above provides.
            long number = 1;
            string currentRaceClassName = string.Empty;
            foreach (var item in eventVerificationList)
            {
                if (currentRaceClassName != item.RaceClassName)
                {
                    currentRaceClassName = item.RaceClassName;
                    number = 1;
                }
                // Number is stored as text on the row.
                item.Number = number.ToString();
                number++;
            }
            // Set the report file properties
            reportData.ReportFileName = "EventVerificationReportByClass.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("EventVerificationListDataSet", eventVerificationList);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            // bool.ToString yields "True" or "False", while the parameters below use lowercase
            // literals. The report must accept both forms.
            reportData.Parameters.Add("IsPermanentCarNumberVisible", isUsingPermanentCarNumbers.ToString());
            reportData.Parameters.Add("IsPaidColumnVisible", isPaidColumnVisible.ToString()); 
            reportData.Parameters.Add("ColumnDetail", ReturnEventRegistrationDetailColumn(eventRegistrationDetailColumnType));
            reportData.Parameters.Add("IsColumnDetailVisible", eventRegistrationDetailColumnType == EventRegistrationDetailColumnType.None ? "false" : "true");
            // GPS column visibility follows the global add-on flag, not whether any row actually
            // has a GPS transponder.
            reportData.Parameters.Add("IsColumnGPSVisible", ScoringEngineGlobal.IsGPSAddOnAvailable ? "true" : "false");
            // Event-wide parameters are added after the report-specific ones, into the same
            // Parameters dictionary.
            PopulateGlobalParameters(reportData, eventData);
            // For example, eventLID 42 gives "EventVerification-Event42".
            reportData.ExportFileName = string.Format("EventVerification-Event{0}", eventLID);
            return reportData;
        }

        /// <summary>
        /// Lists registered entries per race class with permanent numbers and last names. Rows are
        /// built by walking the event's class settings in order, so a registration whose class has
        /// no setting for this event is left out.
        /// </summary>
        public static ReportData GetClassListingReportData(long eventLID)
        {
            var reportData = new ReportData();
            var eventData = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            var classListings = new List<ClassListingList>();
            // Only registrations counted as registered are loaded here; unlike the verification
            // report, there is no alternate filtering.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventData.LID);
            var eventRegistrationDriversLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrationDriversLIDs);
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventRegistrationDriversLIDs);
            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            foreach (var eventRaceClassSetting in eventRaceClassSettings)
            {
                // Filtering per class setting keeps each class's registrations together before the
                // final sort.
                var eventRegistrationsInRaceClass = eventRegistrations.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();
                foreach (var eventRegistrationInRaceClass in eventRegistrationsInRaceClass)
                {
                    var entry = new ClassListingList();
                    entry.EventRaceClassOrderNumber = eventRaceClassSetting.OrderNumber;
                    entry.RaceClassLID = eventRaceClassSetting.RaceClassLID;
                    // Precondition: each configured class must exist in raceClasses, since its
                    // Name is read directly.
                    var raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault();
                    entry.RaceClassName = raceClass.Name;
                    entry.PermanentNumber = eventRegistrationInRaceClass.PermanentNumber;
                    // The converted sort number is stored on the row so the ordering below
                    // compares it instead of the raw permanent number.
                    entry.SortPermanentNumber = SortingHelper.ConvertPermanentNumberToSortPermanentNumber(eventRegistrationInRaceClass.PermanentNumber);
                    // Precondition: each registration's driver must be in drivers, because
                    // LastName is read without a null check.
                    var driver = drivers.Where(x => x.LID == eventRegistrationInRaceClass.DriverLID).FirstOrDefault();
                    entry.LastName = driver.LastName;
                    classListings.Add(entry);
                }
            }
            // OrderBy and ThenBy are stable, so entries with equal sort numbers within a class
            // keep their registration order.
            classListings = classListings.OrderBy(x => x.EventRaceClassOrderNumber).ThenBy(x => x.SortPermanentNumber).ToList();

            // -1 acts as a start value that triggers the reset on the first row. Numbering
            // restarts when RaceClassLID changes; for example, two rows in one class and one in
            // the next give 1,2,1.
            long orderNumber = 1;
            long raceClassLID = -1;
            foreach (var item in classListings)
            {
                if (raceClassLID != item.RaceClassLID)
                {
                    raceClassLID = item.RaceClassLID;
                    orderNumber = 1;
                }
                item.OrderNumber = orderNumber;
                orderNumber++;
            }

            // Set the report file properties
            reportData.ReportFileName = "ClassListingReport.rdlc";
            reportData.IsLandscape = false;
            reportData.ReportDataSources = new Dictionary<string, object>();
            reportData.ReportDataSources.Add("ClassListingListDataSet", classListings);
            reportData.SubreportDataSources = new Dictionary<string, object>();
            reportData.Parameters = new Dictionary<string, string>();
            PopulateGlobalParameters(reportData, eventData);
            // For example, eventLID 42 gives "ClassListing-Event42".
            reportData.ExportFileName = string.Format("ClassListing-Event{0}", eventLID);
            return reportData;
        }
    }
}
