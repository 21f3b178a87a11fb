/*
 * Connects SignalR clients to the shared worker in HubHelper. On connect, a record for the
 * caller's connection id is created and registered if the worker is active. Request forwards
 * packets only from registered connections, and disconnect removes the record. Each method looks
 * the connection up by Context.ConnectionId.
 */
using System;
using System.Threading.Tasks;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Module.Helpers;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.SignalR;

namespace TorteRex.DeviceCenter.Service.Module.Hubs
{
    public class InternalHub : Hub
    {
        /// <summary>
        /// Every hub construction stores its injected context here, so code outside a hub call can
        /// reach clients. It stays null until the first hub instance is created.
        /// </summary>
        public static IHubContext<InternalHub>? HubContext;

        public InternalHub(IHubContext<InternalHub> hubContext)
        {
            HubContext = hubContext;
        }

        public override Task OnConnectedAsync()
        {
            WireUpServiceDeviceConnection();

            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception? exception)
        {
            var serviceDeviceConnection = HubHelper.ServiceModuleWorker.GetServiceDeviceConnection(Context.ConnectionId);

            if (serviceDeviceConnection != null)
            {
                HubHelper.ServiceModuleWorker.RemoveServiceDeviceConnection(serviceDeviceConnection);
            }

            return base.OnDisconnectedAsync(exception);
        }

        /// <summary>
        /// Request the service or module for some functionality. MethodPacket describes the Method Name, Source of the Connection and the Payload data if any.
        /// </summary>
        /// <param name="methodPacket"></param>
        public void Request(MethodPacket methodPacket)
        {
            var serviceDeviceConnection = HubHelper.ServiceModuleWorker.GetServiceDeviceConnection(Context.ConnectionId);

            // A connection that was never registered, for example because it arrived while the
            // worker was inactive, has its requests silently dropped.
            if (serviceDeviceConnection == null)
            {
                return;
            }

            HubHelper.ServiceModuleWorker.ProcessIncomingPacket(serviceDeviceConnection, methodPacket);
        }

        private void WireUpServiceDeviceConnection()
        {
            var serviceDeviceConnection = HubHelper.ServiceModuleWorker.GetServiceDeviceConnection(Context.ConnectionId);

            if (serviceDeviceConnection == null)
            {
                // The IP address is the remote address mapped to IPv4 as text, or null when no
                // remote address is known.
                serviceDeviceConnection = new ServiceDeviceConnection
                {
                    ConnectionId = Context.ConnectionId,
                    ModuleType = ModuleType.ModuleDevice,
                    IPAddress = Context.Features.Get<IHttpConnectionFeature>().RemoteIpAddress?.MapToIPv4().ToString()
                };

                // When the worker is inactive, the new record is discarded.
                if (HubHelper.ServiceModuleWorker.IsActive)
                {
                    HubHelper.ServiceModuleWorker.AddServiceDeviceConnection(serviceDeviceConnection);
                }
            }
        }
    }
}
