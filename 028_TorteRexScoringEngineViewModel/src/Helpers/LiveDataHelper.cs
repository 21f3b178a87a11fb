/*
 * Starts live data broadcasting and turns scoring state into the plain strings and status values
 * that the broadcast and device-center layers consume. StartLiveData checks the shared
 * ScoringEngineGlobal state in a fixed order. It may write a cloud ID back onto the selected track
 * or event, then hands the account, event ID and mode to the broadcast worker. The remaining
 * public methods are stateless converters. Some map race or practice state to "staging", "running"
 * or "complete" or to a RaceStatus. Others build p/g/o-keyed placeholder dictionaries, or join
 * record fields into delimited strings. Those strings use '|' between fields and, inside the
 * driver record, '/' and '~' for nested sector and segment groups.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Broadcasting.Objects.Methods;
using SendSeasonPointsData = TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Static helper with extension-method support (ConvertStringToBroadcastingString uses "this
    /// string"), so the class must stay static and non-nested for that extension to compile.
    /// Everything except StartLiveData and the two private verifiers is a pure function of its
    /// arguments and touches no global state.
    /// </summary>
    public static class LiveDataHelper
    {
        private static readonly object _locker = new object();

        #region StartLiveData()

        /// <summary>
        /// Runs the guard checks in order and stops at the first failure, so at most one error
        /// message is shown per call. showErrorPrompt only controls whether a message box appears;
        /// a failed check returns silently either way, and nothing reports failure to the caller.
        /// The broadcast worker is reached only when every applicable check passes.
        /// </summary>
        public static void StartLiveData(bool showErrorPrompt)
        {
            //Cannot broadcast when forced login is enabled
            if (ScoringEngineGlobal.IsForcedLoginMode && !ScoringEngineGlobal.AllowForcedLoginBroadcasting)
            {
                // Forced login blocks live data unless AllowForcedLoginBroadcasting overrides it;
                // both flags must agree before anything else is checked.
                if (showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Live Data Error", "Live data is not available on a forced login.");
                // Returning here also skips the track and event verification, so no cloud sync is
                // attempted in this mode.
                return;
            }

            //Cannot broadcast when scoring engine is running as a child and broadcast worker is set to null
            if (ScoringEngineGlobal.IsChild == true)
            {
                // This guard runs before BroadcastWorker is dereferenced at the end of the method,
                // so a child instance never reaches that call.
                if (showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Live Data Error", "Live data is not available while running in child mode.");
                // Returning before the track check means a child instance never triggers
                // DataManager lookups or forced cloud syncs.
                return;
            }

            //-----------------------------------------------------
            //Verify the global track ID is not null
            //-----------------------------------------------------
            if (VerifySelectedTrackIDNotNull(showErrorPrompt) == false) return;

            //-----------------------------------------------------
            //Verify the global event ID is not null
            //-----------------------------------------------------
            BroadcastMode broadcastMode = BroadcastMode.Race;
            // The track check above runs in both modes, but only race mode goes on to require an
            // event. A practice session can therefore broadcast with no event selected, and
            // localEventID then stays null.
            if (ScoringEngineGlobal.IsPracticeRunning == true)
            {
                // Practice takes priority: if IsPracticeRunning is true, the mode is
                // PracticeSingleSession whatever event is selected, and the event verification is
                // skipped entirely.
                broadcastMode = BroadcastMode.PracticeSingleSession;
            }
            else
            {
                //Race mode requires event ID for the url
                if (VerifySelectedEventIDNotNull(showErrorPrompt) == false) return;
                // VerifySelectedEventIDNotNull may have written a synced cloud ID onto
                // SelectedEvent.ID just before this point. The event ID is read below, after that
                // call, so the freshly synced value is the one sent. Reading it before the
                // verification would send null for an event that was only just synced.
                broadcastMode = BroadcastMode.Race;
            };

            //-----------------------------------------------------
            //Create the local event object
            //-----------------------------------------------------
            long? localEventID = null;
            // Null-safe read: in practice mode SelectedEvent may be null or lack an ID, and either
            // case leaves localEventID null instead of throwing.
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // In race mode this is always true by this point, because the verifier returns
                // false unless SelectedEvent.ID ends up with a value.
                if (ScoringEngineGlobal.SelectedEvent.ID.HasValue == true)
                {
                    // Copies the value out of the nullable, so the broadcast call receives a long?
                    // holding the ID, or null as set above.
                    localEventID = ScoringEngineGlobal.SelectedEvent.ID.Value;
                }
            }

            //-----------------------------------------------------
            //Start live data
            //-----------------------------------------------------
            ScoringEngineGlobal.BroadcastWorker.BroadcastStart(ScoringEngineGlobal.Account.ID, localEventID, ScoringEngineGlobal.IsEventBroadcastActive, broadcastMode);
        }

        #endregion

        #region ConvertStringToBroadcastingString()

        /// <summary>
        /// Extension method meant for free text that will be embedded in the '|'-delimited records.
        /// Null, empty and whitespace-only input all come back as string.Empty, never null. For
        /// example, "   " gives "", and "Team|Red" gives "TeamRed".
        /// </summary>
        public static string ConvertStringToBroadcastingString(this string input)
        {
            // Handles null before Replace is called, since calling Replace on a null string would
            // throw.
            if (string.IsNullOrWhiteSpace(input) == true) return string.Empty;

            // Only the pipe is removed. '~' and '/' are kept, even though
            // ConvertDriverDataDetailToStringPipeDelimited uses them as nested separators. The
            // converters in this file join field values as they are, without stripping anything,
            // so a pipe left in a name would add an extra field for whoever splits the record.
            return input.Replace("|", "");
        }

        #endregion

        #region ConvertPracticeModeToBroadcastRaceStatus()

        /// <summary>
        /// Maps practice state to the same three status strings that
        /// ConvertRaceStateToBroadcastRaceStatus produces, so consumers see one vocabulary for both
        /// race and practice. Drag-race display uses only the two drag flags. Every other display
        /// mode uses only isControlledPracticeRunning and practiceMode. Each branch ignores the
        /// parameters that belong to the other branch.
        /// </summary>
        public static string ConvertPracticeModeToBroadcastRaceStatus(TorteRex.ScoringEngine.Model.Enums.PracticeDisplayMode practiceDisplayMode, bool isDragRaceStarted, bool isDragRaceFinished, bool isControlledPracticeRunning, PracticeMode practiceMode)
        {
            // The display mode picks which set of flags is read. A drag race with
            // isControlledPracticeRunning true is still decided only by the drag flags.
            if (practiceDisplayMode == TorteRex.ScoringEngine.Model.Enums.PracticeDisplayMode.DragRace)
            {
                // Finished is tested first, so finished=true with started=true gives "complete".
                // Finished=true with started=false also gives "complete".
                if (isDragRaceFinished == true)
                {
                    // Completed drag race.
                    return "complete";
                }
                else
                {
                    // Reached only when the drag race is not finished; started alone means it is
                    // in progress.
                    if (isDragRaceStarted == true)
                    {
                        // Started but not finished.
                        return "running";
                    }
                    else
                    {
                        // Neither flag set: the drag race is still being staged.
                        return "staging";
                    }
                }
            }
            else
            {
                // Outside drag racing, not running means "complete", not "staging". A practice
                // that was never started therefore reports as complete.
                if (isControlledPracticeRunning == true)
                {
                    // Only two practice modes count as actively running. Any other PracticeMode
                    // value, including ones added later, falls to the default case.
                    switch (practiceMode)
                    {
                        // Round mode while controlled practice runs.
                        case PracticeMode.RoundMode:
                            // Same result as SwitchMode; the two cases differ only in the enum
                            // value.
                            return "running";
                        // Switch mode while controlled practice runs.
                        case PracticeMode.SwitchMode:
                            // Reported the same as round mode.
                            return "running";
                        // Covers every other practice mode value.
                        default:
                            // Running, but in a mode not listed above, is reported as "staging".
                            return "staging";
                    }
                }
                else
                {
                    // Controlled practice is not running.
                    return "complete";
                }
            }
        }

        #endregion

        #region ConertRaceStateToBroadcastRaceStatus()

        /// <summary>
        /// Groups the race states into three status strings. Pre-start states map to "staging".
        /// States while cars are still on track, including the wait after the timer ends, map to
        /// "running". Post-race states map to "complete". ConvertRaceStateToDeviceCenterRaceStatus
        /// below uses the same grouping with an enum result, so the two switches need to change
        /// together.
        /// </summary>
        public static string ConvertRaceStateToBroadcastRaceStatus(TorteRex.ScoringEngine.ViewModel.Enums.RaceState raceState)
        {
            // One case per listed state; anything unlisted, such as a state added to RaceState
            // later, falls to "staging".
            switch (raceState)
            {
                // No race loaded is still shown as staging, not as an empty or unknown status.
                case RaceState.NoRaceLoaded:
                    // Pre-start group.
                    return "staging";
                // Drivers still checking in.
                case RaceState.WaitingForDriversToCheckIn:
                    // Pre-start group.
                    return "staging";
                // All drivers ready but not yet started.
                case RaceState.DriversReady:
                    // Last pre-start state; the next listed state is reported as running.
                    return "staging";
                // With a staggered start, the race counts as running once this state is reached,
                // before every car has crossed the loop.
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    // First running state.
                    return "running";
                // Normal racing.
                case RaceState.Racing:
                    // Running group.
                    return "running";
                // The race timer has expired but cars are still finishing, so the status stays
                // running until the state changes.
                case RaceState.RaceTimerFinishedWaitingForDrivers:
                    // Last running state.
                    return "running";
                // Bump-up selection comes after the race, so it already counts as complete.
                case RaceState.BumpUpSelection:
                    // Complete group.
                    return "complete";
                // Race fully finished.
                case RaceState.RaceFinished:
                    // Complete group.
                    return "complete";
                // Fallback for any value not listed above.
                default:
                    // Unknown states are reported as staging, the same as the pre-start group.
                    return "staging";
            }
        }

        #endregion

        #region ConvertRaceStateToDeviceCenterRaceStatus()

        /// <summary>
        /// Device-center counterpart of ConvertRaceStateToBroadcastRaceStatus. It keeps
        /// case-for-case the same staging/running/complete grouping and the same staging fallback,
        /// but returns the RaceStatus enum instead of a string.
        /// </summary>
        public static RaceStatus ConvertRaceStateToDeviceCenterRaceStatus(TorteRex.ScoringEngine.ViewModel.Enums.RaceState raceState)
        {
            // Keep this case list aligned with the broadcast switch, so both consumers agree on
            // the status of any given race state.
            switch (raceState)
            {
                // Pre-start group starts.
                case RaceState.NoRaceLoaded:
                    // Same result as the broadcast string "staging".
                    return RaceStatus.Staging;
                // Check-in phase.
                case RaceState.WaitingForDriversToCheckIn:
                    // Staging.
                    return RaceStatus.Staging;
                // Drivers ready.
                case RaceState.DriversReady:
                    // Last staging state.
                    return RaceStatus.Staging;
                // Staggered start counts as running.
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    // Running group starts.
                    return RaceStatus.Running;
                // Normal racing.
                case RaceState.Racing:
                    // Running.
                    return RaceStatus.Running;
                // Timer expired, drivers still finishing.
                case RaceState.RaceTimerFinishedWaitingForDrivers:
                    // Still running.
                    return RaceStatus.Running;
                // Post-race selection.
                case RaceState.BumpUpSelection:
                    // Complete group starts.
                    return RaceStatus.Complete;
                // Race finished.
                case RaceState.RaceFinished:
                    // Complete.
                    return RaceStatus.Complete;
                // Unlisted states.
                default:
                    // Fallback matches the broadcast mapping's "staging".
                    return RaceStatus.Staging;
            }
        }

        #endregion

        #region GenerateNullDriverDataDictionary()

        /// <summary>
        /// Builds one placeholder entry per race position, keyed "p1" through "pN" with null
        /// values. N=3 gives p1, p2 and p3, all null. Zero or a negative count gives an empty
        /// dictionary, because the loop body never runs. The keys are 1-based even though the loop
        /// counter starts at 0.
        /// </summary>
        public static Dictionary<string, string> GenerateNullDriverDataDictionary(int numberOfDriversInRace)
        {
            // Created fresh on every call, so callers can fill or change it without affecting
            // other callers.
            Dictionary<string, string> nullDriverLIDPipeDelimitedData = new Dictionary<string, string>();
            // Each index gives a distinct key, so Add never meets a duplicate key and cannot throw
            // for that reason.
            for (int i = 0; i < numberOfDriversInRace; i++)
            {
                // i + 1 turns the 0-based counter into the 1-based key: i=0 gives "p1".
                nullDriverLIDPipeDelimitedData.Add(string.Format("p{0}", i + 1), null);
            }
            // Every value is null; only the keys carry information.
            return nullDriverLIDPipeDelimitedData;
        }

        #endregion

        #region GenerateNullDriverGPSDataDictionary()

        /// <summary>
        /// Same pattern as GenerateNullDriverDataDictionary, but with a "g" prefix: a count of 2
        /// gives g1 and g2 with null values. A count of zero or less gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GenerateNullDriverGPSDataDictionary(int numberOfDriversInRace)
        {
            // New dictionary on every call.
            Dictionary<string, string> nullDriverLIDPipeDelimitedData = new Dictionary<string, string>();
            // One key per driver; indexes never repeat, so Add cannot hit a duplicate.
            for (int i = 0; i < numberOfDriversInRace; i++)
            {
                // Key for i=0 is "g1".
                nullDriverLIDPipeDelimitedData.Add(string.Format("g{0}", i + 1), null);
            }
            // All values null.
            return nullDriverLIDPipeDelimitedData;
        }

        #endregion

        #region GenerateNullObjectGPSDataDictionary()

        /// <summary>
        /// Same pattern again with an "o" prefix, sized by the number of GPS objects instead of
        /// drivers. A count of 4 gives o1 to o4, and zero gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GenerateNullObjectGPSDataDictionary(int numberOfGPSObjects)
        {
            // New dictionary on every call.
            Dictionary<string, string> nullDriverLIDPipeDelimitedData = new Dictionary<string, string>();
            // One key per object.
            for (int i = 0; i < numberOfGPSObjects; i++)
            {
                // Key for i=0 is "o1".
                nullDriverLIDPipeDelimitedData.Add(string.Format("o{0}", i + 1), null);
            }
            // All values null.
            return nullDriverLIDPipeDelimitedData;
        }

        #endregion

        #region GetRaceDataSortType()

        /// <summary>
        /// Generates the race data sort type.  This document represents the same sorting ordering process that counts down from the winning driver
        /// (meaning 1 is the winning driver, 2 is the second highest, etc...)
        /// </summary>
        public static string GetRaceDataSortType(SortingType sortingType)
        {
            //Cast the sorting type enum to a number
            long raceDataSortType = (long)sortingType;
            // The result is the enum's underlying number in decimal, not its name. A member whose
            // value is 2 becomes "2". Renumbering SortingType members therefore changes what is
            // sent, while renaming them does not.
            return raceDataSortType.ToString();
        }

        #endregion

        #region ConvertDriverDataDetailToStringPipeDelimited()

        /// <summary>
        /// Builds one driver record as 93 '|'-separated fields. Fields 0–21 are the basic columns,
        /// from position to temperature. Field 22 is the sector block. Fields 23–89 are the 67
        /// columns from currentSector to differenceHoleShotPositionToPositionOverall. Field 90 is
        /// the segment block, and fields 91–92 are currentSegment and isCurrentLapJoker. Inside the
        /// sector block, 20 sector groups are separated by '/', and each group holds 13 values
        /// separated by '~'. A null driverDataDetail throws a NullReferenceException at the first
        /// member access.
        /// </summary>
        public static string ConvertDriverDataDetailToStringPipeDelimited(DriverDataDetail driverDataDetail)
        {
            //Convert the driver data detail to a tilda and pipe delimited string
            string db_globaldriverdata = driverDataDetail.position + "|"
                + driverDataDetail.name + "|"
                + driverDataDetail.carNum + "|"
                + driverDataDetail.laps + "|"
                + driverDataDetail.lapTime + "|"
                + driverDataDetail.elapsedTime + "|"
                + driverDataDetail.pace + "|"
                + driverDataDetail.fastLap + "|"
                + driverDataDetail.eqn + "|"
                + driverDataDetail.done + "|"
                + driverDataDetail.checkedIn + "|"
                + driverDataDetail.driverLID + "|"
                + driverDataDetail.numPicks + "|"
                + driverDataDetail.country + "|"
                + driverDataDetail.sponsor + "|"
                + driverDataDetail.avgLap + "|"
                + driverDataDetail.differencePositionAbove + "|"
                + driverDataDetail.fastLapOn + "|"
                + driverDataDetail.broken + "|"
                + driverDataDetail.top3 + "|"
                + driverDataDetail.voltage + "|"
                + driverDataDetail.temperature + "|"
                //Sector data
                + driverDataDetail.s1Time + "~"
                + driverDataDetail.s1ElapsedTime + "~"
                + driverDataDetail.s1DateTime + "~"
                + driverDataDetail.s1PositionOverall + "~"
                + driverDataDetail.s1PositionInClass + "~"
                + driverDataDetail.s1TimeBehindLeaderOverall + "~"
                + driverDataDetail.s1TimeBehindLeaderInClass + "~"
                + driverDataDetail.s1TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s1TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s1IsFastestSectorOverall + "~"
                + driverDataDetail.s1IsFastestSectorPersonal + "~"
                + driverDataDetail.s1FastestSectorTimePersonal + "~"
                + driverDataDetail.s1FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s2Time + "~"
                + driverDataDetail.s2ElapsedTime + "~"
                + driverDataDetail.s2DateTime + "~"
                + driverDataDetail.s2PositionOverall + "~"
                + driverDataDetail.s2PositionInClass + "~"
                + driverDataDetail.s2TimeBehindLeaderOverall + "~"
                + driverDataDetail.s2TimeBehindLeaderInClass + "~"
                + driverDataDetail.s2TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s2TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s2IsFastestSectorOverall + "~"
                + driverDataDetail.s2IsFastestSectorPersonal + "~"
                + driverDataDetail.s2FastestSectorTimePersonal + "~"
                + driverDataDetail.s2FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s3Time + "~"
                + driverDataDetail.s3ElapsedTime + "~"
                + driverDataDetail.s3DateTime + "~"
                + driverDataDetail.s3PositionOverall + "~"
                + driverDataDetail.s3PositionInClass + "~"
                + driverDataDetail.s3TimeBehindLeaderOverall + "~"
                + driverDataDetail.s3TimeBehindLeaderInClass + "~"
                + driverDataDetail.s3TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s3TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s3IsFastestSectorOverall + "~"
                + driverDataDetail.s3IsFastestSectorPersonal + "~"
                + driverDataDetail.s3FastestSectorTimePersonal + "~"
                + driverDataDetail.s3FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s4Time + "~"
                + driverDataDetail.s4ElapsedTime + "~"
                + driverDataDetail.s4DateTime + "~"
                + driverDataDetail.s4PositionOverall + "~"
                + driverDataDetail.s4PositionInClass + "~"
                + driverDataDetail.s4TimeBehindLeaderOverall + "~"
                + driverDataDetail.s4TimeBehindLeaderInClass + "~"
                + driverDataDetail.s4TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s4TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s4IsFastestSectorOverall + "~"
                + driverDataDetail.s4IsFastestSectorPersonal + "~"
                + driverDataDetail.s4FastestSectorTimePersonal + "~"
                + driverDataDetail.s4FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s5Time + "~"
                + driverDataDetail.s5ElapsedTime + "~"
                + driverDataDetail.s5DateTime + "~"
                + driverDataDetail.s5PositionOverall + "~"
                + driverDataDetail.s5PositionInClass + "~"
                + driverDataDetail.s5TimeBehindLeaderOverall + "~"
                + driverDataDetail.s5TimeBehindLeaderInClass + "~"
                + driverDataDetail.s5TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s5TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s5IsFastestSectorOverall + "~"
                + driverDataDetail.s5IsFastestSectorPersonal + "~"
                + driverDataDetail.s5FastestSectorTimePersonal + "~"
                + driverDataDetail.s5FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s6Time + "~"
                + driverDataDetail.s6ElapsedTime + "~"
                + driverDataDetail.s6DateTime + "~"
                + driverDataDetail.s6PositionOverall + "~"
                + driverDataDetail.s6PositionInClass + "~"
                + driverDataDetail.s6TimeBehindLeaderOverall + "~"
                + driverDataDetail.s6TimeBehindLeaderInClass + "~"
                + driverDataDetail.s6TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s6TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s6IsFastestSectorOverall + "~"
                + driverDataDetail.s6IsFastestSectorPersonal + "~"
                + driverDataDetail.s6FastestSectorTimePersonal + "~"
                + driverDataDetail.s6FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s7Time + "~"
                + driverDataDetail.s7ElapsedTime + "~"
                + driverDataDetail.s7DateTime + "~"
                + driverDataDetail.s7PositionOverall + "~"
                + driverDataDetail.s7PositionInClass + "~"
                + driverDataDetail.s7TimeBehindLeaderOverall + "~"
                + driverDataDetail.s7TimeBehindLeaderInClass + "~"
                + driverDataDetail.s7TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s7TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s7IsFastestSectorOverall + "~"
                + driverDataDetail.s7IsFastestSectorPersonal + "~"
                + driverDataDetail.s7FastestSectorTimePersonal + "~"
                + driverDataDetail.s7FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s8Time + "~"
                + driverDataDetail.s8ElapsedTime + "~"
                + driverDataDetail.s8DateTime + "~"
                + driverDataDetail.s8PositionOverall + "~"
                + driverDataDetail.s8PositionInClass + "~"
                + driverDataDetail.s8TimeBehindLeaderOverall + "~"
                + driverDataDetail.s8TimeBehindLeaderInClass + "~"
                + driverDataDetail.s8TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s8TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s8IsFastestSectorOverall + "~"
                + driverDataDetail.s8IsFastestSectorPersonal + "~"
                + driverDataDetail.s8FastestSectorTimePersonal + "~"
                + driverDataDetail.s8FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s9Time + "~"
                + driverDataDetail.s9ElapsedTime + "~"
                + driverDataDetail.s9DateTime + "~"
                + driverDataDetail.s9PositionOverall + "~"
                + driverDataDetail.s9PositionInClass + "~"
                + driverDataDetail.s9TimeBehindLeaderOverall + "~"
                + driverDataDetail.s9TimeBehindLeaderInClass + "~"
                + driverDataDetail.s9TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s9TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s9IsFastestSectorOverall + "~"
                + driverDataDetail.s9IsFastestSectorPersonal + "~"
                + driverDataDetail.s9FastestSectorTimePersonal + "~"
                + driverDataDetail.s9FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s10Time + "~"
                + driverDataDetail.s10ElapsedTime + "~"
                + driverDataDetail.s10DateTime + "~"
                + driverDataDetail.s10PositionOverall + "~"
                + driverDataDetail.s10PositionInClass + "~"
                + driverDataDetail.s10TimeBehindLeaderOverall + "~"
                + driverDataDetail.s10TimeBehindLeaderInClass + "~"
                + driverDataDetail.s10TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s10TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s10IsFastestSectorOverall + "~"
                + driverDataDetail.s10IsFastestSectorPersonal + "~"
                + driverDataDetail.s10FastestSectorTimePersonal + "~"
                + driverDataDetail.s10FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s11Time + "~"
                + driverDataDetail.s11ElapsedTime + "~"
                + driverDataDetail.s11DateTime + "~"
                + driverDataDetail.s11PositionOverall + "~"
                + driverDataDetail.s11PositionInClass + "~"
                + driverDataDetail.s11TimeBehindLeaderOverall + "~"
                + driverDataDetail.s11TimeBehindLeaderInClass + "~"
                + driverDataDetail.s11TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s11TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s11IsFastestSectorOverall + "~"
                + driverDataDetail.s11IsFastestSectorPersonal + "~"
                + driverDataDetail.s11FastestSectorTimePersonal + "~"
                + driverDataDetail.s11FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s12Time + "~"
                + driverDataDetail.s12ElapsedTime + "~"
                + driverDataDetail.s12DateTime + "~"
                + driverDataDetail.s12PositionOverall + "~"
                + driverDataDetail.s12PositionInClass + "~"
                + driverDataDetail.s12TimeBehindLeaderOverall + "~"
                + driverDataDetail.s12TimeBehindLeaderInClass + "~"
                + driverDataDetail.s12TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s12TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s12IsFastestSectorOverall + "~"
                + driverDataDetail.s12IsFastestSectorPersonal + "~"
                + driverDataDetail.s12FastestSectorTimePersonal + "~"
                + driverDataDetail.s12FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s13Time + "~"
                + driverDataDetail.s13ElapsedTime + "~"
                + driverDataDetail.s13DateTime + "~"
                + driverDataDetail.s13PositionOverall + "~"
                + driverDataDetail.s13PositionInClass + "~"
                + driverDataDetail.s13TimeBehindLeaderOverall + "~"
                + driverDataDetail.s13TimeBehindLeaderInClass + "~"
                + driverDataDetail.s13TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s13TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s13IsFastestSectorOverall + "~"
                + driverDataDetail.s13IsFastestSectorPersonal + "~"
                + driverDataDetail.s13FastestSectorTimePersonal + "~"
                + driverDataDetail.s13FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s14Time + "~"
                + driverDataDetail.s14ElapsedTime + "~"
                + driverDataDetail.s14DateTime + "~"
                + driverDataDetail.s14PositionOverall + "~"
                + driverDataDetail.s14PositionInClass + "~"
                + driverDataDetail.s14TimeBehindLeaderOverall + "~"
                + driverDataDetail.s14TimeBehindLeaderInClass + "~"
                + driverDataDetail.s14TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s14TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s14IsFastestSectorOverall + "~"
                + driverDataDetail.s14IsFastestSectorPersonal + "~"
                + driverDataDetail.s14FastestSectorTimePersonal + "~"
                + driverDataDetail.s14FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s15Time + "~"
                + driverDataDetail.s15ElapsedTime + "~"
                + driverDataDetail.s15DateTime + "~"
                + driverDataDetail.s15PositionOverall + "~"
                + driverDataDetail.s15PositionInClass + "~"
                + driverDataDetail.s15TimeBehindLeaderOverall + "~"
                + driverDataDetail.s15TimeBehindLeaderInClass + "~"
                + driverDataDetail.s15TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s15TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s15IsFastestSectorOverall + "~"
                + driverDataDetail.s15IsFastestSectorPersonal + "~"
                + driverDataDetail.s15FastestSectorTimePersonal + "~"
                + driverDataDetail.s15FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s16Time + "~"
                + driverDataDetail.s16ElapsedTime + "~"
                + driverDataDetail.s16DateTime + "~"
                + driverDataDetail.s16PositionOverall + "~"
                + driverDataDetail.s16PositionInClass + "~"
                + driverDataDetail.s16TimeBehindLeaderOverall + "~"
                + driverDataDetail.s16TimeBehindLeaderInClass + "~"
                + driverDataDetail.s16TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s16TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s16IsFastestSectorOverall + "~"
                + driverDataDetail.s16IsFastestSectorPersonal + "~"
                + driverDataDetail.s16FastestSectorTimePersonal + "~"
                + driverDataDetail.s16FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s17Time + "~"
                + driverDataDetail.s17ElapsedTime + "~"
                + driverDataDetail.s17DateTime + "~"
                + driverDataDetail.s17PositionOverall + "~"
                + driverDataDetail.s17PositionInClass + "~"
                + driverDataDetail.s17TimeBehindLeaderOverall + "~"
                + driverDataDetail.s17TimeBehindLeaderInClass + "~"
                + driverDataDetail.s17TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s17TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s17IsFastestSectorOverall + "~"
                + driverDataDetail.s17IsFastestSectorPersonal + "~"
                + driverDataDetail.s17FastestSectorTimePersonal + "~"
                + driverDataDetail.s17FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s18Time + "~"
                + driverDataDetail.s18ElapsedTime + "~"
                + driverDataDetail.s18DateTime + "~"
                + driverDataDetail.s18PositionOverall + "~"
                + driverDataDetail.s18PositionInClass + "~"
                + driverDataDetail.s18TimeBehindLeaderOverall + "~"
                + driverDataDetail.s18TimeBehindLeaderInClass + "~"
                + driverDataDetail.s18TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s18TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s18IsFastestSectorOverall + "~"
                + driverDataDetail.s18IsFastestSectorPersonal + "~"
                + driverDataDetail.s18FastestSectorTimePersonal + "~"
                + driverDataDetail.s18FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s19Time + "~"
                + driverDataDetail.s19ElapsedTime + "~"
                + driverDataDetail.s19DateTime + "~"
                + driverDataDetail.s19PositionOverall + "~"
                + driverDataDetail.s19PositionInClass + "~"
                + driverDataDetail.s19TimeBehindLeaderOverall + "~"
                + driverDataDetail.s19TimeBehindLeaderInClass + "~"
                + driverDataDetail.s19TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s19TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s19IsFastestSectorOverall + "~"
                + driverDataDetail.s19IsFastestSectorPersonal + "~"
                + driverDataDetail.s19FastestSectorTimePersonal + "~"
                + driverDataDetail.s19FastestTimeToSectorPersonal + "/"
                + driverDataDetail.s20Time + "~"
                + driverDataDetail.s20ElapsedTime + "~"
                + driverDataDetail.s20DateTime + "~"
                + driverDataDetail.s20PositionOverall + "~"
                + driverDataDetail.s20PositionInClass + "~"
                + driverDataDetail.s20TimeBehindLeaderOverall + "~"
                + driverDataDetail.s20TimeBehindLeaderInClass + "~"
                + driverDataDetail.s20TimeBedhindPrecedingOverall + "~"
                + driverDataDetail.s20TimeBehindPrecedingInClass + "~"
                + driverDataDetail.s20IsFastestSectorOverall + "~"
                + driverDataDetail.s20IsFastestSectorPersonal + "~"
                + driverDataDetail.s20FastestSectorTimePersonal + "~"
                + driverDataDetail.s20FastestTimeToSectorPersonal + "|"
                //Remaining new data fields
                + driverDataDetail.currentSector + "|"
                + driverDataDetail.pitLaneActive + "|"
                + driverDataDetail.pitLaneTime + "|"
                + driverDataDetail.pitLaneCount + "|"
                + driverDataDetail.pitLaneLastEnterTime + "|"
                + driverDataDetail.primaryColor + "|"
                + driverDataDetail.secondaryColor + "|"
                + driverDataDetail.fastestSpeedTrapKph + "|"
                + driverDataDetail.fastestRaceLineKph + "|"
                + driverDataDetail.dq + "|"
                + driverDataDetail.isActiveCamDriver + "|"
                + driverDataDetail.cameraGridOrderNumber + "|"
                + driverDataDetail.jokerLaneCount + "|"
                + driverDataDetail.nickName + "|"
                + driverDataDetail.top5Avg + "|"
                + driverDataDetail.top10Avg + "|"
                + driverDataDetail.top15Avg + "|"
                + driverDataDetail.className + "|"
                + driverDataDetail.globalManufacturerID + "|"
                + driverDataDetail.globalChassisManufacturerID + "|"
                + driverDataDetail.differenceLeader + "|"
                + driverDataDetail.americanMotorcyclistAssociationNumber + "|"
                + driverDataDetail.sanctioningBodyID + "|"
                + driverDataDetail.top2Consecutive + "|"
                + driverDataDetail.driverID + "|"
                + driverDataDetail.raceLID + "|"
                + driverDataDetail.classID + "|"
                + driverDataDetail.classLID + "|"
                + driverDataDetail.staggeredStartDateTime + "|"
                + driverDataDetail.estimatedFinishTime + "|"
                + driverDataDetail.positionInClass + "|"
                + driverDataDetail.RT + "|"
                + driverDataDetail.ET + "|"
                + driverDataDetail.DialIn + "|"
                + driverDataDetail.ETDI + "|"
                + driverDataDetail.MPH + "|"
                + driverDataDetail.Margin + "|"
                + driverDataDetail.WL + "|"
                + driverDataDetail.laneNumber + "|"
                + driverDataDetail.isFalseStart + "|"
                + driverDataDetail.sixtyFootTime + "|"
                + driverDataDetail.midElapsedTime + "|"
                + driverDataDetail.positionOverall + "|"
                + driverDataDetail.adjustmentSeconds + "|"
                + driverDataDetail.teamName + "|"
                + driverDataDetail.latestSpeedTrapNumber + "|"
                + driverDataDetail.latestSpeedTrapKph + "|"
                + driverDataDetail.differencePositionAboveInClass + "|"
                + driverDataDetail.differenceLeaderInClass + "|"
                + driverDataDetail.differencePositionAboveOverall + "|"
                + driverDataDetail.differenceLeaderOverall + "|"
                + driverDataDetail.firstName + "|"
                + driverDataDetail.lastName + "|"
                + driverDataDetail.hometown + "|"
                + driverDataDetail.age + "|"
                + driverDataDetail.positionChangeSinceLastLap + "|"
                + driverDataDetail.chaseTopGroup + "|"
                + driverDataDetail.chaseBottomGroup + "|"
                + driverDataDetail.isLastLapBestOverall + "|"
                + driverDataDetail.isLastLapBestPersonal + "|"
                + driverDataDetail.isFastestLapBestOverall + "|"
                + driverDataDetail.isDNS + "|"
                + driverDataDetail.isDNF + "|"
                + driverDataDetail.isFastestTimeToSectorOverall + "|"
                + driverDataDetail.isFastestTimeToSectorPersonal + "|"
                + driverDataDetail.lapsLed + "|"
                + driverDataDetail.differenceHoleShotPositionToPositionOverall + "|"
                //Segment data
                + driverDataDetail.sg1Time + "~"
                + driverDataDetail.sg1ElapsedTime + "~"
                + driverDataDetail.sg1DateTime + "~"
                + driverDataDetail.sg1IsFastestSegmentOverall + "~"
                + driverDataDetail.sg1IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg1FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg2Time + "~"
                + driverDataDetail.sg2ElapsedTime + "~"
                + driverDataDetail.sg2DateTime + "~"
                + driverDataDetail.sg2IsFastestSegmentOverall + "~"
                + driverDataDetail.sg2IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg2FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg3Time + "~"
                + driverDataDetail.sg3ElapsedTime + "~"
                + driverDataDetail.sg3DateTime + "~"
                + driverDataDetail.sg3IsFastestSegmentOverall + "~"
                + driverDataDetail.sg3IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg3FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg4Time + "~"
                + driverDataDetail.sg4ElapsedTime + "~"
                + driverDataDetail.sg4DateTime + "~"
                + driverDataDetail.sg4IsFastestSegmentOverall + "~"
                + driverDataDetail.sg4IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg4FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg5Time + "~"
                + driverDataDetail.sg5ElapsedTime + "~"
                + driverDataDetail.sg5DateTime + "~"
                + driverDataDetail.sg5IsFastestSegmentOverall + "~"
                + driverDataDetail.sg5IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg5FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg6Time + "~"
                + driverDataDetail.sg6ElapsedTime + "~"
                + driverDataDetail.sg6DateTime + "~"
                + driverDataDetail.sg6IsFastestSegmentOverall + "~"
                + driverDataDetail.sg6IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg6FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg7Time + "~"
                + driverDataDetail.sg7ElapsedTime + "~"
                + driverDataDetail.sg7DateTime + "~"
                + driverDataDetail.sg7IsFastestSegmentOverall + "~"
                + driverDataDetail.sg7IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg7FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg8Time + "~"
                + driverDataDetail.sg8ElapsedTime + "~"
                + driverDataDetail.sg8DateTime + "~"
                + driverDataDetail.sg8IsFastestSegmentOverall + "~"
                + driverDataDetail.sg8IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg8FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg9Time + "~"
                + driverDataDetail.sg9ElapsedTime + "~"
                + driverDataDetail.sg9DateTime + "~"
                + driverDataDetail.sg9IsFastestSegmentOverall + "~"
                + driverDataDetail.sg9IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg9FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg10Time + "~"
                + driverDataDetail.sg10ElapsedTime + "~"
                + driverDataDetail.sg10DateTime + "~"
                + driverDataDetail.sg10IsFastestSegmentOverall + "~"
                + driverDataDetail.sg10IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg10FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg11Time + "~"
                + driverDataDetail.sg11ElapsedTime + "~"
                + driverDataDetail.sg11DateTime + "~"
                + driverDataDetail.sg11IsFastestSegmentOverall + "~"
                + driverDataDetail.sg11IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg11FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg12Time + "~"
                + driverDataDetail.sg12ElapsedTime + "~"
                + driverDataDetail.sg12DateTime + "~"
                + driverDataDetail.sg12IsFastestSegmentOverall + "~"
                + driverDataDetail.sg12IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg12FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg13Time + "~"
                + driverDataDetail.sg13ElapsedTime + "~"
                + driverDataDetail.sg13DateTime + "~"
                + driverDataDetail.sg13IsFastestSegmentOverall + "~"
                + driverDataDetail.sg13IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg13FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg14Time + "~"
                + driverDataDetail.sg14ElapsedTime + "~"
                + driverDataDetail.sg14DateTime + "~"
                + driverDataDetail.sg14IsFastestSegmentOverall + "~"
                + driverDataDetail.sg14IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg14FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg15Time + "~"
                + driverDataDetail.sg15ElapsedTime + "~"
                + driverDataDetail.sg15DateTime + "~"
                + driverDataDetail.sg15IsFastestSegmentOverall + "~"
                + driverDataDetail.sg15IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg15FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg16Time + "~"
                + driverDataDetail.sg16ElapsedTime + "~"
                + driverDataDetail.sg16DateTime + "~"
                + driverDataDetail.sg16IsFastestSegmentOverall + "~"
                + driverDataDetail.sg16IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg16FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg17Time + "~"
                + driverDataDetail.sg17ElapsedTime + "~"
                + driverDataDetail.sg17DateTime + "~"
                + driverDataDetail.sg17IsFastestSegmentOverall + "~"
                + driverDataDetail.sg17IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg17FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg18Time + "~"
                + driverDataDetail.sg18ElapsedTime + "~"
                + driverDataDetail.sg18DateTime + "~"
                + driverDataDetail.sg18IsFastestSegmentOverall + "~"
                + driverDataDetail.sg18IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg18FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg19Time + "~"
                + driverDataDetail.sg19ElapsedTime + "~"
                + driverDataDetail.sg19DateTime + "~"
                + driverDataDetail.sg19IsFastestSegmentOverall + "~"
                + driverDataDetail.sg19IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg19FastestSegmentTimePersonal + "/"
                + driverDataDetail.sg20Time + "~"
                + driverDataDetail.sg20ElapsedTime + "~"
                + driverDataDetail.sg20DateTime + "~"
                + driverDataDetail.sg20IsFastestSegmentOverall + "~"
                + driverDataDetail.sg20IsFastestSegmentPersonal + "~"
                + driverDataDetail.sg20FastestSegmentTimePersonal + "|"
                + driverDataDetail.currentSegment + "|"
                + driverDataDetail.isCurrentLapJoker;

            // A consumer splits on '|' first, then splits field 22 on '/' to get 20 sector groups,
            // each split on '~' into 13 values. Field 90 splits on '/' into 20 segment groups,
            // each split on '~' into 6 values: time, elapsed, date-time, fastest-overall flag,
            // fastest-personal flag and personal best. Concatenating a null gives an empty string,
            // so a missing value leaves an empty slot and the positions do not shift. Adding or
            // reordering a field shifts every index after it.
            return db_globaldriverdata;
        }

        #endregion

        #region ConvertDriverGPSDataToStringPipeDelimited()

        /// <summary>
        /// Joins 11 fields with '|' in a fixed order: raceLID, driverLID, latitude, longitude,
        /// speedKPH, timestamp, carNum, primaryColor, secondaryColor, position and name. There is
        /// no trailing separator. Non-string values go through their own ToString, and null members
        /// become empty slots.
        /// </summary>
        public static string ConvertDriverGPSDataToStringPipeDelimited(DriverGPSData driverGPSData)
        {
            //Convert the driver gps data to a tilda and pipe delimited string
            string gpsData = driverGPSData.raceLID + "|"
                   + driverGPSData.driverLID + "|"
                   + driverGPSData.latitude + "|"
                   + driverGPSData.longitude + "|"
                   + driverGPSData.speedKPH + "|"
                   + driverGPSData.timestamp + "|"
                   + driverGPSData.carNum + "|"
                   + driverGPSData.primaryColor + "|"
                   + driverGPSData.secondaryColor + "|"
                   + driverGPSData.position + "|"
                   + driverGPSData.name;

            // name comes last, so a pipe inside a name would add an extra field at the end instead
            // of shifting the position fields before it.
            return gpsData;
        }

        #endregion

        #region ConvertObjectGPSDataToStringPipeDelimited()

        /// <summary>
        /// Object counterpart of the driver GPS record, with 7 fields: raceLID, latitude,
        /// longitude, speedKPH, timestamp, color and name. It has no driverLID, car number or
        /// position, and only one color field where the driver record has primary and secondary.
        /// </summary>
        public static string ConvertObjectGPSDataToStringPipeDelimited(ObjectGPSData objectGPSData)
        {
            //Convert the object gps data to a tilda and pipe delimited string
            string gpsData = objectGPSData.raceLID + "|"
                   + objectGPSData.latitude + "|"
                   + objectGPSData.longitude + "|"
                   + objectGPSData.speedKPH + "|"
                   + objectGPSData.timestamp + "|"
                   + objectGPSData.color + "|"
                   + objectGPSData.name;

            // Null object members become empty slots; a null objectGPSData throws on the first
            // member access.
            return gpsData;
        }

        #endregion

        #region ConvertPracticeLapLiveViewModelsToStringPipeDelimited()

        /// <summary>
        /// Joins the lap time of each practice row, in collection order, into one '|'-separated
        /// string. Three laps give "t1|t2|t3", with each value formatted by
        /// DisplayHelper.ToSecondsString using the same arguments for every row. Null or empty
        /// input returns string.Empty.
        /// </summary>
        public static string ConvertPracticeLapLiveViewModelsToStringPipeDelimited(ObservableCollection<PracticeLapLiveViewModel> practiceLapLiveViewModel)
        {
            //Verify the practice lap live view model is not null
            if (practiceLapLiveViewModel == null) return string.Empty;

            //Verify the practice lap live view model has rows
            if (practiceLapLiveViewModel.Count == 0) return string.Empty;

            //Create a string builder
            System.Text.StringBuilder rowBuilder = new System.Text.StringBuilder();

            //Iterate through the practice results
            foreach (PracticeLapLiveViewModel practiceLapLiveViewModelRow in practiceLapLiveViewModel)
            {
                //Add the lap time
                rowBuilder.Append(DisplayHelper.ToSecondsString(practiceLapLiveViewModelRow.LapTimeSeconds, 3, false, false, 0.0));
                // A pipe is written after every lap, and the one after the last lap is removed
                // after the loop. One lap gives "t1|" during the loop and "t1" at the end.
                rowBuilder.Append("|");
            }

            //Remove the last pipe
            rowBuilder.Remove(rowBuilder.Length - 1, 1);

            // The count check at the top is what makes the Remove before this return safe. With
            // zero rows, Length - 1 would be -1 and StringBuilder.Remove would throw
            // ArgumentOutOfRangeException.
            return rowBuilder.ToString();
        }

        #endregion

        #region ConvertRaceLapLiveViewModelsToStringPipeDelimited()

        /// <summary>
        /// Race-lap version of the practice lap join, with the same output shape: lap times in list
        /// order, '|'-separated, with no trailing pipe. Null or empty input returns string.Empty.
        /// The foreach variable is typed RaceLapLiveViewModel, so each element of the list is cast
        /// to that type as it is read.
        /// </summary>
        public static string ConvertRaceLapLiveViewModelsToStringPipeDelimited(List<RaceLapViewModel> raceLapLiveViewModels)
        {
            //Verify the race results object is not null
            if (raceLapLiveViewModels == null) return string.Empty;

            //Verify the race lap live view models has rows
            if (raceLapLiveViewModels.Count == 0) return string.Empty;

            //Create a string builder
            System.Text.StringBuilder rowBuilder = new System.Text.StringBuilder();

            //Iterate through the race lap live view models
            foreach (RaceLapLiveViewModel raceLapLiveViewModelRow in raceLapLiveViewModels)
            {
                //Add the lap time
                rowBuilder.Append(DisplayHelper.ToSecondsString(raceLapLiveViewModelRow.LapTimeSeconds, 3, false, false, 0.0));
                // Trailing pipe per lap; the final one is removed below.
                rowBuilder.Append("|");
            }

            //Remove the last pipe
            rowBuilder.Remove(rowBuilder.Length - 1, 1);

            // As in the practice version, the earlier Count check keeps the Remove call from
            // running on an empty builder.
            return rowBuilder.ToString();
        }

        #endregion

        #region ConvertEstimatedPositionDataDriverDetailToStringPipeDelimited()

        /// <summary>
        /// Joins 14 fields in this order: isInRace, position, positionChange, name, result,
        /// driverID, permanentNumber, primaryColor, secondaryColor, firstName, lastName, nickName,
        /// racePoints and driverLID. driverLID is last, with no trailing pipe. A null argument
        /// throws on the first member access.
        /// </summary>
        public static string ConvertEstimatedPositionDataDriverDetailToStringPipeDelimited(EstimatedPositionDataDriverDetail estimatedPositionDataDriverDetail)
        {
            //Convert the driver data detail to a tilda and pipe delimited string
            string result = estimatedPositionDataDriverDetail.isInRace + "|"
                + estimatedPositionDataDriverDetail.position + "|"
                + estimatedPositionDataDriverDetail.positionChange + "|"
                + estimatedPositionDataDriverDetail.name + "|"
                + estimatedPositionDataDriverDetail.result + "|"
                + estimatedPositionDataDriverDetail.driverID + "|"
                + estimatedPositionDataDriverDetail.permanentNumber + "|"
                + estimatedPositionDataDriverDetail.primaryColor + "|"
                + estimatedPositionDataDriverDetail.secondaryColor + "|"
                + estimatedPositionDataDriverDetail.firstName + "|"
                + estimatedPositionDataDriverDetail.lastName + "|"
                + estimatedPositionDataDriverDetail.nickName + "|"
                + estimatedPositionDataDriverDetail.racePoints + "|"
                + estimatedPositionDataDriverDetail.driverLID;
            // Null members become empty slots, so a consumer splitting on '|' always gets 14 parts
            // unless a value itself contains a pipe.
            return result;
        }

        #endregion

        #region ConvertSeasonPointsDataDetailToStringPipeDelimited()

        /// <summary>
        /// Joins the 12 season-standings fields from position through region, with region last. A
        /// null detail throws on the first member access, and a null member leaves an empty slot
        /// between pipes.
        /// </summary>
        public static string ConvertSeasonPointsDataDetailToStringPipeDelimited(TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData.SeasonPointsDataDetail seasonPointsDataDetail)
        {
            //Convert the driver data detail to a tilda and pipe delimited string
            string result = seasonPointsDataDetail.position + "|"
                + seasonPointsDataDetail.positionChange + "|"
                + seasonPointsDataDetail.permanentCarNumber + "|"
                + seasonPointsDataDetail.driverLID + "|"
                + seasonPointsDataDetail.firstName + "|"
                + seasonPointsDataDetail.lastName + "|"
                + seasonPointsDataDetail.nickName + "|"
                + seasonPointsDataDetail.manufacturerPrimary + "|"
                + seasonPointsDataDetail.teamName + "|"
                + seasonPointsDataDetail.currentSeasonPointsTotal + "|"
                + seasonPointsDataDetail.projectedSeasonPoints + "|"
                + seasonPointsDataDetail.region;
            // The number of fields and their order are the format; inserting a field shifts every
            // later index a consumer reads.
            return result;
        }

        #endregion

        #region ConvertSeasonManufacturerPointsDataDetailToStringPipeDelimited()

        /// <summary>
        /// Manufacturer standings record with 8 fields: position, positionChange, manufacturerID,
        /// manufacturerName, manufacturerShortName, manufacturerColor, currentSeasonPointsTotal and
        /// projectedSeasonPoints. There is no trailing separator.
        /// </summary>
        public static string ConvertSeasonManufacturerPointsDataDetailToStringPipeDelimited(TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData.SeasonManufacturerPointsDataDetail seasonManufacturerPointsDataDetail)
        {
            //Convert the driver data detail to a tilda and pipe delimited string
            string result = seasonManufacturerPointsDataDetail.position + "|"
                + seasonManufacturerPointsDataDetail.positionChange + "|"
                + seasonManufacturerPointsDataDetail.manufacturerID + "|"
                + seasonManufacturerPointsDataDetail.manufacturerName + "|"
                + seasonManufacturerPointsDataDetail.manufacturerShortName + "|"
                + seasonManufacturerPointsDataDetail.manufacturerColor + "|"
                + seasonManufacturerPointsDataDetail.currentSeasonPointsTotal + "|"
                + seasonManufacturerPointsDataDetail.projectedSeasonPoints;
            // Null members give empty slots; a null argument throws on the first member access.
            return result;
        }

        #endregion

        #region Helper Methods
        #region VerifySelectedTrackIDNotNull()

        /// <summary>
        /// Ensures the shared SelectedTrack carries a cloud ID, filling it in if needed. It first
        /// takes the ID from the local record found by LID, and only if that record has no ID does
        /// it force a cloud sync. Returns true when an ID is present at the end. It mutates
        /// ScoringEngineGlobal.SelectedTrack.ID, so later code that reads the selected track sees
        /// the synced value.
        /// </summary>
        private static bool VerifySelectedTrackIDNotNull(bool showErrorPrompt)
        {
            // No track selected means there is nothing to look up or sync, so this fails before
            // DataManager is touched.
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                // Error title here is "Start Broadcast Error", unlike the "Start Live Data Error"
                // title used in StartLiveData.
                if(showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "A track must be selected in order to broadcast.");
                // Tells the caller to stop.
                return false;
            }

            // A track that already has an ID skips both the lookup and the sync and goes straight
            // to returning true.
            if (ScoringEngineGlobal.SelectedTrack.ID.HasValue == false)
            {
                // Looks up the stored track by its local ID, LID, which is available even when the
                // cloud ID is not.
                TorteRex.ScoringEngine.Model.Track cloudTrackRecord = ScoringEngineGlobal.DataManager.GetTrack(ScoringEngineGlobal.SelectedTrack.LID);
                // The stored record may already hold a cloud ID that the in-memory selection
                // lacks, and copying it over avoids a network sync.
                if (cloudTrackRecord.ID.HasValue == true)
                {
                    // Writes back onto the shared selection object, not a copy held by this
                    // method.
                    ScoringEngineGlobal.SelectedTrack.ID = cloudTrackRecord.ID.Value;
                }
                else
                {
                    // Last resort: a forced sync of the stored record, which returns the cloud ID
                    // on success or null on failure.
                    long? forcedCloudTrackID = CloudHelper.ForceTrackRecordSync(cloudTrackRecord);
                    // A null result is the only failure path after the lookup.
                    if (forcedCloudTrackID.HasValue == false)
                    {
                        // The message points the user to the internet connection as the thing to
                        // check.
                        if (showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "Unable to sync up the track for broadcasting at this time.  Check your internet connection and try again.");
                        // The selected track keeps its null ID, so a later call will try the
                        // lookup and sync again.
                        return false;
                    }
                    else
                    {
                        // The synced ID is stored on the shared selection.
                        ScoringEngineGlobal.SelectedTrack.ID = forcedCloudTrackID.Value;
                    }
                }
            }

            // Reached when the ID was already set, was copied from the stored record, or was
            // obtained by the forced sync.
            return true;
        }

        #endregion

        #region VerifySelectedEventIDNotNull()

        /// <summary>
        /// Event counterpart of VerifySelectedTrackIDNotNull, with the same three steps: check the
        /// selection exists, copy the ID from the stored record looked up by LID, else force a
        /// sync. It writes the resulting ID onto ScoringEngineGlobal.SelectedEvent, which
        /// StartLiveData reads right after this returns true.
        /// </summary>
        private static bool VerifySelectedEventIDNotNull(bool showErrorPrompt)
        {
            // No event selected fails at once; StartLiveData calls this only outside practice.
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                // Prompt shown only when the caller asked for one.
                if(showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "An event must be selected in order to broadcast.");
                // StartLiveData returns without broadcasting.
                return false;
            }

            // An event that already has an ID is accepted without any lookup.
            if (ScoringEngineGlobal.SelectedEvent.ID.HasValue == false)
            {
                // Looks up the stored event by local ID.
                TorteRex.ScoringEngine.Model.Event cloudEventRecord = ScoringEngineGlobal.DataManager.GetEvent(ScoringEngineGlobal.SelectedEvent.LID);
                // Prefer an ID that is already stored over a network sync.
                if (cloudEventRecord.ID.HasValue == true)
                {
                    // Updates the shared selected event in place.
                    ScoringEngineGlobal.SelectedEvent.ID = cloudEventRecord.ID.Value;
                }
                else
                {
                    // Forces the stored event to sync and returns the resulting cloud ID, or null.
                    long? forcedCloudEventID = CloudHelper.ForceEventRecordSync(cloudEventRecord);
                    // Null means the sync did not produce an ID.
                    if (forcedCloudEventID.HasValue == false)
                    {
                        // Same connection hint as the track version.
                        if (showErrorPrompt) ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "Unable to sync up the event for broadcasting at this time.  Check your internet connection and try again.");
                        // The event ID stays null, so the next start attempt repeats the lookup
                        // and sync.
                        return false;
                    }
                    else
                    {
                        // Stores the new cloud ID on the shared selection, where StartLiveData
                        // picks it up as localEventID.
                        ScoringEngineGlobal.SelectedEvent.ID = forcedCloudEventID.Value;
                    }
                }
            }

            // Success: SelectedEvent.ID now has a value.
            return true;
        }

        #endregion
        #endregion
    }
}
