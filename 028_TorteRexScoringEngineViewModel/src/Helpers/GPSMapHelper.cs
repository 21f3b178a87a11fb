/*
 * Builds JavaScript text for a map page hosted in a WebView2 composition control, and runs single
 * map commands in that page. GenerateJSCodeForFenteToGPSTrackerMapSync returns a script that
 * declares the map centre, zoom limits, an optional overlay and arrays of courses and timelines,
 * but it does not run the script. Each async command method checks that the control and its
 * CoreWebView2 exist, formats one call to a page function, and passes it to ExecuteScriptAsync.
 * ExecuteScriptAsync runs the call on the control's dispatcher thread and turns the script's JSON
 * result into a GPSMapHelperResult. Errors raised while running the script or reading its result
 * come back as a result with IsValid false and a message.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers.GPSMapHelperClasses;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Holds no state and every member is static, so separate callers share nothing except the
    /// control they pass in.
    /// </summary>
    public static class GPSMapHelper
    {
        public static string GenerateJSCodeForFenteToGPSTrackerMapSync(List<GPSCourseViewModel> gpsCourseViewModels, List<GPSTimelineViewModel> gpsTimelineViewModels)
        {
            if (gpsCourseViewModels?.Count < 1)
            {
                return " ";
            }

            // The points of all courses are flattened, so the centre and overlay box cover every
            // course together.
            var trackGPSObjectPoints = gpsCourseViewModels.SelectMany(x => x.TrackGPSObjectPoints).ToList();
            if (trackGPSObjectPoints?.Count < 1)
            {
                return " ";
            }

            // The centre is the midpoint of the bounding box, not the mean of the points. For
            // example, latitudes 47.0, 47.05 and 47.2 give (47.2 + 47.0) / 2 = 47.1, whatever the
            // middle values are.
            var centerPointLat = (trackGPSObjectPoints.Max(x => x.Latitude) + trackGPSObjectPoints.Min(x => x.Latitude)) / 2;
            var centerPointLong = (trackGPSObjectPoints.Max(x => x.Longitude) + trackGPSObjectPoints.Min(x => x.Longitude)) / 2;

            // The overlay box reaches one degree each way from the centre. A centre of 47.1, 8.5
            // gives sw [46.1, 7.5] and ne [48.1, 9.5].
            var swLat = centerPointLat - 1;
            var swLon = centerPointLong - 1;
            var neLat = centerPointLat + 1;
            var neLon = centerPointLong + 1;

            var stringBuilder = new StringBuilder();
            // The centre coordinates are formatted with the invariant culture, so a culture that
            // uses a decimal comma cannot alter these lines. The same applies to every number
            // written into a script in this class.
            stringBuilder.AppendLine($"var centerPointLat = {centerPointLat.ToString(CultureInfo.InvariantCulture)};");
            stringBuilder.AppendLine($"var centerPointLong = {centerPointLong.ToString(CultureInfo.InvariantCulture)};");
            // The zoom values are fixed text and are the same for every course set.
            stringBuilder.AppendLine("var zoomLevel = 18;");
            stringBuilder.AppendLine("var minZoomLevel = 1;");
            stringBuilder.AppendLine("var maxZoomLevel = 21;");
            stringBuilder.AppendLine("var overlayBounds = false;");
            stringBuilder.AppendLine("var overlayImage = false;");
            // This condition is evaluated in the page when the script runs. overlayBounds and
            // overlayImage stay false unless window.chromakey is truthy at that moment.
            stringBuilder.AppendLine("if (window.chromakey)");
            stringBuilder.AppendLine("{");
            stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"overlayBounds = {{'sw' : [{swLat}, {swLon}], 'ne' : [{neLat}, {neLon}]}};");
            stringBuilder.AppendLine("overlayImage = '/images_account/lorlevo/track_maps/chroma.jpg';");
            stringBuilder.AppendLine("}");

            stringBuilder.AppendLine("var courses =");
            stringBuilder.AppendLine("[");
            // Each course becomes one object whose courseData lists its points in their original
            // order as lat/lng pairs. JavaScript accepts the trailing comma after the last element
            // of each array and object.
            foreach (var gpsCourseViewModel in gpsCourseViewModels)
            {
                stringBuilder.AppendLine("{");
                stringBuilder.AppendLine("courseData :");
                stringBuilder.AppendLine("[");
                foreach (var trackGPSObjectPoint in gpsCourseViewModel.TrackGPSObjectPoints)
                {
                    stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"{{lat: {trackGPSObjectPoint.Latitude}, lng: {trackGPSObjectPoint.Longitude} }},");
                }
                stringBuilder.AppendLine("],");
                stringBuilder.AppendLine($"strokeColor : '{ColorHelper.ConvertFromXAMLToWebWithHash(gpsCourseViewModel.Color)}',");
                // Opacity and thickness are written unquoted as numbers, with the invariant
                // culture so the decimal separator is a dot.
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"strokeOpacity : {gpsCourseViewModel.Opacity},");
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"strokeWeight : {gpsCourseViewModel.Thickness},");
                stringBuilder.AppendLine("},");
            }
            stringBuilder.AppendLine("]");

            stringBuilder.AppendLine("var timelines =");
            stringBuilder.AppendLine("[");
            foreach (var gpsTimelineViewModel in gpsTimelineViewModels)
            {
                // Only timelines with exactly two points are written. A null point list gives a
                // null count, which is not 2, so that timeline is skipped along with those that
                // have zero, one or three or more points.
                if (gpsTimelineViewModel.TrackGPSObjectPoints?.Count != 2)
                {
                    continue;
                }

                stringBuilder.AppendLine("{");
                stringBuilder.AppendLine("points :");
                stringBuilder.AppendLine("[");
                foreach (var trackGPSObjectPoint in gpsTimelineViewModel.TrackGPSObjectPoints)
                {
                    stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"{{lat: {trackGPSObjectPoint.Latitude}, lng: {trackGPSObjectPoint.Longitude} }},");
                }
                stringBuilder.AppendLine("],");
                // The name sits inside single quotes, so it is passed through
                // JavaScriptStringEncode. Without this, a quote or backslash in the name would end
                // or break the string literal.
                stringBuilder.AppendLine($"name : '{HttpUtility.JavaScriptStringEncode(gpsTimelineViewModel.Name)}',");
                stringBuilder.AppendLine($"strokeColor : '{ColorHelper.ConvertFromXAMLToWebWithHash(gpsTimelineViewModel.Color)}',");
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"strokeOpacity : {gpsTimelineViewModel.Opacity},");
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"strokeWeight : {gpsTimelineViewModel.Thickness},");
                // The label is anchored at the last of the two points, which is the end of the
                // line.
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"labelLatitude : {gpsTimelineViewModel.TrackGPSObjectPoints.Last().Latitude},");
                stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"labelLongitude : {gpsTimelineViewModel.TrackGPSObjectPoints.Last().Longitude},");
                stringBuilder.AppendLine("},");
            }
            stringBuilder.AppendLine("]");
            // The script is returned as text for the caller to place in the page. Nothing in this
            // method touches the WebView.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Every command method below has this shape: check the control, build a single call
        /// string, and return ExecuteScriptAsync's result unchanged.
        /// </summary>
        public async static Task<GPSMapHelperResult> SetCenterMapAsync(WebView2CompositionControl webView2CompositionControl, double latitude, double longitude)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // string.Format is given the invariant culture for the doubles, as in the generated
            // script.
            var command = string.Format(CultureInfo.InvariantCulture, "setCenterMap({0}, {1});", latitude, longitude);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        public async static Task<GPSMapHelperResult> ZoomInMapAsync(WebView2CompositionControl webView2CompositionControl)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // The format string has no placeholders, so the command is just the literal call text.
            var command = string.Format("zoomInMap();");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> ZoomOutMapAsync(WebView2CompositionControl webView2CompositionControl)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("zoomOutMap();");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> ClearMapAsync(WebView2CompositionControl webView2CompositionControl)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("clearMap();");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> SetMapObjectsClickEnabledAsync(WebView2CompositionControl webView2CompositionControl, bool isEnabled)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // The bool is written by hand because bool.ToString gives True and False, which are
            // not JavaScript literals. The isVisible arguments further down use the same
            // conversion.
            var command = string.Format("setMapObjectsClickEnabled({0});", isEnabled ? "true" : "false");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> AddUpdateGPSCourseAsync(WebView2CompositionControl webView2CompositionControl, long lid, List<ScoringEngine.Model.TrackGPSObjectPoint> trackGPSObjectPoints, string color, double thickness, double opacity)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // The points are embedded as a JSON array, which is also a valid JavaScript literal.
            // For example, two points become
            // [{"Latitude":47.1,"Longitude":8.5},{"Latitude":47.2,"Longitude":8.6}].
            var json = ConvertTrackGPSObjectPointsToJSON(trackGPSObjectPoints);
            // lid, thickness and opacity go in unquoted as numbers, and the colour goes in as a
            // single-quoted string. Argument order must match the page function's parameters.
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSCourse({0}, {1}, '{2}', {3}, {4});", lid, json, ColorHelper.ConvertFromXAMLToWebWithHash(color), thickness, opacity);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSCourseAsync(WebView2CompositionControl webView2CompositionControl, long lid)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("removeGPSCourse({0});", lid);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        /// <summary>
        /// Unlike the generated script, this method forwards a timeline with any number of points;
        /// it does not keep only two-point timelines.
        /// </summary>
        public async static Task<GPSMapHelperResult> AddUpdateGPSTimelineAsync(WebView2CompositionControl webView2CompositionControl, long id, List<ScoringEngine.Model.TrackGPSObjectPoint> trackGPSObjectPoints, string color, double thickness, double opacity)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var json = ConvertTrackGPSObjectPointsToJSON(trackGPSObjectPoints);
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSTimeline({0}, {1}, '{2}', {3}, {4});", id, json, ColorHelper.ConvertFromXAMLToWebWithHash(color), thickness, opacity);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSTimelineAsync(WebView2CompositionControl webView2CompositionControl, long lid)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("removeGPSTimeline({0});", lid);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        public async static Task<GPSMapHelperResult> AddUpdateGPSDeviceAsync(WebView2CompositionControl webView2CompositionControl, long id, double latitude, double longitude, bool isVisible)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // The device position is passed as bare numbers and visibility as a JavaScript
            // boolean.
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSDevice({0}, {1}, {2}, {3});", id, latitude, longitude, isVisible ? "true" : "false");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSDeviceAsync(WebView2CompositionControl webView2CompositionControl, long lid)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("removeGPSDevice({0});", lid);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        public async static Task<GPSMapHelperResult> AddUpdateGPSFenceAsync(WebView2CompositionControl webView2CompositionControl, long lid, List<ScoringEngine.Model.TrackGPSObjectPoint> trackGPSObjectPoints, string color, double thickness, double opacity)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var json = ConvertTrackGPSObjectPointsToJSON(trackGPSObjectPoints);
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSFence({0}, {1}, '{2}', {3}, {4});", lid, json, ColorHelper.ConvertFromXAMLToWebWithHash(color), thickness, opacity);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSFenceAsync(WebView2CompositionControl webView2CompositionControl, long lid)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("removeGPSFence({0});", lid);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        public async static Task<GPSMapHelperResult> AddUpdateGPSObjectAsync(WebView2CompositionControl webView2CompositionControl, long? transponderNumber, double latitude, double longitude, string name, string color, double opacity, bool isVisible)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // The name is escaped for its single-quoted slot in the same way as timeline names in
            // the generated script.
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSObject({0}, {1}, {2}, '{3}', '{4}', {5}, {6});", transponderNumber, latitude, longitude, HttpUtility.JavaScriptStringEncode(name), ColorHelper.ConvertFromXAMLToWebWithHash(color), opacity, isVisible ? "true" : "false");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSObjectAsync(WebView2CompositionControl webView2CompositionControl, long? transponderNumber)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // string.Format writes a null argument as an empty string. A null transponderNumber
            // therefore produces removeGPSObject(); with no argument.
            var command = string.Format("removeGPSObject({0});", transponderNumber);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        public async static Task<GPSMapHelperResult> AddUpdateGPSVehicleAsync(WebView2CompositionControl webView2CompositionControl, long transponderNumber, double latitude, double longitude, string permanentNumber, string primaryColor, string secondaryColor, bool isVisible)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // A null permanentNumber is shown as "?". If a colour conversion yields null, the
            // primary colour falls back to #000000 and the secondary to #FFFFFF, so the page
            // always receives a colour string.
            var command = string.Format(CultureInfo.InvariantCulture, "addUpdateGPSVehicle({0}, {1}, {2}, '{3}', '{4}', '{5}', {6});", transponderNumber, latitude, longitude, HttpUtility.JavaScriptStringEncode(permanentNumber ?? "?"), ColorHelper.ConvertFromXAMLToWebWithHash(primaryColor) ?? "#000000", ColorHelper.ConvertFromXAMLToWebWithHash(secondaryColor) ?? "#FFFFFF", isVisible ? "true" : "false");
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }
        public async static Task<GPSMapHelperResult> RemoveGPSVehicleAsync(WebView2CompositionControl webView2CompositionControl, long transponderNumber)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            var command = string.Format("removeGPSVehicle({0});", transponderNumber);
            return await ExecuteScriptAsync(webView2CompositionControl, command);
        }

        /// <summary>
        /// Returns false for a null control, and also while CoreWebView2 is still null.
        /// CoreWebView2 is read on the control's dispatcher thread because WebView2 objects belong
        /// to the UI thread. From another thread, Dispatcher.Invoke blocks until the lambda has
        /// run, so the captured local holds its answer when this method returns it.
        /// </summary>
        private static bool CheckCoreWebView2Initialization(WebView2CompositionControl webView2CompositionControl)
        {
            var isInitialed = false;
            if (webView2CompositionControl == null)
            {
                return isInitialed;
            }

            if (webView2CompositionControl.Dispatcher.CheckAccess())
            {
                if (webView2CompositionControl?.CoreWebView2 != null)
                {
                    isInitialed = true;
                }
            }
            else
            {
                webView2CompositionControl.Dispatcher.Invoke(() =>
                {
                    if (webView2CompositionControl?.CoreWebView2 != null)
                    {
                        isInitialed = true;
                    }
                });
            }
            return isInitialed;
        }

        /// <summary>
        /// Uses default System.Text.Json options, so the property names stay Latitude and Longitude
        /// and numbers are written with a dot whatever the current culture. A null list makes
        /// Select throw ArgumentNullException.
        /// </summary>
        private static string ConvertTrackGPSObjectPointsToJSON(List<ScoringEngine.Model.TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            return JsonSerializer.Serialize(trackGPSObjectPoints.Select(x => new { Latitude = x.Latitude, Longitude = x.Longitude }));
        }

        /// <summary>
        /// Runs one command and converts the JavaScript completion value into a GPSMapHelperResult.
        /// When called off the UI thread, the work is moved onto the control's dispatcher, because
        /// CoreWebView2 may only be used there.
        /// </summary>
        private async static Task<GPSMapHelperResult> ExecuteScriptAsync(WebView2CompositionControl webView2CompositionControl, string command)
        {
            if (!CheckCoreWebView2Initialization(webView2CompositionControl))
            {
                return new GPSMapHelperResult() { IsValid = false, Message = "webView2CompositionControl.CoreWebView2 not initialized" };
            }

            // This is the starting value. Each path below replaces it, either with the
            // deserialized result or with an error result.
            GPSMapHelperResult result = new GPSMapHelperResult() { IsValid = false, Message = "Unknown error" };
            if (webView2CompositionControl.Dispatcher.CheckAccess())
            {
                try
                {
                    // WebView2 returns the script's completion value as JSON text. The page
                    // function must return an object whose property names match GPSMapHelperResult
                    // exactly, because default deserialization is case-sensitive. A script that
                    // yields undefined comes back as the text null, which deserializes to a null
                    // result.
                    var jsonResult = await webView2CompositionControl.CoreWebView2.ExecuteScriptAsync(command);
                    try
                    {
                        result = JsonSerializer.Deserialize<GPSMapHelperResult>(jsonResult);
                    }
                    catch (Exception jsonException)
                    {
                        // Script failures and parse failures use the same message prefix; only the
                        // appended exception message tells them apart.
                        result = new GPSMapHelperResult() { IsValid = false, Message = "Error in calling ExecuteScriptAsync: " + jsonException.Message };
                    }
                }
                catch (Exception executeScriptAsyncException)
                {
                    result = new GPSMapHelperResult() { IsValid = false, Message = "Error in calling ExecuteScriptAsync: " + executeScriptAsyncException.Message };
                }
            }
            else
            {
                // InvokeAsync with an async lambda returns a DispatcherOperation whose Task is a
                // Task<Task>. Unwrap yields the inner task, so this await lasts until the script
                // has finished and result has been assigned. Without Unwrap, the await would
                // resume when the lambda reached its first await, and the method would return the
                // "Unknown error" starting value.
                await webView2CompositionControl.Dispatcher.InvokeAsync(async () =>
                {
                    try
                    {
                        var jsonResult = await webView2CompositionControl.CoreWebView2.ExecuteScriptAsync(command);
                        try
                        {
                            result = JsonSerializer.Deserialize<GPSMapHelperResult>(jsonResult);
                        }
                        catch (Exception jsonException)
                        {
                            result = new GPSMapHelperResult() { IsValid = false, Message = "Error in calling ExecuteScriptAsync: " + jsonException.Message };
                        }
                    }
                    catch (Exception executeScriptAsyncException)
                    {
                        result = new GPSMapHelperResult() { IsValid = false, Message = "Error in calling ExecuteScriptAsync: " + executeScriptAsyncException.Message };
                    }
                }).Task.Unwrap();
            }

            // Both the direct path and the dispatched path assign the same captured local, so
            // there is one return for both.
            return result;
        }
    }
}
