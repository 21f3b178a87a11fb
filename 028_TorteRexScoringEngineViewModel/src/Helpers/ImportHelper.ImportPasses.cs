using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// Static entry point for importing competitor rows. It has no state of its own and works only
/// through ScoringEngineGlobal.DataManager and the helper classes it calls.
/// </summary>
public static partial class ImportHelper
{
    /// <summary>
    /// Runs the import in fixed passes: drivers, car information, transponders, profiles, event
    /// registrations, then memberships. Each pass after the first uses the DriverLID that the first
    /// pass writes back onto every row, so the driver pass must stay first. Returns false if the
    /// entry limit would be exceeded or if any exception is caught. Returns true once every pass
    /// has run.
    /// </summary>
    public static bool Import(List<ImportHelperDriverImportViewModel> imports, long? eventLID)
    {
        try
        {
            //Determine if this import will go over the limit if the users plan is free limited
            //If it will, get out now..

            if (eventLID != null && imports != null)
            {
                // Every import row counts as a new entry here, even a row that will later match
                // and update an existing registration. For example, 8 live registrations plus 5
                // rows is checked as 13 against the plan limit. Deleted registrations are left out
                // of the count. With no event, no limit check is made.
                if (ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent((long)eventLID).Count() + imports.Count > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
                {
                    // The limit check runs before anything is written, so a rejected import
                    // changes nothing.
                    PlanTypeHelper.ShowImportNotAllowedBecauseOfEventRegistrationLimitDialog();
                    return false;
                }
            }
            // This list is loaded once and grows as drivers are created. A later row with the same
            // name, or the same AMA membership, can then reuse a driver created earlier in this
            // same import instead of creating a duplicate.
            var drivers = ScoringEngineGlobal.DataManager.GetDriversActive();
            // These memberships are used only for AMA number matching. Memberships of drivers
            // created during this run are never added to this list, so they cannot be matched by
            // AMA number later in the loop.
            var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(drivers.Select(d => d.LID).ToList());

            foreach (var import in imports)
            {
                //Select the phonetic name to be the name, if present
                var phoneticName = import.FirstName + " " + import.LastName;
                // A new driver gets "First Last" as the phonetic name unless the row supplies one.
                // An existing driver keeps its stored phonetic name unless the row supplies one.
                if (!string.IsNullOrWhiteSpace(import.PhoneticName))
                {
                    phoneticName = import.PhoneticName;
                }

                //Get the driver if the DriverLID is present..
                Driver? driver = null;
                // A row that names a DriverLID is bound to that driver only. If the LID is not
                // among the active drivers, a new driver is created and the row's DriverLID is
                // replaced with the new one.
                if (import.DriverLID != null)
                {
                    driver = drivers.Where(d => d.LID == import.DriverLID).FirstOrDefault();
                    //If this driver isn't present return a new driver
                    if (driver == null)
                    {
                        // A missing Ability is stored as the type's default value for new drivers.
                        // For existing drivers, a missing Ability keeps the stored value.
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(null, null, import.FirstName, import.LastName, import.NickName, phoneticName, import.TeamName, null, import.Ability.GetValueOrDefault());
                        drivers.Add(driver);
                    }
                    else //if the driver is present, copy the information..
                    {

                        var phoneticNameUpdate = driver.PhoneticName;
                        if (!string.IsNullOrWhiteSpace(import.PhoneticName))
                        {
                            phoneticNameUpdate = import.PhoneticName;
                        }
                        // Names, nickname and team are overwritten even when the row's value is
                        // null. Only Ability and the phonetic name fall back to the stored values.
                        driver.FirstName = import.FirstName;
                        driver.LastName = import.LastName;
                        driver.NickName = import.NickName;
                        driver.PhoneticName = phoneticNameUpdate;
                        driver.TeamName = import.TeamName;
                        driver.Ability = import.Ability ?? driver.Ability;
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                    }
                    //In both cases we need to set the import driver lid.
                    import.DriverLID = driver.LID;
                }
                else
                {
                    //Check the first and last name AND whether we are performing additional matching using 
                    if (AccountOverrideHelper.IsAmericanMotorcyclistAssociationNumberComparisonForDriverUniquenessForImport(ScoringEngineGlobal.UserName))
                    {
                        // Rows without an AMA number never match here, because the null check
                        // prevents two empty numbers from counting as equal.
                        var amaCheckDriverMemberships = driverMemberships.Where(d => d.AmericanMotorcyclistAssociationNumber == import.AmericanMotorcyclistAssociationNumber && import.AmericanMotorcyclistAssociationNumber != null).ToList();

                        foreach (var amaCheckDriverMembershipMatch in amaCheckDriverMemberships)
                        {
                            // Several memberships can share an AMA number. The first one whose
                            // driver is still in the active list wins.
                            driver = drivers.Where(d => d.LID == amaCheckDriverMembershipMatch.DriverLID).FirstOrDefault();
                            if (driver != null)
                            {
                                //We should break here.
                                break;
                            }
                        }
                    }

                    //At this point we have passed the AMA check, but no luck, so check here..
                    if (driver == null)
                    {
                        // This is an exact, case-sensitive match on first and last name. It is
                        // reached whenever the AMA check is disabled or finds nothing.
                        driver = drivers.Where(d => d.FirstName == import.FirstName && d.LastName == import.LastName).FirstOrDefault();
                    }

                    //If this driver isn't present return a new driver
                    if (driver == null)
                    {
                        // Same creation path as a row with an unknown DriverLID. Adding the driver
                        // to the list lets later rows with the same name reuse it.
                        driver = ScoringEngineGlobal.DataManager.CreateDriver(null, null, import.FirstName, import.LastName, import.NickName, phoneticName, import.TeamName, null, import.Ability.GetValueOrDefault());
                        drivers.Add(driver);
                    }
                    else //if the driver is present, copy the information..
                    {
                        var phoneticNameUpdate = driver.PhoneticName;
                        if (!string.IsNullOrWhiteSpace(import.PhoneticName))
                        {
                            phoneticNameUpdate = import.PhoneticName;
                        }
                        // Same overwrite rules as the DriverLID branch: null names, nickname and
                        // team replace the stored values.
                        driver.FirstName = import.FirstName;
                        driver.LastName = import.LastName;
                        driver.NickName = import.NickName;
                        driver.PhoneticName = phoneticNameUpdate;
                        driver.TeamName = import.TeamName;
                        driver.Ability = import.Ability ?? driver.Ability;
                        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
                    }
                    //In both cases we need to set the import driver lid.
                    import.DriverLID = driver.LID;
                }
            }

            //Operate off of the new list of drivers and return all the driver race class car informations by driver id led as well.
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(imports.Where(i => i.DriverLID != null).Select(i => (long)i.DriverLID).ToList());

            //Now handle the register cars / driver race class car informations needed for transponders..
            foreach (var import in imports)
            {
                //Match driver and race class lid and return it and update it as needed..
                var carInformation = driverRaceClassCarInformations.Where(r => r.DriverLID == import.DriverLID && r.RaceClassLID == import.RaceClassLID).FirstOrDefault();
                //If the car is present, update whatever data we need to here
                string primaryColor = import.PrimaryColor ?? carInformation?.PrimaryColor ?? ColorHelper.ColorNameToHexadecimal("Black");
                // Colours are chosen in this order: the row's value, then the stored car's value,
                // then black for primary and white for secondary.
                string secondaryColor = import.SecondaryColor ?? carInformation?.SecondaryColor ?? ColorHelper.ColorNameToHexadecimal("White");
                // Car information is keyed by driver plus race class, so one driver can hold a
                // separate car record for each class.
                if (carInformation != null)
                {
                    // Permanent number and manufacturer IDs keep the stored values when the row
                    // leaves them null.
                    carInformation.PermanentNumber = import.PermanentNumber ?? carInformation.PermanentNumber;
                    carInformation.PrimaryColor = primaryColor;
                    carInformation.SecondaryColor = secondaryColor;
                    carInformation.GlobalManufacturerID = import.GlobalManufacturerID ?? carInformation.GlobalManufacturerID;
                    carInformation.GlobalChassisManufacturerID = import.GlobalChassisManufacturerID ?? carInformation.GlobalChassisManufacturerID;
                    // Model name and year are copied as given, so a null in the row clears the
                    // stored value.
                    carInformation.ModelName = import.ModelName;
                    carInformation.ModelYear = import.ModelYear;
                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(carInformation);
                }
                //Create the car here
                else
                {
                    // The cast relies on the first pass having set DriverLID on every row.
                    var newCar = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation((long)import.DriverLID, import.RaceClassLID, import.PermanentNumber, primaryColor, secondaryColor, import.GlobalManufacturerID, import.GlobalChassisManufacturerID, import.ModelName, import.ModelYear);
                    // Adding the new record to the list lets a later row for the same driver and
                    // class update it instead of creating a second one. The registration pass also
                    // reads this list.
                    driverRaceClassCarInformations.Add(newCar);
                }
            }

            //Declare this outside the if scope..
            var eventDriverRaceClassTransponderRentals = new List<EventDriverRaceClassTransponderRental>();

            //First handle the transponders here
            if (eventLID != null)
            {
                // Only decoder-type rentals for the event are loaded. Rentals created in this run,
                // including GPS ones, are added to the same list as they are made.
                eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDType((long)eventLID, TransponderType.Decoder);
            }
            // This is the pool of rental transponders. It is searched by transponder number and
            // then by Number.
            var transponderRentals = ScoringEngineGlobal.DataManager.GetTransponderRentals();
            // Only decoder-type owned transponders are loaded. GPS ones created below are added to
            // this same list.
            var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDListType(imports.Where(i => i.DriverLID != null).Select(i => (long)i.DriverLID).ToList(), TransponderType.Decoder);

            //Now handle the transponders rentals and driver race class transponders here..
            foreach (var import in imports)
            {
                //Handle both the transponder here..
                if (import.TransponderNumber != null)
                {
                    //Handle the transponder rental here first, if we fail at this and no transponder is present, move onto the driver race class transponders work..
                    var failedToAssociateTransponderRental = false;
                    if (eventLID != null)
                    {
                        // Rental records marked deleted are ignored in all of these lookups.
                        var rentalEDRCT = eventDriverRaceClassTransponderRentals.Where(e => e.DriverLID == import.DriverLID && e.RaceClassLID == import.RaceClassLID && e.TransponderNumber == import.TransponderNumber).FirstOrDefault(); //Grab the one matching all fields exactly.
                        //Get one that matches some but not all fields if that doesn't work..
                        if (rentalEDRCT == null)
                        {
                            // Any live rental already held by this driver in this class counts,
                            // even one with a different number. In that case no new rental is
                            // created and the owned transponder is not touched.
                            rentalEDRCT = eventDriverRaceClassTransponderRentals.Where(e => e.DriverLID == import.DriverLID && e.RaceClassLID == import.RaceClassLID).FirstOrDefault();
                        }

                        //If neither work, assign a new one if rentals don't exist..
                        if (rentalEDRCT == null)
                        {
                            var rental = transponderRentals.Where(r => r.TransponderNumber == import.TransponderNumber && r.Type == TransponderType.Decoder).FirstOrDefault();
                            //If the rental doesn't exist, try the number..
                            if (rental == null)
                            {
                                // Falls back to matching the row's number against the rental's
                                // Number rather than its TransponderNumber.
                                rental = transponderRentals.Where(r => r.Number == import.TransponderNumber && r.Type == TransponderType.Decoder).FirstOrDefault();
                            }
                            if (rental != null)
                            {
                                // The new rental stores the rental's own number and colour, not
                                // the value typed in the row.
                                rentalEDRCT = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(eventLID.Value, (long)import.DriverLID, import.RaceClassLID, TransponderType.Decoder, rental.Color, rental.Number, rental.TransponderNumber, true, false, false, null);
                                //Mark all other ones as not inUse
                                foreach (var eDRCTR in eventDriverRaceClassTransponderRentals.Where(edrc => edrc.DriverLID == import.DriverLID && edrc.RaceClassLID == import.RaceClassLID && edrc.TransponderNumber != import.TransponderNumber).ToList())
                                {
                                    eDRCTR.InUse = false;
                                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eDRCTR);
                                }
                                //Return and set this rental to be added to the list...
                                failedToAssociateTransponderRental = true;
                                // Adding the new rental lets a later row for the same driver and
                                // class find it in the lookups above.
                                eventDriverRaceClassTransponderRentals.Add(rentalEDRCT);
                            }
                        }
                        else //Otherwise mark this as registered..
                        {
                            failedToAssociateTransponderRental = true;
                        }
                    }

                    //We expect the command to optain an event before we do anything here, otherwise its just skipped as before..
                    if (failedToAssociateTransponderRental == false)
                    {
                        // This looks for the number among the owned transponders of every imported
                        // driver, not only this row's driver.
                        var correctIsPrimaryDriverRaceClassTransponder = driverRaceClassTransponders.Where(d => d.TransponderNumber == (import.TransponderNumber)).FirstOrDefault();
                        if (correctIsPrimaryDriverRaceClassTransponder != null)
                        {
                            // Every listed transponder of this row's driver and class other than the
                            // matching one loses its primary flag.
                            foreach (var falseIsPrimaryDriverRaceClassTransponder in driverRaceClassTransponders.Where(d => d.DriverLID == import.DriverLID && d.RaceClassLID == import.RaceClassLID).ToList())
                            {
                                if (falseIsPrimaryDriverRaceClassTransponder.TransponderNumber == import.TransponderNumber && falseIsPrimaryDriverRaceClassTransponder.CarID == import.CarID)
                                {
                                    if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == false)
                                    {
                                        falseIsPrimaryDriverRaceClassTransponder.IsPrimary = true;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                    }
                                }
                                else
                                {
                                    if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == true)
                                    {
                                        falseIsPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //Setup to update these IsPrimaries..
                            foreach (var falseIsPrimaryDriverRaceClassTransponder in driverRaceClassTransponders.Where(d => d.DriverLID == import.DriverLID && d.RaceClassLID == import.RaceClassLID && d.IsPrimary == true).ToList())
                            {
                                if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == true)
                                {
                                    falseIsPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                }
                            }

                            // The new owned transponder is created as primary and linked to the
                            // row's CarID.
                            var correctPrimaryDriverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder((long)import.DriverLID, import.RaceClassLID, TransponderType.Decoder, true, (long)import.TransponderNumber, import.CarID);
                            driverRaceClassTransponders.Add(correctPrimaryDriverRaceClassTransponder);
                        }
                    }
                }

                //Now the GPS Transponder Rentals and Driver Race Class Transponder Rentals..
                if (import.GPSTransponderNumber != null)
                {
                    //Handle the transponder rental here first
                    var failedToAssociateTransponderRental = false;
                    // GPS numbers go through the same rental-then-owned flow as decoder numbers.
                    // They use the same event rental list, but only rental records of GPS type are
                    // searched and created.
                    if (eventLID != null)
                    {
                        //Handle the decoder first..
                        var rentalEDRCT = eventDriverRaceClassTransponderRentals.Where(e => e.DriverLID == import.DriverLID && e.RaceClassLID == import.RaceClassLID && e.TransponderNumber == import.GPSTransponderNumber).FirstOrDefault(); //Grab the one matching all fields exactly.
                        //Get one that matches some but not all fields if that doesn't work..
                        if (rentalEDRCT == null)
                        {
                            // Here too, any live rental for this driver and class counts,
                            // including the decoder rental handled just above. In that case the
                            // GPS number is not rented or stored as owned.
                            rentalEDRCT = eventDriverRaceClassTransponderRentals.Where(e => e.DriverLID == import.DriverLID && e.RaceClassLID == import.RaceClassLID).FirstOrDefault();
                        }

                        //If neither work, assign a new one if rentals don't exist..
                        if (rentalEDRCT == null)
                        {
                            var rental = transponderRentals.Where(r => r.TransponderNumber == import.GPSTransponderNumber && r.Type == TransponderType.GPS).FirstOrDefault();
                            //If the rental doesn't exist, try the number..
                            if (rental == null)
                            {
                                rental = transponderRentals.Where(r => r.Number == import.GPSTransponderNumber && r.Type == TransponderType.GPS).FirstOrDefault();
                            }
                            if (rental != null)
                            {
                                rentalEDRCT = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(eventLID.Value, (long)import.DriverLID, import.RaceClassLID, TransponderType.GPS, rental.Color, rental.Number, rental.TransponderNumber, true, false, false, null);
                                //Mark all other ones as not inUse
                                foreach (var eDRCTR in eventDriverRaceClassTransponderRentals.Where(edrc => edrc.DriverLID == import.DriverLID && edrc.RaceClassLID == import.RaceClassLID && edrc.TransponderNumber != import.TransponderNumber).ToList())
                                {
                                    eDRCTR.InUse = false;
                                    ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eDRCTR);
                                }
                                //Return and set this rental to be added to the list...
                                failedToAssociateTransponderRental = true;
                                eventDriverRaceClassTransponderRentals.Add(rentalEDRCT);
                            }
                        }
                        else //Otherwise mark this as registered..
                        {
                            failedToAssociateTransponderRental = true;
                        }
                    }

                    //We expect the command to optain an event before we do anything here, otherwise its just skipped as before..
                    if (failedToAssociateTransponderRental == false)
                    {
                        // The GPS number is looked up among the same owned-transponder list used
                        // for decoder numbers.
                        var correctIsPrimaryDriverRaceClassTransponder = driverRaceClassTransponders.Where(d => d.TransponderNumber == (import.GPSTransponderNumber)).FirstOrDefault();
                        if (correctIsPrimaryDriverRaceClassTransponder != null)
                        {
                            foreach (var falseIsPrimaryDriverRaceClassTransponder in driverRaceClassTransponders.Where(d => d.DriverLID == import.DriverLID && d.RaceClassLID == import.RaceClassLID && d.Type == TransponderType.GPS).ToList())
                            {
                                if (falseIsPrimaryDriverRaceClassTransponder.TransponderNumber == import.GPSTransponderNumber && falseIsPrimaryDriverRaceClassTransponder.CarID == import.CarID)
                                {
                                    if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == false)
                                    {
                                        falseIsPrimaryDriverRaceClassTransponder.IsPrimary = true;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                    }
                                }
                                else
                                {
                                    if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == true)
                                    {
                                        falseIsPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //Setup to update these IsPrimaries..
                            foreach (var falseIsPrimaryDriverRaceClassTransponder in driverRaceClassTransponders.Where(d => d.DriverLID == import.DriverLID && d.RaceClassLID == import.RaceClassLID && d.Type == TransponderType.GPS && d.IsPrimary == true).ToList())
                            {
                                if (falseIsPrimaryDriverRaceClassTransponder.IsPrimary == true)
                                {
                                    falseIsPrimaryDriverRaceClassTransponder.IsPrimary = false;
                                    ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(falseIsPrimaryDriverRaceClassTransponder);
                                }
                            }

                            // The owned GPS transponder is created as primary. Primary flags on
                            // this driver's other GPS records in the class were cleared just before.
                            var correctPrimaryDriverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder((long)import.DriverLID, import.RaceClassLID, TransponderType.GPS, true, (long)import.GPSTransponderNumber, import.CarID);
                            driverRaceClassTransponders.Add(correctPrimaryDriverRaceClassTransponder);
                        }
                    }
                }
            }

            //Now update and create the driver profiles as needed..
            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(imports.Where(i => i.DriverLID != null).Select(i => (long)i.DriverLID).ToList());
            //Now handle the register cars / driver race class car informations needed for transponders..
            foreach (var import in imports)
            {
                //Match driver and race class lid and return it and update it as needed..
                var driverProfile = driverProfiles.Where(d => d.DriverLID == import.DriverLID).FirstOrDefault();
                //If the profile is present, update whatever data we need to here
                //Create the profile here
                if (driverProfile == null)
                {
                    // Profile fields that the import does not carry are created as null.
                    driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile((long)import.DriverLID, import.Email, import.PhoneNumber, import.Birthday, import.Gender, import.Address1, import.Address2, import.CityName, import.StateID, import.ZipCode, import.CountryID, null, null, import.Hometown, null, import.SponsorName, null);
                    driverProfiles.Add(driverProfile);
                }
                else
                {
                    // A null field in the row keeps the stored value. An empty string is not null,
                    // so it overwrites the stored value.
                    driverProfile.Email = import.Email ?? driverProfile.Email;
                    driverProfile.PhoneNumber = import.PhoneNumber ?? driverProfile.PhoneNumber;
                    driverProfile.Birthday = import.Birthday ?? driverProfile.Birthday;
                    driverProfile.Gender = import.Gender ?? driverProfile.Gender;
                    driverProfile.Address1 = import.Address1 ?? driverProfile.Address1;
                    driverProfile.Address2 = import.Address2 ?? driverProfile.Address2;
                    driverProfile.City = import.CityName ?? driverProfile.City;
                    driverProfile.StateID = import.StateID ?? driverProfile.StateID;
                    driverProfile.ZipCode = import.ZipCode ?? driverProfile.ZipCode;
                    driverProfile.CountryID = import.CountryID ?? driverProfile.CountryID;
                    driverProfile.Hometown = import.Hometown ?? driverProfile.Hometown;
                    driverProfile.Sponsors = import.SponsorName ?? driverProfile.Sponsors;
                    ScoringEngineGlobal.DataManager.UpdateDriverProfile(driverProfile);
                }
            }

            //Intelligently handle the register cars for racing classes for an event if necessary
            if (eventLID != null)
            {
                // This list includes deleted registrations, and the lookup below does not filter
                // them out. A deleted registration can therefore be matched and updated instead of
                // a new one being created.
                var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent((long)eventLID);
                foreach (var import in imports)
                {
                    //Get the driver, profile and drc informations
                    var driver = drivers.Where(d => d.LID == import.DriverLID).FirstOrDefault();
                    var driverProfile = driverProfiles.Where(d => d.DriverLID == import.DriverLID).FirstOrDefault();
                    var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(d => d.DriverLID == import.DriverLID && d.RaceClassLID == import.RaceClassLID).FirstOrDefault();

                    //Select the right eventregistration in the list, if it doesn't exist, create it
                    var eventRegistration = eventRegistrations.Where(e => e.DriverLID == import.DriverLID && e.RaceClassLID == import.RaceClassLID).FirstOrDefault();
                    if (eventRegistration == null)
                    {
                        // Colours fall back the same way as in the car pass. Team, hometown and
                        // sponsors come from the row first, then from the driver or profile.
                        eventRegistration = ScoringEngineGlobal.DataManager.CreateEventRegistration(ScoringEngineGlobal.SelectedEvent.LID, import.RaceClassLID, import.DriverLID.Value, false, null, false, true, null, import.LocalRegisteredDateTime, false, import.IsPaid.GetValueOrDefault(), import.PillNumber, import.RegistrationNumber, import.Region, import.FENNELIXSkillLevel, import.FENNELIXIsYoungJunior.GetValueOrDefault(), import.FENNELIXIsJunior.GetValueOrDefault(), import.FENNELIXIsMasters.GetValueOrDefault(), import.FrameNumber, import.TireNumber, null, import.TeamName ?? driver.TeamName, import.PermanentNumber ?? driverRaceClassCarInformation.PermanentNumber, import.PrimaryColor ?? driverRaceClassCarInformation?.PrimaryColor ?? ColorHelper.ColorNameToHexadecimal("Black"), import.SecondaryColor ?? driverRaceClassCarInformation?.SecondaryColor ?? ColorHelper.ColorNameToHexadecimal("White"), import.GlobalManufacturerID ?? driverRaceClassCarInformation.GlobalManufacturerID, import.GlobalChassisManufacturerID ?? driverRaceClassCarInformation.GlobalChassisManufacturerID, import.ModelName ?? driverRaceClassCarInformation.ModelName, import.ModelYear ?? driverRaceClassCarInformation.ModelYear, import.Hometown ?? driverProfile.Hometown, import.SponsorName ?? driverProfile.Sponsors);
                        // Adding the new registration lets a duplicate row for the same driver and
                        // class update it instead of registering twice.
                        eventRegistrations.Add(eventRegistration);
                    }
                    else
                    {
                        // Any matched registration is marked as registered, whatever its previous
                        // state.
                        eventRegistration.IsRegistered = true;
                        eventRegistration.LocalRegisteredDateTime = import.LocalRegisteredDateTime ?? eventRegistration.LocalRegisteredDateTime;
                        eventRegistration.IsPaid = import.IsPaid ?? eventRegistration.IsPaid;
                        eventRegistration.PillNumber = import.PillNumber ?? eventRegistration.PillNumber;
                        eventRegistration.RegistrationNumber = import.RegistrationNumber ?? eventRegistration.RegistrationNumber;
                        eventRegistration.Region = import.Region ?? eventRegistration.Region;
                        eventRegistration.FrameNumber = import.FrameNumber ?? eventRegistration.FrameNumber;
                        eventRegistration.TireNumber = import.TireNumber ?? eventRegistration.TireNumber;
                        eventRegistration.PermanentNumber = import.PermanentNumber ?? eventRegistration.PermanentNumber;
                        eventRegistration.PrimaryColor = import.PrimaryColor ?? eventRegistration.PrimaryColor;
                        eventRegistration.SecondaryColor = import.SecondaryColor ?? eventRegistration.SecondaryColor;
                        eventRegistration.GlobalManufacturerID = import.GlobalManufacturerID ?? eventRegistration.GlobalManufacturerID;
                        eventRegistration.GlobalChassisManufacturerID = import.GlobalChassisManufacturerID ?? eventRegistration.GlobalChassisManufacturerID;
                        eventRegistration.ModelName = import.ModelName ?? eventRegistration.ModelName;
                        eventRegistration.ModelYear = import.ModelYear ?? eventRegistration.ModelYear;
                        ScoringEngineGlobal.DataManager.UpdateEventRegistration(eventRegistration);

                        //Now see if there is another eventRegistration type out there somewhere in the list for the same event event (that isn't this one) and update it with the same car information that we know is
                        //actually set anywhere here.
                        foreach (var otherEventRegistration in eventRegistrations.Where(e => e.DriverLID == import.DriverLID && e.LID != eventRegistration.LID).ToList())
                        {
                            otherEventRegistration.TeamName = import.TeamName ?? eventRegistration.TeamName;
                            otherEventRegistration.Hometown = import.Hometown ?? eventRegistration.Hometown;
                            otherEventRegistration.Sponsors = import.SponsorName ?? eventRegistration.Sponsors;
                            ScoringEngineGlobal.DataManager.UpdateEventRegistration(otherEventRegistration);
                        }
                    }
                }
            }

            //Now update and create the driver profiles as needed..
            var driverMemberhips = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(imports.Where(i => i.DriverLID != null).Select(i => (long)i.DriverLID).ToList());
            //Now handle the register cars / driver race class car informations needed for transponders..
            foreach (var import in imports)
            {
                //Match driver and race class lid and return it and update it as needed..
                var driverMembership = driverMemberhips.Where(d => d.DriverLID == import.DriverLID).FirstOrDefault();
                //If the profile is present, update whatever data we need to here
                //Create the profile here
                if (driverMembership == null)
                {
                    // A new membership defaults to skill level PRO and to false for the three age
                    // flags when the row leaves them null.
                    driverMembership = ScoringEngineGlobal.DataManager.CreateDriverMembership((long)import.DriverLID, import.FENNELIXNumber, import.FENNELIXRegion, import.FENNELIXDriverRanking, import.FENNELIXFormulaGrade, import.FENNELIXSkillLevel ?? Model.Enums.FENNELIXSkillLevel.PRO, import.FENNELIXIsYoungJunior ?? false, import.FENNELIXIsJunior ?? false, import.FENNELIXIsMasters ?? false, import.EFRAAbility, import.ClubName, import.ClubRegion, import.AmericanMotorcyclistAssociationNumber, import.AmericanMotorcyclistAssociationExpirationDate, import.AcademyOfModelAeronauticsNumber, import.AcademyOfModelAeronauticsExpirationDate, import.HAMCallSign, import.FAANumber, import.IJSBANumber, import.LocalMembershipType, import.LocalMembershipCode, import.LocalMembershipExpirationDate);
                    driverMemberhips.Add(driverMembership);
                }
                else
                {
                    //Update the drivers information
                    driverMembership.FENNELIXNumber = import.FENNELIXNumber ?? driverMembership.FENNELIXNumber;
                    // Null row fields keep the stored membership values. Non-null values overwrite
                    // them.
                    driverMembership.FENNELIXRegion = import.FENNELIXRegion ?? driverMembership.FENNELIXRegion;
                    driverMembership.FENNELIXDriverRanking = import.FENNELIXDriverRanking ?? driverMembership.FENNELIXDriverRanking;
                    driverMembership.FENNELIXFormulaGrade = import.FENNELIXFormulaGrade ?? driverMembership.FENNELIXFormulaGrade;
                    driverMembership.FENNELIXSkillLevel = import.FENNELIXSkillLevel ?? driverMembership.FENNELIXSkillLevel;
                    driverMembership.FENNELIXIsYoungJunior = import.FENNELIXIsYoungJunior ?? driverMembership.FENNELIXIsYoungJunior;
                    driverMembership.FENNELIXIsJunior = import.FENNELIXIsJunior ?? driverMembership.FENNELIXIsJunior;
                    driverMembership.FENNELIXIsMasters = import.FENNELIXIsMasters ?? driverMembership.FENNELIXIsMasters;
                    driverMembership.EFRAAbility = import.EFRAAbility ?? driverMembership.EFRAAbility;
                    driverMembership.ClubName = import.ClubName ?? driverMembership.ClubName;
                    driverMembership.ClubRegion = import.ClubRegion ?? driverMembership.ClubRegion;
                    driverMembership.AmericanMotorcyclistAssociationNumber = import.AmericanMotorcyclistAssociationNumber ?? driverMembership.AmericanMotorcyclistAssociationNumber;
                    driverMembership.AmericanMotorcyclistAssociationExpirationDate = import.AmericanMotorcyclistAssociationExpirationDate ?? driverMembership.AmericanMotorcyclistAssociationExpirationDate;
                    driverMembership.AcademyOfModelAeronauticsNumber = import.AcademyOfModelAeronauticsNumber ?? driverMembership.AcademyOfModelAeronauticsNumber;
                    driverMembership.AcademyOfModelAeronauticsExpirationDate = import.AcademyOfModelAeronauticsExpirationDate ?? driverMembership.AcademyOfModelAeronauticsExpirationDate;
                    driverMembership.HAMCallSign = import.HAMCallSign ?? driverMembership.HAMCallSign;
                    driverMembership.FAANumber = import.FAANumber ?? driverMembership.FAANumber;
                    driverMembership.IJSBANumber = import.IJSBANumber ?? driverMembership.IJSBANumber;
                    driverMembership.Type = import.LocalMembershipType ?? driverMembership.Type;
                    driverMembership.Code = import.LocalMembershipCode ?? driverMembership.Code;
                    driverMembership.ExpirationDate = import.LocalMembershipExpirationDate ?? driverMembership.ExpirationDate;
                    ScoringEngineGlobal.DataManager.UpdateDriverMembership(driverMembership);
                }
            }

        }
        catch (System.IO.IOException ex)
        {
            //File errors..
            ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", ex.Message);
            // Earlier passes are not rolled back, so some changes may already be saved.
            return false;
        }
        catch (Exception ex)
        {
            // Passes already finished stay saved. The message therefore asks the user to re-import
            // without duplicate rows.
            ScoringEngineGlobal.ShowErrorMessage("Import", "An error occurred while importing data.  Some data may have been imported while others have not.  Address the issue and re-import without duplicates to complete this process." + Environment.NewLine + Environment.NewLine + ex.ToString());
            return false;
        }

        // Reached only after every pass has finished without an exception.
        return true;
    }
}
