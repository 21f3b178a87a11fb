/*
 * Pairs string t with an object d that takes any value.
 */
namespace TorteRex.Broadcasting.Objects.Methods;

public class JSONBroadcastObjectDataObject 
{
    public string t { get; set; }

    public object d { get; set; }
}
