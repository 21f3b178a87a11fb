/*
 * Carries msg, a recipient_group code and an optional event_id that stays null when unset.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSMS
{
    public class NotificationSMSRequest
    {
        public long? event_id { get; set; }
        public int recipient_group { get; set; }
        public string msg { get; set; }
    }
}
