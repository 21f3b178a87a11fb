/*
 * The request sends a file name, the file contents as a string and a clear_cache flag. The
 * response defines no fields.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudPushFileToS3Request
    {
        public string file_name { get; set; }

        public string file_contents { get; set; }

        public bool clear_cache { get; set; }
    }

    public class CloudPushFileToS3Response
    {

    }
}
