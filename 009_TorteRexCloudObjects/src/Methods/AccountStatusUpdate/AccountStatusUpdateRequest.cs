/*
 * Request pairing an event id with an activity status; both are long and default to 0.
 */
using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.AccountStatusUpdate;

public class AccountStatusUpdateRequest
{
    public long event_id { get; set; }
    public long activity_status { get; set; }

    public AccountStatusUpdateRequest()
    {
    }
}
