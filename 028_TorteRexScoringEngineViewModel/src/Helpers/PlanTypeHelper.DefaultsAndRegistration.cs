/*
 * Maps the program's current software edition and subscription plan to default race settings, a
 * per-event registration cap and feature visibility flags. The default methods switch on
 * ScoringEngineGlobal.SoftwareEdition, and the cap and visibility methods switch on
 * ScoringEngineGlobal.PlanType. They read these shared globals on every call and cache nothing, so
 * results follow any change to them at once. The three dialog methods each read the current cap
 * through GetEventRegistrationLimitPerEvent to build their text and ask a yes/no question. They
 * open a features page only on a yes. Every switch ends in a default arm, so an edition or plan
 * value with no arm of its own still yields a value rather than throwing.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PlanTypeHelper
{
    /// <summary>
    /// Editions fall into two families: RC, FPV, MX, Kart and MS get Staggered, while ScaleDrag and
    /// Drag get Waved. Any other edition falls to Mass, a value that no listed edition returns.
    /// </summary>
    public static StartType GetDefaultMainRoundStartType()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return StartType.Staggered;
            case SoftwareEdition.FPV: return StartType.Staggered;
            case SoftwareEdition.MX: return StartType.Staggered;
            case SoftwareEdition.Kart: return StartType.Staggered;
            case SoftwareEdition.MS: return StartType.Staggered;
            case SoftwareEdition.ScaleDrag: return StartType.Waved;
            case SoftwareEdition.Drag: return StartType.Waved;

            default: return StartType.Mass;
        }
    }

    /// <summary>
    /// Uses the same edition split as the start type: the two drag editions sort classes by Tier,
    /// and the rest sort by CustomClass. The default arm also gives CustomClass, so an unlisted
    /// edition behaves like the non-drag family.
    /// </summary>
    public static RaceClassSortingType GetDefaultRaceClassSortingType()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return RaceClassSortingType.CustomClass;
            case SoftwareEdition.FPV: return RaceClassSortingType.CustomClass;
            case SoftwareEdition.MX: return RaceClassSortingType.CustomClass;
            case SoftwareEdition.Kart: return RaceClassSortingType.CustomClass;
            case SoftwareEdition.MS: return RaceClassSortingType.CustomClass;
            case SoftwareEdition.ScaleDrag: return RaceClassSortingType.Tier;
            case SoftwareEdition.Drag: return RaceClassSortingType.Tier;

            default: return RaceClassSortingType.CustomClass;
        }
    }

    /// <summary>
    /// Drag editions default to LaneSheetStage1 ordering; the other editions and any unlisted
    /// edition use Position.
    /// </summary>
    public static SortingType GetDefaultSortingType()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return SortingType.Position;
            case SoftwareEdition.FPV: return SortingType.Position;
            case SoftwareEdition.MX: return SortingType.Position;
            case SoftwareEdition.Kart: return SortingType.Position;
            case SoftwareEdition.MS: return SortingType.Position;
            case SoftwareEdition.ScaleDrag: return SortingType.LaneSheetStage1;
            case SoftwareEdition.Drag: return SortingType.LaneSheetStage1;

            default: return SortingType.Position;
        }
    }

    /// <summary>
    /// Differs from GetDefaultSortingType only for the non-drag family and the fallback, which get
    /// WaveNumber instead of Position. ScaleDrag and Drag still use LaneSheetStage1.
    /// </summary>
    public static SortingType GetDefaultLastChanceQualifierSortingType()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return SortingType.WaveNumber;
            case SoftwareEdition.FPV: return SortingType.WaveNumber;
            case SoftwareEdition.MX: return SortingType.WaveNumber;
            case SoftwareEdition.Kart: return SortingType.WaveNumber;
            case SoftwareEdition.MS: return SortingType.WaveNumber;
            case SoftwareEdition.ScaleDrag: return SortingType.LaneSheetStage1;
            case SoftwareEdition.Drag: return SortingType.LaneSheetStage1;

            default: return SortingType.WaveNumber;
        }
    }

    /// <summary>
    /// ScaleDrag and Drag default the main round to Elimination; the rest and unlisted editions
    /// default to AverageTime.
    /// </summary>
    public static MainType GetDefaultMainType()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return MainType.AverageTime;
            case SoftwareEdition.FPV: return MainType.AverageTime;
            case SoftwareEdition.MX: return MainType.AverageTime;
            case SoftwareEdition.Kart: return MainType.AverageTime;
            case SoftwareEdition.MS: return MainType.AverageTime;
            case SoftwareEdition.ScaleDrag: return MainType.Elimination;
            case SoftwareEdition.Drag: return MainType.Elimination;

            default: return MainType.AverageTime;
        }
    }

    /// <summary>
    /// Returns the count as a long. The non-drag family gets 4 drivers per bracket race and the
    /// drag editions get 2. Unlike the other default methods, the fallback here follows the drag
    /// family, so an unlisted edition gets 2, not 4.
    /// </summary>
    public static long GetDefaultBracketNumberOfDriversPerRace()
    {
        switch (ScoringEngineGlobal.SoftwareEdition)
        {
            case SoftwareEdition.RC: return 4;
            case SoftwareEdition.FPV: return 4;
            case SoftwareEdition.MX: return 4;
            case SoftwareEdition.Kart: return 4;
            case SoftwareEdition.MS: return 4;
            case SoftwareEdition.ScaleDrag: return 2;
            case SoftwareEdition.Drag: return 2;

            default: return 2;
        }
    }

    /// <summary>
    /// Returns the most registrations one event may hold under the current plan. Standard, Premium
    /// and both Broadcast plans return int.MaxValue, so no count held in an int can exceed them.
    /// Expired and Basic plans get small caps that differ by family: RC and both drag families get
    /// 20, FPV gets 10, and MX, Kart and MS get 30. For example, FPVBasic yields 10 and RCStandard
    /// yields 2147483647.
    /// </summary>
    public static int GetEventRegistrationLimitPerEvent()
    {
        switch (ScoringEngineGlobal.PlanType)
        {
            // Within a family, the Expired plan gets the same cap as the Basic plan, so an expired
            // RC plan still allows 20.
            case PlanType.RCExpired: return 20;
            case PlanType.RCBasic: return 20;
            case PlanType.RCStandard: return int.MaxValue;
            case PlanType.RCPremium: return int.MaxValue;

            case PlanType.FPVExpired: return 10;
            case PlanType.FPVBasic: return 10;
            case PlanType.FPVStandard: return int.MaxValue;
            case PlanType.FPVPremium: return int.MaxValue;
            case PlanType.FPVBroadcast: return int.MaxValue;
            case PlanType.FPVBroadcastNoDeviceCenter: return int.MaxValue;

            // MX and Kart have no Basic arm, so their Expired plans carry the only small cap, 30.
            case PlanType.MXExpired: return 30;
            case PlanType.MXStandard: return int.MaxValue;
            case PlanType.MXPremium: return int.MaxValue;

            case PlanType.KARTExpired: return 30;
            case PlanType.KARTStandard: return int.MaxValue;
            case PlanType.KARTPremium: return int.MaxValue;

            case PlanType.MSExpired: return 30;
            case PlanType.MSBasic: return 30;
            case PlanType.MSStandard: return int.MaxValue;
            case PlanType.MSPremium: return int.MaxValue;

            case PlanType.SCALEDRAGExpired: return 20;
            case PlanType.SCALEDRAGStandard: return int.MaxValue;
            case PlanType.SCALEDRAGPremium: return int.MaxValue;

            case PlanType.DRAGExpired: return 20;
            case PlanType.DRAGStandard: return int.MaxValue;
            case PlanType.DRAGPremium: return int.MaxValue;

            // A plan with no arm gets 0, the smallest cap this method returns, which is also the
            // number shown in the dialogs for such a plan.
            default: return 0;
        }
    }

    /// <summary>
    /// Reads the cap afresh when the message is built, so the text always shows the cap of the plan
    /// that is current at that moment.
    /// </summary>
    public static void ShowEventRegistrationNotAllowedDialog()
    {
        // Under MXExpired the message reads "limit (30)". Under an unlimited plan it would show
        // 2147483647, because the cap is interpolated as-is.
        string message = $"Registration exceeds the limit ({PlanTypeHelper.GetEventRegistrationLimitPerEvent()}) to this event and requires a different subscription.  Would you like to learn more?";

        // A no answer returns at once with no side effects; only a yes reaches the browser call
        // below.
        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Registration Limit", message)) return;

        // All three dialogs hand the same features page to OnOpenBrowser, so a change of target
        // must be made in each of them.
        ScoringEngineGlobal.OnOpenBrowser("https://www.vendor-site.example/features/");
    }

    /// <summary>
    /// Follows the same ask-then-open flow as the registration dialog, with text worded for an
    /// import that would push the event past the cap.
    /// </summary>
    public static void ShowImportNotAllowedBecauseOfEventRegistrationLimitDialog()
    {
        // Also reads the cap at call time, so an import refused under FPVExpired reports 10.
        string message = $"Import exceeds the registration limit ({PlanTypeHelper.GetEventRegistrationLimitPerEvent()}) and requires a different subscription.  Would you like to learn more?";

        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Registration Limit", message)) return;

        ScoringEngineGlobal.OnOpenBrowser("https://www.vendor-site.example/features/");
    }

    /// <summary>
    /// Same flow, worded for a race start refused because the event's registrations are already
    /// over the cap.
    /// </summary>
    public static void ShowRaceStartNotAllowedBecauseOfEventRegistrationLimitDialog()
    {
        // The question's title is shared with the other two dialogs, and only the message text
        // tells the three cases apart.
        string message = $"Event exceeds the registration limit ({PlanTypeHelper.GetEventRegistrationLimitPerEvent()}) to start a race and requires a different subscription.  Would you like to learn more?";

        if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Registration Limit", message)) return;

        ScoringEngineGlobal.OnOpenBrowser("https://www.vendor-site.example/features/");
    }

    /// <summary>
    /// True only for the four RC plans, whatever the tier, including RCExpired. Every other listed
    /// plan and any unlisted plan get false.
    /// </summary>
    public static bool IsDriverMembershipFENNELIXMembershipsVisible()
    {
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return true;
            case PlanType.RCBasic: return true;
            case PlanType.RCStandard: return true;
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
            case PlanType.SCALEDRAGPremium: return false;

            case PlanType.DRAGExpired: return false;
            case PlanType.DRAGStandard: return false;
            case PlanType.DRAGPremium: return false;

            default: return false;
        }
    }

    /// <summary>
    /// Shown for the same RC plans as the FENNELIX memberships; the two switches must be edited
    /// together to keep them in step.
    /// </summary>
    public static bool IsDriverMembershipEFRAMembershipsVisible()
    {
        // Each plan has its own arm, so a plan added without an arm here drops to the false
        // default even if it is an RC plan.
        switch (ScoringEngineGlobal.PlanType)
        {
            case PlanType.RCExpired: return true;
            case PlanType.RCBasic: return true;
            case PlanType.RCStandard: return true;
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
            case PlanType.SCALEDRAGPremium: return false;

            case PlanType.DRAGExpired: return false;
            case PlanType.DRAGStandard: return false;
            case PlanType.DRAGPremium: return false;

            default: return false;
        }
    }

    /// <summary>
    /// True only for the four MS plans, from MSExpired through MSPremium. Every other family
    /// returns false.
    /// </summary>
    public static bool IsDriverMembershipIJSBAMembershipsVisible()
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
    /// True for the three MX plans and the four MS plans. MS plans therefore show both these
    /// memberships and the IJSBA ones from the method above.
    /// </summary>
    public static bool IsDriverMembershipMotorcyclistMembershipsVisible()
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

            case PlanType.MXExpired: return true;
            case PlanType.MXStandard: return true;
            case PlanType.MXPremium: return true;

            case PlanType.KARTExpired: return false;
            case PlanType.KARTStandard: return false;
            case PlanType.KARTPremium: return false;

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
    /// True for all six FPV plans, including both Broadcast variants. No other family shows them.
    /// </summary>
    public static bool IsDriverMembershipPilotMembershipsVisible()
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
    /// Covers the same plan set as the motorcyclist memberships: MX and MS plans return true, and
    /// all others return false. If one of the two methods is changed, the other may need the same
    /// change.
    /// </summary>
    public static bool IsMultiMainRaceSeedingVisible()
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

            case PlanType.MXExpired: return true;
            case PlanType.MXStandard: return true;
            case PlanType.MXPremium: return true;

            case PlanType.KARTExpired: return false;
            case PlanType.KARTStandard: return false;
            case PlanType.KARTPremium: return false;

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
    /// Allowed for every RC, FPV, MX, Kart and MS plan regardless of tier, expired plans included.
    /// Denied for the ScaleDrag and Drag plans, which lines up with the editions that default to
    /// Waved starts.
    /// </summary>
    public static bool IsPracticeDisplayModeCardsAllowed()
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

            // Unlisted plans land here and are denied, so a new plan value is refused until it is
            // given its own arm.
            default: return false;
        }
    }
}
