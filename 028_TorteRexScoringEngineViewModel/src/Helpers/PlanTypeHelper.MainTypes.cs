/*
 * Decides which race-format features the current subscription or edition permits, and offers a
 * prompt when one is refused. Every check reads ScoringEngineGlobal.PlanType, or
 * ScoringEngineGlobal.SoftwareEdition for two of them, on each call and caches nothing, so a
 * result follows whatever value is set when it is asked. The boolean checks are paired with
 * Show...NotAllowedDialog methods, which ask a yes/no question and open the features page in a
 * browser only when the user answers yes. IsMainTypeAllowed routes a MainType to its per-type
 * check. A plan value with no case of its own falls to each switch's default arm, and that default
 * differs from method to method.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PlanTypeHelper
{
    /// <summary>
    /// Returns true only for RCPremium, SCALEDRAGPremium and DRAGPremium. Every other listed plan
    /// gives false, including every Expired plan and every FPV tier, and so does any unlisted
    /// value. ShowSuperPoleNotAllowedDialog is the matching prompt for a false result.
    /// </summary>
    public static bool IsSuperPoleAllowed()
    {
        // The plan is read from shared global state at call time, so the same call can answer
        // differently after the plan changes.
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return false;

            case PlanType.RCBasic: return false;

            case PlanType.RCStandard: return false;

            case PlanType.RCPremium: return true;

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

            case PlanType.SCALEDRAGPremium: return true;

            case PlanType.DRAGExpired: return false;

            case PlanType.DRAGStandard: return false;

            case PlanType.DRAGPremium: return true;

            // A plan value added without its own case is denied a super pole here until it gets an
            // explicit case.
            default: return false;
        }
    }

    /// <summary>
    /// Grants the last chance qualifier by racing family, not by tier. Every MX, KART and MS plan
    /// gets true, including the Expired ones. Every RC, FPV, SCALEDRAG and DRAG plan gets false, as
    /// does any unlisted value.
    /// </summary>
    public static bool IsLastChanceQualifierAllowed()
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

            // Example: with PlanType set to MXExpired the method returns true, while RCPremium, a
            // paid top tier, returns false above. The family decides the answer, not whether the
            // plan has lapsed.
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
    /// Asks the user whether to learn about plans that allow a super pole. The browser opens only
    /// when ShowYesNoQuestionMessage returns true. The method returns nothing, so a caller cannot
    /// tell which answer was given.
    /// </summary>
    public static void ShowSuperPoleNotAllowedDialog()
    {
        // Answering no ends the method here, with no further action and nothing changed.
        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Super Pole Not Allowed", "The option to use a super pole requires a different subscription to use.  Would you like to learn more?"))
            return;

        ScoringEngineGlobal.OnOpenBrowser("https://www.racescoring.example/features/");
    }

    /// <summary>
    /// Follows the same flow as the super pole prompt: yes opens the features page, no returns at
    /// once.
    /// </summary>
    public static void ShowLastChanceQualifierNotAllowedDialog()
    {
        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Last Chance Not Allowed", "The option to use a last chance qualifier requires a different subscription to use.  Would you like to learn more?"))
            return;

        ScoringEngineGlobal.OnOpenBrowser("https://www.racescoring.example/features/");
    }

    /// <summary>
    /// Dispatches a MainType to its plan check. Any MainType other than Letter, Ladder or Bracket
    /// is reported as not allowed, so a new main type stays blocked until it gets a case here.
    /// ShowMainTypeNotAllowedDialog takes the same argument for the refusal prompt.
    /// </summary>
    public static bool IsMainTypeAllowed(Model.Enums.MainType mainType)
    {
        switch (mainType)
        {
            case Model.Enums.MainType.Letter: return IsMainTypeLetterAllowed();

            case Model.Enums.MainType.Ladder: return IsMainTypeLadderAllowed();

            case Model.Enums.MainType.Bracket: return IsMainTypeBracketAllowed();

            default: return false;
        }
    }

    /// <summary>
    /// Every branch returns true, the default included, so Letter mains are permitted under any
    /// plan value. The result does not depend on PlanType.
    /// </summary>
    public static bool IsMainTypeLetterAllowed()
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

            default: return true;
        }
    }

    /// <summary>
    /// Ladder mains need RCPremium or an FPV plan of Standard and above: FPVStandard, FPVPremium,
    /// FPVBroadcast or FPVBroadcastNoDeviceCenter. No MX, KART, MS, SCALEDRAG or DRAG plan gets
    /// ladders in any tier.
    /// </summary>
    public static bool IsMainTypeLadderAllowed()
    {
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return false;

            case PlanType.RCBasic: return false;

            case PlanType.RCStandard: return false;

            case PlanType.RCPremium: return true;

            case PlanType.FPVExpired: return false;

            case PlanType.FPVBasic: return false;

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
    /// Bracket mains are allowed for the FPV Standard-and-above plans and for every SCALEDRAG and
    /// DRAG plan, the Expired ones included. RC, MX, KART and MS plans never get brackets.
    /// </summary>
    public static bool IsMainTypeBracketAllowed()
    {
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return false;

            case PlanType.RCBasic: return false;

            case PlanType.RCStandard: return false;

            case PlanType.RCPremium: return false;

            case PlanType.FPVExpired: return false;

            case PlanType.FPVBasic: return false;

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

            // Example: with SCALEDRAGExpired, IsMainTypeAllowed(Bracket) calls this method and
            // gets true, even though the same plan is refused ladders and super pole.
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
    /// Controls whether a field is shown, not whether a feature is permitted. It returns false only
    /// for the SCALEDRAG and DRAG plans. For those plans brackets are allowed above, yet this
    /// drivers-per-race setting stays hidden.
    /// </summary>
    public static bool IsBracketNumberOfDriversPerRaceVisible()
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

            // The default here is true, unlike the permission checks, so an unlisted plan still
            // shows the field.
            default: return true;
        }
    }

    /// <summary>
    /// True only for the four FPV plans of Standard and above, the same FPV set that ladders and
    /// brackets accept. Every RC, MX, KART, MS and drag plan gets false, RCPremium included.
    /// </summary>
    public static bool IsXMainAllowed()
    {
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return false;

            case PlanType.RCBasic: return false;

            case PlanType.RCStandard: return false;

            case PlanType.RCPremium: return false;

            case PlanType.FPVExpired: return false;

            case PlanType.FPVBasic: return false;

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
    /// Keyed on SoftwareEdition rather than PlanType, so the answer ignores the subscription tier.
    /// It returns true only for FPVRacerBroadcast, MotocrossRacer and KartRacer. Every other
    /// edition gives false, including an unlisted one.
    /// </summary>
    public static bool IsSameDriverInSameRaceAllowed()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case Model.Enums.SoftwareEdition.RCRacer: return false;
            case Model.Enums.SoftwareEdition.FPVRacer: return false;
            case Model.Enums.SoftwareEdition.FPVRacerBroadcast: return true;
            case Model.Enums.SoftwareEdition.MotocrossRacer: return true;
            case Model.Enums.SoftwareEdition.KartRacer: return true;
            case Model.Enums.SoftwareEdition.PickleballRacer: return false;
            case Model.Enums.SoftwareEdition.ScaleDragRaceRacer: return false;
            default: return false;
        }
    }

    /// <summary>
    /// Picks the starting split for main ordering from the edition. PickleballRacer and
    /// ScaleDragRaceRacer get DragRaceBrackets. Every other edition gets Class, and so does an
    /// unlisted one through the default.
    /// </summary>
    public static MainOrderSplitting GetDefaultMainOrderSplitting()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case Model.Enums.SoftwareEdition.RCRacer: return MainOrderSplitting.Class;
            case Model.Enums.SoftwareEdition.FPVRacer: return MainOrderSplitting.Class;
            case Model.Enums.SoftwareEdition.FPVRacerBroadcast: return MainOrderSplitting.Class;
            case Model.Enums.SoftwareEdition.MotocrossRacer: return MainOrderSplitting.Class;
            case Model.Enums.SoftwareEdition.KartRacer: return MainOrderSplitting.Class;
            case Model.Enums.SoftwareEdition.PickleballRacer: return MainOrderSplitting.DragRaceBrackets;
            case Model.Enums.SoftwareEdition.ScaleDragRaceRacer: return MainOrderSplitting.DragRaceBrackets;
            default: return MainOrderSplitting.Class;
        }
    }

    /// <summary>
    /// Names the refused type in the question, using its display text from
    /// DisplayHelper.MainTypeDisplay rather than the enum name. Otherwise it behaves like the other
    /// prompts: no returns at once, yes opens the features page.
    /// </summary>
    public static void ShowMainTypeNotAllowedDialog(Model.Enums.MainType mainType)
    {
        var question = $"The main type '{DisplayHelper.MainTypeDisplay(mainType)}' requires a different subscription to use.  Would you like to learn more?";

        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Main Type Not Allowed", question))
            return;

        ScoringEngineGlobal.OnOpenBrowser("https://www.racescoring.example/features/");
    }

    /// <summary>
    /// Every listed plan returns true. Only a plan value without its own case reaches the default
    /// and is refused. Contrast IsMainTypeLetterAllowed, whose default is true.
    /// </summary>
    public static bool IsMainSeedingTypeResultsAllowed()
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

            default: return false;
        }
    }

    /// <summary>
    /// Top-two-consecutive seeding is permitted for every RC, FPV, MX, KART and MS plan, in any
    /// tier and even when Expired. It is refused for every SCALEDRAG and DRAG plan and for unlisted
    /// values.
    /// </summary>
    public static bool IsMainSeedingTypeTop2ConsecutiveAllowed()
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

            // From here down, the scale drag and drag plans, the Premium ones included, all return
            // false for this seeding type.
            case PlanType.SCALEDRAGExpired: return false;

            case PlanType.SCALEDRAGStandard: return false;

            case PlanType.SCALEDRAGPremium: return false;

            case PlanType.DRAGExpired: return false;

            case PlanType.DRAGStandard: return false;

            case PlanType.DRAGPremium: return false;

            default: return false;
        }
    }
}
