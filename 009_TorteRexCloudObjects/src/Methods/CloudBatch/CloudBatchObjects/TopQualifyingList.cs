/*
 * Top qualifying list nested by event and class. Each driver row pairs a driver id with a
 * best_result string. There is no position field, so ranking is carried only by list order.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class TopQualifyingList
{
    public long event_id { get; set; }
    public List<TopQualifyingListClass> classes { get; set; }

    public TopQualifyingList()
    {
    }
}

public class TopQualifyingListClass
{
    public long class_id { get; set; }
    public List<TopQualifyingListClassDriver> drivers { get; set; }

    public TopQualifyingListClass()
    {
    }
}

public class TopQualifyingListClassDriver
{
    public long driver_id { get; set; }
    public string best_result { get; set; }

    public TopQualifyingListClassDriver()
    {
    }
}
