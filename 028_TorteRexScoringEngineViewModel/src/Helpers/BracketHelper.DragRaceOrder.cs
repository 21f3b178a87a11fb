/*
 * Orders the mains races of several classes into one running sequence for drag-race style
 * brackets. The entry method picks a strategy by software edition: HND runs each class's races as
 * one block, and any other edition interleaves classes round by round and holds every class's
 * winners final to the end. Each interleaving method first builds one tuple per class with its
 * winners and losers round counts. It then runs a small state machine that alternates one winners
 * pass with two losers passes, and each pass visits every class. One variant builds its list from
 * the finals backwards and reverses it at the end.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class BracketHelper
    {
        /// <summary>
        /// Both branches build and return a new list and only read the input lists.
        /// </summary>
        public static List<Race> OrderSplitMainsRacesByDragRaceBracketsFinal(List<Race> mainsRaces, List<EventRaceClassSetting> eventRaceClassSettings)
        {
            if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.HND)
            {
                return OrderSplitMainsRacesByDragRaceBracketsByClass(mainsRaces, eventRaceClassSettings);
            }
            else
                return  OrderSplitMainsRacesByDragRaceBracketsFrontLoadUntilFinal(mainsRaces, eventRaceClassSettings);
        }

        /// <summary>
        /// Class blocks follow ascending setting OrderNumber, and races inside a block follow
        /// RaceClassOrderNumber. A race whose class has no setting is left out, and a class listed
        /// twice is appended twice.
        /// </summary>
        public static List<Race> OrderSplitMainsRacesByDragRaceBracketsByClass(List<Race> mainsRaces, List<EventRaceClassSetting> eventRaceClassSettings)
        {
            List<Race> finalMainsRaces = new List<Race>();
            foreach (var eventRaceClassSetting in eventRaceClassSettings.OrderBy(x => x.OrderNumber))
            {
                finalMainsRaces.AddRange(mainsRaces.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).OrderBy(x => x.RaceClassOrderNumber).ToList());
            }
            return finalMainsRaces;
        }

        public static List<Race> OrderSplitMainsRacesByDragRaceBracketsFinalOnBack(List<Race> mainsRaces, List<EventRaceClassSetting> eventRaceClassSettings)
        {
            List<Race> finalMainsRaces = new List<Race>();

            // One entry per class: its id, whether it has any mains races, and the highest winners
            // and losers round numbers found among its races.
            var raceClassInformation = new List<(long raceClassLID, bool hasLosersBracket, long winnersBracketRounds, long losersBracketRounds)>();
            // Classes are visited in descending OrderNumber because the whole list is reversed at
            // the end, so each pass comes out in ascending class order.
            foreach (var eventRaceClassSetting in eventRaceClassSettings.OrderByDescending(x => x.OrderNumber))
            {
                long raceClassLID = eventRaceClassSetting.RaceClassLID;

                bool hasLosersBracket = mainsRaces.Where(x => x.RaceClassLID == raceClassLID).Any();

                var winnerClassRounds = mainsRaces.Where(x => x.RaceClassLID == raceClassLID && x.BracketRoundType == BracketRoundType.Winners).ToList();
                // A null round number counts as 0, and a class with no winners races gets 0
                // rounds, which later makes every winners pass skip it.
                long winnersBracketRounds = winnerClassRounds.Count == 0 ? 0 : winnerClassRounds.Max(x => x.BracketRoundOrderNumber ?? 0);

                var realLosersClassRounds = mainsRaces.Where(x => x.RaceClassLID == raceClassLID && x.BracketRoundType == BracketRoundType.Losers).ToList();
                long losersBracketRounds = realLosersClassRounds.Count == 0 ? 0 : realLosersClassRounds.Max(x => x.BracketRoundOrderNumber ?? 0);

                raceClassInformation.Add((raceClassLID, hasLosersBracket, winnersBracketRounds, losersBracketRounds));
            }

            // Enumerable.Max throws on an empty sequence, so at least one class setting is
            // required.
            long maxWinnersRounds = raceClassInformation.Max(x => x.winnersBracketRounds);

            long winnersRoundIndex = 0;
            long losersRoundStep = 0;
            bool isLosers = false;
            // With 3 winners and 4 losers rounds, index 0 emits W3, L4, L3, index 1 emits W2, L2,
            // L1, and index 2 emits W1. After the reversal this becomes W1, L1, L2, W2, L3, L4,
            // W3.
            while (winnersRoundIndex < maxWinnersRounds)
            {
                foreach (var raceClassInformationInstance in raceClassInformation)
                {
                    if (!isLosers)
                    {
                        // The count runs back from each class's own final, so classes with fewer
                        // rounds line up on their finals. For example, a class with 3 rounds at
                        // index 1 takes round 2.
                        long winnersBracketRoundOrderNumber = raceClassInformationInstance.winnersBracketRounds - winnersRoundIndex;
                        if (winnersBracketRoundOrderNumber >= 1)
                        {
                            // Descending race order turns ascending after the reversal. A race
                            // with a null round number never equals a positive round, so it is
                            // never placed.
                            foreach (var race in mainsRaces.Where(x => x.RaceClassLID == raceClassInformationInstance.raceClassLID && x.BracketRoundType == BracketRoundType.Winners && x.BracketRoundOrderNumber == winnersBracketRoundOrderNumber).OrderByDescending(x => x.BracketRaceOrderNumber).ToList())
                            {
                                finalMainsRaces.Add(race);
                            }
                        }
                    }
                    else if (isLosers)
                    {
                        if (raceClassInformationInstance.hasLosersBracket) //ensures class has losers bracket
                        {
                            // Each winners index consumes two losers rounds, counting down from
                            // the last one. With 4 losers rounds, index 0 takes 4 then 3, and
                            // index 1 takes 2 then 1.
                            long losersBracketRoundOrderNumber = raceClassInformationInstance.losersBracketRounds - (winnersRoundIndex * 2) - losersRoundStep;

                            if (losersBracketRoundOrderNumber >= 1)
                            {
                                foreach (var race in mainsRaces.Where(x => x.RaceClassLID == raceClassInformationInstance.raceClassLID && x.BracketRoundType == BracketRoundType.Losers && x.BracketRoundOrderNumber == losersBracketRoundOrderNumber).OrderByDescending(x => x.BracketRaceOrderNumber).ToList())
                                {
                                    finalMainsRaces.Add(race);
                                }
                            }

                        }

                    }
                }
                // State cycle: winners pass, losers step 0, losers step 1, then the next winners
                // index.
                if (!isLosers)
                {
                    losersRoundStep = 0;
                    isLosers = true;
                }
                else if (isLosers)
                {
                    if (losersRoundStep == 0)
                    {
                        losersRoundStep = 1;
                    }
                    else if (losersRoundStep == 1)
                    {
                        winnersRoundIndex++;
                        losersRoundStep = 0;
                        isLosers = false;
                    }



                }
            }
            // Turns the finals-first build order into running order, so each class's winners final
            // ends up last.
            finalMainsRaces.Reverse();
            return finalMainsRaces;
        }

        /// <summary>
        /// Builds the list forwards: early winners rounds first, losers rounds paired after each
        /// later winners round, and every winners final appended after all other races.
        /// </summary>
        public static List<Race> OrderSplitMainsRacesByDragRaceBracketsFrontLoadUntilFinal(List<Race> mainsRaces, List<EventRaceClassSetting> eventRaceClassSettings)
        {
            List<Race> finalMainsRaces = new List<Race>();

            var raceClassInformation = new List<(long raceClassLID, bool hasLosersBracket, long winnersBracketRounds, long losersBracketRounds)>();
            foreach (var eventRaceClassSetting in eventRaceClassSettings.OrderBy(x => x.OrderNumber))
            {
                long raceClassLID = eventRaceClassSetting.RaceClassLID;

                bool hasLosersBracket = mainsRaces.Where(x => x.RaceClassLID == raceClassLID).Any();

                var winnerClassRounds = mainsRaces.Where(x => x.RaceClassLID == raceClassLID && x.BracketRoundType == BracketRoundType.Winners).ToList();
                long winnersBracketRounds = winnerClassRounds.Count == 0 ? 0 : winnerClassRounds.Max(x => x.BracketRoundOrderNumber ?? 0);

                var realLosersClassRounds = mainsRaces.Where(x => x.RaceClassLID == raceClassLID && x.BracketRoundType == BracketRoundType.Losers).ToList();
                long losersBracketRounds = realLosersClassRounds.Count == 0 ? 0 : realLosersClassRounds.Max(x => x.BracketRoundOrderNumber ?? 0);

                raceClassInformation.Add((raceClassLID, hasLosersBracket, winnersBracketRounds, losersBracketRounds));
            }

            long maxWinnersRounds = raceClassInformation.Max(x => x.winnersBracketRounds);

            long winnersRoundIndex = 0;
            long losersRoundStep = 0;
            bool isLosers = false;
            // The loop stops one index short of the longest bracket because final rounds are
            // handled separately after it. If maxWinnersRounds is 0 or 1, only finals are added.
            while (winnersRoundIndex < maxWinnersRounds - 1)
            {
                foreach (var raceClassInformationInstance in raceClassInformation)
                {
                    if (!isLosers)
                    {
                        long winnersBracketRoundOrderNumber = winnersRoundIndex + 1;
                        // The strict comparison keeps each class's own final round out of the
                        // interleaved part, even for classes shorter than the longest one.
                        if (winnersBracketRoundOrderNumber < raceClassInformationInstance.winnersBracketRounds)
                        {
                            foreach (var race in mainsRaces.Where(x => x.RaceClassLID == raceClassInformationInstance.raceClassLID && x.BracketRoundType == BracketRoundType.Winners && x.BracketRoundOrderNumber == winnersBracketRoundOrderNumber).OrderBy(x => x.BracketRaceOrderNumber).ToList())
                            {
                                finalMainsRaces.Add(race);
                            }
                        }
                    }
                    else if (isLosers)
                    {
                        if (raceClassInformationInstance.hasLosersBracket) //ensures class has losers bracket
                        {
                            // Both branches give the same value when the index is 1. Index 1
                            // yields rounds 1 and 2, index 2 yields 3 and 4, and index 3 yields 5
                            // and 6. Losers rounds numbered above 2 × (maxWinnersRounds − 2) are
                            // never reached.
                            long losersBracketRoundOrderNumber = winnersRoundIndex == 1 ? 1 + losersRoundStep : ((winnersRoundIndex - 1) * 2) + 1 + losersRoundStep;


                            // A class with no losers races has 0 losers rounds, so it adds nothing
                            // here.
                            if (losersBracketRoundOrderNumber <= raceClassInformationInstance.losersBracketRounds)
                            {
                                foreach (var race in mainsRaces.Where(x => x.RaceClassLID == raceClassInformationInstance.raceClassLID && x.BracketRoundType == BracketRoundType.Losers && x.BracketRoundOrderNumber == losersBracketRoundOrderNumber).OrderBy(x => x.BracketRaceOrderNumber).ToList())
                                {
                                    finalMainsRaces.Add(race);
                                }
                            }

                        }

                    }
                }
                if (!isLosers)
                {
                    // After winners round 1 there is no losers pass, so index 0 moves straight to
                    // winners round 2. With 4 winners and 4 losers rounds the order becomes W1,
                    // W2, L1, L2, W3, L3, L4, then the final W4.
                    if (winnersRoundIndex == 0)
                    {
                        winnersRoundIndex++;
                    }
                    else
                    {
                        losersRoundStep = 0;
                        isLosers = true;
                    }

                }
                else if (isLosers)
                {
                    if (losersRoundStep == 0)
                    {
                        losersRoundStep = 1;
                    }
                    else if (losersRoundStep == 1)
                    {
                        winnersRoundIndex++;
                        losersRoundStep = 0;
                        isLosers = false;
                    }



                }
            }


            // Finals are appended in ascending class order, after every class's earlier rounds.
            // Each class contributes at most one race here, even if its last winners round has
            // several.
            foreach (var raceClassInformationInstance in raceClassInformation)
            {
                // Picks the class's last winners round race with the lowest RaceOrderNumber.
                // Classes with no such race add nothing.
                Race? finalWinnersRace = mainsRaces.Where(x => x.RaceClassLID == raceClassInformationInstance.raceClassLID && x.BracketRoundType == BracketRoundType.Winners && x.BracketRoundOrderNumber == raceClassInformationInstance.winnersBracketRounds)
                    .OrderBy(x => x.OrderNumber)
                    .FirstOrDefault();

                if (finalWinnersRace != null)
                    finalMainsRaces.Add(finalWinnersRace);

            }


            return finalMainsRaces;
        }





    }

}
