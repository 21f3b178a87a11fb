/*
 * Builds the cloud lineup for one round from lists the caller has already loaded. If the round or
 * event is inactive, it returns null. It also returns null, after queuing cloud syncs, if the
 * event, round, any race or any driver still has no cloud ID. Once every ID is present, it walks
 * each race, takes the race entries that point at it, and resolves each entry through its event
 * registration to the driver, class, transponders and FPV frequency. The result is one lineup
 * driver per entry. If an exception is thrown during building, it is shown as an error message and
 * the lineup built so far is still returned.
 */
using System.Web;
using TorteRex.ScoringEngine.Model;
using TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;
using TorteRex.ScoringEngine.Model.Enums;
using Track = TorteRex.ScoringEngine.Model.Track;
using Driver = TorteRex.ScoringEngine.Model.Driver;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
using Race = TorteRex.ScoringEngine.Model.Race;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class CloudHelper
{
    #region Cloud Sync

    /// <summary>
    /// Generate Cloud Lineup Object
    /// </summary>
    private static Lineup GenerateCloudLineup(Model.Round modelRound, Model.Event modelTrackEvent, Track modelTrack, List<EventRegistration> modelEventRegistrationsForRound, List<Driver> modelDriversForRound, List<RaceClass> modelDriverRaceClassesForRound, List<DriverProfile> modelDriverProfilesForRound, List<Country> modelCountries, List<Race> modelRacesForRound, List<RaceClass> modelRaceClassesForRound, List<RaceEntry> modelRaceEntries, List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformations, List<DriverRaceClassTransponder> modelDriverRaceClassTransponders, List<EventFPVFrequency> modelEventFPVFrequencies, List<FPVFrequency> modelFPVFrequencies)
    {
        // An inactive round or event produces no lineup at all.
        if (!modelRound.IsActive)
            return null;
        
        if (!modelTrackEvent.IsActive)
            return null;        
        
        // An ID of null or 0 means the record has no cloud ID yet. A sync is queued by its LID,
        // and null is returned because the lineup can only refer to cloud IDs.
        if (modelTrackEvent.ID is null or 0)
        {
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Event, modelTrackEvent.LID);
            return null;
        }

        // This check is reached only after the event has an ID, so a round sync is queued only in
        // that case.
        if (modelRound.ID is null or 0)
        {
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Round, modelRound.LID);
            return null;
        }
        
        // Every race missing an ID is queued in this one pass before returning, rather than
        // stopping at the first one.
        foreach (var modelRaceForRound in modelRacesForRound)
        {
            if (modelRaceForRound.ID is null or 0)
                ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Race, modelRaceForRound.LID);
        }

        if (modelRacesForRound.Where(x => x.ID is null or 0).Any())
            return null;
        
        foreach (var modelDriverForEvent in modelDriversForRound)
        {
            if (modelDriverForEvent.ID is null or 0)
                ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Driver, modelDriverForEvent.LID);
        }

        // Drivers are checked only once all races have IDs, so their syncs are queued on a call
        // where the races already passed.
        if (modelDriversForRound.Where(x => x.ID is null or 0).Any())
            return null;

        // The lineup is created outside the try, so the code after the catch can still return it.
        var modelLineup = new Lineup();

        try
        {
            // Rentals are read once per call for the whole event and then filtered per entry
            // below.
            var modelEventDriverRaceClassTransponderRentals =
                ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(modelTrackEvent.LID);

            #region Lineup
            // The null-coalescing fallback to 0 cannot apply here, because the checks above
            // already rejected null and 0 for both IDs.
            modelLineup.event_id = modelTrackEvent.ID ?? 0;
            modelLineup.round_id = modelRound.ID ?? 0;
            #endregion

            #region Races   
            modelLineup.races = new List<LineupRace>();
            
            foreach (var modelRaceForRound in modelRacesForRound)
            {
                var modelCloudRace = new LineupRace();
                var modelRaceClassForRaceForRound = modelRaceClassesForRound.Where(x => x.LID == modelRaceForRound.RaceClassLID).FirstOrDefault();

                #region Race Lineup      
                modelCloudRace.race_id = modelRaceForRound.ID ?? 0;
                #endregion

                #region Drivers
                modelCloudRace.drivers = new List<LineupRaceDriver>(); 

                // Entries are matched to the race by its local LID, and they keep the order of the
                // modelRaceEntries list.
                foreach (var raceEntryForRace in modelRaceEntries.Where(x => x.RaceLID == modelRaceForRound.LID).ToList())
                {
                    {
                        var modelCloudLineupDriver = new LineupRaceDriver();

                        // Driver, class, car information and transponders are all keyed off this
                        // registration's DriverLID and RaceClassLID. If no registration matches,
                        // the driver lookup below dereferences null, the catch handles it, and
                        // only the races added so far remain.
                        var modelEventRegistration = modelEventRegistrationsForRound.Where(x => x.LID == raceEntryForRace.EventRegistrationLID).FirstOrDefault();
                        var modelDriver = modelDriversForRound.Where(x => x.LID == modelEventRegistration.DriverLID).FirstOrDefault();
                        var modelClass = modelDriverRaceClassesForRound.Where(x => x.LID == modelEventRegistration.RaceClassLID).FirstOrDefault();
                        var modelCarInformation = modelDriverRaceClassCarInformations.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID).FirstOrDefault();
                        
                        // Only rentals of the same driver and class that are marked in use count,
                        // and the first match of each type wins.
                        var modelEventDriverRaceClassRaceTransponderRental = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && (x.Type == TorteRex.TimingEngine.Enums.TransponderType.Race) && x.InUse == true).FirstOrDefault();
                        var modelEventDriverRaceClassGPSTransponderRental = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && (x.Type == TorteRex.TimingEngine.Enums.TransponderType.GPS) && x.InUse == true).FirstOrDefault();
                        // Owned transponders are limited to the primary one of each type.
                        var modelDriverRaceClassRaceTransponder = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && (x.Type == TorteRex.TimingEngine.Enums.TransponderType.Race) && (x.IsPrimary == true)).FirstOrDefault();
                        var modelDriverRaceClassGPSTransponder = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && (x.Type == TorteRex.TimingEngine.Enums.TransponderType.GPS) && (x.IsPrimary == true)).FirstOrDefault();
                        
                        // The entry's video frequency picks the event frequency, whose band,
                        // channel and frequency then pick the FPVFrequency row that supplies the
                        // ID. If either lookup fails, fpv_frequency_id stays null.
                        var modelEventFPVFrequency = modelEventFPVFrequencies.Where(x => x.Frequency == raceEntryForRace.VideoFrequency).FirstOrDefault();
                        FPVFrequency? modelFPVFrequency = null;
                        if (modelEventFPVFrequency != null)
                            modelFPVFrequency = modelFPVFrequencies.Where(x => x.Band == modelEventFPVFrequency.Band && x.Channel == modelEventFPVFrequency.Channel && x.Frequency == modelEventFPVFrequency.Frequency).FirstOrDefault();

                        #region Lineup Driver
                        // Driver IDs were verified nonzero above, but class IDs were not, so
                        // class_id can come out as 0.
                        modelCloudLineupDriver.driver_id = modelDriver.ID ?? 0;     
                        modelCloudLineupDriver.class_id = modelClass.ID ?? 0;     
                        modelCloudLineupDriver.order_number = raceEntryForRace.OrderNumber;  
                        modelCloudLineupDriver.car_number = raceEntryForRace.CarNumber;
                        modelCloudLineupDriver.permanent_car_number = modelEventRegistration.PermanentNumber;
                        modelCloudLineupDriver.seed_position = raceEntryForRace.SeedPosition;      
                        modelCloudLineupDriver.seed_result = raceEntryForRace.SeedResult;    

                        // Transponder
                        if (raceEntryForRace.TransponderRentalNumber != null)
                        {
                            // The race transponder is chosen in this priority: the entry's own
                            // rental number, then an in-use event rental, then the driver's
                            // primary transponder. For example, with no entry rental but an in-use
                            // rental, the rental's Number is used. car_id is kept only in the last
                            // case; both rental cases clear it.
                            modelCloudLineupDriver.transponder_number = raceEntryForRace.TransponderRentalNumber;
                            modelCloudLineupDriver.car_id = null;
                        }  
                        else if (modelEventDriverRaceClassRaceTransponderRental != null)
                        {
                            modelCloudLineupDriver.transponder_number = modelEventDriverRaceClassRaceTransponderRental.Number;
                            modelCloudLineupDriver.car_id = null;
                        }       
                        else
                        {
                            // With no primary race transponder, the null-conditional leaves both
                            // transponder_number and car_id null.
                            modelCloudLineupDriver.transponder_number = modelDriverRaceClassRaceTransponder?.TransponderNumber;
                            modelCloudLineupDriver.car_id = modelDriverRaceClassRaceTransponder?.CarID;
                        }                    

                        // The GPS transponder uses the same three-step order as the race
                        // transponder but sets no car_id.
                        if (raceEntryForRace.GPSTransponderRentalNumber != null)
                            modelCloudLineupDriver.gps_transponder_number = raceEntryForRace.GPSTransponderRentalNumber;
                        else if (modelEventDriverRaceClassGPSTransponderRental != null)
                            modelCloudLineupDriver.gps_transponder_number = modelEventDriverRaceClassGPSTransponderRental.Number;
                        else
                            modelCloudLineupDriver.gps_transponder_number = modelDriverRaceClassGPSTransponder?.TransponderNumber;
                        // frequency_id is set to 1 for every driver, whatever the entry holds.
                        modelCloudLineupDriver.frequency_id = 1;
                        modelCloudLineupDriver.fpv_frequency_id = modelFPVFrequency?.ID;  
                        // The stored colour is converted by ColorHelper from its XAML form to web
                        // form, and it stays null when no event frequency matched.
                        modelCloudLineupDriver.event_fpv_frequency_color = modelEventFPVFrequency == null ? null : ColorHelper.ConvertFromXAMLToWeb(modelEventFPVFrequency.Color);    
                        // The disqualified flag is sent as the integer 1 or 0 rather than a bool.
                        modelCloudLineupDriver.is_disqualified = raceEntryForRace.IsDisqualified ? 1 : 0;
                        #endregion

                        modelCloudRace.drivers.Add(modelCloudLineupDriver);
                    }
                    
                }
                #endregion
                
                // A race with no entries is still added, with an empty drivers list.
                modelLineup.races.Add(modelCloudRace);
            }
            #endregion
        }
        catch(Exception ex)
        {
            // The exception is shown but not rethrown, so the caller cannot tell an error from
            // success by the return value.
            ScoringEngineGlobal.ShowErrorMessage("GenerateCloudLineup Error", ex.ToString());        
        }
          
        // A non-null result means all cloud IDs existed, but after an error it may hold only some
        // of the races and drivers.
        return modelLineup;
        
    }

    #endregion
}
