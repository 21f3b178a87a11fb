/*
 * Describes one race class in restore data. Both global links are nullable, so a class may carry
 * neither a global category nor a global class.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudGetData
{
    public class CloudGetDataRaceClassResponseData
    {
        public long     id { get; set; }
        public Guid     guid { get; set; }
        public long?     global_race_class_category_id { get; set; }
        public long?     global_race_class_id { get; set; }
        public string   name { get; set; }
        public string   color { get; set; }
        public string   notes { get; set; }
    }
}
