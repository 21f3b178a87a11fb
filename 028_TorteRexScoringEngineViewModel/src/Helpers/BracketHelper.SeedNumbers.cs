/*
 * Assigns seed numbers to the first-round races of a bracket. Each race's view model gets the list
 * of seed positions whose drivers start in that race. In the Open software edition the lists come
 * from fixed tables keyed by the number of starting races (2, 4 or 8) and drivers per race (2, 4,
 * 6 or 8). Within each table, high and low seeds are paired in the same race. Every other edition
 * deals seeds out consecutively in race order. The method only writes each race's SeedNumbers
 * property and returns nothing, so callers read the result back from the same view model objects
 * they passed in.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using MathNet.Spatial.Euclidean;
using MathNet.Spatial.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class BracketHelper
    {
        /// <summary>
        /// Fills SeedNumbers on the initial round-1 races in the given list, using the race class
        /// settings for the race count and race size. Races in other rounds are never touched. A
        /// null list or null settings leaves everything unchanged.
        /// </summary>
        public static void AddBracketSeedNumbers(List<SeedingRaceViewModel> seedingRaceViewModels, EventRaceClassSetting eventRaceClassSetting)
        {
            // A null list returns at once, without throwing and without touching any seed numbers.
            if (seedingRaceViewModels == null)
            {
                return;
            }
            // Without settings there is no race count or race size to seed from, so the method
            // returns with no races changed.
            if (eventRaceClassSetting == null)
            {
                return;
            }

            // The Open edition uses only the fixed tables below. Every branch inside this block
            // returns, so the sequential fallback further down is reached only by other editions.
            if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Open)
            {
                // Selects the table by how many races the bracket starts with. Each case fills
                // exactly that many races, numbered 1 to N by BracketRaceOrderNumber.
                switch (eventRaceClassSetting.BracketNumberOfInitialRaces)
                {
                    // In the Open edition, a race count other than 2, 4 or 8 returns without
                    // assigning any seeds, and the sequential fallback is not used.
                    default:
                        return;
                    // With two starting races, the first block of four seeds is split so that each
                    // pair sums to 5: race 1 gets 2 and 3, race 2 gets 1 and 4. Each race's lookup
                    // takes the first initial round-1 race with that order number. If no such race
                    // exists, FirstOrDefault yields null and the assignment throws a
                    // NullReferenceException.
                    case 2: // Bracket Start Races
                        switch (eventRaceClassSetting.BracketNumberOfDriversPerRace)
                        {
                            // Any other race size, such as 3 or 5 drivers, returns with no seeds
                            // set.
                            default:
                                return;
                            // Two drivers per race uses one block of 2 × 2 = 4 seeds, so seeds 1
                            // to 4 are all placed.
                            case 2:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 2, 3 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 1, 4 };
                                return;
                            // Each further pair of drivers repeats the first block's pairing
                            // shifted by 4, the size of one block. For example, race 1's 2 and 3
                            // gain 6 and 7.
                            case 4:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 2, 3, 6, 7 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 1, 4, 5, 8 };
                                return;
                            case 6:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 2, 3, 6, 7, 10, 11 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 1, 4, 5, 8, 9, 12 };
                                return;
                            // Eight drivers per race needs four blocks of four, placing all 16
                            // seeds across the two races.
                            case 8:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 2, 3, 6, 7, 10, 11, 14, 15 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 1, 8, 4, 5, 9, 12, 13, 16 };
                                return;
                        }
                    // With four starting races, the first block holds 2 × 4 = 8 seeds, paired so
                    // each race's pair sums to 9. For example, 3 with 6 and 1 with 8. Seed 1 goes
                    // in the last race and seed 2 in race 2.
                    case 4: // Bracket Start Races
                        switch (eventRaceClassSetting.BracketNumberOfDriversPerRace)
                        {
                            default:
                                return;
                            // Two drivers per race places seeds 1 to 8, one high and one low seed
                            // in each of the four races.
                            case 2:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 3, 6 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 2, 7 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 4, 5 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 1, 8 };
                                return;
                            // Later pairs repeat the first pairing shifted by 8. For example, race
                            // 1's 3 and 6 become 11 and 14, giving 16 seeds in total.
                            case 4:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 3, 6, 11, 14 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 2, 7, 10, 15 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 4, 5, 12, 13 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 1, 8, 9, 16 };
                                return;
                            // Six drivers adds a third block shifted by 16 more. Race 1 gains 19
                            // and 22, giving 24 seeds.
                            case 6:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 3, 6, 11, 14, 19, 22 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 2, 7, 10, 15, 18, 23 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 4, 5, 12, 13, 20, 21 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 1, 8, 9, 16, 17, 24 };
                                return;
                            // Eight drivers per race fills four blocks of eight, so seeds 1 to 32
                            // are spread over the four races.
                            case 8:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 3, 6, 11, 14, 19, 22, 27, 30 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 2, 7, 10, 15, 18, 23, 26, 31 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 4, 5, 12, 13, 20, 21, 28, 29 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 1, 8, 9, 16, 17, 24, 25, 32 };
                                return;
                        }
                    // With eight starting races, a block holds 16 seeds and each first-block pair
                    // sums to 17. For example, race 1 pairs 6 with 11 and race 8 pairs 1 with 16.
                    case 8: // Bracket Start Races
                        switch (eventRaceClassSetting.BracketNumberOfDriversPerRace)
                        {
                            default:
                                return;
                            // Two drivers per race places seeds 1 to 16, one pair per race.
                            case 2:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 6, 11 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 3, 14 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 7, 10 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 2, 15 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 5).FirstOrDefault().SeedNumbers = new() { 5, 12 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 6).FirstOrDefault().SeedNumbers = new() { 4, 13 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 7).FirstOrDefault().SeedNumbers = new() { 8, 9 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 8).FirstOrDefault().SeedNumbers = new() { 1, 16 };
                                return;
                            // Each extra pair of drivers is shifted by 16 from the previous block.
                            // Race 1's 6 and 11 become 22 and 27.
                            case 4:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 6, 11, 22, 27 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 3, 14, 19, 30 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 7, 10, 23, 26 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 2, 15, 18, 31 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 5).FirstOrDefault().SeedNumbers = new() { 5, 12, 21, 28 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 6).FirstOrDefault().SeedNumbers = new() { 4, 13, 20, 29 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 7).FirstOrDefault().SeedNumbers = new() { 8, 9, 24, 25 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 8).FirstOrDefault().SeedNumbers = new() { 1, 16, 17, 32 };
                                return;
                            // Six drivers per race adds a third block at +32. For example, race 1
                            // gains 38 and 43, for 48 seeds in total.
                            case 6:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 6, 11, 22, 27, 38, 43 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 3, 14, 19, 30, 35, 46 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 7, 10, 23, 26, 39, 42 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 2, 15, 18, 31, 34, 47 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 5).FirstOrDefault().SeedNumbers = new() { 5, 12, 21, 28, 37, 44 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 6).FirstOrDefault().SeedNumbers = new() { 4, 13, 20, 29, 36, 45 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 7).FirstOrDefault().SeedNumbers = new() { 8, 9, 24, 25, 40, 41 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 8).FirstOrDefault().SeedNumbers = new() { 1, 16, 17, 32, 33, 48 };
                                return;
                            // Eight drivers per race places all 64 seeds, 8 races × 8 drivers, in
                            // four shifted blocks.
                            case 8:
                                // Set the seed numbers for the individual races
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).FirstOrDefault().SeedNumbers = new() { 6, 11, 22, 27, 38, 43, 54, 59 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).FirstOrDefault().SeedNumbers = new() { 3, 14, 19, 30, 35, 46, 51, 62 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).FirstOrDefault().SeedNumbers = new() { 7, 10, 23, 26, 39, 42, 55, 58 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).FirstOrDefault().SeedNumbers = new() { 2, 15, 18, 31, 34, 47, 50, 63 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 5).FirstOrDefault().SeedNumbers = new() { 5, 12, 21, 28, 37, 44, 53, 60 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 6).FirstOrDefault().SeedNumbers = new() { 4, 13, 20, 29, 36, 45, 52, 61 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 7).FirstOrDefault().SeedNumbers = new() { 8, 9, 24, 25, 40, 41, 56, 57 };
                                seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 8).FirstOrDefault().SeedNumbers = new() { 1, 16, 17, 32, 33, 48, 49, 64 };
                                return;
                        }
                }
            }

            // Seed the initial races in race order
            List<SeedingRaceViewModel> initialRaces = seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1).OrderBy(x => x.BracketRaceOrderNumber).ToList();
            // The counter is not reset between races, so seeds continue across them. For example,
            // three races of two drivers get {1, 2}, {3, 4} and {5, 6}.
            Int64 seedNumber = 1;
            // The races were sorted by BracketRaceOrderNumber above, so the lowest seeds land in
            // the race with the lowest order number. Every initial round-1 race present is seeded,
            // whatever BracketNumberOfInitialRaces says.
            foreach (SeedingRaceViewModel seedingRaceViewModel in initialRaces)
            {
                // Each race gets a new list, so no two races share a list instance built here.
                List<Int64> seedNumbers = new List<Int64>();
                // The race size from the settings sets how many consecutive seeds each race takes.
                // A value of zero or less gives every race an empty list and leaves the counter at
                // 1.
                for (int i = 0; i < eventRaceClassSetting.BracketNumberOfDriversPerRace; i++)
                {
                    seedNumbers.Add(seedNumber);
                    seedNumber++;
                }
                // Any seed list already on the race is replaced, not appended to.
                seedingRaceViewModel.SeedNumbers = seedNumbers;
            }
            // After this loop the counter is one past the last seed handed out. For example, it is
            // 7 after three races of two drivers.
            return;
        }
    }
}
