namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System.Collections.ObjectModel;
    using TorteRex.DeviceCenter.Objects.Enums;

    /// <summary>
    /// Interface IModule
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// Read-only, so the type is fixed per implementation and used to pick the module in
        /// StartModule and ShutdownModule.
        /// </summary>
        ModuleType ModuleType { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; set; }

        /// <summary>
        /// Upper bound on device connections this module accepts.
        /// </summary>
        int AllowedConnections { get; set; }

        string Name { get; }

        ObservableCollection<IDeviceConnection> DeviceConnections { get; }

        /// <summary>
        /// Holds the last failure text for display.
        /// </summary>
        string ErrorMessage { get; }       

        void Start();

        /// <summary>
        /// Pushes current data to every connected device.
        /// </summary>
        void RefreshAll();

        void Disconnect(IDeviceConnection deviceConnection);

        void Shutdown();
    }
}
