/*
 * Pushes a series together with all its result lists: events, drivers, per-event drivers,
 * manufacturers, per-event manufacturers and per-event manufacturer drivers. Each list uses a type
 * from CloudPushSeriesObjects. The rows are not nested under the series; each row carries its own
 * account_id, series_id and, for per-event rows, event_id.
 */
using System.Collections.Generic;
using TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesObjects;

namespace TorteRex.Cloud.Objects.Methods.CloudPushSeries
{
    public class CloudPushSeriesResultRequest
    {
        public long                                  api_version { get; set; }
        public CloudSeries                               series { get; set; }
        public List<CloudSeriesEvent>                    events { get; set; }
        public List<CloudSeriesDriver>                  drivers { get; set; }
        public List<CloudSeriesEventDriver>       event_drivers { get; set; }
        public List<CloudSeriesManufacturer>    manufacturers { get; set; }
        public List<CloudSeriesEventManufacturer>    event_manufacturers { get; set; }
        public List<CloudSeriesEventManufacturerDriver>    event_manufacturer_drivers { get; set; }
    }

}
