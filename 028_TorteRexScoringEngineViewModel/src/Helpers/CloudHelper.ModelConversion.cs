/*
 * Converts local scoring-model records (track, decoder, race class, event, driver, round) into the
 * cloud batch objects and trims the queue of pending cloud syncs. The converters map nullable IDs
 * to 0 and booleans to 1 or 0, and return null for a null input. Event and round conversion need
 * the parent record to already have a cloud ID. When it has none, they queue a sync for that
 * parent through ScoringEngineGlobal.DataManager and return null, so the child is left out of the
 * current batch.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TorteRex.ScoringEngine.Model;
    using TorteRex.ScoringEngine.Model.Enums;
    using TorteRex.ScoringEngine.Model.Helpers;
    using TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelperClasses;
    using CloudBatchObjects = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

    public static partial class CloudHelper
    {
        /// <summary>
        /// Keeps the syncs that CloudSyncComparer treats as distinct, and removes the rest from
        /// storage. A sync is deleted only when no kept sync has its LID. Returns only the kept
        /// list.
        /// </summary>
        private static List<CloudSync> BatchDeDuping(List<CloudSync> cloudSyncs)
        {
            var distinctSyncs = cloudSyncs.Distinct(new CloudSyncComparer()).ToList();

            List<CloudSync> SyncsToDelete = new List<CloudSync>();
            foreach (CloudSync cloudSync in cloudSyncs)
            {
                // Matching is by LID alone, not by the comparer, so a sync whose LID is still
                // represented among the kept entries stays in storage.
                var distinctSyncToCheck = distinctSyncs.Where(x => x.LID == cloudSync.LID).Any();

                if (!distinctSyncToCheck)
                {
                    SyncsToDelete.Add(cloudSync);
                }
            }

            // Runs even when nothing was collected, in which case the list passed is empty.
            ScoringEngineGlobal.DataManager.BulkDeleteCloudSyncs(SyncsToDelete);

            return distinctSyncs;
        }
        private static CloudBatchObjects.Track ConvertFromModelTrackToCloudTrack(Track track)
        {
            if (track == null)
            {
                return null;
            }

            return new CloudBatchObjects.Track()
            {
                id = track.ID == null ? 0 : (long)track.ID,
                guid = track.GUID,
                is_active = track.IsActive ? 1 : 0,
                name = track.Name
            };
        }

        /// <summary>
        /// A missing serial number or firmware version becomes an empty string rather than null.
        /// </summary>
        private static CloudBatchObjects.TrackDecoder ConvertFromModelDecoderToCloudTrackDecoder(TrackDecoder trackDecoder)
        {
            if (trackDecoder == null)
            {
                return null;
            }

            return new CloudBatchObjects.TrackDecoder()
            {
                decoder_type = DisplayHelper.DecoderTypeDisplay(trackDecoder.Type),
                serial_number = trackDecoder.SerialNumber == null ? string.Empty : trackDecoder.SerialNumber,
                firmware_version = trackDecoder.FirmwareVersion == null ? string.Empty: trackDecoder.FirmwareVersion,
                date_time = DateTime.Now
            };
        }

        private static CloudBatchObjects.RaceClass ConvertFromModelRaceClassToCloudRaceClass(RaceClass raceClass)
        {
            if (raceClass == null)
            {
                return null;
            }

            return new CloudBatchObjects.RaceClass()
            {
                id = raceClass.ID == null ? 0 : (long)raceClass.ID,
                guid = raceClass.GUID,
                is_active = raceClass.IsActive ? 1 : 0,
                name = raceClass.Name,
                color = ColorHelper.ConvertFromXAMLToWeb(raceClass.Color),
                notes = raceClass.Notes,
                global_race_class_id = raceClass.GlobalRaceClassID,
                global_race_class_category_id = raceClass.GlobalRaceClassCategoryID
            };
        }

        private static CloudBatchObjects.Event ConvertFromModelEventToCloudEvent(Event trackEvent, Track track)
        {
            if (trackEvent == null )
            {
                return null;
            }

            if (track == null) 
            {
                return null;
            }

            // A track without a cloud ID is queued for its own sync, and the event is skipped
            // until a later batch, once the track has an ID.
            if(track.ID == null || track.ID == 0)
            {
                ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Track, track.LID);
                return null;
            }

            // Falls back to the machine's local zone when the track has no zone set.
            // FindSystemTimeZoneById throws if the stored ID is unknown to the system.
            TimeZoneInfo TimeZone = track.TimeZoneID == null
                ? TimeZoneHelper.GetLocalTimeZoneInfoCompatibleWithIana()
                : TimeZoneInfo.FindSystemTimeZoneById(track.TimeZoneID);

            // The offset is taken at the event's start, so daylight saving on that date applies.
            // Only whole hours are kept: a +05:30 offset gives 5, and -03:30 gives -3.
            var UTCOffset = TimeZone.GetUtcOffset(trackEvent.StartDateTime).Hours;

            // The cloud object takes an IANA zone name, so the Windows ID is converted.
            var ianaTZID = TimeZoneHelper.ConvertWindowsTimeZoneIdToIanaTimeZoneId(TimeZone.Id);

            return new CloudBatchObjects.Event()
            {
                id = trackEvent.ID == null ? 0 : (long)trackEvent.ID,
                guid = trackEvent.GUID,
                registration_event_id = trackEvent.OnlineRegistrationEventID,
                smx_registration_event_id = trackEvent.SMXRegistrationEventID,
                smx_use_preentry_list = trackEvent.IsSMXUsingPreEntryList ? 1 : 0,
                facility_track_id = track.ID == null ? 0 : (long)track.ID,
                is_active = trackEvent.IsActive ? 1 : 0,
                name = trackEvent.Name,
                start_date_time = trackEvent.StartDateTime,
                end_date_time = trackEvent.EndDateTime,
                type_id = (long)trackEvent.Type,
                utc_offset = UTCOffset,
                time_zone_id = ianaTZID,
                main_seeding_type_id = (long)trackEvent.MainSeedingType,
                best_number_rounds_count = trackEvent.BestNumberOfQualifyingRounds,
                main_seeding_tie_breaker_rule_id = (long)trackEvent.MainSeedingTieBreakerRule,
                double_main_tie_breaker_rule_id = (long)trackEvent.LetterDoubleMainResultTieBreakerRule,
                triple_main_tie_breaker_rule_id = (long)trackEvent.LetterTripleMainResultTieBreakerRule,
                is_using_registration_numbers = trackEvent.IsUsingRegistrationNumbers ? 1 : 0,
                is_using_permanent_car_numbers = trackEvent.IsUsingPermanentCarNumbers ? 1 : 0,
                ladder_main_display_type_id = (long)ScoringEngineGlobal.LadderMainDisplayType,
                is_complete = trackEvent.IsComplete ? 1 : 0
            };
        }

        private static CloudBatchObjects.Driver ConvertFromModelDriverToCloudDriver(Driver driver, DriverProfile driverProfile, DriverMembership driverMembership)
        {
            if (driver == null)
            {
                return null;
            }

            // The country is looked up separately by the driver's LID. When none is found,
            // country_id is null.
            Country country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(driver.LID);

            return new CloudBatchObjects.Driver()
            {
                id = driver.ID == null ? 0 : (long)driver.ID,
                guid = driver.GUID,
                pgid = driver.PGID,
                is_active = driver.IsActive ? 1 : 0,
                first_name = driver.FirstName,
                last_name = driver.LastName,
                nick_name = driver.NickName,
                phonetic_name = driver.PhoneticName,
                ability = driver.Ability,
                birthday = driverProfile?.Birthday,
                ama_number = driverMembership?.AmericanMotorcyclistAssociationNumber,
                country_id = country == null ? null : country.ID
            };
        }

        private static CloudBatchObjects.Round ConvertFromModelRoundToCloudRound(Round round, Event trackEvent)
        {
            if (trackEvent == null)
            {
                return null;
            }

            if (round == null)
            {
                return null;
            }

            // Same parent rule as for events: the event is queued for sync, and the round waits
            // until the event has a cloud ID.
            if (trackEvent.ID == null || trackEvent.ID == 0)
            {
                ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, trackEvent.LID);
                return null;
            }

            return new CloudBatchObjects.Round()
            {
                id = round.ID == null ? 0 : (long)round.ID,
                guid = round.GUID,
                is_active = round.IsActive ? 1 : 0,
                event_id = trackEvent.ID == null ? 0 : (long)trackEvent.ID,
                type_id = (long)round.Type,
                order_number = round.OrderNumber,
                type_order_number = round.TypeOrderNumber
            };
        }
    }
}
