/*
 * Response shapes for account authentication: an empty basic response, and a full one describing
 * the account, its workstation, feature flags, table and API versions, the logo and add-ons. Only
 * state_id and logo_last_updated are nullable. Every other numeric field falls back to 0 when not
 * set, so an add-on or flag left unset reads the same as an explicit 0.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.AccountAuthenticate;

/// <summary>
/// Has no members, so an instance carries no data.
/// </summary>
public class AccountAuthenticateBasicResponse
{
    public AccountAuthenticateBasicResponse()
    {
    }
}

public class AccountAuthenticateResponse
{
    public int id { get; set; }
    public string name { get; set; }
    public string address { get; set; }
    public string city { get; set; }
    public long? state_id { get; set; }
    public string zip_code { get; set; }
    public long country_id { get; set; }
    public string contact_email { get; set; }
    public string registration_key { get; set; }
    public int workstation_id { get; set; }
    public int is_beta_tester { get; set; }
    public int is_rentals_active { get; set; }
    public int is_event_broadcast_active { get; set; }
    public long api_version { get; set; }
    public long global_table_version { get; set; }
    public string track_portal_web_address { get; set; }
    public DateTime? logo_last_updated { get; set; }
    public string logo_url { get; set; }
    public int renewal_scheduled { get; set; }

    public int addon_ride { get; set; }
    public int addon_rmonitor { get; set; }
    public int addon_multilooptiming { get; set; }
    public int addon_gps { get; set; }
    public int addon_sms { get; set; }
    public int addon_lorrefen { get; set; }
    public int addon_feldjson { get; set; }
    public int addon_racelight { get; set; }
    public int addon_web { get; set; }
    public int addon_raceboardweb { get; set; }

    public AccountAuthenticateResponse()
    {

    }
}
