/*
 * Imports race adjustments and entry status flags from comma-separated files into lists of entry
 * view models, matching each data row to an entry by its Number. Every import method reads the
 * file twice. The first pass checks the header row and every data row, and gathers all row
 * problems into one message. Only if it found none does a second pass reopen the file and apply
 * the rows, so a file with any invalid row changes nothing. Each method returns true after
 * applying all rows, and false after reporting a problem through
 * ScoringEngineGlobal.ShowErrorMessage, including IO and other exceptions caught at its end.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ConstrainedExecution;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// Validates a race adjustment file and then applies it to live entries, calling
        /// AddRaceAdjustment once per data row. Columns may appear in any order, because every cell
        /// is read through the header-to-index map. All six known columns must be present and no
        /// other column is allowed. If any row fails a check, it returns false without touching any
        /// entry. A file with only a header row passes validation and returns true with no changes.
        /// </summary>
        public static bool AddRaceAdjustmentViewModelsFromImport(string filePath, List<RaceEntryLiveViewModel> raceEntryLiveViewModels)
        {
            // Both passes sit inside this try, so an exception in either one ends in the catch
            // blocks below and returns false. An exception during the second pass leaves the rows
            // applied before it in place.
            try
            {
                // Maps each header name to its zero-based column position; for example, a header
                // row starting "Notes,Number" gives Notes→0 and Number→1. The default comparer is
                // ordinal, so names must match exactly, including case. A duplicated header name
                // makes Add throw, and the general catch then reports it as a format error.
                Dictionary<string, int> headerDictionary = new();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    // Fields are split on commas only, and ScoringEngineGlobal.CultureInfo is
                    // passed to CsvHelper as the culture of the configuration.
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        int lineNumber = 0;

                        // Do work here on file...
                        csvReader.Read();
                        // Read must come before ReadHeader, which takes the current record as the
                        // header. HeaderRecord then holds the names in file order. If it were
                        // null, the null-forgiving loop would throw and the general catch would
                        // report the file as malformed.
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        // Every required column is checked before any data row is read. The first
                        // missing one stops the import with its own message. The checks run in the
                        // fixed order below, so a file missing several columns names only the
                        // first of them.
                        if (!headerDictionary.ContainsKey("Number"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a Number column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("AdjustmentType"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentType column.  Add the first row headings back into the file and try again.");
                            return false;
                        }
                        if (!headerDictionary.ContainsKey("AdjustmentFieldType"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentFieldType column.  Add the first row headings back into the file and try again.");
                            return false;
                        }
                        if (!headerDictionary.ContainsKey("AdjustmentLongValue"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentLongValue column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("AdjustmentDecimalValue"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentDecimalValue column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("Notes"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a Notes column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        //Validate that no invalid columns exist
                        foreach (string header in headerDictionary.Keys)
                        {
                            // Rejects any header outside the six known names. This catches extra
                            // columns, or a differently cased duplicate such as "notes" placed
                            // next to "Notes", which the required-name checks above let through.
                            if (header != "Number" &&
                                header != "AdjustmentType" &&
                                header != "AdjustmentFieldType" &&
                                header != "AdjustmentLongValue" &&
                                header != "AdjustmentDecimalValue" &&
                                header != "Notes")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", header));
                                return false;
                            }
                        }

                        lineNumber++;

                        // Collects one message per bad row, so all problems in the file are
                        // reported together instead of stopping at the first.
                        List<string> errors = new List<string>();

                        while (csvReader.Read())
                        {
                            lineNumber++;

                            List<string> valuesList = new();

                            // Cells are fetched by header name in header order, so values[i] lines
                            // up with the index stored for that name in headerDictionary.
                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            if (values.Length != headerDictionary.Count())
                            {
                                errors.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineNumber));
                                continue;
                            }

                            // Number, AdjustmentType, AdjustmentFieldType and AdjustmentLongValue
                            // must be non-blank, while AdjustmentDecimalValue and Notes may be
                            // empty. Each check continues to the next row, so only the first
                            // failing check of a row is recorded.
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["Number"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for Number.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentType"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentType.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentFieldType"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentFieldType.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentLongValue"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentLongValue.", lineNumber));
                                continue;
                            }

                            // Matches the entry by Number, ignoring letter case through ToUpper on
                            // both sides but without trimming. So "12a" finds an entry numbered
                            // "12A", but " 12" does not find "12". When several entries share a
                            // Number, the first one in list order is taken.
                            RaceEntryLiveViewModel? raceEntryLiveViewModel = raceEntryLiveViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).FirstOrDefault();

                            if (raceEntryLiveViewModel == null)
                            {
                                errors.Add(string.Format("Line {0} not found Number {1}", lineNumber, values[headerDictionary["Number"]].Trim()));
                                continue;
                            }

                            // Enum.IsDefined with a string accepts only an exact, case-sensitive
                            // member name. A numeric value, different casing or surrounding spaces
                            // in the cell are rejected here. This also keeps Enum.Parse in the
                            // second pass from throwing on the same cell.
                            if (!Enum.IsDefined(typeof(AdjustmentType), values[headerDictionary["AdjustmentType"]]))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentType {1}", lineNumber, values[headerDictionary["AdjustmentType"]].Trim()));
                                continue;
                            }

                            if (!Enum.IsDefined(typeof(AdjustmentFieldType), values[headerDictionary["AdjustmentFieldType"]]))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentFieldType {1}", lineNumber, values[headerDictionary["AdjustmentFieldType"]].Trim()));
                                continue;
                            }

                            // The long value is trimmed and parsed with the current culture's
                            // integer rules. For example, "-30" gives -30, while "1.5" or "30s" is
                            // reported as invalid.
                            if (!long.TryParse(values[headerDictionary["AdjustmentLongValue"]].Trim(), out long adjustmentLongValue))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentLongValue {1}", lineNumber, values[headerDictionary["AdjustmentLongValue"]].Trim()));
                                continue;
                            }

                            // The decimal is checked only when the cell is not blank; a blank cell
                            // later becomes null. It is parsed with the current culture's number
                            // rules, so "2.5" passes under a culture whose decimal separator is a
                            // period, while "abc" is reported.
                            if (!string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentDecimalValue"]]) && !decimal.TryParse(values[headerDictionary["AdjustmentDecimalValue"]].Trim(), out decimal adjustmentDecimalValue))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentDecimalValue {1}", lineNumber, values[headerDictionary["AdjustmentDecimalValue"]].Trim()));
                                continue;
                            }
                        }

                        // If any row failed, every collected message is joined one per line under
                        // a single heading and shown once. The method then returns before the
                        // second pass, so nothing is applied.
                        if (errors.Count > 0)
                        {
                            // Repeated string concatenation builds the message; each error line
                            // ends with Environment.NewLine.
                            string message = "The following race adjustment records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;

                            foreach (string eachMessage in errors)
                            {
                                message += eachMessage + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", message);
                            return false;
                        }
                    }
                }

                // Starts the second pass, which runs only when every row passed the first. That is
                // why it can use First, Enum.Parse and long.Parse without guards. The map is
                // rebuilt because the file is reopened and read again from its start.
                headerDictionary = new Dictionary<string, int>();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        // Not read in this pass; line numbers are needed only for validation
                        // messages.
                        int lineNumber = 1;

                        // Do work here on file...
                        csvReader.Read();
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        lineNumber++;

                        // Applies rows in file order, one adjustment per data row.
                        while (csvReader.Read())
                        {
                            List<string> valuesList = new();

                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            // For a row that passed the lookup in the first pass, First finds the
                            // same entry, because the same list and the same comparison are used.
                            RaceEntryLiveViewModel raceEntryLiveViewModel = raceEntryLiveViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).First();

                            // These parses receive the same untrimmed cell text that
                            // Enum.IsDefined accepted, so they resolve to the validated members.
                            AdjustmentType adjustmentType = Enum.Parse<AdjustmentType>(values[headerDictionary["AdjustmentType"]]);
                            AdjustmentFieldType adjustmentFieldType = Enum.Parse<AdjustmentFieldType>(values[headerDictionary["AdjustmentFieldType"]]);
                            long adjustmentLongValue = long.Parse(values[headerDictionary["AdjustmentLongValue"]].Trim());

                            // Stays null when the cell is blank, which keeps an absent decimal
                            // value distinct from an explicit 0.
                            decimal? adjustmentDecimalValue = null;
                            if (!string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentDecimalValue"]]))
                            {
                                adjustmentDecimalValue = decimal.Parse(values[headerDictionary["AdjustmentDecimalValue"]].Trim());
                            }

                            // Notes is passed as read, untrimmed and possibly empty. Each row adds
                            // its own adjustment, so two rows with the same Number give that entry
                            // two adjustments.
                            raceEntryLiveViewModel.AddRaceAdjustment(adjustmentType, adjustmentFieldType, adjustmentLongValue, adjustmentDecimalValue, values[headerDictionary["Notes"]]);
                        }
                    }
                }

                // Reached only after both passes finish: every row was valid and every row was
                // applied.
                return true;
            }
            catch (IOException ex)
            {
                // Covers IOException and its subclasses, such as a missing file or directory or a
                // file held open elsewhere; the exception's own message is shown.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustmnet Import", ex.Message);
                return false;
            }
            catch
            {
                // Any other exception, such as one from a duplicate header name or one thrown
                // while applying a row, gets a generic format message and returns false.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return false;
            }
        }

        /// <summary>
        /// Runs the same two-pass validation as AddRaceAdjustmentViewModelsFromImport, with the
        /// same six columns and the same per-row checks, but against editor entries. It applies
        /// each row by building an EditorRaceAdjustmentViewModel and appending it to that entry's
        /// RaceAdjustmentViewModels. If the header or any row is invalid, it returns false and
        /// changes nothing.
        /// </summary>
        public static bool AddEditorRaceAdjustmentViewModelsFromImport(string filePath, List<EditorRaceEntryViewModel> editorRaceEntryViewModels)
        {
            try
            {
                Dictionary<string, int> headerDictionary = new();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        // As in the live import, this becomes 1 for the header and numbers data
                        // rows from 2.
                        int lineNumber = 0;

                        // Do work here on file...
                        csvReader.Read();
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        // Missing required columns stop the import before any row is read; the
                        // first missing one in this order is the one reported.
                        if (!headerDictionary.ContainsKey("Number"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a Number column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("AdjustmentType"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentType column.  Add the first row headings back into the file and try again.");
                            return false;
                        }
                        if (!headerDictionary.ContainsKey("AdjustmentFieldType"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentFieldType column.  Add the first row headings back into the file and try again.");
                            return false;
                        }
                        if (!headerDictionary.ContainsKey("AdjustmentLongValue"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentLongValue column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("AdjustmentDecimalValue"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a AdjustmentDecimalValue column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        if (!headerDictionary.ContainsKey("Notes"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "The header row is missing a Notes column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        //Validate that no invalid columns exist
                        foreach (string header in headerDictionary.Keys)
                        {
                            // A header outside the six known names, compared case-sensitively,
                            // stops the import.
                            if (header != "Number" &&
                                header != "AdjustmentType" &&
                                header != "AdjustmentFieldType" &&
                                header != "AdjustmentLongValue" &&
                                header != "AdjustmentDecimalValue" &&
                                header != "Notes")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", header));
                                return false;
                            }
                        }

                        lineNumber++;

                        List<string> errors = new List<string>();

                        // Validation pass: each row is checked in full, and its first problem is
                        // recorded.
                        while (csvReader.Read())
                        {
                            lineNumber++;

                            List<string> valuesList = new();

                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            if (values.Length != headerDictionary.Count())
                            {
                                errors.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineNumber));
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(values[headerDictionary["Number"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for Number.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentType"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentType.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentFieldType"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentFieldType.", lineNumber));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentLongValue"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for AdjustmentLongValue.", lineNumber));
                                continue;
                            }

                            // Uses the same lookup rule as the application pass below:
                            // case-insensitive through ToUpper, untrimmed, first match wins.
                            // Keeping both predicates identical is what lets First in the second
                            // pass find the entry.
                            EditorRaceEntryViewModel? editorRaceEntryViewModel = editorRaceEntryViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).FirstOrDefault();

                            if (editorRaceEntryViewModel == null)
                            {
                                errors.Add(string.Format("Line {0} not found Number {1}", lineNumber, values[headerDictionary["Number"]].Trim()));
                                continue;
                            }

                            // Requires exact enum member names, so the later Enum.Parse calls on
                            // the same text succeed.
                            if (!Enum.IsDefined(typeof(AdjustmentType), values[headerDictionary["AdjustmentType"]]))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentType {1}", lineNumber, values[headerDictionary["AdjustmentType"]].Trim()));
                                continue;
                            }

                            if (!Enum.IsDefined(typeof(AdjustmentFieldType), values[headerDictionary["AdjustmentFieldType"]]))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentFieldType {1}", lineNumber, values[headerDictionary["AdjustmentFieldType"]].Trim()));
                                continue;
                            }

                            if (!long.TryParse(values[headerDictionary["AdjustmentLongValue"]].Trim(), out long adjustmentLongValue))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentLongValue {1}", lineNumber, values[headerDictionary["AdjustmentLongValue"]].Trim()));
                                continue;
                            }

                            // A blank decimal cell is allowed and later becomes null; non-blank
                            // text must parse under the current culture.
                            if (!string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentDecimalValue"]]) && !decimal.TryParse(values[headerDictionary["AdjustmentDecimalValue"]].Trim(), out decimal adjustmentDecimalValue))
                            {
                                errors.Add(string.Format("Line {0} invalid AdjustmentDecimalValue {1}", lineNumber, values[headerDictionary["AdjustmentDecimalValue"]].Trim()));
                                continue;
                            }
                        }

                        // Any recorded error blocks the whole file, so no editor entry receives an
                        // adjustment.
                        if (errors.Count > 0)
                        {
                            string message = "The following race adjustment records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;

                            foreach (string eachMessage in errors)
                            {
                                message += eachMessage + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", message);
                            return false;
                        }
                    }
                }

                // Application pass, reached only when no errors were collected.
                headerDictionary = new Dictionary<string, int>();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        int lineNumber = 1;

                        // Do work here on file...
                        csvReader.Read();
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        // Counts past the header; the value is not used further in this pass.
                        lineNumber++;

                        while (csvReader.Read())
                        {
                            List<string> valuesList = new();

                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            // Cannot miss for a validated row, because the same list and
                            // comparison were used in the first pass.
                            EditorRaceEntryViewModel editorRaceEntryViewModel = editorRaceEntryViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).First();

                            // These parses cannot fail here, because the first pass checked the
                            // same untrimmed cell values.
                            AdjustmentType adjustmentType = Enum.Parse<AdjustmentType>(values[headerDictionary["AdjustmentType"]]);
                            AdjustmentFieldType adjustmentFieldType = Enum.Parse<AdjustmentFieldType>(values[headerDictionary["AdjustmentFieldType"]]);
                            long adjustmentLongValue = long.Parse(values[headerDictionary["AdjustmentLongValue"]].Trim());

                            // Null stands for a blank AdjustmentDecimalValue cell, rather than
                            // zero.
                            decimal? adjustmentDecimalValue = null;
                            if (!string.IsNullOrWhiteSpace(values[headerDictionary["AdjustmentDecimalValue"]]))
                            {
                                adjustmentDecimalValue = decimal.Parse(values[headerDictionary["AdjustmentDecimalValue"]].Trim());
                            }

                            // The new adjustment is created with its owning entry and stamped with
                            // the UTC time at import. Each row reads the clock separately, so
                            // timestamps within one file can differ slightly.
                            EditorRaceAdjustmentViewModel raceAdjustmentViewModel = new EditorRaceAdjustmentViewModel(editorRaceEntryViewModel)
                            {
                                AdjustmentType = adjustmentType,
                                AdjustmentFieldType = adjustmentFieldType,
                                LongNumber = adjustmentLongValue,
                                DecimalNumber = adjustmentDecimalValue,
                                Notes = values[headerDictionary["Notes"]],
                                DateTimeUTC = DateTime.UtcNow
                            };

                            // Appended directly to the entry's collection, so repeated rows for
                            // one Number add separate adjustments in file order.
                            editorRaceEntryViewModel.RaceAdjustmentViewModels.Add(raceAdjustmentViewModel);
                        }
                    }
                }

                // True only after every row has been appended.
                return true;
            }
            catch (IOException ex)
            {
                // Shows the IOException's own message, for example when the file cannot be opened.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", ex.Message);
                return false;
            }
            catch
            {
                // Any other exception gets the generic format message and a false result.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Race Adjustment Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return false;
            }
        }

        /// <summary>
        /// Validates a status file and then applies its flags to live entries. Only Number is
        /// required. IsDisqualified, IsDidNotStart and IsDidNotFinish are each optional, and any
        /// other header stops the import. A flag whose column is absent is left unchanged on every
        /// entry; a present column sets that flag on each entry the file lists.
        /// </summary>
        public static bool AddStatusChangesFromImport(string filePath, List<RaceEntryLiveViewModel> raceEntryLiveViewModels)
        {
            try
            {
                Dictionary<string, int> headerDictionary = new();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        int lineNumber = 0;

                        // Do work here on file...
                        csvReader.Read();
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        // Number is the only required column; each flag column is checked later
                        // only if the header contains it.
                        if (!headerDictionary.ContainsKey("Number"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", "The header row is missing a Number column.  Add the first row headings back into the file and try again.");
                            return false;
                        }

                        //Validate that no invalid columns exist
                        foreach (string header in headerDictionary.Keys)
                        {
                            // Four names are allowed. A file with just a Number column passes and
                            // then changes no flags.
                            if (header != "Number" &&
                                header != "IsDisqualified" &&
                                header != "IsDidNotStart" &&
                                header != "IsDidNotFinish")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", header));
                                return false;
                            }
                        }

                        lineNumber++;

                        List<string> errors = new List<string>();

                        while (csvReader.Read())
                        {
                            lineNumber++;

                            List<string> valuesList = new();

                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            // Each bad row still adds only its first problem, because every check
                            // continues to the next row.
                            if (values.Length != headerDictionary.Count())
                            {
                                errors.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineNumber));
                                continue;
                            }

                            if (string.IsNullOrWhiteSpace(values[headerDictionary["Number"]]))
                            {
                                errors.Add(string.Format("Line {0} is missing a required value for Number.", lineNumber));
                                continue;
                            }

                            // Same case-insensitive, untrimmed, first-match lookup as the
                            // adjustment imports.
                            RaceEntryLiveViewModel? raceEntryLiveViewModel = raceEntryLiveViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).FirstOrDefault();

                            if (raceEntryLiveViewModel == null)
                            {
                                errors.Add(string.Format("Line {0} not found Number {1}", lineNumber, values[headerDictionary["Number"]].Trim()));
                                continue;
                            }

                            // When a flag column exists, every row must hold a parsable boolean in
                            // it. bool.TryParse accepts "true" or "FALSE", even with surrounding
                            // spaces, but rejects "1", "yes" and a blank cell. So a blank flag is
                            // reported as an error rather than read as false.
                            if (headerDictionary.ContainsKey("IsDisqualified") && !bool.TryParse(values[headerDictionary["IsDisqualified"]].Trim(), out bool isDisqualified))
                            {
                                errors.Add(string.Format("Line {0} invalid IsDisqualified {1}", lineNumber, values[headerDictionary["IsDisqualified"]].Trim()));
                                continue;
                            }
                            if (headerDictionary.ContainsKey("IsDidNotStart") && !bool.TryParse(values[headerDictionary["IsDidNotStart"]].Trim(), out bool isDidNotStart))
                            {
                                errors.Add(string.Format("Line {0} invalid IsDidNotStart {1}", lineNumber, values[headerDictionary["IsDidNotStart"]].Trim()));
                                continue;
                            }
                            if (headerDictionary.ContainsKey("IsDidNotFinish") && !bool.TryParse(values[headerDictionary["IsDidNotFinish"]].Trim(), out bool isDidNotFinish))
                            {
                                errors.Add(string.Format("Line {0} invalid IsDidNotFinish {1}", lineNumber, values[headerDictionary["IsDidNotFinish"]].Trim()));
                                continue;
                            }
                        }

                        // Any invalid row blocks the whole import, so no entry's status changes.
                        if (errors.Count > 0)
                        {
                            string message = "The following status records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;

                            foreach (string eachMessage in errors)
                            {
                                message += eachMessage + Environment.NewLine;
                            }

                            // All status row errors are reported together in one message.
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Status Import", message);
                            return false;
                        }
                    }
                }

                // Application pass: reopens the file, rebuilds the header map and reads it from
                // the start, reached only when validation found no errors.
                headerDictionary = new Dictionary<string, int>();

                using (StreamReader reader = new StreamReader(File.OpenRead(filePath)))
                {
                    var config = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    config.Delimiter = ",";

                    using (CsvReader csvReader = new CsvReader(reader, config))
                    {
                        int lineNumber = 1;

                        // Do work here on file...
                        csvReader.Read();
                        csvReader.ReadHeader();
                        string[]? headers = csvReader.HeaderRecord;

                        int index = 0;
                        foreach (string? header in headers!)
                        {
                            headerDictionary.Add(header!, index);
                            index++;
                        }

                        lineNumber++;

                        // Rows are applied in file order.
                        while (csvReader.Read())
                        {
                            List<string> valuesList = new();

                            foreach (string? header in headers!)
                            {
                                string? val = csvReader.GetField<string>(header);
                                valuesList.Add(val!);
                            }

                            string[] values = valuesList.ToArray();

                            // Rows for the same Number are applied in order, so the last row's
                            // flags win for that entry.
                            RaceEntryLiveViewModel raceEntryLiveViewModel = raceEntryLiveViewModels.Where(x => x.Number.ToUpper() == values[headerDictionary["Number"]].ToUpper()).First();

                            // Only columns present in the header are written; absent flag columns
                            // leave the entry's existing value as it was.
                            if (headerDictionary.ContainsKey("IsDisqualified"))
                            {
                                // The TryParse result is not checked because the first pass
                                // already rejected every cell that does not parse. The parsed
                                // value, true or false, overwrites the entry's current flag.
                                bool.TryParse(values[headerDictionary["IsDisqualified"]].Trim(), out bool isDisqualified);
                                raceEntryLiveViewModel.IsDisqualified = isDisqualified;
                            }
                            if (headerDictionary.ContainsKey("IsDidNotStart"))
                            {
                                bool.TryParse(values[headerDictionary["IsDidNotStart"]].Trim(), out bool isDidNotStart);
                                raceEntryLiveViewModel.IsDidNotStart = isDidNotStart;
                            }
                            if (headerDictionary.ContainsKey("IsDidNotFinish"))
                            {
                                bool.TryParse(values[headerDictionary["IsDidNotFinish"]].Trim(), out bool isDidNotFinish);
                                raceEntryLiveViewModel.IsDidNotFinish = isDidNotFinish;
                            }
                        }
                    }
                }

                // True only after every row's flags have been written.
                return true;
            }
            catch (IOException ex)
            {
                // Shows the IOException's own message, for example when the file is missing or
                // cannot be opened.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", ex.Message);
                return false;
            }
            catch
            {
                // Any other exception gets the generic format message. Flags already written
                // before it stay as set.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Status Changes Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return false;
            }
        }
    }
}
