/*
 * Holds the to string, the msg text and an optional int type that stays null when unset.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSendSMS
{
    public class NotificationSendSMSRequest
    {
        public string to { get; set; }   
        public string msg { get; set; }
        public int? type { get; set; }
    }
}
