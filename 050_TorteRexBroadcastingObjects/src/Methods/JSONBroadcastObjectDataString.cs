/*
 * Twin of JSONBroadcastObjectDataObject with d typed string, not object.
 */
namespace TorteRex.Broadcasting.Objects.Methods;

public class JSONBroadcastObjectDataString
{
    public string t { get; set; }

    public string d { get; set; }
}
