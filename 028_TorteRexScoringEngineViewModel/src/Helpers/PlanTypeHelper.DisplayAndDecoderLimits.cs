/*
 * Each method reads the shared ScoringEngineGlobal.PlanType and maps it through a switch to either
 * a yes/no feature gate or a numeric limit. The gates cover practice display modes, the race
 * timeline, decoder count and external timing and flag integrations. Two of the gates also read
 * ScoringEngineGlobal.IsGPSAddOnAvailable. No method takes arguments or keeps state, so every call
 * reflects the plan and add-on values current at that moment. Any plan value without its own case
 * falls to default, which returns false or 0, so a newly added plan type is denied everything
 * until it is given cases here.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PlanTypeHelper
{
  /// <summary>
  /// Returns true for every listed RC, FPV, MX, KART and MS plan, Expired tiers included, and false
  /// for the SCALEDRAG and DRAG plans and for any unlisted value. For listed plans this is the
  /// exact complement of IsPracticeDisplayModeDragRaceAllowed.
  /// </summary>
  public static bool IsPracticeDisplayModeGridAllowed()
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

      // These six drag plans give the same result as default. Listing them keeps every known plan
      // explicitly assigned to exactly one of the two practice display modes.
      case PlanType.SCALEDRAGExpired:
      case PlanType.SCALEDRAGStandard:
      case PlanType.SCALEDRAGPremium:
      case PlanType.DRAGExpired:
      case PlanType.DRAGStandard:
      case PlanType.DRAGPremium:
        return false;

      default:
        return false;
    }
  }

  /// <summary>
  /// Returns true only for the three SCALEDRAG and three DRAG plans. For a listed plan exactly one
  /// of this method and the grid check returns true. For an unlisted value both return false,
  /// leaving no practice display mode allowed.
  /// </summary>
  public static bool IsPracticeDisplayModeDragRaceAllowed()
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

      case PlanType.SCALEDRAGExpired:
      case PlanType.SCALEDRAGStandard:
      case PlanType.SCALEDRAGPremium:
      case PlanType.DRAGExpired:
      case PlanType.DRAGStandard:
      case PlanType.DRAGPremium:
        return true;

      default:
        return false;
    }
  }

  /// <summary>
  /// Returns true only for the three MX plans, MXExpired included. Every other listed plan and
  /// default return false.
  /// </summary>
  public static bool IsRaceTimelineLapChangeShown()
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
      case PlanType.MXStandard:
      case PlanType.MXPremium:
        return true;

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

      default:
        return false;
    }
  }

  /// <summary>
  /// Returns how many decoders the plan permits. A value of 0 allows none, 1 allows a single
  /// decoder, and int.MaxValue acts as no cap, because any count held in an int is at most that
  /// value. Expired RC, FPV, MX, KART and MS plans give 0. SCALEDRAGExpired and DRAGExpired give 1,
  /// the same as their Standard tiers.
  /// </summary>
  public static int GetDecoderLimit()
  {
    switch (ScoringEngineGlobal.PlanType)
    {
      case PlanType.RCExpired:
        return 0;

      case PlanType.RCBasic:
        return 1;

      case PlanType.RCStandard:
        return 1;

      case PlanType.RCPremium:
        return int.MaxValue;

      case PlanType.FPVExpired:
        return 0;

      case PlanType.FPVBasic:
        return 1;

      case PlanType.FPVStandard:
        return 1;

      case PlanType.FPVPremium:
        return int.MaxValue;

      case PlanType.FPVBroadcast:
        return int.MaxValue;

      case PlanType.FPVBroadcastNoDeviceCenter:
        return int.MaxValue;

      case PlanType.MXExpired:
        return 0;

      case PlanType.MXStandard:
        return int.MaxValue;

      case PlanType.MXPremium:
        return int.MaxValue;

      case PlanType.KARTExpired:
        return 0;

      case PlanType.KARTStandard:
        return int.MaxValue;

      case PlanType.KARTPremium:
        return int.MaxValue;

      case PlanType.MSExpired:
        return 0;

      case PlanType.MSBasic:
        return 1;

      case PlanType.MSStandard:
        return 1;

      case PlanType.MSPremium:
        return int.MaxValue;

      // For example, with PlanType set to SCALEDRAGExpired, one decoder is allowed rather than the
      // 0 that the other Expired plans receive.
      case PlanType.SCALEDRAGExpired:
        return 1;

      case PlanType.SCALEDRAGStandard:
        return 1;
      
      case PlanType.SCALEDRAGPremium:
        return int.MaxValue;

      case PlanType.DRAGExpired:
        return 1;

      case PlanType.DRAGStandard:
        return 1;

      case PlanType.DRAGPremium:
        return int.MaxValue;

      // An unknown plan value gets 0, which allows no decoders at all.
      default:
        return 0;
    }
  }

  /// <summary>
  /// Returns true for every MX, KART, MS and DRAG plan regardless of tier, Expired included.
  /// Returns false for RC, FPV and SCALEDRAG plans. Unlike the two checks below, it does not
  /// consult the GPS add-on flag.
  /// </summary>
  public static bool IsMYLAPSX2ServerAllowed()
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
        return true;

      default:
        return false;
    }
  }

  /// <summary>
  /// For MX, KART and MS plans, the result is whatever IsGPSAddOnAvailable holds at call time, so
  /// the same plan can give different answers if that flag changes. DRAG plans return true
  /// unconditionally, and RC, FPV and SCALEDRAG plans return false.
  /// </summary>
  public static bool IsMYLAPSX2LinkServerAllowed()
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

      case PlanType.MXPremium:
      case PlanType.MXExpired:
      case PlanType.MXStandard:
        // The tier does not matter here. MXExpired with the add-on returns true, while MXPremium
        // without it returns false.
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.KARTExpired:
      case PlanType.KARTPremium:
      case PlanType.KARTStandard:
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.MSPremium:
      case PlanType.MSStandard:
      case PlanType.MSBasic:
      case PlanType.MSExpired:
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.SCALEDRAGExpired:
      case PlanType.SCALEDRAGStandard:
      case PlanType.SCALEDRAGPremium:
        return false;

      case PlanType.DRAGExpired:
      case PlanType.DRAGStandard:
      case PlanType.DRAGPremium:
        // The DRAG plans skip the add-on check entirely.
        return true;

      default:
        return false;
    }
  }

  /// <summary>
  /// Case by case, this method has the same table as IsMYLAPSX2LinkServerAllowed: MX, KART and MS
  /// plans depend on IsGPSAddOnAvailable, DRAG plans are always true, and everything else is false.
  /// The two switches are separate, so editing one leaves the other unchanged.
  /// </summary>
  public static bool IsFlagtronicsTrackDirectorAllowed()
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

      case PlanType.MXPremium:
      case PlanType.MXExpired:
      case PlanType.MXStandard:
        // As with the link server check, the tier does not matter here. MXExpired with the add-on
        // returns true, while MXPremium without it returns false.
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.KARTExpired:
      case PlanType.KARTPremium:
      case PlanType.KARTStandard:
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.MSPremium:
      case PlanType.MSStandard:
      case PlanType.MSBasic:
      case PlanType.MSExpired:
        return ScoringEngineGlobal.IsGPSAddOnAvailable;

      case PlanType.SCALEDRAGExpired:
      case PlanType.SCALEDRAGStandard:
      case PlanType.SCALEDRAGPremium:
        return false;

      case PlanType.DRAGExpired:
      case PlanType.DRAGStandard:
      case PlanType.DRAGPremium:
        // DRAG plans return true without reading IsGPSAddOnAvailable, matching the link server
        // check.
        return true;

      default:
        return false;
    }
  }
}
