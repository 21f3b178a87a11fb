/*
 * Holds a list of modules, runs each one's Start on its own long-running task, and stops them
 * again, while raising events for status, connections, refresh, logging and errors. Start blocks
 * its caller on an auto-reset event until Shutdown clears the active flag and signals it.
 * StartModules and ShutdownModules walk the module list and hand each module type to StartModule
 * or ShutdownModule, which share the task dictionary keyed by that type. Lookups by type take the
 * first matching module, so with two modules of one type only the first is ever started or
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.EventArguments;
using Logger = TorteRex.Logging.Logger;

namespace TorteRex.DeviceCenter.Manager
{
    // The Container Object used for Manager and GUI communications.
    public class DeviceCenterManager : IDeviceCenterManager
    {
        /// <summary>
        /// Set by Start and cleared by Shutdown; while it is true, Start keeps waiting and
        /// LoadModule refuses new modules.
        /// </summary>
        bool _isActive;
        bool _isModulesStarted;
        /// <summary>
        /// At most one task per module type; an entry is added when the module starts and removed
        /// once it has fully stopped.
        /// </summary>
        Dictionary<ModuleType, Task> _moduleTasks;
        ObservableCollection<IModule> _modules;
        /// <summary>
        /// Created unsignalled so Start blocks until Shutdown calls Set.
        /// </summary>
        AutoResetEvent _waitForShutdownAutoResetEvent;

        // Getters
        public bool IsActive { get { return _isActive; } }
        public bool IsModulesStarted { get { return _isModulesStarted; } }
        public Dictionary<ModuleType, Task> ModuleTasks { get { return _moduleTasks; } }
        public ObservableCollection<IModule> Modules { get { return _modules; } }

        // Items
        public IServiceModule ServiceModule { get { return _modules.OfType<IServiceModule>().FirstOrDefault(); } }
        public IRIDEModule RIDEModule { get { return _modules.OfType<IRIDEModule>().FirstOrDefault(); } }
        public IRMonitorModule RMonitorModule { get { return _modules.OfType<IRMonitorModule>().FirstOrDefault(); } }
        public IMultiLoopTimingModule MultiLoopTimingModule { get { return _modules.OfType<IMultiLoopTimingModule>().FirstOrDefault(); } }
        public ILorreFenModule LorreFenModule { get { return _modules.OfType<ILorreFenModule>().FirstOrDefault(); } }
        public IRaceLightModule RaceLightModule { get { return _modules.OfType<IRaceLightModule>().FirstOrDefault(); } }
        public IWebModule WebModule { get { return _modules.OfType<IWebModule>().FirstOrDefault(); } }
        public IRaceBoardWebModule RaceBoardWebModule { get { return _modules.OfType<IRaceBoardWebModule>().FirstOrDefault(); } }
        /// <summary>
        /// A new collection is built on every read, so it is a snapshot: adding to it changes no
        /// module, and it raises no notifications when a module's connections change later.
        /// </summary>
        public ObservableCollection<IDeviceConnection> DeviceConnections { get { return new ObservableCollection<IDeviceConnection>(_modules.SelectMany(x => x.DeviceConnections)); } }

        // Events
        public event EventHandler StatusChanged;
        public event EventHandler ConnectionsChanged;
        public event EventHandler RefreshRequested;
        public event EventHandler LoggingRequest;
        public event EventHandler ErrorOccurred;

        // Construction
        public DeviceCenterManager()
        {
            _moduleTasks = new Dictionary<ModuleType, Task>();
            _modules = new ObservableCollection<IModule>();
            _waitForShutdownAutoResetEvent = new AutoResetEvent(false);
        }

        // Methods
        public void LoadModule(IModule module)
        {
            // Null modules, and any module loaded while the manager is active or its modules are
            // started, are dropped without error.
            if (module == null)
            {
                return;
            }
            if (_isActive)
            {
                return;
            }
            if (_isModulesStarted)
            {
                return;
            }
            _modules.Add(module);
        }

        public void Start()
        {
            _isActive = true;
            _isModulesStarted = false;
            while (_isActive)
            {
                // An AutoResetEvent releases one waiter and resets, so the loop re-checks the flag
                // after each wake.
                _waitForShutdownAutoResetEvent.WaitOne();
                if (!_isActive)
                {
                    return;
                }
            }
        }

        public void StartModules()
        {
            if (_isModulesStarted)
            {
                return;
            }
            try
            {
                // The flag is set before anything starts, so a repeated call returns early even
                // while this one is still running.
                _isModulesStarted = true;
                this.OnStatusChanged();
                foreach (IModule module in _modules)
                {
                    StartModule(module.ModuleType);
                }
            }
            catch
            {
                // StartModule catches its own errors, so this handles failures outside it, such as
                // a StatusChanged handler throwing, by stopping whatever did start.
                ShutdownModules();
            }
        }

        public void StartModule(ModuleType moduleType)
        {
            try
            {
                IModule module = _modules.Where(x => x.ModuleType == moduleType).FirstOrDefault();
                if (module == null)
                {
                    return;
                }

                _moduleTasks.TryGetValue(module.ModuleType, out Task moduleTask);
                // With no entry, moduleTask is null and the null-conditional yields null, which is
                // not false, so a new task starts; only a task that exists and is still running
                // blocks a restart.
                if (moduleTask?.IsCompleted == false)
                {
                    return;
                }

                // LongRunning asks the default scheduler for a dedicated thread, so a Start that
                // does not return quickly does not hold a pool thread; exceptions it throws stay
                // in the task and do not reach the catch below.
                Task task = Task.Factory.StartNew(() =>
                {
                    module.Start();
                }, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                _moduleTasks[module.ModuleType] = task;
            }
            catch (Exception ex)
            {
                // Appends a line to ErrorLog.txt made of a bracketed timestamp with milliseconds
                // and then the exception text.
                Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "DeviceCenterManager StartModule Error:" + ex.ToString()), "ErrorLog.txt");
            }
        }

        public void Disconnect(IDeviceConnection deviceConnection)
        {
            foreach (IModule module in _modules)
            {
                // Every module receives the connection, whichever module owns it.
                module.Disconnect(deviceConnection);
            }
        }

        public void ShutdownModules()
        {
            foreach (IModule module in _modules)
            {
                ShutdownModule(module.ModuleType);
            }
            // Cleared even if single shutdowns failed, because ShutdownModule logs and swallows
            // its errors.
            _isModulesStarted = false;
            OnStatusChanged();
        }

        public void ShutdownModule(ModuleType moduleType)
        {
            try
            {
                IModule module = _modules.Where(x => x.ModuleType == moduleType).FirstOrDefault();
                if (module == null)
                {
                    return;
                }

                _moduleTasks.TryGetValue(module.ModuleType, out Task moduleTask);
                // A module that never got a task has nothing to stop.
                if (moduleTask == null)
                {
                    return;
                }

                module.Shutdown();
                // Polls every 100 ms, first until the module reports inactive, then until its task
                // ends; there is no timeout, so the caller waits as long as the module keeps
                // running.
                while (module.IsActive)
                {
                    System.Threading.Thread.Sleep(100);
                }
                while (!moduleTask.IsCompleted)
                {
                    System.Threading.Thread.Sleep(100);
                }
                moduleTask.Dispose();
                // Removing the entry lets StartModule start this type again.
                _moduleTasks.Remove(moduleType);
            }
            catch (Exception ex)
            {
                TorteRex.Logging.Logger.Log(String.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), " DeviceCenterManager ShutdownModule Error:" + ex.ToString()), "ErrorLog.txt");
            }
        }

        public void Shutdown()
        {
            // The flag is cleared before the event is set, so when Start wakes it sees false and
            // returns.
            _isActive = false;
            ShutdownModules();
            _waitForShutdownAutoResetEvent.Set();
        }

        public void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                // Every event here is raised with a null sender.
                StatusChanged(null, EventArgs.Empty);
            }
        }

        public void OnConnectionsChanged()
        {
            if (ConnectionsChanged != null)
            {
                ConnectionsChanged(null, EventArgs.Empty);
            }
        }

        public void OnRefreshRequested(IDeviceConnection deviceConnection)
        {
            if (RefreshRequested != null)
            {
                RefreshRequested(null, EventArgs.Empty);
            }
        }

        public void OnLoggingRequest(string moduleName, string logEntry)
        {
            // The subclass travels as plain EventArgs, so handlers must cast it to read the module
            // name and entry.
            DeviceCenterLoggingEventArgs deviceCenterLoggingEventArgs = new DeviceCenterLoggingEventArgs();
            deviceCenterLoggingEventArgs.ModuleName = moduleName;
            deviceCenterLoggingEventArgs.LogEntry = logEntry;
            if (LoggingRequest != null)
            {
                LoggingRequest(null, deviceCenterLoggingEventArgs);
            }
        }

        public void OnErrorOccurred(string moduleName, string error)
        {
            // As with logging, handlers cast the arguments to read the module name and error text.
            DeviceCenterErrorEventArgs deviceCenterErrorEventArgs = new DeviceCenterErrorEventArgs();
            deviceCenterErrorEventArgs.ModuleName = moduleName;
            deviceCenterErrorEventArgs.Error = error;
            if (ErrorOccurred != null)
            {
                ErrorOccurred(null, deviceCenterErrorEventArgs);
            }
        }
    }
}
