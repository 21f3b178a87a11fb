/*
 * Fills in multi-main results for one registration and renders per-main or best-round point
 * breakdowns as bracketed text. For multi-main multi-qualifier events,
 * AddMissingMultiMainResultsToRaceEntries walks the completed races in allRaces and returns one
 * entry per race: a scored entry from _raceEntries as it stands, an unscored one given a
 * last-plus-one position and its points, or a new placeholder when the registration has no entry
 * there. The breakdown renderers take a list of entries and build strings such as "[10, 8, 6]".
 * The standard-mains renderer looks races up in the shared _races list and falls back to
 * ScoringEngineGlobal.SelectedRace when an entry's race is not found there.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        #region Start of Class Methods

        /// <summary>
        /// Entries are looked up in _raceEntries, while allRaceEntries is only used to count a
        /// race's field size. Incomplete races are skipped, so the returned list has at most one
        /// entry per completed race.
        /// </summary>
        private List<RaceEntry> AddMissingMultiMainResultsToRaceEntries(EventType eventType, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, long eventRegistrationLID, List<Race> allRaces, List<RaceEntry> allRaceEntries)
        {
            // Other event types get the caller's list back unchanged, not an empty or filtered
            // one.
            if (eventType != EventType.MultiMainMultiQualifierStandard) return allRaceEntries;

            List<RaceEntry> multiMainResultsToBeCombinedWithQualifierResults = new();
            // Any entry of this registration in any of the given races. It supplies the
            // EventRegistrationLID for placeholders. If there is none, the registration is treated
            // as not in these mains and an empty list is returned.
            RaceEntry raceEntry = _raceEntries.Where(x => allRaces.Select(y => y.LID).Contains(x.RaceLID) && x.EventRegistrationLID == eventRegistrationLID).FirstOrDefault();
            if (raceEntry == null) return multiMainResultsToBeCombinedWithQualifierResults;

            foreach (Race race in allRaces)
            {   
                //Only add missing main results, race entries that currently have results are already handled
                if (race.IsComplete)
                {
                    // FirstOrDefault means that if the registration somehow has two entries in one
                    // race, only the first is used.
                    RaceEntry allReadyAddedRaceEntry = _raceEntries.Where(x => x.RaceLID == race.LID && x.EventRegistrationLID == eventRegistrationLID).FirstOrDefault();
                    // An entry that already has an overall position already has its points, so it
                    // is passed through untouched.
                    if (allReadyAddedRaceEntry != null && allReadyAddedRaceEntry.FinalPositionOverall != null)
                    {
                        multiMainResultsToBeCombinedWithQualifierResults.Add(allReadyAddedRaceEntry);
                    }
                    else
                    {
                        // Field size comes from allRaceEntries for this race. For example, 6
                        // entries give position 7.
                        List<RaceEntry> allRaceEntriesInRace = allRaceEntries.Where(x => x.RaceLID == race.LID).ToList();
                        //because there aren't any results, position is 1 past the last position (so if a person crashes, they get the loss of the extra point
                        long position = allRaceEntriesInRace.Count + 1;

                        // NoPositionPoints is the fallback when the point table has no row for the
                        // computed position, such as when the field is larger than the table.
                        decimal points = eventRoundTypePointRule.NoPositionPoints;
                        // With duplicate rows for the same position, the first one wins.
                        EventRoundTypePositionPoint eventRoundTypePositionPoint = eventRoundTypePositionPoints.Where(x => x.Position == position).FirstOrDefault();
                        if (eventRoundTypePositionPoint != null)
                        {
                            points = eventRoundTypePositionPoint.Points;
                        }

                        //if pilot did race, give them the picked up points
                        if (allReadyAddedRaceEntry != null && allReadyAddedRaceEntry.FinalPositionOverall == null)
                        {
                            //Really just a do over for things that can't go below 0 for some reason
                            allReadyAddedRaceEntry.FinalPositionOverall = position;
                            // This changes the shared entry object in _raceEntries itself, not a
                            // copy, so the zeroed laps and times are visible to everything else
                            // that holds it.
                            allReadyAddedRaceEntry.CompletedLaps = 0;
                            allReadyAddedRaceEntry.CurrentSectorNumber = 0;
                            allReadyAddedRaceEntry.SectorTimeSinceLastLap = 0;
                            allReadyAddedRaceEntry.CurrentSplitNumber = 0;
                            allReadyAddedRaceEntry.SplitTimeSinceLastLap = 0;
                            allReadyAddedRaceEntry.CompletedTime = 0;

                            // Points come from the table value chosen above for the last-plus-one
                            // position.
                            allReadyAddedRaceEntry.Points = points;

                            multiMainResultsToBeCombinedWithQualifierResults.Add(allReadyAddedRaceEntry);
                        }
                        else //give them a placeholder with a FP and stop all calculations
                        {
                            // The placeholder exists only in the returned list. It is never added
                            // to _raceEntries, so the next call builds a fresh one.
                            RaceEntry tempRaceEntry = new RaceEntry();
                            // LID 0 marks the entry as not yet stored.
                            tempRaceEntry.LID = 0; //is new
                            tempRaceEntry.RaceLID = race.LID;
                            tempRaceEntry.EventRegistrationLID = raceEntry.EventRegistrationLID;
                            tempRaceEntry.OrderNumber = 0;
                            tempRaceEntry.CarNumber = 0;

                            tempRaceEntry.TransponderRentalColor = null;
                            tempRaceEntry.TransponderRentalNumber = null;
                            tempRaceEntry.TransponderRentalTransponderNumber = null;
                            tempRaceEntry.IsVideoFrequencyChanged = false;
                            tempRaceEntry.VideoFrequency = null;
                            tempRaceEntry.SeedPosition = null;
                            // SeedResult is cleared for the same reason as the other nulls here:
                            // the placeholder should carry no seeding.
                            tempRaceEntry.SeedResult = null;            //required just in case for PayoutContingencyWinners

                            // Set explicitly rather than left to the default.
                            tempRaceEntry.IsDisqualified = false;       //required as it could have been set many times
                            tempRaceEntry.DisqualifiedReason = null;     

                            // Both flags are set so the placeholder reads as neither started nor
                            // finished.
                            tempRaceEntry.IsDidNotStart = true;
                            tempRaceEntry.IsDidNotFinish = true;

                            tempRaceEntry.IsStaggeredStartForced = false;
                            tempRaceEntry.StaggeredStartLapType = null;
                            tempRaceEntry.StaggeredStartMicrosecondsUTC = null;
                            tempRaceEntry.DragRaceStartMicrosecondsUTC = null;

                            //only these two are important for placeholder
                            tempRaceEntry.FinalPositionOverall = position;
                            // Only the overall position is filled. The class position stays null.
                            tempRaceEntry.FinalPositionInClass = null;

                            //leave these empty
                            tempRaceEntry.DialInTime = null;
                            tempRaceEntry.ReactionTime = null;
                            tempRaceEntry.SixtyFootTime = null;
                            tempRaceEntry.MidElapsedTime = null;
                            tempRaceEntry.FinalElapsedTime = null;

                            // HoleShot is for AMA MotoX races
                            tempRaceEntry.HoleShotTime = null;

                            #region Additional leaderboard information

                            //Needed so Best Two Consecutive, Fastest Lap, etc don't error out
                            tempRaceEntry.CompletedLaps = 0;
                            // Zeros rather than nulls, so lap-based leaderboard calculations get
                            // numbers.
                            tempRaceEntry.CurrentSectorNumber = 0;
                            tempRaceEntry.SectorTimeSinceLastLap = 0;
                            tempRaceEntry.CurrentSplitNumber = 0;
                            tempRaceEntry.SplitTimeSinceLastLap = 0;
                            tempRaceEntry.CompletedTime = 0;

                            // Leave these empty
                            tempRaceEntry.FastestLap = null;
                            tempRaceEntry.SecondFastestLap = null;
                            tempRaceEntry.ThirdFastestLap = null;
                            tempRaceEntry.AverageLap = null;
                            tempRaceEntry.Top5Average = null;
                            tempRaceEntry.Top10Average = null;
                            tempRaceEntry.Top15Average = null;
                            tempRaceEntry.Top2Consecutive = null;
                            tempRaceEntry.Top3Consecutive = null;
                            tempRaceEntry.StandardDeviation = null;
                            tempRaceEntry.ConsistencyPercent = null;
                            // The joker lane count is an exception: it is set to 0, not null.
                            tempRaceEntry.JokerLanePassedCount = 0;
                            tempRaceEntry.FastestSpeedTrapKPH = null;
                            tempRaceEntry.FastestRaceLineKPH = null;

                            tempRaceEntry.LastVoltage = null;
                            tempRaceEntry.LastTemperatureCelcius = null;

                            #endregion

                            //set the points
                            tempRaceEntry.Points = points;

                            // The placeholder gets the same points as an unscored real entry
                            // would.
                            multiMainResultsToBeCombinedWithQualifierResults.Add(tempRaceEntry);
                        }
                    }
                }
            }
            // Entries are in allRaces order, not main-number order.
            return multiMainResultsToBeCombinedWithQualifierResults;
        }

        /// <summary>
        /// Puts each entry's points into a slot for main 1, 2 or 3. Main numbers outside 1–3 are
        /// ignored, and a later entry for the same main overwrites an earlier one.
        /// </summary>
        private string RenderPointBreakdownForStandardMains(List<RaceEntry> raceEntriesForSorting)
        {
            string pointBreakdown = string.Empty;
            string mainNumberOne = string.Empty;
            string mainNumberTwo = string.Empty;
            string mainNumberThree = string.Empty;
            foreach (RaceEntry raceEntryForSorting in raceEntriesForSorting)
            {
                // A race missing from _races is taken to be the race currently selected in the
                // scoring engine.
                Race race = _races.Where(x => x.LID == raceEntryForSorting.RaceLID).FirstOrDefault();
                if (race != null)
                {
                    // A race without a main number adds nothing to the breakdown.
                    if(race.MainNumber != null)
                    {
                        switch ((long)race.MainNumber)
                        {
                            case 1:
                                // Points is nullable (see the null check in the best-qualifier
                                // renderer). A null value gives an empty string, which leaves the
                                // slot looking empty.
                                mainNumberOne = raceEntryForSorting.Points.ToString();
                                break;
                            case 2:
                                mainNumberTwo = raceEntryForSorting.Points.ToString();
                                break;
                            case 3:
                                mainNumberThree = raceEntryForSorting.Points.ToString();
                                break;
                        }
                    }
                }
                else
                {
                    // For a race missing from _races, its slot is chosen by the globally selected
                    // race's main number.
                    switch (ScoringEngineGlobal.SelectedRace.MainNumber) 
                    {
                        case 1:
                            mainNumberOne = raceEntryForSorting.Points.ToString();
                            break;
                        case 2:
                            mainNumberTwo = raceEntryForSorting.Points.ToString();
                            break;
                        case 3:
                            mainNumberThree = raceEntryForSorting.Points.ToString();
                            break;
                    }
                }

            }

            // Missing mains before a filled one show as "?", and trailing missing mains are
            // dropped. For example, mains 1 and 3 give "[a, ?, c]", only main 2 gives "[?, b]",
            // and no slots give an empty string.
            if(mainNumberOne != string.Empty && mainNumberTwo != string.Empty && mainNumberThree != string.Empty)
            {
                pointBreakdown = string.Format("[{0}, {1}, {2}]", mainNumberOne, mainNumberTwo, mainNumberThree);
            }
            else if (mainNumberOne != string.Empty && mainNumberTwo != string.Empty)
            {
                pointBreakdown = string.Format("[{0}, {1}]", mainNumberOne, mainNumberTwo);
            }
            else if (mainNumberOne != string.Empty && mainNumberThree != string.Empty)
            {
                pointBreakdown = string.Format("[{0}, ?, {1}]", mainNumberOne, mainNumberThree);
            }
            else if (mainNumberTwo != string.Empty && mainNumberThree != string.Empty)
            {
                pointBreakdown = string.Format("[?, {0}, {1}]", mainNumberTwo, mainNumberThree);
            }
            else if (mainNumberOne != string.Empty)
            {
                pointBreakdown = string.Format("[{0}]", mainNumberOne);
            }
            else if (mainNumberTwo != string.Empty)
            {
                pointBreakdown = string.Format("[?, {0}]", mainNumberTwo);
            }
            else if (mainNumberThree != string.Empty)
            {
                pointBreakdown = string.Format("[?, ?, {0}]", mainNumberThree);
            }

            return pointBreakdown;
        }

        /// <summary>
        /// Lists the points of the first qualifying entries in the order given, so the caller must
        /// already have sorted them best-first.
        /// </summary>
        private string RenderPointBreakdownForBestQualifierCombinedClasses(long? bestNumberRoundsCount, List<RaceEntry> raceEntriesForSorting)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("[");

            // A null round count means every entry may be listed.
            long count = bestNumberRoundsCount != null ? (long)bestNumberRoundsCount : raceEntriesForSorting.Count();
            long counter = 0;
            foreach (RaceEntry raceEntry in raceEntriesForSorting)
            {
                // Entries with null points are skipped and do not use up the count. For example,
                // with count 2 and points 10, null, 8, 6, the result is "[10,8]".
                if(counter < count)
                {
                    if (raceEntry.Points != null)
                    {
                        // Values are joined with a bare comma, unlike the ", " used for standard
                        // mains.
                        stringBuilder.Append(raceEntry.Points.Value.ToString() + ",");
                        counter++;
                    }
                }
            }

            // A length of 1 means only "[" was written, so there is no comma to remove. An empty
            // input therefore yields "[]".
            if (stringBuilder.Length > 1) // 1 to get rid of comma at the end
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            stringBuilder.Append("]");

            return stringBuilder.ToString();
        }

        #endregion
    }
}
