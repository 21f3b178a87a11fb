/*
 * Reports used_credit and remaining_credits, both as ints.
 */
namespace TorteRex.Cloud.Objects.Methods.GetSMSCredits
{
    public class NotificationGetSMSCreditsResponse
    {
        public int used_credit { get; set; }

        public int remaining_credits { get; set; }
    }
}
