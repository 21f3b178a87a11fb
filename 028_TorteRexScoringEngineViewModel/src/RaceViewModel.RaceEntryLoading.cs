/*
 * Builds one live view model per entry of a race. It loads every related record in batched queries
 * first, then matches those records to each entry in memory. LoadRaceEntryLiveViewModels fetches
 * the race's entries, hands them to LoadRaceEntriesIntoRaceEntryLiveViewModels, and then points
 * the laps, adjustments and analysis selections at the first view model. The loader replaces
 * _raceEntryLiveViewModels with a new collection instead of clearing the existing one. It loads
 * timing detail such as laps, sectors and pit stops only when the current race selection is
 * complete. After filling the collection it raises the change notification, refreshes the flyout
 * view source and clears the race lineup.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    /// <summary>
    /// The loader must finish before the three selections are set, because they read the collection
    /// it rebuilds.
    /// </summary>
    private void LoadRaceEntryLiveViewModels(long raceLID)
    {
        // The entries come back ordered by order number, and that order decides both the order of
        // the view models and their stacking positions.
        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(
            raceLID);
        LoadRaceEntriesIntoRaceEntryLiveViewModels(raceEntries);

        // FirstOrDefault leaves each selection null when the race has no entries.
        SelectedRaceLapsRaceEntryLiveViewModel = _raceEntryLiveViewModels.FirstOrDefault();
        SelectedRaceAdjustmentsRaceEntryLiveViewModel = _raceEntryLiveViewModels.FirstOrDefault();
        SelectedAnalysisRaceEntryLiveViewModel = _raceEntryLiveViewModels.FirstOrDefault();
    }
    
    /// <summary>
    /// Runs a fixed set of batched queries keyed by the entries' event registration LIDs, the
    /// derived driver LIDs or the selected event. It then finds each entry's records with in-memory
    /// Where/FirstOrDefault searches. A missing record comes back as null, and duplicates resolve
    /// to the first match in list order.
    /// </summary>
    private void LoadRaceEntriesIntoRaceEntryLiveViewModels(
        List<RaceEntry> raceEntries)
    {
        // Registration LIDs are the key for most of the batch queries below, and drivers are
        // reached through the registrations rather than from the entries.
        List<long> eventRegistrationLIDList = raceEntries.Select(x => x.EventRegistrationLID).ToList();
        List<EventRegistration> eventRegistrations =
            ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(
                eventRegistrationLIDList);

        List<Driver> drivers =
            ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDList);
        // Driver LIDs taken from the fetched drivers feed the profile and membership queries.
        List<long> driverLIDList = drivers.Select(x => x.LID).ToList();
        List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(
            driverLIDList);

        List<RaceClass> raceClasses =
            ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(eventRegistrationLIDList);
        List<DriverRaceClassCarInformation> driversRaceClassCarInformations =
            ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(
                eventRegistrationLIDList);

        // Manufacturer and chassis lists are fetched whole and matched by ID inside the loop.
        List<GlobalManufacturer> globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
        List<GlobalChassisManufacturer> globalChassisManufacturers =
            ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();

        List<DriverMembership> driverMemberships =
            ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDList);

        List<DriverRaceClassTransponder> driverRaceClassTranspondersPrimary =
            ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(
                eventRegistrationLIDList);
        // Rentals are fetched for the whole selected event, so narrowing by driver, class and
        // transponder type happens per entry in the loop.
        List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals =
            ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsInUseByEventLID(
                ScoringEngineGlobal.SelectedEvent.LID);
        List<State> states = ScoringEngineGlobal.DataManager.GetStatesByName();
        List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        // When the event does not use number colors, an empty list is used so no query runs; the
        // loop checks the same flag before searching.
        List<EventNumberColor> eventNumberColors = ScoringEngineGlobal.SelectedEvent.IsUsingNumberColors
            ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(
                ScoringEngineGlobal.SelectedEvent.LID)
            : new List<EventNumberColor>();

        List<EventFPVFrequency> eventFPVFrequencies =
            ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
        List<FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

        // Adjustments for all entries come back in one query and are split by race entry LID
        // inside the loop.
        List<RaceAdjustment> raceAdjustments =
            ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
        List<EventRaceClassSetting> eventRaceClassSettings =
            ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(
                ScoringEngineGlobal.SelectedEvent.LID);
        
        // These start as empty lists so the per-entry filtering always has a non-null source; they
        // are filled, and read, only when the race selection is complete.
        List<RaceTransponder> raceTranspondersComplete = new List<RaceTransponder>();
        List<RaceLap> raceLapsComplete = new List<RaceLap>();
        List<RaceSector> raceSectorsComplete = new List<RaceSector>();
        List<RaceSegment> raceSegmentsComplete = new List<RaceSegment>();
        List<RacePitStop> racePitStopsComplete = new List<RacePitStop>();
        List<RaceSpeedTrap> raceSpeedTrapsComplete = new List<RaceSpeedTrap>();
        List<RaceJokerLane> raceJokerLanesComplete = new List<RaceJokerLane>();
        // A race selection that is not complete skips all seven timing-detail queries.
        if (_currentRaceSelectionRaceViewModel.IsComplete)
        {
            raceTranspondersComplete = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            raceLapsComplete = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            raceSectorsComplete = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            raceSegmentsComplete = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            racePitStopsComplete = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            raceSpeedTrapsComplete = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
            raceJokerLanesComplete = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(
                raceEntries.Select(x => x.LID).ToList());
        }

        // The field gets a new instance, so bindings learn of it only through the notification
        // raised after the loop.
        _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>();
        foreach (RaceEntry raceEntry in raceEntries)
        {
            // The event race class setting and the driver below are both found through fields of
            // this registration.
            EventRegistration eventRegistration =
                eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
            EventRaceClassSetting eventRaceClassSetting =
                eventRaceClassSettings.Where(x => x.RaceClassLID == eventRegistration.RaceClassLID)
                    .FirstOrDefault();
            Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
            DriverProfile driverProfile = null;
            State driverProfileState = null;
            Country driverProfileCountry = null;

            // Profile, state and country stay null unless both a driver and a profile are found;
            // state and country are matched on the profile's IDs.
            if (driver != null)
            {
                driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                if (driverProfile != null)
                {
                    driverProfileState = states.Where(x => x.ID == driverProfile.StateID).FirstOrDefault();
                    driverProfileCountry = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                }
            }

            RaceClass raceClass =
                raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
            // Car information is keyed by the driver and class pair.
            DriverRaceClassCarInformation driverRaceClassCarInformation = driversRaceClassCarInformations
                .Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
            GlobalManufacturer globalManufacturer = globalManufacturers
                .Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
            GlobalChassisManufacturer globalChassisManufacturer = globalChassisManufacturers
                .Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
            DriverMembership driverMembership =
                driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

            DriverRaceClassTransponder primaryTransponderTransponderDetails = null;
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalPrimary = null;
            // Primary slot: if the entry already carries a rental transponder number, both primary
            // values stay null. Otherwise an in-use event rental of type Primary for this driver
            // and class takes precedence. The driver's own class transponder is looked up only
            // when no such rental exists. For example, if a rental is found, the rental is set and
            // the details stay null.
            if (!raceEntry.TransponderRentalTransponderNumber.HasValue)
            {
                eventDriverRaceClassTransponderRentalPrimary = eventDriverRaceClassTransponderRentals
                    .Where(x =>
                        x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID &&
                        x.Type == TransponderType.Primary)
                    .FirstOrDefault();
                if (eventDriverRaceClassTransponderRentalPrimary == null)
                {
                    primaryTransponderTransponderDetails = driverRaceClassTranspondersPrimary.Where(x =>
                            x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID &&
                            x.Type == TransponderType.Primary)
                        .FirstOrDefault();
                }
            }

            DriverRaceClassTransponder secondaryTransponderTransponderDetails = null;
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalSecondary = null;
            // The secondary slot follows the same precedence, gated on the GPS rental number and
            // type Secondary. It searches the same transponder list that the primary lookup uses.
            if (!raceEntry.GPSTransponderRentalTransponderNumber.HasValue)
            {
                eventDriverRaceClassTransponderRentalSecondary = eventDriverRaceClassTransponderRentals
                    .Where(x =>
                        x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID &&
                        x.Type == TransponderType.Secondary)
                    .FirstOrDefault();
                if (eventDriverRaceClassTransponderRentalSecondary == null)
                {
                    secondaryTransponderTransponderDetails = driverRaceClassTranspondersPrimary.Where(x =>
                            x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID &&
                            x.Type == TransponderType.Secondary)
                        .FirstOrDefault();
                }
            }

            // The fixed transponder is queried separately for every entry, whatever rental numbers
            // the entry holds.
            DriverRaceClassTransponder fixedTransponderTransponderDetails =
                ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(driver.LID, raceClass.LID,
                    TransponderType.Fixed);

            EventNumberColor eventNumberColor = null;
            if (ScoringEngineGlobal.SelectedEvent.IsUsingNumberColors)
            {
                // The color is matched on the entry's car number; a number with no color entry
                // leaves it null.
                eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();
            }

            EventFPVFrequency eventFPVFrequency = null;
            // The lookup runs only when the entry has a video frequency, and it matches the
            // event's FPV frequencies by value.
            if (raceEntry.VideoFrequency != null)
            {
                eventFPVFrequency = eventFPVFrequencies
                    .Where(x => x.Frequency == raceEntry.VideoFrequency).FirstOrDefault();
            }

            // The position is one more than the current maximum, so entries get 1, 2, 3… in the
            // order-number order of raceEntries. For example, after three entries holding 1, 2 and
            // 3, the fourth gets 4.
            long stackingPosition = _raceEntryLiveViewModels.Count == 0
                ? 1
                : _raceEntryLiveViewModels.Max(x => x.StackingPosition) + 1;

            RaceEntryLiveViewModel raceEntryLiveViewModel = new(this, stackingPosition, raceEntry, eventRegistration,
                driver, driverProfile,
                driverProfileState, driverProfileCountry, raceClass, eventRaceClassSetting,
                driverRaceClassCarInformation,
                globalManufacturer, globalChassisManufacturer, driverMembership,
                primaryTransponderTransponderDetails, eventDriverRaceClassTransponderRentalPrimary,
                secondaryTransponderTransponderDetails, eventDriverRaceClassTransponderRentalSecondary,
                fixedTransponderTransponderDetails, eventNumberColor, eventFPVFrequency);
            // Only this entry's adjustments are handed to its view model.
            List<RaceAdjustment> singleRaceEntryRaceAdjustment = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
            raceEntryLiveViewModel.LoadRaceAdjustments(
                singleRaceEntryRaceAdjustment);

            // The rental list is fetched inside the loop, so this query runs once for every entry;
            // it is passed to the completed-detail load below.
            List<TransponderRental> transponderRentals = ScoringEngineGlobal.DataManager.GetTransponderRentals();

            // Each completed-race list is sliced by this entry's LID before it is passed in, so
            // the view model receives only its own timing records.
            if (_currentRaceSelectionRaceViewModel.IsComplete)
            {
                List<RaceTransponder> raceTransponders =
                    raceTranspondersComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RaceLap> raceLaps = raceLapsComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RaceSector> raceSectors =
                    raceSectorsComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RaceSegment> raceSegments =
                    raceSegmentsComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RacePitStop> racePitStops =
                    racePitStopsComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RaceSpeedTrap> raceSpeedTrap =
                    raceSpeedTrapsComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                List<RaceJokerLane> raceJokerLane =
                    raceJokerLanesComplete.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                raceEntryLiveViewModel.LoadCompletedRaceEntryDetails(raceEntry, raceTransponders, raceLaps,
                    raceSectors, raceSegments, racePitStops, raceSpeedTrap, raceJokerLane, transponderRentals);
            }

            // The view model is added only after its adjustments and completed details are loaded,
            // so the collection holds fully populated items.
            _raceEntryLiveViewModels.Add(raceEntryLiveViewModel);
        }

        // Raised once after the loop because the collection instance itself was replaced.
        NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
        RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();

        // The race lineup is cleared after the entries are reloaded.
        ClearRaceLineup();
    }
}
