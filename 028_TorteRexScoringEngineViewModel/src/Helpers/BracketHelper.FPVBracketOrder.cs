/*
 * Rebuilds the list of seeding races for a bracket in a fixed race order chosen by the class
 * setting's bracket type and its number of initial races. Only the ChickenHeart type with 2, 4 or
 * 8 initial races is reordered. Each of those cases looks up every race by its round type, round
 * order number and race order number and appends it to a new list. Every other combination hands
 * back the caller's own list unchanged. Nothing is stored between calls, so the method can be
 * called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class BracketHelper
{
    /// <summary>
    /// Returns either a new list holding only the looked-up races or the very same list instance
    /// that was passed in, so callers that change the returned list may be changing their input.
    /// Each lookup uses First, which throws InvalidOperationException when no race matches. If two
    /// races share the same round type, round number and race number, only the first in input order
    /// is kept. Races that no lookup asks for are left out of the new list.
    /// </summary>
    public static List<SeedingRaceViewModel> OrderFPVSeedingRaceViewModelForFPVBracket(List<SeedingRaceViewModel> seedingRaceViewModels, EventRaceClassSetting eventRaceClassSetting)
    {
        // The switch decides between returning the input and building a new order, and nothing
        // else in the setting is read for that choice.
        switch (eventRaceClassSetting.BracketType)
        {
            // BurgerKing brackets keep the input order exactly as given, with no lookups and no
            // check that any race exists.
            case BracketType.BurgerKing:
                return seedingRaceViewModels;
            // ChickenHeart brackets get an order that mixes Initial and Elimination rounds, and
            // the exact sequence depends on how many initial races the bracket starts with.
            case BracketType.ChickenHeart:
                {
                    // The new list is filled in the order of the Add calls below, so that order
                    // alone sets the order of the result.
                    var result = new List<SeedingRaceViewModel>();
                    switch (eventRaceClassSetting.BracketNumberOfInitialRaces)
                    {
                        // With 2 initial races the result has 6 entries: Initial round 1 races 1
                        // and 2, then Elimination round 1, Initial round 2, Elimination round 2
                        // and Initial round 3, each with race number 1.
                        case 2:
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).First());
                            // Elimination round 1 is put straight after both races of Initial
                            // round 1 and ahead of Initial round 2.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            // Initial round 2 follows Elimination round 1, and the two round types
                            // keep alternating through to Initial round 3.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 1).First());
                            return result;
                        // With 4 initial races the result has 14 entries. The 4 races of Initial
                        // round 1 come first, and then the order takes turns between Elimination
                        // round 1 and Initial round 2, one race of each at a time.
                        case 4:
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).First());
                            // Elimination round 1 race 1 goes ahead of Initial round 2 race 1, and
                            // race 2 of each round follows in the same pattern on the next lines.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 2).First());
                            // Both races of Elimination round 2 come together, before Initial
                            // round 3.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 1).First());
                            // Elimination rounds 3 and 4 each hold one race and come before the
                            // last Initial round, so Initial round 4 ends the list.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 4 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 4 && x.BracketRaceOrderNumber == 1).First());
                            return result;
                        // With 8 initial races the result has 30 entries: the 8 races of Initial
                        // round 1, then 4 of Elimination round 1, 4 of Initial round 2 and 4 of
                        // Elimination round 2. After that come round 3 of both types, round 4,
                        // Elimination rounds 5 and 6, and finally Initial round 5.
                        case 8:
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 5).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 6).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 7).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 8).First());
                            // All four races of Elimination round 1 come as one block here, not
                            // taking turns with Initial round 2 as they do in the 4-race case.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 3).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 1 && x.BracketRaceOrderNumber == 4).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 3).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 4).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 3).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 2 && x.BracketRaceOrderNumber == 4).First());
                            // Round 3 takes turns by race: Initial race 1, Elimination race 1,
                            // Initial race 2, then Elimination race 2.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 2).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 3 && x.BracketRaceOrderNumber == 2).First());
                            // Initial round 4 race 1 comes ahead of both races of Elimination
                            // round 4.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 4 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 4 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 4 && x.BracketRaceOrderNumber == 2).First());
                            // Elimination rounds 5 and 6 hold one race each and come before the
                            // last Initial round.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 5 && x.BracketRaceOrderNumber == 1).First());
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Elimination && x.BracketRoundOrderNumber == 6 && x.BracketRaceOrderNumber == 1).First());
                            // Initial round 5 is always the last entry of the 8-race order, which
                            // matches the 2- and 4-race orders, where an Initial round also comes
                            // last.
                            result.Add(seedingRaceViewModels.Where(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 5 && x.BracketRaceOrderNumber == 1).First());
                            return result;

                    }
                    // This is reached only for ChickenHeart with a count other than 2, 4 or 8. The
                    // new list is dropped and the original list instance is returned.
                    return seedingRaceViewModels;
                }
            // Any bracket type not named above keeps the input list unchanged, the same as
            // BurgerKing.
            default:
                return seedingRaceViewModels;
        }
    }
}
