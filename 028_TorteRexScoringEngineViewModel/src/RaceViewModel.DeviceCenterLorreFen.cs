/*
 * Builds a snapshot of the current race and of every live entry's timing, and hands it to the
 * device center's LorreFen module. The one method first reads race-level state into a single
 * RaceData: round and race numbers, length, time and laps left, start time and flag. It then walks
 * a copy of the live entries. For each entry it turns the valid laps, sectors, speed traps, pit
 * stops and joker lanes into lists, and flattens the position and gaps for sectors 1 to 20 into
 * one DriverData. It reads the partial class's shared fields (_currentRound,
 * _currentRaceSelectionRaceViewModel, _raceEntryLiveViewModels) and ScoringEngineGlobal settings,
 * and any exception is logged rather than rethrown.
 */
#region Using Statements

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Documents;

using TorteRex.Decoder.Objects.Data;
using TorteRex.DeviceCenter.Objects.Data;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

#endregion

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel
        : ViewModelSuspendableBase,
          IScoringEngineViewModel,
          IScoringEnginePersistentViewModel,
          IDataErrorInfo
    {
        /// <summary>
        /// Takes no arguments and returns nothing; its only output is the GetJSONRefresh call at
        /// the end. Each call rebuilds both payloads from scratch out of whatever state the view
        /// model holds at that moment, so calling it again simply produces a fresh full snapshot.
        /// </summary>
        private void DeviceCenterLorreFenUpdateRace()
        {
            // The try covers the guards as well as the building, so a null _currentRound or race
            // selection, or a failure in any helper, ends the call in the catch below and nothing
            // is sent for that refresh.
            try
            {
                // No refresh is built or sent while ScoringEngineGlobal.IsPracticeRunning is set.
                if (ScoringEngineGlobal.IsPracticeRunning) return;

                // When ScoringEngineGlobal.IsChild is set this instance never sends a refresh.
                if (ScoringEngineGlobal.IsChild) return;

                // The null-conditional makes this return when either DeviceCenterManager or its
                // LorreFenModule is null. The final call dereferences both without a null check,
                // so it relies on this guard having passed.
                if (ScoringEngineGlobal.DeviceCenterManager?.LorreFenModule == null) return;

                // The length stays 0 for any LengthType other than Laps or Seconds, and that 0 is
                // what gets formatted into RaceData.Length.
                long lengthValue = 0;
                // The two checks are separate ifs, but LengthType holds a single value, so at most
                // one of them assigns. Example: Laps with LengthLaps 20 gives lengthValue 20;
                // Seconds with LengthSeconds 600 gives 600.
                if (LengthType == LengthType.Laps)
                    lengthValue = LengthLaps;
                // The same raw number is shown differently by type, because
                // RaceLengthNumericDisplay receives both the value and LengthType.
                if (LengthType == LengthType.Seconds)
                    lengthValue = LengthSeconds;

                // _currentRound and _currentRaceSelectionRaceViewModel are dereferenced with no
                // null check; if either is null, the resulting exception is logged and nothing is
                // sent. The length type text is upper-cased with the invariant culture, so it does
                // not vary with the machine's locale. Both the UTC and the local start time are
                // derived from the same StartMicrosecondsUTC value.
                var raceData = new RaceData
                {
                    RoundOrderNumber = _currentRound.OrderNumber,
                    RoundTypeOrderNumber = _currentRound.TypeOrderNumber,
                    OrderNumber = _currentRaceSelectionRaceViewModel.RaceOrderNumber,
                    Name = _currentRaceSelectionRaceViewModel.Name,
                    Information = _currentRaceSelectionRaceViewModel.Information,
                    LengthType = DisplayHelper.LengthTypeDisplay(LengthType).ToUpperInvariant(),
                    Length = DisplayHelper.RaceLengthNumericDisplay(lengthValue, LengthType),
                    TimeLeftDisplay = TimeLeft,
                    LapsLeftDisplay = LapsLeft.ToString(),
                    StartDateTimeUTC = TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC),
                    StartDateTimeLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC),
                    FlagColor = DisplayHelper.FlagTypeDisplay(ScoringEngineGlobal.FlagType)
                };

                // One DriverData is added for each live entry, in the order the entries sit in
                // _raceEntryLiveViewModels at the moment of the copy.
                var driversData = new List<DriverData>();
                // ToArray takes a copy first, so the loop iterates that array, and later changes
                // to the live list do not alter this pass.
                foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Laps whose IsValid is false are left out entirely. An entry with no valid
                    // laps gets an empty list, not null.
                    var laps = new List<LapData>();
                    // Each child collection is filtered and copied with ToArray before iterating,
                    // in the same way as the entry list.
                    foreach (var raceLapLiveViewModel in raceEntryLiveViewModel.RaceLapLiveViewModels.Where(x => x.IsValid).ToArray())
                    {
                        // Only the lap number and lap time in seconds are carried over for each
                        // lap.
                        var lapData = new LapData
                        {
                            LapNumber = raceLapLiveViewModel.LapNumber,
                            LapTimeSeconds = raceLapLiveViewModel.LapTimeSeconds
                        };
                        laps.Add(lapData);
                    }
                    // This list is built from RaceSectorLiveViewModels filtered by IsValid. It is
                    // a different source from the s1 to s20 lookups further down, which read the
                    // unfiltered RaceSectorViewModels.
                    var sectors = new List<SectorData>();
                    foreach (var raceSectorLiveViewModel in raceEntryLiveViewModel.RaceSectorLiveViewModels.Where(x => x.IsValid).ToArray())
                    {
                        // Each sector record keeps the lap numbers at which it started and
                        // finished, so a sector can be tied back to the lap or laps it spans.
                        var sectorData = new SectorData
                        {
                            SectorNumber = raceSectorLiveViewModel.SectorNumber,
                            LapNumberStart = raceSectorLiveViewModel.LapNumberStart,
                            LapNumberFinish = raceSectorLiveViewModel.LapNumberFinish,
                            SectorTimeSeconds = raceSectorLiveViewModel.SectorTimeSeconds
                        };
                        sectors.Add(sectorData);
                    }
                    // Speed traps follow the same pattern: only records with IsValid, and an empty
                    // list when there are none.
                    var speedTraps = new List<SpeedTrapData>();
                    foreach (var raceSpeedTrapViewModel in raceEntryLiveViewModel.RaceSpeedTrapViewModels.Where(x => x.IsValid).ToArray())
                    {
                        // The speed is passed through unchanged in KPH, together with the lap
                        // numbers at which the trap started and finished.
                        var speedTrapData = new SpeedTrapData
                        {
                            SpeedTrapNumber = raceSpeedTrapViewModel.SpeedTrapNumber,
                            LapNumberStart = raceSpeedTrapViewModel.LapNumberStart,
                            LapNumberFinish = raceSpeedTrapViewModel.LapNumberFinish,
                            SpeedTrapKPH = raceSpeedTrapViewModel.SpeedTrapKPH
                        };
                        speedTraps.Add(speedTrapData);
                    }

                    // Pit stops are filtered by IsValid in the same way, with their number, start
                    // and finish laps, and duration in seconds.
                    var pitStops = new List<PitStopData>();
                    foreach (var racePitStopViewModel in raceEntryLiveViewModel.RacePitStopViewModels.Where(x => x.IsValid).ToArray())
                    {
                        var pitStopData = new PitStopData
                        {
                            PitStopNumber = racePitStopViewModel.PitStopNumber,
                            LapNumberStart = racePitStopViewModel.LapNumberStart,
                            LapNumberFinish = racePitStopViewModel.LapNumberFinish,
                            PitStopTimeSeconds = racePitStopViewModel.PitStopTimeSeconds
                        };
                        pitStops.Add(pitStopData);
                    }

                    // Only valid joker lane passes are included. Their timestamp is converted to
                    // local time only; no UTC value is sent for them.
                    var jokerLanes = new List<JokerLaneData>();
                    foreach (var raceJokerLaneViewModel in raceEntryLiveViewModel.RaceJokerLaneViewModels.Where(x => x.IsValid).ToArray())
                    {
                        // The pass time comes from the record's own MicrosecondsUTC, converted by
                        // TimeHelper into a local DateTime.
                        var jokerLaneData = new JokerLaneData
                        {
                            JokerLaneNumber = raceJokerLaneViewModel.JokerLaneNumber,
                            LapNumber = raceJokerLaneViewModel.LapNumber,
                            DateTimeLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(raceJokerLaneViewModel.MicrosecondsUTC)
                        };
                        jokerLanes.Add(jokerLaneData);
                    }

                    // The finish time stays null unless the condition below holds, and the
                    // FinishDateTime conversions in DriverData receive that null.
                    long? finishMicrosecondsUTC = null;
                    // Both conditions are needed. An entry that is complete but also flagged
                    // IsDidNotFinish gets no finish time. The finish is computed by
                    // TimingEngineManager from the entry, the race's StartType and the race start
                    // microseconds.
                    if (raceEntryLiveViewModel.IsComplete
                        && !raceEntryLiveViewModel.IsDidNotFinish)
                        finishMicrosecondsUTC = TimingEngineManager.CalculateFinishMicrosecondsUTC(raceEntryLiveViewModel, StartType, _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC);

                    // For each sector number from 1 to 20, this takes the sector record with the
                    // latest MicrosecondsUTC. The raw RaceSectorViewModels list is used, not the
                    // IsValid-filtered RaceSectorLiveViewModels. So the position and elapsed time
                    // reported per sector come from the latest crossing of that sector. If there
                    // is no crossing, the result is null, and the matching
                    // s-fields below become null as well. Sectors above 20 are never reported in
                    // these fields.
                    var s1RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 1).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    // OrderByDescending is a stable sort, so if two records for the same sector
                    // share a MicrosecondsUTC, the one that comes first in RaceSectorViewModels is
                    // the one kept.
                    var s2RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 2).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s3RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 3).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s4RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 4).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s5RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 5).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s6RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 6).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s7RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 7).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s8RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 8).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s9RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 9).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s10RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 10).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s11RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 11).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s12RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 12).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s13RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 13).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s14RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 14).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s15RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 15).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s16RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 16).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s17RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 17).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s18RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 18).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    var s19RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 19).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
                    // In the DriverData below, each sN ElapsedTimeSecondsDisplay is null when the
                    // looked-up record is missing or has no StartToSectorMicroseconds. Each sN
                    // TimeBehindLeaderInClassDisplay does not use sNRaceSectorViewModel; it comes
                    // from a separate per-entry lookup,
                    // GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(N),
                    // and that lookup's null result is passed to ToSecondsString.
                    var s20RaceSectorViewModel = raceEntryLiveViewModel.RaceSectorViewModels.Where(x => x.SectorNumber == 20).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

                    // Positions use the final value and fall back to the initial one when the
                    // final value is null. SortFastestLap uses decimal.MaxValue to mean "no lap
                    // yet", which becomes a null FastestLap and a null display string. LapsDisplay
                    // and SectorNumberDisplay stay empty until IsRacingStarted.
                    // TimePlusSectorTimeSinceLastLap adds the sector time since the last lap to
                    // the completed time; for example, 95.2 + 31.4 gives 126.6 seconds. Every
                    // seconds string uses LorreFenSecondsDecimalPlacesToDisplay cast to int. Start
                    // times come from the entry's staggered start, not from the race start.
                    var driverData = new DriverData
                    {
                        RegistrationNumber = raceEntryLiveViewModel.EventRegistration?.RegistrationNumber,
                        VehicleNumber = raceEntryLiveViewModel.Number,
                        PositionOverall = raceEntryLiveViewModel.FinalPositionOverall ?? raceEntryLiveViewModel.InitialPositionOverall,
                        PositionInClass = raceEntryLiveViewModel.FinalPositionInClass ?? raceEntryLiveViewModel.InitialPositionInClass,
                        ClassLID = raceEntryLiveViewModel.RaceClassLID,
                        ClassName = raceEntryLiveViewModel.RaceClassName,
                        DriverLID = raceEntryLiveViewModel.DriverLID,
                        FirstName = raceEntryLiveViewModel.DriverFirstName,
                        LastName = raceEntryLiveViewModel.DriverLastName,
                        NickName = raceEntryLiveViewModel.DriverNickName,
                        Hometown = raceEntryLiveViewModel.Hometown,
                        Sponsors = raceEntryLiveViewModel.Sponsors,
                        Manufacturer = raceEntryLiveViewModel.GlobalManufacturer?.Name,
                        ChassisManufacturer = raceEntryLiveViewModel.GlobalChassisManufacturer?.Name,
                        ModelName = raceEntryLiveViewModel.EventRegistration?.ModelName,
                        ModelYear = raceEntryLiveViewModel.EventRegistration?.ModelYear,
                        CalneVoPilotID = raceEntryLiveViewModel.DriverCalneVoPilotID,
                        VideoFrequency = raceEntryLiveViewModel.VideoFrequency,
                        Laps = raceEntryLiveViewModel.CompletedLaps,
                        LapsDisplay = !raceEntryLiveViewModel.IsRacingStarted ? "" : raceEntryLiveViewModel.CompletedLaps.ToString(),
                        FastestLap = raceEntryLiveViewModel.SortFastestLap == decimal.MaxValue ? (decimal?)null : raceEntryLiveViewModel.SortFastestLap,
                        FastestLapDisplay = raceEntryLiveViewModel.SortFastestLap == decimal.MaxValue ? null : DisplayHelper.ToSecondsString(raceEntryLiveViewModel.SortFastestLap, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        FastestLapNumber = raceEntryLiveViewModel.FastestLapNumber,
                        SectorNumber = raceEntryLiveViewModel.CurrentSectorNumber,
                        SectorNumberDisplay = !raceEntryLiveViewModel.IsRacingStarted ? "" : raceEntryLiveViewModel.CurrentSectorNumber.ToString(),
                        TimeSeconds = raceEntryLiveViewModel.CompletedTime,
                        TimeSecondsDisplay = DisplayHelper.ToSecondsEmptyIfZeroString(raceEntryLiveViewModel.CompletedTime, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        SectorTimeSinceLastLap = raceEntryLiveViewModel.SectorTimeSinceLastLap,
                        SectorTimeSinceLastLapDisplay = DisplayHelper.ToSecondsEmptyIfZeroString(raceEntryLiveViewModel.SectorTimeSinceLastLap, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        TimePlusSectorTimeSinceLastLap = raceEntryLiveViewModel.CompletedTime + raceEntryLiveViewModel.SectorTimeSinceLastLap,
                        TimePlusSectorTimeSinceLastLapDisplay = DisplayHelper.ToSecondsEmptyIfZeroString(raceEntryLiveViewModel.CompletedTime + raceEntryLiveViewModel.SectorTimeSinceLastLap, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        LapsBehindLeaderOverall = raceEntryLiveViewModel.LapsBehindLeaderOverall,
                        TimeBehindLeaderOverall = raceEntryLiveViewModel.TimeBehindLeaderOverall,
                        TimeBehindLeaderOverallDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.TimeBehindLeaderOverall, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        LapsBehindPrecedingOverall = raceEntryLiveViewModel.LapsBehindPrecedingOverall,
                        TimeBehindPrecedingOverall = raceEntryLiveViewModel.TimeBehindPrecedingOverall,
                        TimeBehindPrecedingOverallDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.TimeBehindPrecedingOverall, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        LapsBehindLeaderInClass = raceEntryLiveViewModel.LapsBehindLeaderInClass,
                        TimeBehindLeaderInClass = raceEntryLiveViewModel.TimeBehindLeaderInClass,
                        TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        LapsBehindPrecedingInClass = raceEntryLiveViewModel.LapsBehindPrecedingInClass,
                        TimeBehindPrecedingInClass = raceEntryLiveViewModel.TimeBehindPrecedingInClass,
                        TimeBehindPrecedingInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.TimeBehindPrecedingInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        StartDateTimeUTC = TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(raceEntryLiveViewModel.StaggeredStartMicrosecondsUTC),
                        StartDateTimeLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(raceEntryLiveViewModel.StaggeredStartMicrosecondsUTC),
                        FinishDateTimeUTC = TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(finishMicrosecondsUTC),
                        FinishDateTimeLocal = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(finishMicrosecondsUTC),
                        IsDisqualified = raceEntryLiveViewModel.IsDisqualified,
                        IsDidNotStart = raceEntryLiveViewModel.IsDidNotStart,
                        IsDidNotFinish = raceEntryLiveViewModel.IsDidNotFinish,
                        s1PositionInClass = s1RaceSectorViewModel?.PositionInClass,
                        s1ElapsedTimeSecondsDisplay = s1RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s1RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s1TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s2PositionInClass = s2RaceSectorViewModel?.PositionInClass,
                        s2ElapsedTimeSecondsDisplay = s2RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s2RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s2TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s3PositionInClass = s3RaceSectorViewModel?.PositionInClass,
                        s3ElapsedTimeSecondsDisplay = s3RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s3RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s3TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s4PositionInClass = s4RaceSectorViewModel?.PositionInClass,
                        s4ElapsedTimeSecondsDisplay = s4RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s4RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s4TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s5PositionInClass = s5RaceSectorViewModel?.PositionInClass,
                        s5ElapsedTimeSecondsDisplay = s5RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s5RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s5TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s6PositionInClass = s6RaceSectorViewModel?.PositionInClass,
                        s6ElapsedTimeSecondsDisplay = s6RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s6RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s6TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s7PositionInClass = s7RaceSectorViewModel?.PositionInClass,
                        s7ElapsedTimeSecondsDisplay = s7RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s7RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s7TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s8PositionInClass = s8RaceSectorViewModel?.PositionInClass,
                        s8ElapsedTimeSecondsDisplay = s8RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s8RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s8TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s9PositionInClass = s9RaceSectorViewModel?.PositionInClass,
                        s9ElapsedTimeSecondsDisplay = s9RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s9RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s9TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s10PositionInClass = s10RaceSectorViewModel?.PositionInClass,
                        s10ElapsedTimeSecondsDisplay = s10RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s10RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s10TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s11PositionInClass = s11RaceSectorViewModel?.PositionInClass,
                        s11ElapsedTimeSecondsDisplay = s11RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s11RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s11TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s12PositionInClass = s12RaceSectorViewModel?.PositionInClass,
                        s12ElapsedTimeSecondsDisplay = s12RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s12RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s12TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s13PositionInClass = s13RaceSectorViewModel?.PositionInClass,
                        s13ElapsedTimeSecondsDisplay = s13RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s13RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s13TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s14PositionInClass = s14RaceSectorViewModel?.PositionInClass,
                        s14ElapsedTimeSecondsDisplay = s14RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s14RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s14TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s15PositionInClass = s15RaceSectorViewModel?.PositionInClass,
                        s15ElapsedTimeSecondsDisplay = s15RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s15RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s15TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s16PositionInClass = s16RaceSectorViewModel?.PositionInClass,
                        s16ElapsedTimeSecondsDisplay = s16RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s16RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s16TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s17PositionInClass = s17RaceSectorViewModel?.PositionInClass,
                        s17ElapsedTimeSecondsDisplay = s17RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s17RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s17TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s18PositionInClass = s18RaceSectorViewModel?.PositionInClass,
                        s18ElapsedTimeSecondsDisplay = s18RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s18RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s18TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s19PositionInClass = s19RaceSectorViewModel?.PositionInClass,
                        s19ElapsedTimeSecondsDisplay = s19RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s19RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s19TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        s20PositionInClass = s20RaceSectorViewModel?.PositionInClass,
                        s20ElapsedTimeSecondsDisplay = s20RaceSectorViewModel?.StartToSectorMicroseconds == null ? null : DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(s20RaceSectorViewModel.StartToSectorMicroseconds), (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay),
                        s20TimeBehindLeaderInClassDisplay = DisplayHelper.ToSecondsString(raceEntryLiveViewModel.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.TimeBehindLeaderInClass, (int)ScoringEngineGlobal.LorreFenSecondsDecimalPlacesToDisplay, ""),
                        JokerLanePassedCount = raceEntryLiveViewModel.JokerLanePassedCount,
                        LapsData = laps,
                        SectorsData = sectors,
                        SpeedTrapsData = speedTraps,
                        PitStopsData = pitStops,
                        JokerLanesData = jokerLanes
                    };
                    // The entry is added even when all of its lists are empty and racing has not
                    // started, so every live entry appears in the payload.
                    driversData.Add(driverData);
                }

                // This is a single call per refresh, carrying the race data and the complete
                // driver list. It is reached only when every earlier step succeeded, so a refresh
                // is either sent whole or not at all.
                ScoringEngineGlobal.DeviceCenterManager.LorreFenModule.GetJSONRefresh(raceData, driversData);
            }
            catch (Exception ex)
            {
                // The log entry holds the method name and the full exception text, including the
                // stack trace, and is written to ErrorLog.txt. The exception is not rethrown, so
                // callers never see a failed refresh.
                Logger.Log("DeviceCenterLorreFenUpdateRace Error", ex.ToString(), "ErrorLog.txt");
            }
        }
    }
}
