/*
 * Carries an error's numeric code and message, and is nested in several reply types.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudError
    {
        public int code { get; set; }
        public string message { get; set; }

    }
}
