/*
 * Writes CSV export files from scoring data, each under a fixed file name inside a folder chosen
 * by the caller. Every public method has the same shape: it raises the waiting signal on
 * ScoringEngineGlobal, gets rows from ScoringEngineGlobal.DataManager or from a list passed in,
 * writes a header line and then one line per record, and raises the available signal again before
 * it returns. A completed run returns true. An IOException, where it is caught on its own, shows
 * its own message; any other exception shows a fixed message, is logged to ErrorLog.txt through
 * Logger.LogAndSend, and the method returns false. The methods share no state except
 * ScoringEngineGlobal, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Static container for the export routines; it declares no fields, so each call works only
    /// from its arguments and from ScoringEngineGlobal.
    /// </summary>
    public static class ExportHelper
    {
        /// <summary>
        /// Exports the data.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="eventLID">The event lid.</param>
        /// <returns>A bool indicating if the export was successful or not.</returns>
        public static bool ExportGenericImport(string folder, long eventLID)
        {
            // The waiting signal is raised here, and each exit path below (both catches and the
            // normal end) raises the matching available signal; any new return added inside the
            // method must also call OnAvailableRequest.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // These registrations drive the whole export: one CSV line is written for each, in
                // the order this call returns them, and their LIDs and driver LIDs key every
                // related query below.
                var preRegisteredEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(eventLID);
                // The two key lists are built once so that the related tables can be fetched in
                // batch calls instead of one query per registration; a driver with several
                // registrations appears once per registration in the driver LID list.
                var preRegisteredEventRegistrationLIDs = preRegisteredEventRegistrations.Select(x => x.LID).ToList();
                var preRegisteredDriverLIDs = preRegisteredEventRegistrations.Select(x => x.DriverLID).ToList();
                // Drivers, profiles, memberships and transponders are loaded only for these
                // registrations and drivers, and classes are loaded through the registration LIDs;
                // every later match is then done in memory against these lists.
                var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(preRegisteredDriverLIDs);
                var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(preRegisteredEventRegistrationLIDs);
                // Manufacturers, chassis manufacturers, countries and states are loaded in full,
                // because a registration or profile refers to them only by ID.
                var manufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
                var chassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
                var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(preRegisteredEventRegistrationLIDs);
                var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(preRegisteredDriverLIDs);
                var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
                var states = ScoringEngineGlobal.DataManager.GetStatesByName();
                var driverMemeberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(preRegisteredDriverLIDs);

                // Passing false makes the writer overwrite any existing GenericImport.csv instead
                // of appending to it; the file is opened only after every query has returned, so a
                // failing query leaves an earlier file as it was.
                using (var rsw = new StreamWriter(Path.Combine(folder, "GenericImport.csv"), false))
                {
                    // Write headers
                    var header = "FirstName,LastName,NickName,PhoneticName,Ability,ClassName,IsPaid,PillNumber,LocalRegisteredDateTime,RegistrationNumber,FrameNumber,TireNumber,PermanentNumber,PrimaryColor,SecondaryColor,Manufacturer,ChassisManufacturer,TransponderNumber,CarID,GPSTransponderNumber,SponsorName,Email,PhoneNumber,Birthday,Gender,Address1,Address2,City,State,ZipCode,Country,Hometown,FENNELIXNumber,FENNELIXRegion,FENNELIXDriverRanking,FENNELIXFormulaGrade,FENNELIXSkillLevel,FENNELIXIsYoungJunior,FENNELIXIsJunior,FENNELIXIsMasters,EFRAAbility,ClubName,ClubRegion,AmericanMotorcyclistAssociationNumber,AmericanMotorcyclistAssociationExpirationDate,AcademyOfModelAeronauticsNumber,AcademyOfModelAeronauticsExpirationDate,HAMCallSign,FAANumber,IJSBANumber,LocalMembershipType,LocalMembershipCode,LocalMembershipExpirationDate";
                    // TeamName and Region are added to the header only when AccountOverrideHelper
                    // allows them for the current user name, and ModelName and ModelYear always
                    // come last. The row code below repeats the same two checks in the same order,
                    // so a change in one place has to be made in the other or every later column
                    // shifts.
                    if (AccountOverrideHelper.IsTeamNameAvailable(ScoringEngineGlobal.UserName))
                    {
                        header += ",TeamName";
                    }
                    if (AccountOverrideHelper.IsUsingRegions(ScoringEngineGlobal.UserName))
                    {
                        header += ",Region";
                    }
                    header += ",ModelName,ModelYear";

                    // The header is written before the loop, so an event with no matching
                    // registrations still produces a file with this one line.
                    rsw.WriteLine(header);

                    // Write lines
                    foreach (var eventRegistration in preRegisteredEventRegistrations)
                    {
                        // Each section below appends fields that end with their own comma, except
                        // the last membership field, so the optional columns at the end start with
                        // a leading comma instead.
                        var newLine = string.Empty;

                        // Columns from Driver object
                        var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                        // The driver is matched on the registration's DriverLID, and with
                        // duplicates the first match wins. When there is no match, the five
                        // columns FirstName through Ability are written empty.
                        if (driver != null)
                        {
                            // Text fields are wrapped in double quotes and embedded quotes are
                            // doubled, the usual CSV escaping, so a nickname of Al "Ace" becomes
                            // "Al ""Ace""" and a comma inside it does not split the column.
                            // NickName goes through the null-conditional operator, so a missing
                            // nickname is written as "".
                            newLine += $"\"{driver.FirstName.Replace("\"", "\"\"")}\",\"{driver.LastName.Replace("\"", "\"\"")}\",\"{driver.NickName?.Replace("\"", "\"\"")}\",\"{driver.PhoneticName.Replace("\"", "\"\"")}\",{driver.Ability},";
                        }
                        else
                        {
                            // Five commas give the five empty columns FirstName through Ability,
                            // so ClassName stays in sixth place.
                            newLine += $",,,,,";
                        }

                        // Columns from EventRegistration or Driver/RaceClass object
                        var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                        // The class is matched on the registration's RaceClassLID; its name is
                        // written as is, and a missing class leaves only the separator.
                        if (raceClass != null)
                        {
                            newLine += $"{raceClass.Name},";
                        }
                        else
                        {
                            newLine += $",";
                        }
                        // IsPaid is spelled out so that the column holds either True or False.
                        newLine += $"{(eventRegistration.IsPaid ? "True" : "False")},";
                        newLine += $"{eventRegistration.PillNumber},";
                        // A null registration time makes the null-conditional call yield null,
                        // which interpolates as nothing, so the column is blank. Otherwise the
                        // time uses the shared seconds format with the invariant culture, so the
                        // text does not depend on the machine's regional settings.
                        newLine += $"{eventRegistration.LocalRegisteredDateTime?.ToString(ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture)},";
                        // Registration, frame and tire numbers come straight from the
                        // registration, whether or not the driver or class was found.
                        newLine += $"{eventRegistration.RegistrationNumber},";
                        newLine += $"{eventRegistration.FrameNumber},";
                        newLine += $"{eventRegistration.TireNumber},";
                        // The permanent number, both colours and both manufacturer names are
                        // filled only when both the driver and the class were found; otherwise
                        // five commas keep those five columns empty, even when the registration
                        // itself holds the values.
                        if (driver == null || raceClass == null)
                        {
                            newLine += $",,,,,";
                        }
                        else
                        {
                            // Permanent number and colours are written from the registration
                            // without quotes.
                            newLine += $"{eventRegistration.PermanentNumber},{eventRegistration.PrimaryColor},{eventRegistration.SecondaryColor},";

                            // Include manufacturer name.
                            var manufacturer = manufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                            // The manufacturer is matched by the registration's global ID against
                            // the full list loaded earlier, and an ID with no match leaves the
                            // name column empty.
                            if (manufacturer != null)
                            {
                                newLine += $"{manufacturer.Name},";
                            }
                            else
                            {
                                newLine += $",";
                            }

                            // Include chassis manufacturer name.
                            var chassisManufacturer = chassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                            // The chassis manufacturer follows the same rule against its own
                            // global list.
                            if (chassisManufacturer != null)
                            {
                                newLine += $"{chassisManufacturer.Name},";
                            }
                            else
                            {
                                newLine += $",";
                            }
                        }

                        // Columns from DriverRaceClassTransponder object
                        if (driver == null || raceClass == null)
                        {
                            // Without both the driver and the class a transponder cannot be
                            // matched, so two empty columns take the place of TransponderNumber
                            // and CarID.
                            newLine += $",,";
                        }
                        else
                        {
                            // A transponder fills these two columns only when it matches the
                            // driver, the class and the Primary type; if several match, the first
                            // wins.
                            var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TimingEngine.Enums.TransponderType.Primary).FirstOrDefault();
                            if (driverRaceClassTransponder != null)
                            {
                                newLine += $"{driverRaceClassTransponder.TransponderNumber},{driverRaceClassTransponder.CarID},";
                            }
                            else
                            {
                                newLine += $",,";
                            }
                        }
                        // The GPS transponder is searched in the same list with the GPS type, so a
                        // driver can have one transponder in the primary columns and another here.
                        // Only its number is written, not a car ID.
                        if (driver == null || raceClass == null)
                        {
                            newLine += $",";
                        }
                        else
                        {
                            var driverRaceClassTransponder = driverRaceClassTransponders.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TimingEngine.Enums.TransponderType.GPS).FirstOrDefault();
                            if (driverRaceClassTransponder != null)
                            {
                                newLine += $"{driverRaceClassTransponder.TransponderNumber},";
                            }
                            else
                            {
                                newLine += $",";
                            }
                        }

                        // Profile columns are keyed on the registration's DriverLID directly, so
                        // they are filled even when the Driver record was not found.
                        var driverProfile = driverProfiles.Where(x => x.DriverLID == eventRegistration.DriverLID).FirstOrDefault();
                        // Columns from DriverProfile object
                        if (driverProfile == null)
                        {
                            // Twelve commas give the twelve empty columns SponsorName through
                            // Hometown.
                            newLine += $",,,,,,,,,,,,";
                        }
                        else
                        {
                            // Sponsor text is taken from the registration; the profile's sponsors
                            // are used only in the branch where the registration is null. Hometown
                            // below follows the same rule.
                            if (eventRegistration != null)
                            {
                                newLine += $"\"{eventRegistration.Sponsors?.Replace("\"", "\"\"")}\",";
                            }
                            else
                            {
                                newLine += $"\"{driverProfile.Sponsors?.Replace("\"", "\"\"")}\",";
                            }
                            
                            // Email and phone are quoted and escaped like the names, and a null
                            // value is written as "" rather than as a bare empty field.
                            newLine += $"\"{driverProfile.Email?.Replace("\"", "\"\"")}\",";
                            newLine += $"\"{driverProfile.PhoneNumber?.Replace("\"", "\"\"")}\",";

                            // A birthday is written in the shared date format with the invariant
                            // culture, or left blank when it is unset.
                            if (driverProfile.Birthday == null)
                            {
                                newLine += $",";
                            }
                            else
                            {
                                newLine += $"{driverProfile.Birthday.Value.ToString(ScoringEngineGlobal.DateFormatString, CultureInfo.InvariantCulture)},";
                            }

                            // Only Male and Female are written out; any other Gender value leaves
                            // the column empty.
                            switch (driverProfile.Gender)
                            {
                                case Gender.Male:
                                    newLine += $"Male,";
                                    break;
                                case Gender.Female:
                                    newLine += $"Female,";
                                    break;
                                default:
                                    newLine += $",";
                                    break;
                            }

                            // Both address lines and the city are quoted and escaped, and a null
                            // becomes "".
                            newLine += $"\"{driverProfile.Address1?.Replace("\"", "\"\"")}\",";
                            newLine += $"\"{driverProfile.Address2?.Replace("\"", "\"\"")}\",";
                            newLine += $"\"{driverProfile.City?.Replace("\"", "\"\"")}\",";

                            // State and country are stored on the profile as IDs and resolved to
                            // names against the full lists loaded before the loop; an unknown ID
                            // leaves the column blank. The zip code between them is written
                            // unquoted, as stored.
                            var state = states.Where(x => x.ID == driverProfile.StateID).FirstOrDefault();
                            if (state == null)
                            {
                                newLine += $",";
                            }
                            else
                            {
                                newLine += $"{state.Name},";
                            }

                            newLine += $"{driverProfile.ZipCode},";

                            var country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                            if (country == null)
                            {
                                newLine += $",";
                            }
                            else
                            {
                                newLine += $"{country.Name},";
                            }

                            // Hometown is the last profile column and still ends with its own
                            // comma, which the membership section depends on.
                            if (eventRegistration != null)
                            {
                                newLine += $"\"{eventRegistration.Hometown?.Replace("\"", "\"\"")}\",";
                            }
                            else
                            {
                                newLine += $"\"{driverProfile.Hometown?.Replace("\"", "\"\"")}\",";
                            }
                        }

                        // Columns from Driver Membership object
                        var driverMembership = driverMemeberships.Where(x => x.DriverLID == eventRegistration.DriverLID).FirstOrDefault();
                        // The first membership found for the driver fills the 21 membership
                        // columns. When there is none, twenty commas produce 21 empty fields: this
                        // section, unlike the earlier ones, has no trailing comma, so it needs one
                        // fewer comma than it has fields.
                        if (driverMembership == null)
                        {
                            newLine += $",,,,,,,,,,,,,,,,,,,,";
                        }
                        else
                        {
                            // The membership number and the other plain values in this section are
                            // written unquoted, as stored.
                            newLine += $"{driverMembership.FENNELIXNumber},";
                            // Each of the ten listed regions is written by its name, and any other
                            // value leaves the column empty.
                            switch (driverMembership.FENNELIXRegion)
                            {
                                case FENNELIXRegion.NorthEast:
                                    newLine += $"NorthEast,";
                                    break;
                                case FENNELIXRegion.NorthWest:
                                    newLine += $"NorthWest,";
                                    break;
                                case FENNELIXRegion.MidEast:
                                    newLine += $"MidEast,";
                                    break;
                                case FENNELIXRegion.MidWest:
                                    newLine += $"MidWest,";
                                    break;
                                case FENNELIXRegion.SouthEast:
                                    newLine += $"SouthEast,";
                                    break;
                                case FENNELIXRegion.SouthWest:
                                    newLine += $"SouthWest,";
                                    break;
                                case FENNELIXRegion.Scotland:
                                    newLine += $"Scotland,";
                                    break;
                                case FENNELIXRegion.MidSouth:
                                    newLine += $"MidSouth,";
                                    break;
                                case FENNELIXRegion.Wales:
                                    newLine += $"Wales,";
                                    break;
                                case FENNELIXRegion.EastOfEngland:
                                    newLine += $"EastOfEngland,";
                                    break;
                                default:
                                    newLine += $",";
                                    break;
                            }
                            newLine += $"{driverMembership.FENNELIXDriverRanking},";
                            // Formula grades F1 to F5 are written by name, and any other value
                            // gives an empty column.
                            switch (driverMembership.FENNELIXFormulaGrade)
                            {
                                case FENNELIXFormulaGrade.F1:
                                    newLine += $"F1,";
                                    break;
                                case FENNELIXFormulaGrade.F2:
                                    newLine += $"F2,";
                                    break;
                                case FENNELIXFormulaGrade.F3:
                                    newLine += $"F3,";
                                    break;
                                case FENNELIXFormulaGrade.F4:
                                    newLine += $"F4,";
                                    break;
                                case FENNELIXFormulaGrade.F5:
                                    newLine += $"F5,";
                                    break;
                                default:
                                    newLine += $",";
                                    break;
                            }
                            // Only Clubman and Expert are written, and other skill levels leave
                            // the column blank.
                            switch (driverMembership.FENNELIXSkillLevel)
                            {
                                case FENNELIXSkillLevel.Clubman:
                                    newLine += $"Clubman,";
                                    break;
                                case FENNELIXSkillLevel.Expert:
                                    newLine += $"Expert,";
                                    break;
                                default:
                                    newLine += $",";
                                    break;
                            }
                            // The three age flags are interpolated directly, so they appear in
                            // their default text form.
                            newLine += $"{driverMembership.FENNELIXIsYoungJunior},";
                            newLine += $"{driverMembership.FENNELIXIsJunior},";
                            newLine += $"{driverMembership.FENNELIXIsMasters},";
                            newLine += $"{driverMembership.EFRAAbility},";
                            newLine += $"{driverMembership.ClubName},";
                            newLine += $"{driverMembership.ClubRegion},";
                            newLine += $"{driverMembership.AmericanMotorcyclistAssociationNumber},";
                            // Each association expiry date is blank when null and otherwise uses
                            // the seconds format with the invariant culture, while the birthday
                            // above uses the date format.
                            if (driverMembership.AmericanMotorcyclistAssociationExpirationDate is null)
                            {
                                newLine += $",";
                            }
                            else
                            {
                                newLine += $"{driverMembership.AmericanMotorcyclistAssociationExpirationDate.Value.ToString(ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture)},";
                            }
                            newLine += $"{driverMembership.AcademyOfModelAeronauticsNumber},";
                            if (driverMembership.AcademyOfModelAeronauticsExpirationDate is null)
                            {
                                newLine += $",";
                            }
                            else
                            {
                                newLine += $"{driverMembership.AcademyOfModelAeronauticsExpirationDate.Value.ToString(ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture)},";
                            }
                            newLine += $"{driverMembership.HAMCallSign},";
                            newLine += $"{driverMembership.FAANumber},";
                            newLine += $"{driverMembership.IJSBANumber},";
                            // The LocalMembershipType and LocalMembershipCode columns come from
                            // the membership's Type and Code.
                            newLine += $"{driverMembership.Type},";
                            newLine += $"{driverMembership.Code},";
                            // The local expiry date is the last membership column, so neither
                            // branch adds a comma; each optional column that follows supplies its
                            // own leading comma.
                            if (driverMembership.ExpirationDate is null)
                            {
                                newLine += $"";
                            }
                            else
                            {
                                newLine += $"{driverMembership.ExpirationDate.Value.ToString(ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture)}";
                            }
                        }
                            // This is the same account check as in the header. The team name comes
                            // from the registration (from the driver only in the branch where the
                            // registration is null) and is quoted and escaped.
                            if (AccountOverrideHelper.IsTeamNameAvailable(ScoringEngineGlobal.UserName))
                            {
                                var teamName = eventRegistration is not null ? eventRegistration.TeamName : driver.TeamName;
                                newLine += $",\"{teamName?.Replace("\"", "\"\"")}\"";
                            }
                            // Regions are reduced to one letter; for example Region.West becomes
                            // "W". The switch has no default, so any other value keeps
                            // string.Empty and is written as "".
                            if (AccountOverrideHelper.IsUsingRegions(ScoringEngineGlobal.UserName))
                            {
                                var region = string.Empty;
                                switch (eventRegistration.Region)
                                {
                                    case Region.East:
                                        region = $"E";
                                        break;
                                    case Region.West:
                                        region = $"W";
                                        break;
                                    case Region.North:
                                        region = $"N";
                                        break;
                                    case Region.South:
                                        region = $"S";
                                        break;
                                }
                                newLine += $",\"{region}\"";
                            }
                            // ModelName is wrapped in quotes and ModelYear is written bare, which
                            // matches the fixed end of the header.
                            newLine += $",\"{eventRegistration.ModelName}\"";
                            newLine += $",{eventRegistration.ModelYear}";

                        // One line is written for each registration even when none of its related
                        // records was found; in that case only the registration's own fields are
                        // filled.
                        rsw.WriteLine(newLine);
                    }
                }
            }
            catch (IOException ioex)
            {
                // An IOException, such as a missing folder or a file held open elsewhere, shows
                // its own message and is not logged. This catch has to come before the general
                // one, because C# rejects a catch that an earlier, broader catch already covers.
                ScoringEngineGlobal.ShowErrorMessage("Export Generic Import", ioex.Message);
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }
            catch (System.Exception ex)
            {
                // Every other exception shows a fixed message, and ex.ToString(), which includes
                // the stack trace, goes to ErrorLog.txt through Logger.LogAndSend.
                ScoringEngineGlobal.ShowErrorMessage("Export Generic Import", "An error occurred while exporting customer information.");
                Logger.LogAndSend("Export Generic Import", ex.ToString(), "ErrorLog.txt");
                // The available signal is raised before false is returned, so a failed export does
                // not leave the waiting state set.
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }

            // This point is reached only after the using block has disposed the writer, which
            // flushes the file, so true means the whole file was written.
            ScoringEngineGlobal.OnAvailableRequest();
            return true;
        }
        
        /// <summary>
        /// Exports the transponder rentals.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="eventLID">The event lid.</param>
        /// <returns>A bool indicating if the export was successful or not.</returns>
        public static bool ExportTransponderRentals(string folder, long eventLID)
        {
            // Same waiting and available pairing as the generic export, but this method has only
            // the general catch, so file errors are also logged and shown with the fixed message.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // Get all transponder rentals and add to view models
                var eventDriverRaceClassTransponderRentalViewModels = new List<EventDriverRaceClassTransponderRentalViewModel>();
                // All rentals for the event are loaded first, then the drivers, profiles and
                // classes they refer to, each in one batch call keyed on the LIDs the rentals
                // carry.
                var eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(eventLID);
                var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.DriverLID).ToList());
                var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.DriverLID).ToList());
                var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.RaceClassLID).ToList());
                // Sorting by Number after the batch queries sets the row order of the file; the
                // queries themselves do not depend on that order.
                eventDriverRaceClassTransponderRentals = eventDriverRaceClassTransponderRentals.OrderBy(x => x.Number).ToList();
                foreach (var eventDriverRaceClassTransponderRental in eventDriverRaceClassTransponderRentals)
                {
                    // Each rental is paired with the first matching driver, profile and class. A
                    // missing one is passed to the view model as null.
                    var driver = drivers.Where(x => x.LID == eventDriverRaceClassTransponderRental.DriverLID).FirstOrDefault();
                    var driverProfile = driverProfiles.Where(x => x.DriverLID == eventDriverRaceClassTransponderRental.DriverLID).FirstOrDefault();
                    var raceClass = raceClasses.Where(x => x.LID == eventDriverRaceClassTransponderRental.RaceClassLID).FirstOrDefault();
                    // The view model supplies every column value from the rental and its related
                    // records; its first argument is passed as null.
                    var eventDriverRaceClassTransponderRentalViewModel = new EventDriverRaceClassTransponderRentalViewModel(null, eventDriverRaceClassTransponderRental, driver, driverProfile, raceClass);
                    eventDriverRaceClassTransponderRentalViewModels.Add(eventDriverRaceClassTransponderRentalViewModel);
                }

                // The full list of view models is built before the file is opened, so a failure
                // while building it leaves any earlier EventTransponderRentals.csv unchanged;
                // false makes the writer overwrite the file.
                using (var rsw = new StreamWriter(Path.Combine(folder, "EventTransponderRentals.csv"), false))
                {
                    // Write headers
                    var header = "FirstName,LastName,NickName,PhoneNumber,ClassName,Color,Number,Type,TransponderNumber,InUse,IsPaid,IsReturned,ReturnedDateTime";
                    rsw.WriteLine(header);

                    // Write lines
                    foreach (var eventDriverRaceClassTransponderRentalViewModel in eventDriverRaceClassTransponderRentalViewModels)
                    {
                        var newLine = string.Empty;
                        // Each row carries the thirteen header columns in the same order, read
                        // from the view model's properties and joined by plain commas.
                        newLine += $"{eventDriverRaceClassTransponderRentalViewModel.FirstName.Replace("\"", "\"\"")},{eventDriverRaceClassTransponderRentalViewModel.LastName.Replace("\"", "\"\"")},{eventDriverRaceClassTransponderRentalViewModel.NickName?.Replace("\"", "\"\"")},{eventDriverRaceClassTransponderRentalViewModel.PhoneNumber},{eventDriverRaceClassTransponderRentalViewModel.RaceClassName},{eventDriverRaceClassTransponderRentalViewModel.Color},{eventDriverRaceClassTransponderRentalViewModel.Number},{eventDriverRaceClassTransponderRentalViewModel.Type},{eventDriverRaceClassTransponderRentalViewModel.TransponderNumber},{eventDriverRaceClassTransponderRentalViewModel.InUse},{eventDriverRaceClassTransponderRentalViewModel.IsPaid},{eventDriverRaceClassTransponderRentalViewModel.IsReturned},{eventDriverRaceClassTransponderRentalViewModel.ReturnedDateTime}";
                        rsw.WriteLine(newLine);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including file errors, ends here with a fixed message and a log
                // entry, and the waiting state is cleared before false is returned.
                ScoringEngineGlobal.ShowErrorMessage("Export Event Transponder Rentals", "An error occurred while exporting event transponder rentals.");
                Logger.LogAndSend("Export Event Transponder Rentals", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }

            ScoringEngineGlobal.OnAvailableRequest();
            return true;
        }

        /// <summary>
        /// Exports the passing records.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="passingRecords">The passing records.</param>
        /// <returns>A bool indicating if the export was successful or not.</returns>
        public static bool ExportPassingRecords(string folder, List<PassingRecord> passingRecords)
        {
            // The records come from the caller, so no data query runs here; an empty list gives a
            // file with only the header line.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // PassingRecords.csv is overwritten, and records are written in list order.
                using (var rsw = new StreamWriter(Path.Combine(folder, "PassingRecords.csv"), false))
                {
                    // Write headers
                    rsw.WriteLine("Type,DecoderOrderNumber,IsStagingLine,IsStartTrigger,IsSixtyFootLine,IsMidLine,IsHoleShot,IsLapCounter,IsFinishline,SectorOrderNumberBefore,SectorOrderNumberAfter,SplitOrderNumberBefore,SplitOrderNumberAfter,SegmentOrderNumberBefore,SegmentOrderNumberAfter,IsJokerLaneTrigger,JokerLaneOrderNumber,PitLaneOrderNumberBefore,PitLaneOrderNumberAfter,SpeedTrapOrderNumberBefore,SpeedTrapOrderNumberAfter,SpeedTrapBeforeLengthMeters,IsSpeedTrapAlarm,DecoderMicroseconds,DecoderMicrosecondsUTCAdjustment,MicrosecondsUTC,ReceivedDateTimeUTC,ManualNumber,IsForced,TransponderType,TransponderNumber,CarID,VideoFrequency,LaneNumber,PassingNumber,NumberOfHits,SignalStrength,Voltage,TemperatureCelcius,RawRecordData");

                    // Write lines
                    foreach (var passingRecord in passingRecords)
                    {
                        var newLine = string.Empty;
                        // Fields are appended one at a time, with a separate comma after each, in
                        // a fixed order; RawRecordData closes the line with no comma after it.
                        newLine += $"{passingRecord.Type}";
                        newLine += $",";
                        newLine += $"{passingRecord.DecoderOrderNumber}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsStagingLine}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsStartTrigger}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsSixtyFootLine}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsMidLine}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsHoleShot}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsLapCounter}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsFinishLine}";
                        newLine += $",";
                        newLine += $"{passingRecord.SectorOrderNumberBefore}";
                        newLine += $",";
                        newLine += $"{passingRecord.SectorOrderNumberAfter}";
                        newLine += $",";
                        newLine += $"{passingRecord.SplitOrderNumberBefore}";
                        newLine += $",";
                        newLine += $"{passingRecord.SplitOrderNumberAfter}";
                        newLine += $",";
                        newLine += $"{passingRecord.SegmentOrderNumberBefore}";
                        newLine += $",";
                        newLine += $"{passingRecord.SegmentOrderNumberAfter}";
                        newLine += $",";
                        newLine += $"{passingRecord.IsJokerLaneTrigger}";
                        newLine += $",";
                        // From here on, a nullable field is appended only when it has a value, so
                        // a missing one leaves an empty column between its commas; for example, a
                        // record without a joker lane number contributes ",," at that point.
                        if (passingRecord.JokerLaneOrderNumber.HasValue)
                        {
                            newLine += $"{passingRecord.JokerLaneOrderNumber}";
                        }
                        newLine += $",";

                        // This is the pit lane order number before
                        if (passingRecord.PitLaneOrderNumberBefore.HasValue)
                        {
                            newLine += $"{passingRecord.PitLaneOrderNumberBefore}";
                        }
                        newLine += $",";

                        // This is the pit lane order number after
                        if (passingRecord.PitLaneOrderNumberAfter.HasValue)
                        {
                            newLine += $"{passingRecord.PitLaneOrderNumberAfter}";
                        }
                        newLine += $",";

                        // This is the speed trap order number before
                        if (passingRecord.SpeedTrapOrderNumberBefore.HasValue)
                        {
                            newLine += $"{passingRecord.SpeedTrapOrderNumberBefore}";
                        }
                        newLine += $",";

                        // This is the speed trap order number after
                        if (passingRecord.SpeedTrapOrderNumberAfter.HasValue)
                        {
                            newLine += $"{passingRecord.SpeedTrapOrderNumberAfter}";
                        }
                        newLine += $",";

                        // This is the length (in meters) to travel in the speed trap
                        if (passingRecord.SpeedTrapBeforeLengthMeters.HasValue)
                        {
                            newLine += $"{passingRecord.SpeedTrapBeforeLengthMeters}";
                        }
                        newLine += $",";

                        // This is the date/time sent out from the decoder (device dependent)..
                        if (passingRecord.DecoderMicroseconds.HasValue)
                        {
                            newLine += $"{passingRecord.DecoderMicroseconds}";
                        }
                        newLine += $",";

                        // This is the decoder time adjustment amount (if any) if we are sending a direct UTC time set to the decoder..
                        if (passingRecord.DecoderMicrosecondsUTCAdjustment.HasValue)
                        {
                            newLine += $"{passingRecord.DecoderMicrosecondsUTCAdjustment}";
                        }
                        newLine += $",";

                        // MicrosecondsUTC is written as a raw number, and ReceivedDateTimeUTC uses
                        // the seconds format with the invariant culture so that the text does not
                        // vary with regional settings.
                        newLine += $"{passingRecord.MicrosecondsUTC}";
                        newLine += $",";
                        newLine += $"{passingRecord.ReceivedDateTimeUTC.ToString(ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture)}";
                        newLine += $",";
                        if (passingRecord.ManualNumber.HasValue)
                        {
                            newLine += $"{passingRecord.ManualNumber}";
                        }
                        newLine += $",";
                        newLine += $"{passingRecord.IsForced}";
                        newLine += $",";
                        if (passingRecord.TransponderType.HasValue)
                        {
                            newLine += $"{passingRecord.TransponderType}";
                        }
                        newLine += $",";
                        if (passingRecord.TransponderNumber.HasValue)
                        {
                            newLine += $"{passingRecord.TransponderNumber}";
                        }
                        newLine += $",";
                        // CarID is the one nullable field with a fallback: a record without a car
                        // ID gets 0 instead of an empty column, and exactly one of these two
                        // branches adds text.
                        if (passingRecord.CarID.HasValue)
                        {
                            newLine += $"{passingRecord.CarID}";
                        }
                        if (!passingRecord.CarID.HasValue)
                        {
                            newLine += $"0";
                        }
                        newLine += $",";
                        if (passingRecord.VideoFrequency.HasValue)
                        {
                            newLine += $"{passingRecord.VideoFrequency}";
                        }
                        newLine += $",";
                        if (passingRecord.LaneNumber.HasValue)
                        {
                            newLine += $"{passingRecord.LaneNumber}";
                        }
                        newLine += $",";
                        if (passingRecord.PassingNumber.HasValue)
                        {
                            newLine += $"{passingRecord.PassingNumber}";
                        }
                        newLine += $",";
                        if (passingRecord.NumberOfHits.HasValue)
                        {
                            newLine += $"{passingRecord.NumberOfHits}";
                        }
                        newLine += $",";
                        if (passingRecord.SignalStrength.HasValue)
                        {
                            newLine += $"{passingRecord.SignalStrength}";
                        }
                        newLine += $",";
                        if (passingRecord.Voltage.HasValue)
                        {
                            newLine += $"{passingRecord.Voltage}";
                        }
                        newLine += $",";
                        if (passingRecord.TemperatureCelcius.HasValue)
                        {
                            newLine += $"{passingRecord.TemperatureCelcius}";
                        }
                        newLine += $",";
                        // RawRecordData ends the line and has no comma after it.
                        newLine += $"{passingRecord.RawRecordData}";
                        rsw.WriteLine(newLine);
                    }
                }
            }
            catch (IOException ioex)
            {
                // File errors show their own message without logging, and the waiting state is
                // cleared before false is returned.
                ScoringEngineGlobal.ShowErrorMessage("Export Passing Records", ioex.Message);
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }
            catch (System.Exception ex)
            {
                // Other failures show a fixed message and are logged with their full text to
                // ErrorLog.txt.
                ScoringEngineGlobal.ShowErrorMessage("Export Passing Records", "An error occurred while exporting passing records.");
                Logger.LogAndSend("Export Passing Records", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }

            ScoringEngineGlobal.OnAvailableRequest();
            return true;
        }

        /// <summary>
        /// Exports the GPS records.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="gpsRecords">The GPS records.</param>
        /// <returns>A bool indicating if the export was successful or not.</returns>
        public static bool ExportGPSRecords(string folder, List<GPSRecord> gpsRecords)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // GPSRecords.csv is overwritten, with one line per record in list order; an empty
                // list leaves only the header.
                using (var rsw = new StreamWriter(Path.Combine(folder, "GPSRecords.csv"), false))
                {
                    // Write headers
                    rsw.WriteLine("TransponderNumber,DecoderMicroseconds,DecoderMicrosecondsUTCAdjustment,MicrosecondsUTC,Latitude,Longitude,SpeedKPH");

                    // Write lines
                    foreach (var gpsRecord in gpsRecords)
                    {
                        var newLine = string.Empty;
                        // The transponder number and the three microsecond values are interpolated
                        // with their default formatting.
                        newLine += $"{gpsRecord.TransponderNumber}";
                        newLine += $",";
                        newLine += $"{gpsRecord.DecoderMicroseconds}";
                        newLine += $",";
                        newLine += $"{gpsRecord.DecoderMicrosecondsUTCAdjustment}";
                        newLine += $",";
                        newLine += $"{gpsRecord.MicrosecondsUTC}";
                        newLine += $",";
                        // Coordinates and speed are formatted with the invariant culture, so the
                        // decimal separator is always a point; under a culture such as de-DE, 12.5
                        // would print as 12,5 and split into two columns.
                        newLine += $"{gpsRecord.Latitude.ToString(CultureInfo.InvariantCulture)}";
                        newLine += $",";
                        newLine += $"{gpsRecord.Longitude.ToString(CultureInfo.InvariantCulture)}";
                        newLine += $",";
                        newLine += $"{gpsRecord.SpeedKPH.ToString(CultureInfo.InvariantCulture)}";
                        newLine += $",";
                        rsw.WriteLine(newLine);
                    }
                }
            }
            catch (IOException ioex)
            {
                // IO errors show their own message; the general catch below shows a fixed message
                // and logs the exception.
                ScoringEngineGlobal.ShowErrorMessage("Export GPS Passings", ioex.Message);
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }
            catch (System.Exception ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Export GPS Passings ", "An error occurred while exporting GPS passings.");
                Logger.LogAndSend("Export GPS Passings", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }

            ScoringEngineGlobal.OnAvailableRequest();
            return true;
        }

        /// <summary>
        /// Exports the map data.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="trackLID">The track lid.</param>
        /// <returns>A bool indicating if the export was successful or not.</returns>
        public static bool ExportMapData(string folder, long trackLID)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // The track's GPS objects are fetched first, and their LIDs are used to load all
                // of their points in one call; the points are then grouped in memory per object.
                var trackGPSObjects = ScoringEngineGlobal.DataManager.GetTrackGPSObjectsByTrackLID(trackLID);
                var trackGPSObjectPoints = ScoringEngineGlobal.DataManager.GetTrackGPSObjectPointsByGPSObjectLIDList(trackGPSObjects.Select(x => x.LID).ToList());

                using (var rsw = new StreamWriter(Path.Combine(folder, "MapData.csv"), false))
                {
                    // Write headers
                    rsw.WriteLine("Name,Latitude,Longitude");

                    // Rows come out grouped by object, in the order the objects were returned, and
                    // within an object in the order its points were returned. An object with no
                    // points writes no row, and a point whose object is not in the list is never
                    // written.
                    foreach (var trackGPSObject in trackGPSObjects)
                    {
                        foreach (var trackGPSObjectPoint in trackGPSObjectPoints.Where(x => x.TrackGPSObjectLID == trackGPSObject.LID).ToList())
                        {
                            var newLine = string.Empty;
                            // Each row repeats the object's name next to one point, so an object
                            // with three points gives three lines with the same Name.
                            newLine += $"{trackGPSObject.Name.Replace("\"", "\"\"")},";
                            // The invariant culture keeps a point as the decimal separator, so
                            // each coordinate stays inside its own column whatever the machine's
                            // culture.
                            newLine += $"{trackGPSObjectPoint.Latitude.ToString(CultureInfo.InvariantCulture)},{trackGPSObjectPoint.Longitude.ToString(CultureInfo.InvariantCulture)}";
                            rsw.WriteLine(newLine);
                        }
                    }
                }
            }
            catch (IOException ioex)
            {
                // File errors show their own message, and the waiting state is cleared before
                // false is returned.
                ScoringEngineGlobal.ShowErrorMessage("Export Map Data", ioex.Message);
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }
            catch (System.Exception ex)
            {
                // Other failures show a fixed message and are logged to ErrorLog.txt, matching the
                // other exports.
                ScoringEngineGlobal.ShowErrorMessage("Export Map Data", "An error occurred while exporting map data");
                Logger.LogAndSend("Export Map Data", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
                return false;
            }

            ScoringEngineGlobal.OnAvailableRequest();
            return true;
        }
    }
}
