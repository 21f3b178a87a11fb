/*
 * Transponder lookup response holding an int state, a CloudError and a list of rows, each giving a
 * name, track, class and last-used date. The date is kept as a string, so callers parse it
 * themselves.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudGetData;

public class CloudGetDataTransponderLookupResponse
{
    public int state { get; set; }
    public CloudError error { get; set; }
    public List<CloudGetDataTransponderLookupResponseData> data { get; set; }

    public CloudGetDataTransponderLookupResponse()
    {
    }
}

public class CloudGetDataTransponderLookupResponseData
{
    public string first_name { get; set; }
    public string last_name { get; set; }
    public string track_name { get; set; }
    public string class_name { get; set; }
    public string date_last_used { get; set; }

    public CloudGetDataTransponderLookupResponseData()
    {
    }
}
