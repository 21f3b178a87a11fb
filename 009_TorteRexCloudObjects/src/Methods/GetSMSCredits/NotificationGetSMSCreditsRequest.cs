/*
 * An empty request: asking for SMS credits sends no fields.
 */
namespace TorteRex.Cloud.Objects.Methods.GetSMSCredits
{
    public class NotificationGetSMSCreditsRequest
    {
        
    }
}
