/*
 * Driver record with a numeric id, a Guid, several forms of the name, and an optional country,
 * birthday and pgid.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Driver
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public long? pgid { get; set; }
    public int is_active { get; set; }
    public string first_name { get; set; }
    public string last_name { get; set; }
    public string nick_name { get; set; }
    public string phonetic_name { get; set; }
    public long ability { get; set; }
    public long? country_id { get; set; }
    /// <summary>
    /// Nullable, so an unknown birthday stays null instead of DateTime.MinValue.
    /// </summary>
    public DateTime? birthday { get; set; }
    public string ama_number { get; set; }

    public Driver()
    {
    }
}
