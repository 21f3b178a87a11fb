/*
 * Runs the RaceBoard web UI as an ASP.NET Core app hosted inside the device-center process. It
 * reports running state and errors through PropertyChanged and to the IDeviceCenterManager. Start
 * builds the host with Razor Pages plus a middleware that serves embedded files, filling the
 * socket-service address into gps.js. Start then waits on a cancellation token. Shutdown cancels
 * that token, which lets Start stop and dispose the host, clear IsActive and notify the manager.
 * Setting IsActive does not change state itself but asks the manager to start or shut down this
 * module type.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.Logging;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace TorteRex.DeviceCenter.RaceBoardWeb.Module
{
    public class RaceBoardWebModuleWorker : IRaceBoardWebModule, IModule, INotifyPropertyChanged
    {
        /// <summary>
        /// This name is also passed as the source when errors are reported through OnErrorOccurred.
        /// </summary>
        private const string MODULE_NAME = "RaceBoard Web";

        // ───────────────────────────────────────────────────────────────
        // Properties
        // ───────────────────────────────────────────────────────────────
        public ModuleType ModuleType => ModuleType.RaceBoardWeb;

        private bool _isActive;
        /// <summary>
        /// The setter never writes _isActive. It calls ShutdownModule when the module is currently
        /// active and StartModule when it is not, and only Start changes the flag.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive != value)
                {
                    if (_isActive)
                    {
                        // shutdown module
                        _iDeviceCenterManager.ShutdownModule(ModuleType);
                    }
                    else if (!_isActive)
                    {
                        // start module
                        _iDeviceCenterManager.StartModule(ModuleType);
                    }
                }
            }
        }

        private int _allowedConnections;
        public int AllowedConnections
        {
            get => _allowedConnections;
            set
            {
                if (_allowedConnections != value)
                    _allowedConnections = value;
            }
        }

        public string Name => MODULE_NAME;

        private ObservableCollection<RaceBoardWebConnection> _deviceConnections;
        /// <summary>
        /// Every read builds a new collection, so adding to the returned one does not change
        /// _deviceConnections.
        /// </summary>
        public ObservableCollection<IDeviceConnection> DeviceConnections =>
            new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>());

        /// <summary>
        /// This holds the full exception text of the last host failure and is reset to null at each
        /// Start.
        /// </summary>
        private string? _errorMessage;
        public string? ErrorMessage => _errorMessage;

        private IDeviceCenterManager _iDeviceCenterManager;

        // ScoringEngine DataManager reference
        private DataManager _dataManager;

        // socket service info
        private string _serviceModuleIPAddress;
        /// <summary>
        /// This address and port are written into the "{SERVICE_IP}" and "{SERVICE_PORT}"
        /// placeholders of gps.js on each request.
        /// </summary>
        private int _serviceModulePortNumber;

        // ───────────────────────────────────────────────────────────────
        // ASP.NET Core host state
        // ───────────────────────────────────────────────────────────────
        private WebApplication? _webApplication;

        /// <summary>
        /// A new source is created on each run. Before the first run this is null, so Shutdown's
        /// cancel does nothing.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        private CancellationToken? _cancellationToken;

        private long _portNumber;
        /// <summary>
        /// The port is read only when Start builds the host, so a change takes effect at the next
        /// Start, not on a running host.
        /// </summary>
        public long PortNumber
        {
            get => _portNumber;
            set
            {
                if (_portNumber != value)
                {
                    _portNumber = value;
                    NotifyPropertyChanged(nameof(PortNumber));
                }
            }
        }

        // ───────────────────────────────────────────────────────────────
        // Ctor
        // ───────────────────────────────────────────────────────────────
        public RaceBoardWebModuleWorker(
            IDeviceCenterManager iDeviceCenterManager,
            DataManager dataManager,
            string serviceModuleIPAddress,
            int serviceModulePortNumber)
        {
            _iDeviceCenterManager = iDeviceCenterManager;
            _dataManager = dataManager;

            _deviceConnections = new ObservableCollection<RaceBoardWebConnection>();

            _serviceModuleIPAddress = serviceModuleIPAddress;
            _serviceModulePortNumber = serviceModulePortNumber;
        }

        /// <summary>
        /// Starts the Kestrel HTTP listener for RaceBoardWeb UI.
        /// </summary>
        public async void Start()
        {
            // The outer try catches failures while building the host. Such a failure is only
            // written to ErrorLog.txt and is not put into ErrorMessage.
            try
            {
                // IsActive is raised before the host is built, so bound views show the module as
                // active while it starts.
                _isActive = true;
                NotifyPropertyChanged(nameof(IsActive));

                _errorMessage = null;
                NotifyPropertyChanged(nameof(ErrorMessage));

                // Build a minimal ASP.NET Core app with Razor Pages
                var builder = WebApplication.CreateBuilder();
                // The listener binds on all IPv4 interfaces at the configured port.
                builder.WebHost.UseUrls($"http://0.0.0.0:{_portNumber}");
                builder.WebHost.SuppressStatusMessages(true);

                // Enable Razor Pages and register these assemblies so Pages can resolve
                builder.Services.AddRazorPages()
                    .AddApplicationPart(typeof(TorteRex.DeviceCenter.RaceBoardWeb.Module.Pages.IndexModel).Assembly);

                // Register the shared ScoringEngine DataManager so Pages can inject it
                builder.Services.AddSingleton<DataManager>(_dataManager);

                _webApplication = builder.Build();

                // inline middleware to serve embedded static files from WebModule/wwwroot
                _webApplication.Use(async (context, next) =>
                {
                    // A missing path value is treated as the root.
                    var requestPath = context.Request.Path.Value ?? "/";

                    // Only the local variable is rewritten, not the request. If gps.html is not
                    // embedded, next() still receives "/" and the Razor Index page can answer.
                    if (requestPath == "/")
                    {
                        // default static page
                        requestPath = "/gps.html";
                    }

                    var (stream, contentType) = EmbeddedResources.GetResource(requestPath);

                    // With no matching resource, the request passes on to Razor Pages, and
                    // anything they do not handle gets the host's 404.
                    if (stream != null)
                    {
                        // Inject socket service info into gps.js before serving
                        if (requestPath == "/js/gps.js")
                        {
                            // Disposing the reader also closes the resource stream. Every
                            // occurrence of each placeholder is replaced before the text is
                            // written.
                            using var reader = new StreamReader(stream);
                            var jsContent = await reader.ReadToEndAsync();
                            jsContent = jsContent.Replace("{SERVICE_IP}", _serviceModuleIPAddress);
                            jsContent = jsContent.Replace("{SERVICE_PORT}", _serviceModulePortNumber.ToString());
                            context.Response.ContentType = "application/javascript";
                            await context.Response.WriteAsync(jsContent);
                        }
                        else
                        {
                            context.Response.ContentType = contentType;
                            // The stream is disposed once the copy to the response body has
                            // finished.
                            await using var _ = stream;
                            await stream.CopyToAsync(context.Response.Body);
                        }
                    }
                    else
                    {
                        await next();
                    }
                });

                // Map Razor Pages endpoints
                _webApplication.MapRazorPages();

                // A fresh source is needed for each run, because a cancelled token cannot be
                // reused.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource.Token;

                // Run the web host until shutdown is requested
                try
                {
                    // StartAsync returns once the server is listening. Task.Delay(-1) then waits
                    // with no time limit until the token is cancelled. The OnlyOnCanceled
                    // continuation turns that cancellation into normal completion, so a shutdown
                    // never reaches the catch.
                    await _webApplication.StartAsync(_cancellationToken.Value);

                    // Wait until the shutdown request cancels the token
                    await Task.Delay(-1, _cancellationToken.Value)
                                       .ContinueWith(_ => { }, TaskContinuationOptions.OnlyOnCanceled);
                }
                catch (Exception ex)
                {
                    // Startup or runtime failures are stored for display and also sent to the
                    // manager.
                    _errorMessage = ex.ToString();
                    NotifyPropertyChanged(nameof(ErrorMessage));

                    _iDeviceCenterManager.OnErrorOccurred(
                        MODULE_NAME,
                        ex.ToString());
                }
                finally
                {
                    // Stop and dispose the web host
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    // Stopping gets five seconds. A failure here or in disposal is only logged, so
                    // the state reset below still runs.
                    try { await _webApplication.StopAsync(cts.Token); }
                    catch (Exception ex) { Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" RaceBoardWebModuleWorker Start StopAsync Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt"); }
                    try { await _webApplication.DisposeAsync().AsTask(); }
                    catch (Exception ex) { Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" RaceBoardWebModuleWorker Start DisposeAsync Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt"); }
                }

                // The flag is cleared only after the host has stopped, and then the manager is
                // told about the new status.
                _isActive = false;
                NotifyPropertyChanged(nameof(IsActive));
                _iDeviceCenterManager.OnStatusChanged();
            }
            catch(Exception ex)
            {
                Logger.Log( $"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" RaceBoardWebModuleWorker Start Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Raising change for DeviceConnections makes bindings read it again and receive a fresh
        /// copy.
        /// </summary>
        public void RefreshAll()
        {
            NotifyPropertyChanged(nameof(DeviceConnections));
            NotifyPropertyChanged(nameof(ErrorMessage));
        }

        /// <summary>
        /// There is no per-client state to release, so the call has no effect.
        /// </summary>
        public void Disconnect(IDeviceConnection deviceConnection)
        {
            // HTTP is stateless; nothing to do right now.
        }

        /// <summary>
        /// The manager is notified before cancelling, while IsActive is still true. The host
        /// actually stops later in Start's finally block, which notifies again.
        /// </summary>
        public async void Shutdown()
        {
            _iDeviceCenterManager.OnStatusChanged();
            _cancellationTokenSource?.Cancel();
        }

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Handlers run on the calling thread, which after an await in Start may not be the UI
        /// thread.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
