/*
 * Carries only the key pair; the race id and the start round go to SendGetAdditionalRoundsRequest
 * as separate arguments.
 */
using Newtonsoft.Json;


namespace TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds
{
    public class GetAdditionalRoundsRequest
    {
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }
}
