/*
 * Lists an event's contingency programs. Each has a title, a description, an info URL held as a
 * string, and an optional payout_positions count that stays null when unset.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms
{
    public class RegistrationGetEventContingencyProgramsResponse
    {
     

        public List<RegistrationGetEventContingencyProgramsResponseContingencyProgram> contingency_programs { get; set; }
    }

    public class RegistrationGetEventContingencyProgramsResponseContingencyProgram
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string additional_info_url { get; set; }
        public int? payout_positions { get; set; }
    }
}
