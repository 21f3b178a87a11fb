/*
 * Response holding one string, verification_key, which stays null unless set.
 */
namespace TorteRex.Cloud.Objects.Methods.AccountProductActivate;

public class AccountProductActivateResponse
{
    public string verification_key { get; set; }

    public AccountProductActivateResponse()
    {
    }
}
