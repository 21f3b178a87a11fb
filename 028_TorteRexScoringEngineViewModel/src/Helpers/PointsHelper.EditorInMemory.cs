/*
 * Builds editor view models for a round's race entries from the data manager, and ranks such view
 * models into positions under three rules. LoadEditorRaceEntryViewModelsForRound fetches each
 * related table once in bulk for the whole round, then joins the rows to each race entry in
 * memory. The ApplyPositionPoints methods each sort a list of view models by their own criterion.
 * They give tied entries a shared position and pass every entry, with that position, the point
 * rule and the position point table, to UpdateRaceEntryPositionWithPointsInMemory.
 * AreAllRacesForRaceClassComplete reports whether every active race of one class in a round is
 * complete.
 */
using System.Linq;
using System.Collections.Generic;

using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PointsHelper
    {
        /// <summary>
        /// Returns one view model per race entry in the round's active races. Entries that lack a
        /// registration, driver, class, class setting, car information or driver profile are left
        /// out, and so are their results.
        /// </summary>
        public static List<EditorRaceEntryViewModel> LoadEditorRaceEntryViewModelsForRound(long roundLID)
        {
            // Every early return below hands back this list while it is still empty, so callers
            // get an empty list and never null.
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels = new List<EditorRaceEntryViewModel>();

            Round round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            Event eventModel = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            // Each table fetched from here to the driver profiles is required. If any of them
            // comes back empty, the round yields no view models at all, because no entry could
            // pass the per-entry checks in the loop.
            if (races.Count == 0) return editorRaceEntryViewModels;

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());
            if (raceEntries.Count == 0) return editorRaceEntryViewModels;

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            if (eventRegistrations.Count == 0) return editorRaceEntryViewModels;

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            if (drivers.Count == 0) return editorRaceEntryViewModels;

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
            if (raceClasses.Count == 0) return editorRaceEntryViewModels;

            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(round.EventLID);
            if (eventRaceClassSettings.Count == 0) return editorRaceEntryViewModels;

            // Car information is keyed by the registrations found above, and driver profiles by
            // the drivers found, so these two lookups depend on the earlier fetches.
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            if (driverRaceClassCarInformations.Count == 0) return editorRaceEntryViewModels;

            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
            if (driverProfiles.Count == 0) return editorRaceEntryViewModels;

            // When the event does not use number colors, an empty list stands in for the colors,
            // so every entry's color lookup further down yields null.
            List<EventNumberColor> eventNumberColors = eventModel.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(round.EventLID) : new List<EventNumberColor>();

            // The tables from here on are optional. An empty result does not stop the load; it
            // leaves the matching per-entry lookups null or empty.
            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(round.EventLID);

            List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            List<RaceTransponder> raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceLap> raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceSector> raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceSegment> raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RacePitStop> racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceSpeedTrap> raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceJokerLane> raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            List<RaceAdjustment> raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            // Entries keep the order in which the data manager returned them, so the result list
            // follows that same order.
            foreach (RaceEntry raceEntry in raceEntries)
            {
                EventRegistration? eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null) continue;

                // The driver and class are reached through the registration rather than the race
                // entry, so a registration pointing at a missing driver or class drops the entry.
                Driver? driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver == null) continue;

                RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (raceClass == null) continue;

                EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();
                if (eventRaceClassSetting == null) continue;

                // Car information must match both the driver and the class of the registration. A
                // driver with car information for a different class only is skipped.
                DriverRaceClassCarInformation? driverRaceClassCarInformation  = driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (driverRaceClassCarInformation == null) continue;

                DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile == null) continue;

                // Matching is by car number against the event's colors, and the result is null
                // when no color is defined for that number.
                EventNumberColor? eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();

                EventFPVFrequency? eventFPVFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntry.VideoFrequency).FirstOrDefault();

                // The country comes through the driver profile's country ID and may be null. The
                // entry is still built without a country.
                Country? country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();

                // Each timing list holds only this entry's rows and is empty when the entry has
                // none.
                List<RaceTransponder> raceTransponderList = raceTransponders.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceLap> raceLapList = raceLaps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceSector> raceSectorList = raceSectors.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceSegment> raceSegmentList = raceSegments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RacePitStop> racePitStopList = racePitStops.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceSpeedTrap> raceSpeedTrapList = raceSpeedTraps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceJokerLane> raceJokerLaneList = raceJokerLanes.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                List<RaceAdjustment> raceAdjustmentList = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                // The first constructor argument is passed as null. Every other argument comes
                // from the joins above.
                EditorRaceEntryViewModel editorRaceEntryViewModel = new EditorRaceEntryViewModel(
                    null,
                    driver,
                    raceClass,
                    eventRaceClassSetting,
                    eventRegistration,
                    country,
                    raceEntry,
                    eventNumberColor,
                    eventFPVFrequency,
                    raceTransponderList,
                    raceLapList,
                    raceSectorList,
                    raceSegmentList,
                    racePitStopList,
                    raceSpeedTrapList,
                    raceJokerLaneList,
                    raceAdjustmentList);

                editorRaceEntryViewModels.Add(editorRaceEntryViewModel);
            }

            return editorRaceEntryViewModels;
        }

        /// <summary>
        /// With no active races for the class in the round, the loop never runs and the method
        /// returns true.
        /// </summary>
        private static bool AreAllRacesForRaceClassComplete(long roundLID, long raceClassLID)
        {
            bool isComplete = true;

            // Only races the data manager reports as active are checked. The loop stops at the
            // first incomplete race it finds.
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLID(roundLID, raceClassLID);
            foreach (Race race in races)
            {
                if (race.IsComplete == false)
                {
                    isComplete = false;
                    break;
                }
            }

            return isComplete;
        }

        /// <summary>
        /// Ranks entries by race result and gives tied entries the same position, which is then
        /// used for points.
        /// </summary>
        private static void ApplyPositionPointsByResultInMemory(
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            // Any missing input leaves every entry untouched.
            if (editorRaceEntryViewModels == null) return;
            if (editorRaceEntryViewModels.Count == 0) return;
            if (eventRoundTypePointRule == null) return;
            if (eventRoundTypePositionPoints == null) return;

            // Non-disqualified entries come first (false sorts before true), then more completed
            // laps, then the shorter completed time. ToList builds a new list, so the caller's
            // list keeps its order, while the entries themselves are the same objects.
            editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

            // position counts every entry, and offPosition is the rank actually awarded. A run of
            // ties keeps the offPosition of its first member, so the rank after the run skips
            // ahead. For example, results 10 laps/100, 10 laps/100 and 9 laps/90 get positions 1,
            // 1 and 3.
            int position = 0;
            int offPosition = 1;

            long? lastLaps = null;
            decimal? lastTime = null;

            foreach (EditorRaceEntryViewModel editorRaceEntryViewModel in editorRaceEntryViewModels)
            {
                position = position + 1;

                // The first entry only seeds the comparison values and keeps offPosition 1.
                if (lastLaps == null && lastTime == null)
                {
                    lastLaps = editorRaceEntryViewModel.CompletedLaps;
                    lastTime = editorRaceEntryViewModel.CompletedTime;
                }
                else
                {
                    // Ties are judged on laps and time alone. The disqualified flag affects only
                    // the sort order, not whether two neighbours share a position.
                    if (lastLaps != editorRaceEntryViewModel.CompletedLaps || lastTime != editorRaceEntryViewModel.CompletedTime)
                    {
                        offPosition = position;
                        lastLaps = editorRaceEntryViewModel.CompletedLaps;
                        lastTime = editorRaceEntryViewModel.CompletedTime;
                    }
                }

                // Each entry is passed with its shared position, not its index in the list.
                UpdateRaceEntryPositionWithPointsInMemory(
                    editorRaceEntryViewModel,
                    eventRoundTypePointRule,
                    eventRoundTypePositionPoints,
                    offPosition);
            }
        }

        /// <summary>
        /// Ranks entries by their best two consecutive laps, lowest first, using the same
        /// shared-position scheme as the result ranking.
        /// </summary>
        private static void ApplyPositionPointsByTop2ConsecutiveInMemory(
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            if (editorRaceEntryViewModels == null) return;
            if (editorRaceEntryViewModels.Count == 0) return;
            if (eventRoundTypePointRule == null) return;
            if (eventRoundTypePositionPoints == null) return;

            // Entries without a value are sorted as decimal.MaxValue, so they follow every entry
            // that has a time, but still come before disqualified entries. For example, 30.5,
            // 30.5, 31.0, null and null get positions 1, 1, 3, 4 and 4.
            editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top2Consecutive != null ? x.Top2Consecutive : decimal.MaxValue).ToList();

            int position = 0;
            int offPosition = 1;

            decimal? lastTop2Consecutive = null;

            foreach (EditorRaceEntryViewModel editorRaceEntryViewModel in editorRaceEntryViewModels)
            {
                position = position + 1;

                // The first entry seeds the comparison value, which may be null.
                if (position == 1)
                {
                    lastTop2Consecutive = editorRaceEntryViewModel.Top2Consecutive;
                }
                else
                {
                    // Two null values compare as equal under nullable comparison, so all entries
                    // without a value share one position.
                    if (lastTop2Consecutive != editorRaceEntryViewModel.Top2Consecutive)
                    {
                        offPosition = position;
                        lastTop2Consecutive = editorRaceEntryViewModel.Top2Consecutive;
                    }
                }

                UpdateRaceEntryPositionWithPointsInMemory(
                    editorRaceEntryViewModel,
                    eventRoundTypePointRule,
                    eventRoundTypePositionPoints,
                    offPosition);
            }
        }

        /// <summary>
        /// Works the same way as the two-lap ranking, but uses the best three consecutive laps.
        /// </summary>
        private static void ApplyPositionPointsByTop3ConsecutiveInMemory(
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            if (editorRaceEntryViewModels == null) return;
            if (editorRaceEntryViewModels.Count == 0) return;
            if (eventRoundTypePointRule == null) return;
            if (eventRoundTypePositionPoints == null) return;

            // Missing values sort after all timed entries through decimal.MaxValue, and
            // disqualified entries still come last.
            editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Top3Consecutive != null ? x.Top3Consecutive : decimal.MaxValue).ToList();

            int position = 0;
            int offPosition = 1;

            decimal? lastTop3Consecutive = null;

            foreach (EditorRaceEntryViewModel editorRaceEntryViewModel in editorRaceEntryViewModels)
            {
                position = position + 1;

                if (position == 1)
                {
                    lastTop3Consecutive = editorRaceEntryViewModel.Top3Consecutive;
                }
                else
                {
                    // As in the two-lap version, equal values, including two nulls, keep the
                    // previous offPosition.
                    if (lastTop3Consecutive != editorRaceEntryViewModel.Top3Consecutive)
                    {
                        offPosition = position;
                        lastTop3Consecutive = editorRaceEntryViewModel.Top3Consecutive;
                    }
                }

                UpdateRaceEntryPositionWithPointsInMemory(
                    editorRaceEntryViewModel,
                    eventRoundTypePointRule,
                    eventRoundTypePositionPoints,
                    offPosition);
            }
        }
    }
}
