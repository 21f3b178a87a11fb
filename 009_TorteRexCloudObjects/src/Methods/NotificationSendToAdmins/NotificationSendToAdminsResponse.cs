/*
 * An empty reply type for the admin notification, with no fields.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSendToAdmins
{
    public class NotificationSendToAdminsResponse
    {
               
    }
}
