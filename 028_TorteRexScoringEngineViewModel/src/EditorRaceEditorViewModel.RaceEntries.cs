/*
 * Builds the race editor's list of entry view models for the selected race. It reads the race's
 * entries and every related record in bulk through ScoringEngineGlobal.DataManager, then joins
 * them in memory, one entry at a time. Entries that lack any required link are dropped. The result
 * is sorted by class or by overall finish and replaces EditorRaceEntryViewModels, and its first
 * item becomes the selection. It reads the shared fields _selectedRound,
 * _selectedEditorRaceViewModel and _selectedEvent along with ScoringEngineGlobal.SelectedEvent, so
 * these must be set before the call.
 */
using TorteRex.ScoringEngine.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Every early return below leaves EditorRaceEntryViewModels and the current selection as
        /// they were, because the collection is only assigned at the end of the method.
        /// </summary>
        private void LoadEditorRaceEntryViewModels()
        {
            // Both a round and a race must be selected, since the race LID is the key for the
            // queries that follow.
            if (_selectedRound == null)
            {
                return;
            }
            if (_selectedEditorRaceViewModel?.Race == null)
            {
                return;
            }

            var x = ScoringEngineGlobal.DataManager.GetEvent(ScoringEngineGlobal.SelectedEvent.LID);

            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(_selectedEditorRaceViewModel.Race.LID);
            // An empty result for any of these required collections aborts the whole load, not
            // just a single entry.
            if (raceEntries.Count == 0)
            {
                return;
            }

            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByRaceLID(_selectedEditorRaceViewModel.Race.LID);
            if (eventRegistrations.Count == 0)
            {
                return;
            }

            // Drivers and race classes are looked up through the registration LIDs held on the
            // race entries. Registrations themselves are fetched by race LID and matched back to
            // the entries inside the loop.
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(raceEntries.Select(_ => _.EventRegistrationLID).ToList());
            if (drivers.Count == 0)
            {
                return;
            }

            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(raceEntries.Select(_ => _.EventRegistrationLID).ToList());
            if (raceClasses.Count == 0)
            {
                return;
            }

            // These settings are event-wide and supply EventRaceClassSettingsOrderNumber, which
            // the class-order sort relies on.
            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
            if (eventRaceClassSettings.Count == 0)
            {
                return;
            }

            // These records are not handed to the entry view model. They serve only as the
            // existence check inside the loop.
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(_ => _.LID).ToList());
            if (driverRaceClassCarInformations.Count == 0)
            {
                return;
            }

            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(_ => _.LID).ToList());
            if (driverProfiles.Count == 0)
            {
                return;
            }

            // Defaults to an empty list so the lookup in the loop always has a list to search,
            // even when number colours are off.
            List<EventNumberColor> eventNumberColors = new();
            if (x.IsUsingNumberColors)
            {
                eventNumberColors = ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(_selectedEvent.LID);
            }

            // Frequencies, countries and the per-entry timing lists below are optional. An empty
            // result does not abort the load.
            var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(_selectedEvent.LID);

            ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // Each timing collection is fetched once for all entries and split per entry inside
            // the loop, rather than queried separately for every entry.
            var raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntries.Select(_ => _.LID).ToList());

            List<EditorRaceEntryViewModel> entries = new();
            // A missing registration, driver, class, class setting, car information or profile
            // skips only that entry.
            foreach (var raceEntry in raceEntries)
            {
                var eventRegistration = eventRegistrations.Where(_ => _.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null)
                {
                    continue;
                }

                var driver = drivers.Where(_ => _.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver == null)
                {
                    continue;
                }

                var raceClass = raceClasses.Where(_ => _.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                if (raceClass == null)
                {
                    continue;
                }

                var eventRaceClassSetting = eventRaceClassSettings.Where(_ => _.RaceClassLID == raceClass.LID).FirstOrDefault();
                if (eventRaceClassSetting == null)
                {
                    continue;
                }

                // Keeps the entry only when car information exists for the same driver and race
                // class pair as its registration.
                if (driverRaceClassCarInformations.Where(_ => _.DriverLID == eventRegistration.DriverLID && _.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault() == null)
                {
                    continue;
                }

                DriverProfile driverProfile = driverProfiles.Where(_ => _.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile == null)
                {
                    continue;
                }

                EventNumberColor eventNumberColor = null;
                // The colour is matched by car number. The result stays null when colours are off
                // or when no colour exists for that number.
                if (_selectedEvent.IsUsingNumberColors)
                {
                    eventNumberColor = eventNumberColors.Where(_ => _.Number == raceEntry.CarNumber).FirstOrDefault();
                }

                // The frequency and the country may be null when nothing matches, and they are
                // passed to the view model that way.
                EventFPVFrequency eventFPVFrequency = eventFPVFrequencies.Where(_ => _.Frequency == raceEntry.VideoFrequency).FirstOrDefault();

                Country country = countries.Where(_ => _.ID == driverProfile.CountryID).FirstOrDefault();

                // Each list holds only the records whose RaceEntryLID equals this entry's LID. A
                // list may be empty.
                var raceTransponderList = raceTransponders.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceLapList = raceLaps.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceSectorList = raceSectors.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceSegmentList = raceSegments.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var racePitStopList = racePitStops.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceSpeedTrapList = raceSpeedTraps.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceJokerLaneList = raceJokerLanes.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                var raceAdjustmentList = raceAdjustments.Where(_ => _.RaceEntryLID == raceEntry.LID).ToList();

                EditorRaceEntryViewModel e = new EditorRaceEntryViewModel(this, driver, raceClass, eventRaceClassSetting, eventRegistration, country, raceEntry, eventNumberColor, eventFPVFrequency, raceTransponderList, raceLapList, raceSectorList, raceSegmentList, racePitStopList, raceSpeedTrapList, raceJokerLaneList, raceAdjustmentList);

                entries.Add(e);
            }

            // The finish flag decides which sorting setting applies. With ClassOrderNumber,
            // entries in classes with order numbers 1 and 2 list all class-1 entries first, ranked
            // by FinalPositionInClass, then all class-2 entries.
            if ((IsUsingFinishRaceClassSorting ? FinishRaceClassSortingType : RaceClassSortingType) == TimingEngine.Enums.RaceClassSortingType.ClassOrderNumber)
            {
                EditorRaceEntryViewModels = new System.Collections.ObjectModel.ObservableCollection<EditorRaceEntryViewModel>(entries
                    .OrderBy(_ => _.EventRaceClassSettingsOrderNumber)
                    .ThenBy(_ => _.FinalPositionInClass));
            }
            else
            {
                // Any other sorting type ranks every entry by FinalPositionOverall, regardless of
                // class.
                EditorRaceEntryViewModels = new System.Collections.ObjectModel.ObservableCollection<EditorRaceEntryViewModel>(entries
                    .OrderBy(_ => _.FinalPositionOverall));
            }

            // Selects the top entry after a rebuild. When every entry was skipped, the list is
            // empty and the previous selection is left unchanged.
            if (EditorRaceEntryViewModels.Count > 0)
            {
                SelectedEditorRaceEntryViewModel = EditorRaceEntryViewModels[0];
            }
        }
    }
}
