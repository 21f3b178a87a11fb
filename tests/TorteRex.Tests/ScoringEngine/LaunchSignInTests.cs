/*
 * Checks the launch sign-in rules without making a registration key. Keys that must be refused go
 * through RegistrationKey.LoadKey, and plan types go through the PlanTypeHelper mappings. Both
 * directions between a plan type and its software edition are tested, so a change to either switch
 * must keep the pair consistent.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using Xunit;

namespace TorteRex.Tests.ScoringEngine
{
    /// <summary>
    /// The launch window's offline sign-in reads the registration key through RegistrationKey.LoadKey
    /// and, once a subscription has lapsed, runs the edition's expired plan (PlanTypeHelper).
    /// No key is made here: only keys that must be refused are loaded.
    /// </summary>
    public class LaunchSignInTests
    {
        [Theory]
        [InlineData("NOT-A-REGISTRATION-KEY")]
        [InlineData("0011-2233-4455-6677-8899-AABB-CCDD-EEFF")]
        [InlineData("")]
        public void RegistrationKeyThatDoesNotDecryptIsRefused(string enteredKey)
        {
            // A new instance is used for each key, so UserName can only hold what this one LoadKey
            // call set.
            RegistrationKey registrationKey = new RegistrationKey();

            // A refused key must make LoadKey return false and must also leave no user name
            // behind, so a failed load cannot leave a half-filled sign-in.
            Assert.False(registrationKey.LoadKey(enteredKey));
            Assert.Null(registrationKey.UserName);
        }

        [Theory]
        [InlineData(PlanType.RCPremium, PlanType.RCExpired)]
        [InlineData(PlanType.FPVBroadcast, PlanType.FPVExpired)]
        public void ExpiredSubscriptionFallsToTheEditionsExpiredPlan(PlanType paidPlanType, PlanType expiredPlanType)
        {
            // The edition is derived from the paid plan and not passed in, so the test also
            // depends on SoftwareEditionFromPlanType for paid plans.
            SoftwareEdition softwareEdition = paidPlanType.SoftwareEditionFromPlanType();

            // Example: RCPremium maps to an edition whose expired plan must be RCExpired.
            // FPVBroadcast must likewise lead to FPVExpired.
            Assert.Equal(expiredPlanType, softwareEdition.GetSoftwareEditionExpiredPlanType());
            // The round trip must close: the expired plan has to map back to the same edition, or
            // a lapsed user would switch editions.
            Assert.Equal(softwareEdition, expiredPlanType.SoftwareEditionFromPlanType());
        }

        [Theory]
        [InlineData(PlanType.RCBasic, SoftwareEdition.RaceCaptain, AlternateNameType.NickName, DriverDisplayType.CarNumber)]
        [InlineData(PlanType.FPVBasic, SoftwareEdition.FPXLive, AlternateNameType.CallSign, DriverDisplayType.PilotNumber)]
        public void PlanGivesWhatItsSwitchSays(PlanType planType, SoftwareEdition softwareEdition, AlternateNameType alternateNameType, DriverDisplayType driverDisplayType)
        {
            // Each row fixes three outputs of one plan at once. For example, RCBasic gives
            // RaceCaptain, NickName and CarNumber, while FPVBasic gives FPXLive, CallSign and
            // PilotNumber.
            Assert.Equal(softwareEdition, planType.SoftwareEditionFromPlanType());
            Assert.Equal(alternateNameType, PlanTypeHelper.AlternateNameTypeFromPlanType(planType));
            Assert.Equal(driverDisplayType, planType.GetDefaultDriverDisplayType());
        }
    }
}
