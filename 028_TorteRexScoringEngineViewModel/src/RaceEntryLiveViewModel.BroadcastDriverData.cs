/*
 * Flattens one race entry's live state into a DriverDataDetail record for broadcasting, mostly as
 * strings. The getter first resolves a start time from the race's start type. It then computes the
 * timing adjustment and calls OverrideAdjustmentTime. After that it fills identity, lap, sector 1
 * to 20, pit lane, drag and segment 1 to 20 fields from this class, its base class and the owning
 * race view model. Reading the property rewrites the shared _driverDataDetail instance and returns
 * that same instance, so a caller holding an earlier result sees it change. Flags are sent as "1"
 * or "0", and many timing fields fall back to "0" or an empty string until IsRacingStarted is
 * true.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;

using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Represents the racer with computed properties intended for live views.
    /// </summary>
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        #region External API

        /// <summary>
        /// Gets the driver data detail intended for live broadcasting.
        /// </summary>
        public DriverDataDetail DriverDataDetail
        {
            // Each read rebuilds every field from current state instead of caching. The work grows
            // with the twenty sector and twenty segment blocks, so frequent reads repeat all of
            // it, including the OverrideAdjustmentTime call.
            get
            {
                // Default start string: the entry's own staggered start, converted from UTC
                // microseconds to local time and formatted as year-month-day followed by 24-hour
                // hours, minutes and seconds. A null conversion result gives an empty string. For
                // start types other than Staggered and ET, this default is what gets published.
                string driverStaggeredStartTimeString = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(this.StaggeredStartMicrosecondsUTC)?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty;
                // For the Staggered start type the entry keeps its own value. For the ET start type
                // the race-wide start replaces it, so every entry in such a race reports the same start time.
                if (this._raceViewModel.StartType == StartType.Staggered)
                {
                    // Uses the same source and format as the default above, so for Staggered the
                    // published value equals the entry's own converted start.
                    driverStaggeredStartTimeString = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(this.StaggeredStartMicrosecondsUTC)?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty;
                }
                if (this._raceViewModel.StartType == StartType.ET)
                {
                    // Reads the race view model's StartMicrosecondsUTC instead of the entry's
                    // value. When that conversion returns null, the field becomes empty for every
                    // entry of the race.
                    driverStaggeredStartTimeString = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(this._raceViewModel.StartMicrosecondsUTC)?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty;
                }

                // The adjustment is computed and kept in time before OverrideAdjustmentTime runs,
                // and only this earlier value reaches adjustmentSeconds. Moving the override above
                // this line would change what is published. time is a decimal, so
                // adjustmentSeconds later uses decimal.ToString, which follows the current
                // culture.
                decimal time = TimingEngineManager.CalculateAdjustmentTime(this);
                // Runs on every read of the property, so a broadcast read also passes this entry
                // to TimingEngineManager. Nothing returned from this call is assigned here.
                TimingEngineManager.OverrideAdjustmentTime(this);

                // Position is stringified with no started check, so it is filled before the race
                // starts as well.
                this._driverDataDetail.position = this.Position.ToString();
                // Joins first and last name with one space. A null part interpolates as empty, so
                // a missing last name leaves a trailing space.
                this._driverDataDetail.name = $"{this._driver.FirstName} {this._driver.LastName}";
                // The event-wide IsUsingPermanentCarNumbers switch picks the source. It is either
                // the permanent number, routed through the NA display helper when null or
                // whitespace, or the entry's CarNumber. Either result then passes through the
                // broadcasting string converter.
                this._driverDataDetail.carNum = LiveDataHelper.ConvertStringToBroadcastingString(ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? DisplayHelper.StringIsNullOrWhitespaceToNADisplay(this.PermanentNumber) : this.CarNumber.ToString());
                // Completed laps are stringified without the started guard, so the field reflects
                // whatever CompletedLaps holds before the start.
                this._driverDataDetail.laps = this.CompletedLaps.ToString();
                // LapTime and Pace are assigned as they are, without the IsRacingStarted guard
                // used by the neighbouring time fields.
                this._driverDataDetail.lapTime = LapTime;
                // Before the race starts, elapsed time is the literal "0". Afterwards
                // CompletedTime is rendered by DisplayHelper.ToSecondsString.
                this._driverDataDetail.elapsedTime = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.CompletedTime);
                this._driverDataDetail.pace = this.Pace;
                // This started-race rule is shared by fastLap, top3, top2Consecutive and the top-N
                // averages. The field is "0" before the start and also when the base value is
                // null. Otherwise it has three fixed decimals in the invariant culture, so 12.3456
                // becomes "12.346" with a dot separator on any machine locale.
                this._driverDataDetail.fastLap = this.IsRacingStarted == false ? "0" : base.FastestLap?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                // eqn takes the live estimated qualifying position field, converted with its
                // default ToString.
                this._driverDataDetail.eqn = this._liveEstimatedQualifyingPosition.ToString();
                // Boolean state is sent as "1" or "0" here and in the other flag fields of this
                // getter.
                this._driverDataDetail.done = this.IsComplete ? "1" : "0";
                // checkedIn reflects the transponder check-in field, not race progress, so it can
                // be "1" before the start.
                this._driverDataDetail.checkedIn = this._isDriverTransponderCheckedIn ? "1" : "0";
                this._driverDataDetail.driverLID = this._driver.LID.ToString();
                this._driverDataDetail.numPicks = string.Empty;
                // A null country gives an empty string rather than a null field.
                this._driverDataDetail.country = this._country != null ? this._country.Name : string.Empty;
                // Sponsors on the event registration pass through the same broadcasting converter
                // used for the car number, nickname and hometown.
                this._driverDataDetail.sponsor = TorteRex.ScoringEngine.ViewModel.Helpers.LiveDataHelper.ConvertStringToBroadcastingString(this._eventRegistration.Sponsors);
                // Average lap has two fallbacks to "0": the race has not started, or AverageLap
                // has no value. AverageLap.Value is only read after both checks pass, so the
                // unwrap never runs on null.
                this._driverDataDetail.avgLap = this.IsRacingStarted == false ? "0" : base.AverageLap == null ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(base.AverageLap.Value);
                // The gap to the car ahead combines laps behind and time behind in one display
                // string. The in-class and overall variants near the end use the same helper with
                // their own pairs.
                this._driverDataDetail.differencePositionAbove = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindPreceding, this.TimeBehindPreceding);
                // Unlike fastLap, fastLapOn falls back to an empty string rather than "0" before
                // the start.
                this._driverDataDetail.fastLapOn = this.IsRacingStarted == false ? string.Empty : this.FastestLapNumber.ToString();
                this._driverDataDetail.broken = this.IsBroken ? "1" : "0";
                // Top 3 consecutive follows the fastLap rule: "0" before the start or when null,
                // otherwise three invariant decimals.
                this._driverDataDetail.top3 = this.IsRacingStarted == false ? "0" : base.Top3Consecutive?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                // Voltage and TemperatureCelcius are nullable readings. A missing reading gives an
                // empty string; otherwise the value's default ToString is used.
                this._driverDataDetail.voltage = Voltage?.ToString() ?? string.Empty;
                this._driverDataDetail.temperature = TemperatureCelcius?.ToString() ?? string.Empty;
                // Sector 1 block, the template for sectors 2 to 20. It holds last-lap and elapsed
                // sector times, the timestamp, six position and gap fields from the sector record,
                // two fastest flags and two personal-best times. Every helper call in the block
                // takes the sector number, and that number must match the s-prefix of the fields.
                this._driverDataDetail.s1Time = this.S1LastLap;
                this._driverDataDetail.s1ElapsedTime = this.S1ElapsedTime;
                // The sector timestamp is only looked up after the race starts; before that it is
                // an empty string.
                this._driverDataDetail.s1DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(1) : string.Empty;
                // Each of these six fields calls the sector lookup again with the same number. A
                // null record or a null property gives an empty string, so a sector not yet
                // crossed publishes blanks.
                this._driverDataDetail.s1PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s1PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s1TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s1TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s1TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s1TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(1)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                // The overall flag compares values, not owners. It is "1" when this entry's latest
                // sector 1 time equals the race's fastest sector 1 time, so an exact tie with
                // another entry's best also gives "1".
                this._driverDataDetail.s1IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(1) == this.GetLatestSectorTimeSeconds(1) ? "1" : "0";
                // The personal flag is "1" when the latest sector time equals this entry's own
                // best. That holds on the lap that set the best and on any later lap that matches
                // it exactly.
                this._driverDataDetail.s1IsFastestSectorPersonal = this.GetFastestSectorTime(1) == this.GetLatestSectorTimeSeconds(1) ? "1" : "0";
                // Two different bests are published: the fastest single sector time here, and on
                // the next line the fastest time to reach the sector since the last lap before
                // adjustments.
                this._driverDataDetail.s1FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(1));
                this._driverDataDetail.s1FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(1));
                // Sector 2 uses the same layout as sector 1, with 2 as the argument to every
                // helper. In a copied block the number must change in every call, and the
                // S2LastLap and S2ElapsedTime properties must match it.
                this._driverDataDetail.s2Time = this.S2LastLap;
                this._driverDataDetail.s2ElapsedTime = this.S2ElapsedTime;
                this._driverDataDetail.s2DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(2) : string.Empty;
                this._driverDataDetail.s2PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s2PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s2TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s2TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s2TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s2TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(2)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s2IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(2) == this.GetLatestSectorTimeSeconds(2) ? "1" : "0";
                this._driverDataDetail.s2IsFastestSectorPersonal = this.GetFastestSectorTime(2) == this.GetLatestSectorTimeSeconds(2) ? "1" : "0";
                this._driverDataDetail.s2FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(2));
                this._driverDataDetail.s2FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(2));
                // Sector 3: the fastest flags and the two personal-best times carry no
                // IsRacingStarted guard, so they are computed and published before the start as
                // well, unlike s3DateTime.
                this._driverDataDetail.s3Time = this.S3LastLap;
                this._driverDataDetail.s3ElapsedTime = this.S3ElapsedTime;
                this._driverDataDetail.s3DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(3) : string.Empty;
                this._driverDataDetail.s3PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s3PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s3TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s3TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s3TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s3TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(3)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s3IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(3) == this.GetLatestSectorTimeSeconds(3) ? "1" : "0";
                this._driverDataDetail.s3IsFastestSectorPersonal = this.GetFastestSectorTime(3) == this.GetLatestSectorTimeSeconds(3) ? "1" : "0";
                this._driverDataDetail.s3FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(3));
                this._driverDataDetail.s3FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(3));
                // Sector 4: the six position and gap fields each repeat the sector lookup. That
                // makes six lookups per sector and 120 across the twenty sector blocks on every
                // read of the property.
                this._driverDataDetail.s4Time = this.S4LastLap;
                this._driverDataDetail.s4ElapsedTime = this.S4ElapsedTime;
                this._driverDataDetail.s4DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(4) : string.Empty;
                this._driverDataDetail.s4PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s4PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s4TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s4TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s4TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s4TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(4)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s4IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(4) == this.GetLatestSectorTimeSeconds(4) ? "1" : "0";
                this._driverDataDetail.s4IsFastestSectorPersonal = this.GetFastestSectorTime(4) == this.GetLatestSectorTimeSeconds(4) ? "1" : "0";
                this._driverDataDetail.s4FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(4));
                this._driverDataDetail.s4FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(4));
                // Sector 5: position and gap values use their own ToString, while the
                // personal-best times go through DisplayHelper.ToSecondsString, so the two groups
                // can differ in format.
                this._driverDataDetail.s5Time = this.S5LastLap;
                this._driverDataDetail.s5ElapsedTime = this.S5ElapsedTime;
                this._driverDataDetail.s5DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(5) : string.Empty;
                this._driverDataDetail.s5PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s5PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s5TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s5TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s5TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s5TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(5)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s5IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(5) == this.GetLatestSectorTimeSeconds(5) ? "1" : "0";
                this._driverDataDetail.s5IsFastestSectorPersonal = this.GetFastestSectorTime(5) == this.GetLatestSectorTimeSeconds(5) ? "1" : "0";
                this._driverDataDetail.s5FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(5));
                this._driverDataDetail.s5FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(5));
                // Sector 6: if the entry has not reached this sector, the six lookup-based fields
                // stay empty through the null-conditional chain, while the flags still evaluate to
                // "1" or "0".
                this._driverDataDetail.s6Time = this.S6LastLap;
                this._driverDataDetail.s6ElapsedTime = this.S6ElapsedTime;
                this._driverDataDetail.s6DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(6) : string.Empty;
                this._driverDataDetail.s6PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s6PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s6TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s6TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s6TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s6TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(6)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s6IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(6) == this.GetLatestSectorTimeSeconds(6) ? "1" : "0";
                this._driverDataDetail.s6IsFastestSectorPersonal = this.GetFastestSectorTime(6) == this.GetLatestSectorTimeSeconds(6) ? "1" : "0";
                this._driverDataDetail.s6FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(6));
                this._driverDataDetail.s6FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(6));
                // Sector 7: the s-prefixed field names on DriverDataDetail are fixed per sector.
                // Publishing more than twenty sectors needs new fields and new SnLastLap and
                // SnElapsedTime properties, not just another index.
                this._driverDataDetail.s7Time = this.S7LastLap;
                this._driverDataDetail.s7ElapsedTime = this.S7ElapsedTime;
                this._driverDataDetail.s7DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(7) : string.Empty;
                this._driverDataDetail.s7PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s7PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s7TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s7TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s7TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s7TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(7)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s7IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(7) == this.GetLatestSectorTimeSeconds(7) ? "1" : "0";
                this._driverDataDetail.s7IsFastestSectorPersonal = this.GetFastestSectorTime(7) == this.GetLatestSectorTimeSeconds(7) ? "1" : "0";
                this._driverDataDetail.s7FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(7));
                this._driverDataDetail.s7FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(7));
                // Sector 8 follows the same pattern; the timestamp helper is called with 8 only
                // after IsRacingStarted is true.
                this._driverDataDetail.s8Time = this.S8LastLap;
                this._driverDataDetail.s8ElapsedTime= this.S8ElapsedTime;
                this._driverDataDetail.s8DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(8) : string.Empty;
                this._driverDataDetail.s8PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s8PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s8TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s8TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s8TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s8TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(8)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s8IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(8) == this.GetLatestSectorTimeSeconds(8) ? "1" : "0";
                this._driverDataDetail.s8IsFastestSectorPersonal = this.GetFastestSectorTime(8) == this.GetLatestSectorTimeSeconds(8) ? "1" : "0";
                this._driverDataDetail.s8FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(8));
                this._driverDataDetail.s8FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(8));
                // Sector 9: the overall flag is a value comparison against the race-wide fastest
                // sector 9 time, not a check of who set it.
                this._driverDataDetail.s9Time = this.S9LastLap;
                this._driverDataDetail.s9ElapsedTime= this.S9ElapsedTime;
                this._driverDataDetail.s9DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(9) : string.Empty;
                this._driverDataDetail.s9PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s9PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s9TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s9TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s9TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s9TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(9)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s9IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(9) == this.GetLatestSectorTimeSeconds(9) ? "1" : "0";
                this._driverDataDetail.s9IsFastestSectorPersonal = this.GetFastestSectorTime(9) == this.GetLatestSectorTimeSeconds(9) ? "1" : "0";
                this._driverDataDetail.s9FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(9));
                this._driverDataDetail.s9FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(9));
                // Sector 10: the personal flag compares against GetFastestSectorTime(10), the same
                // value that s10FastestSectorTimePersonal formats a few lines later.
                this._driverDataDetail.s10Time = this.S10LastLap;
                this._driverDataDetail.s10ElapsedTime = this.S10ElapsedTime;
                this._driverDataDetail.s10DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(10) : string.Empty;
                this._driverDataDetail.s10PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s10PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s10TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s10TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s10TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s10TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(10)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s10IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(10) == this.GetLatestSectorTimeSeconds(10) ? "1" : "0";
                this._driverDataDetail.s10IsFastestSectorPersonal = this.GetFastestSectorTime(10) == this.GetLatestSectorTimeSeconds(10) ? "1" : "0";
                this._driverDataDetail.s10FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(10));
                this._driverDataDetail.s10FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(10));
                // Sector 11: s11FastestTimeToSectorPersonal comes from the time-to-sector measure
                // since the last lap before adjustments, not from the single sector time used by
                // the flag.
                this._driverDataDetail.s11Time = this.S11LastLap;
                this._driverDataDetail.s11ElapsedTime = this.S11ElapsedTime;
                this._driverDataDetail.s11DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(11) : string.Empty;
                this._driverDataDetail.s11PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s11PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s11TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s11TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s11TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s11TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(11)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;

                this._driverDataDetail.s11IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(11) == this.GetLatestSectorTimeSeconds(11) ? "1" : "0";
                this._driverDataDetail.s11IsFastestSectorPersonal = this.GetFastestSectorTime(11) == this.GetLatestSectorTimeSeconds(11) ? "1" : "0";
                this._driverDataDetail.s11FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(11));
                this._driverDataDetail.s11FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(11));
                // Sector 12 mirrors the blocks above; only the index and the S12 properties
                // change.
                this._driverDataDetail.s12Time = this.S12LastLap;
                this._driverDataDetail.s12ElapsedTime = this.S12ElapsedTime;
                this._driverDataDetail.s12DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(12) : string.Empty;
                this._driverDataDetail.s12PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s12PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s12TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s12TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s12TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s12TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(12)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;

                this._driverDataDetail.s12IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(12) == this.GetLatestSectorTimeSeconds(12) ? "1" : "0";
                this._driverDataDetail.s12IsFastestSectorPersonal = this.GetFastestSectorTime(12) == this.GetLatestSectorTimeSeconds(12) ? "1" : "0";
                this._driverDataDetail.s12FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(12));
                this._driverDataDetail.s12FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(12));
                // Sector 13: the position fields carry both overall and in-class variants taken
                // from the same kind of sector record.
                this._driverDataDetail.s13Time = this.S13LastLap;
                this._driverDataDetail.s13ElapsedTime = this.S13ElapsedTime;
                this._driverDataDetail.s13DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(13) : string.Empty;
                this._driverDataDetail.s13PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s13PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s13TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s13TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s13TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s13TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(13)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s13IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(13) == this.GetLatestSectorTimeSeconds(13) ? "1" : "0";
                this._driverDataDetail.s13IsFastestSectorPersonal = this.GetFastestSectorTime(13) == this.GetLatestSectorTimeSeconds(13) ? "1" : "0";
                this._driverDataDetail.s13FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(13));
                this._driverDataDetail.s13FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(13));
                // Sector 14: the elapsed sector time comes from S14ElapsedTime and the last-lap
                // sector time from S14LastLap, both assigned without conversion.
                this._driverDataDetail.s14Time = this.S14LastLap;
                this._driverDataDetail.s14ElapsedTime = this.S14ElapsedTime;
                this._driverDataDetail.s14DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(14) : string.Empty;
                this._driverDataDetail.s14PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s14PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s14TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s14TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s14TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s14TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(14)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s14IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(14) == this.GetLatestSectorTimeSeconds(14) ? "1" : "0";
                this._driverDataDetail.s14IsFastestSectorPersonal = this.GetFastestSectorTime(14) == this.GetLatestSectorTimeSeconds(14) ? "1" : "0";
                this._driverDataDetail.s14FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(14));
                this._driverDataDetail.s14FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(14));
                // Sector 15: as in every block, the fastest-overall flag and the personal flag
                // each call GetLatestSectorTimeSeconds(15) separately.
                this._driverDataDetail.s15Time = this.S15LastLap;
                this._driverDataDetail.s15ElapsedTime = this.S15ElapsedTime;
                this._driverDataDetail.s15DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(15) : string.Empty;
                this._driverDataDetail.s15PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s15PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s15TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s15TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s15TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s15TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(15)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s15IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(15) == this.GetLatestSectorTimeSeconds(15) ? "1" : "0";
                this._driverDataDetail.s15IsFastestSectorPersonal = this.GetFastestSectorTime(15) == this.GetLatestSectorTimeSeconds(15) ? "1" : "0";
                this._driverDataDetail.s15FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(15));
                this._driverDataDetail.s15FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(15));
                // Sector 16: the DateTime field is the only one in the block that becomes an empty
                // string purely because IsRacingStarted is false.
                this._driverDataDetail.s16Time = this.S16LastLap;
                this._driverDataDetail.s16ElapsedTime = this.S16ElapsedTime;
                this._driverDataDetail.s16DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(16) : string.Empty;
                this._driverDataDetail.s16PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s16PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s16TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s16TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s16TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s16TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(16)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s16IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(16) == this.GetLatestSectorTimeSeconds(16) ? "1" : "0";
                this._driverDataDetail.s16IsFastestSectorPersonal = this.GetFastestSectorTime(16) == this.GetLatestSectorTimeSeconds(16) ? "1" : "0";
                this._driverDataDetail.s16FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(16));
                this._driverDataDetail.s16FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(16));
                // Sector 17 block; the index passed to each helper must stay 17 for the s17
                // fields.
                this._driverDataDetail.s17Time = this.S17LastLap;
                this._driverDataDetail.s17ElapsedTime = this.S17ElapsedTime;
                this._driverDataDetail.s17DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(17) : string.Empty;
                this._driverDataDetail.s17PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s17PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s17TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s17TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s17TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s17TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(17)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s17IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(17) == this.GetLatestSectorTimeSeconds(17) ? "1" : "0";
                this._driverDataDetail.s17IsFastestSectorPersonal = this.GetFastestSectorTime(17) == this.GetLatestSectorTimeSeconds(17) ? "1" : "0";
                this._driverDataDetail.s17FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(17));
                this._driverDataDetail.s17FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(17));
                // Sector 18 block, with thirteen fields like every sector block.
                this._driverDataDetail.s18Time = this.S18LastLap;
                this._driverDataDetail.s18ElapsedTime = this.S18ElapsedTime;
                this._driverDataDetail.s18DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(18) : string.Empty;
                this._driverDataDetail.s18PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s18PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s18TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s18TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s18TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s18TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(18)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s18IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(18) == this.GetLatestSectorTimeSeconds(18) ? "1" : "0";
                this._driverDataDetail.s18IsFastestSectorPersonal = this.GetFastestSectorTime(18) == this.GetLatestSectorTimeSeconds(18) ? "1" : "0";
                this._driverDataDetail.s18FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(18));
                this._driverDataDetail.s18FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(18));
                // Sector 19 block, following the same thirteen-field pattern and null handling as
                // sector 1.
                this._driverDataDetail.s19Time = this.S19LastLap;
                this._driverDataDetail.s19ElapsedTime = this.S19ElapsedTime;
                this._driverDataDetail.s19DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(19) : string.Empty;
                this._driverDataDetail.s19PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s19PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s19TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s19TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s19TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s19TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(19)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s19IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(19) == this.GetLatestSectorTimeSeconds(19) ? "1" : "0";
                this._driverDataDetail.s19IsFastestSectorPersonal = this.GetFastestSectorTime(19) == this.GetLatestSectorTimeSeconds(19) ? "1" : "0";
                this._driverDataDetail.s19FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(19));
                this._driverDataDetail.s19FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(19));
                // Sector 20 is the last sector block, so sector data past 20 is not published.
                this._driverDataDetail.s20Time = this.S20LastLap;
                this._driverDataDetail.s20ElapsedTime = this.S20ElapsedTime;
                this._driverDataDetail.s20DateTime = IsRacingStarted ? GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(20) : string.Empty;
                this._driverDataDetail.s20PositionOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.PositionOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s20PositionInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.PositionInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s20TimeBehindLeaderOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.TimeBehindLeaderOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s20TimeBehindLeaderInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.TimeBehindLeaderInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s20TimeBedhindPrecedingOverall = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.TimeBehindPrecedingOverall?.ToString() ?? string.Empty;
                this._driverDataDetail.s20TimeBehindPrecedingInClass = this.GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(20)?.TimeBehindPrecedingInClass?.ToString() ?? string.Empty;
                this._driverDataDetail.s20IsFastestSectorOverall = this.GetFastestOverallSectorTimeSeconds(20) == this.GetLatestSectorTimeSeconds(20) ? "1" : "0";
                this._driverDataDetail.s20IsFastestSectorPersonal = this.GetFastestSectorTime(20) == this.GetLatestSectorTimeSeconds(20) ? "1" : "0";
                this._driverDataDetail.s20FastestSectorTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTime(20));
                this._driverDataDetail.s20FastestTimeToSectorPersonal = DisplayHelper.ToSecondsString(this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(20));
                // A CurrentSectorNumber of 0 is published as empty; for example, 0 gives "" and 3
                // gives "3".
                this._driverDataDetail.currentSector = this.CurrentSectorNumber != 0 ? this.CurrentSectorNumber.ToString() : string.Empty;
                // pitLaneActive is "1" while PitLaneOrderNumberActive holds a value.
                this._driverDataDetail.pitLaneActive = this.PitLaneOrderNumberActive == null ? "0" : "1";
                // pitLaneTime works the other way round: base PitLaneTime is shown only while no
                // pit lane order is active, and the field is empty during an active pit visit.
                this._driverDataDetail.pitLaneTime = this.PitLaneOrderNumberActive == null ? TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(base.PitLaneTime, 3, string.Empty) : string.Empty;
                // A zero count publishes empty, not "0"; two visits publish "2".
                this._driverDataDetail.pitLaneCount = this.PitLaneCount != 0 ? this.PitLaneCount.ToString() : string.Empty;
                // The last pit entry time is empty when it equals TimeSpan.Zero, and that includes
                // an entry that has never entered. Otherwise ToSecondsString is called with 1 as
                // its second argument.
                this._driverDataDetail.pitLaneLastEnterTime = this.PitLaneLastEnterTime != TimeSpan.Zero ? TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.PitLaneLastEnterTime, 1) : string.Empty;
                // Both colours go through ColorHelper to convert from the XAML form to the web
                // form before broadcasting.
                this._driverDataDetail.primaryColor = TorteRex.ScoringEngine.ViewModel.Helpers.ColorHelper.ConvertFromXAMLToWeb(this.PrimaryColor);
                this._driverDataDetail.secondaryColor = TorteRex.ScoringEngine.ViewModel.Helpers.ColorHelper.ConvertFromXAMLToWeb(this.SecondaryColor);
                // Both fastest speeds are stored as KPH and rendered with the Kph unit. MPH
                // further down feeds the same FastestSpeedTrapKPH through the Mph unit.
                this._driverDataDetail.fastestSpeedTrapKph = TimingEngine.Helpers.SpeedHelper.DisplayMeasurementUnitsPerHour(this.FastestSpeedTrapKPH, TimingEngine.Enums.MeasurementUnitType.Kph);
                this._driverDataDetail.fastestRaceLineKph = TimingEngine.Helpers.SpeedHelper.DisplayMeasurementUnitsPerHour(this.FastestRaceLineKPH, TimingEngine.Enums.MeasurementUnitType.Kph);
                this._driverDataDetail.dq = this.IsDisqualified ? "1" : "0";
                // isActiveCamDriver mirrors the _isCameraFocus field.
                this._driverDataDetail.isActiveCamDriver = this._isCameraFocus ? "1" : "0";
                // The camera grid order comes from the assigned FPV frequency's GridPosition; with
                // no assigned frequency the field is empty.
                this._driverDataDetail.cameraGridOrderNumber = this._eventFPVFrequency != null ? this._eventFPVFrequency.GridPosition.ToString() : string.Empty;
                // The joker lane count is always stringified, so no passes give "0".
                this._driverDataDetail.jokerLaneCount = this.JokerLanePassedCount.ToString();
                this._driverDataDetail.nickName = LiveDataHelper.ConvertStringToBroadcastingString(this._driver.NickName);
                // The top 5, 10 and 15 averages follow the fastLap rule: "0" before the start or
                // when null, otherwise three invariant decimals.
                this._driverDataDetail.top5Avg = this.IsRacingStarted == false ? "0" : base.Top5Average?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                this._driverDataDetail.top10Avg = this.IsRacingStarted == false ? "0" : base.Top10Average?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                this._driverDataDetail.top15Avg = this.IsRacingStarted == false ? "0" : base.Top15Average?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                this._driverDataDetail.className = string.Empty;
                // Manufacturer and chassis IDs are nullable on the registration; missing ones are
                // sent as "0".
                this._driverDataDetail.globalManufacturerID = this._eventRegistration.GlobalManufacturerID?.ToString() ?? "0";
                this._driverDataDetail.globalChassisManufacturerID = this._eventRegistration.GlobalChassisManufacturerID?.ToString() ?? "0";
                this._driverDataDetail.differenceLeader = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindLeader, this.TimeBehindLeader);
                // The membership may be absent. _driverMembership?. then passes null to the
                // converter, so the output depends on how the converter treats null.
                this._driverDataDetail.americanMotorcyclistAssociationNumber = TorteRex.ScoringEngine.ViewModel.Helpers.LiveDataHelper.ConvertStringToBroadcastingString(this._driverMembership?.AmericanMotorcyclistAssociationNumber);
                this._driverDataDetail.sanctioningBodyID = string.Empty;
                this._driverDataDetail.top2Consecutive = this.IsRacingStarted == false ? "0" : base.Top2Consecutive?.ToString("F3", CultureInfo.InvariantCulture) ?? "0";
                // A null driver ID is sent as "0", while driverLID above is stringified without a
                // null check.
                this._driverDataDetail.driverID = this._driver.ID?.ToString() ?? "0";
                // raceLID is read from the race view model's current race selection; without a
                // selection it is "0".
                this._driverDataDetail.raceLID = this._raceViewModel.CurrentRaceSelectionRaceViewModel != null ? this._raceViewModel.CurrentRaceSelectionRaceViewModel.RaceLID.ToString() : "0";
                // classID needs both a class and an ID value. classLID treats 0 as missing, so
                // both fall back to "0".
                this._driverDataDetail.classID = this._raceClass != null && this._raceClass.ID.HasValue ? this._raceClass.ID.ToString() : "0";
                this._driverDataDetail.classLID = this._raceClass != null && this._raceClass.LID != 0 ? this._raceClass.LID.ToString() : "0";
                // Publishes the start string resolved at the top of the getter from the race's
                // start type.
                this._driverDataDetail.staggeredStartDateTime = driverStaggeredStartTimeString;
                // The estimated finish uses the same date-time pattern as the start string and is
                // empty when EstimatedFinishDateTime is null.
                this._driverDataDetail.estimatedFinishTime = this.EstimatedFinishDateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty;
                // positionInClass comes from FinalPositionInClass, while position at the top uses
                // Position.
                this._driverDataDetail.positionInClass = this.FinalPositionInClass.ToString();
                // The drag fields RT, ET, DialIn, sixty-foot and mid elapsed are "0" before the
                // start. After it, they go through the three-argument ToSecondsString with 3 and
                // an empty string.
                this._driverDataDetail.RT = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.ReactionTime, 3, string.Empty);
                this._driverDataDetail.ET = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.FinalElapsedTime, 3, string.Empty);
                this._driverDataDetail.DialIn = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.DialInTime, 3, string.Empty);
                // ETDI adds FinalElapsedTime and DialInTime before formatting, so an elapsed time
                // of 4.500 s with a dial-in of 0.250 s is formatted from 4.750 s. Before the start
                // it is empty, not "0".
                this._driverDataDetail.ETDI = IsRacingStarted == false ? string.Empty : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.FinalElapsedTime + this.DialInTime, 3, string.Empty);
                // Both fastestSpeedTrapKph and MPH read FastestSpeedTrapKPH. MPH passes the Mph
                // unit type and is empty before the start.
                this._driverDataDetail.MPH = IsRacingStarted == false ? string.Empty : TorteRex.TimingEngine.Helpers.SpeedHelper.DisplayMeasurementUnitsPerHour(this.FastestSpeedTrapKPH, TimingEngine.Enums.MeasurementUnitType.Mph);
                this._driverDataDetail.Margin = string.Empty;
                // WL is published only when the race's drag result is visible, and then carries
                // the final overall position; otherwise it is empty.
                this._driverDataDetail.WL = _raceViewModel.IsDragRaceResultVisible == false ? string.Empty : this.FinalPositionOverall.ToString();
                // laneNumber is taken from ManualNumber.
                this._driverDataDetail.laneNumber = this.ManualNumber.ToString();
                this._driverDataDetail.isFalseStart = this.IsFalseStart ? "1" : "0";
                this._driverDataDetail.sixtyFootTime = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.SixtyFootTime, 3, string.Empty);
                this._driverDataDetail.midElapsedTime = IsRacingStarted == false ? "0" : TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ToSecondsString(this.MidElapsedTime, 3, string.Empty);
                // positionOverall reads the same FinalPositionOverall as WL, but without the
                // visibility condition.
                this._driverDataDetail.positionOverall = this.FinalPositionOverall.ToString();
                // Publishes the adjustment captured before OverrideAdjustmentTime ran.
                this._driverDataDetail.adjustmentSeconds = time.ToString();
                this._driverDataDetail.teamName = this._driver.TeamName ?? "";
                // The latest speed trap is the last element of RaceSpeedTrapViewModels, so an
                // empty collection gives "" for both the number and the speed.
                this._driverDataDetail.latestSpeedTrapNumber = this.RaceSpeedTrapViewModels.LastOrDefault()?.SpeedTrapNumber.ToString() ?? "";
                // The null test and the formatter each call LastOrDefault again. When the last
                // trap's SpeedTrapKPH is null the field is ""; otherwise that speed is shown with
                // the Kph unit.
                this._driverDataDetail.latestSpeedTrapKph = this.RaceSpeedTrapViewModels.LastOrDefault()?.SpeedTrapKPH == null ? "" : TorteRex.TimingEngine.Helpers.SpeedHelper.DisplayMeasurementUnitsPerHour(this.RaceSpeedTrapViewModels.LastOrDefault().SpeedTrapKPH, TimingEngine.Enums.MeasurementUnitType.Kph);
                // The in-class and overall gaps use the same display helper as
                // differencePositionAbove, each with its own laps and time pair.
                this._driverDataDetail.differencePositionAboveInClass = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindPrecedingInClass, this.TimeBehindPrecedingInClass);
                this._driverDataDetail.differenceLeaderInClass = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindLeaderInClass, this.TimeBehindLeaderInClass);
                this._driverDataDetail.differencePositionAboveOverall = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindPrecedingOverall, this.TimeBehindPrecedingOverall);
                this._driverDataDetail.differenceLeaderOverall = TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.ResultDifferenceDisplay(this.LapsBehindLeaderOverall, this.TimeBehindLeaderOverall);
                // First and last names are assigned raw, unlike nickname and hometown, which pass
                // through the broadcasting converter.
                this._driverDataDetail.firstName = this._driver.FirstName;
                this._driverDataDetail.lastName = this._driver.LastName;
                this._driverDataDetail.hometown = TorteRex.ScoringEngine.ViewModel.Helpers.LiveDataHelper.ConvertStringToBroadcastingString(this._eventRegistration.Hometown);
                // A null Age gives an empty string.
                this._driverDataDetail.age = this.Age != null ? this.Age.ToString() : string.Empty;
                // The position change since the last lap is empty when null; otherwise its default
                // ToString is used.
                this._driverDataDetail.positionChangeSinceLastLap = this.FinalPositionOverallChangeSinceLastLap != null ? this.FinalPositionOverallChangeSinceLastLap.ToString() : string.Empty;
                // The chase group values are empty when null, otherwise stringified.
                this._driverDataDetail.chaseTopGroup = this.ChaseTopGroup != null ? this.ChaseTopGroup.ToString() : string.Empty;
                this._driverDataDetail.chaseBottomGroup = this.ChaseBottomGroup != null ? this.ChaseBottomGroup.ToString() : string.Empty;
                // Lap-best flags: the last lap is fastest in the race, the last lap is a personal
                // best, and the fastest lap is best in the race.
                _driverDataDetail.isLastLapBestOverall = this.IsLastLapFastestLapInRace ? "1" : "0";
                _driverDataDetail.isLastLapBestPersonal = this.IsLastLapFastestLap ? "1" : "0";
                _driverDataDetail.isFastestLapBestOverall = this.IsFastestLapInRace ? "1" : "0";
                // The DNS and DNF flags come straight from IsDidNotStart and IsDidNotFinish.
                _driverDataDetail.isDNS = this.IsDidNotStart ? "1" : "0";
                _driverDataDetail.isDNF = this.IsDidNotFinish ? "1" : "0";
                // Comparing with true sends "1" only for a true result; any other result sends
                // "0".
                _driverDataDetail.isFastestTimeToSectorOverall = this.IsFastestTimeToSectorOverall() == true ? "1" : "0";
                _driverDataDetail.isFastestTimeToSectorPersonal = this.IsFastestTimeToSectorPersonal() == true ? "1" : "0";
                // Laps led counts RaceLapLiveViewModels entries whose Position is 1, so positions
                // 2, 1, 1, 3 give "2". A null collection gives "0" through the null-conditional
                // and the ?? fallback.
                _driverDataDetail.lapsLed = this.RaceLapLiveViewModels?.Where(x => x.Position == 1)?.Count().ToString() ?? "0";
                // The holeshot-to-current overall position differential is empty when null.
                _driverDataDetail.differenceHoleShotPositionToPositionOverall = this.HoleShotPositionOverallToCurrentPositionOverallDifferential?.ToString() ?? string.Empty;

                // Segment 1 block, the template for segments 2 to 20. It holds last-lap and
                // elapsed segment times, the timestamp, the two fastest flags and the personal
                // best. Segments publish six fields each, with no position, gap or time-to-segment
                // fields.
                this._driverDataDetail.sg1Time = this.SG1LastLap;
                this._driverDataDetail.sg1ElapsedTime = this.SG1ElapsedTime;
                // The segment timestamp uses the segment variant of the last-lap date-time helper
                // and is empty before the start.
                this._driverDataDetail.sg1DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(1) : string.Empty;
                // This uses the same value comparison as the sector flags: a latest time equal to
                // the race's fastest segment 1 time gives "1", ties included.
                this._driverDataDetail.sg1IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(1) == this.GetLatestSegmentTimeSeconds(1) ? "1" : "0";
                // The personal segment flag is "1" on the lap that set this entry's best segment 1
                // time and on any later lap that matches it exactly.
                this._driverDataDetail.sg1IsFastestSegmentPersonal = this.GetFastestSegmentTime(1) == this.GetLatestSegmentTimeSeconds(1) ? "1" : "0";
                this._driverDataDetail.sg1FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(1));
                // Segment 2: as with sectors, the index must match the sg-prefix in every helper
                // call of the block.
                this._driverDataDetail.sg2Time = this.SG2LastLap;
                this._driverDataDetail.sg2ElapsedTime = this.SG2ElapsedTime;
                this._driverDataDetail.sg2DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(2) : string.Empty;
                this._driverDataDetail.sg2IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(2) == this.GetLatestSegmentTimeSeconds(2) ? "1" : "0";
                this._driverDataDetail.sg2IsFastestSegmentPersonal = this.GetFastestSegmentTime(2) == this.GetLatestSegmentTimeSeconds(2) ? "1" : "0";
                this._driverDataDetail.sg2FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(2));
                // Segment 3: the flags and personal best carry no started guard and are computed
                // before the start too.
                this._driverDataDetail.sg3Time = this.SG3LastLap;
                this._driverDataDetail.sg3ElapsedTime = this.SG3ElapsedTime;
                this._driverDataDetail.sg3DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(3) : string.Empty;
                this._driverDataDetail.sg3IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(3) == this.GetLatestSegmentTimeSeconds(3) ? "1" : "0";
                this._driverDataDetail.sg3IsFastestSegmentPersonal = this.GetFastestSegmentTime(3) == this.GetLatestSegmentTimeSeconds(3) ? "1" : "0";
                this._driverDataDetail.sg3FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(3));
                // Segment 4 block; SG4LastLap and SG4ElapsedTime are assigned as they are.
                this._driverDataDetail.sg4Time = this.SG4LastLap;
                this._driverDataDetail.sg4ElapsedTime = this.SG4ElapsedTime;
                this._driverDataDetail.sg4DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(4) : string.Empty;
                this._driverDataDetail.sg4IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(4) == this.GetLatestSegmentTimeSeconds(4) ? "1" : "0";
                this._driverDataDetail.sg4IsFastestSegmentPersonal = this.GetFastestSegmentTime(4) == this.GetLatestSegmentTimeSeconds(4) ? "1" : "0";
                this._driverDataDetail.sg4FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(4));
                this._driverDataDetail.sg5Time = this.SG5LastLap;
                this._driverDataDetail.sg5ElapsedTime = this.SG5ElapsedTime;
                this._driverDataDetail.sg5DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(5) : string.Empty;
                this._driverDataDetail.sg5IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(5) == this.GetLatestSegmentTimeSeconds(5) ? "1" : "0";
                this._driverDataDetail.sg5IsFastestSegmentPersonal = this.GetFastestSegmentTime(5) == this.GetLatestSegmentTimeSeconds(5) ? "1" : "0";
                this._driverDataDetail.sg5FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(5));
                // Segment 6: the fastest-overall flag and the personal flag each call
                // GetLatestSegmentTimeSeconds(6) separately.
                this._driverDataDetail.sg6Time = this.SG6LastLap;
                this._driverDataDetail.sg6ElapsedTime = this.SG6ElapsedTime;
                this._driverDataDetail.sg6DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(6) : string.Empty;
                this._driverDataDetail.sg6IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(6) == this.GetLatestSegmentTimeSeconds(6) ? "1" : "0";
                this._driverDataDetail.sg6IsFastestSegmentPersonal = this.GetFastestSegmentTime(6) == this.GetLatestSegmentTimeSeconds(6) ? "1" : "0";
                this._driverDataDetail.sg6FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(6));
                this._driverDataDetail.sg7Time = this.SG7LastLap;
                this._driverDataDetail.sg7ElapsedTime = this.SG7ElapsedTime;
                this._driverDataDetail.sg7DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(7) : string.Empty;
                this._driverDataDetail.sg7IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(7) == this.GetLatestSegmentTimeSeconds(7) ? "1" : "0";
                this._driverDataDetail.sg7IsFastestSegmentPersonal = this.GetFastestSegmentTime(7) == this.GetLatestSegmentTimeSeconds(7) ? "1" : "0";
                this._driverDataDetail.sg7FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(7));
                this._driverDataDetail.sg8Time = this.SG8LastLap;
                this._driverDataDetail.sg8ElapsedTime = this.SG8ElapsedTime;
                this._driverDataDetail.sg8DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(8) : string.Empty;
                this._driverDataDetail.sg8IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(8) == this.GetLatestSegmentTimeSeconds(8) ? "1" : "0";
                this._driverDataDetail.sg8IsFastestSegmentPersonal = this.GetFastestSegmentTime(8) == this.GetLatestSegmentTimeSeconds(8) ? "1" : "0";
                this._driverDataDetail.sg8FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(8));
                this._driverDataDetail.sg9Time = this.SG9LastLap;
                this._driverDataDetail.sg9ElapsedTime = this.SG9ElapsedTime;
                this._driverDataDetail.sg9DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(9) : string.Empty;
                this._driverDataDetail.sg9IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(9) == this.GetLatestSegmentTimeSeconds(9) ? "1" : "0";
                this._driverDataDetail.sg9IsFastestSegmentPersonal = this.GetFastestSegmentTime(9) == this.GetLatestSegmentTimeSeconds(9) ? "1" : "0";
                this._driverDataDetail.sg9FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(9));
                // Segment 10 mirrors segment 1 with index 10 throughout.
                this._driverDataDetail.sg10Time = this.SG10LastLap;
                this._driverDataDetail.sg10ElapsedTime = this.SG10ElapsedTime;
                this._driverDataDetail.sg10DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(10) : string.Empty;
                this._driverDataDetail.sg10IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(10) == this.GetLatestSegmentTimeSeconds(10) ? "1" : "0";
                this._driverDataDetail.sg10IsFastestSegmentPersonal = this.GetFastestSegmentTime(10) == this.GetLatestSegmentTimeSeconds(10) ? "1" : "0";
                this._driverDataDetail.sg10FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(10));
                this._driverDataDetail.sg11Time = this.SG11LastLap;
                this._driverDataDetail.sg11ElapsedTime = this.SG11ElapsedTime;
                this._driverDataDetail.sg11DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(11) : string.Empty;
                this._driverDataDetail.sg11IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(11) == this.GetLatestSegmentTimeSeconds(11) ? "1" : "0";
                this._driverDataDetail.sg11IsFastestSegmentPersonal = this.GetFastestSegmentTime(11) == this.GetLatestSegmentTimeSeconds(11) ? "1" : "0";
                this._driverDataDetail.sg11FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(11));
                this._driverDataDetail.sg12Time = this.SG12LastLap;
                this._driverDataDetail.sg12ElapsedTime = this.SG12ElapsedTime;
                this._driverDataDetail.sg12DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(12) : string.Empty;
                this._driverDataDetail.sg12IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(12) == this.GetLatestSegmentTimeSeconds(12) ? "1" : "0";
                this._driverDataDetail.sg12IsFastestSegmentPersonal = this.GetFastestSegmentTime(12) == this.GetLatestSegmentTimeSeconds(12) ? "1" : "0";
                this._driverDataDetail.sg12FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(12));
                this._driverDataDetail.sg13Time = this.SG13LastLap;
                this._driverDataDetail.sg13ElapsedTime = this.SG13ElapsedTime;
                this._driverDataDetail.sg13DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(13) : string.Empty;
                this._driverDataDetail.sg13IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(13) == this.GetLatestSegmentTimeSeconds(13) ? "1" : "0";
                this._driverDataDetail.sg13IsFastestSegmentPersonal = this.GetFastestSegmentTime(13) == this.GetLatestSegmentTimeSeconds(13) ? "1" : "0";
                this._driverDataDetail.sg13FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(13));
                this._driverDataDetail.sg14Time = this.SG14LastLap;
                this._driverDataDetail.sg14ElapsedTime = this.SG14ElapsedTime;
                this._driverDataDetail.sg14DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(14) : string.Empty;
                this._driverDataDetail.sg14IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(14) == this.GetLatestSegmentTimeSeconds(14) ? "1" : "0";
                this._driverDataDetail.sg14IsFastestSegmentPersonal = this.GetFastestSegmentTime(14) == this.GetLatestSegmentTimeSeconds(14) ? "1" : "0";
                this._driverDataDetail.sg14FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(14));
                // Segment 15: the personal-best time is formatted by the one-argument
                // ToSecondsString, as in every segment block.
                this._driverDataDetail.sg15Time = this.SG15LastLap;
                this._driverDataDetail.sg15ElapsedTime = this.SG15ElapsedTime;
                this._driverDataDetail.sg15DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(15) : string.Empty;
                this._driverDataDetail.sg15IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(15) == this.GetLatestSegmentTimeSeconds(15) ? "1" : "0";
                this._driverDataDetail.sg15IsFastestSegmentPersonal = this.GetFastestSegmentTime(15) == this.GetLatestSegmentTimeSeconds(15) ? "1" : "0";
                this._driverDataDetail.sg15FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(15));
                this._driverDataDetail.sg16Time = this.SG16LastLap;
                this._driverDataDetail.sg16ElapsedTime = this.SG16ElapsedTime;
                this._driverDataDetail.sg16DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(16) : string.Empty;
                this._driverDataDetail.sg16IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(16) == this.GetLatestSegmentTimeSeconds(16) ? "1" : "0";
                this._driverDataDetail.sg16IsFastestSegmentPersonal = this.GetFastestSegmentTime(16) == this.GetLatestSegmentTimeSeconds(16) ? "1" : "0";
                this._driverDataDetail.sg16FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(16));
                this._driverDataDetail.sg17Time = this.SG17LastLap;
                this._driverDataDetail.sg17ElapsedTime = this.SG17ElapsedTime;
                this._driverDataDetail.sg17DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(17) : string.Empty;
                this._driverDataDetail.sg17IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(17) == this.GetLatestSegmentTimeSeconds(17) ? "1" : "0";
                this._driverDataDetail.sg17IsFastestSegmentPersonal = this.GetFastestSegmentTime(17) == this.GetLatestSegmentTimeSeconds(17) ? "1" : "0";
                this._driverDataDetail.sg17FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(17));
                this._driverDataDetail.sg18Time = this.SG18LastLap;
                this._driverDataDetail.sg18ElapsedTime = this.SG18ElapsedTime;
                this._driverDataDetail.sg18DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(18) : string.Empty;
                this._driverDataDetail.sg18IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(18) == this.GetLatestSegmentTimeSeconds(18) ? "1" : "0";
                this._driverDataDetail.sg18IsFastestSegmentPersonal = this.GetFastestSegmentTime(18) == this.GetLatestSegmentTimeSeconds(18) ? "1" : "0";
                this._driverDataDetail.sg18FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(18));
                this._driverDataDetail.sg19Time = this.SG19LastLap;
                this._driverDataDetail.sg19ElapsedTime = this.SG19ElapsedTime;
                this._driverDataDetail.sg19DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(19) : string.Empty;
                this._driverDataDetail.sg19IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(19) == this.GetLatestSegmentTimeSeconds(19) ? "1" : "0";
                this._driverDataDetail.sg19IsFastestSegmentPersonal = this.GetFastestSegmentTime(19) == this.GetLatestSegmentTimeSeconds(19) ? "1" : "0";
                this._driverDataDetail.sg19FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(19));
                // Segment 20 is the last segment block, matching the twenty sector blocks above.
                this._driverDataDetail.sg20Time = this.SG20LastLap;
                this._driverDataDetail.sg20ElapsedTime = this.SG20ElapsedTime;
                this._driverDataDetail.sg20DateTime = IsRacingStarted ? GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(20) : string.Empty;
                this._driverDataDetail.sg20IsFastestSegmentOverall = this.GetFastestOverallSegmentTimeSeconds(20) == this.GetLatestSegmentTimeSeconds(20) ? "1" : "0";
                this._driverDataDetail.sg20IsFastestSegmentPersonal = this.GetFastestSegmentTime(20) == this.GetLatestSegmentTimeSeconds(20) ? "1" : "0";
                this._driverDataDetail.sg20FastestSegmentTimePersonal = DisplayHelper.ToSecondsString(this.GetFastestSegmentTime(20));

                // CurrentSegmentNumber is nullable here, unlike CurrentSectorNumber, so both null
                // and 0 give an empty string.
                this._driverDataDetail.currentSegment = this.CurrentSegmentNumber != null && this.CurrentSegmentNumber != 0 ? this.CurrentSegmentNumber.ToString() : string.Empty;
                // isCurrentLapJoker reports whether the current lap is a joker lane lap.
                this._driverDataDetail.isCurrentLapJoker = this.IsJokerLaneLap ? "1" : "0";

                // Returns the shared _driverDataDetail instance, not a copy. Every read overwrites
                // the same object, so a reference taken earlier changes with the next read.
                return this._driverDataDetail;
            }
        }

        #endregion External API
    }
}
