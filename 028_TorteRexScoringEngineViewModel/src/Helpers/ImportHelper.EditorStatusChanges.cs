/*
 * Applies disqualified, did-not-start and did-not-finish flags from a comma-separated file to race
 * entries matched by their Number. The file is read twice. The first pass checks the headers and
 * every data row and collects all row errors. Only if nothing failed does the second pass reopen
 * the file and set the flags, so a file that fails validation changes no entry. Errors are shown
 * through ScoringEngineGlobal.ShowErrorMessage and reported as a false return instead of being
 * thrown.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// This method determines if the import is valid based upon required columns and data.  If the import is valid then the
        /// statuses are set for the EditorRaceEntryViewModels.
        /// If the import is invalid then an error message is displayed.
        /// </summary>
        /// <param name="filePath">Import file path</param>
        /// <param name="editorRaceEntryViewModels">List of driver information for analysis</param>
        /// <returns>Returns whether or not the analysis was successful or not</returns>
        public static bool AddStatusChangesFromImport(string filePath, List<EditorRaceEntryViewModel> editorRaceEntryViewModels)
        {
            // Any exception from either pass ends in one of the two catch blocks at the bottom,
            // which show a message and return false.
            try
            {
                Dictionary<string, int> headerDictionary = new Dictionary<string, int>();

                using (StreamReader streamReader = new StreamReader(File.OpenRead(filePath)))
                {
                    // Parsing uses the application's shared culture with a comma delimiter; the
                    // second pass builds the same configuration so both passes see the same
                    // columns.
                    CsvHelper.Configuration.CsvConfiguration csvConfiguration = new CsvHelper.Configuration.CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    csvConfiguration.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(streamReader, csvConfiguration))
                    {
                        Int32 lineCount = 1;
                        string[] headers;
                        List<string> validationErrorList = new List<string>();

                        // Read first row so the headers can be evaluated
                        csvReader.Read();
                        // ReadHeader takes the row just read as the header; HeaderRecord then
                        // lists the names in column order, which the loop below maps to indexes.
                        csvReader.ReadHeader();

                        // Store off the header names
                        headers = csvReader.HeaderRecord;

                        // Create a dictionary based upon the header names
                        Int32 index = 0;
                        foreach (string header in headers)
                        {
                            // A header name that appears twice in the file makes Add throw, which
                            // lands in the general catch with its generic message.
                            headerDictionary.Add(header, index);
                            index++;
                        }

                        // Verify Required Headings are in the import file
                        if (!headerDictionary.ContainsKey("Number"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", String.Format("The header row is missing a Number column.  Add the first row headings back into the file and try again."));
                            return false;
                        }

                        // Verify no headers have non-standard column names
                        foreach (string header in headerDictionary.Keys)
                        {
                            // Header names are matched exactly, including case, so 'number' or
                            // 'IsDQ' stops the import; only Number is mandatory, and each of the
                            // three flag columns may be left out.
                            if (header != "Number" && header != "IsDisqualified" && header != "IsDidNotStart" && header != "IsDidNotFinish")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", String.Format("An unknown header column name of '{0}' was found.  Unable to continue.", header));
                                return false;
                            }
                        }

                        // Go to the next line
                        lineCount++;

                        // Verify all import file data is valid
                        for (; csvReader.Read(); lineCount++)
                        {
                            // Fields are fetched by header name in header order, so values lines
                            // up with the indexes stored in headerDictionary.
                            List<string> line = new List<string>();

                            foreach (string header in headers)
                            {
                                string field = csvReader.GetField<string>(header);
                                line.Add(field);
                            }

                            string[] values = line.ToArray();

                            // Verify you have same amount of columns in each row
                            if (values.Length != headerDictionary.Count())
                            {
                                validationErrorList.Add(String.Format("Line {0} does not have the same amount of columns as the header.", lineCount));
                                continue;
                            }

                            // Verify # is present & valid (REQUIRED)
                            if (String.IsNullOrWhiteSpace(values[headerDictionary["Number"]]))
                            {
                                validationErrorList.Add(String.Format("Line {0} is missing a required value for Number.", lineCount));
                                continue;
                            }

                            // Verify driver can be found
                            if (!editorRaceEntryViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).Any())
                            {
                                // Numbers are compared upper-cased on both sides, so '12a' matches
                                // an entry numbered '12A'; the message shows the trimmed value.
                                validationErrorList.Add(String.Format("Line {0} not found Number {1}", lineCount, values[headerDictionary["Number"]].Trim()));
                                continue;
                            }

                            // Verify DQ is a boolean value
                            bool disqualified;
                            if (headerDictionary.ContainsKey("IsDisqualified"))
                            {
                                if (!bool.TryParse(values[headerDictionary["IsDisqualified"]].Trim(), out disqualified))
                                {
                                    validationErrorList.Add(String.Format("Line {0} invalid IsDisqualified {1}", lineCount, values[headerDictionary["IsDisqualified"]].Trim()));
                                    continue;
                                }

                            }

                            // Verify existing DNS is a boolean value
                            bool didNotStart;
                            if (headerDictionary.ContainsKey("IsDidNotStart"))
                            {
                                if (!bool.TryParse(values[headerDictionary["IsDidNotStart"]].Trim(), out didNotStart))
                                {
                                    // The other flag checks follow the same rule; a row stops at
                                    // its first failing check, so each row adds at most one error.
                                    validationErrorList.Add(String.Format("Line {0} invalid IsDidNotStart {1}", lineCount, values[headerDictionary["IsDidNotStart"]].Trim()));
                                    continue;
                                }
                            }

                            // Verify existing DNF is a boolean value
                            bool didNotFinish;
                            if (headerDictionary.ContainsKey("IsDidNotFinish"))
                            {
                                if (!bool.TryParse(values[headerDictionary["IsDidNotFinish"]].Trim(), out didNotFinish))
                                {
                                    validationErrorList.Add(String.Format("Line {0} invalid IsDidNotFinish {1}", lineCount, values[headerDictionary["IsDidNotFinish"]].Trim()));
                                    continue;
                                }
                            }

                        }

                        if (validationErrorList.Count > 0)
                        {
                            // All collected errors are joined into one message, one per line, so
                            // the user can fix every bad row in one go.
                            string message = "The following status records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;
                            foreach (string they in validationErrorList)
                            {
                                message += they + Environment.NewLine;
                            }
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Status Import", message);
                            return false;
                        }

                    }
                }

                // The dictionary is rebuilt for the second pass because adding the same header
                // names again would throw.
                headerDictionary = new Dictionary<string, int>();

                // Reopening the file restarts reading at the header; this pass relies on the first
                // pass's checks and does no validation of its own.
                using (StreamReader streamReader = new StreamReader(File.OpenRead(filePath)))
                {
                    CsvHelper.Configuration.CsvConfiguration csvConfiguration = new CsvHelper.Configuration.CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    csvConfiguration.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(streamReader, csvConfiguration))
                    {

                        string[] headers;

                        // Read first row so the headers can be evaluated
                        csvReader.Read();
                        csvReader.ReadHeader();

                        // Store off the header names
                        headers = csvReader.HeaderRecord;

                        // Create a dictionary based upon the header names
                        Int32 index = 0;
                        foreach (string header in headers)
                        {
                            headerDictionary.Add(header, index);
                            index++;
                        }

                        // Rows that repeat a Number are applied in file order, so for each column
                        // they share, the later row's value is the one that remains.
                        while (csvReader.Read())
                        {
                            List<string> line = new List<string>();
                            // The First lookup below cannot come up empty, because pass one
                            // rejected rows whose Number matched no entry; if several entries
                            // share a Number, only the first one in the list is updated.
                            EditorRaceEntryViewModel editorRaceEntryViewModel;

                            foreach (string header in headers)
                            {
                                string field = csvReader.GetField<string>(header);
                                line.Add(field);
                            }

                            string[] values = line.ToArray();

                            // Find editorRaceEntryViewModel
                            editorRaceEntryViewModel = editorRaceEntryViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).First();

                            // Set DQ/DNS/DNF
                            if (headerDictionary.ContainsKey("IsDisqualified"))
                            {
                                // A column missing from the header leaves that property unchanged,
                                // while a present column overwrites it, so false in the file
                                // clears a flag that was already set.
                                bool disqualified;
                                bool.TryParse(values[headerDictionary["IsDisqualified"]].Trim(), out disqualified);
                                editorRaceEntryViewModel.IsDisqualified = disqualified;
                            }

                            if (headerDictionary.ContainsKey("IsDidNotStart"))
                            {
                                bool didNotStart;
                                bool.TryParse(values[headerDictionary["IsDidNotStart"]].Trim(), out didNotStart);
                                editorRaceEntryViewModel.IsDidNotStart = didNotStart;
                            }

                            if (headerDictionary.ContainsKey("IsDidNotFinish"))
                            {
                                bool didNotFinish;
                                bool.TryParse(values[headerDictionary["IsDidNotFinish"]].Trim(), out didNotFinish);
                                editorRaceEntryViewModel.IsDidNotFinish = didNotFinish;
                            }

                        }
                    }
                }

                // Reached only after pass one found no errors and every row of pass two was
                // applied.
                return true;
            }
            catch (IOException ex)
            {
                // Handle IO Exception
                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", ex.Message);

                // The IOException's own message, shown above, covers a missing or locked file,
                // since FileNotFoundException derives from IOException.
                return false;
            }
            catch
            {
                // Handle Other Exception
                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");

                // Every other failure, such as a repeated header name or an error raised by the
                // CSV reader, gets this generic message.
                return false;
            }
        }
    }
}
