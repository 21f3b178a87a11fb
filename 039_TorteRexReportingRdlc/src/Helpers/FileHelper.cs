/*
 * Turns an arbitrary name into a string usable as a file name by deleting every character the
 * platform forbids in file names, and optionally turning spaces into underscores.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace TorteRex.Reporting.Rdlc.Helpers;

public static class FileHelper
{
    public static string MakeStringValidForFileName(string name, bool replaceSpaceWithUnderscore)
    {
        // The first alternative removes trailing dots together with any invalid characters before
        // them, and the second removes each remaining run of invalid characters; for example
        // "a:b.." becomes "ab".
        var invalidRegStr = string.Format(@"([{0}]*\.+$)|([{0}]+)",
            Regex.Escape(new string(Path.GetInvalidFileNameChars())));

        //Invalid characters are replaced by empty string ''
        name = Regex.Replace(name, invalidRegStr, string.Empty);
        if (replaceSpaceWithUnderscore)
        {
            name = name.Replace(' ', '_');
        }
        return name;
    }
}
