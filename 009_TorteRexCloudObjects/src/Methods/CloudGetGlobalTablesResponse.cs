/*
 * Holds the global lookup tables returned in one reply: countries, states, frequencies, race
 * classes, race class categories and track types, each as an array of rows. Race class, category
 * and track type rows share id, is_active, name, software_edition and order_number.
 * GlobalRaceClass also carries a global_race_class_category_id. Frequency has software_edition but
 * no order_number.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudGetGlobalTablesResponse
    {
        public Country[] country { get; set; }

        /// <summary>
        /// Although it has the same name as the state field on reply wrappers, this is the array of
        /// State rows, not a status code.
        /// </summary>
        public State[] state { get; set; }

        public Frequency[] frequency { get; set; }

        public GlobalRaceClass[] global_race_class { get; set; }

        public GlobalRaceClassCategory[] global_race_class_category { get; set; }

        public GlobalTrackType[] global_track_type { get; set; }

    }

    public class Country
    {
        public long id { get; set; }

        public string name { get; set; }

        public string abbreviation { get; set; }

        public string abbreviation_three_letter { get; set; }

        public string block { get; set; }

        /// <summary>
        /// Nullable decimals, so a country without coordinates stays null instead of reading as 0.
        /// </summary>
        public decimal? longitude { get; set; }

        public decimal? latitude { get; set; }

    }

    public class Frequency
    {
        public long id { get; set; }

        /// <summary>
        /// An int rather than a bool, so the value is kept as a number.
        /// </summary>
        public int is_active { get; set; }

        public string name { get; set; }

        public string frequency_value { get; set; }

        public long software_edition { get; set; }
    }

    public class GlobalRaceClass
    {
        public long id { get; set; }

        public int is_active { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Not nullable here, unlike the same field in CloudGetDataRaceClassResponseData, so an
        /// unset value reads as 0.
        /// </summary>
        public long global_race_class_category_id { get; set; }

        public long software_edition { get; set; }

        public long order_number { get; set; }
    }

    public class GlobalRaceClassCategory
    {
        public long id { get; set; }

        public int is_active { get; set; }

        public string name { get; set; }

        public long software_edition { get; set; }

        public long order_number { get; set; }
    }

    public class GlobalTrackType
    {
        public long id { get; set; }

        public int is_active { get; set; }

        public string name { get; set; }

        public long software_edition { get; set; }

        public long order_number { get; set; }
    }

    public class State
    {
        public long id { get; set; }

        public string name { get; set; }

        public string abbreviation { get; set; }

        /// <summary>
        /// A string code, unlike the long ids used elsewhere in these rows.
        /// </summary>
        public string country_code { get; set; }
        /// <summary>
        /// Nullable, so a state with no sort value stays null.
        /// </summary>
        public long? sort { get; set; }
    }
}
