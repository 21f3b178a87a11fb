/*
 * Flat record for publishing a race: an action, class and race details, event and account details,
 * and results. Every value, including dates, numbers and ids, is held as a string. Callers
 * therefore format these values before setting them, and readers must parse them back.
 */
namespace TorteRex.Cloud.Objects.Methods.RVAPublish
{
    public class RVAPublish
    {
        public string publish_action { set; get; }
        public string class_name { set; get; }
        public string race_info { set; get; }
        public string race_number { set; get; }
        public string round_number_display { set; get; }
        public string race_start_date { set; get; }
        public string record_timeout { set; get; }
        public string account_name { set; get; }
        public string event_start_date { set; get; }
        public string event_end_date { set; get; }
        public string event_id { set; get; }
        public string event_name { set; get; }
        public string account_id { set; get; }
        public string race_guid { set; get; }
        public string race_id { set; get; }
        public string results { set; get; }
    }
}
