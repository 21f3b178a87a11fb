/*
 * Carries a subject and a message, both plain strings.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSendToAdmins
{
    public class NotificationSendToAdminsRequest
    {
        public string subject { get; set; }

        public string message { get; set; }
    }
}
