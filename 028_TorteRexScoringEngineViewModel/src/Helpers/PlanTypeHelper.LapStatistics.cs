/*
 * Decides, for the plan type currently stored in ScoringEngineGlobal.PlanType, whether each of ten
 * lap statistic kinds may be offered, one method per kind. Every method reads that shared static
 * value at the moment it is called and keeps no state of its own, so there is no required call
 * order. If the global changes between two calls, the two answers follow the value seen at each
 * call. All ten methods give the same answer for any given plan type: true for the RC, FPV, MX,
 * KART and MS families, and false for the SCALEDRAG and DRAG families and for anything not listed.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns whether the hole shot statistic is allowed for the current plan type. The method
        /// takes no argument and maps the global plan type straight to a boolean through the switch
        /// below. For example, with PlanType set to KARTStandard the matching case returns true,
        /// and with DRAGPremium it returns false.
        /// </summary>
        public static bool IsStatisticTypeHoleShotAllowed()
        {
            // The switch reads the global plan type once per call, so each branch sees the same
            // value even if another thread changes the global afterwards. Each arm returns
            // immediately, so no arm falls through to another.
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired tiers are listed with the active tiers and return true as well. Within
                // this switch, an expired plan therefore does not turn the statistic off; only the
                // plan family decides.
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                // The two broadcast variants of FPV are matched separately from the four tier
                // cases. Both return true, so the broadcast distinction has no effect on whether
                // the statistic is allowed.
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                // MX and KART list only Expired, Standard and Premium. A value of either family
                // that is not named here would reach the default arm and return false, not true.
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                // The SCALEDRAG cases return false. The default arm would give the same result,
                // but because these cases are listed explicitly, changing the default arm would
                // not change the answer for these plan types.
                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                // Like SCALEDRAG, every DRAG tier returns false, including Premium. In this
                // switch, no tier upgrade enables the statistic for these families.
                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                // Any plan type without its own case, including a value added to the enum later or
                // an integer cast that matches no member, returns false. A new plan type therefore
                // has this statistic disabled until a case for it is added in this method.
                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the result statistic is allowed, using the same mapping as the hole shot
        /// check. For example, MSBasic reaches its case and gives true, and SCALEDRAGStandard gives
        /// false.
        /// </summary>
        public static bool IsStatisticTypeResultAllowed()
        {
            // No value is cached between calls, so each call reads the global again. A change to
            // ScoringEngineGlobal.PlanType takes effect on the next call to this method.
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                // Unlisted values return false here too, so this method and the hole shot check
                // agree for every input.
                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the fastest lap statistic is allowed. The set of plan types that return
        /// true is the same as in the two checks above. To enable or disable this statistic for one
        /// plan type alone, only the matching case in this method needs to change.
        /// </summary>
        public static bool IsStatisticTypeFastestLapAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                // FPVBroadcastNoDeviceCenter returns true here just as FPVBroadcast does.
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the second fastest lap statistic is allowed. The mapping is the same as
        /// for the fastest lap check, so a caller asking about both gets the same answer for the
        /// same plan type. If one of the two methods is edited and the other is not, they will
        /// start to disagree.
        /// </summary>
        public static bool IsStatisticTypeSecondFastestLapAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                // Listed SCALEDRAG and DRAG tiers return false. For example, PlanType =
                // SCALEDRAGExpired matches this case and the method returns false.
                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the third fastest lap statistic is allowed. It uses the same true and
        /// false sets as the other fastest lap checks. For example, RCExpired matches its case and
        /// returns true.
        /// </summary>
        public static bool IsStatisticTypeThirdFastestLapAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                // A plan type outside the listed cases gets false, which matches the other nine
                // methods.
                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the average lap statistic is allowed for the current plan type. The
        /// switch has twenty true cases across five families and six explicit false cases, and
        /// every other value returns false.
        /// </summary>
        public static bool IsStatisticTypeAverageLapAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                // KARTPremium is the last KART case. With PlanType set to it, this method returns
                // true.
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the top 5 average statistic is allowed. No lap count is examined here;
        /// the answer depends only on the plan type, not on how many laps were recorded.
        /// </summary>
        public static bool IsStatisticTypeTop5AverageAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                // Every tier of the scaled drag family returns false here, as it does in every
                // method in this class.
                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the top 10 average statistic is allowed. It reads only the plan type and
        /// gives the same answers as the top 5 check.
        /// </summary>
        public static bool IsStatisticTypeTop10AverageAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                // For example, PlanType = SCALEDRAGPremium reaches the last case of this group and
                // the method returns false.
                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the top 15 average statistic is allowed. This is the third of the top-N
        /// average checks, and it uses the same plan type mapping as the other two.
        /// </summary>
        public static bool IsStatisticTypeTop15AverageAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                // MSPremium is the last true case in this switch. Every case after it in this
                // method returns false.
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                default: { return false; }
            }
        }
        /// <summary>
        /// Returns whether the top 2 consecutive statistic is allowed. This is the tenth check in
        /// the class, and its true and false sets match the other nine exactly.
        /// </summary>
        public static bool IsStatisticTypeTop2ConsecutiveAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired: { return true; }
                case Enums.PlanType.RCBasic: { return true; }
                case Enums.PlanType.RCStandard: { return true; }
                case Enums.PlanType.RCPremium: { return true; }
                case Enums.PlanType.FPVExpired: { return true; }
                case Enums.PlanType.FPVBasic: { return true; }
                case Enums.PlanType.FPVStandard: { return true; }
                case Enums.PlanType.FPVPremium: { return true; }
                case Enums.PlanType.FPVBroadcast: { return true; }
                case Enums.PlanType.FPVBroadcastNoDeviceCenter: { return true; }
                case Enums.PlanType.MXExpired: { return true; }
                case Enums.PlanType.MXStandard: { return true; }
                case Enums.PlanType.MXPremium: { return true; }
                case Enums.PlanType.KARTExpired: { return true; }
                case Enums.PlanType.KARTStandard: { return true; }
                case Enums.PlanType.KARTPremium: { return true; }
                case Enums.PlanType.MSExpired: { return true; }
                case Enums.PlanType.MSBasic: { return true; }
                case Enums.PlanType.MSStandard: { return true; }
                case Enums.PlanType.MSPremium: { return true; }

                case Enums.PlanType.SCALEDRAGExpired: { return false; }
                case Enums.PlanType.SCALEDRAGStandard: { return false; }
                case Enums.PlanType.SCALEDRAGPremium: { return false; }

                // For example, PlanType = DRAGStandard matches the middle case of this group and
                // returns false, the same as in every other method in this class.
                case Enums.PlanType.DRAGExpired: { return false; }
                case Enums.PlanType.DRAGStandard: { return false; }
                case Enums.PlanType.DRAGPremium: { return false; }

                // The fallback gives false for any value without its own case. A plan type missing
                // from this switch therefore has top 2 consecutive disabled.
                default: { return false; }
            }
        }
    }
}
