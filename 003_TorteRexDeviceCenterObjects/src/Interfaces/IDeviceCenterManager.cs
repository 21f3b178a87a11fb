namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using TorteRex.DeviceCenter.Objects.Enums;    

    /// <summary>
    /// Interface IDeviceCenterManager
    /// </summary>
    public interface IDeviceCenterManager
    {
        /// <summary>
        /// All manager events use plain EventHandler, so data such as the module name travels in
        /// the arguments built by the On* methods below.
        /// </summary>
        event EventHandler StatusChanged;

        event EventHandler ConnectionsChanged;

        event EventHandler RefreshRequested;

        event EventHandler LoggingRequest;

        event EventHandler ErrorOccurred;

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; }

        /// <summary>
        /// Gets a value indicating whether the modules are started.
        /// </summary>
        /// <value><c>true</c> if the modules are started; otherwise, <c>false</c>.</value>
        bool IsModulesStarted { get; }

        /// <summary>
        /// Gets the modules.
        /// </summary>
        /// <value>The modules.</value>
        ObservableCollection<TorteRex.DeviceCenter.Objects.Interfaces.IModule> Modules { get; }

        /// <summary>
        /// Gets the service module.
        /// </summary>
        /// <value>The service module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IServiceModule ServiceModule { get; }

        /// <summary>
        /// Gets the RIDE module.
        /// </summary>
        /// <value>The RIDE module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IRIDEModule RIDEModule { get; }

        /// <summary>
        /// Gets the R-Monitor module.
        /// </summary>
        /// <value>The R-Monitor module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IRMonitorModule RMonitorModule { get; }

        /// <summary>
        /// Gets the multi loop timing module.
        /// </summary>
        /// <value>The multi loop timing module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IMultiLoopTimingModule MultiLoopTimingModule { get; }

        /// <summary>
        /// Gets the torterex json module.
        /// </summary>
        /// <value>The torterex json module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.ILorreFenModule LorreFenModule { get; }

        /// <summary>
        /// Gets the race light module.
        /// </summary>
        /// <value>The race light module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IRaceLightModule RaceLightModule { get; }

        /// <summary>
        /// Gets the web module.
        /// </summary>
        /// <value>The web module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IWebModule WebModule { get; }

        /// <summary>
        /// Gets the race board web module.
        /// </summary>
        /// <value>The race board web module.</value>
        TorteRex.DeviceCenter.Objects.Interfaces.IRaceBoardWebModule RaceBoardWebModule { get; }

        /// <summary>
        /// Gets the device connections.
        /// </summary>
        ObservableCollection<TorteRex.DeviceCenter.Objects.Interfaces.IDeviceConnection> DeviceConnections { get; }

        /// <summary>
        /// The On* methods are public so modules can raise manager events on its behalf.
        /// </summary>
        void OnStatusChanged();

        void OnConnectionsChanged();

        /// <summary>
        /// Identifies which connection needs refreshed data.
        /// </summary>
        void OnRefreshRequested(TorteRex.DeviceCenter.Objects.Interfaces.IDeviceConnection deviceConnection);

        /// <summary>
        /// Lets a module route a log line through the manager, tagged with its name.
        /// </summary>
        void OnLoggingRequest(string moduleName, string logEntry);

        /// <summary>
        /// Reports a module error to the manager under the module's name.
        /// </summary>
        void OnErrorOccurred(string moduleName, string error);

        /// <summary>
        /// Adds a module to Modules; expected before StartModules so it is included.
        /// </summary>
        void LoadModule(TorteRex.DeviceCenter.Objects.Interfaces.IModule module);

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Starts the modules.
        /// </summary>
        void StartModules();

        /// <summary>
        /// Starts only the module of the given type rather than all of them.
        /// </summary>
        void StartModule(ModuleType moduleType);

        /// <summary>
        /// Disconnects the specified device connection.
        /// </summary>
        /// <param name="deviceConnection">The device connection.</param>
        void Disconnect(IDeviceConnection deviceConnection);

        /// <summary>
        /// Shutdowns the modules.
        /// </summary>
        void ShutdownModules();

        /// <summary>
        /// Counterpart to StartModule for a single module type.
        /// </summary>
        void ShutdownModule(ModuleType moduleType);

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        void Shutdown();
    }
}
