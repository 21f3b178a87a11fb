/*
 * Builds, merges, ranks and stores series standings for drivers, and derives manufacturer
 * standings from them. Fresh standings come from each event's final results, turned into one row
 * per driver and race class with per-event and per-round children. Every row is then padded with
 * invalid zero-point placeholders for the events it lacks and scored through the shared points
 * calculation. Refresh merges a fresh generation into rows loaded from storage, matching rows by
 * driver and race class, events by event and rounds by round. After any build, deactivation,
 * filters, positions and points, drops and totals run in that order, and ranking and saving
 * follow.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Holds no state of its own. Every method reads through ScoringEngineGlobal.DataManager or
    /// works on the lists passed in, and several of them change the view models they receive in
    /// place.
    /// </summary>
    public static class SeriesHelper
    {
        /// <summary>
        /// Builds a points table for positions 1 through stopIncrementingAtPosition. Position 1
        /// gets pointsForFirst, position 2 moves by bonusForFirst, and every later position moves
        /// by incrementValue from the one before. For SortType.RaceFinish the steps are subtracted;
        /// for any other sort type they are added. Example, RaceFinish with 100 for first, a bonus
        /// of 10, an increment of 2 and a stop at 5: 100, 90, 88, 86, 84. A stop value below 1
        /// gives an empty list.
        /// </summary>
        public static List<SeriesPointTypePositionPoint> GenerateSeriesPointTypePositionPoints(SortType sortType, SeriesPointType seriesPointType, decimal pointsForFirst, decimal bonusForFirst, decimal incrementValue, long stopIncrementingAtPosition)
        {
            List<SeriesPointTypePositionPoint> seriesPointTypePositionPoints = new List<SeriesPointTypePositionPoint>();
            // Running value carried from one position to the next. Each position's points are
            // derived from the previous position's clamped value, not recomputed from
            // pointsForFirst.
            decimal pointsForCurrentPosition = 0;
            for (int i = 1; i <= stopIncrementingAtPosition; i++)
            {
                if (i == 1)
                {
                    pointsForCurrentPosition = pointsForFirst;
                }
                else if (i == 2)
                {
                    // The first-place bonus sets only the gap between first and second. With
                    // RaceFinish, 100 for first and a bonus of 10 make second 90; with any other
                    // sort type second becomes 110.
                    decimal signedBonusForFirst = sortType == SortType.RaceFinish ? -1 * bonusForFirst : bonusForFirst;
                    pointsForCurrentPosition += signedBonusForFirst;
                }
                else
                {
                    // From third place on, each step is the plain increment, with the same sign
                    // rule as the bonus.
                    decimal signedIncrementValue = sortType == SortType.RaceFinish ? -1 * incrementValue : incrementValue;
                    pointsForCurrentPosition += signedIncrementValue;
                }
                // Just in case
                if (pointsForCurrentPosition < 0)
                {
                    // The clamp changes the running value itself, so later positions continue from
                    // 0. For RaceFinish with 5 for first and a bonus of 10, second is clamped from
                    // -5 to 0. Third is then 0 - 2, clamped to 0 again.
                    pointsForCurrentPosition = 0;
                }
                // Overkill
                if (pointsForCurrentPosition > 9999)
                {
                    // In the same way, an ascending table stops at 9999 and every later position
                    // repeats 9999.
                    pointsForCurrentPosition = 9999;
                }
                // Each entry carries the point type passed in, so one call builds the table for a
                // single type, such as qualifying or final result.
                var seriesPointType1PositionPoint = new SeriesPointTypePositionPoint()
                {
                    SeriesPointType = seriesPointType,
                    Position = i,
                    Points = pointsForCurrentPosition
                };
                seriesPointTypePositionPoints.Add(seriesPointType1PositionPoint);
            }
            return seriesPointTypePositionPoints;
        }
        /// <summary>
        /// Wraps each stored position-point entry in a view model, keeping the input order. The
        /// lookups in CalculatePointsForFinalResult take the first entry with a matching Position,
        /// so order matters only when a position appears twice.
        /// </summary>
        public static List<SeriesPointTypePositionPointViewModel> ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(List<SeriesPointTypePositionPoint> seriesPointTypePositionPoints)
        {
            var result = new List<SeriesPointTypePositionPointViewModel>();
            foreach (var seriesPointTypePositionPoint in seriesPointTypePositionPoints)
            {
                var seriesPointTypePositionPointViewModel = new SeriesPointTypePositionPointViewModel(seriesPointTypePositionPoint);
                result.Add(seriesPointTypePositionPointViewModel);
            }
            return result;
        }
        /// <summary>
        /// Rebuilds the stored standings for a series as a view model tree, without recomputing any
        /// points. Each stored series result becomes a row, its stored event results become event
        /// children, and their stored round results become round children. All data is fetched in
        /// bulk first and joined in memory by LID. An unknown series returns an empty list, not
        /// null.
        /// </summary>
        public static List<SeriesResultViewModel> LoadSeriesResultViewModels(long seriesLID)
        {
            var newSeriesResultViewModels = new List<SeriesResultViewModel>();
            var series = ScoringEngineGlobal.DataManager.GetSeries(seriesLID);
            if (series == null)
            {
                return newSeriesResultViewModels;
            }
            // Only series events whose events are active are fetched. Stored event results for
            // other events find no series event below and are left out of the tree.
            var seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(series.LID);
            var events = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(seriesEvents.Select(x => x.EventLID).ToList());
            var tracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(events.Select(x => x.TrackLID).ToList());
            var rounds = ScoringEngineGlobal.DataManager.GetRoundsByEventLIDList(events.Select(x => x.LID).ToList());
            // Registrations are fetched for the same event LIDs, so each event child can take its
            // manufacturers from the driver's registration in that event.
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDList(seriesEvents.Select(x => x.EventLID).ToList());
            var drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformations();
            var globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            var globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            var seriesResults = ScoringEngineGlobal.DataManager.GetSeriesResults(seriesLID);
            var seriesEventResults = ScoringEngineGlobal.DataManager.GetSeriesEventResults(seriesLID);
            var seriesEventRoundResults = ScoringEngineGlobal.DataManager.GetSeriesEventRoundResults(seriesLID);
            foreach (var seriesResult in seriesResults)
            {
                // A stored row whose driver or race class cannot be found is skipped entirely,
                // together with all of its event results.
                var driver = drivers.Where(x => x.LID == seriesResult.DriverLID).FirstOrDefault();
                if (driver != null)
                {
                    var raceClass = raceClasses.Where(x => x.LID == seriesResult.RaceClassLID).FirstOrDefault();
                    if (raceClass != null)
                    {
                        // Row-level manufacturers come from the IDs stored on the series result.
                        // Either one can be null here and is passed on as null.
                        var globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == seriesResult.GlobalChassisManufacturerID).FirstOrDefault();
                        var globalManufacturer = globalManufacturers.Where(x => x.ID == seriesResult.GlobalManufacturerID).FirstOrDefault();
                        var seriesResultViewModel = new SeriesResultViewModel(seriesResult, driver, raceClass, globalManufacturer, globalChassisManufacturer);
                        var seriesEventResultsForSeries = seriesEventResults.Where(x => x.SeriesResultLID == seriesResult.LID).ToList();
                        foreach (var seriesEventResultForSeriesResult in seriesEventResultsForSeries)
                        {
                            var seriesEvent = seriesEvents.Where(x => x.EventLID == seriesEventResultForSeriesResult.EventLID).FirstOrDefault();
                            if (seriesEvent != null)
                            {
                                var trackEvent = events.Where(x => x.LID == seriesEventResultForSeriesResult.EventLID).FirstOrDefault();
                                if (trackEvent != null)
                                {
                                    var track = tracks.Where(x => x.LID == trackEvent.TrackLID).FirstOrDefault();
                                    if (track != null)
                                    {
                                        // The registration is matched on the row's driver and
                                        // class and on the series event's event. An event result
                                        // with no matching registration is left out, even though
                                        // its points were stored.
                                        var eventRegistration = eventRegistrations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.EventLID == seriesEvent.EventLID).FirstOrDefault();
                                        if (eventRegistration != null)
                                        {
                                            // Event children use the manufacturers from that
                                            // event's registration, which can differ from the
                                            // row-level ones looked up above.
                                            var globalManufacturerForEventRegistration = globalManufacturers.Where(x => x.ID == eventRegistration.GlobalManufacturerID).FirstOrDefault();
                                            var globalChassisManufacturerForEventRegistration = globalChassisManufacturers.Where(x => x.ID == eventRegistration.GlobalChassisManufacturerID).FirstOrDefault();
                                            var seriesEventResultViewModel = new SeriesEventResultViewModel(seriesResultViewModel, seriesEvent, seriesEventResultForSeriesResult, track, trackEvent, globalManufacturerForEventRegistration, globalChassisManufacturerForEventRegistration);
                                            var seriesEventRoundResultsForSeriesEventResult = seriesEventRoundResults.Where(x => x.SeriesEventResultLID == seriesEventResultForSeriesResult.LID).ToList();
                                            foreach (var seriesEventRoundResultForSeriesEventResult in seriesEventRoundResultsForSeriesEventResult)
                                            {
                                                // Round results whose round is not among the rounds
                                                // of the series' active events are dropped.
                                                var round = rounds.Where(x => x.LID == seriesEventRoundResultForSeriesEventResult.RoundLID).FirstOrDefault();
                                                if (round != null)
                                                {
                                                    var seriesEventRoundResultViewModel = new SeriesEventRoundResultViewModel(seriesEventResultViewModel, seriesEventRoundResultForSeriesEventResult, round);
                                                    seriesEventResultViewModel.SeriesEventRoundResultViewModels.Add(seriesEventRoundResultViewModel);
                                                }
                                            }
                                            seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
                                        }
                                    }
                                }
                            }
                        }
                        // Called once per row, after every surviving event child and round child
                        // has been attached, so the in-memory totals see the complete set.
                        seriesResultViewModel.CalculateInMemoryTotals();
                        newSeriesResultViewModels.Add(seriesResultViewModel);
                    }
                }
            }

            return newSeriesResultViewModels;
        }
        /// <summary>
        /// Merges freshly generated standings into the rows already loaded, so existing view model
        /// instances are kept and updated rather than replaced. Rows are matched by driver and race
        /// class, event results by event, and round results by round. Loaded children without a
        /// generated partner are deleted, and generated children without a loaded partner are moved
        /// under the loaded parent. Rows failing the registered or finished thresholds are
        /// deactivated, not removed. Returns null for an unknown series.
        /// </summary>
        public static List<SeriesResultViewModel> RefreshSeriesResultViewModels(long seriesLID, List<SeriesResultViewModel> loadedSeriesResultViewModels)
        {
            // A null input is treated as an empty list, so every generated row is then added as
            // new.
            if (loadedSeriesResultViewModels == null)
            {
                loadedSeriesResultViewModels = new List<SeriesResultViewModel>();
            }
            // Keeps the first row of each driver and race class pair and collects the rest in list
            // order. Example: three loaded rows for the same driver and class give two extras, the
            // second and the third. These are deleted before anything else, so each pair has a
            // single row for the FirstOrDefault matching below.
            var extraSeriesResultViewModels = loadedSeriesResultViewModels.GroupBy(x => new { x.DriverLID, x.RaceClassLID }).SelectMany(g => g.Skip(1)).ToList();
            foreach (var seriesResultViewModel in extraSeriesResultViewModels)
            {
                // Deletes it from GUI
                seriesResultViewModel.Delete();
            }
            // Except removes the extras from the working list; the remaining rows keep their
            // order.
            loadedSeriesResultViewModels = loadedSeriesResultViewModels.Except(extraSeriesResultViewModels).ToList();

            // When an unknown series returns null here, the duplicate rows have already been
            // deleted.
            var series = ScoringEngineGlobal.DataManager.GetSeries(seriesLID);
            if (series == null)
            {
                return null;
            }
            // These series event view models are used twice: to refresh the series event on
            // matched event children, and later to choose drops.
            var seriesEvents = LoadSeriesEventViewModels(seriesLID);
            var seriesFilters = ScoringEngineGlobal.DataManager.GetSeriesFilters(seriesLID);
            // Event LIDs that still have stored event results for this series but are no longer
            // among its active series events. For each one, the round results are deleted first
            // and then the event results, directly in storage, so children go before their
            // parents.
            var missingEventLIDs = ScoringEngineGlobal.DataManager.GetSeriesEventResultEventLIDs(seriesLID).Except(seriesEvents.Select(x => x.EventLID).ToList());
            foreach (var missingEventLID in missingEventLIDs)
            {
                var seriesEventResults = ScoringEngineGlobal.DataManager.GetSeriesEventResultsBySeriesLIDEventLID(seriesLID, missingEventLID);
                ScoringEngineGlobal.DataManager.DeleteSeriesEventRoundResultsBySeriesEventResultLIDList(seriesEventResults.Select(x => x.LID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventResults(seriesEventResults);
            }
            if (loadedSeriesResultViewModels == null)
            {
                loadedSeriesResultViewModels = new List<SeriesResultViewModel>();
            }
            // Generation is asked for complete events only, the same flag used later when points
            // are recalculated.
            var generatedSeriesResultViewModels = GenerateSeriesResultViewModels(series, isEventIsCompleteRequired: true);
            if (generatedSeriesResultViewModels == null)
            {
                return loadedSeriesResultViewModels;
            }

            // ToArray snapshots the loaded rows. A loaded row with no generated partner is left as
            // it is, keeping its current event results and values.
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                var generatedSeriesResultViewModel = generatedSeriesResultViewModels.Where(x => x.DriverLID == loadedSeriesResultViewModel.DriverLID && x.RaceClassLID == loadedSeriesResultViewModel.RaceClassLID).FirstOrDefault();
                if (generatedSeriesResultViewModel != null)
                {
                    // Snapshot of the event children, because unmatched ones are removed from this
                    // collection inside the loop.
                    foreach (var loadedSeriesEventResultViewModel in loadedSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        var generatedSeriesEventResultViewModel = generatedSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == loadedSeriesEventResultViewModel.EventLID).FirstOrDefault();
                        if (generatedSeriesEventResultViewModel != null)
                        {
                            // A matched event child keeps its instance and takes the generated
                            // values. It is then given the current series event from the freshly
                            // loaded series event view models.
                            loadedSeriesEventResultViewModel.RefreshResult(generatedSeriesEventResultViewModel);
                            var generatedSeriesEvent = seriesEvents.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID).First()?.GetSeriesEvent();
                            loadedSeriesEventResultViewModel.RefreshSeriesEvent(generatedSeriesEvent);
                            // The single, double and triple main race IDs, positions and points
                            // are passed through as in-memory values taken from the generated
                            // child.
                            loadedSeriesEventResultViewModel.SetMultiMainInMemoryProperties(generatedSeriesEventResultViewModel.MultiMainCount, generatedSeriesEventResultViewModel.SingleMainRaceID, generatedSeriesEventResultViewModel.SingleMainRaceLID, generatedSeriesEventResultViewModel.SingleMainPosition, generatedSeriesEventResultViewModel.SingleMainPoints, generatedSeriesEventResultViewModel.DoubleMainRaceID, generatedSeriesEventResultViewModel.DoubleMainRaceLID, generatedSeriesEventResultViewModel.DoubleMainPosition, generatedSeriesEventResultViewModel.DoubleMainPoints, generatedSeriesEventResultViewModel.TripleMainRaceID, generatedSeriesEventResultViewModel.TripleMainRaceLID, generatedSeriesEventResultViewModel.TripleMainPosition, generatedSeriesEventResultViewModel.TripleMainPoints);
                            foreach (var loadedSeriesEventRoundResultViewModel in loadedSeriesEventResultViewModel.SeriesEventRoundResultViewModels.ToArray())
                            {
                                // Rounds are matched by RoundLID within one event child. Matched
                                // rounds take the generated values, and unmatched loaded rounds
                                // are deleted and removed. Generated rounds that the loaded child
                                // lacks are handed over to it in the loop below.
                                var generatedSeriesEventRoundResultViewModel = generatedSeriesEventResultViewModel.SeriesEventRoundResultViewModels.Where(x => x.RoundLID == loadedSeriesEventRoundResultViewModel.RoundLID).FirstOrDefault();
                                if (generatedSeriesEventRoundResultViewModel != null)
                                {
                                    loadedSeriesEventRoundResultViewModel.RefreshResult(generatedSeriesEventRoundResultViewModel);
                                }
                                else
                                {
                                    loadedSeriesEventRoundResultViewModel.Delete();
                                    loadedSeriesEventResultViewModel.SeriesEventRoundResultViewModels.Remove(loadedSeriesEventRoundResultViewModel);
                                }
                            }
                            foreach (var generatedSeriesEventRoundResultViewModel in generatedSeriesEventResultViewModel.SeriesEventRoundResultViewModels)
                            {
                                if (loadedSeriesEventResultViewModel.SeriesEventRoundResultViewModels.Where(x => x.RoundLID == generatedSeriesEventRoundResultViewModel.RoundLID).FirstOrDefault() == null)
                                {
                                    // The generated round is given the loaded event child as its
                                    // parent before it joins that child's collection. The
                                    // generated event child it came from is not returned.
                                    generatedSeriesEventRoundResultViewModel.ChangeSeriesEventResultViewModel(loadedSeriesEventResultViewModel);
                                    loadedSeriesEventResultViewModel.SeriesEventRoundResultViewModels.Add(generatedSeriesEventRoundResultViewModel);
                                }
                            }
                        }
                        else
                        {
                            // An event that the generated standings no longer hold for this row is
                            // deleted and removed from the row.
                            loadedSeriesEventResultViewModel.Delete();
                            loadedSeriesResultViewModel.SeriesEventResultViewModels.Remove(loadedSeriesEventResultViewModel);
                        }
                    }
                    // Generated event children for events that the loaded row lacks are handed to
                    // the loaded row the same way, through ChangeSeriesResultViewModel, and then
                    // added to it.
                    foreach (var generatedSeriesEventResultViewModel in generatedSeriesResultViewModel.SeriesEventResultViewModels)
                    {
                        if (loadedSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID).FirstOrDefault() == null)
                        {
                            generatedSeriesEventResultViewModel.ChangeSeriesResultViewModel(loadedSeriesResultViewModel);
                            loadedSeriesResultViewModel.SeriesEventResultViewModels.Add(generatedSeriesEventResultViewModel);
                        }
                    }
                }
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels)
            {
                var loadedSeriesResultViewModel = loadedSeriesResultViewModels.Where(x => x.DriverLID == generatedSeriesResultViewModel.DriverLID && x.RaceClassLID == generatedSeriesResultViewModel.RaceClassLID).FirstOrDefault();
                if (loadedSeriesResultViewModel != null)
                {
                    // The classification fields come from the generated row. That row holds the
                    // values of the latest-ending event in which the driver had a result, or of a
                    // registration if the driver had no results.
                    loadedSeriesResultViewModel.Region = generatedSeriesResultViewModel.Region;
                    loadedSeriesResultViewModel.FENNELIXSkillLevel = generatedSeriesResultViewModel.FENNELIXSkillLevel;
                    loadedSeriesResultViewModel.FENNELIXIsYoungJunior = generatedSeriesResultViewModel.FENNELIXIsYoungJunior;
                    loadedSeriesResultViewModel.FENNELIXIsJunior = generatedSeriesResultViewModel.FENNELIXIsJunior;
                    loadedSeriesResultViewModel.FENNELIXIsMasters = generatedSeriesResultViewModel.FENNELIXIsMasters;
                }
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels)
            {
                var loadedSeriesResultViewModel = loadedSeriesResultViewModels.Where(x => x.DriverLID == generatedSeriesResultViewModel.DriverLID && x.RaceClassLID == generatedSeriesResultViewModel.RaceClassLID).FirstOrDefault();
                if (loadedSeriesResultViewModel != null)
                {
                    // Car number, colors and manufacturer IDs are copied the same way. The
                    // generated values prefer the event registration and fall back to the driver's
                    // per-class car information.
                    loadedSeriesResultViewModel.PermanentNumber = generatedSeriesResultViewModel.PermanentNumber;
                    loadedSeriesResultViewModel.PrimaryColor = generatedSeriesResultViewModel.PrimaryColor;
                    loadedSeriesResultViewModel.SecondaryColor = generatedSeriesResultViewModel.SecondaryColor;
                    loadedSeriesResultViewModel.GlobalManufacturerID = generatedSeriesResultViewModel.GlobalManufacturerID;
                    loadedSeriesResultViewModel.GlobalChassisManufacturerID = generatedSeriesResultViewModel.GlobalChassisManufacturerID;
                }
            }

            // Add restults not in event
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels)
            {
                var loadedSeriesResultViewModel = loadedSeriesResultViewModels.Where(x => x.DriverLID == generatedSeriesResultViewModel.DriverLID && x.RaceClassLID == generatedSeriesResultViewModel.RaceClassLID).FirstOrDefault();
                if (loadedSeriesResultViewModel == null)
                {
                    // Generated rows for driver and class pairs not yet loaded are added as they
                    // are. The returned list therefore holds the loaded instances plus these new
                    // ones.
                    loadedSeriesResultViewModels.Add(generatedSeriesResultViewModel);
                }
            }

            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                // First totals pass over the merged children. It runs before the registered and
                // finished counts are compared with the series thresholds.
                loadedSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(series.ParticipationPoints, series.AttendancePointsAfterNumberOfEvents, series.AttendancePoints);
            }
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                // Rows below either threshold are switched off rather than removed, so they stay
                // in the list. Example: with NumberOfEventsRegisteredInRaceClass at 3, a row
                // registered in 2 events becomes inactive. Nothing in this method switches a row
                // back on.
                if (loadedSeriesResultViewModel.EventsRegisteredCount < series.NumberOfEventsRegisteredInRaceClass)
                {
                    loadedSeriesResultViewModel.SetIsActive(false);
                }
            }
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                if (loadedSeriesResultViewModel.EventsFinishedCount < series.NumberOfEventsFinishedInRaceClass)
                {
                    loadedSeriesResultViewModel.SetIsActive(false);
                }
            }
            // Apply filtering
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.RaceClass).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.RaceClass).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    // Race class filter values are compared directly with the row's RaceClassLID.
                    if (!validFilters.Select(x => x.Value).Contains(loadedSeriesResultViewModel.RaceClassLID))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Region).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Region).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    // Both the filter values and the row's Region are cast to nullable long before
                    // they are compared.
                    if (!validFilters.Select(x => (long?)x.Value).Contains((long?)loadedSeriesResultViewModel.Region))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.FENNELIXSkillLevelColor).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.FENNELIXSkillLevelColor).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains((long?)loadedSeriesResultViewModel.FENNELIXSkillLevel))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Young and not young
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Group).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Group).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    // Boolean flags are compared as 1 for true and 0 for false. A filter value of
                    // 1 accepts flagged rows, 0 accepts unflagged rows, and both values together
                    // accept every row. The junior and masters passes below work the same way.
                    if (!validFilters.Select(x => (long?)x.Value).Contains(loadedSeriesResultViewModel.FENNELIXIsYoungJunior ? 1 : 0))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Junior and not junior (young or 17-21)
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroup).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroup).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains(loadedSeriesResultViewModel.FENNELIXIsJunior ? 1 : 0))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Masters
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroupOfficial).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroupOfficial).ToList();
                foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains(loadedSeriesResultViewModel.FENNELIXIsMasters ? 1 : 0))
                    {
                        if (loadedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            loadedSeriesResultViewModel.IsSetToFilter = true;
                        }

                    }
                    else
                    {
                        loadedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Marked rows are deactivated. Every flag is then cleared to null, so the next refresh
            // starts the filter passes from a clean state.
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.Where(x => x.IsSetToFilter == true).ToArray())
            {
                loadedSeriesResultViewModel.SetIsActive(false);
            }
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                loadedSeriesResultViewModel.IsSetToFilter = null;
            }

            // Recomputes in-series positions and event points for the active rows; inactive rows
            // get zero event points there. Drops are then chosen from the new points, and the
            // second totals pass includes both.
            RefreshSeriesResultViewModelPositionsAndPoints(series, isEventIsCompleteRequired: true, seriesResultViewModels: loadedSeriesResultViewModels);
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                loadedSeriesResultViewModel.SetDrops(seriesEvents, series.NumberOfDrops, series.NumberOfDropsType, true);
            }
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels.ToArray())
            {
                loadedSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(series.ParticipationPoints, series.AttendancePointsAfterNumberOfEvents, series.AttendancePoints);
            }
            return loadedSeriesResultViewModels;
        }
        /// <summary>
        /// Loads the series' active series events, ordered by event start, and wraps each one in a
        /// view model.
        /// </summary>
        public static List<SeriesEventViewModel> LoadSeriesEventViewModels(long seriesLID)
        {
            return LoadSeriesEventViewModels(ScoringEngineGlobal.DataManager.GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(seriesLID));
        }
        /// <summary>
        /// Wraps each series event in a view model, keeping the given order. An empty list gives an
        /// empty result.
        /// </summary>
        public static List<SeriesEventViewModel> LoadSeriesEventViewModels(List<SeriesEvent> seriesEvents)
        {
            var newSeriesEventViewModels = new List<SeriesEventViewModel>();
            foreach (var seriesEvent in seriesEvents)
            {
                var seriesEventViewModel = new SeriesEventViewModel(seriesEvent);
                newSeriesEventViewModels.Add(seriesEventViewModel);
            }
            return newSeriesEventViewModels;
        }
        /// <summary>
        /// Assigns standings positions per race class. Tie-break values are first calculated for
        /// every row, active or not. The active rows of each class are then sorted by the chosen
        /// rule and numbered from 1, and every inactive row gets position 0. An empty list is
        /// returned unchanged.
        /// </summary>
        public static List<SeriesResultViewModel> RankSeriesResultViewModels(List<SeriesResultViewModel> seriesResultViewModels, SeriesTieBreakerRule seriesTieBreakerRule)
        {
            if (seriesResultViewModels != null && seriesResultViewModels.Count == 0)
            {
                return seriesResultViewModels;
            }

            // One series-wide maximum finishing position is passed to every row, so rows in
            // different classes compute their tie-break values from the same basis.
            long largestPositionFinishInSeries = seriesResultViewModels.Max(x => x.GetLargestPositionFinish());
            foreach (var seriesResultViewModel in seriesResultViewModels)
            {
                seriesResultViewModel.CalculateTieBreakers(largestPositionFinishInSeries, seriesTieBreakerRule);
            }
            foreach (var uniqueRaceClassLID in seriesResultViewModels.Select(x => x.RaceClassLID).Distinct().ToList())
            {
                // A class whose rows are all inactive is skipped here; its rows are set to 0 by
                // the final loop.
                var seriesResultViewModelsForRaceClass = seriesResultViewModels.Where(x => x.IsActive && x.RaceClassLID == uniqueRaceClassLID).ToList();
                if (seriesResultViewModelsForRaceClass.Count == 0)
                {
                    continue;
                }
                // Every rule sorts by PointsEventsTotalAfterAdjustments, highest first; the rules
                // differ only in the tie-breakers that follow. A rule value outside these four
                // cases gives no position to the class's active rows. Rows that remain fully tied
                // keep their input order, because OrderBy is stable.
                switch (seriesTieBreakerRule)
                {
                    case SeriesTieBreakerRule.One:
                        // Rule One: ties go to the higher PositionCountList, as ordered by that
                        // property's own type, and then to the lower BestFinishInLastEvent.
                        seriesResultViewModelsForRaceClass = seriesResultViewModelsForRaceClass.OrderByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenByDescending(x => x.PositionCountList).ThenBy(x => x.BestFinishInLastEvent).ToList();
                        long firstPosition = 1;
                        foreach (var seriesResultViewModel in seriesResultViewModelsForRaceClass)
                        {
                            seriesResultViewModel.SetPosition(firstPosition);
                            firstPosition++;
                        }
                        break;
                    case SeriesTieBreakerRule.Two:
                        // Rule Two: ties go to the row with the higher TotalPointsOfDrops.
                        seriesResultViewModelsForRaceClass = seriesResultViewModelsForRaceClass.OrderByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenByDescending(x => x.TotalPointsOfDrops).ToList();
                        long secondPosition = 1;
                        foreach (var seriesResultViewModel in seriesResultViewModelsForRaceClass)
                        {
                            seriesResultViewModel.SetPosition(secondPosition);
                            secondPosition++;
                        }
                        break;
                    case SeriesTieBreakerRule.Three:
                        // Rule Three: ties go to the row with the lower AverageTimeAheadOfNext.
                        seriesResultViewModelsForRaceClass = seriesResultViewModelsForRaceClass.OrderByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.AverageTimeAheadOfNext).ToList();
                        long thirdPosition = 1;
                        foreach (var seriesResultViewModel in seriesResultViewModelsForRaceClass)
                        {
                            seriesResultViewModel.SetPosition(thirdPosition);
                            thirdPosition++;
                        }
                        break;
                    case SeriesTieBreakerRule.Four:
                        // Rule Four: ties go to the lower LastEventPosition. Example: two rows on
                        // 120 points that finished the last event 3rd and 1st. The row that
                        // finished 1st gets standings position 1, and the other gets 2.
                        seriesResultViewModelsForRaceClass = seriesResultViewModelsForRaceClass.OrderByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.LastEventPosition).ToList();
                        long firthPosition = 1;
                        foreach (var seriesResultViewModel in seriesResultViewModelsForRaceClass)
                        {
                            seriesResultViewModel.SetPosition(firthPosition);
                            firthPosition++;
                        }
                        break;
                }
            }
            // Zero position for not active
            foreach (var notActiveViewModel in seriesResultViewModels.Where(x => !x.IsActive).ToList())
            {
                // Position 0 marks rows without a standings place. It is applied after ranking, so
                // it also covers the classes skipped above.
                notActiveViewModel.SetPosition(0);
            }
            return seriesResultViewModels;
        }
        /// <summary>
        /// Saves the whole tree through one database context, level by level: all rows, then all
        /// event results, then all round results, with a SaveChanges after each level. Each level
        /// is therefore written before the next level's Save calls run. If a later SaveChanges
        /// throws, the earlier calls have already been made. The using block disposes the context
        /// either way.
        /// </summary>
        public static void SaveSeriesResultViewModels(List<SeriesResultViewModel> seriesResultViewModels)
        {
            using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (var seriesResultViewModel in seriesResultViewModels)
                {
                    seriesResultViewModel.Save(dbContext);
                }
                dbContext.SaveChanges();

                foreach (var seriesResultViewModel in seriesResultViewModels)
                {
                    foreach (var seriesEventResultViewModel in seriesResultViewModel.SeriesEventResultViewModels)
                    {
                        seriesEventResultViewModel.Save(dbContext);
                    }
                }
                dbContext.SaveChanges();

                foreach (var seriesResultViewModel in seriesResultViewModels)
                {
                    foreach (var seriesEventResultViewModel in seriesResultViewModel.SeriesEventResultViewModels)
                    {
                        foreach (var seriesEventRoundResultViewModel in seriesEventResultViewModel.SeriesEventRoundResultViewModels)
                        {
                            seriesEventRoundResultViewModel.Save(dbContext);
                        }
                    }
                }
                dbContext.SaveChanges();
            }
        }
        /// <summary>
        /// Generates standings from the given series events only and returns new rows. The loaded
        /// rows are used just to carry over manual adjustments and to keep adjusted rows that have
        /// no results in these events. Rows below the registered or finished thresholds are removed
        /// from the result, unlike in RefreshSeriesResultViewModels, which only deactivates them.
        /// Returns null for a null series.
        /// </summary>
        public static List<SeriesResultViewModel> GenerateSeriesResultViewModelsWithSeriesEvents(Series series, List<SeriesEvent> seriesEvents, List<SeriesResultViewModel> loadedSeriesResultViewModels)
        {
            if (series == null)
            {
                return null;
            }
            // Drops are chosen against all the active series events of the series loaded here, not
            // only against the seriesEvents passed in.
            var loadedSeriesEventViewModels = LoadSeriesEventViewModels(series.LID);
            var seriesFilters = ScoringEngineGlobal.DataManager.GetSeriesFilters(series.LID);
            if (loadedSeriesResultViewModels == null)
            {
                loadedSeriesResultViewModels = new List<SeriesResultViewModel>();
            }
            // Unlike the public overload, this passes the given series events straight through.
            // Only those events produce results and placeholders.
            var generatedSeriesResultViewModels = GenerateSeriesResultViewModels(series, seriesEvents, isEventIsCompleteRequired: true);
            var extraLoadedSeriesResultViewModels = new List<SeriesResultViewModel>();
            foreach (var loadedSeriesResultViewModel in loadedSeriesResultViewModels)
            {
                // A loaded row counts as extra when it is active and no generated row has its
                // driver and race class.
                if (loadedSeriesResultViewModel.IsActive && !generatedSeriesResultViewModels.Where(x => x.DriverLID == loadedSeriesResultViewModel.DriverLID && x.RaceClassLID == loadedSeriesResultViewModel.RaceClassLID).Any())
                {
                    extraLoadedSeriesResultViewModels.Add(loadedSeriesResultViewModel);
                }
            }
            // Keep only loaded series results with a series adjustment that are not in the generated results
            extraLoadedSeriesResultViewModels = extraLoadedSeriesResultViewModels.Where(x => x.PointsSeriesAdjustment > 0).ToList();
            // Add missing series event results
            AddMissingSeriesEventResultViewModelsForEvents(extraLoadedSeriesResultViewModels, seriesEvents);
            // The carried rows are the caller's own instances. Placeholders were just added to
            // them, and every later step here changes them in place as well.
            generatedSeriesResultViewModels.AddRange(extraLoadedSeriesResultViewModels);
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                var loadedSeriesResultViewModel = loadedSeriesResultViewModels.Where(x => x.DriverLID == generatedSeriesResultViewModel.DriverLID && x.RaceClassLID == generatedSeriesResultViewModel.RaceClassLID).FirstOrDefault();
                if (loadedSeriesResultViewModel != null)
                {
                    // Series-level and per-event adjustments are copied from the matching loaded
                    // row. The carried rows match themselves, so their values stay as they were.
                    // Event results without a loaded partner keep the zero adjustment they were
                    // generated with.
                    generatedSeriesResultViewModel.PointsSeriesAdjustment = loadedSeriesResultViewModel.PointsSeriesAdjustment;
                    foreach (var generatedSeriesEventResultViewModel in generatedSeriesResultViewModel.SeriesEventResultViewModels.ToArray())
                    {
                        var loadedSeriesEventResultViewModel = loadedSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == generatedSeriesEventResultViewModel.EventLID).FirstOrDefault();
                        if (loadedSeriesEventResultViewModel != null)
                        {
                            generatedSeriesEventResultViewModel.SetPointsAdjustmentInMemory(loadedSeriesEventResultViewModel.PointsAdjustment);
                            generatedSeriesEventResultViewModel.SetPointsAdjustmentNotesInMemory(loadedSeriesEventResultViewModel.PointsAdjustmentNotes);
                        }
                    }
                }
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                // First drops and totals pass on the points as generated. The registered and
                // finished counts are read after it.
                generatedSeriesResultViewModel.SetDrops(loadedSeriesEventViewModels, series.NumberOfDrops, series.NumberOfDropsType, true);
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                generatedSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(series.ParticipationPoints, series.AttendancePointsAfterNumberOfEvents, series.AttendancePoints);
            }
            // Remove main on number of events ...
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                // Rows below a threshold are removed outright. Example: with
                // NumberOfEventsFinishedInRaceClass at 2, a row that finished only one of the
                // events is not returned at all.
                if (generatedSeriesResultViewModel.EventsRegisteredCount < series.NumberOfEventsRegisteredInRaceClass)
                {
                    generatedSeriesResultViewModels.Remove(generatedSeriesResultViewModel);
                }
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                if (generatedSeriesResultViewModel.EventsFinishedCount < series.NumberOfEventsFinishedInRaceClass)
                {
                    generatedSeriesResultViewModels.Remove(generatedSeriesResultViewModel);
                }
            }
            // Apply filtering
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.RaceClass).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.RaceClass).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => x.Value).Contains(generatedSeriesResultViewModel.RaceClassLID))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Region).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Region).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains((long?)generatedSeriesResultViewModel.Region))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.FENNELIXSkillLevelColor).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.FENNELIXSkillLevelColor).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains((long?)generatedSeriesResultViewModel.FENNELIXSkillLevel))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Young and not young
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Group).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.Group).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains(generatedSeriesResultViewModel.FENNELIXIsYoungJunior ? 1 : 0))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Junior and not junior (young or 17-21)
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroup).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroup).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains(generatedSeriesResultViewModel.FENNELIXIsJunior ? 1 : 0))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // Masters
            if (seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroupOfficial).ToList().Count > 0)
            {
                var validFilters = seriesFilters.ToList().Where(x => x.Type == SeriesFilterType.AgeGroupOfficial).ToList();
                foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
                {
                    if (!validFilters.Select(x => (long?)x.Value).Contains(generatedSeriesResultViewModel.FENNELIXIsMasters ? 1 : 0))
                    {
                        if (generatedSeriesResultViewModel.IsSetToFilter != false)
                        {
                            generatedSeriesResultViewModel.IsSetToFilter = true;
                        }
                        
                    }
                    else
                    {
                        generatedSeriesResultViewModel.IsSetToFilter = false;
                    }
                }
            }
            // The flags are used only inside this method. Marked rows are switched off, and then
            // every flag is reset to null.
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.Where(x => x.IsSetToFilter == true).ToArray())
            {
                generatedSeriesResultViewModel.SetIsActive(false);
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                generatedSeriesResultViewModel.IsSetToFilter = null;
            }
            // Positions and points are computed for active rows, then totals are recalculated.
            // Drops are set again after this step, so they are based on the recalculated points.
            RefreshSeriesResultViewModelPositionsAndPoints(series, isEventIsCompleteRequired: true, seriesResultViewModels: generatedSeriesResultViewModels);
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                generatedSeriesResultViewModel.SetDrops(loadedSeriesEventViewModels, series.NumberOfDrops, series.NumberOfDropsType, true);
            }
            foreach (var generatedSeriesResultViewModel in generatedSeriesResultViewModels.ToArray())
            {
                generatedSeriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(series.ParticipationPoints, series.AttendancePointsAfterNumberOfEvents, series.AttendancePoints);
            }
            return generatedSeriesResultViewModels;
        }
        /// <summary>
        /// Builds a FinalResult from an estimated position, so the estimate can be scored like a
        /// finished event. Identity, registration classification, position, the disqualified,
        /// did-not-start and did-not-finish flags, and the single and double main positions come
        /// from the estimate. Qualifying is fixed at position 1 with no points and no top
        /// qualifier. Every lap and points field is 0, the driver counts as in the main with a
        /// valid finish, and the triple main position is null.
        /// </summary>
        public static FinalResult ConvertEventEstimatedPositionViewModelToFinalResult(EventEstimatedPositionViewModel eventEstimatedPositionViewModel, TorteRex.ScoringEngine.Model.Track track, TorteRex.ScoringEngine.Model.Event trackEvent, TorteRex.ScoringEngine.Model.Race race, TorteRex.ScoringEngine.Model.Driver driver)
        {
            // The track, event, race and the estimate's EventRegistration are all dereferenced
            // directly, so each must be present.
            var result = new FinalResult
            {
                TrackLID = track.LID,
                EventLID = trackEvent.LID,
                TrackName = track.Name,
                EventName = trackEvent.Name,
                EventStartDate = trackEvent.StartDateTime,
                DriverID = eventEstimatedPositionViewModel.DriverID,
                DriverLID = eventEstimatedPositionViewModel.DriverLID,
                DriverCalneVoPilotID = eventEstimatedPositionViewModel.CalneVoPilotID,
                RaceClassLID = eventEstimatedPositionViewModel.EventRegistrationRaceClassLID,
                Region = eventEstimatedPositionViewModel.EventRegistration.Region,
                FENNELIXSkillLevel = eventEstimatedPositionViewModel.EventRegistration.FENNELIXSkillLevel,
                FENNELIXIsYoungJunior = eventEstimatedPositionViewModel.EventRegistration.FENNELIXIsYoungJunior,
                FENNELIXIsJunior = eventEstimatedPositionViewModel.EventRegistration.FENNELIXIsJunior,
                FENNELIXIsMasters = eventEstimatedPositionViewModel.EventRegistration.FENNELIXIsMasters,
                IsValidFinish = true,
                Position = eventEstimatedPositionViewModel.Position,
                RaceDisplay = DisplayHelper.RaceInformationDisplay(race),
                QualifyingResults = new List<QualifyingResult>(),
                QualifyingPosition = 1,
                QualifyingTotalPoints = 0,
                IsTopQualifier = false,
                IsInMainRound = true,
                MainLadderFraction = null,
                MainIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified,
                MainIsDidNotStart = eventEstimatedPositionViewModel.SortTieBreakerIsDidNotStart,
                MainIsDidNotFinish = eventEstimatedPositionViewModel.SortTieBreakerIsDidNotFinish,
                MainLapsInFirst = 0,
                MainLapsInSecond = 0,
                MainLapsInThird = 0,
                MainLaps = 0,
                MainLapsAheadOfNext = 0,
                MainTimeAheadOfNext = 0,
                MainTotalPoints = 0,
                MainTieBreakerValue = string.Empty,
                Result = string.Empty,
                MultiMainCount = 0,
                SingleMainRaceID = null,
                SingleMainRaceLID = null,
                SingleMainPosition = eventEstimatedPositionViewModel.SortPositionInSingleMain,
                SingleMainPoints = null,
                DoubleMainRaceLID = null,
                DoubleMainPosition = eventEstimatedPositionViewModel.SortPositionInDoubleMain,
                DoubleMainPoints = null,
                TripleMainRaceLID = null,
                TripleMainPosition = null,
                TripleMainPoints = null
            };
            return result;
        }
        /// <summary>
        /// Builds a FinalResult for a race entry while its race is live, with the same fixed
        /// qualifying, lap and points values as the estimate conversion. The entry's position goes
        /// into one main slot, chosen by race.MainNumber. Example: MainNumber 2 and position 4 give
        /// DoubleMainPosition 4, with the single and triple slots null. Any other MainNumber leaves
        /// all three slots null.
        /// </summary>
        public static FinalResult ConvertRaceEntryLiveViewModelToFinalResult(RaceEntryLiveViewModel raceEntryLiveViewModel, TorteRex.ScoringEngine.Model.Track track, TorteRex.ScoringEngine.Model.Event trackEvent, TorteRex.ScoringEngine.Model.Race race, TorteRex.ScoringEngine.Model.Driver driver)
        {
            var result = new FinalResult
            {
                TrackLID = track.LID,
                EventLID = trackEvent.LID,
                TrackName = track.Name,
                EventName = trackEvent.Name,
                EventStartDate = trackEvent.StartDateTime,
                DriverID = raceEntryLiveViewModel.DriverID,
                DriverLID = raceEntryLiveViewModel.DriverLID,
                DriverCalneVoPilotID = raceEntryLiveViewModel.DriverCalneVoPilotID,
                RaceClassLID = raceEntryLiveViewModel.RaceClassLID,
                Region = raceEntryLiveViewModel.EventRegistration.Region,
                FENNELIXSkillLevel = raceEntryLiveViewModel.EventRegistration.FENNELIXSkillLevel,
                FENNELIXIsYoungJunior = raceEntryLiveViewModel.EventRegistration.FENNELIXIsYoungJunior,
                FENNELIXIsJunior = raceEntryLiveViewModel.EventRegistration.FENNELIXIsJunior,
                FENNELIXIsMasters = raceEntryLiveViewModel.EventRegistration.FENNELIXIsMasters,
                IsValidFinish = true,
                Position = raceEntryLiveViewModel.Position,
                RaceDisplay = DisplayHelper.RaceInformationDisplay(race),
                QualifyingResults = new List<QualifyingResult>(),
                QualifyingPosition = 1,
                QualifyingTotalPoints = 0,
                IsTopQualifier = false,
                IsInMainRound = true
            };
            // The remaining fields are set after construction. Their values match the estimate
            // conversion, except for the three main positions chosen below.
            result.MainLadderFraction = null;
            result.MainIsDisqualified = raceEntryLiveViewModel.IsDisqualified;
            result.MainIsDidNotStart = raceEntryLiveViewModel.IsDidNotStart;
            result.MainIsDidNotFinish = raceEntryLiveViewModel.IsDidNotFinish;
            result.MainLapsInFirst = 0;
            result.MainLapsInSecond = 0;
            result.MainLapsInThird = 0;
            result.MainLaps = 0;
            result.MainLapsAheadOfNext = 0;
            result.MainTimeAheadOfNext = 0;
            result.MainTotalPoints = 0;
            result.MainTieBreakerValue = string.Empty;
            result.Result = string.Empty;
            result.MultiMainCount = 0;
            result.SingleMainRaceID = null;
            result.SingleMainRaceLID = null;
            result.SingleMainPosition = race.MainNumber == 1 ? raceEntryLiveViewModel.Position : (long?)null;
            result.SingleMainPoints = null;
            result.DoubleMainRaceLID = null;
            result.DoubleMainPosition = race.MainNumber == 2 ? raceEntryLiveViewModel.Position : (long?)null;
            result.DoubleMainPoints = null;
            result.TripleMainRaceLID = null;
            result.TripleMainPosition = race.MainNumber == 3 ? raceEntryLiveViewModel.Position : (long?)null;
            result.TripleMainPoints = null;
            return result;
        }
        /// <summary>
        /// Turns one final result into an unsaved event child whose points are already calculated.
        /// The generator, by contrast, creates children with zero points and leaves scoring to
        /// RefreshSeriesResultViewModelPositionsAndPoints. Points use the final result's own
        /// qualifying and finishing positions in the event, never in-series positions. Round
        /// children are created from the qualifying results whose round is in trackEventRounds.
        /// </summary>
        public static SeriesEventResultViewModel ConvertFinalResultToSeriesEventResultViewModel(SeriesResultViewModel seriesResultViewModel, FinalResult finalResult, Series series, SeriesEvent seriesEvent, TorteRex.ScoringEngine.Model.Track track, TorteRex.ScoringEngine.Model.Event trackEvent, List<TorteRex.ScoringEngine.Model.Round> trackEventRounds, List<SeriesPointTypePositionPointViewModel> qualifyingSeriesPositionPointViewModels, List<SeriesPointTypePositionPointViewModel> finalResultSeriesPositionPointViewModels, GlobalManufacturer globalManufacturer, GlobalChassisManufacturer globalChassisManufacturer)
        {
            var seriesEventRoundResultsFromFinalResult = new List<SeriesEventRoundResult>();
            foreach (var qualifyingResult in finalResult.QualifyingResults)
            {
                var seriesEventRoundResult = new SeriesEventRoundResult
                {
                    RoundLID = qualifyingResult.Round.LID,
                    Points = qualifyingResult.Points
                };
                seriesEventRoundResultsFromFinalResult.Add(seriesEventRoundResult);
            }
            // Example with MainPositionAndQualifying, position tables for both parts, qualifying
            // 3rd worth 6, finishing 2nd worth 40, no top-qualifier bonus, no lap points and a
            // multiplier of 1: 6 + 40 = 46. The same value is stored before and after adjustment,
            // with a zero adjustment.
            var pointsForFinalResult = CalculatePointsForFinalResult(finalResult, seriesEvent.PointSourceType, seriesEvent.PointMultiplier, series.QualifyingPointSourceType, qualifyingSeriesPositionPointViewModels, series.QualifyingNoPositionPoints, series.AdditionalPointsTQ, series.MainRacePointsLapInFirst, series.MainRacePointsLapInSecond, series.MainRacePointsLapInThird, series.MainRacePointsEachLap, series.FinalResultsPointSourceType, finalResultSeriesPositionPointViewModels, series.FinalResultsNoPositionPoints, series.IsNotInMainForFinalResultsReplacementEnabled, series.NotInMainForFinalResultsReplacement, series.IsDisqualificationForFinalResultsReplacementEnabled, series.DisqualificationForFinalResultsReplacement, series.IsDidNotStartForFinalResultsReplacementEnabled, series.DidNotStartForFinalResultsReplacement, series.IsDidNotFinishForFinalResultsReplacementEnabled, series.DidNotFinishForFinalResultsReplacement);
            // LID, SeriesResultLID and both in-series positions start at 0 here. The in-series
            // positions are set by RefreshSeriesResultViewModelPositionsAndPoints when that method
            // runs.
            var seriesEventResult = new SeriesEventResult()
            {
                LID = 0,
                SeriesResultLID = 0,
                EventLID = seriesEvent.EventLID,
                IsInvalid = false,
                IsDropped = false,
                PointsBeforeAdjustment = pointsForFinalResult,
                PointsAdjustment = 0,
                PointsAfterAdjustment = pointsForFinalResult,
                PointsAdjustmentNotes = null,
                PointMultiplier = seriesEvent.PointMultiplier,
                FinalPosition = finalResult.Position,
                FinalPositionInSeries = 0,
                IsInMainRound = finalResult.IsInMainRound,
                MainIsDisqualified = finalResult.MainIsDisqualified,
                MainIsDidNotStart = finalResult.MainIsDidNotStart,
                MainIsDidNotFinish = finalResult.MainIsDidNotFinish,
                MainLapsInFirst = finalResult.MainLapsInFirst,
                MainLapsInSecond = finalResult.MainLapsInSecond,
                MainLapsInThird = finalResult.MainLapsInThird,
                MainLaps = finalResult.MainLaps,
                MainTimeAheadOfNext = finalResult.MainTimeAheadOfNext,
                QualifyingPosition = finalResult.QualifyingPosition,
                QualifyingPositionInSeries = 0,
                FinalResultRaceDisplay = finalResult.RaceDisplay
            };
            var seriesEventResultViewModel = new SeriesEventResultViewModel(seriesResultViewModel, seriesEvent, seriesEventResult, track, trackEvent, globalManufacturer, globalChassisManufacturer);
            foreach (var seriesEventRoundResultForFinalResultSeriesEventResult in seriesEventRoundResultsFromFinalResult)
            {
                var round = trackEventRounds.Where(x => x.LID == seriesEventRoundResultForFinalResultSeriesEventResult.RoundLID).FirstOrDefault();
                if (round != null)
                {
                    var seriesEventRoundResultViewModel = new SeriesEventRoundResultViewModel(seriesEventResultViewModel, seriesEventRoundResultForFinalResultSeriesEventResult, round);
                    seriesEventResultViewModel.SeriesEventRoundResultViewModels.Add(seriesEventRoundResultViewModel);
                }
            }
            seriesEventResultViewModel.SetMultiMainInMemoryProperties(finalResult.MultiMainCount, finalResult.SingleMainRaceID, finalResult.SingleMainRaceLID, finalResult.SingleMainPosition, finalResult.SingleMainPoints, finalResult.DoubleMainRaceID, finalResult.DoubleMainRaceLID, finalResult.DoubleMainPosition, finalResult.DoubleMainPoints, finalResult.TripleMainRaceID, finalResult.TripleMainRaceLID, finalResult.TripleMainPosition, finalResult.TripleMainPoints);
            return seriesEventResultViewModel;
        }
        /// <summary>
        /// Reorders the observable collection to match the sorted list by moving items rather than
        /// clearing and re-adding them, so the instances are kept. Example: collection B, A, C and
        /// sorted list A, B, C. At i = 0, A moves from index 1 to 0, giving A, B, C, and later
        /// steps move items onto their own index. Every sorted item must already be in the
        /// collection, because IndexOf returns -1 otherwise and Move rejects that index. Items not
        /// in the sorted list end up after the sorted ones.
        /// </summary>
        public static ObservableCollection<SeriesEstimatedPositionViewModel> SortSeriesEstimatedPositionViewModelsInPlace(List<SeriesEstimatedPositionViewModel> sortedSeriesEstimatedPositionViewModels, ObservableCollection<SeriesEstimatedPositionViewModel> seriesEstimatedPositionViewModel)
        {
            for (int i = 0; i < sortedSeriesEstimatedPositionViewModels.Count(); i++)
            {
                seriesEstimatedPositionViewModel.Move(seriesEstimatedPositionViewModel.IndexOf(sortedSeriesEstimatedPositionViewModels[i]), i);
            }
            return seriesEstimatedPositionViewModel;
        }
        /// <summary>
        /// The same in-place reordering for manufacturer estimates, with the same rule that every
        /// sorted item must already be in the collection.
        /// </summary>
        public static ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> SortSeriesManufacturerEstimatedPositionViewModelsInPlace(List<SeriesManufacturerEstimatedPositionViewModel> sortedSeriesManufacturerEstimatedPositionViewModels, ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> seriesManufacturerEstimatedPositionViewModel)
        {
            for (int i = 0; i < sortedSeriesManufacturerEstimatedPositionViewModels.Count(); i++)
            {
                seriesManufacturerEstimatedPositionViewModel.Move(seriesManufacturerEstimatedPositionViewModel.IndexOf(sortedSeriesManufacturerEstimatedPositionViewModels[i]), i);
            }
            return seriesManufacturerEstimatedPositionViewModel;
        }
        /// <summary>
        /// A null series gives null, and a series without active series events gives an empty list.
        /// Otherwise all of the series' active series events are passed to the private generator.
        /// </summary>
        public static List<SeriesResultViewModel> GenerateSeriesResultViewModels(Series series, bool isEventIsCompleteRequired)
        {
            if (series == null)
            {
                return null;
            }
            var seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(series.LID);
            if (seriesEvents.Count == 0)
            {
                return new List<SeriesResultViewModel>();
            }
            return GenerateSeriesResultViewModels(series, seriesEvents, isEventIsCompleteRequired);
        }
        /// <summary>
        /// Builds unsaved standings from scratch. Events are visited in end-date order. Each final
        /// result either creates the row for its driver and race class or adds an event child to
        /// the existing row. All children start with zero points, which
        /// RefreshSeriesResultViewModelPositionsAndPoints fills in later. Registered drivers
        /// without results then get empty rows, and every row is padded with invalid placeholders
        /// for the events it lacks.
        /// </summary>
        private static List<SeriesResultViewModel> GenerateSeriesResultViewModels(Series series, List<SeriesEvent> seriesEvents, bool isEventIsCompleteRequired)
        {
            if (series == null)
            {
                return null;
            }
            var generatedSeriesResultViewModels = new List<SeriesResultViewModel>();
            // Winner and second points needed for match and speed
            var qualifyingPositionPointViewModels = ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(series.LID, SeriesPointType.Qualifying));
            var finalResultPositionPointViewModels = ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(series.LID, SeriesPointType.FinalResult));
            var events = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(seriesEvents.Select(x => x.EventLID).ToList());
            // No active events, or no tracks for them, gives an empty list rather than null.
            if (events.Count == 0)
            {
                return generatedSeriesResultViewModels;
            }
            var tracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(events.Select(x => x.TrackLID).ToList());
            if (tracks.Count == 0)
            {
                return generatedSeriesResultViewModels;
            }
            var rounds = ScoringEngineGlobal.DataManager.GetRoundsByEventLIDList(events.Select(x => x.LID).ToList());
            var drivers = ScoringEngineGlobal.DataManager.GetDrivers();
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformations();
            var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDList(events.Select(x => x.LID).ToList());
            var globalChassisManufacturers = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturers();
            var globalManufacturers = ScoringEngineGlobal.DataManager.GetGlobalManufacturers();
            // The end-date order matters because each later result for an existing row overwrites
            // its region, classification, number, colors and manufacturer IDs. The row therefore
            // ends with the values of the latest-ending event it appears in.
            foreach (var trackEvent in events.OrderBy(x => x.EndDateTime).ToList())
            {
                var track = tracks.Where(x => x.LID == trackEvent.TrackLID).FirstOrDefault();
                if (track != null)
                {
                    // An event whose track cannot be found adds no results here. Placeholders are
                    // also added only for events that have a track.
                    var finalResultsForEvent = EventHelper.GenerateFinalResultsForEvent(trackEvent.LID, isEventIsCompleteRequired);
                    foreach (var finalResult in finalResultsForEvent)
                    {
                        var seriesEventRoundResultsFromFinalResult = new List<SeriesEventRoundResult>();
                        // Round children are prepared from the qualifying results' round LIDs and
                        // points before the driver is resolved. They are attached only if the
                        // result ends up on a row.
                        foreach (var qualifyingResult in finalResult.QualifyingResults)
                        {
                            var seriesEventRoundResult = new SeriesEventRoundResult
                            {
                                RoundLID = qualifyingResult.Round.LID,
                                Points = qualifyingResult.Points
                            };
                            seriesEventRoundResultsFromFinalResult.Add(seriesEventRoundResult);
                        }

                        var seriesEvent = seriesEvents.Where(x => x.EventLID == trackEvent.LID).FirstOrDefault();
                        if (seriesEvent != null)
                        {
                            // The event child starts with zero points before and after adjustment.
                            // Only positions, main flags, lap counts and the race display are
                            // copied from the final result.
                            var seriesEventResult = new SeriesEventResult()
                            {
                                LID = 0,
                                SeriesResultLID = 0,
                                EventLID = trackEvent.LID,
                                IsInvalid = false,
                                IsDropped = false,
                                PointsBeforeAdjustment = 0,
                                PointsAdjustment = 0,
                                PointsAfterAdjustment = 0,
                                PointsAdjustmentNotes = null,
                                PointMultiplier = seriesEvent.PointMultiplier,
                                FinalPosition = finalResult.Position,
                                FinalPositionInSeries = 0,
                                IsInMainRound = finalResult.IsInMainRound,
                                MainIsDisqualified = finalResult.MainIsDisqualified,
                                MainIsDidNotStart = finalResult.MainIsDidNotStart,
                                MainIsDidNotFinish = finalResult.MainIsDidNotFinish,
                                MainLapsInFirst = finalResult.MainLapsInFirst,
                                MainLapsInSecond = finalResult.MainLapsInSecond,
                                MainLapsInThird = finalResult.MainLapsInThird,
                                MainLaps = finalResult.MainLaps,
                                MainTimeAheadOfNext = finalResult.MainTimeAheadOfNext,
                                QualifyingPosition = finalResult.QualifyingPosition,
                                QualifyingPositionInSeries = 0,
                                FinalResultRaceDisplay = finalResult.RaceDisplay
                            };
                            // Rows are keyed by driver and race class, so a driver with results in
                            // two classes gets two rows.
                            var seriesResultViewModel = generatedSeriesResultViewModels.Where(x => x.DriverLID == finalResult.DriverLID && x.RaceClassLID == finalResult.RaceClassLID).FirstOrDefault();
                            if (seriesResultViewModel != null)
                            {
                                var driver = drivers.Where(x => x.LID == finalResult.DriverLID).FirstOrDefault();
                                if (driver != null)
                                {
                                    var raceClass = raceClasses.Where(x => x.LID == finalResult.RaceClassLID).FirstOrDefault();
                                    if (raceClass != null)
                                    {
                                        // A missing registration is allowed; the car fields then
                                        // fall back to the driver's per-class car information. A
                                        // missing car information entry, however, skips the result
                                        // entirely, even for an existing row.
                                        var eventRegistration = eventRegistrations.Where(x => x.EventLID == seriesEvent.EventLID && x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                                        var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                                        if (driverRaceClassCarInformation != null)
                                        {
                                            // Event-level manufacturers come only from the
                                            // registration. With no registration they are null,
                                            // because no ID equals a null value.
                                            var globalManufacturerForEventRegistration = globalManufacturers.Where(x => x.ID == eventRegistration?.GlobalManufacturerID).FirstOrDefault();
                                            var globalChassisManufacturerForEventRegistration = globalChassisManufacturers.Where(x => x.ID == eventRegistration?.GlobalChassisManufacturerID).FirstOrDefault();
                                            seriesResultViewModel.Region = finalResult.Region;
                                            seriesResultViewModel.FENNELIXSkillLevel = finalResult.FENNELIXSkillLevel;
                                            seriesResultViewModel.FENNELIXIsYoungJunior = finalResult.FENNELIXIsYoungJunior;
                                            seriesResultViewModel.FENNELIXIsJunior = finalResult.FENNELIXIsJunior;
                                            seriesResultViewModel.FENNELIXIsMasters = finalResult.FENNELIXIsMasters;
                                            // Example: a registration with a null PermanentNumber
                                            // and car information with 12 gives 12, while a
                                            // registration with 7 gives 7.
                                            seriesResultViewModel.PermanentNumber = eventRegistration?.PermanentNumber ?? driverRaceClassCarInformation.PermanentNumber;
                                            seriesResultViewModel.PrimaryColor = eventRegistration?.PrimaryColor ?? driverRaceClassCarInformation.PrimaryColor;
                                            seriesResultViewModel.SecondaryColor = eventRegistration?.SecondaryColor ?? driverRaceClassCarInformation.SecondaryColor;
                                            seriesResultViewModel.GlobalManufacturerID = eventRegistration?.GlobalManufacturerID ?? driverRaceClassCarInformation.GlobalManufacturerID;
                                            seriesResultViewModel.GlobalChassisManufacturerID = eventRegistration?.GlobalChassisManufacturerID ?? driverRaceClassCarInformation.GlobalChassisManufacturerID;
                                            var seriesEventResultViewModel = new SeriesEventResultViewModel(seriesResultViewModel, seriesEvent, seriesEventResult, track, trackEvent, globalManufacturerForEventRegistration, globalChassisManufacturerForEventRegistration);
                                            seriesEventResultViewModel.SetMultiMainInMemoryProperties(finalResult.MultiMainCount, finalResult.SingleMainRaceID, finalResult.SingleMainRaceLID, finalResult.SingleMainPosition, finalResult.SingleMainPoints, finalResult.DoubleMainRaceID, finalResult.DoubleMainRaceLID, finalResult.DoubleMainPosition, finalResult.DoubleMainPoints, finalResult.TripleMainRaceID, finalResult.TripleMainRaceLID, finalResult.TripleMainPosition, finalResult.TripleMainPoints);
                                            foreach (var seriesEventRoundResultForFinalResultSeriesEventResult in seriesEventRoundResultsFromFinalResult)
                                            {
                                                var round = rounds.Where(x => x.LID == seriesEventRoundResultForFinalResultSeriesEventResult.RoundLID).FirstOrDefault();
                                                if (round != null)
                                                {
                                                    var seriesEventRoundResultViewModel = new SeriesEventRoundResultViewModel(seriesEventResultViewModel, seriesEventRoundResultForFinalResultSeriesEventResult, round);
                                                    seriesEventResultViewModel.SeriesEventRoundResultViewModels.Add(seriesEventRoundResultViewModel);
                                                }
                                            }
                                            seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var driver = drivers.Where(x => x.LID == finalResult.DriverLID).FirstOrDefault();
                                if (driver != null)
                                {
                                    var raceClass = raceClasses.Where(x => x.LID == finalResult.RaceClassLID).FirstOrDefault();
                                    if (raceClass != null)
                                    {
                                        var eventRegistration = eventRegistrations.Where(x => x.EventLID == seriesEvent.EventLID && x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                                        var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                                        if (driverRaceClassCarInformation != null)
                                        {
                                            // A new row takes its manufacturer objects from the
                                            // car information IDs, while the IDs it stores prefer
                                            // the registration. The two can therefore differ for
                                            // the row's first event.
                                            var globalManufacturer = globalManufacturers.Where(x => x.ID == driverRaceClassCarInformation.GlobalManufacturerID).FirstOrDefault();
                                            var globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == driverRaceClassCarInformation.GlobalChassisManufacturerID).FirstOrDefault();
                                            var seriesResult = new SeriesResult()
                                            {
                                                LID = 0,
                                                SeriesLID = series.LID,
                                                DriverLID = driver.LID,
                                                RaceClassLID = raceClass.LID,
                                                Region = finalResult.Region,
                                                FENNELIXSkillLevel = finalResult.FENNELIXSkillLevel,
                                                FENNELIXIsYoungJunior = finalResult.FENNELIXIsYoungJunior,
                                                FENNELIXIsJunior = finalResult.FENNELIXIsJunior,
                                                FENNELIXIsMasters = finalResult.FENNELIXIsMasters,
                                                PermanentNumber = eventRegistration?.PermanentNumber ?? driverRaceClassCarInformation.PermanentNumber,
                                                PrimaryColor = eventRegistration?.PrimaryColor ?? driverRaceClassCarInformation.PrimaryColor,
                                                SecondaryColor = eventRegistration?.SecondaryColor ?? driverRaceClassCarInformation.SecondaryColor,
                                                GlobalManufacturerID = eventRegistration?.GlobalManufacturerID ?? driverRaceClassCarInformation.GlobalManufacturerID,
                                                GlobalChassisManufacturerID = eventRegistration?.GlobalChassisManufacturerID ?? driverRaceClassCarInformation.GlobalChassisManufacturerID,
                                                IsActive = true,
                                                Position = 0,
                                                PointsEventsTotalBeforeAdjustments = 0,
                                                PointsSeriesAdjustment = 0,
                                                PointsEventsTotalAdjustments = 0,
                                                PointsEventsTotalAfterAdjustments = 0,
                                                PointsSeriesAdjustmentNotes = null,
                                                TieBreakerDisplay = null
                                            };
                                            // The new row joins the list immediately, so later
                                            // final results for the same driver and class find it.
                                            seriesResultViewModel = new SeriesResultViewModel(seriesResult, driver, raceClass, globalManufacturer, globalChassisManufacturer);
                                            generatedSeriesResultViewModels.Add(seriesResultViewModel);
                                            var globalManufacturerForEventRegistration = globalManufacturers.Where(x => x.ID == eventRegistration?.GlobalManufacturerID).FirstOrDefault();
                                            var globalChassisManufacturerForEventRegistration = globalChassisManufacturers.Where(x => x.ID == eventRegistration?.GlobalChassisManufacturerID).FirstOrDefault();
                                            var seriesEventResultViewModel = new SeriesEventResultViewModel(seriesResultViewModel, seriesEvent, seriesEventResult, track, trackEvent, globalManufacturerForEventRegistration, globalChassisManufacturerForEventRegistration);
                                            seriesEventResultViewModel.SetMultiMainInMemoryProperties(finalResult.MultiMainCount, finalResult.SingleMainRaceID, finalResult.SingleMainRaceLID, finalResult.SingleMainPosition, finalResult.SingleMainPoints, finalResult.DoubleMainRaceID, finalResult.DoubleMainRaceLID, finalResult.DoubleMainPosition, finalResult.DoubleMainPoints, finalResult.TripleMainRaceID, finalResult.TripleMainRaceLID, finalResult.TripleMainPosition, finalResult.TripleMainPoints);
                                            foreach (var seriesEventRoundResultForFinalResultSeriesEventResult in seriesEventRoundResultsFromFinalResult)
                                            {
                                                var round = rounds.Where(x => x.LID == seriesEventRoundResultForFinalResultSeriesEventResult.RoundLID).FirstOrDefault();
                                                if (round != null)
                                                {
                                                    var seriesEventRoundResultViewModel = new SeriesEventRoundResultViewModel(seriesEventResultViewModel, seriesEventRoundResultForFinalResultSeriesEventResult, round);
                                                    seriesEventResultViewModel.SeriesEventRoundResultViewModels.Add(seriesEventRoundResultViewModel);
                                                }
                                            }
                                            seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Add registrations for people with 0 points.
            foreach (var eventRegistration in eventRegistrations)
            {
                // Only registrations with IsRegistered set produce rows, and only for pairs that
                // have no row yet. These rows have no event children until the padding below.
                if (eventRegistration.IsRegistered)
                {
                    var seriesResultViewModel = generatedSeriesResultViewModels.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                    if (seriesResultViewModel == null)
                    {
                        var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                        if (driver != null)
                        {
                            var raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                            if (raceClass != null)
                            {
                                var driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
                                if (driverRaceClassCarInformation != null)
                                {
                                    var globalChassisManufacturer = globalChassisManufacturers.Where(x => x.ID == driverRaceClassCarInformation.GlobalChassisManufacturerID).FirstOrDefault();
                                    var globalManufacturer = globalManufacturers.Where(x => x.ID == driverRaceClassCarInformation.GlobalManufacturerID).FirstOrDefault();
                                    // Every car field here comes from the registration, with no
                                    // fallback. The manufacturer objects still come from the car
                                    // information IDs.
                                    seriesResultViewModel = new SeriesResultViewModel(new SeriesResult()
                                    {
                                        LID = 0,
                                        SeriesLID = series.LID,
                                        DriverLID = driver.LID,
                                        RaceClassLID = raceClass.LID,
                                        Region = eventRegistration.Region,
                                        FENNELIXSkillLevel = eventRegistration.FENNELIXSkillLevel,
                                        FENNELIXIsYoungJunior = eventRegistration.FENNELIXIsYoungJunior,
                                        FENNELIXIsJunior = eventRegistration.FENNELIXIsJunior,
                                        FENNELIXIsMasters = eventRegistration.FENNELIXIsMasters,
                                        PermanentNumber = eventRegistration.PermanentNumber,
                                        PrimaryColor = eventRegistration.PrimaryColor,
                                        SecondaryColor = eventRegistration.SecondaryColor,
                                        GlobalManufacturerID = eventRegistration.GlobalManufacturerID,
                                        GlobalChassisManufacturerID = eventRegistration.GlobalChassisManufacturerID,
                                        IsActive = true,
                                        Position = 0,
                                        PointsEventsTotalBeforeAdjustments = 0,
                                        PointsSeriesAdjustment = 0,
                                        PointsEventsTotalAdjustments = 0,
                                        PointsEventsTotalAfterAdjustments = 0,
                                        PointsSeriesAdjustmentNotes = null,
                                        TieBreakerDisplay = null
                                    }, driver, raceClass, globalManufacturer, globalChassisManufacturer);
                                    generatedSeriesResultViewModels.Add(seriesResultViewModel);
                                }
                            }
                        }
                    }
                }
            }
            // Add missing series event results
            generatedSeriesResultViewModels = AddMissingSeriesEventResultViewModelsForEvents(generatedSeriesResultViewModels, seriesEvents);
            return generatedSeriesResultViewModels;
        }
        /// <summary>
        /// Pads each row with an event child for every active event among the given series events
        /// that has a track and that the row lacks. Placeholders are marked IsInvalid, with zero
        /// points and positions and no manufacturers. They therefore sort after valid results in
        /// the positions refresh and are skipped by the manufacturer standings. Rows are changed in
        /// place and the same list is returned. With no active events or no tracks, nothing is
        /// added.
        /// </summary>
        public static List<SeriesResultViewModel> AddMissingSeriesEventResultViewModelsForEvents(List<SeriesResultViewModel> seriesResultViewModels, List<SeriesEvent> seriesEvents)
        {
            var events = ScoringEngineGlobal.DataManager.GetEventsActiveByEventLIDList(seriesEvents.Select(x => x.EventLID).ToList());
            if (events.Count == 0)
            {
                return seriesResultViewModels;
            }
            var tracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(events.Select(x => x.TrackLID).ToList());
            if (tracks.Count == 0)
            {
                return seriesResultViewModels;
            }
            // Add missing event results
            foreach (var seriesResultViewModel in seriesResultViewModels)
            {
                foreach (var trackEvent in events)
                {
                    var track = tracks.Where(x => x.LID == trackEvent.TrackLID).FirstOrDefault();
                    if (track != null)
                    {
                        var seriesEvent = seriesEvents.Where(x => x.EventLID == trackEvent.LID).FirstOrDefault();
                        if (seriesEvent != null)
                        {
                            // Existing children are matched by EventLID, so a row never gets a
                            // second child for an event it already has.
                            if (seriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == trackEvent.LID).Any() == false)
                            {
                                var seriesEventResult = new SeriesEventResult()
                                {
                                    LID = 0,
                                    SeriesResultLID = 0,
                                    EventLID = trackEvent.LID,
                                    IsInvalid = true,
                                    IsDropped = false,
                                    PointsBeforeAdjustment = 0,
                                    PointsAdjustment = 0,
                                    PointsAfterAdjustment = 0,
                                    PointsAdjustmentNotes = null,
                                    PointMultiplier = seriesEvent.PointMultiplier,
                                    FinalPosition = 0,
                                    FinalPositionInSeries = 0,
                                    MainIsDisqualified = false,
                                    MainIsDidNotStart = false,
                                    MainIsDidNotFinish = false,
                                    MainLapsInFirst = 0,
                                    MainLapsInSecond = 0,
                                    MainLapsInThird = 0,
                                    MainLaps = 0,
                                    MainTimeAheadOfNext = 0,
                                    QualifyingPosition = 0,
                                    FinalResultRaceDisplay = null
                                };
                                var seriesEventResultViewModel = new SeriesEventResultViewModel(seriesResultViewModel, seriesEvent, seriesEventResult, track, trackEvent, null, null);
                                seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
                            }
                        }
                    }
                }
            }
            return seriesResultViewModels;
        }
        /// <summary>
        /// For each active series event, recomputes the in-series qualifying and finishing
        /// positions within each race class and the points before adjustment of every event child.
        /// Only children of active rows are ranked and scored; children of inactive rows are set to
        /// 0. Points come from final results regenerated for the event, using positions chosen by
        /// the series' source types. The list is changed in place and returned, and a null series
        /// or no series events leaves it untouched.
        /// </summary>
        public static List<SeriesResultViewModel> RefreshSeriesResultViewModelPositionsAndPoints(Series series, bool isEventIsCompleteRequired, List<SeriesResultViewModel> seriesResultViewModels)
        {
            if (series == null)
            {
                return seriesResultViewModels;
            }
            var seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(series.LID);
            if (seriesEvents.Count == 0)
            {
                return seriesResultViewModels;
            }
            // Winner and second points needed for match and speed
            var qualifyingSeriesPositionPointViewModels = ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(series.LID, SeriesPointType.Qualifying));
            var finalResultSeriesPositionPointViewModels = ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(series.LID, SeriesPointType.FinalResult));
            foreach (var seriesEvent in seriesEvents)
            {
                // Children of active rows for this event, across all race classes.
                var activeSeriesEventResultViewModels = seriesResultViewModels.Where(x => x.IsActive).SelectMany(x => x.SeriesEventResultViewModels).Where(x => x.EventLID == seriesEvent.EventLID).ToList();
                var raceClassLIDsInEvent = activeSeriesEventResultViewModels.Select(x => x.RaceClassLID).Distinct().ToList();
                foreach (var raceClassLIDInEvent in raceClassLIDsInEvent)
                {
                    // Within a class, valid children sort before invalid placeholders (false
                    // before true), then by position in the event, and are numbered from 1.
                    // Example: three active drivers who qualified 2nd, 5th and 9th, plus one
                    // placeholder, get 1, 2, 3 and 4. Equal positions keep their list order and
                    // still get consecutive numbers.
                    var orderedActiveSeriesEventResultViewModelsForEventAndRaceClass = activeSeriesEventResultViewModels.Where(x => x.RaceClassLID == raceClassLIDInEvent).OrderBy(x => x.IsInvalid).ThenBy(x => x.QualifyingPosition).ToList();
                    long positionCounter = 1;
                    foreach (var orderedActiveSeriesEventResultViewModelForEventAndRaceClass in orderedActiveSeriesEventResultViewModelsForEventAndRaceClass)
                    {
                        orderedActiveSeriesEventResultViewModelForEventAndRaceClass.SetQualifyingPositionInSeriesInMemory(positionCounter);
                        positionCounter++;
                    }
                }
                foreach (var raceClassLIDInEvent in raceClassLIDsInEvent)
                {
                    // The same numbering by finishing position gives FinalPositionInSeries.
                    // Drivers outside the series or on inactive rows no longer leave gaps in it.
                    var orderedActiveSeriesEventResultViewModelsForEventAndRaceClass = activeSeriesEventResultViewModels.Where(x => x.RaceClassLID == raceClassLIDInEvent).OrderBy(x => x.IsInvalid).ThenBy(x => x.FinalPosition).ToList();
                    long positionCounter = 1;
                    foreach (var orderedActiveSeriesEventResultViewModelForEventAndRaceClass in orderedActiveSeriesEventResultViewModelsForEventAndRaceClass)
                    {
                        orderedActiveSeriesEventResultViewModelForEventAndRaceClass.SetFinalPositionInSeriesInMemory(positionCounter);
                        positionCounter++;
                    }
                }
                // Set to 0 before scoring, so an inactive row keeps no points from an earlier
                // calculation for this event.
                foreach (var notActiveSeriesEventResultViewModel in seriesResultViewModels.Where(x => !x.IsActive).SelectMany(x => x.SeriesEventResultViewModels).Where(x => x.EventLID == seriesEvent.EventLID).ToList())
                {
                    notActiveSeriesEventResultViewModel.SetPointsBeforeAdjustmentInMemoryNoRefresh(0);
                }
                // Final results are regenerated for each event rather than read from the children,
                // and are matched by driver and race class. A child with no matching final result,
                // such as a placeholder, keeps whatever points it already had.
                var finalResultsForEvent = EventHelper.GenerateFinalResultsForEvent(seriesEvent.EventLID, isEventIsCompleteRequired);
                foreach (var activeSeriesEventResultViewModel in activeSeriesEventResultViewModels)
                {
                    var finalResult = finalResultsForEvent.Where(x => x.DriverLID == activeSeriesEventResultViewModel.DriverLID && x.RaceClassLID == activeSeriesEventResultViewModel.RaceClassLID).FirstOrDefault();
                    if (finalResult != null)
                    {
                        long? qualifyingPositionToUse = null;
                        // The series chooses whether qualifying points use the position in the
                        // whole event or the position among the series' active drivers in the
                        // class. Any other source type leaves the position null.
                        switch (series.QualifyingPositionSourceType)
                        {
                            case PositionSourceType.SeriesEvent:
                                qualifyingPositionToUse = activeSeriesEventResultViewModel.QualifyingPosition;
                                break;
                            case PositionSourceType.Series:
                                qualifyingPositionToUse = activeSeriesEventResultViewModel.QualifyingPositionInSeries;
                                break;
                        }
                        long? positionToUse = null;
                        // The same choice applies to the finishing position. Example: a driver 7th
                        // overall but 3rd among series drivers in the class is scored as 3rd when
                        // the source type is Series.
                        switch (series.FinalResultsPositionSourceType)
                        {
                            case PositionSourceType.SeriesEvent:
                                positionToUse = activeSeriesEventResultViewModel.FinalPosition;
                                break;
                            case PositionSourceType.Series:
                                positionToUse = activeSeriesEventResultViewModel.FinalPositionInSeries;
                                break;
                        }

                        var pointsForFinalResult = CalculatePointsForFinalResult(qualifyingPositionToUse, finalResult.QualifyingTotalPoints, finalResult.IsTopQualifier, finalResult.MainLapsInFirst, finalResult.MainLapsInSecond, finalResult.MainLapsInThird, finalResult.MainLaps, finalResult.MainTotalPoints, positionToUse, finalResult.IsInMainRound, finalResult.MainIsDisqualified, finalResult.MainIsDidNotStart, finalResult.MainIsDidNotFinish, seriesEvent.PointSourceType, seriesEvent.PointMultiplier, series.QualifyingPointSourceType, qualifyingSeriesPositionPointViewModels, series.QualifyingNoPositionPoints, series.AdditionalPointsTQ, series.MainRacePointsLapInFirst, series.MainRacePointsLapInSecond, series.MainRacePointsLapInThird, series.MainRacePointsEachLap, series.FinalResultsPointSourceType, finalResultSeriesPositionPointViewModels, series.FinalResultsNoPositionPoints, series.IsNotInMainForFinalResultsReplacementEnabled, series.NotInMainForFinalResultsReplacement, series.IsDisqualificationForFinalResultsReplacementEnabled, series.DisqualificationForFinalResultsReplacement, series.IsDidNotStartForFinalResultsReplacementEnabled, series.DidNotStartForFinalResultsReplacement, series.IsDidNotFinishForFinalResultsReplacementEnabled, series.DidNotFinishForFinalResultsReplacement);
                        // Both callers in this class recompute totals after this method returns,
                        // so only the event child's points are set here.
                        activeSeriesEventResultViewModel.SetPointsBeforeAdjustmentInMemoryNoRefresh(pointsForFinalResult);
                    }
                }
            }
            return seriesResultViewModels;
        }
        /// <summary>
        /// Scores a final result with its own qualifying and finishing positions, for callers that
        /// have no in-series positions.
        /// </summary>
        private static decimal CalculatePointsForFinalResult(FinalResult finalResult, SeriesEventPointSourceType seriesEventPointSourceType, long eventResultPointMultiplier, PointSourceType qualifyingPointSourceType, List<SeriesPointTypePositionPointViewModel> qualifyingSeriesPositionPointsViewModels, decimal qualifyingNoPositionPoints, decimal additionalPointsTQ, decimal mainRacePointsLapInFirst, decimal mainRacePointsLapInSecond, decimal mainRacePointsLapInThird, decimal mainRacePointsEachLap, PointSourceType finalResultsPointSourceType, List<SeriesPointTypePositionPointViewModel> finalResultSeriesPositionPointsViewModels, decimal finalResultsNoPositionPoints, bool isNotInMainForFinalResultsReplacementEnabled, decimal notInMainForFinalResultsReplacement, bool isDisqualificationForFinalResultsReplacementEnabled, decimal disqualificationForFinalResultsReplacement, bool isDidNotStartForFinalResultsReplacementEnabled, decimal didNotStartForFinalResultsReplacement, bool isDidNotFinishForFinalResultsReplacementEnabled, decimal didNotFinishForFinalResultsReplacement)
        {
            return CalculatePointsForFinalResult(finalResult.QualifyingPosition, finalResult.QualifyingTotalPoints, finalResult.IsTopQualifier, finalResult.MainLapsInFirst, finalResult.MainLapsInSecond, finalResult.MainLapsInThird, finalResult.MainLaps, finalResult.MainTotalPoints, finalResult.Position, finalResult.IsInMainRound, finalResult.MainIsDisqualified, finalResult.MainIsDidNotStart, finalResult.MainIsDidNotFinish, seriesEventPointSourceType, eventResultPointMultiplier, qualifyingPointSourceType, qualifyingSeriesPositionPointsViewModels, qualifyingNoPositionPoints, additionalPointsTQ, mainRacePointsLapInFirst, mainRacePointsLapInSecond, mainRacePointsLapInThird, mainRacePointsEachLap, finalResultsPointSourceType, finalResultSeriesPositionPointsViewModels, finalResultsNoPositionPoints, isNotInMainForFinalResultsReplacementEnabled, notInMainForFinalResultsReplacement, isDisqualificationForFinalResultsReplacementEnabled, disqualificationForFinalResultsReplacement, isDidNotStartForFinalResultsReplacementEnabled, didNotStartForFinalResultsReplacement, isDidNotFinishForFinalResultsReplacementEnabled, didNotFinishForFinalResultsReplacement);
        }
        /// <summary>
        /// Computes the points for one event child. With MainPositionAndQualifying, the total is
        /// qualifying points, plus the top-qualifier bonus, plus each lap count times its rate,
        /// plus finishing points. Each points part is looked up in a position table, or taken from
        /// the result's own points, with a fallback when the position is not in the table. With
        /// MainPoints, the total is just mainTotalPoints. The sum is then multiplied by the event's
        /// multiplier; any other source type gives 0.
        /// </summary>
        private static decimal CalculatePointsForFinalResult(long? qualifyingPosition, decimal qualifyingTotalPoints, bool isTopQualifier, long mainLapsInFirst, long mainLapsInSecond, long mainLapsInThird, long mainLaps, decimal mainTotalPoints, long? position, bool isInMainRound, bool mainIsDisqualified, bool mainIsDidNotStart, bool mainIsDidNotFinish, SeriesEventPointSourceType seriesEventPointSourceType, long eventResultPointMultiplier, PointSourceType qualifyingPointSourceType, List<SeriesPointTypePositionPointViewModel> qualifyingSeriesPositionPointsViewModels, decimal qualifyingNoPositionPoints, decimal additionalPointsTQ, decimal mainRacePointsLapInFirst, decimal mainRacePointsLapInSecond, decimal mainRacePointsLapInThird, decimal mainRacePointsEachLap, PointSourceType finalResultsPointSourceType, List<SeriesPointTypePositionPointViewModel> finalResultSeriesPositionPointsViewModels, decimal finalResultsNoPositionPoints, bool isNotInMainForFinalResultsReplacementEnabled, decimal notInMainForFinalResultsReplacement, bool isDisqualificationForFinalResultsReplacementEnabled, decimal disqualificationForFinalResultsReplacement, bool isDidNotStartForFinalResultsReplacementEnabled, decimal didNotStartForFinalResultsReplacement, bool isDidNotFinishForFinalResultsReplacementEnabled, decimal didNotFinishForFinalResultsReplacement)
        {
            var pointsForFinalResult = 0m;
            var pointsForQualifying = 0m;
            if (seriesEventPointSourceType == SeriesEventPointSourceType.MainPositionAndQualifying)
            {
                if (qualifyingPointSourceType == PointSourceType.Position)
                {
                    // The lookup takes the first table entry whose Position equals the qualifying
                    // position. A position beyond the table falls back to
                    // qualifyingNoPositionPoints. Example: with a table for positions 1 to 10,
                    // qualifying 12th gives the no-position value.
                    var seriesPointTypePositionPointForQualifyingPosition = qualifyingSeriesPositionPointsViewModels.Where(x => x.Position == qualifyingPosition).FirstOrDefault();
                    if (seriesPointTypePositionPointForQualifyingPosition != null)
                    {
                        pointsForQualifying = seriesPointTypePositionPointForQualifyingPosition.Points;
                    }
                    else
                    {
                        pointsForQualifying = qualifyingNoPositionPoints;
                    }
                }
                else if (qualifyingPointSourceType == PointSourceType.Points)
                {
                    pointsForQualifying = qualifyingTotalPoints;
                }

                pointsForFinalResult += pointsForQualifying;
                if (isTopQualifier)
                {
                    pointsForFinalResult += additionalPointsTQ;
                }
                // Lap points add up per category. Example: 3 laps in first at 2 points each and 20
                // laps at 0.5 each add 6 + 10 = 16.
                pointsForFinalResult += mainLapsInFirst * mainRacePointsLapInFirst;
                pointsForFinalResult += mainLapsInSecond * mainRacePointsLapInSecond;
                pointsForFinalResult += mainLapsInThird * mainRacePointsLapInThird;
                pointsForFinalResult += mainLaps * mainRacePointsEachLap;
            }

            var pointsForPosition = 0m;
            // MainPoints ignores qualifying, the bonus, laps and every replacement; only
            // mainTotalPoints is multiplied.
            if (seriesEventPointSourceType == SeriesEventPointSourceType.MainPoints)
            {
                pointsForPosition = mainTotalPoints;
                pointsForFinalResult += pointsForPosition;
            }
            else if (seriesEventPointSourceType == SeriesEventPointSourceType.MainPositionAndQualifying)
            {
                if (finalResultsPointSourceType == PointSourceType.Position)
                {
                    var seriesPointTypePositionPointForResultPosition = finalResultSeriesPositionPointsViewModels.Where(x => x.Position == position).FirstOrDefault();
                    if (seriesPointTypePositionPointForResultPosition != null)
                    {
                        pointsForPosition = seriesPointTypePositionPointForResultPosition.Points;
                    }
                    else
                    {
                        pointsForPosition = finalResultsNoPositionPoints;
                    }
                }
                else if (finalResultsPointSourceType == PointSourceType.Points)
                {
                    pointsForPosition = mainTotalPoints;
                }
                // Replacements override only the finishing points, never the qualifying or lap
                // points. They are applied in a fixed order, so the last one that applies wins. A
                // driver who is both not in the main and did-not-finish, with both replacements
                // enabled, gets the did-not-finish value.
                if (isNotInMainForFinalResultsReplacementEnabled)
                {
                    if (isInMainRound == false)
                    {
                        pointsForPosition = notInMainForFinalResultsReplacement;
                    }
                }
                if (isDisqualificationForFinalResultsReplacementEnabled)
                {
                    if (mainIsDisqualified == true)
                    {
                        pointsForPosition = disqualificationForFinalResultsReplacement;
                    }
                }
                if (isDidNotStartForFinalResultsReplacementEnabled)
                {
                    if (mainIsDidNotStart == true)
                    {
                        pointsForPosition = didNotStartForFinalResultsReplacement;
                    }
                }
                if (isDidNotFinishForFinalResultsReplacementEnabled)
                {
                    if (mainIsDidNotFinish == true)
                    {
                        pointsForPosition = didNotFinishForFinalResultsReplacement;
                    }
                }
                pointsForFinalResult += pointsForPosition;
            }

            // Worked total: qualifying worth 8, no top-qualifier bonus, 3 laps in first at 1
            // point, a finish worth 50 and a multiplier of 2 give (8 + 3 + 50) × 2 = 122. A
            // multiplier of 0 gives the event 0 points.
            pointsForFinalResult *= eventResultPointMultiplier;

            return pointsForFinalResult;
        }
        #region Manufacturer
        /// <summary>
        /// Manufacturer standings for a series across all its active series events. Returns null
        /// for a null series and an empty list when the series has no active series events.
        /// </summary>
        public static List<SeriesManufacturerResultViewModel> GenerateSeriesManufacturerResultViewModels(Series series, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount)
        {
            if (series == null)
            {
                return null;
            }
            var seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(series.LID);
            if (seriesEvents.Count == 0)
            {
                return new List<SeriesManufacturerResultViewModel>();
            }
            return GenerateSeriesManufacturerResultViewModels(series, seriesEvents, raceClassesToUse, isUsedPerEventPerClassCount);
        }
        /// <summary>
        /// Generates driver standings for the given events without loaded rows, then derives
        /// manufacturer standings from them. No adjustments are carried over, and rows below the
        /// thresholds are already removed.
        /// </summary>
        public static List<SeriesManufacturerResultViewModel> GenerateSeriesManufacturerResultViewModels(Series series, List<SeriesEvent> seriesEvents, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount)
        {
            var seriesResultViewModels = GenerateSeriesResultViewModelsWithSeriesEvents(series, seriesEvents, loadedSeriesResultViewModels: null);
            return GenerateSeriesManufacturerResultViewModels(seriesResultViewModels, raceClassesToUse, isUsedPerEventPerClassCount);
        }
        /// <summary>
        /// The software edition decides which manufacturer field groups the results. MatchRace and
        /// EnduroSpeed use the chassis manufacturer, the other listed editions use the global
        /// manufacturer, and any other edition gets an empty list.
        /// </summary>
        public static List<SeriesManufacturerResultViewModel> GenerateSeriesManufacturerResultViewModels(List<SeriesResultViewModel> seriesResultViewModels, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount)
        {
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.MatchRace:
                case SoftwareEdition.EnduroSpeed:
                    return GenerateSeriesGlobalChassisManufacturerResultViewModels(seriesResultViewModels, raceClassesToUse, isUsedPerEventPerClassCount);
                case SoftwareEdition.Enduro:
                case SoftwareEdition.PartialJudging:
                case SoftwareEdition.Race60:
                case SoftwareEdition.RCM:
                case SoftwareEdition.PointScore:
                    return GenerateSeriesGlobalManufacturerResultViewModels(seriesResultViewModels, raceClassesToUse, isUsedPerEventPerClassCount);
            }
            return new List<SeriesManufacturerResultViewModel>();
        }
        /// <summary>
        /// Builds one standings entry per chassis manufacturer seen on rows of the chosen race
        /// classes. Each entry collects the valid event results of active rows in those classes
        /// whose event-level chassis manufacturer matches. Drops, totals and tie-breaks are then
        /// applied, and all entries are numbered from 1. Null or empty input gives an empty list.
        /// </summary>
        public static List<SeriesManufacturerResultViewModel> GenerateSeriesGlobalChassisManufacturerResultViewModels(List<SeriesResultViewModel> seriesResultViewModels, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount)
        {
            var seriesManufacturerResultViewModels = new List<SeriesManufacturerResultViewModel>();
            if (seriesResultViewModels == null)
            {
                return seriesManufacturerResultViewModels;
            }
            if (seriesResultViewModels.Count == 0)
            {
                return seriesManufacturerResultViewModels;
            }
            // Candidates come from the row-level chassis manufacturer of every row in the chosen
            // classes, including inactive rows, and Distinct relies on that type's equality. A
            // manufacturer that appears only on event results, never on a row, gets no entry.
            var distinctGlobalChassisManufacturers = seriesResultViewModels.Where(x => raceClassesToUse.Select(a => a.LID).Contains(x.RaceClassLID)).Select(x => x.GlobalChassisManufacturer).Distinct().ToList();
            foreach (var distinctGlobalChassisManufacturer in distinctGlobalChassisManufacturers)
            {
                if (distinctGlobalChassisManufacturer == null)
                {
                    continue;
                }
                // Each entry is created with exactly one of the two manufacturer kinds set.
                var seriesManufacturerResultViewModel = new SeriesManufacturerResultViewModel(globalManufacturer: null, globalChassisManufacturer: distinctGlobalChassisManufacturer);
                // Membership is decided per event result, by its own chassis manufacturer. A
                // driver whose registrations named different chassis makers therefore counts
                // toward each of them. Placeholders are excluded as invalid.
                foreach (var seriesEventResultViewModel in seriesResultViewModels.Where(x => x.IsActive && raceClassesToUse.Select(a => a.LID).Contains(x.RaceClassLID)).SelectMany(x => x.SeriesEventResultViewModels).Where(x => !x.IsInvalid && x.GlobalChassisManufacturer?.ID == distinctGlobalChassisManufacturer.ID).ToList())
                {
                    // The driver row is the one that holds the event result.
                    var seriesResultViewModel = seriesResultViewModels.Where(x => x.IsActive).Where(x => x.SeriesEventResultViewModels.Contains(seriesEventResultViewModel)).FirstOrDefault();
                    if (seriesResultViewModel != null)
                    {
                        var seriesManufacturerEventResultViewModel = new SeriesManufacturerEventResultViewModel(seriesManufacturerResultViewModel, seriesEventResultViewModel, seriesResultViewModel.RaceClass, seriesResultViewModel.PermanentNumber, seriesResultViewModel.PrimaryColor, seriesResultViewModel.SecondaryColor, seriesResultViewModel.Driver);
                        seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Add(seriesManufacturerEventResultViewModel);
                    }
                }
                // Drops are chosen from the collected event results before the entry's points are
                // totalled.
                seriesManufacturerResultViewModel.SetDrops(isUsedPerEventPerClassCount);
                seriesManufacturerResultViewModel.CalculatePointsAndInMemoryTotals();
                seriesManufacturerResultViewModels.Add(seriesManufacturerResultViewModel);
            }
            if (seriesManufacturerResultViewModels.Count == 0)
            {
                return seriesManufacturerResultViewModels;
            }
            // One largest finishing position across all manufacturers is passed to every entry's
            // tie-break calculation, together with the chosen race classes.
            var largestPositionFinishInSeries = seriesManufacturerResultViewModels.Max(x => x.GetLargestPositionFinish());
            foreach (var seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
            {
                // If we update, update the rules!!!
                seriesManufacturerResultViewModel.CalculateTieBreakers(largestPositionFinishInSeries, raceClassesToUse);
            }
            // Sorted by points, highest first, then by PositionCountList, highest first by its own
            // ordering, then by the lower BestFinishSumInLastEvent. Unlike the driver standings,
            // every entry gets a position, even one with no results.
            seriesManufacturerResultViewModels = seriesManufacturerResultViewModels.OrderByDescending(x => x.Points).ThenByDescending(x => x.PositionCountList).ThenBy(x => x.BestFinishSumInLastEvent).ToList();
            long firstPosition = 1;
            foreach (var seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
            {
                seriesManufacturerResultViewModel.Position = firstPosition;
                firstPosition++;
            }
            return seriesManufacturerResultViewModels;
        }
        /// <summary>
        /// Follows the same steps as the chassis version, keyed on the global manufacturer. It
        /// walks the active rows directly, so each event result's owning row is known without a
        /// search.
        /// </summary>
        public static List<SeriesManufacturerResultViewModel> GenerateSeriesGlobalManufacturerResultViewModels(List<SeriesResultViewModel> seriesResultViewModels, List<RaceClass> raceClassesToUse, long isUsedPerEventPerClassCount)
        {
            var seriesManufacturerResultViewModels = new List<SeriesManufacturerResultViewModel>();
            if (seriesResultViewModels == null)
            {
                return seriesManufacturerResultViewModels;
            }
            if (seriesResultViewModels.Count == 0)
            {
                return seriesManufacturerResultViewModels;
            }
            // Candidates come from the row-level manufacturers of all rows in the chosen classes,
            // active or not; null is skipped by the check below.
            var distinctGlobalManufacturers = seriesResultViewModels.Where(x => raceClassesToUse.Select(a => a.LID).Contains(x.RaceClassLID)).Select(x => x.GlobalManufacturer).Distinct().ToList();
            foreach (var distinctGlobalManufacturer in distinctGlobalManufacturers)
            {
                if (distinctGlobalManufacturer != null)
                {
                    var seriesManufacturerResultViewModel = new SeriesManufacturerResultViewModel(distinctGlobalManufacturer, null);
                    foreach (var seriesResultViewModel in seriesResultViewModels.Where(x => x.IsActive && raceClassesToUse.Select(a => a.LID).Contains(x.RaceClassLID)).ToArray())
                    {
                        // Only valid event results whose own global manufacturer matches are
                        // counted. Placeholders are invalid and carry no manufacturer, so they
                        // never count.
                        foreach (var seriesEventResultViewModel in seriesResultViewModel.SeriesEventResultViewModels.Where(x => !x.IsInvalid && x.GlobalManufacturer?.ID == distinctGlobalManufacturer.ID).ToArray())
                        {
                            var seriesManufacturerEventResultViewModel = new SeriesManufacturerEventResultViewModel(seriesManufacturerResultViewModel, seriesEventResultViewModel, seriesResultViewModel.RaceClass, seriesResultViewModel.PermanentNumber, seriesResultViewModel.PrimaryColor, seriesResultViewModel.SecondaryColor, seriesResultViewModel.Driver);
                            seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Add(seriesManufacturerEventResultViewModel);
                        }
                    }
                    seriesManufacturerResultViewModel.SetDrops(isUsedPerEventPerClassCount);
                    seriesManufacturerResultViewModel.CalculatePointsAndInMemoryTotals();
                    seriesManufacturerResultViewModels.Add(seriesManufacturerResultViewModel);
                }
            }
            if (seriesManufacturerResultViewModels.Count == 0)
            {
                return seriesManufacturerResultViewModels;
            }
            var largestPositionFinishInSeries = seriesManufacturerResultViewModels.Max(x => x.GetLargestPositionFinish());
            foreach (var seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
            {
                // If we update, update the rules!!!
                seriesManufacturerResultViewModel.CalculateTieBreakers(largestPositionFinishInSeries, raceClassesToUse);
            }
            // Same ordering and numbering as the chassis standings: every entry gets a position
            // from 1.
            seriesManufacturerResultViewModels = seriesManufacturerResultViewModels.OrderByDescending(x => x.Points).ThenByDescending(x => x.PositionCountList).ThenBy(x => x.BestFinishSumInLastEvent).ToList();
            long firstPosition = 1;
            foreach (var seriesManufacturerResultViewModel in seriesManufacturerResultViewModels)
            {
                seriesManufacturerResultViewModel.Position = firstPosition;
                firstPosition++;
            }
            return seriesManufacturerResultViewModels;
        }
        #endregion Manufacturer
    }
}
