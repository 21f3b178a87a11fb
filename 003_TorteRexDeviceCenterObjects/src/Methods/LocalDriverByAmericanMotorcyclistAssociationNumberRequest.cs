/*
 * A request holding one association number string, which starts empty rather than null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverByAmericanMotorcyclistAssociationNumberRequest
{
    public string AmericanMotorcyclistAssociationNumber { get; set; } = "";
}
