/*
 * Lists an event's classes. global_race_class_category_id is required, while global_race_class_id
 * may be null. is_active is an int rather than a bool, so the value is kept as a number.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses
{
    public class RegistrationGetEventClassesResponse
    {
        public List<RegistrationGetEventClassesResponseClass> classes { get; set; }
    }

    public class RegistrationGetEventClassesResponseClass
    {
        public int id { get; set; }
        public int global_race_class_category_id { get; set; }
        public int? global_race_class_id { get; set; }
        public string name { get; set; }
        public string color { get; set; }
        public string notes { get; set; }
        public int is_active { get; set; }
    }
}
