/*
 * Keeps one process-wide ServiceModuleWorker in a static property, so every hub instance reaches
 * the same worker and the connections it tracks. The worker must be assigned before any hub method
 * runs.
 */
using TorteRex.DeviceCenter.Service.Module.Hubs;

namespace TorteRex.DeviceCenter.Service.Module.Helpers
{
    public static class HubHelper
    {
        private static ServiceModuleWorker _serviceModuleWorker;

        public static ServiceModuleWorker ServiceModuleWorker
        {
            get
            {
                return _serviceModuleWorker;
            }

            set
            {
                if (_serviceModuleWorker != value)
                {
                    _serviceModuleWorker = value;
                }
            }
        }
    }
}
