/*
 * Three importers that each read a comma-separated file into a list of records: GPS points,
 * transponder passings, or transponder rentals. Each one reads the first row as a header and maps
 * every column name to its index. It rejects the file if a required column is missing or an
 * unknown one is present. It then checks every data row field by field and logs an issue for each
 * bad row instead of stopping. The result is all or nothing: if any row has an issue, or an
 * exception escapes the reading, the user sees a message through
 * ScoringEngineGlobal.ShowErrorMessage and an empty list comes back. The methods share no state;
 * the rental importer also reads the existing rentals from ScoringEngineGlobal.DataManager to
 * catch duplicates. They only build and return lists.
 */
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ImportHelper
    {
        /// <summary>
        /// Turns a GPS CSV file into GPSRecord objects, one per data row, in file order. The header
        /// must hold exactly the seven columns tested below, in any order, and every row must give
        /// a parseable value for each. A single bad row discards the whole file, so callers get
        /// either every row or an empty list, and an empty list always comes with a message already
        /// shown.
        /// </summary>
        public static List<GPSRecord> AnalyzeGPSRecordImport(string filePath)
        {
            // Filled as rows pass validation, but it is returned only if no row logged an issue.
            List<GPSRecord> myGPSRecordList = new List<GPSRecord>();

            // The two catch blocks turn every exception from opening, reading or parsing into a
            // shown message and an empty list, so this method does not throw to its caller.
            try
            {
                // Maps each header name to its zero-based column position, so lookups such as
                // fields[headerDictionary["Latitude"]] work whatever order the columns are in.
                Dictionary<string, int> headerDictionary = new Dictionary<string, int>();

                // Disposing the StreamReader also closes the read-only stream from File.OpenRead,
                // so the file is released on every return path, including the early returns inside
                // the using blocks.
                using (StreamReader sr = new StreamReader(File.OpenRead(filePath)))
                {
                    // The reader takes its culture from ScoringEngineGlobal.CultureInfo; setting
                    // Delimiter explicitly keeps the separator a comma whatever that culture is.
                    var csvConfig = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    csvConfig.Delimiter = ",";
                    using (CsvReader rdr = new CsvReader(sr, csvConfig))
                    {
                        int lineCounter = 1;

                        // Read loads the first record and ReadHeader then treats it as the header
                        // row; HeaderRecord is only filled after this pair of calls, and later
                        // rdr.Read calls start at the first data row.
                        rdr.Read();
                        rdr.ReadHeader();
                        var headerValues = rdr.HeaderRecord;

                        int columnCounter = 0;

                        foreach (var headerValue in headerValues)
                        {
                            // Dictionary.Add throws on a repeated name, so a header with the same
                            // column twice ends up in the general catch below and shows the
                            // generic format message.
                            headerDictionary.Add(headerValue, columnCounter);
                            columnCounter++;
                        }

                        // verify the required columns exists, if not stop
                        if (!headerDictionary.ContainsKey("TransponderNumber") || !headerDictionary.ContainsKey("DecoderMicroseconds") || !headerDictionary.ContainsKey("DecoderMicrosecondsUTCAdjustment") || !headerDictionary.ContainsKey("MicrosecondsUTC") || !headerDictionary.ContainsKey("Latitude") || !headerDictionary.ContainsKey("Longitude") || !headerDictionary.ContainsKey("SpeedKPH"))
                        {
                            // Names are matched exactly, case included, because the dictionary
                            // uses the default string comparer; a header of "latitude" counts as
                            // missing "Latitude".
                            ScoringEngineGlobal.ShowErrorMessage("Analyze GPS Record Import", "The header row is missing a required column.  Check the GPS record header line and try again.");

                            return new List<GPSRecord>();
                        }

                        // Together with the check above, this makes the header exactly the seven
                        // known names: all must be there and nothing else is allowed.
                        foreach (string importedHeaderRecordColumnName in headerDictionary.Keys)
                        {
                            if (importedHeaderRecordColumnName != "TransponderNumber" && importedHeaderRecordColumnName != "DecoderMicroseconds" && importedHeaderRecordColumnName != "DecoderMicrosecondsUTCAdjustment" && importedHeaderRecordColumnName != "MicrosecondsUTC" && importedHeaderRecordColumnName != "Latitude" && importedHeaderRecordColumnName != "Longitude" && importedHeaderRecordColumnName != "SpeedKPH")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze GPS Record Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", importedHeaderRecordColumnName));

                                return new List<GPSRecord>();
                            }
                        }

                        // One entry per rejected row. Rows keep being read after a failure so the
                        // user sees every bad line in a single message rather than one at a time.
                        List<string> importIssues = new List<string>();

                        // Each check below logs at most one issue and then skips to the next
                        // record with continue, so a row adds a single message: the one from the
                        // first check it fails, in the order written.
                        while (rdr.Read())
                        {
                            lineCounter++;

                            // Values are fetched by header name, so position i of fields lines up
                            // with header position i and the indexes stored in headerDictionary
                            // are valid for it.
                            List<string> fieldList = new List<string>();
                            foreach (string columnName in headerValues)
                            {
                                string fieldValue = rdr.GetField<string>(columnName);
                                fieldList.Add(fieldValue);
                            }
                            string[] fields = fieldList.ToArray();

                            // If there are not the same number of columns as the header, log it and skip it
                            if (fields.Length != headerDictionary.Count())
                            {
                                importIssues.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineCounter));
                                continue;
                            }

                            // If any of the required values are empty, log it and skip it
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["TransponderNumber"]]))
                            {
                                // A value that is blank or whitespace only, such as "   ", is
                                // reported here as missing rather than later as invalid.
                                importIssues.Add(string.Format("Line {0} is missing a value for TransponderNumber.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["DecoderMicroseconds"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for DecoderMicroseconds.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["DecoderMicrosecondsUTCAdjustment"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for DecoderMicrosecondsUTCAdjustment.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["MicrosecondsUTC"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for MicrosecondsUTC.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["Latitude"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for Latitude.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["Longitude"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for Longitude.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["SpeedKPH"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a value for SpeedKPH.", lineCounter));
                                continue;
                            }

                            // A record is only created after all seven values are known to be
                            // non-blank; any later parse failure drops it before it reaches the
                            // list.
                            GPSRecord myGPSRecord = new GPSRecord();

                            // set values
                            if (headerDictionary.ContainsKey("TransponderNumber"))
                            {
                                // Int64.TryParse without a culture argument uses the current
                                // culture and integer style: surrounding whitespace and a leading
                                // sign are allowed, but "1234.0" or "1,234" fail and are logged as
                                // invalid.
                                if (Int64.TryParse(fields[headerDictionary["TransponderNumber"]].Trim(), out long tNumberValue))
                                {
                                    myGPSRecord.TransponderNumber = tNumberValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid TransponderNumber {1}", lineCounter, fields[headerDictionary["TransponderNumber"]].Trim()));
                                    continue;
                                }
                            }
                            // A number too large for a long fails TryParse and is logged the same
                            // way as text that is not a number.
                            if (headerDictionary.ContainsKey("DecoderMicroseconds") && !string.IsNullOrWhiteSpace(fields[headerDictionary["DecoderMicroseconds"]].Trim()))
                            {
                                if (Int64.TryParse(fields[headerDictionary["DecoderMicroseconds"]].Trim(), out long decoderMicrosecondsValue))
                                {
                                    myGPSRecord.DecoderMicroseconds = decoderMicrosecondsValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid DecoderMicroseconds {1}", lineCounter, fields[headerDictionary["DecoderMicroseconds"]].Trim()));
                                    continue;
                                }
                            }
                            // The parse is signed, so a negative adjustment such as "-3600000000"
                            // is accepted and stored as it stands.
                            if (headerDictionary.ContainsKey("DecoderMicrosecondsUTCAdjustment") && !string.IsNullOrWhiteSpace(fields[headerDictionary["DecoderMicrosecondsUTCAdjustment"]].Trim()))
                            {
                                if (Int64.TryParse(fields[headerDictionary["DecoderMicrosecondsUTCAdjustment"]].Trim(), out long decoderMicrosecondsUTCAdjustmentValue))
                                {
                                    myGPSRecord.DecoderMicrosecondsUTCAdjustment = decoderMicrosecondsUTCAdjustmentValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid DecoderMicrosecondsUTCAdjustment {1}", lineCounter, fields[headerDictionary["DecoderMicrosecondsUTCAdjustment"]].Trim()));
                                    continue;
                                }
                            }
                            // Same integer rules as the other microsecond columns; there is no
                            // range check on the parsed value.
                            if (headerDictionary.ContainsKey("MicrosecondsUTC"))
                            {
                                if (Int64.TryParse(fields[headerDictionary["MicrosecondsUTC"]].Trim(), out long microsecondsUTCValue))
                                {
                                    myGPSRecord.MicrosecondsUTC = microsecondsUTCValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid MicrosecondsUTC {1}", lineCounter, fields[headerDictionary["MicrosecondsUTC"]].Trim()));
                                    continue;
                                }
                            }
                            // No range is checked, so any number that parses is stored as the
                            // latitude, whatever its size.
                            if (headerDictionary.ContainsKey("Latitude"))
                            {
                                // The coordinate and speed values are parsed with the invariant
                                // culture, so a point is always the decimal separator. The reader
                                // itself was set up with ScoringEngineGlobal.CultureInfo.
                                if (double.TryParse(fields[headerDictionary["Latitude"]].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double latitudeValue))
                                {
                                    myGPSRecord.Latitude = latitudeValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid Latitude {1}", lineCounter, fields[headerDictionary["Latitude"]].Trim()));
                                    continue;
                                }
                            }
                            if (headerDictionary.ContainsKey("Longitude"))
                            {
                                // Float plus AllowThousands accepts an exponent and group
                                // separators, so "1.5e1" gives 15 and "1,234.5" gives 1234.5; with
                                // a comma delimiter such a value has to be quoted to stay one
                                // field.
                                if (double.TryParse(fields[headerDictionary["Longitude"]].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double longitudeValue))
                                {
                                    myGPSRecord.Longitude = longitudeValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid Longitude {1}", lineCounter, fields[headerDictionary["Longitude"]].Trim()));
                                    continue;
                                }
                            }
                            if (headerDictionary.ContainsKey("SpeedKPH"))
                            {
                                // A leading sign is allowed by NumberStyles.Float, so a value like
                                // "-1.5" is accepted as a speed.
                                if (double.TryParse(fields[headerDictionary["SpeedKPH"]].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double speedKPHValue))
                                {
                                    myGPSRecord.SpeedKPH = speedKPHValue;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid SpeedKPH {1}", lineCounter, fields[headerDictionary["SpeedKPH"]].Trim()));
                                    continue;
                                }
                            }

                            // Even a fully parsed record is thrown away if any other row logs an
                            // issue, because the list is only returned when importIssues is empty.
                            myGPSRecordList.Add(myGPSRecord);

                        }   // END while reading records line by line

                        // Any single issue rejects the whole import: the messages are shown
                        // together and the records parsed so far are discarded.
                        if (importIssues.Count > 0)
                        {
                            // The issues are joined one per line under a heading, in the order the
                            // rows were read.
                            string errorMessage = "The following passing records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;
                            foreach (string importIssue in importIssues)
                            {
                                errorMessage += importIssue + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", errorMessage);

                            // Empty list after an issue report, so the caller does nothing with
                            // the file until it is corrected.
                            return new List<GPSRecord>();
                        }
                    }   // END using CSV Reader
                }   // END using StreamReader 

                // Reached only when the header was valid and no row logged an issue; the list may
                // still be empty if the file had only a header.
                return myGPSRecordList;
            }
            catch (IOException ioEx)
            {
                // File access problems, such as a missing or locked file, show the exception's own
                // message.
                ScoringEngineGlobal.ShowErrorMessage("Analyze GPS Record Import", ioEx.Message);
                return new List<GPSRecord>();
            }
            catch
            {
                // Any other exception, including a repeated header name, gets this generic message
                // instead of its details.
                ScoringEngineGlobal.ShowErrorMessage("Analyze GPS Record Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return new List<GPSRecord>();
            }
        }
        /// <summary>
        /// Turns a passing CSV file into PassingRecordViewModel objects. The header must contain
        /// PCDateTime and may only use the listed column names. Each row needs a PCDateTime value
        /// and at least one of the transponder or video frequency columns. Optional columns fill in
        /// type, transponder number, car id, video frequency and MicrosecondsUTC, with the defaults
        /// noted below. As with the GPS import, one bad row makes the whole call return an empty
        /// list after showing every issue.
        /// </summary>
        public static List<PassingRecordViewModel> AnalyzePassingRecordViewModelImport(string filePath)
        {
            // Collects rows that pass every check; returned only when no issues were logged.
            List<PassingRecordViewModel> importedPassingRecordViewModelList = new List<PassingRecordViewModel>();

            try
            {
                // Header name to zero-based column index; every field lookup below goes through
                // it.
                Dictionary<string, int> headerDictionary = new Dictionary<string, int>();

                // The stream is closed by the using block on every exit, including the early
                // returns for header problems.
                using (StreamReader sr = new StreamReader(File.OpenRead(filePath)))
                {
                    var csvConfig = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    csvConfig.Delimiter = ",";
                    using (CsvReader rdr = new CsvReader(sr, csvConfig))
                    {
                        int lineCounter = 1;

                        // Read followed by ReadHeader loads the first record as the header before
                        // any data row is read.
                        rdr.Read();
                        rdr.ReadHeader();
                        var headerValues = rdr.HeaderRecord;

                        int columnCounter = 0;

                        foreach (var headerValue in headerValues)
                        {
                            // A repeated header name makes Add throw, which the general catch
                            // reports with the generic message.
                            headerDictionary.Add(headerValue, columnCounter);
                            columnCounter++;
                        }

                        // PCDateTime is the only column that must appear in the header; all the
                        // others are optional.
                        if (!headerDictionary.ContainsKey("PCDateTime"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Decoder Record Import", "The header row is missing a PCDateTime column.  Add the first row headings back into the file and try again.");

                            return new List<PassingRecordViewModel>();
                        }
                        foreach (string importedHeaderRecordColumnName in headerDictionary.Keys)
                        {
                            // Both "VideoFrequency" and "Video Frequency" pass this check, so
                            // either spelling may be used for that column. Any other name,
                            // including a difference in case, stops the import.
                            if (importedHeaderRecordColumnName != "TransponderType" && importedHeaderRecordColumnName != "TransponderNumber" && importedHeaderRecordColumnName != "Transponder" && importedHeaderRecordColumnName != "CarID" && importedHeaderRecordColumnName != "VideoFrequency" && importedHeaderRecordColumnName != "Video Frequency" && importedHeaderRecordColumnName != "PCDateTime" && importedHeaderRecordColumnName != "MicrosecondsUTC")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Decoder Record Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", importedHeaderRecordColumnName));

                                return new List<PassingRecordViewModel>();
                            }
                        }

                        // One message per rejected row, shown together once all rows are read.
                        List<string> importIssues = new List<string>();

                        while (rdr.Read())
                        {
                            // Counts records, so the numbers in the messages match data rows only
                            // when no record spans several text lines.
                            lineCounter++;

                            List<string> fieldList = new List<string>();
                            foreach (string columnName in headerValues)
                            {
                                // Fetching by name keeps fields in header order, matching the
                                // indexes in headerDictionary.
                                string fieldValue = rdr.GetField<string>(columnName);
                                fieldList.Add(fieldValue);
                            }
                            string[] fields = fieldList.ToArray();

                            // If there are not the same number of columns as the header, log it and skip it
                            if (fields.Length != headerDictionary.Count())
                            {
                                // Each failed check logs one message and skips the rest of the
                                // row.
                                importIssues.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineCounter));
                                continue;
                            }

                            // If any of the required values are empty, log it and skip it
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["PCDateTime"]]))
                            {
                                // PCDateTime must be non-blank on every row even though it is the
                                // only column guaranteed to exist.
                                importIssues.Add(string.Format("Line {0} is missing a required value for PCDateTime.", lineCounter));
                                continue;
                            }
                            if ((!headerDictionary.ContainsKey("TransponderNumber") || string.IsNullOrWhiteSpace(fields[headerDictionary["TransponderNumber"]])) && (!headerDictionary.ContainsKey("Transponder") || string.IsNullOrWhiteSpace(fields[headerDictionary["Transponder"]])) && (!headerDictionary.ContainsKey("VideoFrequency") || string.IsNullOrWhiteSpace(fields[headerDictionary["VideoFrequency"]])) && (!headerDictionary.ContainsKey("Video Frequency") || string.IsNullOrWhiteSpace(fields[headerDictionary["Video Frequency"]])))
                            {
                                // A row passes if any one of TransponderNumber, Transponder,
                                // VideoFrequency or Video Frequency is non-blank; for example a
                                // row with an empty TransponderNumber but VideoFrequency "5800" is
                                // kept. A missing column counts the same as a blank value.
                                importIssues.Add(string.Format("Line {0} is missing a required value for either a TransponderNumber or VideoFrequency.", lineCounter));
                                continue;
                            }

                            // Fields not set below keep whatever defaults PassingRecordViewModel
                            // gives them.
                            PassingRecordViewModel myPassingRecordViewModel = new PassingRecordViewModel();

                            #region Transponder Type
                            // When no type column exists the type is Standard for every row; when
                            // one exists, every row must carry a valid value.
                            if (headerDictionary.ContainsKey("TransponderType") || headerDictionary.ContainsKey("Transponder Type"))
                            {
                                string transponderType = string.Empty;
                                if (headerDictionary.ContainsKey("TransponderType"))
                                {
                                    transponderType = fields[headerDictionary["TransponderType"]].Trim();
                                }

                                // If both spellings were present, this second assignment would win
                                // and the value from the first would be ignored.
                                if (headerDictionary.ContainsKey("Transponder Type"))
                                {
                                    transponderType = fields[headerDictionary["Transponder Type"]].Trim();
                                }

                                TransponderType myType;
                                // Like the other fields, a bad type is logged as an issue and the
                                // line is skipped.
                                if (!Enum.TryParse<TransponderType>(transponderType, out myType))
                                {
                                    // Enum.TryParse here is case-sensitive, so "gps" fails where
                                    // "GPS" works, and a blank cell fails too. It also accepts a
                                    // numeric string, which parses even when no member has that
                                    // value.
                                    importIssues.Add(string.Format("Line {0} invalid TransponderType {1}. Format of TransponderType must be Standard or GPS.", lineCounter, transponderType));
                                    continue;
                                }
                                myPassingRecordViewModel.TransponderType = myType;
                            }
                            else
                            {
                                // assume standard if not found
                                myPassingRecordViewModel.TransponderType = TransponderType.Standard;
                            }
                            #endregion

                            #region Transponder Number
                            // This block only parses the number; whether a row has an identifier
                            // at all was settled by the check above.
                            if (headerDictionary.ContainsKey("TransponderNumber") || headerDictionary.ContainsKey("Transponder Number"))
                            {
                                string tNumber = string.Empty;
                                if (headerDictionary.ContainsKey("TransponderNumber"))
                                {
                                    tNumber= fields[headerDictionary["TransponderNumber"]].Trim();
                                }

                                if (headerDictionary.ContainsKey("Transponder Number"))
                                {
                                    tNumber = fields[headerDictionary["Transponder Number"]].Trim();
                                }

                                // A blank number is allowed when the row is identified by video
                                // frequency, and TransponderNumber is then left at its default.
                                if (!string.IsNullOrWhiteSpace(tNumber))
                                {
                                    // The limit is on the trimmed text, checked before parsing:
                                    // "12345678" passes, "123456789" is rejected though it would
                                    // fit in a long, and a sign or leading zero counts toward the
                                    // eight characters.
                                    if (tNumber.Length > 8)
                                    {
                                        importIssues.Add(string.Format("Line {0} invalid transponder number length {1}", lineCounter, tNumber));
                                        continue;
                                    }

                                    if (Int64.TryParse(tNumber, out long tNumberValue))
                                    {
                                        myPassingRecordViewModel.TransponderNumber = tNumberValue;
                                    }
                                    else
                                    {
                                        importIssues.Add(string.Format("Line {0} invliad transponder number {1}", lineCounter, tNumber));
                                        continue;
                                    }
                                }
                            }
                            #endregion

                            #region Car ID
                            if (headerDictionary.ContainsKey("CarID"))
                            {
                                // A blank CarID becomes "0", so the non-blank test that follows
                                // always passes and an empty cell is stored as car 0.
                                string carId = string.IsNullOrWhiteSpace(fields[headerDictionary["CarID"]].Trim()) ? "0" : fields[headerDictionary["CarID"]].Trim();
                                if (!string.IsNullOrWhiteSpace(carId))
                                {
                                    if (Int64.TryParse(carId, out long carIdValue))
                                    {
                                        // Only values above 9 are rejected, so "10" is logged as
                                        // an invalid car id while "9" is stored.
                                        if (carIdValue > 9)
                                        {
                                            importIssues.Add(string.Format("Line {0} invalid car id {1}", lineCounter, carId));
                                            continue;
                                        }
                                        myPassingRecordViewModel.CarID = carIdValue;
                                    }
                                    else
                                    {
                                        // Text that is not an integer, such as "A", gets the same
                                        // message as an out-of-range value.
                                        importIssues.Add(string.Format("Line {0} invalid car id {1}", lineCounter, carId));
                                        continue;
                                    }
                                }
                            }
                            #endregion

                            #region Video Frequency
                            // Optional in both spellings; a blank value leaves VideoFrequency at
                            // its default.
                            if (headerDictionary.ContainsKey("VideoFrequency") || headerDictionary.ContainsKey("Video Frequency"))
                            {
                                string videoFrequency = string.Empty;
                                if (headerDictionary.ContainsKey("VideoFrequency"))
                                {
                                    videoFrequency = fields[headerDictionary["VideoFrequency"]].Trim();
                                }

                                if (headerDictionary.ContainsKey("Video Frequency"))
                                {
                                    videoFrequency = fields[headerDictionary["Video Frequency"]].Trim();
                                }

                                if (!string.IsNullOrWhiteSpace(videoFrequency))
                                {
                                    // At most four characters after trimming: "5800" is kept,
                                    // "58000" is rejected before any parse is tried.
                                    if (videoFrequency.Length > 4)
                                    {
                                        importIssues.Add(string.Format("Line {0} invalid video frequency length {1}", lineCounter, videoFrequency));
                                        continue;
                                    }

                                    // Non-numeric text of four characters or fewer, such as
                                    // "58a0", still fails here and is logged.
                                    if (Int64.TryParse(videoFrequency, out long videoFrequencyValue))
                                    {
                                        myPassingRecordViewModel.VideoFrequency = videoFrequencyValue;
                                    }
                                    else
                                    {
                                        importIssues.Add(string.Format("Line {0} invalid video frequency {1}", lineCounter, videoFrequency));
                                        continue;
                                    }
                                }
                            }
                            #endregion

                            #region Microseconds UTC
                            if (headerDictionary.ContainsKey("MicrosecondsUTC"))
                            {
                                // A blank cell becomes "0", so a row with an empty MicrosecondsUTC
                                // is stored with 0 rather than being rejected.
                                string microsecondsUTC = string.IsNullOrWhiteSpace(fields[headerDictionary["MicrosecondsUTC"]].Trim()) ? "0" : fields[headerDictionary["MicrosecondsUTC"]].Trim();
                                if (!string.IsNullOrWhiteSpace(microsecondsUTC))
                                {
                                    // The assignment that follows casts to TimingRecordViewModel,
                                    // so it sets the MicrosecondsUTC member as that type declares
                                    // it, not any member of the same name that
                                    // PassingRecordViewModel itself declares.
                                    if (Int64.TryParse(microsecondsUTC, out long microsecondsUTCValue))
                                    {
                                        ((TimingRecordViewModel)myPassingRecordViewModel).MicrosecondsUTC = microsecondsUTCValue;
                                    }
                                    else
                                    {
                                        importIssues.Add(string.Format("Line {0} invalid MicrosecondsUTC {1}", lineCounter, microsecondsUTC));
                                        continue;
                                    }
                                }
                            }
                            #endregion

                            // Only rows that passed every check reach the list, and even these are
                            // dropped if any later row logs an issue.
                            importedPassingRecordViewModelList.Add(myPassingRecordViewModel);

                        }   // END while reading records line by line

                        // Any single issue rejects the whole file after listing every bad line.
                        if (importIssues.Count > 0)
                        {
                            string errorMessage = "The following passing records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;
                            foreach (string importIssue in importIssues)
                            {
                                errorMessage += importIssue + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", errorMessage);

                            // Empty result after the message; nothing from this file is returned.
                            return new List<PassingRecordViewModel>();
                        }
                    }   // END using CSV Reader
                }   // END using StreamReader 

                // Reached only with a valid header and no issues; this may be an empty list for a
                // header-only file.
                return importedPassingRecordViewModelList;
            }
            catch (IOException ioEx)
            {
                // File access errors show the exception's own message; other exceptions fall to
                // the generic message below.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", ioEx.Message);
                return new List<PassingRecordViewModel>();
            }
            catch
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return new List<PassingRecordViewModel>();
            }
        }

        /// <summary>
        /// Turns a rental CSV file into new TransponderRental objects. The header must include
        /// Number and TransponderNumber and may only use Type, Color, Number, TransponderNumber and
        /// InUse. Each row is parsed with defaults for the optional columns, range-checked, and
        /// then compared against the rentals already stored and the rows accepted earlier in the
        /// same file. Any issue rejects the whole file and returns an empty list after a message.
        /// </summary>
        public static List<TransponderRental> AnalyzeTransponderRentalImport(string filePath)
        {
            // Holds only the rentals new to this file; returned only when no issues were logged.
            List<TransponderRental> importedTransponderRentalList = new List<TransponderRental>();

            try
            {
                Dictionary<string, int> headerDictionary = new Dictionary<string, int>();

                // Closed by the using block on every exit path, including the header-check
                // returns.
                using (StreamReader sr = new StreamReader(File.OpenRead(filePath)))
                {
                    var csvConfig = new CsvConfiguration(ScoringEngineGlobal.CultureInfo);
                    csvConfig.Delimiter = ",";
                    using (CsvReader rdr = new CsvReader(sr, csvConfig))
                    {
                        int lineCounter = 1;

                        // The first record is read and taken as the header before any data rows.
                        rdr.Read();
                        rdr.ReadHeader();
                        var headerValues = rdr.HeaderRecord;

                        int columnCounter = 0;

                        foreach (var headerValue in headerValues)
                        {
                            // A repeated header name makes Add throw, which ends in the generic
                            // error message from the last catch.
                            headerDictionary.Add(headerValue, columnCounter);
                            columnCounter++;
                        }

                        // The two header checks stop at the first missing column and name only
                        // that one.
                        if (!headerDictionary.ContainsKey("Number"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", "The header row is missing a Number column.  Add the first row headings back into the file and try again.");

                            return new List<TransponderRental>();
                        }
                        if (!headerDictionary.ContainsKey("TransponderNumber"))
                        {
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", "The header row is missing a TransponderNumber column.  Add the first row headings back into the file and try again.");

                            return new List<TransponderRental>();
                        }
                        foreach (string importedHeaderRecordColumnName in headerDictionary.Keys)
                        {
                            // Any name outside these five, compared exactly and case-sensitively,
                            // stops the import before any row is read.
                            if (importedHeaderRecordColumnName != "Type" && importedHeaderRecordColumnName != "Color" && importedHeaderRecordColumnName != "Number" && importedHeaderRecordColumnName != "TransponderNumber" && importedHeaderRecordColumnName != "InUse")
                            {
                                ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", importedHeaderRecordColumnName));

                                return new List<TransponderRental>();
                            }
                        }

                        // Loaded once before the row loop. Each accepted row is added to this same
                        // list further down, so later rows are checked against earlier rows of the
                        // file as well as the stored rentals.
                        List<TransponderRental> existingTransponderRentalList = ScoringEngineGlobal.DataManager.GetTransponderRentals();

                        List<string> importIssues = new List<string>();

                        // Each check logs one message and moves on to the next row.
                        while (rdr.Read())
                        {
                            lineCounter++;

                            List<string> fieldList = new List<string>();
                            foreach (string columnName in headerValues)
                            {
                                // Fields are fetched by header name, so their positions match
                                // headerDictionary.
                                string fieldValue = rdr.GetField<string>(columnName);
                                fieldList.Add(fieldValue);
                            }
                            string[] fields = fieldList.ToArray();

                            // If there are not the same number of columns as the header, log it and skip it
                            if (fields.Length != headerDictionary.Count())
                            {
                                importIssues.Add(string.Format("Line {0} does not have the same amount of columns as the header.", lineCounter));
                                continue;
                            }

                            // If any of the required values are empty, log it and skip it
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["Type"]]))
                            {
                                // Type must be non-blank on every row; the checks run in the order
                                // Type, Number, TransponderNumber, and only the first missing one
                                // is reported.
                                importIssues.Add(string.Format("Line {0} is missing a required value for Type.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["Number"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a required value for Number.", lineCounter));
                                continue;
                            }
                            if (string.IsNullOrWhiteSpace(fields[headerDictionary["TransponderNumber"]]))
                            {
                                importIssues.Add(string.Format("Line {0} is missing a required value for TransponderNumber.", lineCounter));
                                continue;
                            }

                            TransponderRental myTransponderRental = new TransponderRental();

                            #region Type
                            if (!string.IsNullOrWhiteSpace(fields[headerDictionary["Type"]]))
                            {
                                // The parse is case-sensitive, and a numeric string also succeeds
                                // even if no member has that value.
                                if (Enum.TryParse<TransponderType>(fields[headerDictionary["Type"]].Trim(), out TransponderType myType))
                                {
                                    myTransponderRental.Type = myType;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid Type {1}", lineCounter, fields[headerDictionary["Type"]].Trim()));
                                    continue;
                                }
                            }
                            #endregion

                            #region Color
                            // Color is optional: a missing column or a blank cell both give Red,
                            // and that default then takes part in the duplicate check below.
                            if (headerDictionary.ContainsKey("Color") && !string.IsNullOrWhiteSpace(fields[headerDictionary["Color"]]))
                            {
                                // Case-sensitive like the Type parse; text that names no colour is
                                // logged as invalid.
                                if (Enum.TryParse<TransponderRentalColor>(fields[headerDictionary["Color"]].Trim(), out TransponderRentalColor myColor))
                                {
                                    myTransponderRental.Color = myColor;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid Color {1}", lineCounter, fields[headerDictionary["Color"]].Trim()));
                                    continue;
                                }
                            }
                            else
                            {
                                // set to default
                                myTransponderRental.Color = TransponderRentalColor.Red;
                            }
                            #endregion

                            #region Number
                            // Number must be an integer from 1 to 99999 inclusive: "0" is logged
                            // as less than 1 and "100000" as greater than 99999.
                            if (Int64.TryParse(fields[headerDictionary["Number"]].Trim(), out long numberValue))
                            {
                                if (numberValue < 1)
                                {
                                    importIssues.Add(string.Format("Line {0} has a Number {1} that is less than 1", lineCounter, fields[headerDictionary["Number"]].Trim()));
                                    continue;
                                }
                                else if (numberValue > 99999)
                                {
                                    importIssues.Add(string.Format("Line {0} has a Number {1} that is greater than 99999", lineCounter, fields[headerDictionary["Number"]].Trim()));
                                    continue;
                                }
                                else
                                {
                                    myTransponderRental.Number = numberValue;
                                }
                            }
                            else
                            {
                                importIssues.Add(string.Format("Line {0} invalid Number {1}", lineCounter, fields[headerDictionary["Number"]].Trim()));
                                continue;
                            }
                            #endregion

                            #region Transponder Number
                            // TransponderNumber must be from 1 to 99999999 inclusive, at most
                            // eight digits: "12345678" is kept and "123456789" is logged as too
                            // large.
                            if (Int64.TryParse(fields[headerDictionary["TransponderNumber"]].Trim(), out long transponderNumberValue))
                            {
                                if (transponderNumberValue < 1)
                                {
                                    importIssues.Add(string.Format("Line {0} has a TransponderNumber {1} that is less than 1", lineCounter, fields[headerDictionary["TransponderNumber"]].Trim()));
                                    continue;
                                }
                                else if (transponderNumberValue > 99999999)
                                {
                                    importIssues.Add(string.Format("Line {0} has a TransponderNumber {1} that is greater than 99999999", lineCounter, fields[headerDictionary["TransponderNumber"]].Trim()));
                                    continue;
                                }
                                else
                                {
                                    myTransponderRental.TransponderNumber = transponderNumberValue;
                                }
                            }
                            else
                            {
                                importIssues.Add(string.Format("Line {0} invalid TransponderNumber {1}", lineCounter, fields[headerDictionary["TransponderNumber"]].Trim()));
                                continue;
                            }
                            #endregion

                            #region InUse
                            // bool.TryParse ignores case and surrounding whitespace, so "TRUE" or
                            // " false " work, while "1", "0" or "yes" are logged as invalid.
                            if (headerDictionary.ContainsKey("InUse") && !string.IsNullOrWhiteSpace(fields[headerDictionary["InUse"]]))
                            {
                                if (bool.TryParse(fields[headerDictionary["InUse"]].Trim(), out bool myInUse))
                                {
                                    myTransponderRental.InUse = myInUse;
                                }
                                else
                                {
                                    importIssues.Add(string.Format("Line {0} invalid InUse {1}", lineCounter, fields[headerDictionary["InUse"]].Trim()));
                                    continue;
                                }
                            }
                            else
                            {
                                // set to default
                                myTransponderRental.InUse = true;
                            }
                            #endregion

                            #region Validating Against Existing and New Transponder Rental Records
                            // Check to make sure the type, color, and number combination is not already in the database
                            if (existingTransponderRentalList.Where(x => x.Type == myTransponderRental.Type && x.Color == myTransponderRental.Color && x.Number == myTransponderRental.Number).Any())
                            {
                                // Example: two rows with Type Standard, a blank Color (so Red) and
                                // Number 5 clash; the second is logged here even if nothing with
                                // that combination is stored yet.
                                importIssues.Add(string.Format("Line {0} has a Type, Color, and Number combination ({1} and {2}) that already exists", lineCounter, myTransponderRental.Color.ToString(), myTransponderRental.Number.ToString()));
                                continue;
                            }

                            // Check to make sure the type and transponder number combination is not already in the database
                            if (existingTransponderRentalList.Where(x => x.Type == myTransponderRental.Type && x.TransponderNumber == myTransponderRental.TransponderNumber).Any())
                            {
                                // Matches on Type and TransponderNumber only, so the same
                                // transponder number may appear once per type but not twice within
                                // one type.
                                importIssues.Add(string.Format("Transponder Number {1} is either already in the rental list or is duplicated in the import file.  Please remove the duplicate and try again.", lineCounter, myTransponderRental.TransponderNumber.ToString()));
                                continue;
                            }

                            // if it passes validation, add it to the existing transponder rental list for addition checks later in the import file and add it to the transponder rentals to be created
                            existingTransponderRentalList.Add(myTransponderRental);

                            #endregion

                            // Reaching this point means the row passed every field and duplicate
                            // check.
                            importedTransponderRentalList.Add(myTransponderRental);

                        }   // END while reading records line by line

                        // Any single issue rejects the whole file; the rows already accepted are
                        // discarded with it.
                        if (importIssues.Count > 0)
                        {
                            // A blank line separates the heading from the list of issues, one
                            // issue per line.
                            string errorMessage = "An issue occurred while trying to import transponder rentals:" + Environment.NewLine + Environment.NewLine;
                            foreach (string importIssue in importIssues)
                            {
                                errorMessage += importIssue + Environment.NewLine;
                            }

                            ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", errorMessage);

                            // Empty list after the message, so no rental from this file is
                            // returned.
                            return new List<TransponderRental>();
                        }
                    }   // END using CSV Reader
                }   // END using StreamReader 

                // Reached only with a valid header and no issues; contains the new rentals in file
                // order.
                return importedTransponderRentalList;
            }
            catch (IOException ioEx)
            {
                // File access problems show the exception's own message.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", ioEx.Message);
                return new List<TransponderRental>();
            }
            catch
            {
                // Any other exception, including a repeated header name, shows this generic
                // message and returns an empty list.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Transponder Rental Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return new List<TransponderRental>();
            }
        }
    }
}
