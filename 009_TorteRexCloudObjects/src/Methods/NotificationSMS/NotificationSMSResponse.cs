/*
 * An empty reply type for this message call, with no fields.
 */
namespace TorteRex.Cloud.Objects.Methods.NotificationSMS
{
    public class NotificationSMSResponse
    {
        
    }
}
