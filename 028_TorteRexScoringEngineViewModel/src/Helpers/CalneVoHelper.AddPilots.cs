/*
 * Imports a list of CalneVo pilots into a local event and race class, so that each pilot ends up
 * with a driver record and an event registration. Drivers, profiles, registrations, electronic
 * transponders and car information are each loaded once before the loop and then searched in
 * memory. For each pilot, the method finds or creates the driver, then optionally sets up a
 * primary transponder, then makes sure car information exists, and finally registers the driver.
 * The registration's LID is written back onto the pilot's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        public static void AddPilotsToCalneVoEvent(TorteRex.ScoringEngine.Model.Event trackEvent, List<CalneVoDriverViewModel> mutliGPDriverViewModels, TorteRex.ScoringEngine.Model.RaceClass raceClass)
        {
            // A null event makes the whole import a no-op, before any data is read.
            if (trackEvent == null)
                return;

            // Fetch lists once instead of per-pilot
            var existingDrivers = ScoringEngineGlobal.DataManager.GetDrivers();
            var existingDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfiles();
            var existingEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(trackEvent.LID);
            var existingTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.ELECTRONIC);
            // Car information is only loaded for drivers that existed before the loop, so a driver
            // created below never has a match and always gets new car information.
            var existingCarInfos = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(existingDrivers.Select(x => x.LID).ToList());

            foreach (CalneVoDriverViewModel calneVoDriver in mutliGPDriverViewModels)
            {
                // The match is by the local LID held on the view model, not by the CalneVo pilot
                // ID.
                TorteRex.ScoringEngine.Model.Driver driver = existingDrivers.FirstOrDefault(x => x.LID == calneVoDriver.DriverLID);

                TorteRex.ScoringEngine.Model.DriverProfile driverProfile = existingDriverProfiles.FirstOrDefault(x => x.DriverLID == calneVoDriver.DriverLID);

                if (driver == null)
                {
                    // create the new driver
                    driver = ScoringEngineGlobal.DataManager.CreateDriver(null, calneVoDriver.PilotID, calneVoDriver.FirstName, calneVoDriver.LastName, calneVoDriver.NickName, calneVoDriver.NickName);
                    // The new LID is written back onto the view model so the caller can link the
                    // pilot to the driver record.
                    calneVoDriver.DriverLID = driver.LID;

                    using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        // A new driver gets a profile with every optional field null, created in
                        // the same context as the membership.
                        driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, dbContext);
                        // The new profile is added to the cached list as well as saved.
                        existingDriverProfiles.Add(driverProfile);

                        // CalneVo pilots now imported to the system, meaning we can assume a membership
                        ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null,
                            null, null, Model.Enums.FENNELIXSkillLevel.N0_ROOKIE,
                            false, false, false, null, string.Empty, string.Empty, string.Empty, null, string.Empty, null, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, null, dbContext);

                        // A single save commits the profile and the membership together.
                        dbContext.SaveChanges();
                    }
                }
                else if (driver.CalneVoPilotID != calneVoDriver.PilotID || !driver.IsActive
                         || driver.FirstName != calneVoDriver.FirstName || driver.LastName != calneVoDriver.LastName
                         || driver.NickName != calneVoDriver.NickName || driver.PhoneticName != calneVoDriver.NickName)
                {
                    // Driver exists — update CalneVo ID and profile fields if they differ from CalneVo
                    driver.CalneVoPilotID = calneVoDriver.PilotID;
                    driver.IsActive = true;
                    driver.FirstName = calneVoDriver.FirstName;
                    driver.LastName = calneVoDriver.LastName;
                    driver.NickName = calneVoDriver.NickName;
                    // An existing phonetic name is only replaced when it is blank. A phonetic name
                    // that differs from the nickname still satisfies the condition above, so the
                    // update runs but keeps that value.
                    driver.PhoneticName = string.IsNullOrWhiteSpace(driver.PhoneticName) ? calneVoDriver.NickName : driver.PhoneticName;
                    ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                }

                // Match transponder
                if (ScoringEngineGlobal.CalneVoIsImportingTransponders)
                {
                    // Pilots without a scannable ID are skipped for transponders; the rest of the
                    // import still runs for them.
                    if (calneVoDriver.ScannableID.HasValue)
                    {
                        // For example, if the driver already has transponder 1234 in this class
                        // and CalneVo sends 1234, nothing changes. If CalneVo sends 5678, the
                        // branch below runs.
                        if (existingTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.TransponderNumber == calneVoDriver.ScannableID).FirstOrDefault() == null)
                        {
                            // These are the driver's other cached electronic transponders in this
                            // class, which will lose primary status.
                            List<DriverRaceClassTransponder> driverRaceClassTransponders = existingTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList();

                            using (ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                            {
                                foreach (DriverRaceClassTransponder driverRaceClassTransponder in driverRaceClassTransponders)
                                {
                                    // Each existing transponder is demoted before the new one is
                                    // added, so the new number becomes the primary one among those
                                    // loaded.
                                    driverRaceClassTransponder.IsPrimary = false;
                                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder, dbContext);
                                }

                                // All the demotions and the new primary transponder are committed
                                // by the one save below.
                                ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.ELECTRONIC, true, calneVoDriver.ScannableID.Value, 0, dbContext);
                                dbContext.SaveChanges();
                            }
                        }
                    }
                }

                // Some race classes don't have a car yet, make one based off driver
                DriverRaceClassCarInformation classCar = existingCarInfos.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

                // Missing car information is created with a black primary and a white secondary
                // colour, so the registration below always has values to copy.
                if (classCar == null)
                    classCar = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID,
                        null, "#000000", "#FFFFFF", null, null, null, null, null);

                // check for a registration, annoying, we got to double check things before creating the event
                // for the driver
                EventRegistration eventRegistration = existingEventRegistrations
                    .Where(x => x.EventLID == trackEvent.LID && x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID)
                    .FirstOrDefault();

                // A new registration takes its car details from the class car and its hometown and
                // sponsors from the profile. The profile can be null for an existing driver who
                // has none, hence the null-conditional access.
                if (eventRegistration == null)
                {
                    // make a registration
                    eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(trackEvent.LID, raceClass.LID, driver.LID,
                            false, null, false, true, null, DateTime.Now, false, false, null, null, null, null, false, false, false, null,
                            null, null, driver.TeamName, classCar.PermanentNumber, classCar.PrimaryColor, classCar.SecondaryColor,
                            classCar.GlobalManufacturerID, classCar.GlobalChassisManufacturerID, classCar.ModelName, classCar.ModelYear,
                            driverProfile?.Hometown, driverProfile?.Sponsors);
                }
                else if (!eventRegistration.IsRegistered)
                {
                    // mark as registered
                    eventRegistration.IsRegistered = true;
                    // An existing but unregistered entry is reused and flagged, rather than
                    // duplicated.
                    ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);
                }

                // The LID is set in all three cases: new, reactivated or already registered.
                calneVoDriver.EventRegistrationLID = eventRegistration.LID;
            }
        }
    }
}
