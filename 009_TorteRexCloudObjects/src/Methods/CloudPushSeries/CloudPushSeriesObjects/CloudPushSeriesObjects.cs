/*
 * Defines the rows pushed for a series: the series itself, its events, drivers and manufacturers,
 * and per-event rows for drivers, manufacturers and manufacturer drivers. Every row except
 * CloudSeries carries account_id and series_id, and each per-event row adds event_id. These shared
 * keys are how the flat lists in CloudPushSeriesResultRequest relate to one another. Points are
 * nullable decimals and positions are nullable longs, so unscored rows can stay null instead of 0.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesObjects
{
    public class CloudSeries
    {
        /// <summary>
        /// Nullable, unlike guid, so a series can be sent with only its guid set.
        /// </summary>
        public long?    id { get; set; }
        public Guid     guid { get; set; }
        public long     type_id { get; set; }
        public long?    season { get; set; }
        public string   series_title { get; set; }
        public string   season_abbreviation { get; set; }
        public string   last_sync_time_zone_id { get; set; }
        /// <summary>
        /// Nullable, and paired with last_sync_time_zone_id as a separate string, so the zone is
        /// sent alongside the UTC value rather than inside it.
        /// </summary>
        public DateTime? last_sync_utc_date_time { get; set; }
    }

    /// <summary>
    /// Driver row for the whole series. CloudSeriesEventDriver repeats its key and car fields and
    /// adds event_id.
    /// </summary>
    public class CloudSeriesDriver
    {
        public long     account_id { get; set; }
        public long     series_id { get; set;}
        public long     class_id { get; set; }
        public long     driver_id { get; set; }
        /// <summary>
        /// A string, so values with leading zeros or letters keep their form.
        /// </summary>
        public string   permanent_car_number { get; set; }
        public long?    manufacturer_id { get; set; }
        public string primary_color { get; set; }
        public string secondary_color { get; set; }
        public long? position { get; set; }
        public decimal? points { get; set; }
        public decimal? points_adj { get; set; }
        public decimal? total_points_adj { get; set; }
        public string notes { get; set; }
    }

    /// <summary>
    /// Places one event in the series by event_id and round_number. point_source_type is an int
    /// code whose values are not defined here.
    /// </summary>
    public class CloudSeriesEvent
    {
        public long     account_id { get; set; }
        public long     series_id { get; set; }
        public long     event_id { get; set; }
        public long     round_number { get; set; }
        public string   notes { get; set; }
        public int      point_source_type { get; set; }
    }

    public class CloudSeriesEventDriver
    {
        public long     account_id { get; set; }
        public long     series_id { get; set; }
        public long     class_id { get; set; }
        public long     event_id { get; set; }
        public long     driver_id { get; set; }
        public string   permanent_car_number { get; set; }
        public long?    manufacturer_id { get; set; }
        public string primary_color { get; set; }
        public string secondary_color { get; set; }
        public long? position { get; set; }
        public decimal? points { get; set; }
        public decimal? points_adj { get; set; }
        /// <summary>
        /// Per-race fields stop at three races: position_r1 to position_r3 and points_r1 to
        /// points_r3, with num_races alongside them.
        /// </summary>
        public long? num_races { get; set; }
        public long? position_r1 { get; set; }
        public long? position_r2 { get; set; }
        public long? position_r3 { get; set; }
        public decimal? points_r1 { get; set; }
        public decimal? points_r2 { get; set; }
        public decimal? points_r3 { get; set; }
        /// <summary>
        /// Series totals are carried on each per-event driver row.
        /// </summary>
        public decimal? series_points_total { get; set; }
        public long? series_position { get; set; }
        public string notes { get; set; }
    }

    /// <summary>
    /// Manufacturer result for one event, holding both event figures and series totals.
    /// </summary>
    public class CloudSeriesEventManufacturer
    {
        public long     account_id { get; set; }
        public long     series_id { get; set; }
        public long     event_id { get; set; }
        public long?    manufacturer_id { get; set; }
        public long? position { get; set; }
        public decimal? points { get; set; }
        public decimal? points_adj { get; set; }
        public decimal? total_points_adj { get; set; }
        public decimal? series_points_total { get; set; }
        public long? series_position { get; set; }
        public string notes { get; set; }
    }

    /// <summary>
    /// Combines manufacturer, class and driver keys for one event. manufacturer_id is nullable, so
    /// a row can leave it unset.
    /// </summary>
    public class CloudSeriesEventManufacturerDriver
    {
        public long     account_id { get; set; }
        public long     series_id { get; set; }
        public long     event_id { get; set; }
        public long?    manufacturer_id { get; set;}
        public long     class_id { get; set; }
        public long     driver_id { get; set; }
        public string   permanent_car_number { get; set; }
        public string primary_color { get; set; }
        public string secondary_color { get; set; }
        public long? position { get; set; }
        public decimal? points { get; set; }
        public decimal? points_adj { get; set; }
        public string notes { get; set; }
    }

    /// <summary>
    /// Manufacturer row for the whole series. It matches CloudSeriesEventManufacturer without
    /// event_id, total_points_adj, series_points_total and series_position.
    /// </summary>
    public class CloudSeriesManufacturer
    {
        public long     account_id { get; set; }
        public long     series_id { get; set; }
        public long?    manufacturer_id { get; set; }
        public long? position { get; set; }
        public decimal? points { get; set; }
        public decimal? points_adj { get; set; }
        public string notes { get; set; }
    }
}
