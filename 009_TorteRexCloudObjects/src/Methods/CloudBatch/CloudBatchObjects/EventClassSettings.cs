/*
 * Per-event class settings: an event id and a list of classes, each pairing a class id with a
 * main_type value.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class EventClassSettings
{
    public long event_id { get; set; }
    public List<EventClassSettingsClass> classes { get; set; }

    public EventClassSettings()
    {
    }
}

public class EventClassSettingsClass
{
    public long class_id { get; set; }
    public long main_type { get; set; }

    public EventClassSettingsClass()
    {
    }
}
