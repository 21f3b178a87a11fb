/*
 * An empty request type, holding no event key or any other field.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceClassesByEventRequest
{

}
