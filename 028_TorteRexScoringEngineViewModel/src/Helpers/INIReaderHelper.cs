/*
 * Reads one setting from an INI file, but only if the file was written after the given time;
 * otherwise it returns null. The whole file is first parsed into a hashtable keyed by section and
 * key, with every line trimmed and upper-cased. The requested section and setting are upper-cased
 * the same way, so matching ignores case and values come back in upper case.
 */
using System;
using System.Collections;
using System.IO;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// INI File Format <br />
    /// ;This is a comment <br />
    /// [SECTIONNAME] <br />
    /// KEYNAME=VALUE <br />
    /// </summary>
    public static class INIReaderHelper
    {
        /// <summary>
        /// Hashtable key. As a struct it compares by its two field values, so a newly built pair
        /// with the same section and key finds the stored one.
        /// </summary>
        private struct SectionPair
        {
            public String Section;
            public String Key;
        }

        /// <returns>null if section-setting pair not found</returns>
        public static string GetSectionSettingAndLastModified(string iniPath, DateTime getIfUpdatedSinceDateTime, string sectionName, string settingName, out DateTime lastModified)
        {
            TextReader iniFile = null;
            String strLine = null;
            String currentRoot = null;
            String[] keyPair = null;
            Hashtable values = new Hashtable();

            if (File.Exists(iniPath))
            {
                try
                {
                    lastModified = File.GetLastWriteTime(iniPath);
                    // lastModified is already set here, so the caller gets the current write time
                    // even when null is returned; an equal time counts as not updated.
                    if (lastModified <= getIfUpdatedSinceDateTime)
                        return null;

                    iniFile = new StreamReader(iniPath);

                    strLine = iniFile.ReadLine();

                    while (strLine != null)
                    {
                        strLine = strLine.Trim().ToUpper();

                        if (strLine != "")
                        {
                            // Lines that are neither a bracketed header nor contain '=', such as
                            // comment lines, are skipped; '[]' gives an empty section name.
                            if (strLine.StartsWith("[") && strLine.EndsWith("]"))
                                currentRoot = strLine.Substring(1, strLine.Length - 2);
                            else if (strLine.Contains('='))
                            {
                                // Splits at the first '=' only, so 'A=B=C' gives key 'A' and value
                                // 'B=C'; spaces next to '=' stay part of the key and value.
                                keyPair = strLine.Split(new char[] { '=' }, 2);

                                SectionPair sectionPair;
                                String value = null;

                                // Settings that come before any section header are filed under
                                // ROOT, so a caller passes that section name to read them.
                                if (currentRoot == null)
                                    currentRoot = "ROOT";

                                sectionPair.Section = currentRoot;
                                sectionPair.Key = keyPair[0];

                                if (keyPair.Length > 1)
                                    value = keyPair[1];

                                // A repeated section and key throws here, and the catch below
                                // turns that into a null result.
                                values.Add(sectionPair, value);
                            }
                        }

                        strLine = iniFile.ReadLine();
                    }
                }
                catch
                {
                    lastModified = DateTime.MinValue;
                    return null;
                }
                finally
                {
                    if (iniFile != null)
                        iniFile.Close();
                }

                SectionPair findSection;

                findSection.Section = sectionName.ToUpper();
                findSection.Key = settingName.ToUpper();

                try
                {
                    return (string)values[findSection];
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                lastModified = DateTime.MinValue;
                return null;
            }
        }
    }
}
