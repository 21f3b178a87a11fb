/*
 * Two request shapes for account authentication. The basic one holds only a username and password.
 * The full one adds workstation, operating system, software version, API version, UTC offset,
 * product and screen resolution details. Both are plain mutable property bags with parameterless
 * constructors, so a serializer can create and fill them.
 */
using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.AccountAuthenticate;

public class AccountAuthenticateBasicRequest
{
    public string username { get; set; }
    public string password { get; set; }

    public AccountAuthenticateBasicRequest()
    {
    }
}

public class AccountAuthenticateRequest
{
    public string username { get; set; }
    public string password { get; set; }
    public string mac_address_code { get; set; }
    public string workstation_name { get; set; }
    public string os_type { get; set; }
    public long os_major_version { get; set; }
    public long os_minor_version { get; set; }
    /// <summary>
    /// Nullable, so an unset edition stays null instead of reading as 0.
    /// </summary>
    public long? software_edition_id { get; set; }
    public string software_version { get; set; }
    public long api_version { get; set; }
    public int utc_offset { get; set; }
    public string product { get; set; }
    public string screen_resolution { get; set; }

    public AccountAuthenticateRequest()
    {

    }
}
