/*
 * Builds the cloud entry list for one event from locally stored event, race class, registration,
 * driver and transponder records. It returns null and queues CloudSync records whenever the event,
 * a race class or a registered driver has no cloud ID yet, so a list is produced only once all of
 * them carry nonzero IDs. When they do, each race class becomes a class entry, and each
 * registration in it becomes a driver entry. Event transponder rentals take priority over the
 * driver's primary transponders. Exceptions are shown as an error message, and whatever list was
 * built so far is returned.
 */
using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using EntryList = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.EntryList;
using EntryListClass = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.EntryListClass;
using EntryListDriver = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.EntryListDriver;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CloudHelper
    {
        /// <summary>
        /// Returns null when the event is inactive or any referenced record still needs syncing.
        /// Otherwise returns the filled EntryList. After an exception it returns the partly built,
        /// non-null list instead.
        /// </summary>
        private static EntryList GenerateEntryList(long eventLID)
        {
            // Created outside the try block so the catch path can still return it rather than
            // null.
            var entryList = new EntryList();

            try
            {
                var eventObj = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
                var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventLID(eventLID);
                var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClass(eventObj.LID, null);
                var uniqueDriverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
                var eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
                var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(uniqueDriverLIDs);
                var driverRaceClassTranspondersPrimary = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(eventRegistrationLIDs);
                var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrationLIDs);
                var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
                var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

                // An inactive event returns null before any CloudSync record is queued.
                if (!eventObj.IsActive)
                {
                    return null;
                }

                // A null ID and an ID of 0 both mean the event has not reached the cloud. The
                // event is queued for sync and nothing is built.
                if (!eventObj.ID.HasValue || eventObj.ID == 0)
                {
                    ScoringEngineGlobal.DataManager.CreateCloudSync(Model.Enums.CloudSyncType.Event, eventObj.LID);
                    return null;
                }

                // Queues every race class that lacks a cloud ID in one pass. Already synced
                // classes are skipped by the continue.
                foreach (var raceClass in raceClasses)
                {
                    if (raceClass.ID.HasValue && raceClass.ID != 0)
                    {
                        continue;
                    }

                    ScoringEngineGlobal.DataManager.CreateCloudSync(Model.Enums.CloudSyncType.RaceClass, raceClass.LID);
                }

                // Checked only after the loop so that all missing classes are queued before giving
                // up, not just the first one.
                if (raceClasses.Where(x => !x.ID.HasValue || x.ID == 0).Any())
                {
                    return null;
                }

                // Same pattern as for race classes: queue each registered driver with no cloud ID,
                // then bail out below if any were found.
                foreach (var driver in drivers)
                {
                    if (driver.ID.HasValue && driver.ID != 0)
                    {
                        continue;
                    }

                    ScoringEngineGlobal.DataManager.CreateCloudSync(Model.Enums.CloudSyncType.Driver, driver.LID);
                }

                if (drivers.Where(x => !x.ID.HasValue || x.ID == 0).Any())
                {
                    return null;
                }

                // Rentals are loaded only after all ID checks pass, so a sync-pending call never
                // fetches them.
                var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(eventLID);
                // The fallback of 0 cannot apply here, because a missing or zero event ID already
                // returned above.
                entryList.event_id = eventObj.ID ?? 0;
                // Counts registrations, not drivers. One driver entered in two classes gives 2
                // here but 1 in num_unique_drivers.
                entryList.num_driver_registrations = eventRegistrations.Count();
                entryList.num_unique_drivers = eventRegistrations.Select(x => x.DriverLID).Distinct().Count();
                entryList.classes = new List<EntryListClass>();

                foreach (var raceClass in raceClasses)
                {
                    var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();

                    // num_drivers is the number of registrations for this class, which equals the
                    // number of driver entries added below.
                    var entryListClass = new EntryListClass() { class_id = raceClass.ID ?? 0, event_race_class_setting_order_number = eventRaceClassSetting.OrderNumber, num_drivers = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).Count(), drivers = new List<EntryListDriver>() };

                    // The class is added before its drivers list is filled. The loop below appends
                    // to that same list object.
                    entryList.classes.Add(entryListClass);

                    foreach (var eventRegistrationForRaceClass in eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID).ToList())
                    {
                        var driver = drivers.Where(x => x.LID == eventRegistrationForRaceClass.DriverLID).FirstOrDefault();
                        var raceClassTemp = raceClasses.Where(x => x.LID == eventRegistrationForRaceClass.RaceClassLID).FirstOrDefault();
                        // Alpha and Backup records are matched on driver, class and type together.
                        // The Backup match feeds gps_transponder_number further down.
                        var eventDriverRaceClassTransponderRental1 = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID && x.RaceClassLID == eventRegistrationForRaceClass.RaceClassLID && x.Type == TimingEngine.Enums.TransponderType.Alpha).FirstOrDefault();
                        var eventDriverRaceClassTransponderRental2 = eventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID && x.RaceClassLID == eventRegistrationForRaceClass.RaceClassLID && x.Type == TimingEngine.Enums.TransponderType.Backup).FirstOrDefault();
                        var driverRaceClassTransponder1 = driverRaceClassTranspondersPrimary.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID && x.RaceClassLID == eventRegistrationForRaceClass.RaceClassLID && x.Type == TimingEngine.Enums.TransponderType.Alpha).FirstOrDefault();
                        var driverRaceClassTransponder2 = driverRaceClassTranspondersPrimary.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID && x.RaceClassLID == eventRegistrationForRaceClass.RaceClassLID && x.Type == TimingEngine.Enums.TransponderType.Backup).FirstOrDefault();
                        var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID && x.RaceClassLID == eventRegistrationForRaceClass.RaceClassLID).FirstOrDefault();
                        var driverProfile = driverProfiles.Where(x => x.DriverLID == eventRegistrationForRaceClass.DriverLID).FirstOrDefault();

                        var entryListDriver = new EntryListDriver()
                        {
                            driver_id = driver.ID ?? 0
                        };

                        // An Alpha rental for this event wins over the driver's primary Alpha
                        // transponder, and car_id is set to null for a rental.
                        if (eventDriverRaceClassTransponderRental1 != null)
                        {
                            entryListDriver.transponder_number = eventDriverRaceClassTransponderRental1.Number;
                            entryListDriver.car_id = null;
                        }
                        else
                        {
                            // With no rental, the primary transponder supplies both number and car
                            // ID. If there is no primary transponder either, both become null.
                            entryListDriver.transponder_number = driverRaceClassTransponder1?.TransponderNumber;
                            entryListDriver.car_id = driverRaceClassTransponder1?.CarID;
                        }

                        // The Backup value follows the same rental-first rule but never changes
                        // car_id.
                        if (eventDriverRaceClassTransponderRental2 != null)
                        {
                            entryListDriver.gps_transponder_number = eventDriverRaceClassTransponderRental2.Number;
                        }
                        else
                        {
                            entryListDriver.gps_transponder_number = driverRaceClassTransponder2?.TransponderNumber;
                        }

                        // A missing permanent number is sent as an empty string, while most other
                        // optional fields pass through as null.
                        entryListDriver.permanent_car_number = eventRegistrationForRaceClass.PermanentNumber ?? string.Empty;
                        entryListDriver.manufacturer_id = (int?)eventRegistrationForRaceClass.GlobalManufacturerID;
                        entryListDriver.chassis_manufacturer_id = (int?)eventRegistrationForRaceClass.GlobalChassisManufacturerID;
                        entryListDriver.model_name = eventRegistrationForRaceClass.ModelName;
                        entryListDriver.model_year = (int?)eventRegistrationForRaceClass.ModelYear;
                        entryListDriver.registration_number = eventRegistrationForRaceClass.RegistrationNumber;
                        // When conversion yields null, the primary color falls back to black
                        // ("000000") and the secondary to white ("FFFFFF").
                        entryListDriver.primary_color = ColorHelper.ConvertFromXAMLToWeb(eventRegistrationForRaceClass.PrimaryColor) ?? "000000";
                        entryListDriver.secondary_color = ColorHelper.ConvertFromXAMLToWeb(eventRegistrationForRaceClass.SecondaryColor) ?? "FFFFFF";
                        entryListDriver.hometown = eventRegistrationForRaceClass.Hometown;
                        entryListDriver.team_name = eventRegistrationForRaceClass.TeamName;
                        entryListDriver.sponsors = eventRegistrationForRaceClass.Sponsors;
                        entryListDriver.frame_number = eventRegistrationForRaceClass.FrameNumber;
                        entryListDriver.region = (int?)eventRegistrationForRaceClass.Region;

                        // Drivers appear within their class in the order the filtered
                        // registrations are enumerated.
                        entryListClass.drivers.Add(entryListDriver);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the user. Execution
                // then falls through and returns the list as it stood when the error occurred.
                ScoringEngineGlobal.ShowErrorMessage("GenerateEntryList Error", ex.ToString());
            }

            return entryList;
        }
    }
}
