/*
 * Response for a driver's online registration: an online registration event LID plus three lists,
 * of contingency programs, global manufacturers and race classes. Each list has no initializer, so
 * it is null unless the sender fills it.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationResponse : MethodResponseBase
    {
        public long OnlineRegistrationEventLID { get; set; }
        public List<DriverOnlineRegistrationContingencyProgram> ContingencyPrograms { get; set; }
        public List<DriverOnlineRegistrationGlobalManufacturer> GlobalManufacturers { get; set; }
        public List<DriverOnlineRegistrationRaceClass> Classes { get; set; }
    }
}
