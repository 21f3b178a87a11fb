/*
 * Pushes the selected series and its standings to the cloud service. After checking that the cloud
 * worker is verified and has no pending syncs, it stamps the series with a sync time and zone and
 * sends the series header. It stores the returned cloud ID locally, then builds either driver or
 * manufacturer result rows event by event and sends them all in one results request. The header
 * send must succeed first, because its returned gid becomes the series_id of every later row. For
 * any other series type, only the header is sent and saved. State shared across steps is
 * _selectedSeries, _seriesEventViewModels and _seriesResultViewModels.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.Cloud.Objects.Methods.CloudPushSeries;
using CloudPushSeriesObjects = TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {

        /// <summary>
        /// Command handler that runs the whole push synchronously. Validation failures show a
        /// message and return early; no exception handling is done here.
        /// </summary>
        private void pushSeriesCommand_OnExecuting(object parameter)
        {
            // Precondition: the cloud API must already be verified, otherwise nothing is changed
            // or sent.
            if (!ScoringEngineGlobal.CloudWorker.IsAPIVerified)
            {
                ScoringEngineGlobal.ShowErrorMessage("Restore", "ScoringEngine is unable to communicate with the cloud servers at this time.  Check your internet connection and try again.");
                return;
            }

            // Any positive count of queued syncs blocks the push; zero or a negative count lets it
            // continue.
            if (ScoringEngineGlobal.CloudWorker.CloudSyncsLeft > 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Restore", "ScoringEngine is unable to perform a restore until all current records are synced up.  Check your syncing status and try again once finished.");
                return;
            }

            // The waiting state is raised here, and every later return first calls
            // OnAvailableRequest so the UI is not left busy.
            ScoringEngineGlobal.OnWaitingRequest();

            // The sync stamp is set on the in-memory series before anything is sent; it is
            // persisted by UpdateSeries once the header succeeds, even if the results push later
            // fails.
            _selectedSeries.LastSyncDateTimeUTC = DateTime.UtcNow;
            _selectedSeries.LastSyncTimeZoneID = TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana().Id;

            // The local record keeps the ID as the helper returned it, while the payload gets that
            // ID passed through the Windows-to-IANA conversion.
            string ianaLastSyncTimeZoneID = TimeZoneHelper.ConvertWindowsTimeZoneIdToIanaTimeZoneId(_selectedSeries.LastSyncTimeZoneID);

            // Header payload. ID is nullable (it is read through .Value further down), so a series
            // not yet pushed sends a null id alongside its guid. The enum type is sent as its
            // numeric value.
            CloudPushSeriesObjects.CloudSeries cloudSeriesTemp = new CloudPushSeriesObjects.CloudSeries()
            {
                id = _selectedSeries.ID,
                guid = _selectedSeries.GUID,
                type_id = (long)_selectedSeries.Type,
                season = _selectedSeries.SeasonYear,
                series_title = _selectedSeries.Name,
                season_abbreviation = _selectedSeries.SeasonAbbreviation,
                last_sync_time_zone_id = ianaLastSyncTimeZoneID,
                last_sync_utc_date_time = _selectedSeries.LastSyncDateTimeUTC
            };

            // The header request carries only the series; the same cloudSeriesTemp object is
            // reused as the series part of the results request in both branches.
            CloudPushSeriesRequest cloudSeriesSeriesRequest = new CloudPushSeriesRequest()
            {
                series = cloudSeriesTemp                
            };

            var cloudSeriesResult = ScoringEngineGlobal.CloudWorker.SendCloudSeries(cloudSeriesSeriesRequest);
            // Success is state 1 only. A null response compares as not equal to 1, so it is
            // reported as an error with an empty message.
            if (cloudSeriesResult?.state != 1)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("Push Series", string.Format("There was an error pushing the series to the cloud.  {0}", cloudSeriesResult?.error?.message));
                return;
            }

            // Even with state 1, the response must carry a gid, since every row built below needs
            // it as series_id.
            if (cloudSeriesResult == null || cloudSeriesResult.data == null || cloudSeriesResult.data.gid == null)
            {
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowErrorMessage("Push Series", string.Format("A cloud sync ID was not retrieved.  Complete cloud syncing then try again."));
                return;
            }

            // The cloud-assigned gid replaces the local ID and is saved at once, so the local
            // record holds it even if a later step aborts.
            _selectedSeries.ID = cloudSeriesResult.data.gid.Value;
            ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);

            // One event row is built per complete event, in collection order; incomplete events
            // are not sent.
            List<CloudPushSeriesObjects.CloudSeriesEvent> cloudSeriesEvents = new List<CloudPushSeriesObjects.CloudSeriesEvent>();
            // ToArray snapshots the filtered events before the loop runs.
            foreach (SeriesEventViewModel seriesEventViewModel in _seriesEventViewModels.Where(x => x.IsComplete).ToArray())
            {
                // A single complete event without a cloud EventID aborts the whole push, although
                // the header has already been sent and saved by this point.
                if (seriesEventViewModel.EventID == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Push Series", string.Format("Event '{0}' has not been synced to the cloud yet.  Complete cloud syncing then try again.", seriesEventViewModel.EventName));
                    return;
                }

                var cloudSeriesEvent = new CloudPushSeriesObjects.CloudSeriesEvent()
                {
                    account_id = ScoringEngineGlobal.Account.ID,
                    series_id = _selectedSeries.ID.Value,
                    event_id = seriesEventViewModel.EventID.Value,
                    round_number = seriesEventViewModel.SeasonRoundNumber,
                    point_source_type = (int)seriesEventViewModel.PointSourceType
                };
                cloudSeriesEvents.Add(cloudSeriesEvent);
            }

            // The same complete events are ordered by round number here, because the result loops
            // below build cumulative standings round by round.
            List<SeriesEvent> seriesEvents = _seriesEventViewModels
                .Where(x => x.IsComplete)
                .OrderBy(x => x.SeasonRoundNumber)
                .Select(x => x.GetSeriesEvent()).ToList();

            // Driver series: this branch sends per-event driver rows plus overall driver rows, and
            // leaves the manufacturer lists null.
            if (_selectedSeries.Type == SeriesType.Driver)
            {
                // seriesEventsTemp grows by one event per pass, so standings are recomputed on a
                // running prefix. Example: with rounds 1, 2 and 3, the passes rank on [1], then
                // [1,2], then [1,2,3], so the series totals in a round-2 row reflect rounds 1 and
                // 2 only.
                List<SeriesEvent> seriesEventsTemp = new List<SeriesEvent>();
                List<CloudPushSeriesObjects.CloudSeriesEventDriver> cloudSeriesEventsDrivers = new List<CloudPushSeriesObjects.CloudSeriesEventDriver>();

                foreach (SeriesEvent seriesEvent in seriesEvents)
                {
                    seriesEventsTemp.Add(seriesEvent);
                    // For the current prefix, the result view models are regenerated, only active
                    // ones are kept, and they are ranked with the series tie-breaker rule. They
                    // are then ordered by class, position, points descending and names, which
                    // fixes the row order in the payload.
                    foreach (SeriesResultViewModel seriesResultViewModel in SeriesHelper
                        .RankSeriesResultViewModels(SeriesHelper
                            .GenerateSeriesResultViewModelsWithSeriesEvents(_selectedSeries, seriesEventsTemp, _seriesResultViewModels)
                            .Where(x => x.IsActive).ToList(), _selectedSeries.TieBreakerRule)
                        .OrderBy(x => x.RaceClassName)
                        .ThenBy(x => x.Position)
                        .ThenByDescending(x => x.PointsEventsTotalAfterAdjustments)
                        .ThenBy(x => x.DriverFirstName)
                        .ThenBy(x => x.DriverLastName)
                        .ToList())
                    {
                        // A missing class or driver cloud ID aborts the push, because both are
                        // sent as required values.
                        if (seriesResultViewModel?.RaceClass?.ID == null
                            || seriesResultViewModel?.Driver?.ID == null)
                        {
                            ScoringEngineGlobal.OnAvailableRequest();
                            ScoringEngineGlobal.ShowErrorMessage("Push Series Results", "Data has not been synced to the cloud yet.  Complete cloud syncing then try again.");
                            return;
                        }

                        // The driver's entry for the current event is matched by local event ID;
                        // the first match is used.
                        var seriesEventResult = seriesResultViewModel.SeriesEventResultViewModels
                                .Where(x => x.EventLID == seriesEvent.EventLID)
                                .FirstOrDefault();

                        // A driver with no entry for this event, or an entry without a cloud
                        // EventID, aborts the push.
                        if (seriesEventResult?.EventID == null)
                        {
                            ScoringEngineGlobal.OnAvailableRequest();
                            ScoringEngineGlobal.ShowErrorMessage("Push Series Results", "Data has not been synced to the cloud yet.  Complete cloud syncing then try again.");
                            return;
                        }

                        // The position stays null when the source type is neither Event nor
                        // Series.
                        long? finalPosition = null;
                        switch (_selectedSeries.FinalResultsPositionSourceType)
                        {
                            case PositionSourceType.Event:
                                finalPosition = seriesEventResult.FinalPosition;
                                break;
                            case PositionSourceType.Series:
                                finalPosition = seriesEventResult.FinalPositionInSeries;
                                break;
                        }

                        // For an invalid event result, every per-event position and points field
                        // is sent as null, but the car details and the cumulative series total and
                        // position are still sent. The r1, r2 and r3 fields carry the single,
                        // double and triple main values.
                        CloudPushSeriesObjects.CloudSeriesEventDriver cloudSeriesEventDriver = new CloudPushSeriesObjects.CloudSeriesEventDriver()
                        {
                            account_id = ScoringEngineGlobal.Account.ID,
                            series_id = _selectedSeries.ID.Value,
                            class_id = seriesResultViewModel.RaceClass.ID.Value,
                            event_id = seriesEventResult.EventID.Value,
                            driver_id = seriesResultViewModel.Driver.ID.Value,
                            permanent_car_number = seriesResultViewModel.PermanentNumber,
                            manufacturer_id = seriesResultViewModel.GlobalManufacturerID,
                            primary_color = seriesResultViewModel.PrimaryColor,
                            secondary_color = seriesResultViewModel.SecondaryColor,
                            position = seriesEventResult.IsInvalid ? null : finalPosition,
                            points = seriesEventResult.IsInvalid ? null : seriesEventResult?.PointsAfterAdjustment,
                            points_adj = seriesEventResult.IsInvalid ? null : seriesEventResult?.PointsAdjustment,
                            num_races = seriesEventResult.IsInvalid ? null : seriesEventResult.MultiMainCount,
                            position_r1 = seriesEventResult.IsInvalid ? null : seriesEventResult?.SingleMainPosition,
                            position_r2 = seriesEventResult.IsInvalid ? null : seriesEventResult?.DoubleMainPosition,
                            position_r3 = seriesEventResult.IsInvalid ? null : seriesEventResult?.TripleMainPosition,
                            points_r1 = seriesEventResult.IsInvalid ? null : seriesEventResult?.SingleMainPoints,
                            points_r2 = seriesEventResult.IsInvalid ? null : seriesEventResult?.DoubleMainPoints,
                            points_r3 = seriesEventResult.IsInvalid ? null : seriesEventResult?.TripleMainPoints,
                            series_points_total = seriesResultViewModel.PointsEventsTotalAfterAdjustments,
                            series_position = seriesResultViewModel.Position,
                            notes = seriesResultViewModel.PointsSeriesAdjustmentNotes
                        };
                        cloudSeriesEventsDrivers.Add(cloudSeriesEventDriver);
                    }
                }

                // Overall driver rows are read straight from the current active result view
                // models, not regenerated, so they reflect whatever totals those view models hold
                // now.
                List<CloudPushSeriesObjects.CloudSeriesDriver> cloudSeriesDrivers = new List<CloudPushSeriesObjects.CloudSeriesDriver>();
                foreach (SeriesResultViewModel seriesResultViewModel in _seriesResultViewModels.Where(x => x.IsActive).ToList())
                {
                    if (seriesResultViewModel?.RaceClass?.ID == null
                        || seriesResultViewModel?.Driver?.ID == null)
                    {
                        ScoringEngineGlobal.OnAvailableRequest();
                        ScoringEngineGlobal.ShowErrorMessage("Push Series Results", "Data has not been synced to the cloud yet.  Complete cloud syncing then try again.");
                        return;
                    }

                    // points_adj is only the series-level adjustment, while total_points_adj adds
                    // the events' total adjustments. Example: a series adjustment of -5 and event
                    // adjustments of +2 give -3.
                    CloudPushSeriesObjects.CloudSeriesDriver cloudSeriesDriver = new CloudPushSeriesObjects.CloudSeriesDriver()
                    {
                        account_id = ScoringEngineGlobal.Account.ID,
                        series_id = _selectedSeries.ID.Value,
                        class_id = seriesResultViewModel.RaceClass.ID.Value,
                        driver_id = seriesResultViewModel.Driver.ID.Value,
                        permanent_car_number = seriesResultViewModel.PermanentNumber,
                        manufacturer_id = seriesResultViewModel.GlobalManufacturerID,
                        primary_color = seriesResultViewModel.PrimaryColor,
                        secondary_color = seriesResultViewModel.SecondaryColor,
                        position = seriesResultViewModel.Position,
                        points = seriesResultViewModel.PointsEventsTotalAfterAdjustments,
                        points_adj = seriesResultViewModel.PointsSeriesAdjustment,
                        total_points_adj = seriesResultViewModel.PointsSeriesAdjustment + seriesResultViewModel.PointsEventsTotalAdjustments,
                        notes = seriesResultViewModel.PointsSeriesAdjustmentNotes
                    };
                    cloudSeriesDrivers.Add(cloudSeriesDriver);
                }

                // All driver rows go in one request together with the series header and event
                // rows.
                CloudPushSeriesResultRequest cloudPushSeriesResultRequest = new CloudPushSeriesResultRequest()
                {
                    series = cloudSeriesTemp, 
                    events = cloudSeriesEvents,
                    drivers = cloudSeriesDrivers,
                    event_drivers = cloudSeriesEventsDrivers,
                    manufacturers = null,
                    event_manufacturers = null,
                    event_manufacturer_drivers = null
                };
                var cloudSeriesResultsResult = ScoringEngineGlobal.CloudWorker.SendCloudSeriesResults(cloudPushSeriesResultRequest);
                // The same state-1 rule applies. On failure the header, the new ID and the sync
                // stamp are already stored, but the final save and notification below are skipped.
                if (cloudSeriesResultsResult?.state != 1)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Push Series", string.Format("There was an error pushing the series results to the cloud.  {0}", cloudSeriesResultsResult?.error?.message));
                    return;
                }
            }
            else if (_selectedSeries.Type == SeriesType.Manufacturer)
            {
                // Manufacturer series: this branch builds per-event manufacturer rows, their
                // per-driver detail rows and overall manufacturer rows, and leaves the driver
                // lists null.
                List<SeriesEvent> seriesEventsTemp = new List<SeriesEvent>();
                List<CloudPushSeriesObjects.CloudSeriesEventManufacturer> cloudSeriesEventManufacturers = new List<CloudPushSeriesObjects.CloudSeriesEventManufacturer>();
                List<CloudPushSeriesObjects.CloudSeriesEventManufacturerDriver> cloudSeriesEventManufacturersDrivers = new List<CloudPushSeriesObjects.CloudSeriesEventManufacturerDriver>();
                // The distinct class local IDs of active results are loaded into race classes
                // once, and the same list is reused for every standings generation below.
                List<long> raceClassLIDs = _seriesResultViewModels.Where(x => x.IsActive).Select(x => x.RaceClassLID).Distinct().ToList();
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

                foreach (SeriesEvent seriesEvent in seriesEvents)
                {
                    seriesEventsTemp.Add(seriesEvent);

                    // The event view model supplies the cloud EventID for the per-event
                    // manufacturer row; if it is missing or unsynced, the push aborts.
                    var seriesEventViewModel = _seriesEventViewModels.Where(x => x.EventLID == seriesEvent.EventLID).FirstOrDefault();
                    if (seriesEventViewModel?.EventID == null)
                    {
                        ScoringEngineGlobal.OnAvailableRequest();
                        ScoringEngineGlobal.ShowErrorMessage("Push Series Results", "Data has not been synced to the cloud yet.  Complete cloud syncing then try again.");
                        return;
                    }

                    // Manufacturer standings are regenerated on the running prefix of events, so
                    // each event's rows carry standings as of that round.
                    var seriesManufacturerResultViewModels = SeriesHelper.GenerateSeriesManufacturerResultViewModels(_selectedSeries, seriesEventsTemp, raceClasses, 1);

                    foreach (SeriesManufacturerResultViewModel seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
                    {
                        // Only this event's entries not marked dropped are kept; dropped entries
                        // produce no driver row and add nothing to the event sums.
                        var seriesManufacturerEventResultViewModels = seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels
                                .Where(x => x.EventLID == seriesEvent.EventLID && !x.IsDropped).ToList();

                        foreach (var seriesManufacturerEventResultViewModel in seriesManufacturerEventResultViewModels)
                        {
                            // Each kept entry needs both class and driver cloud IDs, otherwise the
                            // push aborts.
                            if (seriesManufacturerEventResultViewModel?.RaceClassID == null
                                || seriesManufacturerEventResultViewModel?.DriverID == null)
                            {
                                ScoringEngineGlobal.OnAvailableRequest();
                                ScoringEngineGlobal.ShowErrorMessage("Push Series Results", "Data has not been synced to the cloud yet.  Complete cloud syncing then try again.");
                                return;
                            }

                            // The same position source choice applies as for drivers. There is no
                            // invalid-result nulling in this branch, so position is null only for
                            // an unmatched source type.
                            long? finalPosition = null;
                            switch (_selectedSeries.FinalResultsPositionSourceType)
                            {
                                case PositionSourceType.Event:
                                    finalPosition = seriesManufacturerEventResultViewModel.FinalPosition;
                                    break;
                                case PositionSourceType.Series:
                                    finalPosition = seriesManufacturerEventResultViewModel.FinalPositionInSeries;
                                    break;
                            }

                            // This detail row takes event_id from the entry itself, while the
                            // manufacturer event row below takes it from the event view model.
                            CloudPushSeriesObjects.CloudSeriesEventManufacturerDriver cloudSeriesEventManufacturerDriver = new CloudPushSeriesObjects.CloudSeriesEventManufacturerDriver()
                            {
                                account_id = ScoringEngineGlobal.Account.ID,
                                series_id = _selectedSeries.ID.Value,
                                event_id = seriesManufacturerEventResultViewModel.EventID.Value,
                                manufacturer_id = seriesManufacturerResultViewModel.GlobalManufacturerID,
                                class_id = seriesManufacturerEventResultViewModel.RaceClassID.Value,
                                driver_id = seriesManufacturerEventResultViewModel.DriverID.Value,
                                permanent_car_number = seriesManufacturerEventResultViewModel.PermanentNumber,
                                primary_color = seriesManufacturerEventResultViewModel.PrimaryColor,
                                secondary_color = seriesManufacturerEventResultViewModel.SecondaryColor,
                                position = finalPosition,
                                points = seriesManufacturerEventResultViewModel.PointsAfterAdjustment,
                                points_adj = seriesManufacturerEventResultViewModel.PointsAdjustment,
                                notes = seriesManufacturerEventResultViewModel.PointsAdjustmentNotes
                            };
                            cloudSeriesEventManufacturersDrivers.Add(cloudSeriesEventManufacturerDriver);
                        }

                        // Event totals start at zero and stay zero when no entries are kept.
                        // Example: kept entries with 10 and 7 adjusted points give points 17.
                        decimal pointsTotal = 0;
                        decimal pointsAdjTotal = 0;

                        if (seriesManufacturerEventResultViewModels.Count > 0)
                        {
                            pointsTotal = seriesManufacturerEventResultViewModels.Sum(x => x.PointsAfterAdjustment);
                            pointsAdjTotal = seriesManufacturerEventResultViewModels.Sum(x => x.PointsAdjustment);
                        }
                        // position and series_position both come from the cumulative standing for
                        // this prefix; total_points_adj is fixed at 0 and notes are empty.
                        var cloudSeriesEventManufacturer = new CloudPushSeriesObjects.CloudSeriesEventManufacturer()
                        {
                            account_id = ScoringEngineGlobal.Account.ID,
                            series_id = _selectedSeries.ID.Value,
                            event_id = seriesEventViewModel.EventID.Value,
                            manufacturer_id = seriesManufacturerResultViewModel.GlobalManufacturerID,
                            position = seriesManufacturerResultViewModel.Position,
                            points = pointsTotal,
                            points_adj = pointsAdjTotal,
                            total_points_adj = 0,
                            series_points_total = seriesManufacturerResultViewModel.Points,
                            series_position = seriesManufacturerResultViewModel.Position,
                            notes = ""
                        };
                        cloudSeriesEventManufacturers.Add(cloudSeriesEventManufacturer);
                    }
                }

                List<CloudPushSeriesObjects.CloudSeriesManufacturer> cloudSeriesManufacturers = new List<CloudPushSeriesObjects.CloudSeriesManufacturer>();
                // Overall manufacturer rows are generated once over all ordered events, the same
                // input the final pass of the loop above used.
                var seriesManufacturerResultViewModelsTemp = SeriesHelper.GenerateSeriesManufacturerResultViewModels(_selectedSeries, seriesEvents, raceClasses, 1);

                foreach (SeriesManufacturerResultViewModel seriesManufacturerResultViewModel in seriesManufacturerResultViewModelsTemp)
                {
                    CloudPushSeriesObjects.CloudSeriesManufacturer seriesManufacturer = new CloudPushSeriesObjects.CloudSeriesManufacturer()
                    {
                        account_id = ScoringEngineGlobal.Account.ID,
                        series_id = this._selectedSeries.ID.Value,
                        manufacturer_id = seriesManufacturerResultViewModel.GlobalManufacturerID,
                        position = seriesManufacturerResultViewModel.Position,
                        points = seriesManufacturerResultViewModel.Points,
                        points_adj = seriesManufacturerResultViewModel.PointAdjustments,
                        notes = ""
                    };
                    cloudSeriesManufacturers.Add(seriesManufacturer);
                }

                // One request carries the header, event rows and all three manufacturer lists.
                CloudPushSeriesResultRequest cloudPushSeriesResultRequest = new CloudPushSeriesResultRequest()
                {
                    series = cloudSeriesTemp,
                    events = cloudSeriesEvents,
                    drivers = null,
                    event_drivers = null,
                    manufacturers = cloudSeriesManufacturers,
                    event_manufacturers = cloudSeriesEventManufacturers,
                    event_manufacturer_drivers = cloudSeriesEventManufacturersDrivers
                };
                var cloudSeriesResultsResult = ScoringEngineGlobal.CloudWorker.SendCloudSeriesResults(cloudPushSeriesResultRequest);
                // Failure here leaves the header and ID already saved, and skips the final save
                // and notification.
                if (cloudSeriesResultsResult?.state != 1)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("Push Series", string.Format("There was an error pushing the series results to the cloud.  {0}", cloudSeriesResultsResult?.error?.message));
                    return;
                }
            }

            // The series is saved again once the results (or, for other types, only the header)
            // have gone through.
            ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);

            // Raising the SelectedSeries change lets bindings pick up the new cloud ID and sync
            // stamp.
            NotifyPropertyChanged("SelectedSeries");

            // The waiting state is cleared before the success message is shown.
            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("Push Series", "The series has been successfully synced");
        }

    }
}
