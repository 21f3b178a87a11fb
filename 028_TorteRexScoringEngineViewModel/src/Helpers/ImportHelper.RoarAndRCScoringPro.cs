/*
 * Reads a driver list from one of two external formats, a pipe-delimited text file or an XML file
 * of Class and Driver elements, and turns it into driver import view models for review. Each
 * analyze method validates in stages: it collects every problem found in a stage into one message,
 * shows it through ScoringEngineGlobal.ShowErrorMessage and stops before any driver is added.
 * Class names are resolved to active race classes through ScoringEngineGlobal.DataManager. When an
 * event ID is given, a class only counts if it has a setting in that event. The summary method
 * then counts a finished import list per race class.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        #region Public Methods

        /// <summary>
        /// Each line must hold at least seven pipe-separated fields in order: last name, first
        /// name, class, transponder and three frequencies. A shorter line makes the field indexer
        /// throw, and the general catch below reports it as a format error. Every row starts with
        /// the paid flag passed in as isPaidAssumed.
        /// </summary>
        public static List<ImportHelperDriverImportViewModel> AnalyzeROARImport(string filePath, long? eventLID, bool isPaidAssumed)
        {
            // Every exit returns this list, so a caller always gets a list rather than null, and
            // it holds no drivers when a validation stage stops the import.
            var driversToLoad = new List<ImportHelperDriverImportViewModel>();
            var rows = new List<ROARDriverImport>();
            var classes = new List<GenericClassImport>();
            try
            {
                rows = new List<ROARDriverImport>();
                classes = new List<GenericClassImport>();
                using (var reader = new System.IO.StreamReader(System.IO.File.OpenRead(filePath)))
                {
                    // The file has no header record, so every line, including the first, is read
                    // as a driver row. Values are trimmed as they are read, so the later length
                    // checks measure trimmed text.
                    var csvConfig = new CsvConfiguration(ScoringEngineGlobal.CultureInfo) { Delimiter = "|", HasHeaderRecord = false, };
                    using (var csvFile = new CsvReader(reader, csvConfig))
                    {
                        int rowNumber = 1;
                        while (csvFile.Read())
                        {
                            var newRecord = new ROARDriverImport
                            {
                                LastName = csvFile[0].Trim(),
                                FirstName = csvFile[1].Trim(),
                                ClassName = csvFile[2].Trim(),
                                TransponderNumber = csvFile[3].Trim(),
                                Frequency1 = csvFile[4].Trim(),
                                Frequency2 = csvFile[5].Trim(),
                                Frequency3 = csvFile[6].Trim(),
                                IsPaid = isPaidAssumed
                            };
                            rows.Add(newRecord);
                            rowNumber++;
                        }

                        var invalidMessages = new List<string>();
                        rowNumber = 2;
                        // Each row reports at most one problem, the first that fails in the order
                        // last name, first name, class name. Null and blank values both count as
                        // missing. For example, a 26-character last name yields only the "greater
                        // than 25" message, even if the class name is also blank.
                        foreach (var row in rows)
                        {
                            if (row.LastName is null)
                            {
                                invalidMessages.Add("Last name missing on line " + rowNumber + ".");
                            }
                            else if (string.IsNullOrEmpty(row.LastName.Trim()))
                            {
                                invalidMessages.Add("Last name missing on line " + rowNumber + ".");
                            }
                            else if (row.LastName.Length > 25)
                            {
                                invalidMessages.Add("Last name on line " + rowNumber + " is greater than 25 characters.");
                            }
                            else if (row.FirstName is null)
                            {
                                invalidMessages.Add("First name missing on line " + rowNumber + ".");
                            }
                            else if (string.IsNullOrEmpty(row.FirstName.Trim()))
                            {
                                invalidMessages.Add("First name missing on line " + rowNumber + ".");
                            }
                            else if (row.FirstName.Length > 25)
                            {
                                invalidMessages.Add("First name on line " + rowNumber + " is greater than 25 characters.");
                            }
                            else if (row.ClassName is null)
                            {
                                invalidMessages.Add("Class name missing on line " + rowNumber + ".");
                            }
                            else if (string.IsNullOrEmpty(row.ClassName.Trim()))
                            {
                                invalidMessages.Add("Class name missing on line " + rowNumber + ".");
                            }
                            else if (row.ClassName.Length > 75)
                            {
                                invalidMessages.Add("Class name on line " + rowNumber + " is greater than 75 characters.");
                            }

                            rowNumber++;
                        }

                        // All row problems are shown together in one message, and the import stops
                        // before any class lookup is made.
                        if (invalidMessages.Count > 0)
                        {
                            var msg = "The following rows has invalid lengths of data.  Edit them and then try again:" + Environment.NewLine;
                            foreach (var invalidMessage in invalidMessages)
                            {
                                msg = msg + invalidMessage + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", msg);
                            return driversToLoad;
                        }

                        // Capitalization runs after the length checks and before the driver match
                        // in the final loop, so existing drivers are looked up by the adjusted
                        // names.
                        if (ScoringEngineGlobal.ApplySmartCapitalization)
                        {
                            foreach (var row in rows)
                            {
                                row.FirstName = DisplayHelper.ApplySmartCapitalization(row.FirstName);
                                row.LastName = DisplayHelper.ApplySmartCapitalization(row.LastName);
                            }
                        }

                        // Distinct uses the default string comparison, which is case-sensitive, so
                        // "Stock" and "stock" become two class entries and each is looked up
                        // separately.
                        foreach (var distinctClassName in rows.Select(x => x.ClassName).Distinct().ToList())
                        {
                            var classImport = new GenericClassImport();
                            classImport.Name = distinctClassName;
                            classes.Add(classImport);
                        }

                        // Loop through the imported classes and see if they exist in TorteRex by the name they will have
                        var invalidClassMessages = new List<string>();
                        // For each imported class name, the active race classes with that name are
                        // tried in the order returned. With an event ID, the first one that has a
                        // setting in that event wins. Without one, the first non-null one wins. A
                        // name with no acceptable candidate is listed as missing.
                        foreach (var c in classes)
                        {
                            bool foundMatchingName = false;
                            var possibleClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByNameActive(c.Name);
                            foreach (var raceClass in possibleClasses)
                            {
                                if (eventLID.HasValue)
                                {
                                    // is this class in the event passed into this method
                                    if (ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventLID.Value, raceClass?.LID ?? 0) == null)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        c.RaceClassLID = raceClass.LID;
                                        foundMatchingName = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (raceClass is not null)
                                    {
                                        c.RaceClassLID = raceClass.LID;
                                        foundMatchingName = true;
                                        break;
                                    }
                                }
                            }

                            if (!foundMatchingName)
                            {
                                invalidClassMessages.Add(c.Name);
                            }
                        }

                        // Every unresolved class name is listed in one message. The import stops
                        // here, so no class is left without a RaceClassLID in the later steps.
                        if (invalidClassMessages.Count > 0)
                        {
                            var msg = "The following classes in the import were not found in TorteRex.  Create them and try again:" + Environment.NewLine;
                            foreach (var missingClass in invalidClassMessages)
                            {
                                msg = msg + missingClass + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", msg);
                            return driversToLoad;
                        }

                        // Loop through the imported classes and see if they exist in the event that was passed into this method
                        var invalidClassInEventMessages = new List<string>();
                        // This step runs only when an event ID is given. It checks each resolved
                        // RaceClassLID against the event's full list of class settings and lists
                        // by name every class that has no setting there.
                        if (eventLID != null)
                        {
                            var classSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID.Value);
                            foreach (var c in classes)
                            {
                                // is there an event race setting with the raceclasslid?
                                var setting = classSettings.Where(x => x.RaceClassLID == c.RaceClassLID).FirstOrDefault();
                                if (setting is null)
                                {
                                    invalidClassInEventMessages.Add(c.Name);
                                }
                            }

                            if (invalidClassInEventMessages.Count > 0)
                            {
                                var msg = "The following classes in the import are not currently in the event.  Please add them to the event and then try again:" + Environment.NewLine;
                                foreach (var missingClass in invalidClassInEventMessages)
                                {
                                    msg = msg + missingClass + Environment.NewLine;
                                }

                                ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", msg);
                                return driversToLoad;
                            }
                        }

                        // Run some validation checks against the drivers being imported
                        var invalidDriverMessages = new List<string>();
                        // Blank transponders are allowed and skipped. The four placeholder values
                        // are cleared to empty, so those drivers are imported without a
                        // transponder. Any other value must parse as a long from 1000000 to
                        // 9999999. For example, "1234567" passes, while "123456", "12345678" and
                        // "12A4567" are each listed with the driver's name.
                        foreach (var row in rows)
                        {
                            if (!string.IsNullOrEmpty(row.TransponderNumber))
                            {
                                // remove the four known invalid transponders
                                if (row.TransponderNumber == "0" || row.TransponderNumber == "0000000" || row.TransponderNumber == "xxxxxxx" || row.TransponderNumber == "unknown")
                                {
                                    row.TransponderNumber = string.Empty;
                                    continue;
                                }

                                // Transponders have to be a number
                                // That number will almost always to contained to a range but it is not guaranteed in the syntax that we know at the moment
                                // For headcount until more ranges are identified we are going to partition them here
                                if (!long.TryParse(row.TransponderNumber, out long transponder))
                                {
                                    invalidDriverMessages.Add(row.FirstName + ' ' + row.LastName + ": " + row.TransponderNumber);
                                    continue;
                                }
                                else if (transponder < 1000000 || transponder > 9999999)
                                {
                                    invalidDriverMessages.Add(row.FirstName + ' ' + row.LastName + ": " + row.TransponderNumber);
                                    continue;
                                }
                            }
                        }

                        if (invalidDriverMessages.Count > 0)
                        {
                            var msg = "The following drivers have invalid transponders and/or car IDs.  Please correct these drivers and then try again:" + Environment.NewLine;
                            foreach (var invalidDriver in invalidDriverMessages)
                            {
                                msg = msg + invalidDriver + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", msg);
                            return driversToLoad;
                        }

                        foreach (var row in rows)
                        {
                            // A row with all three frequency columns blank gets "2.4 Ghz" in the
                            // first column. A row with any frequency filled is left as it is.
                            if (string.IsNullOrWhiteSpace(row.Frequency1) && string.IsNullOrWhiteSpace(row.Frequency2) && string.IsNullOrWhiteSpace(row.Frequency3))
                            {
                                // assume a default
                                row.Frequency1 = "2.4 Ghz";
                            }
                        }

                        // Set the display list
                        foreach (var row in rows)
                        {
                            var newRecord = new ImportHelperDriverImportViewModel();
                            newRecord.FirstName = row.FirstName;
                            newRecord.LastName = row.LastName;
                            var matchingDriver = ScoringEngineGlobal.DataManager.GetDriverActiveByFirstNameLastNameCaseInsensitive(newRecord.FirstName, newRecord.LastName);
                            if (matchingDriver != null)
                            {
                                newRecord.DriverLID = matchingDriver.LID; // we need this LID to preselect the driver in the dialog select box
                                newRecord.IsDriverDuplicate = true;       // this flags whether to show this driver in the drop box combobox
                            }

                            // the more complicated set
                            var classImport = classes.Where(x => x.Name == row.ClassName).First();
                            newRecord.RaceClassName = classImport.Name; // would use RaceClass.DisplayName here if we knew the event that the import was coming into
                            newRecord.RaceClassLID = classImport.RaceClassLID;

                            newRecord.IsPaid = row.IsPaid;

                            if (!string.IsNullOrEmpty(row.TransponderNumber))
                            {
                                // Parse cannot throw here: any non-empty value left at this point
                                // passed the seven-digit range check above.
                                newRecord.TransponderNumber = long.Parse(row.TransponderNumber);
                            }

                            driversToLoad.Add(newRecord);
                        }
                        return driversToLoad;
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                // File access problems show the system's own message. Any other exception gets the
                // generic format message below. Both then fall through to return the list.
                ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", ex.Message);
            }
            catch
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze ROAR Import", "An error occurred loading your import file.  Please verify the document is available and in the proper format and try again.");
            }

            return driversToLoad;
        }

        /// <summary>
        /// Analyze an xml document and present the information for review.
        /// </summary>
        public static List<ImportHelperDriverImportViewModel> AnalyzeRCScoringProImport(string filePath, long? eventLID, bool isPaidAssumed)
        {
            // Loading errors are handled on their own, so parsing never starts on a file that
            // could not be read or is not well-formed XML.
            var driversToLoad = new List<ImportHelperDriverImportViewModel>();
            var xDoc = new XmlDocument();
            try
            {
                xDoc.Load(filePath);
            }
            catch (System.IO.IOException ex)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", ex.Message);
                return driversToLoad;
            }
            catch
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", "An error occurred loading your import file.  Please verify the document is available and in the proper format and try again.");
                return driversToLoad;
            }

            var rows1 = new List<RCSPClassImport>();
            var rows2 = new List<RCSPDriverImport>();
            // Every Class element must carry a name and a numeric classID attribute. A missing
            // attribute or a non-numeric ID throws, and the element text and the exception are
            // shown before the import stops. Each class row gets isPaidAssumed, and each driver
            // later takes its paid flag from its class.
            foreach (XmlElement e in xDoc.GetElementsByTagName("Class"))
            {
                try
                {
                    var row1 = new RCSPClassImport();
                    row1.name = e.Attributes["name"].Value.ToString();
                    row1.classID = int.Parse(e.Attributes["classID"].Value);
                    row1.IsPaid = isPaidAssumed;
                    rows1.Add(row1);
                }
                catch (System.Exception ex)
                {
                    ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", "Unable to read:" + e.ToString() + Environment.NewLine + ex.ToString());
                    return driversToLoad;
                }
            }

            // Validate the Classes File
            var invalidClassMessages = new List<string>();
            // This uses the same rule as the text import, with each Class element checked on its
            // own. Two elements with the same name both resolve to the same TorteRex race class,
            // and both are listed if it is not found.
            foreach (var row1 in rows1)
            {
                bool foundMatchingName = false;
                var possibleClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByNameActive(row1.name);
                foreach (var raceClass in possibleClasses)
                {
                    if (eventLID.HasValue)
                    {
                        // is this class in the event passed into this method
                        if (ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventLID.Value, raceClass?.LID ?? 0) == null)
                        {
                            continue;
                        }
                        else
                        {
                            row1.TorteRexLID = raceClass.LID;
                            foundMatchingName = true;
                            break;
                        }
                    }
                    else
                    {
                        if (raceClass is not null)
                        {
                            row1.TorteRexLID = raceClass.LID;
                            foundMatchingName = true;
                            break;
                        }
                    }
                }

                if (!foundMatchingName)
                {
                    invalidClassMessages.Add(row1.name);
                }
            }

            if (invalidClassMessages.Count > 0)
            {
                var msg = "The following classes in the import were not found in TorteRex.  Create them and try again:" + Environment.NewLine;
                foreach (var missingClass in invalidClassMessages)
                {
                    msg = msg + missingClass + Environment.NewLine;
                }

                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", msg);
                return driversToLoad;
            }

            // Loop through the imported classes and see if they exist in the event that was passed into this method
            var invalidClassInEventMessages = new List<string>();
            // This step runs only with an event ID. It lists each Class element whose resolved
            // TorteRexLID has no setting in the event's class settings.
            if (eventLID.HasValue)
            {
                var classSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID.Value);
                foreach (var c in rows1)
                {
                    // is there an event race setting with the raceclasslid?
                    var setting = classSettings.Where(x => x.RaceClassLID == c.TorteRexLID).FirstOrDefault();
                    if (setting is null)
                    {
                        invalidClassInEventMessages.Add(c.name);
                    }
                }

                if (invalidClassInEventMessages.Count > 0)
                {
                    var msg = "The following classes in the import are not currently in the event.  Please add them to the event and then try again:" + Environment.NewLine;
                    foreach (var missingClass in invalidClassInEventMessages)
                    {
                        msg = msg + missingClass + Environment.NewLine;
                    }

                    ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", msg);
                    return driversToLoad;
                }
            }

            // Validate the Drivers File
            foreach (XmlElement e in xDoc.GetElementsByTagName("Driver"))
            {
                try
                {
                    var row2 = new RCSPDriverImport();
                    row2.name = e.Attributes["name"].Value.ToString();
                    row2.classID = int.Parse(e.Attributes["classID"].Value);
                    row2.DriverID = int.Parse(e.Attributes["DriverID"].Value);

                    long transponderInput = 0;
                    if (long.TryParse(e.Attributes["transponder"].Value, out transponderInput))
                    {
                        row2.transponder = long.Parse(e.Attributes["transponder"].Value);
                    }
                    else
                    {
                        row2.transponder = null;
                    }
                    rows2.Add(row2);
                }
                catch
                {
                    ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", "Unable to read:" + e.ToString());
                    return driversToLoad;
                }
            }

            // Validate the Drivers File
            var invalidClassMessages2 = new List<string>();
            // Drivers are tied to classes by the numeric classID inside this file, not by name. A
            // driver whose classID matches no Class element is listed by name.
            foreach (var row2 in rows2)
            {
                if (rows1.Where(x => x.classID == row2.classID).FirstOrDefault() is null)
                {
                    invalidClassMessages2.Add(row2.name);
                }
            }

            if (invalidClassMessages2.Count > 0)
            {
                var msg = "The following drivers have an invalid classid that does match the a class in the import file.  Please correct these drivers and then try again:" + Environment.NewLine;
                foreach (var driver in invalidClassMessages2)
                {
                    msg = msg + driver + Environment.NewLine;
                }

                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", msg);
                return driversToLoad;
            }

            var driverTransponderInvalid = new List<string>();
            // Only numeric transponders reach this check, and each must lie in 1000000..9999999.
            // For example, 999999 and -5 are rejected, while a missing or non-numeric value was
            // already set to null and passes.
            foreach (var row2 in rows2)
            {
                if (row2.transponder != null)
                {
                    if (row2.transponder < 1000000 || row2.transponder > 9999999)
                    {
                        driverTransponderInvalid.Add(row2.name);
                    }
                }
            }

            if (driverTransponderInvalid.Count > 0)
            {
                var msg = "The following drivers have invalid transponders.  Please correct these drivers and then try again:" + Environment.NewLine;
                foreach (var driver in driverTransponderInvalid)
                {
                    msg = msg + driver + Environment.NewLine;
                }

                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", msg);
                return driversToLoad;
            }

            // Validate name splitting
            var badNames = new List<string>();
            // Without a comma, the name is split on spaces: the first token becomes the first
            // name, and the remaining non-empty tokens, joined by single spaces, become the last
            // name. For example, "John Van Dyke" gives John / Van Dyke. With a comma, the text
            // before the first comma becomes the last name and the rest becomes the first name.
            // For example, "Smith, John" gives John / Smith.
            foreach (var row2 in rows2)
            {
                try
                {
                    string[] nameSplit;
                    if (row2.name.IndexOf(',') == -1)
                    {
                        nameSplit = row2.name.Split(' ');
                        // A single word such as "Madonna" becomes the first name, and the last
                        // name is left blank, to be replaced with "-" below.
                        if (nameSplit.Length == 1)
                        {
                            row2.FirstName = nameSplit[0].Trim();
                            row2.LastName = " ";
                        }
                        else
                        {
                            row2.FirstName = nameSplit[0].Trim();
                            row2.LastName = " ";
                            for (int i = 1; i < nameSplit.Length; i++)
                            {
                                if (nameSplit[i] is not null && nameSplit[i] != string.Empty)
                                {
                                    row2.LastName = row2.LastName + " " + nameSplit[i];
                                }
                            }
                            row2.LastName = row2.LastName.Trim();
                        }
                    }
                    else
                    {
                        // last name is first because it had a comma
                        nameSplit = row2.name.Split(',');
                        if (nameSplit.Length == 1)
                        {
                            row2.FirstName = nameSplit[0].Trim();
                            row2.LastName = " ";
                        }
                        else
                        {
                            row2.LastName = nameSplit[0].Trim();
                            row2.FirstName = " ";
                            for (int i = 1; i < nameSplit.Length; i++)
                            {
                                if (nameSplit[i] is not null && nameSplit[i] != string.Empty)
                                {
                                    row2.FirstName = row2.FirstName + " " + nameSplit[i];
                                }
                            }
                            row2.FirstName = row2.FirstName.Trim();
                        }
                    }

                    // An empty half is replaced with "-" so that neither name is ever blank. For
                    // example, "Smith," splits into "Smith" and "", and gives first name "-" and
                    // last name "Smith". A leading space gives an empty first token, and the first
                    // name then becomes "-" too.
                    if (row2.FirstName.Trim() == string.Empty)
                    {
                        row2.FirstName = "-";
                    }

                    if (row2.LastName.Trim() == string.Empty)
                    {
                        row2.LastName = "-";
                    }
                }
                catch
                {
                    badNames.Add(row2.name);
                    continue;
                }
            }

            if (badNames.Count > 0)
            {
                var msg = "The following drivers could not have their names split between first and last name.  Please correct these drivers and then try again:" + Environment.NewLine;
                foreach (var driver in badNames)
                {
                    msg = msg + driver + Environment.NewLine;
                }

                ScoringEngineGlobal.ShowErrorMessage("Analyze RC Scoring Pro", msg);
                return driversToLoad;
            }

            // Set the display list
            foreach (var row2 in rows2)
            {
                var newRecord = new ImportHelperDriverImportViewModel();
                newRecord.FirstName = row2.FirstName;
                newRecord.LastName = row2.LastName;
                var matchingDriver = ScoringEngineGlobal.DataManager.GetDriverActiveByFirstNameLastNameCaseInsensitive(newRecord.FirstName, newRecord.LastName);
                if (matchingDriver != null)
                {
                    newRecord.DriverLID = matchingDriver.LID; // we need this LID to preselect the driver in the dialog select box
                    newRecord.IsDriverDuplicate = true;       // this flags whether to show this driver in the drop box combobox
                }

                // the more complicated set
                var rc = rows1.Where(x => x.classID == row2.classID).First();
                newRecord.RaceClassName = rc.name; // would use RaceClass.DisplayName here if we knew the event that the import was coming into
                newRecord.RaceClassLID = rc.TorteRexLID;

                newRecord.IsPaid = rc.IsPaid;

                newRecord.TransponderNumber = row2.transponder;

                // CarID is set to 0 only for drivers that have a transponder. Drivers without one
                // keep the view model's default CarID.
                if (newRecord.TransponderNumber != null)
                {
                    newRecord.CarID = 0;
                }

                driversToLoad.Add(newRecord);
            }

            return driversToLoad;
        }

        /// <summary>
        /// Builds one summary row for each distinct RaceClassLID, in the order of first appearance,
        /// with the race class name from DataManager and the number of imports in that class.
        /// totalEntries is the sum of those counts, which equals the number of imports. For
        /// example, three drivers in class 5 and two in class 8 give rows of 3 and 2 and a total of
        /// 5. Each LID must resolve through GetRaceClass, because its Name is read directly.
        /// </summary>
        public static void OutputEventSummaryInformation(
                List<ImportHelperDriverImportViewModel> imports,
                out ObservableCollection<EventRegistrationsEntrySummaryViewModel> classSummaries,
                out int totalEntries)
        {
            var uniqueRaceClassLIDs = imports.Select(x => x.RaceClassLID).ToList().Distinct().ToList();
            classSummaries = new ObservableCollection<EventRegistrationsEntrySummaryViewModel>();
            foreach (var uniqueRaceClassLID in uniqueRaceClassLIDs)
            {
                EventRegistrationsEntrySummaryViewModel row = new EventRegistrationsEntrySummaryViewModel();
                row.RaceClassName = ScoringEngineGlobal.DataManager.GetRaceClass(uniqueRaceClassLID).Name;
                row.RaceClassEntries = imports.Where(x => x.RaceClassLID == uniqueRaceClassLID).Count();
                classSummaries.Add(row);
            }
            totalEntries = 0;
            foreach (var row in classSummaries)
            {
                totalEntries = totalEntries + (int)row.RaceClassEntries;
            }
        }

        #endregion Public Methods
    }
}
