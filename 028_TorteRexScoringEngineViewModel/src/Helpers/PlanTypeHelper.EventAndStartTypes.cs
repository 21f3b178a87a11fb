/*
 * Answers feature questions by mapping the current plan, read from ScoringEngineGlobal.PlanType on
 * every call, to a yes or no, so a plan change shows up at the next call with no cached state.
 * Plans fall into seven families (RC, FPV, MX, KART, MS, SCALEDRAG, DRAG), and in every method
 * except the combine-classes check all tiers of a family, Expired included, get the same answer.
 * Event types are checked on their own by IsEventTypeAllowed, which consults the plan only for
 * combined-class racing. When a check fails, ShowEventTypeNotAllowedDialog lets the user decide
 * whether to open a features page. Any plan value not listed in a switch yields false.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
  public static partial class PlanTypeHelper
  {
    /// <summary>
    /// Lap count reports are on for the RC, FPV, MX, KART and MS families and off for both drag
    /// families; for example KARTExpired returns true while DRAGPremium returns false.
    /// </summary>
    public static bool IsLapCountReportAvailable()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        // All four RC tiers share one return through fall-through case labels, so adding a new RC
        // tier means adding a label here or it will hit the default and get false.
        case PlanType.RCExpired:
        case PlanType.RCStandard:
        case PlanType.RCPremium:
        case PlanType.RCBasic:
          return true;

        case PlanType.FPVStandard:
        case PlanType.FPVPremium:
        case PlanType.FPVBroadcast:
        case PlanType.FPVBasic:
        case PlanType.FPVExpired:
        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXPremium:
        case PlanType.MXExpired:
        case PlanType.MXStandard:
          return true;

        case PlanType.KARTExpired:
        case PlanType.KARTPremium:
        case PlanType.KARTStandard:
          return true;

        case PlanType.MSPremium:
        case PlanType.MSStandard:
        case PlanType.MSBasic:
        case PlanType.MSExpired:
          return true;

        // Both drag families return false here, which is the same result the default would give;
        // listing them keeps each known plan explicit.
        case PlanType.SCALEDRAGExpired:
        case PlanType.SCALEDRAGStandard:
        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
        case PlanType.DRAGStandard:
        case PlanType.DRAGPremium:
          return false;

        // Any plan value not named above, including one added to the enum later, is refused.
        default:
          return false;
      }
    }

    /// <summary>
    /// Drag race record reports are the near inverse of lap count reports: MX, SCALEDRAG and DRAG
    /// plans return true, the rest false.
    /// </summary>
    public static bool IsDragRaceRecordReportAvailable()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
        case PlanType.RCStandard:
        case PlanType.RCPremium:
        case PlanType.RCBasic:
          return false;

        case PlanType.FPVStandard:
        case PlanType.FPVPremium:
        case PlanType.FPVBroadcast:
        case PlanType.FPVBasic:
        case PlanType.FPVExpired:
        case PlanType.FPVBroadcastNoDeviceCenter:
          return false;

        // MX is the only family for which both this method and IsLapCountReportAvailable return
        // true; MXStandard, for instance, gets both report types.
        case PlanType.MXPremium:
        case PlanType.MXExpired:
        case PlanType.MXStandard:
          return true;

        case PlanType.KARTExpired:
        case PlanType.KARTPremium:
        case PlanType.KARTStandard:
          return false;

        case PlanType.MSPremium:
        case PlanType.MSStandard:
        case PlanType.MSBasic:
        case PlanType.MSExpired:
          return false;

        case PlanType.SCALEDRAGExpired:
        case PlanType.SCALEDRAGStandard:
        case PlanType.SCALEDRAGPremium:
          return true;

        case PlanType.DRAGExpired:
        case PlanType.DRAGStandard:
        case PlanType.DRAGPremium:
          return true;

        // Unlisted plans are refused, as in every switch in this class.
        default:
          return false;
      }
    }

    /// <summary>
    /// Race class timing follows the same table as IsLapCountReportAvailable: true for RC, FPV, MX,
    /// KART and MS, false for SCALEDRAG, DRAG and any unlisted plan.
    /// </summary>
    public static bool IsRaceClassTimingAvailable()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
        case PlanType.RCStandard:
        case PlanType.RCPremium:
        case PlanType.RCBasic:
          return true;

        case PlanType.FPVStandard:
        case PlanType.FPVPremium:
        case PlanType.FPVBroadcast:
        case PlanType.FPVBasic:
        case PlanType.FPVExpired:
        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXPremium:
        case PlanType.MXExpired:
        case PlanType.MXStandard:
          return true;

        case PlanType.KARTExpired:
        case PlanType.KARTPremium:
        case PlanType.KARTStandard:
          return true;

        case PlanType.MSPremium:
        case PlanType.MSStandard:
        case PlanType.MSBasic:
        case PlanType.MSExpired:
          return true;

        case PlanType.SCALEDRAGExpired:
        case PlanType.SCALEDRAGStandard:
        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
        case PlanType.DRAGStandard:
        case PlanType.DRAGPremium:
          return false;

        default:
          return false;
      }
    }

    /// <summary>
    /// The audio staggered start options use the same plan table as race class timing, so the two
    /// checks agree for every plan listed here.
    /// </summary>
    public static bool IsRaceClassAudioStaggeredStartOptionsAvailable()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
        case PlanType.RCStandard:
        case PlanType.RCPremium:
        case PlanType.RCBasic:
          return true;

        case PlanType.FPVStandard:
        case PlanType.FPVPremium:
        case PlanType.FPVBroadcast:
        case PlanType.FPVBasic:
        case PlanType.FPVExpired:
        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXPremium:
        case PlanType.MXExpired:
        case PlanType.MXStandard:
          return true;

        case PlanType.KARTExpired:
        case PlanType.KARTPremium:
        case PlanType.KARTStandard:
          return true;

        case PlanType.MSPremium:
        case PlanType.MSStandard:
        case PlanType.MSBasic:
        case PlanType.MSExpired:
          return true;

        case PlanType.SCALEDRAGExpired:
        case PlanType.SCALEDRAGStandard:
        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
        case PlanType.DRAGStandard:
        case PlanType.DRAGPremium:
          return false;

        default:
          return false;
      }
    }

    /// <summary>
    /// Splits differ from the race class timing table in one place: the DRAG family returns true
    /// while SCALEDRAG still returns false, so SCALEDRAG is the only named family refused here.
    /// </summary>
    public static bool IsRaceClassSplitsAvailable()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
        case PlanType.RCStandard:
        case PlanType.RCPremium:
        case PlanType.RCBasic:
          return true;

        case PlanType.FPVStandard:
        case PlanType.FPVPremium:
        case PlanType.FPVBroadcast:
        case PlanType.FPVBasic:
        case PlanType.FPVExpired:
        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXPremium:
        case PlanType.MXExpired:
        case PlanType.MXStandard:
          return true;

        case PlanType.KARTExpired:
        case PlanType.KARTPremium:
        case PlanType.KARTStandard:
          return true;

        case PlanType.MSPremium:
        case PlanType.MSStandard:
        case PlanType.MSBasic:
        case PlanType.MSExpired:
          return true;

        // SCALEDRAG and DRAG are separate families here, since DRAG plans return true just below.
        case PlanType.SCALEDRAGExpired:
        case PlanType.SCALEDRAGStandard:
        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
        case PlanType.DRAGStandard:
        case PlanType.DRAGPremium:
          return true;

        default:
          return false;
      }
    }

    /// <summary>
    /// Decides by event type first and only asks about the plan for combined-class racing; for
    /// example TimeTrials returns true under any plan, even a DRAG or Expired one.
    /// </summary>
    public static bool IsEventTypeAllowed(EventType eventType)
    {      
      switch (eventType)
      {
        // Plain racing and time trials are allowed under every plan, with no plan lookup at all.
        case EventType.Racing:
        case EventType.TimeTrials:
          return true;

        // Combined-class racing is the one event type that depends on the plan, so the answer
        // comes from IsEventTypeRacingCombineClassesAllowed.
        case EventType.RacingCombineClasses:
          return IsEventTypeRacingCombineClassesAllowed();

        // Aircraft events are refused under every plan.
        case EventType.AircraftEvent:
          return false;
      }

      // Any event type without a case here, such as a value added to the enum later, falls out of
      // the switch and is refused.
      return false;
    }

    /// <summary>
    /// Unlike the other plan checks, this one depends on tier: RCPremium is the only plan that
    /// returns true, so RCStandard, FPVPremium and every other value, listed or not, get false.
    /// </summary>
    public static bool IsEventTypeRacingCombineClassesAllowed()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
          return false;

        case PlanType.RCBasic:
          return false;

        case PlanType.RCStandard:
          return false;

        // The sole true case; combined-class racing through IsEventTypeAllowed therefore needs
        // this exact plan.
        case PlanType.RCPremium:
          return true;

        case PlanType.FPVExpired:
          return false;

        case PlanType.FPVBasic:
          return false;

        case PlanType.FPVStandard:
          return false;

        case PlanType.FPVPremium:
          return false;

        case PlanType.FPVBroadcast:
          return false;

        case PlanType.FPVBroadcastNoDeviceCenter:
          return false;

        case PlanType.MXExpired:
          return false;

        case PlanType.MXStandard:
          return false;

        case PlanType.MXPremium:
          return false;

        case PlanType.KARTExpired:
          return false;

        case PlanType.KARTStandard:
          return false;

        case PlanType.KARTPremium:
          return false;

        case PlanType.MSExpired:
          return false;

        case PlanType.MSBasic:
          return false;

        case PlanType.MSStandard:
          return false;

        case PlanType.MSPremium:
          return false;

        case PlanType.SCALEDRAGExpired:
          return false;

        case PlanType.SCALEDRAGStandard:
          return false;

        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
          return false;

        case PlanType.DRAGStandard:
          return false;

        case PlanType.DRAGPremium:
          return false;
      }

      // Reached only for plan values missing from the cases above.
      return false;
    }
    
    /// <summary>
    /// Tells the user an event type needs another subscription and, only if they answer yes, asks
    /// the host to open the vendor's features page; answering no returns without side effects.
    /// </summary>
    public static void ShowEventTypeNotAllowedDialog(EventType eventType)
    {
      // The event type is shown through DisplayHelper.EventTypeDisplay, so the text the user reads
      // matches how that type is displayed elsewhere, not the raw enum name.
      string message = string.Format("The event type '{0}' requires a different subscription to use.  Would you like to learn more?", DisplayHelper.EventTypeDisplay(eventType));
      // The yes/no prompt returns true for yes; a false result ends the method before any browser
      // request is made.
      if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Event Type Not Allowed", message))
        return;

      // Opening the page is delegated to ScoringEngineGlobal.OnOpenBrowser rather than done here,
      // so how the browser is launched is left to whatever that member does.
      ScoringEngineGlobal.OnOpenBrowser("https://www.timing-vendor.example/features/");
    }

    /// <summary>
    /// Staggered starts are allowed for RC, FPV, MX, KART and MS plans, Expired tiers included, and
    /// refused for both drag families; for example MSExpired returns true and SCALEDRAGPremium
    /// false.
    /// </summary>
    public static bool IsStartTypeStaggerAllowed()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
          return true;

        case PlanType.RCBasic:
          return true;

        case PlanType.RCStandard:
          return true;

        case PlanType.RCPremium:
          return true;

        case PlanType.FPVExpired:
          return true;

        case PlanType.FPVBasic:
          return true;

        case PlanType.FPVStandard:
          return true;

        case PlanType.FPVPremium:
          return true;

        case PlanType.FPVBroadcast:
          return true;

        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXExpired:
          return true;

        case PlanType.MXStandard:
          return true;

        case PlanType.MXPremium:
          return true;

        case PlanType.KARTExpired:
          return true;

        case PlanType.KARTStandard:
          return true;

        case PlanType.KARTPremium:
          return true;

        case PlanType.MSExpired:
          return true;

        case PlanType.MSBasic:
          return true;

        case PlanType.MSStandard:
          return true;

        case PlanType.MSPremium:
          return true;

        // For every plan listed, this method and IsStartTypeDragRaceAllowed give opposite answers,
        // so each listed plan has staggered starts or drag race starts but never both.
        case PlanType.SCALEDRAGExpired:
          return false;

        case PlanType.SCALEDRAGStandard:
          return false;

        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
          return false;

        case PlanType.DRAGStandard:
          return false;

        case PlanType.DRAGPremium:
          return false;
      }

      // A plan value not listed here gets false from this method and from
      // IsStartTypeDragRaceAllowed alike, so neither start type is offered.
      return false;
    }


    /// <summary>
    /// Heads-up starts use the same plan table as staggered starts: true for RC, FPV, MX, KART and
    /// MS, false for SCALEDRAG, DRAG and any unlisted plan.
    /// </summary>
    public static bool IsStartTypeHeadsUpAllowed()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
          return true;

        case PlanType.RCBasic:
          return true;

        case PlanType.RCStandard:
          return true;

        case PlanType.RCPremium:
          return true;

        case PlanType.FPVExpired:
          return true;

        case PlanType.FPVBasic:
          return true;

        case PlanType.FPVStandard:
          return true;

        case PlanType.FPVPremium:
          return true;

        case PlanType.FPVBroadcast:
          return true;

        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;

        case PlanType.MXExpired:
          return true;

        case PlanType.MXStandard:
          return true;

        case PlanType.MXPremium:
          return true;

        case PlanType.KARTExpired:
          return true;

        case PlanType.KARTStandard:
          return true;

        case PlanType.KARTPremium:
          return true;

        case PlanType.MSExpired:
          return true;

        case PlanType.MSBasic:
          return true;

        case PlanType.MSStandard:
          return true;

        case PlanType.MSPremium:
          return true;

        case PlanType.SCALEDRAGExpired:
          return false;

        case PlanType.SCALEDRAGStandard:
          return false;

        case PlanType.SCALEDRAGPremium:
          return false;

        case PlanType.DRAGExpired:
          return false;

        case PlanType.DRAGStandard:
          return false;

        case PlanType.DRAGPremium:
          return false;
      }

      return false;
    }

    /// <summary>
    /// Start on first passing is allowed under the same plans as staggered and heads-up starts, so
    /// these three start types are always offered or refused together for a given plan.
    /// </summary>
    public static bool IsStartTypeStartOnFirstPassingAllowed()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
          return true;

        case PlanType.RCBasic:
          return true;

        case PlanType.RCStandard:
          return true;

        case PlanType.RCPremium:
          return true;


        case PlanType.FPVExpired:
          return true;

        case PlanType.FPVBasic:
          return true;

        case PlanType.FPVStandard:
          return true;

        case PlanType.FPVPremium:
          return true;

        case PlanType.FPVBroadcast:
          return true;

        case PlanType.FPVBroadcastNoDeviceCenter:
          return true;


        case PlanType.MXExpired:
          return true;

        case PlanType.MXStandard:
          return true;

        case PlanType.MXPremium:
          return true;


        case PlanType.KARTExpired:
          return true;

        case PlanType.KARTStandard:
          return true;

        case PlanType.KARTPremium:
          return true;


        case PlanType.MSExpired:
          return true;

        case PlanType.MSBasic:
          return true;

        case PlanType.MSStandard:
          return true;

        case PlanType.MSPremium:
          return true;


        // Both drag families are refused here; their only start type among these checks is the
        // drag race start.
        case PlanType.SCALEDRAGExpired:
          return false;

        case PlanType.SCALEDRAGStandard:
          return false;

        case PlanType.SCALEDRAGPremium:
          return false;


        case PlanType.DRAGExpired:
          return false;

        case PlanType.DRAGStandard:
          return false;

        case PlanType.DRAGPremium:
          return false;
      }

      return false;
    }

    /// <summary>
    /// Drag race starts are allowed only for the SCALEDRAG and DRAG families, the reverse of the
    /// other three start type checks; for example DRAGExpired returns true while MXPremium returns
    /// false.
    /// </summary>
    public static bool IsStartTypeDragRaceAllowed()
    {
      switch (ScoringEngineGlobal.PlanType)
      {
        case PlanType.RCExpired:
          return false;

        case PlanType.RCBasic:
          return false;

        case PlanType.RCStandard:
          return false;

        case PlanType.RCPremium:
          return false;


        case PlanType.FPVExpired:
          return false;

        case PlanType.FPVBasic:
          return false;

        case PlanType.FPVStandard:
          return false;

        case PlanType.FPVPremium:
          return false;

        case PlanType.FPVBroadcast:
          return false;

        case PlanType.FPVBroadcastNoDeviceCenter:
          return false;


        case PlanType.MXExpired:
          return false;

        case PlanType.MXStandard:
          return false;

        case PlanType.MXPremium:
          return false;


        case PlanType.KARTExpired:
          return false;

        case PlanType.KARTStandard:
          return false;

        case PlanType.KARTPremium:
          return false;


        case PlanType.MSExpired:
          return false;

        case PlanType.MSBasic:
          return false;

        case PlanType.MSStandard:
          return false;

        case PlanType.MSPremium:
          return false;


        // Every SCALEDRAG and DRAG tier, Expired included, returns true, so a lapsed drag plan can
        // still choose drag race starts.
        case PlanType.SCALEDRAGExpired:
          return true;

        case PlanType.SCALEDRAGStandard:
          return true;

        case PlanType.SCALEDRAGPremium:
          return true;


        case PlanType.DRAGExpired:
          return true;

        case PlanType.DRAGStandard:
          return true;

        case PlanType.DRAGPremium:
          return true;
      }

      // Unlisted plan values are refused here too.
      return false;
    }
  }
}
