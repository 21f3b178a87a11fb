/*
 * Broadcast worker states; Broadcasting is an alias of On, so both equal 2.
 */
namespace TorteRex.Alvedor.Broadcasting.Enums;
public enum AlvedorBroadcastStatus { Off = 0, Error = 1, On = 2, Broadcasting = On, OK = 3, Disabled = 4 }
