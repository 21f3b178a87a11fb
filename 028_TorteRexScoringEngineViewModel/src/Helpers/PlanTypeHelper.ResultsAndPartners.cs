/*
 * Turns the one shared value ScoringEngineGlobal.PlanType into on/off answers for results, laps,
 * lap and time adjustments, partner features, DeviceCenter, broadcast laps and two report kinds.
 * Each check is a parameterless static switch over that global, with no state of its own, so its
 * answer follows whatever plan type is set at the moment of the call and can change between calls.
 * Plan types come in families (RC, FPV, MX, KART, MS, SCALEDRAG, DRAG) with tiers such as Expired,
 * Basic, Standard and Premium. Most checks answer the same for every tier of a family, and
 * IsDeviceCenterAllowed is the main one that splits by tier. ShowDeviceCenterNotAllowedDialog is
 * the only member with side effects: it asks a yes/no question and may open a browser page.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Gives true for the RC, FPV, MX, KART and MS families and false for SCALEDRAG, DRAG and
        /// any unlisted value. IsLapsAvailable and IsAdjustmentLapsAvailable use the same mapping,
        /// but each has its own switch, so editing one leaves the others unchanged.
        /// </summary>
        public static bool IsResultAvailable()
        {
            // The global is read on every call rather than cached, so a caller that checks again
            // after the plan type changes gets the new answer.
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired tiers give the same answer as the paid tiers of their family, so results
                // stay available once a plan has lapsed. For example, RCExpired and RCPremium both
                // give true.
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

                // Both drag families are off here, whatever their tier, including Premium.
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;

                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;

                // A PlanType value missing from the cases above, such as one added to the enum
                // later, lands here and gets false.
                default: return false;
            }

        }
        /// <summary>
        /// Same family split as IsResultAvailable: the RC, FPV, MX, KART and MS tiers give true,
        /// and the SCALEDRAG and DRAG tiers give false.
        /// </summary>
        public static bool IsLapsAvailable()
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

                // Laps are off for every drag tier, so for drag plans only
                // IsAdjustmentTimeAvailable among the adjustment checks gives true.
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;

                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;

                // Unlisted plan types get false, as in the other lap and result checks.
                default: return false;
            }

        }
        /// <summary>
        /// Lap adjustments follow the lap mapping exactly. With PlanType at MXStandard this returns
        /// true, and with DRAGPremium it returns false.
        /// </summary>
        public static bool IsAdjustmentLapsAvailable()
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

                // The drag families give false here, which matches IsLapsAvailable, so lap
                // adjustment is never on for a plan that has no laps.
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
        /// Every listed case and the default give true, so this returns true for any PlanType
        /// value, the drag families included.
        /// </summary>
        public static bool IsAdjustmentTimeAvailable()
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

                // Unlike the lap checks, the SCALEDRAG and DRAG tiers give true here, so time
                // adjustment stays on where laps are off.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;

                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;

                // The default is true, which sets this check apart from every other check here: a
                // plan type with no case still gets time adjustment.
                default: return true;
            }

        }
        /// <summary>
        /// Only the six FPV cases give true. Every other family and the default give false.
        /// </summary>
        public static bool IsFenteToPartnersAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;

                // All FPV tiers give true, FPVExpired and both broadcast variants among them, so
                // the partner feature does not depend on tier.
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

                // Unlisted plan types get false, as they do for the other partner check.
                default: return false;
            }
        }
        /// <summary>
        /// This has the same mapping as IsFenteToPartnersAvailable, so the FPV family alone
        /// gets true. Keep the two in step if the partner rules change for either.
        /// </summary>
        public static bool IsPartnerCalneVoAvailable()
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

                // Unlisted plan types get false here as well, matching IsFenteToPartnersAvailable.
                default: return false;
            }
        }
        /// <summary>
        /// Splits by tier rather than by family: each family gives true only for its Premium tier,
        /// and FPVBroadcast also gives true. Expired, Basic and Standard tiers give false.
        /// </summary>
        public static bool IsDeviceCenterAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                // Within RC only Premium allows DeviceCenter, so a move from RCStandard to
                // RCPremium flips this answer from false to true.
                case PlanType.RCPremium: return true;

                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return true;
                // FPVBroadcast is the one non-Premium plan type that gives true here.
                case PlanType.FPVBroadcast: return true;
                // FPVBroadcastNoDeviceCenter gives false even though it gives the same answer as
                // FPVBroadcast in the result, lap, adjustment, partner and report checks.
                case PlanType.FPVBroadcastNoDeviceCenter: return false;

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
                case PlanType.SCALEDRAGPremium: return true;

                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return true;

                // Unlisted plan types are denied DeviceCenter.
                default: return false;
            }
        }
        /// <summary>
        /// Blocks on a yes/no prompt from ScoringEngineGlobal and then maybe asks it to open a
        /// browser. It does not check the plan type itself, so the caller decides when it runs,
        /// typically after IsDeviceCenterAllowed has given false.
        /// </summary>
        public static void ShowDeviceCenterNotAllowedDialog()
        {
            // The two spaces after the first sentence are part of the text the user sees.
            string text = "DeviceCenter requires a different subscription to turn on.  Would you like to learn more?";
            
            // A false answer, meaning the user declined, returns at once, and no browser is
            // opened.
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("TorteRex Service Not Allowed", text))
            {
                return;
            }

            // Runs only after a yes answer. It hands a fixed features page to
            // ScoringEngineGlobal.OnOpenBrowser, which does the opening.
            ScoringEngineGlobal.OnOpenBrowser("https://www.racing-vendor.example/features/");
        }

        /// <summary>
        /// Every case and the default give false, so this returns false for any PlanType value,
        /// FPVBroadcast included. Callers gating on it never enable broadcast laps while the
        /// mapping stays this way.
        /// </summary>
        public static bool IsBroadcastLapsAllowed()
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
        /// Uses grouped case labels in place of one return per line, and the labels within a group
        /// are not in family or tier order. Only the MS, MX and KART tiers give true.
        /// </summary>
        public static bool IsManualScoringReportsAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // The RC and FPV groups give false, so those plans have no manual scoring reports
                // even at Premium, though they get race record reports.
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.RCBasic:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    {
                        return false;
                    }
                    
                // Expired tiers sit in this group too, so MSExpired, MXExpired and KARTExpired
                // keep manual scoring reports. For example, KARTExpired gives true.
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MXPremium:
                case PlanType.MSExpired:
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.MXExpired:
                case PlanType.KARTStandard:
                case PlanType.MXStandard:
                    {
                        return true;
                    }

                // The drag families give false, as they do in every report check here.
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    {
                        return false;
                    }
                // Unlisted plan types get false. Only a value added to this switch can turn the
                // reports on for it.
                default: return false;
            }

        }
        /// <summary>
        /// Gives true for every tier of the RC, FPV, MX, KART and MS families and false for both
        /// drag families, the same split as IsResultAvailable, even though it is written as grouped
        /// labels.
        /// </summary>
        public static bool IsRaceRecordReportsAvailable()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Each family has its own block here, even though all five non-drag blocks return
                // true, so one family can be changed without touching the labels of another.
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    {
                        return true;
                    }

                // FPV plans get race record reports but not manual scoring reports. With FPVBasic,
                // for example, this returns true and IsManualScoringReportsAvailable returns
                // false.
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    {
                        return true;
                    }

                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    {
                        return true;
                    }

                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    {
                        return true;
                    }

                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    {
                        return true;
                    }

                // SCALEDRAG and DRAG have separate blocks with the same false result, so either
                // one can be changed on its own.
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    {
                        return false;
                    }

                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    {
                        return false;
                    }
                // Unlisted plan types get false, matching the result and lap checks.
                default: return false;
            }

        }
    }
}
