using System;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

/// <summary>
/// Race class. The global ids are nullable because a class need not map to a shared global class.
/// </summary>
public class RaceClass
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public int is_active { get; set; }
    public string name { get; set; }
    public string color { get; set; }
    public string notes { get; set; }
    public long? global_race_class_id { get; set; }
    public long? global_race_class_category_id { get; set; }

    public RaceClass()
    {
    }
}
