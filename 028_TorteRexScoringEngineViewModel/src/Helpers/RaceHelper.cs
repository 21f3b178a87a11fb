/*
 * Provides static race helpers for a scoring engine, all backed by
 * ScoringEngineGlobal.DataManager. It names main events: letter mains run A..Z then AA..AZ, and
 * ladder mains use power-of-two fractions with an odd/even flag. IsRaceBumpable, GetBumpUpToRaces
 * and AddBumpUpsToRace answer in turn whether a main's finishers may move up, which races they
 * move into, and how the new entries get order numbers, car numbers and video frequencies.
 * CalculateMultiMainResultsForRace builds one seeding view model per driver across the legs of a
 * multi-leg main, and SortMultiMainResultsForRace orders those models by the configured
 * tie-breaker and numbers their finishes per class. The remaining methods recompute entry and lap
 * positions, renumber, disqualify, delete or clear results, and auto-complete an empty race; their
 * writes go either through single DataManager updates or through a shared database context that is
 * saved once.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    // Race Helper
    public static class RaceHelper
    {
        /// <summary>
        /// Returns the name that follows mainLetter in the sequence A..Z, AA..AZ. Traced: null
        /// gives "A", "C" gives "D", "Z" wraps to "AA", and "AQ" gives "AR". The sequence ends at
        /// "AZ", which gives null. Null is also returned for any two-character value not starting
        /// with "A", for any value of three or more characters, and for the empty string, because
        /// length 0 falls to the last branch. Callers must treat null as "no further main letter".
        /// </summary>
        public static string GetNextMainLetterAlphabetically(string mainLetter)
        {
            if (mainLetter == null)
            {
                return "A";
            }
            else
            {
                int l = mainLetter.Length;

                if (l == 1)
                {
                    if (mainLetter == "Z")
                    {
                        return "AA";
                    }
                    else
                    {
                        // The step is done on the character's UTF-16 code, so 'C' plus one becomes
                        // 'D'. The input is not checked to be an uppercase letter, so any other
                        // single character also just moves to the next code point.
                        return Convert.ToString((Char)(Convert.ToChar(mainLetter) + 1));
                    }
                }
                else if (l == 2)
                {
                    string first = mainLetter.Substring(0, 1);

                    // Only the "A" prefix is handled for two-character names, which caps the
                    // sequence at 52 names: 26 single letters plus AA..AZ.
                    if (first == "A")
                    {
                        string last = (mainLetter.Substring(1, 1));

                        if (last == "Z")
                        {
                            return null;
                        }

                        // The second character is stepped the same way as a single letter, so "AM"
                        // becomes "AN" while the "A" prefix is kept.
                        return "A" + Convert.ToString((Char)(Convert.ToChar(last) + 1));
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Walks the same A..Z, AA..AZ sequence backwards and is the inverse of
        /// GetNextMainLetterAlphabetically over that range. Traced: "B" gives "A", "AC" gives "AB",
        /// and "AA" steps back across the boundary to "Z". "A" is the first name and gives null.
        /// Null input, two-character values with another prefix and longer strings also give null.
        /// GetBumpUpToRaces uses this to find the main one step better than the current one.
        /// </summary>
        public static string GetPreviousMainLetterAlphabetically(string mainLetter)
        {
            if (mainLetter == null)
            {
                return null;
            }
            else
            {
                int l = mainLetter.Length;

                if (l == 1)
                {
                    if (mainLetter == "A")
                    {
                        return null;
                    }
                    else
                    {
                        return Convert.ToString((Char)(Convert.ToChar(mainLetter) - 1));
                    }
                }
                else if (l == 2)
                {
                    string first = mainLetter.Substring(0, 1);

                    if (first == "A")
                    {
                        string last = (mainLetter.Substring(1, 1));

                        // "AA" has no two-character predecessor, so it maps back to the last
                        // single letter, mirroring the "Z" to "AA" step of the next-letter method.
                        if (last == "A")
                        {
                            return "Z";
                        }

                        return "A" + Convert.ToString((Char)(Convert.ToChar(last) - 1));
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Advances a ladder position held as a (fraction, odd flag) pair. An odd race moves to the
        /// even race at the same fraction. An even race moves to the odd race at the next power of
        /// two. Starting from (2, odd) the sequence is (2, even), (4, odd), (4, even), (8, odd).
        /// Both out parameters are assigned on each path, as C# requires for out values.
        /// </summary>
        public static void GetNextMainLadderFractionAddIsOdd(
            long mainLadderFraction,
            bool mainLadderIsOdd,
            out long nextMainLadderFraction,
            out bool nextMainLadderIsOdd
            )
        {
            if (mainLadderIsOdd)
            {
                nextMainLadderFraction = mainLadderFraction;
                nextMainLadderIsOdd = false;
            }
            else
            {
                // The fraction is doubled through its rounded-down power of two, so an input that
                // is not a power of two, such as 6, is first snapped down to 4 and yields 8.
                nextMainLadderFraction = GetNextMainLadderFraction(mainLadderFraction);
                nextMainLadderIsOdd = true;
            }
        }

        /// <summary>
        /// Returns the power of two one step above the fraction's own power. WhatPowerOfTwoIsNumber
        /// gives the floor of the base-2 logarithm, so 4 gives power 2 and result 8, and 5 also
        /// gives power 2 and result 8. Math.Pow works in double, and the cast back to long is exact
        /// for powers of two that fit in a long.
        /// </summary>
        public static long GetNextMainLadderFraction(long mainLadderFraction)
        {
            long power = WhatPowerOfTwoIsNumber(mainLadderFraction);

            return (long)Math.Pow(2, power + 1);
        }

        /// <summary>
        /// Returns the power of two one step below the fraction's own power: 8 gives power 3 and
        /// result 4, and 2 gives power 1 and result 1. GetBumpUpToRaces uses this to find the
        /// ladder level one step closer to the top line.
        /// </summary>
        public static long GetPreviousMainLadderFraction(long mainLadderFraction)
        {
            long power = WhatPowerOfTwoIsNumber(mainLadderFraction);

            return (long)Math.Pow(2, power - 1);
        }

        /// <summary>
        /// Decides whether finishers of a race may be bumped up into a better main. The result is
        /// false when the race, its round, its event or the class setting for the event can't be
        /// loaded. For letter and ladder mains, a bump-up count of zero disables bumping; the count
        /// comes from the main-specific setting, or from the class default when there is none.
        /// Bracket mains skip that count check, and every other race type returns false. After that
        /// the round must be a Main round, and each main type applies its own rule.
        /// </summary>
        public static bool IsRaceBumpable(long raceLID)
        {
            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return false;
            }

            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            if (round == null)
            {
                return false;
            }

            var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);

            if (trackEvent == null)
            {
                return false;
            }

            // The class setting is keyed by event and race class, so the same race class can carry
            // different bump-up rules in different events.
            var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(trackEvent.LID, race.RaceClassLID);

            if (eventRaceClassSetting == null)
            {
                return false;
            }

            // The per-main setting is looked up by letter or by ladder fraction. It stays null for
            // bracket mains or when no override row exists, and in that case the class defaults
            // are used below. The ladder lookup reads MainLadderFraction.Value, so a ladder race
            // must have its fraction set.
            EventRaceClassMainSetting eventRaceClassMainSetting = null;

            if (race.Type == RaceType.MainLetter)
            {
                eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(eventRaceClassSetting.LID, race.MainLetter);
            }
            else if (race.Type == RaceType.MainLadder)
            {
                eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLadderFraction(eventRaceClassSetting.LID, race.MainLadderFraction.Value);
            }

            // The zero-count check runs only for letter and ladder mains. A bracket main passes
            // through to the later checks, and any other race type is rejected here.
            if (race.Type == RaceType.MainLetter ||
                race.Type == RaceType.MainLadder
                )
            {
                if (eventRaceClassMainSetting != null)
                {
                    if (eventRaceClassMainSetting.NumberOfBumpUps == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    if (eventRaceClassSetting.MainDefaultNumberOfBumpUps == 0)
                    {
                        return false;
                    }
                }
            }
            else if (race.Type != RaceType.MainBracket)
            {
                return false;
            }

            // The bump-up mode starts from the class default and is replaced by the per-main value
            // whenever a per-main setting was found.
            BumpUpsType bumpUpsType = eventRaceClassSetting.MainDefaultBumpUpsType;

            if (eventRaceClassMainSetting != null)
            {
                bumpUpsType = eventRaceClassMainSetting.BumpUpsType;
            }

            // This check comes after the setting lookups, so a race in a non-Main round still
            // performs the reads above before returning false.
            if (round.Type != RoundType.Main)
            {
                return false;
            }

            // For a letter main, the "A" main is the top, so there is nothing to bump into. For
            // any other letter, the number of active races sharing the letter in the same round
            // and class picks the rule. For example, a double B main has races B1 and B2.
            if (race.Type == RaceType.MainLetter)
            {
                if (race.MainLetter == "A")
                {
                    return false;
                }

                var racesForRoundLIDRaceClassLIDMainLetter = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(race.RoundLID, race.RaceClassLID, race.MainLetter);

                switch (racesForRoundLIDRaceClassLIDMainLetter.Count)
                {
                    // A letter with a single race is bumpable regardless of the bump-up type and
                    // regardless of the state of any other race.
                    case 1:
                        return true; // B main no matter what
                    case 2:

                        // With two legs under OneBumpUp, each leg reports bumpable only when the
                        // other leg is complete. For example, asking about B1 while B2 is still
                        // unrun gives false, and asking again after B2 is complete gives true. A
                        // main number other than 1 or 2 gives false.
                        if (bumpUpsType == BumpUpsType.OneBumpUp) // bump up from last main
                        {
                            switch (race.MainNumber)
                            {
                                case 1:
                                    Race raceB2 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 2).FirstOrDefault();

                                    if (raceB2 == null)
                                    {
                                        return false; // if there is no other race this shouldn't happen.
                                    }

                                    if (raceB2.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    return true;
                                case 2:
                                    Race raceB1 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 1).FirstOrDefault();

                                    if (raceB1 == null)
                                    {
                                        return false; // if there is no other race this shouldn't happen.
                                    }

                                    if (raceB1.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    return true;
                            }
                            return false; // should not get here.
                        }

                        // Under AllBumpUp only leg 1 reports true, with no completion check on leg
                        // 2. Bump-up types other than OneBumpUp and AllBumpUp fall through to
                        // false.
                        if (bumpUpsType == BumpUpsType.AllBumpUp) // bump up everyone
                        {
                            if (race.MainNumber == 1)
                            {
                                return true;
                            }
                            return false;
                        }

                        // should not get to this point!

                        return false;
                    // Three legs follow the same pattern. Under OneBumpUp a leg is bumpable only
                    // when both other legs exist and are complete; for example, B2 needs B1 and B3
                    // complete. Under AllBumpUp only leg 1 reports true.
                    case 3:
                        if (bumpUpsType == BumpUpsType.OneBumpUp) // bump up from last main
                        {
                            switch (race.MainNumber)
                            {
                                case 1:
                                    Race raceB2 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 2).FirstOrDefault();

                                    if (raceB2 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB2.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    Race raceB3 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 3).FirstOrDefault();

                                    if (raceB3 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB3.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    return true;
                                case 2:
                                    Race raceB1 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 1).FirstOrDefault();

                                    if (raceB1 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB1.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    raceB3 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 3).FirstOrDefault();

                                    if (raceB3 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB3.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    return true;
                                case 3:
                                    Race raceB12 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 1).FirstOrDefault();

                                    if (raceB12 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB12.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    Race raceB23 = racesForRoundLIDRaceClassLIDMainLetter.Where(x => x.MainNumber == 2).FirstOrDefault();

                                    if (raceB23 == null)
                                    {
                                        return false;
                                    }

                                    if (raceB23.IsComplete == false)
                                    {
                                        return false;
                                    }

                                    return true;
                            }
                            return false; // should not get here.
                        }

                        if (bumpUpsType == BumpUpsType.AllBumpUp) // bump up everyone
                        {
                            if (race.MainNumber == 1)
                            {
                                return true;
                            }
                            return false;
                        }

                        // should not get to this point!

                        return false;
                    // Zero active races, or more than three, for the letter make the race not
                    // bumpable.
                    default:
                        return false;
                }
            }
            else if (race.Type == RaceType.MainLadder)
            {
                // For a ladder main, fraction 1 is the top line and never bumps. Fraction 2 is
                // bumpable only when every active race at fraction 2, odd and even alike, is
                // complete. Any deeper fraction (4, 8, ...) is bumpable with no completion check.
                if (race.MainLadderFraction == 1)
                {
                    // Top Line
                    return false;
                }
                else if (race.MainLadderFraction == 2)
                {
                    // It doesn't have bumpups within itself.

                    // It bumpship depends whether or not all races

                    if (ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLadderFraction(race.RoundLID, race.RaceClassLID, race.MainLadderFraction.Value).Where(x => x.IsComplete == false).Any())
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    return true;
                }
            }
            else if (race.Type == RaceType.MainBracket)
            {
                // For a bracket main, all active races of the round are loaded in order-number
                // order and then narrowed to this race's class. An empty list at either step means
                // there is nothing to bump into.
                var raceEntriesForRound = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(round.LID);

                if (raceEntriesForRound.Count == 0)
                {
                    return false;
                }

                raceEntriesForRound = raceEntriesForRound.Where(x => x.RaceClassLID == race.RaceClassLID).ToList();

                if (raceEntriesForRound.Count == 0)
                {
                    return false;
                }

                // The bracket type is inferred from the races themselves rather than read from
                // settings. If any Heat bracket round exists the number is 2, otherwise 1, and the
                // number is cast straight to BracketType. The initial race count counts
                // Initial-round races whose bracket round order number is 1. For example, four
                // such races and no Heat rounds give (BracketType)1 and 4.
                long bracketTypeNumberOfGrids = raceEntriesForRound.Any(x => x.BracketRoundType == BracketRoundType.Heat) ? 2 : 1;

                long bracketNumberOfInitialRaces = raceEntriesForRound.Count(x => x.BracketRoundType == BracketRoundType.Initial && x.BracketRoundOrderNumber == 1);

                var bracketInformationForCurrentRace = BracketHelper.GetBracketBumpUpInfoForCurrentRace((BracketType)bracketTypeNumberOfGrids, bracketNumberOfInitialRaces, race);

                // The race is bumpable only if BracketHelper names all three parts of the first
                // slot (the OneFrom fields) and an active race exists there. The second slot is
                // not consulted here, though GetBumpUpToRaces does use it.
                if (bracketInformationForCurrentRace.BracketRoundTypeOneFrom == null ||
                    bracketInformationForCurrentRace.BracketRoundOrderNumberOneFrom == null ||
                    bracketInformationForCurrentRace.BracketRaceOrderNumberOneFrom == null)
                {
                    return false;
                }

                var race1 = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(
                    round.LID,
                    race.RaceClassLID,
                    bracketInformationForCurrentRace.BracketRoundTypeOneFrom.Value,
                    bracketInformationForCurrentRace.BracketRoundOrderNumberOneFrom.Value,
                    bracketInformationForCurrentRace.BracketRaceOrderNumberOneFrom.Value
                );

                if (race1 == null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads everything the seeding calculation needs for one race and hands it to the overload
        /// below. The group of main legs is chosen as follows: if the race has a MainLetter, all
        /// active races with that letter in the round and class are used. Otherwise, if both
        /// bracket order numbers are set, all active races in that bracket slot are used. Otherwise
        /// the race alone is used. The result is null, not an empty list, when the race or round is
        /// missing, the round isn't a Main round, or no point rule is given.
        /// </summary>
        public static List<EventMultiMainSeedingViewModel> CalculateMultiMainResultsForRace(
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule,
            LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule,
            BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule,
            long raceLID,
            bool upToMainNumberFilter
        )
        {
            var returnValues = new List<EventMultiMainSeedingViewModel>();

            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return null;
            }

            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            if (round == null)
            {
                return null;
            }

            if (round.Type != RoundType.Main)
            {
                return null;
            }

            if (eventRoundTypePointRule == null)
            {
                return null;
            }

            var mainRaces = new List<Race>();

            if (race.MainLetter != null)
            {
                mainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(round.LID, race.RaceClassLID, race.MainLetter);
            }
            else if (race.BracketRoundOrderNumber != null && race.BracketRaceOrderNumber != null)
            {
                mainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(
                    round.LID,
                    race.RaceClassLID,
                    race.BracketRoundType,
                    race.BracketRoundOrderNumber.Value,
                    race.BracketRaceOrderNumber.Value
                    );
            }
            else
            {
                mainRaces.Add(race);
            }

            // Entries for all legs are fetched in one call. Laps (valid ones only), registrations
            // and drivers are then fetched by the entries' LIDs and registration LIDs, so the
            // overload below can match them in memory without further queries.
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(mainRaces.Select(x => x.LID).ToList()); // should be by main number order
            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var eventRegistrationLIDs = raceEntries.Select(x => x.EventRegistrationLID).ToList();
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(eventRegistrationLIDs);
            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            // The seed positions are pairs of (event registration LID, seed position or null) for
            // the event's main round. Each registration's seed is passed to its view model.
            var mainRoundSeedPositions = EventHelper.GenerateSeedPositionsForMainRound(round.EventLID);

            return CalculateMultiMainResultsForRace(
                eventRoundTypePointRule,
                eventRoundTypePositionPoints,
                letterDoubleMainResultTieBreakerRule,
                letterTripleMainResultTieBreakerRule,
                bracketLastMainResultTieBreakerRule,
                race,
                round,
                mainRaces,
                raceEntries,
                raceLaps,
                eventRegistrations,
                drivers,
                upToMainNumberFilter,
                mainRoundSeedPositions
            );
        }

        /// <summary>
        /// Builds one EventMultiMainSeedingViewModel per event registration from preloaded data.
        /// Along the way it can trim later legs from mainRaces and works out the highest overall
        /// finish among the entries. The view models are not sorted and have no Finish yet;
        /// SortMultiMainResultsForRace adds both. The result is null on a missing race, round or
        /// leg list, a non-Main round, or a missing point rule. An empty registration list gives an
        /// empty list.
        /// </summary>
        public static List<EventMultiMainSeedingViewModel> CalculateMultiMainResultsForRace(
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule,
            LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule,
            BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule,
            Race race,
            Round round,
            List<Race> mainRaces,
            List<RaceEntry> raceEntriesForMainRaces,
            List<RaceLap> raceLapsForMainRaces,
            List<EventRegistration> eventRegistrationsForMainRaces,
            List<Driver> driversForMainRaces,
            bool upToMainNumberFilter,
            List<(long, long?)> mainRoundSeedPositions
        )
        {
            var returnValues = new List<EventMultiMainSeedingViewModel>();

            if (race == null)
            {
                return null;
            }

            if (round == null)
            {
                return null;
            }

            if (mainRaces == null)
            {
                return null;
            }

            if (round.Type != RoundType.Main)
            {
                return null;
            }

            if (eventRoundTypePointRule == null)
            {
                return null;
            }

            // The leg count is taken before filtering, so the view models receive the full number
            // of legs even when later legs are removed. For example, asking about leg 2 of a
            // triple main with the filter on passes a count of 3, while mainRaces then holds only
            // legs 1 and 2.
            long mainRacesCount = mainRaces.Count();

            // The loop iterates a ToArray copy because removing from a List while enumerating it
            // throws. The removal changes the caller's mainRaces list in place. If race.MainNumber
            // is null, the lifted > comparison is false, so nothing is removed.
            foreach (var mainRace in mainRaces.ToArray())
            {
                if (upToMainNumberFilter)
                {
                    if (mainRace.MainNumber > race.MainNumber)
                    {
                        mainRaces.Remove(mainRace);
                    }
                }
            }

            // After this loop the variable holds the largest FinalPositionOverall among all
            // entries, with null positions counted as 1 and 1 as the floor. For example, positions
            // 3, null and 7 give 7, while no entries or all-null positions give 1.
            long lowestFinalPositionInClass = 1;

            foreach (var x in raceEntriesForMainRaces)
            {
                if (lowestFinalPositionInClass < (x.FinalPositionOverall ?? 1))
                {
                    lowestFinalPositionInClass = (x.FinalPositionOverall ?? 1);
                }
            }

            foreach (var eventRegistration in eventRegistrationsForMainRaces)
            {
                // The driver is matched by the registration's DriverLID. If no driver is found,
                // null is passed on to the view model.
                var driver = driversForMainRaces.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                // FirstOrDefault on a list of value tuples returns (0, null) when the registration
                // has no seed entry. Item2 is then null, and long.MaxValue is passed in its place
                // below.
                var mainRoundSeedPosition = mainRoundSeedPositions.Where(x => x.Item1 == eventRegistration.LID).FirstOrDefault();

                returnValues.Add(
                    new EventMultiMainSeedingViewModel(
                        eventRoundTypePointRule,
                        eventRoundTypePositionPoints,
                        letterDoubleMainResultTieBreakerRule,
                        letterTripleMainResultTieBreakerRule,
                        bracketLastMainResultTieBreakerRule,
                        mainRacesCount,
                        mainRaces,
                        raceEntriesForMainRaces,
                        raceLapsForMainRaces,
                        eventRegistration,
                        driver,
                        mainRoundSeedPosition.Item2 ?? long.MaxValue,
                        lowestFinalPositionInClass
                    )
                );
            }

            return returnValues;
        }

        /// <summary>
        /// Orders the seeding view models by the tie-breaker rule for the main type and leg count,
        /// then writes a Finish number into each one. The input list is not changed; a new ordered
        /// list is returned. Letter and ladder mains with one to three legs, and bracket mains with
        /// the three handled rules, produce a sorted list. Any other leg count or rule value leaves
        /// the result empty.
        /// </summary>
        public static List<EventMultiMainSeedingViewModel> SortMultiMainResultsForRace(
            RaceType raceType,
            List<EventMultiMainSeedingViewModel> eventMultiMainSeedingViewModels,
            EventRoundTypePointRule eventRoundTypePointRule,
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,
            long mainRacesCount,
            LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule,
            LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule,
            BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule
            )
        {
            var returnValues = new List<EventMultiMainSeedingViewModel>();
            // OrderBy only sorts ascending, so points are multiplied by this factor. A factor of
            // -1 turns ascending into descending. For example, totals 10 and 7 become keys -10 and
            // -7, which puts 10 first; with +1 the order of 7 then 10 is kept. One key chain thus
            // serves both SortType settings.
            int incrementMultiplier = 0;

            if (eventRoundTypePointRule.SortType == SortType.Descending)
            {
                incrementMultiplier = 1;
            }
            else
            {
                incrementMultiplier = -1;
            }

            // Every letter and ladder chain begins with the registration's class LID, so results
            // come out grouped by class. The finish numbering at the end relies on that grouping
            // to restart at 1 per class. With a single leg, only points and then BestOrderNumber
            // decide the order.
            if (raceType == RaceType.MainLetter || raceType == RaceType.MainLadder)
            {
                if (mainRacesCount == 1)
                {
                    returnValues =
                        eventMultiMainSeedingViewModels
                            .OrderBy(x => x.EventRegistrationRaceClassLID)
                            .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                            .ThenBy(x => x.BestOrderNumber)
                        .ToList();
                }
                else if (mainRacesCount == 2)
                {
                    // Double-main rules. After class and points, BestFinish and ByOrder break ties
                    // on best finish, then the disqualification flag (false sorts before true),
                    // then more tie-breaker laps, then lower tie-breaker time, and finally
                    // BestOrderNumber.
                    switch (letterDoubleMainResultTieBreakerRule)
                    {
                        case LetterDoubleMainResultTieBreakerRule.BestFinish:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerBestFinish)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        case LetterDoubleMainResultTieBreakerRule.ByOrder:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerBestFinish)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // DoublesFirst breaks ties on total points by the double-main points in
                        // the same direction, then by lower total finish and lower double finish.
                        case LetterDoubleMainResultTieBreakerRule.DoublesFirst:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortDoublePoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTotalFinish)
                                    .ThenBy(x => x.SortDoubleFinish)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // Fastest ignores points. It ranks by the best single-leg result, with
                        // more laps first and then the lower time, before the shared tie-breakers.
                        case LetterDoubleMainResultTieBreakerRule.Fastest:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenByDescending(x => x.SortBestSingleResultLaps)
                                    .ThenBy(x => x.SortBestSingleResultTime)
                                    .ThenBy(x => x.SortTieBreakerBestFinish)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // Single also ignores points. It ranks by the best combined result of the
                        // legs, with more laps first and then the lower time.
                        case LetterDoubleMainResultTieBreakerRule.Single:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenByDescending(x => x.SortBestCombinedResultLaps)
                                    .ThenBy(x => x.SortBestCombinedResultTime)
                                    .ThenBy(x => x.SortTieBreakerBestFinish)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // BestPosition ranks by the lowest best single-leg position, then by
                        // disqualification, tie-breaker laps, tie-breaker time and order number.
                        case LetterDoubleMainResultTieBreakerRule.BestPosition:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortBestSinglePosition)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // An unlisted rule value leaves returnValues empty, so the method then
                        // returns an empty list.
                        default:
                            break;
                    }
                }
                else if (mainRacesCount == 3)
                {
                    // Triple-main rules. BestFinish adds a second tie-breaker lap and time pair
                    // after the first. ByOrder, Best2ResultPosition and Best2Fastest use the same
                    // key chain of points, disqualification, laps, time and order number. An
                    // unlisted rule value leaves the result empty.
                    switch (letterTripleMainResultTieBreakerRule)
                    {
                        case LetterTripleMainResultTieBreakerRule.BestFinish:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerBestFinish)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenByDescending(x => x.SortTieBreaker2Laps)
                                    .ThenBy(x => x.SortTieBreaker2Time)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        case LetterTripleMainResultTieBreakerRule.ByOrder:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        case LetterTripleMainResultTieBreakerRule.Best2ResultPosition:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        case LetterTripleMainResultTieBreakerRule.Best2Fastest:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                    .ThenByDescending(x => x.SortTieBreakerLaps)
                                    .ThenBy(x => x.SortTieBreakerTime)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // Points breaks ties on total points by the points scored in the last leg,
                        // in the same direction as the totals.
                        case LetterTripleMainResultTieBreakerRule.Points:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenBy(x => x.SortPointsInLastMain * incrementMultiplier)
                                    .ThenBy(x => x.BestOrderNumber)
                                .ToList();
                            break;
                        // PositionCount ranks ties by SortPositionCountList descending, then by
                        // SortTripleFinish. It has no BestOrderNumber key, so any items still tied
                        // keep their input order, because LINQ ordering is stable.
                        case LetterTripleMainResultTieBreakerRule.PositionCount:
                            returnValues =
                                eventMultiMainSeedingViewModels
                                    .OrderBy(x => x.EventRegistrationRaceClassLID)
                                    .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                    .ThenByDescending(x => x.SortPositionCountList)
                                    .ThenBy(x => x.SortTripleFinish)
                                .ToList();
                            break;
                    }
                }
            }
            else if (raceType == RaceType.MainBracket)
            {
                // Bracket results are not grouped by class first. FastestFinalLap ranks by points,
                // then by final elapsed time, then by main seed position and finally by order
                // number.
                switch (bracketLastMainResultTieBreakerRule)
                {
                    case BracketLastMainResultTieBreakerRule.FastestFinalLap:
                        returnValues =
                                    eventMultiMainSeedingViewModels
                                        .OrderBy(x => x.SortTotalPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortFinalElapsedTime)
                                        .ThenBy(x => x.SortMainSeedPosition)
                                        .ThenBy(x => x.BestOrderNumber)
                                    .ToList();
                        break;
                    // Both chase-the-ace rules put the ChaseTheAce winner flag first;
                    // OrderByDescending puts true before false. The rest of the order comes from
                    // points, last-main points, final elapsed time, seed position and order
                    // number.
                    case BracketLastMainResultTieBreakerRule.ChaseTheAce:
                    case BracketLastMainResultTieBreakerRule.ReverseChaseTheAce:
                        returnValues =
                                    eventMultiMainSeedingViewModels
                                        .OrderByDescending(x => x.ChaseTheAceWinner)
                                        .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortPointsInLastMain * incrementMultiplier)
                                        .ThenBy(x => x.SortFinalElapsedTime)
                                        .ThenBy(x => x.SortMainSeedPosition)
                                        .ThenBy(x => x.BestOrderNumber)
                                    .ToList();
                        break;
                    // Chaser puts the winner of the final race with reset first, then uses the
                    // same keys as the chase-the-ace rules.
                    case BracketLastMainResultTieBreakerRule.Chaser:
                        returnValues =
                                    eventMultiMainSeedingViewModels
                                        .OrderByDescending(x => x.FinalRaceWithResetWinner)
                                        .ThenBy(x => x.SortTotalPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortPointsInLastMain * incrementMultiplier)
                                        .ThenBy(x => x.SortFinalElapsedTime)
                                        .ThenBy(x => x.SortMainSeedPosition)
                                        .ThenBy(x => x.BestOrderNumber)
                                    .ToList();
                        break;
                }
            }

            // Finishes count up and restart at 1 whenever the class LID differs from the previous
            // item's. For example, classes 5, 5, 9, 9, 9 give finishes 1, 2, 1, 2, 3. Because
            // finish starts at 0 and is incremented first, the first item gets 1 even if its class
            // LID is null.
            int finish = 0;

            long? eventRegistrationRaceClassLID = null;

            foreach (EventMultiMainSeedingViewModel eventMultiMainSeedingViewModel in returnValues)
            {
                finish++;

                if (eventRegistrationRaceClassLID != eventMultiMainSeedingViewModel.EventRegistrationRaceClassLID)
                {
                    eventRegistrationRaceClassLID = eventMultiMainSeedingViewModel.EventRegistrationRaceClassLID;
                    finish = 1;
                }

                eventMultiMainSeedingViewModel.Finish = finish;
            }

            return returnValues;
        }

        /// <summary>
        /// Finds the races that finishers of the current race would be bumped into. A letter main
        /// goes to every active leg of the previous letter. A ladder main goes to one race one
        /// fraction up. A bracket main can go to up to two races. The result is null when the race
        /// is missing, its type is none of these three, no target exists, or any target is already
        /// complete.
        /// </summary>
        public static List<Race> GetBumpUpToRaces(long currentRaceLID)
        {
            List<Race> bumpToRaces = null;

            var race = ScoringEngineGlobal.DataManager.GetRace(currentRaceLID);

            if (race == null)
            {
                return null;
            }

            if (race.Type == RaceType.MainLetter)
            {
                // For example, a "C" main bumps into all active "C"-minus-one ("B") legs, and "AA"
                // bumps into "Z". The letter lookup uses the round and class of the current race.
                var bumpToMainLetter = GetPreviousMainLetterAlphabetically(race.MainLetter);
                bumpToRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceClassMainLetter(race.RoundLID, race.RaceClassLID, bumpToMainLetter);
            }
            else if (race.Type == RaceType.MainLadder)
            {
                // The ladder target is one fraction up. Fraction 1 is looked up with the odd flag
                // false. Below that, the current race's odd flag is kept. For example, (4, odd)
                // targets (2, odd), and (2, even) targets (1, even). This requires
                // MainLadderFraction, and for deeper levels MainLadderIsOdd, to be set.
                var bumpToMainLadderFraction = GetPreviousMainLadderFraction(race.MainLadderFraction.Value);

                Race bumpToRace = null;

                if (bumpToMainLadderFraction == 1)
                {
                    bumpToRace = ScoringEngineGlobal.DataManager.GetRaceActiveByRaceClassMainLadderFractionLadderIsOdd(race.RoundLID, race.RaceClassLID, 1, false);
                }
                else
                {
                    bumpToRace = ScoringEngineGlobal.DataManager.GetRaceActiveByRaceClassMainLadderFractionLadderIsOdd(race.RoundLID, race.RaceClassLID, bumpToMainLadderFraction, race.MainLadderIsOdd.Value);
                }

                if (bumpToRace != null)
                {
                    bumpToRaces = new List<Race>() { bumpToRace };
                }
            }
            else if (race.Type == RaceType.MainBracket)
            {
                // The bracket type and the initial race count come from the class setting here,
                // while IsRaceBumpable infers them from the races. The round and the setting are
                // used without null checks.
                bumpToRaces = new List<Race>();

                var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
                var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(round.EventLID, race.RaceClassLID);

                (BracketRoundType?
                BracketRoundTypeOneFrom,
                long? BracketRoundOrderNumberOneFrom,
                long? BracketRaceOrderNumberOneFrom,
                BracketRoundType? BracketRoundTypeTwoFrom,
                long? BracketRoundOrderNumberTwoFrom,
                long? BracketRaceOrderNumberTwoFrom) = BracketHelper.GetBracketBumpUpInfoForCurrentRace(
                    eventRaceClassSetting.BracketType,
                    eventRaceClassSetting.BracketNumberOfInitialRaces,
                    race
                );

                var bracketBumpupToRaceOne = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(
                    round.LID,
                    race.RaceClassLID,
                    BracketRoundTypeOneFrom,
                    BracketRoundOrderNumberOneFrom,
                    BracketRaceOrderNumberOneFrom
                );

                // Each of the two bracket slots adds a race only if BracketHelper finds an active
                // race there. Missing slots are skipped, and an empty list becomes null.
                if (bracketBumpupToRaceOne != null)
                {
                    bumpToRaces.Add(bracketBumpupToRaceOne);
                }

                var bracketBumpupToRaceTwo = BracketHelper.GetRaceActiveByRaceClassMainBracketRoundTypeBracketRoundOrderNumberBracketRaceOrderNumber(
                    round.LID,
                    race.RaceClassLID,
                    BracketRoundTypeTwoFrom,
                    BracketRoundOrderNumberTwoFrom,
                    BracketRaceOrderNumberTwoFrom
                );

                if (bracketBumpupToRaceTwo != null)
                {
                    bumpToRaces.Add(bracketBumpupToRaceTwo);
                }

                if (bumpToRaces.Count == 0)
                {
                    bumpToRaces = null;
                }
            }

            if (bumpToRaces == null)
            {
                return null;
            }

            // One completed target blocks the whole result. For example, with two bracket targets
            // where one has already finished, the method returns null rather than the unfinished
            // one.
            if (bumpToRaces.Where(x => x.IsComplete == true).Any())
            {
                return null;
            }

            return bumpToRaces;
        }

        /// <summary>
        /// Creates entries in the target race for the bumped drivers in
        /// orderedRaceEntryLiveViewModels. Earlier items get first pick of free video frequencies
        /// and their car numbers. Drivers already registered in the target race, matched by
        /// DriverLID, are skipped. The result holds only the new entries, and is null if the target
        /// race doesn't exist. The event of the target race is used without a null check.
        /// </summary>
        public static List<RaceEntry> AddBumpUpsToRace(long currentRaceLID, long raceToBumpToLID, List<RaceEntryLiveViewModel> orderedRaceEntryLiveViewModels)
        {
            var raceToBumpToRace = ScoringEngineGlobal.DataManager.GetRace(raceToBumpToLID);

            if (raceToBumpToRace == null)
            {
                return null;
            }

            var raceToBumpToEvent = ScoringEngineGlobal.DataManager.GetEventByRaceLID(raceToBumpToLID);

            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceToBumpToRace.LID);
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());

            // The event's frequencies are split in two: those already used by an entry in the
            // target race, and the remaining pool that bumped drivers may receive. Each assignment
            // removes its frequency from the pool, so no frequency is handed out twice.
            var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(raceToBumpToEvent.LID);

            var eventAssignedFPVFrequencies = eventFPVFrequencies.Where(x => raceEntries.Select(y => y.VideoFrequency).Contains(x.Frequency)).ToList();
            var eventAssignedFPVFrequenciesRemove = eventFPVFrequencies.Except(eventAssignedFPVFrequencies).ToList();

            Dictionary<long, long?> raceEntryFPVFrequencyAssignment = new Dictionary<long, long?>();
            Dictionary<long, long?> raceEntryCarNumberAssignment = new Dictionary<long, long?>();

            // First pass: a driver keeps their current frequency when it is still free in the
            // target race. Each pass stops early once the pool is empty. The frequency's
            // OrderNumber is recorded as that driver's candidate car number.
            foreach (var raceEntryLiveViewModel in orderedRaceEntryLiveViewModels)
            {
                if (eventAssignedFPVFrequenciesRemove.Count == 0)
                {
                    break;
                }

                if (raceEntryLiveViewModel.VideoFrequency != null)
                {
                    var frequencyMatch = eventAssignedFPVFrequenciesRemove.Where(x => x.Frequency == raceEntryLiveViewModel.VideoFrequency).FirstOrDefault();

                    if (frequencyMatch != null)
                    {
                        raceEntryFPVFrequencyAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, frequencyMatch.Frequency);
                        raceEntryCarNumberAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, frequencyMatch.OrderNumber);
                        eventAssignedFPVFrequenciesRemove.Remove(frequencyMatch);
                    }
                }
            }

            // Second pass: drivers who have a frequency that was taken receive the first free
            // frequency with the same polarity. Drivers without any frequency are left for the
            // third pass.
            foreach (var raceEntryLiveViewModel in orderedRaceEntryLiveViewModels)
            {
                if (raceEntryFPVFrequencyAssignment.ContainsKey(raceEntryLiveViewModel.RaceEntryLID) == false)
                {
                    if (eventAssignedFPVFrequenciesRemove.Count == 0)
                    {
                        break;
                    }

                    if (raceEntryLiveViewModel.VideoFrequency != null)
                    {
                        var frequencyMatch = eventAssignedFPVFrequenciesRemove.Where(x => x.PolarityType == raceEntryLiveViewModel.PolarityType).FirstOrDefault();

                        if (frequencyMatch != null)
                        {
                            raceEntryFPVFrequencyAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, frequencyMatch.Frequency);
                            raceEntryCarNumberAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, frequencyMatch.OrderNumber);
                            eventAssignedFPVFrequenciesRemove.Remove(frequencyMatch);
                        }
                    }
                }
            }

            // Third pass: anyone still unassigned takes the first remaining frequency regardless
            // of polarity. For example, with free A (polarity 1) and B (polarity 2), driver X on A
            // and driver Y on a taken polarity-2 frequency: pass one gives X A, and pass two gives
            // Y B.
            foreach (var raceEntryLiveViewModel in orderedRaceEntryLiveViewModels)
            {
                if (raceEntryFPVFrequencyAssignment.ContainsKey(raceEntryLiveViewModel.RaceEntryLID) == false)
                {
                    if (eventAssignedFPVFrequenciesRemove.Count == 0)
                    {
                        break;
                    }

                    var match = eventAssignedFPVFrequenciesRemove.FirstOrDefault();

                    if (match != null)
                    {
                        raceEntryFPVFrequencyAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, match.Frequency);
                        raceEntryCarNumberAssignment.Add(raceEntryLiveViewModel.RaceEntryLID, match.OrderNumber);
                        eventAssignedFPVFrequenciesRemove.Remove(match);
                    }
                }
            }

            var newRaceEntries = new List<RaceEntry>();

            foreach (var raceEntryLiveViewModel in orderedRaceEntryLiveViewModels)
            {
                // TryGetValue leaves null when the driver received no frequency. The flag below is
                // then true only when the assigned frequency differs from the one the driver had,
                // including a first frequency for a driver with none. It is false when the
                // frequency was kept, or when both values are null.
                raceEntryFPVFrequencyAssignment.TryGetValue(raceEntryLiveViewModel.RaceEntryLID, out long? entryVideoFrequency);

                bool isVideoFrequencyAssigned = raceEntryLiveViewModel.VideoFrequency != entryVideoFrequency;

                if (eventRegistrations.Where(x => x.DriverLID == raceEntryLiveViewModel.Driver.LID).FirstOrDefault() == null)
                {
                    // The order number and the default car number are one above the target race's
                    // current maximum, or 1 when the race is empty. For example, with order
                    // numbers 1 to 4 and cars 1 to 4, the first bumped driver gets order 5 and car
                    // 5, unless the frequency's car number applies.
                    var OrderNumber = raceEntries.Count > 0 ? raceEntries.Max(x => x.OrderNumber) + 1 : 1;
                    var CarNumber = raceEntries.Count > 0 ? raceEntries.Max(x => x.CarNumber) + 1 : 1;

                    raceEntryCarNumberAssignment.TryGetValue(raceEntryLiveViewModel.RaceEntryLID, out var entryCarNumberAssignment);

                    // The candidate car number from the frequency is dropped if any entry in the
                    // target race already uses it, including entries created earlier in this loop.
                    // In that case the default number is used.
                    if (raceEntries.Where(x => x.CarNumber == entryCarNumberAssignment).Any())
                    {
                        entryCarNumberAssignment = null;
                    }

                    if (entryCarNumberAssignment != null)
                    {
                        CarNumber = entryCarNumberAssignment.Value;
                    }

                    //Create Entry
                    var newRaceEntry = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                        raceToBumpToRace.LID,
                        raceEntryLiveViewModel.EventRegistration.LID,
                        OrderNumber,
                        CarNumber,
                        raceEntryLiveViewModel.TransponderRentalColor,
                        raceEntryLiveViewModel.TransponderRentalNumber,
                        raceEntryLiveViewModel.TransponderRentalTransponderNumber,
                        raceEntryLiveViewModel.GPSTransponderRentalColor,
                        raceEntryLiveViewModel.GPSTransponderRentalNumber,
                        raceEntryLiveViewModel.GPSTransponderRentalTransponderNumber,
                        isVideoFrequencyAssigned,
                        entryVideoFrequency,
                        null,
                        "Bump-Up",
                        currentRaceLID
                    );

                    // Adding the new entry to raceEntries keeps the maximum order and car numbers
                    // and the duplicate car check current for the next bumped driver.
                    raceEntries.Add(newRaceEntry);
                    newRaceEntries.Add(newRaceEntry);
                }
            }

            return newRaceEntries;
        }

        /// <summary>
        /// Returns how many active races share this race's main letter in its round and class: 1
        /// for a single main, 2 for a double, and so on. Missing races or rounds and non-letter
        /// races give 0.
        /// </summary>
        public static long GetMultiMainCount(long raceLID)
        {
            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return 0;
            }

            if (race.Type != RaceType.MainLetter)
            {
                return 0;
            }

            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            if (round == null)
            {
                return 0;
            }

            var mainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceClassMainLetter(round.LID, race.RaceClassLID, race.MainLetter);

            return mainRaces.Count;
        }

        /// <summary>
        /// x &amp; (x - 1) clears the lowest set bit, so the result is zero only when a single bit
        /// is set. For example, 8 is 1000 and 8 &amp; 7 is 0, which gives true, while 6 &amp; 5 is
        /// 4, which gives false. Zero is excluded explicitly because 0 &amp; -1 is also 0.
        /// </summary>
        public static bool IsPowerOfTwo(long x)
        {
            return (x != 0) && ((x & (x - 1)) == 0);
        }
        /// <summary>
        /// Recomputes and saves the positions of every entry in a race. The editor view models are
        /// built from the database, a sorting type is chosen, the timing engine sorts and assigns
        /// positions, and the editor view models are saved through one shared context.
        /// </summary>
        public static void UpdateRaceEntryPositions(long eventLID, long raceLID)
        {
            var editorRaceEntryViewModels = GetEditorRaceEntryViewModelsFromRace(raceLID);

            // update race entry position for display purpose
            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
            var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventLID, race.RaceClassLID);

            // Finish sorting is used only when the race's flag is true; a null flag counts as
            // false. A race-level sorting type, when present, wins over the class setting.
            SortingType? sortingType = (race.IsUsingFinishSorting ?? false) ? race.FinishSortingType : race.SortingType;

            // Without a race-level type, the class setting for the round's type is used. Round
            // types other than these six fall back to sorting by completed laps.
            if (sortingType == null)
            {
                switch (round.Type)
                {
                    case RoundType.Practice:
                        sortingType = eventRaceClassSetting.PracticeSortingType;
                        break;
                    case RoundType.Seeding:
                        sortingType = eventRaceClassSetting.SeedingSortingType;
                        break;
                    case RoundType.Qualifying:
                        sortingType = eventRaceClassSetting.QualifyingSortingType;
                        break;
                    case RoundType.SuperPole:
                        sortingType = eventRaceClassSetting.SuperPoleSortingType;
                        break;
                    case RoundType.LastChanceQualifier:
                        sortingType = eventRaceClassSetting.LastChanceQualifierSortingType;
                        break;
                    case RoundType.Main:
                        sortingType = eventRaceClassSetting.MainSortingType;
                        break;
                    default:
                        sortingType = SortingType.CompletedLaps;
                        break;
                }
            }

            TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(TimingEngineHelper.ConvertEditorRaceEntryViewModelsToRaceEntryViewModels(editorRaceEntryViewModels), sortingType.Value);

            // Save the race entries to the database

            using (var transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
                {
                    editorRaceEntryViewModel.Save(transactionDbContext, false);
                }
                transactionDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Ranks each lap number's valid laps by elapsed time and writes the positions back in one
        /// batched SQL command. Equal times share a position, and the next distinct time takes the
        /// following number with no gap. For example, times 10.0, 10.0 and 10.5 on lap 3 give
        /// positions 1, 1 and 2. A race with no valid laps returns without any SQL.
        /// </summary>
        public static void UpdateRaceLapPositions(long raceLID)
        {
            StringBuilder SQLCmd = new StringBuilder();

            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceLID(raceLID);

            if (raceLaps.Count == 0)
            {
                return;
            }

            // Lap numbers run from 1 to the highest lap seen. A lap number with no laps, such as
            // one missing in the middle, is skipped.
            long maxLap = raceLaps.Max(x => x.LapNumber);

            for (int i = 1; i <= maxLap; i++)
            {
                var raceLapsByLap = raceLaps.Where(x => x.LapNumber == i).ToList();

                if (raceLapsByLap.Count == 0)
                {
                    continue;
                }

                raceLapsByLap = raceLapsByLap.OrderBy(laps => laps.ElapsedTimeSeconds).ToList();

                long currentPos = 1;

                // Holds the elapsed time of the previous lap in sorted order. It starts as null so
                // the first lap always takes position 1.
                decimal? lastElapsedTimeSeconds = null;

                foreach (var raceLap in raceLapsByLap)
                {
                    if (lastElapsedTimeSeconds == null)
                    {
                        raceLap.Position = currentPos;
                        lastElapsedTimeSeconds = raceLap.ElapsedTimeSeconds;

                        SQLCmd.Append(
                            ScoringEngineGlobal.DataManager.GenerateUpdateRaceLapPositionSQL(raceLap)
                        );
                        continue;
                    }

                    if (lastElapsedTimeSeconds == raceLap.ElapsedTimeSeconds)
                    {
                        raceLap.Position = currentPos;

                        SQLCmd.Append(
                            ScoringEngineGlobal.DataManager.GenerateUpdateRaceLapPositionSQL(raceLap)
                        );
                        continue;
                    }

                    currentPos += 1;
                    raceLap.Position = currentPos;
                    lastElapsedTimeSeconds = raceLap.ElapsedTimeSeconds;

                    SQLCmd.Append(
                        ScoringEngineGlobal.DataManager.GenerateUpdateRaceLapPositionSQL(raceLap)
                    );
                }
            }

            // All per-lap updates are sent in a single ExecuteSQLCommand call, and only when at
            // least one statement was generated.
            if (SQLCmd.Length > 0)
            {
                ScoringEngineGlobal.DataManager.ExecuteSQLCommand(SQLCmd.ToString());
            }
        }

        /// <summary>
        /// Deletes one race entry with its transponders, laps, sectors, segments, pit stops, speed
        /// traps, joker lanes and adjustments. The child records are removed before the entry
        /// itself, so none is left pointing at a deleted entry. A missing entry returns without
        /// changes.
        /// </summary>
        public static void DeleteRaceEntryFromRace(long raceEntryLID)
        {
            var raceEntry = ScoringEngineGlobal.DataManager.GetRaceEntry(raceEntryLID);

            if (raceEntry == null)
            {
                return;
            }

            var raceTransponder = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceTransponders(raceTransponder);

            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceLaps(raceLaps);

            var raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSectors(raceSectors);

            var raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSegments(raceSegments);

            var racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRacePitStops(racePitStops);

            var raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSpeedTraps(raceSpeedTraps);

            var raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceJokerLanes(raceJokerLanes);

            var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLID(raceEntry.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceAdjustments(raceAdjustments);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceEntry(raceEntry);
        }

        /// <summary>
        /// Renumbers a race's entries 1..n in their current order-number order, closing gaps; for
        /// example, 1, 3, 4 becomes 1, 2, 3. All updates share one context and are committed by one
        /// SaveChanges.
        /// </summary>
        public static void UpdateRaceEntryOrderNumbers(long raceLID)
        {
            var raceEntriesForRace = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceLID);

            using (var transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                long orderNumber = 0;
                foreach (var raceEntry in raceEntriesForRace)
                {
                    raceEntry.OrderNumber = orderNumber + 1;

                    ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, transactionDbContext);

                    orderNumber++;
                }

                transactionDbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Marks an entry disqualified and clears its reason, laps, time, lap statistics and
        /// points. The finishing positions are left as they are. The change is saved right away
        /// through DataManager.
        /// </summary>
        public static void UpdateRaceEntryToDisqualification(RaceEntry raceEntry)
        {
            raceEntry.IsDisqualified = true;
            raceEntry.DisqualifiedReason = null;

            raceEntry.CompletedLaps = 0;
            raceEntry.CompletedTime = 0;

            raceEntry.FastestLap = null;
            raceEntry.SecondFastestLap = null;
            raceEntry.ThirdFastestLap = null;

            raceEntry.AverageLap = null;
            raceEntry.Top5Average = null;
            raceEntry.Top10Average = null;
            raceEntry.Top15Average = null;

            raceEntry.Top2Consecutive = null;
            raceEntry.Top3Consecutive = null;
            raceEntry.StandardDeviation = null;
            raceEntry.ConsistencyPercent = null;

            raceEntry.Points = null;

            ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry);
        }

        /// <summary>
        /// Completes a race that has no entries without running it. It applies only to a race that
        /// exists, is not yet complete, has no entries and has a round. It stamps the start time
        /// and a green-flag timeline record, copies the decoder counts and the class settings for
        /// the round type onto the race, and then marks the race complete with the end time set to
        /// now. Afterwards it refreshes round and event completion and queues cloud uploads.
        /// </summary>
        public static void StartFinishEmptyRace(long raceLID)
        {
            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return;
            }

            if (race.IsComplete == true)
            {
                return;
            }

            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(race.LID);

            if (raceEntries.Count > 0)
            {
                return;
            }

            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            if (round == null)
            {
                return;
            }

            #region Set Race Class Settings

            // Sync Race Information with Settings

            race.StartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            // Race Timeline Record
            ScoringEngineGlobal.DataManager.CreateRaceTimelineRecord(race.LID, FlagType.Green, null, null, race.StartMicrosecondsUTC.Value);

            // Get settings for race

            race.SplitCount = ScoringEngineGlobal.DecoderManager.SplitCount;
            // Split, sector and segment counts come from the global decoder manager at this
            // moment, not from stored settings.
            race.SectorCount = ScoringEngineGlobal.DecoderManager.SectorCount;
            race.SegmentCount = ScoringEngineGlobal.DecoderManager.SegmentCount;

            // The class setting is used without a null check. The lookups below read its LID.
            var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(round.EventLID, race.RaceClassLID);

            EventRaceClassMainSetting eventRaceClassMainSetting = null;

            if (race.MainLetter != null)
            {
                eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(eventRaceClassSetting.LID, race.MainLetter);
            }

            // If a race has both a letter and a ladder fraction, the ladder lookup runs second and
            // its setting is the one kept.
            if (race.MainLadderFraction != null)
            {
                eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLadderFraction(eventRaceClassSetting.LID, race.MainLadderFraction.Value);
            }

            // Race Class Settings
            race.LapMode = eventRaceClassSetting.LapMode;
            race.MinimumLapTimeSeconds = eventRaceClassSetting.MinimumLapTimeSeconds;
            race.MaximumLapTimeSeconds = eventRaceClassSetting.MaximumLapTimeSeconds;

            race.HeadsUpFirstLapType = eventRaceClassSetting.HeadsUpFirstLapType;
            race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            race.IsHeadsUpHoleShotTimeCalculated = eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;

            race.IsClockPausedUnderCaution = eventRaceClassSetting.IsClockPausedUnderCaution;
            race.IsPassingAllowedDuringYellowFlag = eventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
            race.IsPassingAllowedDuringRedFlag = eventRaceClassSetting.IsPassingAllowedDuringRedFlag;

            race.IsStaggeredStartFirstLapAllowedInStatistics = eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            race.IsHeadsUpFirstLapAllowedInStatistics = eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
            race.IsCautionLapsAllowedInStatistics = eventRaceClassSetting.IsCautionLapsAllowedInStatistics;

            race.IsAutoCompleteEnabled = eventRaceClassSetting.IsAutoCompleteEnabled;
            race.IsAutoIsDidNotStart = eventRaceClassSetting.IsAutoIsDidNotStart;
            race.IsAutoIsDidNotFinish = eventRaceClassSetting.IsAutoIsDidNotFinish;

            // The per-round-type settings copied below are lap limits, late laps, sorting, start
            // type and length. Round types outside these six leave those race fields unchanged.
            switch (round.Type)
            {
                case RoundType.Practice:
                    race.IsLapLimit = eventRaceClassSetting.IsPracticeLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.PracticeLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes;

                    // The "using finish" choice is resolved now and only the chosen type is stored
                    // in RaceClassSortingType and SortingType. The race's own IsUsingFinishSorting
                    // flags are not set here.
                    race.RaceClassSortingType = eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting ? eventRaceClassSetting.PracticeFinishRaceClassSortingType : eventRaceClassSetting.PracticeRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsPracticeUsingFinishSorting ? eventRaceClassSetting.PracticeFinishSortingType : eventRaceClassSetting.PracticeSortingType;

                    race.StartType = eventRaceClassSetting.PracticeStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsPracticeForcedStart;

                    race.LengthType = eventRaceClassSetting.PracticeLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed;
                    race.LengthSeconds = eventRaceClassSetting.PracticeLengthSeconds;
                    race.LengthLaps = eventRaceClassSetting.PracticeLengthLaps;

                    break;
                case RoundType.Seeding:
                    race.IsLapLimit = eventRaceClassSetting.IsSeedingLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.SeedingLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes;

                    race.RaceClassSortingType = eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting ? eventRaceClassSetting.SeedingFinishRaceClassSortingType : eventRaceClassSetting.SeedingRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsSeedingUsingFinishSorting ? eventRaceClassSetting.SeedingFinishSortingType : eventRaceClassSetting.SeedingSortingType;

                    race.StartType = eventRaceClassSetting.SeedingStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsSeedingForcedStart;

                    race.LengthType = eventRaceClassSetting.SeedingLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed;
                    race.LengthSeconds = eventRaceClassSetting.SeedingLengthSeconds;
                    race.LengthLaps = eventRaceClassSetting.SeedingLengthLaps;

                    break;
                case RoundType.Qualifying:
                    race.IsLapLimit = eventRaceClassSetting.IsQualifyingLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.QualifyingLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes;

                    race.RaceClassSortingType = eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting ? eventRaceClassSetting.QualifyingFinishRaceClassSortingType : eventRaceClassSetting.QualifyingRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsQualifyingUsingFinishSorting ? eventRaceClassSetting.QualifyingFinishSortingType : eventRaceClassSetting.QualifyingSortingType;

                    race.StartType = eventRaceClassSetting.QualifyingStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsQualifyingForcedStart;

                    race.LengthType = eventRaceClassSetting.QualifyingLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed;
                    race.LengthSeconds = eventRaceClassSetting.QualifyingLengthSeconds;
                    race.LengthLaps = eventRaceClassSetting.QualifyingLengthLaps;

                    break;
                case RoundType.SuperPole:
                    race.IsLapLimit = eventRaceClassSetting.IsSuperPoleLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.SuperPoleLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes;

                    race.RaceClassSortingType = eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting ? eventRaceClassSetting.SuperPoleFinishRaceClassSortingType : eventRaceClassSetting.SuperPoleRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsSuperPoleUsingFinishSorting ? eventRaceClassSetting.SuperPoleFinishSortingType : eventRaceClassSetting.SuperPoleSortingType;

                    race.StartType = eventRaceClassSetting.SuperPoleStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsSuperPoleForcedStart;

                    race.LengthType = eventRaceClassSetting.SuperPoleLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed;
                    race.LengthSeconds = eventRaceClassSetting.SuperPoleLengthSeconds;
                    race.LengthLaps = eventRaceClassSetting.SuperPoleLengthLaps;

                    break;
                case RoundType.LastChanceQualifier:
                    race.IsLapLimit = eventRaceClassSetting.IsLastChanceQualifierLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.LastChanceQualifierLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes;

                    race.RaceClassSortingType = eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting ? eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType : eventRaceClassSetting.LastChanceQualifierRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting ? eventRaceClassSetting.LastChanceQualifierFinishSortingType : eventRaceClassSetting.LastChanceQualifierSortingType;

                    race.StartType = eventRaceClassSetting.LastChanceQualifierStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsLastChanceQualifierForcedStart;

                    race.LengthType = eventRaceClassSetting.LastChanceQualifierLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed;
                    race.LengthSeconds = eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                    race.LengthLaps = eventRaceClassSetting.LastChanceQualifierLengthLaps;

                    break;
                case RoundType.Main:
                    race.IsLapLimit = eventRaceClassSetting.IsMainLapLimit;
                    race.LapLimitCount = eventRaceClassSetting.MainLapLimitCount;
                    race.IsAllowLapsAfterTimeExpires = eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires;
                    race.AllowLapsAfterTimeExpiresCount = eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount;
                    race.IsFinalLapAfterLeaderFinishes = eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes;

                    race.RaceClassSortingType = eventRaceClassSetting.IsMainUsingFinishRaceClassSorting ? eventRaceClassSetting.MainFinishRaceClassSortingType : eventRaceClassSetting.MainRaceClassSortingType;
                    race.SortingType = eventRaceClassSetting.IsMainUsingFinishSorting ? eventRaceClassSetting.MainFinishSortingType : eventRaceClassSetting.MainSortingType;

                    race.StartType = eventRaceClassSetting.MainStartType;
                    race.IsForcedStart = eventRaceClassSetting.IsMainForcedStart;

                    race.LengthType = eventRaceClassSetting.MainLengthType;
                    race.IsMultipleTranspondersAllowed = eventRaceClassSetting.IsMainMultipleTranspondersAllowed;

                    // A main race takes its length from the per-main setting when that setting
                    // exists and has a value. Otherwise the class's default main length is used.
                    race.LengthSeconds = eventRaceClassMainSetting?.MainLengthSeconds ?? eventRaceClassSetting.MainDefaultMainLengthSeconds;
                    race.LengthLaps = eventRaceClassMainSetting?.MainLengthLaps ?? eventRaceClassSetting.MainDefaultMainLengthLaps;

                    break;
            }

            race.SplitEnforcementType = eventRaceClassSetting.SplitEnforcementType;
            race.IsOnlyCountSectorsAfterHoleshot = eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot;

            // Joker Lane
            race.IsJokerLaneCountedImmediately = eventRaceClassSetting.IsJokerLaneCountedImmediately;
            race.JokerLaneMaximumCountsPerLap = eventRaceClassSetting.JokerLaneMaximumCountsPerLap;
            race.JokerLaneMinimumLapTimeSeconds = eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds;
            race.IsInvalidAfterJokerLane = eventRaceClassSetting.IsInvalidAfterJokerLane;
            race.InvalidAfterJokerLaneCount = eventRaceClassSetting.InvalidAfterJokerLaneCount;
            race.AllowJokerLaneLapAsFastestLap = eventRaceClassSetting.AllowJokerLaneLapAsFastestLap;

            // Pit
            race.PitLaneMinimumTimeSeconds = eventRaceClassSetting.PitLaneMinimumTimeSeconds;
            race.PitLaneFinishLineTimeoutSeconds = eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds;

            // Speed Trap
            race.IsSpeedTrapMaximumEnabled = eventRaceClassSetting.IsSpeedTrapMaximumEnabled;
            race.SpeedTrapMaximumSpeedKPH = eventRaceClassSetting.SpeedTrapMaximumSpeedKPH;

            // GPS Speed
            race.IsGPSSpeedDisqualifyEnabled = eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled;
            race.GPSSpeedDisqualifyKPH = eventRaceClassSetting.GPSSpeedDisqualifyKPH;

            // Start and end are both stamped at the current time, so the empty race completes
            // immediately with an almost zero duration.
            race.EndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
            race.IsComplete = true;

            ScoringEngineGlobal.DataManager.UpdateRace(race);

            // Round completion is recomputed first, then event completion, and the selected
            // event's IsComplete is updated in memory from the result.
            RoundHelper.UpdateRoundCheckIsComplete(race.RoundLID);
            ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

            #endregion

            // The race result is always queued for the cloud. The multi-main result is queued only
            // for letter mains with more than one leg. Qualifying rounds also queue the top
            // qualifying list of the currently selected round.
            CloudHelper.QueueRaceResult(race.LID);

            if (race.MultiMainCount > 1 && race.MainLetter != null)
            {
                CloudHelper.QueueMultiMainResult(race.LID);
            }

            if (round.Type == RoundType.Qualifying)
            {
                CloudHelper.QueueTopQualifyingList(ScoringEngineGlobal.SelectedRound.LID);
            }
        }

        /// <summary>
        /// After a yes/no confirmation, removes all recorded results of a race and resets the race
        /// and its entries to their unrun state. Answering no returns with no changes.
        /// </summary>
        public static void ClearRaceOfRaceResults(Race race)
        {
            string adjustmentWarning = string.Empty;

            // Adjustments are not deleted by this method, unlike DeleteRaceEntryFromRace, so the
            // prompt says so when the race has any.
            if (ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceLID(race.LID).ToList().Count > 0)
            {
                adjustmentWarning = "  Adjustments will not be removed.";
            }

            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Clear Results", $"Are you sure you'd like to clear the race results?{adjustmentWarning}") == false)
            {
                return;
            }

            // The entries themselves are kept. Their transponders, laps, sectors, segments, pit
            // stops, speed traps and joker lanes are bulk-deleted, along with the race's timeline
            // records and split settings.
            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(race.LID);

            var raceTransponder = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceTransponders(raceTransponder);

            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceLaps(raceLaps);

            var raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSectors(raceSectors);

            var raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSegments(raceSegments);

            var racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRacePitStops(racePitStops);

            var raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSpeedTraps(raceSpeedTraps);

            var raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteRaceJokerLanes(raceJokerLanes);

            var raceTimelineRecords = ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(race.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceTimelineRecords(raceTimelineRecords);

            var raceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(race.LID);

            ScoringEngineGlobal.DataManager.BulkDeleteRaceSplitSettings(raceSplitSettings);

            // The entries and the race are reset through one context and committed by a single
            // SaveChanges.
            using (var transactionDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                ClearRaceEntriesOfRaceResults(raceEntries, transactionDbContext);

                ClearRace(race, transactionDbContext);

                transactionDbContext.SaveChanges();
            }

            // After the reset, round and event completion are recomputed, points for the race are
            // updated, and listeners of the round and race change event are notified.
            RoundHelper.UpdateRoundCheckIsComplete(race.RoundLID);
            ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
            PointsHelper.UpdateRace(race.LID);
            ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
        }

        /// <summary>
        /// Returns a race to its unrun state by clearing its completion and official status, every
        /// setting copied at start, the sorting choices and the start, caution and end times.
        /// IsStartPreTriggered is set to false rather than null. The optional context is passed on
        /// to UpdateRace.
        /// </summary>
        public static void ClearRace(Race race, ScoringEngineDbContext transactionDbContext = null)
        {
            race.IsComplete = false;
            race.IsOfficial = false;
            race.OfficialUTCDateTime = null;
            race.OfficialSignature = null;

            race.SplitCount = null;
            race.SectorCount = null;
            race.SegmentCount = null;

            race.LapMode = null;
            race.MinimumLapTimeSeconds = null;
            race.MaximumLapTimeSeconds = null;

            race.HeadsUpFirstLapType = null;
            race.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = null;
            race.IsHeadsUpHoleShotTimeCalculated = null;

            race.IsClockPausedUnderCaution = null;
            race.IsPassingAllowedDuringYellowFlag = null;
            race.IsPassingAllowedDuringRedFlag = null;

            race.IsStaggeredStartFirstLapAllowedInStatistics = null;
            race.IsHeadsUpFirstLapAllowedInStatistics = null;
            race.IsCautionLapsAllowedInStatistics = null;
            race.IsAutoCompleteEnabled = null;
            race.IsAutoIsDidNotStart = null;
            race.IsAutoIsDidNotFinish = null;

            race.IsLapLimit = null;
            race.LapLimitCount = null;
            race.IsAllowLapsAfterTimeExpires = null;
            race.AllowLapsAfterTimeExpiresCount = null;
            race.IsFinalLapAfterLeaderFinishes = null;

            // Splits
            race.SplitEnforcementType = null;
            race.IsOnlyCountSectorsAfterHoleshot = null;

            // Joker Lane
            race.IsJokerLaneCountedImmediately = null;
            race.JokerLaneMaximumCountsPerLap = null;
            race.JokerLaneMinimumLapTimeSeconds = null;
            race.IsInvalidAfterJokerLane = null;
            race.InvalidAfterJokerLaneCount = null;
            race.AllowJokerLaneLapAsFastestLap = null;

            // Pit Lane
            race.PitLaneMinimumTimeSeconds = null;
            race.PitLaneFinishLineTimeoutSeconds = null;

            // Speed Trap
            race.IsSpeedTrapMaximumEnabled = null;
            race.SpeedTrapMaximumSpeedKPH = null;

            // GPS Speed
            race.IsGPSSpeedDisqualifyEnabled = null;
            race.GPSSpeedDisqualifyKPH = null;

            race.RaceClassSortingType = null;
            race.IsUsingFinishRaceClassSorting = null;
            race.FinishRaceClassSortingType = null;

            race.SortingType = null;
            race.IsUsingFinishSorting = null;
            race.FinishSortingType = null;

            race.StartType = null;
            race.IsForcedStart = null;

            race.LengthType = null;
            race.IsMultipleTranspondersAllowed = null;
            race.LengthSeconds = null;
            race.LengthLaps = null;

            race.IsStartPreTriggered = false;
            race.StartMicrosecondsUTC = null;
            race.CautionMicroseconds = null;
            race.EndMicrosecondsUTC = null;
            race.ResultsLastUpdatedDateTimeUTC = null;

            ScoringEngineGlobal.DataManager.UpdateRace(race, transactionDbContext);
        }

        /// <summary>
        /// Clears each entry through ClearRaceEntryOfRaceResults, passing the same optional context
        /// on to every update.
        /// </summary>
        public static void ClearRaceEntriesOfRaceResults(List<RaceEntry> raceEntries, ScoringEngineDbContext transactionDbContext = null)
        {
            foreach (var raceEntry in raceEntries)
            {
                ClearRaceEntryOfRaceResults(raceEntry, transactionDbContext);
            }
        }

        /// <summary>
        /// Resets the same result fields as ClearRaceEntryOfRaceResults and also clears Points. It
        /// only changes the object in memory; nothing is written to the database.
        /// </summary>
        public static void ClearRaceEntryOfRaceResultsInMemory(RaceEntry raceEntry)
        {
            raceEntry.IsStaggeredStartForced = false;
            raceEntry.StaggeredStartLapType = null;
            raceEntry.StaggeredStartMicrosecondsUTC = null;
            raceEntry.DragRaceStartMicrosecondsUTC = null;

            raceEntry.FinalPositionOverall = null;
            raceEntry.FinalPositionInClass = null;

            raceEntry.DialInTime = null;
            raceEntry.ReactionTime = null;
            raceEntry.SixtyFootTime = null;
            raceEntry.MidElapsedTime = null;
            raceEntry.FinalElapsedTime = null;

            raceEntry.HoleShotTime = null;

            raceEntry.CompletedLaps = 0;

            raceEntry.CurrentSectorNumber = 0;
            raceEntry.SectorTimeSinceLastLap = 0;
            raceEntry.CurrentSplitNumber = 0;
            raceEntry.SplitTimeSinceLastLap = 0;

            raceEntry.CompletedTime = 0;

            raceEntry.FastestLap = null;
            raceEntry.SecondFastestLap = null;
            raceEntry.ThirdFastestLap = null;

            raceEntry.AverageLap = null;
            raceEntry.Top5Average = null;
            raceEntry.Top10Average = null;
            raceEntry.Top15Average = null;

            raceEntry.Top2Consecutive = null;
            raceEntry.Top3Consecutive = null;
            raceEntry.StandardDeviation = null;
            raceEntry.ConsistencyPercent = null;

            raceEntry.JokerLanePassedCount = 0;

            raceEntry.FastestSpeedTrapKPH = null;
            raceEntry.FastestRaceLineKPH = null;

            raceEntry.LastVoltage = null;
            raceEntry.LastTemperatureCelcius = null;

            raceEntry.Points = null;
        }

        /// <summary>
        /// Resets an entry's start, position, timing, lap count, sector, split, statistic, joker,
        /// speed and telemetry fields, then writes it through UpdateRaceEntry with the optional
        /// context. Points are left unchanged here, unlike the in-memory variant.
        /// </summary>
        public static void ClearRaceEntryOfRaceResults(RaceEntry raceEntry, ScoringEngineDbContext transactionDbContext = null)
        {
            raceEntry.IsStaggeredStartForced = false;
            raceEntry.StaggeredStartLapType = null;
            raceEntry.StaggeredStartMicrosecondsUTC = null;
            raceEntry.DragRaceStartMicrosecondsUTC = null;

            raceEntry.FinalPositionOverall = null;
            raceEntry.FinalPositionInClass = null;

            raceEntry.DialInTime = null;
            raceEntry.ReactionTime = null;
            raceEntry.SixtyFootTime = null;
            raceEntry.MidElapsedTime = null;
            raceEntry.FinalElapsedTime = null;

            raceEntry.HoleShotTime = null;

            raceEntry.CompletedLaps = 0;

            raceEntry.CurrentSectorNumber = 0;
            raceEntry.SectorTimeSinceLastLap = 0;
            raceEntry.CurrentSplitNumber = 0;
            raceEntry.SplitTimeSinceLastLap = 0;

            raceEntry.CompletedTime = 0;

            raceEntry.FastestLap = null;
            raceEntry.SecondFastestLap = null;
            raceEntry.ThirdFastestLap = null;

            raceEntry.AverageLap = null;
            raceEntry.Top5Average = null;
            raceEntry.Top10Average = null;
            raceEntry.Top15Average = null;

            raceEntry.Top2Consecutive = null;
            raceEntry.Top3Consecutive = null;
            raceEntry.StandardDeviation = null;
            raceEntry.ConsistencyPercent = null;

            raceEntry.JokerLanePassedCount = 0;

            raceEntry.FastestSpeedTrapKPH = null;
            raceEntry.FastestRaceLineKPH = null;

            raceEntry.LastVoltage = null;
            raceEntry.LastTemperatureCelcius = null;

            ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, transactionDbContext);
        }

        /// <summary>
        /// Loads a race's round, event and entries in order-number order and builds an editor view
        /// model per entry. If the race, round or event is missing, or the race has no entries, it
        /// returns an empty list, never null.
        /// </summary>
        public static List<EditorRaceEntryViewModel> GetEditorRaceEntryViewModelsFromRace(long raceLID)
        {
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels = new List<EditorRaceEntryViewModel>();

            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return editorRaceEntryViewModels;
            }

            var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);

            if (round == null)
            {
                return editorRaceEntryViewModels;
            }

            var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);

            if (trackEvent == null)
            {
                return editorRaceEntryViewModels;
            }

            var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceLID);

            if (raceEntries.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            return GetEditorRaceEntryViewModelsFromRace(race, round, trackEvent, raceEntries);
        }

        /// <summary>
        /// Builds editor view models from preloaded race data. Every related table is bulk-loaded
        /// once for all entries and then matched to each entry in memory. If any lookup table comes
        /// back empty, the method returns an empty list. Finally the list is reordered by the
        /// race's class sorting type.
        /// </summary>
        public static List<EditorRaceEntryViewModel> GetEditorRaceEntryViewModelsFromRace(Race race, Round round, Event trackEvent, List<RaceEntry> raceEntries)
        {
            List<EditorRaceEntryViewModel> editorRaceEntryViewModels = new List<EditorRaceEntryViewModel>();

            if (race == null)
            {
                return editorRaceEntryViewModels;
            }

            if (round == null)
            {
                return editorRaceEntryViewModels;
            }

            if (trackEvent == null)
            {
                return editorRaceEntryViewModels;
            }

            if (raceEntries.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByRaceLID(race.LID);

            if (eventRegistrations.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());

            if (drivers.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());

            if (raceClasses.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(trackEvent.LID);

            if (eventRaceClassSettings.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());

            if (driverRaceClassCarInformations.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());

            if (driverProfiles.Count == 0)
            {
                return editorRaceEntryViewModels;
            }

            // Number colors are loaded only when the event uses them. Otherwise the empty list
            // makes every numberColor below null.
            var numberColors = trackEvent.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(round.EventLID) : new List<EventNumberColor>();

            var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(trackEvent.LID);
            var fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();

            var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            var raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

            // An entry is skipped when its registration, driver, race class, class setting, car
            // information or driver profile can't be found. Number color, frequency and country
            // may be null and don't cause a skip.
            foreach (var raceEntry in raceEntries)
            {
                var eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();

                if (eventRegistration == null)
                {
                    continue;
                }

                var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                if (driver == null)
                {
                    continue;
                }

                var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();

                if (raceClass == null)
                {
                    continue;
                }

                var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                if (eventRaceClassSetting == null)
                {
                    continue;
                }

                var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                if (driverRaceClassCarInformation == null)
                {
                    continue;
                }

                var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                if (driverProfile == null)
                {
                    continue;
                }

                var numberColor = numberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();

                var fpvFrequency = eventFPVFrequencies.Where(x => x.Frequency == raceEntry.VideoFrequency).FirstOrDefault();

                var country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();

                // The transponders, laps and other per-entry lists are filtered from the bulk
                // lists, so each view model gets only its own records.
                var entryRaceTransponders = raceTransponders.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRaceLaps = raceLaps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRaceSectors = raceSectors.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRaceSegments = raceSegments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRacePitStops = racePitStops.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRaceSpeedTraps = raceSpeedTraps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryRaceJokerLanes = raceJokerLanes.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                var entryAdjustments = raceAdjustments.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();

                EditorRaceEntryViewModel editorRaceEntryViewModel = new EditorRaceEntryViewModel(
                    null,
                    driver,
                    raceClass,
                    eventRaceClassSetting,
                    eventRegistration,
                    country,
                    raceEntry,
                    numberColor,
                    fpvFrequency,
                    entryRaceTransponders,
                    entryRaceLaps,
                    entryRaceSectors,
                    entryRaceSegments,
                    entryRacePitStops,
                    entryRaceSpeedTraps,
                    entryRaceJokerLanes,
                    entryAdjustments
                );

                editorRaceEntryViewModels.Add(editorRaceEntryViewModel);
            }

            // The list is reordered only when the applicable class sorting type, finish or normal
            // per the race's flag, is set. LINQ orders null positions before any value, so entries
            // without a position come first.
            if (race.IsUsingFinishRaceClassSorting.GetValueOrDefault() ? race.FinishRaceClassSortingType != null : race.RaceClassSortingType != null)
            {
                switch ((race.IsUsingFinishRaceClassSorting ?? false) ? race.FinishRaceClassSortingType : race.RaceClassSortingType)
                {
                    case RaceClassSortingType.Overall:
                        editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.FinalPositionOverall).ToList();
                        break;
                    case RaceClassSortingType.InClass:
                        editorRaceEntryViewModels = editorRaceEntryViewModels.OrderBy(x => x.FinalPositionInClass).ToList();
                        break;
                    default:
                        break;
                }
            }

            return editorRaceEntryViewModels;
        }

        /// <summary>
        /// Stamps the race's results-last-updated time with the given UTC time, or with the current
        /// UTC time when none is given, and saves it. A missing race returns without changes.
        /// </summary>
        public static void UpdateRaceResultsLastUpdatedDateTimeUTC(long raceLID, DateTime? dateTimeUTC = null)
        {
            var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);

            if (race == null)
            {
                return;
            }

            race.ResultsLastUpdatedDateTimeUTC = dateTimeUTC ?? DateTime.UtcNow;

            ScoringEngineGlobal.DataManager.UpdateRace(race);
        }

        /// <summary>
        /// Returns the floor of the base-2 logarithm by halving with integer division. For example,
        /// 1 gives 0, 8 gives 3, and 12 also gives 3 (12, 6, 3, 1). For 0 or negative input the
        /// loop doesn't run, so the result is 0.
        /// </summary>
        private static long WhatPowerOfTwoIsNumber(long number)
        {
            long result = 0;
            while (number / 2 >= 1)
            {
                number /= 2;
                result++;
            }
            return result;
        }
    }
}
