/*
 * Answers feature questions from the plan type stored in RaceVisionGlobal, so each result follows
 * whatever plan is set at call time. Each method is a flat switch over named plans, and any plan
 * value without a case reads as false.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.RaceVision.ViewModel.Helpers;

public static class PlanTypeHelper
{
    /// <summary>
    /// Returns true for the listed RC and BMX plans, and false for kart and drag plans and for any
    /// other value.
    /// </summary>
    public static bool IsManufacturersAvailable()
    {
        switch (RaceVisionGlobal.PlanType)
        {
            case PlanType.KartTimingInternal:
            case PlanType.KartTimingBasic:
            case PlanType.KartTimingPro:
            case PlanType.KartTimingLocal:
            case PlanType.KartTimingPurple:
            case PlanType.KartTimingPremier:
            case PlanType.KartTimingElite:
            case PlanType.KartTimingPracticeSoftwareOnly:
            case PlanType.KartTimingPracticeStarter:
            case PlanType.KartTimingPartner:
                // Kart plans return false here even though four of them return true from
                // IsChassisManufacturersAvailable below, so neither flag implies the other.
                return false;

            case PlanType.RCTimingInternational:
            case PlanType.RCTimingUnlimitedEvbeToringAddOn:
            case PlanType.RCTimingLocal:
            case PlanType.RCTimingBasic:
            case PlanType.RCTimingPremier:
            case PlanType.RCTimingPracticeMonthly:
            case PlanType.RCTimingPracticeAnnually:
            case PlanType.RCTimingPractice20:
            case PlanType.RCTimingPracticeSoftwareOnly:
            case PlanType.RCTimingPracticeStarter:
                return true;

            case PlanType.DragTimingBasic:
            case PlanType.DragTimingPremier:
            case PlanType.DragTimingElite:
                return false;

            case PlanType.BMXTimingBasic:
            case PlanType.BMXTimingPremier:
            case PlanType.BMXTimingElite:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only for the first four kart plans (Internal, Basic, Pro, Local) and the drag
    /// plans; every other kart plan, all RC and BMX plans, and any unlisted value give false.
    /// </summary>
    public static bool IsChassisManufacturersAvailable()
    {
        switch (RaceVisionGlobal.PlanType)
        {
            case PlanType.KartTimingInternal:
            case PlanType.KartTimingBasic:
            case PlanType.KartTimingPro:
            case PlanType.KartTimingLocal:
                return true;

            case PlanType.KartTimingPurple:
            case PlanType.KartTimingPremier:
            case PlanType.KartTimingElite:
            case PlanType.KartTimingPracticeSoftwareOnly:
            case PlanType.KartTimingPracticeStarter:
            case PlanType.KartTimingPartner:
            case PlanType.RCTimingInternational:
            case PlanType.RCTimingUnlimitedEvbeToringAddOn:
            case PlanType.RCTimingLocal:
            case PlanType.RCTimingBasic:
            case PlanType.RCTimingPremier:
            case PlanType.RCTimingPracticeMonthly:
            case PlanType.RCTimingPracticeAnnually:
            case PlanType.RCTimingPractice20:
            case PlanType.RCTimingPracticeSoftwareOnly:
            case PlanType.RCTimingPracticeStarter:
                return false;

            case PlanType.DragTimingBasic:
            case PlanType.DragTimingPremier:
            case PlanType.DragTimingElite:
                return true;

            case PlanType.BMXTimingBasic:
            case PlanType.BMXTimingPremier:
            case PlanType.BMXTimingElite:
                return false;
        }

        return false;
    }
}
