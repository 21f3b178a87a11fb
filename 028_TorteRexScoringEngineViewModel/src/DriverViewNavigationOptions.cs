/*
 * Carries driver-view navigation settings: an option type plus optional driver, race class and
 * classes type.
 */
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class DriverViewNavigationOptions
    {
        public long? DriverLID { get; set; } = null;

        /// <summary>
        /// Not nullable, so when unset it holds the enum's zero value.
        /// </summary>
        public Enums.DriverViewNavigationOptionType Type { get; set; }

        public long? RaceClassLID { get; set; }

        public Enums.DriverViewNavigationClassesOptionType? ClassesType { get; set; }
    }
}
