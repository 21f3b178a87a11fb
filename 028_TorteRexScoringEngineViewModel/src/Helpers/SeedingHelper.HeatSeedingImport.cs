/*
 * Builds heat seeding records for an event from an imported seeding file. The file is parsed into
 * seeding rows, and the related registrations, drivers, profiles, countries, race classes, car
 * details and memberships are each loaded in one batch. A row becomes a seeding view model only
 * when all its required related records are found. The finished list can be reversed, is then
 * ranked by race class, and is trimmed to the requested driver limits.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class SeedingHelper
{
    /// <summary>
    /// The file path goes to the import parser, and the heat seeding type is stored on each record.
    /// The creation type, grouping type, starting position and region and overall limits are passed
    /// unchanged to the ranking and limit helpers.
    /// </summary>
    public static List<EventSeedingViewModel> ImportEventHeatSeedingViewModels(long eventLID, ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, string filePath, HeatSeedingType heatSeedingType, bool isSeedingInverted, int? seedStartingFromPosition, int? driverWestRegionLimitCount, int? driverEastRegionLimitCount, int? driverLimitCount)
    {
        List<EventSeedingViewModel> returnEventSeedingRecords = new List<EventSeedingViewModel>();

        var @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
        List<SeedingImport> seedingImports = ImportHelper.AnalyzeSeedingImport(eventLID, filePath);

        // An empty import returns an empty list before any data lookups are made.
        if (seedingImports.Count == 0)
        {
            return returnEventSeedingRecords;
        }

        // Each related set is fetched once, using the IDs from all import rows, so the loop below
        // matches records in memory instead of querying for each row.
        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(seedingImports.Select(x => x.EventRegistrationLID.Value).ToList());
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(seedingImports.Select(x => x.DriverLID.Value).ToList());

        var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(seedingImports.Select(x => x.DriverLID.Value).ToList());
        var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(seedingImports.Select(x => x.RaceClassLID.Value).ToList());

        var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(seedingImports.Select(x => x.EventRegistrationLID.Value).ToList());

        var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(seedingImports.Select(x => x.DriverLID.Value).ToList());

        foreach (var seedingImport in seedingImports)
        {
            // Each nested check drops the row without notice when a required record is missing.
            // The country lookup is not checked, so a row with no matching country is kept with a
            // null country.
            var eventRegistration = eventRegistrations.Where(x => x.LID == seedingImport.EventRegistrationLID).FirstOrDefault();
            if (eventRegistration != null)
            {
                var driver = drivers.Where(x => x.LID == seedingImport.DriverLID).FirstOrDefault();
                if (driver != null)
                {
                    var raceClass = raceClasses.Where(x => x.LID == seedingImport.RaceClassLID).FirstOrDefault();
                    if (raceClass != null)
                    {
                        var driverProfile = driverProfiles.Where(x => x.DriverLID == seedingImport.DriverLID).FirstOrDefault();
                        if (driverProfile != null)
                        {
                            var country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                            // Car information is matched on the pair of driver and race class, not
                            // on the driver alone.
                            var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == seedingImport.DriverLID && x.RaceClassLID == seedingImport.RaceClassLID).FirstOrDefault();
                            if (driverRaceClassCarInformation != null)
                            {
                                var driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                                if (driverMembership != null)
                                {
                                    // The record starts with empty round, race and entry lists and
                                    // a zero value. The file's position becomes SortPosition, and
                                    // its result text fills both Results and ResultsWithDetails.
                                    returnEventSeedingRecords.Add(new EventSeedingViewModel(null, eventRegistration, driver, raceClass, country, driverRaceClassCarInformation, driverMembership, new List<Round>(), new List<Race>(), new List<RaceEntry>(), new List<RaceEntry>(), heatSeedingType, @event.MainSeedingType, 0, null, null, eventRegistrations)
                                    {
                                        IsSortedDisplayRecord = true,
                                        SortPosition = seedingImport.Position,
                                        Results = seedingImport.Result,
                                        ResultsWithDetails = seedingImport.Result,
                                        TieBreakerDisplay = string.Empty
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        //invert records ?
        if (isSeedingInverted)
        {
            // The reversal happens before ranking, so the ranking helper receives the rows in
            // reverse file order. For example, rows A, B, C are passed as C, B, A.
            returnEventSeedingRecords.Reverse();
        }

        //order and set groupings by race class
        returnEventSeedingRecords = SeedingHelper.RankOrderedEventSeedingViewModelsByRaceClass(classRaceCreationType, classRaceCreationGroupingType, returnEventSeedingRecords);

        //ensure seeding has enough drivers for propagation based on the driver limits given
        returnEventSeedingRecords = SeedingHelper.TakeDriverLimitsPerClass(classRaceCreationType, classRaceCreationGroupingType, returnEventSeedingRecords, seedStartingFromPosition, driverWestRegionLimitCount, driverEastRegionLimitCount, driverLimitCount);

        // The returned order and membership are those produced by the ranking and limit helpers.
        return returnEventSeedingRecords;
    }
}
