/*
 * Reads a comma-separated seeding file and turns each row into a SeedingImport tied to a race
 * class and an event registration for one event. The method first loads the event's registrations
 * and the race classes and drivers they reference. It then checks the header, parses every data
 * row, finds the class by name and the pilot by PGID, CalneVoPilotID or name, and collects errors
 * per line. Any row error, unknown column, duplicate registration or caught exception shows a
 * message and returns an empty list, so callers get either a complete, position-ordered result or
 * nothing.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// Returns the parsed rows sorted by Position. It returns an empty list on a missing file,
        /// a bad header, any row error, a duplicate or an exception caught inside the try. Every
        /// empty result except the missing-file case follows a call to
        /// ScoringEngineGlobal.ShowErrorMessage.
        /// </summary>
        public static List<SeedingImport> AnalyzeSeedingImport(long eventLID, string filePath)
        {
            // Rows build up here but are returned only if the whole file passes; every failure
            // path returns a fresh empty list instead.
            List<SeedingImport> analysisResults = new List<SeedingImport>();
            if (!File.Exists(filePath))
            {
                // A missing file returns an empty list without showing any message.
                return analysisResults;
            }
            // Only the registrations returned for this event are considered, and both lookup lists
            // below are narrowed to the classes and drivers those registrations reference. A row
            // can therefore only match a pilot and class that appear in them.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventRegistrations.Select(x => x.RaceClassLID).ToList());
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrations.Select(x => x.DriverLID).ToList());
            try
            {
                // Maps each header name to its column position. Add throws on a repeated header
                // name, which lands in the general catch and shows the generic format message.
                Dictionary<string, int> lineDict = new Dictionary<string, int>();
                using (var reader = new StreamReader(File.OpenRead(filePath)))
                {
                    // The false argument is leaveOpen, so disposing the CsvReader also disposes
                    // the StreamReader. Parsing uses the application's culture setting with a
                    // fixed comma delimiter.
                    using var csv = new CsvReader(reader, new CsvConfiguration(ScoringEngineGlobal.CultureInfo)
                    {
                        Delimiter = ",",

                    }, false);
                    int lineCount = 1;
                    // Read must come before ReadHeader so the first record is available to be
                    // taken as the header.
                    csv.Read();
                    csv.ReadHeader();
                    string[] headerRow = csv.HeaderRecord!;
                    int i = 0;
                    foreach (string headerColumn in headerRow)
                    {
                        lineDict.Add(headerColumn, i);
                        i++;
                    }
                    // Position and RaceClassName are the only required columns. The others may be
                    // absent, in which case the matching property stays unset.
                    if (!lineDict.ContainsKey("Position") || !lineDict.ContainsKey("RaceClassName"))
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Analyze Seeding Import", "The header row is missing a required column.  Check the seeding import header line and try again.");
                        return new List<SeedingImport>();
                    }
                    foreach (string columnName in lineDict.Keys)
                    {
                        // Any header outside this fixed set aborts the import, so a new column has
                        // to be added here before files can carry it. DriverLID and RaceClassLID
                        // are accepted as headers, but their cells are never read; both properties
                        // are filled from lookups below.
                        if (columnName != "Position" &&
                            columnName != "PGID" &&
                            columnName != "CalneVoPilotID" &&
                            columnName != "FirstName" &&
                            columnName != "LastName" &&
                            columnName != "RaceClassName" &&
                            columnName != "Result" &&
                            columnName != "DriverLID" &&
                            columnName != "RaceClassLID"
                        )
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Seeding Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", columnName));
                            return new List<SeedingImport>();
                        }
                    }
                    List<string> errorList = new List<string>();
                    // Every row is checked before anything is reported, so one run lists all bad
                    // lines together rather than stopping at the first.
                    while (csv.Read())
                    {
                        lineCount++;
                        List<string> currentRow = new List<string>();
                        foreach (string headerColumn in headerRow)
                        {
                            // Reads cells by header name in header order, so currentRow lines up
                            // with the indexes stored in lineDict.
                            string currentColumn = csv.GetField<string>(headerColumn)!;
                            currentRow.Add(currentColumn);
                        }
                        {
                            //NEW WAY TO CHECK FOR CSV VALIDITY
                            string[] row = currentRow.ToArray();
                            if (row.Length != lineDict.Count())
                            {
                                errorList.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineCount));
                            }
                            else if (string.IsNullOrWhiteSpace(row[lineDict["Position"]]))
                            {
                                // A blank Position or RaceClassName records an error and skips the
                                // row without parsing its other cells.
                                errorList.Add(string.Format("Line {0} is missing a value for Position.", lineCount));
                            }
                            else if (string.IsNullOrWhiteSpace(row[lineDict["RaceClassName"]]))
                            {
                                errorList.Add(string.Format("Line {0} is missing a value for RaceClassName.", lineCount));
                            }
                            else
                            {
                                SeedingImport rowToAdd = new SeedingImport();
                                if (lineDict.ContainsKey("Position"))
                                {
                                    // Position must parse as a whole number after trimming. For
                                    // example, " 3 " becomes 3, while "3rd" adds an error and
                                    // continue moves on to the next record.
                                    if (!long.TryParse(row[lineDict["Position"]].Trim(), out long result))
                                    {
                                        errorList.Add(string.Format("Line {0} invalid Position {1}", lineCount, row[lineDict["Position"]].Trim()));
                                        continue;
                                    }
                                    rowToAdd.Position = result;
                                }
                                // Blank PGID or CalneVoPilotID cells leave the property null,
                                // which skips that matching step instead of raising an error.
                                if (lineDict.ContainsKey("PGID") && !string.IsNullOrWhiteSpace(row[lineDict["PGID"]].Trim()))
                                {
                                    // Only a non-blank PGID is parsed, and a non-numeric value
                                    // rejects the row instead of falling back to the other keys.
                                    if (!long.TryParse(row[lineDict["PGID"]].Trim(), out long result))
                                    {
                                        errorList.Add(string.Format("Line {0} invalid PGID {1}", lineCount, row[lineDict["PGID"]].Trim()));
                                        continue;
                                    }
                                    rowToAdd.PGID = result;
                                }
                                if (lineDict.ContainsKey("CalneVoPilotID") && !string.IsNullOrWhiteSpace(row[lineDict["CalneVoPilotID"]].Trim()))
                                {
                                    if (!long.TryParse(row[lineDict["CalneVoPilotID"]].Trim(), out long result))
                                    {
                                        errorList.Add(string.Format("Line {0} invalid CalneVoPilotID {1}", lineCount, row[lineDict["CalneVoPilotID"]].Trim()));
                                        continue;
                                    }
                                    rowToAdd.CalneVoPilotID = result;
                                }
                                // Name cells are trimmed but compared below with exact,
                                // case-sensitive equality, so "smith" will not match "Smith".
                                if (lineDict.ContainsKey("FirstName"))
                                {
                                    rowToAdd.FirstName = row[lineDict["FirstName"]].Trim();
                                }
                                if (lineDict.ContainsKey("LastName"))
                                {
                                    rowToAdd.LastName = row[lineDict["LastName"]].Trim();
                                }
                                if (lineDict.ContainsKey("RaceClassName"))
                                {
                                    rowToAdd.RaceClassName = row[lineDict["RaceClassName"]].Trim();
                                }
                                if (lineDict.ContainsKey("Result"))
                                {
                                    rowToAdd.Result = row[lineDict["Result"]].Trim();
                                }
                                //Use RaceClassName to determine RaceClassLID
                                RaceClass? raceClass = raceClasses.Where(x => x.Name == rowToAdd.RaceClassName).FirstOrDefault();
                                // The class is found by exact name among classes that have
                                // registrations in this event. When several share a name,
                                // FirstOrDefault takes the first in list order.
                                if (raceClass == null)
                                {
                                    errorList.Add(string.Format("Line {0} RaceClassName {1} doesn't match any registration classes in the event", lineCount, row[lineDict["RaceClassName"]].Trim()));
                                    continue;
                                }
                                rowToAdd.RaceClassLID = raceClass.LID;

                                // Pilots are matched by PGID first, then CalneVoPilotID, then
                                // first and last name. A later key is tried only when the earlier
                                // ones found nothing. A PGID that matches no pilot registered in
                                // this class is not an error, because the row simply falls through
                                // to the next key.
                                Driver? driverToAdd = null;
                                //Use PGID to determine DriverLID
                                if (rowToAdd.PGID != null)
                                {
                                    // A pilot counts only if registered in the row's resolved
                                    // class. When several drivers with this PGID qualify, the loop
                                    // keeps overwriting, so the last one in the list wins; the
                                    // same holds for the two fallbacks below.
                                    List<Driver> driverListMatchingPGID = drivers.Where(x => x.PGID == rowToAdd.PGID).ToList();
                                    foreach (Driver driverMatchingPGID in driverListMatchingPGID)
                                    {
                                        if (eventRegistrations.Where(x => x.DriverLID == driverMatchingPGID.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault() != null)
                                        {
                                            driverToAdd = driverMatchingPGID;
                                        }
                                    }
                                }
                                //Use CalneVoPilotID to determine DriverLID
                                if (driverToAdd == null)
                                {
                                    if (rowToAdd.CalneVoPilotID != null)
                                    {
                                        List<Driver> driverListMatchingCalneVoPilotID = drivers.Where(x => x.CalneVoPilotID == rowToAdd.CalneVoPilotID).ToList();
                                        foreach (Driver driverMatchingCalneVoPilotID in driverListMatchingCalneVoPilotID)
                                        {
                                            if (eventRegistrations.Where(x => x.DriverLID == driverMatchingCalneVoPilotID.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault() != null)
                                            {
                                                driverToAdd = driverMatchingCalneVoPilotID;
                                            }
                                        }
                                    }
                                }
                                //Use FirstName and LastName to determine DriverLID
                                if (driverToAdd == null)
                                {
                                    List<Driver> driverListMatchingName = drivers.Where(x => x.FirstName == rowToAdd.FirstName && x.LastName == rowToAdd.LastName).ToList();
                                    foreach (Driver driverMatchingName in driverListMatchingName)
                                    {
                                        if (eventRegistrations.Where(x => x.DriverLID == driverMatchingName.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault() != null)
                                        {
                                            driverToAdd = driverMatchingName;
                                        }
                                    }
                                }
                                if (driverToAdd == null)
                                {
                                    // The second placeholder is filled from
                                    // DisplayHelper.DriverDisplay with three false flags rather
                                    // than from the row's own values.
                                    errorList.Add(string.Format("Line {0} {1} doesn't match a registration in the event for class {2}", lineCount, DisplayHelper.DriverDisplay(false, false, false), row[lineDict["RaceClassName"]].Trim()));
                                    continue;
                                }

                                // DriverLID is set only after a registration in the resolved class
                                // was found, so the pair written here always belongs to one
                                // registration.
                                rowToAdd.DriverLID = driverToAdd.LID;
                                // First cannot throw here because the matching step above already
                                // found a registration with this driver and class.
                                rowToAdd.EventRegistrationLID = eventRegistrations.Where(x => x.RaceClassLID == raceClass.LID && x.DriverLID == driverToAdd.LID).First().LID;
                                analysisResults.Add(rowToAdd);
                            }
                        }

                    }
                    // A single bad line also discards every valid row, and the user must correct
                    // the file and run the analysis again.
                    if (errorList.Count > 0)
                    {
                        string messageToShow = "The following passing records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;
                        foreach (string error in errorList)
                        {
                            messageToShow += error + Environment.NewLine;
                        }
                        // All collected errors are joined, one per line, into a single message.
                        ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", messageToShow);
                        return new List<SeedingImport>();
                    }
                }
                //Check for any duplicates
                if (analysisResults.GroupBy(x => x.EventRegistrationLID).Where(g => g.Count() > 1).Any())
                {
                    // Two rows resolving to the same event registration reject the whole import.
                    // Repeated Position values are not checked, and both rows are kept.
                    ScoringEngineGlobal.ShowErrorMessage("Analyze Seeding Import", "A duplicate was detected in your import and can not continue.");
                    return new List<SeedingImport>();
                }
                // OrderBy is stable, so rows with equal Position keep their file order.
                analysisResults = analysisResults.OrderBy(x => x.Position).ToList();
                return analysisResults;
            }
            catch (IOException error)
            {
                // I/O failures, such as a file that cannot be opened, show the exception's own
                // message text.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Seeding Import", error.Message);
                return new List<SeedingImport>();
            }
            catch
            {
                // Any other exception, such as the duplicate-header error from Add, is reduced to
                // this generic message and an empty list.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Seeding Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return new List<SeedingImport>();
            }

        }
    }
}
