/*
 * Sends race results by SMS, prints and archives lineup reports, starts the next race in the
 * sequence, and pushes live race, driver and GPS data to the broadcast worker. Report, SMS and
 * broadcast sends run as fire-and-forget tasks so the caller is not held up by printing, exporting
 * or network work. Driver broadcasts are delta-based: _lastDriverData holds the previous snapshot,
 * BroadcastAllDriverData sends a full set and stores it, and BroadcastDriverDataChanges sends only
 * keys whose values differ from that snapshot. StartStopRaceBroadcasting clears these caches
 * first, so every later comparison starts from a known baseline.
 */
using TorteRex.Broadcasting;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel
    {
        private void SMSRaceResult()
        {
            // The send runs on a background task and is not awaited, so any failure inside the SMS
            // helper never reaches the caller.
            _ = Task.Run(() =>
            {

                // Drag races use a separate result sender; every other start type goes through the
                // general race result sender. Both receive null as the second argument.
                if (StartType == StartType.DoubleEliminationDragRace)
                {
                    SMSHelper.SendDragRaceResult(_currentRaceSelectionRaceViewModel!.RaceLID, null);
                }
                else
                {
                    SMSHelper.SendRaceResult(_currentRaceSelectionRaceViewModel!.RaceLID, null);
                }
            });
        }

        private void PrintLineups(List<long> raceLIDs)
        {
            // Report data is built on the calling thread; only the printing itself moves to the
            // background task.
            var data = ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent!.LID, ScoringEngineGlobal.SelectedRound!.LID, raceLIDs, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            _ = Task.Run(() =>
            {
                // Printing goes through the RDLC manager only on Windows 6.1 or later; on any
                // other system the task finishes without printing anything.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    // The copy count is narrowed to short for the print call, and the page size is
                    // converted from the model's enum to the reporting one.
                    RdlcReportingManager.PrintReport(data, ScoringEngineGlobal.PrimaryPrinter!, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                }
            });
        }
        private void ArchiveLineups(List<long> raceLIDs)
        {
            // Builds the same lineup report data as PrintLineups, so printed and archived lineups
            // match for the same settings.
            var data = ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent!.LID, ScoringEngineGlobal.SelectedRound!.LID, raceLIDs, ScoringEngineGlobal.LineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            _ = Task.Run(() =>
            {
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {

                    // Each format flag is checked on its own, so enabling PDF and Excel writes two
                    // files. Every file uses data.ExportFileName inside a per-event subfolder of
                    // that format's base folder.
                    if (ScoringEngineGlobal.IsPDFCreated)
                    {
                        RdlcReportingManager.ExportReport(data, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PDF, ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, ScoringEngineGlobal.SelectedEvent), data.ExportFileName);
                    }
                    if (ScoringEngineGlobal.IsPNGCreated)
                    {
                        RdlcReportingManager.ExportReport(data, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PNG, ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, ScoringEngineGlobal.SelectedEvent), data.ExportFileName);
                    }
                    if (ScoringEngineGlobal.IsWordCreated)
                    {
                        RdlcReportingManager.ExportReport(data, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Word, ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, ScoringEngineGlobal.SelectedEvent), data.ExportFileName);
                    }
                    if (ScoringEngineGlobal.IsExcelCreated)
                    {
                        RdlcReportingManager.ExportReport(data, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Excel, ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, ScoringEngineGlobal.SelectedEvent), data.ExportFileName);
                    }
                }
            });
        }

        /// <summary>
        /// Pre-triggers the start of the race after the current one. Start time priority: the
        /// explicit argument, else a time read from the start/finish decoder, else the local clock
        /// if the decoder does not answer in time.
        /// </summary>
        private void StartNextRace(long? startMicrosecondsUTC = null)
        {
            if (!IsNextRaceStartable())
            {
                return;
            }

            // IndexOf returns -1 when the current race is not in the selection list; there is then
            // no reliable next race, so nothing happens.
            int currentRaceSelectionRaceViewModelIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel!);

            if (currentRaceSelectionRaceViewModelIndex == -1)
            {
                return;
            }

            // The last race has no successor. With four races, index 3 equals Count - 1 and the
            // method returns.
            if (currentRaceSelectionRaceViewModelIndex == (_raceSelectionRaceViewModels.Count - 1))
            {
                return;
            }

            RaceSelectionRaceViewModel nextRaceSelectionRaceViewModel = _raceSelectionRaceViewModels[currentRaceSelectionRaceViewModelIndex + 1];

            if (startMicrosecondsUTC is null)
            {
                // Without an explicit time, a decoder must be Running or AutoStart. Otherwise the
                // method returns before changing anything: no start time, no sound, no button
                // state change.
                if (!(ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == TorteRex.Decoder.Objects.Enums.DecoderWorkerStatus.Running || ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == TorteRex.Decoder.Objects.Enums.DecoderWorkerStatus.AutoStart))
                {
                    return;
                }

                // The wait handle is reset and the received time cleared before the request, so a
                // signal or value left over from an earlier request cannot satisfy this wait.
                _decoderTimeReceivedForStartNextRaceEvent!.Reset();
                _decoderTimeReceivedMicrosecondsUTC = null;

                ScoringEngineGlobal.DecoderManager.RequestStartFinishLineDecoderTime();
                // Waits up to RACE_TIMEOUT_SECONDS for the signal, then copies
                // _decoderTimeReceivedMicrosecondsUTC into the next race and saves the race.
                if (_decoderTimeReceivedForStartNextRaceEvent.WaitOne(RACE_TIMEOUT_SECONDS))
                {
                    nextRaceSelectionRaceViewModel.IsStartPreTriggered = true;
                    nextRaceSelectionRaceViewModel.StartMicrosecondsUTC = _decoderTimeReceivedMicrosecondsUTC;
                    ScoringEngineGlobal.DataManager.UpdateRace(nextRaceSelectionRaceViewModel.Race!);
                }
                else
                {

                    // When no decoder time arrives in time, the start still proceeds, using the
                    // current clock time in UTC microseconds.
                    nextRaceSelectionRaceViewModel.IsStartPreTriggered = true;
                    nextRaceSelectionRaceViewModel.StartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
                    ScoringEngineGlobal.DataManager.UpdateRace(nextRaceSelectionRaceViewModel.Race!);
                }
            }
            else
            {
                nextRaceSelectionRaceViewModel.IsStartPreTriggered = true;
                nextRaceSelectionRaceViewModel.StartMicrosecondsUTC = startMicrosecondsUTC.Value;
                ScoringEngineGlobal.DataManager.UpdateRace(nextRaceSelectionRaceViewModel.Race!);
            }

            if (ScoringEngineGlobal.RaceSoundsStartOfTheRace)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsStartOfTheRace);
            }

            // The start button is disabled and false start enabled together. The child start
            // request reuses the stored start time so both sides share the same start instant.
            IsStartNextRaceEnabled = false;
            IsFalseStartNextRaceEnabled = true;
            ServiceHelper.SendChildForceStartNextRaceRequest(nextRaceSelectionRaceViewModel.StartMicrosecondsUTC!.Value);
        }

        /// <summary>
        /// Caps a seed result string at 50 characters. Null, empty or whitespace input is returned
        /// unchanged, and a 60-character string comes back as its first 50 characters.
        /// </summary>
        private string RestrictSeedResultLength(string seedResult)
        {
            if (string.IsNullOrWhiteSpace(seedResult))
            {
                return seedResult;
            }

            if (seedResult.Length <= 50)
            {
                return seedResult;
            }

            return seedResult.Substring(0, 50);
        }

        private void StartStopRaceBroadcasting()
        {
            // Runs only while broadcasting outside practice. The cached snapshots are replaced
            // with empty ones first, so the full sends that follow form the new baseline for later
            // change detection.
            if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting && !ScoringEngineGlobal.IsPracticeRunning)
            {
                _lastDriverData = new Dictionary<string, string?>();
                _lastEstimatedPositionDataHeader = null;
                _lastEstimatedPositionDataDrivers = new Dictionary<string, string?>();
                _lastSeriesPointsData = new Dictionary<string, string?>();

                BroadcastAllRaceData();
                DeviceCenterBroadcastLiveRaceState();
                BroadcastClockData();
                // BroadcastAllDriverData stores a fresh _lastDriverData here.
                // BroadcastDriverDataChanges depends on that snapshot to compute deltas.
                BroadcastAllDriverData();

                BroadcastEstimatedPositionDataHeader();
                // Estimated position and series points are sent after the header, using their own
                // change-tracking caches cleared above.
                BroadcastEstimatedPositionDataDriverChanges(true);
                BroadcastSeriesPointsDataChanges();
            }
        }

        private void BroadcastRaceDataTQChanges()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
            {
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return;
            }

            // Skipped while the race is being recalculated, so intermediate values from a
            // recalculation are never broadcast.
            if (_isRecalculatingRace)
            {
                return;
            }

            // The TQ line is stored on the last race data object. Until race data has been
            // broadcast once there is nothing to amend.
            if (_lastRaceData == null)
            {
                return;
            }

            _ = Task.Run(() =>
            {
                try
                {
                    // Builds the top qualifier label, or an empty string when there is no text.
                    // For example, text "X" in round-type order 2 becomes "X (Rnd 2)".
                    string top = string.IsNullOrWhiteSpace(_topQualifierText?.Trim()) ? string.Empty : string.Format("{0} (Rnd {1})", _topQualifierText.Trim(), _topQualifierTextRoundTypeOrderNumber);
                    // Race data is resent only when the label actually changed; the new label is
                    // stored before sending so repeated calls with the same text stay silent.
                    if (_lastRaceData.TQ != top)
                    {
                        _lastRaceData.TQ = top;
                        ScoringEngineGlobal.BroadcastWorker.SendRaceData(_lastRaceData);
                    }
                }
                catch (Exception error)
                {
                    // Errors on the background task are logged to ServiceError.txt instead of
                    // propagating, since nothing awaits this task.
                    Logger.Log("BroadcastRaceDataTQChanges Error", error.ToString(), "ServiceError.txt");
                }
            });
        }

        private void BroadcastAllDriverData()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
            {
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return;
            }

            if (_isRecalculatingRace)
            {
                return;
            }

            var driverDataDictionary = BroadcastGetNewDriverData();

            // Starts from a null-driver dictionary sized by the entry count. Any slot not filled
            // by current data is still sent, which clears it on the receiving side.
            Dictionary<string, string> deltaDriverData = LiveDataHelper.GenerateNullDriverDataDictionary(_raceEntryLiveViewModels == null ? 0 : _raceEntryLiveViewModels.Count());
            foreach (string driverKey in driverDataDictionary.Keys)
            {
                string? driverValue = driverDataDictionary[driverKey];
                // Null values from the fresh snapshot are sent as empty strings, so the outgoing
                // dictionary holds no nulls.
                if (driverValue == null)
                {
                    deltaDriverData[driverKey] = string.Empty;
                }
                else
                {
                    deltaDriverData[driverKey] = driverValue;
                }
            }

            // The snapshot keeps its nulls. BroadcastDriverDataChanges treats a null old value as
            // changed, so such keys are resent on the next change pass.
            _lastDriverData = driverDataDictionary;

            // The dictionary is built completely before the task starts, so the background send
            // never sees it being filled.
            _ = Task.Run(() =>
            {
                ScoringEngineGlobal.BroadcastWorker.SendDriverData(deltaDriverData);
            });
        }

        public void BroadcastDriverDataChanges()
        {
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
            {
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return;
            }

            if (_isRecalculatingRace)
            {
                return;
            }

            // Without a baseline from BroadcastAllDriverData or StartStopRaceBroadcasting there is
            // nothing to compare against, so nothing is sent.
            if (_lastDriverData == null)
            {
                return;
            }

            var driverDataDictionary = BroadcastGetNewDriverData();

            Dictionary<string, string> deltaDriverData = LiveDataHelper.GenerateNullDriverDataDictionary(_raceEntryLiveViewModels == null ? 0 : _raceEntryLiveViewModels.Count());
            // Only keys from the previous snapshot are compared. A key is included when its old
            // value was null or differs from the new one; for example, old "p3" = "A|1" and new
            // "p3" = "A|2" puts "A|2" in the delta.
            foreach (string driverKey in _lastDriverData.Keys)
            {
                string? driverValueOld = _lastDriverData.ContainsKey(driverKey) ? _lastDriverData[driverKey] : null;
                string? driverValueNew = driverDataDictionary.ContainsKey(driverKey) ? driverDataDictionary[driverKey] : null;
                if (driverValueOld == null || !driverValueOld.Equals(driverValueNew))
                {
                    // A key that disappeared or became null is sent as an empty string, so the
                    // receiver clears that slot.
                    if (driverValueNew == null)
                    {
                        deltaDriverData[driverKey] = string.Empty;
                    }
                    else
                    {
                        deltaDriverData[driverKey] = driverValueNew;
                    }
                }
            }

            // The send is skipped when BroadcastAreThereAnyChangesCheck reports no changes in the
            // delta.
            if (BroadcastAreThereAnyChangesCheck(deltaDriverData))
            {
                _ = Task.Run(() =>
                {
                    ScoringEngineGlobal.BroadcastWorker.SendDriverData(deltaDriverData);
                });
            }

            // The new snapshot replaces the old one even when nothing was sent, so the next call
            // compares against the latest state.
            _lastDriverData = driverDataDictionary;
        }

        /// <summary>
        /// Builds the full driver data set keyed by position ("p" plus stacking position) and, when
        /// the plan allows lap broadcasting, by car number ("n" plus number plus "l"). Values are
        /// pipe-delimited strings.
        /// </summary>
        private Dictionary<string, string?> BroadcastGetNewDriverData()
        {
            Dictionary<string, string> driverData = LiveDataHelper.GenerateNullDriverDataDictionary(_raceEntryLiveViewModels == null ? 0 : _raceEntryLiveViewModels.Count());

            // While not broadcasting, during practice, or with no entries, the null-filled
            // baseline is returned unchanged.
            if (!ScoringEngineGlobal.BroadcastWorker.IsBroadcasting || ScoringEngineGlobal.IsPracticeRunning)
            {
                return driverData;
            }

            if (_raceEntryLiveViewModels == null)
            {
                return driverData;
            }

            if (_raceEntryLiveViewModels.Count == 0)
            {
                return driverData;
            }

            // The loop works on an array copy of the entry collection rather than the live
            // collection.
            RaceEntryLiveViewModel[] raceEntryLiveViewModels = _raceEntryLiveViewModels.ToArray();

            for (int raceEntryViewModelsIndex = 0; raceEntryViewModelsIndex < raceEntryLiveViewModels.Length; raceEntryViewModelsIndex++)
            {
                RaceEntryLiveViewModel raceEntry = raceEntryLiveViewModels[raceEntryViewModelsIndex];

                // Stacking position picks the slot, so position 2 writes key "p2". Two entries
                // with the same stacking position would overwrite the same key, and the later
                // entry wins.
                long order = raceEntry.StackingPosition;

                string driverKey = "p" + order.ToString();
                driverData[driverKey] = LiveDataHelper.ConvertDriverDataDetailToStringPipeDelimited(raceEntry.DriverDataDetail);
            }

            if (PlanTypeHelper.IsBroadcastLapsAllowed())
            {
                raceEntryLiveViewModels = _raceEntryLiveViewModels.ToArray();
                for (int raceEntryViewModelsIndex = 0; raceEntryViewModelsIndex < raceEntryLiveViewModels.Length; raceEntryViewModelsIndex++)
                {
                    RaceEntryLiveViewModel raceEntry = raceEntryLiveViewModels[raceEntryViewModelsIndex];
                    string driverKey = "n" + raceEntry.Number.ToString() + "l";
                    // Only laps marked valid are put into the lap string for each car number.
                    driverData[driverKey] = LiveDataHelper.ConvertRaceLapLiveViewModelsToStringPipeDelimited(raceEntry.RaceLapViewModels.Where(x => x.IsValid).ToList());
                }

            }



            return driverData;
        }

        /// <summary>
        /// Builds GPS data keyed by "g" plus stacking position from the live or replay vehicle
        /// list, depending on whether a replay is playing. An entry whose vehicle or coordinates
        /// cannot be found keeps its null baseline value.
        /// </summary>
        private Dictionary<string, string?> BroadcastGetNewDriverGPSData()
        {
            Dictionary<string, string> driverData = LiveDataHelper.GenerateNullDriverGPSDataDictionary(_raceEntryLiveViewModels == null ? 0 : _raceEntryLiveViewModels.Count());

            if (ScoringEngineGlobal.GPSViewModel == null)
            {
                return driverData;
            }

            if (!(ScoringEngineGlobal.BroadcastWorker.IsBroadcasting) || ScoringEngineGlobal.IsPracticeRunning)
            {
                return driverData;
            }

            if (_raceEntryLiveViewModels == null)
            {
                return driverData;
            }

            if (_raceEntryLiveViewModels.Count == 0)
            {
                return driverData;
            }

            RaceEntryLiveViewModel[] raceEntryLiveViewModels = _raceEntryLiveViewModels.ToArray();

            for (int raceEntryViewModelsIndex = 0; raceEntryViewModelsIndex < raceEntryLiveViewModels.Length; raceEntryViewModelsIndex++)
            {
                RaceEntryLiveViewModel raceEntryLiveViewModel = raceEntryLiveViewModels[raceEntryViewModelsIndex];

                long order = raceEntryLiveViewModel.StackingPosition;

                string driverKey = "g" + order.ToString();

                if (!(ScoringEngineGlobal.GPSViewModel.ReplayIsPlaying))
                {
                    // Vehicles are matched first on the rental transponder number. If that fails,
                    // any transponder assigned to the entry for this race is tried.
                    GPSVehicleViewModel? gpsVehicleViewModel = (ScoringEngineGlobal.GPSViewModel.LiveGPSVehicleViewModels.Where(x => x.TransponderNumber == raceEntryLiveViewModel.TransponderRentalTransponderNumber).FirstOrDefault());
                    if (gpsVehicleViewModel == null)
                    {
                        gpsVehicleViewModel = (ScoringEngineGlobal.GPSViewModel.LiveGPSVehicleViewModels.Where(x => raceEntryLiveViewModel.RaceTransponderLiveViewModels.Any(y => y.TransponderNumber == x.TransponderNumber)).FirstOrDefault());
                    }
                    if (gpsVehicleViewModel != null)
                    {
                        // Builds a time of day from the last GPS record's local time. For example,
                        // 13:05:07.345 gives 47107.345 seconds, floored to tenths as 47107.3, then
                        // "471073" once the dot is removed.
                        var utcNow = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(gpsVehicleViewModel.GPSRecordViewModels.Last().MicrosecondsUTC);
                        TimeSpan ts = new TimeSpan(0, utcNow.Hour, utcNow.Minute, utcNow.Second, utcNow.Millisecond);
                        double seconds = Math.Floor(ts.TotalSeconds * 10) / 10;
                        string timestamp = seconds.ToString().Replace(".", "");
                        // Only the last four digits are kept, so "471073" becomes "1073".
                        if (timestamp.Length > 4)
                        {
                            timestamp = timestamp.Substring(timestamp.Length - 4, 4);
                        }

                        double? latitude = gpsVehicleViewModel.GPSRecordViewModels.Last()?.Latitude;
                        if (latitude != null)
                        {
                            double? longitude = gpsVehicleViewModel.GPSRecordViewModels.Last()?.Longitude;
                            if (longitude != null)
                            {
                                // Coordinates are floored to seven decimals: 40.12345678 becomes
                                // 40.1234567, while -73.12345678 becomes -73.1234568 because
                                // flooring goes toward negative infinity.
                                DriverGPSData driverGPSData = new DriverGPSData() { raceLID = _currentRaceSelectionRaceViewModel!.RaceLID.ToString(), driverLID = raceEntryLiveViewModel.Driver.LID.ToString(), latitude = (Math.Floor((double)(latitude * 10000000)) / 10000000).ToString(), longitude = (Math.Floor((double)(longitude * 10000000)) / 10000000).ToString(), speedKPH = gpsVehicleViewModel.SpeedKPH.ToString(), timestamp = timestamp, carNum = gpsVehicleViewModel.PermanentNumber, primaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicleViewModel.PrimaryColor), secondaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicleViewModel.SecondaryColor), position = raceEntryLiveViewModel.Position.ToString(), name = raceEntryLiveViewModel.DriverName };
                                driverData[driverKey] = LiveDataHelper.ConvertDriverGPSDataToStringPipeDelimited(driverGPSData);
                            }
                        }
                    }
                }
                else
                {
                    // The replay branch repeats the live logic on the replay vehicle list, so
                    // replayed positions are broadcast in the same format as live ones.
                    ReplayGPSVehicleViewModel? gpsVehicleViewModel = (ScoringEngineGlobal.GPSViewModel.ReplayGPSVehicleViewModels.Where(x => x.TransponderNumber == raceEntryLiveViewModel.TransponderRentalTransponderNumber).FirstOrDefault());
                    if (gpsVehicleViewModel == null)
                    {
                        gpsVehicleViewModel = (ScoringEngineGlobal.GPSViewModel.ReplayGPSVehicleViewModels.Where(x => raceEntryLiveViewModel.RaceTransponderLiveViewModels.Any(y => y.TransponderNumber == x.TransponderNumber)).FirstOrDefault());
                    }
                    if (gpsVehicleViewModel != null)
                    {
                        // The timestamp is built the same way as in the live branch: local time of
                        // day in tenths of a second, trimmed to its last four digits.
                        var utcNow = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(gpsVehicleViewModel.GPSRecordViewModels.Last().MicrosecondsUTC);
                        TimeSpan ts = new TimeSpan(0, utcNow.Hour, utcNow.Minute, utcNow.Second, utcNow.Millisecond);
                        double seconds = Math.Floor(ts.TotalSeconds * 10) / 10;
                        string timestamp = seconds.ToString().Replace(".", "");
                        if (timestamp.Length > 4)
                        {
                            timestamp = timestamp.Substring(timestamp.Length - 4, 4);
                        }

                        double? latitude = gpsVehicleViewModel.GPSRecordViewModels.Last()?.Latitude;
                        if (latitude != null)
                        {
                            double? longitude = gpsVehicleViewModel.GPSRecordViewModels.Last()?.Longitude;
                            if (longitude != null)
                            {
                                // Uses the same field set and seven-decimal flooring as the live
                                // branch, so receivers need no separate handling for replayed
                                // data.
                                DriverGPSData driverGPSData = new DriverGPSData() { raceLID = _currentRaceSelectionRaceViewModel!.RaceLID.ToString(), driverLID = raceEntryLiveViewModel.Driver.LID.ToString(), latitude = (Math.Floor((double)(latitude * 10000000)) / 10000000).ToString(), longitude = (Math.Floor((double)(longitude * 10000000)) / 10000000).ToString(), speedKPH = gpsVehicleViewModel.SpeedKPH.ToString(), timestamp = timestamp, carNum = gpsVehicleViewModel.PermanentNumber, primaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicleViewModel.PrimaryColor), secondaryColor = ColorHelper.ConvertFromXAMLToWeb(gpsVehicleViewModel.SecondaryColor), position = raceEntryLiveViewModel.Position.ToString(), name = raceEntryLiveViewModel.DriverName };
                                driverData[driverKey] = LiveDataHelper.ConvertDriverGPSDataToStringPipeDelimited(driverGPSData);
                            }
                        }
                    }
                }
            }

            return driverData;
        }
    }
}
