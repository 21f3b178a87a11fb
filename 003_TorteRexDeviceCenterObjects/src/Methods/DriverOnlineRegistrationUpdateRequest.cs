/*
 * Update request carrying a driver LID, an online registration event LID and the list of race
 * class records to send.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationUpdateRequest
    {
        public long DriverLID { get; set; }
        public long OnlineRegistrationEventLID { get; set; }
        public List<DriverOnlineRegistrationRaceClass> Classes { get; set; }
    }
}
