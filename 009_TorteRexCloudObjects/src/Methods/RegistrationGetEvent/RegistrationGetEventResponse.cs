/*
 * Describes one event with the same fields as RegistrationGetAvailableEventsResponseEvent. The
 * import dates are nullable, but the start and end dates are not, so unset start and end dates
 * read as DateTime.MinValue.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEvent
{
    public class RegistrationGetEventResponse
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string location { get; set; }
        public DateTime event_start_date { get; set; }
        public DateTime event_end_date { get; set; }
        public DateTime? first_import_date { get; set; }
        public DateTime? last_import_date { get; set; }
        public int online_registration_sync_type { get; set; }
    }
}
