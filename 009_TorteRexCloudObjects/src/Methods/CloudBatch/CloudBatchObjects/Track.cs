/*
 * Two records with no field linking them: Track, holding identity and a name, and TrackDecoder,
 * holding a decoder type, serial number, firmware version and a required date and time.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Track
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public int is_active { get; set; }
    public string name { get; set; }

    public Track()
    {
    }
}

public class TrackDecoder
{
    public string decoder_type { get; set; }
    public string serial_number { get; set; }
    public string firmware_version { get; set; }
    public DateTime date_time { get; set; }

    public TrackDecoder()
    {
    }
}
