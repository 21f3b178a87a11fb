/*
 * Reads embedded image resources from the TorteRex.SharedResources assembly into five static
 * lists, one per image category, where each item pairs a short name with the image's raw bytes.
 * Load runs five private loaders in turn. Each loader selects the resource names that start with
 * its category prefix, reads each matching stream fully into a byte array, and takes the name by
 * cutting the prefix off the front and four characters off the end. The lists stay null until Load
 * has run, and each later call replaces them with fresh lists.
 */
using TorteRex.SharedResources.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorteRex.SharedResources
{
    public static class SharedResourcesManager
    {
        private static List<CountryFlag> _countryFlags;
        private static List<GlobalManufacturerLogo> _globalManufacturerLogos;
        private static List<GlobalChassisManufacturerLogo> _globalChassisManufacturerLogos;
        private static List<FenteToLogo> _fenteToLogos;
        private static List<TorteRexProductLogo> _torteRexProductLogos;
        /// <summary>
        /// Returns the live list rather than a copy, so an item a caller adds or removes is seen by
        /// every other caller until the next Load.
        /// </summary>
        public static List<CountryFlag> CountryFlags => _countryFlags;
        public static List<GlobalManufacturerLogo> GlobalManufacturerLogos => _globalManufacturerLogos;
        public static List<GlobalChassisManufacturerLogo> GlobalChassisManufacturerLogos => _globalChassisManufacturerLogos;
        public static List<FenteToLogo> FenteToLogos => _fenteToLogos;
        public static List<TorteRexProductLogo> TorteRexProductLogos => _torteRexProductLogos;
        /// <summary>
        /// Runs the loaders in sequence, so an exception in one skips all later ones. For example,
        /// if the assembly cannot be found, the later lists keep their previous contents or stay
        /// null.
        /// </summary>
        public static void Load()
        {
            LoadCountryFlags();
            LoadGlobalManufacturerLogos();
            LoadGlobalChassisManufacturerLogos();
            LoadFenteToLogos();
            LoadTorteRexProductLogos();
        }
        /// <summary>
        /// Builds the flag list. The four loaders below repeat these steps with their own prefix
        /// and item type.
        /// </summary>
        private static void LoadCountryFlags()
        {
            // A new list is created on every call, so calling Load again never duplicates entries.
            _countryFlags = new List<CountryFlag>();
            // Assembly.Load resolves the assembly by its simple name and throws if no such
            // assembly can be loaded, which leaves the new list empty.
            var assembly = Assembly.Load("TorteRex.SharedResources");
            var resourceNames = assembly.GetManifestResourceNames();

            // Resource names are this prefix, a dot, then the file name, which is what the
            // Substring below relies on.
            string resourceNamespace = "TorteRex.SharedResources.Images.CountryFlags";
            // ToList takes a snapshot of the matching names. A category with no matching resources
            // leaves its list empty.
            foreach (var resourceName in resourceNames.Where(x => x.StartsWith(resourceNamespace)).ToList())
            {
                // The using declaration disposes the stream at the end of each iteration.
                using var stream = assembly.GetManifestResourceStream(resourceName);
                stream.Position = 0;
                // The buffer is sized to the whole resource, so every image is held fully in
                // memory.
                byte[] byteArray = new byte[stream.Length];

                int read = 0;
                // Read may return fewer bytes than requested, so the loop asks for the remainder
                // and advances the offset by each call's count. Convert.ToInt32 throws
                // OverflowException for a resource larger than int.MaxValue bytes.
                while (read < stream.Length)
                    read += stream.Read(byteArray, read, Convert.ToInt32(stream.Length) - read);
                // For the prefix followed by ".de.png", the full length is prefix+7, so
                // Substring(prefix+1, 2) yields "de". Any suffix is treated as four characters
                // long.
                var countryFlag = new CountryFlag
                {
                    Name = resourceName.Substring(resourceNamespace.Length + 1, resourceName.Length - (resourceNamespace.Length + 5)),
                    ImageBytes = byteArray
                };

                // Items follow the order in which GetManifestResourceNames lists the resources.
                _countryFlags.Add(countryFlag);
            }
        }
        /// <summary>
        /// Same steps as LoadCountryFlags, applied to manufacturer logos.
        /// </summary>
        private static void LoadGlobalManufacturerLogos()
        {
            _globalManufacturerLogos = new List<GlobalManufacturerLogo>();
            var assembly = Assembly.Load("TorteRex.SharedResources");
            var resourceNames = assembly.GetManifestResourceNames();

            // This prefix does not match chassis logos, because the two prefixes differ right
            // after "Global".
            string resourceNamespace = "TorteRex.SharedResources.Images.GlobalManufacturerLogos";
            foreach (var resourceName in resourceNames.Where(x => x.StartsWith(resourceNamespace)).ToList())
            {
                using var stream = assembly.GetManifestResourceStream(resourceName);
                stream.Position = 0;
                byte[] byteArray = new byte[stream.Length];

                int read = 0;
                while (read < stream.Length)
                    read += stream.Read(byteArray, read, Convert.ToInt32(stream.Length) - read);
                var manuLogo = new GlobalManufacturerLogo
                {
                    Name = resourceName.Substring(resourceNamespace.Length + 1, resourceName.Length - (resourceNamespace.Length + 5)),
                    ImageBytes = byteArray
                };

                _globalManufacturerLogos.Add(manuLogo);
            }
        }
        /// <summary>
        /// Same steps as LoadCountryFlags, applied to chassis manufacturer logos.
        /// </summary>
        private static void LoadGlobalChassisManufacturerLogos()
        {
            _globalChassisManufacturerLogos = new List<GlobalChassisManufacturerLogo>();
            var assembly = Assembly.Load("TorteRex.SharedResources");
            var resourceNames = assembly.GetManifestResourceNames();

            string resourceNamespace = "TorteRex.SharedResources.Images.GlobalChassisManufacturerLogos";
            foreach (var resourceName in resourceNames.Where(x => x.StartsWith(resourceNamespace)).ToList())
            {
                using var stream = assembly.GetManifestResourceStream(resourceName);
                stream.Position = 0;
                byte[] byteArray = new byte[stream.Length];

                int read = 0;
                while (read < stream.Length)
                    read += stream.Read(byteArray, read, Convert.ToInt32(stream.Length) - read);
                var manuLogo = new GlobalChassisManufacturerLogo
                {
                    Name = resourceName.Substring(resourceNamespace.Length + 1, resourceName.Length - (resourceNamespace.Length + 5)),
                    ImageBytes = byteArray
                };
                // Two resources that differ only in their last four characters, such as "x.png"
                // and "x.gif", both get the Name "x" and are both added.
                _globalChassisManufacturerLogos.Add(manuLogo);
            }
        }
        /// <summary>
        /// Same read-and-name steps, filling _fenteToLogos for the FenteToLogos property.
        /// </summary>
        private static void LoadFenteToLogos()
        {
            _fenteToLogos = new List<FenteToLogo>();
            var assembly = Assembly.Load("TorteRex.SharedResources");
            var resourceNames = assembly.GetManifestResourceNames();

            string resourceNamespace = "TorteRex.SharedResources.Images.FenteToLogos";
            foreach (var resourceName in resourceNames.Where(x => x.StartsWith(resourceNamespace)).ToList())
            {
                var stream = assembly.GetManifestResourceStream(resourceName);
                stream.Position = 0;
                byte[] byteArray = new byte[stream.Length];

                int read = 0;
                while (read < stream.Length)
                    read += stream.Read(byteArray, read, Convert.ToInt32(stream.Length) - read);
                var fenteToLogo = new FenteToLogo
                {
                    Name = resourceName.Substring(resourceNamespace.Length + 1, resourceName.Length - (resourceNamespace.Length + 5)),
                    ImageBytes = byteArray
                };
                _fenteToLogos.Add(fenteToLogo);
            }
        }
        /// <summary>
        /// Same read-and-name steps, filling _torteRexProductLogos for the TorteRexProductLogos
        /// property.
        /// </summary>
        private static void LoadTorteRexProductLogos()
        {
            _torteRexProductLogos = new List<TorteRexProductLogo>();
            var assembly = Assembly.Load("TorteRex.SharedResources");
            var resourceNames = assembly.GetManifestResourceNames();

            string resourceNamespace = "TorteRex.SharedResources.Images.TorteRexProductLogos";
            foreach (var resourceName in resourceNames.Where(x => x.StartsWith(resourceNamespace)).ToList())
            {
                var stream = assembly.GetManifestResourceStream(resourceName);
                stream.Position = 0;
                byte[] byteArray = new byte[stream.Length];

                int read = 0;
                while (read < stream.Length)
                    read += stream.Read(byteArray, read, Convert.ToInt32(stream.Length) - read);
                var productLogo = new TorteRexProductLogo
                {
                    Name = resourceName.Substring(resourceNamespace.Length + 1, resourceName.Length - (resourceNamespace.Length + 5)),
                    ImageBytes = byteArray
                };
                // Appends one entry per matching resource, so the list ends with as many items as
                // the assembly has resources under this prefix.
                _torteRexProductLogos.Add(productLogo);
            }
        }
    }
}
