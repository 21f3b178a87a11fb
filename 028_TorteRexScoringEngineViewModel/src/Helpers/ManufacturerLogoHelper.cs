using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.SharedResources;
using TorteRex.SharedResources.Objects;
using System;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// Every method here picks between the two inputs by edition only and never checks that the
    /// chosen value is present.
    /// </summary>
    public static class ManufacturerLogoHelper
    {
        /// <summary>
        /// Returns the ManufacturerID that should be shown in the report for this product type,
        /// or null if no manufacturer logo applies.
        /// </summary>
        public static long? ManufacturerIDForReport(SoftwareEdition softwareEdition, long? globalManufacturerID, long? globalChassisManufacturerID)
        {
            // The edition lists here must stay in step with ManufacturerNameForReport and
            // ManufacturerLogoForReport, otherwise a report could show an ID from one manufacturer
            // and a name or logo from the other.
            switch (softwareEdition)
            {
                // Mini editions take the chassis value even when it is null; they never fall back
                // to the regular manufacturer.
                case SoftwareEdition.TorteRexMini:
                case SoftwareEdition.TorteRexProMini:
                    return globalChassisManufacturerID;
                case SoftwareEdition.TorteRex:
                case SoftwareEdition.TorteRexPro:
                case SoftwareEdition.TorteRexStandard:
                case SoftwareEdition.TorteRexStandardOneRound:
                case SoftwareEdition.TorteRexElite:
                    return globalManufacturerID;
                // Any edition not listed, including values added to SoftwareEdition later, yields
                // no manufacturer, which suppresses the logo.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the ManufacturerName that should be shown in the report for this product type,
        /// or null if no manufacturer logo applies.
        /// </summary>
        public static string ManufacturerNameForReport(SoftwareEdition softwareEdition, string? globalManufacturerName, string? globalChassisManufacturerName)
        {
            switch (softwareEdition)
            {
                case SoftwareEdition.TorteRexMini:
                case SoftwareEdition.TorteRexProMini:
                    return globalChassisManufacturerName;
                case SoftwareEdition.TorteRex:
                case SoftwareEdition.TorteRexPro:
                case SoftwareEdition.TorteRexStandard:
                case SoftwareEdition.TorteRexStandardOneRound:
                case SoftwareEdition.TorteRexElite:
                    return globalManufacturerName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the ImageBytes for the manufacturer logo that should be displayed in the report
        /// based on the current softwareEdition and the provided global manufacturer/chassis manufacturer.
        /// Mini editions use the chassis manufacturer logo; the other supported editions use the regular manufacturer logo.
        /// Returns null if no logo exists for the matching manufacturer.
        /// </summary>
        [STAThread]
        public static byte[]? ManufacturerLogoForReport(SoftwareEdition softwareEdition, GlobalManufacturer? globalManufacturer, GlobalChassisManufacturer? globalChassisManufacturer)
        {
            // A null manufacturer object becomes a null name, so the name-based overload decides
            // the result; nothing is looked up by ID here.
            return ManufacturerLogoForReport(softwareEdition, globalManufacturer?.Name, globalChassisManufacturer?.Name);
        }

        /// <summary>
        /// Returns the ImageBytes for the manufacturer logo that should be displayed in the report
        /// based on the current softwareEdition and the provided manufacturer/chassis manufacturer names.
        /// Mini editions use the chassis manufacturer logo; the other supported editions use the regular manufacturer logo.
        /// Returns null if no logo exists for the matching manufacturer.
        /// </summary>
        [STAThread]
        public static byte[]? ManufacturerLogoForReport(SoftwareEdition softwareEdition, string? globalManufacturerName, string? globalChassisManufacturerName)
        {
            switch (softwareEdition)
            {
                case SoftwareEdition.TorteRexMini:
                case SoftwareEdition.TorteRexProMini:
                    // Lookup is by exact, case-sensitive name equality, and only the first match
                    // is used when several logos share a name. A null chassis name still matches a
                    // logo whose Name is null.
                    var chassisLogo = ScoringEngineGlobal.GlobalChassisManufacturerLogos
                        .Where(x => x.Name == globalChassisManufacturerName)
                        .FirstOrDefault();
                    return chassisLogo?.ImageBytes;
                case SoftwareEdition.TorteRex:
                case SoftwareEdition.TorteRexPro:
                case SoftwareEdition.TorteRexStandard:
                case SoftwareEdition.TorteRexStandardOneRound:
                case SoftwareEdition.TorteRexElite:
                    // Same exact-name lookup against the regular manufacturer logos; the chassis
                    // logo collection is never consulted for these editions, even when no
                    // manufacturer logo matches.
                    var manufacturerLogo = ScoringEngineGlobal.GlobalManufacturerLogos
                        .Where(x => x.Name == globalManufacturerName)
                        .FirstOrDefault();
                    return manufacturerLogo?.ImageBytes;
                default:
                    return null;
            }
        }
    }
}
