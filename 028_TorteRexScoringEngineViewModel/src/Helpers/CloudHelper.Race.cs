/*
 * Builds the cloud batch record for one race from the local scoring-engine model.
 * GenerateCloudRace first makes sure the event, round and class already have cloud IDs. If one of
 * them lacks an ID, it asks the data manager to create a cloud sync for that object and returns
 * null instead of a race. Otherwise it copies the race fields, turning nullable booleans into 1/0
 * flags and enums into longs. It fills length and lap-limit values from the race first, then from
 * the event's class settings for the round type, and finally attaches the track's decoder sectors
 * and segments with colors in web form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CloudHelper
    {
        #region Private Methods

        /// <summary>
        /// Returns null when trackEvent, round or raceClass is null or not yet known to the cloud.
        /// Otherwise returns a fully populated batch race whose event, round and class IDs are
        /// cloud IDs. driverRaceClassIDs is passed through unchanged as driver_class_ids.
        /// </summary>
        private static TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Race GenerateCloudRace(
            TorteRex.ScoringEngine.Model.Race race,
            TorteRex.ScoringEngine.Model.Round round,
            TorteRex.ScoringEngine.Model.Event trackEvent,
            TorteRex.ScoringEngine.Model.RaceClass raceClass, 
            bool isCombinedClasses, 
            List<long> driverRaceClassIDs)
        {

            // These three null checks return without queuing any sync, unlike the missing-ID
            // checks below.
            if (trackEvent == null) return null;
            if (round == null) return null;
            if (raceClass == null) return null;

            // A null ID and an ID of 0 both count as "not in the cloud yet". The sync is keyed by
            // the event's local LID. Checks run in the order event, round, class, so at most one
            // sync is created per call: the first missing one.
            if (trackEvent.ID == null || trackEvent.ID == 0)
            {
                ScoringEngineGlobal.DataManager.CreateCloudSync(
                    TorteRex.ScoringEngine.Model.Enums.CloudSyncType.EventRaces,
                    trackEvent.LID);

                return null;
            }

            // Reached only when the event already has a cloud ID. A missing round ID queues an
            // EventRace sync for the round's LID.
            if (round.ID == null || round.ID == 0)
            {
                ScoringEngineGlobal.DataManager.CreateCloudSync(
                    TorteRex.ScoringEngine.Model.Enums.CloudSyncType.EventRace,
                    round.LID);

                return null;
            }

            // Reached only when both event and round have cloud IDs. A missing class ID queues a
            // Class sync for the class's LID.
            if (raceClass.ID == null || raceClass.ID == 0)
            {
                ScoringEngineGlobal.DataManager.CreateCloudSync(
                    TorteRex.ScoringEngine.Model.Enums.CloudSyncType.Class,
                    raceClass.LID);

                return null;
            }

            // The finish variants are used only when the matching flag is exactly true. For
            // example, IsUsingFinishSorting null or false sends SortingType, and true sends
            // FinishSortingType.
            TimingEngine.Enums.RaceClassSortingType? raceClassSortingType = (race.IsUsingFinishRaceClassSorting == true) ? race.FinishRaceClassSortingType : race.RaceClassSortingType;
            TimingEngine.Enums.SortingType? sortingType = (race.IsUsingFinishSorting == true) ? race.FinishSortingType : race.SortingType;

            // Null IDs become 0 through default. Flags such as is_active, is_complete and
            // is_official map a null bool to 0, while main_ladder_is_odd keeps null distinct from
            // 0. is_multi_main is 1 only for a MultiMainCount above 1, so a count of 1 gives 0. A
            // null sorting type becomes 0L.
            TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Race cloudRace = new TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Race()
            {
                id = race.ID ?? default,
                guid = race.GUID,
                is_active = race.IsActive == true ? 1 : 0,
                event_id = trackEvent.ID ?? default, // points to Event ID in Cloud, event LID in ScoringEngine
                type_id = (long)race.Type,
                main_letter = race.MainLetter,
                main_number = race.MainNumber,
                main_ladder_fraction = race.MainLadderFraction,
                main_ladder_is_odd = race.MainLadderIsOdd == null ? null : race.MainLadderIsOdd == true ? 1 : 0,
                bracket_race_type_id = race.BracketRoundType == null ? null : (long)race.BracketRoundType,
                bracket_round_order_number = race.BracketRoundOrderNumber,
                bracket_race_order_number = race.BracketRaceOrderNumber,
                round_id = round.ID ?? default,
                class_id = raceClass.ID ?? default, // points to Class ID in Cloud, class LID in ScoringEngine
                is_combined_classes = isCombinedClasses == true ? 1 : 0,
                race_class_sorting_type = raceClassSortingType == null ? 0L : (long)raceClassSortingType,
                driver_class_ids = driverRaceClassIDs,

                order_number = race.OrderNumber,
                class_order_number = race.RaceClassOrderNumber,
                class_total_number = race.RaceClassTotalNumber,
                is_complete = race.IsComplete == true ? 1 : 0,
                is_official = race.IsOfficial == true ? 1 : 0,
                official_utc_date_time = race.OfficialUTCDateTime,
                official_signature = race.OfficialSignature,

                is_multi_main = race.MultiMainCount > 1 ? 1 : 0,
                multi_main_count = race.MultiMainCount,
                sorting_type_id = sortingType == null ? 0L : (long)sortingType
            };


            // The race's own length is picked by its LengthType: seconds for Time, laps for Laps,
            // and the default value for any other type.
            long? length = race.LengthType == TimingEngine.Enums.LengthType.Time ? race.LengthSeconds :
                race.LengthType == TimingEngine.Enums.LengthType.Laps ? race.LengthLaps : default;
            // These locals start from the race's own values. A null here means the race does not
            // set the value, so the event class settings below may supply it.
            TimingEngine.Enums.LengthType? lengthType = race.LengthType;
            bool? isLapLimit = race.IsLapLimit;
            long? lapLimitCount = race.LapLimitCount;
            bool? isAllowLapsAfterTimeExpires = race.IsAllowLapsAfterTimeExpires;
            long? allowLapsAfterTimeExpiresCount = race.AllowLapsAfterTimeExpiresCount;

            // The settings are looked up by the event LID and the race's own RaceClassLID, not by
            // the raceClass argument. The main settings list is fetched by the setting's LID, or
            // by 0 when no setting exists.
            TorteRex.ScoringEngine.Model.EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(trackEvent.LID, race.RaceClassLID);
            List<TorteRex.ScoringEngine.Model.EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(eventRaceClassSetting?.LID ?? 0L);
            // With no class setting for this event, the race's own length and lap-limit values go
            // out as they are, nulls included.
            if (eventRaceClassSetting != null)
            {
                // Practice round: each value from the setting fills only a null left by the race.
                // The setting's own PracticeLengthType decides whether its seconds or its laps are
                // used.
                if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.Practice)
                {
                    if (eventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.Time) length = length ?? eventRaceClassSetting.PracticeLengthSeconds;
                    else if (eventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.Laps) length = length ?? eventRaceClassSetting.PracticeLengthLaps;
                    else if (eventRaceClassSetting.PracticeLengthType == TimingEngine.Enums.LengthType.DoNotUse) length = length ?? default;

                    // For practice the race's length type wins, and the setting's type is used
                    // only when the race has none.
                    lengthType = lengthType ?? eventRaceClassSetting.PracticeLengthType;

                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsPracticeLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.PracticeLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount;
                }
                else if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.Seeding)
                {
                    // Seeding round: length and lap-limit values fall back the same way as
                    // practice, with the seeding fields of the setting.
                    if (eventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.Time) length = length ?? eventRaceClassSetting.SeedingLengthSeconds;
                    else if (eventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.Laps) length = length ?? eventRaceClassSetting.SeedingLengthLaps;
                    else if (eventRaceClassSetting.SeedingLengthType == TimingEngine.Enums.LengthType.DoNotUse) length = length ?? default;

                    // Unlike practice, the seeding length type always replaces the race's length
                    // type, even when the race has one.
                    lengthType = eventRaceClassSetting.SeedingLengthType;

                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsSeedingLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.SeedingLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount;
                }
                else if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.Qualifying)
                {
                    // Qualifying round: same fallbacks, using the qualifying fields of the
                    // setting.
                    if (eventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.Time) length = length ?? eventRaceClassSetting.QualifyingLengthSeconds;
                    else if (eventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.Laps) length = length ?? eventRaceClassSetting.QualifyingLengthLaps;
                    else if (eventRaceClassSetting.QualifyingLengthType == TimingEngine.Enums.LengthType.DoNotUse) length = length ?? default;

                    // The qualifying length type from the setting replaces the race's length type
                    // without a null check.
                    lengthType = eventRaceClassSetting.QualifyingLengthType;

                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsQualifyingLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.QualifyingLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount;
                }
                else if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.SuperPole)
                {
                    // Super pole round: same fallbacks, using the super pole fields of the
                    // setting.
                    if (eventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.Time) length = length ?? eventRaceClassSetting.SuperPoleLengthSeconds;
                    else if (eventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.Laps) length = length ?? eventRaceClassSetting.SuperPoleLengthLaps;
                    else if (eventRaceClassSetting.SuperPoleLengthType == TimingEngine.Enums.LengthType.DoNotUse) length = length ?? default;

                    // The super pole length type from the setting always replaces the race's
                    // length type.
                    lengthType = eventRaceClassSetting.SuperPoleLengthType;

                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsSuperPoleLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.SuperPoleLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount;
                }
                else if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.LastChanceQualifier)
                {
                    // Last chance qualifier round: same fallbacks, using the last chance qualifier
                    // fields of the setting.
                    if (eventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.Time) length = length ?? eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                    else if (eventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.Laps) length = length ?? eventRaceClassSetting.LastChanceQualifierLengthLaps;
                    else if (eventRaceClassSetting.LastChanceQualifierLengthType == TimingEngine.Enums.LengthType.DoNotUse) length = length ?? default;

                    // The last chance qualifier length type from the setting always replaces the
                    // race's length type.
                    lengthType = eventRaceClassSetting.LastChanceQualifierLengthType;

                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsLastChanceQualifierLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.LastChanceQualifierLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount;
                }
                else if (round.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.Main)
                {
                    // Main round: here the length type only falls back, as in practice. The
                    // class-level MainLengthType decides between seconds and laps, even when a
                    // per-main setting supplies the values.
                    if (race.Type == TorteRex.ScoringEngine.Model.Enums.RaceType.MainAlphabet)
                    {
                        // The per-main setting is matched on the race's main letter.
                        // FirstOrDefault takes the first match in the main-letter order of the
                        // list.
                        TorteRex.ScoringEngine.Model.EventRaceClassMainSetting eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();

                        // A matching main setting provides the length. Without one, the class-wide
                        // default main length is used. Any MainLengthType other than Time or Laps
                        // falls back to DoNotUse.
                        if (eventRaceClassMainSetting != null)
                        {
                            if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Time) { length = length ?? eventRaceClassMainSetting.MainLengthSeconds; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Time; }
                            else if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps) { length = length ?? eventRaceClassMainSetting.MainLengthLaps; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Laps; }
                            else { length = length ?? default; lengthType = lengthType ?? TimingEngine.Enums.LengthType.DoNotUse; }
                        }
                        else
                        {
                            if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Time) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthSeconds; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Time; }
                            else if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthLaps; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Laps; }
                            else { length = length ?? default; lengthType = lengthType ?? TimingEngine.Enums.LengthType.DoNotUse; }
                        }
                    }
                    else if (race.Type == TorteRex.ScoringEngine.Model.Enums.RaceType.MainLadder)
                    {
                        // Ladder mains are matched on MainLadderFraction instead of the letter.
                        // Otherwise they fall back the same way as alphabet mains.
                        TorteRex.ScoringEngine.Model.EventRaceClassMainSetting eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();

                        if (eventRaceClassMainSetting != null)
                        {
                            if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Time) { length = length ?? eventRaceClassMainSetting.MainLengthSeconds; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Time; }
                            else if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps) { length = length ?? eventRaceClassMainSetting.MainLengthLaps; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Laps; }
                            else { length = length ?? default; lengthType = lengthType ?? TimingEngine.Enums.LengthType.DoNotUse; }
                        }
                        else
                        {
                            if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Time) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthSeconds; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Time; }
                            else if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthLaps; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Laps; }
                            else { length = length ?? default; lengthType = lengthType ?? TimingEngine.Enums.LengthType.DoNotUse; }
                        }
                    }
                    else if (race.Type == TorteRex.ScoringEngine.Model.Enums.RaceType.SingleElimination)
                    {

                        // Single elimination races have no per-main lookup and always fall back to
                        // the class-wide default main length.
                        if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Time) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthSeconds; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Time; }
                        else if (eventRaceClassSetting.MainLengthType == TimingEngine.Enums.LengthType.Laps) { length = length ?? eventRaceClassSetting.MainDefaultMainLengthLaps; lengthType = lengthType ?? TimingEngine.Enums.LengthType.Laps; }
                        else { length = length ?? default; lengthType = lengthType ?? TimingEngine.Enums.LengthType.DoNotUse; }

                    }

                    // Main lap-limit fallbacks apply to every race in a Main round, including race
                    // types for which length was left untouched above.
                    isLapLimit = isLapLimit ?? eventRaceClassSetting.IsMainLapLimit;
                    lapLimitCount = lapLimitCount ?? eventRaceClassSetting.MainLapLimitCount;

                    isAllowLapsAfterTimeExpires = isAllowLapsAfterTimeExpires ?? eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires;
                    allowLapsAfterTimeExpiresCount = allowLapsAfterTimeExpiresCount ?? eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount;
                }
            }

            // length and lengthType may still be null here when neither the race nor a matching
            // setting supplied them.
            cloudRace.length = length;
            // A null length type stays null instead of becoming 0.
            cloudRace.length_type = lengthType == null ? null : (long)lengthType;
            cloudRace.notes = race.Notes;

            // The race's Name is sent as the class name override, and its Information as the heat
            // name override.
            cloudRace.class_name_override = race.Name;
            cloudRace.heat_name_override = race.Information;

            // The color is converted only when the race has one, so a null color stays null.
            cloudRace.color_override = race.Color == null ? null : ColorHelper.ConvertFromXAMLToWeb(race.Color);

            // Tri-state flag: null stays null, true becomes 1, false becomes 0.
            cloudRace.is_lap_limit = isLapLimit == null ? null : isLapLimit == true ? 1 : 0;
            cloudRace.lap_limit_count = lapLimitCount;

            // Same tri-state mapping as is_lap_limit: null, 1 or 0.
            cloudRace.is_allow_laps_after_time_expires = isAllowLapsAfterTimeExpires == null ? null : isAllowLapsAfterTimeExpires == true ? 1 : 0;
            cloudRace.allow_laps_after_time_expires_count = allowLapsAfterTimeExpiresCount;

            cloudRace.results_last_updated_utc_date_time = race.ResultsLastUpdatedDateTimeUTC;

            // sector_count comes from the race, while the sector list below comes from the event's
            // track. The two are not reconciled, and every track sector is sent.
            cloudRace.sector_count = race.SectorCount;
            // Sectors are looked up by the event's TrackLID, so every race of an event shares the
            // same sector list.
            List<TorteRex.ScoringEngine.Model.TrackDecoderSector> trackDecoderSectors = ScoringEngineGlobal.DataManager.GetTrackDecoderSectorsByTrackLID(trackEvent.TrackLID);
            List<TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSector> raceTrackDecoderSectors = new List<Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSector>();
            // Each sector copies its number and name and converts its color to web form. An empty
            // lookup result gives an empty sectors list.
            foreach (TorteRex.ScoringEngine.Model.TrackDecoderSector trackDecoderSector in trackDecoderSectors)
            {
                TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSector raceTrackDecoderSector = new Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSector()
                {
                    number = trackDecoderSector.Number,
                    name = trackDecoderSector.Name,
                    color = ColorHelper.ConvertFromXAMLToWeb(trackDecoderSector.Color)
                };
                raceTrackDecoderSectors.Add(raceTrackDecoderSector);
            }
            // The list is assigned whole, replacing any sectors on the new object.
            cloudRace.sectors = raceTrackDecoderSectors;


            // Like sectors, segment_count comes from the race and the segment list from the
            // event's track.
            cloudRace.segment_count = race.SegmentCount;
            List<TorteRex.ScoringEngine.Model.TrackDecoderSegment> trackDecoderSegments = ScoringEngineGlobal.DataManager.GetTrackDecoderSegmentsByTrackLID(trackEvent.TrackLID);
            List<TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSegment> raceTrackDecoderSegments = new List<Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSegment>();
            // Each segment is copied with its number, name and converted color. An empty lookup
            // result gives an empty segments list.
            foreach (TorteRex.ScoringEngine.Model.TrackDecoderSegment trackDecoderSegment in trackDecoderSegments)
            {
                TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSegment raceTrackDecoderSegment = new Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.RaceTrackDecoderSegment()
                {
                    number = trackDecoderSegment.Number,
                    name = trackDecoderSegment.Name,
                    color = ColorHelper.ConvertFromXAMLToWeb(trackDecoderSegment.Color)
                };
                raceTrackDecoderSegments.Add(raceTrackDecoderSegment);
            }
            cloudRace.segments = raceTrackDecoderSegments;

            // At this point every ID in the record is a cloud ID, because a missing one would have
            // returned null earlier.
            return cloudRace;
        }

        #endregion
    }
}
