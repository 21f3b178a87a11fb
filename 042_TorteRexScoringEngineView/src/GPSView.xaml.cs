/*
 * Hosts two WebView2 maps, a live map and a replay map, which show pages served from resources
 * embedded in the view-model assembly and pass user clicks to a shared GPSViewModel. On the first
 * Loaded event both controls are initialized in turn against one shared browser environment.
 * Message, navigation and process-failure handlers are then wired, and both controls are handed to
 * the view model. Requests to the map host are answered from manifest resources rather than the
 * network. Lifecycle calls are forwarded to the view model, and NavigateTo forces the maps to lay
 * out again once loading has begun.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.View
{
    /// <summary>
    /// Interaction logic for GPSView.xaml
    /// </summary>
    public partial class GPSView : System.Windows.Controls.Page, IScoringEngineView, IScoringEnginePersistentView
    {
        /// <summary>
        /// The first InitAsync call creates this environment. Both map controls then reuse it, and
        /// OnMapResourceRequested uses it to build responses.
        /// </summary>
        private Microsoft.Web.WebView2.Core.CoreWebView2Environment _coreWebView2Environment;

        /// <summary>
        /// The host that the request filter intercepts; every URL under it is answered locally by
        /// OnMapResourceRequested.
        /// </summary>
        private const string MapHost = "gpsmap.example";
        /// <summary>
        /// A request path is appended to this prefix, with slashes turned into dots, to form a
        /// manifest resource name.
        /// </summary>
        private const string MapResourcePrefix =
            "TorteRex.ScoringEngine.ViewModel.ViewModels.GPS.";
        /// <summary>
        /// Lazy delays the load until the first map request reads Value, and the assembly is then
        /// loaded only once.
        /// </summary>
        private static readonly Lazy<Assembly> _mapAssembly =
            new(() => Assembly.Load(
                "TorteRex.ScoringEngine.ViewModel"));
        private GPSViewModel _gpsViewModel;
        public GPSViewModel GPSViewModel => _gpsViewModel;
        /// <summary>
        /// Set at the start of the first Loaded event. It makes later Loaded events return early
        /// and lets NavigateTo know the map controls may be laid out.
        /// </summary>
        private bool _isLoaded;

        public GPSView()
        {
            InitializeComponent();

            _gpsViewModel = new GPSViewModel();
            DataContext = _gpsViewModel;

            _isLoaded = false;

            Loaded += GPSView_Loaded;
        }

        public void NavigateTo(object viewNavigationOptions)
        {
            _gpsViewModel.NavigateTo(viewNavigationOptions);

            // Before the first Loaded event, the measure and arrange pass is skipped. After that,
            // both maps are laid out again at their current size each time the page is shown.
            if (_isLoaded)
            {
                ForceRenderUI(_liveMap);
                ForceRenderUI(_replayMap);
            }
        }

        public void RefreshTo()
        {
            _gpsViewModel.RefreshTo();
        }

        public void NavigateAway()
        {
            _gpsViewModel.NavigateAway();
        }

        /// <summary>
        /// Close comes from IScoringEnginePersistentView and only forwards to the view model.
        /// </summary>
        public void Close()
        {
            _gpsViewModel.Close();
        }

        /// <summary>
        /// Prepares one map control. It creates the shared environment on first use, lays out the
        /// control, waits for the control's core, registers the resource interception, and
        /// navigates to the map page. It is called for the live map and then the replay map, so the
        /// second call reuses the environment.
        /// </summary>
        private async Task InitAsync(WebView2CompositionControl webView2)
        {
            // Only the first call gets here. The user data folder goes under local application
            // data, with a folder in the temp path as the fallback.
            if (_coreWebView2Environment == null)
            {
                var preferred = Path.Combine(
                    Environment.GetFolderPath(
                                Environment.SpecialFolder.LocalApplicationData),
                    "TorteRex.ScoringEngine",
                    "GPSMapWebView2");

                var fallback = Path.Combine(Path.GetTempPath(), "GPSMapWebView2");

                try
                {
                    // The probe write makes an unwritable folder fail here with
                    // UnauthorizedAccessException, so the catch can switch to the temp folder
                    // before the environment is created.
                    EnsureWritable(preferred);

                    // A null browser folder lets WebView2 use the installed runtime. The second
                    // argument sets the user data folder.
                    _coreWebView2Environment =
                        await Microsoft.Web.WebView2.Core.CoreWebView2Environment
                        .CreateAsync(null , preferred, null);
                }
                catch (UnauthorizedAccessException)
                {
                    // folder exists but we can't write there - use temp
                    EnsureWritable(fallback);
                    _coreWebView2Environment =
                        await Microsoft.Web.WebView2.Core.CoreWebView2Environment
                        .CreateAsync(null , fallback, null);
                }
            }

            // Measures and arranges the control at its own size, or at its parent's size, before
            // its core is created.
            ForceRenderUI(webView2);

            // This control's core is created inside the shared environment.
            await webView2.EnsureCoreWebView2Async(_coreWebView2Environment);

            var coreWebView2 = webView2.CoreWebView2;

            // Serve map assets from TorteRex.ScoringEngine.ViewModel.dll at
            // https://{MapHost}/* - no network involved.
            coreWebView2.AddWebResourceRequestedFilter(
                $"https://{MapHost}/*" ,
                CoreWebView2WebResourceContext.All);
            // Removing the handler first leaves it attached once to this core, even if InitAsync
            // runs again for the same control.
            coreWebView2.WebResourceRequested -= OnMapResourceRequested;
            coreWebView2.WebResourceRequested += OnMapResourceRequested;

            // GPSMap.html loads through the interception above. Any relative asset URLs in it
            // resolve to the same host and are served from resources too.
            coreWebView2.Navigate($"https://{MapHost}/GPSMap.html");
        }

        /// <summary>
        /// Maps a request URL to an embedded resource. For example, /js/map.js is unescaped and
        /// trimmed to js/map.js, which becomes the resource name
        /// TorteRex.ScoringEngine.ViewModel.ViewModels.GPS.js.map.js. Escapes such as %20 are
        /// decoded before the lookup.
        /// </summary>
        private void OnMapResourceRequested(
            object sender ,
            CoreWebView2WebResourceRequestedEventArgs e)
        {
            var requested = System.Uri.UnescapeDataString(
                new System.Uri(e.Request.Uri).AbsolutePath)
                    .TrimStart('/');
            var resourceName =
                MapResourcePrefix + requested.Replace('/' , '.');

            var stream =
                _mapAssembly.Value.GetManifestResourceStream(resourceName);

            // If no resource has that name, the response is a 404 with no body.
            if (stream == null)
            {
                e.Response = _coreWebView2Environment.CreateWebResourceResponse(
                    null , 404 , "Not Found" , "");
                return;
            }

            // The Content-Type comes from the file extension. no-store tells the browser not to
            // keep a copy, so each later request comes back to this handler.
            var headers = "Content-Type: " + GetMapContentType(requested) +
                          "\r\nCache-Control: no-store";
            e.Response = _coreWebView2Environment.CreateWebResourceResponse(
                stream , 200 , "OK" , headers);
        }

        /// <summary>
        /// Matches on the lower-cased extension, so MAP.JS and map.js both give text/javascript.
        /// Any unlisted or missing extension gets application/octet-stream.
        /// </summary>
        private static string GetMapContentType(string path)
        {
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {

                case ".html":
                case ".htm":
                    return "text/html; charset=utf-8";
                case ".mjs":
                case ".js":
                    return "text/javascript; charset=utf-8";
                case ".css":
                    return "text/css; charset=utf-8";
                case ".json":
                    return "application/json; charset=utf-8";
                case ".svg":
                    return "image/svg+xml";
                case ".png":
                    return "image/png";
                case ".jpeg":
                case ".jpg":
                    return "image/jpeg";
                case ".ico":
                    return "image/x-icon";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// Forces a layout pass. An explicit Width or Height wins, otherwise the actual size is
        /// used. If either value is zero or less, both come from the parent Grid. Example: Width is
        /// NaN and ActualWidth is 0, so the Grid's actual width and height are used.
        /// </summary>
        private void ForceRenderUI(WebView2CompositionControl webView2)
        {
            var parent = System.Windows.Media.VisualTreeHelper.GetParent(webView2) as System.Windows.Controls.Grid;

            var w = double.IsNaN(webView2.Width) ? webView2.ActualWidth : webView2.Width;
            var h = double.IsNaN(webView2.Height) ? webView2.ActualHeight : webView2.Height;

            if (w <= 0 || h <= 0)
            {
                w = parent.ActualWidth;
                h = parent.ActualHeight;
            }

            webView2.Measure(new System.Windows.Size(w , h));
            webView2.Arrange(new System.Windows.Rect(0 , 0 , w , h));
        }

        /// <summary>
        /// Creates the folder if needed, then writes and deletes a probe file. Any failure is
        /// thrown by the file calls, which lets InitAsync choose a folder.
        /// </summary>
        private static void EnsureWritable(string folder)
        {
            System.IO.Directory.CreateDirectory(folder);

            var probe = System.IO.Path.Combine(
                folder , ".__write_test");
            System.IO.File.WriteAllText(
                probe ,
                System.DateTime.UtcNow.ToString("o"));
            System.IO.File.Delete(probe);
        }

        private async void GPSView_Loaded(object sender , RoutedEventArgs e)
        {
            if (_isLoaded)
            {
                return;
            }

            // This is set before the awaits, so a Loaded event raised while setup is still pending
            // returns early instead of starting a second setup.
            _isLoaded = true;

            // The maps are initialized one after the other. The replay map's call relies on the
            // environment created for the live map.
            await InitAsync(_liveMap);
            await InitAsync(_replayMap);

            // A null version string is shown as empty text.
            _webView2Version.Text = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString() ?? "";

            // Handlers are attached only after both InitAsync calls, because CoreWebView2 exists
            // only once EnsureCoreWebView2Async has completed.
            _liveMap.CoreWebView2.WebMessageReceived += LiveMap_CoreWebView2_WebMessageReceived;
            _liveMap.CoreWebView2.NavigationCompleted += LiveMap_CoreWebView2_NavigationCompleted;
            _liveMap.CoreWebView2.ProcessFailed += LiveMap_CoreWebView2_ProcessFailed;

            _replayMap.CoreWebView2.WebMessageReceived += ReplayMap_CoreWebView2_WebMessageReceived;
            _replayMap.CoreWebView2.NavigationCompleted += ReplayMap_CoreWebView2_NavigationCompleted;
            _replayMap.CoreWebView2.ProcessFailed += ReplayMap_CoreWebView2_ProcessFailed;

            // The view model receives the controls last, after both cores exist and the handlers
            // are attached.
            _gpsViewModel.AttachWebView2AndLoadGPSObjects(_liveMap, _replayMap);
        }

        /// <summary>
        /// Live map messages are JSON objects with an action field. Each known action reads its own
        /// properties and calls the matching view-model method. A message with no action or an
        /// unknown action is ignored, while a missing or wrongly typed property makes GetProperty
        /// or GetInt32 throw.
        /// </summary>
        private void LiveMap_CoreWebView2_WebMessageReceived(
            object sender ,
            CoreWebView2WebMessageReceivedEventArgs e)
        {
            var doc = JsonDocument.Parse(e.WebMessageAsJson);

            if (doc.RootElement.TryGetProperty("action" , out var actionElement))
            {
                var action = actionElement.GetString();

                if (action == "click")
                {
                    // A click action carries lat and lng as numbers, which are passed on as
                    // doubles.
                    double lat = doc.RootElement.GetProperty("lat").GetDouble();
                    double lng = doc.RootElement.GetProperty("lng").GetDouble();
                    _gpsViewModel.OnLiveGPSMapWebView2Clicked(lat , lng);
                }
                else if (action == "gpsCourseClick")
                {
                    // Course and timeline actions identify the item by lid. The device action uses
                    // id, and object and vehicle actions use transponderNumber.
                    var LID = doc.RootElement.GetProperty("lid").GetInt32();
                    _gpsViewModel.OnLiveGPSCourseClicked(LID);
                }
                else if (action == "gpsTimelineClick")
                {
                    var LID = doc.RootElement.GetProperty("lid").GetInt32();
                    _gpsViewModel.OnLiveGPSTimelineClicked(LID);
                }
                else if (action == "gpsDeviceClick")
                {
                    var ID = doc.RootElement.GetProperty("id").GetInt32();
                    _gpsViewModel.OnLiveGPSDeviceClicked(ID);
                }
                else if (action == "gpsObjectClick")
                {
                    var transponderNumber = doc.RootElement.GetProperty("transponderNumber").GetInt32();
                    _gpsViewModel.OnLiveGPSObjectClicked(transponderNumber);
                }
                else if (action == "gpsVehicleClick")
                {
                    var transponderNumber = doc.RootElement.GetProperty("transponderNumber").GetInt32();
                    _gpsViewModel.OnLiveGPSVehicleClicked(transponderNumber);
                }
            }
        }

        /// <summary>
        /// Runs each time a navigation in the live map finishes and lets the view model react
        /// asynchronously.
        /// </summary>
        private async void LiveMap_CoreWebView2_NavigationCompleted(object sender , CoreWebView2NavigationCompletedEventArgs e)
        {
            await _gpsViewModel.OnLiveMapCoreWebView2NavigationCompletedAsync();
        }

        private void LiveMap_CoreWebView2_ProcessFailed(
            object sender ,
            CoreWebView2ProcessFailedEventArgs e)
        {
            // GPU process exits are not logged. Every other failure kind is logged with its reason
            // and exit code.
            if (e.ProcessFailedKind != CoreWebView2ProcessFailedKind.GpuProcessExited)
            {
                Logging.Logger.LogAndSend(nameof(LiveMap_CoreWebView2_ProcessFailed) , $"ProcessFailed: kind ={e.ProcessFailedKind}, reason ={e.Reason}, exitCode ={e.ExitCode}" , "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Uses the same message format as the live map, but only click, gpsObjectClick and
        /// gpsVehicleClick are handled. Course, timeline and device actions from this page are
        /// ignored.
        /// </summary>
        private void ReplayMap_CoreWebView2_WebMessageReceived(object sender , CoreWebView2WebMessageReceivedEventArgs e)
        {
            var doc = JsonDocument.Parse(e.WebMessageAsJson);

            if (doc.RootElement.TryGetProperty("action" , out var actionElement))
            {
                var action = actionElement.GetString();

                if (action == "click")
                {
                    double lat = doc.RootElement.GetProperty("lat").GetDouble();
                    double lng = doc.RootElement.GetProperty("lng").GetDouble();
                    _gpsViewModel.OnReplayGPSMapWebView2Clicked(lat , lng);
                }
                else if (action == "gpsObjectClick")
                {
                    var transponderNumber = doc.RootElement.GetProperty("transponderNumber").GetInt32();
                    _gpsViewModel.OnReplayGPSObjectClicked(transponderNumber);
                }
                else if (action == "gpsVehicleClick")
                {
                    var transponderNumber = doc.RootElement.GetProperty("transponderNumber").GetInt32();
                    _gpsViewModel.OnReplayGPSVehicleClicked(transponderNumber);
                }
            }
        }

        private async void ReplayMap_CoreWebView2_NavigationCompleted(object sender , CoreWebView2NavigationCompletedEventArgs e)
        {
            // Gives the view model the replay map's navigation completion, just as the live map
            // handler does.
            await _gpsViewModel.OnReplayMapCoreWebView2NavigationCompletedAsync();
        }

        private void ReplayMap_CoreWebView2_ProcessFailed(object sender , CoreWebView2ProcessFailedEventArgs e)
        {
            // Logs every failure kind except a GPU process exit, using the same format as the live
            // map.
            if (e.ProcessFailedKind != CoreWebView2ProcessFailedKind.GpuProcessExited)
            {
                Logging.Logger.LogAndSend(nameof(ReplayMap_CoreWebView2_ProcessFailed) , $"ProcessFailed: kind ={e.ProcessFailedKind}, reason ={e.Reason}, exitCode ={e.ExitCode}" , "ErrorLog.txt");
            }
        }
    }
}
