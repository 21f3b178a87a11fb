/*
 * Answers yes/no questions about which features the current plan type allows, by reading
 * ScoringEngineGlobal.PlanType at call time and mapping it through a switch. Every method lists
 * the same 26 PlanType members, twenty in the RC, FPV, MX, KART and MS groups and six in the
 * SCALEDRAG and DRAG groups, and returns false for any unlisted value. The four main-order
 * splitting checks allow the first twenty and refuse the SCALEDRAG and DRAG types; the bracket,
 * staging-line, sixty-foot-line and mid-line checks do the reverse. Check-in and start trigger
 * follow neither pattern.
 */
using System.Xml.Serialization;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns true for each RC, FPV, MX, KART and MS plan type, including the Expired ones,
        /// and false for the SCALEDRAG and DRAG types. Nothing is cached, so if
        /// ScoringEngineGlobal.PlanType changes between calls the answer changes with it; a caller
        /// that stores the result must refresh it itself.
        /// </summary>
        public static bool IsMainOrderSplittingClassAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired plans get the same answer as the others in their group here, so an
                // expired RC plan still gets true; the Expired state does not narrow this feature
                // in this method.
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

                // These cases are listed explicitly even though the default would also give false,
                // so an unlisted plan needs no change here to stay refused, while a new plan that
                // should be allowed must be added above.
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;

                // Any PlanType value not named above, including a number cast to PlanType, falls
                // here and is refused, so an unlisted plan is denied rather than allowed.
                default: return false;
            }
        }

        /// <summary>
        /// Same table as IsMainOrderSplittingClassAllowed, case for case: true for the twenty RC,
        /// FPV, MX, KART and MS types, false for the six SCALEDRAG and DRAG types and for anything
        /// else. Changing one table does not change the other, so keep them in step where they must
        /// agree.
        /// </summary>
        public static bool IsMainOrderSplittingLetterFractionAllowed()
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
        /// Gives the same answers as IsMainOrderSplittingLetterFractionAllowed for every listed
        /// plan, so with the tables as written this variant is never allowed when letter-fraction
        /// splitting is refused; that holds only while both switches stay identical.
        /// </summary>
        public static bool IsMainOrderSplittingLetterFractionSplitAMainsAllowed()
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
        /// Again true for the twenty RC, FPV, MX, KART and MS types and false for the SCALEDRAG and
        /// DRAG types and the default, matching the other three main-order splitting checks.
        /// </summary>
        public static bool IsMainOrderSplittingNumberClassLetterAllowed()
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
        /// The exact inverse of the four main-order splitting checks for every listed plan: the
        /// twenty RC, FPV, MX, KART and MS types get false and the six SCALEDRAG and DRAG types get
        /// true. For a listed plan exactly one of this method and IsMainOrderSplittingClassAllowed
        /// returns true; for an unlisted value both return false.
        /// </summary>
        public static bool IsMainOrderSplittingDragRaceBracketsAllowed()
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

                // Both groups, including their Expired members, allow brackets, so
                // SCALEDRAGExpired returns true here just as SCALEDRAGPremium does.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                // The default is false here as well, so an unlisted plan gets neither brackets nor
                // any of the other main-order splitting options.
                default: return false;
            }

        }

        /// <summary>
        /// True for the twenty RC, FPV, MX, KART and MS types and false for the SCALEDRAG and DRAG
        /// types, with one exception below. So for DRAGStandard this returns false while
        /// IsStagingLineAvailable returns true, and for DRAGPremium both return true.
        /// </summary>
        public static bool IsCheckInAvailable()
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
                // DRAGPremium is the only one of the six SCALEDRAG and DRAG types that returns
                // true here; DRAGExpired, DRAGStandard and all three SCALEDRAG types return false,
                // so check-in does not follow the split used by the other methods.
                case PlanType.DRAGPremium: return true;

                default: return false;
            }

        }

        /// <summary>
        /// True only for the six SCALEDRAG and DRAG types; every other listed plan and the default
        /// return false. The same table is repeated in IsSixtyFootLineAvailable and
        /// IsMidLineAvailable, so with the code as written these three line checks always agree.
        /// </summary>
        public static bool IsStagingLineAvailable()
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

                // Expired plans in these groups still get the staging line, as in the other checks
                // that favour these six types.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                default: return false;
            }

        }
        /// <summary>
        /// Every one of the 26 listed plan types returns true, so the only way this returns false
        /// is a PlanType value missing from the list and caught by the default.
        /// </summary>
        public static bool IsStartTriggerAvailable()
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

                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                // Unlike every listed case, an unlisted value gets false, so a plan added to
                // PlanType without a case here loses the start trigger.
                default: return false;
            }

        }


        /// <summary>
        /// Same table as IsStagingLineAvailable: true for the SCALEDRAG and DRAG types, including
        /// Expired, and false for all others and the default.
        /// </summary>
        public static bool IsSixtyFootLineAvailable()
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

                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                default: return false;
            }

        }

        /// <summary>
        /// Same table as IsStagingLineAvailable and IsSixtyFootLineAvailable; for example
        /// DRAGStandard returns true from all three and MXPremium returns false from all three.
        /// </summary>
        public static bool IsMidLineAvailable()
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

                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                // An unlisted plan gets false, so none of the three line checks reports a line for
                // it.
                default: return false;
            }

        }
    }
}
