/*
 * Maps a URL path to a manifest resource in this assembly and returns its stream with a MIME type
 * chosen from the file extension. It can also list every resource under the same fixed prefix.
 * GetResource keeps the file name as it is, turns directory slashes into dots and directory
 * hyphens into underscores, then puts the prefix from BuildNamespace in front. A null stream means
 * no resource matched.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace TorteRex.DeviceCenter.RaceBoardWeb.Module
{
    public static class EmbeddedResources
    {
        private static readonly Assembly _assembly = typeof(EmbeddedResources).Assembly;

        public static (Stream Stream, string ContentType) GetResource(string urlPath)
        {
            // urlPath like "/js/gps.js" -> "TorteRex.DeviceCenter.Web.Module.wwwroot.js.gps.js"
            string trimmed = urlPath.TrimStart('/');

            // Split the file name from the path
            int lastSlash = trimmed.LastIndexOf('/');
            // The split keeps hyphens in the file name unchanged, because only the directory part
            // has them replaced below.
            string dir = lastSlash >= 0 ? trimmed.Substring(0, lastSlash) : "";
            string file = lastSlash >= 0 ? trimmed.Substring(lastSlash + 1) : trimmed;

            // Build resource name: dots for directory separators, underscores for hyphens
            string dotPath = dir.Replace('/', '.').Replace('-', '_');
            // A top-level path such as "/gps.html" gives an empty dir, so no extra dot is inserted
            // between the prefix and the file name.
            string resourceName = string.IsNullOrEmpty(dotPath)
                ? $"{BuildNamespace()}.{file}"
                : $"{BuildNamespace()}.{dotPath}.{file}";

            // This is null when no resource has exactly this name, and callers must check for
            // that.
            Stream? stream = _assembly.GetManifestResourceStream(resourceName);
            // The type comes from the original path's extension, so "/js/gps.js" gives
            // "application/javascript".
            string contentType = GetContentType(urlPath);

            return (stream, contentType);
        }

        public static string[] ListResources()
        {
            // The same prefix as GetResource is used, so each listed name is one GetResource could
            // open.
            return _assembly.GetManifestResourceNames()
                .Where(n => n.StartsWith($"{BuildNamespace()}."))
                .ToArray();
        }

        /// <summary>
        /// The match is case-sensitive, so ".HTML" or an unlisted extension falls through to
        /// "application/octet-stream".
        /// </summary>
        private static string GetContentType(string path) => Path.GetExtension(path) switch
        {
            ".html" => "text/html; charset=utf-8",
            ".js"   => "application/javascript",
            ".css"  => "text/css",
            ".json" => "application/json",
            ".png"  => "image/png",
            ".svg"  => "image/svg+xml",
            ".ico"  => "image/x-icon",
            ".woff2" => "font/woff2",
            _       => "application/octet-stream",
        };

        private static string BuildNamespace() => $"TorteRex.DeviceCenter.Web.Module.wwwroot";
    }
}
