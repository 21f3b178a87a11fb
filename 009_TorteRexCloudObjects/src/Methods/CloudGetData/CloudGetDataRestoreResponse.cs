/*
 * Wraps a restore reply as state, error and data. The data holds the race class and driver lists,
 * built from CloudGetDataRaceClassResponseData and CloudGetDataDriverResponseData.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudGetData
{
    public class CloudGetDataRestoreResponse
    {
        public int                                      state { get; set; }
        public CloudError                                 error { get; set; }
        public CloudGetDataRestoreResponseData             data { get; set; }
    }

    public class CloudGetDataRestoreResponseData
    {
        public List<CloudGetDataRaceClassResponseData>    classes { get; set; }
        public List<CloudGetDataDriverResponseData>       drivers { get; set; }
    } 
}
