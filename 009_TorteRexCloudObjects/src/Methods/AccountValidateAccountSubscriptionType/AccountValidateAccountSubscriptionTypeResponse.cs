/*
 * Response for a subscription type check. It holds an optional single-character type, a nullable
 * flag for each add-on, a force_close value and a message.
 */
namespace TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType;

public class AccountValidateAccountSubscriptionTypeResponse
{
    /// <summary>
    /// A char? value, so a missing type stays null rather than becoming the null character.
    /// </summary>
    public char? subscription_type { get; set; }
    public int? addon_ride { get; set; }
    public int? addon_rmonitor { get; set; }
    public int? addon_multilooptiming { get; set; }
    public int? addon_gps { get; set; }
    public int? addon_sms { get; set; }
    public int? addon_lorrefen { get; set; }
    public int? addon_feldjson { get; set; }
    public int? addon_racelight { get; set; }
    public int? addon_web { get; set; }
    public int? addon_raceboardweb { get; set; }
    /// <summary>
    /// Not nullable, unlike the fields above, so an unset value reads as 0.
    /// </summary>
    public long force_close { get; set; }
    public string message { get; set; }

    public AccountValidateAccountSubscriptionTypeResponse()
    {
    }
}
