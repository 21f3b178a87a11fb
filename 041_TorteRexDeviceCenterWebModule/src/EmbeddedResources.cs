/*
 * Maps a URL path to a file embedded in this assembly under the namespace's wwwroot prefix, and
 * picks a content type from the path's extension. GetResource builds the manifest name by turning
 * folder slashes into dots and hyphens in folder names into underscores, leaving the file name
 * unchanged. ListResources returns every name under that same prefix.
 */
using System.Reflection;

namespace TorteRex.DeviceCenter.Web.Module
{
    public static class EmbeddedResources
    {
        private static readonly Assembly _assembly = typeof(EmbeddedResources).Assembly;

        public static (Stream? Stream, string ContentType) GetResource(string urlPath)
        {
            // "/gps.html" -> gps.html -> TorteRex.DeviceCenter.Web.Module.wwwroot.gps.html
            // "/js/gps.js" -> js/gps.js -> TorteRex.DeviceCenter.Web.Module.wwwroot.js.gps.js
            string normalized = urlPath.TrimStart('/');
            // Splitting at the last slash rewrites only the folder part, so "my-lib/a-b.js" gives
            // folder my_lib and file a-b.js.
            int lastSlash = normalized.LastIndexOf('/');
            string folderPath = lastSlash >= 0 ? normalized[..lastSlash] : "";
            string fileName = lastSlash >= 0 ? normalized[(lastSlash + 1)..] : normalized;
            string folderNamespace = folderPath.Replace('/', '.').Replace('-', '_');
            string resourceName = string.IsNullOrEmpty(folderNamespace)
                ? $"{typeof(EmbeddedResources).Namespace}.wwwroot.{fileName}"
                : $"{typeof(EmbeddedResources).Namespace}.wwwroot.{folderNamespace}.{fileName}";

            // Null when no resource has this name; the caller checks for null and passes the
            // request on.
            var stream = _assembly.GetManifestResourceStream(resourceName);
            var contentType = GetContentType(urlPath);
            return (stream, contentType);
        }

        public static string[] ListResources() =>
            _assembly.GetManifestResourceNames()
                     .Where(n => n.StartsWith($"{typeof(EmbeddedResources).Namespace}.wwwroot."))
                     .ToArray();

        /// <summary>
        /// Matching is case-sensitive, so ".HTML" or a path without an extension gets
        /// application/octet-stream.
        /// </summary>
        private static string GetContentType(string path) => Path.GetExtension(path) switch
        {
            ".html" => "text/html; charset=utf-8",
            ".js" => "application/javascript",
            ".css" => "text/css",
            ".json" => "application/json",
            ".png" => "image/png",
            ".svg" => "image/svg+xml",
            ".ico" => "image/x-icon",
            ".woff2" => "font/woff2",
            _ => "application/octet-stream"
        };
    }
}
