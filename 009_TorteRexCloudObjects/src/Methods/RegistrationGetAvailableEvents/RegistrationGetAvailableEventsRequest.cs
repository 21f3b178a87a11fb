/*
 * Asks for events between a start date and an end date, with an optional day_buffer that stays
 * null when not given.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents
{ 
    public class RegistrationGetAvailableEventsRequest
    {
        public long api_version { get; set; }
        public DateTime event_start_date { get; set; }
        public DateTime event_end_date { get; set; }
        public int? day_buffer { get; set; }
    }

  
}
