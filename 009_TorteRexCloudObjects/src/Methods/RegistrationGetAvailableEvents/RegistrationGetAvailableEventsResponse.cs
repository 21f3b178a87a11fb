/*
 * Lists available events. Each entry has the same fields as RegistrationGetEventResponse, and its
 * two import dates are nullable, so either can be absent.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents
{
    public class RegistrationGetAvailableEventsResponse
    {
        public List<RegistrationGetAvailableEventsResponseEvent> events { get; set; }
    }

    public class RegistrationGetAvailableEventsResponseEvent
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string location { get; set; }
        /// <summary>
        /// Not nullable, so a date that is never set reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime event_start_date { get; set; }
        public DateTime event_end_date { get; set; }
        public DateTime? first_import_date { get; set; }
        public DateTime? last_import_date { get; set; }
        public int online_registration_sync_type { get; set; }
    }
}
