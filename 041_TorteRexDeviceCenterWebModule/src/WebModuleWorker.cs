/*
 * Hosts an ASP.NET Core WebApplication as one module of the device center. Start binds it to the
 * configured port and installs middleware that serves files embedded through EmbeddedResources. It
 * then waits until Shutdown cancels the shared CancellationTokenSource, after which it stops and
 * disposes the server. The gps.js script is rewritten on every request so the page gets the
 * service module address and port passed to the constructor. IsActive changes only inside Start;
 * setting it only asks the manager to start or shut down the module. PortNumber is read once, when
 * the URL is bound.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.Logging;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;

namespace TorteRex.DeviceCenter.Web.Module
{
    public class WebModuleWorker : IWebModule, INotifyPropertyChanged
    {
        #region Constants
        private const string MODULE_NAME = "Web";
        #endregion Constants

        #region Private Fields
        private int _allowedConnections;
        private bool _isActive;
        private ObservableCollection<WebConnection> _deviceConnections;
        private string _errorMessage;
        private IDeviceCenterManager _iDeviceCenterManager;
        private long _portNumber;
        private string _serviceModuleIPAddress;
        private int _serviceModulePortNumber;
        private WebApplication? _webApplication;
        /// <summary>
        /// Start creates this source and Shutdown cancels it; its token drives both StartAsync and
        /// the wait that keeps Start running.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        private CancellationToken? _cancellationToken;
        #endregion Private Fields

        #region Public Properties

        public ModuleType ModuleType => ModuleType.Web;

        #endregion Public Properties

        #region MVVM Properties

        public bool IsActive
        {
            get { return _isActive; }
            // The setter never writes _isActive; it only calls the manager's ShutdownModule or
            // StartModule, depending on the current state.
            set
            {
                if (_isActive != value)
                {
                    if (_isActive)
                    {
                        _iDeviceCenterManager.ShutdownModule(ModuleType);
                    }
                    else
                    {
                        if (!_isActive)
                        {
                            _iDeviceCenterManager.StartModule(ModuleType);
                        }
                    }
                }
            }
        }

        public int AllowedConnections
        {
            get => _allowedConnections;
            set
            {
                if (_allowedConnections != value)
                {
                    _allowedConnections = value;
                }
            }
        }

        public string Name => MODULE_NAME;

        /// <summary>
        /// Each read builds a new collection, so edits to the returned collection never reach
        /// _deviceConnections. Bindings pick up a fresh copy after DeviceConnections is notified,
        /// as RefreshAll does.
        /// </summary>
        public ObservableCollection<IDeviceConnection> DeviceConnections => new ObservableCollection<IDeviceConnection>(_deviceConnections.Cast<IDeviceConnection>());

        public string ErrorMessage => _errorMessage;

        public long PortNumber
        {
            get { return _portNumber; }
            set
            {
                if(_portNumber != value)
                {
                    _portNumber = value;
                    NotifyPropertyChanged("PortNumber");
                }
            }
        }
        #endregion MVVM Properties

        #region Constructors

        /// <summary>
        /// _portNumber stays 0 and _errorMessage stays null until they are set.
        /// </summary>
        public WebModuleWorker(IDeviceCenterManager iDeviceCenterManager, string serviceModuleIPAddress, int serviceModulePortNumber)
        {
            _iDeviceCenterManager = iDeviceCenterManager;
            _deviceConnections = new ObservableCollection<WebConnection>();
            _serviceModuleIPAddress = serviceModuleIPAddress;
            _serviceModulePortNumber = serviceModulePortNumber;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// async void means the caller gets no task. Progress and failure show only through
        /// IsActive, ErrorMessage, the manager callbacks, and the outer catch that logs to
        /// ErrorLog.txt.
        /// </summary>
        public async void Start()
        {
            try
            {
                // Set before the server is built; it is reset to false near the end, after the
                // server has been stopped and disposed.
                _isActive = true;
                NotifyPropertyChanged("IsActive");
                var builder = WebApplication.CreateBuilder();

                builder.WebHost.UseUrls($"http://0.0.0.0:{_portNumber}");
                builder.WebHost.SuppressStatusMessages(true);
                _webApplication = builder.Build();

                // 모든 URL을 embedded resources에서 서빙
                _webApplication.Use(async (context, next) =>
                {
                    var path = context.Request.Path.Value ?? "/";
                    // The root path serves the same page as /gps.html.
                    if (path == "/") path = "/gps.html";

                    var resource = TorteRex.DeviceCenter.Web.Module.EmbeddedResources.GetResource(path);

                    if (resource.Stream != null)
                    {
                        // Only this script is read in full as text, with its {SERVICE_IP} and
                        // {SERVICE_PORT} tokens replaced. For example, port 5000 is written as
                        // "5000". The StreamReader disposes the resource stream.
                        if (path == "/js/gps.js")
                        {
                            using var reader = new StreamReader(resource.Stream);
                            string content = await reader.ReadToEndAsync();
                            content = content.Replace("{SERVICE_IP}", _serviceModuleIPAddress);
                            content = content.Replace("{SERVICE_PORT}", _serviceModulePortNumber.ToString());

                            context.Response.ContentType = "application/javascript";
                            await context.Response.WriteAsync(content);
                        }
                        else
                        {
                            context.Response.ContentType = resource.ContentType;
                            // Disposes the manifest stream once it has been copied to the response
                            // body.
                            using (resource.Stream)
                            {
                                await resource.Stream.CopyToAsync(context.Response.Body);
                            }
                            return;
                        }
                    }
                    else
                    {
                        // No embedded file matched, so the request goes on down the pipeline; with
                        // nothing else registered, it ends as a 404.
                        await next();
                    }
                });
                // Shutdown cancels this source, which ends the wait below.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource!.Token;

                try
                {
                    // StartAsync returns once the server is listening. The ContinueWith on the
                    // infinite delay turns cancellation into a normal completion, so Shutdown does
                    // not land in the catch.
                    await _webApplication.StartAsync(_cancellationToken!.Value);

                    // Shutdown이 호출되어 토큰이 취소될 때까지 대기
                    await Task.Delay(Timeout.Infinite, _cancellationToken!.Value)
                              .ContinueWith(t => { }, TaskContinuationOptions.OnlyOnCanceled);
                }
                catch (Exception ex)
                {
                    // A start failure, such as a failed bind, is stored for ErrorMessage and
                    // forwarded to the manager under the module name.
                    _errorMessage = ex.ToString();
                    NotifyPropertyChanged("ErrorMessage");
                    _iDeviceCenterManager.OnErrorOccurred(MODULE_NAME, ex.ToString());
                }
                finally
                {
                    // A graceful stop gets at most five seconds. Stop and dispose failures are
                    // caught separately, so a failed stop still lets dispose run.
                    using (var stopCts = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                    {
                        try { await _webApplication.StopAsync(stopCts.Token); }
                        catch (Exception ex)
                        {
                            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" WebModuleWorker Start StopAsync Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt");
                        }
                        try { await _webApplication.DisposeAsync(); }
                        catch (Exception ex)
                        {
                            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" WebModuleWorker Start DisposeAsync Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt");
                        }
                    }
                }
                // Reached whether the server ran until Shutdown or failed to start, because both
                // paths go through the finally block.
                _isActive = false;
                NotifyPropertyChanged("IsActive");
                _iDeviceCenterManager.OnStatusChanged();
            }
            catch (Exception ex)
            {
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {" WebModuleWorker Start Error:" + ex.ToString()}{Environment.NewLine}", "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Raises change events only; DeviceConnections rebuilds its copy when a binding next reads
        /// it.
        /// </summary>
        public void RefreshAll()
        {
            NotifyPropertyChanged("DeviceConnections");
            NotifyPropertyChanged("ErrorMessage");
        }

        public void Disconnect(IDeviceConnection deviceConnection)
        {
        }

        /// <summary>
        /// Notifies the manager first, then cancels the token that Start is waiting on, and Start
        /// then stops the server. Before Start has created the source, only the notification
        /// happens.
        /// </summary>
        public async void Shutdown()
        {
            _iDeviceCenterManager.OnStatusChanged();
            _cancellationTokenSource?.Cancel();
        }

        #endregion Public Methods

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged
    }
}
