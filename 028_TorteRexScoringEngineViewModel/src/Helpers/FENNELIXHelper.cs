/*
 * Builds a fixed schedule of nine qualifying seeding races for one race class. Each race is tied
 * to that class and carries a hard-coded list of fourteen numbers, its race number from 1 to 9,
 * and the count 14. Nothing here depends on data beyond the schedule object and the class id.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class FENNELIXHelper
{
    #region Seeding Race Generation


    /// <summary>
    /// Generates a list of SeedingRaceViewModels that represent the races for FENNELIX scoring for the given race class having gone through heats, rounds
    /// </summary>
    public static List<TorteRex.ScoringEngine.ViewModel.SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesPerClassForRaceClassHeatRoundForFENNELIXDriverRanking(ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID)
    {

        var schedModels = new List<TorteRex.ScoringEngine.ViewModel.SeedingRaceViewModel>();
        // A null schedule gives an empty list rather than null, so callers can always iterate the
        // result.
        if (scheduleSeedingViewModel == null) { return schedModels; }


        // Races 1 and 2 split the block 99–126 between them, race 1 taking the odd numbers and
        // race 2 the even ones.
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [99, 101, 103, 105, 107, 109, 111, 113, 115, 117, 119, 121, 123, 125], 1, 14));
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [100, 102, 104, 106, 108, 110, 112, 114, 116, 118, 120, 122, 124, 126], 2, 14));
        // Races 3 and 4 split 71–98 the same way, odd then even.
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [71, 73, 75, 77, 79, 81, 83, 85, 87, 89, 91, 93, 95, 97], 3, 14));
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [72, 74, 76, 78, 80, 82, 84, 86, 88, 90, 92, 94, 96, 98], 4,14));
        // Races 5 to 7 split 29–70 by stepping three, so race 5 starts at 29, race 6 at 30 and
        // race 7 at 31.
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [29, 32, 35, 38, 41, 44, 47, 50, 53, 56, 59, 62, 65, 68], 5,14));
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [30, 33, 36, 39, 42, 45, 48, 51, 54, 57, 60, 63, 66, 69], 6,14));
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [31, 34, 37, 40, 43, 46, 49, 52, 55, 58, 61, 64, 67, 70], 7,14));
        // Races 8 and 9 split 1–28 into odd and even numbers.
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [1, 3, 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 25, 27], 8,14));
        schedModels.Add(new ViewModel.SeedingRaceViewModel(scheduleSeedingViewModel, null, null, null, raceClassLID, RaceType.Q, null, null, null, null, null, null, null, null, null, null, null, null, [2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28], 9,14));



        // Nine races of fourteen numbers cover every value from 1 to 126 exactly once. The races
        // are listed in this fixed order.
        return schedModels;

    }
    #endregion
}
