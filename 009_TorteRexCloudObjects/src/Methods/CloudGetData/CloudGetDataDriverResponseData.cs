/*
 * Describes one driver in restore data: identity fields, names, an optional country, ability, and
 * a list of classes. Each class lists its transponders, and each transponder has a number, an
 * optional car and an is_primary flag.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.CloudGetData
{
    public class CloudGetDataDriverResponseData
    {
        public long        id { get; set; }
        public long?      pgid { get; set; }
        public Guid      guid { get; set; }      
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string nick_name { get; set; }
        public string phonetic_name { get; set; }
        public long? country_id { get; set; }
        public long ability { get; set; }       
        /// <summary>
        /// "class" is a C# keyword, so the property is named classes and Json.NET reads and writes
        /// it under the key "class". Without the attribute the key would be "classes" and this list
        /// would not be filled.
        /// </summary>
        [JsonProperty("class")]
        public List<CloudGetDataDriverResponseDataRaceClass> classes { get; set; }
    }

    public class CloudGetDataDriverResponseDataRaceClass
    {
        public int class_id { get; set; }
        public List<CloudGetDataDriverResponseRaceClassTransponder> transponders { get; set; }
    }

    public class CloudGetDataDriverResponseRaceClassTransponder
    {
        public int      transponder_number { get; set; }
        /// <summary>
        /// Nullable, so a transponder with no car stays null instead of 0.
        /// </summary>
        public int?     car_id { get; set; }
        public int      is_primary { get; set; }
    }
}
