/*
 * Turns registrations into empty race slots (SeedingRaceViewModel instances) for a new round. Each
 * slot carries a race class, a race type, a letter or ladder position, a race number and a driver
 * count. The per-class path reads class settings and main settings through
 * ScoringEngineGlobal.DataManager and counts each class's registrations. It then dispatches on
 * round type, and for main events on the class's MainType, to a heat, letter-main, ladder-main or
 * bracket builder. The combined path instead puts every registration into one race filed under a
 * single class. The builders open with guards that return an empty list when there are no
 * registrations, and most also return one on null inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        //Generates SeedingRaceViewModels for each RaceClass based on the EventRegistrations and the RaceClassSettings
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesPerClass
        (ScheduleSeedingViewModel scheduleSeedingViewModel, HeatSeedingType heatSeedingType, List<EventRegistration> eventRegistrations,
         long eventLID, RoundType newRoundType)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            // The loop follows the order in which this lookup returns class settings, so that
            // order decides the class order of the returned races. Main settings are loaded once
            // for the whole event and narrowed per class below.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);
            // Classes come from the settings, not from the registrations. A class with
            // registrations but no setting gets no races, and a class with a setting but no
            // registrations reaches the builders with a count of zero.
            foreach (long raceClassLID in eventRaceClassSettings.Select(x => x.RaceClassLID).Distinct().ToList())
            {
                // If several settings share a class LID, only the first in lookup order is used,
                // both for the main type and for selecting that class's main settings.
                EventRaceClassSetting eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == raceClassLID).First();
                List<EventRaceClassMainSetting> eventRaceClassMainSettingsByEventRaceClassSettingLID = eventRaceClassMainSettings.Where(x => x.EventRaceClassSettingLID == eventRaceClassSetting.LID).ToList();

                // Only registrations of the current class are counted, and the builders receive
                // just this number, not the registrations themselves.
                int eventRegistrationsCount = eventRegistrations.Where(x => x.RaceClassLID == raceClassLID).ToList().Count;
                // Round types not listed in this switch add nothing for the class, and the loop
                // moves on to the next class.
                switch (newRoundType)
                {
                    case RoundType.Practice:
                    case RoundType.Qualifying:
                    case RoundType.Super_Pole:
                    case RoundType.Last_Chance_Qualifier:
                    case RoundType.Seeding:
                        List<SeedingRaceViewModel> SeedingRaceViewModelsRacesPerClassForRaceClassHeatRound = [];
                        // FENNELIX ranking seeding builds its races elsewhere and does not use the
                        // registration count or round type passed here.
                        if (heatSeedingType == HeatSeedingType.FENNELIX_Ranking_Position)
                        {
                            SeedingRaceViewModelsRacesPerClassForRaceClassHeatRound = FENNELIXHelper.GenerateSeedingRaceViewModelsRacesPerClassForRaceClassHeatRoundForFENNELIXDriverRanking
                                    (scheduleSeedingViewModel, raceClassLID);
                        }
                        else
                        {
                            SeedingRaceViewModelsRacesPerClassForRaceClassHeatRound = GenerateSeedingRaceViewModelsRacesPerClassForRaceClassHeatRound
                                   (scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRegistrationsCount, newRoundType);
                        }
                        // Each class's races are appended as one block, so races of a class stay
                        // together. Race numbers from the builders in this file restart at 1 for
                        // every class.
                        SeedingRaceViewModels.AddRange(SeedingRaceViewModelsRacesPerClassForRaceClassHeatRound);
                        break;

                    case RoundType.Main_Event:
                        // A MainType other than Bracket, Letter or Ladder matches no case and adds
                        // no races for the class.
                        switch (eventRaceClassSetting.MainType)
                        {
                            case MainType.Bracket:
                                List<SeedingRaceViewModel> SeedingRaceViewModelsRacesPerClassForRaceClassBracketMain = new List<SeedingRaceViewModel>();
                                // A separate BracketHelper builder is selected when the running
                                // edition is GARRITIX_Scoring_Timing; both builders receive the
                                // same arguments.
                                if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.GARRITIX_Scoring_Timing)
                                {
                                    SeedingRaceViewModelsRacesPerClassForRaceClassBracketMain = BracketHelper.GenerateSeedingRaceViewModelsRacesForRaceClassBracketMainForGARRITIX
                                     (scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRegistrationsCount);
                                }
                                else //Normal/LapMonitor
                                {
                                    SeedingRaceViewModelsRacesPerClassForRaceClassBracketMain = BracketHelper.GenerateSeedingRaceViewModelsRacesForRaceClassBracketMain
                                     (scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRegistrationsCount);
                                }
                                SeedingRaceViewModels.AddRange(SeedingRaceViewModelsRacesPerClassForRaceClassBracketMain);
                                break;

                            case MainType.Letter:
                                // Letter and ladder builders receive the main settings already
                                // narrowed to this class setting, and each filters them again on
                                // its own criteria.
                                List<SeedingRaceViewModel> SeedingRaceViewModelsRacesPerClassForRaceClassLetterMain = GenerateSeedingRaceViewModelsRacesPerClassForRaceClassLetterMain
                                   (scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRaceClassMainSettingsByEventRaceClassSettingLID, eventRegistrationsCount);
                                SeedingRaceViewModels.AddRange(SeedingRaceViewModelsRacesPerClassForRaceClassLetterMain);
                                break;

                            case MainType.Ladder:
                                List<SeedingRaceViewModel> SeedingRaceViewModelsRacesPerClassForRaceClassLadderMain = GenerateSeedingRaceViewModelsRacesPerClassForRaceClassLadderMain
                                   (scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRaceClassMainSettingsByEventRaceClassSettingLID, eventRegistrationsCount);
                                SeedingRaceViewModels.AddRange(SeedingRaceViewModelsRacesPerClassForRaceClassLadderMain);
                                break;
                        }

                        break;
                }
            }
            return SeedingRaceViewModels;
        }

        #region Heat

        /// <summary>
        /// Splits a class's drivers into as few heats as the round's per-race limit allows. It then
        /// balances them so heat sizes differ by at most one, with any smaller heats placed first.
        /// </summary>
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesPerClassForRaceClassHeatRound
        (ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID, EventRaceClassSetting eventRaceClassSetting, int eventRegistrationsCount, RoundType newRoundType)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = [];

            // An empty class must return here, because the surplus calculation below takes a
            // modulo by the registration count, and a count of zero would throw.
            if (eventRegistrationsCount == 0)
            {
                return SeedingRaceViewModels;
            }

            // The per-race limit comes from the class-setting field that matches the round type;
            // any other round type returns the empty list.
            long maximumDriversInRace = 0;
            switch (newRoundType)
            {
                case RoundType.Practice:
                    maximumDriversInRace = eventRaceClassSetting.PracticeNumberOfDriversPerRace;
                    break;

                case RoundType.Seeding:
                    maximumDriversInRace = eventRaceClassSetting.SeedingNumberOfDriversPerRace;
                    break;

                case RoundType.Qualifying:
                    maximumDriversInRace = eventRaceClassSetting.QualifyingNumberOfDriversPerRace;
                    break;

                case RoundType.Super_Pole:
                    maximumDriversInRace = eventRaceClassSetting.SuperPoleNumberOfDriversPerRace;
                    break;

                case RoundType.Last_Chance_Qualifier:
                    maximumDriversInRace = eventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace;
                    break;

                default:
                    return SeedingRaceViewModels;
            }

            //Total number of heats
            long numberOfHeats = 0;
            // This is ceiling division, and the limit must be positive because a zero makes this
            // long division throw DivideByZeroException. For 10 drivers and a limit of 4, 10 / 4 =
            // 2 with remainder 2, giving 3 heats.
            numberOfHeats = eventRegistrationsCount / maximumDriversInRace;
            if (eventRegistrationsCount % maximumDriversInRace > 0)
            {
                numberOfHeats++;
            }

            //Biggest number of drivers in a heat
            long averageDriversInHeat = 0;
            if (numberOfHeats > 0)
            {
                // Gives the largest heat size, rounded up: ceil(10 / 3.0) = 4. With a non-zero
                // count and a positive limit, numberOfHeats is at least 1.
                averageDriversInHeat = (long)Math.Ceiling(eventRegistrationsCount / (double)numberOfHeats);
            }

            //Total number of seats in all heats minus a subtraction modulo of the number of drivers
            long biggerHeatsCountOffset = ((numberOfHeats * averageDriversInHeat) % eventRegistrationsCount);

            // biggerHeatsCountOffset counts the surplus seats created by rounding up. Three heats
            // of 4 give 12 seats for 10 drivers, and 12 % 10 = 2. The seats never reach twice the
            // driver count, so the modulo equals that surplus. The first 2 heats therefore drop to
            // 3 drivers, giving 3, 3 and 4, which sum back to 10.
            for (int heatNumber = 0; heatNumber < numberOfHeats; heatNumber++)
            {
                //The default number of drivers in a heat
                long numberOfDriversInCurrentRace = averageDriversInHeat;
                //This is here to reduce the number of drivers in the first heats to make up for the extra drivers added from the averageDriversInHeat being rounded up
                if (biggerHeatsCountOffset > 0)
                {
                    numberOfDriversInCurrentRace--;
                    biggerHeatsCountOffset--;
                }

                // Heats carry no letter or ladder data. The last two arguments are the 1-based
                // heat number and that heat's driver count.
                SeedingRaceViewModel newSeedingRaceViewModel = new
                (scheduleSeedingViewModel,
                null, null, null,
                raceClassLID, RaceType.HEAT, null, null, null, null,
                null, null, null, null, null, null, null, null, null,
                heatNumber + 1, numberOfDriversInCurrentRace);
                SeedingRaceViewModels.Add(newSeedingRaceViewModel);
            }
            return SeedingRaceViewModels;
        }

        #endregion Heat

        #region Main

        /// <summary>
        /// Fills the class's letter mains alphabetically from its per-letter settings, stopping at
        /// the first letter with no setting. Any leftover drivers go into further mains of
        /// MainDefaultNumberOfDrivers each, continuing both the letters and the main numbers.
        /// </summary>
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesPerClassForRaceClassLetterMain(ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID, EventRaceClassSetting eventRaceClassSetting, List<EventRaceClassMainSetting> eventRaceClassMainSettings, int eventRegistrationsCount)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            if (scheduleSeedingViewModel == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRaceClassSetting == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRaceClassMainSettings == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrationsCount == 0)
            {
                return SeedingRaceViewModels;
            }

            // Only this class setting's entries that have a letter take part. If one letter has
            // several settings, FirstOrDefault below takes the first.
            eventRaceClassMainSettings = eventRaceClassMainSettings.Where(x => x.EventRaceClassSettingLID == eventRaceClassSetting.LID && x.Letter != null).ToList();

            string nextMainLetter = "A";
            long remainingDriversToFill = eventRegistrationsCount;
            long numberOfMainsInRaceClass = 0;

            //Checks if the drivers exceed the custom settings
            while (remainingDriversToFill > 0)
            {
                // Lookup is by exact letter string, so a gap in the configured letters ends the
                // custom phase. With settings for A and C only, the phase stops at B and C's
                // setting is never used.
                EventRaceClassMainSetting eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == nextMainLetter).FirstOrDefault();

                //If no custom settings available use default settings to separate the extra drivers
                if (eventRaceClassMainSetting == null)
                {
                    break;
                }

                //If the number of drivers for the main does not exceed the remaining drivers to fill
                long numberOfDriversInCurrentMain = eventRaceClassMainSetting.NumberOfDrivers;
                // A main is capped at the drivers still unplaced, so the last custom main can be
                // partly filled. For example, 20 drivers with A = 10 and B = 8 give A 10 and B 8,
                // leaving 2.
                if (eventRaceClassMainSetting.NumberOfDrivers > remainingDriversToFill)
                {
                    numberOfDriversInCurrentMain = remainingDriversToFill;
                }

                remainingDriversToFill -= numberOfDriversInCurrentMain;
                numberOfMainsInRaceClass++;

                SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                null, null, null, raceClassLID, RaceType.MAIN, nextMainLetter, null, null, null,
                null, null, null, null, null, null, null, null, null,
                numberOfMainsInRaceClass, numberOfDriversInCurrentMain
                ));

                // The letter advances after every custom main, so the default phase below starts
                // at the first letter that had no setting.
                nextMainLetter = RaceHelper.GetNextMainLetterAlphabetically(nextMainLetter);
            }

            //Finds the number of mains exceeding the letter settings
            //only necessary if the remainingDriversToFill are still bigger than 0

            //Total number of letters
            long numberOfMains = 0;
            // Ceiling division over the default main size. It runs even when no drivers remain, so
            // MainDefaultNumberOfDrivers must be non-zero for every letter-main class. With
            // nothing remaining, numberOfMains is 0 and the loop adds nothing.
            numberOfMains = remainingDriversToFill / eventRaceClassSetting.MainDefaultNumberOfDrivers;
            if (remainingDriversToFill % eventRaceClassSetting.MainDefaultNumberOfDrivers > 0)
            {
                numberOfMains++;
            }

            //Splits the remaining drivers by placing each driver starting from A to Z
            for (int i = 0; i < numberOfMains; i++)
            {
                // Default mains fill from the first one, so only the last main can be short.
                // Continuing the example with a default of 10, the 2 leftover drivers form one
                // main C of 2. With no custom settings, 25 drivers give A 10, B 10 and C 5.
                long numberOfDriversInMain = eventRaceClassSetting.MainDefaultNumberOfDrivers;
                if (numberOfDriversInMain > remainingDriversToFill)
                {
                    numberOfDriversInMain = remainingDriversToFill;
                }

                // Main numbers continue after the custom mains, so numbering runs 1, 2, 3 and on
                // across both phases.
                SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                null, null, null, raceClassLID, RaceType.MAIN, nextMainLetter, null, null, null,
                null, null, null, null, null, null, null, null, null,
                numberOfMainsInRaceClass + (i + 1), numberOfDriversInMain
                ));
                nextMainLetter = RaceHelper.GetNextMainLetterAlphabetically(nextMainLetter);
                remainingDriversToFill -= numberOfDriversInMain;
            }

            return SeedingRaceViewModels;
        }

        /// <summary>
        /// Builds ladder mains. Fraction 1 is a single top race, and each later configured fraction
        /// yields a pair of races, odd then even, that share one ladder number. RaceHelper supplies
        /// the next fraction and odd flag after each race. Drivers left once the configured
        /// fractions run out are split into further pairs sized by MainDefaultNumberOfDrivers.
        /// </summary>
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesPerClassForRaceClassLadderMain(ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID, EventRaceClassSetting eventRaceClassSetting, List<EventRaceClassMainSetting> eventRaceClassMainSettings, int eventRegistrationsCount)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            if (scheduleSeedingViewModel == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRaceClassSetting == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRaceClassMainSettings == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrationsCount == 0)
            {
                return SeedingRaceViewModels;
            }

            // Only this class setting's entries that have a ladder fraction are used. Each loop
            // pass looks one up by the current fraction, and the configured phase ends when none
            // matches.
            eventRaceClassMainSettings = eventRaceClassMainSettings.Where(x => x.EventRaceClassSettingLID == eventRaceClassSetting.LID && x.LadderFraction != null).ToList();

            // The walk starts at fraction 1 with the odd flag off, and the top ladder race is
            // created with these values before they change.
            long nextMainLadderFraction = 1;
            bool nextLadderIsOdd = false;

            long remainingDriversToFill = eventRegistrationsCount;
            long numberOfLaddersInRaceClass = 0;

            //Finds the biggest full ladder set for ladder fractions 1 to n-1 =>  For the main ladder always look for available groups of 2 of the max capacity until the capacity exceeds the participants or the fraction is the highest
            while (remainingDriversToFill > 0)
            {
                //If the number of drivers for the main ladder does not exceed the remaining drivers to fill
                EventRaceClassMainSetting eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == nextMainLadderFraction).FirstOrDefault();

                if (eventRaceClassMainSetting == null)
                {
                    break;
                }

                // Fraction 1 is a single race capped at its NumberOfDrivers, after which the state
                // jumps straight to fraction 2, odd. If fraction 1 has no setting, the loop breaks
                // at once and every driver goes to the default phase below.
                if (nextMainLadderFraction == 1)
                {
                    long numberOfDriversInCurrentMainLadder = eventRaceClassMainSetting.NumberOfDrivers;
                    if (eventRaceClassMainSetting.NumberOfDrivers > remainingDriversToFill)
                    {
                        numberOfDriversInCurrentMainLadder = remainingDriversToFill;
                    }

                    remainingDriversToFill -= numberOfDriversInCurrentMainLadder;
                    numberOfLaddersInRaceClass++;

                    SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                    null, null, null, raceClassLID, RaceType.LADDER, null, nextMainLadderFraction, nextLadderIsOdd, null,
                    null, null, null, null, null, null, null, null, null,
                    numberOfLaddersInRaceClass, numberOfDriversInCurrentMainLadder
                    ));

                    nextMainLadderFraction = 2L;
                    nextLadderIsOdd = true;
                }
                else
                {
                    //Is the number of // ladders possible based on the default number of drivers configured by where the maximum number of drivers in a ladder is just less than the remaining drivers to fill
                    long numberOfLadders = (long)Math.Ceiling(remainingDriversToFill / (double)(eventRaceClassMainSetting.NumberOfDrivers * 2));

                    // numberOfLadders serves only as a non-zero check here. If more than two full
                    // races' worth of drivers remain, each race of the pair takes the setting's
                    // NumberOfDrivers. Otherwise the remainder is halved and rounded up, so the
                    // odd race gets any extra driver. With N = 6, 22 remaining gives races of 6
                    // and 6, leaving 10, while 9 remaining gives 5 and 4.
                    long averageDriversInLadder = 0;
                    if (numberOfLadders > 0)
                    {
                        //Enough for 2 Main on the same Ladder
                        if (remainingDriversToFill > eventRaceClassMainSetting.NumberOfDrivers * 2)
                        {
                            averageDriversInLadder = eventRaceClassMainSetting.NumberOfDrivers;
                        }
                        else
                        {
                            averageDriversInLadder = (long)Math.Ceiling(remainingDriversToFill / 2d);
                        }
                    }
                    long defaultNumberOfDriversInOddLadder = averageDriversInLadder;

                    //In the ladder
                    //The exceeding drivers are placed in the ladder when exceeding the limit, from the smallest to the biggest
                    long extraDrivers = 0;
                    extraDrivers = defaultNumberOfDriversInOddLadder;
                    long numberOfDriversInCurrentOddLadder = extraDrivers > remainingDriversToFill ? remainingDriversToFill : extraDrivers;
                    SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                                    null, null, null, raceClassLID, RaceType.LADDER, null, nextMainLadderFraction, nextLadderIsOdd, null,
                                    null, null, null, null, null, null, null, null, null,
                                    numberOfLaddersInRaceClass + 1, numberOfDriversInCurrentOddLadder
                                    ));

                    // The state advances after each race actually created. The next lookup
                    // therefore uses whatever fraction RaceHelper returns after the even race, or
                    // after the odd race when the even race is skipped.
                    RaceHelper.GetNextMainLadderFractionAddIsOdd(nextMainLadderFraction, nextLadderIsOdd, out nextMainLadderFraction, out nextLadderIsOdd);

                    remainingDriversToFill -= numberOfDriversInCurrentOddLadder;

                    //reset
                    extraDrivers = defaultNumberOfDriversInOddLadder;
                    long numberOfDriversInCurrentEvenLadder = extraDrivers > remainingDriversToFill ? remainingDriversToFill : extraDrivers;
                    // The even race is skipped when the odd race used every remaining driver, for
                    // example with 1 driver left. The ladder counter still advances for that lone
                    // odd race.
                    if (numberOfDriversInCurrentEvenLadder != 0)
                    {
                        SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                                        null, null, null, raceClassLID, RaceType.LADDER, null, nextMainLadderFraction, nextLadderIsOdd, null,
                                        null, null, null, null, null, null, null, null, null,
                                        numberOfLaddersInRaceClass + 1, numberOfDriversInCurrentEvenLadder
                                        ));
                        RaceHelper.GetNextMainLadderFractionAddIsOdd(nextMainLadderFraction, nextLadderIsOdd, out nextMainLadderFraction, out nextLadderIsOdd);

                        remainingDriversToFill -= numberOfDriversInCurrentEvenLadder;
                    }

                    // Both races of a pair carry numberOfLaddersInRaceClass + 1 as their number,
                    // and the counter moves on only once per pair. After fraction 1, the pairs are
                    // therefore numbered 2, 3 and so on.
                    numberOfLaddersInRaceClass++;
                }
            }

            //Manage the remaining drivers by separating using the hardcoded default settings
            if (remainingDriversToFill > 0)
            {
                //Finds the biggest full ladder set
                //=> Always look for available groups of 2 of the max capacity until the capacity exceeds the participants or the fraction is the highest
                long numberOfLaddersExceedingSettings = 0;
                // Taking the ceiling of the remainder over two default-sized races gives the
                // number of extra pairs. For example, 25 remaining with a default of 10 gives
                // ceil(25 / 20) = 2 pairs.
                numberOfLaddersExceedingSettings = (long)Math.Ceiling(remainingDriversToFill / (double)(eventRaceClassSetting.MainDefaultNumberOfDrivers * 2));

                long averageDriversInLadderExceedingSettings = 0;
                for (int i = 0; i < numberOfLaddersExceedingSettings; i++)
                {
                    // Pair sizes are recomputed from the current remainder on each pass.
                    // Continuing the example, pass 1 has 25 > 20, so its races take 10 and 10,
                    // leaving 5. Pass 2 halves 5 into 3 and 2, leaving 0.
                    if (numberOfLaddersExceedingSettings > 0)
                    {
                        //Enough for 2 Main on the same Ladder
                        if (remainingDriversToFill > eventRaceClassSetting.MainDefaultNumberOfDrivers * 2)
                        {
                            averageDriversInLadderExceedingSettings = eventRaceClassSetting.MainDefaultNumberOfDrivers;
                        }
                        else
                        {
                            averageDriversInLadderExceedingSettings = (long)Math.Ceiling(remainingDriversToFill / 2d);
                        }
                    }
                    long defaultNumberOfDriversInOddLadder = averageDriversInLadderExceedingSettings;

                    //In the ladder
                    //The exceeding drivers are placed in the ladder when exceeding the limit, from the smallest to the biggest
                    long extraDrivers = defaultNumberOfDriversInOddLadder;
                    long numberOfDriversInCurrentOddLadder = extraDrivers > remainingDriversToFill ? remainingDriversToFill : extraDrivers;

                    // Extra pairs keep the fraction and odd flag where the configured phase left
                    // them. They are numbered from numberOfLaddersInRaceClass + 1 by loop index,
                    // so the counter itself is not advanced here.
                    SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                    null, null, null, raceClassLID, RaceType.LADDER, null, nextMainLadderFraction, nextLadderIsOdd, null,
                    null, null, null, null, null, null, null, null, null,
                    numberOfLaddersInRaceClass + (i + 1), numberOfDriversInCurrentOddLadder
                    ));
                    RaceHelper.GetNextMainLadderFractionAddIsOdd(nextMainLadderFraction, nextLadderIsOdd, out nextMainLadderFraction, out nextLadderIsOdd);
                    remainingDriversToFill -= numberOfDriversInCurrentOddLadder;

                    extraDrivers = defaultNumberOfDriversInOddLadder;
                    long numberOfDriversInCurrentEvenLadder = extraDrivers > remainingDriversToFill ? remainingDriversToFill : extraDrivers;
                    // As in the configured phase, a pair whose odd race took the last drivers gets
                    // no even race; with 1 driver left, the pair is just an odd race of 1.
                    if (numberOfDriversInCurrentEvenLadder != 0)
                    {
                        SeedingRaceViewModels.Add(new SeedingRaceViewModel(scheduleSeedingViewModel,
                                        null, null, null, raceClassLID, RaceType.LADDER, null, nextMainLadderFraction, nextLadderIsOdd, null,
                                        null, null, null, null, null, null, null, null, null,
                                        numberOfLaddersInRaceClass + (i + 1), numberOfDriversInCurrentEvenLadder
                                        ));
                        RaceHelper.GetNextMainLadderFractionAddIsOdd(nextMainLadderFraction, nextLadderIsOdd, out nextMainLadderFraction, out nextLadderIsOdd);

                        remainingDriversToFill -= numberOfDriversInCurrentEvenLadder;
                    }
                }
            }

            return SeedingRaceViewModels;
        }

        #endregion Main

        //Returns 1 race for single race events or other combined race formats
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsSingleRaceWithCombinedClasses
        (ScheduleSeedingViewModel scheduleSeedingViewModel, List<EventRegistration> eventRegistrations,
         long eventLID, RoundType newRoundType)
        {
            if (scheduleSeedingViewModel == null)
            {
                return new List<SeedingRaceViewModel>();
            }

            if (eventRegistrations == null)
            {
                return new List<SeedingRaceViewModel>();
            }

            if (eventRegistrations.Count == 0)
            {
                return new List<SeedingRaceViewModel>();
            }

            // The class setting is looked up for the first registration's class only, and it alone
            // decides the main type of the combined race. Heat-type rounds fetch it too but do not
            // use it.
            EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventLID, eventRegistrations[0].RaceClassLID);

            // Heat-type rounds go to the single-heat builder, and Main_Event dispatches on the
            // setting's MainType. Any other round type, or an unmatched main type, falls through
            // to an empty list.
            switch (newRoundType)
            {
                case RoundType.Practice:
                case RoundType.Qualifying:
                case RoundType.Super_Pole:
                case RoundType.Last_Chance_Qualifier:
                case RoundType.Seeding:
                    return GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassHeatRound
                                (scheduleSeedingViewModel, eventRegistrations);

                case RoundType.Main_Event:
                    switch (eventRaceClassSetting.MainType)
                    {
                        case MainType.Letter:
                            return GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassLetterMain
                                (scheduleSeedingViewModel, eventRegistrations);

                        case MainType.Ladder:
                            return GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassLadderMain
                                (scheduleSeedingViewModel, eventRegistrations);

                        case MainType.Bracket:
                            return GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassBracketMain
                                (scheduleSeedingViewModel, eventRegistrations);
                    }
                    break;
            }
            return new List<SeedingRaceViewModel>();
        }

        #region Heat

        /// <summary>
        /// Puts every registration, of any class, into one heat numbered 1. Its driver count is the
        /// full registration count, and no per-race limit is applied.
        /// </summary>
        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassHeatRound
        (ScheduleSeedingViewModel scheduleSeedingViewModel, List<EventRegistration> eventRegistrations)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            if (scheduleSeedingViewModel == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations.Count == 0)
            {
                return SeedingRaceViewModels;
            }

            // Index 0 exists because the registrations list is non-empty. The heat is filed under
            // that single class LID even when several classes take part.
            List<long> distinctRaceclassLIDsInEventRegistrations = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();

            //A single random race class from the eventRegistrations
            SeedingRaceViewModel newSeedingRaceViewModel = new
            (scheduleSeedingViewModel,
            null, null, null,
            distinctRaceclassLIDsInEventRegistrations[0], RaceType.HEAT, null, null, null, null,
            null, null, null, null, null, null, null, null, null,
            1, eventRegistrations.Count);
            SeedingRaceViewModels.Add(newSeedingRaceViewModel);

            return SeedingRaceViewModels;
        }

        #endregion Heat

        #region Main

        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassLetterMain(ScheduleSeedingViewModel scheduleSeedingViewModel, List<EventRegistration> eventRegistrations)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            if (scheduleSeedingViewModel == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations.Count == 0)
            {
                return SeedingRaceViewModels;
            }

            List<long> distinctRaceclassLIDsInEventRegistrations = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();
            // A single main, lettered A and numbered 1, holds all registrations. Custom letter
            // settings and the default main size play no part here.
            SeedingRaceViewModel newSeedingRaceViewModel = new SeedingRaceViewModel(scheduleSeedingViewModel,
               null, null, null, distinctRaceclassLIDsInEventRegistrations[0], RaceType.MAIN, "A", null, null, null,
               null, null, null, null, null, null, null, null, null,
                1, eventRegistrations.Count
               );
            SeedingRaceViewModels.Add(newSeedingRaceViewModel);

            return SeedingRaceViewModels;
        }

        private static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsSingleRaceWithCombinedClassesForRaceClassLadderMain(ScheduleSeedingViewModel scheduleSeedingViewModel, List<EventRegistration> eventRegistrations)
        {
            List<SeedingRaceViewModel> SeedingRaceViewModels = new List<SeedingRaceViewModel>();

            if (scheduleSeedingViewModel == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations == null)
            {
                return SeedingRaceViewModels;
            }

            if (eventRegistrations.Count == 0)
            {
                return SeedingRaceViewModels;
            }

            List<long> distinctRaceclassLIDsInEventRegistrations = eventRegistrations.Select(x => x.RaceClassLID).Distinct().ToList();
            // A single ladder race at fraction 1, with the odd flag off and numbered 1, holds all
            // registrations. This matches the state the per-class ladder builder starts from.
            SeedingRaceViewModel newSeedingRaceViewModel = new SeedingRaceViewModel(scheduleSeedingViewModel,
               null, null, null, distinctRaceclassLIDsInEventRegistrations[0], RaceType.LADDER, null,
               1, false, null,
               null, null, null, null, null, null, null, null, null,
               1, eventRegistrations.Count
               );
            SeedingRaceViewModels.Add(newSeedingRaceViewModel);

            return SeedingRaceViewModels;
        }

        #endregion Main
    }
}
