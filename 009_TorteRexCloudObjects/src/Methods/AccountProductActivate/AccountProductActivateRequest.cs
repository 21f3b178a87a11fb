/*
 * Request with a product id, a unique product key and an activation code; all are settable, and
 * the strings stay null until assigned.
 */
using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.AccountProductActivate;

public class AccountProductActivateRequest
{
    public int product_id { get; set; }
    public string unique_product_key { get; set; }
    public string activation_code { get; set; }

    public AccountProductActivateRequest()
    {
    }
}
