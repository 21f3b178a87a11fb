/*
 * Reads a comma-delimited CSV file of passing records into PassingRecord objects and checks every
 * row before returning any of them. AnalyzePassingRecordImport builds a header-name-to-position
 * dictionary once and requires the header to name exactly a fixed set of 39 columns. Each data row
 * then goes through blank-value checks and per-column parsing into a new PassingRecord. The first
 * problem on a row is logged with its line number and that row is skipped. If any row failed, all
 * messages are shown together through ScoringEngineGlobal.ShowErrorMessage and an empty list comes
 * back, so a file imports all or nothing; file and parsing exceptions also end in a message and an
 * empty list.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using CsvHelper;
using CsvHelper.Configuration;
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
        /// Returns the parsed records only when the header and every data row pass validation. On
        /// any failure it returns a new empty list after showing a message, so the caller sees the
        /// same empty result for a rejected file as for a file with a header and no data rows.
        /// </summary>
        public static List<PassingRecord> AnalyzePassingRecordImport(string filePath)
        {
            // Collects the records that parsed cleanly. It is returned only if no row produced an
            // error; otherwise it is discarded, along with its good rows.
            List<PassingRecord> uploadRecords = new List<PassingRecord>();

            // The catch blocks below turn any exception from opening, reading or indexing the file
            // into a message and an empty list, so this method does not throw to its caller for
            // bad input.
            try
            {
                // Maps each header name to its zero-based column position, for example "Type" at 0
                // and "DecoderOrderNumber" at 1. Every field lookup in the row loop goes through
                // this map, so the columns may appear in any order in the file. Keys use the
                // default string comparer, so the match is exact and case-sensitive.
                var columnList = new Dictionary<string, int>();
                // File.OpenRead opens the file for reading only. The two using blocks dispose the
                // CsvReader and the stream on every exit, including the early returns after header
                // errors and any exception caught below.
                using (var streamReader = new StreamReader(System.IO.File.OpenRead(filePath)))
                using (var csv = new CsvReader(streamReader, new CsvConfiguration(ScoringEngineGlobal.CultureInfo) { Delimiter = ",", }))
                {
                    int lineCount = 1;

                    // CsvHelper needs Read to load the first row before ReadHeader can take it as
                    // the header. Skipping this call would leave ReadHeader with no row to use.
                    csv.Read();
                    csv.ReadHeader();
                    // Holds the header names in file order. The row loop walks this array again
                    // for each record, so field order in currentLine matches the positions stored
                    // in columnList.
                    string[] headerRow = csv.HeaderRecord;

                    int index = 0;
                    // Each header name is paired with its position. Dictionary.Add throws
                    // ArgumentException on a repeated name, so a header naming the same column
                    // twice ends in the generic catch message, not in one of the header messages
                    // below.
                    foreach (string headerName in headerRow)
                    {
                        columnList.Add(headerName, index);
                        index++;
                    }

                    // Every one of these 39 columns must be present in the header, even the ones
                    // whose values may be blank on a row. A single missing name stops the whole
                    // import before any data row is read.
                    if (!columnList.ContainsKey("Type") ||
                        !columnList.ContainsKey("DecoderOrderNumber") ||
                        !columnList.ContainsKey("IsStagingLine") ||
                        !columnList.ContainsKey("IsStartTrigger") ||
                        !columnList.ContainsKey("IsSixtyFootLine") ||
                        !columnList.ContainsKey("IsMidLine") ||
                        !columnList.ContainsKey("IsHoleShot") ||
                        !columnList.ContainsKey("IsLapCounter") ||
                        !columnList.ContainsKey("IsFinishline") ||
                        !columnList.ContainsKey("SectorOrderNumberBefore") ||
                        !columnList.ContainsKey("SectorOrderNumberAfter") ||
                        !columnList.ContainsKey("SplitOrderNumberBefore") ||
                        !columnList.ContainsKey("SplitOrderNumberAfter") ||
                        !columnList.ContainsKey("SegmentOrderNumberBefore") ||
                        !columnList.ContainsKey("SegmentOrderNumberAfter") ||
                        !columnList.ContainsKey("IsJokerLaneTrigger") ||
                        !columnList.ContainsKey("JokerLaneOrderNumber") ||
                        !columnList.ContainsKey("PitLaneOrderNumberBefore") ||
                        !columnList.ContainsKey("PitLaneOrderNumberAfter") ||
                        !columnList.ContainsKey("SpeedTrapOrderNumberBefore") ||
                        !columnList.ContainsKey("SpeedTrapOrderNumberAfter") ||
                        !columnList.ContainsKey("SpeedTrapBeforeLengthMeters") ||
                        !columnList.ContainsKey("DecoderMicroseconds") ||
                        !columnList.ContainsKey("DecoderMicrosecondsUTCAdjustment") ||
                        !columnList.ContainsKey("MicrosecondsUTC") ||
                        !columnList.ContainsKey("ReceivedDateTimeUTC") ||
                        !columnList.ContainsKey("ManualNumber") ||
                        !columnList.ContainsKey("IsForced") ||
                        !columnList.ContainsKey("TransponderType") ||
                        !columnList.ContainsKey("TransponderNumber") ||
                        !columnList.ContainsKey("CarID") ||
                        !columnList.ContainsKey("VideoFrequency") ||
                        !columnList.ContainsKey("LaneNumber") ||
                        !columnList.ContainsKey("PassingNumber") ||
                        !columnList.ContainsKey("NumberOfHits") ||
                        !columnList.ContainsKey("SignalStrength") ||
                        !columnList.ContainsKey("Voltage") ||
                        !columnList.ContainsKey("TemperatureCelcius") ||
                        !columnList.ContainsKey("RawRecordData"))
                    {
                        // The message does not say which column is missing. For example, a header
                        // spelled "IsFinishLine" instead of "IsFinishline" fails here because the
                        // match is case-sensitive.
                        ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", "The header row is missing a required column.  Check the passing record header line and try again.");
                        return new List<PassingRecord>();
                    }

                    //check for extra columns not supported
                    foreach (string columnName in columnList.Keys)
                    {
                        // This list names the same 39 columns as the required check above.
                        // Together the two checks mean the header must contain exactly those
                        // names, each once, in any order; one extra column such as "Notes" rejects
                        // the file.
                        if (columnName != "Type" &&
                            columnName != "DecoderOrderNumber" &&
                            columnName != "IsStagingLine" &&
                            columnName != "IsStartTrigger" &&
                            columnName != "IsSixtyFootLine" &&
                            columnName != "IsMidLine" &&
                            columnName != "IsHoleShot" &&
                            columnName != "IsLapCounter" &&
                            columnName != "IsFinishline" &&
                            columnName != "SectorOrderNumberBefore" &&
                            columnName != "SectorOrderNumberAfter" &&
                            columnName != "SplitOrderNumberBefore" &&
                            columnName != "SplitOrderNumberAfter" &&
                            columnName != "SegmentOrderNumberBefore" &&
                            columnName != "SegmentOrderNumberAfter" &&
                            columnName != "IsJokerLaneTrigger" &&
                            columnName != "JokerLaneOrderNumber" &&
                            columnName != "PitLaneOrderNumberBefore" &&
                            columnName != "PitLaneOrderNumberAfter" &&
                            columnName != "SpeedTrapOrderNumberBefore" &&
                            columnName != "SpeedTrapOrderNumberAfter" &&
                            columnName != "SpeedTrapBeforeLengthMeters" &&
                            columnName != "DecoderMicroseconds" &&
                            columnName != "DecoderMicrosecondsUTCAdjustment" &&
                            columnName != "MicrosecondsUTC" &&
                            columnName != "ReceivedDateTimeUTC" &&
                            columnName != "ManualNumber" &&
                            columnName != "IsForced" &&
                            columnName != "TransponderType" &&
                            columnName != "TransponderNumber" &&
                            columnName != "CarID" &&
                            columnName != "VideoFrequency" &&
                            columnName != "LaneNumber" &&
                            columnName != "PassingNumber" &&
                            columnName != "NumberOfHits" &&
                            columnName != "SignalStrength" &&
                            columnName != "Voltage" &&
                            columnName != "TemperatureCelcius" &&
                            columnName != "RawRecordData")
                        {
                            // Reports only the first unknown name found in dictionary order and
                            // stops; the data rows are never read.
                            ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", string.Format("An unknown header column name of '{0}' was found.  Unable to continue.", columnName));
                            return new List<PassingRecord>();
                        }

                    }

                    // Gathers one message per failed row across the whole file, so the user sees
                    // every bad line in one message rather than stopping at the first.
                    List<string> errorList = new List<string>();
                    // Each pass reads one record. A file with a header and no data rows never
                    // enters the loop, leaves errorList empty, and returns the empty uploadRecords
                    // list without any message.
                    while (csv.Read())
                    {
                        lineCount++;

                        // Pulls every field of the current record by header name in header order.
                        // Because header names are unique, position i in this list holds the field
                        // of the column that columnList maps to i, which is what
                        // currentLineList[columnList[name]] relies on below.
                        List<string> currentLine = new List<string>();
                        foreach (string headerName in headerRow)
                        {
                            currentLine.Add(csv.GetField<string>(headerName));
                        }

                        // An array copy of the row's fields, indexed through columnList for every
                        // check and parse that follows.
                        var currentLineList = currentLine.ToArray();

                        if (currentLineList.Length != columnList.Count())
                        {
                            errorList.Add(String.Format("Line {0} does not have the same amount of columns as the header.", lineCount));
                            continue;
                        }

                        // The blank checks run in a fixed order and each ends with continue, so a
                        // row with several blank fields reports only the first one in this order.
                        // Blank means null, empty or only whitespace.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["Type"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for Type.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["DecoderOrderNumber"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for DecoderOrderNumber.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsStagingLine"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsStagingLine.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsStartTrigger"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsStartTrigger.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsSixtyFootLine"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsSixtyFootLine.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsMidLine"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsMidLine.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsHoleShot"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsHoleShot.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsLapCounter"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsLapCounter.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsFinishline"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsFinishline.", lineCount));
                            continue;
                        }

                        // Sector and split order numbers are required on every row, while the
                        // segment, pit lane, speed trap and joker lane order numbers are not
                        // checked here and may be left blank.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["SectorOrderNumberBefore"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for SectorOrderNumberBefore.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["SectorOrderNumberAfter"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for SectorOrderNumberAfter.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["SplitOrderNumberBefore"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for SplitOrderNumberBefore.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["SplitOrderNumberAfter"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for SplitOrderNumberAfter.", lineCount));
                            continue;
                        }

                        // IsJokerLaneTrigger must always carry a value, but JokerLaneOrderNumber
                        // is optional and is only parsed when it is filled in.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsJokerLaneTrigger"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsJokerLaneTrigger.", lineCount));
                            continue;
                        }

                        // MicrosecondsUTC is required, while DecoderMicroseconds and
                        // DecoderMicrosecondsUTCAdjustment are optional and skipped when blank.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["MicrosecondsUTC"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for MicrosecondsUTC.", lineCount));
                            continue;
                        }

                        // Only presence is checked here; the value must also match
                        // ScoringEngineGlobal.DateTimeSecondsFormatString when it is parsed
                        // further down.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["ReceivedDateTimeUTC"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for ReceivedDateTimeUTC.", lineCount));
                            continue;
                        }

                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["IsForced"]]))
                        {
                            errorList.Add(String.Format("Line {0} is missing a value for IsForced.", lineCount));
                            continue;
                        }

                        // A row is rejected only when all five of these are blank. Any one
                        // non-blank value is enough to pass, so a row with only TransponderType
                        // filled in, or only LaneNumber, gets past this check. CarID is not part
                        // of this group.
                        if (String.IsNullOrWhiteSpace(currentLineList[columnList["ManualNumber"]]) &&
                            String.IsNullOrWhiteSpace(currentLineList[columnList["TransponderType"]]) &&
                            String.IsNullOrWhiteSpace(currentLineList[columnList["TransponderNumber"]]) &&
                            String.IsNullOrWhiteSpace(currentLineList[columnList["VideoFrequency"]]) &&
                            String.IsNullOrWhiteSpace(currentLineList[columnList["LaneNumber"]]))
                        {
                            errorList.Add(String.Format("Line {0} needs either a ManualNumber, TransponderType and TransponderNumber, VideoFrequency or LaneNumber.", lineCount));
                            continue;
                        }

                        // Properties of optional columns left blank on the row are never assigned
                        // and keep whatever value a new PassingRecord starts with.
                        PassingRecord passingRecord = new PassingRecord();

                        //required fields
                        if (columnList.ContainsKey("Type"))
                        {
                            PassingRecordType newPRType;
                            // Enum.TryParse with this overload is case-sensitive, so "finish"
                            // fails where the exact member name is needed. It also accepts numeric
                            // text, including numbers that match no named PassingRecordType
                            // member.
                            if (!Enum.TryParse(currentLineList[columnList["Type"]].Trim(), out newPRType))
                            {
                                errorList.Add(string.Format("Line {0} invalid Type {1}", lineCount, currentLineList[columnList["Type"]].Trim()));
                                continue;
                            }
                            passingRecord.Type = newPRType;
                        }

                        if (columnList.ContainsKey("DecoderOrderNumber"))
                        {
                            long newDecoderOrderNumber;
                            // long.TryParse uses the current culture with integer style:
                            // surrounding whitespace and a leading sign are allowed, so "-5"
                            // parses, while "5.0", "1e3" or a value beyond the range of long such
                            // as 9223372036854775808 return false and log this error.
                            if (!long.TryParse(currentLineList[columnList["DecoderOrderNumber"]].Trim(), out newDecoderOrderNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid DecoderOrderNumber {1}", lineCount, currentLineList[columnList["DecoderOrderNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.DecoderOrderNumber = newDecoderOrderNumber;
                        }

                        if (columnList.ContainsKey("IsStagingLine"))
                        {
                            bool newIsStagingLine;
                            // bool.TryParse accepts "true" or "false" in any letter case, such as
                            // "True" or "FALSE". Text such as "1", "0", "yes" or "Y" fails and
                            // rejects the row.
                            if (!bool.TryParse(currentLineList[columnList["IsStagingLine"]].Trim(), out newIsStagingLine))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsStagingLine {1}", lineCount, currentLineList[columnList["IsStagingLine"]].Trim()));
                                continue;
                            }
                            passingRecord.IsStagingLine = newIsStagingLine;
                        }

                        if (columnList.ContainsKey("IsStartTrigger"))
                        {
                            bool newIsStartTrigger;
                            if (!bool.TryParse(currentLineList[columnList["IsStartTrigger"]].Trim(), out newIsStartTrigger))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsStartTrigger {1}", lineCount, currentLineList[columnList["IsStartTrigger"]].Trim()));
                                continue;
                            }
                            passingRecord.IsStartTrigger = newIsStartTrigger;
                        }

                        if (columnList.ContainsKey("IsSixtyFootLine"))
                        {
                            bool newIsSixtyFootLine;
                            if (!bool.TryParse(currentLineList[columnList["IsSixtyFootLine"]].Trim(), out newIsSixtyFootLine))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsSixtyFootLine {1}", lineCount, currentLineList[columnList["IsSixtyFootLine"]].Trim()));
                                continue;
                            }
                            passingRecord.IsSixtyFootLine = newIsSixtyFootLine;
                        }

                        if (columnList.ContainsKey("IsMidLine"))
                        {
                            bool newIsMidLine;
                            if (!bool.TryParse(currentLineList[columnList["IsMidLine"]].Trim(), out newIsMidLine))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsMidLine {1}", lineCount, currentLineList[columnList["IsMidLine"]].Trim()));
                                continue;
                            }
                            passingRecord.IsMidLine = newIsMidLine;
                        }

                        if (columnList.ContainsKey("IsHoleShot"))
                        {
                            bool newIsHoleShot;
                            if (!bool.TryParse(currentLineList[columnList["IsHoleShot"]].Trim(), out newIsHoleShot))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsHoleShot {1}", lineCount, currentLineList[columnList["IsHoleShot"]].Trim()));
                                continue;
                            }
                            passingRecord.IsHoleShot = newIsHoleShot;
                        }

                        if (columnList.ContainsKey("IsLapCounter"))
                        {
                            bool newIsLapCounter;
                            if (!bool.TryParse(currentLineList[columnList["IsLapCounter"]].Trim(), out newIsLapCounter))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsLapCounter {1}", lineCount, currentLineList[columnList["IsLapCounter"]].Trim()));
                                continue;
                            }
                            passingRecord.IsLapCounter = newIsLapCounter;
                        }

                        if (columnList.ContainsKey("IsFinishline"))
                        {
                            bool newIsFinishline;
                            if (!bool.TryParse(currentLineList[columnList["IsFinishline"]].Trim(), out newIsFinishline))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsFinishline {1}", lineCount, currentLineList[columnList["IsFinishline"]].Trim()));
                                continue;
                            }
                            // The header column is spelled IsFinishline, while the value is stored
                            // in the IsFinishLine property.
                            passingRecord.IsFinishLine = newIsFinishline;
                        }

                        if (columnList.ContainsKey("SectorOrderNumberBefore"))
                        {
                            long newSectorOrderNumberBefore;
                            // This column passed the blank check above, so it always has text here
                            // and only the parse can fail.
                            if (!long.TryParse(currentLineList[columnList["SectorOrderNumberBefore"]].Trim(), out newSectorOrderNumberBefore))
                            {
                                errorList.Add(string.Format("Line {0} invalid SectorOrderNumberBefore {1}", lineCount, currentLineList[columnList["SectorOrderNumberBefore"]].Trim()));
                                continue;
                            }
                            passingRecord.SectorOrderNumberBefore = newSectorOrderNumberBefore;
                        }

                        if (columnList.ContainsKey("SectorOrderNumberAfter"))
                        {
                            long newSectorOrderNumberAfter;
                            if (!long.TryParse(currentLineList[columnList["SectorOrderNumberAfter"]].Trim(), out newSectorOrderNumberAfter))
                            {
                                errorList.Add(string.Format("Line {0} invalid SectorOrderNumberAfter {1}", lineCount, currentLineList[columnList["SectorOrderNumberAfter"]].Trim()));
                                continue;
                            }
                            passingRecord.SectorOrderNumberAfter = newSectorOrderNumberAfter;
                        }

                        if (columnList.ContainsKey("SplitOrderNumberBefore"))
                        {
                            long newSplitOrderNumberBefore;
                            if (!long.TryParse(currentLineList[columnList["SplitOrderNumberBefore"]].Trim(), out newSplitOrderNumberBefore))
                            {
                                errorList.Add(string.Format("Line {0} invalid SplitOrderNumberBefore {1}", lineCount, currentLineList[columnList["SplitOrderNumberBefore"]].Trim()));
                                continue;
                            }
                            passingRecord.SplitOrderNumberBefore = newSplitOrderNumberBefore;
                        }

                        if (columnList.ContainsKey("SplitOrderNumberAfter"))
                        {
                            long newSplitOrderNumberAfter;
                            if (!long.TryParse(currentLineList[columnList["SplitOrderNumberAfter"]].Trim(), out newSplitOrderNumberAfter))
                            {
                                errorList.Add(string.Format("Line {0} invalid SplitOrderNumberAfter {1}", lineCount, currentLineList[columnList["SplitOrderNumberAfter"]].Trim()));
                                continue;
                            }
                            passingRecord.SplitOrderNumberAfter = newSplitOrderNumberAfter;
                        }

                        // Pattern for optional columns: a blank value skips parsing and leaves the
                        // property unset, while any non-blank value must parse or the whole row is
                        // rejected. For example an empty field is fine, but "abc" logs an error.
                        if (columnList.ContainsKey("SegmentOrderNumberBefore") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SegmentOrderNumberBefore"]].Trim()))
                        {
                            long newSegmentOrderNumberBefore;
                            if (!long.TryParse(currentLineList[columnList["SegmentOrderNumberBefore"]].Trim(), out newSegmentOrderNumberBefore))
                            {
                                errorList.Add(string.Format("Line {0} invalid SegmentOrderNumberBefore {1}", lineCount, currentLineList[columnList["SegmentOrderNumberBefore"]].Trim()));
                                continue;
                            }
                            passingRecord.SegmentOrderNumberBefore = newSegmentOrderNumberBefore;
                        }

                        if (columnList.ContainsKey("SegmentOrderNumberAfter") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SegmentOrderNumberAfter"]].Trim()))
                        {
                            long newSegmentOrderNumberAfter;
                            if (!long.TryParse(currentLineList[columnList["SegmentOrderNumberAfter"]].Trim(), out newSegmentOrderNumberAfter))
                            {
                                errorList.Add(string.Format("Line {0} invalid SegmentOrderNumberAfter {1}", lineCount, currentLineList[columnList["SegmentOrderNumberAfter"]].Trim()));
                                continue;
                            }
                            passingRecord.SegmentOrderNumberAfter = newSegmentOrderNumberAfter;
                        }

                        if (columnList.ContainsKey("IsJokerLaneTrigger"))
                        {
                            bool newIsJokerLaneTrigger;
                            if (!bool.TryParse(currentLineList[columnList["IsJokerLaneTrigger"]].Trim(), out newIsJokerLaneTrigger))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsJokerLaneTrigger {1}", lineCount, currentLineList[columnList["IsJokerLaneTrigger"]].Trim()));
                                continue;
                            }
                            passingRecord.IsJokerLaneTrigger = newIsJokerLaneTrigger;
                        }

                        // Parsed only when filled in, independent of whether IsJokerLaneTrigger on
                        // the same row is true or false.
                        if (columnList.ContainsKey("JokerLaneOrderNumber") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["JokerLaneOrderNumber"]].Trim()))
                        {
                            long newJokerLaneOrderNumber;
                            if (!long.TryParse(currentLineList[columnList["JokerLaneOrderNumber"]].Trim(), out newJokerLaneOrderNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid JokerLaneOrderNumber {1}", lineCount, currentLineList[columnList["JokerLaneOrderNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.JokerLaneOrderNumber = newJokerLaneOrderNumber;
                        }

                        // The pit lane before and after numbers are handled separately, so a row
                        // may carry one of them without the other.
                        if (columnList.ContainsKey("PitLaneOrderNumberBefore") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["PitLaneOrderNumberBefore"]].Trim()))
                        {
                            long newPitLaneOrderNumberBefore;
                            if (!long.TryParse(currentLineList[columnList["PitLaneOrderNumberBefore"]].Trim(), out newPitLaneOrderNumberBefore))
                            {
                                errorList.Add(string.Format("Line {0} invalid PitLaneOrderNumberBefore {1}", lineCount, currentLineList[columnList["PitLaneOrderNumberBefore"]].Trim()));
                                continue;
                            }
                            passingRecord.PitLaneOrderNumberBefore = newPitLaneOrderNumberBefore;
                        }

                        if (columnList.ContainsKey("PitLaneOrderNumberAfter") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["PitLaneOrderNumberAfter"]].Trim()))
                        {
                            long newPitLaneOrderNumberAfter;
                            if (!long.TryParse(currentLineList[columnList["PitLaneOrderNumberAfter"]].Trim(), out newPitLaneOrderNumberAfter))
                            {
                                errorList.Add(string.Format("Line {0} invalid PitLaneOrderNumberAfter {1}", lineCount, currentLineList[columnList["PitLaneOrderNumberAfter"]].Trim()));
                                continue;
                            }
                            passingRecord.PitLaneOrderNumberAfter = newPitLaneOrderNumberAfter;
                        }

                        // The speed trap before and after numbers and the length below are each
                        // optional on their own; no check ties them together.
                        if (columnList.ContainsKey("SpeedTrapOrderNumberBefore") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SpeedTrapOrderNumberBefore"]].Trim()))
                        {
                            long newSpeedTrapOrderNumberBefore;
                            if (!long.TryParse(currentLineList[columnList["SpeedTrapOrderNumberBefore"]].Trim(), out newSpeedTrapOrderNumberBefore))
                            {
                                errorList.Add(string.Format("Line {0} invalid SpeedTrapOrderNumberBefore {1}", lineCount, currentLineList[columnList["SpeedTrapOrderNumberBefore"]].Trim()));
                                continue;
                            }
                            passingRecord.SpeedTrapOrderNumberBefore = newSpeedTrapOrderNumberBefore;
                        }

                        if (columnList.ContainsKey("SpeedTrapOrderNumberAfter") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SpeedTrapOrderNumberAfter"]].Trim()))
                        {
                            long newSpeedTrapOrderNumberAfter;
                            if (!long.TryParse(currentLineList[columnList["SpeedTrapOrderNumberAfter"]].Trim(), out newSpeedTrapOrderNumberAfter))
                            {
                                errorList.Add(string.Format("Line {0} invalid SpeedTrapOrderNumberAfter {1}", lineCount, currentLineList[columnList["SpeedTrapOrderNumberAfter"]].Trim()));
                                continue;
                            }
                            passingRecord.SpeedTrapOrderNumberAfter = newSpeedTrapOrderNumberAfter;
                        }

                        if (columnList.ContainsKey("SpeedTrapBeforeLengthMeters") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SpeedTrapBeforeLengthMeters"]].Trim()))
                        {
                            decimal newSpeedTrapBeforeLengthMeters;
                            // decimal.TryParse uses the current thread culture and number style,
                            // not ScoringEngineGlobal.CultureInfo, so the decimal and thousands
                            // separators it accepts follow the machine's settings. Under a culture
                            // using a period as decimal separator, "12.5" gives 12.5 and "1,200.5"
                            // gives 1200.5.
                            if (!decimal.TryParse(currentLineList[columnList["SpeedTrapBeforeLengthMeters"]].Trim(), out newSpeedTrapBeforeLengthMeters))
                            {
                                errorList.Add(string.Format("Line {0} invalid SpeedTrapBeforeLengthMeters {1}", lineCount, currentLineList[columnList["SpeedTrapBeforeLengthMeters"]].Trim()));
                                continue;
                            }
                            passingRecord.SpeedTrapBeforeLengthMeters = newSpeedTrapBeforeLengthMeters;
                        }

                        // Optional; when present it must be a whole number that fits in a long.
                        if (columnList.ContainsKey("DecoderMicroseconds") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["DecoderMicroseconds"]].Trim()))
                        {
                            long newDecoderMicroseconds;
                            if (!long.TryParse(currentLineList[columnList["DecoderMicroseconds"]].Trim(), out newDecoderMicroseconds))
                            {
                                errorList.Add(string.Format("Line {0} invalid DecoderMicroseconds {1}", lineCount, currentLineList[columnList["DecoderMicroseconds"]].Trim()));
                                continue;
                            }
                            passingRecord.DecoderMicroseconds = newDecoderMicroseconds;
                        }

                        // Optional like DecoderMicroseconds; a leading minus sign is accepted, so
                        // negative adjustments parse.
                        if (columnList.ContainsKey("DecoderMicrosecondsUTCAdjustment") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["DecoderMicrosecondsUTCAdjustment"]].Trim()))
                        {
                            long newDecoderMicrosecondsUTCAdjustment;
                            if (!long.TryParse(currentLineList[columnList["DecoderMicrosecondsUTCAdjustment"]].Trim(), out newDecoderMicrosecondsUTCAdjustment))
                            {
                                errorList.Add(string.Format("Line {0} invalid DecoderMicrosecondsUTCAdjustment {1}", lineCount, currentLineList[columnList["DecoderMicrosecondsUTCAdjustment"]].Trim()));
                                continue;
                            }
                            passingRecord.DecoderMicrosecondsUTCAdjustment = newDecoderMicrosecondsUTCAdjustment;
                        }

                        if (columnList.ContainsKey("MicrosecondsUTC"))
                        {
                            long newMicrosecondsUTC;
                            // Required, and stored as a whole number of microseconds; a fractional
                            // value such as "10.5" fails the long parse.
                            if (!long.TryParse(currentLineList[columnList["MicrosecondsUTC"]].Trim(), out newMicrosecondsUTC))
                            {
                                errorList.Add(string.Format("Line {0} invalid MicrosecondsUTC {1}", lineCount, currentLineList[columnList["MicrosecondsUTC"]].Trim()));
                                continue;
                            }
                            passingRecord.MicrosecondsUTC = newMicrosecondsUTC;
                        }

                        if (columnList.ContainsKey("ReceivedDateTimeUTC"))
                        {
                            DateTime newReceivedDateTimeUTC;
                            // The text must match ScoringEngineGlobal.DateTimeSecondsFormatString
                            // exactly, read with the invariant culture so month and day names do
                            // not depend on the machine. DateTimeStyles.None allows no extra
                            // whitespace, which the Trim call has already removed.
                            if (!DateTime.TryParseExact(currentLineList[columnList["ReceivedDateTimeUTC"]].Trim(), ScoringEngineGlobal.DateTimeSecondsFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out newReceivedDateTimeUTC))
                            {
                                errorList.Add(string.Format("Line {0} invalid ReceivedDateTimeUTC {1}", lineCount, currentLineList[columnList["ReceivedDateTimeUTC"]].Trim()));
                                continue;
                            }
                            passingRecord.ReceivedDateTimeUTC = newReceivedDateTimeUTC;
                        }

                        if (columnList.ContainsKey("ManualNumber") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["ManualNumber"]].Trim()))
                        {
                            long newManualNumber;
                            // Optional, but when present it must parse as a long; it is also one
                            // of the five values that satisfy the identifier check above.
                            if (!long.TryParse(currentLineList[columnList["ManualNumber"]].Trim(), out newManualNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid ManualNumber {1}", lineCount, currentLineList[columnList["ManualNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.ManualNumber = newManualNumber;
                        }

                        if (columnList.ContainsKey("IsForced"))
                        {
                            bool newIsForced;
                            // Required like the other flag columns; only true or false text in any
                            // letter case is accepted.
                            if (!bool.TryParse(currentLineList[columnList["IsForced"]].Trim(), out newIsForced))
                            {
                                errorList.Add(string.Format("Line {0} invalid IsForced {1}", lineCount, currentLineList[columnList["IsForced"]].Trim()));
                                continue;
                            }
                            passingRecord.IsForced = newIsForced;
                        }

                        if (columnList.ContainsKey("TransponderType") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["TransponderType"]].Trim()))
                        {
                            TransponderType newTransponderType;
                            // Same parsing rules as Type: case-sensitive names, and numeric text
                            // is accepted even if it matches no named TransponderType member.
                            if (!Enum.TryParse(currentLineList[columnList["TransponderType"]].Trim(), out newTransponderType))
                            {
                                errorList.Add(string.Format("Line {0} invalid TransponderType {1}", lineCount, currentLineList[columnList["TransponderType"]].Trim()));
                                continue;
                            }
                            passingRecord.TransponderType = newTransponderType;
                        }

                        if (columnList.ContainsKey("TransponderNumber") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["TransponderNumber"]].Trim()))
                        {
                            // The length is checked on the trimmed text before parsing, so at most
                            // 8 characters are allowed, counting a sign. "12345678" passes and
                            // becomes 12345678, while "123456789" is rejected here with a length
                            // message.
                            if (currentLineList[columnList["TransponderNumber"]].Trim().Length > 8)
                            {
                                errorList.Add(string.Format("Line {0} invalid TransponderNumber length {1}", lineCount, currentLineList[columnList["TransponderNumber"]].Trim()));
                                continue;
                            }
                            long newTransponderNumber;
                            // Reached only for text of 8 characters or fewer, so a parse failure
                            // here means non-numeric text such as "AB12".
                            if (!long.TryParse(currentLineList[columnList["TransponderNumber"]].Trim(), out newTransponderNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid TransponderNumber {1}", lineCount, currentLineList[columnList["TransponderNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.TransponderNumber = newTransponderNumber;
                        }

                        if (columnList.ContainsKey("CarID") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["CarID"]].Trim()))
                        {
                            long newCarID;
                            // Non-numeric text fails here with the same message the range check
                            // below uses.
                            if (!long.TryParse(currentLineList[columnList["CarID"]].Trim(), out newCarID))
                            {
                                errorList.Add(string.Format("Line {0} invalid CarID {1}", lineCount, currentLineList[columnList["CarID"]].Trim()));
                                continue;
                            }

                            // The range check works on the parsed number, so "09" passes as 9
                            // while "10" or "12" are rejected. Only values above 9 are tested.
                            if (newCarID > 9)
                            {
                                errorList.Add(string.Format("Line {0} invalid CarID {1}", lineCount, currentLineList[columnList["CarID"]].Trim()));
                                continue;
                            }

                            passingRecord.CarID = newCarID;
                        }

                        if (columnList.ContainsKey("VideoFrequency") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["VideoFrequency"]].Trim()))
                        {
                            // Same length rule as TransponderNumber with a limit of 4 characters:
                            // "5800" passes, "58000" is rejected before any parse.
                            if (currentLineList[columnList["VideoFrequency"]].Trim().Length > 4)
                            {
                                errorList.Add(string.Format("Line {0} invalid VideoFrequency length {1}", lineCount, currentLineList[columnList["VideoFrequency"]].Trim()));
                                continue;
                            }
                            long newVideoFrequency;
                            if (!long.TryParse(currentLineList[columnList["VideoFrequency"]].Trim(), out newVideoFrequency))
                            {
                                errorList.Add(string.Format("Line {0} invalid VideoFrequency {1}", lineCount, currentLineList[columnList["VideoFrequency"]].Trim()));
                                continue;
                            }
                            passingRecord.VideoFrequency = newVideoFrequency;
                        }

                        if (columnList.ContainsKey("LaneNumber") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["LaneNumber"]].Trim()))
                        {
                            long newLaneNumber;
                            // Optional; when present it counts toward the identifier rule checked
                            // above and must parse as a long.
                            if (!long.TryParse(currentLineList[columnList["LaneNumber"]].Trim(), out newLaneNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid LaneNumber {1}", lineCount, currentLineList[columnList["LaneNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.LaneNumber = newLaneNumber;
                        }

                        if (columnList.ContainsKey("PassingNumber") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["PassingNumber"]].Trim()))
                        {
                            long newPassingNumber;
                            // Optional whole number; blank leaves PassingNumber unset.
                            if (!long.TryParse(currentLineList[columnList["PassingNumber"]].Trim(), out newPassingNumber))
                            {
                                errorList.Add(string.Format("Line {0} invalid PassingNumber {1}", lineCount, currentLineList[columnList["PassingNumber"]].Trim()));
                                continue;
                            }
                            passingRecord.PassingNumber = newPassingNumber;
                        }

                        if (columnList.ContainsKey("NumberOfHits") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["NumberOfHits"]].Trim()))
                        {
                            long newNumberOfHits;
                            // Optional whole number; a decimal value such as "3.0" is rejected
                            // rather than rounded.
                            if (!long.TryParse(currentLineList[columnList["NumberOfHits"]].Trim(), out newNumberOfHits))
                            {
                                errorList.Add(string.Format("Line {0} invalid NumberOfHits {1}", lineCount, currentLineList[columnList["NumberOfHits"]].Trim()));
                                continue;
                            }
                            passingRecord.NumberOfHits = newNumberOfHits;
                        }

                        if (columnList.ContainsKey("SignalStrength") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["SignalStrength"]].Trim()))
                        {
                            long newSignalStrength;
                            // Optional whole number, with a leading sign allowed by the integer
                            // parse.
                            if (!long.TryParse(currentLineList[columnList["SignalStrength"]].Trim(), out newSignalStrength))
                            {
                                errorList.Add(string.Format("Line {0} invalid SignalStrength {1}", lineCount, currentLineList[columnList["SignalStrength"]].Trim()));
                                continue;
                            }
                            passingRecord.SignalStrength = newSignalStrength;
                        }

                        if (columnList.ContainsKey("Voltage") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["Voltage"]].Trim()))
                        {
                            decimal newVoltage;
                            // Parsed as decimal with the current thread culture, the same way as
                            // SpeedTrapBeforeLengthMeters.
                            if (!decimal.TryParse(currentLineList[columnList["Voltage"]].Trim(), out newVoltage))
                            {
                                errorList.Add(string.Format("Line {0} invalid Voltage {1}", lineCount, currentLineList[columnList["Voltage"]].Trim()));
                                continue;
                            }
                            passingRecord.Voltage = newVoltage;
                        }

                        if (columnList.ContainsKey("TemperatureCelcius") &&
                            !String.IsNullOrWhiteSpace(currentLineList[columnList["TemperatureCelcius"]].Trim()))
                        {
                            long newTemperatureCelcius;
                            // Stored as a whole number, so a reading such as "21.5" fails the long
                            // parse and rejects the row.
                            if (!long.TryParse(currentLineList[columnList["TemperatureCelcius"]].Trim(), out newTemperatureCelcius))
                            {
                                errorList.Add(string.Format("Line {0} invalid TemperatureCelcius {1}", lineCount, currentLineList[columnList["TemperatureCelcius"]].Trim()));
                                continue;
                            }
                            passingRecord.TemperatureCelcius = newTemperatureCelcius;
                        }

                        if (columnList.ContainsKey("RawRecordData"))
                        {
                            // Copied as read, without trimming or parsing, and may be empty; this
                            // column never causes a row error.
                            passingRecord.RawRecordData = currentLineList[columnList["RawRecordData"]];
                        }

                        // Reached only after every check and parse on the row succeeded, so each
                        // stored record has all required fields set.
                        uploadRecords.Add(passingRecord);
                    }

                    //after done checking, show errors
                    if (errorList.Count > 0)
                    {
                        // Each logged line is appended followed by Environment.NewLine, one
                        // message per rejected row, in file order.
                        string error = "The following passing records were invalid.  Please correct these lines and then try again:" + Environment.NewLine;
                        foreach (string errorStr in errorList)
                        {
                            error = error + errorStr + Environment.NewLine;
                        }

                        ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", error);
                        // Good rows are dropped along with the bad ones, so after the user
                        // corrects the file the whole file is imported again.
                        return new List<PassingRecord>();
                    }

                }

                // Reached when no row failed, including when the file had only a header and the
                // list is empty.
                return uploadRecords;
            }
            catch (IOException ex)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing file or folder lands here and shows the system's own message.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", ex.Message);
                return new List<PassingRecord>();
            }
            catch
            {
                // Catches every other exception, for example the ArgumentException from a repeated
                // header name or a failure raised by CsvHelper while reading, and replaces it with
                // a general message that does not name the cause.
                ScoringEngineGlobal.ShowErrorMessage("Analyze Passing Record Import", "An error occurred analyzing your import file.  Please verify the document is available and in the proper format and try again.");
                return new List<PassingRecord>();
            }



        }

    }
}
