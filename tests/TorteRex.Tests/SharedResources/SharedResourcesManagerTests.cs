/*
 * Checks that SharedResourcesManager.Load fills its image sets from embedded resources. It
 * compares them with the country names seeded into the scoring engine database and with a fixed
 * list of product logos. The seed script is found by walking up from the test output directory to
 * the folder that holds the solution file, so the test relies on the source tree being present
 * next to the build. Every loaded flag and product logo must start with the eight bytes in
 * PngSignature.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TorteRex.SharedResources;
using Xunit;

namespace TorteRex.Tests.SharedResources
{
    public class SharedResourcesManagerTests
    {
        /// <summary>
        /// Compared with the first eight bytes of every flag and logo image.
        /// </summary>
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// Load reads every embedded set by its prefix; each seeded country (the names the flag
        /// lookups use) has a flag, each product a logo, and every image is a PNG.
        /// </summary>
        [Fact]
        public void LoadFindsAFlagForEverySeededCountryAndEachProductLogo()
        {
            SharedResourcesManager.Load();

            string dir = AppContext.BaseDirectory;
            // Walks up one directory at a time until the folder holding the solution file is
            // reached.
            while (!File.Exists(Path.Combine(dir, "TorteRex.sln")))
                dir = Path.GetDirectoryName(dir);
            string seed = File.ReadAllText(Path.Combine(dir, "033_TorteRexScoringEngineModel", "Database", "Seed.sql"));
            // Captures the quoted text after the first numeric value of each Country INSERT.
            // Doubled single quotes are turned back into one, so a name with an apostrophe matches
            // the flag's name.
            var countries = Regex.Matches(seed, @"INSERT INTO ""Country"" .*? VALUES \(\d+, '((?:[^']|'')*)'")
                .Select(x => x.Groups[1].Value.Replace("''", "'")).ToList();

            Assert.Equal(248, countries.Count);
            // Both sides are sorted ordinally, so the load order of flags does not matter, but
            // each name must match exactly and appear the same number of times.
            Assert.Equal(countries.OrderBy(x => x, StringComparer.Ordinal), SharedResourcesManager.CountryFlags.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal(new[] { "Browser", "Elgato", "RaceBoard", "RaceStation", "RaceVision", "Scoreboard", "ScoringEngine" },
                SharedResourcesManager.TorteRexProductLogos.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
            // These three logo sets are expected to load nothing.
            Assert.Empty(SharedResourcesManager.GlobalManufacturerLogos);
            Assert.Empty(SharedResourcesManager.GlobalChassisManufacturerLogos);
            Assert.Empty(SharedResourcesManager.FenteToLogos);
            // Take(8) on an image shorter than eight bytes yields fewer items, so the equality
            // check fails for it as well.
            Assert.All(SharedResourcesManager.CountryFlags.Select(x => x.ImageBytes).Concat(SharedResourcesManager.TorteRexProductLogos.Select(x => x.ImageBytes)),
                x => Assert.Equal(PngSignature, x.Take(8)));
        }
    }
}
