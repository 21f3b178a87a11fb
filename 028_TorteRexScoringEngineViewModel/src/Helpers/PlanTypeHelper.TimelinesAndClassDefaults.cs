/*
 * Answers feature-availability questions and supplies default race-class values from two global
 * selectors: ScoringEngineGlobal.PlanType drives the availability flags and the decoder hole-shot
 * default, while ScoringEngineGlobal.SoftwareEdition drives the length, start-type and full
 * default-setting choices. Each method reads the global afresh on every call and keeps no state of
 * its own, so changing the plan or edition takes effect on the next call. Plan-keyed methods fall
 * back to false for any unlisted value. The edition-keyed methods fall back to Time, 300, 1200 or
 * LeapingStart, except CreateRaceClassDefaultSetting, which returns null.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns true for every RC, FPV (including both broadcast variants), MX, KART and MS
        /// plan, including their Expired tiers, and false for every SCALEDRAG and DRAG plan. For
        /// example, FPVBasic gives true and DRAGPremium gives false.
        /// </summary>
        public static bool IsHoleShotAvailable()
        {
            // PlanType is read here rather than cached, so the answer follows whatever plan is set
            // globally when the method runs.
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return true;
                case PlanType.RCBasic: return true;
                case PlanType.RCStandard: return true;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return true;
                case PlanType.FPVBasic: return true;
                case PlanType.FPVStandard: return true;
                case PlanType.FPVPremium: return true;
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return true;
                case PlanType.MXStandard: return true;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return true;
                case PlanType.KARTStandard: return true;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return true;
                case PlanType.MSBasic: return true;
                case PlanType.MSStandard: return true;
                case PlanType.MSPremium: return true;
                // The drag plans are listed explicitly with the same value the default branch
                // would give, so removing these cases would not change the result.
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                // Catches any PlanType value not named above, which therefore gets no hole shot.
                default: return false;
            }
        }
        /// <summary>
        /// Has the same truth table as IsHoleShotAvailable, case by case, but the two are separate
        /// switches, so changing one plan's entry here leaves the hole-shot answer unchanged.
        /// </summary>
        public static bool IsLapCounterAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return true;
                case PlanType.RCBasic: return true;
                case PlanType.RCStandard: return true;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return true;
                case PlanType.FPVBasic: return true;
                case PlanType.FPVStandard: return true;
                case PlanType.FPVPremium: return true;
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return true;
                case PlanType.MXStandard: return true;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return true;
                case PlanType.KARTStandard: return true;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return true;
                case PlanType.MSBasic: return true;
                case PlanType.MSStandard: return true;
                case PlanType.MSPremium: return true;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }
        /// <summary>
        /// For every listed plan this is the exact opposite of IsLapCounterAvailable: only the
        /// SCALEDRAG and DRAG plans return true. For example, KARTStandard gives false here and
        /// true for lap counting.
        /// </summary>
        public static bool IsFinishLineAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // Drag plans are the only ones given a finish line, matching their lack of hole
                // shot and lap counter above.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                // Because both this default and the lap-counter default are false, an unlisted
                // plan gets neither a lap counter nor a finish line, so the opposite relation only
                // holds for listed plans.
                default: return false;
            }
        }
        /// <summary>
        /// Returns true only for the Premium tier of RC, FPV, MX, KART and MS and for both
        /// FPVBroadcast variants. Expired, Basic and Standard tiers, and all drag plans, return
        /// false. For example, MXStandard gives false and MXPremium gives true.
        /// </summary>
        public static bool IsTimelineNumberingAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return true;
                // Both broadcast plans are treated like Premium here, unlike FPVExpired, FPVBasic
                // and FPVStandard.
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return true;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }
        /// <summary>
        /// Uses the same tier rule as IsTimelineNumberingAvailable, case by case: Premium tiers and
        /// the two broadcast plans get pit lanes, and drag plans never do.
        /// </summary>
        public static bool IsPitLaneAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return true;
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return true;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }
        /// <summary>
        /// Matches IsPitLaneAvailable and IsTimelineNumberingAvailable entry for entry. All three
        /// must be edited together if a plan should gain or lose these Premium-only features as a
        /// group.
        /// </summary>
        public static bool IsJokerLaneAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return true;
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return true;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }
        /// <summary>
        /// Gives the starting value of a decoder's hole-shot flag, not whether hole shot is
        /// offered. Only FPV plans, including FPVExpired and both broadcast variants, return true.
        /// RC, MX, KART and MS plans allow hole shot according to IsHoleShotAvailable but default
        /// this flag to false.
        /// </summary>
        public static bool GetDefaultDecoderIsHoleShot()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return true;
                case PlanType.FPVBasic: return true;
                case PlanType.FPVStandard: return true;
                case PlanType.FPVPremium: return true;
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }
        /// <summary>
        /// Keyed on SoftwareEdition rather than PlanType. Passes raceClassLID and a fixed
        /// positional argument list to DataManager.CreateRaceClassDefaultSetting and returns its
        /// result. Many arguments are bare bool or numeric literals, so a swapped or shifted pair
        /// of the same type still compiles. Each row must therefore follow the DataManager
        /// parameter order exactly.
        /// </summary>
        public static RaceClassDefaultSetting CreateRaceClassDefaultSetting(long raceClassLID)
        {
            // Seven editions are listed, but their argument rows fall into only three distinct
            // sets.
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                // RC, MS and SCALEDRAG use argument lists that are identical value for value, so a
                // change meant for all three must be made in each row.
                case SoftwareEdition.RC: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, false, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                // FPV is the only row with HeadsUpFirstLapType.TwentyFivePercentOfFirstLap. Among
                // the eight bools after that type's following 0, the first and sixth are true
                // where RC has false. Of the four bools after 2.0M, the second and third are false
                // where the other rows have true.
                case SoftwareEdition.FPV: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.TwentyFivePercentOfFirstLap, 0, true, false, false, true, true, true, false, true, 2.0M, true, false, false, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                // FPVDirector, MX and KART share one identical list. It differs from RC only in
                // the first bool after the heads-up first-lap type and its following 0, which is
                // true here and false for RC.
                case SoftwareEdition.FPVDirector: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, true, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                case SoftwareEdition.MX: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, true, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                case SoftwareEdition.KART: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, true, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                // MS repeats the RC list exactly, so it creates the same default setting as RC
                // apart from raceClassLID.
                case SoftwareEdition.MS: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, false, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                case SoftwareEdition.SCALEDRAG: return ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSetting(raceClassLID, CountdownAudioType.Country, 0, 0, false, 0, 0, 0, LapMode.SafeLap, 5, 0, HeadsUpFirstLapType.MedianFastestLap, 0, false, false, false, true, true, false, false, true, 2.0M, true, true, true, false, 0, StaggeredStartCalloutAudioType.TheNumber, 1.0M, StaggeredFirstPassingAudioType.TheNumber, SplitEnforcementType.NumberOfUniqueLoops, false, true, 1, 0, false, 5, false, 0, 300, false, 100, false, 99);
                // An edition not listed breaks out of the switch without creating anything.
                default: break;
            }
            // Unlike the other edition-keyed methods, there is no fallback row here: unlisted
            // editions get null instead of a default setting.
            return null;
        }
        /// <summary>
        /// Returns Time for RC, FPV, FPVDirector, MX and KART, and Laps for MS and SCALEDRAG. For
        /// example, the MS edition defaults new classes to a lap-count length.
        /// </summary>
        public static LengthType GetDefaultLengthType()
        {
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.RC: return LengthType.Time;
                case SoftwareEdition.FPV: return LengthType.Time;
                case SoftwareEdition.FPVDirector: return LengthType.Time;
                case SoftwareEdition.MX: return LengthType.Time;
                case SoftwareEdition.KART: return LengthType.Time;
                case SoftwareEdition.MS: return LengthType.Laps;
                case SoftwareEdition.SCALEDRAG: return LengthType.Laps;
                default: break;
            }
            // An unlisted edition falls back to Time, the same as most listed editions.
            return LengthType.Time;
        }
        /// <summary>
        /// Returns 300 seconds (5 minutes) for every listed edition except FPV, which gets 120
        /// seconds (2 minutes). MS and SCALEDRAG still return 300 even though GetDefaultLengthType
        /// gives them Laps.
        /// </summary>
        public static long GetDefaultLengthSeconds()
        {
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.RC: return 300;
                // FPV is the only edition with a shorter default, which goes with its separate
                // start type and default-setting row.
                case SoftwareEdition.FPV: return 120;
                case SoftwareEdition.FPVDirector: return 300;
                case SoftwareEdition.MX: return 300;
                case SoftwareEdition.KART: return 300;
                case SoftwareEdition.MS: return 300;
                case SoftwareEdition.SCALEDRAG: return 300;
                default: break;
            }
            // The fallback equals the value most editions use, so an unlisted edition behaves like
            // RC here.
            return 300;
        }
        /// <summary>
        /// Returns 1200 seconds (20 minutes) for every listed edition and for the fallback, so the
        /// result does not depend on the edition. Giving one edition a different value means
        /// editing only its case.
        /// </summary>
        public static long GetDefaultLastChanceQualifierLengthSeconds()
        {
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.RC: return 1200;
                case SoftwareEdition.FPV: return 1200;
                case SoftwareEdition.FPVDirector: return 1200;
                case SoftwareEdition.MX: return 1200;
                case SoftwareEdition.KART: return 1200;
                case SoftwareEdition.MS: return 1200;
                case SoftwareEdition.SCALEDRAG: return 1200;
                default: break;
            }
            // Same 1200 seconds as every case above, so an unlisted edition is not distinguishable
            // by this value.
            return 1200;
        }
        /// <summary>
        /// Returns LeapingStart for RC, FPVDirector, MX and KART, StandingStart for FPV only, and
        /// RollingStart for MS and SCALEDRAG.
        /// </summary>
        public static StartType GetDefaultStartType()
        {
            switch (ScoringEngineGlobal.SoftwareEdition)
            {
                case SoftwareEdition.RC: return StartType.LeapingStart;
                // FPV is again the outlier, and FPVDirector does not follow it: FPVDirector keeps
                // the leaping start used by RC.
                case SoftwareEdition.FPV: return StartType.StandingStart;
                case SoftwareEdition.FPVDirector: return StartType.LeapingStart;
                case SoftwareEdition.MX: return StartType.LeapingStart;
                case SoftwareEdition.KART: return StartType.LeapingStart;
                // MS and SCALEDRAG pair a rolling start with the Laps length type returned by
                // GetDefaultLengthType.
                case SoftwareEdition.MS: return StartType.RollingStart;
                case SoftwareEdition.SCALEDRAG: return StartType.RollingStart;
                default: break;
            }
            // An unlisted edition falls back to LeapingStart, the most common value above.
            return StartType.LeapingStart;
        }
    }
}
