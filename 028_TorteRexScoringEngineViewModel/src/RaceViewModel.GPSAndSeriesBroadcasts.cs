/*
 * Turns race state into the string dictionaries and objects the broadcast workers send: GPS rows
 * for tracked objects, live or replay, an estimated-position header with its driver rows, series
 * and manufacturer points, and a clock snapshot for the Alvedor JSON feed. Each Broadcast method
 * first checks the global broadcasting and practice flags and this view model's recalculation
 * flag. It then calls a private builder that reads ScoringEngineGlobal and the fields below, and
 * hands the result to the worker on Task.Run so the caller does not wait. Estimated-position and
 * series-points sends compare the new dictionary with a snapshot kept in a field, send only added
 * or changed keys, and replace the snapshot only when they send. GPS sends pass every built entry
 * on, turning null values into empty strings.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel,
    IDataErrorInfo
{
    /// <summary>
    /// Time left in the race; the Alvedor clock derives elapsed seconds as the race length minus
    /// this value.
    /// </summary>
    private TimeSpan _raceTimeRemaining;
    /// <summary>
    /// Race chosen in race selection; supplies raceLID for GPS rows and the class name, ID and LID
    /// for the estimated-position header, where null falls back to empty strings.
    /// </summary>
    private RaceSelectionRaceViewModel _currentRaceSelectionRaceViewModel;
    /// <summary>
    /// While true, every Broadcast method here returns early, so nothing is sent in the middle of a
    /// recalculation.
    /// </summary>
    private bool _isRecalculatingRace;
    /// <summary>
    /// Standings of the first series; its first 20 rows always become the s-keyed entries of the
    /// series points broadcast.
    /// </summary>
    private ObservableCollection<SeriesEstimatedPositionViewModel> _firstSeriesEstimatedPositionViewModels;
    /// <summary>
    /// Its Type decides whether the second series is sent as further s rows from the driver list
    /// (DriverPoints) or as m rows from the manufacturer list (ManufactureePoints).
    /// </summary>
    private Series _secondSeriesEstimatedPositionSeries;
    private ObservableCollection<SeriesEstimatedPositionViewModel> _secondSeriesEstimatedPositionViewModels;
    private ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> _secondSeriesManufacturerEstimatedPositionViewModels;
    /// <summary>
    /// Only a ManufactureePoints type here adds the third manufacturer list to the series points
    /// broadcast.
    /// </summary>
    private Series _thirdSeriesEstimatedPositionSeries;
    private ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> _thirdSeriesManufacturerEstimatedPositionViewModels;


    #region BROADCASTS

    /// <summary>
    /// Builds one pipe-delimited row per tracked object, keyed "o" plus its StackingPosition, from
    /// the live objects or, while a replay plays, from the replay objects. Returns an empty
    /// dictionary when there is no GPS view model or the collection for the active mode is null or
    /// empty.
    /// </summary>
    private Dictionary<string, string> BroadcastGetNewObjectGPSData()
    {
        if (ScoringEngineGlobal.GPSViewModel == null)
        {
            return [];
        }

        // The replay flag picks the source collection; both branches build rows the same way.
        if (ScoringEngineGlobal.GPSViewModel.ReplayIsPlaying == false)
        {
            if (ScoringEngineGlobal.GPSViewModel?.LiveGPSObjectViewModels != null)
            {
                if (ScoringEngineGlobal.GPSViewModel?.LiveGPSObjectViewModels.Count() == 0)
                {
                    return [];
                }

                // Starts from the helper's dictionary for this count, so keys not overwritten
                // below keep the helper's values; the sending method turns null values into empty
                // strings.
                Dictionary<string, string> newGPSData =
                    LiveDataHelper.GenerateNullObjectGPSDataDictionary(
                        ScoringEngineGlobal.GPSViewModel.LiveGPSObjectViewModels
                        .Count());
                // ToArray copies the collection first, so objects added or removed while rows are
                // built cannot break the loop.
                foreach (GPSObjectViewModel gpsObjectViewModel in ScoringEngineGlobal.GPSViewModel
                             .LiveGPSObjectViewModels.ToArray())
                {
                    long key = gpsObjectViewModel.StackingPosition;
                    string stringKey = $"o{key}";

                    // An object with no GPS records gives null here and gets no row written; both
                    // coordinates of the last record must have values.
                    double? lastLatitude = gpsObjectViewModel.GPSRecordViewModels.LastOrDefault()?.Latitude;
                    if (lastLatitude.HasValue)
                    {
                        double? lastLongitude = gpsObjectViewModel.GPSRecordViewModels.LastOrDefault()?.Longitude;
                        if (lastLongitude.HasValue)
                        {
                            DateTime lastMicrosecondsUTC =
                                TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(gpsObjectViewModel
                                    .GPSRecordViewModels.Last().MicrosecondsUTC);
                            // Only the time of day of the last record is kept; the date is
                            // dropped.
                            TimeSpan lastMicrosecondsUTCTimeSpan = new(0, lastMicrosecondsUTC.Hour,
                                lastMicrosecondsUTC.Minute,
                                lastMicrosecondsUTC.Second, lastMicrosecondsUTC.Millisecond);
                            // With a period as decimal separator, 12:34:56.789 gives 45296.789
                            // seconds, floored to tenths 45296.7, then "452967" once the period is
                            // removed, then "2967" after keeping the last four characters.
                            double tenthSecondTotalMilliseconds =
                                Math.Floor(lastMicrosecondsUTCTimeSpan.TotalSeconds * 10) / 10;
                            string micro = tenthSecondTotalMilliseconds.ToString().Replace(".", "");
                            if (micro.Length > 4)
                            {
                                micro = micro.Substring(micro.Length - 4, 4);
                            }

                            // Coordinates are floored to seven decimals, so 51.123456789 becomes
                            // 51.1234567; for negative values flooring moves away from zero.
                            ObjectGPSData objectGPSData = new()
                            {
                                raceLID = _currentRaceSelectionRaceViewModel == null ? string.Empty : _currentRaceSelectionRaceViewModel.RaceLID.ToString(),
                                latitude = (Math.Floor(lastLatitude.Value * 10000000) / 10000000).ToString(),
                                longitude = (Math.Floor(lastLongitude.Value * 10000000) / 10000000).ToString(),
                                speedKPH = gpsObjectViewModel.SpeedKPH.ToString(),
                                timestamp = micro,
                                color = ColorHelper.ConvertFromXAMLToWeb(gpsObjectViewModel.Color),
                                name = gpsObjectViewModel.Name
                            };

                            // Rows are written by key, so two objects sharing a StackingPosition
                            // leave only the later one.
                            newGPSData[stringKey] =
                                LiveDataHelper.ConvertObjectGPSDataToStringPipeDelimited(objectGPSData);
                        }
                    }
                }

                return newGPSData;
            }
        }
        else
        {
            if (ScoringEngineGlobal.GPSViewModel?.ReplayGPSObjectViewModels != null)
            {
                if (ScoringEngineGlobal.GPSViewModel?.ReplayGPSObjectViewModels.Count() == 0)
                {
                    return [];
                }

                // Prefilled for the replay object count; the loop below builds rows exactly as the
                // live branch does.
                Dictionary<string, string> newGPSData =
                    LiveDataHelper.GenerateNullDriverGPSDataDictionary(
                        ScoringEngineGlobal.GPSViewModel.ReplayGPSObjectViewModels
                        .Count());
                foreach (ReplayGPSObjectViewModel replayGPSObjectViewModel in ScoringEngineGlobal.GPSViewModel
                             .ReplayGPSObjectViewModels.ToArray())
                {
                    long key = replayGPSObjectViewModel.StackingPosition;
                    string stringKey = $"o{key}";

                    double? lastLatitude = replayGPSObjectViewModel.GPSRecordViewModels.LastOrDefault()?.Latitude;
                    if (lastLatitude.HasValue)
                    {
                        double? lastLongitude = replayGPSObjectViewModel.GPSRecordViewModels.LastOrDefault()?.Longitude;
                        if (lastLongitude.HasValue)
                        {
                            DateTime lastMicrosecondsUTC =
                                TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(replayGPSObjectViewModel
                                    .GPSRecordViewModels.Last().MicrosecondsUTC);

                            TimeSpan lastMicrosecondsUTCTimeSpan = new(0, lastMicrosecondsUTC.Hour,
                                lastMicrosecondsUTC.Minute,
                                lastMicrosecondsUTC.Second, lastMicrosecondsUTC.Millisecond);
                            double tenthSecondTotalMilliseconds =
                                Math.Floor(lastMicrosecondsUTCTimeSpan.TotalSeconds * 10) / 10;
                            string micro = tenthSecondTotalMilliseconds.ToString().Replace(".", "");
                            if (micro.Length > 4)
                            {
                                micro = micro.Substring(micro.Length - 4, 4);
                            }

                            ObjectGPSData objectGPSData = new()
                            {
                                raceLID = _currentRaceSelectionRaceViewModel.RaceLID.ToString(),
                                latitude = (Math.Floor(lastLatitude.Value * 10000000) / 10000000).ToString(),
                                longitude = (Math.Floor(lastLongitude.Value * 10000000) / 10000000).ToString(),
                                speedKPH = replayGPSObjectViewModel.SpeedKPH.ToString(),
                                timestamp = micro,
                                color = ColorHelper.ConvertFromXAMLToWeb(replayGPSObjectViewModel.Color),
                                name = replayGPSObjectViewModel.Name
                            };

                            newGPSData[stringKey] =
                                LiveDataHelper.ConvertObjectGPSDataToStringPipeDelimited(objectGPSData);
                        }
                    }
                }

                return newGPSData;
            }
        }

        // Reached only when the collection for the active mode is null.
        return [];
    }

    /// <summary>
    /// Returns true only when broadcasting is on, no practice is running and at least one value in
    /// the dictionary is non-null; an empty dictionary gives false.
    /// </summary>
    private bool BroadcastAreThereAnyChangesCheck(Dictionary<string, string> deltaDriverData)
    {
        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false || ScoringEngineGlobal.IsPracticeRunning)
        {
            return false;
        }

        foreach (string key in deltaDriverData.Keys)
        {
            if (deltaDriverData[key] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends driver GPS rows; returns without sending when the GPS add-on is unavailable,
    /// broadcasting is off, practice is running or the race is being recalculated.
    /// </summary>
    public void BroadcastDriverGPSData()
    {
        if (!ScoringEngineGlobal.IsGPSAddOnAvailable)
        {
            return;
        }

        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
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

        Dictionary<string, string> newGPSData =
            BroadcastGetNewDriverGPSData();
        // Every built entry is copied over a dictionary prefilled for the number of live race
        // entries, zero when that list is null, so keys the builder does not return keep the
        // prefilled value.
        Dictionary<string,
            string> deltaDriverData =
            LiveDataHelper.GenerateNullDriverGPSDataDictionary(_raceEntryLiveViewModels == null
                ? 0
                : _raceEntryLiveViewModels.Count());
        foreach (string key in newGPSData.Keys)
        {
            string value = newGPSData[key];
            // Null values become empty strings before sending.
            if (value == null)
            {
                deltaDriverData[key] = string.Empty;
            }
            else
            {
                deltaDriverData[key] = value;
            }
        }

        // The worker runs on a thread-pool task; the caller neither waits for it nor sees its
        // exceptions. The dictionary is local, so later calls cannot change what this task sends.
        Task.Run(() => { ScoringEngineGlobal.BroadcastWorker.SendDriverGPSData(deltaDriverData); });
    }

    /// <summary>
    /// Same guards and copying as the driver GPS send, with an extra stop when there is no GPS view
    /// model.
    /// </summary>
    public void BroadcastObjectGPSData()
    {
        if (!ScoringEngineGlobal.IsGPSAddOnAvailable)
        {
            return;
        }

        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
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

        if (ScoringEngineGlobal.GPSViewModel == null)
        {
            return;
        }

        // The prefill count follows the same live-or-replay choice as the builder, so both read
        // the same collection.
        int maxCount = 0;
        if (ScoringEngineGlobal.GPSViewModel.ReplayIsPlaying)
        {
            maxCount = ScoringEngineGlobal.GPSViewModel.ReplayGPSObjectViewModels.Count();
        }
        else
        {
            maxCount = ScoringEngineGlobal.GPSViewModel.LiveGPSObjectViewModels.Count();
        }

        Dictionary<string, string> newGPSData =
            BroadcastGetNewObjectGPSData();
        Dictionary<string,
            string> deltaObjectData =
            LiveDataHelper.GenerateNullObjectGPSDataDictionary(maxCount);
        foreach (string key in newGPSData.Keys)
        {
            string value = newGPSData[key];
            if (value == null)
            {
                deltaObjectData[key] = string.Empty;
            }
            else
            {
                deltaObjectData[key] = value;
            }
        }

        Task.Run(() => { ScoringEngineGlobal.BroadcastWorker.SendObjectGPSData(deltaObjectData); });
    }

    /// <summary>
    /// Builds the header describing the estimated-position list, class, heat of total heats,
    /// seeding text, row count and permanent-number visibility, and sends it.
    /// </summary>
    private void BroadcastEstimatedPositionDataHeader()
    {
        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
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

        // A missing race selection or selected race gives empty strings instead of an exception.
        EstimatedPositionDataHeader estimatedPositionDataHeader = new()
        {
            className = _currentRaceSelectionRaceViewModel == null ? string.Empty : _currentRaceSelectionRaceViewModel.Name,
            heatNumber = ScoringEngineGlobal.SelectedRace == null
                ? string.Empty
                : ScoringEngineGlobal.SelectedRace.RaceClassOrderNumber.ToString(),
            totalHeats = ScoringEngineGlobal.SelectedRace == null
                ? string.Empty
                : ScoringEngineGlobal.SelectedRace.RaceClassTotalNumber.ToString(),
            eventMainSeedingType = EstimatedPositionSortText,
            numberOfDriversInList = GetNumberOfDriversInEstimatedPositionList().ToString(),
            isPermanentNumberVisible = IsPermanentNumberVisible == true ? "1" : "0",
            ClassID = _currentRaceSelectionRaceViewModel == null ? string.Empty : _currentRaceSelectionRaceViewModel.RaceClassID.ToString(),
            ClassLID = _currentRaceSelectionRaceViewModel == null ? string.Empty : _currentRaceSelectionRaceViewModel.RaceClassLID.ToString()
        };

        // Kept as the last header before the send starts, whatever the send's outcome.
        _lastEstimatedPositionDataHeader = estimatedPositionDataHeader;
        Task.Run(() =>
        {
            ScoringEngineGlobal.BroadcastWorker.SendEstimatedPositionDataHeader(estimatedPositionDataHeader);
        });
    }

    /// <summary>
    /// Sends only the estimated-position rows that are new or changed since the last send; pass
    /// true to drop the snapshot and resend every current row.
    /// </summary>
    public void BroadcastEstimatedPositionDataDriverChanges(bool isClearingLastEstimatedPositionDataDrivers = false)
    {
        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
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

        Dictionary<string, string> newEstimatedPositionData =
            BroadcastGetNewEstimatedPositionDataDriver();

        if (_lastEstimatedPositionDataDrivers == null || isClearingLastEstimatedPositionDataDrivers)
        {
            // Emptying the snapshot makes every current row count as new.
            _lastEstimatedPositionDataDrivers = new Dictionary<string, string>();
        }

        Dictionary<string, string> deltaEstimatedPositionDataDriver = new();

        // Example: snapshot {e1:A, e2:B} and new {e1:A, e2:C, e3:D} give delta {e2:C, e3:D}; a key
        // missing from the new data is not sent at all.
        foreach (string key in newEstimatedPositionData.Keys)
        {
            if (_lastEstimatedPositionDataDrivers?.TryGetValue(key, out string? oldValue) == true &&
                newEstimatedPositionData.TryGetValue(key, out string? value))
            {
                if (oldValue != value)
                {
                    deltaEstimatedPositionDataDriver.Add(key, value);
                }
            }
            else
            {
                deltaEstimatedPositionDataDriver.Add(key, newEstimatedPositionData[key]);
            }
        }

        // An empty new list is still sent, as an empty delta, and becomes the snapshot; when
        // nothing changed nothing is sent and the snapshot stays as it was.
        if (deltaEstimatedPositionDataDriver.Count > 0 || newEstimatedPositionData.Count == 0)
        {
            _lastEstimatedPositionDataDrivers = newEstimatedPositionData;
            Task.Run(() =>
            {
                ScoringEngineGlobal.BroadcastWorker.SendEstimatedPositionDataDriver(deltaEstimatedPositionDataDriver);
            });
        }
    }

    /// <summary>
    /// Builds rows keyed "e" plus StackingPosition for each visible event estimated-position view
    /// model. Returns empty when the flyout is off, broadcasting is off, practice runs, or no event
    /// or round is selected.
    /// </summary>
    private Dictionary<string, string> BroadcastGetNewEstimatedPositionDataDriver()
    {
        Dictionary<string, string> newEstimatedPositionData = [];
        if (IsEstimatedPositionFlyoutEnabled == false)
        {
            return newEstimatedPositionData;
        }

        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
        {
            return newEstimatedPositionData;
        }

        if (ScoringEngineGlobal.IsPracticeRunning)
        {
            return newEstimatedPositionData;
        }

        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return newEstimatedPositionData;
        }

        if (ScoringEngineGlobal.SelectedRound == null)
        {
            return newEstimatedPositionData;
        }

        // The constructor copies the returned sequence, so the loop runs over a fixed list.
        ObservableCollection<EventEstimatedPositionViewModel> eventObservableCollection =
            new ObservableCollection<EventEstimatedPositionViewModel>(GetEventEstimatedPositionViewModels());
        foreach (EventEstimatedPositionViewModel eventViewModel in eventObservableCollection)
        {
            if (eventViewModel.IsVisible)
            {
                // TryAdd keeps the first row for a repeated StackingPosition and drops later ones.
                newEstimatedPositionData.TryAdd(("e" + eventViewModel.StackingPosition).ToString(),
                    LiveDataHelper.ConvertEstimatedPositionDataDriverDetailToStringPipeDelimited(
                        eventViewModel.EstimatedPositionDataDriverDetail));
            }
        }

        return newEstimatedPositionData;
    }

    /// <summary>
    /// Sends series points rows that are new or changed since the last sent snapshot; keys that
    /// disappeared are not sent.
    /// </summary>
    public void BroadcastSeriesPointsDataChanges()
    {
        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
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

        Dictionary<string, string> newSeriesPointsData =
            BroadcastGetNewSeriesPointsData();

        // The first call starts from an empty snapshot, so every row counts as new.
        _lastSeriesPointsData ??= new Dictionary<string, string>();

        Dictionary<string, string> deltaSeriesPointsData = new();

        foreach (string key in newSeriesPointsData.Keys)
        {
            if (_lastSeriesPointsData.ContainsKey(key))
            {
                // Compared by string value, so a row whose pipe-delimited text is unchanged is not
                // resent.
                if (_lastSeriesPointsData[key] != newSeriesPointsData[key])
                {
                    deltaSeriesPointsData.Add(key, newSeriesPointsData[key]);
                }
            }
            else
            {
                deltaSeriesPointsData.Add(key, newSeriesPointsData[key]);
            }
        }

        // As with estimated positions, an empty new set is still sent and stored, and an unchanged
        // set sends nothing.
        if (deltaSeriesPointsData.Count > 0 || newSeriesPointsData.Count == 0)
        {
            _lastSeriesPointsData = newSeriesPointsData;
            Task.Run(() => { ScoringEngineGlobal.BroadcastWorker.SendSeriesPointsData(deltaSeriesPointsData); });
        }
    }

    /// <summary>
    /// Builds up to 20 rows per list: first-series drivers as s keys, then second-series drivers as
    /// more s keys or its manufacturers as m keys, then third-series manufacturers as m keys. Same
    /// early returns as the estimated-position builder.
    /// </summary>
    private Dictionary<string, string> BroadcastGetNewSeriesPointsData()
    {
        Dictionary<string, string> newSeriesPointsData = [];
        if (IsEstimatedPositionFlyoutEnabled == false)
        {
            return newSeriesPointsData;
        }

        if (ScoringEngineGlobal.BroadcastWorker.IsBroadcasting == false)
        {
            return newSeriesPointsData;
        }

        if (ScoringEngineGlobal.IsPracticeRunning)
        {
            return newSeriesPointsData;
        }

        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return newSeriesPointsData;
        }

        if (ScoringEngineGlobal.SelectedRound == null)
        {
            return newSeriesPointsData;
        }

        // Running number shared across lists; s keys count on from one list to the next.
        int signalPosition = 1;
        foreach (SeriesEstimatedPositionViewModel model in _firstSeriesEstimatedPositionViewModels.ToArray()
                     .Take(20).ToList())
        {
            // The number is written onto the view model itself, so it stays there after this call.
            model.StackingPosition = signalPosition; //NOTE: Need to re-order the position number based on the seriesType
            signalPosition++;
            newSeriesPointsData.TryAdd(("s" + model.StackingPosition).ToString(),
                LiveDataHelper.ConvertSeasonPointsDataDetailToStringPipeDelimited(
                    model.SeasonPointsDataDetail));
        }

        // Example: 20 first-series rows take s1 to s20, so second-series driver rows start at s21.
        if (_secondSeriesEstimatedPositionSeries?.Type == SeriesType.DriverPoints)
        {
            foreach (SeriesEstimatedPositionViewModel model in _secondSeriesEstimatedPositionViewModels.ToArray()
                         .Take(20).ToList())
            {
                model.StackingPosition = signalPosition; //NOTE: Need to re-order the position number based on the seriesType
                signalPosition++;
                newSeriesPointsData.TryAdd(("s" + model.StackingPosition).ToString(),
                    LiveDataHelper.ConvertSeasonPointsDataDetailToStringPipeDelimited(
                        model.SeasonPointsDataDetail));
            }
        }
        else if (_secondSeriesEstimatedPositionSeries?.Type == SeriesType.ManufactureePoints)
        {
            // Manufacturer rows restart at 1 with the m prefix, so they cannot collide with s
            // keys.
            signalPosition = 1;
            foreach (SeriesManufacturerEstimatedPositionViewModel model in
                     _secondSeriesManufacturerEstimatedPositionViewModels.ToArray().Take(20).ToList())
            {
                model.StackingPosition = signalPosition; //NOTE: Need to re-order the position number based on the seriesType
                signalPosition++;
                newSeriesPointsData.TryAdd(("m" + model.StackingPosition).ToString(),
                    LiveDataHelper.ConvertSeasonManufacturerPointsDataDetailToStringPipeDelimited(
                        model.SeasonManufacturerPointsDataDetail));
            }
        }

        if (_thirdSeriesEstimatedPositionSeries?.Type == SeriesType.ManufactureePoints)
        {
            // Also starts at m1; when the second series is a manufacturer series too, TryAdd keeps
            // the second series' entry for each shared key.
            signalPosition = 1;
            foreach (SeriesManufacturerEstimatedPositionViewModel model in
                     _thirdSeriesManufacturerEstimatedPositionViewModels.ToArray().Take(20).ToList())
            {
                model.StackingPosition = signalPosition; //NOTE: Need to re-order the position number based on the seriesType
                signalPosition++;
                newSeriesPointsData.TryAdd(("m" + model.StackingPosition).ToString(),
                    LiveDataHelper.ConvertSeasonManufacturerPointsDataDetailToStringPipeDelimited(
                        model.SeasonManufacturerPointsDataDetail));
            }
        }


        return newSeriesPointsData;
    }

    #endregion

    #region ALVEDOR

    /// <summary>
    /// Sends the Alvedor JSON clock: elapsed and remaining values, flag type and total caution
    /// seconds. Skips when the JSON feed is unavailable, there is no worker, practice is running or
    /// IsChild is set.
    /// </summary>
    private void AlvedorBroadcastJSONClockUpdate()
    {
        // Any exception inside is caught and ignored, so a failed clock refresh never reaches the
        // caller.
        try
        {
            if (!ScoringEngineGlobal.IsAlvedorJSONAvailable)
            {
                return;
            }

            if (ScoringEngineGlobal.AlvedorBroadcastWorker == null)
            {
                return;
            }

            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return;
            }

            if (ScoringEngineGlobal.IsChild)
            {
                return;
            }


            // With no race selected or another length type, both values are sent as 0.
            double elapsed = 0;
            double remaining = 0;

            if (_currentRaceSelectionRaceViewModel != null)
            {
                if (LengthType == LengthType.FixedTime)
                {
                    // Example: LengthSeconds 600 with 4:00 remaining gives elapsed 360 and
                    // remaining 240.
                    TimeSpan oWait = TimeSpan.FromSeconds(LengthSeconds);
                    oWait = oWait.Subtract(_raceTimeRemaining);
                    elapsed = oWait.TotalSeconds;
                    remaining = _raceTimeRemaining.TotalSeconds;
                }
                else if (LengthType == LengthType.FixedLap)
                {
                    TimeSpan oWait = TimeSpan.FromSeconds(LengthSeconds);
                    oWait = oWait.Subtract(_raceTimeRemaining);
                    elapsed = oWait.TotalSeconds;
                    // Here remaining carries LapsLeft, a lap count, while elapsed stays in
                    // seconds.
                    remaining = LapsLeft;
                }
                else if (LengthType == LengthType.QualifyingTime)
                {
                    // Qualifying sends elapsed only; remaining stays 0.
                    TimeSpan oWait = TimeSpan.FromSeconds(LengthSeconds);
                    oWait = oWait.Subtract(_raceTimeRemaining);
                    elapsed = oWait.TotalSeconds;
                }
            }

            TorteRex.Alvedor.Broadcasting.Data.AlvedorClockJSON JSON = new()
            {
                Elapsed = elapsed,
                Remaining = remaining,
                FlagType = FlagType,
                CautionElapsedSeconds = TimeHelper.ConvertMicrosecondsToSeconds(TotalCautionMicroseconds)
            };

            ScoringEngineGlobal.AlvedorBroadcastWorker.GetJSONClockRefresh(JSON);
        }
        catch
        {
            //ignore
        }
    }

    #endregion
}
