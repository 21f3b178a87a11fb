/*
 * Reads a comma-separated driver list and turns it into import rows for drivers and their race
 * classes. If any check fails, the whole file is rejected. AnalyzeGenericImport reads the header
 * and accepts only known column names. It parses each data row into a GenericDriverImport, then
 * runs passes over the whole file: length limits, country fill-in, optional name capitalization,
 * class lookup, event membership, number and date checks, and lookups of country, state,
 * manufacturer and chassis manufacturer. A failed stage shows one message through
 * ScoringEngineGlobal.ShowErrorMessage and returns before any result is built. Only when every
 * pass succeeds are the records copied into ImportHelperDriverImportViewModel results, in file
 * order.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// Returns one view model per data row when the file passes every check. Failures are shown
        /// to the user rather than thrown, so the caller only sees an empty list. A file with a
        /// header and no data rows also gives an empty list, but shows no message. A non-null
        /// eventLID makes a class column required and requires every class to belong to that event.
        /// When isPaidAssumed is true, every row is marked paid and any IsPaid column is ignored.
        /// </summary>
        public static List<ImportHelperDriverImportViewModel> AnalyzeGenericImport(string filePath, long? eventLID, bool isPaidAssumed)
        {
            // Entries are added only in the final mapping loop, so every early return before that
            // loop hands back this list while it is still empty.
            var driverImports = new List<ImportHelperDriverImportViewModel>();

            // An IOException is reported with its own message. Any other exception falls to the
            // last catch, which shows one generic load message. A duplicate header name is one
            // example, because it makes Dictionary.Add throw.
            try
            {
                // Maps each header text to its zero-based column position. The default comparer is
                // case-sensitive, so a header spelled 'firstname' neither counts as FirstName nor
                // passes the known-column check below.
                var myHeaderKeyValuePairs = new Dictionary<string, int>();
                // Holds one parsed record per data row, in file order. Every later pass reads and
                // changes these same records in place. Line numbers in the length pass are worked
                // out from positions in this list.
                var genericDriverImports = new List<GenericDriverImport>();
                // Gets one entry per distinct class name across all rows. The class lookup pass
                // later gives each entry the RaceClassLID that name resolves to.
                var genericClassImports = new List<GenericClassImport>();

                // The file is opened read-only. Both readers are disposed when their using blocks
                // end, and this also happens on every early return inside them.
                using (var reader = new StreamReader(File.OpenRead(filePath)))
                {
                    // Parsing follows the application's configured culture. Setting the delimiter
                    // explicitly keeps it a comma whatever culture is configured.
                    var _csvConfiguration = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    _csvConfiguration.Delimiter = ",";
                    using (var csvReader = new CsvReader(reader, _csvConfiguration))
                    {
                        //base 1 for users to view
                        var rowNumber = 1;

                        // CsvHelper needs a Read before ReadHeader. Together the two calls consume
                        // the first record as the header, so the while loop below starts at the
                        // first data row.
                        csvReader.Read();
                        csvReader.ReadHeader();

                        // HeaderRecord keeps the file's column order. The row loop reads fields in
                        // this same order, so a stored column index also works as an index into
                        // lineData.
                        var headerRow = csvReader.HeaderRecord;

                        var headerRowIndex = 0;
                        // Each header text is stored with its position. A header that appears
                        // twice makes Add throw, and the import ends in the general catch with the
                        // generic message instead of a specific one.
                        foreach (var cell in headerRow)
                        {
                            myHeaderKeyValuePairs.Add(cell, headerRowIndex);
                            headerRowIndex++;
                        }

                        // Either spelling of each name column satisfies this check. For example,
                        // headers 'First Name' and 'LastName' pass, while a file with only
                        // 'FirstName' fails because it has no last name column of either spelling.
                        if ((!myHeaderKeyValuePairs.ContainsKey("FirstName") && !myHeaderKeyValuePairs.ContainsKey("First Name")) || (!myHeaderKeyValuePairs.ContainsKey("LastName") && !myHeaderKeyValuePairs.ContainsKey("Last Name")))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", "The header row is missing a FirstName and LastName column.  Add the first row headings back into the file and try again.");
                            return driverImports;
                        }

                        // The class column is required only when importing into an event. Without
                        // eventLID this header check is skipped entirely.
                        if (eventLID != null && !myHeaderKeyValuePairs.ContainsKey("ClassName") && !myHeaderKeyValuePairs.ContainsKey("Class Name"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", "The header row is missing a ClassName column.  A class is required when importing into an event.");
                            return driverImports;
                        }

                        // Every header must be one of this fixed set of names, compared exactly. A
                        // single unrecognized column, including a blank or misspelled header,
                        // stops the import before any data row is read. A new importable column
                        // has to be added both to this list and to the row parsing below, or files
                        // that contain it are rejected here.
                        foreach (var key in myHeaderKeyValuePairs.Keys)
                        {
                            if (key != "FirstName" &&
                                key != "First Name" &&
                                key != "LastName" &&
                                key != "Last Name" &&
                                key != "NickName" &&
                                key != "PhoneticName" &&
                                key != "TeamName" &&
                                key != "Ability" &&
                                key != "ClassName" &&
                                key != "Class Name" &&
                                key != "IsPaid" &&
                                key != "PillNumber" &&
                                key != "LocalRegisteredDateTime" &&
                                key != "EventRegistrationNumber" &&
                                key != "RegistrationNumber" &&
                                key != "Region" &&
                                key != "FrameNumber" &&
                                key != "TireNumber" &&
                                key != "PermanentNumber" &&
                                key != "PrimaryColor" &&
                                key != "SecondaryColor" &&
                                key != "Manufacturer" &&
                                key != "ChassisManufacturer" &&
                                key != "ModelName" &&
                                key != "ModelYear" && 
                                key != "TransponderNumber" &&
                                key != "Transponder" &&
                                key != "CarID" &&
                                key != "GPSTransponderNumber" &&
                                key != "GPS" &&
                                key != "SponsorName" &&
                                key != "Email" &&
                                key != "PhoneNumber" &&
                                key != "Birthday" &&
                                key != "Gender" &&
                                key != "Address1" &&
                                key != "Address2" &&
                                key != "City" &&
                                key != "State" &&
                                key != "ZipCode" &&
                                key != "Country" &&
                                key != "Hometown" &&
                                key != "FENNELIXNumber" &&
                                key != "FENNELIXRegion" &&
                                key != "FENNELIXDriverRanking" &&
                                key != "FENNELIXFormulaGrade" &&
                                key != "FENNELIXSkillLevel" &&
                                key != "FENNELIXIsYoungJunior" &&
                                key != "FENNELIXIsJunior" &&
                                key != "FENNELIXIsMasters" &&
                                key != "EFRAAbility" &&
                                key != "ClubName" &&
                                key != "ClubRegion" &&
                                key != "AmericanMotorcyclistAssociationNumber" &&
                                key != "AmericanMotorcyclistAssociationExpirationDate" &&
                                key != "AcademyOfModelAeronauticsNumber" &&
                                key != "AcademyOfModelAeronauticsExpirationDate" &&
                                key != "HAMCallSign" &&
                                key != "FAANumber" &&
                                key != "IJSBANumber" && 
                                key != "LocalMembershipType" &&
                                key != "LocalMembershipCode" &&
                                key != "LocalMembershipExpirationDate")
                            {
                                // Only the first unknown header is reported. Dictionary key order
                                // is not guaranteed, so with several unknown columns the reported
                                // one may not be the leftmost.
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"An unknown header column name of '{key}' was found.  Unable to continue.");
                                return driverImports;
                            }
                        }

                        rowNumber++;

                        // Each pass of the loop parses one record completely. The first bad field
                        // on any row stops the whole import, and the message names that row's line
                        // number.
                        while (csvReader.Read())
                        {
                            var stringsInRow = new List<string>();

                            // Fields are fetched by header name and in header order. This keeps
                            // lineData[i] aligned with the index stored for that header in
                            // myHeaderKeyValuePairs.
                            foreach (var key in headerRow)
                            {
                                var fieldData = csvReader.GetField<string>(key);
                                stringsInRow.Add(fieldData);
                            }

                            var lineIsValid = true;

                            var lineData = stringsInRow.ToArray();

                            if (lineData.Length != myHeaderKeyValuePairs.Count())
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Line {rowNumber} does not have the same amount of columns as the header.");
                                return driverImports;
                            }

                            // When both spellings of a column are present, the later assignment
                            // wins, so 'First Name' overrides 'FirstName'. Last name and class
                            // name use the same order.
                            var firstName = string.Empty;
                            if (myHeaderKeyValuePairs.ContainsKey("FirstName"))
                            {
                                firstName = lineData[myHeaderKeyValuePairs["FirstName"]].Trim();
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("First Name"))
                            {
                                firstName = lineData[myHeaderKeyValuePairs["First Name"]].Trim();
                            }

                            // A cell holding only spaces counts as missing, because the value was
                            // trimmed before this test.
                            if (string.IsNullOrWhiteSpace(firstName))
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Line {rowNumber} is missing FirstName.");
                                return driverImports;
                            }

                            var lastName = string.Empty;
                            if (myHeaderKeyValuePairs.ContainsKey("LastName"))
                            {
                                lastName = lineData[myHeaderKeyValuePairs["LastName"]].Trim();
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("Last Name"))
                            {
                                lastName = lineData[myHeaderKeyValuePairs["Last Name"]].Trim();
                            }

                            // Last name follows the same rules as first name: a value is required
                            // under either column spelling, checked after trimming.
                            if (string.IsNullOrWhiteSpace(lastName))
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Line {rowNumber} is missing LastName.");
                                return driverImports;
                            }

                            // A class value is required on each row only when importing into an
                            // event. The whole-file pass further down also rejects a blank class
                            // name, with or without an event.
                            if (eventLID != null)
                            {
                                var className = string.Empty;
                                if (myHeaderKeyValuePairs.ContainsKey("ClassName"))
                                {
                                    className = lineData[myHeaderKeyValuePairs["ClassName"]].Trim();
                                }

                                if (myHeaderKeyValuePairs.ContainsKey("Class Name"))
                                {
                                    className = lineData[myHeaderKeyValuePairs["Class Name"]].Trim();
                                }

                                if (string.IsNullOrWhiteSpace(className))
                                {
                                    ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Line {rowNumber} is missing ClassName.");
                                    return driverImports;
                                }
                            }

                            // Reads the name columns into the record in the same override order as
                            // above. NickName, PhoneticName and TeamName default to an empty
                            // string rather than null. The length pass later depends on that,
                            // because it reads their Length with no null check.
                            var genericDriverImport = new GenericDriverImport();
                            genericDriverImport.FirstName = myHeaderKeyValuePairs.ContainsKey("FirstName") ? lineData[myHeaderKeyValuePairs["FirstName"]].Trim() : string.Empty;
                            genericDriverImport.FirstName = myHeaderKeyValuePairs.ContainsKey("First Name") ? lineData[myHeaderKeyValuePairs["First Name"]].Trim() : genericDriverImport.FirstName;
                            genericDriverImport.LastName = myHeaderKeyValuePairs.ContainsKey("LastName") ? lineData[myHeaderKeyValuePairs["LastName"]].Trim() : string.Empty;
                            genericDriverImport.LastName = myHeaderKeyValuePairs.ContainsKey("Last Name") ? lineData[myHeaderKeyValuePairs["Last Name"]].Trim() : genericDriverImport.LastName;
                            genericDriverImport.NickName = myHeaderKeyValuePairs.ContainsKey("NickName") ? lineData[myHeaderKeyValuePairs["NickName"]].Trim() : string.Empty;
                            genericDriverImport.PhoneticName = myHeaderKeyValuePairs.ContainsKey("PhoneticName") ? lineData[myHeaderKeyValuePairs["PhoneticName"]].Trim() : string.Empty;
                            genericDriverImport.TeamName = myHeaderKeyValuePairs.ContainsKey("TeamName") ? lineData[myHeaderKeyValuePairs["TeamName"]].Trim() : string.Empty;

                            // Ability is optional. A missing column leaves it unset and a blank
                            // cell gives null. Any other value must be a whole number from 0 to 9.
                            // For example, ' 7 ' trims to 7 and is kept, '10' and '-1' fail the
                            // range check, and '7.5' fails the parse.
                            if (myHeaderKeyValuePairs.ContainsKey("Ability"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["Ability"]].Trim()))
                                {
                                    genericDriverImport.Ability = null;
                                }
                                else
                                {
                                    long abilityAsNumber;
                                    if (!long.TryParse(lineData[myHeaderKeyValuePairs["Ability"]].Trim(), out abilityAsNumber))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of Ability must convert to a number.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    if (abilityAsNumber < 0 || abilityAsNumber > 9)
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Ability must be a number between 0 and 9 inclusive.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.Ability = abilityAsNumber;
                                }
                            }

                            // Class name goes through the same two-spelling override as the name
                            // columns. Without either column it is an empty string, which the
                            // length pass treats as missing.
                            genericDriverImport.ClassName = myHeaderKeyValuePairs.ContainsKey("ClassName") ? lineData[myHeaderKeyValuePairs["ClassName"]].Trim() : string.Empty;

                            genericDriverImport.ClassName = myHeaderKeyValuePairs.ContainsKey("Class Name") ? lineData[myHeaderKeyValuePairs["Class Name"]].Trim() : genericDriverImport.ClassName;

                            // isPaidAssumed overrides the column entirely: when it is true, every
                            // row is paid even if its cell says False. Otherwise a blank cell
                            // means unpaid. bool.TryParse accepts only 'true' or 'false' in any
                            // letter case, so '1' or 'yes' stops the import. With no IsPaid column
                            // and isPaidAssumed false, every row falls to the else branch and is
                            // unpaid.
                            if (myHeaderKeyValuePairs.ContainsKey("IsPaid") && !isPaidAssumed)
                            {
                                bool isPaid;
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["IsPaid"]].Trim()))
                                {
                                    isPaid = false;
                                }
                                else if (!bool.TryParse(lineData[myHeaderKeyValuePairs["IsPaid"]].Trim(), out isPaid))
                                {
                                    ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of IsPaid must convert to a boolean.{Environment.NewLine}Please adjust the file and try again.");
                                    return driverImports;
                                }

                                genericDriverImport.IsPaid = isPaid;
                            }
                            else
                            {
                                genericDriverImport.IsPaid = isPaidAssumed;
                            }

                            // PillNumber and LocalRegisteredDateTime stay as trimmed strings here.
                            // They are parsed in whole-file passes further down, so bad values
                            // there are reported by driver name rather than by line number.
                            genericDriverImport.PillNumber = myHeaderKeyValuePairs.ContainsKey("PillNumber") ? lineData[myHeaderKeyValuePairs["PillNumber"]].Trim() : null;
                            genericDriverImport.LocalRegisteredDateTime = myHeaderKeyValuePairs.ContainsKey("LocalRegisteredDateTime") ? lineData[myHeaderKeyValuePairs["LocalRegisteredDateTime"]].Trim() : null;
                            genericDriverImport.RegistrationNumber = myHeaderKeyValuePairs.ContainsKey("RegistrationNumber") ? lineData[myHeaderKeyValuePairs["RegistrationNumber"]].Trim() : null;
                            // EventRegistrationNumber is assigned after RegistrationNumber, so
                            // when both columns exist the event value replaces the other.
                            genericDriverImport.RegistrationNumber = myHeaderKeyValuePairs.ContainsKey("EventRegistrationNumber") ? lineData[myHeaderKeyValuePairs["EventRegistrationNumber"]].Trim() : genericDriverImport.RegistrationNumber;

                            // Region is optional, and a blank cell gives null. Enum.TryParse first
                            // tries the text as a member name, matched case-sensitively, or as a
                            // number. If that fails, the single letters E, W, N and S map to the
                            // four directions. 'East' and 'E' both give Region.East, while 'e'
                            // fails both steps and stops the import.
                            if (myHeaderKeyValuePairs.ContainsKey("Region"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["Region"]].Trim()))
                                {
                                    genericDriverImport.Region = null;
                                }
                                else
                                {
                                    Region parseResult;

                                    if (Enum.TryParse(lineData[myHeaderKeyValuePairs["Region"]].Trim(), out parseResult))
                                    {
                                        genericDriverImport.Region = parseResult;
                                    }
                                    else
                                    {
                                        switch (lineData[myHeaderKeyValuePairs["Region"]].Trim())
                                        {
                                            case "E":
                                                genericDriverImport.Region = Region.East;
                                                break;
                                            case "W":
                                                genericDriverImport.Region = Region.West;
                                                break;
                                            case "N":
                                                genericDriverImport.Region = Region.North;
                                                break;
                                            case "S":
                                                genericDriverImport.Region = Region.South;
                                                break;
                                            default:
                                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of Region is incorrect.{Environment.NewLine}Please adjust the file and try again.");
                                                return driverImports;
                                        }
                                    }
                                }
                            }

                            // Frame, tire and permanent numbers stay as text. Blank values become
                            // null and maximum lengths are enforced in the whole-file pass below.
                            genericDriverImport.FrameNumber = myHeaderKeyValuePairs.ContainsKey("FrameNumber") ? lineData[myHeaderKeyValuePairs["FrameNumber"]].Trim() : null;
                            genericDriverImport.TireNumber = myHeaderKeyValuePairs.ContainsKey("TireNumber") ? lineData[myHeaderKeyValuePairs["TireNumber"]].Trim() : null;
                            genericDriverImport.PermanentNumber = myHeaderKeyValuePairs.ContainsKey("PermanentNumber") ? lineData[myHeaderKeyValuePairs["PermanentNumber"]].Trim() : null;
                            // Color cells still hold the text from the file at this point. The
                            // length pass replaces them with ColorHelper's result or rejects the
                            // row.
                            genericDriverImport.PrimaryColor = myHeaderKeyValuePairs.ContainsKey("PrimaryColor") ? lineData[myHeaderKeyValuePairs["PrimaryColor"]].Trim() : null;
                            genericDriverImport.SecondaryColor = myHeaderKeyValuePairs.ContainsKey("SecondaryColor") ? lineData[myHeaderKeyValuePairs["SecondaryColor"]].Trim() : null;

                            // Transponder is read after TransponderNumber and replaces it when
                            // both columns exist. The GPS pair below follows the same rule. Both
                            // values stay strings until the transponder passes check them and
                            // clear the all-zero spellings.
                            genericDriverImport.TransponderNumber = myHeaderKeyValuePairs.ContainsKey("TransponderNumber") ? lineData[myHeaderKeyValuePairs["TransponderNumber"]].Trim() : null;
                            genericDriverImport.TransponderNumber = myHeaderKeyValuePairs.ContainsKey("Transponder") ? lineData[myHeaderKeyValuePairs["Transponder"]].Trim() : genericDriverImport.TransponderNumber;

                            genericDriverImport.GPSTransponderNumber = myHeaderKeyValuePairs.ContainsKey("GPSTransponderNumber") ? lineData[myHeaderKeyValuePairs["GPSTransponderNumber"]].Trim() : null;
                            genericDriverImport.GPSTransponderNumber = myHeaderKeyValuePairs.ContainsKey("GPS") ? lineData[myHeaderKeyValuePairs["GPS"]].Trim() : genericDriverImport.GPSTransponderNumber;

                            // CarID is kept as text. It is checked, and later copied, only when
                            // the row also has a usable transponder number.
                            genericDriverImport.CarID = myHeaderKeyValuePairs.ContainsKey("CarID") ? lineData[myHeaderKeyValuePairs["CarID"]].Trim() : null;
                            genericDriverImport.SponsorName = myHeaderKeyValuePairs.ContainsKey("SponsorName") ? lineData[myHeaderKeyValuePairs["SponsorName"]].Trim() : null;
                            genericDriverImport.Email = myHeaderKeyValuePairs.ContainsKey("Email") ? lineData[myHeaderKeyValuePairs["Email"]].Trim() : null;
                            genericDriverImport.PhoneNumber = myHeaderKeyValuePairs.ContainsKey("PhoneNumber") ? lineData[myHeaderKeyValuePairs["PhoneNumber"]].Trim() : null;

                            // Birthday must match ScoringEngineGlobal.DateFormatString exactly
                            // under the invariant culture, so a real date written in any other
                            // layout is rejected. A blank cell gives null.
                            if (myHeaderKeyValuePairs.ContainsKey("Birthday"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["Birthday"]].Trim()))
                                {
                                    genericDriverImport.Birthday = null;
                                }
                                else
                                {
                                    DateTime birthday;
                                    if (!DateTime.TryParseExact(lineData[myHeaderKeyValuePairs["Birthday"]].Trim(), ScoringEngineGlobal.DateFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of Birthday must convert to a date.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.Birthday = birthday;
                                }
                            }

                            // Gender is parsed with Enum.TryParse, which compares member names
                            // case-sensitively and also accepts numeric text. A blank cell gives
                            // null.
                            if (myHeaderKeyValuePairs.ContainsKey("Gender"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["Gender"]].Trim()))
                                {
                                    genericDriverImport.Gender = null;
                                }
                                else
                                {
                                    Gender gender;
                                    if (!Enum.TryParse(lineData[myHeaderKeyValuePairs["Gender"]].Trim(), out gender))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of Gender must be Male or Female.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.Gender = gender;
                                }
                            }

                            // Address, city, state, country and the two manufacturer names are
                            // copied as typed. State, country and both manufacturer names are
                            // later replaced with the stored name and ID they match.
                            genericDriverImport.Address1 = myHeaderKeyValuePairs.ContainsKey("Address1") ? lineData[myHeaderKeyValuePairs["Address1"]].Trim() : null;
                            genericDriverImport.Address2 = myHeaderKeyValuePairs.ContainsKey("Address2") ? lineData[myHeaderKeyValuePairs["Address2"]].Trim() : null;
                            genericDriverImport.CityName = myHeaderKeyValuePairs.ContainsKey("City") ? lineData[myHeaderKeyValuePairs["City"]].Trim() : null;
                            genericDriverImport.StateName = myHeaderKeyValuePairs.ContainsKey("State") ? lineData[myHeaderKeyValuePairs["State"]].Trim() : null;
                            genericDriverImport.ZipCode = myHeaderKeyValuePairs.ContainsKey("ZipCode") ? lineData[myHeaderKeyValuePairs["ZipCode"]].Trim() : null;
                            genericDriverImport.CountryName = myHeaderKeyValuePairs.ContainsKey("Country") ? lineData[myHeaderKeyValuePairs["Country"]].Trim() : null;
                            genericDriverImport.ManufacturerName = myHeaderKeyValuePairs.ContainsKey("Manufacturer") ? lineData[myHeaderKeyValuePairs["Manufacturer"]].Trim() : null;
                            genericDriverImport.ChassisManufacturerName = myHeaderKeyValuePairs.ContainsKey("ChassisManufacturer") ? lineData[myHeaderKeyValuePairs["ChassisManufacturer"]].Trim() : null;
                            genericDriverImport.ModelName = myHeaderKeyValuePairs.ContainsKey("ModelName") ? lineData[myHeaderKeyValuePairs["ModelName"]].Trim() : null;

                            // ModelYear is optional, and a blank cell gives null. Otherwise it
                            // must be a whole number from 1000 to 9999: '1500' passes, '999' fails
                            // the range check, and '15OO' fails the parse.
                            if (myHeaderKeyValuePairs.ContainsKey("ModelYear"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["ModelYear"]].Trim()))
                                {
                                    genericDriverImport.ModelYear = null;
                                }
                                else
                                {
                                    long modelYear;
                                    if (!long.TryParse(lineData[myHeaderKeyValuePairs["ModelYear"]].Trim(), out modelYear))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of ModelYear must convert to a number.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    if (modelYear < 1000 || modelYear > 9999)
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}ModelYear must be a 4-digit number.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.ModelYear = modelYear;
                                }
                            }

                            genericDriverImport.Hometown = myHeaderKeyValuePairs.ContainsKey("Hometown") ? lineData[myHeaderKeyValuePairs["Hometown"]].Trim() : null;

                            // FENNELIXNumber only has to parse as a long, with no range limit, unlike
                            // the ranking below.
                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXNumber"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXNumber"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXNumber = null;
                                }
                                else
                                {
                                    long fennelixNumber;
                                    if (!long.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXNumber"]].Trim(), out fennelixNumber))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Number isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXNumber = fennelixNumber;
                                }
                            }

                            // FENNELIXRegion, FENNELIXFormulaGrade and FENNELIXSkillLevel use the
                            // same Enum.TryParse rules as Region, but without any single-letter
                            // fallback. A blank cell gives null.
                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXRegion"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXRegion"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXRegion = null;
                                }
                                else
                                {
                                    FENNELIXRegion fennelixRegion;
                                    if (!Enum.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXRegion"]].Trim(), out fennelixRegion))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Region isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXRegion = fennelixRegion;
                                }
                            }

                            // The ranking must be a whole number from 1 to 9999. A value of 0 is
                            // rejected here, even though a blank cell is allowed and gives null.
                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXDriverRanking"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXDriverRanking"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXDriverRanking = null;
                                }
                                else
                                {
                                    long fennelixDriverRanking;
                                    if (!long.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXDriverRanking"]].Trim(), out fennelixDriverRanking))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Driver Ranking must convert to a number.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    if (fennelixDriverRanking < 1 || fennelixDriverRanking > 9999)
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}FENNELIX Driver Ranking must be a number between 1 and 9999 inclusive.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXDriverRanking = fennelixDriverRanking;
                                }
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXFormulaGrade"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXFormulaGrade"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXFormulaGrade = null;
                                }
                                else
                                {
                                    FENNELIXFormulaGrade fennelixFormulaGrade;
                                    if (!Enum.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXFormulaGrade"]].Trim(), out fennelixFormulaGrade))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Formula Grade isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXFormulaGrade = fennelixFormulaGrade;
                                }
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXSkillLevel"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXSkillLevel"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXSkillLevel = null;
                                }
                                else
                                {
                                    FENNELIXSkillLevel fennelixSkillLevel;
                                    if (!Enum.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXSkillLevel"]].Trim(), out fennelixSkillLevel))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Skill Level isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXSkillLevel = fennelixSkillLevel;
                                }
                            }

                            // The three FENNELIX flags follow the IsPaid parsing rules: "True"/"False"
                            // in any letter case. A blank cell gives null here instead of false.
                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXIsYoungJunior"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXIsYoungJunior"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXIsYoungJunior = null;
                                }
                                else
                                {
                                    bool fennelixIsYoungJunior;
                                    if (!bool.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXIsYoungJunior"]].Trim(), out fennelixIsYoungJunior))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Is Young Junior isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXIsYoungJunior = fennelixIsYoungJunior;
                                }
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXIsJunior"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXIsJunior"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXIsJunior = null;
                                }
                                else
                                {
                                    bool fennelixIsJunior;
                                    if (!bool.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXIsJunior"]].Trim(), out fennelixIsJunior))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Is Junior isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXIsJunior = fennelixIsJunior;
                                }
                            }

                            if (myHeaderKeyValuePairs.ContainsKey("FENNELIXIsMasters"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["FENNELIXIsMasters"]].Trim()))
                                {
                                    genericDriverImport.FENNELIXIsMasters = null;
                                }
                                else
                                {
                                    bool fennelixIsMasters;
                                    if (!bool.TryParse(lineData[myHeaderKeyValuePairs["FENNELIXIsMasters"]].Trim(), out fennelixIsMasters))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of FENNELIX Is Masters isn't correct.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.FENNELIXIsMasters = fennelixIsMasters;
                                }
                            }

                            // EFRAAbility allows 0 to 999, a wider range than Ability's 0 to 9.
                            // For example, 250 passes here but would fail as Ability.
                            if (myHeaderKeyValuePairs.ContainsKey("EFRAAbility"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["EFRAAbility"]].Trim()))
                                {
                                    genericDriverImport.EFRAAbility = null;
                                }
                                else
                                {
                                    long efraAbilityAsNumber;
                                    if (!long.TryParse(lineData[myHeaderKeyValuePairs["EFRAAbility"]].Trim(), out efraAbilityAsNumber))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of EFRA Ability must convert to a number.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    if (efraAbilityAsNumber < 0 || efraAbilityAsNumber > 999)
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}EFRA Ability must be a number between 0 and 999 inclusive.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.EFRAAbility = efraAbilityAsNumber;
                                }
                            }

                            // Club and membership-number texts are copied trimmed. Blank values
                            // become null and length limits are applied in the whole-file pass.
                            genericDriverImport.ClubName = myHeaderKeyValuePairs.ContainsKey("ClubName") ? lineData[myHeaderKeyValuePairs["ClubName"]].Trim() : null;
                            genericDriverImport.ClubRegion = myHeaderKeyValuePairs.ContainsKey("ClubRegion") ? lineData[myHeaderKeyValuePairs["ClubRegion"]].Trim() : null;
                            genericDriverImport.AmericanMotorcyclistAssociationNumber = myHeaderKeyValuePairs.ContainsKey("AmericanMotorcyclistAssociationNumber") ? lineData[myHeaderKeyValuePairs["AmericanMotorcyclistAssociationNumber"]].Trim() : null;

                            // Unlike the other optional dates, this one is parsed only when its
                            // cell has text. A blank cell or a missing column leaves the property
                            // unset rather than assigning null. This and the other expiration
                            // dates use DateTimeSecondsFormatString, not the DateFormatString used
                            // for Birthday.
                            if (myHeaderKeyValuePairs.ContainsKey("AmericanMotorcyclistAssociationExpirationDate") && !string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["AmericanMotorcyclistAssociationExpirationDate"]].Trim()))
                            {
                                DateTime americanMotorcyclistAssociationExpirationDate;
                                if (!DateTime.TryParseExact(lineData[myHeaderKeyValuePairs["AmericanMotorcyclistAssociationExpirationDate"]].Trim(), ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out americanMotorcyclistAssociationExpirationDate))
                                {
                                    ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of American Motorcyclist Association expiration date must convert to a date.{Environment.NewLine}Please adjust the file and try again.");
                                    return driverImports;
                                }

                                genericDriverImport.AmericanMotorcyclistAssociationExpirationDate = americanMotorcyclistAssociationExpirationDate;
                            }

                            // Defaults to an empty string rather than null when the column is
                            // absent. The length pass turns any blank value into null either way.
                            genericDriverImport.AcademyOfModelAeronauticsNumber = myHeaderKeyValuePairs.ContainsKey("AcademyOfModelAeronauticsNumber") ? lineData[myHeaderKeyValuePairs["AcademyOfModelAeronauticsNumber"]].Trim() : string.Empty;

                            if (myHeaderKeyValuePairs.ContainsKey("AcademyOfModelAeronauticsExpirationDate"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["AcademyOfModelAeronauticsExpirationDate"]].Trim()))
                                {
                                    genericDriverImport.AcademyOfModelAeronauticsExpirationDate = null;
                                }
                                else
                                {
                                    DateTime academyOfModelAeronauticsExpirationDate;
                                    if (!DateTime.TryParseExact(lineData[myHeaderKeyValuePairs["AcademyOfModelAeronauticsExpirationDate"]].Trim(), ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out academyOfModelAeronauticsExpirationDate))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of Academy Of Model Aeronautics expiration date must convert to a date.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.AcademyOfModelAeronauticsExpirationDate = academyOfModelAeronauticsExpirationDate;
                                }
                            }

                            genericDriverImport.LocalMembershipType = myHeaderKeyValuePairs.ContainsKey("LocalMembershipType") ? lineData[myHeaderKeyValuePairs["LocalMembershipType"]].Trim() : null;
                            genericDriverImport.LocalMembershipCode = myHeaderKeyValuePairs.ContainsKey("LocalMembershipCode") ? lineData[myHeaderKeyValuePairs["LocalMembershipCode"]].Trim() : null;
                            genericDriverImport.HAMCallSign = myHeaderKeyValuePairs.ContainsKey("HAMCallSign") ? lineData[myHeaderKeyValuePairs["HAMCallSign"]].Trim() : null;
                            genericDriverImport.FAANumber = myHeaderKeyValuePairs.ContainsKey("FAANumber") ? lineData[myHeaderKeyValuePairs["FAANumber"]].Trim() : null;
                            genericDriverImport.IJSBANumber = myHeaderKeyValuePairs.ContainsKey("IJSBANumber") ? lineData[myHeaderKeyValuePairs["IJSBANumber"]].Trim() : null;

                            // Uses the same layout and blank-cell handling as the Academy of Model
                            // Aeronautics expiration date above.
                            if (myHeaderKeyValuePairs.ContainsKey("LocalMembershipExpirationDate"))
                            {
                                if (string.IsNullOrWhiteSpace(lineData[myHeaderKeyValuePairs["LocalMembershipExpirationDate"]].Trim()))
                                {
                                    genericDriverImport.LocalMembershipExpirationDate = null;
                                }
                                else
                                {
                                    DateTime localMembershipExpirationDate;
                                    if (!DateTime.TryParseExact(lineData[myHeaderKeyValuePairs["LocalMembershipExpirationDate"]].Trim(), ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out localMembershipExpirationDate))
                                    {
                                        ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", $"Data missing/incorrect on line {rowNumber}.{Environment.NewLine}Format of local membership expiration date must convert to a date.{Environment.NewLine}Please adjust the file and try again.");
                                        return driverImports;
                                    }

                                    genericDriverImport.LocalMembershipExpirationDate = localMembershipExpirationDate;
                                }
                            }

                            // The record is added only after every field on its row parsed, so
                            // genericDriverImports never holds a half-parsed row.
                            genericDriverImports.Add(genericDriverImport);

                            rowNumber++;
                        }

                        //required field check

                        var rowsMissingContent = new List<string>();

                        rowNumber = 1;
                        // Every record is checked and all problems are gathered into one message.
                        // Each record reports at most its first problem, because the continue
                        // statements skip its remaining checks. For example, a row with a
                        // 30-character first name and a 6-character permanent number lists only
                        // the first name.
                        foreach (var driverImport in genericDriverImports)
                        {
                            rowNumber++;

                            if (driverImport.FirstName == null)
                            {
                                rowsMissingContent.Add("First name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (string.IsNullOrEmpty(driverImport.FirstName))
                            {
                                rowsMissingContent.Add("First name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (driverImport.FirstName.Length > 25)
                            {
                                // Lengths are measured on trimmed values. A 27-character cell that
                                // is 25 characters after trimming passes.
                                rowsMissingContent.Add("First name on line " + rowNumber.ToString() + " is greater than 25 characters.");
                                continue;
                            }

                            if (driverImport.LastName == null)
                            {
                                rowsMissingContent.Add("Last name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (string.IsNullOrEmpty(driverImport.LastName.Trim()))
                            {
                                rowsMissingContent.Add("Last name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (driverImport.LastName.Length > 25)
                            {
                                rowsMissingContent.Add("Last name on line " + rowNumber.ToString() + " is greater than 25 characters.");
                                continue;
                            }

                            // These three lengths are read directly. That only works because the
                            // row parser set each of them to an empty string, never null.
                            if (driverImport.NickName.Length > 25)
                            {
                                rowsMissingContent.Add("Nick name on line " + rowNumber.ToString() + " is greater than 25 characters.");
                                continue;
                            }

                            if (driverImport.PhoneticName.Length > 75)
                            {
                                rowsMissingContent.Add("Phonetic name on line " + rowNumber.ToString() + " is greater than 75 characters.");
                                continue;
                            }

                            if (driverImport.TeamName.Length > 100)
                            {
                                rowsMissingContent.Add("TeamName name on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            // This runs with or without eventLID. A row whose class cell is blank,
                            // or a file with no class column, is listed here as missing a class.
                            if (driverImport.ClassName == null)
                            {
                                rowsMissingContent.Add("Class name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (string.IsNullOrEmpty(driverImport.ClassName.Trim()))
                            {
                                rowsMissingContent.Add("Class name missing on line " + rowNumber.ToString() + ".");
                                continue;
                            }
                            else if (driverImport.ClassName.Length > 75)
                            {
                                rowsMissingContent.Add("Class name on line " + rowNumber.ToString() + " is greater than 75 characters.");
                                continue;
                            }

                            // For the optional text fields from here on, blank values become null
                            // before any length test. The records that pass therefore hold either
                            // null or a non-blank value within its limit. A row rejected earlier
                            // skips this normalization, but the import then stops anyway.
                            if (string.IsNullOrWhiteSpace(driverImport.PermanentNumber))
                            {
                                driverImport.PermanentNumber = null;
                            }
                            else if (driverImport.PermanentNumber.Length > 5)
                            {
                                rowsMissingContent.Add("Permanent number on line " + rowNumber.ToString() + " is greater than 5 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.PrimaryColor))
                            {
                                driverImport.PrimaryColor = null;
                            }
                            else
                            {
                                // The cell text is replaced with ColorHelper's result. A null
                                // result is treated as an unrecognized color and rejects the row.
                                driverImport.PrimaryColor = ColorHelper.ColorNameToHexadecimal(driverImport.PrimaryColor);
                                if (driverImport.PrimaryColor == null)
                                {
                                    rowsMissingContent.Add("Primary color on line " + rowNumber.ToString() + " is invalid.");
                                    continue;
                                }
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.SecondaryColor))
                            {
                                driverImport.SecondaryColor = null;
                            }
                            else
                            {
                                // Secondary color follows the same rule: the text is replaced by
                                // ColorHelper's result, and null rejects the row.
                                driverImport.SecondaryColor = ColorHelper.ColorNameToHexadecimal(driverImport.SecondaryColor);
                                if (driverImport.SecondaryColor == null)
                                {
                                    rowsMissingContent.Add("Secondary color on line " + rowNumber.ToString() + " is invalid.");
                                    continue;
                                }
                            }

                            // A blank value becomes null here, so the date-time pass below and the
                            // final mapping both skip it. No length limit applies to this field.
                            if (string.IsNullOrWhiteSpace(driverImport.LocalRegisteredDateTime))
                            {
                                driverImport.LocalRegisteredDateTime = null;
                            }

                            // Pill numbers are limited to 3 characters here. They must also parse
                            // as a number in the pill pass further down.
                            if (string.IsNullOrWhiteSpace(driverImport.PillNumber))
                            {
                                driverImport.PillNumber = null;
                            }
                            else if (driverImport.PillNumber.Length > 3)
                            {
                                rowsMissingContent.Add("Pill number on line " + rowNumber.ToString() + " is greater than 3 characters.");
                                continue;
                            }

                            // Registration numbers may be up to 15 characters, and any characters
                            // are allowed. No numeric check is made on them anywhere in this
                            // method.
                            if (string.IsNullOrWhiteSpace(driverImport.RegistrationNumber))
                            {
                                driverImport.RegistrationNumber = null;
                            }
                            else if (driverImport.RegistrationNumber.Length > 15)
                            {
                                rowsMissingContent.Add("Registration number on line " + rowNumber.ToString() + " is greater than 15 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.FrameNumber))
                            {
                                driverImport.FrameNumber = null;
                            }
                            else if (driverImport.FrameNumber.Length > 4)
                            {
                                rowsMissingContent.Add("Frame number on line " + rowNumber.ToString() + " is greater than 4 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.TireNumber))
                            {
                                driverImport.TireNumber = null;
                            }
                            else if (driverImport.TireNumber.Length > 4)
                            {
                                rowsMissingContent.Add("Tire number on line " + rowNumber.ToString() + " is greater than 4 characters.");
                                continue;
                            }

                            // Sponsor name has no length limit; a blank value only becomes null.
                            if (string.IsNullOrWhiteSpace(driverImport.SponsorName))
                            {
                                driverImport.SponsorName = null;
                            }

                            // The 254-character email limit and the other limits below are plain
                            // character counts on trimmed text. No format check is made on any of
                            // these values.
                            if (string.IsNullOrWhiteSpace(driverImport.Email))
                            {
                                driverImport.Email = null;
                            }
                            else if (driverImport.Email.Length > 254)
                            {
                                rowsMissingContent.Add("Email on line " + rowNumber.ToString() + " is greater than 254 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.PhoneNumber))
                            {
                                driverImport.PhoneNumber = null;
                            }
                            else if (driverImport.PhoneNumber.Length > 50)
                            {
                                rowsMissingContent.Add("Phone number on line " + rowNumber.ToString() + " is greater than 50 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.Address1))
                            {
                                driverImport.Address1 = null;
                            }
                            else if (driverImport.Address1.Length > 100)
                            {
                                rowsMissingContent.Add("Address 1 on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.Address2))
                            {
                                driverImport.Address2 = null;
                            }
                            else if (driverImport.Address2.Length > 100)
                            {
                                rowsMissingContent.Add("Address 2 on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            // State and country names have no length check in this pass. The
                            // lookups further down replace them with stored names, or reject them.
                            if (string.IsNullOrWhiteSpace(driverImport.CityName))
                            {
                                driverImport.CityName = null;
                            }
                            else if (driverImport.CityName.Length > 50)
                            {
                                rowsMissingContent.Add("City on line " + rowNumber.ToString() + " is greater than 50 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.ZipCode))
                            {
                                driverImport.ZipCode = null;
                            }
                            else if (driverImport.ZipCode.Length > 10)
                            {
                                rowsMissingContent.Add("Zipcode on line " + rowNumber.ToString() + " is greater than 10 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.Hometown))
                            {
                                driverImport.Hometown = null;
                            }
                            else if (driverImport.Hometown.Length > 100)
                            {
                                rowsMissingContent.Add("Hometown on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.ClubName))
                            {
                                driverImport.ClubName = null;
                            }
                            else if (driverImport.ClubName.Length > 100)
                            {
                                rowsMissingContent.Add("ClubName on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.ClubRegion))
                            {
                                driverImport.ClubRegion = null;
                            }
                            else if (driverImport.ClubRegion.Length > 50)
                            {
                                rowsMissingContent.Add("ClubRegion on line " + rowNumber.ToString() + " is greater than 100 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.AmericanMotorcyclistAssociationNumber))
                            {
                                driverImport.AmericanMotorcyclistAssociationNumber = null;
                            }
                            else if (driverImport.AmericanMotorcyclistAssociationNumber.Length > 8)
                            {
                                rowsMissingContent.Add("American Motorcyclist Association Number on line " + rowNumber.ToString() + " is greater than 8 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.AcademyOfModelAeronauticsNumber))
                            {
                                driverImport.AcademyOfModelAeronauticsNumber = null;
                            }
                            else if (driverImport.AcademyOfModelAeronauticsNumber.Length > 8)
                            {
                                rowsMissingContent.Add("Academy Of Model Aeronautics Number on line " + rowNumber.ToString() + " is greater than 8 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.HAMCallSign))
                            {
                                driverImport.HAMCallSign = null;
                            }
                            else if (driverImport.HAMCallSign.Length > 12)
                            {
                                rowsMissingContent.Add("HAM Call Sign on line " + rowNumber.ToString() + " is greater than 12 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.FAANumber))
                            {
                                driverImport.FAANumber = null;
                            }
                            else if (driverImport.FAANumber.Length > 12)
                            {
                                rowsMissingContent.Add("FAA Number on line " + rowNumber.ToString() + " is greater than 12 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.IJSBANumber))
                            {
                                driverImport.IJSBANumber = null;
                            }
                            else if (driverImport.IJSBANumber.Length > 50)
                            {
                                rowsMissingContent.Add("IJSBA Number on line " + rowNumber.ToString() + " is greater than 50 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.LocalMembershipType))
                            {
                                driverImport.LocalMembershipType = null;
                            }
                            else if (driverImport.LocalMembershipType.Length > 50)
                            {
                                rowsMissingContent.Add("Local Membership Type on line " + rowNumber.ToString() + " is greater than 50 characters.");
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(driverImport.LocalMembershipCode))
                            {
                                driverImport.LocalMembershipCode = null;
                            }
                            else if (driverImport.LocalMembershipCode.Length > 20)
                            {
                                rowsMissingContent.Add("Local Membership Code on line " + rowNumber.ToString() + " is greater than 20 characters.");
                                continue;
                            }

                        }

                        // All length problems are joined into one message, one line each. The
                        // import then stops before any database lookup.
                        if (rowsMissingContent.Count > 0)
                        {
                            var rowsWithMissingDataMessage = "The following rows has invalid lengths of data.  Edit them and then try again:" + Environment.NewLine;

                            foreach (var item in rowsMissingContent)
                            {
                                rowsWithMissingDataMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", rowsWithMissingDataMessage);
                            return driverImports;
                        }
                        //end required field checks

                        //combine driver country with drivers with blank country

                        //determine if driver country blank
                        //replace blank with a country if a country has been listed for this driver or same firstname/lastname driver with a country

                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            // A blank country borrows the country of the first record with exactly
                            // the same first and last name that has one. For example, a driver
                            // listed in two classes with a country only on the second row gets it
                            // on the first row too. Names are compared exactly, case-sensitively
                            // and before smart capitalization, so 'ANN' and 'Ann' do not match.
                            if (string.IsNullOrWhiteSpace(genericDriverImport.CountryName))
                            {
                                var driverWithSameFirstNameLastNameWithCountry = genericDriverImports
                                    .Where(x => x.FirstName == genericDriverImport.FirstName && x.LastName == genericDriverImport.LastName && !string.IsNullOrWhiteSpace(x.CountryName))
                                    .FirstOrDefault();

                                if (driverWithSameFirstNameLastNameWithCountry != null)
                                {
                                    // The borrowed text is copied as typed. The country pass below
                                    // checks it against the stored list like any other value.
                                    genericDriverImport.CountryName = driverWithSameFirstNameLastNameWithCountry.CountryName;
                                }
                            }
                        }

                        //end combine

                        //smart capitalization

                        if (ScoringEngineGlobal.ApplySmartCapitalization)
                        {
                            // Runs after the length checks, so the new names are not measured
                            // again. The results of DisplayHelper.ApplySmartCapitalization simply
                            // replace both names. Country fill-in above has already matched on the
                            // original spellings.
                            foreach (var genericDriverImport in genericDriverImports)
                            {
                                //find any all caps and reformat  FIRST NAME

                                genericDriverImport.FirstName = DisplayHelper.ApplySmartCapitalization(genericDriverImport.FirstName);

                                //find any all caps and reformat LAST NAME

                                genericDriverImport.LastName = DisplayHelper.ApplySmartCapitalization(genericDriverImport.LastName);
                            }
                        }

                        //end smart capitalization

                        //build generic class import and valiate class names

                        var missingClassNames = new List<string>();

                        // Distinct compares names exactly, so class names that differ only in
                        // letter case become separate entries and are looked up separately.
                        foreach (var item in genericDriverImports.Select(x => x.ClassName).Distinct().ToList())
                        {
                            var genericClassImport = new GenericClassImport();
                            genericClassImport.Name = item;

                            genericClassImports.Add(genericClassImport);
                        }

                        foreach (var genericClassImport in genericClassImports)
                        {
                            var foundClass = false;

                            // The lookup may return several active classes with the same name. The
                            // loop below takes the first one usable for this import, and no class
                            // takes part in the final result unless it resolves here.
                            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByNameActive(genericClassImport.Name);

                            foreach (var raceClass in raceClasses)
                            {
                                // With an event, a class counts as found only if the event has a
                                // setting for it, so a same-named class outside the event is
                                // passed over in favor of one inside it. Without an event, the
                                // first non-null class is taken. A null entry is sent to the
                                // setting lookup as LID 0.
                                if (eventLID != null)
                                {
                                    var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventLID.Value, raceClass?.LID ?? 0);
                                    if (eventRaceClassSetting != null)
                                    {
                                        genericClassImport.RaceClassLID = raceClass.LID;

                                        foundClass = true;

                                        break;
                                    }
                                }
                                else
                                {
                                    if (raceClass != null)
                                    {
                                        genericClassImport.RaceClassLID = raceClass.LID;

                                        foundClass = true;

                                        break;
                                    }
                                }
                            }

                            // Unresolved names are collected so one message can list every missing
                            // class. Their RaceClassLID is never set.
                            if (!foundClass)
                            {
                                missingClassNames.Add(genericClassImport.Name);
                            }
                        }

                        if (missingClassNames.Count > 0)
                        {
                            var missingClassesFoundInImportMessage = "The following classes in the import were not found in TorteRex.  Create them and try again:" + Environment.NewLine;

                            foreach (var item in missingClassNames)
                            {
                                missingClassesFoundInImportMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", missingClassesFoundInImportMessage);
                            return driverImports;
                        }

                        //end build generic class import and valiate class names

                        //validation

                        if (eventLID != null)
                        {
                            // Every resolved class must appear among the event's race class
                            // settings, matched by RaceClassLID. The names of any that do not are
                            // listed together in one message.
                            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID.Value);
                            var missingEventRaceClassSettings = new List<string>();

                            foreach (var genericClassImport in genericClassImports)
                            {
                                var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == genericClassImport.RaceClassLID).FirstOrDefault();
                                if (eventRaceClassSetting == null)
                                {
                                    missingEventRaceClassSettings.Add(genericClassImport.Name);
                                }
                            }

                            if (missingEventRaceClassSettings.Count > 0)
                            {
                                var missingEventRaceClassSettingMessage = "The following classes in the import are not currently in the event.  Please add them to the event and then try again:" + Environment.NewLine;

                                foreach (var item in missingEventRaceClassSettings)
                                {
                                    missingEventRaceClassSettingMessage += item + Environment.NewLine;
                                }

                                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", missingEventRaceClassSettingMessage);
                                return driverImports;
                            }
                        }

                        //validate local registration date time
                        var badLocalRegistrationDateTimes = new List<string>();

                        // LocalRegisteredDateTime must match DateTimeSecondsFormatString exactly
                        // under the invariant culture. Bad values are listed as first name, last
                        // name and the raw text, not by line. Passing this check is what lets the
                        // final mapping call ParseExact without a guard.
                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            DateTime outDateTime;
                            if (!string.IsNullOrEmpty(genericDriverImport.LocalRegisteredDateTime))
                            {
                                if (!DateTime.TryParseExact(genericDriverImport.LocalRegisteredDateTime, ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out outDateTime))
                                {
                                    badLocalRegistrationDateTimes.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName}: {genericDriverImport.LocalRegisteredDateTime}");
                                }
                            }
                        }

                        if (badLocalRegistrationDateTimes.Count > 0)
                        {
                            var badLocalRegistrationDateTimeMessage = "The following drivers have invalid local registered date/times.  Please correct these drivers and then try again:" + Environment.NewLine;

                            foreach (var item in badLocalRegistrationDateTimes)
                            {
                                badLocalRegistrationDateTimeMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", badLocalRegistrationDateTimeMessage);
                            return driverImports;
                        }

                        //end validate local registration date time

                        //valiate pill number
                        var badPillNumbers = new List<string>();

                        // A pill number must parse as a long and be no more than 999. Passing here
                        // is what lets the final mapping call long.Parse on it without a guard.
                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (!string.IsNullOrEmpty(genericDriverImport.PillNumber))
                            {
                                long pillNumberOutput;
                                if (!long.TryParse(genericDriverImport.PillNumber, out pillNumberOutput))
                                {
                                    badPillNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName}: {genericDriverImport.PillNumber}");
                                }
                                else
                                {
                                    if (pillNumberOutput > 999)
                                    {
                                        badPillNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName}: {genericDriverImport.PillNumber}");
                                    }
                                }
                            }
                        }

                        if (badPillNumbers.Count > 0)
                        {
                            var badPillNumberMessage = "The following drivers have invalid pill numbers.  Please correct these drivers and then try again:" + Environment.NewLine;

                            foreach (var item in badPillNumbers)
                            {
                                badPillNumberMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", badPillNumberMessage);
                            return driverImports;
                        }

                        //end validate pill number

                        //valiate transponder and car id
                        var badTransponderNumbers = new List<string>();

                        // The texts '0', '0000000' and '00000000' mean no transponder and become
                        // an empty string, which the final mapping skips. Any other value must
                        // parse as a long. Only then is CarID checked, and it must be a whole
                        // number from 0 to 9. A CarID on a row without a transponder is never
                        // checked and never copied.
                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (!string.IsNullOrEmpty(genericDriverImport.TransponderNumber))
                            {
                                // These are exact text comparisons, so only these three spellings
                                // are cleared. Every other value, including other runs of zeros,
                                // goes on to the numeric parse.
                                if (genericDriverImport.TransponderNumber == "0" || genericDriverImport.TransponderNumber == "0000000" || genericDriverImport.TransponderNumber == "00000000")
                                {
                                    genericDriverImport.TransponderNumber = string.Empty;
                                }
                                else
                                {
                                    long transponderNumberOutput;
                                    if (!long.TryParse(genericDriverImport.TransponderNumber, out transponderNumberOutput))
                                    {
                                        badTransponderNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName}: {genericDriverImport.TransponderNumber}");
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(genericDriverImport.CarID))
                                        {
                                            long carIDNumberOutput;
                                            if (!long.TryParse(genericDriverImport.CarID, out carIDNumberOutput))
                                            {
                                                badTransponderNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName} (Tx): {genericDriverImport.CarID}");
                                            }
                                            else
                                            {
                                                if (carIDNumberOutput < 0 || carIDNumberOutput > 9)
                                                {
                                                    badTransponderNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName} (CarID): {genericDriverImport.CarID}");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                                
                        }

                        if (badTransponderNumbers.Count > 0)
                        {
                            var badTransponderNumberMessage = "The following drivers have invalid transponders and/or car IDs.  Please correct these drivers and then try again:" + Environment.NewLine;

                            foreach (var item in badTransponderNumbers)
                            {
                                badTransponderNumberMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", badTransponderNumberMessage);
                            return driverImports;
                        }

                        //end transponder and car id

                        //valiate gps transponder
                        var badGPSTransponderNumbers = new List<string>();

                        // GPS transponders follow the same zero-clearing and numeric rules as
                        // transponders, with no CarID involved.
                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (!string.IsNullOrEmpty(genericDriverImport.GPSTransponderNumber))
                            {
                                if (genericDriverImport.GPSTransponderNumber == "0" || genericDriverImport.GPSTransponderNumber == "0000000" || genericDriverImport.GPSTransponderNumber == "00000000")
                                {
                                    genericDriverImport.GPSTransponderNumber = string.Empty;
                                }
                                else
                                {
                                    long transponderNumberOutput;
                                    if (!long.TryParse(genericDriverImport.GPSTransponderNumber, out transponderNumberOutput))
                                    {
                                        badGPSTransponderNumbers.Add($"{genericDriverImport.FirstName} {genericDriverImport.LastName}: {genericDriverImport.GPSTransponderNumber}");
                                    }
                                }
                            }

                        }

                        // As in the other passes, every bad GPS value is gathered first and then
                        // reported together.
                        if (badGPSTransponderNumbers.Count > 0)
                        {
                            var badTransponderNumberMessage = "The following drivers have invalid GPS transponders.  Please correct these drivers and then try again:" + Environment.NewLine;

                            foreach (var item in badGPSTransponderNumbers)
                            {
                                badTransponderNumberMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", badTransponderNumberMessage);
                            return driverImports;
                        }

                        //end gps transponder

                        var invalidCountryMatches = new List<string>();
                        // The country list is read once and reused for every record.
                        var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            // A blank country clears both name and ID, so the result never carries
                            // an ID without a name.
                            if (string.IsNullOrWhiteSpace(genericDriverImport.CountryName))
                            {
                                genericDriverImport.CountryName = null;
                                genericDriverImport.CountryID = null;
                            }
                            else
                            {
                                // Matching ignores letter case and accepts the two-letter
                                // abbreviation, the three-letter abbreviation or the full name. On
                                // a match the record takes the stored name and ID, so different
                                // spellings of one country end up with the same stored name.
                                var country = countries.Where(x => 
                                    x.Abbreviation.ToUpper() == genericDriverImport.CountryName.ToUpper() 
                                    || x.AbbreviationThreeLetter.ToUpper() == genericDriverImport.CountryName.ToUpper() 
                                    || x.Name.ToUpper() == genericDriverImport.CountryName.ToUpper()).FirstOrDefault();

                                if (country != null)
                                {
                                    genericDriverImport.CountryName = country.Name;
                                    genericDriverImport.CountryID = country.ID;
                                }
                                else
                                {
                                    // Each unmatched text is listed only once. The duplicate check
                                    // compares exact text, so spellings that differ only in case
                                    // are listed separately.
                                    var countryMatchInInvalidList = invalidCountryMatches.Where(x => x == genericDriverImport.CountryName).FirstOrDefault();
                                    if (countryMatchInInvalidList == null)
                                    {
                                        invalidCountryMatches.Add(genericDriverImport.CountryName);
                                    }
                                }
                            }
                        }

                        if (invalidCountryMatches.Count > 0)
                        {
                            var invalidCountryMatchesMessage = "The following invalid countries were in the import.  Check the spelling to the allowed country list and then try again:" + Environment.NewLine;

                            foreach (var item in invalidCountryMatches)
                            {
                                invalidCountryMatchesMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", invalidCountryMatchesMessage);
                            return driverImports;
                        }

                        //state check

                        var invalidStateMatches = new List<string>();
                        // States are matched by abbreviation or name, ignoring letter case,
                        // against the whole state list rather than only the states of the driver's
                        // country.
                        var states = ScoringEngineGlobal.DataManager.GetStatesByName();

                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (string.IsNullOrWhiteSpace(genericDriverImport.StateName))
                            {
                                genericDriverImport.StateName = null;
                                genericDriverImport.StateID = null;
                            }
                            else
                            {
                                var state = states.Where(x =>
                                    x.Abbreviation.ToUpper() == genericDriverImport.StateName.ToUpper()
                                    || x.Name.ToUpper() == genericDriverImport.StateName.ToUpper()).FirstOrDefault();

                                if (state != null)
                                {
                                    genericDriverImport.StateName = state.Name;
                                    genericDriverImport.StateID = state.ID;
                                }
                                else
                                {
                                    var stateMatchInInvalidList = invalidStateMatches.Where(x => x == genericDriverImport.StateName).FirstOrDefault();
                                    if (stateMatchInInvalidList == null)
                                    {
                                        invalidStateMatches.Add(genericDriverImport.StateName);
                                    }
                                }
                            }
                        }

                        if (invalidStateMatches.Count > 0)
                        {
                            var invalidCountryMatchesMessage = "The following invalid states were in the import.  Check the spelling to the allowed state list and then try again:" + Environment.NewLine;

                            foreach (var item in invalidStateMatches)
                            {
                                invalidCountryMatchesMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", invalidCountryMatchesMessage);
                            return driverImports;
                        }

                        //end state check

                        //check manufacturer 

                        var invalidManufacturerNames = new List<string>();
                        // Only manufacturers active for the current software edition are
                        // candidates, matched on name with letter case ignored. A match stores the
                        // canonical name and its global ID. The chassis manufacturer pass below
                        // applies the same rules to its own list.
                        var manufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition);

                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (string.IsNullOrWhiteSpace(genericDriverImport.ManufacturerName))
                            {
                                genericDriverImport.ManufacturerName = null;
                                genericDriverImport.GlobalManufacturerID = null;
                            }
                            else
                            {
                                var manufacturer = manufacturers.Where(x => x.Name.ToUpper() == genericDriverImport.ManufacturerName.ToUpper()).FirstOrDefault();

                                if (manufacturer != null)
                                {
                                    genericDriverImport.ManufacturerName = manufacturer.Name;
                                    genericDriverImport.GlobalManufacturerID = manufacturer.ID;
                                }
                                else
                                {
                                    var manufacturerNameMatchInInvalidList = invalidManufacturerNames.Where(x => x == genericDriverImport.ManufacturerName).FirstOrDefault();
                                    if (manufacturerNameMatchInInvalidList == null)
                                    {
                                        invalidManufacturerNames.Add(genericDriverImport.ManufacturerName);
                                    }
                                }
                            }
                        }

                        if (invalidManufacturerNames.Count > 0)
                        {
                            var invalidManufacturerMatchesMessage = "The following invalid manufacturers were in the import.  Make adjustments and then try again:" + Environment.NewLine;

                            foreach (var item in invalidManufacturerNames)
                            {
                                invalidManufacturerMatchesMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", invalidManufacturerMatchesMessage);
                            return driverImports;
                        }

                        //end check manufacturer

                        //check chassis manufacturer 

                        var invalidChassisManufacturerNames = new List<string>();
                        // Chassis manufacturers come from a separate list for the current edition.
                        // The same text can therefore be valid as a manufacturer and invalid as a
                        // chassis manufacturer.
                        var chassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturersActiveBySoftwareEditionOrderByName(ScoringEngineGlobal.SoftwareEdition);

                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            if (string.IsNullOrWhiteSpace(genericDriverImport.ChassisManufacturerName))
                            {
                                genericDriverImport.ChassisManufacturerName = null;
                                genericDriverImport.GlobalChassisManufacturerID = null;
                            }
                            else
                            {
                                var chassisManufacturer = chassisManufacturers.Where(x => x.Name.ToUpper() == genericDriverImport.ChassisManufacturerName.ToUpper()).FirstOrDefault();

                                if (chassisManufacturer != null)
                                {
                                    genericDriverImport.ChassisManufacturerName = chassisManufacturer.Name;
                                    genericDriverImport.GlobalChassisManufacturerID = chassisManufacturer.ID;
                                }
                                else
                                {
                                    var chassisManufacturerNameMatchInInvalidList = invalidChassisManufacturerNames.Where(x => x == genericDriverImport.ChassisManufacturerName).FirstOrDefault();
                                    if (chassisManufacturerNameMatchInInvalidList == null)
                                    {
                                        invalidChassisManufacturerNames.Add(genericDriverImport.ChassisManufacturerName);
                                    }
                                }
                            }
                        }

                        if (invalidChassisManufacturerNames.Count > 0)
                        {
                            var invalidChassisManufacturerMatchesMessage = "The following invalid chassis manufacturers were in the import.  Make adjustments and then try again:" + Environment.NewLine;

                            foreach (var item in invalidChassisManufacturerNames)
                            {
                                invalidChassisManufacturerMatchesMessage += item + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", invalidChassisManufacturerMatchesMessage);
                            return driverImports;
                        }

                        //end check chassis manufacturer

                        //convert the data to our results
                        foreach (var genericDriverImport in genericDriverImports)
                        {
                            // From here on, every value has already passed all checks. The loop
                            // only copies and converts values; it does no further validation.
                            var driverImport = new ImportHelperDriverImportViewModel();

                            driverImport.FirstName = genericDriverImport.FirstName;
                            driverImport.LastName = genericDriverImport.LastName;
                            driverImport.NickName = genericDriverImport.NickName;
                            driverImport.PhoneticName = genericDriverImport.PhoneticName;
                            driverImport.TeamName = genericDriverImport.TeamName;
                            driverImport.Ability = genericDriverImport.Ability;

                            Driver driver = null;

                            // Existing-driver detection runs only when the account override is on
                            // for the current user name and the row has an American Motorcyclist
                            // Association number. It first looks for a driver with that number,
                            // then falls back to a case-insensitive first and last name match. In
                            // all other cases driver stays null and the row is treated as a new
                            // driver.
                            if (AccountOverrideHelper.IsAmericanMotorcyclistAssociationNumberComparisonForDriverUniquenessForImport(ScoringEngineGlobal.UserName) && genericDriverImport.AmericanMotorcyclistAssociationNumber != null)
                            {
                                driver = ScoringEngineGlobal.DataManager.GetDriverActiveByAmericanMotorcyclistAssociationNumber(genericDriverImport.AmericanMotorcyclistAssociationNumber);

                                if (driver == null)
                                {
                                    driver = ScoringEngineGlobal.DataManager.GetDriverActiveByFirstNameLastNameCaseInsensitive(driverImport.FirstName, driverImport.LastName);
                                }
                            }

                            if (driver != null)
                            {
                                // A match links the row to the existing driver's LID and marks it
                                // as a duplicate. Without a match both keep their defaults.
                                driverImport.DriverLID = driver.LID;
                                driverImport.IsDriverDuplicate = true;
                            }

                            // First cannot fail here, because genericClassImports was built from
                            // these same class names with exact matching.
                            var genericClassImport = genericClassImports.Where(x => x.Name == genericDriverImport.ClassName).First();

                            driverImport.RaceClassName = genericClassImport.Name;
                            driverImport.RaceClassLID = genericClassImport.RaceClassLID;

                            driverImport.IsPaid = genericDriverImport.IsPaid;

                            // These parses depend on the earlier passes: an empty value means
                            // nothing to set, and anything else has already parsed successfully.
                            // CarID is copied only alongside a transponder, matching the check
                            // above.
                            if (!string.IsNullOrEmpty(genericDriverImport.TransponderNumber))
                            {
                                driverImport.TransponderNumber = long.Parse(genericDriverImport.TransponderNumber);

                                if (!string.IsNullOrEmpty(genericDriverImport.CarID))
                                {
                                    driverImport.CarID = long.Parse(genericDriverImport.CarID);
                                }
                            }

                            if (!string.IsNullOrEmpty(genericDriverImport.GPSTransponderNumber))
                            {
                                driverImport.GPSTransponderNumber = long.Parse(genericDriverImport.GPSTransponderNumber);
                            }

                            if (!string.IsNullOrEmpty(genericDriverImport.PillNumber))
                            {
                                driverImport.PillNumber = long.Parse(genericDriverImport.PillNumber);
                            }

                            if (!string.IsNullOrEmpty(genericDriverImport.LocalRegisteredDateTime))
                            {
                                // Uses the same exact layout and culture as the validation pass,
                                // so a value accepted there always converts here.
                                driverImport.LocalRegisteredDateTime = DateTime.ParseExact(genericDriverImport.LocalRegisteredDateTime, ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture);
                            }

                            // The remaining fields are copied as already normalized, including the
                            // stored country, state and manufacturer names with their IDs.
                            driverImport.RegistrationNumber = genericDriverImport.RegistrationNumber;
                            driverImport.Region = genericDriverImport.Region;
                            driverImport.FrameNumber = genericDriverImport.FrameNumber;
                            driverImport.TireNumber = genericDriverImport.TireNumber;
                            driverImport.PermanentNumber = genericDriverImport.PermanentNumber;
                            driverImport.PrimaryColor = genericDriverImport.PrimaryColor;
                            driverImport.SecondaryColor = genericDriverImport.SecondaryColor;
                            driverImport.ManufacturerName = genericDriverImport.ManufacturerName;
                            driverImport.GlobalManufacturerID = genericDriverImport.GlobalManufacturerID;
                            driverImport.ChassisManufacturerName = genericDriverImport.ChassisManufacturerName;
                            driverImport.GlobalChassisManufacturerID = genericDriverImport.GlobalChassisManufacturerID;
                            driverImport.ModelName = genericDriverImport.ModelName;
                            driverImport.ModelYear = genericDriverImport.ModelYear;
                            driverImport.SponsorName = genericDriverImport.SponsorName;
                            driverImport.Email = genericDriverImport.Email;
                            driverImport.PhoneNumber = genericDriverImport.PhoneNumber;
                            driverImport.Birthday = genericDriverImport.Birthday;
                            driverImport.Gender = genericDriverImport.Gender;
                            driverImport.Address1 = genericDriverImport.Address1;
                            driverImport.Address2 = genericDriverImport.Address2;
                            driverImport.CityName = genericDriverImport.CityName;
                            driverImport.StateName = genericDriverImport.StateName;
                            driverImport.StateID = genericDriverImport.StateID;
                            driverImport.ZipCode = genericDriverImport.ZipCode;
                            driverImport.CountryName = genericDriverImport.CountryName;
                            driverImport.CountryID = genericDriverImport.CountryID;
                            driverImport.Hometown = genericDriverImport.Hometown;
                            driverImport.FENNELIXNumber = genericDriverImport.FENNELIXNumber;
                            driverImport.FENNELIXRegion = genericDriverImport.FENNELIXRegion;
                            driverImport.FENNELIXDriverRanking = genericDriverImport.FENNELIXDriverRanking;
                            driverImport.FENNELIXFormulaGrade = genericDriverImport.FENNELIXFormulaGrade;
                            driverImport.FENNELIXSkillLevel = genericDriverImport.FENNELIXSkillLevel;
                            driverImport.FENNELIXIsYoungJunior = genericDriverImport.FENNELIXIsYoungJunior;
                            driverImport.FENNELIXIsJunior = genericDriverImport.FENNELIXIsJunior;
                            driverImport.FENNELIXIsMasters = genericDriverImport.FENNELIXIsMasters;
                            driverImport.EFRAAbility = genericDriverImport.EFRAAbility;
                            driverImport.ClubName = genericDriverImport.ClubName;
                            driverImport.ClubRegion = genericDriverImport.ClubRegion;
                            driverImport.AmericanMotorcyclistAssociationNumber = genericDriverImport.AmericanMotorcyclistAssociationNumber;
                            driverImport.AmericanMotorcyclistAssociationExpirationDate = genericDriverImport.AmericanMotorcyclistAssociationExpirationDate;
                            driverImport.AcademyOfModelAeronauticsNumber = genericDriverImport.AcademyOfModelAeronauticsNumber;
                            driverImport.AcademyOfModelAeronauticsExpirationDate = genericDriverImport.AcademyOfModelAeronauticsExpirationDate;
                            driverImport.HAMCallSign = genericDriverImport.HAMCallSign;
                            driverImport.FAANumber = genericDriverImport.FAANumber;
                            driverImport.IJSBANumber = genericDriverImport.IJSBANumber;
                            driverImport.LocalMembershipType = genericDriverImport.LocalMembershipType;
                            driverImport.LocalMembershipCode = genericDriverImport.LocalMembershipCode;
                            driverImport.LocalMembershipExpirationDate = genericDriverImport.LocalMembershipExpirationDate;

                            // Results are added in file order, one per data row.
                            driverImports.Add(driverImport);
                        }
                    }
                }

                // Reached only after every pass has succeeded.
                return driverImports;
            }
            catch (IOException exception)
            {
                // FileNotFoundException and other IOExceptions, such as a file held open by
                // another program, are reported with the exception's own message.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", exception.Message);

                return driverImports;
            }
            catch
            {
                // Every other exception, including the one from a duplicate header name, gets this
                // fixed message.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Generic", "An error occurred loading your import file.  Please verify the document is available and in the proper format and try again.");
                return driverImports;
            }
        }

    }
}
