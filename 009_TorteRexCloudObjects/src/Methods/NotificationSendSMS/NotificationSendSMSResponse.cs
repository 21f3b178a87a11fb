/*
 * Reports used_credits and remaining_credits, both as ints.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSendSMS
{
    public class NotificationSendSMSResponse
    {
        public int used_credits { get; set; }
        public int remaining_credits { get; set; }
    }
}
