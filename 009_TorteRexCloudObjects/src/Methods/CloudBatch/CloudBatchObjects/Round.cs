/*
 * Round record with identity, an event link, a type id, an overall order number and an order
 * number within its type.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Round
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public int is_active { get; set; }
    public long event_id { get; set; }
    public long type_id { get; set; }
    public long order_number { get; set; }
    public long type_order_number { get; set; }

    public Round()
    {
    }
}
