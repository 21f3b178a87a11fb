using Newtonsoft.Json;


namespace TorteRex.CalneVo.Objects.Methods.Race.RaceView
{
    /// <summary>
    /// Request body for viewing one race; the race id is passed separately to the send call, not in
    /// this body.
    /// </summary>
    public class RaceViewRequest
    {
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }
}
