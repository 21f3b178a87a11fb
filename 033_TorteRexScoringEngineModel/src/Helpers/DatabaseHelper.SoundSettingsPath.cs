
/*
 * Repairs the file paths stored in the sound settings record. Each listed path is checked, and a
 * path whose file is missing is redirected to a file of the same name in a Sounds folder under the
 * current working directory, if that file exists. EnsureSoundSettingsProgramFilesPathExists loads
 * the record from the DataManager and passes every path through FixSoundSettingsProgramFilesPath.
 * It writes the record back only when at least one path was redirected.
 */
namespace TorteRex.ScoringEngine.Model.Helpers;

public static partial class DatabaseHelper
{
    /// <summary>
    /// Each property is assigned back even when it is not redirected. The fixer returns its input
    /// unchanged in that case, so those properties keep their stored value.
    /// </summary>
    public static void EnsureSoundSettingsProgramFilesPathExists(DataManager dataManager)
    {
        SoundSetting? sound = dataManager.GetSoundSetting();
        // A null result means there is no settings record, so the method returns without touching
        // the database.
        if (sound == null)
        {
            return;
        }

        // Stays false unless at least one fixer call reports a redirect, and that decides the
        // single save at the end.
        bool updateDatabase = false;
        bool pathChanged = false;

        sound.PracticeSoundsControlledPracticeStartFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsControlledPracticeStartFilePath, out pathChanged);
        // Each call resets pathChanged, so the result has to be folded in right after the call;
        // reading it only at the end would reflect just the last path.
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.PracticeSoundsControlledPracticeFinishFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsControlledPracticeFinishFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.PracticeSoundsLapCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsLapCrossedFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.PracticeSoundsInvalidLapFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsInvalidLapFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.PracticeSoundsJokerLaneCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsJokerLaneCrossedFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.PracticeSoundsGPSSpeedDisqualifyFilePath = FixSoundSettingsProgramFilesPath(sound.PracticeSoundsGPSSpeedDisqualifyFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsStartOfTheRaceFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsStartOfTheRaceFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsCountdownToStartFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsCountdownToStartFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedAsLeaderFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedAsLeaderFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsLapCrossedAsLeaderWithTQFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsLapCrossedAsLeaderWithTQFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsPhotocellDetectedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsPhotocellDetectedFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsUnknownTransponderFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsUnknownTransponderFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsInvalidLapFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsInvalidLapFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsJokerLaneCrossedFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsJokerLaneCrossedFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsGPSSpeedDisqualifyFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsGPSSpeedDisqualifyFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsGreenFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsGreenFlagFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsYellowFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsYellowFlagFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsRedFlagFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsRedFlagFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.RaceSoundsEndOfTheRaceFilePath = FixSoundSettingsProgramFilesPath(sound.RaceSoundsEndOfTheRaceFilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.CustomSounds1FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds1FilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.CustomSounds2FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds2FilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;
        sound.CustomSounds3FilePath = FixSoundSettingsProgramFilesPath(sound.CustomSounds3FilePath, out pathChanged);
        updateDatabase = (pathChanged) ? true : updateDatabase;

        // Saving only on change means repeated calls make no writes once paths already resolve, or
        // when no replacement file can be found.
        if (updateDatabase)
        {
            dataManager.UpdateSoundSetting(sound, null);
        }
    }

    /// <summary>
    /// Returns the path to store for one sound file, and sets updateDatabase to true only when it
    /// returns a different, existing file. Example: the stored path "C:\Old\Sounds\beep.wav" is
    /// missing, the current directory is "D:\App", and "D:\App\Sounds\beep.wav" exists, so the
    /// method returns the latter with the flag true. If neither file exists, the original path
    /// comes back with the flag false.
    /// </summary>
    public static string FixSoundSettingsProgramFilesPath(string? path, out bool updateDatabase)
    {
        // Cleared first so that every early return reports no change.
        updateDatabase = false;

        // File.Exists returns false for a null or empty path, so such values fall through to the
        // file-name check instead of being kept here.
        if (File.Exists(path))
        {
            return path;
        }

        // Path.GetFileName yields null for null input and an empty string for a path ending in a
        // directory separator, and the check below catches both cases.
        string filename = Path.GetFileName(path);
        if (string.IsNullOrWhiteSpace(filename))
        {
            return path;
        }
        // Environment.CurrentDirectory is the process working directory, so the candidate location
        // depends on how the program was started.
        string newPath = Path.Combine(Environment.CurrentDirectory, @"Sounds", filename);
        // Keeping the original when the candidate is also missing avoids replacing one missing
        // path with another.
        if (!File.Exists(newPath))
        {
            return path;
        }

        updateDatabase = true;
        return newPath;
    }
}
