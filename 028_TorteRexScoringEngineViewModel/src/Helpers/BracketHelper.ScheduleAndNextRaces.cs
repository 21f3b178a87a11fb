/*
 * Builds the schedule screen's bracket layout from a flat list of schedule races, and works out
 * where a bracket race's finishers advance. The rounds builder groups one class's races of one
 * round type into rounds. It pads each round to a slot count and sets three connector flags per
 * race. The last-main builder covers the final winners round, which the rounds builder leaves out.
 * The bump-up methods return a six-part tuple: the next winners position, then the next losers
 * position. The GARRITIX edition reads these from fields stored on the race; other editions
 * compute them from round and race order numbers.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class BracketHelper
    {
        #region Regular Methods
        /// <summary>
        /// Returns one round view model per round that has races, numbered from 1, each tagged with
        /// the requested round type. Losers rounds come back in reverse order. With no matching
        /// races the result is an empty collection, not null.
        /// </summary>
        public static ObservableCollection<ScheduleBracketRoundViewModel> GenerateBracketRoundTypeScheduleBracketRoundViewModels(List<ScheduleRaceViewModel> scheduleRaceViewModels, BracketRoundType bracketRoundType, long raceClassLID)
        {
            // Only bracket races of the given round type and class count. Every later step in the
            // method reads from this filtered list.
            var bracketRoundTypeScheduleRaceViewModels = scheduleRaceViewModels
                .Where(x => x.Type == RaceType.Bracket && x.BracketRoundType == bracketRoundType && x.RaceClassLID == raceClassLID)
                .ToList();

            var scheduleBracketRoundViewModelsTemp = new ObservableCollection<ScheduleBracketRoundViewModel>();

            // Max below uses the null-forgiving operator, so every matching race is expected to
            // carry a BracketRoundOrderNumber.
            if (bracketRoundTypeScheduleRaceViewModels.Count > 0)
            {
                //Enumerate rounds based on bracket races
                var maxBracketRoundOrderNumber = bracketRoundTypeScheduleRaceViewModels.Max(x => x.BracketRoundOrderNumber)!.Value;

                //For winners bracket lose last round for main race
                if (bracketRoundType == BracketRoundType.Winners)
                {
                    // The highest winners round is dropped here because
                    // GenerateLastMainScheduleBracketRaceViewModels builds it. For example,
                    // winners rounds 1 to 4 give rounds 1 to 3 here.
                    maxBracketRoundOrderNumber = maxBracketRoundOrderNumber - 1;
                }

                // A round with no races is skipped later, so gaps in the round numbering produce
                // no empty round.
                for (int roundsIndex = 1; roundsIndex <= maxBracketRoundOrderNumber; roundsIndex++)
                {
                    var bracketRaceScheduleRaceViewModels = bracketRoundTypeScheduleRaceViewModels
                        .Where(x => x.BracketRoundOrderNumber == roundsIndex)
                        .ToList();

                    // The next round's races decide the connector flags and can widen this round's
                    // slot count.
                    var bracketRaceScheduleRaceViewModelsNextRound = bracketRoundTypeScheduleRaceViewModels
                        .Where(x => x.BracketRoundOrderNumber == roundsIndex + 1)
                        .ToList();

                    var scheduleBracketRaceViewModels = new ObservableCollection<ScheduleBracketRaceViewModel>();
                    if (bracketRaceScheduleRaceViewModels.Count > 0)
                    {
                        var maxBracketRaceOrderNumber = bracketRaceScheduleRaceViewModels.Max(x => x.BracketRaceOrderNumber)!.Value;
                        // When there is no next round, its maximum counts as 0, so it never widens
                        // the current round.
                        var maxBracketRaceOrderNumberNextRound = bracketRaceScheduleRaceViewModelsNextRound.Count > 0 ? bracketRaceScheduleRaceViewModelsNextRound.Max(x => x.BracketRaceOrderNumber)!.Value : 0;

                        // Taking the larger of the two maxima keeps this round at least as wide as
                        // the one it feeds.
                        if (maxBracketRaceOrderNumber < maxBracketRaceOrderNumberNextRound)
                            maxBracketRaceOrderNumber = maxBracketRaceOrderNumberNextRound;

                        //See if max bracket race order number is even
                        if (maxBracketRaceOrderNumber % 2 != 0)
                        {
                            // Worked example: for a maximum of 3 the loop stops at exponent 2,
                            // since 3 > 1 and 3 > 2 but not 3 > 4, so the round gets 4 slots. A
                            // maximum of 1 stays 1, because 1 > 2^0 is false. Even values such as
                            // 6 skip this block and stay 6.
                            var valueClosestToMax = default(int);
                            //If not we need to find closest power of 2 above it
                            for (; maxBracketRaceOrderNumber > Math.Pow(2, valueClosestToMax); valueClosestToMax++)
                            {

                            }
                            maxBracketRaceOrderNumber = (int)Math.Pow(2, valueClosestToMax);
                        }

                        // Slots are filled in race order from 1 up to the padded maximum, so a
                        // slot's position matches its race order number.
                        for (int bracketRaceIndex = 1; bracketRaceIndex <= maxBracketRaceOrderNumber; bracketRaceIndex++)
                        {
                            var bracketRaceScheduleRaceViewModel = bracketRaceScheduleRaceViewModels
                                .Where(x => x.BracketRaceOrderNumber == bracketRaceIndex)
                                .FirstOrDefault();

                            // Both padding slots and gaps in the numbering get a parameterless
                            // view model, which keeps later slots in their positions.
                            if (bracketRaceScheduleRaceViewModel == null)
                            {
                                //Create dummy bracket that doesn't exist since its empty anyway
                                scheduleBracketRaceViewModels.Add(new ScheduleBracketRaceViewModel());
                            }
                            else
                            {
                                //Circular Bracket path next to
                                var segmentPathNextTo = false;
                                // The next-to path goes on odd slots, and below-left goes on even
                                // slots. Both apply only when the slot count differs from the
                                // number of races in the next round and the round has more than
                                // one slot. Example: 4 slots feeding 2 races gives next-to on
                                // slots 1 and 3 and below-left on slots 2 and 4.
                                if (maxBracketRaceOrderNumber != bracketRaceScheduleRaceViewModelsNextRound.Count
                                    && (bracketRaceIndex % 2) != 0
                                    && maxBracketRaceOrderNumber != 1)
                                {
                                    segmentPathNextTo = true;
                                }

                                //Circular Bracket path below left
                                var segmentPathBelowLeft = false;
                                // This is the same condition as next-to but for even slots, so in
                                // any round only one of the two flags is set on each race.
                                if (maxBracketRaceOrderNumber != bracketRaceScheduleRaceViewModelsNextRound.Count
                                    && (bracketRaceIndex % 2) == 0
                                    && maxBracketRaceOrderNumber != 1)
                                {
                                    segmentPathBelowLeft = true;
                                }


                                //Circular Bracket path below right
                                var segmentPathBelowRight = false;
                                // Below-right is set when the slot count equals the number of
                                // next-round races with MainNumber 1. This comparison looks at the
                                // whole round-type list, not only at this round's races.
                                if (maxBracketRaceOrderNumber == bracketRoundTypeScheduleRaceViewModels
                                        .Where(x => x.BracketRoundOrderNumber == (roundsIndex + 1)
                                                    && x.MainNumber == 1)
                                        .Count())
                                {
                                    segmentPathBelowRight = true;
                                }
                                else if (roundsIndex == maxBracketRoundOrderNumber && bracketRoundType == BracketRoundType.Losers)
                                {
                                    //In this case it has no feed connections so the bottom right path inds should always be true 
                                    segmentPathBelowRight = true;
                                }

                                // The constructor's arguments are, in order: slot position, race,
                                // next-to, below-left and below-right.
                                var scheduleBracketRaceViewModel = new ScheduleBracketRaceViewModel(bracketRaceIndex,
                                                                                                    bracketRaceScheduleRaceViewModel,
                                                                                                    segmentPathNextTo,
                                                                                                    segmentPathBelowLeft,
                                                                                                    segmentPathBelowRight);

                                scheduleBracketRaceViewModels.Add(scheduleBracketRaceViewModel);
                            }
                        }
                    }

                    // Rounds whose races list was empty are left out. Padded rounds always have at
                    // least one slot, so they are kept.
                    if (scheduleBracketRaceViewModels.Count != 0)
                    {
                        // Every round is tagged with the round type being built.
                        var scheduleBracketRoundViewModel = new ScheduleBracketRoundViewModel(bracketRoundType, roundsIndex, scheduleBracketRaceViewModels);

                        scheduleBracketRoundViewModelsTemp.Add(scheduleBracketRoundViewModel);
                    }
                }
            }



            //Reverse order of losers bracket rounds
            if (bracketRoundType == BracketRoundType.Losers)
            {
                // The losers rounds are reversed by copying them into a list and wrapping that
                // list in a new collection.
                var temp = scheduleBracketRoundViewModelsTemp.ToList();
                temp.Reverse();
                scheduleBracketRoundViewModelsTemp = new ObservableCollection<ScheduleBracketRoundViewModel>(temp);
            }

            return scheduleBracketRoundViewModelsTemp;
        }

        /// <summary>
        /// Builds the final winners round that the rounds builder leaves out. It returns null, not
        /// an empty collection, when the class has no winners bracket races.
        /// </summary>
        public static ObservableCollection<ScheduleBracketRaceViewModel> GenerateLastMainScheduleBracketRaceViewModels(List<ScheduleRaceViewModel> scheduleRaceViewModels, long raceClassLID)
        {
            var lastMainScheduleBracketRaceViewModels = new ObservableCollection<ScheduleBracketRaceViewModel>();

            var lastMainScheduleRaceViewModels = scheduleRaceViewModels
                .Where(x => x.Type == RaceType.Bracket && x.BracketRoundType == BracketRoundType.Winners && x.RaceClassLID == raceClassLID)
                .ToList();

            // Callers must handle this null return separately from the empty collection the rounds
            // builder gives back.
            if (lastMainScheduleRaceViewModels.Count == 0)
                return null;


            //add last game to losers for feed losers back into winners for loser bracket
            var roundMax = lastMainScheduleRaceViewModels.Max(x => x.BracketRoundOrderNumber)!.Value;

            //Schedule race view models = winner bracket areas
            foreach (var scheduleRaceViewModel in lastMainScheduleRaceViewModels.Where(x => x.BracketRoundOrderNumber == roundMax))
            {
                // The race itself belongs to the list being searched with its own round number, so
                // this check always finds at least that race and sets the flag.
                var segmentPathNextTo = false;
                if (lastMainScheduleRaceViewModels
                 .Where(x => x.BracketRoundOrderNumber == scheduleRaceViewModel.BracketRoundOrderNumber)
                 .Any())
                {
                    segmentPathNextTo = true;
                }

                // Every race in the final round is placed at position 1. The flag goes into the
                // last constructor position, which the rounds builder uses for below-right.
                var scheduleBracketRaceViewModel = new ScheduleBracketRaceViewModel(1, scheduleRaceViewModel, false, false, segmentPathNextTo);
                lastMainScheduleBracketRaceViewModels.Add(scheduleBracketRaceViewModel);
            }

            return lastMainScheduleBracketRaceViewModels;
        }

        /// <summary>
        /// With a null race, all six parts of the result are null. Otherwise the edition decides
        /// whether the next positions are read from the race or computed from its bracket fields.
        /// </summary>
        public static (BracketRoundType? BracketRoundTypeOneFrom
                , long? BracketRoundOrderNumberOneFrom
                , long? BracketRaceOrderNumberOneFrom
                , BracketRoundType?
                , long?
                , long?) GetBracketBumpUpInfoForCurrentRace(
                BracketType bracketType,
                long bracketNumberOfInitialRaces,
                Race race)
        {
            if (race == null)
                return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;

            // GARRITIX must take this branch, because the field-based overload returns all nulls
            // for that edition.
            if (ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.GARRITIX)
            {
                return GetBracketBumpUpInfoForCurrentRaceForGARRITIX(race);
            }
            else
            {
                // This overload is called with the race's own round type, round order number and
                // race order number.
                return GetBracketBumpUpInfoForCurrentRace(bracketType, bracketNumberOfInitialRaces, race.BracketRoundType, race.BracketRoundOrderNumber, race.BracketRaceOrderNumber);
            }
        }

        /// <summary>
        /// Copies the six next-position fields stored on the race without checking them, so any
        /// null stored field stays null in the result.
        /// </summary>
        public static (BracketRoundType?
                , long?
                , long?
                , BracketRoundType?
                , long?
                , long?) GetBracketBumpUpInfoForCurrentRaceForGARRITIX(Race race)
        {
            if (race == null)
                return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;

            var nextWinnersRoundType = race.BracketWinnersNextBracketRoundType;
            var nextWinnersRoundOrderNumber = race.BracketWinnersNextBracketRoundOrderNumber;
            var nextWinnersRaceOrderNumber = race.BracketWinnersNextBracketRaceOrderNumber;

            var nextLosersRoundType = race.BracketLosersNextBracketRoundType;
            var nextLosersRoundOrderNumber = race.BracketLosersNextBracketRoundOrderNumber;
            var nextLosersRaceOrderNumber = race.BracketLosersNextBracketRaceOrderNumber;

            return (nextWinnersRoundType, nextWinnersRoundOrderNumber, nextWinnersRaceOrderNumber, nextLosersRoundType, nextLosersRoundOrderNumber, nextLosersRaceOrderNumber);
        }

        /// <summary>
        /// For GARRITIX this overload always returns all nulls. For the other editions it returns
        /// the computed bracket path, so GARRITIX callers must pass a Race instead.
        /// </summary>
        public static (BracketRoundType?
                , long?
                , long?
                , BracketRoundType?
                , long?
                , long?) GetBracketBumpUpInfoForCurrentRace(
                BracketType bracketType,
                long bracketNumberOfInitialRaces,
                BracketRoundType? bracketRoundType,
                long? bracketRoundOrderNumber,
                long? bracketRaceOrderNumber)
        {
            // In this edition positions are stored on each race and never computed from order
            // numbers.
            if (ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.GARRITIX)
            {
                return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;
            }

            return GetBracketBumpUpInfoForBracketPath(bracketType, bracketNumberOfInitialRaces, bracketRoundType, bracketRoundOrderNumber, bracketRaceOrderNumber);
        }

        /// <summary>
        /// The next winners and losers positions the bracket path gives a race, whatever the
        /// edition (GARRITIX stores them on its races when the bracket is made).
        /// </summary>
        private static (BracketRoundType?
                , long?
                , long?
                , BracketRoundType?
                , long?
                , long?) GetBracketBumpUpInfoForBracketPath(
                BracketType bracketType,
                long bracketNumberOfInitialRaces,
                BracketRoundType? bracketRoundType,
                long? bracketRoundOrderNumber,
                long? bracketRaceOrderNumber)
        {

            //Check if current race round type winners or none exists.
            //Please note at this point we should never have a bracket race round type that isn't winners or losers.
            //If this happens its likely due to some race.bracketRoundType race property sloppiness.

            if (bracketRoundOrderNumber == null)
                return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;

            // A missing round or race order number gives all nulls, whatever the round type.
            if (bracketRaceOrderNumber == null)
                return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;

            // These defaults decide the losers part of the result when nothing overrides it. For
            // example, a winners race in single elimination returns Losers with round 0 and race
            // 0, not nulls.
            var nextWinnersRoundType2 = BracketRoundType.Winners;
            var nextWinnersRoundOrderNumber2 = 0L;
            var nextWinnersRaceOrderNumber2 = 0L;

            var nextLosersRoundType2 = BracketRoundType.Losers;
            var nextLosersRoundOrderNumber2 = 0L;
            var nextLosersRaceOrderNumber2 = 0L;

            //This is the last round of the winners bracket
            var lastWinnersBracketRoundOrderNumber = (long)(Math.Ceiling(Math.Log2(bracketNumberOfInitialRaces))) + 1;

            // Example with 8 initial races: Ceiling(Log2(8)) is 3, so the last winners round is 4,
            // or 5 in double elimination, and the last round of the whole bracket is 3 × 2 = 6.
            if (bracketType == BracketType.DoubleElimination)
            {
                //Double elimination needs an extra winners bracket round
                lastWinnersBracketRoundOrderNumber++;
            }

            //This is the last round of the entire winners to loser bracket.
            var lastEntireBracketRoundOrderNumber = (long)(Math.Ceiling(Math.Log2(bracketNumberOfInitialRaces))) * 2;

            // Every round type other than Winners, including a null one, takes the losers path in
            // the else branch.
            if (bracketRoundType == BracketRoundType.Winners)
            {
                //This is the last round of the winners bracket
                if (bracketRoundOrderNumber >= lastWinnersBracketRoundOrderNumber)
                {
                    // A winners race in or past the last winners round advances nowhere, so all
                    // six parts are null.
                    return (default(BracketRoundType?), default(long?), default(long?), default(BracketRoundType?), default(long?), default(long?))!;
                }

                // Example: winners round 2, race 3 advances to winners round 3, race 2, because
                // Ceiling(3 / 2) is 2.
                nextWinnersRoundType2 = BracketRoundType.Winners;
                //In this case the next round is just the current round + 1 since they will reside in the winner bracket
                nextWinnersRoundOrderNumber2 = bracketRoundOrderNumber.Value + 1;
                //This is rounded up to catch odd number races that skip a winners bracket spot and go straight to losers
                nextWinnersRaceOrderNumber2 = (long)Math.Ceiling((double)bracketRaceOrderNumber.Value / 2);

                //Losers only move on to the losers bracket in double elimination
                if (bracketType == BracketType.DoubleElimination)
                {
                    // Only double elimination sends losers to the losers bracket. Single
                    // elimination keeps the Losers, 0, 0 defaults.
                    nextLosersRoundType2 = BracketRoundType.Losers;

                    // Round 1 losers go to losers round 1, paired two per race. For example, races
                    // 5 and 6 both go to losers race 3.
                    if (bracketRoundOrderNumber == 1)
                    {
                        nextLosersRoundOrderNumber2 = 1;
                    }
                    else
                    {
                        // In later winners rounds, losers go to losers round (r − 1) × 2. For
                        // example, a loser in winners round 3 goes to losers round 4.
                        nextLosersRoundOrderNumber2 = bracketRoundOrderNumber.Value == 1 ? 1 : (bracketRoundOrderNumber.Value - 1) * 2;
                    }

                    if (bracketRoundOrderNumber == 1)
                    {
                        nextLosersRaceOrderNumber2 = (long)Math.Ceiling((double)bracketRaceOrderNumber.Value / 2);
                    }
                    else
                    {
                        // After round 1 the race order number is kept, so winners round 3, race 2
                        // drops to losers round 4, race 2.
                        nextLosersRaceOrderNumber2 = bracketRaceOrderNumber.Value;
                    }
                }
            }
            else
            {
                //This is the last round of the winners and double elim bracket
                if (bracketRoundOrderNumber >= lastEntireBracketRoundOrderNumber)
                {
                    // The last losers round feeds the final winners round at race 1. With 8
                    // initial races in double elimination, round 6 and later lead to winners round
                    // 5, race 1.
                    return (BracketRoundType.Winners, lastWinnersBracketRoundOrderNumber, 1, BracketRoundType.Losers, 0, 0)!;
                }

                // For a losers race, the first three parts of the tuple hold its next losers
                // position, and the last three stay Losers, 0, 0.
                nextWinnersRoundType2 = BracketRoundType.Losers;
                nextWinnersRoundOrderNumber2 = bracketRoundOrderNumber.Value + 1;
                // Even losers rounds halve the race number, rounded up, and odd rounds keep it.
                // For example, round 2, race 3 goes to round 3, race 2, and round 3, race 2 goes
                // to round 4, race 2.
                nextWinnersRaceOrderNumber2 = (bracketRoundOrderNumber.Value % 2 == 0) ? (long)Math.Ceiling(bracketRaceOrderNumber.Value / 2d) : bracketRaceOrderNumber.Value;
            }

            return (nextWinnersRoundType2, nextWinnersRoundOrderNumber2, nextWinnersRaceOrderNumber2, nextLosersRoundType2, nextLosersRoundOrderNumber2, nextLosersRaceOrderNumber2);
        }

        /// <summary>
        /// Returns null without querying when any bracket coordinate is missing. Otherwise the
        /// lookup is passed to the data manager with the unwrapped values.
        /// </summary>
        public static Race? GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(long roundLID, long raceClassLID, BracketRoundType? bracketRoundType, long? bracketRoundOrderNumber, long? bracketRaceOrderNumber)
        {
            if (bracketRoundType == null) return null;
            if (bracketRoundOrderNumber == null) return null;
            if (bracketRaceOrderNumber == null) return null;

            return ScoringEngineGlobal.DataManager.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(roundLID, raceClassLID, bracketRoundType.Value, bracketRoundOrderNumber.Value, bracketRaceOrderNumber.Value);
        }

        /// <summary>
        /// Returns true only if every listed class has its last bracket main complete, checked with
        /// IsRoundRaceClassBracketLastMainComplete. An empty list gives true.
        /// </summary>
        public static bool IsRoundBracketLastMainComplete(long roundLID, List<long> raceClassLIDs)
        {
            foreach (var raceClassLID in raceClassLIDs)
            {
                // Checking stops at the first incomplete class, so the classes after it are not
                // queried.
                if (IsRoundRaceClassBracketLastMainComplete(roundLID, raceClassLID) == false)
                    return false;
            }

            return true;
        }
        #endregion
    }
}
