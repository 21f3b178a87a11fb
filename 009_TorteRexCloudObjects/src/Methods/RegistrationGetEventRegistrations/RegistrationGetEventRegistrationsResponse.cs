/*
 * Models a full registration export for one event: event details, its classes, its contingency
 * programs and its participants. Each participant has per-class entries and memberships. Json.NET
 * maps every other property by its own name, so those names are the JSON keys; only the event
 * block is renamed. Participant class entries carry registration_id, manufacturer, transponder and
 * car fields, plus flags held as ints.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations
{
    public class RegistrationGetEventRegistrationsResponse
    {
        /// <summary>
        /// "event" is a C# keyword, so the property is named event_information and the attribute
        /// keeps the JSON key as "event". Changing the attribute would leave this block unfilled on
        /// read.
        /// </summary>
        [JsonProperty(PropertyName = "event")]
        public RegistrationGetEventRegistrationsResponseEvent event_information { get; set; }

        public List<RegistrationGetEventRegistrationsResponseClass> classes { get; set; }
        
        public List<RegistrationGetEventRegistrationsResponseContingencyPrograms> contingency_programs { get; set; }

        public List<RegistrationGetEventRegistrationsResponseParticipant> participants { get; set; }
    }

    /// <summary>
    /// Same fields as RegistrationGetEventResponse except online_registration_sync_type.
    /// </summary>
    public class RegistrationGetEventRegistrationsResponseEvent
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string location { get; set; }
        public DateTime event_start_date { get; set; }
        public DateTime event_end_date { get; set; }
        public DateTime? first_import_date { get; set; }
        public DateTime? last_import_date { get; set; }
    }

    /// <summary>
    /// Like RegistrationGetEventClassesResponseClass, with a Guid added.
    /// </summary>
    public class RegistrationGetEventRegistrationsResponseClass
    {
        public int id { get; set; }
        public Guid guid { get; set; }
        public int global_race_class_category_id { get; set; }
        public int? global_race_class_id { get; set; }
        public string name { get; set; }
        public string color { get; set; }
        public string notes { get; set; }
        public int is_active { get; set; }
    }

    /// <summary>
    /// Same fields as RegistrationGetEventContingencyProgramsResponseContingencyProgram.
    /// </summary>
    public class RegistrationGetEventRegistrationsResponseContingencyPrograms
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string additional_info_url { get; set; }
        public int? payout_positions { get; set; }
    }

    public class RegistrationGetEventRegistrationsResponseParticipant
    {
        public int id { get; set; }
        public string participant_first_name { get; set; }
        public string participant_last_name { get; set; }
        public string email { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        /// <summary>
        /// Nullable ints, so an address without a state stays null instead of 0; country_id below
        /// works the same way.
        /// </summary>
        public int? state_id { get; set; }
        public string zip { get; set; }
        public int? country_id { get; set; }
        public string gender { get; set; }
        public string emergency_contact_name { get; set; }
        public string emergency_contact_phone { get; set; }
        public string mobile_phone { get; set; }
        /// <summary>
        /// Nullable, so a participant with no birthday stays null.
        /// </summary>
        public DateTime? birthday { get; set; }
        public string hometown { get; set; }
        public int? year_started_racing { get; set; }
        public string sponsors { get; set; }
        public string shout_out { get; set; }
        public List<RegistrationGetEventRegistrationsResponseParticipantClass> classes { get; set; }
        public List<RegistrationGetEventRegistrationsResponseParticipantMembership> memberships { get; set; }
    }

    public class RegistrationGetEventRegistrationsResponseParticipantClass
    {
        public int id { get; set; }
        public int registration_id { get; set; }
        public int? manufacturer_id { get; set; }
        public int? chassis_manufacturer_id { get; set; }
        /// <summary>
        /// Held as a string, so values with leading zeros or letters keep their form.
        /// </summary>
        public string number { get; set; }
        public int? transponder_number { get; set; }
        public int? car_id { get; set; }
        public int? gps_transponder_number { get; set; }
        /// <summary>
        /// online_registration_date is required, while local_registration_date below is nullable
        /// and stays null until set.
        /// </summary>
        public DateTime online_registration_date { get; set; }
        public DateTime? local_registration_date { get; set; }
        /// <summary>
        /// These flags are ints, not bools, so they keep the numeric value sent.
        /// </summary>
        public int is_paid_online { get; set; }
        public int is_alternate { get; set; }
        public int is_late { get; set; }
        public int is_active { get; set; }
        public string frame_number { get; set; }
        public string additional_info { get; set; }
        /// <summary>
        /// The ? on an array type is a nullable reference annotation. It marks that the array may
        /// be null and has no effect at run time.
        /// </summary>
        public int[]? contingency_enrollments { get; set; }
    }

    public class RegistrationGetEventRegistrationsResponseParticipantMembership
    {
        public int id { get; set; }
        public string membership_type_code { get; set; }
        public string membership_type_name { get; set; }
        public string membership_number { get; set; }
        /// <summary>
        /// Not nullable, so a membership whose expiration is never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime membership_expiration_date { get; set; }
    }
}
